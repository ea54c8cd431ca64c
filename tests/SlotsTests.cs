/*
 * Plays the slot game through Play and checks bets, spins, autospin, free spins, the bonus and
 * double-up games and the win sprites. Expected wins are recomputed with a LineChecker over the
 * grid read from the screen. Spin and SpinUntil absorb the interstitial that replaces every ninth
 * Spin press and keep the balance topped up. Some tests reach private members of
 * SlotsGameController by reflection and run work on the engine with Engine.Step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SlotsTests
{
    /// <summary>
    /// Expected wins sum every paying group with all 25 lines active.
    /// </summary>
    private static readonly LineChecker lines = new LineChecker { ActiveLines = Enumerable.Repeat(true, 25).ToArray() };

    /// <summary>
    /// Split gives one more than the number of ads shown; only before-and-after values are
    /// compared, so the offset cancels.
    /// </summary>
    private static int Ads() { return Play.Log.Split("Interstitial ADMOB_INTERSTITIAL_AD_UNIT_ID shown").Length; }

    /// <summary>Presses Spin until the reels turn (a ninth press shows an ad instead).</summary>
    private static void Spin()
    {
        int ads = Ads();
        Play.Do("click Spin", "wait 5");
        // More ads than before means this press showed an interstitial and the reels did not turn,
        // so Spin is pressed again.
        if (Ads() > ads) Play.Do("click Spin", "wait 5");
    }

    /// <summary>Spins (collecting any bonus round on the way) until the screen shows what is asked.</summary>
    private static bool SpinUntil(Func<string, bool> seen, int spins = 300)
    {
        for (int i = 0; i < spins; i++)
        {
            // Below the 25 bet the balance is reset to 1000; BetUp then BetDown leaves the bet on
            // the same step.
            if (Play.Balance < 25)
            {
                Player.Instance.Balance = 1000;
                Play.Do("click BetUp", "click BetDown");
            }
            Spin();
            if (seen(Play.Show())) return true;
            // Collecting after each spin that is not the one sought closes any bonus or double-up
            // offer before the next spin.
            Play.Do("click COLLECT", "wait 1");
        }
        return false;
    }

    private static object Call(object target, string method, params object[] args)
    {
        // Finds a private instance method by name and returns Invoke's result, boxed if it is a
        // value type.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
    }

    [Fact]
    public void BetStepsWrapAndSpinNeedsTheBetInTheBalance()
    {
        Play.Open("Slots");
        // Lowering the 25 bet wraps to 10000, which the opening balance cannot cover, so Spin and
        // AutoSpin turn off. One raise wraps back to 25, and four more reach 500.
        Play.Do("click BetDown");
        Assert.Contains("$10000", Play.Show());
        Assert.Contains("[spinOn off]", Play.Show());
        Assert.Contains("[AUTOSPINS off]", Play.Show());
        Assert.Equal("AutoSpin is disabled", Play.Do("pick AutoSpin 3"));
        Play.Do("click BetUp");
        Assert.Contains("$25  [BET +]", Play.Show());
        Assert.Contains("[spinOn]", Play.Show());
        for (int i = 0; i < 4; i++) Play.Do("click BetUp");
        Assert.Contains("$500  [BET +]", Play.Show());
    }

    [Fact]
    public void ASpinTakesTheBetAndPaysTheLinesOfTheGridItShows()
    {
        Play.Open("Slots");
        for (int i = 1; i <= 30; i++)
        {
            float before = Play.Balance;
            bool free = Play.Show().Contains("FREE SPINS");
            Play.Do("click Spin", "wait 5");
            // Presses 9, 18 and 27 show an ad instead of spinning, so they are skipped.
            if (i % 9 == 0) continue;
            int win = lines.FindPayingLines(Play.Grid()).Sum(g => g.Payback);
            // A free spin costs nothing. For example, from 1000 a paid spin winning 10 leaves 1000
            // - 25 + 10 = 985.
            Assert.Equal(before - (free ? 0 : 25) + win, Play.Balance);
            Assert.Contains("WIN  $" + win, Play.Show());
            if (win > 0)
            {
                Assert.Contains("[DOUBLE UP]", Play.Show());
                Play.Do("click PAY TABLE");
                Assert.Contains("PAY TABLE:", Play.Show());
                Play.Do("click PAY TABLE");
                Assert.DoesNotContain("PAY TABLE:", Play.Show());
                return;
            }
        }
        Assert.Fail("no win in 30 spins");
    }

    [Fact]
    public void AutoSpinRunsItsCountAndASpinPressCancelsIt()
    {
        Play.Open("Slots");
        Play.Do("pick AutoSpin 2", "wait 2");
        Assert.Contains("[cancelauto]", Play.Show());
        // Two seconds in, the first of two spins is under way and one is left.
        Assert.Contains("AUTOSPINS LEFT: 1", Play.Show());
        Play.Do("wait 15", "click COLLECT", "wait 15");
        Assert.Contains("[spinOn]", Play.Show());
        Assert.Contains("[AUTOSPINS]", Play.Show());
        Assert.Contains("Interstitial", Play.Log);

        Play.Do("pick AutoSpin 50", "wait 3", "click cancelauto");
        float balance = Play.Balance;
        // After cancelling, the spin already running keeps Spin refused and the balance unchanged.
        Assert.Equal("Spin is disabled", Play.Do("click Spin"));
        Assert.Equal(balance, Play.Balance);
        Play.Do("wait 15", "click COLLECT", "wait 3");
        Assert.Contains("[spinOn]", Play.Show());
        Assert.Contains("[AUTOSPINS]", Play.Show());
    }

    [Fact]
    public void AutoSpinStopsWhenTheBalanceCannotCoverTheBet()
    {
        Play.Open("Slots");
        // A balance of 20 is below the 25 bet, so the autospin run never starts.
        Player.Instance.Balance = 20;
        Play.Do("pick AutoSpin 5", "wait 3");
        Assert.Contains("[spinOn off]", Play.Show());
        Assert.Contains("[AUTOSPINS off]", Play.Show());
        Assert.Equal(20, Play.Balance);
    }

    [Fact]
    public void ScattersGrantFreeSpinsThatCostNothingAndLockTheBet()
    {
        Play.Open("Slots");
        // The free spins must be granted with no bonus COLLECT waiting. A BetUp then leaves the
        // bet at 25, and the next spin adds its win without taking the bet.
        Assert.True(SpinUntil(s => s.Contains("FREE SPINS") && !s.Contains("COLLECT")));
        Play.Do("wait 3", "click BetUp");
        Assert.Contains("$25  [BET +]", Play.Show());
        float before = Play.Balance;
        Spin();
        int win = lines.FindPayingLines(Play.Grid()).Sum(g => g.Payback);
        Assert.Equal(before + win, Play.Balance);
    }

    [Fact]
    public void TheBonusGamePaysThePickedCardScaledByLevel()
    {
        Play.Open("Slots");
        // Spins until the bonus game offers COLLECT. The picked card's label gives a reward
        // between 25 and 100 times the level, taking the level as at least 1.
        Assert.True(SpinUntil(s => s.Contains("[COLLECT]")));
        Play.Do("wait 2");
        float before = Play.Balance;
        Play.Do("click Card2", "wait 2");
        string picked = Host.Find<UIButton>("Card2").GetComponentInChildren<UILabel>().text;
        Assert.StartsWith("You win:\n$", picked);
        int reward = int.Parse(picked.Substring("You win:\n$".Length));
        int level = Math.Max(1, Player.Instance.Level);
        Assert.InRange(reward, 25 * level, 100 * level);
        Assert.Contains("[$", Play.Show());
        Play.Do("click COLLECT", "wait 1");
        Assert.Equal(before + reward, Play.Balance);
        Assert.DoesNotContain("bonusdekiel", Play.Show());
        // Showing the bonus container again and collecting a second time must not pay the reward
        // twice.
        Engine.Step(() => SlotsGameController.Instance.bonusGameContainer.SetActive(true));
        Play.Do("click COLLECT", "wait 1");
        Assert.Equal(before + reward, Play.Balance);
    }

    [Fact]
    public void DoubleUpDoublesTheWinOrLosesIt()
    {
        Play.Open("Slots");
        // The test waits for a win that offers DOUBLE UP with no bonus pending, so the balance
        // already includes the win.
        Assert.True(SpinUntil(s => s.Contains("[DOUBLE UP]") && !s.Contains("COLLECT")));
        float balance = Play.Balance;
        int win = lines.FindPayingLines(Play.Grid()).Sum(g => g.Payback);
        Play.Do("click DOUBLE UP", "wait 1");
        Assert.Contains("Total Win: " + win, Play.Show());
        Play.Do("click RED", "wait 2");
        // On a doubled total, the newest card is the first cell of its line and must be one of the
        // two names the test takes for RED. Collecting then adds the win once more. On a loss the
        // win is taken back.
        if (Play.Show().Contains("Total Win: " + 2 * win))
        {
            string newest = Play.Show().Split('\n').First(l => l.Contains("serce") || l.Contains("szalek") || l.Contains("pik") || l.Contains("trefl")).Split("  ")[0];
            Assert.Contains(newest, new[] { "serce", "szalek" });
            Play.Do("click COLLECT", "wait 1");
            Assert.Equal(balance + win, Play.Balance);
        }
        else
            Assert.Equal(balance - win, Play.Balance);
        Assert.DoesNotContain("Total Win", Play.Show());
    }

    [Fact]
    public void EveryNinthSpinPressShowsAnInterstitialInstead()
    {
        Play.Open("Slots");
        // Eight spins go through; the ninth press shows an interstitial and leaves the balance
        // unchanged.
        for (int i = 0; i < 8; i++) Play.Do("click Spin", "wait 5", "click COLLECT");
        float before = Play.Balance;
        Play.Do("click Spin", "wait 5");
        Assert.Equal(before, Play.Balance);
        Assert.Contains("Interstitial ADMOB_INTERSTITIAL_AD_UNIT_ID shown", Play.Log);
    }

    [Fact]
    public void AFreeSpinNeverShowsMoreThanTwoScattersAndAPaidOneAtMostFive()
    {
        var reel = new VirtualReel();
        Func<List<List<Symbol>>, int> scatters = g => g.SelectMany(c => c).Count(s => s.Name == SymbolMap.SCATTER);
        // Over 3000 draws, mode 1 never shows more than two scatters. The highest count in mode 0
        // must reach 3 but not pass 5.
        Assert.True(Enumerable.Range(0, 3000).Max(i => scatters(reel.GetReel(1))) <= 2);
        int paid = Enumerable.Range(0, 3000).Max(i => scatters(reel.GetReel(0)));
        Assert.InRange(paid, 3, 5);
    }

    [Fact]
    public void FreeSpinsGrantedByScatterCount()
    {
        var slots = new SlotsGameController();
        // getFreeSpins gets null for no scatters and a list of n positions otherwise. 0, 3, 4 and
        // 5 scatters give 0, 5, 10 and 20 spins.
        Func<int, object> grant = n => Call(slots, "getFreeSpins", n == 0 ? null : Enumerable.Range(0, n).Select(i => new ReelPosition(i, 0)).ToList());
        Assert.Equal(new object[] { 0, 5, 10, 20 }, new[] { 0, 3, 4, 5 }.Select(grant).ToArray());
    }

    [Fact]
    public void TheWinSpriteFollowsTheWinAgainstTheBet()
    {
        Play.Open("Slots");
        var slots = SlotsGameController.Instance;
        Func<List<List<Symbol>>, string> sprite = grid =>
        {
            var groups = lines.FindPayingLines(grid);
            // The result is built from the grid's own paying groups and run through the private
            // printWinSprite coroutine. The sprite is read after one engine step, or "" if it is
            // hidden, and coroutines are stopped before the next grid.
            var result = new SpinResult(grid, groups.Sum(g => g.Payback), groups, null, null);
            Engine.Step(() => slots.StartCoroutine((IEnumerator)Call(slots, "printWinSprite", result)));
            string shown = slots.winInfoSprite.gameObject.activeSelf ? slots.winInfoSprite.spriteName : "";
            Engine.Step(() => slots.StopAllCoroutines());
            return shown;
        };
        // Three TU pay 10 and show no sprite. Four TU, four LM, five TU with three SG, and five TU
        // alone show the sprites named.
        Assert.Equal("", sprite(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU")));
        Assert.Equal("bigwin", sprite(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU", "3,1=TU")));
        Assert.Equal("megawin", sprite(Reels.Grid("0,1=LM", "1,1=LM", "2,1=LM", "3,1=LM")));
        Assert.Equal("5ofakind", sprite(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU", "3,1=TU", "4,1=TU", "0,0=SG", "1,0=SG", "2,0=SG")));
        Assert.Equal("hugewin", sprite(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU", "3,1=TU", "4,1=TU")));
    }

    [Fact]
    public void TheLastFreeSpinIsDealtAsAFreeSpin()
    {
        Play.Open("Slots");
        var freeSpins = typeof(SlotsGameController).GetField("freeSpins", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < 100; i++)
        {
            // freeSpins is set to 1 before each spin, so every spin is the last free one. Each
            // must still show at most two scatters, like a free spin.
            freeSpins.SetValue(SlotsGameController.Instance, 1);
            Spin();
            Assert.True(Play.Grid().SelectMany(c => c).Count(s => s.Name == SymbolMap.SCATTER) <= 2);
            Play.Do("click COLLECT");
        }
    }

    [Fact]
    public void TheBetIsLockedWhileFreeSpinsRemain()
    {
        Play.Open("Slots");
        // With free spins left, the three bet presses leave the bet at 25.
        typeof(SlotsGameController).GetField("freeSpins", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SlotsGameController.Instance, 3);
        Play.Do("click BetUp", "click BetDown", "click BetDown");
        Assert.Contains("$25  [BET +]", Play.Show());
    }
}
