using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

// Taken from 044_FarPoint/src/FpDataSource.cs (which holds more types that 046 has in files of its own).
// Settings that control how a series is filled
internal class FillOptions
{
    private bool _ascending;
    private GridMode _unit;
    private Phase _textCase;
    private int _padding;

    public GridMode Unit
    {
        get { return _unit; }
    }

    public Phase TextCase
    {
        get { return _textCase; }
    }

    public int Padding
    {
        get { return _padding; }
    }

    public bool Ascending
    {
        get { return _ascending; }
    }

    public FillOptions(bool ascending, GridMode unit, Phase textCase)
        : this(ascending, unit, textCase, 0)
    {
    }

    public FillOptions(bool ascending, GridMode unit, Phase textCase, int padding)
    {
        _ascending = ascending;
        _textCase = textCase;
        _unit = unit;
        _padding = padding;
    }

    /// <summary>
    /// Unit, TextCase and Padding keep their defaults with this constructor, so Padding is 0.
    /// </summary>
    public FillOptions(bool ascending)
    {
        _ascending = ascending;
    }
}
