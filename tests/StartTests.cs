/*
 * Runs the game through text commands, where Run returns each command's output, and checks that a
 * state change made in one session survives into a second session started from the same save file.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshInstallShowsTheMenuAndASecondStartGoesOnFromTheSave()
    {
        // Declared outside the first using block so the path is still available after that game is
        // disposed.
        string save;
        using (Game game = new Game())
        {
            save = game.SaveFile;
            string screen = game.Run("wait 1", "screen");
            Assert.Contains("StartPanel/Coins: \"100\"", screen);
            Assert.Contains("StartPanel/DogCount: \"4/30\"", screen);
            for (int i = 0; i < 4; i++)
                Assert.Contains(string.Format("StartPanel/Gift{0}/Status: \"Buy\"", i), screen);
            foreach (string button in new[] { "Start", "Shop", "Settings", "Leaderboard", "Achievements", "Share", "Dogs" })
                Assert.Contains("StartPanel/" + button + ": button", screen);

            // Pressing a control that is not on screen only reports it and changes nothing.
            Assert.Contains("not on screen: ShopPopup/Box/Box1/Buy", game.Run("press ShopPopup/Box/Box1/Buy"));
            // The banner is closed and the shop opened first, so the buy button is on screen when
            // it is pressed.
            game.Run("press HouseBannerPopup/Box/Close", "press StartPanel/Shop", "press ShopPopup/Box/Box1/Buy");
        }
        using (Game again = new Game(save))
        {
            string screen = again.Screen();
            // Coins went from 100 to 50, so the purchase cost 50 and was written to the save.
            Assert.Contains("StartPanel/Coins: \"50\"", screen);
            Assert.Contains("StartPanel/Gift0/Box: image normal box", screen);
            Assert.Contains("StartPanel/DogCount: \"4/30\"", screen);
        }
    }
}
