using System.Collections.Generic;

/// <summary>
/// Orders date axis entries by day, then by point.
/// </summary>
internal class SeriesEntryComparer : IComparer<SeriesEntry>
{
    public int Compare(SeriesEntry x, SeriesEntry y)
    {
        int result = x.Value.CompareTo(y.Value);
        return result != 0 ? result : x.PointIndex.CompareTo(y.PointIndex);
    }
}
