/*
 * Works out the rectangle that a sheet's printed page occupies, then uses it to frame the page and
 * to reposition header and footer bounds in print preview. GetPrintRegion adds up, in printer
 * units, the heights and widths of headers, a column footer, repeated title rows and columns,
 * frozen rows and columns and the page's own cell range. It then turns the two totals into a
 * rectangle for either a PDF or a GDI target and for either text direction. DrawBorder calls it,
 * paints a black border and rewrites several PrintInfo Y positions from the accumulated height.
 * GetPromotionalPrintRectangle builds a small grid of page rectangles that DrawPromotional passes
 * to PrintSheetPage.
 */
#pragma warning disable CS0108 // MemberName hides inherited member; missing new keyword
#pragma warning disable CS0114 // Hides inherited member; missing override keyword
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.PDF;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Returns the page's bounding rectangle and passes the total height out through lineLen.
        /// Width and lineLen are each built as a sum of values rounded with RoundToInt, so the
        /// result follows the integer pixel grid.
        /// </summary>
        private System.Drawing.RectangleF GetPrintRegion(SpreadCellPainter pgInfo, bool drawBorder, out int lineLen)
        {
            Graphics g = pgInfo.Graphics;
            // Text is measured on the secondary graphics when one is supplied, otherwise on the
            // main Graphics.
            var printGraphics = pgInfo.SecondaryGraphics ?? g;
            PdfGraphics pdfg = pgInfo.PdfGraphics;
            SheetView sheet = pgInfo.SourceSheetView;
            GrapeCity.Spreadsheet.Worksheet haw = sheet.Worksheet;
            int rowHeaderWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
            int columnHeaderHeight = spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight;
            float num = sheet.PrintInfo.PrintingZoomFactor;
            // Only column widths taken from GetColumnWidth use this doubled factor; row heights
            // and best-fit sizes use num unchanged. For example, num = 1.5 with formulas displayed
            // gives zoom = 3.
            float zoom = haw.View.DisplayFormulas ? num * 2 : num;
            var width = 0;
            lineLen = 0;
            System.Collections.Specialized.HybridDictionary overridePrintRowValues = null;
            // The sheet's position in its collection is the key into every per-sheet PageState
            // array read below.
            int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
            if (sheet.PrintInfo.BestFitRows)
            {
                // Cached best-fit row heights, keyed by row index. The dictionary is fetched only
                // when BestFitRows is set, and every later read of it sits behind the same flag,
                // so it is never read while null.
                overridePrintRowValues = spreadControl.PageState.ColumnDictionaries[sheetIndex];

            }
            HybridDictionary overridePrintColValues = null;
            if (sheet.PrintInfo.useBestFitCols || sheet.PrintInfo.BestFitCols)
            {
                // Cached best-fit column widths, keyed by column index. They are read only in the
                // page-column loop, and only while spreadControl is printing.
                overridePrintColValues = sheet.RalraNo.PageState.RowDictionaries[sheetIndex];
            }
            if (sheet.PrintInfo.ShowBorder)
            {
                // The frame adds 2 to both totals before any content is counted.
                width = lineLen = 2;
            }
            if (sheet.PrintInfo.GetColumnHeaderVisible(sheet.ColumnHeaderVisibleInternal))
            {
                for (int i = 0; i < sheet.ColumnHeaderRowCount; ++i)
                {
                    float height = sheet.GetColumnHeaderRowHeightOrDefault(i, columnHeaderHeight);
                    float heightPrt = (float)height * num;
                    // Each header row is scaled and rounded on its own. Two 20-pixel rows at num =
                    // 1.25 add 25 + 25 = 50.
                    lineLen += RoundToInt(heightPrt);
                }
            }
            if (sheet.PrintInfo.IsColumnFooterPage())
            {
                // The column footer height is taken from the printed bounds of the current page,
                // not from row sizes.
                lineLen += RoundToInt(spreadControl.GetColumnFooterPrintBounds(sheet, sheet.PrintInfo.currentPageIndex, false).Height);
            }
            if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal))
            {
                for (int i = 0; i < sheet.RowHeaderColumnCount; ++i)
                {
                    float height = sheet.GetRowHeaderColumnWidthOrDefault(i, rowHeaderWidth);
                    float widthPrt = (float)height * num;
                    width += RoundToInt(widthPrt);
                }
            }
            // The title range and the split counts come from four PageState arrays and two more,
            // all indexed by sheet. The split counts stand for the frozen rows and columns that
            // are measured by the last two loops.
            int titleRowStart = spreadControl.PageState.RowStarts[sheetIndex];
            int titleRowEnd = spreadControl.PageState.ColumnStarts[sheetIndex];
            int titleColumnStart = spreadControl.PageState.RowBreaks[sheetIndex];
            int titleColumnEnd = spreadControl.PageState.ColumnBreaks[sheetIndex];
            int splitRows = spreadControl.PageState.ColumnWidths[sheetIndex];
            int splitColumns = spreadControl.PageState.RowHeights[sheetIndex];
            // A title range that overlaps the frozen rows is trimmed so that the same rows are not
            // counted twice. With splitRows = 3, titleRowStart = 1 and titleRowEnd = 5, the title
            // rows become 3..5. If titleRowEnd = 2, every title row is frozen and the range is
            // turned off with -1.
            if (splitRows > 0)
            {
                if (titleRowEnd >= splitRows)
                {
                    titleRowStart = Math.Max(titleRowStart, splitRows);
                }
                else
                {
                    titleRowStart = titleRowEnd = -1;
                }
            }
            if (splitColumns > 0)
            {
                if (titleColumnEnd >= splitColumns)
                {
                    titleColumnStart = Math.Max(titleColumnStart, splitColumns);
                }
                else
                {
                    titleColumnStart = titleColumnEnd = -1;
                }
            }
            // The current page's inclusive row and column range comes from the print session entry
            // at currentPageIndex.
            int maxcols = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].EndColumn;
            int minrows = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartRow;
            int maxrows = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].EndRow;
            int mincols = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartColumn;
            // No single row may count for more than the height of the page body.
            float maxRowHeight = spreadControl.GetBodyBounds(sheet, sheet.PrintInfo.currentPageIndex, false).Height;

            // Title rows are measured only when the page begins past the first title row, which
            // means they are repeated above this page's rows.
            if (titleRowStart != -1 && minrows > titleRowStart)
            {
                int maxRowIndex = Math.Min (titleRowEnd, sheet.RowCount - 1);
                for (int i = titleRowStart; i <= maxRowIndex; i++)
                {
                    // This bound repeats the split-row count, so frozen rows that are still inside
                    // the title range are skipped here.
                    if (i >= spreadControl.PageState.ColumnWidths[sheetIndex])
                    {
                        if (sheet.PrintInfo.BestFitRows)
                        {
                            float heightprt;
                            // HybridDictionary returns null for a key it lacks. A missing row then
                            // falls back to measuring its preferred height; a hidden row gets 0.
                            object item1 = overridePrintRowValues[i];
                            if (item1 != null)
                            {
                                heightprt = (float)item1;
                            }
                            else
                            {
                                heightprt = sheet.GetRowVisible(i) ? sheet.GetPreferredPrintRowHeight(printGraphics, i) * num : 0;
                            }

                            // The preview row's measured height is added to visible rows that are
                            // not grouped. A height of 0 (a hidden row) stays 0.
                            if (sheet.PreviewRowInfo.Visible && heightprt != 0 && !IsRowGrouped(sheet, i))
                            {
                                heightprt = heightprt + sheet.MeasurePreviewRowHeight(printGraphics, i) * num;
                            }
                            if (heightprt > maxRowHeight)
                            {
                                heightprt = maxRowHeight;
                            }
                            lineLen += RoundToInt(heightprt);
                        }
                        else
                        {
                            float heightprt = sheet.GetRowVisible(i) ? sheet.GetRowHeightWithPreview(i) * num : 0;
                            if (heightprt > maxRowHeight)
                            {
                                heightprt = maxRowHeight;
                            }
                            lineLen += RoundToInt(heightprt);
                        }
                    }
                }
                // rows already measured here are skipped by the page loop below
                minrows = Math.Max(minrows, maxRowIndex + 1);
            }

            // Title columns follow the same rule as title rows. Each width is capped at the
            // printable width instead of the body height.
            if (titleColumnStart != -1 && mincols > titleColumnStart)
            {
                int maxColumnIndex = Math.Min(titleColumnEnd, sheet.ColumnCount - 1);
                for (int i = titleColumnStart; i <= maxColumnIndex; i++)
                {
                    // This bound repeats the split-column count, so frozen title columns are
                    // skipped here.
                    if (i >= spreadControl.PageState.RowHeights[sheetIndex])
                    {
                        if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols)
                        {
                            // Best-fit widths are scaled by num. The fixed-width branch below uses
                            // zoom, which is doubled while formulas are shown.
                            float widthprt = sheet.GetColumnVisible(i) ? sheet.GetPreferredPrintColumnWidth(printGraphics, i) * num : 0;

                            if (widthprt > sheet.PrintInfo.PrintableBounds.Width)
                            {
                                widthprt = sheet.PrintInfo.PrintableBounds.Width;
                            }
                            width += RoundToInt(widthprt);
                        }
                        else
                        {
                            float widthprt = sheet.GetColumnVisible(i) ? sheet.GetColumnWidth(i) * zoom : 0;
                            if (widthprt > sheet.PrintInfo.PrintableBounds.Width)
                            {
                                widthprt = sheet.PrintInfo.PrintableBounds.Width;
                            }
                            width += RoundToInt(widthprt);
                        }
                    }
                }
                mincols = Math.Max(mincols, maxColumnIndex + 1);
            }

            // The page's own columns, from mincols to maxcols inclusive. mincols may have moved
            // past the title columns above.
            for (int i = mincols; i <= maxcols; i++)
            {
                if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols)
                {
                    float widthprt;
                    RalraNo spreadBase = spreadControl;
                    // While printing, widths come from the cache. Convert.ToSingle turns a missing
                    // (null) entry into 0, so an uncached column adds no width.
                    if (spreadBase != null && spreadBase.IsPrinting)
                    {
                        widthprt = Convert.ToSingle(overridePrintColValues[i]);
                    }
                    else
                    {
                        // Outside printing, the width is measured now; a hidden column counts as
                        // 0.
                        widthprt = sheet.GetColumnVisible(i) ? sheet.GetPreferredPrintColumnWidth(printGraphics, i) * num : 0;
                    }

                    if (widthprt > sheet.PrintInfo.PrintableBounds.Width)
                    {
                        widthprt = sheet.PrintInfo.PrintableBounds.Width;
                    }
                    width += RoundToInt(widthprt);
                }
                else
                {
                    float widthprt = sheet.GetColumnVisible(i) ? sheet.GetColumnWidth(i) * zoom : 0;
                    if (widthprt > sheet.PrintInfo.PrintableBounds.Width)
                    {
                        widthprt = sheet.PrintInfo.PrintableBounds.Width;
                    }
                    width += RoundToInt(widthprt);
                }
            }

            
            // The page's own rows, from minrows to maxrows inclusive. They use the same best-fit,
            // preview and body-height rules as the title rows.
            for (int j = minrows; j <= maxrows; j++)
            {
                int rowOnPage = j;
                if (sheet.PrintInfo.BestFitRows)
                {
                    float heightprt;
                    object item1 = overridePrintRowValues[rowOnPage];
                    if (item1 != null)
                    {
                        heightprt = (float)item1;
                    }
                    else
                    {
                        heightprt = sheet.GetRowVisible(rowOnPage) ? sheet.GetPreferredPrintRowHeight(printGraphics, rowOnPage) * num : 0;
                    }

                    if (sheet.PreviewRowInfo.Visible && heightprt != 0 && !IsRowGrouped(sheet, rowOnPage))
                    {
                        heightprt = heightprt + sheet.MeasurePreviewRowHeight(printGraphics, rowOnPage) * num;
                    }
                    if (heightprt > maxRowHeight)
                    {
                        heightprt = maxRowHeight;
                    }
                    lineLen += RoundToInt(heightprt);
                }
                else
                {
                    float heightprt = sheet.GetRowVisible(rowOnPage) ? sheet.GetRowHeightWithPreview(rowOnPage) * num : 0;
                    if (heightprt > maxRowHeight)
                    {
                        heightprt = maxRowHeight;
                    }
                    lineLen += RoundToInt(heightprt);
                }
                
            }
            // Frozen columns are always counted from column 0, limited to the sheet's column
            // count. Each width is capped at PrintInfo.CurrentRow.
            int num4 = Math.Min(spreadControl.PageState.RowHeights[sheetIndex], sheet.ColumnCount);

            for (int j = 0; j < num4; j++)
            {
                if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols)
                {
                    float num6 = sheet.GetColumnVisible(j) ? sheet.GetPreferredPrintColumnWidth(printGraphics, j) * num : 0;

                    if (num6 > sheet.PrintInfo.CurrentRow)
                    {
                        num6 = sheet.PrintInfo.CurrentRow;
                    }
                    width += RoundToInt(num6);
                }
                else
                {
                    float num6 = sheet.GetColumnVisible(j) ? sheet.GetColumnWidth(j) * zoom : 0;
                    if (num6 > sheet.PrintInfo.CurrentRow)
                    {
                        num6 = sheet.PrintInfo.CurrentRow;
                    }
                    width += RoundToInt(num6);
                }
            }
            // Frozen rows are counted from row 0 in the same way. Each height is capped at
            // PrintInfo.CurrentColumn.
            int num5 = Math.Min(spreadControl.PageState.ColumnWidths[sheetIndex], sheet.RowCount);

            for (int j = 0; j < num5; j++)
            {
                if (sheet.PrintInfo.BestFitRows)
                {
                    float heightprt;
                    object item23 = overridePrintRowValues[j];
                    if (item23 != null)
                    {
                        heightprt = (float)item23;
                    }
                    else
                    {
                        heightprt = sheet.GetRowVisible(j) ? sheet.GetPreferredPrintRowHeight(printGraphics, j) * num : 0;
                    }

                    if (sheet.PreviewRowInfo.Visible && heightprt != 0 && !IsRowGrouped(sheet, j))
                    {
                        heightprt = heightprt + sheet.MeasurePreviewRowHeight(printGraphics, j) * num;
                    }
                    if (heightprt > sheet.PrintInfo.CurrentColumn)
                    {
                        heightprt = sheet.PrintInfo.CurrentColumn;
                    }
                    lineLen += RoundToInt(heightprt);
                }
                else
                {
                    float heightprt = sheet.GetRowVisible(j) ? sheet.GetRowHeightWithPreview(j) * num : 0;
                    if (heightprt > sheet.PrintInfo.CurrentColumn)
                    {
                        heightprt = sheet.PrintInfo.CurrentColumn;
                    }
                    lineLen += RoundToInt(heightprt);
                }

            }
            System.Drawing.RectangleF r = RectangleF.Empty;
            // The Y of the footer bounds from GetFooterBounds is the top edge of the data. The
            // rectangle then reaches up by the column title height.
            float datatop = spreadControl.GetFooterBounds(sheet, sheet.PrintInfo.currentPageIndex, true).Y;
            // For right-to-left pages the rectangle grows leftward from SpanBounds.X, moved right
            // by the row header span when row headers show. With SpanBounds.X = 500, offset = 40,
            // width = 300 and HeaderOffset = 10, the PDF X is 500 + 40 - 300 - 10 + 1 = 231.
            if (!IsLeftToRight())
            {
                int offset = 0;
                if (sheet.PrintInfo.GetRowHeaderVisible(sheet.RowHeaderVisibleInternal))
                {
                    offset = (int)sheet.PrintInfo.SpanBounds.Width;
                }
                if (pdfg != null)
                {

                    r = new System.Drawing.RectangleF((int)sheet.PrintInfo.SpanBounds.X + offset - RoundToInt(width) - (int)sheet.PrintInfo.HeaderOffset + 1,
                        datatop - sheet.PrintInfo.ColumnTitleBounds.Height,
                        (float)RoundToInt(width), RoundToInt(lineLen) + sheet.PrintInfo.ColumnTitleBounds.Height);
                }
                else
                {
                    // The GDI case moves X one more pixel and takes half a pixel off Y, width and
                    // height. This places a 1-pixel pen on pixel centres.
                    r = new System.Drawing.RectangleF((float)((int)sheet.PrintInfo.SpanBounds.X + offset - RoundToInt(width) - (int)sheet.PrintInfo.HeaderOffset + 2),
                        datatop - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 0.5f,
                        RoundToInt(width) - 0.5f, RoundToInt(lineLen) + (int)sheet.PrintInfo.ColumnTitleBounds.Height - 0.5f);
                }

            }
            else
            {
                if (pdfg != null)
                {
                    // For a PDF, the left-to-right rectangle starts 1 unit left of and above the
                    // data. With datatop = 100, title height 20 and lineLen 300, Y = 79 and height
                    // = 320.
                    r = new System.Drawing.RectangleF((float)(sheet.PrintInfo.SpanBounds.X + sheet.PrintInfo.HeaderOffset - 1f),
                             (float)(datatop - 1f - sheet.PrintInfo.ColumnTitleBounds.Height),
                             (float)width, lineLen + sheet.PrintInfo.ColumnTitleBounds.Height);
                }
                else
                {
                    // The GDI version truncates the offsets to int and uses half-pixel
                    // adjustments. The same inputs give Y = 79.5 and height = 319.5.
                    r = new System.Drawing.RectangleF(sheet.PrintInfo.SpanBounds.X + (int)sheet.PrintInfo.HeaderOffset - 0.5f,
                        (int)datatop - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 0.5f,
                        RoundToInt(width) - 0.5f, RoundToInt(lineLen) + (int)sheet.PrintInfo.ColumnTitleBounds.Height - 0.5f);
                }
            }
            return r;
        }

        /// <summary>
        /// The print region is always computed so that lineLen can be used. The frame is painted
        /// only when ShowBorder and drawBorder are both true.
        /// </summary>
        private void DrawBorder(SpreadCellPainter pgInfo, bool drawBorder = true)
        {
            Graphics g = pgInfo.Graphics;
            PdfGraphics pdfg = pgInfo.PdfGraphics;
            SheetView sheet = pgInfo.SourceSheetView;
            bool useRowHeaders = spreadControl.IsExcelLayout;
            GrapeCity.Spreadsheet.Worksheet haw = sheet.Worksheet;
            int lineLen;
            var headerRectangle = GetPrintRegion(pgInfo, sheet.PrintInfo.ShowBorder, out lineLen);

            if (sheet.PrintInfo.ShowBorder)
            {
                if (drawBorder)
                {
                    // A 1-pixel black line on all four sides. It is painted through the PDF
                    // graphics when present, otherwise through GDI.
                    LineBorder b = new LineBorder(Color.Black, 1, true, true, true, true);
                    if (!IsLeftToRight())
                    {
                        if (pdfg != null)
                        {
                            b.Paint((IBorderGraphics)pdfg, headerRectangle.X, headerRectangle.Y, headerRectangle.Width, headerRectangle.Height, !IsLeftToRight());

                        }
                        else
                        {
                            b.Paint(g, headerRectangle.X, headerRectangle.Y, headerRectangle.Width, headerRectangle.Height, !IsLeftToRight());
                        }
                    }
                    else
                    {
                        if (pdfg != null)
                        {
                            b.Paint((IBorderGraphics)pdfg, headerRectangle.X, headerRectangle.Y, headerRectangle.Width, headerRectangle.Height, !IsLeftToRight());
                        }
                        else
                        {
                            b.Paint(g, headerRectangle.X, headerRectangle.Y, headerRectangle.Width, headerRectangle.Height, !IsLeftToRight());
                        }
                    }
                }
                // In print preview without enhanced borders, a pair of bounds is moved to the row
                // just below the counted content. The pair is chosen by layout, first-page and
                // odd/even header settings.
                if (!spreadControl.UsesEnhancedBorders() && spreadControl.IsPrintPreviewShowing)
                {

                    if (useRowHeaders)
                    {
                        // Example: ShapeBounds.Y = 50, title height 20, lineLen 300,
                        // ColumnHeaderBounds.Height 25 and no breaks give 50 - 20 - 1 + 300 - 25 -
                        // 1 = 303. The break counts then push it down further.
                        sheet.PrintInfo.ColumnHeaderBounds.Y = (int)sheet.PrintInfo.ShapeBounds.Y - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnHeaderBounds.Height - 1f + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                        sheet.PrintInfo.RowFooterBounds.Y = sheet.PrintInfo.ColumnHeaderBounds.Y;
                    }
                    else
                    {

                        // The first page uses its own pair of bounds only when the worksheet asks
                        // for a different first-page header and footer.
                        if (haw.PageSetup.DifferentFirstPageHeaderFooter &&
                             sheet.PrintInfo.currentPageIndex == 0)
                        {
                            sheet.PrintInfo.ColumnFooterBounds.Y = (int)sheet.PrintInfo.CornerBounds.Y - (int)sheet.PrintInfo.RowTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnFooterBounds.Height - 1f + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                            sheet.PrintInfo.TitleBounds.Y = sheet.PrintInfo.ColumnFooterBounds.Y;

                        }
                        else if (haw.PageSetup.OddAndEvenPagesHeaderFooter &&
                                 sheet.PrintInfo.currentPageIndex % 2 == 1)
                        {
                            sheet.PrintInfo.RowHeaderBounds.Y = (int)sheet.PrintInfo.ContentAreaBounds.Y - (int)sheet.PrintInfo.NotesBounds.Height - 1 + lineLen - sheet.PrintInfo.RowHeaderBounds.Height - 1f + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                            sheet.PrintInfo.SubtitleBounds.Y = sheet.PrintInfo.RowHeaderBounds.Y;
                        }
                        else
                        {
                            sheet.PrintInfo.ColumnHeaderBounds.Y = (int)sheet.PrintInfo.ShapeBounds.Y - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnHeaderBounds.Height - 1f + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                            sheet.PrintInfo.RowFooterBounds.Y = sheet.PrintInfo.ColumnHeaderBounds.Y;
                        }
                    }
                }
            }

            else if (!spreadControl.UsesEnhancedBorders() && spreadControl.IsPrintPreviewShowing)
            {
                if (useRowHeaders)
                {
                    sheet.PrintInfo.ColumnHeaderBounds.Y = (int)sheet.PrintInfo.ShapeBounds.Y - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnHeaderBounds.Height + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                    sheet.PrintInfo.RowFooterBounds.Y = sheet.PrintInfo.ColumnHeaderBounds.Y;

                }
                else
                {
                    if (haw.PageSetup.DifferentFirstPageHeaderFooter &&
                         sheet.PrintInfo.currentPageIndex == 0)
                    {
                        sheet.PrintInfo.ColumnFooterBounds.Y = (int)sheet.PrintInfo.CornerBounds.Y - (int)sheet.PrintInfo.RowTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnFooterBounds.Height + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                        sheet.PrintInfo.TitleBounds.Y = sheet.PrintInfo.ColumnFooterBounds.Y;

                    }
                    else if (haw.PageSetup.OddAndEvenPagesHeaderFooter &&
                             sheet.PrintInfo.currentPageIndex % 2 == 1)
                    {
                        sheet.PrintInfo.RowHeaderBounds.Y = (int)sheet.PrintInfo.ContentAreaBounds.Y - (int)sheet.PrintInfo.NotesBounds.Height - 1 + lineLen - sheet.PrintInfo.RowHeaderBounds.Height + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                        sheet.PrintInfo.SubtitleBounds.Y = sheet.PrintInfo.RowHeaderBounds.Y;
                    }
                    else
                    {
                        sheet.PrintInfo.ColumnHeaderBounds.Y = (int)sheet.PrintInfo.ShapeBounds.Y - (int)sheet.PrintInfo.ColumnTitleBounds.Height - 1 + lineLen - sheet.PrintInfo.ColumnHeaderBounds.Height + sheet.PrintInfo.RowBreakCount + sheet.PrintInfo.ColumnBreakCount;
                        sheet.PrintInfo.RowFooterBounds.Y = sheet.PrintInfo.ColumnHeaderBounds.Y;

                    }
                }
            }
        }

        /// <summary>
        /// PrintSheetPage draws the page from the prepared rectangle grid, with null as its third
        /// argument.
        /// </summary>
        private void DrawPromotional(SpreadCellPainter pgInfo, SheetView sheet, Rectangle[,] grids)
        {
            PrintSheetPage(pgInfo, sheet, null, grids);
        }

        /// <summary>
        /// The array is sized to the viewport layout plus two in each direction. The loops fill
        /// only the four cells [0..1, 0..1], and the other cells keep the default Rectangle.
        /// </summary>
        private Rectangle[,] GetPromotionalPrintRectangle(SheetView sheet)
        {
            int x, y, width, height;

            Rectangle[,] rects = new Rectangle[GetViewportLayout(true).RowCount + 2, GetViewportLayout(true).ColumnCount + 2];
            // ix and iy run over -1 and 0 and are stored at index +1. -1 picks the header-sized
            // strip (RowsOnPage, CurrentRow, CurrentColumn); 0 picks the printable area.
            for (int ix = -1; ix < 1; ix++)
            {
                for (int iy = -1; iy < 1; iy++)
                {
                    if (!IsLeftToRight())
                    {
                        // Right-to-left subtracts HeaderOffset and left-to-right adds it. With
                        // PrintableBounds.X = 40 and HeaderOffset = 10, X is 30 and 50
                        // respectively.
                        x = ix == -1 ? RoundToInt(sheet.PrintInfo.RowsOnPage - sheet.PrintInfo.HeaderOffset) : RoundToInt(sheet.PrintInfo.PrintableBounds.X - sheet.PrintInfo.HeaderOffset);
                    }
                    else
                    {
                        x = ix == -1 ? RoundToInt(sheet.PrintInfo.RowsOnPage + sheet.PrintInfo.HeaderOffset) : RoundToInt(sheet.PrintInfo.PrintableBounds.X + sheet.PrintInfo.HeaderOffset);
                    }
                    width = ix == -1 ? sheet.PrintInfo.CurrentRow : RoundToInt(sheet.PrintInfo.PrintableBounds.Width);

                    bool _useRowHeaders = spreadControl.IsExcelLayout;
                    GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                    // The vertical position is chosen with the same order of cases as in
                    // DrawBorder: layout first, then a distinct first page, then odd-indexed pages
                    // under odd/even headers. Each case draws on a different set of PrintInfo
                    // fields.
                    if (_useRowHeaders)
                    {
                        y = iy == -1 ? RoundToInt(sheet.PrintInfo.ColumnsOnPage + sheet.PrintInfo.FooterOffset) : RoundToInt(sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.FooterOffset);
                        height = iy == -1 ? sheet.PrintInfo.CurrentColumn : RoundToInt(sheet.PrintInfo.PrintableBounds.Height);
                    }
                    else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter &&
                             sheet.PrintInfo.currentPageIndex == 0)
                    {
                        y = iy == -1 ? RoundToInt(sheet.PrintInfo.TotalColumns + sheet.PrintInfo.ContentWidth) : RoundToInt(sheet.PrintInfo.PageBodyBounds.Y + sheet.PrintInfo.ContentWidth);
                        height = iy == -1 ? sheet.PrintInfo.CurrentColumn : RoundToInt(sheet.PrintInfo.PageBodyBounds.Height);
                    }
                    else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter &&
                             sheet.PrintInfo.currentPageIndex % 2 == 1)
                    {
                        y = iy == -1 ? RoundToInt(sheet.PrintInfo.TotalRows + sheet.PrintInfo.ContentHeight) : RoundToInt(sheet.PrintInfo.PageMarginBounds.Y + sheet.PrintInfo.ContentHeight);
                        height = iy == -1 ? sheet.PrintInfo.CurrentColumn : RoundToInt(sheet.PrintInfo.PageMarginBounds.Height);
                    }
                    else
                    {
                        y = iy == -1 ? RoundToInt(sheet.PrintInfo.ColumnsOnPage + sheet.PrintInfo.FooterOffset) : RoundToInt(sheet.PrintInfo.PrintableBounds.Y + sheet.PrintInfo.FooterOffset);
                        height = iy == -1 ? sheet.PrintInfo.CurrentColumn : RoundToInt(sheet.PrintInfo.PrintableBounds.Height);
                    }
                    rects[iy + 1, ix + 1] = new Rectangle(x, y, width, height);
                }
            }
            return rects;
        }
    }
}
