/*
 * Nested helper types and table-related interface members for the sheet data model's formula
 * support. FormulaEntry records a formula and serializes itself field by field. The Concrete*
 * adapters let the calc engine read blocks of cells from either a worksheet or the model.
 * CalcSettings holds state shared across sheets: names, functions, tables and iteration settings.
 * The model's methods rewrite table references when ranges are copied, and find the formulas that
 * depend on a cell range or a table. They use the CalcSettingsStore lookups and the model's sparse
 * cell, row and column calc stores.
 */
namespace FarPoint.Win.Spread.Model
{
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.Serialization;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IChangeRangeInfo
    {
        /// <summary>
        /// A formula string with its reference style, plus an optional range that applies when it
        /// is an array formula. Serialization goes through GetObjectData and the matching
        /// (SerializationInfo, StreamingContext) constructor, which read and write the same eight
        /// keys.
        /// </summary>
        [Serializable]
        internal class FormulaEntry : ISerializable
        {
            internal string formula;
            internal ReferenceStyle referenceStyle;
            internal GrapeCity.CalcEngine.RangeReference rangeReference;
            internal bool isArrayFormula;
            internal bool overrideRowColumnFormula;
            /// <summary>
            /// A single shared entry, built once by the static constructor, with an empty A1
            /// formula and overrideRowColumnFormula set to true. Because every caller gets the same
            /// instance, it should not be mutated.
            /// </summary>
            internal static FormulaEntry OverrideInstance;
            static FormulaEntry()
            {
                DefaultSheetDataModel.FormulaEntry.OverrideInstance = new FormulaEntry(true);
            }

            /// <summary>
            /// Chains to the two-argument constructor with an empty formula and A1 style, so
            /// isArrayFormula is false and the range is default. Only the override flag is then set
            /// from the argument.
            /// </summary>
            public FormulaEntry(bool formulaChanged)
                : this("", FarPoint.Win.Spread.Model.ReferenceStyle.A1) { overrideRowColumnFormula = formulaChanged; }

            /// <summary>
            /// A plain, non-array formula: isArrayFormula is false and rangeReference is the
            /// default struct value.
            /// </summary>
            public FormulaEntry(string formula, ReferenceStyle referenceStyle)
                : this(formula, referenceStyle, false, default(GrapeCity.CalcEngine.RangeReference)) { }

            /// <summary>
            /// The override flag is not set here, so it keeps its default of false unless the bool
            /// constructor sets it afterwards.
            /// </summary>
            public FormulaEntry(string formula, ReferenceStyle referenceStyle, bool isArrayFormula, GrapeCity.CalcEngine.RangeReference rangeReference)
            {
                this.isArrayFormula = isArrayFormula;
                this.rangeReference = rangeReference;
                this.formula = formula;
                this.referenceStyle = referenceStyle;
            }

            /// <summary>
            /// The range is flattened into four separate ints, and the reference style is stored as
            /// its underlying int, so the constructor below must rebuild both from those same keys.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("formula", this.formula);
                info.AddValue("row", this.rangeReference.Row);
                info.AddValue("col", this.rangeReference.Column);
                info.AddValue("row2", this.rangeReference.Row2);
                info.AddValue("col2", this.rangeReference.Column2);
                info.AddValue("referenceStyle", (int) this.referenceStyle);
                info.AddValue("isArrayFormula", this.isArrayFormula);
                info.AddValue("overrideRowColumnFormula", overrideRowColumnFormula);
            }

            /// <summary>
            /// Reads back every key that GetObjectData writes. A stream lacking any of them,
            /// including overrideRowColumnFormula, makes the SerializationInfo getter throw instead
            /// of falling back to a default.
            /// </summary>
            internal FormulaEntry(SerializationInfo info, StreamingContext context)
            {
                this.formula = info.GetString("formula");
                int row = info.GetInt32("row");
                int col = info.GetInt32("col");
                int row2 = info.GetInt32("row2");
                int col2 = info.GetInt32("col2");
                this.rangeReference = new GrapeCity.CalcEngine.RangeReference(row, col, row2, col2);
                // The int is cast straight back to the enum without a range check, so an unknown
                // stored value comes through as an undefined ReferenceStyle.
                this.referenceStyle = (ReferenceStyle) info.GetInt32("referenceStyle");
                this.isArrayFormula = info.GetBoolean("isArrayFormula");
                overrideRowColumnFormula = info.GetBoolean("overrideRowColumnFormula");
            }
        }

        /// <summary>
        /// Carries a cell position. The constructor accepts -1 for either index and throws
        /// ArgumentOutOfRangeException for anything lower.
        /// </summary>
        public class CellEventArgs : EventArgs
        {
            private int columnIndex;
            private int rowIndex;

            public CellEventArgs(int columnIndex, int rowIndex)
            {
                // Only values below -1 are rejected. No upper bound is checked against the sheet
                // size.
                if (columnIndex < -1)
                {
                    throw new ArgumentOutOfRangeException("columnIndex");
                }
                if (rowIndex < -1)
                {
                    throw new ArgumentOutOfRangeException("rowIndex");
                }
                this.columnIndex = columnIndex;
                this.rowIndex = rowIndex;
            }

            public int ColumnIndex
            {
                get { return this.columnIndex; }
            }

            public int RowIndex
            {
                get { return this.rowIndex; }
            }
        }

        /// <summary>
        /// Row-only counterpart of CellEventArgs, with the same lower bound of -1.
        /// </summary>
        public class RowEventArgs : EventArgs
        {
            private int rowIndex;

            public RowEventArgs(int rowIndex)
            {
                if (rowIndex < -1)
                {
                    throw new ArgumentOutOfRangeException("rowIndex");
                }
                this.rowIndex = rowIndex;
            }

