/*
 * Paints one pane of a sheet, picked by its row and column viewport indexes, either on screen or
 * to another output target. It also holds helpers that the cell painting path uses to place cells
 * and choose text layout. PaintSheet drives the pass: it measures gridlines and collapsed borders,
 * fills the default background and background image, and hands each visible row segment to
 * PaintCellRange with rotated-text runs from the rotation cache. After the rows it paints child
 * views, preview rows, gray filler outside the cells and page breaks. ResolveColumnSpan and
 * ResolveCellSpan build column bands for indexes missing from the visible band list.
 * ComputeCellFrame, NeedsRepaint, ResolveHorizontalAlignment and ApplyTextRotation turn a span,
 * editor state and a style format into a cell frame, a repaint decision, an alignment and an
 * orientation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Paints the pane for rowViewport and columnViewport. onScreen chooses interactive
        /// painting, with clip culling, the active cell, selection, gray filler, page breaks and
        /// child views, over output painting, where every row in rows goes to PaintCellRange and
        /// drop-down buttons are added afterward. The Graphics state is saved before any clipping
        /// and restored at the end. Span bitmaps created during the row loop are disposed before
        /// the method continues.
        /// </summary>
        private void PaintSheet(bool onScreen, CellPaintingContext context, int rowViewport, int columnViewport, TextRotationCache rotationCache, GridLayout layout, SegmentList expandedRows, SegmentList rows, AxisBandList columns, SpanList2 spans, Rectangle bounds, SheetView sheet, bool mirrored, RalraNo spread, bool paintFlag, bool reserved, bool drawFlag, int leftOffset, int topOffset, int selectionRowViewport, int selectionColumnViewport, AxisBandList allColumns, int level, VisualStyles visualStyles, float zoom, float zoomY, bool paintBackgroundImage, bool paintSection)
        {
            Graphics graphics = ((SpreadWindowGraphics) context.nativeGraphics).DeviceContext as Graphics;
            GridLine horizontalGridLine = sheet.HorizontalGridLine;
            GridLine verticalGridLine = sheet.VerticalGridLine;
            int gridWidth = 0;
            int gridInsetX = 0;
            int gridSize = 0;
            int gridInsetY = 0;
            // gridSize, gridWidth and the two insets come from the sheet's gridline settings. They
            // feed the collapsed border margins below and every PaintCellRange call.
            GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridSize, out gridWidth, out gridInsetX, out gridInsetY);
            int borderRight = 0;
            int borderLeft = 0;
            int borderBottom = 0;
            // These three sizes widen the paint area, so cells whose collapsed borders reach
            // across the clip edge are still painted.
            GetCollapsedBorderSizes(gridWidth, gridInsetX, gridInsetY, out borderRight, out borderLeft, out borderBottom);
            bool hasVerticalChildren = HasVerticalChildRelations();
            bool hasHorizontalChildren = HasHorizontalChildRelations();
            SheetSegment row = null;
            AxisBand column = null;
            GraphicsState savedState = null;
            // Removing before adding means GetCustomIcon is registered once however often this
            // runs; it is detached again near the end of the method.
            sheet.CustomIconRequested -= GetCustomIcon;
            sheet.CustomIconRequested += GetCustomIcon;
            int selStartRow = 0;
            int selStartColumn = 0;
            int selEndRow = 0;
            int selEndColumn = 0;
            int childX = 0;
            int childY = 0;
            OperationMode operationMode = sheet.EffectiveOperationMode;
            Rectangle viewport = new Rectangle();
            Rectangle clip = new Rectangle();
            Rectangle paintArea = new Rectangle();
            List<CellSpan> visibleSpans = new List<CellSpan>();
            // Viewport, clip and visible spans are filled only on screen with a layout. When
            // printing they stay empty, and the row test below skips culling so the empty
            // rectangles do not drop rows.
            if (onScreen && layout != null)
            {
                viewport = new Rectangle(layout.GetRowStart(columnViewport), layout.GetColumnStart(rowViewport), layout.GetRowSize(columnViewport), layout.GetColumnSize(rowViewport));
                clip = Rectangle.Truncate(graphics.ClipBounds);
                // paintArea is the clip grown by borderLeft on the left, borderRight on the right
                // and borderBottom at the bottom. For example, a clip of (100, 50, 200, 80) with
                // borderLeft 1, borderRight 2 and borderBottom 1 gives (99, 50, 203, 81).
                paintArea = new Rectangle(clip.X - borderLeft, clip.Y, clip.Width + borderRight + borderLeft, clip.Height + borderBottom);
                visibleSpans = GetSpansInRectangle(viewport, spans);
            }
            int activeRow = -1;
            int activeColumn = -1;
            int altRowCount = sheet.StyleModel.AltRowCount;
            SelectionStyles selectionStyle = SelectionStyles.None;
            bool isProtected = sheet.Protect;
            // The active cell and selection style are read only for screen painting. Printing
            // passes -1 and SelectionStyles.None to PaintCellRange.
            if (onScreen)
            {
                activeRow = sheet.ActiveRowIndex;
                activeColumn = sheet.ActiveColumnIndex;
                selectionStyle = sheet.SelectionStyle;
            }
            // The selection model is fetched only when painting on screen and IsSheetViewMissing
            // returns true; otherwise it stays null.
            bool paintSelection = onScreen && IsSheetViewMissing();
            ISheetSelectionModel selectionModel = paintSelection ? sheet.SelectionModel : null;
            ISheetDataModel dataModel = sheet.DataModel;
            int rowCount = sheet.RowCount;
            int columnCount = sheet.ColumnCount;
            // This Save pairs with the Restore at the end of the method, which undoes the
            // IntersectClip made for selection painting.
            savedState = graphics.Save();
            IFocusIndicatorRenderer focusRenderer = paintSelection ? this.FocusRenderer : null;
            // The device context is released right after the capability query, because a Graphics
            // cannot draw while its HDC is held. The result is passed to every PaintCellRange
            // call.
            IntPtr hdc = graphics.GetHdc();
            SpanKind deviceTechnology = (SpanKind) VisualStyle.GetDeviceCaps(hdc, 2);
            graphics.ReleaseHdc(hdc);
            if (paintSelection)
            {
                graphics.IntersectClip(viewport);
            }
            int visibleRowCount = rows.Count;
            int visibleColumnCount = columns.Count;
            bool hasChildRows = false;
            if (onScreen)
            {
                // Expanded child rows let painting go ahead even without visible columns, but only
                // on screen in the pane where both viewport indexes are 0.
                hasChildRows = sheet.ChildRelationCount > 0 && expandedRows != null && expandedRows.Count > 0 && rowViewport == 0 && columnViewport == 0;
            }
            // `|` binds tighter than `&&`, so this reads: (rows and columns visible, or
            // hasChildRows) and the sheet has at least one row. Otherwise an on-screen viewport is
            // filled gray.
            if ((visibleRowCount > 0 && visibleColumnCount > 0) | hasChildRows && rowCount > 0)
            {
                if (paintSelection)
                {
                    // Selection bounds are gathered here and passed to the PaintSheet overload
                    // after the rows are painted.
                    GetSelectionBounds(context, selectionRowViewport, selectionColumnViewport, ref selStartRow, ref selStartColumn, ref selEndRow, ref selEndColumn);
                }
                int previewWidth = 0;
                if (sheet.PreviewRowInfo.Visible)
                {
                    // On screen the preview width is the GetColumnOffsetWidth result scaled by
                    // zoom and truncated, so 400 at zoom 1.5 gives 600. Printing uses the full
                    // bounds width.
                    previewWidth = (int) (onScreen ? GetColumnOffsetWidth(sheet, layout.RowCount, columnViewport) * zoom : bounds.Width);
                }
                // Conditional formats are applied only when the data model is not an IGroupSupport
                // and at least one rule exists.
                bool hasConditionalFormats = !(sheet.DataModel is IGroupSupport) && sheet.ConditionalFormatting != null && sheet.ConditionalFormatting.Count > 0;
                // spanStart, spanEnd and hasSpanRange start unset and are updated by reference
                // inside PaintCellRange. A span range found on one row can therefore narrow the
                // column range of the following rows.
                int spanStart = -1;
                int spanEnd = -1;
                bool hasSpanRange = false;
                Dictionary<CellSpan, Bitmap[]> spanBitmaps;
                // Outside classic style, the default style's fill color is painted under the cells
                // across the visible range bounds. With no rows or columns, fillBounds stays empty
                // and nothing is filled.
                if (!forceClassicStyle)
                {
                    GrapeCity.Spreadsheet.Fill defaultFill = sheet.GetCellStyleFormat(-1, -1, false).Fill;
                    Color backColor = defaultFill.GetBackColorFromFill((GrapeCity.Spreadsheet.Workbook) sheet.Worksheet.p_f, false);
                    if (!backColor.IsEmpty)
                    {
                        Rectangle fillBounds = Rectangle.Empty;
                        if (rows.Count > 0 && columns.Count > 0)
                        {
                            Point fillOrigin;
                            ComputeRangeBounds(sheet, rows, columns, zoom, zoomY, mirrored, out fillBounds, out fillOrigin, rowViewport, columnViewport);
                        }
                        using (Brush brush = new SolidBrush(backColor))
                        {
                            graphics.FillRectangle(brush, fillBounds);
                        }
                    }
                }
                // The background image is drawn only for sheets without child relations. It is
                // positioned from the origin ComputeRangeBounds returns and clipped to the
                // rectangle it returns.
                if (paintBackgroundImage && sheet.BackgroundImage != null && sheet.ChildRelationCount == 0 && !forceClassicStyle)
                {
                    Point imageOrigin = Point.Empty;
                    Rectangle imageBounds = Rectangle.Empty;
                    Rectangle imageClip = Rectangle.Empty;
                    imageClip = ComputeRangeBounds(sheet, rows, columns, zoom, zoomY, mirrored, out imageBounds, out imageOrigin, rowViewport, columnViewport);
                    DrawImageLayoutClipped(graphics, sheet.BackgroundImage, sheet.BackgroundImageLayout, Color.Empty, imageBounds, viewport, imageOrigin, mirrored, imageClip, true);
                }
                // With enhanced border collapse, gridlines are painted through a border layout
                // engine before any cell. StartPainting and StopPainting bracket that section
                // pass.
                if (spreadControl.UsesEnhancedBorderCollapse())
                {
                    context.subType = default(GrapeCity.Spreadsheet.WorksheetSubType);
                    GrapeCity.Spreadsheet.UI.BorderLayoutEngine borderLayout = GetBorderLayoutEngine(sheet, rowViewport, columnViewport);
                    borderLayout.PaintGridlines = true;
                    context.BorderLayout = borderLayout;
                    context.BorderLayout.StartPainting();
                    PaintSheetSection(context, false, paintSection, true);
                    context.BorderLayout.StopPainting();
                }
                // PaintCellRange fills this dictionary across all rows of the pass. It is emptied
                // and its bitmaps disposed right after the loop.
                spanBitmaps = new Dictionary<CellSpan, Bitmap[]>();
                for (int rowIndex = 0; rowIndex < visibleRowCount; rowIndex++)
                {
                    row = rows[rowIndex];
                    bool hasChildren;
                    // A row is painted when printing, when it overlaps the widened paint area, or
                    // when ContainsRowInSpans finds it inside a visible span.
                    if (!onScreen || (onScreen && row.OverlapsTotal(paintArea) || ContainsRowInSpans(visibleSpans, row)))
                    {
                        int sheetRow = row.Index;
                        int firstColumn = 0;
                        int lastColumn = visibleColumnCount;
                        // Once a span range is known, later rows paint only columns spanStart
                        // through spanEnd; adding 1 makes the end exclusive. A frozen split keeps
                        // the full column range.
                        if (hasSpanRange && spanStart > -1 && !hasFrozenSplit)
                        {
                            firstColumn = spanStart;
                            lastColumn = spanEnd + 1;
                        }
                        // Runs are looked up for this row across the index range of the chosen
                        // bands. For bands with indexes 3 and 7 the length is 7 - 3 + 1 = 5. Both
                        // lookups yield null when there are no columns or no rotation cache.
                        List<OrderedEntry<RotatedRun>> rotatedRuns = visibleColumnCount > 0 && rotationCache != null ? rotationCache.RowRuns.m_k(row.Index, columns[firstColumn].Index, columns[lastColumn - 1].Index - columns[firstColumn].Index + 1) : null;
                        List<OrderedEntry<ColumnRun>> columnRuns = visibleColumnCount > 0 && rotationCache != null ? rotationCache.ColumnRuns.m_k(row.Index, columns[firstColumn].Index, columns[lastColumn - 1].Index - columns[firstColumn].Index + 1) : null;
                        bool hasRotatedRuns = rotatedRuns != null;
                        bool hasColumnRuns = columnRuns != null;
                        PaintCellRange(context, firstColumn, lastColumn, columns, allColumns, spans, onScreen, ref hasSpanRange, ref spanStart, ref spanEnd, paintArea, sheetRow, row, deviceTechnology, borderRight, borderLeft, borderBottom, leftOffset, topOffset, rowViewport, columnViewport, sheet, spread, paintFlag, visualStyles, activeColumn, activeRow, hasConditionalFormats, hasRotatedRuns, hasColumnRuns, rotatedRuns, columnRuns, zoom, verticalGridLine, horizontalGridLine, layout, drawFlag, selectionStyle, selectionModel, isProtected, operationMode, mirrored, gridWidth, gridInsetX, gridSize, gridInsetY, level, selStartRow, selStartColumn, selEndRow, selEndColumn, true, true, false, true, false, null, spanBitmaps, rows, visibleSpans);
                    }
                    hasChildren = false;
                    if (onScreen)
                    {
                        // PaintChildViews advances childX and childY by reference, and the updated
                        // childY positions the preview row painted next.
                        hasChildren = PaintChildViews(sheet, graphics, expandedRows, layout, columns, viewport, mirrored, rowViewport, columnViewport, clip, row, rowIndex, ref childX, ref childY);
                    }
                    PaintPreviewRow(sheet, graphics, hasChildren, row, columns, viewport, columnViewport, mirrored, childY, previewWidth);
                }

                // Each bitmap array is walked backward, with every slot nulled before its bitmap
                // is disposed, so no disposed bitmap remains in a slot.
                foreach (Bitmap[] bitmaps in spanBitmaps.Values)
                {
                    if (bitmaps != null)
                    {
                        for (int i1 = bitmaps.Length - 1; i1 >= 0; i1--)
                        {
                            Bitmap bitmap = bitmaps[i1];
                            bitmaps[i1] = null;
                            if (bitmap != null)
                            {
                                bitmap.Dispose();
                            }
                        }
                    }
                }
                spanBitmaps.Clear();

                if (onScreen)
                {
                    // On screen, viewport areas not covered by cells are filled gray. This covers
                    // the space beside the column bands for each row, below the last row or its
                    // preview content, and above the first row.
                    if (rows.Count > 0)
                    {
                        row = rows[rows.Count - 1];
                        // Extra is read from the last row before that row may be swapped for its
                        // expanded entry. It is added to the bottom only when preview rows are
                        // shown.
                        int extraHeight;
                        extraHeight = row.Extra;
                        // For an expanded last row, the entry at the same position in expandedRows
                        // supplies the bottom edge instead of the plain row segment.
                        if (row.Index > -1 && 0 <= rowViewport && sheet.IsRowExpanded(row.Index))
                        {
                            row = expandedRows[rows.Count - 1];
                        }
                        int start = -1;
                        int end = -1;
                        // Left to right, start is the right edge of the last band and end is the
                        // left edge of the first. Right to left, start is the right edge of the
                        // first band and end is the left edge of the last. column ends as the
                        // first band, or null with no columns.
                        if (columns.Count > 0)
                        {
                            column = columns[columns.Count - 1];
                            if (IsLeftToRight())
                            {
                                start = column.Start + column.Size;
                            }
                            else
                            {
                                end = column.Start;
                            }
                        }
                        else
                        {
                            column = null;
                        }
                        if (columns.Count > 0)
                        {
                            column = columns[0];
                            if (IsLeftToRight())
                            {
                                end = column.Start;
                            }
                            else
                            {
                                start = column.Start + column.Size;
                            }
                        }
                        SheetSegment currRow = null;
                        SheetSegment firstRow;
                        if (IsLeftToRight())
                        {
                            for (int j1 = 0, count = rows.Count; j1 < count; j1++)
                            {
                                currRow = rows[j1];
                                if (column == null)
                                {
                                    PaintGrayArea(graphics, viewport.X, currRow.Origin, viewport.Width, currRow.Size);
                                }
                                else
                                {
                                    // Example: viewport X 0 and width 500, with bands covering 20
                                    // to 420, gives start 420 and end 20. Gray then fills 420 to
                                    // 500 and 0 to 20 of this row.
                                    if (start < viewport.Right)
                                    {
                                        PaintGrayArea(graphics, start, currRow.Origin, viewport.Right - start, currRow.Size);
                                    }
                                    if (end > viewport.Left)
                                    {
                                        PaintGrayArea(graphics, viewport.Left, currRow.Origin, end - viewport.X, currRow.Size);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The mirrored loop applies the same two fills, using the start and
                            // end chosen above for right-to-left layout.
                            for (int j2 = 0, count = rows.Count; j2 < count; j2++)
                            {
                                currRow = rows[j2];
                                if (column == null)
                                {
                                    PaintGrayArea(graphics, viewport.X, currRow.Origin, viewport.Width, currRow.Size);
                                }
                                else
                                {
                                    if (start < viewport.Right)
                                    {
                                        PaintGrayArea(graphics, start, currRow.Origin, viewport.Right - start, currRow.Size);
                                    }
                                    if (end > viewport.Left)
                                    {
                                        PaintGrayArea(graphics, viewport.Left, currRow.Origin, end - viewport.X, currRow.Size);
                                    }
                                }
                            }
                        }
                        if (sheet.PreviewRowInfo.Visible)
                        {
                            // previewBottom adds the last row's Extra height, so gray begins below
                            // any preview content.
                            int previewBottom = row.Origin + row.Size + extraHeight;
                            if (previewBottom < viewport.Y + viewport.Height)
                            {
                                PaintGrayArea(graphics, viewport.X, previewBottom, viewport.Width, viewport.Y + viewport.Height - previewBottom);
                            }
                        }
                        else if (row.Origin + row.Size < viewport.Y + viewport.Height)
                        {
                            PaintGrayArea(graphics, viewport.X, row.Origin + row.Size, viewport.Width, viewport.Y + viewport.Height - (row.Origin + row.Size));
                        }
                        firstRow = rows[0];
                        // Gray also fills any gap between the viewport top and the first row.
                        if (firstRow.Origin > viewport.Top)
                        {
                            PaintGrayArea(graphics, viewport.X, viewport.Top, viewport.Width, firstRow.Origin - viewport.Y);
                        }
                    }
                    // With no columns, gray starts below the last row. For an expanded last row it
                    // also adds the MeasureViewWidth result of each child view found. It never
                    // starts above the viewport top.
                    if (sheet.ColumnCount == 0)
                    {
                        int ymin = 0;
                        int segmentCount = rows.Count;
                        if (segmentCount > 0)
                        {
                            SheetSegment rowInfo = rows[segmentCount - 1];
                            ymin = rowInfo.Origin + rowInfo.Size;
                            if (sheet.IsRowExpanded(rowInfo.Index))
                            {
                                for (int childIndex = 0, childCount = sheet.ChildRelationCount; childIndex < childCount; childIndex++)
                                {
                                    SheetView childView = sheet.FindChildView(rowInfo.Index, childIndex);
                                    if (childView != null)
                                    {
                                        ymin += MeasureViewWidth(childView);
                                    }
                                }
                            }
                        }
                        // Example: viewport Y 100 and height 300, with a last row ending at 250
                        // and no children, gives childY 250 and a gray block 150 high.
                        childY = Math.Max(viewport.Y, ymin);
                        PaintGrayArea(graphics, viewport.X, childY, viewport.Width, viewport.Height - (childY - viewport.Y));
                        if (segmentCount > 0)
                        {
                            SheetSegment topSegment = rows[0];
                            if (topSegment.Origin > viewport.Top)
                            {
                                PaintGrayArea(graphics, viewport.X, viewport.Top, viewport.Width, topSegment.Origin - viewport.Y);
                            }
                        }
                    }
                }
            }
            else
            {
                if (onScreen)
                {
                    PaintGrayArea(graphics, viewport.X, viewport.Y, viewport.Width, viewport.Height);
                }
            }
            // Drop-down buttons are painted here only for output that is not on screen.
            if (!onScreen)
            {
                PaintDropDownButton(graphics, onScreen, rowViewport, columnViewport, false, sheet, rows, columns, spans, zoom, paintArea);
            }
            // On screen, page breaks are drawn from the row and column break lists held on the
            // painting context.
            if (onScreen)
            {
                List<int> rowBreaks = context.RowBreaks;
                List<int> columnBreaks = context.ColumnBreaks;
                DrawPageBreaks(graphics, rowViewport, columnViewport, rowBreaks, columnBreaks);
            }
            // Without enhanced border collapse, the PaintSheet overload runs on screen with the
            // selection bounds gathered earlier.
            if (!spreadControl.UsesEnhancedBorderCollapse() & onScreen)
            {
                PaintSheet(context, onScreen, selStartRow, selStartColumn, selEndRow, selEndColumn, zoom);
            }
            sheet.CustomIconRequested -= GetCustomIcon;
            if (visibleSpans != null)
            {
                visibleSpans.Clear();
                visibleSpans = null;
            }
            // Restoring removes the clip intersection and any other state changes made since the
            // Save.
            graphics.Restore(savedState);
        }

        /// <summary>
        /// Outlines the dynamic array range that contains the given cell, using the active skin's
        /// renderer. The outline is drawn only for a multi-cell range that lies inside the sheet
        /// and intersects the pane. The graphics state is saved before and restored after the clip
        /// change.
        /// </summary>
        private void PaintDynamicArrayRange(Graphics graphics, int rowViewport, int columnViewport, int row, int column, Rectangle viewport)
        {
            SheetView sheet = GetSheetView();
            // Nothing is drawn for group-supporting data models, while a different sheet view is
            // being edited, while drawing objects are selected, or when HasSheetView returns true.
            if ((sheet.DataModel is IGroupSupport) || (editingSheetView != null && editingSheetView != sheet)
                                               || (((GrapeCity.Spreadsheet.Worksheet) sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects
                                               || HasSheetView())
                                               )
            {
                return;
            }
            GrapeCity.Spreadsheet.Reference range = ((GrapeCity.Spreadsheet.Worksheet) sheet.Worksheet).GetDynamicArrayRange(row, column, false, false);
            if (!range.IsEmpty() && !range.IsOneCell())
            {
                // A negative Column marks an error range and selects the error renderer. The
                // bitwise complement then recovers the real column, for example ~(-4) = 3.
                bool isError = range.Column < 0;
                ISelectionRenderer renderer = isError ? spreadControl.ActiveSkin.DynamicArrayErrorRenderer : spreadControl.ActiveSkin.DynamicArrayRenderer;
                if (renderer == null)
                {
                    return;
                }
                if (isError)
                {
                    range.Column = ~range.Column;
                }
                // Ranges that reach past the sheet's row or column count are not drawn.
                if (range.Row2 >= sheet.RowCount || range.Column2 >= sheet.ColumnCount)
                {
                    return;
                }
                SegmentList rowSegments = GetRowPane(rowViewport, true);
                AxisBandList columnBands = GetColumnPane(columnViewport, true);
                // The pane needs at least one row segment and one column band to compare the range
                // against.
                if (rowSegments == null || rowSegments.Count == 0 || columnBands == null || columnBands.Count == 0)
                {
                    return;
                }
                // The viewport parameter is overwritten with the pane rectangle computed here.
                viewport = GetViewportRectangle(rowViewport, columnViewport, false);
                int firstColumn = columnBands != null && columnBands.Count > 0 ? columnBands[0].Index : 0;
                int lastColumn = columnBands != null && columnBands.Count > 0 ? columnBands[columnBands.Count - 1].Index : 0;
                int firstRow = rowSegments != null && rowSegments.Count > 0 ? rowSegments[0].Index : 0;
                int lastRow = rowSegments != null && rowSegments.Count > 0 ? rowSegments[rowSegments.Count - 1].Index : 0;
                // The visible range spans the first to last band and segment indexes, so this test
                // works on indexes only. The rectangle check below decides pixel overlap.
                GrapeCity.Spreadsheet.Reference visibleRange = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
                GraphicsState state = graphics.Save();
                if (range.IsIntersected(ref visibleRange))
                {
                    Rectangle rangeBounds = ComputeRangeRectangle(range.Row, range.Column, range.Row2, range.Column2, rowViewport, columnViewport, false, false);
                    graphics.SetClip(viewport, CombineMode.Replace);
                    GridLine horizontalGridLine = sheet.HorizontalGridLine;
                    GridLine verticalGridLine = sheet.VerticalGridLine;
                    int gridWidth = 0;
                    int gridInsetX = 0;
                    int gridSize = 0;
                    int gridInsetY = 0;
                    GetGridLineSizes(sheet, verticalGridLine, horizontalGridLine, out gridSize, out gridWidth, out gridInsetX, out gridInsetY);
                    // Growing by the grid insets moves the top-left corner back over the gridline.
                    // A range at (200, 40) with both insets 1 becomes (199, 39) and one pixel
                    // wider and taller.
                    rangeBounds.X -= gridInsetX;
                    rangeBounds.Width += gridInsetX;
                    rangeBounds.Y -= gridInsetY;
                    rangeBounds.Height += gridInsetY;
                    if (rangeBounds.IntersectsWith(viewport))
                    {
                        renderer.PaintSelection(graphics, rangeBounds.X, rangeBounds.Y, rangeBounds.Width, rangeBounds.Height);
                    }
                }
                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Returns the visible band for column. If column is missing from the list, it builds a
        /// band from the run's geometry and width instead. Columns before anchorColumn are placed
        /// relative to the entry's Extent column, and the rest relative to its FirstIndex column.
        /// </summary>
        private AxisBand ResolveColumnSpan(OrderedEntry<ColumnRun> entry, AxisBandList columns, SheetView sheet, float zoom, int anchorColumn, int endColumn, int column, bool leading)
        {
            AxisBand band = columns.FindByIndex(column);
            if (band == null)
            {
                int start = 0;
                ColumnRun run = entry.Value;
                if (column < anchorColumn)
                {
                    int lastIndex = entry.Extent;
                    AxisBand lastBand = columns.FindByIndex(lastIndex);
                    int offset = 0;
                    // If the Extent column is not in the list, the last band is used and the
                    // zoomed widths of the columns after it through Extent are added, each rounded
                    // up. Widths 50 and 60 at zoom 1.5 add 75 + 90 = 165.
                    if (lastBand == null)
                    {
                        lastBand = columns[columns.Count - 1];
                        for (int index = lastBand.Index + 1; index <= lastIndex; index++)
                        {
                            offset += DoubleMath.CeilToInt(sheet.GetColumnWidth(index) * zoom);
                        }
                    }
                    offset += lastBand.Start + run.Offset;
                    // leading decides whether run.Width is also subtracted from the computed
                    // start.
                    start = offset - run.LeadingDirection - (leading ? 0 : run.Width);
                }
                else
                {
                    int firstIndex = entry.FirstIndex;
                    AxisBand firstBand = columns.FindByIndex(firstIndex);
                    int offset = -run.End;
                    // If the FirstIndex column is not in the list, the first band is used. The
                    // zoomed widths of columns from just before it down to FirstIndex are added to
                    // the offset, which starts at minus run.End.
                    if (firstBand == null)
                    {
                        firstBand = columns[0];
                        for (int index = firstBand.Index - 1; index >= firstIndex; index--)
                        {
                            offset += DoubleMath.CeilToInt(sheet.GetColumnWidth(index) * zoom);
                        }
                    }
                    start = firstBand.Start - offset - run.Direction - (leading ? run.Width : 0);
                }
                band = new AxisBand(column, start, run.Width);
            }
            return band;
        }

        /// <summary>
        /// Returns the visible band for column, or builds one positioned from the run entry at
        /// runIndex; resolvedIndex always receives the returned band's Index. When anchorColumn is
        /// not in the list, the next entry and nextAnchorColumn are used. The factor then drops by
        /// one for leading and rises by one otherwise.
        /// </summary>
        private AxisBand ResolveCellSpan(RotatedRun run, int runIndex, AxisBandList columns, int anchorColumn, int nextAnchorColumn, int column, SheetView sheet, float zoom, int firstVisibleColumn, int lastVisibleColumn, ref int resolvedIndex, bool leading)
        {
            AxisBand band = columns.FindByIndex(column);
            if (band == null)
            {
                int anchor = anchorColumn;
                int width = run.Widths[runIndex];
                // factor multiplies the cell's zoomed width in the final position. It is 1 for
                // leading and 0 otherwise, before any shift to the next anchor.
                int factor = leading ? 1 : 0;
                AxisBand anchorBand = columns.FindByIndex(anchor);
                if (anchorBand == null)
                {
                    runIndex++;
                    if (leading)
                    {
                        factor -= 1;
                    }
                    else
                    {
                        factor++;
                    }
                    anchor = nextAnchorColumn;
                    width = run.Widths[runIndex];
                    anchorBand = columns.FindByIndex(anchor);
                }
                // The cell width is its zoomed width rounded up, so 64 at zoom 1.25 is 80.
                int columnWidth = DoubleMath.CeilToInt(sheet.GetColumnWidth(column) * zoom);
                int position = 0;
                if (anchorBand != null)
                {
                    position = anchorBand.Start;
                }
                else if (anchor > lastVisibleColumn)
                {
                    anchorBand = columns.FindByIndex(lastVisibleColumn);
                    position = anchorBand.Start + anchorBand.Size;
                    for (int index = lastVisibleColumn + 1; index < anchor; index++)
                    {
                        position += DoubleMath.CeilToInt(sheet.GetColumnWidth(index) * zoom);
                    }
                }
                else
                {
                    anchorBand = columns.FindByIndex(firstVisibleColumn);
                    position = anchorBand.Start;
                    for (int index = firstVisibleColumn - 1; index >= anchor; index--)
                    {
                        position -= DoubleMath.CeilToInt(sheet.GetColumnWidth(index) * zoom);
                    }
                }
                // Example: anchor position 300, width 120, offset 20, factor 1 and column width 80
                // give 300 + 120 - 20 - 80 = 320.
                position += width - run.Offsets[runIndex] - factor * columnWidth;
                band = new AxisBand(column, position, columnWidth);
            }
            resolvedIndex = band.Index;
            return band;
        }

        /// <summary>
        /// Fills the frame of the cell at row and column, taken from span when one is given and
        /// from the row segment and column band otherwise. cellClip is computed only for a PDF
        /// target; with plain Graphics it is left as passed.
        /// </summary>
        private void ComputeCellFrame(Graphics graphics, FarPoint.PDF.PdfGraphics pdfGraphics, SpanList2 spans, SheetSegment row, AxisBand column, ref CellSpan span, int leftInset, int rightInset, int topInset, Rectangle clip, ref Rectangle cellClip, ref int cellRow, ref int cellColumn, ref int x, ref int y, ref int width, ref int height, ref int left, ref int right, ref int top)
        {
            if (span != null)
            {
                // The left and right insets apply only when the span's p_d equals this column's
                // index, and the top inset only when its p_c equals this row's index. Otherwise
                // they are 0.
                left = span.p_d == column.Index ? leftInset : 0;
                right = span.p_d == column.Index ? rightInset : 0;
                top = span.p_c == row.Index ? topInset : 0;
                cellRow = span.p_c;
                cellColumn = span.p_d;
                x = span.p_l;
                y = span.p_m;
                width = span.p_p;
                height = span.p_q;
                if (pdfGraphics != null)
                {
                    // For PDF output the clip is this row and column rectangle grown by the
                    // applied insets and cut to clip. A band at 100 with size 60, left 1, right 2
                    // and top 1 gives X 99 and width 63.
                    cellClip = new Rectangle(column.Start - left, row.Origin - top, column.Size + left + right, row.Size + top);
                    cellClip.Intersect(clip);
                    return;
                }
            }
            else
            {
                cellRow = row.Index;
                cellColumn = column.Index;
                x = column.Start;
                y = row.Origin;
                width = column.Size;
                height = row.Size;
                if (pdfGraphics != null)
                {
                    cellClip = clip;
                }
            }
        }

        /// <summary>
        /// Returns true only for a positive width and height. With checkEditor set and an editor
        /// open on the active cell, that cell is skipped unless span is given and its p_c or p_d
        /// differs from the segment's or band's index.
        /// </summary>
        private bool NeedsRepaint(int row, int column, bool checkEditor, CellSpan span, SheetSegment rowSegment, AxisBand columnBand, int width, int height)
        {
            return (!((editorControl != null && row == ActiveRow) & checkEditor) || column != ActiveColumn || span != null && (span.p_c != rowSegment.Index || span.p_d != columnBand.Index)) && (width > 0 && height > 0);
        }

        /// <summary>
        /// Keeps any explicit horizontal alignment. General is resolved from the formatter's
        /// display style for value, giving Right or Center, or else from text rotation, where 90
        /// gives Right and 255 gives Center. General is returned when formatting fails or when
        /// neither rule matches.
        /// </summary>
        private CellHorizontalAlignment ResolveHorizontalAlignment(Appearance appearance, object value, ref GrapeCity.Spreadsheet.StyleFormat format)
        {
            CellHorizontalAlignment alignment = appearance.HorizontalAlignment;
            if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
            {
                GrapeCity.Spreadsheet.IWorkbook workbook = spreadControl.AsWorkbook();
                GrapeCity.Spreadsheet.FormatOptions options = workbook.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.Date1904 : GrapeCity.Spreadsheet.FormatOptions.None;
                // The formatter is created for the workbook set's culture.
                GrapeCity.Spreadsheet.FormatResult result = format.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(value, GrapeCity.Spreadsheet.FormatOptions.None);
                if (result.Success)
                {
                    GrapeCity.Spreadsheet.Alignment cellAlignment = format.Alignment;
                    switch (result.DisplayStyle)
                    {
                        case GrapeCity.Spreadsheet.DisplayValueStyle.Right:
                            alignment = CellHorizontalAlignment.Right;
                            break;
                        case GrapeCity.Spreadsheet.DisplayValueStyle.Center:
                            alignment = CellHorizontalAlignment.Center;
                            break;
                        default:
                            switch (cellAlignment.TextRotation)
                            {
                                case 90:
                                    alignment = CellHorizontalAlignment.Right;
                                    break;
                                case 255:
                                    alignment = CellHorizontalAlignment.Center;
                                    break;
                            }
                            break;
                    }
                }
            }
            return alignment;
        }

        /// <summary>
        /// Copies a style format's alignment into cellType and returns cellType. Rotations 0, -90,
        /// 90 and 255 map to fixed orientations; any other value, such as 45, becomes
        /// TextRotateCustom with that angle. ShrinkToFit is copied, and WrapText sets both
        /// Multiline and WordWrap.
        /// </summary>
        internal static GeneralCellType ApplyTextRotation(GeneralCellType cellType, ref GrapeCity.Spreadsheet.StyleFormat format)
        {
            int textRotation = format.Alignment.TextRotation;
            switch (textRotation)
            {
                case 0:
                    cellType.TextOrientation = TextOrientation.TextHorizontal;
                    break;
                case -90:
                    cellType.TextOrientation = TextOrientation.TextTopDown;
                    break;
                case 90:
                    cellType.TextOrientation = TextOrientation.TextBottomUp;
                    break;
                case 255:
                    cellType.TextOrientation = TextOrientation.TextTopDownRTL;
                    break;
                default:
                    cellType.TextRotationAngle = format.Alignment.TextRotation;
                    cellType.TextOrientation = TextOrientation.TextRotateCustom;
                    break;
            }
            cellType.ShrinkToFit = format.Alignment.ShrinkToFit;
            cellType.Multiline = cellType.WordWrap = format.Alignment.WrapText;
            return cellType;
        }
    }
}
