/*
 * Static table of 25 paylines and one display colour per line. LineChecker reads the paths to
 * score wins, and ReelRenderer reads paths and colours to draw a winning line. Both lists share
 * one index, so a PayingGroup's LineNumber selects both its path and its colour.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LinePaths
{
    /// <summary>
    /// Entry i is the colour drawn for payline i. Each channel is cast to float before dividing by
    /// 255, which turns the integer channel values into Unity's 0 to 1 range; without the cast,
    /// integer division would make every channel below 255 become 0. Alpha is left at the
    /// constructor default and replaced by ReelRenderer when a line is drawn.
    /// </summary>
    private static List<Color> colors = new List<Color>()
    {
        new Color((float)35/255, (float)130/255, (float)141/255),
        new Color((float)168/255, (float)189/255, (float)56/255),
        new Color((float)105/255, (float)3/255, (float)117/255),
        new Color((float)203/255, (float)66/255, (float)159/255),
        new Color((float)3/255, (float)37/255, (float)78/255),
        new Color((float)75/255, (float)127/255, (float)82/255),
        new Color((float)255/255, (float)50/255, (float)56/255),
        new Color((float)150/255, (float)232/255, (float)188/255),
        new Color((float)63/255, (float)221/255, (float)77/255),
        new Color((float)254/255, (float)95/255, (float)85/255),
        new Color((float)327/255, (float)125/255, (float)58/255),
        new Color((float)47/255, (float)191/255, (float)113/255),
        new Color((float)150/255, (float)232/255, (float)188/255),
        new Color((float)113/255, (float)128/255, (float)185/255),
        new Color((float)167/255, (float)38/255, (float)8/255),
        new Color((float)29/255, (float)120/255, (float)118/255),
        new Color((float)7/255, (float)30/255, (float)34/255),
        new Color((float)241/255, (float)153/255, (float)62/255),
        new Color((float)193/255, (float)135/255, (float)232/255),
        new Color((float)28/255, (float)102/255, (float)35/255),
        new Color((float)244/255, (float)94/255, (float)54/255),
        new Color(1f, (float)56/255, (float)100/255),
        new Color((float)132/255, (float)220/255, (float)198/255),
        new Color(1f, (float)232/255, (float)0/255),
        new Color((float)0/255, 1f, (float)132/255)
    };
    /// <summary>
    /// Each path lists one ReelPosition per column, in column order 0 to 4, with rows 0 to 2 that
    /// ReelRenderer shows from top to bottom. LineChecker relies on that order to read runs from
    /// left to right, and drawLine relies on it to join neighbouring points into segments. For
    /// example, path 0 keeps row 1 across all five columns, paths 1 and 2 keep rows 0 and 2, and
    /// path 3 drops to row 2 in the middle column and rises back to row 0.
    /// </summary>
    private static List<List<ReelPosition>> positions = new List<List<ReelPosition>>()
    {
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,1), new ReelPosition(2,1), new ReelPosition(3,1), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,0), new ReelPosition(2,0), new ReelPosition(3,0), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,2), new ReelPosition(2,2), new ReelPosition(3,2), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,1), new ReelPosition(2,2), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,1), new ReelPosition(2,0), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,2), new ReelPosition(2,1), new ReelPosition(3,0), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,0), new ReelPosition(2,1), new ReelPosition(3,2), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,2), new ReelPosition(2,1), new ReelPosition(3,0), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,0), new ReelPosition(2,1), new ReelPosition(3,2), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,1), new ReelPosition(2,1), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,1), new ReelPosition(2,1), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,2), new ReelPosition(2,2), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,0), new ReelPosition(2,0), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,1), new ReelPosition(2,2), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,1), new ReelPosition(2,0), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,0), new ReelPosition(2,0), new ReelPosition(3,0), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,2), new ReelPosition(2,2), new ReelPosition(3,2), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,1), new ReelPosition(2,1), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,1), new ReelPosition(2,1), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,1), new ReelPosition(2,0), new ReelPosition(3,1), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,1), new ReelPosition(2,2), new ReelPosition(3,1), new ReelPosition(4,2)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,1), new ReelPosition(2,0), new ReelPosition(3,1), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,1), new ReelPosition(1,1), new ReelPosition(2,2), new ReelPosition(3,1), new ReelPosition(4,1)},
        new List<ReelPosition>(){new ReelPosition(0,0), new ReelPosition(1,0), new ReelPosition(2,2), new ReelPosition(3,0), new ReelPosition(4,0)},
        new List<ReelPosition>(){new ReelPosition(0,2), new ReelPosition(1,2), new ReelPosition(2,0), new ReelPosition(3,2), new ReelPosition(4,2)}
    };

    /// <summary>
    /// Returns the stored list itself, so changes made through it would alter that path for every
    /// later spin; drawLine copies it before inserting points. An index outside 0 to 24 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static List<ReelPosition> GetLine(int index)
    {
        return positions[index];
    }
    /// <summary>
    /// Uses the same index as GetLine, so a line's colour matches its path.
    /// </summary>
    public static Color GetLineColor(int index)
    {
        return colors[index];
    }
}
