/*
 * Presents one header or footer area of a worksheet as a sheet data model. The _modelType value
 * picks the area: the column header, the column footer or the row header. Cell values and formulas
 * are read from and written to that area (_subWorksheet), which is taken from the owning worksheet
 * (_worksheet). A wrapped DefaultSheetDataModel keeps notes, tags, error texts, formula text held
 * while parsing is suspended, and values loaded before any worksheet is attached. Writes made here
 * raise Changed with the affected range, and events from the wrapped model are forwarded through
 * Model_Changed. Both deserialization paths fill the wrapped model first and then attach a
 * worksheet; LoadFormulas later turns the collected formula text into worksheet expressions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet.Win;
using SheetType = GrapeCity.Spreadsheet.WorksheetType;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Binary serialization goes through ISerializable: GetObjectData writes the state and the
    /// (SerializationInfo, StreamingContext) constructor rebuilds it. XML uses Serialize and
    /// Deserialize, with this instance acting as the ISerializationHost for the shared worksheet
    /// serializer.
    /// </summary>
    [Serializable]
    internal sealed class SubDefaultSheetDataModel : ISheetDataModel, IExpressionSupport, IErrorTextSupport, ISerializationHost, IExtendedModelSupport, ICellValueQuery, IModelChangeNotifier, ICanSerializeXml, ISerializeSupport, ISerializable, IRangeSupport, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISuspendFormulaParsing, IUnionChangeTracker
    {
        /// <summary>
        /// Selects the area and which dimension this model owns. None uses the column header and
        /// Single the column footer; both own their row count. Multiple uses the row header and
        /// owns its column count. Every switch in the class follows this mapping, and any other
        /// value falls through with no action.
        /// </summary>
        SelectionMode2 _modelType;
        /// <summary>
        /// The owning worksheet. It supplies the area, the workbook's formula engine and the
        /// calculation engine whose reference style this model reads and writes.
        /// </summary>
        internal GrapeCity.Spreadsheet.Worksheet _worksheet;
        /// <summary>
        /// The header, footer or row-header worksheet itself. It is null until a worksheet is
        /// attached, and it is reassigned by AttachWorksheet and ChangeWorksheet, which also point
        /// its SheetDataModel back-link at this instance.
        /// </summary>
        private GrapeCity.Spreadsheet.Worksheet _subWorksheet;
        /// <summary>
        /// Only the binary deserialization constructor sets these; for other instances they stay 0.
        /// AttachWorksheet sizes the area from them, so on the XML path it first sizes the area to
        /// 0 and Deserialize then resizes it right away.
        /// </summary>
        int loadedRowCount;
        int loadedColumnCount;
        /// <summary>
        /// Written into the binary stream by GetObjectData and reset to false afterwards, so a true
        /// value applies to one serialization only. When it is read back as true, the
        /// deserialization constructor attaches no worksheet.
        /// </summary>
        internal bool ignoreCreateWorksheetWhenSerialize;
        /// <summary>
        /// While true, every SetFormula path stores formula text in the wrapped model's caches
        /// through SetFormulaToCache instead of parsing it into the area.
        /// </summary>
        private bool suspendFormulaParsing;

        /// <summary>
        /// Holds the grids for notes, tags, error texts and formula text, plus values that wait for
        /// a worksheet. Every constructor creates one and subscribes Model_Changed to it.
        /// </summary>
        [NonSerialized]
        internal DefaultSheetDataModel model;
        /// <summary>
        /// Backing delegate for the Changed event. OnChanged and FireChanged both check it for null
        /// before raising.
        /// </summary>
        [NonSerialized]
        internal SheetDataModelEventHandler changed;
        /// <summary>
        /// Set for the length of LoadFormulas, so that SetExpression does not ask the calculation
        /// engine to trigger volatile cells once for every formula it loads.
        /// </summary>
        private bool loadingFormula;
        /// <summary>
        /// Holds the same value 0 that ISerializationHost.GetSaveVersion returns.
        /// </summary>
        private const int _saveVersion = 0;


        /// <summary>
        /// Creates no worksheet and leaves _modelType at its default. XML Deserialize sees the null
        /// _worksheet, reads the modelType attribute and attaches a newly created worksheet.
        /// </summary>
        public SubDefaultSheetDataModel()
        {
            model = new DefaultSheetDataModel();
            model.Changed += new SheetDataModelEventHandler(Model_Changed);
        }
        /// <summary>
        /// Reports to IUnionChangeTracker callers that changes from this model can be merged into
        /// one union of cell ranges.
        /// </summary>
        public bool UnionedChangeCellRange { get { return true; } }

        /// <summary>
        /// Forwards events from the wrapped model to this model's subscribers. When the active view
        /// of a SpreadWorksheetAdapter owner has RalraNo.suppressCellChanged set, only
        /// SheetRangeCleared, FormulasCleared, TableUpdate and CellsUpdated pass and every other
        /// type is dropped. An owner that is not a SpreadWorksheetAdapter, or one with no active
        /// view or RalraNo, forwards all events.
        /// </summary>
        void Model_Changed(object sender, SheetDataModelEventArgs e)
        {
            SpreadWorksheetAdapter worksheet = _worksheet as SpreadWorksheetAdapter;
            if (worksheet != null && worksheet.ActiveView != null && worksheet.ActiveView.RalraNo != null && worksheet.ActiveView.RalraNo.suppressCellChanged)
            {
                if(e.Type != SheetDataModelEventType.SheetRangeCleared &&
                    e.Type != SheetDataModelEventType.FormulasCleared &&
                    e.Type != SheetDataModelEventType.TableUpdate &&
                    e.Type != SheetDataModelEventType.CellsUpdated)
                    return;
            }
            OnChanged(e);
        }

        /// <summary>
        /// Returns -1 at once when the area's storage is empty, with no search. Note the argument
        /// order: the area's method takes the column first and then the row. A new null lastResult
        /// is passed each time, so no search state carries over from one call to the next.
        /// </summary>
        internal int NextNonEmptyDataRowInColumn(int row, int column)
        {
            if (this.IsEmpty())
            {
                return -1;
            }
            NextNonResult lastResult = null;
            return _subWorksheet.NextNonEmptyDataRowInColumn(column, row, ref lastResult, true);
        }


        // for initialize not from deserialization
        public SubDefaultSheetDataModel(int rowCount, int columnCount, GrapeCity.Spreadsheet.Worksheet worksheet, SelectionMode2 subModelType)
        {
            // Binds the area for the given type and sets only the dimension this model owns, with
            // no UI notification: the row count for the header and footer, the column count for
            // the row header. The other dimension is shared with the owning worksheet, as the
            // RowCount and ColumnCount getters show. The wrapped model is created after the
            // switch, sized rowCount by columnCount.
            this._worksheet = worksheet;
            this._modelType = subModelType;
            switch (_modelType)
            {
                case SelectionMode2.None:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader).SetRowCount(rowCount, false);
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader;
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
                case SelectionMode2.Single:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter).SetRowCount(rowCount, false);
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter;
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
                case SelectionMode2.Multiple:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader).SetColumnCount(columnCount, false);
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader;
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
            }

            // The wrapped model is created only after the area is bound, so nothing in the switch
            // above may touch model. Changed events from it are forwarded through Model_Changed.
            model = new DefaultSheetDataModel(rowCount, columnCount);
            model.Changed += new SheetDataModelEventHandler(Model_Changed);
        }

        /// <summary>
        /// Moves this model onto a new owning worksheet. The old area's back-link is cleared first
        /// so the old area no longer points here. The new area is sized from the loaded counts and
        /// its back-link is set to this instance. Values held in the wrapped model's cellValues
        /// (filled by binary deserialization) are then written into the area.
        /// </summary>
        internal void AttachWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (_subWorksheet != null)
            {
                ((SubWorksheetAdapter)_subWorksheet).SheetDataModel = null;
            }
            this._worksheet = worksheet;
            switch (_modelType)
            {
                case SelectionMode2.None:
                    // For the column header the area is bound before it is resized, unlike the
                    // other two cases; both casts refer to the same ColumnHeader object, so the
                    // result is the same.
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader;

                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader).SetRowCount(this.loadedRowCount, false);
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
                case SelectionMode2.Single:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter).SetRowCount(this.loadedRowCount, false);
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter;
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
                case SelectionMode2.Multiple:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader).SetColumnCount(this.loadedColumnCount, false);
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader;
                    ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
                    break;
            }
            // Walks only the occupied cells of the sparse grid. FindNextRow and FindNextColumn
            // start from -1 and return -1 when nothing follows. For example, values at (0,2) and
            // (3,1) lead to two SetValue calls, (0,2) then (3,1).
            if (model.cellValues != null)
            {
                int r = model.cellValues.FindNextRow(-1);
                while (r > -1)
                {
                    int c = model.cellValues.FindNextColumn(r, -1);
                    while (c > -1)
                    {
                        _subWorksheet.SetValue(r, c, model.cellValues[r, c]);
                        c = model.cellValues.FindNextColumn(r, c);
                    }
                    r = model.cellValues.FindNextRow(r);
                }
                // Empties the pending grid once its values are in the area, so the area is the
                // only place that holds them from here on.
                model.cellValues.Reset();
            }
        }
        /// <summary>
        /// Replaces this area's contents with those of sourceModel. The area is cleared and resized
        /// to the source's counts without UI notification. The wrapped grids are re-initialized,
        /// and the source's row and cell error texts, tags, notes and formula caches are copied
        /// across. Cell contents are copied last.
        /// </summary>
        internal void CopyFrom(SubDefaultSheetDataModel sourceModel)
        {
            ((SubWorksheetAdapter)this._subWorksheet).SheetDataModel = this;
            //Clear the datamodel.
            _subWorksheet.Clear(0, 0, _subWorksheet.RowCount, _subWorksheet.ColumnCount, GrapeCity.Spreadsheet.ManipulationOptions.Both);
            //Set Rowcount
            SetRowCount(sourceModel.RowCount, false);
            
            //set Column count
            SetColumnCount(sourceModel.ColumnCount, false);

            // Sizes the wrapped model's grids to the source's dimensions before the copies below
            // write into them.
            model.InitializeGrids(sourceModel.RowCount, sourceModel.ColumnCount);

            //Clone ErrorText
            if (sourceModel.model.rowErrorTexts != null && sourceModel.model.rowErrorTexts.UsedLength > 0)
            {
                // Copies only the occupied prefix, UsedLength entries, of the source's row error
                // texts. A source with a zero UsedLength copies nothing.
                SparseArray2.CopyPrefix(sourceModel.model.rowErrorTexts, model.rowErrorTexts, sourceModel.model.rowErrorTexts.UsedLength, true);
            }

            if (sourceModel.model.cellErrorTexts != null)
            {
                MatrixUtility.CopyInto(sourceModel.model.cellErrorTexts, model.cellErrorTexts);
            }

            //Set Cell Notes
            if (sourceModel.model.cellTags != null)
            {
                MatrixUtility.CopyInto(sourceModel.model.cellTags, model.cellTags);
            }

            if (sourceModel.model.cellNotes != null)
            {
                MatrixUtility.CopyInto(sourceModel.model.cellNotes, model.cellNotes);
            }

            if (sourceModel.model.cellFormulas != null)
            {
                // The cell-formula cache is created new at the source's size rather than merged
                // into the existing one, so entries that were here before the copy are dropped.
                model.cellFormulas = new SparseMatrix(sourceModel.model.cellFormulas.Rows, sourceModel.model.cellFormulas.Columns);
                MatrixUtility.CopyInto(sourceModel.model.cellFormulas, model.cellFormulas);
            }

            if (sourceModel.model.rowFormulas2 != null)
            {
                // Row and column formula caches are rebuilt the same way: a new array with the
                // source's full Length, then the source's used prefix copied in.
                model.rowFormulas2 = new SparseArray2(sourceModel.model.rowFormulas2.Length);
                SparseArray2.CopyPrefix(sourceModel.model.rowFormulas2, model.rowFormulas2, sourceModel.model.rowFormulas2.UsedLength, true);
            }

            if (sourceModel.model.columnFormulas3 != null)
            {
                model.columnFormulas3 = new SparseArray2(sourceModel.model.columnFormulas3.Length);
                SparseArray2.CopyPrefix(sourceModel.model.columnFormulas3, model.columnFormulas3, sourceModel.model.columnFormulas3.UsedLength, true);
            }

            // A source that still holds values waiting for a worksheet is copied from its wrapped
            // grid. Otherwise its area is enumerated. Each range SetValue names a single cell,
            // with start and end equal.
            if(sourceModel.model.cellValues != null && (sourceModel.model.cellValues.UsedColumns > 0 || sourceModel.model.cellValues.UsedRows > 0))
            {
                int row = -1;
                while ((row = sourceModel.model.cellValues.FindNextRow(row)) >= 0)
                {
                    int col = -1;
                    while ((col = sourceModel.model.cellValues.FindNextColumn(row, col)) >= 0)
                    {
                        _subWorksheet.SetValue(row, col, row, col, sourceModel.model.cellValues[row, col]);
                    }
                }
            }
            else
            {                
                // Walks the source area's contents. Formula cells are turned back into text
                // relative to their own cell and set again here, so their references are rebuilt
                // for this area. Cells without an expression, and cells whose expression is a
                // RowColumnFormulaWrapGCExpression, get enumerator.Current written as a value.
                var enumerator = WorksheetExtension.CreateDataEnumerator(sourceModel._subWorksheet, IncludeContents.Contents);
                while (enumerator.MoveNext())
                {
                    var expr = enumerator.CurrentExpression;
                    if (expr != null && !(expr is RowColumnFormulaWrapGCExpression))
                    {
                        _subWorksheet.SetFormula(enumerator.RowIndex, enumerator.ColumnIndex, enumerator.RowIndex, enumerator.ColumnIndex, sourceModel._subWorksheet.UnParseScExpression(expr, enumerator.RowIndex, enumerator.ColumnIndex), false, true);
                    }
                    else
                    {
                        _subWorksheet.SetValue(enumerator.RowIndex, enumerator.ColumnIndex, enumerator.Current);
                    }
                }
            }
        }
        /// <summary>
        /// Rebinds to another owning worksheet, moving the back-link from the old area to the new
        /// one. Unlike AttachWorksheet, it neither resizes the area nor moves pending values from
        /// the wrapped model.
        /// </summary>
        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (_subWorksheet != null)
            {
                ((SubWorksheetAdapter)_subWorksheet).SheetDataModel = null;
            }
            this._worksheet = worksheet;
            switch (_modelType)
            {
                case SelectionMode2.None:
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader;
                    break;
                case SelectionMode2.Single:
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter;
                    break;
                case SelectionMode2.Multiple:
                    this._subWorksheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader;
                    break;
            }
            ((SubWorksheetAdapter)_subWorksheet).SheetDataModel = this;
        }
        /// <summary>
        /// Changes only the wrapped model's row count, and only for the header and footer types;
        /// the area keeps its size. The private SetRowCount(int, bool) resizes the area instead.
        /// </summary>
        internal void SetRowCount(int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.None:
                    {
                        model.RowCount = count;
                        break;
                    }
                case SelectionMode2.Single:
                    {
                        model.RowCount = count;
                        break;
                    }
            }
        }
        /// <summary>
        /// Changes only the wrapped model's column count, and only for the row-header type; every
        /// other type is ignored.
        /// </summary>
        internal void SetColumnCountDirect(int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    {
                        model.ColumnCount = count;
                        break;
                    }
            }
        }
        /// <summary>
        /// The *Direct methods shift only the wrapped model's grids (notes, tags, error texts,
        /// caches). AddRows, AddColumns, RemoveRows and RemoveColumns change only the area, so a
        /// caller that needs both must call both.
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
        /// <summary>
        /// Returns 0 when the owning worksheet is neither a plain worksheet nor a chart sheet. The
        /// header and footer report their own row count. The row header and any other type report
        /// the owning worksheet's row count. With no worksheet the value is 1 for the header and
        /// footer and 500 otherwise; for example, a detached row-header model reports 500.
        /// </summary>
        public int RowCount
        {
            get
            {
                var worksheet = this._worksheet;

                if (worksheet != null && !(worksheet.Type == SheetType.Worksheet || worksheet.Type == SheetType.Chart))
                {
                    return 0;
                }

                switch (_modelType)
                {
                    case SelectionMode2.None:
                        return ((worksheet != null)) ? worksheet.ColumnHeader.RowCount : 1;
                    case SelectionMode2.Single:
                        return ((worksheet != null)) ? worksheet.ColumnFooter.RowCount : 1;
                }

                return ((worksheet != null)) ? worksheet.RowCount : 500;
            }
            // Resizes the area with UI notification. For the row-header type nothing changes, and
            // the getter keeps reporting the owning sheet's rows.
            set
            {
                SetRowCount(value, true);
            }
        }

        /// <summary>
        /// Resizes the header or footer area with the given notify flag. It leaves the wrapped
        /// model's RowCount as it was, unlike SetColumnCount, which updates both.
        /// </summary>
        void SetRowCount(int value, bool notifyUI)
        {
            switch (_modelType)
            {
                case SelectionMode2.None:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnHeader).SetRowCount(value, notifyUI);
                    break;
                case SelectionMode2.Single:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.ColumnFooter).SetRowCount(value, notifyUI);
                    break;
            }
        }
        /// <summary>
        /// Mirrors RowCount. Only the row header reports its own column count; the header and
        /// footer report the owning worksheet's column count. The non-sheet types give 0, and a
        /// detached model gives 1 for the row header or 500 otherwise.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                var worksheet = this._worksheet;

                if (worksheet != null && !(worksheet.Type == SheetType.Worksheet || worksheet.Type == SheetType.Chart))
                {
                    return 0;
                }
                switch (_modelType)
                {
                    case SelectionMode2.Multiple:
                        return ((worksheet != null)) ? worksheet.RowHeader.ColumnCount : 1;
                }
                return ((worksheet != null)) ? worksheet.ColumnCount : 500;
            }
            set
            {
                SetColumnCount(value, true);
            }
        }

        /// <summary>
        /// For the row-header type, sets the same count on both the area and the wrapped model; for
        /// every other type it does nothing.
        /// </summary>
        void SetColumnCount(int value, bool notifyUI)
        {
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    ((GrapeCity.Spreadsheet.Worksheet)this._worksheet.RowHeader).SetColumnCount(value, notifyUI); model.ColumnCount = value;
                    break;
            }
        }
        /// <summary>
        /// Inserts columns only into the row-header area. For the header and footer nothing
        /// happens, since their column count is the owning sheet's.
        /// </summary>
        internal void AddColumns(int column, int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.RowHeader).InsertColumns(column, count);
                    break;
            }
        }
        /// <summary>
        /// Inserts rows only into the column header or footer area. The row header's rows are the
        /// owning sheet's, so that type is ignored.
        /// </summary>
        internal void AddRows(int row, int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.None:
                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.ColumnHeader).InsertRows(row, count);
                    break;
                case SelectionMode2.Single:
                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.ColumnFooter).InsertRows(row, count);
                    break;
            }
        }
        /// <summary>
        /// Removal follows the same split as insertion: columns only for the row header, rows only
        /// for the header and footer.
        /// </summary>
        internal void RemoveColumns(int column, int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.Multiple:

                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.RowHeader).RemoveColumns(column, count, true);

                    break;
            }
        }
        internal void RemoveRows(int row, int count)
        {
            switch (_modelType)
            {
                case SelectionMode2.None:
                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.ColumnHeader).RemoveRows(row, count, true);
                    break;
                case SelectionMode2.Single:
                    ((GrapeCity.Spreadsheet.ISpreadsheet)this._worksheet.ColumnFooter).RemoveRows(row, count, true);
                    break;
            }
        }
        #region ISheetDataModel Members

        /// <summary>
        /// Both IsRowUsed and IsEmpty ask the area's storage directly, so data held only in the
        /// wrapped model does not count.
        /// </summary>
        public bool IsRowUsed(int row)
        {
            return _subWorksheet.IsRowUsed(true, row);
        }
        public bool IsEmpty()
        {
            return _subWorksheet.IsStorageEmpty(true);
        }
        /// <summary>
        /// Returns null for any index outside the area, including negative ones, instead of passing
        /// it on to the area.
        /// </summary>
        public object GetValue(int row, int column)
        {
            if (row < 0 || column < 0 || row >= _subWorksheet.RowCount || column >= _subWorksheet.ColumnCount)
            {
                return null;
            }
            return _subWorksheet.GetValue(row, column);
        }
        /// <summary>
        /// Once an area is attached, a value outside its bounds is dropped without an event. Before
        /// that, the value goes into the wrapped model and AttachWorksheet later writes it into the
        /// area.
        /// </summary>
        public void SetValue(int row, int column, object value)
        {
            if (_subWorksheet != null)
            {
                if (0 <= row && row < _subWorksheet.RowCount && 0 <= column && column < _subWorksheet.ColumnCount)
                {
                    SetValueInternal(row, column, row, column, value);

                }
            }
            else
            {
                model.SetCellValue(row, column, value, false, null);
            }
        }

        /// <summary>
        /// Both range ends are inclusive. For example, rows 2 through 4 and column 1 alone raise
        /// CellsUpdated for 3 rows and 1 column starting at (2,1).
        /// </summary>
        internal void SetValueInternal(int row, int column, int row2, int column2, object value)
        {
            _subWorksheet.SetValue(row, column, row2, column2, value);
            FireChanged(row, column, row2 - row + 1, column2 - column + 1);

        }

        /// <summary>
        /// Wraps the area's expression together with the owning worksheet, so the reference
        /// resolves against the full sheet. Returns null when the cell has no formula.
        /// </summary>
        public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            GrapeCity.CalcEngine.Expression e = _subWorksheet.GetExpression(row, column);
            if (e != null)
            {
                return new SheetReferenceExpression(e, _worksheet);
            }

            return null;
        }
        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
        }
        /// <summary>
        /// Returns null when the row or column is -1, which elsewhere means a whole column or row.
        /// No formula text is kept for a whole row or column here.
        /// </summary>
        public string GetFormula(int row, int column)
        {
            if (row == -1 || column == -1)
            {
                return null;
            }
            return ((GrapeCity.Spreadsheet.ISpreadsheet)_subWorksheet).GetFormula(row, column);
        }
        /// <summary>
        /// Acts only when there is something to change: the cell already has an expression (array
        /// or not) that must be replaced or removed, or the new text is not empty. Setting null or
        /// an empty string on an empty cell therefore raises no event. With a negative index the
        /// lookup is skipped, and only non-empty text goes on.
        /// </summary>
        public void SetFormula(int row, int column, string value)
        {
            bool hasArrayExpression = false;
            GrapeCity.CalcEngine.Expression tempExpr = null;
            if (row >= 0 && column >= 0)
            {
                tempExpr = _subWorksheet.GetExpression(row, column);
                hasArrayExpression = tempExpr != null ? _subWorksheet.IsArrayExpression(tempExpr) : false;
            }
            if (hasArrayExpression || tempExpr != null || !string.IsNullOrEmpty(value))
                SetFormula(row, column, row, column, value);
        }
        /// <summary>
        /// Treats the cell as a one-cell range and forwards it to the range overload.
        /// </summary>
        public void SetFormula(int row, int column, string value, bool useR1C1, bool clearLoadFormula = true)
        {
            SetFormula(row, column, row, column, value);
           
        }
        /// <summary>
        /// While parsing is suspended the raw indices, -1 included, go to the cache, where -1 marks
        /// a row or column formula. Otherwise -1 is widened to the whole dimension. For example,
        /// row -1 with column 3 to 3 and RowCount 4 sets rows 0 to 3 and raises an event for 4 rows
        /// and 1 column.
        /// </summary>
        internal void SetFormula(int row, int column, int row2, int column2, string value)
        {
            if (suspendFormulaParsing)
            {
                SetFormulaToCache(row, column, row2, column2, value);
                return;
            }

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
            _subWorksheet.SetFormula(row, column, row2, column2, value, false, true);
            FireChanged(row, column, row2 - row + 1, column2 - column + 1);
        }
        /// <summary>
        /// Both clear methods pass the range to the area as given, negative values included, and
        /// raise the default CellsUpdated event for the same numbers.
        /// </summary>
        public void ClearData(int row, int column, int rowCount, int columnCount)
        {
            _subWorksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.Both);
            FireChanged(row, column, rowCount, columnCount);
        }
        public void ClearFormulas(int row, int column, int rowCount, int columnCount)
        {
            _subWorksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.Formatting);
            FireChanged(row, column, rowCount, columnCount);
        }
        private void OnChanged(SheetDataModelEventArgs e)
        {
            if (changed != null)
            {
                changed(this, e);
            }
        }
        /// <summary>
        /// Builds the event arguments only when someone is subscribed. The event type defaults to
        /// CellsUpdated unless the caller names another one.
        /// </summary>
        private void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type = SheetDataModelEventType.CellsUpdated)
        {
            if (changed != null)
            {
                OnChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, type));
            }
        }
        /// <summary>
        /// The Synchronized accessors lock on this instance, so adding and removing handlers from
        /// different threads cannot lose an update to the delegate.
        /// </summary>
        public event SheetDataModelEventHandler Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                changed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                changed -= value;
            }
        }
        /// <summary>
        /// Error-text events are not handled here: subscriptions go straight to the wrapped model,
        /// which raises them itself.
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
        #endregion
        #region ISheetDataModel Members

        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All);
        }

        /// <summary>
        /// When contents are cleared for whole rows (column -1), row error texts are reset as well:
        /// all of them for row -1, or only a range that fits. For example, with 10 rows, row 3 and
        /// count 2 reset rows 3 and 4, while row 9 and count 2 reset nothing. The area must have at
        /// least one row and one column. After the area is cleared, contents in the wrapped model
        /// are cleared too.
        /// </summary>
        internal void Clear(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Content) != 0 && _subWorksheet.RowCount > 0 && _subWorksheet.ColumnCount > 0 && column == -1)
            {
                if (row == -1)
                {
                    model.rowErrorTexts.ResetRange(0, _subWorksheet.RowCount);
                }
                else if (rowCount > 0 && row + rowCount <= _subWorksheet.RowCount)
                {
                    model.rowErrorTexts.ResetRange(row, rowCount);
                }
            }
            _subWorksheet.Clear(row, column, rowCount, columnCount, options);
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Content) != 0)
            {
                model.ClearInternal(row, column, rowCount, columnCount);
            }
        }

        #endregion
        #region ISheetDataModel Members
        /// <summary>
        /// Widens a negative start to the whole dimension. For example, row -1 becomes row 0 with
        /// rowCount equal to RowCount, and column and columnCount are left alone when column is not
        /// negative.
        /// </summary>
        private void RefineRange(ref int row, ref int column, ref int rowCount, ref int columnCount)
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
        /// <summary>
        /// Does the same as the overload above for a source and target pair, and also sets the
        /// matching target start to 0.
        /// </summary>
        private void RefineRange(ref int fromRow, ref int fromColumn, ref int toRow, ref int toColumn, ref int rowCount, ref int columnCount)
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
        #endregion

        /// <summary>
        /// Stores formula text in the wrapped model while parsing is suspended. Which -1 is present
        /// decides the cache: column -1 gives row formulas, row -1 gives column formulas, and
        /// neither gives cell formulas. Each cache is created or grown to at least the current
        /// counts before it is written. For example, rows 2 to 3 with column -1 store (2,-1) and
        /// (3,-1). When both are -1, nothing is stored.
        /// </summary>
        private void SetFormulaToCache(int row, int column, int row2, int column2, string formula)
        {
            //This will reset the existing property to corresponding ReferenceStyle.
            model.ReferenceStyle = this.ReferenceStyle;
            if (row != -1 && column == -1)
            {
                if (model.rowFormulas2 == null)
                {
                    model.rowFormulas2 = new SparseArray2(RowCount);
                }
                else
                {
                    if (model.rowFormulas2.Length < RowCount)
                    {
                        model.rowFormulas2.Length = RowCount;
                    }
                }
                for (int y = row; y <= row2; y++)
                {
                    model.SetFormula(y, column, formula);
                }
            }
            else if (row == -1 && column != -1)
            {
                if (model.columnFormulas3 == null)
                {
                    model.columnFormulas3 = new SparseArray2(ColumnCount);
                }
                else
                {
                    if (model.columnFormulas3.Length < ColumnCount)
                    {
                        model.columnFormulas3.Length = ColumnCount;
                    }
                }
                for (int x = column; x <= column2; x++)
                {
                    model.SetFormula(row, x, formula);
                }
            }
            else if (row != -1 && column != -1)
            {
                if (model.cellFormulas == null)
                {
                    model.cellFormulas = new SparseMatrix(RowCount, ColumnCount);
                }
                else
                {
                    if (model.cellFormulas.Rows < RowCount)
                    {
                        model.cellFormulas.Rows = RowCount;
                    }
                    if (model.cellFormulas.Columns < ColumnCount)
                    {
                        model.cellFormulas.Columns = ColumnCount;
                    }
                }
                for (int y = row; y <= row2; y++)
                {
                    for (int x = column; x <= column2; x++)
                    {
                        model.SetFormula(y, x, formula);
                    }
                }
            }
        }

        /// <summary>
        /// The same as the internal range SetFormula, except that -1 indices are passed to the area
        /// as they are instead of being widened to the whole dimension.
        /// </summary>
        void IExtendedModelSupport.SetFormula(int row, int column, int row2, int column2, string value)
        {
            if (suspendFormulaParsing)
            {
                SetFormulaToCache(row, column, row2, column2, value);
                return;
            }
            _subWorksheet.SetFormula(row, column, row2, column2, value, false, true);
            FireChanged(row, column, row2 - row + 1, column2 - column + 1);
        }

        #region IRangeSupport Members

        /// <summary>
        /// Range insertions and removals from IRangeSupport callers act on the area through the
        /// type-aware methods above. The wrapped model's grids are not shifted.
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

        #endregion
        #region ISheetDataModel Members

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

        /// <summary>
        /// Copy, Move and Swap are passed to the wrapped model. They move the data kept there, such
        /// as notes, tags and error texts; the area's values and formulas stay where they are.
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

        #endregion

        #region ISerializableXml Members

        /// <summary>
        /// Calls the two-argument overload with saveDataSource set to false.
        /// </summary>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            return this.Serialize(w, false);
        }

        /// <summary>
        /// Writes the area through the shared worksheet serializer with this instance as host. Most
        /// host callbacks below write nothing. SerializeModelType adds the modelType attribute that
        /// Deserialize needs when it must create a worksheet.
        /// </summary>
        public bool Serialize(XmlTextWriter w, bool saveDataSource)
        {
            return WorksheetXmlSerializer.WriteSheetXml(this, w, _subWorksheet, saveDataSource);
        }

        /// <summary>
        /// Reads one sheet element with a forward-only loop. The boolean flags record which element
        /// the reader is inside, and row and col carry the current cell, where -1 means a row or
        /// column context. The rows and columns attributes are required, as is modelType when no
        /// worksheet is attached yet; when one is missing, false is returned. Formulas are
        /// collected as text in the cell-formula cache for LoadFormulas. Values, notes, tags and
        /// error texts are stored at once.
        /// </summary>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool loopRead = true;
            bool isSheetName = false;
            bool isColumns = false;
            bool isColumn = false;
            bool isRows = false;
            bool isRow = false;
            bool isCells = false;
            bool isCell = false;
            bool isErrorRows = false;
            bool isErrorRow = false;
            int row = 0;
            int col = 0;
            object obj;

            // Every engine and parser setting changed below is restored in the finally block,
            // including when false is returned early.
            bool oldIgnoreFlag = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            // These start out empty so that the finally block restores only what was actually
            // changed: an early return before the engine is reached leaves fe null and oldRefType
            // without a value.
            GrapeCity.CalcEngine.FormulaEngine fe = null;
            bool oldIsRequiredFullSyntax = false;
            GrapeCity.Spreadsheet.ReferenceStyle? oldRefType = null;
            bool formulaParsingSuspended = false;
            try
            {                
                #region get rows and columns and childnodes
                int rowsCount = 0;
                if (r.MoveToAttribute("rows"))
                {
                    rowsCount = XmlConvert.ToInt32(r.Value);
                }
                else
                {
                    return false;
                }

                int columnsCount = 0;
                if (r.MoveToAttribute("columns"))
                {
                    columnsCount = XmlConvert.ToInt32(r.Value);
                }
                else
                {
                    return false;
                }
                if (_worksheet == null)
                {
                    if (r.MoveToAttribute("modelType"))
                    {
                        _modelType = (SelectionMode2)XmlConvert.ToInt32(r.Value);
                    }
                    else
                        return false;
                    // AttachWorksheet sizes the new area from loadedRowCount and
                    // loadedColumnCount, which are 0 on this path; the two calls below then give
                    // it the counts from the attributes.
                    AttachWorksheet(WorksheetFactory.CreateSizedWorksheet(rowsCount, columnsCount, null, LegacyBehaviors.All));
                }
                SetColumnCount(columnsCount, false);
                SetRowCount(rowsCount, false);
                // Sizes the wrapped grids to the final counts, so that the notes, tags and error
                // texts read below fall inside them.
                model.cellErrorTexts.Columns = model.cellNotes.Columns = model.cellTags.Columns = ColumnCount;
                model.rowErrorTexts.Length = model.cellErrorTexts.Rows = model.cellNotes.Rows = model.cellTags.Rows = RowCount;

                // Formula text is read in full syntax with the invariant culture, whatever the
                // current culture is.
                fe = _worksheet.Workbook.FormulaEngine;
                oldIsRequiredFullSyntax = fe.GetIsRequiredFullSyntax();
                fe.SetIsRequiredFullSyntax(true);
                fe.SetExplicitCulture(CultureInfo.InvariantCulture);
                // The formulas read below are collected while the calculation engine uses the R1C1 reference style.
                oldRefType = _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle;
                _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
                // A new cache sized to the final counts replaces any earlier one. Formula text
                // read below is stored in it through the dataOrFormula alias, while the wrapped
                // model's parsing stays suspended.
                model.cellFormulas = new SparseMatrix(RowCount, ColumnCount);
                model.SuspendFormulaParsing();
                formulaParsingSuspended = true;
                SparseMatrix dataOrFormula = this.model.cellFormulas;

                // Normally the next node is read. After Data or Tag, whose deserializer has
                // already moved the reader on, loopRead is false. The condition then skips one
                // Read, sets the flag back to true and handles the node the reader is already on.
                while (loopRead ? r.Read() : (loopRead = true))
                {
                    #region switch break Element EndElement
                    switch (r.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            {
                                #region isSheetName
                                // A SheetName element with a whitespace attribute, or an empty
                                // one, is skipped; otherwise the flag only marks the element until
                                // its end tag, and the name itself is not read.
                                if (r.Name.Equals("SheetName"))
                                {
                                    if (!r.MoveToAttribute("whitespace"))
                                    {
                                        if (r.IsEmptyElement)
                                        {
                                            continue;
                                        }
                                        isSheetName = true;
                                    }
                                }
                                #endregion
                                #region isRows
                                else if (r.Name.Equals("Rows"))
                                {
                                    isRows = true;
                                }
                                else if (isRows && r.Name.Equals("Row"))
                                {
                                    isRow = true;
                                    if (r.MoveToAttribute("index"))
                                    {
                                        row = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    col = -1;
                                }
                                #endregion
                                #region isErrorRows
                                else if (r.Name.Equals("ErrorRows"))
                                {
                                    isErrorRows = true;
                                }
                                else if (isErrorRows && r.Name.Equals("ErrorRow"))
                                {
                                    // The index attribute is optional here: when it is missing,
                                    // row keeps the value from the previous element. RowErrorText
                                    // is required.
                                    isErrorRow = true;

                                    string errorText = string.Empty;
                                    if (r.MoveToAttribute("Index"))
                                    {
                                        row = XmlConvert.ToInt32(r.Value);
                                    }
                                    if (r.MoveToAttribute("RowErrorText"))
                                    {
                                        errorText = r.Value;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    SetRowErrorText(row, errorText);
                                    col = -1;

                                }
                                #endregion
                                #region iscolumns
                                else if (r.Name.Equals("Columns"))
                                {
                                    isColumns = true;
                                }
                                else if (isColumns && r.Name.Equals("Column"))
                                {
                                    // A Column needs an index attribute; row is set to -1 to mark
                                    // a column context.
                                    isColumn = true;
                                    if (r.MoveToAttribute("index"))
                                    {
                                        col = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                    row = -1;
                                }
                                #endregion
                                #region Cells
                                else if (r.Name.Equals("Cells"))
                                {
                                    isCells = true;
                                }
                                else if (isCells && r.Name.Equals("Cell") && !r.IsEmptyElement)
                                {
                                    isCell = true;
                                    if (r.MoveToAttribute("row") || r.MoveToAttribute("Row"))
                                    {
                                        row = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    if (r.MoveToAttribute("column") || r.MoveToAttribute("Column"))
                                    {
                                        col = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                }
                                #endregion
                                #region isCell
                                #region CalcError
                                else if (isCell && r.Name.Equals("CalcError"))
                                {
                                    // Reads the text node that follows and stores the parsed error
                                    // as the cell value. Text that does not parse is skipped
                                    // without any error.
                                    FarPoint.CalcEngine.CalcError err = null;
                                    r.Read();
                                    if (!FarPoint.CalcEngine.CalcError.TryParse(r.Value, out err))
                                    {
                                        continue;
                                    }
                                    SetValue(row, col, err);
                                }
                                #endregion
                                #region Data
                                else if (isCell && r.Name.Equals("Data"))
                                {
                                    // A missing calculation-engine assembly during deserialization
                                    // makes the value null, so it is skipped. A
                                    // FileNotFoundException for any other file is thrown again.
                                    try
                                    {
                                        obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                    }
                                    catch (FileNotFoundException e)
                                    {
                                        if (e.FileName.Equals("FarPoint.CalcEngine"))
                                        {
                                            obj = null;
                                        }
                                        else
                                        {
                                            throw e;
                                        }
                                    }
                                    if (obj != null)
                                    {
                                        SetValue(row, col, obj);
                                    }

                                    loopRead = false;

                                }
                                #endregion
                                #region Formula
                                else if ((isCell | isColumn | isRow) && r.Name.Equals("Formula"))
                                {

                                    // Stored only when both indices are set, so formulas inside
                                    // Row or Column elements, where one index is -1, are dropped.
                                    if (row >= 0 && col >= 0)
                                    {
                                        dataOrFormula[row, col] = Serializer.DeserializeString(r);
                                    }
                                }
                                #endregion
                                #region ArrayFormula
                                else if ((isCell | isColumn | isRow) && r.Name.Equals("ArrayFormula"))
                                {
                                    // Both block-end attributes and a cell context are required;
                                    // when any of the four indices is -1, false is returned.
                                    int row2 = -1, col2 = -1;
                                    if (r.MoveToAttribute("row2") || r.MoveToAttribute("Row2"))
                                    {
                                        row2 = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    if (r.MoveToAttribute("column2") || r.MoveToAttribute("Column2"))
                                    {
                                        col2 = XmlConvert.ToInt32(r.Value);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                    if (row2 == -1 || col2 == -1 || col == -1 || row == -1)
                                    {
                                        return false;
                                    }
                                    r.MoveToContent();
                                    string commstr = Serializer.DeserializeString(r);
                                    // The entry keeps the block range that LoadFormulas uses. Its
                                    // style comes from the ReferenceStyle getter, which reads the
                                    // calculation engine, and the engine was switched to R1C1
                                    // above, so the entry records R1C1.
                                    dataOrFormula[row, col] = new DefaultSheetDataModel.FormulaEntry(commstr, this.ReferenceStyle, true, new GrapeCity.CalcEngine.RangeReference(row, col, row2, col2));

                                }
                                #endregion
                                #region rcf
                                else if (isCell && r.Name.Equals("rcf"))
                                {
                                    r.MoveToContent();
                                    dataOrFormula[row, col] = DefaultSheetDataModel.FormulaEntry.Empty;
                                    Serializer.DeserializeString(r);
                                }
                                #endregion
                                #region Note
                                else if (isCell && r.Name.Equals("Note"))
                                {
                                    SetNote(row, col, Serializer.DeserializeString(r));
                                }
                                #endregion
                                #region Tag
                                else if (isCell && r.Name.Equals("Tag"))
                                {
                                    // Like Data, the object deserializer moves the reader on, so
                                    // loopRead makes the loop handle the current node before it
                                    // reads again.
                                    obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                    if (obj != null)
                                    {
                                        SetTag(row, col, obj);
                                    }

                                    loopRead = false;

                                }
                                else if (isCell && r.Name.Equals("ErrorText"))
                                {
                                    SetCellErrorText(row, col, Serializer.DeserializeString(r));
                                }
                                #endregion
                                #endregion
                                break;
                            }
                        // Each end tag clears only the flag of the element it closes. row and col
                        // keep their last values until the next element sets them.
                        case System.Xml.XmlNodeType.EndElement:
                            {
                                if (isSheetName && r.Name.Equals("SheetName"))
                                {
                                    isSheetName = false;
                                }
                                else if (isRows && r.Name.Equals("Rows"))
                                {
                                    isRows = false;
                                }
                                else if (isErrorRows && r.Name.Equals("ErrorRows"))
                                {
                                    isErrorRows = false;
                                }
                                else if (isErrorRow && r.Name.Equals("ErrorRow"))
                                {
                                    isErrorRow = false;
                                }
                                else if (isRow && r.Name.Equals("Row"))
                                {
                                    isRow = false;
                                }
                                else if (isColumns && r.Name.Equals("Columns"))
                                {
                                    isColumns = false;
                                }
                                else if (isColumn && r.Name.Equals("Column"))
                                {
                                    isColumn = false;
                                }
                                else if (isCell && r.Name.Equals("Cell"))
                                {
                                    isCell = false;
                                }
                                break;
                            } // XmlNodeType.EndElement
                    } // switch (r.NodeType)
                    #endregion
                }
                #endregion
            }
            finally
            {
                // Restores the formula engine's syntax setting and culture, the calculation
                // engine's reference style, the model's formula parsing and the local-support
                // flag.
                if (fe != null)
                {
                    fe.SetIsRequiredFullSyntax(oldIsRequiredFullSyntax);
                    fe.RestoreDefaultCulture();
                }                    
                if (oldRefType.HasValue)
                {
                    _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle = oldRefType.Value;
                }
                if (formulaParsingSuspended)
                {
                    model.ResumeFormulaParsing();
                }
                Parser.LocalSupport.ignoreLocalSupport = oldIgnoreFlag;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Sets one cell's expression on the given worksheet and removes that cell's cached text,
        /// so LoadFormulas will not parse it again. With a negative index no expression is set.
        /// Volatile cells are triggered after each call unless LoadFormulas is running.
        /// </summary>
        internal void SetExpression(GrapeCity.Spreadsheet.Worksheet worksheet, int row, int column, GrapeCity.CalcEngine.Expression Expr)
        {
            if (row >= 0 && column >= 0)
            {
                worksheet.SetExpression(row, column, row, column, Expr, false, true);
                if (model.cellFormulas != null)
                {
                    model.cellFormulas[row, column] = null;
                }
            }

            if (!loadingFormula)
            {
                worksheet.Workbook.WorkbookSet.CalculationEngine.TriggerVolatileCells();
            }
        }

        #region Others

        /// <summary>
        /// Walks all contents of the area until the enumerator reports -1 as an index. Returns
        /// false on the first object that either says it cannot be written as XML or that the
        /// Serializer cannot handle. Tags and error texts in the wrapped model are then checked the
        /// same way, but only up to the current column count.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                var enumerator = WorksheetExtension.CreateDataEnumerator(_subWorksheet, IncludeContents.All);
                while (true)
                {
                    enumerator.MoveNext();
                    if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                        break;
                    object current = enumerator.Current;
                    if (current is ICanSerializeXml && !((ICanSerializeXml)current).CanSerializeXml)
                    {
                        return false;
                    }
                    else if (!Serializer.CanSerializeObject(current))
                    {
                        return false;
                    }
                }
                int columnCount = ColumnCount;
                if (!CanSerializeCells(model.cellTags, columnCount))
                {
                    return false;
                }
                if (!CanSerializeCells(model.cellErrorTexts, columnCount))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Columns come back in ascending order, so the first one at or past columnCount ends that
        /// row's scan. Rows are not limited. An empty grid returns true.
        /// </summary>
        private static bool CanSerializeCells(SparseMatrix cells, int columnCount)
        {
            int row = cells.FindNextRow(-1);
            while (row != -1)
            {
                int column = cells.FindNextColumn(row, -1);
                while (0 <= column && column < columnCount)
                {
                    object current = cells[row, column];
                    if (current is ICanSerializeXml && !((ICanSerializeXml)current).CanSerializeXml)
                    {
                        return false;
                    }
                    if (!Serializer.CanSerializeObject(current))
                    {
                        return false;
                    }
                    column = cells.FindNextColumn(row, column);
                }
                row = cells.FindNextRow(row);
            }
            return true;
        }

        /// <summary>
        /// The shared serializer writes the sheet data. The ignore flag is written and then reset,
        /// so only the next load sees it.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            WorksheetXmlSerializer.SerializeSheetInfo(this, _subWorksheet, info, context);
            info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheetWhenSerialize);
            info.AddValue("_modelType", _modelType);

            //reset ignoreCreateWorksheet  
            ignoreCreateWorksheetWhenSerialize = false;
        }
        /// <summary>
        /// Loads the counts into both the wrapped model and the loaded fields. It tries the four
        /// cell grids as sparse matrices first and falls back to two-dimensional arrays. Any grid
        /// that is still missing gets an empty one at the loaded size. Values stay in the wrapped
        /// model until AttachWorksheet writes them into a worksheet. The finally block subscribes
        /// Model_Changed and restores the parser flag even when reading throws.
        /// </summary>
        internal SubDefaultSheetDataModel(SerializationInfo info, StreamingContext context)
        {
            model = new DefaultSheetDataModel();

            bool oldIgnoreFlag = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;

            try
            {
                // The version entry must be present: GetInt32 throws SerializationException when
                // it is missing.
                int saveVersion = info.GetInt32("DefaultSheetDataModel_saveVersion");
                _modelType = (SelectionMode2)info.GetValue("_modelType", typeof(SelectionMode2));
                model.RowCount = loadedRowCount = info.GetInt32("rowCount");
                model.ColumnCount = loadedColumnCount = info.GetInt32("columnCount");

                // Clears these references so that a failed read below leaves them null rather than
                // holding values from the default model.
                model.cellFormulas = null; model.aliasNames = null; model.customNameValues = null;
                try
                {
                    model.cellValues = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
                    model.cellFormulas = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
                    model.cellNotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
                    model.cellTags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
                }
                catch (SerializationException)
                {
                    // Load old style saved workbook
                    try
                    {
                        // Reads grids stored as plain arrays. If this fails too, the exception is
                        // swallowed, and grids still null are replaced with empty ones below.
                        model.cellValues = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellValues", typeof(object[,])));
                        model.cellFormulas = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellFormulas", typeof(object[,])));
                        model.cellNotes = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellNotes", typeof(object[,])));
                        model.cellTags = new SparseMatrix(loadedRowCount, loadedColumnCount, (object[,])info.GetValue("cellTags", typeof(object[,])));
                    }
                    catch (SerializationException)
                    {
                    }
                }
                if (model.cellNotes == null)
                {
                    model.cellNotes = new SparseMatrix(loadedRowCount, loadedColumnCount);
                }
                if (model.cellTags == null)
                {
                    model.cellTags = new SparseMatrix(loadedRowCount, loadedColumnCount);
                }
                // Unlike the four grids above, these entries are read without a fallback, so a
                // stream that lacks them fails here. A stored null is replaced with an empty grid.
                model.cellErrorTexts = (SparseMatrix)info.GetValue("cellErrorTexts", typeof(SparseMatrix));
                model.rowErrorTexts = (SparseArray2)info.GetValue("rowErrorTexts", typeof(SparseArray2));
                if (model.cellErrorTexts == null)
                {
                    model.cellErrorTexts = new SparseMatrix(loadedRowCount, loadedColumnCount);
                }
                if (model.rowErrorTexts == null)
                {
                    model.rowErrorTexts = new SparseArray2(loadedRowCount);
                }

                if (model.cellValues == null)
                {
                    model.cellValues = new SparseMatrix(loadedRowCount, loadedColumnCount);
                }

                ignoreCreateWorksheetWhenSerialize = info.GetBoolean("ignoreCreateWorksheet");
                if (!ignoreCreateWorksheetWhenSerialize)
                {
                    this.AttachWorksheet(WorksheetFactory.CreateSizedWorksheet(loadedRowCount, loadedColumnCount, null, LegacyBehaviors.All));
                }
            }
            finally
            {
                model.Changed += new SheetDataModelEventHandler(Model_Changed);
                Parser.LocalSupport.ignoreLocalSupport = oldIgnoreFlag;
            }
        }
        #endregion

        /// <summary>
        /// Copies every value in the area into tableValue. When getValueOnly is false, formulas are
        /// also turned back into text and written to the wrapped model's cell-formula cache, which
        /// is created at the area's size if needed.
        /// </summary>
        void ISerializationHost.CopyDatasFromWorksheet(SparseMatrix tableValue, bool getValueOnly)
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = _subWorksheet;
            WorksheetDataEnumerator dataStorageEnum;

            if (getValueOnly)
            {
                dataStorageEnum = worksheet.CreateDataEnumerator(IncludeContents.Values);
                // This loop ends either when MoveNext returns false or when the enumerator reports
                // a -1 index.
                while (dataStorageEnum.MoveNext())
                {
                    if (dataStorageEnum.ColumnIndex == -1 || dataStorageEnum.RowIndex == -1)
                        break;

                    tableValue[dataStorageEnum.RowIndex, dataStorageEnum.ColumnIndex] = dataStorageEnum.Current;
                }
            }
            else
            {
                dataStorageEnum = worksheet.CreateDataEnumerator(IncludeContents.Values);
                if (model.cellFormulas == null)
                {
                    model.cellFormulas = new SparseMatrix(worksheet.RowCount, worksheet.ColumnCount);
                }
                while (true)
                {
                    dataStorageEnum.MoveNext();
                    if (dataStorageEnum.ColumnIndex == -1 || dataStorageEnum.RowIndex == -1)
                        break;

                    tableValue[dataStorageEnum.RowIndex, dataStorageEnum.ColumnIndex] = dataStorageEnum.Current;

                    GrapeCity.CalcEngine.Expression expression = dataStorageEnum.CurrentExpression;
                    if (expression != null)
                    {
                        model.cellFormulas[dataStorageEnum.RowIndex, dataStorageEnum.ColumnIndex] = worksheet.UnParseScExpression(expression, dataStorageEnum.RowIndex, dataStorageEnum.ColumnIndex);
                    }
                }
            }
        }


        #region Canidate

        /// <summary>
        /// Turns formula text cached in the wrapped model into expressions on the area. It does
        /// nothing while the model's formula loading is suspended. The formula engine's context is
        /// entered at the area's first cell and exited in the finally block. Entries that parse are
        /// removed from the cache. Entries that do not parse, that throw, or that lie outside the
        /// current counts are left in it.
        /// </summary>
        public void LoadFormulas(bool recalculate)
        {
            if (model.FormulaLoadingSuspended)
                return;

            loadingFormula = true;
            GrapeCity.CalcEngine.Expression expression = null;
            object formulaString;
            GrapeCity.Spreadsheet.Worksheet worksheet = _subWorksheet;
            GrapeCity.CalcEngine.FormulaEngine engine = _worksheet.Workbook.FormulaEngine;
            engine.EnterContext(worksheet, 0, 0, false);
            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                model.ParsingSuspendedInternal = false;

                int row, column;
                SparseMatrix delayerdMatrix = null;
                // The delay matrix collects values that must be put back after all formulas are
                // set.
                if (model.cellFormulas != null && model.cellFormulas.UsedRows > 0)        // Delayloaded
                {
                    delayerdMatrix = new SparseMatrix(RowCount, ColumnCount);
                    row = model.cellFormulas.FindNextRow(-1);
                    while (row != -1)
                    {
                        column = -1;
                        column = model.cellFormulas.FindNextColumn(row, -1);
                        while (column != -1)
                        {
                            // Cached entries beyond the current counts are skipped and stay in the
                            // cache.
                            if (row < RowCount && column < ColumnCount)
                            {
                                // Convert to expression
                                try
                                {
                                    if ((formulaString = model.cellFormulas[row, column]) is DefaultSheetDataModel.FormulaEntry)
                                    {
                                        DefaultSheetDataModel.FormulaEntry af = (DefaultSheetDataModel.FormulaEntry)formulaString;
                                        if (!af.isArrayFormula)
                                        {
                                            // An override entry sets no formula. The cell's
                                            // current value is saved to be written back after the
                                            // loop, and the entry is dropped.
                                            if (af.overrideRowColumnFormula)
                                            {
                                                delayerdMatrix[row, column] = worksheet.GetValue(row, column);
                                                model.cellFormulas[row, column] = null;
                                            }
                                            else
                                            {
                                                // The entry's own style decides how its text is
                                                // parsed; for example, an entry read by XML
                                                // Deserialize is parsed as R1C1.
                                                expression = worksheet.ParseFormula(af.formula, row, column, af.referenceStyle == ReferenceStyle.A1, false);
                                                if (expression != null)
                                                {
                                                    SetExpression(worksheet, row, column, expression);
                                                    model.cellFormulas[row, column] = null;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An array formula is kept at the top-left cell of its
                                            // block and set over the whole block, in the style the
                                            // engine parses it in.
                                            GrapeCity.CalcEngine.RangeReference range = af.rangeReference;
                                            expression = worksheet.ParseFormula(af.formula, range.Row, range.Column, af.referenceStyle == ReferenceStyle.A1, false);
                                            // The cache entry is cleared only when the array is
                                            // set successfully. A failure keeps it for a later
                                            // call.
                                            if (expression != null && worksheet.SetFormulaArray(range.Row, range.Column, range.Row2, range.Column2, "=" + worksheet.UnparseFormula(expression, range.Row, range.Column, engine.IsA1Reference), false).Success)
                                            {
                                                model.cellFormulas[row, column] = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Plain text entries get the same parse flag as a non-A1
                                        // FormulaEntry.
                                        formulaString = (string)formulaString;
                                        expression = worksheet.ParseFormula((string)formulaString, row, column, false, false);
                                        if (expression != null)
                                        {
                                            SetExpression(worksheet, row, column, expression);
                                            model.cellFormulas[row, column] = null;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            column = model.cellFormulas.FindNextColumn(row, column);
                        }
                        row = model.cellFormulas.FindNextRow(row);
                    }

                    // A cache with no entries left is dropped, so later checks for pending
                    // formulas see null.
                    if (model.cellFormulas.UsedRows == 0)
                        model.cellFormulas = null;

                }
                // Writes the saved values back now that every formula is set; cells outside the
                // current counts are skipped.
                if (delayerdMatrix != null && delayerdMatrix.UsedRows > 0)
                {
                    row = delayerdMatrix.FindNextRow(-1);
                    while (row != -1)
                    {
                        column = -1;
                        column = delayerdMatrix.FindNextColumn(row, -1);
                        while (column != -1)
                        {
                            if (row < RowCount && column < ColumnCount)
                            {
                                worksheet.SetValue(row, column, delayerdMatrix[row, column]);
                            }
                            column = delayerdMatrix.FindNextColumn(row, column);
                        }
                        row = delayerdMatrix.FindNextRow(row);
                    }
                }

            }
            finally
            {
                engine.ExitContext();
                loadingFormula = false;
            }
        }

        #region Serialization

        /// <summary>
        /// The area writes no custom functions, names, data source, common info or row and column
        /// formulas, and reports save version 0.
        /// </summary>
        GrapeCity.Spreadsheet.Win.FunctionResolver ISerializationHost.GetFunctionResolver()
        {
            return null;
        }
        void ISerializationHost.SerializeCustomFunctions(XmlTextWriter w)
        {
            //Do nothing
        }
        void ISerializationHost.SerializeCustomNames(XmlTextWriter w)
        {
            //Do nothing
        }
        void ISerializationHost.SerializeDataSource(XmlTextWriter w, bool saveDataSource)
        {
            //Do nothing.
        }
        CustomDataManager ISerializationHost.GetSpreadWinDataManager()
        {
            return null;
        }
        void ISerializationHost.SerializeCommonInfo(XmlTextWriter w, ReferenceStyle refStyle)
        {
            //Do Nothing
        }
        void ISerializationHost.SerializeCustomFunctions(SerializationInfo info, StreamingContext context)
        {
            //Do Nothing
        }
        void ISerializationHost.SerializeCustomNames(SerializationInfo info, StreamingContext context)
        {
            //Do Nothing
        }
        void ISerializationHost.SerializeDataSource(SerializationInfo info, StreamingContext context)
        {
            //Do Nothing
        }
        void ISerializationHost.SerializeCommonInfo(SerializationInfo info, StreamingContext context, ReferenceStyle refStyle)
        {
            //Do Nothing
        }
        void ISerializationHost.SerializeRowColumnFormulaForCell(XmlTextWriter w, int row, int column)
        {

        }
        void ISerializationHost.SerializeRowColumnFormulas(SerializationInfo info, StreamingContext context, SparseMatrix saveCellFormulas)
        {

        }
        void ISerializationHost.SerializeRowColumnFormulas(XmlTextWriter w)
        {

        }
        int ISerializationHost.GetSaveVersion()
        {
            return 0;
        }
        #endregion

        /// <summary>
        /// The enumerator walks the area's storage together with the wrapped model, following the
        /// given enumerator type.
        /// </summary>
        internal DefaultSheetDataModel.DefaultSheetDataModelEnumerator CreateEnumerator(DefaultSheetDataModel.DataModelEnumeratorType enumeratorType)
        {
            return new WorksheetDataModel.WorksheetDataModelEnumerator(_subWorksheet, model, enumeratorType);
        }
        #endregion

        /// <summary>
        /// NONE leaves the cell as it is; it does not clear an existing formula. Any other type
        /// sets an aggregation expression built against the owning worksheet.
        /// </summary>
        internal void SetAggregateFormula(int row, int col, AggregationType type)
        {
            if (type != AggregationType.NONE)
            {
                _subWorksheet.SetExpression(row, col, row, col, ExpressionUtils.CreateAggregationExpression(_worksheet, (int)type), false, true);
            }
        }

        #region ICellValueQuery Members
        /// <summary>
        /// Value queries count every kind of content, formulas included. The direct-formula queries
        /// limit the check to formulas.
        /// </summary>
        bool ICellValueQuery.HasCellGotValue(int rowIndex, int columnIndex)
        {
            return this._subWorksheet.HasCellGotData(rowIndex, columnIndex, IncludeContents.All);
        }

        /// <summary>
        /// For the row and column queries, false asks about any data and true, used by the
        /// direct-formula variants, about formulas.
        /// </summary>
        bool ICellValueQuery.HasAnyCellInColumnGotValue(int columnIndex)
        {
            return this._subWorksheet.HasAnyCellInColumnGotData(columnIndex, false);
        }

        bool ICellValueQuery.HasAnyCellInRowGotValue(int rowIndex)
        {
            return this._subWorksheet.HasAnyCellInRowGotData(rowIndex, false);
        }

        bool ICellValueQuery.IsSupportedFindingValueDataUsed()
        {
            return false;
        }
        bool ICellValueQuery.HasCellGotDirectFormula(int rowIndex, int columnIndex)
        {
            return _subWorksheet.HasCellGotData(rowIndex, columnIndex, IncludeContents.Formulas);
        }


        /// <summary>
        /// First and last non-empty row and column come straight from the area's storage; data held
        /// only in the wrapped model is not counted.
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
            return this._subWorksheet.HasAnyCellInColumnGotData(columnIndex, true);
        }

        bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int rowIndex)
        {
            return this._subWorksheet.HasAnyCellInRowGotData(rowIndex, true);
        }

        /// <summary>
        /// Reports no row or column formulas. With parsing active, SetFormula widens a -1 index
        /// into a range of cell formulas.
        /// </summary>
        bool ICellValueQuery.HasColumnGotColumnFormula(int columnIndex)
        {
            return false;
        }

        bool ICellValueQuery.HasRowGotRowFormula(int rowIndex)
        {
            return false;
        }

        /// <summary>
        /// The sorted-list searches pass the index list and position to the area. The value
        /// variants use all contents and the formula variants use formulas only.
        /// </summary>
        int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.All);
        }


        int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.Formulas);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.All);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return this._subWorksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.Formulas);
        }

        #endregion

        #region ISheetDataModel Members

        public bool IsEditable(int row, int column)
        {
            return true;
        }

        #endregion

        #region ISerializationHost Members

        /// <summary>
        /// Hands the wrapped model to callers of the serialization host.
        /// </summary>
        object ISerializationHost.GetExtendModel()
        {
            return model;
        }

        #endregion

        #region ISheetDataModel Members


        /// <summary>
        /// Notes and tags live only in the wrapped model. Row or column changes made through
        /// AddRows and the related methods do not shift them; InsertRowsDirect and the other
        /// *Direct methods do.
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

        #endregion

        #region IErrorTextSupport Members

        /// <summary>
        /// Cell and row error texts are read and written through the wrapped model, which raises
        /// its own error-text events.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Lets other code raise Changed for a range with a chosen event type.
        /// </summary>
        void IModelChangeNotifier.NoitifyModelChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            FireChanged(row, column, rowCount, columnCount, type);
        }

        #region IOptimizedEnumerationSupport2 Members

        /// <summary>
        /// Passes false for the flag, as the other any-data queries do.
        /// </summary>
        int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
        {
            return _subWorksheet.NextNonEmptyDataRow(row, false);
        }

        /// <summary>
        /// Returns false for any row outside the area, with no storage query.
        /// </summary>
        bool IOptimizedEnumerationSupport.IsRowUsed(int row)
        {
            return row >= 0 && row < _subWorksheet.RowCount && _subWorksheet.HasAnyCellInRowGotData(row, false);
        }

        /// <summary>
        /// Row -1 searches for the next non-empty column across the whole area. Otherwise the row
        /// must lie inside the area, and the column must be -1 or inside it; column -1 starts the
        /// search at the first column. Any other input gives -1.
        /// </summary>
        int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
        {
            if (row == -1)
            {
                return _subWorksheet.NextNonEmptyDataColumn(column);
            }
            else if (0 <= row && row < _subWorksheet.RowCount && -1 <= column && column < _subWorksheet.ColumnCount)
            {
                return _subWorksheet.NextNonEmptyDataColumnInRow(row, column, false);
            }
            return -1;
        }
        #endregion

        #region ISuspendFormulaParsing Members

        /// <summary>
        /// Suspending and resuming act on both this model's flag and the wrapped model, so
        /// SetFormula calls here and in the model follow the same state.
        /// </summary>
        void ISuspendFormulaParsing.SuspendFormulaParsing()
        {
            this.suspendFormulaParsing = true;
            this.model.SuspendFormulaParsing();
        }

        void ISuspendFormulaParsing.ResumeFormulaParsing()
        {
            this.suspendFormulaParsing = false;
            this.model.ResumeFormulaParsing();
        }

        #endregion

        /// <summary>
        /// The area has no reference style of its own: the value is the owning calculation
        /// engine's. The enum conversions are direct casts, so the two enums must share values. The
        /// setter raises the wrapped model's ReferenceStyleChanged only when the style actually
        /// changes.
        /// </summary>
        public ReferenceStyle ReferenceStyle
        {
            get
            {
                return (ReferenceStyle)this.ReferenceStyleSC;
            }
            set
            {
                GrapeCity.Spreadsheet.ReferenceStyle scRefStyle = (GrapeCity.Spreadsheet.ReferenceStyle)value;
                if (scRefStyle != this._worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle)
                {
                    this.ReferenceStyleSC = scRefStyle;
                    model.RaiseReferenceStyleChanged();
                }
            }
        }

        /// <summary>
        /// Writes the engine's reference style only when the new value differs, so setting the
        /// current style has no effect.
        /// </summary>
        internal GrapeCity.Spreadsheet.ReferenceStyle ReferenceStyleSC
        {
            get
            {
                return this._worksheet.WorkbookSet.CalculationEngine.ReferenceStyle;
            }
            set
            {
                if (value != this._worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle)
                {
                    this._worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = (GrapeCity.Spreadsheet.ReferenceStyle)value;
                }
            }
        }

        /// <summary>
        /// Written as an invariant-culture integer, which Deserialize reads back with
        /// XmlConvert.ToInt32 when it has to create a worksheet.
        /// </summary>
        void ISerializationHost.SerializeModelType(XmlTextWriter w)
        {
            w.WriteAttributeString("modelType", ((int)_modelType).ToString(CultureInfo.InvariantCulture));
        }
    }
}
