/*
 * Paints one sheet cell onto either a GDI+ Graphics or a PDF graphics context, and renders a band
 * of rows into an off-screen bitmap. PrintCell first resolves the cell's style, using the
 * conditional-format result when the sheet's style model is a WorksheetStyleModel. It builds an
 * Appearance from that style and the sheet defaults, then paints in order: the group bar or indent
 * bars, the function visualizer or cell-type content, the sparkline, the grid lines and the
 * border. When pdfContext is non-null, visualizers and sparklines are first rasterized into
 * bitmaps and then placed in the PDF; otherwise everything goes to g. RenderCellToImage drives
 * PaintRowCells into a 32-bit DIB section and returns it as an Image. The remaining helpers supply
 * group-footer styles and decide whether a span is dropped on group rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread
{

	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
        /// <summary>
        /// Paints cell (row, vcol) into the rectangle x, y, w, h, which includes its border area; x
        /// and w may be widened locally for centered spans. imageSpanTable lives across calls so
        /// that every cell of one span reuses the span's background image. extraRendererSettings is
        /// recomputed for this cell and handed back to the caller through the ref parameter.
        /// </summary>
        private void PrintCell(Graphics g, SheetView activeSheet, int activeRow, int activeCol, FarPoint.PDF.PdfGraphics pdfContext, ColumnSegmentList activeRowHeader, CellLayout printRenderer, BandRange area, ColumnSegment rv, CellSpanInfo spanCell, int borderLeft, int borderRight, int borderTop, int row, int vcol, int x, int y, int w, int h, Appearance appearance, ref Hashtable imageSpanTable, int groupColumn, ColumnSegmentList activeColumnHeader, int minLeft, int minRight, int minTop, int minBottom, GraphicsState oldG, GridLine vgl, GridLine hgl, bool rightToLeft, Rectangle rectClip, Rectangle r1, bool paintGray, float scaleFactor, Rectangle printArea, ref ExtraRendererSettings extraRendererSettings)
        {
            object val;
            IBorder border;

            // Model indices are used to read the value and the renderer settings, while style and
            // sparkline lookups below keep the view indices row and vcol.
            int modelRow = activeSheet.GetModelRowFromViewRow(row);
            int modelCol = activeSheet.GetModelColumnFromViewColumn(vcol);


            CfExecutedResult cfResult;
            // Only a WorksheetStyleModel yields a conditional-format result; any other model gets
            // an empty result carrying just the plain style format, so visualizers and renderer
            // settings from conditional formats are absent for it.
            if (!(activeSheet.StyleModel is WorksheetStyleModel))
            {
                cfResult = CfExecutedResult.Empty;
                cfResult.Format = activeSheet.GetStyleFormat(row, vcol, false);
            }
            else
            {
                activeSheet.GetRenderStyleForCell(row, vcol, out cfResult);
            }
            // Extended style data is null when the format carries none, which skips the
            // overflow-padding adjustment below.
            StyleExtendData wbs = StyleUtils.GetExtendData(ref cfResult.Format) as StyleExtendData;


            // Renderer settings come from the conditional-format result and the model cell, and
            // are passed back to the caller through the ref parameter.
            extraRendererSettings = CfValueConverter.GetRendererSettings(cfResult, activeSheet, modelRow, modelCol, ref extraRendererSettings);

            val = activeSheet.GetModelValue(modelRow, modelCol);
            // Calculation errors are converted to the Spread error representation so the renderers
            // paint them like any other error value.
            if (val != null && val is CalcError)
            {
                CalcError esStat = (CalcError)val;
                val = ValueConverter.ToFarPointError(esStat);
            }
            // The control-wide default is used unless the sheet sets a VisualStyles value other
            // than Auto.
            VisualStyles vs = defaultVisualStyles;
            if (activeSheet != null && activeSheet.VisualStyles != VisualStyles.Auto)
                vs = activeSheet.VisualStyles;

            // A padding object is created and attached to the format when the style has none, so
            // the code below always has a padding to adjust.
            CellPadding cp = CellPainter.GetCellPadding(ref cfResult.Format);
            if (cp == null)
            {
                cp = new CellPadding();
                CellPainter.SetCellPadding(ref cfResult.Format, cp);
            }

            // In right-to-left layout the left and right paddings are swapped, so a style's
            // leading padding lands on the visual right.
            if (rightToLeft == true) {
                int tmp = cp.Left;
                cp.Left = cp.Right;
                cp.Right = tmp;
            }
            if (wbs != null) {
                if ( wbs.Renderer != null ) {
                    // When the renderer can overflow and the control allows overflow, padding is
                    // zeroed on the side away from the alignment edge. Left or General clears the
                    // trailing side (right in LTR, left in RTL), Center clears both sides, and
                    // Right clears the leading side.
                    if (wbs.Renderer.CanOverflow() && Owner.AllowCellOverflow) {
                        CellHorizontalAlignment alignment = CellPainter.GetHorizontalAlignment(ref cfResult.Format);
                        if (alignment == CellHorizontalAlignment.Left || alignment == CellHorizontalAlignment.General) {
                            if (rightToLeft) {
                                cp.Left = 0;
                            } else {
                                cp.Right = 0;
                            }
                        } else if (alignment == CellHorizontalAlignment.Center) {
                            cp.Left = 0;
                            cp.Right = 0;
                        } else if (alignment == CellHorizontalAlignment.Right) {
                            if (rightToLeft) {
                                cp.Right = 0;
                            } else {
                                cp.Left = 0;
                            }
                        }
                    }
                }
            }

            // Copies the resolved format into appearance; a missing font then falls back to the
            // control's font.
            CellPainter.ApplyAppearance(ref cfResult.Format, Owner.Workbook, ref appearance, false);

            if (appearance.Font == null)
            {
                appearance.Font = this.spreadControl.Font;
            }
            appearance.DrawPrimaryButton = this.ShouldDrawPrimaryButton(row, vcol);
            // The secondary button is drawn only on the PDF path; the edit button is never drawn
            // here.
            if (pdfContext != null)
            {
                appearance.DrawSecondaryButton = this.ShouldDrawSecondaryButton(row, vcol);
            }
            else
            {
                appearance.DrawSecondaryButton = false;
            }
            appearance.DrawEditButton = false;
            appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? vs : appearance.VisualStyles;
            appearance.RightToLeft = rightToLeft;
            appearance.DisplayZero = activeSheet.DisplayZero;
         

            // For a mode 2 span with centered text, the rectangle is widened so that the header
            // segment at the span's depth sits in its middle. Example: x=100, w=300, segment
            // Start=150, Width=50 gives paddingLeft 50 and paddingRight 200, so x becomes -50 and
            // w becomes 450, a rectangle centered at 175.
            if (spanCell != null && spanCell.Mode == 2 && appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                ColumnSegment headerCell = activeRowHeader.GetSegment(spanCell.Depth);
                // The column header list is only a fallback for the first column pane, used when
                // the row header list has no segment at that depth.
                if ((headerCell == null) && (activeCol == 0) && (activeColumnHeader != null))
                {
                    headerCell = activeColumnHeader.GetSegment(spanCell.Depth);
                }
                if (headerCell != null)
                {
                    int paddingLeft = headerCell.Start - x;
                    int paddingRight = (x + w) - headerCell.Start - headerCell.Width;
                    if (paddingLeft > paddingRight)
                    {
                        w = (2 * paddingLeft) + headerCell.Width;
                    }
                    else if (paddingRight > paddingLeft)
                    {
                        x = headerCell.Start - paddingRight;
                        w = (2 * paddingRight) + headerCell.Width;
                    }
                }
            }

            // This is the style border; group footer rows replace it below with the group's footer
            // border or the column style's own border.
            border = CellPainter.GetBorder(ref cfResult.Format, Owner.Workbook, false);

            bool useFooterStyle = false;
            // Both casts yield null when the data model lacks grouping or footer support, and
            // every group branch below then does nothing.
            IGroupSupport gsm = activeSheet.Models.Data as IGroupSupport;
            IGroupFooterSupport gfsm = activeSheet.Models.Data as IGroupFooterSupport;

            StyleInfo style = null;
            // On a footer row, the footer column style is composited over the cell format, and its
            // border wins over the group's footer border only when the style explicitly sets one.
            if ((gfsm != null) && gfsm.IsGroupFooter(row))
            {
                useFooterStyle = true;
                GroupFooter gf = gfsm.GetGroupFooter(row);
                GroupInfo gi = this.GetGroupInfoForGroup(gf.Group, activeSheet);
                border = gi.FooterBorder;

                style = gf.StyleManager.GetColumnStyle(vcol);

                border = gi.FooterBorder;
                if (style != null)
                {
                    var f = activeSheet.Worksheet.WorkbookImpl.ToStyleFormat((BaseStyleInfo)style);
                    GrapeCity.Spreadsheet.Styles.Composite(ref cfResult.Format, ref f);
                    if (style.IsBorderSet())
                    {
                        border = style.Border;
                    }
                }
            }

            // Border insets decide the inner content rectangle. The larger of the minimum inset
            // and the part of the border not already covered by the neighbour (borderLeft,
            // borderTop) is cut off each side.
            int leftWidth = GetBorderLeftInset(border, IsRightToLeftLayout());
            int rightWidth = GetBorderRightInset(border, IsRightToLeftLayout());
            int topWidth = GetBorderTopInset(border);
            int bottomWidth = GetBorderBottomInset(border);
            int modifyX = x + Math.Max(minLeft, leftWidth - borderLeft);
            int modifyY = y + Math.Max(minTop, topWidth - borderTop);

            // Example: w=100, minLeft=1, leftWidth=2, borderLeft=0 cuts 2 on the left; minRight=0,
            // rightWidth=1, borderRight=1 cuts 0 on the right, so clipWidth is 98. Math.Max keeps
            // the size at zero or above for tiny cells.
            int clipWidth = Math.Max(0, w - Math.Max(minLeft, leftWidth - borderLeft) - Math.Max(minRight, rightWidth - borderRight));
            int clipHeight = Math.Max(0, h - Math.Max(minTop, topWidth - borderTop) - Math.Max(minBottom, bottomWidth));
            appearance.SelectionBackColor = activeSheet.SelectionBackColor;
            appearance.SelectionForeColor = activeSheet.SelectionForeColor;

             // Locked-cell colors and font come from the sheet only where the style left them
             // empty.
             if (appearance.LockBackColor == System.Drawing.Color.Empty)
             {
                 appearance.LockBackColor = activeSheet.LockBackColor;
            }
            if (appearance.LockForeColor == System.Drawing.Color.Empty)
            {
                appearance.LockForeColor = activeSheet.LockForeColor;
            }
            if (!paintGray)
            {
                if (!appearance.BackColor.IsEmpty) {
                    // Unless painting in gray, a set back color takes the print opacity as its
                    // alpha, and Transparent is first replaced by the system window color so the
                    // alpha applies to a real color.
                    appearance.BackColor = Color.FromArgb(activeSheet.PrintInfo.Opacity, (appearance.BackColor == Color.Transparent) ? SystemColors.Window : appearance.BackColor);
                }
            }

            appearance.NullFont = activeSheet.NullFont;
            appearance.NullForeColor = activeSheet.NullForeColor;
            appearance.NullBackColor = activeSheet.NullBackColor;
            if (appearance.LockFont == null)
            {
                appearance.LockFont = activeSheet.LockFont;
            }

            appearance.SelectionFont = activeSheet.SelectionFont;
            
            bool bIsGroup = false;
            
            if (gsm != null)
            {
                bIsGroup = gsm.IsGroup(row);
            }

            appearance.RightToLeft = rightToLeft;
            appearance.DisplayZero = activeSheet.DisplayZero;

            // The cell counts as active when both pane indices match the active pane, or when a
            // pane index is 0 and no pane is active (-1).
            var isActiveCell = ((activeRow == this.GetActiveRowPaneIndex()) || ((activeRow == 0) && (this.GetActiveRowPaneIndex() == -1))) && ((activeCol == this.GetActiveColumnPaneIndex()) || ((activeCol == 0) && (this.GetActiveColumnPaneIndex() == -1)));
            var showingSparkline = false;
            Bitmap imageSparkline = null;
            Sparkline spark = null;

            // A negative grid-line width counts as 1, and a wider inset wins. These widths are
            // kept clear of the rasterized visualizer and sparkline images on the PDF path.
            int vgLineWidth = Math.Max(activeSheet.VerticalGridLine.Width < 0 ? 1 : activeSheet.VerticalGridLine.Width, activeSheet.VerticalGridLine.GetLeftInset());
            int hgLineWidth = Math.Max(activeSheet.HorizontalGridLine.Width < 0 ? 1 : activeSheet.HorizontalGridLine.Width, activeSheet.HorizontalGridLine.GetBottomInset());

            if (activeSheet.SparklineContainer != null && !activeSheet.SparklineContainer.IsEmpty ) {
                spark = activeSheet.GetSparkline(row, vcol);
                // For PDF a cell with no room inside its grid lines cannot get the sparkline
                // bitmap, so its content is painted directly and the sparkline is left out.
                if (spark != null && (pdfContext == null || (clipWidth - vgLineWidth > 0 && clipHeight - hgLineWidth > 0))) {
                    showingSparkline = true;
                }
            }

            IFunctionVisualizer functionVisualizer = null;
            // Content is painted only when ShouldDrawCell approves; the sparkline block further
            // down still runs on its own flag, and on the PDF path it then starts from a white
            // image.
            if (ShouldDrawCell(row, vcol, isActiveCell, spanCell, area, rv, clipWidth, clipHeight))
            {
                if (bIsGroup)
                {
                    // In column 0 a group row's bar is one pixel taller.
                    if (vcol == 0)
                    {
                        clipHeight++;
                    }
                    Group group = gsm.GetGroup(row);
                    // The column header renderer is shared, so its text alignment is switched for
                    // the group bar and restored in finally even if painting throws.
                    ButtonTextAlign textAlign = this.columnHeaderRenderer.TextAlign;
                    try
                    {
                        this.columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPictLeft;

                        if (pdfContext != null)
                        {
                            PaintGroupBarCell(pdfContext, g, modifyX, modifyY, clipWidth, clipHeight, appearance, group, val, scaleFactor, activeSheet, false, true);
                        }
                        else
                        {
                            PaintGroupBarCell(null, g, modifyX, modifyY, clipWidth, clipHeight, appearance, group, val, scaleFactor, activeSheet, false, true);
                        }
                    }
                    finally
                    {
                        this.columnHeaderRenderer.TextAlign = textAlign;
                    }

                    
                }
                else
                {
                    if (useFooterStyle == false || vcol != groupColumn)
                    {
                        // In the group column of a non-footer row, indent bars are drawn only when
                        // rows 0 and 1 are both group rows; the for loop stops at the first
                        // non-group row among them.
                        if ((gsm != null) && (vcol == groupColumn))
                        {
                            int ix = 0;
                            int ix2 = 0;
                            for (; gsm.IsGroup(ix2) && (ix2 < 2); ix2++)
                            {
                            }
                            if (ix2 > 1)
                            {
                                ix2 = 0;
                                // Walks the leading run of group rows. Each group whose first
                                // child is itself a Group paints an indent bar and narrows the
                                // content. Example in LTR: Indent 10 with clipWidth 100 fills 10
                                // pixels at modifyX, then modifyX moves 10 right and clipWidth
                                // becomes 90. In RTL the bar is placed at the right edge instead.
                                while ((gsm.IsGroup(ix2) && (ix2 < activeSheet.RowCount)))
                                {
                                    Group g4 = gsm.GetGroup(ix2);
                                    if (g4.Rows[0] is Group)
                                    {
                                        GroupInfo gi = this.GetGroupInfoForGroup(g4, activeSheet);
                                        ix = gi.Indent;
                                        Brush brush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gi.IndentColor) : gi.IndentColor);
                                        if (this.IsLeftToRight())
                                        {
                                            if (pdfContext != null)
                                            {
                                                pdfContext.FillRectangle(brush, modifyX, modifyY, ix, clipHeight + 1);
                                            }
                                            else
                                            {
                                                g.FillRectangle(brush, modifyX, modifyY, ix, clipHeight + 1);
                                            }
                                            modifyX += ix;
                                        }
                                        else if (pdfContext != null)
                                        {
                                            pdfContext.FillRectangle(brush, (modifyX + clipWidth) - ix, modifyY, ix, clipHeight + 1);
                                        }
                                        else
                                        {
                                            g.FillRectangle(brush, (modifyX + clipWidth) - ix, modifyY, ix, clipHeight + 1);
                                        }
                                        brush.Dispose();
                                        clipWidth -= ix;
                                    }
                                    ix2++;
                                }
                            }
                        }
                    }

                    if (useFooterStyle)
                    {
                        // The footer appearance may clear the font, so the font resolved above is
                        // kept and restored if the footer and its column style leave none.
                        Font nullableFont = appearance.Font;
                        
                        GroupFooter gf = gfsm.GetGroupFooter(row);
                        GroupInfo gi = this.GetGroupInfoForGroup(gf.Group, activeSheet);
                        gi.GetFooterAppearance(appearance);
                        if (style != null)
                        {
                            this.ApplyStyleToAppearance(appearance, style);
                        }
                        if (appearance.Font == null)
                        {
                            appearance.Font = nullableFont;
                        }
                    }

                    // Cell type comes from the resolved format; a null result later falls back to
                    // the skin renderer.
                    IRenderer cellType = CellPainter.GetRenderer(ref cfResult.Format);

                    functionVisualizer = cfResult.FunctionVisualizer;
                    // An image value with no visualizer is shown through the Excel-compatible
                    // image visualizer.
                    if ((functionVisualizer == null) && (val is CellImage))
                    {
                        functionVisualizer = FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible;
                    }
                    // A visual visualizer that hides the cell replaces both the cell type and the
                    // sparkline; the visualizer paints the whole cell.
                    if ((functionVisualizer != null) && functionVisualizer.IsVisual && !functionVisualizer.IsShowCell(val))
                    {
                        cellType = null;
                        showingSparkline = false;
                        FarPoint.Win.Spread.Visualization.FunctionVisualizer fv = functionVisualizer as FarPoint.Win.Spread.Visualization.FunctionVisualizer;
                        if (fv != null)
                        {
                            if (pdfContext != null)
                            {
                                // PDF path: the visualizer paints into a white bitmap the size of
                                // the content minus the grid-line widths, which is then placed
                                // into the PDF after those widths.
                                Rectangle visualizerClip = new Rectangle(0, 0, clipWidth - vgLineWidth, clipHeight - hgLineWidth);
                                Bitmap imageVisual = new Bitmap(visualizerClip.Width, visualizerClip.Height);
                                using(var visualizerGraphic = System.Drawing.Graphics.FromImage(imageVisual) )
                                {
                                    visualizerGraphic.Clear(Color.White);
                                    SpreadCellPainter visualizerContext = new SpreadCellPainter(null, visualizerGraphic, activeSheet, activeSheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false) { ZoomFactorIncludeDpi = scaleFactor, IsGrayscale = !activeSheet.PrintInfo.ShowColor };
                                    // Visualizers that cannot paint their own background get the
                                    // cell fill first; the brush is disposed only when the
                                    // converter reports fDirty.
                                    if (!fv.IsBackgroundSupported)
                                    {
                                        bool fDirty;
                                        Brush brush = visualizerContext.IsGrayscale ? GdiExtensions.ToGdiGrayscaleBrush(cfResult.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)activeSheet.RalraNo.Workbook, ref visualizerClip, out fDirty) : GdiExtensions.ToGdiBrush(cfResult.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)activeSheet.RalraNo.Workbook, ref visualizerClip, out fDirty);
                                        if (brush != null)
                                        {
                                            UniversalCellType.FillBrushRect(visualizerGraphic, visualizerClip, brush);
                                            if (fDirty) brush.Dispose();
                                        }
                                    }
                                    fv.PaintCell((IPaintingContext)visualizerContext, visualizerClip, val, ref cfResult.Format);
                                }


                                // Both branches give zero, so the image below is offset only by
                                // the grid-line widths.
                                float yAdjust = ((vgl.Type != GridLineType.None) ? 0f : 0f);
                                float xAdjust = ((hgl.Type != GridLineType.None) ? 0f : 0f);

                                var drawingAreaF = new RectangleF(modifyX + xAdjust + vgLineWidth, modifyY + yAdjust + hgLineWidth, clipWidth - (xAdjust * 2f) - vgLineWidth, clipHeight - (yAdjust * 2f) - hgLineWidth);
                                pdfContext.DrawImage(imageVisual, drawingAreaF);
                                imageVisual.Dispose();
                            }
                            else
                            {
                                // On the GDI path the visualizer paints straight into the full
                                // cell rectangle, not the border-inset content rectangle.
                                Rectangle rectClipView = new Rectangle(x, y, w, h);

                                SpreadCellPainter visualizerContext = new SpreadCellPainter(null, g, activeSheet, activeSheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false) { ZoomFactorIncludeDpi = scaleFactor, IsGrayscale = !activeSheet.PrintInfo.ShowColor };
                                if (!fv.IsBackgroundSupported)
                                {
                                    bool fDirty;
                                    Brush brush = visualizerContext.IsGrayscale ? GdiExtensions.ToGdiGrayscaleBrush(cfResult.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)activeSheet.RalraNo.Workbook, ref rectClipView, out fDirty) : GdiExtensions.ToGdiBrush(cfResult.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)activeSheet.RalraNo.Workbook, ref rectClipView, out fDirty);
                                    if (brush != null)
                                    {
                                        UniversalCellType.FillBrushRect(g, rectClipView, brush);
                                        if (fDirty) brush.Dispose();
                                    }
                                }
                                fv.PaintCell((IPaintingContext)visualizerContext, rectClipView, val, ref cfResult.Format);
                            }
                        }
                    }
                    else 
                    {
                        // 通常のセルの時
                        bool renderOldStyle = ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0);
                        // With no cell type from the style, the active skin's renderer paints the
                        // cell.
                        if (cellType == null)
                        {
                            cellType = Owner.ActiveSkin.Renderer;
                        }

                        Image excelRender = null;
                        bool destroyExcelRender = false;
                        // When the LegacyBehaviors.Style flag is clear, PDF output of a
                        // UniversalCellType switches to a concrete type. An image obtainable from
                        // the value uses ImageCellType; anything else uses a lazily created
                        // GeneralCellType with the text orientation applied.
                        if (renderOldStyle && pdfContext != null && cellType is UniversalCellType)
                        { 
                            excelRender = val != null ? TryGetImageFromValue(ref this.ImageCellType, ref val, out destroyExcelRender) : null;
                            if (excelRender != null)
                            {
                                cellType = this.ImageCellType;
                            }
                            else
                            {
                                if (this.DefaultCellType == null)
                                {
                                    this.DefaultCellType = new GeneralCellType();
                                }
                                cellType = ApplyTextOrientation(this.DefaultCellType, ref cfResult.Format);
                                if (val != null)
                                {
                                    // Alignment is resolved before FormatCellValue replaces val,
                                    // so it is computed from the raw value rather than the
                                    // formatted one.
                                    appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, val, ref cfResult.Format);
                                    val = this.FormatCellValue(val, ref cfResult.Format, activeSheet.Worksheet);
                                }
                            }

                        }
                        if (cellType != null)
                        {
                            // The locked flag combined with sheet protection becomes the
                            // renderers' locked argument.
                            bool inputPane = CellPainter.IsLocked(ref cfResult.Format, renderOldStyle);

                            if (pdfContext != null && cellType is IPdfSupport)
                            {
                                // With a sparkline on the PDF path, the cell content is drawn into
                                // this bitmap instead of the PDF, and the sparkline block later
                                // paints over it.
                                if (showingSparkline && pdfContext != null) imageSparkline = new Bitmap(clipWidth - vgLineWidth, clipHeight - hgLineWidth);
                                float yAdjust = ((vgl.Type != GridLineType.None) ? 0 : 0);
                                float xAdjust = ((hgl.Type != GridLineType.None) ? 0 : 0);

                                // A span's background image, once cached, is reused so that all
                                // cells of the span share it.
                                if ((spanCell != null) && (imageSpanTable != null) && imageSpanTable.Contains(spanCell))
                                {
                                    appearance.BackgroundImage = (Image)imageSpanTable[spanCell];
                                }

                                if (cellType is IEnhancedPdfRenderer renderer)
                                {

                                    // Settings are created on first use or retargeted to this
                                    // cell's viewport row and column, so a value from an earlier
                                    // cell is not applied to this one.
                                    if (extraRendererSettings == null)
                                        extraRendererSettings = new ExtraRendererSettings(activeSheet, PaintingLocation.Viewport, row, vcol, (IPrePaintTextConditionalFormattingRule)null);
                                    else
                                    {
                                        extraRendererSettings.SheetView = activeSheet;
                                        extraRendererSettings.Location = PaintingLocation.Viewport;
                                        extraRendererSettings.Row = row;
                                        extraRendererSettings.Column = vcol;
                                    }
                                    // Only an IEnhancedRenderer can paint into the sparkline
                                    // bitmap here; otherwise the content goes straight to the PDF.
                                    if( showingSparkline && cellType is IEnhancedRenderer enhancedRenderer)
                                    {
                                        using (Graphics g2 = Graphics.FromImage(imageSparkline))
                                        {
                                            enhancedRenderer.PaintCell(g2, new Rectangle((int)xAdjust, (int)yAdjust, (int)(clipWidth - xAdjust * 2), (int)(clipHeight - yAdjust * 2)), appearance, val, false, activeSheet.Protect && inputPane, scaleFactor, extraRendererSettings);
                                        }
                                    }
                                    else
                                    {
                                        renderer.PaintCell(pdfContext, new RectangleF(modifyX + xAdjust, modifyY + yAdjust, clipWidth - (xAdjust * 2), clipHeight - (yAdjust * 2)), appearance, val, false, activeSheet.Protect && inputPane, scaleFactor,extraRendererSettings);
                                    }
                                }

                                    // 従来のセル描画ロジック。
                                else if (showingSparkline)
                                {
                                    // A PDF-capable cell type without the enhanced interface
                                    // paints through the GDI painter when a sparkline needs the
                                    // bitmap.
                                    using (Graphics g2 = Graphics.FromImage(imageSparkline))
                                    {
                                        if (cellType != null)
                                        {
                                            CellPainter.PaintCell(cellType, activeSheet, PaintingLocation.Viewport, row, vcol, g2, new Rectangle((int)xAdjust, (int)yAdjust, (int)(clipWidth - (xAdjust * 2)), (int)(clipHeight - (yAdjust * 2))), appearance, val, false, activeSheet.Protect && inputPane, scaleFactor, null);
                                        }
                                    }
                                }
                                else
                                {

                                    ((IPdfSupport)cellType).PaintCell(pdfContext, new RectangleF(modifyX + xAdjust, modifyY + yAdjust, clipWidth - (xAdjust * 2), clipHeight - (yAdjust * 2)), appearance, val, false, activeSheet.Protect && inputPane, scaleFactor);
                                }


                                // A background image used by a span is stored once in the table
                                // and kept alive for the span's other cells. Any other background
                                // image is disposed right after painting, and the appearance drops
                                // its reference in both cases.
                                var isImageSetsChanged = (appearance.BackgroundImage != null) && (spanCell != null);
                                var currentAppearanceImage = appearance.BackgroundImage;
                                if (isImageSetsChanged)
                                {
                                    if (imageSpanTable == null)
                                    {
                                        imageSpanTable = new Hashtable();
                                    }
                                    if (!imageSpanTable.Contains(spanCell))
                                    {
                                        imageSpanTable.Add(spanCell, appearance.BackgroundImage);
                                    }
                                }
                                appearance.BackgroundImage = null;


                                if (isImageSetsChanged==false)
                                {
                                    currentAppearanceImage?.Dispose();
                                }
                            }
                            else if (cellType != null)
                            {
                                // On GDI output every non-PDF case goes through the common cell
                                // painter with the inset content rectangle.
                                CellPainter.PaintCell(cellType, activeSheet, PaintingLocation.Viewport, row, vcol, g, new Rectangle(modifyX, modifyY, clipWidth, clipHeight), appearance, val, false, activeSheet.Protect && inputPane, scaleFactor, extraRendererSettings);
                            }
                            // The image taken from the value is disposed only when
                            // TryGetImageFromValue reported that it made a new one.
                            if (destroyExcelRender) excelRender.Dispose();
                        }
                    }
                }
            }

            if (showingSparkline)
            {
                // PDF sparkline: a fresh bitmap holds the painted cell content, or white if
                // nothing was painted. The sparkline is drawn on top, and the result is placed
                // after the grid-line widths.
                if (pdfContext != null)
                {
                    Bitmap newImage = new Bitmap(clipWidth - vgLineWidth, clipHeight - hgLineWidth);
                    using (Graphics g2 = Graphics.FromImage(newImage))
                    {
                        float yAdjust = ((vgl.Type != GridLineType.None) ? 0 : 0);
                        float xAdjust = ((hgl.Type != GridLineType.None) ? 0 : 0);

                        Rectangle clip = new Rectangle(0, 0, clipWidth - vgLineWidth, clipHeight - hgLineWidth);
                        if (imageSparkline != null)
                        {
                            g2.DrawImage(imageSparkline, 0, 0);
                            imageSparkline.Dispose();
                        }
                        else
                        {
                            g2.FillRectangle(Brushes.White, clip);
                        }

                        var renderer = spark.Renderer;

                        if (renderer != null)
                        {
                            // Excel-based sparkline renderers take the zoom factor; other
                            // renderers paint unscaled.
                            if (renderer is ExcelBaseSparkLineRenderer sparkLineRendererFE)
                                sparkLineRendererFE.PaintSparklineWithZoom(g2, clip, spark, scaleFactor);
                            else
                                renderer.PaintSparkline(g2, clip, spark);
                        }

                        RectangleF drawingArea = new RectangleF(modifyX + xAdjust + vgLineWidth, modifyY + yAdjust + hgLineWidth, clipWidth - (xAdjust * 2) - vgLineWidth, clipHeight - (yAdjust * 2) - hgLineWidth);
                        pdfContext.DrawImage(newImage, drawingArea);
                    }
                    newImage.Dispose();
                }
                else
                {
                    // On GDI output the sparkline covers the full cell rectangle, not the inset
                    // content area.
                    var renderer = spark.Renderer;
                    if (renderer != null)
                    {
                        if (renderer is ExcelBaseSparkLineRenderer sparkLineRendererFE)
                            sparkLineRendererFE.PaintSparklineWithZoom(g, new Rectangle(x, y, w, h), spark, scaleFactor);
                        else
                            renderer.PaintSparkline(g, new Rectangle(x, y, w, h), spark);
                    }
                }
            }

            if (spanCell != null && spanCell.Mode == 2 && appearance.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                x = spanCell.ViewColumn;
                w = spanCell.ViewColumnCount;
            }

            // While an editor is open on this span's row inside its column range, with centered or
            // left alignment, w is cut to end at the start of the edited column's header segment.
            // The grid and border drawn below then stop there.
            if (spanCell != null && spanCell.Mode == 2 && this.editorControl != null && this.editRow == spanCell.Level && area.Origin == spanCell.Level && spanCell.ColumnCount == 1 && this.editColumn >= spanCell.Depth && this.editColumn < spanCell.Row + spanCell.RowCount && this.editColumn >= rv.Index && (appearance.HorizontalAlignment == CellHorizontalAlignment.Center || appearance.HorizontalAlignment == CellHorizontalAlignment.Left))
            {
                ColumnSegment header = this.GetColumnPaneSegment(activeCol, this.editColumn);
                if (header == null && activeCol == -1)
                {
                    header = this.GetColumnPaneSegment(0, this.editColumn);
                }
                w = header.Start - spanCell.ViewColumn;
            }

            // Grid lines skip the indent of each ancestor group. In LTR, saveX moves right and
            // saveW shrinks by each ancestor's Indent; in RTL only the width shrinks.
            int saveX = x;
            int saveW = w;
            if (gsm != null)
            {
                if (vcol == groupColumn || (bIsGroup && vcol == 0))
                {
                    Group g5 = gsm.GetGroup(row);
                    if (g5 != null)
                    {
                        for (Group g6 = g5.Parent; g6 != null; g6 = g6.Parent)
                        {
                            GroupInfo gi = this.GetGroupInfoForGroup(g6, activeSheet);
                            if (this.IsLeftToRight())
                            {
                                saveX += gi.Indent;
                            }
                            saveW -= gi.Indent;
                        }
                    }
                }
            }

            // draw grid line
            // dont draw line if printing (printing has its own grid algorithm)
            if (activeSheet.PrintInfo.ShowGrid && pdfContext == null)
            {
                // Grid lines are drawn before the border so that the border can cover them.
                DrawGridLines(g, saveX, y, saveW, h, vgl, hgl, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
            }
            
            // draw border for cell

            if (border != null)
            {

                // A side is drawn only if its inset is positive and the edge it runs along has
                // positive length after adding the shared neighbour borders.
                bool drawLeftBorder = (leftWidth > 0) && (h + borderTop > 0);
                bool drawTopBorder = (w + borderLeft + borderRight > 0) && (topWidth > 0);
                bool drawRightBorder = (rightWidth > 0) && (h + borderTop > 0);
                bool drawBottomBorder = (w + borderLeft + borderRight > 0) && (bottomWidth > 0);
                Color moveColor = CellPainter.GetBackColor(ref cfResult.Format, Owner.Workbook, false);


                // On GDI output, the strips the border will occupy are first filled with the
                // cell's back color, covering any grid line drawn there; the border is then
                // painted over that fill.
                if (pdfContext == null && !moveColor.IsEmpty && (drawLeftBorder || drawTopBorder || drawRightBorder || drawBottomBorder))
                {
                    SolidBrush brush = new SolidBrush(moveColor);
                    if (drawLeftBorder)
                        g.FillRectangle(brush, x - borderLeft, y - borderTop, leftWidth, h + borderTop);
                    if (drawTopBorder)
                        g.FillRectangle(brush, x - borderLeft, y - borderTop, w + borderLeft + borderRight, topWidth);
                    if (drawRightBorder)
                        g.FillRectangle(brush, ((x + w) - rightWidth), y - borderTop, rightWidth, h + borderTop);
                    if (drawBottomBorder)
                        g.FillRectangle(brush, x - borderLeft, (y + h) - bottomWidth, w + borderLeft + borderRight, bottomWidth);
                    brush.Dispose();
                }

                // draw border 
                if ((pdfContext != null) && (border is IBorder3))
                {
                    // In grayscale, GetBorderGrayscale is called with the grayscale flag, and the
                    // value it returns is handed back to it after printing.
                    bool renderImageGray = false;
                    if (appearance.IsGrayscale)
                    {
                        renderImageGray = GetBorderGrayscale(border, appearance.IsGrayscale);
                    }
                    if( this.spreadControl.UsesEnhancedBorders() == false )
                    {
                        // Without enhanced borders, the PDF clip is reset and rebuilt from
                        // printArea, so the border can reach past the content clip but not beyond
                        // the printed region.
                        pdfContext.ResetClip();
                        Rectangle pdfBoundary = printArea;

                        // For spans, the boundary is first trimmed to the band (area) and the
                        // column segment (rv), then grown outward on each edge where it meets the
                        // span's first or last row or column. This lets outer borders show while
                        // inner edges stay clipped.
                        if (spanCell != null)
                        {
                            int tempY = Math.Max(pdfBoundary.Y, area.Start);
                            int num17 = tempY - pdfBoundary.Y;
                            pdfBoundary.Y = tempY;
                            pdfBoundary.Height -= num17;
                            if (((spanCell.ViewRow + spanCell.ViewRowCount) > area.StartPlusCount) && (pdfBoundary.Bottom > area.StartPlusCount))
                            {
                                pdfBoundary.Height -= pdfBoundary.Bottom - area.StartPlusCount;
                            }
                            int num18 = Math.Max(pdfBoundary.X, rv.Start);
                            num17 = num18 - pdfBoundary.X;
                            pdfBoundary.X = num18;
                            pdfBoundary.Width -= num17;
                            if (((spanCell.ViewColumn + spanCell.ViewColumnCount) >= rv.End) && (pdfBoundary.Right > rv.End))
                            {
                                pdfBoundary.Width -= pdfBoundary.Right - rv.End;
                            }
                            // Example: Y equal to the span's ViewRow with topWidth 2 and borderTop
                            // 1 moves Y up by 3 and adds 3 to Height.
                            if (pdfBoundary.Y == spanCell.ViewRow)
                            {
                                pdfBoundary.Y -= topWidth + borderTop;
                                pdfBoundary.Height += topWidth + borderTop;
                            }
                            if (pdfBoundary.X == spanCell.ViewColumn)
                            {
                                pdfBoundary.X -= leftWidth + borderLeft;
                                pdfBoundary.Width += leftWidth + borderLeft;
                            }
                            if (pdfBoundary.Right == spanCell.ViewLastColumn)
                            {
                                pdfBoundary.Width += rightWidth + borderRight;
                            }
                            if (pdfBoundary.Bottom == spanCell.ViewLastRow)
                            {
                                pdfBoundary.Height += bottomWidth;
                            }
                        }
                        else
                        {
                            // Without a span, the same outward growth applies at the band and
                            // segment edges.
                            if (pdfBoundary.Y == area.Start)
                            {
                                pdfBoundary.Y -= topWidth + borderTop;
                                pdfBoundary.Height += topWidth + borderTop;
                            }
                            if (pdfBoundary.X == rv.Start)
                            {
                                pdfBoundary.X -= leftWidth + borderLeft;
                                pdfBoundary.Width += leftWidth + borderLeft;
                            }
                            if (pdfBoundary.Right == rv.End)
                            {
                                pdfBoundary.Width += rightWidth + borderRight;
                            }
                            if (pdfBoundary.Bottom == area.StartPlusCount)
                            {
                                pdfBoundary.Height += bottomWidth;
                            }
                        }
                        // The PDF graphics state is saved around the clipped border print and
                        // restored afterwards, so the clip does not leak to later cells.
                        var state = pdfContext.Save();
                        pdfContext.SetClip(pdfBoundary);

                        PrintBorder(pdfContext, x - borderLeft, y - borderTop, w + borderLeft + borderRight, h + borderTop, border, IsRightToLeftLayout());
                        pdfContext.Restore(state);
                    }
                    // The grayscale exit returns right after restoring the border's grayscale
                    // setting; nothing follows it in this method.
                    if (appearance.IsGrayscale)
                    {
                        GetBorderGrayscale(border, renderImageGray);
                        return;
                    }
                }
                else
                {
                    // GDI output, and PDF output whose border is not an IBorder3, paint the border
                    // through g over the full cell rectangle including neighbour borders.
                    PaintBorder(g, x - borderLeft, y - borderTop, w + borderLeft + borderRight, h + borderTop, border, IsRightToLeftLayout(), appearance.IsGrayscale, true);
                }
            }

		}

        /// <summary>
        /// Returns the footer column style for the row, or null when the data model has no footer
        /// support.
        /// </summary>
        private StyleInfo GetGroupFooterColumnStyle(SheetView sheet, int row, int column)
        {
            IGroupFooterSupport dataModel = sheet.DataModel as IGroupFooterSupport;
            if (dataModel != null)
            {
                IGroupFooterStyleSupport styleManager = dataModel.GetGroupFooter(row).StyleManager;
                return styleManager.GetColumnStyle(column);
            }
            return null;
        }

		/// <summary>
		/// Copies onto appearance only the properties the style explicitly sets; unset ones keep
		/// the footer appearance values.
		/// </summary>
		private void ApplyStyleToAppearance( Appearance appearance, StyleInfo style)
		{
			if (style.IsBackColorSet())
			{
				appearance.BackColor = style.BackColor;
			}
			if (style.IsFontSet())
			{
				appearance.Font = style.Font;
			}
			if (style.IsForeColorSet())
			{
				appearance.ForeColor = style.ForeColor;
			}
			if (style.IsFontSet())
			{
				appearance.Font = style.Font;
			}
			if (style.IsVerticalAlignmentSet())
			{
				appearance.VerticalAlignment = style.VerticalAlignment;
			}
			if (style.IsHorizontalAlignmentSet())
			{
				appearance.HorizontalAlignment = style.HorizontalAlignment;
			}
		}

        /// <summary>
        /// Renders a band of rows, area.Count pixels high and imageWidth wide, into an off-screen
        /// image by running PaintRowCells with selection off and normal operation mode. Returns
        /// null if the memory DC or the DIB section cannot be created.
        /// </summary>
        private Image RenderCellToImage(SheetView activeSheet, int originX, int imageWidth, ColumnSegmentList activeRowHeader, ColumnSegmentList activeColumnHeader, CellLayout printRenderer, bool isPrintRenderer, ref bool imageSpanCreated, ref int oddColIndex, ref int oddRowIndex, Rectangle clipViewport, int rowCount, BandRange area, LevelKind viewport, int startRow, int startColumn, int rows, int baseRow, int baseColumn, int selectOnlyRow, int selectOnlyCol, SheetView sheetOld, RalraNo spread, bool bFocused, VisualStyles visualStyles, int lineIndex, int lineColumnIndex, 
            bool hasAlternateGroupFooterStyle, bool alwaysShowGroupFooter, 
            bool alwaysDoDefaultFooterBottomStyleDisplay, List<ColumnSpanEntry<ColumnSpanLayout>> diagonalLinesX, List<ColumnSpanEntry<ColumnSegmentLayout>> diagonalLinesY, float scaleFactor, GridLine verticalGridLine, GridLine horizontalGridLine, GridLayout2 onlyRenderer, bool bShowSelection, SelectionStyles selectionStyles, ISheetSelectionModel selectionModel, OperationMode operationMode, bool rightToLeft, int rowOffset, int colOffset, int pixelVisibleCols, int pixelVisibleRows, int printWidth, int printHeight, int originPageWidth, int originPageHeight, int gridLineOffsetFix, bool isForceRightToLeft, bool isPrintReverseMode, bool isSelectionDisplayOnlyWhenFocused, Hashtable imageSpanTable, RowSegmentList spanList, List<CellSpanInfo> spanCells)
		{
			Image imageFromHbitmap = null;
			// A memory DC compatible with the screen DC is created; the screen HDC is released as
			// soon as the compatible DC exists.
			Graphics g = Graphics.FromHwndInternal(IntPtr.Zero);
			IntPtr hDC = g.GetHdc();
			IntPtr hdc = NativeMethods2.CreateCompatibleDC(hDC);
			g.ReleaseHdc(hDC);

			if (hdc != IntPtr.Zero)
            {
                // 32-bit uncompressed RGB DIB sized to the band; CreateDIBSection returns a zero
                // handle on failure, which skips painting.
                NativeMethods2.BitmapInfo bmi = new NativeMethods2.BitmapInfo(imageWidth, area.Count, 32, NativeMethods2.BitmapDefaults.BI_RGB);

				IntPtr ppvBits = IntPtr.Zero;
				IntPtr hbitmap = NativeMethods2.CreateDIBSection(hdc, bmi, 0u, out ppvBits, IntPtr.Zero, 0u);
				if (hbitmap != IntPtr.Zero)
				{
					// The previous object of the DC is kept so it can be selected back before the
					// bitmap is deleted.
					IntPtr selectObject = NativeMethods2.SelectObject(hdc, hbitmap);
                    Graphics gBitmap = Graphics.FromHdc(hdc);

                    GrapeCity.Native.WindowsGraphics windowsGraphics = new SpreadWindowGraphics( gBitmap, 0 );

                    SpreadCellPainter paintingContext = new SpreadCellPainter(windowsGraphics, gBitmap, sheetOld, spread.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false ) { BaseRow = baseRow, BaseColumn = baseColumn, RightToLeft = rightToLeft, EnableDiagonalLine = sheetOld.EnableDiagonalLine, ZoomFactorIncludeDpi = scaleFactor, HeaderLayout = onlyRenderer, RowLayout = spanList, ColumnLayout = activeRowHeader, MergeLayout = printRenderer  };
                    // Clip and white clear cover the whole bitmap; translating by -originX and
                    // -area.Start maps sheet coordinates of the band's top-left corner to bitmap
                    // pixel (0, 0).
                    gBitmap.SetClip(new Rectangle(0, 0, imageWidth, area.Count));
					gBitmap.Clear(System.Drawing.Color.White);
					gBitmap.TranslateTransform((float)-originX, (float)-area.Start);
					this.PaintRowCells(paintingContext, oddColIndex, oddRowIndex + 1, activeRowHeader, activeColumnHeader, printRenderer, false, ref imageSpanCreated, ref oddColIndex, ref oddRowIndex, new Rectangle(0, 0, imageWidth, area.Count), area.Origin, area, LevelKind.Unspecified, startRow, startColumn, rows, -2, -2, selectOnlyRow, selectOnlyCol, activeSheet, this.spreadControl, false, visualStyles, -1, -1, hasAlternateGroupFooterStyle, alwaysShowGroupFooter, alwaysDoDefaultFooterBottomStyleDisplay, diagonalLinesX, diagonalLinesY, scaleFactor, verticalGridLine, horizontalGridLine, null, false, SelectionStyles.None, null, activeSheet.Protect, OperationMode.Normal, rightToLeft, rowOffset, colOffset, pixelVisibleCols, pixelVisibleRows, printWidth, -1, -1, -1, -1, false, false, true, isSelectionDisplayOnlyWhenFocused, true, imageSpanTable, null, spanList, spanCells);
					gBitmap.Dispose();
                    windowsGraphics.Dispose();
					// The GDI+ image is created from the DIB after the Graphics objects are
					// disposed and before the bitmap is deselected and deleted.
					imageFromHbitmap = System.Drawing.Image.FromHbitmap(hbitmap);
					NativeMethods2.SelectObject(hdc, selectObject);
				}
				// Deleting the DIB after the GDI+ image has been made from it releases the native
				// bitmap whether or not painting happened.
				NativeMethods2.DeleteObject(hbitmap);
			}

			NativeMethods2.DeleteDC(hdc);
			g.Dispose();
			return imageFromHbitmap;
		}

        /// <summary>
        /// On group rows, a span in mode other than 0 whose Level equals spanColumn is dropped (set
        /// to null) when its Depth is an interior start in a covering diagonalLinesX entry.
        /// </summary>
        private void ClearCrossingSpan(bool bGroup, ref CellSpanInfo spanCell, List<ColumnSpanEntry<ColumnSpanLayout>> diagonalLinesX, int spanColumn)
		{
			if (bGroup && (spanCell != null) && (spanCell.Mode != 0) && (spanCell.Level == spanColumn))
			{
				foreach (ColumnSpanEntry<ColumnSpanLayout> entry in diagonalLinesX)
				{
					ColumnSpanLayout diagonalLine = entry.Layout;
					if ((entry.FirstColumn <= spanCell.Depth) && (spanCell.Depth <= entry.LastColumn))
					{
						// Starts must be sorted for the binary search. Example: Starts {0, 3, 5},
						// Count 3: Depth 3 finds index 1, below 2, so the span is cleared; Depth 5
						// finds index 2 and is kept; Depth 4 gives a negative index and is kept.
						int index = Array.BinarySearch<int>(diagonalLine.Starts, spanCell.Depth);
						if ((index >= 0) && (index < (diagonalLine.Count - 1)))
						{
							spanCell = null;
							return;
						}
					}
				}
			}
		}

	}
}
