/*
 * Rewrites formula expression trees after a sheet's columns or a table's columns change. It shifts
 * cell and range references when columns are inserted, and renumbers, rebinds or invalidates
 * structured table column references when table columns are inserted, reordered or deleted. It
 * also applies the insertion shift to named formulas and to the queued cell, row and column
 * formulas. Each rewriter walks the tree recursively and builds a new node only where a child
 * changed, so callers detect "no change" by comparing the result with the input instance.
 * RebindTableReferences reads the shared dataColumns list, which CaptureTableColumns must fill
 * first and ClearCapturedColumns empties. Table column indices are relative to the table's first
 * column, and -1 marks an absent index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel
    {
        internal partial class CalcSettings
        {
            /// <summary>
            /// Shifts the column part of the references in an expression after columns were inserted.
            /// </summary>
            internal Expression ShiftColumnReferences(DefaultSheetDataModel model, int row, int column, Expression expr, ISheetDataModel target, int index, int count)
            {
                // result starts as the input and is replaced only when a rewritten child or
                // position differs, so an unchanged subtree comes back as the very same instance,
                // which every recursive caller tests with != before rebuilding its own node.
                Expression result = expr;
                if (expr is ReferenceExpression)
                {
                    ReferenceExpression reference = (ReferenceExpression)expr;
                    bool relative = reference.ColumnRelative;
                    // A relative column is an offset that needs a host column to become absolute;
                    // with a negative column (named formulas and row formulas pass -1) a relative
                    // reference is skipped, while an absolute one is still processed.
                    if (column >= 0 || !relative)
                    {
                        // newColumn becomes an absolute sheet column: for a relative reference the
                        // stored Column is an offset from the host column, so a host column of 5
                        // and an offset of 2 give 7; an absolute reference keeps its Column.
                        int newColumn = reference.Column + (relative ? column : 0);
                        int columnCount = reference.ColumnCount;
                        // When the formula lives on the changed sheet at or after the end of the
                        // inserted block, the host column is treated as already moved by count,
                        // and that move is taken back out of the relative result; continuing the
                        // example with index 1 and count 2, 3 <= 5 turns 7 into 5.
                        if (target == model && index + count <= column)
                        {
                            newColumn -= relative ? count : 0;
                        }
                        // newColumn + columnCount is one past the reference's last column, so this
                        // holds when the insertion point falls before that end; at or before the
                        // first column the whole reference moves right (5 becomes 7), strictly
                        // inside it only a range widens.
                        if (target == model && index < newColumn + columnCount)
                        {
                            if (index <= newColumn)
                            {
                                newColumn += count;
                            }
                            else
                            {
                                // Widening example: a range starting at column 2 spanning 4
                                // columns, with index 3 and count 2, keeps column 2 and grows to 6
                                // columns.
                                columnCount += count;
                            }
                        }
                        // Converts back to an offset from the host: 7 - 5 = 2, the same offset as
                        // before, so nothing is rebuilt. With a host at column 0, an offset of 3,
                        // index 1 and count 2, the result is 5 instead.
                        newColumn -= relative ? column : 0;
                        // Only CellExpression and RangeExpression nodes are rebuilt; any other
                        // ReferenceExpression kind keeps its original instance even when the
                        // computed position differs.
                        if (newColumn != reference.Column || columnCount != reference.ColumnCount)
                        {
                            if (expr is CellExpression)
                            {
                                // The row part and both relative flags are carried over unchanged;
                                // only the column, and for ranges the column count, can differ.
                                result = new CellExpression(reference.Row, newColumn, reference.RowRelative, relative);
                            }
                            else if (expr is RangeExpression)
                            {
                                result = new RangeExpression(reference.Row, newColumn, reference.RowCount, columnCount, reference.RowRelative, relative);
                            }
                        }
                    }
                }
                else if (expr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression external = (ExternalReferenceExpression)expr;
                    // The external source is resolved to a sheet model; when ToSheet yields null
                    // the reference is left as it is.
                    DefaultSheetDataModel sheet = ToSheet(external.Source);
                    if (sheet != null)
                    {
                        bool relative = external.ColumnRelative;
                        if (column >= 0 || !relative)
                        {
                            int newColumn = external.Column + (relative ? column : 0);
                            int columnCount = external.ColumnCount;
                            // The host correction still compares with model, the sheet holding the
                            // formula, because the host's position depends on where the formula
                            // lives.
                            if (target == model && index + count <= column)
                            {
                                newColumn -= relative ? count : 0;
                            }
                            // The reference itself moves only when the insertion happened on the
                            // sheet it points to, so a formula on another sheet follows inserted
                            // columns there; for named formulas, which pass a null model, this
                            // comparison is the only one involving the resolved sheet.
                            if (target == sheet && index < newColumn + columnCount)
                            {
                                if (index <= newColumn)
                                {
                                    newColumn += count;
                                }
                                else
                                {
                                    columnCount += count;
                                }
                            }
                            newColumn -= relative ? column : 0;
                            if (newColumn != external.Column || columnCount != external.ColumnCount)
                            {
                                if (expr is ExternalCellExpression)
                                {
                                    // The rebuilt external node keeps the original Source, row and
                                    // row flag; only the column part changes.
                                    result = new ExternalCellExpression(external.Source, external.Row, newColumn, external.RowRelative, relative);
                                }
                                else if (expr is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(external.Source, external.Row, newColumn, external.RowCount, columnCount, external.RowRelative, relative);
                                }
                            }
                        }
                    }
                }
                else if (expr is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression)expr;
                    // Parentheses are rewrapped only when the inner expression came back as a
                    // different instance.
                    Expression arg = ShiftColumnReferences(model, row, column, parentheses.Arg, target, index, count);
                    if (arg != parentheses.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
                    Expression arg = ShiftColumnReferences(model, row, column, unary.Arg, target, index, count);
                    if (arg != unary.Arg)
                    {
                        result = new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (expr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
                    // Both operands are visited before the comparison, so changes on either side
                    // are picked up in the same pass.
                    Expression arg0 = ShiftColumnReferences(model, row, column, binary.Arg0, target, index, count);
                    Expression arg1 = ShiftColumnReferences(model, row, column, binary.Arg1, target, index, count);
                    if (arg0 != binary.Arg0 || arg1 != binary.Arg1)
                    {
                        result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (expr is MultiRangeExpression)
                {
                    MultiRangeExpression multiRange = (MultiRangeExpression)expr;
                    // The two ends of a multi-range are shifted independently and combined again
                    // only if either changed.
                    Expression first = ShiftColumnReferences(model, row, column, multiRange.FirstReference, target, index, count);
                    Expression last = ShiftColumnReferences(model, row, column, multiRange.LastReference, target, index, count);
                    if (first != multiRange.FirstReference || last != multiRange.LastReference)
                    {
                        result = new MultiRangeExpression(first, last);
                    }
                }
                else if (expr is FunctionExpression)
                {
                    FunctionExpression function = (FunctionExpression)expr;
                    // args stays null until the first argument that changes, so a function whose
                    // arguments all come back unchanged allocates nothing.
                    Expression[] args = null;
                    for (int i = 0; i < function.ArgCount; i++)
                    {
                        Expression arg = ShiftColumnReferences(model, row, column, function.GetArg(i), target, index, count);
                        if (arg != function.GetArg(i))
                        {
                            // The array has one slot per argument; only the changed slot is filled
                            // before the scan stops.
                            args = new Expression[function.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        // Fills every other slot, including those scanned before the changed one,
                        // by calling the rewriter on them again.
                        for (int i = 0; i < function.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = ShiftColumnReferences(model, row, column, function.GetArg(i), target, index, count);
                            }
                        }
                        // A function without a resolved Function object is rebuilt from its name,
                        // otherwise from the object, so the new node takes the same form as the
                        // old one.
                        if (function.Function == null)
                        {
                            result = new FunctionExpression(function.FunctionName, args);
                        }
                        else
                        {
                            result = new FunctionExpression(function.Function, args);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Gets the named expressions defined on the individual sheets.
            /// </summary>
            internal List<DefinedName2> ChildNamedExpressions
            {
                get
                {
                    // A new list is built on every access from each sheet in Sheets, in the order
                    // each name table enumerates, so callers can change those tables while
                    // iterating the result.
                    List<DefinedName2> result = new List<DefinedName2>();
                    foreach (DefaultSheetDataModel sheet in Sheets)
                    {
                        foreach (DictionaryEntry entry in sheet.modelNameTable)
                        {
                            // Each value must be a DefinedName2; any other value type makes the
                            // cast throw InvalidCastException.
                            result.Add((DefinedName2)entry.Value);
                        }
                    }
                    return result;
                }
            }

            /// <summary>
            /// Renumbers the table column references in an expression after columns were inserted into the table.
            /// </summary>
            private Expression RemapTableColumnReferences(DefaultSheetDataModel model, Expression expr, ITableRange table, int column, int count)
            {
                // Uses the same copy-on-change walk as ShiftColumnReferences; only
                // TableReferenceExpression nodes are rewritten here, and cell and range references
                // fall through unchanged.
                Expression result = expr;
                if (expr is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression)expr;
                    Expression arg = RemapTableColumnReferences(model, parentheses.Arg, table, column, count);
                    if (arg != parentheses.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
                    Expression arg = RemapTableColumnReferences(model, unary.Arg, table, column, count);
                    if (arg != unary.Arg)
                    {
                        result = new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (expr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
                    Expression arg0 = RemapTableColumnReferences(model, binary.Arg0, table, column, count);
                    Expression arg1 = RemapTableColumnReferences(model, binary.Arg1, table, column, count);
                    if (arg0 != binary.Arg0 || arg1 != binary.Arg1)
                    {
                        result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (expr is MultiRangeExpression)
                {
                    MultiRangeExpression multiRange = (MultiRangeExpression)expr;
                    Expression first = RemapTableColumnReferences(model, multiRange.FirstReference, table, column, count);
                    Expression last = RemapTableColumnReferences(model, multiRange.LastReference, table, column, count);
                    if (first != multiRange.FirstReference || last != multiRange.LastReference)
                    {
                        result = new MultiRangeExpression(first, last);
                    }
                }
                else if (expr is FunctionExpression)
                {
                    FunctionExpression function = (FunctionExpression)expr;
                    Expression[] args = null;
                    for (int i = 0; i < function.ArgCount; i++)
                    {
                        Expression arg = RemapTableColumnReferences(model, function.GetArg(i), table, column, count);
                        if (arg != function.GetArg(i))
                        {
                            args = new Expression[function.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        for (int i = 0; i < function.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = RemapTableColumnReferences(model, function.GetArg(i), table, column, count);
                            }
                        }
                        if (function.Function == null)
                        {
                            result = new FunctionExpression(function.FunctionName, args);
                        }
                        else
                        {
                            result = new FunctionExpression(function.Function, args);
                        }
                    }
                }
                else if (expr is TableReferenceExpression)
                {
                    TableReferenceExpression tableExpr = (TableReferenceExpression)expr;
                    ITableRange exprTable = tableExpr.TableData as ITableRange;
                    // References to any other table, compared by instance, are returned untouched.
                    if (exprTable != table)
                    {
                        return expr;
                    }
                    // && binds tighter than ||, so the reference is processed when the table's
                    // name has an entry in reservedNames or when the table has at least one
                    // column; otherwise it becomes a Reference error.
                    if (exprTable != null && reservedNames[exprTable.Name] != null || exprTable.Columns.Count >= 1)
                    {
                        DefaultSheetDataModel sheet = ToSheet(exprTable.DataSource);
                        if (sheet != null)
                        {
                            // column is a value parameter, so turning it into a table-relative
                            // index affects only this call; sibling nodes still receive the sheet
                            // column. A table starting at sheet column 4 with an insertion at 6
                            // gives 2.
                            column -= table.FirstColumnIndex;
                            int firstIndex = tableExpr.FirstColumnIndex;
                            int lastIndex = tableExpr.LastColumnIndex;
                            // A reference that names no column index at all is returned as is.
                            if (firstIndex == -1 && lastIndex == -1)
                            {
                                return expr;
                            }
                            // low and high put the two ends in order, whichever order the
                            // reference wrote them in.
                            int low = Math.Min(firstIndex, lastIndex);
                            int high = Math.Max(firstIndex, lastIndex);
                            int lowShift = 0;
                            int highShift = 0;
                            // A single-column reference stores one index and -1 for the other; low
                            // is raised to that index so the tests below treat it as a one-column
                            // span.
                            if (high > -1 && low == -1)
                            {
                                low = high;
                            }
                            // Inserting at or before the first column moves both ends, but the
                            // last end only when present, so -1 stays -1. Columns [1..3] with
                            // column 0 and count 2 become [3..5]; a single first index 2 with
                            // column 2 and count 1 becomes 3.
                            if (column <= low)
                            {
                                lowShift += count;
                                highShift += lastIndex > -1 ? count : 0;
                            }
                            else
                            {
                                // Inserting after the last referenced column leaves the reference
                                // as it is.
                                if (column > high)
                                {
                                    return expr;
                                }
                                // Inserting inside the span widens it: [1..3] with column 2 and
                                // count 1 becomes [1..4].
                                if (column > low)
                                {
                                    highShift += count;
                                }
                                else
                                {
                                    return new ErrorExpression(CalcError.Reference);
                                }
                            }
                            // For a reversed reference the high shift goes to firstIndex and the
                            // low shift to lastIndex, so each end gets its own shift: first 3,
                            // last 1 with column 2 and count 1 becomes first 4, last 1.
                            if (firstIndex > lastIndex && lastIndex != -1)
                            {
                                firstIndex += highShift;
                                lastIndex += lowShift;
                            }
                            else
                            {
                                firstIndex += lowShift;
                                lastIndex += highShift;
                            }
                            // Keyword and both spacing flags are copied from the original; only
                            // the two indices change.
                            result = new TableReferenceExpression(exprTable, tableExpr.Keyword, tableExpr.HasSpaceAfterFirstKeyword, tableExpr.HasSpaceBefore, firstIndex, lastIndex);
                        }
                        else
                        {
                            // A table whose data source does not resolve to a sheet turns the
                            // reference into a Reference error.
                            result = new ErrorExpression(CalcError.Reference);
                        }
                    }
                    else
                    {
                        result = new ErrorExpression(CalcError.Reference);
                    }
                }
                return result;
            }

            /// <summary>
            /// Remembers the data columns of a table.
            /// </summary>
            internal void CaptureTableColumns(ITableRange table)
            {
                // Any earlier capture is replaced; each column's Source is stored in table order,
                // so slot i holds the column that sat at table index i when this ran, which
                // RebindTableReferences maps old indices through.
                dataColumns.Clear();
                for (int count = table.Columns.Count, i = 0; i < count; i++)
                {
                    dataColumns.Add(table.Columns[i].Source);
                }
            }

            /// <summary>
            /// Forgets the remembered data columns.
            /// </summary>
            internal void ClearCapturedColumns()
            {
                // After this, RebindTableReferences throws until columns are captured again.
                dataColumns.Clear();
            }

            /// <summary>
            /// Rebinds the table column references in an expression by the names of the remembered data columns.
            /// </summary>
            private Expression RebindTableReferences(DefaultSheetDataModel model, Expression expr, ITableRange table)
            {
                // The check runs at every level of the recursion, so with nothing captured even an
                // expression without table references throws a plain Exception.
                if (dataColumns.Count == 0)
                {
                    throw new Exception();
                }
                Expression result = expr;
                if (expr is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression)expr;
                    Expression arg = RebindTableReferences(model, parentheses.Arg, table);
                    if (arg != parentheses.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
                    Expression arg = RebindTableReferences(model, unary.Arg, table);
                    if (arg != unary.Arg)
                    {
                        result = new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (expr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
                    Expression arg0 = RebindTableReferences(model, binary.Arg0, table);
                    Expression arg1 = RebindTableReferences(model, binary.Arg1, table);
                    if (arg0 != binary.Arg0 || arg1 != binary.Arg1)
                    {
                        result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (expr is MultiRangeExpression)
                {
                    MultiRangeExpression multiRange = (MultiRangeExpression)expr;
                    Expression first = RebindTableReferences(model, multiRange.FirstReference, table);
                    Expression last = RebindTableReferences(model, multiRange.LastReference, table);
                    if (first != multiRange.FirstReference || last != multiRange.LastReference)
                    {
                        result = new MultiRangeExpression(first, last);
                    }
                }
                else if (expr is FunctionExpression)
                {
                    FunctionExpression function = (FunctionExpression)expr;
                    Expression[] args = null;
                    for (int i = 0; i < function.ArgCount; i++)
                    {
                        Expression arg = RebindTableReferences(model, function.GetArg(i), table);
                        if (arg != function.GetArg(i))
                        {
                            args = new Expression[function.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        for (int i = 0; i < function.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = RebindTableReferences(model, function.GetArg(i), table);
                            }
                        }
                        if (function.Function == null)
                        {
                            result = new FunctionExpression(function.FunctionName, args);
                        }
                        else
                        {
                            result = new FunctionExpression(function.Function, args);
                        }
                    }
                }
                else if (expr is TableReferenceExpression)
                {
                    TableReferenceExpression tableExpr = (TableReferenceExpression)expr;
                    // Without a table, without table data, or with a different table, the
                    // reference is returned unchanged.
                    if (table == null || tableExpr.TableData == null || table != tableExpr.TableData)
                    {
                        return expr;
                    }
                    ITableRange exprTable = tableExpr.TableData as ITableRange;
                    // If TableData is not an ITableRange the cast yields null, which differs from
                    // the non-null table, so the reference is again returned unchanged.
                    if (exprTable != table)
                    {
                        return expr;
                    }
                    // Same name-or-column-count test as in RemapTableColumnReferences; failing it
                    // gives a Reference error.
                    if (exprTable != null && reservedNames[exprTable.Name] != null || exprTable.Columns.Count >= 1)
                    {
                        DefaultSheetDataModel sheet = ToSheet(exprTable.DataSource);
                        if (sheet != null)
                        {
                            int firstIndex = tableExpr.FirstColumnIndex;
                            int lastIndex = tableExpr.LastColumnIndex;
                            if (firstIndex == -1 && lastIndex == -1)
                            {
                                return expr;
                            }
                            int low = Math.Min(firstIndex, lastIndex);
                            int high = Math.Max(firstIndex, lastIndex);
                            if (high > -1 && low == -1)
                            {
                                low = high;
                            }
                            // An index beyond the captured columns cannot be mapped to a name, so
                            // it becomes a Reference error; testing high covers low as well since
                            // low <= high.
                            if (high >= dataColumns.Count)
                            {
                                return new ErrorExpression(CalcError.Reference);
                            }
                            // Old index to captured column to name to current index: with A, B, C
                            // captured and [1..2] naming B..C, if the table is now C, A, B then
                            // newFirst is 2 and newLast is 0.
                            ITableDataColumn lowColumn = dataColumns[low];
                            int newFirst = table.GetColumnIndex(lowColumn.Name);
                            // A single-column reference gets both ends set to the same new index,
                            // and in general the column found for low comes first and the one for
                            // high last, whatever order the original used.
                            int newLast = newFirst;
                            if (high != low)
                            {
                                ITableDataColumn highColumn = dataColumns[high];
                                newLast = table.GetColumnIndex(highColumn.Name);
                            }
                            result = new TableReferenceExpression(exprTable, tableExpr.Keyword, tableExpr.HasSpaceAfterFirstKeyword, tableExpr.HasSpaceBefore, newFirst, newLast);
                        }
                        else
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                    }
                    else
                    {
                        result = new ErrorExpression(CalcError.Reference);
                    }
                }
                return result;
            }

            /// <summary>
            /// Replaces the table references in an expression by plain range references.
            /// </summary>
            internal Expression ConvertTableToRange(ISheetDataModel model, int row, int column, Expression expr, ITableRange table, ConvertTableToRangeEventArgs args, bool firstOption, bool secondOption)
            {
                // Delegates entirely to TableUtils.ConvertTableReferences, passing a fixed false
                // together with the caller's table, event arguments and both options, and returns
                // its result unchanged.
                return TableUtils.ConvertTableReferences(model, row, column, expr, false, table, args, firstOption, secondOption);
            }

            /// <summary>
            /// Renumbers the table column references in an expression after columns were removed from the table.
            /// </summary>
            internal Expression ShiftTableReferencesOnDelete(ISheetDataModel model, Expression expr, ITableRange table, int column, int count)
            {
                // Same copy-on-change walk as the insertion variant; only references to the given
                // table are rewritten.
                Expression result = expr;
                if (expr is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression)expr;
                    Expression arg = ShiftTableReferencesOnDelete(model, parentheses.Arg, table, column, count);
                    if (arg != parentheses.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
                    Expression arg = ShiftTableReferencesOnDelete(model, unary.Arg, table, column, count);
                    if (arg != unary.Arg)
                    {
                        result = new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (expr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
                    Expression arg0 = ShiftTableReferencesOnDelete(model, binary.Arg0, table, column, count);
                    Expression arg1 = ShiftTableReferencesOnDelete(model, binary.Arg1, table, column, count);
                    if (arg0 != binary.Arg0 || arg1 != binary.Arg1)
                    {
                        result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (expr is MultiRangeExpression)
                {
                    MultiRangeExpression multiRange = (MultiRangeExpression)expr;
                    Expression first = ShiftTableReferencesOnDelete(model, multiRange.FirstReference, table, column, count);
                    Expression last = ShiftTableReferencesOnDelete(model, multiRange.LastReference, table, column, count);
                    if (first != multiRange.FirstReference || last != multiRange.LastReference)
                    {
                        result = new MultiRangeExpression(first, last);
                    }
                }
                else if (expr is FunctionExpression)
                {
                    FunctionExpression function = (FunctionExpression)expr;
                    Expression[] args = null;
                    for (int i = 0; i < function.ArgCount; i++)
                    {
                        Expression arg = ShiftTableReferencesOnDelete(model, function.GetArg(i), table, column, count);
                        if (arg != function.GetArg(i))
                        {
                            args = new Expression[function.ArgCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        for (int i = 0; i < function.ArgCount; i++)
                        {
                            if (args[i] == null)
                            {
                                args[i] = ShiftTableReferencesOnDelete(model, function.GetArg(i), table, column, count);
                            }
                        }
                        if (function.Function == null)
                        {
                            result = new FunctionExpression(function.FunctionName, args);
                        }
                        else
                        {
                            result = new FunctionExpression(function.Function, args);
                        }
                    }
                }
                else if (expr is TableReferenceExpression)
                {
                    TableReferenceExpression tableExpr = (TableReferenceExpression)expr;
                    ITableRange exprTable = tableExpr.TableData as ITableRange;
                    if (exprTable != table)
                    {
                        return expr;
                    }
                    // As in RemapTableColumnReferences this makes column table-relative for this
                    // call only.
                    column -= exprTable.FirstColumnIndex;
                    // Unlike the insertion case, only a table whose name has an entry in
                    // reservedNames is processed; any other turns the reference into a Reference
                    // error.
                    if (exprTable != null && reservedNames[exprTable.Name] != null)
                    {
                        DefaultSheetDataModel sheet = ToSheet(exprTable.DataSource);
                        if (sheet != null)
                        {
                            int firstIndex = tableExpr.FirstColumnIndex;
                            int lastIndex = tableExpr.LastColumnIndex;
                            if (firstIndex == -1 && lastIndex == -1)
                            {
                                return expr;
                            }
                            int low = Math.Min(firstIndex, lastIndex);
                            int high = Math.Max(firstIndex, lastIndex);
                            int lowShift = 0;
                            int highShift = 0;
                            if (high > -1 && low == -1)
                            {
                                low = high;
                            }
                            // The deleted block spans column to column + count - 1; when it ends
                            // before low, both ends move left, the last only if present: [2..5]
                            // with column 0 and count 2 becomes [0..3].
                            if (column + count - 1 < low)
                            {
                                lowShift -= count;
                                highShift -= tableExpr.LastColumnIndex > -1 ? count : 0;
                            }
                            else
                            {
                                // A deletion starting after the last referenced column leaves the
                                // reference unchanged.
                                if (column > high)
                                {
                                    return expr;
                                }
                                // A deletion strictly inside the span, leaving both end columns,
                                // shrinks it: [2..5] with column 3 and count 2 becomes [2..3].
                                if (column > low && column + count - 1 < high)
                                {
                                    highShift -= count;
                                }
                                else
                                {
                                    // Any deletion that removes an end column yields a Reference
                                    // error: for [2..5], deleting column 2, or columns 4 and 5, or
                                    // columns 1 and 2; a single-column reference always lands here
                                    // when its column is deleted.
                                    return new ErrorExpression(CalcError.Reference);
                                }
                            }
                            // Reversed references take the shifts crosswise, exactly as in the
                            // insertion case.
                            if (firstIndex > lastIndex && lastIndex != -1)
                            {
                                firstIndex += highShift;
                                lastIndex += lowShift;
                            }
                            else
                            {
                                firstIndex += lowShift;
                                lastIndex += highShift;
                            }
                            result = new TableReferenceExpression(exprTable, tableExpr.Keyword, tableExpr.HasSpaceAfterFirstKeyword, tableExpr.HasSpaceBefore, firstIndex, lastIndex);
                        }
                        else
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                    }
                    else
                    {
                        result = new ErrorExpression(CalcError.Reference);
                    }
                }
                return result;
            }

            /// <summary>
            /// Shifts the references of named formulas and queued cell, row and column formulas after columns were inserted.
            /// </summary>
            internal void ShiftReferences(DefaultSheetDataModel model, int index, int count)
            {
                // Workbook-level named formulas have no host cell, so they get a null model and -1
                // for row and column, which leaves their relative column references alone; only a
                // changed expression is stored through SetFormulaAndRelink.
                foreach (DictionaryEntry entry in NamedFormulas)
                {
                    DefinedName2 name = (DefinedName2)entry.Value;
                    Expression shifted = ShiftColumnReferences(null, -1, -1, name.Expression, model, index, count);
                    if (shifted != name.Expression)
                    {
                        SetFormulaAndRelink(name, shifted);
                    }
                }
                // Sheet-level names get the same treatment, iterated over the list the property
                // builds on this access.
                foreach (DefinedName2 name in ChildNamedExpressions)
                {
                    Expression shifted = ShiftColumnReferences(null, -1, -1, name.Expression, model, index, count);
                    if (shifted != name.Expression)
                    {
                        SetFormulaAndRelink(name, shifted);
                    }
                }
                // Drains the dirty cell queue from its head: each pass handles cellQueue and
                // unlinks it, and the loop ends only when the head becomes null, which nothing in
                // the body assigns directly.
                while (cellQueue != null)
                {
                    DefaultSheetDataModel sheet = cellQueue.SheetModel;
                    int row = cellQueue.Row;
                    int column = cellQueue.Column;
                    Expression expr = (Expression)sheet.cellFormulas2[row, column];
                    if (expr != null)
                    {
                        // The cell's own row and column act as the host position, and the result
                        // is stored back whether or not the shift changed it.
                        sheet.SetCellExpression(row, column, ShiftColumnReferences(sheet, row, column, expr, model, index, count));
                    }
                    else if (sheet.rowFormulas3[row] != null || sheet.columnFormulas2[column] != null)
                    {
                        sheet.NotifyRangeRemoving(row, column, 1, 1);
                    }
                    UnlinkDirtyCell(cellQueue);
                }
                while (rowQueue != null)
                {
                    DefaultSheetDataModel sheet = rowQueue.Sheet;
                    int row = rowQueue.Row;
                    Expression expr = (Expression)sheet.rowFormulas3[row];
                    if (expr != null)
                    {
                        // Row formulas pass column -1, so their relative column references stay as
                        // they are and only absolute ones are shifted.
                        sheet.SetRowExpression(row, ShiftColumnReferences(sheet, row, -1, expr, model, index, count));
                    }
                    UnlinkDirtyRow(rowQueue);
                }
                while (columnQueue != null)
                {
                    DefaultSheetDataModel sheet = columnQueue.SheetModel;
                    int column = columnQueue.Column;
                    Expression expr = (Expression)sheet.columnFormulas2[column];
                    if (expr != null)
                    {
                        // Column formulas pass row -1 but their own column, so relative column
                        // references are resolved against that column before shifting.
                        sheet.SetColumnExpression(column, ShiftColumnReferences(sheet, -1, column, expr, model, index, count));
                    }
                    UnlinkDirtyColumn(columnQueue);
                }
            }
        }
    }
}
