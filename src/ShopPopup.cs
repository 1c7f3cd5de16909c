using UnityEngine;

/// <summary>
/// Shop of coin packs (0 is the free video pack) and gift boxes (1 to 3); the entries are set up on
/// every open.
/// </summary>
public class ShopPopup : BasePopup
{
    public Sprite[] texCoins;

    public UIShopCoin[] coins;
    public UIShopGift[] gifts;

    public static ShopPopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public override void Show()
    {
        for (int i = 0; i < AppData.COIN_AMOUNT.Length; i++)
        {
            coins[i].Init(i);
        }

        // gifts[0] holds box 1.
        for (int i = 1; i <= 3; i++)
        {
            gifts[i - 1].Init(i);
        }

        base.Show();
    }
}
