/*
 * A zoomed axis cache that seeds its sizes from the sheet's shared cache and then scales them by
 * its own zoom factor. When excludePinned is set and the root workbook has pinned rows or columns,
 * pinned indexes get size 0 and the seeded runs on that axis are dropped, so they are computed
 * again. ApplyZoomToAxes rescales the seeded runs in place. ComputeColumnWidth and
 * ComputeRowHeight produce scaled sizes for indexes that are filled in later.
 */
using System;
using FarPoint.Win.Spread;

internal class LinearRangeAxis : LinearRangeAxisCache {
    private bool excludePinned;
    /// <summary>
    /// Builds on the sheet's CachedLinearRangeAxisManager through the copy constructor, so the
    /// starting row and column runs come from that cache. The zoom settings are assigned afterwards
    /// because that constructor does not set them.
    /// </summary>
    public LinearRangeAxis(SheetView sheet, float zoomFactor, bool excludePinned = false) : base(sheet.CachedLinearRangeAxisManager) {
        this.isZoomed = true;
        this.zoomFactor = zoomFactor;
        this.excludePinned = excludePinned;
    }
    internal void ApplyZoomToAxes() {
        // Pinned indexes must report 0, which the seeded runs do not reflect, so an axis with
        // pinned entries is cleared and rebuilt through the overrides below.
        if (this.excludePinned) {
            var ralraNo = this.sheetView.RalraNo;
            if (ralraNo != null) {
                SpreadView view;
                if ((view = ralraNo.GetRootWorkbook()) != null) {
                    if (view.IsPinnedColumnAvailable()) this.columnSizes.Clear();
                    if (view.IsPinnedRowAvailable()) this.rowSizes.Clear();
                }
            }
        }

        int startRow = 0, start = 0, previewSize = 0;

        // A factor of exactly 1 leaves the runs untouched. Each run's third value is its
        // cumulative end offset, so start accumulates the rescaled total and is written back as
        // the new end.
        if (this.zoomFactor != 1) {
            for (int i = 0; i < this.rowSizes.Runs.Count; i++) {
                SizeSegment item = this.rowSizes.Runs[i];
                // Integer division. With a previous EndOffset of 100, EndOffset of 160 and Count of 3, the
                // result is 20. At zoom 1.5 that becomes 30, and start grows by 90.
                int segmentSize = (item.EndOffset - startRow) / item.Count;
                // With a visible preview row, the data part and the preview part are rounded up
                // separately. Example: segment 26, preview height 13, zoom 1.5 gives 20 + 20 = 40,
                // whereas scaling 26 as a whole would give 39.
                if ((segmentSize > 0) && this.sheetView.PreviewRowInfo.Visible) {
                    int dataHeight = segmentSize - this.sheetView.PreviewRowInfo.Height;
                    previewSize = (int)Math.Ceiling((double)(this.zoomFactor * dataHeight)) + (int)Math.Ceiling((double)(this.sheetView.PreviewRowInfo.Height * this.zoomFactor));
                }
                else {
                    previewSize = (int)Math.Ceiling((double)(this.zoomFactor * segmentSize));
                }
                start += previewSize * item.Count;
                startRow = item.EndOffset;
                this.rowSizes.Runs[i] = new SizeSegment(item.StartIndex, item.Count, start);
            }
            startRow = 0;
            start = 0;
            previewSize = 0;
            for (int i = 0; i < this.columnSizes.Runs.Count; i++) {
                SizeSegment item = this.columnSizes.Runs[i];
                // Columns have no preview part: the per-column size comes from integer division
                // first, and is then scaled and rounded up.
                previewSize = (int)Math.Ceiling((double)(((item.EndOffset - startRow) / item.Count) * this.zoomFactor));
                start += previewSize * item.Count;
                startRow = item.EndOffset;
                this.columnSizes.Runs[i] = new SizeSegment(item.StartIndex, item.Count, start);
            }
        }
    }
    protected override int ComputeColumnWidth(int column) {
        if (this.excludePinned) {
            RalraNo ralraNo = this.sheetView.RalraNo;
            if (ralraNo != null) {
                SpreadView view;
                if ((view = ralraNo.GetRootWorkbook()) != null && view.IsPinnedColumnAvailable()) {
                    int[] columnsInPinnedPane = this.sheetView.GetPinnedIndexesAfterFrozen(false);
                    // Array.BinarySearch gives a non-negative result only on a hit, and it needs
                    // the pinned index array sorted ascending. A hit hides the column from this
                    // axis with width 0.
                    if (Array.BinarySearch(columnsInPinnedPane, column) >= 0) {
                        return 0;
                    }
                }
            }
        }
        LinearRangeAxisCache cache = this.sheetView.CachedLinearRangeAxisManager;

        // The width comes from the shared cache when there is one, and from the base computation
        // otherwise. Either value is multiplied by ZoomFactor and rounded up with
        // DoubleMath.CeilingRounded.
        int columnWidth = (cache == null) ? base.ComputeColumnWidth(column) : cache.GetZoomedColumnSize(column);
        return DoubleMath.CeilingRounded(columnWidth * ZoomFactor);
    }
    protected override int ComputeRowHeight(int row) {
        if (this.excludePinned) {
            RalraNo ralraNo = this.sheetView.RalraNo;
            if (ralraNo != null) {
                SpreadView view;
                if ((view = ralraNo.GetRootWorkbook()) != null && view.IsPinnedRowAvailable()) {
                    int[] rowsInPinnedPane = this.sheetView.GetPinnedIndexesAfterFrozen(true);
                    if (Array.BinarySearch(rowsInPinnedPane, row) >= 0) {
                        return 0;
                    }
                }
            }
        }
        LinearRangeAxisCache cache = this.sheetView.CachedLinearRangeAxisManager;

        // Without a shared cache, the base height is returned as is, with no extra scaling here.
        if (cache == null) {
            return base.ComputeRowHeight(row);
        }
        if (this.zoomFactor != 1.0f) {
            // When the preview is shown, the data and preview parts are scaled and rounded up
            // separately, as in ApplyZoomToAxes.
            if ((this.sheetView.PreviewRowData != null) && this.sheetView.PreviewRowData.Visible) {
                int height = cache.GetZoomedRowSize(row);
                // A zero-height row skips the split and stays 0, since subtracting the preview
                // height would make it negative.
                if (height > 0) {
                    int dataHeight = height - this.sheetView.PreviewRowInfo.Height;
                    return DoubleMath.CeilingRounded(dataHeight * this.zoomFactor) + DoubleMath.CeilingRounded(this.sheetView.PreviewRowInfo.Height * this.zoomFactor);
                }
                return height;
            }
            return DoubleMath.CeilingRounded(cache.GetZoomedRowSize(row) * ZoomFactor);
        }
        // At zoom 1 the shared cache's size is used directly.
        return cache.GetZoomedRowSize(row);
    }
}
