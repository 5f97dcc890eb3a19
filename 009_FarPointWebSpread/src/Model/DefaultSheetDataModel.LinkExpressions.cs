/*
 * Keeps the sheet's formula dependency graph. LinkExpression walks a parsed formula and registers
 * the formula's owner (a cell, row or column calc) as a listener on every cell, row, column, range
 * or name the formula reads. UnlinkExpression walks the same tree and removes those registrations.
 * The Link/Unlink*Expressions methods drive these walks over blocks of the sparse cell, row and
 * column formula stores, while the AddXxxToDirty helpers queue formulas or their listeners with
 * calcController for recalculation. An owner position uses -1 for the axis it lacks, and unlinking
 * recomputes every target from that position, so a link must be undone with the same position and
 * expression.
 */
using System.Runtime.Serialization;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
    {
        /// <summary>
        /// Queues each row formula whose row lies in [row, row + rowCount) with calcController. For
        /// example, row 3 with rowCount 2 checks only rows 3 and 4. The sparse rowFormulas store is
        /// walked with FirstNonEmptyIndex/NextNonEmptyIndex, so empty rows cost nothing. The scan
        /// ends when the store returns -1 or the next stored index passes the end of the block.
        /// </summary>
        private void AddRowsToDirty(int row, int rowCount)
        {
            // The first stored row at or after row; -1 when nothing is stored from there on.
            int rowIndex = rowFormulas.FirstNonEmptyIndex(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                // A stored slot can still hold null; only slots with an actual formula get a
                // RowCalc and are queued.
                if (rowFormulas[rowIndex] != null)
                {
                    // Passes true, unlike the lookups further down that pass false and then test
                    // for null, so the row being queued has a RowCalc to hand to AddDirtyRow.
                    RowCalc rowCalc = GetRowCalc(rowIndex, true);
                    calcController.AddDirtyRow(rowCalc);
                }
                rowIndex = rowFormulas.NextNonEmptyIndex(rowIndex);
            }
        }

        /// <summary>
        /// Column counterpart of AddRowsToDirty. It queues each column formula stored in [column,
        /// column + columnCount) with calcController, walking the sparse columnFormulas store and
        /// stopping at -1 or past the block end.
        /// </summary>
        private void AddColumnsToDirty(int column, int columnCount)
        {
            int columnIndex = columnFormulas.FirstNonEmptyIndex(column);
            while (columnIndex != -1 && columnIndex < column + columnCount)
            {
                if (columnFormulas[columnIndex] != null)
                {
                    ColumnCalc columnCalc = GetColumnCalc(columnIndex, true);
                    calcController.AddDirtyColumn(columnCalc);
                }
                columnIndex = columnFormulas.NextNonEmptyIndex(columnIndex);
            }
        }

        /// <summary>
        /// Marks dirty everything that listens to the block of cells. Four sources are asked in
        /// turn: column calcs in the block (once per row of the block), row calcs in the block
        /// (once per column), the cell calcs stored inside the block, and the shared ranges calc.
        /// For example, block (2, 1, 3, 2) asks each column calc at column 1 or 2 about rows 2, 3
        /// and 4.
        /// </summary>
        private void AddCellDependentsToDirty(int row, int column, int rowCount, int columnCount)
        {
            // Only columns that already have a ColumnCalc are visited; columnCalcTable is sparse
            // and the scan ends at -1 or past column + columnCount.
            int columnIndex = columnCalcTable.FirstNonEmptyIndex(column);
            while (columnIndex != -1 && columnIndex < column + columnCount)
            {
                // Passes false so no calc is created only to be notified; a missing calc has no
                // listeners to mark.
                ColumnCalc columnCalc = GetColumnCalc(columnIndex, false);
                if (columnCalc != null)
                {
                    // This loop is dense: every row of the block is passed to the column calc,
                    // even rows with no data. Its cost therefore grows with rowCount for every
                    // listened column.
                    for (int index = row; index < row + rowCount; ++index)
                        columnCalc.AddListenersToDirty(index);
                }
                columnIndex = columnCalcTable.NextNonEmptyIndex(columnIndex);
            }
            // Same walk for row calcs in the row range. Each row calc is given every column index
            // of the block.
            int rowIndex = rowCalcTable.FirstNonEmptyIndex(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                RowCalc rowCalc = GetRowCalc(rowIndex, false);
                if (rowCalc != null)
                {
                    for (int index = column; index < column + columnCount; ++index)
                        rowCalc.AddListenersToDirty(index);
                }
                rowIndex = rowCalcTable.NextNonEmptyIndex(rowIndex);
            }
            // Cell calcs are walked sparsely, row by row and then column by column within each
            // row. Each walk stops at -1 or at the first index outside the block.
            int cellRow = cellCalcTable.FirstNonEmptyRow(row);
            while (cellRow != -1 && cellRow < row + rowCount)
            {
                int cellColumn = cellCalcTable.FirstNonEmptyColumnInRow(cellRow, column);
                while (cellColumn != -1 && cellColumn < column + columnCount)
                {
                    // Again false: cells without a CellCalc are skipped rather than created.
                    CellCalc cellCalc = GetCellCalc(cellRow, cellColumn, false);
                    if (cellCalc != null)
                        cellCalc.AddListenersToDirty();
                    cellColumn = cellCalcTable.NextNonEmptyColumnInRow(cellRow, cellColumn);
                }
                cellRow = cellCalcTable.NextNonEmptyRow(cellRow);
            }
            // rangesCalc only exists once a range listener has been added through
            // GetRangesCalc(true) during linking. Until then there is nothing to notify, and the
            // method returns here.
            if (rangesCalc == null)
                return;
            rangesCalc.AddListenersToDirty(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// The loop starts at row 0, not at row. Every RowCalc from the top of the sheet through
        /// the last row of the block is asked to mark its listeners, with -1 in place of a column
        /// index. For example, row 10 with rowCount 2 visits rows 0 to 11. Rows without a RowCalc
        /// are skipped because of the false argument.
        /// </summary>
        private void AddRowDependentsToDirty(int row, int rowCount)
        {
            for (int index = 0; index < row + rowCount; ++index)
            {
                RowCalc rowCalc = GetRowCalc(index, false);
                if (rowCalc != null)
                    rowCalc.AddListenersToDirty(-1);
            }
        }

        /// <summary>
        /// Column counterpart of AddRowDependentsToDirty. It visits columns 0 through column +
        /// columnCount - 1, and each existing ColumnCalc is asked with -1 in place of a row index.
        /// </summary>
        private void AddColumnDependentsToDirty(int column, int columnCount)
        {
            for (int index = 0; index < column + columnCount; ++index)
            {
                ColumnCalc columnCalc = GetColumnCalc(index, false);
                if (columnCalc != null)
                    columnCalc.AddListenersToDirty(-1);
            }
        }

        /// <summary>
        /// Calls IncrementDelay on each existing CellCalc in the block. A row or column of -1 means
        /// the whole axis and replaces the passed count with RowCount or ColumnCount. For example,
        /// (-1, 2, 5, 1) covers rows 0 to RowCount - 1 of column 2, and the 5 is ignored.
        /// </summary>
        internal void IncrementDelay(int row, int column, int rowCount, int columnCount)
        {
            // Whole-column form: start at row 0 and span every current row.
            if (row == -1)
            {
                row = 0;
                rowCount = RowCount;
            }
            // Whole-row form: start at column 0 and span every current column.
            if (column == -1)
            {
                column = 0;
                columnCount = ColumnCount;
            }
            // A dense double loop: every position is looked up, so the cost is rowCount *
            // columnCount even when few cells have calcs.
            for (int index1 = row; index1 < row + rowCount; ++index1)
            {
                for (int index2 = column; index2 < column + columnCount; ++index2)
                {
                    // False keeps this from creating CellCalcs; positions without one are left
                    // alone.
                    CellCalc cellCalc = GetCellCalc(index1, index2, false);
                    if (cellCalc != null)
                        cellCalc.IncrementDelay();
                }
            }
        }

        /// <summary>
        /// Reverse of IncrementDelay, with the same -1 handling and the same dense walk. Given the
        /// same arguments, it visits the same CellCalcs, as long as no calc in the block was
        /// created or removed in between.
        /// </summary>
        internal void DecrementDelay(int row, int column, int rowCount, int columnCount)
        {
            if (row == -1)
            {
                row = 0;
                rowCount = RowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = ColumnCount;
            }
            for (int index1 = row; index1 < row + rowCount; ++index1)
            {
                for (int index2 = column; index2 < column + columnCount; ++index2)
                {
                    CellCalc cellCalc = GetCellCalc(index1, index2, false);
                    if (cellCalc != null)
                        cellCalc.DecrementDelay();
                }
            }
        }

        /// <summary>
        /// Decides whether a reference is tracked by one entry in the ranges calc instead of a
        /// listener on each referenced cell. The threshold is strictly more than 127. A block of 10
        /// rows by 13 columns (130 cells) uses the range, while 127 rows by 1 column does not.
        /// </summary>
        private bool ShouldUseRange(int row, int column, int rowCount, int columnCount)
        {
            // Row -1 marks a whole-column reference, so only the number of columns is compared.
            // Columns A:B (columnCount 2) stay per column, while more than 127 whole columns go to
            // the range.
            if (row == -1)
                return columnCount > 127;
            // Column -1 marks a whole-row reference, so only the number of rows is compared.
            if (column == -1)
                return rowCount > 127;
            // For an ordinary block, the cell count is compared.
            return rowCount * columnCount > 127;
        }

        /// <summary>
        /// Registers the owner at (row, column) as a listener on what expr reads. Both values at 0
        /// or above give a cell formula, column -1 a row formula, and row -1 a column formula.
        /// Relative references are resolved against the owner's position. Sub-expressions are
        /// handled by recursion: operators, function arguments, the formula behind a name, and both
        /// ends of a multi-range. Constants and any other kinds link nothing.
        /// </summary>
        internal void LinkExpression(int row, int column, Expression expr, bool includeNames)
        {
            // Parentheses add no dependencies, so any number of nested parentheses is stripped
            // before the kind of expression is tested.
            while (expr is ParenthesesExpression)
            {
                ParenthesesExpression parenthesesExpression = (ParenthesesExpression) expr;
                expr = parenthesesExpression.Arg;
            }
            if (expr is ReferenceExpression)
            {
                ReferenceExpression referenceExpression = (ReferenceExpression) expr;
                // Cell formula owner: both of its coordinates are known, so relative rows and
                // columns can both be resolved here.
                if (0 <= row && 0 <= column)
                {
                    // allRows is true only for an absolute row of -1, meaning the reference covers
                    // whole columns. A relative row of -1 means one row above the owner, so it
                    // leaves allRows false.
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    // Relative offsets are added to the owner's position; absolute values stay as
                    // written. For example, an owner at (5, 2) with a relative Row of -1 reads row
                    // 4, while an absolute Row of 7 stays at row 7.
                    int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                    int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // The owner's CellCalc is created if missing, because it is the object that
                    // every registration below points at.
                    CellCalc cellCalc = GetCellCalc(row, column, true);
                    // This check comes before the shape tests. A block of more than 127 cells, or
                    // more than 127 whole rows or whole columns, becomes a single ranges-calc
                    // entry. The ranges calc receives the resolved start, which is -1 on an axis
                    // the reference spans entirely.
                    if (ShouldUseRange(rowIndex, colIndex, rowCount, colCount))
                    {
                        GetRangesCalc(true).AddCellListener(rowIndex, colIndex, rowCount, colCount, cellCalc);
                        return;
                    }
                    // Plain block: each referenced cell gets its own listener. Passing true
                    // creates CellCalcs even for empty referenced cells, so a later change there
                    // can reach the owner. For example, A1:C4 makes 12 registrations.
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                CellCalc cellCalc2 = GetCellCalc(index1, index2, true);
                                if (cellCalc2 != null)
                                    cellCalc2.AddCellListener(cellCalc);
                            }
                        }
                        return;
                    }
                    // Whole rows (allColumns without allRows): each referenced row's RowCalc
                    // listens for the owner, rather than each cell in those rows.
                    if (!allRows)
                    {
                        if (allColumns)
                        {
                            for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                            {
                                RowCalc rowCalc = GetRowCalc(index, true);
                                if (rowCalc != null)
                                    rowCalc.AddCellListener(cellCalc);
                            }
                            return;
                        }
                    }
                    // Whole columns (allRows without allColumns): each referenced column's
                    // ColumnCalc gets the listener.
                    if (allRows && !allColumns)
                    {
                        for (int index = colIndex; index < colIndex + colCount; ++index)
                        {
                            ColumnCalc columnCalc = GetColumnCalc(index, true);
                            if (columnCalc != null)
                                columnCalc.AddCellListener(cellCalc);
                        }
                        return;
                    }
                }
                else if (0 <= row && column == -1)
                {
                    // Row formula owner. It has no column of its own, so colIndex keeps Column as
                    // written, and that value is an offset when ColumnRelative is set. There is no
                    // threshold check in this branch, and only block and whole-row shapes are
                    // linked.
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                    int colIndex = referenceExpression.Column;
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // The owner is the RowCalc of the formula's row, created if missing.
                    RowCalc rowCalc = GetRowCalc(row, true);
                    // Block reference from a row formula: each block position is handled
                    // separately, depending on whether its column is relative.
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                // With a relative column there is no fixed cell to watch. The
                                // listener goes on the referenced row's RowCalc together with the
                                // negated column offset; an offset of 2 is passed as -2. Each
                                // column of the block adds its own registration on that same
                                // RowCalc.
                                if (referenceExpression.ColumnRelative)
                                {
                                    RowCalc rowCalc2 = GetRowCalc(index1, true);
                                    if (rowCalc2 != null)
                                        rowCalc2.AddRowListener(rowCalc, -index2);
                                }
                                else
                                {
                                    // An absolute column names a fixed cell, so that cell's
                                    // CellCalc (created if missing) gets the row listener.
                                    CellCalc cellCalc = GetCellCalc(index1, index2, true);
                                    if (cellCalc != null)
                                        cellCalc.AddRowListener(rowCalc);
                                }
                            }
                        }
                        return;
                    }
                    // Whole-row reference: each referenced RowCalc gets the owner as a row
                    // listener, with no offset.
                    if (!allRows)
                    {
                        if (allColumns)
                        {
                            for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                            {
                                RowCalc rowCalc2 = GetRowCalc(index, true);
                                if (rowCalc2 != null)
                                    rowCalc2.AddRowListener(rowCalc);
                            }
                            return;
                        }
                    }
                }
                else if (row == -1 && 0 <= column)
                {
                    // Column formula owner, mirroring the row case. rowIndex keeps Row as written
                    // (an offset when RowRelative is set), while the column is resolved against
                    // the owner's column. Only block and whole-column shapes are linked here.
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    int rowIndex = referenceExpression.Row;
                    int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // The owner is the ColumnCalc of the formula's column, created if missing.
                    ColumnCalc columnCalc = GetColumnCalc(column, true);
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                // With a relative row, the listener goes on the referenced
                                // column's ColumnCalc with the negated row offset; an offset of 3
                                // is passed as -3. Each row of the block adds one registration.
                                if (referenceExpression.RowRelative)
                                {
                                    ColumnCalc columnCalc2 = GetColumnCalc(index2, true);
                                    if (columnCalc2 != null)
                                        columnCalc2.AddColumnListener(columnCalc, -index1);
                                }
                                else
                                {
                                    // An absolute row names a fixed cell, and its CellCalc takes
                                    // the column listener.
                                    CellCalc cellCalc = GetCellCalc(index1, index2, true);
                                    if (cellCalc != null)
                                        cellCalc.AddColumnListener(columnCalc);
                                }
                            }
                        }
                        return;
                    }
                    // Whole-column reference: each referenced ColumnCalc listens for the owning
                    // column.
                    if (allRows && !allColumns)
                    {
                        for (int index = colIndex; index < colIndex + colCount; ++index)
                        {
                            ColumnCalc columnCalc2 = GetColumnCalc(index, true);
                            if (columnCalc2 != null)
                                columnCalc2.AddColumnListener(columnCalc);
                        }
                        return;
                    }
                }
            }
            else if (expr is ExternalReferenceExpression)
            {
                // A reference into another sheet follows the same shapes and the same threshold.
                // The referenced cells, rows, columns and ranges belong to the model that
                // calcController finds for Source, while the owner calcs stay in this model. When
                // no model is found, nothing is linked.
                ExternalReferenceExpression referenceExpression = (ExternalReferenceExpression) expr;
                DefaultSheetDataModel findExternalDataModel = calcController.FindExternalDataModel(referenceExpression.Source);
                if (findExternalDataModel != null)
                {
                    if (0 <= row && 0 <= column)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                        int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        // The owner CellCalc is taken from this model, and the threshold test uses
                        // the same resolved values as a local reference.
                        CellCalc cellCalc = GetCellCalc(row, column, true);
                        if (ShouldUseRange(rowIndex, colIndex, rowCount, colCount))
                        {
                            // The range entry is made in the other sheet's ranges calc, because
                            // that is where changes to the referenced cells are noticed.
                            findExternalDataModel.GetRangesCalc(true).AddCellListener(rowIndex, colIndex, rowCount, colCount, cellCalc);
                            return;
                        }
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    // The referenced cells are created, if missing, in the other
                                    // sheet's model.
                                    CellCalc cellCalc2 = findExternalDataModel.GetCellCalc(index1, index2, true);
                                    if (cellCalc2 != null)
                                        cellCalc2.AddCellListener(cellCalc);
                                }
                            }
                            return;
                        }
                        if (!allRows)
                        {
                            if (allColumns)
                            {
                                for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                                {
                                    RowCalc rowCalc = findExternalDataModel.GetRowCalc(index, true);
                                    if (rowCalc != null)
                                        rowCalc.AddCellListener(cellCalc);
                                }
                                return;
                            }
                        }
                        if (allRows && !allColumns)
                        {
                            for (int index = colIndex; index < colIndex + colCount; ++index)
                            {
                                ColumnCalc columnCalc = findExternalDataModel.GetColumnCalc(index, true);
                                if (columnCalc != null)
                                    columnCalc.AddCellListener(cellCalc);
                            }
                            return;
                        }
                    }
                    else if (0 <= row && column == -1)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                        int colIndex = referenceExpression.Column;
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        // The owning RowCalc lives in this model; the referenced rows and cells
                        // below come from the other sheet.
                        RowCalc rowCalc = GetRowCalc(row, true);
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    if (referenceExpression.ColumnRelative)
                                    {
                                        // Same negated column offset as a local row formula, but
                                        // registered on the other sheet's RowCalc.
                                        RowCalc rowCalc2 = findExternalDataModel.GetRowCalc(index1, true);
                                        if (rowCalc2 != null)
                                            rowCalc2.AddRowListener(rowCalc, -index2);
                                    }
                                    else
                                    {
                                        CellCalc cellCalc = findExternalDataModel.GetCellCalc(index1, index2, true);
                                        if (cellCalc != null)
                                            cellCalc.AddRowListener(rowCalc);
                                    }
                                }
                            }
                            return;
                        }
                        if (!allRows)
                        {
                            if (allColumns)
                            {
                                for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                                {
                                    RowCalc rowCalc2 = findExternalDataModel.GetRowCalc(index, true);
                                    if (rowCalc2 != null)
                                        rowCalc2.AddRowListener(rowCalc);
                                }
                                return;
                            }
                        }
                    }
                    else if (row == -1 && 0 <= column)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row;
                        int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        // The owning ColumnCalc lives in this model; the referenced columns and
                        // cells come from the other sheet.
                        ColumnCalc columnCalc = GetColumnCalc(column, true);
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    if (referenceExpression.RowRelative)
                                    {
                                        // Same negated row offset as a local column formula,
                                        // registered on the other sheet's ColumnCalc.
                                        ColumnCalc columnCalc2 = findExternalDataModel.GetColumnCalc(index2, true);
                                        if (columnCalc2 != null)
                                            columnCalc2.AddColumnListener(columnCalc, -index1);
                                    }
                                    else
                                    {
                                        CellCalc cellCalc = findExternalDataModel.GetCellCalc(index1, index2, true);
                                        if (cellCalc != null)
                                            cellCalc.AddColumnListener(columnCalc);
                                    }
                                }
                            }
                            return;
                        }
                        if (allRows && !allColumns)
                        {
                            for (int index = colIndex; index < colIndex + colCount; ++index)
                            {
                                ColumnCalc columnCalc2 = findExternalDataModel.GetColumnCalc(index, true);
                                if (columnCalc2 != null)
                                    columnCalc2.AddColumnListener(columnCalc);
                            }
                            return;
                        }
                    }
                }
            }
            else if (expr is NameExpression)
            {
                NameExpression nameExpression = (NameExpression) expr;
                // A name defined on this model is looked up first. Otherwise the shared
                // undefinedNames table in calcController is checked by name.
                NameCalc nameCalc = GetCustomNameCalc(nameExpression.Name);
                if (nameCalc == null)
                {
                    nameCalc = (NameCalc) calcController.undefinedNames[nameExpression.Name];
                    if (nameCalc == null)
                    {
                        // An unknown name gets a new NameCalc stored under its name. Later links
                        // and unlinks of the same name then find this one object instead of making
                        // another.
                        nameCalc = new NameCalc(calcController, nameExpression.Name);
                        calcController.undefinedNames.Add(nameCalc.Name, nameCalc);
                    }
                }
                if (nameCalc != null)
                {
                    // The name's formula is linked with the owner's row and column, so relative
                    // references inside it resolve against the formula using the name. A null
                    // Expression matches no branch and links nothing.
                    LinkExpression(row, column, nameCalc.Expression, includeNames);
                    // With includeNames, the owner also listens to the NameCalc itself, in
                    // addition to the cells behind the name.
                    if (includeNames)
                    {
                        // The owner's kind again comes from which coordinate is -1, and only one
                        // listener kind is added before returning.
                        if (row >= 0 && column >= 0)
                        {
                            CellCalc cellCalc = GetCellCalc(row, column, true);
                            nameCalc.AddCellListener(cellCalc);
                            return;
                        }
                        if (row >= 0 && column == -1)
                        {
                            RowCalc rowCalc = GetRowCalc(row, true);
                            nameCalc.AddRowListener(rowCalc);
                            return;
                        }
                        if (row == -1 && column >= 0)
                        {
                            ColumnCalc columnCalc = GetColumnCalc(column, true);
                            nameCalc.AddColumnListener(columnCalc);
                            return;
                        }
                    }
                }
            }
            else if (expr is MultiRangeExpression)
            {
                // A range known once evaluated ($A$1:A5, Data!$A$1:A5) is followed at its two ends, the
                // last on the first's sheet, so a change of rows or columns at or before either end
                // adjusts it.
                MultiRangeExpression m = (MultiRangeExpression) expr;
                LinkExpression(row, column, m.FirstReference, includeNames);
                LinkExpression(row, column, LastEndOnFirstSheet(m), includeNames);
            }
            else if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression operatorExpression = (UnaryOperatorExpression) expr;
                // A unary operator depends on exactly what its operand depends on.
                LinkExpression(row, column, operatorExpression.Arg, includeNames);
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression operatorExpression = (BinaryOperatorExpression) expr;
                // Both operands are linked, left then right.
                LinkExpression(row, column, operatorExpression.Arg0, includeNames);
                LinkExpression(row, column, operatorExpression.Arg1, includeNames);
            }
            else
            {
                // Constants and any other expression kinds fall through here and add no listener.
                if (!(expr is FunctionExpression))
                    return;
                FunctionExpression functionExpression = (FunctionExpression) expr;
                FunctionInfo function = functionExpression.Function;
                int argCount = functionExpression.ArgCount;
                for (int index = 0; index < argCount; ++index)
                {
                    // Arguments whose values the function ignores are skipped, so changes to them
                    // never trigger this formula. When Function is null, every argument is linked.
                    if (function == null || !function.IgnoresValues(index))
                        LinkExpression(row, column, functionExpression.GetArg(index), includeNames);
                }
            }
        }

        /// <summary>
        /// The last end of a range whose corners differ in kind, on its first end's sheet
        /// (Data!$A$1:A5 ends at Data!A5).
        /// </summary>
        private static Expression LastEndOnFirstSheet(MultiRangeExpression m)
        {
            // A new cell reference is built only when the first end is an external cell and the
            // last is a plain cell. It copies the last end's row, column and both relative flags
            // onto the first end's Source. In all other cases the last end is returned unchanged.
            ExternalCellExpression x = m.FirstReference as ExternalCellExpression;
            CellExpression z = m.LastReference as CellExpression;
            // A new object is built on each call, so linking and unlinking each get their own copy
            // made from the same fields.
            return x != null && z != null ? new ExternalCellExpression(x.Source, z.Row, z.Column, z.RowRelative, z.ColumnRelative) : m.LastReference;
        }

        /// <summary>
        /// Mirror of LinkExpression: it walks the same tree and removes the registrations. Every
        /// target index is recomputed from row, column and expr, so only the same owner position
        /// and expression used for linking reach the same calcs. A different position resolves
        /// relative references elsewhere and leaves the original listeners in place.
        /// </summary>
        internal void UnlinkExpression(int row, int column, Expression expr, bool includeNames)
        {
            while (expr is ParenthesesExpression)
            {
                ParenthesesExpression parenthesesExpression = (ParenthesesExpression) expr;
                expr = parenthesesExpression.Arg;
            }
            if (expr is ReferenceExpression)
            {
                ReferenceExpression referenceExpression = (ReferenceExpression) expr;
                if (0 <= row && 0 <= column)
                {
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                    int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // Passes true even though this is a removal, so unlinking can create a
                    // CellCalc that did not exist before.
                    CellCalc target = GetCellCalc(row, column, true);
                    // Same threshold as linking, so the removal goes to the ranges calc exactly
                    // when the link did, provided rowIndex, colIndex and the counts are unchanged.
                    if (ShouldUseRange(rowIndex, colIndex, rowCount, colCount))
                    {
                        GetRangesCalc(true).RemoveCellListener(rowIndex, colIndex, rowCount, colCount, target);
                        return;
                    }
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                // Referenced cells are fetched with true, so missing CellCalcs are
                                // created only to have a listener removed.
                                CellCalc cellCalc = GetCellCalc(index1, index2, true);
                                if (cellCalc != null)
                                    cellCalc.RemoveCellListener(target);
                            }
                        }
                        return;
                    }
                    if (!allRows)
                    {
                        if (allColumns)
                        {
                            for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                            {
                                // Whole-row reference: the owner is removed from each referenced
                                // RowCalc.
                                RowCalc rowCalc = GetRowCalc(index, true);
                                if (rowCalc != null)
                                    rowCalc.RemoveCellListener(target);
                            }
                            return;
                        }
                    }
                    if (allRows && !allColumns)
                    {
                        for (int index = colIndex; index < colIndex + colCount; ++index)
                        {
                            // Whole-column reference: the owner is removed from each referenced
                            // ColumnCalc.
                            ColumnCalc columnCalc = GetColumnCalc(index, true);
                            if (columnCalc != null)
                                columnCalc.RemoveCellListener(target);
                        }
                        return;
                    }
                }
                else if (0 <= row && column == -1)
                {
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                    int colIndex = referenceExpression.Column;
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // The owning RowCalc, fetched the same way as when linking.
                    RowCalc rowCalc1 = GetRowCalc(row, true);
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                if (referenceExpression.ColumnRelative)
                                {
                                    // The same negated column offset used when linking is passed,
                                    // so the matching registration can be found.
                                    RowCalc rowCalc2 = GetRowCalc(index1, true);
                                    if (rowCalc2 != null)
                                        rowCalc2.RemoveRowListener(rowCalc1, -index2);
                                }
                                else
                                {
                                    CellCalc cellCalc = GetCellCalc(index1, index2, true);
                                    if (cellCalc != null)
                                        cellCalc.RemoveRowListener(rowCalc1);
                                }
                            }
                        }
                        return;
                    }
                    if (!allRows)
                    {
                        if (allColumns)
                        {
                            for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                            {
                                RowCalc rowCalc2 = GetRowCalc(index, true);
                                if (rowCalc2 != null)
                                    rowCalc2.RemoveRowListener(rowCalc1);
                            }
                            return;
                        }
                    }
                }
                else if (row == -1 && 0 <= column)
                {
                    bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                    bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                    int rowIndex = referenceExpression.Row;
                    int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                    int rowCount = referenceExpression.RowCount;
                    int colCount = referenceExpression.ColumnCount;
                    // The owning ColumnCalc of a column formula.
                    ColumnCalc columnCalc = GetColumnCalc(column, true);
                    if (!allRows && !allColumns)
                    {
                        for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                        {
                            for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                            {
                                if (referenceExpression.RowRelative)
                                {
                                    // Removal by the negated row offset, mirroring the
                                    // registration.
                                    ColumnCalc columnCalc2 = GetColumnCalc(index2, true);
                                    if (columnCalc2 != null)
                                        columnCalc2.RemoveColumnListener(columnCalc, -index1);
                                }
                                else
                                {
                                    CellCalc cellCalc = GetCellCalc(index1, index2, true);
                                    if (cellCalc != null)
                                        cellCalc.RemoveColumnListener(columnCalc);
                                }
                            }
                        }
                        return;
                    }
                    if (allRows && !allColumns)
                    {
                        for (int index = colIndex; index < colIndex + colCount; ++index)
                        {
                            ColumnCalc columnCalc2 = GetColumnCalc(index, true);
                            if (columnCalc2 != null)
                                columnCalc2.RemoveColumnListener(columnCalc);
                        }
                        return;
                    }
                }
            }
            else if (expr is ExternalReferenceExpression)
            {
                ExternalReferenceExpression referenceExpression = (ExternalReferenceExpression) expr;
                // The other sheet is looked up again by Source. When it can't be found now,
                // nothing is removed from it.
                DefaultSheetDataModel findExternalDataModel = calcController.FindExternalDataModel(referenceExpression.Source);
                if (findExternalDataModel != null)
                {
                    if (0 <= row && 0 <= column)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                        int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        CellCalc target = GetCellCalc(row, column, true);
                        if (ShouldUseRange(rowIndex, colIndex, rowCount, colCount))
                        {
                            // Removal from the other sheet's ranges calc, matching where a large
                            // external reference was registered.
                            findExternalDataModel.GetRangesCalc(true).RemoveCellListener(rowIndex, colIndex, rowCount, colCount, target);
                            return;
                        }
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    CellCalc cellCalc = findExternalDataModel.GetCellCalc(index1, index2, true);
                                    if (cellCalc != null)
                                        cellCalc.RemoveCellListener(target);
                                }
                            }
                            return;
                        }
                        if (!allRows)
                        {
                            if (allColumns)
                            {
                                for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                                {
                                    RowCalc rowCalc = findExternalDataModel.GetRowCalc(index, true);
                                    if (rowCalc != null)
                                        rowCalc.RemoveCellListener(target);
                                }
                                return;
                            }
                        }
                        if (allRows && !allColumns)
                        {
                            for (int index = colIndex; index < colIndex + colCount; ++index)
                            {
                                ColumnCalc columnCalc = findExternalDataModel.GetColumnCalc(index, true);
                                if (columnCalc != null)
                                    columnCalc.RemoveCellListener(target);
                            }
                            return;
                        }
                    }
                    else if (0 <= row && column == -1)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
                        int colIndex = referenceExpression.Column;
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        // The owning RowCalc stays in this model, while the referenced calcs are
                        // fetched from the other sheet.
                        RowCalc rowCalc1 = GetRowCalc(row, true);
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    if (referenceExpression.ColumnRelative)
                                    {
                                        RowCalc rowCalc2 = findExternalDataModel.GetRowCalc(index1, true);
                                        if (rowCalc2 != null)
                                            rowCalc2.RemoveRowListener(rowCalc1, -index2);
                                    }
                                    else
                                    {
                                        CellCalc cellCalc = findExternalDataModel.GetCellCalc(index1, index2, true);
                                        if (cellCalc != null)
                                            cellCalc.RemoveRowListener(rowCalc1);
                                    }
                                }
                            }
                            return;
                        }
                        if (!allRows)
                        {
                            if (allColumns)
                            {
                                for (int index = rowIndex; index < rowIndex + rowCount; ++index)
                                {
                                    RowCalc rowCalc2 = findExternalDataModel.GetRowCalc(index, true);
                                    if (rowCalc2 != null)
                                        rowCalc2.RemoveRowListener(rowCalc1);
                                }
                                return;
                            }
                        }
                    }
                    else if (row == -1 && 0 <= column)
                    {
                        bool allRows = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
                        bool allColumns = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
                        int rowIndex = referenceExpression.Row;
                        int colIndex = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
                        int rowCount = referenceExpression.RowCount;
                        int colCount = referenceExpression.ColumnCount;
                        // The owning ColumnCalc stays in this model, while the referenced calcs
                        // are fetched from the other sheet.
                        ColumnCalc columnCalc = GetColumnCalc(column, true);
                        if (!allRows && !allColumns)
                        {
                            for (int index1 = rowIndex; index1 < rowIndex + rowCount; ++index1)
                            {
                                for (int index2 = colIndex; index2 < colIndex + colCount; ++index2)
                                {
                                    if (referenceExpression.RowRelative)
                                    {
                                        ColumnCalc columnCalc2 = findExternalDataModel.GetColumnCalc(index2, true);
                                        if (columnCalc2 != null)
                                            columnCalc2.RemoveColumnListener(columnCalc, -index1);
                                    }
                                    else
                                    {
                                        CellCalc cellCalc = findExternalDataModel.GetCellCalc(index1, index2, true);
                                        if (cellCalc != null)
                                            cellCalc.RemoveColumnListener(columnCalc);
                                    }
                                }
                            }
                            return;
                        }
                        if (allRows && !allColumns)
                        {
                            for (int index = colIndex; index < colIndex + colCount; ++index)
                            {
                                ColumnCalc columnCalc2 = findExternalDataModel.GetColumnCalc(index, true);
                                if (columnCalc2 != null)
                                    columnCalc2.RemoveColumnListener(columnCalc);
                            }
                            return;
                        }
                    }
                }
            }
            else if (expr is NameExpression)
            {
                NameExpression nameExpression = (NameExpression) expr;
                // Unlike linking, an unknown name gets no new NameCalc. If the name is neither
                // defined nor in undefinedNames, nothing is removed.
                NameCalc customNameCalc = GetCustomNameCalc(nameExpression.Name);
                if (customNameCalc == null)
                    customNameCalc = (NameCalc) calcController.undefinedNames[nameExpression.Name];
                if (customNameCalc != null)
                {
                    // The name's current Expression is unlinked. If the name's formula changed
                    // after linking, the references removed are those of the new formula.
                    UnlinkExpression(row, column, customNameCalc.Expression, includeNames);
                    // With includeNames, the owner is also taken off the NameCalc's own listener
                    // list, matching the extra listener added during linking.
                    if (includeNames)
                    {
                        if (row >= 0 && column >= 0)
                        {
                            CellCalc cellCalc = GetCellCalc(row, column, true);
                            customNameCalc.RemoveCellListener(cellCalc);
                            return;
                        }
                        if (row >= 0 && column == -1)
                        {
                            RowCalc rowCalc = GetRowCalc(row, true);
                            customNameCalc.RemoveRowListener(rowCalc);
                            return;
                        }
                        if (row == -1 && column >= 0)
                        {
                            ColumnCalc columnCalc = GetColumnCalc(column, true);
                            customNameCalc.RemoveColumnListener(columnCalc);
                            return;
                        }
                    }
                }
            }
            else if (expr is MultiRangeExpression)
            {
                // A range known once evaluated ($A$1:A5, Data!$A$1:A5) is followed at its two ends, the
                // last on the first's sheet, so a change of rows or columns at or before either end
                // adjusts it.
                MultiRangeExpression m = (MultiRangeExpression) expr;
                UnlinkExpression(row, column, m.FirstReference, includeNames);
                UnlinkExpression(row, column, LastEndOnFirstSheet(m), includeNames);
            }
            else if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression operatorExpression = (UnaryOperatorExpression) expr;
                // A unary operator's operand is unlinked in the same way it was linked.
                UnlinkExpression(row, column, operatorExpression.Arg, includeNames);
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression operatorExpression = (BinaryOperatorExpression) expr;
                UnlinkExpression(row, column, operatorExpression.Arg0, includeNames);
                // Both operands are unlinked, left then right, mirroring linking.
                UnlinkExpression(row, column, operatorExpression.Arg1, includeNames);
            }
            else
            {
                // Kinds with no dependencies return without removing anything.
                if (!(expr is FunctionExpression))
                    return;
                FunctionExpression functionExpression = (FunctionExpression) expr;
                FunctionInfo function = functionExpression.Function;
                int argCount = functionExpression.ArgCount;
                for (int index = 0; index < argCount; ++index)
                {
                    // The same IgnoresValues test as linking, so unlinking visits the same
                    // arguments as long as the function info behaves the same.
                    if (function == null || !function.IgnoresValues(index))
                        UnlinkExpression(row, column, functionExpression.GetArg(index), includeNames);
                }
            }
        }

        /// <summary>
        /// Links every stored cell formula in the block, each at its own position. cellFormulas is
        /// walked sparsely by row and then by column within each row; for example, (0, 0, 2, 3)
        /// visits only formulas stored in rows 0 to 1 and columns 0 to 2.
        /// </summary>
        internal void LinkCellExpressions(int row, int column, int rowCount, int columnCount, bool includeNames)
        {
            int rowIndex = cellFormulas.FirstNonEmptyRow(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                int columnIndex = cellFormulas.FirstNonEmptyColumnInRow(rowIndex, column);
                while (columnIndex != -1 && columnIndex < column + columnCount)
                {
                    // The stored value is cast to Expression, and the cell it came from becomes
                    // the owner position.
                    Expression expr = (Expression) cellFormulas[rowIndex, columnIndex];
                    LinkExpression(rowIndex, columnIndex, expr, includeNames);
                    columnIndex = cellFormulas.NextNonEmptyColumnInRow(rowIndex, columnIndex);
                }
                rowIndex = cellFormulas.NextNonEmptyRow(rowIndex);
            }
        }

        /// <summary>
        /// Links every stored row formula in [row, row + rowCount). Each one is linked with column
        /// -1, which marks its owner as a row.
        /// </summary>
        internal void LinkRowExpressions(int row, int rowCount, bool includeNames)
        {
            int rowIndex = rowFormulas.FirstNonEmptyIndex(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                Expression expr = (Expression) rowFormulas[rowIndex];
                LinkExpression(rowIndex, -1, expr, includeNames);
                rowIndex = rowFormulas.NextNonEmptyIndex(rowIndex);
            }
        }

        /// <summary>
        /// Links every stored column formula in [column, column + columnCount). Each one is linked
        /// with row -1, which marks its owner as a column.
        /// </summary>
        internal void LinkColumnExpressions(int column, int columnCount, bool includeNames)
        {
            int columnIndex = columnFormulas.FirstNonEmptyIndex(column);
            while (columnIndex != -1 && columnIndex < column + columnCount)
            {
                Expression expr = (Expression) columnFormulas[columnIndex];
                LinkExpression(-1, columnIndex, expr, includeNames);
                columnIndex = columnFormulas.NextNonEmptyIndex(columnIndex);
            }
        }

        /// <summary>
        /// Unlinks every stored cell formula in the block, in the same sparse order
        /// LinkCellExpressions uses. This must run while the stored formulas and their positions
        /// are still those that were linked.
        /// </summary>
        internal void UnlinkCellExpressions(int row, int column, int rowCount, int columnCount, bool includeNames)
        {
            int rowIndex = cellFormulas.FirstNonEmptyRow(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                int columnIndex = cellFormulas.FirstNonEmptyColumnInRow(rowIndex, column);
                while (columnIndex != -1 && columnIndex < column + columnCount)
                {
                    Expression expr = (Expression) cellFormulas[rowIndex, columnIndex];
                    UnlinkExpression(rowIndex, columnIndex, expr, includeNames);
                    columnIndex = cellFormulas.NextNonEmptyColumnInRow(rowIndex, columnIndex);
                }
                rowIndex = cellFormulas.NextNonEmptyRow(rowIndex);
            }
        }

        /// <summary>
        /// Unlinks each stored row formula in the range, with column -1 as its owner column.
        /// </summary>
        internal void UnlinkRowExpressions(int row, int rowCount, bool includeNames)
        {
            int rowIndex = rowFormulas.FirstNonEmptyIndex(row);
            while (rowIndex != -1 && rowIndex < row + rowCount)
            {
                Expression expr = (Expression) rowFormulas[rowIndex];
                UnlinkExpression(rowIndex, -1, expr, includeNames);
                rowIndex = rowFormulas.NextNonEmptyIndex(rowIndex);
            }
        }

        /// <summary>
        /// Unlinks each stored column formula in the range, with row -1 as its owner row.
        /// </summary>
        internal void UnlinkColumnExpressions(int column, int columnCount, bool includeNames)
        {
            int columnIndex = columnFormulas.FirstNonEmptyIndex(column);
            while (columnIndex != -1 && columnIndex < column + columnCount)
            {
                Expression expr = (Expression) columnFormulas[columnIndex];
                UnlinkExpression(-1, columnIndex, expr, includeNames);
                columnIndex = columnFormulas.NextNonEmptyIndex(columnIndex);
            }
        }

        /// <summary>
        /// Returns true when a SubtotalFunctionInfo occurs anywhere in the expression tree. The
        /// search looks through parentheses, operators, every function argument and the formulas
        /// behind names. It does not follow references into the cells they point at. A null
        /// expression, a constant or a plain reference gives false, as does a name with no formula.
        /// </summary>
        private bool IsSubtotal(Expression expr)
        {
            bool result = false;
            // Parentheses are stripped first, as in linking, so a wrapped subtotal call is still
            // found.
            while (expr is ParenthesesExpression)
            {
                ParenthesesExpression parenthesesExpression = (ParenthesesExpression) expr;
                expr = parenthesesExpression.Arg;
            }
            if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression operatorExpression = (UnaryOperatorExpression) expr;
                result = IsSubtotal(operatorExpression.Arg);
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression operatorExpression = (BinaryOperatorExpression) expr;
                // The || means the right operand is only searched when the left one has no
                // subtotal.
                result = IsSubtotal(operatorExpression.Arg0) || IsSubtotal(operatorExpression.Arg1);
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression functionExpression = (FunctionExpression) expr;
                // The function itself is tested first. Its arguments are searched only while
                // nothing has been found.
                result = functionExpression.Function is SubtotalFunctionInfo;
                // The whole loop is in its header: each step ORs in one argument's result, and the
                // condition stops the loop at the first true.
                for (int index = 0; !result && index < functionExpression.ArgCount; result |= IsSubtotal(functionExpression.GetArg(index)), ++index)
                    ;
            }
            else if (expr is NameExpression)
                result = IsSubtotal(GetCustomName(((NameExpression) expr).Name));
            return result;
        }

        /// <summary>
        /// Tests the formula stored at (row, column). If GetExpression yields null, no branch of
        /// IsSubtotal matches and the result is false.
        /// </summary>
        private bool IsSubtotal(int row, int column)
        {
            return IsSubtotal(GetExpression(row, column));
        }
    }
}
