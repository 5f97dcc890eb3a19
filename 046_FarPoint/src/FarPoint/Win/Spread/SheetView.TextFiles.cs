using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Text;

using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Internal Event Handlers

        /// <summary>
        /// Re-applies validation rules once an import has finished. It runs only while isValidating
        /// is set, and it clears that flag on every exit path, including a throw, so a second call
        /// does nothing until the flag is set again.
        /// </summary>
        internal void LoadValidationsAfterImport()
        {
            // The flag acts as a one-shot pending marker. Returning early here leaves the
            // calculation engine's reference style untouched.
            if (!isValidating) return;

            var book = this.Worksheet;
            // A1 is only a placeholder. When there is no worksheet, the finally block never reads
            // this value, because it restores the style only when book is non-null.
            var savedRefStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
            try
            {
                if (book != null)
                {
                    // The engine's reference style is shared by the whole workbook set. It is
                    // captured here so the finally block can put it back even if loading the rules
                    // throws.
                    savedRefStyle = book.WorkbookSet.CalculationEngine.ReferenceStyle;
                    // Validation rules are loaded in A1 style. Any other style active on the
                    // engine is switched off only for the duration of this call.
                    book.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
                }

                // This runs with the engine forced to A1, so the formulas read here are
                // interpreted in A1 style.
                ValidationsInternal.LoadAfterImport(null, true);
            }
            finally
            {
                // The flag is cleared before the style is restored. This keeps the pending state
                // from surviving a failed load and being retried with a half-applied rule set.
                isValidating = false;
                if (book != null)
                {
                    book.WorkbookSet.CalculationEngine.ReferenceStyle = savedRefStyle;
                }
            }
        }
        #endregion

        #region Internal Functions

        /// <summary>
        /// Re-parses conditional-format formulas against the current data model. This is a no-op
        /// when either model is missing, and also when the style model is not the default
        /// implementation or the data model lacks either expression interface.
        /// </summary>
        internal void SyncStyleExpressions()
        {
            if (StyleModel == null || DataModel == null) return;

            // Both expression interfaces are required on the data model. A model that supports
            // only one of them is skipped silently rather than parsed partially.
            if (StyleModel is DefaultSheetStyleModel && DataModel is IExpressionSupport &&
                DataModel is IExpressionSupport2)
            {
                ((DefaultSheetStyleModel)StyleModel).ParseConditionalFormulas(DataModel);
            }
        }

        /// <summary>
        /// Asks every chart hosted on this sheet to re-read its properties. Other contained drawing
        /// objects are left alone. An empty or null object list makes this a no-op.
        /// </summary>
        internal void UpdateChartProperties()
        {
            // The null check comes first because ContainedObjects can be null, and the Count test
            // would throw on it.
            if (this.DrawingContainer.ContainedObjects != null &&
                this.DrawingContainer.ContainedObjects.Count > 0)
            {
                // An index loop is used here because the collection is accessed by position.
                for (int i = 0; i < this.DrawingContainer.ContainedObjects.Count; i++)
                {
                    // Only SpreadChart instances are updated. Every other drawing type in the
                    // container is skipped.
                    if (this.DrawingContainer.ContainedObjects[i] is FarPoint.Win.Spread.Chart.SpreadChart)
                    {
                        ((FarPoint.Win.Spread.Chart.SpreadChart)this.DrawingContainer.ContainedObjects[i]).UpdateProperties();
                    }
                }
            }
        }

        /// <summary>
        /// parse data model formula
        /// </summary>
        /// <param name="recalculate"></param>
        public void LoadFormulas(bool recalculate)
        {
            // Public callers always force initialization. Internal callers can go through
            // LoadFormulasCore and pass false to skip it.
            LoadFormulasCore(recalculate, true);
        }

        /// <summary>
        /// Parses the formulas of the cell area, then the headers, the sheet corner and the column
        /// footer, in that order. The cell area and tables come first so that header and footer
        /// formulas are parsed after the cells they may refer to. The global local-support switch
        /// and the loading flag are restored on every exit. SuspendParseFormula is always cleared,
        /// whatever it was on entry.
        /// </summary>
        internal void LoadFormulasCore(bool recalculate, bool enforceInitialize)
        {
            // LocalSupport.ignoreLocalSupport is static, so its previous value must be saved and
            // restored here. Otherwise a throw would leave it changed for every other sheet.
            bool saveHide = LocalSupport.ignoreLocalSupport;
            // The previous value is saved rather than reset to false, so a nested call made during
            // an outer load leaves the outer load still marked as loading.
            var saveInitial = isLoadingFormulas;
            try
            {
                // Local support is honoured only while the sheet itself is loading. Outside a load
                // it is ignored for the parse. Example: when isLoading is false, the switch is set
                // to true.
                LocalSupport.ignoreLocalSupport = !isLoading;
                isLoadingFormulas = true;

                // Exactly one branch applies. A default data model parses its cell formulas. A
                // group data model has only footer formulas to load. Any other model type has no
                // cell formulas parsed here.
                if (DataModel is DefaultSheetDataModel)
                    ((DefaultSheetDataModel)DataModel).LoadFormulasInternal(recalculate, enforceInitialize);
                else if (DataModel is Model.GroupDataModel)
                    ((Model.GroupDataModel)DataModel).LoadFooterFormulas(recalculate);
                // Table formulas are refreshed after the cell formulas so that they see the newly
                // parsed cells.
                RefreshTables();

                // Header and corner models are handled only when they are default data models.
                // Custom header models are left unparsed.
                if (Models.ColumnHeaderData is DefaultSheetDataModel)
                    ((DefaultSheetDataModel)Models.ColumnHeaderData).LoadFormulas(recalculate);
                if (Models.RowHeaderData is DefaultSheetDataModel)
                    ((DefaultSheetDataModel)Models.RowHeaderData).LoadFormulas(recalculate);
                if (Models.SheetCornerData is DefaultSheetDataModel)
                    ((DefaultSheetDataModel)Models.SheetCornerData).LoadFormulas(recalculate);

                // The aggregation model is checked before SubDefaultSheetDataModel. If the order
                // were swapped and one type derives from the other, the aggregation-specific
                // loader would never run.
                if (Models.ColumnFooterData is AggregationDataModel)
                    ((AggregationDataModel)Models.ColumnFooterData).LoadFormulasInternal(recalculate);
                else if (Models.ColumnFooterData is SubDefaultSheetDataModel)
                    ((SubDefaultSheetDataModel)Models.ColumnFooterData).LoadFormulas(recalculate);
            }
            finally
            {
                // Restores the caller's loading state rather than clearing it, so nested loads do
                // not end an outer one early.
                isLoadingFormulas = saveInitial;
                // SuspendParseFormula is cleared unconditionally here, so any suspension requested
                // before this call does not outlive it.
                SuspendParseFormula = false;
                LocalSupport.ignoreLocalSupport = saveHide;
            }
        }

        /// <summary>
        /// Rebuilds table formulas when the data model is the default implementation. For any other
        /// model type this does nothing.
        /// </summary>
        internal void RefreshDataModel()
        {
            (this.dataModel as DefaultSheetDataModel)?.ResetTableFormulas();
        }

        /// <summary>
        /// Re-applies pending conditional-format expressions using the sheet's own reference style
        /// and the invariant culture. It does nothing unless expressionEcfPending is set, and it
        /// clears that flag only after a successful reset.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void LoadExpressionECF()
        {
            // The pending flag makes repeated calls cheap. Only the first call after the flag is
            // set does any work.
            if (!expressionEcfPending) return;
            // This assumes Worksheet and its Workbook are non-null. There is no guard as there is
            // in LoadValidationsAfterImport.
            var workbook = Worksheet.Workbook;
            var saveRefStyle = workbook.WorkbookSet.CalculationEngine.ReferenceStyle;
            // The shared engine style is switched only when it differs from this sheet's style.
            // That avoids writing to the workbook set when nothing needs to change.
            var changeRefStyle = (saveRefStyle != referenceStyle);
            try
            {
                if (changeRefStyle)
                    workbook.WorkbookSet.CalculationEngine.ReferenceStyle = referenceStyle;
                var formulaEngine = Worksheet.Workbook.FormulaEngine;
                // Formulas are parsed in the invariant culture so that separators and decimal
                // points do not depend on the user's locale. For example, 1.5 is read the same way
                // on every machine.
                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                var ee = this.Worksheet.ConditionalFormattingStore;
                // Only the sheet-level conditional formatting model knows how to reset each
                // format. Other model types are skipped, but the flag is still cleared.
                if (this.conditionalFormattingModel is SheetConditionalFormattingModel)
                    ((SheetConditionalFormattingModel)this.conditionalFormattingModel).ResetEachFormatting();
                // The default culture is restored before the flag is cleared. If
                // ResetEachFormatting throws, this line is skipped, and the explicit culture stays
                // set on the formula engine.
                GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                expressionEcfPending = false;
            }
            finally
            {
                // The reference style is restored in finally, so a failure while resetting formats
                // does not leave the whole workbook set in this sheet's style.
                if (changeRefStyle)
                    workbook.WorkbookSet.CalculationEngine.ReferenceStyle = saveRefStyle;
            }
        }

        /// <summary>
        /// When cross-sheet references are enabled on an owner, every other sheet of that owner
        /// rebuilds its table formulas. This sheet rebuilds its own once, at the end. With no views
        /// attached, nothing is refreshed, including this sheet.
        /// </summary>
        void RefreshCrossSheetReferences()
        {
            if (this.spreadViews != null && this.spreadViews.Count > 0)
            {
                foreach (var spreadView in this.spreadViews)
                {
                    // Views without an owner, or whose owner has cross-sheet references turned
                    // off, are skipped entirely.
                    if (((SpreadView)spreadView).Owner != null &&
                        ((SpreadView)spreadView).Owner.EnableCrossSheetReference)
                    {
                        foreach (SheetView sheet in ((SpreadView)spreadView).Sheets)
                        {
                            // This sheet is excluded inside the loop so that it is refreshed
                            // exactly once, after all views have been visited. A sheet shown in
                            // several views can be refreshed more than once by the loop.
                            if (!ReferenceEquals(sheet, this))
                                sheet.RefreshDataModel();
                        }
                    }
                }

                // This sheet is refreshed once views exist, even if none of their owners enables
                // cross-sheet references.
                RefreshDataModel();
            }
        }

        /// <summary>
        /// Recomputes footer aggregates only when the column footer is an aggregation model. Any
        /// other footer model is left as is.
        /// </summary>
        internal void RefreshFooterAggregation()
        {
            AggregationDataModel model = Models.ColumnFooterData as AggregationDataModel;
            if (model != null)
                model.RefreshAggregates();
        }
        #endregion

        #region Serialization

        /// <summary>
        /// This is a thin wrapper, so this class writes named values through the shared serializer
        /// format.
        /// </summary>
        private void WriteSerializedProperty(System.Xml.XmlTextWriter xtw, string name, object v)
        {
            SpreadSerializer.WriteSerializedValue(xtw, name, v);
        }

        /// <summary>
        /// Turns a property value into its stored text. The default serializer is tried first. The
        /// enum names below are used only when it returns null.
        /// </summary>
        private string SerializeProperty(object v)
        {
            var ret = Serializer.DefaultSerializeProp(v);
            if (ret == null)
            {
                // Only HeaderAutoText and OperationMode get a fallback name. Any other type the
                // default serializer cannot handle yields null.
                if ((v is FarPoint.Win.Spread.HeaderAutoText))
                {
                    switch ((FarPoint.Win.Spread.HeaderAutoText)v)
                    {
                        case HeaderAutoText.Blank:
                            // The written names are fixed strings, not produced by ToString.
                            // Renaming an enum member therefore does not change saved files, but
                            // adding a member requires a new case here or it serializes as null.
                            ret = "Blank";
                            break;
                        case HeaderAutoText.Numbers:
                            ret = "Numbers";
                            break;
                        case HeaderAutoText.Letters:
                            ret = "Letters";
                            break;
                    }
                }
                else if ((v is OperationMode))
                {
                    switch ((OperationMode)v)
                    {
                        case OperationMode.Normal:
                            ret = "Normal";
                            break;
                        case OperationMode.ReadOnly:
                            ret = "ReadOnly";
                            break;
                        case OperationMode.RowMode:
                            // RowMode is written as "Row", not as its member name.
                            ret = "Row";
                            break;
                        case OperationMode.SingleSelect:
                            ret = "SingleSelect";
                            break;
                        case OperationMode.MultiSelect:
                            ret = "MultiSelect";
                            break;
                        case OperationMode.ExtendedSelect:
                            ret = "ExtendedSelect";
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Turns stored text back into a value. The default deserializer is tried first, and its
        /// result is written back through the ref parameter as well as returned.
        /// </summary>
        private object DeserializeProperty(ref object v, string sv)
        {
            // v is replaced here, so the type checks below test the incoming value kept in orig.
            var orig = v;
            v = Serializer.DefaultDeserializeProp(v, sv);
            if (v != null) return v;
            if (orig is HeaderAutoText)
            {
                if (sv.Equals("Blank"))
                {
                    v = HeaderAutoText.Blank;
                }
                else if (sv.Equals("Numbers"))
                {
                    v = HeaderAutoText.Numbers;
                }
                else if (sv.Equals("Letters"))
                {
                    v = HeaderAutoText.Letters;
                }
            }
            else if (orig is OperationMode)
            {
                // These tests are independent ifs rather than else-ifs. That is harmless only
                // because the names are distinct and compared exactly, which means case matters.
                if (sv.Equals("Normal"))
                {
                    v = OperationMode.Normal;
                }
                if (sv.Equals("ReadOnly"))
                {
                    v = OperationMode.ReadOnly;
                }
                if (sv.Equals("Row") || sv.Equals("RowMode"))
                {
                    v = OperationMode.RowMode;
                }
                if (sv.Equals("SingleSelect"))
                {
                    v = OperationMode.SingleSelect;
                }
                if (sv.Equals("MultiSelect"))
                {
                    v = OperationMode.MultiSelect;
                }
                if (sv.Equals("ExtendedSelect"))
                {
                    v = OperationMode.ExtendedSelect;
                }
            }
            return v;
        }
        #endregion

        #region Text File

        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="textfileFlags">The mode in which to save the text file. TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFile(string fileName, TextFileFlags textFileFlags)
        {
            // Row and column -1 with the model's full counts select the whole sheet. The defaults
            // are tab-separated, no headers, and null row and cell delimiters.
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, fileName, textFileFlags,
                IncludeHeaders.None, null, "\t", null);
        }
        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="stream">A Stream indicating the storage location.</param>
        /// <param name="textfileFlags">The mode in which to save the text file. TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFile(Stream stream, TextFileFlags textFileFlags)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, stream, textFileFlags,
                IncludeHeaders.None, null, "\t", null);
        }
        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="FileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, fileName, textFileFlags,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }
        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="FileName">stream.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <param name="Unformatted">if this parameter is true, unformatted text file is saved.Otherwise, formatted text file is saved.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, stream, textFileFlags,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }
        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFile(string, TextFileFlags)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags) instead.")]
        public bool SaveTextFile(string fileName, bool unformatted)
        {
            // This legacy overload keeps the bool unformatted form instead of flags, with the same
            // tab-separated whole-sheet defaults.
            return SaveTextFile(fileName, unformatted, IncludeHeaders.None, null, "\t", null);
        }
        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="stream">file Stream.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFile(Stream, TextFileFlags)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags) instead.")]
        public bool SaveTextFile(Stream stream, bool unformatted)
        {
            return SaveTextFile(stream, unformatted, IncludeHeaders.None, null, "\t", null);
        }
        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="FileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <param name="IncludeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFile(string, TextFileFlags, IncludeHeaders, string, string, string)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, fileName, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(FileName, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        public bool SaveTextFile(string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool filterRows)
        {
            // Code page 0 asks for the system's default encoding. The trailing false and
            // filterRows are passed straight through to the range overload.
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, fileName, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), false, filterRows);
        }
        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="unformatted">if this parameter is true, unformatted text file is saved.Otherwise, formatted text file is saved.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFile(Stream, TextFileFlags, IncludeHeaders, string, string, string)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        public bool SaveTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, stream, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFile(Stream, TextFileFlags, IncludeHeaders, RowDelimiter, ColumnDelimiter, CellDelimiter) instead.")]
        public bool SaveTextFile(Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, bool filterRows)
        {
            return SaveTextFileRange(-1, -1, this.dataModel.RowCount,
                this.dataModel.ColumnCount, stream, unformatted,
                includeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), false, filterRows);
        }
        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags)
        {
            // This defaults to tab between columns, no headers, and null row and cell delimiters.
            // Encoding is the system default, because the six-argument overload passes code page
            // 0.
            LoadTextFile(fileName, textFileFlags, IncludeHeaders.None, null, "\t", null);
        }
        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="stream">A Stream indicating the storage location.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags)
        {
            LoadTextFile(stream, textFileFlags, IncludeHeaders.None, null, "\t", null);
        }

        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="FileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="IncludeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                // Each flag is tested with a bitwise mask, so several TextFileFlags can be
                // combined. Flags other than IgnoreStyles, IncludeFooters and IgnoreFormula are
                // not consulted when loading.
                SpreadSerializer.LoadTextFile(this, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.SaveFormulas) > 0);
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so callers see the serializer's original
                // exception and stack.
                throw;
            }
        }
        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="FileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="IncludeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <param name="encoding">The text encoding used for loading.</param>
        public void LoadTextFile(string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, encoding, (textFileFlags & TextFileFlags.SaveFormulas) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="IncludeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.SaveFormulas) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads and displays data from a text file based on the <see cref="TextFileType">type specified</see>.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="IncludeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</see> values</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <param name="encoding">The text encoding used for loading.</param>
        public void LoadTextFile(Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            try
            {
                SpreadSerializer.LoadTextFile(this, stream, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, encoding, (textFileFlags & TextFileFlags.SaveFormulas) > 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks start indexes and counts against the data model. -1 is accepted everywhere as
        /// meaning "all". Example: with 10 rows, row may be -1 through 9, and row 10 throws. Counts
        /// are not checked against the remaining size, only against -1.
        /// </summary>
        internal void ValidateRange(int row, int column, int rowCount, int columnCount)
        {
            // The message reports the last valid index, RowCount - 1. On an empty model that is
            // -1.
            if ((row < -1) || (dataModel.RowCount <= row))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if ((column < -1) || (dataModel.ColumnCount <= column))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            if (rowCount < -1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < -1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
        }

        /// <summary>
        /// Returns a copy of the range after checking it, or null when no range was given. Footers
        /// cannot be loaded into a range, so IncludeFooters is rejected before any index checks.
        /// </summary>
        private CellRange ValidateCellRange(CellRange cellRange, TextFileFlags textfileFlags)
        {
            if (cellRange == null)
            {
                return null;
            }
            else
            {
                // Despite its name, this tests the IncludeFooters flag.
                bool includeHeader = ((textfileFlags & TextFileFlags.IncludeFooter) > 0);
                if (includeHeader)
                {
                    throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.IsNotSupportLoadFooter"));
                }
                ValidateRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                // Guards against Row + RowCount overflowing int. Example: row 5 with RowCount
                // int.MaxValue - 2 would wrap, so it throws. A count of -1 means "to the end" and
                // skips this check.
                if ((cellRange.RowCount > -1) && (cellRange.Row > (int.MaxValue - cellRange.RowCount)))
                {
                    throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCellRangeRow"), int.MaxValue.ToString()));
                }
                if ((cellRange.ColumnCount > -1) && (cellRange.Column > (int.MaxValue - cellRange.ColumnCount)))
                {
                    throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCellRangeColumn"), int.MaxValue.ToString()));
                }

                // A new range is returned so that the serializer never holds the caller's
                // instance.
                return new CellRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
            }
        }
        /// <summary>
        /// Loads data from a text file.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags)
        {
            LoadTextFileRange(fileName, cellRange, textFileFlags, null, "\t", null);
        }
        /// <summary>
        /// Loads data from a text file.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFileRange(fileName, cellRange, textFileFlags, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }
        /// <summary>
        /// Loads data from a text file.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <param name="encoding">The text encoding used for loading.</param>
        public void LoadTextFileRange(string fileName, CellRange cellRange, TextFileFlags textFileFlags, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // A zero-sized range loads nothing and opens no file. This check dereferences
            // cellRange, so a null range throws here before ValidateCellRange can map it to null.
            if (cellRange.RowCount == 0 || cellRange.ColumnCount == 0)
            {
                return;
            }

            StreamReader sr = null;
            try
            {
                // Range loads never import header text. Headers are always None here, whatever the
                // flags say.
                IncludeHeaders ih = IncludeHeaders.None;
                sr = new StreamReader(fileName, encoding);
                // The whole file is read into memory before pasting, so the file is closed only
                // after all of its text has been taken in.
                string input = sr.ReadToEnd();
                // The range is validated only after the file has been read, so a bad range is
                // reported after a successful read.
                SpreadSerializer.PasteTextIntoSheet(this, (textFileFlags & TextFileFlags.Unformatted) > 0, ih, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, input, (textFileFlags & TextFileFlags.SaveFormulas) > 0, ValidateCellRange(cellRange, textFileFlags));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // sr stays null if the StreamReader constructor throws, for example when the file
                // is missing, so it is checked before disposing.
                if (sr != null)
                {
                    sr.Dispose();
                }
            }
        }
        /// <summary>
        /// Loads data from a stream.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags)
        {
            LoadTextFileRange(stream, cellRange, textFileFlags, null, "\t", null);
        }
        /// <summary>
        /// Loads data from a stream.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <param name="encoding">The text encoding used for loading.</param>
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            // Same zero-size early return as the file overload. The stream is not read at all in
            // that case.
            if (cellRange.RowCount == 0 || cellRange.ColumnCount == 0)
            {
                return;
            }

            try
            {
                IncludeHeaders ih = IncludeHeaders.None;
                // This reader is not disposed, so the caller's stream is left open.
                var sr = new StreamReader(stream, encoding);
                string input = sr.ReadToEnd();
                SpreadSerializer.PasteTextIntoSheet(this, (textFileFlags & TextFileFlags.Unformatted) > 0, ih, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, input, (textFileFlags & TextFileFlags.SaveFormulas) > 0, ValidateCellRange(cellRange, textFileFlags));
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads data from a stream.
        /// </summary>
        /// <param name="stream">file Stream</param>
        /// <param name="cellRange">A <see cref="CellRange">CellRange</see> object indicating the range to load.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the members of TextFileFlags.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        public void LoadTextFileRange(Stream stream, CellRange cellRange, TextFileFlags textFileFlags, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFileRange(stream, cellRange, textFileFlags, rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }
        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="row">The index of the beginning row to be saved. -1 indicates all.</param>
        /// <param name="column">The index of the beginning column row to be saved. -1 indicates all.</param>
        /// <param name="rowCount">The number of rows to be saved. -1 indicates all.</param>
        /// <param name="columnCount">The number of columns to be saved. -1 indicates all.</param>
        /// <param name="fileName">file name.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool ret = false;
            try
            {
                // Besides the loading flags, saving also honours UseQuoteStrings and SaveAll. The
                // encoding here is always the system default, code page 0.
                ret = SpreadSerializer.SaveTextFile(this, row, column, rowCount, columnCount, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.ForceCellDelimiter) > 0, Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.SaveFormulas) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }
            return ret;
        }

        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool ret = false;
            try
            {
                ret = SpreadSerializer.SaveTextFile(this, row, column, rowCount, columnCount, fileName, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.ForceCellDelimiter) > 0, encoding, (textFileFlags & TextFileFlags.SaveFormulas) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Saves the range of cell data as a text file with format specified by <see cref="TextFileFlags" />.
        /// </summary>
        /// <param name="row">The index of the beginning row to be saved. -1 indicates all.</param>
        /// <param name="column">The index of the beginning column row to be saved. -1 indicates all.</param>
        /// <param name="rowCount">The number of rows to be saved. -1 indicates all.</param>
        /// <param name="columnCount">The number of columns to be saved. -1 indicates all.</param>
        /// <param name="stream">A Stream indicating the storage location.</param>
        /// <param name="textfileFlags">TextFileFlags you can do a bitwise combination of the following members.</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool ret = false;
            try
            {
                // This is the stream counterpart of the file save. It goes through SaveTextStream
                // with the same flag mapping.
                ret = SpreadSerializer.SaveTextStream(this, row, column, rowCount, columnCount, stream, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.ForceCellDelimiter) > 0, Encoding.GetEncoding(0), (textFileFlags & TextFileFlags.SaveFormulas) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }
            return ret;
        }

        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, TextFileFlags textFileFlags, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool ret = false;
            try
            {
                ret = SpreadSerializer.SaveTextStream(this, row, column, rowCount, columnCount, stream, (textFileFlags & TextFileFlags.Unformatted) > 0, includeHeaders, (textFileFlags & TextFileFlags.IncludeFooter) > 0, rowDelimiter, columnDelimiter, cellDelimiter, (textFileFlags & TextFileFlags.ForceCellDelimiter) > 0, encoding, (textFileFlags & TextFileFlags.SaveFormulas) > 0, (textFileFlags & TextFileFlags.FilterRows) > 0);
            }
            catch (Exception)
            {
                throw;
            }
            return ret;
        }
        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="row">The index of the beginning row to be saved. -1 indicates all.</param>
        /// <param name="column">The index of the beginning column row to be saved. -1 indicates all.</param>
        /// <param name="rowCount">The number of rows to be saved. -1 indicates all.</param>
        /// <param name="columnCount">The number of columns to be saved. -1 indicates all.</param>
        /// <param name="fileName">file name.</param>
        /// <param name="unformatted">if this parameter is true, unformatted text file is saved.Otherwise, formatted text file is saved.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFileRange(int, int, int, int, string, TextFileFlags, IncludeHeaders, string, string, string)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool ret = false;
            try
            {
                // In this legacy path, footers, quoting and formula skipping are always off. Only
                // unformatted and the delimiters come from the caller.
                ret = SpreadSerializer.WriteTextFile(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, Encoding.GetEncoding(0), false);
            }
            catch (Exception)
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="row">The index of the beginning row to be saved. -1 indicates all.</param>
        /// <param name="column">The index of the beginning column row to be saved. -1 indicates all.</param>
        /// <param name="rowCount">The number of rows to be saved. -1 indicates all.</param>
        /// <param name="columnCount">The number of columns to be saved. -1 indicates all.</param>
        /// <param name="stream">file Stream</param>
        /// <param name="unformatted">if this parameter is true, unformatted text file is saved.Otherwise, formatted text file is saved.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFileRange(int, int, int, int, Stream, TextFileFlags, IncludeHeaders, string, string, string)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, Stream, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter) instead.")]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, Stream stream, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            bool ret = false;
            try
            {
                // Same fixed false options as the legacy file save, but written to the caller's
                // stream.
                ret = SpreadSerializer.WriteTextToStream(this, row, column, rowCount, columnCount, stream, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, Encoding.GetEncoding(0), false);
            }
            catch (Exception)
            {
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Saves the range of cell data as a text file.
        /// </summary>
        /// <param name="row">The index of the beginning row to be saved. -1 indicates all.</param>
        /// <param name="column">The index of the beginning column row to be saved. -1 indicates all.</param>
        /// <param name="rowCount">The number of rows to be saved. -1 indicates all.</param>
        /// <param name="columnCount">The number of columns to be saved. -1 indicates all.</param>
        /// <param name="fileName">file name.</param>
        /// <param name="unformatted">if this parameter is true, unformatted text file is saved.Otherwise, formatted text file is saved.</param>
        /// <param name="includeHeaders">A bitwise combination of one or more <see cref="IncludeHeaders">IncludeHeaders</param>
        /// <param name="rowDelimiter">The string which is used to separate rows.</param>
        /// <param name="columnDelimiter">The strings which are used to separate columns.</param>
        /// <param name="cellDelimiter">The string which are used to separate cells like an RFC4180 format.</param>
        /// <returns>If true, file saved. Otherwise, false.</returns>
        /// <seealso cref="SaveTextFileRange(int, int, int, int, string, TextFileFlags, IncludeHeaders, string, string, string, Encoding)"/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This method has been deprecated. Use SaveTextFileRange(Row, Column, RowCount, ColumnCount, FileName, TextFileFlags, IncludeHeaders, rowDelimiter, columnDelimiter, cellDelimiter, Encoding) instead.")]
        public bool SaveTextFileRange(int row, int column, int rowCount, int columnCount, string fileName, bool unformatted, IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            bool ret = false;
            try
            {
                // Identical to the legacy file save above, except that the caller chooses the
                // encoding.
                ret = SpreadSerializer.WriteTextFile(this, row, column, rowCount, columnCount, fileName, unformatted, includeHeaders, false, rowDelimiter, columnDelimiter, cellDelimiter, false, encoding, false);
            }
            catch (Exception)
            {
                throw;
            }

            return ret;
        }
        #endregion
    }
}
