using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using GrapeCity;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The SheetView control provides one sheet in an RalraNo control.
    /// </summary>
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Applies the auto-sort flag to count columns starting at column. Passing -1 for column means all
        /// columns. Indexes past ColumnCount are skipped rather than rejected, and a start below -1
        /// throws.
        /// </summary>
        internal void SetColumnRange(int column, int count, bool allowAutoSort, bool internalChange)
        {
            int columnCount = this.ColumnCount;
            if (column == -1)
            {
                column = 0;
                count = this.ColumnCount;
            }
            else if (column < 0)
                throw new ArgumentOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex7"), (object)column, (object)(columnCount - 1).ToString()));
            for (int index = column; index < column + count && index < columnCount; ++index)
                this.SetColumnAllowAutoSortValue(index, allowAutoSort);
        }

        /// <summary>
        /// Returns whether the sort indicator is displayed.
        /// </summary>
        /// <param name="column">The row-based index (zero-based) of the column.</param>
        /// <returns>Returns whether the sort indicator is displayed.</returns>
        public bool GetColumnShowSortIndicator(int column)
        {
            // Columns that have no stored flag, an index out of range, or no flag storage at all
            // report true, so the indicator shows by default.
            if (this.ShowIndicator2 != null && 0 <= column && column < this.ColumnCount)
            {
                object flag = this.ShowIndicator2[column];
                // A stored value that is not a bool is read as true.
                return !(flag is bool) || (bool)flag;
            }
            return true;
        }

        /// <summary>
        /// Set the sort indicator visibility in the column header corresponding to a specified column.
        /// </summary>
        /// <param name="column">The row-based index (zero-based) of the column.</param>
        /// <param name="showIndicator">Indicates whether the value indicator should display.</param>
        public void SetColumnShowSortIndicator(int column, bool showIndicator)
        {
            // Index -1 means every column. Any other out-of-range index is ignored without error.
            if (0 <= column && column < this.ColumnCount)
                this.SetSortIndicatorFlag(column, showIndicator);
            else if (-1 == column)
                this.SetColumnShowSortIndicator(-1, -1, showIndicator);
        }
        private void SetSortIndicatorFlag(int column, bool showIndicator)
        {
            this.ShowIndicator2[column] = (object)showIndicator;
        }

        /// <summary>
        /// Set the sort indicator visibility in the column header corresponding to specified columns.
        /// </summary>
        /// <param name="column">The row-based index (zero-based) of the column.</param>
        /// <param name="count">The number of columns for which to make the sort indicator visible or not visible.</param>
        /// <param name="showIndicator">Indicates whether the value indicator should display.</param>
        /// <exception cref="ArgumentOutOfRangeException">If column is less than -1</exception>
        public void SetColumnShowSortIndicator(int column, int count, bool showIndicator)
        {
            int columnCount = this.ColumnCount;
            if (column == -1)
            {
                column = 0;
                count = this.ColumnCount;
            }
            else if (column < 0)
                throw new ArgumentOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex7"), (object)column, (object)(columnCount - 1).ToString()));
            // Unlike SetColumnRange, this loop does not stop at ColumnCount. Each call re-checks
            // the bounds through the single-column overload, so indexes past the end have no
            // effect.
            for (int index = column; index < column + count; ++index)
                this.SetColumnShowSortIndicator(index, showIndicator);
        }

        /// <summary>
        /// Gets the autofilter row index for the column header.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(-1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("SheetView.ColumnHeaderAutoFilterIndex")]
        public int ColumnHeaderAutoFilterIndex
        {
            get
            {
                // When the column axis model supports per-header auto-filter indexes, it is the
                // source of truth. The local field is used only when it does not.
                if (this.columnAxisModel is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                    return ((FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)this.columnAxisModel).GetAutoFilterIndex(-1);
                else return this.autoFilterColumnIndex;
            }
            set
            {
                // Only -1 through the last column header row is accepted. Any other value, or a
                // missing header model, leaves the setting unchanged without raising an error.
                if (this.columnHeaderDataModel != null && -1 <= value && value < this.columnHeaderDataModel.RowCount)
                {
                    this.autoFilterColumnIndex = value;
                    // This records the newly assigned value, so the recorded index matches the
                    // one passed to SetAutoFilterIndex below.
                    this.UpdatePropArray("ColumnHeaderAutoFilterIndex", (object)value);
                    // A change event is raised here only on the fallback path. With an axis model
                    // that supports the interface, notification is left to that model.
                    if (this.columnAxisModel is FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)
                        ((FarPoint.Win.Spread.Model.IAutoFilterIndexSupport)this.columnAxisModel).SetAutoFilterIndex(-1, value);
                    else
                        this.FirePropertyChanged("ColumnHeaderAutoFilterIndex");
                }
            }
        }

        /// <summary>
        /// Determines whether to display the range grouping function
        /// </summary>
        [FpDescription("SheetView.AllowGroup")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AllowGroup
        {
            // Child sheets (those with a Parent) always report false, whatever has been stored.
            get { if (Parent != null) return false; else return this.AllowGroup2; }
            set { this.AllowGroup2 = value; }
        }

        /// <summary>
        /// The default-level GroupFooter and the range information.
        /// </summary>
        [FpDescription("SheetView.GroupInfos")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(System.ComponentModel.TypeConverter))]
        [NotifyParentProperty(true)]
        public GroupInfoCollection GroupInfos
        {
            get { return GroupInfos2; }
            set
            {
                // The Changed handler moves from the old collection to the new one, so style
                // changes are tracked only on the current collection, and a replaced collection no
                // longer raises them here.
                if (GroupInfos2 != null)
                    GroupInfos2.Changed -= OnStyleModelChanged;
                GroupInfos2 = value;
                if (GroupInfos2 != null)
                    GroupInfos2.Changed += OnStyleModelChanged;
            }
        }

        /// <summary>
        /// Determines whether a group bar is displayed in the SheetView object.
        /// </summary>
        [FpDescription("SheetView.GroupBarVisible")]
        [DefaultValue(false)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool GroupBarVisible
        {
            get
            {
                // Child sheets never show a group bar.
                if (Parent != null)
                    return false;
                else
                    return GroupBarInfo.Visible;
            }
            set
            {
                if (this.groupBarVisibleFlag != value)
                {
                    this.groupBarVisibleFlag = value;
                    this.FirePropertyChanged("GroupBarVisible");
                }
                // The group bar info is updated even when the flag did not change, so the two stay
                // in sync.
                this.GroupBarInfo.Visible = value;
            }
        }

        /// <summary>
        /// Determiner to display the GroupFooter in the SheetView object.  (Default is false)
        /// </summary>
        [FpDescription("SheetView.GroupFooterVisible")]
        [DefaultValue(false)]
        public bool GroupFooterVisible
        {
            get
            {
                if (Parent != null)
                    return false;
                // When the data model is a grouping model, it owns footer visibility. Otherwise
                // the local field is used.
                FarPoint.Win.Spread.Model.IGroupFooterSupport footerSupport = this.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                if (footerSupport != null)
                    return footerSupport.GroupFooterVisible;
                return this.GroupFooterVisible2;
            }
            set
            {
                // The comparison uses the getter, which returns false for child sheets, so on a
                // child sheet setting false does nothing.
                if (GroupFooterVisible != value)
                {
                    FarPoint.Win.Spread.Model.IGroupFooterSupport footerSupport = this.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                    if (footerSupport != null)
                    {
                        // Before footers are shown, the sheet's groupFooters object is pushed as
                        // the grouping model's default footer so the footer shown matches this
                        // sheet's setting. This assumes a model that supports IGroupFooterSupport
                        // is a GroupDataModel.
                        if (value && this.groupFooters != ((footerSupport as FarPoint.Win.Spread.Model.GroupDataModel).DefaultGroupFooter))
                            (footerSupport as FarPoint.Win.Spread.Model.GroupDataModel).DefaultGroupFooter = this.groupFooters;
                        footerSupport.GroupFooterVisible = value;
                    }
                    else
                        this.GroupFooterVisible2 = value;
                }
            }
        }

        /// <summary>
        /// Determines the height of a group bar.  (Note the Pixels measurement is used.)
        /// </summary>
        [FpDescription("SheetView.GroupBarHeight")]
        [DefaultValue(40)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int GroupBarHeight
        {
            get { return GroupBarInfo.Height; }
            set
            {
                // This setter also assigns DefaultRowHeight, and the change event fires only when
                // DefaultRowHeight differed.
                if (this.DefaultRowHeight != value)
                {
                    this.DefaultRowHeight = value;
                    this.FirePropertyChanged("GroupBarHeight");
                }
                GroupBarInfo.Height = value;
            }
        }


        /// <summary>
        /// Get or set the maximum number of levels the group bar can have
        /// </summary>
        /// <remarks>
        /// Default = 4
        /// </remarks>
        [FpDescription("SheetView.GroupMaximumLevel")]
        [DefaultValue(4)]
        public int GroupMaximumLevel
        {
            get { return GroupIndentLevel; }
            set
            {
                // Values of zero or below are ignored, but the change event is raised anyway.
                if (value > 0)
                {
                    this.GroupIndentLevel = value;
                }
                this.FirePropertyChanged("GroupMaximumLevel");
            }
        }

        /// <summary>
        /// Determines the vertical indent between the header and theGroupBar area of the SheetView object. 
        /// (Note the Pixels measurement is used.
        /// </summary>
        [FpDescription("SheetView.GroupVerticalIndent")]
        [DefaultValue(10)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int GroupVerticalIndent
        {
            get { return GroupBarInfo.GroupVerticalIndent; }
            set
            {
                // This setter also assigns DefaultColumnWidth.
                this.DefaultColumnWidth = value;
                GroupBarInfo.GroupVerticalIndent = value;
                this.FirePropertyChanged("GroupVerticalIndent");
            }
        }

        /// <summary>
        /// Determines the background color of the area defined by the GroupVerticalIndent property. (Default is AntiqueWhite)
        /// </summary>
        [FpDescription("SheetView.GroupBarBackColor")]
        [DefaultValue(typeof(Color), "AntiqueWhite")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color GroupBarBackColor
        {
            get { return GroupBarInfo.BackColor; }
            set
            {
                // This setter also assigns FrameColor.
                this.FrameColor = value;
                GroupBarInfo.BackColor = value;
                this.FirePropertyChanged("GroupBarBackColor");
            }
        }

        /// <summary>
        /// Specify the style of collapse/expand button on the group bar.
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.RangeGroupButtonStyle")]
        [DefaultValue(RangeGroupButtonStyle.System)]
        public RangeGroupButtonStyle RangeGroupButtonStyle
        {
            get
            {
                return GroupButtonLook;
            }
            set
            {
                if (this.GroupButtonLook != value)
                {
                    this.GroupButtonLook = value;
                    this.RefreshAllViews();
                    this.FirePropertyChanged("RangeGroupButtonStyle");
                }
            }
        }

        /// <summary>
        /// Specifies the background color of the range group button.
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.RangeGroupBackgroundColor")]
        [DefaultValue(typeof(Color), "Control")]
        public Color RangeGroupBackgroundColor
        {
            // This value is stored in GridBackColor, so the two properties share one value.
            get { return this.GridBackColor; }
            set
            {
                if (value != this.GridBackColor)
                {
                    this.GridBackColor = value;
                    this.RefreshAllViews();
                    this.FirePropertyChanged("RangeGroupBackgroundColor");
                }
            }
        }

        /// <summary>
        /// Allows the display of summary row at the bottom of the grouping area
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.RangeGroupSummaryRowBelow")]
        [DefaultValue(true)]
        public bool RangeGroupSummaryRowBelow
        {
            get
            {
                // Without a summary-capable range group model, summaries count as below (and, in
                // the next property, to the right), and setting the value has no effect.
                global::ISummaryRowModel summaryModel = this.rangeGroupModel as global::ISummaryRowModel;
                if (summaryModel == null)
                    return true;
                return summaryModel.SummaryBelow;
            }
            set
            {
                global::ISummaryRowModel summaryModel = this.rangeGroupModel as global::ISummaryRowModel;
                if (summaryModel != null && summaryModel.SummaryBelow != value)
                {
                    summaryModel.SummaryBelow = value;
                    this.RefreshAllViews();
                    this.FirePropertyChanged("RangeGroupSummaryRowBelow");
                }
            }
        }

        /// <summary>
        /// Allows the display of summary column at the right of the grouping area
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.RangeGroupSummaryColumnRight")]
        [DefaultValue(true)]
        public bool RangeGroupSummaryColumnRight
        {
            get
            {
                global::ISummaryRowModel summaryModel = this.rangeGroupModel as global::ISummaryRowModel;
                if (summaryModel == null)
                    return true;
                return summaryModel.SummaryRight;
            }
            set
            {
                global::ISummaryRowModel summaryModel = this.rangeGroupModel as global::ISummaryRowModel;
                if (summaryModel != null && summaryModel.SummaryRight != value)
                {
                    summaryModel.SummaryRight = value;
                    this.RefreshAllViews();
                    this.FirePropertyChanged("RangeGroupSummaryColumnRight");
                }
            }
        }

        /// <summary>
        /// Gets the object that represents the active cell.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Cell ActiveCell
        {
            get
            {
                // This returns null instead of throwing when the stored active position lies
                // outside the current sheet, for example after rows or columns are removed.
                if (this.activeRow < 0 || this.activeRow >= this.RowCount || this.activeColumn < 0 || this.activeColumn >= this.ColumnCount)
                    return (Cell)null;
                return this.Cells[this.activeRow, this.activeColumn];
            }
        }

        /// <summary>
        /// Gets the Column object of the active cell in its sheet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Column ActiveColumn
        {
            get
            {
                // ActiveRow and ActiveColumn check only visibility availability and a non-zero
                // count, not the stored index itself.
                if (!this.IsColumnVisibleAvailable || this.ColumnCount == 0)
                    return (Column)null;
                return this.Columns[this.activeColumn];
            }
        }

        /// <summary>
        /// Gets the Row object of the active cell in its sheet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Row ActiveRow
        {
            get
            {
                if (!this.IsRowVisibleAvailable || this.RowCount == 0)
                    return (Row)null;
                return this.Rows[this.activeRow];
            }
        }

        /// <summary>
        /// Gets all the selected cells.
        /// </summary>
        public FarPoint.Win.Spread.Model.CellRange[] GetSelections()
        {
            // Without a selection model the result is a shared empty array. A model that cannot
            // report disjoint selections gives a new empty array.
            if (this.selectionModel == null)
                return GrapeCity.CalcEngine.EmptyArray<FarPoint.Win.Spread.Model.CellRange>.Instance;
            if (this.selectionModel is FarPoint.Win.Spread.Model.IDisjointSelections)
            {
                FarPoint.Win.Spread.Model.CellRange[] ranges = ((FarPoint.Win.Spread.Model.IDisjointSelections)this.selectionModel).GetSelections(RowCount, ColumnCount);
                FarPoint.Win.Spread.Model.CellRange[] result = (FarPoint.Win.Spread.Model.CellRange[])null;
                int count = 0;
                int index;
                int rowCount = this.RowCount;
                int columnCount = this.ColumnCount;
                // Ranges that fall outside the current sheet size are clamped instead of dropped:
                // a negative start becomes -1 (whole row or column) with span -1, and a start past
                // the end is pulled back to the last index.
                for (index = 0; index < ranges.Length; ++index)
                {
                    if (!ranges[index].IsValidRange(this))
                    {
                        int row;
                        if (0 <= ranges[index].Row && ranges[index].Row < rowCount)
                            row = ranges[index].Row;
                        else if (ranges[index].Row < 0)
                            row = -1;
                        else
                            row = rowCount - 1;
                        int column;
                        if (0 <= ranges[index].Column && ranges[index].Column < columnCount)
                            column = ranges[index].Column;
                        else if (ranges[index].Column < 0)
                            column = -1;
                        else
                            column = columnCount - 1;
                        // The span is cut so the range ends at the sheet edge. Example: with 10
                        // rows, a range starting at row 8 with 5 rows becomes row 8 with 2 rows.
                        int rowSpan;
                        if (row == -1)
                            rowSpan = -1;
                        else if (row + ranges[index].RowCount < rowCount)
                            rowSpan = ranges[index].RowCount;
                        else
                            rowSpan = rowCount - row;
                        int columnSpan;
                        if (column == -1)
                            columnSpan = -1;
                        else if (column + ranges[index].ColumnCount < columnCount)
                            columnSpan = ranges[index].ColumnCount;
                        else
                            columnSpan = columnCount - column;
                        ranges[index] = new FarPoint.Win.Spread.Model.CellRange(row, column, rowSpan, columnSpan);
                    }
                }
                // Nothing increments count, so the result always has the same length as ranges;
                // the copy below skips null entries, but every entry has been assigned by then.
                result = new FarPoint.Win.Spread.Model.CellRange[ranges.Length - count];
                count = 0;
                index = 0;
                for (; index < ranges.Length; ++index)
                {
                    if (ranges[index] != (FarPoint.Win.Spread.Model.CellRange)null)
                    {
                        result[count] = ranges[index];
                        ++count;
                    }
                }
                return result;
            }
            else
                return new FarPoint.Win.Spread.Model.CellRange[0];
        }

        /// <summary>
        /// Returns a two-dimensional array of Cell data from the SheetView.
        /// </summary>
        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            if (this.dataModel is FarPoint.Win.Spread.Model.IArraySupport)
                return ((FarPoint.Win.Spread.Model.IArraySupport)this.dataModel).GetArray(row, column, rowCount, columnCount);
            else
                return new object[0, 0];
        }
        /// <summary>
        /// A -1 row or column is expanded to the whole axis. Example: (-1, 3, x, 1) becomes (0, 3,
        /// RowCount, 1). A range with both indexes at zero or above is returned unchanged; other
        /// negative values are kept as they are.
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange NormalizeRange(FarPoint.Win.Spread.Model.CellRange range)
        {
            int column = range.Column;
            int row = range.Row;
            if (column >= 0 && row >= 0)
                return range;
            int rowCount;
            if (row == -1)
            {
                row = 0;
                rowCount = this.RowCount;
            }
            else
                rowCount = range.RowCount;
            int columnCount;
            if (column == -1)
            {
                column = 0;
                columnCount = this.ColumnCount;
            }
            else
                columnCount = range.ColumnCount;
            FarPoint.Win.Spread.Model.CellRange cellRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
            return cellRange;
        }

        /// <summary>
        /// Sets a two-dimensional array of Cell data from the SheetView.
        /// </summary>
        public void SetArray(int row, int column, object[,] value)
        {
            // Models without array support ignore the call without error. GetArray returns an
            // empty 0-by-0 array in the same case.
            if (!(this.dataModel is FarPoint.Win.Spread.Model.IArraySupport))
                return;
            ((FarPoint.Win.Spread.Model.IArraySupport)this.dataModel).SetArray(row, column, value);
        }

        /// <summary>
        /// Gets the number of rows in the SheetView object that contain data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NonEmptyRowCount
        {
            get
            {
                // This fast path walks only the non-empty model rows and maps each to its view
                // index, so the answer reflects the current row order rather than model order. It
                // needs a populated view index map and a model that can enumerate non-empty rows.
                if (this.RowViewIndexes != null && this.RowViewIndexes.PopulatedEnd > 0 && this.dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)
                {
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumeration = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)this.dataModel;
                    int maxRow = -1;
                    int modelRow = -1;
                    // The loop starts at model row -1 so the first NextNonEmptyRow call finds the
                    // first populated row; -1 returned from the enumerator ends the walk.
                    do
                    {
                        maxRow = Math.Max(this.GetViewRowFromModelRow(modelRow), maxRow);
                        modelRow = enumeration.NextNonEmptyRow(modelRow);
                    }
                    while (modelRow != -1);
                    // The count is the highest view index holding data plus one. Example: data
                    // only in view rows 2 and 7 gives 8, not 2. If no row holds data, maxRow stays
                    // at -1 and the count is 0.
                    return maxRow + 1;
                }
                else
                    return this.CountNonEmptyRows();
            }
        }
        /// <summary>
        /// Fallback count without view mapping. A model without INonEmptyCells reports its full row
        /// count, and a missing model gives -1.
        /// </summary>
        internal int CountNonEmptyRows()
        {
            if (this.dataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
                return ((FarPoint.Win.Spread.Model.INonEmptyCells)this.dataModel).NonEmptyRowCount;
            if (this.dataModel != null)
                return this.dataModel.RowCount;
            else
                return -1;
        }

        /// <summary>
        /// Gets the number of columns in the SheetView object that contain data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NonEmptyColumnCount
        {
            get
            {
                // Same approach as NonEmptyRowCount, but columns are enumerated through
                // NextNonEmptyColumnInRow with row -1 and mapped to view column indexes.
                if (this.ColumnViewIndexes != null && this.ColumnViewIndexes.PopulatedEnd > 0 && this.dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)
                {
                    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 enumeration = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)this.dataModel;
                    int maxColumn = -1;
                    int modelColumn = -1;
                    do
                    {
                        maxColumn = Math.Max(this.GetViewColumnFromModelColumn(modelColumn), maxColumn);
                        modelColumn = enumeration.NextNonEmptyColumnInRow(-1, modelColumn);
                    }
                    while (modelColumn != -1);
                    // Highest view column with data plus one, so blank columns in between still
                    // count.
                    return maxColumn + 1;
                }
                else
                    return this.CountNonEmptyColumns();
            }
        }
        /// <summary>
        /// Fallback count without view mapping. A model without INonEmptyCells reports its full
        /// column count, and a missing model gives -1.
        /// </summary>
        internal int CountNonEmptyColumns()
        {
            if (this.dataModel is FarPoint.Win.Spread.Model.INonEmptyCells)
                return ((FarPoint.Win.Spread.Model.INonEmptyCells)this.dataModel).NonEmptyColumnCount;
            if (this.dataModel != null)
                return this.dataModel.ColumnCount;
            else
                return -1;
        }

        /// <summary>
        /// Determines whether any cells in the specified row are currently selected.
        /// </summary>
        public bool IsAnyCellInRowSelected(int row)
        {
            if (this.selectionModel == null)
                return false;
            return this.selectionModel.IsAnyCellInRowSelected(row);
        }

        /// <summary>
        /// Determines whether any cells in the specified column are currently selected.
        /// </summary>
        public bool IsAnyCellInColumnSelected(int column)
        {
            if (this.selectionModel == null)
                return false;
            return this.selectionModel.IsAnyCellInColumnSelected(column);
        }

        /// <summary>
        /// Determines whether the specified cell is currently selected.
        /// </summary>
        public bool IsSelected(int row, int column)
        {
            if (this.selectionModel == null)
                return false;
            return this.selectionModel.IsSelected(row, column);
        }

        /// <summary>
        /// Specifies how many cell selections can be made in the spreadsheet.
        /// </summary>
        [FpDescription("SheetView.SelectionPolicy")]
        public FarPoint.Win.Spread.Model.SelectionPolicy SelectionPolicy
        {
            get
            {
                if (this.selectionModel != null)
                    return this.selectionModel.SelectionPolicy;
                else
                    return FarPoint.Win.Spread.Model.SelectionPolicy.Range;
            }
            set
            {
                // RaisePropertyChanging fires only for a real change and runs before the model is
                // updated.
                if (this.selectionModel == null || value == this.selectionModel.SelectionPolicy)
                    return;
                this.RaisePropertyChanging("SelectionPolicy", (object)value);
                this.selectionModel.SelectionPolicy = value;
            }
        }
        private bool ShouldSerializeSelectionPolicy()
        {
            RalraNo ralraNo = this.RalraNo;
            // The default that is not serialized depends on the owner's legacy setting: Range with
            // the PropertyDefaults legacy flag or no owner, MultiRange otherwise.
            if (ralraNo == null || (ralraNo.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
                return this.SelectionPolicy != FarPoint.Win.Spread.Model.SelectionPolicy.Range;
            else
                return this.SelectionPolicy != FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
        }

        /// <summary>
        /// Determines the unit of selection.
        /// </summary>
        [DefaultValue(FarPoint.Win.Spread.Model.SelectionUnit.Cell)]
        [FpDescription("SheetView.SelectionUnit")]
        public FarPoint.Win.Spread.Model.SelectionUnit SelectionUnit
        {
            get
            {
                if (this.selectionModel != null)
                    return this.selectionModel.SelectionUnit;
                else
                    return FarPoint.Win.Spread.Model.SelectionUnit.Cell;
            }
            set
            {
                if (this.selectionModel == null)
                    return;
                this.selectionModel.SelectionUnit = value;
            }
        }

        /// <summary>
        /// Returns a Boolean value specifying if a column has a page break set.
        /// </summary>
        public bool GetColumnPageBreak(int column)
        {
            return this.columnAxisModel.GetPageBreak(this.GetModelColumnFromViewColumn(column));
        }

        /// <summary>
        /// Returns a Boolean value specifying if a row has a page break set.
        /// </summary>
        public bool GetRowPageBreak(int row)
        {
            return this.rowAxisModel.GetPageBreak(this.GetModelRowFromViewRow(row));
        }

        /// <summary>
        /// Sets whether the specified column has a page break.
        /// </summary>
        public void SetColumnPageBreak(int column, bool value)
        {
            // Index -1 passes this check and is mapped like any other index. Anything past the end
            // is ignored without error.
            if (column >= this.ColumnCount || column < -1)
                return;
            this.columnAxisModel.SetPageBreak(this.GetModelColumnFromViewColumn(column), value);
        }

        /// <summary>
        /// Sets whether the specified row has a page break.
        /// </summary>
        public void SetRowPageBreak(int row, bool value)
        {
            if (row >= this.RowCount || row < -1)
                return;
            this.rowAxisModel.SetPageBreak(this.GetModelRowFromViewRow(row), value);
        }

        /// <summary>
        /// Gets the column that has the object assigned to its Tag property.
        /// </summary>
        public Column GetColumnFromTag(Column columnToStart, object tagToFind)
        {
            // The search resumes just after columnToStart, so repeated calls walk through every
            // column whose tag matches. A null tag always gives null.
            int startIndex = columnToStart == null ? 0 : columnToStart.Index + 1;
            Column found = (Column)null;
            if (tagToFind != null)
            {
                for (int index = startIndex; index < this.Columns.Count; ++index)
                {
                    found = this.Columns[index];
                    // Tags are compared with the Equals of tagToFind, so the match follows the
                    // search value's equality.
                    if (tagToFind.Equals(found.Tag))
                        break;
                    else
                        found = (Column)null;
                }
            }
            return found;
        }

        /// <summary>
        /// Gets the row that has the object assigned to its Tag property.
        /// </summary>
        public Row GetRowFromTag(Row rowToStart, object tagToFind)
        {
            int startIndex = 0;
            // If rowToStart is not found, the search starts from row 0.
            if (rowToStart != null)
            {
                for (int index = 0; index < this.Rows.Count; ++index)
                {
                    if (this.Rows[index] != null && this.Rows[index].Equals((object)rowToStart))
                    {
                        startIndex = index + 1;
                        break;
                    }
                }
            }
            for (int index = startIndex; index < this.Rows.Count; ++index)
            {
                if (this.Rows[index] != null && this.Rows[index].Tag != null && this.Rows[index].Tag.Equals(tagToFind))
                    return this.Rows[index];
            }
            return (Row)null;
        }

        /// <summary>
        /// Gets the cell that has the object assigned to its Tag property.
        /// </summary>
        public Cell GetCellFromTag(Cell cellToStart, object tagToFind)
        {
            int startRow = -1;
            int startColumn = -1;
            // If cellToStart is null or not found, the search starts from row 0, column 0.
            if (cellToStart != null)
            {
                for (int rowIndex = 0; rowIndex < this.Rows.Count; ++rowIndex)
                {
                    for (int columnIndex = 0; columnIndex < this.Columns.Count; ++columnIndex)
                    {
                        if (this.Cells[rowIndex, columnIndex] != null && this.Cells[rowIndex, columnIndex].Equals((object)cellToStart))
                        {
                            startRow = rowIndex;
                            // The search continues from the cell to the right of cellToStart. It
                            // may start one column past the end, which the inner loop skips,
                            // moving on to the next row.
                            startColumn = columnIndex + 1;
                            break;
                        }
                    }
                    if (startRow != -1 && startColumn != -1)
                        break;
                }
            }
            if (startRow == -1)
            {
                startRow = 0;
                startColumn = 0;
            }
            for (int rowIndex = startRow; rowIndex < this.Rows.Count; ++rowIndex)
            {
                for (int columnIndex = startColumn; columnIndex < this.Columns.Count; ++columnIndex)
                {
                    if (this.Cells[rowIndex, columnIndex] != null && this.Cells[rowIndex, columnIndex].Tag != null && this.Cells[rowIndex, columnIndex].Tag.Equals(tagToFind))
                        return this.Cells[rowIndex, columnIndex];
                }
                // Only the first row scanned starts partway along; every later row starts at
                // column 0.
                startColumn = 0;
            }
            return (Cell)null;
        }

        /// <summary>Gets a programmer-defined value that is associated with the specified item or item context.</summary>
        /// <param name="row">The row index of the cell with the item.</param>
        /// <param name="column">The column index of the cell with the item. </param>
        /// <returns>Returns the programmer-defined value that is associated with the specified item or item context.</returns>
        public object GetTag(int row, int column)
        {
            // Using -1 for both indexes means the sheet itself, -1 for only the row means a column
            // header, and -1 for only the column means a row header. View indexes are mapped to
            // model indexes before each lookup. Other out-of-range input gives null.
            if (row == -1 && column == -1)
                return Tag;
            else if (row == -1 && 0 <= column && column < ColumnCount)
                return this.columnAxisModel.GetTag(GetModelColumnFromViewColumn(column));
            else if (column == -1 && 0 <= row && row < RowCount)
                return this.rowAxisModel.GetTag(GetModelRowFromViewRow(row));
            else if (0 <= row && row < this.RowCount && (0 <= column && column < this.ColumnCount))
                return this.dataModel.GetTag(this.GetModelRowFromViewRow(row), this.GetModelColumnFromViewColumn(column));
            return null;
        }

        /// <summary>Sets a programmer-defined value that is associated with the specified item or item context.</summary>
        /// <param name="row">The row index of the item. </param>
        /// <param name="column">The column index of the item. </param>
        /// <param name="value">An <see cref="System.Object" /> value associated with the specified item or item context. </param>
        public void SetTag(int row, int column, object value)
        {
            // Uses the same -1 rules as GetTag. Out-of-range input is ignored without error.
            if (row == -1 && column == -1)
                Tag = value;
            else if (row == -1 && 0 <= column && column < ColumnCount)
                this.columnAxisModel.SetTag(GetModelColumnFromViewColumn(column), value);
            else if (column == -1 && 0 <= row && row < RowCount)
                this.rowAxisModel.SetTag(GetModelRowFromViewRow(row), value);
            else if (0 <= row && row < this.RowCount && (0 <= column && column < this.ColumnCount))
                this.dataModel.SetTag(this.GetModelRowFromViewRow(row), this.GetModelColumnFromViewColumn(column), value);
        }
        /// <summary>
        /// Sets or retrieves a value indicating whether it will case you to receive a request for a new name for the sheetview.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Rename
        {
            get { return renameEnabled; }
            set { this.renameEnabled = value; }
        }

        void ISupportInitialize.BeginInit()
        {
            // Formula parsing is suspended, and the design-time data binding and named styles are
            // captured, only for a root worksheet.
            bool filterParsingSuspended = ((GrapeCity.Spreadsheet.ISheet)Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            // BeginInit can nest. Only the outermost call does the setup; inner calls only raise
            // initNestCount and return before the rest runs.
            if (!this.isLoading)
            {
                this.isLoading = true;
                if (filterParsingSuspended)
                    SuspendFormulaParsing();
            }
            else
            {
                this.initNestCount++;
                return;
            }
            if (filterParsingSuspended)
            {
                if (Site != null && Site.DesignMode)
                {
                    designDataSource = DataSource;
                    designDataMember = DataMember;
                }
                // Named styles are cleared only when they are the same collection the owning
                // RalraNo holds, so the sheet does not keep the control's shared instance while
                // loading.
                if (this.spreadViews.Count > 0)
                {
                    RalraNo owner = ((SpreadView)spreadViews[0]).Owner;
                    if (owner.NamedStyles == NamedStyles)
                        NamedStyles = null;
                }
            }
            // The print settings are detached from the sheet on every outermost BeginInit,
            // whatever the worksheet type.
            if (printInfo != null)
                printInfo.ClearSheet();
        }
    }
}
