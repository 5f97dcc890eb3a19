/*
 * Keeps a worksheet data model's side data in step with an engine worksheet and workbook, and
 * writes that data out. Table lookups and clipboard paste go through the workbook's tables: a
 * pasted formula has its table references retargeted and is then unparsed at the paste cell. The
 * Process* methods are called for clear, insert, remove and swap edits. They keep the model's
 * sparse stores (notes, tags, error texts, row and column formulas) and its cached row and column
 * counts aligned with the sheet. The ISpreadDataSerializer members write custom functions, names,
 * data binding, common settings and row and column formulas, either as XML elements or as
 * SerializationInfo entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Security;
using System.Runtime.Serialization;
using System.Data;
using FarPoint.CalcEngine;
using System.Reflection;
using FarPoint.Win;
using GrapeCity.CalcEngine;
using expr = GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport,
        IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent
    ,IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        #region field

        /// <summary>
        /// Each mask is tested as (options &amp; mask) == mask, so every bit of the mask must be
        /// set. Because 7 holds all the bits of 3, and 3 holds all the bits of 2, an options value
        /// that passes the ClearCellInfoOptions test also passes the swap and formula tests.
        /// </summary>
        private const GrapeCity.Spreadsheet.ManipulationOptions FormulaOptions = (GrapeCity.Spreadsheet.ManipulationOptions)2;
        private const GrapeCity.Spreadsheet.ManipulationOptions SwapCellInfoOptions = (GrapeCity.Spreadsheet.ManipulationOptions)3;
        private const GrapeCity.Spreadsheet.ManipulationOptions ClearCellInfoOptions = (GrapeCity.Spreadsheet.ManipulationOptions)7;
        #endregion

        #region ITableModelSupport - Clip board paste
        string ITableModelSupport.AdjustFormulaOnClipboardPaste(string formula, Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables, int row, int column, ReferenceStyle referenceStyle)
        {
            // The reference style decides only how the retargeted expression is turned back into
            // text; RetargeTableReference gets the same style for parsing.
            bool useR1C1 = referenceStyle == ReferenceStyle.R1C1;
            GrapeCity.CalcEngine.Expression retargetedExpression;
            // Renames or drops table references using the added and removed table maps. A null
            // expression means the formula was left as it was.
            this.RetargeTableReference(formula, addTables, removeTables, row, column, referenceStyle, out retargetedExpression);
            // Negative row or column values are raised to 0 to give the unparse a valid base cell;
            // for example, row -1 and column 4 unparse relative to cell (0, 4). With no retargeted
            // expression, the caller gets its input string back.
            return (retargetedExpression != null) ? _worksheet.UnParseFormula(retargetedExpression, row >= 0 ? row : 0, column >= 0 ? column : 0, useR1C1, false) : formula;
        }

        bool ITableModelSupport.VerifyTableCellRangeAndRowOrColumnFormula(int headerRowIndex, int totalRowIndex, int firstColumn, int lastColumn)
        {           
            return true;
        }
        #endregion

        #region Table collection
        ITableRangeManager ITableModelSupport.TableRangeManager
        {
            get
            {
                return _tableCollection;
            }
            // Assigns only when a different manager is given, so setting the same instance again
            // changes nothing.
            set
            {
                if (value != _tableCollection)
                {
                    _tableCollection = value;
                }
            }
        }

        ITableRange ITableModelSupport.GetTable(string name)
        {
            // A null or empty name returns null at once, without asking the workbook.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Tables are looked up workbook-wide, not only on this sheet. A found table is
            // expected to be a TableHandle, whose TableRange is returned.
            GrapeCity.Spreadsheet.Table table = this.workbook.FindTable(name);
            return table == null ? null : ((TableHandle)table).TableRange;
        }

        Hashtable ITableModelSupport.GetAllTableData()
        {
            return this.GetAllTableData();
        }

        /// <summary>
        /// Builds a fresh name-to-range map on each call, so changes made to it never reach the
        /// workbook.
        /// </summary>
        private Hashtable GetAllTableData()
        {
            // Keys compare case-insensitively under the current culture, so "Sales" and "SALES"
            // find the same entry.
            Hashtable hashtable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            GrapeCity.Spreadsheet.Table[] tables = this.workbook.GetAllTables();
            // When the workbook reports no tables (null), the method returns an empty map.
            if (tables != null)
            {
                foreach (GrapeCity.Spreadsheet.Table table in tables)
                {
                    TableHandle handle = (TableHandle)table;
                    hashtable.Add(handle.TableRange.Name, handle.TableRange);
                }
            }
            return hashtable;
        }
        #endregion

        #region ISupportFindFormulaDependent
        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> infoDict, int row, int column, int rowCount, int columnCount, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
        }

        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> tableInfoDict, string tableName, int tableColumnStartIndex, int tableColumnEndIndex, bool getCells, bool getRows, bool getColumns, bool getObjects)
        {
        }
        #endregion
        
        /// <summary>
        /// Clears side data for a block; a row or column of -1 stands for every row or every
        /// column. The count that goes with a -1 index is replaced by the full size. A block
        /// running past the end is cut back; for example, with 100 rows, row 90 and rowCount 20
        /// give rowCount 10.
        /// </summary>
        internal void ProcessClear(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            int rc = this.RowCount;       
            int cc = this.ColumnCount;
            bool clean_column_formula = false;
            bool clean_rows_formula = false;
            // Clearing every row of some columns means those whole columns are cleared, so their
            // column formulas may go too.
            if (row == -1)
            {
                row = 0;
                rowCount = rc;
                clean_column_formula = true;
            }
            else if (row + rowCount > rc)
            {
                rowCount = rc - row;
            }
            // Clearing every column of some rows means those whole rows are cleared, so their row
            // formulas and row error texts may go too.
            if (column == -1)
            {
                column = 0;
                columnCount = cc;
                clean_rows_formula = true;
            }
            else if (column + columnCount > cc)
            {
                columnCount = cc - column;
            }

            // Formula stores are touched only when all FormulaOptions bits are in options. Column
            // formulas are cleared only for whole columns, and row formulas only for whole rows.
            if ((options & FormulaOptions) == FormulaOptions)
            {
                if (clean_column_formula && columnCount > 0 && columnFormulas.DataLength > 0)
                {
                    columnFormulas.Clear(column, columnCount);
                }
                if (clean_rows_formula && rowCount > 0)
                {
                    if (rowFormulas.DataLength > 0)
                    {
                        rowFormulas.Clear(row, rowCount);
                    }
                    rowErrorTexts.ClearRange(row, rowCount);
                }
            }
            // After any clearing, the block is passed to ApplyRowFormula and ApplyColumnFormula,
            // each only while its formula store still holds data. Inclusive end indexes come from
            // start + count - 1; for example, row 5 with rowCount 3 gives rows 5 to 7.
            if ((options & FormulaOptions) == FormulaOptions)
            {
                if (rowFormulas.DataLength > 0)
                {
                    ApplyRowFormula(row, row + rowCount - 1, column, column + columnCount - 1, true);
                }
                if (columnFormulas.DataLength > 0)
                {
                    ApplyColumnFormula(row, row + rowCount - 1, column, column + columnCount - 1, true, false);
                }
            }
            // Notes, tags and cell error texts are cleared only for a non-empty block and only
            // when every ClearCellInfoOptions bit is set.
            if (rowCount > 0 && columnCount > 0 && (options & ClearCellInfoOptions) == ClearCellInfoOptions)
            {
                cellNotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                cellTags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                cellErrorTexts.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }
        }

        /// <summary>
        /// Shifts the per-cell stores to open count columns at column and adds count to the cached
        /// column count. The column formula array is then resized to the worksheet's own column
        /// count, so the two indexings match.
        /// </summary>
        internal void ProcessInsertColumns(int column, int count)
        {
            cellNotes.InsertColumns(column, count);
            cellErrorTexts.InsertColumns(column, count);
            cellTags.InsertColumns(column, count);
            columnCount += count;
            if (columnFormulas.Length != ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount)
            {
                columnFormulas.Length = ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount;
            }
            // The new columns are passed to ApplyRowFormula for every row, from row 0 to RowCount
            // - 1. For example, inserting 2 columns at 3 covers columns 3 to 4.
            ApplyRowFormula(0, this.RowCount - 1, column, column + count - 1, true);
        }

        /// <summary>
        /// Mirrors ProcessInsertColumns for rows. It also shifts the per-row error texts, resizes
        /// the row formula array to the worksheet's row count, and passes the new rows across all
        /// columns to ApplyColumnFormula.
        /// </summary>
        internal void ProcessInsertRows(int row, int count)
        {
            rowErrorTexts.Insert(row, count);
            cellErrorTexts.InsertRows(row, count);
            cellNotes.InsertRows(row, count);
            cellTags.InsertRows(row, count);
            rowCount += count;
            if (rowFormulas.Length != ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount)
            {
                rowFormulas.Length = ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount;
            }
            this.ApplyColumnFormula(row, row + count - 1, 0, (this.ColumnCount - 1), true, true);
        }

        /// <summary>
        /// Does nothing when no worksheet is attached. The formula arrays are not resized here,
        /// while the per-cell stores shift left and the cached column count drops by count.
        /// </summary>
        internal void ProcessRemoveColumns(int column, int count)
        {
            if (_worksheet == null)
            {
                return;
            }          
            cellNotes.RemoveColumns(column, count);
            cellErrorTexts.RemoveColumns(column, count);
            // The null-conditional call lets removal go on when no tag store exists.
            cellTags?.RemoveColumns(column, count);          
            columnCount -= count;
        }

        /// <summary>
        /// Row counterpart of ProcessRemoveColumns, which also removes the per-row error texts for
        /// the removed rows.
        /// </summary>
        internal void ProcessRemoveRows(int row, int count)
        {
            if (_worksheet == null)
            {
                return;
            }           
            rowErrorTexts.RemoveRange(row, count);
            cellErrorTexts.RemoveRows(row, count);
            cellNotes.RemoveRows(row, count);
            cellTags?.RemoveRows(row, count);           
            rowCount -= count;
        }

        /// <summary>
        /// Swaps two same-sized blocks. fromRow -1 means whole columns are swapped (flag2), and
        /// fromColumn -1 means whole rows are swapped (flag); each resets both starts to 0 and uses
        /// the full size as the count.
        /// </summary>
        internal void ProcessSwap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            bool flag = false;
            bool flag2 = false;
            if (fromRow == -1)
            {
                flag2 = true;
                fromRow = 0;
                toRow = 0;
                rowCount = this.RowCount;
            }
            if (fromColumn == -1)
            {
                // For whole rows, row error texts move with their rows. This is done before
                // fromColumn is reset, using the row range already settled above.
                SparseArray2.SwapRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount);
                flag = true;
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            // Applies the buffered cell values. Each valuesdest entry is written at the
            // destination cell and each valuessrc entry at the source cell, matched by position in
            // the block. For example, with fromRow 2 and toRow 10, i = 3 reads buffer row 1 and
            // writes row 11. Null entries leave their cell as it is.
            if (valuesdest != null && valuesdest.Length > 0 && valuesdest != null && valuesdest.Length > 0)
            {
                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        object val = valuesdest[i - fromRow, j - fromColumn];
                        if (val != null)
                        {
                            SetValue(toRow + i - fromRow, toColumn + j - fromColumn, val);
                        }
                        object val2 = valuessrc[i - fromRow, j - fromColumn];
                        if (val2 != null)
                        {
                            SetValue(i, j, val2);
                        }
                    }
                }
            }
            // Row and column formulas are handled only when every FormulaOptions bit is set. list
            // and list3 gather column formula indexes in the destination and source columns; list2
            // and list4 gather row formula indexes in the destination and source rows.
            if ((options & FormulaOptions) == FormulaOptions)
            {
                List<int> list = new List<int>();
                List<int> list2 = new List<int>();
                List<int> list3 = new List<int>();
                List<int> list4 = new List<int>();
                if (!flag && this.columnFormulas.DataLength > 0)
                {
                    // When whole columns are swapped, the column formulas go with them in a single
                    // sparse swap, and no per-cell handling is needed.
                    if (flag2)
                    {
                        GrapeCity.CalcEngine.SparseArray<expr>.Swap(this.columnFormulas, fromColumn, this.columnFormulas, toColumn, columnCount);
                    }
                    else
                    {
                        // Passing the index just before the range makes the scan include the
                        // range's first column, as scans started from -1 include index 0. The scan
                        // stops at the first index past the inclusive end or at -1.
                        int num = this.columnFormulas.NextNonEmptyIndex(fromColumn - 1);
                        int num2 = fromColumn + columnCount - 1;
                        while (num > -1 && num <= num2)
                        {
                            list3.Add(num);
                            num = this.columnFormulas.NextNonEmptyIndex(num);
                        }
                        num2 = toColumn + columnCount - 1;
                        num = this.columnFormulas.NextNonEmptyIndex(toColumn - 1);
                        while (num > -1 && num <= num2)
                        {
                            list.Add(num);
                            num = this.columnFormulas.NextNonEmptyIndex(num);
                        }
                    }
                }
                if (!flag2 && this.rowFormulas.DataLength > 0)
                {
                    // When whole rows are swapped, the row formulas go with them in one swap; when
                    // whole columns are swapped, row formulas are left alone.
                    if (flag && !flag2)
                    {
                        GrapeCity.CalcEngine.SparseArray<expr>.Swap(this.rowFormulas, fromRow, this.rowFormulas, toRow, rowCount);
                    }
                    else if (!flag2)
                    {
                        int num = this.rowFormulas.NextNonEmptyIndex(fromRow - 1);
                        int num2 = fromRow + rowCount - 1;
                        while (num > -1 && num <= num2)
                        {
                            list4.Add(num);
                            num = this.rowFormulas.NextNonEmptyIndex(num);
                        }
                        num = this.rowFormulas.NextNonEmptyIndex(toRow - 1);
                        num2 = toRow + rowCount - 1;
                        while (num > -1 && num <= num2)
                        {
                            list2.Add(num);
                            num = this.rowFormulas.NextNonEmptyIndex(num);
                        }
                    }
                }
                // A column formula found at destination column num is paired with source column
                // fromColumn + (num - toColumn), and the source rows of that column go to
                // ColumnFormulaToValue. For example, fromColumn 2, toColumn 5 and a formula at 6
                // give source column 3.
                if (list.Count > 0)
                {
                    foreach (int num in list)
                    {
                        ColumnFormulaToValue(fromRow, fromRow + rowCount - 1, fromColumn + (num - toColumn));
                    }
                }
                // The reverse pairing: a column formula in the source range maps to toColumn +
                // (num - fromColumn) over the destination rows.
                if (list3.Count > 0)
                {
                    foreach (int num in list3)
                    {
                        ColumnFormulaToValue(toRow, toRow + rowCount - 1, toColumn + (num - fromColumn));
                    }
                }
                // Same pairing for row formulas, mapping destination row num to fromRow + (num -
                // toRow) over the source columns, and the other way for list4.
                if (list2.Count > 0)
                {
                    foreach (int num in list2)
                    {
                        RowFormulaToValue(fromColumn, fromColumn + columnCount - 1, fromRow + (num - toRow));
                    }
                }
                if (list4.Count > 0)
                {
                    foreach (int num in list4)
                    {
                        RowFormulaToValue(toColumn, toColumn + columnCount - 1, toRow + (num - fromRow));
                    }
                }
            }
            // Notes, tags and cell error texts swap as whole blocks only when every
            // SwapCellInfoOptions bit is set. End indexes are inclusive.
            if ((options & SwapCellInfoOptions) == SwapCellInfoOptions)
            {
                cellNotes.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellTags.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                cellErrorTexts.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            }
            // Both value buffers are dropped after every swap, so a later swap writes values only
            // if they are filled again first.
            valuesdest = null;
            valuessrc = null;
        }

        public void OnDeserialization(object sender)
        {

        }

        /// <summary>
        /// Returns the model's own resolver instance, so callers see the functions registered on
        /// this model.
        /// </summary>
        GrapeCity.CalcEngine.FunctionResolver ISpreadDataSerializer.GetFunctionResolver()
        {
            return this.functionResolver;
        }

        void ISpreadDataSerializer.SerializeCustomFunctions(System.Xml.XmlTextWriter w)
        {
            // Writes nothing at all when no functions are registered.
            if (this.functionResolver.Count > 0)
            {
                bool flag = false;
                IEnumerator<GrapeCity.CalcEngine.Function> functionEnumerator = this.functionResolver.GetFunctionEnumerator();
                while (functionEnumerator.MoveNext())
                {
                    GrapeCity.CalcEngine.Function current = functionEnumerator.Current;
                    FunctionInfoAdapter adapter = current as FunctionInfoAdapter;
                    if (adapter != null)
                    {
                        FarPoint.CalcEngine.FunctionInfo value = adapter.Info;
                        // Only functions wrapped in FunctionInfoAdapter with an info the
                        // serializer can handle are written; any other function is left out.
                        if (Serializer.CanSerializeObject(value))
                        {
                            // The CustomFunctions wrapper is opened only at the first written
                            // function, so no empty element is written. The flag closes it just
                            // once at the end.
                            if (!flag)
                            {
                                w.WriteStartElement("CustomFunctions");
                                flag = true;
                            }
                            Serializer.SerializeObject(value, "CustomFunction", w);
                        }
                    }
                }
                if (flag)
                {
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Gathers names in three passes: workbook and sheet names from the engine, then model
        /// names, then custom names. The three dictionaries hold definition, comment and scope,
        /// each keyed by the name's position in list.
        /// </summary>
        void ISpreadDataSerializer.SerializeCustomNames(XmlTextWriter w)
        {
            List<string> list = new List<string>();
            Dictionary<int, string> dictionary_1 = new Dictionary<int, string>();
            Dictionary<int, string> dictionary_2 = new Dictionary<int, string>();
            Dictionary<int, string> dictionary_3 = new Dictionary<int, string>();
            if (!_worksheet.ignoreCustomNames)
            {
                foreach (GrapeCity.Spreadsheet.IName name in this.GetCustomNames((GrapeCity.Spreadsheet.Worksheet)_worksheet))
                {
                    list.Add(name.Name);
                    int num = list.Count - 1;
                    dictionary_1[num] = name.RefersToR1C1;
                    dictionary_2[num] = name.Comment;
                    // A name on this sheet gets WS_NAME as its scope, a name on another sheet gets
                    // that sheet's name, and a name with no sheet gets an empty scope.
                    if ((GrapeCity.Spreadsheet.Worksheet)name.Worksheet == (GrapeCity.Spreadsheet.Worksheet)_worksheet)
                    {
                        dictionary_3[num] = WS_NAME;
                    }
                    else
                    {
                        dictionary_3[num] = (name.Worksheet == null) ? string.Empty : name.Worksheet.Name;
                    }
                }
                if (this.ModelNameList != null && this.ModelNameList.Length != 0)
                {
                    for (int i = 0; i < this.ModelNameList.Length; i++)
                    {
                        // For model names, a value definition wins over an object definition. An
                        // object is cast to string, and a name with neither is skipped. These
                        // names always get WS_NAME as their scope.
                        if (this.ModelScopeValues != null && this.ModelScopeValues.Length > i && this.ModelScopeValues[i] != null)
                        {
                            list.Add(this.ModelNameList[i]);
                            int num = list.Count - 1;
                            dictionary_1[num] = this.ModelScopeValues[i];
                            dictionary_3[num] = WS_NAME;
                            dictionary_2[num] = this.ModelCommentList[i];
                        }
                        else if (this.ModelScopeObjects != null && this.ModelScopeObjects.Length > i && this.ModelScopeObjects[i] != null)
                        {
                            list.Add(this.ModelNameList[i]);
                            int num = list.Count - 1;
                            dictionary_1[num] = (string)this.ModelScopeObjects[i];
                            dictionary_3[num] = WS_NAME;
                            dictionary_2[num] = this.ModelCommentList[i];
                        }
                    }
                }
                if (this.CustomNames != null && this.CustomNames.Length != 0)
                {
                    for (int i = 0; i < this.CustomNames.Length; i++)
                    {
                        // Custom names follow the same value-before-object rule, but they get an
                        // empty scope, as workbook-level names do.
                        if (this.customNameValues != null && this.customNameValues.Length > i && this.customNameValues[i] != null)
                        {
                            list.Add(this.CustomNames[i]);
                            int num = list.Count - 1;
                            dictionary_3[num] = string.Empty;
                            dictionary_1[num] = this.customNameValues[i];
                            dictionary_2[num] = this.customNameComments[i];
                        }
                        else if (this.customNameObjects != null && this.customNameObjects.Length > i && this.customNameObjects[i] != null)
                        {
                            list.Add(this.CustomNames[i]);
                            int num = list.Count - 1;
                            dictionary_1[num] = (string)this.customNameObjects[i];
                            dictionary_3[num] = string.Empty;
                            dictionary_2[num] = this.customNameComments[i];
                        }
                    }
                }
            }
            if (list.Count > 0)
            {
                bool flag = false;
                string[] array = new string[list.Count];
                list.CopyTo(array, 0);
                // Entries with an empty name or an empty definition are not written, though
                // comment and scope may be null. The NamedExpressions wrapper is opened lazily, so
                // a sheet with no written name leaves no element.
                for (int index = 0; index < array.Length; index++)
                {
                    string str3 = array[index];
                    string str = dictionary_1[index];
                    if ((str3 != null) && (str3.Length > 0) && (str != null) && (str.Length > 0))
                    {
                        if (!flag)
                        {
                            w.WriteStartElement("NamedExpressions");
                            flag = true;
                        }
                        w.WriteStartElement("NamedExpression");
                        Serializer.SerializeString(str3, "Name", w);
                        Serializer.SerializeString(str, "Value", w);
                        Serializer.SerializeString(dictionary_2[index], "comments", w);
                        Serializer.SerializeString(dictionary_3[index], "Scope", w);
                        w.WriteEndElement();
                    }
                }
                if (flag)
                {
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// AutoGenerateColumns and UnBoundNewRowIndex are always written. DataSource is written
        /// only when saveDataSource is set, and DataMember only when non-empty.
        /// </summary>
        void ISpreadDataSerializer.SerializeDataSource(System.Xml.XmlTextWriter w, bool saveDataSource)
        {
            DataBindingManager dataManager = (DataBindingManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
            w.WriteElementString("AutoGenerateColumns", dataManager.AutoGenerateColumns.ToString(CultureInfo.InvariantCulture));
            if (saveDataSource && this.DataSource != null)
            {
                Serializer.SerializeObject(this.DataSource, "DataSource", w);
            }
            if (this.DataMember != null && this.DataMember.Length > 0)
            {
                Serializer.SerializeString(this.DataMember, "DataMember", w);
            }
            // Parent relation data is written only when relations are flagged for saving, a parent
            // model exists, the parent row index is 0 or more and the relation name is not empty.
            if (this.needSerializeRelations && dataManager.ParentSheetModel != null && this.ParentRowIndex >= 0 && this.ParentRelationName != string.Empty)
            {
                Serializer.SerializeObject(dataManager.ParentSheetModel, "ParentModel", w);
                w.WriteElementString("ParentRowIndex", this.ParentRowIndex.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("ParentRelationName", this.ParentRelationName);
            }
            w.WriteElementString("UnBoundNewRowIndex", ((GrapeCity.Spreadsheet.Data.DataManager)dataManager).UnBoundNewRowIndex.ToString(CultureInfo.InvariantCulture));
            // The row index list is copied into an ArrayList before serializing, and it is left
            // out when empty.
            List<int> rowIndexs = dataManager.getRowIndexs();
            if (rowIndexs.Count > 0)
            {
                ArrayList il = new ArrayList(rowIndexs);
                Serializer.SerializeObject(il, "RowIndexes", w);
            }
        }
        
        DataBindingManager ISpreadDataSerializer.GetSpreadWinDataManager()
        {
            return (DataBindingManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
        }

        void ISpreadDataSerializer.SerializeCommonInfo(XmlTextWriter w, ReferenceStyle refStyle)
        {
            w.WriteElementString("AutoCalculation", base.AutoCalculation.ToString(CultureInfo.InvariantCulture));
            if (base.ItemType != null)
            {
                // The item type is stored as the assembly full name, a colon, then the type full
                // name, so it can be found again in its assembly.
                w.WriteElementString("ItemType", base.ItemType.Assembly.FullName + ":" + base.ItemType.FullName);
            }
            Serializer.SerializeEnum((Enum)((object)refStyle), "ReferenceStyle", w);
            w.WriteElementString("Iteration", this.Iteration.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MaximumIterations", this.MaximumIterations.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MaximumChange", this.MaximumChange.ToString(CultureInfo.InvariantCulture));

        }

        void IRangeFormulaSetter.SetFormula(int row, int column, int row2, int column2, string value)
        {
            // Forwards a range formula with fixed flag values. The range runs from (row, column)
            // to (row2, column2).
            this.SetFormula(row, column, row2, column2, value, true, false, true);
        }

        /// <summary>
        /// The array is sized to the full function count, but only adapter-wrapped functions fill
        /// slots, from index 0 up. Slots after the last one stay null. When no adapter is found,
        /// null is stored instead of an all-null array.
        /// </summary>
        void ISpreadDataSerializer.SerializeCustomFunctions(SerializationInfo info, StreamingContext context)
        {
            object[] functionInfos = null;
            if (this.functionResolver.Count > 0)
            {
                int num = 0;
                functionInfos = new object[this.functionResolver.Count];
                IEnumerator<GrapeCity.CalcEngine.Function> functionEnumerator = this.functionResolver.GetFunctionEnumerator();
                while (functionEnumerator.MoveNext())
                {
                    FunctionInfoAdapter adapter;
                    if ((adapter = functionEnumerator.Current as FunctionInfoAdapter) != null)
                    {
                        functionInfos[num] = adapter.Info;
                        num++;
                    }
                }
                if (num == 0)
                {
                    functionInfos = null;
                }
            }
            info.AddValue("customFunctions", functionInfos);
        }

        /// <summary>
        /// Joins workbook-scoped names with this sheet's names, in that order. When one side is
        /// empty or null, the other array is returned as it is, without copying.
        /// </summary>
        private GrapeCity.Spreadsheet.IName[] GetCustomNames(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            // The filter enums are passed as fixed cast values; the last argument is the same for
            // both queries.
            GrapeCity.Spreadsheet.IName[] arrayNames = ((GrapeCity.Spreadsheet.WorkbookBase)_worksheet.WorkbookImpl).Names.GetNames((GrapeCity.Spreadsheet.FilterOptions)2, (GrapeCity.Spreadsheet.FilterScopes)1, true);
            GrapeCity.Spreadsheet.IName[] arrayNames2 = ((GrapeCity.Spreadsheet.Worksheet)_worksheet).Names.GetNames((GrapeCity.Spreadsheet.FilterOptions)2, (GrapeCity.Spreadsheet.FilterScopes)2, true);
            if ((arrayNames == null) || (arrayNames.Length == 0))
            {
                arrayNames = arrayNames2;
            }
            else if ((arrayNames2 != null) && (arrayNames2.Length > 0))
            {
                int oldSize = arrayNames.Length;
                int newSize = oldSize + arrayNames2.Length;
                Array.Resize(ref arrayNames, newSize);
                arrayNames2.CopyTo(arrayNames, oldSize);
            }
            return arrayNames;
        }

        /// <summary>
        /// Builds four parallel lists: names, definitions, scopes and comments. Unlike the XML
        /// form, engine names on other sheets are left out; a sheet-less name gets an empty scope,
        /// and a name on this sheet gets WS_NAME.
        /// </summary>
        void ISpreadDataSerializer.SerializeCustomNames(SerializationInfo info, StreamingContext context)
        {
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            List<string> list4 = new List<string>();
            if (!_worksheet.ignoreCustomNames)
            {            
                foreach (GrapeCity.Spreadsheet.IName name in this.GetCustomNames((GrapeCity.Spreadsheet.Worksheet)_worksheet))
                {
                    if ((name.Worksheet == null) || (GrapeCity.Spreadsheet.Worksheet)name.Worksheet == (GrapeCity.Spreadsheet.Worksheet)_worksheet)
                    {
                        list.Add(name.Name);
                        list4.Add(name.Comment);
                        list2.Add((name.RefersToR1C1));
                        list3.Add(name.Worksheet == null ? string.Empty : WS_NAME);
                    }
                }
                if (this.ModelNameList != null && this.ModelNameList.Length != 0)
                {
                    for (int i = 0; i < this.ModelNameList.Length; i++)
                    {
                        // Model names keep the value-before-object order, but are saved with empty
                        // comments and the WS_NAME scope.
                        object definition = null;
                        if (this.ModelScopeValues != null && this.ModelScopeValues.Length > i && this.ModelScopeValues[i] != null)
                        {
                            definition = this.ModelScopeValues[i];
                        }
                        else if (this.ModelScopeObjects != null && this.ModelScopeObjects.Length > i && this.ModelScopeObjects[i] != null)
                        {
                            definition = this.ModelScopeObjects[i];
                        }
                        // A name with neither a value nor an object is skipped, so the lists stay
                        // in line.
                        if (definition == null)
                            continue;
                        list.Add(this.ModelNameList[i]);
                        list4.Add(string.Empty);
                        list3.Add(WS_NAME);
                        list2.Add((string)definition);
                    }
                }
                if (this.CustomNames != null && this.CustomNames.Length != 0)
                {
                    for (int i = 0; i < this.CustomNames.Length; i++)
                    {
                        object definition = null;
                        if (this.customNameValues != null && this.customNameValues.Length > i && this.customNameValues[i] != null)
                        {
                            definition = this.customNameValues[i];
                        }
                        else if (this.customNameObjects != null && this.customNameObjects.Length > i && this.customNameObjects[i] != null)
                        {
                            definition = this.customNameObjects[i];
                        }
                        if (definition == null)
                            continue;
                        list.Add(this.CustomNames[i]);
                        list4.Add(this.customNameComments[i]);
                        // A custom name takes its scope from scopeNames at the same position when
                        // that array is non-empty. Otherwise the scope is empty.
                        if (scopeNames != null && scopeNames.Length > 0)
                        {
                            list3.Add(scopeNames[i]);
                        }
                        else
                        {
                            list3.Add(string.Empty);
                        }
                        list2.Add((string)definition);
                    }
                }
            }
            string[] value = null;
            object[] value2 = null;
            string[] value3 = null;
            string[] value4 = null;
            string[] value5 = null;
            object[] value6 = null;
            string[] value7 = null;
            // The lists are copied into arrays only when at least one name was gathered, otherwise
            // every key stores null. value2 is typed object[] but holds a string array.
            if (list.Count > 0)
            {
                value = new string[list.Count];
                value2 = new string[list.Count];
                value3 = new string[list.Count];
                value7 = new string[list.Count];
                for (int index = 0; index < list.Count; index++)
                {
                    value[index] = list[index];
                    value2[index] = list2[index];
                    value3[index] = list4[index];
                    value7[index] = list3[index];
                }
            }
            info.AddValue("names", value);
            info.AddValue("values", value2);
            info.AddValue("comments", value3);
            info.AddValue("Scope", value7);
            // The model-name keys are always written as null, because model names are already
            // merged into the names arrays above.
            info.AddValue("modelNames", value4);
            info.AddValue("modelValues", value6);
            info.AddValue("modelComments", value5);
        }
        /// <summary>
        /// Writes binding state under fixed keys. DataSource2 and DataMember2 hold the source and
        /// member only during this call and are cleared before it returns.
        /// </summary>
        void ISpreadDataSerializer.SerializeDataSource(SerializationInfo info, StreamingContext context)
        {
            DataBindingManager dataManager = (DataBindingManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
            SparseArray2 columnBindings = this.GetColumnInfosFromDataSource();
            info.AddValue("autoGenerateColumns", dataManager.AutoGenerateColumns);
            info.AddValue("parentRowIndex", dataManager.ParentRowIndex);
            info.AddValue("parentRelationName", dataManager.ParentRelationName);
            info.AddValue("parentModel", dataManager.ParentSheetModel);
            info.AddValue("UnBoundNewRowIndex", ((GrapeCity.Spreadsheet.Data.DataManager)dataManager).UnBoundNewRowIndex);
            this.DataSource2 = this.DataSourceIntenral;
            this.DataMember2 = this.DataMemberIntenal;
            // Only a serializable source or a DataTable is written; any other source is saved as
            // null.
            if (((this.DataSource2 != null) && this.DataSource2.GetType().IsSerializable) || (this.DataSource2 is DataTable))
            {
                if (this.DataSource2 is IComponent)
                {
                    ISite site = ((IComponent)this.DataSource2).Site;
                    // A DataTable that belongs to a DataSet is saved through its DataSet, with the
                    // table name as the data member and the DataSet's site deciding design mode.
                    if ((this.DataSource2 is DataTable) && (((DataTable)this.DataSource2).DataSet != null))
                    {
                        site = ((DataTable)this.DataSource2).DataSet.Site;
                        this.DataMember2 = ((DataTable)this.DataSource2).TableName;
                        this.DataSource2 = ((DataTable)this.DataSource2).DataSet;
                    }
                    // A standalone DataTable is first added to a new DataSet, so the table now has
                    // a parent DataSet, but the table itself is still what gets written.
                    if ((this.DataSource2 is DataTable) && (((DataTable)this.DataSource2).DataSet == null))
                    {
                        DataSet set = new DataSet();
                        set.Tables.Add((DataTable)this.DataSource2);
                    }
                    // Sources sited in design mode are saved as null. Otherwise DataSet and
                    // DataTable sources are switched to binary remoting format before being added.
                    if ((site == null) || !site.DesignMode)
                    {
                        if (this.DataSource2 is DataSet)
                        {
                            ((DataSet)this.DataSource2).RemotingFormat = SerializationFormat.Binary;
                        }
                        else if (this.DataSource2 is DataTable)
                        {
                            ((DataTable)this.DataSource2).RemotingFormat = SerializationFormat.Binary;
                        }
                        info.AddValue("dataSource", this.DataSource2);
                    }
                    else
                    {
                        info.AddValue("dataSource", null);
                    }
                }
                else
                {
                    // A serializable source that is not a component is stored directly, with no
                    // site check.
                    info.AddValue("dataSource", this.DataSource2);
                }
                this.DataSource2 = null;
            }
            else
            {
                info.AddValue("dataSource", null);
            }
            info.AddValue("dataMember", this.DataMember2);
            this.DataMember2 = null;
            info.AddValue("itemType", dataManager.ItemTypeInternal);
            // An empty column binding array is saved as null.
            info.AddValue("columnBindings", ((columnBindings == null) || columnBindings.IsEmpty) ? null : columnBindings);
            List<int> rowIndexs = dataManager.getRowIndexs();
            ArrayList list = new ArrayList(rowIndexs);
            info.AddValue("rowIndexes", list);
        }
        void ISpreadDataSerializer.SerializeCommonInfo(SerializationInfo info, StreamingContext context, ReferenceStyle refStyle)
        {
            // The ignore-create flag is saved and then reset to false, so it affects only this one
            // serialization.
            info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheetWhenSerialize);
            ignoreCreateWorksheetWhenSerialize = false;
            info.AddValue("Name", this.Name);
            info.AddValue("autoCalculation", base.AutoCalculation);
            info.AddValue("iteration", this.Iteration);
            info.AddValue("referenceStyle", refStyle);
            info.AddValue("maximumIterations", this.MaximumIterations);
            info.AddValue("maximumChange", this.MaximumChange);
            info.AddValue("unionedChangeCellRange", unionedChangeCellRange);
        }

        int ISpreadDataSerializer.GetSaveVersion()
        {
            // Returns a fixed save version number.
            return 7;
        }

        /// <summary>
        /// Builds row and column formula arrays sized to the current counts. Each starts as a copy
        /// of the stored second formula arrays, then gets formulas for active row and column
        /// formulas that are still missing. The saveCellFormulas matrix is changed in place for the
        /// caller.
        /// </summary>
        void ISpreadDataSerializer.SerializeRowColumnFormulas(SerializationInfo info, StreamingContext context, SparseMatrix saveCellFormulas)
        {
            SparseArray2 rows = new SparseArray2(rowCount);
            SparseArray2 columns = new SparseArray2(columnCount);
            if (RowFormulas2 != null && !RowFormulas2.IsEmpty)
            {
                SparseArray2.Copy(this.RowFormulas2, rows, this.RowFormulas2.PopulatedEnd, false);
            }
            if (rowFormulas != null && rowFormulas.DataLength > 0)
            {
                int columns_count = ColumnCount;
                int row_index = rowFormulas.NextNonEmptyIndex(-1);
                // For each row with a row formula, cells in that row with no expression of their
                // own are marked OverrideInstance in saveCellFormulas.
                while (row_index != -1)
                {
                    for (int column_index = 0; column_index < columns_count; column_index++)
                    {
                        if (_worksheet.GetExpression(row_index, column_index) == null)
                        {
                            saveCellFormulas[row_index, column_index] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
                        }
                    }
                    // A copied entry from RowFormulas2 takes priority. Only empty slots get the
                    // text from GetFormula with column -1, which asks for the row's formula.
                    if (rows[row_index] == null)
                    {
                        rows[row_index] = GetFormula(row_index, -1);
                    }
                    row_index = rowFormulas.NextNonEmptyIndex(row_index);
                }
            }
            if (ColumnFormulas2 != null && !ColumnFormulas2.IsEmpty)
            {
                SparseArray2.Copy(this.ColumnFormulas2, columns, this.ColumnFormulas2.PopulatedEnd, false);
            }
            if (columnFormulas != null && columnFormulas.DataLength > 0)
            {
                int rows_count = RowCount;
                int column_index = columnFormulas.NextNonEmptyIndex(-1);
                while (column_index != -1)
                {
                    // For a column formula, each cell the worksheet enumerator visits in that
                    // column is marked OverrideInstance, whether or not it has an expression. This
                    // differs from the row case above.
                    GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator rowIndexs = new GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator((GrapeCity.Spreadsheet.Worksheet)_worksheet, GrapeCity.Spreadsheet.Win.IncludeContents.None, 0, column_index, rows_count - 1, column_index);
                    while (rowIndexs.MoveNext())
                    {
                        saveCellFormulas[rowIndexs.RowIndex, column_index] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
                    }
                    // As for rows, column -1 is swapped for row -1 to ask GetFormula for the
                    // column's formula, and only empty slots are filled.
                    if (columns[column_index] == null)
                    {
                        columns[column_index] = GetFormula(-1, column_index);
                    }
                    column_index = columnFormulas.NextNonEmptyIndex(column_index);
                }
            }
            // Empty arrays are stored as null, so readers can treat a missing or null entry as "no
            // formulas".
            info.AddValue("columnFormulas", columns == null || columns.IsEmpty ? null : columns);
            info.AddValue("rowFormulas", rows.IsEmpty ? null : rows);
        }

        void ISpreadDataSerializer.SerializeRowColumnFormulas(System.Xml.XmlTextWriter w)
        {
            // The XML form forwards to the shared writer with its second argument fixed to false.
            this.SerializeRowColumnFormulas(w, false);
        }

    }
}
