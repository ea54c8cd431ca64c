/*
 * Plays the poker game through Play's text screen, clicks and waits, and checks bets, deals, holds
 * and payouts. RanksChecker sets each expected win and is also tested alone on hands from
 * Cards.Parse. Hand reads the five cells of the hand line. Parse turns their image names back into
 * Card objects.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PokerTests
{
    private static string[] Hand()
    {
        // The hand is the first line that starts with "[" and splits on double spaces into five
        // cells; brackets and the * that marks a kept card are stripped.
        return Play.Show().Split('\n').First(l => l.StartsWith("[") && l.Split("  ").Length == 5).Split("  ").Select(c => c.Trim('[', ']', '*')).ToArray();
    }

    private static List<Card> Parse(string[] names)
    {
        // Builds every suit and rank pair and matches on ImageName; First throws if a name matches
        // no card.
        var all = from Card.Suits s in System.Enum.GetValues(typeof(Card.Suits)) from Card.Ranks r in System.Enum.GetValues(typeof(Card.Ranks)) select new Card(s, r);
        return names.Select(n => all.First(c => c.ImageName == n)).ToList();
    }

    [Fact]
    public void BetsStepWrapAndDealNeedsTheBetInTheBalance()
    {
        Play.Open("Poker");
        // The first bet is 1000 and DEAL is on; at 2000 the balance cannot cover the bet, so DEAL
        // turns off. Three more raises wrap back to 1000, and lowering from 1000 wraps to 10000.
        Assert.Contains("[BET -]  1000  [BET +]  WIN  0  [DEAL]", Play.Show());
        Play.Do("click BetUp");
        Assert.Contains("2000  [BET +]  WIN  0  [DEAL off]", Play.Show());
        Play.Do("click BetUp", "click BetUp", "click BetUp");
        Assert.Contains("1000  [BET +]", Play.Show());
        Play.Do("click BetDown");
        Assert.Contains("10000  [BET +]", Play.Show());
    }

    [Fact]
    public void TheFirstDealTakesTheBetAndTurnsFiveDistinctCards()
    {
        Play.Open("Poker");
        Play.Do("click DEAL", "wait 2");
        // The whole opening balance goes on the bet, leaving 0, and no cell still shows the tyl
        // image.
        Assert.Equal(0, Play.Balance);
        string[] hand = Hand();
        Assert.Equal(5, hand.Distinct().Count());
        Assert.DoesNotContain("tyl", hand);
    }

    [Fact]
    public void AClickOnACardMarksItToKeepAndASecondClickUnmarksIt()
    {
        Play.Open("Poker");
        Play.Do("click DEAL", "wait 2");
        string card = Hand()[1];
        Play.Do("click " + card);
        Assert.Contains("[" + card + "*]", Play.Show());
        Play.Do("click " + card);
        Assert.Contains("[" + card + "]", Play.Show());
    }

    [Fact]
    public void TheSecondDealRedrawsTheUnkeptCardsAndPaysTheHand()
    {
        Play.Open("Poker");
        Play.Do("click DEAL", "wait 2");
        string[] first = Hand();
        // Cards 0 and 2 are kept and the second deal redraws the rest.
        Play.Do("click " + first[0], "click " + first[2], "click DEAL", "wait 3");
        string[] second = Hand();
        Assert.Equal(new[] { first[0], first[2] }, new[] { second[0], second[2] });
        Assert.True(new[] { 1, 3, 4 }.All(i => second[i] != first[i]));
        string name;
        // The payout is the multiplier times the 1000 bet, added to a balance of 0; for two pairs
        // that is 2 × 1000 = 2000. The same amount must be stored as the Parse user's balance.
        int win = new RanksChecker().Check(Parse(second), out name) * 1000;
        Assert.Equal(win, Play.Balance);
        if (win > 0) Assert.Contains(name, Play.Show());
        Assert.Equal(win, global::Parse.ParseUser.CurrentUser.Get<float>("balance"));
        Play.Do("wait 5");
        // A win below 1000 cannot cover the next bet, so DEAL stays off; otherwise the next deal
        // takes 1000 and gives a new hand.
        if (win < 1000) Assert.Contains("[DEAL off]", Play.Show());
        else
        {
            Play.Do("click DEAL", "wait 2");
            Assert.Equal(win - 1000, Play.Balance);
            Assert.NotEqual(second, Hand());
        }
    }

    /// <summary>
    /// A-2-3-4-5 counts as a straight, or as a straight flush when suited; K-A-2-3-4 does not wrap.
    /// A pair of tens pays 0 because the lowest paying pair is jacks.
    /// </summary>
    [Theory]
    [InlineData("AH KH QH JH TH", 250, "ROYAL FLUSH")]
    [InlineData("9S KS QS JS TS", 50, "STRAIGHT FLUSH")]
    [InlineData("7H 7C 7D 7S 2H", 25, "FOUR OF A KIND")]
    [InlineData("7H 7C 7D 2S 2H", 9, "FULL HOUSE")]
    [InlineData("2D 9D 5D JD KD", 6, "FLUSH")]
    [InlineData("6H 7C 8D 9S TH", 4, "STRAIGHT")]
    [InlineData("5H 5C 5D 9S KH", 3, "THREE OF A KIND")]
    [InlineData("5H 5C 9D 9S KH", 2, "TWO PAIRS")]
    [InlineData("JH JC 2D 9S 4H", 1, "JACKS OR BETTER")]
    [InlineData("TH TC 2D 9S 4H", 0, "")]
    [InlineData("AH 2C 3D 4S 5H", 4, "STRAIGHT")]
    [InlineData("5S 4S 3S 2S AS", 50, "STRAIGHT FLUSH")]
    [InlineData("KH AC 2D 3S 4H", 0, "")]
    public void RanksCheckerPaysEachHand(string hand, int multiplier, string name)
    {
        string win;
        Assert.Equal(multiplier, new RanksChecker().Check(Cards.Parse(hand), out win));
        Assert.Equal(name, win);
    }
}
