/*
 * Exposes one sheet column, or a contiguous range of view columns, as a bag of properties that
 * read and write the sheet's axis, data and style models. The column can belong to the data area,
 * the row header, the column header, the sheet corner or the footer. Each instance stores its area
 * flags and view range. IsModelColumnValid maps a view index to a model index and leaves it in the
 * shared modelcolumn field, which every model call that follows relies on, so it must run before
 * GetStyleId, EnsureLocalStyle or any per-column write. Setters loop over the range and validate
 * each column before writing, while getters answer for the first column only. Style properties
 * take one of three paths: a local StyleInfo copy when generalStyles is false; per-column style
 * ids swapped with ApplyStyleId when UseLegacyStyle is true; or worksheet range edits through
 * GetRange and ApplyStyleExtend, indexed by model column when Sheet.HasViewIndexes and by view
 * range otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a column or range of columns and defines how it appears in the spreadsheet.
    /// </summary>
    public class Column
    {
        #region fields
        /// <summary>
        /// Owning sheet. Almost every member reaches models, views and the worksheet through it
        /// without a null check; SetRenderer and NotifyContainedObjectsChanged are the members that
        /// test it for null.
        /// </summary>
        internal SheetView Sheet;
        /// <summary>
        /// True only when both constructor indexes were -1. Such an instance stands for the
        /// sheet-wide column default: IsModelColumnValid returns false for it without touching
        /// modelcolumn, so callers test this flag first and then address the models with column -1.
        /// It stays true even after the constructor widens the view range.
        /// </summary>
        internal bool IsSheetLevel = false;
        /// <summary>
        /// First view index of the range. Setters loop from here to viewcolumn2 inclusive, so a
        /// single column has both ends equal (3..3 loops once), and getters read only this first
        /// column.
        /// </summary>
        protected int viewcolumn;
        /// <summary>
        /// Last view index of the range, inclusive; -1 together with viewcolumn -1 marks a
        /// sheet-level instance. Range counts in this class are computed as viewcolumn2 -
        /// viewcolumn + 1, so 2..4 counts 3.
        /// </summary>
        protected int viewcolumn2 = -1;
        /// <summary>
        /// Scratch model index shared by all members. IsModelColumnValid overwrites it on every
        /// call, and the model read or write that follows uses whatever was stored last, so the
        /// validation call must come right before the model call for the same column. Sheet-level
        /// instances keep the -1 the constructor stored.
        /// </summary>
        int modelcolumn;
        /// <summary>
        /// Copy of modelcolumn taken by GetStyleId and used as its lookup column; no other member
        /// reads it.
        /// </summary>
        int modelColumn2 = -1;
        /// <summary>
        /// Area flags chosen by the creator. When none is set the instance is a data-area column.
        /// The area switches below test the row header first, so if several flags were set the
        /// first match in each switch would win.
        /// </summary>
        bool isHeader = false;
        bool isFooter = false;
        bool isRowHeader = false;
        private bool isSheetCorner = false;
        /// <summary>
        /// Set by RefreshStyleFlags from the area's style model. False routes every style property
        /// through the local StyleInfo copy; true routes it through worksheet style ids or ranges,
        /// with UseLegacyStyle choosing between those two.
        /// </summary>
        private bool generalStyles;
        /// <summary>
        /// Also set by RefreshStyleFlags. It is passed unchanged to every ApplyStyleId and
        /// Cell.FireStyleChanged call, so the writes and the change events see the same value.
        /// </summary>
        internal bool IsPreserved;

        /// <summary>
        /// Padding object handed out by the CellPadding getter. It is created on first read and
        /// subscribed to OnPaddingChanged, so changing a member of the returned object writes the
        /// change back to the style. SetCellPadding swaps it and moves the subscription.
        /// </summary>
        private CellPadding cellPadding;
        /// <summary>
        /// Scratch copy of the column's direct style. EnsureLocalStyle resets and refills it for
        /// modelcolumn, a setter changes one property, and ApplyLocalStyle writes it back. Because
        /// one copy serves every column of a range, each column refills it before editing.
        /// </summary>
        private StyleInfo localStyleInfo = new StyleInfo();

        /// <summary>
        /// Every bit set. The reset methods for back and fore color, border, locked, font,
        /// horizontal and vertical alignment, and cell type pass this instead of a single property
        /// flag.
        /// </summary>
        private const int AllFlags = -1;
        /// <summary>
        /// One bit per style property, telling ApplyStyleId, StyleExtendModifier and
        /// Cell.FireStyleChanged which property changed. Each value is a distinct power of two,
        /// from 1 up to 67108864 for CellTypeFlag.
        /// </summary>
        private const int BackColorFlag = 1;
        private const int ForeColorFlag = 2;
        private const int HAlignFlag = 4;
        private const int VAlignFlag = 8;
        private const int FontFlag = 16;
        private const int BorderFlag = 32;
        private const int EditorFlag = 64;
        private const int RendererFlag = 128;
        private const int FormatterFlag = 256;
        private const int LockedFlag = 512;
        private const int ParentNameFlag = 1024;
        private const int TabStopFlag = 4096;
        private const int NoteIndicatorColorFlag = 8192;
        private const int CanFocusFlag = 16384;
        private const int VisualStylesFlag = 32768;
        private const int TextIndentFlag = 65536;
        private const int NoteIndicatorSizeFlag = 131072;
        private const int CellPaddingFlag = 262144;
        private const int NoteIndicatorPositionFlag = 524288;
        private const int ImeModeFlag = 1048576;
        private const int ImeSentenceModeFlag = 2097152;
        private const int InputScopeFlag = 4194304;
        private const int LockBackColorFlag = 8388608;
        private const int LockForeColorFlag = 16777216;
        private const int LockFontFlag = 33554432;
        private const int CellTypeFlag = 67108864;

        #endregion fields

        /// <summary>
        /// Returns a new StyledColumn on every call, built from the current view range and area
        /// flags. A range that the constructor widened is passed on in its widened form.
        /// </summary>
        internal StyledColumn GetColumnWrapper()
        {
            return new StyledColumn(this.Sheet, this.viewcolumn, this.viewcolumn2, isRowHeader, isHeader, isSheetCorner, isFooter);
        }

        #region calculated properties
        /// <summary>
        /// True when Sheet.RalraNo is null or its LegacyBehaviors contain Style. Under general
        /// styles it selects per-column style-id edits (true) over worksheet range edits (false).
        /// It is evaluated on each access, unlike generalStyles, which is fixed at construction.
        /// </summary>
        bool UseLegacyStyle
        {
            get { return this.Sheet.RalraNo == null || (this.Sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != 0; }
        }
        #endregion calculated properties

        #region constructors
        /// <summary>
        /// Single-column constructor. It passes the same index as both ends, so the range loops run
        /// once; an index of -1 yields a sheet-level instance.
        /// </summary>
        internal Column(SheetView sheetView, int viewcolumn, bool isRowHeader, bool isHeader, bool isSheetCorner, bool isFooter)
            : this(sheetView, viewcolumn, viewcolumn, isRowHeader, isHeader , isSheetCorner, isFooter)
        {
        }

        /// <summary>
        /// Recomputes generalStyles and IsPreserved from the current style model through
        /// Cell.GetStyleFlags. In this class only the constructor calls it, so the flags describe
        /// the style model as it stood at construction until someone calls it again.
        /// </summary>
        internal void RefreshStyleFlags()
        {
            Cell.GetStyleFlags(GetStyleModel(), out this.generalStyles, out this.IsPreserved);
        }

        /// <summary>
        /// Stores the area and range, then derives sheet-level status and the style flags in that
        /// order, because the widening step below depends on both.
        /// </summary>
        internal Column(SheetView sheetView, int viewColumn, int viewColumn2, bool isRowHeader, bool isHeader, bool isSheetCorner, bool isFooter)
        {
            this.Sheet = sheetView;
            this.viewcolumn = viewColumn;
            this.viewcolumn2 = viewColumn2;
            this.isRowHeader = isRowHeader;
            this.isHeader = isHeader;
            this.isFooter = isFooter;
            // Sheet level requires both ends to be -1; any other pair is treated as a column
            // range.
            this.IsSheetLevel = viewColumn == -1 && viewColumn2 == -1;
            this.isSheetCorner = isSheetCorner;
            // Must run before the sheet-level check below, which reads generalStyles.
            RefreshStyleFlags();

            if (IsSheetLevel)
            {
                // Sheet-level instances address column -1 in every model call; nothing else in the
                // class reassigns modelcolumn for them, because IsModelColumnValid skips the store
                // at sheet level.
                this.modelcolumn = -1;

                // Under general styles on the range path, a sheet-level instance is widened to
                // every column of its data model: with 10 columns the range becomes 0..9, so loops
                // and GetRange calls reach each one. IsSheetLevel stays true and modelcolumn stays
                // -1. With local or legacy styles the range stays -1..-1 and loops run exactly
                // once. With 0 columns it becomes 0..-1 and the loops do not run at all.
                if (this.generalStyles && !UseLegacyStyle)
                {
                    this.viewcolumn = 0;
                    this.viewcolumn2 = this.GetSheetDataModel().ColumnCount - 1;
                }
            }
        }

        /// <summary>
        /// After a cell type change, raises a sheet-rows change for the single cell (modelRow,
        /// modelCol). It does so only for data-area columns on a live sheet, and only when
        /// DefaultSheetStyleModel.IsCharacterSetChanged reports that the old and new types differ
        /// in character set. CellTypeCore calls it with row -1.
        /// </summary>
        private void SetRenderer(int modelRow, int modelCol, FarPoint.Win.Spread.CellType.ICellType oldType, FarPoint.Win.Spread.CellType.ICellType newType)
        {
            if (isSheetCorner || this.isRowHeader || this.isHeader || isFooter || Sheet == null)
                return;
            if (DefaultSheetStyleModel.IsCharacterSetChanged(oldType, newType))
                Sheet.NotifySheetRowsChanged(modelRow, modelCol, 1, 1);
        }

        /// <summary>
        /// Unconditional form of the notification above, still limited to data-area columns with a
        /// sheet. The InputScope, ImeSentenceMode and ImeMode setters call it on the legacy path
        /// after writing a column.
        /// </summary>
        private void SetRenderer(int modelRow, int modelCol)
        {
            if (isSheetCorner || this.isRowHeader || this.isHeader || isFooter || Sheet == null)
                return;
            Sheet.NotifySheetRowsChanged(modelRow, modelCol, 1, 1);
        }
        #endregion constructors

        #region interface

        /// <summary>
        /// Gets or sets a value indicating whether a page break appears at the right edge of the selected column.
        /// </summary>
        /// <value>
        /// <b>true</b> if there is a page break at the right edge of the specified column; otherwise, <b>false</b>.
        /// Default is false.
        /// </value>
        [
        DefaultValue(false),
        FpDescription("Column.PageBreak")
        ]
        public bool PageBreak
        {
            // Public properties forward to internal virtual Core members, so a derived column type
            // can override the Core member while the public signature and its designer attributes
            // stay on this class.
            get { return this.PageBreakCore; }
            set { this.PageBreakCore = value; }
        }

        internal virtual bool PageBreakCore
        {
            get
            {
                // Only the first column answers the getter. IsModelColumnValid runs here for its
                // side effect of loading that column's model index into modelcolumn; at sheet
                // level it is short-circuited and -1 is read. An invalid first column reads as no
                // page break.
                if ((this.IsSheetLevel || IsModelColumnValid(viewcolumn)))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetPageBreak(this.modelcolumn);
                    }
                }
                return false;
            }
            set
            {
                // The setter fetches the axis model once and then validates each column in turn.
                // Columns whose model index lies outside the data model are skipped rather than
                // failing the whole range.
                ISheetAxisModel m = GetSheetAxisModel();

                if (m != null)
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            // modelcolumn here is the value IsModelColumnValid(c) just stored, not
                            // c itself; the two differ whenever the sheet maps view columns to
                            // other model columns.
                            m.SetPageBreak(this.modelcolumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates how the column is displayed in the spreadsheet.
        /// </summary>
        public void Invalidate()
        {
            // Invalidate does nothing unless the first column maps into its model. A sheet-level
            // instance therefore never raises anything, because IsModelColumnValid returns false
            // for it.
            if (IsModelColumnValid(viewcolumn))
            {
                // Header-type areas raise a property change naming their whole style model instead
                // of a change for a range of cells.
                if (isRowHeader)
                {
                    Sheet.RaisePropertyChanged("RowHeaderStyleModel");
                }
                else if (isHeader)
                {
                    Sheet.RaisePropertyChanged("ColumnHeaderStyleModel");
                }
                else if (isSheetCorner)
                {
                    Sheet.RaisePropertyChanged("SheetCornerStyleModel");
                }
                else if (isFooter)
                {
                    Sheet.RaisePropertyChanged("ColumnFooterStyleModel");
                }
                else
                {
                    // Data-area columns raise a cell change covering every row (-1) over the view
                    // range: columns 2..4 give start 2 and count 3.
                    Sheet.RaiseCellChanged(-1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1);
                }
            }
        }

        /// <summary>
        /// Only the row header and the sheet corner have column axis models of their own.
        /// Column-header and footer instances fall through to Sheet.ColumnAxisModel, the model
        /// data-area columns use, so axis settings read or written through them are those of the
        /// data columns. The result may be null, and callers check for that.
        /// </summary>
        private ISheetAxisModel GetSheetAxisModel()
        {
            ISheetAxisModel m;
            if (isRowHeader)
            {
                m = Sheet.RowHeaderColumnAxisModel;
            }
            else if (isSheetCorner)
            {
                m = Sheet.SheetCornerColumnAxisModel;
            }
            else
            {
                m = Sheet.ColumnAxisModel;
            }
            return m;
        }

        /// <summary>
        /// Selects the data model for the area, in the same order as GetStyleModel. The result can
        /// be null; FormulaCore tests for this, and IsModelColumnValid treats it as an invalid
        /// column.
        /// </summary>
        private ISheetDataModel GetSheetDataModel()
        {
            ISheetDataModel m;
            if (isRowHeader)
            {
                m = Sheet.RowHeaderDataModel;
            }
            else if (isHeader)
            {
                m = Sheet.ColumnHeaderDataModel;
            }
            else if (isSheetCorner)
            {
                m = Sheet.SheetCornerDataModel;
            }
            else if (isFooter)
            {
                return Sheet.ColumnFooterDataModel;
            }
            else
            {
                m = Sheet.DataModel;
            }
            return m;
        }

        /// <summary>
        /// Selects the style model for the area. Style members fetch it on each call, so a replaced
        /// model is used at once even though generalStyles and IsPreserved are not refreshed.
        /// </summary>
        internal ISheetStyleModel GetStyleModel()
        {
            ISheetStyleModel s;
            if (isRowHeader)
            {
                s = Sheet.RowHeaderStyleModel;
            }
            else if (isHeader)
            {
                s = Sheet.ColumnHeaderStyleModel;
            }
            else if (isSheetCorner)
            {
                s = Sheet.SheetCornerStyleModel;
            }
            else if (isFooter)
            {
                return Sheet.ColumnFooterStyleModel;
            }
            else
            {
                s = Sheet.StyleModel;
            }
            return s;
        }

        internal SheetView OwnerSheet
        {
            get { return this.Sheet; }
        }

        /// <summary>
        /// Maps view column col to a model index, stores it in modelcolumn and reports whether it
        /// lies inside the area's data model. The store happens even when the answer is false, so a
        /// failed check still changes modelcolumn. Sheet-level instances return false and leave
        /// modelcolumn at -1, which is why nearly every caller writes IsSheetLevel ||
        /// IsModelColumnValid(c).
        /// </summary>
        internal bool IsModelColumnValid(int col)
        {
            if (!IsSheetLevel)
            {
                // Row-header and sheet-corner columns are not remapped, so their view and model
                // index are the same. The other areas translate the index through the sheet's
                // view-to-model column map.
                modelcolumn = isRowHeader || isSheetCorner ? col : Sheet.GetModelColumnFromViewColumn(col);
                ISheetDataModel model;
                // Repeats GetSheetDataModel's choice inline. The two must select in the same
                // order, or validation would check a different model from the one later calls
                // read.
                if (isRowHeader)
                {
                    model = Sheet.RowHeaderDataModel;
                }
                else if (isHeader)
                {
                    model = Sheet.ColumnHeaderDataModel;
                }
                else if (isSheetCorner)
                {
                    model = Sheet.SheetCornerDataModel;
                }
                else if (isFooter)
                {
                    model = Sheet.ColumnFooterDataModel;
                }
                else
                {
                    model = Sheet.DataModel;
                }

                // Valid means 0 <= model index < ColumnCount. On a 5-column model, index 4 passes
                // while 5 and -1 fail; a null model fails every index.
                if (model != null && 0 <= modelcolumn && modelcolumn < model.ColumnCount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Workbook-level style store reached through the sheet's worksheet. Style ids, extend
        /// data, number formats and the legacy Set, Reset and TryGet calls all go through it. Its
        /// Set and Reset calls return the style id that carries the change, which ApplyStyleId then
        /// assigns.
        /// </summary>
        private SpreadWorkbookImpl WorksheetCore
        {
            get { return this.Sheet.Worksheet.WorkbookImpl; }
        }

        /// <summary>
        /// Returns the style id of column modelcolumn at row -1, so it must follow the
        /// IsModelColumnValid call for that column. A GroupStyleModel is unwrapped to its Target
        /// worksheet model; a WorksheetStyleModel or SubDefaultSheetStyleModel answers directly;
        /// any other style model yields int.MinValue.
        /// </summary>
        private int GetStyleId()
        {
            int styleId = int.MinValue;
            ISheetStyleModel s = GetStyleModel();

            WorksheetStyleModel wb = s as WorksheetStyleModel;
            this.modelColumn2 = this.modelcolumn;

            if (s is GroupStyleModel)
            {
                wb = ((GroupStyleModel)s).Target as WorksheetStyleModel;
                styleId = wb.GetStyleId(-1, this.modelColumn2);
            }
            else if (wb != null)
            {
                styleId = wb.GetStyleId(-1, this.modelColumn2);
            }
            else if (s is SubDefaultSheetStyleModel)
            {
                styleId = ((SubDefaultSheetStyleModel)s).GetStyleId(-1, this.modelColumn2);
            }

            return styleId;
        }

        /// <summary>
        /// Despite its parameter name, c is a style id: FormatterCore passes GetStyleId(). The
        /// method reads the number-format extend data stored for that id. Only when that data's
        /// Formatter is a different object from value does it build new data holding the formatter,
        /// register it through WorksheetCore.SetFormatter, and move modelcolumn onto the returned
        /// style id with FormatterFlag.
        /// </summary>
        private void SetFormatter(int c, FarPoint.Win.Spread.CellType.IFormatter value)
        {
            GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData oldNumberFormatData;
            NumberFormatExtendData newNumberFormatData;
            FarPoint.Win.Spread.CellType.IFormatter oldFormatter = null;
            if (this.WorksheetCore.TryGetNumberFormatExtendData(c, out oldNumberFormatData))
            {
                newNumberFormatData = oldNumberFormatData as NumberFormatExtendData;
                if (newNumberFormatData != null)
                {
                    oldFormatter = newNumberFormatData.Formatter;
                }
            }

            // The comparison is by reference. Assigning the instance already stored is a no-op,
            // while an equal but distinct formatter object still causes a write.
            if (oldFormatter != value)
            {
                // Existing data is cloned rather than edited, so the entry under the old style id
                // keeps its formatter for whatever else uses that id.
                if (oldNumberFormatData != null)
                {
                    newNumberFormatData = oldNumberFormatData.Clone() as NumberFormatExtendData;
                }
                else
                {
                    newNumberFormatData = new NumberFormatExtendData();
                }
                newNumberFormatData.Formatter = value;
                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, c, WorksheetCore.SetFormatter(c, newNumberFormatData, false), GetStyleModel(), IsPreserved, FormatterFlag, false, false, true);
            }
        }

        /// <summary>
        /// Clears localStyleInfo and refills it with the direct style stored at row -1, column
        /// modelcolumn, so inherited values are not included. Whatever the copy held for an earlier
        /// column is discarded, which is why range loops call this once per column.
        /// </summary>
        private void EnsureLocalStyle()
        {
            ISheetStyleModel sm = GetStyleModel();
            this.localStyleInfo.Reset();
            sm.GetDirectInfo(-1, this.modelcolumn, this.localStyleInfo);
        }

        /// <summary>
        /// Writes localStyleInfo back as the direct style of modelcolumn. When the copy is empty
        /// and no direct style exists, the write is skipped, so touching an unstyled column does
        /// not create an empty entry. When a direct style does exist, an empty copy is still
        /// written, which lets resetting its last property clear it.
        /// </summary>
        private void ApplyLocalStyle()
        {
            ISheetStyleModel sm = GetStyleModel();
            if (this.localStyleInfo.IsEmpty && sm.GetDirectInfo(-1, this.modelcolumn, null) == null)
                return;
            sm.SetDirectInfo(-1, this.modelcolumn, this.localStyleInfo);
        }
        #endregion interface

        #region Properties
        /// <summary>
        /// Gets or sets the bound field name associated from the data source.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> that represents the bound field name associated from the data source. Default is empty string.
        /// </value>
        [
        DefaultValue(""),
        FpDescription("Column.DataField"),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(DataFieldConverter))
        ]
        public string DataField
        {
            get
            {
                return this.DataFieldCore;
            }
            set
            {
                this.DataFieldCore = value;
            }
        }

        internal virtual string DataFieldCore
        {
            get
            {
                // Only data-area-style columns report a bound field. Row-header, column-header and
                // footer instances return empty, as do sheets whose data model does not implement
                // IDataSourceSupport. A null name from the model becomes the empty string, so the
                // getter never returns null.
                if (!this.isRowHeader && !this.isHeader && IsModelColumnValid(viewcolumn) && this.Sheet.DataModel is IDataSourceSupport && !isFooter)
                {
                    string dataColumnName = ((IDataSourceSupport)Sheet.DataModel).GetDataColumnName(modelcolumn);
                    if (dataColumnName == null)
                        return string.Empty;
                    return dataColumnName;
                }
                return string.Empty;
            }
            set
            {
                // The setter binds only the first column, even for a range. The field name goes to
                // the model index that IsModelColumnValid just loaded.
                if (!this.isRowHeader && !this.isHeader && IsModelColumnValid(viewcolumn) && this.Sheet.DataModel is IDataSourceSupport && !isFooter)
                {
                    IDataSourceSupport d = (IDataSourceSupport)Sheet.DataModel;
                    d.SetModelDataColumn(modelcolumn, value);
                }
            }
        }

        /// <summary>
        /// Gets the position of the column in the collection.
        /// </summary>
        /// <value>
        /// A <see cref="System.Int32"/> that represents the current position of the column in the collection.
        /// </value>
        [Browsable(false)]
        public int Index
        {
            get
            {
                // Raw first view index: -1 for a sheet-level instance, or 0 when the constructor
                // widened its range.
                return this.viewcolumn;
            }
        }

        /// <summary>
        /// Gets the position of the range column in the collection.
        /// </summary>
        /// <value>
        /// A <see cref="System.Int32"/> that represents the position of the last column in the column range.
        /// </value>
        [Browsable(false)]
        public int Index2
        {
            get
            {
                // Raw last view index: -1 for a sheet-level instance, or ColumnCount - 1 when the
                // constructor widened its range.
                return this.viewcolumn2;
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the control.
        /// </summary>
        /// <value>
        /// An <see cref="System.Object"/> that represents any extra information that you want to associate with the control.
        /// </value>
        [
        TypeConverterAttribute(typeof(StringConverter)),
        DefaultValue(null), 
        FpDescription("Column.Tag"), 
        ]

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

        internal virtual object TagCore
        {
            get
            {
                // The tag is read from the axis model at the first column's model index, or at -1
                // for a sheet-level instance. It is null when the first column is invalid or when
                // there is no axis model.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetTag(modelcolumn);
                    }
                }
                return null;
            }
            set
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    // Every valid column in the range receives the same object reference, so a
                    // mutable tag changed through one column is seen through all of them.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            m.SetTag(modelcolumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the formula associated with the column.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> that represents the formula associated with the column.
        /// </value>
        [
        DefaultValue(""),
        FpDescription("Column.Formula"),
        Editor(typeof(FormulaEditor2), typeof(UITypeEditor))
        ]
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

        internal virtual string FormulaCore
        {
            get
            {
                // Formulas exist only on data models that implement IExpressionSupport. The getter
                // reads the column-wide formula (row -1) of the first column and turns a missing
                // one into the empty string. A sheet-level instance fails IsModelColumnValid and
                // always reads empty.
                ISheetDataModel sheetModel = GetSheetDataModel();
                string formula;

                if (sheetModel != null && sheetModel is IExpressionSupport)
                {
                    if (IsModelColumnValid(viewcolumn))
                    {
                        formula = ((IExpressionSupport)sheetModel).GetFormula(-1, modelcolumn);
                        if (formula != null)
                        {
                            return formula;
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                ISheetDataModel sheetModel = GetSheetDataModel();

                // The setter needs an expression-capable model and a valid first column; otherwise
                // the value is ignored, and this holds for sheet-level instances too.
                if (sheetModel != null && sheetModel is IExpressionSupport)
                {
                    if (IsModelColumnValid(viewcolumn))
                    {

                        // Sheet.CanSaveAsExcel with no flags, together with the checks below,
                        // decides whether the worksheet data model can take the formula for the
                        // whole range in one call.
                        bool saveColumnFormulas = Sheet.CanSaveAsExcel(FarPoint.Excel.ExcelSaveFlags.NoFlagsSet);

                        // Worksheet data model branch: a single SetFormula over the view range,
                        // used only when saving is allowed and the sheet has neither column
                        // mapping nor horizontal grid lines. In every other case control falls to
                        // the branches below, even when the model is a WorksheetDataModel.
                        if (sheetModel is WorksheetDataModel && saveColumnFormulas && !Sheet.HasColumnMapping && !Sheet.HasHorizontalGridLines)
                        {
                            WorksheetDataModel wdm = (WorksheetDataModel)sheetModel;
                            // This branch and the next pass view indexes and cover the whole range
                            // in one call, instead of looping over model indexes. A range starting
                            // below 0 is ignored.
                            if (viewcolumn >= 0 && viewcolumn2 <= wdm.ColumnCount)
                                wdm.SetFormula(-1, viewcolumn, -1, viewcolumn2, value, true, false, true);
                        }
                        else if (sheetModel is SubDefaultSheetDataModel)
                        {
                            SubDefaultSheetDataModel sdsm = (SubDefaultSheetDataModel)sheetModel;
                            if (viewcolumn >= 0 && viewcolumn2 <= sdsm.ColumnCount)
                                sdsm.SetFormula(-1, viewcolumn, -1, viewcolumn2, value);
                        }
                        else
                        {
                            // Generic branch: sets the formula text on the first column, then
                            // copies its parsed expression to the other columns, all with change
                            // events suspended and one recalculation at the end. dsm is null for
                            // models that are not a DefaultSheetDataModel, and then no settings
                            // are saved or restored.
                            DefaultSheetDataModel dsm = sheetModel as DefaultSheetDataModel;
                            bool oldSuspendFlag;
                            bool oldFireFlag, oldFireFlagB;
                            if (dsm != null)
                            {
                                oldSuspendFlag = dsm.SuspendFireChanged;
                                // IsDirty is forced on for the duration of the write and restored
                                // afterwards. AutoCalculate is only read, to decide whether the
                                // finally block recalculates.
                                oldFireFlag = dsm.CalcSettingsStore.IsDirty;
                                dsm.CalcSettingsStore.IsDirty = true;
                                oldFireFlagB = dsm.CalcSettingsStore.AutoCalculate;
                            }
                            else
                            {
                                oldFireFlag = oldSuspendFlag = false;
                                oldFireFlagB = false;
                            }
                            try
                            {
                                // Suspension is switched on inside the try, so the finally block
                                // restores the saved flag whether SetFormula or SetExpression
                                // throws.
                                if (dsm != null)
                                    dsm.SuspendFireChanged = true;

                                ((IExpressionSupport)sheetModel).SetFormula(-1, modelcolumn, value);

                                // The expression is read back from modelcolumn while it still
                                // holds the first column's index, before the loop below moves it.
                                FarPoint.CalcEngine.Expression oldExpression = ((IExpressionSupport)sheetModel).GetExpression(-1, modelcolumn);
                                // Each IsModelColumnValid(c) loads c's model index before
                                // SetExpression, so the shared expression lands on each valid
                                // column in turn. For a range 4..6, columns 5 and 6 receive the
                                // expression built for 4. The loop starts at viewcolumn + 1
                                // because the first column already holds it.
                                for (int c = viewcolumn + 1; c <= viewcolumn2; c++)
                                {
                                    if (IsModelColumnValid(c))
                                    {
                                        ((IExpressionSupport)sheetModel).SetExpression(-1, modelcolumn, oldExpression);
                                    }
                                }
                            }
                            finally
                            {
                                // Both flags are put back before the recalculation, so it runs
                                // with change events no longer suspended.
                                if (dsm != null)
                                {
                                    dsm.SuspendFireChanged = oldSuspendFlag;
                                    dsm.CalcSettingsStore.IsDirty = oldFireFlag;
                                    // One recalculation runs when automatic calculation is
                                    // on.
                                    if (oldFireFlagB)
                                        dsm.CalcSettingsStore.Recalculate2();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the column label.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> that represents the  header label for the column.
        /// </value>
        /// <remarks>
        /// By default, columns on a sheet are labeled A to Z, AA to ZZ..., When <see cref="FarPoint.Win.Spread.SheetView.ReferenceStyle"/>
        /// property is set to R1C1, rows are labeled 1,2,3....
        /// </remarks>
        [
        FpDescription("Column.Label"), 
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
        ]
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

        internal virtual string LabelCore
        {
            get
            {
                // Labels exist only for data-area and column-header columns with a valid first
                // column; row-header, corner and footer instances read null. The label comes from
                // the column-header row chosen by AutoTextIndex, using the view index.
                if (!isRowHeader && IsModelColumnValid(viewcolumn) && !isSheetCorner && !isFooter)
                {
                    // An AutoTextIndex outside the header rows falls back to the last row: with 3
                    // header rows, -1 and 7 both select row 2. With no header rows the fallback
                    // yields -1.
                    int autotext = Sheet.ColumnHeader.AutoTextIndex;
                    if (autotext < 0 || autotext >= Sheet.ColumnHeaderDataModel.RowCount)
                    {
                        autotext = Sheet.ColumnHeaderDataModel.RowCount - 1;
                    }

                    return this.Sheet.GetColumnLabel(autotext, viewcolumn);
                }
                return null;
            }
            set
            {
                // The setter skips the first-column check and validates each column in the loop
                // instead. It picks the header row the same way as the getter.
                if (!isRowHeader && !isSheetCorner && !isFooter)
                {
                    int autotext = Sheet.ColumnHeader.AutoTextIndex;
                    if (autotext < 0 || autotext >= Sheet.ColumnHeaderDataModel.RowCount)
                    {
                        autotext = Sheet.ColumnHeaderDataModel.RowCount - 1;
                    }

                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (IsModelColumnValid(c))
                        {
                            // An empty string is stored as null, the same as assigning null. The
                            // sheet receives the view index c, not modelcolumn; the validity check
                            // only guards the range.
                            this.Sheet.SetColumnLabel(autotext, c, (value != null && value.Length > 0) ? value : null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the columns collection that owns the column.
        /// </summary>
        /// <value>
        /// A <see cref="Columns"/> that represents the columns owner of the column.
        /// </value>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible) 
        ]
        public Columns Parent
        {
            get
            {
                return OwnerColumns;
            }
        }

        /// <summary>
        /// Returns the columns collection of the instance's area. Flags are checked in the same
        /// order as in the model selectors, with the data area's Sheet.Columns as the fallback.
        /// </summary>
        internal virtual Columns OwnerColumns
        {
            get
            {
                if (isRowHeader)
                {
                    return this.Sheet.RowHeader.Columns;
                }

                if (isHeader)
                {
                    return this.Sheet.ColumnHeader.Columns;
                }

                if (isSheetCorner)
                {
                    return this.Sheet.SheetCorner.Columns;
                }

                if (isFooter)
                {
                    return this.Sheet.ColumnFooter.Columns;
                }
                return this.Sheet.Columns;
            }
        }

        
        /// <summary>
        /// Gets or sets the width of the column, in pixels.
        /// </summary>
        /// <value>
        /// A <see cref="System.Single"/> value that represents the column width, in pixels.
        /// </value>
        /// <remarks>
        /// If <see cref="FarPoint.Win.Spread.Column.Width"/> is -1, inherited Column width: 60.
        /// </remarks>
        [
        FpDescription("Column.Width")
        ]
        public float Width
        {
            get
            {
                return this.WidthCore;
            }
            set
            {
                this.WidthCore = value;
            }
        }

        internal virtual float WidthCore
        {
            get
            {
                // Sizes are integers in the axis model. The getter widens the first column's size
                // to float (the -1 setting at sheet level) and returns 0 for an invalid first
                // column.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetSize(modelcolumn);
                    }
                }
                return 0f;
            }
            set
            {
                // The value is rounded to an int before any check, using Convert.ToInt32's
                // round-half-to-even rule: 59.5 and 60.5 both give 60, and 61.5 gives 62. A float
                // beyond the int range makes Convert throw before the range check runs.
                int newWidth = Convert.ToInt32(value);
                // After rounding, -1 means reset to default and 0 through 9999999 are sizes.
                // Anything else throws before any column is touched.
                if (newWidth < -1 || newWidth > 9999999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnWidth"));
                }

                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            // -1 removes the stored size, so the column falls back to its
                            // inherited width.
                            if (newWidth == -1)
                            {
                                m.ResetProperty(modelcolumn, SheetAxisProperty.Size);
                            }
                            else
                            {
                                // For worksheet axis models the write is skipped when the stored
                                // int equals the unrounded value. A stored 60 with a value of 60.0
                                // skips, while a stored 60 with 60.4 writes 60 again.
                                int currentWidth = m.GetSize(modelcolumn);
                                float currentWidthDouble = currentWidth;
                                WorksheetAxisModel wam = m as WorksheetAxisModel;

                                if (wam != null)
                                {
                                    if (currentWidthDouble != value)
                                    {
                                        ApplyWidth(wam, modelcolumn, newWidth);
                                    }
                                    // Outside of loading, the width also sets visibility: a width
                                    // of 0 hides the column and any positive width shows it, so
                                    // setting a width re-shows a hidden column.
                                    if (!Sheet.isLoading)
                                        wam.SetVisible(modelcolumn, (newWidth > 0));
                                }
                                else
                                {
                                    // Other axis models store the size as given and leave
                                    // visibility alone.
                                    m.SetSize(modelcolumn, newWidth);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual hook for the worksheet axis write. The bool arguments are fixed here, and a
        /// derived type may override the whole call.
        /// </summary>
        internal virtual void ApplyWidth(WorksheetAxisModel wam, int p, int w)
        {
            wam.SetSizeInternal(p, w, false, true, false);
        }


        /// <summary>
        /// Gets or sets a value indicating whether the user can resize the specified column.
        /// This property also specifies whether the user can perform the resize operation by double-clicking.
        /// </summary>
        /// <value>
        /// <b>true</b> if the user can resize the column; otherwise, <b>false</b>.
        /// Default is inherited from SheetView.
        /// </value>
        /// <remarks>
        /// This property also affects the ability of the user to change the width of columns
        /// by dragging and double-clicking gridlines in the header area.
        /// </remarks>
        [
        FpDescription("Column.Resizable")
        ]
        public bool Resizable
        {
            get
            {
                return this.ResizableCore;
            }
            set
            {
                this.ResizableCore = value;
            }
        }

        internal virtual bool ResizableCore
        {
            get
            {
                // Reads the first column's resizable setting from the axis model; false when the
                // first column is invalid or there is no axis model.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetResizable(modelcolumn);
                    }
                }
                return false;
            }
            set
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    // Each valid column receives the value at its model index. For a column-header
                    // instance this writes the shared column axis model, the same one the data
                    // columns use.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            m.SetResizable(modelcolumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sort indicator of the specified column.
        /// </summary>
        /// <value>
        /// One of the <see cref="FarPoint.Win.Spread.Model.SortIndicator"/> values.
        /// <see cref="FarPoint.Win.Spread.Model.SortIndicator.None"/> is the default.
        /// </value>
        [
        FpDescription("Column.SortIndicator")
        ]
        public SortIndicator SortIndicator
        {
            get
            {
                return this.SortIndicatorCore;
            }
            set
            {
                this.SortIndicatorCore = value;
            }
        }

        internal virtual SortIndicator SortIndicatorCore
        {
            get
            {
                // An invalid first column or a missing axis model reads as SortIndicator.None.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetSortIndicator(modelcolumn);
                    }
                }
                return SortIndicator.None;
            }
            set
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    // Sets the indicator per valid column. For a widened sheet-level instance
                    // modelcolumn stays -1, so every pass writes the sheet-level entry.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            m.SetSortIndicator(modelcolumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the specified column of the spreadsheet.
        /// </summary>
        /// <value>
        /// <b>true</b> if the column in the spreadsheet is visible; otherwise, <b>false</b>.
        /// Default is inherited from SheetView.
        /// </value>
        [
        FpDescription("Column.Visible")
        ]
        public bool Visible
        {
            get
            {
                return this.VisibleCore;
            }
            set
            {
                this.VisibleCore = value;
            }
        }

        internal virtual bool VisibleCore
        {
            get
            {
                // An invalid first column or a missing axis model reads as hidden (false).
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetVisible(modelcolumn);
                    }
                }
                return false;
            }
            set
            {
                // The setter brackets the per-column writes. It sets the drawing container's
                // isAdjustingShapeBounds flag and suspends layout on each SpreadView whose layout
                // is not already suspended. In finally it restores both and then refreshes the
                // shapes collection.
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    bool oldValue = Sheet.DrawingContainer.isAdjustingShapeBounds;
                    bool layoutSuspendSet = false;

                    try
                    {
                        Sheet.DrawingContainer.isAdjustingShapeBounds = true;

                        for (int l = 0; l < Sheet.SpreadViews.Count; l++)
                        {
                            if (Sheet.SpreadViews[l] is SpreadView)
                            {
                                SpreadView sv = (SpreadView)Sheet.SpreadViews[l];

                                RalraNo ralraNo = sv.Owner;
                                if (ralraNo != null)
                                {
                                    // Views that are already suspended are left alone.
                                    // layoutSuspendSet records that this call suspended at least
                                    // one view.
                                    if (!((SpreadView)Sheet.SpreadViews[l]).LayoutSuspended)
                                    {
                                        ralraNo.SuspendLayout();
                                        layoutSuspendSet = true;
                                    }
                                }
                            }
                        }

                        // The writes themselves: each valid column's visibility is set at its
                        // model index.
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                m.SetVisible(modelcolumn, value);
                            }
                        }
                    }
                    finally
                    {
                        // Restoring the saved value, rather than false, keeps an outer caller's
                        // own adjustment flag intact; this happens even if SetVisible throws.
                        Sheet.DrawingContainer.isAdjustingShapeBounds = oldValue;

                        // Layout is resumed only when this call suspended some view. The resume
                        // loop visits every SpreadView that has an owner.
                        if (layoutSuspendSet)
                        {
                            for (int k = 0; k < Sheet.SpreadViews.Count; k++)
                            {
                                if (Sheet.SpreadViews[k] is SpreadView)
                                {
                                    RalraNo ralraNo = ((SpreadView)Sheet.SpreadViews[k]).Owner;

                                    if (ralraNo != null )
                                    { ralraNo.ResumeLayout(); }
                                }
                            }
                        }

                        // Shapes are refreshed after every call, including one where no column was
                        // valid.
                        Sheet.DrawingContainer.UpdateShapesCollection(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the cell style that is applied to the specified column.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> that represents the name of the cell style that is applied to the specified column.
        /// Default value is parent style name.
        /// </value>
        [
        DefaultValue(""),
        FpDescription("Column.StyleName"),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(StyleNameConverter))
        ]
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

        internal virtual string StyleNameCore
        {
            get
            {
                // Reads the name set directly on the first column, for style models that implement
                // INamedStyleSupport. Any other model, or an invalid first column, reads as empty.
                ISheetStyleModel sm = GetStyleModel();
                if (IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (sm is INamedStyleSupport)
                    {
                        return ((INamedStyleSupport)sm).GetDirectName(-1, this.modelcolumn);
                    }
                }
                return string.Empty;
            }
            set
            {
                ISheetStyleModel sm = GetStyleModel();
                if (sm is INamedStyleSupport)
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // A sheet-level instance writes Sheet.DefaultStyleName instead of a column
                        // entry. When its range was widened, the same assignment repeats once per
                        // column.
                        if (this.IsSheetLevel)
                        {
                            Sheet.DefaultStyleName = value;
                        }
                        else if (IsModelColumnValid(c))
                        {
                            ((INamedStyleSupport)sm).SetDirectName(-1, this.modelcolumn, value);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets or sets the parent style to inherit cell attributes from.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> that represents the parent style to inherit cell attributes from.
        /// </value>
        [
        FpDescription("Column.ParentStyleName"), 
        TypeConverter(typeof(ParentStyleNameConverter))
        ] 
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

        internal virtual string ParentStyleNameCore
        {
            get
            {
                // Under general styles the parent is read from the StyleExtendData attached to the
                // first column's style id; a missing entry, or one without a parent, reads as
                // empty. Otherwise the local copy is refilled and its Parent returned.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasParent())
                            {
                                return ed.Parent;
                            }
                        }
                        return string.Empty;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Parent;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path, once per valid column: look up the extend data of the column's
                    // current style id. If it already holds this parent nothing is written;
                    // otherwise a clone gets the new value, SetExtendData returns the style id for
                    // that combination, and ApplyStyleId moves the column onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasParent() || ed.Parent != value)
                                    {
                                        // Cloning leaves the data stored under the old id
                                        // unchanged for anything else that uses that id.
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.Parent = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, ParentNameFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    // No extend data exists yet for this style id, so a fresh
                                    // StyleExtendData holding only the parent is registered.
                                    ed = new StyleExtendData();
                                    ed.Parent = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, ParentNameFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path: the new parent is wrapped in a StyleExtendModifier together
                        // with ParentNameFlag and applied to worksheet cells, rather than through
                        // style ids.
                        StyleExtendData ed = new StyleExtendData();
                        ed.Parent = value;

                        var a = new StyleExtendModifier(ed, ParentNameFlag);
                        // With view indexes, the modifier is applied to one valid column at a time
                        // at its model index. Without them, a single call covers
                        // viewcolumn..viewcolumn2 directly.
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    // Local path: for each valid column, refill the copy, change Parent, and write
                    // it back.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            this.localStyleInfo.Parent = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }
      
        /// <summary>
        /// Gets or sets the color used to draw the note indicator for the specified column.
        /// </summary>
        [
        FpDescription("Column.NoteIndicatorColor"),
        ]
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

        internal virtual Color NoteIndicatorColorCore
        {
            get
            {
                // Extend-data read for the first column. A stored color counts only if
                // HasNoteIndicatorColor says it was set; otherwise
                // StyleExtendData.DefaultNoteIndicatorColor is returned. Without general styles
                // the local copy answers.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorColor())
                            {
                                return ed.NoteIndicatorColor;
                            }
                        }
                        return StyleExtendData.DefaultNoteIndicatorColor;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.NoteIndicatorColor;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path: the stored color is compared first, and a clone is written only
                    // when the color is unset or different. Assigning the same color again leaves
                    // the column's style id as it is.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasNoteIndicatorColor() || ed.NoteIndicatorColor != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.NoteIndicatorColor = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorColorFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.NoteIndicatorColor = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorColorFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path: one modifier carrying the color and NoteIndicatorColorFlag
                        // is applied to the range, or to each model column separately when the
                        // sheet has view indexes.
                        StyleExtendData ed = new StyleExtendData();
                        ed.NoteIndicatorColor = value;
                        var a = new StyleExtendModifier(ed, NoteIndicatorColorFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the color is changed in the refilled copy of each valid
                        // column and written back.
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.NoteIndicatorColor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the size of the note indicator for the specified column.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Size"/> that represents the size of the note indicator for the specified column.
        /// </value>
        [
        FpDescription("Column.NoteIndicatorSize"),
        TypeConverter(typeof(NoteIndicatorSizeConverter)),
        ]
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

        internal virtual Size NoteIndicatorSizeCore
        {
            get
            {
                // As with the color, an unset size reads as
                // StyleExtendData.DefaultNoteIndicatorSize under general styles, and the local
                // copy answers otherwise.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorSize())
                            {
                                return ed.NoteIndicatorSize;
                            }
                        }
                        return StyleExtendData.DefaultNoteIndicatorSize;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.NoteIndicatorSize;
            }
            set
            {
                Size size = value;
                // Both dimensions must lie in 0..9999999. Size(7, 7) passes; Size(-1, 7), or a
                // side of 10000000, throws before any column is written, so a bad size never
                // leaves a range half updated.
                if (size.Width < 0 || size.Width > 9999999 || size.Height < 0 || size.Height > 9999999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
                }

                if (generalStyles)
                {
                    if (UseLegacyStyle)
                    {
                        // Legacy path mirrors NoteIndicatorColor: compare, clone when different,
                        // register the extend data, and move the column to the new id under
                        // NoteIndicatorSizeFlag.
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasNoteIndicatorSize() || ed.NoteIndicatorSize != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.NoteIndicatorSize = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorSizeFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.NoteIndicatorSize = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorSizeFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path: a single modifier with NoteIndicatorSizeFlag, applied per
                        // model column or over the view range depending on HasViewIndexes.
                        StyleExtendData ed = new StyleExtendData();
                        ed.NoteIndicatorSize = value;
                        var a = new StyleExtendModifier(ed, NoteIndicatorSizeFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.NoteIndicatorSize = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the note indicator for the specified column.
        /// </summary>
        /// <value>
        /// One of the <see cref="NoteIndicatorPosition"/> values.
        /// <see cref="NoteIndicatorPosition.UpperRight"/> is the default.
        /// </value>
        [
        FpDescription("Column.NoteIndicatorPosition")]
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

        internal virtual NoteIndicatorPosition NoteIndicatorPositionCore
        {
            get
            {
                // Unset positions read as StyleExtendData.DefaultNoteIndicatorPosition under
                // general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorPosition())
                            {
                                return ed.NoteIndicatorPosition;
                            }
                        }
                        return StyleExtendData.DefaultNoteIndicatorPosition;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.NoteIndicatorPosition;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path: the same compare-and-clone sequence, flagged with
                    // NoteIndicatorPositionFlag; this path does no repaint of its own.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasNoteIndicatorPosition() || ed.NoteIndicatorPosition != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.NoteIndicatorPosition = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorPositionFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.NoteIndicatorPosition = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorPositionFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Row-header, header and footer columns skip the repaint that follows the
                        // range write below.
                        bool render = !isRowHeader && !isHeader && !isFooter;
                        StyleExtendData ed = new StyleExtendData();
                        ed.NoteIndicatorPosition = value;
                        var a = new StyleExtendModifier(ed, NoteIndicatorPositionFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    // With view indexes, each column is repainted at its model
                                    // index right after its own write.
                                    if (render)
                                        Cell.InvalidateSheetRange(-1, this.modelcolumn, -1, this.modelcolumn, Sheet);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            // Without view indexes, one repaint covers the view range and is
                            // passed its column count: 2..4 gives 3.
                            if (render)
                                Cell.InvalidateSheetRange(-1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, Sheet);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.NoteIndicatorPosition = value;
                            ApplyLocalStyle();
                        }
                    }
                }

                // Runs after every path, valid columns or not, so notes already on screen pick up
                // the new indicator position.
                NotifyContainedObjectsChanged();
            }
        }

        /// <summary>
        /// Invalidates the notes container's parent, but only when the sheet, the container, its
        /// object list and its parent all exist and the list holds at least one object; otherwise
        /// it does nothing.
        /// </summary>
        private void NotifyContainedObjectsChanged()
        {
            if (this.Sheet != null && this.Sheet.NotesContainer != null && this.Sheet.NotesContainer.ContainedObjects != null && this.Sheet.NotesContainer.ContainedObjects.Count > 0 && this.Sheet.NotesContainer.Parent != null)
            {
                this.Sheet.NotesContainer.Parent.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the column be the
        /// focused cell or contain a cell that can be focused.
        /// </summary>
        /// <value>
        /// <b>true</b> if this column can receive focus; otherwise, <b>false</b>.
        /// </value>
        [
        Browsable(true), 
        FpDescription("Column.CanFocus")
        ]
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

        internal virtual bool CanFocusCore
        {
            get
            {
                // Reads CanFocus from extend data under general styles, falling back to
                // StyleExtendData.DefaultCanFocus when it is unset.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasCanFocus())
                            {
                                return ed.CanFocus;
                            }
                        }
                        return StyleExtendData.DefaultCanFocus;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.CanFocus;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path: compare, clone and re-register as for the other extend-data
                    // properties, marking the change with CanFocusFlag.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasCanFocus() || ed.CanFocus != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.CanFocus = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, CanFocusFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.CanFocus = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, CanFocusFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path with CanFocusFlag; unlike several other properties, no change
                        // event is fired here after the write.
                        StyleExtendData ed = new StyleExtendData();
                        ed.CanFocus = value;
                        var a = new StyleExtendModifier(ed, CanFocusFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    // Local path: the flag is set in each valid column's refilled copy.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.CanFocus = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a column can be focused using the TAB key.
        /// </summary>
        /// <value>
        /// <b>true</b> if the user can tab to the column; otherwise, <b>false</b>.
        /// </value>
        [
        FpDescription("Column.TabStop")
        ]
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

        internal virtual bool TabStopCore
        {
            get
            {
                // TabStop is stored alongside CanFocus in the same extend data, with
                // StyleExtendData.DefaultTabStop as the unset value.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasTabStop())
                            {
                                return ed.TabStop;
                            }
                        }
                        return StyleExtendData.DefaultTabStop;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.TabStop;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path flagged with TabStopFlag; an unchanged value is not rewritten.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasTabStop() || ed.TabStop != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.TabStop = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, TabStopFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.TabStop = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, TabStopFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path: one modifier, applied per model column or over the view
                        // range, with no change event afterwards.
                        StyleExtendData ed = new StyleExtendData();
                        ed.TabStop = value;
                        var a = new StyleExtendModifier(ed, TabStopFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: refill, set TabStop, write back for each valid column.
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.TabStop = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Gets or sets a value indicating whether to apply visual styles to the column.
        /// </summary>
        [
        FpDescription("Column.VisualStyles")
        ]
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

        internal virtual VisualStyles VisualStylesCore
        {
            get
            {
                // Unset visual styles read as StyleExtendData.DefaultVisualStyles under general
                // styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasVisualStyles())
                            {
                                return ed.VisualStyles;
                            }
                        }
                        return StyleExtendData.DefaultVisualStyles;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.VisualStyles;
            }
            set
            {
                if (generalStyles)
                {
                    // Legacy path flagged with VisualStylesFlag; a value equal to the stored one
                    // leaves the style id alone.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasVisualStyles() || ed.VisualStyles != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.VisualStyles = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, VisualStylesFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.VisualStyles = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, VisualStylesFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path for visual styles, without a change event.
                        StyleExtendData ed = new StyleExtendData();
                        ed.VisualStyles = value;
                        var a = new StyleExtendModifier(ed, VisualStylesFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.VisualStyles = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Gets or sets the background color of the column.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"/> that represents the background color of the column.
        /// </value>
        /// <remarks>
        /// <note type="caution">
        /// The spreadsheet prints better when the <see cref="FarPoint.Win.Spread.Column.BackColor"/>,
        /// <see cref="FarPoint.Win.Spread.Column.ForeColor"/>,<see cref="FarPoint.Win.Spread.Column.Border"/>,
        /// and <see cref="FarPoint.Win.Spread.Column.Font"/> properties are set using a style.
        /// </note>.
        /// <note type="caution">
        /// For reasons of accessibility you may want to verify the contrast between text and background colors.
        /// </note>
        /// </remarks>
        [
        FpDescription("Column.BackColor")
        ]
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

        internal virtual Color BackColorCore
        {
            get
            {
                // On the legacy path, a back color found under the first column's style id is
                // returned; if none is found, the getter falls through to localStyleInfo. On the
                // range path the color is read from the first column's worksheet interior and
                // converted to a drawing color against the workbook.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            Color col;
                            if (WorksheetCore.TryGetBackColor(GetStyleId(), out col))
                            {
                                return col;
                            }
                        }
                        else
                        {
                            return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(this.GetRange(modelcolumn, modelcolumn).Interior.Color, WorksheetCore);
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.BackColor;
            }
            set
            {
                // The style model is fetched once, up front, for the event calls on the
                // general-style paths.
                ISheetStyleModel sm = GetStyleModel();

                if (generalStyles)
                {
                    // Legacy path: SetBackColor returns the style id that carries the color, and
                    // ApplyStyleId moves each valid column onto it; the method then returns before
                    // the range code.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetBackColor(styleId, value, false), sm, IsPreserved, BackColorFlag, false, false, true);
                            }
                        }
                        return;
                    }

                    // An empty Color maps to NoFill; any other color becomes a solid pattern fill
                    // built from its color data. The fill is created once and reused for every
                    // column.
                    GrapeCity.Spreadsheet.Fill fill = (value.IsEmpty ? GrapeCity.Spreadsheet.Fill.NoFill : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value)));

                    // Per-column writes target the model index and fire a 1-by-1 style change. The
                    // single range write targets the view range and reports its column count, for
                    // example 3 for columns 2..4.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).Interior.ApplyInterior(fill);
                                Cell.FireStyleChanged(sm, IsPreserved, BackColorFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).Interior.ApplyInterior(fill);
                        Cell.FireStyleChanged(sm, IsPreserved, BackColorFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the back color is changed in each valid column's refilled
                        // copy.
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            this.localStyleInfo.BackColor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the column.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"/> that represents the foreground color of the column.
        /// </value>
        /// <remarks>
        /// <note type="caution">
        /// The spreadsheet prints better when the <see cref="FarPoint.Win.Spread.Column.BackColor"/>,
        /// <see cref="FarPoint.Win.Spread.Column.ForeColor"/>,<see cref="FarPoint.Win.Spread.Column.Border"/>,
        /// and <see cref="FarPoint.Win.Spread.Column.Font"/> properties are set using a style.
        /// </note>.
        /// <note type="caution">
        /// For reasons of accessibility you may want to verify the contrast between text and background colors.
        /// </note>
        /// </remarks>
        [
        FpDescription("Column.ForeColor")
        ]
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

        internal virtual Color ForeColorCore
        {
            get
            {
                // Same layout as BackColor: the style-id store on the legacy path, the font color
                // of the first column's range on the range path.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            Color col;
                            if (WorksheetCore.TryGetForeColor(GetStyleId(), out col))
                            {
                                return col;
                            }
                        }
                        else
                        {
                            return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(this.GetRange(modelcolumn, modelcolumn).Font.Color, WorksheetCore);
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.ForeColor;
            }
            set
            {
                if (generalStyles)
                {
                    // On the range path there is no separate fore-color store; the value is
                    // written as the range's Font.Color.
                    ISheetStyleModel sm = GetStyleModel();
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetForeColor(styleId, value, false), sm, IsPreserved, ForeColorFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Per-column or whole-range write, each followed by a style change event with
                    // ForeColorFlag.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).Font.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                                Cell.FireStyleChanged(sm, IsPreserved, ForeColorFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).Font.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                        Cell.FireStyleChanged(sm, IsPreserved, ForeColorFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.ForeColor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the input scope attribute indicating the type of soft keyboard to be displayed.
        /// </summary>
        /// <value>
        /// An <see cref="InputScopeNameValue"/> that represents the input scope attribute indicating the type of soft keyboard to be displayed.
        /// </value>
        [
        FpDescription("Column.InputScope"), 
        DefaultValue(InputScopeNameValue.Inherit), 
        NotifyParentProperty(true), 
        RefreshProperties(RefreshProperties.All)
        ]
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

        internal virtual InputScopeNameValue InputScopeCore
        {
            get
            {
                // Unset input scope reads as StyleExtendData.DefaultInputScope under general
                // styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasInputScope())
                            {
                                return ed.InputScope;
                            }
                        }
                        return StyleExtendData.DefaultInputScope;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.InputScope;
            }
            set
            {
                // The input-scope and IME setters pass true as the eighth ApplyStyleId argument
                // and as the last Cell.FireStyleChanged argument, where most other properties pass
                // false.
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasInputScope() || ed.InputScope != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.InputScope = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, InputScopeFlag, true, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.InputScope = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, InputScopeFlag, true, false, true);
                                }
                                // After each column's legacy write, the cell is reported to the
                                // sheet through SetRenderer.
                                SetRenderer(-1, modelcolumn);
                            }
                        }
                    }
                    else
                    {
                        // Range path for input scope, firing a style change after each write.
                        StyleExtendData ed = new StyleExtendData();
                        ed.InputScope = value;
                        var a = new StyleExtendModifier(ed, InputScopeFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, InputScopeFlag, -1, this.modelcolumn, -1, 1, true);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, InputScopeFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: input scope is changed in the refilled copy of each valid
                        // column.
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.InputScope = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode, which determines if the IME 
        /// is enabled when the cell is entered.
        /// </summary>
        /// <value>
        /// An <see cref="ImeSentenceMode"/> that represents the Input Method Editor (IME) mode, which determines if the IME 
        /// is enabled when the cell is entered.
        /// </value>
        [
        FpDescription("Column.ImeSentenceMode"), 
        NotifyParentProperty(true), 
        RefreshProperties(RefreshProperties.All)
        ]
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

        internal virtual ImeSentenceMode ImeSentenceModeCore
        {
            get
            {
                // Unset sentence mode reads as StyleExtendData.DefaultImeSentenceMode under
                // general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasImeSentenceMode())
                            {
                                return ed.ImeSentenceMode;
                            }
                        }
                        return StyleExtendData.DefaultImeSentenceMode;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.ImeSentenceMode;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    // Legacy path for sentence mode: compare, clone or create, then register under
                    // ImeSentenceModeFlag.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasImeSentenceMode() || ed.ImeSentenceMode != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.ImeSentenceMode = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, ImeSentenceModeFlag, true, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.ImeSentenceMode = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, ImeSentenceModeFlag, true, false, true);
                                }
                                // The renderer notification follows each column's write, whether
                                // or not the value changed.
                                SetRenderer(-1, modelcolumn);
                            }
                        }
                    }
                    else
                    {
                        // Range path for sentence mode, with a change event per column or one for
                        // the range.
                        StyleExtendData ed = new StyleExtendData();
                        ed.ImeSentenceMode = value;
                        var a = new StyleExtendModifier(ed, ImeSentenceModeFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, ImeSentenceModeFlag, -1, this.modelcolumn, -1, 1, true);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, ImeSentenceModeFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.ImeSentenceMode = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode, which determines if the IME 
        /// is enabled when the cell is entered.
        /// </summary>
        /// <value>
        /// An <see cref="System.Windows.Forms.ImeMode"/> that represents the Input Method Editor (IME) mode, which determines if the IME 
        /// is enabled when the cell is entered.
        /// </value>
        [
        FpDescription("Column.ImeMode"), 
        NotifyParentProperty(true), 
        RefreshProperties(RefreshProperties.All)
        ]
        public System.Windows.Forms.ImeMode ImeMode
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

        internal virtual System.Windows.Forms.ImeMode ImeModeCore
        {
            get
            {
                // Unset IME mode reads as StyleExtendData.DefaultImeMode under general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasImeMode())
                            {
                                return ed.ImeMode;
                            }
                        }
                        return StyleExtendData.DefaultImeMode;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.ImeMode;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    // Legacy path for ImeMode, using the same compare-then-clone sequence under
                    // ImeModeFlag.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasImeMode() || ed.ImeMode != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.ImeMode = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, ImeModeFlag, true, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.ImeMode = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, ImeModeFlag, true, false, true);
                                    SetRenderer(-1, modelcolumn);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path for ImeMode, with a change event after each write.
                        StyleExtendData ed = new StyleExtendData();
                        ed.ImeMode = value;
                        var a = new StyleExtendModifier(ed, ImeModeFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, ImeModeFlag, -1, this.modelcolumn, -1, 1, true);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, ImeModeFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.ImeMode = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style of the column.
        /// </summary>
        /// <value>
        /// A <see cref="IBorder"/> that represents the border style of the column.
        /// </value>
        /// <remarks>
        /// <note type="caution">
        /// The spreadsheet prints better when the <see cref="FarPoint.Win.Spread.Column.BackColor"/>,
        /// <see cref="FarPoint.Win.Spread.Column.ForeColor"/>,<see cref="FarPoint.Win.Spread.Column.Border"/>,
        /// and <see cref="FarPoint.Win.Spread.Column.Font"/> properties are set using a style.        
        /// </note>
        ///<note type="caution">
        ///For reasons of accessibility you may want to verify the contrast between text and background colors.
        ///</note>
        /// </remarks>
        [
        FpDescription("Column.Border"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All), 
        TypeConverter(typeof(FarPoint.Win.BorderConverter))
        ]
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

        internal virtual IBorder BorderCore
        {
            get
            {
                // On the legacy path this is the border stored under the first column's style id,
                // falling back to the local copy; on the range path it is the worksheet range's
                // borders converted to a GDI border.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            IBorder b;
                            if (WorksheetCore.TryGetBorder(GetStyleId(), out b))
                            {
                                return b;
                            }
                        }
                        else
                        {
                            return WorksheetCore.ToGdiBorder(GetRange(modelcolumn, modelcolumn).Borders);
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Border;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // The GDI border is converted once, before the path is chosen, and the same
                    // converted value is written to every column.
                    GrapeCity.Spreadsheet.Border border = DifferentialFormatExtensions.ToBorder(value);

                    // Legacy path: SetBorder returns the style id carrying the border, and each
                    // valid column is moved onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetBorder(styleId, border, false), sm, IsPreserved, BorderFlag, false, false, true);
                            }
                        }
                        return;
                    }

                    // Range path: ApplyBorder on each model column, or on the whole view range,
                    // each followed by a style change event.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).Borders.ApplyBorder(border);
                                Cell.FireStyleChanged(sm, IsPreserved, BorderFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).Borders.ApplyBorder(border);
                        Cell.FireStyleChanged(sm, IsPreserved, BorderFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the border is changed in each valid column's refilled copy.
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            this.localStyleInfo.Border = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font attributes for the column.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Font"/> that defines the default font for the column.
        /// </value>
        /// <remarks>
        /// <note type="caution">
        /// The spreadsheet prints better when the <see cref="FarPoint.Win.Spread.Column.BackColor"/>,
        /// <see cref="FarPoint.Win.Spread.Column.ForeColor"/>,<see cref="FarPoint.Win.Spread.Column.Border"/>,
        /// and <see cref="FarPoint.Win.Spread.Column.Font"/> properties are set using a style.
        /// </note>.
        /// <note type="caution">
        /// For reasons of accessibility you may want to verify the contrast between text and background colors.
        /// </note>
        /// </remarks>
        [
        RefreshPropertiesAttribute(RefreshProperties.All),
        FpDescription("Column.Font")
        ]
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

        internal virtual Font FontCore
        {
            get
            {
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            Font f;
                            if (WorksheetCore.TryGetFont(GetStyleId(), out f))
                            {
                                return f;
                            }
                        }
                        else
                        {
                            // GetRange returns null for the sheet corner, and for header or footer
                            // areas when the worksheet has no columns; in that case the getter
                            // falls through to localStyleInfo.
                            GrapeCity.Spreadsheet.IRange range = GetRange(modelcolumn, modelcolumn);
                            if (range != null)
                            {
                                return WorksheetCore.ToGdiFont(range.Font);
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Font;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // The spreadsheet font is built from the GDI font together with the current
                    // ForeColor, read through the first column, so the column's existing text
                    // color travels with the new font. A null font maps to Font.Empty.
                    GrapeCity.Spreadsheet.Font font = ((value != null) ? GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(value, GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(this.ForeColor)) : GrapeCity.Spreadsheet.Font.Empty);

                    // Legacy path: SetFont returns the style id for the font, and each valid
                    // column is moved onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetFont(styleId, font, false), sm, IsPreserved, FontFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Range path: ApplyFont per model column or over the view range, then a style
                    // change event.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).Font.ApplyFont(font);
                                Cell.FireStyleChanged(sm, IsPreserved, FontFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).Font.ApplyFont(font);
                        Cell.FireStyleChanged(sm, IsPreserved, FontFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.Font = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text indent within the column.
        /// </summary>
        /// <value>
        /// A <see cref="System.Int32"/> that represents the text indent within the column.
        /// Default is inherited from column.
        /// </value>
        [
        FpDescription("Column.TextIndent")
        ]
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

        internal virtual int TextIndentCore
        {
            get
            {
                // On the legacy path this is the Indent of the alignment stored under the style
                // id; on the range path it is the range's IndentLevel.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            GrapeCity.Spreadsheet.Alignment a;
                            if (WorksheetCore.TryGetAlignment(GetStyleId(), out a))
                            {
                                return a.Indent;
                            }
                        }
                        else
                        {
                            return this.GetRange(modelcolumn, modelcolumn).IndentLevel;
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.TextIndent;
            }
            set
            {
                // Negative indents throw before anything is written; this setter sets no upper
                // bound.
                if (value < 0)
                {
                  throw new System.ArgumentOutOfRangeException();  
                }
                
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Legacy path: SetIndent returns the style id for the indent, and each valid
                    // column is moved onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetIndent(styleId, value, false), sm, IsPreserved, TextIndentFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Range path: IndentLevel is written per model column or for the view range,
                    // then a style change is fired.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).IndentLevel = value;
                                Cell.FireStyleChanged(sm, IsPreserved, TextIndentFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).IndentLevel = value;
                        Cell.FireStyleChanged(sm, IsPreserved, TextIndentFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.TextIndent = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the cell padding for the column.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellPadding"/> that represents the cell padding for the column.
        /// </value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        RefreshProperties(RefreshProperties.All), 
        FpDescription("Column.CellPadding"),
        TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true)
        ] 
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

        internal virtual CellPadding CellPaddingCore
        {
            get
            {
                // On first read the padding object is created and subscribed, then refreshed from
                // the stored padding: from extend data under general styles, or from the local
                // copy otherwise. The same object is returned on every read, so a caller holding
                // it sees later refreshes.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (this.cellPadding == null)
                    {
                        this.cellPadding = new CellPadding();
                        this.cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPaddingChanged);
                    }

                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasCellPadding())
                            {
                                cellPadding.CopyFrom(ed.CellPadding, false);
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                        cellPadding.CopyFrom(localStyleInfo.CellPadding, false);
                    }
                }
                return this.cellPadding;
            }
            set
            {
                // Assigning the object already in use does nothing; a different one replaces it
                // and is pushed to the style at once.
                if (this.cellPadding != value)
                {
                    SetCellPadding(value);
                    OnCellPaddingChanged();
                }
            }
        }

        /// <summary>
        /// Moves the change subscription from the old padding object to the new one, substituting a
        /// fresh CellPadding for null, so that only the current object writes back.
        /// </summary>
        private void SetCellPadding(CellPadding value)
        {
            if (this.cellPadding != null)
            {
                this.cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPaddingChanged);
            }
            this.cellPadding = value ?? new CellPadding();
            this.cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPaddingChanged);
        }

        /// <summary>
        /// Change handler of the current padding object; any property change on it reruns the full
        /// write-back.
        /// </summary>
        internal void OnPaddingChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCellPaddingChanged();
        }

        /// <summary>
        /// Pushes the cached padding object to the style along the same three paths the other style
        /// properties use.
        /// </summary>
        private void OnCellPaddingChanged()
        {
            if (generalStyles)
            {
                ISheetStyleModel m = GetStyleModel();
                if (UseLegacyStyle)
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            int styleId = GetStyleId();
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                            StyleExtendData ed;
                            if (WorksheetCore.TryGetExtendData(styleId, out extData))
                            {
                                ed = extData as StyleExtendData;
                                // The comparison is by reference, so the stored padding is
                                // rewritten unless it is the very same object as the cached one.
                                // The clone receives a copy of the values, never the cached object
                                // itself.
                                if (ed.CellPadding != this.cellPadding)
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    // A clone may carry no padding, so one is created to give
                                    // CopyFrom a target.
                                    if (ed.CellPadding == null)
                                    {
                                        ed.CellPadding = new CellPadding();
                                    }
                                    ed.CellPadding.CopyFrom(this.cellPadding, true);
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, CellPaddingFlag, false, false, true);
                                }
                            }
                            else
                            {
                                ed = new StyleExtendData();
                                ed.CellPadding = new CellPadding();
                                ed.CellPadding.CopyFrom(this.cellPadding, false);
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, CellPaddingFlag, false, false, true);
                            }
                        }
                    }
                }
                else
                {
                    // Range path: a fresh padding copy goes into a single modifier, applied per
                    // model column or over the view range, followed by a style change.
                    StyleExtendData ed = new StyleExtendData();
                    ed.CellPadding = new CellPadding();
                    ed.CellPadding.CopyFrom(this.cellPadding, false);
                    var a = new StyleExtendModifier(ed, CellPaddingFlag);
                    if (Sheet.HasViewIndexes)
                    {
                        GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                Cell.FireStyleChanged(m, IsPreserved, CellPaddingFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                        w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                        Cell.FireStyleChanged(m, IsPreserved, CellPaddingFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    // Local path: values are copied into the local copy's own padding object
                    // rather than assigning the cached one.
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        localStyleInfo.CellPadding.CopyFrom(this.cellPadding, true);
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the value of the column within the bounds of the cell.
        /// </summary>
        /// <value>
        /// One of the <see cref="CellHorizontalAlignment"/> values.
        /// <see cref="FarPoint.Win.Spread.CellHorizontalAlignment.General"/> is the default.
        /// </value>
        [
        FpDescription("Column.HorizontalAlignment")
        ]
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

        internal virtual CellHorizontalAlignment HorizontalAlignmentCore
        {
            get
            {
                // Both general-style reads convert the spreadsheet alignment to
                // CellHorizontalAlignment through AlignmentHelper. The legacy read falls through
                // to the local copy when no alignment is stored.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            GrapeCity.Spreadsheet.HorizontalAlignment h;
                            if (WorksheetCore.TryGetHorizontalAlignment(GetStyleId(), out h))
                            {
                                return AlignmentHelper.ToCellHorizontalAlignment(h);
                            }
                        }
                        else
                        {
                            return AlignmentHelper.ToCellHorizontalAlignment(GetRange(modelcolumn, modelcolumn).HorizontalAlignment);
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.HorizontalAlignment;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Values are converted the other way with
                    // AlignmentHelper.ToSCHorizontalAlignment on both write paths, and the legacy
                    // path moves each column onto the id returned by SetHAlignment.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetHAlignment(styleId, AlignmentHelper.ToSCHorizontalAlignment(value), false), sm, IsPreserved, HAlignFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Range path: the converted alignment is written per model column or over the
                    // view range, then a style change is fired with HAlignFlag.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).HorizontalAlignment = AlignmentHelper.ToSCHorizontalAlignment(value);
                                Cell.FireStyleChanged(sm, IsPreserved, HAlignFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).HorizontalAlignment = AlignmentHelper.ToSCHorizontalAlignment(value);
                        Cell.FireStyleChanged(sm, IsPreserved, HAlignFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.HorizontalAlignment = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the value of the column within the bounds of the cell.
        /// </summary>
        /// <value>
        /// One of the <see cref="CellVerticalAlignment"/> values.
        /// <see cref="FarPoint.Win.Spread.CellVerticalAlignment.Center"/> is the default.
        /// </value>
        [
        FpDescription("Column.VerticalAlignment")
        ]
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

        internal virtual CellVerticalAlignment VerticalAlignmentCore
        {
            get
            {
                // Vertical alignment follows the same pattern as horizontal alignment, converting
                // through AlignmentHelper in both directions.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            GrapeCity.Spreadsheet.VerticalAlignment v;
                            if (WorksheetCore.TryGetVerticalAlignment(GetStyleId(), out v))
                            {
                                return AlignmentHelper.ToCellVerticalAlignment(v);
                            }
                        }
                        else
                        {
                            return AlignmentHelper.ToCellVerticalAlignment(GetRange(modelcolumn, modelcolumn).VerticalAlignment);
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.VerticalAlignment;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Legacy path: SetVAlignment returns the style id carrying the alignment, and
                    // each valid column is moved onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetVAlignment(styleId, AlignmentHelper.ToSCVerticalAlignment(value), false), sm, IsPreserved, VAlignFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Range path: the VerticalAlignment write is followed by a style change with
                    // VAlignFlag.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).VerticalAlignment = AlignmentHelper.ToSCVerticalAlignment(value);
                                Cell.FireStyleChanged(sm, IsPreserved, VAlignFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).VerticalAlignment = AlignmentHelper.ToSCVerticalAlignment(value);
                        Cell.FireStyleChanged(sm, IsPreserved, VAlignFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.VerticalAlignment = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the column sorting feature.
        /// </summary>
        /// <value>
        /// <b>true</b> to use the column sorting feature; otherwise, <b>false</b>.
        /// Default is false.
        /// </value>
        [
        DefaultValue(false), 
        FpDescription("Column.AllowAutoSort")
        ]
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

        internal virtual bool AllowAutoSortCore
        {
            get
            {
                // Sheet-level, footer and corner instances read false. All other instances ask the
                // sheet about the first view column, so a column-header instance reports the data
                // column's setting.
                if (this.IsSheetLevel || this.isFooter || this.isSheetCorner)
                {
                    return false;
                }
                return Sheet.GetColumnAllowAutoSort(viewcolumn);
            }
            set
            {
                // Footer and corner instances ignore the value, and a sheet-level instance also
                // leaves it unchanged.
                if (this.isFooter || this.isSheetCorner)
                {
                    return;
                }
                if (!this.IsSheetLevel)
                {
                    // Passes the first view column and a count: 3 for columns 2..4. A viewcolumn2
                    // of -1 is passed through as -1.
                    Sheet.SetColumnRange(viewcolumn, viewcolumn2 == -1 ? viewcolumn2 : viewcolumn2 - viewcolumn + 1, value, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="System.Boolean"/> value indicating whether the 
        /// column indicates the ascending or descending sequence by which it is sorted.
        /// </summary>
        /// <value>
        /// <b>true</b> if the column displays a triangle that indicates the ascending or descending
        /// sequence by which it is sorted; otherwise, <b>false</b>.
        /// Default is true.
        /// </value>
        [
        DefaultValue(true),
        FpDescription("Column.ShowSortIndicator")
        ]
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

        internal virtual bool ShowSortIndicatorCore
        {
            get
            {
                // Asks the sheet about the first view column even at sheet level, where that index
                // is -1 or, after widening, 0.
                return Sheet.GetColumnShowSortIndicator(this.viewcolumn);
            }
            set
            {
                if (!this.IsSheetLevel)
                {
                    // Sets the flag for the whole view range in one call; sheet-level instances
                    // are ignored.
                    Sheet.SetColumnShowSortIndicator(viewcolumn, viewcolumn2 - viewcolumn + 1, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically add a drop-down arrow button to the column header.
        /// </summary>
        /// <value>
        /// <b>true</b> to use the column filter feature; otherwise, <b>false</b>.
        /// Default is false.
        /// </value>
        [
        DefaultValue(false),
        FpDescription("Column.AllowAutoFilter")
        ]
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

        internal virtual bool AllowAutoFilterCore
        {
            get
            {
                // Only data-area columns can report a filter; every other area, and the sheet
                // level, read false. The answer comes from the sheet for the first view column.
                if (this.IsSheetLevel || this.isRowHeader || this.isHeader || this.isSheetCorner || this.isFooter)
                {
                    return false;
                }
                
                return Sheet.GetColumnAllowFilter(viewcolumn);
            }
            set
            {
                // Header-type areas, and sheets whose data model supports grouping, ignore the
                // setting.
                if (this.isRowHeader || isHeader || isSheetCorner || isFooter || Sheet.DataModel is IGroupSupport)
                {
                    return;
                }

                // old is true only when filtering is being turned off while the row filter is a
                // HideRowFilter. It enables the shape handling below, which runs at most once
                // around the whole loop.
                bool old = (!value && Sheet.RowFilter is HideRowFilter );
                bool oldViewState = false;

                // When the worksheet's AutoFilter range has a row other than -1, the setter
                // returns before touching the row filter.
                AutoFilterAdapter af = (AutoFilterAdapter)Sheet.Worksheet.AutoFilter;
                if (af != null)
                { if (af.Range.Row != -1) { return; } }


                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (!this.IsSheetLevel && IsModelColumnValid(c))
                    {
                        // Turning filtering on creates a HideRowFilter on first use and registers
                        // the view column with it.
                        if (value)
                        {
                            if (Sheet.RowFilter == null)
                            {
                                Sheet.RowFilter = new HideRowFilter(Sheet);
                            }

                            Sheet.RowFilter.AddColumn(c);
                        }
                        else if (Sheet.RowFilter != null)
                        {
                            // When turning filtering off removes a column that actually had a
                            // filter, shape ranges are cleared before the first such removal only,
                            // and oldViewState records that they were cleared.
                            if (old && Sheet.RowFilter.GetColumnFilterIndexFromColumnIndex(Sheet.GetModelColumnFromViewColumn(c)) != -1)
                            {
                                if (!oldViewState)
                                    Sheet.DrawingContainer.ClearShapeRanges();
                                oldViewState = true;
                            }

                            // RemoveColumn runs for every valid column, filtered or not.
                            Sheet.RowFilter.RemoveColumn(c);
                        }

                    }
                }

                // Afterwards each view showing this sheet drops its auto-sort state for the first
                // column and refreshes its active viewport.
                foreach (SpreadView v in Sheet.SpreadViews)
                {
                    if (v.GetSheetView() == Sheet)
                    {
                        v.RemoveAutoSortState(viewcolumn, Sheet);
                        Sheet.DrawingContainer.UpdateViewport(v, v.GetActiveRowViewportIndex(), v.GetActiveColumnViewportIndex(), false, true);
                        
                    }
                }

                // Shape positions are recomputed only when shape ranges were cleared above.
                if (old && oldViewState)
                    Sheet.DrawingContainer.UpdateShapePositions(true);
            }
        }

        /// <summary>
        /// Gets or sets the editor used to enter and edit the values in the column.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellType.IEditor"/> used to enter and edit the values in the column.
        /// </value>
        /// <remarks>
        /// This <see cref="FarPoint.Win.Spread.CellType.IEditor"/> controls how text is entered in the column.
        /// </remarks>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        ]  
        public FarPoint.Win.Spread.CellType.IEditor Editor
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

        internal virtual FarPoint.Win.Spread.CellType.IEditor EditorCore
        {
            get
            {
                // Under general styles, an editor stored in the first column's extend data is
                // returned. Otherwise, including when no editor is stored, the local copy's Editor
                // answers.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasEditor())
                            {
                                return ed.Editor;
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Editor;
            }
            set
            {
                if (generalStyles)
                {
                    if (UseLegacyStyle)
                    {
                        // Legacy path: the same compare, clone, SetExtendData and ApplyStyleId
                        // sequence as the other extend-data setters, flagged with EditorFlag.
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasEditor() || ed.Editor != value)
                                    {
                                        ed = extData.CloneInternal() as StyleExtendData;
                                        ed.Editor = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, EditorFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.Editor = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, EditorFlag, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the editor is set in each valid column's refilled copy.
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.Editor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the renderer for the columns.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellType.IRenderer"/> that specifies the renderer for the column.
        /// </value>
        /// <remarks>
        /// This <see cref="FarPoint.Win.Spread.CellType.IRenderer"/> is used for rendering the column.
        /// </remarks>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public FarPoint.Win.Spread.CellType.IRenderer Renderer
        {
            get
            {
                return this.RendererCore;
            }
            set
            {
                this.RendererCore = value;
            }
        }

        internal virtual FarPoint.Win.Spread.CellType.IRenderer RendererCore
        {
            get
            {
                // The renderer read mirrors Editor: extend data when present under general styles,
                // the local copy otherwise.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasRenderer())
                            {
                                return ed.Renderer;
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Renderer;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Legacy path for the renderer, flagged with RendererFlag; an unchanged
                    // renderer object is not rewritten.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasRenderer() || ed.Renderer != value)
                                    {
                                        ed = extData.CloneInternal() as StyleExtendData;
                                        ed.Renderer = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), sm, IsPreserved, RendererFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.Renderer = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), sm, IsPreserved, RendererFlag, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    // On the range path only header, footer and row-header columns are written
                    // here: per model column when the sheet has view indexes, otherwise over the
                    // view range in one call.
                    if (isFooter || isHeader || isRowHeader)
                    {
                        GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                        StyleExtendData ed = new StyleExtendData();
                        ed.Renderer = value;

                        var a = new StyleExtendModifier(ed, RendererFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(sm, IsPreserved, RendererFlag, -1, this.modelcolumn, 1, 1, false);
                                }
                            }
                        }
                        else
                        {
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(sm, IsPreserved, RendererFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }


                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the renderer is set in each valid column's refilled copy.
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.Renderer = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that controls how to format the values contained in
        /// the specified cell for display.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellType.IFormatter"/> that controls how to format the values contained in
        /// the specified cell for display.
        /// </value>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        ] 
        public FarPoint.Win.Spread.CellType.IFormatter Formatter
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

        internal virtual FarPoint.Win.Spread.CellType.IFormatter FormatterCore
        {
            get
            {
                // Under general styles the formatter comes from the number-format extend data of
                // the first column's style id, not from the style extend data the editor and
                // renderer use.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData extData;
                        if (WorksheetCore.TryGetNumberFormatExtendData(GetStyleId(), out extData))
                        {
                            NumberFormatExtendData ed = extData as NumberFormatExtendData;
                            if (ed != null)
                            {
                                return ed.Formatter;
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Formatter;
            }
            set
            {
                if (generalStyles)
                {
                    if (UseLegacyStyle)
                    {
                        // Legacy path: delegates to SetFormatter with each valid column's style
                        // id, and SetFormatter writes only when the formatter object changes.
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                SetFormatter(GetStyleId(), value);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the formatter is set in each valid column's refilled copy.
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.Formatter = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the column can be modified.
        /// </summary>
        /// <value>
        /// <b>true</b> if the column cannot be edited; otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// If <see cref="FarPoint.Win.Spread.Column.Locked"/> is true while the <see cref="FarPoint.Win.Spread.SheetView.Protect"/> is false, 
        /// the column cannot be modified, but the spreadsheet is not protected. 
        /// </remarks>
        [FpDescription("Column.Locked")]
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

        internal virtual bool LockedCore
        {
            get
            {
                // On the legacy path this is the locked value stored under the style id; on the
                // range path it is the range's Locked value, read directly.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        if (UseLegacyStyle)
                        {
                            bool b;
                            if (WorksheetCore.TryGetLocked(GetStyleId(), out b))
                            {
                                return b;
                            }
                        }
                        else
                        {
                            return GetRange(modelcolumn, modelcolumn).Locked;
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.Locked;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Legacy path: SetLocked returns the style id for the value, and each valid
                    // column is moved onto it.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetLocked(styleId, value, false), sm, IsPreserved, LockedFlag, false, false, true);
                            }
                        }
                        return;
                    }
                    // Range path: Locked is written per model column or over the view range, then
                    // a style change is fired with LockedFlag.
                    if (Sheet.HasViewIndexes)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GetRange(modelcolumn, this.modelcolumn).Locked = value;
                                Cell.FireStyleChanged(sm, IsPreserved, LockedFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        GetRange(viewcolumn, viewcolumn2).Locked = value;
                        Cell.FireStyleChanged(sm, IsPreserved, LockedFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.Locked = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the <see cref="FarPoint.Win.Spread.Column"/> used when
        /// the column is locked.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Font"/> that defines the default font for the column when
        /// the column is locked.
        /// </value>
        [FpDescription("Column.LockFont")]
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

        internal virtual Font LockFontCore
        {
            get
            {
                // Unset lock font reads as StyleExtendData.DefaultLockFont under general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockFont())
                            {
                                return ed.LockFont;
                            }
                        }
                        return StyleExtendData.DefaultLockFont;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.LockFont;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    // Legacy path for the lock font. The stored font is compared with value using
                    // !=, so a different Font object with the same settings may still cause a
                    // write.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();

                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasLockFont() || ed.LockFont != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.LockFont = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockFontFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.LockFont = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockFontFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path: one modifier with LockFontFlag, then a style change per
                        // model column or one for the view range.
                        StyleExtendData ed = new StyleExtendData();
                        ed.LockFont = value;
                        var a = new StyleExtendModifier(ed, LockFontFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, LockFontFlag, -1, this.modelcolumn, 1, 1, false);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, LockFontFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.LockFont = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the <see cref="FarPoint.Win.Spread.Column"/> used when
        /// the column is locked.
        /// </summary>
        /// <value>
        /// A <see cref="System.Drawing.Color"/> that represents the foreground color used when the <see cref="FarPoint.Win.Spread.Column"/>
        /// is locked.
        /// </value>
        [FpDescription("Column.LockForeColor")]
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

        internal virtual Color LockForeColorCore
        {
            get
            {
                // Unset lock fore color reads as StyleExtendData.DefaultLockForeColor under
                // general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockForeColor())
                            {
                                return ed.LockForeColor;
                            }
                        }
                        return StyleExtendData.DefaultLockForeColor;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.LockForeColor;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    // Legacy path for the lock fore color, using the usual compare-then-clone
                    // sequence.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasLockForeColor() || ed.LockForeColor != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.LockForeColor = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockForeColorFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.LockForeColor = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockForeColorFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path for the lock fore color, followed by style change events.
                        StyleExtendData ed = new StyleExtendData();
                        ed.LockForeColor = value;
                        var a = new StyleExtendModifier(ed, LockForeColorFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, LockForeColorFlag, -1, this.modelcolumn, 1, 1, false);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, LockForeColorFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.LockForeColor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the <see cref="FarPoint.Win.Spread.Column"/> used when
        /// the column is locked.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> that represents the background color of the column used when
        /// the column is locked.
        /// </value>
        [FpDescription("Column.LockBackColor"), 
        ]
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

        internal virtual Color LockBackColorCore
        {
            get
            {
                // Unset lock back color reads as StyleExtendData.DefaultLockBackColor under
                // general styles.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        if (WorksheetCore.TryGetExtendData(GetStyleId(), out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockBackColor())
                            {
                                return ed.LockBackColor;
                            }
                        }
                        return StyleExtendData.DefaultLockBackColor;
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }
                return this.localStyleInfo.LockBackColor;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel m = GetStyleModel();
                    // Legacy path for the lock back color; an equal color leaves the style id
                    // unchanged.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                                StyleExtendData ed;
                                int styleId = GetStyleId();
                                if (WorksheetCore.TryGetExtendData(styleId, out extData))
                                {
                                    ed = extData as StyleExtendData;
                                    if (!ed.HasLockBackColor() || ed.LockBackColor != value)
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.LockBackColor = value;
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockBackColorFlag, false, false, true);
                                    }
                                }
                                else
                                {
                                    ed = new StyleExtendData();
                                    ed.LockBackColor = value;
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, ed, false), m, IsPreserved, LockBackColorFlag, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Range path for the lock back color, with LockBackColorFlag marking the
                        // change.
                        StyleExtendData ed = new StyleExtendData();
                        ed.LockBackColor = value;
                        var a = new StyleExtendModifier(ed, LockBackColorFlag);
                        if (Sheet.HasViewIndexes)
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                            {
                                if ((this.IsSheetLevel || IsModelColumnValid(c)))
                                {
                                    w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a);
                                    Cell.FireStyleChanged(m, IsPreserved, LockBackColorFlag, -1, this.modelcolumn, 1, 1, false);
                                }
                            }
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();
                            w.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a);
                            Cell.FireStyleChanged(m, IsPreserved, LockBackColorFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if (this.IsSheetLevel || IsModelColumnValid(c))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.LockBackColor = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the column preferred width, in pixels.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Single"/> that represents the column preferred width, in pixels.
        /// </returns>
        [FpDescription("Column.GetPreferredWidth")]
        public float GetPreferredWidth()
        {
            // Row-header instances ask for the preferred row-header width. Every other area,
            // header and footer included, gets the preferred width of the data column at the same
            // view index.
            if (isRowHeader)
            {
                return Sheet.GetPreferredRowHeaderWidth(viewcolumn);
            }
            return this.Sheet.GetPreferredColumnWidth(viewcolumn);
        }

        /// <summary>
        /// Gets or sets a value indicating whether content is merged with the content of 
        /// neighboring columns.
        /// </summary>
        /// <returns>
        /// The <see cref="FarPoint.Win.Spread.Model.MergePolicy"/> value.
        /// <see cref="FarPoint.Win.Spread.Model.MergePolicy.None"/> is the default.
        /// </returns>
        [ 
        FpDescription("Column.MergePolicy")
        ]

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

        internal virtual MergePolicy MergePolicyCore
        {
            get
            {
                // The merge policy is read from the axis model for the first column; an invalid
                // first column or a missing model reads as MergePolicy.None.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    if (m != null)
                    {
                        return m.GetMergePolicy(modelcolumn);
                    }
                }
                return MergePolicy.None;
            }
            set
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    // Each valid column receives the policy at its model index on the area's axis
                    // model.
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            m.SetMergePolicy(modelcolumn, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> object that controls the type 
        /// of UI used in a <see cref="FarPoint.Win.Spread.Cell"/> to display an arbitrary class of data.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CellType.ICellType"/> object that controls the type 
        /// of UI used in a <see cref="FarPoint.Win.Spread.Cell"/> to display an arbitrary class of data.
        /// </value>
        /// <remarks>
        /// The chain of responsibility for painting a <see cref="FarPoint.Win.Spread.Cell"/> works as follows:
        /// </remarks>
        /// <example>
        /// <list type="bullet">
        /// <item><see cref="FarPoint.Win.Spread.SheetView.ActiveCell"/> tests whether the <see cref="FarPoint.Win.Spread.SheetView"/> contains user data for the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> of the cell being edited. If so, that data determines how the cell is painted.</item>
        /// <item><see cref="FarPoint.Win.Spread.Sheet"/> tests whether the sheet contains user data for the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> for the cell being edited. If so, that data determines how the cell is painted.</item>
        /// <item><see cref="FarPoint.Win.Spread.Column"/> tests whether the column contains user data for the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> for the cell being edited. If so, that data determines how the cell is painted.</item>
        /// <item><see cref="FarPoint.Win.Spread.Row"/> tests whether the row contains user data for the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> for the cell being edited. If so, that data determines how the cell is painted.</item>
        /// <item><see cref="FarPoint.Win.Spread.Cell"/> tests whether the <see cref="FarPoint.Win.Spread.CellType.ICellType"/> of the cell being manipulated contains user data for the <see cref="FarPoint.Win.Spread.CellType.ICellType"/>. If so, that data determines how the cell is painted.</item>
        /// <item>The value type is tested to determine how to paint the cell. For example, if the value is an instance of System.String, the <see cref="FarPoint.Win.Spread.CellType.TextCellType"/> is used to paint the cell.</item></list>
        /// </example>
        [FpDescription("Column.CellType"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(FarPoint.Win.Spread.CellType.DesignTimeCellTypeConverter))
        ]
        public FarPoint.Win.Spread.CellType.ICellType CellType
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

        internal virtual FarPoint.Win.Spread.CellType.ICellType CellTypeCore
        {
            get
            {
                // Under general styles a column has a cell type only when one object serves as
                // editor, renderer and formatter. The editor must be an ICellType, must be the
                // same instance as the renderer, and must match the number-format formatter of the
                // same style id. Anything else falls through to the local copy.
                if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                {
                    if (generalStyles)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null)
                            {
                                if (ed.Editor is FarPoint.Win.Spread.CellType.ICellType && ed.Editor == ed.Renderer)
                                {
                                    GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData formatterExtendData;
                                    if (WorksheetCore.TryGetNumberFormatExtendData(styleId, out formatterExtendData) 
                                        && ((NumberFormatExtendData)formatterExtendData).Formatter == ed.Editor)
                                    {
                                        return ed.Editor as FarPoint.Win.Spread.CellType.ICellType;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        EnsureLocalStyle();
                    }
                }

                return this.localStyleInfo.CellType;
            }
            set
            {
                if (generalStyles)
                {
                    ISheetStyleModel sm = GetStyleModel();
                    // Legacy path, per valid column: Cell.TryGetCellTypeData builds the extend
                    // data for value and reports the previous cell type. If a number format is
                    // needed too, it is written first and the style id re-read, because that write
                    // moves the column to a new id.
                    if (UseLegacyStyle)
                    {
                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                int styleId = GetStyleId();
                                StyleExtendData extData;
                                FarPoint.Win.Spread.CellType.ICellType oldCellType;
                                NumberFormatExtendData oldNumberFormatData;
                                FarPoint.Win.Spread.CellType.IFormatter oldFormatter, newFormatter;

                                if (Cell.TryGetCellTypeData(value, styleId, this.WorksheetCore, out extData, out oldCellType))
                                {
                                    NumberFormatExtendData newNumberFormatData;
                                    if (Cell.TryGetNumberFormat(styleId, value, this.WorksheetCore, out newNumberFormatData, out newFormatter))
                                    {
                                        // This first write passes false as the last ApplyStyleId
                                        // argument, while the column's final write passes true.
                                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetFormatter(styleId, newNumberFormatData, false), sm, IsPreserved, FormatterFlag, false, false, false);
                                        styleId = GetStyleId();

                                        // When the formatter just written is not the old cell
                                        // type, oldCellType is cleared, so SetRenderer compares
                                        // the new type against null.
                                        if (oldCellType != newFormatter)
                                            oldCellType = null;
                                    }

                                    // The extend data goes onto the id read after the formatter
                                    // write; SetRenderer then decides whether the sheet must be
                                    // told about a change in character set.
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetExtendData(styleId, extData, false), sm, IsPreserved, CellTypeFlag, false, false, true);
                                    SetRenderer(-1, modelcolumn, oldCellType, value);
                                }
                                else if (Cell.TryGetNumberFormat(styleId, value, this.WorksheetCore, out oldNumberFormatData, out oldFormatter))
                                {
                                    // No extend data was produced, so only the number format is
                                    // updated.
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.SetFormatter(styleId, oldNumberFormatData, false), sm, IsPreserved, FormatterFlag, false, false, true);
                                }
                            }
                        }
                        return;
                    }

                    GrapeCity.Spreadsheet.Worksheet w = this.GetWorksheet();

                    // With view indexes, both modifiers are built once and applied to each valid
                    // model column, each followed by a 1-by-1 style change. Without them,
                    // ApplyCellType handles the view range in one pass.
                    if (Sheet.HasViewIndexes)
                    {
                        StyleExtendData extData = new StyleExtendData();
                        extData.Editor = value;
                        extData.Renderer = value;
                        var a1 = new StyleExtendModifier(extData, CellTypeFlag);
                        var a2 = new FormatterModifier(value);

                        for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                        {
                            if ((this.IsSheetLevel || IsModelColumnValid(c)))
                            {
                                w.ApplyStyleExtend(-1, this.modelcolumn, -1, this.modelcolumn, a1);
                                w.ApplyStyleFormatter(-1, this.modelcolumn, -1, this.modelcolumn, a2);
                                Cell.FireStyleChanged(sm, IsPreserved, CellTypeFlag, -1, this.modelcolumn, 1, 1, false);
                            }
                        }
                    }
                    else
                    {
                        ApplyCellType(w, sm, this.IsPreserved, value, viewcolumn, viewcolumn2);
                    }
                }
                else
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        // Local path: the cell type is set in each valid column's refilled copy.
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            EnsureLocalStyle();
                            localStyleInfo.CellType = value;
                            ApplyLocalStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets one cell type as editor, renderer and formatter for a view range in three steps:
        /// extend data through a StyleExtendModifier, number format through a FormatterModifier,
        /// then a single style change for the range. It reads no instance state; the worksheet,
        /// style model and preserved flag come in as arguments.
        /// </summary>
        internal static void ApplyCellType(GrapeCity.Spreadsheet.Worksheet worksheet, ISheetStyleModel sm, bool ed, FarPoint.Win.Spread.CellType.ICellType value, int viewcolumn, int viewcolumn2)
        {
            StyleExtendData extData = new StyleExtendData();
            extData.Editor = value;
            extData.Renderer = value;
            var a1 = new StyleExtendModifier(extData, CellTypeFlag);
            var a2 = new FormatterModifier(value);

            worksheet.ApplyStyleExtend(-1, viewcolumn, -1, viewcolumn2, a1);
            worksheet.ApplyStyleFormatter(-1, viewcolumn, -1, viewcolumn2, a2);
            Cell.FireStyleChanged(sm, ed, CellTypeFlag, -1, viewcolumn, -1, viewcolumn2 - viewcolumn + 1, false);
        }


        /// <summary>
        /// Returns a <see cref="System.Boolean"/> value indicating whether this instance is equal to a 
        /// specified object.
        /// </summary>
        /// <param name="o">An <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns> 
        /// <b>true</b> if <paramref name="o"/> has the same sheetView, viewcolumn, viewcolumn2 and headerness, otherwise <b>false</b>.
        /// </returns>
        public override bool Equals(object o)
        {
            // Two instances are equal when they wrap the same sheet reference, the same view ends
            // and the same four area flags. IsSheetLevel, modelcolumn and the cached objects are
            // not compared.
            if (o is Column)
            {
                Column column = (Column)o;

                return (Sheet == column.Sheet &&
                        viewcolumn == column.viewcolumn &&
                        viewcolumn2 == column.viewcolumn2 &&
                        isRowHeader == column.isRowHeader &&
                        isHeader == column.isHeader &&
                        isSheetCorner == column.isSheetCorner &&
                        isFooter == column.isFooter );
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Adds a column to the spreadsheet.
        /// </summary>
        /// <remarks>
        /// If the sheet has a defined data source or is based on a generic <see cref="FarPoint.Win.Spread.Model.IDataModel"/> containing data, the
        /// spreadsheet does not require new columns to be added before writing.
        /// </remarks>
        public void Add()
        {
            // Header and footer instances add one column through Sheet.Columns at the first
            // column's model index and stop there, whatever the range length. If that column is
            // invalid they fall through to the data-model path below.
            if (isHeader || isFooter)
            {
                if (!this.IsSheetLevel && IsModelColumnValid(viewcolumn))
                {
                    this.Sheet.Columns.Add(modelcolumn, 1);
                    return;
                }
            }

            ISheetDataModel m = GetSheetDataModel();
            // Other areas insert as many columns as the range spans at the first model index,
            // provided the data model implements IRangeSupport: a 2..4 range inserts 3.
            if (!this.IsSheetLevel && IsModelColumnValid(viewcolumn) && m is IRangeSupport)
            {
                ((IRangeSupport)m).AddColumns(modelcolumn, viewcolumn2 - viewcolumn + 1);
            }
        }

        /// <summary>
        /// Deletes the column.
        /// </summary>
        public void Remove()
        {
            // Header and footer instances remove a single column through Sheet.Columns at the
            // first column's model index.
            if (!this.IsSheetLevel && IsModelColumnValid(viewcolumn))
            {
                if (isHeader || isFooter)
                {
                    this.Sheet.Columns.Remove(modelcolumn, 1);
                    return;
                }
            }

            ISheetDataModel m = GetSheetDataModel();
            if (!this.IsSheetLevel && IsModelColumnValid(viewcolumn) && m is IRangeSupport)
            {
                // Removes one column at the same model index once per column of the range, three
                // passes for 2..4. modelcolumn is not recomputed between passes.
                for (int c = (viewcolumn2 - viewcolumn + 1); c > 0; c--)
                {
                    ((IRangeSupport)m).RemoveColumns(modelcolumn, 1);
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Formats the range with the sheet's current reference style.
            return ToString(Sheet.ReferenceStyle);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/> 
        /// using the specified reference style.
        /// </summary>
        /// <param name="referenceStyle">A <see cref="Model.ReferenceStyle"/> enumeration value.</param>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public string ToString(FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
        {
            // Header-type areas have no reference text and return an empty string.
            if (isRowHeader || isHeader || isFooter)
            {
                return string.Empty;
            }

            ISheetDataModel dm = GetSheetDataModel();
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            // Only expression-capable data models produce text; any other model, including a null
            // one, yields an empty string.
            if (dm is IExpressionSupport)
            {
                switch (referenceStyle)
                {
                    // A1 form with absolute markers, $X:$Y. ToColumnLetters receives viewcolumn +
                    // 2 - StartingColumnNumber, so with StartingColumnNumber 1, view columns 0..2
                    // pass 1 and 3.
                    case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
                        result.Append("$");
                        result.Append(Sheet.ToColumnLetters(viewcolumn+2-Sheet.StartingColumnNumber));
                        result.Append(":$");
                        result.Append(Sheet.ToColumnLetters(viewcolumn2+2-Sheet.StartingColumnNumber));
                        break;

                    // R1C1 form uses one-based view numbers and ignores StartingColumnNumber: view
                    // columns 0..2 give C1:C3, with the digits formatted in the invariant culture.
                    case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
                        result.Append("C"); 
                        result.Append((viewcolumn + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        result.Append(":C"); 
                        result.Append((viewcolumn2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }

            }
            return result.ToString();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/> 
        /// using the specified column.
        /// </summary>
        /// <param name="relativeTo">A <see cref="Column"/> object.</param>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public string ToString(Column relativeTo)
        {
            // Relative form, using the sheet's current reference style.
            return ToString(relativeTo, Sheet.ReferenceStyle);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/> 
        /// using the specified column and reference style.
        /// </summary>
        /// <param name="relativeTo">A <see cref="Column"/> object. </param>
        /// <param name="referenceStyle">A <see cref="Model.ReferenceStyle"/> enumeration value. </param>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public string ToString(Column relativeTo, FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle)
        {
            if (isRowHeader || isHeader || isFooter)
            {
                return string.Empty;
            }

            ISheetDataModel dm = GetSheetDataModel();
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            if (dm is IExpressionSupport)
            {
                switch (referenceStyle)
                {
                    case FarPoint.Win.Spread.Model.ReferenceStyle.A1:
                        // A1 in this overload gives the same letters without $ markers, and
                        // relativeTo is not used.
                        result.Append(Sheet.ToColumnLetters(viewcolumn + 2 - Sheet.StartingColumnNumber));
                        result.Append(":");
                        result.Append(Sheet.ToColumnLetters(viewcolumn2 + 2 - Sheet.StartingColumnNumber));
                        break;

                    case FarPoint.Win.Spread.Model.ReferenceStyle.R1C1:
                        // relativeTo is required only for R1C1, and it is checked only here.
                        if (relativeTo == null)
                        {
                            throw new ArgumentNullException("relativeTo", SpreadResources.ResourceStrings2.GetString("RalraNo.NullRelativeColumn"));
                        }

                        result.Append("C"); 
                        // Offsets are measured from relativeTo's first view column, and a zero
                        // offset is written as a bare C. Columns 5..6 relative to column 4 give
                        // C[1]:C[2]; relative to column 5 they give C:C[1].
                        if (viewcolumn - relativeTo.viewcolumn != 0)
                        {
                            result.Append("[");
                            result.Append((viewcolumn - relativeTo.viewcolumn).ToString());
                            result.Append("]");
                        }
                        result.Append(":C"); 
                        if (viewcolumn2 - relativeTo.viewcolumn != 0)
                        {
                            result.Append("[");
                            result.Append((viewcolumn2 - relativeTo.viewcolumn).ToString());
                            result.Append("]");
                        }
                        break;
                }
            }
            
            return result.ToString();
        }

        internal NamedStyleCollection NamedStyles
        {
            get
            {
                return Sheet.NamedStyles;
            }
        }

        /// <summary>
        /// Designer hook found through the ShouldSerialize naming convention. A sheet-level
        /// instance reports whether Resizable was set on the axis at -1. Other instances compare
        /// their value with the Default column of their parent collection, and non-sheet-level
        /// row-header columns return false.
        /// </summary>
        private bool ShouldSerializeResizable()
        {
            if (this.IsSheetLevel)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    return m.IsPropertySet(-1, SheetAxisProperty.Resizable);
                }
            }
            return !this.isRowHeader && !(this.Resizable == this.Parent.Default.Resizable);
        }

        private bool ShouldSerializeBackColor()
        {
            // Style-backed properties report false when the column names a style; otherwise they
            // report true only if the direct style sets the property. Reading StyleName first also
            // runs IsModelColumnValid on the first column, which leaves modelcolumn pointing there
            // for EnsureLocalStyle.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.BackColor);
        }

        private bool ShouldSerializeLockBackColor()
        {
            // Same rule for LockBackColor: no named style, and a directly set value.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.LockBackColor);
        }

        private bool ShouldSerializeLockForeColor()
        {
            // Same rule for LockForeColor.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.LockForeColor);
        }

        private bool ShouldSerializeLockFont()
        {
            // Same rule for LockFont.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.LockFont);
        }

        private bool ShouldSerializeNoteIndicatorColor()
        {
            // Same rule for NoteIndicatorColor, checked against the refilled local copy even when
            // general styles are on.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
        }

        private bool ShouldSerializeNoteIndicatorSize()
        {
            // Same rule for NoteIndicatorSize.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
        }

        private bool ShouldSerializeNoteIndicatorPosition()
        {
            // Same rule for NoteIndicatorPosition.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
        }

        private bool ShouldSerializeCanFocus()
        {
            // Same rule for CanFocus.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.CanFocus);
        }

        private bool ShouldSerializeTabStop()
        {
            // Same rule for TabStop.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.TabStop);
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.NoteIndicatorColor"/> to its default value.
        /// </summary>
        public void ResetNoteIndicatorColor()
        {
            // ResetX methods are the matching designer reset hooks. Under general styles this
            // reset, like every style reset here, edits style ids directly whatever UseLegacyStyle
            // says. For each valid column whose extend data has a note color, a clone without it
            // is registered through ResetExtendData, and the column is moved to the resulting id.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorColor())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetNoteIndicatorColor();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorColorFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                // Local path: the property is cleared in the refilled copy and written back;
                // ApplyLocalStyle writes even an emptied copy when a direct style exists.
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetNoteIndicatorColor();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.NoteIndicatorSize"/> to its default value.
        /// </summary>
        public void ResetNoteIndicatorSize()
        {
            // Clears the note size from each valid column's extend data, skipping columns where it
            // was never set.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorSize())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetNoteIndicatorSize();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorSizeFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetNoteIndicatorSize();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.NoteIndicatorPosition"/> to its default value.
        /// </summary>
        public void ResetNoteIndicatorPosition()
        {
            // Clears the note position the same way; columns whose extend data lacks one are left
            // untouched.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasNoteIndicatorPosition())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetNoteIndicatorPosition();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, NoteIndicatorPositionFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetNoteIndicatorPosition();
                        ApplyLocalStyle();
                    }
                }
            }
            // Notes on screen are repainted after the reset, as the setter does.
            NotifyContainedObjectsChanged();
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.CanFocus"/> to its default value.
        /// </summary>
        public void ResetCanFocus()
        {
            // Clears CanFocus from extend data, leaving columns that never set it on their current
            // style id.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasCanFocus())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetCanFocus();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, CanFocusFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetCanFocus();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.TabStop"/> to its default value.
        /// </summary>
        public void ResetTabStop()
        {
            // Clears TabStop from extend data under TabStopFlag.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasTabStop())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetTabStop();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, TabStopFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetTabStop();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.VisualStyles"/> to its default value.
        /// </summary>
        public void ResetVisualStyles()
        {
            // Clears VisualStyles from extend data under VisualStylesFlag.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasVisualStyles())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetVisualStyles();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, VisualStylesFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetVisualStyles();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        private bool ShouldSerializeVisualStyles()
        {
            // VisualStyles is serialized only without a named style and when it is set directly.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.VisualStyles);
        }

        private bool ShouldSerializeImeMode()
        {
            // ImeMode follows the same named-style and direct-value rule.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.ImeMode);
        }

        private bool ShouldSerializeImeSentenceMode()
        {
            // ImeSentenceMode follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
        }

        private bool ShouldSerializeInputScope()
        {
            // InputScope follows the same rule; its DefaultValue attribute is not consulted here.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.InputScope);
        }

        private bool ShouldSerializeForeColor()
        {
            // ForeColor follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.ForeColor);
        }

        private bool ShouldSerializeBorder()
        {
            // Border follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.Border);
        }

        private bool ShouldSerializeFont()
        {
            // Font follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.Font);
        }

        private bool ShouldSerializeHorizontalAlignment()
        {
            // HorizontalAlignment follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
        }

        private bool ShouldSerializeSortIndicator()
        {
            // Row-header columns never serialize the indicator. A sheet-level instance of any
            // other area reports whether it was set at -1, and other instances compare it with the
            // parent's Default column.
            if (!this.isRowHeader && this.IsSheetLevel)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    return m.IsPropertySet(-1, SheetAxisProperty.SortIndicator);
                }
            }
            return !this.isRowHeader && !(this.SortIndicator == this.Parent.Default.SortIndicator);
        }

        private bool ShouldSerializeVerticalAlignment()
        {
            // VerticalAlignment follows the named-style and direct-value rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.VerticalAlignment);
        }

        private bool ShouldSerializeVisible()
        {
            // Sheet-level instances report whether visibility was set on the axis at -1; others
            // compare with the parent's Default column. Unlike several hooks, row-header columns
            // are not excluded.
            if (this.IsSheetLevel)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    return m.IsPropertySet(-1, SheetAxisProperty.Visible);
                }
            }
            return !(this.Visible == this.Parent.Default.Visible);
        }

        private bool ShouldSerializeWidth()
        {
            // Column-header instances never serialize a width.
            if (isHeader)
            { return false; }

            if (this.IsSheetLevel)
            {
                // A sheet-level row header compares with the active skin's default row-header
                // width when Sheet.RalraNo exists, or with 35 otherwise; other sheet-level
                // instances compare with 60.
                if (isRowHeader)
                {
                    if (this.Sheet.RalraNo != null)
                    {
                        int defaultWidth = this.Sheet.RalraNo.ActiveSkin.DefaultRowHeaderColumnWidth; return !(this.Sheet.GetRowHeaderColumnWidthOrDefault(this.modelcolumn, defaultWidth) == defaultWidth);
                    }
                    return !(this.Width == 35);

                }
                return !(this.Width == 60);
            }

            // A bound column with a data field on a sheet that auto-sizes data columns is not
            // serialized; otherwise the width is compared with the parent's Default column.
            if (this.Sheet.DataSource != null && DataField != string.Empty && this.Sheet.DataAutoSizeColumns)
            {
                return false;
            }
            
            return !(this.Width == this.Parent.Default.Width);
        }

        private bool ShouldSerializeLocked()
        {
            // Locked follows the named-style and direct-value rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.Locked);
        }

        private bool ShouldSerializeCellType()
        {  
            // CellType follows the same rule.
            if (StyleName != string.Empty)
            {
                return false;
            }
            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.CellType);
        }

        /// <summary>
        /// With no style name, an instance whose viewcolumn is -1 compares its parent with the
        /// area's built-in default: the enhanced row-header style, the header default for column
        /// header and footer, and the data-area default otherwise. Any other instance, including a
        /// widened sheet-level one starting at 0, is serialized whenever its parent is not empty.
        /// </summary>
        private bool ShouldSerializeParentStyleName()
        {
            if (StyleName != string.Empty)
            {
                return false;
            }

            if (this.viewcolumn == -1)
            {
                if (this.isRowHeader)
                {
                    return !ParentStyleName.Equals(DefaultStyleCollection.RowHeaderEnhanced.Name);
                }
                if (this.isHeader)
                {
                    return !ParentStyleName.Equals(DefaultStyleCollection.HeaderDefault.Name);
                }
                if (this.isFooter)
                {
                    return !ParentStyleName.Equals(DefaultStyleCollection.HeaderDefault.Name);
                }
                return !ParentStyleName.Equals(DefaultStyleCollection.DataAreaDefault.Name);
            }
            return !ParentStyleName.Equals("");
        }

        private bool ShouldSerializeLabel()
        {
            // Not serialized when a bound sheet with automatic headings already shows the data
            // field name. Row-header and sheet-level (-1) instances are excluded; otherwise the
            // label is serialized when it differs from the sheet's automatic text.
            string s = Label;
            if (Sheet.DataSource != null && Sheet.DataAutoHeadings && s == DataField)
            {
                return false;
            }
            return !isRowHeader && this.viewcolumn != -1 && s != this.Sheet.GetColumnAutoText(viewcolumn);
        }

        private bool ShouldSerializeShowSortIndicator()
        {
            // Serialized only when false, since true is the documented default, and never for
            // row-header, header or footer instances.
            return !this.isRowHeader && !this.isHeader && !isFooter && !(this.ShowSortIndicator == true);
        }

        private bool ShouldSerializeMergePolicy()
        {
            // Sheet-level instances report whether a merge policy was set at -1; others compare
            // with the parent's Default column.
            if (this.IsSheetLevel)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    return m.IsPropertySet(-1, SheetAxisProperty.MergePolicy);
                }
            }
            return !(this.MergePolicy == this.Parent.Default.MergePolicy);
        }

        private bool ShouldSerializeTextIndent()
        {
            // TextIndent follows the named-style and direct-value rule.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.TextIndent);
        }

        private bool ShouldSerializeCellPadding()
        {
            // CellPadding follows the same rule, checked on the local copy.
            if (StyleName != string.Empty)
            {
                return false;
            }

            EnsureLocalStyle();
            return this.localStyleInfo.IsPropertySet(SheetStyleProperty.CellPadding);
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.SortIndicator"/> to its default value.
        /// </summary>
        public void ResetSortIndicator()
        {
            // Removes the stored sort indicator for each valid column, so the axis default applies
            // again.
            ISheetAxisModel m = GetSheetAxisModel();
            if (m != null)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        m.ResetProperty(modelcolumn, SheetAxisProperty.SortIndicator);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Visible"/> to its default value.
        /// </summary>
        public void ResetVisible()
        {
            // Removes the stored visibility for each valid column.
            ISheetAxisModel m = GetSheetAxisModel();
            if (m != null)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        m.ResetProperty(modelcolumn, SheetAxisProperty.Visible);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Resizable"/> to its default value.
        /// </summary>
        public void ResetResizable()
        {
            // Removes the stored resizable setting for each valid column.
            ISheetAxisModel m = GetSheetAxisModel();
            if (m != null)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        m.ResetProperty(modelcolumn, SheetAxisProperty.Resizable);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.ParentStyleName"/> to its default value.
        /// </summary>
        public void ResetParentStyleName()
        {
            // Under general styles, clears the parent from each valid column's extend data and
            // moves the column to the id returned by ResetExtendData.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasParent())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetParent();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, ParentNameFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetParent();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Label"/> to its default value.
        /// </summary>
        public void ResetLabel()
        {
            // Resets only the first column's label, and only for a valid column that is neither
            // row-header nor sheet-level. Here only an AutoTextIndex of -1 triggers the last-row
            // fallback, for example row 1 of 2 header rows.
            if (!this.isRowHeader && viewcolumn != -1 && IsModelColumnValid(viewcolumn))
            {
                int autotext = Sheet.ColumnHeaderAutoTextIndex;
                if (autotext == -1)
                {
                    autotext = Sheet.ColumnHeaderRowCount - 1;
                }
                this.Sheet.SetColumnLabel(autotext, viewcolumn, null);
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.MergePolicy"/> to its default value.
        /// </summary>
        public void ResetMergePolicy()
        {
            // Checks the first column before looping, so a range whose first column is invalid is
            // not reset at all, unlike the other axis resets.
            if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
            {
                ISheetAxisModel m = GetSheetAxisModel();
                if (m != null)
                {
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            m.ResetProperty(modelcolumn, SheetAxisProperty.MergePolicy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.TextIndent"/> to its default value.
        /// </summary>
        public void ResetTextIndent()
        {
            // Under general styles the indent is reset through ResetAlignment restricted to
            // Indent, so the other alignment parts stored under the id are left alone.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.Indent, false), GetStyleModel(), IsPreserved, TextIndentFlag, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetTextIndent();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.CellPadding"/> to its default value.
        /// </summary>
        public void ResetCellPadding()
        {
            // Under general styles, clears the padding from each valid column's extend data that
            // has one.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasCellPadding())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                // SetCellPadding(null) swaps in a fresh, subscribed CellPadding,
                                // so an object handed out earlier no longer writes back to this
                                // column.
                                SetCellPadding(null);
                                ed.ResetCellPadding();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, CellPaddingFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetCellPadding();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.BackColor"/> to its default value.
        /// </summary>
        public void ResetBackColor()
        {
            // Under general styles, each valid column is moved to the id returned by
            // ResetBackColor, with AllFlags in place of a single flag.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetBackColor(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetBackColor();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.LockBackColor"/> to its default value.
        /// </summary>
        public void ResetLockBackColor()
        {
            // Clears the lock back color from extend data that has one.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockBackColor())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetLockBackColor();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, LockBackColorFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetLockBackColor();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.LockForeColor"/> to its default value.
        /// </summary>
        public void ResetLockForeColor()
        {
            // Clears the lock fore color from extend data that has one.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockForeColor())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetLockForeColor();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, LockForeColorFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetLockForeColor();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.LockFont"/> to its default value.
        /// </summary>
        public void ResetLockFont()
        {
            // Clears the lock font from extend data that has one.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasLockFont())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetLockFont();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, LockFontFlag, false, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetLockFont();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.ImeMode"/> to its default value.
        /// </summary>
        public void ResetImeMode()
        {
            // Clears the IME mode from extend data, passing true as the eighth ApplyStyleId
            // argument like its setter.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasImeMode())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetImeMode();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, ImeModeFlag, true, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetImeMode();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.ImeSentenceMode"/> to its default value.
        /// </summary>
        public void ResetImeSentenceMode()
        {
            // Clears the IME sentence mode the same way, under ImeSentenceModeFlag.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null && ed.HasImeSentenceMode())
                            {
                                ed = ed.CloneInternal() as StyleExtendData;
                                ed.ResetImeSentenceMode();
                                this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetExtendData(styleId, ed, false), GetStyleModel(), IsPreserved, ImeSentenceModeFlag, true, false, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetImeSentenceMode();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.ForeColor"/> to its default value.
        /// </summary>
        public void ResetForeColor()
        {
            // Under general styles, each valid column is moved to the id returned by
            // ResetForeColor with AllFlags.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetForeColor(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetForeColor();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Border"/> to its default value.
        /// </summary>
        public void ResetBorder()
        {
            // Under general styles, each valid column is moved to the id returned by ResetBorder
            // with AllFlags.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetBorder(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetBorder();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.CellType"/> to its default value.
        /// </summary>
        public void ResetCellType()
        {
            // Under general styles, for each valid column that has extend data, editor and
            // renderer are cleared (only if either is set) and then the number-format formatter.
            // The first ApplyStyleId passes false as its last argument, and styleId advances to
            // the new id so the formatter reset starts from it. Columns with no extend data keep
            // their formatter.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extData;
                        int styleId = GetStyleId();
                        if (WorksheetCore.TryGetExtendData(styleId, out extData))
                        {
                            StyleExtendData ed = extData as StyleExtendData;
                            if (ed != null)
                            {
                                if (ed.HasEditor() || ed.HasRenderer())
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetEditor(); ed.ResetRenderer();

                                    int newStyleId = WorksheetCore.ResetExtendData(styleId, ed, false);
                                    this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, newStyleId, GetStyleModel(), IsPreserved, AllFlags, false, false, false);
                                    styleId = newStyleId;
                                }
                            }
                            this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetFormatter(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                        }
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetCellType();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Locked"/> to its default value.
        /// </summary>
        public void ResetLocked()
        {
            // Under general styles, each valid column is moved to the id returned by ResetLocked
            // with AllFlags.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetLocked(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetLocked();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Font"/> to its default value.
        /// </summary>
        public void ResetFont()
        {
            // Under general styles, each valid column is moved to the id returned by ResetFont
            // with AllFlags.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetFont(styleId, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetFont();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.HorizontalAlignment"/> to its default value.
        /// </summary>
        public void ResetHorizontalAlignment()
        {
            // Resets only the horizontal part of the alignment stored under each valid column's
            // style id.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetHorizontalAlignment();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.VerticalAlignment"/> to its default value.
        /// </summary>
        public void ResetVerticalAlignment()
        {
            // Resets only the vertical part of the alignment stored under each valid column's
            // style id.
            if (generalStyles)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        int styleId = GetStyleId();
                        this.Sheet.Worksheet.ApplyStyleId(-1, this.modelcolumn, styleId, WorksheetCore.ResetAlignment(styleId, GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment, false), GetStyleModel(), IsPreserved, AllFlags, false, false, true);
                    }
                }
            }
            else
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(c))
                    {
                        EnsureLocalStyle();
                        this.localStyleInfo.ResetVerticalAlignment();
                        ApplyLocalStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="FarPoint.Win.Spread.Column.Width"/> to its default value.
        /// </summary>
        public void ResetWidth()
        {
            // Works on the area's axis model, one valid column at a time.
            ISheetAxisModel m = GetSheetAxisModel();
            if (m != null)
            {
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        // if column is set invisible, its width is set to 0, so it's visible first.
                        if (!m.GetVisible(modelcolumn) && m.IsPropertySet(modelcolumn, SheetAxisProperty.Size) && m.GetSize(modelcolumn) == 0)
                        {
                            m.ResetProperty(modelcolumn, SheetAxisProperty.Visible);
                        }

                        // The size entry is then removed, restoring the inherited width.
                        m.ResetProperty(modelcolumn, SheetAxisProperty.Size);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index to the AutoFilter within the list of all AutoFilters set for columns.
        /// </summary>
        /// <remarks>
        /// <para>AutoFilterIndex is set when the AutoFilter is first created.  Initially, 
        /// default of -1 is set to the first column to indicate that AutoFilter has not yet been set.
        /// FarPoint.Win.Spread.Column.AllowAutoFilter' property is also set to true for the column.</para>
        /// <para>A range of columns can not have the AutoFilter.</para>
        /// </remarks>
        [
        DefaultValue(-1),
        FpDescription("Column.AutoFilterIndex")
        ]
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

        internal virtual int AutoFilterIndexCore
        {
            get
            {
                // Row-header and corner instances have no filter index and read -1. A model
                // implementing IAutoFilterIndexSupport answers for the first column; failing that,
                // a sheet-level instance reads the sheet's ColumnHeaderAutoFilterIndex, and every
                // other case reads -1.
                if (!this.isRowHeader && !this.isSheetCorner)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                    {
                        ISheetAxisModel m = GetSheetAxisModel();
                        if (m is IAutoFilterIndexSupport)
                        {
                            return ((IAutoFilterIndexSupport)m).GetAutoFilterIndex(modelcolumn);
                        }
                        
                        if (this.IsSheetLevel)
                        {
                            return this.Sheet.ColumnHeaderAutoFilterIndex;
                        }
                    }
                }
                return -1;
            }
            set
            {
                // The setter mirrors the getter: a supporting model stores the index per valid
                // column, a sheet-level instance without one writes the sheet-wide value, and
                // anything else is ignored.
                if (!this.isRowHeader && !this.isSheetCorner)
                {
                    ISheetAxisModel m = GetSheetAxisModel();

                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            if (m is IAutoFilterIndexSupport)
                            {
                                ((IAutoFilterIndexSupport)m).SetAutoFilterIndex(modelcolumn, value);
                            }
                            else if (this.IsSheetLevel)
                            {
                                this.Sheet.ColumnHeaderAutoFilterIndex = value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Private reset hook that writes -1 wherever the setter would store a value.
        /// </summary>
        private void ResetAutoFilterIndex()
        {
            if (!this.isRowHeader && !this.isSheetCorner)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        if (m is IAutoFilterIndexSupport)
                        {
                            ((IAutoFilterIndexSupport)m).SetAutoFilterIndex(modelcolumn, -1);
                        }
                        else if (this.IsSheetLevel)
                        {
                            this.Sheet.ColumnHeaderAutoFilterIndex = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index to the AutoSort within the list of all AutoSort set for columns.
        /// </summary>
        /// <remarks>
        /// <para>AutoSortIndex is set when the AutoSort is first created.  Initially, 
        /// default of -1 is set to the first column to indicate that AutoSort has not yet been set.
        /// FarPoint.Win.Spread.Column.AllowAutoFilter' property is also set to true for the column.</para>
        /// <para>A range of columns can not have the AutoSort.</para>
        /// </remarks>
        [
        DefaultValue(-1),
        FpDescription("Column.AutoSortIndex")
        ]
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

        internal virtual int AutoSortIndexCore
        {
            get
            {
                // Same rules as AutoFilterIndex, using IAutoSortIndexSupport and the sheet's
                // ColumnHeaderAutoSortIndex.
                if (!this.isRowHeader && !this.isSheetCorner)
                {
                    if (this.IsSheetLevel || IsModelColumnValid(viewcolumn))
                    {
                        ISheetAxisModel m = GetSheetAxisModel();
                        if (m is IAutoSortIndexSupport)
                        {
                            return ((IAutoSortIndexSupport)m).GetAutoSortIndex(modelcolumn);
                        }

                        if (this.IsSheetLevel) 
                        {
                            return this.Sheet.ColumnHeaderAutoSortIndex;
                        }
                    }
                }
                return -1;
            }
            set
            {
                // Stores the sort index per valid column on a supporting model, or sheet-wide for
                // a sheet-level instance.
                if (!this.isRowHeader && !this.isSheetCorner)
                {
                    ISheetAxisModel m = GetSheetAxisModel();
                    for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                    {
                        if ((this.IsSheetLevel || IsModelColumnValid(c)))
                        {
                            if (m is IAutoSortIndexSupport)
                            {
                                ((IAutoSortIndexSupport)m).SetAutoSortIndex(modelcolumn, value);
                            }
                            else if (this.IsSheetLevel) 
                            {
                                this.Sheet.ColumnHeaderAutoSortIndex = value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Private reset hook that writes -1 for the auto-sort index.
        /// </summary>
        private void ResetAutoSortIndex()
        {
            if (!this.isRowHeader && !this.isSheetCorner)
            {
                ISheetAxisModel m = GetSheetAxisModel();
                for (int c = this.viewcolumn; c <= this.viewcolumn2; c++)
                {
                    if ((this.IsSheetLevel || IsModelColumnValid(c)))
                    {
                        if (m is IAutoSortIndexSupport)
                        {
                            ((IAutoSortIndexSupport)m).SetAutoSortIndex(modelcolumn, -1);
                        }
                        else if (this.IsSheetLevel) 
                        {
                            this.Sheet.ColumnHeaderAutoSortIndex = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a column validation.
        /// </summary>
        /// <returns>
        /// A <see cref="GrapeCity.Spreadsheet.IValidation"/> that represents the column validation.
        /// </returns>
        /// <remarks>
        /// This method is used to get the Validation from BaseValidator class to get column validation. 
        /// </remarks>
        [Browsable(false), 
        ]
        public GrapeCity.Spreadsheet.IValidation Validation
        {
            get
            {
                // Built once, lazily, for data-area columns whose first column is valid: the
                // worksheet cells of every row over model columns modelcolumn..modelcolumn +
                // (viewcolumn2 - viewcolumn). For example, view 2..4 with first model column 7
                // gives 7..9. The range is cached, its Validation is read on each access, and
                // until the range exists the property returns null.
                if (this.validation == null && !isRowHeader && !isHeader && !isFooter && !isSheetCorner && IsModelColumnValid(viewcolumn))
                {
                    validation = this.Sheet.Worksheet.Cells[-1, modelcolumn, -1, modelcolumn + viewcolumn2 - viewcolumn];
                }
                return validation == null ? null : validation.Validation;
            }
        }

        /// <summary>
        /// Cached worksheet range behind Validation; null until the first successful build.
        /// </summary>
        private GrapeCity.Spreadsheet.IRange validation;



        /// <summary>
        /// Returns the worksheet range for a column span of the instance's area. The parameters
        /// shadow the fields, and callers pass either one model index twice or the view range. Row
        /// headers use their own sheet's entire columns; header and footer need at least one
        /// worksheet column and return null otherwise; the corner returns null; the data area uses
        /// Worksheet.Columns.
        /// </summary>
        private GrapeCity.Spreadsheet.IRange GetRange(int viewcolumn, int viewcolumn2)
        {
            if (isRowHeader)
            {
                return ((GrapeCity.Spreadsheet.IWorksheet)this.Sheet.Worksheet.RowHeader).Cells[-1, viewcolumn, -1, viewcolumn2].EntireColumn;
            }
            if (isHeader)
            {
                GrapeCity.Spreadsheet.IWorksheet w = this.Sheet.Worksheet;
                if (w.ColumnCount > 0)
                {
                    return w.ColumnHeader.Cells[-1, viewcolumn, -1, viewcolumn2].EntireColumn;
                }
                else { return null; }
            }
            if (isSheetCorner)
            {
                return null;
            }
            if (isFooter)
            {
                GrapeCity.Spreadsheet.IWorksheet w = this.Sheet.Worksheet;
                if (w.ColumnCount > 0)
                {
                    return w.ColumnFooter.Cells[-1, viewcolumn, -1, viewcolumn2].EntireColumn;
                }
                else { return null; }
            }
            else
            {
                return this.Sheet.Worksheet.Columns[viewcolumn, viewcolumn2];
            }
        }

        /// <summary>
        /// Returns the worksheet that receives range-path style writes for the area: the
        /// row-header, column-header or footer sub-sheet cast with as, the main worksheet for data
        /// columns, and null for the corner.
        /// </summary>
        private GrapeCity.Spreadsheet.Worksheet GetWorksheet()
        {
            if (isRowHeader)
            {
                return this.Sheet.Worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
            }
            if (isHeader)
            {
                return this.Sheet.Worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
            }
            if (isSheetCorner)
            {
                return null;
            }
            if (isFooter)
            {
                return this.Sheet.Worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
            }
            return this.Sheet.Worksheet;
        }
        #endregion Properties
    }
}
