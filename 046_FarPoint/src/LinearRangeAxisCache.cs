/*
 * Caches a SheetView's row heights and column widths as run-length SegmentLists that fill lazily
 * from index 0, with CachedCount marking how far each axis is known. Lookups first extend the
 * cache up to the requested index; sizes come from the virtual ComputeColumnWidth and
 * ComputeRowHeight, and equal neighbours are merged into runs. Structural edits (insert, remove,
 * move, reset) adjust or drop the cached part and are forwarded to child caches, which must share
 * the same sheet. Zoom affects sizes only when isZoomed is set.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;

internal class LinearRangeAxisCache {
    #region Constructor and Property
    /// <summary>
    /// Dependent caches on the same sheet. Every update, insert, remove, move and invalidate call
    /// here is repeated on each of them.
    /// </summary>
    private List<LinearRangeAxisCache> children;
    protected SegmentList rowSizes;
    protected SegmentList columnSizes;
    protected SheetView sheetView;
    protected float zoomFactor;
    protected bool isZoomed;

    public SheetView Sheet {
        get {
            return this.sheetView;
        }
        // The cached sizes belong to the old sheet, so they and those of every child are cleared
        // before the new sheet is stored. Assigning the same sheet keeps them.
        set {
            if (value != this.sheetView) {
                this.InvalidateCaches();
                this.sheetView = value;
            }
        }
    }
    public float ZoomFactor {
        get {
            return this.zoomFactor;
        }
        set {
            // Unzoomed sizes ignore zoomFactor, so caches are cleared only when the cache is
            // zoomed and the value really changes.
            if (value != this.zoomFactor) {
                if (this.isZoomed) {
                    this.InvalidateCaches();
                }
                this.zoomFactor = value;
            }
        }
    }
    public bool IsZoomed {
        get {
            return this.isZoomed;
        }
    }

    /// <summary>
    /// Unzoomed with factor 1. The main constructor throws ArgumentNullException for a null sheet.
    /// </summary>
    public LinearRangeAxisCache(SheetView sheetView) : this(sheetView, false, 1f) { }
    public LinearRangeAxisCache(SheetView sheetView, bool isZoomed, float zoomFactor) {
        if (sheetView == null) {
            throw new ArgumentNullException();
        }
        this.rowSizes = new SegmentList();
        this.columnSizes = new SegmentList();
        this.sheetView = sheetView;
        this.isZoomed = isZoomed;
        this.zoomFactor = zoomFactor;
        this.children = new List<LinearRangeAxisCache>();
    }

    /// <summary>
    /// Starts from the source's row and column runs with an empty child list; isZoomed and
    /// zoomFactor are not read from the source.
    /// </summary>
    public LinearRangeAxisCache(LinearRangeAxisCache source) {
        this.sheetView = source.sheetView;
        this.children = new List<LinearRangeAxisCache>();
        this.rowSizes = new SegmentList(source.rowSizes);
        this.columnSizes = new SegmentList(source.columnSizes);
    }

    /// <summary>
    /// A child on a different sheet throws InvalidOperationException; adding the same child again
    /// is ignored.
    /// </summary>
    public void AddChild(LinearRangeAxisCache child) {
        if (this.sheetView != child.sheetView) {
            throw new InvalidOperationException();
        }
        if (!this.children.Contains(child)) {
            this.children.Add(child);
        }
    }

    public void RemoveChild(LinearRangeAxisCache child) {
        this.children.Remove(child);
    }

    public void ClearChildren() {
        this.children.Clear();
    }

    /// <summary>
    /// Each getter below first calls the matching Ensure method, so an index outside the sheet
    /// throws IndexOutOfRangeException before the SegmentList is read.
    /// </summary>
    public int GetColumnOffset(int column) {
        this.EnsureColumnsCached(column);
        return this.columnSizes.GetOffset(column);
    }

    public int GetRowOffset(int row) {
        this.EnsureRowsCached(row);
        return this.rowSizes.GetOffset(row);
    }

    public int GetZoomedColumnSize(int column) {
        this.EnsureColumnsCached(column);
        return this.columnSizes.GetSize(column);
    }

    /// <summary>
    /// A span needs its last index, column + count - 1, to be cached. With count 0 the check falls
    /// on column - 1, so column 0 with count 0 throws.
    /// </summary>
    public int GetZoomedColumnSpan(int column, int count) {
        this.EnsureColumnsCached((column + count) - 1);
        return this.columnSizes.GetSpan(column, count);
    }

    public int GetZoomedRowSize(int row) {
        this.EnsureRowsCached(row);
        return this.rowSizes.GetSize(row);
    }

    public int GetZoomedRowSpan(int row, int count) {
        this.EnsureRowsCached((row + count) - 1);
        return this.rowSizes.GetSpan(row, count);
    }

    public void GetColumnBounds(int column, out int offset, out int size) {
        this.EnsureColumnsCached(column);
        this.columnSizes.GetBounds(column, out offset, out size);
    }

    public void GetColumnSpanBounds(int column, int count, out int offset, out int size) {
        this.EnsureColumnsCached((column + count) - 1);
        this.columnSizes.GetSpanBounds(column, count, out offset, out size);
    }

    public void GetRowBounds(int row, out int offset, out int size) {
        this.EnsureRowsCached(row);
        this.rowSizes.GetBounds(row, out offset, out size);
    }

    public void GetRowSpanBounds(int row, int count, out int offset, out int size) {
        this.EnsureRowsCached((row + count) - 1);
        this.rowSizes.GetSpanBounds(row, count, out offset, out size);
    }

    /// <summary>
    /// Maps a pixel position to a column and the remaining offset inside it. If the cached lookup
    /// stops at columnSizes.CachedCount, the walk goes on from there, computing widths and appending them
    /// as runs until the position is reached. If it runs past the last column, column equals
    /// ColumnCount.
    /// </summary>
    public void FindColumnExtent(int position, bool allowBoundary, out int column, out int remainder) {
        this.columnSizes.Find(position, allowBoundary, out column, out remainder);
        // The walk below runs only when Find stops at CachedCount. It consumes remainder one
        // computed width at a time.
        if (column == this.columnSizes.CachedCount) {
            int runCount = 0;
            int runSize = 0;
            while (column < this.sheetView.ColumnCount) {
                int width = this.ComputeColumnWidth(column);
                // Equal consecutive widths extend the current run, and a change of width flushes
                // it. Example: widths 20, 20, 35 append (2, 20) and leave (1, 35) open for the
                // next flush.
                if ((runCount == 0) || (runSize == width)) {
                    runSize = width;
                    runCount++;
                } else {
                    this.columnSizes.Append(runCount, runSize);
                    runSize = width;
                    runCount = 1;
                }
                // The walk stops in this column when the remaining offset fits inside it. An
                // offset equal to the full width moves on to the next column, and a zero-width
                // column stops the walk at remainder 0 only when allowBoundary is set. Example:
                // width 40 with remainder 40 goes on with remainder 0, and a following width-30
                // column then stops there.
                if ((remainder <= width) && ((allowBoundary && (remainder <= 0)) || (remainder != width)))
                {
                    break;
                }
                remainder -= width;
                column++;
            }
            // The open run, including the column where the walk stopped, is appended so that every
            // column examined stays cached.
            if (runCount > 0) {
                this.columnSizes.Append(runCount, runSize);
            }
        }
    }

    public void FindRowExtent(int position, bool allowBoundary, out int row, out int remainder) {
        // Same walk as FindColumnExtent, over row heights.
        this.rowSizes.Find(position, allowBoundary, out row, out remainder);
        if (row == this.rowSizes.CachedCount) {
            int runCount = 0;
            int runSize = 0;
            while (row < this.sheetView.RowCount) {
                int height = this.ComputeRowHeight(row);
                if ((runCount == 0) || (runSize == height))
                {
                    runSize = height;
                    runCount++;
                }
                else {
                    this.rowSizes.Append(runCount, runSize);
                    runSize = height;
                    runCount = 1;
                }
                if ((remainder <= height) && ((allowBoundary && (remainder <= 0)) || (remainder != height)))
                {
                    break;
                }
                remainder -= height;
                row++;
            }
            if (runCount > 0) {
                this.rowSizes.Append(runCount, runSize);
            }
        }
    }
    /// <summary>
    /// The range check applies even when the index is already cached. Only indexes from
    /// columnSizes.CachedCount up to column are computed.
    /// </summary>
    private void EnsureColumnsCached(int column) {
        if ((column < 0) || (column >= this.sheetView.ColumnCount)) {
            throw new IndexOutOfRangeException();
        }
        // Fills the indexes from CachedCount through column inclusive in one pass, flushing a run
        // each time the width changes and once more at the end.
        if (column >= this.columnSizes.CachedCount) {
            int runCount = 0;
            int runSize = 0;
            for (int i = this.columnSizes.CachedCount; i <= column; i++) {
                int width = this.ComputeColumnWidth(i);
                if ((runCount == 0) || (runSize == width)) {
                    runSize = width;
                    runCount++;
                }
                else {
                    this.columnSizes.Append(runCount, runSize);
                    runSize = width;
                    runCount = 1;
                }
            }
            if (runCount > 0) {
                this.columnSizes.Append(runCount, runSize);
            }
        }
    }
    private void EnsureRowsCached(int row) {
        if ((row < 0) || (row >= this.sheetView.RowCount)) {
            throw new IndexOutOfRangeException();
        }
        if (row >= this.rowSizes.CachedCount) {
            int runCount = 0;
            int runSize = 0;
            for (int i = this.rowSizes.CachedCount; i <= row; i++) {
                int height = this.ComputeRowHeight(i);
                if ((runCount == 0) || (runSize == height)) {
                    runSize = height;
                    runCount++;
                }
                else {
                    this.rowSizes.Append(runCount, runSize);
                    runSize = height;
                    runCount = 1;
                }
            }
            if (runCount > 0) {
                this.rowSizes.Append(runCount, runSize);
            }
        }
    }
    protected virtual int ComputeColumnWidth(int column) {
        // Showing formulas doubles every column width. Example: width 64 at zoom 1.25 with
        // formulas shown gives CeilingRounded(160) = 160; unzoomed, it gives 128.
        int factor = this.sheetView.Worksheet.View.DisplayFormulas ? 2 : 1;
        if (this.isZoomed) {
            return DoubleMath.CeilingRounded(this.sheetView.GetColumnWidth(column) * this.zoomFactor * factor);
        }
        return this.sheetView.GetColumnWidth(column) * factor;
    }

    protected virtual int ComputeRowHeight(int row) {
        // Zoomed heights come from the sheet's own scaled height; unzoomed heights include the
        // preview row through GetRowHeightWithPreview.
        if (this.isZoomed) {
            return this.sheetView.GetScaledRowHeight(row, this.zoomFactor);
        }
        return this.sheetView.GetRowHeightWithPreview(row);
    }
    #endregion
    #region Public Method
    /// <summary>
    /// Ensures column is cached, then searches backward from it inside the cache; strict is passed
    /// through to the SegmentList.
    /// </summary>
    public int FindVisibleColumnFrom(int column, bool strict) {
        this.EnsureColumnsCached(column);
        return this.columnSizes.FindVisibleBackward(column, strict);
    }

    public int FindVisibleRowFrom(int row, bool strict) {
        this.EnsureRowsCached(row);
        return this.rowSizes.FindVisibleBackward(row, strict);
    }

    /// <summary>
    /// The range runs from column to the last sheet column. A column equal to ColumnCount throws in
    /// EnsureColumnsCached before the empty count is checked.
    /// </summary>
    public int FindVisibleColumnAfter(int column, bool strict) {
        return FindVisibleColumnInRange(column, this.sheetView.ColumnCount - column, strict);
    }

    public int FindVisibleColumnInRange(int column, int count, bool strict) {
        // The start index is checked before the count, so a bad start throws even with a valid
        // count. The count must be positive and the range must end within the sheet.
        this.EnsureColumnsCached(column);
        int end = column + count;
        if ((count <= 0) || (end > this.sheetView.ColumnCount)) {
            throw new IndexOutOfRangeException();
        }
        // A cached hit at or beyond end means nothing is visible in the range, so the result is
        // -1. When the cached search returns -1, the scan below continues from CachedCount.
        int found = this.columnSizes.FindVisibleForward(column, strict);
        if (found != -1) {
            if (found < end) {
                return found;
            }
            return -1;
        }
        int runCount = 0;
        int runSize = 0;
        for (int i = this.columnSizes.CachedCount; i < end; i++) {
            int width = this.ComputeColumnWidth(i);
            if ((runCount == 0) || (runSize == width)) {
                runSize = width;
                runCount++;
            }
            else {
                this.columnSizes.Append(runCount, runSize);
                runSize = width;
                runCount = 1;
            }
            // Beyond the cache, any width above 0 counts as visible and ends the scan. The open
            // run is still flushed, so the scanned columns stay cached; if nothing is found before
            // end, found stays -1.
            if (width > 0) {
                found = i;
                break;
            }
        }
        if (runCount > 0) {
            this.columnSizes.Append(runCount, runSize);
        }
        return found;
    }

    /// <summary>
    /// Row version of FindVisibleColumnAfter, with the same range and checks.
    /// </summary>
    public int FindVisibleRowAfter(int row, bool strict) {
        return this.FindVisibleRowInRange(row, this.sheetView.RowCount - row, strict);
    }

    public int FindVisibleRowInRange(int row, int count, bool strict) {
        this.EnsureRowsCached(row);
        int end = row + count;
        if ((count <= 0) || (end > this.sheetView.RowCount)) {
            throw new IndexOutOfRangeException();
        }
        int found = this.rowSizes.FindVisibleForward(row, strict);
        if (found != -1) {
            if (found < end) {
                return found;
            }
            return -1;
        }
        int runCount = 0;
        int runSize = 0;
        for (int i = this.rowSizes.CachedCount; i < end; i++) {
            int height = this.ComputeRowHeight(i);
            if ((runCount == 0) || (runSize == height)) {
                runSize = height;
                runCount++;
            }
            else {
                this.rowSizes.Append(runCount, runSize);
                runSize = height;
                runCount = 1;
            }
            if (height > 0) {
                found = i;
                break;
            }
        }
        if (runCount > 0) {
            this.rowSizes.Append(runCount, runSize);
        }
        return found;
    }

    public bool HasVisibleColumnInRange(int column, int count) {
        this.EnsureColumnsCached(column);
        int end = column + count;
        if ((count <= 0) || (end > this.sheetView.ColumnCount)) {
            throw new IndexOutOfRangeException();
        }
        // Same search as FindVisibleColumnInRange with strict fixed to true, returning only
        // whether a visible column exists before end.
        int found = this.columnSizes.FindVisibleForward(column, true);
        if (found != -1) {
            return (found < end);
        }
        int runCount = 0;
        int runSize = 0;
        for (int i = this.columnSizes.CachedCount; i < end; i++) {
            int width = this.ComputeColumnWidth(i);
            if ((runCount == 0 ) || (runSize == width)) {
                runSize = width;
                runCount++;
            }
            else {
                this.columnSizes.Append(runCount, runSize);
                runSize = width;
                runCount = 1;
            }
            if (width > 0) {
                found = i;
                break;
            }
        }
        if (runCount > 0) {
            this.columnSizes.Append(runCount, runSize);
        }
        return (found != -1);
    }

    public bool HasVisibleRowInRange(int row, int count) {
        this.EnsureRowsCached(row);
        int end = row + count;
        if ((count <= 0) || (end > this.sheetView.RowCount)) {
            throw new IndexOutOfRangeException();
        }
        int found = this.rowSizes.FindVisibleForward(row, true);
        if (found != -1) {
            return (found < end);
        }
        int runCount = 0;
        int runSize = 0;
        for (int i = this.rowSizes.CachedCount; i < end; i++) {
            int height = this.ComputeRowHeight(i);
            if ((runCount == 0 ) || (runSize == height)) {
                runSize = height;
                runCount++;
            }
            else {
                this.rowSizes.Append(runCount, runSize);
                runSize = height;
                runCount = 1;
            }
            if (height > 0) {
                found = i;
                break;
            }
        }
        if (runCount > 0) {
            this.rowSizes.Append(runCount, runSize);
        }
        return (found != -1);
    }

    public void ResetRowSizes(int row, int count) {
        this.ResetRowSizesCore(row, count, true);
    }

    /// <summary>
    /// Recomputes only indexes below rowSizes.CachedCount. Rows not yet cached are computed later on demand
    /// anyway.
    /// </summary>
    private void ResetRowSizesCore(int row, int count, bool propagate) {
        // Example: CachedCount 10, row 8, count 5 recomputes only rows 8 and 9. Sizes are written
        // back with SetSizes one run at a time, and a new run starts wherever the height changes.
        int end = Math.Min(this.rowSizes.CachedCount, row + count);
        int start = row;
        int runCount = 0;
        int runSize = 0;
        for (int i = row; i < end; i++) {
            int height = this.ComputeRowHeight(i);
            if ((runCount == 0 ) || (runSize == height)) {
                runSize = height;
                runCount++;
            }
            else {
                this.rowSizes.SetSizes(start, runCount, runSize);
                start = i;
                runSize = height;
                runCount = 1;
            }
        }
        if (runCount > 0) {
            this.rowSizes.SetSizes(start, runCount, runSize);
        }
        // Children are reset through their public ResetRowSizes, which forwards again to their own
        // children.
        if (propagate) {
            foreach (var item in this.children) {
                item.ResetRowSizes(row, count);
            }
        }
    }

    /// <summary>
    /// Column version of ResetRowSizes, with the same clamp at CachedCount and the same forwarding.
    /// </summary>
    public void ResetColumnSizes(int column, int count) {
        this.ResetColumnSizesCore(column, count, true);
    }

    private void ResetColumnSizesCore(int column, int count, bool propagate) {
        int end = Math.Min(this.columnSizes.CachedCount, column + count);
        int start = column;
        int runCount = 0;
        int runSize = 0;
        for (int i = column; i < end; i++) {
            int width = this.ComputeColumnWidth(i);
            if ((runCount == 0 ) || (runSize == width)) {
                runSize = width;
                runCount++;
            }
            else {
                this.columnSizes.SetSizes(start, runCount, runSize);
                start = i;
                runSize = width;
                runCount = 1;
            }
        }
        if (runCount > 0) {
            this.columnSizes.SetSizes(start, runCount, runSize);
        }
        if (propagate) {
            foreach (var item in this.children) {
                item.ResetColumnSizes(column, count);
            }
        }
    }

    /// <summary>
    /// Recomputes the whole range from row, with no clamp at rowSizes.CachedCount, but only when row is
    /// below it.
    /// </summary>
    public void UpdateRowSizes(int row, int count) {
        if (row < this.rowSizes.CachedCount) {
            int end = row + count;
            int start = row;
            int runCount = 0;
            int runSize = 0;
            for (int i = row; i < end; i++) {
                int height = this.ComputeRowHeight(i);
                if ((runCount == 0 ) || (runSize == height)) {
                    runSize = height;
                    runCount++;
                }
                else {
                    this.rowSizes.SetSizes(start, runCount, runSize);
                    start = i;
                    runSize = height;
                    runCount = 1;
                }
            }
            if (runCount > 0) {
                this.rowSizes.SetSizes(start, runCount, runSize);
            }
        }
        // Children are updated even when this cache skipped the range, since each child checks its
        // own CachedCount.
        foreach (var item in this.children) {
            item.UpdateRowSizes(row, count);
        }
    }

    public void UpdateColumnSizes(int column, int count) {
        if (column < this.columnSizes.CachedCount) {
            int end = column + count;
            int start = column;
            int runCount = 0;
            int runSize = 0;
            for (int i = column; i < end; i++) {
                int width = this.ComputeColumnWidth(i);
                if ((runCount == 0 ) || (runSize == width)) {
                    runSize = width;
                    runCount++;
                }
                else {
                    this.columnSizes.SetSizes(start, runCount, runSize);
                    start = i;
                    runSize = width;
                    runCount = 1;
                }
            }
            if (runCount > 0) {
                this.columnSizes.SetSizes(start, runCount, runSize);
            }
        }
        foreach (var item in this.children) {
            item.UpdateColumnSizes(column, count);
        }
    }

    /// <summary>
    /// Rows inserted at row shift every size after it, so the cached sizes from row on are
    /// dropped and computed again on demand. Children are always told.
    /// </summary>
    public void InsertRows(int row, int count) {
        if (row < this.rowSizes.CachedCount) {
            this.rowSizes.RemoveRange(row, this.rowSizes.CachedCount - row);
        }
        foreach (var item in this.children) {
            item.InsertRows(row, count);
        }
    }

    /// <summary>
    /// Column version of InsertRows: every cached width from column on is dropped, and count is
    /// only passed on to the children.
    /// </summary>
    public void InsertColumns(int column, int count) {
        if (column < this.columnSizes.CachedCount) {
            this.columnSizes.RemoveRange(column, this.columnSizes.CachedCount - column);
        }
        foreach (var item in this.children) {
            item.InsertColumns(column, count);
        }
    }

    /// <summary>
    /// Only the removed indexes that lie inside the cache are dropped. Example: CachedCount 10, row
    /// 8, count 5 removes two entries.
    /// </summary>
    public void RemoveRowSizes(int row, int count) {
        if (row < this.rowSizes.CachedCount) {
            int end = Math.Min(this.rowSizes.CachedCount, row + count);
            this.rowSizes.RemoveRange(row, end - row);
        }
        foreach (var item in this.children) {
            item.RemoveRowSizes(row, count);
        }
    }

    public void RemoveColumnSizes(int column, int count) {
        if (column < this.columnSizes.CachedCount) {
            int end = Math.Min(this.columnSizes.CachedCount, column + count);
            this.columnSizes.RemoveRange(column, end - column);
        }
        foreach (var group in this.children) {
            group.RemoveColumnSizes(column, count);
        }
    }

    public void MoveRows(int from, int to, int count) {
        // Overlapping source and target blocks throw. Example: from 2, to 4, count 3 overlaps,
        // because 4 lies inside rows 2 to 4.
        if (((from <= to) && (to < (from + count))) || ((to <= from) && (from < (to + count)))) {
            throw new IndexOutOfRangeException();
        }
        if (((from < 0) || (count <= 0)) || (to < 0))
        {
            throw new IndexOutOfRangeException();
        }
        int cached = this.rowSizes.CachedCount;
        int lower = Math.Min(from, to);
        int upper = Math.Max(from, to);
        // Both blocks are recomputed in place, clamped to the cache, without forwarding, because
        // the loop below calls MoveRows on each child and each child does its own recompute.
        // Example: CachedCount 10, from 8, to 2, count 3 recomputes rows 2 to 4 and rows 8 and 9.
        if (lower < cached) {
            this.ResetRowSizesCore(lower, Math.Min(cached - lower, count), false);
            if (upper < cached) {
                this.ResetRowSizesCore(upper, Math.Min(cached - upper, count), false);
            }
        }
        foreach (var item in this.children) {
            item.MoveRows(from, to, count);
        }
    }

    /// <summary>
    /// Column version of MoveRows, with the same overlap and range checks.
    /// </summary>
    public void MoveColumns(int from, int to, int count) {
        if ((from <= to) && (to < (from + count)) || ((to <= from) && (from < (to + count)))) {
            throw new IndexOutOfRangeException();
        }
        if (((from < 0) || (count <= 0)) || (to < 0))
        {
            throw new IndexOutOfRangeException();
        }
        int cached = this.columnSizes.CachedCount;
        int lower = Math.Min(from, to);
        int upper = Math.Max(from, to);
        if (lower < cached) {
            this.ResetColumnSizesCore(lower, Math.Min(cached - lower, count), false);
            if (upper < cached) {
                this.ResetColumnSizesCore(upper, Math.Min(cached - upper, count), false);
            }
        }
        foreach (var item in this.children) {
            item.MoveColumns(from, to, count);
        }
    }

    /// <summary>
    /// Leaves this cache's sizes alone and only forwards to the children; subclasses can override
    /// it to add their own work.
    /// </summary>
    public virtual void Invalidate() {
        foreach (var item in this.children) {
            item.Invalidate();
        }
    }

    /// <summary>
    /// Clears both axes here and, through InvalidateCachesFor, in every descendant; the loop then
    /// visits each child again.
    /// </summary>
    public void InvalidateCaches() {
        this.InvalidateCachesFor(true, true);
        foreach (var item in this.children) {
            item.InvalidateCaches();
        }
    }

    /// <summary>
    /// Clears the chosen axes so they are recomputed from index 0 on next use, and repeats this on
    /// every descendant.
    /// </summary>
    public void InvalidateCachesFor(bool rows, bool columns) {
        if (rows) {
            this.rowSizes.Clear();
        }
        if (columns) {
            this.columnSizes.Clear();
        }
        foreach (var item in this.children) {
            item.InvalidateCachesFor(rows, columns);
        }
    }
    #endregion
}
