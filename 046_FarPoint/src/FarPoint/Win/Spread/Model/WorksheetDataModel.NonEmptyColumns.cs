/*
 * Finds, within one row, the nearest column after or before a given column that holds content, and
 * also wraps sheet serialization and the import of Excel custom names. Both column searches first
 * apply the caller's exclusion flags to the model's ignore states and restore the earlier flags in
 * a finally block, so the change lasts only for the call. Each search checks the bound data row or
 * list item first. It then gathers candidate columns from worksheet storage, formulas, tags, notes
 * and error texts, and keeps the smallest candidate (next) or the largest (previous).
 */
namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using FarPoint.CalcEngine;
    using FarPoint.Excel;
    using FarPoint.Win;
    using FarPoint.Win.Spread.Design;
    using System.Runtime.Serialization;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;
    using System.Xml;
    using FarPoint.PluginCalendar.WinForms;
    using System.Collections.Generic;

    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport,
        IDataSourceSupport1, ICellValueQuery,
        ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport,
        IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3,
        IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent,
        IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer,
        IRangeFormulaSetter, IModelChangeNotifier
    {
        /// <summary>
        /// Getting the next column index which data is not empty compare to current row and column.
        /// Data comparing ignores empty block.
        /// </summary>
        internal override int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool ignoreColumnFormula)
        {
            // Returns the flags that were in force before, so the finally block can put them back
            // even when the method returns early or throws.
            ExcludeContents originalExcludeContents = this.ApplyExcludeContentsToStates(excludeContents);
            int retVal = -1;
            try
            {
                // A result of -1 means no bound data row maps to this model row, so the
                // data-source scan is skipped and only sheet storage is searched.
                int modelRow = GetDataRowFromModelRow(row);
                if (-1 != modelRow)
                {
                    // With DataSource, we check the data source first.
                    DataRowView dataRow = GetDataRow(modelRow);
                    int modelColumnCount = ColumnCount;
                    // Without a DataRowView the row may come from a plain list; its item's values
                    // are then read through property descriptors, with the mapped data column used
                    // as the property index.
                    if (null == dataRow)
                    {
                        IList list = GetListSource();
                        if (null != list)
                        {
                            object objectData = list[modelRow];
                            if (null != objectData)
                            {
                                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(objectData);
                                // Scans rightward from the column after the start and stops at the
                                // first value that is neither null nor DBNull.
                                for (int j = column + 1; j < modelColumnCount; j++)
                                {
                                    int dataColumn = GetDataColumnFromModelColumn(j);
                                    // Unbound columns (-1) and indexes past the item's property
                                    // count are skipped rather than read.
                                    if (0 <= dataColumn && dataColumn < properties.Count)
                                    {
                                        var val = properties[dataColumn].GetValue(objectData);
                                        if (null != val && DBNull.Value != val)
                                        {
                                            retVal = j;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = column + 1; j < modelColumnCount; j++)
                        {
                            int dataColumn = GetDataColumnFromModelColumn(j);
                            // A data column of -1 marks an unbound column, which has no DataRow
                            // field to read.
                            if (-1 != dataColumn)
                            {
                                var val = dataRow[dataColumn];
                                if (null != val && DBNull.Value != val)
                                {
                                    retVal = j;
                                    break;
                                }
                            }
                        }
                    }

                    // The column directly after the start is the closest possible answer, so no
                    // other source can beat it. For example, with column 4 and data found at 5 the
                    // method returns 5 at once, and the finally block still restores the flags.
                    if (retVal == column + 1)
                    {
                        return retVal;
                    }
                }

                // Row -1 is accepted and switches the search to column-wide lookups. Column -1
                // lets the search begin before the first column.
                if (-1 <= row && row < RowCount && -1 <= column && column < ColumnCount)
                {
                    // Slots hold candidates from worksheet data (0), tags (1), notes (2), formulas
                    // (3) and error texts (4); -1 in a slot means no candidate.
                    int[] retVals = new int[5];

                    bool getColumnFormulaIndex = (row == -1);
                    int columnFormulaIndex = -1;

                    // When formulas are ignored, the storage result goes straight into slot 0 and
                    // slot 3 stays -1.
                    if (this.ignoreFormula)
                    {// Since the workbook is calculated, we don't need to worry about the expression type.
                        if (getColumnFormulaIndex)
                        {
                            retVals[0] = _worksheet.NextNonEmptyDataColumn(column);
                        }
                        else
                        {
                            retVals[0] = _worksheet.NextNonEmptyDataColumnInRow(row, column, false);
                        }
                    }
                    else
                    {
                        columnFormulaIndex = (getColumnFormulaIndex ? _worksheet.NextNonEmptyDataColumn(column) : _worksheet.NextNonEmptyDataColumnInRow(row, column, false));
                        RowColumnFormulaWrapGCExpression expr = null;
                        // Only with a real row and ignoreColumnFormula set does the loop advance.
                        // It passes over columns whose expression is a wrapped formula that is not
                        // a row formula, and stops at the first column without such an expression.
                        while (columnFormulaIndex != -1)
                        {
                            if (getColumnFormulaIndex || !ignoreColumnFormula) break;
                            expr = _worksheet.GetExpression(row, columnFormulaIndex) as RowColumnFormulaWrapGCExpression;
                            if (expr == null || expr.IsRowFormula)
                                break;

                            columnFormulaIndex = (getColumnFormulaIndex ? _worksheet.NextNonEmptyDataColumn(columnFormulaIndex) : _worksheet.NextNonEmptyDataColumnInRow(row, columnFormulaIndex, false));
                        }

                        // The same index serves as both the data candidate and the formula
                        // candidate in slot 3.
                        retVals[0] = columnFormulaIndex;
                    }

                    // Tags, notes and error texts use column-wide lookups for row -1 and per-row
                    // lookups otherwise; an ignore flag forces -1 for that source.
                    retVals[1] = (this.ignoreTag ? -1 : (getColumnFormulaIndex ? cellTags.GetNextOccupiedColumn(column) : cellTags.GetNextColumnAtOrAfter(row, column)));
                    retVals[2] = (this.ignoreNote ? -1 : (getColumnFormulaIndex ? cellNotes.GetNextOccupiedColumn(column) : cellNotes.GetNextColumnAtOrAfter(row, column)));
                    retVals[3] = this.ignoreFormula ? -1 : columnFormulaIndex;
                    retVals[4] = (this.ignoreErrorText ? -1 : (getColumnFormulaIndex ? cellErrorTexts.GetNextOccupiedColumn(column) : cellErrorTexts.GetNextColumnAtOrAfter(row, column)));

                    // Computes minimum value
                    for (int i = 0; i < retVals.Length; i++)
                    {
                        // Takes the minimum over non -1 slots, and any data-source hit already in
                        // retVal takes part too. For example, data source 9, tags 6 and notes -1
                        // give 6.
                        if (retVals[i] != -1 && (retVal == -1 || retVals[i] < retVal))
                            retVal = retVals[i];
                    }
                }
            }
            finally
            {
                // Restores the caller's earlier exclusion states whatever path the method took.
                this.ApplyExcludeContentsToStates(originalExcludeContents);
            }

            return retVal;
        }

        /// <summary>
        /// Getting the previous column index which data is not empty compare to current row and column.
        /// Data comparing ignores empty block.
        /// </summary>
        internal override int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool ignoreColumnFormula)
        {
            ExcludeContents originalExcludeContents = this.ApplyExcludeContentsToStates(excludeContents);
            int retVal = -1;
            try
            {
                // Mirrors the forward search, but scans leftward; a data-source hit stays in
                // retVal and competes in the maximum below.
                int modelRow = GetDataRowFromModelRow(row);
                if (-1 != modelRow)
                {
                    // With DataSource, we check the data source first.
                    DataRowView dataRow = GetDataRow(modelRow);
                    int modelColumnCount = ColumnCount;
                    if (null == dataRow)
                    {
                        IList list = GetListSource();
                        if (null != list)
                        {
                            object objectData = list[modelRow];
                            if (null != objectData)
                            {
                                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(objectData);
                                // Scans from the column before the start down to column 0 and
                                // stops at the first value that is neither null nor DBNull.
                                for (int j = column - 1; j >= 0; j--)
                                {
                                    int dataColumn = GetDataColumnFromModelColumn(j);
                                    if (0 <= dataColumn && dataColumn < properties.Count)
                                    {
                                        var val = properties[dataColumn].GetValue(objectData);
                                        if (null != val && DBNull.Value != val)
                                        {
                                            retVal = j;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = column - 1; j >= 0; j--)
                        {
                            int dataColumn = GetDataColumnFromModelColumn(j);
                            if (-1 != dataColumn)
                            {
                                var val = dataRow[dataColumn];
                                if (null != val && DBNull.Value != val)
                                {
                                    retVal = j;
                                    break;
                                }
                            }
                        }
                    }
                }

                // For row -1 only the nearest preceding column formula counts, and it replaces any
                // earlier data-source result.
                if (-1 == row)
                {
                    retVal = this.columnFormulas.PreviousNonEmptyIndex(column);
                    return retVal;
                }

                // Unlike the forward search, row -1 has already returned, so only real rows reach
                // this block.
                if (0 <= row && row < RowCount && -1 <= column && column < ColumnCount)
                {
                    int[] retVals = new int[5];

                    if (this.ignoreFormula)
                        retVals[0] = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, false);
                    else
                    {
                        int tempIndex = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, false);
                        while (tempIndex != -1)
                        {
                            if (this.columnFormulas[tempIndex] == null && this.rowFormulas[row] == null && !_worksheet.HasCellGotData(row, tempIndex, GrapeCity.Spreadsheet.Win.IncludeContents.Value)) break;
                            tempIndex = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, tempIndex, false);
                        }

                        retVals[0] = tempIndex;
                    }

                    // With an ignore flag set, tags, notes and error texts each contribute -1
                    // rather than a column.
                    retVals[1] = this.ignoreTag ? -1 : cellTags.GetPreviousColumnOrLast(row, column);
                    retVals[2] = this.ignoreNote ? -1 : cellNotes.GetPreviousColumnOrLast(row, column);

                    if (this.ignoreFormula)
                        retVals[3] = -1;
                    else
                    {
                        // Since the data is calculated, we may not need to check everything here.
                        int columnFormulaIndex = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(row, column, true);
                        retVals[3] = columnFormulaIndex;
                        // When column formulas are not ignored and some exist, slot 3 takes the
                        // larger of the nearest preceding column formula and the storage result.
                        // For example, a formula at 3 and storage at 5 give 5.
                        if (!ignoreColumnFormula && this.columnFormulas != null && this.columnFormulas.DataLength > 0)
                        {
                            retVals[3] = Math.Max(columnFormulas.PreviousNonEmptyIndex(column), columnFormulaIndex);
                        }
                    }

                    retVals[4] = this.ignoreErrorText ? -1 : cellErrorTexts.GetPreviousColumnOrLast(row, column);

                    for (int i = 0; i < retVals.Length; i++)
                    {
                        int index = retVals[i];
                        if (index != -1)
                        {
                            // The nearest preceding column is the largest index, so the maximum
                            // over non -1 slots is kept. For example, with start 10, tags 7, notes
                            // 2 and data 8, the result is 8.
                            bool tooLarge = (retVal == -1) || (index > retVal);
                            if (tooLarge)
                                retVal = index;
                        }
                    }
                }
            }
            finally
            {
                this.ApplyExcludeContentsToStates(originalExcludeContents);
            }

            return retVal;
        }

        /// <summary>
        /// Reads and writes the backing field directly, with no checks or side effects.
        /// </summary>
        internal override bool needSerializeRelations
        {
            get { return _needSerializeRelations; }
            set { _needSerializeRelations = value; }
        }

        /// <summary>
        /// Serialize current model into XmlTextWriter.
        /// </summary>
        /// <param name="w">XML stream</param>
        internal override bool SerializeInternal(XmlTextWriter w, bool saveDataSource)
        {
            // Hands this model, the writer and the underlying worksheet to SheetSerializer and
            // returns its result unchanged; saveDataSource is passed through.
            return SheetSerializer.SerializeSheet(this, w, _worksheet, saveDataSource);
        }

        #region AddCustomNameImportExcel
        ///<summary>
        ///Add custom name when import Excel file.
        ///</summary>
        internal void AddCustomNameImportExcel(string name, FarPoint.CalcEngine.Expression expr, string comment, bool modelScope)
        {
            Parser p = Parser.Default;
            // Converts the imported expression back to formula text relative to row 0, column 0
            // before it is stored with the name.
            string formula = p.Unparse(expr, 0, 0, true);
            // When modelScope is true the name is scoped to this worksheet; otherwise null is
            // passed as the scope.
            _worksheet.WorkbookImpl.AddImportCustomName(name, formula, comment, modelScope ? _worksheet : null);
        }
        #endregion
    }
}
