/*
 * Builds weighted virtual reels from SymbolMap and draws symbol grids from them as a list of
 * columns, each holding three symbols. GetReel draws each cell at random with a cap on scatters;
 * GetTestReel and GetWall build fixed patterns for testing. The private methods log sample grids
 * and symbol frequencies through Debug.Log.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class VirtualReel
{

    /// <summary>
    /// One list per reel, holding each symbol as many times as its weight for that reel. Example:
    /// reel 0 sums to 48 entries, two of them WS, so each draw on reel 0 lands on WS 2 times in 48.
    /// </summary>
    List<List<Symbol>> vReel;

    public VirtualReel()
    {
        vReel = new List<List<Symbol>>();

        foreach (KeyValuePair<Symbol, SymbolInfo> kvp in SymbolMap.GetMap(0))
        {
            for (int index = 0; index < kvp.Value.Probability.Length; index++)
            {
                // Lists are added lazily, so the first symbol's weight array sets how many reels
                // exist.
                if (vReel.Count == index)
                {
                    vReel.Add(new List<Symbol>());
                }
                for (int info = 0; info < kvp.Value.Probability[index]; info++)
                {

                    vReel[index].Add(kvp.Key);
                }
            }

        }


    }

    public List<List<Symbol>> GetTestReel()
    {

        RandomGenerator gen = new RandomGenerator();
       

        List<List<Symbol>> reel = new List<List<Symbol>>();

        // Fixed symbol taken from position 8 in the map's key order.
        Symbol symbol = SymbolMap.GetMap(0).Keys.ToList()[8];

        for (int index = 0; index < vReel.Count; index++)
        {
            List<Symbol> slot = new List<Symbol>();

            for (int slots = 0; slots < 3; slots++)
            {


                if (slots == 1)
                {

                    slot.Add(symbol);

                }
                else
                {
                    // The other rows are redrawn until they differ by name, so the fixed symbol
                    // appears only in the middle row.
                    Symbol random = vReel[index][gen.GetInt() % vReel[index].Count];


                    while (symbol.Name.Equals(random.Name))
                    {
                        random = vReel[index][gen.GetInt() % vReel[index].Count];
                    }

                    slot.Add(random);
                }

            }

            reel.Add(slot);
        }

        return reel;

    }

    /// <summary>
    /// The loop fills 5 columns of 3 cells, one column per virtual reel, counting scatters across
    /// the whole grid.
    /// </summary>
    public List<List<Symbol>> GetReel(int freeSpins)
    {

        RandomGenerator gen = new RandomGenerator();

        int scatterCount = 0;

        List<List<Symbol>> reel = new List<List<Symbol>>();

        for (int index = 0; index < vReel.Count; index++)
        {
            List<Symbol> slot = new List<Symbol>();

            for (int slots = 0; slots < 3; slots++)
            {


                Symbol random = vReel[index][gen.GetInt() % vReel[index].Count];

                if (freeSpins > 0)
                {

                    // During free spins further scatters are redrawn once two have landed, so a
                    // grid holds at most two.
                    if (scatterCount == 2)
                    {

                        while (random.Name == SymbolMap.SCATTER)
                        {
                            random = vReel[index][gen.GetInt() % vReel[index].Count];
                        }

                    }

                }
                else
                {


                    // Outside free spins the cap is five scatters per grid.
                    if (scatterCount == 5)
                    {

                        while (random.Name == SymbolMap.SCATTER)
                        {
                            random = vReel[index][gen.GetInt() % vReel[index].Count];
                        }

                    }

                }

                if (random.Name == SymbolMap.SCATTER)
                {

                    scatterCount++;

                }

                slot.Add(random);


            }

            reel.Add(slot);
        }

        scatterCount = 0;

        return reel;
    }

    /// <summary>
    /// Same as the non-free-spin path of GetReel(int).
    /// </summary>
    public List<List<Symbol>> GetReel()
    {
        RandomGenerator gen = new RandomGenerator();

        int scatterCount = 0;

        List<List<Symbol>> reel = new List<List<Symbol>>();

        for (int index = 0; index < vReel.Count; index++)
        {
            List<Symbol> slot = new List<Symbol>();

            for (int slots = 0; slots < 3; slots++)
            {

                Symbol random = vReel[index][gen.GetInt() % vReel[index].Count];


                if (scatterCount == 5)
                {

                    while (random.Name == SymbolMap.SCATTER)
                    {
                        random = vReel[index][gen.GetInt() % vReel[index].Count];
                    }

                }
                

                if (random.Name == SymbolMap.SCATTER)
                {

                    scatterCount++;

                }

                slot.Add(random);


            }

            reel.Add(slot);
        }

        scatterCount = 0;

        return reel;
    }

    public List<List<Symbol>> GetWall()
    {

        RandomGenerator gen = new RandomGenerator();

        List<List<Symbol>> reel = new List<List<Symbol>>();

        int wallSymbolCount = SymbolMap.GetMap(0).Keys.ToList().Count;

        // With twelve entries this leaves 8, so the wall symbol comes from the first eight keys in
        // enumeration order.
        wallSymbolCount -= 4;

        Symbol random = SymbolMap.GetMap(0).Keys.ToList()[gen.GetInt() % wallSymbolCount];

        for (int index = 0; index < vReel.Count; index++)
        {
            List<Symbol> slot = new List<Symbol>();

            for (int slots = 0; slots < 3; slots++)
            {

                // The same instance fills all cells of every column.
                slot.Add(random);

            }

            reel.Add(slot);
        }

        return reel;
    }




  


    /// <summary>
    /// Logs times random grids row by row, each row reading across the columns.
    /// </summary>
    void printRealReel(int times)
    {
        for (int index = 0; index < times; index++) { 

            List<List<Symbol>> reel = GetReel();

            for (int slots = 0; slots < 3; slots++)
            {

                StringBuilder sb = new StringBuilder("| ");

                foreach (List<Symbol> list in reel)
                {
                    sb.Append(list[slots].Name + " | ");
                }

                Debug.Log(sb.ToString());
            }

            Debug.Log("==========================");
        }

    }

    void testRealReel()
    {


        List<List<Symbol>> reel = GetReel();
       

        // Keyed by the same instances vReel holds, so every drawn symbol finds its counter.
        Dictionary<Symbol, int> tester = new Dictionary<Symbol, int>();

        foreach (KeyValuePair<Symbol, SymbolInfo> kvp in SymbolMap.GetMap(0))
        {
            tester[kvp.Key] = 0;
        }

        // Draws one million grids and tallies every cell.
        for (int index = 0; index < 1000000; index++)
        {

            reel = GetReel();



            foreach (List<Symbol> list in reel)
            {
                foreach (Symbol symbol in list)
                {
                    tester[symbol]++;
                }
            }

        }

        int sum = tester.Sum(x => x.Value);

        foreach (KeyValuePair<Symbol, int> kvp in tester)
        {
            // Share of all drawn cells, as a percentage.
            float f = ((float)kvp.Value / sum) * 100;
            Debug.Log(kvp.Key.Name + " " + kvp.Value + " " + f + "%");
        }
    }

    /// <summary>
    /// Logs each reel's entries with their position.
    /// </summary>
    void testVReal()
    {

        foreach (List<Symbol> list in vReel)
        {

            int i = 0;
            foreach (Symbol symbol in list)
            {
                Debug.Log(i++ + " " + symbol.Name);
            }

        }

    }
}
