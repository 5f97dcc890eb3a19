/*
 * Exposes a list of doubles to the calc engine as a one-column array whose row count grows with
 * each AddValue.
 */
using System.Collections.Generic;
using FarPoint.CalcEngine;

class DoubleCalcArray:CalcArray
{
    private List<double> _values = new List<double>();

    public DoubleCalcArray() : base()
    {
    }

    public override int RowCount => _values.Count;

    public override int ColumnCount => 1;

    /// <summary>
    /// Ignores column; out-of-range rows give null.
    /// </summary>
    public override object GetValue(int row, int column)
    {
        if (row < _values.Count && row >= 0)
        {
            return _values[row];
        }
        return null;
    }

    public void AddValue(double value)
    {
        _values.Add(value);
    }
}
