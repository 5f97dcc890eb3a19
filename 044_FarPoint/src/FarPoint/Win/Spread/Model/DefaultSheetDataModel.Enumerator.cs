/*
 * Answers, for one kind of stored cell data, whether a row holds any entries and which row or
 * column holding entries comes next, so callers can skip empty parts of a sheet. Each enumerator
 * is bound at construction to one DefaultSheetDataModel and one DataModelEnumeratorType, and it
 * reads the model's internal stores directly. For cell values, it merges data-source rows and
 * columns with the model's own value store, taking the earlier hit; the combined OldStorages kind
 * merges several stores the same way. The ICellCursor members call the search methods and remember
 * the last position found.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Data;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model {
	/// <summary>
    /// Represents the default model implementation for storing spreadsheet cell data, such as values, formulas, notes, tags and error texts.
    /// </summary>
	public partial class DefaultSheetDataModel : FarPoint.Win.Spread.Model.BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker { 
        /// <summary>
        /// Holds no copy of the data, so each call reflects the model's stores at that moment. Both
        /// search methods return -1 when nothing further is found, and a -1 from a store lookup is
        /// treated as no hit.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class DefaultSheetDataModelEnumerator : FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ICellCursor {
            /// <summary>
            /// The model whose stores are read; it is assigned only in the constructor.
            /// </summary>
            DefaultSheetDataModel model2;
            DataModelEnumeratorType enumeratorType;
            /// <summary>
            /// Last results of ICellCursor.NextRow and NextColumnInRow, -1 after a failed search;
            /// they start at 0 and can be set freely through ICellCursor.
            /// </summary>
            int currentRow;
            int currentColumn;
 
            /// <summary>
            /// The kind chosen here fixes which store every method reads.
            /// </summary>
            public DefaultSheetDataModelEnumerator(DefaultSheetDataModel model, DataModelEnumeratorType type) {
                model2 = model;
                enumeratorType = type;
            }

            /// <summary>
            /// Reports whether row holds any data of the enumerator's kind. OldStorages has no case
            /// here, so it always gives false.
            /// </summary>
            public bool IsRowUsed(int row) {
                int rowCount = model2.RowCount;

                switch (enumeratorType) {
                    case DataModelEnumeratorType.Values:
                        // A result of -1 means the model row has no data-source row, so only bound
                        // rows consult the data source.
                        int dataRow = model2.GetDataRowFromModelRow(row);
                        if (dataRow != -1) {
                            int dataColumn;

                            // A bound row comes either as a DataRowView or, when that is null, as
                            // an item of the list source whose values are read through its
                            // component-model properties.
                            DataRowView dataRowView = model2.GetDataRow(dataRow);
                            int count = model2.ColumnCount;

                            if (dataRowView == null) {
                                IList list = model2.GetListSource();
                                if (list != null) {
                                    object item = list[dataRow];

                                    if (item != null) {
                                        PropertyDescriptorCollection props = TypeDescriptor.GetProperties(item);

                                        // Each model column is mapped to a data column, and
                                        // unmapped columns or indices past the item's property
                                        // count are skipped. Any value other than null or DBNull
                                        // marks the row as used.
                                        for (int i = 0; i < count; i++) {
                                            dataColumn = model2.GetDataColumnFromModelColumn(i);
                                            if (0 <= dataColumn && dataColumn < props.Count) {
                                                object v = props[dataColumn].GetValue(item);

                                                if (v != null && v != DBNull.Value) {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                // Here a mapped column index (not -1) is all that is needed before
                                // indexing the DataRowView.
                                for (int i = 0; i < count; i++) {
                                    dataColumn = model2.GetDataColumnFromModelColumn(i);
                                    if (dataColumn != -1) {
                                        object v = dataRowView[dataColumn];

                                        if (v != null && v != DBNull.Value) {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        
                        // The model's own value store is consulted after the data source, and only
                        // for rows inside the row count; a positive m_f(row) counts as used.
                        if ((0 <= row && row < rowCount) && model2.cellValues.m_f(row) > 0) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.Formulas:
                        // A positive p_f on the column formula store marks every row as used,
                        // whatever row is passed, which is why this test comes before the row
                        // range check.
                        if (model2.columnFormulas2.p_f > 0) {
                            return true;
                        }

                        if ((0 <= row && row < rowCount) && model2.cellFormulas2.m_f(row) > 0) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.RowFormulas:
                        // The row-indexed stores count a row as used when its entry is non-null;
                        // this also holds for row error texts below.
                        if ((0 <= row && row < rowCount) && model2.rowFormulas3[row] != null) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.Notes:
                        // Notes, error texts and tags use the same test as values: m_f(row) above
                        // zero within the row range.
                        if ((0 <= row && row < rowCount) && model2.cellNotes.m_f(row) > 0) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.ErrorTexts:
                        if ((0 <= row && row < rowCount) && model2.cellErrorTexts.m_f(row) > 0) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.RowErrorTexts:
                        if ((0 <= row && row < rowCount) && model2.rowErrorTexts[row] != null) {
                            return true;
                        }

                        break;
                    case DataModelEnumeratorType.Tags:
                        if ((0 <= row && row < rowCount) && model2.cellTags.m_f(row) > 0) {
                            return true;
                        }

                        break;
                }

                return false;
            }



			/// <summary>
			/// Returns the next row with used cells.
			/// </summary>
			/// <param name="row"></param>
			/// <returns></returns>
			public int NextNonEmptyRow(int row) {
                // Forwards to the explicit interface implementation, so class and interface
                // callers share one search.
                return ((IOptimizedEnumerationSupport2)this).NextNonEmptyRow(row);
            }

            /// <summary>
            /// Returns the next row after row that holds data of this kind, or -1. Each store
            /// lookup receives row itself, while the bound-row scan starts at row + 1.
            /// </summary>
            int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row) {
                int rowcount = model2.RowCount;

                int result = -1;

                switch (enumeratorType) {
                    case DataModelEnumeratorType.Values:
                        // With a data source, the first row after row whose rowIndexes entry is
                        // not -1 becomes a candidate, found by a linear scan.
                        if (model2.DataSource != null) {
                            for (int i = row + 1; i < model2.rowIndexes.Count; i++) {
                                if ((int)model2.rowIndexes[i] != -1) {
                                    result = i;
                                    break;
                                }
                            }
                        }

                        // Row -1 is accepted here, matching the bound scan that starts at row + 1.
                        // The store result replaces the bound candidate only when smaller.
                        // Example: if the bound scan finds 7 and m_af gives 4, the result is 4; if
                        // m_af gives -1, the result stays 7.
                        if (-1 <= row && row < rowcount) {
                            int result2 = model2.cellValues.m_af(row);

                            if (result2 != -1) {
                                if (result == -1 || result2 < result) {
                                    result = result2;
                                }
                            }
                        }

                        break;
                    case DataModelEnumeratorType.Formulas:
                        // The other single kinds return their store's lookup directly, or -1 when
                        // the store is null; no row range check is made here.
                        if (model2.cellFormulas2 != null) {
                            result = model2.cellFormulas2.m_af(row);
                        }

                        break;
                    case DataModelEnumeratorType.RowFormulas:
                        if (model2.rowFormulas3 != null) {
                            result = model2.rowFormulas3.m_aj(row);
                        }

                        break;
                    case DataModelEnumeratorType.Notes:
                        if (model2.cellNotes != null) {
                            result = model2.cellNotes.m_af(row);
                        }

                        break;
                    case DataModelEnumeratorType.Tags:
                        if (model2.cellTags != null) {
                            result = model2.cellTags.m_af(row);
                        }

                        break;
                    case DataModelEnumeratorType.ErrorTexts:
                        if (model2.cellErrorTexts != null) {
                            result = model2.cellErrorTexts.m_af(row);
                        }

                        break;
                    case DataModelEnumeratorType.RowErrorTexts:
                        if (model2.rowErrorTexts != null) {
                            result = model2.rowErrorTexts.m_aj(row);
                        }

                        break;
                    // OldStorages merges cell notes, tags, cell error texts and row error texts: a
                    // -1 result is replaced by the next store's value, and otherwise the smaller
                    // non-negative value wins. Example: notes -1, tags 9, error texts 3 and row
                    // error texts -1 give 9, then 3.
                    case DataModelEnumeratorType.OldStorages:
                        if (model2.cellNotes != null) {
                            result = model2.cellNotes.m_af(row);
                        }

                        int result3 = -1;

                        if (model2.cellTags != null) {
                            result3 = model2.cellTags.m_af(row);

                            if (result == -1) {
                                result = result3;
                            }
                            else if (result3 > -1) {
                                result = Math.Min(result, result3);
                            }
                        }

                        if (model2.cellErrorTexts != null) {
                            result3 = model2.cellErrorTexts.m_af(row);

                            if (result == -1) {
                                result = result3;
                            }
                            else if (result3 > -1) {
                                result = Math.Min(result, result3);
                            }
                        }

                        if (model2.rowErrorTexts != null) {
                            result3 = model2.rowErrorTexts.m_aj(row);

                            if (result == -1) {
                                result = result3;
                            }
                            else if (result3 > -1) {
                                result = Math.Min(result, result3);
                            }
                        }

                        break;
                }

                return result;
            }


			/// <summary>
			/// Returns the next column in the row with used cells.
			/// </summary>
			/// <param name="row"></param>
			/// <param name="column"></param>
			/// <returns></returns>
			public int NextNonEmptyColumnInRow(int row, int column) {
                // Forwards to the explicit interface implementation, like NextNonEmptyRow.
                return ((IOptimizedEnumerationSupport)this).NextNonEmptyColumnInRow(row, column);
            }

            /// <summary>
            /// Returns the next column after column in row that holds data of this kind, or -1.
            /// Most store lookups run only for rows inside the row count and columns from -1 up to
            /// the last column, matching the data loop that starts at column + 1.
            /// </summary>
            int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column) {
                int columncount = model2.ColumnCount;
                int rowcount = model2.RowCount;

                int result = -1;

                switch (enumeratorType) {
                    case DataModelEnumeratorType.Values:
                        // For bound rows, the same DataRowView or list-item test as in IsRowUsed
                        // is run, starting at column + 1 and stopping at the first column with a
                        // value.
                        int dataRow = model2.GetDataRowFromModelRow(row);
                        int dataColumn;

                        if (dataRow != -1) {
                            DataRowView dataRowView = model2.GetDataRow(dataRow);

                            if (dataRowView == null) {
                                IList list = model2.GetListSource();
                                if (list != null) {
                                    object item = list[dataRow];

                                    if (item != null) {
                                        PropertyDescriptorCollection props = TypeDescriptor.GetProperties(item);

                                        for (int i = column + 1; i < columncount; i++) {
                                            dataColumn = model2.GetDataColumnFromModelColumn(i);
                                            if (0 <= dataColumn && dataColumn < props.Count) {
                                                object v = props[dataColumn].GetValue(item);

                                                if (v != null && v != DBNull.Value) {
                                                    result = i;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                for (int i = column + 1; i < columncount; i++) {
                                    dataColumn = model2.GetDataColumnFromModelColumn(i);
                                    if (dataColumn != -1) {
                                        object v = dataRowView[dataColumn];

                                        if (v != null && v != DBNull.Value) {
                                            result = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The model's value store is combined with the bound hit by keeping the
                        // smaller column that is not -1, as in NextNonEmptyRow.
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            int result2 = model2.cellValues.m_ai(row, column);

                            if (result2 != -1) {
                                if (result == -1 || result2 < result) {
                                    result = result2;
                                }
                            }
                        }

                        break;
                    case DataModelEnumeratorType.Formulas:
                        // Row -1 stands for the column formula row. That lookup is passed the
                        // column argument, so the search continues after the given column.
                        if (row == -1) {
                            result = model2.columnFormulas2.m_aj(column);
                        }
                        else if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            result = model2.cellFormulas2.m_ai(row, column);
                        }

                        break;
                    case DataModelEnumeratorType.Notes:
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            result = model2.cellNotes.m_ai(row, column);
                        }

                        break;
                    case DataModelEnumeratorType.ErrorTexts:
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            result = model2.cellErrorTexts.m_ai(row, column);
                        }

                        break;
                    case DataModelEnumeratorType.Tags:
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            result = model2.cellTags.m_ai(row, column);
                        }

                        break;
                    case DataModelEnumeratorType.RowFormulas:
                        // No store is read for row formulas, so every next column counts: with 5
                        // columns, column 3 gives 4 and column 4 gives -1.
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount - 1)) {
                            result = column + 1;
                        }

                        break;
                    case DataModelEnumeratorType.OldStorages:
                        // Here OldStorages merges only cell notes, error texts and tags, using the
                        // same -1 and minimum rule as in NextNonEmptyRow.
                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            result = model2.cellNotes.m_ai(row, column);
                        }

                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            int result2 = model2.cellErrorTexts.m_ai(row, column);

                            if (result == -1) {
                                result = result2;
                            }
                            else if (result2 > -1) {
                                result = Math.Min(result, result2);
                            }
                        }

                        if ((0 <= row && row < rowcount) && (-1 <= column && column < columncount)) {
                            int result2 = model2.cellTags.m_ai(row, column);

                            if (result == -1) {
                                result = result2;
                            }
                            else if (result2 > -1) {
                                result = Math.Min(result, result2);
                            }
                        }

                        break;
                }

                return result;
            }

            /// <summary>
            /// Stores the found row, including -1 when the search fails; it does not touch
            /// currentColumn.
            /// </summary>
            int ICellCursor.NextRow(int row) {
                int result = NextNonEmptyRow(row);

                currentRow = result;

                return result;
            }


            /// <summary>
            /// Stores the found column the same way, including -1; currentRow is left as it was.
            /// </summary>
            int ICellCursor.NextColumnInRow(int row, int column) {
                int result = NextNonEmptyColumnInRow(row, column);

                currentColumn = result;

                return result;
            }

            /// <summary>
            /// Plain field access with no range check. Setting it does not steer the next search,
            /// which takes its start only from the argument.
            /// </summary>
            int ICellCursor.CurrentRow {
                get { return currentRow; }
                set { currentRow = value; }
            }

            int ICellCursor.CurrentColumn {
                get { return currentColumn; }
                set { currentColumn = value; }
            }
        }

        /// <summary> 
        /// Represents the method that will handle events that relate to cell error texts.
        /// </summary>
        public delegate void DataModelCellErrorTextEventHandler(object sender, CellEventArgs e);

        /// <summary> 
        /// Specifies the data type in the model to enumerate.
        /// </summary>
        public enum DataModelEnumeratorType {
            /// <summary>
            /// The Notes, Tags, ErrorTexts, and RowErrorTexts.
            /// </summary>
            OldStorages = 0,
            /// <summary>
            /// The cell Values.
            /// </summary>
            Values = 1,
            /// <summary>
            /// The cell Formulas.
            /// </summary>
            Formulas = 2,
            /// <summary>
            /// The row Formulas.
            /// </summary>
            RowFormulas = 3,
            /// <summary>
            /// The cell Notes.
            /// </summary>
            Notes = 4,
            /// <summary>
            /// The cell Tags.
            /// </summary>
            Tags = 5,
            /// <summary>
            /// The cell ErrorTexts.
            /// </summary>
            ErrorTexts = 6,
            /// <summary>
            /// The row ErrorTexts.
            /// </summary>
            RowErrorTexts = 7
        }

        /// <summary> 
        /// Represents the method that will handle events that relate to row error texts.
        /// </summary>
        public delegate void DataModelRowErrorTextEventHandler(object sender, RowEventArgs e);

    }
}
