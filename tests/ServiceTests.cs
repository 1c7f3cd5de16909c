/*
 * Checks the outside services through what the harness prints: the leaderboard and achievement
 * screens, the share sheet and the analytics events sent along the way. It also covers the banners
 * and the interstitial, and ads requested while their load fails or is still underway.
 */
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void LeaderboardAchievementsShareAndTheAnalyticsEventsAlongTheWay()
    {
        using (Game game = Game.AtMenu())
        {
            game.Run("press StartPanel/Start", "wait 1");
            game.Pop(Game.Chain(3));
            string printed = game.Run("wait 43", "press ResultPopup/Box/Exit", "press StartPanel/Leaderboard");
            Assert.Contains("analytics: first time Play1", printed);
            Assert.Contains("analytics: retention Play1", printed);
            // The one round of 330 points is posted as the high score when the leaderboard opens.
            Assert.Contains("leaderboard:\n  leaderboard_high_score: 330\n", printed);
            Assert.Contains("analytics: retention Ranking", printed);

            // The box bought for 50 coins waits out its 300 seconds and is opened free, which
            // counts towards the box and dog achievements.
            printed = game.Run("press StartPanel/Shop", "press ShopPopup/Box/Box1/Buy", "press MessagePopup/Box/OK", "press ShopPopup/Box/Close",
                "wait 300", "press StartPanel/Gift0", "press NewDogPopup/Box/OK", "press StartPanel/Achievements");
            Assert.Contains("analytics: retention Coin_normal_box", printed);
            Assert.Contains("analytics: retention Normal_box_open1", printed);
            // One opened box completes the first achievement and gives one tenth of the ten-box
            // one.
            Assert.Contains("  achievement_1_box: 100%\n  achievement_10_boxes: 10%\n", printed);
            // Five dogs reads 80% when the draw levelled up a dog and 100% when it added a fifth.
            Assert.Matches("  achievement_5_dogs: (80|100)%\n", printed);
            Assert.Contains("analytics: retention Achievement", printed);

            printed = game.Run("press StartPanel/Share");
            Assert.Contains("share sheet \"Share via\": ", printed);
            Assert.Contains(": Let's play together", printed);
            Assert.Contains("analytics: first time Share1", printed);
            // Presses two to nine log retention Share2 to Share9, and the tenth press logs
            // Share10over.
            for (int i = 2; i < 10; i++)
                Assert.Contains("analytics: retention Share" + i + "\n", game.Run("press StartPanel/Share"));
            Assert.Contains("analytics: retention Share10over", game.Run("press StartPanel/Share"));
        }
    }

    [Fact]
    public void BannersAndAnInterstitialAfterAResultOnceTwoMinutesHavePassed()
    {
        using (Game game = new Game())
        {
            string printed = game.Run("wait 1", "screen");
            // The start shows the bottom banner, then the house banner popup with its centre
            // banner. Closing the popup hides the centre banner and shows the bottom one again.
            Assert.Contains("ad: Bottom banner (banner) shown", game.Printed);
            Assert.Contains("open: StartPanel, HouseBannerPopup", printed);
            Assert.Contains("ad: Center banner (medium rectangle) shown", game.Printed);
            Assert.EndsWith("ad: Center banner (medium rectangle) hidden\nad: Bottom banner (banner) shown\n",
                game.Run("press HouseBannerPopup/Box/Close"));

            // When Play is pressed, 1 + 43 + 80 = 124 seconds have passed, over two minutes, so
            // the interstitial shows there before Play2 is logged; none shows before Play1.
            printed = game.Run("press StartPanel/Start", "wait 43", "wait 80", "press ResultPopup/Box/Play", "wait 43");
            Assert.DoesNotContain("interstitial", printed.Substring(0, printed.IndexOf("Play1")));
            Assert.EndsWith("ad: interstitial shown\nad: interstitial closed\nad: Bottom banner (banner) shown\nanalytics: first time AD_banner_full1\n"
                + "analytics: retention AD_banner_full1\nanalytics: first time Play2\nanalytics: retention Play2\n", printed);
        }
    }

    [Fact]
    public void AdsAskedForWhileTheirLoadFailsOrIsUnderway()
    {
        // Ad.Fill is set false for this test and set back to true in finally, whether or not the
        // test passes.
        Ad.Fill = false;
        try
        {
            using (Game game = new Game())
            {
                bool? told = null;
                game.Run("wait 0.1");
                AdMob.Instance.ShowVideo(0, success => told = success);
                game.Run("wait 0.02");
                // With loading failing, ShowVideo must answer false within 0.02 seconds.
                Assert.False(told);

                // Once the network fills, the video is kept for later, not played; of the bottom
                // banner shown twice and then hidden while loading, one loads and stays hidden.
                Ad.Fill = true;
                AdMob.Instance.ShowBanner();
                AdMob.Instance.ShowBanner();
                AdMob.Instance.HideBanner();
                string printed = game.Run("wait 0.02");
                Assert.DoesNotContain("rewarded video played", printed);
                Assert.True(AdMob.Instance.IsVideoLoaded);
                // Exactly one "BOTTOM BANNER LOADED" line may appear for the two ShowBanner calls.
                Assert.Single(Regex.Matches(printed, "BOTTOM BANNER LOADED"));
                Assert.DoesNotContain("Bottom banner (banner) shown", printed);
            }
        }
        finally
        {
            Ad.Fill = true;
        }
    }
}
