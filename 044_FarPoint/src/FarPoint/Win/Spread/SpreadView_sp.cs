/*
 * Paints the column footer strip of one column viewport, overlays its selection highlight, and
 * decides whether a cell's buttons should be drawn for the active cell, row or column.
 * PaintColumnFooter walks the footer rows from GetColumnSegments and the column bands from
 * GetColumnPane. For each cell it resolves spans, builds a style and a shared Appearance, and
 * paints content, grid lines, borders, note indicators, insert markers and selection. It then
 * draws one closing horizontal grid line and fills uncovered space with PaintGrayArea.
 * PaintColumnFooterSelectionRange turns each selection range into one pixel rectangle on the first
 * footer row and hands it to the painter in spreadControl.p_af. Both painting methods save the
 * Graphics clip state and restore it before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Draws every footer cell of the viewport that meets the current clip, then the closing
        /// grid line and the gray fill. It returns without touching the Graphics when there is no
        /// sheet view. Otherwise the Graphics state saved at the start is restored at the end, so
        /// clip changes made here do not leak to later painting.
        /// </summary>
        private void PaintColumnFooter(global::CellPaintingContext context, int columnViewportIndex, float scale = 1)
        {
            SheetView sheetView = GetSheetView();

            if (sheetView == null)
                return;

            Graphics g = context.Graphics;

            // Sizes of the insert marker arrows
            int markerTopSize = (int) (5f * OwnerScaleDimension);
            int markerBottomSize = (int) (6f * OwnerScaleDimension);

            // These start as the sheet's footer grid lines and may be swapped for
            // GridLineType.None lines below when a visual style is in effect.
            GridLine hGridLine = sheetView.ColumnFooterHorizontalGridLine;
            GridLine vGridLine = sheetView.ColumnFooterVerticalGridLine;

            // rxcl holds the footer rows, rccl the column bands of this viewport and hvv the spans
            // that FindFirstSpan searches per cell; the loops below read all three.
            global::SegmentList rxcl = GetColumnSegments(true);
            global::AxisBandList rccl = GetColumnPane(columnViewportIndex, true);
            global::SpanList2 hvv = GetRowHeaderCellRow(columnViewportIndex);

            // One Appearance object is reused for every cell and is still read after the loops, so
            // fields a cell does not overwrite keep the values of the cell painted before it.
            Appearance appearance = new Appearance();
            VisualStyles vs = defaultVisualStyles;

            // The precedence is: the default style, then Off when classic style is forced, then
            // any non-Auto sheet setting, which is checked last and so wins even over the forced
            // classic style.
            if (forceClassicStyle)
                vs = VisualStyles.Off;

            if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                vs = sheetView.VisualStyles;

            bool useVS = false;

            // The device context must be released before any further drawing on g, because GDI+
            // cannot draw on a Graphics while its HDC is held.
            IntPtr hdc = g.GetHdc();
            appearance.State = (global::SpanKind)VisualStyle.GetDeviceCaps(hdc, 2);
            // A device capability is read into appearance.State, and visual styles are considered
            // further only when it equals SpanKind.One.
            bool isRasterDisplay = appearance.State == global::SpanKind.One;
            g.ReleaseHdc(hdc);

            // When this is true, no cell in the loop gets isContainsSelectionSet.
            bool isSingleColumn = IsHeaderRowIndex(columnViewportIndex);

            appearance.isAlignmentSet = spreadControl.UsesEnhancedBorderCollapse();

            if (isRasterDisplay)
                useVS = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, vs);

            // One StyleInfo is refilled by GetCompositeInfo for each cell and is still read after
            // the loops.
            StyleInfo si = new StyleInfo();

            if (useVS && isRasterDisplay)
            {
                VisualStyles tmpVS = vs;

                // The first footer cell's style is probed so that a VisualStyles value set on the
                // cell itself can override the resolved one. A value of Auto keeps vs.
                if (rxcl != null && rxcl.Count > 0 && rccl != null && rccl.Count > 0)
                {
                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(rxcl[0].Index, sheetView.GetModelColumnFromViewColumn(rccl[0].Index), rxcl[0].Index % sheetView.ColumnFooterStyleModel.AltRowCount, si);

                    si.GetAppearance(appearance);

                    tmpVS = (appearance.VisualStyles == VisualStyles.Auto) ? vs : appearance.VisualStyles;
                }

                // With any style other than Off, both grid lines become None, so the later
                // DrawGridLineBevel calls draw no line.
                if (tmpVS != VisualStyles.Off)
                {
                    hGridLine = new GridLine(GridLineType.None);
                    vGridLine = new GridLine(GridLineType.None);
                }
            }

            bool rightToLeft = IsRightToLeft();
            int borderTopWidth = 0;
            int borderLeftWidth = 0;
            int borderRightWidth = 0;
            int borderBottomWidth = 0;

            // The four widths are later subtracted from the cell size when a grip cell is painted
            // without GetCellBounds.
            GetGridLineSizes(sheetView, vGridLine, hGridLine, out borderTopWidth, out borderLeftWidth, out borderRightWidth, out borderBottomWidth);

            int drawBackgroundExtraWidth = 0;
            int drawBackgroundExtraHeight = 0;
            int cornerHeight = 0;

            // The three extras widen the clip test, the span clip and the border rectangle, so
            // collapsed borders that reach past a cell's edge are not cut off.
            GetCollapsedBorderSizes(borderLeftWidth, borderRightWidth, borderBottomWidth, out drawBackgroundExtraWidth, out drawBackgroundExtraHeight, out cornerHeight);
            bool isSelected = false;
            bool isActiveColumnAnySelected = false;
            GraphicsState clipSaveStateRow = null;
            int markerRow = 0;
            // paintRect is the footer area of this viewport. It bounds the clip, decides which
            // band gets isLockSet, and sets the extents of every gray fill.
            Rectangle paintRect = new Rectangle(GetRowViewportX(columnViewportIndex), GetColumnHeaderRight(), GetRowViewportHeight(columnViewportIndex), GetRowHeaderBottom());
            Rectangle clip = Rectangle.Truncate(g.ClipBounds);

            // The clip is grown left by drawBackgroundExtraHeight, wider by both extras and taller
            // by cornerHeight. For example, clip (100,20,200,30) with extras width 1, height 1 and
            // corner 2 becomes (99,20,202,32).
            Rectangle clip2 = new Rectangle(clip.X - drawBackgroundExtraHeight, clip.Y, clip.Width + drawBackgroundExtraWidth + drawBackgroundExtraHeight, clip.Height + cornerHeight);

            // protect controls whether selection state is computed at all. legacyProtectPaintSel
            // also needs a visible fill handle and gates hover, ShowActive, selected painting and
            // the selection overlay.
            bool protect = (sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells);
            bool legacyProtectPaintSel = IsFillHandleVisible() && protect;

            // This state is restored at the very end. It undoes the paintRect clip and anything a
            // span leaves behind.
            GraphicsState s = g.Save();

            bool collapseBorders = spreadControl.UsesEnhancedBorderCollapse();

            global::ICellPainter selectionPainter = spreadControl.p_af;

            // The clip to paintRect is skipped when classic style is forced, so drawing is then
            // bounded only by the incoming clip.
            if (!forceClassicStyle)
                g.IntersectClip(paintRect);

            // When there is no row or no column, the else branch at the end fills the whole
            // paintRect gray instead.
            if (rxcl.Count > 0 && rccl.Count > 0)
            {
                // The context carries the footer caches and the viewport index for painters that
                // read it, such as the selection painter called further down.
                context.subType = GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter;
                context.firstRowOffset = 0;
                context.firstColumnOffset = columnViewportIndex;
                context.rowCache = rxcl;
                context.columnCache = rccl;
                context.mergeState = hvv;

                ExtraRendererSettings rendererSettings;
                GrapeCity.Spreadsheet.Worksheet ws = (GrapeCity.Spreadsheet.Worksheet) sheetView.Worksheet.p_c;
                GrapeCity.Spreadsheet.Styles styles = ((GrapeCity.Spreadsheet.Workbook)sheetView.Worksheet.p_f).Styles;
                bool isFlattenStyles = styles.IsFlattenStyles;

                // With flattened styles, one settings object is made here and refilled per cell by
                // GetRenderStyle into rendererSettings._h. Otherwise null is passed through to
                // PaintCellWithSettings.
                if (isFlattenStyles)
                {
                    rendererSettings = new ExtraRendererSettings(sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnFooter, 0, 0, (IPrePaintTextConditionalFormattingRule)null);
                    rendererSettings.p_a = context;
                }
                else
                {
                    rendererSettings = null;
                }

                bool hasSheetView = HasSheetView();
                // lastVisibleColumn stays -1 without a sheet view. In that case the last-edge flag
                // falls back to the last band position in the pane.
                int lastVisibleColumn = -1;

                if (hasSheetView)
                {
                    lastVisibleColumn = FindVisibleColumnBackward(sheetView.ColumnCount - 1, false, false);
                }

                global::SheetSegment row;
                global::AxisBand column;
                global::SheetSegment firstRow;
                global::AxisBand firstColumn;

                // A row whose body misses the expanded clip is skipped whole, with none of its
                // cells visited.
                for (int y = 0; y < rxcl.Count; y++)
                {
                    row = rxcl[y];

                    if (row.OverlapsBody(clip2))
                    {
                        for (int x = 0; x < rccl.Count; ++x)
                        {
                            column = rccl[x];
                            bool skip = false;
                            bool isResizeZero = false;

                            // In Default mode a band outside the clip is skipped. In any other
                            // mode it is kept and marked isResizeZero, so a zero-width column grip
                            // can still be considered.
                            if (!column.Intersects(clip2))
                            {
                                if (ResizeZeroIndicator == ResizeZeroIndicator.Default)
                                    continue;
                                
                                isResizeZero = true;
                            }

                            // ShouldSkipColumnGrip can set skip through its ref argument. A
                            // skipped cell gets no value, border or note, and its paint rectangle
                            // comes from the raw bounds minus the grid widths.
                            if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced
                                && ShouldSkipColumnGrip(column, isResizeZero, rccl.Count, rccl, x, ref skip, clip2))
                               continue;

                            int cellRow;
                            int cellColumn;
                            int cellX;
                            int cellY;
                            int cellWidth;
                            int cellHeight;
                            int paintX;
                            int paintY;
                            int paintWidth;
                            int paintHeight;

                            // A span found here supplies the cell geometry and its anchor cell.
                            // Without one, the band and the row give the geometry directly.
                            global::CellSpan span = hvv.FindFirstSpan(row.Index, column.Index);
                            
                            if (span != null)
                            {
                                // The left and right extras apply only when the span's p_i equals
                                // this column's index, and the upward corner extra only when p_f
                                // equals this row's index. In the clip below, rowOffset widens to
                                // the left, columnOffset to the right and columnSpan upward.
                                int rowOffset = span.p_i == column.Index ? drawBackgroundExtraWidth : 0;
                                int columnOffset = span.p_i == column.Index ? drawBackgroundExtraHeight : 0;
                                int columnSpan = span.p_f == row.Index ? cornerHeight : 0;

                                cellRow = span.p_c;
                                cellColumn = span.p_d;
                                cellX = span.p_l;
                                cellY = span.p_m;
                                cellWidth = span.p_p;
                                cellHeight = span.p_q;
                                int clipCellX = column.Start;
                                int clipCellWidth = column.Size;
                                bool useClip = true;
                                GrapeCity.Drawing.Rect gripBounds;

                                // When TryGetColumnGripBounds returns false the cell is dropped.
                                // This happens before the Graphics save below, so no restore is
                                // owed.
                                if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced
                                    && !TryGetColumnGripBounds(skip, x, span, column, row, ref clipCellX, ref cellX, ref clipCellWidth, ref cellWidth, ref useClip, rccl.Count, rccl, rightToLeft, false, out gripBounds))
                                    continue;

                                // This save is made only for spans and is restored at the end of
                                // the cell only when span is not null. No continue sits between
                                // the two, so every save is matched.
                                clipSaveStateRow = g.Save();

                                // set clip region
                                if (useClip)
                                    g.IntersectClip(new Rectangle(clipCellX - rowOffset, row.Origin - columnSpan, clipCellWidth + rowOffset + columnOffset, row.Size + columnSpan));
                                else
                                    g.IntersectClip(new Rectangle(clipCellX, row.Origin, clipCellWidth, row.Size));
                            }
                            else
                            {
                                // not a span

                                cellRow = row.Index;
                                cellColumn = column.Index;
                                cellX = column.Start;
                                cellY = row.Origin;
                                cellWidth = column.Size;
                                cellHeight = row.Size;

                                // In Enhanced mode a plain cell can still be shifted or resized
                                // here to make room for a neighbouring zero-width column's grip.
                                if (this.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                                {
                                    AdjustColumnGripBounds(skip, x, cellColumn, rccl.Count, rccl, ref cellX, ref cellWidth, rightToLeft);
                                }
                            }

                            // The sub default model returns the enabled flag directly. The other
                            // path computes it from the renderer's WordWrap2 instead.
                            FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel styleModel = isFlattenStyles ? sheetView.ColumnFooterStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel : null;
                            bool enabled = true;

                            if (styleModel != null)
                            {
                                styleModel.GetCompositeInfo(cellRow, sheetView.GetModelColumnFromViewColumn(cellColumn), si, out enabled);
                                if (si.Renderer == null)
                                    si.Renderer = Owner.ActiveSkin.ColumnFooterRenderer;
                            }
                            else
                            {
                                // The alternating row index is cellRow modulo AltRowCount; with
                                // AltRowCount 2, footer row 3 uses alternate style 1.
                                sheetView.ColumnFooterStyleModel.GetCompositeInfo(cellRow, sheetView.GetModelColumnFromViewColumn(cellColumn), cellRow % sheetView.ColumnFooterStyleModel.AltRowCount, si);
                                if (si.Renderer == null)
                                    si.Renderer = Owner.ActiveSkin.ColumnFooterRenderer;

                                FarPoint.Win.Spread.CellType.ColumnHeaderRenderer colRenderer = si.Renderer as FarPoint.Win.Spread.CellType.ColumnHeaderRenderer;

                                if (colRenderer != null)
                                {
                                    // enabled is true when WordWrap2 is unset or true and false
                                    // only when it is explicitly false. The result goes to
                                    // appearance.IsPreferredSizeCached.
                                    enabled = colRenderer.WordWrap2 == null || colRenderer.WordWrap2.Value == true;
                                }
                            }

                            // Footer cells are always painted with zero padding, whatever the
                            // style holds.
                            if (!si.CellPadding.IsEmpty)
                            {
                                si.CellPadding.All = 0;
                            }

                            // With collapsed borders no per-cell border is passed, so PaintBorder
                            // below receives null.
                            IBorder border = collapseBorders ? null : si.Border;

                            si.GetAppearance(appearance);

                            appearance.IsPreferredSizeCached = enabled;

                            SpreadSkin activeSkin = Owner.Skin ?? Owner.ActiveSkin;

                            // The skin's back color is a fallback used only when borders are not
                            // collapsed, so collapsed footers can keep an empty back color.
                            if (!collapseBorders && appearance.BackColor.IsEmpty)
                            {
                                appearance.BackColor = activeSkin.key();
                            }

                            if (appearance.ForeColor.IsEmpty)
                            {
                                appearance.ForeColor = activeSkin.cer();
                            }

                            // General alignment in either direction is turned into Center, so
                            // footer text is centred unless a style says otherwise.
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
                            // An Auto style on the cell falls back to the visual style resolved at
                            // the top of the method.
                            appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? vs : appearance.VisualStyles;
                            appearance.SelectionBackColor = sheetView.SelectionBackColor;
                            appearance.SelectionForeColor = sheetView.SelectionForeColor;
                            appearance.SelectionFont = sheetView.SelectionFont;

                            // Lock colors and font come from the sheet only when the cell style
                            // left them empty.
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

                            appearance.SortState = SortState.None;
                            appearance.FilterState = FilterState.None;

                            // Forced classic style paints the normal, selected and locked
                            // backgrounds all in the same translucent yellow, alpha 60 out of 255.
                            if (forceClassicStyle)
                            {
                                Color highlight = Color.FromArgb(60, Color.Yellow);
                                appearance.BackColor = highlight;
                                appearance.SelectionBackColor = highlight;
                                appearance.LockBackColor = highlight;
                            }

                            if (IsLeftToRight() == false)
                            {
                                appearance.RightToLeft = true;
                            }

                            // These flags mark the cell's position: first row, last row, first
                            // column, and last visible column. The last flag uses the sheet's last
                            // visible column when there is a sheet view, and the last pane band
                            // otherwise.
                            appearance.isBackColorSet = y == 0;
                            appearance.isForeColorSet = y == rxcl.Count - 1;
                            appearance.isFontSet = x == 0;
                            appearance.isContainsSelectionSet = !isSingleColumn && (hasSheetView && column.Index == lastVisibleColumn || !hasSheetView && x == rccl.Count - 1);

                            global::AxisBand lastColumn = rccl[rccl.Count - 1];

                            // When the last band runs past paintRect's right edge, the edge flag
                            // moves to the previous index. For example, paintRect X 0 and width
                            // 300 with a last band at start 250 and size 80 ends at 330, so index
                            // minus one is used.
                            int colIndex = lastColumn.Start + lastColumn.Size > paintRect.X + paintRect.Width ? lastColumn.Index - 1 : lastColumn.Index;

                            appearance.isLockSet = column.Index == colIndex;

                            // A grip cell's paint area is the cell minus the grid widths, floored
                            // at zero. With width 10 and left and right widths of 1, it is 8 wide.
                            if (skip)
                            {
                                paintX = cellX;
                                paintY = cellY;
                                paintWidth = Math.Max(0, cellWidth - borderLeftWidth - borderRightWidth);
                                paintHeight = Math.Max(0, cellHeight - borderTopWidth - borderBottomWidth);
                            }
                            else
                            {
                                Rectangle r3 = GetCellBounds(sheetView, si.Border, vGridLine, hGridLine, cellX, cellY, cellWidth, cellHeight);

                                paintX = r3.X;
                                paintY = r3.Y;
                                paintWidth = r3.Width;
                                paintHeight = r3.Height;
                            }

                            // isSelected and isActiveColumnAnySelected are declared outside the
                            // loops. They are reassigned only inside this block, and in ReadOnly
                            // mode the second is not reassigned here.
                            if (protect)
                            {
                                isSelected = spreadControl.PaintSelectionHeader && sheetView.SelectionModel.IsSelected(-1, cellColumn);

                                if (sheetView.EffectiveOperationMode != OperationMode.ReadOnly)
                                    isActiveColumnAnySelected = spreadControl.PaintSelectionHeader && (sheetView.SelectionModel.IsAnyCellInColumnSelected(cellColumn) || sheetView.ActiveColumnIndex == cellColumn);

                                // With a nonzero span policy and border painting, selection is
                                // tested on the band's own column index rather than the span
                                // anchor cellColumn; the two differ inside a span.
                                if (PaintSelectionBorder && spreadControl.PaintSelectionHeader && cellSpanPolicy != 0)
                                {
                                    isSelected = sheetView.SelectionModel.IsSelected(-1, column.Index);
                                    isActiveColumnAnySelected = sheetView.SelectionModel.IsAnyCellInColumnSelected(column.Index) || sheetView.ActiveColumnIndex == column.Index;
                                }
                            }

                            // Content, hover state and notes are skipped for an empty paint area.
                            // The grid line, border and markers below are still drawn.
                            if (paintWidth > 0 && paintHeight > 0)
                            {
                                // Hover is found by hit testing the current mouse position as a
                                // footer point in client coordinates.
                                Point mousePoint = spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);

                                // Active row/column shading
                                HitTestInformation htiCI = HitTest2(mousePoint.X, mousePoint.Y, true, HitTestType.ColumnFooter);

                                bool mouseOver = false;

                                if (IsMouseActive)
                                {
                                    if (isClipboardBusy)
                                    {
                                        // During the busy state, hover follows the column being
                                        // dragged unless the drag target is -2.
                                        mouseOver = dragColumnIndex == cellColumn && !(dragTarget == -2);
                                    }
                                    else if (htiCI.Type == HitTestType.ColumnFooter)
                                    {
                                        // While a column is being resized, the column under resize
                                        // counts as hovered rather than the one under the pointer.
                                        int colIdx = htiCI.HeaderInfo.InColumnResize ? htiCI.HeaderInfo.ResizingColumn : htiCI.HeaderInfo.Column;
                                        mouseOver = (colIdx == cellColumn);
                                    }
                                }

                                mouseOver &= legacyProtectPaintSel;
                                // Hover also needs the footer to be active and the pointer to be
                                // over this same column viewport.
                                appearance.MouseOver = mouseOver && IsColumnFooterActive && GetColumnViewportIndexAt(mousePoint.X) == columnViewportIndex;

                                // With a nonzero span policy, a special selection renderer shows
                                // hover only when the hit-tested footer row is this cell's row.
                                if ((si.Renderer is global::ISpecialSelectionRenderer) && this.CellSpanSelectionPolicy != 0)
                                {
                                    appearance.MouseOver &= htiCI.Type == HitTestType.ColumnFooter &&
                                        htiCI.HeaderInfo.Row == cellRow;
                                }

                                appearance.ShowActive = appearance.MouseOver;

                                if (this.CellSpanSelectionPolicy != 0)
                                {
                                    appearance.ShowActive &= htiCI.Type == HitTestType.ColumnFooter &&
                                        htiCI.HeaderInfo.Row == cellRow;
                                }

                                // For a special selection renderer, ShowActive is replaced
                                // outright by the selection state, ignoring hover. Forced classic
                                // style never shows it.
                                if (si.Renderer is global::ISpecialSelectionRenderer)
                                    appearance.ShowActive = legacyProtectPaintSel & isSelected;
                                else if (forceClassicStyle)
                                {
                                    appearance.ShowActive = false;
                                }

                                appearance.hasCustomAppearance = legacyProtectPaintSel & isSelected;

                                Rectangle cellBounds = new Rectangle(paintX, paintY, paintWidth, paintHeight);

                                if (protect)
                                {
                                    // For a special renderer, the highlight is dropped for a
                                    // selected column whenever the bottom row of viewport 0
                                    // differs from RowCount. The other renderers never flag a
                                    // fully selected column. When protect is false this field
                                    // keeps its earlier value on the shared appearance.
                                    bool containsSelection = IsColumnInSelection(column, cellColumn);

                                    if (si.Renderer is global::ISpecialSelectionRenderer)
                                    {
                                        appearance.ContainsSelection = legacyProtectPaintSel &&
                                            (isActiveColumnAnySelected || containsSelection && spreadControl.PaintSelectionHeader);

                                        int bottomRowInView = this.GetViewportBottomRow(0);

                                        if (isSelected && bottomRowInView != sheetView.RowCount)
                                        {
                                            appearance.ContainsSelection = false;
                                        }
                                    }
                                    else
                                    {
                                        appearance.ContainsSelection = legacyProtectPaintSel &&
                                            (isActiveColumnAnySelected || containsSelection && spreadControl.PaintSelectionHeader) && !isSelected;
                                    }
                                }

                                // Renderers that draw their own grid line receive the full cell
                                // bounds, and the bevel grid line below is skipped for them.
                                if (si.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                                {
                                    cellBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                                }

                                object value = null;

                                if (!skip)
                                {
                                    // The value is read through the model column, so moved columns
                                    // show their own data. Calculation errors are mapped by
                                    // CalcValueHelper.MapError before painting.
                                    value = sheetView.ColumnFooterDataModel.GetValue(cellRow, sheetView.GetModelColumnFromViewColumn(cellColumn));
                                  
                                    if (value != null && value is GrapeCity.CalcEngine.CalcError)
                                    {
                                        var error = (GrapeCity.CalcEngine.CalcError)value;
                                        value = global::CalcValueHelper.MapError(error);
                                    }
                                }

                                // The DPI scaling applied here is undone by ResetFonts after
                                // painting. The two calls share one condition and must stay
                                // paired, or fonts stay scaled for the next cell.
                                bool ownMySetAndResetScale = (ScaleDimensionX != this.ZoomFactor);

                                appearance.ScaleDimensionX = spreadControl.ScaleFactor;

                                if (ownMySetAndResetScale)
                                    appearance.ApplyDpiScaling();

                                FarPoint.Win.Spread.CellType.IRenderer renderer = si.Renderer;
                                if (renderer != null)
                                {
                                    if (rendererSettings != null)
                                    {
                                        // With flattened styles the render style of this exact
                                        // cell is written into the shared settings before each
                                        // paint.
                                        styles.GetRenderStyle(ws, cellRow, cellColumn, GrapeCity.Spreadsheet.CellRenderOptions.HasAntiAlias, out rendererSettings._h);
                                    }

                                    // A cell paints disabled when the control is disabled, or when
                                    // the sheet is protected and the cell is locked.
                                    bool isDisabled = spreadControl != null && !spreadControl.Enabled || sheetView.Protect && si.Locked;

                                    // For these selection styles the cell paints unselected,
                                    // because the selection renderer draws over it further down.
                                    if (legacyProtectPaintSel && isSelected
                                        && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == 0))
                                    {
                                        global::StyleBridge.PaintCellWithSettings(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnFooter, cellRow, cellColumn,
                                            g, cellBounds, appearance, value, false, isDisabled, ScaleDimensionX, rendererSettings);
                                    }
                                    else
                                    {
                                        global::StyleBridge.PaintCellWithSettings(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnFooter, cellRow, cellColumn,
                                            g, cellBounds, appearance, value, legacyProtectPaintSel && isSelected, isDisabled, ScaleDimensionX, rendererSettings);
                                    }

                                    // The selection painter overlay runs only on first-row cells
                                    // (isBackColorSet) that contain selection, use a special
                                    // renderer, and have borders that are not collapsed.
                                    if (renderer is global::ISpecialSelectionRenderer && appearance.ContainsSelection && appearance.isBackColorSet && !collapseBorders && selectionPainter != null)
                                        selectionPainter.PaintPhase(context, cellBounds, global::PaintPhase.Content);
                                }

                                if (ownMySetAndResetScale)
                                    appearance.ResetFonts();
                            }

                            // after all other painting, draw grid line if cell doesn't render grid line
                            if (!spreadControl.UsesEnhancedBorderCollapse() && !(si.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
                            {
                                DrawGridLineBevel(g, cellX, cellY,
                                    cellWidth, cellHeight,
                                    hGridLine, vGridLine, appearance.BackColor, IsRightToLeft(), appearance.IsGrayscale);
                            }

                            // after all other painting, draw border
                            if (!skip)
                            {
                                // The border rectangle is the cell widened by the collapsed-border
                                // extras on both sides and raised by cornerHeight, matching the
                                // span clip.
                                PaintBorder(g, cellX - drawBackgroundExtraWidth, cellY - cornerHeight, cellWidth + drawBackgroundExtraWidth + drawBackgroundExtraHeight, cellHeight + cornerHeight, border, rightToLeft, appearance.IsGrayscale, false);

                                // Paint the note indicator
                                Color noteIndicatorColor = si.NoteIndicatorColor;
                                Size noteIndicatorSize = si.NoteIndicatorSize;
                                NoteIndicatorPosition noteIndicatorPosition = si.NoteIndicatorPosition;

                                // The note size is capped by the paint area and then scaled and
                                // rounded up. A 7 by 7 note in a cell 5 wide at scale 1.25 becomes
                                // 5, then 6.25, then 7.
                                if (IsMouseCaptured && sheetView.ColumnFooterDataModel.GetNote(cellRow, sheetView.GetModelColumnFromViewColumn(cellColumn)) != null)
                                {
                                    int scaleNoteWidth = Math.Min(noteIndicatorSize.Width, paintWidth);
                                    int scaleNoteHeight = Math.Min(noteIndicatorSize.Height, paintHeight);

                                    scaleNoteWidth = global::DoubleMath.CeilToInt(scaleNoteWidth * this.ScaleDimensionX);
                                    scaleNoteHeight = global::DoubleMath.CeilToInt(scaleNoteHeight * this.ScaleDimensionX);

                                    int[] offsets = GetNoteIndicatorOffsets(row, column, span, noteIndicatorPosition, scaleNoteWidth, scaleNoteHeight);

                                    bool switchVariable = spreadControl.Features.EnhancedShapeEngine && !(sheetView.ColumnFooterDataModel is FarPoint.Win.Spread.Model.IGroupSupport);

                                    // The renderer is taken from Enabled or defaultNoteRenderer
                                    // depending on the shape engine feature. When neither
                                    // implements INoteIndicatorRenderer2, the fallback below
                                    // paints through Enabled directly.
                                    INoteIndicatorRenderer2 noteIndicatorRenderer = ((switchVariable ? Enabled : defaultNoteRenderer) as INoteIndicatorRenderer2);

                                    if (noteIndicatorRenderer != null)
                                    {
                                        INoteIndicatorRenderer3 indicatorRenderer = (noteIndicatorRenderer as INoteIndicatorRenderer3);
                                        // Right to left, the indicator sits at the left edge of
                                        // the paint area. Left to right, it sits at the right
                                        // edge, shifted left by its own width.
                                        if (!IsLeftToRight())
                                        {
                                            if (indicatorRenderer != null)
                                                indicatorRenderer.Paint(g, paintX + offsets[0], paintY + offsets[1], scaleNoteWidth, scaleNoteHeight, noteIndicatorColor, noteIndicatorPosition, true);
                                            else
                                                noteIndicatorRenderer.Paint(g, paintX + offsets[0], paintY + offsets[1], scaleNoteWidth, scaleNoteHeight, noteIndicatorColor);
                                        }
                                        else
                                        {
                                            if (indicatorRenderer != null)
                                                indicatorRenderer.Paint(g, paintX + paintWidth - scaleNoteWidth + offsets[0], paintY + offsets[1], scaleNoteWidth, scaleNoteHeight, noteIndicatorColor, noteIndicatorPosition, false);
                                            else
                                                noteIndicatorRenderer.Paint(g, paintX + paintWidth - scaleNoteWidth + offsets[0], paintY + offsets[1], scaleNoteWidth, scaleNoteHeight, noteIndicatorColor);
                                        }
                                    }
                                    else
                                    {
                                        Enabled.Paint(g, paintX + paintWidth - scaleNoteWidth + offsets[0], paintY + offsets[1], scaleNoteWidth, scaleNoteHeight);
                                    }
                                }
                            }

                            if (IsSkinApplied)
                            {
                                // In left-to-right layout the excluded marker range grows by one
                                // index.
                                int extraCorner = 0;

                                if (IsLeftToRight())
                                {
                                    extraCorner = 1;
                                }

                                // paint drag&drop indicators
                                if (RowSplitIndex != -1 && cellRow == markerRow)
                                {
                                    // Targets inside the range from RowSplitIndex up to
                                    // RowSplitIndex plus insertMarkerCount plus extraCorner get no
                                    // marker. With RowSplitIndex 3, count 2 and left to right,
                                    // targets 3 to 5 are excluded and target 6 is drawn.
                                    if (insertMarkerTarget < RowSplitIndex || insertMarkerTarget >= RowSplitIndex + insertMarkerCount + extraCorner)
                                    {
                                        // The left-edge pair is a downward triangle at the top of
                                        // the cell's left edge and an upward one at its bottom.
                                        if (insertMarkerTarget == cellColumn)
                                        {
                                            //left
                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX - markerTopSize, cellY), new Point(cellX + markerTopSize - 1, cellY), new Point(cellX - 1, cellY + markerTopSize) }, FillMode.Winding);

                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX - markerBottomSize, cellY + cellHeight), new Point(cellX + markerBottomSize - 2, cellY + cellHeight), new Point(cellX - 1, cellY + cellHeight - markerBottomSize) }, FillMode.Winding);
                                        }

                                        else if ((insertMarkerTarget == cellColumn + 1 && cellColumn == rccl.Count - 1) || (rightToLeft && insertMarkerTarget == -1 && cellColumn == 0))
                                        {
                                            // right
                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX + cellWidth - markerTopSize, cellY),
                                                                                 new Point(cellX + cellWidth + markerTopSize - 1, cellY),
                                                                                 new Point(cellX + cellWidth - 1, cellY + markerTopSize) },
                                                                                 FillMode.Winding);
                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX + cellWidth - markerBottomSize, cellY + cellHeight),
                                                                         new Point(cellX + cellWidth + markerBottomSize - 2, cellY + cellHeight),
                                                                         new Point(cellX + cellWidth - 1, cellY + cellHeight - markerBottomSize) },
                                                         FillMode.Winding);
                                        }

                                        // Right to left, a target one below this column also
                                        // places the pair at this cell's right edge, in addition
                                        // to the cases above.
                                        if (!IsLeftToRight() && insertMarkerTarget >= 0 && insertMarkerTarget == cellColumn - 1)
                                        {
                                            // right
                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX + cellWidth - markerTopSize, cellY),
                                                                                 new Point(cellX + cellWidth + markerTopSize - 1, cellY),
                                                                                 new Point(cellX + cellWidth - 1, cellY + markerTopSize) },
                                                                                 FillMode.Winding);
                                            g.FillPolygon(Brushes.Red, new Point[] { new Point(cellX + cellWidth - markerBottomSize, cellY + cellHeight),
                                                                         new Point(cellX + cellWidth + markerBottomSize - 2, cellY + cellHeight),
                                                                         new Point(cellX + cellWidth - 1, cellY + cellHeight - markerBottomSize) },
                                                         FillMode.Winding);
                                        }
                                    }
                                }
                            }

                            // paint selection
                            if (legacyProtectPaintSel && isSelected)
                            {
                                // The ISelectionPainter footer method is preferred and falls back
                                // to the generic PaintSelection over the full cell bounds.
                                if (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both)
                                {
                                    if (SelectionRenderer != null)
                                    {
                                        if (SelectionRenderer is global::ISelectionPainter)
                                        {
                                            ((global::ISelectionPainter)SelectionRenderer).PaintColumnFooterSelection(g, cellX, cellY, cellWidth, cellHeight);
                                        }
                                        else
                                        {
                                            SelectionRenderer.PaintSelection(g, cellX, cellY, cellWidth, cellHeight);
                                        }
                                    }
                                }
                            }

                            // This restores the clip saved for the span, so the next cell starts
                            // from the row-level clip.
                            if (span != null)
                            {
                                g.Restore(clipSaveStateRow);
                            }

                        } // end for col
                    } // end if row visible
                } // end for row

                // After the loops, row, column, firstRow and firstColumn hold the outer bands,
                // which frame the closing line and the gray areas.
                row = rxcl[rxcl.Count - 1]; // last row
                column = rccl[rccl.Count - 1]; // last col

                firstRow = rxcl[0]; // first row
                firstColumn = rccl[0]; // first col

                // The closing horizontal line runs along the top of the first footer row across
                // all bands. It is drawn unless the style of the last cell read in the loop uses a
                // special selection renderer.
                if (!(si.Renderer is global::ISpecialSelectionRenderer))
                {
                    int gridX = firstColumn.Start;
                    int gridY = firstRow.Origin;
                    int cx2 = column.Start + column.Size;

                    // Right to left, the last band is the leftmost one, so the line starts there,
                    // clamped to 0, and ends at the first band's right edge.
                    if (IsRightToLeft())
                    {
                        gridX = column.Start > 0 ? column.Start : 0;
                        cx2 = firstColumn.Start + firstColumn.Size;
                    }

                    bool clymap = appearance.ContainsSelection;

                    // ContainsSelection is cleared only while the line is drawn. The finally block
                    // puts it back even if drawing throws.
                    appearance.ContainsSelection = false;

                    try
                    {
                        if (si.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                        {
                            ((FarPoint.Win.Spread.CellType.IRenderCellGridLine)si.Renderer).PaintCellGridLine(g, gridX, gridY, cx2 - gridX, 1, appearance);
                        }
                        else
                        {
                            // A negative grid line width is drawn as a 1-pixel line.
                            int hlineWidth = hGridLine.Width < 0 ? 1 : hGridLine.Width;
                            DrawGridLineBevel(g, gridX, gridY, cx2 - gridX, hlineWidth,
                                hGridLine, vGridLine, appearance.BackColor, IsRightToLeft(), appearance.IsGrayscale);
                        }
                    }
                    finally
                    {
                        appearance.ContainsSelection = clymap;
                    }
                }

                // paint extra area if not full
                if (IsLeftToRight())
                {
                    // Left to right, the gap past the last band and the gap before the first band
                    // are filled gray. For example, paintRect X 0 and width 500 with the last band
                    // ending at 420 fills from 420 with width 80.
                    if (column.Start + column.Size < paintRect.X + paintRect.Width)
                    {
                        PaintGrayArea(g, column.Start + column.Size, paintRect.Y, paintRect.X + paintRect.Width -
                            (column.Start + column.Size), paintRect.Height);
                    }

                    if (firstColumn.Start > paintRect.X)
                    {
                        PaintGrayArea(g, paintRect.X, paintRect.Y, firstColumn.Start - paintRect.X, paintRect.Height);
                    }
                }
                else
                {
                    // Right to left, the same two gaps are mirrored: before the last band and
                    // after the first band.
                    if (paintRect.X < column.Start)
                    {
                        PaintGrayArea(g, paintRect.X, paintRect.Y, column.Start - paintRect.X, paintRect.Height);
                    }
                    if (firstColumn.Start + firstColumn.Size < paintRect.Right)
                    {
                        PaintGrayArea(g, firstColumn.Start + firstColumn.Size, paintRect.Y, paintRect.Right -
                            firstColumn.Start - firstColumn.Size, paintRect.Height);
                    }
                }

                // Space below the last footer row down to paintRect's bottom is also filled gray.
                if (row.Origin + row.Size < paintRect.Y + paintRect.Height)
                {
                    PaintGrayArea(g, paintRect.X, row.Origin + row.Size, paintRect.Width,
                        paintRect.Y + paintRect.Height - (row.Origin + row.Size));
                }
            }
            else
            {
                // With no rows or no columns, the whole footer area of the viewport is filled
                // gray.
                PaintGrayArea(g, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height);
            }

            g.Restore(s);

        }


        // Paint Selection 
        private void PaintColumnFooterSelectionRange(global::CellPaintingContext context, int columnViewportIndex)
        {
            SheetView sheetView = GetSheetView();
            bool protect = IsFillHandleVisible();

            if (sheetView == null || spreadControl.PaintSelectionHeader == false || spreadControl.p_af == null || sheetView.EffectiveOperationMode == OperationMode.ReadOnly || !protect
                || (EditingSheetViewIndex != -1 && EditingSheetViewIndex != ActiveSheetIndex)
                || ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && !IsEditAllowed(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectUnlockedCells)))
                return;

            Graphics g = context.Graphics;
            global::SegmentList rxcl = GetColumnSegments(true);
            global::AxisBandList rccl = GetColumnPane(columnViewportIndex, true);

            int rowCount = rxcl.Count;
            int colCount = rccl.Count;
            if (rowCount > 0 && colCount > 0)
            {
                // The Clip getter returns a copy of the region. It is put back with SetClip at the
                // end and disposed afterwards.
                Region savedClipRegion = g.Clip;
                // This rectangle starts one pixel above the top used by PaintColumnFooter and is
                // one pixel taller.
                Rectangle r = new Rectangle(GetRowViewportX(columnViewportIndex), GetColumnHeaderRight() - 1,
                                            GetRowViewportHeight(columnViewportIndex), GetRowHeaderBottom() + 1);

                g.IntersectClip(r);

                global::ICellPainter selectionRenderer = spreadControl.p_af;
                global::SheetSegment firstRow = rxcl[0];

                // Get ranges that need to be drawn.  The are the Selections plus
                // the active cell range.  Currently we can have only one range
                // for the active cell.
                FarPoint.Win.Spread.Model.CellRange[] ranges = sheetView.GetSelections();
                int selRanges = ranges.Length;

                if (selRanges == 0)
                {
                    ranges = new FarPoint.Win.Spread.Model.CellRange[] { new FarPoint.Win.Spread.Model.CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex,1,1) };
                }

                GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = sheetView.Worksheet.p_i;

                global::AxisBand firstColumn;
                global::AxisBand lastColumn;
                int bottomRow = 0;
                bool isLastRowVisible = false;

                // A whole-column selection (Row -1) is drawn only when the last sheet row is the
                // last row shown in the last row pane. That check runs only when there are no
                // frozen trailing rows.
                if (sheetView.FrozenTrailingRowCount == 0)
                {
                    int lastPane = GetRowPaneCount() - 1;
                    bottomRow = GetViewportBottomRow(lastPane);

                    if (bottomRow == sheetView.RowCount - 1)
                    {
                        global::SegmentList paneRows = GetRowPane(lastPane, true);

                        if (paneRows.Count > 0)
                        {
                            global::SheetSegment lastPaneRow = paneRows[paneRows.Count - 1];

                            if (lastPaneRow.Index == bottomRow)
                            {
                                isLastRowVisible = true;
                            }
                        }
                    }
                }

                // firstColumn and lastColumn are reset for each range because narrowing to a
                // previous range moved them.
                for (int j = 0; j < ranges.Length; ++j)
                {
                    firstColumn = rccl[0];
                    lastColumn = rccl[colCount - 1];
                    FarPoint.Win.Spread.Model.CellRange range = ranges[j];

                    // A range that overlaps a merged cell is replaced by the merged cell's range,
                    // so the highlight covers the whole merge.
                    GrapeCity.Spreadsheet.Reference mergedCellRange = layoutManager.FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);

                    if (!mergedCellRange.IsEmpty())
                    {
                        range = new FarPoint.Win.Spread.Model.CellRange(mergedCellRange);
                    }

                    int col = range.Column;
                    int col2 = range.Column2;

                    // A range with column -1 selects whole rows and is widened to every column of
                    // the sheet.
                    if (col == -1)
                    {
                        col = 0;
                        col2 = sheetView.ColumnCount - 1;
                    }

                    // Both ends snap inward to visible columns. When no visible column lies
                    // between them, the range is skipped.
                    col = GetVisibleColumnIndex(col, false, false);
                    col2 = FindVisibleColumnBackward(col2, false, false);

                    if (col > col2)
                        continue;

                    if (range.Row == -1 && !isLastRowVisible)
                        continue;

                    // Ranges lying wholly left or right of this viewport's bands are skipped.
                    if (col > lastColumn.Index || col2 < firstColumn.Index || col > col2)
                    {
                        continue;
                    }

                    bool overAllColSelect = range.Column == -1;
                    int p1;
                    int p2;
                    int firstPosition = 0;
                    int lastPosition = colCount - 1;

                    // Right to left, p1 starts at the last band, which is leftmost, and p2 is the
                    // width up to the first band's right edge. Each end is narrowed to the
                    // selection unless whole rows are selected.
                    if (context.RightToLeft)
                    {
                        int prevCol = lastColumn.Index;

                        p1 = lastColumn.Start;

                        if (!overAllColSelect && col2 < prevCol)
                        {
                            lastColumn = rccl.FindPreviousVisibleIndexed(col2, out lastPosition);

                            if (lastColumn == null || lastColumn.Index < col)
                                continue;

                            p1 = lastColumn.Start;
                        }

                        int curCol = firstColumn.Index;

                        p2 = firstColumn.Start + firstColumn.Size - p1;

                        if (!overAllColSelect && curCol < col)
                        {
                            firstColumn = rccl.FindNextVisibleIndexed(col, out firstPosition);
                            if (firstColumn == null || firstColumn.Index > col2)
                                continue;

                            p2 = firstColumn.Start + firstColumn.Size - p1;
                        }
                    }
                    else
                    {
                        // Left to right, p1 is the start of the first selected visible band and p2
                        // the width to the end of the last. With 60-pixel bands at 0, 60 and 120
                        // and a selection of column 1 only, p1 is 60 and p2 is 60.
                        int curCol = firstColumn.Index;
                        p1 = firstColumn.Start;
                        if (!overAllColSelect && curCol < col)
                        {
                            firstColumn = rccl.FindNextVisibleIndexed(col, out firstPosition);
                            if (firstColumn == null || firstColumn.Index > col2)
                                continue;

                            p1 = firstColumn.Start;
                        }

                        int prevCol = lastColumn.Index;
                        p2 = lastColumn.Start + lastColumn.Size - p1;
                        if (!overAllColSelect && col2 < prevCol)
                        {
                            lastColumn = rccl.FindPreviousVisibleIndexed(col2, out lastPosition);

                            if (lastColumn == null || lastColumn.Index < col)
                                continue;
                            p2 = lastColumn.Start + lastColumn.Size - p1;
                        }

                    }

                    if (ResizeZeroIndicator == ResizeZeroIndicator.Enhanced)
                    {
                        // A zero-width first column next to a visible neighbour, or at the last
                        // position, gets the highlight extended left by HitTestWidth. Right to
                        // left, only the width grows.
                        if (firstColumn.Size == 0)
                        {
                            if ((firstPosition < colCount - 1 && rccl[firstPosition + 1].Size > 0) || firstPosition == colCount - 1)
                            {
                                if (context.RightToLeft)
                                    p2 += HitTestWidth;
                                else
                                {
                                    p1 -= HitTestWidth;
                                    p2 += HitTestWidth;
                                }
                            }
                        }
                        else
                        {
                            // A visible first column preceded by a zero-width one gives up
                            // HitTestWidth on its left. With HitTestWidth 3, p1 60 and p2 60
                            // become 63 and 57.
                            if (firstPosition > 0 && rccl[firstPosition - 1].Size == 0)
                            {
                                if (context.RightToLeft)
                                {
                                    p2 -= HitTestWidth;
                                }
                                else
                                {
                                    p1 += HitTestWidth;
                                    p2 -= HitTestWidth;
                                }
                            }
                        }

                        // A visible last column followed by a zero-width one gives up HitTestWidth
                        // on its right. Right to left, the start also moves by the same amount.
                        if (lastColumn.Size > 0 && lastPosition < colCount - 1 && rccl[lastPosition + 1].Size == 0)
                        {
                            if (context.RightToLeft)
                            {
                                p2 -= HitTestWidth;
                                p1 += HitTestWidth;
                            }
                            else
                                p2 -= HitTestWidth;
                        }
                    }

                    // Only the first footer row's origin and height are used, whatever the number
                    // of footer rows.
                    Rectangle paintArea = new Rectangle(p1, firstRow.Origin, p2, firstRow.Size);
                    selectionRenderer.PaintPhase(context, paintArea, global::PaintPhase.Content);
                }

                g.SetClip(savedClipRegion, CombineMode.Replace);

                savedClipRegion.Dispose();
            }
        }

        /// <summary>
        /// Uses the current sheet view; this returns false when there is none.
        /// </summary>
        internal bool ShouldDrawButton(int row, int column)
        {
            SheetView sheetView = GetSheetView();

            return ShouldDrawButtonAt(sheetView, row, column);
        }

        /// <summary>
        /// Returns false for a null sheet, and true when ButtonDrawMode2 is 0 or includes
        /// AlwaysPrimaryButton. Otherwise it is true only when a set flag matches: CurrentCell with
        /// both indexes active, CurrentColumn with the active column, or CurrentRow with the active
        /// row. With only CurrentRow set, a cell on the active row gets true and any other row
        /// false.
        /// </summary>
        internal bool ShouldDrawButtonAt(SheetView sheetView, int row, int column)
        {
            if (sheetView == null)
                return false;

            if (this.ButtonDrawMode2 != 0 && ((this.ButtonDrawMode2 & ButtonDrawModes.AlwaysPrimaryButton) == 0))
            {
                if ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentCell) == 0 || row != sheetView.ActiveRowIndex || column != sheetView.ActiveColumnIndex)
                    if ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentColumn) == 0 || column != sheetView.ActiveColumnIndex)
                        if ((this.ButtonDrawMode2 & ButtonDrawModes.CurrentRow) == 0 || row != sheetView.ActiveRowIndex)
                            return false;
            }

            return true;
        }
    }
}
