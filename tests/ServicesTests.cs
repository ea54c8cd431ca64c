/*
 * Checks ads, the video reward, Play Games achievements and leaderboards, the internet check and
 * the app-state client. Most checks count lines in Play.Log, the captured console output.
 * CheckThrough points the default web proxy at a one-shot HTTP server on loopback, so
 * ConnectionManager's request reaches a page the test chooses.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GooglePlayGames.Native;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Splitting on the text gives one more piece than there are matches, so "x shown y shown"
    /// splits into 3 pieces and counts 2.
    /// </summary>
    private static int Count(string text) { return Play.Log.Split(text).Length - 1; }

    [Fact]
    public void TheSlotsShowABannerAfterSixSecondsThatTheDoubleUpGameHides()
    {
        Play.Open("Slots");
        Assert.Contains("HandleAdLoaded event received.", Play.Log);
        // No banner shows when the slots open; after Open's 1-second wait plus 5.5 more, one has
        // shown.
        Assert.Equal(0, Count("Banner ADMOB_BANNER_AD_UNIT_ID shown"));
        Play.Do("wait 5.5");
        Assert.Equal(1, Count("Banner ADMOB_BANNER_AD_UNIT_ID shown"));
        Assert.Contains("HandleAdOpened event received", Play.Log);
        // Spins, up to 50 times, until a win offers DOUBLE UP; opening it hides the banner and
        // collecting shows it a second time.
        for (int i = 0; i < 50 && !Play.Show().Contains("[DOUBLE UP]"); i++) Play.Do("click Spin", "wait 5", "click COLLECT");
        Play.Do("click DOUBLE UP", "wait 1");
        Assert.Contains("Banner ADMOB_BANNER_AD_UNIT_ID hidden", Play.Log);
        Play.Do("click COLLECT", "wait 1");
        Assert.Equal(2, Count("Banner ADMOB_BANNER_AD_UNIT_ID shown"));
    }

    [Fact]
    public void AnInterstitialIsRequestedWithTheSlotsAndShownAfterAnAutoSpinRun()
    {
        Play.Open("Slots");
        // Opening the slots loads one interstitial; a one-spin autospin run shows it, and closing
        // it loads another.
        Assert.Equal(1, Count("HandleInterstitialLoaded event received."));
        Play.Do("pick AutoSpin 1", "wait 10", "click COLLECT", "wait 10");
        Assert.Equal(1, Count("Interstitial ADMOB_INTERSTITIAL_AD_UNIT_ID shown"));
        Assert.Contains("HandleInterstitialClosed event received", Play.Log);
        Assert.Equal(2, Count("HandleInterstitialLoaded event received."));
    }

    [Fact]
    public void AWatchedVideoAdds200AndSavesThem()
    {
        Play.NewPhone();
        Play.Start();
        Play.Do("click Free coins", "wait 1");
        Assert.Contains("onAdViewedEvent", Play.Log);
        // The opening balance of 1000 plus the 200 reward gives 1200, both on screen and in the
        // Parse user.
        Assert.Contains("$1200", Play.Show());
        Assert.Equal(1200, global::Parse.ParseUser.CurrentUser.Get<float>("balance"));
    }

    [Fact]
    public void SignedInPlayGamesListsTheAchievementsAndScoresReported()
    {
        Play.NewPhone();
        Play.Start();
        Play.Do("click Achievements");
        // Before sign-in, Achievements writes no list.
        Assert.DoesNotContain("Achievements:", Play.Log);
        // Three videos raise the balance to 1600 before one spin. The wallet score expected is the
        // larger of 1600 and the balance after the spin.
        Play.Do("click Sign in", "click Free coins", "click Free coins", "click Free coins", "click Slots", "wait 1", "click spinOn", "wait 5", "click BACK", "wait 2");
        Play.Do("click Achievements", "click Leaderboards");
        string lists = Play.Log.Substring(Play.Log.IndexOf("Achievements:"));
        Assert.Contains("  ACHIEVEMENT_FIRST_BET_ID", lists);
        Assert.Contains("  LEADERBOARD_BIGGEST_WALLET_ID: " + Math.Max(1600, Play.Balance), lists);
    }

    [Fact]
    public void AchievementsAreReportedOnceAtTheirThresholdsAndRememberedBetweenStarts()
    {
        Play.NewPhone();
        Play.Start();
        GPgames games = GPgames.Instance;
        // This report comes before sign-in, so it unlocks nothing. That is why the six unlocks
        // below leave out FIRST_BET.
        games.reportFirstBet();
        Play.Do("click Sign in");
        // 9999 crosses no wallet threshold, while 1000000 crosses all three.
        games.reportBiggestWallet(9999);
        Assert.DoesNotContain("Achievement unlocked", Play.Log);
        games.reportBiggestWallet(1000000);
        foreach (string id in new[] { "WALLET_10000", "WALLET_100000", "WALLET_1000000" })
            Assert.Contains("Achievement unlocked: ACHIEVEMENT_" + id + "_ID", Play.Log);
        games.reportFirstDailyBonus();
        games.reportFirstDoubleGame();
        games.reportMaximumBet();
        Assert.Equal(6, Count("Achievement unlocked"));
        // An unlock is stored in PlayerPrefs as 1 under its id; the default of -1 would show the
        // key is missing.
        Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_MAXIMUM_BET_ID", -1));

        // Starting again keeps the folder and prefs but resets the log. Only FIRST_BET, never
        // unlocked before, unlocks now.
        Play.Start();
        Play.Do("click Sign in");
        GPgames.Instance.reportBiggestWallet(1000000);
        GPgames.Instance.reportMaximumBet();
        GPgames.Instance.reportFirstBet();
        Assert.Equal(1, Count("Achievement unlocked: ACHIEVEMENT_FIRST_BET_ID"));
        Assert.Equal(1, Count("Achievement unlocked"));
    }

    [Fact]
    public void LeaderboardsTakeScoresFromTheirThresholdsAboveTheLastOne()
    {
        Play.NewPhone();
        Play.Start();
        GPgames games = GPgames.Instance;
        // Scores reported before sign-in are not sent, so 500 is still new afterwards.
        games.reportBiggestWin(500);
        games.reportBiggestWallet(1500);
        Assert.Equal(0, Count("Score"));
        Play.Do("click Sign in");
        // 99 and 1499 fall below their thresholds, a second 1500 is not above the last score, and
        // level 2 is not sent. That leaves four scores.
        games.reportBiggestWin(99);
        games.reportBiggestWin(500);
        games.reportBiggestWin(600);
        games.reportBiggestWallet(1499);
        games.reportBiggestWallet(1500);
        games.reportBiggestWallet(1500);
        games.reportHighestLevel(2);
        games.reportHighestLevel(3);
        string[] scores = Play.Log.Split('\n').Where(l => l.StartsWith("Score")).Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] {
            "Score 500 reported to LEADERBOARD_BIGGEST_WIN_ID",
            "Score 600 reported to LEADERBOARD_BIGGEST_WIN_ID",
            "Score 1500 reported to LEADERBOARD_BIGGEST_WALLET_ID",
            "Score 3 reported to LEADERBOARD_HIGHEST_LEVEL_ID" }, scores);
    }

    /// <summary>Serves one page on this machine as a proxy would, for the game's own request.</summary>
    private static bool CheckThrough(string page)
    {
        // Port 0 lets the system pick a free port, which is then read back for the proxy address.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var server = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                // The request is read once and ignored; the reply gives Content-Length and closes
                // the connection, so the client's read ends.
                stream.Read(new byte[4096], 0, 4096);
                byte[] body = Encoding.ASCII.GetBytes(page);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        });
        // With no page, the listener is stopped before the request, so nothing answers on the
        // proxy port.
        if (page != null) server.Start();
        else listener.Stop();
        IWebProxy saved = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        try { return ConnectionManager.CheckInternetConnection(); }
        finally
        {
            WebRequest.DefaultWebProxy = saved;
            // The proxy is restored even if the check throws. Joining the server thread before
            // stopping the listener lets the reply finish.
            if (page != null) { server.Join(); listener.Stop(); }
        }
    }

    [Fact]
    public void TheInternetCheckNeedsThePageThatAnswersToBeAWebPage()
    {
        // Only the page carrying the schema.org WebPage itemtype passes; a plain HTML page and a
        // dead proxy both fail.
        Assert.True(CheckThrough("<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\"><head></head></html>"));
        Assert.False(CheckThrough("<html><body>captive portal</body></html>"));
        Assert.False(CheckThrough(null));
    }

    [Fact]
    public void TheUnsupportedAppStateClientRefusesEveryCall()
    {
        // Both calls throw NotImplementedException with the constructor's message, and a null
        // message is refused at construction.
        var client = new UnsupportedAppStateClient("no saved games here");
        Assert.Equal("no saved games here", Assert.Throws<NotImplementedException>(() => client.LoadState(0, null)).Message);
        Assert.Equal("no saved games here", Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[0], null)).Message);
        Assert.Throws<ArgumentNullException>(() => new UnsupportedAppStateClient(null));
    }
}
