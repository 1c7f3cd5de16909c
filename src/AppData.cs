using UnityEngine;

/// <summary>
/// The player's saved data, kept through UserDataManager, and the game's tables. Box tables are
/// indexed by box: 1 normal, 2 rare, 3 unique (0 unused).
/// </summary>
public static class AppData
{
    private const string KEY_DOG_COUNT = "key_dog_count";
    private const string KEY_LAST_FREE_COIN_TIME = "key_last_free_coin_time";
    private const string KEY_FREE_COIN_COUNT = "key_free_coin_count";
    private const string KEY_INTERSTITIAL_TIME = "key_interstitial_time";
    private const string KEY_INTERSTITIAL_COUNT = "key_interstitial_count";
    private const string KEY_PLAY_COUNT = "key_play_count";
    private const string KEY_SHARE = "key_share";

    /// <summary>
    /// 0 not owned, 1 owned, 2 owned and assigned to the block.
    /// </summary>
    public static UserDataManager._Int Dogs = new UserDataManager._Int("key_dog_{0}");
    public static UserDataManager._Int DogsLevel = new UserDataManager._Int("key_dog_level_{0}", 1);

    /// <summary>
    /// The box in each of the 4 gift slots, -1 for an empty slot.
    /// </summary>
    public static UserDataManager._Int GiftSlot = new UserDataManager._Int("key_gift_slot_{0}", -1);
    /// <summary>
    /// When the box in each slot opens free.
    /// </summary>
    public static UserDataManager._Long GiftTime = new UserDataManager._Long("key_gift_time_{0}");
    public static UserDataManager._Int GiftOpenCount = new UserDataManager._Int("key_gift_open_count_{0}");
    public static UserDataManager._Int GiftFreeCount = new UserDataManager._Int("key_gift_free_count_{0}");
    public static UserDataManager._Long LastFreeGiftTime = new UserDataManager._Long("key_last_free_gift_time_{0}");

    /// <summary>
    /// Coins of each pack; index 0 is the free video pack.
    /// </summary>
    public static readonly int[] COIN_AMOUNT = new int[] { 30, 300, 1000, 3000 };
    public static readonly float[] COIN_PRICE = new float[] { 0f, 0.99f, 2.99f, 7.99f };
    /// <summary>
    /// Dollar price of a dog by its grade.
    /// </summary>
    public static readonly float[] DOG_PRICE = new float[] { 0.99f, 1.99f, 2.99f };
    public static readonly string[] GIFT_NAME = new string[] { string.Empty, "Normal Box", "Rare Box", "Unique Box" };
    public static readonly int[] GIFT_PRICE = new int[] { 0, 50, 150, 400 };
    /// <summary>
    /// Seconds a box waits before it opens free.
    /// </summary>
    public static readonly int[] GIFT_TIME = new int[] { 0, 300, 1800, 7200 };
    /// <summary>
    /// Seconds between two free boxes of a kind.
    /// </summary>
    public static readonly long[] FREE_GIFT_TIME_INTERVAL = new long[] { 0, 1800, 3600, 7200 };

    public static int DogCount
    {
        get { return UserDataManager.GetInt(KEY_DOG_COUNT, 0); }
        set { UserDataManager.SetInt(KEY_DOG_COUNT, value); }
    }

    public static long LastFreeCoinTime
    {
        get { return UserDataManager.GetLong(KEY_LAST_FREE_COIN_TIME, 0); }
        set { UserDataManager.SetLong(KEY_LAST_FREE_COIN_TIME, value); }
    }

    public static int FreeCoinCount
    {
        get { return UserDataManager.GetInt(KEY_FREE_COIN_COUNT, 0); }
        set { UserDataManager.SetInt(KEY_FREE_COIN_COUNT, value); }
    }

    public static long InterstitialTime
    {
        get { return UserDataManager.GetLong(KEY_INTERSTITIAL_TIME, 0); }
        set { UserDataManager.SetLong(KEY_INTERSTITIAL_TIME, value); }
    }

    public static int InterstitialCount
    {
        get { return UserDataManager.GetInt(KEY_INTERSTITIAL_COUNT, 0); }
        set { UserDataManager.SetInt(KEY_INTERSTITIAL_COUNT, value); }
    }

    public static int PlayCount
    {
        get { return UserDataManager.GetInt(KEY_PLAY_COUNT, 0); }
        set { UserDataManager.SetInt(KEY_PLAY_COUNT, value); }
    }

    public static int Share
    {
        get { return UserDataManager.GetInt(KEY_SHARE, 0); }
        set { UserDataManager.SetInt(KEY_SHARE, value); }
    }

    /// <summary>
    /// Points a popped ball of the dog adds: its base bonus times its level.
    /// </summary>
    public static int BonusPoint(DogData.Data data, int level)
    {
        return data.bonusPoint * level;
    }
}
