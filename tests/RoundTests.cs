/*
 * Plays whole rounds through the Game harness. Starting deals a full board of the four dogs owned
 * at start, and popping a chain scores and refills the board. The timer then ends the round with
 * the result popup, high score and coins. RoundRuleTests cover rules inside a round: specials left
 * by long chains, which balls may chain, the fever started by quick chains, coins from the score
 * and the reshuffle button.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void ARoundDealsTheAssignedDogsScoresAChainAndEndsWithTheResult()
    {
        using (Game game = Game.AtMenu())
        {
            string screen = game.Run("press StartPanel/Start", "screen");
            // Each ball line in the printed screen names its dog image, and the capture collects
            // those names.
            string[] balls = Regex.Matches(screen, @"Board/Ball\d+: image (.+) ball at").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(Scene.BoardSize * Scene.BoardSize, balls.Length);
            // Only the four dogs owned at start appear, compared in order after removing repeats.
            Assert.Equal(new[] { "Beagle", "Maltese", "Poodle", "Shih Tzu" }, balls.Distinct().OrderBy(d => d));

            game.Pop(Game.Chain(3));
            // A chain of three scores 330, and the popped balls are replaced, so the board keeps
            // its full count.
            Assert.Equal(330, game.Score());
            Assert.Equal(Scene.BoardSize * Scene.BoardSize, Regex.Matches(game.Screen(), @"Board/Ball\d+: image .+ ball at").Count);

            // Waiting 42 seconds outlasts the round, whose timer shows 39 one second after a
            // start.
            screen = game.Run("wait 42", "screen");
            Assert.Contains("open: ResultPopup", screen);
            Assert.Contains("ResultPopup/Box/Score: \"330\"", screen);
            Assert.Contains("ResultPopup/Box/HighScore: \"330\"", screen);
            // 330 / 2000 rounds down to 0 coins, matching the score-to-coin rule checked in the
            // fever test.
            Assert.Contains("ResultPopup/Box/Coins: \"0\"", screen);
            Assert.Contains("ResultPopup/Box/NewRecord: image new record", screen);

            screen = game.Run("press ResultPopup/Box/Play", "wait 1", "screen");
            Assert.Contains("open: PopGamePanel", screen);
            Assert.Contains("PopGamePanel/Time: \"39\"", screen);
            screen = game.Run("wait 43", "screen");
            // The second round pops nothing, so there is no new record and the high score stays
            // 330.
            Assert.DoesNotContain("NewRecord", screen);
            Assert.Contains("ResultPopup/Box/HighScore: \"330\"", screen);
            Assert.Contains("open: StartPanel", game.Run("press ResultPopup/Box/Exit", "screen"));
        }
    }
}

public class RoundRuleTests
{
    [Fact]
    public void AChainOfFiveLeavesASpecialBallThatPopsItsNeighboursOrPopsAtTimeUp()
    {
        // Both games below use the same seed, so they start from the same deal.
        using (Game game = Game.AtMenu(seed: 4))
        {
            game.Run("press StartPanel/Start", "wait 1");
            var chain = Game.Chain(5);
            game.Pop(chain);
            // The last ball of the five chain stays behind as a special. Its Index / 100 - 1 gives
            // 0, 1 or 2 for an Index in the 100s, 200s or 300s, picking the +5 s, bonus or bomb
            // image.
            PopBall special = chain[4];
            Assert.True(special.Index >= 100);
            Assert.Contains(special.name + ": image " + new[] { "+5 s", "bonus", "bomb" }[special.Index / 100 - 1] + " ball",
                game.Screen());
            // The expected score of 840 is written as 800 + 4 * 10.
            Assert.Equal(800 + 4 * 10, game.Score());

            // Touching and releasing the special pops it, leaves an ordinary ball in its place and
            // adds at least 500 points.
            game.Run(Game.Touch(special), "release");
            Assert.True(special.Index < 100);
            Assert.True(game.Score() >= 840 + 500);
        }
        using (Game game = Game.AtMenu(seed: 4))
        {
            game.Run("press StartPanel/Start", "wait 1");
            game.Pop(Game.Chain(5));
            string printed = game.Run("wait 43");
            // The special boom must sound after the time-up sound: an unused special pops when the
            // round ends and moves the final score off 840.
            Assert.Contains("sound: block_special_boom", printed.Substring(printed.IndexOf("time_up_02")));
            Assert.True(MinigameResultPopup.Instance.txtScore.text != "840");
        }
    }

    [Fact]
    public void OnlySideTouchingBallsOfOneDogChainAndQuickChainsStartAFever()
    {
        // Seed 1 fixes the deal, so the balls picked below are the same on every run.
        using (Game game = Game.AtMenu(seed: 1))
        {
            game.Run("press StartPanel/Start", "wait 1");
            PopBall[] balls = PopGamePanel.Instance.grid.GetComponentsInChildren<PopBall>();
            PopBall other = balls.First(b => b.Index != balls[0].Index);
            PopBall far = balls.Skip(2).First(b => b.Index == balls[0].Index);
            // The first list mixes two dogs, and the second joins same-dog balls taken from apart
            // on the board; neither may score.
            game.Pop(new System.Collections.Generic.List<PopBall> { balls[0], other, balls.First(b => b.Index == other.Index && b != other) });
            game.Pop(new System.Collections.Generic.List<PopBall> { balls[0], far, balls.Last(b => b.Index == balls[0].Index) });
            Assert.Equal(0, game.Score());

            // Five quick chains of three in a row turn the fever image on.
            for (int i = 0; i < 5; i++)
                game.Pop(Game.Chain(3));
            Assert.Contains("PopGamePanel/Fever: image fever", game.Screen());
            int before = game.Score();
            game.Pop(Game.Chain(3));
            // During fever a chain of three scores 930, written as 900 + 30, instead of the usual
            // 330.
            Assert.Equal(before + 900 + 30, game.Score());

            string screen = game.Run("wait 45", "press ResultPopup/Box/Exit", "screen");
            // The shown score may carry thousands separators. Dividing it by 2000 gives the coins
            // won, which are added to the 100 coins of a new save.
            int won = int.Parse(MinigameResultPopup.Instance.txtScore.text, System.Globalization.NumberStyles.AllowThousands) / 2000;
            Assert.True(won >= 1);
            Assert.Equal(won.ToString(), MinigameResultPopup.Instance.txtCoin.text);
            Assert.Contains("StartPanel/Coins: \"" + (100 + won) + "\"", screen);
        }
    }

    [Fact]
    public void TheReshuffleButtonWakesAfterThreeSecondsWithoutAPopAndDealsAgain()
    {
        using (Game game = Game.AtMenu())
        {
            game.Run("press StartPanel/Start", "wait 1");
            game.Pop(Game.Chain(3));
            // The button stays disabled until three seconds pass without a pop: still off at 2.9 s
            // and on at 3.1 s.
            Assert.Contains("PopGamePanel/Reshuffle: button (disabled)", game.Run("wait 2.9", "screen"));
            Assert.Contains("PopGamePanel/Reshuffle: button\n", game.Run("wait 0.2", "screen"));
            game.Run("press PopGamePanel/Reshuffle");
            PopBall[] balls = PopGamePanel.Instance.grid.GetComponentsInChildren<PopBall>();
            for (int i = 0; i < Scene.BoardSize * Scene.BoardSize; i++)
            {
                // After the new deal, ball i sits in row i / BoardSize and column i % BoardSize,
                // with y exactly on its row and x within 20 of its column.
                Assert.Equal(-(i / Scene.BoardSize) * Scene.BallSpacing, balls[i].rtm.anchoredPosition.y);
                Assert.InRange(balls[i].rtm.anchoredPosition.x - i % Scene.BoardSize * Scene.BallSpacing, -20f, 20f);
            }
            // Using the reshuffle disables the button again.
            Assert.Contains("PopGamePanel/Reshuffle: button (disabled)", game.Screen());
        }
    }
}
