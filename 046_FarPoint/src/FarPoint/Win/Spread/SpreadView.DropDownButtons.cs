/*
 * Draws the small buttons shown next to the active cell: a combo-style arrow for list data
 * validation with an in-cell drop-down, a combo-style arrow for a cell in a table's total row, and
 * a 24-pixel overlay icon tied to a rich value taken from the worksheet. Each painter takes the
 * row and column segment lists of the pane being drawn and builds a pane range from them. It skips
 * cells outside that range and works out the cell's rectangle. It then places the button beside
 * the cell's outer edge, or inside the cell when the cell sits at the right end of its pane. The
 * computed bounds are kept in HoverButton, ActiveButton and ActiveEditorOverlay, which outlive the
 * paint call. PaintCachedButton only recomputes through GetDropDownButtonInfo while
 * ActiveEditorOverlay is null, and it draws only when IsDropDownAvailable allows it.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread
{
#pragma warning disable 108, 114
    public partial class SpreadView
    {
        /// <summary>
        /// Paints the list-validation arrow for the active cell. HoverButton is assigned before the
        /// final height test, so it is updated even when nothing is drawn. An earlier HoverButton
        /// value also decides whether a partial pane repaint still draws the arrow.
        /// </summary>
        private void PaintDataValidationButton(System.Drawing.Graphics graphics, bool isPaneRendering, int rowPane, int columnPane, bool reserved, SheetView sheet, global::RowSegmentList rows, global::ColumnSegmentList columns, global::CellLayout layout, float scale, System.Drawing.Rectangle clipBounds)
        {
            if (ShouldPaintValidation(sheet))
            {
                // The row becomes a model index only when HasHorizontalGridLines is set, and the
                // column only when HasColumnMapping is set. Otherwise the view index is used
                // unchanged for the validation lookup.
                int activeRow = sheet.ActiveRowIndex;
                int activeColumn = sheet.ActiveColumnIndex;
                int modelRow = sheet.HasHorizontalGridLines ? sheet.GetModelRowFromViewRow(activeRow) : activeRow;
                int modelColumn = sheet.HasColumnMapping ? sheet.GetModelColumnFromViewColumn(activeColumn) : activeColumn;
                if (sheet.StyleModel is GroupStyleModel)
                {
                    GroupStyleModel groupModel = sheet.StyleModel as GroupStyleModel;
                    // When a group style model is targeted and mapped, the row goes through its
                    // mapper. A result of -1 or -2 means there is no model row, so nothing is
                    // painted.
                    if (groupModel.IsTargetted() && modelRow > -1 && groupModel.IsMapped())
                    {
                        modelRow = ((IMapperSupport)groupModel).Mapper.GetIndex(modelRow);
                        if (modelRow == -1 || modelRow == -2)
                        {
                            return;
                        }
                    }
                }
                // The query covers the single active cell. Only the first returned condition is
                // examined below.
                var conditions = sheet.Validations.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
                if (conditions.Length == 0)
                    return;
                var validation = conditions[0].Container as GrapeCity.Spreadsheet.BuiltInDataValidation;
                // The arrow is painted only for list-type validation with the in-cell drop-down
                // enabled.
                if (validation != null && validation.Type == GrapeCity.Spreadsheet.DataValidationType.List && validation.InCellDropdown)
                {
                    var activeCell = new GrapeCity.Spreadsheet.Reference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    if (rows.Count > 0 && columns.Count > 0)
                    {
                        // The pane range runs from the first to the last segment. Columns use
                        // Index and rows use Origin. For example, columns 3..9 and row origins
                        // 10..40 give the range (10,3)-(40,9).
                        int firstColumn = columns != null && columns.Count > 0 ? columns[0].Index : 0;
                        int lastColumn = columns != null && columns.Count > 0 ? columns[columns.Count - 1].Index : 0;
                        int firstRow = rows != null && rows.Count > 0 ? rows[0].Origin : 0;
                        int lastRow = rows != null && rows.Count > 0 ? rows[rows.Count - 1].Origin : 0;
                        var paneRange = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
                        // An active cell outside this pane's range draws nothing here, so each
                        // pane paints only its own cell.
                        if (paneRange.Contains(activeCell.Row, activeCell.Column))
                        {
                            global::GridLayout2 viewportLayout = GetViewportLayout(true);
                            System.Drawing.Rectangle cellRect = Rectangle.Empty;
                            if (isPaneRendering)
                            {
                                // For pane rendering the cell rectangle comes from
                                // GetReferenceRectangle. The other branch builds it from the
                                // layout span or the segments.
                                cellRect = GetReferenceRectangle(rowPane, columnPane, activeCell);
                                if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                                {
                                    // The clip is grown by 2 so a cell corner lying on the clip
                                    // edge still passes. In right-to-left layout the bottom-left
                                    // corner is tested, because the button sits on that side. If
                                    // the corner is outside, drawing still goes ahead when the
                                    // last HoverButton overlaps the clip, so a repaint of just the
                                    // button area redraws it. The deflate then restores the clip
                                    // for SetClip below.
                                    clipBounds.Inflate(2, 2);
                                    if (!clipBounds.Contains(cellRect.Left, cellRect.Bottom))
                                    {
                                        if (HoverButton.Area2.IsEmpty || !HoverButton.Area2.IntersectsWith(clipBounds))
                                            return;
                                    }
                                    clipBounds.Inflate(-2, -2);
                                }
                                else
                                {
                                    // This is the left-to-right form of the test above, using the
                                    // bottom-right corner of the cell.
                                    clipBounds.Inflate(2, 2);
                                    if (!clipBounds.Contains(cellRect.Right, cellRect.Bottom))
                                    {
                                        if (HoverButton.Area2.IsEmpty || !HoverButton.Area2.IntersectsWith(clipBounds))
                                            return;
                                    }
                                    clipBounds.Inflate(-2, -2);
                                }
                            }
                            else
                            {
                                // Merged cells take their position and extent from the span
                                // information. Ordinary cells take them from the row band and
                                // column segment; the band's Count serves as the height.
                                global::CellSpanInfo span = layout.GetSpan(activeRow, activeColumn);
                                int x, y, width, height;
                                if (span != null)
                                {
                                    x = span.ViewColumn;
                                    y = span.ViewRow;
                                    width = span.ViewColumnCount;
                                    height = span.ViewRowCount;
                                }
                                else
                                {
                                    global::BandRange rowBand = rows.GetSegment(activeRow);
                                    global::ColumnSegment columnSegment = columns.GetSegment(activeColumn);
                                    x = columnSegment.Start;
                                    y = rowBand.Start;
                                    width = columnSegment.Width;
                                    height = rowBand.Count;
                                }
                                cellRect = new System.Drawing.Rectangle(x, y, width, height);
                            }
                            int columnPaneCount = GetActiveSheetColumnPaneCount();
                            // Cells one unit wide or tall, or smaller, get no button.
                            if (cellRect.Width > 1 && cellRect.Height > 1)
                            {
                                // The width is 17 at scale 1. At scale 1.5 it is (int)25.5 = 25.
                                // The height is capped at the cell height minus 2: a 20-high cell
                                // gives min(18,17) = 17, and a 12-high cell gives 10.
                                int buttonWidth = (int)(17f * scale);
                                int buttonHeight = System.Math.Min(cellRect.Height - 2, buttonWidth);
                                // The button is flagged locked only when the cell is locked and
                                // the sheet is protected.
                                bool locked = sheet.IsCellLocked(activeRow, activeColumn) && sheet.Protect;
                                bool pinnedColumnAvailable = IsPinnedColumnAvailable();
                                // When the active column is the last one in its pane, the button
                                // is placed inside the cell's edge, because outside the cell it
                                // would cross the pane boundary. That covers the last column of
                                // the leading frozen pane, the last non-trailing column in the
                                // last scrolling pane, and the sheet's last column in the trailing
                                // pane. In all other cases it sits just outside the cell. The Y
                                // position is bottom-aligned 2 above the cell bottom: with Y=100,
                                // height 20 and button height 17, the top is 101.
                                if ((columnPane == -1 && activeColumn == columns.FindSegment(lastColumn).Index) || (columnPane == columnPaneCount - 1 && activeColumn == sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1) || (columnPane == columnPaneCount && activeColumn == sheet.ColumnCount - 1))
                                {
                                    if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                                        HoverButton = new SpreadView.BoundsInfo(new System.Drawing.Rectangle(cellRect.X, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked);
                                    else
                                        HoverButton = new SpreadView.BoundsInfo(new System.Drawing.Rectangle(cellRect.X + cellRect.Width - buttonWidth, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked);
                                }
                                else if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                                    HoverButton = new SpreadView.BoundsInfo(new System.Drawing.Rectangle(cellRect.X - buttonWidth, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked);
                                else
                                    HoverButton = new SpreadView.BoundsInfo(new System.Drawing.Rectangle(cellRect.X + cellRect.Width, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked);
                                // A height of 2 or less, from cells 4 high or smaller, is not
                                // drawn.
                                if (HoverButton.Area2.Height > 2)
                                {
                                    GraphicsState state = null;
                                    // During pane rendering the clip is replaced by the pane clip
                                    // and restored afterwards, so the arrow cannot spill into
                                    // neighbouring panes.
                                    if (isPaneRendering)
                                    {
                                        state = graphics.Save();
                                        graphics.SetClip(clipBounds, CombineMode.Replace);
                                    }
                                    // The themed combo renderer is used when visual styles are
                                    // available; otherwise the classic ControlPaint button is
                                    // drawn.
                                    if (ComboBoxRenderer.IsSupported)
                                        ComboBoxRenderer.DrawDropDownButton(graphics, HoverButton.Area2, System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
                                    else
                                        ControlPaint.DrawComboButton(graphics, HoverButton.Area2, System.Windows.Forms.ButtonState.Normal);
                                    if (isPaneRendering)
                                        graphics.Restore(state);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns false while this sheet equals lastSheetView, while the mouse drags or a modeless
        /// form is showing. Otherwise it requires all of the following: no editing or resizing, a
        /// valid active cell, no windowless object, bit value 8 set in the calculation engine's
        /// features, no selected drawing objects, an unprotected sheet, formulas not displayed, a
        /// data model without IGroupSupport, no other sheet view being edited, and no visible
        /// drop-down.
        /// </summary>
        private bool IsDropDownAvailable(SheetView sheet)
        {
            if (sheet != lastSheetView && !spreadControl.IsMouseDragging && !IsDragging && !IsModelessFormShowing)
            {
                return !SkipFooterInvalidation && !IsResizing && !EditMode && sheet.ActiveRowIndex >= 0 && sheet.ActiveColumnIndex >= 0 && spreadControl.ActiveWindowlessObject == null && ((int)((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.CalculationEngine.CalcFeatures & 8) != 0 && !sheet.Worksheet.Drawing.ContainsSelectedDrawingObjects && !sheet.Protect && !sheet.Worksheet.View.DisplayFormulas && !(sheet.DataModel is IGroupSupport) && ((EditingSheetViewIndex == -1 || CurrentWorkingSheetView == sheet) && (DropDown == null || !(DropDown.Visible)));
            }
            return false;
        }
        /// <summary>
        /// Maps a row to a frozen region: -1 for leading frozen, 1 for trailing frozen, 0 for
        /// scrollable. With FrozenRowCount 2, RowCount 100 and 3 trailing rows, rows 0-1 give -1,
        /// rows 97-99 give 1, and the rest give 0. GetDropDownButtonInfo passes these values as
        /// pane indices.
        /// </summary>
        internal int GetFrozenRowRegion(SheetView sheet, int row)
        {
            if (row < sheet.FrozenRowCount)
                return -1;
            if (row >= (sheet.RowCount - sheet.FrozenTrailingRowCount))
                return 1;
            return 0;
        }
        /// <summary>
        /// This is the column counterpart of GetFrozenRowRegion, using the frozen leading and
        /// trailing column counts.
        /// </summary>
        internal int GetFrozenColumnRegion(SheetView sheet, int column)
        {
            if (column < sheet.FrozenColumnCount)
                return -1;
            if (column >= (sheet.ColumnCount - sheet.FrozenTrailingColumnCount))
                return 1;
            return 0;
        }
        /// <summary>
        /// Works out where the rich-value overlay button goes for the given pane. It returns null
        /// when the pane has no segments or the anchor cell cannot be placed in this pane. It
        /// returns ButtonHitInfo.Empty when the worksheet has no rich value; Empty is non-null, so
        /// callers that cache non-null results keep it. Otherwise it returns a 24x24 rectangle with
        /// the anchor cell, and the table and field index when a table is involved.
        /// </summary>
        internal SpreadView.ButtonHitInfo GetDropDownButtonInfo(SheetView sheet, int rowPane, int columnPane, global::RowSegmentList rows, global::ColumnSegmentList columns, global::CellLayout layout, float scale)
        {
            if (rows != null && rows.Count > 0 && columns != null && columns.Count > 0)
            {
                var worksheet = sheet.Worksheet;
                var richValue = worksheet.GetRichValue(out var table, out var fieldIndex);
                if (richValue != null)
                {
                    GrapeCity.Spreadsheet.Reference tableRange = GrapeCity.Spreadsheet.Reference.Empty;
                    int buttonX = -1;
                    int buttonY = -1;
                    int row;
                    int column;
                    if (table == null)
                    {
                        // Without a table, the button is anchored to the active cell.
                        row = sheet.ActiveRowIndex;
                        column = sheet.ActiveColumnIndex;
                    }
                    else
                    {
                        // With a table, the anchor is the table's top-right cell. When the
                        // anchor's axis-visibility bit is set, the row moves forward with
                        // NextDifferenceVisibleRow and the column moves back with
                        // PreviousDifferenceVisibleColumn.
                        var layoutManager = worksheet.LayoutManager;
                        tableRange = table.Location;
                        row = tableRange.Row;
                        if (layoutManager.GetRowAxisVisibility().Get(row))
                            row = layoutManager.NextDifferenceVisibleRow(row);
                        column = tableRange.Column2;
                        if (layoutManager.GetColumnAxisVisibility().Get(column))
                            column = layoutManager.PreviousDifferenceVisibleColumn(column);
                        var view = worksheet.View;
                        // With frozen panes, the anchor may lie in a different pane from the one
                        // passed in. The pane index and segment list are switched to the anchor's
                        // region so the later lookups find it.
                        if (view.FreezePanes)
                        {
                            int rowRegion = GetFrozenRowRegion(sheet, row);
                            if (rowPane != rowRegion)
                            {
                                rowPane = rowRegion;
                                rows = GetRowPane(rowRegion, true);
                            }
                            int columnRegion = GetFrozenColumnRegion(sheet, column);
                            if (columnPane != columnRegion)
                            {
                                columnPane = columnRegion;
                                columns = GetColumnPane(columnRegion, true);
                            }
                            // If the anchor column is in the scrollable pane but scrolled off to
                            // the left, the last column of the leading frozen pane is used
                            // instead, as long as it is still within the table. Example: a table
                            // spans columns 1..8 and 3 columns are frozen; with scrolling starting
                            // at column 10, the anchor becomes column 2 in pane -1.
                            if (columnPane == 0)
                            {
                                if (columns == null || columns.Count == 0 || columns[0].Index > column)
                                {
                                    columns = GetColumnPane(-1, true);
                                    if (columns != null && columns.Count > 0 && (column = columns[columns.Count - 1].Index) >= tableRange.Column)
                                        columnPane = -1;
                                    else
                                        return null;
                                }
                            }
                        }
                    }
                    // This range uses the raw segment bounds. firstRow and firstColumn are then
                    // replaced by the first visible ones, which are used only for the table
                    // clamping below.
                    int firstColumn = columns != null && columns.Count > 0 ? columns[0].Index : 0;
                    int lastColumn = columns != null && columns.Count > 0 ? columns[columns.Count - 1].Index : 0;
                    int firstRow = rows != null && rows.Count > 0 ? rows[0].Origin : 0;
                    int lastRow = rows != null && rows.Count > 0 ? rows[rows.Count - 1].Origin : 0;
                    var paneRange = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
                    firstRow = FindVisibleRow(firstRow, false);
                    firstColumn = GetVisibleColumn(firstColumn, false, false);
                    // An anchor outside the pane is still accepted when its merged span, or the
                    // table's range, overlaps the pane.
                    if (!paneRange.Contains(row, column))
                    {
                        var spanCell = sheet.GetSpanCell(row, column);
                        if ((spanCell == null || !paneRange.IsIntersected(spanCell.Row, spanCell.Column, spanCell.Row2, spanCell.Column2)) && (table == null || !paneRange.IsIntersected(tableRange.Row, tableRange.Column, tableRange.Row2, tableRange.Column2)))
                            return null;
                    }
                    if (table != null)
                    {
                        tableRange = table.Location;
                        // Nothing is shown when the pane starts below the table's last row or ends
                        // left of its first column. Otherwise the anchor is pulled into the pane:
                        // the row is raised to the first visible row and the column is lowered to
                        // the pane's last column.
                        if (firstRow > table.Range.Row2 || lastColumn < table.Range.Column)
                            return null;
                        if (row < firstRow)
                            row = firstRow;
                        if (column > lastColumn)
                            column = lastColumn;
                    }
                    global::GridLayout2 viewportLayout = GetViewportLayout(true);
                    System.Drawing.Rectangle cellRect = Rectangle.Empty;
                    // Without a layout, or without a span at the anchor, the row band and column
                    // segment must both exist; a missing one returns null.
                    global::CellSpanInfo span = layout != null ? layout.GetSpan(row, column) : null;
                    int x, y, width, height;
                    if (span != null)
                    {
                        x = span.ViewColumn;
                        y = span.ViewRow;
                        width = span.ViewColumnCount;
                        height = span.ViewRowCount;
                    }
                    else
                    {
                        global::BandRange rowBand = rows.GetSegment(row);
                        if (rowBand == null)
                            return null;
                        global::ColumnSegment columnSegment = columns.GetSegment(column);
                        if (columnSegment == null)
                            return null;
                        x = columnSegment.Start;
                        y = rowBand.Start;
                        width = columnSegment.Width;
                        height = rowBand.Count;
                    }
                    cellRect = new System.Drawing.Rectangle(x, y, width, height);
                    int columnPaneCount = GetActiveSheetColumnPaneCount();
                    // Pane left edge, width and top come from the viewport layout. They bound the
                    // button below.
                    int paneLeft = viewportLayout.GetColumnStart(columnPane);
                    int paneWidth = viewportLayout.GetColumnSize(columnPane);
                    int paneTop = viewportLayout.GetRowStart(rowPane);
                    if (cellRect.Width > 1 && cellRect.Height > 1)
                    {
                        // For the leading frozen pane, the allowed width covers both that pane and
                        // scrollable pane 0. For the last scrolling pane with trailing frozen
                        // columns, it extends to the right end of the trailing pane.
                        if (columnPane == -1 && sheet.FrozenColumnCount > 0)
                        {
                            paneLeft = viewportLayout.GetColumnStart(-1);
                            paneWidth = viewportLayout.GetColumnSize(0) + viewportLayout.GetColumnSize(-1);
                        }
                        else if (columnPane == columnPaneCount - 1 && sheet.FrozenTrailingColumnCount > 0)
                            paneWidth = viewportLayout.GetColumnStart(columnPane + 1) + viewportLayout.GetColumnSize(columnPane + 1) - paneLeft;
                        // In left-to-right layout the button starts 1 to the right of the cell and
                        // 26 above its top, with the top floored at 0. Example: X=200, W=64, Y=50
                        // gives (265, 24). In right-to-left layout it starts 27 left of the cell
                        // and 26 above it, with no floor here.
                        const int offsetX = 26;
                        const int offsetY = 26;
                        int lastSpanColumn = span == null ? column : column + span.RowCount - 1;
                        if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                        {
                            buttonX = cellRect.X - offsetX - 1;
                            buttonY = cellRect.Y - offsetY;
                        }
                        else
                        {
                            buttonX = cellRect.X + cellRect.Width + 1;
                            buttonY = Math.Max(0, cellRect.Y - offsetY);
                        }
                    }
                    // Both coordinates stay -1 when the cell is too small; control then falls
                    // through to return null.
                    if (buttonX != -1 && buttonY != -1)
                    {
                        // The top is clamped to the pane top, and the right edge to the pane's
                        // right side. The left clamp is applied last, so it wins when the pane is
                        // narrower than 24. Example: paneLeft 0, width 300 and buttonX 290 give
                        // 276.
                        if (buttonY < paneTop)
                            buttonY = paneTop;
                        if (buttonX + 24 > paneLeft + paneWidth)
                            buttonX = paneLeft + paneWidth - 24;
                        if (buttonX < paneLeft)
                            buttonX = paneLeft;
                        // The button size is fixed at 24 and does not depend on scale.
                        System.Drawing.Rectangle buttonBounds = new System.Drawing.Rectangle(buttonX, buttonY, 24, 24);
                        SpreadView.ButtonHitInfo info = new SpreadView.ButtonHitInfo(buttonBounds, row, column, richValue);
                        if (table != null)
                        {
                            info.Table = table;
                            info.FieldIndex = fieldIndex;
                        }
                        return info;
                    }
                }
                else
                    return SpreadView.ButtonHitInfo.Empty;
            }
            return null;
        }
        /// <summary>
        /// Paints the overlay icon from GetDropDownButtonInfo. Any non-null result, including
        /// Empty, is stored in ActiveEditorOverlay and reused on later paints instead of being
        /// recomputed. Drawing happens only when the info reports fields.
        /// </summary>
        private void PaintCachedButton(System.Drawing.Graphics graphics, bool isPaneRendering, SheetView sheet, int rowPane, int columnPane, global::RowSegmentList rows, global::ColumnSegmentList columns, global::CellLayout layout, float scale, System.Drawing.Rectangle clipBounds)
        {
            if (!IsDropDownAvailable(sheet))
                return;
            SpreadView.ButtonHitInfo info = ActiveEditorOverlay;
            if (info == null)
            {
                info = GetDropDownButtonInfo(sheet, rowPane, columnPane, rows, columns, layout, scale);
                if (info != null)
                    ActiveEditorOverlay = info;
            }
            if (info != null && info.HasFields)
            {
                System.Drawing.Rectangle buttonBounds = info.Bounds2;
                if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    // The clip is grown by 2 so a button touching the edge still paints. If there
                    // is no overlap, nothing is drawn for this pane.
                    clipBounds.Inflate(2, 2);
                    if (!clipBounds.IntersectsWith(buttonBounds))
                        return;
                    clipBounds.Inflate(-2, -2);
                }
                else
                {
                    clipBounds.Inflate(2, 2);
                    if (!clipBounds.IntersectsWith(buttonBounds))
                        return;
                    clipBounds.Inflate(-2, -2);
                }
                // The clip is replaced by the button bounds alone. Save and Restore also undo the
                // translation that DrawEnhancedSortIcon applies. mouseToolTipShown selects the
                // highlighted look.
                GraphicsState state = graphics.Save();
                graphics.SetClip(buttonBounds, CombineMode.Replace);
                DrawEnhancedSortIcon(graphics, buttonBounds, mouseToolTipShown);
                graphics.Restore(state);
            }
        }
        /// <summary>
        /// Two panes are adjacent when their row panes are equal or neighbours, and the same holds
        /// for their column panes. Neighbours sit across the leading frozen boundary (-1 and 0) or
        /// the trailing one (count-1 and count). With rowPaneCount 1, panes 0 and 1 are neighbours
        /// but -1 and 1 are not.
        /// </summary>
        private bool IsAdjacentCell(int rowPane, int columnPane, int otherRowPane, int otherColumnPane, int rowPaneCount, int columnPaneCount)
        {
            return (rowPane == otherRowPane || (otherRowPane == 0 && rowPane == -1) || (otherRowPane == -1 && rowPane == 0) || (otherRowPane == rowPaneCount - 1 && rowPane == rowPaneCount) || (otherRowPane == rowPaneCount && rowPane == rowPaneCount - 1)) && (columnPane == otherColumnPane || (otherColumnPane == 0 && columnPane == -1) || (otherColumnPane == -1 && columnPane == 0) || (otherColumnPane == columnPaneCount - 1 && columnPane == columnPaneCount) || (otherColumnPane == columnPaneCount && columnPane == columnPaneCount - 1));
        }
        /// <summary>
        /// Draws the icon at fixed pixel offsets laid out for a 24-pixel box, after translating the
        /// origin to the box's corner. The translation is not reset here; the caller's graphics
        /// state restore removes it.
        /// </summary>
        private void DrawEnhancedSortIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool highlighted)
        {
            int width = bounds.Width;
            int height = bounds.Height;
            int left = bounds.X;
            int top = bounds.Y;
            graphics.TranslateTransform(left, top);
            System.Drawing.Brush background = highlighted ? new SolidBrush(Color.FromArgb(211, 240, 224)) : Brushes.White;
            graphics.FillRectangle(background, new Rectangle(0, 0, width, height));
            // Draws a bordered 12x15 grid with a gray header band and three row lines. A
            // background-coloured patch then clears the top-left corner, and a green plus sign is
            // drawn on it.
            graphics.FillRectangle(Brushes.Gray, new Rectangle(6, 4, 12, 4));
            System.Drawing.Pen pen = Pens.Black;
            graphics.DrawLine(pen, 6, 7, 18, 7);
            graphics.DrawLine(pen, 6, 11, 18, 11);
            graphics.DrawLine(pen, 6, 15, 18, 15);
            graphics.DrawRectangle(pen, new Rectangle(6, 4, 12, 15));
            graphics.FillRectangle(background, new Rectangle(6, 4, 3, 8));
            graphics.FillRectangle(background, new Rectangle(3, 6, 9, 3));
            pen = Pens.Green;
            graphics.DrawLine(pen, 7, 4, 7, 10);
            graphics.DrawLine(pen, 4, 7, 10, 7);
            // Highlighted mode creates its own brush and pen, which are disposed at the end.
            // Otherwise shared stock brushes and pens are used, and those must not be disposed.
            System.Drawing.Pen borderPen = highlighted ? new System.Drawing.Pen(Color.FromArgb(134, 191, 160)) : Pens.DarkGray;
            graphics.DrawRectangle(borderPen, new Rectangle(0, 0, width - 1, height - 1));
            if (highlighted)
            {
                background.Dispose();
                borderPen.Dispose();
            }
        }
        /// <summary>
        /// Paints the combo arrow for the active cell when it lies in a table's total row. It
        /// returns at once unless this view belongs to the active workbook, the sheet has tables
        /// and no windowless object is active.
        /// </summary>
        private void PaintTableDropDownButton(System.Drawing.Graphics graphics)
        {
            SheetView sheet = GetSheetView();
            if (this != GetActiveWorkbook() || sheet == null || sheet.TableViewManager == null || sheet.TableViewManager.Count == 0 || Owner.ActiveWindowlessObject != null)
            {
                return;
            }
            // ActiveButton is reset before the remaining checks, so every later early return
            // leaves it empty.
            ActiveButton = new SpreadView.BoundsInfo();
            if (sheet.OperationModeInternal == OperationMode.ReadOnly)
                return;
            int activeRow = sheet.ActiveRowIndex;
            int activeColumn = sheet.ActiveColumnIndex;
            ITableRange table = sheet.GetTable(activeRow, activeColumn);
            if (table == null || activeRow < 0 || activeColumn < 0 || table.TotalRowIndex != activeRow)
                return;
            int columnPane = GetActiveColumnPaneIndex();
            int rowPane = GetActiveRowPaneIndex();
            // The pane indices are passed by reference; the adjusted values select the segment
            // lists and layout below.
            TrimFrozenTrailingCells(sheet, ref rowPane, ref columnPane);
            var activeCell = new GrapeCity.Spreadsheet.Reference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            var rows = GetRowPane(rowPane, true);
            var columns = GetColumnPane(columnPane, true);
            if (rows.Count > 0 && columns.Count > 0)
            {
                int firstColumn = columns != null && columns.Count > 0 ? columns[0].Index : 0;
                int lastColumn = columns != null && columns.Count > 0 ? columns[columns.Count - 1].Index : 0;
                int firstRow = rows != null && rows.Count > 0 ? rows[0].Origin : 0;
                int lastRow = rows != null && rows.Count > 0 ? rows[rows.Count - 1].Origin : 0;
                var paneRange = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
                if (paneRange.Contains(activeCell.Row, activeCell.Column))
                {
                    // Both the width and the height cap are scaled by ScaleDimensionX.
                    int buttonWidth = (int)(17f * ScaleDimensionX);
                    global::GridLayout2 viewportLayout = GetViewportLayout(true);
                    // The pane bounds serve both for the corner visibility test and as the clip
                    // when drawing. Unlike the validation arrow, a corner outside the pane simply
                    // returns.
                    System.Drawing.Rectangle paneBounds = new Rectangle(viewportLayout.GetColumnStart(columnPane), viewportLayout.GetRowStart(rowPane), viewportLayout.GetColumnSize(columnPane), viewportLayout.GetRowSize(rowPane));
                    System.Drawing.Rectangle cellRect = GetReferenceRectangle(rowPane, columnPane, activeCell);
                    if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    {
                        paneBounds.Inflate(2, 2);
                        if (!paneBounds.Contains(cellRect.Left, cellRect.Bottom))
                            return;
                        paneBounds.Inflate(-2, -2);
                    }
                    else
                    {
                        paneBounds.Inflate(2, 2);
                        if (!paneBounds.Contains(cellRect.Right, cellRect.Bottom))
                            return;
                        paneBounds.Inflate(-2, -2);
                    }
                    int columnPaneCount = GetActiveSheetColumnPaneCount();
                    if (cellRect.Width > 1 && cellRect.Height > 1)
                    {
                        int buttonHeight = Math.Min(cellRect.Height - 2, (int)(17f * ScaleDimensionX));
                        // The button is flagged locked only when the cell is locked and the sheet
                        // is protected.
                        bool locked = sheet.IsCellLocked(activeRow, activeColumn);
                        bool pinnedColumnAvailable = IsPinnedColumnAvailable();
                        // The placement rules match the validation arrow: the button goes inside
                        // the cell edge at the right end of a pane, and just outside the cell
                        // otherwise.
                        if ((columnPane == -1 && activeColumn == columns.FindSegment(lastColumn).Index) || (columnPane == columnPaneCount - 1 && activeColumn == sheet.ColumnCount - sheet.FrozenTrailingColumnCount - 1) || (columnPane == columnPaneCount && activeColumn == sheet.ColumnCount - 1))
                        {
                            // In edit mode, the inside-the-cell placement draws nothing and
                            // ActiveButton stays empty.
                            if (EditMode)
                                return;
                            if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                                ActiveButton = new SpreadView.BoundsInfo(new Rectangle(cellRect.X, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked && sheet.Protect);
                            else
                                ActiveButton = new SpreadView.BoundsInfo(new Rectangle(cellRect.X + cellRect.Width - buttonWidth, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked && sheet.Protect);
                        }
                        else if (spreadControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                            ActiveButton = new SpreadView.BoundsInfo(new Rectangle(cellRect.X - buttonWidth, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked && sheet.Protect);
                        else
                            ActiveButton = new SpreadView.BoundsInfo(new Rectangle(cellRect.X + cellRect.Width, cellRect.Y + cellRect.Height - buttonHeight - 2, buttonWidth, buttonHeight), locked && sheet.Protect);
                        // The clip is limited to the pane, so a button placed past the cell edge
                        // is cut at the pane boundary. Buttons 2 or less in height are not drawn.
                        GraphicsState state = graphics.Save();
                        graphics.SetClip(paneBounds, CombineMode.Replace);
                        if (ActiveButton.Area2.Height > 2)
                        {
                            if (ComboBoxRenderer.IsSupported)
                                ComboBoxRenderer.DrawDropDownButton(graphics, ActiveButton.Area2, System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
                            else
                                ControlPaint.DrawComboButton(graphics, ActiveButton.Area2, System.Windows.Forms.ButtonState.Normal);
                        }
                        graphics.Restore(state);
                    }
                }
            }
        }
    }
#pragma warning restore 108, 114
}
