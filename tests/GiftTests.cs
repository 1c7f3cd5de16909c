/*
 * Plays the box slots on the start panel through the Game harness. Boxes bought in the shop wait
 * in Gift slots, showing a countdown, price and progress bar. They open for coins before their
 * time is over or free after it, and each opening draws a dog shown in NewDogPopup. The other
 * tests count draw outcomes over many openings and check the single notification kept for the
 * nearest box.
 */
using System.Linq;
using Xunit;

public class GiftTests
{
    [Fact]
    public void AWaitingBoxShowsItsTimePriceAndBarAndOpensForCoinsOrFreeOnceItsTimeIsOver()
    {
        using (Game game = Game.AtMenu())
        {
            // Box1 is bought twice at 50 coins each from the starting 100, filling Gift0 and Gift1
            // and leaving 0.
            game.Run("press StartPanel/Shop", "press ShopPopup/Box/Box1/Buy", "press MessagePopup/Box/OK", "press ShopPopup/Box/Box1/Buy",
                "press MessagePopup/Box/OK", "press ShopPopup/Box/Close", "wait 1");
            string screen = game.Run("wait 10", "screen");
            Assert.Contains("StartPanel/Coins: \"0\"", screen);
            Assert.Contains("StartPanel/Gift0/Status: \"Open\"", screen);
            // After 11 of the 300 seconds, 289 remain, shown as 00:04:49 with the bar at 11 of
            // 300.
            Assert.Contains("StartPanel/Gift0/Time: \"00:04:49\"", screen);
            Assert.Contains("StartPanel/Gift0/Price: \"28\"", screen);
            Assert.Contains("StartPanel/Gift0/Progress: bar 11 of 300", screen);

            screen = game.Run("press StartPanel/Gift0", "screen");
            Assert.Contains("MessagePopup/Box/Message: \"Not enough coin\"", screen);
            Assert.Contains("StartPanel/Gift0/Status: \"Open\"", screen);

            UserDataManager.Coin = 100;
            // With 100 coins the early open costs the shown 28, leaving 72, and the slot goes back
            // to its empty "Buy" state.
            string printed = game.Run("press MessagePopup/Box/OK", "press StartPanel/Gift0", "screen");
            Assert.Contains("StartPanel/Coins: \"72\"", printed);
            Assert.Contains("StartPanel/Gift0/Status: \"Buy\"", printed);
            Assert.Contains("analytics: first time Normal_box_open1", printed);
            Assert.Contains("NewDogPopup/Box/OK: button", printed);
            Assert.Matches("NewDogPopup/Box/Desc: \"(New Dog|Level UP! <color=#ffff00>1 ▶ 2</color>)\"", printed);

            printed = game.Run("press NewDogPopup/Box/OK", "wait 300", "screen");
            // Once the full 300 seconds have passed the bar is full and no price shows; opening is
            // free, so coins stay at 72.
            Assert.Contains("StartPanel/Gift1/Progress: bar 300 of 300", printed);
            Assert.DoesNotContain("StartPanel/Gift1/Price", printed);
            printed = game.Run("press StartPanel/Gift1", "screen");
            Assert.Contains("StartPanel/Coins: \"72\"", printed);
            Assert.Contains("StartPanel/Gift1/Status: \"Buy\"", printed);
            Assert.Contains("analytics: retention Normal_box_open2", printed);

            // Pressing an empty slot opens the shop over the start panel.
            Assert.Contains("open: StartPanel, NewDogPopup, ShopPopup", game.Run("press StartPanel/Gift1", "screen"));
        }
    }

    [Fact]
    public void ABoxDrawsADogByItsWeightsAsANewDogOrALevelUp()
    {
        int news = 0, levels = 0;
        using (Game game = Game.AtMenu())
        {
            for (int i = 0; i < 12; i++)
            {
                // Box type 1 with a time of 0, reloaded, makes the box ready at once, so each
                // press opens it free.
                AppData.GiftSlot[0] = 1;
                AppData.GiftTime[0] = 0;
                StartPanel.Instance.ReloadSlot(0);
                string screen = game.Run("press StartPanel/Gift0", "screen");
                Assert.Matches("NewDogPopup/Box/Grade: \"(Normal|Rare)\"", screen);
                news += screen.Contains("\"New Dog\"") ? 1 : 0;
                levels += screen.Contains("Level UP!") ? 1 : 0;
                game.Run("press NewDogPopup/Box/OK");
            }
            // Every opening is one of the two outcomes, and only new dogs raise the count above
            // the four owned at start.
            Assert.Equal(12, news + levels);
            Assert.True(news > 0 && levels > 0);
            Assert.Equal(4 + news, AppData.DogCount);
            Assert.Contains(string.Format("StartPanel/DogCount: \"{0}/30\"", 4 + news), game.Screen());
        }
    }

    [Fact]
    public void OneReminderIsPendingForTheNearestBox()
    {
        using (Game game = Game.AtMenu())
        {
            UserDataManager.Coin = 1000;
            string printed = game.Run("press StartPanel/Shop", "press ShopPopup/Box/Box2/Buy", "press MessagePopup/Box/OK", "wait 100",
                "press ShopPopup/Box/Box1/Buy");
            string[] sent = System.Text.RegularExpressions.Regex.Matches(printed, @"notification (cancelled: )?in (\d+) s")
                .Select(m => m.Value).ToArray();
            // Box2 sets a 1800-second reminder; Box1, bought 100 seconds later, ends sooner at 300
            // seconds, so the old reminder is cancelled and replaced.
            Assert.Equal(new[] { "notification in 1800 s", "notification cancelled: in 1800 s", "notification in 300 s" }, sent.Skip(sent.Length - 3));
        }
    }
}
