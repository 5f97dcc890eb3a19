using System;

// Taken from 044_FarPoint/src/uo.cs (OrderedEntry<T>), under the name and member names 046 gives it.
/// <summary>
/// Span index entry: the columns a span starts in (SpanStart..SpanEnd), the columns it touches
/// (FirstColumn..LastColumn) and its layout. Compares by SpanStart only, so entries with equal
/// start columns compare as equal.
/// </summary>
internal class ColumnSpanEntry<T> : IComparable
{
    private T layout;
    private int firstColumn;
    private int lastColumn;
    private int spanStart;
    private int spanEnd;

    public int SpanStart
    {
        get { return spanStart; }
    }

    public int SpanEnd
    {
        get { return spanEnd; }
    }

    public int FirstColumn
    {
        get { return firstColumn; }
    }

    public int LastColumn
    {
        get { return lastColumn; }
    }

    public T Layout
    {
        get { return layout; }
    }

    public ColumnSpanEntry(T layout, int spanStart, int spanEnd, int firstColumn, int lastColumn)
    {
        this.layout = layout;
        this.spanStart = spanStart;
        this.spanEnd = spanEnd;
        this.firstColumn = firstColumn;
        this.lastColumn = lastColumn;
    }

    int IComparable.CompareTo(object other)
    {
        if (!(other is ColumnSpanEntry<T>))
            throw new ArgumentException("Cannot compare objects");
        return spanStart.CompareTo(((ColumnSpanEntry<T>)other).SpanStart);
    }
}
