/*
 * Runs the logic of one spin. It picks a grid from VirtualReel and scores it with a LineChecker
 * that has all 25 paylines enabled. It then packs the grid, the total payout, the paying lines,
 * the scatter positions and the bonus group into a SpinResult.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SlotsGame
{
    private VirtualReel virtualReel;
    private LineChecker lineChecker;

    public SlotsGame()
    {
        virtualReel = new VirtualReel();
        lineChecker = new LineChecker();
        lineChecker.ActiveLines = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
    }

    public SpinResult Spin(int freeSpins)
    {
        // Only a draw of exactly 1000 takes the grid from GetWall; any other value calls GetReel
        // with the free-spin count.
        int realWallChange = new RandomGenerator().GetInt(1, 1000);
        List<List<Symbol>> realReel;
        if (realWallChange == 1000)
        {
            realReel = virtualReel.GetWall();
        }
        else
        {
            realReel = virtualReel.GetReel(freeSpins);
        }

        List<ReelPosition> scatterPosition = lineChecker.FindScatter(realReel);
        PayingGroup bonusGroup = lineChecker.FindBonus(realReel);
        var payingGroups = lineChecker.FindPayingLines(realReel);
        var totalPayback = getTotalPayback(payingGroups);
        return new SpinResult(realReel, totalPayback, payingGroups, scatterPosition, bonusGroup);
    }
    /// <summary>
    /// Sums each group's Payback; an empty list gives 0.
    /// </summary>
    private int getTotalPayback(List<PayingGroup> groups)
    {
        var result = 0;
        foreach (var group in groups)
        {
            result += group.Payback;
        }
        return result;
    }
    private void printRealReel(List<List<Symbol>> realReel)
    {
        Debug.Log("==========================");
        // Logs the grid row by row, reading realReel[column][row], so each output line shows one
        // row across all columns.
        for (int i = 0; i < 3; i++)
        {
            StringBuilder builder = new StringBuilder("| ");
            foreach (var column in realReel)
            {
                builder.Append(column[i].Name + " | ");
            }
            Debug.Log(builder.ToString());
        }
        Debug.Log("==========================");
    }
}
