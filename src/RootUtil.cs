/*
 * Asks an Android Java helper class, via its static isDeviceRooted method, whether the device is
 * rooted.
 */
using UnityEngine;

public class RootUtil : MonoBehaviour {
	const string CLASS_NAME = "com.soldefen.rootutil.RootUtil";

	public static bool IsDeviceRooted(){
		AndroidJavaClass androidJavaClass = new AndroidJavaClass(CLASS_NAME);
		if(androidJavaClass != null)
			return androidJavaClass.CallStatic<bool>("isDeviceRooted");
		
		return false;
	}

}
