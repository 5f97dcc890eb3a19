/*
 * Loads and saves a sheet's contents as delimited text, XML and clipboard-style text, and pastes
 * values back into cell ranges. The text load and save methods forward their arguments to
 * Model.SpreadSerializer, filling in defaults for headers, delimiters, encoding and formula
 * handling. SaveXml flattens the non-empty cells into a DataSet through ToDataSet and writes its
 * XML and schema as UTF-8, while Save and Open use the serializer's own XML format. Open also
 * re-parses formulas under the invariant culture and, when the sheet has an owner, recalculates
 * the root workbook. GetClip and GetClipValue check and clamp a range and hand it to
 * BuildClipText, and every SetClipSpecial overload ends in PasteCellInfoRange.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Writes a block of cells as delimited text to the stream by calling SaveTextStreamEncoded
        /// with formula saving turned off, and returns that call's result. The fixed false
        /// arguments in that call are the same in both overloads, so the two differ only in the
        /// last flag.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding)
        {
            bool success = false;
            try
            {
                success = Model.SpreadSerializer.SaveTextStreamEncoded(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, false);
            }
            catch (Exception)
            {
                throw;
            }
            return success;
        }

        /// <summary>
        /// Same as the overload above except that saveFormulas is passed through instead of being
        /// forced to false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding, bool saveFormulas)
        {
            bool success = false;
            try
            {
                success = Model.SpreadSerializer.SaveTextStreamEncoded(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, saveFormulas);
            }
            catch (Exception)
            {
                throw;
            }
            return success;
        }

        /// <summary>
        /// Shortest file form: no headers are read, tab separates columns, and row and cell
        /// delimiters are null so the serializer's defaults apply.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags) instead.")]
        public void LoadTextFile(string fileName, bool unformatted)
        {
            LoadTextFile(fileName, unformatted, FarPoint.Win.Spread.Model.IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// Stream form of the overload above, with the same defaults: no headers, tab as the column
        /// delimiter, null row and cell delimiters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags) instead.")]
        public void LoadTextFile(Stream stream, bool unformatted)
        {
            LoadTextFile(stream, unformatted, FarPoint.Win.Spread.Model.IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// Uses Encoding.GetEncoding(0), the platform's default code page, because this overload
        /// has no encoding parameter. It calls the serializer overload that takes no formula flag.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        public void LoadTextFile(string fileName, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stream version of the file overload above, also reading with the default code page.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        public void LoadTextFile(Stream stream, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the caller's encoding and turns formula loading off.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public void LoadTextFile(string fileName, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Like the overload above, but the caller decides through loadFormulas whether cell text
        /// is loaded as formulas.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public void LoadTextFile(string fileName, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding, bool loadFormulas)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, fileName, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stream form of the encoded load, with formula loading turned off.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public void LoadTextFile(Stream stream, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stream form that passes both the encoding and loadFormulas through unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use LoadTextFile(Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public void LoadTextFile(Stream stream, bool unformatted, FarPoint.Win.Spread.Model.IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, System.Text.Encoding encoding, bool loadFormulas)
        {
            try
            {
                Model.SpreadSerializer.LoadTextFile(this, stream, unformatted, includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a DataSet with one table, "Row", that holds one column per non-empty model column
        /// and one DataRow per visited row. The cell values are the raw model values, not formatted
        /// text.
        /// </summary>
        internal DataSet ToDataSet()
        {
            // Names the DataSet after the sheet only when SheetName is neither null nor empty;
            // otherwise the DataSet's default name is used.
            DataSet dataSet = (SheetName != null && SheetName != string.Empty) ? new DataSet(SheetName) : new DataSet();
            DataTable dataTable = dataSet.Tables.Add("Row");
            DataRow dataRow = null;
            // -1 is the starting point for the NextNonEmpty searches and also their "nothing left"
            // result, so both loops stop on -1.
            int row = -1;
            int col = -1;
            // Rows and columns past these counts are never read, which bounds both the column
            // build-up and the row walk below.
            int rowCnt = GetNonEmptyRowCountFromModel();
            int colCnt = GetNonEmptyColumnCountFromModel();
            int i = 0;

            // Each column name joins the non-empty column header texts from every header row with
            // "_", then turns spaces into "_". For headers "Unit" and "Sale Price" in column 3 the
            // name is "Unit_Sale_Price". A column whose headers are all empty gets an empty name,
            // which DataTable replaces with a generated one. A column whose joined text repeats an
            // earlier name also gets a generated name.
            for (col = 0; col < colCnt; col++)
            {
                StringBuilder nameBuilder = new StringBuilder();
                for (i = 0; i < columnHeader.RowCount; i++)
                {
                    string value = columnHeader.Cells[i, col].Text;
                    if (value != null && value.Length > 0)
                    {
                        if (nameBuilder.Length > 0)
                        {
                            nameBuilder.Append("_");
                        }
                        nameBuilder.Append(value);
                    }
                }

                nameBuilder.Replace(" ", "_");
                try
                {
                    dataTable.Columns.Add(nameBuilder.ToString());
                }
                catch (DuplicateNameException)
                {
                    dataTable.Columns.Add(string.Empty);
                }
            }

            // When the data model supports optimized enumeration, only non-empty rows and cells
            // are visited. Otherwise every row from 0 to rowCnt - 1 and every column is read, so
            // empty rows still become DataRows. For example, with rowCnt 3 and row 1 empty, the
            // plain path adds three rows and the optimized path adds two.
            row = -1;
            col = -1;
            IOptimizedEnumerationSupport2 optEnum = null;
            if (dataModel is IOptimizedEnumerationSupport2)
            {
                optEnum = (IOptimizedEnumerationSupport2)dataModel;
                row = optEnum.NextNonEmptyRow(row);
            }
            else
            {
                row++;
            }

            while (row != -1 && row < rowCnt)
            {
                // Each visited row gets a fresh DataRow; cells that are not set stay DBNull.
                dataRow = dataTable.NewRow();
                if (optEnum != null)
                {
                    col = optEnum.NextNonEmptyColumnInRow(row, col);
                }
                else
                {
                    col++;
                }

                while (col != -1 && col < colCnt)
                {
                    // Indexes the DataRow by column position. This works because the loop above
                    // added exactly colCnt columns, and col is always below colCnt here.
                    dataRow[col] = dataModel.GetValue(row, col);
                    if (optEnum != null)
                    {
                        col = optEnum.NextNonEmptyColumnInRow(row, col);
                    }
                    else
                    {
                        col++;
                    }
                }

                dataTable.Rows.Add(dataRow);
                if (optEnum != null)
                {
                    row = optEnum.NextNonEmptyRow(row);
                }
                else
                {
                    row++;
                }

                // Resets the column cursor so the next row's search starts again before column 0.
                col = -1;
            }

            return dataSet;
        }

        /// <summary>
        /// Either stream may be null, and then that part is skipped. The XML comes from
        /// DataSet.GetXml and therefore has no inline schema; the schema goes only to schemaStream.
        /// The method returns true whenever it finishes, and errors surface as exceptions.
        /// </summary>
        public bool SaveXml(Stream xmlStream, Stream schemaStream)
        {
            DataSet dataSet = ToDataSet();

            if (xmlStream != null)
            {
                string xml = dataSet.GetXml();

                byte[] byteArray = Encoding.UTF8.GetBytes(xml);
                xmlStream.Write(byteArray, 0, byteArray.Length);
                // Closes the stream it was given, so the caller cannot write to it afterwards. The
                // schema stream below is handled the same way.
                xmlStream.Close();
            }

            if (schemaStream != null)
            {
                string xml = dataSet.GetXmlSchema();

                byte[] byteArray = Encoding.UTF8.GetBytes(xml);
                schemaStream.Write(byteArray, 0, byteArray.Length);
                schemaStream.Close();
            }

            return true;
        }

        /// <summary>
        /// A null or empty file name leaves that stream null, so the matching output is skipped.
        /// FileMode.Create overwrites an existing file. Closing is left to SaveXml(Stream, Stream).
        /// </summary>
        public bool SaveXml(string xmlFileName, string schemaFileName)
        {
            FileStream xmlStream = null;
            FileStream schemaStream = null;

            if (xmlFileName != null && xmlFileName.Length > 0)
            {
                xmlStream = new FileStream(xmlFileName, FileMode.Create);
            }

            if (schemaFileName != null && schemaFileName.Length > 0)
            {
                schemaStream = new FileStream(schemaFileName, FileMode.Create);
            }

            return SaveXml(xmlStream, schemaStream);
        }

        /// <summary>
        /// Returns false without building the DataSet when the stream is null; otherwise it writes
        /// only the data, with no schema.
        /// </summary>
        public bool SaveXml(Stream xmlStream)
        {
            bool success = false;

            if (xmlStream != null)
            {
                success = SaveXml(xmlStream, null);
            }

            return success;
        }

        /// <summary>
        /// Returns false for a null or empty name; otherwise it creates or overwrites the file and
        /// writes only the data.
        /// </summary>
        public bool SaveXml(string xmlFileName)
        {
            if (xmlFileName != null && xmlFileName.Length > 0)
            {
                FileStream xmlStream = new FileStream(xmlFileName, FileMode.Create);
                return SaveXml(xmlStream, null);
            }

            return false;
        }

        /// <summary>
        /// Saves the spreadsheet in XML file.
        /// </summary>
        /// <param name="fileName">The name of the file to which to save the spreadsheet.</param>
        /// <param name="dataOnly">Specifies only data will be serialized.</param>
        /// <returns>true, if the spreadsheet is successfully saved; otherwise, false.</returns>
        /// <include file='CodeDoc/SheetView.xml' path='//Method[@name="Save1"]/*' />
        public bool Save(string fileName, bool dataOnly)
        {
            // Maps the boolean onto SaveXMLOptions: true selects DataOnly and false selects
            // Default.
            return Save(fileName, dataOnly ? SaveXMLOptions.DataOnly : SaveXMLOptions.Default);
        }

        /// <summary>
        /// Saves the spreadsheet in XML file.
        /// </summary>
        /// <param name="fileName">The name of the file to which to save the spreadsheet.</param>
        /// <param name="saveOption">The save option.</param>
        /// <returns>true, if the spreadsheet is successfully saved; otherwise, false.</returns>
        /// <include file='CodeDoc/SheetView.xml' path='//Method[@name="Save2"]/*' />
        public bool Save(string fileName, SaveXMLOptions saveOption)
        {
            // needSerializeRelations is set only for a DefaultSheetDataModel that has a Parent and
            // a non-empty ParentRelationName. The finally block clears it again whether or not the
            // save succeeds, so it never outlasts this call.
            bool dataOnly = saveOption == SaveXMLOptions.DataOnly;
            FarPoint.Win.Spread.Model.DefaultSheetDataModel dm = DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            if (dm != null && dm.Parent != null && dm.ParentRelationName != string.Empty)
                dm.needSerializeRelations = true;

            try
            {
                // File.Open with FileMode.Create truncates an existing file before the serializer
                // writes to it.
                Stream fileStream = File.Open(fileName, FileMode.Create);
                bool result = Model.SpreadSerializer.SaveXml(this, fileStream, saveOption);
                fileStream.Close();
                return result;
            }
            catch (Exception e)
            {
                // Unwraps nested TargetInvocationExceptions down to the first exception of another
                // kind, so callers see the underlying error instead of the reflection wrapper.
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;

                throw e;
            }
            finally
            {
                if (dm != null)
                    dm.needSerializeRelations = false;
            }
        }
        /// <summary>
        /// Save SpreadSheet by XML Format.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="saveOption">Specified save option.</param>
        /// <returns>True means succeed, false means failed.</returns>
        /// <include file='CodeDoc/SheetView.xml' path='//Method[@name="Save4"]/*' />
        public bool Save(Stream stream, SaveXMLOptions saveOption)
        {
            // Writes to the caller's stream and leaves it open, unlike the file overloads.
            return Model.SpreadSerializer.SaveXml(this, stream, saveOption);
        }

        /// <summary>
        /// Save SpreadSheet by XML Format.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="dataOnly">Specifies only data will be serialized.</param>
        /// <include file='CodeDoc/SheetView.xml' path='//Method[@name="Save3"]/*' />
        public bool Save(Stream stream, bool dataOnly)
        {
            // Passes the boolean straight to the serializer's dataOnly overload and leaves the
            // stream open.
            return Model.SpreadSerializer.SaveXml(this, stream, dataOnly);
        }
        /// <summary>
        /// Loads the file twice: first into an XmlDocument only to check it, then as a stream for
        /// the serializer. Any parse failure becomes an ArgumentException before Reset runs, so a
        /// file that is not well-formed XML leaves the sheet unchanged.
        /// </summary>
        public bool Open(string fileName)
        {
            RalraNo spread = RalraNo;

            CloseModelessForms();

            FileStream fileStream = null;
            XmlDocument xmlDocument = new XmlDocument();
            // A null XmlResolver means no external resources are fetched while the file is parsed
            // for this check.
            xmlDocument.XmlResolver = null;

            try
            {
                xmlDocument.Load(fileName);
            }
            catch
            {
                throw new ArgumentException();
            }

            bool success = false;

            try
            {
                // The sheet is cleared before loading, so nothing from earlier content is merged
                // with the file's content.
                Reset();
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                success = Model.SpreadSerializer.OpenXml(this, fileStream);

                var engine = worksheet.SpreadBook.FormulaEngine;
                // The engine's full-syntax flag is saved here and restored after loading. While
                // loading, full syntax and the invariant culture are forced, so formula text in
                // the file is parsed the same way whatever the current culture is.
                var b = engine.GetIsRequiredFullSyntax();
                engine.SetIsRequiredFullSyntax(true);
                engine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                LoadFormulas(false);
                LoadValidationsAfterImport();

                var CondFormattingModel = conditionalFormatting as ConditionalFormattingHost;
                if (CondFormattingModel != null)
                    CondFormattingModel.PostProcessCFRules(this, true, false);

                if (GetFirstOwner() != null)
                {
                    var Sheets = GetFirstOwner().GetRootWorkbook().Sheets;
                    // Every other sheet in the root workbook reloads its formulas and refreshes
                    // its data model. Then the whole workbook is recalculated once, not once per
                    // sheet.
                    foreach (SheetView tSheet in Sheets)
                    {
                        if (tSheet != this)
                        {
                            tSheet.LoadFormulas(true);
                            tSheet.RefreshDataModel();
                        }
                    }

                    GetFirstOwner().GetRootWorkbook().RecalculateAll(false);
                }

                engine.SetIsRequiredFullSyntax(b);
                engine.RestoreDefaultCulture();

                // The stream is closed here on success and again in finally; closing a FileStream
                // that is already closed does nothing.
                fileStream.Close();
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return success;
        }

        public bool Open(Stream stream)
        {
            return OpenStream(stream, true);
        }

        /// <summary>
        /// Unlike Open(string), this does not call Reset and does not switch the formula engine's
        /// syntax or culture before loading formulas. With refreshWhenFinish false, internal
        /// callers can load several sheets and run a single recalculation later.
        /// </summary>
        internal bool OpenStream(Stream stream, bool refreshWhenFinish)
        {
            CloseModelessForms();

            // The null check comes after CloseModelessForms, so those forms are closed even when
            // the call then throws.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            bool success = Model.SpreadSerializer.OpenXml(this, stream);
            LoadFormulas(false);
            if (refreshWhenFinish)
            {
                RalraNo spread = RalraNo;
                if (spread != null)
                {
                    spread.GetRootWorkbook().RecalculateAll(false);
                }
            }

            return success;
        }

        /// <summary>
        /// Returns the formatted cell text for a range as tab-separated lines ending in CRLF. -1
        /// for row or column means all rows or all columns, and -1 or an oversized count is cut to
        /// what remains. For example, with 10 rows, row 7 and rowCount 5 give rowCount 3.
        /// </summary>
        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            if (row < -1 || row >= dataModel.RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }

            if (column < -1 || column >= dataModel.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }

            if (rowCount < -1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }

            if (columnCount < -1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            if (columnCount == -1 || columnCount > dataModel.ColumnCount - column)
            {
                columnCount = dataModel.ColumnCount - column;
            }

            // When row is -1 this gives RowCount + 1. That value is harmless because BuildClipText
            // replaces rowCount with the full row count whenever row is -1.
            if (rowCount == -1 || rowCount > dataModel.RowCount - row)
            {
                rowCount = dataModel.RowCount - row;
            }

            FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
            string ret = BuildClipText(range, false);

            return ret;
        }

        /// <summary>
        /// Same checks and clamping as GetClip. The only difference is that BuildClipText is called
        /// with getValueOnly true.
        /// </summary>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            if (row < -1 || row >= dataModel.RowCount)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }

            if (column < -1 || column >= dataModel.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }

            if (rowCount < -1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }

            if (columnCount < -1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            if (columnCount == -1 || columnCount > dataModel.ColumnCount - column)
            {
                columnCount = dataModel.ColumnCount - column;
            }

            if (rowCount == -1 || rowCount > dataModel.RowCount - row)
            {
                rowCount = dataModel.RowCount - row;
            }

            FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
            string ret = BuildClipText(range, true);

            return ret;
        }

        /// <summary>
        /// Builds the text in up to three sections: the column header rows when row is -1, the data
        /// rows, and the column footer rows when row is -1 and the footer is visible. When column
        /// is -1, each data line starts with that row's row header text. Cells are separated by
        /// tabs and every line ends with CRLF.
        /// </summary>
        private string BuildClipText(FarPoint.Win.Spread.Model.CellRange range, bool getValueOnly)
        {
            int row;
            int column;
            int rowCount;
            int columnCount;
            bool allColumns;
            bool allRows;
            bool copyColumnFooter;
            int j;
            int k;
            string result;

            StringBuilder clipboardString = new StringBuilder();

            row = range.Row;
            column = range.Column;
            rowCount = range.RowCount;
            columnCount = range.ColumnCount;

            allColumns = column == -1;
            allRows = row == -1;

            copyColumnFooter = ColumnFooter.Visible && row == -1;

            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }

            if (allRows) // we are coping all columns so include the column header
            {
                for (j = 0; j < columnHeaderModel.RowCount; j++)
                {
                    // This call differs from the data-row call only in which of the three booleans
                    // after getValueOnly is true. The footer call below differs in the same way.
                    result = Model.SpreadSerializer.GetRangeTextWithFlags(this, j, column, 1, columnCount, getValueOnly, false, true, false, "\r\n", "\t", null, false, false, false, false);
                    clipboardString.Append(result);
                    // An empty line gets one tab per column so the grid shape is kept. For
                    // example, three empty columns give "\t\t\t\r\n". A single empty column adds
                    // no tab and the line is just CRLF.
                    if (result.Length == 0 && columnCount > 1)
                    {
                        for (k = 0; k < columnCount; k++)
                        {
                            clipboardString.Append("\t");
                        }
                    }


                    // The serializer's text may or may not end in CRLF; adding one only when it is
                    // missing makes sure each source row ends exactly one line.
                    if (!result.EndsWith("\r\n"))
                    {
                        clipboardString.Append("\r\n");
                    }
                }
            }

            for (j = row; j <= row + rowCount - 1; j++)
            {
                if (allColumns) // we are coping all row so include the row header
                {
                    result = Model.SpreadSerializer.GetRangeTextWithFlags(this, j, 0, 1, rowHeaderModel.ColumnCount, getValueOnly, true, false, false, "\r\n", "\t", null, false, false, false, false);
                    clipboardString.Append(result);
                    // Row header text is padded with one tab per row header column when empty,
                    // even with a single header column. That way data cells always start after the
                    // header part of the line.
                    if (result.Length == 0)
                    {
                        for (k = 0; k < rowHeaderModel.ColumnCount; k++)
                        {
                            clipboardString.Append("\t");
                        }
                    }
                }

                result = Model.SpreadSerializer.GetRangeTextWithFlags(this, j, column, 1, columnCount, getValueOnly, false, false, false, "\r\n", "\t", null, false, false, false, false);
                clipboardString.Append(result);
                if (result.Length == 0 && columnCount > 1)
                {
                    for (k = 0; k < columnCount; k++)
                    {
                        clipboardString.Append("\t");
                    }
                }

                if (!result.EndsWith("\r\n"))
                {
                    clipboardString.Append("\r\n");
                }
            }

            if (copyColumnFooter)
            {
                // The footer rows are counted with columnFooterDataModel, not with the sheet's
                // main data model.
                for (j = 0; j < columnFooterDataModel.RowCount; j++)
                {
                    result = Model.SpreadSerializer.GetRangeTextWithFlags(this, j, column, 1, columnCount, getValueOnly, false, false, true, "\r\n", "\t", null, false, false, false, false);
                    clipboardString.Append(result);
                    if (result.Length == 0 && columnCount > 1)
                    {
                        for (k = 0; k < columnCount; k++)
                        {
                            clipboardString.Append("\t");
                        }
                    }

                    if (!result.EndsWith("\r\n"))
                    {
                        clipboardString.Append("\r\n");
                    }
                }
            }

            return clipboardString.ToString();
        }

        /// <summary>
        /// This method clip sets the values in the cell bounded by row, column, rowCount,and columnCount to the value passed in.
        /// </summary>
        /// <param name="row">The zero-based row index in the cell range.</param>
        /// <param name="column">The zero-based column index in the cell range.</param>
        /// <param name="rowCount">The number of rows in the cell range.</param>
        /// <param name="columnCount">The number of columns in the cell range.</param>
        /// <param name="value">The object of items to be pasted to the cell range.</param>
        /// <param name="pasteOption">Specified paste option.</param>
        public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption)
        {
            // Pastes without row or column header handling; both flags are passed as false.
            SetClipSpecial(row, column, rowCount, columnCount, value, pasteOption, false, false);
        }

        /// <summary>
        /// This method clip sets the values in the cell bounded by row, column, rowCount,and columnCount to the value passed in.
        /// </summary>
        /// <param name="row">The zero-based row index in the cell range.</param>
        /// <param name="column">The zero-based column index in the cell range.</param>
        /// <param name="rowCount">The number of rows in the cell range.</param>
        /// <param name="columnCount">The number of columns in the cell range.</param>
        /// <param name="value">The object of items to be pasted to the cell range.</param>
        /// <param name="pasteOption">Specified paste option.</param>
        /// <param name="rowHeader">States whether to check the row count and the columns in the header of the column.</param>
        /// <param name="columnHeader">States whether to check the column count and the rows in the header of the column.</param>
        public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader)
        {
            // Ignoring empty strings, clearing the selection and filter bar handling are all
            // turned off in this overload.
            SetClipSpecialInternal(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, false, false, false);
        }
        /// <summary>
        /// This method clip sets the values in the cell bounded by row, column, rowCount,and columnCount to the value passed in.
        /// </summary>
        /// <param name="row">The zero-based row index in the cell range.</param>
        /// <param name="column">The zero-based column index in the cell range.</param>
        /// <param name="rowCount">The number of rows in the cell range.</param>
        /// <param name="columnCount">The number of columns in the cell range.</param>
        /// <param name="value">The object of items to be pasted to the cell range.</param>
        /// <param name="pasteOption">Specified paste option.</param>
        /// <param name="rowHeader">States whether to check the row count and the columns in the header of the column.</param>
        /// <param name="columnHeader">States whether to check the column count and the rows in the header of the column.</param>
        /// <param name="filterBar">States whether to check the column count and the rows in the Filter row.</param>
        public void SetClipSpecial(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool filterBar)
        {
            // Same as the overload above, except that the caller decides whether the filter bar is
            // involved.
            SetClipSpecialInternal(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, false, false, filterBar);
        }

        /// <summary>
        /// Internal form that lets the caller choose ignoreEmptyStrings and clearSelection but
        /// always keeps the filter bar out.
        /// </summary>
        internal void SetClipSpecialNoFilterBar(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool ignoreEmptyStrings, bool clearSelection)
        {
            SetClipSpecialInternal(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, ignoreEmptyStrings, clearSelection, false);
        }

        /// <summary>
        /// Single funnel for every SetClipSpecial variant. The remaining PasteCellInfoRange
        /// arguments are fixed here: two nulls, then true, then four falses.
        /// </summary>
        internal void SetClipSpecialInternal(int row, int column, int rowCount, int columnCount, object value, ClipboardPasteOptions pasteOption, bool rowHeader, bool columnHeader, bool ignoreEmptyStrings, bool clearSelection, bool filterbar)
        {
            PasteCellInfoRange(row, column, rowCount, columnCount, value, pasteOption, rowHeader, columnHeader, ignoreEmptyStrings, clearSelection, filterbar, null, null, true, false, false, false, false);
        }
    }
}
