/*
 * Tracks the mouse as it moves over a spread view's sheet corner, row header and column header. It
 * chooses the cursor, repaints the hovered header cells, and shows or hides text tips and
 * note-indicator tips. Each handler gets the sheet view and returns if there is none, hides a tip
 * left by another region, refreshes split boxes, and hit-tests resize and split handles before
 * resolving the hovered cell to indices and a pixel rectangle. Per-view fields carry state between
 * moves: hoverRowIndex/hoverColumnIndex for the tip's region, LastTipRow/LastTipColumn for its
 * cell, IsTipShown and IsTipLocked for note and error tips, and hoverRowHeaderRow, dragStartRow,
 * ActiveHeaderIndex and anchorRow2 for the header cell drawn as hovered. Unless a handler returns
 * early, it ends by closing an open activeCellNote and invalidating the sheet's other views.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {

        /// <summary>
        /// Handles a move over the top-left corner. The cursor is chosen in this order: the resize
        /// strip of a collapsed, sizeable top row; a row resize handle; a column resize handle;
        /// otherwise the corner cursor. A custom cornerCursor replaces any of these whenever the
        /// pointer resolves to a corner cell.
        /// </summary>
        internal void HandleCornerMouseMove(MouseEventArgs mouseArgs)
        {
            SheetView sheetView = GetSheetView();
            // Without a sheet view there is nothing to hit-test, so no cursor, tip or hover state
            // changes.
            if (sheetView == null) return;

            // HeaderRegionMarker in both hover fields means the visible tip was opened from the
            // corner. A tip owned by any other region is hidden as soon as the pointer enters
            // here.
            if (this.hoverRowIndex != HeaderRegionMarker || this.hoverColumnIndex != HeaderRegionMarker)
            {
                if (toolTip.Visible) HideTextTip();
            }
            this.UpdateSplitBoxes(false);
            BandRange rowResizeHandle = null;
            // This collapsed-row check only runs when the view has a parent control.
            if (this.Parent != null)
            {
                // Walks rows from the top until the first visible row with nonzero height. Hidden
                // rows, and zero-height rows that cannot be resized, are skipped. The first
                // visible zero-height sizeable row ends the loop either way. Example: row 0
                // hidden, row 1 zero-height and not sizeable, row 2 zero-height and sizeable: row
                // 2 runs one hit test, then the loop stops.
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (!sheetView.GetRowVisible(i)) continue;
                    if (sheetView.GetRowHeight(i) == 0 && !sheetView.GetRowSizeable(i)) continue;
                    if (sheetView.GetRowHeight(i) != 0) break;

                    // The hit test always uses pane index 0, whatever i is. On a hit, the split
                    // cursor is shown and the rest of the handler, including tips and note
                    // close-out, is skipped.
                    rowResizeHandle = this.HitTestRowResize(0, mouseArgs.Y);
                    if (rowResizeHandle == null)
                        break;
                    else
                    {
                        this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
                        return;
                    }

                }
            }
            // When a row handle and a column handle are both hit, the row handle wins because it
            // is tested first.
            rowResizeHandle = FindRowResizeHandle(mouseArgs.Y);
            ColumnSegment columnResizeHandle = FindColumnResizeHandle(mouseArgs.X);
            if (rowResizeHandle != null)
            {
                this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
            }
            else if (columnResizeHandle != null)
            {
                this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
            }
            else
            {
                this.spreadControl.Cursor = this.cornerCursor != null ? this.cornerCursor : Cursors.Arrow;
            }

            // The corner is invalidated on every move that reaches here, even when the cursor did
            // not change.
            this.InvalidateCorner();

            // Both panes must be found for cell-level handling. Otherwise only the note close-out
            // at the end runs.
            BandRange row = FindRowPane(mouseArgs.Y);
            ColumnSegment column = FindColumnPane(mouseArgs.X);
            CellSpanInfo span = GetCornerCell(mouseArgs.X, mouseArgs.Y);
            if (row != null && column != null)
            {
                // In all three handlers these locals are used as follows: top and left are the
                // header cell's row and column index; width and height are its pixel x and y;
                // right and bottom are its pixel width and height. The rectangles built from them
                // below bear this out.
                int top;
                int left;
                int width;
                int height;
                int right;
                int bottom;
                // A span with Mode 0 supplies both the indices and the pixel bounds. Otherwise the
                // row pane's Origin and the column pane's Index are the indices, and Start, Width
                // and Count form the rectangle.
                if (span != null && span.Mode == 0)
                {
                    top = span.Level;
                    left = span.Depth;
                    width = span.ViewColumn;
                    height = span.ViewRow;
                    right = span.ViewColumnCount;
                    bottom = span.ViewRowCount;
                }
                else
                {
                    top = row.Origin;
                    left = column.Index;
                    width = column.Start;
                    height = row.Start;
                    right = column.Width;
                    bottom = row.Count;
                }
                // With AllowTableCorner off, the corner is treated as a single cell at (0,0)
                // covering the viewport's left and top edges. Every point in it then shares one
                // note and one tip target.
                GridLayout2 margins = GetViewportLayout(true);
                if (!sheetView.AllowTableCorner)
                {
                    top = left = 0;
                    width = margins.LeftEdge;
                    height = margins.TopEdge;
                    right = margins.ContentWidth;
                    bottom = margins.ContentHeight;
                }
                if (sheetView.AllowTableCorner)
                {
                    // Moving to a different corner cell than the one that opened the tip hides it.
                    // When AllowTableCorner is off, top and left are always 0, so this check is
                    // skipped.
                    if (this.LastTipRow != top || this.LastTipColumn != left)
                    {
                        if (toolTip.Visible) HideTextTip();
                    }
                }
                // The note indicator path needs indicators turned on, non-empty note text and a
                // NoteStyle other than 0 on the cell.
                string note = sheetView.SheetCornerDataModel.GetNote(top, left);
                if (CellNoteIndicatorVisible && note != null && note.Length != 0 && sheetView.SheetCorner.Cells[top, left].NoteStyle != 0)
                {
                    Cell cell = sheetView.SheetCorner.Cells[top, left];
                    Size noteIndicatorSize = Size.Empty;
                    NoteIndicatorPosition noteIndicatorPosition = NoteIndicatorPosition.TopRight;

                    if (cell != null)
                    {

                        // Settings from the composite style, resolved with the alternating slot
                        // top % AltRowCount, take precedence over the cell's own settings.
                        // AltRowCount must be nonzero or the modulo throws. The size then grows by
                        // one pixel each way.
                        StyleInfo brasatec = sheetView.SheetCornerStyleModel.GetCompositeInfo(top, left, top % sheetView.SheetCornerStyleModel.AltRowCount, null);
                        if (brasatec != null)
                        {
                            noteIndicatorSize = brasatec.NoteIndicatorSize;
                            noteIndicatorPosition = brasatec.NoteIndicatorPosition;
                        }
                        else
                        {
                            noteIndicatorSize = cell.NoteIndicatorSize;
                            noteIndicatorPosition = cell.NoteIndicatorPosition;
                        }
                        noteIndicatorSize.Width++;
                        noteIndicatorSize.Height++;
                    }
                    // The indicator is clamped to the cell size and then scaled by ScaleDimensionX
                    // on both axes. Example: a 6x6 size becomes 7x7, stays 7x7 in a 40x20 cell,
                    // and at scale 1.25 is 8.75 before CeilingRounded. A null cell leaves
                    // Size.Empty, so the hit box has zero size.
                    int nw = Math.Min(noteIndicatorSize.Width, right);
                    int nh = Math.Min(noteIndicatorSize.Height, bottom);
                    nw = DoubleMath.CeilingRounded(nw * ScaleDimensionX);
                    nh = DoubleMath.CeilingRounded(nh * ScaleDimensionX);
                    // With no real corner span, a one-cell span at (0,0) is built from the
                    // viewport rectangle for GetNoteIndicatorPoints.
                    CellSpanInfo cellBounds = span;
                    if (!sheetView.AllowTableCorner)
                    {
                        cellBounds = new CellSpanInfo(0, 0, 1, 1, width, height, right, bottom);
                    }
                    int[] xyAdjustment = GetNoteIndicatorPoints(row, column, cellBounds, noteIndicatorPosition, nw, nh);
                    // Left-to-right layout puts the indicator at the cell's right edge. Example:
                    // cell x 100, width 40 and nw 7 give x 133, before the adjustment is added.
                    // Right-to-left layout starts it at the cell's left x instead.
                    Rectangle noteIndicatorBounds = new Rectangle(width + right - nw + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                    if (!IsLeftToRight())
                    {
                        noteIndicatorBounds = new Rectangle(width + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                    }
                    // A hit requests the note tip only while no tip is visible, so repeated moves
                    // over the indicator do not request it again.
                    if (IsNoteIndicatorHit(noteIndicatorBounds, noteIndicatorPosition, new Point(mouseArgs.X, mouseArgs.Y)))
                    {
                        if (!toolTip.Visible)
                        {
                            // RequestTextTip lets handlers change or cancel the note text. The tip
                            // is shown only if ShowTip is still true and TipText is non-empty.
                            TextTipFetchEventArgs e = new TextTipFetchEventArgs(this, note, top, left, false, F9KeyCode, true, true, false, false, true);
                            this.spreadControl.RequestTextTip(e);
                            if (e.ShowTip && e.TipText != null && e.TipText.Length > 0)
                            {
                                // Recording the corner marker and this cell lets later moves
                                // detect leaving the region or the cell, and hide the tip.
                                this.hoverRowIndex = HeaderRegionMarker;
                                this.hoverColumnIndex = HeaderRegionMarker;
                                this.LastTipRow = top;
                                this.LastTipColumn = left;
                                // The tip sits right of the cell, offset by
                                // RowSelectorImageDisabled, and 10 pixels below its top. In
                                // right-to-left layout it sits left of the cell by its own
                                // TipWidth. The point is then converted to screen coordinates.
                                Point p = new Point(width + right + RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                if (!IsLeftToRight())
                                {
                                    p = new Point(width - e.TipWidth - RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                }
                                p = this.spreadControl.PointToScreen(p);
                                ShowTextTip(p, true, e.TipText, false, e.TipWidth, true, true);
                                this.IsTipShown = true;
                            }
                        }
                    }
                    else
                    {
                        // Leaving the indicator hides only a tip opened by this path, as tracked
                        // by IsTipShown, and clears that flag.
                        if (IsTipShown && toolTip.Visible) HideTextTip();
                        this.IsTipShown = false;
                    }
                }
                // The general text tip is considered only when no note tip is up. Fixed and
                // Floating policies target any hovered cell. Other policies that are not Off
                // target only the cell whose indices match the sheet's active cell. Otherwise a
                // visible tip is hidden.
                if (!this.IsTipShown && this.TextTipPolicy != FarPoint.Win.Spread.TextTipPolicy.Off)
                {
                    // left and right are reset to the column pane's index and pixel width, even
                    // when a span supplied them.
                    left = column.Index;
                    right = column.Width;
                    if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating)
                    {
                        this.SetTipTarget(HeaderRegionMarker, HeaderRegionMarker, top, left, mouseArgs.X, mouseArgs.Y, width, height, right, bottom);
                    }
                    else if (top == sheetView.ActiveRowIndex && left == sheetView.ActiveColumnIndex)
                    {
                        this.SetTipTarget(HeaderRegionMarker, HeaderRegionMarker, top, left, mouseArgs.X, mouseArgs.Y, width, height, right, bottom);
                    }
                    else if (toolTip.Visible) HideTextTip();
                }
                // A custom cornerCursor overrides whichever resize or corner cursor was chosen
                // above.
                if (this.cornerCursor != null)
                {
                    this.spreadControl.Cursor = this.cornerCursor;
                }
            }
            // An open active cell note is hidden and dropped. The spread controls of the sheet's
            // views at indices 0 through Count-2 are then invalidated, so the note is repainted
            // away there too.
            if (this.activeCellNote != null)
            {
                activeCellNote.Visible = false;
                activeCellNote = null;
                if (sheetView != null && sheetView.SpreadViews.Count > 1)
                {
                    for (int spreadViewIndex = 0; spreadViewIndex < sheetView.SpreadViews.Count - 1; spreadViewIndex++)
                    {
                        ((SpreadView)sheetView.SpreadViews[spreadViewIndex]).spreadControl.Invalidate();
                    }
                }
            }
        }
        /// <summary>
        /// Handles a move over the row header of the pane given by eventArgsType. The cursor is
        /// chosen in this order: this pane's row resize strip; pane -1's strip when the pointer is
        /// in pane 0; split handles; the hovered header cell. Anything else counts as outside the
        /// header cells.
        /// </summary>
        internal void HandleRowHeaderMouseMove(int eventArgsType, MouseEventArgs MouseEventArgs)
        {

            SheetView sheetView = GetSheetView();
            if (sheetView == null) return;

            // cache properties to avoid function calls or other overhead while in mouse events
            bool protect = (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // isProtected only gates the resize and split cursors below. It is true when the
            // Protect legacy behavior is set, design behavior is enabled, or IsSheetUnlockedFor
            // returns true for FormatRows. When it is false, those branches keep the current
            // cursor but still hide tips.
            bool isProtected = protect || this.spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatRows);

            // A tip owned by another region or row pane is hidden, unless IsTipLocked holds an
            // error-icon tip.
            if (this.hoverRowIndex != eventArgsType || this.hoverColumnIndex != HeaderRegionMarker)
            {
                if (!this.IsTipLocked && toolTip.Visible) HideTextTip();
            }
            this.UpdateSplitBoxes(false);
            BandRange row = FindRowPaneSegment(eventArgsType, MouseEventArgs.Y);
            ColumnSegment column = FindColumnPane(MouseEventArgs.X);
            BandRange row1 = HitTestRowResize(eventArgsType, MouseEventArgs.Y);
            // Pane 0 also tests pane -1's resize strip, and panes -1 and 0 test the split handles.
            // In other panes these stay null, so their branches never run.
            BandRange row2 = eventArgsType == 0 ? HitTestRowResize(-1, MouseEventArgs.Y) : null;
            BandRange splitRow = eventArgsType == -1 || eventArgsType == 0 ? FindRowResizeHandle(MouseEventArgs.Y) : null;
            BandRange splitRowAt = eventArgsType == -1 || eventArgsType == 0 ? this.FindRowResizeHandleAt(MouseEventArgs.Y) : null;
            CellSpanInfo span = GetRowSpanRange(eventArgsType, MouseEventArgs.X, MouseEventArgs.Y);
            // This branch handles the resize strip of this pane's rows and is ignored while
            // columnIndicatorActive is set. With the Enhanced ResizeZeroIndicator, a strip whose
            // row has Count 0 gets the zero-size row cursor.
            if (row1 != null && !columnIndicatorActive)
            {
                if (isProtected)
                {
                    if (row1.Count == 0 && ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.rowOutResizeCursor != null ? this.rowOutResizeCursor : SpreadResources.CursorLoader.RowResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
                    }
                }
                // An error tip is dropped on a resize strip unless it is locked.
                if (toolTip.Visible && ShowRowErrors && !IsTipLocked)
                {
                    this.HideTextTip();
                }
                // Outside a resize drag, the strip's row becomes the hovered header row. The old
                // and new rows are repainted only when they differ, so staying on one row repaints
                // nothing.
                if (!this.IsResizing)
                {
                    if (this.hoverRowHeaderRow != -1 && row1.Origin != this.hoverRowHeaderRow)
                    {
                        InvalidateRowHeaderCells(this.hoverRowHeaderRow, -1, 1, -1);
                    }
                    if (row1.Origin != this.hoverRowHeaderRow)
                    {
                        this.InvalidateRowHeaderCells(row1.Origin, -1, 1, -1);
                    }
                    this.hoverRowHeaderRow = row1.Origin;
                }
            }
            else if (row2 != null)
            {
                // Pane -1's strip, seen from pane 0, uses the same cursor rules. The hovered row
                // is left unchanged and any visible tip is hidden.
                if (isProtected)
                {
                    if (row2.Count == 0 && ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.rowOutResizeCursor != null ? this.rowOutResizeCursor : SpreadResources.CursorLoader.RowResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
                    }
                }
                if (toolTip.Visible) HideTextTip();
            }
            else if (splitRow != null)
            {
                // Split handle hits show the horizontal split cursor when allowed and hide any
                // visible tip.
                if (isProtected) this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
                if (toolTip.Visible) HideTextTip();
            }
            else if (splitRowAt != null)
            {
                if (isProtected) this.spreadControl.Cursor = this.horizontalSplitCursor != null ? this.horizontalSplitCursor : Cursors.HSplit;
                if (toolTip.Visible) HideTextTip();
            }
            else if (row != null && column != null)
            {
                int top;
                int left;
                int width;
                int height;
                int right;
                int bottom;
                // The span-or-pane resolution is the same as in the corner handler.
                if (span != null && span.Mode == 0)
                {
                    top = span.Level;
                    left = span.Depth;
                    width = span.ViewColumn;
                    height = span.ViewRow;
                    right = span.ViewColumnCount;
                    bottom = span.ViewRowCount;
                }
                else
                {
                    top = row.Origin;
                    left = column.Index;
                    width = column.Start;
                    height = row.Start;
                    right = column.Width;
                    bottom = row.Count;
                }
                // The previous hovered row is repainted when the row changes. The new row is
                // repainted when the row changes or, under IgnoreSpan selection, when the header
                // column changes. dragStartRow stores the header column for that comparison.
                if (this.hoverRowHeaderRow != -1 && top != this.hoverRowHeaderRow)
                {
                    InvalidateRowHeaderCells(this.hoverRowHeaderRow, -1, 1, -1);
                }
                if (top != this.hoverRowHeaderRow || (CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan && left != this.dragStartRow))
                {
                    this.InvalidateRowHeaderCells(top, -1, 1, -1);
                }
                this.hoverRowHeaderRow = top;
                this.dragStartRow = left;

                int viewRow = top;

                // The row header's own text for this view row (column -1) is used as the error tip
                // text.
                string note = this.GetViewCellText(sheetView, viewRow, -1);

                ColumnSegmentList columnPanes = GetColumnPanes();
                // cellBounds starts as the header cell's pixel rectangle and may be replaced below
                // by the error icon's rectangle.
                Rectangle cellBounds = new Rectangle(width, height, right, bottom);
                // The icon measurement receives a new Appearance that has only the row's
                // CellPadding set.
                Appearance appearance = new Appearance();
                appearance.CellPadding = sheetView.Rows[viewRow].CellPadding;
                // Styles are read by model row because view and model row order can differ. top %
                // AltRowCount picks the alternating slot and needs AltRowCount above 0.
                int modelRow = sheetView.GetModelRowFromViewRow(top);
                StyleInfo brasatec = sheetView.RowHeaderStyleModel.GetCompositeInfo(modelRow, left, top % sheetView.RowHeaderStyleModel.AltRowCount, null);

                // The error-icon tip applies only when showRowErrors is on and the header column
                // index equals the column pane count minus one.
                if (showRowErrors && left == columnPanes.Count - 1)
                {
                    // Cell types implementing IErrorIconSupport measure their own icon with a
                    // temporary Graphics, disposed straight after. Otherwise a fixed box near the
                    // right edge is used. Example at scale 1, cell (0,20) sized 40x20: x = 40 - 17
                    // = 23, y = 20 + 10 - 5 = 25, size 12x11. The int casts truncate scaled
                    // values.
                    IErrorIconSupport icon = brasatec.CellType as IErrorIconSupport;
                    if (icon != null)
                    {
                        using (var g = this.spreadControl.CreateGraphics())
                        {
                            cellBounds = icon.GetErrorIconBound(g, appearance, cellBounds, ScaleDimensionX);
                        }
                    }
                    else
                    {
                        cellBounds = new Rectangle(cellBounds.Left + cellBounds.Width - (int)(17 * this.ScaleDimensionX), cellBounds.Top + cellBounds.Height / 2 - (int)(5 * this.ScaleDimensionX), (int)(12 * this.ScaleDimensionX), (int)(11 * this.ScaleDimensionX));
                    }
                    bool over = cellBounds.Contains(MouseEventArgs.Location);
                    // Any tooltip background image is disposed and cleared on each pass through
                    // here.
                    if (toolTip.BackgroundImage != null)
                    {
                        toolTip.BackgroundImage.Dispose();
                        toolTip.BackgroundImage = null;
                    }
                    // With non-empty row text, leaving the icon hides and unlocks a locked tip.
                    // Entering it while unlocked requests a tip, shows it at the icon's
                    // right-middle point, and locks it, so it stays up while the pointer remains
                    // on the icon.
                    if (!string.IsNullOrEmpty(note))
                    {
                        if (IsTipLocked && !over)
                        {
                            this.HideTextTip();
                            IsTipLocked = false;
                        }
                        if (!IsTipLocked)
                        {
                            if (over)
                            {
                                TextTipFetchEventArgs e = new TextTipFetchEventArgs(this, note, viewRow, left, false, F9KeyCode, true, true, false, false, true);
                                this.spreadControl.RequestTextTip(e);
                                if (e.ShowTip && e.TipText != null && e.TipText.Length > 0)
                                {
                                    this.hoverRowIndex = eventArgsType;
                                    this.hoverColumnIndex = HeaderRegionMarker;
                                    toolTip.Text = e.TipText;
                                    Point p = new Point(cellBounds.Right, cellBounds.Top + cellBounds.Height / 2);
                                    p = this.spreadControl.PointToScreen(p);
                                    // The fourth argument compares e.TipWidth with F9KeyCode, the
                                    // same value given to the event arguments' constructor.
                                    this.ShowTextTip(p, true, e.TipText, (e.TipWidth == F9KeyCode), e.TipWidth, e.WrapText, true);
                                    this.IsTipLocked = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With empty row text, a locked tip is hidden and unlocked only when the
                        // root workbook view has a current text tip. Since the note is empty here,
                        // this happens whether or not the pointer is over the icon.
                        SpreadView rootSpreadView = GetRootWorkbook();
                        if (IsTipLocked && rootSpreadView != null && rootSpreadView.CurrentTextTip != null)
                        {
                            if ((string.IsNullOrEmpty(note)) || !over)
                            {
                                this.HideTextTip();
                                IsTipLocked = false;
                            }
                        }
                    }
                }
                else
                {
                    // Outside the error column, a locked tip is hidden but IsTipLocked keeps its
                    // value.
                    if (IsTipLocked) this.HideTextTip();
                }


                // Header notes are read by model row and header column. Moving to another cell
                // than the last tip's hides a visible tip only when row errors are shown and no
                // tip is locked.
                string rNotes = sheetView.RowHeaderDataModel.GetNote(modelRow, left);
                if (this.LastTipRow != viewRow || this.LastTipColumn != left)
                {
                    if (showRowErrors && !IsTipLocked)
                    {
                        if (toolTip.Visible) HideTextTip();
                    }
                }

                // The note indicator logic matches the corner handler. It reuses the style
                // resolved above, and the span passed to GetNoteIndicatorPoints may be null.
                if (CellNoteIndicatorVisible && rNotes != null && rNotes.Length != 0 && sheetView.RowHeader.Cells[viewRow, left].NoteStyle != 0)
                {
                    Cell cell = sheetView.RowHeader.Cells[viewRow, left];
                    Size noteIndicatorSize = Size.Empty;
                    NoteIndicatorPosition noteIndicatorPosition = NoteIndicatorPosition.TopRight;

                    if (cell != null)
                    {
                        if (brasatec != null)
                        {
                            noteIndicatorSize = brasatec.NoteIndicatorSize;
                            noteIndicatorPosition = brasatec.NoteIndicatorPosition;
                        }
                        else
                        {
                            noteIndicatorSize = cell.NoteIndicatorSize;
                            noteIndicatorPosition = cell.NoteIndicatorPosition;
                        }
                        noteIndicatorSize.Width++;
                        noteIndicatorSize.Height++;
                    }
                    int nw = Math.Min(noteIndicatorSize.Width, right);
                    int nh = Math.Min(noteIndicatorSize.Height, bottom);
                    nw = DoubleMath.CeilingRounded(nw * this.ScaleDimensionX);
                    nh = DoubleMath.CeilingRounded(nh * this.ScaleDimensionX);
                    int[] xyAdjustment = GetNoteIndicatorPoints(row, column, span, noteIndicatorPosition, nw, nh);
                    Rectangle noteIndicatorBounds = new Rectangle(right + width - nw + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                    if (!IsLeftToRight())
                    {
                        noteIndicatorBounds = new Rectangle(width + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                    }
                    if (IsNoteIndicatorHit(noteIndicatorBounds, noteIndicatorPosition, new Point(MouseEventArgs.X, MouseEventArgs.Y)))
                    {
                        if (!toolTip.Visible)
                        {
                            TextTipFetchEventArgs e = new TextTipFetchEventArgs(this, rNotes, viewRow, left, false, F9KeyCode, true, true, false, false, true);
                            this.spreadControl.RequestTextTip(e);
                            if (e.ShowTip && e.TipText != null && e.TipText.Length > 0)
                            {
                                this.hoverRowIndex = eventArgsType;
                                this.hoverColumnIndex = HeaderRegionMarker;
                                Point p = new Point(right + width + RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                if (!IsLeftToRight())
                                {
                                    p = new Point(width - e.TipWidth - RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                }
                                this.LastTipRow = viewRow;
                                this.LastTipColumn = left;
                                p = this.spreadControl.PointToScreen(p);
                                ShowTextTip(p, true, e.TipText, false, e.TipWidth, true, true);
                                this.IsTipShown = true;
                            }
                        }
                    }
                    else
                    {
                        // Leaving the indicator hides a note tip this path opened, or a locked
                        // error tip when row errors are shown, and clears IsTipShown.
                        if (IsTipShown && toolTip.Visible || showRowErrors && IsTipLocked)
                        {
                            HideTextTip();
                        }
                        this.IsTipShown = false;
                    }
                }

                // The tip policy rule is the same as in the corner, but targets this row pane and
                // the view row.
                if (!this.IsTipShown && this.TextTipPolicy != FarPoint.Win.Spread.TextTipPolicy.Off)
                {
                    left = column.Index;
                    right = column.Width;
                    if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating)
                    {
                        SetTipTarget(eventArgsType, HeaderRegionMarker, viewRow, left, MouseEventArgs.X, MouseEventArgs.Y, width, height, right, bottom);
                    }
                    else if (viewRow == sheetView.ActiveRowIndex && left == sheetView.ActiveColumnIndex)
                    {
                        SetTipTarget(eventArgsType, HeaderRegionMarker, viewRow, left, MouseEventArgs.X, MouseEventArgs.Y, width, height, right, bottom);
                    }
                    else if (toolTip.Visible) HideTextTip();
                }

                // A row header button under the pointer gets the arrow cursor. Elsewhere in the
                // cell, GetCursor supplies the row header cursor.
                if (HitTestRowHeaderButton(MouseEventArgs.X, MouseEventArgs.Y, span, row, column, sheetView.RowHeaderVerticalGridLine, sheetView.RowHeaderHorizontalGridLine))
                {
                    this.spreadControl.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.spreadControl.Cursor = GetCursor(CursorType.RowHeader);
                }
            }
            else
            {
                // No header cell was hit. VisibleRegion chooses between the default cell cursor
                // and the row header cursor, and the hovered row is repainted and reset to -1, the
                // value the checks above treat as no hover.
                if (VisibleRegion.IsVisible(MouseEventArgs.Location))
                {
                    this.spreadControl.Cursor = this.DefaultCellCursor != null ? this.DefaultCellCursor : Cursors.Default;
                } else
                {
                    this.spreadControl.Cursor = this.rowHeaderCursor != null ? this.rowHeaderCursor : Cursors.Arrow;
                }

                this.InvalidateRowHeaderCells(this.hoverRowHeaderRow, -1, 1, -1);
                this.hoverRowHeaderRow = -1;
                this.dragStartRow = -1;
            }

            // As in the corner handler, an open active cell note is hidden and dropped.
            if (this.activeCellNote != null)
            {
                activeCellNote.Visible = false;
                activeCellNote = null;

                // Notes may require an invalidation from the sibling spreads
                if (sheetView.SpreadViews.Count > 1)
                {
                    for (int spreadViewIndex = 0; spreadViewIndex < sheetView.SpreadViews.Count - 1; spreadViewIndex++)
                    {
                        ((SpreadView)sheetView.SpreadViews[spreadViewIndex]).spreadControl.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a move over the column header of pane eventArgsType. Drag-fill hover is checked
        /// first and may end the handler. Then come column resize strips, pane -1's strip seen from
        /// pane 0, split handles, hot areas that show a hand cursor, and finally the hovered header
        /// cell.
        /// </summary>
        internal void HandleColumnHeaderMouseMove(int eventArgsType, MouseEventArgs MouseEventArgs)
        {

            SheetView sheetView = GetSheetView();
            if (sheetView == null) return;

            // cache properties to avoid function calls or other overhead while in mouse events
            bool protect = (sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // isProtected works as in the row handler but checks FormatColumns, and it only gates
            // the resize and split cursors.
            bool isProtected = protect || this.spreadControl.IsDesignBehaviorEnabled || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns);

            FillRange dragFill = this.GetActiveDragFill();
            // When drag fill is armed, undo is allowed and a fill is active, UpdateDragFillHover
            // goes first. A true result ends the handler before any tip, cursor or note change.
            if (dragFillArmed && this.AllowUndoInternal && dragFill != null && this.UpdateDragFillHover(dragFill, MouseEventArgs.X, MouseEventArgs.Y))
            {
                return;
            }
            if (this.hoverRowIndex != HeaderRegionMarker || this.hoverColumnIndex != eventArgsType)
            {
                if (toolTip.Visible)
                {
                    HideTextTip();
                }
            }
            this.UpdateSplitBoxes(false);
            BandRange row = FindRowPane(MouseEventArgs.Y);
            ColumnSegment column = FindColumnPaneSegment(eventArgsType, MouseEventArgs.X);
            // previousResizeColumn and splitColumn are only computed for panes 0 and -1, as in the
            // row handler.
            ColumnSegment resizeColumn = HitTestColumnResize(eventArgsType, MouseEventArgs.X);
            ColumnSegment previousResizeColumn = eventArgsType == 0 ? HitTestColumnResize(-1, MouseEventArgs.X) : null;
            ColumnSegment splitColumn = eventArgsType == -1 || eventArgsType == 0 ? FindColumnResizeHandle(MouseEventArgs.X) : null;
            CellSpanInfo span = GetColumnSpanRangeForRow(eventArgsType, MouseEventArgs.X, MouseEventArgs.Y);
            bool flag = false;
            TableView tableView = null;
            // On a resize strip, the Enhanced zero indicator gives a distinct cursor for a column
            // of Width 0, and any tip is hidden. Unless SkipFooterInvalidation is set, the strip's
            // column becomes the hovered header; old and new are repainted only when they differ.
            if (resizeColumn != null)
            {
                if (isProtected)
                {
                    if (resizeColumn.Width == 0 && ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.EnhancedResizeCursor != null ? this.EnhancedResizeCursor : SpreadResources.CursorLoader.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
                    }
                }
                if (toolTip.Visible)
                {
                    this.HideTextTip();
                }
                if (!this.SkipFooterInvalidation)
                {
                    if (this.ActiveHeaderIndex != -1 && resizeColumn.Index != this.ActiveHeaderIndex)
                    {
                        InvalidateColumnHeaderCells(-1, this.ActiveHeaderIndex, -1, 1);
                    }
                    if (resizeColumn.Index != this.ActiveHeaderIndex)
                    {
                        InvalidateColumnHeaderCells(-1, resizeColumn.Index, -1, 1);
                    }
                    this.ActiveHeaderIndex = resizeColumn.Index;
                }
            }
            else if (previousResizeColumn != null && sheetView.GetColumnSizeable(previousResizeColumn.Index))
            {
                // Pane -1's strip is honored only if its column is sizeable. The current hovered
                // column is repainted, but ActiveHeaderIndex keeps its value.
                InvalidateColumnHeaderCells(-1, this.ActiveHeaderIndex, -1, 1);
                if (isProtected)
                {
                    if (previousResizeColumn.Width == 0 && ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced)
                    {
                        this.spreadControl.Cursor = this.EnhancedResizeCursor != null ? this.EnhancedResizeCursor : SpreadResources.CursorLoader.ColumnResizeZeroCursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
                    }
                }
                if (toolTip.Visible)
                {
                    this.HideTextTip();
                }
            }
            else if (splitColumn != null)
            {
                if (isProtected)
                {
                    this.spreadControl.Cursor = this.ResizeCursor != null ? this.ResizeCursor : Cursors.VSplit;
                }
                if (toolTip.Visible)
                {
                    this.HideTextTip();
                }
            }
            else
            {
                // A table hot area needs IsWorking to be false, the table at the active cell to
                // have its header row at the top, and its data range to cover this column. flag
                // records whether publicStateByCellKey has an entry for that header cell at the
                // table's data row.
                if (column != null && !IsWorking)
                {
                    tableView = sheetView.GetTable(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    if (IsHeaderRowAtTop(sheetView, tableView) && tableView.DataRange.IntersectColumn(column.Index))
                    {
                        flag = this.publicStateByCellKey.ContainsKey(new CellBounds(0, eventArgsType, tableView.DataRange.Row, column.Index));
                    }
                }
                // The && short-circuit reads publicStateByCellKey only after flag proved the key
                // exists. Inside the area's Area2 the hand cursor is shown and the hovered header
                // is cleared and repainted.
                if (flag && this.publicStateByCellKey[new CellBounds(0, eventArgsType, tableView.DataRange.Row, column.Index)].Area2.Contains(MouseEventArgs.Location))
                {
                    this.spreadControl.Cursor = Cursors.Hand;
                    if (ActiveHeaderIndex != -1)
                    {
                        InvalidateColumnHeaderCells(-1, ActiveHeaderIndex, -1, 1);
                        ActiveHeaderIndex = -1;
                    }
                }
                else if (column != null && !IsWorking && this.stateByCellKey.ContainsKey(new CellBounds(0, eventArgsType, -1, column.Index)) && this.stateByCellKey[new CellBounds(0, eventArgsType, -1, column.Index)].Area2.Contains(MouseEventArgs.Location))
                {
                    // This second hot area comes from stateByCellKey, keyed with row -1 for the
                    // column. ContainsKey is checked before the indexer reads it.
                    this.spreadControl.Cursor = Cursors.Hand;
                    if (ActiveHeaderIndex != -1)
                    {
                        InvalidateColumnHeaderCells(-1, ActiveHeaderIndex, -1, 1);
                        ActiveHeaderIndex = -1;
                    }
                }
                else if (row != null && column != null)
                {
                    int top;
                    int left;
                    int width;
                    int height;
                    int right;
                    int bottom;
                    if (span != null && span.Mode == 0)
                    {
                        top = span.Level;
                        left = span.Depth;
                        width = span.ViewColumn;
                        height = span.ViewRow;
                        right = span.ViewColumnCount;
                        bottom = span.ViewRowCount;
                    }
                    else
                    {
                        top = row.Origin;
                        left = column.Index;
                        width = column.Start;
                        height = row.Start;
                        right = column.Width;
                        bottom = row.Count;
                    }
                    // The previous hovered column is repainted when it differs. A Mode 0 span
                    // repaints span.RowCount header rows of this column. Otherwise the column is
                    // repainted when it changes or, under IgnoreSpan, when the header row changes;
                    // anchorRow2 keeps that row.
                    if (ActiveHeaderIndex != -1 && left != ActiveHeaderIndex)
                    {
                        InvalidateColumnHeaderCells(-1, ActiveHeaderIndex, -1, 1);
                    }
                    if (span != null && span.Mode == 0)
                    {
                        InvalidateColumnHeaderCells(-1, left, -1, span.RowCount);
                    }
                    else if (left != ActiveHeaderIndex || (CellSpanSelectionPolicy == CellSpanSelectionPolicy.IgnoreSpan && top != anchorRow2))
                    {
                        InvalidateColumnHeaderCells(-1, left, -1, 1);
                    }
                    ActiveHeaderIndex = left;
                    anchorRow2 = top;

                    // find model index value for selected view index.
                    int viewIndex = left;
                    int modelIndex = sheetView.GetModelColumnFromViewColumn(viewIndex);
                    // Notes are read by model column, while header cells and tip bookkeeping use
                    // the view column.
                    string note = sheetView.ColumnHeaderDataModel.GetNote(top, modelIndex);
                    // Moving to another cell than the last tip's hides any visible tip.
                    if (this.LastTipRow != top || this.LastTipColumn != left)
                    {
                        if (toolTip.Visible)
                        {
                            HideTextTip();
                        }
                    }
                    // The note indicator logic matches the corner handler, with the span passed to
                    // GetNoteIndicatorPoints possibly null.
                    if (CellNoteIndicatorVisible && note != null && note.Length != 0 && sheetView.ColumnHeader.Cells[top, left].NoteStyle != 0)
                    {
                        Cell cell = sheetView.ColumnHeader.Cells[top, left];
                        Size noteIndicatorSize = Size.Empty;
                        NoteIndicatorPosition noteIndicatorPosition = NoteIndicatorPosition.TopRight;
                        if (cell != null)
                        {
                            StyleInfo brasatec = sheetView.ColumnHeaderStyleModel.GetCompositeInfo(top, modelIndex, top % sheetView.ColumnHeaderStyleModel.AltRowCount, null);
                            if (brasatec != null)
                            {
                                noteIndicatorSize = brasatec.NoteIndicatorSize;
                                noteIndicatorPosition = brasatec.NoteIndicatorPosition;
                            }
                            else
                            {
                                noteIndicatorSize = cell.NoteIndicatorSize;
                                noteIndicatorPosition = cell.NoteIndicatorPosition;
                            }
                            noteIndicatorSize.Width++;
                            noteIndicatorSize.Height++;
                        }
                        int nw = Math.Min(noteIndicatorSize.Width, right);
                        int nh = Math.Min(noteIndicatorSize.Height, bottom);
                        nw = DoubleMath.CeilingRounded(nw * ScaleDimensionX);
                        nh = DoubleMath.CeilingRounded(nh * ScaleDimensionX);
                        int[] xyAdjustment = GetNoteIndicatorPoints(row, column, span, noteIndicatorPosition, nw, nh);
                        Rectangle noteIndicatorBounds = new Rectangle(width + right - nw + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                        if (!IsLeftToRight())
                        {
                            noteIndicatorBounds = new Rectangle(width + xyAdjustment[0], height + xyAdjustment[1], nw, nh);
                        }
                        if (IsNoteIndicatorHit(noteIndicatorBounds, noteIndicatorPosition, new Point(MouseEventArgs.X, MouseEventArgs.Y)))
                        {
                            if (!toolTip.Visible)
                            {
                                // The eighth and ninth arguments are false and true here, the
                                // reverse of the corner and row header calls.
                                TextTipFetchEventArgs e = new TextTipFetchEventArgs(this, note, top, left, false, F9KeyCode, true, false, true, false, true);
                                this.spreadControl.RequestTextTip(e);
                                if (e.ShowTip && e.TipText != null && e.TipText.Length > 0)
                                {
                                    this.hoverRowIndex = HeaderRegionMarker;
                                    this.hoverColumnIndex = eventArgsType;
                                    Point p = new Point(width + right + RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                    if (!IsLeftToRight())
                                    {
                                        p = new Point(width - e.TipWidth - RowSelectorImageDisabled + xyAdjustment[0], height + 10 + xyAdjustment[1]);
                                    }
                                    this.LastTipColumn = left;
                                    this.LastTipRow = top;
                                    p = this.spreadControl.PointToScreen(p);
                                    ShowTextTip(p, true, e.TipText, false, e.TipWidth, true, true);
                                    this.IsTipShown = true;
                                }
                            }
                        }
                        else
                        {
                            // Leaving the indicator hides a note tip this path opened, or any
                            // locked tip, and clears IsTipShown.
                            if (IsTipShown && toolTip.Visible || IsTipLocked)
                            {
                                HideTextTip();
                            }
                            this.IsTipShown = false;
                        }
                    }
                    if (!this.IsTipShown && this.TextTipPolicy != FarPoint.Win.Spread.TextTipPolicy.Off)
                    {
                        // When a span exists, left and right come from span.Row and
                        // span.ViewColumnCount even if its Mode is not 0. Otherwise they come from
                        // the column pane.
                        left = span != null ? span.Row : column.Index;
                        right = span != null ? span.ViewColumnCount : column.Width;
                        if (this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Fixed || this.TextTipPolicy == FarPoint.Win.Spread.TextTipPolicy.Floating)
                        {
                            this.SetTipTarget(HeaderRegionMarker, eventArgsType, top, left, MouseEventArgs.X, MouseEventArgs.Y, width, height, right, bottom);
                        }
                        else if (top == sheetView.ActiveRowIndex && left == sheetView.ActiveColumnIndex)
                        {
                            this.SetTipTarget(HeaderRegionMarker, eventArgsType, top, left, MouseEventArgs.X, MouseEventArgs.Y, width, height, right, bottom);
                        }
                        else if (toolTip.Visible)
                        {
                            HideTextTip();
                        }
                    }
                    // For a table in Normal or ReadOnly mode, with cell selection blocks and a
                    // Cell selection unit, the column header cursor is used without checking the
                    // filter and sort buttons. flag being true means tableView was found, so it is
                    // not null here.
                    if (flag && (tableView.Owner.OperationModeInternal == OperationMode.Normal || tableView.Owner.OperationModeInternal == OperationMode.ReadOnly) && ((SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells && tableView.Owner.SelectionUnitInternal == Model.SelectionUnit.Cell))
                    {
                        this.spreadControl.Cursor = GetCursor(CursorType.ColumnHeader);
                    }
                    else
                    {
                        bool flag1 = false;
                        // The filter and sort buttons count only if the column allows them and
                        // either the Protect legacy behavior is set or IsSheetUnlockedFor returns
                        // true for AutoFilter or Sort respectively.
                        bool flag2 = sheetView.GetColumnAllowFilter(left) && (protect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter));
                        bool flag3 = sheetView.GetColumnAllowAutoSort(left) && (protect || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort));
                        if (flag2 | flag3)
                        {
                            StyleInfo brasatec = sheetView.ColumnHeaderStyleModel.GetCompositeInfo(top, modelIndex, top % sheetView.ColumnHeaderStyleModel.AltRowCount, null);
                            // The button geometry applies only when the style's renderer, or else
                            // the active skin's column header renderer, is a ColumnHeaderRenderer.
                            IRenderer renderer = brasatec.Renderer ?? this.spreadControl.ActiveSkin?.ColumnHeaderRenderer;
                            if (renderer is ColumnHeaderRenderer)
                            {
                                int buttonSize = ColumnHeaderRenderer.GetFilterSortButtonSize(this.ScaleDimensionX);
                                // Each enabled button adds one buttonSize to the strip at the cell
                                // edge. Example: buttonSize 16 with both enabled gives 32, so a
                                // cell at x 100 with width 80 is hit for x from 148 to 180.
                                int filterSortWidth = 0;
                                if (flag2)
                                {
                                    filterSortWidth = filterSortWidth + buttonSize;
                                }
                                if (flag3)
                                {
                                    filterSortWidth = filterSortWidth + buttonSize;
                                }
                                // buttonY is the top of the button strip, obtained from
                                // GetRendererOffset with the cell's y, its height and the button
                                // size.
                                int buttonY = GetRendererOffset(renderer, height, bottom, buttonSize);
                                // Because && binds tighter than ||, the left-edge range is tested
                                // only in right-to-left layout, while the right-edge range is
                                // tested in either layout. Both ranges share the vertical test
                                // from buttonY to buttonY + buttonSize.
                                if ((this.IsRightToLeftLayout() && MouseEventArgs.X >= width && MouseEventArgs.X <= width + filterSortWidth || MouseEventArgs.X >= width + right - filterSortWidth && MouseEventArgs.X <= width + right) && MouseEventArgs.Y >= buttonY && MouseEventArgs.Y <= buttonY + buttonSize)
                                {
                                    this.spreadControl.Cursor = Cursors.Arrow;
                                    flag1 = true;
                                }
                            }
                        }
                        // Off the buttons, the column header cursor from GetCursor applies.
                        if (!flag1)
                        {
                            this.spreadControl.Cursor = GetCursor(CursorType.ColumnHeader);
                        }
                    }
                }
                else
                {
                    // No header cell was hit. The cursor is chosen as in the row handler, except
                    // that the fallback is the arrow, and ActiveHeaderIndex and anchorRow2 are
                    // reset to -1 after a repaint.
                    if (VisibleRegion.IsVisible(MouseEventArgs.Location))
                    {
                        this.spreadControl.Cursor = this.DefaultCellCursor != null ? this.DefaultCellCursor : Cursors.Default;
                    }
                    else
                    {
                        this.spreadControl.Cursor = Cursors.Arrow;
                    }

                    this.InvalidateColumnHeaderCells(-1, this.ActiveHeaderIndex, -1, 1);
                    this.ActiveHeaderIndex = -1;
                    this.anchorRow2 = -1;
                }
            }
            // As in the other handlers, an open active cell note is hidden and dropped.
            if (this.activeCellNote != null)
            {
                activeCellNote.Visible = false;
                activeCellNote = null;

                // Notes may require an invalidation from the sibling spreads
                if (sheetView.SpreadViews.Count > 1)
                {
                    for (int spreadViewIndex = 0; spreadViewIndex < sheetView.SpreadViews.Count - 1; spreadViewIndex++)
                    {
                        ((SpreadView)sheetView.SpreadViews[spreadViewIndex]).spreadControl.Invalidate();
                    }
                }
            }
        }

    }
}
