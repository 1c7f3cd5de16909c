/*
 * Drives a Game harness with text commands such as "wait", "pause" and "resume" to check that
 * TimeManager takes its time from the time server at start and again on each resume, and keeps
 * counting when the server's answer is unusable. It also checks how second counts are formatted as
 * clock and date strings. The save tests check that UserDataManager values stored through
 * SecurityPlayerPrefs are written encrypted, that a value failing its check reads back as the
 * default, and that a unique ID appears after a long session.
 */
using System;
using System.IO;
using Xunit;

public class ClockTests
{
    [Fact]
    public void TheClockFollowsTheTimeServerAtStartAndOnResumeAndRunsAfterSyncHandlersOnce()
    {
        using (Game game = new Game())
        {
            game.Run("wait 1");
            Assert.True(TimeManager.Instance.IsSynced);
            // After one waited second the game's clock must be within three seconds of the wall
            // clock, so a clock started from zero or from old saved data fails here.
            Assert.InRange(TimeManager.CurrentTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -3, 3);

            int runs = 0;
            long synced = 0;
            TimeManager.Instance.AfterSync(time => { runs++; synced = time; });
            game.Run("wait 100");
            Assert.Equal(0, runs);
            // Two resumes give two syncs, yet the count must stay at one: an AfterSync handler
            // runs on the next sync only, not on the waits before it or on later syncs.
            game.Run("pause", "resume", "pause", "resume");
            Assert.Equal(1, runs);
            // After "wait 100" the game's time runs about 100 seconds ahead of the wall clock, so
            // the synced value must land 99 to 103 seconds ahead.
            Assert.InRange(synced - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 99, 103);
        }
    }

    [Fact]
    public void AServerAnswerThatIsNoNumberLeavesTheClockRunning()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "busy");
        using (Game game = new Game())
        {
            game.Run("wait 1");
            long before = TimeManager.CurrentTime;
            // A file URI points the time server at the temporary file, so the sync started by the
            // next resume reads "busy", which is no number.
            TimeManager.Instance.timeServer = new Uri(file).AbsoluteUri;
            game.Run("pause", "resume", "wait 2");
            // Across "wait 2" the clock must advance 2 or 3 seconds from its earlier value,
            // neither stopping nor jumping.
            Assert.InRange(TimeManager.CurrentTime - before, 2, 3);
        }
    }

    [Fact]
    public void TimeStrings()
    {
        // 3725 seconds is 1 h 2 min 5 s: HMS gives 01:02:05, HM drops the seconds, MS drops the
        // hours, and GetMinute with true counts all 62 minutes.
        Assert.Equal("01:02:05", TimeManager.ToString(3725L, TimeManager.TimeFormat.HMS));
        Assert.Equal("01:02", TimeManager.ToString(3725L, TimeManager.TimeFormat.HM));
        Assert.Equal("02:05", TimeManager.ToString(3725L, TimeManager.TimeFormat.MS));
        Assert.Equal(62, TimeManager.GetMinute(3725L, true));
        // 90000 seconds is one day and one hour after the Unix epoch, shown as UTC time.
        Assert.Equal("1970-01-02 01:00:00", TimeManager.ToString(90000L));
        Assert.Equal("1970-01-02", TimeManager.ToString(90000L, TimeManager.TimeFormat.Date));
        // Cooltime picks its form by size: 3725 shows hours, 125 minutes and seconds, 5 plain
        // seconds, and 0.5 keeps its fraction.
        Assert.Equal("01:02:05", TimeManager.ToString(3725f, TimeManager.TimeFormat.Cooltime));
        Assert.Equal("02:05", TimeManager.ToString(125f, TimeManager.TimeFormat.Cooltime));
        Assert.Equal("5", TimeManager.ToString(5f, TimeManager.TimeFormat.Cooltime));
        Assert.Equal("0.5", TimeManager.ToString(0.5f, TimeManager.TimeFormat.Cooltime));
    }
}

public class SaveTests
{
    [Fact]
    public void SavedValuesAreEncryptedATamperedOneReadsAsTheDefaultAndChangesAreHandled()
    {
        string save;
        using (Game game = new Game())
        {
            save = game.SaveFile;
            int shown = 0;
            UserDataManager.AddIntValueChangedHandler("coin", value => shown = value);
            UserDataManager.Coin = 1234;
            Assert.Equal(1234, shown);
            string saved = File.ReadAllText(game.SaveFile);
            // Neither the plain number nor the key name may appear in the file, but the raw stored
            // string must.
            Assert.DoesNotContain("1234", saved);
            Assert.DoesNotContain("coin", saved);
            Assert.Contains(SecurityPlayerPrefs.GetRawValue("coin"), saved);

            // The new raw value pairs 9999 with the hash made for 1234, so its number and its
            // check disagree.
            SecurityPlayerPrefs.SetRawValue("coin", SecurityPlayerPrefs.Encrypt("9999" + SecurityPlayerPrefs.MakeHash("1234")));
        }
        using (Game game = new Game(save))
        {
            // The mismatched value reads as the default of 100, both in UserDataManager and on the
            // start panel.
            Assert.Equal(100, UserDataManager.Coin);
            Assert.Contains("StartPanel/Coins: \"100\"", game.Screen());

            // Neither a value that is no Base64 nor one cut short can be decrypted: both read as the default.
            foreach (string raw in new[] { "not an encrypted value", SecurityPlayerPrefs.GetRawValue("coin").Substring(4) })
            {
                SecurityPlayerPrefs.SetRawValue("coin", raw);
                // ClearCache makes the next Coin read go back to the raw value just stored.
                UserDataManager.ClearCache();
                Assert.Equal(100, UserDataManager.Coin);
            }
        }
    }

    [Fact]
    public void AUniqueIdIsMadeMoreThanHalfAnHourIntoTheGame()
    {
        using (Game game = new Game())
        {
            // 2200 seconds is past half an hour (1800 s) of play.
            game.Run("wait 2200");
            Assert.StartsWith("English", UserDataManager.GetUniqueID());
        }
    }
}
