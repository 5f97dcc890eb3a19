/*
 * For one kind of sheet storage, picked by DataModelEnumeratorType at construction, answers
 * whether a row holds anything and which row, or which column in a row, comes next after a given
 * position; -1 means there is none. A position of -1 passes the range checks, so a scan can begin
 * before row or column 0. For Values, the bound data source (a DataRowView, or else a list item
 * read through its property descriptors) is merged with the unbound cellValues store by taking the
 * smaller index. OldStorages merges notes, tags and error texts the same way. The ICursorPosition
 * members run the same searches and remember what they return.
 */
namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.Serialization;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class DefaultSheetDataModelEnumerator : IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ICursorPosition
        {
            /// <summary>
            /// Sheet whose stores are read on every call; counts and mappings are fetched fresh
            /// each time, so changes made to the model between calls are seen.
            /// </summary>
            private DefaultSheetDataModel model;
            /// <summary>
            /// Fixed at construction and switched on by every method; a kind that a method has no
            /// case for yields false or -1.
            /// </summary>
            private DefaultSheetDataModel.DataModelEnumeratorType enumeratorType;
            /// <summary>
            /// Last result of ICursorPosition.NextRow, which is -1 once the rows run out; starts at
            /// 0.
            /// </summary>
            private int currentRow;
            /// <summary>
            /// Last result of ICursorPosition.NextColumnInRow, written the same way.
            /// </summary>
            private int currentColumn;

            /// <summary>
            /// Neither argument is checked; with a null model the first call throws a
            /// NullReferenceException.
            /// </summary>
            public DefaultSheetDataModelEnumerator(DefaultSheetDataModel model, DefaultSheetDataModel.DataModelEnumeratorType type)
            {
                this.model = model;
                this.enumeratorType = type;
            }

            /// <summary>
            /// Reports whether row has any entry in the chosen store. Out-of-range rows fail each
            /// store's range test instead of throwing. The exception is Formulas: any column
            /// formula counts every row as used, in range or not. OldStorages has no case here and
            /// always gives false.
            /// </summary>
            public bool IsRowUsed(int row)
            {
                int rowCount = this.model.RowCount;
                switch (this.enumeratorType)
                {
                    case DefaultSheetDataModel.DataModelEnumeratorType.Values:
                    {
                        // Maps the sheet row to a data-source row; -1 means the row is unbound,
                        // and only the unbound cellValues test below applies.
                        int dataRowFromModelRow = this.model.GetDataRowFromModelRow(row);
                        if (dataRowFromModelRow != -1)
                        {
                            DataRowView dataRow = this.model.GetDataRow(dataRowFromModelRow);
                            int columnCount = this.model.ColumnCount;
                            // Without a DataRowView the source is treated as a list, and the
                            // item's properties, as TypeDescriptor reports them, stand in for
                            // columns.
                            if (dataRow == null)
                            {
                                IList listSource = this.model.GetListSource();
                                if (listSource != null)
                                {
                                    // The data row index also indexes the list directly.
                                    object comp = listSource[dataRowFromModelRow];
                                    if (comp != null)
                                    {
                                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(comp);
                                        for (int k = 0; k < columnCount; k++)
                                        {
                                            // Columns mapped outside the item's property count, -1
                                            // included, are skipped. Example: with 3 properties
                                            // and model columns mapped to 0, -1 and 5, only
                                            // property 0 is read.
                                            int dataColumnFromModelColumn = this.model.GetDataColumnFromModelColumn(k);
                                            if ((0 <= dataColumnFromModelColumn) && (dataColumnFromModelColumn < properties.Count))
                                            {
                                                object value = properties[dataColumnFromModelColumn].GetValue(comp);
                                                // Both null and DBNull count as empty; any other
                                                // value, zero included, makes the row used.
                                                if ((value != null) && (value != DBNull.Value))
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < columnCount; j++)
                                {
                                    // Unmapped columns (-1) are skipped; a value in any mapped
                                    // column is enough.
                                    int index = this.model.GetDataColumnFromModelColumn(j);
                                    if (index != -1)
                                    {
                                        object value = dataRow[index];
                                        if ((value != null) && (value != DBNull.Value))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached even when the bound row is empty, so a value held in the unbound
                        // store still marks the row used.
                        if (((0 <= row) && (row < rowCount)) && (this.model.cellValues.GetRowCount(row) > 0))
                        {
                            return true;
                        }
                        break;
                    }
                    case DefaultSheetDataModel.DataModelEnumeratorType.Formulas:
                        // A non-empty column formula collection marks every row used, before any
                        // range test on row.
                        if (this.model.columnFormulas2.Count > 0)
                        {
                            return true;
                        }
                        if (((0 <= row) && (row < rowCount)) && (this.model.CellExpressions.GetRowCount(row) > 0))
                        {
                            return true;
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.RowFormulas:
                        // Row formulas keep one slot per row, so a non-null slot is enough.
                        if (((0 <= row) && (row < rowCount)) && (this.model.rowFormulas2[row] != null))
                        {
                            return true;
                        }
                        break;

                    // Notes, error texts and tags use the per-row entry count of their store.
                    case DefaultSheetDataModel.DataModelEnumeratorType.Notes:
                        if (((0 <= row) && (row < rowCount)) && (this.model.cellNotes.GetRowCount(row) > 0))
                        {
                            return true;
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.ErrorTexts:
                        if (((0 <= row) && (row < rowCount)) && (this.model.cellErrorTexts.GetRowCount(row) > 0))
                        {
                            return true;
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.RowErrorTexts:
                        if (((0 <= row) && (row < rowCount)) && (this.model.rowErrorTexts[row] != null))
                        {
                            return true;
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.Tags:
                        if (((0 <= row) && (row < rowCount)) && (this.model.cellTags.GetRowCount(row) > 0))
                        {
                            return true;
                        }
                        break;
                }
                return false;
            }

            /// <summary>
            /// Public form of the interface method below, so callers holding the class type and
            /// callers holding IOptimizedEnumerationSupport2 get the same answer.
            /// </summary>
            public int NextNonEmptyRow(int row)
            {
                return ((IOptimizedEnumerationSupport2) this).NextNonEmptyRow(row);
            }

            /// <summary>
            /// Finds the first row after row that the chosen store reports, or -1. Example for
            /// Values: if RowIndexes first maps row 7 to data and cellValues next reports row 4,
            /// the result is 4. If either reports -1, the other's answer is kept.
            /// </summary>
            int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
            {
                int rowCount = this.model.RowCount;
                int nextRow = -1;
                switch (this.enumeratorType)
                {
                    case DefaultSheetDataModel.DataModelEnumeratorType.Values:
                    {
                        // With a data source, any row whose RowIndexes entry is not -1 is taken as
                        // the next row, without reading its field values. The scan starts at row +
                        // 1, so -1 begins at row 0.
                        if (this.model.DataSource != null)
                        {
                            int index = row + 1;
                            int count = this.model.RowIndexes.Count;
                            while (index < count)
                            {
                                if (((int) this.model.RowIndexes[index]) != -1)
                                {
                                    nextRow = index;
                                    break;
                                }
                                index++;
                            }
                        }
                        // The unbound store is asked only for rows from -1 to RowCount - 1;
                        // outside that range only the bound scan counts.
                        if ((-1 <= row) && (row < rowCount))
                        {
                            int valueRow = this.model.cellValues.GetNextRow(row);
                            if (valueRow != -1)
                            {
                                if (nextRow == -1)
                                {
                                    nextRow = valueRow;
                                }
                                else if (valueRow < nextRow)
                                {
                                    nextRow = valueRow;
                                }
                            }
                        }
                        break;
                    }
                    case DefaultSheetDataModel.DataModelEnumeratorType.Formulas:
                        // Only cell expressions are searched here; the column formulas that
                        // IsRowUsed counts are not scanned.
                        if (this.model.CellExpressions != null)
                        {
                            nextRow = this.model.CellExpressions.GetNextRow(row);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.RowFormulas:
                        // Row-indexed collections are searched with NextNonNullIndexOf instead of
                        // a per-cell GetNextRow.
                        if (this.model.rowFormulas2 != null)
                        {
                            nextRow = this.model.rowFormulas2.NextNonNullIndexOf(row);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.Notes:
                        if (this.model.cellNotes != null)
                        {
                            nextRow = this.model.cellNotes.GetNextRow(row);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.Tags:
                        if (this.model.cellTags != null)
                        {
                            nextRow = this.model.cellTags.GetNextRow(row);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.ErrorTexts:
                        if (this.model.cellErrorTexts != null)
                        {
                            nextRow = this.model.cellErrorTexts.GetNextRow(row);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.RowErrorTexts:
                        if (this.model.rowErrorTexts != null)
                        {
                            nextRow = this.model.rowErrorTexts.NextNonNullIndexOf(row);
                        }
                        break;

                    // Takes the smallest row that notes, tags, error texts or row error texts
                    // report. A store's -1 never replaces a row already found, and a row found
                    // replaces a -1. Example: notes 9, tags -1, error texts 5, row error texts 6
                    // gives 5.
                    case DefaultSheetDataModel.DataModelEnumeratorType.OldStorages:
                    {
                        if (this.model.cellNotes != null)
                        {
                            nextRow = this.model.cellNotes.GetNextRow(row);
                        }
                        int candidate = -1;
                        if (this.model.cellTags != null)
                        {
                            candidate = this.model.cellTags.GetNextRow(row);
                            if (nextRow == -1)
                            {
                                nextRow = candidate;
                            }
                            else if (candidate > -1)
                            {
                                nextRow = Math.Min(nextRow, candidate);
                            }
                        }
                        if (this.model.cellErrorTexts != null)
                        {
                            candidate = this.model.cellErrorTexts.GetNextRow(row);
                            if (nextRow == -1)
                            {
                                nextRow = candidate;
                            }
                            else if (candidate > -1)
                            {
                                nextRow = Math.Min(nextRow, candidate);
                            }
                        }
                        if (this.model.rowErrorTexts != null)
                        {
                            candidate = this.model.rowErrorTexts.NextNonNullIndexOf(row);
                            if (nextRow == -1)
                            {
                                nextRow = candidate;
                            }
                            else if (candidate > -1)
                            {
                                nextRow = Math.Min(nextRow, candidate);
                            }
                        }
                        break;
                    }
                }
                return nextRow;
            }

            /// <summary>
            /// Public form of the interface method below, shared by class callers and interface
            /// callers.
            /// </summary>
            public int NextNonEmptyColumnInRow(int row, int column)
            {
                return ((IOptimizedEnumerationSupport) this).NextNonEmptyColumnInRow(row, column);
            }

            /// <summary>
            /// Finds the next column in row after column that the chosen store holds, or -1. Row
            /// and column are range-checked for each store, and -1 is accepted as the column before
            /// column 0. RowErrorTexts has no case here and gives -1.
            /// </summary>
            int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
            {
                int columnCount = this.model.ColumnCount;
                int rowCount = this.model.RowCount;
                int nextColumn = -1;
                switch (this.enumeratorType)
                {
                    case DefaultSheetDataModel.DataModelEnumeratorType.Values:
                    {
                        // The bound lookup mirrors IsRowUsed, but it starts after column and stops
                        // at the first non-empty mapped column.
                        int dataRowFromModelRow = this.model.GetDataRowFromModelRow(row);
                        if (dataRowFromModelRow != -1)
                        {
                            DataRowView dataRow = this.model.GetDataRow(dataRowFromModelRow);
                            if (dataRow == null)
                            {
                                IList listSource = this.model.GetListSource();
                                if (listSource != null)
                                {
                                    object comp = listSource[dataRowFromModelRow];
                                    if (comp != null)
                                    {
                                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(comp);
                                        // col starts after the given column, so passing -1 scans
                                        // from column 0.
                                        int col = column + 1;
                                        while (col < columnCount)
                                        {
                                            int dataColumnFromModelColumn = this.model.GetDataColumnFromModelColumn(col);
                                            if ((0 <= dataColumnFromModelColumn) && (dataColumnFromModelColumn < properties.Count))
                                            {
                                                object value = properties[dataColumnFromModelColumn].GetValue(comp);
                                                if ((value != null) && (value != DBNull.Value))
                                                {
                                                    nextColumn = col;
                                                    break;
                                                }
                                            }
                                            col++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int j = column + 1; j < columnCount; j++)
                                {
                                    int dataColumn = this.model.GetDataColumnFromModelColumn(j);
                                    if (dataColumn != -1)
                                    {
                                        object value = dataRow[dataColumn];
                                        if ((value != null) && (value != DBNull.Value))
                                        {
                                            nextColumn = j;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // The unbound store's answer is merged by taking the smaller column.
                        // Example: bound data first at column 6 and cellValues at column 2 gives
                        // 2; bound -1 and cellValues 2 also gives 2.
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            int valueColumn = this.model.cellValues.GetNextColumnAtOrAfter(row, column);
                            if (valueColumn != -1)
                            {
                                if (nextColumn == -1)
                                {
                                    nextColumn = valueColumn;
                                }
                                else if (valueColumn < nextColumn)
                                {
                                    nextColumn = valueColumn;
                                }
                            }
                        }
                        break;
                    }
                    case DefaultSheetDataModel.DataModelEnumeratorType.Formulas:
                        // Row -1 addresses the column formulas, searched for the next non-null
                        // column after column; every other row reads the cell expressions.
                        if (row == -1)
                        {
                            nextColumn = this.model.columnFormulas2.NextNonNullIndexOf(column);
                        }
                        else if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            nextColumn = this.model.CellExpressions.GetNextColumnAtOrAfter(row, column);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.Notes:
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            nextColumn = this.model.cellNotes.GetNextColumnAtOrAfter(row, column);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.ErrorTexts:
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            nextColumn = this.model.cellErrorTexts.GetNextColumnAtOrAfter(row, column);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.Tags:
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            nextColumn = this.model.cellTags.GetNextColumnAtOrAfter(row, column);
                        }
                        break;

                    case DefaultSheetDataModel.DataModelEnumeratorType.RowFormulas:
                        // Every column of an in-range row is reported in turn, whatever it holds:
                        // the result is column + 1 while that stays below ColumnCount. Example:
                        // with 4 columns, 2 gives 3 and 3 gives -1.
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < (columnCount - 1))))
                        {
                            nextColumn = column + 1;
                        }
                        break;

                    // Merges notes, error texts and tags by smallest column, as the row search
                    // does; row error texts are not consulted here. Each store is asked only
                    // inside the same row and column range test.
                    case DefaultSheetDataModel.DataModelEnumeratorType.OldStorages:
                    {
                        int candidate;
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            nextColumn = this.model.cellNotes.GetNextColumnAtOrAfter(row, column);
                        }
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            candidate = this.model.cellErrorTexts.GetNextColumnAtOrAfter(row, column);
                            if (nextColumn == -1)
                            {
                                nextColumn = candidate;
                            }
                            else if (candidate > -1)
                            {
                                nextColumn = Math.Min(nextColumn, candidate);
                            }
                        }
                        if (((0 <= row) && (row < rowCount)) && ((-1 <= column) && (column < columnCount)))
                        {
                            candidate = this.model.cellTags.GetNextColumnAtOrAfter(row, column);
                            if (nextColumn == -1)
                            {
                                nextColumn = candidate;
                            }
                            else if (candidate > -1)
                            {
                                nextColumn = Math.Min(nextColumn, candidate);
                            }
                        }
                        break;
                    }
                }
                return nextColumn;
            }

            /// <summary>
            /// Runs the row search and stores its result, so CurrentRow becomes -1 when no row is
            /// left.
            /// </summary>
            int ICursorPosition.NextRow(int row)
            {
                int next = this.NextNonEmptyRow(row);
                this.currentRow = next;
                return next;
            }

            /// <summary>
            /// Does the same for columns; the row argument is not stored, so CurrentRow keeps
            /// whatever was last set.
            /// </summary>
            int ICursorPosition.NextColumnInRow(int row, int column)
            {
                int next = this.NextNonEmptyColumnInRow(row, column);
                this.currentColumn = next;
                return next;
            }

            /// <summary>
            /// Settable so a caller can reposition the cursor; the searches themselves never read
            /// it.
            /// </summary>
            int ICursorPosition.CurrentRow
            {
                get
                {
                    return this.currentRow;
                }
                set
                {
                    this.currentRow = value;
                }
            }

            /// <summary>
            /// Settable for the same reason, and read by no search in this class.
            /// </summary>
            int ICursorPosition.CurrentColumn
            {
                get
                {
                    return this.currentColumn;
                }
                set
                {
                    this.currentColumn = value;
                }
            }
        }

        public delegate void DataModelCellErrorTextEventHandler(object sender, DefaultSheetDataModel.CellEventArgs e);
        /// <summary>
        /// Selects the store an enumerator reads. OldStorages is the merged view of notes, tags,
        /// error texts and, for rows, row error texts.
        /// </summary>
        public enum DataModelEnumeratorType
        {
            OldStorages = 0,
            Values = 1,
            Formulas = 2,
            RowFormulas = 3,
            Notes = 4,
            Tags = 5,
            ErrorTexts = 6,
            RowErrorTexts = 7
        }

        public delegate void DataModelRowErrorTextEventHandler(object sender, DefaultSheetDataModel.RowEventArgs e);
    }
}
