/*
 * Connects a sheet's or table's column filter definitions to the worksheet autofilter object,
 * which does the actual row hiding. The filter attaches to a SheetView in a fixed order: set the
 * sheet, normalize unfiltered rows, subscribe to model and view events, point filter items at the
 * sheet, then create or update the autofilter and replay cached results. The cached lists
 * FilteredInRows, FilteredOutRows and FilterByStrings hold results loaded by binary or XML
 * deserialization. ApplyAutoFilter pushes them into the live autofilter once and then discards
 * them. Data, style and drag events mark the filter dirty unless manual mode is on.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using FarPoint.Win.Spread.Model;
using System.Xml;
using System.Globalization;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the basic programmatic structure for a filter in <see cref="FarPoint.Win.Spread.SheetView"/>.
    /// </summary>
    /// <remarks>
    /// <para>Adding the <see cref="DefaultRowFilter"/> enables autofiltering. Use the <see cref="AddColumn(int)"/> method to assign a column filter. Once a column filter has been added, you can use the filter's methods to filter the rows shown in the sheet.</para>
    /// </remarks>
    [Serializable()]
    public abstract class DefaultRowFilter : IRowFilter2, IRowFilter, ISerializeSupport, IDeserializationCallback, IManualRowFilterSupport, IRowFilterFrozenSupport, ISerializable
    {
        /// <summary>
        /// Shared zero-length array, created once by the static constructor.
        /// </summary>
        internal static readonly int[] EmptyIntArray;

        #region members
        /// <summary>
        /// Written as "DefaultRowFilter_saveVersion"; the serialization constructor reads the plain
        /// key names only when the stored version is 1 or higher.
        /// </summary>
        const int versionNumber = 1;

        /// <summary>
        /// When true, the cell-update, row add/remove and drag handlers skip InvalidateRowFilter. A
        /// data ModelUpdated event still invalidates. The value is kept by both serializers.
        /// </summary>
        bool isManual;

        // FOR PERFORMANCE OPTIMIZATION
        //
        // These are used for two reasons:
        //
        //   1) To preserve the Rows That Are Filtered In statuses of the Column Filterings
        //      when the filter is initialized and workbook is opened.
        //   2) To preserve the Rows That Are Filtered In statuses after filtering has just been reset
        //      so it doesn't have to be filtered again upon the resetting.
        //
        // These are not used if the values were modified after they are used at one time.
        internal ArrayList FilteredOutRows;
        /// <summary>
        /// One entry per filter column, in FilterColumns order. Each entry is an int[] or null, as
        /// the cast in SortFilterColumns requires. ApplyAutoFilter passes the whole list to
        /// SetFilterInRows.
        /// </summary>
        internal ArrayList FilteredInRows;
        /// <summary>
        /// One query string per filter column, in FilterColumns order. ApplyAutoFilter replays each
        /// entry through SetColumnFilterBy; a null entry clears that column.
        /// </summary>
        internal string[] FilterByStrings;

        /// <summary>
        /// Not serialized, so each deserialization path sets it again. ApplyAutoFilter clears it
        /// only once an autofilter resolves, so a call made while detached leaves the replay
        /// pending.
        /// </summary>
        [NonSerialized]
        internal bool NeedsFilterRefresh;
        /// <summary>
        /// The data model whose Changed event currently has OnDataModelChanged attached. It is kept
        /// so the handler can be removed from the old model after the sheet's DataModel is
        /// replaced.
        /// </summary>
        [NonSerialized]
        private ISheetDataModel sheetViewDataModel;
        /// <summary>
        /// The style model currently subscribed, kept for the same reason as sheetViewDataModel.
        /// </summary>
        [NonSerialized]
        private ISheetStyleModel sheetViewStyleModel;
        [NonSerialized]
        internal SheetView AttachedSheetView;
        /// <summary>
        /// When set, SpreadCommonAutoFilter uses the table's autofilter, and SetupEventHandlers and
        /// DetachEventHandlers do nothing.
        /// </summary>
        [NonSerialized]
        internal TableView AttachedTableView;

        /// <summary>
        /// Result of the last IsAnyColumnFilteredInRange call. RefreshColumnFiltersCore reads it
        /// and then resets it to false, so the two calls work as a pair around a column operation.
        /// </summary>
        internal bool FilteredInRange;

        bool showFilterIndicator = true;
        /// <summary>
        /// Rows that ClearUnfilteredRowBits removes from a hidden-rows bitmap. The setter and
        /// NormalizeUnfilteredRows keep it within the attached sheet's row range.
        /// </summary>
        int[] unfilteredRowIndexes = new int[0];
        BorderStyle dropDownBorderStyle = BorderStyle.Fixed3D;
        /// <summary>
        /// Used as the frozen-rows setting only while no sheet is attached. Once attached, the
        /// worksheet's FrozenRowsFiltered behavior flag takes over, and attaching copies this value
        /// into that flag.
        /// </summary>
        bool filterFrozenRows = true;
        internal FilterColumnDefinitionCollection FilterColumns = new FilterColumnDefinitionCollection();
        /// <summary>
        /// Returned by GetColumnFilterBy when the active default filter shows all, blanks or
        /// non-blanks; the labels are kept by both serializers.
        /// </summary>
        internal string AllLabel = "(All)";
        internal string BlanksLabel = "(Blanks)";
        internal string NonBlanksLabel = "(NonBlanks)";
        #endregion
        #region Ctor & Construction

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="rowFilter"></param>
        protected DefaultRowFilter(DefaultRowFilter rowFilter)
        {
            // Copies references, not contents. The clone and the source share one FilterColumns
            // collection, one unfilteredRowIndexes array and the same cached lists, so a change
            // made through either is visible in both. No events are subscribed here.
            dropDownBorderStyle = rowFilter.dropDownBorderStyle;
            AllLabel = rowFilter.AllLabel;
            BlanksLabel = rowFilter.BlanksLabel;
            NonBlanksLabel = rowFilter.NonBlanksLabel;
            filterFrozenRows = rowFilter.filterFrozenRows;
            showFilterIndicator = rowFilter.showFilterIndicator;

            isManual = rowFilter.isManual;

            AttachedTableView = rowFilter.AttachedTableView;
            AttachedSheetView = rowFilter.AttachedSheetView;

            unfilteredRowIndexes = rowFilter.unfilteredRowIndexes;

            FilterColumns = rowFilter.FilterColumns;

            FilterByStrings = rowFilter.FilterByStrings;
            FilteredInRows = rowFilter.FilteredInRows;
            FilteredOutRows = rowFilter.FilteredOutRows;
            NeedsFilterRefresh = rowFilter.NeedsFilterRefresh;
        }

        #endregion Ctor & Construction

        #region Cleanup & Line up

        /// <summary>
        /// Puts FilterColumns in ascending column order with an exchange sort. Each swap also swaps
        /// the matching entries of FilteredInRows and FilterByStrings, so the cached per-column
        /// data stays lined up with its definition. Example: columns [5, 2, 7] swap at i=0, j=1 to
        /// give [2, 5, 7], and cache entries 0 and 1 swap with them. NeedsFilterRefresh is set so
        /// the next ApplyAutoFilter replays the reordered caches.
        /// </summary>
        internal void SortFilterColumns()
        {
            NeedsFilterRefresh = true;

            // Links each definition's Filters collection back to its owning definition before any
            // reordering.
            foreach (FilterColumnDefinition d in FilterColumns)
            {
                d.Filters.OwnerColumn = d;
            }

            // This local copy is swapped together with SwapItems, so each comparison sees the
            // collection's current order rather than its starting order.
            int[] columns = FilterColumns.GetColumnIndexes();
            int cnt = columns.Length;

            // FilteredInRows is reordered only when filtered-out rows were also restored.
            // FilterByStrings is swapped only when present, and then it must hold at least one
            // entry per filter column.
            bool restoreManualFilter = (FilteredInRows != null && FilteredOutRows != null && FilteredOutRows.Count > 0);

            for (int i = 0; i < cnt; i++)
            {
                for (int j = i + 1; j < cnt; j++)
                {
                    if (columns[i] > columns[j])
                    {
                        int tempCol = columns[i];

                        columns[i] = columns[j];
                        columns[j] = tempCol;

                        FilterColumns.SwapItems(i, j);

                        if (restoreManualFilter)
                        {
                            // Entries may be null, as InitializeFilters fills them; casting null
                            // to int[] succeeds, so placeholder entries swap like real ones.
                            int[] tempFilterIn = (int[])FilteredInRows[i];

                            FilteredInRows[i] = FilteredInRows[j];
                            FilteredInRows[j] = tempFilterIn;
                        }

                        if (FilterByStrings != null)
                        {
                            string tempString = FilterByStrings[i];
                            FilterByStrings[i] = FilterByStrings[j];
                            FilterByStrings[j] = tempString;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays the cached results into the live autofilter once. First the filter strings
        /// rebuild each column's active filter. Next the cached hidden rows are merged into the
        /// hidden-row storage and visibility is notified. Then the filtered-in rows are handed
        /// over. Last, all three caches are dropped. If no autofilter resolves, nothing changes and
        /// the flag stays set for a later call.
        /// </summary>
        internal void ApplyAutoFilter()
        {
            if (NeedsFilterRefresh)
            {
                AutoFilterAdapter af = SpreadCommonAutoFilter;
                if (af != null)
                {
                    // The flag is cleared before the replay, so an exception in the steps below
                    // does not cause a second replay later.
                    NeedsFilterRefresh = false;

                    if (FilterByStrings != null)
                    {
                        // Position i of FilterByStrings matches the i-th autofilter column, whose
                        // index is relative to the range. Adding Range.Column gives the sheet
                        // column. Example: range starting at column 3, relative column 1, gives
                        // sheet column 4.
                        for (int i = 0; i < FilterByStrings.Length; i++)
                        {
                            GrapeCity.Spreadsheet.AutoFilterColumn autoFilterColumn = af.GetAutoFilterColumn(i);
                            SetColumnFilterBy(autoFilterColumn.ColumnIndex + af.Range.Column, FilterByStrings[i]);
                        }
                    }

                    // Range.Row is the header row, so data starts one row lower. Example: range
                    // rows 4..20 gives startRow 5 and endRow 20. A Range.Row of -1 means the
                    // autofilter spans whole columns, so every sheet row from 0 to RowCount-1 is
                    // used.
                    int startRow = af.Range.Row;
                    int endRow = af.Range.Row2;
                    if (startRow != -1)
                        startRow++;
                    else
                    {
                        startRow = 0;
                        endRow = af.OwnerWorksheet.RowCount - 1;
                    }

                    if (this.FilteredOutRows != null || this.FilteredInRows != null)
                    {
                        SpreadWorksheet2 worksheet = af.OwnerWorksheet;
                        // An empty sheet in the whole-column case gives endRow -1, and the
                        // hidden-row merge is skipped.
                        if (endRow > -1 && FilteredOutRows != null)
                        {
                            // The OR merge adds the cached hidden rows to whatever is already
                            // hidden, limited to startRow..endRow. A table-bound filter keeps its
                            // results in the table autofilter's storage; a sheet filter uses the
                            // worksheet layout's hidden-row storage.
                            GrapeCity.Spreadsheet.IndexBitmap bitmap = new GrapeCity.Spreadsheet.IndexBitmap();
                            for (int i = 0; i < this.FilteredOutRows.Count; i++)
                                bitmap.Set((int)FilteredOutRows[i]);

                            if (this.AttachedTableView != null && AttachedTableView.BoundTable != null)
                                ((AutoFilterAdapter)AttachedTableView.BoundTable.AutoFilter).GetResultStorage().Or(bitmap, startRow, endRow);
                            else
                                worksheet.LayoutManager.AutoFilterHiddenStorage.Or(bitmap, startRow, endRow);

                            // Layout must learn about the visibility change before the
                            // autofilter-changed notification covers the same range.
                            af.OwnerWorksheet.LayoutManager.NotifyRowVisibilityChangedInternal(startRow, endRow, false);
                            worksheet.OnAutoFilterChanged(af, startRow, endRow);
                        }

                        if (this.FilteredInRows != null)
                            af.SetFilterInRows(FilteredInRows);
                    }

                    // Cleared so that later refreshes compute from the live filters instead of
                    // replaying stale snapshots.
                    FilterByStrings = null;
                    FilteredOutRows = null;
                    FilteredInRows = null;
                }
            }
        }

        static DefaultRowFilter()
        {
            EmptyIntArray = new int[0];
        }

        /// <summary>
        /// Serialization constructor of autofilter
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        internal DefaultRowFilter(SerializationInfo info, StreamingContext context)
        {
            // Tries three key layouts in turn. A SerializationException from any missing key moves
            // on to the next layout. The current layout reads a version and plain key names, with
            // definitions stored one by one. The two fallback layouts read prefixed keys, with the
            // whole collection stored as one value. Fields set before a missing key keep their
            // values unless the next layout overwrites them.
            try
            {
                {
                    int versionNo = info.GetInt32("DefaultRowFilter_saveVersion");
                    if (versionNo >= 1)
                    {
                        dropDownBorderStyle = (BorderStyle)info.GetValue("dropDownBorderStyle", typeof(BorderStyle));
                        AllLabel = info.GetString("allString");
                        BlanksLabel = info.GetString("blanksString");
                        NonBlanksLabel = info.GetString("nonBlanksString");
                        filterFrozenRows = info.GetBoolean("filterFrozen");
                        showFilterIndicator = info.GetBoolean("showFilterIndicator");
                        isManual = info.GetBoolean("isManual");

                        // The writer stores null here when no filter was applied; the "as" cast
                        // then leaves the field null, and ApplyAutoFilter skips that part.
                        FilterByStrings = info.GetValue("filterByStrings", typeof(string[])) as string[];
                        unfilteredRowIndexes = info.GetValue("unfilteredRowIndexes", typeof(int[])) as int[];
                        FilteredInRows = info.GetValue("filteredInRows", typeof(ArrayList)) as ArrayList;
                        FilteredOutRows = info.GetValue("filteredOutRows", typeof(ArrayList)) as ArrayList;
                        FilterByStrings = info.GetValue("filterByStrings", typeof(string[])) as string[];

                        // The writer always stores the count, writing 0 when there are no
                        // definitions. Each definition is stored under "ColumnDefinition_{i}_", so
                        // for i = 2 the key is "ColumnDefinition_2_". No Changed handler is
                        // attached to this new collection yet; OnDeserialization attaches it
                        // later.
                        int count = info.GetInt32("ColumnDefinitionCollectionCount");
                        if (count > 0)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                FilterColumnDefinition filterColumnDefinition = (FilterColumnDefinition)info.GetValue("ColumnDefinition_" + i.ToString() + "_", typeof(FilterColumnDefinition));
                                FilterColumns.Add(filterColumnDefinition);
                            }
                        }
                    }
                }

            }
            catch (SerializationException)
            {
                // Reached when the plain keys are missing; reads the same set of fields under
                // prefixed key names.
                try
                {
                    // this block reads properties which is supported in the past version.
                    dropDownBorderStyle = (BorderStyle)info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+i", typeof(BorderStyle));
                    AllLabel = info.GetString("FarPoint.Win.Spread.DefaultRowFilter+j");
                    BlanksLabel = info.GetString("FarPoint.Win.Spread.DefaultRowFilter+k");
                    NonBlanksLabel = info.GetString("FarPoint.Win.Spread.DefaultRowFilter+l");
                    filterFrozenRows = info.GetBoolean("FarPoint.Win.Spread.DefaultRowFilter+o");
                    showFilterIndicator = info.GetBoolean("FarPoint.Win.Spread.DefaultRowFilter+g");
                    isManual = info.GetBoolean("FarPoint.Win.Spread.DefaultRowFilter+r");

                    FilterByStrings = info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+e", typeof(string[])) as string[];
                    unfilteredRowIndexes = info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+m", typeof(int[])) as int[];
                    FilteredInRows = info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+c", typeof(ArrayList)) as ArrayList;
                    FilteredOutRows = info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+d", typeof(ArrayList)) as ArrayList;
                    FilterByStrings = info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+e", typeof(string[])) as string[];
                    // The fallback layouts store the whole collection as one value, which replaces
                    // the instance created by the field initializer.
                    FilterColumns = (FilterColumnDefinitionCollection)(info.GetValue("FarPoint.Win.Spread.DefaultRowFilter+a", typeof(FilterColumnDefinitionCollection)));
                }
                catch (SerializationException)
                {
                    // this block reads properties written by older versions without a namespace.
                    dropDownBorderStyle = (BorderStyle)info.GetValue("DefaultRowFilter+i", typeof(BorderStyle));
                    AllLabel = info.GetString("DefaultRowFilter+j");
                    BlanksLabel = info.GetString("DefaultRowFilter+k");
                    NonBlanksLabel = info.GetString("DefaultRowFilter+l");
                    filterFrozenRows = info.GetBoolean("DefaultRowFilter+o");
                    showFilterIndicator = info.GetBoolean("DefaultRowFilter+g");
                    isManual = info.GetBoolean("DefaultRowFilter+r");

                    FilterByStrings = info.GetValue("DefaultRowFilter+e", typeof(string[])) as string[];
                    unfilteredRowIndexes = info.GetValue("DefaultRowFilter+m", typeof(int[])) as int[];
                    FilteredInRows = info.GetValue("DefaultRowFilter+c", typeof(ArrayList)) as ArrayList;
                    FilteredOutRows = info.GetValue("DefaultRowFilter+d", typeof(ArrayList)) as ArrayList;
                    FilterByStrings = info.GetValue("DefaultRowFilter+e", typeof(string[])) as string[];
                    FilterColumns = (FilterColumnDefinitionCollection)(info.GetValue("DefaultRowFilter+a", typeof(FilterColumnDefinitionCollection)));
                }

            }
            // Runs for every key layout, so cached results read above are replayed at the next
            // ApplyAutoFilter.
            NeedsFilterRefresh = true;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal DefaultRowFilter()
        {
        }

        // only for inPlaceViewer
        internal DefaultRowFilter(TableView view, bool useOwnerSheetViewToBuildSpreadCommonAutoFilter = false)
        {
            // Binds to a table. The sheet reference becomes the table's owner sheet, and filter
            // items are pointed at that sheet, or restored from autofilter extend data when the
            // flag is set. Then the table's autofilter receives the definitions. Event
            // subscriptions are skipped because AttachedTableView is set.
            this.AttachedTableView = view;

            SetSheetView(view.Owner);
            UpdateFilterItemSheetViews(view.Owner, useOwnerSheetViewToBuildSpreadCommonAutoFilter);
            EnsureAutoFilter(true, false);
        }

        /// <summary>
        /// Creates a new instance of <see cref="DefaultRowFilter"/>.
        /// </summary>
        /// <param name="sheetView">The <see cref="FarPoint.Win.Spread.SheetView"/> with which this filter is associated.</param>
        public DefaultRowFilter(SheetView sheetView)
        {
            SetupEventHandlers();
        }

        #endregion

        #region Row Availability Test

        /// <summary>
        /// Converts the model column to an autofilter-relative index by subtracting Range.Column.
        /// Example: range starting at column 2 and model column 5 gives relative column 3. Returns
        /// false when no autofilter resolves.
        /// </summary>
        internal bool HasFilterOnColumn(int modelColumn)
        {
            if (IsAttachToWorksheet)
            {
                AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;
                return autoFilter.IsColumnFiltered(modelColumn - autoFilter.Range.Column);
            }

            return false;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Removes existing delegates and resetups the new ones.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SetupEventHandlers()
        {
            // Can be called repeatedly. Each handler is removed before it is added, so it is never
            // attached twice. The model references are cached so a model that has since been
            // replaced can still be unsubscribed.
            if (this.AttachedSheetView == null)
                return;

            // check if the spreadFilter was attached to a lower-leveled SheetView, not to a SpreadView object.
            if (this.AttachedTableView != null)
                return;

            // Unsubscribes from the previously cached model first, because the sheet may now hold
            // a different data model.
            if (this.sheetViewDataModel != null)
                this.sheetViewDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            this.sheetViewDataModel = this.AttachedSheetView.Models.Data;
            // Removing the handler from the new model before adding it prevents a duplicate when
            // this model is the same one already subscribed.
            this.AttachedSheetView.Models.Data.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            this.AttachedSheetView.Models.Data.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

            if (this.sheetViewStyleModel != null)
                this.sheetViewStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
            this.sheetViewStyleModel = this.AttachedSheetView.Models.Style;
            this.sheetViewStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
            this.sheetViewStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

            // PropertyChanged lets the filter move its model subscriptions when the DataModel or
            // StyleModel property is replaced.
            this.AttachedSheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
            this.AttachedSheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);

            // attach to every SpreadView that shows the sheet
            for (int i = 0; i < this.AttachedSheetView.SpreadViews.Count; i++)
            {
                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.RowDragMoveCompleted -= new DragMoveCompletedEventHandler(OnSheetViewRowDragMoveCompleted);
                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.ColumnDragMoveCompleted -= new DragMoveCompletedEventHandler(OnSheetViewColumnDragMoveCompleted);

                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.RowDragMoveCompleted += new DragMoveCompletedEventHandler(OnSheetViewRowDragMoveCompleted);
                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.ColumnDragMoveCompleted += new DragMoveCompletedEventHandler(OnSheetViewColumnDragMoveCompleted);
            }
        }

        /// <summary>
        /// Remove delegates related with this <see cref="DefaultRowFilter"/>.
        /// </summary>
        internal void DetachEventHandlers()
        {
            // Mirrors SetupEventHandlers. It removes handlers from the sheet's current models
            // rather than the cached references, and the cached fields are left as they are.
            if (this.AttachedSheetView == null)
                return;

            // check if the spreadFilter was attached to a lower-leveled SheetView, not to a SpreadView object.
            if (this.AttachedTableView != null)
                return;

            this.AttachedSheetView.Models.Data.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            this.AttachedSheetView.Models.Style.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
            this.AttachedSheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);

            for (int i = 0; i < this.AttachedSheetView.SpreadViews.Count; i++)
            {
                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.RowDragMoveCompleted -= new DragMoveCompletedEventHandler(OnSheetViewRowDragMoveCompleted);
                ((SpreadView)this.AttachedSheetView.SpreadViews[i]).Owner.ColumnDragMoveCompleted -= new DragMoveCompletedEventHandler(OnSheetViewColumnDragMoveCompleted);
            }
        }

        #region Event Handler at SheetView Changing
        /// <summary>
        /// Moves the Changed subscription to the new model when DataModel or StyleModel is
        /// replaced. Other property names are ignored.
        /// </summary>
        private void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (this.AttachedSheetView == null)
                return;

            if (e.PropertyName.Equals("DataModel"))
            {
                if (this.sheetViewDataModel != null)
                    this.sheetViewDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                this.sheetViewDataModel = this.AttachedSheetView.Models.Data;
                this.AttachedSheetView.Models.Data.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                this.AttachedSheetView.Models.Data.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            }

            if (e.PropertyName.Equals("StyleModel"))
            {
                if (this.sheetViewStyleModel != null)
                    this.sheetViewStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                this.sheetViewStyleModel = this.AttachedSheetView.Models.Style;
                this.sheetViewStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                this.sheetViewStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
            }
        }
        #endregion

        /// <summary>
        /// Handles a change of the style model.
        /// </summary>
        /// <param name="sender">The object sent this event.</param>
        /// <param name="e">The arguments for the delegate.</param>
        public void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e)
        {
            // For CellsUpdated, when not in manual mode and any filter is applied, scans the
            // changed columns that carry a filter. It asks whether the style change affects that
            // column's filter color. The first affected column triggers a single invalidation.
            // ModelUpdated is forwarded as a data-model ModelUpdated, so definitions are
            // revalidated the same way as for data changes.
            if (this.AttachedSheetView == null)
                return;

            if (e.Type == SheetStyleModelEventType.CellsUpdated)
            {
                if (!isManual)
                {
                    int columnIndex;
                    int columnCount;

                    // A column of -1 means the change covers every column, so the scan runs over
                    // 0..ColumnCount-1.
                    if (e.Column == -1)
                    {
                        columnIndex = 0;
                        columnCount = this.AttachedSheetView.ColumnCount;
                    }
                    else
                    {
                        columnIndex = e.Column;
                        columnCount = e.ColumnCount;
                    }

                    bool filteredColumn = false;
                    AutoFilterAdapter worksheetAutoFilter = SpreadCommonAutoFilter;
                    if (worksheetAutoFilter != null)
                    {
                        // Same check as IsAnyFilterApplied(). When it fails, the per-column scan
                        // is skipped entirely.
                        if (worksheetAutoFilter.IsAnyFilterApplied(-1))
                        {
                            for (int col = columnIndex; col < columnIndex + columnCount; col++)
                            {
                                int modelColumn = col;

                                if (IsFiltered(modelColumn))
                                {
                                    // The assignment stores the result, and the loop stops at the
                                    // first column whose filter color is affected. The color
                                    // lookup takes the autofilter-relative column.
                                    if (filteredColumn = ResourceStrings3.FilterHasEffect(e.ChangedStyleInfo, worksheetAutoFilter.GetColumnFilterColorValue(modelColumn - worksheetAutoFilter.Range.Column)))
                                        break;
                                }
                            }

                            if (filteredColumn)
                            {
                                this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
                            }
                        }
                    }
                }
            }
            else if (e.Type == SheetStyleModelEventType.ModelUpdated)
            {
                // Reuses the data-model handler with the cached data model as the sender and the
                // style event's cell range.
                OnDataModelChanged(
                    this.sheetViewDataModel,
                    new SheetDataModelEventArgs(
                    e.Row,
                    e.Column,
                    e.RowCount,
                    e.ColumnCount,
                    SheetDataModelEventType.ModelUpdated));
            }
        }

        /// <summary>
        /// Handles a change of the data model.
        /// </summary>
        /// <param name="sender">The object sent this event.</param>
        /// <param name="e">The arguments for the delegate.</param>
        public void OnDataModelChanged(object sender, SheetDataModelEventArgs e)
        {
            if (this.AttachedSheetView == null)
                return;

            if (e.Type == SheetDataModelEventType.CellsUpdated)
            {
                if (!isManual && IsAnyFilterApplied())
                {
                    int rowIndex;
                    int rowCount;

                    if (e.Column == -1)
                    {
                        rowIndex = 0;
                        rowCount = this.AttachedSheetView.ColumnCount;
                    }
                    else
                    {
                        rowIndex = e.Column;
                        rowCount = e.ColumnCount;
                    }

                    for (int row = rowIndex; row < rowIndex + rowCount; row++)
                    {
                        if (IsFiltered(row))
                        {
                            this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
                            break;
                        }
                    }
                }
            }
            else if (e.Type == SheetDataModelEventType.RowsAdded
                || e.Type == SheetDataModelEventType.RowsRemoved)
            {
                // Inserting or removing rows shifts row indexes, so filtering is recomputed unless
                // in manual mode.
                if (!isManual)
                {
                    this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
                }
            }
            else if (e.Type == SheetDataModelEventType.ModelUpdated)
            {
                // Drops definitions whose column no longer exists after the model update; i--
                // keeps the loop on the item that shifted into position i. Example: definitions on
                // columns [1, 9] with ColumnCount 5 removes the entry at index 1.
                for (int i = 0; i < this.FilterColumns.Count; i++)
                {
                    FilterColumnDefinition definition = this.FilterColumns[i];

                    if (definition.ColumnIndex >= this.AttachedSheetView.ColumnCount)
                    {
                        // if a removed column had a FilterColumnDefinition, remove it.
                        this.FilterColumns.RemoveAt(i);
                        i--;
                    }
                }

                // For each remaining filtered column, checks that the active filter string still
                // appears among the drop-down items. A column whose value has disappeared is
                // reset.
                for (int i = 0, cnt = this.FilterColumns.Count; i < cnt; i++)
                {
                    int col = this.FilterColumns.ToSheetColumnIndex(i);

                    if (HasFilterOnColumn(col))
                    {
                        int viewCol = this.AttachedSheetView.GetViewColumnFromModelColumn(col);
                        ArrayList items = this.AttachedSheetView.GetDropDownFilterItems(viewCol);

                        string filterString = GetColumnFilterBy(col);

                        // When no item list is available, the filter is kept as it is.
                        if (items != null && items.IndexOf(filterString) == -1)
                        {
                            this.AttachedSheetView.ResetFilteredColumn(col);
                        }
                    }
                }
                // Runs after every model update, whether or not manual mode is on.
                this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
            }
        }

        #endregion

        #region Event Hander for SpreadView interaction

        #region Column/Row Insert

        /// <summary>
        /// When bRefresh is set, rebuilds the autofilter with range resizing and without rebuilding
        /// filters, before any columns are added from the sort selection.
        /// </summary>
        internal void HandleColumnRangeChanged(int index, int count, bool bRefresh)
        {
            if (bRefresh)
                this.AttachedSheetView.ApplyAutoFilterChanges(SpreadCommonAutoFilter, false, true, -1);

            AddColumnsFromSelection(index, count);
        }

        /// <summary>
        /// Acts only when the enhanced context menu with auto sort is on and a pending
        /// autoSortRange exists. If that range covers index and index is not its first column, each
        /// column in index..index+count-1 gets a filter definition. The pending range is cleared
        /// afterwards in either case.
        /// </summary>
        internal void AddColumnsFromSelection(int index, int count)
        {
            if (this.SheetView.AutoSortEnhancedContextMenu && this.SheetView.AutoFilterMode == AutoFilterMode.EnhancedContextMenu)
            {
                if (this.SheetView.autoSortRange != null)
                {
                    if (index != this.SheetView.autoSortRange.Column && this.SheetView.autoSortRange.IntersectColumn(index))
                    {
                        for (int i = index; i < index + count; i++)
                            this.AddColumn(i);
                    }

                    this.SheetView.autoSortRange = null;
                }
            }
        }

        /// <summary>
        /// Checks the half-open column range [index, index+count); index 3 with count 2 covers
        /// columns 3 and 4. It stops at the first defined column with an active filter and stores
        /// the answer for RefreshColumnFiltersCore.
        /// </summary>
        internal bool IsAnyColumnFilteredInRange(int index, int count)
        {
            FilteredInRange = false;

            if (this.ColumnDefinitions != null)
            {
                for (int i = this.ColumnDefinitions.Count, j = 0; j < i; j++)
                {
                    FilterColumnDefinition definition = this.ColumnDefinitions[j];

                    if (definition.ColumnIndex >= index && definition.ColumnIndex < index + count)
                    {
                        FilteredInRange = IsFiltered(definition.ColumnIndex);
                        if (FilteredInRange)
                            break;
                    }
                }
            }

            return FilteredInRange;
        }

        internal void RefreshColumnFilters(int index, int count, bool refresh)
        {
            RefreshColumnFiltersCore(index, count, refresh, false);
        }

        /// <summary>
        /// Rebuilds and resizes the autofilter and redraws shapes when asked, or when the preceding
        /// range check found a filtered column. The flag is reset afterwards so it does not carry
        /// over into the next column operation.
        /// </summary>
        private void RefreshColumnFiltersCore(int index, int count, bool refresh, bool reserved)
        {
            if (refresh || FilteredInRange)
            {
                this.AttachedSheetView.ApplyAutoFilterChanges(SpreadCommonAutoFilter, true, true, -1);
                this.AttachedSheetView.DrawingContainer.RefreshAllShapes(true);
            }
            FilteredInRange = false;
        }

        #endregion

        #region DragMove Handler
        /// <summary>
        /// Handles the RowDragMoveCompleted event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSheetViewRowDragMoveCompleted(object sender, DragMoveCompletedEventArgs e)
        {
            // Moved rows change which rows are hidden, so filtering is recomputed unless in manual
            // mode.
            if (this.AttachedSheetView == null)
                return;

            if (!isManual)
            {
                this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
            }
        }

        /// <summary>
        /// Handles the ColumnDragMoveCompleted event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSheetViewColumnDragMoveCompleted(object sender, DragMoveCompletedEventArgs e)
        {
            // Moving columns can move filtered columns, so filtering is recomputed unless in
            // manual mode.
            if (this.AttachedSheetView == null)
                return;

            if (!isManual)
            {
                this.AttachedSheetView.InvalidateRowFilter(/*bNotify*/ true, /*bDirty*/ true);
            }
        }

        #endregion

        #endregion

        #region Initialization

        internal void ReinitializeFilters()
        {
            InitializeFilters(true, true);
        }

        /// <summary>
        /// Ensures the Changed handler is attached exactly once. It then allocates one null
        /// placeholder per definition in FilteredInRows and FilterByStrings, so SortFilterColumns
        /// and ApplyAutoFilter can index them by position. Finally, when attached and resetFilter
        /// is true, it clears every column filter.
        /// </summary>
        internal void InitializeFilters(bool refresh, bool resetFilter = true)
        {
            this.FilterColumns.Changed -= new CollectionChangeEventHandler(OnFilterColumnDefinitionCollectionChanged);
            this.FilterColumns.Changed += new CollectionChangeEventHandler(OnFilterColumnDefinitionCollectionChanged);

            if (this.FilterColumns.Count > 0)
            {
                FilteredInRows = new ArrayList();
                for (int i = 0; i < this.FilterColumns.Count; i++)
                    FilteredInRows.Add(null);

                FilterByStrings = new string[this.FilterColumns.Count];
            }

            // With no hidden-row cache, SortFilterColumns leaves FilteredInRows unswapped and
            // ApplyAutoFilter skips the hidden-row merge.
            FilteredOutRows = null;

            if (this.AttachedSheetView != null && resetFilter)
                ResetFilter(-1, refresh);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the border style of the drop-down list.
        /// </summary>
        public BorderStyle DropDownBorderStyle
        {
            get { return dropDownBorderStyle; }
            set { dropDownBorderStyle = value; }
        }

        /// <summary>
        /// Gets or sets whether the filter indicator is shown.
        /// </summary>
        public bool ShowFilterIndicator
        {
            get { return showFilterIndicator; }
            // After the change, every SpreadView showing the root sheet redoes its layout so
            // indicators appear or disappear; entries that are not SpreadViews are skipped.
            set
            {
                showFilterIndicator = value;

                if (this.AttachedSheetView != null)
                {
                    ArrayList spreadViews = this.AttachedSheetView.GetRootSheet().SpreadViews;
                    if (spreadViews != null)
                    {
                        for (int i = 0; i < spreadViews.Count; i++)
                        {
                            SpreadView spreadView = spreadViews[i] as SpreadView;
                            if (spreadView != null)
                                spreadView.ResetLayout();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the item that shows all rows.
        /// </summary>
        public string AllString
        {
            get { return this.AllLabel; }
            set { this.AllLabel = value; }
        }

        /// <summary>
        /// Gets or sets the text of the item that shows blank rows.
        /// </summary>
        public string BlanksString
        {
            get { return BlanksLabel; }
            set { BlanksLabel = value; }
        }

        /// <summary>
        /// Gets or sets the text of the item that shows non-blank rows.
        /// </summary>
        public string NonBlanksString
        {
            get { return NonBlanksLabel; }
            set { NonBlanksLabel = value; }
        }

        /// <summary>
        /// Gets or sets the indexes of the rows that are never filtered out.
        /// </summary>
        public int[] UnfilteredRows
        {
            // For a table-bound filter whose owner sheet has a row filter, the sheet-level
            // filter's list is returned instead of this instance's field.
            get
            {
                if (AttachedTableView != null && AttachedTableView.Owner.RowFilter != null)
                    return this.AttachedSheetView.RowFilter.UnfilteredRows;

                return unfilteredRowIndexes;
            }
            set
            {
                // Null and empty both store a new empty array, so the getter never returns null
                // after this setter.
                if (value == null || value.Length == 0)
                {
                    unfilteredRowIndexes = new int[0];
                    return;
                }

                // When attached, keeps only indexes within 0..RowCount-1, dropping repeats and
                // keeping first-seen order. Example: RowCount 10 and [3, -1, 3, 12, 0] store [3,
                // 0]. While detached, the array is stored as given and NormalizeUnfilteredRows
                // checks it at attach.
                if (this.AttachedSheetView != null)
                {
                    ArrayList rows = new ArrayList();
                    for (int i = 0, cnt = value.Length; i < cnt; i++)
                    {
                        if (value[i] >= 0 && value[i] < this.AttachedSheetView.RowCount && !rows.Contains(value[i]))
                            rows.Add(value[i]);
                    }

                    unfilteredRowIndexes = new int[rows.Count];
                    rows.CopyTo(unfilteredRowIndexes, 0);
                    return;
                }

                unfilteredRowIndexes = value;
            }
        }

        /// <summary>
        /// Gets the collection of filter column definitions.
        /// </summary>
        public virtual FilterColumnDefinitionCollection ColumnDefinitions
        {
            get { return FilterColumns; }
        }

        internal bool IsAttachToWorksheet
        {
            // True only when SpreadCommonAutoFilter resolves to an adapter.
            get { return SpreadCommonAutoFilter != null; }
        }

        /// <summary>
        /// Gets or sets the <see cref="FarPoint.Win.Spread.SheetView"/> to which this filter is attached.
        /// </summary>
        public SheetView SheetView
        {
            get { return this.AttachedSheetView; }
            // Assigning the same sheet does nothing. Assigning null while definitions exist throws
            // ArgumentNullException (see ChangeSheetView).
            set { ChangeSheetView(value, true, false); }
        }

        internal AutoFilterAdapter SpreadCommonAutoFilter
        {
            get
            {
                // Recomputed on every access. A table's autofilter takes priority. For a sheet,
                // only an autofilter spanning whole columns, with Range.Row of -1, counts; an
                // autofilter whose header is a cell row yields null here.
                if (AttachedTableView != null)
                    return AttachedTableView.BoundTable.AutoFilter as AutoFilterAdapter;

                if (this.AttachedSheetView != null)
                {
                    GrapeCity.Spreadsheet.AutoFilter autoFilter = this.AttachedSheetView.Worksheet.AutoFilter;
                    if (autoFilter != null && autoFilter.Range.Row == -1)
                        return autoFilter as AutoFilterAdapter;
                }

                return null;
            }
        }

        /// <summary>
        /// Whether filtered in by auto filter in the view separated by frozenRows, frozenTrailingRows, in-middle. 
        /// The default value is true.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("RowFilter.FilterFrozenRows")]
        public bool FilterFrozenRows
        {
            // Table-bound filters read the owner sheet's row filter when it supports frozen rows.
            // Attached filters read the worksheet behavior flag, and detached ones read the field.
            // While attached, the setter changes only the flag, so filterFrozenRows keeps its
            // earlier value.
            get
            {
                if (AttachedTableView != null && AttachedTableView.Owner.RowFilter is IRowFilterFrozenSupport)
                    return ((IRowFilterFrozenSupport)AttachedTableView.Owner.RowFilter).FilterFrozenRows;
                else if (this.AttachedSheetView != null)
                    return (this.AttachedSheetView.Worksheet.Behaviors & Behaviors.FrozenRowsFiltered) != 0;
                else
                    return filterFrozenRows;
            }
            set
            {
                if (this.AttachedSheetView != null)
                {
                    SpreadWorksheet2 worksheet = AttachedSheetView.Worksheet;

                    if (value == true)
                    {
                        worksheet.Behaviors = worksheet.Behaviors | Behaviors.FrozenRowsFiltered;
                    }
                    else
                    {
                        worksheet.Behaviors = worksheet.Behaviors & unchecked(~Behaviors.FrozenRowsFiltered);
                    }
                }
                else
                    filterFrozenRows = value;
            }
        }

        #endregion

        #region Sheet attachment

        /// <summary>
        /// For each autofilter column without extend data, attaches a FilterBehaviorData. Table
        /// columns get Custom; sheet columns get the ListBehavior of the definition at the same
        /// position, and positions past the end of FilterColumns get none. Every filter item that
        /// provides an IFilterItem is then pointed at the attached sheet.
        /// </summary>
        internal void RestoreExtendData()
        {
            if (this.AttachedSheetView == null)
                return;

            AutoFilterAdapter autoFilter = SpreadCommonAutoFilter;
            if (autoFilter == null)
                return;

            for (int i = 0, cnt = autoFilter.GetFilterColumnCount(); i < cnt; i++)
            {
                GrapeCity.Spreadsheet.AutoFilterColumn column = autoFilter.GetAutoFilterColumn(i);
                object extendData = AutoFilterExtensions.GetObjectExtendData(column);
                if (extendData == null)
                {
                    if (AttachedTableView != null)
                        autoFilter.SetExtendDataByIndex(i, new FilterBehaviorData(FilterListBehavior.Custom));
                    else if (i < FilterColumns.Count)
                        autoFilter.SetExtendDataByIndex(i, new FilterBehaviorData(FilterColumns[i].ListBehavior));
                }

                for (int j = 0; j < column.FilterCount; j++)
                {
                    GrapeCity.Spreadsheet.Filter filter = column[j];
                    if (filter is IFilterItemProvider)
                        ((IFilterItemProvider)filter).FilterItem.SheetView = this.AttachedSheetView;
                }
            }
        }

        /// <summary>
        /// Attaches without detaching any previous sheet and without creating an autofilter. The
        /// definitions are applied and the caches replayed only when an autofilter already resolves
        /// on the new sheet. SetSheetView must come first because every later step reads
        /// AttachedSheetView.
        /// </summary>
        internal void AttachToSheetView(SheetView sheetView)
        {
            SetSheetView(sheetView);
            NormalizeUnfilteredRows(sheetView);
            SetupEventHandlers();
            UpdateFilterItemSheetViews(sheetView, false);

            GrapeCity.Spreadsheet.Worksheet worksheet = this.AttachedSheetView.Worksheet;
            if (filterFrozenRows)
                worksheet.Behaviors |= Behaviors.FrozenRowsFiltered;
            else
                worksheet.Behaviors &= unchecked(~Behaviors.FrozenRowsFiltered);

            if (SpreadCommonAutoFilter != null)
            {
                ColumnDefinitions.ApplyRowFilter(this, true, false);
                ApplyAutoFilter();
            }
        }

        /// <summary>
        /// Changes the attached sheet. It rejects null while definitions exist, does nothing for
        /// the current sheet, and deletes the old sheet's autofilter when one resolves. Then it
        /// runs the attach steps, creates or updates the autofilter and replays the caches. If
        /// creation or replay throws, the new autofilter is deleted before the exception is
        /// rethrown.
        /// </summary>
        internal void ChangeSheetView(SheetView sheetView, bool refresh, bool useExtendData = false)
        {
            if (sheetView != this.AttachedSheetView && sheetView == null && ColumnDefinitions != null && ColumnDefinitions.Count > 0)
                throw new ArgumentNullException();

            if (sheetView == this.AttachedSheetView)
                return;

            // DetachFromSheetView sets AttachedSheetView to null; SetSheetView then assigns the
            // new sheet.
            if (SpreadCommonAutoFilter != null)
                DetachFromSheetView();

            SetSheetView(sheetView);
            NormalizeUnfilteredRows(sheetView);
            SetupEventHandlers();
            UpdateFilterItemSheetViews(sheetView, useExtendData);

            // If EnsureAutoFilter or ApplyAutoFilter fails, the autofilter that may have just been
            // created is deleted, so no half-built filter is left on the sheet; "throw;" keeps the
            // original stack trace.
            try
            {
                EnsureAutoFilter(refresh, useExtendData);
                ApplyAutoFilter();
            }
            catch (Exception)
            {
                DeleteAutoFilter();
                throw;
            }
        }

        /// <summary>
        /// Clears, in the given hidden-rows bitmap, the rows that must stay visible:
        /// UnfilteredRows, plus the leading and trailing frozen rows when FilterFrozenRows is
        /// false. A Range.Row of -1 becomes 0, and a Range.Row2 of -1 becomes the last sheet row.
        /// An empty sheet returns without changes.
        /// </summary>
        internal void ClearUnfilteredRowBits(GrapeCity.Spreadsheet.IndexBitmap bitmap)
        {
            AutoFilterAdapter autoFilter;
            if (this.AttachedSheetView == null || (autoFilter = SpreadCommonAutoFilter) == null)
                return;

            bool keepFrozenRows = !FilterFrozenRows && (this.AttachedSheetView.FrozenRowCount > 0 || this.AttachedSheetView.FrozenTrailingRowCount > 0);
            int[] rows = UnfilteredRows;
            int startRow = autoFilter.Range.Row;
            int endRow = autoFilter.Range.Row2;

            if (startRow < 0)
                startRow = 0;
            if (endRow < 0)
                endRow = this.AttachedSheetView.RowCount - 1;
            if (endRow < 0 || endRow < startRow)
                return;

            if (keepFrozenRows)
            {
                // Array.Sort works in place on the array that UnfilteredRows returned.
                Array.Sort(rows);

                List<int> frozenRows = new List<int>();
                // Leading frozen rows run from startRow to FrozenRowCount-1, and trailing ones
                // from RowCount-FrozenTrailingRowCount to endRow. Example: RowCount 100, two
                // frozen rows, three trailing rows and range 0..99 add rows 0, 1, 97, 98 and 99.
                for (int row = startRow, frozenCount = this.AttachedSheetView.FrozenRowCount; row < frozenCount; row++)
                    frozenRows.Add(row);

                int trailingStart = this.AttachedSheetView.RowCount - this.AttachedSheetView.FrozenTrailingRowCount;
                for (int row = trailingStart; row < endRow + 1; row++)
                    frozenRows.Add(row);

                rows = ArrayHelper2.Union(rows, frozenRows.ToArray());
            }

            int[] modelRows = new int[rows.Length];
            // When HasHorizontalGridLines is true, each view row is mapped to its model row;
            // otherwise the indexes are used unchanged as model rows.
            if (this.AttachedSheetView.HasHorizontalGridLines)
            {
                for (int i = 0; i < modelRows.Length; i++)
                    modelRows[i] = this.AttachedSheetView.GetModelRowFromViewRow(rows[i]);
            }
            else
            {
                Array.Copy(rows, modelRows, modelRows.Length);
            }

            foreach (int row in modelRows)
                bitmap.Clear(row);
        }

        internal IFilterItem GetFilterItem(GrapeCity.Spreadsheet.Filter filter)
        {
            if (filter is IFilterItemProvider)
                return ((IFilterItemProvider)filter).FilterItem;

            return null;
        }

        internal void DeleteAutoFilter()
        {
            if (SpreadCommonAutoFilter != null)
                SpreadCommonAutoFilter.Delete();
        }

        /// <summary>
        /// A sheet-bound filter without an autofilter gets one spanning whole rows (-1 row
        /// arguments) from the smallest to the largest definition column. Example: definitions on
        /// columns 4, 1 and 6 give CreateAutoFilter(-1, 1, -1, 6). If any definition lies outside
        /// the sheet, the method returns early, skipping the frozen-flag sync and ApplyRowFilter. A
        /// null result from CreateAutoFilter throws the range-overlap message.
        /// </summary>
        internal virtual void EnsureAutoFilter(bool refresh, bool useExtendData = false)
        {
            if (AttachedTableView == null && this.AttachedSheetView != null)
            {
                if (this.AttachedSheetView.Worksheet.AutoFilter == null)
                {
                    int count = ColumnDefinitions.Count;
                    if (count != 0)
                    {
                        int max = int.MinValue;
                        int min = int.MaxValue;

                        for (int i = 0; i < count; i++)
                        {
                            int column = ColumnDefinitions[i].ColumnIndex;
                            if (column < min)
                                min = column;
                            if (column > max)
                                max = column;
                        }

                        if (min < 0 || max > this.AttachedSheetView.ColumnCount - 1)
                            return;

                        GrapeCity.Spreadsheet.AutoFilter autoFilter = this.AttachedSheetView.Worksheet.CreateAutoFilter(-1, min, -1, max);
                        if (autoFilter == null)
                            throw new Exception(SpreadResources.ResourceStrings2.GetString("Filter.CannotCreateFilterRangeOverlapAnother"));
                    }
                }

                GrapeCity.Spreadsheet.Worksheet worksheet = this.AttachedSheetView.Worksheet;
                if (filterFrozenRows)
                    worksheet.Behaviors |= Behaviors.FrozenRowsFiltered;
                else
                    worksheet.Behaviors &= unchecked(~Behaviors.FrozenRowsFiltered);
            }

            // Extend data is used only for an autofilter spanning whole columns. Sheet-bound
            // adapters always meet that condition here, so the check matters for table
            // autofilters.
            if (useExtendData && SpreadCommonAutoFilter != null)
            {
                if (SpreadCommonAutoFilter.Range.Row == -1)
                {
                    ColumnDefinitions.ApplyRowFilter(this, refresh, useExtendData);
                    return;
                }
            }

            if (SpreadCommonAutoFilter != null)
                ColumnDefinitions.ApplyRowFilter(this, refresh, false);
        }

        internal void SetSheetView(SheetView sheetView)
        {
            this.AttachedSheetView = sheetView;
        }

        /// <summary>
        /// Applies the same range and duplicate rules as the UnfilteredRows setter. Indexes stored
        /// while detached were not checked, and the sheet's RowCount is only known now. Example:
        /// RowCount 10 turns [3, -1, 3, 12, 0] into [3, 0].
        /// </summary>
        internal void NormalizeUnfilteredRows(SheetView sheetView)
        {
            if (sheetView != null && unfilteredRowIndexes != null)
            {
                int[] copy = new int[unfilteredRowIndexes.Length];
                unfilteredRowIndexes.CopyTo(copy, 0);

                ArrayList rows = new ArrayList();
                for (int i = 0; i < copy.Length; i++)
                {
                    if (copy[i] >= 0 && copy[i] < sheetView.RowCount && !rows.Contains(copy[i]))
                        rows.Add(copy[i]);
                }

                unfilteredRowIndexes = new int[rows.Count];
                rows.CopyTo(unfilteredRowIndexes, 0);
            }
        }

        /// <summary>
        /// Either rebuilds filter items from the autofilter's extend data, or points every item of
        /// every definition at the given sheet, which may be null.
        /// </summary>
        internal void UpdateFilterItemSheetViews(SheetView sheetView, bool useExtendData = false)
        {
            if (useExtendData)
            {
                RestoreExtendData();
                return;
            }

            for (int i = 0, cnt = ColumnDefinitions.Count; i < cnt; i++)
            {
                FilterColumnDefinition definition = ColumnDefinitions[i];
                foreach (IFilterItem item in definition.Filters)
                {
                    item.SheetView = sheetView;
                }
            }
        }

        #endregion

        #region Methods

        #region Protected Method

        /// <summary>
        /// Clears the column's filter (ResetFilteredColumn receives the view column) and removes
        /// the definition. With an autofilter, filtering is then simply recomputed. Without one,
        /// the whole hidden-row bitmap is cleared and every row is marked dirty, because nothing
        /// remains to recompute per column; an empty sheet (cnt of -1) skips this.
        /// </summary>
        private void RemoveColumnDefinition(FilterColumnDefinition columnDefinition)
        {
            if (this.AttachedSheetView != null)
                this.AttachedSheetView.ResetFilteredColumn(this.AttachedSheetView.GetViewColumnFromModelColumn(columnDefinition.ColumnIndex));

            this.FilterColumns.Remove(columnDefinition);

            if (SpreadCommonAutoFilter != null)
            {
                this.AttachedSheetView.InvalidateRowFilter(true, true);
                return;
            }

            if (this.AttachedSheetView == null)
                return;

            SpreadWinLayoutManager dataLayout = this.AttachedSheetView.Worksheet.Layout;
            GrapeCity.Spreadsheet.IndexBitmap filterOutMap = dataLayout.AutoFilterHiddenStorage;
            if (!filterOutMap.IsEmpty())
            {
                int cnt = this.AttachedSheetView.RowCount - 1;
                if (cnt > -1)
                {
                    filterOutMap.Clear();
                    dataLayout.MarkRowRangeDirty(0, cnt);
                }
            }
        }

        /// <summary>
        /// Creates a new <see cref="FilterColumnDefinition"/> and adds it to the collection.
        /// </summary>
        /// <param name="columnDefinition">Filter column definition.</param>
        /// <param name="bResizeApplicationCommonAutoFilter">The boolean value resize common autofilter</param>
        internal void AddColumnDefinition(FilterColumnDefinition columnDefinition, bool bResizeApplicationCommonAutoFilter)
        {
            // Adds a new definition carrying the source's column index and list behavior. The
            // source's filter items are added to it by reference. When attached and resizing is
            // requested, the autofilter is either rebuilt with a resized range, or has its hidden
            // rows cleared before RowFilterChanged is raised.
            FilterColumnDefinition fcd = null;

            if (this.AttachedSheetView != null)
                fcd = new FilterColumnDefinition(columnDefinition.ColumnIndex, columnDefinition.ListBehavior); // add an column as the real model coumn index.
            else
                fcd = new FilterColumnDefinition(columnDefinition.ColumnIndex, columnDefinition.ListBehavior);

            if (columnDefinition.Filters != null && columnDefinition.Filters.Count > 0)
            {
                foreach (IFilterItem hfi in columnDefinition.Filters)
                {
                    fcd.Filters.Add(hfi);
                }
            }

            this.FilterColumns.Add(fcd);

            if (this.AttachedSheetView != null)
            {
                //then, resize the range of autofilter to assign the new filter
                if (bResizeApplicationCommonAutoFilter && SpreadCommonAutoFilter != null)
                {
                    // In filter mode, rebuilding the autofilter with range resizing covers the new
                    // column, and the method returns without raising RowFilterChanged.
                    if (SpreadCommonAutoFilter.FilterMode)
                    {
                        // to refresh the range of filter.
                        this.AttachedSheetView.ApplyAutoFilterChanges(SpreadCommonAutoFilter, /*bBuildAutoFilter*/ true, /*bResizeRange*/ true, -1);
                        return;
                    }
                    else
                    {
                        // When not in filter mode, rows hidden by an earlier filter are released:
                        // the bitmap is cleared, the autofilter-cleared notification covers rows
                        // 0..RowCount-1, and those rows are marked dirty.
                        SpreadWinLayoutManager dataLayout = this.AttachedSheetView.Worksheet.Layout;
                        GrapeCity.Spreadsheet.IndexBitmap filterOutMap = dataLayout.AutoFilterHiddenStorage;
                        if (!filterOutMap.IsEmpty())
                        {
                            int cnt = this.AttachedSheetView.RowCount - 1;
                            if (cnt > -1)
                            {
                                filterOutMap.Clear();
                                this.AttachedSheetView.Worksheet.OnAutoFilterCleared(SpreadCommonAutoFilter, 0, cnt);
                                dataLayout.MarkRowRangeDirty(0, cnt);
                            }
                        }
                    }

                    this.AttachedSheetView.RaiseRowFilterChanged(true);
                }
            }
        }

        #endregion

        #region Public method

        #region Adding/Removing filter condition in <see cref="FilterColumnDefinitionCollection"/>

        /// <summary>
        /// Removes the column filter of the specified view column.
        /// </summary>
        /// <param name="columnIndex">The view column index removed from the autofiltering range.</param>
        public void RemoveColumn(int columnIndex)
        {
            RemoveColumnInternal(columnIndex, false);
        }

        /// <summary>
        /// Converts the view index to a model index when attached; detached, the index is used as a
        /// model index. Each definition on that model column is passed to RemoveColumnDefinition.
        /// </summary>
        internal void RemoveColumnInternal(int viewColumnIndex, bool refresh)
        {
            int modelColumnIndex = viewColumnIndex;

            if (this.AttachedSheetView != null)
                modelColumnIndex = this.AttachedSheetView.GetModelColumnFromViewColumn(viewColumnIndex);

            for (int i = 0; i < this.FilterColumns.Count; i++)
            {
                if (this.FilterColumns[i].ColumnIndex == modelColumnIndex)
                    RemoveColumnDefinition(this.FilterColumns[i]);
            }
        }

        /// <summary>
        /// Add the specified filter column definition to collection.
        /// </summary>
        public void AddColumn(FilterColumnDefinition fcd)
        {
            // The definition's ColumnIndex is taken as a model column as it stands, and the
            // autofilter is asked to resize for it.
            AddColumnDefinition(fcd, true);
        }

        /// <summary>
        /// Add column filter to <see cref="FilterColumnDefinitionCollection"/>.
        /// </summary>
        /// <param name="viewColumnIndex">The view column index added into autofiltering range.</param>
        public void AddColumn(int viewColumnIndex)
        {
            // Only an attached filter converts the view index to a model index; detached, the
            // index is stored unchanged.
            int modelColumnIndex = viewColumnIndex;

            if (this.AttachedSheetView != null)
                modelColumnIndex = this.AttachedSheetView.GetModelColumnFromViewColumn(viewColumnIndex);

            FilterColumnDefinition columnFilterDefinition = new FilterColumnDefinition(modelColumnIndex); // add an column as the real model column index.

            this.AddColumn(columnFilterDefinition);
        }

        /// <summary>
        /// Add column filter to <see cref="FilterColumnDefinitionCollection"/>.
        /// </summary>
        /// <param name="viewColumnIndex">The view column index added into autofiltering range.</param>
        /// <param name="listBehavior">Values that specify the behavior of the autofilter list.</param>
        public void AddColumn(int viewColumnIndex, FilterListBehavior listBehavior)
        {
            FilterColumnDefinition columnFilterDefinition = null;
            int modelColumnIndex = 0;

            if (this.AttachedSheetView != null)
            {
                modelColumnIndex = this.AttachedSheetView.GetModelColumnFromViewColumn(viewColumnIndex);
                columnFilterDefinition = new FilterColumnDefinition(modelColumnIndex, listBehavior); // add an column as the real model coumn index.
            }
            else
                columnFilterDefinition = new FilterColumnDefinition(viewColumnIndex, listBehavior);

            this.AddColumn(columnFilterDefinition);
        }

        /// <summary>
        /// Widens the autofilter range so that it covers the column of the given definition.
        /// </summary>
        /// <param name="fcd"></param>
        internal void ExpandAutoFilterRange(FilterColumnDefinition fcd)
        {
            // Acts only on an autofilter owned directly by the worksheet, not by a table. Widens
            // Column..Column2 on one side to take in the definition's column. Example: range 2..5
            // with column 8 becomes 2..8; with column 0 it becomes 0..5. An unchanged range, or
            // one past the sheet, returns silently. A rejected resize throws with the
            // existing-table message.
            AutoFilterAdapter worksheetAutoFilter = this.SpreadCommonAutoFilter;
            if (worksheetAutoFilter != null
                && worksheetAutoFilter.ScContainer == worksheetAutoFilter.OwnerWorksheet)
            {
                int filterIndex = fcd.ColumnIndex;
                GrapeCity.CalcEngine.RangeReference cellRange = (GrapeCity.CalcEngine.RangeReference)worksheetAutoFilter.Range;
                int min = cellRange.Column;
                int max = cellRange.Column2;

                if (filterIndex < min)
                {
                    min = filterIndex;
                }
                else if (filterIndex > max)
                {
                    max = filterIndex;
                }

                if (min == cellRange.Column && max == cellRange.Column2)
                {
                    return;
                }

                if (min < 0 || max > worksheetAutoFilter.OwnerWorksheet.ColumnCount - 1)
                {
                    return;
                }

                if (!worksheetAutoFilter.ResizeColumn(min, max))
                {
                    throw new System.ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.ExistTableInRange"));
                }
            }
        }

        /// <summary>
        /// Resizes the autofilter range when a filter column is removed.
        /// </summary>
        /// <param name="fcd"></param>
        internal void ShrinkAutoFilterRange(FilterColumnDefinition fcd)
        {
            // With no direct filter columns left, the whole autofilter is removed. Otherwise only
            // a column at an edge of the range can shrink it, and only when that column has no
            // condition left. The bounds are then recomputed from the remaining definition
            // columns. Example: range 1..6, column 6 removed, definitions left on 1 and 3 gives
            // 1..3. An interior column leaves the range as it is.
            AutoFilterAdapter worksheetAutoFilter = this.SpreadCommonAutoFilter;
            if (worksheetAutoFilter != null)
            {
                if (worksheetAutoFilter.GetDirectFilterColumnsLength() == 0)
                {
                    worksheetAutoFilter.RemoveFilterInternal();
                }
                else
                {
                    int filterIndex = fcd.ColumnIndex;
                    int min = worksheetAutoFilter.Range.Column;
                    int max = worksheetAutoFilter.Range.Column2;

                    if (filterIndex < min || filterIndex > max)
                    {
                        return;
                    }

                    if (filterIndex == min || filterIndex == max)
                    {
                        // If min and max are changed and the changed columns no longer have any filter condition,
                        // the range should be changed.
                        if (!AutoFilterExtensions.IsEmpty(worksheetAutoFilter[filterIndex - min]))
                        {
                            return;
                        }

                        // decide min and max again
                        min = int.MaxValue;
                        max = int.MinValue;
                        int[] columnArray = GetFilteredColumnIndexes();
                        for (int i = 0; i < columnArray.Length; i++)
                        {
                            if (columnArray[i] < min)
                            {
                                min = columnArray[i];
                            }

                            if (columnArray[i] > max)
                            {
                                max = columnArray[i];
                            }
                        }

                        worksheetAutoFilter.ResizeColumn(min, max);
                    }
                }
            }
        }

        /// <summary>
        /// Drops unused autofilter columns at both ends of the range. Example: range 2..9 whose
        /// first used relative column is 3. Three leading columns are removed and filterStart
        /// becomes 5. If the last used relative index is then 2 and Column2 is still 9, 2 &lt; 4,
        /// so the range is resized to 5..7.
        /// </summary>
        internal void TrimAutoFilterRange()
        {
            AutoFilterAdapter worksheetAutoFilter = this.SpreadCommonAutoFilter;
            if (worksheetAutoFilter != null
                && worksheetAutoFilter.GetDirectFilterColumnsLength() != 0)
            {
                int filterMin = worksheetAutoFilter.GetMinColumnIndex();
                int filterStart = worksheetAutoFilter.Range.Column;
                int filterEnd = worksheetAutoFilter.Range.Column2;

                if (filterMin > 0)
                {
                    filterStart = worksheetAutoFilter.Range.Column + filterMin;
                    worksheetAutoFilter.RemoveColumnsInternal(0, filterMin); // global index -> remove function index = global index - start index
                }

                int filterMax = worksheetAutoFilter.GetMaxColumnIndex();
                if (filterMax < worksheetAutoFilter.Range.Column2 - filterStart)
                {
                    filterEnd = filterStart + filterMax;
                }

                worksheetAutoFilter.ResizeColumn(filterStart, filterEnd);
            }
        }

        /// <summary>
        /// Occured the collection list changed.
        /// </summary>
        /// <param name="o">An object that was changed in the collection.</param>
        /// <param name="e">The number of collection lists changed.</param>
        public void OnFilterColumnDefinitionCollectionChanged(object o, CollectionChangeEventArgs e)
        {
            // Creates the autofilter on demand if none resolves. When a definition is added whose
            // behavior includes DefaultFilter, Blank or NonBlank, a DefaultFilterItem is inserted
            // at position 0. This is skipped when the first item's exact type is already
            // DefaultFilterItem; subclasses do not count. A removed definition can shrink the
            // autofilter range.
            if (SpreadCommonAutoFilter == null)
                EnsureAutoFilter(true, false);

            if (e.Action == CollectionChangeAction.Add)
            {
                FilterColumnDefinition filterColumn = (FilterColumnDefinition)e.Element;
                FilterListBehavior behavior = filterColumn.ListBehavior;

                if (filterColumn.Filters.Count == 0 || (!(filterColumn.Filters[0].GetType() == typeof(DefaultFilterItem))))
                {
                    // Add Default filter condition
                    if ((behavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter
                        || (behavior & FilterListBehavior.Blank) == FilterListBehavior.Blank
                        || (behavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
                    {
                        DefaultFilterItem defaultFilter = new DefaultFilterItem(this.AttachedSheetView);
                        filterColumn.Filters.Insert(0, defaultFilter);
                    }
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                ShrinkAutoFilterRange((FilterColumnDefinition)e.Element);
            }
        }

        #endregion

        #region Adding method for User
        /// <summary>
        /// Gets column definition indexes.
        /// </summary>
        /// <returns>An array of column indexes</returns>
        public int[] GetFilteredColumnIndexes()
        {
            // Returns the column of every definition, whether or not a filter is active on it.
            return this.FilterColumns.GetColumnIndexes();
        }

        /// <summary>
        /// Get FilterColumnDefinition index from the columnIndex 
        /// </summary>
        /// <param name="columnIndex">The index of the column for which status is to be gotten</param>
        /// <returns>The index of <see cref="FarPoint.Win.Spread.FilterColumnDefinition"/> for the column.</returns>
        public int GetColumnFilterIndexFromColumnIndex(int columnIndex)
        {
            // Returns -1 when no definition uses that column; callers in this class test for that
            // value.
            return this.FilterColumns.GetColumnDefinitionIndexFromColumnIndex(columnIndex);
        }

        /// <summary>
        /// Gets filter column definition object from the index of FilterColumnDefinition in FilterColumnDefinitionCollection.
        /// </summary>
        /// <param name="columnIndex">The index of the column for which definition is retrieved.</param>
        /// <returns>The FilterColumnDefinition object.</returns>
        public FilterColumnDefinition GetFilterColumnDefinition(int columnIndex)
        {
            int columnDefinitionIndex = this.FilterColumns.GetColumnDefinitionIndexFromColumnIndex(columnIndex);
            if (columnDefinitionIndex != -1)
                return this.FilterColumns[columnDefinitionIndex];
            else
                return null;
        }

        /// <summary>
        /// Sets the column as filtered in rows.
        /// </summary>
        /// <param name="columnIndex">The index of the column the values are in</param>
        /// <param name="rowList">The list of row indexes for rows that have values in the columnIndex column that should be filtered in.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetFilteredInRowList(int columnIndex, int[] rowList)
        {
        }

        /// <summary>
        /// Adds a filterOut row for the whole rows
        /// </summary>
        /// <param name="rowIndex">The index of the row to be hidden.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddFilteredOutRow(int rowIndex)
        {
        }

        /// <summary>
        /// Returns filtered row availability at the given view row.
        /// </summary>
        /// <param name="rowIndex">Row index</param>
        public bool IsRowFilteredOut(int rowIndex)
        {
            // Detached, no row counts as filtered out. Indexes outside 0..RowCount-1 are reported
            // as filtered out. Otherwise the layout manager is asked, using the model row when
            // HasHorizontalGridLines is true and the index unchanged when it is not.
            if (this.AttachedSheetView == null)
                return false;

            if (rowIndex < 0 || rowIndex > this.AttachedSheetView.RowCount - 1)
                return true;

            SpreadWorksheet2 worksheet = this.AttachedSheetView.Worksheet;
            return worksheet.LayoutManager.IsFilteredOutInternal(this.AttachedSheetView.HasHorizontalGridLines ? this.AttachedSheetView.GetModelRowFromViewRow(rowIndex) : rowIndex);
        }

        /// <summary>
        /// Clears all row filters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearFilteredRows()
        {
        }

        /// <summary>
        /// Clears column filters.
        /// </summary>
        /// <param name="columnIndex">The index of the column that contains the row filter to clear.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearFilteredRows(int columnIndex)
        {
        }

        #endregion

        #region Filter clear
        /// <summary>
        /// Reset all filters.
        /// </summary>
        public void ResetFilter()
        {
            ResetFilter(-1);
        }

        /// <summary>
        /// Resets the filter on the specified model column.
        /// </summary>
        /// <param name="modelColumn"></param>
        public void ResetFilter(int modelColumn)
        {
            ResetFilter(modelColumn, true);
        }

        /// <summary>
        /// A column of -1 resets every definition column; the list is taken once, before the loop.
        /// Each column's filter is cleared, and its definition is removed only when its column is
        /// no longer valid. The indexes are fetched again on every pass because RemoveAt shifts
        /// them. Example: ColumnCount 5, definitions [2, 7]: both are cleared and only 7 is
        /// removed. One refresh rebuilds the autofilter at the end.
        /// </summary>
        private void ResetFilter(int modelColumn, bool refresh)
        {
            if (this.AttachedSheetView == null)
                return;

            int[] cols = null;
            if (modelColumn == -1)
                cols = this.GetFilteredColumnIndexes();
            else
                cols = new int[] { modelColumn };

            for (int i = 0; i < cols.Length; i++)
            {
                modelColumn = cols[i];

                // First, resets the filter autofilter.
                SetColumnFilterBy(modelColumn, null);

                int[] modelColumns = this.GetFilteredColumnIndexes();

                // remove filter column definition.
                int columnFilterIndex = GetColumnFilterIndexFromColumnIndex(modelColumn);

                if (columnFilterIndex != -1)
                {
                    int column = modelColumns[columnFilterIndex];
                    if (column < 0 || modelColumn >= this.AttachedSheetView.ColumnCount)
                    {
                        this.ColumnDefinitions.RemoveAt(columnFilterIndex);
                    }
                }
            }

            if (refresh)
                this.AttachedSheetView.ApplyAutoFilterChanges(SpreadCommonAutoFilter, true, true, -1);
        }

        #endregion

        #region Filtered Info

        /// <summary>
        /// Determines whether the column has a filter or not.
        /// </summary>
        /// <param name="modelColumn">A column index.</param>
        /// <returns>If the column has a filter, it is true. Otherwise, it is false.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool IsFiltered(int modelColumn)
        {
            // Negative columns are never filtered. Otherwise the column must have an active filter
            // in an attached autofilter.
            if (modelColumn < 0)
                return false;

            return this.IsAttachToWorksheet && this.HasFilterOnColumn(modelColumn);
        }

        /// <summary>
        /// Sets IsFiltered value.
        /// </summary>
        /// <param name="columnIndex">The index of the column to be filtered.</param>
        /// <param name="isFiltered">True value means that the column is filtered.</param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SetIsFiltered(int columnIndex, bool isFiltered)
        {
        }

        /// <summary>
        /// Returns IFilterItem at the given model column.
        /// </summary>
        internal IFilterItem GetFilterItemAt(int modelColumn)
        {
            // The lookup uses the autofilter-relative column. Returns null when the column has no
            // active filter or the filter does not provide an IFilterItem.
            if (this.IsAttachToWorksheet)
            {
                AutoFilterAdapter af = this.SpreadCommonAutoFilter;
                GrapeCity.Spreadsheet.Filter filter = af.GetActiveFilterFromColumnIndex(modelColumn - af.Range.Column);
                if (filter != null && filter is IFilterItemProvider)
                    return ((IFilterItemProvider)filter).FilterItem;
            }

            return null;
        }

        /// <summary>
        /// Gets the string that is filtered by at the column.
        /// </summary>
        /// <param name="modelColumnIndex">The model index of the column to have been filtered.</param>
        /// <returns>The filter used in the set column.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string GetColumnFilterBy(int modelColumnIndex)
        {
            // negative index can be passed when a spreadsheet isn't added into floating form or when a spreadsheet is removed from the form.
            if (modelColumnIndex < 0) return null;
            // The active filter is converted to an item. For a default item, the blanks label
            // comes first, then the non-blanks label, then its own FilterByString. Any other item
            // returns its DisplayName. Returns null when detached or when no filter is active on
            // the column.
            if (IsAttachToWorksheet)
            {
                AutoFilterAdapter af = this.SpreadCommonAutoFilter;
                GrapeCity.Spreadsheet.Filter filter = af.GetActiveFilterFromColumnIndex(modelColumnIndex - af.Range.Column);
                if (filter != null)
                {
                    IFilterItem fi = FilterHelpers.ToSpreadFilterItem(this.AttachedSheetView.Worksheet, filter);
                    if (fi.GetType() == typeof(DefaultFilterItem))
                    {
                        DefaultFilterItem dfi = fi as DefaultFilterItem;
                        if (dfi.ShowBlanks) return BlanksString;
                        if (dfi.ShowNonBlanks) return NonBlanksString;

                        return dfi.FilterByString;
                    }
                    else
                        return fi.DisplayName;
                }
            }

            return null;
        }

        /// <summary>
        /// Values that filter the column.
        /// </summary>
        /// <param name="modelColumnIndex">The index of the column to filter.</param>
        /// <param name="filterBy"> Specifies the query string of the applying autofilter condition.
        /// </param>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SetColumnFilterBy(int modelColumnIndex, string filterBy)
        {
            // Only columns with a definition are changed. A null or empty string clears the
            // autofilter column. Any string that is not null, including an empty one, is then
            // passed to CreateFilter, which gets the model column, while Clear and SetActiveFilter
            // get the relative column. A null result from CreateFilter leaves the column
            // unfiltered.
            if (modelColumnIndex < 0)
                return;

            int columnIndex = GetColumnFilterIndexFromColumnIndex(modelColumnIndex);
            if (columnIndex < 0)
                // can be the column wasn't assigned as the filtered column
                return;

            AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;

            if (filterBy == null || filterBy.Length == 0)
            {
                if (this.IsAttachToWorksheet)
                    autoFilter.Clear(modelColumnIndex - autoFilter.Range.Column, false, true, false);
            }

            if (this.IsAttachToWorksheet && filterBy != null)
            {
                GrapeCity.Spreadsheet.Filter filter = autoFilter.CreateFilter(modelColumnIndex, filterBy);
                if (filter != null)
                    autoFilter.SetActiveFilter(modelColumnIndex - autoFilter.Range.Column, filter, false);
            }
        }
        #endregion

        #region Getting Filtered Row Information
        /// <summary>
        /// Gets all the row indexes that have been set to be filtered out.
        /// </summary>
        /// <returns>The list of indexes of row that are filtered out.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public ArrayList GetFilteredOutRowList()
        {
            // The hidden rows combined across all columns, or null when no autofilter resolves.
            if (this.IsAttachToWorksheet)
            {
                return SpreadCommonAutoFilter.GetCombineFilterOutBitmap();
            }

            return null;
        }

        /// <summary>
        /// Gets all the rows that are filtered in for all columns.
        /// </summary>
        /// <returns>A list of rows filtered in for all columns.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public int[] GetIntersectedFilteredInRows()
        {
            return GetIntersectedFilteredInRows(-1);
        }

        /// <summary>
        /// Manual
        /// </summary>
        bool IManualRowFilterSupport.IsManual
        {
            // Explicit interface member, reached only through an IManualRowFilterSupport
            // reference.
            get { return isManual; }
            set { isManual = value; }
        }

        /// <summary>
        /// Gets all the rows that are filtered in for the specified column
        /// </summary>
        /// <param name="modelColumnIndex">The index of the column to retrieve the number from</param>
        /// <returns>A list of rows filtered in for the column</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public int[] GetIntersectedFilteredInRows(int modelColumnIndex)
        {
            return this.GetIntersectedRowsInternal(modelColumnIndex, false);
        }

        internal int[] GetIntersectedRowsInternal(int modelColumnIndex, bool processForInPlaceEditor)
        {
            // Returns null when no autofilter resolves; otherwise the adapter computes the rows
            // for the column, with -1 passed through by the parameterless overload.
            AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;
            return autoFilter == null ? null : autoFilter.GetIntersectedFilteredInRows(modelColumnIndex, processForInPlaceEditor);
        }

        /// <summary>
        /// Resets the cached indexes of the intersected filtered-in rows.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void ResetCachedIntersectedFilteredInRowIndexes()
        {
        }

        #endregion

        #region Move Filters
        /// <summary>
        /// When moving the rows and columns in the AutoFilter, call this method.
        /// </summary>
        /// <param name="fromRow">From row.</param>
        /// <param name="fromColumn">From Column.</param>
        /// <param name="toRow">To Row.</param>
        /// <param name="toColumn">To Column.</param>
        /// <param name="rowCount">Row Count.</param>
        /// <param name="columnCount">Column Count.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            MoveFilters(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, false);
        }

        /// <summary>
        /// When moving the rows and columns in the AutoFilter, call this method.
        /// </summary>
        /// <param name="fromRow">From row.</param>
        /// <param name="fromColumn">From Column.</param>
        /// <param name="toRow">To Row.</param>
        /// <param name="toColumn">To Column.</param>
        /// <param name="rowCount">Row Count.</param>
        /// <param name="columnCount">Column Count.</param>
        /// <param name="ignoreUpdate">Specify if don't update sheetView.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool ignoreUpdate)
        {
        }
       #endregion
        #region ISerializeSupport
        /// <summary>
        /// Serializes the filter state to XML.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Everything is written inside a "FilterByStrings" element. IsManual and
            // ShowFilterIndicator attributes are written only for non-default values, and
            // Deserialize relies on their absence. When a filter is applied, the combined hidden
            // rows, the filtered-in rows and the filter string of each autofilter column are
            // saved. On load these become the caches that ApplyAutoFilter replays.
            w.WriteStartElement("FilterByStrings");
            if (this.isManual)
                w.WriteAttributeString("IsManual", "true");
            if (this.ShowFilterIndicator == false)
                w.WriteAttributeString("ShowFilterIndicator", "false");

            AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;

            ArrayList outFullIndexes = null;
            ArrayList inFullIndexes = null;
            string[] filterColumn = null;

            if (autoFilter != null && this.IsAnyFilterApplied())
            {
                outFullIndexes = autoFilter.GetCombineFilterOutBitmap();
                int start = autoFilter.Range.Column;

                inFullIndexes = new ArrayList();

                ArrayList filterBy = new ArrayList();

                for (int i = 0; i < autoFilter.GetFilterColumnCount(); i++)
                {
                    GrapeCity.Spreadsheet.AutoFilterColumn fc = autoFilter.GetAutoFilterColumn(i);
                    // The relative column plus Range.Column gives the sheet column for the string
                    // lookup, while GetFilterInRows takes the relative column directly.
                    filterBy.Add(this.GetColumnFilterBy(fc.ColumnIndex + start));

                    int[] inRows = autoFilter.GetFilterInRows(fc.ColumnIndex);
                    inFullIndexes.Add(inRows);
                }

                filterColumn = (string[])filterBy.ToArray(typeof(string));
            }


            // Omitted when no filter is applied; Deserialize then leaves the matching cache null.
            if (inFullIndexes != null)
                Serializer.SerializeObject(inFullIndexes, "FilteredInRows", w, System.Reflection.Assembly.GetExecutingAssembly());
            if (outFullIndexes != null)
                Serializer.SerializeObject(outFullIndexes, "FilteredOutRows", w, System.Reflection.Assembly.GetExecutingAssembly());

            // Serialize Border Style
            Serializer.SerializeEnum(this.DropDownBorderStyle, "DropDownBorderStyle", w);

            // Serialize Unfiltered Rows
            Serializer.SerializeIntArray(unfilteredRowIndexes, "UnfilteredRows", w);

            // Serialize Frozen Rows
            w.WriteElementString("FilterFrozenRows", this.FilterFrozenRows.ToString());

            // Write StringBy information for Syntax
            if (filterColumn != null)
            {
                // Written in autofilter column order. A null string becomes an empty attribute,
                // which Deserialize turns back into null.
                for (int i = 0; i < filterColumn.Length; i++)
                {
                    w.WriteStartElement("FilteredByString");
                    w.WriteAttributeString("index", i.ToString());
                    w.WriteAttributeString("string", filterColumn[i]);
                    w.WriteEndElement();
                }
            }

            w.WriteEndElement();
            return true;

        }
        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Reads the XML with a small state machine. hadNode false means the current node has
            // not been handled yet, so the loop handles it before calling Read. Helpers that
            // already advanced the reader set it false again, so the node they stopped on is not
            // skipped. The inNode and frozenNode flags send Text nodes to DropDownBorderStyle or
            // FilterFrozenRows.
            bool hadNode = false;
            bool inNode = false;
            bool frozenNode = false;
            ArrayList arr = new ArrayList();

            this.NeedsFilterRefresh = true;

            while (true)
            {
                if (hadNode)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    hadNode = true;
                }
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("DropDownBorderStyle"))
                        {
                            inNode = true;
                        }
                        else
                            if (r.Name.Equals("UnfilteredRows"))
                        {
                            unfilteredRowIndexes = Serializer.DeserializeIntArray(Serializer.ExtractNode(r));
                            hadNode = false; // already read to next node with Serializer.ExtractNode
                        }
                        else
                            if (r.Name.Equals("FilteredOutRows"))
                        {
                            FilteredOutRows = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ArrayList)) as ArrayList;
                            hadNode = false; // already read to next node
                        }
                        else
                            if (r.Name.Equals("FilteredInRows"))
                        {
                            FilteredInRows = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ArrayList)) as ArrayList;
                            hadNode = false; // already read to next node
                        }
                        else
                            if (r.Name.Equals("FilterFrozenRows"))
                        {
                            frozenNode = true;
                        }
                        else
                            if (r.Name.Equals("FilterByStrings"))
                        {
                            string show = r.GetAttribute("ShowFilterIndicator");
                            // The indicator is shown when the attribute is missing, matching
                            // Serialize, which writes it only as "false". The setter redoes layout
                            // when a sheet is attached.
                            this.ShowFilterIndicator = string.IsNullOrEmpty(show);

                            string s = r.GetAttribute("IsManual");
                            // Any non-empty IsManual attribute turns manual mode on.
                            this.isManual = !string.IsNullOrEmpty(s);
                        }
                        else
                            if (r.Name.Equals("FilteredByString"))
                        {
                            // Goes to the next loop pass; hadNode is still true there, so the
                            // reader advances.
                            if (!r.HasAttributes)
                                continue;

                            // Deserialize string syntax

                            string index = string.Empty;
                            if (r.MoveToAttribute("index"))
                            {
                                index = r.GetAttribute("index");
                                int i = Convert.ToInt32(index);
                            }
                            // Strings are appended in document order, and that order sets their
                            // position in FilterByStrings.
                            if (r.MoveToAttribute("string"))
                            {
                                index = r.GetAttribute("string");
                                // An empty string becomes null, so ApplyAutoFilter treats that
                                // column as cleared.
                                if (index.Length == 0)
                                    arr.Add(null);
                                else
                                    arr.Add(index);
                            }
                            else
                            {
                                arr.Add(null);
                            }
                            // Returns the reader from the attribute to the element, so the next
                            // Read moves past the element.
                            r.MoveToElement();
                        }
                        break;
                    case System.Xml.XmlNodeType.Text:			//  (3)
                        // Serialize writes bool.ToString(), which gives "True" or "False".
                        // XmlConvert.ToBoolean accepts only lowercase, so the text is lowercased
                        // with the invariant culture first.
                        if (frozenNode)
                            this.filterFrozenRows = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else
                            if (inNode)
                            DropDownBorderStyle = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                        break;
                    case System.Xml.XmlNodeType.EndElement:		// (15)
                        if (r.Name.Equals("DropDownBorderStyle"))
                        {
                            inNode = false;
                        }
                        else
                            if (r.Name.Equals("FilterByStrings"))
                        {
                            // The end of the outer element finishes the read; the collected
                            // strings become the cache replayed by ApplyAutoFilter.
                            FilterByStrings = (string[])arr.ToArray(typeof(string));
                            return true;
                        }
                        else
                            if (frozenNode)
                        {
                            if (r.Name.Equals("FilterFrozenRows"))
                            {
                                frozenNode = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion ISerializeSupport

        #endregion
        #endregion

        #region Cleanup & Line up

        /// <summary>
        /// Removing the handler before adding it leaves exactly one subscription, however many
        /// times this runs.
        /// </summary>
        internal void AttachColumnDefinitionsEvents()
        {
            if (FilterColumns != null)
            {
                FilterColumns.Changed -= new CollectionChangeEventHandler(OnFilterColumnDefinitionCollectionChanged);
                FilterColumns.Changed += new CollectionChangeEventHandler(OnFilterColumnDefinitionCollectionChanged);
            }
        }

        internal void DetachColumnDefinitionsEvents()
        {
            if (FilterColumns != null)
            {
                FilterColumns.Changed -= new CollectionChangeEventHandler(OnFilterColumnDefinitionCollectionChanged);
            }
        }

        /// <summary>
        /// Clears the definitions' owner and deletes the current autofilter before dropping the
        /// sheet reference. It needs an autofilter that resolves, as ChangeSheetView checks before
        /// calling.
        /// </summary>
        internal void DetachFromSheetView()
        {
            ClearColumnDefinitionsOwner();

            this.SpreadCommonAutoFilter.Delete();
            //disconnect.
            AttachedSheetView = null;
        }

        /// <summary>
        /// Clears the definitions' RowFilter back-reference; derived filters may override this.
        /// </summary>
        internal virtual void ClearColumnDefinitionsOwner()
        {
            ColumnDefinitions.RowFilter = null;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// On deserializing event.
        /// </summary>
        /// <param name="sender"></param>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Event subscriptions are not serialized, so the collection handler is attached again.
            // Any loaded cache marks the filter for replay.
            AttachColumnDefinitionsEvents();

            if (FilterByStrings != null || FilteredOutRows != null || FilteredInRows != null)
                NeedsFilterRefresh = true;
        }

        /// <summary>
        /// Gets the rows filtered in for the specified column.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <returns>The indexes of the rows filtered in.</returns>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public int[] GetFilteredInRows(int columnIndex)
        {
            // columnIndex is passed unchanged to the adapter, without subtracting Range.Column as
            // HasFilterOnColumn does.
            if (IsAttachToWorksheet)
            {
                AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;
                return autoFilter.GetFilterInRows(columnIndex);
            }

            return null;
        }

        /// <summary>
        /// Determines whether autofilter exists for a sheet or not.
        /// </summary>
        /// <returns>If there is a autofilter, it is true. Otherwise, it is false.</returns>
        public bool IsAnyFilterApplied()
        {
            AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;
            return autoFilter != null && autoFilter.IsAnyFilterApplied(-1);
        }

        /// <summary>
        /// Manages serialization data.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectDataInternal(info, context);
        }

        /// <summary>
        /// Manages serialization data.
        /// </summary>
        internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            // Keys match the current-format branch of the serialization constructor. With an
            // autofilter and an applied filter, a snapshot of results is stored. With an
            // autofilter but no applied filter, the three result values are null. Without an
            // autofilter, the caches not yet replayed are passed through, so loaded state survives
            // another save.
            info.AddValue("DefaultRowFilter_saveVersion", versionNumber);
            info.AddValue("showFilterIndicator", ShowFilterIndicator);
            info.AddValue("dropDownBorderStyle", DropDownBorderStyle, typeof(BorderStyle));
            info.AddValue("allString", this.AllLabel);
            info.AddValue("blanksString", BlanksLabel);
            info.AddValue("nonBlanksString", NonBlanksLabel);
            // The property, not the field, is saved, so an attached filter saves the worksheet's
            // frozen-rows flag.
            info.AddValue("filterFrozen", FilterFrozenRows);
            info.AddValue("isManual", this.isManual);

            ArrayList outFullIndexes = null;
            ArrayList inFullIndexes = null;
            string[] filterColumn = null;

            AutoFilterAdapter autoFilter = this.SpreadCommonAutoFilter;

            if (autoFilter != null)
            {
                if (IsAnyFilterApplied())
                {
                    outFullIndexes = autoFilter.GetCombineFilterOutBitmap();
                    int start = autoFilter.Range.Column;

                    inFullIndexes = new ArrayList();

                    ArrayList filterBy = new ArrayList();

                    for (int i = 0, cnt = autoFilter.GetFilterColumnCount(); i < cnt; i++)
                    {
                        GrapeCity.Spreadsheet.AutoFilterColumn fc = autoFilter.GetAutoFilterColumn(i);
                        filterBy.Add(this.GetColumnFilterBy(fc.ColumnIndex + start));

                        int[] inRows = autoFilter.GetFilterInRows(fc.ColumnIndex);
                        inFullIndexes.Add(inRows);
                    }

                    filterColumn = (string[])filterBy.ToArray(typeof(string));
                }
            }
            else
            {
                outFullIndexes = FilteredOutRows;
                inFullIndexes = FilteredInRows;
                filterColumn = FilterByStrings;
            }

            info.AddValue("filteredOutRows", outFullIndexes);
            info.AddValue("filteredInRows", inFullIndexes);

            info.AddValue("unfilteredRowIndexes", unfilteredRowIndexes);

            info.AddValue("filterByStrings", filterColumn);

            // Definitions are stored one by one with their count, the layout the serialization
            // constructor reads first.
            int count = FilterColumns.Count;
            if (count > 0)
            {
                info.AddValue("ColumnDefinitionCollectionCount", count);
                for (int i = 0; i < count; i++)
                {
                    FilterColumnDefinition fcd = FilterColumns[i];
                    info.AddValue("ColumnDefinition_" + i.ToString() + "_", fcd);
                }
            }
            else
            {
                info.AddValue("ColumnDefinitionCollectionCount", 0);
            }
        }
        #endregion

        #region if autofilter header is row header

        /// <summary>
        /// The first data row below the header, or -1 when the header row is -1 or no autofilter
        /// resolves. For sheets SpreadCommonAutoFilter resolves only when Range.Row is -1, so other
        /// values come from a table's autofilter.
        /// </summary>
        internal int FirstRowIndex
        {
            get
            {
                AutoFilterAdapter autoFilterBase = this.SpreadCommonAutoFilter;

                if (autoFilterBase != null)
                {
                    int headerRow = autoFilterBase.Range.Row;
                    if (headerRow != -1) return headerRow + 1;
                    return -1;
                }

                return -1;
            }
        }

        /// <summary>
        /// The range's last row as stored, or -1 when no autofilter resolves.
        /// </summary>
        internal int LastRowIndex
        {
            get
            {
                AutoFilterAdapter autoFilterBase = this.SpreadCommonAutoFilter;

                if (autoFilterBase != null)
                {
                    return autoFilterBase.Range.Row2;
                }

                return -1;
            }
        }
        #endregion
    }
}
