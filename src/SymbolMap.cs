/*
 * Holds the single symbol table: each Symbol is paired with a SymbolInfo carrying per-reel weights
 * and a revenue array, built once in the static constructor and handed out by index. VirtualReel
 * reads the weights to fill its reels, so the Symbol instances created here are the keys any later
 * lookup must use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does not override Equals or GetHashCode, so dictionaries keyed by Symbol match by reference, not
/// by name.
/// </summary>
public class Symbol
{

    public Symbol(string name, string imageFile)

    {

        this.Name = name;

        this.ImageFile = imageFile;
    }

    public string Name { get; private set; }

    public string ImageFile { get; private set; }

    public override string ToString()
    {
        return string.Format("[Symbol: Name: {0}]", Name);
    }



}

/// <summary>
/// Probability holds one weight per reel, used by VirtualReel as a copy count; Revenue is handed
/// back unchanged by GetRevenue.
/// </summary>
public class SymbolInfo
{
    int[] probs;
    int[] revenue;

    public SymbolInfo(int[] probs, int[] revenue)
    {
        this.Probability = probs;
        this.Revenue = revenue;

    }

    public int[] Probability
    {
        get
        {
            return probs;
        }
        private set
        {
            probs = value;
        }
    }

    public int[] Revenue
    {
        get
        {
            return revenue;
        }
        private set
        {
            revenue = value;
        }
    }

}

public static class SymbolMap
{

    public static readonly string WILD = "WILD";
    public static readonly string BONUS = "BONUS";
    public static readonly string SCATTER = "SCATTER";

    /// <summary>
    /// Array of tables of which only index 0 is filled.
    /// </summary>
    static Dictionary<Symbol, SymbolInfo>[] map;

    static Symbol[] symbols;



    /// <summary>
    /// Scatter count to free spins: 3, 4 and 5 map to 5, 10 and 20.
    /// </summary>
    static Dictionary<int, int> scatterMap = new Dictionary<int, int>();

    static RandomGenerator gen;

    static SymbolMap()
    {

        map = new Dictionary<Symbol, SymbolInfo>[1];

        gen = new RandomGenerator();

        Dictionary<Symbol, SymbolInfo> first = new Dictionary<Symbol, SymbolInfo>();

        // Each entry gives a name, an image file, five per-reel weights and four revenue values.
        first[new Symbol("WS", "s1")] = new SymbolInfo(new int[] { 2, 2, 1, 4, 2 }, new int[] { 5, 100, 500, 10000 });
        first[new Symbol("LM", "s2")] = new SymbolInfo(new int[] { 4, 3, 4, 3, 4 }, new int[] { 2, 40, 200, 1000});
        first[new Symbol("BU", "s3")] = new SymbolInfo(new int[] { 3, 4, 3, 4, 5 }, new int[] { 1, 25, 100, 500 });
        first[new Symbol("BO", "s11")] = new SymbolInfo(new int[] { 4, 4, 4, 3, 4 }, new int[] { 1, 25, 100, 500 });
        first[new Symbol("LH", "s5")] = new SymbolInfo(new int[] { 5, 5, 4, 4, 7 }, new int[] { 0, 10, 50, 500 });
        first[new Symbol("TU", "s12")] = new SymbolInfo(new int[] { 4, 4, 6, 6, 6 }, new int[] { 0, 10, 50, 250});
        first[new Symbol("CL", "s7")] = new SymbolInfo(new int[] { 5, 6, 5, 4, 7 }, new int[] { 0, 5, 30, 250 });
        first[new Symbol("SG", "s6")] = new SymbolInfo(new int[] { 5, 5, 7, 5, 5 }, new int[] { 0, 5, 30, 200 });
        first[new Symbol("SF", "s4")] = new SymbolInfo(new int[] { 5, 4, 6, 5, 4 }, new int[] { 0, 5, 30, 150 });
        first[new Symbol(WILD, "s8")] = new SymbolInfo(new int[] { 2, 5, 5, 3, 1 }, new int[] { 0, 100, 1000, 10000});
        first[new Symbol(BONUS, "s9")] = new SymbolInfo(new int[] {6, 5, 5, 3, 2 }, new int[] { 0, 0, 0, 0});
        first[new Symbol(SCATTER, "s10")] = new SymbolInfo(new int[] { 3, 3, 2, 2, 2 }, new int[] { 0, 0, 0, 0 });
		

        map[0] = first;

        // Snapshot of the keys in the dictionary's enumeration order, used by GetRandomSymbol.
        symbols = new Symbol[first.Count];

        first.Keys.CopyTo(symbols,0);

        scatterMap[3] = 5;
        scatterMap[4] = 10;
        scatterMap[5] = 20;

    }

    public static Dictionary<Symbol, SymbolInfo> GetMap(int index)
    {
        // Only index 0 exists; any other index throws.
        return map[index];

    }

    public static int[] GetRevenue(int index, Symbol symbol)
    {
        // Throws if symbol is not one of the instances created in this table, even when a symbol
        // with the same name exists.
        return map[index][symbol].Revenue;
    }

    public static Symbol GetRandomSymbol()
    {
        return symbols[gen.GetInt(0, symbols.Length - 1)];
    }


}
