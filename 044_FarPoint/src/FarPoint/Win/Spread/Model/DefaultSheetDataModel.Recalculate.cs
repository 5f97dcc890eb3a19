/*
 * Evaluates parsed formula expressions against this sheet's cells and writes recalculated results
 * into cell storage or a bound DataView. It also passes custom function and custom name requests
 * to the shared calcContext, and keeps a flag that suspends formula parsing. EvaluateExpression2
 * handles one expression node at a time. Literals return their value, cell and range nodes become
 * references, arrays or scalars kept inside the sheet, and operators, functions and names recurse
 * through EvaluateExpression3. RecalculateCell evaluates one cell and stores a changed value,
 * passing bound cells to UpdateValueToDataView. RecalculateInternal drives
 * calcContext.Recalculate2 and, for a bound sheet, commits edited data rows once after the pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using System.Data;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the default data model of a sheet.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        #region --- Methods ---

        /// <summary>
        /// Evaluates one expression node for the cell at (row, column). requiresReference asks for
        /// a CalcReference instead of values. convertToScalar collapses single cells, 1x1 function
        /// references and function arrays to one value. targetRowCount and targetColumnCount, when
        /// positive, set the size of the area that a cell or range yields.
        /// </summary>
        internal object EvaluateExpression2(Expression expr, int row, int column, bool requiresReference, bool isVolatileAllowed, bool convertToScalar, CalcNode state, int targetRowCount, int targetColumnCount)
        {
            // Parentheses only group, so they are removed until a real node remains; ((1)) reaches
            // the DoubleExpression 1 and returns 1.
            while (expr is ParenthesesExpression)
            {
                ParenthesesExpression p = (ParenthesesExpression)expr;
                expr = p.Arg;
            }
            // Literal nodes return their stored value directly, without using row, column or any
            // of the flags.
            if (expr is DoubleExpression)
            {
                DoubleExpression n = (DoubleExpression)expr;
                return n.Value;
            }
            if (expr is BooleanExpression)
            {
                BooleanExpression b = (BooleanExpression)expr;
                return b.Value;
            }
            if (expr is StringExpression)
            {
                StringExpression s = (StringExpression)expr;
                return s.Value;
            }
            if (expr is ErrorExpression)
            {
                ErrorExpression e = (ErrorExpression)expr;
                return e.Value;
            }
            if (expr is ArrayExpression)
            {
                ArrayExpression a = (ArrayExpression)expr;
                return a.Value;
            }
            if (expr is MissingArgumentExpression)
            {
                MissingArgumentExpression m = (MissingArgumentExpression)expr;
                return m.Value;
            }
            if (expr is CellExpression)
            {
                CellExpression ce = (CellExpression)expr;
                // A relative coordinate is an offset from the evaluating cell: Row 2 marked
                // relative and evaluated at row 5 gives r = 7, while an absolute Row 2 stays 2.
                int r = ce.Row + (ce.RowRelative ? row : 0);
                int c = ce.Column + (ce.ColumnRelative ? column : 0);
                // The resolved cell must lie inside this sheet's rowCount2 by columnCount2 grid. A
                // cell shifted off the sheet, such as r = -1, falls through to #REF!.
                if (0 <= r && r < rowCount2 && 0 <= c && c < columnCount2)
                {
                    // A target size of zero or less means a single cell, so the reference or array
                    // covers 1x1; with targetRowCount 3 it starts here and spans three rows. Only
                    // the scalar branch reads the value now.
                    if (requiresReference)
                        return new ConcreteCalcReference(this, null, r, c, targetRowCount > 0 ? targetRowCount : 1, targetColumnCount > 0 ? targetColumnCount : 1);
                    else if (convertToScalar)
                        return GetValue(r, c);
                    else
                        return new ConcreteCalcArray(this, null, r, c, targetRowCount > 0 ? targetRowCount : 1, targetColumnCount > 0 ? targetColumnCount : 1);
                }
                return CalcError.Reference;
            }
            if (expr is RangeExpression)
            {
                RangeExpression re = (RangeExpression)expr;
                // Row -1 with the absolute flag marks a range with no row bound, that is whole
                // columns; the same test on Column marks whole rows.
                bool hasNoRow = re.Row == -1 && re.RowRelative == false;
                bool hasNoColumn = re.Column == -1 && re.ColumnRelative == false;
                int r1 = hasNoRow ? 0 : (re.Row + (re.RowRelative ? row : 0));
                int c1 = hasNoColumn ? 0 : (re.Column + (re.ColumnRelative ? column : 0));
                // A whole-column range starts at row 0 and covers rowCount2 rows. Otherwise a
                // positive target smaller than rowCount2 replaces the range height: with rowCount2
                // 100, RowCount 5 and targetRowCount 2, the area is 2 rows tall.
                int r1count = hasNoRow ? rowCount2 : (targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : re.RowCount);
                int c1count = hasNoColumn ? columnCount2 : (targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : re.ColumnCount);
                // The whole area must fit on the sheet. A start row of 98 with 5 rows needs 98 + 5
                // <= rowCount2, which fails for 100 rows and gives #REF!.
                if (0 <= r1 && r1 + r1count <= rowCount2 && 0 <= c1 && c1 + c1count <= columnCount2)
                {
                    if (requiresReference)
                        return new ConcreteCalcReference(this, null, r1, c1, r1count, c1count);
                    else
                        return new ConcreteCalcArray(this, null, r1, c1, r1count, c1count);
                }
                return CalcError.Reference;
            }
            if (expr is ExternalCellExpression)
            {
                ExternalCellExpression ece = (ExternalCellExpression)expr;
                // The source is resolved to its sheet through calcContext. A source with no sheet
                // also gives #REF!, as does a cell outside that sheet.
                DefaultSheetDataModel dsm = calcContext.ToSheet(ece.Source);
                if (dsm != null)
                {
                    int r = ece.Row + (ece.RowRelative ? row : 0);
                    int c = ece.Column + (ece.ColumnRelative ? column : 0);
                    // Bounds are checked against the source sheet's RowCount and ColumnCount, not
                    // against this sheet.
                    if (0 <= r && r < dsm.RowCount && 0 <= c && c < dsm.ColumnCount)
                    {
                        if (requiresReference)
                            return new ConcreteCalcReference(dsm, null, r, c, targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : 1, targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : 1);
                        else if (convertToScalar)
                            return dsm.GetValue(r, c);
                        else
                            return new ConcreteCalcArray(dsm, null, r, c, targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : 1, targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : 1);
                    }
                    return CalcError.Reference;
                }
                return CalcError.Reference;
            }
            if (expr is ExternalRangeExpression)
            {
                ExternalRangeExpression ere = (ExternalRangeExpression)expr;
                DefaultSheetDataModel dsm = calcContext.ToSheet(ere.Source);
                if (dsm != null)
                {
                    // Whole-row and whole-column ranges are decoded as in RangeExpression, but
                    // their full extents come from the source sheet's counts.
                    bool hasNoRow = ere.Row == -1 && ere.RowRelative == false;
                    bool hasNoColumn = ere.Column == -1 && ere.ColumnRelative == false;
                    int r1 = hasNoRow ? 0 : (ere.Row + (ere.RowRelative ? row : 0));
                    int c1 = hasNoColumn ? 0 : (ere.Column + (ere.ColumnRelative ? column : 0));
                    int r1count = hasNoRow ? dsm.RowCount : (targetRowCount > 0 && targetRowCount < rowCount2 ? targetRowCount : ere.RowCount);
                    int c1count = hasNoColumn ? dsm.ColumnCount : (targetColumnCount > 0 && targetColumnCount < columnCount2 ? targetColumnCount : ere.ColumnCount);
                    if (0 <= r1 && r1 + r1count <= dsm.RowCount && 0 <= c1 && c1 + c1count <= dsm.ColumnCount)
                    {
                        if (requiresReference)
                            return new ConcreteCalcReference(dsm, null, r1, c1, r1count, c1count);
                        else
                            return new ConcreteCalcArray(dsm, null, r1, c1, r1count, c1count);
                    }
                    return CalcError.Reference;
                }
                return CalcError.Reference;
            }
            if (expr is MultiRangeExpression)
            {
                Expression resultExpression = null;
                try
                {
                    // The static StrictTableReferences switch is on only while the multi-range is
                    // expanded. The finally block turns it off even if expansion throws, so the
                    // switch never stays on after this call.
                    ExpressionResolver.StrictTableReferences = true;
                    resultExpression = ExpressionResolver.ExpandMultiRangeCore(row, column, (MultiRangeExpression)expr, this, isVolatileAllowed, state, targetRowCount, targetColumnCount, activeNames);
                }
                finally
                {
                    ExpressionResolver.StrictTableReferences = false;
                }
                // A multi-range that cannot be expanded yields #VALUE!. Otherwise the expanded
                // expression is evaluated like any other node, with the original requiresReference
                // and state.
                if (resultExpression == null)
                    return CalcError.Value;
                return EvaluateExpression3(resultExpression, row, column, requiresReference, isVolatileAllowed, state);
            }
            if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression u = (UnaryOperatorExpression)expr;
                // The operand is always evaluated as values, never as a reference.
                object arg = EvaluateExpression3(u.Arg, row, column, false, isVolatileAllowed, state);
                // An error operand passes through unchanged and a missing operand becomes #N/A. An
                // operand the operator cannot convert raises InvalidCastException, which becomes
                // #VALUE!.
                if (arg is CalcError)
                    return arg;
                if (arg is CalcMissingArgument)
                    return CalcError.NotAvailable;
                try
                {
                    return u.Operator.Evaluate(arg);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression b = (BinaryOperatorExpression)expr;
                object arg0 = null;
                object arg1 = null;
                // Union operands go through EvaluateExpressionWith with false flags instead of
                // EvaluateExpression3. Every other binary operator evaluates both operands as
                // values. In both cases both sides are evaluated before any check.
                if (b.Operator is UnionOperatorInfo)
                {
                    arg0 = EvaluateExpressionWith(b.Arg0, row, column, false, isVolatileAllowed, false, state);
                    arg1 = EvaluateExpressionWith(b.Arg1, row, column, false, isVolatileAllowed, false, state);
                }
                else
                {
                    arg0 = EvaluateExpression3(b.Arg0, row, column, false, isVolatileAllowed, state);
                    arg1 = EvaluateExpression3(b.Arg1, row, column, false, isVolatileAllowed, state);
                }
                // arg0 is checked first, so when both operands are errors the left one is
                // returned, and a missing left operand gives #N/A before the right side is looked
                // at.
                if (arg0 is CalcError)
                    return arg0;
                if (arg0 is CalcMissingArgument)
                    return CalcError.NotAvailable;
                if (arg1 is CalcError)
                    return arg1;
                if (arg1 is CalcMissingArgument)
                    return CalcError.NotAvailable;
                try
                {
                    // Two array operands of a union become one ConcreteCalcUnionArray holding
                    // both, left first. Any other combination goes to the operator's own Evaluate.
                    if (b.Operator is UnionOperatorInfo && arg0 is CalcArray && arg1 is CalcArray)
                        return new ConcreteCalcUnionArray(new CalcArray[] { (CalcArray)arg0, (CalcArray)arg1 });
                    return b.Operator.Evaluate(arg0, arg1);
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression f = (FunctionExpression)expr;
                FunctionInfo fi = f.Function;
                object[] args = null;
                // A node without a FunctionInfo is resolved by name among the custom functions. No
                // match gives #NAME?. An argument count outside MinArgs to MaxArgs gives #VALUE!,
                // e.g. 3 arguments to a function that allows 1 to 2.
                if (fi == null)
                {
                    fi = GetCustomFunction(f.FunctionName);
                    if (fi == null)
                        return CalcError.Name;
                    args = new object[f.ArgCount];
                    if (args.Length < fi.MinArgs || fi.MaxArgs < args.Length)
                        return CalcError.Value;
                }
                else
                {
                    // Functions already attached to the node get no argument-count check here.
                    args = new object[f.ArgCount];
                }
                // A volatile function registers for recalculation only when volatility is allowed.
                // With a CalcNode state the span is linked. Otherwise the cell object at (row,
                // column) is fetched and linked if one exists.
                if (isVolatileAllowed && fi.IsVolatile())
                {
                    if (state != null)
                        calcContext.LinkRecalcSpan(state);
                    else
                    {
                        CellCalc iter;
                        iter = GetCellObject(row, column, true);
                        if (iter != null)
                            calcContext.LinkRecalcCell(iter);
                    }
                }
                // IF evaluates lazily. The condition is args[0], then only the chosen branch is
                // evaluated and the other slot stays null. A false condition sets i to 2, so IF(c,
                // x, y) evaluates only y, and a two-argument IF with a false condition evaluates
                // no branch.
                if (fi is IfFunctionInfo)
                {
                    int i = 0;
                    if (i < args.Length)
                    {
                        args[i] = EvaluateExpression3(f.GetArg(i), row, column, fi.AcceptsReference(i), isVolatileAllowed, state);
                        if (!fi.AcceptsError(i) && args[i] is CalcError)
                            return args[i];
                        if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                            return CalcError.NotAvailable;
                        try
                        {
                            // A condition that cannot convert to a boolean yields #VALUE! before
                            // any branch runs.
                            i = CalcConvert.ToBool(args[i]) ? 1 : 2;
                        }
                        catch (InvalidCastException)
                        {
                            return CalcError.Value;
                        }
                        if (i < args.Length)
                        {
                            args[i] = EvaluateExpression3(f.GetArg(i), row, column, fi.AcceptsReference(i), isVolatileAllowed, state);
                            if (!fi.AcceptsError(i) && args[i] is CalcError)
                                return args[i];
                            if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                                return CalcError.NotAvailable;
                        }
                    }
                }
                else if (fi is ChooseFunctionInfo)
                {
                    // CHOOSE also evaluates lazily. args[0] becomes an index, and only args[index]
                    // is evaluated when 1 <= index < args.Length. CHOOSE(2, a, b, c) evaluates
                    // only b. An index of 4 there leaves every choice null.
                    int i = 0;
                    if (i < args.Length)
                    {
                        args[i] = EvaluateExpression3(f.GetArg(i), row, column, fi.AcceptsReference(i), isVolatileAllowed, state);
                        if (!fi.AcceptsError(i) && args[i] is CalcError)
                            return args[i];
                        if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                            return CalcError.NotAvailable;
                        i = CalcConvert.ToInt(args[i]);
                        if (1 <= i && i < args.Length)
                        {
                            args[i] = EvaluateExpression3(f.GetArg(i), row, column, fi.AcceptsReference(i), isVolatileAllowed, state);
                            if (!fi.AcceptsError(i) && args[i] is CalcError)
                                return args[i];
                            if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                                return CalcError.NotAvailable;
                        }
                    }
                }
                else if (fi is SumIfFunctionInfo && f.ArgCount == 3)
                {
                    // Three-argument SUMIF evaluates its first two arguments normally, each
                    // checked for errors and missing values, before the third is sized from the
                    // first.
                    for (int i = 0; i < args.Length - 1; ++i)
                    {
                        args[i] = EvaluateExpression3(f.GetArg(i), row, column, fi.AcceptsReference(i), isVolatileAllowed, state);
                        if (!fi.AcceptsError(i) && args[i] is CalcError)
                            return args[i];
                        if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                            return CalcError.NotAvailable;
                    }
                    // The sum range takes the first argument's shape. When args[0] is a 10x1 array
                    // or reference, the third argument is evaluated through
                    // EvaluateExpressionInRange with 10 rows and 1 column; for any other first
                    // argument it is evaluated normally. The error and missing checks follow in
                    // both cases.
                    Expression resultArrayExpression = f.GetArg(2);
                    if (resultArrayExpression != null && args[0] is CalcArray)
                    {
                        CalcArray a = (CalcArray)args[0];
                        args[2] = EvaluateExpressionInRange(resultArrayExpression, row, column, fi.AcceptsReference(2), isVolatileAllowed, state, a.RowCount, a.ColumnCount);
                    }
                    else if (resultArrayExpression != null && args[0] is CalcReference)
                    {
                        CalcReference a = (CalcReference)args[0];
                        args[2] = EvaluateExpressionInRange(resultArrayExpression, row, column, fi.AcceptsReference(2), isVolatileAllowed, state, a.RowCount, a.ColumnCount);
                    }
                    else
                        args[2] = EvaluateExpression3(f.GetArg(2), row, column, fi.AcceptsReference(2), isVolatileAllowed, state);
                    if (!fi.AcceptsError(2) && args[2] is CalcError)
                        return args[2];
                    if (!fi.AcceptsMissingArgument(2) && args[2] is CalcMissingArgument)
                        return CalcError.NotAvailable;
                }
                else
                {
                    // Other functions evaluate each argument in order, as a reference wherever the
                    // function accepts one at that position. Evaluation stops at the first error
                    // or missing argument that the position does not accept.
                    for (int i = 0; i < args.Length; ++i)
                    {
                        bool requiresReferenceForArg = fi.AcceptsReference(i);
                        args[i] = EvaluateExpression3(f.GetArg(i), row, column, requiresReferenceForArg, isVolatileAllowed, state);
                        if (!fi.AcceptsError(i) && args[i] is CalcError)
                            return args[i];
                        if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                            return CalcError.NotAvailable;
                    }
                }

                try
                {
                    // Functions that are context-sensitive for this argument count also receive a
                    // 1x1 reference to the evaluating cell; others get only the arguments.
                    object result = fi.IsContextSensitive && fi.IsContextSensitiveWhenHasArguments(f.ArgCount) ? fi.Evaluate(args, new ConcreteCalcReference(this, null, row, column, 1, 1)) : fi.Evaluate(args);
                    // When the caller does not want a reference, a 1x1 reference result becomes
                    // its cell value if convertToScalar is set, and otherwise stays a reference. A
                    // larger reference is wrapped as an array. An array result is cut to its
                    // top-left element only when convertToScalar is set.
                    if (!requiresReference && result is CalcReference)
                    {
                        CalcReference r = (CalcReference)result;
                        if (r.RowCount == 1 && r.ColumnCount == 1)
                        {
                            if (convertToScalar)
                                result = r.GetValue(r.Row, r.Column);
                        }
                        else
                            result = new ConcreteCalcArrayWrappingReference(r);
                    }
                    else if (!requiresReference && result is CalcArray && convertToScalar)
                    {
                        CalcArray a = (CalcArray)result;
                        result = a.GetValue(0, 0);
                    }
                    return result;
                }
                catch (InvalidCastException)
                {
                    // An InvalidCastException from the function body or the result handling
                    // becomes #VALUE!.
                    return CalcError.Value;
                }
            }
            else if (expr is ExternalNameExpression)
            {
                ExternalNameExpression cn = (ExternalNameExpression)expr;
                // activeNames holds the names being expanded on the current path. Finding the key
                // again means the name refers to itself, directly or through other names, and
                // yields #NAME? instead of recursing without end. The key pairs the name with its
                // source, so one name from two sources gives two keys.
                NameKey k = new NameKey(cn.Name, cn.Source);
                if (activeNames.Contains(k))
                    return CalcError.Name;
                activeNames.Add(k);
                DefaultSheetDataModel dsm = calcContext.ToSheet(cn.Source);
                if (dsm != null)
                {
                    // A name scoped to the source sheet is used first; otherwise this model's
                    // custom name with the same text is used.
                    Expression valueExpression = dsm.GetModelScopeCustomName(cn.Name);
                    if (valueExpression == null)
                        valueExpression = GetCustomName(cn.Name);
                    if (valueExpression == null)
                    {
                        // Each exit after Add removes the key, so a later reference to the same
                        // name in a sibling argument is not mistaken for a cycle.
                        activeNames.Remove(k);
                        return CalcError.Name;
                    }
                    object result = EvaluateExpression3(valueExpression, row, column, requiresReference, isVolatileAllowed, state);
                    activeNames.Remove(k);
                    return result;
                }
                // An unknown source sheet removes k from activeNames and returns #NAME?.
                activeNames.Remove(k);
                return CalcError.Name;
            }
            else if (expr is NameExpression)
            {
                NameExpression n = (NameExpression)expr;
                NameKey k;
                Expression valueExpression = null;
                // Only the outermost name, found when activeNames is empty, may resolve to a
                // model-scope name. Its key's source is this model when one is found and null
                // otherwise. Inside another name's expansion the key always has a null source and
                // only GetCustomName is consulted.
                if (activeNames.Count == 0)
                {
                    valueExpression = GetModelScopeCustomName(n.Name);
                    if (valueExpression == null)
                    {
                        k = new NameKey(n.Name, null);
                    }
                    else
                    {
                        k = new NameKey(n.Name, this);
                    }
                }
                else
                {
                    k = new NameKey(n.Name, null);
                }
                // Example: a name N that is not model-scoped and is defined as N + 1 adds (N,
                // null), evaluates N + 1, meets N again, finds the key and returns #NAME?.
                if (activeNames.Contains(k))
                    return CalcError.Name;
                activeNames.Add(k);
                // valueExpression is preset only by the model-scope lookup above.
                if (valueExpression == null)
                    valueExpression = GetCustomName(n.Name);
                if (valueExpression == null)
                {
                    activeNames.Remove(k);
                    return CalcError.Name;
                }
                else
                {
                    object result = EvaluateExpression3(valueExpression, row, column, requiresReference, isVolatileAllowed, state);
                    activeNames.Remove(k);
                    return result;
                }
            }
            else if (expr is TableReferenceExpression)
            {
                TableReferenceExpression tre = expr as TableReferenceExpression;
                // Only table data that is an ITableRange can be resolved; anything else yields
                // #REF!.
                ITableRange it = tre.TableData as ITableRange;
                if (it != null)
                {
                    bool failed;
                    CalcError error;
                    // The table's data source and data range, whether it has header and total
                    // rows, the column span and the keyword together become an external reference.
                    // That reference is evaluated like any other node. When none can be built, the
                    // error reported by TableUtils is returned.
                    ExternalReferenceExpression ere = TableUtils.CreateExternalReferenceDetailed(row, column, tre.FirstColumnIndex, tre.LastColumnIndex, tre.Keyword,it.DataSource,it.DataRange,it.HeaderRowIndex!=-1,it.TotalRowIndex!=-1, out failed, out error);
                    if (ere != null)
                    {
                        object result = EvaluateExpression3(ere, row, column, requiresReference, isVolatileAllowed, state);
                        return result;
                    }
                    return error;
                }
                return CalcError.Reference;
            }
            else
            {
                // Any expression type not handled above throws.
                throw new Exception();
            }
        }

        /// <summary>
        /// Recomputes one cell's formula and stores the result only when it differs from the
        /// current value under Object.Equals. A cell without an expression is left as it is.
        /// </summary>
        private void RecalculateCell(int row, int column)
        {
            Expression expr = GetExpression(row, column);
            // The current value is read first, so an unchanged result causes no write and no
            // CellsUpdated event.
            object oldValue = GetCellValue(row, column, true, expr);
            object value = oldValue;
            if (expr != null)
            {
                value = EvaluateExpressionWith(expr, row, column, false, true, true, null);
                // A cell holds one value, so an array result is reduced. A TREND function at the
                // top of the formula keeps its top-left element; any other expression that
                // produces an array stores #VALUE!.
                if (value is CalcArray)
                {
                    if (expr is FunctionExpression && ((FunctionExpression)expr).Function is TrendFunctionInfo)
                    {
                        CalcArray a = (CalcArray)value;
                        value = a.GetValue(0, 0);
                    }
                    else
                    {
                        value = CalcError.Value;
                    }
                }
                if (Object.Equals(value, oldValue) == false)
                {
                    // With bypassDataView the model row is used as the data row and no DataView is
                    // consulted.
                    DataView dataView = bypassDataView ? null : GetDataView();
                    int dataRow = bypassDataView ? row : GetDataRowFromModelRow(row);
                    // Unbound sheets, unbound columns and model rows with no data row (dataRow <
                    // 0) store the value in cellValues. Bound cells go to UpdateValueToDataView,
                    // and a true result from it returns before the event, leaving cellValues
                    // untouched.
                    if (dataView == null || IsColumnBound(column) == false || dataRow < 0)
                    {
                        cellValues[row, column] = value;
                    }
                    else if (UpdateValueToDataView(dataView, column, dataRow, value))
                    {
                        return;
                    }
                    // The CellsUpdated event for this 1x1 area is raised only when the DataView is
                    // not bypassed.
                    if (bypassDataView == false)
                        FireChanged(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
                }
            }
        }

        /// <summary>Returns true to indicate it should abort. false to indicate should continue.</summary>
        /// <param name="value">It must be 'not a DBNull.Value'.</param>
        /// <returns></returns>
        internal virtual bool UpdateValueToDataView(DataView dataView, int column, int dataRow, object value)
        {
            // Returning true makes RecalculateCell return without raising CellsUpdated. Error
            // results are never written into the data table.
            if (value is CalcError)
            {
                return true;
            }

            int viewColumn = GetDataColumnFromModelColumn(column);
            // Unmapped columns, negative rows and read-only columns are skipped and report false,
            // so the caller still raises CellsUpdated.
            if (viewColumn >= 0 && dataRow >= 0)
            {
                DataColumn dataColumn = dataView.Table.Columns[viewColumn];  // dataColumn variable is never null here.
                if (dataColumn.ReadOnly == false)  // data model should not change readonly bound cell.
                {
                    if (value == null)
                    {
                        // A null result is stored as DBNull.Value, the empty value of a DataTable.
                        value = DBNull.Value;
                    }
                    else if (value.GetType() != dataColumn.DataType)
                    {
                        // A value of another type is converted to the column type. 3.0 into an
                        // Int32 column becomes 3. "abc" into an Int32 column throws
                        // FormatException and returns true, and so do invalid casts and overflows
                        // such as 1e20 into Int32.
                        try
                        {
                            value = Convert.ChangeType(value, dataColumn.DataType);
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
                    // alwaysRecalculate is raised only around the write into the DataView.
                    // Exceptions from that block are caught, so the flag is lowered again even
                    // when the write throws.
                    alwaysRecalculate = true;
                    try
                    {
                        // The field is written only when the stored value differs, so an equal
                        // value starts no edit on the row.
                        if ((value == null && dataView[dataRow][viewColumn] != null) || (value != null && value.Equals(dataView[dataRow][viewColumn]) == false))
                        {
                            dataView[dataRow][viewColumn] = value;
                            // With immediate commits the row edit ends at once. Otherwise the data
                            // row index is recorded once in pendingRowIndexes, when that list
                            // exists, and RecalculateInternal commits it after the pass.
                            if (commitEditsImmediately)
                            {
                                dataView[dataRow].EndEdit();
                            }
                            else
                            {
                                if (pendingRowIndexes != null && !pendingRowIndexes.Contains(dataRow))
                                    pendingRowIndexes.Add(dataRow);
                            }
                        }
                    }
                    catch {}
                    alwaysRecalculate = false;
                }
            }
            return false;
        }

        /// <summary>Clears dirties.</summary>
        internal virtual void ClearDirties()
        {
            // Dirty state is kept in calcContext, and this call clears its lists.
            calcContext.ClearLists();
        }

        /// <summary>Recalculates dirty cells.</summary>
        public void Recalculate()
        {
            // Runs RecalculateInternal(true); the calculation itself is done by
            // calcContext.Recalculate2.
            RecalculateInternal(true);
        }

        /// <summary>
        /// Recalculates the specified values on the spread.
        /// </summary>
        /// <param name="clearDirtiesNow">Recalculates dirty cells and clear dirty flag on cells if true.</param>
        internal virtual void RecalculateInternal(bool clearDirtiesNow)
        {
            // Nothing is recalculated while calcContext is suspended. This check is separate from
            // the parsing flag isSuspended.
            if (calcContext.IsSuspended)
                return;

            DataView dataView = GetDataView();
            if (dataView != null && dataView.Table != null)
            {
                // For a bound sheet the pass runs with commitEditsImmediately off and a new
                // pendingRowIndexes list, so each changed data row is committed once after the
                // pass instead of once per cell. isAddingRow is set during the pass, and the
                // earlier commitEditsImmediately, isAddingRow and AutoCalculation values are
                // restored at the end.
                bool flagSekkeiBug = commitEditsImmediately;
                bool addingRow = isAddingRow;
                commitEditsImmediately = false;
                pendingRowIndexes = new List<int>();
                isAddingRow = true;
                calcContext.Recalculate2();
                bool autoCalculation = AutoCalculation;
                // AutoCalculation is switched off only while the pending rows are committed, and
                // is then restored.
                AutoCalculation = false;
                foreach (int dataRow in pendingRowIndexes)
                {
                    dataView[dataRow].EndEdit();
                }
                // With the list cleared, UpdateValueToDataView calls made outside a pass no longer
                // record rows.
                pendingRowIndexes = null;
                AutoCalculation = autoCalculation;
                isAddingRow = addingRow;
                commitEditsImmediately = flagSekkeiBug;
            }
            else
            {
                // An unbound sheet just runs the calculation pass.
                calcContext.Recalculate2();
            }
        }

        /// <summary>
        /// Recalculates all cells on the spread.
        /// </summary>
        public void RecalculateAll()
        {
            RecalculateAllInternal();
        }

        /// <summary>
        /// Recalculates all formulas on the spread.
        /// </summary>
        internal virtual void RecalculateAllInternal()
        {
            // Removal of every column, every row and the whole range, from 0 up to the current
            // counts, is announced before the normal Recalculate runs.
            NotifyColumnsRemoving(0, columnCount2);
            NotifyRowsRemoving(0, rowCount2);
            NotifyRangeRemoving(0, 0, rowCount2, columnCount2);
            Recalculate();
        }

        /// <summary>
        /// Adds an expression evaluator for the model. The expression evaluator is used to parse strings in SetFormula method.
        /// </summary>
        /// <param name="functionInfo">The FunctionInfo to add.</param>
        [Obsolete("This method has been deprecated. Use RalraNo.AddCustomFunction(GrapeCity.CalcEngine.Function) to add custom function instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void AddCustomFunction(FunctionInfo functionInfo)
        {
            AddCustomFunctionInternal(functionInfo);
        }

        /// <summary>
        /// Adds an expression evaluator for the model. The expression evaluator is used to parse strings in SetFormula method.
        /// </summary>
        /// <param name="functionInfo">The FunctionInfo to add.</param>
        internal virtual void AddCustomFunctionInternal(FunctionInfo functionInfo)
        {
            // A null function throws ArgumentNullException before calcContext is touched.
            if (functionInfo == null)
                throw new ArgumentNullException("functionInfo");
            calcContext.AddFunction(functionInfo);
        }

        /// <summary>
        /// Removes a given function information to the model. 
        /// </summary>
        /// <param name="name">The function name to remove.</param>
        [Obsolete("This method has been deprecated. Use RalraNo.RemoveCustomFunction(string) to remove custom function instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void RemoveCustomFunction(string name)
        {
            RemoveCustomFunctionInternal(name);
        }

        /// <summary>
        /// Removes a given function information to the model. 
        /// </summary>
        /// <param name="name">The function name to remove.</param>
        internal virtual void RemoveCustomFunctionInternal(string name)
        {
            // Removal is by name in calcContext; the model keeps no copy of its own.
            calcContext.RemoveFunction(name);
        }

        /// <summary>
        /// Removes all function informations to the model. 
        /// </summary>
        public void ClearCustomFunctions()
        {
            ClearCustomFunctionsInternal();
        }

        /// <summary>
        /// Removes all function informations to the model. 
        /// </summary>
        internal virtual void ClearCustomFunctionsInternal()
        {
            calcContext.ClearFunctions();
        }

        /// <summary>
        /// Gets the custom function.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [Obsolete("This method has been deprecated. Use RalraNo.GetCustomFunction(string) to get custom function instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public FunctionInfo GetCustomFunction(string name)
        {
            return GetCustomFunctionInternal(name);
        }

        /// <summary>
        /// Gets the custom function.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        internal virtual FunctionInfo GetCustomFunctionInternal(string name)
        {
            return FindCustomFunction(name);
        }

        private FunctionInfo FindCustomFunction(string name)
        {
            // EvaluateExpression2 reaches this lookup through GetCustomFunction for function nodes
            // that have no FunctionInfo.
            return calcContext.GetFunction(name);
        }

        /// <summary>
        /// Gets IEnumerator that allows to iterate all customer functions.
        /// </summary>
        /// <returns></returns>

        [Obsolete("This method has been deprecated. Use RalraNo.GetCustomFunctionEnumerator() to get custom functions instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IEnumerator GetCustomFunctionEnumerator()
        {
            return GetCustomFunctionEnumeratorInternal();
        }

        /// <summary>
        /// Gets IEnumerator that allows to iterate all customer functions.
        /// </summary>
        /// <returns></returns>
        internal virtual IEnumerator GetCustomFunctionEnumeratorInternal()
        {
            return calcContext.GetFunctionNames();
        }

        /// <summary>
        /// Adds a mapping from a given name to a formula to the model.
        /// </summary>
        /// <param name="name">The custom name.</param>
        /// <param name="value">The formula.</param>
        /// <param name="baseRow">A base row.</param>
        /// <param name="baseColumn">A base column.</param>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn)
        {
            // The four-argument form forwards to the overload with string.Empty as the extra
            // argument.
            AddCustomName(name, value, baseRow, baseColumn, string.Empty);
        }

        /// <summary>
        /// Adds a mapping from a given name to an expression to the model.
        /// </summary>
        /// <param name="name">The custom name.</param>
        /// <param name="value">The expression.</param>
        [Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int) to add custom name instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void AddCustomName(string name, Expression value)
        {
            // A name added from an Expression is never model-scoped.
            AddCustomNameWithFormula(name, value, false);
        }

        internal void AddCustomNameWithFormula(string name, Expression expression, bool isModelScopeName)
        {
            AddCustomName(name, expression, string.Empty, isModelScopeName);
        }

        /// <summary>
        /// Removes the mapping from a given name to a formula to the model.
        /// </summary>
        /// <param name="name">The custom name to remove.</param>
        public void RemoveCustomName(string name)
        {
            RemoveCustomNameInternal(name);
        }

        /// <summary>
        /// Removes the mapping from a given name to a formula to the model.
        /// </summary>
        /// <param name="name">The custom name to remove.</param>
        internal virtual void RemoveCustomNameInternal(string name)
        {
            // Removal and the Remove change event happen only when calcContext.NamedFormulas holds
            // the name; an unknown name does nothing.
            DefinedName2 c = (DefinedName2)calcContext.NamedFormulas[name];
            if (c != null)
            {
                calcContext.ClearNameExpression(name);
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        /// <summary>
        /// Removes all mappings from names to formulas to the model.
        /// </summary>
        public void ClearCustomNames()
        {
            ClearCustomNamesInternal();
        }

        /// <summary>
        /// Removes all mappings from names to formulas to the model.
        /// </summary>
        internal virtual void ClearCustomNamesInternal()
        {
            // The Remove event is raised once for the whole clear, and not at all when there were
            // no names.
            if (calcContext.NamedFormulas != null && calcContext.NamedFormulas.Count > 0)
            {
                calcContext.ClearAllNames();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        /// <summary>
        /// Gets the formula cached using AddCustomName method.
        /// </summary>
        /// <param name="name">The custom name to get latest formula.</param>
        /// <param name="baseRow">The base row.</param>
        /// <param name="baseColumn">The base column.</param>
        /// <returns>The latest formula correslsponding to name.</returns>
        public string GetCustomName(string name, int baseRow, int baseColumn)
        {
            return GetCustomNameInternal(name, baseRow, baseColumn);
        }

        /// <summary>
        /// Gets the formula cached using AddCustomName method.
        /// </summary>
        /// <param name="name">The custom name to get latest formula.</param>
        /// <param name="baseRow">The base row.</param>
        /// <param name="baseColumn">The base column.</param>
        /// <returns>The latest formula correslsponding to name.</returns>
        internal virtual string GetCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            // The formula text is produced by calcContext for the given base cell.
            return calcContext.FormatNameFormula(name, baseRow, baseColumn);
        }

        /// <summary>
        /// gets the expression of the CustomName.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [Obsolete("This method has been deprecated. Use GetCustomName(string, int, int) to get formula instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Expression GetCustomName(string name)
        {
            return GetCustomNameInternal(name);
        }
        
        /// <summary>
        /// gets the expression of the CustomName.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        internal virtual Expression GetCustomNameInternal(string name)
        {
            // NameExpression and ExternalNameExpression evaluation in EvaluateExpression2 fall
            // back to this lookup through GetCustomName.
            return calcContext.GetNameExpression(name);
        }

        /// <summary>
        /// Finds the entry of the CustomName.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        internal DefinedName2 FindCustomNameEntry(string name)
        {
            return calcContext.FindName(name);
        }

        /// <summary>
        /// Gets IEnumerator that allows to iterate all customer names.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetCustomNameEnumerator()
        {
            return GetCustomNameEnumeratorInternal();
        }

        /// <summary>
        /// Gets IEnumerator that allows to iterate all customer names.
        /// </summary>
        /// <returns></returns>
        internal virtual IEnumerator GetCustomNameEnumeratorInternal()
        {
             return calcContext.GetNameKeys();
        }

        /// <summary>
        /// Backs SuspendFormulaParsing and ResumeFormulaParsing with the isSuspended field; it is
        /// not the calcContext.IsSuspended flag checked by RecalculateInternal.
        /// </summary>
        internal virtual bool ParsingSuspendedInternal
        {
            get { return isSuspended; }
            set { isSuspended = value; }
        }

        internal bool ParsingSuspended
        {
            get
            {
                return ParsingSuspendedInternal;
            }
        }
        /// <summary>
        /// Suspends formula parsing cause of a time spending.
        /// </summary>
        public void SuspendFormulaParsing()
        {
            ParsingSuspendedInternal = true;
        }

        /// <summary>
        /// Resumes formula parsing suspended by SuspendFormulaParsing method.
        /// </summary>
        public void ResumeFormulaParsing()
        {
            ParsingSuspendedInternal = false;
        }

        /// <summary>
        /// Gets an enumerator over the values of the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumValues
        { 
            get 
            {
                // Each read of these properties creates a new enumerator, so two reads never share
                // a position.
                return CreateEnumerator(DataModelEnumeratorType.Values); 
            }
        }

        /// <summary>
        /// Gets an enumerator over the formulas of the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumFormulas 
        { 
            get 
            {
                return CreateEnumerator(DataModelEnumeratorType.Formulas); 
            }
        }

        /// <summary>
        /// Gets an enumerator over the row formulas of the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumRowFormulas 
        { 
            get 
            {
                return CreateEnumerator(DataModelEnumeratorType.RowFormulas); 
            }
        }
        #endregion
    }
}
