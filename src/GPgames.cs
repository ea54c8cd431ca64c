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

    private int a1;
    private int a2;
    private int a3;
    private int a4;
    private int a5;
    private int a6;
    private int a7;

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

        a1 = PlayerPrefs.GetInt(firstTimeDailyBonus, -1);
        a2 = PlayerPrefs.GetInt(firstTimeBet, -1);
        a3 = PlayerPrefs.GetInt(firstTimeDoubleGame, -1);
        a4 = PlayerPrefs.GetInt(firstTimeInWallet10000, -1);
        a5 = PlayerPrefs.GetInt(firstTimeInWallet100000, -1);
        a6 = PlayerPrefs.GetInt(firstTimeInWallet1000000, -1);
        a7 = PlayerPrefs.GetInt(maximumBet, -1);

    }

    public void reportA1()
    {
        if (a1 > -1) { return; };
        Social.ReportProgress(firstTimeDailyBonus, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeDailyBonus, 1);
        });
    }
    public void reportA2()
    {
        if (a2 > -1) { return; };
        Social.ReportProgress(firstTimeBet, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeBet, 1);
        });
    }
    public void reportA3()
    {
        if (a3 > -1) { return; };
        Social.ReportProgress(firstTimeDoubleGame, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeDoubleGame, 1);
        });
    }
    public void reportA4()
    {
        if (a4 > -1) { return; };
        Social.ReportProgress(firstTimeInWallet10000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet10000, 1);
        });
    }
    public void reportA5()
    {
        if (a5 > -1) { return; };
        Social.ReportProgress(firstTimeInWallet100000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet100000, 1);
        });
    }
    public void reportA6()
    {
        if (a6 > -1) { return; };
        Social.ReportProgress(firstTimeInWallet1000000, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(firstTimeInWallet1000000, 1);
        });
    }
    public void reportA7()
    {
        if (a7 > -1) { return; };
        Social.ReportProgress(maximumBet, 100.0, (bool success) =>
        {
            if (success) PlayerPrefs.SetInt(maximumBet, 1);
        });
    }

    public void Authenticate()
    {
        if (Social.localUser.authenticated == true) { return; };
        Social.localUser.Authenticate((bool success) =>
        {

        });
    }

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
        long winLong = Convert.ToInt64(winInt);
        if (Social.localUser.authenticated == true)
        {
            // Kept as the last win only once the leaderboard has it, so one reported signed out
            // is sent after sign-in.
            Social.ReportScore(winLong, biggestWin, (bool success) =>
            {
                if (success) PlayerPrefs.SetInt("PreviousWin", winInt);
            });
        }
    }

    public void reportBiggestWallet(float wallet)
    {
        if (wallet >= 1000000)
        {
            reportA6();
        }
        if (wallet >= 100000)
        {
            reportA5();
        }
        if (wallet >= 10000)
        {
            reportA4();
        }
        if (wallet >= 1500)
        {
            float prev = PlayerPrefs.GetFloat("PreviousWallet", 0);
            if (prev >= wallet)
            {
                return;
            }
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

    public void reportHighestLevel(int lvl)
    {
        if (lvl >= 3)
        {
            long lvlLong = Convert.ToInt64(lvl);
            if (Social.localUser.authenticated == true)
            {
                Social.ReportScore(lvlLong, highestLevel, (bool success) =>
                {

                });
            }
        }
    }


}
