/*
 * Evaluates parsed formula expressions against the cells of the sheet data model, and runs
 * recalculation, custom functions, custom names and the parsing-suspended flag.
 * EvaluateExpression2 dispatches on the kind of expression. Literals return their values, cell and
 * range references become references or arrays checked against the model's size, and names,
 * multi-ranges and tables are turned into other expressions that are evaluated again through
 * EvaluateFormula. Function calls go to EvaluateFunction, which fills its arguments through
 * EvaluateArgument. UpdateCellValue uses the evaluator to refresh one cell, storing the result in
 * cellValues or, through UpdateValueToDataView, in a bound DataView; RecalculateInternal wraps
 * CalcSettingsStore.Recalculate2 so that the bound rows edited during a pass are committed
 * together afterwards. The name branches share bindingQueue to detect names that refer to
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The formula core of the model: evaluation of expressions, recalculation, custom functions
    /// and custom names, and suspending formula parsing.
    /// </summary>
    public partial class DefaultSheetDataModel
    {
        /// <summary>
        /// Set while formula parsing is suspended (SuspendFormulaParsing); calls do not nest.
        /// </summary>
        private bool parsingSuspended;

        #region Evaluation

        /// <summary>
        /// Evaluates an expression at row, column. requiresReference asks for a reference instead
        /// of a value (for arguments that accept references); isVolatileAllowed lets volatile
        /// functions queue the evaluating cell (or link) for the next recalculation;
        /// convertToScalar turns a single-cell result into its value. The target counts, when
        /// positive, size the block a reference evaluates to (array formulas).
        /// </summary>
        internal object EvaluateExpression2(Expression expr, int row, int column, bool requiresReference, bool isVolatileAllowed, bool convertToScalar, CalcLink link, int targetRowCount, int targetColumnCount)
        {
            // Parentheses are stripped at any depth before dispatch, so ((1)) reaches the
            // DoubleExpression branch as a plain 1.
            while (expr is ParenthesesExpression)
            {
                expr = ((ParenthesesExpression)expr).Arg;
            }
            // The literal kinds (number, boolean, string, error, array, missing argument) return
            // their stored value and ignore the coordinates and every flag.
            if (expr is DoubleExpression)
            {
                return ((DoubleExpression)expr).Value;
            }
            if (expr is BooleanExpression)
            {
                return ((BooleanExpression)expr).Value;
            }
            if (expr is StringExpression)
            {
                return ((StringExpression)expr).Value;
            }
            if (expr is ErrorExpression)
            {
                return ((ErrorExpression)expr).Value;
            }
            if (expr is ArrayExpression)
            {
                return ((ArrayExpression)expr).Value;
            }
            if (expr is MissingArgumentExpression)
            {
                return ((MissingArgumentExpression)expr).Value;
            }
            if (expr is CellExpression)
            {
                CellExpression cell = (CellExpression)expr;
                // Relative coordinates are offsets from the evaluating cell.
                int r = cell.Row + (cell.RowRelative ? row : 0);
                int c = cell.Column + (cell.ColumnRelative ? column : 0);
                // The check uses rowCount2 and columnCount2. For example, a relative cell with Row
                // -1 evaluated at row 0 gives r = -1, so the result is CalcError.Reference rather
                // than an exception.
                if (0 <= r && r < rowCount2 && 0 <= c && c < columnCount2)
                {
                    // When a reference is requested, positive target counts widen the single cell
                    // into a block anchored at it. Targets 3 and 2 make a 3x2 reference at (r, c);
                    // zero or negative targets keep it 1x1.
                    if (requiresReference)
                    {
                        return new ConcreteCalcReference(this, null, r, c, targetRowCount > 0 ? targetRowCount : 1, targetColumnCount > 0 ? targetColumnCount : 1);
                    }
                    // A scalar request reads the cell value directly. Otherwise the cell is
                    // wrapped in a ConcreteCalcArray with the same sizing as the reference.
                    if (convertToScalar)
                    {
                        return GetValue(r, c);
                    }
                    return new ConcreteCalcArray(this, null, r, c, targetRowCount > 0 ? targetRowCount : 1, targetColumnCount > 0 ? targetColumnCount : 1);
                }
                return CalcError.Reference;
            }
            if (expr is RangeExpression)
            {
                RangeExpression range = (RangeExpression)expr;
                // An absolute row (column) of -1 means every row (column).
                bool allRows = range.Row == -1 && !range.RowRelative;
                bool allColumns = range.Column == -1 && !range.ColumnRelative;
                // The start of the range takes the same relative offset as a single cell, and a
                // whole-axis range starts at 0.
                int r = allRows ? 0 : range.Row + (range.RowRelative ? row : 0);
                int c = allColumns ? 0 : range.Column + (range.ColumnRelative ? column : 0);
                // A positive target count below rowCount2 replaces the range's own height. A
                // 10-row range evaluated with targetRowCount 3 yields 3 rows; a target of 0, or
                // one of at least rowCount2, keeps range.RowCount.
                int rc = allRows ? rowCount2 : (targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : range.RowCount);
                int cc = allColumns ? columnCount2 : (targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : range.ColumnCount);
                // The whole block must fit: r + rc may equal rowCount2 but not exceed it. A 5-row
                // range starting at row 97 of 100 rows therefore gives CalcError.Reference.
                if (0 <= r && r + rc <= rowCount2 && 0 <= c && c + cc <= columnCount2)
                {
                    if (requiresReference)
                    {
                        return new ConcreteCalcReference(this, null, r, c, rc, cc);
                    }
                    return new ConcreteCalcArray(this, null, r, c, rc, cc);
                }
                return CalcError.Reference;
            }
            if (expr is ExternalCellExpression)
            {
                ExternalCellExpression cell = (ExternalCellExpression)expr;
                // The source of an external cell is resolved to a DefaultSheetDataModel. When that
                // yields null, control falls through to CalcError.Reference.
                DefaultSheetDataModel model = CalcSettingsStore.AsSheetModel(cell.Source);
                if (model != null)
                {
                    int r = cell.Row + (cell.RowRelative ? row : 0);
                    int c = cell.Column + (cell.ColumnRelative ? column : 0);
                    // External coordinates are checked against the source model's RowCount and
                    // ColumnCount, not against this model's size.
                    if (0 <= r && r < model.RowCount && 0 <= c && c < model.ColumnCount)
                    {
                        if (requiresReference)
                        {
                            return new ConcreteCalcReference(model, null, r, c, targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : 1, targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : 1);
                        }
                        if (convertToScalar)
                        {
                            return model.GetValue(r, c);
                        }
                        return new ConcreteCalcArray(model, null, r, c, targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : 1, targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : 1);
                    }
                }
                return CalcError.Reference;
            }
            if (expr is ExternalRangeExpression)
            {
                ExternalRangeExpression range = (ExternalRangeExpression)expr;
                DefaultSheetDataModel model = CalcSettingsStore.AsSheetModel(range.Source);
                if (model != null)
                {
                    bool allRows = range.Row == -1 && !range.RowRelative;
                    bool allColumns = range.Column == -1 && !range.ColumnRelative;
                    int r = allRows ? 0 : range.Row + (range.RowRelative ? row : 0);
                    int c = allColumns ? 0 : range.Column + (range.ColumnRelative ? column : 0);
                    // An external whole-axis range spans the source model's full RowCount or
                    // ColumnCount. Otherwise the extent follows the target-count rule of the local
                    // range branch.
                    int rc = allRows ? model.RowCount : (targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : range.RowCount);
                    int cc = allColumns ? model.ColumnCount : (targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : range.ColumnCount);
                    if (0 <= r && r + rc <= model.RowCount && 0 <= c && c + cc <= model.ColumnCount)
                    {
                        if (requiresReference)
                        {
                            return new ConcreteCalcReference(model, null, r, c, rc, cc);
                        }
                        return new ConcreteCalcArray(model, null, r, c, rc, cc);
                    }
                }
                return CalcError.Reference;
            }
            if (expr is MultiRangeExpression)
            {
                Expression resolved = null;
                // TableCaseSensitive is a static flag on MultiRangeEvaluator. It is set only
                // around the resolve call and reset in the finally block, so it returns to false
                // even when resolution throws.
                try
                {
                    global::MultiRangeEvaluator.TableCaseSensitive = true;
                    // bindingQueue is passed to the resolver, so it shares the list of names in
                    // progress that the name branches below use.
                    resolved = global::MultiRangeEvaluator.ResolveMultiRangeScoped(row, column, (MultiRangeExpression)expr, this, isVolatileAllowed, link, targetRowCount, targetColumnCount, bindingQueue);
                }
                finally
                {
                    global::MultiRangeEvaluator.TableCaseSensitive = false;
                }
                // An unresolved multi-range gives CalcError.Value. A resolved one is an ordinary
                // expression and is evaluated again with the same flags and link.
                if (resolved == null)
                {
                    return CalcError.Value;
                }
                return EvaluateFormula(resolved, row, column, requiresReference, isVolatileAllowed, link);
            }
            if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
                // The operand is always evaluated as a value (requiresReference false), whatever
                // the caller asked for.
                object arg = EvaluateFormula(unary.Arg, row, column, false, isVolatileAllowed, link);
                // An error operand passes through unchanged and a missing operand becomes
                // CalcError.NotAvailable. An operator that cannot convert its operand
                // (InvalidCastException) yields CalcError.Value.
                if (arg is CalcError)
                {
                    return arg;
                }
                if (arg is CalcMissingArgument)
                {
                    return CalcError.NotAvailable;
                }
                try
                {
                    return unary.Operator.Evaluate(arg);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
                object arg0;
                object arg1;
                if (binary.Operator is UnionOperatorInfo)
                {
                    // The operands of a union stay arrays so that they can be joined.
                    arg0 = EvaluateFormulaCore(binary.Arg0, row, column, false, isVolatileAllowed, false, link);
                    arg1 = EvaluateFormulaCore(binary.Arg1, row, column, false, isVolatileAllowed, false, link);
                }
                else
                {
                    // Both operands are evaluated before any error check. A volatile function in
                    // the second operand is therefore still registered even when the first operand
                    // is an error.
                    arg0 = EvaluateFormula(binary.Arg0, row, column, false, isVolatileAllowed, link);
                    arg1 = EvaluateFormula(binary.Arg1, row, column, false, isVolatileAllowed, link);
                }
                // The checks run left to right. With arg0 a division error and arg1 a reference
                // error, the division error is returned.
                if (arg0 is CalcError)
                {
                    return arg0;
                }
                if (arg0 is CalcMissingArgument)
                {
                    return CalcError.NotAvailable;
                }
                if (arg1 is CalcError)
                {
                    return arg1;
                }
                if (arg1 is CalcMissingArgument)
                {
                    return CalcError.NotAvailable;
                }
                try
                {
                    // Two array operands of a union are joined into one ConcreteCalcUnionArray.
                    // Any other union operands go to the operator's own Evaluate.
                    if (binary.Operator is UnionOperatorInfo && arg0 is CalcArray && arg1 is CalcArray)
                    {
                        return new ConcreteCalcUnionArray(new CalcArray[] { (CalcArray)arg0, (CalcArray)arg1 });
                    }
                    return binary.Operator.Evaluate(arg0, arg1);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            if (expr is FunctionExpression)
            {
                // A function call keeps the caller's requiresReference and convertToScalar flags,
                // so EvaluateFunction can shape its result to match.
                return EvaluateFunction((FunctionExpression)expr, row, column, requiresReference, isVolatileAllowed, convertToScalar, link);
            }
            if (expr is ExternalNameExpression)
            {
                ExternalNameExpression name = (ExternalNameExpression)expr;
                // bindingQueue holds the names being expanded; meeting one again is a name that
                // refers to itself.
                NameEntry entry = new NameEntry(name.Name, name.Source);
                // If name A is defined as B+1 and B as A*2, evaluating A adds A, then B, then
                // meets A again. It returns CalcError.Name instead of recursing without end.
                if (bindingQueue.Contains(entry))
                {
                    return CalcError.Name;
                }
                bindingQueue.Add(entry);
                // The entry is removed in finally once the name is evaluated or fails. The same
                // name can then appear again elsewhere in a formula: A+A is not a cycle.
                try
                {
                    DefaultSheetDataModel model = CalcSettingsStore.AsSheetModel(name.Source);
                    // A source that maps to no model gives CalcError.Name.
                    if (model == null)
                    {
                        return CalcError.Name;
                    }
                    // A name scoped to the source sheet comes first, the workbook name after.
                    Expression value = model.GetModelScopeCustomName(name.Name);
                    if (value == null)
                    {
                        // When the source sheet has no scoped name of that text, the lookup falls
                        // back to GetCustomName on this model.
                        value = GetCustomName(name.Name);
                    }
                    if (value == null)
                    {
                        return CalcError.Name;
                    }
                    return EvaluateFormula(value, row, column, requiresReference, isVolatileAllowed, link);
                }
                finally
                {
                    bindingQueue.Remove(entry);
                }
            }
            if (expr is NameExpression)
            {
                NameExpression name = (NameExpression)expr;
                Expression value = null;
                NameEntry entry;
                // A name scoped to this sheet is looked up only for the outermost name; names met
                // inside a name's formula resolve as workbook names.
                if (bindingQueue.Count == 0)
                {
                    value = GetModelScopeCustomName(name.Name);
                }
                // The entry carries this model only when a sheet-scoped value was found; a
                // workbook name is keyed with a null source. A sheet name and a workbook name with
                // the same text therefore count as different entries in bindingQueue.
                entry = new NameEntry(name.Name, value == null ? null : this);
                if (bindingQueue.Contains(entry))
                {
                    return CalcError.Name;
                }
                bindingQueue.Add(entry);
                try
                {
                    if (value == null)
                    {
                        value = GetCustomName(name.Name);
                    }
                    if (value == null)
                    {
                        return CalcError.Name;
                    }
                    return EvaluateFormula(value, row, column, requiresReference, isVolatileAllowed, link);
                }
                finally
                {
                    bindingQueue.Remove(entry);
                }
            }
            if (expr is TableReferenceExpression)
            {
                TableReferenceExpression tableReference = (TableReferenceExpression)expr;
                // Table data that is not an ITableRange gives CalcError.Reference.
                ITableRange table = tableReference.TableData as ITableRange;
                if (table != null)
                {
                    bool failed;
                    CalcError error;
                    // The structured reference becomes a plain range over the table's data,
                    // taking its header and total rows into account.
                    ExternalReferenceExpression reference = TableUtils.CreateExternalReferenceDetailed(row, column, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, table.DataSource, table.DataRange, table.HeaderRowIndex != -1, table.TotalRowIndex != -1, out failed, out error);
                    if (reference != null)
                    {
                        return EvaluateFormula(reference, row, column, requiresReference, isVolatileAllowed, link);
                    }
                    // When no reference could be built, the error from
                    // CreateExternalReferenceDetailed is returned. The failed flag is not read.
                    return error;
                }
                return CalcError.Reference;
            }
            // Any other expression kind throws ArgumentException, so a new Expression subclass
            // needs its own branch above.
            throw new ArgumentException("expr");
        }

        /// <summary>
        /// Evaluates a function call. IF and CHOOSE evaluate only the argument they select; the
        /// result range of a three-argument SUMIF is sized by its criteria range.
        /// </summary>
        private object EvaluateFunction(FunctionExpression function, int row, int column, bool requiresReference, bool isVolatileAllowed, bool convertToScalar, CalcLink link)
        {
            FunctionInfo info = function.Function;
            // Arguments are stored in args by position. Slots that are never evaluated, such as
            // the branches IF and CHOOSE do not select, stay null when info.Evaluate receives the
            // array.
            object[] args = new object[function.ArgCount];
            if (info == null)
            {
                // A function the parser did not know is looked up among the custom functions.
                info = GetCustomFunction(function.FunctionName);
                if (info == null)
                {
                    return CalcError.Name;
                }
                // The argument count is checked only for functions found here as custom functions;
                // a function the parser already bound is not checked. For example, MinArgs 1 and
                // MaxArgs 2 with three arguments gives CalcError.Value.
                if (args.Length < info.MinArgs || info.MaxArgs < args.Length)
                {
                    return CalcError.Value;
                }
            }
            // A volatile function registers its caller with CalcSettingsStore before any argument
            // is evaluated. A link is queued as a pending range; otherwise the cell state at (row,
            // column) is fetched with true and added as a span.
            if (isVolatileAllowed && info.IsVolatile())
            {
                if (link != null)
                {
                    CalcSettingsStore.AddPendingRange(link);
                }
                else
                {
                    CellCalc cell = GetCellState(row, column, true);
                    if (cell != null)
                    {
                        CalcSettingsStore.AddSpan(cell);
                    }
                }
            }
            object failure;
            if (info is IfFunctionInfo)
            {
                // IF with no arguments skips every evaluation and passes an empty args array to
                // the function.
                if (args.Length > 0)
                {
                    if (!EvaluateArgument(info, function, 0, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                    int selected;
                    try
                    {
                        // The condition picks the index: true selects 1 and false selects 2. For
                        // IF(cond, x) with a false condition, selected is 2, which is not less
                        // than args.Length 2, so nothing more is evaluated and args[1] stays null.
                        selected = CalcConvert.ToBool(args[0]) ? 1 : 2;
                    }
                    catch (InvalidCastException)
                    {
                        return CalcError.Value;
                    }
                    if (selected < args.Length && !EvaluateArgument(info, function, selected, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                }
            }
            else if (info is ChooseFunctionInfo)
            {
                if (args.Length > 0)
                {
                    if (!EvaluateArgument(info, function, 0, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                    // CHOOSE(2, a, b, c) gives selected 2, so only args[2] (b) is evaluated. An
                    // index of 0, or of 4 and above, in that call leaves every choice null.
                    int selected = CalcConvert.ToInt(args[0]);
                    if (1 <= selected && selected < args.Length && !EvaluateArgument(info, function, selected, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                }
            }
            else if (info is SumIfFunctionInfo && function.ArgCount == 3)
            {
                // A three-argument SUMIF evaluates its range and criteria (indexes 0 and 1) first,
                // so the size of the range is known before the sum range is read.
                for (int i = 0; i < 2; i++)
                {
                    if (!EvaluateArgument(info, function, i, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                }
                Expression sumRange = function.GetArg(2);
                // The sum range is evaluated with the first argument's RowCount and ColumnCount as
                // target counts. The local range branch above applies such counts only when they
                // are below the model's size.
                if (sumRange != null && args[0] is CalcArray)
                {
                    CalcArray criteria = (CalcArray)args[0];
                    args[2] = EvaluateFormulaSized(sumRange, row, column, info.AcceptsReference(2), isVolatileAllowed, link, criteria.RowCount, criteria.ColumnCount);
                }
                else if (sumRange != null && args[0] is CalcReference)
                {
                    CalcReference criteria = (CalcReference)args[0];
                    args[2] = EvaluateFormulaSized(sumRange, row, column, info.AcceptsReference(2), isVolatileAllowed, link, criteria.RowCount, criteria.ColumnCount);
                }
                else
                {
                    // When the first argument is neither an array nor a reference, the sum range
                    // is evaluated with no target size.
                    args[2] = EvaluateFormula(sumRange, row, column, info.AcceptsReference(2), isVolatileAllowed, link);
                }
                // The sum range gets the same error and missing-argument filtering that
                // EvaluateArgument applies to the other arguments.
                if (!info.AcceptsError(2) && args[2] is CalcError)
                {
                    return args[2];
                }
                if (!info.AcceptsMissingArgument(2) && args[2] is CalcMissingArgument)
                {
                    return CalcError.NotAvailable;
                }
            }
            else
            {
                // Every other function evaluates its arguments in order and stops at the first
                // rejected one, so later arguments are never evaluated.
                for (int i = 0; i < args.Length; i++)
                {
                    if (!EvaluateArgument(info, function, i, args, row, column, isVolatileAllowed, link, out failure))
                    {
                        return failure;
                    }
                }
            }
            // An InvalidCastException thrown by the function's Evaluate, or by the result
            // conversion below, becomes CalcError.Value.
            try
            {
                // Context-sensitive functions also get the evaluating cell.
                object result = info.IsContextSensitive && info.IsContextSensitiveWhenHasArguments(function.ArgCount)
                    ? info.Evaluate(args, new ConcreteCalcReference(this, null, row, column, 1, 1))
                    : info.Evaluate(args);
                // A reference never reaches a caller that asked for a value: a single cell becomes
                // its value (when a scalar is wanted), a block becomes an array.
                if (!requiresReference && result is CalcReference)
                {
                    // A function that returns a 3x2 reference to a caller wanting a value produces
                    // a ConcreteCalcArrayWrappingReference over those six cells. A 1x1 reference
                    // is read as a value only when convertToScalar is set.
                    CalcReference reference = (CalcReference)result;
                    if (reference.RowCount == 1 && reference.ColumnCount == 1)
                    {
                        if (convertToScalar)
                        {
                            result = reference.GetValue(reference.Row, reference.Column);
                        }
                    }
                    else
                    {
                        result = new ConcreteCalcArrayWrappingReference(reference);
                    }
                }
                else if (!requiresReference && convertToScalar && result is CalcArray)
                {
                    // A scalar request on an array result takes its top-left element (0, 0).
                    result = ((CalcArray)result).GetValue(0, 0);
                }
                return result;
            }
            catch (InvalidCastException)
            {
                return CalcError.Value;
            }
        }

        /// <summary>
        /// Evaluates argument i of a function into args. Returns false, with the value to return
        /// in failure, when the argument is an error or a missing argument the function does not
        /// accept.
        /// </summary>
        private bool EvaluateArgument(FunctionInfo info, FunctionExpression function, int i, object[] args, int row, int column, bool isVolatileAllowed, CalcLink link, out object failure)
        {
            failure = null;
            // The argument is evaluated as a reference only where the function accepts a reference
            // at that position.
            args[i] = EvaluateFormula(function.GetArg(i), row, column, info.AcceptsReference(i), isVolatileAllowed, link);
            // Errors and missing arguments pass only at positions where the function accepts them.
            // Otherwise an error is handed back as is, and a missing argument becomes
            // CalcError.NotAvailable.
            if (!info.AcceptsError(i) && args[i] is CalcError)
            {
                failure = args[i];
                return false;
            }
            if (!info.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
            {
                failure = CalcError.NotAvailable;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Evaluates the formula of a cell again and stores the result when it changed (in the
        /// bound data view for a bound cell), raising CellsUpdated.
        /// </summary>
        internal void UpdateCellValue(int row, int column)
        {
            Expression expression = GetExpression(row, column);
            // A cell with no expression is left unchanged and raises no event.
            if (expression == null)
            {
                return;
            }
            // The stored value is read first, so an unchanged result can be skipped with no write
            // and no event.
            object oldValue = GetValueInternal(row, column, true, expression);
            // The cell is evaluated with volatile functions allowed, scalar conversion on and no
            // link, so a volatile formula queues its own cell.
            object value = EvaluateFormulaCore(expression, row, column, false, true, true, null);
            // A cell holds no array: only a TREND formula keeps its first value.
            if (value is CalcArray)
            {
                if (expression is FunctionExpression && ((FunctionExpression)expression).Function is TrendFunctionInfo)
                {
                    value = ((CalcArray)value).GetValue(0, 0);
                }
                else
                {
                    value = CalcError.Value;
                }
            }
            // Values are compared with object.Equals, so a recalculated 3.0 equal to the stored
            // 3.0 causes no write and no CellsUpdated.
            if (object.Equals(value, oldValue))
            {
                return;
            }
            // While formulaParsingSuspended is set, no data view is consulted and the model row is
            // used as it is, so the value always goes to cellValues.
            DataView dataView = formulaParsingSuspended ? null : GetDataView();
            int dataRow = formulaParsingSuspended ? row : GetDataRowFromModelRow(row);
            // The value goes to cellValues when there is no data view, when the column is unbound,
            // or when the model row has no data row (dataRow below 0).
            if (dataView == null || !IsColumnBound(column) || dataRow < 0)
            {
                cellValues[row, column] = value;
            }
            else if (UpdateValueToDataView(dataView, column, dataRow, value))
            {
                // When the data-view write is given up, the method returns before the change
                // event.
                return;
            }
            // Otherwise CellsUpdated is raised for this single cell, unless
            // formulaParsingSuspended is set.
            if (!formulaParsingSuspended)
            {
                FireChanged(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Writes a calculated value into the bound data view. Returns true when the write is given
        /// up (an error value, a value the column's type does not take), so no change event follows.
        /// </summary>
        internal virtual bool UpdateValueToDataView(DataView dataView, int column, int dataRow, object value)
        {
            if (value is CalcError)
            {
                // An error result is never written into the data view.
                return true;
            }
            int dataColumn = GetDataColumnFromModelColumn(column);
            // A model column with no data column (a negative index) skips the write but still
            // returns false, so the caller raises CellsUpdated.
            if (dataColumn >= 0 && dataRow >= 0)
            {
                DataColumn boundColumn = dataView.Table.Columns[dataColumn];
                // A read-only bound column is not written.
                if (!boundColumn.ReadOnly)
                {
                    if (value == null)
                    {
                        // null is stored as DBNull.Value, which a DataTable uses for an empty
                        // field.
                        value = DBNull.Value;
                    }
                    else if (value.GetType() != boundColumn.DataType)
                    {
                        // A value of another type is converted to the column's DataType. A double
                        // 3.0 becomes Int32 3 for an integer column, while the string "abc" raises
                        // FormatException and the write is given up.
                        try
                        {
                            value = Convert.ChangeType(value, boundColumn.DataType);
                        }
                        catch (InvalidCastException)
                        {
                            return true;
                        }
                        catch (FormatException)
                        {
                            return true;
                        }
                        catch (OverflowException)
                        {
                            return true;
                        }
                    }
                    // alwaysRefresh is set only for the duration of the write and is cleared
                    // afterwards.
                    alwaysRefresh = true;
                    try
                    {
                        // The field is written only when it differs from the converted value, so
                        // an equal value starts no edit. Exceptions raised while reading or
                        // writing the row are caught, and the method still returns false.
                        if (!value.Equals(dataView[dataRow][dataColumn]))
                        {
                            dataView[dataRow][dataColumn] = value;
                            // The edit is committed now, or after the recalculation pass that
                            // collects the rows.
                            if (immediateEdit)
                            {
                                // With immediateEdit, each write is committed on its own.
                                // Otherwise the data row is added once to pendingEditRows, and
                                // RecalculateInternal commits it after the pass.
                                dataView[dataRow].EndEdit();
                            }
                            else if (pendingEditRows != null && !pendingEditRows.Contains(dataRow))
                            {
                                pendingEditRows.Add(dataRow);
                            }
                        }
                    }
                    catch
                    {
                    }
                    alwaysRefresh = false;
                }
            }
            return false;
        }

        #endregion

        #region Recalculation

        /// <summary>
        /// Drops every pending calculation list.
        /// </summary>
        internal virtual void ClearDirties()
        {
            // Dropping the lists goes to CalcSettingsStore; no cell values or events are touched
            // here.
            CalcSettingsStore.ClearLists();
        }

        /// <summary>
        /// Recalculates the cells that need it.
        /// </summary>
        public void Recalculate()
        {
            RecalculateInternal(true);
        }

        /// <summary>
        /// Recalculates the cells that need it. With a bound data view the changed data rows are
        /// committed once, after the pass.
        /// </summary>
        internal virtual void RecalculateInternal(bool notifyUI)
        {
            // When CalcSettingsStore.IsDirty is true the method returns without running a pass.
            // notifyUI is not read.
            if (CalcSettingsStore.IsDirty)
            {
                return;
            }
            DataView dataView = GetDataView();
            if (dataView != null && dataView.Table != null)
            {
                // The edit flags are saved so they can be restored afterwards. Setting
                // immediateEdit to false sends the writes made in UpdateValueToDataView into the
                // new pendingEditRows list.
                bool oldImmediateEdit = immediateEdit;
                bool oldAddingRow = addingRow;
                immediateEdit = false;
                pendingEditRows = new List<int>();
                addingRow = true;
                // During this pass, every bound cell written through UpdateValueToDataView adds
                // its data row to pendingEditRows.
                CalcSettingsStore.Recalculate2();
                // Committing the rows must not start another calculation.
                bool oldAutoCalculation = AutoCalculation;
                AutoCalculation = false;
                // Each collected row is committed once: three cells recalculated in data row 4 add
                // row 4 a single time and cause one EndEdit.
                foreach (int dataRow in pendingEditRows)
                {
                    dataView[dataRow].EndEdit();
                }
                // The list is released and the flags are restored in reverse order, so later
                // writes outside a pass commit at once again if immediateEdit was on.
                pendingEditRows = null;
                AutoCalculation = oldAutoCalculation;
                addingRow = oldAddingRow;
                immediateEdit = oldImmediateEdit;
            }
            else
            {
                // Without a data view, or with one that has no table, the pass runs directly with
                // no batching of edits.
                CalcSettingsStore.Recalculate2();
            }
        }

        /// <summary>
        /// Recalculates every formula of the model.
        /// </summary>
        public void RecalculateAll()
        {
            RecalculateAllInternal();
        }

        internal virtual void RecalculateAllInternal()
        {
            // Every column, every row and the whole rowCount2 by columnCount2 cell block are
            // collected first. The following Recalculate is the same pass that the public
            // Recalculate runs.
            CollectColumns(0, columnCount2);
            CollectRows(0, rowCount2);
            CollectRangeCells(0, 0, rowCount2, columnCount2);
            Recalculate();
        }

        #endregion

        #region Custom functions

        /// <summary>
        /// Adds a custom function that formulas of the model can call.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomFunction(FunctionInfo functionInfo)
        {
            // The public member forwards to an internal virtual one, so a derived model can
            // override the behaviour behind the same public entry point.
            AddCustomFunctionInternal(functionInfo);
        }

        internal virtual void AddCustomFunctionInternal(FunctionInfo functionInfo)
        {
            // A null function is rejected before it reaches CalcSettingsStore.
            if (functionInfo == null)
            {
                throw new ArgumentNullException("functionInfo");
            }
            CalcSettingsStore.AddFunction(functionInfo);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveCustomFunction(string name)
        {
            RemoveCustomFunctionInternal(name);
        }

        internal virtual void RemoveCustomFunctionInternal(string name)
        {
            // The name goes straight to CalcSettingsStore.RemoveFunction, with no check here.
            CalcSettingsStore.RemoveFunction(name);
        }

        public void ClearCustomFunctions()
        {
            ClearCustomFunctionsInternal();
        }

        internal virtual void ClearCustomFunctionsInternal()
        {
            CalcSettingsStore.ClearFunctions();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public FunctionInfo GetCustomFunction(string name)
        {
            return GetCustomFunctionInternal(name);
        }

        internal virtual FunctionInfo GetCustomFunctionInternal(string name)
        {
            // The lookup goes through FindCustomFunction to CalcSettingsStore.GetFunction.
            // EvaluateFunction uses the same public lookup for functions the parser left unbound.
            return FindCustomFunction(name);
        }

        private FunctionInfo FindCustomFunction(string name)
        {
            return CalcSettingsStore.GetFunction(name);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerator GetCustomFunctionEnumerator()
        {
            return GetCustomFunctionEnumeratorInternal();
        }

        internal virtual IEnumerator GetCustomFunctionEnumeratorInternal()
        {
            // The enumerator comes from CalcSettingsStore.GetFunctionNames.
            return CalcSettingsStore.GetFunctionNames();
        }

        #endregion

        #region Custom names

        /// <summary>
        /// Adds a custom name for a formula; relative references in it are read against baseRow,
        /// baseColumn.
        /// </summary>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn)
        {
            // Forwards to the five-argument overload with string.Empty as the last argument.
            AddCustomName(name, value, baseRow, baseColumn, string.Empty);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomName(string name, Expression value)
        {
            // A name added from an expression goes to AddScopedCustomName with suppressEvent
            // false, so CustomNameChanged is raised.
            AddScopedCustomName(name, value, false);
        }

        /// <summary>
        /// Adds a workbook name for an expression, with no comment; suppressEvent leaves out the
        /// CustomNameChanged event.
        /// </summary>
        internal void AddScopedCustomName(string name, Expression expression, bool suppressEvent)
        {
            AddCustomName(name, expression, string.Empty, suppressEvent);
        }

        public void RemoveCustomName(string name)
        {
            RemoveCustomNameInternal(name);
        }

        /// <summary>
        /// The change event is raised only when the name existed.
        /// </summary>
        internal virtual void RemoveCustomNameInternal(string name)
        {
            // Checking first keeps the removal of an unknown name silent: nothing is undefined and
            // no CustomNameChanged is raised.
            if (CalcSettingsStore.FindName(name) != null)
            {
                CalcSettingsStore.UndefineName(name);
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        public void ClearCustomNames()
        {
            ClearCustomNamesInternal();
        }

        /// <summary>
        /// The change event is raised once, and only when there was a name to clear.
        /// </summary>
        internal virtual void ClearCustomNamesInternal()
        {
            // The clear and its single Remove event depend on CalcSettingsStore.cells holding
            // entries. With a null or empty collection, nothing happens.
            if (CalcSettingsStore.cells != null && CalcSettingsStore.cells.Count > 0)
            {
                CalcSettingsStore.ClearNames();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        /// <summary>
        /// The formula of a custom name, written relative to baseRow, baseColumn.
        /// </summary>
        public string GetCustomName(string name, int baseRow, int baseColumn)
        {
            return GetCustomNameInternal(name, baseRow, baseColumn);
        }

        internal virtual string GetCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            // CalcSettingsStore renders the text against the base cell, so the same definition can
            // read differently for different base coordinates.
            return CalcSettingsStore.GetFormulaText(name, baseRow, baseColumn);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Expression GetCustomName(string name)
        {
            return GetCustomNameInternal(name);
        }

        internal virtual Expression GetCustomNameInternal(string name)
        {
            // This is the expression lookup the name branches of EvaluateExpression2 fall back to
            // when no sheet-scoped name applies.
            return CalcSettingsStore.GetNameExpression(name);
        }

        internal NameDefinition FindCustomNameRecord(string name)
        {
            // Returns the stored definition record, not its expression or text.
            // RemoveCustomNameInternal uses the same FindName test.
            return CalcSettingsStore.FindName(name);
        }

        public IEnumerator GetCustomNameEnumerator()
        {
            return GetCustomNameEnumeratorInternal();
        }

        internal virtual IEnumerator GetCustomNameEnumeratorInternal()
        {
            // The enumerator comes from CalcSettingsStore.GetNameKeys.
            return CalcSettingsStore.GetNameKeys();
        }

        #endregion

        #region Suspending formula parsing

        /// <summary>
        /// The property is virtual, so a derived model can keep the flag elsewhere.
        /// ParsingSuspended, SuspendFormulaParsing and ResumeFormulaParsing all go through it.
        /// </summary>
        internal virtual bool ParsingSuspendedInternal
        {
            get { return parsingSuspended; }
            set { parsingSuspended = value; }
        }

        internal bool ParsingSuspended
        {
            get { return ParsingSuspendedInternal; }
        }

        /// <summary>
        /// Suspends formula parsing (while much is loaded at once).
        /// </summary>
        public void SuspendFormulaParsing()
        {
            // The flag is set through the virtual property, so an override sees both the suspend
            // and the resume.
            ParsingSuspendedInternal = true;
        }

        /// <summary>
        /// Resumes formula parsing suspended by SuspendFormulaParsing.
        /// </summary>
        public void ResumeFormulaParsing()
        {
            ParsingSuspendedInternal = false;
        }

        #endregion

        /// <summary>
        /// Gets an enumerator over the values of the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumValues
        {
            // Each read of EnumValues creates a new values enumerator, so two reads do not share a
            // position.
            get { return CreateEnumerator(DataModelEnumeratorType.Values); }
        }
    }
}
