/*
 * Paints the overlays for one viewport pane of a sheet and works out selection bounds for that
 * pane. PaintSheet saves the graphics state and derives the pane rectangle and a widened paint
 * area from the grid-line sizes. It then draws its layers in a fixed order: selection fills,
 * focus-cell row and column bands, filter buttons, formula reference marks, focus indicators,
 * child controls, shapes, notes, and finally buttons and markers. The layers here that change the
 * clip or the transform save and restore the graphics state around themselves, and the outer state
 * is restored last. The smaller helpers filter span entries, report whether pinned rows or columns
 * are absent, and fill a range from the drag or edit-lock fields.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GrapeCity.Spreadsheet;
    using Color = System.Drawing.Color;

    /// <summary>
    /// A class to manage the viewable area of the control.
    /// </summary>
    public partial class SpreadView : ISerializable
    {
        /// <summary>
        /// Walks every layout entry and keeps those with Mode 0 or 1 whose rectangle intersects
        /// bounds. That rectangle is built from view column, view row and their counts, so bounds
        /// is in row/column index units, not pixels. A null layout yields an empty list, never
        /// null. Example: a span at column 2, row 3 covering 2×2 gives Rectangle(2,3,2,2); bounds
        /// (3,4,1,1) intersects it because column 3 and row 4 fall inside.
        /// </summary>
        private List<CellSpanInfo> GetIntersectingCells(Rectangle bounds, CellLayout layout)
        {
            List<CellSpanInfo> result = new List<CellSpanInfo>();
            if (layout != null)
            {
                // The count is read once before the loop, so entries added to the layout during
                // iteration are not visited.
                for (int count = layout.Count, index = 0; index < count; index++)
                {
                    CellSpanInfo span = layout[index];
                    if (span.Mode == 1 || span.Mode == 0)
                    {
                        if (bounds.IntersectsWith(new Rectangle(span.ViewColumn, span.ViewRow, span.ViewColumnCount, span.ViewRowCount)))
                        {
                            result.Add(span);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Paints the pane given by painter.BaseRow and painter.BaseColumn. paintDecorations gates
        /// filter buttons, focus indicators, child controls, shapes, notes, selection ranges and
        /// conditional formats. zoom is forwarded to the shapes, notes and per-cell painters. left,
        /// top, right and bottom are used only by the per-cell focus indicator loop further down.
        /// </summary>
        internal void PaintSheet(SpreadCellPainter painter, bool paintDecorations, int left, int top, int right, int bottom, float zoom)
        {
            Graphics graphics = painter.Graphics;
            SheetView sheet = GetSheetView();
            int rowPane = painter.BaseRow;
            int columnPane = painter.BaseColumn;
            int activeRow = sheet.ActiveRowIndex;
            int activeColumn = sheet.ActiveColumnIndex;
            // These three flags are captured once, but later steps call HasActiveSelectionFocus,
            // HasFocusedSelectionMode and CanPaintSelectionBlock again rather than using the
            // captured values.
            bool hasSelectionFocus = HasActiveSelectionFocus();
            bool hasFocusedSelectionMode = HasFocusedSelectionMode();
            bool canPaintSelectionBlock = CanPaintSelectionBlock();
            GridLayout2 layout = GetViewportLayout(true);
            int activeRowPane = GetActiveRowPaneIndex();
            int activeColumnPane = GetActiveColumnPaneIndex();
            int layoutRowCount = layout.RowCount;
            int layoutColumnCount = layout.ColumnCount;
            // Restored on the last line, so every clip and transform change made anywhere in this
            // method is undone for the caller.
            System.Drawing.Drawing2D.GraphicsState outerState = graphics.Save();
            int leftSize = 0;
            int topSize = 0;
            int lineSize = 0;
            int rightSize = 0;
            GridLine horizontalGridLine = sheet.HorizontalGridLine;
            GridLine verticalGridLine = sheet.VerticalGridLine;
            // The grid-line sizes feed ComputeBorderSizes, whose extras widen paintBounds so that
            // borders straddling the clip edge are included.
            GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out lineSize, out leftSize, out topSize, out rightSize);
            int extraRight = 0;
            int extraLeft = 0;
            int extraBottom = 0;
            ComputeBorderSizes(leftSize, topSize, rightSize, out extraRight, out extraLeft, out extraBottom);
            Rectangle paneRect = new Rectangle(layout.GetColumnStart(columnPane), layout.GetRowStart(rowPane), layout.GetColumnSize(columnPane), layout.GetRowSize(rowPane));
            Rectangle clipBounds = Rectangle.Truncate(graphics.ClipBounds);
            // Widens the clip on the left by extraLeft, on the right by extraRight and at the
            // bottom by extraBottom; the top edge is not moved. Example: clip (100,50,200,80) with
            // extraLeft 1, extraRight 2 and extraBottom 1 gives (99,50,203,81). This area trims
            // the notes bounds and is passed to the validation and cached-button painters.
            Rectangle paintBounds = new Rectangle(clipBounds.X - extraLeft, clipBounds.Y, clipBounds.Width + extraRight + extraLeft, clipBounds.Height + extraBottom);
            BandRange rowBand;
            ColumnSegment columnSegment;
            RowSegmentList rows = GetRowPane(rowPane, true);
            ColumnSegmentList columns = GetColumnPane(columnPane, true);
            CellLayout spans = GetSpanCache(rowPane, columnPane, true);
            int rowCount = rows.Count;
            int columnCount = columns.Count;
            bool rightToLeft = painter.RightToLeft;
            int paneX = 0, paneY = 0;
            bool hasVerticalChildRelations = HasVerticalChildRelations();
            bool hasHorizontalChildRelations = HasHorizontalChildRelations();
            // Only in this state is the whole pass restricted to the pane rectangle taken from the
            // viewport layout.
            if (IsSheetViewMissing())
            {
                graphics.IntersectClip(paneRect);
            }
            Rectangle viewport = GetViewportRectangle(rowPane, columnPane, false);

            // Selection fills and focus bands are painted only when the viewport has a positive
            // width and height.
            if (viewport.Width > 0 && viewport.Height > 0)
            {
                // Selection is painted when the Protect legacy flag is set in
                // RalraNo.LegacyBehaviors, or when IsSheetUnlockedFor passes for the given lock
                // value.
                if ((sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsSheetUnlockedFor(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)16384))
                {
                    System.Drawing.Drawing2D.GraphicsState selectionState = graphics.Save();
                    FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = sheet.SelectionModel;
                    int selectionCount = selectionModel.Count;
                    Rectangle activeCellRect = Rectangle.Empty;
                    GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = sheet.Worksheet.Layout;
                    // The active cell rectangle is computed only when both indexes are valid. If
                    // the active cell overlaps a merged cell, the whole merged area is used, so
                    // the exclusion below covers the full merge.
                    if (activeRow != -1 && activeColumn != -1)
                    {
                        FarPoint.Win.Spread.Model.CellRange activeRange = new FarPoint.Win.Spread.Model.CellRange(activeRow, activeColumn, 1, 1);
                        GrapeCity.Spreadsheet.Reference activeMerged = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindOverlapMergedCell(activeRange.Row, activeRange.Column, activeRange.Row2, activeRange.Column2);
                        if (!activeMerged.IsEmpty())
                        {
                            activeRange = new FarPoint.Win.Spread.Model.CellRange(activeMerged);
                        }
                        activeCellRect = GetSelectionBounds(activeRange, rowPane, columnPane, false);
                    }
                    OperationMode operationMode = sheet.OperationModeInternal;
                    bool selectionFocused = HasActiveSelectionFocus();
                    // In RowMode with an empty selection model the loop still runs once. A null
                    // range from the model then falls back to a 1×1 range at the active cell.
                    if (selectionCount == 0 && operationMode == OperationMode.RowMode)
                    {
                        selectionCount = 1;
                    }
                    for (int selectionIndex = 0; selectionIndex < selectionCount; selectionIndex++)
                    {
                        FarPoint.Win.Spread.Model.CellRange range = selectionModel[selectionIndex];
                        if (range == null)
                        {
                            range = new FarPoint.Win.Spread.Model.CellRange(activeRow, activeColumn, 1, 1);
                        }
                        // Each range is grown to any merged cell it overlaps, so the fill never
                        // cuts through a merge.
                        GrapeCity.Spreadsheet.Reference rangeMerged = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
                        if (!rangeMerged.IsEmpty())
                        {
                            range = new FarPoint.Win.Spread.Model.CellRange(rangeMerged);
                        }
                        // Ranges with a -1 row or column skip the preview adjustment.
                        if (range.Row != -1 && range.Column != -1)
                        {
                            range = sheet.GetPreviewRange(range);
                        }
                        // RowMode widens each range to whole rows across all columns. If RowCount
                        // is -1, every sheet row is used. Example: rows 4–6 become CellRange(4, 0,
                        // 3, ColumnCount).
                        if (operationMode == OperationMode.RowMode)
                        {
                            int modeRow, modeRowCount;
                            if (range.RowCount == -1)
                            {
                                modeRow = 0;
                                modeRowCount = sheet.RowCount;
                            }
                            else
                            {
                                modeRow = range.Row;
                                modeRowCount = range.Row2 - modeRow + 1;
                            }
                            int modeColumn = 0;
                            int modeColumnCount = sheet.ColumnCount;
                            range = new FarPoint.Win.Spread.Model.CellRange(modeRow, modeColumn, modeRowCount, modeColumnCount);
                        }
                        Rectangle rangeRect = GetSelectionBounds(range, rowPane, columnPane, false);
                        // The clip is reset to the viewport for every range, so exclusions made
                        // for a previous range do not carry over.
                        graphics.SetClip(viewport);
                        if (!rangeRect.IsEmpty)
                        {
                            graphics.IntersectClip(rangeRect);
                            // The active cell is left unpainted when the selection has focus and
                            // the control is not set to paint the active cell inside the
                            // selection.
                            if (selectionFocused && !spreadControl.PaintActiveCellInSelection && !activeCellRect.IsEmpty)
                            {
                                graphics.ExcludeClip(activeCellRect);
                            }
                            graphics.ExcludeClip(VisibleRegion);
                            // When preview rows are shown, each band's trailing preview strip is
                            // cut out of the clip so the selection fill does not cover preview
                            // text. The first row is clamped up to the first visible band's
                            // origin. Otherwise FindFrom locates the starting band, and a negative
                            // index skips the exclusion. The last row is clamped to the last
                            // band's origin.
                            if (sheet.PreviewRowInfo.Visible)
                            {
                                int firstPreviewRow, lastPreviewRow;
                                if (range.Row == -1)
                                {
                                    firstPreviewRow = 0;
                                    lastPreviewRow = sheet.RowCount - 1;
                                }
                                else
                                {
                                    firstPreviewRow = range.Row;
                                    lastPreviewRow = range.Row2;
                                }
                                int bandIndex = 0;
                                if (firstPreviewRow > rows[0].Origin)
                                {
                                    rows.FindFrom(firstPreviewRow, out bandIndex);
                                }
                                else
                                {
                                    firstPreviewRow = rows[0].Origin;
                                }
                                if (bandIndex >= 0)
                                {
                                    lastPreviewRow = Math.Min(lastPreviewRow, rows[rowCount - 1].Origin);
                                    if (firstPreviewRow <= lastPreviewRow)
                                    {
                                        ColumnSegment firstSegment = columns[0];
                                        ColumnSegment lastSegment = columns[columnCount - 1];
                                        // The strip spans all column segments, and right-to-left
                                        // swaps which segment supplies each end. Example:
                                        // left-to-right, with the first Start at 0 and the last
                                        // End at 300, gives x 0 and width 300.
                                        int previewX = rightToLeft ? lastSegment.Start : firstSegment.Start;
                                        int previewWidth = (rightToLeft ? firstSegment.End : lastSegment.End) - previewX;
                                        int bandOrigin;
                                        // Each pass excludes the area from StartPlusCount with
                                        // height Trailing. The loop continues while the processed
                                        // band's origin is at most lastPreviewRow and bands
                                        // remain.
                                        do
                                        {
                                            rowBand = rows[bandIndex];
                                            bandOrigin = rowBand.Origin;
                                            int previewY = rowBand.StartPlusCount;
                                            int previewHeight = rowBand.Trailing;
                                            Rectangle previewRect = new Rectangle(previewX, previewY, previewWidth, previewHeight);
                                            graphics.ExcludeClip(previewRect);
                                            bandIndex++;
                                        } while (bandOrigin <= lastPreviewRow && bandIndex <= rowCount - 1);
                                    }
                                }
                            }
                            PaintSelectionRenderer(graphics, rangeRect.X, rangeRect.Y, rangeRect.Width, rangeRect.Height, CanPaintSelectionBlock(), true, false, sheet.SelectionStyle);
                        }
                    }
                    // Undoes the per-range clips before the focus bands, which set their own
                    // clips.
                    graphics.Restore(selectionState);

                    // Focus-cell bands paint FocusCellColor down the active cell's columns above
                    // and below the selection, and across its rows to the left and right of it.
                    if (ShouldShowSelectionBlock())
                    {
                        GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                        // Uses the worksheet view's selection at ActiveCellIndex when one exists,
                        // otherwise a reference at the active cell. The selection is then grown to
                        // its merged cell.
                        bool hasSelection = worksheet.View.SelectionCount > 0 && !(worksheet.View.ActiveCellIndex < 0);
                        GrapeCity.Spreadsheet.Reference selection = hasSelection ? worksheet.View.GetSelection(worksheet.View.ActiveCellIndex) : new GrapeCity.Spreadsheet.Reference(activeRow, activeColumn);
                        GrapeCity.Spreadsheet.Reference merged;
                        ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindMergedCell(selection.Row, selection.Column, selection.Row2, selection.Column2, out merged);
                        if (!merged.IsEmpty())
                        {
                            selection = merged;
                        }
                        GrapeCity.Spreadsheet.Reference activeCell = new GrapeCity.Spreadsheet.Reference(activeRow, activeColumn);
                        merged = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).FindOverlapMergedCell(activeRow, activeColumn, activeRow, activeColumn);
                        if (!merged.IsEmpty())
                        {
                            activeCell = merged;
                        }

                        // The column band needs the Column flag in FocusCellMode, a valid active
                        // column, and at least one of the active cell's columns in this pane's
                        // column list.
                        if ((spreadControl.FocusCellMode & FocusCellMode.Column) != 0 && activeColumn != -1 && columns.ContainsAny(activeCell.Column, activeCell.Column2))
                        {
                            Color columnColor = spreadControl.FocusCellColor.ToGdiColor((GrapeCity.Spreadsheet.IWorkbook)spreadControl.Workbook);
                            Brush columnBrush = new SolidBrush(columnColor);
                            int topRow = GetViewportTopRow(rowPane);
                            int bottomRow = GetViewportBottomRow(rowPane);
                            int focusFirstColumn = activeCell.Column;
                            int focusLastColumn = activeCell.Column2;
                            // Bands are painted only when the selection has a real starting row; a
                            // negative Row skips them.
                            if (selection.Row >= 0)
                            {
                                int selectionTop = selection.Row;
                                int selectionBottom = selection.Row2;
                                // For pane -1 with pinned rows, bottomRow extends to the last
                                // pinned index. topRow becomes 0 when rows are frozen, otherwise
                                // the first pinned index.
                                if (rowPane == -1)
                                {
                                    int[] pinnedRows = sheet.GetPinnedIndexesAfterFrozen(true);
                                    bool hasPinnedRows = pinnedRows != null && pinnedRows.Length != 0;
                                    if (hasPinnedRows)
                                    {
                                        bottomRow = Math.Max(bottomRow, pinnedRows[pinnedRows.Length - 1]);
                                        topRow = sheet.FrozenRowCount > 0 ? 0 : pinnedRows[0];
                                    }
                                }
                                System.Drawing.Drawing2D.GraphicsState columnState = graphics.Save();
                                graphics.ExcludeClip(VisibleRegion);
                                // bottomRow is inclusive. Example: with topRow 10, selection rows
                                // 14–15, bottomRow 30 and active column 3, the above band is
                                // CellRange(10,3,4,1), covering rows 10–13. The below band is
                                // CellRange(16,3,15,1), covering rows 16–30.
                                if (selectionTop > topRow)
                                {
                                    FarPoint.Win.Spread.Model.CellRange aboveRange = new FarPoint.Win.Spread.Model.CellRange(topRow, focusFirstColumn, selectionTop - topRow, focusLastColumn - focusFirstColumn + 1);
                                    Rectangle aboveRect = GetCellRangeRectangle(aboveRange, rowPane, columnPane, true, false);
                                    graphics.FillRectangle(columnBrush, aboveRect.X, aboveRect.Y, aboveRect.Width, aboveRect.Height);
                                }
                                if (selectionBottom < bottomRow)
                                {
                                    FarPoint.Win.Spread.Model.CellRange belowRange = new FarPoint.Win.Spread.Model.CellRange(selectionBottom + 1, focusFirstColumn, bottomRow - selectionBottom, focusLastColumn - focusFirstColumn + 1);
                                    Rectangle belowRect = GetCellRangeRectangle(belowRange, rowPane, columnPane, true, false);
                                    graphics.FillRectangle(columnBrush, belowRect.X, belowRect.Y, belowRect.Width, belowRect.Height);
                                }
                                graphics.Restore(columnState);
                            }
                        }

                        // The row band mirrors the column band with the Row flag, but is skipped
                        // when the sheet's OperationMode is RowMode.
                        if ((spreadControl.FocusCellMode & FocusCellMode.Row) != 0 && sheet.OperationMode != OperationMode.RowMode && activeRow != -1 && rows.ContainsAny(activeCell.Row, activeCell.Row2))
                        {
                            Color rowColor = spreadControl.FocusCellColor.ToGdiColor((GrapeCity.Spreadsheet.IWorkbook)spreadControl.Workbook);
                            Brush rowBrush = new SolidBrush(rowColor);
                            int leftColumn = GetViewportLeftColumn(columnPane);
                            int rightColumn = GetViewportRightColumn(columnPane);
                            int focusFirstRow = activeCell.Row;
                            int focusLastRow = activeCell.Row2;
                            if (selection.Column >= 0)
                            {
                                int selectionLeft = selection.Column;
                                int selectionRight = selection.Column2;
                                if (columnPane == -1)
                                {
                                    int[] pinnedColumns = sheet.GetPinnedIndexesAfterFrozen(false);
                                    bool hasPinnedColumns = pinnedColumns != null && pinnedColumns.Length != 0;
                                    if (hasPinnedColumns)
                                    {
                                        rightColumn = Math.Max(rightColumn, pinnedColumns[pinnedColumns.Length - 1]);
                                        leftColumn = sheet.FrozenColumnCount > 0 ? 0 : pinnedColumns[0];
                                    }
                                }
                                System.Drawing.Drawing2D.GraphicsState rowState = graphics.Save();
                                graphics.ExcludeClip(VisibleRegion);
                                // Example: with leftColumn 0, selection columns 5–6 and
                                // rightColumn 12, the left band covers columns 0–4 and the right
                                // band covers columns 7–12.
                                if (selectionLeft > leftColumn)
                                {
                                    FarPoint.Win.Spread.Model.CellRange leftRange = new FarPoint.Win.Spread.Model.CellRange(focusFirstRow, leftColumn, focusLastRow - focusFirstRow + 1, selectionLeft - leftColumn);
                                    Rectangle leftRect = GetCellRangeRectangle(leftRange, rowPane, columnPane, true, true);
                                    graphics.FillRectangle(rowBrush, leftRect.X, leftRect.Y, leftRect.Width, leftRect.Height);
                                }
                                if (selectionRight < rightColumn)
                                {
                                    FarPoint.Win.Spread.Model.CellRange rightRange = new FarPoint.Win.Spread.Model.CellRange(focusFirstRow, selectionRight + 1, focusLastRow - focusFirstRow + 1, rightColumn - selectionRight);
                                    Rectangle rightRect = GetCellRangeRectangle(rightRange, rowPane, columnPane, true, true);
                                    graphics.FillRectangle(rowBrush, rightRect.X, rightRect.Y, rightRect.Width, rightRect.Height);
                                }
                                graphics.Restore(rowState);
                            }
                        }
                    }
                }
            }

            if (paintDecorations)
            {
                PaintFilterButtons(graphics, rowPane, columnPane);
            }
            // With a view formula editor, range highlights, range focus and reference marks are
            // painted only if AllowInputingFormulas is set. Otherwise, if the control has a
            // formula editor and user formulas are allowed, only the reference outlines and
            // highlights are painted.
            IFormulaEditor2 formulaEditor = FormulaEditor;
            if (formulaEditor != null)
            {
                if (AllowInputingFormulas)
                {
                    PaintFormulaRangeHighlights(graphics, rowPane, columnPane);
                    PaintFormulaRangeFocus(graphics, rowPane, columnPane);
                    PaintSheetReferenceOutlines(graphics, rowPane, columnPane);
                    PaintSheetReferenceHighlights(graphics, rowPane, columnPane);
                }
            }
            else if ((object)spreadControl.FormulaEditor != null && spreadControl.AllowUserFormulasInternal)
            {
                PaintSheetReferenceOutlines(graphics, rowPane, columnPane);
                PaintSheetReferenceHighlights(graphics, rowPane, columnPane);
            }
            // Sparkline selection is skipped while editing, while a windowless object is active,
            // or while drawing objects are selected.
            if (!EditMode && (object)Owner.ActiveWindowlessObject == null && !((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
            {
                PaintSparklineSelection(graphics, sheet, activeRow, activeColumn, rowPane, columnPane);
            }
            if (chartContext != null)
            {
                PaintChartIndicators(graphics, rowPane, columnPane, true);
            }

            // Focus painting is blocked while header painting is disabled, while editing, while an
            // editor control exists, or while an annotation formula is being edited.
            bool canPaintFocus = !headerPaintingDisabled && !EditMode && (object)editorControl == null && !spreadControl.AnnotationHandler.IsFormulaEditing;
            // The touch-selection indicator wins when every condition holds. Otherwise, the
            // active-cell focus is drawn only when the edited sheet is none or the active one, no
            // modeless form is showing, and touch selection does not apply. Touch selection never
            // applies in edit mode.
            if (paintDecorations && canPaintFocus && canPaintSelectionBlock && ShouldPaintTouchSelection() && (hasSelectionFocus || hasFocusedSelectionMode))
            {
                PaintFocusIndicator(graphics, rowPane, columnPane, paneRect);
            }
            else if (paintDecorations && FocusRenderer != null && !headerPaintingDisabled)
            {
                if (EditingSheetViewIndex == -1 || EditingSheetViewIndex == ActiveSheetIndex)
                {
                    if (!IsModelessFormShowing)
                    {
                        bool touchSelection = ShouldPaintTouchSelection() && !EditMode;
                        if (!touchSelection)
                        {
                            PaintActiveCellFocus(graphics, sheet, rows, columns, spans, HasActiveSelectionFocus(), HasFocusedSelectionMode(), GetViewportRectangle(rowPane, columnPane, true), rowPane, columnPane);
                        }
                    }
                }
            }

            // The per-cell focus indicator runs only when the skin has a renderer and one of the
            // drag-drop, clipboard-busy or edit-lock flags is set. It visits every visible band ×
            // segment pair, so its cost grows with the number of visible cells.
            if (spreadControl.ActiveSkin.FocusIndicatorRenderer != null)
            {
                if (isDragDropActive || isClipboardBusy || isCellEditLocked)
                {
                    if (rowCount > 0 && columnCount > 0)
                    {
                        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                        {
                            rowBand = rows[rowIndex];
                            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                            {
                                columnSegment = columns[columnIndex];
                                // The span comes from the pane's span cache, keyed by the band
                                // origin and the segment's column index.
                                CellSpanInfo span = spans.GetSpan(rowBand.Origin, columnSegment.Index);
                                Rectangle cellRect = GetCellRectangle(rowPane, columnPane, rowBand.Origin, columnSegment.Index);
                                PaintFocusIndicator(graphics, cellRect.X, cellRect.Y, cellRect.Width, cellRect.Height, rightToLeft, rowBand.Origin, columnSegment.Index, paintDecorations, rowPane, columnPane, span, columnSegment, rowBand, top, left, bottom, right);
                            }
                        }
                    }
                }
            }

            if (paintDecorations && (object)spreadControl.ActiveWindowlessObject == null)
            {
                // Converted to model coordinates; a negative result, such as from an unset active
                // cell, skips the dynamic array outline.
                int modelRow = sheet.GetModelRowFromViewRow(activeRow);
                int modelColumn = sheet.GetModelColumnFromViewColumn(activeColumn);
                if (modelRow >= 0 && modelColumn >= 0)
                {
                    PaintDynamicArrayRange(graphics, rowPane, columnPane, modelRow, modelColumn, paneRect);
                }
            }

            if (!headerPaintingDisabled)
            {
                if (paintDecorations)
                {
                    FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer childContainer = sheet.ControlContainer;
                    if (childContainer != null && childContainer.Count > 0)
                    {
                        // Child bounds start from the viewport. In the frozen column pane, or
                        // without horizontal child relations, they are extended by the left
                        // offset: left-to-right moves x left and widens, right-to-left only
                        // widens. Example: x 40, width 200, offset 15, left-to-right gives x 25,
                        // width 215.
                        paneX = GetViewportX(columnPane);
                        paneY = GetViewportY(rowPane);
                        int childWidth = GetViewportWidth(columnPane, true);
                        int childHeight = GetViewportHeight(rowPane, true);
                        if (columnPane == frozenColumnPane || !hasHorizontalChildRelations)
                        {
                            if (IsLeftToRight())
                            {
                                paneX -= GetViewportLeftOffset(columnPane);
                                childWidth += GetViewportLeftOffset(columnPane);
                            }
                            else
                            {
                                childWidth += GetViewportLeftOffset(columnPane);
                            }
                        }
                        // The same extension applies vertically for the frozen row pane or when
                        // there are no vertical child relations.
                        if (rowPane == frozenRowPane || !hasVerticalChildRelations)
                        {
                            paneY -= GetViewportTopOffset(rowPane);
                            childHeight += GetViewportTopOffset(rowPane);
                        }
                        if (childWidth > 0 && childHeight > 0)
                        {
                            Rectangle childBounds = new Rectangle(paneX, paneY, childWidth, childHeight);
                            // The container receives this pane and its visible row/column range
                            // before Paint so it can position children for this pane.
                            childContainer.RowPane = rowPane;
                            childContainer.ColumnPane = columnPane;
                            childContainer.XOffset = paneX;
                            childContainer.YOffset = paneY;
                            childContainer.LeftColumn = GetViewportLeftColumn(columnPane);
                            childContainer.TopRow = GetViewportTopRow(rowPane);
                            childContainer.RightColumn = GetViewportRightColumn(columnPane);
                            childContainer.BottomRow = GetViewportBottomRow(rowPane);

                            System.Drawing.Drawing2D.GraphicsState childState = graphics.Save();
                            graphics.IntersectClip(childBounds);
                            childContainer.Paint(graphics, childBounds);
                            graphics.Restore(childState);
                        }
                    }
                }
                if (paintDecorations)
                {
                    FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer shapesContainer = sheet.DrawingContainer;
                    int shapeWidth = 0, shapeHeight = 0;
                    if ((object)shapesContainer != null && shapesContainer.Count > 0)
                    {
                        // Keeps the shapes container sized to the control before painting.
                        if (shapesContainer.Width != spreadControl.Width)
                        {
                            shapesContainer.Width = spreadControl.Width;
                        }
                        if (shapesContainer.Height != spreadControl.Height)
                        {
                            shapesContainer.Height = spreadControl.Height;
                        }
                        paneX = GetViewportX(columnPane);
                        paneY = GetViewportY(rowPane);
                        int shapesWidth = GetViewportWidth(columnPane, true);
                        int shapesHeight = GetViewportHeight(rowPane, true);
                        if (columnPane == frozenColumnPane || !hasHorizontalChildRelations)
                        {
                            if (IsLeftToRight())
                            {
                                paneX -= GetViewportLeftOffset(columnPane);
                                shapesWidth += GetViewportLeftOffset(columnPane);
                            }
                            else
                            {
                                shapesWidth += GetViewportLeftOffset(columnPane);
                            }
                        }
                        if (rowPane == frozenRowPane || !hasVerticalChildRelations)
                        {
                            paneY -= GetViewportTopOffset(rowPane);
                            shapesHeight += GetViewportTopOffset(rowPane);
                        }
                        if (shapesWidth > 0 && shapesHeight > 0)
                        {
                            // In the PaintShapes branch the container is pointed back at the saved
                            // view and panes afterwards, so its viewport state outlives this
                            // pane's paint unchanged.
                            SpreadView previousView = shapesContainer.SpreadView;
                            int previousRowPane = shapesContainer.RowPane;
                            int previousColumnPane = shapesContainer.ColumnPane;
                            Rectangle shapesBounds = new Rectangle(paneX, paneY, shapesWidth, shapesHeight);
                            System.Drawing.Drawing2D.GraphicsState shapesState = graphics.Save();
                            graphics.IntersectClip(shapesBounds);
                            // Translating to the pane origin lets shapes draw in pane-local
                            // coordinates; the restore below undoes it.
                            graphics.TranslateTransform((float)paneX, (float)paneY);
                            shapesContainer.UpdateViewport(this, rowPane, columnPane, false, true);
                            if (IsSheetViewMissing())
                            {
                                shapesContainer.OnPaintBackground(graphics, shapesBounds);
                                shapesContainer.OnPaint(graphics, shapesBounds);
                            }
                            else
                            {
                                shapesContainer.PaintShapes(graphics, shapesBounds, zoom);
                                shapesContainer.UpdateViewport(previousView, previousRowPane, previousColumnPane, false, true);
                            }
                            graphics.Restore(shapesState);
                        }
                    }

                    ShapeEditor shapeEditor = spreadControl.AnnotationHandler;
                    bool shapesPainted = false;
                    // With the enhanced engine, drawing available or text edit allowed, and no
                    // pinned rows or columns, anchor states are fetched. The first state paints
                    // only when both of its taken sizes are positive; the rest paint
                    // unconditionally, each clipped to the current clip bounds. paneX, paneY and
                    // the sizes used for notes then come from the first state.
                    if (spreadControl.Features.EnhancedShapeEngine)
                    {
                        if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.IsAvailable() || shapeEditor.AllowsTextEdit)
                        {
                            if (IsNotPinned())
                            {
                                ShapeEditState[] editStates = shapeEditor.GetShapeAnchors(this, rowPane, columnPane, sheet);
                                ShapeEditState firstState = editStates[0];
                                firstState.ClipRectangle = Rectangle.Truncate(graphics.ClipBounds);
                                shapeWidth = firstState.Height;
                                shapeHeight = firstState.Layer;
                                if (shapeWidth > 0 && shapeHeight > 0)
                                {
                                    shapeEditor.History.PaintShapes(painter, ref firstState);
                                }
                                if (editStates != null)
                                {
                                    for (int stateIndex = 1; stateIndex < editStates.Length; stateIndex++)
                                    {
                                        ShapeEditState editState = editStates[stateIndex];
                                        editState.ClipRectangle = Rectangle.Truncate(graphics.ClipBounds);
                                        shapeEditor.History.PaintShapes(painter, ref editState);
                                    }
                                }
                                paneX = firstState.Width;
                                paneY = firstState.OffsetY;
                                shapesPainted = true;
                            }
                        }
                    }
                    // Otherwise the notes size and origin fall back to the viewport values.
                    if (!shapesPainted)
                    {
                        paneX = GetViewportX(columnPane);
                        paneY = GetViewportY(rowPane);
                        shapeWidth = GetViewportWidth(columnPane, true);
                        shapeHeight = GetViewportHeight(rowPane, true);
                    }

                    FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer notesContainer = sheet.NotesContainer;
                    if ((object)notesContainer != null && notesContainer.ContainedObjects.Count > 0)
                    {
                        int notesWidth = shapeWidth;
                        int notesHeight = shapeHeight;
                        // Unlike the child and shape paths, right-to-left here moves x right and
                        // narrows by the left offset. Left-to-right moves x left and widens by it.
                        if (columnPane == frozenColumnPane || !hasHorizontalChildRelations)
                        {
                            if (IsLeftToRight())
                            {
                                paneX -= GetViewportLeftOffset(columnPane);
                                notesWidth += GetViewportLeftOffset(columnPane);
                            }
                            else
                            {
                                paneX += GetViewportLeftOffset(columnPane);
                                notesWidth -= GetViewportLeftOffset(columnPane);
                            }
                        }
                        if (rowPane == frozenRowPane || !hasVerticalChildRelations)
                        {
                            paneY -= GetViewportTopOffset(rowPane);
                            notesHeight += GetViewportTopOffset(rowPane);
                        }
                        if (notesWidth > 0 && notesHeight > 0)
                        {
                            Rectangle notesBounds = new Rectangle(paneX, paneY, notesWidth, notesHeight);
                            // Notes are trimmed to the widened paint area computed at the start.
                            notesBounds.Intersect(paintBounds);
                            notesContainer.RowPane = rowPane;
                            notesContainer.ColumnPane = columnPane;
                            notesContainer.XOffset = paneX;
                            notesContainer.YOffset = paneY;
                            notesContainer.LeftColumn = GetViewportLeftColumn(columnPane);
                            notesContainer.TopRow = GetViewportTopRow(rowPane);
                            notesContainer.RightColumn = GetViewportRightColumn(columnPane);
                            notesContainer.BottomRow = GetViewportBottomRow(rowPane);
                            notesContainer.TopOffset = GetViewportTopOffset(rowPane);
                            notesContainer.LeftOffset = GetViewportLeftOffset(columnPane);

                            System.Drawing.Drawing2D.GraphicsState notesState = graphics.Save();
                            // Notes are clipped to their bounds only in touch status.
                            if (IsTouchStatus)
                            {
                                graphics.IntersectClip(notesBounds);
                            }
                            graphics.TranslateTransform((float)paneX, (float)paneY);
                            Dictionary<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]> savedScales = new Dictionary<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]>();
                            // Each note's anchor is scaled by zoom / note.ZoomFactor. Example:
                            // anchor (200,100), ZoomFactor 1 and zoom 1.5 give (300,150). In
                            // right-to-left layout the anchor's x is shifted before scaling. The
                            // note's temporary zoom and scale dimension are saved, then set to
                            // zoom and DpiX/96; for example, 144 DPI gives 1.5.
                            if (!IsSheetViewMissing())
                            {
                                foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note in notesContainer.ContainedObjects)
                                {
                                    float scale = zoom;
                                    Point anchor = note.AnchorPoint;
                                    note.cameraDrawing = true;
                                    float ratio = scale / note.ZoomFactor;
                                    if (IsRightToLeftLayout() && (object)sheet != null)
                                    {
                                        anchor = new Point(anchor.X - (shapeWidth - (int)(notesWidth * (note.ZoomFactor / scale))), anchor.Y);
                                    }
                                    anchor.X = (int)(anchor.X * ratio);
                                    anchor.Y = (int)(anchor.Y * ratio);
                                    note.AnchorPoint = anchor;
                                    note.cameraDrawing = true;
                                    float savedZoom;
                                    float savedDimension;
                                    note.GetTemporaryZoomFactorAndScaleDimension(out savedZoom, out savedDimension);
                                    savedScales.Add(note, new float[] { savedZoom, savedDimension });
                                    note.SetTemporaryZoomFactorAndScaleDimension(zoom, graphics.DpiX / 96f);
                                }
                            }

                            notesContainer.OnPaintBackground(graphics, notesBounds);
                            notesContainer.OnPaint(graphics, notesBounds);

                            // After painting, every saved note gets its temporary zoom and scale
                            // back and cameraDrawing cleared. Notes are not touched when the
                            // scaling loop was skipped.
                            foreach (KeyValuePair<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]> entry in savedScales)
                            {
                                FarPoint.Win.Spread.DrawingSpace.Internal.CellNote restoredNote = entry.Key;
                                restoredNote.cameraDrawing = false;
                                restoredNote.SetTemporaryZoomFactorAndScaleDimension(entry.Value[0], entry.Value[1]);
                            }
                            graphics.Restore(notesState);
                        }
                    }
                }
            }

            // A modeless form selects one mode of range painting and a UI copy selection selects
            // the other; conditional formats are painted whenever decorations are on.
            if (paintDecorations)
            {
                if (IsModelessFormShowing)
                {
                    PaintSelectionRanges(graphics, rowPane, columnPane, false);
                }
                else if (IsUICopySelecting != 0)
                {
                    PaintSelectionRanges(graphics, rowPane, columnPane, true);
                }
                PaintConditionalFormats(sheet, graphics, rows, columns, spans, zoom);
            }
            // The data validation button is painted only in the active pane.
            if (IsSheetViewMissing() && paintDecorations && rowPane == activeRowPane && columnPane == activeColumnPane)
            {
                PaintDataValidationButton(graphics, paintDecorations, rowPane, columnPane, false, sheet, rows, columns, spans, zoom, paintBounds);
            }
            // Invalid-cell markers are painted in every pane; the decorations flag is handed to
            // the painter instead of gating the call.
            PaintInvalidCellMarkers(graphics, rowPane, columnPane, false, sheet, rows, columns, spans, zoom, paintDecorations);

            // The cached button needs the given calculation feature bit, an unprotected sheet, and
            // a pane adjacent to the active pane.
            if (((int)((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.CalculationEngine.CalcFeatures & 8) != 0
                && !sheet.Protect
                && IsAdjacentCell(rowPane, columnPane, activeRowPane, activeColumnPane, layoutRowCount, layoutColumnCount))
            {
                PaintCachedButton(graphics, false, sheet, rowPane, columnPane, rows, columns, spans, zoom, paintBounds);
            }

            if (paintDecorations && IsSheetViewMissing())
            {
                PaintDragFillButton(painter);
            }

            graphics.Restore(outerState);
        }

        /// <summary>
        /// True only when neither pinned rows nor pinned columns are available.
        /// </summary>
        internal bool IsNotPinned()
        {
            return (IsPinnedRowAvailable() || IsPinnedColumnAvailable()) ? false : true;
        }

        /// <summary>
        /// Writes the ref outputs only when the painter's pane matches the active pane or is its
        /// neighbour (-1 and 0, or count-1 and count) in both dimensions. Drag-drop takes priority
        /// over edit-lock; with neither set, the values are left unchanged. A negative stored start
        /// gives the full extent. Example: with rowPaneCount 2 and active row pane 2, painter pane
        /// 1 matches.
        /// </summary>
        private void GetSelectionBounds(SpreadCellPainter painter, int rowPaneCount, int columnPaneCount, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            SheetView sheet = painter.SourceSheetView;
            int rowPane = painter.BaseRow;
            int columnPane = painter.BaseColumn;
            int activeRowPane = GetActiveRowPaneIndex();
            int activeColumnPane = GetActiveColumnPaneIndex();

            if (rowPane == activeRowPane || (rowPane == -1 && activeRowPane == 0)
                || (rowPane == 0 && activeRowPane == -1)
                || (rowPane == rowPaneCount - 1 && activeRowPane == rowPaneCount)
                || (rowPane == rowPaneCount && activeRowPane == rowPaneCount - 1))
            {
                if (columnPane == activeColumnPane || (columnPane == -1 && activeColumnPane == 0)
                    || (columnPane == 0 && activeColumnPane == -1)
                    || (columnPane == columnPaneCount - 1 && activeColumnPane == columnPaneCount)
                    || (columnPane == columnPaneCount && activeColumnPane == columnPaneCount - 1))
                {
                    if (isDragDropActive)
                    {
                        if (dragEndRow >= 0)
                        {
                            row = dragEndRow;
                            rowCount = dragOffsetRow;
                        }
                        else
                        {
                            row = 0;
                            rowCount = sheet.RowCount;
                        }

                        if (dragEndColumn >= 0)
                        {
                            column = dragEndColumn;
                            columnCount = columnScale;
                        }
                        else
                        {
                            column = 0;
                            columnCount = sheet.ColumnCount;
                        }
                    }
                    else
                    {
                        if (isCellEditLocked)
                        {
                            if (columnSelectionRow >= 0)
                            {
                                row = columnSelectionRow;
                                rowCount = columnSelectionRowSpan;
                            }
                            else
                            {
                                row = 0;
                                rowCount = sheet.RowCount;
                            }

                            if (columnSelectionColumn >= 0)
                            {
                                column = columnSelectionColumn;
                                columnCount = columnSelectionColumnSpan;
                            }
                            else
                            {
                                column = 0;
                                columnCount = sheet.ColumnCount;
                            }
                        }
                    }
                }
            }
        }
    }
}
