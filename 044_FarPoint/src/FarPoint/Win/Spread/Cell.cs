/*
 * Wraps a single cell or a rectangular block of view cells in a sheet view and reads and writes
 * its value, text and style through the data, style and span models that match its area: the data
 * area, the row header, the column header, the sheet corner or the column footer. Each Get*Model
 * method picks the model from the four area flags. IsValid turns view indexes into model indexes
 * and leaves them in rowField and columnField, which the later model calls read, so it must run
 * before those fields are used. GetStyleModel also resets useExtendData and forceRefresh, and
 * these decide whether style lookups use a worksheet style model, a group model with index
 * mapping, or composite StyleInfo. When the cell is the active cell and a spread view is editing
 * this sheet, Value and Text read from or write to the active editor instead of the data model.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using System.ComponentModel;
using FarPoint.Win.Spread.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Collections;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Cell Design Object
    /// Contains information needed to configure the design of a cell
    /// </summary>
    public partial class Cell
    {
        CellPadding cellPadding;
        /// <summary>
        /// Owning sheet view; every data, style and span model and all view-to-model mapping come
        /// from it.
        /// </summary>
        private protected SheetView sheetView;
        /// <summary>
        /// Top-left view row and column of the block; the single-cell getters (Value get, Text get,
        /// Invalidate's validity check) look only at this corner.
        /// </summary>
        protected int viewrow, viewcolumn;
        /// <summary>
        /// Bottom-right view row and column, inclusive; the single-cell constructor sets them equal
        /// to the top-left corner, giving a 1x1 block.
        /// </summary>
        protected int viewrow2, viewcolumn2;
        /// <summary>
        /// Model row of the view cell last passed to IsValid; it is overwritten on every IsValid
        /// call, even one that returns false.
        /// </summary>
        protected int rowField;
        /// <summary>
        /// Model column written by IsValid together with rowField; the style and data model calls
        /// that follow read the pair.
        /// </summary>
        protected int columnField;
        /// <summary>
        /// Area flags are tested in the order row header, column header, sheet corner, column
        /// footer; the first one set wins, and none set means the data area.
        /// </summary>
        private protected bool rowheader;
        private protected bool columnheader;
        private protected bool sheetCorner;
        private protected bool columnFooter;
        /// <summary>
        /// Created on first access by the Row and Column properties and reused afterwards, since
        /// the block bounds and flags do not change after construction.
        /// </summary>
        private Row rowCache;
        private Column columnCache;
        /// <summary>
        /// Set by GetStyleModelFlags whenever GetStyleModel runs: true when styles resolve through
        /// a worksheet or sub-default style model, directly or as a group's target.
        /// </summary>
        private bool useExtendData;
        /// <summary>
        /// True only when the style model is a targeted GroupStyleModel over a WorksheetStyleModel,
        /// meaning indexes must go through Worksheet.Map and the group's Target supplies the
        /// styles.
        /// </summary>
        private bool forceRefresh;
        /// <summary>
        /// Scratch indexes copied from rowField and columnField and then possibly rewritten in
        /// place by Worksheet.Map before a style lookup.
        /// </summary>
        private int styleRowIndex;
        private int styleColumnIndex;
        private GrapeCity.Spreadsheet.IRange range;

        /// <summary>
        /// Public field hidden from the property grid by Browsable(false) and from editor
        /// completion by EditorBrowsable(Never).
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsInCodeDomSerialize;

        /// <summary>
        /// Builds a new StyledCell on each call over the same sheet view, block bounds and area
        /// flags, passing the given argument straight through.
        /// </summary>
        internal StyledCell GetCellWrapper(IIgnoreSupport ralraNoWrapper)
        {
            return new StyledCell(this.sheetView, this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter, ralraNoWrapper);
        }
        /// <summary>
        /// True when the sheet view has no RalraNo object or its LegacyBehaviors include Style;
        /// DisplayText's get and set use the worksheet text path only when this is false.
        /// </summary>
        private bool HasPerCellStyle
        {
            get
            {
                return sheetView.RalraNo == null || sheetView.RalraNo.LegacyBehaviors.HasFlag(LegacyBehaviors.Style);
            }
        }
        /// <summary>
        /// Delegates to the block constructor with the same row and column as both corners.
        /// </summary>
        internal Cell(SheetView sheetView, int viewrow, int viewcolumn, bool rowheader, bool columnHeader, bool sheetCorner, bool columnFooter)
            : this(sheetView, viewrow, viewcolumn, viewrow, viewcolumn, rowheader, columnHeader, sheetCorner, columnFooter)
        {
        }
        #region ctor
        /// <summary>
        /// Reused buffer for LoadDirectStyle and SaveDirectStyle; LoadDirectStyle resets it before
        /// each fill, so earlier contents do not carry over.
        /// </summary>
        private StyleInfo styleInfo = new StyleInfo();
        /// <summary>
        /// Composite style format fetched by the Text setter; it is passed by ref to StyleBridge to
        /// pull out the editor and formatter.
        /// </summary>
        private GrapeCity.Spreadsheet.StyleFormat styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
        /// <summary>
        /// Stores the bounds and flags without checking them; indexes outside the sheet are caught
        /// later by IsValid, which each accessor calls first.
        /// </summary>
        internal Cell(SheetView sheetView, int viewrow, int viewcolumn, int viewrow2, int viewcolumn2, bool rowheader, bool columnHeader, bool sheetCorner, bool columnFooter)
        {
            this.sheetView = sheetView;
            this.viewrow = viewrow;
            this.viewcolumn = viewcolumn;
            this.viewrow2 = viewrow2;
            this.viewcolumn2 = viewcolumn2;
            this.rowheader = rowheader;
            this.columnheader = columnHeader;
            this.sheetCorner = sheetCorner;
            this.columnFooter = columnFooter;
            // Called for its side effect only: it sets useExtendData and forceRefresh from the
            // area's style model, and the returned model is discarded.
            GetStyleModel();
        }
        #endregion

        #region Locks
        /// <summary>
        /// Notifies the designer that it needs to recalculate and repaint the cell.
        /// </summary>
        public void Invalidate()
        {
            // Raises nothing when the top-left cell does not map inside the data model; header,
            // corner and footer areas notify a change of their whole style model instead of a cell
            // range.
            if (IsValid(viewrow, viewcolumn))
            {
                if (rowheader)
                {
                    sheetView.RaisePropertyChanged("RowHeaderStyleModel");
                }
                else if (columnheader)
                {
                    sheetView.RaisePropertyChanged("ColumnHeaderStyleModel");
                }
                else if (sheetCorner)
                {
                    sheetView.RaisePropertyChanged("SheetCornerStyleModel");
                }
                else if (columnFooter)
                {
                    sheetView.RaisePropertyChanged("ColumnFooterStyleModel");
                }
                else
                {
                    // The counts are inclusive spans, e.g. view rows 2 to 4 and columns 1 to 1
                    // raise a change for 3 rows and 1 column starting at (2, 1).
                    sheetView.RaiseCellChanged(viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1);
                }
            }
        }
        #endregion


        #region get the data model, style model and span model.
        /// <summary>
        /// Returns the data model of the cell's area, chosen with the same flag order as
        /// GetStyleModel and GetSpanModel; it may be null, which IsValid treats as invalid.
        /// </summary>
        protected ISheetDataModel GetDataModel()
        {
            ISheetDataModel dataModel;
            if (rowheader)
            {
                dataModel = sheetView.RowHeaderDataModel;
            }
            else if (columnheader)
            {
                dataModel = sheetView.ColumnHeaderDataModel;
            }
            else if (sheetCorner)
            {
                dataModel = sheetView.SheetCornerDataModel;
            }
            else if (columnFooter)
            {
                dataModel = sheetView.ColumnFooterDataModel;
            }
            else
            {
                dataModel = sheetView.DataModel;
            }
            return dataModel;
        }
        internal SheetView OwningSheetView
        {
            get
            {
                return sheetView;
            }
        }
        /// <summary>
        /// Returns the style model of the cell's area and recomputes useExtendData and forceRefresh
        /// on each call, so those flags always describe the model returned most recently.
        /// </summary>
        internal ISheetStyleModel GetStyleModel()
        {
            ISheetStyleModel styleModel;
            if (rowheader)
            {
                styleModel = sheetView.RowHeaderStyleModel;
            }
            else if (columnheader)
            {
                styleModel = sheetView.ColumnHeaderStyleModel;
            }
            else if (sheetCorner)
            {
                styleModel = sheetView.SheetCornerStyleModel;
            }
            else if (columnFooter)
            {
                styleModel = sheetView.ColumnFooterStyleModel;
            }
            else
            {
                styleModel = sheetView.StyleModel;
            }
            // Later code tests these flags to choose between the WorksheetStyleModel path and the
            // composite StyleInfo path.
            GetStyleModelFlags(styleModel, out useExtendData, out forceRefresh);
            return styleModel;
        }

        /// <summary>
        /// Returns the span model of the cell's area, using the same flag order as the data and
        /// style model getters.
        /// </summary>
        internal ISheetSpanModel GetSpanModel()
        {
            ISheetSpanModel spanModel;
            if (rowheader)
            {
                spanModel = sheetView.RowHeaderSpanModel;
            }
            else if (columnheader)
            {
                spanModel = sheetView.ColumnHeaderSpanModel;
            }
            else if (sheetCorner)
            {
                spanModel = sheetView.SheetCornerSpanModel;
            }
            else if (columnFooter)
            {
                return sheetView.ColumnFooterSpanModel;
            }
            else
            {
                spanModel = sheetView.SpanModel;
            }
            return spanModel;
        }
        #endregion

        #region Check validity of cell.
        /// <summary>
        /// Parameters shadow the fields on purpose, so callers can test any cell of the block; each
        /// call overwrites rowField and columnField for that cell.
        /// </summary>
        protected bool IsValid(int viewrow, int viewcolumn)
        {
            ISheetDataModel dataModel = GetDataModel();
            // Rows of the column header, column footer and sheet corner are used as given; rows of
            // the data area and row header go through the sheet's row mapping, e.g. if view row 5
            // maps to model row 12, rowField becomes 12.
            rowField = columnheader || columnFooter ? viewrow : sheetCorner ? viewrow : sheetView.GetModelRowFromViewRow(viewrow);
            // Columns of the row header and sheet corner are used as given; the data area, column
            // header and column footer columns go through the sheet's column mapping.
            columnField = rowheader ? viewcolumn : sheetCorner ? viewcolumn : sheetView.GetModelColumnFromViewColumn(viewcolumn);
            // Valid means a data model exists and both model indexes lie in the half-open ranges
            // 0..RowCount and 0..ColumnCount; a negative index from mapping fails here.
            if ((dataModel != null) && (0 <= rowField) && (rowField < dataModel.RowCount) && (0 <= columnField) && (columnField < dataModel.ColumnCount))
                return true;
            else
                return false;
        }
        #endregion

        #region update

        /// <summary>
        /// Refreshes one view cell only in the data area, and only when
        /// DefaultSheetStyleModel.HasDifferentCharacterSet reports that the old and new cell types
        /// differ.
        /// </summary>
        private void InvalidateRangeIfStyleChanged(int viewRow, int viewColumn, ICellType oldCellType, ICellType newCellType)
        {
            if (sheetCorner || rowheader || columnheader || columnFooter || sheetView == null) return;
            if (DefaultSheetStyleModel.HasDifferentCharacterSet(oldCellType, newCellType))
                sheetView.RefreshViewsRange(viewRow, viewColumn, 1, 1);
        }

        /// <summary>
        /// Refreshes one view cell of the data area without any condition; for header, corner and
        /// footer cells, or when there is no sheet view, it does nothing.
        /// </summary>
        private void InvalidateRange(int viewRow, int viewColumn)
        {
            if (sheetCorner || rowheader || columnheader || columnFooter || sheetView == null) return;
            sheetView.RefreshViewsRange(viewRow, viewColumn, 1, 1);
        }

        /// <summary>
        /// True for row header and data cells when the sheet view has mapped rows; column header,
        /// column footer and sheet corner cells never count as row-mapped.
        /// </summary>
        private bool IsRowMapped()
        {
            return !this.columnheader && !this.columnFooter && !this.sheetCorner && this.sheetView.HasMappedRow;
        }
        /// <summary>
        /// True for column header, column footer and data cells when the sheet view has mapped
        /// columns; row header and sheet corner cells never count.
        /// </summary>
        private bool IsColumnMapped()
        {
            return !this.rowheader && !this.sheetCorner && this.sheetView.HasMappedColumn;
        }
        private bool IsMapped2()
        {
            return this.IsColumnMapped() || this.IsRowMapped();
        }
        /// <summary>
        /// Reads rowField and columnField, so IsValid must have run for the wanted cell first;
        /// returns int.MinValue when no style id can be found.
        /// </summary>
        private int GetStyleId()
        {
            int styleId = int.MinValue;
            ISheetStyleModel styleModel = this.GetStyleModel();
            var model = styleModel as WorksheetStyleModel;
            styleRowIndex = rowField;
            styleColumnIndex = columnField;
            if (forceRefresh)
            {
                // When forceRefresh is set, GetStyleModelFlags has already proved the model is a
                // targeted GroupStyleModel over a WorksheetStyleModel, so both casts hold.
                model = ((GroupStyleModel)styleModel).Target as WorksheetStyleModel;
                // Mapping runs only for a non-negative row on a mapped group; if Map yields a
                // negative row, the id stays int.MinValue.
                if (styleRowIndex > -1 && ((GroupStyleModel)styleModel).IsMapped())
                {
                    sheetView.Worksheet.Map(ref styleRowIndex, ref styleColumnIndex, styleModel as GroupStyleModel);
                    if (styleRowIndex >= 0)
                        styleId = model.GetStyleId(styleRowIndex, styleColumnIndex);
                }
                else
                {
                    styleId = model.GetStyleId(styleRowIndex, styleColumnIndex);
                }
            }
            else if (model != null)
            {
                styleId = model.GetStyleId(styleRowIndex, styleColumnIndex);
            }
            else
            {
                // Models that are neither worksheet nor sub-default style models, or a null model,
                // leave the id at int.MinValue.
                if (styleModel is SubDefaultSheetStyleModel cacheStyleModel)
                {
                    styleId = cacheStyleModel.GetStyleId(styleRowIndex, styleColumnIndex);
                }
            }
            return styleId;
        }

        /// <summary>
        /// Returns true when the stored number-format data at index must change. numberFormat is
        /// then the data to store, where null means the result equals the default, and oldFormatter
        /// is the replaced formatter. E.g. stored formatter A and new B gives true with a copy
        /// holding B; new A gives false.
        /// </summary>
        internal static bool PrepareNumberFormatExtend(int index, IFormatter formatter, SpreadWorkbook workbook, out WinNumberFormatExtendData numberFormat, out IFormatter oldFormatter)
        {
            oldFormatter = null;
            numberFormat = null;
            ISpreadWinNumberFormatExtendData data;
            if (workbook.TryGetNumberFormatExtendData(index, out data))
            {
                numberFormat = (WinNumberFormatExtendData)data;
                oldFormatter = numberFormat.Formatter;
                if (oldFormatter != formatter)
                {
                    // The change is made on the object returned by CreateCopy, so the instance
                    // held by the workbook is not modified here.
                    numberFormat = numberFormat.CreateCopy();
                    numberFormat.Formatter = formatter;
                    if (numberFormat.IsDefault)
                        numberFormat = null;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // With no stored data, a null formatter means nothing to do, while a non-null one
                // yields new data holding just that formatter.
                if (formatter != null)
                {
                    numberFormat = new WinNumberFormatExtendData();
                    numberFormat.Formatter = formatter;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same contract as PrepareNumberFormatExtend, but for the cell type held as both Editor
        /// and Renderer in the CellStyleInfo at index. Stored data that is absent or of another
        /// type is treated as no entry. E.g. stored editor X with renderer X and new type Y returns
        /// true, with a clone set to Y and oldCellType X.
        /// </summary>
        internal static bool PrepareCellTypeExtend(ICellType cellType, int index, SpreadWorkbook workbook, out CellStyleInfo cellStyle, out ICellType oldCellType)
        {
            SpreadWinExtendData data;
            workbook.TryGetExtendData(index, out data);
            cellStyle = data as CellStyleInfo;
            oldCellType = null;
            if (cellStyle != null)
            {
                IEditor editor = cellStyle.Editor;
                IEditor old = editor;
                // oldCellType is reported only when the stored editor is an ICellType and is the
                // same object as the renderer; otherwise it stays null.
                if (editor is ICellType && old == cellStyle.Renderer)
                    oldCellType = old as ICellType;
                // An update is needed if either slot differs, so a style whose editor and renderer
                // were different objects is rewritten with the new type in both.
                if (cellStyle.Editor != cellType || cellStyle.Renderer != cellType)
                {
                    cellStyle = (CellStyleInfo)cellStyle.CloneInternal();
                    cellStyle.Renderer = cellType;
                    cellStyle.Editor = cellType;
                    // A clone left empty after the change becomes null, which tells the caller the
                    // entry can be dropped.
                    if (cellStyle.IsEmpty)
                        cellStyle = null;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (cellType != null)
                {
                    cellStyle = new CellStyleInfo();
                    cellStyle.Editor = cellType;
                    cellStyle.Renderer = cellType;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extension data of the sheet's worksheet, reached through the sheet view on each access.
        /// </summary>
        private RalraNoWorkbook ExtendDataStore
        {
            get
            {
                return sheetView.Worksheet.Data;
            }
        }

        /// <summary>
        /// Sets both flags to false by default. A worksheet or sub-default model gives (true,
        /// false), a group model targeting a worksheet model gives (true, true), and any other
        /// model gives (false, false).
        /// </summary>
        internal static void GetStyleModelFlags(ISheetStyleModel styleModel, out bool hasCustomStyle, out bool hasCustomStyleGroup)
        {
            hasCustomStyle = hasCustomStyleGroup = false;
            if (styleModel is WorksheetStyleModel || styleModel is SubDefaultSheetStyleModel)
            {
                hasCustomStyle = true;
            }
            else if (styleModel is GroupStyleModel)
            {
                var styleGroupModel = styleModel as GroupStyleModel;
                if (styleGroupModel.IsTargetted() && styleGroupModel.Target is WorksheetStyleModel)
                    hasCustomStyle = hasCustomStyleGroup = true;
            }
        }

        /// <summary>
        /// Fills styleInfo with only the cell's own style, not the composite one, at rowField and
        /// columnField; it relies on IsValid having set those indexes.
        /// </summary>
        private void LoadDirectStyle()
        {
            ISheetStyleModel styleModel = this.GetStyleModel();
            styleInfo.Reset();
            styleModel.GetDirectInfo(this.rowField, this.columnField, styleInfo);
        }

        /// <summary>
        /// Writes back only when there is something to store or an existing direct style to
        /// replace, so an empty StyleInfo is never written to a cell that had none; passing null
        /// probes for existing info.
        /// </summary>
        private void SaveDirectStyle()
        {
            ISheetStyleModel styleModel = this.GetStyleModel();
            if (!styleInfo.IsEmpty || styleModel.GetDirectInfo(this.rowField, this.columnField, null) != null) styleModel.SetDirectInfo(this.rowField, this.columnField, styleInfo);
        }

        /// <summary>
        /// Column object for the block's column span and area; the first instance is cached and
        /// returned from then on.
        /// </summary>
        [Browsable(false)]
        [FpDescriptionAttribute("Cell.Column")]
        public FarPoint.Win.Spread.Column Column
        {
            get
            {
                if (columnCache == null)
                    columnCache = new Column(this.sheetView, this.viewcolumn, this.viewcolumn2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter);
                return columnCache;
            }
        }

        /// <summary>
        /// Row object for the block's row span and area, created on first access and reused after
        /// that.
        /// </summary>
        [Browsable(false)]
        [FpDescriptionAttribute("Cell.Row")]
        public FarPoint.Win.Spread.Row Row
        {
            get
            {
                if (rowCache == null)
                    rowCache = new Row(this.sheetView, this.viewrow, this.viewrow2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter);
                return rowCache;
            }
        }

        /// <summary>
        /// Returns the Cells collection of the area this cell belongs to, using the same flag order
        /// as the model getters.
        /// </summary>
        [Browsable(false)]
        [FpDescriptionAttribute("Cell.Parent")]
        public Cells Parent
        {
            get
            {
                if (rowheader)
                    return sheetView.RowHeader.Cells;
                if (columnheader)
                    return sheetView.ColumnHeader.Cells;
                if (sheetCorner)
                    return sheetView.SheetCorner.Cells;
                if (columnFooter)
                    return sheetView.ColumnFooter.Cells;
                return sheetView.Cells;
            }
        }

        /// <summary>
        /// Reads only the top-left cell and returns null when it is invalid. For the active data
        /// cell while any spread view is editing this sheet, the editor's current value replaces
        /// the stored one, so edits not yet committed are visible.
        /// </summary>
        [Browsable(false)]
        [FpDescriptionAttribute("Cell.Value")]
        public object Value
        {
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    ISheetDataModel dataModel = GetDataModel();
                    object dataVal = dataModel.GetValue(rowField, columnField);
                    if (!rowheader && !columnheader && !sheetCorner && (!columnFooter && (this.sheetView.ActiveRowIndex == this.viewrow) && (this.sheetView.ActiveColumnIndex == this.viewcolumn)))
                    {
                        IEditor editor = null;
                        ISheetStyleModel styleModel = GetStyleModel();
                        // Worksheet path: the editor comes from the composite style format at the
                        // style indexes, which are first remapped through the group model when
                        // forceRefresh is set.
                        if (useExtendData)
                        {
                            styleRowIndex = rowField;
                            styleColumnIndex = columnField;
                            WorksheetStyleModel wsModel;
                            if (forceRefresh)
                            {
                                sheetView.Worksheet.Map(ref styleRowIndex, ref styleColumnIndex, styleModel as GroupStyleModel);
                                wsModel = (styleModel as GroupStyleModel).Target as WorksheetStyleModel;
                            }
                            else
                            {
                                wsModel = styleModel as WorksheetStyleModel;
                            }

                            if (wsModel != null)
                            {
                                GrapeCity.Spreadsheet.StyleFormat format = wsModel.GetCompositeStyleFormat(styleRowIndex, styleColumnIndex, -1, true, false);
                                editor = StyleBridge.GetEditor(ref format);
                            }
                        }
                        else
                        {
                            // Composite path: the editor is taken from the merged StyleInfo at the
                            // model indexes.
                            StyleInfo info = new StyleInfo();
                            styleModel.GetCompositeInfo(rowField, columnField, -1, info);
                            if (info != null)
                                editor = info.Editor;
                        }

                        if (editor != null)
                        {
                            // Any spread view in edit mode on this sheet switches the result to
                            // the editor value; the editor is the cell's styled editor, not one
                            // taken from the view.
                            foreach (SpreadView spreadView in sheetView.SpreadViews)
                            {
                                if (spreadView.EditMode && this.sheetView == spreadView.EditingSheetView)
                                {
                                    dataVal = editor.GetEditorValue();
                                }
                            }
                        }
                    }

                    return dataVal;
                }
                return null;
            }
            // Writes every valid cell of the block, except that header and footer sub-default
            // models without view indexes take the whole block in one SetValueInternal call.
            set
            {
                // During sheet initialization an assignment to a cell that already has a formula
                // is ignored, leaving the formula in place.
                if (sheetView.isInitializing && !String.IsNullOrEmpty(this.Formula))
                    return;
                ISheetDataModel dataModel = GetDataModel();
                SubDefaultSheetDataModel sdModel = null;
                // The sub-default model is used only for column header, row header and column
                // footer cells; sheet corner cells always go through the general data model.
                if (columnheader || rowheader || columnFooter)
                    sdModel = dataModel as SubDefaultSheetDataModel;
                if (sdModel == null || sheetView.HasViewIndexes)
                {
                    IEditor editor = null;
                    ISheetStyleModel styleModel = GetStyleModel();
                    // Resolved once before the loops; with forceRefresh the worksheet model is the
                    // group's target.
                    var model = forceRefresh ? (styleModel as GroupStyleModel).Target as WorksheetStyleModel : styleModel as WorksheetStyleModel;
                    for (int i = this.viewrow; i <= this.viewrow2; i++)
                    {
                        for (int j = this.viewcolumn; j <= this.viewcolumn2; j++)
                        {
                            // IsValid refreshes rowField and columnField for cell (i, j) before
                            // they are used below; invalid cells are skipped.
                            if (IsValid(i, j))
                            {
                                if (sdModel != null)
                                {
                                    sdModel.SetValue(rowField, columnField, value);
                                }
                                else
                                {

                                    // For the active data cell while a view edits this sheet, the
                                    // value goes into the editor, the editing control is marked
                                    // modified, and the setter returns at once, so the data model
                                    // and the rest of the block are not written.
                                    if (!rowheader && !columnheader && !sheetCorner && (!columnFooter && (this.sheetView.ActiveRowIndex == i) && (this.sheetView.ActiveColumnIndex == j)))
                                    {
                                        foreach (SpreadView spreadView in sheetView.SpreadViews)
                                        {
                                            if (spreadView.EditMode && this.sheetView == spreadView.EditingSheetView)
                                            {
                                                if (useExtendData)
                                                {
                                                    styleRowIndex = rowField;
                                                    styleColumnIndex = columnField;
                                                    if (forceRefresh)
                                                    {
                                                        sheetView.Worksheet.Map(ref styleRowIndex, ref styleColumnIndex, styleModel as GroupStyleModel);
                                                    }
                                                    if (model != null)
                                                    {
                                                        GrapeCity.Spreadsheet.StyleFormat format = model.GetCompositeStyleFormat(styleRowIndex, styleColumnIndex, -1, true, false);
                                                        editor = StyleBridge.GetEditor(ref format);
                                                    }
                                                    else
                                                        editor = null;
                                                }
                                                else
                                                {
                                                    StyleInfo info = new StyleInfo();
                                                    // Alternating-row index comes from the view row,
                                                    // e.g. with AltRowCount 2 view row 5 uses 5 % 2 = 1.
                                                    styleModel.GetCompositeInfo(rowField, columnField, i % styleModel.AltRowCount, info);
                                                    if (info != null)
                                                        editor = info.Editor;
                                                }
                                                if (editor != null)
                                                {
                                                    editor.SetEditorValue(value);
                                                    if (spreadView.EditingControl is GeneralEditor)
                                                        ((GeneralEditor)spreadView.EditingControl).SetDirty(true);
                                                    else if (spreadView.EditingControl is TextBoxBase)
                                                        ((TextBoxBase)spreadView.EditingControl).Modified = true;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    // No editor took the value, so it is stored in the data model
                                    // at the cell's model indexes.
                                    dataModel.SetValue(rowField, columnField, value);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Passes view indexes rather than model indexes, covering the whole block in
                    // one call.
                    sdModel.SetValueInternal(viewrow, viewcolumn, viewrow2, viewcolumn2, value);
                }
            }

        }

        /// <summary>
        /// For an AggregationDataModel this returns the base value's string, or empty for null,
        /// instead of the aggregated display; for any other model, or an invalid cell, it returns
        /// Text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [ToolboxItem(false)]
        public string RealText
        {
            get
            {
                ISheetDataModel dataModel = GetDataModel();
                if (IsValid(viewrow, viewcolumn) && dataModel is AggregationDataModel)
                {
                    object value = ((AggregationDataModel)dataModel).GetBaseValue(rowField, columnField);
                    if (value == null)
                        return String.Empty;
                    return value.ToString();
                }
                return Text;
            }
        }

        /// <summary>
        /// Text forwards both ways to the virtual DisplayText.
        /// </summary>
        [FpDescriptionAttribute("Cell.Text")]
        [ReadOnly(false)]
        /// <summary>
        /// Gets or sets the text of the cell.
        /// </summary>
        public string Text
        {
            get
            {
                return DisplayText;
            }
            set
            {
                DisplayText = value;
            }
        }

        /// <summary>
        /// Returns the displayed text of the top-left cell, never null. The worksheet path applies
        /// when useExtendData is set and HasPerCellStyle is false; otherwise the stored value is
        /// formatted with the cell's formatter.
        /// </summary>
        internal virtual string DisplayText
        {
            get
            {
                string text = null;
                bool displayingText;
                if (IsValid(viewrow, viewcolumn))
                {
                    // Only data-area cells get editor and formatter handling; header, corner and
                    // footer cells show their stored text.
                    displayingText = !rowheader && !columnheader && !sheetCorner && !columnFooter;
                    if (useExtendData && !HasPerCellStyle)
                    {
                        if (displayingText)
                        {
                            {
                                {
                                    ISheetDataModel dataModel = GetDataModel();
                                    // Only the active cell can show editor text; other cells read
                                    // the worksheet text directly.
                                    if (sheetView.ActiveRowIndex == viewrow && sheetView.ActiveColumnIndex == viewcolumn)
                                    {
                                        bool hasEditcontrol = false;
                                        foreach (SpreadView s in sheetView.SpreadViews)
                                        {
                                            if (s.EditMode && this.sheetView == s.EditingSheetView)
                                            {
                                                hasEditcontrol = true;
                                                // The first view editing this sheet decides: an
                                                // ICellEditor control supplies its text at once; any
                                                // other control breaks out and falls back to the
                                                // cell's editor below.
                                                ICellEditor editingControl = s.EditingControl as ICellEditor;
                                                if (editingControl == null)
                                                    break;
                                                text = editingControl.Text;
                                                return text ?? string.Empty;
                                            }
                                        }
                                        if (hasEditcontrol)
                                        {
                                            IEditor editor = null;
                                            IFormatter formatter = null;
                                            ISheetStyleModel styleModel = this.GetStyleModel();
                                            GetEditorAndFormatter(styleModel, displayingText, out editor, out formatter);
                                            if (editor != null)
                                            {
                                                // An edit-based cell type with a live edit control
                                                // reports that control's text; otherwise the editor
                                                // value is formatted.
                                                if (editor is EditBaseCellType && ((EditBaseCellType)editor).EditControl != null)
                                                {
                                                    text = ((Control)((EditBaseCellType)editor).EditControl).Text;
                                                }
                                                else
                                                {
                                                    object editorValue = editor.GetEditorValue();
                                                    if (editorValue != null)
                                                    {
                                                        // Calculation errors are converted by
                                                        // CalcValueHelper.MapError before formatting, so the
                                                        // shown text comes from the mapped value.
                                                        if (editorValue is CalcError)
                                                        {
                                                            CalcError calcError = (CalcError)editorValue;
                                                            editorValue = CalcValueHelper.MapError(calcError);
                                                        }
                                                        // Under a GroupDataModel the value's ToString is
                                                        // used and the formatter is skipped.
                                                        if (!(dataModel is GroupDataModel))
                                                        {

                                                            if (formatter != null)
                                                                text = formatter.Format(editorValue);
                                                            else
                                                                text = editorValue.ToString();
                                                        }
                                                        else
                                                            text = editorValue.ToString();
                                                    }
                                                }
                                                if (text == null)
                                                    return string.Empty;
                                                return text;

                                            }
                                        }
                                    }
                                    GroupDataModel gdm = dataModel as GroupDataModel;
                                    if (gdm != null)
                                    {
                                        // GetIndex turns the group row into a worksheet row; a
                                        // negative result means there is none, and the group
                                        // model's own value is shown instead.
                                        int realRow = gdm.GetIndex(rowField);
                                        if (realRow >= 0)
                                        {
                                            return ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[realRow, columnField].Text;
                                        }
                                        else
                                        {
                                            object value = gdm.GetValue(rowField, columnField);
                                            if(value !=null)
                                            return value.ToString();
                                            return "";
                                        }
                                    }
                                    // Plain case: the worksheet cell's text at the model indexes.
                                    return ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[rowField, columnField].Text;
                                }
                            }
                        }
                        else
                        {
                            // Header and footer cells read text from the matching worksheet header
                            // or footer; sheet corner cells fall through and return an empty
                            // string.
                            if (this.rowheader)
                                return ((GrapeCity.Spreadsheet.IRowHeader)sheetView.Worksheet.RowHeader).Cells[this.rowField, this.columnField].Text;
                            else if (this.columnheader)
                                return ((GrapeCity.Spreadsheet.IColumnHeader)sheetView.Worksheet.ColumnHeader).Cells[this.rowField, this.columnField].Text;
                            else if (this.columnFooter)
                                return ((GrapeCity.Spreadsheet.IColumnFooter)sheetView.Worksheet.ColumnFooter).Cells[this.rowField, this.columnField].Text;
                        }
                        return "";
                    }
                    else
                    {
                        ISheetDataModel dataModel = GetDataModel();
                        {
                            {
                                IEditor editor = null;
                                {
                                    IFormatter formatter = null;
                                    {
                                        // Formatter path: starts from the stored value, which an
                                        // active editor may replace below.
                                        object val = dataModel.GetValue(rowField, columnField);
                                        {
                                            bool customFormatInfo = false;
                                            {
                                                ISheetStyleModel styleModel = this.GetStyleModel();
                                                if (displayingText && this.sheetView.ActiveRowIndex == viewrow && this.sheetView.ActiveColumnIndex == viewcolumn)
                                                {
                                                    // customFormatInfo records that the editor and
                                                    // formatter were already fetched, so they are not
                                                    // fetched a second time before formatting.
                                                    GetEditorAndFormatter(styleModel, displayingText, out editor, out formatter);
                                                    customFormatInfo = true;
                                                    if (editor != null)
                                                    {
                                                        foreach (SpreadView s in sheetView.SpreadViews)
                                                        {
                                                            if (s.EditMode && this.sheetView == s.EditingSheetView)
                                                            {
                                                                // An edit-based cell type with a live control
                                                                // returns the control's text unformatted; otherwise
                                                                // the editor value is formatted like a stored value.
                                                                if (editor is EditBaseCellType && ((EditBaseCellType)editor).EditControl != null)
                                                                {
                                                                    text = ((Control)((EditBaseCellType)editor).EditControl).Text;
                                                                    return text ?? string.Empty;
                                                                }

                                                                val = editor.GetEditorValue();
                                                            }
                                                        }
                                                    }
                                                }
                                                if (val != null)
                                                {
                                                    if (val is GrapeCity.CalcEngine.CalcError)
                                                    {
                                                        GrapeCity.CalcEngine.CalcError calcError = (GrapeCity.CalcEngine.CalcError)val;
                                                        val = CalcValueHelper.MapError(calcError);
                                                    }
                                                    // Values under a GroupDataModel use ToString; all
                                                    // others use the cell's formatter when one exists.
                                                    if (!(dataModel is GroupDataModel))
                                                    {
                                                        if (!customFormatInfo)
                                                            this.GetEditorAndFormatter(styleModel, displayingText, out editor, out formatter);
                                                        if (formatter != null)
                                                            text = formatter.Format(val);
                                                        else
                                                            text = val.ToString();
                                                    }
                                                    else
                                                        text = val.ToString();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (text == null)
                    return string.Empty;
                return text;
            }
            // An empty string is turned into null before storing, so assigning "" clears the cell
            // instead of storing empty text.
            set
            {
                ISheetDataModel dataModel = GetDataModel();

                if (value != null)
                {
                    if (value.Length == 0)
                        value = null;
                }
                if (dataModel != null)
                {
                    object val;
                    ISheetStyleModel styleModel = this.GetStyleModel();
                    WorksheetStyleModel wsModel;
                    IFormatter formatter = null;
                    // Worksheet text path: only for valid data-area cells in the worksheet style
                    // mode whose row IsRowOutsideGroup does not exclude; all other cases use the
                    // general path below.
                    if (useExtendData && !HasPerCellStyle && !rowheader && !columnheader && !columnFooter && !sheetCorner && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
                    {
                        wsModel = styleModel as WorksheetStyleModel;
                        ICellEditor cellEditor = null;
                        // The first view editing this sheet supplies the ICellEditor that mirrors
                        // the new text, if it has one.
                        foreach (SpreadView s in sheetView.SpreadViews)
                        {
                            if (s.EditMode && this.sheetView == s.EditingSheetView)
                            {
                                cellEditor = s.EditingControl as ICellEditor;
                                break;
                            }
                        }
                        // With view indexes, the text goes to model indexes: TrySetParsedValue is
                        // tried first, and the range's Text is set only when it reports false.
                        if (sheetView.HasViewIndexes)
                        {
                            for (int i = viewrow; i <= viewrow2; i++)
                            {
                                for (int j = viewcolumn; j <= viewcolumn2; j++)
                                {
                                    if (IsValid(i, j))
                                    {
                                        if (!TrySetParsedValue(dataModel, value, wsModel, this.rowField, this.columnField))
                                            GetStyleRange(rowField, columnField, rowField, columnField).Text = value;
                                        if (cellEditor != null)
                                            cellEditor.SetValue(value);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without view indexes, view and model indexes match, so each cell
                            // gets the range text and then a parse attempt; the editor is updated
                            // once before the loops.
                            if (cellEditor != null)
                                cellEditor.SetValue(value);
                            for (int i = viewrow; i <= viewrow2; i++)
                            {
                                for (int j = viewcolumn; j <= viewcolumn2; j++)
                                {

                                    GetStyleRange(i, j, i, j).Text = value;
                                    TrySetParsedValue(dataModel, value, wsModel, i, j);
                                }
                            }
                        }
                        return;
                    }

                    IEditor oldEditor = null;
                    // Resolved once; with forceRefresh the group's target worksheet model supplies
                    // the composite formats.
                    WorksheetStyleModel model = forceRefresh ? (styleModel as GroupStyleModel).Target as WorksheetStyleModel : styleModel as WorksheetStyleModel;

                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        for (int j = viewcolumn; j <= viewcolumn2; j++)
                        {
                            if (IsValid(i, j))
                            {
                                val = value;
                                // Finds the cell's current editor and formatter, through the
                                // composite style format in worksheet mode or through merged
                                // StyleInfo otherwise.
                                if (useExtendData && model != null)
                                {
                                    styleRowIndex = rowField;
                                    styleColumnIndex = columnField;
                                    if (forceRefresh)
                                    {
                                        sheetView.Worksheet.Map(ref styleRowIndex, ref styleColumnIndex, styleModel as GroupStyleModel);
                                    }
                                    if (model != null)
                                    {
                                        styleFormat = model.GetCompositeStyleFormat(styleRowIndex, styleColumnIndex, -1, true, false);
                                        oldEditor = StyleBridge.GetEditor(ref styleFormat);
                                        formatter = StyleBridge.GetFormatter(ref styleFormat);
                                    }
                                    else
                                    {
                                        oldEditor = null;
                                        formatter = null;
                                    }
                                }
                                else
                                {
                                    StyleInfo info = new StyleInfo();
                                    styleModel.GetCompositeInfo(rowField, columnField, i % styleModel.AltRowCount, info);
                                    if (info != null)
                                    {
                                        formatter = info.Formatter;
                                        oldEditor = info.Editor;
                                    }
                                }
                                // A formatter that reports Text as unsupported stops the whole
                                // setter, leaving this and all later cells of the block unchanged.
                                if (formatter != null && formatter is IPropertyAllowedSupport && !((IPropertyAllowedSupport)formatter).IsPropertySupported("Text"))
                                    return;
                                // Only non-empty text with a formatter is parsed; otherwise the
                                // raw string, or null, is stored.
                                if (value != null && value.Length > 0 && formatter != null)
                                {

                                    // While initializing, the text is stored unparsed and the 1x1
                                    // view range is added to sheetView.customRenderers, which is
                                    // created the first time it is needed.
                                    if (sheetView.isInitializing)
                                    {
                                        if (sheetView.customRenderers == null)
                                        {
                                            sheetView.customRenderers = new ArrayList();
                                        }
                                        sheetView.customRenderers.Add(new FarPoint.Win.Spread.Model.CellRange(i, j, 1, 1));
                                    }
                                    else
                                    {
                                        // The formatter's parse format for the cell is saved and
                                        // cleared before Parse. Afterwards the format Parse left
                                        // on the formatter moves to the style model and the saved
                                        // one goes back on the formatter. E.g. saved F0 and Parse
                                        // leaves F1: the model gets F1 and the formatter gets F0
                                        // again.
                                        string oldParseFormatSheet = String.Empty;
                                        IFormatProvider oldFormatProviderSheet = null;
                                        if (formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport iFormatter = ((IParseFormatSupport)formatter);
                                            iFormatter.GetParseFormat(rowField, columnField, ref oldParseFormatSheet, ref oldFormatProviderSheet);
                                            iFormatter.SetParseFormat(rowField, columnField, String.Empty, null);
                                        }
                                        val = formatter.Parse(value);
                                        if (formatter is IParseFormatSupport && styleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport iFormatter = ((IParseFormatSupport)formatter);
                                            IParseFormatSupport iModel = ((IParseFormatSupport)styleModel);
                                            String oldParseFormat = String.Empty;
                                            IFormatProvider oldFormatProvider = null;
                                            iFormatter.GetParseFormat(rowField, columnField, ref oldParseFormat, ref oldFormatProvider);
                                            iFormatter.SetParseFormat(rowField, columnField, oldParseFormatSheet, oldFormatProviderSheet);
                                            iModel.SetParseFormat(rowField, columnField, oldParseFormat, oldFormatProvider);
                                        }
                                        else if (styleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport iModel = ((IParseFormatSupport)styleModel);
                                            iModel.SetParseFormat(rowField, columnField, String.Empty, null);
                                        }
                                    }
                                }
                                // For the active data cell while a view edits this sheet, the
                                // parsed value goes into the editor and the control is marked
                                // modified; the setter then returns without writing the data
                                // model.
                                if (!rowheader && !columnheader && !sheetCorner && !columnFooter)
                                { if (oldEditor != null && sheetView.ActiveRowIndex == i && sheetView.ActiveColumnIndex == j)
                                    {
                                        foreach (SpreadView spreadView in sheetView.SpreadViews)
                                        {
                                            if (spreadView.EditMode && spreadView.EditingSheetView == this.sheetView)
                                            {
                                                oldEditor.SetEditorValue(val);
                                                if (spreadView.EditingControl is GeneralEditor)
                                                    ((GeneralEditor)spreadView.EditingControl).SetDirty(true);
                                                else if (spreadView.EditingControl is TextBoxBase)
                                                    ((TextBoxBase)spreadView.EditingControl).Modified = true;
                                                return;
                                            }
                                        }
                                    }
                                }
                                // Stores the parsed value, or the raw text or null when no parse
                                // happened, at the model indexes set by IsValid for (i, j).
                                dataModel.SetValue(rowField, columnField, val);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
