/*
 * Reads and writes a sheet's row and column formulas as XML, and enumerates sheet cells in a way
 * that can combine bound data-source contents with worksheet cells. Serialization merges several
 * sorted index stores into one ascending pass per axis. Deserialization walks the XML with flags
 * that track which Columns, Column, Rows, Row or Idxs element is open, and parses a formula when
 * its Idxs closes. When a data source exists, the enumerator runs a data-binding enumerator and a
 * worksheet enumerator side by side and exposes the one at the lower column, then row. It also
 * answers the optimized-enumeration queries for each content type, and a small wrapper turns calc
 * engine functions into FunctionInfo items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml;

namespace FarPoint.Win.Spread.Model;

partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing,
    IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent,
    IObjectExpressionSupport, IOptimizedEnumerationSupport7, System.Runtime.Serialization.IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
{
    #region serialized
    /// <summary>
    /// Writes a Columns element and then a Rows element, each holding one Column or Row child per
    /// index that has something to write, in ascending order. With formulaOnly each child holds its
    /// formula text plus the s/e index ranges from GetApplyRowColumnFormulaIndexs. Otherwise a
    /// Column carries its formula and any data-source ColumnInfo (name and type), and no ranges are
    /// written.
    /// </summary>
    internal void SerializeRowColumnFormulas(XmlTextWriter w, bool formulaOnly)
    {
        // columnRow is the column last written, or -1 before the first; rowRow is a scratch copy
        // for the lookups in the column pass and later the row cursor.
        int columnRow, rowRow;
        int i;

        // With formulaOnly the column info comes from a fresh SparseArray2 of ColumnCount slots
        // rather than from the data source.
        var columnInfos = formulaOnly ? new SparseArray2(ColumnCount) : GetColumnInfosFromDataSource();
        // Columns is opened only when there are column formulas or populated column info; entries
        // in ColumnFormulas2 alone don't open it.
        if (columnFormulas.DataLength > 0 || columnInfos.PopulatedEnd > 0)
        {

            w.WriteStartElement("Columns");
            columnRow = -1;
            do
            {
                // Each of the column formula lists and the ColumnInfo list holds a sorted list of indexes.
                // To save time in processing this node we merge the lists
                // by repeatedly looking at the head node of each list and pick the one with the
                // smallest index, until all lists are exhausted.
                int nextRow, currRow;
                int nextRow1, nextRow2;
                // int.MaxValue means no candidate yet, and the 0 <= checks ignore a negative
                // result from any lookup. Example: columnFormulas holds 2 and 5, columnInfos holds
                // 3 and ColumnFormulas2 holds 5. Starting from -1, the rounds pick 2, 3 and 5,
                // then nothing is found, currRow stays int.MaxValue and the loop ends. All lists
                // are asked for the index after the same column, so column 5 in two lists yields
                // one Column element.
                currRow = int.MaxValue;
                nextRow = columnFormulas.NextNonEmptyIndex(columnRow);
                if (0 <= nextRow && nextRow < currRow)
                {
                    currRow = nextRow;
                }
                // NextNonNullIndex takes its argument by ref, so it gets a copy in rowRow and the
                // call cannot move columnRow.
                rowRow = columnRow;
                nextRow1 = columnInfos.NextNonNullIndex(ref rowRow);
                if (0 <= nextRow1 && nextRow1 < currRow)
                {
                    currRow = nextRow1;
                }
                // Reset so the ColumnFormulas2 lookup starts from columnRow, whatever the ref call
                // left in rowRow.
                rowRow = columnRow;
                if (ColumnFormulas2 != null)
                {
                    nextRow2 = ColumnFormulas2.NextNonNullIndexOf(rowRow);
                    if (0 <= nextRow2 && nextRow2 < currRow)
                    {
                        currRow = nextRow2;
                    }
                }

                columnRow = currRow;
                // No list had a further index, so -1 ends the do-while after this round.
                if (columnRow == int.MaxValue)
                {
                    columnRow = -1;
                }

                // Non-negative index is the next lowest column for which we have info to write
                if (columnRow != -1)
                {
                    w.WriteStartElement("Column");
                    // Indexes are written with the invariant culture, so XmlConvert.ToInt32 reads
                    // them back the same way on any locale.
                    w.WriteAttributeString("index", columnRow.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // Write column formula
                    string temp = GetFormula(-1, columnRow);
                    if (ColumnFormulas2 != null && !ColumnFormulas2.IsEmpty && ColumnFormulas2[columnRow] != null)
                    {
                        if (ColumnFormulas2[columnRow] is FormulaEntry)
                        {
                            temp = ((FormulaEntry)ColumnFormulas2[columnRow]).formula;
                        }
                        else
                        {
                            temp = (string)ColumnFormulas2[columnRow];
                        }
                    }
                    // A column present only because of its ColumnInfo gets no Formula element.
                    if (!string.IsNullOrEmpty(temp))
                    {
                        Serializer.SerializeString(temp, "Formula", w);
                    }

                    if (formulaOnly)
                    {
                        // The last argument is false here and true in the row pass. Each pair
                        // startIndexs[i]..endIndexs[i] becomes one Idx with s and e attributes,
                        // and DeserilaizeRowColumnFormulas collects them in the same order.
                        GetApplyRowColumnFormulaIndexs(columnRow, out var startIndexs,
                            out var endIndexs, false);
                        if (startIndexs.Length > 0)
                        {
                            w.WriteStartElement("Idxs");
                            for (i = 0; i < startIndexs.Length; i++)
                            {
                                w.WriteStartElement("Idx");
                                w.WriteAttributeString("s", startIndexs[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                w.WriteAttributeString("e", endIndexs[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                w.WriteEndElement();
                            }
                            w.WriteEndElement();
                        }
                    }
                    else
                    {
                        // The info entry may be absent or of another type; only a ColumnInfo
                        // writes the ColumnInfo element.
                        var info = columnInfos[columnRow];
                        if (info is ColumnInfo columnInfo)
                        {
                            w.WriteStartElement("ColumnInfo");
                            if (columnInfo.Name != null && columnInfo.Name.Length > 0)
                            {
                                Serializer.SerializeString(columnInfo.Name, "ColumnName", w);
                            }
                            if (columnInfo.ValueType != null)
                            {
                                // DataType joins the type's assembly full name and the type's full
                                // name with a colon.
                                w.WriteElementString("DataType", (columnInfo.ValueType.Assembly.FullName) + ":" + (columnInfo.ValueType.FullName));
                            }
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement(); // Column
                }
            } while (columnRow != -1);
            w.WriteEndElement(); // Columns
        }

        // Serialize row formulas
        if (rowFormulas.DataLength > 0)
        {
            w.WriteStartElement("Rows");
            rowRow = -1;
            do
            {
                // Each of the row formula lists holds a sorted list of indexes.
                // To save time in processing this node we merge the lists
                // by repeatedly looking at the head node of each list and pick the one with the
                // smallest row number, until all lists are exhausted.
                int nextRow, currRow;
                int nextRow2;
                currRow = int.MaxValue;
                nextRow = rowFormulas.NextNonEmptyIndex(rowRow);
                if (0 <= nextRow && nextRow < currRow)
                {
                    currRow = nextRow;
                }
                if (RowFormulas2 != null)
                {
                    nextRow2 = RowFormulas2.NextNonNullIndexOf(rowRow);
                    if (0 <= nextRow2 && nextRow2 < currRow)
                    {
                        currRow = nextRow2;
                    }
                }

                rowRow = currRow;
                if (rowRow == int.MaxValue)
                {
                    rowRow = -1;
                }

                // Non-negative row is the next lowest row for which we have info to write
                if (rowRow != -1)
                {
                    w.WriteStartElement("Row");
                    w.WriteAttributeString("index", rowRow.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // Write row formula
                    string temp = GetFormula(rowRow, -1);
                    if (RowFormulas2 != null && !RowFormulas2.IsEmpty && RowFormulas2[rowRow] != null)
                    {
                        if (RowFormulas2[rowRow] is FormulaEntry)
                        {
                            temp = ((FormulaEntry)RowFormulas2[rowRow]).formula;
                        }
                        else
                        {
                            temp = (string)RowFormulas2[rowRow];
                        }
                    }
                    if (!string.IsNullOrEmpty(temp))
                    {
                        Serializer.SerializeString(temp, "Formula", w);
                    }

                    if (formulaOnly)
                    {
                        // Without formulaOnly a Row carries only its formula, since rows have no
                        // info list.
                        GetApplyRowColumnFormulaIndexs(rowRow, out var startIndexs,
                            out var endIndexs, true);
                        if (startIndexs.Length > 0)
                        {
                            w.WriteStartElement("Idxs");
                            for (i = 0; i < startIndexs.Length; i++)
                            {
                                w.WriteStartElement("Idx");
                                w.WriteAttributeString("s", startIndexs[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                w.WriteAttributeString("e", endIndexs[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                                w.WriteEndElement();
                            }
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement(); // Row
                }
            } while (rowRow != -1);
            w.WriteEndElement(); // Rows
        }
    }

    /// <summary>
    /// Reads the Columns/Rows XML written by SerializeRowColumnFormulas as a flat stream of nodes,
    /// keeping flags for which containers are open. A formula takes effect only when an Idxs
    /// element closes with at least one Idx. It is then parsed against the worksheet and set with
    /// SetRowExpression or SetColumnExpression for those ranges. A Formula with no Idx is read but
    /// not applied here, and other elements inside a Column or Row, such as ColumnInfo, are passed
    /// over.
    /// </summary>
    internal void DeserilaizeRowColumnFormulas(XmlNodeReader r)
    {
        bool columnsFound = false, columnFound = false;
        bool rowsFound = false, rowFound = false;
        bool startNodeFlag = true;

        // These tell row context from column context: a Column sets rowIndex to -1 and a Row sets
        // columnIndex to -1, and the Formula branch tests them to tell which kind it is.
        int rowIndex = 0, columnIndex = 0;

        // Holds the last Formula read, for use when the following Idxs closes.
        FormulaEntry formulaString = null;

        bool indexsFound = false;
        var startIndexs = new List<int>();
        var endIndexs = new List<int>();

        // The loop ends when the reader has no more nodes, or early when a Column or Row lacks an
        // index attribute.
        while (true)
        {
            // Move to the next node
            if (startNodeFlag)
            {
                if (!r.Read())
                {
                    break;
                }
            }
            else
            {
                startNodeFlag = true;
            }

            switch (r.NodeType)
            {
                case XmlNodeType.Element:
                    if (r.Name.Equals("Columns"))
                    {
                        columnsFound = true;
                    }
                    else if (columnsFound && r.Name.Equals("Column"))
                    {
                        columnFound = true;
                        if (r.MoveToAttribute("index"))
                        {
                            columnIndex = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            // A missing index ends the whole read, not just this element, so
                            // nothing after it is processed.
                            return;
                        }
                        rowIndex = -1;
                    }
                    else if (r.Name.Equals("Rows"))
                    {
                        rowsFound = true;
                    }
                    else if (rowsFound && r.Name.Equals("Row"))
                    {
                        rowFound = true;
                        if (r.MoveToAttribute("index"))
                        {
                            rowIndex = XmlConvert.ToInt32(r.Value);
                        }
                        else
                        {
                            return;
                        }
                        columnIndex = -1;
                    }
                    // Parse row and column formulas
                    else if (columnFound || rowFound)
                    {
                        if (r.Name.Equals("Formula"))
                        {
                            // Row formula
                            if (rowIndex >= 0 && columnIndex < 0)
                            {
                                formulaString = new FormulaEntry(Serializer.DeserializeString(r), ReferenceStyle);
                            }
                            // Cell formula
                            else if (rowIndex >= 0)
                            {
                                // continue goes back to the top of the loop, which reads the next
                                // node because startNodeFlag is still true.
                                continue;
                            }
                            else if (columnIndex >= 0)
                            {
                                formulaString = new FormulaEntry(Serializer.DeserializeString(r), ReferenceStyle);
                            }
                        }
                        else if (r.Name.Equals("Idxs"))
                        {
                            // Starting a new Idxs discards ranges gathered for an earlier one.
                            indexsFound = true;
                            startIndexs = [];
                            endIndexs = [];
                        }
                        else if (indexsFound)
                        {
                            if (r.Name.Equals("Idx"))
                            {
                                // XmlConvert.ToInt32 throws FormatException if r.Value is not an
                                // integer.
                                r.MoveToAttribute("s");
                                startIndexs.Add(XmlConvert.ToInt32(r.Value));
                                r.MoveToAttribute("e");
                                endIndexs.Add(XmlConvert.ToInt32(r.Value));
                            }
                        }
                    }
                    break;
                case XmlNodeType.EndElement:
                    // The container names are tested before indexsFound, so an Idxs end tag
                    // reaches its branch only after none of them match.
                    if (rowsFound && r.Name.Equals("Rows"))
                    {
                        rowsFound = false;
                    }
                    else if (rowFound && r.Name.Equals("Row"))
                    {
                        rowFound = false;
                    }
                    else if (columnsFound && r.Name.Equals("Columns"))
                    {
                        columnsFound = false;
                    }
                    else if (columnFound && r.Name.Equals("Column"))
                    {
                        columnFound = false;
                    }
                    else if (indexsFound)
                    {
                        if (r.Name.Equals("Idxs"))
                        {
                            indexsFound = false;

                            // Set the applicable indexes in the read formula
                            if (startIndexs.Count != 0)
                            {
                                if (formulaString != null)
                                {
                                    var temp = formulaString.formula;
                                    var refStyle = formulaString.referenceStyle;
                                    GrapeCity.CalcEngine.Expression expression;
                                    if (rowFound)
                                    {
                                        // A row formula is parsed relative to row rowIndex and
                                        // column 0, and a column formula relative to row 0 and
                                        // column columnIndex. The A1 flag is true only for the A1
                                        // reference style, and a null parse result leaves the
                                        // model unchanged.
                                        if ((expression = ((GrapeCity.Spreadsheet.Worksheet)_worksheet).ParseFormula(temp, rowIndex, 0,
                                                refStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                        {
                                            // The spread [.. list] copies each list into a new int
                                            // array for the call.
                                            SetRowExpression(expression, rowIndex, false, [.. startIndexs], [.. endIndexs]);
                                        }
                                    }
                                    else if (columnFound)
                                    {
                                        if ((expression = ((GrapeCity.Spreadsheet.Worksheet)_worksheet).ParseFormula(temp, 0, columnIndex,
                                                refStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                        {
                                            SetColumnExpression(expression, columnIndex, false, [.. startIndexs], [.. endIndexs]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Writes an rcf element with the text "False" (bool.ToString under the invariant culture) when
    /// the cell's row or its column has a formula. &amp;&amp; binds tighter than ||, so each
    /// DataLength guard covers only its own lookup.
    /// </summary>
    void ISpreadDataSerializer.SerializeRowColumnFormulaForCell(XmlTextWriter w, int row, int column)
    {
        // Serialize formula
        if (rowFormulas.DataLength > 0 && rowFormulas[row] != null ||
            columnFormulas.DataLength > 0 && columnFormulas[column] != null)
        {
            Serializer.SerializeString(false.ToString(System.Globalization.CultureInfo.InvariantCulture), "rcf", w);
        }
    }

    void IModelChangeNotifier.NoitifyModelChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
    {
        // Forwards straight to FireChanged with the same arguments.
        FireChanged(row, column, rowCount, columnCount, type);
    }

    object ISpreadDataSerializer.GetExtendModel()
    {
        // Serializers receive this model itself as the extended model.
        return this;
    }

    #endregion

    /// <summary>
    /// Enumerates sheet contents. In data-binding mode it interleaves a data-binding enumerator and
    /// a worksheet enumerator; otherwise it defers to the worksheet enumerator. It also answers
    /// IsRowUsed, NextNonEmptyRow and NextNonEmptyColumnInRow for the content type given to the
    /// constructor.
    /// </summary>
    internal class WorksheetDataModelEnumerator : DefaultSheetDataModel.DefaultSheetDataModelEnumerator, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ICursorPosition, GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator
    {
        private DefaultSheetDataModel _model;
        /// <summary>
        /// Setting model also caches the WorksheetDataModel cast and its flag for the query
        /// methods; assign through this property rather than _model to keep them in step.
        /// </summary>
        private DefaultSheetDataModel model
        {
            get { return _model; }
            set
            {
                _model = value;
                wsDataModel = value as WorksheetDataModel;
                isWorksheetDataModel = wsDataModel != null;
            }
        }

        private WorksheetDataModel wsDataModel;
        private bool isWorksheetDataModel;
        private DefaultSheetDataModel.DataModelEnumeratorType type;

        /// <summary>
        /// Both index properties read currentEnumerator, which syncCurrentEnummerator assigns, so
        /// they are meaningful only after MoveNext.
        /// </summary>
        public int ColumnIndex
        {
            get { return currentEnumerator.ColumnIndex; }
        }
        public int RowIndex
        {
            get { return currentEnumerator.RowIndex; }
        }

        /// <summary>
        /// Outside data binding this is the worksheet enumerator's expression. In data-binding mode
        /// it is null once the worksheet side is exhausted. It is also null when the data-binding
        /// enumerator is current at a cell the worksheet enumerator is not on, so an expression
        /// comes only from a cell the worksheet enumerator is on.
        /// </summary>
        public GrapeCity.CalcEngine.Expression CurrentExpression
        {
            get
            {
                if (isDataBinding)
                {
                    if (dataMoveNext || worksheetMoveNext)
                    {
                        if (!worksheetMoveNext || (currentEnumerator == dataBindingEnumerator
                            && (dataBindingEnumerator.ColumnIndex != worksheetEnumerator.ColumnIndex
                            || dataBindingEnumerator.RowIndex != worksheetEnumerator.RowIndex)))
                        {
                            return null;
                        }
                        else
                        {
                            return currentEnumerator.CurrentExpression;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return worksheetEnumerator.CurrentExpression;
                }
            }
        }

        /// <summary>
        /// Picks the enumerator that comes first in column-major order: lower column, then lower
        /// row, with ties going to the worksheet enumerator. Example: data at row 3, column 1 and
        /// worksheet at row 0, column 2 picks the data enumerator, while both at row 2, column 4
        /// picks the worksheet enumerator. When only one side has items it is chosen; when neither
        /// has, the worksheet enumerator is.
        /// </summary>
        private void syncCurrentEnummerator()
        {
            if (dataMoveNext && worksheetMoveNext)
            {
                if (dataBindingEnumerator.ColumnIndex > worksheetEnumerator.ColumnIndex)
                {
                    currentEnumerator = worksheetEnumerator;
                }
                else if (worksheetEnumerator.ColumnIndex > dataBindingEnumerator.ColumnIndex)
                {
                    currentEnumerator = dataBindingEnumerator;
                }
                else
                {
                    if (worksheetEnumerator.RowIndex > dataBindingEnumerator.RowIndex)
                    {
                        currentEnumerator = dataBindingEnumerator;
                    }
                    else
                    {
                        currentEnumerator = worksheetEnumerator;
                    }
                }
            }
            else if (dataMoveNext)
            {
                currentEnumerator = dataBindingEnumerator;
            }
            else
            {
                currentEnumerator = worksheetEnumerator;
            }
        }

        /// <summary>
        /// In data-binding mode the value comes from whichever side is current, so on a cell both
        /// sides share, the worksheet enumerator's value wins.
        /// </summary>
        public object Current
        {
            get
            {
                if (isDataBinding)
                {
                    return currentEnumerator.Current;
                }
                else
                {
                    return worksheetEnumerator.Current;
                }
            }
        }

        /// <summary>
        /// Picks the enumerator for a range. formulaOnly returns a plain formula enumerator. A data
        /// source gives the merged enumerator. Otherwise the enumerator walks values and formulas.
        /// </summary>
        public static GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator CreateEnumeratorForRange(
            WorksheetDataModel model, int row1, int column1, int row2, int column2, bool formulaOnly = false)
        {
            if (formulaOnly)
            {
                return new GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator((GrapeCity.Spreadsheet.Worksheet)model._worksheet,
                    GrapeCity.Spreadsheet.Win.IncludeContents.Formula, row1, column1, row2, column2);
            }

            if (model.DataSource != null)
            {
                var enumerator = new GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator((GrapeCity.Spreadsheet.Worksheet)model._worksheet,
                    GrapeCity.Spreadsheet.Win.IncludeContents.Formula, row1, column1, row2, column2);
                // The merged enumerator has type Values, and firstTime makes its first MoveNext
                // advance both inner enumerators. The worksheet side enumerates formulas and the
                // data-binding side enumerates bound cells over the same range.
                var enumerator2 = new WorksheetDataModelEnumerator((GrapeCity.Spreadsheet.Worksheet)model._worksheet,
                    model, DefaultSheetDataModel.DataModelEnumeratorType.Values)
                {
                    model = model,
                    firstTime = true,
                    isDataBinding = true,
                    worksheetEnumerator = enumerator,
                    dataBindingEnumerator = GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator.CreateDataBindingEnumerator((GrapeCity.Spreadsheet.Worksheet)model._worksheet,
                        row1, column1, row2, column2)
                };
                return enumerator2;
            }

            // Without a data source, a single enumerator yields all cell contents rather than
            // formulas only.
            return new GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator((GrapeCity.Spreadsheet.Worksheet)model._worksheet,
                GrapeCity.Spreadsheet.Win.IncludeContents.AllCellContents, row1, column1, row2, column2);
        }

        /// <summary>
        /// Each flag holds that side's last MoveNext result; true means that enumerator is on an
        /// item.
        /// </summary>
        private bool dataMoveNext;
        private bool worksheetMoveNext;
        private GrapeCity.Spreadsheet.Worksheet worksheet;
        private bool isDataBinding;
        /// <summary>
        /// firstTime makes the next MoveNext prime both sides and is cleared on that call.
        /// </summary>
        private bool firstTime;

        private int column1;
        private int column2;
        private int row1;
        private int row2;
        private GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator worksheetEnumerator;
        private GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator dataBindingEnumerator;
        private GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator currentEnumerator;
        /// <summary>
        /// Works with syncCurrentEnummerator. After the first call, both sides move if they sit on
        /// the same cell; otherwise only the current, lower one moves so the other can catch up.
        /// Once one side is exhausted only the other advances, and the result is true while either
        /// side has items.
        /// </summary>
        public bool MoveNext()
        {
            if (isDataBinding)
            {
                // We will move 2 enumerators at the same time at the first time
                if (firstTime)
                {
                    firstTime = false;
                    dataMoveNext = dataBindingEnumerator.MoveNext();
                    worksheetMoveNext = worksheetEnumerator.MoveNext();
                }
                else if (dataMoveNext && worksheetMoveNext)
                {
                    // Both enumerators on the same cell: move both
                    int cellColumn, rowColumn;
                    int cellRow, rowRow;
                    cellColumn = dataBindingEnumerator.ColumnIndex;
                    rowColumn = worksheetEnumerator.ColumnIndex;

                    cellRow = dataBindingEnumerator.RowIndex;
                    rowRow = worksheetEnumerator.RowIndex;
                    if (cellColumn == rowColumn && cellRow == rowRow)
                    {
                        dataMoveNext = dataBindingEnumerator.MoveNext();
                        worksheetMoveNext = worksheetEnumerator.MoveNext();
                    }
                    else
                    {
                        // Example: data at row 1, column 0 and worksheet at row 5, column 0 makes
                        // the data side current, so only it moves and only dataMoveNext is
                        // updated.
                        var _next = currentEnumerator.MoveNext();
                        if (currentEnumerator == dataBindingEnumerator)
                        {
                            dataMoveNext = _next;
                        }
                        else
                        {
                            worksheetMoveNext = _next;
                        }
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
            else
            {
                // Without data binding only the worksheet side moves and dataMoveNext stays false.
                worksheetMoveNext = worksheetEnumerator.MoveNext();
            }
            syncCurrentEnummerator();

            return dataMoveNext || worksheetMoveNext;
        }

        private const int INIT_ROW_INDEX = -2;
        private const int INIT_COLUMN_INDEX = -2;
        private int rowIndex = INIT_ROW_INDEX;
        private int columnIndex = INIT_COLUMN_INDEX;

        public WorksheetDataModelEnumerator(GrapeCity.Spreadsheet.Worksheet worksheet, DefaultSheetDataModel model,
                                            DefaultSheetDataModel.DataModelEnumeratorType type)
            : base(model, type)
        {
            this.model = model;
            this.type = type;
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Tells whether a row holds anything of the enumerator's content type. For Values, a bound
        /// row counts if any mapped column holds a value other than null or DBNull. The value is
        /// read from the DataRowView or, when there is none, through the list item's property
        /// descriptors; otherwise worksheet cells decide.
        /// </summary>
        bool IOptimizedEnumerationSupport.IsRowUsed(int row)
        {
            int nrows = _model.RowCount;
            switch (type)
            {
                case DataModelEnumeratorType.Values:
                    {
                        int dataRow = _model.GetDataRowFromModelRow(row);
                        if (dataRow != -1)
                        {
                            DataRowView dataRowView = _model.GetDataRow(dataRow);
                            int ncols = _model.ColumnCount;
                            int dataCol;
                            object o;
                            if (dataRowView == null)
                            {
                                // If the DataSource is a strongly typed DataBindingList, make a special check, because DataRowView is not used in that case
                                IList listSource = _model.GetListSourceInternal();
                                if (listSource != null)
                                {
                                    object item = listSource[dataRow];
                                    if (item != null)
                                    {
                                        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(item);
                                        for (int col = 0; col < ncols; col++)
                                        {
                                            dataCol = _model.GetDataColumnFromModelColumn(col);
                                            // Only dataCol values that fall inside the item's
                                            // property list are read.
                                            if (0 <= dataCol && dataCol < pdc.Count)
                                            {
                                                o = pdc[dataCol].GetValue(item);
                                                if (o != null && o != Convert.DBNull)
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
                                for (int col = 0; col < ncols; col++)
                                {
                                    dataCol = _model.GetDataColumnFromModelColumn(col);
                                    if (dataCol != -1)
                                    {
                                        o = dataRowView[dataCol];
                                        if (o != null && o != Convert.DBNull)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        // For rows inside the model, worksheet cells also count; the flag passed
                        // is false here and true in the Formulas case.
                        if (0 <= row && row < nrows && GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInRowGotData(worksheet, row, false))
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.Formulas:
					{
                        // Any column formula makes every row count as used, whatever the row
                        // index.
                        if (isWorksheetDataModel && wsDataModel.columnFormulas.DataLength > 0)
                        {
                            return true;
                        }
                        if (0 <= row && row < nrows && GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInRowGotData(worksheet, row, true))
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.RowFormulas:
					{
						// Rows outside the model return false before rowFormulas is indexed.
						if (0 <= row && row < nrows && isWorksheetDataModel && wsDataModel.rowFormulas[row] != null)
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.Notes:
					{
						if (0 <= row && row < nrows && _model.cellNotes.GetRowCount(row) > 0)
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.ErrorTexts:
					{
						if (0 <= row && row < nrows && _model.cellErrorTexts.GetRowCount(row) > 0)
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.RowErrorTexts:
					{
						if (0 <= row && row < nrows && _model.rowErrorTexts[row] != null)
						{
							return true;
						}
						break;
					}
				case DataModelEnumeratorType.Tags:
					{
						if (0 <= row && row < nrows && _model.cellTags.GetRowCount(row) > 0)
						{
							return true;
						}
						break;
					}
			}
			return false;
		}

		/// <summary>
		/// Returns the next row holding content of this type, or -1. For Values it takes the
		/// smaller of the next bound row and the next worksheet data row. Example: with row 4, a
		/// data-manager list whose position 5 is -1 and position 6 is not, and a next worksheet
		/// data row of 5, the candidates are 6 and 5, so the result is 5.
		/// </summary>
		int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
		{
			int nrows = _model.RowCount;
			int nextRow = -1;
			switch (type)
			{
				case DataModelEnumeratorType.Values:
					{
						if (_model.DataSource != null)
						{
							DataBindingManager wsDataManager = (DataBindingManager)worksheet.DataManager;
							var dataRows = wsDataManager.getRowIndexs();
							// Positions whose entry is -1 are skipped as having no bound row.
							for (int dataRow = row + 1; dataRow < dataRows.Count; dataRow++)
							{
								if (dataRows[dataRow] != -1)
								{
									nextRow = dataRow;
									break;
								}
							}
						}
						// -1 passes this guard, so a scan from before the first row also consults
						// the worksheet.
						if (-1 <= row && row < nrows)
						{
							int nextCellRow = GrapeCity.Spreadsheet.Win.WorksheetExtension.NextNonEmptyDataRow(worksheet, row, false);
							if (nextCellRow != -1)
							{
								if (nextRow == -1 || nextCellRow < nextRow)
								{
									nextRow = nextCellRow;
								}
							}
						}
						break;
					}
				case DataModelEnumeratorType.Formulas:
					{
                        nextRow = GrapeCity.Spreadsheet.Win.WorksheetExtension.NextNonEmptyDataRow(worksheet, row, true);
                        break;
					}
				case DataModelEnumeratorType.RowFormulas:
					{
						// Each store is null-checked, so a missing store gives -1.
						if (isWorksheetDataModel && wsDataModel.rowFormulas != null)
						{
							nextRow = wsDataModel.rowFormulas.NextNonEmptyIndex(row);
						}
						break;
					}
				case DataModelEnumeratorType.Notes:
					{
						if (_model.cellNotes != null)
						{
							nextRow = _model.cellNotes.GetNextRow(row);
						}
						break;
					}
				case DataModelEnumeratorType.Tags:
					{
						if (_model.cellTags != null)
						{
							nextRow = _model.cellTags.GetNextRow(row);
						}
						break;
					}
				case DataModelEnumeratorType.ErrorTexts:
					{
						if (_model.cellErrorTexts != null)
						{
							nextRow = _model.cellErrorTexts.GetNextRow(row);
						}
						break;
					}
				case DataModelEnumeratorType.RowErrorTexts:
					{
						if (_model.rowErrorTexts != null)
						{
							nextRow = _model.rowErrorTexts.NextNonNullIndexOf(row);
						}
						break;
					}
			}
			return nextRow;
		}

        /// <summary>
        /// Returns the next column in row holding content of this type, or -1. For Values it
        /// mirrors IsRowUsed, scanning from column + 1 and keeping the lower of the bound and
        /// worksheet candidates.
        /// </summary>
        int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
        {
            int ncols = _model.ColumnCount;
            int nrows = _model.RowCount;
            int nextColumn = -1;
            switch (type)
            {
                case DataModelEnumeratorType.Values:
                    {
                        int dataRow = _model.GetDataRowFromModelRow(row);
                        if (dataRow != -1)
                        {
                            DataRowView dataRowView = _model.GetDataRow(dataRow);
                            int dataCol;
                            object o;
                            if (dataRowView == null)
                            {
                                // If the DataSource is a strongly typed DataBindingList, make a special check, because DataRowView is not used in that case
                                IList listSource = _model.GetListSourceInternal();
                                if (listSource != null)
                                {
                                    object item = listSource[dataRow];
                                    if (item != null)
                                    {
                                        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(item);
                                        for (int col = column + 1; col < ncols; col++)
                                        {
                                            dataCol = _model.GetDataColumnFromModelColumn(col);
                                            if (0 <= dataCol && dataCol < pdc.Count)
                                            {
                                                o = pdc[dataCol].GetValue(item);
                                                if (o != null && o != Convert.DBNull)
                                                {
                                                    nextColumn = col;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int col = column + 1; col < ncols; col++)
                                {
                                    dataCol = _model.GetDataColumnFromModelColumn(col);
                                    if (dataCol != -1)
                                    {
                                        o = dataRowView[dataCol];
                                        if (o != null && o != Convert.DBNull)
                                        {
                                            nextColumn = col;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (0 <= row && row < nrows && -1 <= column && column < ncols)
                        {
                            int nextCellColumn = GrapeCity.Spreadsheet.Win.WorksheetExtension.NextNonEmptyDataColumnInRow(worksheet, row, column, false);
                            if (nextCellColumn != -1)
                            {
                                if (nextColumn == -1 || nextCellColumn < nextColumn)
                                {
                                    nextColumn = nextCellColumn;
                                }
                            }
                        }
                        break;
                    }
                case DataModelEnumeratorType.Formulas:
                    {
                        // A row of -1 asks about column formulas, so the next column with a column
                        // formula is returned instead of a cell.
                        if (row == -1)
                        {
                            if (isWorksheetDataModel)
                            {
                                nextColumn = wsDataModel.columnFormulas.NextNonEmptyIndex(column);
                            }
                        }
                        else if (0 <= row && row < nrows && -1 <= column && column < ncols)
                        {
                            nextColumn = GrapeCity.Spreadsheet.Win.WorksheetExtension.NextNonEmptyDataColumnInRow(worksheet, row, column, true);
                        }
                        break;
                    }
                case DataModelEnumeratorType.Notes:
                    {
                        if (0 <= row && row < nrows && -1 <= column && column < ncols)
						{
							nextColumn = _model.cellNotes.GetNextColumnAtOrAfter(row, column);
						}
						break;
					}
				case DataModelEnumeratorType.ErrorTexts:
					{
						if (0 <= row && row < nrows && -1 <= column && column < ncols)
						{
							nextColumn = _model.cellErrorTexts.GetNextColumnAtOrAfter(row, column);
						}
						break;
					}
				case DataModelEnumeratorType.Tags:
					{
						if (0 <= row && row < nrows && -1 <= column && column < ncols)
						{
							nextColumn = _model.cellTags.GetNextColumnAtOrAfter(row, column);
						}
						break;
					}
				case DataModelEnumeratorType.RowFormulas:
					{
						// Every column after column is reported in turn, whatever it holds. With 5
						// columns, column 3 gives 4 and column 4 gives -1.
						if (0 <= row && row < nrows && -1 <= column && column < ncols - 1)
						{
							nextColumn = column + 1;
						}
						break;
					}
			}
			return nextColumn;
		}

		#region ICursorPosition Members

		int ICursorPosition.NextRow(int row)
		{
			int nextRow = NextNonEmptyRow(row);
			// Caches the step so CurrentRow reports it; -1 is stored as well when nothing follows.
			this._currentRow = nextRow;
			return nextRow;
		}

		int ICursorPosition.NextColumnInRow(int row, int column)
		{
			int nextColumn = NextNonEmptyColumnInRow(row, column);
			// Caches the step so CurrentColumn reports it, including -1.
			this._currentColumn = nextColumn;
			return nextColumn;
		}

		int ICursorPosition.CurrentRow
		{
			get
			{
				return this._currentRow;
			}
			set
			{
				this._currentRow = value;
			}
		}

		int ICursorPosition.CurrentColumn
		{
			get
			{
				return this._currentColumn;
			}
			set
			{
				this._currentColumn = value;
			}
		}

        private int _currentRow;
        private int _currentColumn;
        #endregion

        public bool IsArrayFormula
        {
            get
            {
                // Read from currentEnumerator, so, like the index properties, this is valid only
                // after MoveNext.
                return currentEnumerator.IsArrayFormula;
            }
        }
    }

    // Wraps CalcEngine functions as FunctionInfo items
    private sealed class FunctionInfoEnumerator : System.Collections.Generic.IEnumerator<FarPoint.CalcEngine.FunctionInfo>
    {
        public FunctionInfoEnumerator(IEnumerator<GrapeCity.CalcEngine.Function> funcEnumerator)
        {
            _funcEnumerator = funcEnumerator;
        }

        public FarPoint.CalcEngine.FunctionInfo Current
        {
            get
            {
                // Each access runs GetCustomFunctionInternal again on the underlying Current
                // rather than keeping one result per step.
                return GetCustomFunctionInternal(_funcEnumerator.Current);
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return GetCustomFunctionInternal(_funcEnumerator.Current);
            }
        }

        /// <summary>
        /// Nothing is released here, and the wrapped enumerator is left as it is.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            return _funcEnumerator.MoveNext();
        }

        void System.Collections.IEnumerator.Reset()
        {
            // Reset is forwarded, so it works only as far as the wrapped enumerator supports it.
            _funcEnumerator.Reset();
        }

        private IEnumerator<GrapeCity.CalcEngine.Function> _funcEnumerator;
    }
}
