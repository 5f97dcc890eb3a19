/*
 * Paints one band of one printed spreadsheet page, either to GDI+ graphics or to a PDF graphics
 * object. Band levels -1, 0 and 1 pick the leading, main and trailing rows or columns; empty bands
 * are skipped. The method builds row, column and span layouts, clips to the band's rectangle, and
 * records that rectangle in the caller's bounds array. It then paints the background image, grid
 * and borders and each row's cells. On the PDF path, runs of sparkline columns become images.
 * Finally it fills the unused page area, restores the saved graphics state and detaches the
 * custom-icon handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.PDF;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region PREVIEW

        #region PRINTER

        /// <summary>
        /// Band levels are used as indices offset by one into dataViewBounds, so each level is
        /// expected to be -1, 0 or 1. A band that the early checks skip leaves its slot in
        /// dataViewBounds untouched. Drawing goes to info.Graphics, or to info.PdfGraphics when
        /// that is set; layout measurement uses the secondary graphics when one is supplied.
        /// </summary>
        private void PaintPrintPage(
            SpreadCellPainter info, 
            SheetView printSheet, 
            int rowLevel, 
            int columnLevel, 
            ref Rectangle[,] dataViewBounds)
        {
            Graphics graphicsA = info.Graphics;
            Graphics graphics = info.SecondaryGraphics ?? graphicsA;
            PdfGraphics pdfGraphics = info.PdfGraphics;
            // The handler is removed before it is added so that repeated calls leave a single
            // subscription instead of stacking duplicates. The same handler is detached again as
            // the last step of a full paint.
            printSheet.GetCustomIcon -= new GetCustomIconHandler(GetCustomIcon);
            printSheet.GetCustomIcon += new GetCustomIconHandler(GetCustomIcon);
            // This position of the sheet within its owning collection indexes the per-sheet arrays
            // in the control's page state that the skip checks below read.
            int index = printSheet.RalraNo.Sheets.IndexOf(printSheet);
            // Skips the leading row band when this sheet's page-state entries hold a zero column
            // width and a row start of -1.
            if (rowLevel == -1 && spreadControl.PageState.ColumnWidths[index] == 0 && spreadControl.PageState.RowStarts[index] == -1)
            {
                return;
            }
            // The trailing row band exists only when the sheet has frozen trailing rows.
            if (rowLevel == 1 && printSheet.FrozenTrailingRowCount == 0)
            {
                return;
            }
            // The two double negations reduce to RowHeights[index] == 0 and RowBreaks[index] ==
            // -1; when both hold, the leading column band is skipped.
            if ((columnLevel == -1) && (!(spreadControl.PageState.RowHeights[index] != 0) && !(spreadControl.PageState.RowBreaks[index] != -1)))
            {
                return;
            }
            // The trailing column band exists only when the sheet has frozen trailing columns.
            if ((columnLevel == 1) && (printSheet.FrozenTrailingColumnCount == 0))
            {
                return;
            }
            GridLine horizontalGridLine = printSheet.HorizontalGridLine;
            GridLine verticalGridLine = printSheet.VerticalGridLine;
            bool rightFrozen = this.IsRightToLeftLayout();
            int columnStart = 0;
            int rowEnd = 0;
            int columnEnd = 0;
            int rowStart = 0;
            // The out arguments are listed in the order columnEnd, columnStart, rowEnd, rowStart.
            // All four values are passed on to the cell renderers further down.
            this.GetGridLineSizes(printSheet, verticalGridLine, horizontalGridLine, out columnEnd, out columnStart, out rowEnd, out rowStart);
            int startNoneRepeatingColumnaWidth = 0;
            int splitWidth = 0;
            int splitHeight = 0;
            // The three sizes produced here widen the PDF clip around the visible data area, and
            // they are also passed to every cell painter.
            this.ComputeBorderSizes(columnStart, rowEnd, rowStart, out startNoneRepeatingColumnaWidth, out splitWidth, out splitHeight);
            // For the main column band, a column layout already stored on info is reused. Other
            // column levels, or a missing stored layout, are computed fresh.
            ColumnSegmentList viewColumnEntries = (columnLevel == 0) ? info.ColumnLayout : null;
            if (viewColumnEntries == null)
            {
                viewColumnEntries = this.GetColumnPrintLayout(info, graphics, printSheet, columnLevel);
            }
            RowSegmentList itemEntries = GetRowPrintLayout(info, printSheet, rowLevel);
            // The returned context may be null. When it is, the per-row sparkline lookups below
            // produce null lists and both sparkline flags stay false.
            CellRenderContext sparklineEntries = CreateDiagonalLine(graphicsA, graphics, printSheet, itemEntries, printSheet.PrintInfo.PrintingZoomFactor);
            ColumnSegmentList frozenColumnEntries = null;
            List<CellSpanInfo> unFrozenRowEntries = new List<CellSpanInfo>();
            // The leading column layout is needed only when painting the main column band. For any
            // other level frozenColumnEntries stays null.
            if (columnLevel == 0)
            {
                frozenColumnEntries = this.GetColumnPrintLayout(info, graphics, printSheet, -1);
            }
            // Merges the row and column layouts with span information into one list of span cells.
            // This list drives the later intersection test, the span lookup per cell and the PDF
            // grid lines.
            CellLayout viewEntries = this.BuildSpanPrintList(info, printSheet, rowLevel, columnLevel, itemEntries, viewColumnEntries, sparklineEntries, DefaultCellType);
            
            BandRange itemEntry;
            ColumnSegment columnEntry;
            CellSpanInfo rowEntry;
           
            GraphicsState state = null;
            Appearance appearance = new Appearance();
            bool printToPdf = printSheet.PrintInfo.PrintToPdf;
            // The appearance is marked initialized only when printing to PDF, and a PDF render
            // quality is applied only in that case. This flag is later handed to PaintRowCells.
            appearance.IsInitialized = printSheet.PrintInfo.PrintToPdf;
            if (printToPdf)
            {
                appearance.RenderQuality = printSheet.PrintInfo.PdfQualityMode;
            }
            float printingZoomFactor = printSheet.PrintInfo.PrintingZoomFactor;
            // This cache of rendered images is keyed by strings. It is created on first use and
            // shared with PrintCell by ref; its images are disposed once the rows have been
            // painted.
            Hashtable hashtable = null;
            bool firstPageHeaderFooterIgnoreLinePosition = this.spreadControl.IsExcelLayout;
            GrapeCity.Spreadsheet.Worksheet worksheet = printSheet.Worksheet;
            // With color printing off, the appearance is switched to grayscale. This flag is also
            // passed to the custom border lines.
            appearance.IsGrayscale = !printSheet.PrintInfo.ShowColor;
            int rowHeaderColWidth = this.GetCachedLeftColumn();
            Rectangle printRect;
            // Picks the band rectangle. The source is chosen in this order: with the layout flag
            // set, the printable bounds with the footer offset; on page index 0 with a distinct
            // first-page header and footer, the page body bounds; on odd page indices with
            // odd/even headers and footers, the margin bounds; otherwise the printable bounds
            // again. For the leading column band, X and width come from RowsOnPage and CurrentRow.
            // For the leading row band, Y and height come from the paired page fields. Example:
            // left-to-right, main band, printable bounds (50, 60, 700, 900), header offset 10,
            // footer offset 20 gives (60, 80, 700, 900).
            if (this.IsLeftToRight())
            {
                if (firstPageHeaderFooterIgnoreLinePosition)
                {
                    printRect = new Rectangle((columnLevel == -1) ?
                        (printSheet.PrintInfo.RowsOnPage + (int) printSheet.PrintInfo.HeaderOffset) :
                        ((int) printSheet.PrintInfo.PrintableBounds.X + (int) printSheet.PrintInfo.HeaderOffset), 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.ColumnsOnPage + (int) printSheet.PrintInfo.FooterOffset) : 
                        ((int) printSheet.PrintInfo.PrintableBounds.Y + (int) printSheet.PrintInfo.FooterOffset), 
                        (columnLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentRow) : 
                        (int) printSheet.PrintInfo.PrintableBounds.Width, 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentColumn) : 
                        (int) printSheet.PrintInfo.PrintableBounds.Height);
                }
                else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.DifferentFirstPageHeaderFooter && (printSheet.PrintInfo.currentPageIndex == 0))
                {
                    printRect = new Rectangle((columnLevel == -1) ? 
                        (printSheet.PrintInfo.RowsOnPage + (int) printSheet.PrintInfo.HeaderOffset) : 
                        ((int) printSheet.PrintInfo.PageBodyBounds.X + (int) printSheet.PrintInfo.HeaderOffset), 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.TotalColumns + (int) printSheet.PrintInfo.ContentWidth) : 
                        ((int) printSheet.PrintInfo.PageBodyBounds.Y + (int) printSheet.PrintInfo.ContentWidth), 
                        (columnLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentRow) : 
                        (int) printSheet.PrintInfo.PageBodyBounds.Width, 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentColumn) : 
                        (int) printSheet.PrintInfo.PageBodyBounds.Height);
                }
                else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.OddAndEvenPagesHeaderFooter && ((printSheet.PrintInfo.currentPageIndex % 2) == 1))
                {
                    printRect = new Rectangle((columnLevel == -1) ? 
                        (printSheet.PrintInfo.RowsOnPage + (int) printSheet.PrintInfo.HeaderOffset) : 
                        ((int) printSheet.PrintInfo.PageMarginBounds.X + (int) printSheet.PrintInfo.HeaderOffset), 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.TotalRows + (int) printSheet.PrintInfo.ContentHeight) : 
                        ((int) printSheet.PrintInfo.PageMarginBounds.Y + (int) printSheet.PrintInfo.ContentHeight), 
                        (columnLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentRow) : 
                        (int) printSheet.PrintInfo.PageMarginBounds.Width, 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentColumn) : 
                        (int) printSheet.PrintInfo.PageMarginBounds.Height);
                }
                else
                {
                    printRect = new Rectangle((columnLevel == -1) ? 
                        (printSheet.PrintInfo.RowsOnPage + (int) printSheet.PrintInfo.HeaderOffset) : 
                        ((int) printSheet.PrintInfo.PrintableBounds.X + (int) printSheet.PrintInfo.HeaderOffset), 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.ColumnsOnPage + (int) printSheet.PrintInfo.FooterOffset) : 
                        ((int) printSheet.PrintInfo.PrintableBounds.Y + (int) printSheet.PrintInfo.FooterOffset), 
                        (columnLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentRow) : 
                        (int) printSheet.PrintInfo.PrintableBounds.Width, 
                        (rowLevel == -1) ? 
                        (printSheet.PrintInfo.CurrentColumn) : 
                        (int) printSheet.PrintInfo.PrintableBounds.Height);
                }
            }
            else if (firstPageHeaderFooterIgnoreLinePosition)
            {
                printRect = new Rectangle((columnLevel == -1) ? 
                    (printSheet.PrintInfo.RowsOnPage - ((int) printSheet.PrintInfo.HeaderOffset)) : 
                    ((int) printSheet.PrintInfo.PrintableBounds.X - ((int) printSheet.PrintInfo.HeaderOffset)), 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.ColumnsOnPage + (int) printSheet.PrintInfo.FooterOffset) : 
                    ((int) printSheet.PrintInfo.PrintableBounds.Y + ((int) printSheet.PrintInfo.FooterOffset)), 
                    (columnLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentRow) : 
                    (int) printSheet.PrintInfo.PrintableBounds.Width, 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentColumn) : 
                    (int) printSheet.PrintInfo.PrintableBounds.Height);
            }
            else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.DifferentFirstPageHeaderFooter && (printSheet.PrintInfo.currentPageIndex == 0))
            {
                printRect = new Rectangle((columnLevel == -1) ? 
                    (printSheet.PrintInfo.RowsOnPage - ((int) printSheet.PrintInfo.HeaderOffset)) : 
                    ((int) printSheet.PrintInfo.PageBodyBounds.X - ((int) printSheet.PrintInfo.HeaderOffset)), 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.TotalColumns + (int) printSheet.PrintInfo.ContentWidth) : 
                    ((int) printSheet.PrintInfo.PageBodyBounds.Y + ((int) printSheet.PrintInfo.ContentWidth)), 
                    (columnLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentRow) : 
                    (int) printSheet.PrintInfo.PageBodyBounds.Width, 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentColumn) : 
                    (int) printSheet.PrintInfo.PageBodyBounds.Height);
            }
            else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.OddAndEvenPagesHeaderFooter && ((printSheet.PrintInfo.currentPageIndex % 2) == 1))
            {
                printRect = new Rectangle((columnLevel == -1) ? 
                    (printSheet.PrintInfo.RowsOnPage - ((int) printSheet.PrintInfo.HeaderOffset)) : 
                    ((int) printSheet.PrintInfo.PageMarginBounds.X - ((int) printSheet.PrintInfo.HeaderOffset)), 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.TotalRows + (int) printSheet.PrintInfo.ContentHeight) : 
                    ((int) printSheet.PrintInfo.PageMarginBounds.Y + (int) printSheet.PrintInfo.ContentHeight), 
                    (columnLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentRow) : 
                    (int) printSheet.PrintInfo.PageMarginBounds.Width, 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentColumn) : 
                    (int) printSheet.PrintInfo.PageMarginBounds.Height);
            }
            else
            {
                printRect = new Rectangle((columnLevel == -1) ? 
                    (printSheet.PrintInfo.RowsOnPage - ((int) printSheet.PrintInfo.HeaderOffset)) : 
                    ((int) printSheet.PrintInfo.PrintableBounds.X - ((int) printSheet.PrintInfo.HeaderOffset)), 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.ColumnsOnPage + (int) printSheet.PrintInfo.FooterOffset) : 
                    ((int) printSheet.PrintInfo.PrintableBounds.Y + ((int) printSheet.PrintInfo.FooterOffset)), 
                    (columnLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentRow) : 
                    (int) printSheet.PrintInfo.PrintableBounds.Width, 
                    (rowLevel == -1) ? 
                    (printSheet.PrintInfo.CurrentColumn) : 
                    (int) printSheet.PrintInfo.PrintableBounds.Height);
            }

            // This saved state is restored on both paths at the end, so the band clip below does
            // not leak into later painting on the same graphics.
            state = graphicsA.Save();

            // The clip is applied to whichever target is active. When PDF graphics are present,
            // nothing here clips the GDI+ graphics.
            if (pdfGraphics != null)
            {
                pdfGraphics.SetClip(printRect);
            }
            else
            {
                graphicsA.IntersectClip(printRect);
            }
            // Level pairs map to array slots by adding one. Example: leading rows with the main
            // columns (-1, 0) store into [0, 1], and trailing rows and columns (1, 1) store into
            // [2, 2].
            dataViewBounds[rowLevel + 1, columnLevel + 1] = printRect;
            // The span cells that touch the band rectangle are found once here and then handed to
            // every renderer call for the rows below.
            unFrozenRowEntries = this.GetIntersectingCells(printRect, viewEntries);

            // The layouts are published on info because helpers that receive only info read them:
            // PaintHeaderRenderer, DrawBorder and GetPrintContentBounds. A later call with column
            // level 0 also reuses the column layout stored here.
            info.RowLayout = itemEntries;
            info.ColumnLayout = viewColumnEntries;
            info.MergeLayout = viewEntries;
            info.BaseRow = rowLevel;
            info.BaseColumn = columnLevel;

            ExtraRendererSettings extraRendererSettings;
            // Extra renderer settings exist only in flatten-style mode. They carry info as their
            // state and are handed by ref to PrintCell; otherwise they are null.
            if (printSheet.Worksheet.WorkbookImpl.IsFlattenStyleMode())
            {
                extraRendererSettings = new ExtraRendererSettings(printSheet, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, 0, 0, (IPrePaintTextConditionalFormattingRule)null);
                extraRendererSettings.ExtraState = info;
            }
            else
                extraRendererSettings = null;

            Rectangle dataViewRect = Rectangle.Empty;

            // The area actually covered by the laid-out rows and columns inside the band. On the
            // PDF path it becomes the base clip and the placement point for the background image.
            dataViewRect = ComputeVisibleBounds(itemEntries, viewColumnEntries, printRect);
            // A background image is painted only when something is visible, an image is set and
            // the sheet has no child relations.
            bool hasBackgroundImage = ((!dataViewRect.IsEmpty && (printSheet.BackgroundImage != null)) && (printSheet.ChildRelationCount == 0));
            bool enhancedBorders;
            if (hasBackgroundImage)
            {
                Point point = Point.Empty;
                Rectangle containingRectangle = Rectangle.Empty;
                // The same zoom factor is passed for both axes. The call yields the image's
                // containing rectangle and an origin point used to place the tiles.
                GetImageRectangle(printSheet, itemEntries, viewColumnEntries, printingZoomFactor, printingZoomFactor, rightFrozen, out containingRectangle, out point, rowLevel, columnLevel);
                if (pdfGraphics == null)
                {
                    // On GDI+ the image layout is painted straight into the visible area.
                    PaintImageLayout(graphicsA, printSheet.BackgroundImage, printSheet.BackgroundImageLayout, printSheet.DefaultStyle.BackColor, dataViewRect, dataViewRect, point, rightFrozen, printSheet.PrintInfo.ShowColor);
                }
                else
                {
                    // For PDF, the origin is made relative to the containing rectangle. The image
                    // is then rendered into an off-screen bitmap the size of the visible area,
                    // prefilled with white.
                    point.Offset(-containingRectangle.Location.X, -containingRectangle.Location.Y);
                    Bitmap image = new Bitmap(dataViewRect.Width, dataViewRect.Height);
                    using (Graphics imageGraphics = Graphics.FromImage(image))
                    {
                        imageGraphics.FillRectangle(Brushes.White, 0, 0, dataViewRect.Width, dataViewRect.Height);
                        // The font-smoothing query defaults to 1 when it throws. A value of 2 is
                        // ClearType, which switches the bitmap to anti-aliased drawing and
                        // ClearType text; GDI text rendering then overrides the text hint with
                        // anti-aliased grid fit.
                        int fontSmoothingType = 1;
                        try { fontSmoothingType = SystemInformation.FontSmoothingType; }catch{ }
                        if (fontSmoothingType == 2)
                        {
                            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                            imageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                        }
                        if (FarPoint.Win.Text.TextHelper.UseGDITextRendering)
                        {
                            imageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        }
                        Rectangle bounds = new Rectangle(0, 0, dataViewRect.Width, dataViewRect.Height);
                        PaintImageLayout(imageGraphics, printSheet.BackgroundImage, printSheet.BackgroundImageLayout, printSheet.DefaultStyle.BackColor, bounds, bounds, point, rightFrozen, printSheet.PrintInfo.ShowColor);
                    }
                    if (hashtable == null)
                    {
                        hashtable = new Hashtable();
                    }
                    // The cache key joins the first row's origin and the first column's index. For
                    // example, row 12 and column 3 give "12:3".
                    string key = itemEntries[0].Origin.ToString() + ":" + viewColumnEntries[0].Index.ToString();
                    if (!hashtable.ContainsKey(key))
                    {
                        // A bitmap added to the cache is drawn into the PDF and is disposed with
                        // the other cached images after the rows are painted.
                        hashtable.Add(key, image);
                        pdfGraphics.DrawImage(image, dataViewRect.Location);
                    }
                    else
                    {
                        pdfGraphics.DrawImage((Image) hashtable[key], dataViewRect.Location);
                    }
                }
            }

            enhancedBorders = spreadControl.UsesEnhancedBorders();

            // Example of the clip widening: a visible rect of (100, 200, 400, 300), with a
            // starting width of 2, split width 1 and split height 1, becomes (98, 199, 403, 301).
            // Only on this PDF path are grid lines drawn here, and only when enhanced borders are
            // off and grid printing is on.
            if (pdfGraphics != null && dataViewRect.Width > 0 && dataViewRect.Height > 0)
            {
                dataViewRect = new Rectangle(dataViewRect.X - startNoneRepeatingColumnaWidth, dataViewRect.Y - splitHeight, dataViewRect.Width + startNoneRepeatingColumnaWidth + splitWidth, dataViewRect.Height + splitHeight);
                pdfGraphics.SetClip(dataViewRect);
                if (!enhancedBorders && printSheet.PrintInfo.ShowGrid)
                {
                    this.PaintPrintGridLines(pdfGraphics, printSheet, horizontalGridLine, verticalGridLine, itemEntries, viewColumnEntries, viewEntries, printRect, rightFrozen);
                }
            }

            // With enhanced borders, the header renderer and the border are painted before the
            // cells. The border call after the cells then receives false.
            if (enhancedBorders)
            {
                PaintHeaderRenderer(info, true, false, true);

                if (itemEntries.Count > 0 && viewColumnEntries.Count > 0)
                {
                    DrawBorder(info, true);
                }
            }

            // Cells are painted only when both layouts are non-empty. Otherwise the else branch
            // restores state and may fill the page body.
            if (itemEntries.Count > 0 && viewColumnEntries.Count > 0)
            {
                // draw viewport

                spreadControl.PageState.PrintArea = this.GetPrintContentBounds(info, printSheet, (enhancedBorders) ? verticalGridLine.Width : 0);

                // The preview row spans the total width of all laid-out columns, or zero when
                // preview rows are hidden.
                int previewIconsWidth = 0;
                if (printSheet.PreviewRowInfo.Visible)
                {
                    for (int l = 0; l < viewColumnEntries.Count; l++)
                    {
                        previewIconsWidth += viewColumnEntries[l].Width;
                    }
                }
                if (printSheet.PrintInfo.ShowGrid)
                {
                    // A header counts as hidden only when the sheet border is not printed and the
                    // header is hidden either explicitly or by inheriting an invisible sheet
                    // header.
                    bool hideRowHeader = !printSheet.PrintInfo.ShowBorder && ((printSheet.PrintInfo.ShowRowHeader == PrintHeader.Hide) || ((printSheet.PrintInfo.ShowRowHeader == PrintHeader.Inherit) && !printSheet.RowHeader.Visible));
                    bool hideColumnHeader = !printSheet.PrintInfo.ShowBorder && ((printSheet.PrintInfo.ShowColumnHeader == PrintHeader.Hide) || ((printSheet.PrintInfo.ShowColumnHeader == PrintHeader.Inherit) && !printSheet.ColumnHeader.Visible));
                    // When either header is hidden, a line of type None is used for the unused
                    // direction of the edge lines. Otherwise this value is null and is not used.
                    GridLine cropLine = (hideColumnHeader || hideRowHeader) ? new GridLine(GridLineType.None) : null;
                    
                    // draw custom border
                    if (pdfGraphics == null && (hideColumnHeader || hideRowHeader))
                    {
                        Rectangle viewportBounds = default(Rectangle);
                        if (IsLeftToRight())
                            viewportBounds.X = viewColumnEntries[0].Start;
                        else
                            viewportBounds.X = viewColumnEntries[viewColumnEntries.Count - 1].Start;
                        viewportBounds.Y = itemEntries[0].Start;
                        for (int k = 0; k < itemEntries.Count; k++)
                        {
                            viewportBounds.Height += itemEntries[k].Count;
                        }
                        if (printSheet.PreviewRowInfo.Visible)
                        {
                            for (int i = 0; i < itemEntries.Count; i++)
                            {
                                viewportBounds.Height += itemEntries[i].Trailing;
                            }
                        }
                        for (int j = 0; j < viewColumnEntries.Count; j++)
                        {
                            viewportBounds.Width += viewColumnEntries[j].Width;
                        }

                        // A separate state is saved so the edge-line clip is undone before the
                        // cells are painted under the band clip.
                        GraphicsState borderState = graphicsA.Save();
                        Rectangle clip = viewportBounds;
                        int leftInset = verticalGridLine.GetLeftInset();
                        int rightInset = verticalGridLine.GetRightInset();
                        int topInset = horizontalGridLine.GetTopInset();
                        int bottomInset = horizontalGridLine.GetBottomInset();
                        // Hiding the column header moves the top edge up by both insets and grows
                        // the height by both. The clip moves up by the bottom inset only. Example:
                        // Y 100, height 500, insets 1 and 1 give bounds Y 98, height 502, and clip
                        // Y 99, height 502.
                        if (hideColumnHeader)
                        {
                            viewportBounds.Y = (viewportBounds.Y - topInset) - bottomInset;
                            viewportBounds.Height = (viewportBounds.Height + topInset) + bottomInset;
                            clip.Y -= bottomInset;
                            clip.Height = (clip.Height + topInset) + bottomInset;
                        }
                        if (hideRowHeader)
                        {
                            viewportBounds.X = (viewportBounds.X - leftInset) - rightInset;
                            viewportBounds.Width = (viewportBounds.Width + leftInset) + rightInset;
                            clip.X -= rightInset;
                            clip.Width = (clip.Width + leftInset) + rightInset;
                        }
                        graphicsA.SetClip(clip);
                        // Vertical edge lines are drawn at the left and right of the viewport.
                        // Each is as wide as both vertical insets together.
                        if (hideRowHeader)
                        {
                            this.DrawGridLines(graphicsA, viewportBounds.X, viewportBounds.Y, leftInset + rightInset, viewportBounds.Height, cropLine, verticalGridLine, appearance.BackColor, rightFrozen, appearance.IsGrayscale);
                            this.DrawGridLines(graphicsA, viewportBounds.X + viewportBounds.Width, viewportBounds.Y, leftInset + rightInset, viewportBounds.Height, cropLine, verticalGridLine, appearance.BackColor, rightFrozen, appearance.IsGrayscale);
                        }
                        // Horizontal edge lines are drawn at the top and bottom of the viewport.
                        // The bottom line is widened by both vertical insets so that it reaches
                        // the right edge line.
                        if (hideColumnHeader)
                        {
                            this.DrawGridLines(graphicsA, viewportBounds.X, viewportBounds.Y, viewportBounds.Width, bottomInset + topInset, horizontalGridLine, cropLine, appearance.BackColor, rightFrozen, appearance.IsGrayscale);
                            this.DrawGridLines(graphicsA, viewportBounds.X, viewportBounds.Y + viewportBounds.Height, viewportBounds.Width + leftInset + rightInset, bottomInset + topInset, horizontalGridLine, cropLine, appearance.BackColor, rightFrozen, appearance.IsGrayscale);
                        }
                        graphicsA.Restore(borderState);
                    }
                }

                // Conditional formats are applied only when the data model does not support
                // grouping and at least one format exists.
                bool hasConditionalFormats = (!(printSheet.DataModel is IGroupSupport) && ((printSheet.ConditionalFormatting != null) && (((ICollection<ConditionalFormatting>)printSheet.ConditionalFormatting).Count > 0)));

                int count = viewColumnEntries.Count;
                // This table is shared by every row's renderer calls and is cleared once all rows
                // are painted.
                Hashtable removedColumns = new Hashtable();
                Region region = null;
                // On GDI+ the current clip is kept so it can be put back after the rows.
                // Meanwhile, cell painting is confined to the print content area.
                if (pdfGraphics == null)
                {
                    region = graphicsA.Clip;
                    graphicsA.IntersectClip(spreadControl.PageState.PrintArea);
                }
                
                for (int rowPos = 0; rowPos < itemEntries.Count; rowPos++)
                {
                    itemEntry = itemEntries[rowPos];
                    // Rows outside the band rectangle are skipped entirely, including their
                    // preview rows.
                    if (itemEntry.OverlapsCoreBands(printRect))
                    {
                        // The column count given to GetOverlappingSpans spans from the first to the last column
                        // index inclusive. For example, columns 5 to 9 give (9 - 5) + 1 = 5. Both
                        // lists stay null when there are no columns or no sparkline context, and
                        // the has flags below follow that.
                        List<ColumnSpanEntry<ColumnSpanLayout>> overLappingSparkLine = ((count > 0) && (sparklineEntries != null)) ? sparklineEntries.SpanLayouts.GetOverlappingSpans(itemEntry.Origin, viewColumnEntries[0].Index, (viewColumnEntries[count - 1].Index - viewColumnEntries[0].Index) + 1) : null;
                        List<ColumnSpanEntry<ColumnSegmentLayout>> overLappingFormulaSparkLine = ((count > 0) && (sparklineEntries != null)) ? sparklineEntries.SegmentLayouts.GetOverlappingSpans(itemEntry.Origin, viewColumnEntries[0].Index, (viewColumnEntries[count - 1].Index - viewColumnEntries[0].Index) + 1) : null;

                        // The flags only record whether a lookup list exists; a list that exists
                        // may still be empty.
                        bool hasSparklines = overLappingSparkLine != null;
                        bool hasFormulaSparklines = overLappingFormulaSparkLine != null;
                        
                        // These values are passed by ref into the renderers. sC holds the column
                        // position where a run starts, and sD is the last column position.
                        bool jumpSpanCell = false;
                        int sC = 0;
                        int sD = count - 1;

                        // On PDF, consecutive columns covered by a sparkline are gathered into one
                        // run. startX and width track the run, which is rendered as a single
                        // image. Every other column is printed cell by cell.
                        if (pdfGraphics != null)
                        {
                            int startX = -1;
                            int width = 0;
                            for (int colPos = 0; colPos < count; colPos++)
                            {
                                columnEntry = viewColumnEntries[colPos];
                                if (columnEntry.Intersects(printRect))
                                {
                                    int columnIndex = columnEntry.Index;
                                    int rowIndex = itemEntry.Origin;
                                    rowEntry = viewEntries.GetSpan(rowIndex, columnIndex);
                                    bool noFormulaSparkline = true;
                                    bool noSparkline = true;
                                    if (hasSparklines)
                                    {
                                        foreach (ColumnSpanEntry<ColumnSpanLayout> overlpping in overLappingSparkLine)
                                        {
                                            // A span sparkline covers this column when its index
                                            // lies within the first and last columns, inclusive.
                                            if ((overlpping.FirstColumn <= columnIndex) && (columnIndex <= overlpping.LastColumn))
                                            {
                                                // The first column of a run fixes sC and startX. In
                                                // right-to-left layout startX is that column's right
                                                // edge, and width is subtracted when the run is
                                                // flushed. Example: columns at Start 300, Width 50
                                                // and then Start 240, Width 60 give startX 350,
                                                // width 110, and a flushed X of 240.
                                                if (startX < 0)
                                                {
                                                    sC = colPos;
                                                    startX = columnEntry.Start;
                                                    if (rightFrozen)
                                                    {
                                                        startX += columnEntry.Width;
                                                    }
                                                }
                                                width += columnEntry.Width;
                                                noSparkline = false;
                                                break;
                                            }
                                        }
                                    }
                                    // Formula sparklines are checked only when no span sparkline
                                    // claimed the column, and they match on the exact column
                                    // index.
                                    if (noSparkline && hasFormulaSparklines)
                                    {
                                        foreach (ColumnSpanEntry<ColumnSegmentLayout> overlpping2 in overLappingFormulaSparkLine)
                                        {
                                            ColumnSegmentLayout item2 = overlpping2.Layout;
                                            if (item2.Index == columnIndex)
                                            {
                                                if (startX < 0)
                                                {
                                                    sC = colPos;
                                                    startX = columnEntry.Start;
                                                    if (rightFrozen)
                                                    {
                                                        startX += columnEntry.Width;
                                                    }
                                                }
                                                width += columnEntry.Width;
                                                noFormulaSparkline = false;
                                                break;
                                            }
                                        }
                                    }
                                    // A column with no sparkline ends any pending run. The run is
                                    // rendered and drawn before this cell, so drawing order
                                    // follows column order, and the run state is then reset.
                                    if (noFormulaSparkline && noSparkline)
                                    {
                                        if (startX > -1)
                                        {
                                            if (rightFrozen)
                                            {
                                                startX -= width;
                                            }
                                            Image segmentImage = this.RenderCellToImage(printSheet, startX, width, viewColumnEntries, 
                                                frozenColumnEntries, viewEntries, false, ref jumpSpanCell, ref sC, ref sD, printRect, itemEntry.Origin, itemEntry, LevelKind.Unspecified, 
                                                startNoneRepeatingColumnaWidth, splitWidth, splitHeight, -2, -2, 
                                                rowLevel, columnLevel, printSheet, spreadControl, 
                                                false, defaultVisualStyles, -1, -1, hasConditionalFormats, 
                                                hasSparklines, hasFormulaSparklines, overLappingSparkLine, overLappingFormulaSparkLine, printingZoomFactor, verticalGridLine, horizontalGridLine, null, 
                                                false, 
                                                SelectionStyles.None, null, FarPoint.Win.Spread.OperationMode.Normal, rightFrozen, columnStart, rowEnd, columnEnd, rowStart, rowHeaderColWidth, 
                                                -1, -1, -1, -1, false, false, hasBackgroundImage, removedColumns, itemEntries, unFrozenRowEntries);
                                            if (segmentImage != null)
                                            {
                                                pdfGraphics.DrawImage(segmentImage, startX, itemEntry.Start);
                                                segmentImage.Dispose();
                                            }
                                        }
                                        startX = -1;
                                        width = 0;
                                        int dX = 0;
                                        int dY = 0;
                                        int dWidth = 0;
                                        int dHeight = 0;
                                        Rectangle iconViewport = Rectangle.Empty;
                                        GraphicsState containerStete = null;
                                        int clipLeft = 0;
                                        int clipTop = 0;
                                        int clipRight = 0;
                                        // This call may replace the span entry and the row and
                                        // column indices by ref. It also fills the draw offsets,
                                        // the clip extensions and the viewport used for icons.
                                        CaptureSpanState(graphicsA, pdfGraphics, viewEntries, itemEntry, columnEntry, ref rowEntry, startNoneRepeatingColumnaWidth, splitWidth, splitHeight, dataViewRect, ref iconViewport, 
                                            ref rowIndex, ref columnIndex, ref dX, ref dY, ref dWidth, ref dHeight, ref clipLeft, ref clipRight, ref clipTop);
                                        // On this PDF path, the graphics state is saved for a cell
                                        // without a span and is restored afterwards. A spanned
                                        // cell instead has its PDF clip replaced by the icon
                                        // viewport, and the clip is reset to the data area after
                                        // printing.
                                        if (rowEntry == null || pdfGraphics == null)
                                        {
                                            containerStete = graphicsA.Save();
                                            if (rowEntry != null && pdfGraphics == null)
                                                graphicsA.IntersectClip(new Rectangle(columnEntry.Start - clipLeft, itemEntry.Start - clipTop, columnEntry.Width + clipLeft + clipRight, itemEntry.Count + clipTop));
                                        }
                                        else
                                        {
                                            pdfGraphics.SetClip(iconViewport, CombineMode.Replace);
                                        }
                                        PrintCell(graphicsA, printSheet, rowLevel, columnLevel, pdfGraphics, viewColumnEntries, viewEntries, itemEntry, columnEntry, rowEntry, startNoneRepeatingColumnaWidth, splitWidth, splitHeight, rowIndex, columnIndex, dX, dY, dWidth, dHeight, appearance, 
                                            ref hashtable, rowHeaderColWidth, 
                                            frozenColumnEntries, columnStart, rowEnd, columnEnd, rowStart, containerStete, horizontalGridLine, verticalGridLine, rightFrozen, dataViewRect, iconViewport, hasBackgroundImage, 
                                            printingZoomFactor, printRect, ref extraRendererSettings);
                                        if (rowEntry == null || pdfGraphics == null)
                                        {
                                            graphicsA.Restore(containerStete);
                                        }
                                        else
                                        {
                                            pdfGraphics.SetClip(dataViewRect);
                                        }
                                    }
                                }
                            }
                            // A sparkline run that reaches the last column has no following column
                            // to flush it, so it is rendered here after the loop.
                            if (startX > -1)
                            {
                                if (rightFrozen)
                                {
                                    startX -= width;
                                }
                                Image tailImage = this.RenderCellToImage(printSheet, startX, width, viewColumnEntries, 
                                    frozenColumnEntries, viewEntries, false, ref jumpSpanCell, ref sC, ref sD, printRect, itemEntry.Origin, itemEntry, LevelKind.Unspecified, 
                                    startNoneRepeatingColumnaWidth, splitWidth, splitHeight, -2, -2, 
                                    rowLevel, columnLevel, printSheet, spreadControl, 
                                    false, defaultVisualStyles, -1, -1, hasConditionalFormats, 
                                    hasSparklines, hasFormulaSparklines, overLappingSparkLine, overLappingFormulaSparkLine, printingZoomFactor, verticalGridLine, horizontalGridLine, null, 
                                    false, 
                                    SelectionStyles.None, null, FarPoint.Win.Spread.OperationMode.Normal, rightFrozen, columnStart, rowEnd, columnEnd, rowStart, rowHeaderColWidth, 
                                    -1, -1, -1, -1, false, false, hasBackgroundImage, removedColumns, itemEntries, unFrozenRowEntries);
                                if (tailImage != null)
                                {
                                    pdfGraphics.DrawImage(tailImage, startX, itemEntry.Start);
                                    tailImage.Dispose();
                                }
                            }
                        }
                        else
                        {
                            // On GDI+ the whole row is painted in one call, over column positions
                            // 0 up to count.
                            this.PaintRowCells(
                                info, 0, count, viewColumnEntries, 
                                frozenColumnEntries, viewEntries, false, ref jumpSpanCell, ref sC, ref sD, printRect, itemEntry.Origin, itemEntry, LevelKind.Unspecified, 
                                startNoneRepeatingColumnaWidth, splitWidth, splitHeight, -2, -2, 
                                rowLevel, columnLevel, printSheet, spreadControl, 
                                false, defaultVisualStyles, -1, -1, hasConditionalFormats, 
                                hasSparklines, hasFormulaSparklines, overLappingSparkLine, overLappingFormulaSparkLine, printingZoomFactor, verticalGridLine, horizontalGridLine, null, 
                                false, 
                                SelectionStyles.None, null, printSheet.Protect, FarPoint.Win.Spread.OperationMode.Normal, rightFrozen, columnStart, rowEnd, columnEnd, rowStart, rowHeaderColWidth, 
                                -1, -1, -1, -1, false, false, true, hasBackgroundImage, appearance.IsInitialized, removedColumns, null, itemEntries, unFrozenRowEntries);
                        }

                        // The preview row sits directly below the row's cells, at Start plus
                        // Count. It takes the row's trailing height and starts at the leftmost
                        // column, which is the last entry in right-to-left layout.
                        if (printSheet.PreviewRowInfo.Visible)
                        {
                            int height = itemEntry.Trailing;
                            if ((previewIconsWidth > 0) && (height > 0))
                            {
                                int y = itemEntry.Start + itemEntry.Count;
                                int previewX;
                                if (rightFrozen)
                                {
                                    previewX = viewColumnEntries[viewColumnEntries.Count - 1].Start;
                                }
                                else
                                {
                                    previewX = viewColumnEntries[0].Start;
                                }
                                Rectangle previewRect = new Rectangle(previewX, y, previewIconsWidth, height);
                                if (pdfGraphics == null)
                                {
                                    this.PaintPreviewRow(graphicsA, printSheet, previewRect, itemEntry.Origin, columnLevel, false, true, false);
                                }
                                else
                                {
                                    // For PDF, the preview is painted into a bitmap of the preview
                                    // size with anti-aliased text. The bitmap is then drawn into
                                    // the preview rectangle. The using blocks dispose both the
                                    // graphics and the bitmap.
                                    using (Bitmap previewBitmap = new Bitmap(previewRect.Width, previewRect.Height))
                                    {
                                        using (Graphics previewGraphics = Graphics.FromImage(previewBitmap))
                                        {
                                            previewGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                                            this.PaintPreviewRow(previewGraphics, printSheet, new Rectangle(0, 0, previewRect.Width, previewRect.Height), itemEntry.Origin, columnLevel, false, true, true);
                                            pdfGraphics.DrawImage(previewBitmap, previewRect);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Puts back the GDI+ clip saved before the rows, removing the print content area
                // restriction.
                if (region != null)
                {
                    graphicsA.Clip = region;
                }
                removedColumns.Clear();
                // The last row and last column mark where painted content ends. From there the
                // right and bottom fills are sized.
                itemEntry = itemEntries[itemEntries.Count - 1];
                int previewHeight = itemEntry.Trailing;
                columnEntry = viewColumnEntries[viewColumnEntries.Count - 1];
                // Alpha zero makes both fill brushes fully transparent white.
                Color color = Color.FromArgb(0, 0xff, 0xff, 0xff);
                Rectangle rightFill = Rectangle.Empty;
                Rectangle bottomFill = Rectangle.Empty;
                // The main band in both directions uses the printable bounds. Other bands take X
                // from RowsOnPage, and width from CurrentRow for the leading column band. Y and
                // height follow the same page-type selection as the band rectangle.
                int areaX = (int)(((columnLevel == 0) && (rowLevel == 0)) ? (printSheet.PrintInfo.PrintableBounds.X + printSheet.PrintInfo.HeaderOffset) : (printSheet.PrintInfo.RowsOnPage + printSheet.PrintInfo.HeaderOffset));
                int areaWidth = (int)(((columnLevel == 0) && (rowLevel == 0)) ? printSheet.PrintInfo.PrintableBounds.Width : ((columnLevel == -1) ? printSheet.PrintInfo.CurrentRow : printSheet.PrintInfo.PrintableBounds.Width));
                int areaY;
                int areaHeight;
                if (firstPageHeaderFooterIgnoreLinePosition)
                {
                    areaY = (int)(((columnLevel == 0) && (rowLevel == 0)) ? (printSheet.PrintInfo.PrintableBounds.Y + printSheet.PrintInfo.FooterOffset) : (printSheet.PrintInfo.ColumnsOnPage + printSheet.PrintInfo.FooterOffset));
                    areaHeight = (int)(((columnLevel == 0) && (rowLevel == 0)) ? printSheet.PrintInfo.PrintableBounds.Height : ((rowLevel == -1) ? printSheet.PrintInfo.CurrentColumn : printSheet.PrintInfo.PrintableBounds.Height));
                }
                else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.DifferentFirstPageHeaderFooter && (printSheet.PrintInfo.currentPageIndex == 0))
                {
                    areaY = (int)(((columnLevel == 0) && (rowLevel == 0)) ? (printSheet.PrintInfo.PageBodyBounds.Y + printSheet.PrintInfo.ContentWidth) : (printSheet.PrintInfo.TotalColumns + printSheet.PrintInfo.ContentWidth));
                    areaHeight = (int)(((columnLevel == 0) && (rowLevel == 0)) ? printSheet.PrintInfo.PageBodyBounds.Height : ((rowLevel == -1) ? printSheet.PrintInfo.CurrentColumn : printSheet.PrintInfo.PageBodyBounds.Height));
                }
                else if (((GrapeCity.Spreadsheet.Worksheet) worksheet).PageSetup.OddAndEvenPagesHeaderFooter && ((printSheet.PrintInfo.currentPageIndex % 2) == 1))
                {
                    areaY = (int)(((columnLevel == 0) && (rowLevel == 0)) ? (printSheet.PrintInfo.PageMarginBounds.Y + printSheet.PrintInfo.ContentHeight) : (printSheet.PrintInfo.TotalRows + printSheet.PrintInfo.ContentHeight));
                    areaHeight = (int)(((columnLevel == 0) && (rowLevel == 0)) ? printSheet.PrintInfo.PageMarginBounds.Height : ((rowLevel == -1) ? printSheet.PrintInfo.CurrentColumn : printSheet.PrintInfo.PageMarginBounds.Height));
                }
                else
                {
                    areaY = (int)(((columnLevel == 0) && (rowLevel == 0)) ? (printSheet.PrintInfo.PrintableBounds.Y + printSheet.PrintInfo.FooterOffset) : (printSheet.PrintInfo.ColumnsOnPage + printSheet.PrintInfo.FooterOffset));
                    areaHeight = (int)(((columnLevel == 0) && (rowLevel == 0)) ? printSheet.PrintInfo.PrintableBounds.Height : ((rowLevel == -1) ? printSheet.PrintInfo.CurrentColumn : printSheet.PrintInfo.PrintableBounds.Height));
                }
                // The right fill is added only when the last column ends before the printable
                // right edge. Example: Start 600, Width 80 ends at 680. With printable X 50 and
                // width 700 that is before 750, so with areaX 60 and areaWidth 700 the fill is 80
                // wide, and its height comes from the body bounds.
                if ((columnEntry.Start + columnEntry.Width) < (printSheet.PrintInfo.PrintableBounds.X + printSheet.PrintInfo.PrintableBounds.Width))
                {
                    RectangleF rect = spreadControl.GetBodyBounds(printSheet, printSheet.PrintInfo.currentPageIndex, true);
                    SolidBrush brush = new SolidBrush(color);
                    rightFill = new Rectangle(columnEntry.Start + columnEntry.Width, (int) rect.Y, (areaX + areaWidth) - (columnEntry.Start + columnEntry.Width), (int) rect.Height);
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(brush, rightFill);
                    }
                    else
                    {
                        graphicsA.FillRectangle(brush, rightFill);
                    }
                    brush.Dispose();
                }
                // The bottom of the painted content, including the last row's preview height when
                // preview rows are visible.
                int right = 0;
                if (printSheet.PreviewRowInfo.Visible)
                {
                    right = (itemEntry.Start + itemEntry.Count) + previewHeight;
                }
                else
                {
                    right = itemEntry.Start + itemEntry.Count;
                }
                RectangleF bodyBounds = spreadControl.GetBodyBounds(printSheet, printSheet.PrintInfo.currentPageIndex, false);
                if (right < bodyBounds.Bottom)
                {
                    SolidBrush bottomBrush = new SolidBrush(color);
                    // The bottom fill is narrowed by the right fill's width, which stays 0 when no
                    // right fill was made. It extends from the last row's bottom down to the
                    // area's bottom.
                    bottomFill = new Rectangle(areaX, itemEntry.Start + itemEntry.Count, areaWidth - rightFill.Width, (areaY + areaHeight) - (itemEntry.Start + itemEntry.Count));
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(bottomBrush, bottomFill);
                    }
                    else
                    {
                        graphicsA.FillRectangle(bottomBrush, bottomFill);
                    }
                    bottomBrush.Dispose();
                }
                if (pdfGraphics != null)
                {
                    pdfGraphics.ResetClip();
                }
                // Disposes every bitmap cached during this paint, both the background image and
                // any images PrintCell added through the shared table.
                if (hashtable != null)
                {
                    foreach (Image cachedImage in hashtable.Values)
                    {
                        cachedImage.Dispose();
                    }
                    hashtable.Clear();
                }
                // Restoring state drops the band clip before the final border. That border is
                // drawn only when enhanced borders are off, since enhanced borders were drawn
                // before the cells.
                graphicsA.Restore(state);

                DrawBorder(info, !spreadControl.UsesEnhancedBorders());

                spreadControl.PageState.PrintArea = RectangleF.Empty;
            }
            else
            {
                // With no rows or columns, only the state is restored. A transparent fill of the
                // page body is applied only when the print opacity is zero.
                graphicsA.Restore(state);
                Color transparent = Color.FromArgb(0, 0xff, 0xff, 0xff);
                SolidBrush emptyBrush = new SolidBrush(transparent);
                if (printSheet.PrintInfo.Opacity == 0)
                {
                    RectangleF pageBounds = spreadControl.GetBodyBounds(printSheet, printSheet.PrintInfo.currentPageIndex, true);
                    if (pdfGraphics != null)
                    {
                        pdfGraphics.FillRectangle(emptyBrush, pageBounds);
                    }
                    else
                    {
                        graphicsA.FillRectangle(emptyBrush, pageBounds);
                    }
                }
                emptyBrush.Dispose();
            }

            // Detaches the handler attached at the start. Calls that return early skip this step.
            printSheet.GetCustomIcon -= new GetCustomIconHandler(GetCustomIcon);
        }

        #endregion

        #endregion
    }
}
