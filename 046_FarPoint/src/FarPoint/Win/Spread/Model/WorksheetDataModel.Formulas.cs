/*
 * Keeps per-cell error text, per-row error text and cell notes in the model's own sparse storage,
 * and passes all formula work to the wrapped worksheet object held in _worksheet. While parsing is
 * suspended, formula text is only stored as pending entries in cellFormulaTexts, RowFormulas2 and
 * ColumnFormulas2; otherwise formulas are parsed and set on the worksheet at once, and any pending
 * text for the same cells is cleared. Row and column formulas are stored in rowFormulas and
 * columnFormulas as interned, reference-counted wrapper expressions, then applied over the row or
 * column through the worksheet. Parsing, unparsing and evaluation move between the two expression
 * kinds through SheetExpression, switching or rebuilding as needed.
 */
#region Using statements
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Diagnostics;
using System.Drawing.Design;
using CalcEng = FarPoint.CalcEngine;
using GCCalc = GrapeCity.CalcEngine;
using GcExpression = GrapeCity.CalcEngine.Expression;
using FpExpression = FarPoint.CalcEngine.Expression;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Design;
#endregion
namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        #region CellError

        /// <summary>
        /// Indexes outside the sheet are ignored without error. The change event and FireChanged
        /// are raised only when the stored text really changes, so repeating the same text, or
        /// clearing an already empty cell, notifies nobody.
        /// </summary>
        internal override void SetCellErrorTextInternal(int row, int column, string value)
        {
            if (0 <= row && row < RowCount &&
                0 <= column && column < ColumnCount)
            {
                // An empty string is stored as null, so "" and null both mean "no error text". For
                // example, a stored null with an incoming "" becomes null and nothing fires.
                if (value != null && value.Length == 0)
                    value = null;

                // True when text goes from none to some, from some to none, or from one text to
                // another. The stored object is compared through ToString because the matrix holds
                // objects.
                if ((cellErrorTexts[row, column] == null && value != null) ||
                    (cellErrorTexts[row, column] != null && cellErrorTexts[row, column].ToString() != value))
                {
                    this.cellErrorTexts[row, column] = value;

                    // The specific error-text event is raised before the general cell change
                    // notification.
                    this.OnCellErrorTextChanged(new CellEventArgs(row, column));

                    FireChanged(row, column);
                }
            }
        }

        /// <summary>
        /// Unlike the cell version, this raises only the row event and calls no FireChanged. Rows
        /// outside the sheet are ignored.
        /// </summary>
        internal override void SetRowErrorTextInternal(int row, string value)
        {
            if (0 <= row && row < RowCount)
            {
                if (string.IsNullOrEmpty(value))
                    value = null;

                // Same three-way change test as for cells: set, cleared, or replaced with
                // different text.
                if ((rowErrorTexts[row] == null && value != null) ||
                    (rowErrorTexts[row] != null && (string)rowErrorTexts[row] != value))
                {
                    this.rowErrorTexts[row] = value;

                    this.OnRowErrorTextChanged(new RowEventArgs(row));
                }
            }
        }

        /// <summary>
        /// Returns null both for indexes outside the sheet and for cells that have no note.
        /// </summary>
        public override string GetNote(int row, int column)
        {
            if (0 <= row && row < RowCount &&
                0 <= column && column < ColumnCount)
            {
                return (string)cellNotes[row, column];
            }
            return null;
        }

        /// <summary>
        /// Same empty-to-null rule and change test as for cell error text. Notes have no dedicated
        /// event, only the general cell change notification.
        /// </summary>
        public override void SetNote(int row, int column, string value)
        {
            if (0 <= row && row < RowCount &&
                0 <= column && column < ColumnCount)
            {
                if (value != null && value.Length == 0)
                    value = null;

                if ((cellNotes[row, column] == null && value != null) ||
                    (cellNotes[row, column] != null && cellNotes[row, column].ToString() != value))
                {
                    cellNotes[row, column] = value;

                    FireChanged(row, column);
                }
            }
        }

        #endregion

        #region SetArray

        /// <summary>
        /// With formula set, every array element is taken as formula text and set cell by cell.
        /// Without it, the whole array goes to the worksheet as values in one call. In both modes
        /// the block is clipped at the sheet edge and one change notification covers the clipped
        /// area. A null array or a start cell outside the sheet does nothing.
        /// </summary>
        internal override void SetArrayInternal(int row, int column, object[,] value, bool formula, ReferenceStyle referenceStyle)
        {
            if (formula)
            {
                if (value != null && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                {
                    // Working from the array's own bounds lets arrays with non-zero lower bounds
                    // map onto the sheet starting at (row, column).
                    int valueRow = value.GetLowerBound(0);
                    int valueRowEnd = value.GetUpperBound(0);
                    int valueCol = value.GetLowerBound(1);
                    int valueColEnd = value.GetUpperBound(1);

                    // The model's reference style decides how each formula text is parsed. It is
                    // switched to the caller's style only for this loop.
                    ReferenceStyle savedReferenceStyle = ReferenceStyle.A1;
                    bool referenceStyleChanged = false;
                    if (this.ReferenceStyle != referenceStyle)
                    {
                        referenceStyleChanged = true;
                        savedReferenceStyle = this.ReferenceStyle;
                        this.ReferenceStyle = referenceStyle;
                    }
                    try
                    {
                        // Stops at whichever ends first, the sheet or the array. For example,
                        // starting at row 8 with RowCount 10 and a 5-row array, only rows 8 and 9
                        // are written.
                        for (int r = row; r < RowCount && valueRow <= valueRowEnd; r++, valueRow++)
                        {
                            // The array column index restarts for each sheet row.
                            valueCol = value.GetLowerBound(1);
                            for (int c = column; c < ColumnCount && valueCol <= valueColEnd; c++, valueCol++)
                            {
                                // "as string" turns a non-string element into null, which clears
                                // any formula in that cell.
                                SetFormula(r, c, value[valueRow, valueCol] as string);
                            }
                        }
                    }
                    finally
                    {
                        // The style is restored in finally so that a formula that fails to parse
                        // does not leave the model in the caller's style.
                        if (referenceStyleChanged)
                        {
                            this.ReferenceStyle = savedReferenceStyle;
                        }
                    }

                    // The notified block matches what the loop wrote. With the example above,
                    // rowCount = Min(10 - 8, 5) = 2.
                    int rowCount = Math.Min(RowCount - row, value.GetLength(0));
                    int colCount = Math.Min(ColumnCount - column, value.GetLength(1));
                    FireChanged(row, column, rowCount, colCount);
                }
            }
            else
            {
                if (value != null && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                {
                    // The worksheet receives the whole array in one call. Clipping here is
                    // computed only for the notification.
                    _worksheet.SetValue(row, column, value);

                    int rowCount = Math.Min(RowCount - row, value.GetLength(0));
                    int colCount = Math.Min(ColumnCount - column, value.GetLength(1));
                    FireChanged(row, column, rowCount, colCount);
                }
            }
        }
        #endregion

        #region Parse Unparse Evaluate Calculate
        /// <summary>
        /// Negative positions, as used for row (-1 column) and column (-1 row) formulas, are
        /// clamped to 0 so relative references are resolved from the first row or column. The flag
        /// passed means A1 style. A null parse result gives null instead of a wrapper.
        /// </summary>
        internal override FpExpression ParseFormulaInternal(int row, int column, string value, bool isExcel12)
        {
            GcExpression gcExpression = _worksheet.ParseFormula(value, (0 <= row) ? row : 0, (0 <= column) ? column : 0, this.ReferenceStyle == ReferenceStyle.A1, false);
            if (gcExpression != null)
            {
                return new SheetExpression(gcExpression, this._worksheet);
            }

            return null;
        }

        /// <summary>
        /// Engine expressions are unparsed by the worksheet's unparser. Any other expression uses
        /// the older parser chosen by isExcel12. Both receive a flag that is true for R1C1 style,
        /// unlike parsing, which receives an A1 flag.
        /// </summary>
        internal override string UnparseFormulaInternal(int row, int column, FpExpression expression, bool isExcel12)
        {
            if (expression is SheetExpression)
            {
                return ExpressionUtils.UnparseFormula(((SheetExpression)expression).InnerExpression, (0 <= row) ? row : 0, (0 <= column) ? column : 0, this.ReferenceStyle == ReferenceStyle.R1C1, _worksheet);
            }

            Parser parser = isExcel12 ? Parser.Excel12 : Parser.LocalSupport;
            return parser.Unparse(expression, (0 <= row) ? row : 0, (0 <= column) ? column : 0, this.ReferenceStyle == ReferenceStyle.R1C1);
        }
        /// <summary>
        /// An expression that is not a SheetExpression is converted by unparsing it to text and
        /// parsing it back at the same position, so evaluation always runs on an engine expression.
        /// </summary>
        internal override object EvaluateExpressionInternal(int row, int column, FpExpression expression)
        {
            if (expression == null)
            {
                throw new Exception();
            }
            SheetExpression exp = null;
            IValue evaluatedValue;
            if (expression is SheetExpression)
            {
                exp = expression as SheetExpression;
            }
            else
            {
                string str = UnparseFormula(row, column, expression);
                exp = ParseFormula(row, column, str) as SheetExpression;
            }
            return EvaluateSpreadCommonExpression(row, column, exp.InnerExpression, out evaluatedValue);
        }

        /// <summary>
        /// Enters the worksheet's evaluation context at (row, column) so relative references
        /// resolve from that cell. It then evaluates into a fresh CellValue and converts the raw
        /// result through ValueConverter, which also fills evaluatedValue.
        /// </summary>
        internal object EvaluateSpreadCommonExpression(int row, int column, GcExpression scExpression, out IValue evaluatedValue)
        {
            IEvaluationContext context = _worksheet.EvaluationContext;
            context.EnterContext(this._worksheet, row, column);

            IValue value = new GrapeCity.CalcEngine.CellValue();
            evaluatedValue = new GrapeCity.CalcEngine.CellValue();
            context.Evaluate(scExpression, value);
            object result = ValueConverter.ReadValue(value, context, true, evaluatedValue);

            // A reference to a single cell is collapsed to that cell's value. For example, a
            // formula that yields just A1 returns A1's content, while a multi-cell range is
            // returned as the reference object.
            if (result is ConcreteCalcReference)
            {
                ConcreteCalcReference r = (ConcreteCalcReference)result;
                if (r.ColumnCount == 1 && r.RowCount == 1)
                {
                    return r.GetValue(r.Row, r.Column);
                }
            }

            return result;
        }

        #endregion

        #region GetFormula SetFormula
        /// <summary>
        /// Cells ask the worksheet directly. A row index with column -1 unparses the stored row
        /// formula, and row -1 with a column index unparses the column formula. Both -1, or other
        /// negative combinations, give an empty string.
        /// </summary>
        internal override string GetFormulaInternal(int row, int column, bool requireFullSyntax)
        {
            if (row >= 0 && column >= 0)
            {
                return this._worksheet.GetFormula(row, column, requireFullSyntax);
            }

            if (row >= 0 && column == -1)
            {
                return this._worksheet.UnParseScExpression(this.rowFormulas[row], row, column);
            }

            if (row == -1 && column >= 0)
            {
                return this._worksheet.UnParseScExpression(this.columnFormulas[column], row, column);
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets one formula text on a block: rows row..row2 when column is -1, columns
        /// column..column2 when row is -1, or the cell block otherwise. An empty text clears,
        /// because it becomes null.
        /// </summary>
        internal void SetFormula(int row, int column, int row2, int column2, string value, bool clearLoadFormula = true, bool autoFormatting = false, bool notifyUI = true)
        {
            if (value != null && value.Length == 0)
                value = null;

            // While parsing is suspended nothing is parsed. The text is only kept as pending
            // entries in the current reference style, to be loaded later.
            if (parsingSuspended)
            {
                if (row != -1 && column == -1)
                {
                    // The pending storage is created at, or grown to, the current row count,
                    // because rows may have been added since it was created.
                    if (this.RowFormulas2 == null)
                        RowFormulas2 = new SparseArray2(RowCount);
                    else if (RowFormulas2.Length < RowCount)
                        RowFormulas2.Length = RowCount;

                    // Each row records its pending text and marks that row's cells without a live
                    // formula as overridden.
                    for (int r = row; r <= row2; r++)
                        SetLoadRowFormula(value, r);
                    return;
                }
                if (row == -1 && column != -1)
                {
                    if (this.ColumnFormulas2 == null)
                        ColumnFormulas2 = new SparseArray2(ColumnCount);
                    else if (ColumnFormulas2.Length < ColumnCount)
                        ColumnFormulas2.Length = ColumnCount;

                    for (int c = column; c <= column2; c++)
                        SetLoadColumnFormula(value, c);
                    return;
                }
                if (row != -1 && column != -1)
                {
                    // The pending cell-text matrix is created or grown to the current sheet size
                    // before indexing, so indexes valid for the sheet are valid here.
                    if (this.cellFormulaTexts == null)
                        this.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
                    else
                    {
                        if (this.cellFormulaTexts.RowCount < RowCount)
                            this.cellFormulaTexts.RowCount = RowCount;

                        if (this.cellFormulaTexts.ColumnCount < ColumnCount)
                            this.cellFormulaTexts.ColumnCount = ColumnCount;
                    }

                    for (int r = row; r <= row2; r++)
                    {
                        for (int c = column; c <= column2; c++)
                        {
                            // The reference style is saved with each entry so the text can later
                            // be parsed the way it was written.
                            this.cellFormulaTexts[r, c] = new DefaultSheetDataModel.FormulaEntry(value, this.ReferenceStyle);
                        }
                    }
                    return;
                }
            }

            if (row >= 0 && column >= 0)//single cell
            {
                // The worksheet sets the formula on the whole cell block in one call and reports
                // success or failure in the result instead of throwing.
                ActionResult<object> result = this._worksheet.SetFormula(row, column, row2, column2, value, autoFormatting, notifyUI);

                // The pending text for the same cells is cleared so that it no longer stands
                // alongside the formula just set. The matrix is grown first because the sheet may
                // have grown since.
                SparseMatrix loadFormulas = this.cellFormulaTexts;
                if (clearLoadFormula && loadFormulas != null)
                {
                    if (loadFormulas.RowCount < RowCount)
                        loadFormulas.RowCount = RowCount;

                    if (loadFormulas.ColumnCount < ColumnCount)
                        loadFormulas.ColumnCount = ColumnCount;

                    for (int r = row; r <= row2; r++)
                    {
                        for (int c = column; c <= column2; c++)
                        {
                            loadFormulas[r, c] = null;
                        }
                    }
                }

                if (result.Success)
                {
                    // Clearing a cell formula puts back the row formula, or, if the row has none,
                    // the column formula. A row formula therefore takes precedence. For example,
                    // clearing (3,2) with formulas on both row 3 and column 2 reapplies row 3's.
                    if (string.IsNullOrEmpty(value))
                    {
                        // restore row/column formula
                        for (int r = row; r <= row2; r++)
                        {
                            for (int c = column; c <= column2; c++)
                            {
                                RowColumnFormulaWrapGCExpression expr = rowFormulas[r];
                                if (expr == null)
                                    expr = columnFormulas[c];

                                if (expr != null)
                                    _worksheet.SetExpression(r, c, r, c, expr, autoFormatting, true);
                            }
                        }
                    }
                }
                else
                {
                    // Without details the failure is reported as a ParseException that names the
                    // formula text. Otherwise an exception of the type carried by the result is
                    // thrown with its details.
                    if (string.IsNullOrEmpty(result.Details))
                        throw new ParseException(string.Format(SpreadResources.ResourceStrings2.GetString("Formula.Invalid"), value));
                    ActionExceptions.ThrowException(result.Details, result.GetExceptionType());
                }
            }
            else if (row >= 0 && column == -1)//row formula
            {
                // Parsed once at (row, 0) and the same expression is shared by every row in the
                // range. SetRowExpression treats a null expression as clearing the row formula.
                GcExpression expr = this._worksheet.ParseFormula(value, row, 0, this.ReferenceStyle == ReferenceStyle.A1, false);
                for (int r = row; r <= row2; r++)
                    SetRowExpression(expr, r, clearLoadFormula);
            }
            else if (row == -1 && column >= 0)//column formula
            {
                // Parsed once at (0, column) and shared by every column in the range, as for row
                // formulas.
                GcExpression expr = this._worksheet.ParseFormula(value, 0, column, this.ReferenceStyle == ReferenceStyle.A1, false);
                for (int c = column; c <= column2; c++)
                    SetColumnExpression(expr, c, clearLoadFormula);
            }
        }

        /// <summary>
        /// -1 is allowed for either index to address a row or column formula, but not both at once.
        /// Any other out-of-range index throws with the valid upper bound in the message.
        /// </summary>
        internal override void SetFormula(int row, int column, string value, bool useR1C1, bool clearLoadFormula = true, bool autoFormatting = false, bool notifyUI = true)
        {
            if (row < -1 || row >= RowCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            if (column < -1 || column >= ColumnCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));
            if (row == -1 && column == -1)
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndexForFormula"));

            if (value != null && value.Length == 0)
                value = null;

            // existing formula
            string fml;
            bool fmlHasArrayFml = false;
            RangeReference range;
            bool cseArray;
            // Row and column formulas are read through GetFormulaInternal. For cells, the
            // worksheet overload also reports whether the cell belongs to an array formula.
            if (row < 0 || column < 0)
                fml = GetFormulaInternal(row, column, true);
            else
                fml = _worksheet.GetFormula(row, column, out fmlHasArrayFml, out range, true, out cseArray);

            // Skips the work when the text is unchanged or both old and new are empty, except
            // inside an array formula, where it always sets. For example, existing "=A1+1" with
            // value "=A1+1" does nothing, and existing null with value "" (now null) does nothing.
            if (fmlHasArrayFml || ((fml != value) && (!string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(fml))))
            {
                SetFormula(row, column, row, column, value, clearLoadFormula, autoFormatting, notifyUI);
            }
        }
        #endregion
        /// <summary>
        /// Always clears the pending text at the anchor cell after setting.
        /// </summary>
        public void SetFormulaArray(int row, int column, int row2, int column2, string formula)
        {
            SetFormulaArrayInternal(row, column, row2, column2, formula, true);
        }
        /// <summary>
        /// Unlike SetFormula, array formulas need real cell indexes and an ordered range. For
        /// example, row 2 with row2 1 throws InvalidOperationException. The upper bounds are
        /// checked on row2 and column2, so the whole block must fit in the sheet.
        /// </summary>
        private void SetFormulaArrayInternal(int row, int column, int row2, int column2, string formula, bool clearLoadFormula = true)
        {
            if (row < -1 || row2 >= RowCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            if (column < -1 || column2 >= ColumnCount)
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));
            if (row == -1 || column == -1 || row > row2 || column > column2)
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndexForFormula"));
            if (formula != null && formula.Length == 0)
                formula = null;

            if (row >= 0 && column >= 0)
            {
                // While parsing is suspended, only the anchor cell gets a pending entry. It is
                // marked as an array formula and carries the full range, so the whole block can be
                // rebuilt later.
                if (parsingSuspended)
                {
                    if (this.cellFormulaTexts == null)
                        this.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
                    else
                    {
                        if (this.cellFormulaTexts.RowCount < RowCount)
                            this.cellFormulaTexts.RowCount = RowCount;

                        if (this.cellFormulaTexts.ColumnCount < ColumnCount)
                            this.cellFormulaTexts.ColumnCount = ColumnCount;
                    }
                    this.cellFormulaTexts[row, column] = new DefaultSheetDataModel.FormulaEntry(formula, this.ReferenceStyle, true, new RangeReference(row, column, row2, column2));

                    return;
                }
                // If the worksheet rejects the array formula, a fixed resource message stands in
                // when the result carries no details.
                ActionResult<object> result = this._worksheet.SetFormulaArray(row, column, row2, column2, formula, false);
                if (!result.Success)
                {
                    string resultDetails = result.Details ?? SpreadResources.ResourceStrings2.GetString("ArrayFormula.SetArrayFormula.NotSuccess");
                    ActionExceptions.ThrowException(resultDetails, result.GetExceptionType());
                }

                // Only the anchor cell's pending entry is cleared, since that is the only cell
                // where the suspended path stores one.
                SparseMatrix loadFormulas = this.cellFormulaTexts;
                if (clearLoadFormula && loadFormulas != null)
                {
                    if (loadFormulas.RowCount < RowCount)
                        loadFormulas.RowCount = RowCount;

                    if (loadFormulas.ColumnCount < ColumnCount)
                        loadFormulas.ColumnCount = ColumnCount;

                    loadFormulas[row, column] = null;
                }

                // Clearing the array restores a row or column formula at the anchor cell only,
                // with the row formula taking precedence.
                if (string.IsNullOrEmpty(formula))
                {
                    // restore row/column formula
                    RowColumnFormulaWrapGCExpression expr = rowFormulas[row];
                    if (expr == null)
                        expr = columnFormulas[column];

                    if (expr != null)
                        _worksheet.SetExpression(row, column, row, column, expr, false, true);
                }
            }
        }

        /// <summary>
        /// Reapplies stored row formulas for rows fromRow..toRow over columns fromColumn..toColumn.
        /// With ignoreNullRowFormula, rows without a formula are skipped. Otherwise every row is
        /// applied, including null formulas. The current loadingFormula flag is passed on to the
        /// worksheet.
        /// </summary>
        internal void ApplyRowFormula(int fromRow, int toRow, int fromColumn, int toColumn, bool ignoreNullRowFormula)
        {
            if (ignoreNullRowFormula)
            {
                // Skip null formula.
                for (int i = fromRow - 1; (i = this.rowFormulas.NextNonEmptyIndex(i)) != -1 && i <= toRow; )
                    _worksheet.ApplyRowFormula(i, fromColumn, toColumn, this.rowFormulas[i], this.loadingFormula);
            }
            else
            {
                // Do not skip null formula.
                for (int i = fromRow; i <= toRow; i++)
                    _worksheet.ApplyRowFormula(i, fromColumn, toColumn, this.rowFormulas[i], this.loadingFormula);
            }
        }
        /// <summary>
        /// Replaces the stored row formula. A null expression clears it, along with its pending
        /// text; otherwise a row-flavoured wrapper is interned and reference-counted. The result is
        /// then applied across the whole row, or only across the given index spans.
        /// </summary>
        private void SetRowExpression(GcExpression expr, int row, bool clearLoadFormula, int[] startIndexs = null, int[] endIndexs = null)
        {
            Debug.Assert(0 <= row && row < this.rowFormulas.DataLength);

            RowColumnFormulaWrapGCExpression oldExpr = rowFormulas[row];

            RowColumnFormulaWrapGCExpression newExpr = null;
            if (expr == null)
            {
                if (RowFormulas2 != null)
                {
                    if (RowFormulas2.Length < RowCount)
                        RowFormulas2.Length = RowCount;

                    RowFormulas2[row] = null;
                }

                rowFormulas[row] = null;
            }
            else
            {
                // The true flag marks the wrapper as a row formula, which IsRowFormula reports
                // elsewhere in this class.
                newExpr = new RowColumnFormulaWrapGCExpression(expr, true);

                // Interning may return an equal instance that already exists. The returned one is
                // stored so identical row formulas share a single object.
                newExpr = (RowColumnFormulaWrapGCExpression)this.workbookSet.InternExpression(newExpr);

                // Here the inner expression is interned as well. Column formulas intern only the
                // wrapper.
                this.workbookSet.InternExpression(newExpr.WrapGCExpression);

                // Each row holding the wrapper adds one reference, balanced by RemoveExpression
                // when it is replaced.
                newExpr.IncreaseRefCount();

                rowFormulas[row] = newExpr;
            }

            // The old expression is released only after the new one is interned and stored. If it
            // is the same interned instance, the count it just gained keeps it alive.
            if (oldExpr != null)
                this.workbookSet.RemoveExpression(oldExpr);

            // clearLoadFormula also drops pending text when a non-null formula is set.
            if (clearLoadFormula && RowFormulas2 != null)
            {
                if (RowFormulas2.Length < RowCount)
                    RowFormulas2.Length = RowCount;

                RowFormulas2[row] = null;
            }
            // Without spans the formula goes on every column of the row. With spans, each
            // start/end pair, as built by GetApplyRowColumnFormulaIndexs, gets the expression.
            if (startIndexs == null || endIndexs == null)
            {
                _worksheet.ApplyRowFormula(row, 0, ColumnCount - 1, newExpr, this.loadingFormula);
            }
            else
            {
                int count = startIndexs.Length;
                for (int i = 0; i < count; i++)
                {
                    _worksheet.SetExpression(row, startIndexs[i], row, endIndexs[i], newExpr, false, false);
                }
            }
        }

        /// <summary>
        /// Records pending column formula text, then marks every cell in the column that has no
        /// live expression with the shared override entry. Cells that already hold a formula keep
        /// their own pending entry. ColumnFormulas2 must already be sized for column, as SetFormula
        /// ensures.
        /// </summary>
        private void SetLoadColumnFormula(string formula, int column)
        {
            ColumnFormulas2[column] = new DefaultSheetDataModel.FormulaEntry(formula, this.ReferenceStyle);
            int rows = RowCount;
            if (this.cellFormulaTexts == null)
                this.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
            else
            {
                // The matrix is set to the current sheet size on each call before the column is
                // scanned.
                this.cellFormulaTexts.RowCount = RowCount;
                this.cellFormulaTexts.ColumnCount = ColumnCount;
            }
            for (int rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                object v = GetValue(rowIndex, column);
                if (this._worksheet.GetExpression(rowIndex, column) == null)
                    this.cellFormulaTexts[rowIndex, column] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
            }
        }

        /// <summary>
        /// Row counterpart of SetLoadColumnFormula. RowFormulas2 must already be sized for row, as
        /// SetFormula ensures.
        /// </summary>
        private void SetLoadRowFormula(string formula, int row)
        {
            RowFormulas2[row] = new DefaultSheetDataModel.FormulaEntry(formula, this.ReferenceStyle);
            int cols = ColumnCount;
            if (this.cellFormulaTexts == null)
                this.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
            else
            {
                this.cellFormulaTexts.RowCount = RowCount;
                this.cellFormulaTexts.ColumnCount = ColumnCount;
            }

            for (int colIndex = 0; colIndex < cols; colIndex++)
            {
                object v = GetValue(row, colIndex);
                if (this._worksheet.GetExpression(row, colIndex) == null)
                    this.cellFormulaTexts[row, colIndex] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
            }
        }
        /// <summary>
        /// Column counterpart of SetRowExpression. It differs in the wrapper flag, in interning
        /// only the wrapper, and in applying down rows 0..RowCount-1 or over the given row spans.
        /// </summary>
        private void SetColumnExpression(GcExpression expr, int column, bool clearLoadFormula, int[] startIndexs = null, int[] endIndexs = null)
        {
            Debug.Assert(0 <= column && column < this.columnFormulas.DataLength);

            RowColumnFormulaWrapGCExpression oldExpr = columnFormulas[column];

            RowColumnFormulaWrapGCExpression newExpr = null;
            if (expr == null)
            {
                if (ColumnFormulas2 != null)
                {
                    if (ColumnFormulas2.Length < ColumnCount)
                        ColumnFormulas2.Length = ColumnCount;

                    ColumnFormulas2[column] = null;
                }

                columnFormulas[column] = null;
            }
            else
            {
                newExpr = new RowColumnFormulaWrapGCExpression(expr, false);// Excels never treat column-only reference as relative for column formula.

                newExpr = (RowColumnFormulaWrapGCExpression)this.workbookSet.InternExpression(newExpr);

                newExpr.IncreaseRefCount();

                columnFormulas[column] = newExpr;
            }

            if (oldExpr != null)
                this.workbookSet.RemoveExpression(oldExpr);

            if (clearLoadFormula && ColumnFormulas2 != null)
            {
                if (ColumnFormulas2.Length < ColumnCount)
                    ColumnFormulas2.Length = ColumnCount;

                ColumnFormulas2[column] = null;
            }
            if (startIndexs == null || endIndexs == null)
            {
                // Applies to every row of the column. The final false is passed through to the
                // worksheet unchanged.
                _worksheet.ApplyColumnFormula(0, RowCount - 1, column, newExpr, this.loadingFormula, false);
            }
            else
            {
                int count = startIndexs.Length;
                for (int i = 0; i < count; i++)
                {
                    _worksheet.SetExpression(startIndexs[i], column, endIndexs[i], column, newExpr, false, false);
                }
            }
        }

        /// <summary>
        /// Scans one row (isRow) or one column and collects maximal runs of cells whose expression
        /// is a row/column formula wrapper. For example, a row whose columns 1, 2 and 4 hold
        /// wrappers gives starts [1, 4] and ends [2, 4]. No wrappers gives two empty arrays.
        /// </summary>
        internal void GetApplyRowColumnFormulaIndexs(int index, out int[] startIndexs, out int[] endIndexs, bool isRow)
        {
            SpreadWorksheet2 worksheet = _worksheet;
            int startRow = 0;
            int endRow = isRow ? RowCount - 1 : ColumnCount - 1;
            int scanIndex = startRow;
            List<int> startIndexArray = new List<int>();
            List<int> endIndexArray = new List<int>();
            bool needCheck = false;
            while (scanIndex <= endRow)
            {
                // index fixes the row when scanning a row and the column when scanning a column.
                // scanIndex moves along the other axis.
                GcExpression exp = isRow ? worksheet.GetExpression(index, scanIndex) : worksheet.GetExpression(scanIndex, index);
                if (exp is RowColumnFormulaWrapGCExpression)
                {
                    if (!needCheck)
                    {
                        needCheck = true;
                        startRow = scanIndex;
                    }
                }
                else
                {
                    // A cell without a wrapper closes the current run at the previous index.
                    if (needCheck)
                    {
                        needCheck = false;
                        startIndexArray.Add(startRow);
                        endIndexArray.Add(scanIndex - 1);
                    }
                }
                scanIndex++;
            }
            // A run reaching the last cell is closed here, because the loop ends before any
            // non-wrapper cell could close it.
            if (needCheck)
            {
                startIndexArray.Add(startRow);
                endIndexArray.Add(scanIndex - 1);
            }
            startIndexs = startIndexArray.ToArray();
            endIndexs = endIndexArray.ToArray();
        }

        /// <summary>
        /// Column counterpart of ApplyRowFormula, for columns fromColumn..toColumn over rows
        /// fromRow..toRow. Unlike the row version, it recalculates the worksheet once after all
        /// columns are applied.
        /// </summary>
        internal void ApplyColumnFormula(int fromRow, int toRow, int fromColumn, int toColumn, bool ignoreNullColumnFormula, bool appendDataChange = false)
        {
            if (ignoreNullColumnFormula)
            {
                // Skip null formula.
                for (int i = fromColumn - 1; (i = columnFormulas.NextNonEmptyIndex(i)) != -1 && i <= toColumn; )
                {
                    _worksheet.ApplyColumnFormula(fromRow, toRow, i, this.columnFormulas[i], this.loadingFormula, appendDataChange);
                }
            }
            else
            {
                // Do not skip null formula.
                for (int i = fromColumn; i <= toColumn; i++)
                {
                    RowColumnFormulaWrapGCExpression column = this.columnFormulas[i];
                    if (column != null || !ignoreNullColumnFormula)
                        _worksheet.ApplyColumnFormula(fromRow, toRow, i, column, this.loadingFormula, appendDataChange);
                }
            }

            _worksheet.Calculate();
        }

        /// <summary>
        /// Replaces column-formula cells with their current values, working down from fromRow. Each
        /// pass builds a new formula enumerator from fromRow, takes only its first cell, converts
        /// it, and restarts just below it. It stops when the enumerator is exhausted or when the
        /// first cell it yields is not a column-formula wrapper, so a run ends at the first other
        /// formula.
        /// </summary>
        private void ColumnFormulaToValue(int fromRow, int toRow, int column)
        {

            while (true)
            {
                IWorksheetDataEnumerator carrier = new WorksheetDataEnumerator(_worksheet, IncludeContents.Formula, fromRow, column, toRow, column);

                if (!carrier.MoveNext())
                    break;

                RowColumnFormulaWrapGCExpression columnFormula = carrier.CurrentExpression as RowColumnFormulaWrapGCExpression;
                if (columnFormula == null || columnFormula.IsRowFormula)
                    break;

                // Writing the current value back replaces the formula in that cell.
                _worksheet.SetValue(carrier.RowIndex, carrier.ColumnIndex, carrier.Current);

                fromRow = carrier.RowIndex + 1;
            }
        }

        /// <summary>
        /// Row counterpart of ColumnFormulaToValue. It checks each column in turn and skips cells
        /// without a row formula instead of stopping at them.
        /// </summary>
        private void RowFormulaToValue(int fromColumn, int toColumn, int row)
        {
            for (int i = fromColumn; i <= toColumn; i++)
            {
                RowColumnFormulaWrapGCExpression rowFormula = _worksheet.GetExpression(row, i) as RowColumnFormulaWrapGCExpression;
                if (rowFormula != null && rowFormula.IsRowFormula)
                {
                    _worksheet.SetValue(row, i, _worksheet.GetValue(row, i));
                }
            }
        }

        /// <summary>
        /// A wrapper is unwrapped to its inner expression before being packaged as a
        /// SheetExpression. Index combinations that select nothing, such as both -1, return null.
        /// </summary>
        [Obsolete("This method has been deprecated. Use GetFormula() to get formula instead."), EditorBrowsable(EditorBrowsableState.Never)]
        public override FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            GrapeCity.CalcEngine.Expression expr = null;

            if (row >= 0 && column >= 0)
            {
                expr = _worksheet.GetExpression(row, column);
            }
            else if (row >= 0 && column == -1)
            {
                expr = rowFormulas[row];
            }
            else if (row == -1 && column >= 0)
            {
                expr = columnFormulas[column];
            }

            if (expr == null)
                return null;

            RowColumnFormulaWrapGCExpression rowColumnFormulaWrapGCExpression = expr as RowColumnFormulaWrapGCExpression;
            if (rowColumnFormulaWrapGCExpression != null)
            {
                expr = rowColumnFormulaWrapGCExpression.WrapGCExpression;
            }

            return new SheetExpression(expr, _worksheet);
        }

        /// <summary>
        /// Same selection as GetExpression, but row/column wrappers are returned as is and nothing
        /// is packaged.
        /// </summary>
        internal GrapeCity.CalcEngine.Expression GetGcExpression(int row, int column)
        {
            GrapeCity.CalcEngine.Expression expr = null;

            if (row >= 0 && column >= 0)
            {
                expr = _worksheet.GetExpression(row, column);
            }
            else if (row >= 0 && column == -1)
            {
                expr = rowFormulas[row];
            }
            else if (row == -1 && column >= 0)
            {
                expr = columnFormulas[column];
            }

            if (expr == null)
                return null;

            return expr;
        }

        [Obsolete("This method has been deprecated. Use SetFormula() to set formula instead."), EditorBrowsable(EditorBrowsableState.Never)]
        public override void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            // Uses the model's current reference style for any text conversion and always notifies
            // the UI.
            SetExpression(row, column, value, this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, true);
        }

        internal void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value, bool useR1C1, bool notifyUI)
        {
            // An engine expression is set directly through the overload that takes one. Any other
            // expression is unparsed to text at the cell's position (negatives clamped to 0) and
            // goes through the SetFormula path, including its validation and change check.
            SheetExpression expression = value as SheetExpression;
            if (expression != null)
            {
                SetExpression(row, column, expression.InnerExpression, true);
            }
            else
            {
                string formula = Parser.Default.Unparse(value, 0 <= row ? row : 0, 0 <= column ? column : 0, useR1C1);
                SetFormula(row, column, formula, useR1C1, true, false, notifyUI);
            }
        }

        #region Name

        #region Methods

        /// <summary>
        /// Throws when any table name in the first collection is also a key in the second. If
        /// either collection is null or empty, nothing is checked. Keys are enumerated as strings.
        /// </summary>
        private void ValidateTableCollection(Hashtable tableList1, Hashtable tableList2)
        {
            if (tableList1 == null || tableList1.Count == 0 || tableList2 == null || tableList2.Count == 0)
                return;
            foreach (string tableName in tableList1.Keys)
            {
                if (tableList2.ContainsKey(tableName))
                    throw new Exception("Exist table name");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override void ShareCalculations(DefaultSheetDataModel model)
        {
            if (model is WorksheetDataModel)
            {
                WorksheetDataModel worksheetDataModel = (WorksheetDataModel)model;
                // Nothing happens when the other model is this one, shares this worksheet, has no
                // calculation service, or already uses the same one.
                if (worksheetDataModel == this || worksheetDataModel._worksheet == _worksheet || worksheetDataModel._worksheet.CalcService == null || worksheetDataModel._worksheet.CalcService == _worksheet.CalcService)
                    return;
            }
            // In every other case, including models of another type, pending formulas are loaded,
            // unless parsing is suspended.
            if (!parsingSuspended)
                LoadFormulas(false);
        }

        internal override bool FormulaLoadingSuspended
        {
            get
            {
                return formulaLoadingSuspended;
            }
        }

        /// <summary>
        /// Suspend and resume only set a flag without counting, so one resume undoes any number of
        /// suspends.
        /// </summary>
        internal override void SuspendFormularLoading()
        {
            formulaLoadingSuspended = true;
        }

        internal override void ResumeFormulaLoading()
        {
            formulaLoadingSuspended = false;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        internal override void UnshareCalculationsInternal()
        {
        }

        /// <summary>
        /// Without a worksheet the getter falls back to the stored name field. The setter needs the
        /// worksheet.
        /// </summary>
        internal override string NameInternal
        {
            get
            {
                if (_worksheet != null)
                    return _worksheet.Name;
                else
                    return name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.NullValue"));
                }
                // NameChanging handlers can veto a new name by throwing. Their exception is passed
                // on as the inner exception of an ArgumentException.
                try
                {
                    PropertyChangingEventArgs e = new PropertyChangingEventArgs("Name", value);
                    RaiseNameChanging(e);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("value", ex.Message, ex);
                }
                // Setting the same name again does nothing and raises no events.
                if (_worksheet.Name != value)
                {
                    _worksheet.Name = value;
                    // The worksheet may leave the name unchanged instead of throwing. Reading it
                    // back detects that, and NameChanged is raised only after the name really
                    // changed.
                    if (_worksheet.Name != value)
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSheetName"));
                    }
                    RaiseNameChanged();
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns -1 when the row formula storage does not exist, which keeps it apart from an
        /// existing storage of length 0.
        /// </summary>
        internal override int GetRowFormulaDataLength()
        {
            if (rowFormulas != null)
                return rowFormulas.DataLength;
            else
                return (-1);
        }

        /// <summary>
        /// -1 likewise means the column formula storage does not exist.
        /// </summary>
        internal override int GetColumnFormulaDataLength()
        {
            if (columnFormulas != null)
                return columnFormulas.DataLength;
            else
                return (-1);
        }

        /// <summary>
        /// Builds a lookup of custom functions keyed by name, ignoring case under the current
        /// culture. Items that are not FunctionInfo are skipped. Hashtable.Add throws for names
        /// that collide under that comparison, for example "MyFn" followed by "MYFN".
        /// </summary>
        internal override Hashtable GetCustomFunctions()
        {
            Hashtable ht = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));

            IEnumerator fce = GetCustomFunctionEnumerator();
            while (fce.MoveNext())
            {
                CalcEng.FunctionInfo fi = fce.Current as CalcEng.FunctionInfo;
                if (fi != null)
                {
                    ht.Add(fi.Name, fi);
                }
            }

            return ht;
        }
    }
}
