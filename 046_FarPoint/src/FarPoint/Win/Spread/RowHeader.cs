using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
    #region RowHeader class

    /// <summary>
    /// Represents the rowheader area of a spreadsheet.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class RowHeader
    {
        /// <summary>
        /// The row header keeps no settings of its own; every property reads or writes through the
        /// owning sheet, so this object must never outlive or be moved to another sheet.
        /// </summary>
        internal RowHeader(SheetView sheetView)
        {
            this.OwnerSheet = sheetView;
        }

        // Internal members.
        internal SheetView OwnerSheet;


        // Private members.
        private Cells cells;
        private Columns columns;
        private Rows rows;
        private AlternatingRows alternatingRows;


        /// <summary>
        /// Gets the Cells object that contains all the cell set information for the cells in the row header.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Cells"/> object that indicates the all the cells in the row header.</value>
        [Browsable(false)]
        public Cells Cells
        {
            get
            {
                if (this.cells == null)
                {
                    // Created on first use and then reused, so callers always get the same
                    // instance; the flag pattern (true, false, false, false) selects the row
                    // header area, where the sheet corner uses (false, false, true, false).
                    cells = new Cells(OwnerSheet, true, false, false, false);
                }
                return cells;

            }
        }
        private bool ShouldSerializeCells()
        {
            // While the filter bar style is locked, none of the header collections are written out
            // by the designer.
            return !OwnerSheet.filterBarStyleLocked;
        }

        /// <summary>
        /// Gets the Columns object that is used to get or set the column information of the columns 
        /// in the row header.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Columns"/> object that contains the column information of the 
        /// columns in the row header.</value>
        [Browsable(false)]
        public Columns Columns
        {
            get
            {
                if (this.columns == null)
                {
                    columns = new Columns(OwnerSheet, true, false, false, false);
                }
                return columns;
            }
        }

        private bool ShouldSerializeColumns()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }

        /// <summary>
        /// Gets the Rows object that is used to get or set information on the rows in the row header.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.Rows"/> object that contains the row information of the rows in the row header.</value>
        [Browsable(false)]
        public Rows Rows
        {
            get
            {
                if (this.rows == null)
                {
                    rows = new Rows(OwnerSheet, true, false, false, false);
                }
                return rows;

            }
        }

        private bool ShouldSerializeRows()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }

        /// <summary>
        /// Gets the AlternatingRows object that defines the alternating rows in the rowheader.
        /// </summary>
        [Browsable(false)]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (this.alternatingRows == null)
                {
                    alternatingRows = new AlternatingRows(OwnerSheet, true, false, false, false);
                }
                return alternatingRows;

            }
        }
        private bool ShouldSerializeAlternatingRows()
        {
            // A sub-default style model means the alternating rows come from a shared default, so
            // they are not persisted even when the lock is off.
            if (this.OwnerSheet.RowHeaderStyleModel is SubDefaultSheetStyleModel)
                return false;
            return !OwnerSheet.filterBarStyleLocked;
        }

        /// <summary>
        /// Gets or sets the default style of the rowheader area.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.StyleInfo"/> object that indicates the default style.</value>
        [
        Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("RowHeader.DefaultStyle")
        ]
        public StyleInfo DefaultStyle
        {
            get { return OwnerSheet.RowHeaderDefault; }
            // The public setter passes false and the internal one passes true to
            // ApplyRowHeaderStyle; code inside the library should use DefaultStyleInternal so that
            // flag stays as set.
            set { OwnerSheet.ApplyRowHeaderStyle(value, false); }
        }
        internal StyleInfo DefaultStyleInternal
        {
            get { return OwnerSheet.RowHeaderDefault; }
            set { OwnerSheet.ApplyRowHeaderStyle(value, true); }
        }

        /// <summary>
        /// Gets or sets the default named style of the RowHeader.
        /// </summary>
        /// <remarks>
        /// <para>The Style Name refers to styles in the NamedStyles collection.</para>
        /// </remarks>
        [
        DefaultValue(""),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("RowHeader.DefaultStyleName"),
        TypeConverter(typeof(StyleNameConverter))
        ]
        public string DefaultStyleName
        {
            get
            {
                if (OwnerSheet.RowHeaderStyleModel is INamedStyleSupport)
                {
                    // Row and column -1 address the header-wide entry rather than any single cell.
                    return ((INamedStyleSupport)OwnerSheet.RowHeaderStyleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }
            set
            {
                if (OwnerSheet.RowHeaderStyleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)OwnerSheet.RowHeaderStyleModel).SetDirectName(-1, -1, value);
                }
                // Rebinding runs even when the style model has no named style support, so a set
                // always refreshes the header style.
                OwnerSheet.BindRowHeaderStyle();
            }
        }

        /// <summary>
        /// Specifies the text that appears in the row header.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(HeaderAutoText.Numbers),
        FpDescription("RowHeader.AutoText")
        ]
        public HeaderAutoText AutoText
        {
            get { return OwnerSheet.RowHeaderAutoText; }
            set { OwnerSheet.RowHeaderAutoText = value; }
        }
        /// <summary>
        /// Gets or sets the horizontal line information for the row headers.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RowHeader.HorizontalGridLine"),
        TypeConverter(typeof(GridLineConverter))
        ]
        public GridLine HorizontalGridLine
        {
            get { return OwnerSheet.RowHeaderHorizontalGridLine; }
            set { OwnerSheet.RowHeaderHorizontalGridLine = value; }
        }

        /// <summary>
        /// Gets or sets the vertical line information for the row headers.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("RowHeader.VerticalGridLine"),
        TypeConverter(typeof(GridLineConverter))
        ]
        public GridLine VerticalGridLine
        {
            get { return OwnerSheet.RowHeaderVerticalGridLine; }
            set { OwnerSheet.RowHeaderVerticalGridLine = value; }
        }

        /// <summary>
        /// Determines whether the <see cref="HorizontalGridLine"/> property should be persisted.
        /// </summary>
        public bool ShouldSerializeHorizontalGridLine()
        {
            // Persist only when the line differs from the defaults checked here: Raised,
            // LightGray, ControlLightLight highlight, ControlDark shadow and width -1. A null line
            // is never written.
            GridLine v = OwnerSheet.RowHeaderHorizontalGridLine;
            return (
                v != null &&
                (v.Type != GridLineType.Raised ||
                v.Color != System.Drawing.Color.LightGray ||
                v.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
                v.ShadowColor != System.Drawing.SystemColors.ControlDark ||
                v.Width != -1));
        }

        /// <summary>
        /// Determines whether the <see cref="VerticalGridLine"/> property should be persisted.
        /// </summary>
        public bool ShouldSerializeVerticalGridLine()
        {
            GridLine v = OwnerSheet.RowHeaderVerticalGridLine;
            return (
                v != null &&
                (v.Type != GridLineType.Raised ||
                v.Color != System.Drawing.Color.LightGray ||
                v.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
                v.ShadowColor != System.Drawing.SystemColors.ControlDark ||
                v.Width != -1));
        }
        /// <overloads>Determines whether to serialize the <see cref="DefaultStyle"/> property.</overloads>
        /// <summary>
        /// Determines whether to serialize the <see cref="DefaultStyle"/> property.
        /// </summary>
        /// <returns>
        /// <b>True</b> if the <see cref="DefaultStyle"/> property should be persisted; otherwise, <b>false</b>.
        /// </returns>
        protected bool ShouldSerializeDefaultStyle()
        {
            // A named style takes precedence, so an explicit style is not saved alongside it.
            if (OwnerSheet.filterBarStyleLocked || this.DefaultStyleName != string.Empty) return false;
            // The parent is cleared on a copy so that IsEmpty tests only the locally set
            // attributes; the header's own style is left untouched.
            StyleInfo info = new StyleInfo(this.DefaultStyle);
            string savedParent = info.Parent;
            info.Parent = null;
            // Saved when any attribute is set locally, or when the parent is not the standard row
            // header default.
            return (!info.IsEmpty ||
                !savedParent.Equals(DefaultStyleCollection.RowHeaderDefault.Name));
        }

        [
        Category("Appearance"),
        DefaultValue(-1),
        FpDescription("RowHeader.AutoTextIndex")
        ]
        public int AutoTextIndex
        {
            get { return OwnerSheet.RowHeaderAutoTextIndex; }
            set { OwnerSheet.RowHeaderAutoTextIndex = value; }
        }

        [
        DefaultValue(true),
        FpDescription("RowHeader.Visible")
        ]
        public bool Visible
        {
            get { return OwnerSheet.RowHeaderVisible; }
            set { OwnerSheet.RowHeaderVisible = value; }
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(1),
        FpDescription("RowHeader.ColumnCount")
        ]
        public int ColumnCount
        {
            get
            {
                // Returns 0 when there is no data model; the setter has no such check and reads
                // the model directly.
                if (OwnerSheet.RowHeaderDataModel != null)
                    return OwnerSheet.RowHeaderDataModel.ColumnCount;
                return 0;
            }
            set
            {
                // Setting the current count is a no-op, so it never throws even though the range
                // check comes afterwards.
                if (OwnerSheet.RowHeaderDataModel.ColumnCount != value)
                {
                    // Allowed range is 0 to 256 inclusive; for example 257 throws and leaves the
                    // count unchanged.
                    if ((0 <= value) && (value <= 256))
                    {
                        OwnerSheet.RowHeaderDataModel.ColumnCount = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }

        [
        Category("Appearance"),
        DefaultValue(-1),
        FpDescription("RowHeader.SelectorIndex")
        ]
        public int SelectorIndex
        {
            get { return OwnerSheet.RowHeaderSelectorIndex; }
            set { OwnerSheet.RowHeaderSelectorIndex = value; }
        }
        internal bool ShouldSerializeVisible()
        {
            // With a sheet skin applied, visibility is saved only if it differs from the skin's
            // ShowRowHeader; otherwise only a hidden header is saved, since visible is the default.
            if (this.OwnerSheet.activeSkin != null)
                return (Visible != this.OwnerSheet.activeSkin.ShowRowHeader);
            else
                return !Visible;
        }

        /// <overloads>Returns the data in the row header.</overloads>
        /// <summary>
        ///  Retrieves the clip from the specified row, column, row count and column count 
        ///  from the row header.
        /// </summary>
        /// <param name="row">A zero based index of the row in the row header.</param>
        /// <param name="column">A zero based index of the column in the row header.</param>
        /// <param name="rowCount">The total number of rows to retrieve from the row header.</param>
        /// <param name="columnCount">The total number of columns to retrieve from the row header.</param>
        /// <returns>The contents of the row header as text.  The delimiters for the columns are tabs and rows are <see cref="Environment.NewLine"/>.</returns>
        /// <remarks>Getting the clip of row -1 and column number -1 means getting the whole headers.
        /// A count that is negative or goes past the header is limited to the rest of the header.</remarks>
        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel dataModel = OwnerSheet.RowHeaderDataModel;
            // -1 is allowed and means the whole dimension; any other index must lie inside the
            // header.
            if (row < -1 || dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
            {
                // A negative or oversized count is clipped to the rest of the header, e.g. 10 rows
                // with row 7 and count 5 gives 3.
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row)
                {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column)
                {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            // Rows are joined with CRLF and columns with tabs; the sixth argument false asks for
            // formatted text, where GetClipValue passes true for raw values.
            return (SpreadSerializer.ExportRangeTextWithFormatting(OwnerSheet, row, column, rowCount, columnCount, false, true, false, false, "\r\n", "\t", null, false, false, false, false, false));
        }

        /// <summary>
        ///  Retrieves the value text from the specified row, column, row count and column count 
        ///  from the row header.
        /// </summary>
        /// <param name="row">A zero based index of the row in the row header.</param>
        /// <param name="column">A zero based index of the column in the row header.</param>
        /// <param name="rowCount">The total number of rows to retrieve from the row header.</param>
        /// <param name="columnCount">The total number of columns to retrieve from the row header.</param>
        /// <returns>The values of the row header as text.  The delimiters for the columns are tabs and rows are <see cref="Environment.NewLine"/>.</returns>
        /// <remarks>Getting the clip of row -1 and column number -1 means getting the whole headers.
        /// A count that is negative or goes past the header is limited to the rest of the header.</remarks>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel dataModel = OwnerSheet.RowHeaderDataModel;
            if (row < -1 || dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
            {
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row)
                {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column)
                {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            return (SpreadSerializer.ExportRangeTextWithFormatting(OwnerSheet, row, column, rowCount, columnCount, true, true, false, false, "\r\n", "\t", null, false, false, false, false, false));
        }

        /// <summary>
        ///  Sets the clip into the specified row, column, row count and column count 
        ///  into the row header.
        /// </summary>
        /// <param name="row">A zero based index of the row in the row header.</param>
        /// <param name="column">A zero based index of the column in the row header.</param>
        /// <param name="rowCount">The total number of rows to set into the row header.</param>
        /// <param name="columnCount">The total number of columns to set into the row header.</param>
        /// <param name="value">The text value to set into the row header.  The delimiters for the columns are tabs and rows are <see cref="Environment.NewLine"/>.</param>
        /// <remarks>Setting the clip of row -1 and column number -1 means setting into the whole headers.</remarks>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool columnCountDefaultFit = false;
            ISheetDataModel dataModel = OwnerSheet.RowHeaderDataModel;

            // A null value pastes nothing and is checked before the indexes, so bad indexes with
            // null text do not throw.
            if (value == null)
                return;

            if (row < -1 || dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }
            // This is recorded before columnCount is clipped below, because clipping would hide
            // that the caller asked for a fitted column count.
            if (columnCount == -1)
                columnCountDefaultFit = true;

            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
            {
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row)
                {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column)
                {
                    columnCount = dataModel.ColumnCount - column;
                }
            }
            // Line endings are normalized first because the paste splits rows only on CRLF.
            value = SpreadSerializer.NormalizeLineEndings(value);
            // The sixth argument false pastes the text as formatted input; SetClipValue passes
            // true to paste values.
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(OwnerSheet, row, column, rowCount, columnCount, false, true, false, false, value, "\r\n", "\t", null, false, columnCountDefaultFit, true, false, false, false);
        }


        /// <summary>
        /// Sets the clip value into the specified row, column, row count and column count 
        ///  into the row header.
        /// </summary>
        /// <param name="row">A zero based index of the row in the row header.</param>
        /// <param name="column">A zero based index of the column in the row header.</param>
        /// <param name="rowCount">The total number of rows to set into the row header.</param>
        /// <param name="columnCount">The total number of columns to set into the row header.</param>
        /// <param name="value">The clip value to set into the row header.  The delimiters for the columns are tabs and rows are <see cref="Environment.NewLine"/>.</param>
        /// <remarks>Setting the clip of row -1 and column number -1 means setting into the whole headers.</remarks>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool columnCountDefaultFit = false;
            ISheetDataModel dataModel = OwnerSheet.RowHeaderDataModel;

            if (value == null)
                return;

            if (row < -1 || dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }

            if (columnCount == -1)
                columnCountDefaultFit = true;
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else
            {
                if (rowCount <= -1 || rowCount > dataModel.RowCount - row)
                {
                    rowCount = dataModel.RowCount - row;
                }
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else
            {
                if (columnCount <= -1 || columnCount > dataModel.ColumnCount - column)
                {
                    columnCount = dataModel.ColumnCount - column;
                }
            }

            value = SpreadSerializer.NormalizeLineEndings(value);
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(OwnerSheet, row, column, rowCount, columnCount, true, true, false, false, value, "\r\n", "\t", null, false, columnCountDefaultFit, true, false, false, false);
        }

        public override string ToString()
        {
            // Returning null keeps the property grid from showing any text next to the expandable
            // entry.
            return null;
        }

        // PROPERTIES
        internal NamedStyleCollection NamedStyles
        {
            get { return OwnerSheet.NamedStyles; }
        }

        /// <summary>
        /// Gets the sheet view.
        /// </summary>
        /// <remarks>
        /// This is the SheetView that owns this object.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public SheetView SheetView
        {
            get { return OwnerSheet; }
        }
    }

    #endregion

}
