namespace FarPoint.Win.Spread
{

    /// <summary>
    /// Encapsulates the attributes of the column footer.
    /// </summary>
    /// <remarks>
    /// <para>This class provides access to the <see cref="Cells" />, <see cref="Columns" />, <see cref="Rows" />, and <see cref="AlternatingRows" /> properties, which toggle to or return the corresponding attributes of that footer.</para>
    /// <para>By default, footers are not displayed. To display a footer, set the <see cref="Visible" /> property to true or define a custom <see cref="DefaultStyle" /> for that footer.</para>
    /// </remarks>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ColumnFooter
    {
        /// <summary>
        /// Every member of this class reads or writes state through this sheet. The constructor
        /// never checks it for null, so a null owner fails only on first use.
        /// </summary>
        internal SheetView owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ColumnFooter" /> class with the specified owning <see cref="FarPoint.Win.Spread.SheetView" /> object.
        /// </summary>
        /// <param name="owningsheet">The <see cref="FarPoint.Win.Spread.SheetView" /> that is the owner of this <see cref="FarPoint.Win.Spread.ColumnFooter" />.</param>
        internal ColumnFooter(SheetView owningsheet)
        {
            this.owner = owningsheet;
        }

        private Cells _cells;

        /// <summary>
        /// Gets the collection of individual cells.
        /// </summary>
        /// <value>The <see cref="Cells" /> collection encapsulates the <see cref="Cell" /> objects of the corresponding <see cref="ColumnFooter" />.</value>
        /// <remarks>
        /// <para>The <see cref="Cells" /> object provides access to individual <see cref="Cell" /> objects in the spreadsheet. You can use these <see cref="Cell" /> objects to modify attributes of the corresponding cells. For example, you can use the <see cref="Cell.Text" /> property to modify the content of an individual cell. For information about the attributes of a cell, see the <see cref="Cell" /> class. For information about getting and setting the contents of a cell, see the <see cref="Cell.Text" /> property.</para>
        /// <para>For information about all of the properties available to set the appearance of cells, see the <see cref="Cells" /> class.</para>
        /// <para>To access a specific cell, specify its row and column index in the <see cref="Cells" /> collection. For example, the following C# code sets the text of the cell at row 3, column 1.</para>
        /// <example>
        /// <code>
        /// ralraNo1.ActiveSheet.ColumnFooter.Cells[3,1].Text = "Hello, World!";
        /// </code>
        /// </example>
        /// </remarks>
        /// <seealso cref="SheetView.Rows" />
        /// <seealso cref="SheetView.Columns" />
        /// <seealso cref="Cells.Item(int, int)" />
        [System.ComponentModel.Browsable(false)]
        public Cells Cells
        {
            get
            {
                if (_cells == null)
                {
                    // The collection is created on first access and then reused. The trailing true
                    // flag, shared by Columns, Rows and AlternatingRows, aims each collection at
                    // the column footer area and not at the sheet body.
                    _cells = new Cells(owner, false, false, false, true );
                }
                return _cells;
            }
        }

        private Columns _columns;

        /// <summary>
        /// Gets the collection of columns.
        /// </summary>
        /// <value>The <see cref="Columns" /> collection encapsulates the <see cref="Column" /> objects of the corresponding <see cref="ColumnFooter" />.</value>
        /// <remarks>
        /// <para>The <see cref="Columns" /> object provides access to individual <see cref="Column" /> objects in the spreadsheet. You can use these <see cref="Column" /> objects to modify attributes of the corresponding columns. For example, you can use the <see cref="Column.BackColor" /> property to modify the background color of an individual column. For information about the attributes of a column, see the <see cref="Column" /> class. For details about setting the appearance of columns, see the <see cref="Columns" /> class.</para>
        /// </remarks>
        [System.ComponentModel.Browsable( false )]
        public Columns Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new Columns(owner, false, false, false, true);
                }
                return _columns;
            }
        }

        private Rows _rows;

        /// <summary>
        /// Gets the individual rows.
        /// </summary>
        /// <value>The collection of <see cref="Row" /> objects, each of which encapsulates an individual row.</value>
        /// <remarks>
        /// <para>The <see cref="Rows" /> object provides access to individual <see cref="Row" /> objects in the spreadsheet. You can use these <see cref="Row" /> objects to modify attributes of the corresponding rows. For example, you can use the <see cref="Row.BackColor" /> property to modify the background color of an individual row. For information about the attributes of a row, see the <see cref="Row" /> class. For information about adding and removing rows, see the <see cref="Rows.Add(int, int)" /> method and the <see cref="Rows.Remove(int, int)" /> method. For information about setting the appearance of the rows, see the <see cref="Rows" /> class.</para>
        /// </remarks>
        [System.ComponentModel.Browsable( false )]
        public Rows Rows
        {
            get
            {
                if (_rows == null)
                {
                    _rows = new Rows(owner, false, false, false, true);
                }
                return _rows;
            }
        }

        private AlternatingRows _alternatingRows;

        /// <summary>
        /// Gets the collection of <see cref="FarPoint.Win.Spread.AlternatingRows" />.
        /// </summary>
        /// <remarks>
        /// <para>Alternating rows provide unique formatting for every nth row.</para>
        /// <para>If you use a background color for alternating row effects, you should use a color with which data can contrast. For example, if the data is color-coded using a color other than black, a black background color makes the color-coding difficult to see. A light color, such as white, in the alternating row provides a subtle, attractive background for the columns and does not compete with the data.</para>
        /// <para>You can use the same kind of formatting effect for columns. For information, see the <see cref="Columns.AlternatingColumns" /> property. </para>
        /// </remarks>
        [System.ComponentModel.Browsable( false )]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (_alternatingRows == null)
                {
                    _alternatingRows = new AlternatingRows( owner, false, false, false, true);
                }
                return _alternatingRows;
            }
        }

        /// <summary>
        /// Gets or sets the default <see cref="FarPoint.Win.Spread.StyleInfo" /> for the footer.
        /// </summary>
        /// <value>An object that specifies the display attributes of the footer.</value>
        /// <remarks>
        ///    <para>You can add extra column footers with the <see cref="FarPoint.Win.Spread.ColumnFooter.Cells" />, <see cref="FarPoint.Win.Spread.ColumnFooter.Columns" />, <see cref="FarPoint.Win.Spread.ColumnFooter.Rows" />, and <see cref="FarPoint.Win.Spread.ColumnFooter.AlternatingRows" /> properties. These properties, which apply individual styles to the footer, override the style in <see cref="FarPoint.Win.Spread.ColumnFooter.DefaultStyle" />.</para>
        ///    <para>The <see cref="FarPoint.Win.Spread.ColumnFooter.DefaultStyle" /> property is similar to the <see cref="FarPoint.Win.Spread.SheetView.DefaultStyle" /> property in that they both define the default style and are overridden by other properties. However, changes to the <see cref="FarPoint.Win.Spread.SheetView.DefaultStyle" /> property appear when sheet cells are added, refreshed, or scrolled. Changes to the <see cref="FarPoint.Win.Spread.ColumnFooter.DefaultStyle" /> property appear in footer cells when the cells are displayed and do not otherwise require data changes in the cells.</para>
        /// </remarks>
        /// <seealso cref="ColumnFooter" />
        /// <seealso cref="StyleInfo" />
        /// <seealso cref="SheetView.DefaultStyle" />
        /// <seealso cref="ColumnFooter.Cells" />
        /// <seealso cref="ColumnFooter.Columns" />
        /// <seealso cref="ColumnFooter.Rows" />
        /// <seealso cref="ColumnFooter.AlternatingRows" />
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [FpDescriptionAttribute("ColumnFooter.DefaultStyle")]
        public StyleInfo DefaultStyle
        {
            get
            {
                // The getter and the DefaultStyleRaw getter return the same object. The two
                // setters differ only in the flag they pass to ApplyColumnFooterStyle: false here
                // and true for the raw path.
                return owner.ColumnFooterDefault;
            }
            set
            {
                owner.ApplyColumnFooterStyle(value, false);
            }
        }

        internal StyleInfo DefaultStyleRaw
        {
            get
            {
                return owner.ColumnFooterDefault;
            }
            set
            {
                // The raw path passes true to ApplyColumnFooterStyle, where the public setter
                // passes false. The style read back is the same either way.
                owner.ApplyColumnFooterStyle(value, true);
            }
        }

        /// <summary>
        /// The default style is written only when no named style is set and the filter bar style is
        /// not locked. It is then written only if the style has its own settings or a parent other
        /// than the stock default style.
        /// </summary>
        private bool ShouldSerializeDefaultStyle()
        {
            if (owner.filterBarStyleLocked == true) return false;
            if (!(DefaultStyleName == string.Empty)) return false;
            // This copies the style so that clearing Parent below does not change the live footer
            // style. IsEmpty can then test only the footer's own settings.
            StyleInfo tmp = new StyleInfo(DefaultStyle);
            string parentname = tmp.Parent;
            tmp.Parent = null;
            // If the style has no parent, parentname is null and Equals throws a
            // NullReferenceException.
            return (!tmp.IsEmpty || !parentname.Equals(FarPoint.Win.Spread.DefaultStyleCollection.HeaderDefault.Name));
        }

        /// <summary>
        /// Gets or sets the default named style for the footer.
        /// </summary>
        /// <value>A string that contains the footer default named style.</value>
        /// <remarks>
        ///    <para>You can add extra column footers for every nth footer    with the <see cref="FarPoint.Win.Spread.ColumnFooter.Cells" />, <see cref="FarPoint.Win.Spread.ColumnFooter.Columns" />, <see cref="FarPoint.Win.Spread.ColumnFooter.Rows" />, and <see cref="FarPoint.Win.Spread.ColumnFooter.AlternatingRows" /> properties. These properties, which apply individual styles to the footer, override the style in <see cref="FarPoint.Win.Spread.ColumnFooter.DefaultStyleName" />.</para>
        /// </remarks>
        /// <seealso cref="ColumnFooter" />
        /// <seealso cref="StyleInfo" />
        /// <seealso cref="SheetView.DefaultStyle" />
        /// <seealso cref="ColumnFooter.Cells" />
        /// <seealso cref="ColumnFooter.Columns" />
        /// <seealso cref="ColumnFooter.Rows" />
        /// <seealso cref="ColumnFooter.AlternatingRows" />
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [System.ComponentModel.TypeConverterAttribute(typeof(FarPoint.Win.Spread.StyleNameConverter))]
        [FpDescriptionAttribute("ColumnFooter.DefaultStyleName")]
        public string DefaultStyleName
        {
            get
            {
                // Named styles exist only when the footer style model implements
                // INamedStyleSupport. Any other model reports an empty name and ignores writes.
                if ( owner.ColumnFooterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
                {
                    // The pair (-1, -1) addresses the whole footer and not a single cell.
                    return ((FarPoint.Win.Spread.Model.INamedStyleSupport) (owner.ColumnFooterStyleModel)).GetDirectName( -1, -1 );
                }
                return string.Empty;
            }
            set
            {
                if ( owner.ColumnFooterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
                {
                    ((FarPoint.Win.Spread.Model.INamedStyleSupport) owner.ColumnFooterStyleModel).SetDirectName( -1, -1, value );
                }
                // The style is rebound after every assignment, even when the model cannot store
                // names.
                owner.BindColumnFooterStyle();
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether the footer is displayed.
        /// </summary>
        /// <value><strong>True</strong> if the footer is displayed; otherwise, <strong>false</strong>. The default is false.</value>
        /// <remarks>
        ///   <para>Use the <b>Visible</b> property to set whether the footer is visible. If the footer is visible, you can use its properties to change how it is displayed.</para>
        /// <para>When the footer is visible, set the <see cref="RowCount" /> property to specify how many footers to display.</para>
        /// <para>The <see cref="Cells" />, <see cref="Rows" />, <see cref="Columns" />, and <see cref="AlternatingRows" /> properties are used to access attributes of the footer regions.</para>
        /// </remarks>
        /// <seealso cref="SheetView.ColumnFooter" />
        /// <seealso cref="RowCount" />
        [System.ComponentModel.DefaultValue(false)]
        [FpDescriptionAttribute("ColumnFooter.Visible")]
        public bool Visible
        {
            get
            {
                return owner.ColumnFooterVisible;
            }
            set
            {
                owner.ColumnFooterVisible = value;
            }

        }

        /// <summary>
        /// Gets the name of the footer.
        /// </summary>
        /// <value>A string that represents the name of the datamodel of the corresponding <see cref="ColumnFooter" />.</value>
        [FpDescriptionAttribute("ColumnFooter.Name")]
        public string Name
        {
            get
            {
                if ( owner.ColumnFooterDataModel is FarPoint.Win.Spread.Model.INameSupport)
                {
                    return ((FarPoint.Win.Spread.Model.INameSupport) owner.ColumnFooterDataModel).Name;
                }
                return string.Empty;
            }
            set
            {
                if ( owner.ColumnFooterDataModel is FarPoint.Win.Spread.Model.INameSupport)
                {
                    ((FarPoint.Win.Spread.Model.INameSupport) owner.ColumnFooterDataModel).Name = value;
                }
            }

        }

        /// <summary>
        /// The name is not written for a SubDefaultSheetDataModel. It is also not written for an
        /// aggregation model whose name was never set, so a generated name does not get persisted.
        /// </summary>
        private bool ShouldSerializeName()
        {
            if ( owner.ColumnFooterDataModel is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel)
            {
                return false;
            }
            else if ( owner.ColumnFooterDataModel is FarPoint.Win.Spread.Model.AggregationDataModel)
            {
                // The model is read again through the SheetView property. This works because
                // SheetView returns owner, so it is the same model as in the test above.
                FarPoint.Win.Spread.Model.AggregationDataModel agm = (FarPoint.Win.Spread.Model.AggregationDataModel) SheetView.ColumnFooterDataModel;
                if ( agm.nameUnset )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the attributes of the horizontal gridlines.
        /// </summary>
        /// <value>The attributes of the gridlines; for possible values, see <see cref="GridLine" />.</value>
        /// <remarks>
        ///    <para>The grid lines appear horizontal to the column; they are the horizontal edges of cells in a row. For example, the following illustration shows strong column headers. The horizontal gridlines appear at the bottom of the shading of the header.</para>
        ///    <para><img src="ColumnHeader_HorizontalGridLine.bmp" /></para>
        /// </remarks>
        /// <seealso cref="VerticalGridLine" />
        /// <seealso cref="RowFooter.VerticalGridLine" />
        /// <seealso cref="RowFooter.HorizontalGridLine" />
        [System.ComponentModel.Category("Appearance")]
        [FpDescriptionAttribute("ColumnHeader.HorizontalGridLine")]
        [System.ComponentModel.TypeConverter(typeof(global::GridLineConverter))]
        public GridLine HorizontalGridLine
        {
            get
            {
                return owner.ColumnFooterHorizontalGridLine;
            }
            set
            {
                owner.ColumnFooterHorizontalGridLine = value;
            }

        }

        /// <summary>
        /// Gets or sets the attributes of the vertical gridlines.
        /// </summary>
        /// <value>The attributes of the gridlines; for possible values, see <see cref="GridLine" />.</value>
        /// <remarks>
        ///    <para>In contrast to the <see cref="HorizontalGridLine" /> property, the grid line that the <b>VerticalGridLine</b> property manages appears vertical to the column. These are the vertical edges of column header cell. For example, the following illustration shows the strong column headers with vertical gridlines along the left and right portions of the shading.</para>
        ///    <para><img src="ColumnHeader_VerticalGridLine.bmp" /></para>
        /// </remarks>
        /// <seealso cref="HorizontalGridLine" />
        /// <seealso cref="RowHeader.HorizontalGridLine" />
        /// <seealso cref="RowHeader.VerticalGridLine" />
        [System.ComponentModel.Category("Appearance")]
        [FpDescriptionAttribute("ColumnHeader.VerticalGridLine")]
        [System.ComponentModel.TypeConverter(typeof(global::GridLineConverter))]
        public GridLine VerticalGridLine
        {
            get
            {
                return owner.ColumnFooterVerticalGridLine;
            }
            set
            {
                owner.ColumnFooterVerticalGridLine = value;
            }
        }

        /// <summary>
        /// A gridline is written only when it is not null and differs from the stock look. The
        /// stock look is Raised, LightGray, ControlLightLight highlight, ControlDark shadow and
        /// width -1.
        /// </summary>
        internal bool ShouldSerializeHorizontalGridLine()
        {
            GridLine gl = owner.ColumnFooterHorizontalGridLine;
            return ((gl != null) && (gl.Type != GridLineType.Raised ||
                                     gl.Color != System.Drawing.Color.LightGray ||
                                     gl.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
                                     gl.ShadowColor != System.Drawing.SystemColors.ControlDark ||
                                     gl.Width != -1));
        }

        internal bool ShouldSerializeVerticalGridLine()
        {
            GridLine gl = owner.ColumnFooterVerticalGridLine;
            return ((gl != null) && (gl.Type != GridLineType.Raised ||
                                     gl.Color != System.Drawing.Color.LightGray ||
                                     gl.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
                                     gl.ShadowColor != System.Drawing.SystemColors.ControlDark ||
                                     gl.Width != -1));
        }

        /// <summary>
        /// With a sheet skin applied, Visible is written only when it differs from the skin's
        /// ShowColumnHeader. Without one, it is written only when it is true, as DefaultValue(false) says.
        /// </summary>
        private bool ShouldSerializeVisible()
        {
            if ( owner.activeSkin != null )
            {
                return (Visible != owner.activeSkin.ShowColumnHeader);
            }
            else
            {
                return (Visible);
            }

        }

        private bool ShouldSerializeCells()
        {
            return (!owner.filterBarStyleLocked);
        }

        private bool ShouldSerializeColumns()
        {
            return (!owner.filterBarStyleLocked);
        }

        private bool ShouldSerializeRows()
        {
            return (!owner.filterBarStyleLocked);
        }

       /// <summary>
       /// Alternating rows are never written for a SubDefaultSheetStyleModel, whatever the filter
       /// bar lock state is.
       /// </summary>
       private bool ShouldSerializeAlternatingRows()
        {
            if ( owner.ColumnFooterStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel )
            {
                return false;
            }
            return (!owner.filterBarStyleLocked);
        }

        /// <summary>
        /// Gets or sets the number of rows for the currently defined datamodel of the footer.
        /// </summary>
        /// <value>An integer value of the number of rows for the currently defined <see cref="ColumnFooter" />.</value>
        /// <remarks>
        /// <para>Setting this value will add or remove rows from the footer.</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(1)]
        [FpDescriptionAttribute("ColumnFooter.RowCount")]
        public int RowCount
        {
            get
            {
                // A null data model reads as zero rows. The setter has no matching guard and
                // dereferences the model directly.
                if ( owner.ColumnFooterDataModel != null )
                {
                    return owner.ColumnFooterDataModel.RowCount;
                }
                return 0;
            }
            set
            {
                // An unchanged value returns early, so the range check runs only on a real change.
                // The allowed range is 0 to 256 inclusive.
                if ( owner.ColumnFooterDataModel.RowCount != value )
                {
                    if (0 <= value && value <= 256)
                    {
                        owner.ColumnFooterDataModel.RowCount = value;
                    }
                    else
                    {
                        throw new System.ArgumentOutOfRangeException("value", global::SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets clip data from a footer.
        /// </summary>
        /// <returns>A string representation of the data that is in the footer cells.</returns>
        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;
            // The row may be -1, meaning all footer rows. Any other value must be a valid row
            // index.
            if ((row < -1) || (model.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if ((column < -1) || (model.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // Row -1 means the whole footer. It becomes row 0 and every row is taken, so any
            // rowCount passed in is ignored.
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else
            {
                // trim the inputted parameters
                if ((rowCount <= -1) || (rowCount > (model.RowCount - row)))
                    rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                // trim the inputted parameters
                if ((columnCount <= -1) || (columnCount > (model.ColumnCount - column)))
                    columnCount = model.ColumnCount - column;
            }
            // Compared with GetClipValue, this call differs only in its first flag, which is false
            // here and true there. The trailing true in the flag group targets the column footer.
            // Rows are separated by CRLF and cells by tab.
            return FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeText(owner, row, column, rowCount, columnCount
                , false, false, false, true
                , "\r\n", "\t", null, false);
        }


        /// <summary>
        /// Sets the aggregation type of the specified cell.
        /// </summary>
        /// <param name="row">An integer value of the starting row index.</param>
        /// <param name="column">An integer value of the starting column index.</param>
        /// <param name="aggType">An <see cref="AggregationType" /> enumeration indicating the aggregation to apply at the specified index.</param>
        public void SetAggregationType(int row, int column, FarPoint.Win.Spread.Model.AggregationType aggType)
        {
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;
            // This checks for IAggregationSupport but then casts to AggregationDataModel. A model
            // that has the interface but not that class fails the cast.
            if ( model is FarPoint.Win.Spread.Model.IAggregationSupport )
            {
                ((FarPoint.Win.Spread.Model.AggregationDataModel) model).SetCellAggregationType( row, column, aggType );
            }
            else if ( model is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel )
            {
                ((FarPoint.Win.Spread.Model.SubDefaultSheetDataModel) model).SetAggregateFormula( row, column, aggType );
            }
        }


        /// <summary>
        /// Sets the formatting at the specified index.
        /// </summary>
        /// <param name="row">An integer value of the starting row index.</param>
        /// <param name="column">An integer value of the starting column index.</param>
        /// <param name="aggFormat">A string containing the type of formatting to apply in the specified <see cref="ColumnFooter" /> cells.</param>
        public void SetAggregationFormat(int row, int column, string aggFormat)
        {
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;
            if (model is FarPoint.Win.Spread.Model.IAggregationSupport)
            {
                ((FarPoint.Win.Spread.Model.AggregationDataModel)model).SetCellAggregationFormat(row, column, aggFormat);
            }
            else
            {
                var view = SheetView;
                if (view != null)
                {
                    var sheet = view.Worksheet;
                    // Without aggregation support, the format is written straight to the worksheet
                    // footer cell, and only when the workbook styles are flattened. In every other
                    // case the call does nothing.
                    if (sheet.Workbook.Styles.IsFlattenStyles)
                    {
                        sheet.ColumnFooter.Cells[row, column].NumberFormat = aggFormat;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the formatted string value from the specified column.
        /// </summary>
        ///<param name="row">An integer value of the starting row index. A row index of -1 indicates the footer.</param>
        /// <param name="column">An integer value of the starting column index.</param>
        /// <param name="rowCount">An integer value of the number of rows. </param>
        /// <param name="columnCount">An integer value of the number of columns.</param>
        /// <returns>A formatted string value from the specified column.</returns>
        /// <seealso cref="SetClipValue(int, int, int, int, string)" />
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;
            if ((row < -1) || (model.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if ((column < -1) || (model.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else
            {
                // trim the inputted parameters
                if ((rowCount <= -1) || (rowCount > (model.RowCount - row)))
                    rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                // trim the inputted parameters
                if ((columnCount <= -1) || (columnCount > (model.ColumnCount - column)))
                    columnCount = model.ColumnCount - column;
            }

            // This matches GetClip except that the first flag is true, which is the flag that
            // separates the formatted-value methods from the plain-text ones.
            return FarPoint.Win.Spread.Model.SpreadSerializer.ExportRangeText(owner, row, column, rowCount, columnCount
                                                                        , true, false, false, true
                                                                        , "\r\n", "\t", null, false);
        }

        /// <summary>
        /// Sets the data in the specified columns.
        /// </summary>
        /// <param name="column">An integer value of the starting column index.</param>
        /// <param name="row">An integer value of the starting row index. A row index of -1 indicates the footer.</param>
        /// <param name="rowCount">An integer value of the number of rows.</param>
        /// <param name="columnCount">An integer value of the number of columns.</param>
        /// <param name="value">A string value of the data that will be in the column.</param>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool reconstructRows = false;
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;

            // A null value returns before any index checks, so bad indexes pass unnoticed when
            // value is null.
            if (value == null)
                return;

            if ((row < -1) || (model.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if ((column < -1) || (model.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // The caller's original rowCount of -1 is recorded before the trimming below rewrites
            // it, and it is passed to the paste as reconstructRows.
            if (rowCount == -1)
                reconstructRows = true;

            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else
            {
                // trim the inputted parameters
                if ((rowCount <= -1) || (rowCount > (model.RowCount - row)))
                    rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                // trim the inputted parameters
                if ((columnCount <= -1) || (columnCount > (model.ColumnCount - column)))
                    columnCount = model.ColumnCount - column;
            }

            // Line endings are normalized so the text splits correctly on the CRLF row separator
            // used below.
            value = Model.SpreadSerializer.NormalizeLineEndings(value);
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(owner, row, column, rowCount, columnCount
                                                                  , false, false, false, true
                                                                  , value
                                                                  , "\r\n", "\t", null, reconstructRows, false, true, false, false, false);

        }

        /// <summary>
        /// Sets the formatted string value in the specified cells.
        /// </summary>
        /// <param name="row">An integer value of the starting row index. A row index of -1 indicates the footer.</param>
        /// <param name="column">An integer value of the starting column index.</param>
        /// <param name="value">A formatted string value of the data that will be in the cells.</param>
        /// <param name="rowCount">An integer value of the number of rows.</param>
        /// <param name="columnCount">An integer value of the number of columns.</param>
        /// <seealso cref="GetClipValue(int, int, int, int)" />
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool reconstructRows = false;
            FarPoint.Win.Spread.Model.ISheetDataModel model = owner.ColumnFooterDataModel;

            if (value == null)
                return;

            if ((row < -1) || (model.RowCount <= row))
            {
                throw new System.ArgumentOutOfRangeException("row", row, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if ((column < -1) || (model.ColumnCount <= column))
            {
                throw new System.ArgumentOutOfRangeException("column", column, string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // As in SetClip, a rowCount of -1 is recorded before trimming and passed on as
            // reconstructRows.
            if (rowCount == -1)
                reconstructRows = true;

            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else
            {
                // trim the inputted parameters
                if ((rowCount <= -1) || (rowCount > (model.RowCount - row)))
                    rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else
            {
                // trim the inputted parameters
                if ((columnCount <= -1) || (columnCount > (model.ColumnCount - column)))
                    columnCount = model.ColumnCount - column;
            }

            value = Model.SpreadSerializer.NormalizeLineEndings(value);
            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToModels(owner, row, column, rowCount, columnCount
                                                                  , true, false, false, true
                                                                  , value
                                                                  , "\r\n", "\t", null, reconstructRows, false, true, false, false, false);
        }

        /// <summary>
        /// Returns a String that represents the current <see cref="System.Object" />.
        /// </summary>
        /// <returns>Always null.</returns>
        public override string ToString()
        {
            // This returns null and not the type name, as the doc comment states.
            return null;
        }

        internal NamedStyleCollection NamedStyles
        {
            get
            {
                return owner.NamedStyles;
            }
        }

        /// <summary>
        /// Gets the <see cref="FarPoint.Win.Spread.SheetView" /> object that owns this <see cref="ColumnFooter" />.
        /// </summary>
        /// <value>The <see cref="FarPoint.Win.Spread.SheetView" /> that owns this <see cref="ColumnFooter" />, or null if the <see cref="ColumnFooter" /> is not currently owned by a <see cref="FarPoint.Win.Spread.SheetView" />.</value>
        [System.ComponentModel.Browsable( false )]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SheetView SheetView
        {
            get
            {
                return( owner );
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public GrapeCity.CalcEngine.RangeReference[] GetAllArrayFormula( out int length )
        {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = owner.ColumnFooterDataModel;
            // Only aggregation footers hold array formulas. For any other model, length is 0 and
            // the result is null.
            if ( dataModel is FarPoint.Win.Spread.Model.AggregationDataModel )
            {
                return ((FarPoint.Win.Spread.Model.AggregationDataModel)dataModel).footerSheet.GetAllArrayFormulaInSheet( out length );
            }
            length = 0;
            return null;
        }
    }

}
