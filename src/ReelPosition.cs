/*
 * Read-only column and row pair addressing one grid cell; the constructor takes the column first.
 */
using System;

public class ReelPosition
{
    public int Column { get; private set; }
    public int Row { get; private set; }

    public ReelPosition(int col, int row)
    {
        Column = col;
        Row = row;
    }

    public override string ToString()
    {
        return String.Format("[ReelPosition: Column: {0}, Row: {1}]", Column, Row);
    }
}
