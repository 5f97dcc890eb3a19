/*
 * Edits lists of CellRange rectangles for sheet operations: it shifts and resizes them when
 * columns are inserted or removed, splits them at columns, subtracts, intersects or moves a block,
 * merges touching ranges, and converts to and from Reference arrays. Most list methods change both
 * the list and the CellRange objects in it, and return whether any range was touched. The methods
 * that build new lists return null instead of an empty list. The row-direction variants reuse the
 * column code by calling Transpose on every range before it and again after it, through
 * NormalizeRanges. A Row or Column of -1 stands for the whole sheet in that direction, as
 * ExpandUnboundedRanges shows.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;

internal class CellRangeConverter2
{
	/// <summary>
	/// Shifts or grows each range in place for count columns inserted at column. A range starting
	/// at or after column moves right, a range straddling column grows, and a range ending exactly
	/// at column grows only when includeAdjacent is set. Example: Column 2 with ColumnCount 3
	/// covers columns 2 to 4. Inserting 2 columns at 4 gives ColumnCount 5, inserting at 2 without
	/// extend gives Column 4, and inserting at 5 changes it only with includeAdjacent.
	/// </summary>
	static public bool InsertColumnsInRanges (List<CellRange> ranges, int column, int count, bool extend, bool includeAdjacent)
	{
	    bool changed = false;
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        // Column -1 spans every column, so the range keeps its shape, but the call still
	        // reports a change.
	        if (range.Column == -1)
	        {
	            changed = true;
	        }
	        else if (range.Column >= column)
	        {
	            // A range starting at the insert point grows by count when extend is set,
	            // and otherwise moves right by count.
	            if (extend && range.Column == column)
	            {
	                range.ColumnCount += count;
	                changed = true;
	            }
	            else
	            {
	                range.Column += count;
	                changed = true;
	            }
	        }
	        else if (range.Column == int.MaxValue)
	        {
	            changed = true;
	        }
	        else if (range.Column + range.ColumnCount > column)
	        {
	            // The range starts before column and ends past it, so the inserted columns fall
	            // inside it.
	            range.ColumnCount += count;
	            changed = true;
	        }
	        else if (range.Column + range.ColumnCount == column & includeAdjacent)
	        {
	            range.ColumnCount += count;
	            changed = true;
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// Applies InsertColumnsInRanges between two NormalizeRanges passes, so the insertion acts on
	/// the transposed coordinates; both passes change the caller's objects.
	/// </summary>
	static public bool InsertColumnsAndNormalize (List<CellRange> ranges, int column, int count, bool extend, bool includeAdjacent)
	{
	    NormalizeRanges (ranges);
	    bool changed = InsertColumnsInRanges (ranges, column, count, extend, includeAdjacent);
	    NormalizeRanges (ranges);
	    return changed;
	}
	/// <summary>
	/// Cuts every range at each non-negative column in columns and returns all pieces in a new
	/// list; each range goes through Clone2 before cutting. Each SplitByColumn call yields a left
	/// piece, which is kept, and the rest, which is cut again at the next column.
	/// </summary>
	static public List<CellRange> SplitRangesAtColumns (List<CellRange> ranges, int count, List<int> columns)
	{
	    List<CellRange> result = new List<CellRange> (ranges.Count * (columns.Count + 1));
	    // Sorting lets the cuts run from the lowest column up; it reorders the caller's list.
	    columns.Sort ();
	    CellRange left, rest, current;
	    foreach (CellRange range in ranges)
	    {
	        rest = range.Clone2 ();
	        foreach (int column in columns)
	        {
	            if (column >= 0)
	            {
	                if (rest == null)
	                {
	                    // Once SplitByColumn leaves no rest, nothing remains to cut at later
	                    // columns.
	                    break;
	                }
	                current = rest;
	                current.SplitByColumn (column, count, out left, out rest);
	                if (left != null)
	                {
	                    result.Add (left);
	                }
	            }
	        }
	        if (rest != null)
	        {
	            result.Add (rest);
	        }
	    }
	    return result;
	}
	/// <summary>
	/// The input is passed through NormalizeRanges again after the split, and the result list gets
	/// its own pass because its pieces were cut from transposed ranges.
	/// </summary>
	static public List<CellRange> SplitRangesAtColumnsNormalized (List<CellRange> ranges, int count, List<int> columns)
	{
	    NormalizeRanges (ranges);
	    List<CellRange> result = SplitRangesAtColumns (ranges, count, columns);
	    NormalizeRanges (ranges);
	    NormalizeRanges (result);
	    return result;
	}
	/// <summary>
	/// Splits each range against block. When Subtract reports true, the overlapping part goes to
	/// removed and the parts outside it go to remaining; otherwise the range object itself goes to
	/// remaining. Either output is null rather than empty when nothing lands in it, which
	/// GetUncoveredRanges uses to detect that nothing is left.
	/// </summary>
	static public void SubtractRangeFromList (List<CellRange> ranges, CellRange block, int maxRows, int maxColumns, out List<CellRange> removed, out List<CellRange> remaining)
	{
	    removed = new List<CellRange> (ranges.Count);
	    remaining = new List<CellRange> (ranges.Count);
	    CellRange inside;
	    List<CellRange> outside;
	    foreach (CellRange range in ranges)
	    {
	        if (range.Subtract (block.Row, block.Column, block.RowCount, block.ColumnCount, maxRows, maxColumns, out outside, out inside))
	        {
	            removed.Add (inside);
	            if (outside != null)
	            {
	                remaining.AddRange (outside);
	            }
	        }
	        else
	        {
	            remaining.Add (range);
	        }
	    }
	    if (removed.Count == 0)
	    {
	        removed = null;
	    }
	    if (remaining.Count == 0)
	    {
	        remaining = null;
	    }
	}
	/// <summary>
	/// Returns the overlaps of each range with other, in list order, or null when nothing overlaps;
	/// IntersectWith is only called after Intersects reports true.
	/// </summary>
	static public List<CellRange> IntersectRangeList (List<CellRange> ranges, CellRange other)
	{
	    List<CellRange> result = new List<CellRange> (ranges.Count);
	    CellRange intersection;
	    foreach (CellRange range in ranges)
	    {
	        if (range.Intersects (other))
	        {
	            intersection = range.IntersectWith (other);
	            if (intersection != null)
	            {
	                result.Add (intersection);
	            }
	        }
	    }
	    if (result.Count == 0)
	    {
	        result = null;
	    }
	    return result;
	}
	/// <summary>
	/// List.Remove drops only the first equal entry per item; toAdd is appended in reverse order; a
	/// null list is skipped.
	/// </summary>
	static public void ReplaceRanges (List<CellRange> target, List<CellRange> toRemove, List<CellRange> toAdd)
	{
	    if (toRemove != null)
	    {
	        for (int i = toRemove.Count - 1; i >= 0; i--)
	        {
	            CellRange range = toRemove[i];
	            target.Remove (range);
	        }
	    }
	    if (toAdd != null)
	    {
	        for (int j = toAdd.Count - 1; j >= 0; j--)
	        {
	            CellRange range = toAdd[j];
	            target.Add (range);
	        }
	    }
	}
	static public void OffsetRanges (List<CellRange> ranges, int rowOffset, int columnOffset)
	{
	    if (ranges == null)
	    {
	        return;
	    }
	    foreach (CellRange range in ranges)
	    {
	        range.Offset (rowOffset, columnOffset);
	    }
	}
	/// <summary>
	/// Returns the part of the sheet that the ranges cover, as rectangles. It takes the UnionRanges
	/// result clipped to rowCount by columnCount, subtracts every range from it to find the gaps,
	/// then subtracts the gaps from the bounds and merges what is left. Example: ranges on rows 0–1
	/// of column 0 and row 0 of column 1 give 2 by 2 bounds and one gap at row 1, column 1. Null
	/// comes back for no ranges or bounds outside the sheet.
	/// </summary>
	static public List<CellRange> GetUncoveredRanges (List<CellRange> ranges, int rowCount, int columnCount)
	{
	    if ((ranges == null) || (ranges.Count == 0))
	    {
	        return null;
	    }
	    CellRange bounds = UnionRanges (ranges);
	    bounds = bounds.IntersectWith (new CellRange (0, 0, rowCount, columnCount));
	    if (bounds == null)
	    {
	        return null;
	    }
	    List<CellRange> result = new List<CellRange> ();
	    result.Add (bounds);
	    List<CellRange> pending = new List<CellRange> ();
	    pending.Add (bounds);
	    List<CellRange> removed, remaining;
	    foreach (CellRange range in ranges)
	    {
	        SubtractRangeFromList (pending, range, rowCount, columnCount, out removed, out remaining);
	        pending = remaining;
	        // No remaining gaps means the ranges fill the whole bounds, so the bounds alone are
	        // the answer.
	        if (pending == null)
	        {
	            return result;
	        }
	    }
	    foreach (CellRange gap in pending)
	    {
	        SubtractRangeFromList (result, gap, rowCount, columnCount, out removed, out remaining);
	        result = remaining;
	    }
	    // Subtracting the gaps can leave more pieces than needed; merging joins pieces that share
	    // an edge.
	    MergeAdjacentRanges (result, false);
	    return result;
	}
	/// <summary>
	/// Calls Transpose on each range in place; callers here call it before and after an operation
	/// so that the operation runs in transposed coordinates.
	/// </summary>
	static public void NormalizeRanges (List<CellRange> ranges)
	{
	    foreach (CellRange range in ranges)
	    {
	        range.Transpose ();
	    }
	}
	/// <summary>
	/// Removes count columns starting at column, editing the list in place: ranges wholly inside
	/// the removed columns are dropped, ranges past them shift left, and overlapped ranges shrink.
	/// A column of -1 empties the list. The loop runs backwards so RemoveAt does not skip entries.
	/// </summary>
	static public bool RemoveColumnsFromRanges (List<CellRange> ranges, int column, int count)
	{
	    if (column == -1)
	    {
	        ranges.Clear ();
	        return true;
	    }
	    bool changed = false;
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        if (range.Column == -1)
	        {
	            changed = true;
	        }
	        else
	        {
	            int end = range.Column + range.ColumnCount;
	            if (column <= range.Column)
	            {
	                int removedEnd = column + count;
	                // Removal starts at or before this range. Example: Column 5 with ColumnCount 4
	                // ends at 9. Removing 5 columns at 4 reaches 9 and drops the range. Removing 3
	                // at 4 ends at 7 and leaves Column 4 with ColumnCount 2. Removing 1 at 2 ends
	                // at 3 and shifts the range to Column 4.
	                if (removedEnd >= end)
	                {
	                    ranges.RemoveAt (i);
	                }
	                else if (removedEnd >= range.Column)
	                {
	                    range.Column = column;
	                    range.ColumnCount = end - removedEnd;
	                }
	                else
	                {
	                    range.Column = range.Column - count;
	                }
	                changed = true;
	            }
	            else if (column < end)
	            {
	                // Removal starts inside the range: it is cut at column when the removal
	                // reaches its end, and otherwise loses count columns. For the same range,
	                // removing 5 at 7 and removing 2 at 6 both leave ColumnCount 2.
	                int removedEnd = column + count;
	                if (removedEnd >= end)
	                {
	                    range.ColumnCount = column - range.Column;
	                }
	                else
	                {
	                    range.ColumnCount = range.ColumnCount - count;
	                }
	                changed = true;
	            }
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// Row-direction form of RemoveColumnsFromRanges, with the -1 clear done before any Transpose
	/// pass.
	/// </summary>
	static public bool RemoveColumnsAndNormalize (List<CellRange> ranges, int column, int count)
	{
	    if (column == -1)
	    {
	        ranges.Clear ();
	        return true;
	    }
	    bool changed;
	    foreach (CellRange range in ranges)
	    {
	        range.Transpose ();
	    }
	    changed = RemoveColumnsFromRanges (ranges, column, count);
	    foreach (CellRange range in ranges)
	    {
	        range.Transpose ();
	    }
	    return changed;
	}
	/// <summary>
	/// Moves the rowCount by columnCount block from fromRow, fromColumn to toRow, toColumn. A range
	/// overlapping the source is replaced at its index by its overlapping part shifted by the
	/// offsets, and its parts outside the source are kept only where they lie outside the
	/// destination. A range overlapping only the destination loses the part under it. Example:
	/// moving from row 2, column 2 to row 5, column 3 shifts moved parts by 3 rows and 1 column.
	/// </summary>
	static public bool MoveCellBlock (List<CellRange> ranges, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, int maxRows, int maxColumns)
	{
	    bool changed = false;
	    List<CellRange> outside, targetOutside;
	    CellRange inside, targetInside;
	    int columnOffset = toColumn - fromColumn;
	    int rowOffset = toRow - fromRow;
	    // New pieces are appended past i, so the backward loop never revisits them.
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        if (range.Subtract (fromRow, fromColumn, rowCount, columnCount, maxRows, maxColumns, out outside, out inside))
	        {
	            if (outside != null)
	            {
	                for (int j = 0, n = outside.Count; j < n; j++)
	                {
	                    if (outside[j].Subtract (toRow, toColumn, rowCount, columnCount, maxRows, maxColumns, out targetOutside, out targetInside))
	                    {
	                        if (targetOutside != null)
	                        {
	                            ranges.AddRange (targetOutside);
	                        }
	                    }
	                    else
	                    {
	                        ranges.Add (outside[j]);
	                    }
	                }
	            }
	            inside.Column += columnOffset;
	            inside.Row += rowOffset;
	            ranges[i] = inside;
	            changed = true;
	        }
	        else if (range.Subtract (toRow, toColumn, rowCount, columnCount, maxRows, maxColumns, out targetOutside, out targetInside))
	        {
	            // The original range is dropped, and only its pieces outside the destination are
	            // appended.
	            if (targetOutside != null)
	            {
	                ranges.AddRange (targetOutside);
	            }
	            ranges.RemoveAt (i);
	            changed = true;
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// Replaces each range that ExcludeRange splits with its pieces. The first piece takes the
	/// range's index and the others are appended, where the backward loop does not reach them.
	/// Returns whether any range was split.
	/// </summary>
	static public bool SplitRangesByBlock (List<CellRange> ranges, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, int maxRows, int maxColumns)
	{
	    List<CellRange> pieces;
	    bool changed = false;
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        if (ranges[i].ExcludeRange (fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, maxRows, maxColumns, out pieces))
	        {
	            ranges[i] = pieces[0];
	            for (int j = pieces.Count - 1; j >= 1; j--)
	            {
	                ranges.Add (pieces[j]);
	            }
	            changed = true;
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// Builds a new list of Clone2 results in the same order.
	/// </summary>
	static public List<CellRange> CloneRanges (List<CellRange> ranges)
	{
	    List<CellRange> result = new List<CellRange> (ranges.Count);
	    foreach (CellRange range in ranges)
	    {
	        result.Add (range.Clone2 ());
	    }
	    return result;
	}
	/// <summary>
	/// Starts from Clone2 of the first item and folds each later item into it with Union; an empty
	/// collection gives null.
	/// </summary>
	static public CellRange UnionRanges (ICollection<CellRange> ranges)
	{
	    int count = ranges.Count;
	    if (count > 0)
	    {
	        CellRange union = null;
	        IEnumerator<CellRange> enumerator = ranges.GetEnumerator ();
	        enumerator.MoveNext ();
	        union = enumerator.Current.Clone2 ();
	        while (enumerator.MoveNext ())
	        {
	            union.Union (enumerator.Current);
	        }
	        return union;
	    }
	    return null;
	}
	static public bool AnyRangeIntersects (ICollection<CellRange> ranges, CellRange other)
	{
	    foreach (CellRange range in ranges)
	    {
	        if (range.Intersects (other))
	        {
	            return true;
	        }
	    }
	    return false;
	}
	/// <summary>
	/// Turns a Row or Column of -1 into an explicit span starting at 0 of rowCount rows or
	/// columnCount columns, in place.
	/// </summary>
	static public void ExpandUnboundedRanges (List<CellRange> ranges, int rowCount, int columnCount)
	{
	    foreach (CellRange range in ranges)
	    {
	        if (range.Row == -1)
	        {
	            range.Row = 0;
	            range.RowCount = rowCount;
	        }
	        if (range.Column == -1)
	        {
	            range.Column = 0;
	            range.ColumnCount = columnCount;
	        }
	    }
	}
	/// <summary>
	/// Keeps only what lies outside the block, in a new list that is never null. Ranges the block
	/// misses go in as Clone2 results, and Subtract's outside pieces go in as returned.
	/// </summary>
	static public List<CellRange> ExcludeBlockFromRanges (List<CellRange> ranges, int row, int column, int rowCount, int columnCount, int maxRows, int maxColumns)
	{
	    List<CellRange> result = new List<CellRange> (ranges.Count);
	    {
	        List<CellRange> outside;
	        CellRange inside;
	        for (int i = 0; i < ranges.Count; i++)
	        {
	            CellRange range = ranges[i];
	            if (range.Subtract (row, column, rowCount, columnCount, maxRows, maxColumns, out outside, out inside))
	            {
	                if (outside != null)
	                {
	                    result.AddRange (outside);
	                }
	            }
	            else
	            {
	                result.Add (range.Clone2 ());
	            }
	        }
	    }
	    return result;
	}
	/// <summary>
	/// Joins ranges that share an edge and touch or overlap, alternating vertical and horizontal
	/// passes until the second pass of a round merges nothing; verticalFirst picks which pass
	/// leads. A null list gives false.
	/// </summary>
	static public bool MergeAdjacentRanges (List<CellRange> ranges, bool verticalFirst)
	{
	    if (ranges == null)
	    {
	        return false;
	    }
	    bool changed = false;
	    bool merged = false;
	    if (verticalFirst)
	    {
	        do
	        {
	            changed |= MergeVertically (ranges);
	            merged = MergeHorizontally (ranges);
	            changed |= merged;
	        } while (merged);
	    }
	    else
	    {
	        do
	        {
	            changed |= MergeHorizontally (ranges);
	            merged = MergeVertically (ranges);
	            changed |= merged;
	        } while (merged);
	    }
	    return changed;
	}
	/// <summary>
	/// Drops contained ranges, then merges ranges with equal Column and ColumnCount whose rows
	/// touch or overlap into one taller range. Example: Row 0 with RowCount 3 and Row 3 with
	/// RowCount 2 in the same columns become Row 0 with RowCount 5.
	/// </summary>
	static private bool MergeVertically (List<CellRange> ranges)
	{
	    bool changed = false;
	    RemoveContainedRanges (ranges);
	    // Sorting by Column then Row puts the merge candidates for ranges[i] right after it; the
	    // scan stops at the first one with another Column or ColumnCount.
	    ranges.Sort (CompareRanges);
	    for (int i = 0; i < ranges.Count; i++)
	    {
	        CellRange current = ranges[i];
	        for (int j = i + 1; j < ranges.Count; j++)
	        {
	            if ((current.Column != ranges[j].Column) || (current.ColumnCount != ranges[j].ColumnCount))
	            {
	                break;
	            }
	            if (current.Row + current.RowCount >= ranges[j].Row)
	            {
	                current = new CellRange (current.Row, current.Column, ranges[j].Row + ranges[j].RowCount - current.Row, current.ColumnCount);
	                ranges.RemoveAt (j);
	                // A new CellRange replaces ranges[i], the absorbed range is removed, and j
	                // steps back so the next range is checked against the taller one.
	                j--;
	                ranges[i] = current;
	                changed = true;
	            }
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// The horizontal merge is the vertical merge run between two NormalizeRanges passes.
	/// </summary>
	static private bool MergeHorizontally (List<CellRange> ranges)
	{
	    NormalizeRanges (ranges);
	    bool changed = MergeVertically (ranges);
	    NormalizeRanges (ranges);
	    return changed;
	}
	/// <summary>
	/// Orders by ascending Column, then ascending Row, then larger ColumnCount first, then larger
	/// RowCount first.
	/// </summary>
	static private int CompareRanges (CellRange first, CellRange second)
	{
	    if (first.Column != second.Column)
	    {
	        return first.Column - second.Column;
	    }
	    if (first.Row != second.Row)
	    {
	        return first.Row - second.Row;
	    }
	    if (first.ColumnCount != second.ColumnCount)
	    {
	        return second.ColumnCount - first.ColumnCount;
	    }
	    return second.RowCount - first.RowCount;
	}
	/// <summary>
	/// Drops nulls and every range that another entry Contains, in place. Going backwards, each
	/// range is compared with all earlier ones. An earlier range it contains is removed, and i
	/// steps down to stay on the same range. If an earlier range contains it, the range itself is
	/// removed and the scan moves on.
	/// </summary>
	static public void RemoveContainedRanges (List<CellRange> ranges)
	{
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        if (range == null)
	        {
	            ranges.RemoveAt (i);
	        }
	        else
	        {
	            for (int j = i - 1; j >= 0; j--)
	            {
	                if (range.Contains (ranges[j]))
	                {
	                    ranges[j] = range;
	                    ranges.RemoveAt (j);
	                    i--;
	                }
	                else if (ranges[j].Contains (range))
	                {
	                    ranges.RemoveAt (i);
	                    break;
	                }
	            }
	        }
	    }
	}
	static public bool RemoveNullRanges (List<CellRange> ranges)
	{
	    bool changed = false;
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        if (range == null)
	        {
	            ranges.RemoveAt (i);
	            changed = true;
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// One Reference per range, in enumeration order.
	/// </summary>
	internal static Reference[] ToReferenceArray (ICollection<CellRange> ranges)
	{
	    Reference[] result = new Reference[ranges.Count];
	    int index = 0;
	    foreach (CellRange range in ranges)
	    {
	        result[index++] = range.ToRangeReference ();
	    }
	    return result;
	}
	internal static CellRange[] FromReferenceArray (ICollection<Reference> references)
	{
	    CellRange[] result = new CellRange[references.Count];
	    int index = 0;
	    foreach (Reference reference in references)
	    {
	        result[index++] = new CellRange (reference);
	    }
	    return result;
	}
	/// <summary>
	/// Grows range by one row and one column past its end, and by one before its start only where
	/// Row or Column is above 0. Example: Row 0, Column 3, 2 by 2 becomes Row 0, Column 2, 3 rows
	/// by 4 columns.
	/// </summary>
	internal static CellRange ExpandRangeForBorder (CellRange range)
	{
	    int column = range.Column;
	    int row = range.Row;
	    int extraRows = 1;
	    int extraColumns = 1;
	    if (row > 0)
	    {
	        row--;
	        extraRows++;
	    }
	    if (column > 0)
	    {
	        column--;
	        extraColumns++;
	    }
	    return new CellRange (row, column, range.RowCount + extraRows, range.ColumnCount + extraColumns);
	}
	/// <summary>
	/// Removes nulls and ranges whose IsEmpty is true; returns whether any were removed.
	/// </summary>
	internal static bool RemoveInvalidRanges (List<CellRange> ranges)
	{
	    bool changed = false;
	    for (int i = ranges.Count - 1; i >= 0; i--)
	    {
	        CellRange range = ranges[i];
	        if ((range == null) || range.IsEmpty ())
	        {
	            ranges.RemoveAt (i);
	            changed = true;
	        }
	    }
	    return changed;
	}
	/// <summary>
	/// Returns a 1 by 1 range at the first cell of all ranges, reading -1 as 0. With byColumn, the
	/// lowest column wins and ties go to the lowest row; otherwise the order is reversed. Example:
	/// cells at row 3, column 1 and row 0, column 4 give the first by column and the second by row.
	/// An empty list yields int.MaxValue for both.
	/// </summary>
	public static CellRange GetFirstCell (List<CellRange> ranges, bool byColumn)
	{
	    int firstRow = int.MaxValue;
	    int firstColumn = int.MaxValue;
	    int row, column;
	    if (byColumn)
	    {
	        foreach (CellRange range in ranges)
	        {
	            row = range.Row == -1 ? 0 : range.Row;
	            column = range.Column == -1 ? 0 : range.Column;
	            if (firstColumn > column)
	            {
	                firstRow = row;
	                firstColumn = column;
	            }
	            else if ((firstColumn == column) && (firstRow > row))
	            {
	                firstRow = row;
	            }
	        }
	    }
	    else
	    {
	        foreach (CellRange range in ranges)
	        {
	            row = range.Row == -1 ? 0 : range.Row;
	            column = range.Column == -1 ? 0 : range.Column;
	            if (firstRow > row)
	            {
	                firstRow = row;
	                firstColumn = column;
	            }
	            else if ((firstRow == row) && (firstColumn > column))
	            {
	                firstColumn = column;
	            }
	        }
	    }
	    return new CellRange (firstRow, firstColumn, 1, 1);
	}
	/// <summary>
	/// Null gives null, and an empty array gives a new empty array.
	/// </summary>
	public static CellRange[] ToCellRangeArray (Reference[] references)
	{
	    if (references == null)
	    {
	        return null;
	    }
	    if (references.Length == 0)
	    {
	        return new CellRange[0];
	    }
	    int count = references.Length;
	    CellRange[] result = new CellRange[count];
	    for (int i = 0; i < count; i++)
	    {
	        result[i] = new CellRange (references[i]);
	    }
	    return result;
	}
}
