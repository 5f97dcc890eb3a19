/*
 * Moves or swaps a block of cells, whole rows or whole columns within one sheet, answers which
 * rows and columns hold anything, and writes the model's content to XML. Cell content is kept in
 * parallel sparse stores: the value table, cell formulas, notes and tags, plus per-row formulas,
 * per-column formulas, aggregation types and column infos. Move and Swap use -1 as a row or column
 * index to mean "the whole span on that axis". They shift every store together, queue affected
 * formulas for adjustment, let the calc controller rewrite references, raise change events and
 * recalculate when automatic calculation is on. When a data view or list source is bound, values
 * go through GetValue and SetValue instead of the table. Serialize switches the calc controller to
 * R1C1 while it writes formulas and puts the caller's style back at the end.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;
using System.Xml;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Represents the data model for a sheet.
    /// </summary>
    /// <seealso cref="FarPoint.Web.Spread.Model.BaseSheetDataModel"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.IArraySupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.IDataKeySupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.IExpressionSupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.ICustomFunctionSupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.ISerializeSupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.ISerializeData"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.IUnboundRowSupport"/>
    /// <seealso cref="FarPoint.Web.Spread.Model.IDataSourceSupport"/>
    public partial class DefaultSheetDataModel : BaseSheetDataModel,
        IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport,
        IExpressionSupport, IExpressionSupport2,
        ICalculationSupport, IIterationSupport, 
        ICustomFunctionSupport, ICustomFunctionSupport2, 
        ICustomNameSupport, ICustomNameSupport2,
        ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData,
        IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport,
        IAggregationSupport, INameSupport, IItemTypeSupport
    {
        /// <summary>
        /// Passing -1 for both fromRow and toRow moves whole columns, and -1 for both fromColumn
        /// and toColumn moves whole rows; the count on that axis is then not range-checked. If only
        /// one of a pair is -1, the range check throws ArgumentException, because -1 is below zero.
        /// For example, Move(-1, 2, -1, 5, 0, 3) moves columns 2 to 4 onto columns 5 to 7, across
        /// all rows.
        /// </summary>
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // The caller's arguments, including any -1 markers, are kept because the -1 branches
            // below overwrite the working copies. The calc controller and the change events need
            // the original form.
            int origRow = fromRow;
            int origCol = fromColumn;
            int origTargetRow = toRow;
            int origTargetCol = toColumn;
            int origRowCount = rowCount;
            int origColCount = columnCount;

            // Set only for a whole-column move, so that the bound-data path also moves the column
            // infos along with the values.
            bool moveColumns = false;

            // Both the source block and the target block must lie inside the sheet. For example,
            // with 10 rows, fromRow 8 and rowCount 3 gives 11 > 10, which throws.
            if ((fromRow != -1) || (toRow != -1))
            {
                if ((0 > fromRow) || (fromRow + rowCount > this.RowCount) ||
                    (0 > toRow) || (toRow + rowCount > this.RowCount) ||
                    (0 > rowCount))
                {
                    throw new ArgumentException();
                }
            }

            // The same bounds rule applied to columns against ColumnCount.
            if ((fromColumn != -1) || (toColumn != -1))
            {
                if ((0 > fromColumn) || (fromColumn + columnCount > this.ColumnCount) ||
                    (0 > toColumn) || (toColumn + columnCount > this.ColumnCount) ||
                    (0 > columnCount))
                {
                    throw new ArgumentException();
                }
            }

            // With no table there is nothing to move. An explicit row or column range with a count
            // below 1 is also a silent no-op, while a -1 axis may carry any count.
            if ((null == table) || ((0 <= fromRow) && (1 > rowCount)) || ((0 <= fromColumn) && (1 > columnCount)))
            {
                return;
            }
            // Moving a block onto itself changes nothing, so no events are raised and no
            // recalculation runs.
            if ((fromRow == toRow) && (fromColumn == toColumn))
            {
                return;
            }

            // move dependent formulas

            if (fromRow == -1)
            {
                // Expressions in both the vacated columns and the destination columns are unlinked
                // before the column formulas are moved. Their dependents are queued, so references
                // can be re-resolved after the move.
                UnlinkColumnExpressions(fromColumn, columnCount, true);
                UnlinkColumnExpressions(toColumn, columnCount, true);
                AddDependentsToAdjust(fromRow, fromColumn, rowCount, columnCount);
                AddDependentsToAdjust(toRow, toColumn, rowCount, columnCount);
                // Column-level formulas and aggregation types travel with their columns. Per-row
                // stores are left alone in a column move.
                SparseArray.Move(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount);
                SparseArray.Move(columnAggTypes, fromColumn, columnAggTypes, toColumn, columnCount);
                AddColumnsToAdjust(fromColumn, columnCount);
                AddColumnsToAdjust(toColumn, columnCount);
                // From here on the move is treated as an explicit block spanning every row. For
                // example, a three-column move becomes rows 0 to rowCount-1 by those three
                // columns, so the shared cell-level code below handles it.
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                moveColumns = true;
            }

            if (fromColumn == -1)
            {
                UnlinkRowExpressions(fromRow, rowCount, true);
                UnlinkRowExpressions(toRow, rowCount, true);
                AddDependentsToAdjust(fromRow, fromColumn, rowCount, columnCount);
                AddDependentsToAdjust(toRow, toColumn, rowCount, columnCount);
                SparseArray.Move(rowFormulas, fromRow, rowFormulas, toRow, rowCount);
                AddRowsToAdjust(fromRow, rowCount);
                AddRowsToAdjust(toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.columnCount;
            }

            // Bound data cannot be relocated inside the table, so values are read through GetValue
            // and written back through SetValue.
            if ((GetDataView() != null) || (GetListSource() != null))
            {
                // The whole source block is buffered first, so an overlapping target cannot
                // overwrite source values that have not been read yet.
                SparseMatrix temp = new SparseMatrix(rowCount, columnCount);
                for (int row = fromRow; row < fromRow+rowCount; row++)
                {
                    for (int col = fromColumn; col < fromColumn+columnCount; col++)
                    {
                        temp[row-fromRow, col-fromColumn] = GetValue(row, col);
                    }
                }
                // Clears the source range before writing. Because the target is written
                // afterwards, any overlap ends up holding the moved values, not blanks.
                if ((0 <= fromRow) && (fromRow < this.rowCount) && (0 <= fromColumn) && (fromColumn < this.columnCount))
                {
                    ClearData(fromRow, fromColumn, rowCount, columnCount);
                }
                // Column infos are moved only after the values have been read and the source
                // cleared, so each read used the old column mapping.
                if (moveColumns)
                {
                    SparseArray.Move(columns, fromColumn, columns, toColumn, columnCount);
                }
                // Each buffered value is written at the same offset from the target corner. For
                // example, the source cell (fromRow+1, fromColumn+2) lands on (toRow+1,
                // toColumn+2).
                for (int row = fromRow; row < fromRow + rowCount; row++)
                {
                    for (int col = fromColumn; col < fromColumn + columnCount; col++)
                    {
                        object value = temp[row - fromRow, col - fromColumn];
                        // A value the target column cannot take (a bad argument, a format mismatch
                        // or a data-layer error) is skipped for that cell only, so the rest of the
                        // block still moves.
                        try
                        {
                            SetValue(toRow + row - fromRow, toColumn + col - fromColumn, value);
                        }
                        catch (ArgumentException)
                        {
                        }
                        catch (FormatException)
                        {
                        }
                        catch (DataException)
                        {
                        }
                    }
                }
            }
            else
            {
                // Unbound data is moved inside the table. The zero check matters when a whole-row
                // or whole-column move runs on a sheet whose other axis is empty.
                if ((rowCount != 0) && (columnCount != 0))
                {
                    // MoveRange takes inclusive end coordinates. For example, fromRow 2 with
                    // rowCount 3 gives a last row of 2+3-1 = 4.
                    table.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }
            }

            // Cell expressions at both the old and the new location are unlinked, and their
            // dependents are queued, before the formula store is shifted. Otherwise stale links
            // would point at moved cells.
            UnlinkCellExpressions(fromRow, fromColumn, rowCount, columnCount, true);
            UnlinkCellExpressions(toRow, toColumn, rowCount, columnCount, true);
            AddDependentsToAdjust(fromRow, fromColumn, rowCount, columnCount);
            AddDependentsToAdjust(toRow, toColumn, rowCount, columnCount);

            if ((rowCount != 0) && (columnCount != 0))
            {
                // Formulas, notes and tags are moved with the same inclusive range as the values,
                // so everything attached to a cell stays together.
                cellFormulas.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellnotes.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                celltags.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            }

            // adjust formulas

            AddCellsToAdjust(fromRow, fromColumn, rowCount, columnCount);
            // Both areas are queued, and then the controller rewrites references using the
            // original arguments. A whole-row or whole-column move therefore still reaches it as
            // -1 markers, not as an expanded block.
            AddCellsToAdjust(toRow, toColumn, rowCount, columnCount);
            calcController.AdjustFormulasOnMove(this, origRow, origCol, this, origTargetRow, origTargetCol, origRowCount, origColCount);

            // Listeners are told about both the source and the target area, again in terms of the
            // caller's original arguments.
            FireChanged(origRow, origCol, origRowCount, origColCount);
            FireChanged(origTargetRow, origTargetCol, origRowCount, origColCount);

            // Formulas are only recomputed right away when automatic calculation is on; otherwise
            // the queued adjustments wait for a later calculation.
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// Exchanges two equal-sized blocks, whole rows or whole columns, using the same -1
        /// convention and bounds checks as Move. Unlike Move, overlapping blocks make the call
        /// return without change, and nothing is cleared, because every cell in both areas gets a
        /// new value.
        /// </summary>
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            int origRow = fromRow;
            int origCol = fromColumn;
            int origTargetRow = toRow;
            int origTargetCol = toColumn;
            int origRowCount = rowCount;
            int origColCount = columnCount;

            // Set only for a whole-column swap, so that column infos are exchanged on the
            // bound-data path.
            bool swapColumns = false;

            if ((fromRow != -1) || (toRow != -1))
            {
                if ((0 > fromRow) || (fromRow + rowCount > this.RowCount) ||
                    (0 > toRow) || (toRow + rowCount > this.RowCount) ||
                    (0 > rowCount))
                {
                    throw new ArgumentException();
                }
            }

            if ((fromColumn != -1) || (toColumn != -1))
            {
                if ((0 > fromColumn) || (fromColumn + columnCount > this.ColumnCount) ||
                    (0 > toColumn) || (toColumn + columnCount > this.ColumnCount) ||
                    (0 > columnCount))
                {
                    throw new ArgumentException();
                }
            }

            if ((null == table) || ((0 <= fromRow) && (1 > rowCount)) || ((0 <= fromColumn) && (1 > columnCount)))
            {
                return;
            }
            if ((fromRow == toRow) && (fromColumn == toColumn))
            {
                return;
            }

            // move dependent formulas

            // Overlapping blocks cannot be swapped, so the call returns with nothing else done.
            // The check reads -1 as the whole span, so it runs before the -1 branches below
            // unlink expressions or exchange row or column formulas.
            int checkRow = (fromRow == -1) ? 0 : fromRow;
            int checkTargetRow = (toRow == -1) ? 0 : toRow;
            int checkRowCount = (fromRow == -1) ? this.rowCount : rowCount;
            int checkCol = (fromColumn == -1) ? 0 : fromColumn;
            int checkTargetCol = (toColumn == -1) ? 0 : toColumn;
            int checkColCount = (fromColumn == -1) ? this.columnCount : columnCount;
            // Both tests together detect any overlap on both axes at once. For example, rows 0 to
            // 4 and rows 3 to 7 over the same columns: 0 <= 3 < 0+5 holds on rows, and the columns
            // match, so nothing is swapped.
            if ((checkCol <= checkTargetCol) && (checkTargetCol < checkCol + checkColCount) &&
                (checkRow <= checkTargetRow) && (checkTargetRow < checkRow + checkRowCount))
            {
                return;
            }
            if ((checkTargetCol <= checkCol) && (checkCol < checkTargetCol + checkColCount) &&
                (checkTargetRow <= checkRow) && (checkRow < checkTargetRow + checkRowCount))
            {
                return;
            }

            // Whole-column swap: expressions in both column sets are unlinked, and dependents of
            // both are queued with -1 as the row marker. Then column formulas and aggregation
            // types are exchanged before the block is widened to every row.
            if (fromRow == -1)
            {
                UnlinkColumnExpressions(fromColumn, columnCount, true);
                UnlinkColumnExpressions(toColumn, columnCount, true);
                AddDependentsToAdjust(-1, fromColumn, -1, columnCount);
                AddDependentsToAdjust(-1, toColumn, -1, columnCount);
                SparseArray.Swap(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount);
                SparseArray.Swap(columnAggTypes, fromColumn, columnAggTypes, toColumn, columnCount);
                AddColumnsToAdjust(fromColumn, columnCount);
                AddColumnsToAdjust(toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                swapColumns = true;
            }

            // Whole-row swap: the same steps for row formulas, after which the block is widened to
            // every column.
            if (fromColumn == -1)
            {
                UnlinkRowExpressions(fromRow, rowCount, true);
                UnlinkRowExpressions(toRow, rowCount, true);
                AddDependentsToAdjust(fromRow, -1, rowCount, -1);
                AddDependentsToAdjust(toRow, -1, rowCount, -1);
                SparseArray.Swap(rowFormulas, fromRow, rowFormulas, toRow, rowCount);
                AddRowsToAdjust(fromRow, rowCount);
                AddRowsToAdjust(toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.columnCount;
            }

            // For bound data, both blocks are read in full before any write. Otherwise writing one
            // side would destroy values still needed for the other.
            if ((GetDataView() != null) || (GetListSource() != null))
            {
                // Both buffers have the same dimensions because the two blocks have the same size
                // by contract. Index [r, c] in each is the offset from that block's corner.
                object[,] temp = new object[rowCount, columnCount];
                object[,] swap = new object[rowCount, columnCount];
                for (int row = fromRow; row < fromRow + rowCount; row++)
                {
                    for (int col = fromColumn; col < fromColumn + columnCount; col++)
                    {
                        temp[row - fromRow, col - fromColumn] = GetValue(row, col);
                        swap[row - fromRow, col - fromColumn] = GetValue(toRow + row - fromRow, toColumn + col - fromColumn);
                    }
                }
                // Column infos are exchanged after the reads, so each value was read under its
                // original column mapping.
                if (swapColumns)
                {
                    SparseArray.Swap(columns, fromColumn, columns, toColumn, columnCount);
                }
                // Each pair of cells is written crosswise: the source value goes to the target
                // cell and the saved target value goes to the source cell. No exceptions are
                // caught here, unlike in Move.
                for (int row = fromRow; row < fromRow + rowCount; row++)
                {
                    for (int col = fromColumn; col < fromColumn + columnCount; col++)
                    {
                        SetValue(toRow + row - fromRow, toColumn + col - fromColumn, temp[row - fromRow, col - fromColumn]);
                        SetValue(row, col, swap[row - fromRow, col - fromColumn]);
                    }
                }
            }
            else
            {
                // Unbound values are exchanged inside the table, with the same inclusive
                // end-coordinate form as MoveRange.
                table.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            }

            // Cell expressions in both areas are unlinked and their dependents queued before
            // formulas, notes and tags are exchanged. The exchange is needed so that everything
            // attached to a cell follows its value.
            UnlinkCellExpressions(fromRow, fromColumn, rowCount, columnCount, true);
            UnlinkCellExpressions(toRow, toColumn, rowCount, columnCount, true);
            AddDependentsToAdjust(fromRow, fromColumn, rowCount, columnCount);
            AddDependentsToAdjust(toRow, toColumn, rowCount, columnCount);
            cellFormulas.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellnotes.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            celltags.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);

            // adjust formulas

            AddCellsToAdjust(fromRow, fromColumn, rowCount, columnCount);
            AddCellsToAdjust(toRow, toColumn, rowCount, columnCount);
            // The controller gets the caller's original arguments, with any -1 markers intact, to
            // rewrite references for a swap.
            calcController.AdjustFormulasOnSwap(this, origRow, origCol, this, origTargetRow, origTargetCol, origRowCount, origColCount);

            FireChanged(origRow, origCol, origRowCount, origColCount);
            FireChanged(origTargetRow, origTargetCol, origRowCount, origColCount);

            // As in Move, the sheet is recomputed right away only under automatic calculation.
            if (calcController.AutoCalculation)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// A row counts as used if its bound data row has any non-null, non-DBNull value in a
        /// mapped column, or if any sparse store holds something for it. Any column formula or
        /// aggregation type marks every row as used.
        /// </summary>
        public override bool IsRowUsed(int row)
        {
            // A model row with no data row behind it (-1) skips the bound-data check and falls
            // through to the sparse stores.
            int dataRow = GetDataRowFromModelRow(row);
            if (dataRow != -1)
            {
                object value;
                // A DataRowView is tried first; if there is none, the row is read as an item of a
                // list source through its property descriptors.
                DataRowView drv = GetDataRow(dataRow);
                int columnCount = this.ColumnCount;
                if (drv == null)
                {
                    // A list item's columns are read by property index. Data columns outside the
                    // item's property count are ignored, not treated as errors.
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        object item = listSource[dataRow];
                        if (item != null)
                        {
                            // Properties are looked up once per item and then indexed by the
                            // mapped data column for each model column.
                            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(item);
                            for (int col = 0; col < columnCount; col++)
                            {
                                int dataColumn = GetDataColumnFromModelColumn(col);
                                if ((0 <= dataColumn) && (dataColumn < pdc.Count))
                                {
                                    value = pdc[dataColumn].GetValue(item);
                                    if (value != null && value != DBNull.Value)
                                        return true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Row-view columns are read by data-column index. Model columns that map to -1
                    // have no bound field and are skipped.
                    for (int col = 0; col < columnCount; col++)
                    {
                        int dataColumn = GetDataColumnFromModelColumn(col);
                        if (dataColumn != -1)
                        {
                            value = drv[dataColumn];
                            if (value != null && value != DBNull.Value)
                                return true;
                        }
                    }
                }
            }

            // Column formulas and aggregation types apply down their whole column, so having
            // either one makes every row used, whatever the row index.
            if (columnFormulas.DataLength > 0)
                return true;
            if (columnAggTypes.DataLength > 0)
                return true;
            // Only rows inside the model's range are checked against the row formulas and the four
            // cell stores. Any used entry in any of them is enough.
            if ((0 <= row) && (row < rowCount))
            {
                if (rowFormulas[row] != null ||
                    table.GetRowUsed(row) > 0 ||
                    celltags.GetRowUsed(row) > 0 ||
                    cellnotes.GetRowUsed(row) > 0 ||
                    cellFormulas.GetRowUsed(row) > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the smallest row after the given one that has either a bound data row or content
        /// in any of the four cell stores, or -1 if there is none. Passing -1 starts the search at
        /// row 0.
        /// </summary>
        public override int NextNonEmptyRow(int row)
        {
            int nextNonEmptyRow = -1;
            // In bound mode, rowIndexes maps model rows to data rows, with -1 meaning unbound. The
            // first mapped row after the given one is the starting candidate.
            if (dataSource != null)
            {
                for (int modelRow = row + 1; modelRow < rowIndexes.Count; modelRow++)
                {
                    if ((int)rowIndexes[modelRow] != -1)
                    {
                        nextNonEmptyRow = modelRow;
                        break;
                    }
                }
            }
            // Row -1 is allowed here so that a scan can start before the first row; rows outside
            // the model skip the cell stores.
            if ((-1 <= row) && (row < rowCount))
            {
                int[] rows = new int[] { -1, -1, -1, -1 };
                rows[0] = table.NextNonEmptyRow(row);
                rows[1] = celltags.NextNonEmptyRow(row);
                rows[2] = cellnotes.NextNonEmptyRow(row);
                rows[3] = cellFormulas.NextNonEmptyRow(row);
                // Takes the minimum over all candidates while ignoring -1. For example, a data
                // candidate of 6 with table 5, tags -1, notes 9 and formulas 7 gives 5.
                for (int i = 0; i < 4; i++)
                {
                    if (rows[i] != -1)
                    {
                        if ((nextNonEmptyRow == -1) || (rows[i] < nextNonEmptyRow))
                        {
                            nextNonEmptyRow = rows[i];
                        }
                    }
                }
            }
            return nextNonEmptyRow;
        }

        /// <summary>
        /// Returns the first column after the given one that holds bound data or cell-store content
        /// in that row, or -1. With row -1, the header level is searched instead, using column
        /// formulas and aggregation types.
        /// </summary>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            int nextNonEmptyColumn = -1;
            int dataRow = GetDataRowFromModelRow(row);
            if (dataRow != -1)
            {
                object value;
                DataRowView drv = GetDataRow(dataRow);
                int modelColumnCount = this.ColumnCount;
                // The same data-row lookup as IsRowUsed, but the scan starts at column+1 and stops
                // at the first non-empty field.
                if (drv == null)
                {
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        object item = listSource[dataRow];
                        if (item != null)
                        {
                            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(item);
                            // Out-of-range property indexes are skipped, so a list item with fewer
                            // properties than mapped columns does not throw here.
                            for (int col = column + 1; col < modelColumnCount; col++)
                            {
                                int dataColumn = GetDataColumnFromModelColumn(col);
                                if ((0 <= dataColumn) && (dataColumn < pdc.Count))
                                {
                                    value = pdc[dataColumn].GetValue(item);
                                    if (value != null && value != DBNull.Value)
                                    {
                                        nextNonEmptyColumn = col;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int col = column + 1; col < modelColumnCount; col++)
                    {
                        int dataColumn = GetDataColumnFromModelColumn(col);
                        if (dataColumn != -1)
                        {
                            value = drv[dataColumn];
                            if (value != null && value != DBNull.Value)
                            {
                                nextNonEmptyColumn = col;
                                break;
                            }
                        }
                    }
                }
            }

            // For row -1 the result comes only from the column-level stores; any result from the
            // bound-data scan is replaced.
            if (row == -1)
            {
                nextNonEmptyColumn = column + 1;
                nextNonEmptyColumn = columnFormulas.NextNonEmptyIndex(nextNonEmptyColumn);
                nextNonEmptyColumn = Math.Min(nextNonEmptyColumn, columnAggTypes.NextNonEmptyIndex(column + 1));
            }
            else if ((0 <= row) && (row < rowCount) && (-1 <= column) && (column < columnCount))
            {
                // As in NextNonEmptyRow, the smallest non -1 column from the four cell stores wins
                // over the bound-data candidate.
                int[] columns = new int[] { -1, -1, -1, -1 };
                columns[0] = table.NextNonEmptyColumnInRow(row, column);
                columns[1] = celltags.NextNonEmptyColumnInRow(row, column);
                columns[2] = cellnotes.NextNonEmptyColumnInRow(row, column);
                columns[3] = cellFormulas.NextNonEmptyColumnInRow(row, column);
                for (int i = 0; i < 4; i++)
                {
                    if (columns[i] != -1)
                    {
                        if ((nextNonEmptyColumn == -1) || (columns[i] < nextNonEmptyColumn))
                        {
                            nextNonEmptyColumn = columns[i];
                        }
                    }
                }
            }

            return nextNonEmptyColumn;
        }

        /// <summary>
        /// Writes the model with its data source included.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            return Serialize(w, true);
        }

        /// <summary>
        /// The caller must have a start element open with no content written yet, because the first
        /// writes are attributes on that element. The output order is: size attributes, settings,
        /// data binding, calculation settings, sheet name, row indexes, custom functions, named
        /// expressions, columns, rows and cells.
        /// </summary>
        public bool Serialize(XmlTextWriter w, bool saveDataSource)
        {
            bool hasCustomFunctions = false;
            bool hasNamedExpressions = false;
            int rows, cols;
            object value;
            ColumnInfo ci = new ColumnInfo();
            // The caller's reference style is saved here and restored before returning. Formulas
            // are written in R1C1 while the style written to the output is the saved one.
            ReferenceStyle refStyle = calcController.ReferenceStyle;
            Parser parser = new Parser();
            // R1C1 text is relative to the cell being written, which is why every Unparse call
            // below is given the owning row and column.
            calcController.ReferenceStyle = FarPoint.Web.Spread.Model.ReferenceStyle.R1C1;

            rows = this.RowCount;
            cols = this.ColumnCount;
            // Counts are formatted with the invariant culture so the XML reads the same on any
            // server locale; the same holds for the booleans and numbers below.
            w.WriteAttributeString("rows", rows.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("columns", cols.ToString(CultureInfo.InvariantCulture));

            w.WriteElementString("AutoCalculation", this.calcController.AutoCalculation.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AutoGenerateColumns", this.autoGenerateColumns.ToString(CultureInfo.InvariantCulture));

            // datasource

            if (saveDataSource)
            {
                // The data source is written only when the caller asks for it, while DataMember,
                // DataKeyField and ItemType are written whenever they are set.
                if (DataSource != null)
                {
                    Serializer.SerializeObject(DataSource, "DataSource", w);
                }
            }
            if (DataMember != null && DataMember.Length > 0)
            {
                Serializer.SerializeString(DataMember, "DataMember", w);
            }
            if (DataKeyField != null)
            {
                Serializer.SerializeObject(DataKeyField, "DataKeyField", w);
            }
            if (ItemType != null)
            {
                // The item type is stored as the assembly's full name and the type's full name
                // joined by a colon.
                w.WriteElementString("ItemType", ItemType.Assembly.FullName + ":" + ItemType.FullName);
            }

            // calculation settings

            Serializer.SerializeEnum(refStyle, "ReferenceStyle", w);
            w.WriteElementString("Iteration", this.Iteration.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MaximumIterations", this.MaximumIterations.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MaximumChange", this.MaximumChange.ToString(CultureInfo.InvariantCulture));

            // sheet name

            if (Name != null && Name.Length > 0)
            {
                w.WriteElementString("SheetName", Name);
            }

            // row indexes

            if (this.rowIndexes.Count > 0)
            {
                // The model-row to data-row map is kept so that the bound row order can be
                // rebuilt.
                Serializer.SerializeObject(this.rowIndexes, "RowIndexes", w);
            }

            // custom functions

            if (this.calcController.customFunctions.Count > 0)
            {
                // Only functions the serializer can handle are written. The wrapper element opens
                // lazily, so no empty CustomFunctions element is written when none qualify.
                foreach (FarPoint.CalcEngine.FunctionInfo info in this.calcController.customFunctions.Values)
                {
                    if (Serializer.CanSerializeObject(info))
                    {
                        if (!hasCustomFunctions)
                        {
                            w.WriteStartElement("CustomFunctions");
                            hasCustomFunctions = true;
                        }
                        Serializer.SerializeObject(info, "CustomFunction", w);
                    }
                }
                if (hasCustomFunctions)
                {
                    w.WriteEndElement();
                }
            }

            // named expressions

            if (this.calcController.customNames.Count > 0)
            {
                // Names are copied into an array first, and each value is fetched as text relative
                // to cell (0, 0).
                string[] names = new string[this.calcController.customNames.Count];
                this.calcController.customNames.Keys.CopyTo(names, 0);
                for (int i = 0; i < names.Length; i++)
                {
                    // Entries with an empty name or an empty expression text are skipped; as with
                    // functions, the wrapper element is opened only on the first entry written.
                    string value2 = GetCustomName(names[i], 0, 0);

                    if (names[i] != null && names[i].Length > 0 && value2 != null && value2.Length > 0)
                    {
                        if (!hasNamedExpressions)
                        {
                            w.WriteStartElement("NamedExpressions");
                            hasNamedExpressions = true;
                        }
                        w.WriteStartElement("NamedExpression");
                        Serializer.SerializeString(names[i], "Name", w);
                        Serializer.SerializeString(GetCustomName(names[i], 0, 0), "Value", w);
                        w.WriteEndElement();
                    }
                }
                if (hasNamedExpressions)
                {
                    w.WriteEndElement();
                }
            }

            // Walks every column index that has a formula, a column info or an aggregation type,
            // in ascending order, writing one Column element for each.
            if (this.columnFormulas.DataLength > 0 || this.columns.DataLength > 0 || this.columnAggTypes.DataLength > 0)
            {
                int prev, nextIndex1, nextIndex2, nextIndex3;
                int index = -1;
                w.WriteStartElement("Columns");
                // Each pass restarts all three searches from the last written index, so the three
                // sparse arrays are merged without missing or repeating an index.
                do
                {
                    prev = index;
                    nextIndex1 = columnFormulas.NextNonNullIndex(ref prev);
                    prev = index;
                    nextIndex2 = columns.NextNonNullIndex(ref prev);
                    prev = index;
                    nextIndex3 = columnAggTypes.NextNonNullIndex(ref prev);

                    // The smallest non -1 of the three candidates becomes the next index. For
                    // example, formulas 4, infos 2 and agg types -1 give 2; the next pass then
                    // searches after 2. If all three are -1, the loop ends.
                    if (nextIndex1 != -1 && nextIndex2 != -1)
                    {
                        index = Math.Min(nextIndex1, nextIndex2);
                    }
                    else if (nextIndex1 != -1)
                    {
                        index = nextIndex1;
                    }
                    else
                    {
                        index = nextIndex2;
                    }
                    if (nextIndex3 != -1)
                    {
                        if (index != -1)
                        {
                            index = Math.Min(index, nextIndex3);
                        }
                        else
                        {
                            index = nextIndex3;
                        }
                    }

                    if (index != -1)
                    {
                        w.WriteStartElement("Column");
                        w.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));

                        // An aggregation type of None is treated as absent and is not written.
                        if (columnAggTypes[index] != null && (AggregationType)columnAggTypes[index] != AggregationType.None)
                        {
                            Serializer.SerializeEnum((AggregationType)columnAggTypes[index], "ColumnAggType", w);
                        }

                        value = columnFormulas[index];
                        if (value is Expression)
                        {
                            // A column formula is unparsed with row 0 and that column as its base
                            // cell.
                            Serializer.SerializeString(parser.Unparse((Expression)value, 0, index, true), "Formula", w);
                        }

                        // Column infos keep the column name and data type only when they are set;
                        // the type uses the same assembly-and-name form as ItemType.
                        value = columns[index];
                        if (value is ColumnInfo)
                        {
                            ci = (ColumnInfo)value;
                            w.WriteStartElement("ColumnInfo");
                            if (ci.ColumnName != null && ci.ColumnName.Length > 0)
                            {
                                Serializer.SerializeString(ci.ColumnName, "ColumnName", w);
                            }
                            if (ci.DataType != null)
                            {
                                w.WriteElementString("DataType", ci.DataType.Assembly.FullName + ":" + ci.DataType.FullName);
                            }
                            w.WriteEndElement();
                        }
                        w.WriteEndElement();
                    }
                } while (index != -1);
                w.WriteEndElement();
            }

            if (rowFormulas.DataLength > 0)
            {
                int index = -1;
                w.WriteStartElement("Rows");
                // NextNonNull advances index to the next stored entry and returns its value, so
                // the loop ends when index comes back as -1.
                value = rowFormulas.NextNonNull(ref index);
                while (index != -1)
                {
                    if (value is Expression)
                    {
                        w.WriteStartElement("Row");
                        w.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                        Serializer.SerializeString(parser.Unparse((Expression)value, index, 0, true), "Formula", w);
                        w.WriteEndElement();
                    }
                    // Entries that are not expressions are stepped over without writing a Row
                    // element.
                    value = rowFormulas.NextNonNull(ref index);
                }
                w.WriteEndElement();
            }

            // table

            if (table.DataRows > 0 || cellFormulas.DataRows > 0 || cellnotes.DataRows > 0 || celltags.DataRows > 0)
            {
                // Walks every cell that has a value, formula, note or tag, row by row and then
                // column by column inside each row.
                int index = -1, index2, nextIndex1, nextIndex2, nextIndex3, nextIndex4;
                w.WriteStartElement("Cells");
                do
                {
                    // Each store reports its next non-empty row after index. The smallest non -1
                    // of the four is picked, so a row used by only one store is still visited.
                    nextIndex1 = table.NextNonEmptyRow(index);
                    nextIndex2 = cellFormulas.NextNonEmptyRow(index);
                    nextIndex3 = cellnotes.NextNonEmptyRow(index);
                    nextIndex4 = celltags.NextNonEmptyRow(index);
                    if (nextIndex1 == -1 && nextIndex2 == -1 && nextIndex3 == -1 && nextIndex4 == -1)
                    {
                        index = -1;
                    }
                    else
                    {
                        if (nextIndex1 != -1)
                        {
                            index = nextIndex1;
                        }
                        else if (nextIndex2 != -1)
                        {
                            index = nextIndex2;
                        }
                        else if (nextIndex3 != -1)
                        {
                            index = nextIndex3;
                        }
                        else if (nextIndex4 != -1)
                        {
                            index = nextIndex4;
                        }
                        // The first non -1 candidate seeds the minimum, and each later one lowers
                        // it. For example, candidates -1, 7, 3 and -1 seed 7 and then drop to 3.
                        if (nextIndex1 != -1 && nextIndex1 < index)
                        {
                            index = nextIndex1;
                        }
                        if (nextIndex2 != -1 && nextIndex2 < index)
                        {
                            index = nextIndex2;
                        }
                        if (nextIndex3 != -1 && nextIndex3 < index)
                        {
                            index = nextIndex3;
                        }
                        if (nextIndex4 != -1 && nextIndex4 < index)
                        {
                            index = nextIndex4;
                        }
                    }
                    // Inside the chosen row, columns are merged the same way, starting from -1 so
                    // column 0 is included.
                    if (index != -1)
                    {
                        index2 = -1;
                        do
                        {
                            nextIndex1 = table.NextNonEmptyColumnInRow(index, index2);
                            nextIndex2 = cellFormulas.NextNonEmptyColumnInRow(index, index2);
                            nextIndex3 = cellnotes.NextNonEmptyColumnInRow(index, index2);
                            nextIndex4 = celltags.NextNonEmptyColumnInRow(index, index2);
                            if (nextIndex1 == -1 && nextIndex2 == -1 && nextIndex3 == -1 && nextIndex4 == -1)
                            {
                                index2 = -1;
                            }
                            else
                            {
                                if (nextIndex1 != -1)
                                {
                                    index2 = nextIndex1;
                                }
                                else if (nextIndex2 != -1)
                                {
                                    index2 = nextIndex2;
                                }
                                else if (nextIndex3 != -1)
                                {
                                    index2 = nextIndex3;
                                }
                                else if (nextIndex4 != -1)
                                {
                                    index2 = nextIndex4;
                                }
                                if (nextIndex1 != -1 && nextIndex1 < index2)
                                {
                                    index2 = nextIndex1;
                                }
                                if (nextIndex2 != -1 && nextIndex2 < index2)
                                {
                                    index2 = nextIndex2;
                                }
                                if (nextIndex3 != -1 && nextIndex3 < index2)
                                {
                                    index2 = nextIndex3;
                                }
                                if (nextIndex4 != -1 && nextIndex4 < index2)
                                {
                                    index2 = nextIndex4;
                                }
                            }
                            // A Cell element is written for each merged position, even when none
                            // of the checks below write a child, such as when the value is of a
                            // type the serializer cannot handle.
                            if (index2 != -1)
                            {
                                w.WriteStartElement("Cell");
                                w.WriteAttributeString("row", index.ToString(CultureInfo.InvariantCulture));
                                w.WriteAttributeString("column", index2.ToString(CultureInfo.InvariantCulture));

                                // Calculation errors are stored as text under their own element
                                // name, separate from ordinary data.
                                value = table[index, index2];
                                if (value is CalcError)
                                {
                                    w.WriteElementString("CalcError", ((CalcError)value).ToString());
                                } 
                                else if (Serializer.CanSerializeObject(value))
                                {
                                    Serializer.SerializeObject(value, "Data", w);
                                }

                                // Formulas are unparsed relative to their own cell, which R1C1
                                // output depends on.
                                value = cellFormulas[index, index2];
                                if (value is Expression)
                                {
                                    Serializer.SerializeString(parser.Unparse((Expression)value, index, index2, true), "Formula", w);
                                }

                                // Notes are written only when they are non-empty strings; tags
                                // only when the serializer can write them.
                                value = cellnotes[index, index2];
                                if (value is string && ((string)value).Length > 0)
                                {
                                    Serializer.SerializeString((string)value, "Note", w);
                                }

                                value = celltags[index, index2];
                                if (Serializer.CanSerializeObject(value))
                                {
                                    Serializer.SerializeObject(value, "Tag", w);
                                }

                                w.WriteEndElement();
                            }
                        } while (index2 != -1);
                    }
                } while (index != -1);
                w.WriteEndElement();
            }

            // The caller's reference style is restored only here, after every formula has been
            // written.
            calcController.ReferenceStyle = refStyle;

            // This method has only one return statement, and it returns true.
            return true;
        }
    }
}
