using System.ComponentModel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents the column footer of the sheetView
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColumnFooter
    {
        /// <summary>
        /// Every property and clip method reads or writes state on this sheet view; the footer
        /// stores no style, size or row data of its own.
        /// </summary>
        internal SheetView sheetView;

        Cells cells;
        Columns columns;
        Rows rows;
        AlternatingRows alternating;

        internal ColumnFooter(SheetView sheetView)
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
                    // The final true flag targets the footer area. It has to match the area flags
                    // passed to _GetClip and _SetClip in this class.
                    cells = new Cells(sheetView, false, false, false, true);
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
                    columns = new Columns(sheetView, false, false, false, true);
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
                    rows = new Rows(sheetView, false, false, false, true);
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
                    alternating = new AlternatingRows(sheetView, false, false, false, true);
                }
                return alternating;
            }
        }
		
        /// <summary>
        /// Gets or sets the default style object for the column footer, including all rows and cells.
        /// </summary>
        /// <value>A StyleInfo object.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        NotifyParentProperty(true),
        Category("Appearance"),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnFooter.DefaultStyle")
        ]
        public StyleInfo DefaultStyle
        {
            get {
                return sheetView.ColumnFooterDefault;
            }
            set {
                sheetView.ColumnFooterDefault = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the style object for the default footer style.
        /// </summary>
        /// <value>The name of the style object.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnFooter.DefaultStyleName"),
        TypeConverter(typeof(StyleNameConverter))
        ]
        public string DefaultStyleName
        {
            get {
                if (sheetView.ColumnFooterStyleModel is INamedStyleSupport)
                {
                    // Index -1, -1 addresses the footer-wide default entry.
                    return ((INamedStyleSupport)sheetView.ColumnFooterStyleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }

            set {
                if (sheetView.ColumnFooterStyleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)sheetView.ColumnFooterStyleModel).SetDirectName(-1,-1,value);
                }
                // Rebuilds the cached footer default even when the style model has no name
                // support.
                sheetView.InitColumnFooterDefault();
            }
        }
		
        /// <summary>
        /// Gets or sets the height of the column footer row.
        /// </summary>
        [
        FpDescription("ColumnFooter.Height"),
        DefaultValue(22)
        ]
        public int Height
        {
            get { return sheetView.ColumnFooterHeight; }
            set { sheetView.ColumnFooterHeight = value; }
        }

        /// <summary>
        /// Gets or sets whether the column footer row is displayed.
        /// </summary>
        [
        FpDescription("ColumnFooter.Visible"),
        DefaultValue(false)
        ]
        public bool Visible
        {
            get { return sheetView.ColumnFooterVisible; }
            set { sheetView.ColumnFooterVisible = value; }
        }

        /// <summary>
        /// Gets or sets the number of column footer rows.
        /// </summary>
        [FpDescription("ColumnFooter.RowCount"),
        DefaultValue(1)]
        public int RowCount
        {
            get { return sheetView.ColumnFooterDataModel.RowCount; }
            set
            {
                // Assigning the current count returns before validation, so it never throws.
                if (sheetView.ColumnFooterDataModel.RowCount != value)
                {
                    // Accepted range is 0 to 256 inclusive; any other value throws
                    // ArgumentOutOfRangeException.
                    if ((0 <= value) && (value <= 256))
                    {
                        sheetView.ColumnFooterDataModel.RowCount = value;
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
            ISheetDataModel dataModel = this.sheetView.ColumnFooterDataModel;
            // An index of -1 means the full span. For example, row -1 with 2 footer rows reads
            // rows 0 to 1, whatever rowCount was passed.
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
                // A negative or oversized count is clamped to the rows remaining from row.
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
            // Formula text (false) for the footer area, with rows separated by CRLF and cells by
            // tab.
            return SpreadSerializer._GetClip(this.sheetView, row, column, rowCount, 
				columnCount, false, false, false, true,
                "\r\n", "\t",
				(string) null, false);
        }

        /// <summary>
        /// Gets the string representation of the values within the cell, row, column or sheet range,
        /// computed with parsing of expressions and linefeeds between cells.
        /// </summary>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel dataModel = this.sheetView.ColumnFooterDataModel;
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
				false, false, true, "\r\n", 
				"\t", (string) null, false);
        }


        /// <summary>
        /// Sets the string representation of the cell, row column or sheet range,
        /// computed with unparsing of expressions and linefeeds between cells.
        /// </summary>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool flag = false;
            ISheetDataModel dataModel = this.sheetView.ColumnFooterDataModel;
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
            // Records an unbounded row request before the count is replaced by the clamped value.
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
            SpreadSerializer._SetClip(this.sheetView, row, column, rowCount, columnCount, false, 
				false, false, true, value, "\r\n", 
				"\t", (string) null, flag, false, true);
        }


		
        /// <summary>
        /// Sets the string value of the value within the cell, row, column or sheet range,
        /// computed with parsing of expressions and linefeeds between cells.
        /// </summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool flag = false;
            ISheetDataModel dataModel = this.sheetView.ColumnFooterDataModel;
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
            SpreadSerializer._SetClip(this.sheetView, row, column, rowCount, columnCount, true, false, 
				false, true, value, "\r\n", 
				"\t", (string) null, flag, false, true);
        }
		
		/// <summary>
        /// Returns null.
        /// </summary>
        /// <returns>Always null.</returns>
        public override string ToString()
        {
            return null;
        }
		internal NamedStyleCollection NamedStyles { get { return sheetView.NamedStyles; } }
		
		/// <summary>
        /// Gets the aggregate value for the column.
        /// </summary>
        /// <param name="column">The index of the column to retrieve the aggregate value for</param>
        /// <returns>The aggregate value for the column. Returns null if no aggregates are being performed for the column.</returns>
		public object GetAggregateValue(int column)
		{
			// Indexing through the footer Columns collection yields the column object; its Index
			// is used as the data model column.
			Column col = this.Columns[column];
			
			// Aggregates exist only when the sheet's data model implements IAggregationSupport;
			// otherwise the result is always null.
			if (sheetView.DataModel is IAggregationSupport) 
			{
				IAggregationSupport aggModel = sheetView.DataModel as IAggregationSupport;
				// The row index -1 with count 1 is passed along with the column's own aggregation
				// type; a column set to None returns null.
				if (aggModel.GetAggregationType(col.Index) != AggregationType.None)
					return aggModel.GetAggregationResult(-1, col.Index, -1, 1, aggModel.GetAggregationType(col.Index), null);
			}
			
			return null;
		}
    }
}
