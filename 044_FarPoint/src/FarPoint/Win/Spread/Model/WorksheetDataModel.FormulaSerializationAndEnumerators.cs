/*
 * Implements the row-formula and column-formula serialization hooks and the cell enumerators of
 * WorksheetDataModel. Binary serialization gathers row and column formulas into two sparse arrays,
 * and marks the cells they cover in saveCellFormulas with empty entries. XML serialization walks
 * the union of non-empty indexes from several sparse stores in ascending order and writes Column
 * and Row elements; DeserilaizeRowColumnFormulas reads these back with a flag-driven loop.
 * WorksheetDataModelEnumerator either forwards to one worksheet enumerator or, when a data source
 * is bound, merges a data-binding enumerator with a formula enumerator in column-then-row order.
 * FunctionInfoEnumerator adapts calc-engine functions to FunctionInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Command;
using IWorkbook = GrapeCity.Spreadsheet.Workbook;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
    {
        #region ISerializationHost Members

        int ISerializationHost.GetSaveVersion()
        {
            return 7;
        }
        /// <summary>
        /// Builds one sparse array sized to the row count and one sized to the column count. Each
        /// is filled first from rowFormulas2 or columnFormulas3. Indexes that rowFormulas or
        /// columnFormulas mark and that are still null then get their text from GetFormula. Each
        /// cell covered by such a formula is set to FormulaEntry.Empty in saveCellFormulas. Each
        /// array is stored in info, or null is stored when the array ends up empty.
        /// </summary>
        void ISerializationHost.SerializeRowColumnFormulas(SerializationInfo info, StreamingContext context, SparseMatrix saveCellFormulas)
        {
            SparseArray2 row = new SparseArray2(rowCount);
            SparseArray2 column = new SparseArray2(columnCount);

            if (rowFormulas2 != null && rowFormulas2.IsEmpty == false)
            {
                // Entries copied from rowFormulas2 take precedence, because the loop below only
                // fills row indexes that are still null.
                SparseArray2.CopyPrefix(rowFormulas2, row, rowFormulas2.UsedLength, false);
            }

            if (rowFormulas != null && rowFormulas.DataLength > 0)
            {
                //we uses rcf to desirialize array instead of actual array;so this is a workaround here to keep array actually serialized
                int c = ColumnCount;

                // Starting from -1 lets row 0 be found. The loop stops once NextNonEmptyIndex
                // returns -1.
                for (int idx = rowFormulas.NextNonEmptyIndex(-1); idx != -1; idx = rowFormulas.NextNonEmptyIndex(idx))
                {
                    for (int j = 0; j < c; j++)
                    {
                        // The index is checked against the worksheet's row and column counts
                        // before GetExpression is called. A cell that has its own expression keeps
                        // whatever saveCellFormulas already holds for it.
                        if (idx < _worksheet.RowCount && j < _worksheet.ColumnCount && _worksheet.GetExpression(idx, j) == null)
                            saveCellFormulas[idx, j] = DefaultSheetDataModel.FormulaEntry.Empty;
                    }
                    // A column of -1 is the same form this file uses elsewhere to ask GetFormula
                    // for the formula of a whole row.
                    if (row[idx] == null)
                        row[idx] = GetFormula(idx, -1);
                }
            }

            if (columnFormulas3 != null && columnFormulas3.IsEmpty == false)
            {
                SparseArray2.CopyPrefix(columnFormulas3, column, columnFormulas3.UsedLength, false);
            }

            if (columnFormulas != null && columnFormulas.DataLength > 0)
            {
                // Here c holds the row count, so the enumerator below spans rows 0 to c-1 of
                // column idx. Only positions it visits are marked.
                int c = RowCount;
                for (int idx = columnFormulas.NextNonEmptyIndex(-1);
                    idx != -1;
                    idx = columnFormulas.NextNonEmptyIndex(idx))
                {
                    if (idx < _worksheet.ColumnCount)
                    {
                        //for the similar reason of rowformula
                        WorksheetDataEnumerator cellEn = new WorksheetDataEnumerator(_worksheet, IncludeContents.RowAndColumnIndexsOnly,
                            0, idx, c - 1, idx);
                        while (cellEn.MoveNext())
                        {
                            // Unlike the row loop, every visited cell in the column is marked,
                            // with no check for its own expression.
                            saveCellFormulas[cellEn.rowIndex, idx] = DefaultSheetDataModel.FormulaEntry.Empty;
                        }
                    }

                    if (column[idx] == null)
                        column[idx] = GetFormula(-1, idx);
                }
            }

            // An empty array is stored as null rather than as an empty SparseArray2, for both
            // columns and rows.
            info.AddValue("columnFormulas", column == null || column.IsEmpty ? null : column);

            info.AddValue("rowFormulas", row.IsEmpty ? null : row);

        }

        /// <summary>
        /// The interface form always writes column infos and never writes the Idxs ranges, because
        /// it passes formulaOnly as false.
        /// </summary>
        void ISerializationHost.SerializeRowColumnFormulas(XmlTextWriter w)
        {
            SerializeRowColumnFormulas(w, false);
        }

        /// <summary>
        /// With formulaOnly set, infoArray is an empty array sized to ColumnCount, so no ColumnInfo
        /// is written and each Column or Row gets its formula plus Idxs ranges. Without it, column
        /// infos come from GetColumnInfosFromDataSource and no Idxs are written.
        /// DeserilaizeRowColumnFormulas applies a formula only when Idxs ranges follow it.
        /// </summary>
        internal void SerializeRowColumnFormulas(XmlTextWriter w,bool formulaOnly)
        {
            SparseArray2 infoArray = (formulaOnly ? new SparseArray2(ColumnCount) : GetColumnInfosFromDataSource());
            //Columns
            if (this.columnFormulas.DataLength > 0 || infoArray.UsedLength > 0)
            {
                w.WriteStartElement("Columns");

                int previouIndex = -1;
                int columnFormulaIndex;
                int currentIndex;
                // Each pass picks the smallest index above previouIndex among columnFormulas,
                // infoArray and columnFormulas3, with int.MaxValue standing for none found.
                // Example: columnFormulas is non-empty at 2 and 7, and infoArray at 4. The passes
                // yield 2, 4 and 7, then int.MaxValue becomes -1 and the loop ends.
                do
                {
                    //logics here is aimed to get the next none empty index of columnFromulas or columns
                    int tmpIndex = int.MaxValue;

                    columnFormulaIndex = this.columnFormulas.NextNonEmptyIndex(previouIndex);
                    if (columnFormulaIndex >= 0 && columnFormulaIndex < tmpIndex)
                    {
                        tmpIndex = columnFormulaIndex;
                    }
                    // SeekNextNonNull takes its argument by ref, so a copy is passed and
                    // previouIndex stays as the shared starting point for all three sources.
                    int tmpPreviousIdx = previouIndex;
                    int nextNoneEmptyColumnInfoIndex = infoArray.SeekNextNonNull(ref tmpPreviousIdx);
                    if (nextNoneEmptyColumnInfoIndex >= 0 && nextNoneEmptyColumnInfoIndex < tmpIndex)
                    {
                        tmpIndex = nextNoneEmptyColumnInfoIndex;
                    }

                    tmpPreviousIdx = previouIndex;
                    if (this.columnFormulas3 != null)
                    {
                        int tmpNextNonEmptyColumnIndex = this.columnFormulas3.GetNextNonNull(tmpPreviousIdx);
                        if (tmpNextNonEmptyColumnIndex >= 0 && tmpNextNonEmptyColumnIndex < tmpIndex)
                        {
                            tmpIndex = tmpNextNonEmptyColumnIndex;
                        }
                    }

                    currentIndex = tmpIndex;
                    if (currentIndex == int.MaxValue)
                        currentIndex = -1;
                    previouIndex = currentIndex;

                    if (currentIndex != -1)
                    {
                        w.WriteStartElement("Column");
                        w.WriteAttributeString("index", currentIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // Starts from GetFormula for the column. A non-null columnFormulas3 entry
                        // replaces that text, whether it is stored as a FormulaEntry or as a plain
                        // string.
                        string formula = this.GetFormula(-1, currentIndex);
                        if (this.columnFormulas3 != null && this.columnFormulas3.IsEmpty == false && this.columnFormulas3[currentIndex] != null)
                        {
                            if (this.columnFormulas3[currentIndex] is DefaultSheetDataModel.FormulaEntry)
                                formula = (this.columnFormulas3[currentIndex] as DefaultSheetDataModel.FormulaEntry).formula;
                            else
                                formula = (string)this.columnFormulas3[currentIndex];
                        }

                        // A null or empty formula writes no Formula child, so a column listed only
                        // for its column info carries just ColumnInfo.
                        if (!string.IsNullOrEmpty(formula))
                            Serializer.SerializeString(formula, "Formula", w);

                        if (!formulaOnly)
                        {
                            object item = infoArray[currentIndex];
                            if (item is ColumnSpec)
                            {
                                ColumnSpec info = (ColumnSpec)item;
                                w.WriteStartElement("ColumnInfo");
                                if (info.Name != null && info.Name.Length > 0)
                                {
                                    Serializer.SerializeString(info.Name, "ColumnName", w);
                                }
                                if (info.ValueType != null)
                                {
                                    // The type is written as the assembly full name, a colon, then
                                    // the type's full name.
                                    w.WriteElementString("DataType", info.ValueType.Assembly.FullName + ":" + info.ValueType.FullName);
                                }
                                w.WriteEndElement();
                            }
                        }

                        if (formulaOnly)
                        {
                            int[] starts;
                            int[] ends;
                            // The false argument asks for column ranges. starts and ends are
                            // parallel arrays, and each pair becomes one Idx element with s and e
                            // attributes. Nothing is written when there are no ranges.
                            GetApplyRowColumnFormulaIndexs(currentIndex, out starts, out ends, false);
                            if (starts.Length != 0)
                            {
                                w.WriteStartElement("Idxs");
                                for (int j = 0; j < starts.Length; j++)
                                {
                                    w.WriteStartElement("Idx");
                                    w.WriteAttributeString("s", starts[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("e", ends[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    w.WriteEndElement();
                                }
                                w.WriteEndElement();
                            }
                        }

                        w.WriteEndElement();
                    }
                } while (currentIndex != -1);

                w.WriteEndElement();
            }

            // Rows
            if (this.rowFormulas.DataLength > 0)
            {
                w.WriteStartElement("Rows");

                int previouIndex = -1;
                int rowFormulaIndex;
                int currentIndex;
                do
                {
                    int tmpIndex = int.MaxValue;

                    rowFormulaIndex = this.rowFormulas.NextNonEmptyIndex(previouIndex);
                    if (rowFormulaIndex >= 0 && rowFormulaIndex < tmpIndex)
                    {
                        tmpIndex = rowFormulaIndex;
                    }

                    if (this.rowFormulas2 != null)
                    {
                        // GetNextNonNull takes previouIndex by value, so no copy is needed here,
                        // unlike the ref call for columns.
                        int tmpNextNonEmptyColumnIndex = this.rowFormulas2.GetNextNonNull(previouIndex);
                        if (tmpNextNonEmptyColumnIndex >= 0 && tmpNextNonEmptyColumnIndex < tmpIndex)
                        {
                            tmpIndex = tmpNextNonEmptyColumnIndex;
                        }
                    }

                    currentIndex = tmpIndex;
                    if (currentIndex == int.MaxValue)
                        currentIndex = -1;
                    previouIndex = currentIndex;

                    if (currentIndex != -1)
                    {
                        w.WriteStartElement("Row");
                        w.WriteAttributeString("index", currentIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        string formula = this.GetFormula(currentIndex, -1);

                        // A non-null rowFormulas2 entry overrides the GetFormula text, in the same
                        // two stored forms as for columns.
                        if (this.rowFormulas2 != null && this.rowFormulas2.IsEmpty == false && this.rowFormulas2[currentIndex] != null)
                        {
                            if (this.rowFormulas2[currentIndex] is DefaultSheetDataModel.FormulaEntry)
                                formula = (this.rowFormulas2[currentIndex] as DefaultSheetDataModel.FormulaEntry).formula;
                            else
                                formula = (string)this.rowFormulas2[currentIndex];
                        }

                        if (!string.IsNullOrEmpty(formula))
                            Serializer.SerializeString(formula, "Formula", w);

                        if (formulaOnly)
                        {
                            int[] starts;
                            int[] ends;
                            // The true argument asks for the ranges of a row formula. They are
                            // written in the same Idx s/e form as for columns.
                            GetApplyRowColumnFormulaIndexs(currentIndex, out starts, out ends, true);
                            if (starts.Length != 0)
                            {
                                w.WriteStartElement("Idxs");
                                for (int j = 0; j < starts.Length; j++)
                                {
                                    w.WriteStartElement("Idx");
                                    w.WriteAttributeString("s", starts[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("e", ends[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    w.WriteEndElement();
                                }
                                w.WriteEndElement();
                            }
                        }
                        w.WriteEndElement();
                    }
                } while (currentIndex != -1);

                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the XML written by SerializeRowColumnFormulas with formulaOnly set. Flags record
        /// which element the reader is inside. Row and Column each set their own index and set the
        /// other index to -1. A Formula is kept as a FormulaEntry with the current ReferenceStyle.
        /// Only when an Idxs element closes with at least one range is that formula parsed and
        /// applied over the collected ranges. Reading ends when the reader is exhausted, or as soon
        /// as a Column or Row has no index attribute.
        /// </summary>
        internal void DeserilaizeRowColumnFormulas(XmlNodeReader r)
        {
            bool inColumns = false;
            bool inColumn = false;
            bool inRows = false;
            bool inRow = false;
            bool readNextNode = true;
            bool inApplyRowColumnIdxs = false;
            int rowIndex = 0;
            int columnIndex = 0;
            string formula = null;
            DefaultSheetDataModel.FormulaEntry formulaWrap = null;
            GrapeCity.CalcEngine.Expression expression;
            List<int> rowStarts = null;
            List<int> rowEnds = null;
            

            while (true)
            {
                if (readNextNode)
                {
                    if (!r.Read())
                        return;
                }
                else
                    readNextNode = true;

                // Element nodes are handled inside the switch and then continue. EndElement breaks
                // out to the closing-tag handling below. Every other node type is skipped.
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Columns"))
                        {
                            inColumns = true;
                            continue;
                        }
                        if (inColumns && r.Name.Equals("Column"))
                        {
                            inColumn = true;
                            // A Column without an index attribute ends the whole read, not just
                            // that column.
                            if (r.MoveToAttribute("index"))
                                columnIndex = System.Xml.XmlConvert.ToInt32(r.Value);
                            else
                                return;
                            // Setting rowIndex to -1 marks the formulas that follow as
                            // column-level. The Formula branch tells rows from columns by the
                            // signs of the two indexes.
                            rowIndex = -1;
                            continue;
                        }
                        if (r.Name.Equals("Rows"))
                        {
                            inRows = true;
                            continue;
                        }
                        if (inRows && r.Name.Equals("Row"))
                        {
                            inRow = true;
                            if (r.MoveToAttribute("index"))
                                rowIndex = System.Xml.XmlConvert.ToInt32(r.Value);
                            else
                                return;
                            // Setting columnIndex to -1 marks the formulas that follow as
                            // row-level. The initial zeros of both indexes are never used, because
                            // Formula is read only inside a Row or Column.
                            columnIndex = -1;
                            continue;
                        }

                        // Elements outside any Row or Column, such as ColumnInfo under Columns,
                        // are skipped.
                        if (inColumn == false && inRow == false)
                            continue;

                        if (r.Name.Equals("Formula"))
                        {
                            // There are four sign cases. A row element (row ≥ 0, column -1) and a
                            // column element (row -1, column ≥ 0) both wrap the text. The two
                            // mixed cases are skipped. Example: inside Column index="3", rowIndex
                            // is -1 and columnIndex is 3, so the final else wraps the formula.
                            if (rowIndex >= 0 && columnIndex < 0)
                            {
                                formulaWrap = new DefaultSheetDataModel.FormulaEntry(Serializer.DeserializeString(r), this.ReferenceStyle);
                            }
                            else if (rowIndex >= 0)
                            {
                                continue;
                            }
                            else if (columnIndex < 0)
                            {
                                continue;
                            }
                            else
                            {
                                formulaWrap = new DefaultSheetDataModel.FormulaEntry(Serializer.DeserializeString(r), this.ReferenceStyle);
                            }
                            continue;
                        }

                        // Both range lists are recreated, so each Row or Column collects only its
                        // own ranges.
                        if (r.Name.Equals("Idxs"))
                        {
                            inApplyRowColumnIdxs = true;
                            rowStarts = new List<int>();
                            rowEnds = new List<int>();
                            continue;
                        }

                        if (inApplyRowColumnIdxs == false)
                            continue;

                        if (r.Name.Equals("Idx"))
                        {
                            // The s value and the e value go to the same position in rowStarts and
                            // rowEnds, keeping each start paired with its end.
                            r.MoveToAttribute("s");
                            rowStarts.Add(System.Xml.XmlConvert.ToInt32(r.Value));
                            r.MoveToAttribute("e");
                            rowEnds.Add(System.Xml.XmlConvert.ToInt32(r.Value));
                        }
                        continue;

                    case XmlNodeType.EndElement:
                        break;
                    default:
                        continue;
                }

                // Idxs closes before its parent Row or Column, so inRow or inColumn is still set
                // in the last branch. That lets the formula be applied to the element that owns
                // the ranges.
                if (inRows && r.Name.Equals("Rows"))
                    inRows = false;
                else if (inRow && r.Name.Equals("Row"))
                    inRow = false;
                else if (inColumns && r.Name.Equals("Columns"))
                    inColumns = false;
                else if (inColumn && r.Name.Equals("Column"))
                    inColumn = false;
                else if (inApplyRowColumnIdxs)
                {
                    if (r.Name.Equals("Idxs"))
                    {
                        inApplyRowColumnIdxs = false;
                        // An Idxs with no Idx children applies nothing, so the formula read for
                        // that element is not set.
                        if (rowStarts.Count != 0)
                        {
                            if (formulaWrap != null)
                            {
                                if (inRow)
                                {
                                    formula = formulaWrap.formula;
                                    ReferenceStyle refStyle = formulaWrap.referenceStyle;
                                    
                                    // A row formula is parsed relative to column 0 of its row; the
                                    // column case below uses row 0 of its column. The fourth
                                    // argument is true when the stored style is A1.
                                    if ((expression = _worksheet.ParseFormula(formula, rowIndex, 0, refStyle == ReferenceStyle.A1, false)) != null)
                                        SetRowExpression(expression, rowIndex, false, rowStarts.ToArray(), rowEnds.ToArray());
                                }
                                else if (inColumn)
                                {
                                    formula = formulaWrap.formula;
                                    ReferenceStyle refStyle = formulaWrap.referenceStyle;
                                    
                                    if ((expression = _worksheet.ParseFormula(formula, 0, columnIndex, refStyle == ReferenceStyle.A1, false)) != null)
                                        SetColumnExpression(expression, columnIndex, false, rowStarts.ToArray(), rowEnds.ToArray());
 
                                }
                            }
                        }
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Writes an rcf element holding the invariant text of false ("False") when the cell's row
        /// has a row formula or its column has a column formula. The &amp;&amp; conditions group
        /// more tightly than the ||.
        /// </summary>
        void ISerializationHost.SerializeRowColumnFormulaForCell(XmlTextWriter w, int row, int column)
        {
            if (rowFormulas.DataLength > 0 && rowFormulas[row] != null
                || columnFormulas.DataLength > 0 && columnFormulas[column] != null)
            {
                Serializer.SerializeString(false.ToString(CultureInfo.InvariantCulture), "rcf", w);
            }
        }

        /// <summary>
        /// Forwards the change to FireChanged with its arguments in the same order.
        /// </summary>
        void IModelChangeNotifier.NoitifyModelChanged
            (int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            FireChanged(row, column, rowCount, columnCount, type);
        }

        /// <summary>
        /// The model itself serves as the extended model object.
        /// </summary>
        Object ISerializationHost.GetExtendModel()
        {
            return this;
        }
        #endregion

        /// <summary>
        /// Cell enumerator with two modes. Without data binding it forwards to worksheetEnumerator.
        /// With data binding, set up by CreateEnumeratorForRange, it advances a data-binding
        /// enumerator and a formula enumerator together and exposes whichever is first in
        /// column-then-row order. It also answers the optimized-enumeration queries for the type
        /// given at construction, using the data source, the worksheet and the model's sparse
        /// stores.
        /// </summary>
        internal class WorksheetDataModelEnumerator : DefaultSheetDataModel.DefaultSheetDataModelEnumerator, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ICellCursor, IWorksheetDataEnumerator
        {
            #region extended from DefaultSheetDataModelEnumerator
            /// <summary>
            /// These new members hide the base ones. The model setter keeps wsDataModel and
            /// isWorksheetDataModel in step with _model, so assign through model rather than
            /// _model.
            /// </summary>
            private new DefaultSheetDataModel _model;
            private WorksheetDataModel wsDataModel;
            private bool isWorksheetDataModel;
            private DefaultSheetDataModel.DataModelEnumeratorType type;

            private new DefaultSheetDataModel model
            {
                get { return _model; }
                set
                {
                    _model = value;
                    wsDataModel = value as WorksheetDataModel;
                    isWorksheetDataModel = (wsDataModel != null);
                }
            }
            #endregion

            private const int INIT_ROW_INDEX = -2;
            private const int INIT_COLUMN_INDEX = -2;

            private int rowIndex = INIT_ROW_INDEX;
            private int columnIndex = INIT_COLUMN_INDEX;

            private GrapeCity.Spreadsheet.Worksheet worksheet;

            private int column1;
            private int column2;
            private int row1;
            private int row2;
            private WorksheetDataEnumerator worksheetEnumerator;
            private WorksheetDataEnumerator dataBindingEnumerator;
            private WorksheetDataEnumerator currentEnumerator;

            private bool dataMoveNext;
            private bool worksheetMoveNext;
            private bool isDataBinding;
            private bool firstTime;
            private object currentData;
            private int _currentRow;
            private int _currentColumn;

            public int ColumnIndex
            {
                // Reads currentEnumerator, which is assigned only by syncCurrentEnummerator, so
                // ColumnIndex and RowIndex have meaning only after MoveNext has run.
                get { return currentEnumerator.columnIndex; }
            }

            public int RowIndex
            {
                get { return currentEnumerator.rowIndex; }
            }

            /// <summary>
            /// Outside data binding, the expression comes straight from worksheetEnumerator. With
            /// data binding, null is returned when neither enumerator has an item or the formula
            /// enumerator is exhausted. Null is also returned when the current enumerator is the
            /// data one and either its column differs or its row equals the other's. Example: both
            /// enumerators sit at row 2, column 1; sync picks worksheetEnumerator, so that cell's
            /// expression is returned.
            /// </summary>
            public GrapeCity.CalcEngine.Expression CurrentExpression
            {
                get
                {
                    if (isDataBinding)
                    {
                        if (dataMoveNext || worksheetMoveNext)
                        {
                            if (!worksheetMoveNext || currentEnumerator == dataBindingEnumerator && (
                                dataBindingEnumerator.ColumnIndex != worksheetEnumerator.ColumnIndex ||
                                dataBindingEnumerator.RowIndex == worksheetEnumerator.RowIndex))
                                return null;
                            return currentEnumerator.CurrentExpression;
                        }
                        else
                            return null;
                    }
                    else
                        return worksheetEnumerator.CurrentExpression;

                }
            }

            /// <summary>
            /// Chooses the enumerator whose position comes first by column, then by row. A tie goes
            /// to worksheetEnumerator. Example: data at row 5, column 0 and worksheet at row 1,
            /// column 2 gives the data enumerator, because column 0 comes first. When only one
            /// still has items it is chosen; when neither does, worksheetEnumerator is kept.
            /// </summary>
            private void syncCurrentEnummerator()
            {
                if (dataMoveNext && worksheetMoveNext)
                {
                    if (dataBindingEnumerator.columnIndex > worksheetEnumerator.columnIndex)
                    {
                        currentEnumerator = worksheetEnumerator;
                    }
                    else if (worksheetEnumerator.columnIndex > dataBindingEnumerator.columnIndex)
                    {
                        currentEnumerator = dataBindingEnumerator;
                    }
                    else
                    {
                        if (worksheetEnumerator.rowIndex > dataBindingEnumerator.rowIndex)
                            currentEnumerator = dataBindingEnumerator;
                        else
                            currentEnumerator = worksheetEnumerator;
                    }

                }
                else if (dataMoveNext)
                    currentEnumerator = dataBindingEnumerator;
                else
                    currentEnumerator = worksheetEnumerator;
            }
            public object Current
            {
                get
                {
                    if (isDataBinding)
                        return currentEnumerator.Current;

                    return worksheetEnumerator.Current;
                }
            }

            /// <summary>
            /// There are three outcomes. formulaOnly gives a formula-only worksheet enumerator. A
            /// bound DataSource gives the merged enumerator pairing a formula enumerator with a
            /// data-binding one. Otherwise an enumerator over all worksheet values is returned.
            /// </summary>
            public static IWorksheetDataEnumerator CreateEnumeratorForRange(WorksheetDataModel model, int row1, int column1, int row2, int column2, bool formulaOnly = false)
            {
                if (formulaOnly)
                    return new WorksheetDataEnumerator(model._worksheet, IncludeContents.FormulaOnly, row1, column1, row2, column2);
                else
                {
                    if (model.DataSource != null)
                    {
                        // formulas only
                        WorksheetDataEnumerator formulaEnumerator = new WorksheetDataEnumerator(model._worksheet, IncludeContents.FormulaOnly, row1, column1, row2, column2);

                        // values only
                        WorksheetDataModelEnumerator enumerator = new WorksheetDataModelEnumerator(model._worksheet, model, DataModelEnumeratorType.Values);
                        enumerator.model = model;
                        // firstTime makes the first MoveNext advance both inner enumerators before
                        // any comparison of positions.
                        enumerator.firstTime = true;
                        enumerator.isDataBinding = true;
                        enumerator.worksheetEnumerator = formulaEnumerator;
                        enumerator.dataBindingEnumerator = WorksheetDataEnumerator.CreateDataBindingEnumerator(model._worksheet, row1, column1, row2, column2);
                        return enumerator;
                    }
                    return new WorksheetDataEnumerator(model._worksheet, IncludeContents.AllValuesOnly, row1, column1, row2, column2);
                }
            }

            /// <summary>
            /// The model is assigned through the property so that wsDataModel and
            /// isWorksheetDataModel are set. Instances built here are in non-binding mode unless
            /// CreateEnumeratorForRange sets the fields.
            /// </summary>
            public WorksheetDataModelEnumerator(GrapeCity.Spreadsheet.Worksheet worksheet, DefaultSheetDataModel model, DataModelEnumeratorType type)
            : base(model, type)
            {
                this.model = model;
                this.type = type;
                this.worksheet = worksheet;
            }

            /// <summary>
            /// Answers per enumerator type whether a row holds anything. For Values, the row counts
            /// as used when any mapped data-source column is neither null nor DBNull, or when the
            /// worksheet has data in the row. Notes, ErrorTexts and Tags look for any entry in the
            /// row. RowFormulas and RowErrorTexts check the row's own slot. Any other type returns
            /// false.
            /// </summary>
            bool IOptimizedEnumerationSupport.IsRowUsed(int row)
            {
                int rowCount = _model.RowCount;

                switch (type)
                {
                    case DataModelEnumeratorType.Values:
                        {

                            // check DataSource info
                            int r = _model.GetDataRowFromModelRow(row);
                            // A data row of -1 skips the data-source check and leaves only the
                            // worksheet check.
                            if (r != -1)
                            {
                                int index;
                                DataRowView drv = _model.GetDataRow(r);
                                int columnCount = _model.ColumnCount;
                                object value;
                                // Without a DataRowView, the list source item is read through its
                                // property descriptors. A data column index outside the property
                                // count is skipped.
                                if (drv == null)
                                {
                                    IList list = _model.GetListSourceInternal();
                                    if (list != null)
                                    {
                                        object itemValue = list[r];
                                        if (itemValue != null)
                                        {
                                            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(itemValue);
                                            for (int i = 0; i < columnCount; i++)
                                            {
                                                index = _model.GetDataColumnFromModelColumn(i);
                                                if (0 <= index && index < props.Count)
                                                {
                                                    value = props[index].GetValue(itemValue);
                                                    if (value != null && value != DBNull.Value)
                                                        return true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < columnCount; i++)
                                    {
                                        index = _model.GetDataColumnFromModelColumn(i);
                                        if (index != -1)
                                        {
                                            value = drv[index];
                                            if (value != null && value != DBNull.Value)
                                                return true;
                                        }
                                    }
                                }
                            }

                            // check Value Info
                            if (0 <= row && row < rowCount &&
                                GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInRowGotData(worksheet, row, false))
                                return true;
                        }
                        break;
                    case DataModelEnumeratorType.Formulas:
                        // Any non-empty columnFormulas makes every row report as used, whatever
                        // its index, before the worksheet is checked for formulas.
                        if (this.isWorksheetDataModel && this.wsDataModel.columnFormulas.DataLength > 0)
                            return true;

                        if (0 <= row && row < rowCount &&
                            GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInRowGotData(worksheet, row, true))
                            return true;
                        break;
                    case DataModelEnumeratorType.RowFormulas:
                        if (0 <= row && row < rowCount &&
                            this.isWorksheetDataModel && this.wsDataModel.rowFormulas[row] != null)
                            return true;
                        break;
                    case DataModelEnumeratorType.Notes:
                        if (0 <= row && row < rowCount && _model.cellNotes.GetRowCount(row) > 0)
                            return true;
                        break;
                    case DataModelEnumeratorType.ErrorTexts:
                        if (0 <= row && row < rowCount && _model.cellErrorTexts.GetRowCount(row) > 0)
                            return true;
                        break;
                    case DataModelEnumeratorType.RowErrorTexts:
                        if (0 <= row && row < rowCount && _model.rowErrorTexts[row] != null)
                            return true;
                        break;
                    case DataModelEnumeratorType.Tags:
                        if (0 <= row && row < rowCount && _model.cellTags.GetRowCount(row) > 0)
                            return true;
                        break;
                }
                return false;
            }

            /// <summary>
            /// Returns the first row after row that holds content of the enumerator type, or -1
            /// when there is none. For Values it takes the smaller of the next data-source row and
            /// the next worksheet data row. The other types query their own sparse store.
            /// </summary>
            int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
            {
                CustomDataManager impl;
                List<int> indexs;
                int rowCount = _model.RowCount;

                int index = -1;

                switch (type)
                {
                    //values only
                    case DataModelEnumeratorType.Values:
                        {
                            // datasource 
                            if (_model.DataSource != null)
                            {
                                // The DataManager is cast to CustomDataManager. getRowIndexs is
                                // scanned from row+1 for the first entry other than -1, and the
                                // position found is the row returned. Example: with indexs [-1,
                                // -1, 4, 5] and row 0, the scan stops at 2. If the worksheet's
                                // next data row is 1, the result is 1.
                                impl = (CustomDataManager)worksheet.DataManager;
                                indexs = impl.getRowIndexs();

                                for (int i = row + 1; i < indexs.Count; i++)
                                {
                                    if (indexs[i] != -1)
                                    {
                                        index = i;
                                        break;
                                    }
                                }
                            }

                            // value enumerator
                            if (-1 <= row && row < rowCount)
                            {
                                int next = WorksheetExtension.NextNonEmptyDataRow(worksheet, row, false);
                                if (next != -1)
                                {
                                    if (index == -1 || next < index)
                                        index = next;
                                }
                            }
                        }
                        break;

                    //formulas only
                    case DataModelEnumeratorType.Formulas:
                        // Only worksheet cells are consulted for this type; columnFormulas is not
                        // used here.
                        index = WorksheetExtension.NextNonEmptyDataRow(worksheet, row, true);
                        break;

                    case DataModelEnumeratorType.RowFormulas:
                        // WorksheetDataModel's row-column formulas
                        if (isWorksheetDataModel && wsDataModel.rowFormulas != null)
                            index = wsDataModel.rowFormulas.NextNonEmptyIndex(row);
                        break;

                    case DataModelEnumeratorType.Notes:
                        if (_model.cellNotes != null)
                            index = _model.cellNotes.FindNextRow(row);
                        break;

                    case DataModelEnumeratorType.Tags:
                        if (_model.cellTags != null)
                            index = _model.cellTags.FindNextRow(row);
                        break;

                    case DataModelEnumeratorType.ErrorTexts:
                        if (_model.cellErrorTexts != null)
                            index = _model.cellErrorTexts.FindNextRow(row);
                        break;
                    case DataModelEnumeratorType.RowErrorTexts:
                        if (_model.rowErrorTexts != null)
                            index = _model.rowErrorTexts.GetNextNonNull(row);
                        break;
                }

                return index;
            }

            /// <summary>
            /// Returns the first column after column in row that holds content of the enumerator
            /// type, or -1 when there is none. Values again takes the smaller of the data-source
            /// column and the worksheet column. For Formulas, row -1 walks columnFormulas. The
            /// bounds checks return -1 for rows or columns outside the model.
            /// </summary>
            int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
            {
                int columnCount = _model.ColumnCount;
                int rowCount = _model.RowCount;

                int index = -1;

                switch (type)
                {
                    //values only
                    case DataModelEnumeratorType.Values:
                        {
                            // datasource 
                            int r = _model.GetDataRowFromModelRow(row);
                            if (r != -1)
                            {
                                int c;
                                DataRowView drv = _model.GetDataRow(r);
                                object value;
                                if (drv == null)
                                {
                                    IList list = _model.GetListSourceInternal();
                                    if (list != null)
                                    {
                                        object itemValue = list[r];
                                        if (itemValue != null)
                                        {
                                            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(itemValue);
                                            // The scan starts at column + 1, so passing -1
                                            // includes column 0.
                                            for (int i = column + 1; i < columnCount; i++)
                                            {
                                                c = _model.GetDataColumnFromModelColumn(i);
                                                if (0 <= c && c < props.Count)
                                                {
                                                    value = props[c].GetValue(itemValue);
                                                    if (value != null && value != DBNull.Value)
                                                    {
                                                        index = i;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = column + 1; i < columnCount; i++)
                                    {
                                        c = _model.GetDataColumnFromModelColumn(i);
                                        if (c != -1)
                                        {
                                            value = drv[c];
                                            if (value != null && value != DBNull.Value)
                                            {
                                                index = i;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }


                            if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
                            {
                                int next = WorksheetExtension.NextNonEmptyDataColumnInRow(worksheet, row, column, false);
                                if (next != -1)
                                {
                                    if (index == -1 || next < index)
                                        index = next;
                                }
                            }

                        }
                        break;

                    // formulas only
                    case DataModelEnumeratorType.Formulas:
                        if (row == -1)
                        {
                            // Row -1 stands for the column-formula level. Without a
                            // WorksheetDataModel it yields -1.
                            if (isWorksheetDataModel)
                                index = wsDataModel.columnFormulas.NextNonEmptyIndex(column);
                        }
                        else if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
                        {
                            index = WorksheetExtension.NextNonEmptyDataColumnInRow(worksheet, row, column, true);
                        }
                        break;
                    case DataModelEnumeratorType.Notes:
                        if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
                            index = _model.cellNotes.FindNextColumn(row, column);
                        break;

                    case DataModelEnumeratorType.ErrorTexts:
                        if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
                            index = _model.cellErrorTexts.FindNextColumn(row, column);
                        break;

                    case DataModelEnumeratorType.Tags:
                        if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
                            index = _model.cellTags.FindNextColumn(row, column);
                        break;

                    case DataModelEnumeratorType.RowFormulas:
                        // Example: with 5 columns, column 3 gives 4 and column 4 gives -1. Every
                        // column up to the last is reported, whatever the cells contain.
                        if (0 <= row && row < rowCount && -1 <= column && column < columnCount - 1)
                        {
                            // fake since the row formulas don't record each formulas location
                            index = column + 1;
                        }
                        break;
                }
                return index;
            }

            /// <summary>
            /// Stores each result in _currentRow, so CurrentRow reflects the last step, including
            /// -1 at the end.
            /// </summary>
            int ICellCursor.NextRow(int row)
            {
                int current = NextNonEmptyRow(row);
                _currentRow = current;
                return current;
            }

            int ICellCursor.NextColumnInRow(int row, int column)
            {
                // Stores each result in _currentColumn, so CurrentColumn tracks the last column
                // step the same way.
                int current = NextNonEmptyColumnInRow(row, column);
                _currentColumn = current;
                return current;
            }

            int ICellCursor.CurrentRow
            {
                get { return _currentRow; }
                set { _currentRow = value; }
            }

            int ICellCursor.CurrentColumn
            {
                get { return _currentColumn; }
                set { _currentColumn = value; }
            }
            public bool IsArrayFormula { get { return currentEnumerator.IsArrayFormula; } }
            /// <summary>
            /// With data binding, the first call advances both enumerators. After that, when both
            /// sit on the same cell both advance, so that cell is reported once; otherwise only the
            /// current one, which is behind, advances. Once one is exhausted, only the other moves.
            /// Example: data yields (0,0) and (1,0), worksheet yields (1,0). The calls expose (0,0)
            /// from data, then (1,0) from worksheet, then both end.
            /// </summary>
            public bool MoveNext()
            {
                if (isDataBinding)
                {
                    if (firstTime)
                    {
                        firstTime = false;
                        dataMoveNext = dataBindingEnumerator.MoveNext();
                        worksheetMoveNext = worksheetEnumerator.MoveNext();
                    }
                    else
                    {
                        if (dataMoveNext && worksheetMoveNext)
                        {
                            int c1, c2, c3;
                            int r1, r2;
                            c1 = dataBindingEnumerator.ColumnIndex;
                            c2 = worksheetEnumerator.ColumnIndex;
                            c3 = this.ColumnIndex;

                            r1 = dataBindingEnumerator.RowIndex;
                            r2 = worksheetEnumerator.RowIndex;

                            if (c1 == c2 && r1 == r2)
                            {
                                dataMoveNext = dataBindingEnumerator.MoveNext();
                                worksheetMoveNext = worksheetEnumerator.MoveNext();
                            }
                            else
                            {
                                bool res = currentEnumerator.MoveNext();
                                if (currentEnumerator == dataBindingEnumerator)
                                    dataMoveNext = res;
                                else
                                    worksheetMoveNext = res;
                            }
                        }
                        else if (worksheetMoveNext)
                        {
                            worksheetMoveNext = worksheetEnumerator.MoveNext();
                        }
                        else
                        {
                            dataMoveNext = dataBindingEnumerator.MoveNext();
                        }
                    }
                }
                else
                {
                    worksheetMoveNext = worksheetEnumerator.MoveNext();
                }

                // currentEnumerator is re-chosen after every step, which Current, the indexes and
                // CurrentExpression all depend on.
                syncCurrentEnummerator();

                // Returns true while either inner enumerator still has an item.
                return dataMoveNext || worksheetMoveNext;
            }
        }

        /// <summary>
        /// Adapts an enumerator of calc-engine functions to FunctionInfo. Each read of Current,
        /// typed or untyped, calls GetCustomFunctionInternal again on the wrapped function.
        /// MoveNext and Reset forward to the wrapped enumerator.
        /// </summary>
        private sealed class FunctionInfoEnumerator : IEnumerator<FarPoint.CalcEngine.FunctionInfo>
        {
            private IEnumerator<GrapeCity.CalcEngine.Function> _funcEnumerator;

            public FunctionInfoEnumerator(IEnumerator<GrapeCity.CalcEngine.Function> funcEnumerator)
            {
                _funcEnumerator = funcEnumerator;
            }

            public FarPoint.CalcEngine.FunctionInfo Current
            {
                get { return WorksheetDataModel.GetCustomFunctionInternal(_funcEnumerator.Current); }
            }

            object IEnumerator.Current
            {
                get { return WorksheetDataModel.GetCustomFunctionInternal(_funcEnumerator.Current); }
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                return _funcEnumerator.MoveNext();
            }

            public void Reset()
            {
                _funcEnumerator.Reset();
            }
        }
    }
}
