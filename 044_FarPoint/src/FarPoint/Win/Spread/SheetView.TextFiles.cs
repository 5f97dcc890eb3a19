using System;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Xml;
using System.Text;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
    /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/TOP_CLASS1/ClassSyntax/*'/>
    /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/TOP_CLASS1/MAIN/*'/>
    public partial class SheetView
    {
        #region Method

        #region Internal

        /// <summary>
        /// Reloads the formulas of the cell data model, the column and row headers, the sheet
        /// corner and the column footer. The force argument is passed to every model;
        /// includeDependents reaches only the DefaultSheetDataModel cell model.
        /// </summary>
        internal void ReloadFormulas(bool force, bool includeDependents)
        {
            bool oldFLSFlags = LocalSupport.ignoreLocalSupport;
            // Saved so a nested reload does not clear the loading state of an outer reload when it
            // finishes.
            bool oldFormula = isLoadingFormulas;
            try
            {
                // Local formula support is ignored only while the sheet is not initializing. The
                // previous flag is restored in the finally block, so nested calls keep the
                // caller's setting.
                LocalSupport.ignoreLocalSupport = !isInitializing;

                // Marks the sheet as loading formulas for the whole reload, so the cell, header
                // and footer models below all see the same state.
                this.isLoadingFormulas = true;

                // load sheet data formulas
                if (this.DataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)this.DataModel).LoadFormulasInternal(force, includeDependents);
                }

                else if (this.DataModel is GroupDataModel)
                {
                    ((GroupDataModel)this.DataModel).LoadAggregationFormulas(force);
                }

                // Load formulas for headers
                RefreshTableLayouts();


                // Each header model is reloaded only when it is a DefaultSheetDataModel. Other
                // header model types keep their formulas untouched.
                if (Models.ColumnHeaderData is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)Models.ColumnHeaderData).LoadFormulas(force);
                }
                if (Models.RowHeaderData is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)Models.RowHeaderData).LoadFormulas(force);
                }
                if (Models.SheetCornerData is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)Models.SheetCornerData).LoadFormulas(force);
                }

                // An aggregation footer takes precedence over a plain footer model. Returning here
                // skips the SubDefaultSheetDataModel branch, and the finally block still runs.
                var aggregationData = Models.ColumnFooterData as AggregationDataModel;
                if (aggregationData != null)
                {
                    aggregationData.LoadFormulasCore(force);
                    return;
                }

                var footerData = Models.ColumnFooterData as SubDefaultSheetDataModel;
                if (footerData != null)
                    footerData.LoadFormulas(force);
            }
            finally
            {
                // SuspendParseFormula is always cleared on exit, whatever its value was before the
                // call. The other two flags are put back to their saved values.
                isLoadingFormulas = oldFormula;
                SuspendParseFormula = false;
                LocalSupport.ignoreLocalSupport = oldFLSFlags;
            }
        }

        /// <summary>
        /// Resets cached table state, but only when the data model is a DefaultSheetDataModel. Any
        /// other model type makes this a no-op.
        /// </summary>
        internal void RefreshDataModel()
        {
            DefaultSheetDataModel defaultSheetDataModel = dataModel as DefaultSheetDataModel;
            if (defaultSheetDataModel != null)
            {
                defaultSheetDataModel.ResetTableState();
            }
        }

        /// <summary>
        /// Load ExpressionConditionalFormatting.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void LoadExpressionECF()
        {
            // Work is done only when formulas are marked dirty. The flag is cleared only after a
            // successful load, so a load that throws stays dirty and is tried again on the next
            // call.
            if (formulaDirty)
            {
                GrapeCity.Spreadsheet.Win.SpreadWorkbook workbook = Worksheet.SpreadBook;
                GrapeCity.Spreadsheet.ReferenceStyle savedReferenceStyle = workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
                // The engine's reference style is shared by the whole workbook set. It is switched
                // to this sheet's style only for the load and is put back in the finally block.
                bool isReferenceStyleChanged = (savedReferenceStyle != referenceStyle);
                try
                {
                    // update reference style.
                    if (isReferenceStyleChanged)
                    {
                        workbook.WorkbookSet.CalculationEngine.ReferenceStyle = referenceStyle;
                    }
                    GrapeCity.CalcEngine.FormulaEngine fe = workbook.FormulaEngine;
                    // Conditional formatting expressions are parsed with the invariant culture, so
                    // decimal and list separators do not depend on the user's regional settings.
                    fe.SetExplicitCulture(CultureInfo.InvariantCulture);
                    var cfList = this.Worksheet.FormatConditionSet;
                    (this.conditionalFormatting as ConditionalFormattingHost)?.LoadExpressionFormulas();
                    // Reached only when the load succeeds. The engine goes back to its default
                    // culture before the dirty flag is cleared.
                    fe.RestoreDefaultCulture();
                    formulaDirty = false;
                }
                finally
                {
                    // update reference style.
                    if (isReferenceStyleChanged)
                    {
                        workbook.WorkbookSet.CalculationEngine.ReferenceStyle = savedReferenceStyle;
                    }
                }
            }
        }


        /// <summary>
        /// When any owner has cross-sheet references enabled, the other sheets in that owner reset
        /// their table state. This sheet is reset once at the end, even when no owner allows
        /// cross-sheet references, provided at least one view exists.
        /// </summary>
        private void UpdateCrossSheetReferences()
        {
            if (this.spreadViews != null && this.spreadViews.Count > 0)
            {
                foreach (FarPoint.Win.Spread.SpreadView spreadView in this.spreadViews)
                {
                    if (spreadView.Owner != null && spreadView.Owner.EnableCrossSheetReference)
                    {
                        foreach (FarPoint.Win.Spread.SheetView sheetView in spreadView.Sheets)
                        {
                            // This sheet is skipped inside the loop, so it is reset only once,
                            // after all views have been visited.
                            if (sheetView != this)
                            {
                                sheetView.RefreshDataModel();
                            }
                        }
                    }
                }
                this.RefreshDataModel();
            }
        }

        /// <summary>
        /// Refreshes footer aggregations only when the column footer model is an
        /// AggregationDataModel. Otherwise nothing happens.
        /// </summary>
        internal void RecalculateAggregations()
        {
            AggregationDataModel aggModel = Models.ColumnFooterData as AggregationDataModel;
            if (aggModel != null)
                aggModel.RefreshAggregations();
        }

        private void WriteSerializedProperty(XmlTextWriter writer, string prop, object value)
        {
            SpreadSerializer.WriteSerializedValue(writer, prop, value);
        }

        /// <summary>
        /// The default serializer is tried first. The enum switches run only when it returns null.
        /// An enum value without a matching case yields null.
        /// </summary>
        private string SerializePropertyValue(object value)
        {
            string prop = Serializer.DefaultSerializeProp(value);
            if (prop == null)
            {
                if (value is HeaderAutoText)
                {
                    switch ((HeaderAutoText)value)
                    {
                        case HeaderAutoText.Blank:
                            prop = "Blank";
                            break;
                        case HeaderAutoText.Numbers:
                            prop = "Numbers";
                            break;
                        case HeaderAutoText.Letters:
                            prop = "Letters";
                            break;
                    }
                }
                else if (value is OperationMode)
                {
                    switch ((OperationMode)value)
                    {
                        case OperationMode.Normal:
                            prop = "Normal";
                            break;
                        case OperationMode.ReadOnly:
                            prop = "ReadOnly";
                            break;
                        // RowMode is written as the text "Row" and not as the member name.
                        case OperationMode.RowMode:
                            prop = "Row";
                            break;
                        case OperationMode.SingleSelect:
                            prop = "SingleSelect";
                            break;
                        case OperationMode.MultiSelect:
                            prop = "MultiSelect";
                            break;
                        case OperationMode.ExtendedSelect:
                            prop = "ExtendedSelect";
                            break;
                    }
                }
            }
            return prop;
        }

        /// <summary>
        /// The result of the default deserializer is returned as soon as it is not null. In that
        /// case the value parameter is overwritten by that result.
        /// </summary>
        private object DeserializePropertyValue(ref object value, string prop)
        {
            object result = Serializer.DefaultDeserializeProp(value, prop);
            if (result != null)
                return value = result;

            if (value is HeaderAutoText)
            {
                if (prop.Equals("Blank"))
                    value = HeaderAutoText.Blank;
                else if (prop.Equals("Numbers"))
                    value = HeaderAutoText.Numbers;
                else if (prop.Equals("Letters"))
                    value = HeaderAutoText.Letters;
            }
            else if (value is OperationMode)
            {
                if (prop.Equals("Normal"))
                    value = OperationMode.Normal;
                if (prop.Equals("ReadOnly"))
                    value = OperationMode.ReadOnly;
                if (prop.Equals("RowMode"))
                    value = OperationMode.RowMode;
                if (prop.Equals("SingleSelect"))
                    value = OperationMode.SingleSelect;
                if (prop.Equals("MultiSelect"))
                    value = OperationMode.MultiSelect;
                if (prop.Equals("ExtendedSelect"))
                    value = OperationMode.ExtendedSelect;
            }
            return value;
        }

        #endregion

        #region SaveTextFile, LoadTextFile (Public)

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileA"]/*' />
        public bool SaveTextFile(string fileName, TextFileFlags textFileFlags)
        {
            // Row and column -1 together with the full row and column counts select the whole
            // sheet. Headers are excluded, tab separates columns, and the row and cell delimiters
            // are left null.
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, fileName, textFileFlags,
                IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileB"]/*' />
        public bool SaveTextFile(Stream stream, TextFileFlags textFileFlags)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, stream, textFileFlags,
                IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileC"]/*' />
        public bool SaveTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, fileName, textFileFlags,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileD"]/*' />
        public bool SaveTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, stream, textFileFlags,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(string fileName, bool unformatted)
        {
            // The bool overloads forward to the flag-less range save, so footers, row headers,
            // formulas and filtering are all off.
            return SaveTextFile(fileName, unformatted, IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(Stream stream, bool unformatted)
        {
            return SaveTextFile(stream, unformatted, IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, fileName, unformatted,
                 includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="filterRows">The filter rows.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter, bool filterRows)
        {
            // Encoding.GetEncoding(0) gives the system's default ANSI code page on the .NET
            // Framework. The text is therefore not written as UTF-8 unless an encoding is passed
            // in.
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, fileName, unformatted,
             includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, System.Text.Encoding.GetEncoding(0), false, filterRows);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, stream, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        /// <summary>
        /// The SaveTextFile method saves data in the sheet to a specified file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="unformatted">If <b>true</b>data is saved without formatting. </param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="filterRows">The filter rows.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders,  string rowDelimiter,
            string columnDelimiter, string cellDelimiter, bool filterRows)
        {
            return SaveTextFileRange(-1, -1, dataModel.RowCount, dataModel.ColumnCount, stream, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), false, filterRows);
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileA"]/*' />
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags)
        {
            // The short load overloads use the same defaults as the saves: no headers, tab between
            // columns, and null row and cell delimiters.
            LoadTextFile(fileName, textFileFlags, IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileB"]/*' />
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags)
        {
            LoadTextFile(stream, textFileFlags, IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileC"]/*' />
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                // Each TextFileFlags bit is tested separately. Unformatted, IncludeFooters and
                // ExportFormula become the serializer's boolean arguments, and any other bits are
                // ignored on load.
                SpreadSerializer.LoadTextFile(this, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0),
                    (textFileFlags & TextFileFlags.ExportFormula) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileD"]/*' />
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, encoding,
                    (textFileFlags & TextFileFlags.ExportFormula) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileE"]/*' />
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0),
                    (textFileFlags & TextFileFlags.ExportFormula) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The LoadTextFile method reads data from a specified file into a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileF"]/*' />
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, encoding,
                    (textFileFlags & TextFileFlags.ExportFormula) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region SaveTextFileRange, LoadTextFileRange (Public)

        /// <summary>
        /// Index -1 is allowed for row and column, and count -1 is allowed for the counts. An index
        /// must also be below the model's current count; for example, with 100 rows a row of 100
        /// throws, and the message reports 99 as the highest valid index.
        /// </summary>
        internal void ValidateRangeArguments(int row, int column, int rowCount, int columnCount)
        {
            if (row < -1 || this.dataModel.RowCount <= row) {
                throw new ArgumentOutOfRangeException("row", (object) row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (object) (this.dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || this.dataModel.ColumnCount <= column) {
                throw new ArgumentOutOfRangeException("column", (object) column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (object) (this.dataModel.ColumnCount - 1).ToString()));
            }
            if (rowCount < -1) {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < -1) {
                throw new ArgumentOutOfRangeException("columnCount");
            }
        }

        /// <summary>
        /// A null range gives null, which the serializer receives in place of a range. Footers
        /// cannot be loaded into a range, so IncludeFooters is rejected before the indexes are
        /// checked.
        /// </summary>
        private CellRange ValidateLoadRange(CellRange cellRange, TextFileFlags textFileFlags)
        {
            if (cellRange == null)
            {
                return null;
            }
            else
            {
                bool includeFooters = ((textFileFlags & TextFileFlags.IncludeFooters) > 0);
                if (includeFooters)
                {
                    throw new Exception(SpreadResources.Strings.GetString("RalraNo.IsNotSupportLoadFooter"));
                }
                else
                {
                    this.ValidateRangeArguments(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    // Checks that start plus count does not overflow int. For example, row 10 with
                    // RowCount int.MaxValue - 5 throws, because 10 > 5. A count of -1 skips the
                    // check.
                    if (cellRange.RowCount > -1 && cellRange.Row > int.MaxValue - cellRange.RowCount)
                    {
                        throw new Exception(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCellRangeRow"), int.MaxValue.ToString()));
                    }
                    if (cellRange.ColumnCount > -1 && cellRange.Column > int.MaxValue - cellRange.ColumnCount)
                    {
                        throw new Exception(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCellRangeColumn"), int.MaxValue.ToString()));
                    }
                    // A copy is returned, so the serializer never holds the caller's CellRange.
                    return new CellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }
            }
        }

        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeA"]/*' />
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags)
        {
            LoadTextFileRange(fileName, cellRange, textFileFlags, null, "\t", null);
        }

        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeB"]/*' />
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFileRange(fileName, cellRange, textFileFlags, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeC"]/*' />
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // A range with zero rows or zero columns loads nothing. The method returns before the
            // file is opened.
            if ((cellRange.RowCount == 0) || (cellRange.ColumnCount == 0)) return;
            // Loading into a range never reads header rows or header columns.
            IncludeHeaders includeHeaders = IncludeHeaders.None;
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileName, encoding);
                // The whole file is read into memory before any cell is written. A read failure
                // therefore leaves the sheet unchanged.
                string str = reader.ReadToEnd();
                SpreadSerializer.ApplyTextToSheet(this, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, str,
                    (textFileFlags & TextFileFlags.ExportFormula) > 0, ValidateLoadRange(cellRange, textFileFlags));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The reader, and the file it opened, is closed even when parsing or range checks
                // throw.
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeD"]/*' />
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags)
        {
            LoadTextFileRange(stream, cellRange, textFileFlags, null, "\t", null);
        }
        
        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeE"]/*' />
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // Zero rows or zero columns means there is nothing to load, so the stream is not read.
            if ((cellRange.RowCount == 0) || (cellRange.ColumnCount == 0)) return;
            IncludeHeaders includeHeaders = IncludeHeaders.None;

            try
            {
                // The reader is not disposed here, so the caller's stream stays open and remains
                // owned by the caller.
                StreamReader reader = new StreamReader(stream, encoding);
                // The stream is read from its current position to the end.
                string str = reader.ReadToEnd();
                SpreadSerializer.ApplyTextToSheet(this, (textFileFlags & TextFileFlags.Unformatted) > 0,
                    includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, str,
                    (textFileFlags & TextFileFlags.ExportFormula) > 0, ValidateLoadRange(cellRange, textFileFlags));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The LoadTextFileRange method reads data from a specified file into a range of cells in a sheet.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="LoadTextFileRangeF"]/*' />
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags,
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFileRange(stream, cellRange, textFileFlags, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileRangeA"]/*' />
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, 
            TextFileFlags textFileFlags, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool result = false;

            try
            {
                // TextFileFlags bits are mapped to separate booleans, including IncludeRowHeaders
                // and FilterRows, which are used only when saving. The encoding is the system
                // default ANSI code page.
                result = SpreadSerializer.SaveTextToFile(this, row, column, rowCount, columnCount, fileName,
                    (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                    rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.IncludeRowHeaders) > 0,
                    Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.ExportFormula)  > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileRangeD"]/*' />
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, 
            TextFileFlags textFileFlags, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool result = false;

            try
            {
                // This is the same mapping as the overload above, but uses the caller's encoding.
                result = SpreadSerializer.SaveTextToFile(this, row, column, rowCount, columnCount, fileName,
                   (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                   rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.IncludeRowHeaders) > 0,
                  encoding, (textFileFlags & TextFileFlags.ExportFormula) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileRangeB"]/*' />
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, 
            TextFileFlags textFileFlags, IncludeHeaders includeHeaders, 
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool result = false;

            try
            {
                // Writes to the caller's stream rather than to a file path. The flag mapping and
                // default encoding match the file overload.
                result = SpreadSerializer.SaveTextToStream(this, row, column, rowCount, columnCount, stream,
                   (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                   rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.IncludeRowHeaders) > 0,
                   Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.ExportFormula) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <include file='doc/SheetView.xml' path='OBJECTMODEL1/METHOD[@name="SaveTextFileRangeC"]/*' />
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool result = false;

            try
            {
                // Stream save with the caller's encoding. Every flag bit is mapped the same way as
                // in the file overloads.
                result = SpreadSerializer.SaveTextToStream(this, row, column, rowCount, columnCount, stream,
                   (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooters) > 0,
                   rowDelimiter, columnDelimiter, cellDelimiter,(textFileFlags & TextFileFlags.IncludeRowHeaders) > 0,
                  encoding, (textFileFlags & TextFileFlags.ExportFormula) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="fileName">StreamWriter object to hold the file data.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted,
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool result = false;

            try
            {
                // The obsolete bool overloads always pass false for footers and row headers. This
                // one also saves no formulas.
                result = SpreadSerializer.SaveTextFileEncoded(this, row, column, rowCount, columnCount, fileName, unformatted, 
                     includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, System.Text.Encoding.GetEncoding(0), false);
            }
            catch (Exception)
            {
                throw;
            }

            return result;

        }


        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, 
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool result = false;

            try
            {
                // The stream form of the obsolete save. Footers, row headers and formulas are off,
                // and the default ANSI encoding is used.
                result = SpreadSerializer.SaveTextStreamEncoded(this, row, column, rowCount, columnCount, stream, unformatted, 
                    includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, System.Text.Encoding.GetEncoding(0), false);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="fileName">StreamWriter object to hold the file data.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="encoding">Specifies encoding.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted,
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool result = false;

            try
            {
                // The same as the obsolete file save, with the caller's encoding and formulas
                // still off.
                result = SpreadSerializer.SaveTextFileEncoded(this, row, column, rowCount, columnCount, fileName, unformatted, 
                    includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, 
                    false, encoding, false);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="fileName">StreamWriter object to hold the file data.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="encoding">Specifies encoding.</param>
        /// <param name="saveFormulas">The save formulas.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted,
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas)
        {
            bool result = false;

            try
            {
                // The only obsolete file overload that passes saveFormulas through. Footers and
                // row headers stay off.
                result = SpreadSerializer.SaveTextFileEncoded(this, row, column, rowCount, columnCount, fileName, unformatted, 
                    includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter,  false, encoding, saveFormulas);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="fileName">StreamWriter object to hold the file data.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="encoding">Specifies encoding.</param>
        /// <param name="saveFormulas">The save formulas.</param>
        /// <param name="filterRows">The filter rows.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted,
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas, bool filterRows)
        {
            bool result = false;

            try
            {
                // The obsolete overloads that take filterRows route to SaveTextToFile rather than
                // to the Encoded variant, so that filtering can be applied.
                result = SpreadSerializer.SaveTextToFile(this, row, column, rowCount, columnCount, fileName, unformatted,
                    includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter,
                    false, encoding, saveFormulas, filterRows);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The SaveTextFileRange method saves data in a range of cells to a specified file.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="unformatted">true to set unformatted</param>
        /// <param name="includeHeaders">Specifies the headers to save to the file.</param>
        /// <param name="rowDelimiter">The delimiter to use between rows.</param>
        /// <param name="columnDelimiter">The delimiter to use between columns.</param>
        /// <param name="cellDelimiter">The delimiter to use between cells.</param>
        /// <param name="encoding">Specifies encoding.</param>
        /// <param name="saveFormulas">The save formulas.</param>
        /// <param name="filterRows">The filter rows.</param>
        [Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, 
            IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding, bool saveFormulas, bool filterRows)
        {
            bool result = false;

            try
            {
                // The stream equivalent. Footers and row headers stay off, while formulas and
                // filtering come from the caller.
                result = SpreadSerializer.SaveTextToStream(this, row, column, rowCount, columnCount, stream, unformatted, 
                    includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, 
                    false, encoding, saveFormulas, filterRows);
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }


        #endregion


        #endregion
    }
}
