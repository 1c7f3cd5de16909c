/*
 * Drives one coin pack row in the shop. Index 0 is a free pack earned by watching a rewarded video
 * after a cooldown, and Check refreshes it on each timer tick and video event. Other indexes show
 * a store price and buy through in-app purchase. The show flag keeps the free offer locked between
 * a finished video and the synced time being saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SoldeFen;
using UnityEngine.Purchasing;

public class UIShopCoin : MonoBehaviour {
	public Text txtName;
	public Image coin;
	public Text txtPrice;
	public Text txtStatus;
	public Button btn;
	private bool init;
	private bool show;

	public int Index {
		get;
		private set;
	}

	public void Init (int index) {
		Index = index;
		txtName.text = string.Format("{0} coins", AppData.COIN_AMOUNT[index]);
		coin.sprite = ShopPopup.Instance.texCoins[index];
		if( index > 0 ) {
			// Uses the store price once purchasing is ready, and falls back to the local price
			// table before that.
			if( SoldeFen.InAppPurchaseManager.Instance.IsInitialized() ) {
				txtPrice.text = SoldeFen.InAppPurchaseManager.Instance.GetProductPrice(string.Format("coin_{0}", AppData.COIN_AMOUNT[index]));
			} else {
				txtPrice.text = string.Format("${0}", AppData.COIN_PRICE[index]);					
			}

			txtStatus.text = string.Empty;
		} else {
			// Handlers are registered only on the first Init, so later Init calls refresh the row
			// without stacking timer and video callbacks.
			if( !init ) {
				TimeManager.Instance.AddTimerHandler(Check);
				AdMob.Instance.AddOnVideoLoaded(()=> { Check(TimeManager.CurrentTime); });
				AdMob.Instance.AddOnVideoStarted(()=> { Check(TimeManager.CurrentTime); });
			}
			Check(TimeManager.CurrentTime);
		}
		init = true;
	}

	private void Check (long time) {
		if( Index != 0 )
			return;
		// For example, a LastFreeCoinTime of 1000 gives lastTime 1300: at time 1250 the row shows
		// a 50-unit countdown, and from 1300 on it offers the video.
		long lastTime = AppData.LastFreeCoinTime + 300;
		if( lastTime <= time ) {
			if( !AdMob.Instance.IsVideoLoaded || show ) {
				btn.interactable = false;
				txtPrice.text = "Loading...";
				txtStatus.text = "Next free coin in";
			} else {
				btn.interactable = true;
				txtPrice.text = "FREE!!";
				txtStatus.text = "Get Now";
			}
		} else {
			btn.interactable = false;
			txtPrice.text = TimeManager.ToString(lastTime - TimeManager.CurrentTime, TimeManager.TimeFormat.HMS);
			txtStatus.text = "Next free coin in";
		}
	}

	public void OnBtnClicked () {
		if( Index == 0 && AppData.LastFreeCoinTime + 300 <= TimeManager.CurrentTime ) {
			AdMob.Instance.ShowVideo(RewardType.FREE_COIN_1to1, (success)=> {
				if( success ) {
					show = true;
					TimeManager.Instance.AfterSync((time)=> {
						AppData.LastFreeCoinTime = time;
						show = false;
					});
					UserDataManager.Coin += AppData.COIN_AMOUNT[Index];
					MessagePopup.Show(string.Format("Earned {0} coins", AppData.COIN_AMOUNT[Index]));

					// The third free pack sends AD_video_coin3, the first also logs a first-time
					// event, and the tenth onward sends the 10over event.
					if( ++AppData.FreeCoinCount < 10 ) {
						if( AppData.FreeCoinCount == 1 ) {
							IgaworksManager.FirstTimeExperience(string.Format("AD_video_coin{0}", AppData.FreeCoinCount));
						}
						IgaworksManager.Retention(string.Format("AD_video_coin{0}", AppData.FreeCoinCount));
					} else {
						IgaworksManager.Retention("AD_video_coin10over");
					}
				} else {
					// A failed video backdates the stamp by exactly the cooldown, so the offer is
					// available again at once.
					AppData.LastFreeCoinTime = TimeManager.CurrentTime - 300;
				}
			});
		} else {
			InAppPurchaseManager.Instance.Buy(string.Format("coin_{0}", AppData.COIN_AMOUNT[Index]), ()=> {
				MessagePopup.Show(string.Format("Purchased {0} coins", AppData.COIN_AMOUNT[Index]));
			});
		}
	}
}
