/*
 * Measures and lays out the printed grid area of one sheet page and builds the rectangles used to
 * paint its header regions. MeasureHeaderBounds adds up, in pixels, the column header rows, the
 * row header columns, any repeated rows and columns, the page's own row and column range, and the
 * leading rows and columns. It reads per-sheet arrays from LayoutCache and page data from
 * PrintInfo. LayoutHeader takes the resulting rectangle and total height, optionally paints a
 * border around it, and then rewrites the Y of a pair of PrintInfo rectangles so they sit below
 * the measured area. BuildHeaderRegions fills a small grid of rectangles from PrintInfo, and
 * PaintHeaderRegions passes such a grid to PrintSheetContents.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region draw frame
        /// <summary>
        /// Returns the bounding rectangle of the measured area and, through height, its total
        /// height. Each row or column size is scaled, converted by ToPixels and added as an int.
        /// Rounding therefore happens per row or column, not on the final sum. The border allowance
        /// comes from PrintInfo.ShowBorder.
        /// </summary>
        RectangleF MeasureHeaderBounds(CellPaintingContext wd, bool drawBorder, out int height)
        {
            Graphics g = wd.Graphics;
            Graphics graphics = wd.BufferGraphics ?? g;
            FarPoint.PDF.PdfGraphics pdfGraphics = wd.PdfTarget;
            SheetView view = wd.sheetView;
            GrapeCity.Spreadsheet.Worksheet sheet = view.Worksheet;
            int sheetRowHeaderColumnWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            int sheetColumnHeaderRowHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            float scale = view.PrintInfo.p_i;
            // Cell widths use a doubled scale when the worksheet displays formulas. Header sizes,
            // best-fit sizes and all row heights keep the plain scale.
            float cellScale = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).View.DisplayFormulas ? scale * 2f : scale;
            int width = 0;
            height = 0;
            bool isPdfExport = spreadControl.IsPdfExport;
            HybridDictionary autoHeight = null;

            // The sheet's position in its owning collection is the index into every LayoutCache
            // array read below, so all of them must be kept per sheet in the same order.
            int sheetindex = view.RalraNo.Sheets.IndexOf(view);

            // autoHeight stays null unless BestFitRows is set. It is only read inside BestFitRows
            // branches.
            if (view.PrintInfo.BestFitRows) autoHeight = spreadControl.LayoutCache._a[sheetindex];

            HybridDictionary autoWidths = null;
            // autoWidths is loaded for aw or BestFitCols. It is read only in the page-column loop,
            // and only while the control is printing.
            if (view.PrintInfo.aw || view.PrintInfo.BestFitCols) 
            {
                autoWidths = view.RalraNo.LayoutCache._b[sheetindex];
            }
            // Reserves 2 in both directions when a border is shown; otherwise both totals start at
            // 0.
            if (view.PrintInfo.ShowBorder)
            {
                width = height = 2;
            }
            // Column header rows count only when m_l accepts the effective visibility. A row
            // without its own size falls back to the skin's default column header row height.
            if (view.PrintInfo.m_l(view.EffectiveColumnHeaderVisible))
            {
                for (int i = 0; i < view.ColumnHeaderRowCount; i++)
                {
                    float rowHeight = view.GetRowSizeOrDefault(i, sheetColumnHeaderRowHeight);
                    float rowHeightWithScale = rowHeight * scale;
                    height += ToPixels(rowHeightWithScale);
                }
            }
            // When m_k holds, adds the height of the rectangle that m_dc returns for page at.
            if (view.PrintInfo.m_k())
            {
                height += ToPixels(spreadControl.m_dc(view, view.PrintInfo.at, false).Height);
            }

            // Row header columns count only when m_n accepts the effective visibility, falling
            // back to the skin's default row header column width.
            if (view.PrintInfo.m_n(view.EffectiveRowHeaderVisible))
            {
                for (int i = 0; i < view.RowHeaderColumnCount; i++)
                {
                    float columnWidth = view.GetAxisSizeOrDefault(i, sheetRowHeaderColumnWidth);
                    float columnWidthWithScale = columnWidth * scale;
                    width += ToPixels(columnWidthWithScale);
                }
            }

            #region 计算高宽
            Graphics measureGraphics = graphics;
            int repeatRowStart = spreadControl.LayoutCache._m[sheetindex];
            int repeatRowEnd = spreadControl.LayoutCache._l[sheetindex];
            int repeatColumnStart = spreadControl.LayoutCache._k[sheetindex];
            int repeatColumnEnd = spreadControl.LayoutCache._j[sheetindex];
            int leadingRowCount = spreadControl.LayoutCache._n[sheetindex];
            int leadingColumnCount = spreadControl.LayoutCache._o[sheetindex];
            // Repeated rows that fall inside the leading rows would be counted twice, so the
            // repeat range is trimmed to start after them. Example: with leading 2, repeat 1..4
            // becomes 2..4. Repeat 0..1 lies fully inside the leading rows, so both ends become -1
            // and the repeat block below is skipped.
            if (leadingRowCount > 0)
            {
                if (repeatRowEnd >= leadingRowCount)
                {
                    repeatRowStart = Math.Max(repeatRowStart, leadingRowCount);
                }
                else
                {
                    repeatRowStart = repeatRowEnd = -1;
                }
            }

            // Same trimming for columns, against the leading column count.
            if (leadingColumnCount > 0)
            {
                if (repeatColumnEnd >= leadingColumnCount)
                {
                    repeatColumnStart = Math.Max(repeatColumnStart, leadingColumnCount);
                }
                else
                {
                    repeatColumnStart = repeatColumnEnd = -1;
                }
            }

            // The page's row and column bounds come from the _dc entry selected by at. Both ends
            // are inclusive in the loops below.
            int pageRowStart = view.PrintInfo._dc[view.PrintInfo.at].p_a;
            int pageColumnStart = view.PrintInfo._dc[view.PrintInfo.at].p_b;
            int pageRowEnd = view.PrintInfo._dc[view.PrintInfo.at].p_c;
            int pageColumnEnd = view.PrintInfo._dc[view.PrintInfo.at].p_d;
            // Repeated columns are added only when the page starts after the repeat start.
            // Afterwards the page start moves past the last repeated column so nothing is counted
            // twice. Example: page start 2 with repeat 0..3 adds columns 0..3 and continues at 4.
            // Page start 10 adds 0..3 and stays at 10.
            if (repeatColumnStart != -1 && pageColumnStart > repeatColumnStart)
            {
                // Clamping to the last column keeps a repeat end beyond the sheet from reaching
                // columns that do not exist.
                int lastColumn = Math.Min(repeatColumnEnd, view.ColumnCount - 1);
                for (int column = repeatColumnStart; column <= lastColumn; column++)
                {
                    // Columns below the leading count are measured in the leading-column loop
                    // instead.
                    if (column >= spreadControl.LayoutCache._o[sheetindex])
                    {
                        if (view.PrintInfo.BestFitCols || view.PrintInfo.aw)
                        {
                            // Best-fit width is measured on the graphics, a hidden column adds 0,
                            // and any width is capped at PrintInfo.ae.Width.
                            float columnWidth = view.GetColumnVisible(column) ? (view.GetPreferredPrintColumnWidth(measureGraphics, column) * scale) : 0f;
                            if (columnWidth > view.PrintInfo.ae.Width)
                                columnWidth = view.PrintInfo.ae.Width;
                            width += ToPixels(columnWidth);
                        }
                        else
                        {
                            float columnWidth = view.GetColumnVisible(column) ? (view.GetColumnWidth(column) * cellScale) : 0f;
                            if (columnWidth > view.PrintInfo.ae.Width)
                                columnWidth = view.PrintInfo.ae.Width;
                            width += ToPixels(columnWidth);
                        }
                    }
                }
                pageColumnStart = Math.Max(pageColumnStart, lastColumn + 1);
            }

            // Every non-leading row height is capped at the height of the rectangle returned by
            // GetFooterRectangle for page at.
            float maxRowHeight = spreadControl.GetFooterRectangle(view, view.PrintInfo.at, false).Height;
            // Repeated rows follow the same rule as repeated columns: they are added only when the
            // page starts after the repeat start, and the page start then moves to lastRow + 1 so
            // no row is counted twice.
            if (repeatRowStart != -1 && pageRowStart > repeatRowStart)
            {
                int lastRow = Math.Min(repeatRowEnd, view.RowCount - 1);
                for (int row = repeatRowStart; row <= lastRow; row++)
                {
                    if (row >= spreadControl.LayoutCache._n[sheetindex])
                    {
                        if (view.PrintInfo.BestFitRows)
                        {
                            float rowHeight;
                            // A cached best-fit height is used as is. Only when the cache has no
                            // entry is the row measured, and a hidden row then adds 0.
                            object cached = autoHeight[row];
                            if (cached != null)
                            {
                                rowHeight = (float)cached;
                            }
                            else
                            {
                                rowHeight = view.GetRowVisible(row) ? (view.GetPreferredPrintRowHeight(measureGraphics, row) * scale) : 0f;
                            }
                            // Preview-row height is added only to rows with a nonzero height that
                            // IsRowGrouped rejects, so hidden rows stay at 0.
                            if (view.PreviewRowInfo.Visible && rowHeight != 0.0f && !IsRowGrouped(view, row))
                            {
                                rowHeight += (view.MeasurePreviewRowHeight(measureGraphics, row) * scale);
                            }
                            if (rowHeight > maxRowHeight)
                            {
                                rowHeight = maxRowHeight;
                            }
                            height += ToPixels(rowHeight);
                        }
                        else
                        {
                            float rowHeight = view.GetRowVisible(row) ? view.GetRowHeightWithPreview(row) * scale : 0f;
                            if (rowHeight > maxRowHeight)
                            {
                                rowHeight = maxRowHeight;
                            }
                            height += ToPixels(rowHeight);
                        }
                    }
                }
                pageRowStart = Math.Max(pageRowStart, lastRow + 1);
            }

            // Adds each column of the page's own range, from the possibly advanced start to the
            // inclusive end.
            for (int index = pageColumnStart; index <= pageColumnEnd; index++)
            {
                if (view.PrintInfo.BestFitCols || view.PrintInfo.aw)
                {
                    float columnWidth;
                    RalraNo spread = spreadControl;
                    // While printing, widths come from the autoWidths cache. Convert.ToSingle
                    // turns a missing (null) entry into 0. Otherwise the width is measured, with
                    // hidden columns at 0.
                    if (spread != null && spread.IsPrinting)
                    {
                        columnWidth = Convert.ToSingle(autoWidths[index]);
                    }
                    else
                    {
                        columnWidth = view.GetColumnVisible(index) ? (view.GetPreferredPrintColumnWidth(measureGraphics, index) * scale) : 0f;
                    }
                    if (columnWidth > view.PrintInfo.ae.Width)
                        columnWidth = view.PrintInfo.ae.Width;
                    width += ToPixels(columnWidth);
                }
                else
                {
                    float columnWidth = view.GetColumnVisible(index) ? (view.GetColumnWidth(index) * cellScale) : 0f;
                    if (columnWidth > view.PrintInfo.ae.Width)
                        columnWidth = view.PrintInfo.ae.Width;
                    width += ToPixels(columnWidth);
                }
            }

            // Adds each row of the page's own range, with the same cache, preview and cap rules as
            // the repeated rows.
            for (int index = pageRowStart; index <= pageRowEnd; index++)
            {
                int maxRow = index;
                if (view.PrintInfo.BestFitRows)
                {
                    float rowHeight;
                    object cached = autoHeight[maxRow];
                    if (cached != null)
                    {
                        rowHeight = (float)cached;
                    }
                    else
                    {
                        rowHeight = view.GetRowVisible(maxRow) ? (view.GetPreferredPrintRowHeight(measureGraphics, maxRow) * scale) : 0f;
                    }
                    if (view.PreviewRowInfo.Visible && rowHeight != 0.0f && !IsRowGrouped(view, maxRow))
                    {
                        rowHeight += (view.MeasurePreviewRowHeight(measureGraphics, maxRow) * scale);
                    }
                    if (rowHeight > maxRowHeight)
                    {
                        rowHeight = maxRowHeight;
                    }
                    height += ToPixels(rowHeight);
                }
                else
                {
                    float rowHeight = view.GetRowVisible(maxRow) ? (view.GetRowHeightWithPreview(maxRow) * scale) : 0f;

                    // If the height is more than printable height it has to be taken as printable height
                    if (rowHeight > maxRowHeight)
                    {
                        rowHeight = maxRowHeight;
                    }
                    height += ToPixels(rowHeight);
                }
            }

            // Leading columns, limited to the sheet's column count, are capped at PrintInfo.am
            // instead of ae.Width.
            for (int indexx = 0; indexx < Math.Min(spreadControl.LayoutCache._o[sheetindex], view.ColumnCount); indexx++)
            {
                if (view.PrintInfo.BestFitCols || view.PrintInfo.aw)
                {
                    float columnWidth = view.GetColumnVisible(indexx) ? (view.GetPreferredPrintColumnWidth(measureGraphics, indexx) * scale) : 0f;
                    if (columnWidth > view.PrintInfo.am)
                        columnWidth = view.PrintInfo.am;
                    width += ToPixels(columnWidth);
                }
                else
                {
                    float columnWidth = view.GetColumnVisible(indexx) ? (view.GetColumnWidth(indexx) * cellScale) : 0f;
                    if (columnWidth > view.PrintInfo.am)
                        columnWidth = view.PrintInfo.am;
                    width += ToPixels(columnWidth);
                }
            }

            // Leading rows, limited to the sheet's row count, are capped at PrintInfo.an instead
            // of the footer-based height.
            for (int indexxy = 0; indexxy < Math.Min(spreadControl.LayoutCache._n[sheetindex], view.RowCount); indexxy++)
            {
                if (view.PrintInfo.BestFitRows)
                {
                    float rowHeight;
                    object cached = autoHeight[indexxy];
                    if (cached != null)
                    {
                        rowHeight = (float)cached;
                    }
                    else
                    {
                        rowHeight = view.GetRowVisible(indexxy) ? (view.GetPreferredPrintRowHeight(measureGraphics, indexxy) * scale) : 0f;
                    }
                    if (view.PreviewRowInfo.Visible && rowHeight != 0.0f && !IsRowGrouped(view, indexxy))
                    {
                        rowHeight += (view.MeasurePreviewRowHeight(measureGraphics, indexxy) * scale);
                    }
                    if (rowHeight > view.PrintInfo.an)
                        rowHeight = view.PrintInfo.an;
                    height += ToPixels(rowHeight);
                }
                else
                {
                    float rowHeight = view.GetRowVisible(indexxy) ? (view.GetRowHeightWithPreview(indexxy) * scale) : 0f;
                    if (rowHeight > view.PrintInfo.an)
                        rowHeight = view.PrintInfo.an;
                    height += ToPixels(rowHeight);
                }
            }

            #endregion

            // The rectangle starts bq.Height above headerTop and its height grows by the same
            // amount. The four branches differ by reading direction and by whether a PdfGraphics
            // target is set. The non-PDF branches shift and shrink by half a pixel.
            RectangleF rectangle = RectangleF.Empty;
            float headerTop = spreadControl.GetHeaderRectangle(view, view.PrintInfo.at, true).Y;
            // In right-to-left order the right edge is anchored at ai.X plus the corner width
            // (ai.Width when row headers print), and the rectangle extends leftwards by the width.
            if (!IsLeftToRight())
            {
                int sheetCornerWidth = 0;
                if (view.PrintInfo.m_n(view.EffectiveRowHeaderVisible))
                {
                    sheetCornerWidth = (int)view.PrintInfo.ai.Width;
                }

                if (pdfGraphics != null)
                {
                    rectangle = new RectangleF((float)((int)view.PrintInfo.ai.X + sheetCornerWidth - ToPixels(width) - (int)view.PrintInfo.bg + 1), headerTop - view.PrintInfo.bq.Height, (float)ToPixels(width), ToPixels(height) + view.PrintInfo.bq.Height);
                }
                else
                {
                    rectangle = new RectangleF((float)((int)view.PrintInfo.ai.X + sheetCornerWidth - ToPixels(width) - (int)view.PrintInfo.bg + 2), headerTop - (int)view.PrintInfo.bq.Height - 0.5f, ToPixels(width) - 0.5f, ToPixels(height) + (int)view.PrintInfo.bq.Height - 0.5f);
                }
            }
            else if (pdfGraphics != null)
            {
                // Example: ai.X 50, bg 10, headerTop 100, bq.Height 20, width 400, height 300
                // gives X 59, Y 79, width 400, height 320. Here width and height are used without
                // another ToPixels call.
                rectangle = new RectangleF((float)(view.PrintInfo.ai.X + view.PrintInfo.bg - 1f), (float)(headerTop - 1f - view.PrintInfo.bq.Height), (float)width, height + view.PrintInfo.bq.Height);
            }
            else
            {
                // With the same numbers the non-PDF rectangle starts at (59.5, 79.5). headerTop
                // and bq.Height are truncated to int before the half-pixel shift.
                rectangle = new RectangleF(view.PrintInfo.ai.X + (int)view.PrintInfo.bg - 0.5f, (int)headerTop - (int)view.PrintInfo.bq.Height - 0.5f, ToPixels(width) - 0.5f, ToPixels(height) + (int)view.PrintInfo.bq.Height - 0.5f);
            }
            return rectangle;
        }

        /// <summary>
        /// Passes the prepared rectangle grid to PrintSheetContents with null for its third
        /// argument.
        /// </summary>
        void PaintHeaderRegions(CellPaintingContext wd, SheetView sheetView, Rectangle[,] rects)
        {
            PrintSheetContents(wd, sheetView, null, rects);
        }

        /// <summary>
        /// Measures the area, paints a black border of width 1 around it when ShowBorder and
        /// drawBorder are both true, then moves a pair of PrintInfo rectangles to sit below the
        /// area. For painting, the PDF target is used when present; otherwise the plain Graphics is
        /// used, not the buffer.
        /// </summary>
        private void LayoutHeader(CellPaintingContext wd, bool drawBorder = true)
        {

            Graphics g = wd.Graphics;
            Graphics graphics = wd.BufferGraphics ?? g;
            FarPoint.PDF.PdfGraphics pdfGraphics = wd.PdfTarget;
            SheetView view = wd.sheetView;
            int sheetRowHeaderColumnWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            int sheetColumnHeaderRowHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            float scale = view.PrintInfo.p_i;
            float cellScale = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).View.DisplayFormulas ? scale * 2f : scale;
            bool isPdfExport = spreadControl.IsPdfExport;
            GrapeCity.Spreadsheet.Worksheet worksheet = view.Worksheet;

            RectangleF rectangle;
            // Receives the total measured height, which drives every Y update below.
            int totolHeight = 0;
            //get the total area for drawing
            rectangle = MeasureHeaderBounds(wd, view.PrintInfo.ShowBorder, out totolHeight);

            if (view.PrintInfo.ShowBorder)
            {
                if (drawBorder)
                {
                    LineBorder lineBorder = new LineBorder(Color.Black, 1, true, true, true, true);
                    if (!this.IsLeftToRight())
                    {
                        if (pdfGraphics != null)
                        {
                            lineBorder.Paint((IBorderGraphics)pdfGraphics, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, !this.IsLeftToRight());
                        }
                        else
                        {
                            lineBorder.Paint(g, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, !this.IsLeftToRight());
                        }
                    }
                    else if (pdfGraphics != null)
                    {
                        lineBorder.Paint((IBorderGraphics)pdfGraphics, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, !this.IsLeftToRight());
                    }
                    else
                    {
                        lineBorder.Paint(g, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, !this.IsLeftToRight());
                    }
                }
                // The Y updates run only when UsesEnhancedBorderCollapse is false and a workbook
                // is active. The first matching case wins: PDF export, then
                // DifferentFirstPageHeaderFooter with at 0, then OddAndEvenPagesHeaderFooter with
                // odd at, else the default pair. Each case writes one rectangle's Y and copies it
                // to its partner so both share a line.
                if (!this.spreadControl.UsesEnhancedBorderCollapse() && this.spreadControl.HasActiveWorkbook)
                {
                    // update the header and footer areas
                    if (isPdfExport)
                    {
                        // Example: ah.Y 100, bq.Height 20, totolHeight 300, bo.Height 15, bs and
                        // br 0 gives 100 - 20 - 1 + 300 - 15 - 1 = 363. The casts truncate ah.Y
                        // and bq.Height before the sum.
                        view.PrintInfo.bo.Y = (int)view.PrintInfo.ah.Y - (int)view.PrintInfo.bq.Height - 1 + totolHeight - view.PrintInfo.bo.Height - 1f + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo.bp.Y = view.PrintInfo.bo.Y;
                    }
                    else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && view.PrintInfo.at == 0)
                    {
                        view.PrintInfo._ad.Y = (int)view.PrintInfo._bv.Y - (int)view.PrintInfo._bl.Height - 1 + totolHeight - view.PrintInfo._ad.Height - 1f + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo._ag.Y = view.PrintInfo._ad.Y;
                    }
                    else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && view.PrintInfo.at % 2 == 1)
                    {
                        view.PrintInfo._ae.Y = (int)view.PrintInfo._bw.Y - (int)view.PrintInfo._bm.Height - 1 + totolHeight - view.PrintInfo._ae.Height - 1f + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo._ah.Y = view.PrintInfo._ae.Y;
                    }
                    else
                    {
                        view.PrintInfo.bo.Y = (int)view.PrintInfo.ah.Y - (int)view.PrintInfo.bq.Height - 1 + totolHeight - view.PrintInfo.bo.Height - 1f + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo.bp.Y = view.PrintInfo.bo.Y;
                    }
                }
            }
            else
            {
                // Without a border the formulas omit the extra 1 subtracted in the bordered
                // branch, so the same example gives 364.
                if (!this.spreadControl.UsesEnhancedBorderCollapse() && this.spreadControl.HasActiveWorkbook)
                {
                    if (isPdfExport)
                    {
                        view.PrintInfo.bo.Y = (int)view.PrintInfo.ah.Y - (int)view.PrintInfo.bq.Height - 1 + totolHeight - view.PrintInfo.bo.Height + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo.bp.Y = view.PrintInfo.bo.Y;
                    }
                    else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && view.PrintInfo.at == 0)
                    {
                        view.PrintInfo._ad.Y = (int)view.PrintInfo._bv.Y - (int)view.PrintInfo._bl.Height - 1 + totolHeight - view.PrintInfo._ad.Height + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo._ag.Y = view.PrintInfo._ad.Y;
                    }
                    else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && view.PrintInfo.at % 2 == 1)
                    {
                        view.PrintInfo._ae.Y = (int)view.PrintInfo._bw.Y - (int)view.PrintInfo._bm.Height - 1 + totolHeight - view.PrintInfo._ae.Height + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo._ah.Y = view.PrintInfo._ae.Y;
                    }
                    else
                    {
                        view.PrintInfo.bo.Y = (int)view.PrintInfo.ah.Y - (int)view.PrintInfo.bq.Height - 1 + totolHeight - view.PrintInfo.bo.Height + view.PrintInfo.bs + view.PrintInfo.br;
                        view.PrintInfo.bp.Y = view.PrintInfo.bo.Y;
                    }

                }
            }
        }

        /// <summary>
        /// Only four entries are filled, [0..1, 0..1]: index 0 on either axis comes from loop value
        /// -1 and index 1 from 0. The array size comes from GetRowHeaderPane(true), and any further
        /// entries keep the default empty Rectangle.
        /// </summary>
        private Rectangle[,] BuildHeaderRegions(SheetView _d)
        {
            Rectangle[,] rectangle_array = new Rectangle[GetRowHeaderPane(true).p_c + 2, GetRowHeaderPane(true).p_b + 2];
            for (int columnIndex = -1; columnIndex < 1; columnIndex++)
            {
                for (int rowIndex = -1; rowIndex < 1; rowIndex++)
                {
                    int x;
                    int width;
                    // bg is subtracted from the X source when right-to-left and added otherwise.
                    // Column -1 starts from ak and column 0 from ae.X.
                    if (!this.IsLeftToRight())
                    {
                        if (columnIndex == -1)
                            x = this.ToPixels(_d.PrintInfo.ak - _d.PrintInfo.bg);
                        else
                            x = this.ToPixels(_d.PrintInfo.ae.X - _d.PrintInfo.bg);
                    }
                    else
                    {
                        if (columnIndex == -1)
                            x = this.ToPixels(_d.PrintInfo.ak + _d.PrintInfo.bg);
                        else
                            x = this.ToPixels(_d.PrintInfo.ae.X + _d.PrintInfo.bg);
                    }
                    // Column -1 takes am as is, while column 0 converts ae.Width through ToPixels.
                    if (columnIndex == -1)
                        width = _d.PrintInfo.am;
                    else
                        width = this.ToPixels(_d.PrintInfo.ae.Width);
                    int y;
                    int height;
                    bool isPdfExport = this.spreadControl.IsPdfExport;
                    GrapeCity.Spreadsheet.Worksheet worksheet = _d.Worksheet;
                    // Row positions follow the same case order as LayoutHeader: PDF export, the
                    // first page with DifferentFirstPageHeaderFooter, odd at with
                    // OddAndEvenPagesHeaderFooter, else the default. Row -1 always has height an.
                    // Row 0 takes its Y and height from ae, _bf or _bg and its offset from bh, _dx
                    // or _dy.
                    if (isPdfExport)
                    {
                        if (rowIndex == -1)
                            y = this.ToPixels(_d.PrintInfo.al + _d.PrintInfo.bh);
                        else
                            y = this.ToPixels(_d.PrintInfo.ae.Y + _d.PrintInfo.bh);
                        if (rowIndex == -1)
                            height = _d.PrintInfo.an;
                        else
                            height = this.ToPixels(_d.PrintInfo.ae.Height);
                    }
                    else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && _d.PrintInfo.at == 0)
                    {
                        if (rowIndex == -1)
                            y = this.ToPixels(_d.PrintInfo._cf + _d.PrintInfo._dx);
                        else
                            y = this.ToPixels(_d.PrintInfo._bf.Y + _d.PrintInfo._dx);
                        if (rowIndex == -1)
                            height = _d.PrintInfo.an;
                        else
                            height = this.ToPixels(_d.PrintInfo._bf.Height);
                    }
                    else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && _d.PrintInfo.at % 2 == 1)
                    {
                        if (rowIndex == -1)
                            y = this.ToPixels(_d.PrintInfo._cg + _d.PrintInfo._dy);
                        else
                            y = this.ToPixels(_d.PrintInfo._bg.Y + _d.PrintInfo._dy);
                        if (rowIndex == -1)
                            height = _d.PrintInfo.an;
                        else
                            height = this.ToPixels(_d.PrintInfo._bg.Height);
                    }
                    else
                    {
                        if (rowIndex == -1)
                            y = this.ToPixels(_d.PrintInfo.al + _d.PrintInfo.bh);
                        else
                            y = this.ToPixels(_d.PrintInfo.ae.Y + _d.PrintInfo.bh);
                        if (rowIndex == -1)
                            height = _d.PrintInfo.an;
                        else
                            height = this.ToPixels(_d.PrintInfo.ae.Height);
                    }
                    // The shift by one puts loop value -1 at index 0, so the grid never uses a
                    // negative index.
                    rectangle_array[rowIndex + 1, columnIndex + 1] = new Rectangle(x, y, width, height);
                }
            }
            return rectangle_array;
        }
        #endregion
    }
}
