/*
 * Handles a sheet's autofiltering, tables and several display-setting objects. Column filters are
 * applied or cleared through an AutoFilterAdapter and the sheet's row filter, while the filter bar
 * and the autofilter mode decide which filtering UI is active. The group bar, scrolling content
 * and preview row settings objects are created on first read. Their change events are re-raised as
 * sheet property changes named after the owning property. Tables are created, attached and removed
 * through TableViewManager; the isUpdatingAxes flag is raised around each change and the table's
 * range is repainted in every view afterwards. GetLastUsedColumn combines tables, data, styles and
 * spans to find the right edge of used content.
 */
namespace FarPoint.Win.Spread
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using IList = System.Collections.IList;
using PropertyChangingEventArgs = System.ComponentModel.PropertyChangingEventArgs;

    public partial class SheetView
        : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles,
          ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback,
          System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport,
          IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Applies or clears the filter of one view column. With a null item, a column that is
        /// currently filtered is cleared: directly on the adapter when the sheet has no row filter,
        /// otherwise by filtering with the row filter's AllString. With an item, the item is
        /// inserted into the adapter and the column is filtered by the item's display name at the
        /// returned index. A null rangeModel makes the call do nothing.
        /// </summary>
        internal void ApplyColumnFilter(AutoFilterAdapter rangeModel, int column, IFilterItem item, bool isCheckOnly, bool loading, bool hideRows)
        {
            if (rangeModel != null)
            {
                if (item == null)
                {
                    // The filtered check and Clear below both use the model column, made
                    // relative to the start of the filter range.
                    if (rangeModel.IsColumnFiltered(GetModelColumnFromViewColumn(column) - rangeModel.Range.Column))
                    {
                        // Without a row filter there is nothing to refilter through, so the
                        // adapter's column state is cleared in place.
                        if (this.rowFilter == null)
                        {
                            rangeModel.Clear(GetModelColumnFromViewColumn(column) - rangeModel.Range.Column, true, true, false);
                        }
                        else
                        {
                            FilterColumn(rangeModel, column, rowFilter.AllString, 0, loading, hideRows, true, -1, false);
                        }
                    }
                }
                else
                {
                    int filterIndex;
                    // Out-of-range view columns are ignored without any error. filterIndex is only
                    // read when InsertFilterItem reports success.
                    if (0 <= column
                        && column < ColumnCount
                        && InsertFilterItem(rangeModel, column, item, out filterIndex))
                    {
                        FilterColumn(rangeModel, column, item.DisplayName, -1, loading, hideRows, true, filterIndex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Looks the item up against the sheet's own rowFilter field rather than a caller-supplied
        /// filter.
        /// </summary>
        internal IFilterItem GetColumnFilterItem(int column)
        {
            return FindFilterItem(this.rowFilter, column);
        }

        /// <summary>
        /// When the given filter is the sheet's current RowFilter, an item held by the filter bar
        /// wins. Otherwise the column's current filter string is matched against the display names
        /// in its filter definition. It returns null when the column is unfiltered, has no
        /// definition, has an empty item list, has no filter string, or no name matches.
        /// </summary>
        internal IFilterItem FindFilterItem(IRowFilter rowFilter, int column)
        {
            if (rowFilter == this.RowFilter)
            {
                // Reading FilterBar can create the filter bar lazily as a side effect.
                IFilterItem filter = FilterBar.GetFilterItem(column);
                if (filter != null)
                {
                    return filter;
                }
            }

            if (rowFilter != null)
            {
                // The row filter is keyed by model column, so the view column is mapped first.
                int modelColumn = GetModelColumnFromViewColumn(column);

                if (rowFilter.IsFiltered(modelColumn))
                {
                    FilterColumnDefinition definition = rowFilter.GetFilterColumnDefinition(modelColumn);
                    if (definition != null)
                    {
                        FilterItemCollection items = definition.Filters;
                        if (items != null && items.Count > 0)
                        {
                            string filterStr = rowFilter.GetColumnFilterBy(modelColumn);
                            if (filterStr != null)
                            {
                                foreach (IFilterItem filter in items)
                                {
                                    // The comparison is ordinal and case-sensitive, and the first
                                    // match wins, so a later item with a duplicate name is never
                                    // returned.
                                    if (string.Equals(filterStr, filter.DisplayName))
                                    {
                                        return filter;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the worksheet's AutoFilter is not an AutoFilterAdapter. The index is
        /// relative to the filter range start: with viewColumn 4 and a range starting at column 2,
        /// entry 2 is read.
        /// </summary>
        internal GrapeCity.Spreadsheet.Filter GetColumnActiveFilter(int viewColumn)
        {
            AutoFilterAdapter rangeModel = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter as AutoFilterAdapter;
            return rangeModel == null ? null : rangeModel[viewColumn - rangeModel.Range.Column].ActiveFilter;
        }
        #region AutoFilter

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.FilterBar"]/*' />
        [FpDescriptionAttribute("SheetView.FilterBar")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public FilterBar FilterBar
        {
            get
            {
                // The bar is only created for sheets whose worksheet type is Worksheet; for other
                // types this getter keeps returning null. A new bar is sized to the current
                // ColumnCount and mirrored into documentModels so both hold the same instance.
                if (this.filterBar == null && ((GrapeCity.Spreadsheet.ISheet)Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                {
                    this.filterBar = new FilterBar(this, this.ColumnCount, this.NamedStyles);
                    if (documentModels != null)
                    {
                        documentModels.filterBarField = this.filterBar;
                    }
                }
                return this.filterBar;
            }
            // The old bar is detached from this sheet before it is replaced, so it no longer
            // refers back here. The new bar is mirrored into documentModels and then attached.
            internal set
            {
                if (this.filterBar != null)
                {
                    this.filterBar.SheetView = null;
                }
                this.filterBar = value;
                if (documentModels != null)
                {
                    documentModels.filterBarField = this.filterBar;
                }
                if (this.filterBar != null)
                {
                    this.filterBar.SheetView = this;
                }
            }
        }
        /// <summary>
        /// Acts only when the filter's range row is -1; any other range leaves the row filter
        /// untouched. The old filter is reset and invalidated, detached if it is a DefaultRowFilter
        /// bound to a common autofilter, and then replaced by a fresh HideRowFilter attached to
        /// this sheet.
        /// </summary>
        internal void ApplyAutoFilterRange(GrapeCity.Spreadsheet.AutoFilter _filter, bool setColumns)
        {
            if (_filter.Range.Row == -1)
            {
                if (this.rowFilter != null)
                {
                    this.rowFilter.ResetFilter(-1);
                    InvalidateRowFilter(true, false);
                }
                if (this.rowFilter is DefaultRowFilter)
                {
                    DefaultRowFilter dWorksheetAutoFilter = (DefaultRowFilter)this.rowFilter;
                    if (dWorksheetAutoFilter.SpreadCommonAutoFilter != null)
                    {
                        ((DefaultRowFilter)this.rowFilter).DetachFromSheetView();
                    }
                }
                this.rowFilter = new HideRowFilter(this);
                ((DefaultRowFilter)this.rowFilter).AttachToSheetView(this);
                if (setColumns)
                {
                    // Registers every column of the range inclusively. For example, Column 2 and
                    // Column2 4 add columns 2, 3 and 4.
                    for (int column = _filter.Range.Column; column <= _filter.Range.Column2; column++)
                    {
                        this.rowFilter.AddColumn(column);
                    }
                }
            }
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AutoFilter"]/*' />
        [DefaultValue(true)]
        [FpDescriptionAttribute("SheetView.AutoFilter")]
        public bool AutoFilter
        {
            get
            {
                // True unless the row filter supports manual mode and is set to manual. A null row
                // filter therefore reads as true.
                return !(this.rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)this.rowFilter).IsManual;
            }

            set
            {
                bool old = this.AutoFilter;
                // Turning autofilter off needs a filter that can hold the manual flag, so a
                // HideRowFilter is created when none exists.
                if (!value && this.RowFilter == null)
                {
                    this.RowFilter = new HideRowFilter(this);
                }
                // The change event fires only when the value actually changes and the filter
                // supports manual mode. Otherwise the set is silent.
                if (old != value && this.rowFilter is IManualRowFilterSupport)
                {
                    ((IManualRowFilterSupport)rowFilter).IsManual = !value;
                    FirePropertyChanged("AutoFilter");
                }
            }
        }
        #endregion

        #region AutoFilterMode
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AutoFilterMode"]/*' />
        [FpDescriptionAttribute("SheetView.AutoFilterMode")]
        public AutoFilterMode AutoFilterMode
        {
            get
            {
                return AutoFilterState;
            }
            set
            {
                // Setting the same mode does nothing. Leaving FilterBar mode first clears the
                // filter bar's items.
                if (AutoFilterState != value)
                {
                    if (this.AutoFilterState == AutoFilterMode.FilterBar)
                    {
                        this.FilterBar.ResetFilterItems();
                    }
                    // Every mode except RangeFilter removes an existing worksheet range
                    // autofilter. A range whose row is -1 counts as no range and is left alone.
                    if (value != AutoFilterMode.RangeFilter && ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).AutoFilter != null)
                    {
                        if (((GrapeCity.Spreadsheet.Worksheet)this.worksheet).AutoFilter.Range.Row != -1)
                        {
                            ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).AutoFilter.Delete();
                        }
                    }
                    AutoFilterState = value;
                    FirePropertyChanged("AutoFilterMode");
                    UpdatePropArray("AutoFilterMode", this.AutoFilterMode);
                    // Autofilter sort info is dropped when the new mode is neither RangeFilter nor
                    // EnhancedContextMenu.
                    if (AutoFilterState != AutoFilterMode.RangeFilter && AutoFilterState != global::FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu && this.HasAutoFilterSort())
                    {
                        this.EnhancedSortInfo = null;
                    }
                    // Each view repaints all of its column header cells so they are drawn under
                    // the new mode.
                    foreach (SpreadView activeView in SpreadViews)
                    {
                        activeView.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    }
                }
            }
        }

        private bool ShouldSerializeAutoFilterMode()
        {
            // A missing RalraNo is treated the same as legacy property defaults.
            RalraNo spread = this.RalraNo;
            // The serialization default depends on legacy property defaults. It is FilterGadget under
            // legacy defaults and EnhancedContextMenu otherwise.
            if (spread == null || (spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
            {
                return AutoFilterState != AutoFilterMode.FilterGadget;
            }

            return AutoFilterState != AutoFilterMode.EnhancedContextMenu;
        }

        #endregion AutoFilterMode

        #region EnhancedFilterSortingMode

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.EnhancedFilterSortingMode"]/*' />
        [DefaultValue(EnhancedFilterSortingMode.Default)]
        [FpDescriptionAttribute("SheetView.EnhancedFilterSortingMode")]
        public EnhancedFilterSortingMode EnhancedFilterSortingMode
        {
            get
            {
                return this.EnhancedFilterSorting;
            }
            set
            {
                // Change notification and the property array update happen only on an actual
                // change.
                if (this.EnhancedFilterSorting != value)
                {
                    this.EnhancedFilterSorting = value;
                    FirePropertyChanged("EnhancedFilterSortingMode");
                    UpdatePropArray("EnhancedFilterSortingMode", this.EnhancedFilterSortingMode);
                }
            }
        }
        #endregion

        #region GroupBarInfo

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.GroupBarInfo"]/*' />
        [FpDescriptionAttribute("SheetView.GroupBarInfo")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public GroupBarInfo GroupBarInfo
        {
            get
            {
                // Created on first read and subscribed at once, so changes inside the object are
                // always forwarded.
                if (GroupBar == null)
                {
                    GroupBar = new GroupBarInfo();
                    GroupBar.PropertyChanged += new PropertyChangedEventHandler(OnGroupBarInfoChanged);
                }
                return GroupBar;
            }
            set
            {
                // The old object is unsubscribed before the swap; removal works with a new
                // delegate because delegates compare equal by target and method. A null value is
                // replaced by a default GroupBarInfo, and the final call with null args fires
                // plain "GroupBarInfo".
                if (GroupBar != value)
                {
                    if (GroupBar != null)
                        GroupBar.PropertyChanged -= new PropertyChangedEventHandler(OnGroupBarInfoChanged);
                    if (value == null)
                        GroupBar = new GroupBarInfo();
                    else
                        GroupBar = value;
                    GroupBar.PropertyChanged += new PropertyChangedEventHandler(OnGroupBarInfoChanged);
                    OnGroupBarInfoChanged(this, null);
                }
            }
        }

        private void OnGroupBarInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            // A child change named P is forwarded as "GroupBarInfo.P"; a null argument gives just
            // "GroupBarInfo".
            String s = (e == null) ? "" : "." + e.PropertyName;
            FirePropertyChanged("GroupBarInfo" + s);
        }

        #endregion

        #region GroupingPolicy

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="RalraNo.GroupingPolicy"]/*' />
        [DefaultValue(FarPoint.Win.Spread.Model.GroupingPolicy.NotSet)]
        [Browsable(true), FpDescriptionAttribute("RalraNo.GroupingPolicy")]
        public FarPoint.Win.Spread.Model.GroupingPolicy GroupingPolicy
        {
            get
            {
                // A GroupDataModel owns the live policy. The field is only reported when the data
                // model is some other type.
                GroupDataModel dataModel = Models.Data as GroupDataModel;
                if (dataModel != null)
                {
                    return dataModel.GroupingPolicy;
                }
                return groupingPolicy;
            }
            set
            {
                // The field is always updated, and the value is also pushed to a GroupDataModel
                // when one is present.
                groupingPolicy = value;
                GroupDataModel dataModel = Models.Data as GroupDataModel;
                if (dataModel != null)
                {
                    dataModel.GroupingPolicy = groupingPolicy;
                }
            }
        }

        #endregion

        #region ScrollingContentInfo
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.ScrollingContentInfo"]/*' />
        [
            FpDescriptionAttribute("SheetView.ScrollingContentInfo"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)
        ]
        public ScrollingContentInfo ScrollingContentInfo
        {
            get
            {
                if (ScrollingContent == null)
                {
                    ScrollingContent = new ScrollingContentInfo();
                    ScrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
                }
                // Restores the forwarding subscription when the object has no handlers. A newly
                // created object already has one, so it is not subscribed twice.
                if (ScrollingContent.GetPropertyChangedHandler() == null)
                {
                    ScrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
                }
                return ScrollingContent;
            }
            set
            {
                // Same swap pattern as GroupBarInfo: unsubscribe the old object, replace null with
                // a default, subscribe the new one and raise an unsuffixed change.
                if (ScrollingContent != value)
                {
                    if (ScrollingContent != null)
                        ScrollingContent.PropertyChanged -= new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
                    if (value == null)
                        ScrollingContent = new ScrollingContentInfo();
                    else
                        ScrollingContent = value;
                    ScrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
                    OnScrollingContentInfoChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Before the change is announced, every view whose fillRenderer exists reloads its
        /// parameters from the new settings. Views without a renderer are skipped.
        /// </summary>
        private void OnScrollingContentInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            if (spreadViews != null && spreadViews.Count > 0)
            {
                for (int index = 0; index < spreadViews.Count; index++)
                {
                    global::ScrollingContentRenderer wrappedPanel = ((SpreadView)spreadViews[index]).fillRenderer;

                    if (wrappedPanel != null)
                        wrappedPanel.SetParameters();
                }
            }
            String s = (e == null) ? "" : "." + e.PropertyName;
            FirePropertyChanged("ScrollingContentInfo" + s);
        }
        #endregion ScrollingContentInfo

        #region PreviewRowInfo

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.PreviewRowInfo"]/*' />
        [
            FpDescriptionAttribute("SheetView.PreviewRowInfo"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)
        ]
        public PreviewRowInfo PreviewRowInfo
        {
            get
            {
                if (PreviewRowData == null)
                {
                    PreviewRowData = new PreviewRowInfo();
                    PreviewRowData.PropertyChanged += OnPreviewRowInfoChanged;
                    PreviewRowData.PropertyChanging += OnPreviewRowInfoChanging;
                }
                return PreviewRowData;
            }
            set
            {
                if (PreviewRowData != value)
                {
                    // A null value is replaced by a default PreviewRowInfo.
                    PreviewRowInfo newInfo = value ?? new PreviewRowInfo();

                    // only notify if Visibility or Height are changed
                    bool shouldNotifyChange = (PreviewRowData == null || !PreviewRowData.Visible)
                                              && newInfo.Visible;
                    // Layout is rebuilt only when the row becomes visible, or when it was visible
                    // and is now hidden or has a new height. For example, visible at height 20 to
                    // visible at height 30 triggers it, while hidden to hidden does not.
                    shouldNotifyChange = shouldNotifyChange
                                         || (PreviewRowData != null && PreviewRowData.Visible
                                             && (!newInfo.Visible || PreviewRowData.Height != newInfo.Height));

                    if (shouldNotifyChange)
                    {
                        // Opens a drawing update that is closed below, after the axis caches are
                        // invalidated.
                        this.DrawingContainer.BeginUpdate();
                    }

                    if (PreviewRowData != null)
                    {
                        PreviewRowData.PropertyChanged -= OnPreviewRowInfoChanged;
                        PreviewRowData.PropertyChanging -= OnPreviewRowInfoChanging;
                    }
                    PreviewRowData = newInfo;
                    PreviewRowData.PropertyChanged += OnPreviewRowInfoChanged;
                    PreviewRowData.PropertyChanging += OnPreviewRowInfoChanging;

                    if (shouldNotifyChange)
                    {
                        CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                        this.DrawingContainer.EndUpdate(true);
                    }
                    // Called with null args, so the Height/Visible branch is skipped and only the
                    // layout reset or the plain "PreviewRowInfo" event runs.
                    OnPreviewRowInfoChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Closes the drawing update opened by OnPreviewRowInfoChanging, using the same conditions:
        /// a Height change counts only while the preview row is visible, and a Visible change
        /// always counts. Each close invalidates the axis caches first so the layout is recomputed.
        /// </summary>
        private void OnPreviewRowInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && (e.PropertyName == "Height" || e.PropertyName == "Visible"))
            {
                if (e.PropertyName == "Height")
                {
                    if (PreviewRowData.Visible)
                    {
                        CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                        DrawingContainer.EndUpdate(true);
                    }
                }
                else
                {
                    CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                    DrawingContainer.EndUpdate(true);
                }
            }

            // A child sheet with no change subscribers resets the layout of every SpreadView of
            // its root sheet and raises no property event.
            if (propertyChangedHandler == null && this.parentSheet != null)
            {
                for (int i = 0; i < this.GetRootSheet().spreadViews.Count; i++)
                {
                    if (this.GetRootSheet().spreadViews[i] is SpreadView)
                        ((SpreadView)this.GetRootSheet().spreadViews[i]).ResetLayout();
                }
                return;
            }

            // A child change named P is raised as "PreviewRowInfo.P".
            string s = e == null ? "" : "." + e.PropertyName;
            FirePropertyChanged("PreviewRowInfo" + s);
        }

        /// <summary>
        /// Opens the drawing update ahead of a Height or Visible change. The conditions mirror the
        /// Changed handler so that each BeginUpdate is paired with one EndUpdate(true).
        /// </summary>
        private void OnPreviewRowInfoChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "Height" || e.PropertyName == "Visible")
            {
                if (e.PropertyName == "Height")
                {
                    if (PreviewRowData.Visible)
                        DrawingContainer.BeginUpdate();
                }
                else
                    DrawingContainer.BeginUpdate();
            }
        }

        #endregion

        #region RowHeaderSelectorIndex
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.RowHeaderSelectorIndex"]/*' />
        [
            DefaultValue(-1),
            FpDescriptionAttribute("SheetView.RowHeaderSelectorIndex")
        ]
        public int RowHeaderSelectorIndex
        {
            get
            {
                return CachedRowIndex;
            }
            set
            {
                // While loading, the value is stored with no range check and no events.
                if (isLoading)
                {
                    CachedRowIndex = value;
                    return;
                }
                // Accepts -1 through the row header column count minus one, and ignores anything
                // else without error. With 3 row header columns, -1, 0, 1 and 2 are accepted and 3
                // is ignored.
                if (CachedRowIndex != value && -1 <= value && value < rowHeaderDataModel.ColumnCount)
                {
                    CachedRowIndex = value;

                    FirePropertyChanged("RowHeaderSelectorIndex");
                    UpdatePropArray("RowHeaderSelectorIndex", RowHeaderSelectorIndex);
                }
            }
        }

        #endregion

        #region ShowEditingRowSelector
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.ShowEditingRowSelector"]/*' />
        [
            DefaultValue(false),
            FpDescriptionAttribute("SheetView.showEditingRowSelector")
        ]
        public bool ShowEditingRowSelector
        {
            get
            {
                return ShowEditingRowSelector2;
            }
            set
            {
                // Notifies and records the property only on an actual change.
                if (ShowEditingRowSelector2 != value)
                {
                    ShowEditingRowSelector2 = value;

                    FirePropertyChanged("ShowEditingRowSelector");
                    UpdatePropArray("ShowEditingRowSelector", ShowEditingRowSelector2);
                }
            }
        }
        #endregion ShowEditingRowSelector

        #region ShowRowSelector
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.ShowRowSelector"]/*' />
        [
            DefaultValue(false),
            FpDescriptionAttribute("SheetView.ShowRowSelector")
        ]
        public bool ShowRowSelector
        {
            get
            {
                return this.ShowRowSelector2;
            }
            set
            {
                // Notifies and records the property only on an actual change.
                if (this.ShowRowSelector2 != value)
                {
                    this.ShowRowSelector2 = value;

                    FirePropertyChanged("ShowRowSelector");
                    UpdatePropArray("ShowRowSelector", ShowRowSelector);
                }
            }
        }
        #endregion ShowRowSelector
        #region "Excel Import"

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.GetExcelSheetNames"]/*' />
        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never)
        ]
        public string[] GetExcelSheetNames(string filename, string password)
        {
            // Sheet names come back as an ArrayList and are copied into a string array of the same
            // length.
            global::SpreadExcelExporter import = new global::SpreadExcelExporter(this);
            ArrayList sheetNames = import.ReadFileInfo(filename, password);
            string[] names = new string[sheetNames.Count];
            sheetNames.CopyTo(names);
            return names;
        }
        #endregion

        #region StickyNote

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false)
        ]
        public int GetNoteRowIndex(StickyNoteCommentBase noteBase)
        {
            // Returns -1 when the note is not a CellNote, which includes a null note.
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote = noteBase as FarPoint.Win.Spread.DrawingSpace.Internal.CellNote;
            int rowIndex = -1;
            if (cellNote != null)
            {
                rowIndex = cellNote.Row;
            }
            return rowIndex;
        }

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false)
        ]
        public int GetNoteColumnIndex(StickyNoteCommentBase noteBase)
        {
            // Returns -1 when the note is not a CellNote, which includes a null note.
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote = noteBase as FarPoint.Win.Spread.DrawingSpace.Internal.CellNote;
            int rowIndex = -1;
            if (cellNote != null)
            {
                rowIndex = cellNote.Column;
            }
            return rowIndex;
        }

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false)
        ]
        public float GetNoteZoomFactor(StickyNoteCommentBase noteBase)
        {
            // Defaults to a zoom factor of 1 when the note is not a CellNote.
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote = noteBase as FarPoint.Win.Spread.DrawingSpace.Internal.CellNote;
            float zoomFactor = 1f;
            if (cellNote != null)
            {
                zoomFactor = cellNote.ZoomFactor;
            }
            return zoomFactor;
        }
        #endregion


        /// <summary>
        /// A row of -1 stands for all rows, so it expands to start 0 and count RowCount. For
        /// example, on a 100-row sheet that gives (0, 100). Otherwise the range's own values are
        /// returned.
        /// </summary>
        internal void GetRowSpan(CellRange cellRange, out int cellRangeRow, out int cellRangeRowCount)
        {
            cellRangeRow = cellRange.Row;

            if (cellRangeRow == -1)
            {
                cellRangeRow = 0;
                cellRangeRowCount = this.RowCount;
                return;
            }

            cellRangeRowCount = cellRange.RowCount;
        }

        /// <summary>
        /// A column of -1 stands for all columns, so it expands to start 0 and count ColumnCount.
        /// Otherwise the range's own values are returned.
        /// </summary>
        internal void GetColumnSpan(CellRange cellRange, out int cellRangeColumn, out int cellRangeColumnCount)
        {
            cellRangeColumn = cellRange.Column;

            if (cellRangeColumn == -1)
            {
                cellRangeColumn = 0;
                cellRangeColumnCount = this.ColumnCount;
                return;
            }

            cellRangeColumnCount = cellRange.ColumnCount;
        }

        #region Table
        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(string, int, int, int, int, string)"]/*' />
        public TableView AddTable(string tableName, int row, int column, int rowCount, int columnCount, string tableStyleName)
        {
            // Shows the header row and hides the total row by default.
            return this.AddTable(tableName, row, column, rowCount, columnCount, tableStyleName, true, false);
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(string, int, int, int, int, string, bool, bool)"]/*' />
        public TableView AddTable(string tableName, int row, int column, int rowCount, int columnCount, string tableStyleName, bool visibleHeaderRow, bool visibleTotalRow)
        {
            // An explicit name is used as given, with no unique name generated, and data model
            // validation is on.
            return this.AddTableInternal(tableName, row, column, rowCount, columnCount, tableStyleName, visibleHeaderRow, visibleTotalRow, false, true);
        }

        /// <summary>
        /// Creates the table with isUpdatingAxes raised. The earlier value is restored rather than
        /// false, so a call nested inside another update keeps the outer state. Afterwards the
        /// table's data range is repainted in every view.
        /// </summary>
        internal TableView AddTableInternal(string tableName, int row, int column, int rowCount, int columnCount, string tableStyleName, bool visibleHeaderRow, bool visibleTotalRow, bool makeUniqueName, bool dataModelValidation)
        {
            bool curTableAdding = this.isUpdatingAxes;
            this.isUpdatingAxes = true;
            TableView result = this.TableViewManager.CreateTable(tableName, row, column, rowCount, columnCount, tableStyleName, visibleHeaderRow, visibleTotalRow, makeUniqueName, dataModelValidation);
            this.isUpdatingAxes = curTableAdding;

            CellRange table = result.DataRange;

            InvalidateSpreadViews(table.Row, table.Column, table.RowCount, table.ColumnCount);

            return result;
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.GetTableEnumerator"]/*' />
        public System.Collections.IEnumerator GetTableEnumerator(bool crossSheet)
        {
            // Cross-sheet enumeration yields the keys of the data model's table map, but only when
            // the data model implements ITableModelSupport. Sheet-local enumeration yields the
            // TableView values of the manager. It returns null when neither source is available,
            // so callers must check for it.
            if (crossSheet)
            {
                ITableModelSupport dataModelSupport = this.dataModel as ITableModelSupport;
                if (dataModelSupport != null)
                    return dataModelSupport.GetAllTableData().Keys.GetEnumerator();
            }
            else
            {
                if (this.TableModel != null)
                {
                    return this.TableViewManager.GetTables().Values.GetEnumerator();
                }
            }
            return null;
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.GetTable"]/*' />
        public TableView GetTable(string tableName)
        {
            // Returns null when the name does not resolve to a TableView.
            return this.GetTableRange(tableName) as TableView;
        }


        #region package
        internal void OnTableNameChanged(object sender, TableItemNameChangedEventArgs e)
        {
            // A sender that is not an ITableRange yields args holding a null table.
            TableChangedEventArgs args = new TableChangedEventArgs(sender as ITableRange, TableChangeType.Name);
            this.OnTableChanged(args);
        }

        internal void OnTableRangeChanged(object sender, TableItemChangedEventArgs args)
        {
            ITableRange table = args.Table;

            // A range change is forwarded only when the args carry a table.
            if (table != null)
            {
                TableChangedEventArgs ee = new TableChangedEventArgs(table, TableChangeType.Range);
                this.OnTableChanged(ee);
            }
        }

        internal void OnTableRangeChanging(object sender, TableItemChangingEventArgs e)
        {
            ITableRange table = e.Table;
            // Before a table range changes, each view drops its per-cell state cache and repaints
            // and resets its active button area. This keeps stale button bounds from outliving the
            // old range.
            if (table != null && spreadViews != null)
            {
                foreach (SpreadView panel in this.spreadViews)
                {
                    panel.publicStateByCellKey.Clear();
                    if (!panel.ActiveButton.Area2.IsEmpty)
                        panel.Invalidate(panel.ActiveButton.Area2);
                    panel.ActiveButton = new SpreadView.BoundsInfo();
                }
            }
        }

        internal void OnTablePropertyChanged(object sender, TablePropertyChangedEventArgs e)
        {
            TableView table = sender as TableView;
            if (table != null)
            {
                // Table property changes are always re-raised first. Style-related ones are then
                // followed by a cell refresh and a Style table change.
                this.RaiseTablePropertyChanged(table, e.PropertyName);

                // Only style-related properties repaint cells and raise a Style change.
                // FirstColumn refreshes only the first data column, LastColumn only the last.
                // FilterButtonVisible refreshes only the first data row.
                bool invalidCell = true;
                switch (e.PropertyName)
                {
                    case "StyleName":
                    case "BandedColumns":
                    case "BandedRows":
                        RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, table.DataRange.RowCount, table.DataRange.ColumnCount);
                        break;
                    case "FirstColumn":
                        RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, table.DataRange.RowCount, 1);
                        break;
                    case "LastColumn":
                        // The last data column is the start plus count minus one. For example, a
                        // start of 2 and a count of 4 gives column 5.
                        RaiseCellChanged(table.DataRange.Row, table.DataRange.Column + table.DataRange.ColumnCount - 1, table.DataRange.RowCount, 1);
                        break;
                    case "FilterButtonVisible":
                        RaiseCellChanged(table.DataRange.Row, table.DataRange.Column, 1, table.DataRange.ColumnCount);
                        break;
                    default:
                        invalidCell = false;
                        break;
                }
                if (invalidCell)
                {
                    TableChangedEventArgs ee = new TableChangedEventArgs(table, TableChangeType.Style);
                    this.OnTableChanged(ee);
                }
            }
        }

        /// <summary>
        /// Checks every sheet of the first owner RalraNo, and returns false when the sheet has no
        /// owner.
        /// </summary>
        internal bool IsCustomNameUsed(string name)
        {
            RalraNo spread = this.GetFirstOwnerSpread();
            if (spread != null)
            {
                foreach (SheetView sheet in spread.Sheets)
                {
                    if (sheet.GetCustomName(name, true) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal string GenerateTableName()
        {
            // Passes sync as false, so the pivot table style default is the prefix.
            return GenerateUniqueName(String.Empty, false);
        }

        internal string GenerateTableStyleName()
        {
            return GenerateUniqueName(String.Empty, true);
        }

        /// <summary>
        /// Builds the base as chs, or when chs is empty, the table style default (sync true) or the
        /// pivot table style default (sync false), followed by a space. It then counts up from 1
        /// until the name is neither a style in the collection nor a built-in style name. For
        /// example, with base "X" and "X 1" taken, it returns "X 2". An owner RalraNo must exist,
        /// since it is dereferenced without a check.
        /// </summary>
        internal string GenerateUniqueName(string chs, bool sync = false)
        {
            string s = (String.IsNullOrEmpty(chs) ? (sync ? defaultTableStyleName : defaultPivotTableStyleName) : chs) + " ";
            int i = 0;
            string name;
            RalraNo spread = this.GetFirstOwnerSpread();
            List<string> builtInTableStyleName = spread.TableStyleCollection.BuiltInTableStyleName;
            do
            {
                name = s + (i + 1).ToString();
                i++;
            }
            while (spread.TableStyleCollection[name] != null || builtInTableStyleName.Contains(name));

            return name;
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(string, int, int, int, int)"]/*' />
        public TableView AddTable(string tableName, int row, int column, int rowCount, int columnCount)
        {
            // Uses the owner's default table style, or null when the sheet has no owner.
            return this.AddTable(tableName, row, column, rowCount, columnCount, GetFirstOwnerSpread() == null ? null : GetFirstOwnerSpread().TableStyleCollection.DefaultStyle);
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(int, int, int, int, string)"]/*' />
        public TableView AddTable(int row, int column, int rowCount, int columnCount, string tableStyleName)
        {
            return this.AddTable(row, column, rowCount, columnCount, tableStyleName, true, false);
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(int, int, int, int, string, bool, bool)"]/*' />
        public TableView AddTable(int row, int column, int rowCount, int columnCount, string tableStyleName, bool visibleHeaderRow, bool visibleTotalRow)
        {
            // A null name with makeUniqueName set lets the manager generate the table's name.
            return this.AddTableInternal(null, row, column, rowCount, columnCount, tableStyleName, visibleHeaderRow, visibleTotalRow, true, true);
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(int, int, int, int)"]/*' />
        public TableView AddTable(int row, int column, int rowCount, int columnCount)
        {
            return this.AddTable(row, column, rowCount, columnCount, GetFirstOwnerSpread() == null ? null : GetFirstOwnerSpread().TableStyleCollection.DefaultStyle);
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.AddTable(TableView)"]/*' />
        public bool AddTable(TableView table)
        {
            // Always returns true, with column reconfiguration and data model validation enabled.
            return this.AttachTable(table, true, true);
        }

        /// <summary>
        /// Same isUpdatingAxes save-and-restore bracket as AddTableInternal, followed by a repaint
        /// of the table's data range in every view.
        /// </summary>
        internal bool AttachTable(TableView table, bool reconfigColumn, bool dataModelValidation)
        {
            bool curTableAdding = this.isUpdatingAxes;
            this.isUpdatingAxes = true;
            this.TableViewManager.AddTable(table, reconfigColumn, dataModelValidation);
            this.isUpdatingAxes = curTableAdding;

            CellRange range = table.DataRange;

            InvalidateSpreadViews(range.Row, range.Column, range.RowCount, range.ColumnCount);

            return true;
        }

        /// <summary>
        /// Reapplies each table's backed-up style only if the workbook still has a style of that
        /// name. The backup is cleared either way, so a restore happens at most once per backup.
        /// </summary>
        internal void RestoreTableStyles()
        {
            GrapeCity.Spreadsheet.Tables tables = this.TableModel.Tables;
            for (int i = 0; i < tables.Count; i++)
            {
                global::TableHandle table = (global::TableHandle)tables[i];
                // restore to table style
                TableView tabView = table.TableView;
                if (!string.IsNullOrEmpty(tabView.TableStyleBackup))
                {
                    if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(table).Workbook.TableStyles[tabView.TableStyleBackup] != null)
                    {
                        table.ApplyTableStyle(tabView.TableStyleBackup);
                    }
                    tabView.TableStyleBackup = null;
                }
            }
        }

        /// <summary>
        /// Calls Refresh on every table's view in table index order.
        /// </summary>
        internal void RefreshTables()
        {
            GrapeCity.Spreadsheet.Tables tables = this.TableModel.Tables;
            for (int i = 0; i < tables.Count; i++)
            {
                TableView tableView = ((global::TableHandle)tables[i]).TableView;
                tableView.Refresh();
            }
        }

        /// <summary>
        /// Asks every view to paint diagonal lines over the given range.
        /// </summary>
        internal void InvalidateSpreadViews(int startRow, int columnIndex, int rowCount, int columnCount)
        {
            foreach (SpreadView sheetView in spreadViews)
            {
                sheetView.PaintDiagonalLines(startRow, columnIndex, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Clears the per-cell state cache of every view.
        /// </summary>
        internal void ClearInvalidatedCells()
        {
            foreach (SpreadView sheetView in spreadViews)
            {
                sheetView.publicStateByCellKey.Clear();
            }
        }

        /// <include file='doc\SheetView.uex' path='docs/doc[@for="SheetView.RemoveTable"]/*' />
        public void RemoveTable(string tableName, bool clearCells = false)
        {
            // A sheet with no tables makes this a no-op. Otherwise removal is delegated,
            // optionally clearing cells.
            if (this.TableModel.Count > 0)
            {
                this.TableViewManager.RemoveTable(tableName, clearCells);
            }
        }

        /// <summary>
        /// Returns null when the sheet has no RalraNo.
        /// </summary>
        internal TableStyle GetTableStyle(string styleName)
        {
            RalraNo spread = this.RalraNo;
            if (spread != null)
            {
                return spread.GetTableStyle(styleName);
            }
            return null;
        }
        #endregion
        #endregion
        #region Private Method

        /// <summary>
        /// Gets the last used column in the given range, taking tables, data, styles and spans into account.
        /// </summary>
        internal int GetLastUsedColumn(int row, int column, int rowCount, int columnCount)
        {
            // The result starts at the range's first column and is pushed right by each source in
            // turn.
            int lastNonEmptyColumn = column;

            // Any table in the range raises the result to that table's last column.
            if (this.TableModel.Count > 0)
            {
                List<ITableRange> tableViews = this.TableModel.GetTablesInRange(row, column, rowCount, columnCount);
                if (tableViews != null && tableViews.Count > 0)
                {
                    foreach (ITableRange tableView in tableViews)
                    {
                        int newColumn = tableView.LastColumnIndex;
                        if (lastNonEmptyColumn < newColumn)
                        {
                            lastNonEmptyColumn = newColumn;
                        }
                    }
                }
            }

            // The scans begin one row before row and end at row + rowCount - 1. For example, row
            // 10 with rowCount 5 scans through row 14.
            int startRowIndex = row - 1;
            int endRowIndex = row + rowCount - 1;
            int tempLastNonEmptyColumn = lastNonEmptyColumn - 1;
            // The data scan runs only when the sheet's last non-empty data column lies beyond the
            // current result, since otherwise it could not raise it.
            int lastNonEmptyColumnIndex = GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
            if (lastNonEmptyColumnIndex > lastNonEmptyColumn)
            {
                // iterate the non-empty rows
                IOptimizedEnumerationSupport2 optEnum = (IOptimizedEnumerationSupport2)this.dataModel;
                startRowIndex = optEnum.NextNonEmptyRow(startRowIndex);
                while (startRowIndex != -1 && startRowIndex <= endRowIndex)
                {
                    int col = tempLastNonEmptyColumn;
                    // get the last non-empty column in the current row
                    col = optEnum.NextNonEmptyColumnInRow(startRowIndex, col);
                    // Walks each further non-empty column in the row and keeps the last one found.
                    // tempLastNonEmptyColumn carries across rows, so later rows continue from the
                    // furthest column reached so far.
                    while (col != -1)
                    {
                        tempLastNonEmptyColumn = col;
                        lastNonEmptyColumn = col;
                        col = optEnum.NextNonEmptyColumnInRow(startRowIndex, col);
                    }

                    startRowIndex = optEnum.NextNonEmptyRow(startRowIndex);
                }
            }

            // The style scan repeats the data scan over the style model, restarting the row cursor
            // but keeping the column position reached so far.
            int lastNonEmptyStyleColumnIndex = GetLastNonEmptyColumn(NonEmptyItemFlag.Style);
            if (lastNonEmptyStyleColumnIndex > lastNonEmptyColumn)
            {
                // iterate the non-empty style 
                startRowIndex = row - 1;
                IOptimizedEnumerationSupport2 optEnum = (IOptimizedEnumerationSupport2)this.styleModel;
                startRowIndex = optEnum.NextNonEmptyRow(startRowIndex);
                while (startRowIndex != -1 && startRowIndex <= endRowIndex)
                {
                    int col = tempLastNonEmptyColumn;
                    // get the last non-empty column in the current row
                    col = optEnum.NextNonEmptyColumnInRow(startRowIndex, col);
                    while (col != -1)
                    {
                        tempLastNonEmptyColumn = col;
                        lastNonEmptyColumn = col;
                        col = optEnum.NextNonEmptyColumnInRow(startRowIndex, col);
                    }

                    startRowIndex = optEnum.NextNonEmptyRow(startRowIndex);
                }
            }

            // When the result lies strictly inside the range, the span search window is narrowed
            // to start there. For example, column 0, columnCount 10 and result 4 give column 4 and
            // count 6, covering columns 4 through 9.
            if (lastNonEmptyColumn > column && lastNonEmptyColumn < column + columnCount - 1)
            {
                columnCount -= (lastNonEmptyColumn - column);
                column = lastNonEmptyColumn;
            }

            // Spans overlapping the window can extend the result to their last column. For
            // example, a span at column 3 with count 4 ends at column 6.
            if (this.spanModel != null && !this.spanModel.IsEmpty())
            {
                IEnumerator enumerator = this.spanModel.GetEnumerator(row, column, rowCount, columnCount);
                while (enumerator.MoveNext())
                {
                    CellRange area = (CellRange)enumerator.Current;
                    int lastAreaColumn = area.Column + area.ColumnCount - 1;
                    if (lastNonEmptyColumn < lastAreaColumn)
                    {
                        lastNonEmptyColumn = lastAreaColumn;
                    }
                }
            }

            return lastNonEmptyColumn;
        }
        #endregion

        #region Table events
        /// <summary>
        /// Raised by RaiseTablePropertyChanged for every property change reported by a TableView.
        /// </summary>
        internal event global::RecordHandler TablePropertyChanged;

        private void RaiseTablePropertyChanged(TableView table, string propName)
        {
            // The event is only invoked when it has subscribers.
            if (this.TablePropertyChanged != null)
            {
                this.TablePropertyChanged(this, new global::TableViewEventArgs(table, propName));
            }
        }
        #endregion
    }
}
