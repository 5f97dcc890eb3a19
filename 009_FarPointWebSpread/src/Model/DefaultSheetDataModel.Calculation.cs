using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Calculation, custom names and functions, aggregation and goal seeking of the default data
    /// model. Formulas are evaluated here against the model's own cells (and, through the shared
    /// calculation controller, the cells of other sheets); the controller decides which cells are
    /// recalculated and in which order.
    /// </summary>
    public partial class DefaultSheetDataModel
    {
        #region Calculation

        public void Recalculate()
        {
            calcController.Recalculate();
        }

        /// <summary>
        /// Marks every formula of the model dirty and recalculates.
        /// </summary>
        public void RecalculateAll()
        {
            AddCellsToDirty(0, 0, RowCount, ColumnCount);
            calcController.Recalculate();
        }

        /// <summary>
        /// Evaluates the formula that applies to the cell (its own, its row's or its column's) and
        /// stores the result; a changed result raises Changed. A cell cannot hold an array, so
        /// an array result stores #VALUE!.
        /// </summary>
        internal void RecalculateCell(int row, int column)
        {
            Expression expression = GetExpression(row, column);
            if (expression == null || row < 0 || row >= RowCount || column < 0 || column >= ColumnCount)
                return;
            object value = EvaluateEx(expression, row, column, false, false);
            if (value is CalcArray)
                value = CalcError.Value;
            if (IsVolatile(expression))
                calcController.AddVolatileCell(GetCellCalc(row, column, true));
            object oldValue = GetValue(row, column);
            if (Equals(value, oldValue))
                return;
            DataView dataView = GetDataView();
            int dr = GetDataRowFromModelRow(row);
            int dc = GetDataColumnFromModelColumn(column);
            if (dataView != null && IsRowBound(row) && IsColumnBound(column) && dr >= 0 && dr < dataView.Count && dc >= 0)
            {
                try
                {
                    ignoreItemChanged = true;
                    dataView[dr].Row[dc] = value == null ? DBNull.Value : value;
                }
                catch (ArgumentException)
                {
                    // a result the bound column cannot hold leaves the column as it was
                }
                finally
                {
                    ignoreItemChanged = false;
                }
            }
            else
            {
                table[row, column] = value;
            }
            FireChanged(row, column);
        }

        /// <summary>
        /// Evaluates an expression as it stands in the cell (row, column); relative references
        /// count from that cell. With requiresReference a reference comes back as a CalcReference;
        /// otherwise a single cell gives its value and a block of cells a CalcArray (or, unless
        /// keepArray, its first value).
        /// </summary>
        internal object EvaluateEx(Expression expression, int row, int column, bool requiresReference, bool keepArray)
        {
            while (expression is ParenthesesExpression)
                expression = ((ParenthesesExpression)expression).Arg;
            if (expression == null)
                return null;
            if (expression is ConstantExpression)
                return ((ConstantExpression)expression).Value;
            if (expression is ExternalReferenceExpression)
            {
                // Another sheet's cells, read there as the same reference made on that sheet.
                ExternalReferenceExpression x = (ExternalReferenceExpression)expression;
                DefaultSheetDataModel other = calcController.FindExternalDataModel(x.Source);
                if (other == null)
                    return CalcError.Reference;
                return other.EvaluateEx(new RangeExpression(x.Row, x.Column, x.RowCount, x.ColumnCount, x.RowRelative, x.ColumnRelative), row, column, requiresReference, keepArray);
            }
            if (expression is ReferenceExpression)
            {
                ReferenceExpression re = (ReferenceExpression)expression;
                DefaultSheetDataModel model = this;
                bool noRow = re.Row == -1 && !re.RowRelative;
                bool noColumn = re.Column == -1 && !re.ColumnRelative;
                int r = noRow ? 0 : re.Row + (re.RowRelative ? row : 0);
                int c = noColumn ? 0 : re.Column + (re.ColumnRelative ? column : 0);
                int rc = noRow ? model.RowCount : re.RowCount;
                int cc = noColumn ? model.ColumnCount : re.ColumnCount;
                if (r < 0 || c < 0 || r + rc > model.RowCount || c + cc > model.ColumnCount)
                    return CalcError.Reference;
                CellBlock block = new CellBlock(model, r, c, rc, cc);
                if (requiresReference)
                    return block;
                if (rc == 1 && cc == 1)
                    return model.GetValue(r, c);
                return keepArray ? (object)new BlockArray(block) : model.GetValue(r, c);
            }
            if (expression is MultiRangeExpression)
            {
                // A range whose ends are known once evaluated ($A$1:A5, A1:INDEX(...)): the block both
                // ends span, on the first end's sheet.
                MultiRangeExpression m = (MultiRangeExpression)expression;
                CalcReference a = EvaluateEx(m.FirstReference, row, column, true, false) as CalcReference;
                CalcReference b = EvaluateEx(m.LastReference, row, column, true, false) as CalcReference;
                if (a == null || b == null)
                    return CalcError.Reference;
                int r = Math.Min(a.Row, b.Row), c = Math.Min(a.Column, b.Column);
                int rc = Math.Max(a.Row + a.RowCount, b.Row + b.RowCount) - r, cc = Math.Max(a.Column + a.ColumnCount, b.Column + b.ColumnCount) - c;
                ExternalReferenceExpression x = m.FirstReference as ExternalReferenceExpression;
                return EvaluateEx(x != null ? (Expression)new ExternalRangeExpression(x.Source, r, c, rc, cc) : new RangeExpression(r, c, rc, cc), row, column, requiresReference, keepArray);
            }
            if (expression is NameExpression || expression is ExternalNameExpression)
            {
                string name = expression is NameExpression ? ((NameExpression)expression).Name : ((ExternalNameExpression)expression).Name;
                NameCalc calc = GetCustomNameCalc(name);
                if (calc == null || calc.Expression == null)
                    return CalcError.Name;
                return EvaluateEx(calc.Expression, row, column, requiresReference, keepArray);
            }
            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression u = (UnaryOperatorExpression)expression;
                object a = EvaluateEx(u.Arg, row, column, false, keepArray);
                if (a is CalcError)
                    return a;
                try
                {
                    return u.Operator.Evaluate(a);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            if (expression is BinaryOperatorExpression)
            {
                // Where arrays are kept (a function's argument) operators work on whole blocks; a
                // union joins the references themselves.
                BinaryOperatorExpression b = (BinaryOperatorExpression)expression;
                bool union = b.Operator is UnionOperatorInfo;
                object a0 = EvaluateEx(b.Arg0, row, column, union, keepArray);
                object a1 = EvaluateEx(b.Arg1, row, column, union, keepArray);
                if (a0 is CalcError)
                    return a0;
                if (a1 is CalcError)
                    return a1;
                try
                {
                    return b.Operator.Evaluate(a0, a1);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            if (expression is FunctionExpression)
                return EvaluateFunction((FunctionExpression)expression, row, column, requiresReference, keepArray);
            return CalcError.Value;
        }

        /// <summary>
        /// Arguments are evaluated as the function asks (references or values); IF and CHOOSE
        /// evaluate only the argument they pick. An error or missing argument the function does
        /// not accept ends the call with that error (#N/A for a missing one).
        /// </summary>
        private object EvaluateFunction(FunctionExpression f, int row, int column, bool requiresReference, bool keepArray)
        {
            FunctionInfo fi = f.Function;
            if (fi == null)
                return CalcError.Name;
            if (f.ArgCount < fi.MinArgs || f.ArgCount > fi.MaxArgs)
                return CalcError.Value;
            object[] args = new object[f.ArgCount];
            for (int i = 0; i < args.Length; i++)
            {
                if (fi is IfFunctionInfo && i > 0 && i != (CalcConvert.ToBool(args[0]) ? 1 : 2))
                    continue;
                if (fi is ChooseFunctionInfo && i > 0 && i != CalcConvert.ToInt(args[0]))
                    continue;
                args[i] = EvaluateEx(f.GetArg(i), row, column, fi.AcceptsReference(i), true);
                if (!fi.AcceptsError(i) && args[i] is CalcError)
                    return args[i];
                if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                    return CalcError.NotAvailable;
            }
            object result;
            try
            {
                if (fi.IsContextSensitive && fi.IsContextSensitiveWhenHasArguments(f.ArgCount))
                    result = fi.Evaluate(args, new CellBlock(this, Math.Max(row, 0), Math.Max(column, 0), 1, 1));
                else
                    result = fi.Evaluate(args);
            }
            catch (InvalidCastException)
            {
                return CalcError.Value;
            }
            if (!requiresReference && result is CalcReference)
            {
                CalcReference cr = (CalcReference)result;
                if (cr.RowCount == 1 && cr.ColumnCount == 1)
                    result = cr.GetValue(cr.Row, cr.Column);
                else
                    result = keepArray ? (object)new BlockArray(cr) : cr.GetValue(cr.Row, cr.Column);
            }
            else if (!requiresReference && !keepArray && result is CalcArray)
            {
                result = ((CalcArray)result).GetValue(0, 0);
            }
            return result;
        }

        /// <summary>
        /// A block of cells of a model, as formulas' functions read it.
        /// </summary>
        private sealed class CellBlock : CalcReference
        {
            private readonly DefaultSheetDataModel model;
            private readonly int row;
            private readonly int column;
            private readonly int rowCount;
            private readonly int columnCount;

            public CellBlock(DefaultSheetDataModel model, int row, int column, int rowCount, int columnCount)
            {
                this.model = model;
                this.row = row;
                this.column = column;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            public override int Row
            {
                get { return row; }
            }

            public override int Column
            {
                get { return column; }
            }

            public override int RowCount
            {
                get { return rowCount; }
            }

            public override int ColumnCount
            {
                get { return columnCount; }
            }

            public override object GetValue(int r, int c)
            {
                return model.GetValue(r, c);
            }

            /// <summary>
            /// The whole model, which OFFSET bounds the block it moves to by.
            /// </summary>
            public override CalcReference GetSource()
            {
                return new CellBlock(model, 0, 0, model.RowCount, model.ColumnCount);
            }
        }

        /// <summary>
        /// True when the expression calls a function whose result may change by itself (NOW, RAND),
        /// or holds a range known only once evaluated ($A$1:A5), whose inner cells no listener follows.
        /// </summary>
        private static bool IsVolatile(Expression expression)
        {
            while (expression is ParenthesesExpression)
                expression = ((ParenthesesExpression)expression).Arg;
            if (expression is MultiRangeExpression)
                return true;
            if (expression is FunctionExpression)
            {
                FunctionExpression f = (FunctionExpression)expression;
                if (f.Function != null && f.Function.IsVolatile())
                    return true;
                for (int i = 0; i < f.ArgCount; i++)
                    if (IsVolatile(f.GetArg(i)))
                        return true;
                return false;
            }
            if (expression is BinaryOperatorExpression)
                return IsVolatile(((BinaryOperatorExpression)expression).Arg0) || IsVolatile(((BinaryOperatorExpression)expression).Arg1);
            if (expression is UnaryOperatorExpression)
                return IsVolatile(((UnaryOperatorExpression)expression).Arg);
            return false;
        }

        /// <summary>
        /// The values of a reference, counted from its first cell.
        /// </summary>
        private sealed class BlockArray : CalcArray
        {
            private readonly CalcReference reference;

            public BlockArray(CalcReference reference)
            {
                this.reference = reference;
            }

            public override int RowCount
            {
                get { return reference.RowCount; }
            }

            public override int ColumnCount
            {
                get { return reference.ColumnCount; }
            }

            public override object GetValue(int row, int column)
            {
                return reference.GetValue(reference.Row + row, reference.Column + column);
            }
        }

        internal NameCalc GetCustomNameCalc(string name)
        {
            return calcController.GetCustomNameCalc(name);
        }

        #endregion

        #region Custom functions and names

        public void AddCustomFunction(FunctionInfo functionInfo)
        {
            calcController.AddCustomFunction(functionInfo);
        }

        public FunctionInfo GetCustomFunction(string name)
        {
            return calcController.GetCustomFunction(name);
        }

        public IEnumerator GetCustomFunctionEnumerator()
        {
            return calcController.GetCustomFunctionEnumerator();
        }

        public void RemoveCustomFunction(string name)
        {
            calcController.RemoveCustomFunction(name);
        }

        public void ClearCustomFunctions()
        {
            calcController.ClearCustomFunctions();
        }

        public void AddCustomName(string name, Expression value)
        {
            calcController.AddCustomName(name, value);
        }

        public void AddCustomName(string name, string value, int baseRow, int baseColumn)
        {
            calcController.AddCustomName(name, value, baseRow, baseColumn);
        }

        public Expression GetCustomName(string name)
        {
            return calcController.GetCustomName(name);
        }

        public string GetCustomName(string name, int baseRow, int baseColumn)
        {
            return calcController.GetCustomName(name, baseRow, baseColumn);
        }

        public IEnumerator GetCustomNameEnumerator()
        {
            return calcController.GetCustomNameEnumerator();
        }

        public void RemoveCustomName(string name)
        {
            calcController.RemoveCustomName(name);
        }

        public void ClearCustomNames()
        {
            calcController.ClearCustomNames();
        }

        #endregion

        #region Aggregation

        public event AggregateEventHandler Aggregate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { aggregate = (AggregateEventHandler)Delegate.Combine(aggregate, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { aggregate = (AggregateEventHandler)Delegate.Remove(aggregate, value); }
        }

        protected virtual void OnAggregate(AggregateArgs e)
        {
            if (aggregate != null)
                aggregate(this, e);
        }

        public AggregationType GetAggregationType(int column)
        {
            object o = columnAggTypes[column];
            return o == null ? AggregationType.None : (AggregationType)o;
        }

        /// <summary>
        /// None is kept as no entry.
        /// </summary>
        public void SetAggregationType(int column, AggregationType value)
        {
            columnAggTypes[column] = value == AggregationType.None ? null : (object)value;
        }

        /// <summary>
        /// The result of aggregating the block. Without a formula, a SUBTOTAL formula of the
        /// aggregation type's code is built over the block (whole columns or rows where the row or
        /// column part is missing). Handlers of Aggregate may change the formula, which is then
        /// evaluated again, or set the result themselves.
        /// </summary>
        public object GetAggregationResult(int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula)
        {
            if (aggType == AggregationType.None)
                return null;
            string formula = aggformula;
            if (aggType != AggregationType.Custom && (formula == null || formula.Length == 0))
            {
                bool hasColumn = column >= 0 && columnCount > 0;
                bool hasRow = row >= 0 && rowCount > 0;
                if (!hasColumn && !hasRow)
                    throw new ArgumentException();
                StringBuilder builder = new StringBuilder();
                builder.Append(string.Format(CultureInfo.InvariantCulture, "SUBTOTAL({0},", (int)aggType));
                // In R1C1 style the row part comes first: "R2C2:R5C4".
                bool rowFirst = ReferenceStyle == ReferenceStyle.R1C1;
                if (hasRow && rowFirst) builder.Append(RowReferenceText(row));
                if (hasColumn) builder.Append(ColumnReferenceText(column));
                if (hasRow && !rowFirst) builder.Append(RowReferenceText(row));
                builder.Append(":");
                if (hasRow && rowFirst) builder.Append(RowReferenceText(row + rowCount - 1));
                if (hasColumn) builder.Append(ColumnReferenceText(column + columnCount - 1));
                if (hasRow && !rowFirst) builder.Append(RowReferenceText(row + rowCount - 1));
                builder.Append(")");
                formula = builder.ToString();
            }
            object result = null;
            if (formula != null && formula.Length > 0)
                result = EvaluateFormulaText(formula);
            AggregateArgs e = new AggregateArgs(row, column, rowCount, columnCount, aggType);
            e.Formula = formula;
            e.Result = result;
            OnAggregate(e);
            if (e.Formula != formula && e.Formula != null && e.Formula.Length > 0)
                e.Result = EvaluateFormulaText(e.Formula);
            return e.Result;
        }

        /// <summary>
        /// A1 columns count in letters from A (0), Z (25), AA (26); R1C1 columns are C1, C2...
        /// </summary>
        private string ColumnReferenceText(int column)
        {
            if (ReferenceStyle == ReferenceStyle.R1C1)
                return "C" + (column + 1).ToString(CultureInfo.InvariantCulture);
            StringBuilder sb = new StringBuilder();
            for (column++; column > 0; column = (column - 1) / 26)
                sb.Insert(0, (char)('A' + (column - 1) % 26));
            return sb.ToString();
        }

        private string RowReferenceText(int row)
        {
            if (ReferenceStyle == ReferenceStyle.R1C1)
                return "R" + (row + 1).ToString(CultureInfo.InvariantCulture);
            return (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formula text evaluated as if it stood in the first cell.
        /// </summary>
        private object EvaluateFormulaText(string formula)
        {
            return EvaluateEx(ParseFormula(0, 0, formula), 0, 0, false, false);
        }

        #endregion

        #region Goal seek

        /// <summary>
        /// Looks for the value of the variable cell that makes the formula cell of formulaModel
        /// give desiredResult, by secant steps from the variable's current value. The value found
        /// is left in the variable cell and true returned; otherwise the cell gets its old value
        /// back and false is returned.
        /// </summary>
        public bool GoalSeek(int variableRow, int variableColumn, DefaultSheetDataModel formulaModel, int formulaRow, int formulaColumn, double desiredResult)
        {
            object old = GetValue(variableRow, variableColumn);
            double x0;
            try
            {
                x0 = old == null ? 0.0 : CalcConvert.ToDouble(old);
            }
            catch (InvalidCastException)
            {
                x0 = 0.0;
            }
            double x1 = x0 == 0.0 ? 0.01 : x0 * 1.01;
            double? f0 = GoalError(x0, variableRow, variableColumn, formulaModel, formulaRow, formulaColumn, desiredResult);
            bool found = false;
            for (int i = 0; i < 100 && f0.HasValue; i++)
            {
                if (Math.Abs(f0.Value) < 0.001)
                {
                    SetValue(variableRow, variableColumn, x0);
                    found = true;
                    break;
                }
                double? f1 = GoalError(x1, variableRow, variableColumn, formulaModel, formulaRow, formulaColumn, desiredResult);
                if (!f1.HasValue)
                    break;
                if (f1.Value == f0.Value)
                {
                    x1 = x0 + (x1 - x0) * 2;
                    continue;
                }
                double x2 = x1 - f1.Value * (x0 - x1) / (f0.Value - f1.Value);
                x0 = x1;
                f0 = f1;
                x1 = x2;
            }
            if (!found)
                SetValue(variableRow, variableColumn, old);
            return found;
        }

        /// <summary>
        /// How far the formula cell is from the goal with x in the variable cell; null when the
        /// formula gives no number.
        /// </summary>
        private double? GoalError(double x, int variableRow, int variableColumn, DefaultSheetDataModel formulaModel, int formulaRow, int formulaColumn, double desiredResult)
        {
            SetValue(variableRow, variableColumn, x);
            if (!AutoCalculation)
                Recalculate();
            object result = formulaModel.GetValue(formulaRow, formulaColumn);
            if (result is CalcError || result == null)
                return null;
            try
            {
                return CalcConvert.ToDouble(result) - desiredResult;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        #endregion

        #region Data sources

        /// <summary>
        /// True for Nullable&lt;T&gt;.
        /// </summary>
        internal bool IsNullable(Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// A binding source got another data source: the cached rows and columns are dropped and
        /// the model reports itself changed.
        /// </summary>
        internal void OnDataSourceChanged(object sender, EventArgs e)
        {
            cachedPropertyDescriptors = null;
            cachedData = null;
            FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        #endregion
    }
}
