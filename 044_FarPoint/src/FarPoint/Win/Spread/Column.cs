/*
 * Column is a handle over an inclusive range of view columns, viewcolumn..viewcolumn2, in one area
 * of a SheetView: the data area, row header, column header, sheet corner or column footer, chosen
 * by four flags, with -1..-1 standing for the whole-sheet default. It keeps almost no state of its
 * own. Getters map the first view index to a model index and read that area's axis, data or style
 * model, while setters walk the whole range and map and write each view index separately. Style
 * properties follow one of three routes picked by _usesExtendStyle and LegacyStyle: the per-column
 * StyleInfo record (UpdateStyleModel, change _sInfo, CommitStyleModel), extend data keyed by a
 * style id from GetStyleIdOrColumn, or range writes on the area's worksheet. TryMapModelColumn
 * leaves its result in the shared _modelColumn field, and GetStyleIdOrColumn, UpdateStyleModel and
 * the model calls all read that field, so each of them must run after the mapping for the column
 * being handled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using SpreadWinExtendData = GrapeCity.Spreadsheet.Win.SpreadWinExtendData;
using ISpreadWinNumberFormatExtendData = GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData;
using SCStyleExtensions = GrapeCity.Spreadsheet.Win.SCStyleExtensions;

namespace FarPoint.Win.Spread
{
    /// <summary>Represents a single column in the sheet.</summary>
    public class Column
    {
        /// <summary>
        /// Bit values that tell the style update calls (ApplyExtendDataByView,
        /// Cell.NotifyStyleChanged and FlagExtendDataModifier) which attribute a write touches.
        /// Each named attribute is a distinct power of two, so values can be combined with bitwise
        /// OR. All is -1, which has every bit set. Several Reset methods (back color, fore color,
        /// border, cell type, locked, font and the alignments) pass All instead of a single
        /// attribute.
        /// </summary>
        private static class StyleFlags
        {
            internal const int All = -1;
            internal const int BackColor = 1;
            internal const int ForeColor = 2;
            internal const int HorizontalAlignment = 4;
            internal const int VerticalAlignment = 8;
            internal const int Font = 16;
            internal const int Border = 32;
            internal const int Editor = 64;
            internal const int Renderer = 128;
            /// <summary>
            /// NumberFormat marks the formatter half of a write. ApplyFormatter and the legacy
            /// cell-type setter use it when only the number-format extend data changes.
            /// </summary>
            internal const int NumberFormat = 256;
            internal const int Locked = 512;
            internal const int ParentStyleName = 1024;
            internal const int TabStop = 4096;
            internal const int NoteIndicatorColor = 8192;
            internal const int CanFocus = 16384;
            internal const int VisualStyles = 32768;
            internal const int TextIndent = 65536;
            internal const int NoteIndicatorSize = 131072;
            internal const int CellPadding = 262144;
            internal const int NoteIndicatorPosition = 524288;
            internal const int ImeMode = 1048576;
            internal const int ImeSentenceMode = 2097152;
            internal const int InputScope = 4194304;
            internal const int LockBackColor = 8388608;
            internal const int LockForeColor = 16777216;
            internal const int LockFont = 33554432;
            /// <summary>
            /// CellType marks the editor-and-renderer half of a cell-type write. It is kept
            /// separate from NumberFormat, so the two halves can be applied as two steps against
            /// two style ids.
            /// </summary>
            internal const int CellType = 67108864;
        }

        /// <summary>
        /// Sheet that owns this column. Every model, worksheet, event and workbook call goes
        /// through it. Only the two invalidation helpers check it for null; every other member
        /// assumes it is set.
        /// </summary>
        internal SheetView OwnerSheet;
        /// <summary>
        /// First view index of the range. It is -1 for an unwidened whole-sheet column, and 0 once
        /// the constructor has widened a whole-sheet column to every data column.
        /// </summary>
        protected int viewcolumn;
        /// <summary>
        /// Last view index, inclusive. Setters loop from viewcolumn up to and including this value,
        /// so a single column has both indexes equal and the loop body runs once.
        /// </summary>
        protected int viewcolumn2;
        /// <summary>
        /// Scratch model index written by TryMapModelColumn and read by every model call that
        /// follows. It stays -1 for a whole-sheet column, because the loops skip mapping in that
        /// case. Any mapping call overwrites it, including one that returns false.
        /// </summary>
        private int _modelColumn;
        /// <summary>
        /// Copy of _modelColumn taken inside GetStyleIdOrColumn just before the style id lookup; it
        /// is passed as the column argument of GetStyleId.
        /// </summary>
        private int _extendDataModelRow;
        /// <summary>
        /// Set by Cell.GetStyleModelFlags from the area's style model. When true, style properties
        /// are read from and written to extend data or worksheet ranges, and _sInfo is bypassed.
        /// When false, every style property goes through _sInfo and the StyleInfo model.
        /// </summary>
        private bool _usesExtendStyle;
        /// <summary>
        /// Also produced by Cell.GetStyleModelFlags. It is passed through unchanged to every
        /// ApplyExtendDataByView and Cell.NotifyStyleChanged call in this class.
        /// </summary>
        internal bool ApplyToWorksheet;

        /// <summary>
        /// Area flags, fixed by the constructor. The model selectors test them one after another
        /// and return on the first match, so at most one of them is expected to be true for a given
        /// column.
        /// </summary>
        private bool _isRowHeader;
        private bool _isColumnHeader;
        private bool _isSheetCorner;
        private bool _isFooter;
        /// <summary>
        /// True only when both view indexes were -1 at construction, and it stays true after the
        /// range is widened. Every setter loop tests it before TryMapModelColumn, so a whole-sheet
        /// column always works on model index -1.
        /// </summary>
        internal bool IsWholeSheet;
        /// <summary>
        /// Cached padding object handed out by the CellPadding getter. Its PropertyChanged event is
        /// wired to OnCellPaddingChanged, so a change raised on the returned object is written back
        /// to the range.
        /// </summary>
        private CellPadding _cellPad;
        /// <summary>
        /// Range behind Validation. It is built on the first read that succeeds and reused on every
        /// later read.
        /// </summary>
        private GrapeCity.Spreadsheet.IRange _validationRange;

        /// <summary>
        /// Packs the owner, both current view indexes and the four area flags into a
        /// SerializableColumn. IsWholeSheet, the cached padding and the cached validation range are
        /// not passed.
        /// </summary>
        internal SerializableColumn GetColumnWrapper()
        {
            return new SerializableColumn(OwnerSheet, viewcolumn, viewcolumn2, _isRowHeader, _isColumnHeader, _isSheetCorner, _isFooter);
        }

        /// <summary>
        /// True when the sheet has no RalraNo owner, or the owner's LegacyBehaviors includes Style.
        /// It matters only in extend-style mode, where it chooses per-style-id extend data writes
        /// over range writes on the worksheet.
        /// </summary>
        private bool LegacyStyle
        {
            get
            {
                return (OwnerSheet.RalraNo == null || (OwnerSheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0);
            }
        }

        /// <summary>
        /// Single-column form: the range starts and ends at viewColumn, so passing -1 makes a
        /// whole-sheet column.
        /// </summary>
        internal Column(SheetView parentSheetView, int viewColumn, bool isRowHeader, bool isColumnHeader, bool isSheetCorner, bool isFooter)
            : this(parentSheetView, viewColumn, viewColumn, isRowHeader, isColumnHeader, isSheetCorner, isFooter)
        { }

        /// <summary>
        /// Recomputes the two style-mode flags from the area's current style model. The constructor
        /// computes them only once, so they go stale if the style model is replaced, and every
        /// style property would then take the route of the old model.
        /// </summary>
        internal void RefreshStyleFlags()
        {
            Cell.GetStyleModelFlags(GetStyleModel(), out _usesExtendStyle, out ApplyToWorksheet);
        }

        /// <summary>
        /// Scratch style record shared by all non-extend style getters, setters, resets and
        /// ShouldSerialize checks. UpdateStyleModel clears and refills it, so its content belongs
        /// to whichever column was mapped last.
        /// </summary>
        private StyleInfo _sInfo = new StyleInfo();

        /// <summary>
        /// Stores the range and the area, reads the style-mode flags, then decides whether a
        /// whole-sheet range is widened. The flags have to be known first because the widening
        /// depends on them.
        /// </summary>
        internal Column(SheetView parentSheetView, int viewColumn, int viewColumn2, bool isRowHeader, bool isColumnHeader, bool isSheetCorner, bool isFooter)
        {
            OwnerSheet = parentSheetView;
            viewcolumn = viewColumn;
            viewcolumn2 = viewColumn2;
            _isRowHeader = isRowHeader;
            _isColumnHeader = isColumnHeader;
            _isFooter = isFooter;
            IsWholeSheet = viewColumn == -1 && viewColumn2 == -1;
            _isSheetCorner = isSheetCorner;
            Cell.GetStyleModelFlags(GetStyleModel(), out _usesExtendStyle, out ApplyToWorksheet);
            if (IsWholeSheet)
            {
                _modelColumn = -1;
                // In non-legacy extend-style mode a whole-sheet range becomes 0..ColumnCount-1 of
                // the area's data model, so range writes that take viewcolumn..viewcolumn2
                // directly cover every column; 10 columns give 0..9, and 0 columns give 0..-1,
                // which makes every setter loop run zero times. Loops over a widened range still
                // skip mapping and pass -1 on each pass.
                if (_usesExtendStyle && !LegacyStyle)
                {
                    viewcolumn = 0;
                    viewcolumn2 = GetDataModel().ColumnCount - 1;
                }
            }
        }

        /// <summary>
        /// Repaints one cell only when DefaultSheetStyleModel.HasDifferentCharacterSet reports that
        /// the old and new cell types differ. Row header, column header, sheet corner and footer
        /// columns, and a column without an owner, return at once. The only caller passes row -1
        /// and the current model column.
        /// </summary>
        private void InvalidateCell(int row, int column, ICellType oldCellType, ICellType newCellType)
        {
            if (_isSheetCorner || _isRowHeader || _isColumnHeader || _isFooter || OwnerSheet == null)
                return;
            if (DefaultSheetStyleModel.HasDifferentCharacterSet(oldCellType, newCellType))
                OwnerSheet.RefreshViewsRange(row, column, 1, 1);
        }

        /// <summary>
        /// Unconditional repaint used after legacy IME and input-scope writes. It has the same area
        /// and owner guards as the overload above and refreshes a 1x1 range at the given row and
        /// column.
        /// </summary>
        private void InvalidateCell(int row, int column)
        {
            if (_isSheetCorner || _isRowHeader || _isColumnHeader || _isFooter || OwnerSheet == null)
                return;
            OwnerSheet.RefreshViewsRange(row, column, 1, 1);
        }

        /// <summary>Gets or sets whether a page break is inserted before the column when printing.</summary>
        [System.ComponentModel.DefaultValue(false)]
        [FpDescriptionAttribute("Column.PageBreak")]
        public bool PageBreak
        {
            get
            {
                return PageBreakCore;
            }
            set
            {
                PageBreakCore = value;
            }
        }
        /// <summary>
        /// Public properties only delegate to internal virtual ...Core members, which hold the
        /// logic and can be overridden. This getter reads the first column only: an unmapped first
        /// index or a missing axis model gives false.
        /// </summary>
        internal virtual bool PageBreakCore
        {
            get
            {
                // For a whole-sheet column the mapping is skipped and _modelColumn is already -1,
                // so the axis model is queried at index -1.
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetPageBreak(_modelColumn);
                }
                return false;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    // Each view index in the range is mapped on its own, so a view range that is
                    // scattered in the model still reaches every model column. Indexes that map
                    // outside the model are skipped without error.
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            me.SetPageBreak(_modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>Forces the entire contents of the column to be repainted.</summary>
        public void Invalidate()
        {
            // Nothing is raised unless the first view index maps. TryMapModelColumn returns false
            // for a whole-sheet column, so such a column never raises here. Header, corner and
            // footer columns raise a property change naming their style model. A data column
            // raises a cell change over all rows (-1) with the range's column count; for example
            // 3..5 gives a count of 3.
            if (TryMapModelColumn(viewcolumn))
            {
                if (_isRowHeader)
                    OwnerSheet.RaisePropertyChanged("RowHeaderStyleModel");
                else if (_isColumnHeader)
                    OwnerSheet.RaisePropertyChanged("ColumnHeaderStyleModel");
                else if (_isSheetCorner)
                    OwnerSheet.RaisePropertyChanged("SheetCornerStyleModel");
                else if (_isFooter)
                    OwnerSheet.RaisePropertyChanged("ColumnFooterStyleModel");
                else
                    OwnerSheet.RaiseCellChanged(-1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1);
            }
        }

        /// <summary>
        /// The row header and the sheet corner have their own column axes. The column header, the
        /// footer and the data area all share ColumnAxisModel, so width, visibility, resizing, tags
        /// and merge policy set through a column-header or footer Column act on the data columns at
        /// the same model index.
        /// </summary>
        private ISheetAxisModel GetAxisModel()
        {
            ISheetAxisModel model;
            if (_isRowHeader)
                model = OwnerSheet.RowHeaderColumnAxisModel;
            else if (_isSheetCorner)
                model = OwnerSheet.SheetCornerColumnAxisModel;
            else
                model = OwnerSheet.ColumnAxisModel;
            return model;
        }

        /// <summary>
        /// Picks the area's data model, tested in order: row header, column header, sheet corner,
        /// footer, then the main data model. Formulas, Add, Remove, ToString and the widening in
        /// the constructor read from it.
        /// </summary>
        private ISheetDataModel GetDataModel()
        {
            ISheetDataModel model;
            if (_isRowHeader)
                model = OwnerSheet.RowHeaderDataModel;
            else if (_isColumnHeader)
                model = OwnerSheet.ColumnHeaderDataModel;
            else if (_isSheetCorner)
                model = OwnerSheet.SheetCornerDataModel;
            else if (_isFooter)
                model = OwnerSheet.ColumnFooterDataModel;
            else
                model = OwnerSheet.DataModel;
            return model;
        }

        /// <summary>
        /// Picks the area's style model in the same order as GetDataModel. Its type decides both
        /// style-mode flags and how GetStyleIdOrColumn finds a style id.
        /// </summary>
        internal ISheetStyleModel GetStyleModel()
        {
            ISheetStyleModel styleModel;
            if (_isRowHeader)
                styleModel = OwnerSheet.RowHeaderStyleModel;
            else if (_isColumnHeader)
                styleModel = OwnerSheet.ColumnHeaderStyleModel;
            else if (_isSheetCorner)
                styleModel = OwnerSheet.SheetCornerStyleModel;
            else if (_isFooter)
                styleModel = OwnerSheet.ColumnFooterStyleModel;
            else
                styleModel = OwnerSheet.StyleModel;
            return styleModel;
        }

        internal SheetView Sheet
        {
            get
            {
                return OwnerSheet;
            }
        }

        /// <summary>
        /// Maps one view index and stores the result in _modelColumn before validating it, so
        /// _modelColumn changes even when false is returned. Row header and sheet corner columns
        /// use the view index unchanged; other areas go through the sheet's view-to-model mapping.
        /// The result is accepted only inside 0..ColumnCount-1 of the area's data model; with 4
        /// columns, a mapped index of 4 or -1 gives false. A whole-sheet column always gets false
        /// and keeps -1, which is why callers test IsWholeSheet first.
        /// </summary>
        internal bool TryMapModelColumn(int viewColumn)
        {
            if (!IsWholeSheet)
            {
                _modelColumn = (_isRowHeader || _isSheetCorner) ? viewColumn : OwnerSheet.GetModelColumnFromViewColumn(viewColumn);
                ISheetDataModel dataModel;
                if (_isRowHeader)
                    dataModel = OwnerSheet.RowHeaderDataModel;
                else if (_isColumnHeader)
                    dataModel = OwnerSheet.ColumnHeaderDataModel;
                else if (_isSheetCorner)
                    dataModel = OwnerSheet.SheetCornerDataModel;
                else if (_isFooter)
                    dataModel = OwnerSheet.ColumnFooterDataModel;
                else
                    dataModel = OwnerSheet.DataModel;
                // A null data model also gives false, so an area without data never maps.
                if (dataModel != null && _modelColumn >= 0 && _modelColumn < dataModel.ColumnCount)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Workbook-level store that resolves style ids to extend data, colors, fonts, borders,
        /// alignments, locks and number formats. Its Set and Reset methods take the old id and
        /// return the id to use after the change.
        /// </summary>
        private RalraNoWorkbook Workbook
        {
            get { return OwnerSheet.Worksheet.FpWorkbook; }
        }

        /// <summary>
        /// Returns the style id of the current _modelColumn at row -1. The id comes from a
        /// WorksheetStyleModel (directly, or as the Target of a GroupStyleModel) or from a
        /// SubDefaultSheetStyleModel; any other model gives int.MinValue. Every Workbook TryGet,
        /// Set and Reset call in this class is keyed by this value, so TryMapModelColumn, or a
        /// whole-sheet column's -1, must have set _modelColumn before the call.
        /// </summary>
        private int GetStyleIdOrColumn()
        {
            int extendDataModelRow = int.MinValue;
            ISheetStyleModel model = GetStyleModel();

            // Reads the style id directly instead of going through 'SheetStyleModel.GetInfo'.
            WorksheetStyleModel def = model as WorksheetStyleModel;
            _extendDataModelRow = _modelColumn;
            if (model is GroupStyleModel)
            {
                def = ((GroupStyleModel)model).Target as WorksheetStyleModel;
                extendDataModelRow = def.GetStyleId(-1, _extendDataModelRow);
            }
            else if (def != null)
                extendDataModelRow = def.GetStyleId(-1, _extendDataModelRow);
            else
            {
                SubDefaultSheetStyleModel subModel;
                if ((subModel = model as SubDefaultSheetStyleModel) != null)
                    extendDataModelRow = subModel.GetStyleId(-1, _extendDataModelRow);
            }
            return extendDataModelRow;
        }

        /// <summary>
        /// Replaces the formatter in the number-format extend data of one style id. If the stored
        /// formatter is the same reference as the new one, nothing is written. Otherwise the
        /// existing data is cloned, or new data is created when there is none, and the formatter is
        /// set on that copy, leaving the stored object unchanged. Workbook.SetFormatter returns the
        /// new id, which ApplyExtendDataByView receives together with the old one under the
        /// NumberFormat flag.
        /// </summary>
        private void ApplyFormatter(int extendDataModelRow, IFormatter formatter)
        {
            ISpreadWinNumberFormatExtendData data;
            WinNumberFormatExtendData remain;
            IFormatter prevFormatter = null;
            if (Workbook.TryGetNumberFormatExtendData(extendDataModelRow, out data))
            {
                remain = data as WinNumberFormatExtendData;
                if (remain != null)
                {
                    prevFormatter = remain.Formatter;
                }
            }
            if (prevFormatter != formatter)
            {
                // data is null here only when the lookup found nothing; a found object that is not
                // a WinNumberFormatExtendData is still cloned.
                if (data != null)
                {
                    remain = data.Clone() as WinNumberFormatExtendData;
                }
                else
                {
                    remain = new WinNumberFormatExtendData();
                }
                remain.Formatter = formatter;
                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, extendDataModelRow, Workbook.SetFormatter(extendDataModelRow, remain, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NumberFormat, false, false, true);
            }
        }

        /// <summary>
        /// Clears _sInfo and fills it with the style set directly on the current _modelColumn at
        /// row -1. Each non-extend setter and reset calls it once per column, so a value stored on
        /// one column is never carried into the next.
        /// </summary>
        private void UpdateStyleModel()
        {
            ISheetStyleModel model = GetStyleModel();
            _sInfo.Reset();
            model.GetDirectInfo(-1, _modelColumn, _sInfo);
        }

        /// <summary>
        /// Writes _sInfo back for the current _modelColumn. When _sInfo is empty and the column has
        /// no direct style yet, it returns without writing, so assigning or resetting a default
        /// value on an unstyled column leaves nothing behind.
        /// </summary>
        private void CommitStyleModel()
        {
            ISheetStyleModel model = GetStyleModel();
            if (_sInfo.IsEmpty && model.GetDirectInfo(-1, _modelColumn, null) == null)
                return;
            model.SetDirectInfo(-1, _modelColumn, _sInfo);
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="System.Data.DataColumn"></see> that this column is bound to.
        /// </summary>
        /// <remarks>
        /// <para class="clsNote">The <b>DataField</b> property is typically set by the data binding mechanism and not by the developer.</para>
        /// </remarks>
        /// <value>A <b>String</b> that represents the <b>DataColumn</b>.</value>
        [System.ComponentModel.DefaultValue("")]
        [FpDescriptionAttribute("Column.DataField")]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.TypeConverterAttribute(typeof(DataFieldConverter))]
        public string DataField
        {
            get
            {
                return DataFieldCore;
            }
            set
            {
                DataFieldCore = value;
            }
        }
        /// <summary>
        /// Only data-area columns (the sheet corner also passes these tests) whose first view index
        /// maps and whose sheet data model implements IDataSourceSupport have a data field. Row
        /// header, column header, footer and unmapped columns read empty, and a null name from the
        /// model is also returned as empty.
        /// </summary>
        internal virtual string DataFieldCore
        {
            get
            {
                if (!_isRowHeader && !_isColumnHeader && TryMapModelColumn(viewcolumn) && OwnerSheet.DataModel is IDataSourceSupport && !_isFooter)
                {
                    string sValue = ((IDataSourceSupport)OwnerSheet.DataModel).GetDataColumnName(_modelColumn);
                    if (sValue == null)
                    {
                        return String.Empty;
                    }
                    else
                    {
                        return sValue;
                    }
                }

                return String.Empty;
            }
            set
            {
                // The setter binds only the first column of the range. Later view indexes are
                // ignored, and a whole-sheet column binds nothing because the mapping fails.
                if (!_isRowHeader && !_isColumnHeader && TryMapModelColumn(viewcolumn) && OwnerSheet.DataModel is IDataSourceSupport && !_isFooter)
                {
                    IDataSourceSupport me = (IDataSourceSupport)OwnerSheet.DataModel;
                    me.SetModelDataColumn(_modelColumn, value);
                }
            }
        }

        /// <summary>Retrieves the beginning view index value of the column range represented by this column.</summary>
        /// <value>The index value of the beginning view column in the column range, or -1.</value>
        [System.ComponentModel.Browsable(false)]
        public int Index
        {
            // Returns the stored start, which is 0 rather than -1 for a whole-sheet column widened
            // by the constructor.
            get
            {
                return viewcolumn;
            }
        }

        /// <summary>Retrieves the view index value of the ending column for the range represented by this column.</summary>
        /// <value>The index value of the ending view column in the column range, or -1.</value>
        [System.ComponentModel.Browsable(false)]
        public int Index2
        {
            // Returns the stored end, which equals Index for a single column and is ColumnCount-1
            // for a widened whole-sheet column.
            get
            {
                return viewcolumn2;
            }
        }

        /// <summary>Retrieves and/or sets information about the object associated with the column.</summary>
        /// <value>An <see cref="System.Object">object</see> associated with a column.</value>
        [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.StringConverter))]
        [System.ComponentModel.DefaultValue((string)null)]
        [FpDescriptionAttribute("Column.Tag")]
        public object Tag
        {
            get
            {
                return TagCore;
            }
            set
            {
                TagCore = value;
            }
        }
        /// <summary>
        /// Tags live in the axis model, one per model column. The getter reads the first column and
        /// the setter passes the same value to each mapped column of the range. A whole-sheet
        /// column reads and writes index -1.
        /// </summary>
        internal virtual object TagCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetTag(_modelColumn);
                }
                return null;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            me.SetTag(_modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>Retrieves and sets the formula to use to calculate the value of the column.</summary>
        /// <value>The formula to use to calculate the value.</value>
        [System.ComponentModel.DefaultValue("")]
        [FpDescriptionAttribute("Column.Formula")]
        [System.ComponentModel.Editor(typeof(FormulaEditor), typeof(UITypeEditor))]
        public string Formula
        {
            get
            {
                return FormulaCore;
            }
            set
            {
                FormulaCore = value;
            }
        }
        /// <summary>
        /// Reads the column formula at row -1 of the first mapped column. A data model without
        /// IExpressionSupport, an unmapped or whole-sheet column, or a null formula all give an
        /// empty string.
        /// </summary>
        internal virtual string FormulaCore
        {
            get
            {
                ISheetDataModel dataModel = GetDataModel();
                if (dataModel != null && dataModel is IExpressionSupport && TryMapModelColumn(viewcolumn))
                {
                    string sValue = ((IExpressionSupport)dataModel).GetFormula(-1, _modelColumn);
                    if (sValue != null)
                    {
                        return sValue;
                    }
                }
                return String.Empty;
            }
            set
            {
                ISheetDataModel dataModel = GetDataModel();
                // Three write paths follow. A whole-sheet or unmapped first column skips all of
                // them, because the mapping returns false.
                if (dataModel != null && dataModel is IExpressionSupport && TryMapModelColumn(viewcolumn))
                {
                    // isTranslation is the result of the sheet's SupportsExcelSave check with no
                    // flags set. Together with a WorksheetDataModel and no row or column mapping,
                    // it allows one range write in view indexes, which equal model indexes when
                    // nothing is mapped.
                    bool isTranslation = OwnerSheet.SupportsExcelSave(FarPoint.Excel.ExcelSaveFlags.NoFlagsSet);
                    WorksheetDataModel def = dataModel as WorksheetDataModel;
                    SubDefaultSheetDataModel model = null;
                    if (def != null && isTranslation && !OwnerSheet.HasMappedColumn && !OwnerSheet.HasMappedRow)
                    {
                        // The range is written only if it starts at 0 or later and ends no further
                        // than ColumnCount; with 10 columns, 3..5 is written and 8..12 writes
                        // nothing.
                        if (viewcolumn >= 0 && viewcolumn2 <= def.ColumnCount)
                        {
                            def.SetFormula(-1, viewcolumn, -1, viewcolumn2, value, true, false, true);
                        }
                    }
                    else if ((model = dataModel as SubDefaultSheetDataModel) != null)
                    {
                        // Same bounds test against the SubDefaultSheetDataModel's column count,
                        // followed by one call for the whole view range.
                        if (viewcolumn >= 0 && viewcolumn2 <= model.ColumnCount)
                        {
                            model.SetFormula(-1, viewcolumn, -1, viewcolumn2, value);
                        }
                    }
                    else
                    {
                        // Fallback path. The formula text is set on the first mapped column only,
                        // and each remaining mapped column receives the expression object that the
                        // first one produced.
                        DefaultSheetDataModel defModel = dataModel as DefaultSheetDataModel;
                        bool suspend = false;
                        bool isDirty = false;
                        bool order = false;
                        if (defModel != null)
                        {
                            // Saves the event-firing flag, the recalc-suspension flag and whether
                            // changes were pending, and turns recalc suspension on before any
                            // write.
                            suspend = defModel.SuspendFireChanged;
                            order = defModel.calcContext.SuspendRecalc;
                            defModel.calcContext.SuspendRecalc = true;
                            isDirty = defModel.calcContext.HasPendingChanges;
                        }
                        try
                        {
                            // Change events are silenced during the batch. The finally block
                            // restores both saved flags even if SetFormula or SetExpression
                            // throws.
                            if (defModel != null)
                                defModel.SuspendFireChanged = true;
                            ((IExpressionSupport)dataModel).SetFormula(-1, _modelColumn, value);
                            FarPoint.CalcEngine.Expression expression = ((IExpressionSupport)dataModel).GetExpression(-1, _modelColumn);
                            // The loop starts at viewcolumn + 1 because the first column already
                            // holds the formula. Each index is mapped separately, and unmapped
                            // ones are skipped.
                            for (int i = viewcolumn + 1; i <= viewcolumn2; i++)
                            {
                                if (TryMapModelColumn(i))
                                {
                                    ((IExpressionSupport)dataModel).SetExpression(-1, _modelColumn, expression);
                                }
                            }
                        }
                        finally
                        {
                            if (defModel != null)
                            {
                                defModel.SuspendFireChanged = suspend;
                                defModel.calcContext.SuspendRecalc = order;
                                // Suspended changes are fired only when the calc context reported
                                // pending changes right after recalc was suspended.
                                if (isDirty)
                                {
                                    defModel.calcContext.FireSuspendedChanges();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Sets the header text that displays for the column.</summary>
        /// <value>A <see cref="System.String">string</see> containing the header text.</value>
        [FpDescriptionAttribute("Column.Label")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string Label
        {
            get
            {
                return LabelCore;
            }
            set
            {
                LabelCore = value;
            }
        }
        /// <summary>
        /// Label text comes from one column-header row: ColumnHeader.AutoTextIndex, or the last
        /// header row when that index is negative or past the end. With 3 header rows and
        /// AutoTextIndex -1, for example, the label is read from row 2. Row header, sheet corner,
        /// footer and unmapped columns return null; the sheet is asked by view index, not model
        /// index.
        /// </summary>
        internal virtual string LabelCore
        {
            get
            {
                if (!_isRowHeader && TryMapModelColumn(viewcolumn) && !_isSheetCorner && !_isFooter)
                {
                    int labelRow = OwnerSheet.ColumnHeader.AutoTextIndex;
                    if (labelRow < 0 || labelRow >= OwnerSheet.ColumnHeaderDataModel.RowCount)
                        labelRow = OwnerSheet.ColumnHeaderDataModel.RowCount - 1;
                    return OwnerSheet.GetColumnLabel(labelRow, viewcolumn);
                }
                return null;
            }
            set
            {
                // Chooses the same header row as the getter, then writes each view index in the
                // range that maps. An empty string is stored as null, the same as an explicit
                // null. A whole-sheet column writes nothing.
                if (!_isRowHeader && !_isSheetCorner && !_isFooter)
                {
                    int labelRow = OwnerSheet.ColumnHeader.AutoTextIndex;
                    if (labelRow < 0 || labelRow >= OwnerSheet.ColumnHeaderDataModel.RowCount)
                        labelRow = OwnerSheet.ColumnHeaderDataModel.RowCount - 1;
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (TryMapModelColumn(i))
                            OwnerSheet.SetColumnLabel(labelRow, i, (value != null && value.Length > 0) ? value : null);
                    }
                }
            }
        }

        /// <summary>Retrieves the <b>Columns</b> collection to which this Column belongs.</summary>
        /// <value>Returns the <b>Columns</b> collection to which this Column belongs.</value>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Columns Parent
        {
            get
            {
                return ParentCore;
            }
        }
        /// <summary>
        /// Returns the Columns collection of the column's area. Several ShouldSerialize methods
        /// compare against that collection's Default column.
        /// </summary>
        internal virtual Columns ParentCore
        {
            get
            {
                if (_isRowHeader)
                {
                    return OwnerSheet.RowHeader.Columns;
                }
                else if (_isColumnHeader)
                {
                    return OwnerSheet.ColumnHeader.Columns;
                }
                else if (_isSheetCorner)
                {
                    return OwnerSheet.SheetCorner.Columns;
                }
                else if (_isFooter)
                {
                    return OwnerSheet.ColumnFooter.Columns;
                }
                else
                {
                    return OwnerSheet.Columns;
                }
            }
        }

        /// <summary>Sets the width of the column.</summary>
        /// <value>The width of the column in pixels.</value>
        [FpDescriptionAttribute("Column.Width")]
        public float Width
        {
            get
            {
                return WidthCore;
            }
            set
            {
                WidthCore = value;
            }
        }
        /// <summary>
        /// The axis model stores the size as an integer, and the getter returns it as a float. An
        /// unmapped first column reads 0.
        /// </summary>
        internal virtual float WidthCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetSize(_modelColumn);
                }
                return 0f;
            }
            set
            {
                // The width is rounded with Convert.ToInt32, which rounds halves to even (60.5
                // becomes 60, 61.5 becomes 62), and must lie in -1..9999999. The check runs before
                // any column changes, so an invalid value leaves the whole range untouched.
                int newWidth = Convert.ToInt32(value);
                if ((newWidth < -1) || (newWidth > 9999999))
                {
                    throw (new ArgumentOutOfRangeException("value", value,
                        SpreadResources.Strings.GetString("RalraNo.InvalidColumnWidth")));
                }

                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            // -1 means reset: the size property is cleared and the loop moves to
                            // the next column without changing visibility.
                            if (newWidth == -1)
                            {
                                me.ResetProperty(_modelColumn, SheetAxisProperty.Size);
                                continue;
                            }
                            int oldWidth = me.GetSize(_modelColumn);
                            float curWidth = oldWidth;
                            // A WorksheetAxisModel receives the size through ApplySize and ties
                            // visibility to width: 0 hides the column and any positive width shows
                            // it, except while the sheet is initializing. Other axis models only
                            // store the size.
                            WorksheetAxisModel model = me as WorksheetAxisModel;
                            if (model != null)
                            {
                                // The old integer size is compared with the unrounded value, so 60
                                // against 60.4 counts as different and ApplySize runs again with
                                // 60.
                                if (curWidth != value)
                                {
                                    ApplySize(model, _modelColumn, newWidth);
                                }
                                if (!OwnerSheet.isInitializing)
                                    model.SetVisible(_modelColumn, newWidth > 0);
                            }
                            else
                            {
                                me.SetSize(_modelColumn, newWidth);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Overridable hook for the WorksheetAxisModel size write. The three boolean arguments are
        /// fixed here and passed unchanged to SetSizeInternal.
        /// </summary>
        internal virtual void ApplySize(WorksheetAxisModel model, int column, int newWidth)
        {
            model.SetSizeInternal(column, newWidth, false, true, false);
        }

        /// <summary>Sets resizing for the specified column.</summary>
        /// <value>A Boolean value that determines if the column can be resized by the user at run time.</value>
        [FpDescriptionAttribute("Column.Resizable")]
        public bool Resizable
        {
            get
            {
                return ResizableCore;
            }
            set
            {
                ResizableCore = value;
            }
        }
        /// <summary>
        /// Same pattern as PageBreakCore, on the axis model's resizable flag: the first column is
        /// read, each mapped column is written, and an unmapped first column reads false.
        /// </summary>
        internal virtual bool ResizableCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetResizable(_modelColumn);
                }
                return false;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            me.SetResizable(_modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>Sets an indicator to show whether the column is sorted.</summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Model.SortIndicator"></see> indicator.</value>
        [FpDescriptionAttribute("Column.SortIndicator")]
        public SortIndicator SortIndicator
        {
            get
            {
                return SortIndicatorCore;
            }
            set
            {
                SortIndicatorCore = value;
            }
        }
        /// <summary>
        /// An unmapped first column or a missing axis model reads SortIndicator.None. The setter
        /// writes the indicator to each mapped column, or to index -1 for a whole-sheet column.
        /// </summary>
        internal virtual SortIndicator SortIndicatorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetSortIndicator(_modelColumn);
                }
                return SortIndicator.None;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            me.SetSortIndicator(_modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>Determines whether the column or column range is visible.</summary>
        /// <value>A Boolean value that determines whether the column is visible or not.</value>
        [FpDescriptionAttribute("Column.Visible")]
        public bool Visible
        {
            get
            {
                return VisibleCore;
            }
            set
            {
                VisibleCore = value;
            }
        }
        /// <summary>
        /// Reads the first column's visibility from the axis model; an unmapped column reads as
        /// hidden.
        /// </summary>
        internal virtual bool VisibleCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetVisible(_modelColumn);
                }
                return false;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    // Saves the drawing container's collection-update flag and sets it before any
                    // column changes. The finally block restores it and then calls
                    // UpdateShapesCollection once for the whole range.
                    bool old = OwnerSheet.DrawingContainer.suspendCollectionUpdate;
                    bool suspendLayout = false;
                    try
                    {
                        OwnerSheet.DrawingContainer.suspendCollectionUpdate = true;
                        // Layout is suspended on the owner control of each SpreadView in the list
                        // whose layout is not already suspended, and suspendLayout records whether
                        // any was.
                        for (int j = 0; j < OwnerSheet.SpreadViews.Count; j++)
                        {
                            if (OwnerSheet.SpreadViews[j] is SpreadView)
                            {
                                SpreadView sView = (SpreadView)OwnerSheet.SpreadViews[j];
                                RalraNo fps = sView.Owner;
                                if (fps != null && !((SpreadView)OwnerSheet.SpreadViews[j]).LayoutSuspended)
                                {
                                    fps.SuspendLayout();
                                    suspendLayout = true;
                                }
                            }
                        }
                        // Visibility is then set for each mapped model column. A whole-sheet
                        // column sets index -1 once per pass.
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                me.SetVisible(_modelColumn, value);
                            }
                        }
                    }
                    finally
                    {
                        OwnerSheet.DrawingContainer.suspendCollectionUpdate = old;
                        // When at least one owner was suspended above, ResumeLayout is called for
                        // the owner of each SpreadView in the list.
                        if (suspendLayout)
                        {
                            for (int j = 0; j < OwnerSheet.SpreadViews.Count; j++)
                            {
                                if (OwnerSheet.SpreadViews[j] is SpreadView)
                                {
                                    RalraNo fps = ((SpreadView)OwnerSheet.SpreadViews[j]).Owner;
                                    if (fps != null)
                                    {
                                        fps.ResumeLayout();
                                    }
                                }
                            }
                        }
                        // Runs after the flag is restored, so the shapes collection is refreshed
                        // with updates enabled even if a SetVisible call threw.
                        OwnerSheet.DrawingContainer.UpdateShapesCollection(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the current style.
        /// </summary>
        /// <value>The style name.</value>
        [System.ComponentModel.DefaultValue("")]
        [FpDescriptionAttribute("Column.StyleName")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(StyleNameConverter))]
        public string StyleName
        {
            get
            {
                return StyleNameCore;
            }
            set
            {
                StyleNameCore = value;
            }
        }
        /// <summary>
        /// Reads the name set directly on the first column at row -1, or on index -1 for a
        /// whole-sheet column. A style model without INamedStyleSupport, or an unmapped column,
        /// gives an empty string.
        /// </summary>
        internal virtual string StyleNameCore
        {
            get
            {
                ISheetStyleModel me = GetStyleModel();
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (me is INamedStyleSupport)
                    {
                        return ((INamedStyleSupport)me).GetDirectName(-1, _modelColumn);
                    }
                }
                return String.Empty;
            }
            set
            {
                ISheetStyleModel me = GetStyleModel();
                if (me is INamedStyleSupport)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        // A whole-sheet column sets the sheet's DefaultStyleName instead, once per
                        // index in its range. Other columns set the direct name on each mapped
                        // model column.
                        if (IsWholeSheet)
                        {
                            OwnerSheet.DefaultStyleName = value;
                        }
                        else if (TryMapModelColumn(i))
                        {
                            ((INamedStyleSupport)me).SetDirectName(-1, _modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the parent style for the specified column range.
        /// </summary>
        /// <value>The parent style name.</value>
        /// <remarks>
        /// <note type="caution">When you set the <b>ParentStyleName</b>, you must set the
        /// column <see cref="Column.StyleName"/> to Nothing (Visual Basic) or an
        /// empty string (C#); otherwise the <b>ParentStyleName</b> is ignored.
        /// </note></remarks>
        [FpDescriptionAttribute("Column.ParentStyleName")]
        [TypeConverter(typeof(ParentStyleNameConverter))]
        public string ParentStyleName
        {
            get
            {
                return ParentStyleNameCore;
            }
            set
            {
                ParentStyleNameCore = value;
            }
        }
        /// <summary>
        /// In extend-style mode the parent comes from the CellStyleInfo stored under the column's
        /// style id, or an empty string when none is set. In the other mode _sInfo is refreshed and
        /// read. An unmapped first column skips both and returns _sInfo.Parent as the last refresh
        /// left it.
        /// </summary>
        internal virtual string ParentStyleNameCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasParent())
                            {
                                return s.Parent;
                            }
                        }
                        return string.Empty;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.Parent;
            }
            set
            {
                // Legacy extend-style route, shared by the CellStyleInfo setters below. For each
                // mapped column the stored CellStyleInfo for the style id is checked first, and an
                // equal value writes nothing. A missing or different parent is set on a clone, so
                // the stored object stays unchanged. Workbook.SetExtendData returns the id for the
                // new data, and ApplyExtendDataByView moves the column from the old id to the new
                // one under the ParentStyleName flag.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extext))
                                {
                                    s = extext as CellStyleInfo;
                                    if (!s.HasParent() || s.Parent != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.Parent = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.ParentStyleName, false, false, true);
                                    }
                                }
                                else
                                {
                                    // No extend data exists under this id yet, so a new
                                    // CellStyleInfo that carries only the parent is registered.
                                    s = new CellStyleInfo();
                                    s.Parent = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.ParentStyleName, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    // Non-legacy extend-style route: a CellStyleInfo holding only this property,
                    // plus the flag naming it, is built once and passed to ApplyStyleExtend for
                    // every column.
                    CellStyleInfo aq = new CellStyleInfo();
                    aq.Parent = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.ParentStyleName);

                    // When the sheet has view indexes, the view range may be scattered in the
                    // model, so each view index is mapped and applied as a one-column range.
                    // Otherwise the view range is applied in a single call, which for a widened
                    // whole sheet is 0..ColumnCount-1.
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                // Non-extend route: for each mapped column, refresh _sInfo, change one field, then
                // commit. Another column's values cannot leak in because the refresh happens on
                // every pass.
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.Parent = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the note indicator.
        /// </summary>
        [FpDescriptionAttribute("Column.NoteIndicatorColor")]
        public Color NoteIndicatorColor
        {
            get
            {
                return NoteIndicatorColorCore;
            }
            set
            {
                NoteIndicatorColorCore = value;
            }
        }
        /// <summary>
        /// In extend mode, stored data without a color falls back to
        /// CellStyleInfo.DefaultNoteIndicatorColor. In the other mode the value comes from the
        /// column's direct style.
        /// </summary>
        internal virtual Color NoteIndicatorColorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasNoteIndicatorColor())
                            {
                                return s.NoteIndicatorColor;
                            }
                        }
                        return CellStyleInfo.DefaultNoteIndicatorColor;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.NoteIndicatorColor;
            }
            set
            {
                // Same three routes as ParentStyleNameCore under the NoteIndicatorColor flag. The
                // legacy route compares the stored color first and writes nothing when it is
                // equal.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasNoteIndicatorColor() || s.NoteIndicatorColor != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.NoteIndicatorColor = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorColor, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.NoteIndicatorColor = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorColor, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    // Built once and reused for every column the loop below visits.
                    CellStyleInfo aq = new CellStyleInfo();
                    aq.NoteIndicatorColor = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.NoteIndicatorColor);

                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                // Non-extend route, one read-modify-write of _sInfo per mapped column.
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.NoteIndicatorColor = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the note indicator.
        /// </summary>
        [FpDescriptionAttribute("Column.NoteIndicatorSize")]
        [TypeConverter(typeof(NoteIndicatorSizeConverter))]
        public Size NoteIndicatorSize
        {
            get
            {
                return NoteIndicatorSizeCore;
            }
            set
            {
                NoteIndicatorSizeCore = value;
            }
        }
        /// <summary>
        /// Extend-style reads fall back to CellStyleInfo.DefaultNoteIndicatorSize when no size is
        /// stored. The non-extend read returns the direct style's size.
        /// </summary>
        internal virtual Size NoteIndicatorSizeCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasNoteIndicatorSize())
                            {
                                return s.NoteIndicatorSize;
                            }
                        }
                        return CellStyleInfo.DefaultNoteIndicatorSize;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.NoteIndicatorSize;
            }
            set
            {
                // Both dimensions must lie in 0..9999999. The check runs before any route, so a
                // size such as (-1, 5) throws with nothing written.
                Size size = value;
                if ((size.Width < 0 || size.Width > 9999999) ||
                    (size.Height < 0 || size.Height > 9999999))
                {
                    throw new ArgumentOutOfRangeException("value", value,
                        SpreadResources.Strings.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
                }

                // Then the same three routes as the other CellStyleInfo setters, under the
                // NoteIndicatorSize flag. A Size is a value, so the clone in the legacy route
                // holds its own copy.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasNoteIndicatorSize() || s.NoteIndicatorSize != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.NoteIndicatorSize = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorSize, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.NoteIndicatorSize = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorSize, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.NoteIndicatorSize = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.NoteIndicatorSize);

                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.NoteIndicatorSize = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the note indicator.
        /// </summary>
        [FpDescriptionAttribute("Column.NoteIndicatorPosition")]
        public NoteIndicatorPosition NoteIndicatorPosition
        {
            get
            {
                return NoteIndicatorPositionCore;
            }
            set
            {
                NoteIndicatorPositionCore = value;
            }
        }
        /// <summary>
        /// Extend-style reads fall back to CellStyleInfo.DefaultNoteIndicatorPosition when no
        /// position is stored; otherwise the value comes from the direct style.
        /// </summary>
        internal virtual NoteIndicatorPosition NoteIndicatorPositionCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasNoteIndicatorPosition())
                            {
                                return s.NoteIndicatorPosition;
                            }
                        }
                        return CellStyleInfo.DefaultNoteIndicatorPosition;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.NoteIndicatorPosition;
            }
            set
            {
                // Unlike the sibling setters, none of the routes here returns early. All of them
                // fall through to the notes repaint at the end.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                CellStyleInfo aq;
                                int idOrColumn = GetStyleIdOrColumn();
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    aq = extendData as CellStyleInfo;
                                    if (!aq.HasNoteIndicatorPosition() || aq.NoteIndicatorPosition != value)
                                    {
                                        aq = aq.CloneInternal() as CellStyleInfo;
                                        aq.NoteIndicatorPosition = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorPosition, false, false, true);
                                    }
                                }
                                else
                                {
                                    aq = new CellStyleInfo();
                                    aq.NoteIndicatorPosition = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorPosition, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only data-area and sheet-corner columns repaint their cells after the
                        // non-legacy write; header and footer columns skip
                        // Cell.InvalidateSheetRange.
                        bool shouldRepaint = !_isRowHeader && !_isColumnHeader && !_isFooter;
                        CellStyleInfo aq = new CellStyleInfo();
                        aq.NoteIndicatorPosition = value;
                        FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.NoteIndicatorPosition);
                        // Per-column application when view indexes are in use, otherwise one call
                        // over the view range; each branch is followed by its own repaint.
                        if (OwnerSheet.HasViewIndexes)
                        {
                            Worksheet sheet = WorksheetSC;
                            for (int i = viewcolumn; i <= viewcolumn2; i++)
                            {
                                if (IsWholeSheet || TryMapModelColumn(i))
                                {
                                    sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                    if (shouldRepaint)
                                    {
                                        Cell.InvalidateSheetRange(-1, _modelColumn, -1, _modelColumn, OwnerSheet);
                                    }
                                }
                            }
                        }
                        else
                        {
                            WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                            if (shouldRepaint)
                            {
                                Cell.InvalidateSheetRange(-1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, OwnerSheet);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            UpdateStyleModel();
                            _sInfo.NoteIndicatorPosition = value;
                            CommitStyleModel();
                        }
                    }
                }
                // Runs after every route, so note shapes are redrawn after any position change,
                // including one that was skipped as equal.
                InvalidateShapesForColumnAssociatedShapes();
            }
        }
        /// <summary>
        /// Invalidates the control that hosts the notes container, but only when the sheet has such
        /// a container holding at least one object and that container has a parent.
        /// </summary>
        private void InvalidateShapesForColumnAssociatedShapes()
        {
            if (OwnerSheet != null &&
                OwnerSheet.NotesContainer != null &&
                OwnerSheet.NotesContainer.ContainedObjects != null && OwnerSheet.NotesContainer.ContainedObjects.Count > 0 &&
                OwnerSheet.NotesContainer.Parent != null)
            {
                OwnerSheet.NotesContainer.Parent.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the cells of the column can receive focus.
        /// </summary>
        [Browsable(true)]
        [FpDescriptionAttribute("Column.CanFocus")]
        public bool CanFocus
        {
            get
            {
                return CanFocusCore;
            }
            set
            {
                CanFocusCore = value;
            }
        }
        /// <summary>
        /// In extend mode the value comes from the stored CellStyleInfo, falling back to
        /// CellStyleInfo.DefaultCanFocus; in the other mode it comes from the direct style.
        /// </summary>
        internal virtual bool CanFocusCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasCanFocus())
                            {
                                return s.CanFocus;
                            }
                        }
                        return CellStyleInfo.DefaultCanFocus;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.CanFocus;
            }
            set
            {
                // Same three routes under the CanFocus flag. In the legacy route an equal stored
                // value is left alone.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo aq;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    aq = extendData as CellStyleInfo;
                                    if (!aq.HasCanFocus() || aq.CanFocus != value)
                                    {
                                        aq = aq.CloneInternal() as CellStyleInfo;
                                        aq.CanFocus = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.CanFocus, false, false, true);
                                    }
                                }
                                else
                                {
                                    aq = new CellStyleInfo();
                                    aq.CanFocus = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.CanFocus, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    // A single modifier carrying only CanFocus, applied per mapped column or once
                    // over the view range.
                    CellStyleInfo style = new CellStyleInfo();
                    style.CanFocus = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(style, StyleFlags.CanFocus);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.CanFocus = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the cells of the column are reached with the TAB key.
        /// </summary>
        [FpDescriptionAttribute("Column.TabStop")]
        public bool TabStop
        {
            get
            {
                return TabStopCore;
            }
            set
            {
                TabStopCore = value;
            }
        }
        /// <summary>
        /// TabStop follows the same read rule as CanFocus, with CellStyleInfo.DefaultTabStop as the
        /// extend-mode fallback.
        /// </summary>
        internal virtual bool TabStopCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasTabStop())
                            {
                                return s.TabStop;
                            }
                        }
                        return CellStyleInfo.DefaultTabStop;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.TabStop;
            }
            set
            {
                // Same three routes under the TabStop flag. Note that the non-legacy route does
                // not notify the style model, unlike the color, font and alignment setters.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo aq;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    aq = extendData as CellStyleInfo;
                                    if (!aq.HasTabStop() || aq.TabStop != value)
                                    {
                                        aq = aq.CloneInternal() as CellStyleInfo;
                                        aq.TabStop = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.TabStop, false, false, true);
                                    }
                                }
                                else
                                {
                                    aq = new CellStyleInfo();
                                    aq.TabStop = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.TabStop, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo style = new CellStyleInfo();
                    style.TabStop = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(style, StyleFlags.TabStop);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.TabStop = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether visual styles are used to paint the cells of the column.
        /// </summary>
        [FpDescriptionAttribute("Column.VisualStyles")]
        public VisualStyles VisualStyles
        {
            get
            {
                return VisualStylesCore;
            }
            set
            {
                VisualStylesCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultVisualStyles; other reads use the
        /// direct style.
        /// </summary>
        internal virtual VisualStyles VisualStylesCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasVisualStyles())
                            {
                                return s.VisualStyles;
                            }
                        }
                        return CellStyleInfo.DefaultVisualStyles;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.VisualStyles;
            }
            set
            {
                // Same three routes under the VisualStyles flag.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasVisualStyles() || s.VisualStyles != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.VisualStyles = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.VisualStyles, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.VisualStyles = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.VisualStyles, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.VisualStyles = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.VisualStyles);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            }
                        }
                        return;
                    }
                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.VisualStyles = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the desired background color of the specified column.
        /// </summary>
        /// <value>The background color.</value>
        /// <example>
        /// <code>
        /// Sheet1.ActiveColumn.BackColor = System.Drawing.Color.Red;
        /// Sheet1.ActiveRow.BackColor = System.Drawing.Color.Blue;
        /// </code>
        /// </example>
        [FpDescriptionAttribute("Column.BackColor")]
        public Color BackColor
        {
            get
            {
                return BackColorCore;
            }
            set
            {
                BackColorCore = value;
            }
        }
        /// <summary>
        /// The legacy extend route reads the back color cached for the style id. The non-legacy
        /// route reads the interior color of the column's range on the worksheet and converts it
        /// for the workbook. The non-extend route reads the direct style. A legacy lookup that
        /// finds nothing falls through to _sInfo without refreshing it.
        /// </summary>
        internal virtual Color BackColorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            Color color;
                            if (Workbook.TryGetBackColor(GetStyleIdOrColumn(), out color))
                            {
                                return color;
                            }
                        }
                        else
                            return SCStyleExtensions.ToDrawingColor(GetRangeForReadOnly(_modelColumn, _modelColumn).Interior.Color, Workbook);
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.BackColor;
            }
            set
            {
                // The style model is fetched once here and passed to every write and notification
                // below.
                ISheetStyleModel ssm = GetStyleModel();
                if (_usesExtendStyle)
                {
                    // Legacy route: Workbook.SetBackColor returns the id that carries the new
                    // color, and ApplyExtendDataByView moves each mapped column to it under the
                    // BackColor flag.
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetBackColor(idOrColumn, value, false), ssm, ApplyToWorksheet, StyleFlags.BackColor, false, false, true);
                            }
                        }
                        return;
                    }

                    // An empty Color clears the fill (NoFill). Any other value becomes a solid
                    // fill built from it, which is applied to the range's Interior.
                    GrapeCity.Spreadsheet.Fill fill = value.IsEmpty ? GrapeCity.Spreadsheet.Fill.NoFill : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), SCStyleExtensions.ToColorData(value));
                    // With view indexes, each mapped model column is filled and notified as a
                    // one-cell change. Otherwise the whole view range is filled and notified once
                    // with its column count; for example 1..3 gives 3.
                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).Interior.ApplyInterior(fill);
                                Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.BackColor, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).Interior.ApplyInterior(fill);
                    Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.BackColor, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                // Non-extend route: per mapped column, refresh _sInfo, set BackColor and commit.
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.BackColor = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the desired foreground color for the specified column.
        /// </summary>
        /// <value>The foreground color.</value>
        /// <example>
        /// <code>
        /// Sheet1.Columns[1].ForeColor = System.Drawing.Color.LightGray;
        /// </code>
        /// </example>
        [FpDescriptionAttribute("Column.ForeColor")]
        public Color ForeColor
        {
            get
            {
                return ForeColorCore;
            }
            set
            {
                ForeColorCore = value;
            }
        }
        /// <summary>
        /// Color reads follow BackColorCore, except that the non-legacy route reads the font color
        /// of the column's range rather than its interior.
        /// </summary>
        internal virtual Color ForeColorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            Color color;
                            if (Workbook.TryGetForeColor(GetStyleIdOrColumn(), out color))
                            {
                                return color;
                            }
                        }
                        else
                            return SCStyleExtensions.ToDrawingColor(GetRangeForReadOnly(_modelColumn, _modelColumn).Font.Color, Workbook);
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.ForeColor;
            }
            set
            {
                // In the non-legacy route only the range's Font.Color is assigned; other font
                // attributes on the range are not set by this setter.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel ssm = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetForeColor(idOrColumn, value, false), ssm, ApplyToWorksheet, StyleFlags.ForeColor, false, false, true);
                            }
                        }
                        return;
                    }

                    // Per model column when view indexes exist, otherwise one assignment over the
                    // view range followed by one notification with the column count.
                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).Font.Color = SCStyleExtensions.ToColorData(value);
                                Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ForeColor, -1, _modelColumn, 1, 1, false);
                            }
                        }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).Font.Color = SCStyleExtensions.ToColorData(value);
                    Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ForeColor, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.ForeColor = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the input scope for the column.
        /// </summary>
        /// <remarks>
        /// <para class="clsNote">The default value is InputScopeNameValue.Inherit. <br /></para>
        /// </remarks>
        [FpDescriptionAttribute("Column.InputScope")]
        [DefaultValue(typeof(InputScopeNameValue), "Inherit")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public InputScopeNameValue InputScope
        {
            get
            {
                return InputScopeCore;
            }
            set
            {
                InputScopeCore = value;
            }
        }
        /// <summary>
        /// In extend mode the input scope comes from the stored CellStyleInfo, falling back to
        /// CellStyleInfo.DefaultInputScope; otherwise from the direct style.
        /// </summary>
        internal virtual InputScopeNameValue InputScopeCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extText))
                        {
                            CellStyleInfo s = extText as CellStyleInfo;
                            if (s != null && s.HasInputScope())
                            {
                                return s.InputScope;
                            }
                        }
                        return CellStyleInfo.DefaultInputScope;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.InputScope;
            }
            set
            {
                // The IME-related setters (InputScope, ImeSentenceMode, ImeMode) pass true as the
                // first of the three trailing flags of ApplyExtendDataByView, and true as the last
                // argument of Cell.NotifyStyleChanged, where most other style setters pass false.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel ssm = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasInputScope() || s.InputScope != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.InputScope = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.InputScope, true, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.InputScope = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.InputScope, true, false, true);
                                }
                                // Each legacy write is followed by a repaint of the column's cell
                                // at row -1, whether or not the value changed.
                                InvalidateCell(-1, _modelColumn);
                            }
                        }
                        return;
                    }

                    // Non-legacy route: one modifier, then either per-column application with a
                    // one-column notification, or one range call and one notification.
                    CellStyleInfo aq = new CellStyleInfo();
                    aq.InputScope = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.InputScope);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.InputScope, -1, _modelColumn, -1, 1, true);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.InputScope, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.InputScope = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the desired sentence mode for the column.
        /// </summary>
        /// <value>The sentence mode.</value>
        /// <remarks>
        /// <para class="clsNote"> The default value is ImeSentenceMode.Inherit.<br /></para>
        /// </remarks>
        [FpDescriptionAttribute("Column.ImeSentenceMode")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return ImeSentenceModeCore;
            }
            set
            {
                ImeSentenceModeCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultImeSentenceMode; non-extend reads
        /// use the direct style.
        /// </summary>
        internal virtual ImeSentenceMode ImeSentenceModeCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasImeSentenceMode())
                            {
                                return s.ImeSentenceMode;
                            }
                        }
                        return CellStyleInfo.DefaultImeSentenceMode;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.ImeSentenceMode;
            }
            set
            {
                // Same routes and trailing flags as InputScopeCore, under the ImeSentenceMode
                // flag.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel ssm = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasImeSentenceMode() || s.ImeSentenceMode != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.ImeSentenceMode = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.ImeSentenceMode, true, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.ImeSentenceMode = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.ImeSentenceMode, true, false, true);
                                }
                                // As with InputScope, the repaint runs for every mapped column in
                                // the legacy route, including ones whose value was already equal.
                                InvalidateCell(-1, _modelColumn);
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.ImeSentenceMode = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.ImeSentenceMode);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ImeSentenceMode, -1, _modelColumn, -1, 1, true);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ImeSentenceMode, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.ImeSentenceMode = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the desired IME mode for the specified column.
        /// </summary>
        /// <value>The <see cref="ImeMode"></see> value</value>
        [FpDescriptionAttribute("Column.ImeMode")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ImeMode ImeMode
        {
            get
            {
                return ImeModeCore;
            }
            set
            {
                ImeModeCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultImeMode; non-extend reads use the
        /// direct style.
        /// </summary>
        internal virtual ImeMode ImeModeCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasImeMode())
                            {
                                return s.ImeMode;
                            }
                        }
                        return CellStyleInfo.DefaultImeMode;
                    }
                    UpdateStyleModel();
                }
                return _sInfo.ImeMode;
            }
            set
            {
                // Same routes and trailing flags as InputScopeCore, under the ImeMode flag.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel ssm = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasImeMode() || s.ImeMode != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.ImeMode = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.ImeMode, true, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.ImeMode = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), ssm, ApplyToWorksheet, StyleFlags.ImeMode, true, false, true);
                                    // In this setter the legacy repaint happens only on the branch
                                    // that creates new extend data.
                                    InvalidateCell(-1, _modelColumn);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.ImeMode = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.ImeMode);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ImeMode, -1, _modelColumn, -1, 1, true);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(ssm, ApplyToWorksheet, StyleFlags.ImeMode, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                    return;
                }
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.ImeMode = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>Sets the type of cell border used for this column.</summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Border" /> that determines the type of border.</value>
        [FpDescriptionAttribute("Column.Border")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FarPoint.Win.BorderConverter))]
        public IBorder Border
        {
            get
            {
                return BorderCore;
            }
            set
            {
                BorderCore = value;
            }
        }
        /// <summary>
        /// The legacy route reads a border cached per style id. The non-legacy route converts the
        /// range's Borders into an IBorder through the workbook. The non-extend route reads the
        /// direct style. A legacy miss returns _sInfo.Border as it stands.
        /// </summary>
        internal virtual IBorder BorderCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            IBorder border;
                            if (Workbook.TryGetCachedBorder(GetStyleIdOrColumn(), out border))
                            {
                                return border;
                            }
                        }
                        else
                            return Workbook.GetFarPointBorder(GetRangeForReadOnly(_modelColumn, _modelColumn).Borders);
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.Border;
            }
            set
            {
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    // The value is converted once, before the routes split, and the same converted
                    // border is applied to every column.
                    GrapeCity.Spreadsheet.Border scBorder = DifferentialFormatExtensions.ToBorder(value);
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetBorder(idOrColumn, scBorder, false), model, ApplyToWorksheet, StyleFlags.Border, false, false, true);
                            }
                        }
                        return;
                    }

                    // With view indexes, each mapped column's range receives the border and a
                    // one-cell notification; otherwise the view range receives it and one
                    // notification.
                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).Borders.ApplyBorder(scBorder);
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Border, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).Borders.ApplyBorder(scBorder);
                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Border, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.Border = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>Sets the desired font attributes for the column.</summary>
        /// <value>The font.</value>
        /// <example>
        /// <code>
        /// Sheet1.Columns[1].Font = new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Italic);
        /// </code></example>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [FpDescriptionAttribute("Column.Font")]
        public Font Font
        {
            get
            {
                return FontCore;
            }
            set
            {
                FontCore = value;
            }
        }
        /// <summary>
        /// The non-legacy route converts the range's font to a GDI Font through the workbook. A
        /// null range (a column-header or footer area with no columns, or the sheet corner) falls
        /// through to _sInfo.Font.
        /// </summary>
        internal virtual Font FontCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            Font font;
                            if (Workbook.TryGetFont(GetStyleIdOrColumn(), out font))
                            {
                                return font;
                            }
                        }
                        else
                        {
                            // GetRangeForReadOnly can return null for header, footer and corner
                            // areas, hence the check before converting.
                            GrapeCity.Spreadsheet.IRange range = GetRangeForReadOnly(_modelColumn, _modelColumn);
                            if (range != null)
                                return Workbook.GetGdiFont(range.Font);
                        }
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.Font;
            }
            set
            {
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    // The new font is built with the current ForeColor as its color, and null
                    // becomes an empty font. Reading ForeColor maps the first column again, which
                    // does not disturb the loops below because they remap each column.
                    GrapeCity.Spreadsheet.Font scFont = value != null ? SCStyleExtensions.ToSCFont(value, SCStyleExtensions.ToColorData(ForeColor)) : GrapeCity.Spreadsheet.Font.Empty;
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetFont(idOrColumn, scFont, false), model, ApplyToWorksheet, StyleFlags.Font, false, false, true);
                            }
                        }
                        return;
                    }

                    // Per model column when view indexes exist, otherwise one ApplyFont over the
                    // view range and one notification.
                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).Font.ApplyFont(scFont);
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Font, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).Font.ApplyFont(scFont);
                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Font, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                // Non-extend route: the font value is stored in _sInfo per mapped column.
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.Font = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>Sets a column text indent.</summary>
        /// <value>The cell indent in levels. The value must be greater than or equal to zero.</value>
        [FpDescriptionAttribute("Column.TextIndent")]
        public int TextIndent
        {
            get
            {
                return TextIndentCore;
            }
            set
            {
                TextIndentCore = value;
            }
        }
        /// <summary>
        /// The legacy route reads the indent from the cached alignment of the style id, and the
        /// non-legacy route reads the range's IndentLevel.
        /// </summary>
        internal virtual int TextIndentCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            GrapeCity.Spreadsheet.Alignment alignment;
                            if (Workbook.TryGetAlignment(GetStyleIdOrColumn(), out alignment))
                            {
                                return alignment.Indent;
                            }
                        }
                        else
                            return GetRangeForReadOnly(_modelColumn, _modelColumn).IndentLevel;
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.TextIndent;
            }
            set
            {
                // Negative indents throw before anything is written; 0 is accepted and stored like
                // any other level.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                // Workbook.SetIndent changes only the indent part of the id's
                                // alignment and returns the id that carries it.
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetIndent(idOrColumn, value, false), model, ApplyToWorksheet, StyleFlags.TextIndent, false, false, true);
                            }
                        }
                        return;
                    }

                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).IndentLevel = value;
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.TextIndent, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).IndentLevel = value;
                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.TextIndent, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.TextIndent = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the cell padding setting.
        /// </summary>
        /// <value>The cell padding.</value>
        [FpDescriptionAttribute("Column.CellPadding")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public CellPadding CellPadding
        {
            get
            {
                return CellPaddingCore;
            }
            set
            {
                CellPaddingCore = value;
            }
        }
        /// <summary>
        /// Returns one cached object. It is created and subscribed on first use, then refreshed
        /// from the stored padding on each read. In extend mode, a column with no stored padding
        /// leaves the object as it was after the previous read. Because of the subscription, a
        /// PropertyChanged raised by the returned object calls CommitCellPadding for the whole
        /// range.
        /// </summary>
        internal virtual CellPadding CellPaddingCore
        {
            get
            {
                // An unmapped first column skips the refresh and returns the cached object, which
                // may still be null if it was never created.
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_cellPad == null)
                    {
                        _cellPad = new CellPadding();
                        _cellPad.PropertyChanged += new PropertyChangedEventHandler(OnCellPaddingChanged);
                    }

                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasCellPadding())
                            {
                                _cellPad.CopyFrom(s.CellPadding, false);
                            }
                        }
                    }
                    else
                    {
                        UpdateStyleModel();
                        _cellPad.CopyFrom(_sInfo.CellPadding, false);
                    }
                }
                return _cellPad;
            }
            set
            {
                // Assigning the cached object itself writes nothing. Any other value, including
                // null, which becomes a new default padding, replaces the cache and is committed
                // immediately.
                if (_cellPad != value)
                {
                    SetCellPaddingInternal(value);
                    CommitCellPadding();
                }
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old cached padding to the new one, so
        /// only the current object triggers write-backs. The old object can then be changed without
        /// any effect on the sheet.
        /// </summary>
        private void SetCellPaddingInternal(CellPadding s)
        {
            if (_cellPad != null)
            {
                _cellPad.PropertyChanged -= new PropertyChangedEventHandler(OnCellPaddingChanged);
            }

            _cellPad = s != null ? s : new CellPadding();
            _cellPad.PropertyChanged += new PropertyChangedEventHandler(OnCellPaddingChanged);
        }

        /// <summary>
        /// Event handler for the cached padding: any property change commits the whole padding to
        /// the range.
        /// </summary>
        internal void OnCellPaddingChanged(object sender, PropertyChangedEventArgs e)
        {
            CommitCellPadding();
        }

        /// <summary>
        /// Writes _cellPad to every mapped column by the same three routes as the other style
        /// setters, under the CellPadding flag. Stored padding objects are filled with CopyFrom
        /// rather than assigned, so the cached object itself is not stored as a column's padding.
        /// </summary>
        private void CommitCellPadding()
        {
            if (_usesExtendStyle)
            {
                ISheetStyleModel model = GetStyleModel();
                if (LegacyStyle)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            int idOrColumn = GetStyleIdOrColumn();
                            CellStyleInfo s;
                            if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                            {
                                s = extendData as CellStyleInfo;
                                // Padding that is equal by CellPadding's != operator leaves the
                                // stored data alone. Otherwise a clone is taken, its padding is
                                // created if missing, and that padding is overwritten from
                                // _cellPad.
                                if (s.CellPadding != _cellPad)
                                {
                                    s = s.CloneInternal() as CellStyleInfo;
                                    if (s.CellPadding == null)
                                        s.CellPadding = new CellPadding();

                                    s.CellPadding.CopyFrom(_cellPad, true);
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), model, ApplyToWorksheet, StyleFlags.CellPadding, false, false, true);
                                }
                            }
                            else
                            {
                                s = new CellStyleInfo();
                                s.CellPadding = new CellPadding();
                                s.CellPadding.CopyFrom(_cellPad, false);
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), model, ApplyToWorksheet, StyleFlags.CellPadding, false, false, true);
                            }
                        }
                    }
                    return;
                }

                // Non-legacy route: a fresh padding copied from _cellPad goes into a one-property
                // CellStyleInfo, applied per column or over the view range.
                CellStyleInfo aq = new CellStyleInfo();
                aq.CellPadding = new CellPadding();
                aq.CellPadding.CopyFrom(_cellPad, false);
                FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.CellPadding);
                if (OwnerSheet.HasViewIndexes)
                {
                    Worksheet sheet = WorksheetSC;
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                            Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.CellPadding, -1, _modelColumn, 1, 1, false);
                        }
                    }
                    return;
                }

                WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.CellPadding, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                return;
            }

            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    // Non-extend route: after the refresh, _sInfo's own padding is overwritten in
                    // place from _cellPad and then committed.
                    _sInfo.CellPadding.CopyFrom(_cellPad, true);
                    CommitStyleModel();
                }
            }
        }

        /// <summary>Sets how the text is displayed horizontally in the column.</summary>
        /// <value>The type of horizontal alignment.</value>
        [FpDescriptionAttribute("Column.HorizontalAlignment")]
        public CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return HorizontalAlignmentCore;
            }
            set
            {
                HorizontalAlignmentCore = value;
            }
        }
        /// <summary>
        /// Alignments are stored in the worksheet's own enumeration and converted with
        /// DifferentialFormatExtensions in both directions. A legacy miss returns
        /// _sInfo.HorizontalAlignment as it stands.
        /// </summary>
        internal virtual CellHorizontalAlignment HorizontalAlignmentCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            GrapeCity.Spreadsheet.HorizontalAlignment halign;
                            if (Workbook.TryGetHorizontalAlignment(GetStyleIdOrColumn(), out halign))
                            {
                                return DifferentialFormatExtensions.ToCellHorizontalAlignment(halign);
                            }
                        }
                        else
                            return DifferentialFormatExtensions.ToCellHorizontalAlignment(GetRangeForReadOnly(_modelColumn, _modelColumn).HorizontalAlignment);
                    }
                    else
                        UpdateStyleModel();
                }

                return _sInfo.HorizontalAlignment;
            }
            set
            {
                // The legacy route calls Workbook.SetHAlignment; the non-legacy route assigns the
                // converted value to each range.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetHAlignment(idOrColumn, DifferentialFormatExtensions.ToHorizontalAlignment(value), false), model, ApplyToWorksheet, StyleFlags.HorizontalAlignment, false, false, true);
                            }
                        }
                        return;
                    }

                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.HorizontalAlignment, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);
                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.HorizontalAlignment, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.HorizontalAlignment = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>Sets how the text is displayed vertically in the column.</summary>
        /// <value>The type of vertical alignment.</value>
        [FpDescriptionAttribute("Column.VerticalAlignment")]
        public CellVerticalAlignment VerticalAlignment
        {
            get
            {
                return VerticalAlignmentCore;
            }
            set
            {
                VerticalAlignmentCore = value;
            }
        }
        /// <summary>
        /// Same read rules as HorizontalAlignmentCore, using the cached vertical alignment or the
        /// range's VerticalAlignment.
        /// </summary>
        internal virtual CellVerticalAlignment VerticalAlignmentCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            GrapeCity.Spreadsheet.VerticalAlignment valign;
                            if (Workbook.TryGetVerticalAlignment(GetStyleIdOrColumn(), out valign))
                            {
                                return DifferentialFormatExtensions.ToCellVerticalAlignment(valign);
                            }
                        }
                        else
                            return DifferentialFormatExtensions.ToCellVerticalAlignment(GetRangeForReadOnly(_modelColumn, _modelColumn).VerticalAlignment);
                    }
                    else
                        UpdateStyleModel();
                }

                return _sInfo.VerticalAlignment;
            }
            set
            {
                // Same routes as the horizontal setter, through Workbook.SetVAlignment or the
                // range's VerticalAlignment.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetVAlignment(idOrColumn, DifferentialFormatExtensions.ToVerticalAlignment(value), false), model, ApplyToWorksheet, StyleFlags.VerticalAlignment, false, false, true);
                            }
                        }
                        return;
                    }

                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.VerticalAlignment, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.VerticalAlignment, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.VerticalAlignment = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the column should be sorted automatically.
        /// </summary>
        /// <value>A <see cref="System.Boolean"></see> that determines whether the column should be automatically sorted.</value>
        /// <example>
        /// <code>
        /// Sheet1.Columns[4].AllowAutoSort = true;
        /// </code>
        /// </example>
        [System.ComponentModel.DefaultValue(false)]
        [FpDescriptionAttribute("Column.AllowAutoSort")]
        public bool AllowAutoSort
        {
            get
            {
                return AllowAutoSortCore;
            }
            set
            {
                AllowAutoSortCore = value;
            }
        }
        /// <summary>
        /// Whole-sheet, footer and corner columns read false. Other columns ask the sheet about the
        /// first view index only.
        /// </summary>
        internal virtual bool AllowAutoSortCore
        {
            get
            {
                if (IsWholeSheet || _isFooter || _isSheetCorner)
                    return false;
                else
                    return OwnerSheet.GetColumnAllowAutoSort(viewcolumn);
            }
            set
            {
                if (_isFooter || _isSheetCorner)
                    return;
                // The count is viewcolumn2 - viewcolumn + 1, so 4..6 gives 3; an end index of -1
                // is passed unchanged as -1. Whole-sheet, footer and corner columns change
                // nothing.
                if (!IsWholeSheet)
                    OwnerSheet.SetColumnRangeAutoSortAllowed(viewcolumn, viewcolumn2 == -1 ? viewcolumn2 : (viewcolumn2 - viewcolumn + 1), value, false);
            }
        }

        /// <summary>Indicates whether the sort indicator is visible.</summary>
        /// <value>A Boolean value that determines whether the indicator is visible.</value>
        [System.ComponentModel.DefaultValue(true)]
        [FpDescriptionAttribute("Column.ShowSortIndicator")]
        public bool ShowSortIndicator
        {
            get
            {
                return ShowSortIndicatorCore;
            }
            set
            {
                ShowSortIndicatorCore = value;
            }
        }
        /// <summary>
        /// Asks the sheet about the first view index only, even for a whole-sheet column, where
        /// that index is -1, or 0 after widening.
        /// </summary>
        internal virtual bool ShowSortIndicatorCore
        {
            get
            {
                return OwnerSheet.GetColumnShowSortIndicator(viewcolumn);
            }
            set
            {
                // Whole-sheet columns write nothing; otherwise the range's column count goes to
                // the sheet, e.g. 2..2 gives 1.
                if (!IsWholeSheet)
                    OwnerSheet.SetColumnShowSortIndicator(viewcolumn, viewcolumn2 - viewcolumn + 1, value);
            }
        }

        /// <summary>Indicates whether a filter button is available on this column.</summary>
        /// <value>A Boolean value that determines whether a filter button is available.</value>
        [System.ComponentModel.DefaultValue(false)]
        [FpDescriptionAttribute("Column.AllowAutoFilter")]
        public bool AllowAutoFilter
        {
            get
            {
                return AllowAutoFilterCore;
            }
            set
            {
                AllowAutoFilterCore = value;
            }
        }
        /// <summary>
        /// Only mapped-range data columns can report a filter button; whole-sheet, header, corner
        /// and footer columns read false.
        /// </summary>
        internal virtual bool AllowAutoFilterCore
        {
            get
            {
                if (IsWholeSheet || _isRowHeader || _isColumnHeader || _isSheetCorner || _isFooter)
                    return false;
                else
                    return OwnerSheet.GetColumnAllowFilter(viewcolumn);
            }
            set
            {
                // Header, corner and footer columns, and sheets whose data model implements
                // IGroupSupport, change nothing.
                if (_isRowHeader || _isColumnHeader || _isSheetCorner || _isFooter ||
                        OwnerSheet.DataModel is IGroupSupport) return;

                // hiding is true only when filters are being turned off while the sheet's row
                // filter is a HideRowFilter. Only then are the drawing container's DrawUndraw and
                // DrawDraw calls made around the change.
                bool hiding = !value && (OwnerSheet.RowFilter is HideRowFilter);
                bool changed = false;

                // A worksheet AutoFilter whose range row is not -1 makes the setter return with
                // nothing changed.
                RangeAutoFilter af = (RangeAutoFilter)((Worksheet)OwnerSheet.Worksheet).AutoFilter;
                if (af != null)
                {
                    if (af.Range.Row != -1)
                    {
                        return;
                    }
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    // A whole-sheet column skips every index but still runs the view refresh after
                    // the loop.
                    if (IsWholeSheet)
                    {
                        continue;
                    }
                    if (TryMapModelColumn(i))
                    {
                        if (value)
                        {
                            // Turning a filter on creates a HideRowFilter for the sheet when it
                            // has no row filter, then adds view index i to it.
                            if (OwnerSheet.RowFilter == null)
                            {
                                OwnerSheet.RowFilter = new HideRowFilter(OwnerSheet);
                            }
                            OwnerSheet.RowFilter.AddColumn(i);
                        }
                        else
                        {
                            if (OwnerSheet.RowFilter != null)
                            {
                                // The filter index is looked up by model index. DrawUndraw runs
                                // once, before the first filtered column is removed, and changed
                                // records that so DrawDraw(true) runs once after the loop.
                                if (hiding && OwnerSheet.RowFilter.GetColumnFilterIndexFromColumnIndex(OwnerSheet.GetModelColumnFromViewColumn(i)) != -1)
                                {
                                    if (!changed)
                                    {
                                        OwnerSheet.DrawingContainer.DrawUndraw();
                                    }
                                    changed = true;
                                }
                                OwnerSheet.RowFilter.RemoveColumn(i);
                            }
                        }
                    }
                }

                // Every view that shows this sheet drops its filter state for the first view
                // column and has the drawing container relocated to its active row and column
                // viewports.
                foreach (SpreadView sv in OwnerSheet.SpreadViews)
                {
                    if (sv.GetSheetView() == OwnerSheet)
                    {
                        sv.RemoveColumnFilterState(viewcolumn, OwnerSheet);
                        OwnerSheet.DrawingContainer.ChangeParentLocation(sv, sv.GetActiveRowViewportIndex(), sv.GetActiveColumnViewportIndex(), false, true);
                    }
                }

                if (hiding && changed)
                {
                    OwnerSheet.DrawingContainer.DrawDraw(true);
                }
            }
        }

        /// <summary>
        /// Gets the desired editor for the specified column.
        /// </summary>
        /// <value>The editor.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditor Editor
        {
            get
            {
                return EditorCore;
            }
            set
            {
                EditorCore = value;
            }
        }
        /// <summary>
        /// Reads the editor from the CellStyleInfo of the style id in extend mode. When none is
        /// stored, or in non-extend mode, the value comes from _sInfo.
        /// </summary>
        internal virtual IEditor EditorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasEditor())
                            {
                                return s.Editor;
                            }
                        }
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.Editor;
            }
            set
            {
                // The legacy route compares the stored editor by reference and clones the stored
                // data before setting the new one.
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasEditor() || s.Editor != value)
                                    {
                                        s = extendData.CloneInternal() as CellStyleInfo;
                                        s.Editor = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.Editor, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.Editor = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.Editor, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                }
                else
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            UpdateStyleModel();
                            _sInfo.Editor = value;
                            CommitStyleModel();
                        }
                    }
                }
            }
        }

        /// <summary>Sets the renderer to use for the specified cell.</summary>
        /// <value>The <see cref="FarPoint.Win.Spread.Renderer"></see> that supplies a view of the data.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRenderer Renderer
        {
            get
            {
                return RendererCore;
            }
            set
            {
                RendererCore = value;
            }
        }
        /// <summary>
        /// Reads the renderer from the stored CellStyleInfo in extend mode, otherwise from the
        /// direct style; a miss returns _sInfo.Renderer.
        /// </summary>
        internal virtual IRenderer RendererCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasRenderer())
                            {
                                return s.Renderer;
                            }
                        }
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.Renderer;
            }
            set
            {
                // The legacy route clones the stored data when the renderer differs and registers
                // new data when there is none, under the Renderer flag.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasRenderer() || s.Renderer != value)
                                    {
                                        s = extendData.CloneInternal() as CellStyleInfo;
                                        s.Renderer = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), model, ApplyToWorksheet, StyleFlags.Renderer, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.Renderer = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), model, ApplyToWorksheet, StyleFlags.Renderer, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    // In non-legacy extend mode, header and footer columns apply the renderer
                    // through their area's sub-worksheet, per column or over the view range.
                    if (_isFooter || _isColumnHeader || _isRowHeader)
                    {
                        Worksheet sheet = WorksheetSC;
                        CellStyleInfo aq = new CellStyleInfo();
                        aq.Renderer = value;
                        FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.Renderer);
                        if (OwnerSheet.HasViewIndexes)
                        {
                            for (int i = viewcolumn; i <= viewcolumn2; i++)
                            {
                                if (IsWholeSheet || TryMapModelColumn(i))
                                {
                                    sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                    Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Renderer, -1, _modelColumn, 1, 1, false);
                                }
                            }
                            return;
                        }
                        sheet.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                        Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.Renderer, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                        return;
                    }
                }
                else
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            UpdateStyleModel();
                            _sInfo.Renderer = value;
                            CommitStyleModel();
                        }
                    }
                }
            }
        }

        /// <summary>Sets the formatter to use for the specified cell.</summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Formatter"></see> that supplies the algorithm for formatting the display value of the specified cell.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormatter Formatter
        {
            get
            {
                return FormatterCore;
            }
            set
            {
                FormatterCore = value;
            }
        }
        /// <summary>
        /// Reads the formatter from the number-format extend data of the style id when that data is
        /// a WinNumberFormatExtendData; otherwise it returns _sInfo.Formatter.
        /// </summary>
        internal virtual IFormatter FormatterCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        ISpreadWinNumberFormatExtendData nfe;
                        if (Workbook.TryGetNumberFormatExtendData(GetStyleIdOrColumn(), out nfe))
                        {
                            WinNumberFormatExtendData nf = nfe as WinNumberFormatExtendData;
                            if (nf != null)
                            {
                                return nf.Formatter;
                            }
                        }
                    }
                    else
                        UpdateStyleModel();
                }

                return _sInfo.Formatter;
            }
            set
            {
                if (_usesExtendStyle)
                {
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                // ApplyFormatter does the compare, clone and id switch for each
                                // mapped column.
                                ApplyFormatter(GetStyleIdOrColumn(), value);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // Non-extend route: the formatter goes into _sInfo per mapped column.
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            UpdateStyleModel();
                            _sInfo.Formatter = value;
                            CommitStyleModel();
                        }
                    }
                }
            }
        }

        /// <summary>Sets whether the value in the cell can be changed by the user at run time. </summary>
        /// <value>If true, the cell is locked. The user cannot change the contents of the cell. The default is false, meaning the cell is not locked.</value>
        /// <remarks>
        /// <para class="clsNote">This property requires that the <see cref="FarPoint.Win.Spread.RalraNo.LockSheet"/> property to be true.</para>
        /// </remarks>
        [FpDescriptionAttribute("Column.Locked")]
        public bool Locked
        {
            get
            {
                return LockedCore;
            }
            set
            {
                LockedCore = value;
            }
        }
        /// <summary>
        /// The legacy route reads the lock flag cached per style id; the non-legacy route reads the
        /// range's Locked; the non-extend route reads the direct style.
        /// </summary>
        internal virtual bool LockedCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (LegacyStyle)
                        {
                            bool locked;
                            if (Workbook.TryGetLocked(GetStyleIdOrColumn(), out locked))
                            {
                                return locked;
                            }
                        }
                        else
                            return GetRangeForReadOnly(_modelColumn, _modelColumn).Locked;
                    }
                    else
                        UpdateStyleModel();
                }

                return _sInfo.Locked;
            }
            set
            {
                // Same routes as the color setters: Workbook.SetLocked in legacy mode, the range's
                // Locked otherwise, each followed by a notification under the Locked flag.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel styleModel = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetLocked(idOrColumn, value, false), styleModel, ApplyToWorksheet, StyleFlags.Locked, false, false, true);
                            }
                        }
                        return;
                    }

                    if (OwnerSheet.HasViewIndexes)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                GetRangeForReadOnly(_modelColumn, _modelColumn).Locked = value;
                                Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.Locked, -1, _modelColumn, 1, 1, false);
                            }
                        return;
                    }

                    GetRangeForReadOnly(viewcolumn, viewcolumn2).Locked = value;
                    Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.Locked, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.Locked = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the desired font attributes for the specified locked column.
        /// </summary>
        /// <value>The font.</value>
        /// <remarks>
        /// <note type="caution">Set the <see cref="Column.Locked"></see> property to true for each column to be locked.</note>
        /// </remarks>
        [FpDescriptionAttribute("Column.LockFont")]
        public Font LockFont
        {
            get
            {
                return LockFontCore;
            }
            set
            {
                LockFontCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultLockFont when no lock font is
        /// stored.
        /// </summary>
        internal virtual Font LockFontCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasLockFont())
                            {
                                return s.LockFont;
                            }
                        }
                        return CellStyleInfo.DefaultLockFont;
                    }
                    UpdateStyleModel();
                }

                return _sInfo.LockFont;
            }
            set
            {
                // Same three routes as the other CellStyleInfo setters, under the LockFont flag.
                // The legacy equality test compares Font objects with !=.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel styleModel = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasLockFont() || s.LockFont != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.LockFont = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockFont, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.LockFont = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockFont, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.LockFont = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.LockFont);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockFont, -1, _modelColumn, 1, 1, false);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockFont, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.LockFont = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the foreground color for the column when it is locked.
        /// </summary>
        /// <value>The foreground color.</value>
        /// <remarks>
        /// <note type="caution">Set the <see cref="Column.Locked"></see> property to <c>true</c> for each column to be locked.</note>
        /// </remarks>
        [FpDescriptionAttribute("Column.LockForeColor")]
        public Color LockForeColor
        {
            get
            {
                return LockForeColorCore;
            }
            set
            {
                LockForeColorCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultLockForeColor.
        /// </summary>
        internal virtual Color LockForeColorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasLockForeColor())
                            {
                                return s.LockForeColor;
                            }
                        }
                        return CellStyleInfo.DefaultLockForeColor;
                    }
                    UpdateStyleModel();
                }

                return _sInfo.LockForeColor;
            }
            set
            {
                // Same three routes under the LockForeColor flag, with a style-model notification
                // after each non-legacy application.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel styleModel = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasLockForeColor() || s.LockForeColor != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.LockForeColor = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockForeColor, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.LockForeColor = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockForeColor, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.LockForeColor = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.LockForeColor);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockForeColor, -1, _modelColumn, 1, 1, false);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockForeColor, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.LockForeColor = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the background color of the columns when locked.
        /// </summary>
        /// <value>The background color.</value>
        /// <remarks>
        /// <note type="caution">Set the <see cref="Column.Locked"></see> property to <c>true</c> for each column to be locked.</note>
        /// </remarks>
        [FpDescriptionAttribute("Column.LockBackColor")]
        public Color LockBackColor
        {
            get
            {
                return LockBackColorCore;
            }
            set
            {
                LockBackColorCore = value;
            }
        }
        /// <summary>
        /// Extend-mode reads fall back to CellStyleInfo.DefaultLockBackColor.
        /// </summary>
        internal virtual Color LockBackColorCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        if (Workbook.TryGetExtendData(GetStyleIdOrColumn(), out var extext))
                        {
                            CellStyleInfo s = extext as CellStyleInfo;
                            if (s != null && s.HasLockBackColor())
                            {
                                return s.LockBackColor;
                            }
                        }
                        return CellStyleInfo.DefaultLockBackColor;
                    }
                    UpdateStyleModel();
                }

                return _sInfo.LockBackColor;
            }
            set
            {
                // Same three routes under the LockBackColor flag.
                if (_usesExtendStyle)
                {
                    ISheetStyleModel styleModel = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo s;
                                if (Workbook.TryGetExtendData(idOrColumn, out var extendData))
                                {
                                    s = extendData as CellStyleInfo;
                                    if (!s.HasLockBackColor() || s.LockBackColor != value)
                                    {
                                        s = s.CloneInternal() as CellStyleInfo;
                                        s.LockBackColor = value;
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockBackColor, false, false, true);
                                    }
                                }
                                else
                                {
                                    s = new CellStyleInfo();
                                    s.LockBackColor = value;
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, s, false), styleModel, ApplyToWorksheet, StyleFlags.LockBackColor, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    CellStyleInfo aq = new CellStyleInfo();
                    aq.LockBackColor = value;
                    FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.LockBackColor);
                    if (OwnerSheet.HasViewIndexes)
                    {
                        Worksheet sheet = WorksheetSC;
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockBackColor, -1, _modelColumn, 1, 1, false);
                            }
                        }
                        return;
                    }

                    WorksheetSC.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, applyStyleData);
                    Cell.NotifyStyleChanged(styleModel, ApplyToWorksheet, StyleFlags.LockBackColor, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    return;
                }

                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.LockBackColor = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the column's preferred width that fits its content.
        /// </summary>
        /// <returns>
        /// A float that holds the preferred width of the column.
        /// </returns>
        [FpDescriptionAttribute("Column.GetPreferredWidth")]
        public float GetPreferredWidth()
        {
            // Measures only the first view column of the range. Row header columns use the row
            // header measurement instead of the data-column one.
            if (_isRowHeader)
            {
                return OwnerSheet.MeasureRowHeaderWidth(viewcolumn);
            }
            return OwnerSheet.GetPreferredColumnWidth(viewcolumn);
        }

        /// <summary>
        /// Controls how adjacent cells with the same value are merged.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Model.MergePolicy">MergePolicy</see> property value. </value>
        /// <example>
        ///<code>
        ///this.ralraNo1.ActiveSheet.Columns[5].MergePolicy = FarPoint.Win.Spread.Model.MergePolicy.Always;
        ///</code></example>
        [FpDescriptionAttribute("Column.MergePolicy")]
        public MergePolicy MergePolicy
        {
            get
            {
                return MergePolicyCore;
            }
            set
            {
                MergePolicyCore = value;
            }
        }
        /// <summary>
        /// Merge policy lives in the axis model per model column. An unmapped first column reads
        /// MergePolicy.None, and the setter writes each mapped column.
        /// </summary>
        internal virtual MergePolicy MergePolicyCore
        {
            get
            {
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me != null)
                        return me.GetMergePolicy(_modelColumn);
                }
                return MergePolicy.None;
            }
            set
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                        {
                            me.SetMergePolicy(_modelColumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>Sets attributes of the cell type.</summary>
        /// <value>
        ///   <para>A <see cref="FarPoint.Win.Spread.CellType.ICellType" /> that supports different types of cells such as check box, numeric, or text.</para>
        ///   <para>  By default, this value is <c>Nothing</c>. </para>
        /// </value>
        [FpDescriptionAttribute("Column.CellType")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DesignTimeCellTypeConverter))]
        public ICellType CellType
        {
            get
            {
                return CellTypeCore;
            }
            set
            {
                CellTypeCore = value;
            }
        }
        internal virtual ICellType CellTypeCore
        {
            get
            {
                // In extend mode a cell type is reported only when three references agree: the
                // stored editor is an ICellType, the renderer is the same object, and the
                // formatter in the number-format extend data of the same id is that object too.
                // Any mismatch, for example a renderer set on its own, falls through to
                // _sInfo.CellType.
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    if (_usesExtendStyle)
                    {
                        int column = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(column, out var result))
                        {
                            CellStyleInfo cellTypeExtendData = result as CellStyleInfo;
                            ISpreadWinNumberFormatExtendData nf;
                            if (cellTypeExtendData != null &&
                                cellTypeExtendData.Editor is ICellType &&
                                (object)cellTypeExtendData.Editor == (object)cellTypeExtendData.Renderer &&
                                Workbook.TryGetNumberFormatExtendData(column, out nf) &&
                                (object)((WinNumberFormatExtendData)nf).Formatter == (object)cellTypeExtendData.Editor)
                            {
                                return cellTypeExtendData.Editor as ICellType;
                            }
                        }
                    }
                    else
                        UpdateStyleModel();
                }
                return _sInfo.CellType;
            }
            set
            {
                if (_usesExtendStyle)
                {
                    ISheetStyleModel model = GetStyleModel();
                    if (LegacyStyle)
                    {
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                int idOrColumn = GetStyleIdOrColumn();
                                CellStyleInfo aq;
                                ICellType oldExtendedCellType;
                                WinNumberFormatExtendData nf;
                                IFormatter oldNumberFormat;
                                // Cell.PrepareCellTypeExtend builds the new CellStyleInfo, reports
                                // the previous cell type, and returns true when the extend data
                                // has to change. The number-format half is prepared separately.
                                if (Cell.PrepareCellTypeExtend(value, idOrColumn, Workbook, out aq, out oldExtendedCellType))
                                {
                                    if (Cell.PrepareNumberFormatExtend(idOrColumn, value, Workbook, out nf, out oldNumberFormat))
                                    {
                                        // The formatter is applied first, with the last argument
                                        // false, and the style id is then read again, because the
                                        // first apply can move the column to a new id that the
                                        // second apply must start from.
                                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetFormatter(idOrColumn, nf, false), model, ApplyToWorksheet, StyleFlags.NumberFormat, false, false, false);
                                        idOrColumn = GetStyleIdOrColumn();
                                        // The old cell type counts for the character-set repaint
                                        // only when it was also the old formatter; otherwise it is
                                        // passed on as null.
                                        if ((object)oldExtendedCellType != (object)oldNumberFormat)
                                            oldExtendedCellType = null;
                                    }
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetExtendData(idOrColumn, aq, false), model, ApplyToWorksheet, StyleFlags.CellType, false, false, true);
                                    // Repaints the column's cell only if the character set of the
                                    // cell type changed.
                                    InvalidateCell(-1, _modelColumn, oldExtendedCellType, value);
                                }
                                else if (Cell.PrepareNumberFormatExtend(idOrColumn, value, Workbook, out nf, out oldNumberFormat))
                                {
                                    // Extend data is unchanged but the number format differs, so
                                    // only the formatter is applied, this time with the last
                                    // argument true.
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.SetFormatter(idOrColumn, nf, false), model, ApplyToWorksheet, StyleFlags.NumberFormat, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    Worksheet sheet = WorksheetSC;
                    if (OwnerSheet.HasViewIndexes)
                    {
                        // Editor and renderer are set to the same object, which is the identity
                        // the getter checks for. The formatter modifier is built from the same
                        // object.
                        CellStyleInfo aq = new CellStyleInfo();
                        aq.Editor = value;
                        aq.Renderer = value;
                        FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.CellType);
                        FormatterNumberFormatModifier formatData = new FormatterNumberFormatModifier(value);
                        for (int i = viewcolumn; i <= viewcolumn2; i++)
                        {
                            if (IsWholeSheet || TryMapModelColumn(i))
                            {
                                sheet.ApplyStyleExtend(-1, _modelColumn, -1, _modelColumn, applyStyleData);
                                sheet.ApplyStyleFormatter(-1, _modelColumn, -1, _modelColumn, formatData);
                                Cell.NotifyStyleChanged(model, ApplyToWorksheet, StyleFlags.CellType, -1, _modelColumn, 1, 1, false);
                            }
                        }
                        return;
                    }

                    // Without view indexes the view range is written in one pass by the shared
                    // helper.
                    ApplyCellTypeToRange(sheet, model, ApplyToWorksheet, value, viewcolumn, viewcolumn2);
                    return;
                }

                // Non-extend route: the cell type goes into _sInfo per mapped column.
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.CellType = value;
                        CommitStyleModel();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a cell type over columns startColumn..endColumn at all rows in one pass: editor
        /// and renderer into the style extend data, the formatter into the number format, then one
        /// notification with the column count, e.g. 2..4 gives 3. It is static, so callers supply
        /// the worksheet and the style model.
        /// </summary>
        internal static void ApplyCellTypeToRange(Worksheet sheet, ISheetStyleModel ssm, bool applyToWorksheet, ICellType celltype, int startColumn, int endColumn)
        {
            CellStyleInfo aq = new CellStyleInfo();
            aq.Editor = celltype;
            aq.Renderer = celltype;
            FlagExtendDataModifier applyStyleData = new FlagExtendDataModifier(aq, StyleFlags.CellType);
            FormatterNumberFormatModifier formatData = new FormatterNumberFormatModifier(celltype);

            sheet.ApplyStyleExtend(-1, startColumn, -1, endColumn, applyStyleData);
            sheet.ApplyStyleFormatter(-1, startColumn, -1, endColumn, formatData);
            Cell.NotifyStyleChanged(ssm, applyToWorksheet, StyleFlags.CellType, -1, startColumn, -1, endColumn - startColumn + 1, false);
        }

        /// <summary> Returns whether the specified object is equal to the current object.</summary>
        /// <param name="o">The specified object. </param>
        /// <returns>true if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            // Two columns are equal when they share the owning sheet by reference and have the
            // same range and area flags. IsWholeSheet and cached state are not compared, and
            // widened whole-sheet columns compare by their widened range.
            if (o is Column)
            {
                Column column = (Column)o;
                return (OwnerSheet == column.OwnerSheet && viewcolumn == column.viewcolumn && viewcolumn2 == column.viewcolumn2 &&
                        _isRowHeader == column._isRowHeader && _isColumnHeader == column._isColumnHeader &&
                       _isSheetCorner == column._isSheetCorner && _isFooter == column._isFooter);
            }

            return false;
        }

        ///<exclude/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        ///<summary> Adds new columns at the view index of this column.</summary>
        public void Add()
        {
            // Column header and footer columns insert one column into the sheet's main Columns
            // collection at the mapped model index, whatever the range length. Other areas insert
            // viewcolumn2 - viewcolumn + 1 columns through IRangeSupport, so 3..4 inserts 2. A
            // whole-sheet or unmapped column adds nothing.
            if (_isColumnHeader || _isFooter)
            {
                if (!IsWholeSheet && TryMapModelColumn(viewcolumn))
                {
                    OwnerSheet.Columns.Add(_modelColumn, 1);
                    return;
                }
            }
            ISheetDataModel dataModel = GetDataModel();
            if (!IsWholeSheet && TryMapModelColumn(viewcolumn) && dataModel is IRangeSupport)
            {
                ((IRangeSupport)dataModel).AddColumns(_modelColumn, viewcolumn2 - viewcolumn + 1);
            }
        }

        ///<summary> Removes the range of columns represented by this column from the sheet.</summary>
        public void Remove()
        {
            // Column header and footer columns remove one main-sheet column at the mapped index.
            // Other areas remove one column at a time at the first mapped model index, once per
            // column in the range.
            if (!IsWholeSheet && TryMapModelColumn(viewcolumn))
            {
                if (_isColumnHeader || _isFooter)
                {
                    OwnerSheet.Columns.Remove(_modelColumn, 1);
                    return;
                }
            }
            ISheetDataModel dataModel = GetDataModel();
            if (!IsWholeSheet && TryMapModelColumn(viewcolumn) && dataModel is IRangeSupport)
            {
                int j;
                // Repeating the removal at the same model index takes consecutive model columns
                // when each removal shifts later columns down; range 3..5 mapped to model 3 makes
                // three calls at index 3.
                for (j = viewcolumn2 - viewcolumn + 1; j > 0; j--)
                {
                    ((IRangeSupport)dataModel).RemoveColumns(_modelColumn, 1);
                }
            }
        }

        /// <summary>
        /// Converts this column to its equivalent string representation using the current settings in the <see cref="SheetView.ReferenceStyle"></see> property.
        /// </summary>
        /// <returns>The string equivalent </returns>
        public override string ToString()
        {
            return this.ToString(OwnerSheet.ReferenceStyle);
        }

        /// <summary>
        /// Converts this column to its equivalent string representation using the specified reference style.
        /// </summary>
        /// <param name="referenceStyle">A value of the ReferenceStyle enumeration that represents the style in which to return the string.</param>
        /// <returns>The string equivalent </returns>
        public string ToString(ReferenceStyle referenceStyle)
        {
            // Header and footer columns give an empty string, as does a data model without
            // IExpressionSupport or a style other than A1 or R1C1. A1 output is absolute ($X:$Y),
            // with letters from GetColumnLetters(index + 2 - StartingColumnNumber); with
            // StartingColumnNumber 1 the first column passes 1. R1C1 output is 1-based, so columns
            // 0..2 give C1:C3.
            if (_isRowHeader || _isColumnHeader || _isFooter)
            {
                return string.Empty;
            }
            ISheetDataModel dataModel = GetDataModel();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (dataModel is IExpressionSupport)
            {
                switch (referenceStyle)
                {
                    case ReferenceStyle.A1:
                        sb.Append("$");
                        sb.Append(OwnerSheet.GetColumnLetters(viewcolumn + 2 - OwnerSheet.StartingColumnNumber));
                        sb.Append(":$");
                        sb.Append(OwnerSheet.GetColumnLetters(viewcolumn2 + 2 - OwnerSheet.StartingColumnNumber));
                        break;
                    case ReferenceStyle.R1C1:
                        sb.Append("C");
                        sb.Append((viewcolumn + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        sb.Append(":C");
                        sb.Append((viewcolumn2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts this column to its equivalent string representation using the current settings in the <see cref="SheetView.ReferenceStyle"></see> property.
        /// </summary>
        /// <param name="relativeTo">The column to use as the relative location of this column.</param>
        /// <returns>The string equivalent </returns>
        public string ToString(Column relativeTo)
        {
            return this.ToString(relativeTo, OwnerSheet.ReferenceStyle);
        }

        /// <summary>
        /// Converts this column to its equivalent string representation using the specified reference style.
        /// </summary>
        /// <param name="relativeTo">The column to use as the relative location of this column.</param>
        /// <param name="referenceStyle">A value of the ReferenceStyle enumeration that represents the style in which to return the string.</param>
        /// <returns>The string equivalent </returns>
        public string ToString(Column relativeTo, ReferenceStyle referenceStyle)
        {
            if (_isRowHeader || _isColumnHeader || _isFooter)
            {
                return string.Empty;
            }
            ISheetDataModel dataModel = GetDataModel();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (dataModel is IExpressionSupport)
            {
                switch (referenceStyle)
                {
                    // A1 here has no $ signs and ignores relativeTo.
                    case ReferenceStyle.A1:
                        sb.Append(OwnerSheet.GetColumnLetters(viewcolumn + 2 - OwnerSheet.StartingColumnNumber));
                        sb.Append(":");
                        sb.Append(OwnerSheet.GetColumnLetters(viewcolumn2 + 2 - OwnerSheet.StartingColumnNumber));
                        break;
                    case ReferenceStyle.R1C1:
                        // R1C1 writes offsets from relativeTo's first view column in brackets and
                        // leaves them out when they are zero: range 5..7 relative to column 4
                        // gives C[1]:C[3], and relative to column 5 gives C:C[2]. A null
                        // relativeTo throws only in this style.
                        if (relativeTo == null)
                            throw new ArgumentNullException("relativeTo", SpreadResources.Strings.GetString("RalraNo.NullRelativeColumn"));
                        sb.Append("C");
                        if ((viewcolumn - relativeTo.viewcolumn) != 0)
                        {
                            sb.Append("[");
                            sb.Append((viewcolumn - relativeTo.viewcolumn).ToString());
                            sb.Append("]");
                        }
                        sb.Append(":C");
                        if ((viewcolumn2 - relativeTo.viewcolumn) != 0)
                        {
                            sb.Append("[");
                            sb.Append((viewcolumn2 - relativeTo.viewcolumn).ToString());
                            sb.Append("]");
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        internal NamedStyleCollection NamedStyles
        {
            get { return OwnerSheet.NamedStyles; }
        }

        /// <summary>
        /// The designer serializer calls ShouldSerializeXxx for a property Xxx. A whole-sheet
        /// column serializes Resizable only if the axis model has it set explicitly at -1; other
        /// columns serialize it when they differ from the parent collection's Default column. Row
        /// header columns never serialize it unless they are whole-sheet and the axis answers.
        /// </summary>
        private bool ShouldSerializeResizable()
        {
            if (IsWholeSheet)
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                    return me.IsPropertySet(-1, SheetAxisProperty.Resizable);
            }
            return !_isRowHeader && !Resizable.Equals(Parent.Default.Resizable);
        }

        /// <summary>
        /// The style-backed ShouldSerialize methods share this shape: with a named style set, the
        /// value belongs to that style and is not serialized; otherwise only a directly set
        /// property counts. Reading StyleName maps the first column into _modelColumn, which
        /// UpdateStyleModel then uses.
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.BackColor);
        }

        /// <summary>
        /// Same rule for LockBackColor: no named style, and the property set directly on the first
        /// column.
        /// </summary>
        private bool ShouldSerializeLockBackColor()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.LockBackColor);
        }

        /// <summary>
        /// Same rule for LockForeColor.
        /// </summary>
        private bool ShouldSerializeLockForeColor()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.LockForeColor);
        }

        /// <summary>
        /// Same rule for LockFont.
        /// </summary>
        private bool ShouldSerializeLockFont()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.LockFont);
        }

        /// <summary>
        /// Same rule for NoteIndicatorColor; the check reads _sInfo even when the column stores its
        /// styles as extend data.
        /// </summary>
        private bool ShouldSerializeNoteIndicatorColor()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
        }

        /// <summary>
        /// Same rule for NoteIndicatorSize.
        /// </summary>
        private bool ShouldSerializeNoteIndicatorSize()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
        }

        /// <summary>
        /// Same rule for NoteIndicatorPosition.
        /// </summary>
        private bool ShouldSerializeNoteIndicatorPosition()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
        }

        /// <summary>
        /// Same rule for CanFocus.
        /// </summary>
        private bool ShouldSerializeCanFocus()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.CanFocus);
        }

        /// <summary>
        /// Same rule for TabStop.
        /// </summary>
        private bool ShouldSerializeTabStop()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.TabStop);
        }

        /// <summary>
        /// The extend-style branch runs in both legacy and non-legacy modes. It clears the
        /// attribute on a clone of the stored CellStyleInfo, and Workbook.ResetExtendData returns
        /// the id for the result. Columns with no stored data, or without the attribute, are left
        /// alone.
        /// </summary>
        public void ResetNoteIndicatorColor()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasNoteIndicatorColor())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetNoteIndicatorColor();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorColor, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            // Non-extend route: the attribute is cleared in _sInfo per mapped column and
            // committed, which writes nothing for an unstyled column.
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetNoteIndicatorColor();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Same pattern as ResetNoteIndicatorColor, for the note indicator size.
        /// </summary>
        public void ResetNoteIndicatorSize()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasNoteIndicatorSize())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetNoteIndicatorSize();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorSize, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetNoteIndicatorSize();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Same pattern as the other note resets, but the notes repaint at the end runs after both
        /// routes.
        /// </summary>
        public void ResetNoteIndicatorPosition()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasNoteIndicatorPosition())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetNoteIndicatorPosition();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.NoteIndicatorPosition, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        UpdateStyleModel();
                        _sInfo.ResetNoteIndicatorPosition();
                        CommitStyleModel();
                    }
                }
            }
            InvalidateShapesForColumnAssociatedShapes();
        }

        /// <summary>
        /// Clears CanFocus from stored extend data, or from the direct style, for each mapped
        /// column.
        /// </summary>
        public void ResetCanFocus()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasCanFocus())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetCanFocus();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.CanFocus, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetCanFocus();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears TabStop the same way.
        /// </summary>
        public void ResetTabStop()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasTabStop())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetTabStop();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.TabStop, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetTabStop();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears VisualStyles the same way.
        /// </summary>
        public void ResetVisualStyles()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasVisualStyles())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetVisualStyles();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.VisualStyles, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetVisualStyles();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Same serialization rule for VisualStyles.
        /// </summary>
        private bool ShouldSerializeVisualStyles()
        {
            if (StyleName != string.Empty)
                return false;

            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
        }

        /// <summary>
        /// Same rule for ImeMode.
        /// </summary>
        private bool ShouldSerializeImeMode()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.ImeMode);
        }

        /// <summary>
        /// Same rule for ImeSentenceMode.
        /// </summary>
        private bool ShouldSerializeImeSentenceMode()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
        }

        /// <summary>
        /// Same rule for InputScope.
        /// </summary>
        private bool ShouldSerializeInputScope()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.InputScope);
        }

        /// <summary>
        /// Same rule for ForeColor.
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.ForeColor);
        }

        /// <summary>
        /// Same rule for Border.
        /// </summary>
        private bool ShouldSerializeBorder()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.Border);
        }

        /// <summary>
        /// Same rule for Font.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.Font);
        }

        /// <summary>
        /// Same rule for HorizontalAlignment.
        /// </summary>
        private bool ShouldSerializeHorizontalAlignment()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
        }

        /// <summary>
        /// A whole-sheet data column serializes only an explicitly set axis value at -1. Other
        /// non-row-header columns serialize when their indicator differs from the parent
        /// collection's Default column.
        /// </summary>
        private bool ShouldSerializeSortIndicator()
        {
            if (!_isRowHeader && IsWholeSheet)
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                    return me.IsPropertySet(-1, SheetAxisProperty.SortIndicator);
            }
            return !_isRowHeader && !SortIndicator.Equals(Parent.Default.SortIndicator);
        }

        /// <summary>
        /// Same style rule for VerticalAlignment.
        /// </summary>
        private bool ShouldSerializeVerticalAlignment()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
        }

        /// <summary>
        /// A whole-sheet column asks the axis model whether visibility is set at -1; every other
        /// column compares with the parent collection's Default column.
        /// </summary>
        private bool ShouldSerializeVisible()
        {
            if (IsWholeSheet)
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                    return me.IsPropertySet(-1, SheetAxisProperty.Visible);
            }
            return !Visible.Equals(Parent.Default.Visible);
        }

        /// <summary>
        /// Column header columns never serialize width; their Width reads the same ColumnAxisModel
        /// as the data columns.
        /// </summary>
        private bool ShouldSerializeWidth()
        {
            if (_isColumnHeader)
                return false;
            if (IsWholeSheet)
            {
                if (_isRowHeader)
                {
                    if (OwnerSheet.RalraNo != null)
                    {
                        // A whole-sheet row header compares against the active skin's default row
                        // header width, or 35 when the sheet has no RalraNo owner; other
                        // whole-sheet columns compare against 60.
                        int defaultRowHeaderWidth = OwnerSheet.RalraNo.ActiveSkin.DefaultRowHeaderColumnWidth;
                        return OwnerSheet.GetAxisSizeOrDefault(_modelColumn, defaultRowHeaderWidth) != defaultRowHeaderWidth;
                    }
                    else
                        return !Width.Equals(35f);
                }
                else
                    return !Width.Equals(60f);
            }

            // Bound columns auto-sized from the data source are not serialized, because the
            // binding sets their width.
            if (OwnerSheet.DataSource != null && (DataField != string.Empty) && OwnerSheet.DataAutoSizeColumns)
                return false;
            return !Width.Equals(Parent.Default.Width);
        }

        /// <summary>
        /// Same style rule for Locked.
        /// </summary>
        private bool ShouldSerializeLocked()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.Locked);
        }

        /// <summary>
        /// Same style rule for CellType.
        /// </summary>
        private bool ShouldSerializeCellType()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.CellType);
        }

        /// <summary>
        /// A start index of -1 (an unwidened whole sheet) compares against the area's default style
        /// name. Any other column, including a widened whole sheet, serializes a non-empty parent.
        /// </summary>
        private bool ShouldSerializeParentStyleName()
        {
            if (StyleName != string.Empty)
                return false;
            if (viewcolumn == -1)
            {
                if (_isRowHeader)
                    return !ParentStyleName.Equals(DefaultStyleCollection.RowHeaderEnhanced.Name);
                else if (_isColumnHeader)
                    return !ParentStyleName.Equals(DefaultStyleCollection.SkinColumnHeaderStyle.Name);
                else if (_isFooter)
                    return !ParentStyleName.Equals(DefaultStyleCollection.SkinColumnFooterStyle.Name);
                else
                    return !ParentStyleName.Equals(DefaultStyleCollection.DataAreaDefault.Name);
            }
            return !ParentStyleName.Equals("");
        }

        /// <summary>
        /// Skipped when the sheet is bound with automatic headings and the label equals the data
        /// field. Otherwise it is serialized for non-row-header columns whose label differs from
        /// the automatic text; a whole-sheet column at -1 never is.
        /// </summary>
        private bool ShouldSerializeLabel()
        {
            string label = Label;
            if (OwnerSheet.DataSource != null && OwnerSheet.DataAutoHeadings && label == DataField)
                return false;
            return (!_isRowHeader && (viewcolumn != -1) && label != OwnerSheet.GetColumnAutoText(viewcolumn));
        }

        /// <summary>
        /// Only the non-default false is serialized, and only for data-area and sheet-corner
        /// columns.
        /// </summary>
        private bool ShouldSerializeShowSortIndicator()
        {
            return (!_isRowHeader && !_isColumnHeader && !_isFooter && !ShowSortIndicator);
        }

        /// <summary>
        /// Same axis-based rule as Visible, for MergePolicy.
        /// </summary>
        private bool ShouldSerializeMergePolicy()
        {
            if (IsWholeSheet)
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                    return me.IsPropertySet(-1, SheetAxisProperty.MergePolicy);
            }
            return !MergePolicy.Equals(Parent.Default.MergePolicy);
        }

        /// <summary>
        /// Same style rule for TextIndent.
        /// </summary>
        private bool ShouldSerializeTextIndent()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.TextIndent);
        }

        /// <summary>
        /// Same style rule for CellPadding.
        /// </summary>
        private bool ShouldSerializeCellPadding()
        {
            if (StyleName != string.Empty)
                return false;
            UpdateStyleModel();
            return _sInfo.IsPropertySet(SheetStyleProperty.CellPadding);
        }

        /// <summary>
        /// Axis properties are reset through ResetProperty per mapped model column, or at -1 for a
        /// whole-sheet column.
        /// </summary>
        public void ResetSortIndicator()
        {
            ISheetAxisModel me = GetAxisModel();
            if (me != null)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                        me.ResetProperty(_modelColumn, SheetAxisProperty.SortIndicator);
                }
            }
        }

        /// <summary>
        /// Resets visibility per mapped model column without touching width.
        /// </summary>
        public void ResetVisible()
        {
            ISheetAxisModel me = GetAxisModel();
            if (me != null)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                        me.ResetProperty(_modelColumn, SheetAxisProperty.Visible);
                }
            }
        }

        /// <summary>
        /// Resets the resizable flag per mapped model column.
        /// </summary>
        public void ResetResizable()
        {
            ISheetAxisModel me = GetAxisModel();
            if (me != null)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                        me.ResetProperty(_modelColumn, SheetAxisProperty.Resizable);
                }
            }
        }

        /// <summary>
        /// In extend mode, a clone of the stored data loses its parent and replaces the stored data
        /// through ResetExtendData; otherwise _sInfo's parent is cleared per column.
        /// </summary>
        public void ResetParentStyleName()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasParent())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetParent();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.ParentStyleName, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetParent();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Restores automatic text by storing null in the header row given by
        /// ColumnHeaderAutoTextIndex, or the last header row when that is -1. Only the first column
        /// of the range is reset.
        /// </summary>
        public void ResetLabel()
        {
            if (!_isRowHeader && viewcolumn != -1 && TryMapModelColumn(viewcolumn))
            {
                int labelRow = OwnerSheet.ColumnHeaderAutoTextIndex;
                if (labelRow == -1)
                    labelRow = OwnerSheet.ColumnHeaderRowCount - 1;
                OwnerSheet.SetColumnLabel(labelRow, viewcolumn, null);
            }
        }

        /// <summary>
        /// The first column must map, or the column must be whole-sheet, before any column of the
        /// range is reset.
        /// </summary>
        public void ResetMergePolicy()
        {
            if (IsWholeSheet || TryMapModelColumn(viewcolumn))
            {
                ISheetAxisModel me = GetAxisModel();
                if (me != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsWholeSheet || TryMapModelColumn(i))
                            me.ResetProperty(_modelColumn, SheetAxisProperty.MergePolicy);
                    }
                }
            }
        }

        /// <summary>
        /// In extend mode only the indent part of the alignment is cleared, through
        /// Workbook.ResetAlignment, in both legacy and non-legacy modes.
        /// </summary>
        public void ResetTextIndent()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetAlignment(idOrColumn, GrapeCity.Spreadsheet.AlignmentAttributes.Indent, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.TextIndent, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetTextIndent();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Besides clearing stored padding, the cached _cellPad is replaced by a new default
        /// object, and the subscription moves to it.
        /// </summary>
        public void ResetCellPadding()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasCellPadding())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                // The cache is replaced only when some column actually had stored
                                // padding.
                                SetCellPaddingInternal(null);
                                sExt.ResetCellPadding();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.CellPadding, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetCellPadding();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Workbook.ResetBackColor returns the id without a back color; the apply uses
        /// StyleFlags.All.
        /// </summary>
        public void ResetBackColor()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetBackColor(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetBackColor();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears LockBackColor from a clone of the stored data or from _sInfo.
        /// </summary>
        public void ResetLockBackColor()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasLockBackColor())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetLockBackColor();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.LockBackColor, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetLockBackColor();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears LockForeColor the same way.
        /// </summary>
        public void ResetLockForeColor()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasLockForeColor())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetLockForeColor();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.LockForeColor, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetLockForeColor();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears LockFont the same way.
        /// </summary>
        public void ResetLockFont()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasLockFont())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetLockFont();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.LockFont, false, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetLockFont();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears ImeMode, passing true as the first trailing flag, as the ImeMode setter does.
        /// </summary>
        public void ResetImeMode()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasImeMode())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetImeMode();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.ImeMode, true, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetImeMode();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears ImeSentenceMode with the same trailing flags as its setter.
        /// </summary>
        public void ResetImeSentenceMode()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null && sExt.HasImeSentenceMode())
                            {
                                sExt = sExt.CloneInternal() as CellStyleInfo;
                                sExt.ResetImeSentenceMode();
                                OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetExtendData(idOrColumn, sExt, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.ImeSentenceMode, true, false, true);
                            }
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetImeSentenceMode();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Workbook.ResetForeColor returns the id without a fore color, applied under
        /// StyleFlags.All.
        /// </summary>
        public void ResetForeColor()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetForeColor(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetForeColor();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Workbook.ResetBorder returns the id without a border, applied under StyleFlags.All.
        /// </summary>
        public void ResetBorder()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetBorder(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetBorder();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Two chained steps per column. First, when an editor or renderer is stored, both are
        /// cleared and applied with the last argument false. Then the formatter is reset starting
        /// from the id the first step produced, and applied with true. Columns with no stored
        /// extend data are skipped entirely.
        /// </summary>
        public void ResetCellType()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        if (Workbook.TryGetExtendData(idOrColumn, out var styleExt))
                        {
                            CellStyleInfo sExt = styleExt as CellStyleInfo;
                            if (sExt != null)
                            {
                                if (sExt.HasEditor() || sExt.HasRenderer())
                                {
                                    sExt = sExt.CloneInternal() as CellStyleInfo;
                                    sExt.ResetEditor();
                                    sExt.ResetRenderer();
                                    int idOrColumn2 = Workbook.ResetExtendData(idOrColumn, sExt, false);
                                    // idOrColumn is replaced so the formatter reset below starts
                                    // from the id without editor and renderer.
                                    OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, idOrColumn2, GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, false);
                                    idOrColumn = idOrColumn2;
                                }
                            }
                            OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetFormatter(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                        }
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetCellType();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Workbook.ResetLocked returns the id without a lock setting, applied under
        /// StyleFlags.All.
        /// </summary>
        public void ResetLocked()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetLocked(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetLocked();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Workbook.ResetFont returns the id without a font, applied under StyleFlags.All.
        /// </summary>
        public void ResetFont()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetFont(idOrColumn, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetFont();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears only the horizontal part of the alignment in extend mode.
        /// </summary>
        public void ResetHorizontalAlignment()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetAlignment(idOrColumn, GrapeCity.Spreadsheet.AlignmentAttributes.HAlign, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetHorizontalAlignment();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Clears only the vertical part of the alignment in extend mode.
        /// </summary>
        public void ResetVerticalAlignment()
        {
            if (_usesExtendStyle)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        int idOrColumn = GetStyleIdOrColumn();
                        OwnerSheet.Worksheet.ApplyExtendDataByView(-1, _modelColumn, idOrColumn, Workbook.ResetAlignment(idOrColumn, GrapeCity.Spreadsheet.AlignmentAttributes.VAlign, false), GetStyleModel(), ApplyToWorksheet, StyleFlags.All, false, false, true);
                    }
                }
                return;
            }
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    UpdateStyleModel();
                    _sInfo.ResetVerticalAlignment();
                    CommitStyleModel();
                }
            }
        }

        /// <summary>
        /// Resets the size of each mapped column; the axis model then supplies its default width.
        /// </summary>
        public void ResetWidth()
        {
            ISheetAxisModel me = GetAxisModel();
            if (me != null)
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        // A hidden column with an explicit size of 0 also gets its visibility reset.
                        if (!me.GetVisible(_modelColumn) &&
                        me.IsPropertySet(_modelColumn, SheetAxisProperty.Size) &&
                        me.GetSize(_modelColumn) == 0)
                        {
                            me.ResetProperty(_modelColumn, SheetAxisProperty.Visible);
                        }
                        me.ResetProperty(_modelColumn, SheetAxisProperty.Size);
                    }
                }
            }
        }

        #region Autofilter~AutoSortIndex
        [System.ComponentModel.DefaultValue(-1)]
        [FpDescriptionAttribute("Column.AutoFilterIndex")]
        public int AutoFilterIndex
        {
            get
            {
                return AutoFilterIndexCore;
            }
            set
            {
                AutoFilterIndexCore = value;
            }
        }
        /// <summary>
        /// Row header and sheet corner columns always read -1. Otherwise an axis model implementing
        /// IAutoFilterIndexSupport stores the index per model column; without it, only a
        /// whole-sheet column has a value, kept on the sheet as ColumnHeaderAutoFilterIndex.
        /// </summary>
        internal virtual int AutoFilterIndexCore
        {
            get
            {
                if (_isRowHeader || _isSheetCorner)
                    return -1;
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me is IAutoFilterIndexSupport)
                        return ((IAutoFilterIndexSupport)me).GetAutoFilterIndex(_modelColumn);
                    if (IsWholeSheet)
                        return OwnerSheet.ColumnHeaderAutoFilterIndex;
                }
                return -1;
            }
            // Row header and corner columns ignore the value. Without IAutoFilterIndexSupport,
            // only a whole-sheet column writes, and only to the sheet-level index.
            set
            {
                if (_isRowHeader || _isSheetCorner)
                    return;
                ISheetAxisModel me = GetAxisModel();
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        if (me is IAutoFilterIndexSupport)
                            ((IAutoFilterIndexSupport)me).SetAutoFilterIndex(_modelColumn, value);
                        else if (IsWholeSheet)
                            OwnerSheet.ColumnHeaderAutoFilterIndex = value;
                    }
                }
            }
        }
        /// <summary>
        /// Writes -1, the same value the getter reports when nothing applies.
        /// </summary>
        private void ResetAutoFilterIndex()
        {
            if (_isRowHeader || _isSheetCorner)
                return;
            ISheetAxisModel me = GetAxisModel();
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    if (me is IAutoFilterIndexSupport)
                        ((IAutoFilterIndexSupport)me).SetAutoFilterIndex(_modelColumn, -1);
                    else if (IsWholeSheet)
                        OwnerSheet.ColumnHeaderAutoFilterIndex = -1;
                }
            }
        }

        [System.ComponentModel.DefaultValue(-1)]
        [FpDescriptionAttribute("Column.AutoSortIndex")]
        public int AutoSortIndex
        {
            get
            {
                return AutoSortIndexCore;
            }
            set
            {
                AutoSortIndexCore = value;
            }
        }
        /// <summary>
        /// Same rules as AutoFilterIndexCore, using IAutoSortIndexSupport and the sheet's
        /// ColumnHeaderAutoSortIndex.
        /// </summary>
        internal virtual int AutoSortIndexCore
        {
            get
            {
                if (_isRowHeader || _isSheetCorner)
                    return -1;
                if (IsWholeSheet || TryMapModelColumn(viewcolumn))
                {
                    ISheetAxisModel me = GetAxisModel();
                    if (me is IAutoSortIndexSupport)
                        return ((IAutoSortIndexSupport)me).GetAutoSortIndex(_modelColumn);
                    if (IsWholeSheet)
                        return OwnerSheet.ColumnHeaderAutoSortIndex;
                }
                return -1;
            }
            // Row header and corner columns ignore the value; other columns write per mapped
            // column or to the sheet-level index.
            set
            {
                if (_isRowHeader || _isSheetCorner)
                    return;
                ISheetAxisModel me = GetAxisModel();
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsWholeSheet || TryMapModelColumn(i))
                    {
                        if (me is IAutoSortIndexSupport)
                            ((IAutoSortIndexSupport)me).SetAutoSortIndex(_modelColumn, value);
                        else if (IsWholeSheet)
                            OwnerSheet.ColumnHeaderAutoSortIndex = value;
                    }
                }
            }
        }
        /// <summary>
        /// Writes -1 through the same paths as the setter.
        /// </summary>
        private void ResetAutoSortIndex()
        {
            if (_isRowHeader || _isSheetCorner)
                return;
            ISheetAxisModel me = GetAxisModel();
            for (int i = viewcolumn; i <= viewcolumn2; i++)
            {
                if (IsWholeSheet || TryMapModelColumn(i))
                {
                    if (me is IAutoSortIndexSupport)
                        ((IAutoSortIndexSupport)me).SetAutoSortIndex(_modelColumn, -1);
                    else if (IsWholeSheet)
                        OwnerSheet.ColumnHeaderAutoSortIndex = -1;
                }
            }
        }

        /// <summary>
        /// Gets the data validation of the column's cells.
        /// </summary>
        /// <value>The validation.</value>
        [System.ComponentModel.Browsable(false)]
        public GrapeCity.Spreadsheet.IValidation Validation
        {
            // The range is built once, from the first column's model index and the range length:
            // view 2..4 mapped to model 7 gives all rows of columns 7..9. Later reads reuse it
            // even if the mapping changes. Header, footer, corner and unmapped columns give null.
            get
            {
                if (_validationRange == null && !_isRowHeader && !_isColumnHeader && !_isFooter && !_isSheetCorner && TryMapModelColumn(viewcolumn))
                {
                    _validationRange = ((Worksheet)OwnerSheet.Worksheet).Cells[-1, _modelColumn, -1, _modelColumn + viewcolumn2 - viewcolumn];
                }
                return _validationRange?.Validation;
            }
        }

        #endregion

        /// <summary>
        /// Returns an entire-column range over startColumn..endColumn on the area's worksheet;
        /// callers pass either one model index twice or the view range unchanged. Column header and
        /// footer areas return null when the worksheet has no columns, and the sheet corner always
        /// returns null. Setters write through the returned range as well as reading it.
        /// </summary>
        private GrapeCity.Spreadsheet.IRange GetRangeForReadOnly(int startColumn, int endColumn)
        {
            if (_isRowHeader)
            {
                return ((GrapeCity.Spreadsheet.IWorksheet)OwnerSheet.Worksheet.RowHeaderWorksheet).Cells[-1, startColumn, -1, endColumn].EntireColumn;
            }
            else if (_isColumnHeader)
            {
                GrapeCity.Spreadsheet.IWorksheet sheet = OwnerSheet.Worksheet;
                if (sheet.ColumnCount > 0)
                    return sheet.ColumnHeader.Cells[-1, startColumn, -1, endColumn].EntireColumn;
                return null;
            }
            else if (_isSheetCorner)
                return null;
            else if (_isFooter)
            {
                GrapeCity.Spreadsheet.IWorksheet sheet = OwnerSheet.Worksheet;
                if (sheet.ColumnCount > 0)
                    return sheet.ColumnFooter.Cells[-1, startColumn, -1, endColumn].EntireColumn;
                return null;
            }
            else
                return ((Worksheet)OwnerSheet.Worksheet).Columns[startColumn, endColumn];
        }

        /// <summary>
        /// Sub-worksheet of the area, used by the non-legacy ApplyStyleExtend and
        /// ApplyStyleFormatter calls; null for the sheet corner.
        /// </summary>
        private Worksheet WorksheetSC
        {
            get
            {
                if (_isRowHeader)
                {
                    return OwnerSheet.Worksheet.RowHeaderWorksheet as Worksheet;
                }
                else if (_isColumnHeader)
                {
                    return OwnerSheet.Worksheet.ColumnHeaderWorksheet as Worksheet;
                }
                else if (_isSheetCorner)
                    return null;
                else if (_isFooter)
                {
                    return OwnerSheet.Worksheet.ColumnFooterWorksheet as Worksheet;
                }
                return OwnerSheet.Worksheet;
            }
        }
    }
}
