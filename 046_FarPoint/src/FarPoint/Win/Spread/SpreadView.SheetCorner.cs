/*
 * Paints the sheet corner, the block where the row header and column header meet, and builds the
 * pixel layout of its spanned cells. PaintSheetCorner resolves the corner style and visual-style
 * mode. It clips to the corner rectangle and then visits every pair of visible row band and column
 * segment that overlaps the clip. For each pair it takes the span, if any, from the layout that
 * GetCachedCornerCells creates once through BuildCornerCells and keeps in cachedSpanMap. It then
 * composes that cell's style, fills one shared Appearance from the style, skin and sheet, and
 * paints grid lines, the renderer, the border, a note indicator and the selection overlay, in that
 * order.
 */
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, global::IPageLayoutMetrics
    {
        /// <summary>
        /// Returns without drawing when there is no sheet view. Otherwise every clip change is
        /// bracketed by Graphics.Save/Restore, so the caller's clip is unchanged on return.
        /// </summary>
        internal void PaintSheetCorner(System.Drawing.Graphics graphics, float zoom = 1)
        {

            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            // These grid lines come from the sheet's corner settings. They are replaced by
            // GridLineType.None lines below when themed drawing applies.
            GridLine gridLine = sheetView.SheetCornerHorizontalGridLine;
            GridLine gridLine2 = sheetView.SheetCornerVerticalGridLine;
            // Starts from the control's default visual-style mode. The sheet's own setting wins
            // unless it is Auto.
            VisualStyles visualStyles = this.defaultVisualStyles;
            global::RowSegmentList rowItems = this.GetRowItems();
            global::ColumnSegmentList columnItems = this.GetColumnItems();
            // Holds spans already converted to pixel rectangles. It is built on first use and
            // reused on later paints.
            global::CellLayout cornerCells = this.GetCachedCornerCells();
            global::BandRange rowBand;
            global::ColumnSegment columnSegment = null;
            global::CellSpanInfo span;
            // graphicsState restores the clip set for the whole corner. graphicsState2 restores
            // each spanned cell's narrower clip.
            System.Drawing.Drawing2D.GraphicsState graphicsState = null;
            System.Drawing.Drawing2D.GraphicsState graphicsState2 = null;
            StyleInfo styleInfo = new StyleInfo();
            // With a named-style collection, the corner style is composed through it into
            // styleInfo. Without one, the corner style is copied as is.
            if (sheetView.NamedStyles != null)
            {
                sheetView.NamedStyles.Compose(sheetView.SheetCornerStyle, styleInfo);
            }
            else
            {
                styleInfo.CopyFrom(sheetView.SheetCornerStyle);
            }
            Appearance appearance = new Appearance();
            if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
            {
                visualStyles = sheetView.VisualStyles;
            }
            bool flag = false;
            // The device context is released right after one capability query, because GDI+
            // drawing calls on this Graphics fail while an HDC is held.
            System.IntPtr hdc = graphics.GetHdc();
            // The capability value is cast to LevelKind and kept on the appearance. Themed drawing
            // is considered only when it equals LevelKind.Level1.
            appearance.Style = (LevelKind)VisualStyle.GetDeviceCaps(hdc, 2);
            bool flag2 = appearance.Style == LevelKind.Level1;
            graphics.ReleaseHdc(hdc);
            if (flag2)
            {
                flag = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, visualStyles);
            }
            // The style of the first visible corner cell can override the mode. Its composite
            // style is read with an alternating-row index of its origin modulo AltRowCount; for
            // example, origin 3 with AltRowCount 2 gives index 1. If the resulting mode is not
            // Off, both grid lines become None, so only the themed header drawing outlines the
            // cells.
            if (flag && flag2)
            {
                VisualStyles visualStyles2 = visualStyles;
                if (rowItems != null && rowItems.Count > 0 && columnItems != null && columnItems.Count > 0)
                {
                    sheetView.SheetCornerStyleModel.GetCompositeInfo(rowItems[0].Origin, columnItems[0].Index, rowItems[0].Origin % sheetView.SheetCornerStyleModel.AltRowCount, styleInfo);
                    styleInfo.GetAppearance(appearance);
                    visualStyles2 = ((appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles);
                }
                if (visualStyles2 != VisualStyles.Off)
                {
                    gridLine = new GridLine(GridLineType.None);
                    gridLine2 = new GridLine(GridLineType.None);
                }
            }
            bool flag3 = this.IsRightToLeftLayout();
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            // Grid-line widths come back through out parameters. ComputeBorderSizes turns three of
            // them into num5, num6 and num7. These three values widen the clip and border
            // rectangles below: num5 and num6 widen horizontally, num7 widens at the top.
            this.GetGridLineSizes(sheetView, gridLine2, gridLine, out num3, out num, out num2, out num4);
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            this.ComputeBorderSizes(num, num2, num4, out num5, out num6, out num7);
            int num8 = 0;
            int num9 = 0;
            int num10 = 0;
            int num11 = 0;
            int cellWidth = 0;
            int cellHeight = 0;

            // The corner rectangle is built from header metrics. It is intersected into the clip
            // and, when AllowTableCorner is false, also serves as the single span that covers the
            // whole corner.
            System.Drawing.Rectangle v = new System.Drawing.Rectangle(this.GetRowHeaderAreaHeight(), this.GetRowHeaderTotalWidth(), this.GetRowHeaderWidth(), this.GetColumnHeaderHeight());
            System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Truncate(graphics.ClipBounds);
            // The clip bounds are widened by the border sizes. This ensures that cells whose
            // borders or grid lines reach into the invalid area are still visited and repainted.
            System.Drawing.Rectangle rectDuplicated = new System.Drawing.Rectangle(rectangle.X - num6, rectangle.Y, rectangle.Width + num5 + num6, rectangle.Height + num7);
            // The result gates the active-selection flag, hover display and the selection overlay
            // for every cell.
            bool flag4 = this.CanPaintSelectionBlock();
            graphicsState = graphics.Save();
            graphics.IntersectClip(v);
            // num12 counts visited cells. Without a table corner, only the first visited cell
            // (num12 == 1) runs the renderer and the selection overlay, because the whole corner
            // is one span. Grid lines, borders and notes are still painted per cell.
            int num12 = 0;
            // Accumulates hover across cells for range-selection renderers. Once any visited cell
            // contains the mouse, it stays true for the cells after it.
            bool flag5 = false;
            // When there are no row bands or no column segments, nothing can be laid out and the
            // corner is filled with the gray area instead.
            if (rowItems.Count > 0 && columnItems.Count > 0)
            {
                for (int i = 0; i < rowItems.Count; i++)
                {
                    rowBand = rowItems[i];
                    if (rowBand.OverlapsCoreBands(rectDuplicated))
                    {
                        for (int j = 0; j < columnItems.Count; j++)
                        {
                            columnSegment = columnItems[j];
                            if (columnSegment.Intersects(rectDuplicated))
                            {
                                num12++;
                                // Returns null when this band and segment are not part of any span
                                // in the cached layout.
                                span = cornerCells.GetSpan(rowBand.Origin, columnSegment.Index);
                                if (!sheetView.AllowTableCorner)
                                {
                                    // Without a table corner, any cached span is ignored and one
                                    // span is made from 0,0 over every row item and column item at
                                    // the corner rectangle. This means span is never null in this
                                    // mode.
                                    span = new global::CellSpanInfo(0, 0, rowItems.Count, columnItems.Count, v.X, v.Y, v.Width, v.Height);
                                }
                                if (span != null)
                                {
                                    // The border widths widen the clip only on the sides the
                                    // conditions select. When a comparison fails, that side gets 0
                                    // and the clip stays at the cell edge.
                                    int num13 = span.Row == columnSegment.Index ? num5 : 0;
                                    int num14 = span.Row == columnSegment.Index ? num6 : 0;
                                    int num15 = span.Column == rowBand.Origin ? num7 : 0;
                                    // For a span, the span's values give the model row and column
                                    // used for style, data and notes, plus the pixel origin and
                                    // size used for painting.
                                    num8 = span.Level;
                                    num9 = span.Depth;
                                    num10 = span.ViewColumn;
                                    num11 = span.ViewRow;
                                    cellWidth = span.ViewColumnCount;
                                    cellHeight = span.ViewRowCount;
                                    // A second save is taken only for spans. That is why the
                                    // matching Restore near the end of the loop is also
                                    // conditioned on span != null.
                                    graphicsState2 = graphics.Save();
                                    if (sheetView.AllowTableCorner)
                                    {
                                        graphics.IntersectClip(new System.Drawing.Rectangle(columnSegment.Start - num13, rowBand.Start - num15, columnSegment.Width + num13 + num14, rowBand.Count + num15));
                                    }
                                    else
                                    {
                                        graphics.IntersectClip(new System.Drawing.Rectangle(span.ViewColumn - num13, span.ViewRow - num15, span.ViewColumnCount + num13 + num14, span.ViewRowCount + num15));
                                    }
                                }
                                else
                                {
                                    // An unspanned cell takes its model coordinates from the band
                                    // origin and segment index. Its pixel rectangle comes from the
                                    // segment start and width and the band start and count.
                                    num8 = rowBand.Origin;
                                    num9 = columnSegment.Index;
                                    num10 = columnSegment.Start;
                                    num11 = rowBand.Start;
                                    cellWidth = columnSegment.Width;
                                    cellHeight = rowBand.Count;
                                }
                                // The style is recomposed for each cell into the same styleInfo.
                                // The alternating index is the model row modulo AltRowCount.
                                sheetView.SheetCornerStyleModel.GetCompositeInfo(num8, num9, num8 % sheetView.SheetCornerStyleModel.AltRowCount, styleInfo);
                                if (styleInfo.Renderer == null)
                                {
                                    // Falls back to the active skin's corner renderer, so a corner
                                    // cell with no renderer in its style is still drawn.
                                    styleInfo.Renderer = Owner.ActiveSkin.CornerRenderer;
                                }
                                if (!styleInfo.CellPadding.IsEmpty)
                                {
                                    // Any non-empty padding is reset to zero, so padding is not
                                    // applied to corner cells.
                                    styleInfo.CellPadding.All = 0;
                                }
                                IBorder border = styleInfo.Border;
                                int num16 = this.GetBorderLeftInset(border, this.IsRightToLeftLayout());
                                int num17 = this.GetBorderRightInset(border, this.IsRightToLeftLayout());
                                int num18 = this.GetBorderTopInset(border);
                                int num19 = this.GetBorderBottomInset(border);
                                styleInfo.GetAppearance(appearance);
                                // An explicit skin wins over the active skin. Its header colors
                                // fill any back or fore color the style left empty.
                                SpreadSkin spreadSkin = Owner.Skin ?? Owner.ActiveSkin;

                                if (appearance.BackColor.IsEmpty)
                                {
                                    appearance.BackColor = spreadSkin.GetHeaderBackColor();
                                }
                                if (appearance.ForeColor.IsEmpty)
                                {
                                    appearance.ForeColor = spreadSkin.GetHeaderForeColor();
                                }
                                appearance.DisplayZero = true;
                                if (appearance.Font == null)
                                {
                                    appearance.Font = this.spreadControl.Font;
                                }
                                appearance.DrawPrimaryButton = true;
                                appearance.DrawSecondaryButton = true;
                                // Resolves Auto to the mode chosen above, so the renderer always
                                // receives a concrete mode.
                                appearance.VisualStyles = ((appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles);
                                if (!this.IsLeftToRight())
                                {
                                    appearance.RightToLeft = true;
                                }
                                // Calc-engine error values are converted to the spreadsheet's own
                                // error form before they reach the renderer.
                                System.Object obj = sheetView.SheetCornerDataModel.GetValue(num8, num9);
                                if (obj != null && obj is GrapeCity.CalcEngine.CalcError)
                                {
                                    GrapeCity.CalcEngine.CalcError error = (GrapeCity.CalcEngine.CalcError)obj;
                                    obj = global::ValueConverter.ToFarPointError(error);
                                }
                                // Gives the cell's inner rectangle after borders and grid lines
                                // are accounted for. The renderer and the note indicator are
                                // positioned inside it.
                                System.Drawing.Rectangle rectangle2 = this.GetCellRectangle2(sheetView, border, gridLine2, gridLine, num10, num11, cellWidth, cellHeight);
                                int num20 = rectangle2.X;
                                int num21 = rectangle2.Y;
                                int width = rectangle2.Width;
                                int height = rectangle2.Height;
                                // flag6 records SelectionModel.IsSelected(-1, -1). It decides both
                                // the active-selection look and whether the overlay is painted.
                                bool flag6 = sheetView.SelectionModel.IsSelected(-1, -1);
                                if (styleInfo.Renderer is global::IRangeSelectionRenderer)
                                {
                                    appearance.ShowActive = (flag4 && flag6);
                                }
                                // These four flags mark the cell's place in the grid, not lock or
                                // selection state. IsLocked marks the first row band, IsReadOnly
                                // the last band, IsHovered the first column segment and IsSelected
                                // the last segment. For example, with 2 bands and 3 segments, the
                                // cell at i = 1, j = 2 gets IsReadOnly and IsSelected. Without a
                                // table corner, IsReadOnly and IsSelected are true for every cell.
                                appearance.IsLocked = (i == 0);
                                appearance.IsReadOnly = (i == rowItems.Count - 1 || !sheetView.AllowTableCorner);
                                appearance.IsHovered = (j == 0);
                                appearance.IsSelected = (j == columnItems.Count - 1 || !sheetView.AllowTableCorner);
                                // Each skin header style is mapped onto appearance color slots
                                // only when it is set. This way header selected, hover and
                                // contains-selected colors reach the renderer.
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
                                appearance.SelectionBackColor = sheetView.SelectionBackColor;
                                appearance.SelectionForeColor = sheetView.SelectionForeColor;
                                // Lock colors come from the sheet only when the style left them
                                // empty.
                                if (appearance.LockBackColor == System.Drawing.Color.Empty)
                                {
                                    appearance.LockBackColor = sheetView.LockBackColor;
                                }
                                if (appearance.LockForeColor == System.Drawing.Color.Empty)
                                {
                                    appearance.LockForeColor = sheetView.LockForeColor;
                                }
                                // Renderers that implement IRenderCellGridLine draw their own grid
                                // lines. For them this call is skipped, and the full cell
                                // rectangle is passed to the renderer below.
                                if (!(styleInfo.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine))
                                {
                                    PaintGridLines(graphics, num10, num11, cellWidth, cellHeight, gridLine, gridLine2, appearance.BackColor, IsRightToLeftLayout());
                                }
                                if (width > 0 && height > 0 && styleInfo.Renderer != null)
                                {
                                    // When the selection style uses the selection renderer, the
                                    // cell is painted unselected. The overlay drawn after the
                                    // border then shows the selection, so it is not drawn twice.
                                    if (flag6)
                                    {
                                        if (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both)
                                        {
                                            flag6 = false;
                                        }
                                    }
                                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(num20, num21, width, height);
                                    if (styleInfo.Renderer is FarPoint.Win.Spread.CellType.IRenderCellGridLine)
                                    {
                                        rect = new System.Drawing.Rectangle(num10, num11, cellWidth, cellHeight);
                                    }
                                    // The global mouse position is converted to control client
                                    // coordinates so it can be tested against cell rectangles.
                                    System.Drawing.Point pt = this.spreadControl.PointToClient(System.Windows.Forms.Control.MousePosition);
                                    if (styleInfo.Renderer is global::IRangeSelectionRenderer)
                                    {
                                        // For range-selection renderers, only the cell flagged
                                        // both IsReadOnly and IsSelected receives the accumulated
                                        // hover. That cell is the last band and last segment, or
                                        // every cell without a table corner.
                                        flag5 |= (rect.Contains(pt) && this.IsMouseActive);
                                        if (appearance.IsReadOnly && appearance.IsSelected)
                                        {
                                            appearance.MouseOver = flag5;
                                        }
                                    }
                                    else
                                    {
                                        appearance.MouseOver = (rect.Contains(pt) && this.IsMouseActive);
                                    }
                                    // Hover is shown only when the selection block can be painted.
                                    appearance.MouseOver &= flag4;
                                    // Whenever ScaleDimensionX differs from ZoomFactor, the
                                    // appearance fonts are backed up before painting and restored
                                    // afterwards. Any font changes made while painting then do not
                                    // carry into the next cell.
                                    bool flag7 = this.ScaleDimensionX != this.ZoomFactor;
                                    appearance.ScaleDimensionX = this.spreadControl.EffectiveZoomFactor;
                                    if (flag7)
                                    {
                                        appearance.BackupFonts();
                                    }
                                    if (!sheetView.AllowTableCorner)
                                    {
                                        if (num12 == 1)
                                        {
                                            FarPoint.Win.Spread.CellType.IRenderer renderer = styleInfo.Renderer;
                                            if (renderer != null)
                                            {
                                                // The disabled argument is true when the control is
                                                // disabled, or when the sheet is protected and this
                                                // cell's style is locked.
                                                global::CellPainter.PaintCell(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.Corner, num8, num9, graphics, rect, appearance, obj, (flag4 && flag6), (this.spreadControl != null && !this.spreadControl.Enabled) || (sheetView.Protect && styleInfo.Locked), this.ScaleDimensionX, null);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        FarPoint.Win.Spread.CellType.IRenderer renderer = styleInfo.Renderer;
                                        if (renderer != null)
                                        {
                                            global::CellPainter.PaintCell(renderer, sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.Corner, num8, num9, graphics, rect, appearance, obj, (flag4 && flag6), (this.spreadControl != null && !this.spreadControl.Enabled) || (sheetView.Protect && styleInfo.Locked), this.ScaleDimensionX, null);
                                        }
                                    }
                                    if (flag7)
                                    {
                                        appearance.RestoreFonts();
                                    }
                                }
                                // Any exception from PaintBorder is caught and ignored, so
                                // painting continues with the note indicator and the remaining
                                // cells.
                                try
                                {
                                    // The border rectangle is the cell rectangle widened by the
                                    // border sizes on the left, right and top.
                                    PaintBorder(graphics, num10 - num5, num11 - num7, cellWidth + num5 + num6, cellHeight + num7, border, this.IsRightToLeftLayout(), appearance.IsGrayscale, false);
                                }
                                catch
                                {
                                }
                                System.Drawing.Size noteIndicatorSize = styleInfo.NoteIndicatorSize;
                                System.Drawing.Color noteIndicatorColor = styleInfo.NoteIndicatorColor;
                                if (this.showNoteIndicators && sheetView.SheetCornerDataModel.GetNote(num8, num9) != null)
                                {
                                    // The indicator size is clamped to the inner cell size. It is
                                    // then scaled by ScaleDimensionX and passed through
                                    // DoubleMath.CeilingRounded to whole pixels.
                                    int num22 = System.Math.Min(noteIndicatorSize.Width, width);
                                    int num23 = System.Math.Min(noteIndicatorSize.Height, height);
                                    num22 = global::DoubleMath.CeilingRounded(num22 * ScaleDimensionX);
                                    num23 = global::DoubleMath.CeilingRounded(num23 * ScaleDimensionX);
                                    // Offsets from GetNoteIndicatorPoints are added to the inner
                                    // rectangle's origin. Right-to-left places the base at the
                                    // left edge, left-to-right at the right edge minus the
                                    // indicator width.
                                    int[] array = this.GetNoteIndicatorPoints(rowBand, columnSegment, span, styleInfo.NoteIndicatorPosition, num22, num23);
                                    // The enhanced note renderer is used only when the feature is
                                    // on and the corner data model does not implement
                                    // IGroupSupport.
                                    bool enhanced = this.spreadControl.Features.EnhancedShapeEngine && !(sheetView.SheetCornerDataModel is Model.IGroupSupport);
                                    // INoteIndicatorRenderer3 also receives the position and a
                                    // right-to-left flag. A plain INoteIndicatorRenderer2 gets
                                    // only the rectangle and color.
                                    INoteIndicatorRenderer2 noteIndicatorRenderer = (enhanced ? NoteIndicatorRenderer : defaultNoteRenderer) as INoteIndicatorRenderer2;
                                    if (noteIndicatorRenderer != null)
                                    {
                                        INoteIndicatorRenderer3 noteIndicatorRenderer2 = noteIndicatorRenderer as INoteIndicatorRenderer3;
                                        if (!this.IsLeftToRight())
                                        {
                                            if (noteIndicatorRenderer2 != null)
                                            {
                                                noteIndicatorRenderer2.Paint(graphics, num20 + array[0], num21 + array[1], num22, num23, noteIndicatorColor, styleInfo.NoteIndicatorPosition, true);
                                            }
                                            else
                                            {
                                                noteIndicatorRenderer.Paint(graphics, num20 + array[0], num21 + array[1], num22, num23, noteIndicatorColor);
                                            }
                                        }
                                        else if (noteIndicatorRenderer2 != null)
                                        {
                                            noteIndicatorRenderer2.Paint(graphics, num20 + width - num22 + array[0], num21 + array[1], num22, num23, noteIndicatorColor, styleInfo.NoteIndicatorPosition, false);
                                        }
                                        else
                                        {
                                            noteIndicatorRenderer.Paint(graphics, num20 + width - num22 + array[0], num21 + array[1], num22, num23, noteIndicatorColor);
                                        }
                                    }
                                    else
                                    {
                                        // When the chosen renderer implements neither interface,
                                        // NoteIndicatorRenderer paints at the left-to-right
                                        // position whatever the layout direction.
                                        NoteIndicatorRenderer.Paint(graphics, num20 + width - num22 + array[0], num21 + array[1], num22, num23);
                                    }
                                }
                                // The selection overlay is drawn after the cell, border and note,
                                // so it lies on top. Without a table corner, only the first
                                // visited cell draws it, using the whole-corner span.
                                if (!sheetView.AllowTableCorner)
                                {
                                    if (num12 == 1)
                                    {
                                        if (flag4 && sheetView.SelectionModel.IsSelected(-1, -1) && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both) && this.SelectionRenderer != null)
                                        {
                                            // An ISelectionPainter gets its corner-specific
                                            // method. Any other selection renderer paints a plain
                                            // selection rectangle.
                                            if (this.SelectionRenderer is global::ISelectionPainter)
                                            {
                                                ((global::ISelectionPainter)this.SelectionRenderer).PaintCornerHeaderSelection(graphics, num10, num11, cellWidth, cellHeight);
                                            }
                                            else
                                            {
                                                this.SelectionRenderer.PaintSelection(graphics, num10, num11, cellWidth, cellHeight);
                                            }
                                        }
                                    }
                                }
                                else if (flag4 && sheetView.SelectionModel.IsSelected(-1, -1) && (sheetView.SelectionStyle == SelectionStyles.SelectionRenderer || sheetView.SelectionStyle == SelectionStyles.Both) && this.SelectionRenderer != null)
                                {
                                    if (this.SelectionRenderer is global::ISelectionPainter)
                                    {
                                        ((global::ISelectionPainter)this.SelectionRenderer).PaintCornerHeaderSelection(graphics, num10, num11, cellWidth, cellHeight);
                                    }
                                    else
                                    {
                                        this.SelectionRenderer.PaintSelection(graphics, num10, num11, cellWidth, cellHeight);
                                    }
                                }
                                // Undoes only this span's clip, leaving the corner clip in place
                                // for the next cell.
                                if (span != null)
                                {
                                    graphics.Restore(graphicsState2);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Fills the whole corner rectangle when there are no bands or segments to lay out.
                this.PaintGrayArea(graphics, v.X, v.Y, v.Width, v.Height);
            }
            // Restores the state saved before the corner clip, which undoes every clip
            // intersection made by this method.
            graphics.Restore(graphicsState);
        }

        /// <summary>
        /// Builds the layout on the first call and returns the same instance on later calls for as
        /// long as cachedSpanMap is not null.
        /// </summary>
        global::CellLayout GetCachedCornerCells()
        {
            if (this.cachedSpanMap == null)
            {
                this.cachedSpanMap = this.BuildCornerCells();
            }
            return this.cachedSpanMap;
        }

        /// <summary>
        /// Converts the corner span model's ranges into spans with pixel rectangles, measured from
        /// the first visible row band and column segment. It returns an empty layout when there is
        /// no sheet view, no bands or segments, or no spans.
        /// </summary>
        global::CellLayout BuildCornerCells()
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return new global::CellLayout();
            }
            FarPoint.Win.Spread.Model.ISheetSpanModel sheetSpanModel = sheetView.SheetCornerSpanModel;
            global::RowSegmentList rowItems = this.GetRowItems();
            global::ColumnSegmentList columnItems = this.GetColumnItems();
            global::CellLayout cornerCells = new global::CellLayout();
            if (rowItems.Count > 0 && columnItems.Count > 0 && !sheetSpanModel.IsEmpty())
            {
                // The visible model range runs from the first item's index to the last item's
                // index. The lists are read as if they were in ascending order.
                int firstRow = rowItems[0].Origin;
                int firstColumn = columnItems[0].Index;
                int lastRow = rowItems[rowItems.Count - 1].Origin;
                int lastColumn = columnItems[columnItems.Count - 1].Index;
                // The enumerator is asked for spans in the visible range. Each one is checked
                // again for intersection before it is added.
                System.Collections.IEnumerator enumerator = sheetSpanModel.GetEnumerator(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
                while (enumerator.MoveNext())
                {
                    FarPoint.Win.Spread.Model.CellRange cellRange = (FarPoint.Win.Spread.Model.CellRange)enumerator.Current;
                    if (cellRange.Intersects(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1))
                    {
                        int num = 0;
                        int num2 = 0;
                        int num3 = 0;
                        int num4 = 0;
                        // A span starting before the first visible column gets a negative x
                        // offset, the sum of the scaled widths of the columns before it. A span
                        // starting after it gets a positive offset. For example, if firstColumn is
                        // 1 and the span starts at column 0 with width 40 at scale 1, num becomes
                        // -40.
                        for (int i = cellRange.Column; i < firstColumn; i++)
                        {
                            num -= global::DoubleMath.CeilingRounded(sheetView.GetRowHeaderColumnWidthOrDefault(i, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * ScaleDimensionX);
                        }
                        for (int j = firstColumn; j < cellRange.Column; j++)
                        {
                            num += global::DoubleMath.CeilingRounded(sheetView.GetRowHeaderColumnWidthOrDefault(j, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * ScaleDimensionX);
                        }
                        // The y offset num2 is computed the same way, from column-header row
                        // heights measured from the first visible row.
                        for (int k = cellRange.Row; k < firstRow; k++)
                        {
                            num2 -= global::DoubleMath.CeilingRounded(sheetView.GetColumnHeaderRowHeightOrDefault(k, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ScaleDimensionX);
                        }
                        for (int l = firstRow; l < cellRange.Row; l++)
                        {
                            num2 += global::DoubleMath.CeilingRounded(sheetView.GetColumnHeaderRowHeightOrDefault(l, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ScaleDimensionX);
                        }
                        // The width and height add up only indices below the header's column and
                        // row counts. A span reaching past the header is therefore sized only up
                        // to the header's edge.
                        for (int m = cellRange.Column; m < cellRange.Column + cellRange.ColumnCount && m < sheetView.RowHeader.ColumnCount; m++)
                        {
                            num3 += global::DoubleMath.CeilingRounded(sheetView.GetRowHeaderColumnWidthOrDefault(m, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) * ScaleDimensionX);
                        }
                        for (int n = cellRange.Row; n < cellRange.Row + cellRange.RowCount && n < sheetView.ColumnHeader.RowCount; n++)
                        {
                            num4 += global::DoubleMath.CeilingRounded(sheetView.GetColumnHeaderRowHeightOrDefault(n, this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ScaleDimensionX);
                        }
                        if (IsLeftToRight())
                        {
                            cornerCells.Add(new global::CellSpanInfo(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, columnItems[0].Start + num, rowItems[0].Start + num2, num3, num4));
                        }
                        else
                        {
                            // Right-to-left mirrors x inside the first segment. For example, with
                            // segment start 0, segment width 100, offset 0 and span width 30, the
                            // span starts at x = 70.
                            cornerCells.Add(new global::CellSpanInfo(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, columnItems[0].Start + columnItems[0].Width - num - num3, rowItems[0].Start + num2, num3, num4));
                        }
                    }
                }
            }
            return cornerCells;
        }

        #region methods to get things for composit range
        /// <summary>
        /// These helpers pick which pane lists the corner code reads. Rows come from the row panes
        /// or the row resize panes, with true passed in both cases. Both column helpers return the
        /// column panes.
        /// </summary>
        private global::ColumnSegmentList GetAllColumnItems()
        {
            return this.GetColumnPanes();
        }
        private global::RowSegmentList GetAllRowItems()
        {
            return this.GetRowResizePanes(true);
        }
        private global::ColumnSegmentList GetColumnItems()
        {
            return this.GetColumnPanes();
        }
        private global::RowSegmentList GetRowItems()
        {
            return this.GetRowPanes(true);
        }
        /// <summary>
        /// Looks up a corner span through the cached layout, so the layout is built on first use if
        /// needed.
        /// </summary>
        private global::CellSpanInfo GetCornerCell(int row, int column)
        {
            return this.GetCachedCornerCells().GetSpan(row, column);
        }
        #endregion

    }
}
