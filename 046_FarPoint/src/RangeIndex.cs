using System.Collections.Generic;

/// <summary>
/// Finds the items stored against blocks of cells that meet a given block. A block is given as
/// column, row, column count and row count; a column (or row) of -1 stands for every column (or
/// row). Items keep the order they were added in.
/// </summary>
internal class RangeIndex<T>
{
    /// <summary>
    /// The cells a block covers: Left and Top are the first column and row, Right and Bottom lie
    /// one past the last. Left and Right are -1 when the block spans every column, Top and Bottom
    /// when it spans every row.
    /// </summary>
    internal struct RangeBounds
    {
        internal int Left;
        internal int Right;
        internal int Top;
        internal int Bottom;

        internal RangeBounds(int column, int row, int columnCount, int rowCount)
        {
            if (column == -1)
            {
                this.Left = -1;
                this.Right = -1;
            }
            else
            {
                this.Left = column;
                this.Right = column + columnCount;
            }
            if (row == -1)
            {
                this.Top = -1;
                this.Bottom = -1;
            }
            else
            {
                this.Top = row;
                this.Bottom = row + rowCount;
            }
        }

        /// <summary>
        /// A whole axis on either side always meets the other side's span on that axis.
        /// </summary>
        internal bool Intersects(RangeBounds other)
        {
            bool columns = this.Left == -1 || other.Left == -1 || (this.Left < other.Right && other.Left < this.Right);
            bool rows = this.Top == -1 || other.Top == -1 || (this.Top < other.Bottom && other.Top < this.Bottom);
            return columns && rows;
        }

        internal bool ContainsRow(int row)
        {
            return this.Top == -1 || (row >= this.Top && row < this.Bottom);
        }

        internal bool ContainsColumn(int column)
        {
            return this.Left == -1 || (column >= this.Left && column < this.Right);
        }
    }

    /// <summary>
    /// The block part of an entry.
    /// </summary>
    internal class RangeEntryBase
    {
        internal RangeBounds Bounds;

        internal RangeEntryBase(RangeBounds bounds)
        {
            this.Bounds = bounds;
        }
    }

    /// <summary>
    /// One item stored against one block.
    /// </summary>
    internal class IndexEntry : RangeEntryBase
    {
        internal T Value;

        internal IndexEntry(RangeBounds bounds, T value) : base(bounds)
        {
            this.Value = value;
        }
    }

    private readonly List<IndexEntry> entries = new List<IndexEntry>();

    /// <summary>
    /// Stores an item against a block. The same item may be stored against several blocks.
    /// </summary>
    internal void Add(int column, int row, int columnCount, int rowCount, T value)
    {
        this.entries.Add(new IndexEntry(new RangeBounds(column, row, columnCount, rowCount), value));
    }

    /// <summary>
    /// Removes the entry of the item stored against exactly this block, if there is one.
    /// </summary>
    internal void Remove(int column, int row, int columnCount, int rowCount, T value)
    {
        RangeBounds bounds = new RangeBounds(column, row, columnCount, rowCount);
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < this.entries.Count; i++)
        {
            IndexEntry entry = this.entries[i];
            if (entry.Bounds.Equals(bounds) && comparer.Equals(entry.Value, value))
            {
                this.entries.RemoveAt(i);
                return;
            }
        }
    }

    internal void Clear()
    {
        this.entries.Clear();
    }

    /// <summary>
    /// Gets the entries whose blocks meet the given block, or null when none does.
    /// </summary>
    internal List<IndexEntry> FindEntries(int column, int row, int columnCount, int rowCount)
    {
        RangeBounds bounds = new RangeBounds(column, row, columnCount, rowCount);
        List<IndexEntry> result = null;
        foreach (IndexEntry entry in this.entries)
        {
            if (entry.Bounds.Intersects(bounds))
            {
                if (result == null)
                    result = new List<IndexEntry>();
                result.Add(entry);
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the items whose blocks meet the given block, or null when none does. An item stored
    /// against several such blocks is returned once for each.
    /// </summary>
    internal List<T> FindValues(int column, int row, int columnCount, int rowCount)
    {
        List<IndexEntry> found = this.FindEntries(column, row, columnCount, rowCount);
        if (found == null)
            return null;
        List<T> result = new List<T>(found.Count);
        foreach (IndexEntry entry in found)
            result.Add(entry.Value);
        return result;
    }

    /// <summary>
    /// Gets the rows from firstRow to lastRow, in ascending order, at which a stored block covers
    /// the column, or null when there is none.
    /// </summary>
    internal List<int> FindRows(int column, int firstRow, int lastRow)
    {
        SortedSet<int> rows = null;
        foreach (IndexEntry entry in this.entries)
        {
            if (!entry.Bounds.ContainsColumn(column))
                continue;
            int start = entry.Bounds.Top == -1 ? firstRow : System.Math.Max(firstRow, entry.Bounds.Top);
            int end = entry.Bounds.Top == -1 ? lastRow : System.Math.Min(lastRow, entry.Bounds.Bottom - 1);
            for (int row = start; row <= end; row++)
            {
                if (rows == null)
                    rows = new SortedSet<int>();
                rows.Add(row);
            }
        }
        return rows == null ? null : new List<int>(rows);
    }
}
