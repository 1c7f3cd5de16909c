/*
 * Checks the shop popup through the Game harness. Boxes bought for coins fill the first empty Gift
 * slot. Free boxes and coins come after a rewarded video and then wait out a cooldown counted from
 * the next clock sync. Coin packs and album dogs sold for money arrive only once the store reports
 * them paid. A new save starts with 100 coins.
 */
using Xunit;

public class ShopTests
{
    [Fact]
    public void ABoxForCoinsGoesIntoTheFirstEmptySlotUnlessCoinsOrSlotsRunOut()
    {
        using (Game game = Game.AtMenu())
        {
            string screen = game.Run("press StartPanel/Shop", "screen");
            // The free offer gives 30 coins and shows FREE!! until used; Box3 costs 400.
            Assert.Contains("ShopPopup/Box/Coin0/Name: \"30 coins\"", screen);
            Assert.Contains("ShopPopup/Box/Coin0/Price: \"FREE!!\"", screen);
            Assert.Contains("ShopPopup/Box/Coin3/Name: \"3000 coins\"", screen);
            Assert.Contains("ShopPopup/Box/Box3/Name: \"Unique Box\"", screen);
            Assert.Contains("ShopPopup/Box/Box3/Buy/Price: \"400\"", screen);

            // Box1 costs 50: 100 coins become 50 and the box lands in Gift0.
            screen = game.Run("press ShopPopup/Box/Box1/Buy", "screen");
            Assert.Contains("MessagePopup/Box/Message: \"Purchased\"", screen);
            Assert.Contains("StartPanel/Coins: \"50\"", screen);
            Assert.Contains("StartPanel/Gift0/Box: image normal box", screen);

            // With 50 coins, Box3 at 400 is refused and Gift1 stays empty.
            screen = game.Run("press MessagePopup/Box/OK", "press ShopPopup/Box/Box3/Buy", "screen");
            Assert.Contains("MessagePopup/Box/Message: \"Not enough coin\"", screen);
            Assert.Contains("StartPanel/Coins: \"50\"", screen);
            Assert.Contains("StartPanel/Gift1/Status: \"Buy\"", screen);

            UserDataManager.Coin = 1000;
            // Each step closes the last message and buys Box2 at 150. Three buys fill Gift1 to
            // Gift3 and take 1000 down to 550, and the fourth finds no empty slot.
            for (int i = 0; i < 4; i++)
                game.Run("press MessagePopup/Box/OK", "press ShopPopup/Box/Box2/Buy");
            screen = game.Screen();
            Assert.Contains("MessagePopup/Box/Message: \"No empty slot\"", screen);
            Assert.Contains("StartPanel/Coins: \"550\"", screen);
            Assert.Contains("StartPanel/Gift3/Box: image rare box", screen);
        }
    }

    [Fact]
    public void AFreeBoxOrFreeCoinsComeWithAVideoAndWaitFromTheNextClockSync()
    {
        using (Game game = Game.AtMenu())
        {
            // Both free items come through a video: the box goes to Gift0 and the 30 coins take
            // 100 to 130.
            string printed = game.Run("press StartPanel/Shop", "press ShopPopup/Box/Box1/Free", "press MessagePopup/Box/OK",
                "press ShopPopup/Box/Coin0", "wait 1");
            Assert.Contains("analytics: first time AD_video_normal_box1", printed);
            Assert.Contains("analytics: retention AD_video_coin1", printed);
            string screen = game.Screen();
            Assert.Contains("MessagePopup/Box/Message: \"Earned 30 coins\"", screen);
            Assert.Contains("StartPanel/Coins: \"130\"", screen);
            Assert.Contains("StartPanel/Gift0/Box: image normal box", screen);
            // Until the clock syncs, the cooldowns can't be counted. Both offers show Loading...,
            // the free box button is disabled and the coin offer can't be pressed.
            Assert.Contains("ShopPopup/Box/Coin0/Price: \"Loading...\"", screen);
            Assert.Contains("ShopPopup/Box/Box1/Free: button (disabled)", screen);
            Assert.Contains("ShopPopup/Box/Box1/Free/Label: \"Loading...\"", screen);
            Assert.Contains("can't be pressed now", game.Run("press ShopPopup/Box/Coin0"));

            // Pause then resume syncs the clock. One second later the coin cooldown shows 4:59 of
            // 300 s and Box1's shows 29:59 of 1800 s, while the unused Box2 offer is still free.
            screen = game.Run("pause", "resume", "wait 1", "screen");
            Assert.Contains("ShopPopup/Box/Coin0/Price: \"00:04:59\"", screen);
            Assert.Contains("ShopPopup/Box/Coin0/Status: \"Next free coin in\"", screen);
            Assert.Contains("ShopPopup/Box/Box1/Free/Label: \"00:29:59\"", screen);
            Assert.Contains("ShopPopup/Box/Box1/Status: \"Next free gift in\"", screen);
            Assert.Contains("ShopPopup/Box/Box2/Free/Label: \"FREE!!\"", screen);
            // After 300 more seconds the free coins are offered again.
            Assert.Contains("ShopPopup/Box/Coin0/Price: \"FREE!!\"", game.Run("wait 300", "screen"));
        }
    }

    [Fact]
    public void CoinsOrADogForMoneyArriveOnlyWhenTheStoreIsPaid()
    {
        using (Game game = Game.AtMenu())
        {
            string printed = game.Run("press StartPanel/Shop", "press ShopPopup/Box/Coin1", "press ShopPopup/Box/Close",
                "press StartPanel/Dogs", "press AlbumPopup/Box/Dogs/Dog05", "press AlbumPopup/Box/Buy", "screen");
            // Without payment neither the coin pack nor the dog is given, so coins stay at 100 and
            // dogs at 4.
            Assert.Contains("store: coin_300 not paid", printed);
            Assert.Contains("store: dog_05 not paid", printed);
            Assert.Contains("StartPanel/Coins: \"100\"", printed);
            Assert.Contains("AlbumPopup/Box/DogCount: \"4/30\"", printed);

            // Once dog_05 is marked paid, the next purchase adds the Pug as the fifth dog.
            UnityEngine.Purchasing.UnityPurchasing.MarkPaid("dog_05");
            string screen = game.Run("press AlbumPopup/Box/Buy", "screen");
            Assert.Contains("NewDogPopup/Box/Name: \"Pug\"", screen);
            Assert.Contains("NewDogPopup/Box/Desc: \"New Dog\"", screen);
            Assert.Contains("AlbumPopup/Box/DogCount: \"5/30\"", screen);
            Assert.Contains("AlbumPopup/Box/Dogs/Dog05: image Pug ball", screen);
            Assert.Contains("analytics: buy Normal2_purchase", screen);

            UnityEngine.Purchasing.UnityPurchasing.MarkPaid("coin_300");
            screen = game.Run("press NewDogPopup/Box/OK", "press AlbumPopup/Box/Close", "press StartPanel/Shop", "press ShopPopup/Box/Coin1", "screen");
            Assert.Contains("MessagePopup/Box/Message: \"Purchased 300 coins\"", screen);
            // The paid 300 coins take 100 to 400, and a second coin_300 purchase is not paid, so
            // one MarkPaid covers one purchase.
            Assert.Contains("StartPanel/Coins: \"400\"", screen);
            Assert.Contains("store: coin_300 not paid", game.Run("press ShopPopup/Box/Coin1"));
        }
    }
}
