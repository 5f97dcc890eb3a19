/*
 * Rewrites parsed formula trees when rows or columns are deleted from a sheet, and when a sheet is
 * detached or moved, so that each stored formula keeps pointing at the same data or turns into an
 * error value. ShiftRowReferences and ShiftColumnReferences2 walk an expression recursively and
 * adjust cell and range bounds against the deleted band. Each rebuilds a composite node only when
 * one of its children comes back as a new instance. UpdateRowReferences and UpdateColumnReferences
 * first apply one of those walks to the named formulas and child names, relinking their dependents
 * through SetFormulaAndRelink. They then drain the shared cell, row and column queues and write
 * each result back through the owning sheet. ResolveExternalReferences uses the same
 * identity-preserving walk to replace references to an affected sheet with #REF!, #NAME? or a
 * local name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using FarPoint.CalcEngine;
using System.Runtime.Serialization;
using Expression = FarPoint.CalcEngine.Expression;


namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel,
        IArraySupport, IChildModelSupport, IRangeSupport,
        IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2,
        ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport,
        ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport,
        IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport,
        IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState,
        IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent,
        IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        #region class

        internal partial class CalcSettings
        {
            /// <summary>
            /// Walks one expression tree and returns it adjusted for deleting deletedCount rows
            /// starting at deletedIndex on deletedModel. model, row and column describe where the
            /// formula lives: the host sheet and host cell, with -1 where the formula has no host
            /// row or column. Node kinds not tested below, such as constants and plain names, fall
            /// through and are returned as they are. A fully removed reference yields #REF!, and
            /// that error replaces only that node, because each parent rebuilds itself around any
            /// child that changed.
            /// </summary>
            internal Expression ShiftRowReferences(DefaultSheetDataModel model, int row, int column, Expression expression, ISheetDataModel deletedModel, int deletedIndex, int deletedCount)
            {
                // Each branch below returns the original instance when nothing changes, so callers
                // can detect a change by reference comparison alone.
                Expression result = expression;

                // Own-sheet references are adjusted only when the sheet being edited is the
                // formula's own sheet.
                if (expression is ReferenceExpression)
                {
                    // ReferenceExpression covers both single cells and ranges on the formula's own
                    // sheet; the rebuild step at the end of this branch tells them apart by their
                    // concrete type.
                    ReferenceExpression referenceExpression = (ReferenceExpression)expression;

                    // For named formulas the caller passes a null model, so this stays null and
                    // own-sheet references in names are never shifted.
                    DefaultSheetDataModel ownerModel = model;

                    // Only the row relativity matters in this pass; the column part of the
                    // reference, relative or not, is copied through untouched.
                    bool rowRelative = referenceExpression.RowRelative;

                    // A relative row needs a host row as its anchor. Named formulas and column
                    // formulas pass -1, so their relative rows are left unchanged; absolute rows
                    // are still adjusted.
                    if (row >= 0 || !rowRelative)
                    {
                        // Convert to an absolute row: a relative offset is added to the host row.
                        int refRow = referenceExpression.Row + (rowRelative ? row : 0);

                        // rowCount is the number of rows covered, so the reference spans refRow to
                        // refRow + rowCount - 1. Every interval test below uses refRow + rowCount
                        // as an exclusive end.
                        int rowCount = referenceExpression.RowCount;

                        // The host row is given after the deletion. When the deletion lies at or
                        // above it, the host stood deletedCount rows lower before, so the relative
                        // target is rebuilt in pre-deletion coordinates before it is compared with
                        // the deleted band.
                        if (deletedModel == model && deletedIndex <= row)
                        {
                            // Example: a formula whose host row is now 10, after 2 rows were
                            // deleted at index 3, stores offset -2. refRow starts at 8, and adding
                            // 2 gives 10, the row it named before the deletion. The band 3..4 ends
                            // at 5, at or above 10, so the shift below brings refRow back to 8.
                            // The stored offset -2 comes out unchanged, and no new node is made.
                            refRow += (rowRelative ? deletedCount : 0);
                        }

                        // Own-sheet references shift only when the deletion is on the host sheet.
                        // When the band starts at or after the reference's exclusive end, neither
                        // branch below applies and the reference keeps its rows.
                        if (deletedModel == ownerModel)
                        {
                            // The deleted band ends before the reference ends, so some rows
                            // survive. With refRow 5 and rowCount 5 (rows 5..9), deleting 2 rows
                            // from index 0 leaves rows 3..7.
                            if (deletedIndex + deletedCount < refRow + rowCount)
                            {
                                // The whole band lies above the reference, so the reference moves
                                // up unchanged in size.
                                if (deletedIndex + deletedCount <= refRow)
                                {
                                    // Example: rows 5..9 with 2 rows deleted from index 1. The
                                    // band ends at 3, which is at most 5, so the reference becomes
                                    // rows 3..7.
                                    refRow -= deletedCount;
                                }
                                else if (deletedIndex <= refRow)
                                {
                                    // Head cut: the deletion starts at or above the first
                                    // referenced row and ends inside the reference. For rows 5..9
                                    // with 2 rows deleted from index 4, rows 4 and 5 go, and
                                    // rowCount becomes 10 - 6 = 4.
                                    rowCount = refRow + rowCount - (deletedIndex + deletedCount);
                                    // The surviving rows slide up to start where the deleted band
                                    // started, so the example becomes rows 4..7.
                                    refRow = deletedIndex;
                                }
                                else
                                {
                                    // The band lies strictly inside the reference, so the start
                                    // stays and only the size shrinks. Rows 5..9 with rows 6..7
                                    // deleted become rows 5..7.
                                    rowCount -= deletedCount;
                                }
                            }
                            else if (deletedIndex < refRow + rowCount)
                            {
                                // Every referenced row is deleted. Deleting 6 rows from index 4
                                // covers rows 5..9 and gives #REF! for the whole expression.
                                if (deletedIndex <= refRow)
                                {
                                    // Returning here skips the conversion back to a relative
                                    // offset and the rebuild below. The error node stands in for
                                    // this reference inside its parent.
                                    return new ErrorExpression(CalcError.Reference);
                                }

                                // Only the tail is removed. Deleting from index 8 keeps rows 5..7,
                                // so rowCount is 3.
                                rowCount = deletedIndex - refRow;
                            }
                        }

                        // Back to the stored form: a relative reference is saved as an offset from
                        // the host row.
                        refRow -= (rowRelative ? row : 0);

                        // A new node is built only on a real change, so unchanged references keep
                        // their identity.
                        if (refRow != referenceExpression.Row || rowCount != referenceExpression.RowCount)
                        {
                            // A cell reference keeps its count of 1; only its row is rewritten.
                            if (expression is CellExpression)
                            {
                                // Column and ColumnRelative come from the original reference, so a
                                // row pass never moves a column.
                                result = new CellExpression(refRow, referenceExpression.Column, rowRelative, referenceExpression.ColumnRelative);
                            }
                            else if (expression is RangeExpression)
                            {
                                // ColumnCount and ColumnRelative are copied unchanged; only the
                                // row start and row count come from the arithmetic above.
                                result = new RangeExpression(refRow, referenceExpression.Column, rowCount, referenceExpression.ColumnCount, rowRelative, referenceExpression.ColumnRelative);
                            }
                        }
                    }
                }
                else if (expression is ExternalReferenceExpression)
                {
                    // External references carry their target sheet in Source. Unlike own-sheet
                    // references, their extent follows deletions on that sheet whichever sheet
                    // hosts the formula.
                    ExternalReferenceExpression externalReferenceExpression = (ExternalReferenceExpression)expression;

                    // A source that does not resolve to a sheet model leaves the reference
                    // unchanged.
                    DefaultSheetDataModel sheetModel = ToSheet(externalReferenceExpression.Source);

                    if (sheetModel != null)
                    {
                        bool rowRelative = externalReferenceExpression.RowRelative;

                        // As with own-sheet references, a relative row with no host row (row -1)
                        // is left alone, while an absolute row is still tested.
                        if (row >= 0 || !rowRelative)
                        {
                            // Same conversion as in the own-sheet branch: a stored relative offset
                            // plus the host row gives an absolute row.
                            int refRow = externalReferenceExpression.Row + (rowRelative ? row : 0);
                            int rowCount = externalReferenceExpression.RowCount;

                            // The host row is tested against the formula's own sheet, but the band
                            // is tested against the referenced sheet.
                            if (deletedModel == model && deletedIndex <= row)
                            {
                                // Example: a formula on this sheet at host row 10 points at
                                // another sheet with offset 0, and 2 rows were deleted at index 3
                                // on this sheet. refRow goes from 10 to 12. deletedModel is not
                                // the referenced sheet, so the band test is skipped. The stored
                                // offset becomes 12 - 10 = 2, and the reference is rebuilt.
                                refRow += (rowRelative ? deletedCount : 0);
                            }

                            // Only deletions on the sheet the reference points at change its
                            // extent.
                            if (deletedModel == sheetModel)
                            {
                                // Same interval rules as for own-sheet references: shift, cut the
                                // head, shrink inside, cut the tail, or #REF! when fully covered.
                                if (deletedIndex + deletedCount < refRow + rowCount)
                                {
                                    // The band lies wholly above the reference on the referenced
                                    // sheet, so the start moves up by deletedCount and the size is
                                    // kept.
                                    if (deletedIndex + deletedCount <= refRow)
                                    {
                                        refRow -= deletedCount;
                                    }
                                    else if (deletedIndex <= refRow)
                                    {
                                        // Head cut on the referenced sheet: the rows from the
                                        // band's end to the reference's end survive, and they
                                        // start at deletedIndex.
                                        rowCount = refRow + rowCount - (deletedIndex + deletedCount);
                                        refRow = deletedIndex;
                                    }
                                    else
                                    {
                                        // The band lies inside the reference, so the start stays
                                        // and the size drops by deletedCount.
                                        rowCount -= deletedCount;
                                    }
                                }
                                else if (deletedIndex < refRow + rowCount)
                                {
                                    if (deletedIndex <= refRow)
                                    {
                                        // A fully covered external range becomes a bare #REF!, and
                                        // its Source is dropped with it.
                                        return new ErrorExpression(CalcError.Reference);
                                    }

                                    // Tail cut: the rows from refRow up to the band's start
                                    // survive.
                                    rowCount = deletedIndex - refRow;
                                }
                            }

                            // Returns to the stored form relative to the host row, undoing the
                            // conversion made at the top of this branch.
                            refRow -= (rowRelative ? row : 0);

                            // Identity is kept whenever start and count equal the stored values,
                            // including the case where the added deletedCount and the later shift
                            // cancel out.
                            if (refRow != externalReferenceExpression.Row || rowCount != externalReferenceExpression.RowCount)
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    // The rebuilt cell keeps the same Source and column fields;
                                    // only its row changes.
                                    result = new ExternalCellExpression(externalReferenceExpression.Source, refRow, externalReferenceExpression.Column, rowRelative, externalReferenceExpression.ColumnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    // Source, column start, column count and column relativity are
                                    // carried over from the original range.
                                    result = new ExternalRangeExpression(externalReferenceExpression.Source, refRow, externalReferenceExpression.Column, rowCount, externalReferenceExpression.ColumnCount, rowRelative, externalReferenceExpression.ColumnRelative);
                                }
                            }
                        }
                    }
                }
                else if (expression is ParenthesesExpression)
                {
                    // Each composite branch passes the same host and deletion arguments down
                    // unchanged, so every reference in the tree is judged against the same host
                    // cell.
                    ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;

                    // Composite nodes rebuild themselves only when a child came back as a
                    // different instance.
                    Expression arg = ShiftRowReferences(model, row, column, parenthesesExpression.Arg, deletedModel, deletedIndex, deletedCount);

                    if (arg != parenthesesExpression.Arg)
                    {
                        // No node of the original tree is mutated here; a change is expressed only
                        // by a new wrapper around the shifted child.
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expression is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expression;

                    Expression arg = ShiftRowReferences(model, row, column, unaryOperatorExpression.Arg, deletedModel, deletedIndex, deletedCount);

                    if (arg != unaryOperatorExpression.Arg)
                    {
                        // The operator is copied, so only the operand can differ from the
                        // original.
                        result = new UnaryOperatorExpression(unaryOperatorExpression.Operator, arg);
                    }
                }
                else if (expression is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expression;

                    // Both operands are always walked, even after the first one has changed,
                    // because either side may hold references that need moving.
                    Expression arg0 = ShiftRowReferences(model, row, column, binaryOperatorExpression.Arg0, deletedModel, deletedIndex, deletedCount);
                    Expression arg1 = ShiftRowReferences(model, row, column, binaryOperatorExpression.Arg1, deletedModel, deletedIndex, deletedCount);

                    // One changed side is enough to rebuild, and the other side is reused as the
                    // same instance.
                    if (arg0 != binaryOperatorExpression.Arg0 || arg1 != binaryOperatorExpression.Arg1)
                    {
                        result = new BinaryOperatorExpression(binaryOperatorExpression.Operator, arg0, arg1);
                    }
                }
                else if (expression is MultiRangeExpression)
                {
                    MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expression;

                    // Both ends of the multi-range are shifted on their own. An end that becomes
                    // #REF! stays inside the rebuilt range in this walk.
                    Expression firstReference = ShiftRowReferences(model, row, column, multiRangeExpression.FirstReference, deletedModel, deletedIndex, deletedCount);
                    Expression lastReference = ShiftRowReferences(model, row, column, multiRangeExpression.LastReference, deletedModel, deletedIndex, deletedCount);

                    if (firstReference != multiRangeExpression.FirstReference || lastReference != multiRangeExpression.LastReference)
                    {
                        result = new MultiRangeExpression(firstReference, lastReference);
                    }
                }
                else if (expression is FunctionExpression)
                {
                    FunctionExpression functionExpression = (FunctionExpression)expression;

                    // The array is allocated lazily, only after the first changed argument, so
                    // functions with no affected arguments cost no allocation.
                    Expression[] array = null;

                    // Scans for the first argument that changes. The shifted results of unchanged
                    // arguments before it are not kept; they are produced again in the fill pass.
                    for (int i = 0; i < functionExpression.ArgCount; i++)
                    {
                        Expression arg = ShiftRowReferences(model, row, column, functionExpression.GetArg(i), deletedModel, deletedIndex, deletedCount);

                        if (arg != functionExpression.GetArg(i))
                        {
                            // The array is sized for every argument, and only slot i is set here.
                            // A null slot marks an argument still to be produced.
                            array = new Expression[functionExpression.ArgCount];
                            array[i] = arg;

                            // The remaining slots, including earlier unchanged arguments, are
                            // filled in the pass below.
                            break;
                        }
                    }

                    if (array != null)
                    {
                        // Arguments after the first change are shifted here for the first time,
                        // and any of them may change as well.
                        for (int j = 0; j < functionExpression.ArgCount; j++)
                        {
                            if (array[j] == null)
                            {
                                // Arguments before the first change are walked again and come back
                                // as the same instances.
                                array[j] = ShiftRowReferences(model, row, column, functionExpression.GetArg(j), deletedModel, deletedIndex, deletedCount);
                            }
                        }

                        // A function that was not resolved is rebuilt from its name, so it stays
                        // unresolved instead of gaining a null function.
                        if (functionExpression.Function == null)
                        {
                            result = new FunctionExpression(functionExpression.FunctionName, array);
                        }
                        else
                        {
                            // A resolved function keeps its Function object and gets the new
                            // argument array.
                            result = new FunctionExpression(functionExpression.Function, array);
                        }
                    }
                }

                // Either the original expression or a replacement that shares every unchanged
                // subtree with it.
                return result;
            }

            /// <summary>
            /// Applies a row deletion on the given sheet to every formula. Order matters: named
            /// formulas first, then queued cells, rows and columns.
            /// </summary>
            internal void UpdateRowReferences(DefaultSheetDataModel model, int index, int count)
            {
                // Every workbook-level named formula is checked against the deletion, whether or
                // not it refers to the edited sheet. An unaffected name comes back as the same
                // instance and is skipped.
                foreach (DictionaryEntry dictionaryEntry in NamedFormulas)
                {
                    // The loop needs every value in NamedFormulas to be a DefinedName2.
                    DefinedName2 definedName = (DefinedName2)dictionaryEntry.Value;

                    // Names have no host cell, so only absolute references and other-sheet
                    // references can move.
                    Expression formula = ShiftRowReferences(null, -1, -1, definedName.Expression, model, index, count);

                    // The reference comparison relies on ShiftRowReferences returning the same
                    // instance when nothing moved, so names with no moved references cost no
                    // relink.
                    if (formula != definedName.Expression)
                    {
                        // The name is rewritten through a relink so that its dependents are
                        // detached and reattached around the change.
                        SetFormulaAndRelink(definedName, formula);
                    }
                }

                // Child names are held apart from NamedFormulas but are shifted the same way, with
                // no host sheet or cell.
                foreach (DefinedName2 childName in ChildNamedExpressions)
                {
                    Expression formula = ShiftRowReferences(null, -1, -1, childName.Expression, model, index, count);

                    if (formula != childName.Expression)
                    {
                        SetFormulaAndRelink(childName, formula);
                    }
                }

                // Each loop drains its queue. UnlinkDirtyCell must remove the head on every pass,
                // or the loop never ends.
                while (cellQueue != null)
                {
                    // Each queued cell carries its own sheet, so cells on sheets other than model
                    // are visited too. Their references into model are shifted through the
                    // external-reference path.
                    DefaultSheetDataModel sheetModel = cellQueue.SheetModel;

                    int row = cellQueue.Row;

                    int column = cellQueue.Column;

                    // The queue names a cell, but its formula is read fresh from the sheet's
                    // cellFormulas2 table. A queued cell with no formula of its own falls to the
                    // else branch.
                    Expression cellFormula = (Expression)sheetModel.cellFormulas2[row, column];

                    if (cellFormula != null)
                    {
                        // The host sheet and the cell's own row and column are passed, so relative
                        // references resolve against this cell. The result is written back even
                        // when it is the same instance.
                        sheetModel.SetCellExpression(row, column, ShiftRowReferences(sheetModel, row, column, cellFormula, model, index, count));
                    }
                    else if (sheetModel.rowFormulas3[row] != null || sheetModel.columnFormulas2[column] != null)
                    {
                        // A cell with no formula of its own that lies under a row or column
                        // formula gets NotifyRangeRemoving for that single cell instead of a
                        // rewrite.
                        sheetModel.NotifyRangeRemoving(row, column, 1, 1);
                    }

                    // Called for every entry, whether or not a formula was rewritten, so no entry
                    // is left behind in the queue.
                    UnlinkDirtyCell(cellQueue);
                }

                while (rowQueue != null)
                {
                    DefaultSheetDataModel sheetModel = rowQueue.Sheet;

                    int row = rowQueue.Row;

                    // rowFormulas3 is indexed by row alone. A null entry means the row has no row
                    // formula, and the entry is only unlinked.
                    Expression rowFormula = (Expression)sheetModel.rowFormulas3[row];

                    if (rowFormula != null)
                    {
                        // A row formula is anchored at its row but has no column, so relative
                        // columns inside it are left alone.
                        sheetModel.SetRowExpression(row, ShiftRowReferences(sheetModel, row, -1, rowFormula, model, index, count));
                    }

                    // Unlinked for every entry, so the loop moves on to the next head of rowQueue.
                    UnlinkDirtyRow(rowQueue);
                }

                while (columnQueue != null)
                {
                    DefaultSheetDataModel sheetModel = columnQueue.SheetModel;

                    int column = columnQueue.Column;

                    // columnFormulas2 is indexed by column alone. A null entry means there is
                    // nothing to rewrite for that column.
                    Expression columnFormula = (Expression)sheetModel.columnFormulas2[column];

                    if (columnFormula != null)
                    {
                        // A column formula passes row -1, so its relative rows are never shifted.
                        // Only absolute rows and other-sheet rows move.
                        sheetModel.SetColumnExpression(column, ShiftRowReferences(sheetModel, -1, column, columnFormula, model, index, count));
                    }

                    // Unlinked for every entry, so columnQueue empties and the loop ends.
                    UnlinkDirtyColumn(columnQueue);
                }
            }

            /// <summary>
            /// Column counterpart of ShiftRowReferences. It uses the same interval rules on columns
            /// and keeps rows untouched.
            /// </summary>
            internal Expression ShiftColumnReferences2(DefaultSheetDataModel model, int row, int column, Expression expression, ISheetDataModel deletedModel, int deletedIndex, int deletedCount)
            {
                // Same contract as the row walk: the input instance is returned when nothing
                // changes, and node kinds not tested below pass through unchanged.
                Expression result = expression;

                if (expression is ReferenceExpression)
                {
                    ReferenceExpression referenceExpression = (ReferenceExpression)expression;

                    DefaultSheetDataModel ownerModel = model;

                    // Only column relativity is examined here; Row, RowCount and RowRelative are
                    // copied through unchanged.
                    bool columnRelative = referenceExpression.ColumnRelative;

                    // Row formulas and named formulas pass column -1, which leaves relative
                    // columns unanchored and unchanged.
                    if (column >= 0 || !columnRelative)
                    {
                        // Absolute column: a relative offset plus the host column, or the stored
                        // column when it is absolute.
                        int refColumn = referenceExpression.Column + (columnRelative ? column : 0);

                        int columnCount = referenceExpression.ColumnCount;

                        // Rebuilds the pre-deletion absolute column when the deletion lies at or
                        // left of the host column.
                        if (deletedModel == model && deletedIndex <= column)
                        {
                            // Example: the host column is now 6 after deleting 3 columns at index
                            // 2, with offset -1. refColumn is 5, and adding 3 gives 8, the column
                            // named before. The band 2..4 ends at 5, at or left of 8, so refColumn
                            // returns to 5. The stored offset stays 5 - 6 = -1, and no new node is
                            // made.
                            refColumn += (columnRelative ? deletedCount : 0);
                        }

                        if (deletedModel == ownerModel)
                        {
                            // Same cases as rows. For columns 5..9, deleting 4 columns from 3
                            // gives columns 3..5; deleting columns 4..9 gives #REF!.
                            if (deletedIndex + deletedCount < refColumn + columnCount)
                            {
                                // The band lies wholly left of the reference, so the start moves
                                // left by deletedCount and the width is kept.
                                if (deletedIndex + deletedCount <= refColumn)
                                {
                                    refColumn -= deletedCount;
                                }
                                else if (deletedIndex <= refColumn)
                                {
                                    // Head cut: the columns from the band's end to the reference's
                                    // end survive, and they start at deletedIndex.
                                    columnCount = refColumn + columnCount - (deletedIndex + deletedCount);
                                    refColumn = deletedIndex;
                                }
                                else
                                {
                                    // The band lies inside the reference, so the start stays and
                                    // the width drops by deletedCount.
                                    columnCount -= deletedCount;
                                }
                            }
                            else if (deletedIndex < refColumn + columnCount)
                            {
                                if (deletedIndex <= refColumn)
                                {
                                    // A fully covered column span becomes #REF!, whatever rows the
                                    // reference covered.
                                    return new ErrorExpression(CalcError.Reference);
                                }

                                // Tail cut: the columns from refColumn up to deletedIndex survive.
                                columnCount = deletedIndex - refColumn;
                            }
                        }

                        // Back to the stored relative offset, undoing the conversion at the top of
                        // this branch.
                        refColumn -= (columnRelative ? column : 0);

                        if (refColumn != referenceExpression.Column || columnCount != referenceExpression.ColumnCount)
                        {
                            if (expression is CellExpression)
                            {
                                // Row fields come from the original reference; only the column
                                // changes.
                                result = new CellExpression(referenceExpression.Row, refColumn, referenceExpression.RowRelative, columnRelative);
                            }
                            else if (expression is RangeExpression)
                            {
                                result = new RangeExpression(referenceExpression.Row, refColumn, referenceExpression.RowCount, columnCount, referenceExpression.RowRelative, columnRelative);
                            }
                        }
                    }
                }
                else if (expression is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression externalReferenceExpression = (ExternalReferenceExpression)expression;

                    // External column references follow deletions on their Source sheet. A Source
                    // that does not resolve leaves them as they are.
                    DefaultSheetDataModel sheetModel = ToSheet(externalReferenceExpression.Source);

                    if (sheetModel != null)
                    {
                        bool columnRelative = externalReferenceExpression.ColumnRelative;

                        if (column >= 0 || !columnRelative)
                        {
                            int refColumn = externalReferenceExpression.Column + (columnRelative ? column : 0);
                            int columnCount = externalReferenceExpression.ColumnCount;

                            // The host column is rebuilt against the formula's own sheet, as in
                            // the row pass, while the band below is tested against the referenced
                            // sheet.
                            if (deletedModel == model && deletedIndex <= column)
                            {
                                refColumn += (columnRelative ? deletedCount : 0);
                            }

                            // The band is tested only when the deletion happened on the sheet this
                            // reference points at.
                            if (deletedModel == sheetModel)
                            {
                                if (deletedIndex + deletedCount < refColumn + columnCount)
                                {
                                    if (deletedIndex + deletedCount <= refColumn)
                                    {
                                        refColumn -= deletedCount;
                                    }
                                    else if (deletedIndex <= refColumn)
                                    {
                                        // Head cut on the referenced sheet: the surviving columns
                                        // are those from the band's end to the reference's end.
                                        columnCount = refColumn + columnCount - (deletedIndex + deletedCount);
                                        refColumn = deletedIndex;
                                    }
                                    else
                                    {
                                        columnCount -= deletedCount;
                                    }
                                }
                                else if (deletedIndex < refColumn + columnCount)
                                {
                                    if (deletedIndex <= refColumn)
                                    {
                                        // A fully removed external column span becomes #REF!.
                                        return new ErrorExpression(CalcError.Reference);
                                    }

                                    // Tail cut: only the columns before deletedIndex remain.
                                    columnCount = deletedIndex - refColumn;
                                }
                            }

                            // Back to the stored relative offset.
                            refColumn -= (columnRelative ? column : 0);

                            if (refColumn != externalReferenceExpression.Column || columnCount != externalReferenceExpression.ColumnCount)
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    // Keeps Source and all row fields; only the column is
                                    // rewritten.
                                    result = new ExternalCellExpression(externalReferenceExpression.Source, externalReferenceExpression.Row, refColumn, externalReferenceExpression.RowRelative, columnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(externalReferenceExpression.Source, externalReferenceExpression.Row, refColumn, externalReferenceExpression.RowCount, columnCount, externalReferenceExpression.RowRelative, columnRelative);
                                }
                            }
                        }
                    }
                }
                else if (expression is ParenthesesExpression)
                {
                    ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;

                    // The composite branches below mirror the row pass, recursing into
                    // ShiftColumnReferences2 with the same arguments.
                    Expression arg = ShiftColumnReferences2(model, row, column, parenthesesExpression.Arg, deletedModel, deletedIndex, deletedCount);

                    if (arg != parenthesesExpression.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expression is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expression;

                    Expression arg = ShiftColumnReferences2(model, row, column, unaryOperatorExpression.Arg, deletedModel, deletedIndex, deletedCount);

                    if (arg != unaryOperatorExpression.Arg)
                    {
                        result = new UnaryOperatorExpression(unaryOperatorExpression.Operator, arg);
                    }
                }
                else if (expression is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expression;

                    // Both operands are walked whatever the first one returns.
                    Expression arg0 = ShiftColumnReferences2(model, row, column, binaryOperatorExpression.Arg0, deletedModel, deletedIndex, deletedCount);
                    Expression arg1 = ShiftColumnReferences2(model, row, column, binaryOperatorExpression.Arg1, deletedModel, deletedIndex, deletedCount);

                    if (arg0 != binaryOperatorExpression.Arg0 || arg1 != binaryOperatorExpression.Arg1)
                    {
                        result = new BinaryOperatorExpression(binaryOperatorExpression.Operator, arg0, arg1);
                    }
                }
                else if (expression is MultiRangeExpression)
                {
                    MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expression;

                    Expression firstReference = ShiftColumnReferences2(model, row, column, multiRangeExpression.FirstReference, deletedModel, deletedIndex, deletedCount);
                    Expression lastReference = ShiftColumnReferences2(model, row, column, multiRangeExpression.LastReference, deletedModel, deletedIndex, deletedCount);

                    if (firstReference != multiRangeExpression.FirstReference || lastReference != multiRangeExpression.LastReference)
                    {
                        result = new MultiRangeExpression(firstReference, lastReference);
                    }
                }
                else if (expression is FunctionExpression)
                {
                    FunctionExpression functionExpression = (FunctionExpression)expression;

                    Expression[] array = null;

                    // Finds the first changed argument. The two-pass fill works as in the row
                    // walk.
                    for (int i = 0; i < functionExpression.ArgCount; i++)
                    {
                        Expression arg = ShiftColumnReferences2(model, row, column, functionExpression.GetArg(i), deletedModel, deletedIndex, deletedCount);

                        if (arg != functionExpression.GetArg(i))
                        {
                            array = new Expression[functionExpression.ArgCount];
                            array[i] = arg;

                            break;
                        }
                    }

                    if (array != null)
                    {
                        for (int j = 0; j < functionExpression.ArgCount; j++)
                        {
                            if (array[j] == null)
                            {
                                // Fills every slot except the one already set, producing earlier
                                // arguments again and shifting later ones for the first time.
                                array[j] = ShiftColumnReferences2(model, row, column, functionExpression.GetArg(j), deletedModel, deletedIndex, deletedCount);
                            }
                        }

                        // Unresolved functions are rebuilt by name, and resolved ones by their
                        // Function object.
                        if (functionExpression.Function == null)
                        {
                            result = new FunctionExpression(functionExpression.FunctionName, array);
                        }
                        else
                        {
                            result = new FunctionExpression(functionExpression.Function, array);
                        }
                    }
                }

                // Returns the original tree or a partly rebuilt one.
                return result;
            }

            /// <summary>
            /// Replaces a defined name's expression while its dependents are unlinked. A name whose
            /// ExpressionDependents is null gets only the new expression.
            /// </summary>
            private void SetFormulaAndRelink(DefinedName2 definedName, Expression expression)
            {
                // Dependents are copied first, because unlinking nodes can change the live
                // collection while it is being enumerated.
                List<CalcNode> dependents = new List<CalcNode>();

                if (definedName.ExpressionDependents != null)
                {
                    foreach (CalcNode node in definedName.ExpressionDependents)
                    {
                        dependents.Add(node);
                    }
                }

                // Every dependent is detached before the expression changes and reattached after
                // it, so the links are rebuilt against the new formula.
                foreach (CalcNode node in dependents)
                {
                    // Called on each node's Owner with its Index, in list order, before the
                    // expression is replaced.
                    node.Owner.m_r(node.Index, true);
                }

                // The new expression is set only after every dependent has gone through m_r.
                definedName.SetExpression(expression);

                foreach (CalcNode node in dependents)
                {
                    // m_p runs on the same nodes in the same order, now against the name's new
                    // expression.
                    node.Owner.m_p(node.Index, true);
                }
            }

            /// <summary>
            /// Column counterpart of UpdateRowReferences, with the same order and the same queue
            /// draining.
            /// </summary>
            internal void UpdateColumnReferences(DefaultSheetDataModel model, int index, int count)
            {
                // Names are shifted with a null model and a -1 host, so relative columns in names
                // are never moved; absolute columns and other-sheet references can be.
                foreach (DictionaryEntry dictionaryEntry in NamedFormulas)
                {
                    DefinedName2 definedName = (DefinedName2)dictionaryEntry.Value;

                    Expression formula = ShiftColumnReferences2(null, -1, -1, definedName.Expression, model, index, count);

                    if (formula != definedName.Expression)
                    {
                        SetFormulaAndRelink(definedName, formula);
                    }
                }

                // Child names get the same hostless column shift as workbook names.
                foreach (DefinedName2 childName in ChildNamedExpressions)
                {
                    Expression formula = ShiftColumnReferences2(null, -1, -1, childName.Expression, model, index, count);

                    if (formula != childName.Expression)
                    {
                        SetFormulaAndRelink(childName, formula);
                    }
                }

                // Each queued cell is shifted against its own host cell on its own sheet.
                while (cellQueue != null)
                {
                    DefaultSheetDataModel sheetModel = cellQueue.SheetModel;

                    int row = cellQueue.Row;

                    int column = cellQueue.Column;

                    Expression cellFormula = (Expression)sheetModel.cellFormulas2[row, column];

                    if (cellFormula != null)
                    {
                        // Host row and column are both passed, so relative columns in the cell's
                        // formula resolve against the cell's column.
                        sheetModel.SetCellExpression(row, column, ShiftColumnReferences2(sheetModel, row, column, cellFormula, model, index, count));
                    }
                    else if (sheetModel.rowFormulas3[row] != null || sheetModel.columnFormulas2[column] != null)
                    {
                        // A cell covered only by a row or column formula gets a single-cell
                        // NotifyRangeRemoving.
                        sheetModel.NotifyRangeRemoving(row, column, 1, 1);
                    }

                    // Every entry is unlinked, so the cell queue drains.
                    UnlinkDirtyCell(cellQueue);
                }

                while (rowQueue != null)
                {
                    DefaultSheetDataModel sheetModel = rowQueue.Sheet;

                    int row = rowQueue.Row;

                    Expression rowFormula = (Expression)sheetModel.rowFormulas3[row];

                    if (rowFormula != null)
                    {
                        // Row formulas pass column -1, so their relative columns stay as stored;
                        // only absolute columns and other-sheet references move.
                        sheetModel.SetRowExpression(row, ShiftColumnReferences2(sheetModel, row, -1, rowFormula, model, index, count));
                    }

                    // Unlinked for every entry, so rowQueue drains.
                    UnlinkDirtyRow(rowQueue);
                }

                while (columnQueue != null)
                {
                    DefaultSheetDataModel sheetModel = columnQueue.SheetModel;

                    int column = columnQueue.Column;

                    Expression columnFormula = (Expression)sheetModel.columnFormulas2[column];

                    if (columnFormula != null)
                    {
                        // Column formulas pass their own column as host, so their relative columns
                        // are shifted like those in cell formulas.
                        sheetModel.SetColumnExpression(column, ShiftColumnReferences2(sheetModel, -1, column, columnFormula, model, index, count));
                    }

                    // Unlinked for every entry, so columnQueue drains.
                    UnlinkDirtyColumn(columnQueue);
                }
            }

            /// <summary>
            /// Rewrites references that cross sheets when a sheet is detached or moved. Target is
            /// the sheet affected. Source is the sheet that owns the formula, or null for names
            /// that belong to no sheet.
            /// </summary>
            internal Expression ResolveExternalReferences(ISheetDataModel source, Expression expression, ISheetDataModel target)
            {
                // As in the shift walks, the input instance is returned when no rule applies, so
                // callers can compare by reference.
                Expression result = expression;
                if (expression is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression externalReferenceExpression = (ExternalReferenceExpression)expression;

                    // sheetModel is the sheet that this reference's Source resolves to.
                    DefaultSheetDataModel sheetModel = ToSheet(externalReferenceExpression.Source);
                    // A formula on another sheet that points at the target loses that reference
                    // and gets #REF!.
                    if (source != target && sheetModel == target)
                    {
                        result = new ErrorExpression(CalcError.Reference);
                    }
                    else if (source == target && sheetModel != null && sheetModel != target && !sheetModel.AtTargetPosition)
                    {
                        // The formula lives on the target sheet and points at some other sheet
                        // whose AtTargetPosition is false, so this reference also becomes #REF!. A
                        // reference from the target to itself, or to a sheet with AtTargetPosition
                        // set, is kept.
                        result = new ErrorExpression(CalcError.Reference);
                    }
                }
                else if (expression is ExternalNameExpression)
                {
                    ExternalNameExpression externalNameExpression = (ExternalNameExpression)expression;

                    // sheetModel2 is the sheet that the name's Source resolves to.
                    DefaultSheetDataModel sheetModel2 = ToSheet(externalNameExpression.Source);
                    // A formula on another sheet that names something on the target is re-pointed
                    // at a name of the same text in its own scope, if one exists.
                    if (source != target && sheetModel2 == target && source is DefaultSheetDataModel)
                    {
                        // Workbook-level named formulas are tried before the model's own name
                        // table.
                        DefinedName2 value = ((DefaultSheetDataModel)source).calcContext.NamedFormulas[externalNameExpression.Name] as DefinedName2;
                        // A miss in calcContext.NamedFormulas falls back to the source sheet's
                        // modelNameTable.
                        if (value == null)
                        {
                            value = ((DefaultSheetDataModel)source).modelNameTable[externalNameExpression.Name] as DefinedName2;
                        }

                        if (value == null)
                        {
                            // When no local name of that text exists, the result is #NAME? instead
                            // of a dangling name.
                            result = new ErrorExpression(CalcError.Name);
                        }
                        else
                        {
                            // Only the name text is carried over; the Source qualifier is dropped.
                            result = new NameExpression(externalNameExpression.Name);
                        }
                    }
                    else if (source == null && sheetModel2 == target)
                    {
                        // A formula with no owning sheet that names something on the target gets
                        // #NAME? directly, with no lookup. A name reference from the target to
                        // itself, or one whose Source is another sheet, is left alone.
                        result = new ErrorExpression(CalcError.Name);
                    }
                }
                else if (expression is ParenthesesExpression)
                {
                    ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;

                    // Composite nodes recurse with the same source and target and rebuild on a
                    // changed child, as in the shift walks.
                    Expression arg = ResolveExternalReferences(source, parenthesesExpression.Arg, target);
                    if (arg != parenthesesExpression.Arg)
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expression is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expression;

                    Expression arg = ResolveExternalReferences(source, unaryOperatorExpression.Arg, target);
                    if (arg != unaryOperatorExpression.Arg)
                    {
                        result = new UnaryOperatorExpression(unaryOperatorExpression.Operator, arg);
                    }
                }
                else if (expression is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expression;

                    // Both sides are resolved, even when the first one already became an error.
                    Expression arg0 = ResolveExternalReferences(source, binaryOperatorExpression.Arg0, target);
                    Expression arg1 = ResolveExternalReferences(source, binaryOperatorExpression.Arg1, target);

                    if (arg0 != binaryOperatorExpression.Arg0 || arg1 != binaryOperatorExpression.Arg1)
                    {
                        result = new BinaryOperatorExpression(binaryOperatorExpression.Operator, arg0, arg1);
                    }
                }
                else if (expression is MultiRangeExpression)
                {
                    MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expression;

                    // Both ends are resolved before either is inspected.
                    Expression firstReference = ResolveExternalReferences(source, multiRangeExpression.FirstReference, target);
                    Expression lastReference = ResolveExternalReferences(source, multiRangeExpression.LastReference, target);

                    // Parentheses are stripped only to inspect the results. The rebuilt range
                    // keeps the original wrapping.
                    Expression firstInner = firstReference;
                    Expression lastInner = lastReference;

                    while (firstInner is ParenthesesExpression)
                    {
                        // Unwraps parentheses to any depth.
                        firstInner = ((ParenthesesExpression)firstInner).Arg;
                    }

                    while (lastInner is ParenthesesExpression)
                    {
                        lastInner = ((ParenthesesExpression)lastInner).Arg;
                    }

                    ErrorExpression firstError = firstInner as ErrorExpression;
                    ErrorExpression lastError = lastInner as ErrorExpression;

                    // An error other than #REF! in either end replaces the whole multi-range.
                    // #REF! ends stay inside the range.
                    if (firstError != null && firstError.ErrorValue != CalcError.Reference)
                    {
                        // The unwrapped error is returned, so any parentheses around it are
                        // dropped along with the multi-range.
                        return firstInner;
                    }

                    if (lastError != null && lastError.ErrorValue != CalcError.Reference)
                    {
                        // The first end cannot hold a non-#REF! error here, so a non-null
                        // firstError is a #REF!. It is returned in preference to the second end's
                        // error.
                        return (firstError != null) ? firstError : lastError;
                    }

                    // As elsewhere, the node is rebuilt only when an end changed identity.
                    if (firstReference != multiRangeExpression.FirstReference || lastReference != multiRangeExpression.LastReference)
                    {
                        // Reached only when neither end holds an error other than #REF!, so #REF!
                        // ends are kept as parts of the new range.
                        result = new MultiRangeExpression(firstReference, lastReference);
                    }
                }
                else if (expression is FunctionExpression)
                {
                    FunctionExpression functionExpression = (FunctionExpression)expression;

                    Expression[] array = null;

                    for (int i = 0; i < functionExpression.ArgCount; i++)
                    {
                        // Arguments are resolved until the first one that changes.
                        Expression arg = ResolveExternalReferences(source, functionExpression.GetArg(i), target);
                        if (arg != functionExpression.GetArg(i))
                        {
                            array = new Expression[functionExpression.ArgCount];
                            array[i] = arg;
                            break;
                        }
                    }

                    if (array != null)
                    {
                        for (int j = 0; j < functionExpression.ArgCount; j++)
                        {
                            if (array[j] == null)
                            {
                                // Fills the remaining slots, producing earlier arguments again and
                                // resolving later ones for the first time.
                                array[j] = ResolveExternalReferences(source, functionExpression.GetArg(j), target);
                            }
                        }

                        if (functionExpression.Function == null)
                        {
                            // An unresolved function is rebuilt by name; a resolved one keeps its
                            // Function object.
                            result = new FunctionExpression(functionExpression.FunctionName, array);
                        }
                        else
                        {
                            result = new FunctionExpression(functionExpression.Function, array);
                        }
                    }
                }
                else if (expression is TableReferenceExpression)
                {
                    TableReferenceExpression tableReferenceExpression = (TableReferenceExpression)expression;
                    ITableRange tableRange = tableReferenceExpression.TableData as ITableRange;
                    // A table reference becomes #REF! when its table lives on the target and the
                    // formula lives elsewhere.
                    if (tableRange.DataSource == target && source != tableRange.DataSource)
                    {
                        // A table reference from the target sheet to its own table, or one whose
                        // table lives on another sheet, is left unchanged.
                        result = new ErrorExpression(CalcError.Reference);
                    }
                }

                // The caller receives either the original tree or a copy that shares all untouched
                // subtrees with it.
                return result;
            }
        }
        #endregion
    }
}
