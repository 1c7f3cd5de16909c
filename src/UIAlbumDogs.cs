/*
 * Shows one album entry: the sprite depends on its status in AppData.Dogs, a star appears when
 * status is 2, and switching the toggle on reports the entry to AlbumPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SoldeFen;

public class UIAlbumDogs : MonoBehaviour {
	public Image img;
	public Image imgStar;
	public Image imgSelect;
	private int status;

	public int Index {
		get;
		private set;
	}

	public void Init (int index) {
		Index = index;
		status = AppData.Dogs[index];
		img.sprite = status > 0 ? PopGamePanel.Instance.texBalls[index] : AlbumPopup.Instance.texDogs[index];
		imgSelect.sprite = PopGamePanel.Instance.texBallOutlines[index];
		imgStar.gameObject.SetActive(status == 2);
	}

	public void OnToggle (bool isOn) {
		if( isOn )
			AlbumPopup.Instance.Select(this);
	}
}
