/*
 * Runs the start screen. It shows the coin and dog counts, kept current by value-change handlers,
 * and sets up the gift slots. It gives a new player four starter dogs, logs analytics, and sends
 * each button to its popup or to the game panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour {
    public Sprite[] texGifts;

    public Text txtCoin;
    public Text txtDogs;

    public static StartPanel Instance { get; private set; }

    public bool Visible { get { return this.gameObject.activeInHierarchy; } }

    private UIGift[] gifts;

    // Use this for initialization
    void Awake()
    {
        Instance = this;

        // Gifts are numbered by child order; ReloadSlot relies on the same index.
        gifts = GetComponentsInChildren<UIGift>();
        for(int i=0; i<gifts.Length; i++)
        {
            gifts[i].Init(i);
        }

        txtCoin.text = UserDataManager.Coin.ToString("N0");
        UserDataManager.AddIntValueChangedHandler("coin", delegate (int value)
        {
            txtCoin.text = value.ToString("N0");
        });

		// A dog count of 0 marks a first run: dogs 0 to 3 are set to owned and assigned, and the
		// count becomes 4.
		if (AppData.DogCount == 0)
		{
			AppData.DogCount = 4;

			for(int i=0; i<4; i++)
			{
				AppData.Dogs[i] = 2;
			}
		}

		txtDogs.text = string.Format("{0}/{1}", AppData.DogCount, 30);
		UserDataManager.AddIntValueChangedHandler("key_dog_count", delegate (int value)
		{
			txtDogs.text = string.Format("{0}/{1}", Mathf.Clamp(value, 0, 30), 30);
		});
    }

    void Start()
    {
        // Stops the screen from dimming while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        SoldeFen.IgaworksManager.FirstTimeExperience("BI", string.Empty);
        SoldeFen.IgaworksManager.Retention("BI", string.Empty);

        UIGift.SetNotification();
    }

	public void OnBtnStart()
	{
		// The start panel hides itself before the game panel opens.
		this.gameObject.SetActive(false);
		PopGamePanel.Instance.Show();
	}

	public void OnBtnShop()
    {
        ShopPopup.Instance.Show();
    }

	public void OnBtnSettings()
	{
		PausePopup.Instance.Show();
	}

	public void OnBtnLeaderboard()
	{
		SoldeFen.GPGSManager.Instance.ShowLeaderBoard();
        SoldeFen.IgaworksManager.Retention("Ranking", string.Empty);
    }

    public void OnBtnAchievements()
    {
		SoldeFen.GPGSManager.Instance.ShowAchievements();
        SoldeFen.IgaworksManager.Retention("Achievement", string.Empty);
    }

    public void OnBtnShare()
    {
        NativeShare.Instance.Share("Doggy Pop", "Let's play together \"Doggy Pop\"\nhttp://onelink.to/doggypop", "Share via");

        // Shares 1 to 9 are logged by number; from the tenth on they share one bucket.
        if(++AppData.Share < 10)
        {
            if(AppData.Share == 1)
                SoldeFen.IgaworksManager.FirstTimeExperience("Share1", string.Empty);
            SoldeFen.IgaworksManager.Retention(string.Format("Share{0}", AppData.Share), string.Empty);
        }
        else
        {
            SoldeFen.IgaworksManager.Retention("Share10over", string.Empty);
        }
    }

    public void OnBtnDogs()
    {
        AlbumPopup.Instance.Show();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-initialises one gift slot and refreshes the gift notification.
    /// </summary>
    public void ReloadSlot(int index)
    {
        gifts[index].Init(index);
        UIGift.SetNotification();
    }
}
