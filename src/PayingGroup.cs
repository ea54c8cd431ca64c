/*
 * Accumulates the cells of one run on a payline and keeps its payout in step. Each added cell
 * raises Count and re-reads Payback from the revenue table of the group's own symbol. Wild cells
 * are also recorded separately for display.
 */
using System.Collections.Generic;
using System.Linq;

public class PayingGroup
{
    public Symbol Symbol { get; private set; }
    public int LineNumber { get; private set; }
    public int Count { get; private set; }
    public int Payback { get; private set; }
    public List<ReelPosition> ReelPositions { get; private set; }
    public List<ReelPosition> WildPositions { get; private set; }

    public PayingGroup(Symbol symbol, ReelPosition firstPosition, int lineNumber)
    {
        Symbol = symbol;
        ReelPositions = new List<ReelPosition>() { firstPosition };
        WildPositions = new List<ReelPosition>();
        if (Symbol.Name == SymbolMap.WILD)
        {
            WildPositions.Add(firstPosition);
        }
        // A single cell starts at Payback 1, but LineChecker discards one-cell groups, so this
        // value never reaches a result.
        Payback = 1;
        Count = 1;
        LineNumber = lineNumber;
    }

    public void AddPosition(ReelPosition newPosition)
    {
        ReelPositions.Add(newPosition);
        if (Symbol.Name == SymbolMap.WILD)
        {
            WildPositions.Add(newPosition);
        }
        Count++;
        if (Count > 1)
        {
            int[] revenue = SymbolMap.GetRevenue(0, Symbol);
            // Count 2 reads revenue[0] and five cells read revenue[3]; a wild added through
            // AddWildPosition therefore pays as the symbol it extends.
            Payback = revenue[Count - 2];
        }
    }

    public void AddWildPosition(ReelPosition newPosition)
    {
        WildPositions.Add(newPosition);
        AddPosition(newPosition);
    }

    public override string ToString()
    {
        // LineNumber + 1 shows line numbers counted from 1.
        return string.Format("[PayingGroup: Symbol: {0}, Count: {1}, Payback x{2}, Line: {3}, Wild: {4}]",
            Symbol.Name, Count, Payback, LineNumber + 1, WildPositions.Count);
    }
}
