/*
 * Checks the bingo round through its screen text and, where the screen can't show something,
 * through the controller's private fields and methods by reflection. Card parses the 5×5 card from
 * the shown buttons and Drawn collects the map's drawn cells. Lines lists the twelve lines a card
 * can win on. The tests combine these to find a completed line, wait out draws three seconds
 * apart, and then claim the win or see the loss. Because the draws are random, some tests loop
 * over many draws or rounds until the case they need turns up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BingoTests
{
    private static BingoGameController Game { get { return GameObject.Find("BingoGame").GetComponent<BingoGameController>(); } }

    /// <summary>The card as show reads it: five rows of five numbers, 0 for the free centre.</summary>
    private static int[][] Card()
    {
        // A card button shows as [number:Button...], and the free centre as [*:...], which becomes
        // 0. Only lines starting with [ that contain :Button are taken as card rows.
        return Play.Show().Split('\n').Where(l => l.StartsWith("[") && l.Contains(":Button"))
            .Select(l => Regex.Matches(l, @"\[([0-9*]+):").Select(m => m.Groups[1].Value == "*" ? 0 : int.Parse(m.Groups[1].Value)).ToArray()).ToArray();
    }

    /// <summary>The numbers drawn so far: the map's cells marked red.</summary>
    private static HashSet<int> Drawn()
    {
        // A drawn map cell shows as its number followed by *. The lookbehind keeps whole numbers
        // and skips card buttons and money: a match can't start after a digit, a letter, [ or $,
        // so 12* gives 12 and never 2.
        return new HashSet<int>(Regex.Matches(Play.Show(), @"(?<![\[\w$])([0-9]+)\*").Select(m => int.Parse(m.Groups[1].Value)));
    }

    /// <summary>
    /// Yields row i and column i for each i, then both diagonals: 12 lines. The free centre's 0
    /// sits in row 2, column 2 and both diagonals.
    /// </summary>
    private static IEnumerable<int[]> Lines(int[][] card)
    {
        for (int i = 0; i < 5; i++)
        {
            yield return card[i];
            yield return card.Select(row => row[i]).ToArray();
        }
        yield return Enumerable.Range(0, 5).Select(i => card[i][i]).ToArray();
        yield return Enumerable.Range(0, 5).Select(i => card[i][4 - i]).ToArray();
    }

    [Fact]
    public void ARoundDealsTheCardAndMapAndDrawsANumberEveryThreeSeconds()
    {
        Play.Open("Bingo");
        int[][] card = Card();
        Assert.Equal(0, card[2][2]);
        for (int col = 0; col < 5; col++)
            Assert.All(card.Select(r => r[col]).Where(n => n != 0), n => Assert.InRange(n, col * 15 + 1, col * 15 + 15));
        // (n - 1) / 15 gives each number's column, so five distinct groups show that every column
        // range is used.
        Assert.Equal(5, card.SelectMany(r => r).Where(n => n != 0).GroupBy(n => (n - 1) / 15).Count());
        Assert.Equal(4, ((System.Array)typeof(BingoGameController).GetField("cpus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game)).Length);
        Assert.Empty(Drawn());
        Play.Do("wait 1.5");
        int first = Assert.Single(Drawn());
        // The bar's line starts with the letter, then the number: for 47, (47 - 1) / 15 is 3,
        // giving "G  47".
        Assert.StartsWith("BINGO"[(first - 1) / 15] + "  " + first, Play.Show().Split('\n')[1]);
        Play.Do("wait 3");
        Assert.Equal(2, Drawn().Count);
    }

    [Fact]
    public void AClickMarksANumberAndADrawnMarkedNumberLocks()
    {
        Play.Open("Bingo");
        int number = Card()[0][0];
        Play.Do("click " + number);
        Assert.Contains("[" + number + ":Button B]", Play.Show());
        Play.Do("click " + number);
        // A click on an undrawn number toggles its mark: B appears, then goes on the second click.
        Assert.Contains("[" + number + ":Button]", Play.Show());
        // Waits up to 80 draws for any card number to come up, so a drawn number can be clicked.
        for (int i = 0; i < 80 && !Drawn().Overlaps(Card().SelectMany(r => r)); i++) Play.Do("wait 3");
        int drawn = Card().SelectMany(r => r).First(Drawn().Contains);
        Play.Do("click " + drawn);
        // Marking a number that has already been drawn locks it: the button turns off, so the mark
        // can't be taken back.
        Assert.Contains("[" + drawn + ":Button B off]", Play.Show());
    }

    [Fact]
    public void BingoWithAFullDrawnLineWinsAndGoesBackToTheMenu()
    {
        // The CPUs may complete a line first, so up to forty rounds are tried before the test
        // fails.
        for (int round = 0; round < 40; round++)
        {
            Play.Open("Bingo");
            for (int draw = 0; draw < 75 && !Play.Show().Contains("You lose"); draw++)
            {
                Play.Do("wait 3");
                HashSet<int> drawn = Drawn();
                // The first line whose cells are all drawn, counting the free 0 as drawn; null
                // until one is complete.
                int[] line = Lines(Card()).FirstOrDefault(l => l.All(n => n == 0 || drawn.Contains(n)));
                if (line == null) continue;
                float balance = Play.Balance;
                foreach (int n in line.Where(n => n != 0)) Play.Do("click " + n);
                Play.Do("click BINGO");
                if (Play.Show().Contains("You lose")) break;
                Assert.Contains("You win", Play.Show());
                Assert.Equal(balance + 1000, Play.Balance);
                // A second BINGO click after the win pays nothing more.
                Play.Do("click BINGO");
                Assert.Equal(balance + 1000, Play.Balance);
                // About 3.5 seconds after the result the game returns to the menu, with the
                // winnings already saved.
                Play.Do("wait 3.5");
                Assert.Contains("[Slots]", Play.Show());
                Assert.Equal(balance + 1000, global::Parse.ParseUser.CurrentUser.Get<float>("balance"));
                return;
            }
        }
        Assert.Fail("the CPUs won forty rounds");
    }

    [Fact]
    public void BingoWithoutALineOrWithAnUndrawnMarkLoses()
    {
        Play.Open("Bingo");
        // Claiming with nothing marked and no line complete loses at once.
        Play.Do("click BINGO");
        Assert.Contains("You lose", Play.Show());
        Play.Do("wait 3.5");
        Assert.Contains("[Slots]", Play.Show());
    }

    [Fact]
    public void ACpuWithAFullLineWinsTheRound()
    {
        Play.Open("Bingo");
        Play.Do("wait 10");
        // Three draws so far: each CPU check ends after its one look, so at most two draws' are left.
        var running = (ICollection)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
        Assert.InRange(running.Count, 1, 9);
        foreach (object cpu in (System.Array)typeof(BingoGameController).GetField("cpus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game))
        {
            // Each CPU's card bit n - 1 is set exactly for the drawn numbers, so CPUs mark every
            // draw.
            var marks = (BitArray)cpu.GetType().GetProperty("CardNumbersBitField").GetValue(cpu);
            Assert.Equal(Drawn(), Enumerable.Range(1, 75).Where(n => marks[n - 1]).ToHashSet());
        }
        for (int i = 0; i < 80 && !Play.Show().Contains("You lose"); i++) Play.Do("wait 3");
        Assert.Matches("You lose CPU[1-4] wins", Play.Show());
        Play.Do("wait 3.5");
        Assert.Contains("[Slots]", Play.Show());
    }

    [Fact]
    public void WinningLinesNeedEveryMarkDrawn()
    {
        var check = typeof(BingoGameController).GetMethod("checkPaths", BindingFlags.Instance | BindingFlags.NonPublic);
        int[,] card = new int[5, 5];
        // Row i holds i*15+1 to i*15+5, so every cell has its own number and its own bit n - 1 in
        // the arrays.
        for (int i = 0; i < 5; i++) for (int j = 0; j < 5; j++) card[i, j] = i * 15 + j + 1;
        card[2, 2] = 0;
        System.Func<(int, int)[], int[], bool> wins = (cells, undrawn) =>
        {
            var marked = new BitArray(75);
            var drawn = new BitArray(75);
            foreach (var (i, j) in cells) { marked[card[i, j] - 1] = true; drawn[card[i, j] - 1] = true; }
            foreach (int n in undrawn) marked[n - 1] = true;
            // checkPaths receives the card, the drawn bits and the marked bits, and runs on a new
            // controller outside any scene.
            return (bool)check.Invoke(new BingoGameController(), new object[] { card, drawn, marked });
        };
        var row = Enumerable.Range(0, 5).Select(j => (0, j)).ToArray();
        Assert.True(wins(row, new int[0]));
        Assert.True(wins(Enumerable.Range(0, 5).Select(i => (i, 4)).ToArray(), new int[0]));
        // Lines through the free centre need only their four numbered cells.
        Assert.True(wins(new[] { (2, 0), (2, 1), (2, 3), (2, 4) }, new int[0]));
        Assert.True(wins(new[] { (0, 2), (1, 2), (3, 2), (4, 2) }, new int[0]));
        Assert.True(wins(new[] { (0, 0), (1, 1), (3, 3), (4, 4) }, new int[0]));
        Assert.True(wins(new[] { (0, 4), (1, 3), (3, 1), (4, 0) }, new int[0]));
        Assert.False(wins(row.Take(4).ToArray(), new int[0]));
        // Row 0 is complete, but a mark on 65, which was never drawn, voids the claim.
        Assert.False(wins(row, new[] { card[4, 4] }));
    }

    [Fact]
    public void TheBarLettersAndTheMapCellFollowTheNumber()
    {
        Play.Open("Bingo");
        // Stopping the coroutines halts the random draws, so only the numbers added below appear.
        Engine.Step(() => Game.StopAllCoroutines());
        // The first and last number of each letter's range, so each boundary is checked on both
        // sides.
        foreach (int n in new[] { 1, 15, 16, 30, 31, 45, 46, 60, 61, 75 })
        {
            Engine.Step(() => { Game.numbersBar.AddNumber(n); Game.numbersMap.AddNumber(n); });
            Play.Do("wait 1");
            Assert.StartsWith("BINGO"[(n - 1) / 15] + "  " + n, Play.Show().Split('\n')[1]);
            Assert.Contains(n, Drawn());
        }
    }
}
