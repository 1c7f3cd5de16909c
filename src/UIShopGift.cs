/*
 * Drives one gift box row in the shop, which fills one of four gift slots either by paying coins
 * or, once a per-gift cooldown has passed, by watching a rewarded video. Check, called on each
 * timer tick and video event, switches the free button between countdown, loading and ready. The
 * show flag holds it on loading until the synced time is stored. Both paths write the gift index
 * and its ready time into AppData, then ask StartPanel to reload that slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SoldeFen;

public class UIShopGift : MonoBehaviour {
	public Text txtName;
	public Image gift;
	public Text txtPrice;
	public Text txtStatus;
	public Text txtFree;
	public Button btn;
	private bool init;
	private bool show;
	private static string[] TRACKING_GIFT_COIN = new string[] { string.Empty, "Coin_normal_box", "Coin_rare_box", "Coin_unique_box" };
	private static string[] FORMAT_GIFT_AD = new string[] { string.Empty, "AD_video_normal_box{0}", "AD_video_rare_box{0}", "AD_video_unique_box{0}" };

	public int Index {
		get;
		private set;
	}

	public void Init (int index) {
		Index = index;
		txtName.text = AppData.GIFT_NAME[index];
		// Gift sprites are read four entries after the row index.
		gift.sprite = StartPanel.Instance.texGifts[index + 4];
		txtPrice.text = AppData.GIFT_PRICE[index].ToString("N0");
		if( !init ) {
			TimeManager.Instance.AddTimerHandler(Check);
			AdMob.Instance.AddOnVideoLoaded(()=> { Check(TimeManager.CurrentTime); });
			AdMob.Instance.AddOnVideoStarted(()=> { Check(TimeManager.CurrentTime); });
		}
		Check(TimeManager.CurrentTime);
		init = true;
	}

	private void Check (long time) {
		// The cooldown length comes from FREE_GIFT_TIME_INTERVAL for each gift, so every gift
		// index runs its own timer.
		long lastTime = AppData.LastFreeGiftTime[Index] + AppData.FREE_GIFT_TIME_INTERVAL[Index];
		if( lastTime <= time ) {
			if( !AdMob.Instance.IsVideoLoaded || show ) {
				btn.interactable = false;
				txtFree.text = "Loading...";
				txtStatus.text = "Next free coin in";
			} else {
				btn.interactable = true;
				txtFree.text = "FREE!!";
				txtStatus.text = "Get Now";
			}
		} else {
			btn.interactable = false;
			txtFree.text = TimeManager.ToString(lastTime - TimeManager.CurrentTime, TimeManager.TimeFormat.HMS);
			txtStatus.text = "Next free gift in";
		}
	}

	public void OnBtnClicked () {
		int slot = GetEmptySlot();
		if( slot == -1 ) {
			MessagePopup.Show("No empty slot");
			return;
		}
		// The slot check runs first, so coins are never taken when there is nowhere to put the
		// gift.
		if( UserDataManager.Coin < AppData.GIFT_PRICE[Index] ) {
			MessagePopup.Show("Not enough coin");
			return;
		}
		UserDataManager.Coin -= AppData.GIFT_PRICE[Index];
		AppData.GiftSlot[slot] = Index;
		// GiftTime holds the moment the gift becomes ready, which is the current time plus that
		// gift's duration.
		AppData.GiftTime[slot] = TimeManager.CurrentTime + AppData.GIFT_TIME[Index];
		StartPanel.Instance.ReloadSlot(slot);
		MessagePopup.Show("Purchased");
		IgaworksManager.FirstTimeExperience(TRACKING_GIFT_COIN[Index]);
		IgaworksManager.Retention(TRACKING_GIFT_COIN[Index]);
		GPGSManager.Instance.CheckAchievementsBoxes();
	}

	/// <summary>
	/// Returns the first of the four slots holding -1 (empty), or -1 when all of them are taken.
	/// </summary>
	private int GetEmptySlot () {
		int index = -1;
		for( int i = 0; i < 4; ++i ) {
			if( AppData.GiftSlot[i] == -1 ) {
				index = i;
				break;
			}
		}
		return index;
	}

	public void OnBtnFree () {
		if( AppData.LastFreeGiftTime[Index] + AppData.FREE_GIFT_TIME_INTERVAL[Index] <= TimeManager.CurrentTime ) {
			int slot = GetEmptySlot();
			if( slot == -1 ) {
				MessagePopup.Show("No empty slot");
				return;
			}
			// The reward type is Index minus one, so gift 1 passes 0.
			AdMob.Instance.ShowVideo((uint)(Index - 1), (success)=> {
				if( success ) {
					show = true;
					TimeManager.Instance.AfterSync((time)=> {
						AppData.LastFreeGiftTime[Index] = TimeManager.CurrentTime;
						show = false;
					});
					AppData.GiftSlot[slot] = Index;
					AppData.GiftTime[slot] = TimeManager.CurrentTime + AppData.GIFT_TIME[Index];
					StartPanel.Instance.ReloadSlot(slot);
					MessagePopup.Show("Got free gift");
					GPGSManager.Instance.CheckAchievementsBoxes();

					if( ++AppData.GiftFreeCount[Index] < 10 ) {
						if( AppData.GiftFreeCount[Index] == 1 ) {
							IgaworksManager.FirstTimeExperience(string.Format(FORMAT_GIFT_AD[Index], AppData.GiftFreeCount[Index]));
						}
						IgaworksManager.Retention(string.Format(FORMAT_GIFT_AD[Index], AppData.GiftFreeCount[Index]));
					} else {
						// The text fills the format placeholder, so index 2 gives
						// AD_video_rare_box10over.
						IgaworksManager.Retention(string.Format(FORMAT_GIFT_AD[Index], "10over"));
					}
				} else {
					// A failed video backdates the stamp by one interval, so the free offer is
					// ready again at once.
					AppData.LastFreeGiftTime[Index] = TimeManager.CurrentTime - AppData.FREE_GIFT_TIME_INTERVAL[Index];
				}
			});
		}
	}
}