            public int RowIndex
            {
                get { return this.rowIndex; }
            }
        }

        /// <summary>
        /// Presents several CalcArrays as one single-row array. Each source array's cells are laid
        /// end to end in row-major order.
        /// </summary>
        private class ConcreteCalcUnionArray : CalcArray
        {
            private CalcArray[] calcs;
            /// <summary>
            /// Fixed at 1 because the union is always flattened into one row. GetValue rejects any
            /// other row index.
            /// </summary>
            private int rowCount = 1;
            /// <summary>
            /// Computed by the constructor as the sum of RowCount times ColumnCount over all source
            /// arrays. For example, a 2x3 array and a 1x2 array give 6 + 2 = 8 columns.
            /// </summary>
            private int columnCount = 0;

            public ConcreteCalcUnionArray(params CalcArray[] args)
            {
                this.calcs = args;
                foreach (CalcArray a in calcs)
                    columnCount += a.ColumnCount * a.RowCount;
            }

            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Maps a flat column index to the source array it falls in and to a position within
            /// that array.
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (row != 0)
                    throw new ArgumentOutOfRangeException();

                int i = 0, count = this.calcs.Length;
                // Subtracts each array's cell count until the index fits inside one array. An
                // array with zero cells never stops the loop, so it is simply passed over.
                while (column >= this.calcs[i].RowCount * this.calcs[i].ColumnCount)
                {
                    column -= this.calcs[i].RowCount * this.calcs[i].ColumnCount;
                    ++i;
                }

