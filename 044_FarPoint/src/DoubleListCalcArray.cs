/*
 * Exposes a growable list of doubles to the calc engine as a one-column array. Values are appended
 * with AddValue and read back by row index, and a row outside the list yields null.
 */
using System.Collections.Generic;
using FarPoint.CalcEngine;

/// <summary>
/// Single-column CalcArray backed by a list of doubles.
/// </summary>
internal class DoubleListCalcArray : CalcArray
{
    private List<double> _values = new List<double>();

    public DoubleListCalcArray() { }

    public override int RowCount { get { return _values.Count; } }
    public override int ColumnCount { get { return 1; } }

    public override object GetValue(int row, int column)
    {
        if (row >= 0 && row < _values.Count)
            return _values[row];
        return null;
    }

    public void AddValue(double value) { _values.Add(value); }
}
