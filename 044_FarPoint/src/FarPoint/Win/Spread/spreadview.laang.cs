/*
 * Paints one pane of a sheet onto a printed page or a PDF target. The method first returns early
 * for panes with nothing to show. Otherwise it builds the pane's row segments, column segments,
 * merged blocks and rotation data. It then computes the pane's page rectangle, clips to it and
 * records it in regionBounds. Next it draws the background image, the outer grid edges, every
 * row's cells and any preview rows, and fills the page area left to the right of and below the
 * content. When the context carries a PdfGraphics, output goes there, and rotated runs, background
 * images and preview rows are first rendered into bitmaps. Otherwise everything draws on the plain
 * Graphics. The layout is shared with the other painters through the context's caches and through
 * LayoutCache._i, which is set before the cells are painted and cleared afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// The code tests rowPane and columnPane for -1, 0 and 1, and adding one maps them to slots
        /// 0 to 2 of regionBounds. For example, rowPane -1 with columnPane 0 stores the clip
        /// rectangle in regionBounds[0, 1].
        /// </summary>
        private void PaintPrintRegion(CellPaintingContext context, SheetView sheet, int rowPane, int columnPane, ref Rectangle[,] regionBounds)
        {
            Graphics graphics = context.Graphics;
            // Column measuring prefers the buffer graphics and falls back to the output graphics
            // when the context has no buffer.
            Graphics measureGraphics = context.BufferGraphics;
            if (measureGraphics == null)
                measureGraphics = graphics;
            // A non-null pdfGraphics selects the PDF drawing path in every branch below.
            FarPoint.PDF.PdfGraphics pdfGraphics = context.PdfTarget;
            // Removing the handler before adding it means repeated calls never leave two
            // GetCustomIcon subscriptions on the sheet. The last statement of the method removes
            // it again.
            sheet.CustomIconRequested -= new FarPoint.Win.Spread.GetCustomIconHandler(GetCustomIcon);
            sheet.CustomIconRequested += new FarPoint.Win.Spread.GetCustomIconHandler(GetCustomIcon);
            // The sheet's position in its workbook's Sheets collection indexes the layout cache's
            // per-sheet arrays in the checks below.
            int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            // The leading row pane is skipped when this sheet's _n entry is 0 and its _m entry is
            // -1.
            if (rowPane == -1 && this.spreadControl.LayoutCache._n[sheetIndex] == 0 && this.spreadControl.LayoutCache._m[sheetIndex] == -1)
            {
                return;
            }
            // The trailing row pane only exists when the sheet has frozen trailing rows.
            if (rowPane == 1 && sheet.FrozenTrailingRowCount == 0)
            {
                return;
            }
            // The leading column pane is skipped on the same kind of test, using the _o and _k
            // entries.
            if (columnPane == -1 && this.spreadControl.LayoutCache._o[sheetIndex] == 0 && this.spreadControl.LayoutCache._k[sheetIndex] == -1)
            {
                return;
            }
            // The trailing column pane only exists when the sheet has frozen trailing columns.
            if (columnPane == 1 && sheet.FrozenTrailingColumnCount == 0)
            {
                return;
            }
            GridLine horizontalGridLine = sheet.HorizontalGridLine;
            GridLine gridLine = sheet.VerticalGridLine;
            bool rightToLeft = this.IsRightToLeft();
            int paintRowHeaderStart = 0;
            int paintRowFooterStart = 0;
            int rowHeaderWidthWithRowHeaderSpan = 0;
            int paintColumnFooterStart = 0;
            // These header and footer start values are passed unchanged to every cell and run
            // painter below, and they also feed the collapsed border sizes.
            this.GetGridLineSizes(sheet, gridLine, horizontalGridLine, out rowHeaderWidthWithRowHeaderSpan, out paintRowHeaderStart, out paintRowFooterStart, out paintColumnFooterStart);
            int leftInset = 0;
            int rightInset = 0;
            int topInset = 0;
            // The three insets widen the PDF background clip and each cell frame, so that
            // collapsed borders on the pane's edges are not cut off.
            this.GetCollapsedBorderSizes(paintRowHeaderStart, paintRowFooterStart, paintColumnFooterStart, out leftInset, out rightInset, out topInset);
            int defaultRowHeaderColumnWidth = this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            int defaultColumnHeaderRowHeight = this.spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            // The centre column pane reuses the columns cached on the context, which this method
            // stores there further down. The leading and trailing panes always rebuild their
            // columns.
            AxisBandList columns = (columnPane == 0) ? context.columnCache : null;
            if (columns == null)
            {
                columns = this.BuildColumnPrintSegments(context, measureGraphics, sheet, columnPane);
            }
            // Rows are rebuilt on every call; there is no row reuse like the column reuse above.
            SegmentList rows = this.BuildRowPrintSegments(context, sheet, rowPane);
            // The rotation cache is built from the pane's rows at the printer scale. Its RowRuns
            // and ColumnRuns are queried row by row to find rotated or overflowing text runs.
            TextRotationCache rotationCache = this.CreateDiagonalLine(graphics, measureGraphics, sheet, rows, sheet.PrintInfo.p_i);
            AxisBandList allColumns = null;
            List<CellSpan> spans = new List<CellSpan>();
            // For the centre column pane only, allColumns also holds the segments of column pane
            // -1. Cell painters receive it next to the pane's own columns.
            if (columnPane == 0)
            {
                allColumns = this.BuildColumnPrintSegments(context, measureGraphics, sheet, -1);
            }
            // spanList holds the merged cell blocks for this pane. Cells look up their span in it,
            // and it is filtered to the pane rectangle once the bounds are known.
            SpanList2 spanList = this.BuildCellPrintBlocks(context, sheet, rowPane, columnPane, rows, columns, rotationCache, this.DefaultCellType);
            SheetSegment row;
            AxisBand column;
            CellSpan span;
            GraphicsState gstate = null;
            Appearance appearance = new Appearance();
            // When printing to PDF, the appearance skips serialization and takes the PDF quality
            // mode as its render quality.
            bool showColor = sheet.PrintInfo.PrintToPdf;
            appearance.skipSerialize = sheet.PrintInfo.PrintToPdf;
            if (showColor)
            {
                appearance.renderQuality = sheet.PrintInfo.PdfQualityMode;
            }
            float printerScaleFactor = sheet.PrintInfo.p_i;
            float formulaScaleFactor = sheet.Worksheet.View.DisplayFormulas ? (printerScaleFactor * 2f) : printerScaleFactor;
            // The image cache starts empty on each call, is created lazily, and is passed by
            // reference to PaintPrintCell, which can add images to it. Its images are disposed
            // after the rows are painted.
            Hashtable imageCache = null;
            bool isPdfExport = this.spreadControl.IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
            // When color printing is off, the appearance renders in grayscale.
            appearance.IsGrayscale = !sheet.PrintInfo.ShowColor;
            // The first visible column is passed to every cell painter as the print offset.
            int prinOffset = this.GetFirstVisibleColumn();
            Rectangle bounds;
            // Left-to-right bounds: the X coordinate adds bg and Y adds bh, or the first-page or
            // odd-page offsets. A pane at -1 on an axis takes ak, al, am and an; other panes take
            // the ae, _bf or _bg rectangle. PDF export always uses ae. Otherwise _bf and the
            // _cf/_dx values apply when the first page differs and at is 0, and _bg with _cg/_dy
            // apply when odd and even pages differ and at is odd. Example: columnPane 0, ae.X 100
            // and bg 20 give X = 120.
            if (this.IsLeftToRight())
            {
                if (isPdfExport)
                {
                    bounds = new Rectangle((columnPane == -1) ? sheet.PrintInfo.ak + ((int)sheet.PrintInfo.bg) : ((int)sheet.PrintInfo.ae.X) + ((int)sheet.PrintInfo.bg), (rowPane == -1) ? sheet.PrintInfo.al + ((int)sheet.PrintInfo.bh) : ((int)sheet.PrintInfo.ae.Y) + ((int)sheet.PrintInfo.bh), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo.ae.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo.ae.Height));
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheet.PrintInfo.at == 0)
                {
                    bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak + ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo._bf.X) + ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo._cf + ((int)sheet.PrintInfo._dx)) : (((int)sheet.PrintInfo._bf.Y) + ((int)sheet.PrintInfo._dx)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo._bf.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo._bf.Height));
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((sheet.PrintInfo.at % 2) == 1))
                {
                    bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak + ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo._bg.X) + ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo._cg + ((int)sheet.PrintInfo._dy)) : (((int)sheet.PrintInfo._bg.Y) + ((int)sheet.PrintInfo._dy)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo._bg.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo._bg.Height));
                }
                else
                {
                    bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak + ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo.ae.X) + ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo.al + ((int)sheet.PrintInfo.bh)) : (((int)sheet.PrintInfo.ae.Y) + ((int)sheet.PrintInfo.bh)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo.ae.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo.ae.Height));
                }
            }
            else if (isPdfExport)
            {
                bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak - ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo.ae.X) - ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo.al + ((int)sheet.PrintInfo.bh)) : (((int)sheet.PrintInfo.ae.Y) + ((int)sheet.PrintInfo.bh)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo.ae.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo.ae.Height));
            }
            else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheet.PrintInfo.at == 0)
            {
                bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak - ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo._bf.X) - ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo._cf + ((int)sheet.PrintInfo._dx)) : (((int)sheet.PrintInfo._bf.Y) + ((int)sheet.PrintInfo._dx)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo._bf.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo._bf.Height));
            }
            else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && ((sheet.PrintInfo.at % 2) == 1))
            {
                bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak - ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo._bg.X) - ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo._cg + ((int)sheet.PrintInfo._dy)) : (((int)sheet.PrintInfo._bg.Y) + ((int)sheet.PrintInfo._dy)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo._bg.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo._bg.Height));
            }
            else
            {
                bounds = new Rectangle((columnPane == -1) ? (sheet.PrintInfo.ak - ((int)sheet.PrintInfo.bg)) : (((int)sheet.PrintInfo.ae.X) - ((int)sheet.PrintInfo.bg)), (rowPane == -1) ? (sheet.PrintInfo.al + ((int)sheet.PrintInfo.bh)) : (((int)sheet.PrintInfo.ae.Y) + ((int)sheet.PrintInfo.bh)), (columnPane == -1) ? sheet.PrintInfo.am : ((int)sheet.PrintInfo.ae.Width), (rowPane == -1) ? sheet.PrintInfo.an : ((int)sheet.PrintInfo.ae.Height));
            }
            // The state saved here is restored at the end of whichever branch runs, which undoes
            // the pane clip set just below.
            gstate = graphics.Save();
            // The PDF target takes the pane rectangle as its clip directly. The plain Graphics
            // intersects it with the clip it already had, so the pane never draws outside the
            // caller's region.
            if (pdfGraphics != null)
            {
                pdfGraphics.SetClip(bounds);
            }
            else
            {
                graphics.IntersectClip(bounds);
            }
            regionBounds[rowPane + 1, columnPane + 1] = bounds;
            // Only the spans that overlap the pane rectangle are handed to the range and run
            // painters.
            spans = this.GetSpansInRectangle(bounds, spanList);
            // Publishing the pane's rows, columns, merged blocks and pane offsets on the context
            // gives PaintSheetSection, LayoutHeader and GetPreviewBounds this pane's layout. It
            // also lets a later call for column pane 0 reuse columnCache.
            context.rowCache = rows;
            context.columnCache = columns;
            context.mergeState = spanList;
            context.firstRowOffset = rowPane;
            context.firstColumnOffset = columnPane;
            ExtraRendererSettings settings2;
            // In flatten style mode, a renderer settings object bound to this context is created
            // once and passed by reference to each PaintPrintCell call. Otherwise null is passed.
            if (sheet.Worksheet.p_f.IsFlattenStyleMode())
            {
                settings2 = new ExtraRendererSettings(sheet, PaintingLocation.Viewport, 0, 0, (IPrePaintTextConditionalFormattingRule)null);
                settings2.p_a = context;
            }
            else
            {
                settings2 = null;
            }
            Rectangle backgroundArea = Rectangle.Empty;
            // The background area is the part of the pane rectangle covered by the pane's rows and
            // columns. It is empty when they do not reach into the bounds.
            backgroundArea = this.GetIntersectionRect(rows, columns, bounds);
            // A background image is drawn only when the area is non-empty, the sheet has an image,
            // and the sheet has no child relations.
            bool drawBackground = !backgroundArea.IsEmpty && (sheet.BackgroundImage != null) && (sheet.ChildRelationCount == 0);
            if (drawBackground)
            {
                Point location = Point.Empty;
                Rectangle bounds2 = Rectangle.Empty;
                // ComputeRangeBounds provides the image origin in location and the range rectangle
                // in bounds2. Both are computed at the printer scale on both axes.
                this.ComputeRangeBounds(sheet, rows, columns, printerScaleFactor, printerScaleFactor, rightToLeft, out bounds2, out location, rowPane, columnPane);
                if (pdfGraphics == null)
                {
                    // On the plain Graphics, the image is drawn straight into the background area,
                    // which serves as both the destination and the clip.
                    this.DrawImageLayout(graphics, sheet.BackgroundImage, sheet.BackgroundImageLayout, sheet.DefaultStyle.BackColor, backgroundArea, backgroundArea, location, rightToLeft, sheet.PrintInfo.ShowColor);
                }
                else
                {
                    // For PDF, the origin is made relative to the range rectangle, so a bitmap
                    // drawn from (0,0) lines up on the page. Example: bounds2 at (50,40) and
                    // location (60,45) give (10,5).
                    location.Offset(-bounds2.Location.X, -bounds2.Location.Y);
                    Bitmap image = new Bitmap(backgroundArea.Width, backgroundArea.Height);
                    using (Graphics imageGraphics = Graphics.FromImage(image))
                    {
                        int fontSmoothingType;
                        // The bitmap is filled with white first, so any part the image layout
                        // leaves uncovered is not transparent in the PDF.
                        imageGraphics.FillRectangle(Brushes.White, 0, 0, backgroundArea.Width, backgroundArea.Height);
                        // If reading the system font smoothing type throws, it stays 1 and no
                        // smoothing is set. A value of 2 turns on antialiasing and ClearType grid
                        // fitting.
                        fontSmoothingType = 1;
                        try
                        {
                            fontSmoothingType = SystemInformation.FontSmoothingType;
                        }
                        catch { }
                        if (fontSmoothingType == 2)
                        {
                            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                            imageGraphics.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        }
                        // GDI text rendering overrides the smoothing choice with AntiAliasGridFit.
                        if (global::FarPoint.Win.Text.TextHelper.UseGDITextRendering)
                        {
                            imageGraphics.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        }
                        Rectangle clip = new Rectangle(0, 0, backgroundArea.Width, backgroundArea.Height);
                        this.DrawImageLayout(imageGraphics, sheet.BackgroundImage, sheet.BackgroundImageLayout, sheet.DefaultStyle.BackColor, clip, clip, location, rightToLeft, sheet.PrintInfo.ShowColor);
                    }
                    if (imageCache == null)
                    {
                        imageCache = new Hashtable();
                    }
                    // The cache key joins the first row index and the first column index, for
                    // example "12:3". When the key already exists, the cached image is drawn
                    // instead of the new bitmap.
                    string key = rows[0].Index.ToString() + ":" + columns[0].Index.ToString();
                    if (!imageCache.ContainsKey(key))
                    {
                        imageCache.Add(key, image);
                        pdfGraphics.DrawImage(image, backgroundArea.Location);
                    }
                    else
                    {
                        pdfGraphics.DrawImage((Image)imageCache[key], backgroundArea.Location);
                    }
                }
            }
            bool collapseBorders = this.spreadControl.UsesEnhancedBorderCollapse();
            // For PDF with a non-empty area, the clip grows by the left, right and top insets, but
            // not at the bottom. Example: area (100,50,300,200) with insets 1, 2 and 1 becomes
            // (99,49,303,201). Grid lines are printed straight to the PDF only when borders are
            // not collapsed and the grid is shown.
            if ((pdfGraphics != null && backgroundArea.Width > 0) && (backgroundArea.Height > 0))
            {
                backgroundArea = new Rectangle(backgroundArea.X - leftInset, backgroundArea.Y - topInset, ((backgroundArea.Width + leftInset) + rightInset), backgroundArea.Height + topInset);
                pdfGraphics.SetClip(backgroundArea);
                if (!collapseBorders && sheet.PrintInfo.ShowGrid)
                {
                    this.PrintGridLines(pdfGraphics, sheet, horizontalGridLine, gridLine, rows, columns, spanList, bounds, rightToLeft);
                }
            }
            // With enhanced border collapse, the sheet section and the header layout are painted
            // before the cells. When the pane has no rows or columns, the header layout is not
            // done here.
            if (collapseBorders)
            {
                this.PaintSheetSection(context, true, false, true);
                if (((rows.Count > 0) && (columns.Count > 0)))
                {
                    this.LayoutHeader(context, true);
                }
            }
            // The painting branch needs at least one row and one column, since it indexes rows[0]
            // and columns[0]. An empty pane goes to the else branch, which only restores the state
            // and may fill the page.
            if ((rows.Count > 0) && (columns.Count > 0))
            {
                // LayoutCache._i holds the preview bounds while the cells are painted: it clips
                // the non-PDF path and is reset to empty at the end. The grid line width is passed
                // only under border collapse.
                this.spreadControl.LayoutCache._i = this.GetPreviewBounds(context, sheet, collapseBorders ? gridLine.Width : 0);
                // When preview rows are hidden, previewWidth stays 0, and that suppresses preview
                // painting below even if a row has Extra height.
                int previewWidth = 0;
                if (sheet.PreviewRowInfo.Visible)
                {
                    for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    {
                        previewWidth += columns[columnIndex].Size;
                    }
                }
                if (sheet.PrintInfo.ShowGrid)
                {
                    // With the border off and a header hidden (Hide, or Auto with the header
                    // invisible), nothing else draws that outer edge of the grid, so it is drawn
                    // here.
                    bool drawVerticalEdges = !sheet.PrintInfo.ShowBorder && (sheet.PrintInfo.ShowRowHeader == PrintHeader.Hide || sheet.PrintInfo.ShowRowHeader == PrintHeader.Auto && !sheet.RowHeader.Visible);
                    bool drawHorizontalEdges = !sheet.PrintInfo.ShowBorder && (sheet.PrintInfo.ShowColumnHeader == PrintHeader.Hide || sheet.PrintInfo.ShowColumnHeader == PrintHeader.Auto && !sheet.ColumnHeader.Visible);
                    // noneLine stands in for the direction that is not being drawn in each
                    // DrawGridLineBevel call.
                    GridLine noneLine = drawVerticalEdges | drawHorizontalEdges ? new GridLine(GridLineType.None) : null;
                    if (pdfGraphics == null && drawHorizontalEdges | drawVerticalEdges)
                    {
                        Rectangle edge = default(Rectangle);
                        // The edge starts at the first column in left-to-right layout and at the
                        // last column in right-to-left layout.
                        if (this.IsLeftToRight())
                        {
                            edge.X = columns[0].Start;
                        }
                        else
                        {
                            edge.X = columns[columns.Count - 1].Start;
                        }
                        edge.Y = rows[0].Origin;
                        // The edge height sums the row sizes, plus each row's Extra when preview
                        // rows are visible, and the width sums the column sizes. Example: rows of
                        // 20 and 20 with extras 10 and 0 give a height of 50.
                        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                        {
                            edge.Height += rows[rowIndex].Size;
                        }
                        if (sheet.PreviewRowInfo.Visible)
                        {
                            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                            {
                                edge.Height += rows[rowIndex].Extra;
                            }
                        }
                        for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                        {
                            edge.Width += columns[columnIndex].Size;
                        }
                        GraphicsState edgeState = graphics.Save();
                        Rectangle edgeClip = edge;
                        int verticalLeading = gridLine.LeadingInset();
                        int verticalTop = gridLine.TopInset();
                        int horizontalTrailing = horizontalGridLine.TrailingInset();
                        int horizontalBottom = horizontalGridLine.BottomInset();
                        // The edge moves up by the horizontal line's trailing and bottom insets,
                        // while the clip moves up only by the bottom inset. Both grow by the full
                        // sum. Example: with insets of 1 and 1 and Y 100, the edge starts at 98
                        // and the clip at 99, and both are 2 taller.
                        if (drawHorizontalEdges)
                        {
                            edge.Y = edge.Y - horizontalTrailing - horizontalBottom;
                            edge.Height = edge.Height + horizontalTrailing + horizontalBottom;
                            edgeClip.Y = edgeClip.Y - horizontalBottom;
                            edgeClip.Height = edgeClip.Height + horizontalTrailing + horizontalBottom;
                        }
                        // The vertical edges are widened to the left in the same way, using the
                        // vertical line's leading and top insets.
                        if (drawVerticalEdges)
                        {
                            edge.X = edge.X - verticalLeading - verticalTop;
                            edge.Width = edge.Width + verticalLeading + verticalTop;
                            edgeClip.X = edgeClip.X - verticalTop;
                            edgeClip.Width = edgeClip.Width + verticalLeading + verticalTop;
                        }
                        graphics.SetClip(edgeClip);
                        if (drawVerticalEdges)
                        {
                            // The left and right bevels are each as wide as the combined vertical
                            // insets and span the full edge height.
                            this.DrawGridLineBevel(graphics, edge.X, edge.Y, verticalLeading + verticalTop, edge.Height, noneLine, gridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
                            this.DrawGridLineBevel(graphics, edge.X + edge.Width, edge.Y, verticalLeading + verticalTop, edge.Height, noneLine, gridLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
                        }
                        if (drawHorizontalEdges)
                        {
                            // The top and bottom bevels are drawn, and the bottom one is widened
                            // by the vertical insets so that it meets the right bevel.
                            this.DrawGridLineBevel(graphics, edge.X, edge.Y, edge.Width, horizontalBottom + horizontalTrailing, horizontalGridLine, noneLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
                            this.DrawGridLineBevel(graphics, edge.X, edge.Y + edge.Height, edge.Width + verticalLeading + verticalTop, horizontalBottom + horizontalTrailing, horizontalGridLine, noneLine, appearance.BackColor, rightToLeft, appearance.IsGrayscale);
                        }
                        graphics.Restore(edgeState);
                    }
                }
                // Conditional formatting is ignored for data models that support grouping, and
                // also when the sheet has no rules.
                bool hasConditionalFormatting = !(sheet.DataModel is IGroupSupport) && ((sheet.ConditionalFormatting != null) && (sheet.ConditionalFormatting.Count > 0));
                int count = columns.Count;
                // rangeRenderParams is shared by all rows of this pane and is cleared once the row
                // loop ends.
                Hashtable rangeRenderParams = new Hashtable();
                Region oldClip = null;
                // Only the plain Graphics path narrows the clip to the preview bounds; the old
                // clip is restored after the loop.
                if (pdfGraphics == null)
                {
                    oldClip = graphics.Clip;
                    graphics.IntersectClip(this.spreadControl.LayoutCache._i);
                }
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    row = rows[rowIndex];
                    // Rows that do not overlap the pane rectangle are skipped, including their
                    // preview rows.
                    if (row.OverlapsBody(bounds))
                    {
                        // The runs are looked up by row index, first column index and the number
                        // of column indexes the pane covers. Example: columns 5 to 9 give a length
                        // of 5. Both lists are null when there are no columns or no rotation
                        // cache.
                        List<OrderedEntry<RotatedRun>> rotatedRuns = count > 0 && rotationCache != null ? rotationCache.RowRuns.m_k(row.Index, columns[0].Index, columns[count - 1].Index - columns[0].Index + 1) : null;
                        List<OrderedEntry<ColumnRun>> columnRuns = count > 0 && rotationCache != null ? rotationCache.ColumnRuns.m_k(row.Index, columns[0].Index, columns[count - 1].Index - columns[0].Index + 1) : null;
                        bool hasRotatedRuns = rotatedRuns != null;
                        bool hasColumnRuns = columnRuns != null;
                        bool throughPrinting = false;
                        int firstColumn = 0;
                        int lastColumn = count - 1;
                        // On the PDF path, consecutive columns covered by rotated runs or column
                        // runs are gathered into one horizontal run and rendered as a single
                        // image. Other cells are painted one at a time, and any pending run is
                        // flushed first.
                        if (pdfGraphics != null)
                        {
                            int runStart = -1;
                            int runWidth = 0;
                            for (int columnIndex = 0; columnIndex < count; columnIndex++)
                            {
                                column = columns[columnIndex];
                                if (column.Intersects(bounds))
                                {
                                    int colIndex = column.Index;
                                    int rowIndex1 = row.Index;
                                    span = spanList.FindFirstSpan(rowIndex1, colIndex);
                                    bool outsideColumnRuns = true;
                                    bool outsideRotatedRuns = true;
                                    if (hasRotatedRuns)
                                    {
                                        for (int runIndex = 0; runIndex < rotatedRuns.Count; runIndex++)
                                        {
                                            OrderedEntry<RotatedRun> rotatedEntry = rotatedRuns[runIndex];
                                            RotatedRun rotatedRun = rotatedEntry.Value;
                                            // A rotated entry covers a column whose index lies
                                            // between FirstIndex and Extent inclusive. The first
                                            // covered column opens the run, and in right-to-left
                                            // layout the run starts at that column's right edge.
                                            if (rotatedEntry.FirstIndex <= colIndex && colIndex <= rotatedEntry.Extent)
                                            {
                                                if (runStart < 0)
                                                {
                                                    firstColumn = columnIndex;
                                                    runStart = column.Start;
                                                    if (rightToLeft)
                                                    {
                                                        runStart += column.Size;
                                                    }
                                                }
                                                runWidth += column.Size;
                                                outsideRotatedRuns = false;
                                                break;
                                            }
                                        }
                                    }
                                    // Column runs are checked only for columns outside every
                                    // rotated run, and they match on the exact column index.
                                    if (outsideRotatedRuns & hasColumnRuns)
                                    {
                                        for (int runIndex = 0; runIndex < columnRuns.Count; runIndex++)
                                        {
                                            OrderedEntry<ColumnRun> columnEntry = columnRuns[runIndex];
                                            ColumnRun columnRun = columnEntry.Value;
                                            if (columnRun.Index == colIndex)
                                            {
                                                if (runStart < 0)
                                                {
                                                    firstColumn = columnIndex;
                                                    runStart = column.Start;
                                                    if (rightToLeft)
                                                    {
                                                        runStart += column.Size;
                                                    }
                                                }
                                                runWidth += column.Size;
                                                outsideColumnRuns = false;
                                                break;
                                            }
                                        }
                                    }
                                    // The column belongs to no run, so any open run is flushed
                                    // before the cell is painted. In right-to-left layout the
                                    // start moves left by the run width. Example: Start 200, Size
                                    // 50 and a total width 100 give 250 - 100 = 150.
                                    if (outsideColumnRuns & outsideRotatedRuns)
                                    {
                                        if (runStart > -1)
                                        {
                                            if (rightToLeft)
                                            {
                                                runStart -= runWidth;
                                            }
                                            // The run image is drawn at the row's origin and
                                            // disposed right away; a null result draws nothing.
                                            Image runImage = this.RenderCellRunImage(sheet, runStart, runWidth, columns, allColumns, spanList, false, ref throughPrinting, ref firstColumn, ref lastColumn, bounds, row.Index, row, SpanKind.Unbounded, leftInset, rightInset, topInset, -2, -2, rowPane, columnPane, sheet, this.spreadControl, false, this.defaultVisualStyles, -1, -1, hasConditionalFormatting, hasRotatedRuns, hasColumnRuns, rotatedRuns, columnRuns, printerScaleFactor, gridLine, horizontalGridLine, null, false, SelectionStyles.None, null, OperationMode.Normal, rightToLeft, paintRowHeaderStart, paintRowFooterStart, rowHeaderWidthWithRowHeaderSpan, paintColumnFooterStart, prinOffset, -1, -1, -1, -1, false, false, drawBackground, rangeRenderParams, rows, spans);
                                            if (runImage != null)
                                            {
                                                pdfGraphics.DrawImage(runImage, runStart, row.Origin);
                                                runImage.Dispose();
                                            }
                                        }
                                        // Resetting the run start to -1 marks that no run is open
                                        // for the next columns.
                                        runStart = -1;
                                        runWidth = 0;
                                        int cellLeft = 0;
                                        int cellTop = 0;
                                        int cellRight = 0;
                                        int cellBottom = 0;
                                        Rectangle cellClip = Rectangle.Empty;
                                        GraphicsState cellState = null;
                                        int exiLeft = 0;
                                        int exiTop = 0;
                                        int exiRight = 0;
                                        // ComputeCellFrame fills the cell clip, the cell edges and
                                        // the extra insets, and may change span, rowIndex1 and
                                        // colIndex through their references.
                                        this.ComputeCellFrame(graphics, pdfGraphics, spanList, row, column, ref span, leftInset, rightInset, topInset, backgroundArea, ref cellClip, ref rowIndex1, ref colIndex, ref cellLeft, ref cellTop, ref cellRight, ref cellBottom, ref exiLeft, ref exiRight, ref exiTop);
                                        // A cell without a span saves the graphics state and
                                        // restores it after painting. A spanned cell replaces the
                                        // PDF clip with its own frame, and the clip is reset to
                                        // the background area afterwards.
                                        if (span == null || pdfGraphics == null)
                                        {
                                            cellState = graphics.Save();
                                            if (span != null && pdfGraphics == null)
                                            {
                                                graphics.IntersectClip(new Rectangle(column.Start - exiLeft, row.Origin - exiTop, column.Size + exiLeft + exiRight, row.Size + exiTop));
                                            }
                                        }
                                        else
                                        {
                                            pdfGraphics.SetClip(cellClip, CombineMode.Replace);
                                        }
                                        // The image cache and the renderer settings go by
                                        // reference, so images and settings carry over between
                                        // cells of the pane.
                                        this.PaintPrintCell(graphics, sheet, rowPane, columnPane, pdfGraphics, columns, spanList, row, column, span, leftInset, rightInset, topInset, rowIndex1, colIndex, cellLeft, cellTop, cellRight, cellBottom, appearance, ref imageCache, prinOffset, allColumns, paintRowHeaderStart, paintRowFooterStart, rowHeaderWidthWithRowHeaderSpan, paintColumnFooterStart, cellState, horizontalGridLine, gridLine, rightToLeft, backgroundArea, cellClip, drawBackground, printerScaleFactor, bounds, ref settings2);
                                        if (span == null || pdfGraphics == null)
                                        {
                                            graphics.Restore(cellState);
                                        }
                                        else
                                        {
                                            pdfGraphics.SetClip(backgroundArea);
                                        }
                                    }
                                }
                            }
                            // A run still open after the last column is flushed here, so that
                            // trailing rotated or overflowing text is not lost.
                            if (runStart > -1)
                            {
                                if (rightToLeft)
                                {
                                    runStart -= runWidth;
                                }
                                Image runImage = this.RenderCellRunImage(sheet, runStart, runWidth, columns, allColumns, spanList, false, ref throughPrinting, ref firstColumn, ref lastColumn, bounds, row.Index, row, SpanKind.Unbounded, leftInset, rightInset, topInset, -2, -2, rowPane, columnPane, sheet, this.spreadControl, false, this.defaultVisualStyles, -1, -1, hasConditionalFormatting, hasRotatedRuns, hasColumnRuns, rotatedRuns, columnRuns, printerScaleFactor, gridLine, horizontalGridLine, null, false, SelectionStyles.None, null, OperationMode.Normal, rightToLeft, paintRowHeaderStart, paintRowFooterStart, rowHeaderWidthWithRowHeaderSpan, paintColumnFooterStart, prinOffset, -1, -1, -1, -1, false, false, drawBackground, rangeRenderParams, rows, spans);
                                if (runImage != null)
                                {
                                    pdfGraphics.DrawImage(runImage, runStart, row.Origin);
                                    runImage.Dispose();
                                }
                            }
                        }
                        else
                        {
                            // On the plain Graphics, the whole row is painted in one range call
                            // covering columns 0 to count.
                            this.PaintCellRange(context, 0, count, columns, allColumns, spanList, false, ref throughPrinting, ref firstColumn, ref lastColumn, bounds, row.Index, row,
                                SpanKind.Unbounded, leftInset, rightInset, topInset, -2, -2, rowPane, columnPane, sheet, this.spreadControl, false, this.defaultVisualStyles,
                                -1, -1, hasConditionalFormatting, hasRotatedRuns, hasColumnRuns, rotatedRuns, columnRuns, printerScaleFactor, gridLine, horizontalGridLine, null, false,
                                SelectionStyles.None, null, sheet.Protect, OperationMode.Normal, rightToLeft, paintRowHeaderStart, paintRowFooterStart, rowHeaderWidthWithRowHeaderSpan, paintColumnFooterStart,
                                prinOffset, -1, -1, -1, -1, false, false, true, drawBackground, appearance.skipSerialize,
                                rangeRenderParams, null, rows, spans);
                        }
                        // The preview row sits under the row: its top is the row's bottom and its
                        // height is Extra. Example: Origin 100, Size 20 and Extra 15 give a strip
                        // from y 120 with height 15.
                        if (sheet.PreviewRowInfo.Visible)
                        {
                            int previewHeight = row.Extra;
                            if (previewWidth > 0 && previewHeight > 0)
                            {
                                int previewTop = row.Origin + row.Size;
                                int previewLeft;
                                if (rightToLeft)
                                {
                                    previewLeft = columns[columns.Count - 1].Start;
                                }
                                else
                                {
                                    previewLeft = columns[0].Start;
                                }
                                Rectangle previewBounds = new Rectangle(previewLeft, previewTop, previewWidth, previewHeight);
                                if (pdfGraphics == null)
                                {
                                    this.PaintPreviewRow(graphics, sheet, previewBounds, row.Index, columnPane, false, true, false);
                                }
                                else
                                {
                                    // For PDF, the preview is painted into a bitmap of the same
                                    // size with AntiAliasGridFit text and drawn into
                                    // previewBounds. The using blocks dispose both the bitmap and
                                    // its graphics, and continue simply moves on to the next row.
                                    using (Bitmap previewImage = new Bitmap(previewBounds.Width, previewBounds.Height))
                                    {
                                        using (Graphics previewGraphics = Graphics.FromImage(previewImage))
                                        {
                                            previewGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                                            this.PaintPreviewRow(previewGraphics, sheet, new Rectangle(0, 0, previewBounds.Width, previewBounds.Height), row.Index, columnPane, false, true, true);
                                            pdfGraphics.DrawImage(previewImage, previewBounds);
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (oldClip != null)
                {
                    graphics.Clip = oldClip;
                }
                rangeRenderParams.Clear();
                // The last row and the last column mark where the printed content ends, which
                // drives the fills below.
                row = rows[rows.Count - 1];
                int lastPreviewHeight = row.Extra;
                column = columns[columns.Count - 1];
                // The fill color has an alpha of zero.
                Color fillColor = Color.FromArgb(0, 255, 255, 255);
                Rectangle rightFill = Rectangle.Empty;
                Rectangle bottomFill = Rectangle.Empty;
                int pageTop;
                int pageHeight;
                // The centre pane uses the ae rectangle offset by bg. Other panes use ak plus bg,
                // and take am as the width only for column pane -1.
                int pageLeft = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.X + sheet.PrintInfo.bg : sheet.PrintInfo.ak + sheet.PrintInfo.bg);
                int pageWidth = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.Width : columnPane == -1 ? sheet.PrintInfo.am : sheet.PrintInfo.ae.Width);
                // The top and height follow the same PDF, first-page, odd-page and default choice
                // that was used for the pane bounds.
                if (isPdfExport)
                {
                    pageTop = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.Y + sheet.PrintInfo.bh : sheet.PrintInfo.al + sheet.PrintInfo.bh);
                    pageHeight = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.Height : rowPane == -1 ? sheet.PrintInfo.an : sheet.PrintInfo.ae.Height);
                }
                else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheet.PrintInfo.at == 0)
                {
                    pageTop = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo._bf.Y + sheet.PrintInfo._dx : sheet.PrintInfo._cf + sheet.PrintInfo._dx);
                    pageHeight = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo._bf.Height : rowPane == -1 ? sheet.PrintInfo.an : sheet.PrintInfo._bf.Height);
                }
                else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && sheet.PrintInfo.at % 2 == 1)
                {
                    pageTop = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo._bg.Y + sheet.PrintInfo._dy : sheet.PrintInfo._cg + sheet.PrintInfo._dy);
                    pageHeight = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo._bg.Height : rowPane == -1 ? sheet.PrintInfo.an : sheet.PrintInfo._bg.Height);
                }
                else
                {
                    pageTop = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.Y + sheet.PrintInfo.bh : sheet.PrintInfo.al + sheet.PrintInfo.bh);
                    pageHeight = (int)(columnPane == 0 && rowPane == 0 ? sheet.PrintInfo.ae.Height : rowPane == -1 ? sheet.PrintInfo.an : sheet.PrintInfo.ae.Height);
                }
                // When the last column ends before the right side of ae, a strip from that
                // column's end to pageLeft + pageWidth is filled over the footer rectangle's
                // height. Example: a column ending at 400 with pageLeft 50 and width 500 leaves
                // 150.
                if (column.Start + column.Size < sheet.PrintInfo.ae.X + sheet.PrintInfo.ae.Width)
                {
                    RectangleF footerBounds = this.spreadControl.GetFooterRectangle(sheet, sheet.PrintInfo.at, true);
                    SolidBrush rightBrush = new SolidBrush(fillColor);
                    rightFill = new Rectangle(column.Start + column.Size, (int)footerBounds.Y, pageLeft + pageWidth - (column.Start + column.Size), (int)footerBounds.Height);
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(rightBrush, rightFill);
                    }
                    else
                    {
                        graphics.FillRectangle(rightBrush, rightFill);
                    }
                    rightBrush.Dispose();
                }
                // The content bottom includes the last row's preview height when preview rows are
                // visible.
                int contentBottom = 0;
                if (sheet.PreviewRowInfo.Visible)
                {
                    contentBottom = row.Origin + row.Size + lastPreviewHeight;
                }
                else
                {
                    contentBottom = row.Origin + row.Size;
                }
                RectangleF pageBounds = this.spreadControl.GetFooterRectangle(sheet, sheet.PrintInfo.at, false);
                // The bottom fill starts at the last row's bottom and runs to pageTop +
                // pageHeight. Its width excludes the right fill, whose width is 0 when no right
                // fill was made.
                if (contentBottom < pageBounds.Bottom)
                {
                    SolidBrush bottomBrush = new SolidBrush(fillColor);
                    bottomFill = new Rectangle(pageLeft, row.Origin + row.Size, pageWidth - rightFill.Width, pageTop + pageHeight - (row.Origin + row.Size));
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(bottomBrush, bottomFill);
                    }
                    else
                    {
                        graphics.FillRectangle(bottomBrush, bottomFill);
                    }
                    bottomBrush.Dispose();
                }
                // Resetting the PDF clip drops the pane and background clips set above.
                if (pdfGraphics != null)
                {
                    pdfGraphics.ResetClip();
                }
                // Images cached during this call are disposed here, once no cell needs them.
                if (imageCache != null)
                {
                    foreach (Image cachedImage in imageCache.Values)
                    {
                        cachedImage.Dispose();
                    }
                    imageCache.Clear();
                }
                // LayoutHeader is called with the opposite of the collapse flag, which complements
                // the earlier call that runs only under border collapse. Then the preview bounds
                // are cleared.
                graphics.Restore(gstate);
                this.LayoutHeader(context, !this.spreadControl.UsesEnhancedBorderCollapse());
                this.spreadControl.LayoutCache._i = RectangleF.Empty;
            }
            else
            {
                // An empty pane only restores the state. It fills the footer rectangle with the
                // zero-alpha brush only when Opacity is 0.
                graphics.Restore(gstate);
                Color fillColor = Color.FromArgb(0, 255, 255, 255);
                SolidBrush fillBrush = new SolidBrush(fillColor);
                if (sheet.PrintInfo.Opacity == 0)
                {
                    RectangleF pageBounds = this.spreadControl.GetFooterRectangle(sheet, sheet.PrintInfo.at, true);
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(fillBrush, pageBounds);
                    }
                    else
                    {
                        graphics.FillRectangle(fillBrush, pageBounds);
                    }
                }
                fillBrush.Dispose();
            }
            // Removing the handler undoes the subscription made at the top.
            sheet.CustomIconRequested -= new FarPoint.Win.Spread.GetCustomIconHandler(GetCustomIcon);
        }
    }
}
