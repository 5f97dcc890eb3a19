/*
 * Paints the header cells of one column pane. It first settles the sheet, the visual style mode
 * and the grid line settings, then walks the visible header row bands and column segments. For
 * each cell it builds an Appearance from the header style model, skin colours, selection state and
 * mouse hover, and hands it to the cell's renderer. It then draws grid lines, borders, note
 * indicators, filter/sort buttons, column-move drop markers and selection overlays, and records
 * the bounds of sort and filter cells in two tables keyed by view column. The graphics state is
 * saved on entry and restored on exit, with a nested save and restore around spanned cells; pane
 * space that no column or row covers is filled with PaintGrayArea.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

using FarPoint.Excel;
using FarPoint.Win.Design;
using FarPoint.Win;
using GrapeCity.Native;
using System.Security;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Paints one pane's column header cells onto the painter's Graphics. columnPane picks the
        /// pane's column layout and span cache; a value of -1 is also what enables the
        /// pinned-column IsMerged flag on the last header row.
        /// </summary>
        private void PaintColumnHeaders(SpreadCellPainter painter, int columnPane)
        {
            // Without a sheet view there is nothing to lay out, so the method returns before any
            // graphics state is saved, and no Restore is owed on this path.
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }

            WindowsGraphics windowGraphics = painter.WindowGraphics;
            Graphics graphics = painter.Graphics;

            // The worksheet is used for the AutoFilter and Sort unlock checks around the filter
            // buttons, and for the legacy Protect bit of its workbook.
            SpreadWorksheet2 worksheet = sheetView.Worksheet;
            // The drop-marker triangle sizes scale with OwnerScaleDimension and are truncated. At
            // a scale of 1.5, markerSize is (int)7.5 = 7 and markerBaseSize is (int)9.0 = 9, so
            // the top and bottom markers differ slightly in size.
            int markerSize = (int)(5f * OwnerScaleDimension);
            int markerBaseSize = (int)(6f * OwnerScaleDimension);
            // Grid lines start as the sheet's header settings. When themed headers apply, they are
            // swapped for None below, before their thicknesses are measured.
            GridLine horizontalGridLine = sheetView.ColumnHeaderHorizontalGridLine;
            GridLine verticalGridLine = sheetView.ColumnHeaderVerticalGridLine;
            // Each row band and column segment carries a screen start, an extent, and a model
            // origin or view index; the loop uses all of these for geometry and addressing.
            RowSegmentList visibleRowRange = GetRowPanes(true);
            ColumnSegmentList visibleColumnRange = GetColumnPane(columnPane, true);
            // The span cache answers GetSpan for each header cell and is also handed to the
            // painter as its MergeLayout.
            CellLayout physicalCellRange = GetColumnSpanCacheForRow(columnPane);
            // One StyleInfo and one Appearance are reused for every cell. Each iteration must
            // therefore overwrite or reset every field it relies on, such as IsMarked, ShowActive,
            // SortState and FilterState.
            StyleInfo styleInfo = new StyleInfo();
            var appearance = new Appearance
            {
                DropDownWidth = HeaderIndicatorPositionAdjusting
            };
            // Visual style precedence is the control default, then Off when header painting is
            // disabled, then the sheet's own setting whenever it is not Auto, which wins over
            // both. For example, disabled header painting on a sheet set to On still yields On.
            VisualStyles visualStyles = defaultVisualStyles;
            if (headerPaintingDisabled)
            {
                visualStyles = VisualStyles.Off;
            }

            if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
            {
                visualStyles = sheetView.VisualStyles;
            }

            bool useVisualStyles = false;
            // The HDC is held only long enough to query a device capability and is released at
            // once, because GDI+ drawing on graphics is not allowed while its HDC is checked out.
            // Visual styles are considered only when the queried value equals LevelKind.Level1.
            IntPtr hdc = graphics.GetHdc();
            appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
            bool isRasterDisplay = appearance.Style == LevelKind.Level1;
            graphics.ReleaseHdc(hdc);
            // This is computed once per pane. When it is true, no cell in the pane gets the
            // IsSelected flag below.
            bool isPrintExcluded = IsPrintRowExcluded(columnPane);
            if (isRasterDisplay)
            {
                useVisualStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, visualStyles);
            }

            if (useVisualStyles && isRasterDisplay)
            {
                // The first visible header cell decides for the whole pane. Its composite style,
                // with alternate row index Origin % AltRowCount, supplies an Appearance whose
                // VisualStyles replaces the pane value unless it is Auto.
                VisualStyles headerVisualStyles = visualStyles;
                if (visibleRowRange != null && visibleRowRange.Count > 0 && visibleColumnRange != null && visibleColumnRange.Count > 0)
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(visibleRowRange[0].Origin, sheetView.GetModelColumnFromViewColumn(visibleColumnRange[0].Index), visibleRowRange[0].Origin % sheetView.ColumnHeaderStyleModel.AltRowCount, styleInfo);
                    styleInfo.GetAppearance(appearance);
                    headerVisualStyles = appearance.VisualStyles == VisualStyles.Auto ? visualStyles : appearance.VisualStyles;
                }

                // Once themed headers apply, both grid lines become None. GetGridLineSizes then
                // measures no grid thickness, and DrawGridLines draws nothing for this pane.
                if (headerVisualStyles != VisualStyles.Off)
                {
                    horizontalGridLine = new GridLine(GridLineType.None);
                    verticalGridLine = new GridLine(GridLineType.None);
                }
            }

            bool rightToLeftLayout = IsRightToLeftLayout();
            int gridLeft = 0;
            int gridRight = 0;
            int gridTop = 0;
            int gridBottom = 0;
            // The out arguments come back in the order top, left, right, bottom, which differs
            // from the order of the local declarations above.
            GetGridLineSizes(sheetView, verticalGridLine, horizontalGridLine, out gridTop, out gridLeft, out gridRight, out gridBottom);
            int borderLeft = 0;
            int borderRight = 0;
            int borderTop = 0;
            // The border widths derived from the grid sizes widen three things: the paint test
            // area, the per-span clip and the rectangle handed to PaintBorder. A cell's border can
            // therefore reach into its neighbour's space.
            ComputeBorderSizes(gridLeft, gridRight, gridBottom, out borderLeft, out borderRight, out borderTop);
            bool isColumnSelected = false;
            bool columnContainsSelection = false;
            GraphicsState outerState = null;
            GraphicsState cellState = null;
            // These three header-row indices choose which header row carries the column text, the
            // sort glyph and the filter glyph. In FilterBar mode the filter index is -2; the clamp
            // below leaves it alone, and it matches no header row index.
            int textIndex = sheetView.ColumnHeader.AutoTextIndex;
            int sortIndex = sheetView.ColumnHeader.AutoSortIndex;
            int filterIndex = sheetView.AutoFilterMode == AutoFilterMode.FilterBar ? -2 : sheetView.ColumnHeader.AutoFilterIndex;
            // paneBounds spans this pane horizontally and the full header height vertically, with
            // its Y taken from GetRowHeaderTotalWidth. It drives the clip, the last-full-column
            // test and the gray fill at the end.
            Rectangle paneBounds = new Rectangle(GetColumnPaneXOffset(columnPane), GetRowHeaderTotalWidth(), GetColumnPaneWidth(columnPane), GetColumnHeaderHeight());
            Rectangle clipBounds = Rectangle.Truncate(graphics.ClipBounds);
            // The paint test area is the clip grown by the border widths, so cells just outside
            // the clip whose borders overlap it are still painted. For example, a clip at X 100
            // with width 50, borderLeft 1 and borderRight 2 gives X 98 with width 53.
            Rectangle paintBounds = new Rectangle(clipBounds.X - borderRight, clipBounds.Y, clipBounds.Width + borderLeft + borderRight, clipBounds.Height + borderTop);
            // Selection highlighting is allowed when the sheet's legacy Protect bit is set or the
            // worksheet leaves SelectUnlockedCells unlocked. The non-short-circuit & below
            // evaluates CanPaintSelectionBlock even when selection is not allowed.
            bool selectionAllowed = (sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells);
            bool paintSelection = CanPaintSelectionBlock() & selectionAllowed;
            Image picture = null;
            // modernStyles is true when the Style legacy bit is clear. It sends style lookup
            // through SubDefaultSheetStyleModel and is passed to CellPainter.IsLocked for table
            // header buttons.
            bool modernStyles = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool enhancedBorders = spreadControl.UsesEnhancedBorders();
            IContentPainter contentPainter = spreadControl.ActiveSkinPalette;
            bool legacyProtect = (worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // The state is saved before any clipping, so the final Restore undoes the pane clip
            // and any clip the loop leaves behind.
            outerState = graphics.Save();
            // With header painting disabled, the pane clip is skipped and drawing is bounded only
            // by the incoming clip.
            if (!headerPaintingDisabled)
            {
                graphics.IntersectClip(paneBounds);
            }

            // An index of -1 or one past the end falls back to the last header row; with 3 header
            // rows, an AutoTextIndex of -1 or 5 becomes 2. Other negative values, such as the
            // FilterBar -2, pass through unchanged.
            if (textIndex == -1 || textIndex >= sheetView.ColumnHeaderDataModel.RowCount)
            {
                textIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
            }

            if (sortIndex == -1 || sortIndex >= sheetView.ColumnHeaderDataModel.RowCount)
            {
                sortIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
            }

            if (filterIndex == -1 || filterIndex >= sheetView.ColumnHeaderDataModel.RowCount)
            {
                filterIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
            }

            // With no visible row bands or no column segments, the final else branch fills the
            // whole pane gray and no cell is painted.
            int rowCount = visibleRowRange.Count;
            int columnCount = visibleColumnRange.Count;
            if (rowCount > 0 && columnCount > 0)
            {
                bool hasTableHeader = false;
                int tableStartColumn = -1;
                int tableEndColumn = -1;
                // The table under the active cell supplies header text only when its header row is
                // at the top. Its data columns map to an inclusive range of view columns; for
                // example, DataRange.Column 2 with ColumnCount 4 gives columns 2 through 5.
                TableView tableView = sheetView.GetTable(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                if (IsHeaderRowAtTop(sheetView, tableView))
                {
                    tableStartColumn = tableView.DataRange.Column;
                    tableEndColumn = tableStartColumn + tableView.DataRange.ColumnCount - 1;
                    hasTableHeader = true;
                }

                // The painter is pointed at this pane's row, column and merge layouts before the
                // loop. It is later handed to the content painter for the overlay on
                // range-selection renderers.
                painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader;
                painter.BaseRow = 0;
                painter.BaseColumn = columnPane;
                painter.RowLayout = visibleRowRange;
                painter.ColumnLayout = visibleColumnRange;
                painter.MergeLayout = physicalCellRange;
                bool hasSheetView = HasSheetView();
                // Pinned indexes are consulted only on the last header row when columnPane is -1,
                // where they set IsMerged.
                int[] pinnedIndexes = sheetView.GetPinnedIndexesAfterFrozen(false);
                int lastHeaderRow = sheetView.ColumnHeader.RowCount - 1;
                // lastVisibleColumn stays -1 without a sheet view. In that case the pane's last
                // column position gets IsSelected instead.
                int lastVisibleColumn = -1;
                if (hasSheetView)
                {
                    lastVisibleColumn = FindPreviousVisibleColumn(sheetView.ColumnCount - 1, false, false);
                }

                int paneCount = GetActiveSheetColumnPaneCount();
                for (int rowPosition = 0; rowPosition < rowCount; rowPosition++)
                {
                    BandRange rowBand = visibleRowRange[rowPosition];
                    // Row bands wholly outside the widened paint area are skipped, together with
                    // their grid lines, borders and markers.
                    if (!rowBand.OverlapsCoreBands(paintBounds))
                    {
                        continue;
                    }

                    // The test compares the band's model origin, not its position in the layout,
                    // with the last header row index.
                    bool isLastHeaderRow = columnPane == -1 && rowBand.Origin == lastHeaderRow;
                    for (int columnPosition = 0; columnPosition < columnCount; columnPosition++)
                    {
                        // IsMarked is reset for each cell; otherwise the shared Appearance would
                        // carry the previous cell's enhanced-menu mark into the bounds bookkeeping
                        // and button choice.
                        appearance.IsMarked = false;
                        ColumnSegment columnSegment = visibleColumnRange[columnPosition];
                        bool isGripCell = false;
                        bool outsideClip = false;
                        // A segment outside the paint area is skipped unless ResizeZeroIndicator
                        // is non-zero. In that case the segment is kept and flagged outsideClip so
                        // the enhanced grip logic below still sees it.
                        if (!columnSegment.Intersects(paintBounds))
                        {
                            if (ResizeZeroIndicator == 0)
                            {
                                continue;
                            }

                            outsideClip = true;
                        }

                        // In Enhanced mode, ShouldShowColumnGrip may set isGripCell through its
                        // ref argument, and a true return skips the cell entirely.
                        if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && ShouldShowColumnGrip(columnSegment, outsideClip, columnCount, visibleColumnRange, columnPosition, ref isGripCell, paintBounds))
                        {
                            continue;
                        }

                        // A non-null span means the cell belongs to a header span. Its geometry
                        // and its header row and column then come from the span rather than from
                        // the current band and segment.
                        CellSpanInfo spanInfo = physicalCellRange.GetSpan(rowBand.Origin, columnSegment.Index);
                        int headerRow;
                        int viewColumn;
                        int cellX;
                        int cellY;
                        int cellWidth;
                        int cellHeight;
                        if (spanInfo != null)
                        {
                            // Border widths are added to the clip only on the sides where the span
                            // begins. Left and right count when the span's Row field equals this
                            // segment's index, and top counts when its Column field equals the
                            // band's origin; otherwise each is zero.
                            int spanLeft = ((spanInfo.Row == columnSegment.Index) ? borderLeft : 0);
                            int spanRight = ((spanInfo.Row == columnSegment.Index) ? borderRight : 0);
                            int spanTop = ((spanInfo.Column == rowBand.Origin) ? borderTop : 0);
                            headerRow = spanInfo.Level;
                            viewColumn = spanInfo.Depth;
                            cellX = spanInfo.ViewColumn;
                            cellY = spanInfo.ViewRow;
                            cellWidth = spanInfo.ViewColumnCount;
                            cellHeight = spanInfo.ViewRowCount;
                            // The grip rectangle starts as this segment. In Enhanced mode,
                            // CalculateColumnGripRect may shift it and the cell, or turn off span
                            // clipping. A false return skips the cell before any state is saved,
                            // so no Restore is left unmatched.
                            int gripX = columnSegment.Start;
                            int gripWidth = columnSegment.Width;
                            bool clipToSpan = true;
                            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && !CalculateColumnGripRect(isGripCell, columnPosition, spanInfo, columnSegment, rowBand, ref gripX, ref cellX, ref gripWidth, ref cellWidth, ref clipToSpan, columnCount, visibleColumnRange, rightToLeftLayout, false, out GrapeCity.Drawing.Rect gripRect))
                            {
                                continue;
                            }

                            // This state is saved only for spanned cells. It is restored at the
                            // end of the iteration under the same spanInfo check, which keeps the
                            // per-segment clip from leaking into the next cell.
                            cellState = graphics.Save();
                            // The span is painted at full size but clipped to this segment, so
                            // each segment draws only its own slice. A span over segments 0-100
                            // and 100-200 is painted twice, each time showing one half.
                            if (clipToSpan)
                            {
                                graphics.IntersectClip(new Rectangle(gripX - spanLeft, rowBand.Start - spanTop, gripWidth + spanLeft + spanRight, rowBand.Count + spanTop));
                            }
                            else
                            {
                                graphics.IntersectClip(new Rectangle(gripX, rowBand.Start, gripWidth, rowBand.Count));
                            }
                        }
                        else
                        {
                            // Unspanned cells take their header row from the band origin and their
                            // rectangle straight from the band and segment. Enhanced mode may
                            // still move or resize that rectangle for a grip.
                            headerRow = rowBand.Origin;
                            viewColumn = columnSegment.Index;
                            cellX = columnSegment.Start;
                            cellY = rowBand.Start;
                            cellWidth = columnSegment.Width;
                            cellHeight = rowBand.Count;
                            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                            {
                                AdjustColumnGripBounds(isGripCell, columnPosition, viewColumn, columnCount, visibleColumnRange, ref cellX, ref cellWidth, rightToLeftLayout);
                            }
                        }

                        // wordWrap defaults to true. The modern path gets it as an out value from
                        // the style model; the legacy path reads the renderer's WordWrap2, where
                        // null means true. The result ends up in Appearance.NeedsRefresh.
                        bool wordWrap = true;
                        if (modernStyles && sheetView.ColumnHeaderStyleModel is SubDefaultSheetStyleModel subDefaultSheetStyleModel)
                        {
                            // Both paths fill a missing renderer with the active skin's column
                            // header renderer, so later type checks see that renderer unless the
                            // style names another one.
                            subDefaultSheetStyleModel.GetCompositeInfo(headerRow, sheetView.GetModelColumnFromViewColumn(viewColumn), styleInfo, out wordWrap);
                            if (styleInfo.Renderer == null)
                            {
                                styleInfo.Renderer = Owner.ActiveSkin.ColumnHeaderRenderer;
                            }
                        }
                        else
                        {
                            // The legacy path passes headerRow % AltRowCount as the alternate row
                            // index, so with an AltRowCount of 2 the header rows alternate between
                            // two styles.
                            sheetView.ColumnHeaderStyleModel.GetCompositeInfo(headerRow, sheetView.GetModelColumnFromViewColumn(viewColumn), headerRow % sheetView.ColumnHeaderStyleModel.AltRowCount, styleInfo);
                            if (styleInfo.Renderer == null)
                            {
                                styleInfo.Renderer = Owner.ActiveSkin.ColumnHeaderRenderer;
                            }

                            if (styleInfo.Renderer is ColumnHeaderRenderer columnHeaderRenderer)
                            {
                                wordWrap = columnHeaderRenderer.WordWrap2 ?? true;
                            }
                        }

                        // The enhanced context menu applies only when four conditions hold: the
                        // feature is switched on, the column allows filtering, the column allows
                        // auto sort, and the filter mode is EnhancedContextMenu. It then
                        // suppresses the plain sort indicator and marks the cell.
                        bool enhancedMenu = sheetView.AutoSortEnhancedContextMenu && sheetView.GetColumnAllowFilter(viewColumn) && sheetView.GetColumnAllowAutoSort(viewColumn) && sheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu;
                        // This is the header span that contains the cell, in model columns. It
                        // lets the sort and filter rows move up to the span's top row, where the
                        // spanned cell is painted.
                        CellRange cellRange = sheetView.ColumnHeaderSpanModel.Find(headerRow, sheetView.GetModelColumnFromViewColumn(viewColumn));
                        // A per-column filter row overrides the header-wide one. Out-of-range
                        // results fall back to the last header row, and a row inside a span moves
                        // to the span's first row: with span Row 0, RowCount 3 and filterIndex 2,
                        // 0 < 2 < 3 holds, so filterIndex becomes 0. The value carries into later
                        // cells when no override applies.
                        if (sheetView.AutoFilterMode != AutoFilterMode.FilterBar && sheetView.ColumnAxisModel is IAutoFilterIndexSupport autoFilterIndexSupport)
                        {
                            filterIndex = autoFilterIndexSupport.GetAutoFilterIndex(sheetView.GetModelColumnFromViewColumn(viewColumn));
                            if (filterIndex < 0 || filterIndex >= sheetView.ColumnHeaderDataModel.RowCount)
                            {
                                filterIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
                            }

                            if (cellRange != null && cellRange.Row < filterIndex && filterIndex < cellRange.Row + cellRange.RowCount)
                            {
                                filterIndex = cellRange.Row;
                            }
                        }

                        // The sort row is resolved per column in the same way. It is then forced
                        // onto the filter row when the enhanced menu applies, so both glyphs share
                        // one cell.
                        if (sheetView.ColumnAxisModel is IAutoSortIndexSupport autoSortIndexSupport)
                        {
                            sortIndex = autoSortIndexSupport.GetAutoSortIndex(sheetView.GetModelColumnFromViewColumn(viewColumn));
                            if (sortIndex < 0 || sortIndex >= sheetView.ColumnHeaderDataModel.RowCount)
                            {
                                sortIndex = sheetView.ColumnHeaderDataModel.RowCount - 1;
                            }

                            if (cellRange != null && cellRange.Row < sortIndex && sortIndex < cellRange.Row + cellRange.RowCount)
                            {
                                sortIndex = cellRange.Row;
                            }

                            if (sortIndex != filterIndex && enhancedMenu)
                            {
                                sortIndex = filterIndex;
                            }
                        }

                        // Any padding is zeroed before the appearance is taken, so header content
                        // is not inset by the style's padding.
                        if (!styleInfo.CellPadding.IsEmpty)
                        {
                            styleInfo.CellPadding.All = 0;
                        }

                        // Borders are dropped entirely when borders are enhanced. The same check
                        // also suppresses grid lines and sets IsFocused below.
                        IBorder border = (spreadControl.UsesEnhancedBorders() ? null : styleInfo.Border);
                        int insetLeft = GetBorderLeftInset(border, rightToLeftLayout);
                        int insetRight = GetBorderRightInset(border, rightToLeftLayout);
                        int insetTop = GetBorderTopInset(border);
                        int insetBottom = GetBorderBottomInset(border);
                        // The shared appearance is refilled from this cell's style. Each
                        // assignment after this point overrides the style for header painting.
                        styleInfo.GetAppearance(appearance);
                        appearance.ShowActive = false;
                        appearance.NeedsRefresh = wordWrap;
                        appearance.IsFocused = spreadControl.UsesEnhancedBorders();
                        // IsMerged marks pinned columns, only in the last header row and only for
                        // pane -1.
                        appearance.IsMerged = isLastHeaderRow && ContainsPinnedIndex(viewColumn, pinnedIndexes);
                        // An explicitly set skin wins over the active skin for default colours and
                        // for the header state styles.
                        SpreadSkin spreadSkin = Owner.Skin ?? Owner.ActiveSkin;
                        // The skin's header back color is applied only when borders are not
                        // enhanced. Otherwise an empty back color stays empty.
                        if (!enhancedBorders)
                        {
                            if (appearance.BackColor.IsEmpty)
                            {
                                appearance.BackColor = spreadSkin.GetHeaderBackColor();
                            }
                        }

                        // The header defaults are the skin's fore colour, centred alignment in
                        // both directions when the style says General, and the control font when
                        // the style has none. DisplayZero is forced on.
                        if (appearance.ForeColor.IsEmpty)
                        {
                            appearance.ForeColor = spreadSkin.GetHeaderForeColor();
                        }

                        if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }

                        if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                        {
                            appearance.VerticalAlignment = CellVerticalAlignment.Center;
                        }

                        appearance.DisplayZero = true;
                        if (appearance.Font == null)
                        {
                            appearance.Font = spreadControl.Font;
                        }

                        appearance.DrawPrimaryButton = true;
                        appearance.DrawSecondaryButton = true;
                        // An Auto setting in the cell style resolves to the mode chosen for the
                        // pane.
                        appearance.VisualStyles = ((appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles);
                        if (!IsLeftToRight())
                        {
                            appearance.RightToLeft = true;
                        }

                        // Positional flags are stored in these appearance properties as the code
                        // names them. IsLocked marks the first visible row band and IsReadOnly the
                        // last. IsHovered marks the first column position. IsSelected marks the
                        // sheet's last visible column, or the pane's last position without a sheet
                        // view. IsDropped marks the last fully visible column.
                        appearance.IsLocked = rowPosition == 0;
                        appearance.IsReadOnly = rowPosition == visibleRowRange.Count - 1;
                        appearance.IsHovered = columnPosition == 0;
                        appearance.IsSelected = !isPrintExcluded && ((hasSheetView && columnSegment.Index == lastVisibleColumn) || (!hasSheetView && columnPosition == visibleColumnRange.Count - 1));
                        ColumnSegment lastSegment = visibleColumnRange[visibleColumnRange.Count - 1];
                        // If the last segment runs past the pane's right edge, the previous index
                        // counts as the last full column. With the pane at X 0 and width 500, a
                        // last segment at start 450 with width 80 and index 9 ends at 530, so
                        // IsDropped goes to column 8.
                        int lastFullColumn = ((lastSegment.Start + lastSegment.Width > paneBounds.X + paneBounds.Width) ? (lastSegment.Index - 1) : lastSegment.Index);
                        appearance.IsDropped = columnSegment.Index == lastFullColumn;
                        // Table header text replaces header data only in the last visible header
                        // row band, and only within the table's column range.
                        bool isTableHeader = hasTableHeader && viewColumn >= tableStartColumn && viewColumn <= tableEndColumn && rowPosition == rowCount - 1;
                        object value = null;
                        // The value is resolved in this order: the table's header cell from the
                        // sheet model, then the header data model, then a generated label when the
                        // renderer is a ColumnHeaderRenderer, or the header cell object otherwise.
                        // Calc errors from either source are converted, and grip cells get no
                        // value.
                        if (!isGripCell)
                        {
                            if (isTableHeader)
                            {
                                value = sheetView.GetModelValue(tableView.DataRange.Row, viewColumn);
                                if (value != null && value is GrapeCity.CalcEngine.CalcError tableError)
                                {
                                    value = ValueConverter.ToFarPointError(tableError);
                                }
                            }

                            if (value == null)
                            {
                                value = sheetView.ColumnHeaderDataModel.GetValue(headerRow, sheetView.GetModelColumnFromViewColumn(viewColumn));
                                if (value == null)
                                {
                                    value = ((styleInfo.Renderer is ColumnHeaderRenderer) ? sheetView.GetColumnLabel(headerRow, viewColumn) : sheetView.GetColumnHeaderCell<object>(headerRow, viewColumn));
                                }

                                if (value != null && value is GrapeCity.CalcEngine.CalcError headerError)
                                {
                                    value = ValueConverter.ToFarPointError(headerError);
                                }
                            }
                        }
                        else
                        {
                            value = null;
                        }

                        int paintX;
                        int paintY;
                        int paintWidth;
                        int paintHeight;
                        // Grip cells use the raw cell rectangle minus the grid thickness, clamped
                        // at zero. A width of 3 with 1-pixel left and right grid lines leaves 1,
                        // while a width of 1 leaves 0 and skips the renderer. Other cells get
                        // their content rectangle from GetCellRectangle2.
                        if (isGripCell)
                        {
                            paintX = cellX;
                            paintY = cellY;
                            paintWidth = Math.Max(0, cellWidth - gridLeft - gridRight);
                            paintHeight = Math.Max(0, cellHeight - gridTop - gridBottom);
                        }
                        else
                        {
                            Rectangle paintingRectangle = GetCellRectangle2(sheetView, styleInfo.Border, verticalGridLine, horizontalGridLine, cellX, cellY, cellWidth, cellHeight);
                            paintX = paintingRectangle.X;
                            paintY = paintingRectangle.Y;
                            paintWidth = paintingRectangle.Width;
                            paintHeight = paintingRectangle.Height;
                        }

                        // Passing -1 as the row asks whether the entire column is selected. The
                        // contains-selection flag also counts the active column, and it is
                        // computed only outside ReadOnly mode and when no other sheet is being
                        // edited.
                        if (selectionAllowed)
                        {
                            isColumnSelected = spreadControl.PaintSelectionHeader && sheetView.SelectionModel.IsSelected(-1, viewColumn);
                            if (sheetView.OperationModeInternal != OperationMode.ReadOnly)
                            {
                                columnContainsSelection = (spreadControl.PaintSelectionHeader && ((EditingSheetViewIndex == -1 || EditingSheetViewIndex == ActiveSheetIndex) ? (sheetView.SelectionModel.IsAnyCellInColumnSelected(viewColumn) || sheetView.ActiveColumnIndex == viewColumn) : false));
                            }

                            // With PaintSelectionBorder, header selection painting and a non-zero
                            // cellSpanPolicy, both flags are recomputed from the segment's own
                            // index rather than the span's view column.
                            if (PaintSelectionBorder && spreadControl.PaintSelectionHeader && cellSpanPolicy != 0)
                            {
                                isColumnSelected = sheetView.SelectionModel.IsSelected(-1, columnSegment.Index);
                                columnContainsSelection = (sheetView.SelectionModel.IsAnyCellInColumnSelected(columnSegment.Index) || sheetView.ActiveColumnIndex == columnSegment.Index);
                            }
                        }

                        // The skin's header state styles map onto appearance colours as back
                        // colour then fore colour. Selected maps to BorderColor and FocusColor,
                        // hover to BorderHighlightColor and HoverColor, and contains-selection to
                        // BorderShadowColor and PressedColor.
                        if (spreadSkin.HeaderSelectedStyle != null)
                        {
                            appearance.BorderColor = spreadSkin.HeaderSelectedStyle.BackColor;
                            appearance.FocusColor = spreadSkin.HeaderSelectedStyle.ForeColor;
                        }

                        if (spreadSkin.HeaderHoverStyle != null)
                        {
                            appearance.BorderHighlightColor = spreadSkin.HeaderHoverStyle.BackColor;
                            appearance.HoverColor = spreadSkin.HeaderHoverStyle.ForeColor;
                        }

                        if (spreadSkin.HeaderContainsSelectedStyle != null)
                        {
                            appearance.BorderShadowColor = spreadSkin.HeaderContainsSelectedStyle.BackColor;
                            appearance.PressedColor = spreadSkin.HeaderContainsSelectedStyle.ForeColor;
                        }

                        appearance.SelectionFont = sheetView.SelectionFont;
                        // The lock colours and lock font fall back to the sheet's values only when
                        // the style leaves them empty.
                        if (appearance.LockBackColor == Color.Empty)
                        {
                            appearance.LockBackColor = sheetView.LockBackColor;
                        }

                        if (appearance.LockForeColor == Color.Empty)
                        {
                            appearance.LockForeColor = sheetView.LockForeColor;
                        }

                        if (appearance.LockFont == null)
                        {
                            appearance.LockFont = sheetView.LockFont;
                        }

                        Color noteIndicatorColor = styleInfo.NoteIndicatorColor;
                        Size noteIndicatorSize = styleInfo.NoteIndicatorSize;
                        // With header painting disabled, all three back colours become a
                        // translucent yellow (alpha 60 of 255), overriding both style and skin.
                        if (headerPaintingDisabled)
                        {
                            appearance.BackColor = Color.FromArgb(60, Color.Yellow);
                            appearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                            appearance.LockBackColor = Color.FromArgb(60, Color.Yellow);
                        }

                        // The renderer's Picture is captured here and written back after the cell
                        // is painted, which undoes any change made during painting. The picture
                        // variable keeps its last value across cells.
                        if (styleInfo.Renderer is ColumnHeaderRenderer)
                        {
                            picture = ((ColumnHeaderRenderer)styleInfo.Renderer).Picture;
                        }

                        // The axis model's sort indicator is read only on the sort row, and not
                        // when the enhanced menu applies.
                        SortIndicator sortIndicator = SortIndicator.None;
                        if (!isGripCell && headerRow == sortIndex && !enhancedMenu)
                        {
                            sortIndicator = sheetView.ColumnAxisModel.GetSortIndicator(sheetView.GetModelColumnFromViewColumn(viewColumn));
                        }

                        // These states are reset for each cell because the appearance is shared.
                        appearance.SortState = SortState.None;
                        appearance.FilterState = FilterState.None;
                        if (!isGripCell && headerRow == sortIndex)
                        {
                            // With the enhanced context menu, the indicator comes from the
                            // worksheet AutoFilter's sort fields instead, provided its range row
                            // is -1 and it holds any sort. Sort keys are converted from model to
                            // view columns when a column mapping exists. The first field matching
                            // this column wins, and any order other than Ascending is read as
                            // Descending.
                            if (sheetView.AutoSortEnhancedContextMenu)
                            {
                                GrapeCity.Spreadsheet.Worksheet baseWorksheet = sheetView.Worksheet;
                                GrapeCity.Spreadsheet.AutoFilter autoFilter = baseWorksheet.AutoFilter;
                                if (autoFilter != null && autoFilter.Range.Row == -1 && autoFilter.Sort.Count != 0)
                                {
                                    GrapeCity.Spreadsheet.ISortFields sort = ((GrapeCity.Spreadsheet.ISort)autoFilter.Sort).SortFields;
                                    bool hasColumnMapping = sheetView.HasColumnMapping;
                                    int j = 0;
                                    for (int count = sort.Count; j < count; j++)
                                    {
                                        GrapeCity.Spreadsheet.ISortField sortField = sort[j];
                                        int sortColumn = ((!hasColumnMapping) ? sortField.Key.Column : sheetView.GetViewColumnFromModelColumn(sortField.Key.Column));
                                        if (viewColumn == sortColumn)
                                        {
                                            sortIndicator = ((sortField.Order != GrapeCity.Spreadsheet.SortOrder.Ascending) ? SortIndicator.Descending : SortIndicator.Ascending);
                                            break;
                                        }
                                    }
                                }
                            }

                            // Marking the cell sends it down the combined filter/sort button path
                            // later and keeps its bounds out of the sort and filter tables.
                            appearance.IsMarked = enhancedMenu;
                        }

                        // A sort indicator maps to Ascending or Descending, or to their Disabled
                        // forms when the owner is disabled; without an indicator, a sortable
                        // column on the sort row shows Unsorted. Filter state needs a mode other
                        // than FilterBar, the filter row and a filterable column. It is Active
                        // when the row filter reports the model column as filtered.
                        if (!isGripCell)
                        {
                            if (sortIndicator != SortIndicator.None)
                            {
                                appearance.SortState = ((sortIndicator == SortIndicator.Ascending) ? (Owner.Enabled ? SortState.Ascending : SortState.AscendingDisabled) : (Owner.Enabled ? SortState.Descending : SortState.DescendingDisabled));
                            }
                            else if (sheetView.GetColumnAllowAutoSort(viewColumn) && headerRow == sortIndex)
                            {
                                appearance.SortState = (Owner.Enabled ? SortState.Unsorted : SortState.UnsortedDisabled);
                            }

                            if (sheetView.AutoFilterMode != AutoFilterMode.FilterBar && headerRow == filterIndex && sheetView.GetColumnAllowFilter(viewColumn))
                            {
                                bool filtered = sheetView.RowFilter.IsFiltered(sheetView.GetModelColumnFromViewColumn(viewColumn));
                                appearance.FilterState = ((!filtered) ? (Owner.Enabled ? FilterState.FilterInactive : FilterState.FilterInactiveDisabled) : (Owner.Enabled ? FilterState.FilterActive : FilterState.FilterActiveDisabled));
                            }
                        }

                        // Header images go to the renderer only when bitmapsByScale holds entries;
                        // otherwise the renderer's images are set to null.
                        if (styleInfo.Renderer is IHeaderImages)
                        {
                            ((IHeaderImages)styleInfo.Renderer).Images = ((bitmapsByScale.Count > 0) ? GetAllImages() : null);
                        }

                        float scaleDimensionX = ScaleDimensionX;
                        // The renderer and buttons run only for a positive paint area. Grid lines,
                        // borders, notes and markers below are drawn regardless.
                        if (paintWidth > 0 && paintHeight > 0)
                        {
                            bool isRangeRenderer = styleInfo.Renderer is IRangeSelectionRenderer;
                            // Hover is evaluated only while the mouse is active, no
                            // column-selection drag is under way and selection painting applies.
                            // The screen mouse position is converted to client coordinates and
                            // hit-tested against the column header.
                            if (paintSelection && !columnSelecting && IsMouseActive)
                            {
                                bool mouseOverColumn = false;
                                Point mousePoint = spreadControl.PointToClient(Control.MousePosition);
                                ColumnSegment hoverSegment = HitTestColumnResize(columnPane, mousePoint.X);
                                HitTestInformation hitTestInformation = HitTestAt(mousePoint.X, mousePoint.Y, true, HitTestType.ColumnHeader);
                                if (hitTestInformation.Type == HitTestType.ColumnHeader)
                                {
                                    // While the context menu is visible and a column is cached for
                                    // this pane (or -2), hover stays on the cached column rather
                                    // than following the live pointer.
                                    if (cachedColumnIndex != -1 && (cachedRowBoundary == -2 || cachedRowBoundary == columnPane) && spreadControl.ContextMenuStrip != null && spreadControl.ContextMenuStrip.Visible)
                                    {
                                        mouseOverColumn = cachedColumnIndex == viewColumn;
                                    }
                                    else
                                    {
                                        // Otherwise the hovered column is the one under the
                                        // pointer, or the column being resized when the pointer is
                                        // over a resize edge.
                                        int hoverColumn = (hitTestInformation.HeaderInfo.InColumnResize ? hitTestInformation.HeaderInfo.ResizingColumn : hitTestInformation.HeaderInfo.Column);
                                        mouseOverColumn = hoverColumn == viewColumn;
                                    }
                                }

                                // An ActiveHeaderIndex of -1 cancels hover. Otherwise a resize hit
                                // in this pane, or the SkipFooterInvalidation state, replaces the
                                // hover with the resizing column.
                                if (ActiveHeaderIndex == -1)
                                {
                                    mouseOverColumn = false;
                                }
                                else if (hoverSegment != null && !SkipFooterInvalidation)
                                {
                                    mouseOverColumn = hoverSegment.Index == viewColumn;
                                }
                                else if (SkipFooterInvalidation)
                                {
                                    mouseOverColumn = resizingColumn == viewColumn && activeBlockRow != -2;
                                }

                                // Hover counts only for table headers or once initialized, and
                                // only when the pointer lies in this pane's viewport. Range
                                // renderers with a non-zero CellSpanSelectionPolicy limit it to
                                // the header row under the pointer.
                                if (mouseOverColumn && (isTableHeader || isInitialized) && FindColumnViewportAt(mousePoint.X) == columnPane)
                                {
                                    if (isRangeRenderer && CellSpanSelectionPolicy != 0)
                                    {
                                        appearance.MouseOver = hitTestInformation.Type == HitTestType.ColumnHeader && hitTestInformation.HeaderInfo.Row == headerRow;
                                    }
                                    else
                                    {
                                        appearance.MouseOver = true;
                                    }

                                    // For other renderers, ShowActive picks one row in the hovered
                                    // column. With policy zero it is the text row, or any row of a
                                    // span that covers the text row; otherwise it is the row under
                                    // the pointer.
                                    if (!isRangeRenderer && !headerPaintingDisabled && appearance.MouseOver)
                                    {
                                        if (CellSpanSelectionPolicy == 0)
                                        {
                                            appearance.ShowActive = (rowPosition == textIndex || (spanInfo != null && textIndex >= spanInfo.Column && textIndex < spanInfo.Column + spanInfo.ColumnCount));
                                        }
                                        else
                                        {
                                            appearance.ShowActive = hitTestInformation.Type == HitTestType.ColumnHeader && hitTestInformation.HeaderInfo.Row == headerRow;
                                        }
                                    }
                                }
                                else
                                {
                                    appearance.MouseOver = false;
                                }
                            }

                            // Disabled header painting clears ShowActive, range renderers show it
                            // only for fully selected columns, and other renderers keep the hover
                            // result.
                            if (headerPaintingDisabled)
                            {
                                appearance.ShowActive = false;
                            }
                            else if (isRangeRenderer)
                            {
                                appearance.ShowActive = paintSelection & isColumnSelected;
                            }

                            appearance.IsDirty = paintSelection && isColumnSelected;
                            Rectangle cellBounds = new Rectangle(paintX, paintY, paintWidth, paintHeight);
                            // Range renderers show contains-selection even on fully selected
                            // columns, but drop it when the column is selected, rows are scrolled
                            // away from the top and no rows are frozen. Other renderers show it
                            // only for columns that are not fully selected.
                            bool spanSelected = IsColumnSpanSelected(columnSegment, viewColumn);
                            if (styleInfo.Renderer is IRangeSelectionRenderer)
                            {
                                appearance.ContainsSelection = paintSelection && (columnContainsSelection || (spanSelected && spreadControl.PaintSelectionHeader));
                                int viewportTopRow = GetViewportTopRow(0);
                                if (isColumnSelected && viewportTopRow != 0 && sheetView.FrozenRowCount == 0)
                                {
                                    appearance.ContainsSelection = false;
                                }
                            }
                            else
                            {
                                appearance.ContainsSelection = paintSelection && (columnContainsSelection || (spanSelected && spreadControl.PaintSelectionHeader)) && !isColumnSelected;
                            }

                            // Renderers that draw their own grid lines get the full cell
                            // rectangle, and DrawGridLines is skipped for them below.
                            if (styleInfo.Renderer is IRenderCellGridLine)
                            {
                                cellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                            }

                            // Group-support data models show no sort or filter state. This also
                            // keeps their cells out of the bounds tables and off the combined
                            // button path.
                            if (sheetView.DataModel is IGroupSupport)
                            {
                                appearance.SortState = SortState.None;
                                appearance.FilterState = FilterState.None;
                            }

                            // When the view scale differs from the zoom factor, fonts are backed
                            // up before painting at the effective zoom and restored afterwards, so
                            // the shared appearance does not keep scaled fonts.
                            bool rescaleFonts = scaleDimensionX != ZoomFactor;
                            appearance.ScaleDimensionX = spreadControl.EffectiveZoomFactor;
                            if (rescaleFonts)
                            {
                                appearance.BackupFonts();
                            }

                            // A cell paints disabled when the control is disabled, or when the
                            // sheet is protected and the style is locked.
                            bool paintDisabled = (spreadControl != null && !spreadControl.Enabled) || (sheetView.Protect && styleInfo.Locked);
                            // The two calls differ only in the selected argument. With
                            // SelectionRenderer or a zero selection style, a selected column is
                            // painted with selected false; otherwise selected reflects the column
                            // selection. A null renderer paints nothing.
                            if (paintSelection && isColumnSelected && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == 0) && styleInfo.Renderer != null)
                            {
                                CellPainter.PaintCell(styleInfo.Renderer, sheetView, PaintingLocation.ColumnHeader, headerRow, viewColumn, graphics, cellBounds, appearance, value, false, paintDisabled, ScaleDimensionX, null);
                            }
                            else if (styleInfo.Renderer != null)
                            {
                                CellPainter.PaintCell(styleInfo.Renderer, sheetView, PaintingLocation.ColumnHeader, headerRow, viewColumn, graphics, cellBounds, appearance, value, paintSelection && isColumnSelected, paintDisabled, ScaleDimensionX, null);
                            }

                            // Range renderers get a content overlay for contains-selection cells
                            // in the last visible row band, flagged by IsReadOnly, unless borders
                            // are enhanced or no skin palette is active.
                            if (styleInfo.Renderer is IRangeSelectionRenderer && appearance.ContainsSelection && appearance.IsReadOnly && !enhancedBorders && contentPainter != null)
                            {
                                contentPainter.PaintCellContent(painter, cellBounds, Shape2.Shape0);
                            }

                            if (rescaleFonts)
                            {
                                appearance.RestoreFonts();
                            }

                            // Cells with sort or filter state record their bounds per view column:
                            // sort cells in autoSortColumns and filter cells in rowSpanTable. This
                            // method only writes entries and never removes them.
                            if (!appearance.IsMarked)
                            {
                                if (appearance.SortState != SortState.None)
                                {
                                    this.autoSortColumns[viewColumn] = cellBounds;
                                    if (appearance.FilterState != FilterState.None)
                                    {
                                        this.rowSpanTable[viewColumn] = cellBounds;
                                    }
                                }
                                else if (appearance.FilterState != FilterState.None)
                                {
                                    this.rowSpanTable[viewColumn] = cellBounds;
                                }
                            }

                            // A table header filter button is locked under protection when the
                            // header's data-row style is locked and neither the legacy Protect bit
                            // nor an AutoFilter or Sort unlock applies. Any special
                            // active-selection region is excluded from the clip so the button does
                            // not draw over it.
                            if (isTableHeader && !isGripCell && tableView.FilterButtonVisible)
                            {
                                bool lockCascadeButtons = false;
                                if (sheetView.Protect)
                                {
                                    GrapeCity.Spreadsheet.StyleFormat styleFormat = sheetView.GetStyleFormat(tableView.DataRange.Row, viewColumn, false);
                                    bool sortFilterLocked = legacyProtect || IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);
                                    lockCascadeButtons = CellPainter.IsLocked(ref styleFormat, modernStyles) && !sortFilterLocked;
                                }

                                GraphicsState state = graphics.Save();
                                if (styleInfo.Renderer is IRangeSelectionRenderer)
                                {
                                    Region specialActiveSelectionRegion = ((IRangeSelectionRenderer)styleInfo.Renderer).GetPaintSpecialActiveSelectionRegion(cellBounds, appearance);
                                    if (specialActiveSelectionRegion != null)
                                    {
                                        graphics.SetClip(specialActiveSelectionRegion, CombineMode.Exclude);
                                    }
                                }

                                DrawFilterSortButton(graphics, 0, columnPane, FilterState.None, SortState.None, tableView, cellBounds, -1, viewColumn, lockCascadeButtons);
                                graphics.Restore(state);
                            }
                            else if (appearance.IsMarked && appearance.FilterState != FilterState.None && appearance.SortState != SortState.None)
                            {
                                // Enhanced-menu cells with both a filter and a sort state get a
                                // combined button. Its lock argument is true unless the legacy
                                // Protect bit or an AutoFilter or Sort unlock applies, whether or
                                // not the sheet is protected.
                                GraphicsState state2 = graphics.Save();
                                if (styleInfo.Renderer is IRangeSelectionRenderer)
                                {
                                    Region specialActiveSelectionRegion2 = ((IRangeSelectionRenderer)styleInfo.Renderer).GetPaintSpecialActiveSelectionRegion(cellBounds, appearance);
                                    if (specialActiveSelectionRegion2 != null)
                                    {
                                        graphics.SetClip(specialActiveSelectionRegion2, CombineMode.Exclude);
                                    }
                                }

                                bool sortFilterLocked2 = legacyProtect || IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);
                                DrawFilterSortButton(graphics, 0, columnPane, appearance.FilterState, appearance.SortState, null, cellBounds, -1, viewColumn, !sortFilterLocked2);
                                graphics.Restore(state2);
                            }
                        }

                        // Grid lines are drawn after the cell so they lie on top of its
                        // background, and they receive the appearance's back colour.
                        if (!spreadControl.UsesEnhancedBorders() && !(styleInfo.Renderer is IRenderCellGridLine))
                        {
                            DrawGridLines(graphics, cellX, cellY, cellWidth, cellHeight, horizontalGridLine, verticalGridLine, appearance.BackColor, IsRightToLeftLayout(), appearance.IsGrayscale);
                        }

                        if (!isGripCell)
                        {
                            // The border rectangle is the cell grown by the left, right and top
                            // border widths. The border is null when borders are enhanced.
                            PaintBorder(graphics, cellX - borderLeft, cellY - borderTop, cellWidth + borderLeft + borderRight, cellHeight + borderTop, border, rightToLeftLayout, appearance.IsGrayscale, false);
                            if (showNoteIndicators && sheetView.ColumnHeaderDataModel.GetNote(headerRow, sheetView.GetModelColumnFromViewColumn(viewColumn)) != null)
                            {
                                // The note indicator is clamped to the paint area and then scaled
                                // through DoubleMath.CeilingRounded. A 6x6 indicator in a cell
                                // whose paint area is 4 wide and at least 6 high, at scale 1.5,
                                // becomes 4 × 1.5 = 6 wide and 6 × 1.5 = 9 high.
                                int noteWidth = Math.Min(noteIndicatorSize.Width, paintWidth);
                                int noteHeight = Math.Min(noteIndicatorSize.Height, paintHeight);
                                noteWidth = DoubleMath.CeilingRounded(noteWidth * scaleDimensionX);
                                noteHeight = DoubleMath.CeilingRounded(noteHeight * scaleDimensionX);
                                int[] notePoints = GetNoteIndicatorPoints(rowBand, columnSegment, spanInfo, styleInfo.NoteIndicatorPosition, noteWidth, noteHeight);
                                // The enhanced shape engine selects NoteIndicatorRenderer unless
                                // the header data model supports grouping; otherwise the default
                                // note renderer is used.
                                bool enhancedNotes = spreadControl.Features.EnhancedShapeEngine && !(sheetView.ColumnHeaderDataModel is IGroupSupport);
                                object noteRendererObject = (enhancedNotes ? (object)NoteIndicatorRenderer : defaultNoteRenderer);
                                if (noteRendererObject is INoteIndicatorRenderer2 noteIndicatorRenderer)
                                {
                                    INoteIndicatorRenderer3 noteIndicatorRenderer2 = noteIndicatorRenderer as INoteIndicatorRenderer3;
                                    // Right-to-left places the indicator from the paint area's
                                    // left edge, and left-to-right from its right edge minus the
                                    // indicator width. Renderers with the third interface also
                                    // receive the position and a right-to-left flag.
                                    if (!IsLeftToRight())
                                    {
                                        if (noteIndicatorRenderer2 != null)
                                        {
                                            noteIndicatorRenderer2.Paint(graphics, paintX + notePoints[0], paintY + notePoints[1], noteWidth, noteHeight, noteIndicatorColor, styleInfo.NoteIndicatorPosition, true);
                                        }
                                        else
                                        {
                                            noteIndicatorRenderer.Paint(graphics, paintX + notePoints[0], paintY + notePoints[1], noteWidth, noteHeight, noteIndicatorColor);
                                        }
                                    }
                                    else if (noteIndicatorRenderer2 != null)
                                    {
                                        noteIndicatorRenderer2.Paint(graphics, paintX + paintWidth - noteWidth + notePoints[0], paintY + notePoints[1], noteWidth, noteHeight, noteIndicatorColor, styleInfo.NoteIndicatorPosition, false);
                                    }
                                    else
                                    {
                                        noteIndicatorRenderer.Paint(graphics, paintX + paintWidth - noteWidth + notePoints[0], paintY + notePoints[1], noteWidth, noteHeight, noteIndicatorColor);
                                    }
                                }
                                else
                                {
                                    // A renderer object without the second interface falls back to
                                    // NoteIndicatorRenderer's Paint, which takes no colour.
                                    NoteIndicatorRenderer.Paint(graphics, paintX + paintWidth - noteWidth + notePoints[0], paintY + notePoints[1], noteWidth, noteHeight);
                                }
                            }
                        }

                        // Column-move drop markers are red triangles at the top and bottom of one
                        // cell edge. They are drawn in the text row only, and only when the drop
                        // target lies outside the dragged range.
                        if (drawMoveMarkers)
                        {
                            int directionOffset = 0;
                            if (IsLeftToRight())
                            {
                                directionOffset = 1;
                            }

                            // The dragged range runs from clickedViewColumn to clickedViewColumn +
                            // columnPaneWidth + directionOffset, excluding the end. Left-to-right,
                            // clicked 3 with columnPaneWidth 2 gives 3 to 6, so targets 3 to 5
                            // draw nothing.
                            if (!l3 && clickedViewColumn != -1 && headerRow == textIndex && (dropTargetColumn < clickedViewColumn || dropTargetColumn >= clickedViewColumn + columnPaneWidth + directionOffset))
                            {
                                // When the target is this column, markers go on the cell's left
                                // edge: the top triangle points down from the top and the bottom
                                // one points up from the bottom edge.
                                if (dropTargetColumn == viewColumn)
                                {
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX - markerSize, cellY),
                                new Point(cellX + markerSize - 1, cellY),
                                new Point(cellX - 1, cellY + markerSize)
                                    }, FillMode.Winding);
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX - markerBaseSize, cellY + cellHeight),
                                new Point(cellX + markerBaseSize - 2, cellY + cellHeight),
                                new Point(cellX - 1, cellY + cellHeight - markerBaseSize)
                                    }, FillMode.Winding);
                                }
                                else if ((!rightToLeftLayout && dropTargetColumn == viewColumn + 1 && viewColumn == visibleColumnRange[visibleColumnRange.Count - 1].Index) || (rightToLeftLayout && dropTargetColumn == -1 && viewColumn == 0))
                                {
                                    // When the target lies past the end, markers go on a right
                                    // edge: that of the last visible column when the target is one
                                    // beyond it left-to-right, or that of column 0 when the target
                                    // is -1 right-to-left.
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX + cellWidth - markerSize, cellY),
                                new Point(cellX + cellWidth + markerSize - 1, cellY),
                                new Point(cellX + cellWidth - 1, cellY + markerSize)
                                    }, FillMode.Winding);
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX + cellWidth - markerBaseSize, cellY + cellHeight),
                                new Point(cellX + cellWidth + markerBaseSize - 2, cellY + cellHeight),
                                new Point(cellX + cellWidth - 1, cellY + cellHeight - markerBaseSize)
                                    }, FillMode.Winding);
                                }

                                // In right-to-left mode, a target one index lower also marks this
                                // cell's right edge.
                                if (!IsLeftToRight() && dropTargetColumn >= 0 && dropTargetColumn == viewColumn - 1)
                                {
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX + cellWidth - markerSize, cellY),
                                new Point(cellX + cellWidth + markerSize - 1, cellY),
                                new Point(cellX + cellWidth - 1, cellY + markerSize)
                                    }, FillMode.Winding);
                                    graphics.FillPolygon(Brushes.Red, new Point[3]
                                    {
                                new Point(cellX + cellWidth - markerBaseSize, cellY + cellHeight),
                                new Point(cellX + cellWidth + markerBaseSize - 2, cellY + cellHeight),
                                new Point(cellX + cellWidth - 1, cellY + cellHeight - markerBaseSize)
                                    }, FillMode.Winding);
                                }
                            }
                        }

                        // The Picture captured before painting is put back.
                        if (styleInfo.Renderer is ColumnHeaderRenderer)
                        {
                            ((ColumnHeaderRenderer)styleInfo.Renderer).Picture = picture;
                        }

                        // Selected columns are overlaid by the selection renderer when the
                        // selection style is SelectionRenderer or Both. A renderer that implements
                        // ISelectionPainter draws the header-specific form.
                        if (paintSelection && isColumnSelected && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both) && SelectionRenderer != null)
                        {
                            if (SelectionRenderer is ISelectionPainter)
                            {
                                ((ISelectionPainter)SelectionRenderer).PaintColumnHeaderSelection(graphics, cellX, cellY, cellWidth, cellHeight);
                            }
                            else
                            {
                                SelectionRenderer.PaintSelection(graphics, cellX, cellY, cellWidth, cellHeight);
                            }
                        }

                        // This pairs with the Save taken for spanned cells.
                        if (spanInfo != null)
                        {
                            graphics.Restore(cellState);
                        }
                    }
                }

                // The gray fill covers pane space that no column reaches. Left-to-right, that is
                // right of the last column and left of the first. Right-to-left, it is from the
                // pane's left edge to the last column's start, and right of the first column. A
                // pane at X 0 with width 500 whose last column ends at 420 gets 80 pixels filled
                // from 420.
                BandRange lastBand = visibleRowRange[visibleRowRange.Count - 1];
                ColumnSegment lastColumn = visibleColumnRange[visibleColumnRange.Count - 1];
                ColumnSegment firstColumn = visibleColumnRange[0];
                if (IsLeftToRight())
                {
                    if (lastColumn.Start + lastColumn.Width < paneBounds.X + paneBounds.Width)
                    {
                        PaintGrayArea(graphics, lastColumn.Start + lastColumn.Width, paneBounds.Y, paneBounds.X + paneBounds.Width - (lastColumn.Start + lastColumn.Width), paneBounds.Height);
                    }

                    if (firstColumn.Start > paneBounds.X)
                    {
                        PaintGrayArea(graphics, paneBounds.X, paneBounds.Y, firstColumn.Start - paneBounds.X, paneBounds.Height);
                    }
                }
                else
                {
                    if (paneBounds.X < lastColumn.Start)
                    {
                        PaintGrayArea(graphics, paneBounds.X, paneBounds.Y, lastColumn.Start - paneBounds.X, paneBounds.Height);
                    }

                    if (firstColumn.Start + firstColumn.Width < paneBounds.Right)
                    {
                        PaintGrayArea(graphics, firstColumn.Start + firstColumn.Width, paneBounds.Y, paneBounds.Right - firstColumn.Start - firstColumn.Width, paneBounds.Height);
                    }
                }

                // Space below the last row band is filled across the full pane width.
                if (lastBand.Start + lastBand.Count < paneBounds.Y + paneBounds.Height)
                {
                    PaintGrayArea(graphics, paneBounds.X, lastBand.Start + lastBand.Count, paneBounds.Width, paneBounds.Y + paneBounds.Height - (lastBand.Start + lastBand.Count));
                }
            }
            else
            {
                // With no bands or no segments, the whole pane is filled gray.
                PaintGrayArea(graphics, paneBounds.X, paneBounds.Y, paneBounds.Width, paneBounds.Height);
            }

            // This undoes the pane clip and every other state change made since entry.
            graphics.Restore(outerState);
        }
    }
}
