/*
 * Loads dog rows from the Dogs document on Awake and exposes them statically.
 */
using UnityEngine;

public class DataManager : MonoBehaviour {

	public static DataManager Instance {
		get;
		private set;
	}
	
	void Awake() {
		Instance = this;

		DogData.Init("Dogs");
	}

	public static DogData DogData = new DogData();
}
