/*
 * Paints a chart's data-range indicators over the sheet's panes, and paints and hit-tests the
 * group bar, where the columns that an IGroupSupport data model is grouped by appear as a
 * staircase of header-style buttons. PaintChartIndicators works out the cell range visible in one
 * pane and paints the series-name, category and data ranges in their colours, skipping whichever
 * one is hovered; it then paints the hovered range last with p_a set, and may call itself for
 * neighbouring panes next to frozen areas. The group-bar properties read the current SheetView and
 * fall back to defaults when there is none. PaintGroupBar, HitTestGroupBar and
 * HandleGroupBarMouseDown walk the same chain of groups, from GetGroup(0) through each group's
 * first child, and measure each label the same way, so they compute the same button rectangles.
 * PaintGroupBarItem paints one group header row, with indent bands for its ancestors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.PDF;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region Paint Data Indicator

        /// <summary>
        /// Paints the chart's range indicators.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="viewRowIndex">Index of Row</param>
        /// <param name="viewColumnIndex">Index of column</param>
        /// <param name="notExistNoLineCell">The flag indicating to paint the left-top unfrozen area.</param>
        private void PaintChartIndicators(Graphics g, int viewRowIndex, int viewColumnIndex, bool notExistNoLineCell)
        {
            // Returns without painting when the sheet view, indicatorHost or chartIndicator is
            // missing, when HasSheetView() is true, or while a modeless form is showing.
            SheetView sheetView = GetSheetView();
            if (sheetView == null || indicatorHost == null || chartIndicator == null || this.HasSheetView() || this.IsModelessFormShowing)
                return;

            // The viewport bounds are inclusive indexes, so the counts passed to SheetCellRange
            // add one; for example, rows 10 to 29 give a row count of 20.
            int vl = GetViewportLeftColumn(viewColumnIndex);
            int vr = GetViewportRightColumn(viewColumnIndex);
            int vt = GetViewportTopRow(viewRowIndex);
            int vb = GetViewportBottomRow(viewRowIndex);
            SheetCellRange vcr = new SheetCellRange(sheetView, vt, vl, vb - vt + 1, vr - vl + 1);

            // Nothing is drawn in this pane unless some part of the chart's ranges falls inside
            // the cells it shows.
            if (chartIndicator.Intersects(vcr))
            {
                // Series Name
                SheetCellRange seriesRange = chartIndicator.SeriesName;
                // The style comes from the active skin's trn, or from dragFillPaintState when that
                // is null. The same object is reused for every range, so Color and p_a are
                // overwritten before each PaintChartRange call.
                ChartPaintStyle indicator = spreadControl.ActiveSkin.trn ?? dragFillPaintState;
                // p_a is true when the legend is hovered. In that case the series-name range is
                // skipped here and drawn once, on top, by the hovering pass below.
                indicator.p_a = (hoveringType == ChartDataIndicatorHoveringType.Legend);
                if (!indicator.p_a)
                {
                    indicator.Color = highlightColor;
                    PaintChartRange(g, viewRowIndex, viewColumnIndex, indicator, seriesRange);
                }

                // Category
                SheetCellRange categoryRange = chartIndicator.Category;
                // Same scheme for the category range, which is tied to the Title hovering type and
                // uses the secondary highlight colour.
                indicator.p_a = (hoveringType == ChartDataIndicatorHoveringType.Title);
                if (!indicator.p_a)
                {
                    indicator.Color = secondaryHighlightColor;
                    PaintChartRange(g, viewRowIndex, viewColumnIndex, indicator, categoryRange);
                }

                // Data
                SheetCellRange[] dataRanges = chartIndicator.Data;
                // Data may be null, in which case no data ranges are drawn.
                if (dataRanges != null)
                {
                    int dataRangeIndex = -1;
                    // The loop stops at the first null entry. Because of that break,
                    // dataRangeIndex always equals i when it is compared with
                    // HoveredChartDataIndex.
                    for (int i = 0, count = dataRanges.GetLength(0); i < count; ++i)
                    {
                        SheetCellRange dataRange = dataRanges[i];
                        if (dataRange == null)
                            break;
                        ++dataRangeIndex;
                        indicator.p_a = (hoveringType == ChartDataIndicatorHoveringType.Data && dataRangeIndex == HoveredChartDataIndex);
                        if (indicator.p_a == false)
                        {
                            // Colours cycle through ChartShape.af by position; with six entries,
                            // the seventh range (i = 6) gets af[0].
                            indicator.Color = ChartShape.af[i % ChartShape.af.Length];
                            PaintChartRange(g, viewRowIndex, viewColumnIndex, indicator, dataRange);
                        }
                    }
                }

                // Hovering
                if (hoveringType != ChartDataIndicatorHoveringType.Nothing)
                {
                    // The hovered range gets the same colour it would have had in the normal pass,
                    // so hovering changes only p_a and the drawing order, not the colour.
                    indicator.Color = (hoveringType == ChartDataIndicatorHoveringType.Legend) ? highlightColor :
                        (hoveringType == ChartDataIndicatorHoveringType.Title) ? secondaryHighlightColor :
                        ChartShape.af[HoveredChartDataIndex % ChartShape.af.Length];
                    indicator.p_a = true;
                    // Any hovering type other than Data or Legend paints the category range. The
                    // Data case indexes dataRanges with HoveredChartDataIndex directly.
                    PaintChartRange(g, viewRowIndex, viewColumnIndex, indicator, 
                        (hoveringType == ChartDataIndicatorHoveringType.Data) ? dataRanges[HoveredChartDataIndex] :
                        (hoveringType == ChartDataIndicatorHoveringType.Legend) ? seriesRange :
                        categoryRange);
                }
            }

            // When the flag is set and this is a leading frozen pane (-1) or the first scrollable
            // pane (0), the indicators are also painted into the adjacent pane, but only if the
            // scrollable viewport sits right against the frozen block. The recursive calls pass
            // false so they do not recurse again.
            if (notExistNoLineCell)
            {
                // Counts how many directions (column, row) were painted into, so that the diagonal
                // pane can be painted when both were.
                int editingType = 0;
                if (viewColumnIndex < 1)
                {
                    int trailingCount = (viewColumnIndex == -1) ? sheetView.FrozenColumnCount : sheetView.FrozenTrailingColumnCount;
                    if (trailingCount > 0)
                    {
                        // For example, with FrozenColumnCount 2, pane -1 matches when viewport 0
                        // starts at column 2. Pane 0 matches when its last column is the one just
                        // before the trailing frozen columns.
                        if (viewColumnIndex == -1 && GetViewportLeftColumn(0) == trailingCount ||
                            (viewColumnIndex == 0 && GetViewportRightColumn(0) == sheetView.ColumnCount - trailingCount - 1))
                        {
                            ++editingType;
                            PaintChartIndicators(g, viewRowIndex, viewColumnIndex + 1, false);
                        }
                    }
                }

                if (viewRowIndex < 1)
                {
                    // Same test for rows, using the leading or trailing frozen row count depending
                    // on whether this is pane -1 or 0.
                    int trailingCount = (viewRowIndex == -1) ? sheetView.FrozenRowCount : sheetView.FrozenTrailingRowCount;
                    if (trailingCount > 0)
                    {
                        if (viewRowIndex == -1 && GetViewportTopRow(0) == trailingCount ||
                            (viewRowIndex == 0 && GetViewportBottomRow(0) == sheetView.RowCount - trailingCount - 1))
                        {
                            ++editingType;
                            PaintChartIndicators(g, viewRowIndex + 1, viewColumnIndex, false);
                        }
                    }
                }

                // Both the column neighbour and the row neighbour were painted, so the pane
                // diagonal to this one is painted too.
                if (editingType == 2) //left-top unfrozen area
                    PaintChartIndicators(g, viewRowIndex + 1, viewColumnIndex + 1, false);
            }
        }

        /// <summary>
        /// Draws one chart range in the given pane. Null ranges and ranges that belong to another
        /// sheet are ignored, and an empty rectangle from GetRangeRectangle means nothing is
        /// painted.
        /// </summary>
        private void PaintChartRange(Graphics g, int viewRowIndex, int viewColumnIndex, ChartPaintStyle indicator, SheetCellRange range)
        {
            if (range == null || range.SheetView != this.GetSheetView())
                return;

            Rectangle rect = GetRangeRectangle(viewRowIndex, viewColumnIndex, range);
            if (rect.IsEmpty == false)
            {
                bool IsLeftVisible, IsRightVisible, IsTopVisible, IsBottomVisible;
                // ComputeBorderEdges returns the edges in the order left, right, top, bottom,
                // while Paint takes them in the order left, top, right, bottom, so the arguments
                // are reordered on purpose.
                ComputeBorderEdges(indicator, viewRowIndex, viewColumnIndex, range, out IsLeftVisible, out IsRightVisible, out IsTopVisible, out IsBottomVisible);
                indicator.Paint(g, rect.Left, rect.Top, rect.Width, rect.Height,
                    IsLeftVisible, IsTopVisible, IsRightVisible, IsBottomVisible);
            }
        }

        #endregion

        #region Paint Column Footer

        /// <summary>
        /// Gets whether to show the column footers.
        /// </summary>
        private bool ColumnFooterVisible
        {
            get
            {
                var sheetView = GetSheetView();
                // False when there is no sheet view.
                return sheetView != null && sheetView.ColumnFooterVisible;
            }
        }
        #endregion

        #region Paint Group Bar

        private GroupBarInfo GroupBarInfo
        {
            get
            {
                var sheetView = GetSheetView();
                // Null when there is no sheet view. Callers check for null before using it.
                return sheetView != null ? sheetView.GroupBarInfo : null;
            }
        }

        /// <summary>
        /// Gets and sets the text to be displayed in the group bar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string GroupBarText
        {
            get
            {
                // Priority: explicit group-bar text (when ShouldSerializeText is true), then
                // ActiveFormula, then one of two resource strings chosen by AllowColumnMove.
                if (GroupBarInfo != null && GroupBarInfo.ShouldSerializeText())
                    return GroupBarInfo.Text;
                if (ActiveFormula != null)
                    return ActiveFormula;
                if (!spreadControl.AllowColumnMove)
                    return ResourceHolder.Resources.GetString("GroupBarText2");
                return ResourceHolder.Resources.GetString("GroupBarText");
            }
            set
            {
                // The setter only stores into ActiveFormula, so a value set here is hidden
                // whenever GroupBarInfo has serializable text of its own.
                ActiveFormula = value;
            }
        }

        internal bool ShouldSerializeGroupBarText()
        {
            // True only when ActiveFormula is set and differs from both default resource strings,
            // so the defaults themselves are never persisted.
            return ActiveFormula != null &&
                !ActiveFormula.Equals(ResourceHolder.Resources.GetString("GroupBarText2")) && !ActiveFormula.Equals(ResourceHolder.Resources.GetString("GroupBarText"));
        }

        internal string GroupBarTextInternal
        {
            get
            {
                // Returns ActiveFormula unchanged, which is null when nothing was set, unlike
                // GroupBarText, which falls back to defaults.
                return ActiveFormula;
            }
        }


        private GroupInfoCollection GroupInfos
        {
            get
            {
                var sheetView = GetSheetView();
                return sheetView != null ? sheetView.GroupInfos : null;
            }
        }
        private bool GroupBarVisible
        {
            get
            {
                // Any non-null Parent hides the group bar. Otherwise the bar shows only when the
                // current sheet is not pendingSheet and the sheet has GroupBarVisible set.
                if (Parent != null)
                    return false;
                var sheetView = GetSheetView();
                return (sheetView != pendingSheet && sheetView.GroupBarVisible);
            }
        }
        private int GroupBarHeight
        {
            get
            {
                var sheetView = GetSheetView();
                if (sheetView != null)
                {
                    // The height grows with the number of sort levels so that the staircase of
                    // buttons fits. For example, with 3 sort levels and a scaled indent of 10 at
                    // scale 1, it is 10 * 2 + 40 = 60. A configured height of 50 would therefore
                    // be raised to 60.
                    int maxExpandedHeight = 0;
                    if (sheetView.Models.Data is IGroupSupport)
                    {
                        IGroupSupport groupModel = (IGroupSupport)sheetView.Models.Data;

                        if (groupModel.SortInfo != null && groupModel.SortInfo.Length > 0)
                        {
                            // GroupVerticalIndent is already scaled, so only the 40-pixel base is
                            // multiplied by ControlScaleDimension here.
                            maxExpandedHeight = GroupVerticalIndent * (groupModel.SortInfo.Length - 1) + (int)(40f * ControlScaleDimension);
                        }
                    }
                    return Math.Max(maxExpandedHeight, (int)(sheetView.GroupBarHeight * ControlScaleDimension));
                }
                return 0;
            }
        }
        private int GroupMaximumLevel
        {
            get
            {
                var sheetView = GetSheetView();
                // Zero when there is no sheet view.
                return sheetView != null ? sheetView.GroupMaximumLevel : 0;
            }
        }
        private int GroupVerticalIndent
        {
            get
            {
                var sheetView = GetSheetView();
                // The cast truncates after scaling; for example, an indent of 7 at scale 1.5 gives
                // 10.
                return sheetView != null ? (int)(sheetView.GroupVerticalIndent * ControlScaleDimension) : 0;
            }
        }

        private Color GroupBarBackColor
        {
            get
            {
                var sheetView = GetSheetView();
                // Color.Empty when there is no sheet view.
                return sheetView != null ? sheetView.GroupBarBackColor : Color.Empty;
            }
        }


        /// <summary>
        /// Chooses the GroupInfo for a group by its nesting depth. A group with no parent is level
        /// 0. Deeper levels past the end of the collection reuse the last entry; for example, with
        /// 2 entries, a group at depth 3 gets groupInfos[1].
        /// </summary>
        internal GroupInfo GetGroupInfo(FarPoint.Win.Spread.Model.Group group, SheetView sheetView)
        {
            GroupInfoCollection groupInfos = sheetView.GroupInfos;
            // With no GroupInfos configured, every level shares defaultGroupInfo.
            if (groupInfos == null || groupInfos.Count == 0)
            {
                return defaultGroupInfo;
            }

            int level = 0;
            Group temp = group;
            // Counts parents up to the root to get the depth.
            while (temp.Parent != null)
            {
                temp = temp.Parent;
                ++level;
            }

            if (level < groupInfos.Count)
            {
                return groupInfos[level];
            }
            else
            {
                return groupInfos[groupInfos.Count - 1];
            }
        }

        /// <summary>
        /// Paints a single column in the group bar.
        /// </summary>
        /// <param name="pdfGraphics">PDF graphics for paiting the 'PDF mode'; otherwise pass null.</param>
        /// <param name="g">Graphics for painting the non-PDF mode.</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="clipWidth">Width</param>
        /// <param name="clipHeight">Height</param>
        /// <param name="appearance">Appearance</param>
        /// <param name="group">Group</param>
        /// <param name="ctrl">Owner</param>
        /// <param name="scaleFactor">Scaling factor</param>
        /// <param name="sheetView">Sheet view object</param>
        /// <param name="visualStylesChanged">Whether the visual style is changed.</param>
        /// <param name="isPrint">Whether it is in printing.</param>
        internal void PaintGroupBarItem(PdfGraphics pdfGraphics, Graphics g, int x, int y, int clipWidth, int clipHeight,
            Appearance appearance, FarPoint.Win.Spread.Model.Group group, object ctrl,
            float scaleFactor, SheetView sheetView, bool visualStylesChanged, bool isPrint)
        {
            // Nothing is painted into an empty or negative clip.
            if (clipWidth <= 0 || clipHeight <= 0)
                return;

            // The caller's font is kept so that it can be put back if GetAppearance leaves Font
            // null.
            Font fontSave = appearance.Font;

            GroupInfo groupInfo = GetGroupInfo(group, sheetView);
            groupInfo.GetAppearance(appearance);

            if (appearance.Font == null)
            {
                appearance.Font = fontSave;
            }

            // When visual styles changed, content is vertically centred on a transparent
            // background. The picture goes to the left of the text unless the text is
            // right-aligned, in which case it goes to the right.
            if (visualStylesChanged)
            {
                appearance.VerticalAlignment = CellVerticalAlignment.Center;
                appearance.BackColor = Color.Transparent;
                

                // Set the renderer depending on whether there is an arrow or not.
                if (appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                {
                    columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                }
                else
                {
                    columnHeaderRenderer.TextAlign = ButtonTextAlign.TextLeftPictRight;
                }

                // General is turned into Left only after the renderer's layout is chosen, so
                // General is treated as non-right above.
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                }
            }

            // Get valid image for painting 'up', 'down'.
            int state = 0;
            // State 2 is used for expanded groups and 0 for collapsed ones. The value is passed
            // as-is to the image lookups below.
            if (group.Expanded)
            {
                state = 2;
            }
            else
            {
                state = 0;
            }

            // PDF output uses the cached image. Screen output uses an image scaled to the
            // control's ScaleFactor, or to 1.0 when printing. If no image is found, the bitmap
            // cache is rebuilt from a blank StyleInfo and GetImage is used instead.
            Image image = (pdfGraphics != null) ? GetCachedImage(state) : GetScaledImage(state, (isPrint == true) ? 1.0f : spreadControl.ScaleFactor);
            if (image == null)
            {
                StyleInfo info = new StyleInfo();
                UpdateBitmapCache(info);
                image = GetImage(state);
            }
            columnHeaderRenderer.Picture = image;

            //paint indent background   
            int indentOffset = 0;
            // Adds up the Indent of every ancestor, not of the group itself. For example, a parent
            // with indent 12 under a grandparent with indent 8 gives 20, so the content starts at
            // x + 20.
            Group tempGroup = group.Parent;
            while (tempGroup != null)
            {
                GroupInfo tempGroupInfo = GetGroupInfo(tempGroup, this.GetSheetView());
                indentOffset += tempGroupInfo.Indent;
                tempGroup = tempGroup.Parent;
            }

            // The second walk goes from the nearest parent outward, drawing each ancestor's band
            // just before the running total. In the example above, the parent's band covers x+8 to
            // x+20 and the grandparent's covers x to x+8.
            int indentTemp = indentOffset;
            tempGroup = group.Parent;
            while (tempGroup != null)
            {
                GroupInfo tempGroupInfo = GetGroupInfo(tempGroup, this.GetSheetView());
                // Indent colours are converted to grayscale when the appearance is grayscale.
                Brush tempBrush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(tempGroupInfo.IndentColor) : tempGroupInfo.IndentColor);

                if (IsLeftToRight())
                {
                    if (pdfGraphics != null)
                        pdfGraphics.FillRectangle(tempBrush, x + indentTemp - tempGroupInfo.Indent, y, tempGroupInfo.Indent, clipHeight);
                    else
                    {
                        Rectangle rect = new Rectangle(x + indentTemp - tempGroupInfo.Indent, y, tempGroupInfo.Indent, clipHeight);
                        // The screen path clips the band to the graphics clip bounds before
                        // filling it, and skips it when nothing is left.
                        if (g.Clip != null)
                            rect.Intersect(Rectangle.Round(g.ClipBounds));
                        if (!rect.IsEmpty)
                            g.FillRectangle(tempBrush, rect);
                    }
                }
                else
                {
                    // Right-to-left mirrors the bands from the right edge. In the example, the
                    // parent covers x+clipWidth-20 to x+clipWidth-8 and the grandparent covers the
                    // last 8 pixels.
                    if (pdfGraphics != null)
                        pdfGraphics.FillRectangle(tempBrush, x + clipWidth - indentTemp, y, tempGroupInfo.Indent, clipHeight);
                    else
                        g.FillRectangle(tempBrush, x + clipWidth - indentTemp, y, tempGroupInfo.Indent, clipHeight);
                }

                // A new brush is created and disposed for each ancestor.
                tempBrush.Dispose();
                indentTemp -= tempGroupInfo.Indent;
                tempGroup = tempGroup.Parent;
            }

            //paint content
            VisualStyles tempAppearanceVisualStyle = appearance.VisualStyles;
            // Visual styles are turned off only for the PaintCell call and restored right after
            // it.
            appearance.VisualStyles = VisualStyles.Off;

            // Extra DPI scaling is applied only on screen when ScaleDimensionX differs from
            // ZoomFactor. ApplyDpiScaling and ResetFonts must stay paired around the paint.
            bool speedUpScaling = !isPrint && ScaleDimensionX != ZoomFactor;

            appearance.ScaleDimensionX = (isPrint == true) ? 1.0f : spreadControl.ScaleFactor;
            if (speedUpScaling) appearance.ApplyDpiScaling();
            // Left-to-right content starts after the indent bands. Right-to-left content starts at
            // x and stops indentOffset pixels before the right edge, where the mirrored bands are.
            if (IsLeftToRight())
            {
                if (pdfGraphics != null)
                    columnHeaderRenderer.PaintCell(pdfGraphics, new RectangleF(x + indentOffset, y, clipWidth - indentOffset, clipHeight), appearance, ctrl, false, false, scaleFactor);
                else
                    columnHeaderRenderer.PaintCell(g, new Rectangle(x + indentOffset, y, clipWidth - indentOffset, clipHeight), appearance, ctrl, false, false, scaleFactor);
            }
            else
            {
                if (pdfGraphics != null)
                    columnHeaderRenderer.PaintCell(pdfGraphics, new RectangleF(x, y, clipWidth - indentOffset, clipHeight), appearance, ctrl, false, false, scaleFactor);
                else
                    columnHeaderRenderer.PaintCell(g, new Rectangle(x, y, clipWidth - indentOffset, clipHeight), appearance, ctrl, false, false, scaleFactor);
            }
            if (speedUpScaling) appearance.ResetFonts();
            appearance.VisualStyles = tempAppearanceVisualStyle;

            //paint border
            IBorder border = groupInfo.Border;
            // Without a border the method ends here, before any grayscale border handling.
            if (border == null)
                return;
            bool curcomp = false;
            // GetBorderGrayscale is called with true before painting, and the value it returns is
            // passed back to it after painting.
            if (appearance.IsGrayscale)
                curcomp = GetBorderGrayscale(border, appearance.IsGrayscale);

            if (IsLeftToRight())
            {
                // The PDF path paints only IBorder3 borders, passing false for left-to-right and
                // true for right-to-left. The screen path paints the border only when visual
                // styles did not change.
                if (pdfGraphics != null && border is IBorder3 && pdfGraphics != null)
                    ((IBorder3)border).Paint(pdfGraphics, x + indentOffset, y, clipWidth - indentOffset, clipHeight, false);
                if (pdfGraphics == null && !visualStylesChanged)
                    border.Paint(g, x + indentOffset, y, clipWidth - indentOffset, clipHeight);
            }
            else
            {
                if (pdfGraphics != null && border is IBorder3 && pdfGraphics != null)
                    ((IBorder3)border).Paint(pdfGraphics, x, y, clipWidth - indentOffset, clipHeight, true);
                if (pdfGraphics == null && !visualStylesChanged)
                    border.Paint(g, x, y, clipWidth - indentOffset, clipHeight);
                    
            }

            if (appearance.IsGrayscale)
                GetBorderGrayscale(border, curcomp);
        }
        /// <summary>
        /// These group-bar layout constants are in unscaled pixels and multiplied by
        /// ControlScaleDimension, with truncation; for example, 5, 10 and 30 become 7, 15 and 45 at
        /// scale 1.5. PaintGroupBar, HitTestGroupBar and HandleGroupBarMouseDown all use them, so
        /// changing one moves both the drawn buttons and their hit areas.
        /// </summary>
        private int GroupBarStartColumnOffsetX
        {
            get { return (int)(5f * ControlScaleDimension); }
        }
        private int GroupBarStartColumnOffsetY
        {
            get { return (int)(10f * ControlScaleDimension); }
        }
        private int GroupbarColumnAddingWidth
        {
            get { return (int)(30f * ControlScaleDimension); }
        }
        private int GroupbarColumnAddingHeight
        {
            get { return (int)(6f * ControlScaleDimension); }
        }
        private int GroupbarColumnStartConnectLineOffsetY
        {
            get { return (int)(8f * ControlScaleDimension); }
        }
        private int GroupbarColumnConnectLineWidth
        {
            get { return (int)(5f * ControlScaleDimension); }
        }
        private int GroupbarColumnConnectLineHeight
        {
            get { return (int)(2f * ControlScaleDimension); }
        }

        /// <summary>
        /// Paints the group bar.
        /// </summary>
        private void PaintGroupBar(Graphics g)
        {
            // Paints the background and then either the chain of group buttons or, when the data
            // model has no group support, the group-bar text. The bar's origin comes from
            // SelectionEnd and SelectionStart of this layout, and it spans the owner's full client
            // width.
            GridLayout viewInfo = GetRowHeaderPane(true);

            Rectangle groupbarRect = new Rectangle(viewInfo.SelectionEnd, viewInfo.SelectionStart, Owner.ClientSize.Width, GroupBarVisible ? GroupBarHeight : 0);
            // Skips all painting when the bar rectangle does not overlap the area being repainted.
            if (!groupbarRect.IntersectsWith(new Rectangle((int)g.ClipBounds.X, (int)g.ClipBounds.Y, (int)g.ClipBounds.Width, (int)g.ClipBounds.Height)))
            {
                return;
            }
            PaintGroupBarBackgroundEventArgs args2 = new PaintGroupBarBackgroundEventArgs(g, groupbarRect);
            // A PaintGroupBarBackground handler can take over the background. Only a false result
            // falls back to filling with GroupBarBackColor.
            bool eventResult = spreadControl.RaisePaintGroupBarBackground(args2);
            if (eventResult == false)
            {
                System.Drawing.Color backColor = GroupBarBackColor;
                System.Drawing.Brush backgroundBrush = new System.Drawing.SolidBrush(backColor);
                g.FillRectangle(backgroundBrush, groupbarRect);
                backgroundBrush.Dispose();
            }

            //paint group column
            SheetView sheetView = GetSheetView();
            IGroupSupport rowGroup = sheetView.Models.Data as IGroupSupport;
            if (rowGroup != null)
            {
                GridLine horizontalGridLine = sheetView.ColumnHeaderHorizontalGridLine;
                GridLine verticalGridLine = sheetView.ColumnHeaderVerticalGridLine;
                // Painting starts at the first top-level group and then follows each group's first
                // child, one button per level.
                Group group = rowGroup.GetGroup(0);

                int x = viewInfo.SelectionEnd + GroupBarStartColumnOffsetX;
                int y = viewInfo.SelectionStart + GroupBarStartColumnOffsetY;
                if (!this.IsLeftToRight())
                {
                    // Right-to-left layout starts at the right edge and moves leftward.
                    x = viewInfo.SelectionEnd + this.Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
                }

                // Labels come from the header row given by AutoTextIndex, or from the last header
                // row when that is -1.
                int row = sheetView.ColumnHeader.AutoTextIndex;
                if (row == -1)
                {
                    row = sheetView.ColumnHeaderDataModel.RowCount - 1;
                }

                while (group != null)
                {
                    int currentViewColumn = sheetView.GetViewColumnFromModelColumn(group.Column);

                    string text = sheetView.GetColumnLabel(row, currentViewColumn);
                    StyleInfo model = new StyleInfo();

                    // The button style is the header cell at row 0 of the grouped column. When the
                    // header has no rows or the sheet has no columns, the -1 indexes fall back to
                    // the model's default style.
                    if (sheetView.ColumnHeader.RowCount > 0 && sheetView.ColumnCount > 0)
                    {
                        sheetView.ColumnHeaderStyleModel.GetCompositeInfo(0, currentViewColumn, 0, model);
                    }
                    else
                    {
                        sheetView.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, model);
                    }

                    IRenderer renderer = model.Renderer;
                    if (renderer == null)
                    {
                        renderer = new ColumnHeaderRenderer();
                    }

                    IBorder border = model.Border;
                    Appearance appearance = new Appearance();
                    model.GetAppearance(appearance);
                    if (appearance.Font == null)
                    {
                        appearance.Font = spreadControl.Font;
                    }
                    if (appearance.ForeColor.IsEmpty)
                    {
                        appearance.ForeColor = Owner.ActiveSkin.GetHeaderForeColor();
                    }
                    // An empty label is replaced by a space so that the button still has a
                    // measurable width.
                    if (text == null || text == string.Empty)
                    {
                        text = " ";//give width a default minimum value
                    }
                    SizeF textSize = g.MeasureString(text, appearance.Font, 1000, StringFormat.GenericTypographic);
                    // For example, text measuring 60 by 14 at scale 1 gives a 90 by 20 button. The
                    // width is stored on the group.
                    int columnWidth = (int)textSize.Width + GroupbarColumnAddingWidth;
                    int columnHeight = (int)textSize.Height + GroupbarColumnAddingHeight;
                    group.Width = columnWidth;

                    if (!this.IsLeftToRight())
                    {
                        // In right-to-left layout, x is moved left by the width first, so the
                        // button ends where the previous position was.
                        x -= columnWidth;
                        appearance.HorizontalAlignment = CellHorizontalAlignment.Right;
                    }
                    else
                    {
                        appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                    }

                    if (group.Ascending)
                    {
                        appearance.SortState = SortState.Ascending;
                    }
                    else
                    {
                        appearance.SortState = SortState.Descending;
                    }

                    appearance.ScaleDimensionX = spreadControl.ScaleFactor;

                    if (renderer != null)
                    {
                        StyleBridge.PaintCellWithSettings(renderer, sheetView, PaintingLocation.ColumnHeader, 0, currentViewColumn, g, new Rectangle(x, y, columnWidth, columnHeight),
                            appearance, text, false, false, 1, null);
                    }

                    //draw the group bar column button
                    DrawGridLine(g, x, y, columnWidth, columnHeight, horizontalGridLine, verticalGridLine, appearance.BackColor, false);

                    // paint the button border             
                    if (border != null)
                    {
                        border.Paint(g, x, y, columnWidth, columnHeight);
                    }


                    // The last level has no child rows, so painting ends here, skipping the
                    // connector and the drop markers.
                    if (group.Rows == null || group.Rows.Count == 0)
                    {
                        return;
                    }

                    // The next level is the first child. If that child is not a Group, group
                    // becomes null, no connector is drawn and the loop ends after this iteration.
                    group = group.Rows[0] as Group;
                    if (group != null)
                    {
                        if (this.IsLeftToRight())
                        {
                            // Three black bars link this button to the next one: a horizontal stub
                            // from the button's right edge, a second stub one indent lower, and a
                            // vertical bar joining them. At scale 1 they are 5 pixels long, 2
                            // thick, and the vertical one is GroupVerticalIndent tall.
                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x + columnWidth,
                                y + GroupbarColumnStartConnectLineOffsetY,
                                GroupbarColumnConnectLineWidth,
                                GroupbarColumnConnectLineHeight);

                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x + columnWidth + GroupbarColumnConnectLineWidth,
                                y + GroupbarColumnStartConnectLineOffsetY + GroupVerticalIndent,
                                GroupbarColumnConnectLineWidth,
                                GroupbarColumnConnectLineHeight);

                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x + columnWidth + GroupbarColumnConnectLineWidth,
                                y + GroupbarColumnStartConnectLineOffsetY,
                                GroupbarColumnConnectLineHeight,
                                GroupVerticalIndent);
                        }
                        else
                        {
                            // The mirrored connector sits to the left of the button, reaching back
                            // toward the next button, which is placed further left.
                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x - GroupbarColumnConnectLineWidth * 2,
                                y + GroupbarColumnStartConnectLineOffsetY + GroupVerticalIndent,
                                GroupbarColumnConnectLineWidth,
                                GroupbarColumnConnectLineHeight);

                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x - GroupbarColumnConnectLineWidth,
                                y + GroupbarColumnStartConnectLineOffsetY,
                                GroupbarColumnConnectLineWidth,
                                GroupbarColumnConnectLineHeight);

                            g.FillRectangle(System.Drawing.Brushes.Black,
                                x - GroupbarColumnConnectLineWidth,
                                y + GroupbarColumnStartConnectLineOffsetY + GroupbarColumnConnectLineHeight,
                                GroupbarColumnConnectLineHeight,
                                GroupVerticalIndent);
                        }
                    }

                    // Drop markers are drawn unless a column is being dragged while only one sort
                    // level exists.
                    if (!columnDragging || rowGroup.SortInfo.Length > 1)
                    {
                        //draw sorting flag

                        int space = (int)(5f * ControlScaleDimension);
                        // Red triangles mark the insert position at the button's left edge in
                        // left-to-right layout. A dragModelColumn of -2 with no further group
                        // means past the last level, which is drawn at the outer edge. The sides
                        // swap for right-to-left. Each pair is a downward triangle at the top and
                        // an upward one at the bottom, about 5 scaled pixels across.
                        if ((currentViewColumn == dragModelColumn && this.IsLeftToRight()) ||
                            (dragModelColumn == -2 && group == null && !this.IsLeftToRight())) //-2 : the last-level highlight area
                        {
                            g.FillPolygon(Brushes.Red, new Point[]{
                                        new Point(x-space+1,y),
                                        new Point(x+space,y),
                                        new Point(x,y+space)},
                                        System.Drawing.Drawing2D.FillMode.Winding);

                            g.FillPolygon(Brushes.Red, new Point[]{
                                        new Point(x-space+1,y+columnHeight),
                                        new Point(x+space,y+columnHeight),
                                        new Point(x,y+columnHeight-space)},
                                        System.Drawing.Drawing2D.FillMode.Winding);
                        }
                        else if ((dragModelColumn == -2 && group == null && this.IsLeftToRight()) ||
                            (currentViewColumn == dragModelColumn && !this.IsLeftToRight()))
                        {
                            g.FillPolygon(Brushes.Red, new Point[]{
                                        new Point(x + columnWidth-space+1,y),
                                        new Point(x + columnWidth+space,y),
                                        new Point(x + columnWidth,y+space)},
                                        System.Drawing.Drawing2D.FillMode.Winding);

                            g.FillPolygon(Brushes.Red, new Point[]{
                                        new Point(x + columnWidth-space+1,y+columnHeight),
                                        new Point(x + columnWidth+space,y+columnHeight),
                                        new Point(x + columnWidth,y+columnHeight-space)},
                                        System.Drawing.Drawing2D.FillMode.Winding);
                        }
                    }

                    // Advances to the next level. Left-to-right steps past the button and two
                    // connector widths (40 at scale 1 for a 30-wide button). Right-to-left steps
                    // only the connector gap, because the next width is subtracted at the top of
                    // the loop. Each level drops by one vertical indent.
                    if (this.IsLeftToRight())
                    {
                        x += columnWidth + 2 * GroupbarColumnConnectLineWidth;
                    }
                    else
                    {
                        x -= 2 * GroupbarColumnConnectLineWidth;
                    }
                    y += GroupVerticalIndent;
                }
            }
            else // If no objects bounded.
            {
                // Without group support, the group-bar text is drawn instead of buttons.
                string text = GroupBarText;
                if (text != null && text.Length > 0)
                {
                    Font font = spreadControl.Font;
                    // The default is the shared Brushes.Gray, which must not be disposed. paintOK
                    // records that a new brush was created and must be disposed.
                    System.Drawing.Brush foreBrush = System.Drawing.Brushes.Gray;
                    bool paintOK = false;
                    if (GroupBarInfo != null)
                    {
                        foreBrush = new System.Drawing.SolidBrush(GroupBarInfo.ForeColor);
                        paintOK = true;
                        if (GroupBarInfo.Font != null)
                            font = GroupBarInfo.Font;
                    }

                    if (this.IsLeftToRight())
                    {
                        // Left-to-right text is inset by the scaled Y offset on the left and top.
                        // Right-to-left text keeps the left edge, has the same reduced width, and
                        // is laid out right to left.
                        Rectangle textRect = new Rectangle(viewInfo.SelectionEnd + GroupBarStartColumnOffsetY, viewInfo.SelectionStart + GroupBarStartColumnOffsetY, groupbarRect.Width - GroupBarStartColumnOffsetY, groupbarRect.Height - GroupBarStartColumnOffsetY);
                        g.DrawString(text, font, foreBrush, textRect);
                    }
                    else
                    {
                        Rectangle textRect = new Rectangle(viewInfo.SelectionEnd, viewInfo.SelectionStart + GroupBarStartColumnOffsetY, groupbarRect.Width - GroupBarStartColumnOffsetY, groupbarRect.Height - GroupBarStartColumnOffsetY);
                        StringFormat fmt = new StringFormat(StringFormatFlags.DirectionRightToLeft);
                        g.DrawString(text, font, foreBrush, textRect, fmt);
                        fmt.Dispose();
                    }

                    if (paintOK)
                        foreBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Repeats PaintGroupBar's button layout to find which group button contains the mouse
        /// point, and passes that group to m_ags. The style used for measuring is always taken from
        /// header column 0.
        /// </summary>
        private void HitTestGroupBar(MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            IGroupSupport rowGroup = sheetView.Models.Data as IGroupSupport;
            if (rowGroup != null)
            {
                Group group = rowGroup.GetGroup(0);

                StyleInfo model = new StyleInfo();
                if (sheetView.ColumnHeader.RowCount > 0 && sheetView.ColumnCount > 0)
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, 0, model);
                }
                else
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, model);
                }

                Appearance appearance = new Appearance();
                model.GetAppearance(appearance);
                if (appearance.Font == null)
                {
                    appearance.Font = spreadControl.Font;
                }

                GridLayout viewInfo = GetRowHeaderPane(true);

                int x = viewInfo.SelectionEnd + GroupBarStartColumnOffsetX;
                int y = viewInfo.SelectionStart + GroupBarStartColumnOffsetY;

                if (!IsLeftToRight())
                {
                    x = viewInfo.SelectionEnd + Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
                }

                int row = sheetView.ColumnHeader.AutoTextIndex;
                if (row == -1)
                {
                    row = sheetView.ColumnHeaderDataModel.RowCount - 1;
                }

                // A temporary Graphics is used only for measuring text, and it is disposed on both
                // the hit path and the loop-exit path.
                Graphics g = spreadControl.CreateGraphics();
                while (group != null)
                {
                    int currentViewColumn = sheetView.GetViewColumnFromModelColumn(group.Column);

                    string text = sheetView.GetColumnLabel(row, currentViewColumn);
                    if (text == null || text == string.Empty)
                    {
                        text = " ";//give width a default minimum value
                    }
                    SizeF textSize = g.MeasureString(text, appearance.Font, 1000, StringFormat.GenericTypographic);
                    int columnWidth = (int)textSize.Width + GroupbarColumnAddingWidth;
                    int columnHeight = (int)textSize.Height + GroupbarColumnAddingHeight;

                    // In right-to-left layout, the button's x is found the same way as when
                    // painting: shift left by the width first.
                    if (!IsLeftToRight())
                    {
                        x -= columnWidth;
                    }

                    //click position is in the group column.
                    if (x < e.X && e.X < x + columnWidth && y < e.Y && e.Y < y + columnHeight)
                    {
                        m_ags(group);
                        g.Dispose();
                        return;
                    }

                    // The last level was passed without a hit.
                    if (group.Rows == null || group.Rows.Count == 0)
                    {
                        break;
                    }

                    group = group.Rows[0] as Group;
                    if (this.IsLeftToRight())
                    {
                        x += columnWidth + 2 * GroupbarColumnConnectLineWidth;
                    }
                    else
                    {
                        x -= 2 * GroupbarColumnConnectLineWidth;
                    }
                    y += GroupVerticalIndent;
                }
                g.Dispose();
            }
        }

        /// <summary>
        /// Starts a column drag when the left button is pressed on a group-bar button. It uses the
        /// same layout walk as HitTestGroupBar to find the button.
        /// </summary>
        private void HandleGroupBarMouseDown(MouseEventArgs e)
        {
            // Any other mouse button is ignored.
            if (e.Button != MouseButtons.Left)
                return;

            SheetView sheetView = GetSheetView();
            IGroupSupport rowGroup = sheetView.Models.Data as IGroupSupport;
            if (rowGroup != null)
            {
                Group group = rowGroup.GetGroup(0);

                StyleInfo model = new StyleInfo();
                if (sheetView.ColumnHeader.RowCount > 0 && sheetView.ColumnCount > 0)
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(0, 0, 0, model);
                }
                else
                {
                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, model);
                }

                Appearance appearance = new Appearance();
                model.GetAppearance(appearance);
                if (appearance.Font == null)
                {
                    appearance.Font = spreadControl.Font;
                }

                GridLayout viewInfo = GetRowHeaderPane(true);

                int x = viewInfo.SelectionEnd + GroupBarStartColumnOffsetX;
                int y = viewInfo.SelectionStart + GroupBarStartColumnOffsetY;

                if (!IsLeftToRight())
                {
                    x = viewInfo.SelectionEnd + Owner.ClientSize.Width - GroupBarStartColumnOffsetX;
                }

                int row = sheetView.ColumnHeader.AutoTextIndex;
                if (row == -1)
                {
                    row = sheetView.ColumnHeaderDataModel.RowCount - 1;
                }

                Graphics g = spreadControl.CreateGraphics();
                while (group != null)
                {
                    int currentViewColumn = sheetView.GetViewColumnFromModelColumn(group.Column);

                    string text = sheetView.GetColumnLabel(row, currentViewColumn);
                    if (text == null || text == string.Empty)
                    {
                        text = " ";//give width a default minimum value
                    }
                    SizeF textSize = g.MeasureString(text, appearance.Font, 1000, StringFormat.GenericTypographic);
                    int columnWidth = (int)textSize.Width + GroupbarColumnAddingWidth;
                    int columnHeight = (int)textSize.Height + GroupbarColumnAddingHeight;

                    if (!IsLeftToRight())
                    {
                        x -= columnWidth;
                    }

                    //click position is in the group column.
                    if (x < e.X && e.X < x + columnWidth && y < e.Y && e.Y < y + columnHeight)
                    {
                        // Dragging needs column drag focus and a non-read-only operation mode. If
                        // a modeless form is showing, that form is activated instead of starting a
                        // drag.
                        if (HasColumnDragFocus && sheetView.EffectiveOperationMode != OperationMode.ReadOnly)
                        {
                            if (!IsModelessFormShowing)
                            {
                                // If either the cell editor or the filter bar cannot stop editing,
                                // no drag starts.
                                if (!StopCellEditing()) return;
                                if (!StopFilterBarEditing()) return;

                                // The drag remembers the model column and its view column.
                                // MouseDownViewport is -1 for a leading frozen column, the pane
                                // count for a trailing frozen one, and 0 otherwise; for example,
                                // with FrozenColumnCount 2, view column 1 gives -1.
                                columnDragging = true;
                                dragModelColumn = group.Column;
                                RowSplitIndex = sheetView.GetViewColumnFromModelColumn(group.Column);
                                
                                if (RowSplitIndex < sheetView.FrozenColumnCount)
                                    MouseDownViewport = -1;
                                else if (RowSplitIndex >= sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount)
                                    MouseDownViewport = GetColumnPaneCount();
                                else
                                    MouseDownViewport = 0;

                                MouseDownX = e.X;
                                MouseDownY = e.Y;
                                // This is the press offset inside the button; for example, a press
                                // at 130 on a button at x = 100 gives 30.
                                MouseDownOffsetX = e.X - x;
                            }
                            else
                            {
                                Form form = FindModelessForm(null);
                                if (form != null)
                                    form.Activate();
                            }
                        }
                        g.Dispose();
                        return;
                    }

                    // The last level was passed without a hit, so no drag starts.
                    if (group.Rows == null || group.Rows.Count == 0)
                    {
                        break;
                    }                                        

                    group = group.Rows[0] as Group;
                    if (this.IsLeftToRight())
                    {
                        x += columnWidth + 2 * GroupbarColumnConnectLineWidth;
                    }
                    else
                    {
                        x -= 2 * GroupbarColumnConnectLineWidth;
                    }
                    y += GroupVerticalIndent;
                }
                g.Dispose();
            }
        }
        #endregion
    }
}
