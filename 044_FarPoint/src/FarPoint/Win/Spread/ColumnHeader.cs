using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Class defines the column properties for the column headers of the sheet.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColumnHeader
    {
        /// <summary>
        /// The owning sheet holds all header state; every property below reads or writes through
        /// it, so this object keeps no settings of its own.
        /// </summary>
        internal SheetView sheetView;
        /// <summary>
        /// The four collections below are created lazily on first access and then reused, so
        /// repeated reads return the same instance.
        /// </summary>
        Cells cells = null;
        Columns columns = null;
        Rows rows = null;
        AlternatingRows alternatingRows = null;

        internal ColumnHeader(SheetView sheetView)
        {
            this.sheetView = sheetView;
        }

        /// <summary>
        /// Gets an object that contains the cell-related properties of the column. </summary>
        /// <value>Cells</value>
        [Browsable(false)]
        public Cells Cells
        {
            get
            {
                if (cells == null)
                {
                    // The flag pattern (false, true, false, false) is shared by all four header
                    // collections so they address the column-header area rather than the data
                    // area.
                    cells = new Cells(sheetView, false, true, false, false);
                }
                return cells;
            }
        }

        /// <summary>
        /// Gets an object that contains the column-related properties of the column.</summary>
        /// <value>Columns</value>
        [Browsable(false)]
        public Columns Columns
        {
            get
            {
                if (columns == null)
                {
                    columns = new Columns(sheetView, false, true, false, false);
                }
                return columns;
            }
        }

        /// <summary>
        /// Gets an object that contains the row-related properties of the column. </summary>
        /// <value>Rows</value>
        [Browsable(false)]
        public Rows Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new Rows(sheetView, false, true, false, false);
                }
                return rows;
            }
        }

        /// <summary>
        /// Gets an object that contains the alternating-row properties of the column. </summary>
        /// <value>AlternatingRows</value>
        [Browsable(false)]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (alternatingRows == null)
                {
                    alternatingRows = new AlternatingRows(sheetView, false, true, false, false);
                }
                return alternatingRows;
            }
        }

        /// <summary>
        /// Gets or sets the default formatting for the column cells in the column. </summary>
        /// <value>StyleInfo - describes the cell formatting.</value>
        /// <remarks>The <see cref="StyleInfo"/> is initialized to column default values(System.Drawing.Color.WhiteSmoke color, SystemColors.WindowText ForeColor,
        ///  Default Standard Font and TextAlignment is Left).<br/></remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance"), RefreshProperties(RefreshProperties.Repaint), NotifyParentProperty(true)]
        [FpDescription("ColumnHeader.DefaultStyle")]
        public StyleInfo DefaultStyle
        {
            get
            {
                return sheetView.ColumnHeaderDefault;
            }
            set
            {
                // The false argument marks this as the public path; DefaultStyleRaw passes true
                // for internal callers and shares the same getter.
                sheetView.SetColumnHeaderStyle(value, false);
            }
        }

        internal StyleInfo DefaultStyleRaw
        {
            get
            {
                return sheetView.ColumnHeaderDefault;
            }
            set
            {
                // Same store as DefaultStyle, but passes true to SetColumnHeaderStyle; keep the
                // two setters in step if the signature changes.
                sheetView.SetColumnHeaderStyle(value, true);
            }
        }

        /// <summary>
        /// Gets or sets the name of the default <see cref="NamedStyle"/> for the column cells in the column. </summary>
        /// <value>String - The name of the <see cref="NamedStyle"/>.</value>
        /// <remarks>To access the named style collection, use the SheetView.NamedStyles collection. <br/> A NamedStyle's BaseStyle must not reference back to this named style, whether
        /// directly or through other named styles.</remarks>
        /// <exception cref="System.ArgumentException"> The DefaultStyleName is circular. That is, a NamedStyle's BaseStyle must not reference back to this named style, whether directly or through other named styles.</exception>
        [DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), NotifyParentProperty(true)]
        [TypeConverter(typeof(StyleNameConverter))]
        [FpDescription("ColumnHeader.DefaultStyleName")]
        public string DefaultStyleName
        {
            get
            {
                // Named styles are only available when the header style model implements
                // INamedStyleSupport; otherwise the name reads as empty and a set is ignored.
                if (sheetView.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    // The (-1, -1) coordinates address the header-wide default rather than any
                    // single cell.
                    return ((INamedStyleSupport)sheetView.ColumnHeaderStyleModel).GetDirectName(-1,-1);
                }
                return string.Empty;
            }
            set
            {
                if (sheetView.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)sheetView.ColumnHeaderStyleModel).SetDirectName(-1, -1, value);
                }
                // Refresh runs even when the model lacks named-style support, so a set always
                // triggers a header style refresh.
                sheetView.RefreshColumnHeaderStyle();
            }
        }

        /// <summary>
        /// Gets or sets the automatic sorting column index. </summary>
        /// <value>Index - specifies the autosort of the column.</value>
        /// <remarks>Use the AutoSortIndex property to make a setting to specify the autosorting of the column.
        ///  For details on using the property, refer to Example.</remarks>
        [Category("Appearance")]
        [DefaultValue(-1)]
        [FpDescription("ColumnHeader.AutoSortIndex")]
        public int AutoSortIndex
        {
            get
            {
                return sheetView.ColumnHeaderAutoSortIndex;
            }
            set
            {
                sheetView.ColumnHeaderAutoSortIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the formatting of the column header horizontal grid lines.</summary>
        /// <value>GridLine - a class that specifies the row header horizontal grid lines.</value>
        [Category("Appearance")]
        [TypeConverter(typeof(GridLineTypeConverter))]
        [FpDescription("ColumnHeader.HorizontalGridLine")]
        public GridLine HorizontalGridLine
        {
            get
            {
                return sheetView.ColumnHeaderHorizontalGridLine;
            }
            set
            {
                sheetView.ColumnHeaderHorizontalGridLine = value;
            }
        }

        /// <summary>
        /// Gets or sets the formatting of the column header vertical grid lines.</summary>
        /// <value>GridLine - a class that specifies the column header vertical grid lines.</value>
        [Category("Appearance")]
        [TypeConverter(typeof(GridLineTypeConverter))]
        [FpDescription("ColumnHeader.VerticalGridLine")]
        public GridLine VerticalGridLine
        {
            get
            {
                return sheetView.ColumnHeaderVerticalGridLine;
            }
            set
            {
                sheetView.ColumnHeaderVerticalGridLine = value;
            }
        }

        internal bool ShouldSerializeHorizontalGridLine()
        {
            GridLine gridLine =  sheetView.ColumnHeaderHorizontalGridLine;
            // A null grid line is never serialized.
            if (gridLine != null)
            {
                // Serialize only when some part differs from the designer default: Raised,
                // LightGray, ControlLightLight highlight, ControlDark shadow, width -1. These
                // values must match the defaults the sheet assigns, or unchanged lines get
                // persisted.
                return (gridLine.Type != GridLineType.Raised ||
                    gridLine.Color != Color.LightGray ||
                    gridLine.HighlightColor != SystemColors.ControlLightLight ||
                    gridLine.ShadowColor != SystemColors.ControlDark ||
                    gridLine.Width != -1);

            }

            return false;
        }

        internal bool ShouldSerializeVerticalGridLine()
        {
            GridLine gridLine = sheetView.ColumnHeaderVerticalGridLine;
            // Same default test as the horizontal line; change both together.
            if (gridLine != null)
            {
                return (gridLine.Type != GridLineType.Raised ||
                    gridLine.Color != Color.LightGray ||
                    gridLine.HighlightColor != SystemColors.ControlLightLight ||
                    gridLine.ShadowColor != SystemColors.ControlDark ||
                    gridLine.Width != -1);

            }
            return false;
        }

        /// <summary>
        /// Gets or sets the setting type specifying the automatic column headings. </summary>
        /// <value>Enumeration - specifies the automatic column text in the column header.</value>
        /// <remarks>Use the AutoText property to generate the automatic text of the column header. <br/> 
        /// Set the AutoText property to No for no automatic text; <br/> Letters for the letters of the alphabet (A-Z)<br/>
        /// Numbers for the numbers 0-9; Twos for the even numbers 0 through 18; Alphabet for letters of the alphabet in a sequence("group1A", "group1B", "group1B", "group1C", ...).<br/>For details, refer to Example.</remarks>
        [Category("Appearance")]
        [DefaultValue(HeaderAutoText.Letters)]
        [FpDescription("ColumnHeader.AutoText")]
        public HeaderAutoText AutoText
        {
            get
            {
                return sheetView.ColumnHeaderAutoText;
            }
            set
            {
                sheetView.ColumnHeaderAutoText = value;
            }
        }

        /// <summary>
        /// Gets or sets the automatic column header text based on the type specified by AutoText. </summary>
        /// <value>Index - specifies the automatic wildcard in the column header.</value>
        /// <remarks>Use AutoTextIndex to set the index of the automatic column header.<br/>
        /// Using the property, you can dynamically replace the string(defined at design-time) used to generate the automatic text based on the index setting.<br/>
        /// Use <see cref="FarPoint.Win.Spread.ColumnHeader.AutoText">AutoText</see> method of class <see cref="FarPoint.Win.Spread.ColumnHeader">ColumnHeader</see> to set the AutoText property to Alphabet.
        /// For details on using the property, refer to Example.</remarks>
        [Category("Appearance"), DefaultValue(-1)]
        [FpDescription("ColumnHeader.AutoTextIndex")]
        public int AutoTextIndex
        {
            get
            {
                return sheetView.ColumnHeaderAutoTextIndex;
            }
            set
            {
                sheetView.ColumnHeaderAutoTextIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the automatic filter column index.</summary>
        /// <value>Index - specifies the autofilter of the column.</value>
        [Category("Appearance"), DefaultValue(-1)]
        [FpDescription("ColumnHeader.AutoFilterIndex")]
        public int AutoFilterIndex
        {
            get
            {
                return sheetView.ColumnHeaderAutoFilterIndex;
            }
            set
            {
                sheetView.ColumnHeaderAutoFilterIndex = value;
            }
        }
        
        /// <summary>
        /// Gets/sets the visibility of columnheader, plus a convenience property to get the row count
        /// </summary>
        /// <value> Boolean stating whether ColumnHeader is visible</value>

        [FpDescription("ColumnHeader.Visible")]
        public bool Visible
        {
            get
            {
                return sheetView.ColumnHeaderVisible;
            }
            set
            {
                sheetView.ColumnHeaderVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of rows in the column header of the sheet.
        /// </summary>
        /// <value>Integer - The number of rows required in the column header portion of the sheet.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"> the specified value is out of range.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(1), FpDescriptionAttribute("ColumnHeader.RowCount")]
        public int RowCount
        {
            get
            {
                // A missing data model reads as zero rows instead of throwing.
                return (sheetView.ColumnHeaderDataModel != null) ? sheetView.ColumnHeaderDataModel.RowCount : 0;
            }
            set
            {
                // Setting the current count is a no-op and skips the range check, so an equal
                // value never throws.
                if (sheetView.ColumnHeaderDataModel.RowCount != value)
                {
                    // Accepted range is 0 to 256 inclusive; for example 0 hides all header rows
                    // and 257 throws.
                    if ((0 <= value) && (value <= 256))
                    {
                        sheetView.ColumnHeaderDataModel.RowCount = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }

        internal NamedStyleCollection NamedStyles
        {
            get
            {
                return sheetView.NamedStyles;
            }
        }

        /// <summary>
        /// When a skin is set, Visible is persisted only if it differs from the skin's
        /// ShowColumnHeader; without a skin the default is true.
        /// </summary>
        private bool ShouldSerializeVisible()
        {
            // Ensure property is stored in sheet even if it does not differ from the SpreadInfo property
            if (sheetView.sheetSkin != null)
                return Visible != sheetView.sheetSkin.ShowColumnHeader;
            else
                return Visible != true;
        }

        /// <summary>
        /// Cells, Columns and Rows are left out of designer serialization while the sheet's
        /// isRowDirty flag is set.
        /// </summary>
        private bool ShouldSerializeCells()
        {            
            return !sheetView.isRowDirty;
        }

        private bool ShouldSerializeColumns()
        {
            return !sheetView.isRowDirty;
        }

        private bool ShouldSerializeRows()
        {
            return !sheetView.isRowDirty;
        }

        private bool ShouldSerializeAlternatingRows()
        {
            // A SubDefaultSheetStyleModel header never persists alternating rows.
            if (sheetView.ColumnHeaderStyleModel is SubDefaultSheetStyleModel)
            {
                return false;
            }
            return !sheetView.isRowDirty;
        }

        private bool ShouldSerializeDefaultStyle()
        {
            // Checks run in order: dirty sheet, then a named style, then content. A named default
            // style suppresses DefaultStyle so the name alone is persisted.
            if (sheetView.isRowDirty)
            {
                return false;
            }
            if (DefaultStyleName != string.Empty)
            {
                return false;
            }
            // Work on a copy so clearing Parent below does not alter the live default style.
            StyleInfo def = new StyleInfo(DefaultStyle);
            string parent = def.Parent;
            def.Parent = null;
            // Persist when the style has own settings beyond its parent, or its parent is not the
            // skin column-header style. Parent must be non-null here or Equals throws.
            return !def.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinColumnHeaderStyle.Name);
        }
        #region Clip Methods

        /// <summary>
        /// Gets the cells in the specified range in clip format, escaping cells forbidden from clipboard copying.
        /// To get clip format without escaping cells forbidden for copying use <see cref="Cells.GetClipValue">GetClipValue method of Cells class</see>.
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="column">column index</param>
        /// <param name="rowCount">number of rows</param>
        /// <param name="columnCount">number of columns</param>
        /// <exception cref="System.ArgumentOutOfRangeException"> if row or column doesn't specify a valid area in the sheet.</exception>
        /// <returns>string - string that is in clipboard format</returns>
        /// <example>
        /// <code>
        /// string textToClipboard = ralraNo1.Sheets[0].ColumnHeader.GetClip(2, 4, 3, 4);
        /// </code>
        /// </example>
        /// <remarks>In the clip format, items are delimited by carriage return, line-feed('\r\n') delimiters, and let you arange
        /// items in columns with tab(\t) character</remarks>
        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel model = sheetView.ColumnHeaderDataModel;

            // -1 is allowed for row and column and means the whole extent; anything below -1 or
            // past the last index throws.
            if (row < -1 || row >= (model.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || column >= (model.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // With row -1 the whole header height is used and rowCount is ignored.
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > (model.RowCount - row))
            {
                rowCount = model.RowCount - row;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                // Same clipping for columns. For example, 10 columns, column 8 and columnCount 5
                // give columnCount 2.
                if (columnCount <= -1 || columnCount > (model.ColumnCount - column))
                {
                    columnCount = model.ColumnCount - column;
                }
            }
            // Rows are joined with "\r\n" and cells with "\t". GetClipValue makes the same call
            // with the first flag set to true.
            return SpreadSerializer.GetRangeText(sheetView, row, column, rowCount, columnCount, false, false, true, false, "\r\n", "\t", null, false);
        }

        /// <summary>
        /// Gets forbidden for copying cells in the specified range in clip format.
        /// To get clip format without including cells forbidden for copying use <see cref="Cells.GetClip">GetClip method of Cells class</see>.
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="column">column index</param>
        /// <param name="rowCount">number of rows</param>
        /// <param name="columnCount">number of columns</param>
        /// <exception cref="System.ArgumentOutOfRangeException"> if row or column doesn't specify a valid area in the sheet.</exception>
        /// <returns>string - string that is in clipboard format</returns>
        /// <example>
        /// <code>
        /// string textToClipboard = ralraNo1.Sheets[0].ColumnHeader.GetClipValue(2, 4, 3, 4);
        /// </code>
        /// </example>
        /// <remarks>In the clip format, items are delimited by carriage return, line-feed('\r\n') delimiters, and let you arange
        /// items in columns with tab(\t) character</remarks>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel model = sheetView.ColumnHeaderDataModel;

            // Same validation and clipping as GetClip; only the first GetRangeText flag differs.
            if (row < -1 || row >= (model.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || column >= (model.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > (model.RowCount - row))
            {
                rowCount = model.RowCount - row;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > (model.ColumnCount - column))
                {
                    columnCount = model.ColumnCount - column;
                }
            }
            return SpreadSerializer.GetRangeText(sheetView, row, column, rowCount, columnCount, true, false, true, false, "\r\n", "\t", null, false);
        }

        /// <summary>
        /// Sets the text in clip format into the range specified.
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="column">column index</param>
        /// <param name="rowCount">number of rows</param>
        /// <param name="columnCount">number of columns</param>
        /// <param name="value">string in clip format</param>
        /// <exception cref="System.ArgumentOutOfRangeException"> if row or column doesn't specify a valid area in the sheet.</exception>
        /// <example>
        /// <code>
        /// ralraNo1.Sheets[0].ColumnHeader.SetClip(4, 4, 2, 3, str);
        /// </code>
        /// </example>
        /// <remarks>In the clip format, items are delimited by carriage return, line-feed('\r\n') delimiters, and let you arange
        /// items in columns with tab(\t) character</remarks>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool clipToEnd = false;
            ISheetDataModel model = sheetView.ColumnHeaderDataModel;

            // A null value returns before any validation, so even out-of-range indices do not
            // throw in that case.
            if (value == null)
            {
                return;
            }

            if (row < -1 || row >= (model.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || column >= (model.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // This check must run before rowCount is rewritten below, because only the caller's
            // original -1 turns on clipToEnd.
            if (rowCount == -1)
            {
                clipToEnd = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > (model.RowCount - row))
            {
                rowCount = model.RowCount - row;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > (model.ColumnCount - column))
                {
                    columnCount = model.ColumnCount - column;
                }
            }

            // Line endings are normalized first so the "\r\n" row delimiter passed to the paste
            // matches the text.
            value = SpreadSerializer.NormalizeNewLines(value);
            // This differs from SetClipValue only in the first flag, which SetClipValue passes as
            // true.
            SpreadSerializer.PasteTextToCells(sheetView, row, column, rowCount, columnCount, false, false, true, false, value, "\r\n", "\t", null, clipToEnd, false, true, false, false, false);
        }

        /// <summary>
        /// Sets the text in clip format into the specified range.
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="column">column index</param>
        /// <param name="rowCount">number of rows</param>
        /// <param name="columnCount">number of columns</param>
        /// <param name="value">string in clip format</param>
        /// <exception cref="System.ArgumentOutOfRangeException"> if row or column doesn't specify a valid area in the sheet.</exception>
        /// <example>
        /// <code>
        /// ralraNo1.Sheets[0].ColumnHeader.SetClipValue(4, 4, 2, 3, str);
        /// </code>
        /// </example>
        /// <remarks>In the clip format, items are delimited by carriage return, line-feed('\r\n') delimiters, and let you arange
        /// items in columns with tab(\t) character</remarks>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool clipToEnd = false;
            ISheetDataModel model = sheetView.ColumnHeaderDataModel;

            if (value == null)
            {
                return;
            }

            if (row < -1 || row >= (model.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || column >= (model.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // As in SetClip, -1 must be captured before rowCount is clipped.
            if (rowCount == -1)
            {
                clipToEnd = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > (model.RowCount - row))
            {
                rowCount = model.RowCount - row;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > (model.ColumnCount - column))
                {
                    columnCount = model.ColumnCount - column;
                }
            }

            value = SpreadSerializer.NormalizeNewLines(value);
            SpreadSerializer.PasteTextToCells(sheetView, row, column, rowCount, columnCount, true, false, true, false, value, "\r\n", "\t", null, clipToEnd, false, true, false, false, false);
        }

        #endregion



        /// <summary>
        /// Indicates the <see cref="System.String">String</see> representation of this <see cref="FarPoint.Win.Spread.ColumnHeader">ColumnHeader</see>.
        /// </summary>
        /// <returns>A string that represents the current ColumnHeader</returns>
        public override string ToString()
        {
            // Returns null so property grids show no summary text for the expandable header node.
            return null;
        }
        /// <summary>
        /// Gets the <see cref="FarPoint.Win.Spread.SheetView">SheetView</see> associated with this object.
        /// </summary>
        /// <value>SheetView - A SheetView object describing the type of value.</value>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public SheetView SheetView
        {
            get
            {
                return sheetView;
            }
        }
    }
}
