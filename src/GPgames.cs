/*
 * Connects the game to Google Play Games through Unity's Social API; Start activates the platform
 * and reads from PlayerPrefs which achievements have already been reported. Each achievement
 * report unlocks its achievement once and records success in PlayerPrefs. The leaderboard reports
 * send wins, wallet size and level while the user is signed in. reportBiggestWallet also triggers
 * the wallet-size achievements, and Auth.CommitPlayer calls it on every save.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class GPgames: MonoBehaviour {

    private static readonly string biggestWin = "LEADERBOARD_BIGGEST_WIN_ID";
    private static readonly string biggestWallet = "LEADERBOARD_BIGGEST_WALLET_ID";
    private static readonly string highestLevel = "LEADERBOARD_HIGHEST_LEVEL_ID";

    private static readonly string firstTimeDailyBonus = "ACHIEVEMENT_FIRST_DAILY_BONUS_ID";
    private static readonly string firstTimeBet = "ACHIEVEMENT_FIRST_BET_ID";
    private static readonly string firstTimeDoubleGame = "ACHIEVEMENT_FIRST_DOUBLE_GAME_ID";
    private static readonly string firstTimeInWallet10000 = "ACHIEVEMENT_WALLET_10000_ID";
    private static readonly string firstTimeInWallet100000 = "ACHIEVEMENT_WALLET_100000_ID";
    private static readonly string firstTimeInWallet1000000 = "ACHIEVEMENT_WALLET_1000000_ID";
    private static readonly string maximumBet = "ACHIEVEMENT_MAXIMUM_BET_ID";

    /// <summary>
    /// Flags loaded in Start from PlayerPrefs: -1 means not yet reported, and 1 is stored after a
    /// successful report.
    /// </summary>
    private int firstTimeDailyBonusReported;
    private int firstTimeBetReported;
    private int firstTimeDoubleGameReported;
    private int firstTimeInWallet10000Reported;
    private int firstTimeInWallet100000Reported;
    private int firstTimeInWallet1000000Reported;
    private int maximumBetReported;

    static private GPgames instance = null;

    static public GPgames Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("GPgames").GetComponent<GPgames>();
            }
            return instance;
        }
    }

    void Start()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();

        firstTimeDailyBonusReported = PlayerPrefs.GetInt(firstTimeDailyBonus, -1);
        firstTimeBetReported = PlayerPrefs.GetInt(firstTimeBet, -1);
        firstTimeDoubleGameReported = PlayerPrefs.GetInt(firstTimeDoubleGame, -1);
        firstTimeInWallet10000Reported = PlayerPrefs.GetInt(firstTimeInWallet10000, -1);
        firstTimeInWallet100000Reported = PlayerPrefs.GetInt(firstTimeInWallet100000, -1);
        firstTimeInWallet1000000Reported = PlayerPrefs.GetInt(firstTimeInWallet1000000, -1);
        maximumBetReported = PlayerPrefs.GetInt(maximumBet, -1);

    }

    /// <summary>
    /// Skips when the flag read in Start shows a success. A success here writes only PlayerPrefs,
    /// so the skip takes effect from the next Start. Reporting 100 percent progress unlocks the
    /// achievement.
    /// </summary>
    public void reportFirstDailyBonus()
    {
        if (firstTimeDailyBonusReported > -1) { return; };
        Social.ReportProgress(firstTimeDailyBonus, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeDailyBonus, 1);
        });
    }
    public void reportFirstBet()
    {
        if (firstTimeBetReported > -1) { return; };
        Social.ReportProgress(firstTimeBet, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeBet, 1);
        });
    }
    public void reportFirstDoubleGame()
    {
        if (firstTimeDoubleGameReported > -1) { return; };
        Social.ReportProgress(firstTimeDoubleGame, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeDoubleGame, 1);
        });
    }
    public void reportWallet10000()
    {
        if (firstTimeInWallet10000Reported > -1) { return; };
        Social.ReportProgress(firstTimeInWallet10000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet10000, 1);
        });
    }
    public void reportWallet100000()
    {
        if (firstTimeInWallet100000Reported > -1) { return; };
        Social.ReportProgress(firstTimeInWallet100000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet100000, 1);
        });
    }
    public void reportWallet1000000()
    {
        if (firstTimeInWallet1000000Reported > -1) { return; };
        Social.ReportProgress(firstTimeInWallet1000000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet1000000, 1);
        });
    }
    public void reportMaximumBet()
    {
        if (maximumBetReported > -1) { return; };
        Social.ReportProgress(maximumBet, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(maximumBet, 1);
        });
    }

    public void Authenticate()
    {
        // Does nothing when already signed in; the sign-in result is ignored.
        if (Social.localUser.authenticated == true) { return; };
        Social.localUser.Authenticate((bool success) =>
        {

        });
    }

    /// <summary>
    /// Both UI calls do nothing while the user is signed out.
    /// </summary>
    public void showLeaderboards()
    {
        if (Social.localUser.authenticated == true)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void showAchievements()
    {
        if (Social.localUser.authenticated == true)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Wins under 100 are ignored. Example: with PreviousWin at 500, a win of 450 returns early and
    /// a win of 600 is reported.
    /// </summary>
    public void reportBiggestWin(int winInt)
    {
        if (winInt < 100)
        {
            return;
        }
        int prev = PlayerPrefs.GetInt("PreviousWin", 0);
        if (prev >= winInt)
        {
            return;
        }
        if (Social.localUser.authenticated == true)
        {
            // Kept as the last win only once the leaderboard has it, so one reported signed out
            // is sent after sign-in.
            Social.ReportScore(winInt, biggestWin, (bool success) =>
            {
                if (success) PlayerPrefs.SetInt("PreviousWin", winInt);
            });
        }
    }

    public void reportBiggestWallet(float wallet)
    {
        // These are separate ifs, so a wallet of 150000 reports both the 100000 and the 10000
        // achievement; each is still skipped once reported.
        if (wallet >= 1000000)
        {
            reportWallet1000000();
        }
        if (wallet >= 100000)
        {
            reportWallet100000();
        }
        if (wallet >= 10000)
        {
            reportWallet10000();
        }
        // The leaderboard part starts at 1500 and, like the win report, sends only values above
        // the last accepted one.
        if (wallet >= 1500)
        {
            float prev = PlayerPrefs.GetFloat("PreviousWallet", 0);
            if (prev >= wallet)
            {
                return;
            }
            // Convert.ToInt64 rounds to the nearest whole number, so 2500.7 is reported as 2501,
            // while PreviousWallet stores the unrounded float.
            long walletLong = Convert.ToInt64(wallet);
            if (Social.localUser.authenticated == true)
            {
                Social.ReportScore(walletLong, biggestWallet, (bool success) =>
                {
                    if (success) PlayerPrefs.SetFloat("PreviousWallet", wallet);
                });
            }
        }
    }

    /// <summary>
    /// Levels below 3 are not sent. No previous level is stored, so every call from level 3 up
    /// reports while signed in, and the result is ignored.
    /// </summary>
    public void reportHighestLevel(int lvl)
    {
        if (lvl >= 3)
        {
            if (Social.localUser.authenticated == true)
            {
                Social.ReportScore(lvl, highestLevel, (bool success) =>
                {

                });
            }
        }
    }


}
