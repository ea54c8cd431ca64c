/*
 * Scans a column-major symbol grid, indexed reel[column][row], for wins. FindPayingLines and
 * FindBonus walk only the paylines whose flag in activeLines is set, reading each line's cells
 * from LinePaths.GetLine. FindScatter checks every cell regardless of lines. Results come back as
 * PayingGroup objects or, for scatters, a list of positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LineChecker
{
    private bool[] activeLines = new bool[25];
    public bool[] ActiveLines
    {
        get { return activeLines; }
        // Copies into the existing 25-entry array rather than replacing it, so a shorter array
        // only overwrites the leading flags and a longer one makes Array.Copy throw.
        set { Array.Copy(value, activeLines, value.Length); }
    }

    public List<PayingGroup> FindPayingLines(List<List<Symbol>> reel)
    {
        List<PayingGroup> payingGroups = new List<PayingGroup>();
        for (int index = 0; index < activeLines.Length; index++)
        {
            if (activeLines[index] == false)
                continue;

            List<ReelPosition> currentLine = LinePaths.GetLine(index);
            Symbol previousSymbol = reel[currentLine[0].Column][currentLine[0].Row];
            PayingGroup group = new PayingGroup(previousSymbol, currentLine[0], index);
            Symbol currentSymbol;
            for (int i = 1; i < currentLine.Count; i++)
            {
                currentSymbol = reel[currentLine[i].Column][currentLine[i].Row];
                if (currentSymbol == previousSymbol)
                {
                    group.AddPosition(currentLine[i]);
                }
                else if (currentSymbol.Name == SymbolMap.WILD)
                {
                    group.AddWildPosition(currentLine[i]);
                    // Skipping the update of previousSymbol means symbols after a wild are still
                    // compared with the symbol before it: X, WILD, X, Y makes a three-cell group
                    // that stops at Y.
                    continue;
                }
                else
                {
                    break;
                }
                previousSymbol = currentSymbol;
            }
            // Single-cell groups are dropped, and so are runs whose revenue entry is 0.
            if (group.Count > 1 && group.Payback > 0)
                payingGroups.Add(group);
        }
        return payingGroups;
    }


    public List<ReelPosition> FindScatter(List<List<Symbol>> reel)
    {
        List<ReelPosition> symbolPositions = new List<ReelPosition>();
        for (int i = 0; i < reel.Count; i++)
        {
            for (int j = 0; j < reel[i].Count; j++)
            {
                if (reel[i][j].Name == SymbolMap.SCATTER)
                    symbolPositions.Add(new ReelPosition(i, j));
            }
        }
        // Fewer than three scatters anywhere yields null, not an empty list.
        return symbolPositions.Count >= 3 ? symbolPositions : null;
    }

    public PayingGroup FindBonus(List<List<Symbol>> reel)
    {
        List<PayingGroup> bonusGroup = new List<PayingGroup>();

        for (int index = 0; index < activeLines.Length; index++)
        {
            if (activeLines[index] == false)
                continue;

            List<ReelPosition> currentLine = LinePaths.GetLine(index);
            int groupIndex = -1;
            List<PayingGroup> localGroups = new List<PayingGroup>();
            Symbol comparisonHelper = null;
            Symbol currentSymbol;
            foreach (var position in currentLine)
            {
                currentSymbol = reel[position.Column][position.Row];
                if (currentSymbol.Name == SymbolMap.BONUS)
                {
                    // A bonus symbol equal (==) to the previous cell extends the current run,
                    // otherwise it opens a new one; comparisonHelper is set on every cell, so any
                    // other symbol splits runs.
                    if (currentSymbol != comparisonHelper)
                    {
                        localGroups.Add(new PayingGroup(currentSymbol, position, index));
                        groupIndex++;
                    }
                    else
                    {
                        localGroups[groupIndex].AddPosition(position);
                    }
                }
                comparisonHelper = currentSymbol;
            }
            bonusGroup.AddRange(localGroups.Where(x => x.Count >= 3));
        }

        // The longest run of three or more over all active lines wins; OrderByDescending is
        // stable, so a tie keeps the lowest line index, and no run at all gives null.
        return bonusGroup.OrderByDescending(x => x.Count).FirstOrDefault();
    }


}
