using System.Collections.Generic;
using System.Linq;

/// <summary>Slot grids, reel[column][row], built from the symbol map's own instances.</summary>
public static class Reels
{
    public static Symbol S(string name) { return SymbolMap.GetMap(0).Keys.First(k => k.Name == name); }

    /// <summary>Every column one symbol, all different, so no line pays; cells set as "col,row=NAME".</summary>
    public static List<List<Symbol>> Grid(params string[] cells)
    {
        string[] filler = { "LH", "LM", "BU", "BO", "WS" };
        var reel = filler.Select(f => new List<Symbol> { S(f), S(f), S(f) }).ToList();
        foreach (string cell in cells)
        {
            string[] parts = cell.Split('=', ',');
            reel[int.Parse(parts[0])][int.Parse(parts[1])] = S(parts[2]);
        }
        return reel;
    }
}
