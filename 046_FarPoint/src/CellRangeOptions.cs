/*
 * Bundles a cell range with two flags, whether it refers to a header and whether values are
 * ignored; the constructor sets all three once and the properties only read them back.
 */
using System;
using FarPoint.Win.Spread.Model;

internal class CellRangeOptions
{
    private CellRange range;
    private bool isHeader;
    private bool ignoreValues;

    public CellRange Range
    {
        get
        {
            return this.range;
        }
    }

    public bool IsHeader
    {
        get
        {
            return this.isHeader;
        }
    }

    public bool IgnoreValues
    {
        get
        {
            return this.ignoreValues;
        }
    }

    public CellRangeOptions(CellRange range, bool isHeader, bool ignoreValues)
    {
        this.range = range;
        this.isHeader = isHeader;
        this.ignoreValues = ignoreValues;
    }
}
