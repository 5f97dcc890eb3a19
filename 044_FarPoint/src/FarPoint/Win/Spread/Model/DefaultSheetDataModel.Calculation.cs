/*
 * Rewrites formula references across every sheet model held by the calculation settings, in two
 * situations. RecalculateAll2 resolves references that point outside a given sheet.
 * ShiftReferences moves a block of cells by a row and column offset, and AdjustReferences rewrites
 * each expression for it. Both first walk the workbook-level and per-model defined names, then
 * drain the shared cellQueue, rowQueue and columnQueue in that order. Each drain loop ends only
 * because its Unlink call removes the current head. AdjustReferences rebuilds only the nodes that
 * change and otherwise returns the same instance, and callers use ReferenceEquals on that result
 * to decide whether anything needs relinking.
 */
namespace FarPoint.Win.Spread.Model
{
    using FarPoint.CalcEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IUnionChangeTracker
    {
        internal partial class CalcSettings
        {
            /// <summary>
            /// Resolves, against sheet, the external references in every workbook name, every
            /// per-model name and every queued cell, row and column formula.
            /// sheet.NotRecalculateDependentFormulas picks the mode once: when set, changed
            /// formulas are re-entered from their text and name tables are replaced as a whole;
            /// otherwise resolved expressions are written straight back. The three queue-draining
            /// loops at the end run in both modes, so entries already linked into the queues before
            /// the call are processed too.
            /// </summary>
            internal void RecalculateAll2(DefaultSheetDataModel sheet)
            {
                // In this mode names are not rewritten in place: their text and description go
                // into tables handed to ReplaceCustomNames and ReplaceModelNames, and the
                // expression nodes depending on a changed name are gathered in list for a single
                // pass after all tables are replaced.
                if (sheet.NotRecalculateDependentFormulas)
                {
                    // Holds the formula text of changed workbook names, keyed by name text; the
                    // one Parser instance serves every Unparse call in this branch.
                    Hashtable hashtable = new Hashtable();
                    Hashtable comments = new Hashtable();
                    Parser parser = new Parser();
                    List<CalcNode> list = new List<CalcNode>();
                    foreach (DictionaryEntry entry in this.NamedFormulas)
                    {
                        DefinedName2 name = (DefinedName2) entry.Value;
                        // A null model is passed for workbook-level names, while the per-model
                        // loop below passes the owning model. An unchanged instance back means
                        // there is nothing to resolve, and the name is left out of every table.
                        Expression expression = this.ResolveExternalReferences(null, name.Expression, sheet);
                        if (!ReferenceEquals(name.Expression, expression))
                        {
                            // The text stored is the unparse of the name's current expression, not
                            // of the resolved one, with 0, 0 as base row and column.
                            hashtable.Add(name.Name, parser.Unparse(name.Expression, 0, 0, true));
                            // This table is keyed by name text, like the formula table above and
                            // the tables in the model-level loop below.
                            comments.Add(name.Name, this.GetNameDescription(name.Name));
                            // ExpressionDependents may be null, which this check skips; non-null
                            // nodes wait in list until every name table has been replaced.
                            if (name.ExpressionDependents != null)
                            {
                                foreach (CalcNode node in name.ExpressionDependents)
                                {
                                    list.Add(node);
                                }
                            }
                        }
                    }
                    // The loop stops at the first model that is not sheet, so ReplaceCustomNames
                    // runs at most once, and not at all when sheet is the only model in Sheets; it
                    // is called even when hashtable is empty.
                    foreach (DefaultSheetDataModel otherModel in this.Sheets)
                    {
                        if (!ReferenceEquals(otherModel, sheet))
                        {
                            otherModel.ReplaceCustomNames(hashtable, comments);
                            break;
                        }
                    }
                    // Each model gets fresh tables for its own names, resolved with that model as
                    // context.
                    foreach (DefaultSheetDataModel model in this.Sheets)
                    {
                        Hashtable sheetFormulas = new Hashtable();
                        Hashtable sheetComments = new Hashtable();
                        foreach (DictionaryEntry sheetEntry in model.modelNameTable)
                        {
                            DefinedName2 sheetName = (DefinedName2) sheetEntry.Value;
                            Expression sheetExpression = this.ResolveExternalReferences(model, sheetName.Expression, sheet);
                            if (!ReferenceEquals(sheetName.Expression, sheetExpression))
                            {
                                sheetFormulas.Add(sheetName.Name, parser.Unparse(sheetName.Expression, 0, 0, true));
                                sheetComments.Add(sheetName.Name, model.GetCustomNameComment(sheetName.Name));
                                if (sheetName.ExpressionDependents != null)
                                {
                                    foreach (CalcNode sheetNode in sheetName.ExpressionDependents)
                                    {
                                        list.Add(sheetNode);
                                    }
                                }
                            }
                        }
                        // Both tables gain entries together, so this only skips models where no
                        // name changed, sparing ReplaceModelNames a call with empty tables.
                        if ((sheetFormulas.Count != 0) && (sheetComments.Count != 0))
                        {
                            model.ReplaceModelNames(sheetFormulas, sheetComments);
                        }
                    }
                    // Each collected node is passed to its owner's m_r with its index and true.
                    // Nodes are added per changed name without a duplicate check, so a node
                    // depending on two changed names is passed twice.
                    foreach (CalcNode dependent in list)
                    {
                        dependent.Owner.m_r(dependent.Index, true);
                    }
                    list.Clear();
                }
                else
                {
                    // Direct mode: each workbook name whose resolved expression is a new instance
                    // is updated through SetFormulaAndRelink with that instance.
                    foreach (DictionaryEntry entry in this.NamedFormulas)
                    {
                        DefinedName2 name = (DefinedName2) entry.Value;
                        Expression resolved = this.ResolveExternalReferences(null, name.Expression, sheet);
                        if (!ReferenceEquals(resolved, name.Expression))
                        {
                            this.SetFormulaAndRelink(name, resolved);
                        }
                    }
                    // Per-model names are resolved with their own model as context, and updated
                    // the same way when they change.
                    foreach (DefaultSheetDataModel model in this.Sheets)
                    {
                        foreach (DictionaryEntry sheetEntry in model.modelNameTable)
                        {
                            DefinedName2 sheetName = (DefinedName2) sheetEntry.Value;
                            Expression sheetResolved = this.ResolveExternalReferences(model, sheetName.Expression, sheet);
                            if (!ReferenceEquals(sheetResolved, sheetName.Expression))
                            {
                                this.SetFormulaAndRelink(sheetName, sheetResolved);
                            }
                            // For names owned by sheet itself, dependents living on other sheets
                            // are linked into the dirty queues so the drain loops below revisit
                            // them; dependents on sheet are skipped. This linking runs whether or
                            // not the name itself changed.
                            if (ReferenceEquals(sheet, model))
                            {
                                if (sheetName.CellDependents != null)
                                {
                                    foreach (CellCalc cell in sheetName.CellDependents)
                                    {
                                        if (!ReferenceEquals(cell.SheetModel, sheet))
                                        {
                                            this.LinkDirtyCell(cell);
                                        }
                                    }
                                }
                                if (sheetName.RowDependents != null)
                                {
                                    foreach (RowCalc rowCalc in sheetName.RowDependents)
                                    {
                                        if (!ReferenceEquals(rowCalc.Sheet, sheet))
                                        {
                                            this.LinkDirtyRow(rowCalc);
                                        }
                                    }
                                }
                                if (sheetName.ColumnDependents != null)
                                {
                                    foreach (ColumnCalc columnCalc in sheetName.ColumnDependents)
                                    {
                                        if (!ReferenceEquals(columnCalc.SheetModel, sheet))
                                        {
                                            this.LinkDirtyColumn(columnCalc);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Drains dirty cells from the head. UnlinkDirtyCell runs on every pass, also when
                // the cell has no formula, and it is what moves cellQueue on and ends the loop.
                while (this.cellQueue != null)
                {
                    DefaultSheetDataModel cellSheet = this.cellQueue.SheetModel;
                    int row = this.cellQueue.Row;
                    int column = this.cellQueue.Column;
                    // Reads the cell's own formula from the two-index table; a null entry means
                    // nothing to rewrite, but the node is still unlinked.
                    Expression cellFormula = (Expression) cellSheet.cellFormulas2[row, column];
                    if (cellFormula != null)
                    {
                        // In re-entry mode a cell on sheet itself is left alone, and a cell
                        // elsewhere has its formula text read back and set again.
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            if (!ReferenceEquals(sheet, cellSheet))
                            {
                                // ActiveReferenceStyle is R1C1 for both the GetFormula read and
                                // the SetFormulaInternal write, and the finally block restores the
                                // previous style even if either call throws.
                                ReferenceStyle referenceStyle = this.ActiveReferenceStyle;
                                this.ActiveReferenceStyle = ReferenceStyle.R1C1;
                                try
                                {
                                    cellSheet.SetFormulaInternal(row, column, cellSheet.GetFormula(row, column));
                                    cellSheet.SetCellExpression(row, column, null);
                                }
                                finally
                                {
                                    this.ActiveReferenceStyle = referenceStyle;
                                }
                            }
                        }
                        else
                        {
                            // Direct mode writes the resolved expression back for cells on every
                            // sheet, sheet included.
                            cellSheet.SetCellExpression(row, column, this.ResolveExternalReferences(cellSheet, cellFormula, sheet));
                        }
                    }
                    this.UnlinkDirtyCell(this.cellQueue);
                }
                // Same drain pattern for dirty rows; the row formula table is indexed by row
                // alone.
                while (this.rowQueue != null)
                {
                    DefaultSheetDataModel rowSheet = this.rowQueue.Sheet;
                    int rowIndex = this.rowQueue.Row;
                    Expression rowFormula = (Expression) rowSheet.rowFormulas3[rowIndex];
                    if ((rowFormula != null) && !(sheet.NotRecalculateDependentFormulas && ReferenceEquals(sheet, rowSheet)))
                    {
                        // As in the cell and column loops, rows on sheet itself are skipped in
                        // this mode. Column -1 in SetFormulaInternal, GetFormula and SetCellExpression
                        // stands for the whole row.
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            ReferenceStyle rowStyle = this.ActiveReferenceStyle;
                            this.ActiveReferenceStyle = ReferenceStyle.R1C1;
                            try
                            {
                                rowSheet.SetFormulaInternal(rowIndex, -1, rowSheet.GetFormula(rowIndex, -1));
                                rowSheet.SetCellExpression(rowIndex, -1, null);
                            }
                            finally
                            {
                                this.ActiveReferenceStyle = rowStyle;
                            }
                        }
                        else
                        {
                            // Direct mode replaces the row formula with its resolved form, for
                            // rows on any sheet.
                            rowSheet.SetRowExpression(rowIndex, this.ResolveExternalReferences(rowSheet, rowFormula, sheet));
                        }
                    }
                    this.UnlinkDirtyRow(this.rowQueue);
                }
                // Same drain pattern for dirty columns, mirroring the row case with the axes
                // swapped, so -1 takes the row position in the re-entry calls.
                while (this.columnQueue != null)
                {
                    DefaultSheetDataModel columnSheet = this.columnQueue.SheetModel;
                    int index = this.columnQueue.Column;
                    Expression columnFormula = (Expression) columnSheet.columnFormulas2[index];
                    if (columnFormula != null)
                    {
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            if (!ReferenceEquals(sheet, columnSheet))
                            {
                                ReferenceStyle columnStyle = this.ActiveReferenceStyle;
                                this.ActiveReferenceStyle = ReferenceStyle.R1C1;
                                try
                                {
                                    columnSheet.SetFormulaInternal(-1, index, columnSheet.GetFormula(-1, index));
                                    columnSheet.SetCellExpression(-1, index, null);
                                }
                                finally
                                {
                                    this.ActiveReferenceStyle = columnStyle;
                                }
                            }
                        }
                        else
                        {
                            columnSheet.SetColumnExpression(index, this.ResolveExternalReferences(columnSheet, columnFormula, sheet));
                        }
                    }
                    this.UnlinkDirtyColumn(this.columnQueue);
                }
            }

            /// <summary>
            /// Empties the block list from blockHead: each head is passed to its owner's m_d with
            /// its index before UnlinkBlock removes it, and the loop ends only once blockHead
            /// becomes null. An empty list makes this a no-op.
            /// </summary>
            internal void ReleaseLinks()
            {
                while (this.blockHead != null)
                {
                    this.blockHead.Owner.m_d(this.blockHead.Index);
                    this.UnlinkBlock(this.blockHead);
                }
            }

            /// <summary>
            /// Returns expression with its cell and range references rewritten for shift, as seen
            /// from a formula hosted at row, column on sheet. A -1 in row or column means a row or
            /// column formula; both -1 with a null sheet is how names are adjusted. Composite nodes
            /// recurse and are rebuilt only when a child comes back as a new instance, so an
            /// unaffected tree is returned as the very same object. Any other expression kind is
            /// returned as is.
            /// </summary>
            internal Expression AdjustReferences(DefaultSheetDataModel sheet, int row, int column, Expression expression, DefaultSheetDataModel.RowColumnShift shift)
            {
                // result starts as the input, so every path that changes nothing hands back the
                // same instance.
                Expression result = expression;
                if (expression is ReferenceExpression)
                {
                    ReferenceExpression reference = (ReferenceExpression) expression;
                    // Local references are tested against the host's own sheet, which is null when
                    // names are adjusted.
                    DefaultSheetDataModel model = sheet;
                    bool rowRelative = reference.RowRelative;
                    bool columnRelative = reference.ColumnRelative;
                    // The branch depends on the host position and the reference's relativity: a
                    // relative axis needs a real host index on that axis. With row and column both
                    // -1, as for names, a fully absolute reference takes this branch, one with
                    // relative column and absolute row takes the row-only branch, one with
                    // relative row and absolute column takes the column-only branch, and one
                    // relative on both axes is left unchanged.
                    if (((row >= 0) || !rowRelative) && ((column >= 0) || !columnRelative))
                    {
                        bool intersected = false;
                        // Relative parts are stored as offsets from the host, so adding the host
                        // index gives absolute coordinates; absolute parts are used as they are.
                        int newRow = reference.Row + (rowRelative ? row : 0);
                        int newColumn = reference.Column + (columnRelative ? column : 0);
                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        // When the host itself lies in the target block, its offset is removed
                        // first, giving where the reference pointed before the move. Example:
                        // RowOffset 3, host at row 8 in the target, relative row -1: absolute 7,
                        // less 3 gives 4. If row 4 lies in the source block, 3 is added back to
                        // give 7, and 7 less 8 is -1 again, so a reference that moved with its
                        // host stays unchanged.
                        if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                        {
                            newRow -= rowRelative ? shift.RowOffset : 0;
                            newColumn -= columnRelative ? shift.ColumnOffset : 0;
                        }
                        // A reference that IsWithinSourceRange places in the source block follows
                        // it by both offsets.
                        if (shift.IsWithinSourceRange(model, newRow, newColumn, rowCount, columnCount))
                        {
                            newRow += shift.RowOffset;
                            newColumn += shift.ColumnOffset;
                        }
                        else if (shift.IsWithinTargetRange(model, newRow, newColumn, rowCount, columnCount))
                        {
                            // A reference meeting the target block instead is cut down to its
                            // intersection and moved by the offsets, but only when the
                            // intersection keeps the full row count or the full column count.
                            // Example: a range of 4 rows by 2 columns whose intersection has 4
                            // rows and 1 column becomes 4 by 1 at the shifted position. Any other
                            // overlap becomes a CalcError.Reference error.
                            CellRange range = shift.GetIntersection(model, newRow, newColumn, rowCount, columnCount);
                            if ((range != null) && ((range.RowCount == rowCount) || (range.ColumnCount == columnCount)))
                            {
                                rowCount = range.RowCount;
                                columnCount = range.ColumnCount;
                                newColumn = range.Column + shift.ColumnOffset;
                                newRow = range.Row + shift.RowOffset;
                                intersected = true;
                            }
                            else
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                        }
                        // Converts back to host-relative offsets on relative axes, undoing the
                        // addition made at the start.
                        newRow -= rowRelative ? row : 0;
                        newColumn -= columnRelative ? column : 0;
                        // A new node is built when the intersection path ran or either coordinate
                        // moved; only CellExpression and RangeExpression are rebuilt, carrying the
                        // counts that may have been narrowed above.
                        if (!((!intersected && (newRow == reference.Row)) && (newColumn == reference.Column)))
                        {
                            if (expression is CellExpression)
                            {
                                result = new CellExpression(newRow, newColumn, rowRelative, columnRelative);
                            }
                            else if (expression is RangeExpression)
                            {
                                result = new RangeExpression(newRow, newColumn, rowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if (((row >= 0) || !rowRelative) && (column == -1))
                    {
                        // Row-formula host (column -1), or a name whose reference has an absolute
                        // row: only the row axis is shifted, with -1 passed for column and column
                        // count to the shift tests. There is no intersection step, so a reference
                        // meeting the target block without lying in the source becomes a reference
                        // error.
                        int newRow = reference.Row + (rowRelative ? row : 0);
                        int rowCount = reference.RowCount;
                        if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                        {
                            newRow -= rowRelative ? shift.RowOffset : 0;
                        }
                        if (shift.IsWithinSourceRange(model, newRow, -1, rowCount, -1))
                        {
                            newRow += shift.RowOffset;
                        }
                        else if (shift.IsWithinTargetRange(model, newRow, -1, rowCount, -1))
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                        newRow -= rowRelative ? row : 0;
                        if (newRow != reference.Row)
                        {
                            if (expression is CellExpression)
                            {
                                result = new CellExpression(newRow, reference.Column, rowRelative, columnRelative);
                            }
                            else if (expression is RangeExpression)
                            {
                                result = new RangeExpression(newRow, reference.Column, rowCount, reference.ColumnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if ((row == -1) && ((column >= 0) || !columnRelative))
                    {
                        // Column-only counterpart of the branch above, for column-formula hosts
                        // (row -1) and names whose reference has an absolute column.
                        int newColumn = reference.Column + (columnRelative ? column : 0);
                        int columnCount = reference.ColumnCount;
                        if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                        {
                            newColumn -= columnRelative ? shift.ColumnOffset : 0;
                        }
                        if (shift.IsWithinSourceRange(model, -1, newColumn, -1, columnCount))
                        {
                            newColumn += shift.ColumnOffset;
                        }
                        else if (shift.IsWithinTargetRange(model, -1, newColumn, -1, columnCount))
                        {
                            result = new ErrorExpression(CalcError.Reference);
                        }
                        newColumn -= columnRelative ? column : 0;
                        if (newColumn != reference.Column)
                        {
                            if (expression is CellExpression)
                            {
                                result = new CellExpression(reference.Row, newColumn, rowRelative, columnRelative);
                            }
                            else if (expression is RangeExpression)
                            {
                                result = new RangeExpression(reference.Row, newColumn, reference.RowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                }
                else if (expression is ExternalReferenceExpression)
                {
                    ExternalReferenceExpression external = (ExternalReferenceExpression) expression;
                    // External references are tested against the sheet they name, looked up
                    // through ToSheet; when it returns null the expression comes back unchanged.
                    // Host handling matches the local case, but meeting the target block always
                    // yields a reference error, with no intersection step.
                    DefaultSheetDataModel source = this.ToSheet(external.Source);
                    if (source != null)
                    {
                        bool rowRelative = external.RowRelative;
                        bool columnRelative = external.ColumnRelative;
                        if (((row >= 0) || !rowRelative) && ((column >= 0) || !columnRelative))
                        {
                            int newRow = external.Row + (rowRelative ? row : 0);
                            int newColumn = external.Column + (columnRelative ? column : 0);
                            int rowCount = external.RowCount;
                            int columnCount = external.ColumnCount;
                            if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                            {
                                newRow -= rowRelative ? shift.RowOffset : 0;
                                newColumn -= columnRelative ? shift.ColumnOffset : 0;
                            }
                            if (shift.IsWithinSourceRange(source, newRow, newColumn, rowCount, columnCount))
                            {
                                newRow += shift.RowOffset;
                                newColumn += shift.ColumnOffset;
                            }
                            else if (shift.IsWithinTargetRange(source, newRow, newColumn, rowCount, columnCount))
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            newRow -= rowRelative ? row : 0;
                            newColumn -= columnRelative ? column : 0;
                            // Rebuilt when either coordinate differs, keeping external.Source and
                            // the original counts, since no intersection applies here.
                            if ((newRow != external.Row) || (newColumn != external.Column))
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    result = new ExternalCellExpression(external.Source, newRow, newColumn, rowRelative, columnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(external.Source, newRow, newColumn, rowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if (((row >= 0) || !rowRelative) && (column == -1))
                        {
                            int newRow = external.Row + (rowRelative ? row : 0);
                            int rowCount = external.RowCount;
                            if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                            {
                                newRow -= rowRelative ? shift.RowOffset : 0;
                            }
                            if (shift.IsWithinSourceRange(source, newRow, -1, rowCount, -1))
                            {
                                newRow += shift.RowOffset;
                            }
                            else if (shift.IsWithinTargetRange(source, newRow, -1, rowCount, -1))
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            newRow -= rowRelative ? row : 0;
                            if (newRow != external.Row)
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    result = new ExternalCellExpression(external.Source, newRow, external.Column, rowRelative, columnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(external.Source, newRow, external.Column, rowCount, external.ColumnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if ((row == -1) && ((column >= 0) || !columnRelative))
                        {
                            int newColumn = external.Column + (columnRelative ? column : 0);
                            int columnCount = external.ColumnCount;
                            if (shift.IsWithinTargetRange(sheet, row, column, 1, 1))
                            {
                                newColumn -= columnRelative ? shift.ColumnOffset : 0;
                            }
                            if (shift.IsWithinSourceRange(source, -1, newColumn, -1, columnCount))
                            {
                                newColumn += shift.ColumnOffset;
                            }
                            else if (shift.IsWithinTargetRange(source, -1, newColumn, -1, columnCount))
                            {
                                result = new ErrorExpression(CalcError.Reference);
                            }
                            newColumn -= columnRelative ? column : 0;
                            if (newColumn != external.Column)
                            {
                                if (expression is ExternalCellExpression)
                                {
                                    result = new ExternalCellExpression(external.Source, external.Row, newColumn, rowRelative, columnRelative);
                                }
                                else if (expression is ExternalRangeExpression)
                                {
                                    result = new ExternalRangeExpression(external.Source, external.Row, newColumn, external.RowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                    }
                }
                else if (expression is ParenthesesExpression)
                {
                    ParenthesesExpression parentheses = (ParenthesesExpression) expression;
                    // Wrapper nodes are rebuilt only when the inner argument came back as a new
                    // instance, so unchanged subtrees stay shared.
                    Expression arg = this.AdjustReferences(sheet, row, column, parentheses.Arg, shift);
                    if (!ReferenceEquals(arg, parentheses.Arg))
                    {
                        result = new ParenthesesExpression(arg);
                    }
                }
                else if (expression is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unary = (UnaryOperatorExpression) expression;
                    Expression unaryArg = this.AdjustReferences(sheet, row, column, unary.Arg, shift);
                    if (!ReferenceEquals(unaryArg, unary.Arg))
                    {
                        result = new UnaryOperatorExpression(unary.Operator, unaryArg);
                    }
                }
                else if (expression is BinaryOperatorExpression)
                {
                    BinaryOperatorExpression binary = (BinaryOperatorExpression) expression;
                    // Both sides are always adjusted; a new node is built when either side
                    // changed, reusing the unchanged side.
                    Expression arg0 = this.AdjustReferences(sheet, row, column, binary.Arg0, shift);
                    Expression arg1 = this.AdjustReferences(sheet, row, column, binary.Arg1, shift);
                    if (!ReferenceEquals(arg0, binary.Arg0) || !ReferenceEquals(arg1, binary.Arg1))
                    {
                        result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                    }
                }
                else if (expression is MultiRangeExpression)
                {
                    MultiRangeExpression multiRange = (MultiRangeExpression) expression;
                    // Same rule for multi-range references: both ends are adjusted and the node is
                    // rebuilt only if either end changed.
                    Expression firstReference = this.AdjustReferences(sheet, row, column, multiRange.FirstReference, shift);
                    Expression lastReference = this.AdjustReferences(sheet, row, column, multiRange.LastReference, shift);
                    if (!ReferenceEquals(firstReference, multiRange.FirstReference) || !ReferenceEquals(lastReference, multiRange.LastReference))
                    {
                        result = new MultiRangeExpression(firstReference, lastReference);
                    }
                }
                else if (expression is FunctionExpression)
                {
                    FunctionExpression function = (FunctionExpression) expression;
                    Expression[] expressionArray = null;
                    // Scans arguments until the first that changes; when none changes, nothing is
                    // allocated and the original node is returned.
                    for (int i = 0; i < function.ArgCount; i++)
                    {
                        Expression adjustedArg = this.AdjustReferences(sheet, row, column, function.GetArg(i), shift);
                        if (!ReferenceEquals(adjustedArg, function.GetArg(i)))
                        {
                            expressionArray = new Expression[function.ArgCount];
                            expressionArray[i] = adjustedArg;
                            break;
                        }
                    }
                    if (expressionArray != null)
                    {
                        // Every slot other than the first changed one is filled by adjusting that
                        // argument, including the earlier ones already found unchanged on the
                        // first scan.
                        for (int j = 0; j < function.ArgCount; j++)
                        {
                            if (expressionArray[j] == null)
                            {
                                expressionArray[j] = this.AdjustReferences(sheet, row, column, function.GetArg(j), shift);
                            }
                        }
                        // A node without a Function object is rebuilt from its FunctionName,
                        // otherwise from the same Function object.
                        if (function.Function == null)
                        {
                            result = new FunctionExpression(function.FunctionName, expressionArray);
                        }
                        else
                        {
                            result = new FunctionExpression(function.Function, expressionArray);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Applies a move of a rowCount by columnCount block, from sourceModel at sourceRow,
            /// sourceColumn to targetModel at targetRow, targetColumn, to formulas reached through
            /// names and the dirty queues. Workbook names and child named expressions are adjusted
            /// first with host -1, -1, and their dependents are linked so the drain loops at the
            /// end rewrite those formulas too. The loops then handle cells, rows and columns in
            /// that order, each formula adjusted from its own host position.
            /// </summary>
            internal void ShiftReferences(DefaultSheetDataModel sourceModel, int sourceRow, int sourceColumn, DefaultSheetDataModel targetModel, int targetRow, int targetColumn, int rowCount, int columnCount)
            {
                // One shift object carries both ends of the move and is shared by every
                // AdjustReferences call in this pass.
                DefaultSheetDataModel.RowColumnShift shift = new DefaultSheetDataModel.RowColumnShift(sourceModel, sourceRow, sourceColumn, targetModel, targetRow, targetColumn, rowCount, columnCount);
                List<CalcNode> list = new List<CalcNode>();
                foreach (DictionaryEntry entry in this.NamedFormulas)
                {
                    DefinedName2 name = (DefinedName2) entry.Value;
                    Expression expression = this.AdjustReferences(null, -1, -1, name.Expression, shift);
                    if (!ReferenceEquals(name.Expression, expression))
                    {
                        // A changed name's cell, row and column dependents are linked before its
                        // formula is replaced, so each formula using it is revisited by the drain
                        // loops; null lists are skipped.
                        if (name.CellDependents != null)
                        {
                            foreach (CellCalc cell in name.CellDependents)
                            {
                                this.LinkCell(cell);
                            }
                        }
                        if (name.RowDependents != null)
                        {
                            foreach (RowCalc rowCalc in name.RowDependents)
                            {
                                this.LinkRow(rowCalc);
                            }
                        }
                        if (name.ColumnDependents != null)
                        {
                            foreach (ColumnCalc columnCalc in name.ColumnDependents)
                            {
                                this.LinkColumn(columnCalc);
                            }
                        }
                        // SetFormulaAndRelink gets the adjusted expression; the assignment after
                        // it runs for every name, and for an unchanged name it stores the same
                        // instance again.
                        this.SetFormulaAndRelink(name, expression);
                    }
                    name.Expression = expression;
                }
                // Child named expressions get the same linking, plus their expression dependents,
                // which are gathered in list for the current name only.
                foreach (DefinedName2 childName in this.ChildNamedExpressions)
                {
                    Expression childExpression = this.AdjustReferences(null, -1, -1, childName.Expression, shift);
                    if (!ReferenceEquals(childName.Expression, childExpression))
                    {
                        if (childName.CellDependents != null)
                        {
                            foreach (CellCalc childCell in childName.CellDependents)
                            {
                                this.LinkCell(childCell);
                            }
                        }
                        if (childName.RowDependents != null)
                        {
                            foreach (RowCalc childRow in childName.RowDependents)
                            {
                                this.LinkRow(childRow);
                            }
                        }
                        if (childName.ColumnDependents != null)
                        {
                            foreach (ColumnCalc childColumn in childName.ColumnDependents)
                            {
                                this.LinkColumn(childColumn);
                            }
                        }
                        if (childName.ExpressionDependents != null)
                        {
                            foreach (CalcNode node in childName.ExpressionDependents)
                            {
                                list.Add(node);
                            }
                        }
                    }
                    // The collected nodes go to their owners' m_r before Expression is replaced
                    // and to m_p after, so the swap happens between the two passes. list is
                    // cleared at the end so the next name starts empty; for an unchanged name it
                    // is empty and both loops do nothing.
                    foreach (CalcNode unlinked in list)
                    {
                        unlinked.Owner.m_r(unlinked.Index, true);
                    }
                    childName.Expression = childExpression;
                    foreach (CalcNode relinked in list)
                    {
                        relinked.Owner.m_p(relinked.Index, true);
                    }
                    list.Clear();
                }
                // Drains dirty cells, each adjusted from its own row and column on its own sheet.
                while (this.cellQueue != null)
                {
                    DefaultSheetDataModel cellSheet = this.cellQueue.SheetModel;
                    int row = this.cellQueue.Row;
                    int column = this.cellQueue.Column;
                    Expression cellFormula = (Expression) cellSheet.cellFormulas2[row, column];
                    if (cellFormula != null)
                    {
                        cellSheet.SetCellExpression(row, column, this.AdjustReferences(cellSheet, row, column, cellFormula, shift));
                    }
                    else if ((cellSheet.rowFormulas3[row] != null) || (cellSheet.columnFormulas2[column] != null))
                    {
                        // A queued cell with no formula of its own, in a row or column that has
                        // one, gets NotifyRangeRemoving for that single cell; a cell with none of
                        // the three is only unlinked.
                        cellSheet.NotifyRangeRemoving(row, column, 1, 1);
                    }
                    this.UnlinkDirtyCell(this.cellQueue);
                }
                // Row formulas are adjusted with column -1, so a column-relative reference moves
                // on the row axis only, while one with an absolute column can move on both.
                while (this.rowQueue != null)
                {
                    DefaultSheetDataModel rowSheet = this.rowQueue.Sheet;
                    int rowIndex = this.rowQueue.Row;
                    Expression rowFormula = (Expression) rowSheet.rowFormulas3[rowIndex];
                    if (rowFormula != null)
                    {
                        rowSheet.SetRowExpression(rowIndex, this.AdjustReferences(rowSheet, rowIndex, -1, rowFormula, shift));
                    }
                    this.UnlinkDirtyRow(this.rowQueue);
                }
                // Column formulas are adjusted with row -1, so a row-relative reference moves on
                // the column axis only, while one with an absolute row can move on both.
                while (this.columnQueue != null)
                {
                    DefaultSheetDataModel columnSheet = this.columnQueue.SheetModel;
                    int index = this.columnQueue.Column;
                    Expression columnFormula = (Expression) columnSheet.columnFormulas2[index];
                    if (columnFormula != null)
                    {
                        columnSheet.SetColumnExpression(index, this.AdjustReferences(columnSheet, -1, index, columnFormula, shift));
                    }
                    this.UnlinkDirtyColumn(this.columnQueue);
                }
            }
        }
    }
}
