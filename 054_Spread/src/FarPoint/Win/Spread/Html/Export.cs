/*
 * Exports a whole sheet, or a rectangular block of it, as an HTML page that holds a single table.
 * The public SaveHtml and SaveHtmlRange overloads check their arguments, turn -1 ranges into
 * concrete bounds, and hand a stream to CreateTable. CreateTable first measures the layout as
 * pixel bands for data rows, data columns, column header rows, row header columns and footer rows,
 * all scaled by the sheet's zoom factor. It also collects region lists for explicit spans, merges
 * driven by merge policy, and text that overflows into neighbouring cells. It then walks the bands
 * in output order and builds styled web-control cells, skipping any cell that a region covers
 * other than at the region's anchor. When rendered, the nested SheetTable writes a COLGROUP of
 * column widths ahead of the rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GC = GrapeCity.Spreadsheet;
using DrawingSize = System.Drawing.Size;

namespace FarPoint.Win.Spread.Html
{
    /// <summary>
    /// Provides methods for exporting a SheetView as an HTML (HyperText Markup Language) page.
    /// </summary>
    public class Export
    {
        // Methods
        /// <summary>
        /// Saves the specified sheet as an HTML (HyperText Markup Language) page.
        /// </summary>
        /// <param name="sheetView">
        /// A <see cref="SheetView"/> object that is the source of the HTML output.
        /// </param>
        /// <param name="filename">
        /// A <b>String</b> that contains the name of the file to save the HTML output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="sheetView"/> is <b>null</b>.</para> 
        /// <para>-or-</para> 
        /// <para><paramref name="filename"/> is <b>null</b>.</para> 
        /// </exception>
        public static void SaveHtml(SheetView sheetView, string filename)
        {
            // Both null checks run before the file is opened, so a null argument throws without
            // creating or truncating the target file.
            if (sheetView == null)
                throw new ArgumentNullException("sheetView");
            
            if (filename == null)
                throw new ArgumentNullException("filename");
            
            try
            {
                // FileMode.Create makes a new file or truncates an existing one to zero length.
                // Passing -1 for all four range arguments exports the whole sheet. Header and
                // footer visibility are taken from the sheet's own settings instead of being
                // chosen by the caller.
                FileStream stream = new FileStream(filename, FileMode.Create);
                SaveHtmlRange(sheetView, -1, -1, -1, -1, sheetView.RowHeaderVisible, sheetView.ColumnHeaderVisible, sheetView.ColumnFooterVisible, stream);
                // SaveHtmlRange closes the StreamWriter it wraps around this stream, and closing a
                // StreamWriter also closes its underlying stream. These two calls therefore act on
                // a stream that is already closed.
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                // Whatever the open or the export raised, such as an invalid range or an I/O
                // error, reaches the caller with its original exception type.
                throw ex;
            }
        }
        
        /// <summary>
        /// Saves the specified sheet as an HTML (HyperText Markup Language) page.
        /// </summary>
        /// <param name="sheetView">
        /// A <see cref="SheetView"/> that specifies the sheet to output to HTML.
        /// </param>
        /// <param name="stream">
        /// A <b>Stream</b> that specifies the stream to save the HTML output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="sheetView"/> is <b>null</b>.</para> 
        /// <para>-or-</para> 
        /// <para><paramref name="stream"/> is <b>null</b>.</para> 
        /// </exception>
        public static void SaveHtml(SheetView sheetView, Stream stream)
        {
            if (sheetView == null)
                throw new ArgumentNullException("sheetView");
            
            if (stream == null)
                throw new ArgumentNullException("stream");
            
            // The caller's stream is closed by the time this returns, because SaveHtmlRange closes
            // the StreamWriter built on it. A caller cannot write anything more to the same stream
            // afterwards.
            SaveHtmlRange(sheetView, -1, -1, -1, -1, sheetView.RowHeaderVisible, sheetView.ColumnHeaderVisible, sheetView.ColumnFooterVisible, stream);
        }
        
        /// <summary>
        /// Saves the specified range as an HTML (HyperText Markup Language) page.
        /// </summary>
        /// <param name="sheetView">
        /// A <see cref="SheetView"/> object that is the source of the HTML output.
        /// </param>
        /// <param name="row">
        /// An <b>Integer</b>. Specifies the zero-based index of the first row in the range to be exported as HTML. 
        /// Specify -1 to export from the first row. 
        /// </param>
        /// <param name="column">
        /// An <b>Integer</b>. Specifies the zero-based index of the first column in the range to be exported as HTML. 
        /// Specify -1 to export from the first column. 
        /// </param>
        /// <param name="rowCount">
        /// An <b>Integer</b>. Specifies the number of rows in the range to be exported as HTML. 
        /// Specify -1 to export all rows. 
        /// </param>
        /// <param name="columnCount">
        /// An <b>Integer</b>. Specifies the number of columns in the range to be exported as HTML. 
        /// Specify -1 to export all columns.
        /// </param>
        /// <param name="rowHeaders">
        /// A <b>Boolean</b>. Specify <b>true</b> to save the row headers in the HTML output; 
        /// otherwise, <b>false</b>.
        /// </param>
        /// <param name="columnHeaders">
        /// A <b>Boolean</b>. Specify <b>true</b> to save the column headers in the HTML output; 
        /// otherwise, <b>false</b>.
        /// </param>
        /// <param name="filename">
        /// A <b>String</b>. Specifies the name of the file that specifies the HTML output.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="sheetView"/> is <b>null</b>.</para> 
        /// <para>-or-</para> 
        /// <para><paramref name="filename"/> is <b>null</b>.</para> 
        /// </exception>
        public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, string filename)
        {
            // Delegates with columnFooter set to false, so this overload writes no footer rows
            // even when the sheet shows its column footer.
            SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, filename);
        }

        /// <summary>
        /// Same as the overload above, except that the caller decides whether footer rows are
        /// written.
        /// </summary>
        public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, string filename)
        {
            if (sheetView == null)
                throw new ArgumentNullException("sheetView");
            
            if (filename == null)
                throw new ArgumentNullException("filename");
            
            try
            {
                // The file is created or truncated before the range is validated, because the
                // range checks run inside the stream overload. An out-of-range row or column
                // therefore still leaves an empty file behind.
                FileStream stream = new FileStream(filename, FileMode.Create);
                SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, stream);
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Saves the specified range as an HTML (HyperText Markup Language) page.
        /// </summary>
        /// <param name="sheetView">
        /// A <see cref="SheetView"/> object that is the source of the HTML output.
        /// </param>
        /// <param name="row">
        /// An <b>Integer</b>. Specifies the zero-based index of the first row in the range to be exported as HTML. 
        /// Specify -1 to export from the first row. 
        /// </param>
        /// <param name="column">
        /// An <b>Integer</b>. Specifies the zero-based index of the first column in the range to be exported as HTML. 
        /// Specify -1 to export from the first column. 
        /// </param>
        /// <param name="rowCount">
        /// An <b>Integer</b>. Specifies the number of rows in the range to be exported as HTML. 
        /// Specify -1 to export all rows. 
        /// </param>
        /// <param name="columnCount">
        /// An <b>Integer</b>. Specifies the number of columns in the range to be exported as HTML. 
        /// Specify -1 to export all columns.
        /// </param>
        /// <param name="rowHeaders">
        /// A <b>Boolean</b>. Specify <b>true</b> to save the row headers in the HTML output; 
        /// otherwise, <b>false</b>.
        /// </param>
        /// <param name="columnHeaders">
        /// A <b>Boolean</b>. Specify <b>true</b> to save the column headers in the HTML output; 
        /// otherwise, <b>false</b>.
        /// </param>
        /// <param name="stream">
        /// A <b>Stream</b> object that contains information about the output stream for the HTML page.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="sheetView"/> is <b>null</b>.</para> 
        /// <para>-or-</para> 
        /// <para><paramref name="stream"/> is <b>null</b>.</para> 
        /// </exception>
        public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders,  Stream stream)
        {
            // Delegates with columnFooter set to false, so no footer rows are written.
            SaveHtmlRange(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, stream);
        }
        
        public static void SaveHtmlRange(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, Stream stream)
        {
            if (sheetView == null)
                throw new ArgumentNullException("sheetView");
            
            if (stream == null)
                throw new ArgumentNullException("stream");
            
            // The sheet's dimensions are read once here. Every bound check below compares against
            // these two values.
            int num1 = sheetView.RowCount;
            int num2 = sheetView.ColumnCount;
            // Error messages are looked up in the ExceptionStrings resource of this assembly. Each
            // one is formatted with the rejected value and the limit it broke.
            ResourceManager manager1 = new ResourceManager(resourceName, typeof(Export).Assembly);

            // row must be -1, meaning the whole sheet, or a valid index. With RowCount 10, the
            // values -1 through 9 pass and 10 throws. A sheet with no rows rejects every value
            // except -1.
            if ((row < -1) || (row >= num1))
            {
                throw new ArgumentException(string.Format((string)manager1.GetObject("RalraNo.InvalidRowIndex3"), row.ToString(), num1.ToString()));
            }
            // Same rule for the column. With ColumnCount 5, -1 through 4 pass and 5 throws.
            if ((column < -1) || (column >= num2))
            {
                throw new ArgumentException(string.Format((string)manager1.GetObject("RalraNo.InvalidColumnIndex5"), column.ToString(), num2.ToString()));
            }
            // The count is checked against the rows that remain after the start row. Example: with
            // RowCount 10, row 8 and rowCount 3 give 11 > 10 and throw, while rowCount 2 passes.
            // When row is -1 the sum is not checked, because the count is replaced below.
            if ((rowCount < -1) || ((row != -1) && ((row + rowCount) > num1)))
            {
                throw new ArgumentException(string.Format((string)manager1.GetObject("RalraNo.InvalidRowIndex3"), rowCount.ToString(), (num1 - row).ToString()));
            }
            // Same rule for columns. Example: with ColumnCount 5, column 3 and columnCount 3 give
            // 6 > 5 and throw.
            if ((columnCount < -1) || ((column != -1) && ((column + columnCount) > num2)))
            {
                throw new ArgumentException(string.Format((string)manager1.GetObject("RalraNo.InvalidColumnCount2"), columnCount.ToString(), (num2 - column).ToString()));
            }

            // A start of -1 overrides the count as well. Row -1 with rowCount 5 still exports
            // every row, because rowCount is reset here to the full RowCount.
            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }
            // As with rows, column -1 exports every column whatever columnCount was given.
            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.ColumnCount;
            }
            // A valid start with a count of -1 exports to the end of the sheet. Example: row 3 on
            // a 10-row sheet gives rowCount 7.
            if (rowCount == -1)
            {
                rowCount = num1 - row;
            }
            if (columnCount == -1)
            {
                columnCount = num2 - column;
            }
            
            try
            {

                // The markup is written as UTF-8. CreateTable builds the whole table before any
                // tag is written, so a failure while measuring or building cells writes no markup
                // at all.
                StreamWriter streamWriter = new StreamWriter(stream, System.Text.Encoding.UTF8);
                HtmlTextWriter htmlTextWriter = new HtmlTextWriter(streamWriter);
                System.Web.UI.WebControls.Table table = CreateTable(sheetView, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter);
                // The output is an html element that wraps only the table; no head or body element
                // is written. SheetTable.RenderBeginTag inserts the COLGROUP right after the
                // opening table tag.
                htmlTextWriter.BeginRender();
                htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Html);
                table.RenderControl(htmlTextWriter);
                htmlTextWriter.RenderEndTag();
                htmlTextWriter.EndRender();
                // Closing the writers flushes the buffered markup into the stream and also closes
                // the underlying stream, which the public overloads rely on.
                htmlTextWriter.Close();
                streamWriter.Close();
                htmlTextWriter.Dispose();
                streamWriter.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Methods
        private static ColumnBandCollection CalcRowHeaderWidthHelper(SheetView sheetView, int startRow, int rowCount)
        {
            // Builds one band per row header column. Each band holds the column index, its start
            // offset from the left edge of the header area, and its zoomed width. Widths come from
            // the root workbook's rectangle for header row 0, so the result does not depend on
            // startRow or rowCount. Example: header columns of 40 and 30 pixels at zoom 1.5 give
            // the bands (0, 0, 60) and (1, 60, 45).
            ColumnBandCollection helper1 = new ColumnBandCollection();
            int num1 = sheetView.RowHeaderColumnCount;
            int num2 = 0;
            int num3;
            float fzf = sheetView.ZoomFactor;
            SpreadView view1 = sheetView.RalraNo.GetRootWorkbook();
            for (num3 = 0; num3 < num1; num3++)
            {
                int num4 = (int)(view1.GetRowHeaderCellRectangle(0, 0, num3).Width * fzf);
                helper1.Add(new ColumnBand(num3, num2, num4));
                num2 += num4;
            }
            return helper1;
        }
        private static GridRegionCollection CalcRowHeaderSubSpanModel(SheetView sheetView, int startRow, int rowCount, RowBandCollection rowStart, ColumnBandCollection columnWidth)
        {
            // No row header spans are mapped when the models report any row view index as set, or
            // when either band list is empty. The result is then an empty collection, and each row
            // header cell is emitted on its own.
            bool flag1 = sheetView.Models.IsAnyRowViewIndexSet();
            ISheetSpanModel model1 = sheetView.Models.RowHeaderSpan;
            GridRegionCollection repository1 = new GridRegionCollection();
            float fzf = sheetView.ZoomFactor;
            if (!(flag1 || (rowStart.Count <= 0) || (columnWidth.Count <= 0)))
            {
                if (!model1.IsEmpty())
                {
                    CellRange range1;

                    // The first and last band indices bound the block that is searched for spans.
                    // Frozen and trailing bands can sit at either end, so the block can include
                    // rows between them that have no band of their own.
                    int num1 = rowStart[0].Index;
                    int num2 = columnWidth[0].Index;
                    int num3 = rowStart[rowStart.Count - 1].Index;
                    int num4 = columnWidth[columnWidth.Count - 1].Index;


                    SpreadView view1 = sheetView.RalraNo.GetRootWorkbook();
                    IEnumerator enumerator1 = model1.GetEnumerator(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1);
                    while (enumerator1.MoveNext())
                    {
                        int num5;
                        range1 = (CellRange)enumerator1.Current;
                        // Each span that touches the block becomes a region. Its left and top
                        // offsets are measured from the first band's start. A span that begins
                        // before the first band gets a smaller, possibly negative, offset from the
                        // subtracting loop, and a span that begins after it gets a larger one from
                        // the adding loop. For any one span, only one loop in each pair runs.
                        if (range1.Intersects(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1))
                        {
                            int num6 = columnWidth[0].Start;
                            int num7 = rowStart[0].Start;
                            int num8 = 0;
                            int num9 = 0;

                            for (num5 = range1.Column; num5 < num2; num5++)
                            {
                                Rectangle rectangle1 = view1.GetRowHeaderCellRectangle(0, 0, num5);
                                num6 -= (int)(rectangle1.Width * fzf);
                            }
                            for (num5 = num2; num5 < range1.Column; num5++)
                            {
                                Rectangle rectangle2 = view1.GetRowHeaderCellRectangle(0, 0, num5);
                                num6 += (int)(rectangle2.Width * fzf);
                            }

                            for (int iRow = range1.Row; iRow < num1; iRow++)
                            {
                                num7 -= (int)(sheetView.GetRowHeight(iRow) * fzf);
                            }
                            for (int iRow = num1; iRow < range1.Row; iRow++)
                            {
                                num7 += (int)(sheetView.GetRowHeight(iRow) * fzf);
                            }

                            // The width is summed only over header columns that exist, so a span
                            // declared wider than the row header is cut to its real width.
                            for (num5 = range1.Column; (num5 < (range1.Column + range1.ColumnCount)) && (num5 < sheetView.RowHeader.ColumnCount); num5++)
                            {
                                Rectangle rectangle3 = view1.GetRowHeaderCellRectangle(0, 0, num5);
                                num8 += (int)(rectangle3.Width * fzf);
                            }
                            num5 = range1.Row;
                            // The height is summed only over rows that exist in the sheet, using
                            // the same zoomed data row heights as the row bands.
                            while ((num5 < (range1.Row + range1.RowCount)) && (num5 < sheetView.RowCount))
                            {
                                num9 += (int)(sheetView.GetRowHeight(num5) * fzf);
                                num5++;
                            }
                            int num10 = 0;
                            int num11 = 0;
                            // The stored counts are the span's own counts, since both subtracted
                            // values are 0 here. The footer version subtracts zero-width columns
                            // and zero-height rows instead.
                            repository1.Add(new GridRegion(range1.Row, range1.Column, range1.RowCount - num11, range1.ColumnCount - num10, num6, num7, num8, num9));
                        }
                    }
                }
            }
            return repository1;
        }
        private static RowBandCollection CalcColumnFooterStartHelper(SheetView sheetView, int startColumn, int columnCount)
        {
            // Builds one band per footer row with its start offset from the top of the footer area
            // and its zoomed height. Rows whose zoomed height is 0 get no band, which also keeps
            // them out of the footer loop in CreateTable. The column header helper, by contrast,
            // keeps such rows.
            RowBandCollection helper1 = new RowBandCollection();
            int num1 = 0;
            int num2;
            int num3 = sheetView.ColumnFooterRowCount;
            int num4 = num1;
            int num5;
            float fzf = sheetView.ZoomFactor;
            SpreadView view1 = sheetView.RalraNo.GetRootWorkbook();

            for (num2 = 0; num2 < num3; num2++)
            {
                num5 = (int)(view1.GetColumnFooterCellRectangle(0, num2, 0).Height * fzf);
                if (num5 > 0)
                {
                    helper1.Add(new RowBand(num2, num4, num5));
                }
                num4 += num5;
            }
            return helper1;
        }
        private static GridRegionCollection CalcColumnFooterSubSpanModel(SheetView sheetView, int startColumn, int columnCount, RowBandCollection rowStart, ColumnBandCollection columnWidth)
        {
            bool flag1 = sheetView.Models.IsAnyColumnViewIndexSet();
            ISheetSpanModel model1 =  sheetView.Models.ColumnFooterSpan;
            GridRegionCollection repository1 = new GridRegionCollection();
            float fzf = sheetView.ZoomFactor;

            // Footer spans are skipped when any column view index is set, when either band list is
            // empty, or when the footer span model holds nothing.
            if (!((flag1 || (rowStart.Count <= 0)) || ((columnWidth.Count <= 0) || model1.IsEmpty())))
            {
                CellRange range1;
                int num1 = rowStart[0].Index;
                int num2 = columnWidth[0].Index;
                int num3 = rowStart[rowStart.Count - 1].Index;
                int num4 = columnWidth[columnWidth.Count - 1].Index;

                

                SpreadView view1 = sheetView.RalraNo.GetRootWorkbook();
                IEnumerator enumerator1 = model1.GetEnumerator(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1);
                while (enumerator1.MoveNext())
                {
                    int num5;
                    range1 = (CellRange)enumerator1.Current;
                    if (range1.Intersects(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1))
                    {
                        // Horizontal offsets are measured from the first data column band. A span
                        // that starts before it gets a negative left; one that starts after it
                        // gets a positive left.
                        int num6 = columnWidth[0].Start;
                        int num7 = rowStart[0].Start;
                        int num8 = 0;
                        int num9 = 0;
                        for (num5 = range1.Column; num5 < num2; num5++)
                        {
                            num6 -= (int)(sheetView.GetColumnWidth(num5) * fzf);
                        }
                        for (num5 = num2; num5 < range1.Column; num5++)
                        {
                            num6 += (int)(sheetView.GetColumnWidth(num5) * fzf);
                        }
                        // Vertical offsets and heights use the footer rows' rectangle heights from
                        // the root workbook, not the data row heights.
                        int num10 = range1.Row;
                        while (num10 < num1)
                        {
                            Rectangle rectangle1 = view1.GetColumnFooterCellRectangle(0, num10, 0);
                            num7 -= (int)(rectangle1.Height * fzf);
                            num10++;
                        }
                        for (num10 = num1; num10 < range1.Row; num10++)
                        {
                            Rectangle rectangle2 = view1.GetColumnFooterCellRectangle(0, num10, 0);
                            num7 += (int)(rectangle2.Height * fzf);
                        }
                        num5 = range1.Column;
                        while ((num5 < (range1.Column + range1.ColumnCount)) && (num5 < sheetView.ColumnCount))
                        {
                            num8 += (int)(sheetView.GetColumnWidth(num5) * fzf);
                            num5++;
                        }
                        num10 = range1.Row;
                        while ((num10 < (range1.Row + range1.RowCount)) && (num10 < sheetView.ColumnFooter.RowCount))
                        {
                            Rectangle rectangle3 = view1.GetColumnFooterCellRectangle(0, num10, 0);
                            num9 += (int)(rectangle3.Height * fzf);
                            num10++;
                        }
                        // Zero-width columns inside the span are counted and removed from the
                        // region's column count. Example: a span over 4 columns with one column at
                        // width 0 is stored with a count of 3. The row count is reduced the same
                        // way, checking the data row height at each footer row index.
                        int num11 = 0;
                        int num12 = 0;
                        for (num5 = range1.Column; num5 < (range1.Column + range1.ColumnCount); num5++)
                        {
                            if (sheetView.GetColumnWidth(num5) == 0)
                            {
                                num11++;
                            }
                        }
                        for (num10 = range1.Row; num10 < (range1.Row + range1.RowCount); num10++)
                        {
                            if (sheetView.GetRowHeight(num10) == 0)
                            {
                                num12++;
                            }
                        }
                        repository1.Add(new GridRegion(range1.Row, range1.Column, range1.RowCount - num12, range1.ColumnCount - num11, num6, num7, num8, num9));
                    }
                }
            }
            return repository1;
        }
        private static RowBandCollection CalcColumnHeaderStartHelper(SheetView sheetView, int startColumn, int columnCount)
        {
            // Builds one band per column header row, including rows whose height is 0; CreateTable
            // hides those with display:none. Example: header rows of 20 and 25 pixels at zoom 1
            // give the bands (0, 0, 20) and (1, 20, 25).
            RowBandCollection helper1 = new RowBandCollection();
            int num1 = 0;
            int num2;
            int num3 = sheetView.ColumnHeaderRowCount;
            int num4 = num1;
            int num5;
            float fzf = sheetView.ZoomFactor;
            SpreadView view1 = sheetView.RalraNo.GetRootWorkbook();

            for (num2 = 0; num2 < num3; num2++)
            {
                num5 = (int)(view1.GetColumnHeaderCellRectangle(0, num2, 0).Height * fzf);
                helper1.Add(new RowBand(num2, num4, num5));
                num4 += num5;
            }
            return helper1;
        }
        private static GridRegionCollection CalcColumnHeaderSubSpanModel(SheetView sheetView, int startColumn, int columnCount, RowBandCollection rowStart, ColumnBandCollection columnWidth)
        {
            bool flag1 = sheetView.Models.IsAnyColumnViewIndexSet();
            ISheetSpanModel model1 = sheetView.Models.ColumnHeaderSpan; 
            GridRegionCollection repository1 = new GridRegionCollection();
            float fzf = sheetView.ZoomFactor;
            // Column header spans are skipped when any column view index is set, when either band
            // list is empty, or when the header span model is empty.
            if (!((flag1 || (rowStart.Count <= 0)) || ((columnWidth.Count <= 0) || model1.IsEmpty())))
            {
                int num1 = rowStart[0].Index;
                int num2 = columnWidth[0].Index;
                int num3 = rowStart[rowStart.Count - 1].Index;
                int num4 = columnWidth[columnWidth.Count - 1].Index;


                IEnumerator enumerator1 = model1.GetEnumerator(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1);

                while (enumerator1.MoveNext())
                {
                    int num5;
                    CellRange range1 = (CellRange)enumerator1.Current;
                    if (range1.Intersects(num1, num2, (num3 - num1) + 1, (num4 - num2) + 1))
                    {
                        int num6 = columnWidth[0].Start;
                        int num7 = rowStart[0].Start;
                        int num8 = 0;

                        int num9 = 0;
                        for (num5 = range1.Column; num5 < num2; num5++)
                        {
                            num6 -= (int)(sheetView.GetColumnWidth(num5) * fzf);
                        }
                        for (num5 = num2; num5 < range1.Column; num5++)
                        {
                            num6 += (int)(sheetView.GetColumnWidth(num5) * fzf);
                        }
                        // Vertical offsets and heights come from each column header row's own
                        // Height, scaled by the zoom factor.
                        int num10 = range1.Row;
                        while (num10 < num1)
                        {
                            num7 -= (int)(sheetView.ColumnHeader.Rows[num10].Height * fzf);
                            num10++;
                        }
                        num10 = num1;
                        while (num10 < range1.Row)
                        {
                            num7 += (int)(sheetView.ColumnHeader.Rows[num10].Height * fzf);
                            num10++;
                        }
                        num5 = range1.Column;
                        while ((num5 < (range1.Column + range1.ColumnCount)) && (num5 < sheetView.ColumnCount))
                        {
                            num8 += (int)(sheetView.GetColumnWidth(num5) * fzf);
                            num5++;
                        }
                        num10 = range1.Row;
                        while ((num10 < (range1.Row + range1.RowCount)) && (num10 < sheetView.ColumnHeader.RowCount))
                        {
                            num9 += (int)(sheetView.ColumnHeader.Rows[num10].Height * fzf);
                            num10++;
                        }
                        // The counts are stored unchanged here. CreateHeaderHeaderTableHeaderCell
                        // later removes zero-width columns and zero-height rows when it sets the
                        // HTML spans.
                        repository1.Add(new GridRegion(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount, num6, num7, num8, num9));
                    }
                }
            }
            return repository1;
        }
        private static RowBandCollection CalcRowStartHelper(SheetView sheetView, int startRow, int rowCount)
        {
            // Produces the row bands in output order: frozen leading rows first, then the
            // requested rows, then frozen trailing rows. Each band carries a running pixel start
            // and a zoomed height. Example: with 20 rows, 2 frozen, 1 trailing, startRow 5 and
            // rowCount 3, the bands cover rows 0, 1, 5, 6, 7 and 19.
            RowBandCollection helper1 = new RowBandCollection();

            int iRow;
            int num1;

            int num4 = sheetView.RowCount;
            int num5 = 0;
            int num6 = 0;
            int num7 = sheetView.FrozenRowCount;
            int num8 = sheetView.FrozenTrailingRowCount;
            float fzf = sheetView.ZoomFactor;
            // If the range starts inside the frozen rows, frozen output begins at startRow instead
            // of row 0, so frozen rows above the start are left out.
            iRow = (startRow < num7) ? startRow : 0;
            while (iRow < num7)
            {
                num6 = (int)(sheetView.GetRowHeight(iRow) * fzf);
                helper1.Add(new RowBand(iRow, num5, num6));
                iRow++;
                num5 += num6;
            }
            // The requested range is trimmed so that frozen rows already added are not repeated.
            // Example: with 2 frozen rows, startRow 1 and rowCount 4, row 1 is emitted as frozen,
            // then rowCount drops to 3 and rows 2 to 4 follow.
            if (startRow < num7)
            {
                rowCount -= num7 - startRow;
                startRow = num7;
            }
            int iEndRow = startRow + rowCount;
            for (iRow = startRow; iRow < iEndRow; iRow++)
            {
                // Heights are truncated to whole pixels after scaling. Example: a 21-pixel row at
                // zoom 1.5 gives 31.5, which becomes 31. The error from truncation adds up along
                // the running start.
                num6 = (int)(sheetView.GetRowHeight(iRow) * fzf);
                helper1.Add(new RowBand(iRow, num5, num6));
                num5 += num6;
            }
            iEndRow = startRow + rowCount;
            // Trailing frozen rows are appended only when the range ends before them, so a range
            // that already reaches them does not repeat them. If the range ends partway into them,
            // only the rows inside the range appear.
            if (iEndRow < (num4 - num8))
            {
                for (num1 = num4 - num8; num1 < num4; num1++)
                {
                    num6 = (int)(sheetView.GetRowHeight(num1) * fzf);
                    helper1.Add(new RowBand(num1, num5, num6));
                    num5 += num6;
                }
            }
            return helper1;
        }
        private static ColumnBandCollection CalcColumnWidthHelper(SheetView sheetView, int startColumn, int columnCount)
        {
            int iColumn;
            int iEndColumn;
            // Builds the column bands in the same way CalcRowStartHelper builds row bands: frozen
            // leading columns, then the requested columns, then frozen trailing columns when the
            // range stops short of them. Each band carries a running pixel start and a zoomed,
            // truncated width.
            ColumnBandCollection helper1 = new ColumnBandCollection();
            int num1 = sheetView.ColumnCount;
            int num2 = 0;
            int num3 = 0;
            int num4 = sheetView.FrozenColumnCount;
            int num5 = sheetView.FrozenTrailingColumnCount;
            float fzf = sheetView.ZoomFactor;
            // If the range starts inside the frozen columns, frozen output begins at startColumn,
            // so frozen columns to its left are left out.
            iColumn = (startColumn < num4) ? startColumn : 0;
            while (iColumn < num4)
            {
                num3 = (int)(sheetView.GetColumnWidth(iColumn) * fzf);
                helper1.Add(new ColumnBand(iColumn, num2, num3));
                iColumn++;
                num2 += num3;
            }
            // Frozen columns already added are removed from the requested range. Example: with 3
            // frozen columns, startColumn 1 and columnCount 5, columns 1 and 2 are added here and
            // columns 3 to 5 follow.
            if (startColumn < num4)
            {
                columnCount -= num4 - startColumn;
                startColumn = num4;
            }
            iEndColumn = startColumn + columnCount;
            for (iColumn = startColumn; iColumn < iEndColumn; iColumn++)
            {
                num3 = (int)(sheetView.GetColumnWidth(iColumn) * fzf);
                helper1.Add(new ColumnBand(iColumn, num2, num3));
                num2 += num3;
            }
            iEndColumn = startColumn + columnCount;
            // Trailing frozen columns are added only when the requested range ends before them.
            if (iEndColumn < (num1 - num5))
            {
                for (iColumn = num1 - num5; iColumn < num1; iColumn++)
                {
                    num3 = (int)(sheetView.GetColumnWidth(iColumn) * fzf);
                    helper1.Add(new ColumnBand(iColumn, num2, num3));
                    num2 += num3;
                }
            }
            return helper1;
        }
        private static GridRegionCollection CalcSubSpanModel(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, RowBandCollection rowStart, ColumnBandCollection columnWidth)
        {
            // The sheet's explicit span model is ignored when either axis reports a view index as
            // set. Merge and overflow regions are still computed in that case.
            bool flag1 = sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet();
            ISheetSpanModel model1 = sheetView.Models.Span;
            // model2 collects merges driven by merge policy, and model3 collects overflow ranges.
            // Both are built new for each export and are only read here, never stored back on the
            // sheet.
            ISheetSpanModel model2 = new DefaultSheetSpanModel();
            FlowCellModel model3 = new FlowCellModel();
            GridRegionCollection repository1 = new GridRegionCollection();
            float zoomFactor = sheetView.ZoomFactor;

            bool isColumnOverflow = false;
            int num5;
            // One-slot arrays with null entries are passed to the overflow calculation. With
            // these, CalcOverflow keeps its row and column bounds exactly as given.
            RowBandCollection[] flowStarts = new RowBandCollection[1];
            ColumnBandCollection[] flowWidths = new ColumnBandCollection[1];
            GridRegionCollection[,] flowModel = new GridRegionCollection[1, 1];
            // These defaults apply when the sheet is not hosted in any view: overflow off, an
            // overflow limit of 1200, and the standard control font. Otherwise the first
            // containing view supplies all three.
            int cellFlowingFactor = 1200;
            Font font = System.Windows.Forms.Control.DefaultFont;
            if (sheetView.ContainingViews.Length > 0)
            {
                isColumnOverflow = sheetView.ContainingViews[0].AllowCellOverflow;
                cellFlowingFactor = sheetView.ContainingViews[0].GetMaximumCellOverflowWidth();
                font = sheetView.ContainingViews[0].Owner.Font;
            }
            if ((rowStart.Count > 0) && (columnWidth.Count > 0))
            {
                // The block runs from the first band's index to the last band's index. With frozen
                // rows or columns it therefore also covers rows and columns between them that are
                // not exported.
                int num6 = rowStart[0].Index;
                int num7 = columnWidth[0].Index;
                int num8 = rowStart[rowStart.Count - 1].Index;
                int num9 = columnWidth[columnWidth.Count - 1].Index;
                // Row merges run before column merges, so the column pass sees row merges already
                // in model2 and ends a vertical run at them. Overflow runs last, and its neighbour
                // checks see both kinds of merge.
                MergeRowSubSpanRepository(sheetView, model2, num6, num7, num8, num9);
                MergeColumnSubSpanRepository(sheetView, model2, num6, num7, num8, num9);
                CalcCellOverflow(sheetView, model3, num6, num7, num8, num9, model2, 0, 0, isColumnOverflow, ref flowModel, ref flowStarts, ref flowWidths, cellFlowingFactor, font);
                if (!flag1)
                {
                    // Regions from the explicit span model carry the span's own counts and a pixel
                    // rectangle measured from the first band's start. A span that begins before
                    // the block gets a negative left or top.
                    IEnumerator enumerator1 = model1.GetEnumerator(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1);
                    while (enumerator1.MoveNext())
                    {
                        int num1;
                        CellRange range1 = (CellRange)enumerator1.Current;
                        if (range1.Intersects(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1))
                        {
                            int num15 = columnWidth[0].Start;
                            int num16 = rowStart[0].Start;
                            int num17 = 0;
                            int num18 = 0;
                            for (num1 = range1.Column; num1 < num7; num1++)
                            {
                                num15 -= (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                            }
                            for (num1 = num7; num1 < range1.Column; num1++)
                            {
                                num15 += (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                            }
                            for (num5 = range1.Row; num5 < num6; num5++)
                            {
                                num16 -= (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                            }
                            for (num5 = num6; num5 < range1.Row; num5++)
                            {
                                num16 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                            }
                            // The width and height sums stop at the sheet's last column and row,
                            // so spans that reach past the sheet are cut at its edge.
                            for (num1 = range1.Column; (num1 < (range1.Column + range1.ColumnCount)) && (num1 < sheetView.ColumnCount); num1++)
                            {
                                num17 += (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                            }
                            for (num5 = range1.Row; (num5 < (range1.Row + range1.RowCount)) && (num5 < sheetView.RowCount); num5++)
                            {
                                num18 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                            }
                            // These regions are added without a kind argument. Merge regions below
                            // are added with kind 1 and overflow regions with kind 2.
                            repository1.Add(new GridRegion(range1.Row, range1.Column, range1.RowCount, range1.ColumnCount, num15, num16, num17, num18));
                        }
                    }
                }
                // Merge regions pass the span's own top-left cell as the origin. Their width and
                // height are summed over the whole span without stopping at the sheet's edge.
                IEnumerator enumerator2 = model2.GetEnumerator(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1);
                while (enumerator2.MoveNext())
                {
                    int num19;
                    CellRange range2 = (CellRange)enumerator2.Current;
                    if (!range2.Intersects(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1))
                    {
                        continue;
                    }
                    int num24 = columnWidth[0].Start;
                    int num25 = rowStart[0].Start;
                    int num26 = 0;
                    int num27 = 0;
                    for (num19 = range2.Column; num19 < num7; num19++)
                    {
                        num24 -= (int)(sheetView.GetColumnWidth(num19) * zoomFactor);
                    }
                    for (num19 = num7; num19 < range2.Column; num19++)
                    {
                        num24 += (int)(sheetView.GetColumnWidth(num19) * zoomFactor);
                    }
                    for (num5 = range2.Row; num5 < num6; num5++)
                    {
                        num25 -= (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                    }
                    for (num5 = num6; num5 < range2.Row; num5++)
                    {
                        num25 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                    }
                    for (num19 = range2.Column; num19 < (range2.Column + range2.ColumnCount); num19++)
                    {
                        num26 += (int)(sheetView.GetColumnWidth(num19) * zoomFactor);
                    }
                    for (num5 = range2.Row; num5 < (range2.Row + range2.RowCount); num5++)
                    {
                        num27 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                    }
                    repository1.Add(new GridRegion(range2.Row, range2.Column, range2.RowCount, range2.ColumnCount, num24, num25, num26, num27, range2.Row, range2.Column, 1));
                }
                // Each overflow region records its origin, the cell whose text spills. For text
                // that flows left, the origin can differ from the range's first cell.
                IEnumerator enumerator3 = model3.EnumerateIntersecting(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1);
                while (enumerator3.MoveNext())
                {
                    int num1;

                    AnchoredCellRange row1 = (AnchoredCellRange)enumerator3.Current;
                    if (!flag1)
                    {
                        // An overflow range whose origin lies inside an explicit span, but not at
                        // that span's top-left cell, ends this whole loop. No later overflow range
                        // is added after that.
                        CellRange range4 = model1.Find(row1.Row, row1.Column);
                        if (range4 != null)
                        {
                            if ((range4.Row != row1.Row) || (range4.Column != row1.Column))
                            {
                                break;
                            }
                        }
                    }
                    if (!row1.Intersects(num6, num7, (num8 - num6) + 1, (num9 - num7) + 1))
                    {
                        continue;
                    }


                    int num28 = columnWidth[0].Start;
                    int num29 = rowStart[0].Start;
                    int num30 = 0;
                    int num31 = 0;
                    for (num1 = row1.Column; num1 < num7; num1++)
                    {
                        num28 -= (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                    }
                    for (num1 = num7; num1 < row1.Column; num1++)
                    {
                        num28 += (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                    }
                    for (num5 = row1.Row; num5 < num6; num5++)
                    {
                        num29 -= (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                    }
                    // For rows from the first band onward, the size of the band at position num5 -
                    // num6 in rowStart is used. The zoomed row height is used only if that entry
                    // is null.
                    for (num5 = num6; num5 < row1.Row; num5++)
                    {
                        RowBand start1 = rowStart[num5 - num6];
                        if (start1 != null)
                        {
                            num29 += start1.Size;
                        }
                        else
                        {
                            num29 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                        }
                    }
                    for (num1 = row1.Column; num1 < (row1.Column + row1.ColumnCount); num1++)
                    {
                        num30 += (int)(sheetView.GetColumnWidth(num1) * zoomFactor);
                    }
                    for (num5 = row1.Row; num5 < (row1.Row + row1.RowCount); num5++)
                    {
                        num31 += (int)(sheetView.GetRowHeight(num5) * zoomFactor);
                    }
                    // The origin row and column are stored along with kind 2, which lets
                    // CalcOverflow pick these regions out of a collection later.
                    repository1.Add(new GridRegion(row1.Row, row1.Column, row1.RowCount, row1.ColumnCount, num28, num29, num30, num31, row1.OriginRow, row1.OriginColumn, 2));
                }
            }
            return repository1;
        }

        private static void SetFontInfo(FontInfo fontInfo, Font font)
        {
            // A null font leaves every FontInfo property unchanged. The size is truncated to whole
            // points, so 8.25 points becomes 8.
            if (font != null)
            {
                fontInfo.Bold = font.Bold;
                fontInfo.Italic = font.Italic;
                fontInfo.Name = font.Name;
                fontInfo.Size = FontUnit.Point((int)font.Size);
                fontInfo.Strikeout = font.Strikeout;
                fontInfo.Underline = font.Underline;
            }
        }
        private static TableHeaderCell CreateBottomColumnHeaderTableHeaderCell(SheetView sheetView, RowBand rowStart, ColumnBand colWidth, GridRegion subSpan)
        {
            // Builds one footer cell. This method reads a region's Column as the footer row and
            // its Row as the view column, and uses Height as the column span and Width as the row
            // span. CreateTable matches regions with the same pairing.
            TableHeaderCell cell1 = new TableHeaderCell();
            StyleInfo info1 = new StyleInfo();

            int rowIndex;
            int columnIndex;
            int num1;
            int num2;

            if (subSpan != null)
            {
                rowIndex = subSpan.Column;
                columnIndex = subSpan.Row;
            }
            else
            {
                rowIndex = rowStart.Index;
                columnIndex = colWidth.Index;
            }
            num1 = rowIndex;
            // Only the column is mapped from view to model. Footer rows are used as given.
            num2 = sheetView.GetModelColumnFromViewColumn(columnIndex);
            int num3 = sheetView.ColumnFooterRowCount;
            // Style comes from the footer style model. The alternating-row index is the footer row
            // modulo the column header style's AltRowCount.
            sheetView.Models.ColumnFooterStyle.GetCompositeInfo(num1, num2, rowIndex % sheetView.Models.ColumnHeaderStyle.AltRowCount, info1);
            string text1 = sheetView.GetColumnFooterText(rowIndex, columnIndex);
            // The border is applied first, and the colors, alignment and font are then set on the
            // same cell object that CreateCellBorder returns.
            cell1 = (TableHeaderCell)CreateCellBorder(cell1, info1.Border);

         
            cell1.BackColor = info1.BackColor;
            cell1.ForeColor = info1.ForeColor;
            // General alignment is resolved by the renderer from the footer text when the renderer
            // implements IRenderAlignment. Otherwise General falls through to Left and Top in the
            // switches below.
            if ((info1.HorizontalAlignment == CellHorizontalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.HorizontalAlignment = ((IRenderAlignment)info1.Renderer).GetHorizontalAlignment(text1);
            }
            if ((info1.VerticalAlignment == CellVerticalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.VerticalAlignment = ((IRenderAlignment)info1.Renderer).GetVerticalAlignment(text1);
            }
            switch (info1.HorizontalAlignment)
            {
                case CellHorizontalAlignment.General:
                case CellHorizontalAlignment.Left:
                    cell1.HorizontalAlign = HorizontalAlign.Left;
                    break;

                case CellHorizontalAlignment.Center:
                    cell1.HorizontalAlign = HorizontalAlign.Center;
                    break;

                case CellHorizontalAlignment.Right:
                    cell1.HorizontalAlign = HorizontalAlign.Right;
                    break;
            }
            switch (info1.VerticalAlignment)
            {
                case CellVerticalAlignment.General:
                case CellVerticalAlignment.Top:
                    cell1.VerticalAlign = VerticalAlign.Top;
                    break;

                case CellVerticalAlignment.Center:
                    cell1.VerticalAlign = VerticalAlign.Middle;
                    break;

                case CellVerticalAlignment.Bottom:
                    cell1.VerticalAlign = VerticalAlign.Bottom;
                    break;
            }
            SetFontInfo(cell1.Font, info1.Font);
            // Footer spans are used at their stored counts. CalcColumnFooterSubSpanModel has
            // already removed zero-width columns and zero-height rows from them.
            if (subSpan != null)
            {
                cell1.ColumnSpan = subSpan.Height;
                cell1.RowSpan = subSpan.Width;
            }
            // Text is HTML-encoded first and newlines are turned into <BR> afterwards, so the
            // inserted tags are not escaped. Encoding leaves newline characters as they are, which
            // is why the replacement still finds them.
            text1 = HttpUtility.HtmlEncode(text1);
            if ((text1 != null) && (text1.IndexOf('\n') != -1))
            {
                text1=text1.Replace("\n", "<BR>");
            }
            cell1.Controls.Add(new LiteralControl(text1));

           


            return cell1;
        }
        private static TableCell CreateCellBorder(TableCell cell, FarPoint.Win.IBorder border)
        {
            // Returns the same cell it was given after setting its border properties. A null cell
            // gives null. A null border, or a border of any other type, leaves the cell unchanged.
            if (cell == null)
                return null;
            if (border is LineBorder)
            {
                LineBorder border1 = (LineBorder)border;
                cell.BorderColor = border1.Color;
                cell.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
                cell.BorderWidth = border1.Thickness;
            }
            else if (border is BevelBorder)
            {
                BevelBorder border2 = (BevelBorder)border;
                // For a raised bevel, the top and left edges use the highlight color and the
                // bottom and right edges use the shadow color. A lowered bevel swaps them. Any
                // other bevel type uses the shadow color on all four sides.
                string text1 = ColorTranslator.ToHtml((border2.Type == BevelBorderType.Raised) ? border2.Highlight : border2.Shadow);
                string text2 = ColorTranslator.ToHtml((border2.Type == BevelBorderType.Lowered) ? border2.Highlight : border2.Shadow);
                // Only the sides the bevel enables get an inline CSS color. No border style is set
                // in this branch, only the width below.
                if (border2.Top)
                {
                    cell.Attributes.CssStyle["border-top-color"] = text1;
                }
                if (border2.Left)
                {
                    cell.Attributes.CssStyle["border-left-color"] = text1;
                }
                if (border2.Right)
                {
                    cell.Attributes.CssStyle["border-right-color"] = text2;
                }
                if (border2.Bottom)
                {
                    cell.Attributes.CssStyle["border-bottom-color"] = text2;
                }
                cell.BorderWidth = border2.Thickness;
            }
            else if (border is DoubleLineBorder)
            {
                DoubleLineBorder border3 = (DoubleLineBorder)border;
                cell.BorderColor = border3.Color;
                cell.BorderStyle = System.Web.UI.WebControls.BorderStyle.Double;
                cell.BorderWidth = border3.Thickness;
            }
            return cell;
        }
        private static TableHeaderCell CreateHeaderHeaderTableHeaderCell(SheetView sheetView, RowBand rowStart, ColumnBand colWidth, GridRegion subSpan, bool isRow)
        {
            // Builds a row header cell when isRow is true and a column header cell otherwise. As
            // elsewhere in this file, a region's Column is read as the row index and its Row as
            // the column index.
            TableHeaderCell cell1 = new TableHeaderCell();

            int rowIndex;
            int columnIndex;
            int modelRow;
            int modelColumn;
            int totalLength;
            

            StyleInfo info1 = new StyleInfo();
            string text1;

            if (subSpan != null)
            {
                rowIndex = subSpan.Column;
                columnIndex = subSpan.Row;
            }
            else
            {
                rowIndex = rowStart.Index;
                columnIndex = colWidth.Index;
            }
            // Row headers map the row from view to model and use the header column as it is;
            // column headers do the reverse. Each side uses its own style model, alternating-row
            // count and label source.
            if (isRow)
            {
                modelRow = sheetView.GetModelRowFromViewRow(rowIndex);
                modelColumn = columnIndex;
                totalLength = sheetView.RowCount;
                sheetView.Models.RowHeaderStyle.GetCompositeInfo(modelRow, modelColumn, rowIndex % sheetView.Models.RowHeaderStyle.AltRowCount, info1);
                text1 = sheetView.GetRowLabel(rowIndex, columnIndex);
            }
            else
            {
                modelRow = rowIndex;
                modelColumn = sheetView.GetModelColumnFromViewColumn(columnIndex);
                totalLength = sheetView.ColumnHeaderRowCount;
                sheetView.Models.ColumnHeaderStyle.GetCompositeInfo(modelRow, modelColumn, rowIndex % sheetView.Models.ColumnHeaderStyle.AltRowCount, info1);
                text1 = sheetView.GetColumnLabel(rowIndex, columnIndex);
            }

            cell1 = (TableHeaderCell)CreateCellBorder(cell1, info1.Border);


         
            cell1.BackColor = info1.BackColor;
            cell1.ForeColor = info1.ForeColor;
            // General alignment is resolved from the label text by a renderer that implements
            // IRenderAlignment. Otherwise it ends up as Left and Top.
            if ((info1.HorizontalAlignment == CellHorizontalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.HorizontalAlignment = ((IRenderAlignment)info1.Renderer).GetHorizontalAlignment(text1);
            }
            if ((info1.VerticalAlignment == CellVerticalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.VerticalAlignment = ((IRenderAlignment)info1.Renderer).GetVerticalAlignment(text1);
            }
            switch (info1.HorizontalAlignment)
            {
                case CellHorizontalAlignment.General:
                case CellHorizontalAlignment.Left:
                    cell1.HorizontalAlign = HorizontalAlign.Left;
                    break;

                case CellHorizontalAlignment.Center:
                    cell1.HorizontalAlign = HorizontalAlign.Center;
                    break;

                case CellHorizontalAlignment.Right:
                    cell1.HorizontalAlign = HorizontalAlign.Right;
                    break;
            }
            switch (info1.VerticalAlignment)
            {
                case CellVerticalAlignment.General:
                case CellVerticalAlignment.Top:
                    cell1.VerticalAlign = VerticalAlign.Top;
                    break;

                case CellVerticalAlignment.Center:
                    cell1.VerticalAlign = VerticalAlign.Middle;
                    break;

                case CellVerticalAlignment.Bottom:
                    cell1.VerticalAlign = VerticalAlign.Bottom;
                    break;
            }
            SetFontInfo(cell1.Font, info1.Font);
            // Columns of width 0 and rows of height 0 inside the region are left out of the HTML
            // spans, to match CreateTable, which emits no cell for a zero-width column. Example: a
            // header region over 3 columns, one of them at width 0, gets ColumnSpan 2.
            if (subSpan != null)
            {
                int num5 = 0;
                int num6 = 0;
                for (int iColumn = subSpan.Row; iColumn < (subSpan.Row + subSpan.Height); iColumn++)
                {
                    if (sheetView.GetColumnWidth(iColumn) == 0)
                    {
                        num5++;
                    }
                }
                for (int iRow = subSpan.Column; iRow < (subSpan.Column + subSpan.Width); iRow++)
                {
                    if (sheetView.GetRowHeight(iRow) == 0)
                    {
                        num6++;
                    }
                }
                cell1.ColumnSpan = subSpan.Height - num5;
                cell1.RowSpan = subSpan.Width - num6;
            }
            // The label is encoded before newlines become <BR>, so the line breaks survive as
            // markup while any other angle brackets in the label are escaped.
            text1 = HttpUtility.HtmlEncode(text1);
            if ((text1 != null) && (text1.IndexOf('\n') != -1))
            {
                text1 = text1.Replace("\n", "<BR>");
            }
           cell1.Controls.Add(new LiteralControl(text1));

           return cell1;
        }
        private static TableCell CreateSheetTitleCell(SheetView sheetView)
        {
            // The title value is passed through the style's formatter when it has one, and a null
            // result becomes an empty string. The caller sets ColumnSpan so the title runs across
            // all header and data columns.
            TableCell cell1 = new TableCell();
            StyleInfo info1 = sheetView.TitleInfo.StyleInfo;
            object obj1 = sheetView.TitleInfo.Value;
            if (info1.Formatter != null)
            {
                obj1 = info1.Formatter.Format(obj1);
            }
            string text1 = (obj1 == null) ? string.Empty : obj1.ToString();
            cell1.BackColor = info1.BackColor;
            cell1.ForeColor = info1.ForeColor;
            // The height is copied from the title settings as given, without the zoom factor that
            // row bands use.
            cell1.Height = sheetView.TitleInfo.Height;
            // The border is applied after the colors and height. CreateCellBorder returns the same
            // cell, so those settings are kept.
            cell1 = CreateCellBorder(cell1, info1.Border);
            if ((info1.HorizontalAlignment == CellHorizontalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.HorizontalAlignment = ((IRenderAlignment)info1.Renderer).GetHorizontalAlignment(text1);
            }
            if ((info1.VerticalAlignment == CellVerticalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                info1.VerticalAlignment = ((IRenderAlignment)info1.Renderer).GetVerticalAlignment(text1);
            }
            switch (info1.HorizontalAlignment)
            {
                case CellHorizontalAlignment.General:
                case CellHorizontalAlignment.Left:
                    cell1.HorizontalAlign = HorizontalAlign.Left;
                    break;

                case CellHorizontalAlignment.Center:
                    cell1.HorizontalAlign = HorizontalAlign.Center;
                    break;

                case CellHorizontalAlignment.Right:
                    cell1.HorizontalAlign = HorizontalAlign.Right;
                    break;
            }
            switch (info1.VerticalAlignment)
            {
                case CellVerticalAlignment.General:
                case CellVerticalAlignment.Top:
                    cell1.VerticalAlign = VerticalAlign.Top;
                    break;

                case CellVerticalAlignment.Center:
                    cell1.VerticalAlign = VerticalAlign.Middle;
                    break;

                case CellVerticalAlignment.Bottom:
                    cell1.VerticalAlign = VerticalAlign.Bottom;
                    break;
            }
            SetFontInfo(cell1.Font, info1.Font);
            text1 = HttpUtility.HtmlEncode(text1);
            if ((text1 != null) && (text1.IndexOf('\n') != -1))
            {
                text1 = text1.Replace("\n", "<BR>");
            }
            cell1.Controls.Add(new LiteralControl(text1));
            return cell1;
        }
        private static TableCell CreateItemTableCell(SheetView sheetView, RowBand rowStart, ColumnBand colWidth, GridRegion subSpan)
        {
            TableCell cell1 = new TableCell();
            int rowIndex;
            int columnIndex;
            int num3;
            int num4;
            object obj1;
            string text1;
            string str = null;
            bool isMarkup = false;
            IFormatProvider cultureInfo = null;
            // Grouping wrappers are removed one layer at a time, so the value is read from the
            // innermost data model using model indices.
            ISheetDataModel model1 = sheetView.Models.Data;
            while (model1 is IGroupSupport)
            {
                model1 = ((IGroupSupport)model1).TargetModel;
            }

            // The same region convention applies here: Column gives the row and Row gives the
            // column.
            if (subSpan != null)
            {
                rowIndex = subSpan.Column;
                columnIndex = subSpan.Row;
            }
            else
            {
                rowIndex = rowStart.Index;
                columnIndex = colWidth.Index;
            }
            // View indices select the composited style below, while model indices read the stored
            // value and the parse format.
            num3 = sheetView.GetModelRowFromViewRow(rowIndex);
            num4 = sheetView.GetModelColumnFromViewColumn(columnIndex);


            Color cellBackColor = Color.Empty;
            Color cellForeColor = Color.Empty;
            ICellType cellCellType;
            FarPoint.Win.IBorder cellBorder;
            CellPadding cellPadding;
            CellHorizontalAlignment cellAlignment = CellHorizontalAlignment.General;
            CellVerticalAlignment cellVAlign = CellVerticalAlignment.General;
            GC.Font cellFont;
            IFormatter cellFormatter;
            IRenderer cellRenderer;
            GC.Workbook workbook;

            // One call returns the composited style formats and, through out parameters, the cell
            // type, formatter, renderer, border, padding and the workbook used to resolve colors
            // below.
            GC.StyleFormat styleFormats = sheetView.GetCompositedStyleProperties(rowIndex, columnIndex, out cellCellType, out cellFormatter, out cellRenderer, out cellBorder, out cellPadding, out workbook);
            GC.Alignment cellAlignmentFormat = styleFormats.Alignment;
            // An empty alignment format leaves both directions General. Distributed maps to Center
            // and CenterContinuous to General. Every other horizontal value is cast directly, so
            // those values rely on the two enumerations sharing their numbers.
            if (!cellAlignmentFormat.IsEmpty())
            {
                if (cellAlignmentFormat.IsSet(GC.AlignmentAttributes.HAlignment))
                {
                    GC.HorizontalAlignment horizontalAlignment = cellAlignmentFormat.HAlignment;
                    if (horizontalAlignment == GC.HorizontalAlignment.Distributed)
                    {
                        cellAlignment = CellHorizontalAlignment.Center;
                    }
                    else if (horizontalAlignment == GC.HorizontalAlignment.CenterContinuous)
                    {
                        cellAlignment = CellHorizontalAlignment.General;
                    }
                    else
                    {
                        cellAlignment = (CellHorizontalAlignment)horizontalAlignment;
                    }
                }
                if (cellAlignmentFormat.IsSet(GC.AlignmentAttributes.VAlignment))
                {
                    GC.VerticalAlignment verticalAlignment = cellAlignmentFormat.VAlignment;
                    // A vertical value of 255 becomes General. Any other value is shifted up by
                    // one when cast to the cell alignment enumeration.
                    if ((int)verticalAlignment == 255)
                    {
                        cellVAlign = CellVerticalAlignment.General;
                    }
                    else
                    {
                        cellVAlign = (CellVerticalAlignment)((int)verticalAlignment + 1);
                    }
                }
            }

            GC.Fill cellFill = styleFormats.Fill;
            // The back color is worked out from the fill with the help of the workbook. The fore
            // color is set only when the font format sets a color; otherwise it stays Color.Empty.
            cellBackColor = GC.Win.SCStyleExtensions.GetBackColorFromFill(ref cellFill, workbook, true);

            cellFont = styleFormats.Font;
            if (cellFont.IsSet(GC.FontAttributes.Color))
                cellForeColor = GC.Win.SCStyleExtensions.ToDrawingColor(cellFont.Color, SystemColors.WindowText, workbook);

            // The parse format and culture are fetched here so that the last branch below can hand
            // them to a formatter that supports them.
            if (sheetView.Models.Style is IParseFormatSupport)
            {
                ((IParseFormatSupport)sheetView.Models.Style).GetParseFormat(num3, num4, ref str, ref cultureInfo);
            }

            obj1 = model1.GetValue(num3, num4);
            // Cell text is chosen in priority order. A hyperlink cell type builds anchor markup.
            // Otherwise, a sheet with no legacy behaviours uses the cell's display Text. Otherwise
            // the formatter, if any, formats the raw model value.
            if (cellCellType is HyperLinkCellType)
            {
                HyperLinkCellType hyperLinkCellType = (HyperLinkCellType)cellCellType;
                if ((hyperLinkCellType.Links != null) && (hyperLinkCellType.Links.Length > 0))
                {
                    bool globalFunc1 = false;
                    // When the link cell has no display text of its own, the first link is shown
                    // as the text.
                    if ((hyperLinkCellType.Text == null) || (hyperLinkCellType.Text == string.Empty))
                    {
                        globalFunc1 = true;
                    }
                    string text5;
                    if (globalFunc1)
                    {
                        text5 = hyperLinkCellType.Links[0];
                    }
                    else
                    {
                        text5 = hyperLinkCellType.Text;
                    }
                    string text6 = text5;

                    // Link areas are consumed in array order, with num6 marking where the previous
                    // area ended. Each non-empty area wraps its slice of the text in an anchor
                    // whose href is the link at the same position, or an empty href when there are
                    // fewer links than areas. Example: the text 'Go to site now' with one area at
                    // 6, length 4, gives 'Go to ' then an anchor around 'site' then ' now'.
                    if ((hyperLinkCellType.LinkAreas != null) && (hyperLinkCellType.LinkAreas.Length > 0))
                    {
                        StringBuilder builder1 = new StringBuilder();
                        int num6 = 0;
                        string text7 = "<a href='{0}'>";
                        string text8 = "</a>";
                        for (int iRow = 0; iRow < hyperLinkCellType.LinkAreas.Length; iRow++)
                        {
                            LinkArea area1 = hyperLinkCellType.LinkAreas[iRow];
                            if (!area1.IsEmpty)
                            {
                                string text9 = "";
                                if (iRow < hyperLinkCellType.Links.Length)
                                {
                                    text9 = hyperLinkCellType.Links[iRow];
                                }
                                string text10 = string.Format(text7, HttpUtility.HtmlAttributeEncode(text9));
                                // The plain text between areas and the text inside each anchor are
                                // HTML-encoded separately, and the href is attribute-encoded, so
                                // only the anchor tags themselves stay as raw markup.
                                builder1.Append(HttpUtility.HtmlEncode(text6.Substring(num6, area1.Start - num6)));
                                builder1.Append(text10);
                                builder1.Append(HttpUtility.HtmlEncode(text6.Substring(area1.Start, area1.Length)));
                                builder1.Append(text8);
                                num6 = area1.Start + area1.Length;
                            }
                        }
                        builder1.Append(HttpUtility.HtmlEncode(text6.Substring(num6)));
                        obj1 = builder1.ToString();
                    }
                    else
                    {
                        // Without link areas, the whole text becomes one anchor pointing at the
                        // Link property.
                        obj1 = "<a href='" + HttpUtility.HtmlAttributeEncode(hyperLinkCellType.Link) + "'>" + HttpUtility.HtmlEncode(text6) + "</a>";
                    }
                    // isMarkup stops the encoding step near the end from escaping the anchor tags
                    // built here, since every piece was already encoded on its own.
                    isMarkup = true;
                }
                else
                {
                    // A hyperlink cell with no links shows its Text as plain text, which is
                    // encoded later like any other value.
                    obj1 = hyperLinkCellType.Text;
                }
            }
            else if ((sheetView.RalraNo != null) && sheetView.RalraNo.LegacyBehaviors == LegacyBehaviors.None)
            {
                obj1 = sheetView.Cells[rowIndex, columnIndex].Text;
            }
            else if (cellFormatter != null)
            {
                // A formatter that supports parse formats receives the format and culture fetched
                // above before it formats the value. It is given view indices.
                if (cellFormatter is IParseFormatSupport)
                {
                    ((IParseFormatSupport)cellFormatter).SetParseFormat(rowIndex, columnIndex, str, cultureInfo);
                }
                obj1 = cellFormatter.Format(obj1);
            }
            string text2;

            // A null value, from the model or from formatting, becomes an empty string, so the
            // cell always gets a text literal.
            if (obj1 != null)
            {
                text2 = obj1.ToString();
            }
            else
            {
                text2 = string.Empty;
            }
            text1 = text2;
            cell1.BackColor = cellBackColor;
            cell1.ForeColor = cellForeColor;
            cell1 = CreateCellBorder(cell1, cellBorder);
            // Padding is written as inline CSS in pixels, one property for each side with a
            // positive value. Sides at zero or below add nothing.
            if ((cellPadding != null) && !cellPadding.IsEmpty)
            {
                if (cellPadding.Top > 0)
                {
                    cell1.Attributes.CssStyle.Add("padding-top", cellPadding.Top.ToString() + "px");
                }
                if (cellPadding.Right > 0)
                {
                    cell1.Attributes.CssStyle.Add("padding-right", cellPadding.Right.ToString() + "px");
                }
                if (cellPadding.Bottom > 0)
                {
                    cell1.Attributes.CssStyle.Add("padding-bottom", cellPadding.Bottom.ToString() + "px");
                }
                if (cellPadding.Left > 0)
                {
                    cell1.Attributes.CssStyle.Add("padding-left", cellPadding.Left.ToString() + "px");
                }
            }
            // General alignment is resolved from the final display text when the renderer
            // implements IRenderAlignment. Values that stay General become Left and Top.
            if ((cellAlignment == CellHorizontalAlignment.General) && (cellRenderer is IRenderAlignment))
            {
                cellAlignment = ((IRenderAlignment)cellRenderer).GetHorizontalAlignment(text1);
            }
            if ((cellVAlign == CellVerticalAlignment.General) && (cellRenderer is IRenderAlignment))
            {
                cellVAlign = ((IRenderAlignment)cellRenderer).GetVerticalAlignment(text1);
            }
            switch (cellAlignment)
            {
                case CellHorizontalAlignment.General:
                case CellHorizontalAlignment.Left:
                    cell1.HorizontalAlign = HorizontalAlign.Left;
                    break;

                case CellHorizontalAlignment.Center:
                    cell1.HorizontalAlign = HorizontalAlign.Center;
                    break;

                case CellHorizontalAlignment.Right:
                    cell1.HorizontalAlign = HorizontalAlign.Right;
                    break;
            }
            switch (cellVAlign)
            {
                case CellVerticalAlignment.General:
                case CellVerticalAlignment.Top:
                    cell1.VerticalAlign = VerticalAlign.Top;
                    break;

                case CellVerticalAlignment.Center:
                    cell1.VerticalAlign = VerticalAlign.Middle;
                    break;

                case CellVerticalAlignment.Bottom:
                    cell1.VerticalAlign = VerticalAlign.Bottom;
                    break;
            }

            // Apply Font
            if (!cellFont.IsEmpty())
            {
                // Font properties are copied only when the style's font format is not empty. A
                // null name or a size that is not positive keeps the web default, and any non-zero
                // underline value counts as underlined.
                FontInfo info2 = cell1.Font;
                cell1.Font.Bold = cellFont.Bold;
                cell1.Font.Italic = cellFont.Italic;
                if (cellFont.Name != null)
                {
                    cell1.Font.Name = cellFont.Name;
                }
                if (cellFont.Size > 0)
                {
                    cell1.Font.Size = FontUnit.Point((int)cellFont.Size);
                }
                cell1.Font.Strikeout = cellFont.Strikethrough;
                cell1.Font.Underline = cellFont.Underline != 0;
            }

            // Columns of width 0 and rows of height 0 inside the region are left out of the HTML
            // spans. Example: a region over 2 rows where one row has height 0 gets RowSpan 1.
            if (subSpan != null)
            {
                int num11 = 0;
                int num12 = 0;
                for (int iColumn = subSpan.Row; iColumn < (subSpan.Row + subSpan.Height); iColumn++)
                {
                    if (sheetView.GetColumnWidth(iColumn) == 0)
                    {
                        num11++;
                    }
                }
                for (int iRow = subSpan.Column; iRow < (subSpan.Column + subSpan.Width); iRow++)
                {

                    if (sheetView.GetRowHeight(iRow) == 0)
                    {
                        num12++;
                    }
                }
                cell1.ColumnSpan = subSpan.Height - num11;
                cell1.RowSpan = subSpan.Width - num12;
            }


            // Only plain text is encoded; hyperlink markup keeps its tags. In both cases newlines
            // become <BR> afterwards.
            if (!isMarkup)
            {
                text1 = HttpUtility.HtmlEncode(text1);
            }
            if ((text1 != null) && (text1.IndexOf('\n') != -1))
            {
                text1 = text1.Replace("\n", "<BR>");
            }

          
            cell1.Controls.Add(new LiteralControl(text1));


            return cell1;
        }
        private static SheetTable CreateTable(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool withColumnFooter)
        {
            // SheetTable keeps the range and the header and footer flags so it can write the
            // COLGROUP when it renders. The rows are added below.
            SheetTable table1 = new SheetTable(sheetView, startRow, startColumn, rowCount, columnCount, rowHeaders, columnHeaders, withColumnFooter);
            TableRow cntrTableRow;
            int num1, num2;


            StyleInfo info1 = new StyleInfo();
            int num3 = sheetView.ColumnHeaderRowCount;
            int num4 = sheetView.RowHeaderColumnCount;
            // Data bands and data regions are always computed. Header, footer and row header
            // layouts are computed only when requested, so those variables stay null otherwise and
            // are read only under the same flags.
            RowBandCollection helper6 = CalcRowStartHelper(sheetView, startRow, rowCount);
            ColumnBandCollection helper1 = CalcColumnWidthHelper(sheetView, startColumn, columnCount);
            GridRegionCollection repository1 = CalcSubSpanModel(sheetView, startRow, startColumn, rowCount, columnCount, helper6, helper1);
            RowBandCollection helper4 = null;
            GridRegionCollection repository3 = null;
            ColumnBandCollection helper3 = null;
            GridRegionCollection repository5 = null;

            // A right-to-left host adds a CSS direction of rtl to the table. The cell order itself
            // is not changed.
            if ((sheetView.ContainingViews.Length > 0) && (sheetView.ContainingViews[0].Owner.RightToLeft == RightToLeft.Yes))
            {
                table1.Attributes.CssStyle.Add("direction", "rtl");
            }
            if (columnHeaders)
            {
                helper4 = CalcColumnHeaderStartHelper(sheetView, startColumn, columnCount);
                repository3 = CalcColumnHeaderSubSpanModel(sheetView, startColumn, columnCount, helper4, helper1);
            }
            RowBand start1;
            ColumnBand width1;
            GridRegion range1;
            RowBandCollection helper5 = null;
            GridRegionCollection repository4 = null;
            if (withColumnFooter)
            {
                helper5 = CalcColumnFooterStartHelper(sheetView, startColumn, columnCount);
                repository4 = CalcColumnFooterSubSpanModel(sheetView, startColumn, columnCount, helper5, helper1);
            }
            if (rowHeaders)
            {
                helper3 = CalcRowHeaderWidthHelper(sheetView, startRow, rowCount);
                repository5 = CalcRowHeaderSubSpanModel(sheetView, startRow, rowCount, helper6, helper3);
            }
            // The table gets a 1-pixel border and no cell padding or spacing. Padding, where the
            // style has any, is set on each cell.
            table1.BorderWidth = 1;
            table1.CellPadding = 0;
            table1.CellSpacing = 0;
            // Output rows and columns stop at the last one that holds data or style, counted by
            // position in the band lists. Example: 100 row bands with row 9 as the last non-empty
            // row give 10 output rows.
            int last1 = Math.Min(helper6.Count, sheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style) + 1);
            int num15 = Math.Min(helper1.Count, sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style) + 1);
            // The title row is a single cell spanning all row header columns plus all sheet
            // columns, whatever range is being exported.
            if (sheetView.TitleInfo.Visible)
            {
                cntrTableRow = new TableRow();
                TableCell cell1 = CreateSheetTitleCell(sheetView);
                cell1.ColumnSpan = sheetView.RowHeaderColumnCount + sheetView.ColumnCount;
                cntrTableRow.Cells.Add(cell1);
                table1.Rows.Add(cntrTableRow);
            }
            // Column header rows come before the data rows. The first of them also carries the
            // corner cell, which spans every row header column and every column header row.
            if (columnHeaders)
            {
                for (num1 = 0; num1 < helper4.Count; num1++)
                {
                    cntrTableRow = new TableRow();
                    if (rowHeaders && (num1 == 0))
                    {
                        TableHeaderCell cell2 = new TableHeaderCell();
                        if (sheetView.RowHeaderColumnCount > 1)
                        {
                            cell2.ColumnSpan = sheetView.RowHeaderColumnCount;
                        }

                        if (sheetView.ColumnHeaderRowCount > 1)
                        {
                            cell2.RowSpan = sheetView.ColumnHeaderRowCount;
                        }
                        // The corner color starts from the corner style's BackColor and is
                        // replaced by the composed named style when the sheet has named styles.
                        info1.BackColor = sheetView.SheetCornerStyle.BackColor;
                        if (sheetView.NamedStyles != null)
                            sheetView.NamedStyles.Compose(sheetView.SheetCornerStyle, info1);
                        cell2.BackColor = info1.BackColor;
                        cntrTableRow.Cells.Add(cell2);
                    }
                    start1 = helper4[num1];
                    // Header rows of height 0 stay in the table but are hidden with display:none.
                    // Every other row gets an explicit pixel height.
                    if (start1.Size == 0)
                    {
                        cntrTableRow.Attributes.CssStyle.Add("display", "none");
                    }
                    else
                    {
                        cntrTableRow.Height = new Unit(start1.Size, UnitType.Pixel);
                    }
                    for (num2 = 0; num2 != num15; num2++)
                    {
                        width1 = helper1[num2];
                        // A cell is emitted only when no region covers it or when it is the
                        // region's anchor. Covered cells are left to the anchor's spans.
                        // Zero-width columns produce no cell at all.
                        range1 = repository3.FindCell(start1.Index, width1.Index);
                        if ((range1 == null) || ((range1.Column == start1.Index) && (range1.Row == width1.Index)))
                        {
                            if (width1.Size > 0)
                            {
                                TableHeaderCell newCell = CreateHeaderHeaderTableHeaderCell(sheetView, start1, width1, range1, false);
                                cntrTableRow.Cells.Add(newCell);
                            }
                        }
                    }
                    table1.Rows.Add(cntrTableRow);
                }
            }
            int launchNum;
            // One table row per data band, up to the last non-empty row. Hidden rows are kept with
            // display:none, as for header rows.
            for (launchNum = 0; launchNum < last1; launchNum++)
            {
                start1 = helper6[launchNum];
                cntrTableRow = new TableRow();
                if (start1.Size == 0)
                {
                    cntrTableRow.Attributes.CssStyle.Add("display", "none");
                }
                else
                {
                    cntrTableRow.Height = new Unit(start1.Size, UnitType.Pixel);
                }
                // Row header cells come first in each data row. Unlike data cells, they are not
                // skipped for zero width.
                if (rowHeaders)
                {
                    for (num2 = 0; num2 < helper3.Count; num2++)
                    {
                        width1 = helper3[num2];
                        range1 = repository5.FindCell(start1.Index, width1.Index);
                        if ((range1 == null) || ((range1.Column == start1.Index) && (range1.Row == width1.Index)))
                        {
                            TableHeaderCell cell5 = CreateHeaderHeaderTableHeaderCell(sheetView, start1, width1, range1, true);
                            cntrTableRow.Cells.Add(cell5);
                        }
                    }
                }
                for (num2 = 0; num2 != num15; num2++)
                {


                    width1 = helper1[num2];
                    range1 = repository1.FindCell(start1.Index, width1.Index);
                    // Data cells follow the same rule as header cells: they are emitted where no
                    // region covers them or at a region's anchor, and only for columns wider than
                    // 0.
                    if ((range1 == null) || ((range1.Column == start1.Index) && (range1.Row == width1.Index)))
                    {
                        if (width1.Size > 0)
                        {
                            TableCell cell6 = CreateItemTableCell(sheetView, start1, width1, range1);
                            cntrTableRow.Cells.Add(cell6);
                        }
                    }
                }
                table1.Rows.Add(cntrTableRow);
            }

            // Footer rows walk every column band instead of stopping at the last non-empty column,
            // and set the row height directly. Footer rows of height 0 were already left out by
            // CalcColumnFooterStartHelper.
            if (withColumnFooter)
            {
                for (launchNum = 0; launchNum < helper5.Count; launchNum++)
                {
                    cntrTableRow = new TableRow();
                    if (rowHeaders && (launchNum == 0))
                    {
                        TableHeaderCell cell7 = new TableHeaderCell();
                        if (sheetView.RowHeaderColumnCount > 1)
                        {
                            cell7.ColumnSpan = sheetView.RowHeaderColumnCount;
                        }

                        if (sheetView.ColumnFooterRowCount > 1)
                        {
                            cell7.RowSpan = sheetView.ColumnFooterRowCount;
                        }
                        // The footer corner takes its color from the footer corner style, composed
                        // with the named styles when the sheet has them.
                        info1.BackColor = sheetView.ColumnFooterSheetCornerStyle.BackColor;
                        if (sheetView.NamedStyles != null)
                            sheetView.NamedStyles.Compose(sheetView.ColumnFooterSheetCornerStyle, info1);
                        cell7.BackColor = info1.BackColor;
                        cntrTableRow.Cells.Add(cell7);
                    }
                    start1 = helper5[launchNum];
                    cntrTableRow.Height = new Unit(start1.Size, UnitType.Pixel);
                    for (num2 = 0; num2 != helper1.Count; num2++)
                    {
                        width1 = helper1[num2];
                        range1 = repository4.FindCell(start1.Index, width1.Index);
                        if ((range1 == null) || ((range1.Column == start1.Index) && (range1.Row == width1.Index)))
                        {
                            if (width1.Size > 0)
                            {
                                TableHeaderCell cell8 = CreateBottomColumnHeaderTableHeaderCell(sheetView, start1, width1, range1);
                                cntrTableRow.Cells.Add(cell8);
                            }
                        }
                    }
                    table1.Rows.Add(cntrTableRow);
                }
            }

            // Sheet grid lines map onto the table's GridLines setting: Both when both directions
            // are set, the single direction when only one is, and the table's default when neither
            // is.
            GridLine horizontalGridLine = sheetView.HorizontalGridLine;
            GridLine verticalGridLine = sheetView.VerticalGridLine;
            
            if ((horizontalGridLine.Type != GridLineType.None) && (verticalGridLine.Type != GridLineType.None))
            {
                table1.GridLines = System.Web.UI.WebControls.GridLines.Both;
            }
            else if (horizontalGridLine.Type != GridLineType.None)
            {
                table1.GridLines = System.Web.UI.WebControls.GridLines.Horizontal;
            }
            else if (verticalGridLine.Type != GridLineType.None)
            {
                table1.GridLines = System.Web.UI.WebControls.GridLines.Vertical;
            }
            return table1;
        }
        private static void MergeColumnRepositoryWithSpanModel(SheetView sheetView, ISheetSpanModel repository, int startRow, int startColumn, int endRow, int endColumn)
        {
            // startColumn is moved left past columns whose merge policy is neither None nor
            // Always, so that evaluation can begin before the exported range. The walk stops at a
            // None or Always column, or at column 0.
            while (startColumn > 0)
            {
                MergePolicy mergePolicy1 = sheetView.Models.ColumnAxis.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(startColumn));
                if ((mergePolicy1 == MergePolicy.None) || (mergePolicy1 == MergePolicy.Always))
                {
                    break;
                }
                startColumn--;
            }
            // For each column whose policy allows merging, equal non-empty texts stacked down the
            // column become one span in repository, one column wide and as many rows tall as the
            // run.
            for (int iColumn = startColumn; iColumn <= endColumn; iColumn++)
            {
                MergePolicy mergePolicy2 = sheetView.Models.ColumnAxis.GetMergePolicy(sheetView.GetModelColumnFromViewColumn(iColumn));
                if (mergePolicy2 != MergePolicy.None)
                {
                    int iRow = startRow;
                    string text1 = sheetView.GetText(startRow, iColumn);
                    int iEndCol;
                    // If the first row has text, the run start moves up while the cell above holds
                    // the same text. For columns after the first, it also stops at a cell that is
                    // already in a span of the sheet or the repository. If the first row is empty,
                    // scanning starts at startRow.
                    if ((text1 != null) && (text1.Length > 0))
                    {
                        for (iRow = startRow; iRow > 0; iRow--)
                        {

                            string str2 = sheetView.GetText(iRow - 1, iColumn);
                            if ((str2 == null) || (str2.Length == 0) || !text1.Equals(str2))
                            {
                                break;
                            }
                            if (iColumn > 0)
                            {
                                CellRange range1 = sheetView.Models.Span.Find(iRow - 1, iColumn);

                                if (range1 == null)
                                {
                                    range1 = repository.Find(iRow - 1, iColumn);
                                }
                                if (range1 != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // iRow advances by the run length plus one, so each row is visited once.
                    // Example: the texts A, A, A, B down a column give a 3-row span at the first
                    // A, and scanning then resumes at B.
                    for (iEndCol = 0; iRow <= endRow; iRow += iEndCol + 1)
                    {
                        CellRange range2 = sheetView.Models.Span.Find(iRow, iColumn);
                        if (range2 == null)
                        {
                            range2 = repository.Find(iRow, iColumn);
                        }
                        // A cell already in an explicit span or an earlier merge is stepped over
                        // one row at a time.
                        if (range2 != null)
                        {
                            iEndCol = 0;
                        }
                        else
                        {
                            // A failure while reading text is treated as an empty cell, which ends
                            // any run.
                            try
                            {
                                text1 = sheetView.GetText(iRow, iColumn);
                            }
                            catch
                            {
                                text1 = null;
                            }
                            if ((text1 == null) || (text1.Length == 0))
                            {
                                iEndCol = 0;
                            }
                            else
                            {
                                // Under the Restricted policy, a run may start only where the cell
                                // to the left already belongs to a merge span in repository. It
                                // may continue only while the next row's left neighbour belongs to
                                // that same span.
                                if ((mergePolicy2 == MergePolicy.Restricted) && (iColumn > 0))
                                {
                                    range2 = repository.Find(iRow, iColumn - 1);
                                    if (range2 == null)
                                    {
                                        iEndCol = 0;
                                        continue;
                                    }
                                }
                                CellRange range3 = null;
                                // The run stops at the sheet's last row, at an empty or different
                                // text, or at a cell already in a span. It can run past endRow.
                                for (iEndCol = 0; (iRow + iEndCol) + 1 < sheetView.RowCount; iEndCol++)
                                {
                                    string str4 = sheetView.GetText((iRow + iEndCol) + 1, iColumn);
                                    if ((str4 == null) || (str4.Length == 0) || !text1.Equals(str4))
                                    {
                                        break;
                                    }
                                    if (iColumn >= 0)
                                    {
                                        range3 = sheetView.Models.Span.Find((iRow + iEndCol) + 1, iColumn);
                                        if (range3 == null)
                                        {
                                            range3 = repository.Find((iRow + iEndCol) + 1, iColumn);
                                        }
                                        if (range3 != null)
                                        {
                                            break;
                                        }
                                    }
                                    if ((mergePolicy2 == MergePolicy.Restricted) && (iColumn > 0))
                                    {
                                        range3 = repository.Find((iRow + iEndCol) + 1, iColumn - 1);
                                        if (((range3 == null) || (range2 == null)) || !range3.Equals(range2))
                                        {
                                            break;
                                        }
                                    }
                                }
                                // A single cell is not recorded; only runs of two or more rows
                                // become spans.
                                if (iEndCol > 0)
                                {
                                    repository.Add(iRow, iColumn, iEndCol + 1, 1);
                                }
                            }
                        }
                    }
                }
            }
        }
        private static void MergeColumnSubSpanRepository(SheetView sheetView, ISheetSpanModel rangeRepository, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Passes straight through to the column merge; model2 is filled in place.
            MergeColumnRepositoryWithSpanModel(sheetView, rangeRepository, startRow, startColumn, endRow, endColumn);
        }
        private static void MergeRowRepositoryWithSpanModel(SheetView sheetView, ISheetSpanModel repository, int startRow, int startColumn, int endRow, int endColumn)
        {
            
            // startRow is moved up past rows whose merge policy is neither None nor Always, so
            // evaluation can begin above the exported range.
            while (startRow > 0)
            {
                MergePolicy mergePolicy1 = sheetView.Models.RowAxis.GetMergePolicy(sheetView.GetModelRowFromViewRow(startRow));
                if ((mergePolicy1 == MergePolicy.None) || (mergePolicy1 == MergePolicy.Always))
                {
                    break;
                }
                startRow--;
            }
            // For each row whose policy allows merging, equal non-empty texts side by side become
            // one span in repository, one row high and as many columns wide as the run.
            for (int iRow = startRow; iRow <= endRow; iRow++)
            {
                MergePolicy mergePolicy2 = sheetView.Models.RowAxis.GetMergePolicy(sheetView.GetModelRowFromViewRow(iRow));

                if (mergePolicy2 != MergePolicy.None)
                {
                    int columnIndex;
                    int num3;
                    // columnIndex starts at 0 and is moved only when the cell at startColumn has
                    // text. A row whose cell at startColumn is empty is therefore scanned from
                    // column 0.
                    columnIndex = 0;
                    string text1 = sheetView.GetText(iRow, startColumn);
                    if ((text1 != null) && (text1.Length > 0))
                    {
                        for (columnIndex = startColumn; columnIndex > 0; columnIndex--)
                        {
                            string text2 = sheetView.GetText(iRow, columnIndex - 1);
                            if ((text2 == null) || (text2.Length == 0) || !text1.Equals(text2))
                            {
                                break;
                            }
                            // A neighbour that is already in a span stops the leftward walk, but
                            // only for rows after the first.
                            if (iRow > 0)
                            {
                                CellRange range1 = sheetView.Models.Span.Find(iRow, columnIndex - 1);

                                if (range1 == null)
                                {
                                    range1 = repository.Find(iRow, columnIndex - 1);
                                }
                                if (range1 != null)
                                {
                                    break;
                                }
                            }


                        }
                    }
                    num3 = 0;
                    for (; columnIndex <= endColumn; columnIndex += num3 + 1)
                    {
                        CellRange range2 = sheetView.Models.Span.Find(iRow, columnIndex);
                        if (range2 == null)
                        {
                            range2 = repository.Find(iRow, columnIndex);
                        }
                        if (range2 != null)
                        {
                            num3 = 0;
                        }
                        else
                        {
                            text1 = sheetView.GetText(iRow, columnIndex);
                            if ((text1 == null) || (text1.Length == 0))
                            {
                                num3 = 0;
                            }
                            else
                            {
                                // Under the Restricted policy, a run may start only where the cell
                                // above already belongs to a merge span in repository. It may
                                // continue only while the next column's upper neighbour belongs to
                                // that same span.
                                if ((mergePolicy2 == MergePolicy.Restricted) && (iRow > 0))
                                {
                                    range2 = repository.Find(iRow - 1, columnIndex);
                                    if (range2 == null)
                                    {
                                        num3 = 0;
                                        continue;
                                    }
                                }
                                CellRange range3 = null;
                                // The run stops at the sheet's last column, at an empty or
                                // different text, or at a cell already in a span. Example: the
                                // texts X, X, Y across a row give a span of 2 columns, and
                                // scanning resumes at Y.
                                for (num3 = 0; (columnIndex + num3) + 1 < sheetView.ColumnCount; num3++)
                                {
                                    string str2 = sheetView.GetText(iRow, (columnIndex + num3) + 1);
                                    if ((str2 == null) || (str2.Length == 0) || !text1.Equals(str2))
                                    {
                                        break;
                                    }
                                    if (iRow > 0)
                                    {
                                        range3 = sheetView.Models.Span.Find(iRow, (columnIndex + num3) + 1);
                                        if (range3 == null)
                                        {
                                            range3 = repository.Find(iRow, (columnIndex + num3) + 1);
                                        }
                                        if (range3 != null)
                                        {
                                            break;
                                        }
                                    }
                                    if ((mergePolicy2 == MergePolicy.Restricted) && (iRow > 0))
                                    {
                                        range3 = repository.Find(iRow - 1, (columnIndex + num3) + 1);
                                        if (((range3 == null) || (range2 == null)) || !range3.Equals(range2))
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Only runs of two or more columns are recorded.
                                if (num3 > 0)
                                {
                                    repository.Add(iRow, columnIndex, 1, num3 + 1);
                                }
                            }
                        }
                    }
                }
            }
        }
        private static void MergeRowSubSpanRepository(SheetView sheetView, ISheetSpanModel rangeRepository, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Passes straight through to the row merge; model2 is filled in place.
            MergeRowRepositoryWithSpanModel(sheetView, rangeRepository, startRow, startColumn, endRow, endColumn);
        }

        private static void CalcOverflow(SheetView sheetView, FlowCellModel flowingRange, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel topRange, int rowFactor, int colFactor, bool isColumnOverflow, ref GridRegionCollection[,] flowingRepository, ref RowBandCollection[] flowRowStart, ref ColumnBandCollection[] flowWidth, int flowFactor, Font font)
        {
            // Nothing is computed for a null sheet or when overflow is off, so the FlowCellModel
            // stays empty and no overflow regions are produced.
            if (sheetView == null)
            {
                return;
            }
            if (isColumnOverflow)
            {
                int num1;
                int launchColumn;
                GridRegion range1; 
                int launchNum = startRow;
                int num3 = endRow;
                // Overflow regions of kind 2 from an earlier collection are copied into
                // flowingRange, and the row bounds are cut where an earlier band list begins or
                // ends. With the null slots that CalcSubSpanModel passes, none of this applies.
                if (flowingRepository != null)
                {
                    GridRegionCollection repository1 = flowingRepository[rowFactor, colFactor];
                    if (repository1 != null)
                    {
                        for (int count = repository1.Count, i = 0; i < count; i++)
                        {
                            range1 = repository1[i];
                            if (range1.Kind == 2)
                            {
                                if ((range1.Left >= startRow) && (range1.Left <= endRow))
                                {
                                    flowingRange.SetCellRange(range1.Left, range1.Top, range1.Width, range1.Height, range1.Column, range1.Row);
                                }
                            }
                        }
                    }
                    if (flowRowStart != null && flowRowStart[rowFactor] != null && flowRowStart[rowFactor].Count > 0)
                    {
                        if ((flowRowStart[rowFactor][0].Index >= startRow) && (flowRowStart[rowFactor][0].Index < endRow))
                        {
                            num3 = flowRowStart[rowFactor][0].Index - 1;
                        }
                        else if ((flowRowStart[rowFactor][flowRowStart[rowFactor].Count - 1].Index >= startRow) && (flowRowStart[rowFactor][flowRowStart[rowFactor].Count - 1].Index < endRow))
                        {
                            launchNum = flowRowStart[rowFactor][flowRowStart[rowFactor].Count - 1].Index + 1;
                        }
                    }
                }
                bool flag1 = true;
                bool flag2 = true;
                // Column bounds are narrowed only when no row band array is passed at all.
                // CalcSubSpanModel always passes one, so flag1 and flag2 stay true for that call
                // and all three passes below run.
                if (flowRowStart == null)
                {
                    if (flowWidth != null && flowWidth[colFactor] != null && flowWidth[colFactor].Count > 0)
                    {
                        if (flowingRepository != null && flowingRepository[rowFactor, colFactor] != null && flowWidth != null && (flowWidth[colFactor][0].Index < startColumn && startColumn < flowWidth[colFactor][flowWidth[colFactor].Count - 1].Index))
                        {
                            flag1 = false;
                            startColumn = flowWidth[colFactor][flowWidth[colFactor].Count - 1].Index + 1;
                        }
                        if (flowingRepository != null && flowingRepository[rowFactor, colFactor] != null && flowWidth != null && (flowWidth[colFactor][0].Index < endColumn && endColumn < flowWidth[colFactor][flowWidth[colFactor].Count - 1].Index))
                        {
                            flag2 = false;
                            endColumn = flowWidth[colFactor][0].Index - 1;
                        }
                    }
                }
                // Rows past the last row with data or style are not scanned, because their cells
                // have no text to overflow.
                int num5 = Math.Min(num3, sheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));


                for (num1 = launchNum; num1 <= num5; num1++)
                {
                    // Hidden rows and rows of height 0 are skipped.
                    if (sheetView.Rows[num1].Visible && (sheetView.GetRowHeight(num1) != 0))
                    {
                        int num6 = 0;
                        bool flag3 = sheetView.Models.IsAnyColumnViewIndexSet();
                        int num7;

                        // First pass, moving left from startColumn, looks for the nearest text
                        // cell at or left of the range start whose text could spill into the
                        // range. The first text cell found is measured and the pass stops. Empty
                        // cells are crossed until their combined width exceeds flowFactor.
                        // Example: with flowFactor 1200 and empty 500-pixel columns, the pass
                        // gives up after crossing three of them.
                        if (flag1)
                        {
                            int num8 = 0;
                            if (flag3)
                            {
                                num8 = Math.Min(startColumn, sheetView.ColumnCount - 1);
                            }
                            else
                            {
                                num8 = Math.Min(startColumn, sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style));
                            }
                            for (launchColumn = num8; launchColumn >= 0; launchColumn--)
                            {
                                int columnWidth = sheetView.GetColumnWidth(launchColumn);
                                // Hidden columns, zero-width columns and cells in explicit spans
                                // are stepped over without adding to the distance.
                                if (sheetView.Columns[launchColumn].Visible && (columnWidth != 0) && (sheetView.Models.Span.Find(num1, launchColumn) == null))
                                {
                                    // A cell that already lies inside an earlier overflow region
                                    // ends the pass.
                                    if (((flowingRepository != null) && (flowingRepository[rowFactor, colFactor] != null)) && (flowingRepository[rowFactor, colFactor].FindCell(num1, launchColumn) != null))
                                    {
                                        break;
                                    }
                                    string text1 = string.Empty;
                                    try
                                    {
                                        // Hyperlink cells are measured by their Text property
                                        // instead of the sheet text. Any failure while reading
                                        // leaves the text empty.
                                        if (!(sheetView.Cells[num1, launchColumn].CellType is HyperLinkCellType))
                                        {
                                            text1 = sheetView.GetText(num1, launchColumn);
                                        }
                                        else
                                        {
                                            text1 = ((HyperLinkCellType)sheetView.Cells[num1, launchColumn].CellType).Text;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    if (text1 != null && text1.Length > 0)
                                    {
                                        CellFlowingThreads(sheetView, flowingRange, num1, launchColumn, text1, topRange, flowFactor, font);
                                        break;
                                    }
                                    // Only empty cells add to the distance. Their widths are
                                    // unzoomed sheet widths, compared directly with flowFactor.
                                    num6 += columnWidth;
                                    if (num6 > flowFactor)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Second pass: each visible, unspanned text cell from startColumn up to
                        // endColumn, and no further than the last styled column, is measured and
                        // may add a range.
                        num7 = 0;
                        if (flag3)
                        {
                            num7 = Math.Min(sheetView.ColumnCount - 1, endColumn);
                        }
                        else
                        {
                            num7 = Math.Min(sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Style), endColumn);
                        }
                        int launchNum2;
                        for (launchNum2 = startColumn; launchNum2 <= num7; launchNum2++)
                        {
                            if (sheetView.Columns[launchNum2].Visible && (sheetView.GetColumnWidth(launchNum2) != 0) && (sheetView.Models.Span.Find(num1, launchNum2) == null))
                            {
                                string text2 = string.Empty;
                                try
                                {
                                    if (!(sheetView.Cells[num1, launchNum2].CellType is HyperLinkCellType))
                                    {
                                        text2 = sheetView.GetText(num1, launchNum2);
                                    }
                                    else
                                    {
                                        text2 = ((HyperLinkCellType)sheetView.Cells[num1, launchNum2].CellType).Text;
                                    }
                                }
                                catch
                                {
                                }
                                if (text2 != null && text2.Length > 0)
                                {
                                    CellFlowingThreads(sheetView, flowingRange, num1, launchNum2, text2, topRange, flowFactor, font);
                                }
                            }
                        }
                        // Third pass, moving right from endColumn, finds the nearest text cell at
                        // or past the range end. It stops under the same rules as the first pass.
                        num6 = 0;
                        if (flag2)
                        {
                            if (flag3)
                            {
                                num7 = sheetView.ColumnCount - 1;
                            }
                            else
                            {
                                num7 = sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                            }

                            launchColumn = endColumn;
                            while (launchColumn <= num7)
                            {
                                int num10 = sheetView.GetColumnWidth(launchColumn);
                                if (sheetView.Columns[launchColumn].Visible && (num10 != 0) && (sheetView.Models.Span.Find(num1, launchColumn) == null))
                                {
                                    if (((flowingRepository != null) && (flowingRepository[rowFactor, colFactor] != null)) && (flowingRepository[rowFactor, colFactor].FindCell(num1, launchColumn) != null))
                                    {
                                        break;
                                    }
                                    string text3 = string.Empty;
                                    try
                                    {
                                        text3 = sheetView.GetText(num1, launchColumn);
                                        ICellType cellTypeBase = sheetView.Cells[num1, launchColumn].CellType;
                                        // The text is read again unless the cell is a hyperlink
                                        // type that does not use its model value as text; in that
                                        // case its Text property is used.
                                        if (!(cellTypeBase is HyperLinkCellType) || ((HyperLinkCellType)cellTypeBase).UseModelValueAsText)
                                        {
                                            text3 = sheetView.GetText(num1, launchColumn);
                                        }
                                        else
                                        {
                                            text3 = ((HyperLinkCellType)sheetView.Cells[num1, launchColumn].CellType).Text;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    if (text3 != null && text3.Length > 0)
                                    {
                                        CellFlowingThreads(sheetView, flowingRange, num1, launchColumn, text3, topRange, flowFactor, font);
                                        break;
                                    }
                                    num6 += num10;
                                    if (num6 > flowFactor)
                                    {
                                        break;
                                    }
                                }
                                launchColumn += 1;
                            }
                        }
                    }
                }
            }
        }

        private static void CalcCellOverflow(SheetView sheetView, FlowCellModel flowingRange, int startRow, int startColumn, int endRow, int endColumn, ISheetSpanModel topRange, int rowFactor, int colFactor, bool isColumnOverflow, ref GridRegionCollection[,] flowingRepository, ref RowBandCollection[] flowRowStart, ref ColumnBandCollection[] flowWidth, int flowFactor, Font font)
        {
            // Passes straight through to CalcOverflow with the same arguments.
            CalcOverflow(sheetView, flowingRange, startRow, startColumn, endRow, endColumn, topRange, rowFactor, colFactor, isColumnOverflow, ref flowingRepository, ref flowRowStart, ref flowWidth, flowFactor, font);
        }

        private static void CellFlowingThreads(SheetView sheetView, FlowCellModel flowingRange, int row, int column, string val, ISheetSpanModel spanRepository, int flowFactor, Font font)
        {
            // Measures one cell's text and records in flowingRange how far it spills into empty
            // neighbours. A style without a renderer, or with one that cannot overflow, returns at
            // once.
            StyleInfo info1 = sheetView.GetStyleInfo(row, column);
            if (info1.Renderer == null || info1.Renderer.CanOverflow() == false)
            {
                return;
            }
            // A graphics context for the desktop window handle is used only for measuring and is
            // disposed once the size is known.
            Graphics graphics1 = Graphics.FromHwnd(IntPtr.Zero);
            // When the renderer has a StringTrim property of type StringTrimming, it is set to
            // None while measuring and restored to its earlier value afterwards.
            PropertyDescriptor descriptor1 = TypeDescriptor.GetProperties(info1.Renderer)["StringTrim"];
            StringTrimming trimming1 = StringTrimming.None;
            if ((descriptor1 != null) && descriptor1.PropertyType.Equals(typeof(StringTrimming)))
            {
                trimming1 = (StringTrimming)descriptor1.GetValue(info1.Renderer);
                descriptor1.SetValue(info1.Renderer, StringTrimming.None);
            }
            // A style with no font of its own measures with the font passed in from the hosting
            // view. Padding on the side the text flows toward is set to 0: right for Left and
            // General, both sides for Center, and left for Right.
            Appearance appearance1 = info1.GetAppearance(null);
            if (appearance1.Font == null)
            {
                appearance1.Font = font;
            }
            appearance1.DrawSecondaryButton = true;
            CellPadding padding1 = appearance1.CellPadding;
            if ((info1.HorizontalAlignment == CellHorizontalAlignment.Left) || (info1.HorizontalAlignment == CellHorizontalAlignment.General))
            {
                padding1.Right = 0;
            }
            else if (info1.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                padding1.Left = 0;
                padding1.Right = 0;
            }
            else if (info1.HorizontalAlignment == CellHorizontalAlignment.Right)
            {
                padding1.Left = 0;
            }
            // The preferred size is measured against a fixed, wide width limit and the row's
            // height, at scale 1. Hyperlink cells that do not use their model value as text are
            // measured with their Text instead.
            DrawingSize size1 = info1.Renderer.GetPreferredSize(graphics1, new DrawingSize(0x2710, sheetView.GetRowHeight(row)), appearance1, sheetView.GetValue(row, column), 1f);
            ICellType cellTypeBase = sheetView.Cells[row, column].CellType;
            if ((cellTypeBase is HyperLinkCellType) && !((HyperLinkCellType)cellTypeBase).UseModelValueAsText)
            {
                size1 = info1.Renderer.GetPreferredSize(graphics1, new DrawingSize(0x2710, sheetView.GetRowHeight(row)), appearance1, ((HyperLinkCellType)sheetView.Cells[row, column].CellType).Text, 1f);
            }
            else
            {
                size1 = info1.Renderer.GetPreferredSize(graphics1, new DrawingSize(0x2710, sheetView.GetRowHeight(row)), appearance1, sheetView.GetValue(row, column), 1f);
            }
            graphics1.Dispose();
            if ((descriptor1 != null) && descriptor1.PropertyType.Equals(typeof(StringTrimming)))
            {
                descriptor1.SetValue(info1.Renderer, trimming1);
            }
            // The measured width is capped at flowFactor, so text never flows further than that
            // many pixels in total.
            if (size1.Width > flowFactor)
            {
                size1.Width = flowFactor;
            }
            int iColumn = column;
            int launchNum = sheetView.GetColumnWidth(iColumn);
            // General alignment is resolved from the cell value when the renderer implements
            // IRenderAlignment. Values that stay General flow right, as Left does.
            CellHorizontalAlignment alignment1 = info1.HorizontalAlignment;
            if ((alignment1 == CellHorizontalAlignment.General) && (info1.Renderer is IRenderAlignment))
            {
                object obj1 = sheetView.GetValue(row, column);
                alignment1 = ((IRenderAlignment)info1.Renderer).GetHorizontalAlignment(obj1);
            }
            // The text cell's own width is subtracted first, and each neighbour to the right then
            // uses up its width. Example: 250-pixel text with 100-pixel columns leaves 150, then
            // 50, then -50, so two neighbours are covered and a 3-column range is added.
            if ((alignment1 == CellHorizontalAlignment.Left) || (alignment1 == CellHorizontalAlignment.General))
            {
                size1.Width -= launchNum;
                // Hidden columns are stepped over without using any width. The walk stops at a
                // column that is in a span (or when the current column is), at a neighbour with
                // text, at a renderer that cannot be overflown, or at the last column.
                while (size1.Width > 0 && (iColumn + 1) < sheetView.ColumnCount)
                {
                    if (sheetView.GetColumnVisible(iColumn + 1))
                    {
                        CellRange range2 = sheetView.Models.Span.Find(row, iColumn + 1);
                        if (range2 == null)
                        {
                            range2 = spanRepository.Find(row, iColumn + 1);
                        }
                        if (range2 == null)
                        {
                            range2 = spanRepository.Find(row, iColumn);
                        }
                        if (range2 != null)
                        {
                            break;
                        }
                        string text1 = sheetView.GetText(row, iColumn + 1);
                        if (text1 != null && text1.Length > 0)
                        {
                            break;
                        }
                        IRenderer renderer1 = sheetView.GetRenderer(row, iColumn + 1);
                        bool flag1 = (renderer1 != null) && renderer1.CanBeOverflown();
                        if (!flag1)
                        {
                            break;
                        }
                        launchNum = sheetView.GetColumnWidth(iColumn + 1);
                        size1.Width -= launchNum;
                    }
                    iColumn++;
                }
                // Only ranges of at least two columns are recorded. AddCell anchors the range at
                // the text cell itself, since it starts there.
                if (iColumn > column)
                {
                    flowingRange.AddCell(row, column, 1, (iColumn - column) + 1);
                }
                return;
            }
            // Right-aligned text flows left under the same stopping rules. The range is recorded
            // with its origin set to the text cell, because the range then begins to its left.
            if (alignment1 == CellHorizontalAlignment.Right)
            {
                size1.Width -= launchNum;
                while (size1.Width > 0 && iColumn > 0)
                {
                    if (sheetView.GetColumnVisible(iColumn - 1))
                    {
                        CellRange range3 = sheetView.Models.Span.Find(row, iColumn - 1);
                        if (range3 == null)
                        {
                            range3 = spanRepository.Find(row, iColumn - 1);
                        }
                        if (range3 == null)
                        {
                            range3 = spanRepository.Find(row, iColumn);
                        }
                        if (range3 != null)
                        {
                            break;
                        }
                        string text2 = sheetView.GetText(row, iColumn - 1);
                        if (text2 != null && text2.Length > 0)
                        {
                            break;
                        }
                        IRenderer renderer2 = sheetView.GetRenderer(row, iColumn - 1);
                        bool flag2 = (renderer2 != null) && renderer2.CanBeOverflown();
                        if (!flag2)
                        {
                            break;
                        }
                        launchNum = sheetView.GetColumnWidth(iColumn - 1);
                        size1.Width -= launchNum;
                    }
                    iColumn--;
                }
                if (iColumn < column)
                {
                    flowingRange.SetCellRange(row, iColumn, 1, (column - iColumn) + 1, row, column);
                    return;
                }
            }
            else if (alignment1 == CellHorizontalAlignment.Center)
            {
                // Half of the text width goes to each side, less half of the cell's own width.
                // Example: 300-pixel text in a 100-pixel column leaves 150 - 50 = 100 for each
                // side; one empty 100-pixel neighbour on each side uses it up, giving a 3-column
                // range with its origin at the text cell.
                float num2 = size1.Width / 2;
                launchNum = sheetView.GetColumnWidth(iColumn) / 2;
                num2 -= launchNum;
                while (num2 > 0 && (iColumn + 1) < sheetView.ColumnCount)
                {
                    if (sheetView.GetColumnVisible(iColumn + 1))
                    {
                        CellRange range4 = sheetView.Models.Span.Find(row, iColumn + 1);
                        if (range4 == null)
                        {
                            range4 = spanRepository.Find(row, iColumn + 1);
                        }
                        if (range4 == null)
                        {
                            range4 = spanRepository.Find(row, iColumn);
                        }
                        if (range4 != null)
                        {
                            break;
                        }
                        string text3 = sheetView.GetText(row, iColumn + 1);
                        if (text3 != null && text3.Length > 0)
                        {
                            break;
                        }
                        IRenderer renderer3 = sheetView.GetRenderer(row, iColumn + 1);
                        bool flag3 = (renderer3 != null) && renderer3.CanBeOverflown();
                        if (!flag3)
                        {
                            break;
                        }
                        launchNum = sheetView.GetColumnWidth(iColumn + 1);
                        num2 -= launchNum;
                    }
                    iColumn++;
                }
                // The left side starts again from half the text width and walks left from the
                // original column, while iColumn keeps the right edge found above.
                num2 = size1.Width / 2;
                int num3 = column;
                launchNum = sheetView.GetColumnWidth(num3) / 2;
                num2 -= launchNum;
                while (num2 > 0 && num3 > 0)
                {
                    if (sheetView.GetColumnVisible(num3 - 1))
                    {
                        CellRange range5 = sheetView.Models.Span.Find(row, num3 - 1);
                        if (range5 == null)
                        {
                            range5 = spanRepository.Find(row, num3 - 1);
                        }
                        if (range5 == null)
                        {
                            range5 = spanRepository.Find(row, iColumn);
                        }
                        if (range5 != null)
                        {
                            break;
                        }
                        string text4 = sheetView.GetText(row, num3 - 1);
                        if (text4 != null && text4.Length > 0)
                        {
                            break;
                        }
                        IRenderer renderer4 = sheetView.GetRenderer(row, num3 - 1);
                        bool flag4 = (renderer4 != null) && renderer4.CanBeOverflown();
                        if (!flag4)
                        {
                            break;
                        }
                        launchNum = sheetView.GetColumnWidth(num3 - 1);
                        num2 -= launchNum;
                    }
                    num3--;
                }
                // The range is recorded only if it grew on at least one side.
                if (num3 < iColumn)
                {
                    flowingRange.SetCellRange(row, num3, 1, (iColumn - num3) + 1, row, column);
                }
            }
        }

        /// <summary>
        /// Base name of the resource that holds the range validation messages used by
        /// SaveHtmlRange.
        /// </summary>
        private static string resourceName = "ExceptionStrings";

        /// <summary>
        /// A Table that writes a COLGROUP of column widths right after its opening tag. The widths
        /// follow the export range and flags given to the constructor, so they line up with the
        /// rows CreateTable added.
        /// </summary>
        internal class SheetTable : System.Web.UI.WebControls.Table
        {
            private SheetView sheetView;
            private int startRow;
            private int startColumn;
            private int rowCount;
            private int columnCount;
            private bool rowHeaders;
            private bool columnHeaders;
            private bool columnFooter;

            public SheetTable(SheetView sheetView, int startRow, int startColumn, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter)
            {
                this.sheetView = sheetView;
                this.startRow = startRow;
                this.startColumn = startColumn;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
                this.rowHeaders = rowHeaders;
                this.columnHeaders = columnHeaders;
                this.columnFooter = columnFooter;
            }

            /// <summary>
            /// Writes the opening table tag, then a COLGROUP with one col per visible row header
            /// column, when row headers are exported, and one col per visible exported column up to
            /// the last column with data or style. Width is set to the sum of those widths, capped
            /// at 32767, before the base tag is written, so it appears on the table element. These
            /// widths are not scaled by zoom, unlike the band sizes.
            /// </summary>
            public override void RenderBeginTag(HtmlTextWriter writer)
            {
                int headerColumnCount;
                int firstColumn;
                int endColumn;
                int step;
                int totalWidth = 0;
                StringBuilder builder = new StringBuilder();
                SpreadView rootView = sheetView.RalraNo.GetRootWorkbook();
                if (sheetView != null)
                {
                    builder.Append("<COLGROUP>");
                    string colTag = string.Empty;
                    if (rowHeaders)
                    {
                        headerColumnCount = sheetView.RowHeaderColumnCount;
                        for (int headerColumn = 0; headerColumn < headerColumnCount; headerColumn++)
                        {
                            if (sheetView.Models.RowHeaderColumnAxis.GetVisible(headerColumn))
                            {
                                int headerWidth = rootView.GetRowHeaderCellRectangle(0, 0, headerColumn).Width;
                                // A negative header width is written as 0.
                                if (headerWidth < 0)
                                {
                                    headerWidth = 0;
                                }
                                colTag = "<col width=" + headerWidth.ToString() + "px>";
                                totalWidth += headerWidth;
                                builder.Append(colTag);
                            }
                        }
                    }
                    int visibleCount = 0;
                    int lastVisibleColumn = 0;
                    firstColumn = startColumn;
                    endColumn = startColumn + columnCount;
                    int lastNonEmptyColumn = sheetView.GetLastNonEmptyColumn(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);
                    step = 1;
                    // Leading hidden columns are skipped. If every column in the range is hidden,
                    // firstColumn reaches endColumn and the two loops below do nothing.
                    while (!sheetView.GetColumnVisible(firstColumn) && firstColumn != endColumn)
                    {
                        firstColumn += step;
                    }
                    // The visible columns are counted and the last one is remembered, so the
                    // following loop can treat that column differently.
                    for (int column = firstColumn; column != endColumn; column += step)
                    {
                        if (sheetView.GetColumnVisible(column))
                        {
                            visibleCount++;
                            lastVisibleColumn = column;
                        }
                    }
                    for (int column = firstColumn; column != endColumn; column += step)
                    {
                        if (sheetView.GetColumnVisible(column))
                        {
                            if (column > lastNonEmptyColumn)
                            {
                                break;
                            }
                            int width = 0;
                            // When more than one column is visible, the last visible column is
                            // written one pixel narrower, but never below 0. Example: visible
                            // widths 80, 80 and 60 give cols of 80, 80 and 59.
                            if (visibleCount > 1)
                            {
                                if (column == lastVisibleColumn)
                                {
                                    width = Math.Max(sheetView.GetColumnWidth(column) - 1, 0);
                                }
                                else
                                {
                                    width = sheetView.GetColumnWidth(column);
                                }
                            }
                            else
                            {
                                width = sheetView.GetColumnWidth(column);
                            }
                            // The tag string is rebuilt only when rows are exported. With rowCount
                            // 0, the previous tag string, either the last header tag or an empty
                            // string, is appended for each column.
                            if (rowCount > 0)
                            {
                                colTag = "<col width=" + width.ToString() + "px>";
                            }
                            totalWidth += width;
                            builder.Append(colTag);
                        }
                    }
                    builder.Append("</COLGROUP>");
                }
                // The total width is clamped to 32767 before it is assigned to Width.
                Width = Math.Min(totalWidth, 32767);
                base.RenderBeginTag(writer);
                // The COLGROUP follows the opening table tag directly, before the base control
                // renders any rows.
                writer.Write(builder.ToString());
                writer.WriteLine();
            }
        }
    }
}
