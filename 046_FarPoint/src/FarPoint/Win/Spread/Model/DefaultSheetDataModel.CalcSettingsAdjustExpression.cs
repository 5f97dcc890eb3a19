/*
 * Keeps formulas consistent for a calculation settings object that spans several sheets. It
 * handles two cases: a sheet's external references resolving differently, and a block of cells
 * moving from a source area to a target area. RecalculateDependents and ShiftReferences first walk
 * the global and sheet-scoped name tables, then drain the shared pending-cell, pending-row and
 * pending-column queues (cellFixups, dirtyRows, columnFixups) one head at a time. AdjustExpression
 * is the recursive rewriter that ShiftReferences applies to every name and queued formula.
 * FlushPendingLinks drains a separate link queue. The rewriters return the same expression
 * instance when nothing changed, and every caller detects a change by comparing references.
 */
namespace FarPoint.Win.Spread.Model
{
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IChangeRangeInfo
    {
        internal partial class CalcSettings
        {
            /// <summary>
            /// Updates formulas that depend on sheet after its external references may resolve
            /// differently, in one of two modes chosen by sheet.NotRecalculateDependentFormulas. In
            /// that mode name expressions are never replaced: the text and descriptions of affected
            /// names go to refresh methods, and formulas on other sheets are written back from
            /// their own text. In the other mode each name whose expression resolves differently is
            /// replaced, and queued formulas are re-resolved. Both modes end by draining the three
            /// pending queues.
            /// </summary>
            internal void RecalculateDependents(DefaultSheetDataModel sheet)
            {
                // Text mode: changes are detected here, but the resolved expressions are never
                // stored.
                if (sheet.NotRecalculateDependentFormulas)
                {
                    // Both tables are keyed by name: hashtable holds the unparsed text of each
                    // affected global name and hashtable2 its description. Hashtable.Add throws if
                    // the same name is added twice.
                    Hashtable hashtable = new Hashtable();
                    Hashtable hashtable2 = new Hashtable();
                    // A single parser unparses every affected name in both loops.
                    Parser parser = new Parser();
                    // Gathers the custom dependents of every affected name, global or
                    // sheet-scoped, so their formulas are released only once, after all refresh
                    // calls.
                    List<global::CalcLink> list = new List<global::CalcLink>();
                    foreach (DictionaryEntry entry in this.cells)
                    {
                        global::NameDefinition name = (global::NameDefinition) entry.Value;
                        // A null scope is passed for these names, while sheet-scoped names pass
                        // their own sheet. The result serves only as a change test by reference.
                        FarPoint.CalcEngine.Expression expression = this.ResolveExternalExpression(null, name.Expression, sheet);
                        if (expression != name.Expression)
                        {
                            // The original expression is unparsed here, not the resolved one, with
                            // base row and column 0.
                            hashtable.Add(name.Name, parser.Unparse(name.Expression, 0, 0, true));
                            hashtable2.Add(name.Name, this.GetNameDescription(name.Name));
                            if (name.customDependents != null)
                            {
                                foreach (global::CalcLink link in name.customDependents)
                                {
                                    list.Add(link);
                                }
                            }
                        }
                    }
                    // Only the first sheet that is not the changed one receives the global-name
                    // refresh, and the break stops there. The call is made even when both tables
                    // are empty. If sheets holds no other sheet, no refresh happens.
                    foreach (DefaultSheetDataModel model in this.sheets)
                    {
                        if (model != sheet)
                        {
                            model.RefreshCustomNameValues(hashtable, hashtable2);
                            break;
                        }
                    }
                    // Each sheet, the changed one included, gets its own pair of tables for its
                    // scoped names.
                    foreach (DefaultSheetDataModel model2 in this.sheets)
                    {
                        Hashtable hashtable3 = new Hashtable();
                        Hashtable hashtable4 = new Hashtable();
                        foreach (DictionaryEntry entry2 in model2.modelScopeNames)
                        {
                            global::NameDefinition name2 = (global::NameDefinition) entry2.Value;
                            // model2 is passed as the scope, where global names passed null.
                            FarPoint.CalcEngine.Expression expression3 = this.ResolveExternalExpression(model2, name2.Expression, sheet);
                            if (expression3 != name2.Expression)
                            {
                                hashtable3.Add(name2.Name, parser.Unparse(name2.Expression, 0, 0, true));
                                hashtable4.Add(name2.Name, model2.GetCustomNameComment(name2.Name));
                                if (name2.customDependents != null)
                                {
                                    foreach (global::CalcLink link3 in name2.customDependents)
                                    {
                                        list.Add(link3);
                                    }
                                }
                            }
                        }
                        // Both tables are filled together, so this only skips sheets where no
                        // scoped name changed.
                        if ((hashtable3.Count != 0) && (hashtable4.Count != 0))
                        {
                            model2.RefreshModelNameValues(hashtable3, hashtable4);
                        }
                    }
                    // The collected links are released only after every refresh call has run, and
                    // the list is then emptied.
                    foreach (global::CalcLink link4 in list)
                    {
                        link4.Sheet.ReleaseFormula(link4.Index, true);
                    }
                    list.Clear();
                }
                else
                {
                    // Normal mode: each global name that resolves to a different expression gets
                    // the new one through ReplaceNameFormula.
                    foreach (DictionaryEntry entry3 in this.cells)
                    {
                        global::NameDefinition name3 = (global::NameDefinition) entry3.Value;
                        FarPoint.CalcEngine.Expression expression2 = this.ResolveExternalExpression(null, name3.Expression, sheet);
                        if (expression2 != name3.Expression)
                        {
                            this.ReplaceNameFormula(name3, expression2);
                        }
                    }
                    // Every sheet's scoped names are re-resolved with that sheet as scope, the
                    // changed sheet included.
                    foreach (DefaultSheetDataModel model3 in this.sheets)
                    {
                        foreach (DictionaryEntry entry4 in model3.modelScopeNames)
                        {
                            global::NameDefinition name4 = (global::NameDefinition) entry4.Value;
                            FarPoint.CalcEngine.Expression expression4 = this.ResolveExternalExpression(model3, name4.Expression, sheet);
                            if (expression4 != name4.Expression)
                            {
                                this.ReplaceNameFormula(name4, expression4);
                            }
                            // Only names scoped to the changed sheet queue their dependents, and
                            // only dependents that live on other sheets. Dependents on the changed
                            // sheet itself are not queued here.
                            if (sheet == model3)
                            {
                                if (name4.cellDependents != null)
                                {
                                    foreach (global::CellCalc cell in name4.cellDependents)
                                    {
                                        if (cell.SheetModel != sheet)
                                        {
                                            this.AddPendingCell(cell);
                                        }
                                    }
                                }
                                if (name4.rowDependents != null)
                                {
                                    foreach (global::RowCalc rowCalc in name4.rowDependents)
                                    {
                                        if (rowCalc.Sheet != sheet)
                                        {
                                            this.AddPendingRow(rowCalc);
                                        }
                                    }
                                }
                                if (name4.columnDependents != null)
                                {
                                    foreach (global::ColumnCalc columnCalc in name4.columnDependents)
                                    {
                                        if (columnCalc.SheetModel != sheet)
                                        {
                                            this.AddPendingColumn(columnCalc);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Drains the pending-cell queue by always reading its head. RemovePendingCell must
                // drop that head, or the loop never ends. A queued cell with a null expression is
                // simply removed.
                while (this.cellFixups != null)
                {
                    DefaultSheetDataModel cellSheet = this.cellFixups.SheetModel;
                    int cellRow = this.cellFixups.Row;
                    int cellColumn = this.cellFixups.Column;
                    // A null entry means nothing is rewritten for this queued cell.
                    FarPoint.CalcEngine.Expression expression5 = (FarPoint.CalcEngine.Expression) cellSheet.CellExpressions[cellRow, cellColumn];
                    if (expression5 != null)
                    {
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            // Cells on the changed sheet itself are left untouched in text mode.
                            if (sheet != cellSheet)
                            {
                                // ReferenceNotation is switched to R1C1 for the text round trip
                                // and restored in finally, even if StoreFormula or
                                // ApplyCellExpression throws.
                                ReferenceStyle savedStyle = this.ReferenceNotation;
                                this.ReferenceNotation = ReferenceStyle.R1C1;
                                try
                                {
                                    // The formula text is read while the expression is still in
                                    // place and stored back. Only after that is the expression
                                    // cleared with null.
                                    cellSheet.StoreFormula(cellRow, cellColumn, cellSheet.GetFormula(cellRow, cellColumn));
                                    cellSheet.ApplyCellExpression(cellRow, cellColumn, null);
                                }
                                finally
                                {
                                    this.ReferenceNotation = savedStyle;
                                }
                            }
                        }
                        else
                        {
                            // Normal mode re-resolves the cell's expression against the changed
                            // sheet, using the cell's own sheet as scope.
                            cellSheet.ApplyCellExpression(cellRow, cellColumn, this.ResolveExternalExpression(cellSheet, expression5, sheet));
                        }
                    }
                    this.RemovePendingCell(this.cellFixups);
                }
                // The same drain for queued row formulas, which are kept in rowFormulas2 by row
                // index. RemovePendingRow must advance the head.
                while (this.dirtyRows != null)
                {
                    DefaultSheetDataModel rowSheet = this.dirtyRows.Sheet;
                    int rowIndex = this.dirtyRows.RowIndex;
                    FarPoint.CalcEngine.Expression expression6 = (FarPoint.CalcEngine.Expression) rowSheet.rowFormulas2[rowIndex];
                    if (expression6 != null && !(sheet.NotRecalculateDependentFormulas && sheet == rowSheet))
                    {
                        // As in the cell and column loops, row formulas on the changed sheet are
                        // skipped in this mode.
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            // Row formulas from other sheets get the same R1C1 text round trip as
                            // cells, with the previous notation restored in finally.
                            ReferenceStyle savedStyle2 = this.ReferenceNotation;
                            this.ReferenceNotation = ReferenceStyle.R1C1;
                            try
                            {
                                // A row formula is addressed with column -1 in StoreFormula,
                                // GetFormula and ApplyCellExpression.
                                rowSheet.StoreFormula(rowIndex, -1, rowSheet.GetFormula(rowIndex, -1));
                                rowSheet.ApplyCellExpression(rowIndex, -1, null);
                            }
                            finally
                            {
                                this.ReferenceNotation = savedStyle2;
                            }
                        }
                        else
                        {
                            // Normal mode stores the re-resolved row expression through
                            // SetRowExpression.
                            rowSheet.SetRowExpression(rowIndex, this.ResolveExternalExpression(rowSheet, expression6, sheet));
                        }
                    }
                    this.RemovePendingRow(this.dirtyRows);
                }
                // Column formulas come from columnFormulas2 by column index and are addressed with
                // row -1. The handling mirrors the cell loop, including skipping the changed sheet
                // in text mode.
                while (this.columnFixups != null)
                {
                    DefaultSheetDataModel columnSheet = this.columnFixups.SheetModel;
                    int columnIndex = this.columnFixups.Column;
                    FarPoint.CalcEngine.Expression expression7 = (FarPoint.CalcEngine.Expression) columnSheet.columnFormulas2[columnIndex];
                    if (expression7 != null)
                    {
                        if (sheet.NotRecalculateDependentFormulas)
                        {
                            if (sheet != columnSheet)
                            {
                                ReferenceStyle savedStyle3 = this.ReferenceNotation;
                                this.ReferenceNotation = ReferenceStyle.R1C1;
                                try
                                {
                                    columnSheet.StoreFormula(-1, columnIndex, columnSheet.GetFormula(-1, columnIndex));
                                    columnSheet.ApplyCellExpression(-1, columnIndex, null);
                                }
                                finally
                                {
                                    this.ReferenceNotation = savedStyle3;
                                }
                            }
                        }
                        else
                        {
                            // Normal mode stores the re-resolved column expression through
                            // SetColumnExpression.
                            columnSheet.SetColumnExpression(columnIndex, this.ResolveExternalExpression(columnSheet, expression7, sheet));
                        }
                    }
                    this.RemovePendingColumn(this.columnFixups);
                }
            }

            /// <summary>
            /// Drains pendingLinks: the head link asks its sheet to update the link at its index,
            /// then RemoveRange takes it off the queue. RemoveRange must remove the current head
            /// for the loop to end. When the queue is empty this does nothing.
            /// </summary>
            internal void FlushPendingLinks()
            {
                while (this.pendingLinks != null)
                {
                    this.pendingLinks.Sheet.UpdateLink(this.pendingLinks.Index);
                    this.RemoveRange(this.pendingLinks);
                }
            }

            /// <summary>
            /// Returns expr rewritten for the move described by shift, as seen from a formula at
            /// (baseRow, baseColumn) on sheet. A base of -1 means the formula has no position in
            /// that direction: row formulas pass column -1, column formulas row -1, names both.
            /// Relative references store offsets from the base, absolute ones plain indexes.
            /// Unchanged subtrees come back as the same instance, and expression kinds not matched
            /// below are returned as they are.
            /// </summary>
            internal FarPoint.CalcEngine.Expression AdjustExpression(DefaultSheetDataModel sheet, int baseRow, int baseColumn, FarPoint.CalcEngine.Expression expr, DefaultSheetDataModel.RangeShift shift)
            {
                // Starts as expr, so any path that makes no change returns the input object
                // itself.
                FarPoint.CalcEngine.Expression expression = expr;
                if (expr is FarPoint.CalcEngine.ReferenceExpression)
                {
                    FarPoint.CalcEngine.ReferenceExpression expression2 = (FarPoint.CalcEngine.ReferenceExpression) expr;
                    DefaultSheetDataModel sm = sheet;
                    bool rowRelative = expression2.RowRelative;
                    bool columnRelative = expression2.ColumnRelative;
                    // Taken when each direction is absolute or has a base, so both can become
                    // absolute indexes. Only this path can clip a partly covered range instead of
                    // producing a reference error.
                    if ((baseRow >= 0) || !rowRelative)
                    {
                        if ((baseColumn >= 0) || !columnRelative)
                        {
                            // Absolute position of the referenced top-left corner.
                            int row = expression2.Row + (rowRelative ? baseRow : 0);
                            int column = expression2.Column + (columnRelative ? baseColumn : 0);
                            int rowCount = expression2.RowCount;
                            int columnCount = expression2.ColumnCount;
                            bool resized = false;
                            // If the formula's own cell lies in the target, relative parts are
                            // pulled back by the shift. Example with RowShift 3, host at row 8 and
                            // offset -1: row = 8 - 1 - 3 = 4. If row 4 is in the source, it
                            // becomes 7 and the offset stays 7 - 8 = -1. Otherwise the offset
                            // becomes 4 - 8 = -4.
                            if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                            {
                                row -= rowRelative ? shift.RowShift : 0;
                                column -= columnRelative ? shift.ColumnShift : 0;
                            }
                            // When ContainsSource accepts the referenced range, it follows the
                            // block by the full shift in both directions, whether its parts are
                            // relative or absolute.
                            if (shift.ContainsSource(sm, row, column, rowCount, columnCount))
                            {
                                row += shift.RowShift;
                                column += shift.ColumnShift;
                            }
                            else if (shift.ContainsTarget(sm, row, column, rowCount, columnCount))
                            {
                                // The range overlaps the target without being accepted as source.
                                // It is cut to the part IntersectRange returns and moved by the
                                // shift, but only if that part keeps the full row count or the
                                // full column count. Otherwise the result becomes a reference
                                // error.
                                CellRange range = shift.IntersectRange(sm, row, column, rowCount, columnCount);
                                if ((range != null) && ((range.RowCount == rowCount) || (range.ColumnCount == columnCount)))
                                {
                                    rowCount = range.RowCount;
                                    columnCount = range.ColumnCount;
                                    column = range.Column + shift.ColumnShift;
                                    row = range.Row + shift.RowShift;
                                    // resized forces a rebuilt expression below even when the
                                    // corner ends where it started, because only the size changed.
                                    resized = true;
                                }
                                else
                                {
                                    expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                                }
                            }
                            // Relative parts are turned back into offsets from the base before
                            // being compared with the stored values.
                            row -= rowRelative ? baseRow : 0;
                            column -= columnRelative ? baseColumn : 0;
                            // Only CellExpression and RangeExpression are rebuilt; a cell rebuild
                            // has no use for rowCount and columnCount. Other reference kinds keep
                            // the current expression.
                            if ((row != expression2.Row) || (column != expression2.Column) || resized)
                            {
                                if (expr is FarPoint.CalcEngine.CellExpression)
                                {
                                    expression = new FarPoint.CalcEngine.CellExpression(row, column, rowRelative, columnRelative);
                                }
                                else if (expr is FarPoint.CalcEngine.RangeExpression)
                                {
                                    expression = new FarPoint.CalcEngine.RangeExpression(row, column, rowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                            // This path returns at once and never reaches the one-direction cases.
                            return expression;
                        }
                    }
                    // Reached for a relative column with no base column, as in a row formula. Only
                    // the row is adjusted, with -1 passed as column and column count to the shift
                    // tests. Nothing is clipped here: a range that overlaps the target without
                    // being accepted as source gives a reference error.
                    if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                    {
                        int row = expression2.Row + (rowRelative ? baseRow : 0);
                        int rowCount = expression2.RowCount;
                        if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                        {
                            row -= rowRelative ? shift.RowShift : 0;
                        }
                        if (shift.ContainsSource(sm, row, -1, rowCount, -1))
                        {
                            row += shift.RowShift;
                        }
                        else if (shift.ContainsTarget(sm, row, -1, rowCount, -1))
                        {
                            expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                        }
                        row -= rowRelative ? baseRow : 0;
                        // Column, column count and both relative flags are copied unchanged into
                        // the rebuilt reference.
                        if (row != expression2.Row)
                        {
                            if (expr is FarPoint.CalcEngine.CellExpression)
                            {
                                expression = new FarPoint.CalcEngine.CellExpression(row, expression2.Column, rowRelative, columnRelative);
                            }
                            else if (expr is FarPoint.CalcEngine.RangeExpression)
                            {
                                expression = new FarPoint.CalcEngine.RangeExpression(row, expression2.Column, rowCount, expression2.ColumnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                    else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                    {
                        // Mirror of the row case for a relative row with no base row, as in a
                        // column formula: only the column is adjusted. A reference that is
                        // relative in both directions and has neither base matches no case and is
                        // returned unchanged.
                        int column = expression2.Column + (columnRelative ? baseColumn : 0);
                        int columnCount = expression2.ColumnCount;
                        if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                        {
                            column -= columnRelative ? shift.ColumnShift : 0;
                        }
                        if (shift.ContainsSource(sm, -1, column, -1, columnCount))
                        {
                            column += shift.ColumnShift;
                        }
                        else if (shift.ContainsTarget(sm, -1, column, -1, columnCount))
                        {
                            expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                        }
                        column -= columnRelative ? baseColumn : 0;
                        if (column != expression2.Column)
                        {
                            if (expr is FarPoint.CalcEngine.CellExpression)
                            {
                                expression = new FarPoint.CalcEngine.CellExpression(expression2.Row, column, rowRelative, columnRelative);
                            }
                            else if (expr is FarPoint.CalcEngine.RangeExpression)
                            {
                                expression = new FarPoint.CalcEngine.RangeExpression(expression2.Row, column, expression2.RowCount, columnCount, rowRelative, columnRelative);
                            }
                        }
                    }
                }
                else if (expr is FarPoint.CalcEngine.ExternalReferenceExpression)
                {
                    FarPoint.CalcEngine.ExternalReferenceExpression expression3 = (FarPoint.CalcEngine.ExternalReferenceExpression) expr;
                    // An external reference names another sheet through Source. When AsSheetModel
                    // returns null for it, the expression is returned unchanged.
                    DefaultSheetDataModel externalSheet = this.AsSheetModel(expression3.Source);
                    if (externalSheet != null)
                    {
                        // Same three cases as for local references, with two differences. The
                        // shift tests use the referenced sheet, while the host test still uses
                        // sheet. A partly covered range always becomes a reference error, because
                        // no clipping is done. Source is carried into every rebuilt reference.
                        bool rowRelative = expression3.RowRelative;
                        bool columnRelative = expression3.ColumnRelative;
                        if ((baseRow >= 0) || !rowRelative)
                        {
                            if ((baseColumn >= 0) || !columnRelative)
                            {
                                int row = expression3.Row + (rowRelative ? baseRow : 0);
                                int column = expression3.Column + (columnRelative ? baseColumn : 0);
                                int rowCount = expression3.RowCount;
                                int columnCount = expression3.ColumnCount;
                                if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                                {
                                    row -= rowRelative ? shift.RowShift : 0;
                                    column -= columnRelative ? shift.ColumnShift : 0;
                                }
                                if (shift.ContainsSource(externalSheet, row, column, rowCount, columnCount))
                                {
                                    row += shift.RowShift;
                                    column += shift.ColumnShift;
                                }
                                else if (shift.ContainsTarget(externalSheet, row, column, rowCount, columnCount))
                                {
                                    expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                                }
                                row -= rowRelative ? baseRow : 0;
                                column -= columnRelative ? baseColumn : 0;
                                // With no resize step on this path, only a moved corner counts as
                                // a change.
                                if ((row != expression3.Row) || (column != expression3.Column))
                                {
                                    if (expr is FarPoint.CalcEngine.ExternalCellExpression)
                                    {
                                        expression = new FarPoint.CalcEngine.ExternalCellExpression(expression3.Source, row, column, rowRelative, columnRelative);
                                    }
                                    else if (expr is FarPoint.CalcEngine.ExternalRangeExpression)
                                    {
                                        expression = new FarPoint.CalcEngine.ExternalRangeExpression(expression3.Source, row, column, rowCount, columnCount, rowRelative, columnRelative);
                                    }
                                }
                                return expression;
                            }
                        }
                        if (((baseRow >= 0) || !rowRelative) && (baseColumn == -1))
                        {
                            int row = expression3.Row + (rowRelative ? baseRow : 0);
                            int rowCount = expression3.RowCount;
                            if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                            {
                                row -= rowRelative ? shift.RowShift : 0;
                            }
                            if (shift.ContainsSource(externalSheet, row, -1, rowCount, -1))
                            {
                                row += shift.RowShift;
                            }
                            else if (shift.ContainsTarget(externalSheet, row, -1, rowCount, -1))
                            {
                                expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                            }
                            row -= rowRelative ? baseRow : 0;
                            if (row != expression3.Row)
                            {
                                if (expr is FarPoint.CalcEngine.ExternalCellExpression)
                                {
                                    expression = new FarPoint.CalcEngine.ExternalCellExpression(expression3.Source, row, expression3.Column, rowRelative, columnRelative);
                                }
                                else if (expr is FarPoint.CalcEngine.ExternalRangeExpression)
                                {
                                    expression = new FarPoint.CalcEngine.ExternalRangeExpression(expression3.Source, row, expression3.Column, rowCount, expression3.ColumnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                        else if ((baseRow == -1) && ((baseColumn >= 0) || !columnRelative))
                        {
                            int column = expression3.Column + (columnRelative ? baseColumn : 0);
                            int columnCount = expression3.ColumnCount;
                            if (shift.ContainsTarget(sheet, baseRow, baseColumn, 1, 1))
                            {
                                column -= columnRelative ? shift.ColumnShift : 0;
                            }
                            if (shift.ContainsSource(externalSheet, -1, column, -1, columnCount))
                            {
                                column += shift.ColumnShift;
                            }
                            else if (shift.ContainsTarget(externalSheet, -1, column, -1, columnCount))
                            {
                                expression = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                            }
                            column -= columnRelative ? baseColumn : 0;
                            if (column != expression3.Column)
                            {
                                if (expr is FarPoint.CalcEngine.ExternalCellExpression)
                                {
                                    expression = new FarPoint.CalcEngine.ExternalCellExpression(expression3.Source, expression3.Row, column, rowRelative, columnRelative);
                                }
                                else if (expr is FarPoint.CalcEngine.ExternalRangeExpression)
                                {
                                    expression = new FarPoint.CalcEngine.ExternalRangeExpression(expression3.Source, expression3.Row, column, expression3.RowCount, columnCount, rowRelative, columnRelative);
                                }
                            }
                        }
                    }
                }
                else if (expr is FarPoint.CalcEngine.ParenthesesExpression)
                {
                    FarPoint.CalcEngine.ParenthesesExpression expression4 = (FarPoint.CalcEngine.ParenthesesExpression) expr;
                    // Wrappers are rebuilt only when their inner expression comes back as a
                    // different instance, so an untouched tree is shared rather than copied.
                    FarPoint.CalcEngine.Expression expression8 = this.AdjustExpression(sheet, baseRow, baseColumn, expression4.Arg, shift);
                    if (expression8 != expression4.Arg)
                    {
                        expression = new FarPoint.CalcEngine.ParenthesesExpression(expression8);
                    }
                }
                else if (expr is FarPoint.CalcEngine.UnaryOperatorExpression)
                {
                    FarPoint.CalcEngine.UnaryOperatorExpression expression5 = (FarPoint.CalcEngine.UnaryOperatorExpression) expr;
                    FarPoint.CalcEngine.Expression expression9 = this.AdjustExpression(sheet, baseRow, baseColumn, expression5.Arg, shift);
                    if (expression9 != expression5.Arg)
                    {
                        // The operator is kept and only the argument is replaced.
                        expression = new FarPoint.CalcEngine.UnaryOperatorExpression(expression5.Operator, expression9);
                    }
                }
                else if (expr is FarPoint.CalcEngine.BinaryOperatorExpression)
                {
                    FarPoint.CalcEngine.BinaryOperatorExpression expression6 = (FarPoint.CalcEngine.BinaryOperatorExpression) expr;
                    FarPoint.CalcEngine.Expression expression10 = this.AdjustExpression(sheet, baseRow, baseColumn, expression6.Arg0, shift);
                    // Both operands are adjusted before the test, so the second is processed even
                    // when the first already changed.
                    FarPoint.CalcEngine.Expression expression11 = this.AdjustExpression(sheet, baseRow, baseColumn, expression6.Arg1, shift);
                    if ((expression10 != expression6.Arg0) || (expression11 != expression6.Arg1))
                    {
                        expression = new FarPoint.CalcEngine.BinaryOperatorExpression(expression6.Operator, expression10, expression11);
                    }
                }
                else if (expr is FarPoint.CalcEngine.MultiRangeExpression)
                {
                    FarPoint.CalcEngine.MultiRangeExpression expression7 = (FarPoint.CalcEngine.MultiRangeExpression) expr;
                    // Both ends of a multi-range are adjusted independently, and the pair is
                    // rebuilt if either end changed.
                    FarPoint.CalcEngine.Expression expression12 = this.AdjustExpression(sheet, baseRow, baseColumn, expression7.FirstReference, shift);
                    FarPoint.CalcEngine.Expression expression13 = this.AdjustExpression(sheet, baseRow, baseColumn, expression7.LastReference, shift);
                    if ((expression12 != expression7.FirstReference) || (expression13 != expression7.LastReference))
                    {
                        expression = new FarPoint.CalcEngine.MultiRangeExpression(expression12, expression13);
                    }
                }
                else if (expr is FarPoint.CalcEngine.FunctionExpression)
                {
                    FarPoint.CalcEngine.FunctionExpression expression14 = (FarPoint.CalcEngine.FunctionExpression) expr;
                    // args stays null until the first argument that changes. A call with no
                    // changed argument therefore allocates nothing and returns expr.
                    FarPoint.CalcEngine.Expression[] args = null;
                    for (int i = 0; i < expression14.ArgCount; i++)
                    {
                        FarPoint.CalcEngine.Expression expression15 = this.AdjustExpression(sheet, baseRow, baseColumn, expression14.GetArg(i), shift);
                        if (expression15 != expression14.GetArg(i))
                        {
                            // At the first change the array is allocated, filled at that index
                            // only, and the scan stops.
                            args = new FarPoint.CalcEngine.Expression[expression14.ArgCount];
                            args[i] = expression15;
                            break;
                        }
                    }
                    if (args != null)
                    {
                        // Every slot still null is filled by adjusting its argument, including the
                        // ones before the first change that the scan had already checked.
                        for (int j = 0; j < expression14.ArgCount; j++)
                        {
                            if (args[j] == null)
                            {
                                args[j] = this.AdjustExpression(sheet, baseRow, baseColumn, expression14.GetArg(j), shift);
                            }
                        }
                        // A call that holds a resolved Function object is rebuilt with that
                        // object; otherwise it is rebuilt by FunctionName.
                        if (expression14.Function == null)
                        {
                            expression = new FarPoint.CalcEngine.FunctionExpression(expression14.FunctionName, args);
                        }
                        else
                        {
                            expression = new FarPoint.CalcEngine.FunctionExpression(expression14.Function, args);
                        }
                    }
                }
                return expression;
            }

            /// <summary>
            /// Rewrites references affected when rowCount by columnCount cells move from the source
            /// position on sourceSheet to the target position on targetSheet. Names are adjusted
            /// with no base position, so only the absolute directions of their references move, and
            /// a fully relative reference stays as it is. Dependents of changed names are marked
            /// dirty. Then the pending-cell, pending-row and pending-column queues are drained, and
            /// each queued formula is adjusted from its own position.
            /// </summary>
            internal void ShiftReferences(DefaultSheetDataModel sourceSheet, int sourceRow, int sourceColumn, DefaultSheetDataModel targetSheet, int targetRow, int targetColumn, int rowCount, int columnCount)
            {
                // One RangeShift describes the move for every AdjustExpression call that follows.
                DefaultSheetDataModel.RangeShift shift = new DefaultSheetDataModel.RangeShift(sourceSheet, sourceRow, sourceColumn, targetSheet, targetRow, targetColumn, rowCount, columnCount);
                // Holds the custom dependents of the current named formula and is cleared after
                // each name.
                List<global::CalcLink> list = new List<global::CalcLink>();
                foreach (DictionaryEntry entry in this.cells)
                {
                    global::NameDefinition name = (global::NameDefinition) entry.Value;
                    // Global names have no position, hence base -1, -1.
                    FarPoint.CalcEngine.Expression expression = this.AdjustExpression(null, -1, -1, name.Expression, shift);
                    if (expression != name.Expression)
                    {
                        // Cell, row and column dependents of a changed name are marked dirty
                        // before ReplaceNameFormula stores its new formula.
                        if (name.cellDependents != null)
                        {
                            foreach (global::CellCalc cell in name.cellDependents)
                            {
                                this.MarkDirtyCell(cell);
                            }
                        }
                        if (name.rowDependents != null)
                        {
                            foreach (global::RowCalc rowCalc in name.rowDependents)
                            {
                                this.MarkDirtyRow(rowCalc);
                            }
                        }
                        if (name.columnDependents != null)
                        {
                            foreach (global::ColumnCalc columnCalc in name.columnDependents)
                            {
                                this.MarkDirtyColumn(columnCalc);
                            }
                        }
                        this.ReplaceNameFormula(name, expression);
                    }
                    // Assigned even when nothing changed, in which case the same instance is
                    // stored again.
                    name.Expression = expression;
                }
                // Named formulas from AllNamedFormulas get the same treatment, and their custom
                // dependents are collected as well.
                foreach (global::NameDefinition name2 in this.AllNamedFormulas)
                {
                    FarPoint.CalcEngine.Expression expression2 = this.AdjustExpression(null, -1, -1, name2.Expression, shift);
                    if (expression2 != name2.Expression)
                    {
                        if (name2.cellDependents != null)
                        {
                            foreach (global::CellCalc cell2 in name2.cellDependents)
                            {
                                this.MarkDirtyCell(cell2);
                            }
                        }
                        if (name2.rowDependents != null)
                        {
                            foreach (global::RowCalc rowCalc2 in name2.rowDependents)
                            {
                                this.MarkDirtyRow(rowCalc2);
                            }
                        }
                        if (name2.columnDependents != null)
                        {
                            foreach (global::ColumnCalc columnCalc2 in name2.columnDependents)
                            {
                                this.MarkDirtyColumn(columnCalc2);
                            }
                        }
                        if (name2.customDependents != null)
                        {
                            foreach (global::CalcLink link in name2.customDependents)
                            {
                                list.Add(link);
                            }
                        }
                    }
                    // Release runs while the name still holds the old expression, and
                    // RegisterFormula runs after the new one is stored. For an unchanged name the
                    // list is empty and both loops do nothing.
                    foreach (global::CalcLink link2 in list)
                    {
                        link2.Sheet.ReleaseFormula(link2.Index, true);
                    }
                    name2.Expression = expression2;
                    foreach (global::CalcLink link3 in list)
                    {
                        link3.Sheet.RegisterFormula(link3.Index, true);
                    }
                    list.Clear();
                }
                // Each queued cell with its own expression is adjusted using its row and column as
                // base. A cell without one that lies in a row or column holding a formula goes to
                // CollectRangeCells as a 1 by 1 range. RemovePendingCell must take off the head.
                while (this.cellFixups != null)
                {
                    DefaultSheetDataModel cellSheet = this.cellFixups.SheetModel;
                    int cellRow = this.cellFixups.Row;
                    int cellColumn = this.cellFixups.Column;
                    FarPoint.CalcEngine.Expression expression3 = (FarPoint.CalcEngine.Expression) cellSheet.CellExpressions[cellRow, cellColumn];
                    if (expression3 != null)
                    {
                        cellSheet.ApplyCellExpression(cellRow, cellColumn, this.AdjustExpression(cellSheet, cellRow, cellColumn, expression3, shift));
                    }
                    else if ((cellSheet.rowFormulas2[cellRow] != null) || (cellSheet.columnFormulas2[cellColumn] != null))
                    {
                        cellSheet.CollectRangeCells(cellRow, cellColumn, 1, 1);
                    }
                    this.RemovePendingCell(this.cellFixups);
                }
                // Queued row formulas use the row as base and no column base. References with a
                // relative column therefore move only in the row direction.
                while (this.dirtyRows != null)
                {
                    DefaultSheetDataModel rowSheet = this.dirtyRows.Sheet;
                    int rowIndex = this.dirtyRows.RowIndex;
                    FarPoint.CalcEngine.Expression expression4 = (FarPoint.CalcEngine.Expression) rowSheet.rowFormulas2[rowIndex];
                    if (expression4 != null)
                    {
                        rowSheet.SetRowExpression(rowIndex, this.AdjustExpression(rowSheet, rowIndex, -1, expression4, shift));
                    }
                    this.RemovePendingRow(this.dirtyRows);
                }
                // Queued column formulas use no row base and the column index as base. The loop
                // ends once RemovePendingColumn has removed every head.
                while (this.columnFixups != null)
                {
                    DefaultSheetDataModel columnSheet = this.columnFixups.SheetModel;
                    int columnIndex = this.columnFixups.Column;
                    FarPoint.CalcEngine.Expression expression5 = (FarPoint.CalcEngine.Expression) columnSheet.columnFormulas2[columnIndex];
                    if (expression5 != null)
                    {
                        columnSheet.SetColumnExpression(columnIndex, this.AdjustExpression(columnSheet, -1, columnIndex, expression5, shift));
                    }
                    this.RemovePendingColumn(this.columnFixups);
                }
            }
        }
    }
}
