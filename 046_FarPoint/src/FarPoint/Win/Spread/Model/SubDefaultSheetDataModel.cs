/*
 * Exposes one side area of a GrapeCity worksheet (the column header for Side0, the column footer
 * for Side1, the row header for Side2) through the ISheetDataModel family of interfaces. Cell
 * values and formulas live in that area worksheet, held in _subWorksheet. Notes, tags, error
 * texts, staged values and cached formula texts live in an inner DefaultSheetDataModel held in
 * `model`. Change events from both stores reach subscribers through the single `changed` delegate,
 * and Model_Changed filters what the inner model forwards. When formula parsing is suspended,
 * formula setters write text into the inner model's cache, and LoadFormulas later parses that
 * cache into expressions on the area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.Spreadsheet.Win;

using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Because the class implements ISerializable, binary serialization goes through GetObjectData
    /// and the (SerializationInfo, StreamingContext) constructor rather than copying fields one by
    /// one. That constructor rebuilds the inner model and hooks it up again; handlers on Changed
    /// are not carried over.
    /// </summary>
    [Serializable]
    internal sealed class SubDefaultSheetDataModel : ISheetDataModel, IExpressionSupport, IErrorTextSupport, ISpreadDataSerializer, IRangeFormulaSetter, ICellValueQuery, IModelChangeNotifier, ICanSerializeXml, ISerializeSupport, System.Runtime.Serialization.ISerializable, IRangeSupport, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISuspendFormulaParsing, IChangeRangeInfo
    {
        #region Fields

        /// <summary>
        /// Selects the area this model wraps, and every switch in the class keys on it: Side0 maps
        /// to ColumnHeader, Side1 to ColumnFooter and Side2 to RowHeader. Any other value matches
        /// no case, so the area-specific steps are skipped.
        /// </summary>
        Side _modelType;
        /// <summary>
        /// The owning worksheet. It supplies the workbook, the formula engine and the calculation
        /// engine, and for the dimension the area shares with the sheet it also supplies the count
        /// (rows for Side2, columns for Side0 and Side1).
        /// </summary>
        internal GrapeCity.Spreadsheet.Worksheet _worksheet;
        /// <summary>
        /// The area worksheet that actually stores cell values and formulas. While it is bound, its
        /// AutoTextSettings.SheetDataModel points back to this instance. AttachWorksheet and
        /// ChangeWorksheet clear that back-reference on the previous area before rebinding.
        /// </summary>
        GrapeCity.Spreadsheet.Worksheet _subWorksheet;

        /// <summary>
        /// Counts read by the serialization constructor. AttachWorksheet applies them to the new
        /// area: the row count for Side0 and Side1, the column count for Side2. They stay 0 when
        /// the object was built any other way.
        /// </summary>
        int loadedRowCount;
        int loadedColumnCount;
        /// <summary>
        /// Written out by GetObjectData and reset to false straight after, so a true value affects
        /// one save only. On load, true stops the constructor from creating and attaching a fresh
        /// worksheet.
        /// </summary>
        internal bool ignoreCreateWorksheetWhenSerialize;

        /// <summary>
        /// While true, both range SetFormula paths store formula text in the inner model's cache
        /// through SetFormulaToCache instead of setting it on the area, and no Changed event is
        /// raised for them.
        /// </summary>
        bool suspendFormulaParsing;

        /// <summary>
        /// Inner store for notes, tags, cell and row error texts, cached formula texts, row and
        /// column formulas, and values staged before an area is attached. Its Changed event is
        /// routed through Model_Changed.
        /// </summary>
        [NonSerialized]
        internal DefaultSheetDataModel model;

        /// <summary>
        /// True only while LoadFormulas runs. In that window SetExpression skips triggering
        /// volatile cells after each cell.
        /// </summary>
        bool loadingFormula;

        const int _saveVersion = 0;

        #endregion //Fields

        #region Events

        /// <summary>
        /// Backing delegate for the Changed event. Both forwarded inner-model events (OnChanged)
        /// and events raised here (FireChanged) go through it.
        /// </summary>
        [NonSerialized]
        internal SheetDataModelEventHandler changed;

        #endregion //Events

        #region Constructors

        /// <summary>
        /// Creates only the inner model. _subWorksheet stays null until AttachWorksheet or
        /// ChangeWorksheet binds an area, and until then SetValue writes into the inner model.
        /// </summary>
        public SubDefaultSheetDataModel()
        {
            model = new DefaultSheetDataModel();
            model.Changed += new SheetDataModelEventHandler(Model_Changed);
        }

        public bool UnionedChangeCellRange => true;

        void Model_Changed(object sender, SheetDataModelEventArgs e)
        {
            // When the sheet is a SpreadWorksheet2 whose owning control has suppressCellChanged set, only row
            // error text, note, error text and tag changes from the inner model are forwarded.
            // Cell value changes are raised by this class itself through FireChanged, so
            // forwarding them as well would report them twice.
            if (this._worksheet is SpreadWorksheet2 sheet && sheet.SheetView != null && sheet.SheetView.RalraNo != null && sheet.SheetView.RalraNo.suppressCellChanged)
            {
                var type = e.Type;
                if (!(type == SheetDataModelEventType.RowErrorTextUpdated || type == SheetDataModelEventType.CellNotesUpdated ||
               type == SheetDataModelEventType.CellErrorTextUpdated || type == SheetDataModelEventType.CellTagUpdated))
                    return;
            }
            // Everything else is passed on unchanged to this model's subscribers, as is every
            // event when the worksheet is not a SpreadWorksheet2 or the control does not suppress
            // cell changes.
            OnChanged(e);
        }

        /// <summary>
        /// Returns -1 without querying when the area storage is empty. Otherwise the area is asked
        /// with column first and row second, the reverse of this method's parameters, and the
        /// result holder starts as null.
        /// </summary>
        internal int NextNonEmptyDataRowInColumn(int row, int column)
        {
            if (IsEmpty())
                return -1;
            GrapeCity.Spreadsheet.Win.NextNonResult nonResult = null;
            return _subWorksheet.NextNonEmptyDataRowInColumn(column, row, ref nonResult, true);
        }

        /// <summary>
        /// Sizes only the area's own dimension: rows for Side0 and Side1 from rowCount, columns for
        /// Side2 from columnCount. The other dimension comes from the owning worksheet through
        /// RowCount and ColumnCount.
        /// </summary>
        public SubDefaultSheetDataModel(int rowCount, int columnCount, GrapeCity.Spreadsheet.Worksheet worksheet, Side subModelType)
        {
            _worksheet = worksheet;
            _modelType = subModelType;
            switch (_modelType)
            {
                case Side.Side0:
                    _worksheet.ColumnHeader.SetRowCount(rowCount);
                    _subWorksheet = _worksheet.ColumnHeader;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;
                case Side.Side1:
                    _worksheet.ColumnFooter.SetRowCount(rowCount);
                    _subWorksheet = _worksheet.ColumnFooter;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;
                case Side.Side2:
                    _worksheet.RowHeader.SetColumnCount(columnCount);
                    _subWorksheet = _worksheet.RowHeader;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;
            }

            // The inner model gets both counts and is hooked up after the area is bound, so its
            // events pass through Model_Changed.
            model = new DefaultSheetDataModel(rowCount, columnCount);
            model.Changed += new SheetDataModelEventHandler(Model_Changed);
        }

        /// <summary>
        /// Rebinds this model to a new worksheet. The old area's back-reference is cleared first so
        /// it no longer points here. Then the new area is sized from the loaded counts, and any
        /// values staged in the inner model are written into the area. This is how values read by
        /// the serialization constructor reach the worksheet.
        /// </summary>
        internal void AttachWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (_subWorksheet != null)
                ((AutoTextSettings)_subWorksheet).SheetDataModel = null;
            _worksheet = worksheet;
            switch (_modelType)
            {
                case Side.Side0:
                    _subWorksheet = _worksheet.ColumnHeader;
                    _worksheet.ColumnHeader.RowCount = this.loadedRowCount;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;
                case Side.Side1:
                    _worksheet.ColumnFooter.RowCount = this.loadedRowCount;
                    _subWorksheet = _worksheet.ColumnFooter;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;
                case Side.Side2:
                    _worksheet.RowHeader.ColumnCount = this.loadedColumnCount;
                    _subWorksheet = _worksheet.RowHeader;
                    ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
                    break;

            }
            // The staged matrix is walked sparsely. For example, with values at (0,2) and (1,0):
            // GetNextRow(-1) gives 0, the column walk yields 2 and then -1, GetNextRow(0) gives 1,
            // the column walk yields 0, and GetNextRow(1) returns -1, which ends the loop.
            if (model.cellValues != null)
            {
                int row = model.cellValues.GetNextRow(-1);
                while (row > -1)
                {
                    int column = model.cellValues.GetNextColumnAtOrAfter(row, -1);
                    while (column > -1)
                    {

                        // Written straight to the area, so no Changed event is raised for these
                        // restored values.
                        _subWorksheet.SetValue(row, column, model.cellValues[row, column]);
                        column = model.cellValues.GetNextColumnAtOrAfter(row, column);
                    }
                    row = model.cellValues.GetNextRow(row);

                }
                // Emptying the staging matrix means a later AttachWorksheet does not write the
                // same values into another area again.
                model.cellValues.Reset();
            }

        }
        /// <summary>
        /// Makes this area a copy of the source model's data. The area must already be bound,
        /// because its data is cleared first. Counts are then matched without UI notification, the
        /// inner model is resized, and side stores, formula caches and finally values or formulas
        /// are copied.
        /// </summary>
        internal void CopyFrom(SubDefaultSheetDataModel sourceModel)
        {
            ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
            _subWorksheet.Clear(0, 0, _subWorksheet.RowCount, _subWorksheet.ColumnCount, GrapeCity.Spreadsheet.ManipulationOptions.Data);

            // Only the area's own dimension actually changes: SetRowCount acts for Side0 and
            // Side1, and SetColumnCount only for Side2.
            SetRowCount(sourceModel.RowCount, false);
            SetColumnCount(sourceModel.ColumnCount, false);

            model.ResetDimensions(sourceModel.RowCount, sourceModel.ColumnCount);

            // Row error texts are copied only up to the source's PopulatedEnd, and not at all when
            // nothing is populated.
            if (sourceModel.model.rowErrorTexts != null && sourceModel.model.rowErrorTexts.PopulatedEnd > 0)
                SparseArray2.Copy(sourceModel.model.rowErrorTexts, model.rowErrorTexts, sourceModel.model.rowErrorTexts.PopulatedEnd, true);
            if (sourceModel.model.cellErrorTexts != null)
                MatrixHelper.Copy(sourceModel.model.cellErrorTexts, model.cellErrorTexts);
            if (sourceModel.model.cellTags != null)
                MatrixHelper.Copy(sourceModel.model.cellTags, model.cellTags);
            if (sourceModel.model.cellNotes != null)
                MatrixHelper.Copy(sourceModel.model.cellNotes, model.cellNotes);
            // Unlike error texts, tags and notes, which are copied into the containers left by
            // ResetDimensions, the formula caches get new containers sized like the source's
            // before the copy.
            if (sourceModel.model.cellFormulaTexts != null)
            {
                model.cellFormulaTexts = new SparseMatrix(sourceModel.model.cellFormulaTexts.RowCount, sourceModel.model.cellFormulaTexts.ColumnCount);
                MatrixHelper.Copy(sourceModel.model.cellFormulaTexts, model.cellFormulaTexts);
            }
            if (sourceModel.model.RowFormulas2 != null)
            {
                model.RowFormulas2 = new SparseArray2(sourceModel.model.RowFormulas2.Length);
                SparseArray2.Copy(sourceModel.model.RowFormulas2, model.RowFormulas2, sourceModel.model.RowFormulas2.PopulatedEnd, true);
            }
            if (sourceModel.model.ColumnFormulas2 != null)
            {
                model.ColumnFormulas2 = new SparseArray2(sourceModel.model.ColumnFormulas2.Length);
                SparseArray2.Copy(sourceModel.model.ColumnFormulas2, model.ColumnFormulas2, sourceModel.model.ColumnFormulas2.PopulatedEnd, true);
            }

            int row;
            int column;

            // If the source still holds staged values in its inner model (not yet pushed to an
            // area), those are copied and the method returns. The source area's enumeration below
            // is then not used.
            if (sourceModel.model.cellValues != null)
            {
                if (sourceModel.model.cellValues.DataColumns > 0 || sourceModel.model.cellValues.DataRows > 0)
                {
                    row = -1;
                    while ((row = sourceModel.model.cellValues.GetNextRow(row)) >= 0)
                    {
                        column = -1;
                        while ((column = sourceModel.model.cellValues.GetNextColumnAtOrAfter(row, column)) >= 0)
                        {
                            _subWorksheet.SetValue(row, column, row, column, sourceModel.model.cellValues[row, column]);
                        }
                    }
                    return;
                }
            }
            // Otherwise the source area's values and formulas are enumerated. A
            // RowColumnFormulaWrapGCExpression is copied as its current value. Any other
            // expression is unparsed at its own cell in the source and set on this area as formula
            // text.
            GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator enumerator = sourceModel._subWorksheet.CreateDataEnumerator(GrapeCity.Spreadsheet.Win.IncludeContents.Value | GrapeCity.Spreadsheet.Win.IncludeContents.Formula);
            while (enumerator.MoveNext())
            {
                GrapeCity.CalcEngine.Expression ex = enumerator.CurrentExpression;
                if (ex != null && !(ex is GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression))
                {
                    _subWorksheet.SetFormula(enumerator.RowIndex, enumerator.ColumnIndex, enumerator.RowIndex, enumerator.ColumnIndex,
                        sourceModel._subWorksheet.UnParseScExpression(ex, enumerator.RowIndex, enumerator.ColumnIndex));
                }
                else
                {
                    _subWorksheet.SetValue(enumerator.RowIndex, enumerator.ColumnIndex, enumerator.Current);
                }
            }

        }
        /// <summary>
        /// Rebinds the back-reference and _subWorksheet to the matching area of another worksheet.
        /// Unlike AttachWorksheet, it leaves the area's counts and any staged values untouched.
        /// </summary>
        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (_subWorksheet != null)
                ((AutoTextSettings)_subWorksheet).SheetDataModel = null;
            _worksheet = worksheet;
            switch (_modelType)
            {
                case Side.Side0:
                    {
                        _subWorksheet = _worksheet.ColumnHeader;

                    }
                    break;
                case Side.Side1:
                    {
                        _subWorksheet = _worksheet.ColumnFooter;

                    }
                    break;
                case Side.Side2:
                    {
                        _subWorksheet = _worksheet.RowHeader;

                    }
                    break;

            }
            ((AutoTextSettings)_subWorksheet).SheetDataModel = this;
        }

        /// <summary>
        /// Resizes only the inner model's rows, and only for Side0 and Side1. The area is
        /// untouched, unlike the private SetRowCount(int, bool), which resizes only the area.
        /// </summary>
        internal void SetRowCount(int count)
        {
            switch (_modelType)
            {
                case Side.Side0:
                    {
                        model.RowCount = count;
                        break;
                    }
                case Side.Side1:
                    {
                        model.RowCount = count;
                        break;
                    }
            }
        }
        /// <summary>
        /// Resizes only the inner model's columns, and only for Side2.
        /// </summary>
        internal void SetColumnCountDirect(int count)
        {
            switch (_modelType)
            {
                case Side.Side2:
                    {
                        model.ColumnCount = count;
                        break;
                    }
            }
        }

        /// <summary>
        /// The Direct insert and remove methods shift only the inner model's stores, whatever the
        /// side. The area itself is changed through AddRows, AddColumns, RemoveRows and
        /// RemoveColumns.
        /// </summary>
        internal void InsertRowsDirect(int row, int count)
        {
            model.AddRowsInternal(row, count);
        }

        internal void InsertColumnsDirect(int column, int count)
        {

            model.AddColumnsInternal(column, count);

        }

        internal void RemoveColumnsDirect(int column, int count)
        {
            model.RemoveColumnsInternal(column, count);
        }
        internal void RemoveRowsDirect(int row, int count)
        {
            model.RemoveRowsInternal(row, count);
        }

        #endregion //Constructors

        #region ISheetDataModel

        /// <summary>
        /// Returns 0 when the owning worksheet's Type is not Worksheet. Side0 and Side1 report the
        /// area's own row count. Every other side reports the owning worksheet's row count, so a
        /// row-header model has as many rows as the sheet.
        /// </summary>
        public int RowCount
        {
            get
            {
                GrapeCity.Spreadsheet.IWorksheet worksheet = _worksheet;

                if (worksheet.Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet
                    && worksheet.Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                {
                    return 0;
                }

                switch (_modelType)
                {
                    case Side.Side0:
                        return (worksheet != null) ? worksheet.ColumnHeader.RowCount : 1;
                    case Side.Side1:
                        return (worksheet != null) ? worksheet.ColumnFooter.RowCount : 1;
                    default:
                        return (worksheet != null) ? worksheet.RowCount : 500;
                }
            }
            // The public setter always notifies the UI. Loading and copying use the private
            // overload with false.
            set
            {
                SetRowCount(value, true);
            }
        }
        /// <summary>
        /// Resizes the area's rows for Side0 and Side1 and passes notifyUI on. Side2 is ignored
        /// because its rows follow the sheet. The inner model is not resized here, unlike
        /// SetColumnCount for Side2, which resizes both.
        /// </summary>
        void SetRowCount(int value, bool notifyUI)
        {
            switch (_modelType)
            {
                case Side.Side0:
                    {
                        _worksheet.ColumnHeader.SetRowCount(value, notifyUI);
                        break;
                    }
                case Side.Side1:
                    {
                        _worksheet.ColumnFooter.SetRowCount(value, notifyUI);
                        break;
                    }
            }
        }

        /// <summary>
        /// Side2 reports the row header's own column count. Every other side reports the owning
        /// worksheet's columns. The 0 result for a non-Worksheet type matches RowCount.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                GrapeCity.Spreadsheet.IWorksheet worksheet = _worksheet;
                if (worksheet.Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet
                    && worksheet.Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                {
                    return 0;
                }

                switch (_modelType)
                {
                    case Side.Side2:
                        return (worksheet != null) ? worksheet.RowHeader.ColumnCount : 1;
                    default:
                        return (worksheet != null) ? worksheet.ColumnCount : 500;
                }
            }
            set
            {
                SetColumnCount(value, true);
            }
        }
        /// <summary>
        /// For Side2 both the area and the inner model take the new column count. Other sides have
        /// no columns of their own, so nothing happens.
        /// </summary>
        void SetColumnCount(int value, bool notifyUI)
        {
            switch (_modelType)
            {
                case Side.Side2:
                    {
                        _worksheet.RowHeader.SetColumnCount(value, notifyUI);
                        model.ColumnCount = value;
                        break;
                    }
            }
        }
        /// <summary>
        /// Column insertion reaches the area only for Side2. Header and footer columns follow the
        /// sheet, so the call does nothing for them. The inner model is not shifted here;
        /// InsertColumnsDirect does that.
        /// </summary>
        internal void AddColumns(int column, int count)
        {
            switch (_modelType)
            {
                case Side.Side2:
                    {
                        _worksheet.RowHeader.InsertColumns(column, count);
                        break;
                    }
            }
        }
        /// <summary>
        /// Row insertion reaches the area only for Side0 and Side1, the two areas whose rows are
        /// their own.
        /// </summary>
        internal void AddRows(int row, int count)
        {
            switch (_modelType)
            {
                case Side.Side0:
                    {
                        _worksheet.ColumnHeader.InsertRows(row, count);
                        break;
                    }
                case Side.Side1:
                    {
                        _worksheet.ColumnFooter.InsertRows(row, count);
                        break;
                    }
            }
        }

        /// <summary>
        /// Removal mirrors AddColumns: only the row header loses columns, and the area receives
        /// true as its third argument.
        /// </summary>
        internal void RemoveColumns(int column, int count)
        {
            switch (_modelType)
            {
                case Side.Side2:
                    {
                        _worksheet.RowHeader.RemoveColumns(column, count, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Only the column header and column footer lose rows. As with the other area edits, the
        /// inner model's stores are left as they are.
        /// </summary>
        internal void RemoveRows(int row, int count)
        {
            switch (_modelType)
            {
                case Side.Side0:
                    {
                        _worksheet.ColumnHeader.RemoveRows(row, count, true);
                        break;
                    }
                case Side.Side1:
                    {
                        _worksheet.ColumnFooter.RemoveRows(row, count, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Both queries look at the area's storage with the flag set to true. The explicit
        /// IOptimizedEnumerationSupport.IsRowUsed below checks values only.
        /// </summary>
        public bool IsRowUsed(int row) => _subWorksheet.IsRowUsed(true, row);
        public bool IsEmpty() => _subWorksheet.IsStorageEmpty(true);

        /// <summary>
        /// Out-of-range coordinates, including -1, return null instead of being passed to the area.
        /// </summary>
        public object GetValue(int row, int column)
        {
            if (row < 0 || column < 0 || row >= _subWorksheet.RowCount || column >= _subWorksheet.ColumnCount)
                return null;
            return _subWorksheet.GetValue(row, column);
        }

        /// <summary>
        /// With an area bound, an in-range write goes to the area and raises Changed for one cell,
        /// and an out-of-range write is silently dropped. With no area bound, the value is handed
        /// to the inner model without bounds checks.
        /// </summary>
        public void SetValue(int row, int column, object value)
        {
            if (_subWorksheet != null)
            {
                if (0 <= row && row < _subWorksheet.RowCount &&
                    0 <= column && column < _subWorksheet.ColumnCount)
                {
                    SetValueInternal(row, column, row, column, value);
                }

            }
            else
                model.SetValueInternal(row, column, value, false, null);

        }

        /// <summary>
        /// Sets a block and reports its size. For example, (2,3)-(4,3) gives 4-2+1 = 3 rows and
        /// 3-3+1 = 1 column.
        /// </summary>
        internal void SetValueInternal(int row, int column, int row2, int column2, object value)
        {
            _subWorksheet.SetValue(row, column, row2, column2, value);
            FireChanged(row, column, row2 - row + 1, column2 - column + 1);
        }

        /// <summary>
        /// The area's expression is wrapped together with the owning worksheet, not the area. A
        /// cell without an expression gives null.
        /// </summary>
        public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            GrapeCity.CalcEngine.Expression expr = _subWorksheet.GetExpression(row, column);
            return expr != null ? new SheetExpression(expr, _worksheet) : null;
        }

        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {

        }

        /// <summary>
        /// A -1 row or column, meaning a whole row or column, gives null. Other cells are read
        /// through the area's ISpreadsheet view.
        /// </summary>
        public string GetFormula(int row, int column)
        {
            if ((row == -1) || (column == -1)) return null;
            return ((GrapeCity.Spreadsheet.ISpreadsheet)_subWorksheet).GetFormula(row, column);
        }
        /// <summary>
        /// Skips work when there is nothing to set or clear. For example, empty text for a cell
        /// with no expression does nothing, while empty text for a cell that holds a formula is
        /// passed on to the range overload. Negative coordinates proceed only when value is
        /// non-empty.
        /// </summary>
        public void SetFormula(int row, int column, string value)
        {
            bool isUpdateNeeded = false;
            GrapeCity.CalcEngine.Expression expr;
            if (row < 0 || column < 0)
            {
                expr = null;
            }
            else
            {
                expr = _subWorksheet.GetExpression(row, column);
                isUpdateNeeded = expr != null && _subWorksheet.IsArrayExpression(expr);
            }
            if (isUpdateNeeded || expr != null || !string.IsNullOrEmpty(value))
            {
                SetFormula(row, column, row, column, value);
            }
        }
        /// <summary>
        /// Forwards as a one-cell range to the internal range overload.
        /// </summary>
        public void SetFormula(int row, int column, string value, bool useR1C1, bool clearLoadFormula = true)
        {
            SetFormula(row, column, row, column, value);
        }
        /// <summary>
        /// While parsing is suspended, the text goes to the cache, with -1 kept as the whole-row or
        /// whole-column marker. Otherwise -1 expands to the full span. For example, with RowCount
        /// 3, (-1,2)-(-1,2) becomes (0,2)-(2,2), and Changed reports 3 rows and 1 column.
        /// </summary>
        internal void SetFormula(int row, int column, int row2, int column2, string value)
        {
            if (suspendFormulaParsing)
            {
                SetFormulaToCache(row, column, row2, column2, value);
            }
            else
            {
                if (row == -1 || column == -1)
                {
                    if (row == -1)
                    {
                        row = 0;
                        row2 = RowCount - 1;
                    }
                    if (column == -1)
                    {
                        column = 0;
                        column2 = ColumnCount - 1;
                    }
                }
                _subWorksheet.SetFormula(row, column, row2, column2, value);
                FireChanged(row, column, row2 - row + 1, column2 - column + 1);
            }
        }


        /// <summary>
        /// Clears only data in the area and reports the range exactly as given, so -1 coordinates
        /// reach subscribers unchanged.
        /// </summary>
        public void ClearData(int row, int column, int rowCount, int columnCount)
        {
            _subWorksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.Data);
            FireChanged(row, column, rowCount, columnCount);
        }
        /// <summary>
        /// Clears only formulas in the area and reports the range as given, matching ClearData.
        /// </summary>
        public void ClearFormulas(int row, int column, int rowCount, int columnCount)
        {
            _subWorksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.Formulas);
            FireChanged(row, column, rowCount, columnCount);
        }
        /// <summary>
        /// Shared by inner-model forwarding and FireChanged, so subscribers see both kinds of
        /// change on one event.
        /// </summary>
        void OnChanged(SheetDataModelEventArgs e)
        {
            if (changed != null)
                changed(this, e);
        }
        /// <summary>
        /// Event arguments are only allocated when someone is subscribed. The type defaults to
        /// CellsUpdated; IModelChangeNotifier passes other types through.
        /// </summary>
        void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type = SheetDataModelEventType.CellsUpdated)
        {
            if (changed != null)
                OnChanged(new SheetDataModelEventArgs(row, column,
                    rowCount, columnCount, type));
        }
        /// <summary>
        /// Both accessors are MethodImplOptions.Synchronized, so adding and removing handlers lock
        /// on this instance.
        /// </summary>
        public event SheetDataModelEventHandler Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                changed += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                changed -= value;
            }
        }

        #endregion //ISheetDataModel

        #region IDataModel
        /// <summary>
        /// Subscriptions go straight to the inner model's event, so these notifications bypass
        /// Model_Changed and its filter.
        /// </summary>
        public event DefaultSheetDataModel.DataModelCellErrorTextEventHandler CellErrorTextChanged
        {
            add
            {
                ((IErrorTextSupport)model).CellErrorTextChanged += value;
            }

            remove
            {
                ((IErrorTextSupport)model).CellErrorTextChanged -= value;
            }
        }
        /// <summary>
        /// Like CellErrorTextChanged, this event lives on the inner model and is not routed through
        /// Changed.
        /// </summary>
        public event DefaultSheetDataModel.DataModelRowErrorTextEventHandler RowErrorTextChanged
        {
            add
            {
                ((IErrorTextSupport)model).RowErrorTextChanged += value;
            }

            remove
            {
                ((IErrorTextSupport)model).RowErrorTextChanged -= value;
            }
        }

        #region partialclear

        /// <summary>
        /// Clears everything the area stores, using ManipulationOptions.All.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All);
        }

        /// <summary>
        /// Row error texts are cleared only when Values is included, the area has rows and columns,
        /// and whole rows are targeted (column -1). Then row -1 clears all of them, and otherwise
        /// only a range that fits. For example, with 5 area rows, row 3 and count 2 clears rows 3
        /// and 4, but row 4 and count 2 (end 6 &gt; 5) clears none.
        /// </summary>
        internal void Clear(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            if (((options & GrapeCity.Spreadsheet.ManipulationOptions.Values) != 0) && _subWorksheet.RowCount > 0 && _subWorksheet.ColumnCount > 0
               && column == -1)
            {
                if (row == -1)
                    model.rowErrorTexts.ClearRange(0, _subWorksheet.RowCount);
                else if (rowCount > 0 && row + rowCount <= _subWorksheet.RowCount)
                    model.rowErrorTexts.ClearRange(row, rowCount);

            }
            // The area is cleared before the inner model, and the inner model is only cleared when
            // Values is part of the options.
            _subWorksheet.Clear(row, column, rowCount, columnCount, options);
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Values) != 0)
            {
                model.ClearInternal(row, column, rowCount, columnCount);
            }
        }
        void RefineRange(ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            if (row < 0)
            {
                row = 0;
                rowCount = RowCount;
            }
            if (column < 0)
            {
                column = 0;
                columnCount = ColumnCount;
            }
        }

        void RefineRange(ref int fromRow, ref int fromColumn, ref int toRow, ref int toColumn, ref int rowCount, ref int columnCount)
        {
            if (fromRow < 0)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = RowCount;
            }
            if (fromColumn < 0)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
        }

        #endregion partialclear

        #endregion //IDataModel

        #region FootRowModel
        /// <summary>
        /// Stores formula text in the inner model instead of the area. The current reference style
        /// is copied to the inner model first. The -1 markers pick the store: row set with column
        /// -1 uses row formulas, row -1 with column set uses column formulas, and both set uses the
        /// cell matrix. Both -1 stores nothing.
        /// </summary>
        void SetFormulaToCache(int row, int column, int row2, int column2, string formula)
        {
            model.ReferenceStyle = ReferenceStyle;
            if (row != -1 && column == -1)
            {
                // The row-formula array is created or grown to at least RowCount before storing,
                // so each row up to row2 is in range whenever row2 is below RowCount.
                if (model.RowFormulas2 == null)
                {
                    model.RowFormulas2 = new SparseArray2(RowCount);
                }
                else if (model.RowFormulas2.Length < RowCount)
                {
                    model.RowFormulas2.Length = RowCount;
                }
                for (int rowIndex = row; rowIndex <= row2; rowIndex++)
                {
                    model.SetFormula(rowIndex, column, formula);
                }
            }
            else if (row == -1 && column != -1)
            {
                // The column-formula array is created or grown to at least ColumnCount, mirroring
                // the row case.
                if (model.ColumnFormulas2 == null)
                {
                    model.ColumnFormulas2 = new SparseArray2(ColumnCount);
                }
                else if (model.ColumnFormulas2.Length < ColumnCount)
                {
                    model.ColumnFormulas2.Length = ColumnCount;
                }
                for (int columnIndex = column; columnIndex <= column2; columnIndex++)
                {
                    model.SetFormula(row, columnIndex, formula);
                }
            }
            else if (row != -1 && column != -1)
            {
                // The cell matrix is created at the current counts or grown in whichever dimension
                // is short. It is never shrunk here.
                if (model.cellFormulaTexts == null)
                {
                    model.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
                }
                else
                {
                    if (model.cellFormulaTexts.RowCount < RowCount)
                        model.cellFormulaTexts.RowCount = RowCount;
                    if (model.cellFormulaTexts.ColumnCount < ColumnCount)
                        model.cellFormulaTexts.ColumnCount = ColumnCount;
                }
                for (int rowIndex = row; rowIndex <= row2; rowIndex++)
                {
                    for (int columnIndex = column; columnIndex <= column2; columnIndex++)
                    {
                        model.SetFormula(rowIndex, columnIndex, formula);
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as the internal range SetFormula, except that -1 coordinates are passed to
        /// the area unexpanded, and the Changed counts are computed from them as given.
        /// </summary>
        void IRangeFormulaSetter.SetFormula(int row, int column, int row2, int column2, string value)
        {
            if (!suspendFormulaParsing)
            {
                _subWorksheet.SetFormula(row, column, row2, column2, value);
                FireChanged(row, column, row2 - row + 1, column2 - column + 1);
            }
            else
                SetFormulaToCache(row, column, row2, column2, value);
        }


        public int NonEmptyColumnCount
        {

            get
            {
                return 0;
            }

        }


        public int NonEmptyRowCount
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region ICanSerializeXml Members

        /// <summary>
        /// Serializes without the data source.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            return this.Serialize(w, false);
        }

        /// <summary>
        /// SheetSerializer writes this model together with the area worksheet. It reaches the side
        /// stores through the ISpreadDataSerializer members below.
        /// </summary>
        public bool Serialize(XmlTextWriter w, bool saveDataSource)
        {
            return SheetSerializer.SerializeSheet(this, w, _subWorksheet, saveDataSource);
        }
        /// <summary>
        /// Reads a sheet element for this area. The "rows" and "columns" attributes are required,
        /// and "modelType" is required when no worksheet is bound yet. The method then resizes
        /// everything, configures the formula engine for loading, and walks the XML with flags that
        /// track the current element. Cell formulas are only collected into the inner model's
        /// cache; formula parsing stays suspended.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            var close = true;
            var readingReferenceStyle = false;
            var readingColumns = false;
            var readingColumn = false;
            var readingRows = false;
            var readingRow = false;
            var readingErrorRows = false;
            var readingErrorRow = false;
            var readingCell = false;
            var readingCells = false;
            var readingSheetName = false;
            var readingUnionedChangeCellRange = false;
            int rowIndex = 0;
            int columnIndex = 0;
            // Local-format parsing is switched off for the whole load, and the previous setting is
            // restored in finally.
            bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            GrapeCity.CalcEngine.FormulaEngine engine = null;
            bool oldIsRequiredFullSyntax = false;
            GrapeCity.Spreadsheet.ReferenceStyle? oldRowReferenceStyle = null;
            try
            {

                int rowCount = 0;
                int columnCount = 0;

                if (r.MoveToAttribute("rows"))
                {
                    rowCount = XmlConvert.ToInt32(r.Value);
                }
                else
                    return false;

                if (r.MoveToAttribute("columns"))
                {
                    columnCount = XmlConvert.ToInt32(r.Value);
                }
                else
                {
                    return false;
                }
                // Without a worksheet, the side is taken from the XML and a new worksheet is
                // created and attached. Any staged values are pushed into it at that point.
                if (_worksheet == null)
                {
                    if (r.MoveToAttribute("modelType"))
                    {
                        _modelType = (Side)XmlConvert.ToInt32(r.Value);

                    }
                    else
                    {
                        return false;
                    }

                    AttachWorksheet(WorksheetFactory.CreateWorksheet(rowCount, columnCount, null, LegacyBehaviors.All));
                }

                // Counts are applied without UI notification. The side stores are then sized from
                // RowCount and ColumnCount as read back, so they match what the area reports.
                SetColumnCount(columnCount, false);
                SetRowCount(rowCount, false);
                model.cellErrorTexts.ColumnCount = model.cellNotes.ColumnCount = model.cellTags.ColumnCount = ColumnCount;
                model.rowErrorTexts.Length = model.cellErrorTexts.RowCount = model.cellNotes.RowCount = model.cellTags.RowCount = RowCount;
                // The engine's full-syntax flag and reference style are saved so finally can put
                // them back. The invariant culture makes stored formula text read the same
                // whatever the thread's culture.
                engine = this._worksheet.Workbook.FormulaEngine;
                oldIsRequiredFullSyntax = engine.GetIsRequiredFullSyntax();
                engine.SetIsRequiredFullSyntax(true);
                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                oldRowReferenceStyle = _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle;
                _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
                // A fresh cache replaces any earlier cached texts. formulaFromLoadTable is an
                // alias for it that is used throughout the loop.
                model.cellFormulaTexts = new SparseMatrix(RowCount, ColumnCount);
                model.SuspendFormulaParsing();

                SparseMatrix formulaFromLoadTable = model.cellFormulaTexts;
                // When close is false, the next iteration handles the node the reader already sits
                // on without calling Read. This is set after Data and Tag, whose deserialization
                // leaves the reader on a following node. The loop ends when Read returns false.
                while (true)
                {
                    if (!close || r.Read())
                    {
                        close = true;
                        switch (r.NodeType)
                        {
                            case XmlNodeType.Element:
                                // A SheetName with a whitespace attribute or no content is not
                                // tracked. Otherwise its text is skipped until its end element.
                                if (r.Name.Equals("SheetName"))
                                {
                                    if (r.MoveToAttribute("whitespace"))
                                        continue;
                                    if (r.IsEmptyElement)
                                        continue;
                                    readingSheetName = true;
                                    continue;
                                }
                                if (r.Name.Equals("Rows"))
                                {
                                    readingRows = true;
                                    continue;
                                }
                                // A Row element needs "index". The column index is set to -1 to
                                // mark a whole-row context for nested elements.
                                if (readingRows && r.Name.Equals("Row"))
                                {
                                    readingRow = true;
                                    if (r.MoveToAttribute("index"))
                                    {
                                        rowIndex = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;
                                    columnIndex = -1;
                                    continue;
                                }
                                if (r.Name.Equals("ErrorRows"))
                                {
                                    readingErrorRows = true;
                                    continue;
                                }
                                // The Index attribute is optional, and without it the previous
                                // rowIndex is reused. RowErrorText is required, and the text is
                                // stored at once in the inner model.
                                if (readingErrorRows && r.Name.Equals("ErrorRow"))
                                {
                                    readingErrorRow = true;
                                    string rowErrorText = string.Empty;
                                    if (r.MoveToAttribute("Index"))
                                    {
                                        rowIndex = XmlConvert.ToInt32(r.Value);
                                    }
                                    if (r.MoveToAttribute("RowErrorText"))
                                    {
                                        rowErrorText = r.Value;
                                    }
                                    else
                                        return false;
                                    SetRowErrorText(rowIndex, rowErrorText);
                                    columnIndex = -1;
                                    continue;
                                }
                                if (r.Name.Equals("Columns"))
                                {
                                    readingColumns = true;
                                    continue;
                                }
                                // A Column element needs "index". rowIndex is set to -1 to mark a
                                // whole-column context.
                                if (readingColumns && r.Name.Equals("Column"))
                                {
                                    readingColumn = true;
                                    if (r.MoveToAttribute("index"))
                                    {
                                        columnIndex = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;

                                    rowIndex = -1;
                                    continue;
                                }
                                if (r.Name.Equals("Cells"))
                                {
                                    readingCells = true;
                                    continue;
                                }
                                // An empty Cell element carries nothing and is skipped. Otherwise
                                // both row and column are required, in either lower or capitalized
                                // attribute form.
                                if (readingCells && r.Name.Equals("Cell"))
                                {
                                    if (r.IsEmptyElement)
                                        continue;
                                    readingCell = true;
                                    if (r.MoveToAttribute("row") || r.MoveToAttribute("Row"))
                                    {
                                        rowIndex = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;
                                    if (r.MoveToAttribute("column") || r.MoveToAttribute("Column"))
                                    {
                                        columnIndex = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;
                                    continue;
                                }
                                // The element's text is read and parsed. Text that does not parse
                                // as a CalcError is ignored and the cell is left unset.
                                if (readingCell && r.Name.Equals("CalcError"))
                                {
                                    FarPoint.CalcEngine.CalcError calcError = null;
                                    r.Read();
                                    if (!FarPoint.CalcEngine.CalcError.TryParse(r.Value, out calcError))
                                        continue;
                                    SetValue(rowIndex, columnIndex, calcError);
                                    continue;
                                }
                                // A missing FarPoint.CalcEngine assembly turns the value into null
                                // so loading continues. Any other missing file is thrown again.
                                if (readingCell && r.Name.Equals("Data"))
                                {
                                    object value;
                                    try
                                    {
                                        value = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                    }
                                    catch (FileNotFoundException ex)
                                    {
                                        if (ex.FileName.Equals("FarPoint.CalcEngine"))
                                        {
                                            value = null;
                                        }
                                        else
                                            throw ex;
                                    }
                                    // A null value is not written, so the cell stays empty.
                                    if (value != null)
                                    {
                                        SetValue(rowIndex, columnIndex, value);
                                    }

                                    close = false;
                                    continue;
                                }
                                // The formula text is only cached, as a plain string. A -1 index
                                // (a whole row or column context) skips it.
                                if ((readingCell || readingColumn || readingRow) && r.Name.Equals("Formula"))
                                {
                                    if (rowIndex < 0)
                                        continue;
                                    if (columnIndex < 0)
                                        continue;
                                    formulaFromLoadTable[rowIndex, columnIndex] = Serializer.DeserializeString(r);
                                    continue;
                                }

                                // An array formula needs both extents, and any -1 among them or
                                // the current cell aborts the load. For example, Cell row 2 column
                                // 1 with row2 4 and column2 3 caches an entry at (2,1) covering
                                // the block (2,1)-(4,3), with the current reference style.
                                if ((readingCell || readingColumn || readingRow) && r.Name.Equals("ArrayFormula"))
                                {
                                    int row2 = -1;
                                    int column2 = -1;
                                    if (r.MoveToAttribute("row2") || r.MoveToAttribute("Row2"))
                                    {
                                        row2 = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;

                                    if (r.MoveToAttribute("column2") || r.MoveToAttribute("Column2"))
                                    {
                                        column2 = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                        return false;
                                    if (row2 == -1 || column2 == -1 || columnIndex == -1 || rowIndex == -1)
                                        return false;
                                    r.MoveToContent();
                                    var originalFormula = Serializer.DeserializeString(r);
                                    formulaFromLoadTable[rowIndex, columnIndex] =
                                        new DefaultSheetDataModel.FormulaEntry(originalFormula, ReferenceStyle, true,
                        new GrapeCity.CalcEngine.RangeReference(rowIndex, columnIndex, row2, column2));
                                    continue;
                                }
                                // The cell gets the shared OverrideInstance marker in the cache.
                                // The element's text is read and dropped.
                                if (readingCell && r.Name.Equals("rcf"))
                                {
                                    r.MoveToContent();
                                    formulaFromLoadTable[rowIndex, columnIndex] = DefaultSheetDataModel.FormulaEntry.OverrideInstance;
                                    Serializer.DeserializeString(r);
                                    continue;
                                }
                                // Notes, tags and error texts go straight to the inner model; they
                                // are not deferred like formulas.
                                if (readingCell && r.Name.Equals("Note"))
                                {
                                    SetNote(rowIndex, columnIndex, Serializer.DeserializeString(r));
                                    continue;
                                }
                                if (readingCell && r.Name.Equals("Tag"))
                                {
                                    object v = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                    if (v != null)
                                    {
                                        SetTag(rowIndex, columnIndex, v);
                                    }

                                    close = false;
                                    continue;
                                }
                                if (readingCell && r.Name.Equals("ErrorText"))
                                {
                                    SetCellErrorText(rowIndex, columnIndex, Serializer.DeserializeString(r));
                                    continue;
                                }
                                // Only tracked so its end element can be matched. Its content is
                                // not applied.
                                if (r.Name.Equals("UnionedChangeCellRange"))
                                {
                                    readingUnionedChangeCellRange = true;
                                    continue;
                                }
                                continue;
                            // Only the ReferenceStyle branch stores anything from text. Its value
                            // replaces the style that finally restores.
                            case XmlNodeType.Text:
                                if (readingSheetName)
                                    continue;
                                if (readingReferenceStyle)
                                {
                                    oldRowReferenceStyle = (GrapeCity.Spreadsheet.ReferenceStyle)(ReferenceStyle)Serializer.DeserializeEnumValue(r.Value, typeof(ReferenceStyle));
                                    continue;
                                }
                                continue;
                            // Each end element clears its own flag, so sibling elements outside a
                            // Cell, Row or Column no longer match the nested handlers.
                            case XmlNodeType.EndElement:

                                if (readingSheetName && r.Name.Equals("SheetName"))
                                {
                                    readingSheetName = false;
                                    continue;
                                }
                                if (readingReferenceStyle && r.Name.Equals("ReferenceStyle"))
                                {
                                    readingReferenceStyle = false;
                                    continue;
                                }
                                if (readingRows && r.Name.Equals("Rows"))
                                {
                                    readingRows = false;
                                    continue;
                                }
                                if (readingErrorRows && r.Name.Equals("ErrorRows"))
                                {
                                    readingErrorRows = false;
                                    continue;
                                }
                                if (readingErrorRow && r.Name.Equals("ErrorRow"))
                                {
                                    readingErrorRow = false;
                                    continue;
                                }
                                if (readingRow && r.Name.Equals("Row"))
                                {
                                    readingRow = false;
                                    continue;
                                }
                                if (readingColumns && r.Name.Equals("Columns"))
                                {
                                    readingColumns = false;
                                    continue;
                                }
                                if (readingColumn && r.Name.Equals("Column"))
                                {
                                    readingColumn = false;
                                    continue;
                                }
                                if (readingCell && r.Name.Equals("Cell"))
                                {
                                    readingCell = false;
                                    continue;
                                }
                                if (readingUnionedChangeCellRange)
                                {
                                    if (r.Name.Equals("UnionedChangeCellRange"))
                                    {
                                        readingUnionedChangeCellRange = false;
                                    }
                                }
                                continue;
                            default:
                                continue;
                        }
                    }
                    else
                        break;
                }
            }
            finally
            {
                // engine is only set once sizing has finished, so an early return false before
                // that skips restoring engine state it never changed.
                if (engine != null)
                {
                    engine.SetIsRequiredFullSyntax(oldIsRequiredFullSyntax);
                    GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                }
                // The saved engine reference style is put back before formula parsing resumes. A
                // ReferenceStyle element read during the load replaces that saved value, so the
                // loaded style is the one that stays on the engine. The engine was forced to A1
                // only for the duration of the load, an early return false included.
                if (oldRowReferenceStyle.HasValue)
                {
                    _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle = oldRowReferenceStyle.Value;
                    model.ResumeFormulaParsing();
                }
                // Restored last, on every exit path, including exceptions thrown by XmlConvert or
                // the deserializer.
                Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            }

            // Reached only after the reader runs out of nodes; every structural problem above
            // returns false earlier.
            return true;
        }
        #endregion //ICanSerializeXml Members


        /// <summary>
        /// Sets a one-cell expression and clears the cell's cached text so LoadFormulas will not
        /// parse it again. Negative coordinates set nothing. Outside LoadFormulas, volatile cells
        /// are triggered after each call.
        /// </summary>
        internal void SetExpression(GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, GrapeCity.CalcEngine.Expression Expr)
        {
            if (row >= 0 && column >= 0)
            {
                worksheet.SetExpression(row, column, row, column, Expr);
                if (model.cellFormulaTexts != null) model.cellFormulaTexts[row, column] = null;
            }
            if (!loadingFormula)
            {
                worksheet.Workbook.WorkbookSet.CalculationEngine.TriggerVolatileCells();
            }
        }


        #region ICanSerializeXml Members

        /// <summary>
        /// False as soon as any area value, in-range tag or in-range cell error text is an
        /// ICanSerializeXml that reports false, or is something Serializer cannot write. Tags and
        /// error texts are only checked in columns below ColumnCount. For example, with ColumnCount
        /// 3, a tag at column 5 ends that row's check.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                object o;

                GrapeCity.Spreadsheet.Worksheet worksheet = _subWorksheet;
                // The enumeration is treated as finished once it reports -1 for either index.
                GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator enumerator = worksheet.CreateDataEnumerator(GrapeCity.Spreadsheet.Win.IncludeContents.Value);
                while (true)
                {
                    enumerator.MoveNext();
                    if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                    {
                        break;
                    }
                    o = enumerator.Current;

                    if ((o is ICanSerializeXml) &&
                        (!((ICanSerializeXml)o).CanSerializeXml))
                        return false;
                    if (!Serializer.CanSerializeObject(o))
                        return false;
                }
                int columnCount = ColumnCount;
                int row = model.cellTags.GetNextRow(-1);
                int column;
                while (row != -1)
                {
                    column = model.cellTags.GetNextColumnAtOrAfter(row, -1);
                    while (column >= 0 && column < columnCount)
                    {
                        o = model.cellTags[row, column];
                        if ((o is ICanSerializeXml) &&
                            (!((ICanSerializeXml)o).CanSerializeXml))
                            return false;
                        if (!Serializer.CanSerializeObject(o))
                            return false;
                        column = model.cellTags.GetNextColumnAtOrAfter(row, column);
                    }
                    row = model.cellTags.GetNextRow(row);
                }
                row = model.cellErrorTexts.GetNextRow(-1);
                while (row != -1)
                {
                    column = model.cellErrorTexts.GetNextColumnAtOrAfter(row, -1);
                    while (column >= 0 && column < columnCount)
                    {
                        o = model.cellErrorTexts[row, column];
                        if ((o is ICanSerializeXml) &&
                            (!((ICanSerializeXml)o).CanSerializeXml))
                            return false;
                        if (!Serializer.CanSerializeObject(o))
                            return false;
                        column = model.cellErrorTexts.GetNextColumnAtOrAfter(row, column);
                    }
                    row = model.cellErrorTexts.GetNextRow(row);
                }
                return true;
            }
        }
        #endregion


        /// <summary>
        /// Lets SheetSerializer write the area and the side stores, then adds the flag and the
        /// side. The flag is reset after it is written, so it covers this one save.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            SheetSerializer.WriteSerializationData(this, _subWorksheet, info, context);
            info.AddValue("ignoreCreateWorksheet", this.ignoreCreateWorksheetWhenSerialize);
            info.AddValue("_modelType", _modelType);
            this.ignoreCreateWorksheetWhenSerialize = false;
        }
        /// <summary>
        /// Rebuilds the inner model from the stored counts and stores, keeping the counts in
        /// loadedRowCount and loadedColumnCount for AttachWorksheet. Stores saved as SparseMatrix
        /// are read directly. If that fails, they are read as object[,] arrays and wrapped, and if
        /// that fails too they are left as set. Missing notes, tags, error texts and values become
        /// empty stores of the loaded size.
        /// </summary>
        internal SubDefaultSheetDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            model = new DefaultSheetDataModel();
            bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                int num = info.GetInt32("DefaultSheetDataModel_saveVersion");
                _modelType = (Side)info.GetValue("_modelType", typeof(Side));
                model.RowCount = this.loadedRowCount = info.GetInt32("rowCount");

                model.ColumnCount = this.loadedColumnCount = info.GetInt32("columnCount");

                // Reset before reading so a failed read leaves a known null rather than an earlier
                // value.
                model.cellFormulaTexts = null;
                model.customNameValues = null;
                model.customNameObjects = null;

                try
                {
                    model.cellValues = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
                    model.cellFormulaTexts = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
                    model.cellNotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
                    model.cellTags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    try
                    {
                        model.cellValues = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellValues", typeof(object[,])));
                        model.cellFormulaTexts = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellFormulas", typeof(object[,])));
                        model.cellNotes = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellNotes", typeof(object[,])));
                        model.cellTags = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellTags", typeof(object[,])));
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                    }
                }

                if (model.cellNotes == null)
                    model.cellNotes = new SparseMatrix(loadedRowCount, loadedColumnCount);
                if (model.cellTags == null)
                    model.cellTags = new SparseMatrix(loadedRowCount, loadedColumnCount);

                model.cellErrorTexts = (SparseMatrix)info.GetValue("cellErrorTexts", typeof(SparseMatrix));
                model.rowErrorTexts = (SparseArray2)info.GetValue("rowErrorTexts", typeof(SparseArray2));

                if (model.cellErrorTexts == null)
                    model.cellErrorTexts = new SparseMatrix(loadedRowCount, loadedColumnCount);
                if (model.rowErrorTexts == null)
                    model.rowErrorTexts = new SparseArray2(loadedRowCount);

                if (model.cellValues == null)
                {
                    model.cellValues = new SparseMatrix(loadedRowCount, loadedColumnCount);
                }
                ignoreCreateWorksheetWhenSerialize = info.GetBoolean("ignoreCreateWorksheet");
                // Unless the saved flag says otherwise, a new worksheet is created and attached,
                // which moves the restored values into its area.
                if (!ignoreCreateWorksheetWhenSerialize)
                    AttachWorksheet(WorksheetFactory.CreateWorksheet(loadedRowCount, loadedColumnCount, null, LegacyBehaviors.All));

            }
            finally
            {
                // Model_Changed is hooked up even when loading throws, so the inner model's events
                // are always forwarded.
                model.Changed += new SheetDataModelEventHandler(Model_Changed);
                Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            }
        }

        #region ISpreadDataSerializer Members

        /// <summary>
        /// Copies the area's current cell contents into tableValue. When getValueOnly is false,
        /// every cell expression is also unparsed at its own position into the inner model's
        /// formula cache, which is created at the area's size if missing.
        /// </summary>
        void ISpreadDataSerializer.CopyDatasFromWorksheet(SparseMatrix tableValue, bool getValueOnly)
        {
            GrapeCity.Spreadsheet.Worksheet xw = _subWorksheet;

            GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator enumerator;
            if (getValueOnly)
            {
                enumerator = xw.CreateDataEnumerator(GrapeCity.Spreadsheet.Win.IncludeContents.AllCellContents);

                while (enumerator.MoveNext())
                {
                    if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                        break;
                    tableValue[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.Current;
                }
                return;
            }

            enumerator = xw.CreateDataEnumerator(GrapeCity.Spreadsheet.Win.IncludeContents.AllCellContents);
            if (model.cellFormulaTexts == null)
                model.cellFormulaTexts = new SparseMatrix(xw.RowCount, xw.ColumnCount);

            while (true)
            {
                enumerator.MoveNext();
                if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                    break;
                tableValue[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.Current;

                GrapeCity.CalcEngine.Expression expr = enumerator.CurrentExpression;
                if (expr != null)
                {
                    model.cellFormulaTexts[enumerator.RowIndex, enumerator.ColumnIndex] =
                        xw.UnParseScExpression(expr, enumerator.RowIndex, enumerator.ColumnIndex);
                }
            }

        }

        /// <summary>
        /// Parses the formula texts cached in the inner model into expressions on the area. It
        /// returns at once while the inner model's formula loading is suspended. An entry is
        /// removed from the cache once it has been set. A parse that yields null or throws leaves
        /// the entry cached, and an empty cache is released at the end.
        /// </summary>
        public void LoadFormulas(bool recalculate)
        {
            if (model.FormulaLoadingSuspended)
                return;
            loadingFormula = true;
            bool ignoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;

            GrapeCity.CalcEngine.Expression formula = null;
            string formulaString;
            var worksheet = _subWorksheet;
            var formulaEngine = _worksheet.Workbook.FormulaEngine;

            // The formula engine's context is entered at the area's (0,0) for the whole walk and
            // exited in finally.
            formulaEngine.EnterContext(worksheet, 0, 0);
            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                model.ParsingSuspendedInternal = false;

                int row;
                int column;

                SparseMatrix recalcRanges = null;

                if (model.cellFormulaTexts != null && model.cellFormulaTexts.DataRows > 0)
                {
                    recalcRanges = new SparseMatrix(RowCount, ColumnCount);
                    row = model.cellFormulaTexts.GetNextRow(-1);
                    while (row != -1)
                    {
                        column = -1;
                        column = model.cellFormulaTexts.GetNextColumnAtOrAfter(row, column);
                        while (column != -1)
                        {
                            // Entries outside the current counts are skipped and stay cached.
                            if (row < RowCount && column < ColumnCount)
                            {
                                try
                                {
                                    object o = model.cellFormulaTexts[row, column];

                                    if (o is DefaultSheetDataModel.FormulaEntry)
                                    {
                                        DefaultSheetDataModel.FormulaEntry unparsedFormula = (DefaultSheetDataModel.FormulaEntry)o;
                                        formulaString = unparsedFormula.formula;
                                        if (!unparsedFormula.isArrayFormula)
                                        {
                                            // An override entry is not parsed. The cell's current
                                            // value is remembered and the entry dropped, and the
                                            // value is written back after the walk.
                                            if (unparsedFormula.overrideRowColumnFormula)
                                            {
                                                recalcRanges[row, column] = worksheet.GetValue(row, column);
                                                model.cellFormulaTexts[row, column] = null;
                                            }
                                            else
                                            {
                                                // The A1 flag comes from the style recorded in the
                                                // entry. Plain string entries below are always
                                                // parsed with it false.
                                                formula = worksheet.ParseFormula(formulaString, row, column, unparsedFormula.referenceStyle == ReferenceStyle.A1, false);
                                                if (formula != null)
                                                {
                                                    SetExpression(worksheet, row, column, formula);
                                                    model.cellFormulaTexts[row, column] = null;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An array formula is kept at the top-left cell of its
                                            // block and set over the whole block, in the style the
                                            // engine parses it in.
                                            GrapeCity.CalcEngine.RangeReference range = unparsedFormula.rangeReference;
                                            formula = worksheet.ParseFormula(formulaString, range.Row, range.Column, unparsedFormula.referenceStyle == ReferenceStyle.A1, false);
                                            // The array formula is parsed at the block's top-left
                                            // cell, then set over the whole block as "=" plus the
                                            // text unparsed in the engine's current style. The
                                            // entry is cleared only when the array set succeeds.
                                            if (formula != null && worksheet.SetFormulaArray(range.Row, range.Column, range.Row2, range.Column2, "=" + worksheet.UnparseFormula(formula, range.Row, range.Column, formulaEngine.IsA1Reference), false).Success)
                                            {
                                                model.cellFormulaTexts[row, column] = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        formulaString = (string)o;
                                        formula = worksheet.ParseFormula(formulaString, row, column, false, false);
                                        if (formula != null)
                                        {
                                            SetExpression(worksheet, row, column, formula);
                                            model.cellFormulaTexts[row, column] = null;
                                        }

                                    }
                                }
                                catch
                                { }
                            }
                            column = model.cellFormulaTexts.GetNextColumnAtOrAfter(row, column);
                        }

                        row = model.cellFormulaTexts.GetNextRow(row);
                    }
                    if (model.cellFormulaTexts.DataRows == 0)
                        model.cellFormulaTexts = null;
                }
                // Remembered override values are written back only after every cached formula has
                // been set, so a formula set over the same cell during the walk does not replace
                // them.
                if (recalcRanges != null && recalcRanges.DataRows > 0)
                {
                    row = recalcRanges.GetNextRow(-1);
                    while (row != -1)
                    {
                        column = -1;
                        column = recalcRanges.GetNextColumnAtOrAfter(row, column);
                        while (column != -1)
                        {
                            if (row < RowCount && column < ColumnCount)
                            {
                                worksheet.SetValue(row, column, recalcRanges[row, column]);
                            }
                            column = recalcRanges.GetNextColumnAtOrAfter(row, column);
                        }

                        row = recalcRanges.GetNextRow(row);
                    }
                }
            }
            finally
            {
                // Runs on every exit, so loadingFormula never stays true and volatile-cell
                // triggering in SetExpression resumes.
                formulaEngine.ExitContext();
                loadingFormula = false;
                Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            }
        }

        GrapeCity.CalcEngine.FunctionResolver ISpreadDataSerializer.GetFunctionResolver()
        {
            return null;
        }

        void ISpreadDataSerializer.SerializeCustomFunctions(XmlTextWriter w)
        {
            return;
        }

        void ISpreadDataSerializer.SerializeCustomNames(XmlTextWriter w)
        {
            return;
        }

        void ISpreadDataSerializer.SerializeDataSource(XmlTextWriter w, bool saveDataSource)
        {

        }

        DataBindingManager ISpreadDataSerializer.GetSpreadWinDataManager()
        {
            return null;
        }

        void ISpreadDataSerializer.SerializeCommonInfo(XmlTextWriter w, ReferenceStyle refStyle)
        {

        }

        void ISpreadDataSerializer.SerializeCustomFunctions(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            return;
        }

        void ISpreadDataSerializer.SerializeCustomNames(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            return;
        }

        void ISpreadDataSerializer.SerializeDataSource(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {

        }

        void ISpreadDataSerializer.SerializeCommonInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, ReferenceStyle refStyle)
        {

        }

        void ISpreadDataSerializer.SerializeRowColumnFormulaForCell(XmlTextWriter w, int row, int column)
        {

        }

        void ISpreadDataSerializer.SerializeRowColumnFormulas(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, SparseMatrix saveCellFormulas)
        {

        }

        void ISpreadDataSerializer.SerializeRowColumnFormulas(XmlTextWriter w)
        {

        }

        int ISpreadDataSerializer.GetSaveVersion()
        {
            return 0;
        }

        /// <summary>
        /// The enumerator reads both the area and the inner model, so it can cover values as well
        /// as side data.
        /// </summary>
        internal DefaultSheetDataModel.DefaultSheetDataModelEnumerator CreateEnumerator(DefaultSheetDataModel.DataModelEnumeratorType enumeratorType)
        {
            return new WorksheetDataModel.WorksheetDataModelEnumerator(_subWorksheet, model, enumeratorType);
        }

        /// <summary>
        /// AggregationType.None sets nothing. Any other type builds an aggregation expression
        /// against the owning worksheet from the type's integer value and sets it on the one area
        /// cell.
        /// </summary>
        internal void SetAggregateFormula(int row, int col, AggregationType type)
        {
            if (type != AggregationType.None)
            {
                _subWorksheet.SetExpression(row, col, row, col, GrapeCity.Spreadsheet.Win.ExpressionUtils.CreateAggregationExpression(_worksheet, (int)type));
            }
        }
        #region ICellValueQuery
        /// <summary>
        /// The ICellValueQuery members answer from the area's storage. For the row and column
        /// checks, the boolean selects formulas when true and values when false, as the paired
        /// members show.
        /// </summary>
        bool ICellValueQuery.HasCellGotValue(int rowIndex, int columnIndex)
        {
            return _subWorksheet.HasCellGotData(rowIndex, columnIndex, GrapeCity.Spreadsheet.Win.IncludeContents.Value);
        }

        bool ICellValueQuery.HasAnyCellInColumnGotValue(int columnIndex)
        {
            return _subWorksheet.HasAnyCellInColumnGotData(columnIndex, false);
        }

        bool ICellValueQuery.HasAnyCellInRowGotValue(int rowIndex)
        {
            return _subWorksheet.HasAnyCellInRowGotData(rowIndex, false);
        }

        bool ICellValueQuery.IsSupportedFindingValueDataUsed()
        {
            return false;
        }

        bool ICellValueQuery.HasCellGotDirectFormula(int rowIndex, int columnIndex)
        {
            return _subWorksheet.HasCellGotData(rowIndex, columnIndex, GrapeCity.Spreadsheet.Win.IncludeContents.Formula);
        }
        /// <summary>
        /// The first and last non-empty row and column helpers pass straight through to the area.
        /// </summary>
        internal int LastNonEmptyDataRow()
        {
            return _subWorksheet.LastNonEmptyDataRow();
        }
        internal int FirstNonEmptyDataRow()
        {
            return _subWorksheet.FirstNonEmptyDataRow();
        }
        internal int LastNonEmptyDataColumn()
        {
            return _subWorksheet.LastNonEmptyDataColumn();
        }
        internal int FirstNonEmptyDataColumn()
        {
            return _subWorksheet.FirstNonEmptyDataColumn();
        }
        bool ICellValueQuery.HasAnyCellInColumnGotDirectFormula(int columnIndex)
        {
            return _subWorksheet.HasAnyCellInColumnGotData(columnIndex, true);
        }

        bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int rowIndex)
        {
            return _subWorksheet.HasAnyCellInRowGotData(rowIndex, true);
        }

        bool ICellValueQuery.HasColumnGotColumnFormula(int columnIndex)
        {
            return false;
        }

        bool ICellValueQuery.HasRowGotRowFormula(int rowIndex)
        {
            return false;
        }

        /// <summary>
        /// The sorted-list walks hand the list and the caller's current position to the area by
        /// ref. The area advances that position and returns the column it finds, for values or
        /// formulas as the IncludeContents argument says.
        /// </summary>
        int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex,
                        GrapeCity.Spreadsheet.Win.IncludeContents.Value);
        }

        int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _subWorksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex,
                        GrapeCity.Spreadsheet.Win.IncludeContents.Formula);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex,
                        GrapeCity.Spreadsheet.Win.IncludeContents.Value);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex,
                        GrapeCity.Spreadsheet.Win.IncludeContents.Formula);
        }
        #endregion ICellValueQuery
        public bool IsEditable(int row, int column)
        {
            return true;
        }

        /// <summary>
        /// Hands the inner model to ISpreadDataSerializer callers.
        /// </summary>
        object ISpreadDataSerializer.GetExtendModel()
        {
            return this.model;
        }

        #endregion ISpreadDataSerializer members

        /// <summary>
        /// Notes, tags and error texts are kept only in the inner model. Their change events come
        /// back through Model_Changed, which passes these types even when the control suppresses
        /// cell changes.
        /// </summary>
        public string GetNote(int row, int column)
        {
            return model.GetNote(row, column);
        }

        public void SetNote(int row, int column, string value)
        {
            model.SetNote(row, column, value);
        }

        public object GetTag(int row, int column)
        {
            return model.GetTag(row, column);
        }

        public void SetTag(int row, int column, object value)
        {
            model.SetTag(row, column, value);
        }

        public void SetCellErrorText(int row, int column, string value)
        {
            ((IErrorTextSupport)model).SetCellErrorText(row, column, value);
        }

        public string GetCellErrorText(int row, int column)
        {
            return ((IErrorTextSupport)model).GetCellErrorText(row, column);
        }

        public string GetRowErrorText(int row)
        {
            return ((IErrorTextSupport)model).GetRowErrorText(row);
        }

        public void SetRowErrorText(int row, string value)
        {
            ((IErrorTextSupport)model).SetRowErrorText(row, value);
        }

        #region IModelChangeNotifier

        /// <summary>
        /// Lets other code raise Changed on this model with an explicit event type.
        /// </summary>
        void IModelChangeNotifier.NoitifyModelChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            FireChanged(row, column, rowCount, columnCount, type);
        }

        #endregion

        #region IRangeSupport


        /// <summary>
        /// The IRangeSupport add and remove members change only the area, through the side-filtered
        /// methods above.
        /// </summary>
        void IRangeSupport.AddRows(int row, int rowCount)
        {
            AddRows(row, rowCount);
        }

        void IRangeSupport.AddColumns(int column, int columnCount)
        {
            AddColumns(column, columnCount);
        }

        void IRangeSupport.RemoveRows(int row, int rowCount)
        {
            RemoveRows(row, rowCount);
        }

        void IRangeSupport.RemoveColumns(int column, int columnCount)
        {
            RemoveColumns(column, columnCount);
        }


        /// <summary>
        /// Copy, Move and Swap act only on the inner model's stores; values and formulas in the
        /// area are not moved by them.
        /// </summary>
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)model).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)model).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }

        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            ((IRangeSupport)model).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
        }


        #endregion //IRangeSupport

        #region IOptimizedEnumerationSupport2

        /// <summary>
        /// Delegates directly to the area's next non-empty data row search.
        /// </summary>
        int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
        {
            return _subWorksheet.NextNonEmptyDataRow(row);
        }

        #endregion //IOptimizedEnumerationSupport2

        #region IOptimizedEnumerationSupport

        /// <summary>
        /// Range-checked and values only, unlike the public IsRowUsed, which asks the area's
        /// storage with the flag set.
        /// </summary>
        bool IOptimizedEnumerationSupport.IsRowUsed(int row)
        {
            return 0 <= row && row < _subWorksheet.RowCount && _subWorksheet.HasAnyCellInRowGotData(row, false);
        }

        /// <summary>
        /// Row -1 searches columns across the whole area. Otherwise the row must be in range, and
        /// column may be -1 so the search starts before the first column. Anything else gives -1.
        /// </summary>
        int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
        {
            if (row == -1)
            {
                return _subWorksheet.NextNonEmptyDataColumn(column);
            }
            else
            {
                if (0 <= row && row < _subWorksheet.RowCount &&
           -1 <= column && column < _subWorksheet.ColumnCount)
                {
                    return _subWorksheet.NextNonEmptyDataColumnInRow(row, column);
                }
            }
            return -1;

        }

        #endregion //IOptimizedEnumerationSupport

        #region ISuspendFormulaParsing

        /// <summary>
        /// Both this model's flag and the inner model are switched. The flag routes SetFormula to
        /// the cache; the inner model's state makes LoadFormulas return early.
        /// </summary>
        void ISuspendFormulaParsing.SuspendFormulaParsing()
        {
            suspendFormulaParsing = true;
            model.SuspendFormulaParsing();
        }


        /// <summary>
        /// Clears both flags. Text cached meanwhile stays cached until LoadFormulas parses it.
        /// </summary>
        void ISuspendFormulaParsing.ResumeFormulaParsing()
        {
            suspendFormulaParsing = false;
            model.ResumeFormulaParsing();
        }

        #endregion //ISuspendFormulaParsing

        #region IChangeRangeInfo
        /// <summary>
        /// Reads the calculation engine's style and converts it by numeric value. The setter writes
        /// only when the converted value differs from the engine's style, and only then raises
        /// ReferenceStyleChanged on the inner model.
        /// </summary>
        public ReferenceStyle ReferenceStyle
        {
            get
            {
                var style = ReferenceStyleSC;
                return (ReferenceStyle)(int)style;

            }
            set
            {
                GrapeCity.Spreadsheet.ReferenceStyle style = (GrapeCity.Spreadsheet.ReferenceStyle)value;
                if (style != _worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle)
                {
                    this.ReferenceStyleSC = style;
                    model.RaiseReferenceStyleChanged();
                }
            }
        }
        /// <summary>
        /// The style lives on the workbook set's calculation engine, not on this model. Setting it
        /// changes that engine, and only when the value differs.
        /// </summary>
        internal GrapeCity.Spreadsheet.ReferenceStyle ReferenceStyleSC
        {
            get
            {
                return _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle;
            }
            set
            {
                if (value != _worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle)
                    _worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = value;
            }
        }
        #endregion //IChangeRangeInfo

        /// <summary>
        /// Writes the side as an integer with the invariant culture; Deserialize reads it back when
        /// no worksheet is bound.
        /// </summary>
        void ISpreadDataSerializer.SerializeModelType(XmlTextWriter w)
        {
            w.WriteAttributeString("modelType",
                        ((int)_modelType).ToString(CultureInfo.InvariantCulture));
        }
    }
}
