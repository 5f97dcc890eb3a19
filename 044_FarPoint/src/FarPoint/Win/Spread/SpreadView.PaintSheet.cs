/*
 * Paints the overlay layers of one viewport pane onto a Graphics: selection fills, table borders,
 * formula highlights, the active-cell focus, embedded controls, shapes, cell notes, conditional
 * formats and cell buttons. PaintSheet reads the row and column pane indices from the painting
 * context and fetches the row segments, column bands and span cache for that pane once, then
 * passes them to several painting helpers. Each layer that changes the clip or transform saves and
 * restores its own GraphicsState inside an outer save that PaintSheet undoes as its last step.
 * HasNoPinnedRegions gates the enhanced shape path. GetSelectionBounds writes a drag-drop or
 * drag-fill target range into its ref arguments only for the active pane or a pane adjacent to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Methods
        /// <summary>
        /// Layers are drawn in a fixed order, so later ones cover earlier ones. drawFocus gates
        /// most layers. width, height, focusW and focusH are only passed on to PaintFocusRect. zoom
        /// is passed to the shape, note, conditional-format, validation and button painters.
        /// </summary>
        internal void PaintSheet(CellPaintingContext context, bool drawFocus, int width, int height, int focusW, int focusH, float zoom)
        {
            Graphics graphics = context.Graphics;
            SheetView sheet = GetSheetView();
            // pane is the row pane index and pane2 the column pane index. Every pane-based lookup
            // below takes them in that order.
            int pane = context.firstRowOffset;
            int pane2 = context.firstColumnOffset;
            int activeCellRow = sheet.ActiveRowIndex;
            int activeCellColumn = sheet.ActiveColumnIndex;
            bool hasSelectionBlock = HasVisibleSelectionBlock();
            bool selectModeFocused = IsSelectModeFocused();
            bool fillHandleVisible = IsFillHandleVisible();
            GridLayout viewportInfo = GetRowHeaderPane(rightToLeft: true);
            int activeRowPane = GetActiveRowPane();
            int activeColumnPane = GetActiveColumnPane();
            int layoutColumnCount = viewportInfo.ColumnCount;
            int layoutRowCount = viewportInfo.RowCount;
            // Restored as the final statement, so every clip and transform change below is undone
            // for the caller.
            GraphicsState state = graphics.Save();
            int xShift = 0;
            int ySHift = 0;
            int dx = 0;
            int dy = 0;
            GridLine horizontalGrid = sheet.HorizontalGridLine;
            GridLine verticalGrid = sheet.VerticalGridLine;
            GetGridLineSizes(sheet, verticalGrid, horizontalGrid, out dx, out xShift, out ySHift, out dy);
            int dx2 = 0;
            int extentX = 0;
            int extentY = 0;
            // The grid-line and collapsed-border sizes only feed clipBoundsExtent below.
            GetCollapsedBorderSizes(xShift, ySHift, dy, out dx2, out extentX, out extentY);
            Rectangle viewportBounds = new Rectangle(viewportInfo.GetRowStart(pane2), viewportInfo.GetColumnStart(pane), viewportInfo.GetRowSize(pane2), viewportInfo.GetColumnSize(pane));
            Rectangle clipBounds = Rectangle.Truncate(graphics.ClipBounds);
            // Widens the clip so content that reaches slightly past it is still drawn. Example:
            // clip (100,50,200,80) with extentX 2, dx2 1 and extentY 1 gives (98,50,203,81).
            Rectangle clipBoundsExtent = new Rectangle(clipBounds.X - extentX, clipBounds.Y, clipBounds.Width + dx2 + extentX, clipBounds.Height + extentY);
            SheetSegment rowSegment;
            AxisBand columnBand;
            // These three caches are shared by the preview-row exclusion, the drag focus loop,
            // conditional formats, validation markers and the cell buttons.
            SegmentList cacheRows = GetRowPane(pane, true);
            AxisBandList cacheColumns = GetColumnPane(pane2, true);
            SpanList2 dictionary = GetCellCache(pane, pane2, true);
            int cacheRowCount = cacheRows.Count;
            int cacheColumnsCount = cacheColumns.Count;
            bool rightToLeft = context.RightToLeft;
            int viewportX;
            int viewportY;
            // The two pinned flags decide whether the embedded control, shape and note viewports
            // are stretched by the pane offsets further down.
            bool lRowsPinned = HasVerticalChildRelations();
            bool lColsPinned = HasHorizontalChildRelations();
            if (IsSheetViewMissing())
            {
                graphics.IntersectClip(viewportBounds);
            }

            Rectangle viewportRectangle = GetViewportRectangle(pane, pane2, false);
            // An empty viewport skips selection painting entirely.
            if (viewportRectangle.Width > 0 && viewportRectangle.Height > 0)
            {
                // Selection is painted only when the legacy Protect flag is set or IsEditAllowed
                // accepts the worksheet's protection lock.
                if ((sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.ProtectionLocked))
                {
                    // A nested save, so the selection clip changes are undone at the Restore below
                    // before later layers draw.
                    GraphicsState selectionState = graphics.Save();
                    FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = sheet.SelectionModel;
                    int count = selectionModel.Count;
                    Rectangle activeCellBounds = Rectangle.Empty;
                    GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = sheet.Worksheet.p_i;
                    // A -1 row or column means there is no active cell, and activeCellBounds then
                    // stays empty. Otherwise the cell is widened to any overlapping merged area,
                    // so the exclusion below covers the whole merged block.
                    if (activeCellRow != -1 && activeCellColumn != -1)
                    {
                        FarPoint.Win.Spread.Model.CellRange cell = new FarPoint.Win.Spread.Model.CellRange(activeCellRow, activeCellColumn, 1, 1);
                        GrapeCity.Spreadsheet.Reference merged = layoutManager.FindOverlapMergedCell(cell.Row, cell.Column, cell.Row2, cell.Column2);
                        if (!merged.IsEmpty())
                        {
                            cell = new FarPoint.Win.Spread.Model.CellRange(merged);
                        }
                        activeCellBounds = GetCellRectangle2(cell, pane, pane2, lExcludeActiveCell: false);
                    }
                    OperationMode operationMode = sheet.EffectiveOperationMode;
                    bool excludeActiveCell = HasVisibleSelectionBlock();
                    // In row mode an empty selection still gets one pass. A null range from the
                    // model is replaced by a 1x1 range at the active cell.
                    if (count == 0 && operationMode == OperationMode.RowMode)
                    {
                        count = 1;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        FarPoint.Win.Spread.Model.CellRange cell = selectionModel[i];
                        if (cell == null)
                        {
                            cell = new FarPoint.Win.Spread.Model.CellRange(activeCellRow, activeCellColumn, 1, 1);
                        }

                        // Each selected range is widened to the merged area it overlaps, so the
                        // painted block does not cut through a merge.
                        GrapeCity.Spreadsheet.Reference merged = layoutManager.FindOverlapMergedCell(cell.Row, cell.Column, cell.Row2, cell.Column2);
                        if (!merged.IsEmpty())
                        {
                            cell = new FarPoint.Win.Spread.Model.CellRange(merged);
                        }

                        // Ranges flagged with -1 (whole rows or columns) skip preview resolution.
                        if (cell.Row != -1 && cell.Column != -1)
                        {
                            cell = sheet.ResolvePreviewRange(cell);
                        }

                        Rectangle selectionBounds;
                        // Row mode stretches the range across all columns. Example: Row 3 and Row2
                        // 5 give startRow 3, rowCount 3, columns 0 to ColumnCount. A RowCount of
                        // -1 selects every row.
                        if (operationMode == OperationMode.RowMode)
                        {
                            int startRow;
                            int rowCount;
                            if (cell.RowCount == -1)
                            {
                                startRow = 0;
                                rowCount = sheet.RowCount;
                            }
                            else
                            {
                                startRow = cell.Row;
                                rowCount = cell.Row2 - startRow + 1;
                            }

                            int column = 0;
                            int columnCount = sheet.ColumnCount;
                            cell = new FarPoint.Win.Spread.Model.CellRange(startRow, column, rowCount, columnCount);
                        }

                        selectionBounds = GetCellRectangle2(cell, pane, pane2, lExcludeActiveCell: false);
                        // Resetting the clip to the viewport on every pass stops one range's
                        // intersections and exclusions from carrying into the next.
                        graphics.SetClip(viewportRectangle);
                        if (!selectionBounds.IsEmpty)
                        {
                            graphics.IntersectClip(selectionBounds);
                            // The active cell is cut out of the tint only when a selection block
                            // is visible, the control does not ask for it to be painted in the
                            // selection, and its bounds are known.
                            if (excludeActiveCell && !spreadControl.PaintActiveCellInSelection && !activeCellBounds.IsEmpty)
                            {
                                graphics.ExcludeClip(activeCellBounds);
                            }

                            graphics.ExcludeClip(clipRegion);
                            // With preview rows visible, the extra band under each row body (from
                            // BodyEnd, Extra pixels tall) is removed from the clip so the
                            // selection tint stays off the preview text.
                            if (sheet.PreviewRowInfo.Visible)
                            {
                                int firstRow;
                                int lastRow;
                                if (cell.Row == -1)
                                {
                                    firstRow = 0;
                                    lastRow = sheet.RowCount - 1;
                                }
                                else
                                {
                                    firstRow = cell.Row;
                                    lastRow = cell.Row2;
                                }

                                int positionIndex = 0;
                                // A range starting before the first cached row is clamped to that
                                // row and scanning starts at index 0. Otherwise the segment index
                                // is looked up, and a negative result skips the exclusion.
                                if (firstRow > cacheRows[0].Index)
                                {
                                    cacheRows.FindSegmentIndex(firstRow, out positionIndex);
                                }
                                else
                                {
                                    firstRow = cacheRows[0].Index;
                                }

                                if (positionIndex >= 0)
                                {
                                    // lastRow is clamped to the last cached row, so the loop never
                                    // runs past the cache.
                                    lastRow = Math.Min(lastRow, cacheRows[cacheRowCount - 1].Index);
                                    if (firstRow <= lastRow)
                                    {
                                        AxisBand firstCache = cacheColumns[0];
                                        AxisBand lastCache = cacheColumns[cacheColumnsCount - 1];
                                        // The band spans all cached columns. In right-to-left
                                        // layout the last band holds the leftmost start, so the
                                        // roles of first and last swap. Example: left-to-right
                                        // bands from 0 to 300 give position 0 and width 300.
                                        int position = (rightToLeft ? lastCache.Start : firstCache.Start);
                                        int width2 = (rightToLeft ? firstCache.End : lastCache.End) - position;
                                        int segmentRow;
                                        // A do-while loop, so at least one segment is excluded. It
                                        // ends at the end of the cache or once a segment past
                                        // lastRow has been handled.
                                        do
                                        {
                                            rowSegment = cacheRows[positionIndex];
                                            segmentRow = rowSegment.Index;
                                            int posY = rowSegment.BodyEnd;
                                            int height2 = rowSegment.Extra;
                                            Rectangle previewBounds = new Rectangle(position, posY, width2, height2);
                                            graphics.ExcludeClip(previewBounds);
                                            positionIndex++;
                                        }
                                        while (segmentRow <= lastRow && positionIndex <= cacheRowCount - 1);
                                    }
                                }
                            }

                            // The renderer draws inside the clip built above, so excluded areas
                            // stay unpainted.
                            PaintSelectionRenderer(graphics, selectionBounds.X, selectionBounds.Y, selectionBounds.Width, selectionBounds.Height, IsFillHandleVisible(), lShowFocus: true, lDrawShadow: false, sheet.SelectionStyle);
                        }
                    }

                    graphics.Restore(selectionState);
                }
            }
            if (drawFocus)
            {
                // Table borders and filter buttons are drawn only on focus passes.
                PaintTableBordersAndFilters(graphics, pane, pane2);
            }
            IFormulaEditor2 cellEditor = ActiveCellEditor;
            // With a formula editor open, highlights are drawn only when a drawing layer exists.
            // Otherwise they depend on the control's p_ai and on user formulas. In both cases
            // primary highlights are drawn after secondary ones, so they end up on top.
            if (cellEditor != null)
            {
                if (HasDrawingLayer)
                {
                    PaintSelectionHighlights(graphics, pane, pane2);
                    PaintFocusIndicator(graphics, pane, pane2);
                    PaintSecondaryHighlights(graphics, pane, pane2);
                    PaintPrimaryHighlights(graphics, pane, pane2);
                }
            }
            else if (spreadControl.p_ai != null && spreadControl.HasUserFormulas)
            {
                PaintSecondaryHighlights(graphics, pane, pane2);
                PaintPrimaryHighlights(graphics, pane, pane2);
            }
            // m_act is called only outside edit mode, with no active windowless object and no
            // selected drawing objects on the worksheet.
            if (!EditMode && Owner.ActiveWindowlessObject == null
                && !((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects)
            {
                m_act(graphics, sheet, activeCellRow, activeCellColumn, pane, pane2);
            }

            if (indicatorHost != null)
            {
                PaintChartIndicators(graphics, pane, pane2, true);
            }

            // Touch-style focus is allowed only when the classic style is not forced and no
            // editing of any kind is in progress.
            bool canShowTouchFocus = !forceClassicStyle && !EditMode && editorControl == null && !spreadControl._shapeRenderer.IsFormulaEditing;
            // The touch indicator needs a visible fill handle, touch selection enabled and either
            // a selection block or focused select mode. Otherwise the classic renderer is used if
            // one is set.
            if (drawFocus && canShowTouchFocus && fillHandleVisible && ShouldPaintTouchSelection() && (hasSelectionBlock || selectModeFocused))
            {
                PaintFocusIndicator(graphics, pane, pane2, viewportBounds);
            }
            else if (drawFocus && FocusRenderer != null && !forceClassicStyle)
            {
                // -1 means no sheet is being edited. The classic focus is drawn only then or when
                // the edited sheet is the active one.
                if (EditingSheetViewIndex == -1 || EditingSheetViewIndex == ActiveSheetIndex)
                {
                    if (!IsModelessFormShowing)
                    {
                        // A second touch check is made here because this branch can be reached
                        // even when touch selection is on.
                        bool paintTouchSelection = ShouldPaintTouchSelection() && !EditMode;
                        if (!paintTouchSelection)
                        {
                            PaintActiveCellFocus(graphics,
                                sheet,
                                cacheRows,
                                cacheColumns,
                                dictionary,
                                HasVisibleSelectionBlock(),
                                IsSelectModeFocused(),
                                GetViewportRectangle(pane, pane2, true), pane, pane2);
                        }
                    }
                }
            }

            // During drag-drop, table resize or drag-fill, and only when the skin's cqd is set,
            // PaintFocusRect runs for every cached row and column pair. Example: 30 rows by 10
            // columns gives 300 calls, each with the first span starting at that cell.
            if (spreadControl.ActiveSkin.cqd != null)
            {
                if (isDragDropping || isTableResizing || IsDragFilling)
                {
                    if (cacheRowCount > 0 && cacheColumnsCount > 0)
                    {
                        for (int i = 0; i < cacheRowCount; i++)
                        {
                            rowSegment = cacheRows[i];
                            for (int j = 0; j < cacheColumnsCount; j++)
                            {
                                columnBand = cacheColumns[j];
                                CellSpan span = dictionary.FindFirstSpan(rowSegment.Index, columnBand.Index);
                                Rectangle cellBounds = GetCellRectangle(pane, pane2, rowSegment.Index, columnBand.Index);
                                PaintFocusRect(graphics, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height, rightToLeft, rowSegment.Index, columnBand.Index, drawFocus, pane, pane2, span, columnBand, rowSegment,
                                        height, width, focusH, focusW);
                            }
                        }
                    }
                }
            }

            if (drawFocus && spreadControl.ActiveWindowlessObject == null)
            {
                // View indices are mapped to model indices. A negative result, such as for a
                // missing active cell, skips the dynamic array outline.
                int modelRow = sheet.GetModelRowFromViewRow(activeCellRow);
                int modelColumn = sheet.GetModelColumnFromViewColumn(activeCellColumn);
                if (modelRow >= 0 && modelColumn >= 0)
                {
                    PaintDynamicArrayRange(graphics, pane, pane2, modelRow, modelColumn, viewportBounds);
                }
            }
            if (!forceClassicStyle)
            {
                if (drawFocus)
                {
                    FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer cacheEmbeddedShapeContainer = sheet.ControlContainer;
                    if (cacheEmbeddedShapeContainer != null
                        && cacheEmbeddedShapeContainer.Count > 0)
                    {
                        viewportX = GetViewportX(pane2);
                        viewportY = GetViewportY(pane);
                        int viewportWidth = GetViewportWidth(pane2, true);
                        int viewportHeight = GetViewportHeight(pane, true);
                        // The viewport is stretched by the left offset when the column pane equals
                        // activeRowPaneIndex or there are no horizontal pinned relations.
                        // Left-to-right also moves X left. Example: X 40, width 300, offset 12
                        // gives X 28, width 312. Right-to-left only widens.
                        if (pane2 == activeRowPaneIndex || !lColsPinned)
                        {
                            if (IsLeftToRight())
                            {
                                viewportX -= GetViewportLeftOffset(pane2);
                                viewportWidth += GetViewportLeftOffset(pane2);
                            }
                            else
                            {
                                viewportWidth += GetViewportLeftOffset(pane2);
                            }
                        }
                        // The same stretch applies vertically by the top offset, for anchorRow7 or
                        // when no vertical pinned relations exist.
                        if (pane == anchorRow7 || !lRowsPinned)
                        {
                            viewportY -= GetViewportTopOffset(pane);
                            viewportHeight += GetViewportTopOffset(pane);
                        }

                        if (viewportWidth > 0 && viewportHeight > 0)
                        {
                            Rectangle containerClipBounds = new Rectangle(viewportX, viewportY, viewportWidth, viewportHeight);
                            // The pane, offset and visible-range properties are set before Paint,
                            // which receives only the graphics and bounds.
                            cacheEmbeddedShapeContainer.RowPane = pane;
                            cacheEmbeddedShapeContainer.ColumnPane = pane2;
                            cacheEmbeddedShapeContainer.XOffset = viewportX;
                            cacheEmbeddedShapeContainer.YOffset = viewportY;
                            cacheEmbeddedShapeContainer.LeftColumn = GetViewportLeftColumn(pane2);
                            cacheEmbeddedShapeContainer.TopRow = GetViewportTopRow(pane);
                            cacheEmbeddedShapeContainer.RightColumn = GetViewportRightColumn(pane2);
                            cacheEmbeddedShapeContainer.BottomRow = GetViewportBottomRow(pane);
                            GraphicsState containerState = graphics.Save();
                            graphics.IntersectClip(containerClipBounds);
                            cacheEmbeddedShapeContainer.Paint(graphics, containerClipBounds);
                            graphics.Restore(containerState);
                        }
                    }
                }
                if (drawFocus)
                {
                    FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer cacheShapesContainer = sheet.DrawingContainer;
                    int drawingWidth;
                    int drawingHeight;
                    if (null != cacheShapesContainer && cacheShapesContainer.Count > 0)
                    {
                        // The shapes container is kept at the control's own size before every
                        // paint.
                        if (cacheShapesContainer.Width != spreadControl.Width)
                        {
                            cacheShapesContainer.Width = spreadControl.Width;
                        }

                        if (cacheShapesContainer.Height != spreadControl.Height)
                        {
                            cacheShapesContainer.Height = spreadControl.Height;
                        }

                        viewportX = GetViewportX(pane2);
                        viewportY = GetViewportY(pane);
                        int shapesWidth = GetViewportWidth(pane2, true);
                        int shapesHeight = GetViewportHeight(pane, true);
                        if (pane2 == activeRowPaneIndex || !lColsPinned)
                        {
                            if (IsLeftToRight())
                            {
                                viewportX -= GetViewportLeftOffset(pane2);
                                shapesWidth += GetViewportLeftOffset(pane2);
                            }
                            else
                            {
                                shapesWidth += GetViewportLeftOffset(pane2);
                            }
                        }
                        if (pane == anchorRow7 || !lRowsPinned)
                        {
                            viewportY -= GetViewportTopOffset(pane);
                            shapesHeight += GetViewportTopOffset(pane);
                        }

                        if (shapesWidth > 0 && shapesHeight > 0)
                        {
                            // The container's current view and panes are saved so that m_cm can be
                            // called again with them after PaintShapes.
                            SpreadView previousView = cacheShapesContainer.SpreadView;
                            int previousRowPane = cacheShapesContainer.RowPane;
                            int previousColumnPane = cacheShapesContainer.ColumnPane;
                            Rectangle shapesBounds = new Rectangle(viewportX, viewportY, shapesWidth, shapesHeight);
                            GraphicsState shapesState = graphics.Save();
                            graphics.IntersectClip(shapesBounds);
                            // The translation makes shape drawing relative to the viewport's
                            // top-left corner.
                            graphics.TranslateTransform(viewportX, viewportY);
                            // m_cm is called with this view and pane pair before either paint
                            // branch runs.
                            cacheShapesContainer.m_cm(this, pane, pane2, lInvalidate: false, lAdjustZoom: true);
                            if (IsSheetViewMissing())
                            {
                                cacheShapesContainer.OnPaintBackground(graphics, shapesBounds);
                                cacheShapesContainer.OnPaint(graphics, shapesBounds);
                            }
                            else
                            {
                                cacheShapesContainer.PaintShapes(graphics, shapesBounds, zoom);
                                cacheShapesContainer.m_cm(previousView, previousRowPane, previousColumnPane, lInvalidate: false, lAdjustZoom: true);
                            }
                            IsSheetViewMissing();
                            graphics.Restore(shapesState);
                        }
                    }

                    SheetDrawingController drawingController = spreadControl._shapeRenderer;
                    // The enhanced path runs only when the feature is on, drawing is available or
                    // hit testing is possible, and no pinned rows or columns exist. Its first
                    // layout supplies the width, height and origin that the notes layer uses
                    // below.
                    if (spreadControl.Features.EnhancedShapeEngine && (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing.IsAvailable() || drawingController.CanHitTest) && HasNoPinnedRegions())
                    {
                        CellBounds[] layouts = drawingController.BuildShapeLayouts(this, pane, pane2, sheet);
                        CellBounds primaryLayout = layouts[0];
                        // Each layout receives the current truncated clip bounds before it is
                        // passed to m_h.
                        primaryLayout._ac = Rectangle.Truncate(graphics.ClipBounds);
                        drawingWidth = primaryLayout._i;
                        drawingHeight = primaryLayout._j;
                        // The first layout is passed to m_h only when its size is positive. The
                        // layouts after it are passed regardless.
                        if (drawingWidth > 0 && drawingHeight > 0)
                        {
                            drawingController.EditHistory.m_h(context, ref primaryLayout);
                        }

                        if (layouts != null)
                        {
                            for (int i = 1; i < layouts.Length; i++)
                            {
                                CellBounds layout = layouts[i];
                                layout._ac = Rectangle.Truncate(graphics.ClipBounds);
                                drawingController.EditHistory.m_h(context, ref layout);
                            }
                        }

                        viewportX = primaryLayout._h;
                        viewportY = primaryLayout._g;
                    }
                    else
                    {
                        // Without the enhanced path, the notes geometry falls back to the plain
                        // viewport.
                        viewportX = GetViewportX(pane2);
                        viewportY = GetViewportY(pane);
                        drawingWidth = GetViewportWidth(pane2, true);
                        drawingHeight = GetViewportHeight(pane, true);
                    }

                    FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer cacheNotesContainer = sheet.NotesContainer;
                    if (cacheNotesContainer != null && cacheNotesContainer.ContainedObjects.Count > 0)
                    {
                        int notesWidth = drawingWidth;
                        int notesHeight = drawingHeight;
                        // The offset stretch differs here: right-to-left moves X right and narrows
                        // the width, unlike the control and shape layers.
                        if (pane2 == activeRowPaneIndex || !lColsPinned)
                        {
                            if (IsLeftToRight())
                            {
                                viewportX -= GetViewportLeftOffset(pane2);
                                notesWidth += GetViewportLeftOffset(pane2);
                            }
                            else
                            {
                                viewportX += GetViewportLeftOffset(pane2);
                                notesWidth -= GetViewportLeftOffset(pane2);
                            }
                        }
                        if (pane == anchorRow7 || !lRowsPinned)
                        {
                            viewportY -= GetViewportTopOffset(pane);
                            notesHeight += GetViewportTopOffset(pane);
                        }
                        if (notesWidth > 0 && notesHeight > 0)
                        {
                            Rectangle notesBounds = new Rectangle(viewportX, viewportY, notesWidth, notesHeight);
                            // Limiting the notes bounds to the widened clip keeps background and
                            // paint work to the area being redrawn.
                            notesBounds.Intersect(clipBoundsExtent);
                            cacheNotesContainer.RowPane = pane;
                            cacheNotesContainer.ColumnPane = pane2;
                            cacheNotesContainer.XOffset = viewportX;
                            cacheNotesContainer.YOffset = viewportY;
                            cacheNotesContainer.LeftColumn = GetViewportLeftColumn(pane2);
                            cacheNotesContainer.TopRow = GetViewportTopRow(pane);
                            cacheNotesContainer.RightColumn = GetViewportRightColumn(pane2);
                            cacheNotesContainer.BottomRow = GetViewportBottomRow(pane);
                            cacheNotesContainer.TopOffset = GetViewportTopOffset(pane);
                            cacheNotesContainer.LeftOffset = GetViewportLeftOffset(pane2);
                            GraphicsState notesState = graphics.Save();
                            // The notes are clipped only in touch status. Otherwise they may draw
                            // outside notesBounds.
                            if (IsTouchStatus)
                            {
                                graphics.IntersectClip(notesBounds);
                            }
                            graphics.TranslateTransform(viewportX, viewportY);
                            // Reverts the scale dimension and zoom factor that are changed temporarily
                            Dictionary<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]> dictScaleDimAndZoomFactor = new Dictionary<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]>();
                            // When the sheet view is present, each note is rescaled for this
                            // paint: the anchor is scaled by zoom divided by the note's own zoom
                            // factor. Example: zoom 1.5, factor 1.0 and anchor (100,40) give
                            // (150,60). In right-to-left layout the anchor X is shifted first.
                            if (!IsSheetViewMissing())
                            {
                                foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote drawing in cacheNotesContainer.ContainedObjects)
                                {
                                    Point anchorPoint = drawing.AnchorPoint;
                                    drawing.cameraDrawing = true;
                                    float xz = zoom / drawing.ZoomFactor;
                                    if (IsRightToLeft() && sheet != null)
                                    {
                                        anchorPoint = new Point(anchorPoint.X - (drawingWidth - (int)(notesWidth * (drawing.ZoomFactor / zoom))), anchorPoint.Y);
                                    }
                                    anchorPoint.X = (int)(anchorPoint.X * xz);
                                    anchorPoint.Y = (int)(anchorPoint.Y * xz);
                                    drawing.AnchorPoint = anchorPoint;
                                    drawing.cameraDrawing = true;
                                    // The note's current temporary zoom and scale values are
                                    // stored before being overwritten, so the loop after painting
                                    // can put them back.
                                    drawing.GetTemporaryZoomFactorAndScaleDimension(out float dimensionZoomFactor, out float zoomFactorScale);
                                    dictScaleDimAndZoomFactor.Add(drawing, new float[2] { dimensionZoomFactor, zoomFactorScale });
                                    // The scale is the graphics DPI relative to 96. At 144 DPI
                                    // this gives 1.5.
                                    drawing.SetTemporaryZoomFactorAndScaleDimension(zoom, graphics.DpiX / 96f);
                                }
                            }
                            cacheNotesContainer.OnPaintBackground(graphics, notesBounds);
                            cacheNotesContainer.OnPaint(graphics, notesBounds);
                            // Each rescaled note gets its stored zoom and scale back and
                            // cameraDrawing cleared. When the sheet view is missing, the
                            // dictionary is empty and nothing is reset.
                            foreach (KeyValuePair<FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, float[]> item in dictScaleDimAndZoomFactor)
                            {
                                FarPoint.Win.Spread.DrawingSpace.Internal.CellNote key = item.Key;
                                key.cameraDrawing = false;
                                key.SetTemporaryZoomFactorAndScaleDimension(item.Value[0], item.Value[1]);
                            }
                            graphics.Restore(notesState);
                        }
                    }
                }
            }

            if (drawFocus)
            {
                // A modeless form takes precedence, so the UI-copy selection is drawn only when
                // none is showing.
                if (IsModelessFormShowing)
                {
                    PaintSelection2(graphics, pane, pane2, lIsUICopying: false);
                }
                else if (IsUICopySelecting != 0)
                {
                    PaintSelection2(graphics, pane, pane2, lIsUICopying: true);
                }

                PaintConditionalFormats(sheet, graphics, cacheRows, cacheColumns, dictionary, zoom);
            }
            // The drop-down button is drawn only when the sheet view is missing, on focus passes,
            // and for the active row and column pane pair.
            if (IsSheetViewMissing() & drawFocus && pane == activeRowPane && pane2 == activeColumnPane)
            {
                PaintDropDownButton(graphics, drawFocus, pane, pane2, lOverall: false, sheet, cacheRows, cacheColumns, dictionary, zoom, clipBoundsExtent);
            }

            // Validation markers are drawn on every pass. drawFocus is passed as the design-time
            // flag.
            PaintValidationMarkers(graphics, pane, pane2, lOverall: false, sheet, cacheRows, cacheColumns, dictionary, zoom, lDesignTime: drawFocus);
            // The hit button requires the calculation engine's CalcFeatures value to include bit
            // 8, an unprotected sheet, and IsAdjacentCell to accept this pane relative to the
            // active one.
            if (((int)spreadControl.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & 8) != 0 && !sheet.Protect && IsAdjacentCell(pane, pane2, activeRowPane, activeColumnPane, layoutColumnCount, layoutRowCount))
            {
                PaintHitButton(graphics, lOverall: false, sheet, pane, pane2, cacheRows, cacheColumns, dictionary, zoom, clipBoundsExtent);
            }

            if (drawFocus && IsSheetViewMissing())
            {
                PaintDragFillButton(context);
            }

            // Restores the state saved at the start, undoing the intersect clip applied when the
            // sheet view is missing.
            graphics.Restore(state);
        }

        /// <summary>
        /// Returns true only when neither pinned rows nor pinned columns are available.
        /// </summary>
        internal bool HasNoPinnedRegions()
        {
            if (IsPinnedRowAvailable())
            {
                return false;
            }
            if (IsPinnedColumnAvailable())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exits without touching the ref arguments unless both the row pane and the column pane
        /// match the active pane or sit next to it. A pane counts as next to the active one for the
        /// pairs (-1,0), (0,-1), (count-1,count) and (count,count-1). Example: rowPaneCount 2,
        /// rowPane 1 and activeRowPane 2 match. When neither a drag-drop nor a drag-fill is in
        /// progress, the arguments are also left unchanged.
        /// </summary>
        private void GetSelectionBounds(CellPaintingContext context, int rowPaneCount, int columnPaneCount, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            SheetView sheet = context.sheetView;
            int rowPane = context.firstRowOffset;
            int columnPane = context.firstColumnOffset;
            int activeRowPane = GetActiveRowPane();
            int activeColumnPane = GetActiveColumnPane();
            if (rowPane != activeRowPane &&
                (rowPane != -1 || activeRowPane != 0) &&
                (rowPane != 0 || activeRowPane != -1) &&
                (rowPane != rowPaneCount - 1 || activeRowPane != rowPaneCount) &&
                (rowPane != rowPaneCount || activeRowPane != rowPaneCount - 1) ||
                columnPane != activeColumnPane &&
                (columnPane != -1 || activeColumnPane != 0) &&
                (columnPane != 0 || activeColumnPane != -1) &&
                (columnPane != columnPaneCount - 1 || activeColumnPane != columnPaneCount) &&
                (columnPane != columnPaneCount || activeColumnPane != columnPaneCount - 1))
            {
                return;
            }
            // A negative drag end row or column means the whole axis: 0 up to RowCount or
            // ColumnCount.
            if (isDragDropping)
            {
                if (dragEndRow >= 0)
                {
                    row = dragEndRow;
                    rowCount = dragRowSpan;
                }
                else
                {
                    row = 0;
                    rowCount = sheet.RowCount;
                }
                if (dragEndColumn >= 0)
                {
                    // A known drag end column sets the column pair from dragEndColumn and
                    // lastRowIndex and returns at once.
                    column = dragEndColumn;
                    columnCount = lastRowIndex;
                    return;
                }
                column = 0;
                columnCount = sheet.ColumnCount;
            }
            else if (IsDragFilling)
            {
                // Drag-fill follows the same pattern, using the last fill row, column and span
                // values. Negative indices again select the whole axis.
                if (LastFillRow >= 0)
                {
                    row = LastFillRow;
                    rowCount = LastFillRowSpan;
                }
                else
                {
                    row = 0;
                    rowCount = sheet.RowCount;
                }
                if (LastFillColumn >= 0)
                {
                    column = LastFillColumn;
                    columnCount = LastFillColumnSpan;
                }
                else
                {
                    column = 0;
                    columnCount = sheet.ColumnCount;
                }
            }
        }
        #endregion
    }
}
