/*
 * Tests LineChecker's detection of paying lines, scatters and bonus runs on grids from Reels.Grid,
 * and PayingGroup's payback by count. Each grid holds reel[column][row], and its filler columns
 * are all different, so only the cells a test places can form a run.
 */
using System.Linq;
using Xunit;

public class LineCheckerTests
{
    /// <summary>
    /// All 25 lines are switched on so any line may pay; a test that needs a line switched off
    /// builds its own checker.
    /// </summary>
    private readonly LineChecker checker = new LineChecker { ActiveLines = Enumerable.Repeat(true, 25).ToArray() };

    [Fact]
    public void ARunPaysOnlyFromTheLeftmostCell()
    {
        var group = Assert.Single(checker.FindPayingLines(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU")));
        Assert.Equal(0, group.LineNumber);
        Assert.Equal(3, group.Count);
        Assert.Equal(10, group.Payback);
        Assert.Empty(checker.FindPayingLines(Reels.Grid("1,1=TU", "2,1=TU", "3,1=TU")));
    }

    [Fact]
    public void AWildExtendsARunAndAWildFirstGroupTakesOnlyWilds()
    {
        var group = Assert.Single(checker.FindPayingLines(Reels.Grid("0,1=TU", "1,1=WILD", "2,1=TU")));
        Assert.Equal(3, group.Count);
        Assert.Single(group.WildPositions);

        group = checker.FindPayingLines(Reels.Grid("0,1=WILD", "1,1=WILD", "2,1=WILD", "3,1=TU")).Single(g => g.LineNumber == 0);
        Assert.Equal(SymbolMap.WILD, group.Symbol.Name);
        Assert.Equal(3, group.Count);
        Assert.Equal(100, group.Payback);
    }

    [Fact]
    public void AnInactiveLineDoesNotPay()
    {
        var active = Enumerable.Repeat(true, 25).ToArray();
        active[0] = false;
        var partial = new LineChecker { ActiveLines = active };
        Assert.Empty(partial.FindPayingLines(Reels.Grid("0,1=TU", "1,1=TU", "2,1=TU")));
    }

    [Fact]
    public void ScattersCountAnywhereFromThree()
    {
        // Two scatters give null, while three in any cells give a group of three.
        Assert.Null(checker.FindScatter(Reels.Grid("0,0=SCATTER", "4,2=SCATTER")));
        Assert.Equal(3, checker.FindScatter(Reels.Grid("0,0=SCATTER", "2,1=SCATTER", "4,2=SCATTER")).Count);
    }

    [Fact]
    public void TheLongestBonusRunIsFound()
    {
        Assert.Null(checker.FindBonus(Reels.Grid("0,1=BONUS", "1,1=BONUS")));
        var bonus = checker.FindBonus(Reels.Grid("0,1=BONUS", "1,1=BONUS", "2,1=BONUS", "0,0=BONUS", "1,0=BONUS", "2,0=BONUS", "3,0=BONUS"));
        Assert.Equal(4, bonus.Count);
        Assert.Equal(1, bonus.LineNumber);
    }

    [Fact]
    public void PayingGroupPaysByCount()
    {
        // The group starts with one WS; each step adds the next column before Payback is read, so
        // the values are for counts 2 to 5.
        var group = new PayingGroup(Reels.S("WS"), new ReelPosition(0, 1), 0);
        var paybacks = Enumerable.Range(1, 4).Select(i => { group.AddPosition(new ReelPosition(i, 1)); return group.Payback; });
        Assert.Equal(new[] { 5, 100, 500, 10000 }, paybacks.ToArray());
    }
}
