/*
 * Rewrites stored formulas after columns are inserted, rows or columns are deleted, or a whole
 * sheet is removed, so that references keep pointing at the same data or turn into #REF! errors.
 * Each batch method first rewrites every custom name. It then drains three pending lists of cells,
 * rows and columns, passing each stored formula through the matching per-expression method and
 * writing the result back through SetCellExpression, SetRowExpression or SetColumnExpression. The
 * per-expression methods walk an expression tree recursively and recompute cell and range
 * references. They rebuild only the nodes whose children changed, so an untouched formula comes
 * back as the same object. A batch method returns only once all three list heads are null.
 */
using System.Collections;
using System.ComponentModel.Design;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Default implementation of a SheetDataModel.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport,IChildModelSupport,IDataKeySupport,IRangeSupport,IExpressionSupport,IExpressionSupport2,ICalculationSupport,IIterationSupport,ICustomFunctionSupport,ICustomFunctionSupport2,ICustomNameSupport,ICustomNameSupport2,System.Runtime.Serialization.ISerializable,ICanSerializeXml,ISerializeSupport,ISerializeData,IUnboundRowSupport,IEditableObjectSupport,IDataSourceSupport,IAggregationSupport,INameSupport,IItemTypeSupport
    {
        /// <summary>
        /// Controls adjustments to existing formulas when inserting or deleting rows, columns, or tabs.
        /// </summary>
        internal partial class CalculationController
        {
            /// <summary>
            /// Called to adjust any formulas that reference a model on which columns were inserted.
            /// </summary>
            internal void AdjustFormulasOnAddColumns(DefaultSheetDataModel addModel, int addColumn, int addColumnCount)
            {
                NameCalc calc;
                // Custom names come first. A name has no cell of its own, so it is adjusted with a
                // null owner and -1 for both row and column, and the result replaces the name's
                // expression in place.
                foreach (DictionaryEntry de in customNames)
                {
                    calc = (NameCalc) de.Value;
                    calc.Expression = AdjustFormulaOnAddColumns(null, -1, -1, calc.Expression, addModel, addColumn, addColumnCount);
                }
                // Each pass reads the current head, rewrites its formula and then hands the node
                // to RemoveAdjustCell. The loop stops only when headAdjustCells is null, so it
                // relies on that call unlinking the node and moving the head on.
                while (headAdjustCells != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustCells.DataModel;
                    int adjustRow = headAdjustCells.Row;
                    int adjustColumn = headAdjustCells.Column;
                    // The cell's own formula is looked up in cellFormulas by its row and column; a
                    // null entry means the cell carries no formula of its own.
                    Expression oldExpr = (Expression) adjustModel.cellFormulas[adjustRow, adjustColumn];
                    if (oldExpr != null)
                    {
                        // The owner's row and column go in both as the place to store the result
                        // and as the base for any relative references inside the expression.
                        adjustModel.SetCellExpression(adjustRow, adjustColumn, AdjustFormulaOnAddColumns(adjustModel, adjustRow, adjustColumn, oldExpr, addModel, addColumn, addColumnCount));
                    }
                    else if (adjustModel.rowFormulas[adjustRow] != null || adjustModel.columnFormulas[adjustColumn] != null)
                    {
                        // With no cell formula but a row or column formula covering this cell,
                        // nothing needs rewriting. The cell is queued as a 1 by 1 block through
                        // AddCellsToDirty instead.
                        adjustModel.AddCellsToDirty(adjustRow, adjustColumn, 1, 1);
                    }
                    RemoveAdjustCell(headAdjustCells);
                }
                // Row formulas pass -1 as the column because a whole-row formula has no single
                // column to measure a relative column offset from.
                while (headAdjustRows != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustRows.DataModel;
                    int adjustRow = headAdjustRows.Row;
                    Expression oldExpr = (Expression) adjustModel.rowFormulas[adjustRow];
                    if (oldExpr != null)
                    {
                        adjustModel.SetRowExpression(adjustRow, AdjustFormulaOnAddColumns(adjustModel, adjustRow, -1, oldExpr, addModel, addColumn, addColumnCount));
                    }
                    // RemoveAdjustRow must advance headAdjustRows, otherwise this loop would
                    // revisit the same node forever.
                    RemoveAdjustRow(headAdjustRows);
                }
                // Column formulas are handled last and pass -1 as the row, mirroring the row pass.
                while (headAdjustColumns != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustColumns.DataModel;
                    int adjustColumn = headAdjustColumns.Column;
                    Expression oldExpr = (Expression) adjustModel.columnFormulas[adjustColumn];
                    if (oldExpr != null)
                    {
                        adjustModel.SetColumnExpression(adjustColumn, AdjustFormulaOnAddColumns(adjustModel, -1, adjustColumn, oldExpr, addModel, addColumn, addColumnCount));
                    }
                    RemoveAdjustColumn(headAdjustColumns);
                }
            }

            /// <summary>
            /// Called to adjust any formulas that reference a model on which rows were deleted.
            /// </summary>
            internal void AdjustFormulasOnRemoveRows(DefaultSheetDataModel removeModel, int removeRow, int removeRowCount)
            {
                NameCalc calc;
                // Row deletion follows the same order as the insert path: names, then cells, rows
                // and columns. A name passes baseRow -1, so a name reference with a relative row
                // fails the baseRow >= 0 test in AdjustFormulaOnRemoveRows and keeps its stored
                // offset.
                foreach (DictionaryEntry de in customNames)
                {
                    calc = (NameCalc) de.Value;
                    calc.Expression = AdjustFormulaOnRemoveRows(null, -1, -1, calc.Expression, removeModel, removeRow, removeRowCount);
                }
                // The same draining pattern as above: the loop ends only when RemoveAdjustCell has
                // unlinked every node.
                while (headAdjustCells != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustCells.DataModel;
                    int adjustRow = headAdjustCells.Row;
                    int adjustColumn = headAdjustCells.Column;
                    Expression oldExpr = (Expression) adjustModel.cellFormulas[adjustRow, adjustColumn];
                    if (oldExpr != null)
                    {
                        // The returned expression is stored even when it is the same object. It
                        // may contain an ErrorExpression for #REF! where every referenced row was
                        // deleted.
                        adjustModel.SetCellExpression(adjustRow, adjustColumn, AdjustFormulaOnRemoveRows(adjustModel, adjustRow, adjustColumn, oldExpr, removeModel, removeRow, removeRowCount));
                    }
                    else if (adjustModel.rowFormulas[adjustRow] != null || adjustModel.columnFormulas[adjustColumn] != null)
                    {
                        // A cell covered only by a row or column formula has nothing of its own to
                        // rewrite, so it is merely queued as dirty.
                        adjustModel.AddCellsToDirty(adjustRow, adjustColumn, 1, 1);
                    }
                    RemoveAdjustCell(headAdjustCells);
                }
                while (headAdjustRows != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustRows.DataModel;
                    int adjustRow = headAdjustRows.Row;
                    Expression oldExpr = (Expression) adjustModel.rowFormulas[adjustRow];
                    if (oldExpr != null)
                    {
                        // A row formula passes its own row as baseRow, so relative row offsets in
                        // it are recomputed against that row; its baseColumn is -1.
                        adjustModel.SetRowExpression(adjustRow, AdjustFormulaOnRemoveRows(adjustModel, adjustRow, -1, oldExpr, removeModel, removeRow, removeRowCount));
                    }
                    RemoveAdjustRow(headAdjustRows);
                }
                while (headAdjustColumns != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustColumns.DataModel;
                    int adjustColumn = headAdjustColumns.Column;
                    Expression oldExpr = (Expression) adjustModel.columnFormulas[adjustColumn];
                    if (oldExpr != null)
                    {
                        // A column formula passes -1 as baseRow, so any reference in it with a
                        // relative row fails the baseRow >= 0 test and is left exactly as stored;
                        // only absolute rows in it shift.
                        adjustModel.SetColumnExpression(adjustColumn, AdjustFormulaOnRemoveRows(adjustModel, -1, adjustColumn, oldExpr, removeModel, removeRow, removeRowCount));
                    }
                    RemoveAdjustColumn(headAdjustColumns);
                }
            }

            /// <summary>
            /// Handles the adjustment of an expression in one cell if rows were deleted on another model.
            /// </summary>
            internal Expression AdjustFormulaOnRemoveRows(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, DefaultSheetDataModel removeModel, int removeRow, int removeRowCount)
            {
                // newExpr starts as the input object and is replaced only when something changes,
                // so parent nodes and callers can compare by reference to tell whether a subtree
                // was touched.
                Expression newExpr = oldExpr;
                // Plain references are recomputed here. A deletion covering the whole referenced
                // span returns an ErrorExpression for #REF! at once, and that error replaces only
                // this subexpression inside any enclosing operator or function.
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression r = (ReferenceExpression) oldExpr;
                    // An unqualified reference points into the owner's own sheet, so refModel is
                    // baseModel. For a custom name both are null, so the removeModel comparisons
                    // below match only if removeModel is null as well.
                    DefaultSheetDataModel refModel = baseModel;
                    bool isRelativeRowReference = r.RowRelative;
                    // A relative row offset means nothing without an owner row. Relative
                    // references are therefore adjusted only when baseRow is a real row and not
                    // -1, while absolute rows are adjusted whatever baseRow is.
                    if (baseRow >= 0 || !isRelativeRowReference)
                    {
                        // refRow becomes an absolute row: a relative offset is added to baseRow.
                        // For example, offset -10 at baseRow 17 gives row 7.
                        int refRow = r.Row + ((isRelativeRowReference) ? baseRow : 0);
                        int refRowCount = r.RowCount;
                        if (removeModel == baseModel)
                        {
                            // If removing cells from this sheet, the relative reference may follow added cells.
                            if (removeRow <= baseRow)
                            {
                                // baseRow is treated as the owner's row after the deletion. An
                                // owner at or below removeRow sat removeRowCount rows lower
                                // before, so adding the count recovers the row its offset pointed
                                // at. Example: an owner once at row 20 has offset -10 (row 10);
                                // rows 2 to 4 are removed and the owner is now at 17, so 7 + 3 =
                                // 10.
                                refRow += (isRelativeRowReference) ? removeRowCount : 0;
                            }
                        }
                        // Spans are half-open, with the end row excluded. Take a reference at row
                        // 10 spanning 5 rows, ending at 15. Deleting 3 rows at 2 (end 5) moves it
                        // to 7. Deleting 4 at 8 (end 12) keeps old rows 12 to 14 as row 8, count
                        // 3. Deleting 2 at 11 leaves count 3 at row 10. Deleting 5 at 13 trims it
                        // to 13 - 10 = 3 rows. Deleting 6 at 9 covers it all and returns #REF!.
                        // Deleting at row 15 or later changes nothing.
                        if (removeModel == refModel)
                        {
                            // If removing cells from the referenced sheet, the reference offset correction depends on the following cases.
                            if (removeRow + removeRowCount < refRow + refRowCount)
                            {
                                // 1. Fully inside the reference
                                if (removeRow + removeRowCount <= refRow)
                                {
                                    // * shift back refRow
                                    refRow -= removeRowCount;
                                }
                                else if (removeRow <= refRow)
                                {
                                    // * shrink refRowCount if removed cells started before refRow+refRowCount
                                    refRowCount = refRow + refRowCount - (removeRow + removeRowCount);
                                    // * shift back refRow if removed cells started before refRow
                                    refRow = removeRow;
                                }
                                else
                                {
                                    // * shrink refRowCount if removed cells started after refRow but before refRow+refRowCount
                                    refRowCount -= removeRowCount;
                                }
                            }
                            else if (removeRow < refRow + refRowCount)
                            {
                                // 2. Only touching end of reference
                                if (removeRow <= refRow)
                                {
                                    // * this+following cells deleted yield invalid reference
                                    return new ErrorExpression(CalcError.Reference);
                                }
                                else
                                {
                                    // * shrink refRowCount if removed cells started after refRow
                                    refRowCount = removeRow - refRow;
                                }
                            }
                            else
                            {
                                // 3. Outside the reference - also "touching start" as that is only meanigful for zero-row reference which is not possible
                            }
                        }
                        // Subtracting baseRow again for relative rows turns the absolute row back
                        // into the stored offset. In the example above, 10 shifts to 7 and 7 - 17
                        // gives -10 again, so an owner that moved with its target keeps the same
                        // expression.
                        refRow -= (isRelativeRowReference) ? baseRow : 0;
                        // A new node is built only when the row or row count differs from the
                        // stored values. The column, column count and column-relative flag are
                        // copied from the original.
                        if (refRow != r.Row || refRowCount != r.RowCount)
                        {
                            // Only CellExpression and RangeExpression are rebuilt; any other kind
                            // of ReferenceExpression is returned as it was.
                            if (oldExpr is CellExpression)
                            {
                                // A single-cell reference takes only the new row; its row count
                                // plays no part in the constructor.
                                newExpr = new CellExpression(refRow, r.Column, isRelativeRowReference, r.ColumnRelative);
                            }
                            else if (oldExpr is RangeExpression)
                            {
                                // A range takes both the new start row and the new row count,
                                // while its column span stays as stored.
                                newExpr = new RangeExpression(refRow, r.Column, refRowCount, r.ColumnCount, isRelativeRowReference, r.ColumnRelative);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression r = (ExternalReferenceExpression) oldExpr;
                    // The reference names another sheet through Source. FindExternalDataModel
                    // resolves it, and when the source cannot be resolved the reference is left
                    // untouched.
                    DefaultSheetDataModel refModel = FindExternalDataModel(r.Source);
                    if (refModel != null)
                    {
                        bool isRelativeRow = r.RowRelative;
                        // As with local references, a relative row needs a real owner row; with
                        // baseRow -1 only absolute rows are recomputed.
                        if (baseRow >= 0 || !isRelativeRow)
                        {
                            int refRow = r.Row + ((isRelativeRow) ? baseRow : 0);
                            int refRowCount = r.RowCount;
                            // The owner's sheet and the referenced sheet can differ here. This
                            // step undoes the owner's own move when rows vanish from the owner's
                            // sheet, and the next step corrects the target span only when rows
                            // vanish from the referenced sheet.
                            if (removeModel == baseModel)
                            {
                                // If removing cells from this sheet, the relative reference may follow added cells.
                                if (removeRow <= baseRow)
                                {
                                    refRow += (isRelativeRow) ? removeRowCount : 0;
                                }
                            }
                            // The same three cases as for a local reference, measured against the
                            // external sheet's rows.
                            if (removeModel == refModel)
                            {
                                // If removing cells from the referenced sheet, the reference offset correction depends on the following cases.
                                if (removeRow + removeRowCount < refRow + refRowCount)
                                {
                                    // 1. Fully inside the reference
                                    if (removeRow + removeRowCount <= refRow)
                                    {
                                        // * shift back refRow
                                        refRow -= removeRowCount;
                                    }
                                    else if (removeRow <= refRow)
                                    {
                                        // * shrink refRowCount if removed cells started before refRow+refRowCount
                                        refRowCount = refRow + refRowCount - (removeRow + removeRowCount);
                                        // * shift back refRow if removed cells started before refRow
                                        refRow = removeRow;
                                    }
                                    else
                                    {
                                        // * shrink refRowCount if removed cells started after refRow but before refRow+refRowCount
                                        refRowCount -= removeRowCount;
                                    }
                                }
                                else if (removeRow < refRow + refRowCount)
                                {
                                    // 2. Only touching end of reference
                                    if (removeRow <= refRow)
                                    {
                                        // * this+following cells deleted yield invalid reference
                                        return new ErrorExpression(CalcError.Reference);
                                    }
                                    else
                                    {
                                        // * shrink refRowCount if removed cells started after refRow
                                        refRowCount = removeRow - refRow;
                                    }
                                }
                                else
                                {
                                    // 3. Outside the reference - also "touching start" as that is only meanigful for zero-row reference which is not possible
                                }
                            }
                            // Converting back to an offset for relative rows means a reference
                            // whose owner and target moved by the same amount ends up equal to the
                            // original.
                            refRow -= (isRelativeRow) ? baseRow : 0;
                            // Rebuilt nodes keep the same Source, so the reference still names the
                            // same external sheet, and the column part is copied unchanged.
                            if (refRow != r.Row || refRowCount != r.RowCount)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    newExpr = new ExternalCellExpression(r.Source, refRow, r.Column, isRelativeRow, r.ColumnRelative);
                                }
                                else if (oldExpr is ExternalRangeExpression)
                                {
                                    newExpr = new ExternalRangeExpression(r.Source, refRow, r.Column, refRowCount, r.ColumnCount, isRelativeRow, r.ColumnRelative);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$2:A5) moves or shrinks as the range it
                    // spans, and is #REF! only when all its rows go.
                    newExpr = AdjustCorners((MultiRangeExpression) oldExpr, baseRow + (removeModel == baseModel && removeRow <= baseRow ? removeRowCount : 0), baseColumn, baseRow, baseColumn, e => AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, e, removeModel, removeRow, removeRowCount));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // Composite nodes recurse with the same owner and deletion, and are rebuilt
                    // only when a child comes back as a different object.
                    ParenthesesExpression p = (ParenthesesExpression) oldExpr;
                    Expression newArg = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, p.Arg, removeModel, removeRow, removeRowCount);
                    if (newArg != p.Arg)
                    {
                        newExpr = new ParenthesesExpression(newArg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    // The operator is kept and only the operand is replaced, so an operand that
                    // became #REF! stays wrapped in the same operator.
                    UnaryOperatorExpression u = (UnaryOperatorExpression) oldExpr;
                    Expression newArg = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, u.Arg, removeModel, removeRow, removeRowCount);
                    if (newArg != u.Arg)
                    {
                        newExpr = new UnaryOperatorExpression(u.Operator, newArg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression b = (BinaryOperatorExpression) oldExpr;
                    // Both operands are adjusted unconditionally, so a #REF! on one side does not
                    // stop the other side from shifting.
                    Expression newArg0 = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, b.Arg0, removeModel, removeRow, removeRowCount);
                    Expression newArg1 = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, b.Arg1, removeModel, removeRow, removeRowCount);
                    if (newArg0 != b.Arg0 || newArg1 != b.Arg1)
                    {
                        newExpr = new BinaryOperatorExpression(b.Operator, newArg0, newArg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // Function arguments are adjusted one by one; the node is rebuilt only if at
                    // least one argument changed.
                    FunctionExpression f = (FunctionExpression) oldExpr;
                    // Don't allocate an array until we actually find an argument that changes.
                    Expression[] newArgs = null;
                    // First pass: find the first argument whose adjustment returns a different
                    // object. Only then is the array allocated, sized to ArgCount, and the loop
                    // stops.
                    for (int k = 0; k < f.ArgCount; k++)
                    {
                        Expression newArg = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, f.GetArg(k), removeModel, removeRow, removeRowCount);
                        if (newArg != f.GetArg(k))
                        {
                            newArgs = new Expression[f.ArgCount];
                            newArgs[k] = newArg;
                            break;
                        }
                    }
                    // Fill in the arguments that were not adjusted yet.
                    if (newArgs != null)
                    {
                        // Second pass: every slot still null is filled by adjusting that argument.
                        // This includes arguments before k, which the first pass already found
                        // unchanged.
                        for (int k = 0; k < f.ArgCount; k++)
                        {
                            if (newArgs[k] == null)
                            {
                                newArgs[k] = AdjustFormulaOnRemoveRows(baseModel, baseRow, baseColumn, f.GetArg(k), removeModel, removeRow, removeRowCount);
                            }
                        }
                        // A call with no resolved Function object is rebuilt by FunctionName;
                        // otherwise the same Function is reused, so the call stays bound the way
                        // it was.
                        if (f.Function == null)
                        {
                            newExpr = new FunctionExpression(f.FunctionName, newArgs);
                        }
                        else
                        {
                            newExpr = new FunctionExpression(f.Function, newArgs);
                        }
                    }
                }
                // When nothing changed, or the node is of a type not listed above, oldExpr itself
                // is returned.
                return newExpr;
            }

            /// <summary>
            /// Called to adjust any formulas that reference a model on which columns were deleted.
            /// </summary>
            internal void AdjustFormulasOnRemoveColumns(DefaultSheetDataModel removeModel, int removeColumn, int removeColumnCount)
            {
                NameCalc calc;
                // Column deletion follows the same order as the row path. Names pass -1 as
                // baseColumn, so a name reference with a relative column keeps its stored offset.
                foreach (DictionaryEntry de in customNames)
                {
                    calc = (NameCalc) de.Value;
                    calc.Expression = AdjustFormulaOnRemoveColumns(null, -1, -1, calc.Expression, removeModel, removeColumn, removeColumnCount);
                }
                // Drained like the other passes; RemoveAdjustCell must move headAdjustCells on for
                // the loop to end.
                while (headAdjustCells != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustCells.DataModel;
                    int adjustRow = headAdjustCells.Row;
                    int adjustColumn = headAdjustCells.Column;
                    // Reads the cell's own formula at its current position; the entry can be null
                    // when the cell has none.
                    Expression oldExpr = (Expression) adjustModel.cellFormulas[adjustRow, adjustColumn];
                    if (oldExpr != null)
                    {
                        adjustModel.SetCellExpression(adjustRow, adjustColumn, AdjustFormulaOnRemoveColumns(adjustModel, adjustRow, adjustColumn, oldExpr, removeModel, removeColumn, removeColumnCount));
                    }
                    else if (adjustModel.rowFormulas[adjustRow] != null || adjustModel.columnFormulas[adjustColumn] != null)
                    {
                        // Only cells covered by a row or column formula get queued here; a cell
                        // with no formula of any kind is just dropped from the list.
                        adjustModel.AddCellsToDirty(adjustRow, adjustColumn, 1, 1);
                    }
                    RemoveAdjustCell(headAdjustCells);
                }
                while (headAdjustRows != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustRows.DataModel;
                    int adjustRow = headAdjustRows.Row;
                    Expression oldExpr = (Expression) adjustModel.rowFormulas[adjustRow];
                    if (oldExpr != null)
                    {
                        // A row formula passes -1 as baseColumn, so its references with relative
                        // columns fail the baseColumn >= 0 test and stay as stored; only absolute
                        // columns in it are shifted.
                        adjustModel.SetRowExpression(adjustRow, AdjustFormulaOnRemoveColumns(adjustModel, adjustRow, -1, oldExpr, removeModel, removeColumn, removeColumnCount));
                    }
                    RemoveAdjustRow(headAdjustRows);
                }
                while (headAdjustColumns != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustColumns.DataModel;
                    int adjustColumn = headAdjustColumns.Column;
                    Expression oldExpr = (Expression) adjustModel.columnFormulas[adjustColumn];
                    if (oldExpr != null)
                    {
                        // A column formula passes its own column as baseColumn, so relative column
                        // offsets in it are recomputed against that column.
                        adjustModel.SetColumnExpression(adjustColumn, AdjustFormulaOnRemoveColumns(adjustModel, -1, adjustColumn, oldExpr, removeModel, removeColumn, removeColumnCount));
                    }
                    RemoveAdjustColumn(headAdjustColumns);
                }
            }

            /// <summary>
            /// Handles the adjustment of an expression in one cell if columns were deleted on another model.
            /// </summary>
            internal Expression AdjustFormulaOnRemoveColumns(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, DefaultSheetDataModel removeModel, int removeColumn, int removeColumnCount)
            {
                // As in the row version, the input object is returned unless some part of it
                // changes.
                Expression newExpr = oldExpr;
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression r = (ReferenceExpression) oldExpr;
                    // Unqualified references target the owner's sheet; for a custom name baseModel
                    // and refModel are both null.
                    DefaultSheetDataModel refModel = baseModel;
                    bool isRelativeColumnReference = r.ColumnRelative;
                    // Relative columns are recomputed only with a real owner column; absolute
                    // columns are recomputed regardless of baseColumn.
                    if (baseColumn >= 0 || !isRelativeColumnReference)
                    {
                        // refColumn becomes an absolute column, for example offset 2 at baseColumn
                        // 5 gives column 7.
                        int refColumn = r.Column + ((isRelativeColumnReference) ? baseColumn : 0);
                        int refColumnCount = r.ColumnCount;
                        if (removeModel == baseModel)
                        {
                            // If removing cells from this sheet, the relative reference may follow added cells.
                            if (removeColumn <= baseColumn)
                            {
                                // baseColumn is the owner's column after the deletion. An owner at
                                // or right of removeColumn sat removeColumnCount columns further
                                // right before, so adding the count recovers the column its offset
                                // pointed at.
                                refColumn += (isRelativeColumnReference) ? removeColumnCount : 0;
                            }
                        }
                        // Spans are half-open. Take a reference at column 3 spanning 4 columns,
                        // ending at 7. Deleting 2 at column 0 moves it to 1. Deleting 2 at column
                        // 2 (end 4) keeps old columns 4 to 6 as column 2, count 3. Deleting 1 at
                        // column 5 leaves count 3. Deleting 3 at column 5 (end 8) trims it to 5 -
                        // 3 = 2. Deleting 5 at column 2 covers it all and yields #REF!. Deleting
                        // at column 7 or later changes nothing.
                        if (removeModel == refModel)
                        {
                            // If removing cells from the referenced sheet, the reference offset correction depends on the following cases.
                            if (removeColumn + removeColumnCount < refColumn + refColumnCount)
                            {
                                // 1. Fully inside the reference
                                if (removeColumn + removeColumnCount <= refColumn)
                                {
                                    // * shift back refColumn
                                    refColumn -= removeColumnCount;
                                }
                                else if (removeColumn <= refColumn)
                                {
                                    // * shrink refColumnCount if removed cells started before refColumn+refColumnCount
                                    refColumnCount = refColumn + refColumnCount - (removeColumn + removeColumnCount);
                                    // * shift back refColumn if removed cells started before refColumn
                                    refColumn = removeColumn;
                                }
                                else
                                {
                                    // * shrink refColumnCount if removed cells started after refColumn but before refColumn+refColumnCount
                                    refColumnCount -= removeColumnCount;
                                }
                            }
                            else if (removeColumn < refColumn + refColumnCount)
                            {
                                // 2. Only touching end of reference
                                if (removeColumn <= refColumn)
                                {
                                    // * this+following cells deleted yield invalid reference
                                    return new ErrorExpression(CalcError.Reference);
                                }
                                else
                                {
                                    // * shrink refColumnCount if removed cells started after refColumn
                                    refColumnCount = removeColumn - refColumn;
                                }
                            }
                            else
                            {
                                // 3. Outside the reference - also "touching start" as that is only meanigful for zero-column reference which is not possible
                            }
                        }
                        // Back to an offset for relative columns, so an owner that moved with its
                        // target keeps the same stored offset.
                        refColumn -= (isRelativeColumnReference) ? baseColumn : 0;
                        // A new node is built only when the column or column count differs; the
                        // row part and the row-relative flag are copied.
                        if (refColumn != r.Column || refColumnCount != r.ColumnCount)
                        {
                            if (oldExpr is CellExpression)
                            {
                                // A single cell takes only the new column.
                                newExpr = new CellExpression(r.Row, refColumn, r.RowRelative, isRelativeColumnReference);
                            }
                            else if (oldExpr is RangeExpression)
                            {
                                // A range takes the new start column and column count, while its
                                // row span stays as stored.
                                newExpr = new RangeExpression(r.Row, refColumn, r.RowCount, refColumnCount, r.RowRelative, isRelativeColumnReference);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression r = (ExternalReferenceExpression) oldExpr;
                    // An external source that cannot be resolved leaves the reference as it is.
                    DefaultSheetDataModel refModel = FindExternalDataModel(r.Source);
                    if (refModel != null)
                    {
                        bool isRelativeColumn = r.ColumnRelative;
                        // With baseColumn -1, only absolute columns in an external reference are
                        // recomputed.
                        if (baseColumn >= 0 || !isRelativeColumn)
                        {
                            int refColumn = r.Column + ((isRelativeColumn) ? baseColumn : 0);
                            int refColumnCount = r.ColumnCount;
                            // This step corrects for the owner moving on its own sheet, and the
                            // next step for columns vanishing from the referenced sheet; both can
                            // apply when the two are the same model.
                            if (removeModel == baseModel)
                            {
                                // If removing cells from this sheet, the relative reference may follow added cells.
                                if (removeColumn <= baseColumn)
                                {
                                    refColumn += (isRelativeColumn) ? removeColumnCount : 0;
                                }
                            }
                            // The same three cases as the local branch, measured against the
                            // external sheet's columns.
                            if (removeModel == refModel)
                            {
                                // If removing cells from the referenced sheet, the reference offset correction depends on the following cases.
                                if (removeColumn + removeColumnCount < refColumn + refColumnCount)
                                {
                                    // 1. Fully inside the reference
                                    if (removeColumn + removeColumnCount <= refColumn)
                                    {
                                        // * shift back refColumn
                                        refColumn -= removeColumnCount;
                                    }
                                    else if (removeColumn <= refColumn)
                                    {
                                        // * shrink refColumnCount if removed cells started before refColumn+refColumnCount
                                        refColumnCount = refColumn + refColumnCount - (removeColumn + removeColumnCount);
                                        // * shift back refColumn if removed cells started before refColumn
                                        refColumn = removeColumn;
                                    }
                                    else
                                    {
                                        // * shrink refColumnCount if removed cells started after refColumn but before refColumn+refColumnCount
                                        refColumnCount -= removeColumnCount;
                                    }
                                }
                                else if (removeColumn < refColumn + refColumnCount)
                                {
                                    // 2. Only touching end of reference
                                    if (removeColumn <= refColumn)
                                    {
                                        // * this+following cells deleted yield invalid reference
                                        return new ErrorExpression(CalcError.Reference);
                                    }
                                    else
                                    {
                                        // * shrink refColumnCount if removed cells started after refColumn
                                        refColumnCount = removeColumn - refColumn;
                                    }
                                }
                                else
                                {
                                    // 3. Outside the reference - also "touching start" as that is only meanigful for zero-column reference which is not possible
                                }
                            }
                            // Returns to the stored offset form for relative columns.
                            refColumn -= (isRelativeColumn) ? baseColumn : 0;
                            // Rebuilt external nodes keep the same Source and the row part of the
                            // original.
                            if (refColumn != r.Column || refColumnCount != r.ColumnCount)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    newExpr = new ExternalCellExpression(r.Source, r.Row, refColumn, r.RowRelative, isRelativeColumn);
                                }
                                else if (oldExpr is ExternalRangeExpression)
                                {
                                    newExpr = new ExternalRangeExpression(r.Source, r.Row, refColumn, r.RowCount, refColumnCount, r.RowRelative, isRelativeColumn);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$1:B1) moves or narrows as the range it
                    // spans, and is #REF! only when all its columns go.
                    newExpr = AdjustCorners((MultiRangeExpression) oldExpr, baseRow, baseColumn + (removeModel == baseModel && removeColumn <= baseColumn ? removeColumnCount : 0), baseRow, baseColumn, e => AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, e, removeModel, removeColumn, removeColumnCount));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // Composite nodes are rebuilt only when a child comes back as a different
                    // object; unchanged subtrees are returned as the original node.
                    ParenthesesExpression p = (ParenthesesExpression) oldExpr;
                    Expression newArg = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, p.Arg, removeModel, removeColumn, removeColumnCount);
                    if (newArg != p.Arg)
                    {
                        newExpr = new ParenthesesExpression(newArg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression u = (UnaryOperatorExpression) oldExpr;
                    // The operator is kept; only its operand is replaced.
                    Expression newArg = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, u.Arg, removeModel, removeColumn, removeColumnCount);
                    if (newArg != u.Arg)
                    {
                        newExpr = new UnaryOperatorExpression(u.Operator, newArg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression b = (BinaryOperatorExpression) oldExpr;
                    Expression newArg0 = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, b.Arg0, removeModel, removeColumn, removeColumnCount);
                    // Both operands are adjusted, even if the first became #REF!.
                    Expression newArg1 = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, b.Arg1, removeModel, removeColumn, removeColumnCount);
                    if (newArg0 != b.Arg0 || newArg1 != b.Arg1)
                    {
                        newExpr = new BinaryOperatorExpression(b.Operator, newArg0, newArg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // Function arguments follow the same two-pass scheme as the row version.
                    FunctionExpression f = (FunctionExpression) oldExpr;
                    // Don't allocate an array until we actually find an argument that changes.
                    Expression[] newArgs = null;
                    // First pass: stop at the first argument that comes back different, and only
                    // then allocate the array.
                    for (int k = 0; k < f.ArgCount; k++)
                    {
                        Expression newArg = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, f.GetArg(k), removeModel, removeColumn, removeColumnCount);
                        if (newArg != f.GetArg(k))
                        {
                            newArgs = new Expression[f.ArgCount];
                            newArgs[k] = newArg;
                            break;
                        }
                    }
                    // Fill in the arguments that were not adjusted yet.
                    if (newArgs != null)
                    {
                        // Second pass: fill each slot still null, including the arguments checked
                        // before k, by adjusting it again.
                        for (int k = 0; k < f.ArgCount; k++)
                        {
                            if (newArgs[k] == null)
                            {
                                newArgs[k] = AdjustFormulaOnRemoveColumns(baseModel, baseRow, baseColumn, f.GetArg(k), removeModel, removeColumn, removeColumnCount);
                            }
                        }
                        // Without a resolved Function object the call is rebuilt by FunctionName;
                        // otherwise the same Function is reused.
                        if (f.Function == null)
                        {
                            newExpr = new FunctionExpression(f.FunctionName, newArgs);
                        }
                        else
                        {
                            newExpr = new FunctionExpression(f.Function, newArgs);
                        }
                    }
                }
                // Returns oldExpr when nothing in the tree changed.
                return newExpr;
            }

            /// <summary>
            /// Called to adjust any formulas that reference a model that was removed.
            /// </summary>
            internal void AdjustFormulasOnRemoveSheet(DefaultSheetDataModel removeModel)
            {
                NameCalc calc;
                // Sheet removal only rewrites external references, so names are passed just with a
                // null owner; no row or column is involved.
                foreach (DictionaryEntry de in customNames)
                {
                    calc = (NameCalc) de.Value;
                    calc.Expression = AdjustFormulaOnRemoveSheet(null, calc.Expression, removeModel);
                }
                // Every queued cell is drained; the loop ends only when RemoveAdjustCell has moved
                // headAdjustCells to null.
                while (headAdjustCells != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustCells.DataModel;
                    int adjustRow = headAdjustCells.Row;
                    int adjustColumn = headAdjustCells.Column;
                    Expression oldExpr = (Expression) adjustModel.cellFormulas[adjustRow, adjustColumn];
                    if (oldExpr != null)
                    {
                        adjustModel.SetCellExpression(adjustRow, adjustColumn, AdjustFormulaOnRemoveSheet(adjustModel, oldExpr, removeModel));
                    }
                    // Unlike the row and column deletion passes, a cell without its own formula is
                    // only unlinked here; nothing is marked dirty.
                    RemoveAdjustCell(headAdjustCells);
                }
                while (headAdjustRows != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustRows.DataModel;
                    int adjustRow = headAdjustRows.Row;
                    Expression oldExpr = (Expression) adjustModel.rowFormulas[adjustRow];
                    if (oldExpr != null)
                    {
                        // Row formulas are rewritten without any position, since sheet removal
                        // moves no rows.
                        adjustModel.SetRowExpression(adjustRow, AdjustFormulaOnRemoveSheet(adjustModel, oldExpr, removeModel));
                    }
                    RemoveAdjustRow(headAdjustRows);
                }
                while (headAdjustColumns != null)
                {
                    DefaultSheetDataModel adjustModel = headAdjustColumns.DataModel;
                    int adjustColumn = headAdjustColumns.Column;
                    Expression oldExpr = (Expression) adjustModel.columnFormulas[adjustColumn];
                    if (oldExpr != null)
                    {
                        // Column formulas likewise need no position, only the owning model.
                        adjustModel.SetColumnExpression(adjustColumn, AdjustFormulaOnRemoveSheet(adjustModel, oldExpr, removeModel));
                    }
                    RemoveAdjustColumn(headAdjustColumns);
                }
            }

            /// <summary>
            /// Handles the adjustment of an expression in one cell if another model was removed.
            /// </summary>
            internal Expression AdjustFormulaOnRemoveSheet(DefaultSheetDataModel baseModel, Expression oldExpr, DefaultSheetDataModel removeModel)
            {
                Expression newExpr = oldExpr;
                // Only external references are checked here; a reference type not matched below
                // passes through unchanged.
                if (oldExpr is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression r = (ExternalReferenceExpression) oldExpr;
                    // The target sheet is resolved from Source, and a source that cannot be
                    // resolved gives a null refModel.
                    DefaultSheetDataModel refModel = FindExternalDataModel(r.Source);
                    // A formula on a surviving sheet pointing at the removed sheet becomes #REF!;
                    // with a non-null removeModel this includes custom names, whose baseModel is
                    // null. A formula on the removed sheet pointing elsewhere, including at an
                    // unresolved source, also becomes #REF!. A reference from the removed sheet to
                    // itself stays.
                    if (baseModel != removeModel && refModel == removeModel)
                    {
                        // Another sheet is dependent on the sheet being removed. This will now yield a #REF! error.
                        newExpr = new ErrorExpression(CalcError.Reference);
                    }
                    else if (baseModel == removeModel && refModel != removeModel)
                    {
                        // A sheet was removed that has dependencies on another sheet. This will now yield a #REF! error.
                        newExpr = new ErrorExpression(CalcError.Reference);
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind (Sheet2!$A$2:A5) is #REF! as the range it
                    // spans is; no row or column moves, so the owner's place does not matter.
                    newExpr = AdjustCorners((MultiRangeExpression) oldExpr, 0, 0, 0, 0, e => AdjustFormulaOnRemoveSheet(baseModel, e, removeModel));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // Composite nodes are rebuilt only when a child changed, so a formula with no
                    // external references returns as the same object.
                    ParenthesesExpression p = (ParenthesesExpression) oldExpr;
                    Expression newArg = AdjustFormulaOnRemoveSheet(baseModel, p.Arg, removeModel);
                    if (newArg != p.Arg)
                    {
                        newExpr = new ParenthesesExpression(newArg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression u = (UnaryOperatorExpression) oldExpr;
                    // Keeps the operator and swaps in the adjusted operand.
                    Expression newArg = AdjustFormulaOnRemoveSheet(baseModel, u.Arg, removeModel);
                    if (newArg != u.Arg)
                    {
                        newExpr = new UnaryOperatorExpression(u.Operator, newArg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression b = (BinaryOperatorExpression) oldExpr;
                    // Both operands are checked, so each side can turn into #REF! independently.
                    Expression newArg0 = AdjustFormulaOnRemoveSheet(baseModel, b.Arg0, removeModel);
                    Expression newArg1 = AdjustFormulaOnRemoveSheet(baseModel, b.Arg1, removeModel);
                    if (newArg0 != b.Arg0 || newArg1 != b.Arg1)
                    {
                        newExpr = new BinaryOperatorExpression(b.Operator, newArg0, newArg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // Function arguments use the same lazy two-pass rebuild as the other
                    // adjusters.
                    FunctionExpression f = (FunctionExpression) oldExpr;
                    // Don't allocate an array until we actually find an argument that changes.
                    Expression[] newArgs = null;
                    // First pass: stop at the first argument that changes and allocate the array
                    // only then.
                    for (int k = 0; k < f.ArgCount; k++)
                    {
                        Expression newArg = AdjustFormulaOnRemoveSheet(baseModel, f.GetArg(k), removeModel);
                        if (newArg != f.GetArg(k))
                        {
                            newArgs = new Expression[f.ArgCount];
                            newArgs[k] = newArg;
                            break;
                        }
                    }
                    // Fill in the arguments that were not adjusted yet.
                    if (newArgs != null)
                    {
                        // Second pass: every slot still null gets the adjusted form of that
                        // argument, including those before k.
                        for (int k = 0; k < f.ArgCount; k++)
                        {
                            if (newArgs[k] == null)
                            {
                                newArgs[k] = AdjustFormulaOnRemoveSheet(baseModel, f.GetArg(k), removeModel);
                            }
                        }
                        // Rebuilt by FunctionName when no Function object is attached, otherwise
                        // with the same Function.
                        if (f.Function == null)
                        {
                            newExpr = new FunctionExpression(f.FunctionName, newArgs);
                        }
                        else
                        {
                            newExpr = new FunctionExpression(f.Function, newArgs);
                        }
                    }
                }
                // Returns either the original expression or a rebuilt tree in which references
                // touching the removed sheet are #REF!.
                return newExpr;
            }
        }
    }
}
