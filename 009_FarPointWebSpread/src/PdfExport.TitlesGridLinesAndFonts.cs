/*
 * Measures and draws the sheet title and subtitle for PDF output, paints raised or lowered grid
 * lines, loads background images, and builds GDI+ fonts from web font settings. GetTitleHeight and
 * PrintTitle both call GetSingleTitleHeight, which caches a measured height in
 * TitleInfo.PixelHeight; each caller then scales that height by the print zoom factor, with 0
 * treated as 1. PrintSingleTitle paints each band through the renderer's IPdfSupport and then
 * draws a border over it. GridLinePainter is filled with lines for each side, can split them
 * around rectangles, and draws them all in one Paint call. PaintBackground resolves image URLs
 * through MapPath, then tries the raw path, then raises the PrintExternalImage event;
 * GetFontFromFontInfo sizes fonts through ConvertFontSizeToPixel and creates them through
 * CreateFont.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using FarPoint.Web.Spread.Renderer;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.PDF;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using System.Text;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Provides the print functionality for the RalraNo control.
    /// </summary>
	internal partial class PdfExport
	{
        /// <summary>
        /// Half a unit. PrintSingleTitle shrinks the renderer's rectangle by this much on every
        /// side and grows the border rectangle by the same amount, so a 100-wide title is painted
        /// 99 wide starting at X+0.5 while its border spans 101 starting at X-0.5. Neighbouring
        /// borders then overlap instead of leaving gaps.
        /// </summary>
        internal static readonly float PDF_SMART_DISTANCE = 0.5f;
        /// <summary>
        /// Fallback size GetFontFromFontInfo uses when ConvertFontSizeToPixel returns 0 for a font
        /// whose size type is NotSet.
        /// </summary>
        private static readonly float defaultFontSize = 8.5f;

        /// <summary>
        /// Returns the unzoomed height of the main title (subTitle false, taken from the RalraNo's
        /// TitleInfo) or of the subtitle (subTitle true, taken from the sheet's TitleInfo). size
        /// bounds the renderer's measurement. An explicit Height is recomputed on every call, while
        /// a measured height is cached in TitleInfo.PixelHeight, where -1 means not yet computed.
        /// </summary>
        private int GetSingleTitleHeight(Graphics g,  SheetView sheetView, Size size, bool subTitle)
        {
            TitleInfo titleInfo = subTitle ? sheetView.TitleInfo : sheetView.RalraNo.TitleInfo;
            // A hidden title, or one switched off in PrintInfo, takes no space. The stored 0 is
            // also the value that later calls read from the cache while Height is empty.
            if (!titleInfo.Visible || (!subTitle && !sheetView.PrintInfo.ShowTitle) || (subTitle && !sheetView.PrintInfo.ShowSubtitle))
            {
                titleInfo.PixelHeight = 0;
                return 0;
            }

            // style
            StyleInfo styleInfo = titleInfo.StyleInfo;
            Appearance app = new Appearance();
            IRenderer renderer = styleInfo.Renderer;
            // Measuring falls back to a plain TextCellType when the style names no renderer.
            if (renderer == null) renderer = new TextCellType();
            styleInfo.GetAppearance(app);
            // When the style has no font, the control's own font is used for measuring.
            if (app.Font == null) app.Font = spread.Font;

            // height
            int heightSize = -1;
            // heightSize stays -1 when the renderer does not implement IPdfSupport.
            if (renderer is IPdfSupport)
            {
                // Measures the title text inside size at the print zoom, with 0 treated as 1; only
                // the Height of the preferred size is used.
                heightSize = ((IPdfSupport)renderer).GetPreferredSize(
                   g,
                   size,
                   app,
                   titleInfo.Text,
                   sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f,
                   false,
                   true
                   ).Height;
            }

            int height;
            // An explicit height wins only when it exceeds the measured one. For example, a
            // 12-point Height converts to round(12*1.33) = 16 pixels, a measured 20 then gives 20,
            // and margins of 2+2 plus borders of 1+1 give 26. This result is not cached.
            if (!titleInfo.Height.IsEmpty)
            {
                height = Math.Max((int)ConvertFontSizeToPixel(new FontUnit(titleInfo.Height)), heightSize);
                if (titleInfo.Margin != null) height += titleInfo.Margin.Top + titleInfo.Margin.Bottom;
                if (titleInfo.Border != null) height += titleInfo.Border.TopSize + titleInfo.Border.BottomSize;

                return height;
            }

            // Returns the height cached by an earlier call, with margins and borders already
            // included.
            if (titleInfo.PixelHeight != -1) return titleInfo.PixelHeight;

            titleInfo.PixelHeight = heightSize;
            // An empty title that measured nothing still reserves one default row height.
            if ((titleInfo.PixelHeight <= 0) && String.IsNullOrEmpty(titleInfo.Text))
            {
                titleInfo.PixelHeight = sheetView.DefaultRowHeight;
            }

            // Margins and borders are added into the cached value, so the cache holds the full
            // outer height.
            if (titleInfo.Margin != null) titleInfo.PixelHeight += titleInfo.Margin.Top + titleInfo.Margin.Bottom;
            if (titleInfo.Border != null) titleInfo.PixelHeight += titleInfo.Border.TopSize + titleInfo.Border.BottomSize;
            return titleInfo.PixelHeight;
        }


        /// <summary>
        /// Returns the zoomed height of the title band plus the subtitle band, plus 1 when
        /// PrintInfo.ShowBorder is set. For example, heights of 20 and 10 at zoom 1.5 give 30 + 15
        /// + 1 = 46.
        /// </summary>
        private float GetTitleHeight(SheetView sheetView)
        {
            // The width spans the row header and view area, and the unbounded height lets the
            // renderer wrap on width alone. This width leaves out frozenWidth and the row-header
            // check that PrintTitle applies, so whichever of the two measures first decides the
            // value cached in PixelHeight.
            Size size = new Size((int)(sheetView.PrintInfo.rowHeadRect.Width + sheetView.PrintInfo.viewRect.Width), Int32.MaxValue);

            // Measures with PaintHelper's shared GDI+ graphics object.
            float titleHeight = GetSingleTitleHeight(PaintHelper.InternalGDIPlusGraphics, sheetView, size, false);
            titleHeight *= (sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f);

            float subtitleHeight = GetSingleTitleHeight(PaintHelper.InternalGDIPlusGraphics, sheetView, size, true);
            subtitleHeight *= (sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f);

            return titleHeight + subtitleHeight + ((sheetView.PrintInfo.ShowBorder) ? 1 : 0);
        }

        /// <summary>
        /// Draws the main title, then the subtitle directly below it, starting at the bottom edge
        /// of PrintInfo.headRect. g is used only for measuring and gPDF only for drawing.
        /// </summary>
        private void PrintTitle(Graphics g, SheetView sheetView, PdfGraphics gPDF)
        {
            // The row header width counts only when the row header will be printed; frozen columns
            // add their width.
            Size size = new Size(
                (int)((sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeader.Visible) ? sheetView.PrintInfo.rowHeadRect.Width : 0) + sheetView.PrintInfo.viewRect.Width + sheetView.PrintInfo.frozenWidth),
                Int32.MaxValue
                );

            RectangleF rect = new RectangleF();
            rect.X = sheetView.PrintInfo.headRect.X;
            rect.Y = sheetView.PrintInfo.headRect.Y + sheetView.PrintInfo.headRect.Height;

            rect.Width = size.Width;
            rect.Height = GetSingleTitleHeight(g, sheetView, size, false);
            rect.Height = rect.Height * (sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f);
            PrintSingleTitle(gPDF, sheetView, rect, false);
            
            // The subtitle starts where the zoomed title ends. A hidden title has height 0, so the
            // subtitle moves up to the header's bottom edge.
            rect.Y += rect.Height;
            rect.Height = GetSingleTitleHeight(g, sheetView, size, true);
            rect.Height = rect.Height * (sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f);
            PrintSingleTitle(gPDF, sheetView, rect, true);
        }

        /// <summary>
        /// Paints one title band into rect on gPDF. The cell contents go through the renderer's
        /// IPdfSupport, and then a border is drawn: either the style's own or one built from the
        /// control's border settings.
        /// </summary>
        private void PrintSingleTitle(PdfGraphics gPDF,  SheetView sheetView, RectangleF rect, bool subTitle)
        {
            // Zero-size bands, such as a hidden title, draw nothing, not even a border.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            Border border = null;
            Appearance app = new Appearance();

            TitleInfo titleInfo = subTitle ? sheetView.TitleInfo : sheetView.RalraNo.TitleInfo;
            StyleInfo styleInfo = titleInfo.StyleInfo;

            IRenderer renderer = styleInfo.Renderer;
            // Uses the same TitleInfo choice as GetSingleTitleHeight. Painting falls back to the
            // sheet's default cell type, whereas measuring uses TextCellType.
            if (renderer == null)
                renderer = sheetView.GetDefaultCellType();
            styleInfo.GetAppearance(app);
            if (app.Font == null) app.Font = spread.Font;
            if (styleInfo.Border != null && !styleInfo.Border.IsEmpty)
                border = styleInfo.Border;

            // With shadows off, the title gets no background fill.
            if (!sheetView.PrintInfo.ShowShadows)
                app.BackColor = System.Drawing.Color.Empty;

            // Titles are centred vertically when the style leaves the alignment unset.
            if (app.VerticalAlign == VerticalAlign.NotSet)
            {
                app.VerticalAlign = VerticalAlign.Middle;
            }

            if (rect.Width > 0 && rect.Height > 0)
            {

                // Without a PDF-capable renderer, only the border is drawn.
                if (gPDF != null && renderer is IPdfSupport)
                {
                    // Adjust rect to renderer according to border size
                    RectangleF newRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                    // Contents go inside the style border. For example, a 100x30 band with 1-unit
                    // borders on each side leaves 98x28 at X+1, Y+1.
                    newRect.X += styleInfo.Border.LeftSize;
                    newRect.Y += styleInfo.Border.TopSize;
                    newRect.Width -= styleInfo.Border.LeftSize + styleInfo.Border.RightSize;
                    newRect.Height -= styleInfo.Border.TopSize + styleInfo.Border.BottomSize;

                    // A background image is painted first into the inner rectangle. The back
                    // colour then becomes transparent so the renderer does not paint over the
                    // image.
                    if (styleInfo.IsPropertySet(SheetStyleProperty.Background) &&
                        !styleInfo.Background.IsEmpty &&
                        styleInfo.Background.Enable &&
                        styleInfo.Background.BackgroundImageUrl != null && styleInfo.Background.BackgroundImageUrl.Length > 0)
                    {
                        app.BackColor = Color.Transparent;
                        PaintBackground(
                            gPDF,
                            newRect,
                            styleInfo.Background,
                            sheetView.RalraNo.Page, 
                            sheetView.RalraNo
                            );
                    }
                    // The renderer receives the page, the margins and the control through the
                    // Appearance object.
                    app.Page = sheetView.RalraNo.Page;

                    app.Margin = styleInfo.Margin;
                    app.Spread = sheetView.RalraNo;

                    // add a PDF_SMART_DISTANCE because we need to remove the distance when create the first rectangle
                    ((IPdfSupport)renderer).PaintCell(gPDF,
                        new RectangleF(newRect.X + PDF_SMART_DISTANCE,
                               newRect.Y + PDF_SMART_DISTANCE,
                               newRect.Width - PDF_SMART_DISTANCE * 2,
                               newRect.Height - PDF_SMART_DISTANCE * 2), app,
                               titleInfo.Text,
                               false, false,
                               sheetView.PrintInfo.ZoomFactor != 0f ? sheetView.PrintInfo.ZoomFactor : 1f);
                }
                
                // When there is no usable style border, one is built from the control's
                // BorderStyle and BorderColor. BorderWidth is used only when it is in pixels, and
                // 1 otherwise. Left and right sides are always set and no bottom side is. The top
                // side is set for the main title, and for the subtitle only when
                // spread.TitleInfo.Text is empty, so a subtitle below a titled band gets no line
                // across its top.
                if (border == null)
                {
                    border = new Border();
                    int borderWidth = spread.BorderWidth.Type == UnitType.Pixel ? (int)spread.BorderWidth.Value : 1;
                    border.BorderStyleLeft = spread.BorderStyle;
                    border.BorderColorLeft = spread.BorderColor;
                    border.BorderSizeLeft = borderWidth;
                    border.BorderStyleRight = spread.BorderStyle;
                    border.BorderColorRight = spread.BorderColor;
                    border.BorderSizeRight = borderWidth;
                    if (string.IsNullOrEmpty(spread.TitleInfo.Text) || !subTitle)
                    {
                        border.BorderStyleTop = spread.BorderStyle;
                        border.BorderColorTop = spread.BorderColor;
                        border.BorderSizeTop = borderWidth;
                    }
                }

                // The border is drawn after the contents, so it lies over any background image or
                // fill.
                if (border != null && gPDF != null && border != null)
                {
                    // add PDF_SMART_DISTANCE to create a bigger rectangle to let nearby cell's border don't lose
                    ((IPdfBorderSupport)border).Paint(
                        gPDF,
                        rect.X - PDF_SMART_DISTANCE,
                        rect.Y - PDF_SMART_DISTANCE,
                        rect.Width + (PDF_SMART_DISTANCE * 2),
                        rect.Height + (PDF_SMART_DISTANCE * 2),
                        false);
                }
            }
        }

        #region Grid Line
        /// <summary>
        /// Collects grid lines by side (top, bottom, left, right) so they can be cut around
        /// rectangles and then painted with 3D colours in one pass.
        /// </summary>
        internal class GridLinePainter
        {
            /// <summary>
            /// One grid line segment. The split code expects StartPoint to come before EndPoint,
            /// left to right or top to bottom. Width and Height are thickness limits that Paint
            /// compares against the grid line insets.
            /// </summary>
            internal class Line
            {
                public PointF StartPoint, EndPoint;
                public float Height, Width;

                public Line()
                {
                }

                public Line(PointF sp, PointF ep, float width, float height)
                {
                    StartPoint = sp;
                    EndPoint = ep;
                    Width = width;
                    Height = height;
                }
            }
            /// <summary>
            /// The lists are public and filled through the Add methods; Paint reads all four.
            /// </summary>
            public ArrayList TopGridLines = new ArrayList();
            public ArrayList BottomGridLines = new ArrayList();
            public ArrayList LeftGridLines = new ArrayList();
            public ArrayList RightGridLines = new ArrayList();
            public void AddTopGridLine(PointF sp, PointF ep, float width, float height)
            {
                TopGridLines.Add(new Line(sp, ep, width, height));
            }

            public void AddBottomGridLine(PointF sp, PointF ep, float width, float height)
            {
                BottomGridLines.Add(new Line(sp, ep, width, height));
            }

            public void AddLeftGridLine(PointF sp, PointF ep, float width, float height)
            {
                LeftGridLines.Add(new Line(sp, ep, width, height));
            }

            public void AddRightGridLine(PointF sp, PointF ep, float width, float height)
            {
                RightGridLines.Add(new Line(sp, ep, width, height));
            }
            /// <summary>
            /// Split gridLine that Stay across rect
            /// </summary>
            /// <param name="rect">Dest</param>
            public void SplitGridLineByRectangle(RectangleF rect)
            {
                // Cuts every line in each list where it crosses the interior of rect. The new
                // pieces come back as separate lists and are appended only after each scan,
                // because an ArrayList cannot change while foreach walks it. Appended pieces are
                // not checked again.
                LeftGridLines.AddRange(SplitVerticalLines(LeftGridLines, rect));
                RightGridLines.AddRange(SplitVerticalLines(RightGridLines, rect));
                TopGridLines.AddRange(SplitHorizontalLines(TopGridLines, rect));
                BottomGridLines.AddRange(SplitHorizontalLines(BottomGridLines, rect));
            }

            /// <summary>
            /// Pick the overlap part of Horizontal lines and add to new line set
            /// </summary>
            /// <param name="lines">Lines to split</param>
            /// <param name="rect">Split rectangle</param>
            /// <returns>New ArrayList that contain splited lines.</returns>
            private ArrayList SplitHorizontalLines(ArrayList lines,RectangleF rect)
            {
                // Shortens each matching line in place to its part before rect and returns the
                // parts after rect. A line matches when its Y lies strictly inside rect's vertical
                // range and its X span overlaps rect. For example, a line from X 0 to 100 at Y 50,
                // against rect (40, 30, 20, 40), becomes 0 to 39, and a new line from 60 to 100 is
                // returned.
                ArrayList newLines = new ArrayList();
                foreach (Line line in lines)
                {
                    if (line.StartPoint.Y > rect.Y 
                        && line.StartPoint.Y < rect.Y + rect.Height
                        && line.StartPoint.X < rect.X + rect.Width
                        && line.EndPoint.X > rect.X)
                    {
                        // do split
                        // print before part and remove it
                        PointF startPoint = new PointF(rect.X - 1, line.StartPoint.Y);
                        PointF endPoint = new PointF(rect.X + rect.Width, line.StartPoint.Y);
                        // The part after rect starts at rect's right edge and keeps the original
                        // end point and thicknesses.
                        Line newLeft = new Line(endPoint, line.EndPoint, line.Width, line.Height);
                        line.EndPoint = startPoint;
                        // If the line began at or to the right of rect.X - 1, nothing remains
                        // before rect. The same object is then reused for the after part, and
                        // nothing new is returned for it.
                        if (line.StartPoint.X >= line.EndPoint.X)
                        {
                            // before line is invalid
                            line.StartPoint = newLeft.StartPoint;
                            line.EndPoint = newLeft.EndPoint;
                        }
                        else
                        {
                            // The after part is kept only when it has positive length, that is,
                            // when the line extended past rect's right edge.
                            if (newLeft.StartPoint.X < newLeft.EndPoint.X)
                            {
                                // print after part 
                                newLines.Add(newLeft);
                            }
                        }
                    }
                }
                return newLines;
            }

            /// <summary>
            /// Pick the overlap part of Vertical lines and add to new line set
            /// </summary>
            /// <param name="lines">Lines to split</param>
            /// <param name="rect">Split rectangle</param>
            /// <returns>New ArrayList that contain splited lines.</returns>
            private ArrayList SplitVerticalLines(ArrayList lines, RectangleF rect)
            {
                // Works like SplitHorizontalLines but along Y. A vertical line whose X lies
                // strictly inside rect and whose Y span overlaps rect is cut to end at rect.Y - 1,
                // and the part from rect.Y + rect.Height onward is returned as a new line.
                ArrayList newLines = new ArrayList();
                foreach (Line line in lines)
                {
                    if (line.StartPoint.X > rect.X
                        && line.StartPoint.X < rect.X + rect.Width
                        && line.StartPoint.Y < rect.Y + rect.Height
                        && line.EndPoint.Y > rect.Y)
                    {
                        // do split
                        // print before part and remove it
                        PointF startPoint = new PointF(line.StartPoint.X, rect.Y - 1);
                        PointF endPoint = new PointF(line.StartPoint.X, rect.Y + rect.Height);
                        Line newLeft = new Line(endPoint, line.EndPoint, line.Width, line.Height);
                        line.EndPoint = startPoint;
                        if (line.StartPoint.Y >= line.EndPoint.Y)
                        {
                            // before line is invalid
                            line.StartPoint = newLeft.StartPoint;
                            line.EndPoint = newLeft.EndPoint;
                        }
                        else 
                        {
                            if (newLeft.StartPoint.Y < newLeft.EndPoint.Y)
                            {
                                // print after part 
                                newLines.Add(newLeft);
                            }
                        }
                    }
                }
                return newLines;
            }

            /// <summary>
            /// Left and top lines are drawn only when their grid line type is not Flat; right and
            /// bottom lines are always drawn. Each stroke's thickness is the smaller of the line's
            /// own thickness and the matching inset of the grid line, and nothing is drawn when
            /// that is 0 or less. Left and top colours come from GetFirstColor, right and bottom
            /// from GetSecondColor, and color is used when that colour is empty.
            /// </summary>
            public void Paint(PdfGraphics g, GridLine hGridLine, GridLine vGridLine, Color color)
            {
                if (vGridLine.Type != GridLineType.Flat)
                {
                    foreach (Line line in LeftGridLines)
                    {
                        // For example, a line width of 2 and a left inset of 1 give a 1-wide
                        // stroke.
                        float width = (float)Math.Min(line.Width, (float)vGridLine.GetInsetLeft());
                        if (width > 0)
                        {
                            Color c = GetFirstColor(vGridLine);
                            Pen p;
                            if (c.IsEmpty)
                            {
                                p = new Pen(color, width);
                            }
                            else
                            {
                                p = new Pen(c, width);
                            }
                            // Left lines are painted inward from their X.
                            PaintVerticalLine(g, p, line.StartPoint.X, line.StartPoint.Y, width, line.EndPoint.Y - line.StartPoint.Y);
                            // Each pen is disposed right after its stroke.
                            p.Dispose();
                        }
                    }
                }
                if (hGridLine.Type != GridLineType.Flat)
                {
                    foreach (Line line in TopGridLines)
                    {
                        float height = (float)Math.Min(line.Height, (float)hGridLine.GetInsetTop());
                        if (height > 0)
                        {
                            Color c = GetFirstColor(hGridLine);
                            Pen p;
                            if (c.IsEmpty)
                            {
                                p = new Pen(color, height);
                            }
                            else 
                            {
                                p = new Pen(c, height);
                            }
                            PaintHorizontalLine(g, p, line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X - line.StartPoint.X, height);
                            p.Dispose();
                        }
                    }
                }

                foreach (Line line in RightGridLines)
                {
                    float width = (float)Math.Min(line.Width, (float)vGridLine.GetInsetRight());
                    if (width > 0)
                    {
                        Color c = GetSecondColor(vGridLine);
                        Pen p;
                        if (c.IsEmpty)
                        {
                            p = new Pen(color, width);
                        }
                        else
                        {
                            p = new Pen(c, width);
                        }
                        // Right lines are painted inward from the right edge, so the stroke covers
                        // X - width to X.
                        PaintVerticalLine(g, p, line.StartPoint.X - width, line.StartPoint.Y, width, line.EndPoint.Y - line.StartPoint.Y);
                        p.Dispose();
                    }
                }
                foreach (Line line in BottomGridLines)
                {
                    float height = (float)Math.Min(line.Height, (float)hGridLine.GetInsetBottom());
                    if (height > 0)
                    {
                        Color c = GetSecondColor(hGridLine);
                        Pen p;
                        if (c.IsEmpty)
                        {
                            p = new Pen(color, height);
                        }
                        else
                        {
                            p = new Pen(c, height);
                        }
                        // Bottom lines sit above their Y and cover Y - height to Y.
                        PaintHorizontalLine(g, p, line.StartPoint.X, line.StartPoint.Y - height, line.EndPoint.X - line.StartPoint.X, height);
                        p.Dispose();
                    }
                }
            }

            /// <summary>
            /// Colour for the left and top sides. Raised and Lowered swap highlight and shadow
            /// between this method and GetSecondColor. Flat gives Color, while None and any other
            /// type give Empty, which Paint replaces with its color argument.
            /// </summary>
            private Color GetFirstColor(GridLine gridLine)
            {
                if (gridLine.Type == GridLineType.None)
                {
                    return Color.Empty;
                }
                else if (gridLine.Type == GridLineType.Flat)
                {
                    return gridLine.Color;
                }
                else if (gridLine.Type == GridLineType.Raised)
                {
                    return gridLine.HighlightColor;
                }
                else if (gridLine.Type == GridLineType.Lowered)
                {
                    return gridLine.ShadowColor;
                }
                return Color.Empty;
            }

            /// <summary>
            /// Colour for the right and bottom sides: the shadow for Raised, the highlight for
            /// Lowered, and Color for Flat.
            /// </summary>
            private Color GetSecondColor(GridLine gridLine)
            {
                if (gridLine.Type == GridLineType.None)
                {
                    return Color.Empty;
                }
                else if (gridLine.Type == GridLineType.Flat)
                {
                    return gridLine.Color;
                }
                else if (gridLine.Type == GridLineType.Raised)
                {
                    return gridLine.ShadowColor;
                }
                else if (gridLine.Type == GridLineType.Lowered)
                {
                    return gridLine.HighlightColor;
                }
                return Color.Empty;
            }

            /// <summary>
            /// The pen is centred on the drawn line, so drawing at y + height / 2 fills the band
            /// from y to y + height. For example, y 10 with height 2 draws at 11 with a 2-wide pen.
            /// </summary>
            private void PaintHorizontalLine(PdfGraphics g, Pen p, float x, float y, float width, float height)
            {
                g.DrawLine(p, x, y + height / 2, x + width, y + height / 2);
            }
            /// <summary>
            /// Applies the same centring along X for vertical strokes.
            /// </summary>
            private void PaintVerticalLine(PdfGraphics g, Pen p, float x, float y, float width, float height)
            {
                g.DrawLine(p, x + width / 2, y, x + width / 2, y + height);
            }
        }
        #endregion

        #region Background
        /// <summary>
        /// Turns an image URL into a local file path, or returns null when it cannot. With a Site,
        /// the designer state key "SpreadDesigner_AppPath" supplies the root and the URL is
        /// resolved against it. Without a Site, the page's Server.MapPath is used. When a Site is
        /// set, a failure never falls back to Server.MapPath.
        /// </summary>
        internal static string MapPath(RalraNo spread, string url)
        {
            if (spread != null && url != null)
            {
                if (spread.Site != null)
                {
                    // in design mode
                    IComponentDesignerStateService svc = 
                        spread.Site.GetService(typeof(IComponentDesignerStateService)) as IComponentDesignerStateService;
                    if (svc != null)
                    {
                        string path = (string)svc.GetState(spread, "SpreadDesigner_AppPath");
                        if (path != null)
                        {
                            // A leading "~" and the character after it are removed, so
                            // "~/img/a.png" becomes "img/a.png". A two-character URL such as "~/"
                            // is kept as it is.
                            if (url.StartsWith("~") && url.Length > 2)
                            {
                                url = url.Substring(2);
                            }

                            Uri root;
                            if (Uri.TryCreate(path, UriKind.Absolute, out root))
                            {
                                path = root.AbsoluteUri;
                                // The trailing slash makes the URL resolve inside the root folder;
                                // without it, the root's last folder name would be replaced.
                                if (!path.EndsWith("/"))
                                {
                                    path += '/';
                                }

                                if (Uri.TryCreate(new Uri(path), url, out root))
                                {
                                    return root.LocalPath;
                                }
                            }
                        }
                    }
                }
                else if (spread.Page != null && spread.Page.Server != null)
                {
                    return spread.Page.Server.MapPath(url);
                }
            }
            return null;
        }

        /// <summary>
        /// Paints a background image into rect on gPDF and returns whether anything was drawn.
        /// Nothing happens without an enabled, non-empty background and a page with a Server. Every
        /// exception is swallowed, and the result stays false unless a draw had already finished.
        /// </summary>
        internal static bool PaintBackground(PdfGraphics gPDF, RectangleF rect, Background bg, Page page, RalraNo spread)
        {
            if (bg == null || !bg.Enable || bg.IsEmpty || page == null || page.Server == null)
            {
                return false;
            }

            bool painted = false;
            if (bg.BackgroundImageUrl != null && bg.BackgroundImageUrl.Length > 0)
            {
                System.Drawing.Image img = null;
                // URLs containing either client path marker are not loaded from disk. img stays
                // null for them, so the request goes to the PrintExternalImage event.
                try
                {
                    // skip spread image.
                    if (!bg.BackgroundImageUrl.Contains(Background.SPREAD_CLIENT_PATH) &&
                        !bg.BackgroundImageUrl.Contains(Background.SPREAD_CLIENT_PATH2))
                    {
                        // try get the image from file system
                        try
                        {
                            // Server.MapPath should look for the image in the document root directory.
                            string filePath = MapPath(spread, bg.BackgroundImageUrl);
                            // The path returned by MapPath is tried first; any exception here
                            // leads to trying the URL itself as a file path.
                            img = System.Drawing.Image.FromFile(filePath);
                        }
                        catch (Exception)
                        {
                            // try the physical File path directly. Sometimes MapPath will also fail this.
                            try
                            {
                                string filePath = bg.BackgroundImageUrl;
                                if (filePath.StartsWith("file:", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    filePath = filePath.Substring(5);
                                    while (filePath.Length > 0 && (filePath[0] == '/'))
                                    {
                                        filePath = filePath.Substring(1);
                                    }
                                }

                                img = System.Drawing.Image.FromFile(filePath);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // The image area is moved 1 unit right and down; its width and height stay the
                    // same.
                    rect.X += 1;
                    rect.Y += 1;
                    if (img != null)
                    {

                        // The image is tiled with a TextureBrush over a white bitmap the size of
                        // rect, and the bitmap is drawn at the truncated integer position. A rect
                        // under 1 unit in either dimension makes the Bitmap constructor throw, and
                        // the outer catch swallows that.
                        using (System.Drawing.Image bmp = new Bitmap((int)rect.Width, (int)rect.Height))
                        {

                            using (Graphics bgGraphics = Graphics.FromImage(bmp))
                            {
                                using (TextureBrush brush = new TextureBrush(img))
                                {
                                    bgGraphics.Clear(Color.White);

                                    bgGraphics.FillRectangle(brush, 0, 0, (int)rect.Width, (int)rect.Height);

                                    gPDF.DrawImage(bmp, (int)rect.X, (int)rect.Y);
                                }
                            }
                        }
                        painted = true;
                    }
                    else if (spread != null)
                    {
                        // With no image loaded, the PrintExternalImage event lets a handler supply
                        // one. The event receives a rectangle of the image's size at origin 0, 0,
                        // together with the URL.
                        PrintExternalImageEventArgs e = new PrintExternalImageEventArgs(spread,
                            new Rectangle(0, 0, (int)rect.Width, (int)rect.Height), bg.BackgroundImageUrl);
                        spread.OnPrintExternalImage(e);
                        if (e.Image != null)
                        {
                            // The handler's image is drawn but not disposed here; only img is
                            // disposed, in the finally block.
                            gPDF.DrawImage(e.Image, (int)rect.X, (int)rect.Y);
                            painted = true;
                        }
                        else
                        {
                            painted = false;
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (img != null)
                    {
                        img.Dispose();
                    }
                }
            }
            return painted;
        }
        #endregion

        #region Font
        /// <summary>
        /// Get Font object from FontInfo object based on pixel per inch = 96
        /// </summary>
        public static Font GetFontFromFontInfo(FontInfo info, StyleInfo defaultStyle)
        {
            // Builds a GDI+ Font from info, or from defaultStyle's font when info is null, and
            // returns an 8-size "System" font whenever neither yields a font. An empty info.Name
            // is filled in on the passed object itself, along with a default Size when none is
            // set. The resource manager supplies the default font names.
            System.Resources.ResourceManager rm = FarPoint.Excel.ExcelFileHandler.GetResources();

            FontStyle fs;
            Font ret = null;
            if (info != null)
            {
                fs = (FontStyle)((info.Bold ? FontStyle.Bold : 0) |
                    (info.Italic ? FontStyle.Italic : 0) |
                    (info.Strikeout ? FontStyle.Strikeout : 0) |
                    (info.Underline ? FontStyle.Underline : 0));

                if (info.Name == null || info.Name.Length == 0)
                {
                    int LCID;
                    LCID = System.Globalization.CultureInfo.CurrentCulture.LCID;
                    // The low byte of the current culture's LCID chooses between the resource's US
                    // and Japan default names. 0x11 picks the Japan name with 10.5 points; every
                    // other value picks the US name with 8.5 points.
                    if ((LCID & 0xff) == 0x09)
                    {
                        info.Name = rm.GetString("DefaultFontNameUS");
                        if (info.Size.IsEmpty)
                            info.Size = new FontUnit(new Unit(8.5, UnitType.Point));
                    }
                    else if ((LCID & 0xff) == 0x11)
                    {
                        info.Name = rm.GetString("DefaultFontNameJapan");
                        if (info.Size.IsEmpty)
                            info.Size = new FontUnit(new Unit(10.5, UnitType.Point));
                    }
                    else
                    {
                        info.Name = rm.GetString("DefaultFontNameUS");
                        if (info.Size.IsEmpty)
                            info.Size = new FontUnit(new Unit(8.5, UnitType.Point));
                    }
                }

                // For a NotSet size, ConvertFontSizeToPixel returns its starting value of 16.
                if (info.Size.Type == FontSize.NotSet)
                {
                    string fontName = info.Name;
                    float fontSize = ConvertFontSizeToPixel(info.Size);
                    if (fontSize == 0)
                        fontSize = defaultFontSize;
                    if (fontName != null && fontName.Length > 0)
                    {
                        ret = CreateFont(fontName, fontSize, fs);
                    }
                    else
                    {
                        ret = null;
                    }
                }
                else
                {
                    ret = CreateFont(info.Name, ConvertFontSizeToPixel(info.Size), fs);
                }
            }
            else if (defaultStyle != null)
            {
                fs = (FontStyle)((defaultStyle.Font.Bold ? FontStyle.Bold : 0) |
                    (defaultStyle.Font.Italic ? FontStyle.Italic : 0) |
                    (defaultStyle.Font.Strikeout ? FontStyle.Strikeout : 0) |
                    (defaultStyle.Font.Underline ? FontStyle.Underline : 0));

                // The default style produces a font only with a name and a positive size value.
                if (defaultStyle.Font.Name != null && defaultStyle.Font.Size.Unit.Value > 0)
                {
                    ret = CreateFont(defaultStyle.Font.Name, ConvertFontSizeToPixel(defaultStyle.Font.Size), fs);
                }
                else
                {
                    ret = null;
                }
            }
            else
            {
                ret = null;
            }
            if (ret == null)
                return new Font("System", 8);
            return ret;
        }

        /// <summary>
        /// Maps a FontUnit to a whole number used as the font size. Named sizes map to fixed
        /// values, an AsUnit size is converted from its unit at 96 per inch, and NotSet or any
        /// unknown type gives 16.
        /// </summary>
        private static float ConvertFontSizeToPixel(FontUnit unitSize)
        {
            float size = 16;

            // the value is based on Font Size
            if (unitSize.Type != FontSize.NotSet &&
                unitSize.Type != FontSize.AsUnit)
            {
                switch (unitSize.Type)
                {
                    case FontSize.XXSmall:
                        size = 7;
                        break;
                    case FontSize.XSmall:
                        size = 9;
                        break;
                    case FontSize.Smaller:
                        size = 11;
                        break;
                    case FontSize.Small:
                        size = 12;
                        break;
                    case FontSize.Medium:
                        size = 13;
                        break;
                    case FontSize.Large:
                        size = 17;
                        break;
                    case FontSize.Larger:
                        size = 15;
                        break;
                    case FontSize.XLarge:
                        size = 22;
                        break;
                    case FontSize.XXLarge:
                        size = 36;
                        break;
                    default:
                        size = 16;
                        break;
                }
            }
            // the value is based on exact unit
            if (unitSize.Type == FontSize.AsUnit)
            {
                switch (unitSize.Unit.Type)
                {
                    case UnitType.Pixel:
                        size = (float)Math.Round(unitSize.Unit.Value);
                        break;
                    case UnitType.Point:
                        // For example, 8.5 points give round(8.5 * 1.33) = round(11.305) = 11.
                        size = (float)Math.Round(unitSize.Unit.Value * 1.33f);
                        break;
                    case UnitType.Em:
                        size = (float)Math.Round(unitSize.Unit.Value * 13);
                        break;
                    case UnitType.Percentage:
                        // For example, 150 percent gives round(150 * 13 / 100) = round(19.5) = 20.
                        size = (float)Math.Round(unitSize.Unit.Value * 13 / 100);
                        break;
                    case UnitType.Ex:
                        size = (float)Math.Round(unitSize.Unit.Value * 6);
                        break;
                    case UnitType.Inch:
                        size = (float)Math.Round(unitSize.Unit.Value * 96);
                        break;
                    case UnitType.Cm:
                        // For example, 1 cm gives round(96 / 2.54) = round(37.8) = 38.
                        size = (float)Math.Round(unitSize.Unit.Value * 96 / 2.54f);
                        break;
                    case UnitType.Mm:
                        size = (float)Math.Round(unitSize.Unit.Value * 96 / 25.4f);
                        break;
                    case UnitType.Pica:
                        size = (float)Math.Round(unitSize.Unit.Value * 16);
                        break;
                    default:
                        size = 16;
                        break;
                }
            }
            return size;
        }

        /// <summary>
        /// Create a font by a specific font name and size.
        /// </summary>
        /// <param name="fontName">The spread font name.</param>
        /// <param name="size">The spread font size.</param>
        /// <param name="fs">The font style.</param>
        /// <returns>Font object.</returns>
        private static Font CreateFont(string fontName, float size, FontStyle fs)
        {
            // Tries the requested style first, with the size in points. If that throws, the family
            // is opened and the first style it supports among Regular, Bold, Italic, Strikeout and
            // Underline is used instead of the requested one. Returns null when both attempts fail
            // or the family supports none of those styles; GetFontFromFontInfo then substitutes
            // its System font.
            Font ret = null;
            try
            {
                fontName = fontName.Trim();
                // fix bug with float type, the unit in new font (name,size) is unit-DPI,
                // we need to replace the unit to point which is based on 72 DPI
                ret = new Font(fontName, size, fs, GraphicsUnit.Point);
            }
            catch
            {
                try
                {
                    FontFamily family = new FontFamily(fontName);
                    // fix bug with float type, the unit in new font (name,size) is unit-DPI,
                    // we need to replace the unit to point which is based on 72 DPI
                    if (family.IsStyleAvailable(FontStyle.Regular))
                    {
                        ret = new Font(fontName, size, FontStyle.Regular, GraphicsUnit.Point);
                    }
                    else if (family.IsStyleAvailable(FontStyle.Bold))
                    {
                        ret = new Font(fontName, size, FontStyle.Bold, GraphicsUnit.Point);
                    }
                    else if (family.IsStyleAvailable(FontStyle.Italic))
                    {
                        ret = new Font(fontName, size, FontStyle.Italic, GraphicsUnit.Point);
                    }
                    else if (family.IsStyleAvailable(FontStyle.Strikeout))
                    {
                        ret = new Font(fontName, size, FontStyle.Strikeout, GraphicsUnit.Point);
                    }
                    else if (family.IsStyleAvailable(FontStyle.Underline))
                    {
                        ret = new Font(fontName, size, FontStyle.Underline, GraphicsUnit.Point);
                    }
                }
                catch
                {
                }
            }
            return ret;
        }
        #endregion
    }
}
