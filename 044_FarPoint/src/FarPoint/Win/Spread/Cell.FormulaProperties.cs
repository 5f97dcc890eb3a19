/*
 * Implements the formula, error text, tag, note, span, style-name, and note-indicator properties
 * of a cell view that may cover a rectangle from (viewrow, viewcolumn) to (viewrow2, viewcolumn2).
 * Getters read only the anchor cell. Setters walk the rectangle, check each position with IsValid,
 * and then write through rowField and columnField to the data, span, or style model that the sheet
 * view supplies. Style-backed properties take one of three routes: a copy-on-write extend-data
 * entry per cell, a flagged modifier applied to the worksheet, or load-modify-save of the direct
 * style. Formula writes hold change events off and restore the saved calculation state in a
 * finally block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    #region Cell
    /// <summary>
    /// Cell is a view of a worksheet cell in the SpreadSheet control. It's used to control the appearence and contents of a cell.
    /// </summary>
    public partial class Cell
    {
        #region Implementation

        #region Text

        /// <summary>
        /// Parses text with the number formatter stored in the cell's extend data and writes the
        /// result to the data model, returning true. It returns false without writing when there is
        /// no style model, no extend data for the style id, no WinNumberFormatExtendData, or no
        /// formatter, or when the formatter reports that it does not support "Text". In that case
        /// the caller has to set the value some other way.
        /// </summary>
        private bool TrySetParsedValue(ISheetDataModel model, string text, WorksheetStyleModel styleModel, int Row, int Col)
        {
            GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData swiFormat;
            // Extend data is looked up by the style id of this exact position, so two cells that
            // share a style id share one formatter.
            if (styleModel != null && ExtendDataStore.TryGetNumberFormatExtendData(styleModel.GetStyleId(Row, Col), out swiFormat))
            {
                WinNumberFormatExtendData srNumberFormat = swiFormat as WinNumberFormatExtendData;
                if (srNumberFormat != null)
                {
                    string parseFormat = string.Empty;
                    IFormatProvider formatProvider = null;
                    IFormatter formatter = srNumberFormat.Formatter;
                    // A formatter that implements IPropertyAllowedSupport can opt out of text
                    // parsing; that counts as a miss, not as an error.
                    if (formatter == null || (formatter is IPropertyAllowedSupport && !((IPropertyAllowedSupport)formatter).IsPropertySupported("Text")))
                    {
                        return false;
                    }
                    // Saves the formatter's current parse format and provider, then clears them so
                    // that Parse below starts from an empty parse format. The saved pair is put
                    // back after parsing.
                    if ((formatter is IParseFormatSupport) && (sheetView.StyleModel is IParseFormatSupport))
                    {
                        IParseFormatSupport parseSupportFormatter = (IParseFormatSupport)formatter;
                        parseSupportFormatter.GetParseFormat(Row, Col, ref parseFormat, ref formatProvider);
                        parseSupportFormatter.SetParseFormat(Row, Col, string.Empty, null);
                    }
                    //Parse with current formmater   
                    object parsedValue = formatter.Parse(text);

                    // After parsing, the parse format now held by the formatter is moved into the
                    // style model for this cell, and the formatter gets back the pair saved before
                    // Parse. Without a parse-format-aware formatter, the style model's parse
                    // format for the cell is cleared instead.
                    if (formatter is IParseFormatSupport && styleModel != null)
                    {
                        IParseFormatSupport parseSupportFormatter = (IParseFormatSupport)formatter;
                        // WorksheetStyleModel converts to IParseFormatSupport without a cast, so
                        // this assignment cannot fail once styleModel is non-null.
                        IParseFormatSupport parseSupportStyle = styleModel;
                        string tmpNumberFormat = string.Empty;
                        IFormatProvider tmpformatProvider = null;
                        parseSupportFormatter.GetParseFormat(Row, Col, ref tmpNumberFormat, ref tmpformatProvider);
                        parseSupportFormatter.SetParseFormat(Row, Col, parseFormat, formatProvider);
                        parseSupportStyle.SetParseFormat(Row, Col, tmpNumberFormat, tmpformatProvider);
                    }
                    else if (styleModel != null)
                    {
                        IParseFormatSupport parseSupportStyle = styleModel;
                        parseSupportStyle.SetParseFormat(Row, Col, string.Empty, null);
                    }

                    // The value is written only after the parse-format bookkeeping, so a Parse
                    // exception leaves the cell value untouched.
                    model.SetValue(Row, Col, parsedValue);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves the editor and formatter for the anchor cell. When keepRenderer is set and the
        /// style model is a worksheet style model, they come from the sheet view's style format
        /// through StyleBridge. Otherwise they come from a freshly composed StyleInfo.
        /// </summary>
        private void GetEditorAndFormatter(ISheetStyleModel styleModel, bool keepRenderer, out IEditor editor, out IFormatter formatter)
        {
            if (keepRenderer)
            {
                // When forceRefresh is set, the model is expected to be a GroupStyleModel, and its
                // Target is used; any other model type makes this cast throw InvalidCastException.
                if (this.forceRefresh)
                {
                    styleModel = ((GroupStyleModel)styleModel).Target;
                }
                WorksheetStyleModel worksheetStyleModel = styleModel as WorksheetStyleModel;
                if (worksheetStyleModel != null)
                {
                    // styleFormat is a field passed by ref to both StyleBridge calls, so either
                    // call may replace the stored format, and the second call sees what the first
                    // left.
                    styleFormat = sheetView.GetStyleFormat(viewrow, viewcolumn);
                    editor = StyleBridge.GetEditor(ref this.styleFormat);
                    formatter = StyleBridge.GetFormatter(ref this.styleFormat);
                    return;
                }
            }
            StyleInfo layout = new StyleInfo();
            // The third argument is the row's position in the alternating-row cycle, so
            // AltRowCount must be nonzero. For example, AltRowCount 3 and viewrow 7 give alternate
            // index 1.
            styleModel.GetCompositeInfo(rowField, columnField, viewrow % styleModel.AltRowCount, layout);
            editor = layout.Editor;
            formatter = layout.Formatter;
        }

        #endregion

        #region Formula

        /// <summary>
        /// Returns or sets the formula to apply to this cell.  
        /// A formula string starts with an equal sign (=) and looks like a normal Microsoft Excel formula.
        /// </summary>
        [
        FpDescription("Cell.Formula"),
        NotifyParentProperty(true),
        Editor(typeof(FormulaEditor),
        typeof(System.Drawing.Design.UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string Formula
        {
            // Returns the anchor cell's formula, or an empty string when the position is invalid,
            // the model cannot hold expressions, or the cell has no formula. The result is never
            // null.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetDataModel dataModel = GetDataModel();
                    // always return the formula if provided
                    if (dataModel != null && dataModel is IExpressionSupport)
                    {
                        string formula = ((IExpressionSupport)dataModel).GetFormula(rowField, columnField);
                        if (formula != null)
                            return formula;
                    }
                }
                return string.Empty;
            }
            set
            {
                // Setter. It writes the same formula text to every valid cell of the rectangle. A
                // model with extended support and no mapped rows or columns takes a single range
                // call; otherwise the anchor is set first and the rest are set cell by cell with
                // change events suspended.
                ISheetDataModel dataModel = GetDataModel();
                if (dataModel != null && dataModel is IExpressionSupport && IsValid(viewrow, viewcolumn))
                {
                    bool suspend = sheetView.SupportsExcelSave(ExcelSaveFlags.NoFlagsSet);
                    IExtendedModelSupport model = dataModel as IExtendedModelSupport;
                    // Fast path: the whole rectangle goes to one SetFormula call in view
                    // coordinates, and the setter returns whether or not the bounds check passed.
                    if (model != null && !sheetView.HasMappedColumn && !sheetView.HasMappedRow)
                    {
                        // The end indices are compared with RowCount and ColumnCount using <=. A
                        // rectangle failing this check is dropped silently.
                        if (viewrow >= 0 && viewrow2 <= dataModel.RowCount && viewcolumn >= 0 && viewcolumn2 <= dataModel.ColumnCount)
                        {
                            model.SetFormula(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
                        }
                        return;
                    }
                    // Clearing a formula also clears the cell text when it begins with an error
                    // literal, compared case-insensitively in the invariant culture. For example,
                    // Text "#value!" matches "#VALUE!" on its first 7 characters and is set to
                    // null. Text "#N" is shorter than every literal and is kept.
                    if (value == null)
                    {
                        string[] aErrValues = new string[] 
                        { 
                            "#DIV/0!",
                            "#NAME?",
                            "#N/A",
                            "#NULL!",
                            "#NUM!",
                            "#REF!",
                            "#VALUE!"
                        };
                        for (int i = 0; i < aErrValues.Length; ++i)
                        {
                            // The length guard comes first because String.Compare with a substring
                            // length would otherwise read past the end of a shorter Text.
                            if (aErrValues[i].Length <= Text.Length
                                && String.Compare(Text, 0, aErrValues[i], 0, aErrValues[i].Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                Text = null;
                                break;
                            }
                        }
                    }

                    DefaultSheetDataModel defSheetDataModel = (dataModel as DefaultSheetDataModel);

                    bool oldSuspend, suspendForFormula;
                    // Saves CalcController.p_d, SuspendFireChanged, and calcContext.p_b so the
                    // finally block can restore them. p_b is forced to true for the duration of
                    // the write.
                    if (defSheetDataModel != null)
                    {
                        suspendForFormula = defSheetDataModel.CalcController.p_d;
                        oldSuspend = defSheetDataModel.SuspendFireChanged;
                        suspend = defSheetDataModel.calcContext.p_b;
                        defSheetDataModel.calcContext.p_b = true;
                    }
                    else
                    {
                        // Non-default models have no such state to save or restore, so all three
                        // flags start false and the finally block does nothing.
                        suspend = oldSuspend = suspendForFormula = false;   // avoid uninitial warning of ccompiler
                    }

                    try
                    {
                        if (defSheetDataModel != null)
                        {
                            // Change events are suspended inside the try, so they are re-enabled
                            // even if SetFormula throws.
                            defSheetDataModel.SuspendFireChanged = true;
                        }

                        ((IExpressionSupport)dataModel).SetFormula(rowField, columnField, value);

                        // The anchor was already written above and is skipped here. Each other
                        // position is written only when IsValid(i, j) returns true, and only then
                        // are rowField and columnField read.
                        for (int i = viewrow; i <= viewrow2; i++)
                        {
                            for (int j = viewcolumn; j <= viewcolumn2; j++)
                            {
                                if (IsValid(i, j))
                                {
                                    if (i != viewrow || j != viewcolumn)
                                    {
                                        if (model != null)
                                        {
                                            // With extended support, each extra cell is set as a
                                            // one-cell range (the same row and column passed as
                                            // start and end).
                                            model.SetFormula(rowField, columnField, rowField, columnField, value);
                                        }
                                        else
                                        {
                                            ((IExpressionSupport)dataModel).SetFormula(rowField, columnField, value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Restores the saved suspend state in reverse of how it was taken. m_aq is
                        // called only when CalcController.p_d was true on entry.
                        if (defSheetDataModel != null)
                        {
                            defSheetDataModel.SuspendFireChanged = oldSuspend;
                            defSheetDataModel.calcContext.p_b = suspend;
                            if (suspendForFormula)
                            {
                                defSheetDataModel.calcContext.m_aq();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false during CodeDom serialization when the anchor cell lies in an array
        /// formula, so that cell's formula is not written as a plain Formula. Otherwise it returns
        /// true when Formula is non-empty.
        /// </summary>
        internal bool ShouldSerializeFormula()
        {
            // The result of IsValid is ignored. The call precedes the reads of rowField and
            // columnField below.
            IsValid(viewrow, viewcolumn);
            GrapeCity.Spreadsheet.Worksheet ws = GetWorksheetHandle();
            if (this.IsInCodeDomSerialize && ws != null && ws.ContainArrayFormula(rowField, columnField, 1, 1))
            {
                return false;
            }
            return !string.IsNullOrEmpty(Formula);
        }

        /// <summary>
        /// Returns or sets the array formula to apply to this cell range.  
        /// A formula string starts with an equal sign (=) and looks like a normal Microsoft Excel formula.
        /// </summary>
        [
        FpDescription("Cell.Formula"),
        NotifyParentProperty(true),
        Editor(typeof(FormulaEditor),
        typeof(System.Drawing.Design.UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string FormulaArray
        {
            // Reads back through Formula, so an array-formula cell reports the same text as a
            // plain formula.
            get
            {
                return Formula;
            }
            set
            {
                // Array formulas are rejected for footers, column headers, row headers, and the
                // sheet corner before the data model is touched, each with its own resource
                // message.
                if (columnFooter)
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.NotSupportInColumnFooter"));
                }
                if (columnheader)
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.NotSupportInColumnHeader"));
                }
                if (rowheader)
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.NotSupportInRowHeader"));
                }
                if (sheetCorner)
                {
                    throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.NotSupportInSheetCorner"));
                }

                ISheetDataModel dataModel = GetDataModel();
                // Nothing happens when the model cannot hold expressions or when IsMapped2 reports
                // a mapped cell.
                if (dataModel != null && dataModel is IExpressionSupport && !IsMapped2())
                {
                    if (dataModel is WorksheetDataModel)
                    {
                        // A worksheet model refuses array formulas while any row or column is
                        // mapped and otherwise receives the whole rectangle in view coordinates in
                        // one call.
                        if (sheetView.HasMappedColumn || sheetView.HasMappedRow)
                        {
                            throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
                        }
                        ((WorksheetDataModel)dataModel).SetFormulaArray(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
                        return;
                    }
                    if (dataModel is AggregationDataModel && columnFooter)
                    {
                        if (sheetView.HasMappedColumn)
                        {
                            throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
                        }
                        ((AggregationDataModel)dataModel).SetFormulaArray2(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
                    }
                }
            }
        }

        /// <summary>
        /// Array formulas are never serialized through CodeDom and always otherwise.
        /// </summary>
        internal bool ShouldSerializeFormulaArray()
        {
            return !this.IsInCodeDomSerialize;
        }

        /// <summary>
        /// Returns the worksheet behind the cell's data model: the model's _worksheet for a
        /// WorksheetDataModel, or footerSheet for a footer cell on an AggregationDataModel. It
        /// returns null for any other model, and callers such as ShouldSerializeFormula check for
        /// that.
        /// </summary>
        internal SpreadWorksheetAdapter GetWorksheetHandle()
        {
            ISheetDataModel dataModel = GetDataModel();

            if (dataModel is WorksheetDataModel)
            {
                return ((WorksheetDataModel)dataModel)._worksheet;

            }
            if (columnFooter && dataModel is AggregationDataModel)
            {
                return ((AggregationDataModel)dataModel).footerSheet;
            }
            return null;
        }

        #endregion

        #region ErrorText

        /// <summary>
        /// Gets and sets the error message that the SpreadSheet displays when an error is encountered.
        /// </summary>
        [
        DefaultValue(null),
        TypeConverter(typeof(System.ComponentModel.StringConverter)),
        FpDescription("Cell.ErrorText")
        ]
        public string ErrorText
        {
            // The public property forwards to a virtual core, so a derived cell type can change
            // the behavior without changing the public surface.
            get { return ErrorTextCore; }
            set { ErrorTextCore = value; }
        }

        internal virtual string ErrorTextCore
        {
            // Returns null when the position is invalid or the model does not implement
            // IErrorTextSupport.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    IErrorTextSupport model = GetDataModel() as IErrorTextSupport;
                    if (model != null)
                    {
                        return model.GetCellErrorText(rowField, columnField);
                    }
                }
                return null;
            }
            set
            {
                // Sets the same error text on every valid cell of the rectangle, and does nothing
                // when the model lacks IErrorTextSupport.
                IErrorTextSupport model = GetDataModel() as IErrorTextSupport;
                if (model != null)
                {
                    for (int row = viewrow; row <= viewrow2; row++)
                    {
                        for (int col = viewcolumn; col <= viewcolumn2; col++)
                        {
                            // String != compares by value, so a cell that already holds equal text
                            // is not written again. A null value is written to any cell that has
                            // text.
                            if (IsValid(row, col)
                                // We check to be sure the current error text is not the error text
                                // we're attempting to set. 
                                && value != model.GetCellErrorText(rowField, columnField)
                                )
                            {
                                model.SetCellErrorText(rowField, columnField, value);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Tag

        /// <summary>
        /// Gets or sets the application-defined data attached to the cell.
        /// </summary>
        [
        DefaultValue(null),
        TypeConverter(typeof(System.ComponentModel.StringConverter)),
        FpDescription("Cell.Tag")
        ]
        public object Tag
        {
            get { return TagCore; }
            set { TagCore = value; }
        }

        internal virtual object TagCore
        {
            // Returns the anchor cell's tag, or null for an invalid position.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetDataModel dataModel = GetDataModel();
                    return dataModel.GetTag(rowField, columnField);
                }
                return null;
            }
            set
            {
                // Every valid cell in the rectangle receives the same tag object reference.
                ISheetDataModel dataModel = GetDataModel();
                if (dataModel != null)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        for (int j = viewcolumn; j <= viewcolumn2; j++)
                        {
                            if (IsValid(i, j))
                                dataModel.SetTag(rowField, columnField, value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Note

        /// <summary>
        /// Gets or sets the note text of the cell.
        /// </summary>
        [
        DefaultValue(""),
        FpDescription("Cell.Note"),
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
        ]
        public string Note
        {
            get { return NoteCore; }
            set { NoteCore = value; }
        }

        internal virtual string NoteCore
        {
            // A missing note is reported as an empty string, as is an invalid position, so callers
            // never see null.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetDataModel dataModel = GetDataModel();
                    string s = dataModel.GetNote(rowField, columnField);
                    if (s == null)
                    {
                        return string.Empty;
                    }
                    return s;
                }
                return string.Empty;
            }
            set
            {
                // Writes the note to each valid cell. Afterwards, notes are refreshed only for
                // data-area cells and only when AutoUpdateNotes is on; headers, footers, and the
                // corner keep their note without a display update.
                ISheetDataModel dataModel = GetDataModel();
                if (dataModel != null)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        for (int j = viewcolumn; j <= viewcolumn2; j++)
                        {
                            if (IsValid(i, j))
                            {
                                dataModel.SetNote(rowField, columnField, value);
                                if (!sheetCorner && !rowheader && !columnheader && !columnFooter && sheetView.AutoUpdateNotes)
                                {
                                    // The refresh uses the view coordinates (i, j), while the note
                                    // is stored at the model coordinates.
                                    sheetView.UpdateNotes(i, j, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Column colspan

        /// <summary>
        /// Returns or sets the number of columns this cell spans.
        /// </summary>
        /// <value></value>
        [
        FpDescription("Cell.ColumnSpan"),
        DefaultValue(1)
        ]
        public int ColumnSpan
        {
            get { return ColumnSpanCore; }
            set { ColumnSpanCore = value; }
        }

        internal virtual int ColumnSpanCore
        {
            // Reports the width only for the cell at the top-left of a span. A cell inside another
            // cell's span, or with no span, reports 1.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetSpanModel spanModel = GetSpanModel();
                    CellRange range = spanModel.Find(rowField, columnField);
                    if (range != null && range.Row == rowField && range.Column == columnField)
                    {
                        return range.ColumnCount;
                    }
                }
                return 1;
            }
            set
            {
                // Values of zero or less, and invalid positions, are ignored.
                if (IsValid(viewrow, viewcolumn) && 0 < value)
                {
                    ISheetSpanModel spanModel = GetSpanModel();
                    CellRange range = spanModel.Find(rowField, columnField);
                    if (range != null)
                    {
                        // A span that covers this cell but starts elsewhere is treated as no span,
                        // so the setter creates a new span anchored here instead of resizing the
                        // other one.
                        if (range.Row != rowField || range.Column != columnField)
                        {
                            range = null;
                        }
                    }
                    // Setting 1 on a span one row high removes it. For a taller span, width 1
                    // either resizes it below when its width differs or leaves it alone; setting 1
                    // with no span also does nothing.
                    if (value == 1 && range != null && range.RowCount == 1)
                    {
                        spanModel.Remove(rowField, columnField);
                    }
                    else if (range != null && range.ColumnCount != value)
                    {
                        // Resizes an existing span while keeping its height. Every span anchored
                        // inside the new area is removed first. For example, a 2x1 span at (2,3)
                        // set to 3 clears rows 2-3, columns 3-5 and adds a 2x3 span.
                        RemoveSpanRange(spanModel,
                            rowField,
                             columnField,
                              rowField + range.RowCount - 1,
                               columnField + value - 1);
                        spanModel.Add(rowField, columnField, range.RowCount, value);
                    }
                    else if (value != 1)
                    {
                        // Creates a span where none was anchored, one row high. For example, value
                        // 4 at (5,0) clears (5,0) to (5,3) and adds a 1x4 span.
                        int rc = range == null ? 1 : range.RowCount;
                        RemoveSpanRange(spanModel,
                            rowField,
                            columnField,
                             rowField + rc - 1,
                              columnField + value - 1);
                        spanModel.Add(rowField, columnField, rc, value);
                    }
                }
            }
        }

        /// <summary>
        /// Calls Remove for every position in the inclusive rectangle. This removes any span
        /// anchored at one of those cells, so a new span can be added without overlapping.
        /// </summary>
        internal void RemoveSpanRange(ISheetSpanModel spanModel, int firstRowField, int firstColumnField, int lastRowField, int lastColumnField)
        {
            for (int r = firstRowField; r <= lastRowField; r++)
            {
                for (int c = firstColumnField; c <= lastColumnField; c++)
                {
                    spanModel.Remove(r, c);
                }
            }
        }

        #endregion

        #region Row rowspan

        /// <summary>
        /// Returns or sets the number of rows this cell spans.
        /// </summary>
        /// <value></value>
        [
        FpDescription("Cell.RowSpan"),
        DefaultValue(1)
        ]
        public int RowSpan
        {
            get { return RowSpanCore; }
            set { RowSpanCore = value; }
        }

        internal virtual int RowSpanCore
        {
            get
            {
                // Reports the height only for the top-left cell of a span and 1 for every other
                // cell, the same way as the column-span getter.
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetSpanModel spanModel = GetSpanModel();
                    CellRange range = spanModel.Find(rowField, columnField);
                    if (range != null && range.Row == rowField && range.Column == columnField)
                    {
                        return range.RowCount;
                    }
                }
                return 1;
            }
            set
            {
                // Mirrors the column-span setter with rows and columns swapped. Zero, negative
                // values, and invalid positions are ignored, and a span anchored elsewhere counts
                // as none.
                if (IsValid(viewrow, viewcolumn) && 0 < value)
                {
                    ISheetSpanModel spanModel = GetSpanModel();
                    CellRange range = spanModel.Find(rowField, columnField);
                    if (range != null)
                    {
                        if (range.Row != rowField || range.Column != columnField)
                        {
                            range = null;
                        }
                    }
                    // Height 1 removes a span only when it is one column wide. A wider span with a
                    // different height is resized below; otherwise nothing changes.
                    if (value == 1 && range != null && range.ColumnCount == 1)
                    {
                        spanModel.Remove(rowField, columnField);
                    }
                    else if (range != null && range.RowCount != value)
                    {
                        // Keeps the existing width and clears every span anchored in the new area
                        // before adding. For example, a 1x2 span at (4,1) set to 3 clears rows
                        // 4-6, columns 1-2 and adds a 3x2 span.
                        RemoveSpanRange(spanModel,
                            rowField,
                            columnField,
                             rowField + value - 1,
                              columnField + range.ColumnCount - 1);
                        spanModel.Add(rowField, columnField, value, range.ColumnCount);
                    }
                    else if (value != 1)
                    {
                        // With no span anchored here, the new span is one column wide.
                        int cc = range == null ? 1 : range.ColumnCount;
                        RemoveSpanRange(spanModel,
                            rowField,
                            columnField,
                             rowField + value - 1,
                              columnField + cc - 1);
                        spanModel.Add(rowField, columnField, value, cc);
                    }
                }
            }
        }

        #endregion

        #region StyleName

        /// <summary>
        /// Returns or sets the name of an explicit style defined for this cell.
        /// </summary>
        [
        FpDescription("Cell.StyleName"),
        DefaultValue(""),
        TypeConverter(typeof(FarPoint.Win.Spread.StyleNameConverter)),
        RefreshProperties(RefreshProperties.All)
        ]
        public string StyleName
        {
            get { return StyleNameCore; }
            set { StyleNameCore = value; }
        }

        internal virtual string StyleNameCore
        {
            get
            {
                // Returns only the name set directly on the anchor cell. It returns an empty
                // string for an invalid position or a style model without named-style support.
                ISheetStyleModel styleModel = GetStyleModel();
                if (IsValid(viewrow, viewcolumn) && styleModel is INamedStyleSupport)
                {
                    return ((INamedStyleSupport)styleModel).GetDirectName(rowField, columnField);
                }
                return string.Empty;
            }
            set
            {
                // Assigns the same direct name to each valid cell, and does nothing when the style
                // model lacks named-style support.
                ISheetStyleModel styleModel = GetStyleModel();
                if (styleModel is INamedStyleSupport)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        for (int j = viewcolumn; j <= viewcolumn2; j++)
                        {
                            if (IsValid(i, j))
                                ((INamedStyleSupport)styleModel).SetDirectName(rowField, columnField, value);
                        }
                    }
                }
            }
        }
        #endregion

        #region ParentStyleName

        /// <summary>
        /// Returns or sets the name of the parent style for this cell.
        /// </summary>
        [
        FpDescription("Cell.ParentStyleName"),
        TypeConverter(typeof(FarPoint.Win.Spread.ParentStyleNameConverter)),
        RefreshProperties(RefreshProperties.All)
        ]
        public string ParentStyleName
        {
            get { return ParentStyleNameCore; }
            set { ParentStyleNameCore = value; }
        }

        internal virtual string ParentStyleNameCore
        {
            get
            {
                // With extend data, the parent comes from the CellStyleInfo stored under the
                // cell's style id, or an empty string when there is none. Without it, the direct
                // style is loaded into styleInfo and its Parent is returned.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData swiStyle;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out swiStyle))
                        {
                            CellStyleInfo srStyle = swiStyle as CellStyleInfo;
                            if (srStyle != null && srStyle.HasParent())
                            {
                                return srStyle.Parent;
                            }
                        }
                        return string.Empty;
                    }
                    else
                    {
                        //slow getting
                        this.LoadDirectStyle();
                    }
                }
                // An invalid position skips both lookups and returns whatever Parent styleInfo
                // currently holds.
                return this.styleInfo.Parent;
            }
            set
            {
                // Setter with three routes. Per-cell styles use copy-on-write extend data.
                // Otherwise the new parent is applied through a flagged modifier, or, without
                // extend data, through the direct style of each cell.
                if (this.useExtendData)
                {
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    CellStyleInfo newStyle;

                    ISheetStyleModel styleModel = this.GetStyleModel();

                    if (this.HasPerCellStyle)
                    {
                        for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                        {
                            for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                            {
                                if (IsValid(rowOffset, colOffset))
                                {
                                    int extendId = GetStyleId();
                                    int newId = extendId;

                                    // The stored style is cloned before Parent is changed, so the
                                    // entry under extendId is left as it was. When the parent
                                    // already matches, newId stays equal to extendId.
                                    if (ExtendDataStore.TryGetExtendData(extendId, out extendData))
                                    {
                                        newStyle = extendData as CellStyleInfo;
                                        if (!newStyle.HasParent() || newStyle.Parent != value)
                                        {
                                            newStyle = newStyle.CloneInternal() as CellStyleInfo;
                                            newStyle.Parent = value;
                                            // SetExtendData returns the id to use from now on.
                                            // ApplyStyleId below moves this cell from extendId to
                                            // that id, passing the same flag value that the
                                            // modifier route uses.
                                            newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                        }
                                    }
                                    else
                                    {
                                        // A cell with no extend data yet gets a new style that
                                        // carries only the parent.
                                        newStyle = new CellStyleInfo();
                                        newStyle.Parent = value;
                                        newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                    }

                                    // ReLink extendId
                                    sheetView.Worksheet.ApplyStyleId(rowField, columnField, extendId, newId, styleModel, forceRefresh, 0x400, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // One style object carrying only the parent is shared by every application
                        // of the modifier. The flag passed with it selects the parent setting.
                        newStyle = new CellStyleInfo();
                        newStyle.Parent = value;

                        GrapeCity.Spreadsheet.Worksheet ws = GetTargetWorksheet();
                        GrapeCity.Spreadsheet.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(newStyle, 0x400);

                        // With view indexes, each valid position is applied as a one-cell
                        // rectangle in model coordinates. Otherwise the view rectangle is passed
                        // in one call.
                        if (sheetView.HasViewIndexes)
                        {
                            for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                            {
                                for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                                {
                                    if (IsValid(rowOffset, colOffset))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ws.ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                        }
                    }
                }
                else
                {
                    // Without extend data, each valid cell is loaded, changed, and saved
                    // separately; the order matters because styleInfo holds one cell's style at a
                    // time.
                    for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                    {
                        for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                        {
                            if (IsValid(rowOffset, colOffset))
                            {
                                // slow getting
                                this.LoadDirectStyle();
                                // change the parent name
                                this.styleInfo.Parent = value;
                                // slow setting
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Note

        /// <summary>
        /// Returns or sets the color of the note indicator.
        /// </summary>
        [FpDescription("Cell.NoteIndicatorColor")]
        public Color NoteIndicatorColor
        {
            get { return BackColor2; }
            set { BackColor2 = value; }
        }

        internal virtual Color BackColor2
        {
            get
            {
                // With extend data, the stored color for the style id is returned, or
                // CellStyleInfo.DefaultNoteIndicatorColor when none is set. Without extend data,
                // the direct style is loaded first.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData swiNoteIndicate;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out swiNoteIndicate))
                        {
                            CellStyleInfo srNoteIndicate = swiNoteIndicate as CellStyleInfo;
                            if (srNoteIndicate != null && srNoteIndicate.HasNoteIndicatorColor())
                            {
                                return srNoteIndicate.NoteIndicatorColor;
                            }
                        }
                        return CellStyleInfo.DefaultNoteIndicatorColor;
                    }
                    else
                    {
                        //slow getting
                        this.LoadDirectStyle();
                    }
                }
                return this.styleInfo.NoteIndicatorColor;
            }
            set
            {
                // Follows the same three routes as the parent-style setter, with the color flag
                // value. It also sends a style-change notification in the modifier route.
                if (this.useExtendData)
                {
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    CellStyleInfo newStyle;

                    ISheetStyleModel styleModel = this.GetStyleModel();

                    if (this.HasPerCellStyle)
                    {
                        for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                        {
                            for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                            {
                                if (IsValid(rowOffset, colOffset))
                                {
                                    int extendId = GetStyleId();
                                    int newId = extendId;

                                    if (ExtendDataStore.TryGetExtendData(extendId, out extendData))
                                    {
                                        newStyle = extendData as CellStyleInfo;
                                        // The existing style is cloned only when its color is
                                        // missing or different. An equal color keeps the old id,
                                        // and ApplyStyleId still runs with matching old and new
                                        // ids.
                                        if (!newStyle.HasNoteIndicatorColor() || newStyle.NoteIndicatorColor != value)
                                        {
                                            newStyle = newStyle.CloneInternal() as CellStyleInfo;
                                            newStyle.NoteIndicatorColor = value;
                                            newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                        }
                                    }
                                    else
                                    {
                                        newStyle = new CellStyleInfo();
                                        newStyle.NoteIndicatorColor = value;
                                        newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                    }

                                    // ReLink extendId
                                    sheetView.Worksheet.ApplyStyleId(rowField, columnField, extendId, newId, styleModel, forceRefresh, 0x2000, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        newStyle = new CellStyleInfo();
                        newStyle.NoteIndicatorColor = value;

                        GrapeCity.Spreadsheet.Worksheet ws = GetTargetWorksheet();
                        GrapeCity.Spreadsheet.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(newStyle, 0x2000);

                        if (sheetView.HasViewIndexes)
                        {
                            for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                            {
                                for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                                {
                                    if (IsValid(rowOffset, colOffset))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                        // Each cell written by the per-position loop gets its own
                                        // notification for a 1x1 area at model coordinates.
                                        NotifyStyleChanged(styleModel, forceRefresh, 0x2000, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ws.ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            // The notification covers the whole view rectangle. For example, rows
                            // 2-4 and columns 0-1 give a count of 3 rows and 2 columns.
                            NotifyStyleChanged(styleModel, forceRefresh, 0x2000, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                    {
                        for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                        {
                            if (IsValid(rowOffset, colOffset))
                            {
                                // Load, change, and save must stay in this order for each cell,
                                // because styleInfo is reused from one cell to the next.
                                this.LoadDirectStyle(); // slow getting
                                this.styleInfo.NoteIndicatorColor = value; // change the indicator color
                                this.SaveDirectStyle(); // slow setting
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns or sets the size of the note indicator.
        /// </summary>
        [
        FpDescription("Cell.NoteIndicatorSize"),
        TypeConverter(typeof(NoteIndicatorSizeConverter))
        ]
        public Size NoteIndicatorSize
        {
            get { return NoteIndicatorSizeCore; }
            set { NoteIndicatorSizeCore = value; }
        }

        internal virtual Size NoteIndicatorSizeCore
        {
            get
            {
                // Returns the stored size for the style id, or
                // CellStyleInfo.DefaultNoteIndicatorSize when extend data has none. Without extend
                // data, the size comes from the loaded direct style.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData swiNoteSize;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out swiNoteSize))
                        {
                            CellStyleInfo srNoteSize = swiNoteSize as CellStyleInfo;
                            if (srNoteSize != null && srNoteSize.HasNoteIndicatorSize())
                            {
                                return srNoteSize.NoteIndicatorSize;
                            }
                        }
                        return CellStyleInfo.DefaultNoteIndicatorSize;
                    }
                    else
                    {
                        this.LoadDirectStyle();
                    }
                }
                return this.styleInfo.NoteIndicatorSize;
            }
            set
            {
                Size size = value;
                // Width and height must each be within 0 to 9999999 inclusive. Anything outside
                // throws ArgumentOutOfRangeException before any cell is changed, so a rejected
                // value leaves the whole rectangle as it was.
                if (size.Width < 0 || size.Width > 9999999 || size.Height < 0 || size.Height > 9999999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.InvalidWidthAndHeight"));
                }
                if (this.useExtendData)
                {
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    CellStyleInfo newStyle;

                    ISheetStyleModel styleModel = this.GetStyleModel();

                    if (this.HasPerCellStyle)
                    {
                        for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                        {
                            for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                            {
                                if (IsValid(rowOffset, colOffset))
                                {
                                    int extendId = GetStyleId();
                                    int newId = extendId;

                                    if (ExtendDataStore.TryGetExtendData(extendId, out extendData))
                                    {
                                        newStyle = extendData as CellStyleInfo;
                                        // Copy-on-write as with the color: the stored style is
                                        // cloned only when the size is missing or differs, so
                                        // shared entries are not modified in place.
                                        if (!newStyle.HasNoteIndicatorSize() || newStyle.NoteIndicatorSize != value)
                                        {
                                            newStyle = newStyle.CloneInternal() as CellStyleInfo;
                                            newStyle.NoteIndicatorSize = value;
                                            newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                        }
                                    }
                                    else
                                    {
                                        newStyle = new CellStyleInfo();
                                        newStyle.NoteIndicatorSize = value;
                                        newId = ExtendDataStore.SetExtendData(extendId, newStyle, false);
                                    }

                                    // ReLink extendId
                                    sheetView.Worksheet.ApplyStyleId(rowField, columnField, extendId, newId, styleModel, forceRefresh, 0x20000, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        newStyle = new CellStyleInfo();
                        newStyle.NoteIndicatorSize = value;

                        GrapeCity.Spreadsheet.Worksheet ws = GetTargetWorksheet();
                        // A single size-only style is applied through a modifier with the size
                        // flag value, followed by a matching style-change notification for the
                        // area written.
                        GrapeCity.Spreadsheet.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(newStyle, 0x20000);

                        if (sheetView.HasViewIndexes)
                        {
                            for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                            {
                                for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                                {
                                    if (IsValid(rowOffset, colOffset))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                        NotifyStyleChanged(styleModel, forceRefresh, 0x20000, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ws.ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            // The notification's counts are inclusive spans: rows 0-0 and columns
                            // 3-5 give 1 row and 3 columns.
                            NotifyStyleChanged(styleModel, forceRefresh, 0x20000, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    // Without extend data, the size is written into each valid cell's direct style
                    // with load, change, and save in sequence.
                    for (int rowOffset = viewrow; rowOffset <= viewrow2; rowOffset++)
                    {
                        for (int colOffset = viewcolumn; colOffset <= viewcolumn2; colOffset++)
                        {
                            if (IsValid(rowOffset, colOffset))
                            {
                                this.LoadDirectStyle(); // slow getting
                                this.styleInfo.NoteIndicatorSize = value; // change the indicator size
                                this.SaveDirectStyle(); // slow setting
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns or sets the position of the note indicator.
        /// </summary>
        [FpDescription("Cell.NoteIndicatorPosition")]
        public NoteIndicatorPosition NoteIndicatorPosition
        {
            // Forwards to NoteIndicatorPositionCore like the other public style properties.
            get { return NoteIndicatorPositionCore; }
            set { NoteIndicatorPositionCore = value; }
        }

        #endregion
        #endregion
    }
    #endregion
}
