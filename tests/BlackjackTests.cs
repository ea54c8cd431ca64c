/*
 * Plays blackjack tables through the screen and checks bets, dealing, hitting, standing, doubling,
 * splitting and insurance against the payouts the asserts expect. Table opens a game with 100 on
 * the first hand. Round deals, answers insurance and lets an optional step act, returning null if
 * that step returns false. Otherwise it stands until the hand's win label shows and records the
 * points, cards and balances in an Outcome. Since cards are random, several tests repeat rounds
 * until their case turns up, topping the balance back to 1000 below 500. Deck builds a hand from a
 * card string to test scoring and the Can checks directly.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BlackjackTests
{
    private static BlackjackGameController Game { get { return GameObject.Find("BlackjackGame").GetComponent<BlackjackGameController>(); } }
    private static BlackjackPlayerDeckController Hand { get { return Game.playerDeckInitial[0]; } }
    private static BlackjackCasinoDeckController Dealer { get { return Game.casinoDeck; } }
    private static bool Asked { get { return Play.Show().Contains("INSURE?"); } }

    /// <summary>
    /// Start and End are the balances around a round, Insurance the premium paid, Win the hand's
    /// payout read from its label, and DealerDepths the number of distinct card widget depths.
    /// </summary>
    private class Outcome { public float Start, End, Insurance; public int Player, PlayerCards, DealerPoints, DealerCards, DealerDepths, Win; }

    /// <summary>A table with 100 bet on the first hand.</summary>
    private static void Table()
    {
        Play.Open("Blackjack");
        Play.Do("click Plus1", "click Plus1");
    }

    /// <summary>Deals and stands until the round is settled; insurance, when asked, is taken or not.</summary>
    private static Outcome Round(bool insure, Func<bool> play = null)
    {
        var o = new Outcome { Start = Play.Balance };
        Play.Do("click DEAL", "wait 3");
        if (Asked)
        {
            // The premium is 50, half the 100 bet.
            Play.Do(insure ? "click YES" : "click NO", "wait 2");
            o.Insurance = insure ? 50 : 0;
        }
        o.Player = Hand.Points;
        o.PlayerCards = Hand.cardsGrid.GetChildList().Count;
        if (play != null && !play()) return null;
        // Clicks STAND at most 100 times, until the first hand's win label shows that the round is
        // settled.
        for (int i = 0; i < 100 && !Hand.winLabel.gameObject.activeSelf; i++)
            if (Play.Do("click STAND") != "") Play.Do("wait 0.1");
        o.DealerPoints = Dealer.Points;
        o.DealerCards = Dealer.cardsGrid.GetChildList().Count;
        o.DealerDepths = Dealer.cardsGrid.GetChildList().Select(c => c.GetComponent<UIWidget>().depth).Distinct().Count();
        // The label reads like "$200", so dropping the first character leaves the payout.
        o.Win = int.Parse(Hand.winLabel.text.Substring(1));
        // The balance is read only after five seconds, once the settlement has been paid.
        Play.Do("wait 5");
        o.End = Play.Balance;
        return o;
    }

    [Fact]
    public void BetsStepWrapAndDealNeedsATotalWithinTheBalance()
    {
        Play.Open("Blackjack");
        Assert.Contains("[DEAL off]", Play.Show());
        Play.Do("click Plus1");
        Assert.Contains("BET  $50", Play.Show());
        Assert.Contains("[DEAL]", Play.Show());
        Play.Do("click Minus1", "click Minus1");
        Assert.Contains("BET  $10000", Play.Show());
        Assert.Contains("[DEAL off]", Play.Show());
        // From 50, two steps down go to 0 and then wrap to 10000, which the 1000 balance can't
        // cover, so DEAL is off. Two steps up go from 10000 back through 0 to 50.
        Play.Do("click Plus1", "click Plus1", "click Plus2");
        Assert.Contains("BET  $50  BET  $50", Play.Show());
        Assert.Contains("[DEAL]", Play.Show());
    }

    [Fact]
    public void DealTakesTheBetsAndHidesTheDealersFirstCard()
    {
        Table();
        Play.Do("click DEAL", "wait 0.1");
        // The 100 bet leaves the balance of 1000 at 900.
        Assert.Equal(900, Play.Balance);
        Play.Do("wait 2");
        Assert.Contains("[tyl]", Play.Show());
        Assert.Equal(2, Hand.cardsGrid.GetChildList().Count);
        // The dealer's first card is hidden as [tyl], so the shown score is below the real points.
        Assert.True(int.Parse(Dealer.scoreLabel.text) < Dealer.Points);
        Play.Do("wait 1");
        if (!Asked && !Hand.winLabel.gameObject.activeSelf) Assert.Contains("[HIT]", Play.Show());
    }

    [Fact]
    public void AHitDealsOneCardAndSettlesAt21OrABust()
    {
        Table();
        for (int round = 0; round < 20; round++)
        {
            Outcome o = Round(false, () =>
            {
                if (!Play.Show().Contains("[HIT]")) return true;
                Play.Do("click HIT", "wait 1");
                Assert.Equal(3, Hand.cardsGrid.GetChildList().Count);
                if (Hand.Points < 21) return true;
                Assert.True(Hand.winLabel.gameObject.activeSelf);
                // A 21 pays $200 on the 100 bet, stake plus even money; a bust pays $0.
                Assert.Equal(Hand.Points == 21 ? "$200" : "$0", Hand.winLabel.text);
                return false;
            });
            if (o == null) return;
        }
        Assert.Fail("no hand reached 21 or bust in 20 rounds");
    }

    [Fact]
    public void StandingSettlesEachRoundByTheRules()
    {
        Table();
        bool insuredBlackjack = false, insuredMiss = false;
        // Runs at least ten rounds and stops once both insured outcomes have been seen, or after
        // 300 rounds.
        for (int round = 0; round < 300 && !(round >= 10 && insuredBlackjack && insuredMiss); round++)
        {
            Outcome o = Round(true);
            bool dealerBlackjack = o.DealerCards == 2 && o.DealerPoints == 21;
            int expected;
            // Against a dealer blackjack only a player 21 pushes (100). A two-card 21 otherwise
            // pays 250, stake plus 3:2. Otherwise a higher total or a dealer bust pays 200, a tie
            // 100 and a loss 0.
            if (dealerBlackjack) expected = o.Player == 21 ? 100 : 0;
            else if (o.Player == 21 && o.PlayerCards == 2) expected = 250;
            else
            {
                Assert.True(o.DealerPoints >= 17);
                expected = o.Player > o.DealerPoints || o.DealerPoints > 21 ? 200 : o.Player == o.DealerPoints ? 100 : 0;
            }
            Assert.Equal(expected, o.Win);
            Assert.Equal(1, o.DealerDepths);
            // Net +100 when the dealer has blackjack (twice the 50 premium), and −50 otherwise.
            // Example: start 1000, player 20 beats dealer 19, insured: 1000 − 100 + 200 − 50 =
            // 1050.
            float insurance = o.Insurance == 0 ? 0 : dealerBlackjack ? 2 * o.Insurance : -o.Insurance;
            Assert.Equal(o.Start - 100 + expected + insurance, o.End);
            insuredBlackjack |= o.Insurance > 0 && dealerBlackjack;
            insuredMiss |= o.Insurance > 0 && !dealerBlackjack;
            // Logging in again reads the saved record, so the settled balance must already be on
            // the server.
            Assert.Equal(o.End, Parse.ParseUser.LogInAsync(Settings.GUEST_USERNAME, Settings.GUEST_PASSWORD).Result.Get<float>("balance"));
            if (Play.Balance < 500) Player.Instance.Balance = 1000;
        }
        Assert.True(insuredBlackjack && insuredMiss);
    }

    [Fact]
    public void DoubleTakesASecondStakeAndDealsOneCardAndA21PaysEvenMoney()
    {
        Table();
        for (int round = 0; round < 300; round++)
        {
            bool twentyOne = false;
            Play.Do("click Minus1", "click Plus1");
            Round(false, () =>
            {
                if (!Play.Show().Contains("[DOUBLE]")) return true;
                float before = Play.Balance;
                Play.Do("click DOUBLE");
                // Doubling takes another 100 from the balance and raises the hand's stake to 200.
                Assert.Equal(before - 100, Play.Balance);
                Assert.Equal(200, Hand.Bet);
                Play.Do("wait 1");
                Assert.Equal(3, Hand.cardsGrid.GetChildList().Count);
                Assert.DoesNotContain("[HIT]", Play.Show());
                // A doubled 21 pays $400, twice the 200 stake, not the 3:2 of a dealt blackjack.
                if (Hand.Points == 21) Assert.Equal("$400", Hand.winLabel.text);
                twentyOne = Hand.Points == 21;
                return false;
            });
            if (twentyOne) return;
            Play.Do("wait 8");
            if (Play.Balance < 500) Player.Instance.Balance = 1000;
        }
        Assert.Fail("no doubled hand reached 21 in 300 rounds");
    }

    [Fact]
    public void AnAnsweredInsurancePromptIsNotClosedAgainWhileAnotherIsOpen()
    {
        Play.Open("Blackjack");
        Play.Do("click Plus1", "click Plus1", "click Plus2", "click Plus3");
        for (int round = 0; round < 300; round++)
        {
            // 60 is left after the bets: each hand may insure, but once hand 2 takes 25 the 50 that
            // hand 1 would need no longer fits, while hand 3's 25 still does.
            Player.Instance.Balance = 260;
            Play.Do("click Minus3", "click Plus3", "click DEAL", "wait 5");
            if (Asked)
            {
                Play.Do("click No1", "wait 0.5", "click Yes2", "wait 4");
                // After the answers for hands 1 and 2, the prompt stays open for hand 3, with the
                // dealer's card still hidden and no HIT offered.
                Assert.Contains("INSURE?", Play.Show());
                Assert.Contains("[tyl]", Play.Show());
                Assert.DoesNotContain("[HIT]", Play.Show());
                Play.Do("click No3", "wait 3");
                Assert.DoesNotContain("INSURE?", Play.Show());
                return;
            }
            // Stands until DEAL shows again, so the next round can start.
            for (int i = 0; i < 30 && !Play.Show().Contains("[DEAL"); i++) Play.Do("click STAND", "wait 1");
        }
        Assert.Fail("the dealer showed no ace in 300 rounds");
    }

    [Fact]
    public void APairSplitsIntoTheSpareHandWithASecondStake()
    {
        Table();
        for (int round = 0; round < 200; round++)
        {
            Outcome o = Round(false, () =>
            {
                if (!Play.Show().Contains("[SPLIT]")) return true;
                float before = Play.Balance;
                Play.Do("click SPLIT", "wait 2");
                var spare = Game.playerDeckInitial[1];
                // The split takes a second 100 for the spare hand, playerDeckInitial[1], and each
                // hand is dealt up to two cards.
                Assert.Equal(before - 100, Play.Balance);
                Assert.True(spare.gameObject.activeSelf);
                Assert.Equal(100, spare.Bet);
                Assert.Equal(2, spare.cardsGrid.GetChildList().Count);
                Assert.Equal(2, Hand.cardsGrid.GetChildList().Count);
                return false;
            });
            if (o == null) return;
            if (Play.Balance < 500) Player.Instance.Balance = 1000;
        }
        Assert.Fail("no pair in 200 rounds");
    }

    private class Deck : BlackjackPlayerDeckController
    {
        public Deck(string hand, int bet = 0)
        {
            // Sets the hand's cards and its private bet directly, without dealing, so scoring and
            // the Can checks run on a chosen hand.
            cards = Cards.Parse(hand);
            typeof(BlackjackPlayerDeckController).GetField("bet", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, bet);
        }

        public int Score() { return calculatePoints(); }
    }

    [Fact]
    public void AcesCountElevenWhileTheHandStaysAt21OrLess()
    {
        // One ace counts 11 and the other 1: 11 + 1 + 9 = 21. In AH 6C 9D the ace drops to 1,
        // because 11 + 6 + 9 = 26, giving 16.
        Assert.Equal(21, new Deck("AH AC 9D").Score());
        Assert.Equal(17, new Deck("AH 6C").Score());
        Assert.Equal(16, new Deck("AH 6C 9D").Score());
        Assert.Equal(21, new Deck("AH KC").Score());
    }

    [Fact]
    public void SplitDoubleAndInsuranceNeedTheirStakesAndRules()
    {
        // A pair of ten-value cards splits when the money matches the 100 stake; the ace pair and
        // the 9 with a ten never split here.
        Assert.True(new Deck("TH KC", 100).CanSplit(100));
        Assert.False(new Deck("TH KC", 100).CanSplit(99));
        Assert.False(new Deck("AH AC", 100).CanSplit(1000));
        Assert.False(new Deck("9H TC", 100).CanSplit(1000));
        // Doubling needs the full 100 stake and insurance needs half of it, 50; one less fails.
        Assert.True(new Deck("9H TC", 100).CanDouble(100));
        Assert.False(new Deck("9H TC", 100).CanDouble(99));
        Assert.True(new Deck("9H TC", 100).CanInsure(50));
        Assert.False(new Deck("9H TC", 100).CanInsure(49));
    }
}
