/*
 * Shows one gift-box slot, either empty with a buy prompt or holding a box that counts down
 * through UpdateTime, which Start registers with TimeManager. Init loads the box index and open
 * time from AppData. IsWaiting refreshes the timer, skip price and progress. A click opens the
 * shop, charges the skip price or opens the box.
 */
using UnityEngine;
using UnityEngine.UI;
using SoldeFen;

public class UIGift : MonoBehaviour 
{
	public Image[] gift;
	public Text txtStatus;
	public Slider progress;

	public GameObject objTime;
	public Text txtTime;

	public GameObject objBox;
	public Text txtPrice;

	private int price;

	public int Slot { get; private set; }

	/// <summary>
	/// -1 marks an empty slot, and UpdateTime and OnBtnClicked branch on it.
	/// </summary>
	private int _index = -1;
	public int Index 
	{
		get { return _index; }
		set { _index = value; }
	}

	public long OpenTime { get; private set; }

	private void Awake () 
	{
	}

	private void Start () 
	{
		TimeManager.Instance.AddTimerHandler(UpdateTime);	
	}

	public void Init (int slot) 
	{
		Slot = slot;
		Index = AppData.GiftSlot[slot];

		if (Index >= 0)
		{
			OpenTime = AppData.GiftTime[Slot];
			// Box sprites are read at Index + 4 in texGifts, while the empty slot uses entry 0.
			gift[0].sprite = StartPanel.Instance.texGifts[Index + 4];
			gift[1].sprite = StartPanel.Instance.texGifts[Index + 4];

			txtStatus.text = "Open";

			objTime.SetActive(true);
			progress.maxValue = AppData.GIFT_TIME[Index];
			if (IsWaiting(TimeManager.CurrentTime))
			{
				objBox.SetActive(true);
				// The skip price is the remaining time divided by 10, so 3605 left gives 360.
				price = (int)(OpenTime - TimeManager.CurrentTime) / 10;
				txtPrice.text = string.Format("{0:N0}", price);
				progress.value = AppData.GIFT_TIME[Index] - (OpenTime - TimeManager.CurrentTime);
			}
		}
		else
		{
			gift[0].sprite = StartPanel.Instance.texGifts[0];
			gift[1].sprite = StartPanel.Instance.texGifts[0];

			txtStatus.text = "Buy";

			objTime.SetActive(false);
			objBox.SetActive(false);
			progress.value = 0;
		}
	}

	private bool IsWaiting (long time)
	{
		// Returns false once OpenTime is reached, filling the bar and hiding the price box.
		var dif = (OpenTime - time);
		if (dif > 0)
		{
			txtTime.text = TimeManager.ToString(dif, TimeManager.TimeFormat.HMS);

			price = (int)dif / 10;
			txtPrice.text = string.Format("{0:N0}", price);

			progress.value = AppData.GIFT_TIME[Index] - (OpenTime - time);

			return true;
		}
		else
		{
			txtTime.text = "00:00:00";
			objBox.SetActive(false);
			progress.value = AppData.GIFT_TIME[Index];

			return false;
		}
	}

	private static string[] FORMAT_OPEN = new string[] {
		string.Empty,
		"Normal_box_open{0}",
		"Rare_box_open{0}",
		"Unique_box_open{0}"
	};

	public void UpdateTime (long time)
	{
		if (Index >= 0)
		{
			IsWaiting(time);
		}
	}

	public void OnBtnClicked ()
	{
		if (Index == -1)
		{
			ShopPopup.Instance.Show();
		}
		else
		{
			if (IsWaiting(TimeManager.CurrentTime))
			{
				// IsWaiting has just refreshed price, so it matches the current remaining time.
				if (UserDataManager.Coin < price)
				{
					MessagePopup.Show("Not enough coin");
					return;
				}

				UserDataManager.Coin -= price;

				Open();
			}
			else
			{
				Open();
			}
		}
	}

	private void Open ()
	{
		// Walks the 30 entries and adds each entry's weight for this box type until the running
		// total reaches rVal. For example, weights 0.5 and 0.3 with rVal 0.6 pick the second
		// entry. A dog already owned gains a level only while below maxLevel.
		float rVal = Random.value, v = 0;
		for (int i = 0; i < 30; i++)
		{
			var data = DataManager.DogData.GetData(i);
			if (data.gifts[Index] > 0)
			{
				v += data.gifts[Index];
				if (rVal <= v)
				{
					// 획득
					if (AppData.Dogs[i] == 0) // 새로운 강아지
					{
						AppData.Dogs[i] = 1;
						AppData.DogCount++;
						NewDogPopup.Instance.Show(i, true);
					}
					else // 강화
					{
						if (AppData.DogsLevel[i] < data.maxLevel)
						{
							AppData.DogsLevel[i]++;
							NewDogPopup.Instance.Show(i, false);
						}
					}

					break;
				}
			}
		}

		// Opens 1 to 9 are logged with their count, and the first is also logged as a first-time
		// event. Later opens share the "10over" label.
		var count = ++AppData.GiftOpenCount[Index];
		if (count < 10)
		{
			if (AppData.GiftOpenCount[Index] == 1)
			{
				IgaworksManager.FirstTimeExperience(string.Format(FORMAT_OPEN[Index], AppData.GiftOpenCount[Index]), string.Empty);
			}
			IgaworksManager.Retention(string.Format(FORMAT_OPEN[Index], AppData.GiftOpenCount[Index]), string.Empty);
		}
		else
		{
			IgaworksManager.Retention(string.Format(FORMAT_OPEN[Index], "10over"), string.Empty);
		}

		// Clears the slot in AppData before StartPanel reloads it.
		AppData.GiftSlot[Slot] = -1;
		AppData.GiftTime[Slot] = 0;

		StartPanel.Instance.ReloadSlot(Slot);

		GPGSManager.Instance.CheckAchievementDogs();
	}

	public static void SetNotification ()
	{
		// Cancels every pending notification, then schedules one for the soonest of the four slots
		// with more than 10 left. If no slot qualifies, nothing is scheduled.
		long min = long.MaxValue;
		for (int i = 0; i < 4; i++)
		{
			if (AppData.GiftSlot[i] > -1)
			{
				long t = AppData.GiftTime[i] - TimeManager.CurrentTime;

				if (t > 10 && t < min)
				{
					min = t;
				}
			}
		}

		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		if (min < long.MaxValue)
		{
			Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(min), 
				"Doggy Pop", 
				"It's time to open the gift box", 
				Color.white, Assets.SimpleAndroidNotifications.NotificationIcon.Bell);
		}
	}
}
