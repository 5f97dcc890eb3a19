/*
 * Paints the column footer band of one column viewport. For each visible footer row and column
 * segment, it resolves a composite style and fills one shared Appearance from it. It then computes
 * the cell rectangle, allowing for spans and the Enhanced resize-zero grip, and hands the cell to
 * its renderer through CellPainter.PaintCell. After that it adds grid lines, borders, note
 * indicators, column-move markers and the selection overlay. Once the loops finish, it draws a
 * strip along the top of the footer and fills any part of the pane not covered by segments with
 * PaintGrayArea. The Graphics state saved at the start is restored at the end, and spanned cells
 * save and restore their own clip around each cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GcDrawing = GrapeCity.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Methods

        # region Helper
        /// <summary>
        /// Paints footer cells of the pane chosen by startIndex; it returns without drawing or
        /// touching the Graphics state when GetSheetView yields null.
        /// </summary>
        private void PaintColumnFooter(SpreadCellPainter painter, int startIndex, float scale = 1f)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
                return;
            Graphics g = painter.Graphics;

            // Marker triangle sizes scale with OwnerScaleDimension and are truncated, so at a
            // scale of 1.5 triangle9 is (int)7.5 = 7 and triangle12 is 9.
            int triangle9 = (int)(5f * OwnerScaleDimension);
            int triangle12 = (int)(6f * OwnerScaleDimension);

            // These grid lines come from the sheet but may be swapped for GridLineType.None lines
            // below when a theme applies; every later grid-line and rectangle computation uses the
            // swapped values.
            GridLine gridLineH = sheet.ColumnFooterHorizontalGridLine;
            GridLine gridLineV = sheet.ColumnFooterVerticalGridLine;

            // Rows, column segments and the span cache are all fetched for the same pane, so row
            // origins and column indexes can be looked up in pRgs directly.
            RowSegmentList divRg = GetRowResizePanes(true);
            ColumnSegmentList vRg = GetColumnPane(startIndex, true);
            CellLayout pRgs = GetColumnSpanCache(startIndex);

            // One Appearance instance is reused for every cell, so each property the renderer
            // reads must be reassigned per cell or it carries over from the previous cell.
            Appearance cs = new Appearance();

            // Resolution order is: the control default, then Off when header painting is disabled,
            // and finally any non-Auto value on the sheet, which overrides both.
            VisualStyles visualStyle = defaultVisualStyles;
            if (headerPaintingDisabled)
                visualStyle = VisualStyles.Off;
            if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
                visualStyle = sheet.VisualStyles;
            bool enableVisualStyle = false;

            // The device context is held only long enough to query device caps; it is released
            // before any GDI+ drawing, because Graphics calls fail while its HDC is checked out.
            IntPtr hdc = g.GetHdc();
            cs.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
            // Themed painting is considered only in full-color mode; otherwise enableVisualStyle
            // stays false and the sheet's own grid lines are kept.
            bool isFullColorMode = (cs.Style == LevelKind.Level1);
            g.ReleaseHdc(hdc);
            // When the pane's print row is excluded, IsSelected is forced false for every cell
            // below.
            bool printRowExcluded = IsPrintRowExcluded(startIndex);

            // IsFocused is set once here from the enhanced-borders mode and is not reassigned per
            // cell.
            cs.IsFocused = this.spreadControl.UsesEnhancedBorders();

            if (isFullColorMode)
                enableVisualStyle = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, visualStyle);
            StyleInfo styleInfo = new StyleInfo();
            // With themes active, the style of the first visible footer cell alone decides the
            // theme for the whole pane; any theme other than Off removes both footer grid lines.
            if (enableVisualStyle && isFullColorMode)
            {
                VisualStyles theme = visualStyle;
                if (divRg != null && divRg.Count > 0 && vRg != null && vRg.Count > 0)
                {
                    // The alternating-row index is the row origin modulo AltRowCount, so
                    // AltRowCount must be non-zero here; for example, origin 3 with AltRowCount 2
                    // gives alternate row 1.
                    sheet.ColumnFooterStyleModel.GetCompositeInfo(divRg[0].Origin,
                            sheet.GetModelColumnFromViewColumn(vRg[0].Index),
                            divRg[0].Origin % sheet.ColumnFooterStyleModel.AltRowCount, styleInfo);
                    styleInfo.GetAppearance(cs);
                    theme = (cs.VisualStyles == VisualStyles.Auto) ? visualStyle : cs.VisualStyles;
                }

                if (theme != VisualStyles.Off)
                {
                    gridLineH = new GridLine(GridLineType.None);
                    gridLineV = new GridLine(GridLineType.None);
                }
            }

            bool layoutRTL = IsRightToLeftLayout();

            int preColWidth = 0;
            int preColHeight = 0;
            int lastColumnWidth = 0;
            int lastColumnHeight = 0;

            // Yields four grid-line thicknesses; only the enhanced-span path uses them, to shrink
            // its paint rectangle.
            GetGridLineSizes(sheet, gridLineV, gridLineH, out lastColumnWidth,
                out preColWidth, out preColHeight, out lastColumnHeight);

            int lastWidth = 0;
            int lastX = 0;
            int lastHieght = 0;
            // Produces three margins used to grow rectangles beyond a cell: the viewport test
            // area, the clip of spanned cells and the border rectangle passed to PaintBorder.
            ComputeBorderSizes(preColWidth, preColHeight, lastColumnHeight, out lastWidth, out lastX, out lastHieght);

            bool includedInSelection = false;
            bool isLastColumnWithContentPainted = false;

            GraphicsState gphDefaultState = null;

            int markerRow = 0;

            // rect is the pane's footer area. It clips all painting, sets the right-edge cut-off
            // for IsDropped, and defines the space that PaintGrayArea fills.
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(GetColumnPaneX(startIndex), GetColumnHeaderBandWidth(), GetColumnPaneWidthAt(startIndex), GetColumnHeaderTotalHeight());
            // The truncated clip bounds are widened by the border margins, so cells whose borders
            // spill into the clip are still painted; for example, a clip of (100,0,200,20) with
            // all margins 1 becomes (99,0,203,21).
            var ok = System.Drawing.Rectangle.Truncate(g.ClipBounds);
            var viewportRect = new System.Drawing.Rectangle(ok.X - lastX, ok.Y, ok.Width + lastWidth + lastX, ok.Height + lastHieght);

            // Selection and hover state are computed only when this is true: either the legacy
            // Protect behavior is set or IsSheetUnlockedFor reports SelectLockedCells for the
            // worksheet.
            bool hasProtectionOption = ((sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsSheetUnlockedFor(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells));
            bool hasProtectionOptionAndIsLocked = CanPaintSelectionBlock() && hasProtectionOption;

            // gph2 is saved before the pane clip is intersected and restored as the last step, so
            // the clip never leaks back to the caller.
            GraphicsState gph2 = g.Save();
            bool canvasMode = this.spreadControl.UsesEnhancedBorders();
            IContentPainter selectionPainter = this.spreadControl.ActiveSkinPalette;

            // With header painting disabled, drawing is not clipped to the footer rectangle.
            if (!headerPaintingDisabled)
                g.IntersectClip(rect);

            // Without at least one row and one segment, no cells are painted and the whole footer
            // rectangle is filled gray in the else branch.
            if (divRg.Count > 0 && vRg.Count > 0)
            {
                // The painter's layouts are set once per pane; the skin palette's PaintCellContent
                // receives this painter further down.
                painter.SheetSubType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter;
                painter.BaseRow = 0;
                painter.BaseColumn = startIndex;
                painter.RowLayout = divRg;
                painter.ColumnLayout = vRg;
                painter.MergeLayout = pRgs;

                ExtraRendererSettings extrasForFlattenStyles;

                // worksheetImpl and styles are read only when styles are flattened, to fill the
                // render style of each cell.
                var worksheetImpl = (GrapeCity.Spreadsheet.Worksheet)(object)sheet.Worksheet.ColumnFooter;
                var styles = ((GrapeCity.Spreadsheet.Workbook)sheet.Worksheet.WorkbookImpl).Styles;
                bool flattenStyles = styles.IsFlattenStyles;

                // One ExtraRendererSettings object serves every cell, carrying the painter as
                // ExtraState; its executedResult is overwritten for each cell before painting.
                if (flattenStyles)
                {
                    extrasForFlattenStyles = new ExtraRendererSettings(sheet, PaintingLocation.ColumnFooter, 0, 0,
                        (IPrePaintTextConditionalFormattingRule)null);
                    extrasForFlattenStyles.ExtraState = painter;
                }
                else
                    extrasForFlattenStyles = null;

                // rtlSheet selects how IsSelected finds the last column: by model index of the
                // last visible column when true, or by the last position in vRg when false.
                bool rtlSheet = HasSheetView();
                int modelForLastColumn = -1;
                if (rtlSheet)
                {
                    // Searching backwards from ColumnCount - 1 yields the last visible column; it
                    // stays -1 when rtlSheet is false.
                    modelForLastColumn = FindPreviousVisibleColumn(sheet.ColumnCount - 1, false, false);
                }

                // Rows outside the widened viewport are skipped along with all of their cells.
                for (int rowIndex = 0; rowIndex < divRg.Count; rowIndex++)
                {
                    BandRange row = divRg[rowIndex];
                    if (!row.OverlapsCoreBands(viewportRect))
                        continue;

                    for (int columnIndex = 0; columnIndex < vRg.Count; columnIndex++)
                    {
                        ColumnSegment column = vRg[columnIndex];
                        bool isEnhancedSpan = false;
                        bool outsideViewport = false;

                        // In Default mode, off-viewport columns are skipped; in Enhanced mode they
                        // are kept and flagged so that ShouldShowColumnGrip can decide, and a true
                        // result skips the cell.
                        if (!column.Intersects(viewportRect))
                        {
                            if (this.ResizeZeroIndicator == ResizeZeroIndicator.Default)
                                continue;
                            outsideViewport = true;
                        }
                        if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced && ShouldShowColumnGrip(column, outsideViewport, vRg.Count, vRg, columnIndex, ref isEnhancedSpan, viewportRect))
                            continue;

                        // A non-null span means this segment is part of a merged cell; null sends
                        // the cell down the single-cell path.
                        CellSpanInfo range = pRgs.GetSpan(row.Origin, column.Index);

                        int mRow;
                        int mColumn;
                        int left;
                        int top;
                        int widthCell;
                        int heightCell;

                        if (range != null)
                        {
                            // Border margins are added only on the sides where the span begins at
                            // this cell: left and right margins when range.Row equals the column
                            // index, and the top margin when range.Column equals the row origin.
                            int colHeaderWidths = range.Row == column.Index ? lastWidth : 0;
                            int rightExtra = range.Row == column.Index ? lastX : 0;
                            int paintAreaTop = range.Column == row.Origin ? lastHieght : 0;
                            // The span's anchor becomes the model cell and its view rectangle the
                            // cell rectangle, so each segment of a span paints the whole merged
                            // cell clipped to its own segment.
                            mRow = range.Level;
                            mColumn = range.Depth;
                            left = range.ViewColumn;
                            top = range.ViewRow;
                            widthCell = range.ViewColumnCount;
                            heightCell = range.ViewRowCount;
                            int clipLeft = column.Start;
                            int clipWidth = column.Width;
                            bool realClip = true;
                            GcDrawing.Rect bounds;

                            // A false result skips the cell before any Graphics state is saved, so
                            // no matching restore is needed on that path.
                            if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced &&
                                !CalculateColumnGripRect(isEnhancedSpan, columnIndex, range, column, row, ref clipLeft, ref left,
                                    ref clipWidth, ref widthCell, ref realClip, vRg.Count, vRg, layoutRTL, false, out bounds))
                            {
                                continue;
                            }

                            // This save is paired with the restore at the end of the cell loop;
                            // only spanned cells reach it, and both steps test range != null.
                            gphDefaultState = g.Save();
                            // A real clip includes the border margins computed above; otherwise
                            // the clip is just the bare segment rectangle.
                            if (realClip)
                                g.IntersectClip(new System.Drawing.Rectangle(clipLeft - colHeaderWidths, row.Start - paintAreaTop, clipWidth + colHeaderWidths + rightExtra, row.Count + paintAreaTop));
                            else
                                g.IntersectClip(new System.Drawing.Rectangle(clipLeft, row.Start, clipWidth, row.Count));
                        }
                        else
                        {
                            // For a single cell, the model row is the row origin and the rectangle
                            // is the segment's own geometry; Enhanced mode may then move or resize
                            // it for the grip.
                            mRow = row.Origin;
                            mColumn = column.Index;
                            left = column.Start;
                            top = row.Start;
                            widthCell = column.Width;
                            heightCell = row.Count;
                            if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                                AdjustColumnGripBounds(isEnhancedSpan, columnIndex, mColumn, vRg.Count, vRg, ref left, ref widthCell, layoutRTL);
                        }

                        // wordWrap defaults to true. The flattened path reports it through an out
                        // parameter; otherwise it comes from a ColumnHeaderRenderer's WordWrap2.
                        bool wordWrap = true;
                        // The flattened path is used only when the footer style model is a
                        // SubDefaultSheetStyleModel; any other model falls through to the standard
                        // path even when styles are flattened.
                        SubDefaultSheetStyleModel styleOwner = flattenStyles ? sheet.ColumnFooterStyleModel as SubDefaultSheetStyleModel : null;
                        if (styleOwner != null)
                        {
                            styleOwner.GetCompositeInfo(mRow, sheet.GetModelColumnFromViewColumn(mColumn), styleInfo, out wordWrap);
                            if (styleInfo.Renderer == null)
                            {
                                // A style without a renderer falls back to the active skin's
                                // footer renderer, so PaintCell is only skipped if that is null as
                                // well.
                                styleInfo.Renderer = Owner.ActiveSkin.ColumnFooterRenderer;
                            }
                        }
                        else
                        {
                            sheet.ColumnFooterStyleModel.GetCompositeInfo(mRow,
                                sheet.GetModelColumnFromViewColumn(mColumn),
                                mRow % sheet.ColumnFooterStyleModel.AltRowCount, styleInfo);
                            if (styleInfo.Renderer == null)
                            {
                                styleInfo.Renderer = Owner.ActiveSkin.ColumnFooterRenderer;
                            }

                            var defaultColumnHeaderRenderer = styleInfo.Renderer as ColumnHeaderRenderer;
                            bool? nullable1;
                            if (defaultColumnHeaderRenderer != null)
                            {
                                // A null WordWrap2 means true; an explicit false turns wrapping
                                // off, and renderers of other types leave wordWrap at true.
                                nullable1 = defaultColumnHeaderRenderer.WordWrap2;
                                bool boolean2;
                                if (!nullable1.HasValue)
                                {
                                    boolean2 = true;
                                }
                                else
                                {
                                    nullable1 = defaultColumnHeaderRenderer.WordWrap2;
                                    boolean2 = nullable1.Value;
                                }

                                wordWrap = boolean2;
                            }
                        }

                        // Any non-empty padding is zeroed on the shared StyleInfo, so footer
                        // content uses the full paint rectangle.
                        if (!styleInfo.CellPadding.IsEmpty)
                            styleInfo.CellPadding.All = 0;

                        // The border is taken before GetAppearance; under enhanced borders it is
                        // null, and PaintBorder receives that null.
                        IBorder border = this.spreadControl.UsesEnhancedBorders() ? null : styleInfo.Border;

                        styleInfo.GetAppearance(cs);
                        // NeedsRefresh carries the resolved wrap flag into the Appearance that the
                        // renderer receives.
                        cs.NeedsRefresh = wordWrap;

                        SpreadSkin localSkin = Owner.Skin ?? Owner.ActiveSkin;

                        // The skin back color is filled in only without enhanced borders; under
                        // enhanced borders an empty back color stays empty.
                        if (!this.spreadControl.UsesEnhancedBorders())
                        {
                            if (cs.BackColor.IsEmpty)
                                cs.BackColor = localSkin.GetBackColor();
                        }

                        if (cs.ForeColor.IsEmpty)
                            cs.ForeColor = localSkin.GetForeColor();

                        // General alignment on either axis becomes Center, so footer text centers
                        // unless the style sets an alignment explicitly.
                        if (cs.HorizontalAlignment == CellHorizontalAlignment.General)
                            cs.HorizontalAlignment = CellHorizontalAlignment.Center;
                        if (cs.VerticalAlignment == CellVerticalAlignment.General)
                            cs.VerticalAlignment = CellVerticalAlignment.Center;

                        cs.DisplayZero = true;
                        if (cs.Font == null)
                            cs.Font = this.spreadControl.Font;
                        cs.DrawPrimaryButton = true;
                        cs.DrawSecondaryButton = true;
                        cs.VisualStyles = (cs.VisualStyles == VisualStyles.Auto) ? visualStyle : cs.VisualStyles;

                        // Selection colors and font always come from the sheet, while lock colors
                        // and font come from the sheet only when the style leaves them empty.
                        cs.SelectionBackColor = sheet.SelectionBackColor;
                        cs.SelectionForeColor = sheet.SelectionForeColor;
                        cs.SelectionFont = sheet.SelectionFont;
                        if (cs.LockBackColor == Color.Empty)
                            cs.LockBackColor = sheet.LockBackColor;
                        if (cs.LockForeColor == Color.Empty)
                            cs.LockForeColor = sheet.LockForeColor;
                        if (cs.LockFont == null)
                            cs.LockFont = sheet.LockFont;

                        // Sort and filter glyph states are cleared for every footer cell.
                        cs.SortState = SortState.None;
                        cs.FilterState = FilterState.None;

                        // With header painting disabled, the back, selection back and lock back
                        // colors are all overridden with a translucent yellow of alpha 60.
                        if (headerPaintingDisabled)
                        {
                            Color shadingColor = System.Drawing.Color.FromArgb(60, Color.Yellow);
                            cs.SelectionBackColor = cs.BackColor = shadingColor;
                            cs.LockBackColor = shadingColor;
                        }

                        if (!IsLeftToRight())
                            cs.RightToLeft = true;
                        // These flags are set from the cell's position, not from lock or selection
                        // state: first row, last row, first segment, and last column unless the
                        // print row is excluded.
                        cs.IsLocked = rowIndex == 0;
                        cs.IsReadOnly = rowIndex == divRg.Count - 1;
                        cs.IsHovered = columnIndex == 0;
                        cs.IsSelected = !printRowExcluded && (rtlSheet && column.Index == modelForLastColumn || !rtlSheet && columnIndex == vRg.Count - 1);

                        // When the last segment runs past the pane's right edge it is only partly
                        // visible, so the previous index counts as last; for example, with the
                        // pane at X 0 and width 300, a segment with index 7 starting at 250 with
                        // width 80 ends at 330, giving 6.
                        ColumnSegment lastSegment = vRg[vRg.Count - 1];
                        int lastFullColumn;
                        if (lastSegment.Start + lastSegment.Width > rect.X + rect.Width)
                            lastFullColumn = lastSegment.Index - 1;
                        else
                            lastFullColumn = lastSegment.Index;
                        cs.IsDropped = column.Index == lastFullColumn;

                        int paintLeft;
                        int paintTop;
                        int paintWidth;
                        int paintHeight;
                        // Enhanced spans subtract grid-line sizes and clamp at zero; for example,
                        // a width of 3 minus 1 and 1 leaves 1, and a width of 1 gives 0, which
                        // skips the renderer. Other cells are inset by GetCellRectangle2.
                        if (isEnhancedSpan)
                        {
                            paintLeft = left;
                            paintTop = top;
                            paintWidth = Math.Max(0, widthCell - preColWidth - preColHeight);
                            paintHeight = Math.Max(0, heightCell - lastColumnWidth - lastColumnHeight);
                        }
                        else
                        {
                            System.Drawing.Rectangle cellRect = GetCellRectangle2(sheet, styleInfo.Border, gridLineV, gridLineH, left, top, widthCell, heightCell);
                            paintLeft = cellRect.X;
                            paintTop = cellRect.Y;
                            paintWidth = cellRect.Width;
                            paintHeight = cellRect.Height;
                        }

                        // Both selection flags are declared outside the loops and
                        // hasProtectionOption is fixed for the call, so without it they stay false
                        // for every cell.
                        if (hasProtectionOption)
                        {
                            // A row of -1 asks whether the whole column is selected. The second
                            // flag is true when any cell in the column is selected or the column
                            // is active, but it is updated only outside ReadOnly mode.
                            includedInSelection = this.spreadControl.PaintSelectionHeader && sheet.SelectionModel.IsSelected(-1, mColumn);
                            if (sheet.OperationModeInternal != FarPoint.Win.Spread.OperationMode.ReadOnly)
                            {
                                isLastColumnWithContentPainted = this.spreadControl.PaintSelectionHeader &&
                                                   (sheet.SelectionModel.IsAnyCellInColumnSelected(mColumn) || sheet.ActiveColumnIndex == mColumn);
                            }

                            // With selection borders and span-aware selection, both flags are
                            // recomputed from the segment's own column instead of the span anchor,
                            // so each segment of a span reports its own column.
                            if (PaintSelectionBorder && this.spreadControl.PaintSelectionHeader && cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan)
                            {
                                includedInSelection = sheet.SelectionModel.IsSelected(-1, column.Index);
                                isLastColumnWithContentPainted = sheet.SelectionModel.IsAnyCellInColumnSelected(column.Index) || sheet.ActiveColumnIndex == column.Index;
                            }
                        }

                        // Zero-area cells skip hover logic and the renderer, but grid lines,
                        // borders, markers and the selection overlay below still run for them.
                        if (paintWidth > 0 && paintHeight > 0)
                        {
                            // Hover is derived from the current mouse position, converted to
                            // client coordinates and hit-tested against the column footer.
                            Point location = this.spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);

                            HitTestInformation hitInfo = HitTestAt(location.X, location.Y, true, HitTestType.ColumnFooter);

                            bool mouseOver = false;

                            if (IsMouseActive)
                            {
                                if (SkipFooterInvalidation)
                                {
                                    // While footer invalidation is skipped, hover follows the
                                    // column being resized instead of the hit test.
                                    mouseOver = resizingColumn == mColumn && activeBlockRow != -2;
                                }
                                else if (hitInfo.Type == HitTestType.ColumnFooter)
                                {
                                    // During a resize, the column being resized counts as hovered
                                    // rather than the column under the pointer.
                                    int testColumn = hitInfo.HeaderInfo.InColumnResize
                                                         ? hitInfo.HeaderInfo.ResizingColumn
                                                         : hitInfo.HeaderInfo.Column;
                                    mouseOver = testColumn == mColumn;
                                }
                            }
                            // Hover also requires the protection-and-selection gate. MouseOver
                            // additionally needs invalidateVertical and the pointer's viewport to
                            // match startIndex, so other panes never show it.
                            mouseOver &= hasProtectionOptionAndIsLocked;

                            cs.MouseOver = mouseOver && invalidateVertical && FindColumnViewportAt(location.X) == startIndex;
                            if (styleInfo.Renderer is IRangeSelectionRenderer && this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
                            {
                                // Range-selection renderers under span-aware selection show hover
                                // only on the footer row that was hit.
                                cs.MouseOver &= hitInfo.Type == HitTestType.ColumnFooter && hitInfo.HeaderInfo.Row == mRow;
                            }
                            // ShowActive starts from MouseOver; range-selection renderers replace
                            // it with the whole-column selection state, and disabled header
                            // painting clears it.
                            cs.ShowActive = cs.MouseOver;
                            if (this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan)
                            {
                                cs.ShowActive &= hitInfo.Type == HitTestType.ColumnFooter && hitInfo.HeaderInfo.Row == mRow;
                            }
                            if (styleInfo.Renderer is IRangeSelectionRenderer)
                            {
                                cs.ShowActive = hasProtectionOptionAndIsLocked && includedInSelection;
                            }
                            else if (headerPaintingDisabled)
                            {
                                cs.ShowActive = false;
                            }

                            // IsDirty marks a wholly selected column when the
                            // protection-and-selection gate is open.
                            cs.IsDirty = hasProtectionOptionAndIsLocked && includedInSelection;
                            System.Drawing.Rectangle clRect = new System.Drawing.Rectangle(paintLeft, paintTop, paintWidth, paintHeight);

                            if (hasProtectionOption)
                            {
                                // For range-selection renderers, partial selection is shown, but
                                // it is cleared when the column is wholly selected and viewport
                                // 0's bottom row differs from RowCount. Other renderers show it
                                // only when the column is not wholly selected.
                                bool containsSelection = IsColumnSpanSelected(column, mColumn);
                                if (styleInfo.Renderer is IRangeSelectionRenderer)
                                {
                                    cs.ContainsSelection = hasProtectionOptionAndIsLocked && (isLastColumnWithContentPainted || (containsSelection && this.spreadControl.PaintSelectionHeader));
                                    int bottomRow = GetViewportBottomRow(0);
                                    if (includedInSelection && bottomRow != sheet.RowCount)
                                    {
                                        cs.ContainsSelection = false;
                                    }
                                }
                                else
                                {
                                    cs.ContainsSelection = hasProtectionOptionAndIsLocked && (isLastColumnWithContentPainted || (containsSelection && this.spreadControl.PaintSelectionHeader)) && (!includedInSelection);
                                }
                            }

                            // Renderers that implement IRenderCellGridLine get the uninset cell
                            // rectangle, and the separate DrawGridLines call below is skipped for
                            // them.
                            if (styleInfo.Renderer is IRenderCellGridLine)
                                clRect = new System.Drawing.Rectangle(left, top, widthCell, heightCell);
                            object valueForRenderer = null;

                            // Enhanced-span cells are painted with a null value; other cells read
                            // the footer data model at the mapped model column.
                            if (!isEnhancedSpan)
                            {
                                valueForRenderer = sheet.ColumnFooterDataModel.GetValue(mRow, sheet.GetModelColumnFromViewColumn(mColumn));

                                // A calculation-engine error is converted with
                                // ValueConverter.ToFarPointError before it reaches the renderer.
                                if (valueForRenderer != null && valueForRenderer is GrapeCity.CalcEngine.CalcError)
                                {
                                    GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)valueForRenderer;
                                    valueForRenderer = ValueConverter.ToFarPointError(error);
                                }
                            }

                            // When ScaleDimensionX differs from ZoomFactor, fonts are backed up
                            // before painting and restored afterwards; both calls test the same
                            // flag, so they always pair.
                            bool changedScaleDimension = ScaleDimensionX != ZoomFactor;

                            cs.ScaleDimensionX = this.spreadControl.EffectiveZoomFactor;
                            if (changedScaleDimension)
                                cs.BackupFonts();
                            var renderer = styleInfo.Renderer;
                            if (renderer != null)
                            {
                                if (extrasForFlattenStyles != null)
                                {
                                    // Under flattened styles, the cell's render style is written
                                    // into the shared extras object just before PaintCell reads
                                    // it.
                                    styles.GetRenderStyle(worksheetImpl, mRow, mColumn, GrapeCity.Spreadsheet.CellRenderOptions.DoNotUse, out extrasForFlattenStyles.executedResult);
                                }

                                // A cell paints as disabled when the control is disabled, or when
                                // the sheet is protected and the style is locked.
                                bool disabled = (this.spreadControl != null && !this.spreadControl.Enabled) || (sheet.Protect && styleInfo.Locked);

                                // For a wholly selected column, the selected argument is false
                                // under SelectionRenderer or None and true for other styles; in
                                // the outer else branch the expression passed is always false.
                                if (hasProtectionOptionAndIsLocked && includedInSelection)
                                {
                                    if (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.None)
                                    {
                                        CellPainter.PaintCell(renderer, sheet, PaintingLocation.ColumnFooter, mRow,
                                            mColumn, g, clRect, cs, valueForRenderer, false, disabled, ScaleDimensionX, extrasForFlattenStyles);
                                    }
                                    else
                                    {
                                        CellPainter.PaintCell(renderer, sheet, PaintingLocation.ColumnFooter, mRow, mColumn, g, clRect, cs, valueForRenderer, true, disabled, ScaleDimensionX, extrasForFlattenStyles);
                                    }
                                }
                                else
                                {
                                    CellPainter.PaintCell(renderer, sheet, PaintingLocation.ColumnFooter, mRow, mColumn, g, clRect, cs, valueForRenderer, hasProtectionOptionAndIsLocked && includedInSelection, disabled, ScaleDimensionX, extrasForFlattenStyles);
                                }

                                // The skin palette adds selection content only for range-selection
                                // renderers on the first footer row, outside canvas mode, when
                                // ContainsSelection is set.
                                if (renderer is IRangeSelectionRenderer && cs.ContainsSelection && cs.IsLocked && !canvasMode && selectionPainter != null)
                                {
                                    selectionPainter.PaintCellContent(painter, clRect, Shape2.Shape1);
                                }
                            }
                            if (changedScaleDimension)
                                cs.RestoreFonts();
                        }

                        // Grid lines use the full, uninset cell rectangle and the cell's resolved
                        // back color.
                        if (!this.spreadControl.UsesEnhancedBorders() && !(styleInfo.Renderer is IRenderCellGridLine))
                        {
                            DrawGridLines(g, left, top, widthCell, heightCell,
                                gridLineH, gridLineV, cs.BackColor, IsRightToLeftLayout(), cs.IsGrayscale);
                        }

                        // Borders and note indicators are skipped for enhanced-span cells.
                        if (!isEnhancedSpan)
                        {
                            // The border rectangle grows by the margins on the left, right and
                            // top; for example, a cell at (100,40,80,20) with all margins 1
                            // becomes (99,39,82,21).
                            int leftDiff = left - lastWidth;
                            int topDiff = top - lastHieght;
                            int widthDiff = widthCell + lastWidth + lastX;
                            int heightDiff = heightCell + lastHieght;

                            PaintBorder(g, leftDiff,
                                topDiff,
                                widthDiff,
                                heightDiff,
                                border, layoutRTL, cs.IsGrayscale, false);

                            Color noteIndicatorColor = styleInfo.NoteIndicatorColor;
                            System.Drawing.Size noteIndicatorSize = styleInfo.NoteIndicatorSize;
                            NoteIndicatorPosition noteIndicatorPosition = styleInfo.NoteIndicatorPosition;

                            bool paintNoteIndicator;
                            // An indicator is drawn only when note indicators are shown and the
                            // footer data model holds a note for the mapped cell.
                            paintNoteIndicator = showNoteIndicators && sheet.ColumnFooterDataModel.GetNote(mRow, sheet.GetModelColumnFromViewColumn(mColumn)) != null;

                            if (paintNoteIndicator)
                            {
                                // Size is clamped to the paint area before scaling; for example, a
                                // size of 6 with paint width 4 at scale 1.5 gives 4 and then 6.
                                int noteIndicatorWidth = Math.Min(noteIndicatorSize.Width, paintWidth);
                                int noteIndicatorHeight = Math.Min(noteIndicatorSize.Height, paintHeight);
                                noteIndicatorWidth = DoubleMath.CeilingRounded(noteIndicatorWidth * ScaleDimensionX);
                                noteIndicatorHeight = DoubleMath.CeilingRounded(noteIndicatorHeight * ScaleDimensionX);

                                // The returned offsets are added to an anchor: the left edge of
                                // the paint area when not left-to-right, and the right edge minus
                                // the indicator width otherwise.
                                int[] compensateIndicatorLocation = GetNoteIndicatorPoints(row, column, range, noteIndicatorPosition, noteIndicatorWidth, noteIndicatorHeight);
                                bool enhShapeSup = this.spreadControl.Features.EnhancedShapeEngine && !(sheet.ColumnFooterDataModel is IGroupSupport);
                                // NoteIndicatorRenderer is used with the enhanced shape engine
                                // when the data model is not IGroupSupport; otherwise
                                // defaultNoteRenderer. The third interface also receives position
                                // and direction, and a renderer lacking the second falls back to
                                // NoteIndicatorRenderer at the right edge, with no color passed.
                                INoteIndicatorRenderer2 noteIndicatorRenderer2 = (enhShapeSup ? NoteIndicatorRenderer : defaultNoteRenderer) as INoteIndicatorRenderer2;
                                if (noteIndicatorRenderer2 != null)
                                {
                                    INoteIndicatorRenderer3 noteIndicatorRenderer3 = noteIndicatorRenderer2 as INoteIndicatorRenderer3;

                                    if (!IsLeftToRight())
                                    {
                                        if (noteIndicatorRenderer3 != null)
                                        {
                                            noteIndicatorRenderer3.Paint(g, paintLeft + compensateIndicatorLocation[0], paintTop + compensateIndicatorLocation[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor, noteIndicatorPosition, true);
                                        }
                                        else
                                        {
                                            noteIndicatorRenderer2.Paint(g, paintLeft + compensateIndicatorLocation[0], paintTop + compensateIndicatorLocation[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor);
                                        }
                                    }
                                    else
                                    {
                                        if (noteIndicatorRenderer3 != null)
                                        {
                                            noteIndicatorRenderer3.Paint(g, paintLeft + paintWidth - noteIndicatorWidth + compensateIndicatorLocation[0], paintTop + compensateIndicatorLocation[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor, noteIndicatorPosition, false);
                                        }
                                        else
                                        {
                                            noteIndicatorRenderer2.Paint(g, paintLeft + paintWidth - noteIndicatorWidth + compensateIndicatorLocation[0], paintTop + compensateIndicatorLocation[1], noteIndicatorWidth, noteIndicatorHeight, noteIndicatorColor);
                                        }
                                    }
                                }
                                else
                                {
                                    NoteIndicatorRenderer.Paint(g, paintLeft + paintWidth - noteIndicatorWidth + compensateIndicatorLocation[0], paintTop + compensateIndicatorLocation[1], noteIndicatorWidth, noteIndicatorHeight);
                                }
                            }
                        }

                        #region Drag Drop Indicator Col
                        // Move markers are pairs of red triangles on a cell edge, one pointing
                        // down from the top and one pointing up from the bottom.
                        if (drawMoveMarkers)
                        {
                            // Adding 1 in left-to-right layout extends the dragged block by one
                            // column; for example, clicked 3 with columnPaneWidth 2 covers 3 to 5,
                            // so a drop at 6 shows markers, while in right-to-left the block is 3
                            // to 4.
                            int colHeaderWidth = 0;
                            if (IsLeftToRight())
                            {
                                colHeaderWidth = 1;
                            }

                            // markerRow is always 0, so only the first footer row gets markers,
                            // and only while a column click is in progress.
                            if (clickedViewColumn != -1 && mRow == markerRow)
                            {
                                if (dropTargetColumn < clickedViewColumn || dropTargetColumn >= clickedViewColumn + columnPaneWidth + colHeaderWidth)
                                {
                                    // A drop on this column marks its left edge; with triangle9 =
                                    // 5, left 100 and top 40, the top triangle is (95,40),
                                    // (104,40), (99,45).
                                    if (dropTargetColumn == mColumn)
                                    {
                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left - triangle9, top),
                                            new System.Drawing.Point(left + triangle9 - 1, top),
                                            new System.Drawing.Point(left - 1, top + triangle9),
                                        }, FillMode.Winding);

                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left - triangle12, top + heightCell),
                                            new System.Drawing.Point(left + triangle12 - 2, top + heightCell),
                                            new System.Drawing.Point(left - 1, top + heightCell - triangle12),
                                        }, FillMode.Winding);
                                    }
                                    else if ((dropTargetColumn == mColumn + 1 && mColumn == vRg.Count - 1) ||
                                    (layoutRTL && dropTargetColumn == -1 && mColumn == 0))
                                    {
                                        // The right edge is marked for a drop one past the last
                                        // segment index, or for a right-to-left drop of -1 at
                                        // column 0.
                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left + widthCell - triangle9, top),
                                            new System.Drawing.Point(left + widthCell + triangle9 - 1, top),
                                            new System.Drawing.Point(left + widthCell - 1, top + triangle9),
                                        }, FillMode.Winding);

                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left + widthCell - triangle12, top + heightCell),
                                            new System.Drawing.Point(left + widthCell + triangle12 - 2, top + heightCell),
                                            new System.Drawing.Point(left + widthCell - 1, top + heightCell - triangle12),
                                        }, FillMode.Winding);
                                    }
                                    // In right-to-left layout, a drop target one below this column
                                    // also marks this cell's right edge.
                                    if (!IsLeftToRight() && (dropTargetColumn >= 0) && (dropTargetColumn == mColumn - 1))
                                    {
                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left + widthCell - triangle9, top),
                                            new System.Drawing.Point(left + widthCell + triangle9 - 1, top),
                                            new System.Drawing.Point(left + widthCell - 1, top + triangle9),
                                        }, FillMode.Winding);

                                        g.FillPolygon(Brushes.Red, new System.Drawing.Point[]
                                        {
                                            new System.Drawing.Point(left + widthCell - triangle12, top + heightCell),
                                            new System.Drawing.Point(left + widthCell + triangle12 - 2, top + heightCell),
                                            new System.Drawing.Point(left + widthCell - 1, top + heightCell - triangle12),
                                        }, FillMode.Winding);
                                    }
                                }
                            }
                        }
                        #endregion

                        // The selection overlay is drawn for wholly selected columns when the
                        // selection style includes the renderer; ISelectionPainter gets a
                        // footer-specific call instead.
                        if (hasProtectionOptionAndIsLocked && includedInSelection)
                        {
                            if (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.Both)
                            {
                                if (SelectionRenderer != null)
                                {
                                    if (SelectionRenderer is ISelectionPainter)
                                    {
                                        ((ISelectionPainter)SelectionRenderer).PaintColumnFooterSelection(g, left, top, widthCell, heightCell);
                                    }
                                    else
                                    {
                                        SelectionRenderer.PaintSelection(g, left, top, widthCell, heightCell);
                                    }
                                }
                            }
                        }
                        // Restores the clip saved for spanned cells; single cells never saved a
                        // state, so they skip this.
                        if (range != null)
                        {
                            g.Restore(gphDefaultState);
                        }
                    }
                }

                // The outermost rows and segments bound the top strip and the gray fill areas.
                BandRange lastRow = divRg[divRg.Count - 1];
                ColumnSegment lastColumn = vRg[vRg.Count - 1];
                BandRange firstRow = divRg[0];
                ColumnSegment firstColumn = vRg[0];
                // styleInfo still holds the last painted cell's style, so that cell's renderer
                // decides whether the top strip is drawn.
                if (!(styleInfo.Renderer is IRangeSelectionRenderer))
                {
                    int borderFooter1 = firstColumn.Start;
                    int borderFooter2 = firstRow.Start;
                    int borderFooter3 = lastColumn.Start + lastColumn.Width;
                    // In right-to-left layout the strip runs from the last segment's start,
                    // clamped at 0, to the first segment's right edge.
                    if (IsRightToLeftLayout())
                    {
                        borderFooter1 = lastColumn.Start > 0 ? lastColumn.Start : 0;
                        borderFooter3 = firstColumn.Start + firstColumn.Width;
                    }

                    // ContainsSelection is cleared only while the strip is drawn and restored in
                    // finally, even if painting throws.
                    bool isContainsSel = cs.ContainsSelection;
                    cs.ContainsSelection = false;
                    try
                    {
                        if (styleInfo.Renderer is IRenderCellGridLine)
                        {
                            ((IRenderCellGridLine)styleInfo.Renderer).PaintCellGridLine(g, borderFooter1, borderFooter2, borderFooter3 - borderFooter1, 1, cs);
                        }
                        else
                        {
                            // A negative grid-line width is drawn as a strip 1 pixel high.
                            int horizontalGridLineWidth = gridLineH.Width < 0 ? 1 : gridLineH.Width;
                            DrawGridLines(g, borderFooter1, borderFooter2,
                                borderFooter3 - borderFooter1, horizontalGridLineWidth, gridLineH, gridLineV,
                                cs.BackColor, IsRightToLeftLayout(), cs.IsGrayscale);
                        }
                    }
                    finally
                    {
                        cs.ContainsSelection = isContainsSel;
                    }
                }

                // Gray areas fill the pane parts that no segment covers: beyond the last and
                // before the first segment in left-to-right, mirrored otherwise, and below the
                // last row in both.
                if (IsLeftToRight())
                {
                    if (lastColumn.Start + lastColumn.Width < rect.X + rect.Width)
                    {
                        // For example, with the pane at X 0 and width 300 and the last segment
                        // ending at 250, the gray area is 50 wide starting at 250.
                        PaintGrayArea(g, lastColumn.Start + lastColumn.Width, rect.Y, rect.X + rect.Width - (lastColumn.Start + lastColumn.Width), rect.Height);
                    }
                    if (firstColumn.Start > rect.X)
                    {
                        PaintGrayArea(g, rect.X, rect.Y, firstColumn.Start - rect.X, rect.Height);
                    }
                }
                else
                {
                    if (rect.X < lastColumn.Start)
                    {
                        PaintGrayArea(g, rect.X, rect.Y, lastColumn.Start - rect.X, rect.Height);
                    }
                    if (firstColumn.Start + firstColumn.Width < rect.Right)
                    {
                        PaintGrayArea(g, firstColumn.Start + firstColumn.Width, rect.Y, rect.Right -
                                                                            firstColumn.Start - firstColumn.Width,
                            rect.Height);
                    }
                }
                // Rows that end above the pane's bottom leave a gray strip across the full pane
                // width.
                if (lastRow.Start + lastRow.Count < rect.Y + rect.Height)
                {
                    PaintGrayArea(g, rect.X, lastRow.Start + lastRow.Count, rect.Width, rect.Y +
                                                               rect.Height - (lastRow.Start + lastRow.Count));
                }
            }
            else
            {
                // With no rows or segments, the entire footer rectangle is painted gray.
                PaintGrayArea(g, rect.X, rect.Y,
                    rect.Width, rect.Height);
            }

            // Restoring the state saved before the pane clip returns the Graphics object to the
            // clip it had on entry.
            g.Restore(gph2);
        }
        #endregion
        #endregion
    }
}
