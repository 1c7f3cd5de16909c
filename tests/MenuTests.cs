/*
 * Checks the pause menu shared by the round and the start menu. It freezes the round timer, its
 * mute setting carries into a later Game built from the same save, and its Main button returns to
 * the start menu from a round or quits from the start menu.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuPausesTheRoundMutesForGoodAndMainGoesBackToTheStartMenu()
    {
        string save;
        using (Game game = Game.AtMenu())
        {
            save = game.SaveFile;
            game.Run("press StartPanel/Start", "wait 2", "press PopGamePanel/Menu");
            Assert.Contains("open: PopGamePanel, PausePopup", game.Screen());
            // The round timer reads 38 after two seconds of play and still 38 after ten paused
            // seconds.
            Assert.Contains("PopGamePanel/Time: \"38\"", game.Run("wait 10", "screen"));

            game.Run("press PausePopup/Box/Mute", "press PausePopup/Box/Resume");
            // After muting, popping a chain prints no sound lines.
            Assert.DoesNotContain("sound:", game.Pop(Game.Chain(3)));
            Assert.Contains("PopGamePanel/Time: \"37\"", game.Run("wait 1", "screen"));

            game.Run("press PopGamePanel/Menu", "press PausePopup/Box/Main", "wait 1");
            Assert.Contains("open: StartPanel\n", game.Screen());
        }
        using (Game game = Game.AtMenu(save))
        {
            // The mute set in the first Game is still on here, read from the kept save file.
            Assert.Contains("PausePopup/Box/Mute: toggle on", game.Run("press StartPanel/Settings", "screen"));
            game.Run("press PausePopup/Box/Mute");
            game.Run("press PausePopup/Box/Resume", "press StartPanel/Start", "wait 1");
            Assert.Contains("sound: hanboot", game.Run(Game.Touch(Game.Chain(3)[0])));
        }
    }

    [Fact]
    public void SettingsOnTheStartMenuOpensTheSameMenuWhoseMainQuits()
    {
        using (Game game = Game.AtMenu())
        {
            Assert.Contains("open: StartPanel, PausePopup", game.Run("press StartPanel/Settings", "screen"));
            Assert.Contains("quit", game.Run("press PausePopup/Box/Main"));
            // Once the game has quit, Player.Run returns false.
            Assert.False(game.Player.Run("screen"));
        }
    }
}
