/*
 * Exposes an appendable list of doubles to the calc engine as a single-column array, one row per
 * value added through AddValue.
 */
using System;
using System.Collections.Generic;
using FarPoint.CalcEngine;

internal class ValueListCalcArray:CalcArray
{
    List<double> _values = new List<double>();
    public ValueListCalcArray()
    {
    }

    public override int RowCount
    {
        get { return this._values.Count; }
    }

    public override int ColumnCount
    {
        get { return 1;  }
    }
    public override object GetValue(int row, int column)
    {
        // The column argument is ignored, and a row outside 0..Count-1 returns null instead of
        // throwing.
        if (row >= 0 && row < this._values.Count)
        {
            return this._values[row];
        }
        return null;
    }
    public void AddValue(double value)
    {
        this._values.Add(value);
    }
}
