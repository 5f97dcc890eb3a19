/*
 * Describes a run that begins at Start, has Count core entries and then Trailing extra ones. The
 * core covers [Start, Start+Count) and the whole run covers [Start, End). The tests use half-open
 * intervals and compare only against a rectangle's vertical extent. Origin is stored and returned
 * but no test uses it.
 */
using System;
using System.Drawing;

internal class BandRange
{
    private int origin;
    private int start;
    private int count;
    private int trailing;

    /// <summary>
    /// Trailing stays zero when the three-argument constructor is used alone, so End then equals
    /// StartPlusCount.
    /// </summary>
    public BandRange(int origin, int start, int count, int trailing) : this(origin, start, count)
    {
        this.trailing = trailing;
    }

    public BandRange(int origin, int start, int count)
    {
        this.origin = origin;
        this.start = start;
        this.count = count;
    }

    public int Origin
    {
        get
        {
            return this.origin;
        }
    }

    public int Start
    {
        get
        {
            return this.start;
        }
    }

    internal int StartPlusCount
    {
        get
        {
            return (this.start + this.count);
        }
    }

    internal int End
    {
        get
        {
            return ((this.start + this.count) + this.trailing);
        }
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public int Trailing
    {
        get
        {
            return this.trailing;
        }
    }

    public bool ContainsIndex(int index)
    {
        return ((this.start <= index) && (index < (this.start + this.count)));
    }

    public bool ContainsTrailingIndex(int index)
    {
        return (((this.start + this.Count) <= index) && (index < ((this.start + this.count) + this.trailing)));
    }

    public bool OverlapsAllBands(Rectangle rect)
    {
        return (((this.count + this.trailing) > 0) && ((this.start < (rect.Y + rect.Height)) && (rect.Y < ((this.start + this.count) + this.trailing))));
    }

    /// <summary>
    /// Example: Start 10, Count 5, Trailing 2 against rect Y 16, Height 4 overlaps all bands (16
    /// &lt; 17) but not the core (16 &lt; 15 fails).
    /// </summary>
    public bool OverlapsCoreBands(Rectangle rect)
    {
        return ((this.count > 0) && ((this.start < (rect.Y + rect.Height)) && (rect.Y < (this.start + this.count))));
    }
}
