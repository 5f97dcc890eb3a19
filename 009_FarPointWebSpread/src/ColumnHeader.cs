using System.ComponentModel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents the column header of the sheetview
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColumnHeader
    {
        /// <summary>
        /// Every property and clip method reads or writes state on this sheet view, so the header
        /// stores no style, size or row data of its own.
        /// </summary>
        internal SheetView sheetView;

        Cells cells;
        Columns columns;
        Rows rows;
        AlternatingRows alternating;

        internal ColumnHeader(SheetView sheetView)
        {
            this.sheetView = sheetView;
        }

        /// <summary>
        /// Returns a collection of Cell objects.
        /// </summary>
        /// <value>A Cell collection.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Cells Cells
        {
            get
            {
                if (cells == null)
                {
                    // The flag arguments select the column header area. The footer passes its own
                    // pattern to target the footer area. These flags must stay consistent with the
                    // ones passed to _GetClip and _SetClip below.
                    cells = new Cells(sheetView, false, true, false, false);
                }
                return cells;
            }
        }

        /// <summary>
        /// Returns a collection of Column objects.
        /// </summary>
        /// <value>A Column collection.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        /// Returns a collection of Row objects.
        /// </summary>
        /// <value>A Row collection.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        /// Returns a collection of AlternatingRows objects.
        /// </summary>
        /// <value>A AlternatingRows collection.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (alternating == null)
                {
                    alternating = new AlternatingRows(sheetView, false, true, false, false);
                }
                return alternating;
            }
        }
		
        /// <summary>
        /// Gets or sets the default style object for the column header, including all rows and cells.
        /// </summary>
        /// <value>A StyleInfo object.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        NotifyParentProperty(true),
        Category("Appearance"),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnHeader.DefaultStyle")
        ]
        public StyleInfo DefaultStyle
        {
            get { return sheetView.ColumnHeaderDefault; }
            set { sheetView.ColumnHeaderDefault = value; }
        }

        /// <summary>
        /// Gets or sets the name of the style object for the default header style.
        /// </summary>
        /// <value>The name of the style object.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnHeader.DefaultStyleName"),
        TypeConverter(typeof(StyleNameConverter))
        ]
        public string DefaultStyleName
        {
            get {
                if (sheetView.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    // Index -1, -1 addresses the default entry of the whole header, not a specific
                    // cell.
                    return ((INamedStyleSupport)sheetView.ColumnHeaderStyleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }

            set {
                if (sheetView.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)sheetView.ColumnHeaderStyleModel).SetDirectName(-1,-1,value);
                }
                // Rebuilds the cached header default after the name changes. It runs even if the
                // style model has no name support, so the cache is refreshed anyway.
                sheetView.InitColumnHeaderDefault();
            }
        }

        /// <summary>
        /// Gets or sets the automatic text the sheetview uses when copying style from neighboring columns. 
        /// When the user moves or creates a new column, the auto text value is copied to the new column.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("ColumnHeader.AutoText"),
        DefaultValue(HeaderAutoText.Letters)
        ]
        public HeaderAutoText AutoText
        {
            get { return sheetView.ColumnHeaderAutoText; }
            set { sheetView.ColumnHeaderAutoText = value; }
        }
		
        /// <summary>
        /// Gets or sets the index of the sheetview column to use when copying the AutoText style.
        /// </summary>
        /// <remarks>
        /// If this property is set to -1, the auto text is all letters or all numbers, based on the
        /// value of the AutoText property.
        /// </remarks>
        [
        Category("Appearance"),
        FpDescription("ColumnHeader.AutoTextIndex"),
        DefaultValue(-1)
        ]
        public int AutoTextIndex
        {
            get { return sheetView.ColumnHeaderAutoTextIndex; }
            set { sheetView.ColumnHeaderAutoTextIndex = value; }
        }

        /// <summary>
        /// Gets or sets the column index in the column header containing the cell with the AutoFilter flag set to True.
        /// Default AutoFilterIndex value=-1  specifies the AutoFilter applies to all columns in the header. After setting 
        /// the property ,specific column-oriented appearance attribute  changes only affects the specified column.
        /// </summary>
        [
        Category("Appearance"),
        FpDescription("ColumnHeader.AutoFilterIndex"),
        DefaultValue(-1)
        ]
        public int AutoFilterIndex
        {
            get { return sheetView.ColumnHeaderAutoFilterIndex; }
            set { sheetView.ColumnHeaderAutoFilterIndex = value; }
        }

        /// <summary>
        /// Gets or sets the height of the column header row.
        /// </summary>
        [
        FpDescription("ColumnHeader.Height"),
        DefaultValue(22)
        ]
        public int Height
        {
            get { return sheetView.ColumnHeaderHeight; }
            set { sheetView.ColumnHeaderHeight = value; }
        }

        /// <summary>
        /// Gets or sets whether the column header row is displayed. 
        /// </summary>
        [
        FpDescription("ColumnHeader.Visible"),
        DefaultValue(true)
        ]
        public bool Visible
        {
            get { return sheetView.ColumnHeaderVisible; }
            set { sheetView.ColumnHeaderVisible = value; }
        }
		
        /// <summary>
        /// Gets or sets the number of column header rows.
        /// </summary>
        [FpDescription("ColumnHeader.RowCount"),
        DefaultValue(1)]
        public int RowCount
        {
            get { return sheetView.ColumnHeaderDataModel.RowCount; }
            set
            {
                // Assigning the current count returns before the range check, so it never throws.
                if (sheetView.ColumnHeaderDataModel.RowCount != value)
                {
                    // Accepted range is 0 to 256 inclusive; any other value throws
                    // ArgumentOutOfRangeException.
                    if ((0 <= value) && (value <= 256))
                    {
                        sheetView.ColumnHeaderDataModel.RowCount = value;
                    }
                    else
                    {
                        throw (new System.ArgumentOutOfRangeException("value", "Value was out of the range: 0 to 256."));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the string representation of the cell, row, column or sheet range,
        /// computed with unparsing of expressions and linefeeds between cells.
        /// </summary>
        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel dataModel = this.sheetView.ColumnHeaderDataModel;
            // An index of -1 means the whole row or column span, and is expanded below. Every
            // other index must be inside the header model.
            if ((row < -1) || (dataModel.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", (object)row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1).ToString() + ").");
            }
            if ((column < -1) || (dataModel.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", (object)column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1).ToString() + ").");
            }
            if (row == -1)
            {
                row = 0;
                // When row is -1, the given rowCount is ignored and the whole header is used.
                rowCount = dataModel.RowCount;
            }
            else if ((rowCount <= -1) || (rowCount > (dataModel.RowCount - row)))
            {
                // A negative count, or one that runs past the end, is clamped to the rows that
                // remain. For example, with 3 rows, row 1 and rowCount 10 give rowCount 2.
                rowCount = (dataModel.RowCount - row);
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else if ((columnCount <= -1) || (columnCount > (dataModel.ColumnCount - column)))
            {
                columnCount = (dataModel.ColumnCount - column);
            }
            // The first flag chooses formulas (false) or values (true). Rows are separated by CRLF
            // and cells by tab.
            return SpreadSerializer._GetClip(this.sheetView, row, column, rowCount, columnCount, 
				false, false, true, false,
                "\r\n", "\t", 
				(string) null, false);
        }

        /// <summary>
        /// Gets the string representation of the values within the cell, row, column or sheet range,
        /// computed with parsing of expressions and linefeeds between cells.
        /// </summary>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel dataModel = this.sheetView.ColumnHeaderDataModel;
            if ((row < -1) || (dataModel.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", (object)row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1).ToString() + ").");
            }
            if ((column < -1) || (dataModel.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", (object)column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1).ToString() + ").");
            }
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else if ((rowCount <= -1) || (rowCount > (dataModel.RowCount - row)))
            {
                rowCount = (dataModel.RowCount - row);
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else if ((columnCount <= -1) || (columnCount > (dataModel.ColumnCount - column)))
            {
                columnCount = (dataModel.ColumnCount - column);
            }
            return SpreadSerializer._GetClip(this.sheetView, row, column, rowCount, columnCount, true, 
				false, true, false, "\r\n", 
				"\t", (string) null, false);
        }


        /// <summary>
        /// Sets the string representation of the cell, row column or sheet range,
        /// computed with unparsing of expressions and linefeeds between cells.
        /// </summary>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool flag = false;
            ISheetDataModel dataModel = this.sheetView.ColumnHeaderDataModel;
            if (value == null)
            {
                return;
            }
            if ((row < -1) || (dataModel.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", (object)row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1).ToString() + ").");
            }
            if ((column < -1) || (dataModel.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", (object)column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1).ToString() + ").");
            }
            // Saved before clamping: it records that the caller asked for an unbounded row count,
            // and is passed on to _SetClip.
            if (rowCount == -1)
            {
                flag = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else if ((rowCount <= -1) || (rowCount > (dataModel.RowCount - row)))
            {
                rowCount = (dataModel.RowCount - row);
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else if ((columnCount <= -1) || (columnCount > (dataModel.ColumnCount - column)))
            {
                columnCount = (dataModel.ColumnCount - column);
            }

            // normalize the line breaks in the value text to "\r\n"
            if (value.IndexOf("\r\n") == -1)
            {
                value = value.Replace("\r", "\r\n");
            }
            if (value.IndexOf("\r\n") == -1)
            {
                value = value.Replace("\n", "\r\n");
            }
            // Same layout as GetClip, so text returned by GetClip can be pasted back into the same
            // range.
            SpreadSerializer._SetClip(this.sheetView, row, column, rowCount, columnCount, 
				false, false, true, false, value,
					"\r\n", "\t", 
					(string) null, flag, false, true);
        }


		
        /// <summary>
        /// Sets the string value of the value within the cell, row, column or sheet range,
        /// computed with parsing of expressions and linefeeds between cells.
        /// </summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool flag = false;
            ISheetDataModel dataModel = this.sheetView.ColumnHeaderDataModel;
            if (value == null)
            {
                return;
            }
            if ((row < -1) || (dataModel.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", (object)row, "Invalid row index specified (must be between -1 and " + (dataModel.RowCount - 1).ToString() + ").");
            }
            if ((column < -1) || (dataModel.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", (object)column, "Invalid column index specified (must be between -1 and " + (dataModel.ColumnCount - 1).ToString() + ").");
            }
            if (rowCount == -1)
            {
                flag = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = dataModel.RowCount;
            }
            else if ((rowCount <= -1) || (rowCount > (dataModel.RowCount - row)))
            {
                rowCount = (dataModel.RowCount - row);
            }
            if (column == -1)
            {
                column = 0;
                columnCount = dataModel.ColumnCount;
            }
            else if ((columnCount <= -1) || (columnCount > (dataModel.ColumnCount - column)))
            {
                columnCount = (dataModel.ColumnCount - column);
            }
            // normalize the line breaks in the value text to "\r\n"
            if (value.IndexOf("\r\n") == -1)
            {
                value = value.Replace("\r", "\r\n");
            }
            if (value.IndexOf("\r\n") == -1)
            {
                value = value.Replace("\n", "\r\n");
            }
            SpreadSerializer._SetClip(this.sheetView, row, column, rowCount, columnCount, true, 
				false, true, false, value, "\r\n", 
				"\t", (string) null, flag, false, true);
        }
		
		/// <summary>
        /// Returns null.
        /// </summary>
        /// <returns>Always null.</returns>
        public override string ToString()
        {
            // Returns null, which property grids show as empty for this expandable object.
            return null;
        }

		internal NamedStyleCollection NamedStyles { get { return sheetView.NamedStyles; } }
    }
}
