/*
 * Exposes a sheet's column header area, supplies design-time data-field choices, and holds group
 * bar settings. ColumnHeader keeps no header state of its own: its properties forward reads and
 * writes to the owning SheetView, and it builds its Cells, Columns, Rows and AlternatingRows
 * accessors on first use. Its clip methods turn -1 indexes and oversized counts into a valid block
 * of the header data model, then pass the work to SpreadSerializer. DataFieldConverter walks from
 * the column being edited to its sheet's bound data source to list field names. GroupBarInfo
 * stores group bar appearance, raises PropertyChanged on real changes, and round-trips through XML
 * and ISerializable. GroupInfoConverter lets a designer recreate a GroupInfo through its
 * parameterless constructor.
 */
namespace FarPoint.Win.Spread {
    /// <summary>
    ///Specifies spread column header properties and methods.
    ///</summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ColumnHeader {
        /// <summary>
        /// Members read and write through OwnerSheet without null checks, so the sheet given here
        /// must not be null; an instance is bound to this one sheet.
        /// </summary>
        internal ColumnHeader(SheetView sheet) {
            this.OwnerSheet = sheet;
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        /// <summary>
        ///Gets the cells.
        ///</summary>
        public Cells Cells {
            get {
                // The accessor is built on the first read and cached in the field, so later reads
                // return the same instance. Columns, Rows and AlternatingRows below are built the
                // same way, with the same sheet and the same four flags.
                if (this.cells == null) {
                    this.cells = new Cells(this.OwnerSheet, false, true, false, false);
                }
                return this.cells;
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        /// <summary>
        ///Gets the columns.
        ///</summary>
        public Columns Columns {
            get {
                if (this.columns == null) {
                    // Built once with the same sheet and flags as Cells, then reused on every
                    // later read.
                    this.columns = new Columns(this.OwnerSheet, false, true, false, false);
                }
                return this.columns;
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        /// <summary>
        ///Gets the rows.
        ///</summary>
        public Rows Rows {
            get {
                if (this.rows == null) {
                    // Built once with the same sheet and flags as Cells, then reused on every
                    // later read.
                    this.rows = new Rows(this.OwnerSheet, false, true, false, false);
                }
                return this.rows;
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        /// <summary>
        ///Gets alternating rows.
        ///</summary>
        public AlternatingRows AlternatingRows {
            get {
                if (this.alternatingRows == null) {
                    // Built once with the same sheet and flags as Cells, then reused on every
                    // later read.
                    this.alternatingRows = new AlternatingRows(this.OwnerSheet, false, true, false, false);
                }
                return this.alternatingRows;
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.ComponentModel.NotifyParentPropertyAttribute(true)]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
        [FpDescriptionAttribute("ColumnHeader.DefaultStyle")]
        /// <summary>
        ///Sets/gets the default columns style.
        ///</summary>
        public StyleInfo DefaultStyle {
            get {
                // Reads the sheet's column header default style directly, so a change made through
                // the sheet shows up here.
                return this.OwnerSheet.ColumnHeaderDefault;
            }
            set {
                // The public setter passes false to ApplyColumnHeaderStyle. DefaultStyleRaw below
                // differs only in passing true, and both read the same ColumnHeaderDefault.
                this.OwnerSheet.ApplyColumnHeaderStyle(value, false);
            }
        }
        internal StyleInfo DefaultStyleRaw {
            get {
                return this.OwnerSheet.ColumnHeaderDefault;
            }
            set {
                // This internal variant makes the same call as the DefaultStyle setter, but with
                // true as the second argument.
                this.OwnerSheet.ApplyColumnHeaderStyle(value, true);
            }
        }
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.ComponentModel.NotifyParentPropertyAttribute(true)]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
        [FpDescriptionAttribute("ColumnHeader.DefaultStyleName")]
        [System.ComponentModel.TypeConverterAttribute(typeof(StyleNameConverter))]
        /// <summary>
        ///Sets/gets the name of the default column style.
        ///</summary>
        public string DefaultStyleName {
            get {
                // The named-style name lives on the header style model only when that model
                // implements INamedStyleSupport. For any other model the getter returns an empty
                // string.
                FarPoint.Win.Spread.Model.INamedStyleSupport support = (object)this.OwnerSheet.ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.INamedStyleSupport;
                if (support != null) {
                    // The getter and setter both pass -1, -1 as row and column, so they read and
                    // write the same name.
                    return support.GetDirectName(-1, -1);
                }
                return string.Empty;
            }
            set {
                FarPoint.Win.Spread.Model.INamedStyleSupport support = (object)this.OwnerSheet.ColumnHeaderStyleModel as FarPoint.Win.Spread.Model.INamedStyleSupport;
                if (support != null) {
                    support.SetDirectName(-1, -1, value);
                }
                // The header style is rebound after every assignment, including when the model has
                // no named-style support and no name was stored.
                this.OwnerSheet.BindColumnHeaderStyle();
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        [FpDescriptionAttribute("ColumnHeader.AutoSortIndex")]
        /// <summary>
        ///Sets/gets the AutoSort index.
        ///</summary>
        public int AutoSortIndex {
            get {
                // Passes straight through to the sheet. The -1 default in the attribute is only
                // what the designer treats as unchanged.
                return this.OwnerSheet.ColumnHeaderAutoSortIndex;
            }
            set {
                this.OwnerSheet.ColumnHeaderAutoSortIndex = value;
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [FpDescriptionAttribute("ColumnHeader.HorizontalGridLine")]
        [System.ComponentModel.TypeConverterAttribute(typeof(global::GridLineConverter))]
        /// <summary>
        ///Sets/gets the grid lines (horizontal).
        ///</summary>
        public GridLine HorizontalGridLine {
            get {
                // Passes straight through to the sheet. ShouldSerializeHorizontalGridLine decides
                // whether the designer persists the value.
                return this.OwnerSheet.ColumnHeaderHorizontalGridLine;
            }
            set {
                this.OwnerSheet.ColumnHeaderHorizontalGridLine = value;
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [FpDescriptionAttribute("ColumnHeader.VerticalGridLine")]
        [System.ComponentModel.TypeConverterAttribute(typeof(global::GridLineConverter))]
        /// <summary>
        ///Sets/gets the grid lines (vertical).
        ///</summary>
        public GridLine VerticalGridLine {
            get {
                // Passes straight through to the sheet. ShouldSerializeVerticalGridLine decides
                // whether the designer persists the value.
                return this.OwnerSheet.ColumnHeaderVerticalGridLine;
            }
            set {
                this.OwnerSheet.ColumnHeaderVerticalGridLine = value;
            }
        }
        /// <summary>
        ///Determines whether to serialize HorizontalGridLine.
        ///</summary>
        internal bool ShouldSerializeHorizontalGridLine() {
            GridLine gridLine = this.OwnerSheet.ColumnHeaderHorizontalGridLine;
            // Nothing is persisted for a null line or for a line matching all five baseline
            // values: Raised type, LightGray color, ControlLightLight highlight, ControlDark
            // shadow and width -1. If any one differs, for example the same line with Color set to
            // Black, the method returns true.
            if (gridLine == null || (gridLine.Type == GridLineType.Raised && gridLine.Color == System.Drawing.Color.LightGray && gridLine.HighlightColor == System.Drawing.SystemColors.ControlLightLight && gridLine.ShadowColor == System.Drawing.SystemColors.ControlDark && gridLine.Width == -1)) {
                return false;
            }
            return true;
        }
        /// <summary>
        ///Determines whether to serialize VerticalGridLine.
        ///</summary>
        internal bool ShouldSerializeVerticalGridLine() {
            GridLine gridLine = this.OwnerSheet.ColumnHeaderVerticalGridLine;
            // Uses the same five-value baseline as the horizontal check, but applies it to the
            // vertical header grid line.
            if (gridLine == null || (gridLine.Type == GridLineType.Raised && gridLine.Color == System.Drawing.Color.LightGray && gridLine.HighlightColor == System.Drawing.SystemColors.ControlLightLight && gridLine.ShadowColor == System.Drawing.SystemColors.ControlDark && gridLine.Width == -1)) {
                return false;
            }
            return true;
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [System.ComponentModel.DefaultValueAttribute(HeaderAutoText.Letters)]
        [FpDescriptionAttribute("ColumnHeader.AutoText")]
        /// <summary>
        ///Sets/gets the pattern of the header text.
        ///</summary>
        public HeaderAutoText AutoText {
            get {
                // Passes straight through to the sheet; Letters is the value the designer treats
                // as unchanged.
                return this.OwnerSheet.ColumnHeaderAutoText;
            }
            set {
                this.OwnerSheet.ColumnHeaderAutoText = value;
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        [FpDescriptionAttribute("ColumnHeader.AutoTextIndex")]
        /// <summary>
        ///Specifies the row or column to use as the custom autosequence.
        ///</summary>
        public int AutoTextIndex {
            get {
                // Passes straight through to the sheet; -1 is the value the designer treats as
                // unchanged.
                return this.OwnerSheet.ColumnHeaderAutoTextIndex;
            }
            set {
                this.OwnerSheet.ColumnHeaderAutoTextIndex = value;
            }
        }
        [System.ComponentModel.CategoryAttribute("Appearance")]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        [FpDescriptionAttribute("ColumnHeader.AutoFilterIndex")]
        /// <summary>
        ///Sets/gets the header row index used for the auto filter.
        ///</summary>
        public int AutoFilterIndex {
            get {
                // Passes straight through to the sheet; -1 is the value the designer treats as
                // unchanged.
                return this.OwnerSheet.ColumnHeaderAutoFilterIndex;
            }
            set {
                this.OwnerSheet.ColumnHeaderAutoFilterIndex = value;
            }
        }
        private bool ShouldSerializeVisible() {
            // When the sheet has a parent, visibility is persisted only if it differs from the
            // parent's ColumnHeaderVisible. For example, a parent value of true with a header
            // value of false returns true. Without a parent, only a hidden header is persisted.
            if (this.OwnerSheet.Parent != null) {
                return !(this.Visible == this.OwnerSheet.Parent.ColumnHeaderVisible);
            }
            return !this.Visible;
        }
        private bool ShouldSerializeCells() {
            // Cells, Columns and Rows are left out of serialization while the sheet's
            // filterBarStyleLocked flag is set.
            return !this.OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeColumns() {
            return !this.OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeRows() {
            return !this.OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeAlternatingRows() {
            // The style-model check runs first, so a SubDefaultSheetStyleModel suppresses
            // serialization even when the lock is clear.
            if (this.OwnerSheet.ColumnHeaderStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel) {
                return false;
            }
            return !this.OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeDefaultStyle() {
            // The checks run in order. A locked sheet returns false first. A named default style
            // returns false next, because the name is persisted instead.
            if (this.OwnerSheet.filterBarStyleLocked) {
                return false;
            }
            if (!this.DefaultStyleName.Equals(string.Empty)) {
                return false;
            }
            // The check works on a new StyleInfo so that Parent can be cleared on it. IsEmpty then
            // reflects only the style's own settings. The style is persisted if it has any setting
            // of its own or a parent other than the header default name. An empty style whose
            // parent is HeaderDefault returns false.
            FarPoint.Win.Spread.StyleInfo si = new FarPoint.Win.Spread.StyleInfo(this.DefaultStyle);
            string parent = si.Parent;
            si.Parent = null;
            return !si.IsEmpty || !parent.Equals(FarPoint.Win.Spread.DefaultStyleCollection.HeaderDefault.Name);
        }
        [FpDescriptionAttribute("ColumnHeader.Visible")]
        /// <summary>Specifies whether the column header is to be displayed (true) or hidden (false).
        ///</summary>
        public bool Visible {
            get {
                return this.OwnerSheet.ColumnHeaderVisible;
            }
            set {
                this.OwnerSheet.ColumnHeaderVisible = value;
            }
        }
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValueAttribute(1)]
        [FpDescriptionAttribute("ColumnHeader.RowCount")]
        /// <summary>
        ///Sets/gets the number of the column header rows.
        ///</summary>
        public int RowCount {
            get {
                // The getter reports 0 when the sheet has no header data model. The setter reads
                // the model without that check.
                if (this.OwnerSheet.ColumnHeaderDataModel != null) {
                    return this.OwnerSheet.ColumnHeaderDataModel.RowCount;
                }
                return 0;
            }
            set {
                // The 0–256 range check runs only when the count actually changes. With a current
                // count of 3, assigning 300 throws; assigning 0 clears the header rows.
                if (this.OwnerSheet.ColumnHeaderDataModel.RowCount != value) {
                    if (value < 0 || value > 256) {
                        throw new System.ArgumentOutOfRangeException("value", global::SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                    this.OwnerSheet.ColumnHeaderDataModel.RowCount = value;
                }
            }
        }
        /// <summary>Gets the text of the specified range of header cells.
        ///</summary>
        public string GetClip(int row, int column, int rowCount, int columnCount) {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = this.OwnerSheet.ColumnHeaderDataModel;
            // A row may be -1 or any index from 0 to RowCount - 1. The error message reports
            // RowCount - 1 as the highest valid index. When RowCount is 0, only -1 passes.
            if (row < -1 || dataModel.RowCount <= row) {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column) {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            // Row -1 selects every header row and ignores the rowCount argument.
            if (row == -1) {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else {
                // A negative count, or one that runs past the end, is cut to the rows remaining.
                // With RowCount 3, row 1 and rowCount 5 this gives 2. A count of 0 is kept.
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) {
                    rowCount = dataModel.RowCount - row;
                }
            }
            // Column -1 and column counts follow the same rules as rows, using the header model's
            // ColumnCount.
            if (column == -1) {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            // Exports the resolved block with "\r\n" and "\t" as the line and cell separators.
            // GetClipValue makes the same call except for the sixth argument.
            return FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeText(this.OwnerSheet, row, column, rowCount, columnCount, false, false, true, false, "\r\n", "\t", null, false);
        }
        /// <summary>Gets the formatted values of the specified range of header cells.
        ///</summary>
        public string GetClipValue(int row, int column, int rowCount, int columnCount) {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = this.OwnerSheet.ColumnHeaderDataModel;
            // Index validation and range resolution are the same as in GetClip.
            if (row < -1 || dataModel.RowCount <= row) {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column) {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            if (row == -1) {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else {
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1) {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            // The sixth argument is true here, where GetClip passes false; every other argument
            // matches.
            return FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeText(this.OwnerSheet, row, column, rowCount, columnCount, true, false, true, false, "\r\n", "\t", null, false);
        }
        /// <summary>
        ///Sets the text of the specified range of header cells.
        ///</summary>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value) {
            bool selectBlock = false;
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = this.OwnerSheet.ColumnHeaderDataModel;
            // A null value returns at once, before any index checks, so even invalid indexes cause
            // no exception.
            if (value == null) {
                return;
            }
            if (row < -1 || dataModel.RowCount <= row) {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column) {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            // This must be tested before the range is resolved, because the resolution below
            // overwrites a -1 rowCount with a real count, and the original request would be lost.
            if (rowCount == -1) {
                selectBlock = true;
            }
            if (row == -1) {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else {
                // Counts are cut to the remaining rows and columns in the same way as in GetClip.
                // Example: RowCount 2, row 0 and rowCount -1 give rowCount 2 with selectBlock
                // true.
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1) {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            // The text goes through NormalizeLineEndings before it is pasted with the same "\r\n"
            // and "\t" strings that GetClip exports with.
            value = FarPoint.Win.Spread.Model.SpreadSerializer.NormalizeLineEndings(value);
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(this.OwnerSheet, row, column, rowCount, columnCount, false, false, true, false, value, "\r\n", "\t", null, selectBlock, false, true, false, false, false);
        }
        /// <summary>
        ///Sets the formatted values of the specified range of header cells.
        ///</summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value) {
            bool selectBlock = false;
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = this.OwnerSheet.ColumnHeaderDataModel;
            // As in SetClip, null text is ignored before validation, and a -1 rowCount is recorded
            // in selectBlock before the range is resolved.
            if (value == null) {
                return;
            }
            if (row < -1 || dataModel.RowCount <= row) {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column) {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            if (rowCount == -1) {
                selectBlock = true;
            }
            if (row == -1) {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else {
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row) {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1) {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column) {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            value = FarPoint.Win.Spread.Model.SpreadSerializer.NormalizeLineEndings(value);
            // The sixth argument is true here, where SetClip passes false; every other argument
            // matches.
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(this.OwnerSheet, row, column, rowCount, columnCount, true, false, true, false, value, "\r\n", "\t", null, selectBlock, false, true, false, false, false);
        }
        /// <summary>
        ///Returns null.
        ///</summary>
        public override string ToString() {
            return null;
        }
        internal NamedStyleCollection NamedStyles {
            get {
                // Header styles share the owner sheet's named style collection rather than keeping
                // their own.
                return this.OwnerSheet.NamedStyles;
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        /// <summary>
        ///Gets the sheet.
        ///</summary>
        public SheetView SheetView {
            get {
                return this.OwnerSheet;
            }
        }
        /// <summary>
        /// Set by the constructor; every forwarding property reads the sheet through this field.
        /// </summary>
        internal SheetView OwnerSheet;
        /// <summary>
        /// The four accessor fields stay null until their properties are first read.
        /// </summary>
        private Cells cells;
        private Columns columns;
        private Rows rows;
        private AlternatingRows alternatingRows;
    }
    /// <summary>
    /// Design-time converter that offers the field names of the data source bound to a column's
    /// sheet as a drop-down list.
    /// </summary>
    public class DataFieldConverter : System.ComponentModel.TypeConverter {
        public DataFieldConverter() {
        }
        /// <summary>
        /// The context must not be null, because Instance is read directly. A single Column is
        /// accepted, or a one-dimensional array (as in a multi-selection) whose first element is a
        /// Column. Any other instance yields null.
        /// </summary>
        protected object GetDataSource(System.ComponentModel.ITypeDescriptorContext context) {
            System.Data.DataTable table = null;
            Column column = null;
            if (context.Instance is Column) {
                column = (Column)(context.Instance);
            }
            else if (context.Instance is System.Array) {
                System.Array arry = (System.Array)(context.Instance);
                object o = null;
                // The first element is read at GetLowerBound(0), so arrays with a nonzero lower
                // bound also work. An empty array leaves o null.
                if (arry.Rank == 1 && arry.GetLength(0) > 0) {
                    o = arry.GetValue(arry.GetLowerBound(0));
                }
                if (o is Column) {
                    column = (Column)(o);
                }
            }
            // A source is found only when the sheet's DataModel implements IDataSourceSupport;
            // otherwise the result stays null.
            if (column != null && column.Sheet.DataModel is FarPoint.Win.Spread.Model.IDataSourceSupport) {
                object o = ((FarPoint.Win.Spread.Model.IDataSourceSupport)(object)column.Sheet.DataModel).DataSource;
                if (o is System.Data.DataTable) {
                    table = (System.Data.DataTable)(o);
                }
                else if (o is System.Data.DataSet) {
                    System.Data.DataSet dataSet = (System.Data.DataSet)(o);
                    string name = column.Sheet.DataMember;
                    // For a DataSet, the sheet's DataMember picks the table by name. With no
                    // DataMember, the first table is used.
                    if (name != null && name.Length > 0) {
                        table = dataSet.Tables[name];
                    }
                    else {
                        table = dataSet.Tables[0];
                    }
                }
                else if (o is System.Data.DataView) {
                    table = ((System.Data.DataView)o).Table;
                }
                else if (o != null) {
                    // A BindingSource is unwrapped one level. Its own DataSource is then matched
                    // as DataTable, DataSet, DataView or runtime Type. Anything else leaves the
                    // result null.
                    if (o is System.Windows.Forms.BindingSource) {
                        System.Windows.Forms.BindingSource bindingSource = (System.Windows.Forms.BindingSource)(o);
                        o = bindingSource.DataSource;
                        if (o is System.Data.DataTable) {
                            table = (System.Data.DataTable)(o);
                        }
                        else if (o is System.Data.DataSet) {
                            System.Data.DataSet dataSeet = (System.Data.DataSet)(o);
                            string name = column.Sheet.DataMember;
                            // The sheet's DataMember takes priority over the BindingSource's
                            // DataMember. Only when both are empty is the first table used.
                            if (name != null && name.Length > 0) {
                                table = dataSeet.Tables[name];
                            }
                            else {
                                name = bindingSource.DataMember;
                                if (name != null && name.Length > 0) {
                                    table = dataSeet.Tables[name];
                                }
                                else {
                                    table = dataSeet.Tables[0];
                                }
                            }
                        }
                        else if (o is System.Data.DataView) {
                            table = ((System.Data.DataView)o).Table;
                        }
                        else if (o is System.Type && o.GetType().FullName == "System.RuntimeType") {
                            return ((System.Type)o).UnderlyingSystemType;
                        }
                    }
                    else {
                        // Any other non-null source that is not a BindingSource is returned
                        // unchanged. GetStandardValues then offers only the null entry for it.
                        return o;
                    }
                }
            }
            return table;
        }
        /// <summary>
        /// With a null context, or when no source is found, the list is empty.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            if (context != null) {
                object o = GetDataSource(context);
                if (o != null) {
                    // Null is added as the first choice whenever a source was found, ahead of any
                    // field names.
                    list.Add(null);
                    if (o is System.Data.DataTable) {
                        System.Data.DataTable table = (System.Data.DataTable)(o);
                        // DataTable column names are listed in the table's column order.
                        foreach (System.Data.DataColumn column in table.Columns) {
                            list.Add(column.ColumnName);
                        }
                    }
                    else if (o is System.Type) {
                        System.Type type = (System.Type)(o);
                        // A Type yields the names of its public instance properties.
                        System.Reflection.PropertyInfo[] pi = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);
                        foreach (System.Reflection.PropertyInfo pri in pi) {
                            list.Add(pri.Name);
                        }
                    }
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
        }
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
            // Always true, so the property grid shows the list. GetStandardValuesExclusive is not
            // overridden, so the base TypeConverter, which returns false, still lets the user type
            // other names.
            return true;
        }
    }

    /// <summary>
    ///Specifies group bar properties and methods.
    ///</summary>
    [System.Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class GroupBarInfo : ISerializeSupport, System.Runtime.Serialization.ISerializable, System.ComponentModel.INotifyPropertyChanged {
        private const System.Drawing.Font DefaultFont = null;

        /// <summary>
        /// The default constants match the DefaultValue attributes, and the ShouldSerialize and
        /// Reset methods compare against or assign them.
        /// </summary>
        private const int DefaultGroupVerticalIndent = 10;

        private const int DefaultHeight = 40;

        private const bool DefaultVisible = false;

        private static readonly System.Drawing.Color DefaultBackColor = System.Drawing.Color.AntiqueWhite;

        private static readonly System.Drawing.Color DefaultForeColor = System.Drawing.Color.Gray;

        /// <summary>
        /// Field initializers start every new instance at the defaults: AntiqueWhite, Gray, indent
        /// 10, height 40, hidden, no text and no font.
        /// </summary>
        private System.Drawing.Color _backColor = DefaultBackColor;

        private System.Drawing.Color _foreColor = DefaultForeColor;

        private int _groupVerticalIndent = 10;

        private System.Drawing.Font _font;

        private int _height = 40;

        private bool _visible;

        private string _text = string.Empty;

        public GroupBarInfo() {
        }

        /// <summary>
        /// Used by binary deserialization with the seven names that GetObjectData writes. Values go
        /// through the property setters, so Height and GroupVerticalIndent are range-checked on
        /// load.
        /// </summary>
        protected GroupBarInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            this.BackColor = (System.Drawing.Color)info.GetValue("BackColor", typeof(System.Drawing.Color));
            this.Font = (System.Drawing.Font)info.GetValue("Font", typeof(System.Drawing.Font));
            this.ForeColor = (System.Drawing.Color)info.GetValue("ForeColor", typeof(System.Drawing.Color));
            this.GroupVerticalIndent = info.GetInt32("GroupVerticalIndent");
            this.Height = info.GetInt32("Height");
            this.Text = info.GetString("Text");
            this.Visible = info.GetBoolean("Visible");
        }

        [System.ComponentModel.DefaultValueAttribute(typeof(System.Drawing.Color), "AntiqueWhite")]
        [FpDescriptionAttribute("GroupBarInfo.BackColor")]
        /// <summary>
        ///Sets/gets the color used to fill the group bar.
        ///</summary>
        public System.Drawing.Color BackColor {
            get {
                return this._backColor;
            }
            set {
                // Each setter raises PropertyChanged only when the new value differs from the
                // stored one, so assigning the same value again is silent.
                if (this._backColor != value) {
                    this._backColor = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("BackColor"));
                }
            }
        }

        [FpDescriptionAttribute("GroupBarInfo.Font")]
        /// <summary>
        ///Sets/gets the font for the group bar label.
        ///</summary>
        public System.Drawing.Font Font {
            get {
                return this._font;
            }
            set {
                // A null font is allowed. ShouldSerializeFont then returns false, and ResetFont
                // sets this value.
                if (this._font != value) {
                    this._font = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Font"));
                }
            }
        }

        [System.ComponentModel.DefaultValueAttribute(typeof(System.Drawing.Color), "Gray")]
        [FpDescriptionAttribute("GroupBarInfo.ForeColor")]
        /// <summary>
        ///Sets/gets the color used for the group bar label.
        ///</summary>
        public System.Drawing.Color ForeColor {
            get {
                return this._foreColor;
            }
            set {
                if (this._foreColor != value) {
                    this._foreColor = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ForeColor"));
                }
            }
        }


        [System.ComponentModel.DefaultValueAttribute(10)]
        [FpDescriptionAttribute("GroupBarInfo.GroupVerticalIndent")]
        /// <summary>
        ///Specifies the vertical indent, in pixels.
        ///</summary>
        public int GroupVerticalIndent {
            get {
                return this._groupVerticalIndent;
            }
            set {
                // The 0–99999 range is checked before the change test, so an out-of-range value
                // always throws. Example: 100000 throws, while 0 is stored and raises
                // PropertyChanged.
                int num = System.Convert.ToInt32(value);
                if (num < 0 || num > 99999) {
                    throw new System.ArgumentOutOfRangeException("GroupVerticalIndent", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidGroupVerticalIndent"));
                }
                if (this._groupVerticalIndent != value) {
                    this._groupVerticalIndent = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("GroupVerticalIndent"));
                }
            }
        }

        [System.ComponentModel.DefaultValueAttribute(40)]
        [FpDescriptionAttribute("GroupBarInfo.Height")]
        /// <summary>
        ///Sets/gets the height of the group bar.
        ///</summary>
        public int Height {
            get {
                return this._height;
            }
            set {
                // Uses the same 0–99999 rule as GroupVerticalIndent. A height of 40 matches
                // DefaultHeight and is not written by Serialize.
                int num = System.Convert.ToInt32(value);
                if (num < 0 || num > 99999) {
                    throw new System.ArgumentOutOfRangeException("Height", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidHeight"));
                }
                if (this._height != value) {
                    this._height = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Height"));
                }
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        [FpDescriptionAttribute("GroupBarInfo.Text")]
        [System.ComponentModel.EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        /// <summary>
        ///Contains the label of the group bar.
        ///</summary>
        public string Text {
            get {
                return this._text;
            }
            set {
                // String inequality compares contents, so setting an equal string raises no event.
                // Null can be stored, and ShouldSerializeText treats it the same as empty.
                if (this._text != value) {
                    this._text = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Text"));
                }
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [FpDescriptionAttribute("GroupBarInfo.Visible")]
        /// <summary>
        ///Sets/gets the visibility of the group bar.
        ///</summary>
        public bool Visible {
            get {
                return this._visible;
            }
            set {
                if (this._visible != value) {
                    this._visible = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Visible"));
                }
            }
        }
        /// <summary>Determines whether to serialize the color.
        ///</summary>
        internal bool ShouldSerializeBackColor() {
            // Color equality compares the stored Color values, so a color built another way still
            // counts as changed.
            return this.BackColor != DefaultBackColor;
        }
        /// <summary>Determines whether to serialize the font.
        ///</summary>
        internal bool ShouldSerializeFont() {
            return this.Font != null;
        }
        /// <summary>Determines whether to serialize the color.
        ///</summary>
        internal bool ShouldSerializeForeColor() {
            return this.ForeColor != DefaultForeColor;
        }
        /// <summary>Determines whether to serialize GroupVerticalIndent.
        ///</summary>
        internal bool ShouldSerializeGroupVerticalIndent() {
            return this.GroupVerticalIndent != DefaultGroupVerticalIndent;
        }
        /// <summary>Determines whether to serialize Height.
        ///</summary>
        internal bool ShouldSerializeHeight() {
            return this.Height != DefaultHeight;
        }
        /// <summary>Determines whether to serialize Text.
        ///</summary>
        internal bool ShouldSerializeText() {
            // The text is written only when it is neither null nor empty.
            return !string.IsNullOrEmpty(Text);
        }
        /// <summary>Determines whether to serialize Visible.
        ///</summary>
        internal bool ShouldSerializeVisible() {
            // Visible is written only when true, because false is the default.
            return this.Visible;
        }
        /// <summary>Specifies the color used to fill the group bar as the default color.
        ///</summary>
        public void ResetBackColor() {
            // Reset methods assign through the setters, so each reset raises PropertyChanged only
            // if the value actually changes.
            this.BackColor = DefaultBackColor;
        }
        /// <summary>Specifies to use the font of the control's parent.
        ///</summary>
        public void ResetFont() {
            this.Font = null;
        }
        /// <summary>Specifies the color used to fill in the group bar label as the default color.
        ///</summary>
        public void ResetForeColor() {
            this.ForeColor = DefaultForeColor;
        }
        /// <summary>Resets the GroupVerticalIndent.
        ///</summary>
        public void ResetGroupVerticalIndent() {
            this.GroupVerticalIndent = DefaultGroupVerticalIndent;
        }
        /// <summary>Resets the Height.
        ///</summary>
        public void ResetHeight() {
            this.Height = DefaultHeight;
        }
        /// <summary>Specifies the text to use as the default text.
        ///</summary>
        public void ResetText() {
            this.Text = "";
        }
        /// <summary>Resets <see cref="Visible"/>.
        ///</summary>
        private void ResetVisible() {
            this.Visible = false;
        }
        /// <summary>Resets all properties to their default values.
        ///</summary>
        public void Reset() {
            // Resets each of the seven properties, so up to seven PropertyChanged events are
            // raised, one for each property that changes.
            this.ResetBackColor();
            this.ResetFont();
            this.ResetForeColor();
            this.ResetGroupVerticalIndent();
            this.ResetHeight();
            this.ResetText();
            this.ResetVisible();
        }
        /// <summary>Raises the PropertyChanged event.
        ///</summary>
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args) {
            // The event is raised with this object as sender and the given args passed through.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, args);
            }
        }
        /// <summary>Serialize the GroupBarInfo object into a XML node.
        ///</summary>
        /// <param name="w">XmlTextWriter.</param>
        public bool Serialize(System.Xml.XmlTextWriter w) {
            // Each property is written as a child element only when its ShouldSerialize check
            // reports a non-default value. Numbers use the invariant culture. The method always
            // returns true.
            if (this.ShouldSerializeBackColor()) {
                Serializer.SerializeColor(this.BackColor, "BackColor", w);
            }

            if (this.ShouldSerializeFont()) {
                Serializer.SerializeFont(this.Font, "Font", w);
            }

            if (this.ShouldSerializeForeColor()) {
                Serializer.SerializeColor(this.ForeColor, "ForeColor", w);
            }

            if (this.ShouldSerializeGroupVerticalIndent()) {
                w.WriteElementString("GroupVerticalIndent", this.GroupVerticalIndent.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (this.ShouldSerializeHeight()) {
                w.WriteElementString("Height", this.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (this.ShouldSerializeText()) {
                w.WriteElementString("Text", this.Text);
            }

            if (this.ShouldSerializeVisible()) {
                // bool.ToString writes "True" here. Deserialize lowercases the text before
                // XmlConvert.ToBoolean, which accepts only lowercase, so the value round-trips.
                w.WriteElementString("Visible", this.Visible.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return true;
        }

        /// <summary>Deserializes the specified XML node into the GroupBarInfo object.
        ///</summary>
        /// <param name="r">XmlReader.</param>
        public bool Deserialize(System.Xml.XmlNodeReader r) {
            // When flag is true, the loop reads the next node. When it is false, the loop inspects
            // the current node without reading. flag2 to flag7 mark which property's text is
            // expected: BackColor, ForeColor, GroupVerticalIndent, Height, Text and Visible.
            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            // An empty element carries no child values, so the current property values stay as
            // they are.
            if (r.IsEmptyElement) {
                return true;
            }
            // The loop ends only when Read returns false. Properties missing from the XML keep
            // their current values rather than returning to defaults.
            while (true) {
                if (flag) {
                    if (!r.Read()) {
                        break;
                    }
                }
                else {
                    flag = true;
                }
                switch (r.NodeType) {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("BackColor")) {
                            flag2 = true;
                        }
                        else if (r.Name.Equals("Font")) {
                            // The Font element is handed to Serializer.ExtractNode and
                            // Serializer.DeserializeFont. flag is then cleared, so the next pass
                            // inspects the reader's current node instead of reading past it.
                            this.Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                            flag = false;
                        }
                        else if (r.Name.Equals("ForeColor")) {
                            flag3 = true;
                        }
                        else if (r.Name.Equals("GroupVerticalIndent")) {
                            flag4 = true;
                        }
                        else if (r.Name.Equals("Height")) {
                            flag5 = true;
                        }
                        else if (r.Name.Equals("Text")) {
                            flag6 = true;
                        }
                        else if (r.Name.Equals("Visible")) {
                            flag7 = true;
                        }

                        break;
                    case System.Xml.XmlNodeType.Text:
                        // Only Text nodes assign values, and the first set flag in this order
                        // decides the target. Example: for <Height>50</Height>, the Element node
                        // sets flag5, the Text node sets Height to 50 through its range check, and
                        // the EndElement node clears flag5.
                        if (flag2) {
                            BackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (flag3) {
                            ForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (flag4) {
                            GroupVerticalIndent = System.Xml.XmlConvert.ToInt32(r.Value);
                        }
                        else if (flag5) {
                            Height = System.Xml.XmlConvert.ToInt32(r.Value);
                        }
                        else if (flag6) {
                            Text = r.Value;
                        }
                        else if (flag7) {
                            // The value is lowercased with the invariant culture so that "True"
                            // written by Serialize is read as true.
                            Visible = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }

                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        // A flag is cleared only by the end tag of the same name. Text inside
                        // unknown elements is ignored unless a flag is still set.
                        if (flag2 && r.Name.Equals("BackColor")) {
                            flag2 = false;
                        }
                        else if (flag3 && r.Name.Equals("ForeColor")) {
                            flag3 = false;
                        }
                        else if (flag4 && r.Name.Equals("GroupVerticalIndent")) {
                            flag4 = false;
                        }
                        else if (flag5 && r.Name.Equals("Height")) {
                            flag5 = false;
                        }
                        else if (flag6 && r.Name.Equals("Text")) {
                            flag6 = false;
                        }
                        else if(flag7 && r.Name.Equals("Visible")) {
                            flag7 = false;
                        }
                        break;
                }
            }
            return true;
        }
        /// <summary>Serializes the GroupBarInfo object using the specified SerializationInfo object.
        ///</summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            // All seven values are always written, defaults included, under the names the
            // protected constructor reads.
            info.AddValue("BackColor", this.BackColor);
            info.AddValue("Font", this.Font);
            info.AddValue("ForeColor", this.ForeColor);
            info.AddValue("GroupVerticalIndent", this.GroupVerticalIndent);
            info.AddValue("Height", this.Height);
            info.AddValue("Text", this.Text);
            info.AddValue("Visible", this.Visible);
        }
        [FpDescriptionAttribute("GroupBarInfo.PropertyChanged")]
        /// <summary>
        ///Occurs when a property value is changed.
        ///</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
/// <summary>
///The GroupInfo type converter.
///</summary>
internal class GroupInfoConverter : System.ComponentModel.TypeConverter {
    /// <summary>
    ///Determines whether to convert to a value of another type
    ///</summary>
    /// <param name="context">The context of a value.</param>
    /// <param name="destinationType">The type of the destination.</param>
    /// <returns>true if the value of the specified type can be converted; otherwise, false.</returns>
    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType) {
        // An InstanceDescriptor target lets a designer generate code that recreates a GroupInfo.
        // Other targets fall back to the base converter.
        if (destinationType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))) {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }
    /// <summary>Converts to a value of another type.
    ///</summary>
    /// <param name="context">The context of a value.</param>
    /// <param name="culture">The culture information.</param>
    /// <param name="value">The type value.</param>
    /// <param name="destinationType">The destination type.</param>
    /// <returns>The converted value.</returns>
    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType) {
        if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is FarPoint.Win.Spread.GroupInfo) {
            // The descriptor uses the public parameterless constructor of the value's runtime
            // type. Passing false marks the descriptor as incomplete, so a designer also writes
            // the object's properties after construction.
            System.Reflection.ConstructorInfo ci = value.GetType().GetConstructor(new System.Type[0]);
            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[0], false);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
