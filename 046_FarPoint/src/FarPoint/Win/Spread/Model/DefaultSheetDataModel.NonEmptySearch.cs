/*
 * Finds the nearest non-empty row or column before or after a given index, plus a few row-use
 * checks and serialization entry points. Each search first looks at the bound data source, either
 * a DataRowView or the properties of a list item read through TypeDescriptor. It then looks at the
 * sparse stores for values, tags, notes, cell expressions, row and column formulas, and error
 * texts. Each store gives one candidate index, and the nearest one wins: the smallest for forward
 * searches, the largest for backward ones, with -1 meaning nothing found. The four exclude flags
 * are shared instance state. Row searches read them as they stand, while column searches swap them
 * in for the call and restore them in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

using System.Drawing.Design;
using System.ComponentModel;
using System.Xml;
using System.Data;
using System.Linq;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The default implementation of a 2D sparse model designed to store cell, row, column, and sheet data for a Sheet.
    /// This data model provides data binding, interactive data manipulation, and sorting. All of the methods of this model 
    /// are accessible from the Sheet. This model is virtual, meaning that it supports sparse and dense data over a very 
    /// large range.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport,
        IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport,
        ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2,
        ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport,
        ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2,
        IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport,
        IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1,
        IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        internal virtual bool needSerializeRelations
        {
            get
            {
                return isSheetDisposed;
            }
            set
            {
                isSheetDisposed = value;
            }
        }
        /// <summary>
        /// Determines whether the specified row is used.
        /// </summary>
        /// <param name="row">The row in the model.</param>
        /// <returns>A boolean value indicating whether the row is used.</returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsRowUsed(int row)
        {
            // Forwards to IsRowUsedCore with all three flags set to true.
            return IsRowUsedCore(row, true, true, true);
        }

        /// <summary>
        /// Reports whether a model row holds anything. A bound data value in any mapped column
        /// counts first. Any column formula in the sheet also counts. After that, a row inside the
        /// unbound range counts if any store that the flags ask for has an entry in that row. Rows
        /// that are not bound and lie outside [0, rowCount2) give false.
        /// </summary>
        internal virtual bool IsRowUsedInternal(int row, bool needFormula, bool needTag, bool needNote, bool needErrorText)
        {
            // A result of -1 means the model row has no bound data row, so the whole data-source
            // check is skipped.
            int dataRow = GetDataRowFromModelRow(row);

            if (dataRow != -1)
            {
                System.Data.DataRowView dr = GetDataRow(dataRow);
                int columnCount = ColumnCount;
                int dataColumn;

                // Without a DataRowView, the row is read from the list source instead, as an
                // object whose property values stand for the columns.
                if (dr == null)
                {
                    IList listSource = GetListSource();
                    if (listSource != null)
                    {
                        object item = listSource[dataRow];
                        if (item != null)
                        {
                            PropertyDescriptorCollection itemProperties = TypeDescriptor.GetProperties(item);

                            for (int column = 0; column < columnCount; column++)
                            {
                                dataColumn = GetDataColumnFromModelColumn(column);
                                // Model columns that map to no property index, or to an index past
                                // the property count, are skipped rather than read.
                                if (0 <= dataColumn && dataColumn < itemProperties.Count)
                                {
                                    object obj = itemProperties[dataColumn].GetValue(item);
                                    // Both null and DBNull.Value count as empty, so only a real
                                    // value marks the row as used.
                                    if (obj != null && obj != DBNull.Value)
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
                    for (int column = 0; column < columnCount; column++)
                    {
                        dataColumn = GetDataColumnFromModelColumn(column);
                        if (dataColumn != -1)
                        {
                            object obj = dr[dataColumn];
                            if (obj != null && obj != DBNull.Value)
                            {
                                return true;
                            }
                        }
                    }
                }

            }

            // Any populated column formula applies to every row, so with needFormula set every row
            // counts as used, whatever its index.
            if (needFormula && columnFormulas2.PopulatedEnd > 0)
            {
                return true;
            }
            if (0 <= row && row < this.rowCount2)
            {
                // Each need flag gates only its own term, because && binds tighter than ||. Cell
                // values are always checked, whatever flags are passed.
                bool isRowUsed = cellValues.GetRowCount(row) > 0
                    || needFormula && (rowFormulas2[row] != null || CellExpressions.GetRowCount(row) > 0)
                    || needTag && cellTags.GetRowCount(row) > 0
                    || needNote && cellNotes.GetRowCount(row) > 0
                    || needErrorText && cellErrorTexts.GetRowCount(row) > 0;

                return isRowUsed;
            }
            return false;
        }

        /// <summary>
        /// Gets the next not empty row.
        /// </summary>
        /// <param name="row">The currently focused row (a 0-based index).</param>
        /// <returns>
        /// The next row with data after the specified row; or –1 if no row matches the specified parameter.
        /// </returns>
        /// <remarks>
        /// If the next row is a data row, the data row index is returned.
        /// </remarks>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override int NextNonEmptyRow(int row)
        {
            // Passes formulaValueEmpty as true, so rows that have only a row formula do not count
            // as non-empty.
            return NextNonEmptyRow(row, true);
        }

        /// <summary>
        /// Returns the smallest model row after row that holds bound data or any non-excluded
        /// sparse content. It returns -1 if there is none. A row of -1 searches from the top of the
        /// sheet.
        /// </summary>
        internal virtual int NextNonEmptyRow(int row, bool formulaValueEmpty)
        {
            int dataRow = -1;
            // Scans RowIndexes forward from row + 1 for the first entry other than -1. That model
            // row becomes the starting candidate, and the store candidates below can only lower
            // it.
            if (this.DataSource != null)
            {
                for (int rowIndex = row + 1; rowIndex < this.RowIndexes.Count; rowIndex++)
                {
                    if ((int)this.RowIndexes[rowIndex] != -1)
                    {
                        dataRow = rowIndex;
                        break;
                    }
                }
            }

            // Rows at or past rowCount2 skip every sparse store, so only the data-source candidate
            // can be returned for them.
            if (-1 <= row && row < this.rowCount2)
            {
                // Slots hold candidates in this order: values, tags, notes, formulas, cell error
                // texts, row error texts. Excluded kinds stay at -1 and are ignored by the final
                // minimum.
                int[] nextRows = { -1, -1, -1, -1, -1, -1 };
                if (this.excludeFormula)
                {
                    nextRows[0] = cellValues.GetNextRow(row);
                }
                else
                {
                    // Walks forward through rows that hold values and stops at the first one that
                    // still counts as a value row.
                    int r = this.cellValues.GetNextRow(row);
                    while (r != -1) {
                        // A row with a non-empty row formula and no cell expressions is passed
                        // over. The values in such a row do not make it non-empty.
                        if (this.rowFormulas2[r] != null && this.rowFormulas2[r].ToString() != String.Empty && CellExpressions.IsCellEmpty(r))
                        {
                            r = this.cellValues.GetNextRow(r);
                        }
                        else {
                            // Asking for the next column at or after -1 tests whether the row
                            // holds any value entry at all. A row with none is passed over.
                            int f = this.cellValues.GetNextColumnAtOrAfter(r, -1);
                            if (f != -1) break;
                            r = this.cellValues.GetNextRow(r);
                        }
                    }
                    nextRows[0] = r;
                }
                if (!this.excludeTag)
                {
                    nextRows[1] = this.cellTags.GetNextRow(row);
                }
                if (!excludeNote)
                {
                    nextRows[2] = this.cellNotes.GetNextRow(row);
                }
                if (!this.excludeFormula)
                {
                    int formulaRow = this.CellExpressions.GetNextRow(row);
                    nextRows[3] = formulaRow;
                    // Row formulas join the formula candidate only when formulaValueEmpty is
                    // false. The public overload never lets them in.
                    if (!formulaValueEmpty)
                    {
                        int rowFormulaRow = -1;
                        if (this.rowFormulas2 != null && this.rowFormulas2.PopulatedEnd > 0)
                        {
                            rowFormulaRow = this.rowFormulas2.NextNonNullIndexOf(row);
                        }
                        // Combines the two formula candidates by taking the smaller valid index.
                        // For example, cell expression row 9 and row formula 4 give 4, while 9 and
                        // -1 give 9.
                        if (formulaRow == -1 && rowFormulaRow == -1)
                        {
                            //If both are -1, we don't care
                            nextRows[3] = -1;
                        }
                        else if (rowFormulaRow == -1)
                        {
                            nextRows[3] = formulaRow;
                        }
                        else if (formulaRow == -1)
                        {
                            nextRows[3] = rowFormulaRow;
                        }
                        else
                        {
                            //If both exists, we care about smaller one
                            nextRows[3] = Math.Min(rowFormulaRow, formulaRow);
                        }
                    }
                }
                if (!this.excludeErrorText)
                {
                    nextRows[4] = this.cellErrorTexts.GetNextRow(row);
                    nextRows[5] = this.rowErrorTexts.NextNonNullIndexOf(row);
                }
                // Takes the minimum of all valid candidates, including the data-source row. For
                // example, data row 12 with slots {-1, 7, -1, 10, -1, -1} returns 7.
                for (int i = 0; i < nextRows.Length; i++)
                {
                    if (nextRows[i] != -1)
                    {
                        if (dataRow == -1 || nextRows[i] < dataRow)
                        {
                            dataRow = nextRows[i];
                        }
                    }
                }
            }
            return dataRow;
        }

        /// <summary>
        /// Gets the next not empty row that has a formula.
        /// </summary>
        /// <param name="row">The currently focused row (a 0-based index).</param>
        /// <returns>
        /// The next row with existing formulas after the specified row; or –1 if the formula row for the specified row is empty.
        /// </returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int NextNonEmptyRowFormula(int row)
        {
            return NextNonEmptyRowFormulaInternal(row);
        }

        /// <summary>
        /// Returns -1 when there are no row formulas. Otherwise it returns the next non-null row
        /// formula index as reported by NextNonNullIndexOf.
        /// </summary>
        internal virtual int NextNonEmptyRowFormulaInternal(int row)
        {
            if (this.rowFormulas2 == null || this.rowFormulas2.IsEmpty)
            {
                return -1;
            }
            return this.rowFormulas2.NextNonNullIndexOf(row);
        }

        public int NextNonEmptyColumnFormula(int column)
        {
            return NextNonEmptyColumnFormulaInternal(column);
        }

        /// <summary>
        /// Same as the row form, but over the column formula store: -1 when that store is missing
        /// or empty.
        /// </summary>
        internal virtual int NextNonEmptyColumnFormulaInternal(int column)
        {
            if (this.columnFormulas2 == null || this.columnFormulas2.IsEmpty)
            {
                return -1;
            }
            return this.columnFormulas2.NextNonNullIndexOf(column);
        }

        /// <summary>
        /// Gets the previous not empty row.
        /// </summary>
        /// <param name="row">The currently focused row (a 0-based index).</param>
        /// <returns>
        /// The last row with data before the specified row; or –1 if no row matches the specified parameter.
        /// </returns>
        /// <remarks>
        /// If the previous not empty row is a data row, the data row index is returned.
        /// </remarks>
        public int PreviousNonEmptyRow(int row)
        {
            // Passes formulaValueEmpty as true, so row formulas alone do not make a row non-empty
            // here either.
            return PreviousNonEmptyRow(row, true);
        }

        /// <summary>
        /// Mirror of the forward row search. It returns the largest model row before row that holds
        /// bound data or non-excluded sparse content, or -1. A row of -1 searches nothing in the
        /// data source, because the backward scan starts at -2.
        /// </summary>
        internal virtual int PreviousNonEmptyRow(int row, bool formulaValueEmpty)
        {
            int dataRow = -1;
            if (this.DataSource != null)
            {
                // Scans RowIndexes backward from row - 1 to 0 for the first entry other than -1,
                // which becomes the starting candidate.
                for (int rowIndex = row - 1; rowIndex >= 0; rowIndex--)
                {
                    if ((int)this.RowIndexes[rowIndex] != -1)
                    {
                        dataRow = rowIndex;
                        break;
                    }
                }
            }

            if (-1 <= row && row < this.rowCount2)
            {
                int[] previousRows = { -1, -1, -1, -1, -1, -1 };
                if (this.excludeFormula)
                {
                    previousRows[0] = this.cellValues.GetPreviousRow(row);
                }
                else
                {
                    // Uses the same skip rule as the forward search. The any-value test still asks
                    // for the next column at or after -1, because it inspects one whole row, not a
                    // direction.
                    int r = this.cellValues.GetPreviousRow(row);
                    while (r != -1)
                    {
                        if (this.rowFormulas2[r] != null && this.rowFormulas2[r].ToString() != String.Empty && CellExpressions.IsCellEmpty(r))
                        {
                            r = this.cellValues.GetPreviousRow(r);
                        }
                        else
                        {
                            int f = this.cellValues.GetNextColumnAtOrAfter(r, -1);
                            if (f != -1) break;
                            r = this.cellValues.GetPreviousRow(r);
                        }
                    }
                    previousRows[0] = r;
                }
                if (!this.excludeTag)
                {
                    previousRows[1] = this.cellTags.GetPreviousRow(row);
                }
                if (!excludeNote)
                {
                    previousRows[2] = this.cellNotes.GetPreviousRow(row);
                }
                if (!this.excludeFormula)
                {
                    int formulaRow = this.CellExpressions.GetPreviousRow(row);
                    previousRows[3] = formulaRow;
                    // Max picks the nearer earlier row, because -1 loses to any valid index. For
                    // example, row formula 3 and cell expression row 6 give 6, and -1 with 6 also
                    // gives 6.
                    if (!formulaValueEmpty && this.rowFormulas2 != null && this.rowFormulas2.PopulatedEnd > 0)
                    {
                        previousRows[3] = Math.Max(this.rowFormulas2.PreviousNonNullIndexOf(row), formulaRow);
                    }
                }
                if (!this.excludeErrorText)
                {
                    previousRows[4] = this.cellErrorTexts.GetPreviousRow(row);
                    previousRows[5] = this.rowErrorTexts.PreviousNonNullIndexOf(row);
                }
                // Keeps the largest valid candidate. For example, data row 2 with slots {-1, 5,
                // -1, 4, -1, -1} returns 5.
                for (int i = 0; i < previousRows.Length; i++)
                {
                    int previousRow = previousRows[i];
                    if (previousRow != -1)
                    {
                        bool isSet = dataRow == -1 || previousRow > dataRow;
                        if (isSet)
                        {
                            dataRow = previousRow;
                        }
                    }
                }
            }
            return dataRow;
        }

        /// <summary>
        /// A row counts as empty only when every kind not excluded is empty there. Cell values are
        /// always checked. For error texts, both the cell error texts and the row error text must
        /// be absent.
        /// </summary>
        private bool IsCellEmpty(int row) 
        {
            bool noValues = this.cellValues.IsCellEmpty(row);
            bool noFormulas = this.excludeFormula || this.CellExpressions.IsCellEmpty(row);
            bool noTags = this.excludeTag || this.cellTags.IsCellEmpty(row);
            bool noNotes = this.excludeNote || this.cellNotes.IsCellEmpty(row);
            // This reads as excludeErrorText || (cell error texts empty && no row error text),
            // because && binds tighter than ||.
            bool noErrorTexts = this.excludeErrorText || this.cellErrorTexts.IsCellEmpty(row) && this.rowErrorTexts[row] == null;

            return noValues && noFormulas && noTags && noNotes && noErrorTexts;
        }

        /// <summary>
        /// Gets the next column containing data in the same row that the column parameter specifies.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <param name="column">The currently focused column (a 0-based index).</param>
        /// <returns>
        /// The index of the next non-empty column in the specified row; or –1 if no column is found
        /// that meets the conditions of the method.
        /// </returns>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            // Snapshots the current exclude flags and passes them along, so applying them inside
            // the search leaves the state unchanged. formulaValueEmpty is true, so column formulas
            // count only for row -1.
            ExcludeContents excludeContents = GetExcludeContentsFromStates();
            return NextNonEmptyColumnInRow(row, column, excludeContents, true);
        }

        /// <summary>
        /// Sets the four exclude flags from the mask and returns the previous flags as a mask,
        /// which callers pass back to restore them. For example, Formula|Note sets excludeFormula
        /// and excludeNote and clears excludeTag and excludeErrorText.
        /// </summary>
        private ExcludeContents ApplyExcludeContents(ExcludeContents contents)
        {
            ExcludeContents oldState = ExcludeContents.None;
            oldState |= this.excludeFormula ? ExcludeContents.Formula : ExcludeContents.None;
            oldState |= this.excludeNote ? ExcludeContents.Note : ExcludeContents.None;
            oldState |= this.excludeTag ? ExcludeContents.Tag : ExcludeContents.None;
            oldState |= this.excludeErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;
            this.excludeFormula = (contents & ExcludeContents.Formula) == ExcludeContents.Formula;
            this.excludeNote = (contents & ExcludeContents.Note) == ExcludeContents.Note;
            this.excludeTag = (contents & ExcludeContents.Tag) == ExcludeContents.Tag;
            this.excludeErrorText = (contents & ExcludeContents.ErrorText) == ExcludeContents.ErrorText;
            return oldState;
        }

        /// <summary>
        /// Builds the same mask as ApplyExcludeContents returns, but does not change any flag.
        /// </summary>
        internal virtual ExcludeContents GetExcludeContentsFromStates()
        {
            ExcludeContents excludeContents = ExcludeContents.None;
            excludeContents |= this.excludeFormula ? ExcludeContents.Formula : ExcludeContents.None;
            excludeContents |= this.excludeNote ? ExcludeContents.Note : ExcludeContents.None;
            excludeContents |= this.excludeTag ? ExcludeContents.Tag : ExcludeContents.None;
            excludeContents |= this.excludeErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;
            return excludeContents;
        }

        /// <summary>
        /// Gets the next column containing data in the same row, based on the excludeContents parameter that
        /// specifies the states that you want to exclude.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <param name="column">The currently focused column (a 0-based index).</param>
        /// <param name="excludeContents">A bitwise combination of enumerator values that restrict which contents
        /// are checked for sparseness.</param>
        /// <returns>
        /// The index of the next non-empty column in the specified row, taking into account specified
        /// states to ignore; or –1 if no column is found.
        /// </returns>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents)
        {
            // Passes formulaValueEmpty as false, so column formulas always take part in the
            // formula candidate.
            return NextNonEmptyColumnInRow(row, column, excludeContents, false);
        }

        /// <summary>
        /// Returns the smallest column after column in the given row that holds bound data or
        /// non-excluded sparse content, or -1. The exclude flags apply only for the duration of the
        /// call.
        /// </summary>
        internal virtual int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool formulaValueEmpty)
        {
            // The flags are changed here and restored in the finally block, so an exception in a
            // store or the data source cannot leave them altered.
            ExcludeContents oldStates = ApplyExcludeContents(excludeContents);
            int dataColumn = -1;
            try
            {
                // Bound data is checked first, scanning model columns from column + 1 to
                // ColumnCount. The first non-null, non-DBNull value sets the starting candidate.
                int dataRow = GetDataRowFromModelRow(row);
                if (dataRow != -1)
                {
                    System.Data.DataRowView dr = GetDataRow(dataRow);
                    int columnCount = ColumnCount;
                    int lastModelColumn;
                    if (dr == null)
                    {
                        IList listSource = GetListSource();
                        if (listSource != null)
                        {
                            object item = listSource[dataRow];
                            if (item != null)
                            {
                                PropertyDescriptorCollection itemProperties = TypeDescriptor.GetProperties(item);

                                for (int curColumn = column + 1; curColumn < columnCount; curColumn++)
                                {
                                    lastModelColumn = GetDataColumnFromModelColumn(curColumn);
                                    if (0 <= lastModelColumn && lastModelColumn < itemProperties.Count)
                                    {
                                        object obj = itemProperties[lastModelColumn].GetValue(item);
                                        if (obj != null && obj != DBNull.Value)
                                        {
                                            dataColumn = curColumn;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int curColumn = column + 1; curColumn < columnCount; curColumn++)
                        {
                            lastModelColumn = GetDataColumnFromModelColumn(curColumn);
                            if (lastModelColumn != -1)
                            {
                                object obj = dr[lastModelColumn];
                                if (obj != null && obj != DBNull.Value)
                                {
                                    dataColumn = curColumn;
                                    break;
                                }
                            }
                        }
                    }
                }
                
                // Both row and column may be -1. Indexes at or past rowCount2 or columnCount2 skip
                // the sparse stores and leave only the data-source candidate.
                if (-1 <= row && row < this.rowCount2 && -1 <= column && column < this.columnCount2)
                {
                    int[] nextColumns = new int[5];
                    // With row -1 the stores are asked for the next occupied column without regard
                    // to any row. Otherwise the search stays within the given row.
                    bool isBody = (row == -1);
                    if (this.excludeFormula)
                    {
                        nextColumns[0] = (isBody) ? cellValues.GetNextOccupiedColumn(column) : cellValues.GetNextColumnAtOrAfter(row, column);
                    }
                    else
                    {
                        int c = (isBody) ? cellValues.GetNextOccupiedColumn(column) : cellValues.GetNextColumnAtOrAfter(row, column);
                        while (c != -1)
                        {
                            // A value column is accepted only when no column formula, row formula
                            // or cell expression is set for that cell. If the row itself has a
                            // non-empty row formula, every value column is skipped and the slot
                            // stays -1.
                            if ((this.columnFormulas2[c] == null || this.columnFormulas2[c].ToString() == String.Empty)
                                && (row==-1 || this.rowFormulas2[row]==null ||this.rowFormulas2[row].ToString() == String.Empty)
                                && (row==-1 || this.CellExpressions[row, c] == null || this.CellExpressions[row, c].ToString() == String.Empty)) break;
                            c = (isBody) ? cellValues.GetNextOccupiedColumn(c) : cellValues.GetNextColumnAtOrAfter(row, c);
                        }
                        nextColumns[0] = c;
                    }
                    nextColumns[1] = (this.excludeTag)
                        ? -1 : (isBody)
                        ? cellTags.GetNextOccupiedColumn(column) : cellTags.GetNextColumnAtOrAfter(row, column);
                    nextColumns[2] = (excludeNote)
                        ? -1 : (isBody)
                        ? cellNotes.GetNextOccupiedColumn(column) : cellNotes.GetNextColumnAtOrAfter(row, column);
                    if (this.excludeFormula)
                    {
                        nextColumns[3] = -1;
                    }
                    else
                    {
                        int formulaValueColumn = (isBody)
                            ? CellExpressions.GetNextOccupiedColumn(column) : CellExpressions.GetNextColumnAtOrAfter(row, column);
                        // Column formulas join the formula candidate when row is -1 or
                        // formulaValueEmpty is false. The two sources combine by minimum. For
                        // example, column formula 8 and cell expression 3 give 3.
                        if (isBody || !formulaValueEmpty)
                        {
                            //take the smaller of the cell formula column and the column formula column
                            int columnFormulaColumn = -1;
                            if (this.columnFormulas2 != null && this.columnFormulas2.PopulatedEnd > 0)
                            {
                                columnFormulaColumn = columnFormulas2.NextNonNullIndexOf(column);
                            }

                            if (formulaValueColumn == -1 && columnFormulaColumn == -1)
                            {
                                nextColumns[3] = -1;
                            }
                            else  if(columnFormulaColumn == -1)
                            {
                                nextColumns[3] = formulaValueColumn;
                            }
                            else if(formulaValueColumn == -1)
                            {
                                nextColumns[3] = columnFormulaColumn;
                            }
                            else {
                                nextColumns[3] = Math.Min(columnFormulaColumn, formulaValueColumn);
                            }
                        }
                        else
                        {
                            nextColumns[3] = formulaValueColumn;
                        }
                    }
                    // Unlike the row searches, there is no row error text slot here, so only cell
                    // error texts are considered.
                    nextColumns[4] = (this.excludeErrorText)
                        ? -1 : (isBody)
                        ? cellErrorTexts.GetNextOccupiedColumn(column) : cellErrorTexts.GetNextColumnAtOrAfter(row, column);
                    // Keeps the smallest valid column. For example, data column 9 with slots {-1,
                    // 4, -1, 6, -1} returns 4.
                    for (int i = 0; i < nextColumns.Length; i++)
                    {
                        if (nextColumns[i] != -1)
                        {
                            if (dataColumn == -1 || nextColumns[i] < dataColumn)
                            {
                                dataColumn = nextColumns[i];
                            }
                        }
                    }
                }
            }
            finally
            {
                // Puts back the flags that were in force before the call.
                ApplyExcludeContents(oldStates);
            }
            return dataColumn;
        }

        /// <summary>
        /// Gets the previous column containing data in the same row that the column parameter
        /// specifies.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <param name="column">The currently focused column (a 0-based index).</param>
        /// <returns>
        /// The index of the previous non-empty column in the specified row; or –1 if no column is found 
        /// that meets the conditions of the method.
        /// </returns>
        public int PreviousNonEmptyColumnInRow(int row, int column)
        {
            // Uses the current exclude flags unchanged, with formulaValueEmpty true, so column
            // formulas do not count for ordinary rows.
            ExcludeContents excludeContents = GetExcludeContentsFromStates();
            return PreviousNonEmptyColumnInRow(row, column, excludeContents, true);
        }

        /// <summary>
        /// Gets the previous column containing data in the same row, excluding the specified sparse cell property
        /// states that are specified by the excludeContents parameter.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <param name="column">The currently focused column (a 0-based index).</param>
        /// <param name="excludeContents">A bitwise combination of enumerator values that specify the states that you want to exclude.</param>
        /// <returns>
        /// The index of the previous non-empty column in the specified row, taking into account specified
        /// states to ignore; or –1 if no column is found.
        /// </returns>
        public int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents)
        {
            // Passes formulaValueEmpty as false, so column formulas take part through the Max
            // below.
            return PreviousNonEmptyColumnInRow(row, column, excludeContents, false);
        }

        /// <summary>
        /// Mirror of the forward column search. It returns the largest column before column in the
        /// row that holds bound data or non-excluded content, or -1. The flags are swapped in and
        /// restored in the same way.
        /// </summary>
        internal virtual int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool formulaValueEmpty)
        {
            ExcludeContents oldStates = ApplyExcludeContents(excludeContents);
            int dataColumn = -1;
            try
            {
                int dataRow = GetDataRowFromModelRow(row);
                if (dataRow != -1)
                {
                    System.Data.DataRowView dr = GetDataRow(dataRow);
                    int columnCount = ColumnCount;
                    int lastModelColumn;
                    if (dr == null)
                    {
                        IList listSource = GetListSource();
                        if (listSource != null)
                        {
                            object item = listSource[dataRow];
                            if (item != null)
                            {
                                PropertyDescriptorCollection itemProperties = TypeDescriptor.GetProperties(item);

                                for (int curColumn = column - 1; curColumn >= 0; curColumn--)
                                {
                                    lastModelColumn = GetDataColumnFromModelColumn(curColumn);
                                    if (0 <= lastModelColumn && lastModelColumn < itemProperties.Count)
                                    {
                                        object obj = itemProperties[lastModelColumn].GetValue(item);
                                        if (obj != null && obj != DBNull.Value)
                                        {
                                            dataColumn = curColumn;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int curColumn = column - 1; curColumn >= 0; curColumn--)
                        {
                            lastModelColumn = GetDataColumnFromModelColumn(curColumn);
                            if (lastModelColumn != -1)
                            {
                                object obj = dr[lastModelColumn];
                                if (obj != null && obj != DBNull.Value)
                                {
                                    dataColumn = curColumn;
                                    break;
                                }
                            }
                        }
                    }
                }

                // For row -1 the result comes only from the column formulas. It replaces any
                // data-source candidate found above.
                if (row == -1)
                {
                    dataColumn = columnFormulas2.PreviousNonNullIndexOf(column);
                }
                else if (0 <= row && row < this.rowCount2 && -1 <= column && column < this.columnCount2)
                {
                    int[] previousColumns = new int[5];
                    if (this.excludeFormula)
                    {
                        previousColumns[0] = cellValues.GetPreviousColumnOrLast(row, column);
                    }
                    else
                    {
                        int c = cellValues.GetPreviousColumnOrLast(row, column);
                        while (c != -1)
                        {
                            if ((this.columnFormulas2[c] == null || this.columnFormulas2[c].ToString() == String.Empty)
                                && (this.rowFormulas2[row] == null || this.rowFormulas2[row].ToString() == String.Empty)
                                && (this.CellExpressions[row, c] == null || this.CellExpressions[row, c].ToString() == String.Empty)) break;
                            c = cellValues.GetPreviousColumnOrLast(row, c);
                        }
                        previousColumns[0] = c;
                    }
                    previousColumns[1] = (this.excludeTag)
                                ? -1 : cellTags.GetPreviousColumnOrLast(row, column);
                    previousColumns[2] = (excludeNote)
                                ? -1 : cellNotes.GetPreviousColumnOrLast(row, column);
                    if (!this.excludeFormula)
                    {
                        int formulaValueColumn = CellExpressions.GetPreviousColumnOrLast(row, column);
                        previousColumns[3] = formulaValueColumn;
                        // Max picks the nearer earlier column, with -1 losing to any valid index.
                        // For example, column formula 2 and cell expression column 5 give 5.
                        if (!formulaValueEmpty && this.columnFormulas2 != null && this.columnFormulas2.PopulatedEnd > 0)
                        {
                            previousColumns[3] = Math.Max(columnFormulas2.PreviousNonNullIndexOf(column), formulaValueColumn);
                        }
                    }
                    else
                    {
                        previousColumns[3] = -1;
                    }
                    previousColumns[4] = (this.excludeErrorText)
                                ? -1 : cellErrorTexts.GetPreviousColumnOrLast(row, column);
                    // Keeps the largest valid column among the store candidates and the
                    // data-source candidate.
                    for (int i = 0; i < previousColumns.Length; i++)
                    {
                        int previousColumn = previousColumns[i];
                        if (previousColumn != -1)
                        {
                            bool isSet = dataColumn == -1 || previousColumn > dataColumn;
                            if (isSet)
                            {
                                dataColumn = previousColumn;
                            }
                        }
                    }

                }
            }
            finally
            {
                // Restores the exclude flags that were in force before the call.
                ApplyExcludeContents(oldStates);
            }
            return dataColumn;
        }

        /// <summary>
        /// Serializes the DefaultSheetDataModel to XML file.
        /// </summary>
        /// <param name="w">The XML writer to save to.</param>
        /// <returns>True when the data model is successfully saved. Otherwise, false.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Forwards with saveDataSource set to true.
            return Serialize(w, true);
        }

        public bool Serialize(XmlTextWriter w, bool saveDataSource)
        {
            // Every overload of Serialize ends in SerializeInternal, with the data-source choice
            // passed through.
            return SerializeInternal(w, saveDataSource);
        }
    }
}