                // Splits the remaining offset into row and column within the chosen array. With
                // the 2x3 and 1x2 example, column 7 becomes 1 after subtracting 6, which maps to
                // calcs[1].GetValue(0, 1). Column 4 stays in calcs[0] and maps to (1, 1).
                return this.calcs[i].GetValue(column / this.calcs[i].ColumnCount, column % this.calcs[i].ColumnCount);
            }
        }

        /// <summary>
        /// A fixed-size block of cells for the calc engine, anchored at (row, column). GetValue
        /// takes coordinates relative to that anchor.
        /// </summary>
        internal class ConcreteCalcArray : CalcArray
        {
            /// <summary>
            /// When non-null, this worksheet supplies the values and the model is not consulted.
            /// </summary>
            private GrapeCity.Spreadsheet.WorksheetBase worksheetBase;
            private DefaultSheetDataModel model;
            private int row, column;
            private int rowCount, columnCount;

            #region CTR

            public ConcreteCalcArray(DefaultSheetDataModel model, GrapeCity.Spreadsheet.WorksheetBase worksheetBase, int row, int column, int rowCount, int columnCount)
            {
                this.model = model;
                this.worksheetBase = worksheetBase;
                this.row = row;
                this.column = column;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            #endregion

            /// <summary>
            /// The top-left cell of the block on its sheet.
            /// </summary>
            public int Row
            {
                get { return this.row; }
            }

            public int Column
            {
                get { return this.column; }
            }

            #region Overrides

            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Adds the block's top-left offset to the requested position. For example, a block at
            /// (5, 2) maps GetValue(1, 0) to sheet cell (6, 2).
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (this.worksheetBase == null)
                    return this.model.GetValue(this.row + row, this.column + column);
                return this.worksheetBase.GetValue(this.row + row, this.column + column);
            }

            #endregion
        }

        /// <summary>
        /// A calc-engine reference to a block of cells. Unlike ConcreteCalcArray, its GetValue and
        /// IsSubtotal take absolute sheet coordinates rather than offsets within the block.
        /// </summary>
        internal class ConcreteCalcReference : CalcReference
        {
            private DefaultSheetDataModel model;
            private GrapeCity.Spreadsheet.WorksheetBase worksheetBase;
            private int row, column;
            private int rowCount, columnCount;

            #region CTR

            /// <summary>
            /// Either model or worksheetBase may be null. GetValue and IsSubtotal read from the
            /// worksheet when it is present, and GetSource falls back to the worksheet when the
            /// model is null.
            /// </summary>
            public ConcreteCalcReference(DefaultSheetDataModel model, GrapeCity.Spreadsheet.WorksheetBase worksheetBase, int row, int column, int rowCount, int columnCount)
            {
                this.model = model;
                this.worksheetBase = worksheetBase;
                this.row = row;
                this.column = column;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            #endregion

            /// <summary>The worksheet the block lies on; null for a reference read through its model.</summary>
            internal GrapeCity.Spreadsheet.WorksheetBase WorksheetBase
            {
                get { return this.worksheetBase; }
            }

            #region Overrides

            public override int Row
            {
                get { return this.row; }
            }

            public override int Column
            {
                get { return this.column; }
            }

            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Row and column are passed through unchanged as absolute positions; the block's own
            /// Row and Column are not added.
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (this.worksheetBase == null)
                    return this.model.GetValue(row, column);
                return this.worksheetBase.GetValue(row, column);
            }

            /// <summary>
            /// With no worksheet, the model answers whether the cell holds a subtotal. Otherwise
            /// the worksheet's expression at that cell is inspected.
            /// </summary>
            public override bool IsSubtotal(int row, int column)
            {
                if (this.worksheetBase == null)
                    return this.model.ContainsSubtotalAt(row, column);
                return GrapeCity.Spreadsheet.Win.ExpressionUtils.IsSubtotal(this.worksheetBase.GetExpression(row, column));
            }

            /// <summary>
            /// The source always covers the whole model (or the worksheet, when there is no model),
            /// from (0,0) through RowCount x ColumnCount, whatever block this reference covers.
            /// </summary>
            public override CalcReference GetSource()
            {
                // The new reference keeps a null model, so its own GetValue and IsSubtotal also
                // read through the worksheet.
                if (this.model == null)
                    return new ConcreteCalcReference(null, worksheetBase, 0, 0, worksheetBase.RowCount, worksheetBase.ColumnCount);
                return new ConcreteCalcReference(model, worksheetBase, 0, 0, model.RowCount, model.ColumnCount);
            }

            #endregion
        }

        /// <summary>
        /// Turns a CalcReference into a CalcArray indexed from (0,0), by translating offsets into
        /// the absolute positions that the reference's GetValue expects.
        /// </summary>
        internal class ConcreteCalcArrayWrappingReference : CalcArray
        {
            CalcReference values;

            #region CTR

            public ConcreteCalcArrayWrappingReference(CalcReference values)
            {
                this.values = values;
            }

            #endregion

            #region Overrides

            public override int RowCount
            {
                get { return this.values.RowCount; }
            }

            public override int ColumnCount
            {
                get { return this.values.ColumnCount; }
            }

            public override object GetValue(int row, int column)
            {
                // For example, a reference whose Row is 3 and Column is 2 maps GetValue(0, 1) to
                // values.GetValue(3, 3).
                return this.values.GetValue(values.Row + row, values.Column + column);
            }

            #endregion
        }

        /// <summary>
        /// A key and value pair whose equality is based on the key text and the identity of the
        /// value object.
        /// </summary>
        internal class NameEntry
        {
            private string key;
            private object value;

            public NameEntry(string key, object value)
            {
                this.key = key;
                this.value = value;
            }

            public string Key
            {
                get { return this.key; }
                set { this.key = value; }
            }

            public object Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            public override bool Equals(object obj)
            {
                DefaultSheetDataModel.NameEntry other = obj as DefaultSheetDataModel.NameEntry;
                if (other == null)
                {
                    return false;
                }
                // The string == compares keys ordinally and case-sensitively, while object ==
                // compares the values by reference. Two separately boxed equal numbers therefore
                // make the entries unequal.
                return ((this.key == other.key) && (this.value == other.Value));
            }

            public override int GetHashCode()
            {
                // The hash comes from the key and the value's identity, the same parts that Equals
                // compares, so equal entries hash alike.
                int hash = this.key == null ? 0 : this.key.GetHashCode();
                return hash ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this.value);
            }
        }

        internal partial class CalcSettings
        {
            /// <summary>
            /// Read and written only through the IsDirty property in the code shown.
            /// </summary>
            private bool calcEnabled;
            private ReferenceStyle notationStyle;
            private bool iterationEnabled;
            private global::CellCalc cellFixups;
            private global::CellCalc pendingCellTail;
            private global::RowCalc dirtyRows;
            private global::RowCalc pendingRowTail;
            private global::ColumnCalc columnFixups;
            private global::ColumnCalc pendingColTail;
            private global::CellCalc dirtyCellHead;
            private global::CellCalc dirtyCellTail;
            private global::RowCalc dirtyRowHead;
            private global::RowCalc dirtyRowTail;
            private global::ColumnCalc dirtyColHead;
            private global::ColumnCalc dirtyColTail;
            private global::CellCalc cellSpanHead;
            private global::CellCalc cellSpanTail;
            /// <summary>
            /// Internal counter that other code of the model can read and change directly.
            /// </summary>
            internal int suspendDepth;
            private global::CalcLink refHead;
            private global::CalcLink refTail;
            private global::CalcLink pendingLinks;
            private global::CalcLink rangeTail;
            private global::CalcLink pendingRangeHead;
            private global::CalcLink pendingRangeTail;

            /// <summary>
            /// Exposes the case-insensitive name table itself, not a copy, so callers share its
            /// entries with AddNamedTable and RemoveNamedTable.
            /// </summary>
            internal System.Collections.Hashtable CellLookup
            {
                get { return this.ownNames; }
            }

            /// <summary>
            /// Snapshots the table's current data range and header and total row visibility.
            /// Hashtable.Add throws if a state is already saved under the same key, so
            /// ClearTableStates must run before saving again.
            /// </summary>
            internal void SaveTableState(ITableRange table)
            {
                this.tableStates.Add(table, new global::CellRangeOptions(table.DataRange, table.HeaderRowVisible, table.TotalRowVisible));
            }

            internal void ClearTableStates()
            {
                this.tableStates.Clear();
            }

            /// <summary>
            /// Returns the saved snapshot when one exists. Otherwise it builds a fresh one from the
            /// table's current settings, which is not stored.
            /// </summary>
            internal global::CellRangeOptions GetTableState(ITableRange table)
            {
                if (this.tableStates.ContainsKey(table))
                {
                    return (global::CellRangeOptions)this.tableStates[table];
                }
                return new global::CellRangeOptions(table.DataRange, table.HeaderRowVisible, table.TotalRowVisible);
            }

            /// <summary>
            /// Always creates and caches a calc for the table if none exists yet.
            /// </summary>
            internal TableDataCalc GetTableCalc(ITableRange table)
            {
                return GetOrCreateTableCalc(table, true);
            }

            /// <summary>
            /// Lazily builds one TableDataCalc per table and caches it in tableCalcs. With create
            /// false, a table that has no cached calc yields null.
            /// </summary>
            internal TableDataCalc GetOrCreateTableCalc(ITableRange table, bool create)
            {
                TableDataCalc calc = null;
                if (this.tableCalcs.Contains(table))
                {
                    calc = (TableDataCalc)this.tableCalcs[table];
                }
                else if (create)
                {
                    calc = new TableDataCalc(table);
                    this.tableCalcs.Add(table, calc);
                }
                return calc;
            }

            /// <summary>
            /// Keyed by table name in a case-insensitive table, so adding a second table whose name
            /// differs only in case throws ArgumentException from Hashtable.Add.
            /// </summary>
            internal void AddNamedTable(ITableRange table)
            {
                this.ownNames.Add(table.Name, table);
            }

            /// <summary>
            /// Hashtable.Remove does nothing when the name is absent, so removing an unknown table
            /// is harmless.
            /// </summary>
            internal void RemoveNamedTable(ITableRange table)
            {
                this.ownNames.Remove(table.Name);
            }

            /// <summary>
            /// The getter and setter read and write calcEnabled directly; no other logic is
            /// attached.
            /// </summary>
            internal bool IsDirty
            {
                get { return this.calcEnabled; }
                set { this.calcEnabled = value; }
            }
            /// <summary>
            /// Case-insensitive under the current culture, so a lookup such as "Table1" also finds
            /// "TABLE1".
            /// </summary>
            private System.Collections.Hashtable ownNames = new System.Collections.Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            internal System.Collections.Hashtable tableStates = new System.Collections.Hashtable((System.Collections.IEqualityComparer)System.StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            /// <summary>
            /// Uses the default comparer, so each table object is its own key.
            /// </summary>
            private Hashtable tableCalcs = new Hashtable();
            internal bool autoCalculate = true;
            /// <summary>
            /// Together with iterationThreshold, these defaults apply until settings are copied
            /// from another instance by the copy constructor.
            /// </summary>
            private int maxIterations = 1;
            private double iterationThreshold = 0.001;
            /// <summary>
            /// Functions, workbook-level names (cells) and pending names all share the same
            /// case-insensitive current-culture comparison.
            /// </summary>
            internal Hashtable functions = new Hashtable((IEqualityComparer)StringComparer.Create(CultureInfo.CurrentCulture, true));
            internal Hashtable cells = new Hashtable((IEqualityComparer)StringComparer.Create(CultureInfo.CurrentCulture, true));
            internal Hashtable pendingNames = new Hashtable((IEqualityComparer)StringComparer.Create(CultureInfo.CurrentCulture, true));
            /// <summary>
            /// Every sheet model that shares these settings. The table-dependent search walks this
            /// list to map names to models.
            /// </summary>
            internal ArrayList sheets = new ArrayList();
            private List<ITableDataColumn> tableColumns = new List<ITableDataColumn>();

            public CalcSettings() { }

            /// <summary>
            /// Copies automatic calculation, iteration and notation settings, and shallow copies of
            /// the functions, names and pending-name tables. The entry values are shared with the
            /// source. ownNames, tableStates, tableCalcs, sheets and the calc lists are not copied
            /// and start from their initializers.
            /// </summary>
            public CalcSettings(DefaultSheetDataModel.CalcSettings source)
            {
                this.autoCalculate = source.autoCalculate;
                // The Hashtable copy constructor does not carry over the source comparer, so the
                // copies are given the same case-insensitive comparer as the originals.
                this.functions = new Hashtable(source.functions, StringComparer.Create(CultureInfo.CurrentCulture, true));
                this.cells = new Hashtable(source.cells, StringComparer.Create(CultureInfo.CurrentCulture, true));
                this.iterationEnabled = source.iterationEnabled;
                this.iterationThreshold = source.iterationThreshold;
                this.maxIterations = source.maxIterations;
                this.notationStyle = source.notationStyle;
                this.pendingNames = new Hashtable(source.pendingNames, StringComparer.Create(CultureInfo.CurrentCulture, true));
            }
        }

        /// <summary>
        /// Rebuilds an expression tree after a range copy. References to tables listed in
        /// replacedTables are pointed at the replacement table, and references to tables in
        /// removedTables become #REF! errors. Any subtree that needs no change is returned as the
        /// same instance, which lets each level detect changes by reference comparison.
        /// </summary>
        Expression ITableModelSupport.AdjustExpressionWhenCopyRange(Expression expression, Dictionary<string, ITableRange> replacedTables, Dictionary<string, ITableRange> removedTables)
        {
            Expression result = expression;
            // Each composite node recurses into its children and allocates a new node only when a
            // child came back as a different instance.
            if (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                Expression arg = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(parentheses.Arg, replacedTables, removedTables);
                if (arg != parentheses.Arg)
                {
                    result = new ParenthesesExpression(arg);
                }
                return result;
            }
            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                Expression arg = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(unary.Arg, replacedTables, removedTables);
                if (arg != unary.Arg)
                {
                    result = new UnaryOperatorExpression(unary.Operator, arg);
                }
                return result;
            }
            if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                Expression arg0 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(binary.Arg0, replacedTables, removedTables);
                Expression arg1 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(binary.Arg1, replacedTables, removedTables);
                if ((arg0 != binary.Arg0) || (arg1 != binary.Arg1))
                {
                    result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
                }
                return result;
            }
            if (expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)expression;
                Expression firstReference = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(multiRange.FirstReference, replacedTables, removedTables);
                Expression lastReference = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(multiRange.LastReference, replacedTables, removedTables);
                if ((firstReference != multiRange.FirstReference) || (lastReference != multiRange.LastReference))
                {
                    result = new MultiRangeExpression(firstReference, lastReference);
                }
                return result;
            }
            // The first loop stops at the first argument that changed, and the array is allocated
            // only at that point. When no argument changes, the original function node is returned
            // without allocating.
            if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                Expression[] args = null;
                for (int index = 0; index < function.ArgCount; index++)
                {
                    Expression arg = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(function.GetArg(index), replacedTables, removedTables);
                    if (arg != function.GetArg(index))
                    {
                        args = new Expression[function.ArgCount];
                        args[index] = arg;
                        break;
                    }
                }
                if (args == null)
                {
                    return result;
                }
                // Fills the remaining slots, including those before the first change, by adjusting
                // them again. Unchanged arguments come back as their original instances.
                for (int i = 0; i < function.ArgCount; i++)
                {
                    if (args[i] == null)
                    {
                        args[i] = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(function.GetArg(i), replacedTables, removedTables);
                    }
                }
                // A function node with no resolved function object is rebuilt by name; otherwise
                // it keeps the function object.
                if (function.Function == null)
                {
                    result = new FunctionExpression(function.FunctionName, args);
                    return result;
                }
                result = new FunctionExpression(function.Function, args);
                return result;
            }
            // Any other kind of expression, such as a constant or a plain cell reference, is
            // returned unchanged.
            if (!(expression is TableReferenceExpression))
            {
                return result;
            }
            TableReferenceExpression tableReference = (TableReferenceExpression)expression;
            // A table reference whose data is not an ITableRange is left as it is.
            ITableRange tableData = tableReference.TableData as ITableRange;
            if (tableData == null)
            {
                return result;
            }
            // Replacement is checked before removal, so a name present in both dictionaries is
            // redirected rather than turned into an error. The column indexes and keyword are
            // kept, and only the table changes.
            if ((replacedTables != null) && replacedTables.ContainsKey(tableData.Name))
            {
                ITableRange replacement = replacedTables[tableData.Name];
                return new TableReferenceExpression(replacement, tableReference.Keyword, tableReference.HasSpaceAfterFirstKeyword, tableReference.HasSpaceBefore, tableReference.FirstColumnIndex, tableReference.LastColumnIndex);
            }
            if ((removedTables != null) && removedTables.ContainsKey(tableData.Name))
            {
                result = new ErrorExpression(CalcError.Reference);
            }
            return result;
        }

        /// <summary>
        /// Returns false when a row formula exists on startRow or on endRow, or when a column
        /// formula exists in the column span. Only those two rows are looked at, and -1 skips a row
        /// check.
        /// </summary>
        bool ITableModelSupport.VerifyTableCellRangeAndRowOrColumnFormula(int startRow, int endRow, int startColumn, int endColumn)
        {
            if ((startRow > -1) && (this.rowFormulas2[startRow] != null))
            {
                return false;
            }
            if ((endRow > -1) && (this.rowFormulas2[endRow] != null))
            {
                return false;
            }
            // The search starts from startColumn - 1. A hit that is not below endColumn counts as
            // outside the span. For example, with columns 2 to 5, a column formula found at 3
            // gives false, while one found at 5 gives true.
            int num = this.NextNonEmptyColumnFormula(startColumn - 1);
            if ((num > -1) && (num < endColumn))
            {
                return false;
            }
            return true;
        }

        ITableRangeManager ITableModelSupport.TableRangeManager
        {
            get { return this.tableRangeManager; }
            // Assignments are ignored; the getter always returns the model's own
            // tableRangeManager.
            set { }
        }

        /// <summary>
        /// Caches one consumer per table column for its data formula, anchored at the top-left cell
        /// of the column's data range. Whatever the lookup returns, including null when create is
        /// false and nothing is cached, is written to column.DataFormulaProvider.
        /// </summary>
        private TableColumnExpressionConsumer GetOrCreateDataFormulaConsumer(ITableDataColumn column, bool create, ITableRange table)
        {
            TableColumnExpressionConsumer consumer = null;
            if (this.dataFormulaConsumers.ContainsKey(column))
            {
                consumer = this.dataFormulaConsumers[column];
            }
            else if (create)
            {
                // The final true argument marks this as the data-formula consumer; the
                // total-formula counterpart passes false.
                consumer = new TableColumnExpressionConsumer(column.DataFormula, this, TableUtils.TopLeftCell(column.DataCellRange), table, true);
                this.dataFormulaConsumers.Add(column, consumer);
            }
            column.DataFormulaProvider = consumer;
            return consumer;
        }

        private TableColumnExpressionConsumer GetDataFormulaConsumer(ITableDataColumn column, ITableRange table)
        {
            return this.GetOrCreateDataFormulaConsumer(column, true, table);
        }

        /// <summary>
        /// Same caching pattern as the data-formula consumer, but for the total formula. It is
        /// anchored at the cell just below the column's data range and assigned to
        /// TotalFormulaProvider.
        /// </summary>
        private TableColumnExpressionConsumer GetOrCreateTotalFormulaConsumer(ITableDataColumn column, bool create, ITableRange table)
        {
            TableColumnExpressionConsumer consumer = null;
            if (this.totalFormulaConsumers.ContainsKey(column))
            {
                consumer = this.totalFormulaConsumers[column];
            }
            else if (create)
            {
                consumer = new TableColumnExpressionConsumer(column.TotalFormula, this, TableUtils.CellBelowRange(column.DataCellRange), table, false);
                this.totalFormulaConsumers.Add(column, consumer);
            }
            column.TotalFormulaProvider = consumer;
            return consumer;
        }

        private TableColumnExpressionConsumer GetTotalFormulaConsumer(ITableDataColumn column, ITableRange table)
        {
            return this.GetOrCreateTotalFormulaConsumer(column, true, table);
        }

        /// <summary>
        /// The lookup is case-insensitive. A missing name, or an entry that is not an ITableRange,
        /// yields null through the as cast.
        /// </summary>
        ITableRange ITableModelSupport.GetTable(string name)
        {
            return (this.CalcSettingsStore.CellLookup[name] as ITableRange);
        }

        /// <summary>
        /// Returns a shallow clone, so callers can add or remove entries without changing the
        /// store. The table objects themselves are shared.
        /// </summary>
        Hashtable ITableModelSupport.GetAllTableData()
        {
            return (this.CalcSettingsStore.CellLookup.Clone() as Hashtable);
        }

        /// <summary>
        /// Collects the formulas that depend on a block of cells, appending them to dependents. A
        /// start of -1 means the whole row span or column span; any other negative start makes the
        /// method do nothing.
        /// </summary>
        [Obsolete("This method has been deprecated."), EditorBrowsable(EditorBrowsableState.Never)]
        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> dependents, int startRow, int startColumn, int rowCount, int columnCount, bool cells, bool rows, bool columns, bool drawingShapes)
        {
            if (dependents == null)
                return;

            // Bounded block case: cells inside the block, row formulas on its rows and column
            // formulas on its columns are all visited. End bounds are exclusive, so startRow 2
            // with rowCount 3 covers rows 2, 3 and 4.
            if (0 <= startRow && 0 <= startColumn)
            {
                // cellBounds is walked sparsely, moving to the next populated row and then to the
                // next populated column, so empty cells cost nothing. Cells with no calc state are
                // skipped.
                for (int r = this.cellBounds.GetNextRowFrom(startRow); r != -1 && r < startRow + rowCount; r = this.cellBounds.GetNextRow(r))
                {
                    int c = this.cellBounds.GetNextColumn(r, startColumn);
                    while (c != -1 && c < startColumn + columnCount)
                    {
                        global::CellCalc cell = this.GetCellState(r, c, false);
                        if (cell != null)
                            cell.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);

                        // Advances to the next populated column after c on row r. The loop ends on
                        // -1 or when it passes the block's last column.
                        c = this.cellBounds.GetNextColumnAtOrAfter(r, c);
                    }
                }

                // Row formulas are found through the dirtyRows index and column formulas through
                // columnBounds. In each case a missing state is skipped.
                for (int r = this.dirtyRows.NextIndexInclusive(startRow); r != -1 && r < startRow + rowCount; r = this.dirtyRows.NextNonNullIndexOf(r))
                {
                    global::RowCalc row = this.GetRowState(r, false);
                    if (row != null)
                        row.CollectFormulaDependents(dependents, cells, rows, columns, drawingShapes);
                }
                for (int c = this.columnBounds.NextIndexInclusive(startColumn); c != -1 && c < startColumn + columnCount; c = this.columnBounds.NextNonNullIndexOf(c))
                {
                    global::ColumnCalc column = this.GetColumnState(c, false);
                    if (column != null)
                        column.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);
                }

                // Pending changes receive the original arguments, including any -1, so they apply
                // the same row and column convention.
                if (PendingChanges != null) PendingChanges.CollectFormulaDependents(startRow, startColumn, rowCount, columnCount, dependents, cells, rows, columns, drawingShapes);
            }
            else if (0 <= startRow && startColumn == -1)
            {
                // Whole-row case: the columns run from 0 to columnCount2 instead of a given span,
                // with the rows limited as before.
                for (int r = this.cellBounds.GetNextRowFrom(startRow); r != -1 && r < startRow + rowCount; r = this.cellBounds.GetNextRow(r))
                {
                    int c = this.cellBounds.GetNextColumn(r, 0);
                    while (c != -1 && c < this.columnCount2)
                    {
                        global::CellCalc cell = this.GetCellState(r, c, false);
                        if (cell != null)
                            cell.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);

                        c = this.cellBounds.GetNextColumnAtOrAfter(r, c);
                    }
                }

                for (int r = this.dirtyRows.NextIndexInclusive(startRow); r != -1 && r < startRow + rowCount; r = this.dirtyRows.NextNonNullIndexOf(r))
                {
                    global::RowCalc row = this.GetRowState(r, false);
                    if (row != null)
                        row.CollectFormulaDependents(dependents, cells, rows, columns, drawingShapes);
                }
                for (int c = this.columnBounds.NextIndexInclusive(0); c != -1 && c < this.columnCount2; c = this.columnBounds.NextNonNullIndexOf(c))
                {
                    global::ColumnCalc column = this.GetColumnState(c, false);
                    if (column != null)
                        column.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);
                }

                if (PendingChanges != null) PendingChanges.CollectFormulaDependents(startRow, startColumn, rowCount, columnCount, dependents, cells, rows, columns, drawingShapes);
            }
            else if (startRow == -1 && 0 <= startColumn)
            {
                // Whole-column case: every row up to rowCount2 is scanned, but only columns in the
                // requested span are visited.
                for (int r = this.cellBounds.GetNextRowFrom(0); r != -1 && r < this.rowCount2; r = this.cellBounds.GetNextRow(r))
                {
                    int c = this.cellBounds.GetNextColumn(r, startColumn);
                    while (c != -1 && c < startColumn + columnCount)
                    {
                        global::CellCalc cell = this.GetCellState(r, c, false);
                        if (cell != null)
                            cell.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);

                        c = this.cellBounds.GetNextColumnAtOrAfter(r, c);
                    }
                }

                for (int c = this.columnBounds.NextIndexInclusive(startColumn); c != -1 && c < startColumn + columnCount; c = this.columnBounds.NextNonNullIndexOf(c))
                {
                    global::ColumnCalc column = this.GetColumnState(c, false);
                    if (column != null)
                        column.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);
                }
                for (int r = this.dirtyRows.NextIndexInclusive(0); r != -1 && r < this.rowCount2; r = this.dirtyRows.NextNonNullIndexOf(r))
                {
                    global::RowCalc row = this.GetRowState(r, false);
                    if (row != null)
                        row.CollectFormulaDependents(dependents, cells, rows, columns, drawingShapes);
                }

                if (PendingChanges != null) PendingChanges.CollectFormulaDependents(startRow, startColumn, rowCount, columnCount, dependents, cells, rows, columns, drawingShapes);
            }
            else if (startRow == -1 && startColumn == -1)
            {
                // Whole-sheet case: all populated cells, every row formula and every column
                // formula are visited.
                for (int r = this.cellBounds.GetNextRowFrom(0); r != -1 && r < this.rowCount2; r = this.cellBounds.GetNextRow(r))
                {
                    int c = this.cellBounds.GetNextColumn(r, 0);
                    while (c != -1 && c < this.columnCount2)
                    {
                        global::CellCalc cell = this.GetCellState(r, c, false);
                        if (cell != null)
                            cell.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);

                        c = this.cellBounds.GetNextColumnAtOrAfter(r, c);
                    }
                }

                for (int r = this.dirtyRows.NextIndexInclusive(0); r != -1 && r < this.rowCount2; r = this.dirtyRows.NextNonNullIndexOf(r))
                {
                    global::RowCalc row = this.GetRowState(r, false);
                    if (row != null)
                        row.CollectFormulaDependents(dependents, cells, rows, columns, drawingShapes);
                }
                for (int c = this.columnBounds.NextIndexInclusive(0); c != -1 && c < this.columnCount2; c = this.columnBounds.NextNonNullIndexOf(c))
                {
                    global::ColumnCalc column = this.GetColumnState(c, false);
                    if (column != null)
                        column.CollectDependentInfos(dependents, cells, rows, columns, drawingShapes);
                }

                if (PendingChanges != null) PendingChanges.CollectFormulaDependents(startRow, startColumn, rowCount, columnCount, dependents, cells, rows, columns, drawingShapes);
            }
        }

        /// <summary>
        /// Gets the cells/rows/columns/objects whose formulas reference the specified table.
        /// </summary>
        /// <param name="dependents">The given dictionary to store the results.</param>
        /// <param name="variableName">The table name.</param>
        /// <param name="firstColumn">The first table column to look for, or -1 for the whole table.</param>
        /// <param name="lastColumn">The last table column to look for, or -1 for the whole table.</param>
        /// <param name="cells">Whether to regard cells as results.</param>
        /// <param name="rows">Whether to regard rows as results.</param>
        /// <param name="columns">Whether to regard columns as results.</param>
        /// <param name="drawinshapes">Whether to regard objects as results.</param>
        [Obsolete("This method has been deprecated."), EditorBrowsable(EditorBrowsableState.Never)]
        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> dependents, string variableName, int firstColumn, int lastColumn, bool cells, bool rows, bool columns, bool drawinshapes)
        {
            // A null dictionary or an empty name ends the search with no results.
            if (dependents == null)
                return;
            if (string.IsNullOrEmpty(variableName))
                return;

            // The table must exist and belong to this model; tables bound to another data source
            // are ignored.
            ITableRange tb = this.tableRangeManager.Find(variableName);
            if (tb == null || tb.DataSource != this)
                return;

            // First gathers every formula that depends on any cell of the table's data range, as
            // candidates. The loops below then keep only the candidates whose expressions actually
            // reference this table within the requested columns.
            Dictionary<string, FormulaDependentInfos> subds = new Dictionary<string, FormulaDependentInfos>();
            ((ISupportFindFormulaDependent)this).GetDependents(subds, tb.DataRange.Row, tb.DataRange.Column, tb.DataRange.RowCount, tb.DataRange.ColumnCount, cells, rows, columns, drawinshapes);

            if (subds != null)
            {
                // Maps sheet names to models so that each candidate's expression can be re-read
                // from its own sheet. Unnamed models are left out, and Dictionary.Add throws if
                // two models share a name.
                Dictionary<string, DefaultSheetDataModel> mds = new Dictionary<string, DefaultSheetDataModel>();
                foreach (DefaultSheetDataModel m in this.CalcSettingsStore.sheets)
                {
                    if (!string.IsNullOrEmpty(m.Name))
                        mds.Add(m.Name, m);
                }

                foreach (FormulaDependentInfos sd in subds.Values)
                {
                    // Candidates from a model missing from the map, such as an unnamed one, are
                    // dropped.
                    DefaultSheetDataModel m = mds.ContainsKey(sd.ModelName) ? mds[sd.ModelName] : null;
                    if (m != null)
                    {
                        FormulaDependentInfos md = FormulaDependentInfos.GetOrCreate(dependents, sd.ModelName, true);
                        if (cells)
                        {
                            foreach (FormulaDependentInfos.Cell c in sd.DependentCells)
                            {
                                // Each kind of dependent is re-read from its model and kept only
                                // if its expression references the table. Rows are read with
                                // column -1, and columns with row -1.
                                if (ExpressionReferencesTable(m.GetExpression(c.Row, c.Column), tb, firstColumn, lastColumn))
                                    md.AddCell(c.Row, c.Column);
                            }
                        }

                        if (rows)
                        {
                            foreach (int r in sd.DependentRows)
                            {
                                if (ExpressionReferencesTable(m.GetExpression(r, -1), tb, firstColumn, lastColumn))
                                    md.AddRow(r);
                            }
                        }

                        if (columns)
                        {
                            foreach (int c in sd.DependentColumns)
                            {
                                if (ExpressionReferencesTable(m.GetExpression(-1, c), tb, firstColumn, lastColumn))
                                    md.AddColumn(c);
                            }
                        }

                        if (drawinshapes)
                        {
                            // For each drawing object, shares flags which of its formulas depend
                            // on the table. Flags are cleared in place for formulas that do not
                            // reference it, and the object is added only when at least one flag
                            // survives.
                            foreach (KeyValuePair<IExpressionConsumer, bool[]> obj in sd.DependentObjects)
                            {
                                IExpressionConsumer consumer = obj.Key;
                                bool[] shares = obj.Value;
                                if ((consumer != null) && (shares != null))
                                {
                                    bool flag = false;
                                    for (int i = 0; i < consumer.FormulaCount; i++)
                                    {
                                        // Formulas already marked as not sharing the dependency
                                        // are skipped without being re-read.
                                        if (!shares[i])
                                            continue;

                                        if (this.ExpressionReferencesTable(consumer.ObjectExpressionProvider.GetExpression(consumer, i), tb, firstColumn, lastColumn))
                                            flag = true;
                                        else
                                            shares[i] = false;
                                    }

                                    if (flag)
                                        md.AddObject(consumer, shares);
                                }
                            }
                        }
                    }
                }

                // Workbook-level names that reference the table are recorded under this model's
                // sheetName, but only when at least one named model was found.
                if (mds.Count > 0)
                {
                    FormulaDependentInfos mdis = FormulaDependentInfos.GetOrCreate(dependents, this.sheetName, true);
                    foreach (DictionaryEntry de in this.CalcSettingsStore.cells)
                    {
                        global::NameDefinition n = (global::NameDefinition)de.Value;
                        if (this.ExpressionReferencesTable(n.Expression, tb, firstColumn, lastColumn))
                            mdis.AddCommonName(n.Name);
                    }
                }

                // Each sheet's scoped names that reference the table are recorded under that
                // sheet's sheetName. An entry is created for every sheet even when none of its
                // names match.
                foreach (DefaultSheetDataModel model in this.CalcSettingsStore.sheets)
                {
                    FormulaDependentInfos mdis = FormulaDependentInfos.GetOrCreate(dependents, model.sheetName, true);
                    foreach (DictionaryEntry de in model.modelScopeNames)
                    {
                        global::NameDefinition n = (global::NameDefinition)de.Value;
                        if (this.ExpressionReferencesTable(n.Expression, tb, firstColumn, lastColumn))
                            mdis.AddScopeName(n.Name);
                    }
                }
            }

            // Listeners registered on the table's calc are added too. The calc is looked up
            // without being created, so a table that has never had one adds nothing.
            TableDataCalc dc = this.CalcSettingsStore.GetOrCreateTableCalc(tb, false);
            if (dc != null)
                dc.AddListenersToDependentInfos(dependents, cells, rows, columns, drawinshapes);
        }

        /// <summary>
        /// Walks an expression tree and reports whether any table reference inside it points to
        /// this table object, by identity. When firstColumn and lastColumn are both -1, any
        /// reference to the table counts; otherwise the columns must overlap.
        /// </summary>
        private bool ExpressionReferencesTable(Expression expression, ITableRange table, int firstColumn, int lastColumn)
        {
            if (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                return this.ExpressionReferencesTable(parentheses.Arg, table, firstColumn, lastColumn);
            }
            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                return this.ExpressionReferencesTable(unary.Arg, table, firstColumn, lastColumn);
            }
            if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                // The || stops at the first branch that matches.
                return (this.ExpressionReferencesTable(binary.Arg0, table, firstColumn, lastColumn) || this.ExpressionReferencesTable(binary.Arg1, table, firstColumn, lastColumn));
            }
            if (expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)expression;
                return (this.ExpressionReferencesTable(multiRange.FirstReference, table, firstColumn, lastColumn) || this.ExpressionReferencesTable(multiRange.LastReference, table, firstColumn, lastColumn));
            }
            // Returns true at the first argument that matches. If none match, it falls through to
            // the final false.
            if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                for (int i = 0; i < function.ArgCount; i++)
                {
                    if (this.ExpressionReferencesTable(function.GetArg(i), table, firstColumn, lastColumn))
                    {
                        return true;
                    }
                }
            }
            else if (expression is TableReferenceExpression)
            {
                TableReferenceExpression tableReference = (TableReferenceExpression)expression;
                if ((firstColumn == -1) && (lastColumn == -1))
                {
                    return (tableReference.TableData == table);
                }
                // Requires explicit column indexes on the reference, so a whole-table reference
                // (-1) never matches a column query. Overlap example: reference columns 2 to 4
                // against query 4 to 6 gives 2 <= 6 and 4 >= 4, so true. Against query 5 to 6, 4 <
                // 5, so false.
                return (((tableReference.TableData == table) && (tableReference.FirstColumnIndex != -1)) && ((tableReference.LastColumnIndex != -1) && (tableReference.FirstColumnIndex <= lastColumn)) && !(tableReference.LastColumnIndex < firstColumn));
            }
            // Constants, cell references and other expression kinds never count as table
            // references.
            return false;
        }

        /// <summary>
        /// Both parser members delegate to the core routines with the flag set to true.
        /// </summary>
        Expression global::IFormulaParser.ParseFormula(int row, int column, string formula)
        {
            return this.ParseFormulaCore(row, column, formula, true);
        }

        string global::IFormulaParser.UnparseFormula(int row, int column, Expression expression)
        {
            return this.UnparseFormulaCore(row, column, expression, true);
        }

        /// <summary>
        /// The event keeps no handlers: add and remove are empty, so subscribing has no effect and
        /// nothing is ever raised.
        /// </summary>
        [Obsolete("This interface is not supported anymore."), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        event RequestRowVisibleStatesEventHandler IReceiveRowsVisibleStateChangedNotificationSupport.RequestRowVisibleStates { add { } remove { } }

        /// <summary>
        /// Accepts the notification and ignores it.
        /// </summary>
        [Obsolete("This interface is not supported anymore."), EditorBrowsable(EditorBrowsableState.Never)]
        void IReceiveRowsVisibleStateChangedNotificationSupport.InformRowsVisibleStateChanged(IFindRowsVisibleStateSupport source, List<LinearRange> ranges)
        {
            // do nothing
        }

        /// <summary>
        /// Internal entry point so that nested helpers and other internal code can raise the
        /// model's change notification through FireChanged.
        /// </summary>
        internal void RaiseChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            this.FireChanged(row, column, rowCount, columnCount, type);
        }
    }
}
