using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Set, Get Value, Text, Formula

        /// <summary>
        /// Sets the value of a specified cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="value">Value to set the cell to.</param>
        public void SetValue(int row, int column, decimal value)
        {
            // ValidateAndMapCell always runs validation here, so an invalid decimal throws
            // ArgumentException before anything is written.
            int r, c;
            ValidateAndMapCell(row, column, value, true, null, out r, out c);

            // The typed overload is called on the worksheet model so that the decimal is not
            // passed as a boxed object.
            if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel).SetValue(r, c, value);
            }
            else
                dataModel.SetValue(r, c, value);
        }

        /// <summary>
        /// Sets the value and text of a specified cell.
        /// </summary>
        /// <param name="row">Row Index.</param>
        /// <param name="column">Column Index.</param>
        /// <param name="value">New value to set the cell to.</param>
        public void SetValue(int row, int column, string value)
        {
            int r, c;
            ValidateAndMapCell(row, column, value, true, null, out r, out c);

            if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel).SetValue(r, c, value);
            }
            else
                dataModel.SetValue(r, c, value);
        }

        /// <summary>
        /// Sets the value of a specified cell and controls whether validation is performed.
        /// </summary>
        /// <param name="row">Row Index.</param>
        /// <param name="column">Column Index.</param>
        /// <param name="value">New value to set the cell to.</param>
        /// <param name="validate">Controls whether validation is performed.</param>
        public void SetValue(int row, int column, object value, bool validate)
        {
            // Child tables are always notified when the value is set through the public API.
            SetValueCore(row, column, value, validate, true);
        }

        /// <summary>
        /// Passing false for notifyChildTablesOfChange suppresses notification of child tables.
        /// Only the worksheet model honours this flag; other models ignore it.
        /// </summary>
        internal void SetValueCore(int row, int column, object value, bool validate, bool notifyChildTablesOfChange)
        {
            int r, c;
            ValidateAndMapCell(row, column, value, validate, null, out r, out c);

            if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel).SetValue(r, c, value, false, notifyChildTablesOfChange);
            }
            else
                dataModel.SetValue(r, c, value);
        }

        /// <summary>
        /// The editor supplied by the caller is used for validation, and the value always goes
        /// through the generic model setter.
        /// </summary>
        internal void SetValueWithEditor(int row, int column, object value, bool validate, FarPoint.Win.Spread.CellType.IEditor editor)
        {
            int r, c;
            ValidateAndMapCell(row, column, value, validate, editor, out r, out c);
            dataModel.SetValue(r, c, value);
        }

        private void ValidateAndMapCell(int row, int column, object value, bool validate, FarPoint.Win.Spread.CellType.IEditor editor, out int unviewedRow, out int unviewedColumn)
        {
            #region Validate Inputs
            // The range checks use the data model's row and column counts, which are also the
            // limits that view indexes are checked against.
            if ((row < 0) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < 0) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));
            #endregion

            // Public row and column arguments are view indexes. When the sheet is sorted or
            // filtered they are mapped to model indexes before anything is written to the data
            // model.
            if (HasViewIndexes)
            {
                unviewedRow = GetModelRowFromViewRow(row);
                unviewedColumn = GetModelColumnFromViewColumn(column);
            }
            else
            {
                unviewedRow = row;
                unviewedColumn = column;
            }

            // Validation and the refresh of the edit control use the view indexes, because the
            // editor and the active cell are looked up by view position.
            if (validate)
            {
                // A caller-supplied editor takes priority; the sheet's own editor for the cell is
                // fetched only when none is given.
                if (editor == null)
                    editor = this.GetEditor(row, column);

                if (editor != null && !editor.IsValid(value))
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidValue"), "value");

                // When the value is written to the active cell, any view that is editing it is
                // updated, so the editor does not later commit its old text over the new value.
                if (editor != null && activeRow == row && activeColumn == column)
                {
                    // update the currently displayed editable cell
                    foreach (SpreadView view in SpreadViews)
                    {
                        if (view.EditMode)
                        {
                            editor.SetEditorValue(value);
                            System.Windows.Forms.Control cz = view.EditingControl;
                            FarPoint.Win.Spread.CellType.GeneralEditor editingControl = cz as FarPoint.Win.Spread.CellType.GeneralEditor;
                            if (editingControl != null)
                            {
                                // Marking the control dirty makes the edit count as changed, so
                                // ending edit mode commits the new value instead of discarding it.
                                editingControl.SetDirtyState(true);
                            }
                            else if (cz is System.Windows.Forms.TextBoxBase)
                            {
                                ((System.Windows.Forms.TextBoxBase)cz).Modified = true;
                            }

                            // Only the first view in edit mode is updated.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the text of a specified cell.
        /// </summary>
        /// <param name="row">Row Index.</param>
        /// <param name="column">Column Index.</param>
        /// <returns></returns>
        public string GetText(int row, int column)
        {
            RalraNo spread = this.RalraNo;

            // Under the current style behaviour, a worksheet cell that has no direct formatter
            // returns the worksheet's own text, so the workbook's number formats apply. Other
            // cells go through the formatter path.
            if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                {
                    int r = GetModelRowFromViewRow(row);
                    int c = GetModelColumnFromViewColumn(column);
                    GrapeCity.Spreadsheet.StyleFormat styleFormat = worksheet.GetDirectStyleFormat(r, c);
                    if (CellPainter.GetFormatter(ref styleFormat) == null)
                        return worksheet.GetText(r, c);
                }
            }

            return GetFormattedText(row, column, null);
        }

        internal string GetFormattedText(int row, int column, FarPoint.Win.Spread.CellType.IFormatter formatter)
        {
            object valObject;
            return FormatCellText(row, column, formatter, out valObject);
        }

        internal string FormatCellText(int row, int column, FarPoint.Win.Spread.CellType.IFormatter formatter, out object valObject)
        {
            if ((row < 0) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < 0) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));

            // Calculation engine errors are converted to the sheet's own error type before
            // formatting, so formatters never receive a CalcError.
            valObject = this.GetValue(row, column);
            if (valObject is GrapeCity.CalcEngine.CalcError)
                valObject = ValueConverter.ToFarPointError((GrapeCity.CalcEngine.CalcError)valObject);

            if (valObject != null)
            {
                if (formatter == null)
                    formatter = GetFormatter(row, column);

                // With no formatter, the workbook's general formatter is used, but only under the
                // current style behaviour; under legacy style the method falls through to
                // ToString.
                if (formatter == null)
                {
                    RalraNo spread = this.RalraNo;
                    if (valObject != null && spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        GrapeCity.Spreadsheet.FormatResult result = ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.GeneralFormatter.Format(valObject, GrapeCity.Spreadsheet.FormatOptions.None);
                        // If the general formatter fails, the raw value's ToString is used, so the
                        // method never returns null for a non-null value.
                        if (!result.Success)
                            return valObject.ToString();
                        return result.Text;
                    }
                }
                else
                    return formatter.Format(valObject);
            }

            // The result is always a string: a null value gives an empty string.
            if (valObject != null)
                return valObject.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Unlike GetText, this formats through the cell's style format, including inherited style,
        /// and never uses the workbook's general formatter.
        /// </summary>
        internal string GetDisplayText(int row, int column)
        {
            if ((row < 0) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < 0) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));

            object value = GetValue(row, column);
            string txt = null;
            if (value != null)
            {
                GrapeCity.Spreadsheet.StyleFormat styleFormat = GetStyleFormat(row, column, true);
                FarPoint.Win.Spread.CellType.IFormatter formatter = CellPainter.GetFormatter(ref styleFormat);
                if (formatter != null)
                    txt = formatter.Format(value);
                else
                    txt = value.ToString();
            }
            else
                txt = string.Empty;

            return txt;
        }

        /// <summary>
        ///Sets the text of the specified cell.
        ///<para>
        ///  The SetText method sets the cell value by converting the specified string with the cell's formatter
        ///  before calling the <see cref="FarPoint.Win.Spread.SheetView.SetValue(int, int, object, bool)"/> method if necessary.
        ///</para>
        ///</summary>
        ///<param name="row">The row number representing the cell to get the text representation of.</param>
        /// <param name="column">The column number representing the cell to get the text representation of.</param>
        /// <param name="value">The string used to set the text to.</param>
        public void SetText(int row, int column, string value)
        {
            if ((row < 0) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < 0) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));

            object newvalue = value;

            if (value != null)
            {
                RalraNo spread = this.RalraNo;
                // True when the legacy style behaviour is active or the sheet is not attached to a
                // spread.
                bool fpNotUseNormal = spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != 0;
                FarPoint.Win.Spread.CellType.IFormatter formatter = GetFormatter(row, column);
                if (formatter != null)
                {
                    // The text is parsed to a typed value first. A parse format reported by the
                    // formatter is then stored on the style model at the model position, so later
                    // display matches what was typed.
                    newvalue = formatter.Parse(value);

                    if (formatter is FarPoint.Win.Spread.Model.IParseFormatSupport && styleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                    {
                        FarPoint.Win.Spread.Model.IParseFormatSupport pfSupport = formatter as FarPoint.Win.Spread.Model.IParseFormatSupport;
                        FarPoint.Win.Spread.Model.IParseFormatSupport tmpStyleModel = styleModel as FarPoint.Win.Spread.Model.IParseFormatSupport;

                        string format = String.Empty;
                        IFormatProvider provider = null;
                        pfSupport.GetParseFormat(row, column, ref format, ref provider);
                        tmpStyleModel.SetParseFormat(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), format, provider);
                    }
                    else if (styleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                    {
                        FarPoint.Win.Spread.Model.IParseFormatSupport pfSupport = styleModel as FarPoint.Win.Spread.Model.IParseFormatSupport;
                        pfSupport.SetParseFormat(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), string.Empty, null);
                    }
                }
                else if (!fpNotUseNormal)
                {
                    Worksheet.Cells[GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column)].Text = value;
                    return;
                }
            }
            // Under legacy behaviour, or for null text, the value is stored as given, with
            // validation.
            SetValue(row, column, newvalue);
        }
        #endregion ////



        #region Expressions, custom names and functions

        #region Evaluate

        /// <summary>
        /// Evaluate the expression at a specified row and column on the sheet.
        /// </summary>
        /// <param name="row">Row Index.</param>
        /// <param name="column">Column Index.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="evaluatedValue">The evaluated value.</param>
        /// <returns>Expression result at the specified cell index of the expression.</returns>
        public object EvaluateExpression(int row, int column, FarPoint.CalcEngine.Expression expression, out GrapeCity.CalcEngine.IValue evaluatedValue)
        {
            // A SheetExpression on a worksheet model is evaluated through its inner expression,
            // and only this path fills evaluatedValue.
            FarPoint.Win.Spread.Model.WorksheetDataModel dm = dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
            if (dm != null)
            {
                SheetExpression exp = expression as SheetExpression;
                if (exp != null)
                    return dm.EvaluateSpreadCommonExpression(row, column, exp.InnerExpression, out evaluatedValue);
            }
            // On every other path evaluatedValue is null, and the result comes from
            // IExpressionSupport2 or is null.
            evaluatedValue = null;

            FarPoint.Win.Spread.Model.IExpressionSupport2 iexp = dataModel as FarPoint.Win.Spread.Model.IExpressionSupport2;
            if (iexp != null)
                return iexp.EvaluateExpression(row, column, expression);

            return null;
        }

        /// <summary>
        /// Evaluate the expression at a specified row and column on the sheet.
        /// </summary>
        /// <param name="row">Row Index.</param>
        /// <param name="column">Column Index.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>Expression result at the specified cell index of the expression.</returns>
        public object EvaluateExpression(int row, int column, FarPoint.CalcEngine.Expression expression)
        {
            GrapeCity.CalcEngine.IValue v;
            return EvaluateExpression(row, column, expression, out v);
        }
        #endregion ////


        #region Formula Methods

        /// <summary>
        /// Gets the formula expression of the specified cell.
        /// <para>Not all cells contain formulas, so GetFormula may return an empty string or null reference.</para>
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>A formula expression applied on the specified cell if the cell has any.</returns>
        public string GetFormula(int row, int column)
        {
            return GetFormulaText(row, column, true);
        }

        internal string GetFormulaText(int row, int column, bool show)
        {
            #region Validate Inputs
            // -1 is accepted for either index, which lets the call address a whole row or whole
            // column.
            if ((row < -1) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < -1) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            #endregion

            FarPoint.Win.Spread.Model.DefaultSheetDataModel dm = dataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            if (dm != null)
            {
                return dm.GetFormulaInternal(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), show);
            }

            FarPoint.Win.Spread.Model.IExpressionSupport ies = dataModel as FarPoint.Win.Spread.Model.IExpressionSupport;
            if (ies != null)
                return ies.GetFormula(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));

            return null;
        }

        internal void SetFormulaOrExpression(int viewrow, int viewColumn, bool f, object v)
        {
            Model.IExpressionSupport ies = this.dataModel as Model.IExpressionSupport;

            Model.IGroupSupport igs = null;
            // When the data model has no expression support itself, the grouped model's target
            // model is used instead.
            if (ies == null)
            {
                igs = this.dataModel as Model.IGroupSupport;
                if (igs != null)
                    ies = igs.TargetModel as Model.IExpressionSupport;
            }

            if (ies != null)
            {
                // Only when the group model also acts as a mapper is the model row translated a
                // second time; a negative result means the row has no target row, such as a group
                // header, and the call does nothing.
                bool mapperNotNull = igs is Model.IMapper;
                int modelrow = mapperNotNull ? ((Model.IMapper)igs).GetIndex(this.GetModelRowFromViewRow(viewrow)) : this.GetModelRowFromViewRow(viewrow);
                if (mapperNotNull && modelrow < 0)
                    return;

                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                if (f)
                    ies.SetFormula(modelrow, modelColumn, (string)v);
                else
                    ies.SetExpression(modelrow, modelColumn, (FarPoint.CalcEngine.Expression)v);
            }
        }

        /// <summary>
        /// Sets a formula applied on the specified cell.
        /// </summary>
        /// <param name="row">Row index. </param>
        /// <param name="column">Column index.</param>
        /// <param name="value">Formula.</param>
        public void SetFormula(int row, int column, string value)
        {
            SetFormulaCore(row, column, value, false);
        }

        internal void SetFormulaCore(int row, int column, string value, bool fr)
        {
            #region Validate Inputs
            // A single -1 targets a whole row or column, but both -1 at once is rejected.
            if (row == -1 && column == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row < -1 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            #endregion

            Model.ISheetDataModel tsdm = dataModel;

            Model.WorksheetDataModel wdm = tsdm as Model.WorksheetDataModel;
            if (wdm != null)
            {
                int r = GetModelRowFromViewRow(row);
                int c = GetModelColumnFromViewColumn(column);

                // The boolean arguments are passed in a fixed order that the worksheet model
                // expects; fr is carried through unchanged.
                wdm.SetFormula(r, c, value, false, true, fr, true);
                return;
            }

            Model.IExpressionSupport ies = tsdm as Model.IExpressionSupport;
            if (ies != null)
            {
                ies.SetFormula(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
            }
        }

        internal Model.CellRange GetSelectedRange()
        {
            Model.CellRange r;

            if (this.SelectionModel.Count > 0)
            {
                // The last entry of the selection model is treated as the current range, so with
                // several selections only the most recently added one is used.
                r = this.SelectionModel[this.SelectionModel.Count - 1];
                // A row index of -1 marks a whole-column selection; it is widened to every row so
                // callers always get a concrete rectangle. For example, column 3 selected on a
                // 100-row sheet becomes Row 0, RowCount 100.
                if (r.Row == -1)
                {
                    r.Row = 0;
                    r.RowCount = this.RowCount;
                }
                // A column index of -1 marks a whole-row selection and is widened to every column
                // in the same way.
                if (r.Column == -1)
                {
                    r.Column = 0;
                    r.ColumnCount = this.ColumnCount;
                }
            }
            else
                r = new Model.CellRange(ActiveRowIndex, ActiveColumnIndex, 1, 1);

            return r;
        }

        internal void SetArrayFormulaCore(int row, int column, int rowCount, int columnCount, string value, bool testSheetProtect = true)
        {
            #region Validate Inputs
            // Unlike single-cell formulas, an array formula needs a concrete anchor, so -1 for
            // either index is rejected before the range checks run.
            if (row == -1 || column == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row < -1 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // Array formulas are refused while any row or column view mapping is populated,
            // because the range below is passed to the model without mapping view indexes to model
            // indexes.
            if (ColumnViewIndexes.PopulatedEnd > 0 || RowViewIndexes.PopulatedEnd > 0)
            {
                throw new System.NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
            }
            // Protection is checked over the whole target block, not only the anchor cell. Callers
            // that have already checked protection can pass false to skip it.
            if (testSheetProtect && Protect && worksheet.HasAnyCellInRangeLocked(row, column, rowCount, columnCount))
            {
                throw new System.NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.HasLockedCell"));
            }
            #endregion

            if (dataModel is Model.WorksheetDataModel)
            {
                ((Model.WorksheetDataModel)dataModel).SetFormulaArray(row, column, rowCount, columnCount, value);
            }
        }

        /// <summary>
        /// Gets the formula expression of an array range that includes the specified cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="rangeApply">The array range that contains the cell.</param>
        /// <returns>A formula expression applied to the specified cells.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GetFormulaArray(int row, int column, out GrapeCity.CalcEngine.RangeReference rangeApply)
        {
            #region Validate Inputs
            if ((row < -1) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < -1) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            #endregion

            if (dataModel is Model.WorksheetDataModel)
            {
                bool hasFormula;
                bool arrayTextBox = false;
                // The formula is read in model coordinates; rangeApply receives the array range
                // when the cell belongs to one.
                string textAF = worksheet.GetFormula(GetModelRowFromViewRow(row),
                    GetModelColumnFromViewColumn(column), out hasFormula, out rangeApply, true, out arrayTextBox);
                if (hasFormula)
                    return textAF;
            }
            // When the cell has no formula, or the model is not a worksheet model, the range is
            // Empty and the result is null.
            rangeApply = GrapeCity.CalcEngine.RangeReference.Empty;
            return null;
        }      
        /// <summary>
        /// Gets the formula expression of an array ranges that includes the worksheet.
        /// </summary>
        /// <param name="length">The number of array formula in worksheet.</param>
        /// <returns>All formula expression array ranges.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GrapeCity.CalcEngine.RangeReference[] GetAllFormulaArray(out int length)
        {
            if (dataModel is Model.WorksheetDataModel)
            {
                return worksheet.GetAllArrayFormulaInSheet(out length);
            }
            // Non-worksheet models report a length of zero and return null, not an empty array.
            length = 0;
            return null;
        }

        /// <summary>
        /// Gets the <see cref="FarPoint.CalcEngine.Expression"/> of a given cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>A <see cref="FarPoint.CalcEngine.Expression"/> for a given cell.</returns>
        [Obsolete("This method has been deprecated. Use GetFormula() to get formula instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            #region Validate Inputs
            if ((row < -1) || (this.dataModel.RowCount <= row))
                throw new ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));

            if ((column < -1) || (this.dataModel.ColumnCount <= column))
                throw new ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            #endregion

            if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                return ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(this.GetModelRowFromViewRow(row), this.GetModelColumnFromViewColumn(column));
            return null;
        }

        /// <summary>
        /// Sets the <see cref="FarPoint.CalcEngine.Expression"/> of a given cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="value"><see cref="FarPoint.CalcEngine.Expression"/></param>
        [Obsolete("This method has been deprecated. Use SetFormula() to set formula instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            #region Validate Inputs
            if (row == -1 && column == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row < -1 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            #endregion

            if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
            {
                ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(this.GetModelRowFromViewRow(row), this.GetModelColumnFromViewColumn(column), value);
            }
        }


        #endregion ////



        #region Named Expressions

        /// <summary>
        /// Adds a name and formula to the model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">Formula.</param>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn, bool sheetViewScope, string comment)
        {
            // Sheet scope stores the name on this sheet's model; otherwise the name goes to the
            // workbook-wide list. Both paths clamp negative base indexes to zero, so a base of -5
            // becomes 0.
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).AddModelScopeCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, comment);
                }
            }
            else
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).AddCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, comment);
                }
            }
        }

        /// <summary>
        /// Adds a name and expression to the model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value"><see cref="FarPoint.CalcEngine.Expression"/></param>
        [Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int, bool, string) to add custom name instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomName(string name, FarPoint.CalcEngine.Expression value, bool sheetViewScope, string comment)
        {
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).AddModelScopeCustomName(name, value, comment);
                }
            }
            else
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).AddCustomName(name, value, comment);
                }
            }
        }

        /// <summary>
        /// Removes a name from the model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        public void RemoveCustomName(string name, bool SheetviewSCope)
        {
            // Removing at workbook scope uses the ICustomNameSupport overload, which is a
            // different interface from the sheet-scope path.
            if (SheetviewSCope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).RemoveModelScopeCustomName(name);
                }
            }
            else
                RemoveCustomName(name);
        }

        public string GetCustomNameComment(string name, bool SheetviewSCope)
        {
            if (SheetviewSCope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).GetModelScopeCustomNameComment(name);
                }
            }
            else
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).GetCustomNameComment(name);
                }
            }
            return null;
        }

        public void ClearCustomNames(bool SheetviewSCope)
        {
            if (SheetviewSCope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    ((Model.IEnhancedCustomNameSupport)dataModel).ClearModelScopeCustomName();
                }
            }
            else
                ClearCustomNames();
        }
        /// <summary>
        /// Gets the formula for the name in the model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name whose formula will be returned</param>
        public string GetCustomName(string name, int baseRow, int baseColumn, bool SheetviewSCope)
        {
            if (SheetviewSCope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).GetModelScopeCustomName(name, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
                }
            }
            else
                return GetCustomName(name, baseRow, baseColumn);
            // Reached only for sheet scope when the model lacks enhanced name support.
            return null;
        }

        /// <summary>
        /// Gets the expression for the name in the model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name whose expression will be returned</param>
        [Obsolete("This method has been deprecated. Use GetCustomName(string, int, int) to get formula instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.Expression GetCustomName(string name, bool sheetViewScope)
        {
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).GetModelScopeCustomName(name);
                }
            }
            else
                return GetCustomName(name);
            return null;
        }

        /// <summary>
        /// Gets a <see cref="IEnumerator"/> that enumerates the names in the worksheet or sheetview
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator GetCustomNameEnumerator(bool sheetViewScope)
        {
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).GetModelScopeNameEnumerator();
                }
            }
            else
                return GetCustomNameEnumerator();
            return null;
        }

        internal IEnumerator GetCustomNameEnumeratorCore(bool sheetViewScope, bool crossSheetNamedCell)
        {
            // Cross-sheet lookups on a worksheet model enumerate only visible names; all other
            // cases use the ordinary enumerators.
            if (crossSheetNamedCell)
            {
                Model.WorksheetDataModel wdm = dataModel as Model.WorksheetDataModel;
                if (wdm != null)
                {
                    if (sheetViewScope)
                        return wdm.GetModelScopeVisibleNameEnumeratorInternal();
                    else
                        return wdm.GetCustomVisibleNameEnumerator();
                }
            }
            return GetCustomNameEnumerator(sheetViewScope);
        }

        /// <summary>
        /// set custom name comment in current sheet or sheetview.
        /// </summary>
        /// <param name="name">The custom name.</param>
        /// <param name="comment">The comment of custom name.</param>
        /// <returns></returns>
        public bool SetCustomNameComment(string name, string comment, bool sheetViewScope)
        {
            // Returns false when the model cannot store name comments, so the caller can tell that
            // nothing was changed.
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).SetModelScopeCustomNameComment(name, comment);
                }
            }
            else
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).SetCustomNameComment(name, comment);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the model lacks enhanced name support; otherwise the model's result
        /// is returned.
        /// </summary>
        public bool ModifyCustomName(string currentName, string newName, bool sheetViewScope)
        {
            if (sheetViewScope)
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).ModifyModelScopeCustomName(currentName, newName);
                }
            }
            else
            {
                if (dataModel is Model.IEnhancedCustomNameSupport)
                {
                    return ((Model.IEnhancedCustomNameSupport)dataModel).ModifyCustomName(currentName, newName);
                }
            }
            return false;
        }
        #endregion ////


        #region Custom Names

        /// <summary>
        /// Adds a name and formula to the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value">Formula.</param>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn)
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                ((Model.ICustomNameSupport)dataModel).AddCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
            }
        }


        /// <summary>
        /// Adds a name and expression to the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="value"><see cref="FarPoint.CalcEngine.Expression"/></param>
        [Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int) to add custom name instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomName(string name, FarPoint.CalcEngine.Expression value)
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                ((Model.ICustomNameSupport)dataModel).AddCustomName(name, value);
            }
        }

        /// <summary>
        /// Removes a name from the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name</param>
        public void RemoveCustomName(string name)
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                ((Model.ICustomNameSupport)dataModel).RemoveCustomName(name);
            }
        }

        /// <summary>
        /// Clears all the names from the model used by the current sheetview instance.
        /// </summary>
        public void ClearCustomNames()
        {
            {
                // Clearing needs ICustomNameSupport2, so a model that supports only
                // ICustomNameSupport keeps its names.
                if (dataModel is Model.ICustomNameSupport2)
                {
                    ((Model.ICustomNameSupport2)dataModel).ClearCustomNames();
                }
            }
        }

        /// <summary>
        /// Gets the formula for the name in the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name whose formula will be returned</param>
        public string GetCustomName(string name, int baseRow, int baseColumn)
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                return ((Model.ICustomNameSupport)dataModel).GetCustomName(name, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
            }
            return null;
        }

        /// <summary>
        /// Gets the expression for the name in the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">name whose expression will be returned</param>
        [Obsolete("This method has been deprecated. Use GetCustomName(string, int, int) to get formula instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.Expression GetCustomName(string name)
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                return ((Model.ICustomNameSupport)dataModel).GetCustomName(name);
            }
            return null;
        }


        /// <summary>
        /// Gets a <see cref="IEnumerator"/> that enumerates the names in the <see cref="Model.ICustomNameSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator GetCustomNameEnumerator()
        {
            if (dataModel is Model.ICustomNameSupport)
            {
                return ((Model.ICustomNameSupport)dataModel).GetCustomNameEnumerator();
            }
            return null;
        }
        #endregion ////


        #region Custom Functions

        /// <summary>
        /// Adds a custom function to the <see cref="Model.ICustomFunctionSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="functionInfo"><see cref="FarPoint.CalcEngine.FunctionInfo"/> to be added.</param>
        [Obsolete("This method has been deprecated. Use AddCustomFunction(GrapeCity.CalcEngine.Function) to add custom function instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomFunction(FarPoint.CalcEngine.FunctionInfo functionInfo)
        {
            if (dataModel is Model.ICustomFunctionSupport)
            {
                ((Model.ICustomFunctionSupport)dataModel).AddCustomFunction(functionInfo);
            }
        }

        /// <summary>
        /// Removes a custom function from the <see cref="Model.ICustomFunctionSupport"/> model used by the current sheetview instance.
        /// </summary>
        /// <param name="name">Name of the function.</param>
        public void RemoveCustomFunction(string name)
        {
            if (dataModel is Model.ICustomFunctionSupport)
            {
                ((Model.ICustomFunctionSupport)dataModel).RemoveCustomFunction(name);
            }
        }

        /// <summary>
        /// Clears all the functions from the <see cref="Model.ICustomFunctionSupport"/> model used by the current sheetview instance.
        /// </summary>
        public void ClearCustomFunctions()
        {
            // Clearing needs ICustomFunctionSupport2, so a model with only ICustomFunctionSupport
            // keeps its functions.
            if (dataModel is Model.ICustomFunctionSupport2)
            {
                ((Model.ICustomFunctionSupport2)dataModel).ClearCustomFunctions();
            }
        }

        #endregion /////

        #endregion ////
    }
}
