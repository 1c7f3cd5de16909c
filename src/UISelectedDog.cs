/*
 * One selected-dog slot in the album. Init with -1 shows a star placeholder, and any other index
 * shows that dog's ball sprite with a remove marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectedDog : MonoBehaviour {
	public Image imgDog;
	public Image imgStar;
	public GameObject imgRemove;

	private int _index = -1;
	public int Index {
		get { return _index; }
		private set { _index = value; }
	}

	public int Slot { get; set; }

	public void Init (int index)
	{
		Index = index;
		if (index > -1)
		{
			imgDog.sprite = PopGamePanel.Instance.texBalls[index];
			imgDog.color = Color.white;
			imgStar.color = Color.clear;
			imgRemove.SetActive(true);
		}
		else
		{
			imgDog.color = Color.clear;
			imgStar.color = Color.white;
			imgRemove.SetActive(false);
		}
	}

	/// <summary>
	/// An empty slot asks AlbumPopup to fill this Slot. A filled one has AlbumPopup drop its dog
	/// and then resets itself to empty.
	/// </summary>
	public void OnBtnClick ()
	{
		if (Index == -1)
		{
			AlbumPopup.Instance.Selected(Slot);
		}
		else
		{
			AlbumPopup.Instance.RemoveSelected(Index);

			Index = -1;
			imgRemove.SetActive(false);
			imgStar.color = Color.white;
			imgDog.color = Color.clear;
		}
	}
}
