using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
    public partial class SheetView
        : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        private void StoreColumnSortIndicator(int a, bool b)
        {
            columnIndexBackup[a] = b;
        }

        /// <summary>
        /// Sets a value indicating whether to display the column sort indicator for one column or for all columns.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="showIndicator">A value indicating whether the column sort indicator is displayed.</param>
        /// <remarks>
        /// <para>Typically, when a user clicks one of the column headers, <see cref="SheetView"/> sorts the rows within the sheet and displays a sort symbol on the column header. For ascending order, the symbol is an up-arrow; for descending order, it is a down-arrow. You can use this method to turn the display of the column sort indicator on and off. For example to remove the sort indicator from every column, set column to -1 and showIndicator to false.</para>
        /// </remarks>
        public void SetColumnShowSortIndicator(int column, bool showIndicator)
        {
            // A column inside the sheet is stored directly; -1 applies the setting to every
            // column; any other value is ignored.
            if (0 <= column && column < this.ColumnCount)
            {
                this.StoreColumnSortIndicator(column, showIndicator);
                return;
            }

            if (-1 == column)
            {
                this.SetColumnShowSortIndicator(-1, -1, showIndicator);
            }
        }

        /// <summary>
        /// Sets a value indicating whether to display the column sort indicator for one column or for all columns.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="count">The number of columns.</param>
        /// <param name="showIndicator">A value indicating whether the column sort indicator is displayed.</param>
        /// <remarks>
        /// <para>Typically, when a user clicks one of the column headers, <see cref="SheetView"/> sorts the rows within the sheet and displays a sort symbol on the column header. For ascending order, the symbol is an up-arrow; for descending order, it is a down-arrow. You can use this method to turn the display of the column sort indicator on and off. For example to remove the sort indicator from every column, set column to -1, count to -1, and showIndicator to false.</para>
        /// </remarks>
        public void SetColumnShowSortIndicator(int column, int count, bool showIndicator)
        {
            int actualColumnCount = this.ColumnCount;

            // A column of -1 means every column, and the count passed in is replaced by
            // ColumnCount.
            if (column == -1)
            {
                column = 0;
                count = this.ColumnCount;
            }
            else if (column < 0)
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex7"), column, (actualColumnCount - 1).ToString()));
            }

            // Each column goes through the single-column overload, which ignores indexes at or
            // past ColumnCount, so a count that runs past the end does nothing for those columns.
            // A count of zero or less sets nothing.
            for (int i = column; i < column + count; i++)
            {
                this.SetColumnShowSortIndicator(i, showIndicator);
            }
        }

        /// <summary>
        /// Gets or sets the index into the header cell that the control bound to as the auto filter criteria.
        /// </summary>
        [
        Browsable(false), 
        DefaultValue(-1), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("SheetView.ColumnHeaderAutoFilterIndex")
        ]
        public int ColumnHeaderAutoFilterIndex
        {
            get
            {
                // When the row axis model supports auto-filter indexes, it holds the value and the
                // local field is used only as a fallback.
                if (rowAxisModel2 is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                {
                    return ((FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)rowAxisModel2).GetAutoFilterIndex(-1);
                }
                return autoFilterIndex;
            }
            set
            {
                // Accepted values run from -1 up to one less than the header row count; values
                // outside that range, or any value set while no header model exists, are dropped
                // without an error.
                if (columnHeaderModel != null && -1 <= value && value < columnHeaderModel.RowCount)
                {
                    autoFilterIndex = value;
                    UpdatePropArray("ColumnHeaderAutoFilterIndex", ColumnHeaderAutoFilterIndex);
                    // The property change event is raised here only when the axis model does not
                    // hold the index itself.
                    if (rowAxisModel2 is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                    {
                        ((FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)rowAxisModel2).SetAutoFilterIndex(-1, value);
                    }
                    else
                    {
                        FirePropertyChanged("ColumnHeaderAutoFilterIndex");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sheet can collapse and expand groups between cells.
        /// </summary>
        [
        FpDescription("SheetView.AllowGroup"),
        DefaultValue(false),
        Category("Behavior")
        ]
        public bool AllowGroup
        {
            get
            {
                // Grouping is always reported as off while the sheet has a parent.
                if (this.Parent != null)
                {
                    return false;
                }
                return this.allowGroup;
            }
            set
            {
                this.allowGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the collection of left column groups on the sheet.
        /// </summary>
        [
        FpDescription("SheetView.GroupInfos"),
        TypeConverter(typeof(TypeConverter)),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public GroupInfoCollection GroupInfos
        {
            get
            {
                return this.groupInfos;
            }
            set
            {
                // The change handler is moved from the old collection to the new one, so the sheet
                // is never subscribed twice and never keeps listening to a collection it no longer
                // uses.
                if (this.groupInfos != null)
                {
                    this.groupInfos.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                }
                this.groupInfos = value;
                if (this.groupInfos != null)
                {
                    this.groupInfos.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a group bar appears at the bottom of the sheet.
        /// </summary>
        [
        Browsable(false),
        FpDescription("SheetView.GroupBarVisible"),
        DefaultValue(false),
        EditorBrowsable(EditorBrowsableState.Never),
        ]
        public bool GroupBarVisible
        {
            get
            {
                if (Parent != null)
                {
                    return false;
                }
                return this.GroupBarInfo.Visible;
            }
            set
            {
                if (this.MoveOptions != value)
                {
                    this.MoveOptions = value;
                    FirePropertyChanged("GroupBarVisible");
                }
                this.GroupBarInfo.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the totals, average, or other summary rows for the group cells.
        /// </summary>
        [
        FpDescription("SheetView.GroupFooterVisible"),
        DefaultValue(false)
        ]
        public bool GroupFooterVisible
        {
            get
            {
                if (this.Parent != null)
                {
                    return false;
                }
                // A data model with group footer support owns the setting; the local field is used
                // only when it does not have that support.
                FarPoint.Win.Spread.Model.IGroupFooterSupport gfmodel = this.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                if (gfmodel != null)
                {
                    return gfmodel.GroupFooterVisible;
                }
                return this.groupFooterVisible;
            }
            set
            {
                if (this.GroupFooterVisible != value)
                {
                    FarPoint.Win.Spread.Model.IGroupFooterSupport gfmodel = this.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                    if (gfmodel != null)
                    {
                        // This cast assumes any model with group footer support is a
                        // GroupDataModel; when turning footers on, the sheet's footer becomes the
                        // model's default footer first.
                        if (value == true && this.groupFooters != ((gfmodel as FarPoint.Win.Spread.Model.GroupDataModel).DefaultGroupFooter))
                        {
                            (gfmodel as FarPoint.Win.Spread.Model.GroupDataModel).DefaultGroupFooter = this.groupFooters;
                        }
                        gfmodel.GroupFooterVisible = value;
                    }
                    else
                    {
                        this.groupFooterVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the height, in pixels, of the group bar.
        /// </summary>
        [
        Browsable(false),
        FpDescription("SheetView.GroupBarHeight"),
        DefaultValue(40),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public int GroupBarHeight
        {
            get
            {
                return this.GroupBarInfo.Height;
            }
            set
            {
                if (this.defaultRowCount != value)
                {
                    this.defaultRowCount = value;
                    FirePropertyChanged("GroupBarHeight");
                }
                this.GroupBarInfo.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum simultaneous group levels available.
        /// </summary>
        /// <remarks>
        /// This property sets the maximum number of level groups that the user can use to collapse and expand rows.
        /// Values that are not greater than zero are ignored.
        /// </remarks>
        [
        FpDescription("SheetView.GroupMaximumLevel"),
        DefaultValue(4)
        ]
        public int GroupMaximumLevel
        {
            get
            {
                return this.defaultGroupLevel;
            }
            set
            {
                // Zero and negative values leave the level unchanged, but the change event is
                // raised either way.
                if (value > 0)
                {
                    defaultGroupLevel = value;
                }
                FirePropertyChanged("GroupMaximumLevel");
            }
        }

        /// <summary>
        /// Gets or sets the number of pixels displayed between the group bar region and the group cell bar control elements.
        /// </summary>
        [
        FpDescription("SheetView.GroupVerticalIndent"),
        DefaultValue(10),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public int GroupVerticalIndent
        {
            get
            {
                return this.GroupBarInfo.GroupVerticalIndent;
            }
            set
            {
                this.defaultColumnCount = value;
                this.GroupBarInfo.GroupVerticalIndent = value;
                FirePropertyChanged("GroupVerticalIndent");
            }
        }

        /// <summary>
        /// Gets or sets the color used to paint in the background.
        /// </summary>
        [
        FpDescription("SheetView.GroupBarBackColor"),
        DefaultValue(typeof(Color), "AntiqueWhite"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Color GroupBarBackColor
        {
            get
            {
                return GroupBarInfo.BackColor;
            }
            set
            {
                defaultChartBackColor = value;
                GroupBarInfo.BackColor = value;
                FirePropertyChanged("GroupBarBackColor");
            }
        }

        //<summary>
        //Gets or sets the style used to present and control horizontal group ranges.
        //</summary>
        [
        FpDescription("SheetView.RangeGroupButtonStyle"),
        DefaultValue(RangeGroupButtonStyle.System),
        Category("Appearance"),
        ]
        public RangeGroupButtonStyle RangeGroupButtonStyle
        {
            get { return this.rangeGroupButtonStyle; }
            set
            {
                if (this.rangeGroupButtonStyle != value)
                {
                    this.rangeGroupButtonStyle = value;
                    this.RefreshViewsOnLayout();
                    this.FirePropertyChanged("RangeGroupButtonStyle");
                }
            }
        }

        ///<summary>
        ///Gets or sets the background color of the horizontal group bar.
        ///</summary>	
        [
        FpDescription("SheetView.RangeGroupBackgroundColor"),
        DefaultValue(typeof(Color), "Control"),
        Category("Appearance"),
        ]
        public Color RangeGroupBackgroundColor
        {
            get { return this.rangeGroupBackgroundColor; }
            set
            {
                if (value != this.rangeGroupBackgroundColor)
                {
                    this.rangeGroupBackgroundColor = value;
                    this.RefreshViewsOnLayout();
                    this.FirePropertyChanged("RangeGroupBackgroundColor");
                }
            }
        }
        ///<summary>
        ///Gets or sets a value that specifies whether the summary should be displayed in a group row below the group.
        ///</summary>
        [
        FpDescription("SheetView.RangeGroupSummaryRowBelow"),
        Category("Appearance"),
        DefaultValue(true)
        ]
        public bool RangeGroupSummaryRowBelow
        {
            get
            {
                return rangeGroupModel is IRangeGroupSummary ? (rangeGroupModel as IRangeGroupSummary).SummaryBelow : true;
            }
            set
            {
                IRangeGroupSummary info = rangeGroupModel as IRangeGroupSummary;
                if (info != null && info.SummaryBelow != value)
                {
                    info.SummaryBelow = value;
                    this.RefreshViewsOnLayout();
                    this.FirePropertyChanged("RangeGroupSummaryRowBelow");
                }
            }
        }
        
        ///<summary>
        ///Gets or sets a value that specifies whether the summary should be displayed in a group column to the right of the group.
        ///</summary>
        [
        FpDescription("SheetView.RangeGroupSummaryColumnRight"),
        Category("Appearance"),
        DefaultValue(true)
        ]
        public bool RangeGroupSummaryColumnRight
        {
            get
            {
                return rangeGroupModel is IRangeGroupSummary ? (rangeGroupModel as IRangeGroupSummary).SummaryRight : true;
            }
            set
            {
                IRangeGroupSummary info = rangeGroupModel as IRangeGroupSummary;
                if (info != null && info.SummaryRight != value)
                {
                    info.SummaryRight = value;
                    this.RefreshViewsOnLayout();
                    this.FirePropertyChanged("RangeGroupSummaryColumnRight");
                }
            }
        }

        // Returns the cell in the active row and the active column. 
        /// <summary>
        /// Returns the cell in the active row and the active column. 
        /// </summary>
        /// <value>An object representing the active <see cref="SheetView"/> object cell. </value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public Cell ActiveCell
        {
            get
            {
                // Returns null when the active row or column lies outside the sheet, for example
                // after rows have been removed.
                if (activeRow < 0 || activeRow >= this.RowCount || activeColumn < 0 || activeColumn >= this.ColumnCount)
                {
                    return null;
                }
                return this.Cells[activeRow, activeColumn];
            }
        }

        // Gets the active column. 
        /// <summary>
        /// Gets the active column. 
        /// </summary>
        /// <value>An object representing the the entire <see cref="SheetView"/> object column that contains the active cell. </value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public Column ActiveColumn
        {
            get
            {
                // Returns null when the sheet has no columns, so the index is never used on an
                // empty collection.
                if (!IsColumnVisibleAvailable || this.ColumnCount == 0)
                    return null;
                return this.Columns[activeColumn];
            }
        }

        // Gets the active row. 
        /// <summary>
        /// Gets the active row. 
        /// </summary>
        /// <value>An object representing the the entire <see cref="SheetView"/> object row that contains the active cell. </value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public Row ActiveRow
        {
            get
            {
                if (!IsRowVisibleAvailable || RowCount == 0)
                    return null;
                return this.Rows[activeRow];
            }
        }

        /// <summary>
        /// Gets an array of cell ranges representing the selected cells.
        /// </summary>
        /// <returns>Returns an array of cell ranges that can be used with the RalraNo.GetClipContent method.</returns>
        public FarPoint.Win.Spread.Model.CellRange[] GetSelections()
        {
            // With no selection model the method returns the shared empty array instead of null.
            if (selectionModel == null)
                return GrapeCity.CalcEngine.EmptyArray<FarPoint.Win.Spread.Model.CellRange>.Instance;

            if (selectionModel is IDisjointSelections)
            {
                // Ranges can point past the current data when rows or columns were removed after
                // the selection was made, so each invalid range is clamped to the sheet.
                FarPoint.Win.Spread.Model.CellRange[] ar = ((IDisjointSelections)selectionModel).GetSelections(RowCount, ColumnCount);
                // check to make sure the selections are valid
                FarPoint.Win.Spread.Model.CellRange[] range = null;
                int count = 0;
                int i = 0;

                int rows = RowCount;
                int cols = ColumnCount;
                for (i = 0; i < ar.Length; i++)
                {
                    if (!ar[i].IsValidRange(this))
                    {
                        // the selection ranges could be invalid because data has been removed since the range was created
                        // (can happen with default data selection timing since the selection is not removed at idle)
                        int newRow = 0;
                        // A negative start is kept as -1, which means the whole axis. A start past
                        // the end is moved to the last row, so row 120 on a 100-row sheet becomes
                        // 99 with a count of 1.
                        if (0 <= ar[i].Row && ar[i].Row < rows)
                            newRow = ar[i].Row;
                        else if (ar[i].Row < 0)
                            newRow = -1;
                        else
                            newRow = rows - 1;

                        int newCol = 0;
                        if (0 <= ar[i].Column && ar[i].Column < cols)
                            newCol = ar[i].Column;
                        else if (ar[i].Column < 0)
                            newCol = -1;
                        else
                            newCol = cols - 1;

                        int rowcount;
                        // A count is kept only when start plus count stays below the sheet size;
                        // otherwise it is cut to the rows that remain after the start.
                        if (newRow == -1)
                            rowcount = -1;
                        else if (newRow + ar[i].RowCount < rows)
                            rowcount = ar[i].RowCount;
                        else
                            rowcount = rows - newRow;

                        int colcount;
                        if (newCol == -1)
                            colcount = -1;
                        else if (newCol + ar[i].ColumnCount < cols)
                            colcount = ar[i].ColumnCount;
                        else
                            colcount = cols - newCol;

                        ar[i] = new FarPoint.Win.Spread.Model.CellRange(newRow, newCol, rowcount, colcount);  
                    }
                }

                // now move null ranges to the end
                range = new FarPoint.Win.Spread.Model.CellRange[ar.Length - count];
                count = 0;
                for (i = 0; i < ar.Length; i++)
                {
                    if (ar[i] != null)
                    {
                        range[count] = ar[i];
                        count++;
                    }
                }

                return range;
            }

            // A selection model without disjoint selection support gives an empty array.
            return new FarPoint.Win.Spread.Model.CellRange[0];
        }

        /// <summary>
        /// Gets a two-dimensional array of values in the specified range of cells.
        /// </summary>
        /// <param name="row">Zero-based starting row.</param>
        /// <param name="column">Zero-based starting column.</param>
        /// <param name="rowCount">Number of rows to retrieve.</param>
        /// <param name="columnCount">Number of columns to retrieve.</param>
        /// <returns>An array containing the cell values.</returns>
        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            if (dataModel is FarPoint.Win.Spread.Model.IArraySupport)
            {
                return ((FarPoint.Win.Spread.Model.IArraySupport)dataModel).GetArray(row, column, rowCount, columnCount);
            }
            return new object[0, 0];
        }

        /// <summary>
        /// Turns a -1 row or column, meaning a whole axis, into a start of 0 and a count equal to
        /// the sheet's row or column count. A range with both starts zero or more is returned as
        /// is. For example, (-1, 2, 5, 3) on a sheet with 100 rows becomes (0, 2, 100, 3).
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange NormalizeCellRange(FarPoint.Win.Spread.Model.CellRange range)
        {
            // this method will transform a possbily -1 range to a fully specified
            // range (suitable for calls to an interface method)

            int col = range.Column;
            int row = range.Row;
            // A negative start other than -1 keeps its own start and the count given in the range.
            if (col >= 0 && row >= 0)
                return range;

            int rows = -1;
            if (row == -1)
            {
                row = 0;
                rows = this.RowCount;
            }
            else
            {
                rows = range.RowCount;
            }

            int columns = -1;
            if (col == -1)
            {
                col = 0;
                columns = this.ColumnCount;
            }
            else
            {
                columns = range.ColumnCount;
            }

            return new FarPoint.Win.Spread.Model.CellRange(row, col, rows, columns);
        }


        /// <summary>
        /// Assigns cell values to the specified range of cells.
        /// </summary>
        /// <param name="row">The zero-based starting row of the range to set.</param>
        /// <param name="column">The zero-based starting column of the range to set.</param>
        /// <param name="value">The values to set.</param>
        /// <remarks>The first dimension of value array is a row index and the second dimension is a column index up to the upper bounds of the sheet.</remarks>
        public void SetArray(int row, int column, object[,] value)
        {
            // similar to what we have in SheetView.GetArray..
            if (dataModel is FarPoint.Win.Spread.Model.IArraySupport)
            {
                ((FarPoint.Win.Spread.Model.IArraySupport)dataModel).SetArray(row, column, value);
            }
            // else not supported, ignore
        }

        /// <summary>
        /// Gets the number of non empty rows in the sheet (the number of rows that contain data.)
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public int NonEmptyRowCount
        {
            get
            {
                // When the row axis is mapped and the model can list its non-empty rows, the count
                // is the highest view row that holds data, plus one.
                if (rowAxisState != null && rowAxisState.Capacity > 0 && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)
                {
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 eh = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)dataModel;
                    int viewmax = -1;
                    int iter = -1;
                    // The walk starts at -1, and -1 returned from the enumerator ends it. With
                    // data only in model rows that map to view rows 2 and 9, the result is 10.
                    do
                    {
                        viewmax = Math.Max(GetViewRowFromModelRow(iter), viewmax);
                        iter = eh.NextNonEmptyRow(iter);
                    } while (iter != -1);

                    return viewmax + 1;
                }

                // Without the mapping or enumeration support, the count comes straight from the
                // model, without mapping rows to view positions.
                return GetNonEmptyRowCountFromModel();
            }
        }

        internal int GetNonEmptyRowCountFromModel()
        {
            if (dataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
            {
                return ((FarPoint.Win.Spread.Model.INonEmptyCells)dataModel).NonEmptyRowCount;
            }
            else
            {
                // A model without non-empty tracking reports its full row count; with no data
                // model at all the result is -1.
                if (dataModel != null)
                    return dataModel.RowCount;
                return -1;
            }
        }

        /// <summary>
        /// Gets the number of non empty columns in the sheet (the number of columns that contain data.)
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public int NonEmptyColumnCount
        {
            get
            {
                // This works the same way as NonEmptyRowCount: the highest view column of the row
                // -1 enumeration, plus one.
                if (columnAxisState != null && columnAxisState.Capacity > 0 && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)
                {
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 eh = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)dataModel;
                    int viewmax = -1;
                    int iter = -1;
                    do
                    {
                        viewmax = Math.Max(GetViewColumnFromModelColumn(iter), viewmax);
                        iter = eh.NextNonEmptyColumnInRow(-1, iter);
                    } while (iter != -1);

                    return viewmax + 1;
                }
                return GetNonEmptyColumnCountFromModel();
            }
        }

        internal int GetNonEmptyColumnCountFromModel()
        {
            if (dataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
            {
                return ((FarPoint.Win.Spread.Model.INonEmptyCells)dataModel).NonEmptyColumnCount;
            }
            else
            {
                // A model without non-empty tracking reports its full column count; with no data
                // model the result is -1.
                if (dataModel != null)
                    return dataModel.ColumnCount;
                return -1;
            }
        }

        /// <summary>
        /// Specifies if the specified row in the sheet contains selected cells.
        /// </summary>
        /// <param name="row">The view based index of a row.</param>
        /// <returns>Returns true if the specified row in the sheet contains selected cells; otherwise, false.</returns>
        public bool IsAnyCellInRowSelected(int row)
        {
            return selectionModel != null && selectionModel.IsAnyCellInRowSelected(row);
        }

        /// <summary>
        /// Specifies if the specified column in the sheet contains selected cells.
        /// </summary>
        /// <param name="column">The view based index of a column.</param>
        /// <returns>Returns true if the specified column in the sheet contains selected cells; otherwise, false.</returns>
        public bool IsAnyCellInColumnSelected(int column)
        {
            return selectionModel != null && selectionModel.IsAnyCellInColumnSelected(column);
        }

        /// <summary>
        /// Specifies if the specified cell is selected.
        /// </summary>
        /// <param name="row">The view based index of a row.</param>
        /// <param name="column">The view based index of a column.</param>
        /// <returns>Returns true if the specified cell is selected; otherwise, false.</returns>
        public bool IsSelected(int row, int column)
        {
            return selectionModel != null && selectionModel.IsSelected(row, column);
        }

        /// <summary>
        /// Specifies multiple selection is allowed.
        /// </summary>
        [
        FpDescription("SheetView.SelectionPolicy")
        ]
        public SelectionPolicy SelectionPolicy
        {
            get
            {
                return selectionModel != null ? selectionModel.SelectionPolicy : SelectionPolicy.Range;
            }
            set
            {
                // The changing event is raised before the new policy reaches the model, and only
                // when the policy actually changes.
                if (selectionModel != null && value != selectionModel.SelectionPolicy)
                {
                    this.FirePropertyChanging("SelectionPolicy", value);
                    this.selectionModel.SelectionPolicy = value;
                }
            }
        }

        private bool ShouldSerializeSelectionPolicy()
        {
            RalraNo fpSpr = this.RalraNo;
            // The default that is not serialized depends on the owner's legacy flag: MultiRange
            // under the current defaults, Range under legacy defaults or when there is no owner.
            if (fpSpr != null && ((fpSpr.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == 0))
            {
                return (!(SelectionPolicy == FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange));
            }
            return (!(SelectionPolicy == FarPoint.Win.Spread.Model.SelectionPolicy.Range));
        }

        /// <summary>
        /// Specifies the selection unit.
        /// </summary>
        [
        DefaultValue(SelectionUnit.Cell),
        FpDescription("SheetView.SelectionUnit")
        ]
        public SelectionUnit SelectionUnit
        {
            get
            {
                return selectionModel != null ? selectionModel.SelectionUnit : SelectionUnit.Cell;
            }
            set
            {
                if (selectionModel != null)
                {
                    selectionModel.SelectionUnit = value;
                }
            }
        }

        /// <summary>
        /// Gets whether a page break is set on the specified column.
        /// </summary>
        /// <param name="column">The index of the column</param>
        public bool GetColumnPageBreak(int column)
        {
            return rowAxisModel2.GetPageBreak(GetModelColumnFromViewColumn(column));
        }

        /// <summary>
        /// Gets whether a page break is set on the specified row.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        public bool GetRowPageBreak(int row)
        {
            return rowAxisModel.GetPageBreak(GetModelRowFromViewRow(row));
        }

        /// <summary>
        /// Sets a page break on the specified column. 
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <param name="value">true to set a page break, false to remove a page break.</param>
        public void SetColumnPageBreak(int column, bool value)
        {
            // Indexes from -1 to ColumnCount - 1 are accepted after mapping to the model column;
            // anything else is ignored.
            if (column < ColumnCount && column >= -1)
            {
                rowAxisModel2.SetPageBreak(GetModelColumnFromViewColumn(column), value);
            }
        }

        /// <summary>
        /// Sets a page break on the specified row. 
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="value">true to set a page break, false to remove a page break.</param>
        public void SetRowPageBreak(int row, bool value)
        {
            // Indexes from -1 to RowCount - 1 are accepted after mapping to the model row;
            // anything else is ignored.
            if (row < RowCount && row >= -1)
            {
                rowAxisModel.SetPageBreak(GetModelRowFromViewRow(row), value);
            }
        }

        /// <summary>
        /// Finds the specified column object with the specified tag starting at the specified column.
        /// </summary>
        /// <param name="columnToStart">The <see cref="Column" />  object in the sheet where finding should begin with, null means to find from the beginning.</param>
        /// <param name="tagToFind">Specify the column object with this tag to find.</param>
        /// <returns>Returns the column object with the tag specified starting with the column specified; otherwise a null reference (Nothing in Visual Basic).</returns>
        public Column GetColumnFromTag(Column columnToStart, object tagToFind)
        {
            // The search starts just after the given column. A null tag returns null without
            // searching.
            int i = columnToStart != null ? (columnToStart.Index + 1) : 0;
            Column result = null;
            if (tagToFind != null)
            {
                for (; i < this.Columns.Count; i++)
                {
                    result = this.Columns[i];
                    if (tagToFind.Equals(result.Tag))
                    {
                        break;
                    }

                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the specified row object with the specified tag starting at the specified row.
        /// </summary>
        /// <param name="rowToStart">The row object in the sheet where finding should begin with, null means to find from the beginning.</param>
        /// <param name="tagToFind">Specify the row object with this tag to find.</param>
        /// <returns>Returns the row object with the tag specified starting with the row specified; otherwise a null reference (Nothing in Visual Basic).</returns>
        public Row GetRowFromTag(Row rowToStart, object tagToFind)
        {
            int start = 0;
            if (rowToStart != null)
            {
                // The start row is found by equality, not by index. A start row that is not found
                // makes the search begin at row 0.
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    if (this.Rows[i] != null && this.Rows[i].Equals(rowToStart))
                    {
                        start = i + 1;
                        break;
                    }
                }
            }
            // A null tag never matches, because rows whose Tag is null are skipped.
            for (int i = start; i < this.Rows.Count; i++)
            {
                if (this.Rows[i] != null && this.Rows[i].Tag != null && this.Rows[i].Tag.Equals(tagToFind))
                {
                    return this.Rows[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the specified cell object with the specified tag starting at the specified cell.
        /// </summary>
        /// <param name="cellToStart">The cell object in the sheet where finding should begin with, null means to find from the beginning.</param>
        /// <param name="tagToFind">Specify the cell object with this tag to find.</param>
        /// <returns>Returns the cell object with the tag specified starting with the cell specified; otherwise a null reference (Nothing in Visual Basic).</returns>
        public Cell GetCellFromTag(Cell cellToStart, object tagToFind)
        {
            int rowIndex = -1;
            int columnIndex = -1;
            // The search starts just after the given cell in row-major order; when the cell is the
            // last in its row, the start column equals Columns.Count and the scan moves on to the
            // next row.
            if (cellToStart != null)
            {
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    for (int j = 0; j < this.Columns.Count; j++)
                    {
                        if (this.Cells[i, j] != null && this.Cells[i, j].Equals(cellToStart))
                        {
                            rowIndex = i;
                            columnIndex = j + 1;
                            break;
                        }
                    }

                    if (rowIndex != -1 && columnIndex != -1)
                    {
                        break;
                    }
                }
            }
            else
            {
                rowIndex = 0;
                columnIndex = 0;
            }

            // When the start cell is not found, the row index stays -1 and Cells is read with row
            // -1.
            for (int i = rowIndex; i < this.Rows.Count; i++)
            {
                for (int j = columnIndex; j < this.Columns.Count; j++)
                {
                    if (this.Cells[i, j] != null && this.Cells[i, j].Tag != null && this.Cells[i, j].Tag.Equals(tagToFind))
                    {
                        return this.Cells[i, j];
                    }
                }
                // After the first row, each following row is scanned from column 0.
                columnIndex = 0;
            }

            return null;
        }


        /// <summary>
        /// Gets the tag of the sheet, a column, a row or a cell.
        /// </summary>
        /// <param name="row">Get tag row</param>
        /// <param name="column">Get tag column</param>
        /// <returns>tag of cell,column,row,sheet</returns>
        public object GetTag(int row, int column)
        {
            // Both indexes -1 means the sheet; row -1 means a column; column -1 means a row;
            // otherwise a cell. View indexes are mapped to model indexes, and any value out of
            // range returns null.
            if (row == -1 && column == -1)
                return Tag;
            if (row == -1 && 0 <= column && column < ColumnCount)
                return rowAxisModel2.GetTag(GetModelColumnFromViewColumn(column));
            if (column == -1 && 0 <= row && row < RowCount)
                return rowAxisModel.GetTag(GetModelRowFromViewRow(row));
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                return dataModel.GetTag(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            return null;
        }

        /// <summary>
        /// Set sheet, column, row, cell's tag 
        /// </summary>
        /// <param name="row">the row of tag.</param>
        /// <param name="column">the column of tag.</param>
        /// <param name="value">tag of sheet, column, row, cell.</param>
        public void SetTag(int row, int column, object value)
        {
            // This uses the same addressing as GetTag; a value out of range is ignored without an
            // error.
            if (row == -1 && column == -1)
                Tag = value;
            else if (row == -1 && 0 <= column && column < ColumnCount)
                rowAxisModel2.SetTag(GetModelColumnFromViewColumn(column), value);
            else if (column == -1 && 0 <= row && row < RowCount)
                rowAxisModel.SetTag(GetModelRowFromViewRow(row), value);
            else if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                dataModel.SetTag(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
        }

        /// <summary>
        /// Gets or sets the value indicating whether the Rename user interface option  appears on the tab's shortcut menu. This feature is not supported and will be ignored.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never),
        ]
        public bool Rename
        {
            get
            {
                return this.isPrinting;
            }
            set
            {
                this.isPrinting = value;
            }
        }

		#region ISupportInitialize implementation

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			// Deferred setup and formula parsing apply only when the worksheet type is Spread;
			// other sheet types skip them in both BeginInit and EndInit.
			bool init = ((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Spread;
			if (!isInitializing)
			{
				isInitializing = true;
				if (init)
				{
					this.SuspendFormulaParsing();
				}
			}
			else
			{
				// A nested BeginInit only counts itself, so formula parsing is suspended only once
				// and the matching EndInit can tell which call is the outermost.
				this.selectedCount ++;
				return;
			}

            if (init)
            {
                if (this.Site != null)
                {
                    // At design time the data source and member are held aside and bound again in
                    // EndInit, once the other properties have loaded.
                    if (this.Site.DesignMode)
                    {
                        dataTag = DataSource;
                        this.dataKey = DataMember;
                    }
                }

                if (spreadViews.Count > 0)
                {
                    RalraNo owner = (spreadViews[0] as SpreadView).Owner;
                    // Setting the styles to null while they are the owner's own collection means
                    // EndInit finds them empty and shares the owner's collection again, so no copy
                    // is made.
                    if (this.NamedStyles == owner.NamedStyles)
                    {
                        // avoid making a copy of the named styles if they are already the same object
                        this.NamedStyles = null;
                    }
                }
            }

            // Print info is prepared here at BeginInit and finished at the end of EndInit.
            if (this.printInfo != null)
                this.printInfo.m_c();
		}		
		#endregion
		
		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			// The counter is raised by each nested BeginInit, so inner EndInit calls return early
			// and the deferred setup runs only once, at the outermost call.
			if (this.selectedCount > 0)
			{
				this.selectedCount--;
				return;
			}

			// Raised again so the setter calls below know setup is still running; only the
			// outermost EndInit, the one that brings the nesting count down to zero, gets past the
			// return above.
			isInitializing = true;
			// parent resets properties after child properties so we need
            // to reset the following properties that are dependent on other properties
            this.ColumnHeaderAutoTextIndex = this.ColumnHeaderAutoTextIndex;
            this.RowHeaderAutoTextIndex = this.rowHeaderAutoTextIndex;

            bool init = ((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Spread;
            // The owner is the RalraNo of the first attached view; with no views attached there
            // is no owner to take styles from.
            if ( init && spreadViews.Count > 0)
            {
                RalraNo owner = (spreadViews[0] as SpreadView).Owner;
                // A sheet with no named styles of its own takes the owner's collection.
                if (this.NamedStyles == null || this.NamedStyles.Count == 0)
                {
                    this.NamedStyles = owner.NamedStyles;
                }

                RefreshNoteVisibility();
            }
            isInitializing = false;

			if (init)
			{
                this.InitializeColumnsLayout();
				this.RefreshNamedStyles();
				// The data source is bound only after any BindingSource chain behind it has
				// finished its own initialization, so the binding sees a ready source.
				if (dataTag != null)
				{
					this.InitializeDataSourceNotification(dataTag as ISupportInitializeNotification);
					this.DataSource = dataTag;
				}

				// DataMember is set after DataSource, so the member is looked up against the
				// source that is now bound.
				if (this.dataKey != null)
				{
					this.DataMember = this.dataKey;
				}

				// are there any formatters that need IParseFormat support?
                if (customRenderers != null && this.styleModel is IParseFormatSupport)
                {
                    StyleInfo info = null;
                    foreach (FarPoint.Win.Spread.Model.CellRange range in this.customRenderers)
                    {
                        // The saved ranges are in view coordinates, so they are mapped to model
                        // row and column before the style and data models are read.
                        int modelRow = this.GetModelRowFromViewRow(range.Row);
                        int modelColumn = this.GetModelColumnFromViewColumn(range.Column);
                        // The alternating-row index is the view row modulo AltRowCount; with
                        // AltRowCount of 3, view row 7 uses alternate index 1.
                        info = new StyleInfo();
                        this.styleModel.GetCompositeInfo(modelRow, modelColumn, range.Row % this.styleModel.AltRowCount, info);
                        if (info != null && info.Formatter is IParseFormatSupport)
                        {
                            // The cast expects the stored value to be a string or null; any other
                            // value type throws here.
                            string oldStringVal = (string)this.dataModel.GetValue(modelRow, modelColumn);
                            object val = info.Formatter.Parse(oldStringVal);
                            if (info.Formatter is IParseFormatSupport)
                            {
                                IParseFormatSupport source = (IParseFormatSupport)info.Formatter;
                                IParseFormatSupport target = (IParseFormatSupport)this.styleModel;
                                string format = string.Empty;
                                System.IFormatProvider provider = null;
                                source.GetParseFormat(modelRow, modelColumn, ref format, ref provider);
                                target.SetParseFormat(modelRow, modelColumn, format, provider);
                            }
                        }
                    }
                }

                CachedLinearRangeAxisManager.m_aj();
			}

			// Each view's handlers are removed before they are added again, so repeated EndInit
			// calls never leave a handler attached twice.
			foreach (SpreadView sp in this.spreadViews)
			{
				if (sp != null)
				{
                    this.PropertyChanged -= new FarPoint.Win.Spread.SheetViewPropertyChangeEventHandler(sp.OnSheetViewPropertyChanged);
                    this.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(sp.HandleSheetViewPropertyChanging);
                    this.CustomNameChanged -= new FarPoint.Win.Spread.CustomNameEventHandle(sp.HandleCustomNameChanged);
                    this.TableChanged -= new FarPoint.Win.Spread.Model.TableChangedEventHandler(sp.HandleTableChanged);
                    // The view is detached and attached again so it picks up the sheet state
                    // loaded during initialization, and its layout is then rebuilt.
                    sp.DetachSheetView();
                    this.PropertyChanged += new FarPoint.Win.Spread.SheetViewPropertyChangeEventHandler(sp.OnSheetViewPropertyChanged);
                    this.CustomNameChanged += new FarPoint.Win.Spread.CustomNameEventHandle(sp.HandleCustomNameChanged);
                    this.TableChanged += new FarPoint.Win.Spread.Model.TableChangedEventHandler(sp.HandleTableChanged);
                    this.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(sp.HandleSheetViewPropertyChanging);
                    sp.AttachSheetView();
                    sp.ResetLayout();
				}
			}

            if ( init )
            {
                // Formulas are not loaded while column sorting or freezing is under way.
                if ( !isColumnSortingOn && !isFreezing)
                {
                    if (GetFirstOwner() != null)
						this.LoadFormulas(false);
				}
				// This matches the SuspendFormulaParsing from the outermost BeginInit, and both
				// happen only for Spread worksheets.
				this.ResumeFormulaParsing();
			}

            RalraNo fpSpr = GetFirstOwner();
			if (fpSpr != null && !isFreezing)
			{
				// The invariant culture is set only while validations and conditional formats are
				// loaded, so stored formulas parse the same way on any machine; the default
				// culture is restored afterwards.
				GrapeCity.CalcEngine.FormulaEngine engine = Worksheet.Parent.FormulaEngine;
				engine.SetExplicitCulture(CultureInfo.InvariantCulture);
                LoadValidationsAfterImport();
                ConditionalFormattingHost parserPresentation = this.conditionalFormatting as ConditionalFormattingHost;
                if (parserPresentation != null && !ReferenceEquals(parserPresentation._jhj, this))
                    parserPresentation.m_c(this, true, false);
				engine.RestoreDefaultCulture();
			}

			// Cross-sheet references are refreshed only at design time, and only once the owning
			// control has finished its own initialization.
			if (init && fpSpr != null && fpSpr.DesignMode && fpSpr.IsInitializing == false)
			{
                this.UpdateCrossSheetReferences();
			}

            RalraNo spread = (spreadViews != null && spreadViews.Count > 0) ? (spreadViews[0] as SpreadView).Owner : null;
            if (this.DrawingContainer != null)
                this.DrawingContainer.m_bi(spread, true, true);
            if (this.NotesContainer != null)
                this.NotesContainer.m_bi(spread, true, true);
            if (this.validationNote != null)
                this.validationNote.m_bi(spread, true, true);
            if (ControlContainer != null)
                ControlContainer.Owner = spread;

            if ( init )
            {   
                // The frozen row count is set to zero first so that assigning the same split value
                // again is not skipped as unchanged and does reapply the freeze.
                if(this.worksheet.View.SplitRow > 0)
                {
                    int temp = this.worksheet.View.SplitRow;
                    this.FrozenRowCount = 0;
                    this.FrozenRowCount = temp;
                }

                // The same zero-then-set step reapplies the frozen column split.
                if(this.worksheet.View.SplitColumn > 0)
                {
                    int temp = this.worksheet.View.SplitColumn;
                    this.FrozenColumnCount = 0;
                    this.FrozenColumnCount = temp;
                }

                // Trailing frozen counts are fed back through their properties so the setters act
                // on the values that were loaded.
                if ( this.frozenTrailingColumnCount > 0)
                    this.FrozenTrailingColumnCount = this.frozenTrailingColumnCount;
                if ( this.frozenTrailingRowCount > 0)
                    this.FrozenTrailingRowCount = this.frozenTrailingRowCount;
            }

            FarPoint.Win.Spread.Model.ReferenceStyle saveRefStyle = this.ReferenceStyle;
            // At design time the reference style is switched to R1C1 while selection handling and
            // sparkline formulas reload, then restored to the saved style.
            if (fpSpr != null && fpSpr.DesignMode)
			    this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

            RefreshSelectionHandler();
            ReloadSparklineFormulas();
            this.ReferenceStyle = saveRefStyle;
                
            if ( init )
            {
                this.EnsureActiveCell();
                DrawingContainer.UpdateShapesCollection(null);
            }

            // The whole-sheet range -1, -1, -1, -1 is passed with the flag set to true.
            m_al(this, -1, -1, -1, -1, true);

            if (init && RowFilter is StyleRowFilter && this.styleModel is IFilteredRowSupport)
            {
               StyleRowFilter filter = (StyleRowFilter) RowFilter;
               // The filter's OutStyle is read into inStyle and its InStyle into outStyle; the
               // calls below use these names in that swapped form.
               NamedStyle inStyle = filter.OutStyle as NamedStyle;
               NamedStyle outStyle = filter.InStyle as NamedStyle;
               // With neither style present there is nothing to apply, so the style step is
               // skipped.
               if (inStyle != null || outStyle != null)
               {
               ApplyFilteredRowStyles((DefaultRowFilter)RowFilter, outStyle, inStyle);

               if (this.tableRanges3 != null)
               {
                  // Each table in the sheet has its own row filter, so the filtered-row styles are
                  // applied to each one as well.
                  int num = this.tableRanges3.p_b;
                  if (num > 0)
                  {
                     GrapeCity.Spreadsheet.Tables tables = this.tableRanges3.p_a;
                     for (int i = 0; i < num; i++)
                     {
                        ViewBoundTable t = tables[i] as ViewBoundTable;
                        ApplyFilteredRowStyles(t.View.TableRowFilterInternal, outStyle, inStyle);
                     }
                  }
               }
               }
            }
            // The deserialized event is not raised while deserialization is still in progress.
            if (this.deserializedHandler != null && !this.isDeserializing)
                this.deserializedHandler(this, EventArgs.Empty);
        
            if (this.printInfo != null)
                this.printInfo.m_d(this.worksheet, true);
  	}

	/// <summary>
	/// Ends initialization of a binding source that has not finished, then follows a
	/// BindingSource's own DataSource down the chain; it stops at null or at a source that is
	/// already initialized.
	/// </summary>
	private void InitializeDataSourceNotification(ISupportInitializeNotification notificationBindingSource)
	{
		if (notificationBindingSource == null)
			return;

		if (!notificationBindingSource.IsInitialized)
		{
			notificationBindingSource.EndInit();
			System.Windows.Forms.BindingSource bindingSource = notificationBindingSource as System.Windows.Forms.BindingSource;
			if (bindingSource != null)
			{
				this.InitializeDataSourceNotification(bindingSource.DataSource as ISupportInitializeNotification);
			}
		}			
	}
    }
}
