/*
 * Mutable value type holding a grid position as a row and a column, with field-by-field equality,
 * addition and subtraction for offsetting positions.
 */
using UnityEngine;

public struct Point
{
    public int row;
    public int column;

    public Point(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    public Point(Point point)
    {
        this.row = point.row;
        this.column = point.column;
    }

    public override string ToString()
    {
        // Row prints under the label i and column under j, so row 2, column 5 gives "i: 2 j: 5".
        return string.Format("i: {0} j: {1}", row, column);
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.column == b.column && a.row == b.row;
    }

    public static bool operator !=(Point a, Point b)
    {
        return a.column != b.column || a.row != b.row;
    }

    /// <summary>
    /// Adds row to row and column to column, so (1,2) plus (0,-1) gives (1,1).
    /// </summary>
    public static Point operator +(Point a, Point b)
    {
        return new Point(a.row + b.row, a.column + b.column);
    }

    public static Point operator -(Point a, Point b)
    {
        return new Point(a.row - b.row, a.column - b.column);
    }
}
