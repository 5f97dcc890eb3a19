/*
 * Rewrites formula expression trees after a block of cells is moved or swapped, and holds the
 * custom function table and a text entry point for custom names. AdjustFormulasOnMove and
 * AdjustFormulasOnSwap each build one MoveSwapInfo and pass every custom name through the matching
 * single-expression method. They then drain three queued lists of cells, rows and columns whose
 * formulas need rewriting. The single-expression methods recurse down the tree. Each reference is
 * turned into an absolute position against its owner, shifted if it points into a block that
 * changed place, and turned back into the owner-relative form. A subtree that does not change
 * comes back as the same instance, which is how each parent node decides whether to rebuild
 * itself.
 */
namespace FarPoint.Web.Spread.Model
{
    using FarPoint.CalcEngine;
    using System;
    using System.Collections;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
    {
        internal partial class CalculationController
        {
            // Methods
            internal Expression AdjustFormulaOnMove(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, MoveSwapInfo info)
            {
                // Returns the expression to keep for a formula owned by (baseRow, baseColumn) in
                // baseModel after a move. baseColumn is -1 for a row formula and baseRow is -1 for
                // a column formula; custom names pass a null model and -1 for both. Starting from
                // result = oldExpr means any branch that makes no change hands back the very same
                // instance, so callers can compare by reference.
                Expression result = oldExpr;
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression expression = (ReferenceExpression)oldExpr;
                    DefaultSheetDataModel sheetDataModel = baseModel;
                    bool rowRelative = expression.RowRelative;
                    bool columnRelative = expression.ColumnRelative;
                    // Three cases, by which sides of the reference can be made absolute. Both
                    // sides: an owner cell, or parts that are absolute. Row only: a row formula
                    // owner, where baseColumn is -1. Column only: a column formula owner, where
                    // baseRow is -1. A reference whose row and column are both relative, with both
                    // bases -1, matches none of the cases and is returned unchanged.
                    if (((baseRow >= 0) || !rowRelative) && ((baseColumn >= 0) || !columnRelative))
                    {
                        // Relative parts are stored as offsets from the owner, so adding the base
                        // gives the absolute target. For example, an owner at row 10 with a
                        // relative Row of -5 points at row 5, while an absolute Row of 5 stays 5.
                        int row = expression.Row + ((rowRelative) ? baseRow : 0);
                        int column = expression.Column + ((columnRelative) ? baseColumn : 0);
                        int rowCount = expression.RowCount;
                        int columnCount = expression.ColumnCount;
                        // An owner that lies inside the destination came with the block. Its
                        // relative parts are therefore re-based on where it stood before the move
                        // by taking the offset back off; absolute parts are not touched.
                        if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                        {
                            row -= (rowRelative) ? info.RowOffset : 0;
                            column -= (columnRelative) ? info.ColumnOffset : 0;
                        }
                        // A target inside the source followed the block, so it shifts by the full
                        // offset, whether it is relative or absolute. For example, with a target
                        // at row 5, RowOffset 16 and the owner at row 10 outside the destination,
                        // row becomes 21, and the line below stores 21 - 10 = 11.
                        if (info.SourceContains(sheetDataModel, row, column, rowCount, columnCount))
                        {
                            row += info.RowOffset;
                            column += info.ColumnOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, row, column, rowCount, columnCount))
                        {
                            // A target in the destination but not in the source has been
                            // overwritten, so the reference becomes a reference error. That error
                            // is what the method returns only when the coordinates below match the
                            // stored ones. If they differ, a rebuilt cell or range reference is
                            // returned instead.
                            result = new ErrorExpression(CalcError.Reference);
                        }
                        // Converts back to the owner-relative form the expression stores. Absolute
                        // parts remain plain positions.
                        row -= (rowRelative) ? baseRow : 0;
                        column -= (columnRelative) ? baseColumn : 0;
                        // A new node is built only for a changed position, and it keeps the same
                        // flags and size. Any other ReferenceExpression kind falls through to
                        // result.
                        if ((row != expression.Row) || (column != expression.Column))
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(row, column, rowRelative, columnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(row, column, rowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                    {
                        // Row formula owner: only the row side can be resolved, so only row and
                        // RowCount go through the move rules. The stored Column and its relative
                        // flag are carried over as they are.
                        int row = expression.Row + ((rowRelative) ? baseRow : 0);
                        int rowCount = expression.RowCount;
                        if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                        {
                            row -= (rowRelative) ? info.RowOffset : 0;
                        }
                        // The column and its count are passed as -1 because this branch has no
                        // column to test.
                        if (info.SourceContains(sheetDataModel, row, -1, rowCount, -1))
                        {
                            row += info.RowOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, row, -1, rowCount, -1))
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                        row -= (rowRelative) ? baseRow : 0;
                        if (row != expression.Row)
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(row, expression.Column, rowRelative, columnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(row, expression.Column, rowCount, expression.ColumnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                    {
                        // Column formula owner: this mirrors the row-only case, adjusting only
                        // column and ColumnCount and carrying the stored Row over.
                        int column = expression.Column + ((columnRelative) ? baseColumn : 0);
                        int columnCount = expression.ColumnCount;
                        if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                        {
                            column -= (columnRelative) ? info.ColumnOffset : 0;
                        }
                        if (info.SourceContains(sheetDataModel, -1, column, -1, columnCount))
                        {
                            column += info.ColumnOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, -1, column, -1, columnCount))
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                        column -= (columnRelative) ? baseColumn : 0;
                        if (column != expression.Column)
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(expression.Row, column, rowRelative, columnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(expression.Row, column, expression.RowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    // An external reference names another sheet by Source. The target's
                    // containment is tested against that sheet's model, while the owner's own move
                    // is still tested against baseModel.
                    ExternalReferenceExpression externalExpression = (ExternalReferenceExpression)oldExpr;
                    DefaultSheetDataModel externalModel = FindExternalDataModel(externalExpression.Source);
                    // If no model matches the source, nothing is adjusted and oldExpr is returned.
                    if (externalModel != null)
                    {
                        bool rowRelative = externalExpression.RowRelative;
                        bool columnRelative = externalExpression.ColumnRelative;
                        // Same three cases and arithmetic as for local references; the rebuilt
                        // nodes keep the original Source.
                        if (((baseRow >= 0) || !rowRelative) && ((baseColumn >= 0) || !columnRelative))
                        {
                            int row = externalExpression.Row + ((rowRelative) ? baseRow : 0);
                            int column = externalExpression.Column + ((columnRelative) ? baseColumn : 0);
                            int rowCount = externalExpression.RowCount;
                            int columnCount = externalExpression.ColumnCount;
                            if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                            {
                                row -= (rowRelative) ? info.RowOffset : 0;
                                column -= (columnRelative) ? info.ColumnOffset : 0;
                            }
                            if (info.SourceContains(externalModel, row, column, rowCount, columnCount))
                            {
                                row += info.RowOffset;
                                column += info.ColumnOffset;
                            }
                            else if (info.DestinationContains(externalModel, row, column, rowCount, columnCount))
                            {
                                // An overwritten external target becomes a reference error. As
                                // above, it is returned only when the position below comes back
                                // unchanged.
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            row -= (rowRelative) ? baseRow : 0;
                            column -= (columnRelative) ? baseColumn : 0;
                            if ((row != externalExpression.Row) || (column != externalExpression.Column))
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, row, column, rowRelative, columnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, row, column, rowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                        {
                            // Row-only external case for a row formula owner; the column side is
                            // carried over as stored.
                            int row = externalExpression.Row + ((rowRelative) ? baseRow : 0);
                            int rowCount = externalExpression.RowCount;
                            if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                            {
                                row -= (rowRelative) ? info.RowOffset : 0;
                            }
                            if (info.SourceContains(externalModel, row, -1, rowCount, -1))
                            {
                                row += info.RowOffset;
                            }
                            else if (info.DestinationContains(externalModel, row, -1, rowCount, -1))
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            row -= (rowRelative) ? baseRow : 0;
                            if (row != externalExpression.Row)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, row, externalExpression.Column, rowRelative, columnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, row, externalExpression.Column, rowCount, externalExpression.ColumnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                        {
                            // Column-only external case for a column formula owner; the row side
                            // is carried over as stored.
                            int column = externalExpression.Column + ((columnRelative) ? baseColumn : 0);
                            int columnCount = externalExpression.ColumnCount;
                            if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                            {
                                column -= (columnRelative) ? info.ColumnOffset : 0;
                            }
                            if (info.SourceContains(externalModel, -1, column, -1, columnCount))
                            {
                                column += info.ColumnOffset;
                            }
                            else if (info.DestinationContains(externalModel, -1, column, -1, columnCount))
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            column -= (columnRelative) ? baseColumn : 0;
                            if (column != externalExpression.Column)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, externalExpression.Row, column, rowRelative, columnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, externalExpression.Row, column, externalExpression.RowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$2:A5) follows the block as the range
                    // it spans; the owner, if it moved, stood an offset back.
                    int back = info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1) ? 1 : 0;
                    // AdjustCorners receives the owner's former position, its current position,
                    // and a delegate that re-enters this method with the same owner and move info.
                    // For example, an owner at row 20 inside the destination with RowOffset 16 is
                    // passed as former row 4.
                    return AdjustCorners((MultiRangeExpression)oldExpr, baseRow - back * info.RowOffset, baseColumn - back * info.ColumnOffset, baseRow, baseColumn, e => this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, e, info));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    // This and the unary and binary cases below rebuild the node only when a child
                    // comes back as a different instance. Otherwise they fall through and return
                    // oldExpr itself.
                    ParenthesesExpression parentheses = (ParenthesesExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, parentheses.Arg, info);
                    if (arg != parentheses.Arg)
                    {
                        return new ParenthesesExpression(arg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, unary.Arg, info);
                    if (arg != unary.Arg)
                    {
                        return new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    // Both sides are always adjusted, and a new node is built if either one
                    // changed.
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)oldExpr;
                    Expression arg0 = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, binary.Arg0, info);
                    Expression arg1 = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, binary.Arg1, info);
                    if ((arg0 != binary.Arg0) || (arg1 != binary.Arg1))
                    {
                        return new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // The first loop only looks for the first argument that changes. Until one
                    // does, no array is allocated, so a call with no affected reference returns
                    // itself.
                    FunctionExpression function = (FunctionExpression)oldExpr;
                    Expression[] args = null;
                    int argCount = function.ArgCount;
                    for (int i = 0; i < argCount; i++)
                    {
                        Expression arg = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, function.GetArg(i), info);
                        if (arg != function.GetArg(i))
                        {
                            // The changed argument goes into slot i; the slots left null are
                            // filled by the second loop.
                            args = new Expression[argCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args == null)
                    {
                        return result;
                    }
                    // Fills every other slot. Arguments before i came back unchanged, so adjusting
                    // them again returns the same instances; arguments after i are adjusted here
                    // for the first time.
                    for (int j = 0; j < argCount; j++)
                    {
                        if (args[j] == null)
                        {
                            args[j] = this.AdjustFormulaOnMove(baseModel, baseRow, baseColumn, function.GetArg(j), info);
                        }
                    }
                    // A call with no resolved Function object is rebuilt by its name, so the name
                    // is kept.
                    if (function.Function == null)
                    {
                        return new FunctionExpression(function.FunctionName, args);
                    }
                    return new FunctionExpression(function.Function, args);
                }
                // Reached for leaf kinds such as constants, for references no case matched, and
                // for nodes whose children did not change. It returns oldExpr, or the reference
                // error set above.
                return result;
            }

            /// <summary>
            /// Applies one move to the formulas the calculation tracks: custom names first, then
            /// the queued cells, rows and columns in that order. The queues must be filled before
            /// the call, because this method only drains them. Each loop handles the head and then
            /// removes it, so the Remove methods must advance the head or the loop does not end.
            /// </summary>
            internal void AdjustFormulasOnMove(DefaultSheetDataModel fromModel, int fromRow, int fromColumn, DefaultSheetDataModel toModel, int toRow, int toColumn, int rowCount, int columnCount)
            {
                MoveSwapInfo info = new MoveSwapInfo(fromModel, fromRow, fromColumn, toModel, toRow, toColumn, rowCount, columnCount);
                // Names have no owner, so they pass a null model and -1 for both bases, and only
                // their absolute parts can be adjusted. Assigning calc.Expression changes the
                // stored value object, not the dictionary, so the enumeration remains valid.
                foreach (DictionaryEntry entry in this.customNames)
                {
                    NameCalc calc = (NameCalc)entry.Value;
                    calc.Expression = this.AdjustFormulaOnMove(null, -1, -1, calc.Expression, info);
                }
                while (this.headAdjustCells != null)
                {
                    DefaultSheetDataModel dataModel = this.headAdjustCells.DataModel;
                    int row = this.headAdjustCells.Row;
                    int column = this.headAdjustCells.Column;
                    // The cell's own formula is read from cellFormulas at drain time, with the
                    // cell itself as the owner.
                    Expression oldExpr = (Expression)dataModel.cellFormulas[row, column];
                    if (oldExpr != null)
                    {
                        dataModel.SetCellExpression(row, column, this.AdjustFormulaOnMove(dataModel, row, column, oldExpr, info));
                    }
                    else if ((dataModel.rowFormulas[row] != null) || (dataModel.columnFormulas[column] != null))
                    {
                        dataModel.AddCellsToDirty(row, column, 1, 1);
                    }
                    this.RemoveAdjustCell(this.headAdjustCells);
                }
                // Row formulas are owned by the whole row, so the column base is -1. That sends
                // their references to the row-only case or the fully absolute case.
                while (this.headAdjustRows != null)
                {
                    DefaultSheetDataModel rowModel = this.headAdjustRows.DataModel;
                    int row = this.headAdjustRows.Row;
                    Expression rowExpr = (Expression)rowModel.rowFormulas[row];
                    if (rowExpr != null)
                    {
                        rowModel.SetRowExpression(row, this.AdjustFormulaOnMove(rowModel, row, -1, rowExpr, info));
                    }
                    this.RemoveAdjustRow(this.headAdjustRows);
                }
                // Column formulas pass -1 as the row base, which leads to the column-only case or
                // the fully absolute case.
                while (this.headAdjustColumns != null)
                {
                    DefaultSheetDataModel columnModel = this.headAdjustColumns.DataModel;
                    int column = this.headAdjustColumns.Column;
                    Expression columnExpr = (Expression)columnModel.columnFormulas[column];
                    if (columnExpr != null)
                    {
                        columnModel.SetColumnExpression(column, this.AdjustFormulaOnMove(columnModel, -1, column, columnExpr, info));
                    }
                    this.RemoveAdjustColumn(this.headAdjustColumns);
                }
            }

            /// <summary>
            /// Same walk as AdjustFormulaOnMove, but for two blocks that trade places. Nothing is
            /// overwritten, so no reference turns into an error. An owner in either block and a
            /// target in either block are each carried across to the other side by the offset.
            /// </summary>
            internal Expression AdjustFormulaOnSwap(DefaultSheetDataModel baseModel, int baseRow, int baseColumn, Expression oldExpr, MoveSwapInfo info)
            {
                Expression result = oldExpr;
                if (oldExpr is ReferenceExpression)
                {
                    ReferenceExpression expression = (ReferenceExpression)oldExpr;
                    DefaultSheetDataModel sheetDataModel = baseModel;
                    bool rowRelative = expression.RowRelative;
                    bool columnRelative = expression.ColumnRelative;
                    if (((baseRow >= 0) || !rowRelative) && ((baseColumn >= 0) || !columnRelative))
                    {
                        int row = expression.Row + ((rowRelative) ? baseRow : 0);
                        int column = expression.Column + ((columnRelative) ? baseColumn : 0);
                        int rowCount = expression.RowCount;
                        int columnCount = expression.ColumnCount;
                        // An owner in the destination is re-based back by the offset, as in a
                        // move. An owner in the source went the other way, so the offset is added
                        // to its relative parts instead.
                        if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                        {
                            row -= (rowRelative) ? info.RowOffset : 0;
                            column -= (columnRelative) ? info.ColumnOffset : 0;
                        }
                        else if (info.SourceContains(baseModel, baseRow, baseColumn, 1, 1))
                        {
                            row += (rowRelative) ? info.RowOffset : 0;
                            column += (columnRelative) ? info.ColumnOffset : 0;
                        }
                        // A target in the source shifts forward by the offset, and a target in the
                        // destination shifts back by it. For example, with blocks at rows 4 and 20
                        // and RowOffset 16, an absolute reference to row 21 from an owner in
                        // neither block becomes row 5.
                        if (info.SourceContains(sheetDataModel, row, column, rowCount, columnCount))
                        {
                            row += info.RowOffset;
                            column += info.ColumnOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, row, column, rowCount, columnCount))
                        {
                            row -= info.RowOffset;
                            column -= info.ColumnOffset;
                        }
                        row -= (rowRelative) ? baseRow : 0;
                        column -= (columnRelative) ? baseColumn : 0;
                        if ((row != expression.Row) || (column != expression.Column))
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(row, column, rowRelative, columnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(row, column, rowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                    {
                        // Row-only case for a row formula owner. The owner test passes -1 as the
                        // column and its count, and the stored column and its flag are kept.
                        int row = expression.Row + ((rowRelative) ? baseRow : 0);
                        int rowCount = expression.RowCount;
                        if (info.DestinationContains(baseModel, baseRow, -1, 1, -1))
                        {
                            row -= (rowRelative) ? info.RowOffset : 0;
                        }
                        else if (info.SourceContains(baseModel, baseRow, -1, 1, -1))
                        {
                            row += (rowRelative) ? info.RowOffset : 0;
                        }
                        if (info.SourceContains(sheetDataModel, row, -1, rowCount, -1))
                        {
                            row += info.RowOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, row, -1, rowCount, -1))
                        {
                            row -= info.RowOffset;
                        }
                        row -= (rowRelative) ? baseRow : 0;
                        if (row != expression.Row)
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(row, expression.Column, rowRelative, expression.ColumnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(row, expression.Column, rowCount, expression.ColumnCount, rowRelative, expression.ColumnRelative);
                            }
                        }
                    }
                    else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                    {
                        // Column-only case for a column formula owner, mirroring the row case; the
                        // stored row and its flag are kept.
                        int column = expression.Column + ((columnRelative) ? baseColumn : 0);
                        int columnCount = expression.ColumnCount;
                        if (info.DestinationContains(baseModel, -1, baseColumn, -1, 1))
                        {
                            column -= (columnRelative) ? info.ColumnOffset : 0;
                        }
                        else if (info.SourceContains(baseModel, -1, baseColumn, -1, 1))
                        {
                            column += (columnRelative) ? info.ColumnOffset : 0;
                        }
                        if (info.SourceContains(sheetDataModel, -1, column, -1, columnCount))
                        {
                            column += info.ColumnOffset;
                        }
                        else if (info.DestinationContains(sheetDataModel, -1, column, -1, columnCount))
                        {
                            column -= info.ColumnOffset;
                        }
                        column -= (columnRelative) ? baseColumn : 0;
                        if (column != expression.Column)
                        {
                            if (oldExpr is CellExpression)
                            {
                                return new CellExpression(expression.Row, column, expression.RowRelative, columnRelative);
                            }
                            if (oldExpr is RangeExpression)
                            {
                                return new RangeExpression(expression.Row, column, expression.RowCount, columnCount, expression.RowRelative, columnRelative);
                            }
                        }
                    }
                }
                else if (oldExpr is ExternalReferenceExpression)
                {
                    // External swap references resolve their sheet by Source. When no model is
                    // found, the reference is returned unchanged.
                    ExternalReferenceExpression externalExpression = (ExternalReferenceExpression)oldExpr;
                    DefaultSheetDataModel externalModel = this.FindExternalDataModel(externalExpression.Source);
                    if (externalModel != null)
                    {
                        bool rowRelative = externalExpression.RowRelative;
                        bool columnRelative = externalExpression.ColumnRelative;
                        if (((baseRow >= 0) || !rowRelative) && ((baseColumn >= 0) || !columnRelative))
                        {
                            int row = externalExpression.Row + ((rowRelative) ? baseRow : 0);
                            int column = externalExpression.Column + ((columnRelative) ? baseColumn : 0);
                            int rowCount = externalExpression.RowCount;
                            int columnCount = externalExpression.ColumnCount;
                            // The owner is re-based back or forward by the offset exactly as for
                            // local references, depending on which block holds it.
                            if (info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1))
                            {
                                row -= (rowRelative) ? info.RowOffset : 0;
                                column -= (columnRelative) ? info.ColumnOffset : 0;
                            }
                            else if (info.SourceContains(baseModel, baseRow, baseColumn, 1, 1))
                            {
                                row += (rowRelative) ? info.RowOffset : 0;
                                column += (columnRelative) ? info.ColumnOffset : 0;
                            }
                            // A target in either block of the external sheet is carried to the
                            // other block.
                            if (info.SourceContains(externalModel, row, column, rowCount, columnCount))
                            {
                                row += info.RowOffset;
                                column += info.ColumnOffset;
                            }
                            else if (info.DestinationContains(externalModel, row, column, rowCount, columnCount))
                            {
                                row -= info.RowOffset;
                                column -= info.ColumnOffset;
                            }
                            row -= (rowRelative) ? baseRow : 0;
                            column -= (columnRelative) ? baseColumn : 0;
                            if ((row != externalExpression.Row) || (column != externalExpression.Column))
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, row, column, rowRelative, columnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, row, column, rowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                        {
                            int row = externalExpression.Row + ((rowRelative) ? baseRow : 0);
                            int rowCount = externalExpression.RowCount;
                            if (info.DestinationContains(baseModel, baseRow, -1, 1, -1))
                            {
                                row -= (rowRelative) ? info.RowOffset : 0;
                            }
                            else if (info.SourceContains(baseModel, baseRow, -1, 1, -1))
                            {
                                row += (rowRelative) ? info.RowOffset : 0;
                            }
                            if (info.SourceContains(externalModel, row, -1, rowCount, -1))
                            {
                                row += info.RowOffset;
                            }
                            else if (info.DestinationContains(externalModel, row, -1, rowCount, -1))
                            {
                                row -= info.RowOffset;
                            }
                            row -= (rowRelative) ? baseRow : 0;
                            if (row != externalExpression.Row)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, row, externalExpression.Column, rowRelative, externalExpression.ColumnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, row, externalExpression.Column, rowCount, externalExpression.ColumnCount, rowRelative, externalExpression.ColumnRelative);
                                }
                            }
                        }
                        else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                        {
                            int column = externalExpression.Column + ((columnRelative) ? baseColumn : 0);
                            int columnCount = externalExpression.ColumnCount;
                            if (info.DestinationContains(baseModel, -1, baseColumn, -1, 1))
                            {
                                column -= (columnRelative) ? info.ColumnOffset : 0;
                            }
                            else if (info.SourceContains(baseModel, -1, baseColumn, -1, 1))
                            {
                                column += (columnRelative) ? info.ColumnOffset : 0;
                            }
                            if (info.SourceContains(externalModel, -1, column, -1, columnCount))
                            {
                                column += info.ColumnOffset;
                            }
                            else if (info.DestinationContains(externalModel, -1, column, -1, columnCount))
                            {
                                column -= info.ColumnOffset;
                            }
                            column -= (columnRelative) ? baseColumn : 0;
                            if (column != externalExpression.Column)
                            {
                                if (oldExpr is ExternalCellExpression)
                                {
                                    return new ExternalCellExpression(externalExpression.Source, externalExpression.Row, column, externalExpression.RowRelative, columnRelative);
                                }
                                if (oldExpr is ExternalRangeExpression)
                                {
                                    return new ExternalRangeExpression(externalExpression.Source, externalExpression.Row, column, externalExpression.RowCount, columnCount, externalExpression.RowRelative, columnRelative);
                                }
                            }
                        }
                    }
                }
                else if (oldExpr is MultiRangeExpression)
                {
                    // A range whose corners differ in kind ($A$2:A5) follows its block as the range
                    // it spans; the owner, if swapped, stood an offset back or on.
                    int back = info.DestinationContains(baseModel, baseRow, baseColumn, 1, 1) ? 1 : info.SourceContains(baseModel, baseRow, baseColumn, 1, 1) ? -1 : 0;
                    // back is 1 when the owner sits in the destination, -1 when it sits in the
                    // source, and 0 otherwise. For example, an owner at row 4 in the source with
                    // RowOffset 16 is passed as former row 4 - (-1 × 16) = 20.
                    return AdjustCorners((MultiRangeExpression)oldExpr, baseRow - back * info.RowOffset, baseColumn - back * info.ColumnOffset, baseRow, baseColumn, e => this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, e, info));
                }
                else if (oldExpr is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, parentheses.Arg, info);
                    if (arg != parentheses.Arg)
                    {
                        return new ParenthesesExpression(arg);
                    }
                }
                else if (oldExpr is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression)oldExpr;
                    Expression arg = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, unary.Arg, info);
                    if (arg != unary.Arg)
                    {
                        return new UnaryOperatorExpression(unary.Operator, arg);
                    }
                }
                else if (oldExpr is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression)oldExpr;
                    Expression arg0 = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, binary.Arg0, info);
                    Expression arg1 = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, binary.Arg1, info);
                    if ((arg0 != binary.Arg0) || (arg1 != binary.Arg1))
                    {
                        return new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (oldExpr is FunctionExpression)
                {
                    // Uses the same lazy argument copy as the move walk: no array is allocated
                    // until an argument changes, and the arguments before it are adjusted again to
                    // fill the array.
                    FunctionExpression function = (FunctionExpression)oldExpr;
                    Expression[] args = null;
                    int argCount = function.ArgCount;
                    for (int i = 0; i < argCount; i++)
                    {
                        Expression arg = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, function.GetArg(i), info);
                        if (arg != function.GetArg(i))
                        {
                            args = new Expression[argCount];
                            args[i] = arg;
                            break;
                        }
                    }
                    if (args == null)
                    {
                        return result;
                    }
                    for (int j = 0; j < argCount; j++)
                    {
                        if (args[j] == null)
                        {
                            args[j] = this.AdjustFormulaOnSwap(baseModel, baseRow, baseColumn, function.GetArg(j), info);
                        }
                    }
                    if (function.Function == null)
                    {
                        return new FunctionExpression(function.FunctionName, args);
                    }
                    return new FunctionExpression(function.Function, args);
                }
                return result;
            }

            /// <summary>
            /// Swap counterpart of AdjustFormulasOnMove. It uses the same order (names, then cells,
            /// rows and columns) and drains the queues the same way, but rewrites each expression
            /// with AdjustFormulaOnSwap.
            /// </summary>
            internal void AdjustFormulasOnSwap(DefaultSheetDataModel fromModel, int fromRow, int fromColumn, DefaultSheetDataModel toModel, int toRow, int toColumn, int rowCount, int columnCount)
            {
                MoveSwapInfo info = new MoveSwapInfo(fromModel, fromRow, fromColumn, toModel, toRow, toColumn, rowCount, columnCount);
                foreach (DictionaryEntry entry in this.customNames)
                {
                    NameCalc calc = (NameCalc)entry.Value;
                    // Names use a null model with -1 bases, so, as in the move, only their
                    // absolute parts can change.
                    calc.Expression = this.AdjustFormulaOnSwap(null, -1, -1, calc.Expression, info);
                }
                while (this.headAdjustCells != null)
                {
                    DefaultSheetDataModel dataModel = this.headAdjustCells.DataModel;
                    int row = this.headAdjustCells.Row;
                    int column = this.headAdjustCells.Column;
                    Expression oldExpr = (Expression)dataModel.cellFormulas[row, column];
                    if (oldExpr != null)
                    {
                        dataModel.SetCellExpression(row, column, this.AdjustFormulaOnSwap(dataModel, row, column, oldExpr, info));
                    }
                    else if ((dataModel.rowFormulas[row] != null) || (dataModel.columnFormulas[column] != null))
                    {
                        dataModel.AddCellsToDirty(row, column, 1, 1);
                    }
                    this.RemoveAdjustCell(this.headAdjustCells);
                }
                while (this.headAdjustRows != null)
                {
                    DefaultSheetDataModel rowModel = this.headAdjustRows.DataModel;
                    int row = this.headAdjustRows.Row;
                    Expression rowExpr = (Expression)rowModel.rowFormulas[row];
                    if (rowExpr != null)
                    {
                        rowModel.SetRowExpression(row, this.AdjustFormulaOnSwap(rowModel, row, -1, rowExpr, info));
                    }
                    this.RemoveAdjustRow(this.headAdjustRows);
                }
                while (this.headAdjustColumns != null)
                {
                    DefaultSheetDataModel columnModel = this.headAdjustColumns.DataModel;
                    int column = this.headAdjustColumns.Column;
                    Expression columnExpr = (Expression)columnModel.columnFormulas[column];
                    if (columnExpr != null)
                    {
                        columnModel.SetColumnExpression(column, this.AdjustFormulaOnSwap(columnModel, -1, column, columnExpr, info));
                    }
                    this.RemoveAdjustColumn(this.headAdjustColumns);
                }
            }

            /// <summary>
            /// Registers a function under its Name. Setting through the indexer adds a new entry or
            /// replaces one already stored under that name. A null argument throws before the table
            /// is touched.
            /// </summary>
            public void AddCustomFunction(FunctionInfo functionInfo)
            {
                if (functionInfo == null)
                {
                    throw new ArgumentNullException("functionInfo");
                }
                this.customFunctions[functionInfo.Name] = functionInfo;
            }

            /// <summary>
            /// Drops whatever function is stored under the given name.
            /// </summary>
            public void RemoveCustomFunction(string name)
            {
                this.customFunctions.Remove(name);
            }

            public void ClearCustomFunctions()
            {
                this.customFunctions.Clear();
            }

            /// <summary>
            /// Looks the name up in the function table and casts the stored value to FunctionInfo.
            /// </summary>
            public FunctionInfo GetCustomFunction(string name)
            {
                return (FunctionInfo)this.customFunctions[name];
            }

            /// <summary>
            /// Enumerates the registered function names, which are the keys, not the FunctionInfo
            /// objects; use GetCustomFunction to fetch each one.
            /// </summary>
            public IEnumerator GetCustomFunctionEnumerator()
            {
                return this.customFunctions.Keys.GetEnumerator();
            }

            /// <summary>
            /// Parses the definition text with this controller's functions, names and sheet models,
            /// so names and functions in the text can be resolved. The parsed expression is then
            /// stored through the Expression overload of AddCustomName.
            /// </summary>
            public void AddCustomName(string name, string value, int baseRow, int baseColumn)
            {
                Parser parser = new Parser();
                // Bases below 1 are clamped to 0, so a -1 meaning no owner parses at base 0; for
                // example, baseRow -1 and baseColumn 3 parse at (0, 3). The R1C1 flag follows
                // referenceStyle.
                Expression definition = parser.Parse(value, (baseRow > 0) ? baseRow : 0, (baseColumn > 0) ? baseColumn : 0, this.referenceStyle == ReferenceStyle.R1C1, this.customFunctions, this.customNames, this.dataModels);
                this.AddCustomName(name, definition);
            }
        }
    }
}
