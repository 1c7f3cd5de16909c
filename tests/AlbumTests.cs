/*
 * Runs one Game from the start menu through the album popup and then into a round, asserting on
 * the printed screen after each batch of commands. Every step shares the same Game, so each Run
 * sees the selection, block slots and AppData changes left by the steps before it. The checks
 * cover the 30 dog toggles, the detail shown for a selected dog, adding to and removing from the
 * four-slot block, and the dogs that then appear as balls on the board.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class AlbumTests
{
    [Fact]
    public void TheAlbumShowsEachDogAndAssignsAtMostFourToTheNextRound()
    {
        using (Game game = Game.AtMenu())
        {
            string screen = game.Run("press StartPanel/Dogs", "screen");
            Assert.Equal(30, Regex.Matches(screen, @"AlbumPopup/Box/Dogs/Dog\d\d: toggle").Count);
            Assert.Contains("AlbumPopup/Box/Dogs/Dog00/Star: image star", screen);
            Assert.Contains("AlbumPopup/Box/Dogs/Dog04: image Dachshund album", screen);
            Assert.Contains("AlbumPopup/Box/Assign/Label: \"Assign to my block / 4/4\"", screen);

            screen = game.Run("press AlbumPopup/Box/Dogs/Dog12", "screen");
            Assert.Contains("AlbumPopup/Box/Name: \"Shiba\"", screen);
            Assert.Contains("AlbumPopup/Box/Desc: \"+20 bonus points for block destroyed\"", screen);
            Assert.Contains("AlbumPopup/Box/Level: \"LV.1\"", screen);
            Assert.Contains("AlbumPopup/Box/Buy/Price: \"(store price)\"", screen);
            Assert.Contains("AlbumPopup/Box/Assign: toggle off (disabled)", screen);

            // Sets dog 12 as owned at level 3 directly in AppData; the description is then
            // expected to read +60, against +20 at LV.1.
            AppData.Dogs[12] = 1;
            AppData.DogsLevel[12] = 3;
            // Selects Dog00 and then Dog12 so that Dog12 is shown again after the data change;
            // with four dogs already assigned, pressing Assign leaves the toggle off and the count
            // at 4/4.
            screen = game.Run("press AlbumPopup/Box/Dogs/Dog00", "press AlbumPopup/Box/Dogs/Dog12", "press AlbumPopup/Box/Assign", "screen");
            Assert.Contains("AlbumPopup/Box/Desc: \"+60 bonus points for block destroyed\"", screen);
            Assert.Contains("AlbumPopup/Box/Assign: toggle off\n", screen);
            Assert.Contains("AlbumPopup/Box/Assign/Label: \"Assign to my block / 4/4\"", screen);

            // Pressing Assign on the selected Dog00 and then pressing the dog in Slot1 takes two
            // dogs out of the block, so the count drops from 4/4 to 2/4 and both slots show as
            // empty.
            screen = game.Run("press AlbumPopup/Box/Dogs/Dog00", "press AlbumPopup/Box/Assign", "press AlbumPopup/Box/Block/Slot1", "screen");
            Assert.Contains("AlbumPopup/Box/Assign/Label: \"Assign to my block / 2/4\"", screen);
            Assert.Contains("AlbumPopup/Box/Block/Slot0/Empty: image empty slot star", screen);
            Assert.Contains("AlbumPopup/Box/Block/Slot1/Empty: image empty slot star", screen);
            Assert.DoesNotContain("AlbumPopup/Box/Dogs/Dog00/Star", screen);

            // The newly assigned Shiba goes into Slot0, which is empty, and the count rises to
            // 3/4.
            screen = game.Run("press AlbumPopup/Box/Dogs/Dog12", "press AlbumPopup/Box/Assign", "screen");
            Assert.Contains("AlbumPopup/Box/Assign: toggle on", screen);
            Assert.Contains("AlbumPopup/Box/Block/Slot0: image Shiba ball", screen);
            Assert.Contains("AlbumPopup/Box/Assign/Label: \"Assign to my block / 3/4\"", screen);

            screen = game.Run("press AlbumPopup/Box/Close", "press StartPanel/Start", "screen");
            // Collects the distinct dog names on the board's balls; with three dogs assigned, the
            // round is expected to use exactly four dogs, Shiba among them.
            string[] dogs = Regex.Matches(screen, @"Board/Ball\d+: image (.+) ball at").Select(m => m.Groups[1].Value).Distinct().ToArray();
            Assert.Contains("Shiba", dogs);
            Assert.Contains("Shih Tzu", dogs);
            Assert.Contains("Beagle", dogs);
            Assert.Equal(4, dogs.Length);
        }
    }
}
