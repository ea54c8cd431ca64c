using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>Sets a field of the guest's record in the Parse stand-in's store, as time passing would.</summary>
    private static void Stored(string field, object value)
    {
        // The file maps each username to its fields, so the guest's record must already exist;
        // that is why every caller has started the game at least once before.
        var users = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(StubFiles.ParseStore));
        users[Settings.GUEST_USERNAME][field] = JsonSerializer.SerializeToElement(value);
        File.WriteAllText(StubFiles.ParseStore, JsonSerializer.Serialize(users));
    }

    /// <summary>Starts the game with the daily bonus due and the streak as given; returns the reward that Close pays.</summary>
    private static float Daily(int? daysSinceLast, int count)
    {
        // A bonus3 stamp a day back makes the daily bonus due, which puts the CLOSE prompt on the
        // coming start, as the timed-bonus test also relies on.
        Stored("bonus3", DateTime.Now.AddDays(-1));
        // The previous Play.Start ran today, so this is today's day number as the game wrote it;
        // -1 appears only if the game never ran.
        int today = PlayerPrefs.GetInt(Settings.BONUS_LAST_DAY_PLAYED, -1);
        // Moving the last day back by daysSinceLast makes the coming start see a gap of that many
        // days; null keeps today's value.
        if (daysSinceLast != null) PlayerPrefs.SetInt(Settings.BONUS_LAST_DAY_PLAYED, today - daysSinceLast.Value);
        PlayerPrefs.SetInt(Settings.BONUS_COUNT_PREF, count);
        Play.Start();
        float before = Play.Balance;
        Play.Do("click CLOSE", "wait 1");
        Assert.DoesNotContain("CLOSE", Play.Show());
        // The reward is read as the change in balance across the CLOSE click, so nothing else may
        // pay out during that second.
        return Play.Balance - before;
    }

    [Fact]
    public void FacebookLoginFindsTheSamePlayerOnTheNextStart()
    {
        Play.NewPhone();
        Play.Start(facebook: true);
        Assert.Contains("AuthFacebook", Play.Log);
        Assert.Contains("$1000", Play.Show());
        Play.Do("click Free coins", "wait 1");
        // The first start showed $1000, and Free coins added 200. Seeing $1200 after a fresh
        // Facebook start means the same account was found rather than a new one created.
        Play.Start(facebook: true);
        Assert.Contains("$1200", Play.Show());
    }

    [Fact]
    public void TimedBonusesAreDueByTheServersTimeAndTakenFromTheMenu()
    {
        Play.NewPhone();
        Play.Start();
        Assert.DoesNotContain("HOUR BONUS", Play.Show());
        // Four hours and a minute ago makes the 4-hour bonus due. The 12-hour stamp sits a minute
        // short of twelve hours, so that bonus stays hidden.
        Stored("bonus1", DateTime.Now.AddHours(-4).AddMinutes(-1));
        Stored("bonus2", DateTime.Now.AddHours(-12).AddMinutes(1));
        Play.Start();
        Assert.Contains("[4-HOUR BONUS]", Play.Show());
        Assert.DoesNotContain("12-HOUR BONUS", Play.Show());
        Assert.DoesNotContain("CLOSE", Play.Show());
        Play.Do("click 4-HOUR BONUS", "wait 1");
        Assert.DoesNotContain("4-HOUR BONUS", Play.Show());
        Play.Start();
        Assert.DoesNotContain("4-HOUR BONUS", Play.Show());
        // Taking a bonus stamps its field with the current time on the server record, which is why
        // it is not offered again on the next start.
        Assert.True(global::Parse.ParseUser.CurrentUser.Get<DateTime>("bonus1") > DateTime.Now.AddMinutes(-1));

        Stored("bonus2", DateTime.Now.AddHours(-12).AddMinutes(-1));
        Stored("bonus3", DateTime.Now.AddDays(-1));
        Play.Start();
        Assert.Contains("[12-HOUR BONUS]", Play.Show());
        Assert.DoesNotContain("4-HOUR BONUS", Play.Show());
        Play.Do("click 12-HOUR BONUS", "click CLOSE", "wait 1");
        Assert.True(global::Parse.ParseUser.CurrentUser.Get<DateTime>("bonus2") > DateTime.Now.AddMinutes(-1));
        Assert.True(global::Parse.ParseUser.CurrentUser.Get<DateTime>("bonus3") > DateTime.Now.AddMinutes(-1));
        Assert.Equal(1250, global::Parse.ParseUser.CurrentUser.Get<float>("balance"));
    }

    [Fact]
    public void TheDailyRewardClimbsOnConsecutiveDaysAndStartsAgainOtherwise()
    {
        Play.NewPhone();
        Play.Start();
        // With a one-day gap, the reward doubles from 250 for each streak step: count 1 gives 500,
        // 2 gives 1000 and 4 gives 4000. A gap of two days, or of none, goes back to 250 whatever
        // the count.
        Assert.Equal(250, Daily(null, 0));
        Assert.Equal(500, Daily(1, 1));
        Assert.Equal(1000, Daily(1, 2));
        Assert.Equal(4000, Daily(1, 4));
        Assert.Equal(250, Daily(1, 0));
        Assert.Equal(250, Daily(2, 3));
        Assert.Equal(250, Daily(0, 3));
    }

    [Fact]
    public void TheStreakGoesOnFrom31DecemberTo1January()
    {
        Play.NewPhone();
        string dir = Directory.GetCurrentDirectory();
        Func<string, string> run = date =>
        {
            // faketime sets the clock the child process sees. The built Host assembly runs in this
            // test's working folder, so it shares the PlayerPrefs and store files between runs.
            var start = new ProcessStartInfo("faketime", "\"" + date + "\" dotnet \"" + typeof(Host).Assembly.Location + "\"")
            { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                // The script waits for start-up, takes the daily bonus, waits, prints the screen
                // and quits, so ReadToEnd returns once the process has ended.
                process.StandardInput.Write("wait 3\nclick CLOSE\nwait 1\nshow\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        };
        run("2026-12-30 12:00:00");
        Assert.Contains("$1250", run("2026-12-31 12:00:00"));
        // The balance rises by 500 from the 31 December run to the 1 January run. That is the
        // second-day reward the daily test shows, so the streak carried over the year's end
        // instead of restarting at 250.
        Assert.Contains("$1750", run("2027-01-01 12:00:00"));
    }

    [Fact]
    public void ASaveWritesThePlayerAndAFailedOneShowsNoConnection()
    {
        Play.NewPhone();
        Play.Start();
        Player.Instance.Balance = 1500;
        // 2000 points passes the first cap of 1000, so the save below holds level 2 and the next
        // cap of 3000, with the points kept at 2000.
        Engine.Step(() => Player.Instance.AddPoints(2000));
        Engine.Step(() => Player.Instance.CommitToCloud());
        Play.Do("wait 0.1");
        var saved = global::Parse.ParseUser.LogInAsync(Settings.GUEST_USERNAME, Settings.GUEST_PASSWORD).Result;
        Assert.Equal(new object[] { 1500f, 2000, 2, 3000 }, new object[] { saved.Get<float>("balance"), saved.Get<int>("points"), saved.Get<int>("level"), saved.Get<int>("levelCap") });
        Assert.DoesNotContain("SAVING", Play.Show());

        global::Parse.ParseClient.Offline = true;
        try
        {
            Player.Instance.Balance = 10;
            Engine.Step(() => Player.Instance.CommitToCloud());
            Play.Do("wait 0.1");
            Assert.Contains("NO CONNECTION", Play.Show());
        }
        finally { global::Parse.ParseClient.Offline = false; }
    }

    [Fact]
    public void PointsReachingTheCapRaiseTheLevel()
    {
        Play.NewPhone();
        Play.Start();
        Engine.Step(() => Player.Instance.AddPoints(100));
        Assert.Equal(new[] { 1, 1000 }, new[] { Player.Instance.Level, Player.Instance.PointCap });
        // 100 + 50 + 849 is 999, one short of the cap of 1000, so the level stays 1. The single
        // point after it reaches the cap and gives level 2 with a cap of 3000.
        Engine.Step(() => Player.Instance.AddPoints(50, 849));
        Assert.Equal(1, Player.Instance.Level);
        Engine.Step(() => Player.Instance.AddPoints(1));
        Assert.Equal(new[] { 2, 3000 }, new[] { Player.Instance.Level, Player.Instance.PointCap });
        Play.Do("wait 0.1");
        Assert.Contains("LEVEL 2", Play.Show());
    }

    [Fact]
    public void BackAndTheBackKeySaveAndReturnToTheMenu()
    {
        Play.Open("Poker");
        Play.Do("click DEAL", "wait 8", "click BACK", "wait 2");
        Assert.Contains("[Slots]", Play.Show());
        Assert.Contains("$" + Play.Balance + "  LEVEL", Play.Show());
        Assert.NotEqual(1000, Play.Balance);
        // BACK writes the balance to the store on its way to the menu, so the saved balance
        // matches the one shown.
        Assert.Equal(Play.Balance, global::Parse.ParseUser.CurrentUser.Get<float>("balance"));

        // Escape from the Bingo table returns to the menu the same way BACK does.
        Play.Do("click Bingo", "wait 1", "key Escape", "wait 2");
        Assert.Contains("[Slots]", Play.Show());
    }
}
