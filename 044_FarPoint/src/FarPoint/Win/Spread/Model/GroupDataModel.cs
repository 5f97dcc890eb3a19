/*
 * Presents a grouped view over a target sheet data model, interleaving the target's rows with
 * group header rows and group footer rows. The view lives in displayRows, where an int entry is a
 * target row index, a Group entry is a header and a GroupFooterRecord entry is a footer row.
 * GetIndex maps a view row to a target index, to -1 for a header or to -2 for a footer, and nearly
 * every accessor routes through it. Group rebuilds displayRows, groups and cachedGroups from a
 * sort of the target rows, carries expanded states across by the key from GetGroupKey, and then
 * UpdateRowStates inserts footers. Target changes arrive through OnTargetModelChanged, which
 * either regroups or patches the view. Change notifications raised while SuspendFireChanged is
 * true are queued, merged per event type and flushed when it goes back to false.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The class that implements a model that groups and stores items together.
    /// </summary>
    [Serializable]
    public class GroupDataModel : BaseSheetDataModel, IGroupSupport, ISheetDataModel, ICanSerializeXml, ISerializeSupport, IGroupFooterSupport, IGroupSupport2, IDeserializationCallback, IMapper
    {
        /// <summary>
        /// Policy applied to each group's Expanded flag after a regroup whose keys changed; Default
        /// leaves the states alone because UpdateGroupingPolicy returns early for it.
        /// </summary>
        private GroupingPolicy groupingPolicy;
        /// <summary>
        /// Set by every assignment to GroupingPolicy, even one that repeats the current value.
        /// UpdateGroupingPolicy does nothing until then, so a groupingPolicy read back from XML
        /// does not by itself change expanded states.
        /// </summary>
        [NonSerialized] internal bool policyAssigned;
        /// <summary>
        /// The wrapped model being grouped. Every int entry in displayRows indexes into it, and its
        /// Changed event is hooked to OnTargetModelChanged.
        /// </summary>
        private ISheetDataModel target;
        /// <summary>
        /// Grouping keys, outermost first: level i of the group tree groups by sortInfo[i].Index.
        /// When this is null or empty the view stays flat and Group returns without touching it.
        /// </summary>
        private SortInfo[] sortInfo;
        /// <summary>
        /// Optional comparer used only for the last grouping key. Two adjacent rows whose plain
        /// comparison differs still share a leaf group when this comparer returns 0 for them.
        /// </summary>
        private IComparer groupComparer;
        /// <summary>
        /// Sort applied to the rows inside each leaf group; it is kept so that each later regroup
        /// re-sorts with it.
        /// </summary>
        private SortInfo[] groupSortInfo;
        /// <summary>
        /// Rebuilt empty at the start of each Group call. UpdateRowStates looks a group's column up
        /// here before choosing a default footer, so an entry redirects a grouped column to another
        /// footer template.
        /// </summary>
        [NonSerialized] internal Hashtable columnRemap;
        /// <summary>
        /// Root groups in display order; Sort walks them depth first to rebuild displayRows.
        /// </summary>
        private ArrayList groups = new ArrayList();
        /// <summary>
        /// Maps each target row index to the innermost group holding it; GetGroup falls back to it
        /// for data rows.
        /// </summary>
        private Hashtable cachedGroups = new Hashtable();
        /// <summary>
        /// Expanded states handed in through the CacheGroups setter, keyed like GetGroupKey. The
        /// next Group call whose first key matches uses them, and UpdateExpanded clears them
        /// afterwards. Because the field is NonSerialized it can be null after binary
        /// deserialization, which is why its readers check for null.
        /// </summary>
        [NonSerialized] private Hashtable groupCaches = new Hashtable();

        /// <summary>
        /// When false, UpdateRowStates returns at once and no footer rows enter the view.
        /// </summary>
        private bool groupFooterVisible;
        private DefaultGroupFooterCollection defaultGroupFooter;
        /// <summary>
        /// While true, Group returns immediately and the existing view stays as it is.
        /// </summary>
        private bool suspendGrouping;
        /// <summary>
        /// The view itself. RowCount is its Count, and each entry is an int target row, a Group
        /// header or a GroupFooterRecord.
        /// </summary>
        internal ArrayList displayRows = new ArrayList();
        /// <summary>
        /// Set by OnTargetModelChanged whenever a target change leads to a regroup or a view patch.
        /// </summary>
        internal bool groupsDirty;
        /// <summary>
        /// True only while UpdateExpanded copies saved state onto new groups. Every raise path
        /// drops events during that time instead of firing or queuing them.
        /// </summary>
        private bool entering;
        /// <summary>
        /// While true, every raise path queues into deferredChangeEvents instead of firing; see the
        /// SuspendFireChanged property for the flush.
        /// </summary>
        [NonSerialized] private bool suspendFireChanged;
        /// <summary>
        /// True during a flush, so that suspending and resuming again inside an event handler does
        /// not start a nested flush.
        /// </summary>
        [NonSerialized] private bool inFireBatchedEvent;
        /// <summary>
        /// Backing delegate for the GroupingStarted event, invoked at the start of every Group call
        /// that gets past its early returns.
        /// </summary>
        [NonSerialized] private EventHandler GroupChanged;

        /// <summary>
        /// Holds at most one pending event per event type, with the capacity set to the number of
        /// enum values. Events of the same type merge into one entry, so a suspended batch fires at
        /// most one event per type.
        /// </summary>
        [NonSerialized]
        private Dictionary<SheetDataModelEventType, PendingEvent> deferredChangeEvents = new Dictionary<SheetDataModelEventType, PendingEvent>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);

        /// <summary>
        /// When false, GetGroupKey skips its dirty-row search. CacheGroups clears it while it
        /// builds keys and sets it back afterwards.
        /// </summary>
        private bool reGroup = true;
        /// <summary>
        /// Maps a target row index to the list of grouping-key columns edited in that row since the
        /// last regroup. GetGroupKey uses it so that a group is not keyed by a row whose key value
        /// has already changed. Like the other NonSerialized fields, it may be null after binary
        /// deserialization.
        /// </summary>
        [NonSerialized] private Hashtable dirtyCells = new Hashtable();
        /// <summary>
        /// Set while SetNote and SetTag write into the target, so the target's echoed Changed event
        /// is ignored; those methods then raise their own event in view coordinates.
        /// </summary>
        private bool suspendInternalChangeHandler;
        /// <summary>
        /// When true, the next UpdateRowStates gives groups at or below the depth it computes a
        /// fresh GroupFooter, and then clears the flag.
        /// </summary>
        internal bool needsFooterRefresh;
        /// <summary>
        /// UpdateRowStates searches sortInfo for this column or for footerLimitColumn; the first
        /// match sets the depth from which footers are renewed when needsFooterRefresh is set.
        /// </summary>
        internal int footerColumn = -1;
        internal int footerLimitColumn = -1;
        /// <summary>
        /// Footer templates keyed by column. UpdateRowStates copies a template's cells and formulas
        /// into the footer of each group on that column.
        /// </summary>
        internal DefaultGroupFooterCollection DefaultGroupFooter 
        { 
            [DebuggerStepThrough]
            get { return defaultGroupFooter; } 
            set { defaultGroupFooter = value; } 
        }

        #region Constructors

        /// <summary>
        /// Create a new instance of GroupDataModel.
        /// </summary>
        public GroupDataModel()
        {
        }

        /// <summary>
        /// Create a new instance of GroupDataModel.
        /// </summary>
        /// <param name="model">ISheetDataModel.</param>
        public GroupDataModel(ISheetDataModel model)
        {
            // Only builds the identity view over the target; no grouping happens until Group is
            // called.
            SetTargetModel(model);
        }

        /// <summary>
        /// Sets the target model.
        /// </summary>
        /// <param name="model">ISheetDataModel.</param>
        private void SetTargetModel(ISheetDataModel model, bool sortAndGroup = true)
        {
            // The handler is attached before the view is filled. With sortAndGroup the view
            // becomes the identity list, so 3 target rows give [0, 1, 2]. Without it the old
            // displayRows is kept, and its indices then refer to rows of the new model.
            target = model;
            target.Changed += OnTargetModelChanged;
            if (sortAndGroup)
            {
                displayRows.Clear();
                for (int i = 0, count = target.RowCount; i < count; i++)
                {
                    displayRows.Add(i);
                }
            }
        }

        /// <summary>
        /// Unbinds the target.
        /// </summary>
        private void UnbindTarget()
        {
            // Detaches the handler so that the previous model's changes no longer reach this view.
            if (target != null)
            {
                target.Changed -= OnTargetModelChanged;
            }
        }

        /// <summary>
        /// Setting a different value regroups with the current keys and then applies the new policy
        /// to every group.
        /// </summary>
        internal GroupingPolicy GroupingPolicy
        {
            get { return groupingPolicy; }
            set
            {
                this.policyAssigned = true;
                if (groupingPolicy != value)
                {
                    groupingPolicy = value;
                    // Group runs first so the policy lands on freshly built groups. Group applies
                    // the policy itself only when the keys changed or no groups existed, so with
                    // unchanged keys the explicit call on the next line is what applies it.
                    this.Group(sortInfo, groupComparer);
                    this.UpdateGroupingPolicy(value);
                }
            }
        }

        /// <summary>
        /// Create a new instance of GroupDataModel that uses the specified the model.
        /// </summary>
        /// <param name="model">The ISheetDataModel data to group.</param>
        /// <param name="defaultGroupFooter">The default group footer.</param>
        /// <param name="groupFooterVisible">A value indicating whether the footer is visible.</param>
        public GroupDataModel(ISheetDataModel model, bool groupFooterVisible, DefaultGroupFooterCollection defaultGroupFooter)
            : this(model)
        {
            // These assignments run after this(model), which does not group, so the footer
            // settings take effect at the first Group call.
            this.groupFooterVisible = groupFooterVisible;
            this.defaultGroupFooter = defaultGroupFooter;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the target ISheetDataModel.
        /// </summary>
        public ISheetDataModel TargetModel
        {
            [DebuggerStepThrough]
            get { return target; }
        }

        /// <summary>
        /// Does nothing when the same model is passed. Otherwise it moves the subscription to the
        /// new model and, with sortAndGroup, resets the view and regroups with the keys and
        /// comparer already stored.
        /// </summary>
        internal void ReplaceModel(ISheetDataModel model, bool sortAndGroup = true)
        { 
            if (this.target != model)
            {
                UnbindTarget();
                SetTargetModel(model, sortAndGroup);
                if (sortAndGroup)
                {
                    //recreate group for new set model
                    this.Group(sortInfo, groupComparer);
                }
            }
        }
        /// <summary>
        /// Gets the sort information.
        /// </summary>
        public SortInfo[] SortInfo
        {
            [DebuggerStepThrough]
            get { return sortInfo; }
        }

        /// <summary>
        /// Gets the comparer used to compare ISheetDataModel items.
        /// </summary>
        public IComparer GroupComparer
        {
            [DebuggerStepThrough]
            get { return groupComparer; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether grouping is suspended.
        /// </summary>
        public bool SuspendGrouping
        {
            [DebuggerStepThrough]
            get { return suspendGrouping; }
            set { suspendGrouping = value; }
        }

        /// <summary>
        /// Returns for Default or when no policy has been assigned. Otherwise it visits every
        /// header in displayRows, nested ones included because they are listed there too, and
        /// applies the policy to each group's subtree.
        /// </summary>
        private void UpdateGroupingPolicy(GroupingPolicy behavior)
        {
            if (behavior == GroupingPolicy.Default || !policyAssigned)
            {
                return;
            }

            IGroupSupport model = this;
            if (model == null)
            {
                return;
            }

            // The count comes from displayRows, which lists every group whether it is expanded or
            // not.
            int n = this.RowCount;
            for (int i = 0; i < n; i++)
            {
                if (model.IsGroup(i))
                {
                    Group group = model.GetGroup(i);
                    UpdateGroupingPolicy(group, behavior);
                }
            }
        }

        /// <summary>
        /// Applies the policy to one group and, recursively, to each subgroup in its Rows. A null
        /// group is ignored.
        /// </summary>
        private void UpdateGroupingPolicy(Group group, GroupingPolicy behavior)
        {
            if (group == null)
            {
                return;
            }

            // CollapseAll closes the group; every other policy reaching this point opens it.
            group.Expanded = (behavior != GroupingPolicy.CollapseAll);

            int count = 0;
            foreach (object row in group.Rows)
            {
                Group subGroup = row as Group;
                if (subGroup != null)
                {
                    group = subGroup;
                    UpdateGroupingPolicy(group, behavior);
                    count++;
                }
            }
        
            // Under ExpandParents a group with no subgroups, that is a leaf holding data rows, is
            // closed again, so only the parent levels stay open.
            if (behavior == GroupingPolicy.ExpandParents && count == 0)
            {
                group.Expanded = false;
            }
        }

    #endregion Properties

    #region Methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Detaches from the target and drops the reference. displayRows, groups and footers
            // are left as they are.
            if (target != null)
            {
                target.Changed -= OnTargetModelChanged;
            }
            target = null;
        }

        /// <summary>
        /// Entry point for the target's Changed event. Structural changes are first reported as
        /// MapperUpdating in target coordinates, and then the view is updated. The event is ignored
        /// while SetNote or SetTag are writing through.
        /// </summary>
        internal void OnTargetModelChanged(object sender, SheetDataModelEventArgs e)
        {
            if (suspendInternalChangeHandler)
            {
                return;
            }

            switch (e.Type)
            {
                case SheetDataModelEventType.RowsAdded:
                    OnMapperUpdating(new MapperUpdatingEventArgs(e.Row, e.Column, e.RowCount, e.ColumnCount, MapperUpdatingEventType.TargetRowsAdded));
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    OnMapperUpdating(new MapperUpdatingEventArgs(e.Row, e.Column, e.RowCount, e.ColumnCount, MapperUpdatingEventType.TargetRowsRemoved));
                    break;
                case SheetDataModelEventType.ColumnsAdded:
                    OnMapperUpdating(new MapperUpdatingEventArgs(e.Row, e.Column, e.RowCount, e.ColumnCount, MapperUpdatingEventType.TargetColumnsAdded));
                    break;
                case SheetDataModelEventType.ColumnsRemoved:
                    OnMapperUpdating(new MapperUpdatingEventArgs(e.Row, e.Column, e.RowCount, e.ColumnCount, MapperUpdatingEventType.TargetColumnsRemoved));
                    break;
            }

            // Without grouping keys the view is the identity list, so StateChanged only appends
            // indices at the end or trims them from the end. With keys the whole view is rebuilt.
            if (e.Type == SheetDataModelEventType.RowsAdded)
            {
                groupsDirty = true;
                if (sortInfo == null || sortInfo.Length == 0)
                {
                    StateChanged(e.RowCount);
                }
                else
                {
                    this.Group(sortInfo, groupComparer);
                }
                return;
            }

            if (e.Type == SheetDataModelEventType.RowsRemoved)
            {
                groupsDirty = true;
                if (sortInfo == null || sortInfo.Length == 0)
                {
                    StateChanged(-e.RowCount);
                }
                else
                {
                    this.Group(sortInfo, groupComparer);
                }
                return;
            }

            // A whole-model update always asks for a full regroup; with no keys, Group returns and
            // leaves the view unchanged.
            if (e.Type == SheetDataModelEventType.ModelUpdated)
            {
                groupsDirty = true;
                this.Group(sortInfo, groupComparer);
                return;
            }

            // track the dirty cell
            if (e.Type == SheetDataModelEventType.CellsUpdated)
            {
                // A cell edit can move a row into another group only if it touches a grouping key.
                // The first key column the edited range covers is recorded against e.Row in
                // dirtyCells.
                CellRange editRange = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                bool groupPointChange = false;
                if (sortInfo != null)
                {
                    for (int i = 0; i < sortInfo.Length; i++)
                    {
                        SortInfo s = sortInfo[i];
                        if (editRange.IntersectColumn(s.Index))
                        {
                            groupPointChange = true;
                            if (dirtyCells == null)
                            {
                                dirtyCells = new Hashtable();
                            }

                            if (!dirtyCells.Contains(e.Row))
                            {
                                ArrayList columnList = new ArrayList();
                                dirtyCells.Add(e.Row, columnList);
                            }

                            // Keeps each column listed once per row, so repeated edits of one cell
                            // add nothing more.
                            if (((ArrayList)dirtyCells[e.Row]).Contains(e.Column))
                            {
                                break;
                            }

                            ((ArrayList)dirtyCells[e.Row]).Add(e.Column);
                            break;
                        }
                    }
                }

                // A changed key forces a full regroup, since the row may now belong to another
                // group. Otherwise the target row is located in the view by a linear scan, and the
                // event is raised at the first matching view row with the column and counts
                // unchanged.
                if (groupPointChange)
                {
                    groupsDirty = groupPointChange;
                    this.Group(sortInfo, groupComparer);
                }
                else
                {
                    for (int i = 0; i < displayRows.Count; i++)
                    {
                        if (GetIndex(i) == e.Row)
                        {
                            RaiseChanged(i, e.Column, e.RowCount, e.ColumnCount, e.Type);
                            break;
                        }
                    }
                }
            }
            else
            {
                // All other event types are forwarded with the target's coordinates unchanged.
                RaiseChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
            }
        }

        /// <summary>
        /// Keeps a flat, identity-ordered view in step with the target's row count. A positive
        /// count appends the next indices, so [0, 1, 2] with 2 becomes [0, 1, 2, 3, 4]. A negative
        /// count trims from the end, so -2 on [0..4] calls RemoveRange(3, 2) and leaves [0, 1, 2].
        /// </summary>
        private void StateChanged(int count)
        {
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    displayRows.Add(displayRows.Count);
                }
            }
            else
            {
                displayRows.RemoveRange(displayRows.Count + count, -count);
            }
        }

        /// <summary>
        /// Determines if the row index is a group.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>true if grouped; otherwise, false.</returns>
        public bool IsGroup(int row)
        {
            // False for any out-of-range row as well as for data rows and footer rows.
            return row >= 0 && row < displayRows.Count && displayRows[row] is Group;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group footer is visible.
        /// </summary>
        public bool GroupFooterVisible
        {
            [DebuggerStepThrough]
            get { return groupFooterVisible; }

            set
            {
                // A change goes through OnTargetModelChanged as a synthetic ModelUpdated. That
                // regroups and rebuilds the view, which adds or drops the footer rows.
                if (groupFooterVisible != value)
                {
                    groupFooterVisible = value;
                    OnTargetModelChanged(this, new SheetDataModelEventArgs(-1, -1, 1, 1, SheetDataModelEventType.ModelUpdated));
                }
            }
        }

        /// <summary>
        /// Detaches this model from a footer's change notifications.
        /// </summary>
        internal void UnhookFooter(GroupFooter gf)
        {
            gf.changed -= GroupFooter_Changed;
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription, however often this is called.
        /// </summary>
        internal void HookFooter(GroupFooter gf)
        {
            gf.changed -= GroupFooter_Changed;
            gf.changed += GroupFooter_Changed;
        }

        /// <summary>
        /// Reloads the aggregation formulas of the group footers and the target model.
        /// </summary>
        /// <param name="designMode">if set to <c>true</c> [design mode].</param>
        internal void LoadAggregationFormulas(bool designMode)
        {
            // Reloads the formulas of each header's footer whose data model is an
            // AggregationDataModel, and then those of the target when it is a
            // DefaultSheetDataModel.
            for (int i = 0; i < displayRows.Count; i++)
            {
                Group group = displayRows[i] as Group;
                if (group != null && group.GroupFooter != null)
                {
                    ISheetDataModel model = group.GroupFooter.DataModel;
                    if (model is AggregationDataModel)
                    {
                        ((AggregationDataModel)model).LoadFormulasCore(designMode);
                    }
                }
            }

            DefaultSheetDataModel dModel = target as DefaultSheetDataModel;
            if (dModel != null)
            {
                dModel.LoadFormulas(designMode);
            }
        }

        /// <summary>
        /// Gets the Group object at the specified row. May be more than one group object belonging to the same group.
        /// </summary>
        /// <param name="row">Row index actually displayed in view.</param>
        /// <returns>The group object party specified by the row.</returns>
        public Group GetGroup(int row)
        {
            // A header row returns its own Group. Any other row is mapped through GetIndex and
            // looked up in cachedGroups, so a data row yields its leaf group and a footer row
            // looks up -2. An empty cache gives null.
            if (0 <= row && row < displayRows.Count)
            {
                Group g = displayRows[row] as Group;
                if (g != null)
                {
                    return g;
                }
            }
            int index = GetIndex(row);
            if (cachedGroups.Count > 0)
            {
                return cachedGroups[index] as Group;
            }
            return null;
        }

        /// <summary>
        /// Sorts and groups the items in the model using the specified SortInfo array.
        /// </summary>
        /// <param name="sortInfo">Contains the sorting information.</param>
        public void Group(SortInfo[] sortInfo)
        {
            Group(sortInfo, null);
        }

        /// <summary>
        /// Sorts and groups the items in the model using the specified SortInfo array.
        /// </summary>
        /// <param name="sortInfo">Contains the sorting information.</param>
        public void Group(SortInfo[] sortInfo, IComparer groupComparer)
        {
            // Builds the view and returns early when grouping is suspended or no keys are given.
            // Either way the stored keys and the view stay as they were.
            if (SuspendGrouping)
            {
                return;
            }

            if (sortInfo == null || sortInfo.Length == 0)
            {
                return;
            }

            // The remap starts empty on every regroup, before any footer lookup.
            columnRemap = new Hashtable();

            // GroupingStarted listeners are notified before anything changes, even when the target
            // turns out to be empty.
            OnGroupChanged(EventArgs.Empty);

            int n = target.RowCount;

            // With an empty target the keys are still stored and all grouping state is cleared.
            // ModelUpdated is raised only if the view had rows before, so an already-empty view
            // raises nothing.
            if (n == 0)
            {   
                this.sortInfo = sortInfo;
                this.groupComparer = groupComparer;
                bool needReset = displayRows.Count > 0;
                displayRows.Clear();
                cachedGroups.Clear();
                groups.Clear();
                if (groupCaches != null)
                {
                    groupCaches.Clear();
                }
                if (dirtyCells != null)
                {
                    dirtyCells.Clear();
                }
                if (needReset)
                {
                    RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
                }
                return;
            }

            // Events raised during the rebuild are queued and merged. Restoring the old value in
            // finally flushes them once, even when the rebuild throws, unless a caller further out
            // had already suspended.
            bool oldStatus = this.SuspendFireChanged;
            this.SuspendFireChanged = true;
            try
            {
                // The policy is reapplied only when the sort keys change or no groups existed
                // before, so expanded states carried over from before are kept on a regroup.
                bool sortInfoChanged = (sortInfo != this.sortInfo) || (groupComparer != this.groupComparer) || this.groups.Count == 0;

                // Compares target rows by all grouping keys. It is used both to sort and to test
                // whether neighbouring rows share a leaf group.
                SortComparer tempRows = new SortComparer(target, sortInfo);

                // Target row indices ordered so that rows with equal keys are adjacent, which lets
                // one pass form every group.
                int[] list = SortInternal(sortInfo, tempRows);
                if (list == null || list.Length == 0)
                {
                    return;
                }

                // save the expanded state else where
                Hashtable ht = new Hashtable();

                // Expanded states are reused only when the first key is unchanged. States handed
                // in through CacheGroups take priority; otherwise they are gathered from the
                // current view's headers by key, keeping the first group seen for each key.
                if(this.sortInfo != null && sortInfo != null && this.sortInfo.Length != 0 && sortInfo.Length != 0 && this.sortInfo[0] == sortInfo[0])
                {
                    if (this.groupCaches != null && this.groupCaches.Count > 0)
                    {
                        ht = this.groupCaches;
                    }
                    else
                    {
                        foreach (object row in this.displayRows)
                        {
                            Group group = row as Group;
                            if (group != null)
                            {
                                string key = GetGroupKey(group);
                                if (key != null && ht.Contains(key) == false)
                                {
                                    ht.Add(key, group);
                                }
                            }
                        }
                    }
                }                    
                
                // Cleared only after the old keys were computed, because GetGroupKey consulted it
                // to skip edited rows.
                if (this.dirtyCells != null)
                {
                    this.dirtyCells.Clear();
                }
                if (this.sortInfo != sortInfo)
                {
                    this.sortInfo = sortInfo;
                }
                if (this.groupComparer != groupComparer)
                {
                    this.groupComparer = groupComparer;
                }

                // The view, the row-to-group map and the root list are rebuilt from scratch on
                // every regroup.
                this.displayRows.Clear();
                this.cachedGroups.Clear();
                this.groups.Clear();
                Group parent = null;

                // Create the initial parent or parents
                Group[] parents = this.SortInfoParents(sortInfo, list[0], 0, null);
                if (parents != null)
                {
                    if (parents.Length != 0 && parents[0].Parent == null)
                    {
                        // Only a chain whose top group has no parent starts a new root in groups.
                        this.groups.Add(parents[0]);
                    }

                    for (int i = 0; i < parents.Length; i++)
                    {
                        this.displayRows.Add(parents[i]);
                    }

                    this.displayRows.Add(list[0]);
                    parent = parents[parents.Length - 1];
                    this.cachedGroups.Add(list[0], parent);
                    parent.Rows.Add(list[0]);
                }

                // With a custom comparer, a second comparer is built that uses the same keys,
                // except that the last key uses groupComparer. For keys [A, B] it compares A
                // normally and B through groupComparer.
                SortComparer tempRowsGC = null;
                if (groupComparer != null)
                {
                    SortInfo[] sortInfoGC = new SortInfo[sortInfo.Length];
                    // Copies all entries except the last, whose slot is then filled with the
                    // comparer-carrying SortInfo.
                    Array.Copy(sortInfo, 0, sortInfoGC, 0, sortInfoGC.Length - 1);
                    SortInfo si = sortInfo[sortInfo.Length - 1];
                    sortInfoGC[sortInfoGC.Length - 1] = new SortInfo(si.Index, si.Ascending, groupComparer);
                    tempRowsGC = new SortComparer(target, sortInfoGC);
                }

                // Each row is compared with its predecessor in sorted order; when the two are
                // equal the row joins the current leaf group and no header is emitted.
                for (int i = 1; i < n; i++)
                {
                    bool isEqual = tempRows.Compare(list[i], list[i - 1]) == 0;
                    if (!isEqual && tempRowsGC != null)
                    {
                        isEqual = tempRowsGC.Compare(list[i], list[i - 1]) == 0;
                    }

                    if (!isEqual)
                    {
                        // The result of CountTiedSortKeys goes to SortInfoParents as diff. That
                        // method uses it to decide which ancestor the new groups hang under and so
                        // how many header levels must be opened.
                        int diff = tempRows.CountTiedSortKeys(list[i], list[i - 1]);
                        parents = this.SortInfoParents(sortInfo, list[i], diff, parent);
                        if (parents != null)
                        {
                            if (parents.Length != 0 && parents[0].Parent == null)
                            {
                                this.groups.Add(parents[0]);
                            }

                            for (int j = 0; j < parents.Length; j++)
                            {
                                this.displayRows.Add(parents[j]);
                            }

                            parent = parents[parents.Length - 1];
                        }
                    }

                    // Every row, whether or not new headers came before it, is appended to the
                    // view, mapped to its leaf in cachedGroups and added to that leaf's Rows.
                    this.displayRows.Add(list[i]);
                    this.cachedGroups.Add(list[i], parent);
                    parent.Rows.Add(list[i]);
                }

                // set the expanded for existing grops based on the saved state
                this.UpdateExpanded(ht);

                // add the group footers
                this.UpdateRowStates(displayRows);

                if (this.groupSortInfo != null)
                {
                    this.Sort(groupSortInfo);
                }

                // A single ModelUpdated covers the whole rebuild. It is queued here and fired by
                // the finally block.
                this.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);

                // The policy is applied last so that it overrides expanded states carried over
                // from ht.
                if (sortInfoChanged)
                {
                    this.UpdateGroupingPolicy(GroupingPolicy);
                }
            }
            finally
            {
                this.SuspendFireChanged = oldStatus;
            }
        }

        /// <summary>
        /// For each new header whose key is found in the saved cache, the old group's Expanded,
        /// Text and GroupFooter are copied over and that footer is rehooked. Headers without a
        /// match keep their new defaults. The cache is cleared afterwards, so states handed in
        /// through CacheGroups are used by one regroup only.
        /// </summary>
        private void UpdateExpanded(Hashtable groupCache)
        {
            if (groupCache != null && groupCache.Count > 0)
            {
                // Suppresses every change notification while properties are copied onto the new
                // groups.
                this.entering = true;
                try
                {
                    // set the group expanded based on the saved state
                    if (dirtyCells != null)
                    {
                        // The keys for the new groups are computed without dirty-row redirection.
                        dirtyCells.Clear();
                    }

                    for (int i = 0; i < displayRows.Count; i++)
                    {
                        Group g = displayRows[i] as Group;
                        if (g != null)
                        {
                            string key = this.GetGroupKey(g);
                            if (key != null)
                            {
                                Group old = groupCache[key] as Group;
                                if (old != null)
                                {
                                    g.Expanded = old.Expanded;
                                    g.Text = old.Text;
                                    g.GroupFooter = old.GroupFooter;
                                    if (g.GroupFooter != null)
                                    {
                                        g.GroupFooter.changed -= GroupFooter_Changed;
                                        g.GroupFooter.changed += GroupFooter_Changed;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.entering = false;
                }
                groupCache.Clear();
            }
        }

        /// <summary>
        /// Builds the key that identifies a group across regroups. It descends through first
        /// children to the first data row, then writes "k", the group's column and ".", followed by
        /// that row's values for levels 0 through GetDepth(), each ended by "|". With sortInfo on
        /// columns 0 and 3, a group with Column 3 whose GetDepth() is 1, and a first row holding
        /// East and 5, the key is k3.East|5|.
        /// </summary>
        private string GetGroupKey(Group g)
        {
            if (g == null)
            {
                return string.Empty;
            }
            
            Group child = g;
            while (child != null && child.Rows.Count >= 1)
            {
                Group row = child.Rows[0] as Group;
                if (row != null)
                {
                    // we have a sub group
                    child = row;
                    continue;
                }
                else
                {
                    break;
                }
            }

            // A group with no data rows beneath its first-child path gets an empty key.
            if(child.Rows.Count < 1 )
            {
                return string.Empty;
            }

            // The leaf's Rows hold target row indices, so this entry is an int.
            int actual = (int)child.Rows[0];
            string key = "k" + g.Column.ToString() + ".";
            string delimiter = "|";

            int uBounds = g.GetDepth();

            // If the sample row had one of this group's key columns edited, its current values no
            // longer describe the old group. The search moves to the next row of the same leaf,
            // and returns null when every row is dirty so that callers skip the group.
            if(this.dirtyCells != null && this.reGroup)
            {   // only do this if the dirty cell information is there

                // see if its part of dirty row
                int loopCount = 0;
                bool isDirty = true;
                while (this.dirtyCells.Contains(actual) && isDirty)
                {
                    ArrayList columnList = (ArrayList)this.dirtyCells[actual];
                    isDirty = false;
                    for (int i = 0; i <= uBounds; i++)
                    {
                        SortInfo s = sortInfo[i];
                        if (columnList.Contains(s.Index))
                        {
                            isDirty = true;
                            break;
                        }
                    }

                    if (isDirty)
                    {
                        loopCount++;
                        if (loopCount < child.Rows.Count)
                        {
                            // if it is dirty try using the next sibling unless we are at the end
                            actual = (int)child.Rows[loopCount];
                        }
                        else
                        {
                            // this is going to be regroupped anyway.  Return null.  key does not matter
                            return null;
                        }
                    }
                }
            }

            // A null cell value adds nothing, not even a delimiter.
            for (int i = 0; i <= uBounds; i++)
            {
                SortInfo s = sortInfo[i];
                int index = s.Index;
                object o = this.TargetModel.GetValue(actual, index);
                if (o != null)
                {
                    key = key + o.ToString() + delimiter;
                }
            }

            return key;
        }

        /// <summary>
        /// Sorts all the items in the model using the specified SortInfo array and does not group the items.
        /// </summary>
        /// <param name="sortInfo">Contains the sorting information.</param>
        public void Sort(SortInfo[] sortInfo)
        {
            // The within-leaf sort is stored even when nothing can be sorted now, so the next
            // Group call applies it. Re-sorting rebuilds displayRows depth first from the roots,
            // which drops the old footer records; UpdateRowStates then adds them again.
            this.groupSortInfo = sortInfo;
            if (this.groups == null || this.groups.Count == 0 || sortInfo == null || sortInfo.Length == 0)
            {
                return;
            }

            this.displayRows.Clear();
            foreach (Group group in this.groups)
            {
                this.SortGroup(group, sortInfo);
            }

            // update the handler    
            this.UpdateRowStates(displayRows);
        }

        /// <summary>
        /// Appends the header and then its contents. A group's Rows are treated as all subgroups or
        /// all row indices, decided by the first entry.
        /// </summary>
        private void SortGroup(Group group, SortInfo[] sortInfo)
        {
            this.displayRows.Add(group);

            if (group.Rows.Count == 0)
            {
                return;
            }

            if (group.Rows[0] is Group)
            {
                // this is a group.  recursive
                for (int i = 0; i < group.Rows.Count; i++)
                {
                    Group temp = group.Rows[i] as Group;
                    if (temp != null)
                    {
                        SortGroup(temp, sortInfo);
                    }
                }
            }
            else
            {
                this.SortLeafGroup(group, sortInfo);
            }
        }

        /// <summary>
        /// Reorders one leaf's target row indices by the given sort and writes that order into both
        /// the leaf and the view.
        /// </summary>
        private void SortLeafGroup(Group group, SortInfo[] sortInfo)
        {
            SortComparer temp = new SortComparer(target, sortInfo);
            int[] list = this.SortInternal(sortInfo, temp, group);

            group.Rows.Clear();
            group.Rows.AddRange(list);
            displayRows.AddRange(list);
        }

        /// <summary>
        /// Raises a view-level change unless UpdateExpanded is running; while suspended it queues
        /// the change as a sheet-sourced event instead.
        /// </summary>
        internal void RaiseChanged(
                int row,
                int column,
                int rowCount,
            int columnCount,
            SheetDataModelEventType type)
        {
            if (entering)
            {
                return;
            }
            if (suspendFireChanged)
            {
                EnqueueChangedEvent(row, column, rowCount, columnCount, type, null, GroupEventSource.Sheet);
            }
            else
            {
                base.FireChanged(
                    row,
                    column,
                    rowCount,
                    columnCount,
                    type);
            }
        }

        /// <summary>
        /// Like RaiseChanged, but carries what the event came from. A footer-sourced event is
        /// raised as SheetGroupDataModelEventArgs holding the footer, so listeners can tell footer
        /// edits apart from sheet edits. FireBatchedChangedEvent calls this with suspension already
        /// off, so OnChanged passes that event straight to the base.
        /// </summary>
        internal void RaiseChangedWithSource(
                int row,
                int column,
                int rowCount,
            int columnCount,
            SheetDataModelEventType type,
            object eventTarget, GroupEventSource deferredEventType)
        {
            if (entering)
            {
                return;
            }

            if (suspendFireChanged)
            {
                EnqueueChangedEvent(row, column, rowCount, columnCount, type, eventTarget, deferredEventType);
            }
            else
            {
                if (deferredEventType == GroupEventSource.Footer)
                {
                    OnChanged(new SheetGroupDataModelEventArgs(eventTarget as GroupFooter, column));
                }
                else
                {
                    base.FireChanged(
                        row,
                        column,
                        rowCount,
                        columnCount,
                        type);
                }
            }
        }

        /// <summary>
        /// Routes cell-range changes through the same suspend and queue logic, queuing them as
        /// CellsUpdated.
        /// </summary>
        protected override void FireChanged(int row, int column, int rowCount, int columnCount)
        {
            if (entering)
            {
                return;
            }

            if (suspendFireChanged)
            {
                EnqueueChangedEvent(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated, null, GroupEventSource.Sheet);
            }
            else
            {
                base.FireChanged(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// The single-cell form is queued as a 1 by 1 CellsUpdated range.
        /// </summary>
        protected override void FireChanged(int row, int column)
        {
            if (entering)
            {
                return;
            }

            if (suspendFireChanged)
            {
                EnqueueChangedEvent(row, column, 1, 1, SheetDataModelEventType.CellsUpdated, null, GroupEventSource.Sheet);
            }
            else
            {
                base.FireChanged(row, column);
            }
        }

        /// <summary>
        /// Queued footer events keep their footer and the Footer kind, so the flush can rebuild the
        /// footer-specific event arguments.
        /// </summary>
        protected override void OnChanged(SheetDataModelEventArgs e)
        {
            if (entering)
            {
                return;
            }

            if (suspendFireChanged)
            {
                if (e is SheetGroupDataModelEventArgs)
                {
                    EnqueueChangedEvent(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type, ((SheetGroupDataModelEventArgs)e).GroupFooter, GroupEventSource.Footer);
                }
                else
                {
                    EnqueueChangedEvent(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type, null, GroupEventSource.Sheet);
                }
            }
            else
            {
                base.OnChanged(e);
            }
        }

        /// <summary>
        /// Setting true starts a batch. Setting it back to false flushes all queued events, unless
        /// a flush is already running; in that case the events stay queued for the running flush or
        /// a later one.
        /// </summary>
        internal bool SuspendFireChanged
        {
            get { return suspendFireChanged; }
            set
            {
                if (suspendFireChanged != value)
                {
                    suspendFireChanged = value;
                    if (!value && !inFireBatchedEvent)
                    {
                        // The branch runs only when no flush is active, so the flag is always
                        // restored to false.
                        bool tempStatus = inFireBatchedEvent;
                        inFireBatchedEvent = true;
                        try
                        {
                            FireBatchedChangedEvent();
                        }
                        finally
                        {
                            inFireBatchedEvent = tempStatus;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises each pending event once with its merged range and then empties the queue. The
        /// order across event types follows the dictionary's enumeration, not the order in which
        /// the events were raised.
        /// </summary>
        private void FireBatchedChangedEvent()
        {
            foreach (var item in deferredChangeEvents)
            {
                RaiseChangedWithSource(item.Value.Range.Row, item.Value.Range.Column, item.Value.Range.RowCount, item.Value.Range.ColumnCount, item.Key, item.Value.Source, item.Value.Kind);
            }
            deferredChangeEvents.Clear();
        }

        /// <summary>
        /// The first event of a type sets its range, Source and Kind. Later events of that type
        /// only pass their range to UnionWith on the stored range and do not keep their own Source
        /// and Kind, so a footer event merged into a pending sheet event of the same type is raised
        /// as a sheet event.
        /// </summary>
        private void EnqueueChangedEvent(int row, int column, int rowCount, int columnCount, SheetDataModelEventType eventType, object deferredEventTarget, GroupEventSource deferredEventType)
        {
            // The NonSerialized dictionary is absent after binary deserialization, so it is
            // created on first use.
            if (deferredChangeEvents == null)
            {
                deferredChangeEvents = new Dictionary<SheetDataModelEventType, PendingEvent>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);
            }

            if (deferredChangeEvents.ContainsKey(eventType))
            {
                deferredChangeEvents[eventType].Range.UnionWith(new CellRange(row, column, rowCount, columnCount));
            }
            else
            {
                PendingEvent changeEvent = new PendingEvent
                {
                    Range = new CellRange(row, column, rowCount, columnCount),
                    Source = deferredEventTarget,
                    Kind = deferredEventType
                };

                deferredChangeEvents.Add(eventType, changeEvent);
            }
        }

        /// <summary>
        /// Returns the header groups to open for a new row, outermost first. sortedList is the
        /// chain from the root down to parent, and new groups are created under reference for the
        /// remaining key levels. With keys [A, B, C] and chain [gA, gB, gC]: diff 2 makes reference
        /// gB, which has 2 levels, so one group for C is made; diff 1 keeps the root gA and makes
        /// groups for B and C; diff 0 makes a full new chain.
        /// </summary>
        private Group[] SortInfoParents(SortInfo[] sortInfo, int row, int diff, Group parent)
        {
            // check the tree to see what the parent needs to be based on the diff
            ArrayList sortedList = new ArrayList();
            if (parent != null)
            {
                sortedList.Add(parent);
            }

            Group current = parent;
            while (current != null && current.Parent != null)
            {
                current = current.Parent;
                sortedList.Insert(0, current);
            }

            Group reference = current;

            // A diff of 0 starts an entirely new root chain. A diff of 1 leaves reference at the
            // root reached by the climb above.
            if (diff == 0)
            {
                reference = null;
            }
            else if (diff > 1)
            {
                reference = sortedList[diff - 1] as Group;
            }

            if (reference == null)
            {
                Group[] newSortInfo = new Group[sortInfo.Length];
                for (int i = 0; i < sortInfo.Length; i++)
                {
                    newSortInfo[i] = new Group(this, reference, sortInfo[i].Index, sortInfo[i].Ascending);
                    reference = newSortInfo[i];
                }
                return newSortInfo;
            }

            current = reference;

            int difference = 0;
            // Counts the levels from reference up to the root, reference included; this is how
            // many keys are already covered by existing groups.
            while (current != null)
            {
                current = current.Parent;
                difference++;
            }

            Group[] tempSortInfo = new Group[sortInfo.Length - difference];
            for (int i = difference; i < sortInfo.Length; i++)
            {
                tempSortInfo[i - difference] = new Group(this, reference, sortInfo[i].Index, sortInfo[i].Ascending);
                reference = tempSortInfo[i - difference];
            }

            return tempSortInfo;
        }

        /// <summary>
        /// Sorts all target row indices with the given comparer; the identity list 0..n-1 is the
        /// starting order.
        /// </summary>
        private int[] SortInternal(SortInfo[] sortInfo, IComparer temp)
        {
            int n = target.RowCount;

            int[] tempRows = new int[n];
            for (int i = 0; i < n; i++)
            {
                tempRows[i] = i;
            }

            Array.Sort(tempRows, 0, n, temp);
            return tempRows;
        }

        /// <summary>
        /// Same as above, but limited to the target row indices already held by one leaf group.
        /// </summary>
        private int[] SortInternal(SortInfo[] sortInfo, IComparer temp, Group group)
        {
            int n = group.Rows.Count;

            int[] tempRows = new int[n];
            for (int i = 0; i < n; i++)
            {
                tempRows[i] = (int)group.Rows[i];
            }

            Array.Sort(tempRows, 0, n, temp);
            return tempRows;
        }

        /// <summary>
        /// Gets the number of rows in the interface.
        /// </summary>
        public override int RowCount
        {
            // The view's length, counting headers and footers. The setter is ignored, so the row
            // count only changes when the view is rebuilt.
            get { return displayRows.Count; }
            set { }
        }

        /// <summary>
        /// Returns the next column in view with a value. -1 if the are no remaining columns in the specified row.
        /// </summary>
        /// <param name="row">Row index in numbers based on the UI.</param>
        /// <param name="column">Column index.</param>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            // Header and footer rows, both of which map to a negative index, count every column as
            // filled. Data rows ask the target's enumerator with the target row index, and
            // otherwise fall back to the base class with the view row.
            if (RowCount == 0)
            {
                return -1;
            }

            int index = GetIndex(row);

            if (index < 0)
            {   //this is a group row
                if (column >= -1 && column < ColumnCount - 1)
                {
                    return column + 1;
                }
                return -1;
            }
            var repoTarget = target as IOptimizedEnumerationSupport2;
            if (repoTarget != null)
            {
                return repoTarget.NextNonEmptyColumnInRow(index, column);
            }

            return base.NextNonEmptyColumnInRow(row, column);
        }

        /// <summary>
        /// Returns the next valid (used) row index or -1 if there are no more rows in the specified column. Empty rows will be skipped.
        /// </summary>
        /// <param name="row">Row index in numbers based on the UI.</param>
        /// <returns>The row index.</returns>
        public override int NextNonEmptyRow(int row)
        {
            // Scans view rows after the given one. A row below -1 is clamped so the scan starts at
            // row 0, and headers and footers always count as used.
            int index = -1;
            int count = RowCount;

            if (row < -1)
            {
                row = -1;
            }

            row++;
            for (; row < count; row++)
            {
                if (IsRowUsed(row))
                {
                    index = row;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Gets the index of the last column that is not empty.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                // Reports the target's full column count rather than searching for the last filled
                // column.
                return ColumnCount;
            }
        }

        /// <summary>
        /// Gets the index of the last row that is not empty.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                // One past the last used view row. Because headers count as used, any grouped view
                // with at least one header is non-empty.
                int n = RowCount - 1;
                while (n >= 0 && !IsRowUsed(n))
                {
                    n--;
                }
                return n + 1;
            }
        }

        /// <summary>
        /// Returns true if the specified row is not empty.
        /// </summary>
        /// <param name="row">The row to check.</param>
        /// <returns>True if the specified row is not empty.</returns>
        public override bool IsRowUsed(int row)
        {
            // Headers and footers are always used; data rows defer to the target at their mapped
            // index.
            int index = GetIndex(row);
            if (index < 0)
            {
                return true;
            }

            return target.IsRowUsed(index);
        }

        /// <summary>
        /// Gets the number of columns in the interface.
        /// </summary>
        public override int ColumnCount
        {
            // Columns come from the target; the setter is ignored.
            get { return target.ColumnCount; }
            set { }
        }

        /// <summary>
        /// Determines if the specified cell is editable.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="col">The specified column.</param>
        /// <returns>True if editable; otherwise, false.</returns>
        public override bool IsEditable(int row, int col)
        {
            // Any negative index, whether a header or a footer, is reported as not editable here;
            // data rows defer to the target.
            int index = GetIndex(row);
            if (index < 0)
            {
                // its a header
                return false;
            }
            return target.IsEditable(index, col);
        }

        /// <summary>
        /// Determines if the model has any non-empty rows. 
        /// </summary>
        /// <returns>True if data model has no non-empty rows; otherwise, false.</returns>
        public override bool IsEmpty()
        {
            return NonEmptyRowCount == 0;
        }

        /// <summary>
        /// Gets the cell value at the specified row and column.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="col">The specified column.</param>
        /// <returns>An object that represents the cell value.</returns>
        public override object GetValue(int row, int col)
        {
            // Headers show their Text if set, and otherwise a caption built from the group's
            // column name and that column's value in the first data row beneath the group. Footer
            // rows read the footer model. Data rows read the target at their mapped index.
            int index = GetIndex(row);
            if (index < 0)
            {
                // its a header
                if (index == -1)
                {
                    // A header shows the same text in every column, since col is not used in this
                    // branch.
                    Group g = GetGroup(row);
                    if (g.Text == null)
                    {
                        // use the default for the group
                        // if the target is datamodel, it will have a datasource
                        // get the group Column's caption from datasource
                        Group g1 = g;

                        while (g1 != null && g1.Rows.Count > 0)
                        {
                            if (g1.Rows[0] is Group)
                            {
                                // sub group
                                g1 = g1.Rows[0] as Group;
                            }
                            else if (g1.Rows[0] is int)
                            {
                                index = (int)g1.Rows[0];
                                break;
                            }
                            else
                            {
                                // A Rows entry that is neither a subgroup nor a row index aborts
                                // with an invalid-state error.
                                throw new Exception(SpreadResources.Strings.GetString("RalraNo.InvalidGroupState"));
                            }
                        }
                        if (index >= 0)
                        {
                            string columnName = GetColumnName(g.Column);
                            // Falls back to the column number when the data source gives no name,
                            // so column 2 with value East shows "2: East".
                            if (columnName == null)
                            {
                                columnName = g.Column.ToString();
                            }
                            return (columnName + ": " + target.GetValue(index, g.Column));
                        }
                    }
                    else
                    {
                        return g.Text;
                    }
                }
                else if (index == -2)
                {
                    // group footer
                    GroupFooterRecord footerItem = GetFooterRow(row);
                    GroupFooter groupFooter = footerItem.Footer;
                    // see if the count is 0
                    if (groupFooter.Group != null && groupFooter.Group.Rows.Count > 0)
                    {
                        return groupFooter.DataModel.GetValue(footerItem.Level, col);
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            return target.GetValue(index, col);
        }

        /// <summary>
        /// Returns the data model's associated column name.
        /// </summary>
        public string GetColumnName(int column)
        {
            // Looks up a public GetDataColumnCaption(int) on the target's runtime type through
            // reflection. A string result is used; otherwise the data column name is used. Targets
            // without IDataSourceSupport yield string.Empty.
            if (this.target is IDataSourceSupport)
            {
                MethodInfo methodInfo = target.GetType().GetMethod("GetDataColumnCaption", new Type[] { typeof(int) });
                if (methodInfo != null)
                {
                    object result = methodInfo.Invoke(target, new object[] { column });
                    if (result is string)
                    {
                        return (string)result;
                    }
                }

                return ((IDataSourceSupport)target).GetDataColumnName(column);
            }
            return string.Empty;
        }

        /// <summary>
        /// Add and remove swap the delegate through a CompareExchange loop: each attempt combines
        /// with the value it read and retries if another thread replaced the field in between.
        /// </summary>
        internal event EventHandler GroupingStarted
        {
            add
            {
                EventHandler expectedGroupChanged = GroupChanged;
                EventHandler loadedGroupChanged;
                do
                {
                    loadedGroupChanged = expectedGroupChanged;
                    EventHandler newGroupChanged = (EventHandler)Delegate.Combine(loadedGroupChanged, value);
                    expectedGroupChanged = System.Threading.Interlocked.CompareExchange(ref GroupChanged, newGroupChanged, loadedGroupChanged);
                } while (expectedGroupChanged != loadedGroupChanged);
            }
            remove
            {
                EventHandler expectedGroupChanged = GroupChanged;
                EventHandler loadedGroupChanged;
                do
                {
                    loadedGroupChanged = expectedGroupChanged;
                    EventHandler newGroupChanged = (EventHandler)Delegate.Remove(loadedGroupChanged, value);
                    expectedGroupChanged = System.Threading.Interlocked.CompareExchange(ref GroupChanged, newGroupChanged, loadedGroupChanged);
                } while (expectedGroupChanged != loadedGroupChanged);
            }
        }

        /// <summary>
        /// Raised at the start of each effective Group call, before the view is cleared.
        /// </summary>
        private void OnGroupChanged(EventArgs e)
        {
            if (GroupChanged != null)
            {
                GroupChanged(this, e);
            }
        }

        /// <summary>
        /// Sets the cell value to the specified value at the specified row and column.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="col">The specified column.</param>
        /// <param name="value">The value being set.</param>
        public override void SetValue(int row, int col, object value)
        {
            // Data rows write to the target at their mapped index. Footer rows write to the footer
            // model at the record's Level row. Writes to header rows are ignored.
            int index = GetIndex(row);
            if (0 <= index && index < RowCount && 0 <= col && col < ColumnCount)
            {
                target.SetValue(index, col, value);
            }

            if (index == -2)
            {
                // group footer
                int footerDataModelRowIndex = ((GroupFooterRecord)displayRows[row]).Level;
                ((GroupFooterRecord)displayRows[row]).Footer.DataModel.SetValue(footerDataModelRowIndex, col, value);
            }
        }

        /// <summary>
        /// Counts one for the group itself, plus either its row count for a leaf, or the count of
        /// only its first subgroup. A leaf with 3 rows gives 4. A group whose first subgroup is a
        /// leaf with 2 rows gives 1 + 3 = 4.
        /// </summary>
        internal int CountGroupRows(Group group)
        {
            if (group.Rows == null || group.Rows.Count == 0)
            {
                return 0;
            }

            int count = 1;  // this group at least 1

            Group child = group.Rows[0] as Group;
            if (child != null)
            {
                count += this.CountGroupRows(child);
            }
            else
            {
                count = count + group.Rows.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns the index of the group data model from target datamodel index.
        /// </summary>
        /// <param name="row"><see cref="ISheetDataModel"/> row index</param>
        /// <returns>The group data model row index associated with <see cref="ISheetDataModel"/> row index.</returns>
        public int GetModelIndexFromTargetIndex(int row)
        {
            // Finds the first view position whose int entry equals the given target row; headers
            // and footers never match. With displayRows [G, 2, 0], target row 0 maps to 2.
            if (displayRows.Count > 0)
            {
                if (0 <= row && row < displayRows.Count)
                {
                    return displayRows.IndexOf(row);
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the target model row index for the specified view row; -1 for a group row and -2 for a group footer row.
        /// </summary>
        /// <param name="row">row index in the view</param>
        /// <returns>The target model row index, -1 or -2.</returns>
        public int GetIndex(int row)
        {
            // With an empty view, and for any row outside its range, the row passes through
            // unchanged, so callers treat it as a target index.
            if (displayRows == null || displayRows.Count == 0)
            {
                return row;
            }
            if (0 <= row && row < displayRows.Count)
            {
                if (displayRows[row] is int)
                {                    
                    return (int)displayRows[row];
                }
                else if (displayRows[row] is GroupFooterRecord)
                {
                    return -2;
                }
                else
                {   //Group
                    return -1;
                }
            }
            else
            {
                return row;
            }
        }

        /// <summary>
        /// Gets the array list of groups.
        /// </summary>
        public ArrayList Groups
        {
            [DebuggerStepThrough]
            get { return groups; }
        }

        /// <summary>
        /// Gets the row item in the interface.
        /// </summary>
        public IEditableObject GetItem(int row)
        {
            // Returns the target's editable item for the mapped index. A header row passes -1 and
            // a footer row passes -2 to the target.
            if (target is IEditableObjectSupport)
            {
                int index = GetIndex(row);
                return ((IEditableObjectSupport)target).GetItem(index);
            }
            else
            {
                return null;
            }
        }

        #region ICanSerializeXml
        /// <summary>
        /// Gets a value indicating whether the object can be XML serialized.
        /// </summary>
        public bool CanSerializeXml
        {
            get { return true; }
        }

        /// <summary>
        /// The getter maps each header's key to its group when grouping keys are set. reGroup is
        /// cleared while doing so, so dirty rows are not skipped and every group with a key is
        /// included. The setter stores a copy for the next regroup to consume.
        /// </summary>
        internal Hashtable CacheGroups
        {
            [DebuggerStepThrough]
            get
            {
                Hashtable groupCache = new Hashtable();
                if (this.sortInfo != null && sortInfo != null && this.sortInfo.Length != 0 && sortInfo.Length != 0 && this.sortInfo[0] == sortInfo[0])
                {
                    this.reGroup = false;
                    foreach (object row in this.displayRows)
                    {
                        Group group = row as Group;
                        if (group != null)
                        {
                            string key = GetGroupKey(group);
                            if (key != null && groupCache.Contains(key) == false)
                            {
                                groupCache.Add(key, group);
                            }
                        }
                    }
                    this.reGroup = true;
                }
                return groupCache;
            }

            set
            {
                this.groupCaches = new Hashtable();
                if (value != null)
                {
                    try
                    {
                        // A non-string key or a non-Group value throws inside the loop; the catch
                        // then leaves the cache empty rather than partly filled.
                        foreach (string key in value.Keys)
                        {
                            this.groupCaches.Add(key, (Group)value[key]);
                        }
                    }
                    catch
                    {
                        this.groupCaches.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Serializes this instance to the writer.
        /// </summary>
        /// <param name="w">The writer to serialize to.</param>
        /// <returns>The value true if serialized to the writer; otherwise, false.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            return SerializeState(w, true);
        }

        /// <summary>
        /// Writes the target (optional), sortInfo, groupSortInfo, groupComparer and groupingPolicy,
        /// and writes groupFooterVisible only when it is true. It then writes one group per
        /// distinct key so that expanded states and footers can be restored by key.
        /// </summary>
        internal bool SerializeState(XmlTextWriter w, bool serializeTarget)
        {
            if (serializeTarget)
            {
                Serializer.SerializeObject(target, "target", w);
            }
            Serializer.SerializeObject(sortInfo, "sortInfo", w);
            Serializer.SerializeObject(groupSortInfo, "groupSortInfo", w);
            Serializer.SerializeObject(groupComparer, "groupComparer", w);
            Serializer.SerializeEnum(groupingPolicy, "groupingPolicy", w);
            if (groupFooterVisible)
            {
                Serializer.SerializeObject(groupFooterVisible, "groupFooterVisible", w);
            }

            // serialize grouped rows
            Hashtable ht = new Hashtable();

            // Cleared so that each group's key comes from its first data row, matching how keys
            // are computed after a regroup.
            if (dirtyCells != null)
            {
                dirtyCells.Clear();
            }

            foreach (object row in displayRows)
            {
                Group group = row as Group;
                if (group != null)
                {
                    string key = GetGroupKey(group);
                    if (key != null && ht.Contains(key) == false)
                    {
                        // Footer aggregate expressions are backed up before the groups are written
                        // and restored after the writing below.
                        if (group.GroupFooter != null)
                        {
                            ((AggregationDataModel)group.GroupFooter.DataModel).BackupAggregateExpressions(-1, -1, -1, -1);
                        }
                        ht.Add(key, group);
                    }
                }
            }


            if (ht.Count > 0)
            {
                w.WriteStartElement("groups");

                foreach (string key in ht.Keys)
                {
                    Serializer.SerializeObject(key, "key", w);
                    object o = ht[key];
                    Serializer.SerializeObject(o, "group", w);
                }

                w.WriteEndElement();
            }

            // Restores the aggregate expressions backed up before writing, for the same groups.
            if (ht.Count > 0)
            {
                ArrayList arrGroup = new ArrayList(ht.Values);
                for (int i = 0; i < arrGroup.Count; i++)
                {
                    Group g = (Group)arrGroup[i];
                    if (g.GroupFooter != null)
                    {
                        ((AggregationDataModel)g.GroupFooter.DataModel).RestoreAggregateExpressions(-1, -1, -1, -1);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Deserializes the data from the reader.
        /// </summary>
        /// <param name="r">The reader from which to deserialize.</param>
        /// <returns>The value true if deserialized the data from the reader; otherwise, false.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // Reads elements until target, sortInfo, groupComparer and the groups or rowstates
            // element have all been seen, or the input ends. After an object is deserialized,
            // needRead stays false so the reader is not advanced before the next name check.
            bool first = false;
            bool second = false;
            bool third = false;
            bool fourth = false;
            Hashtable rowData = new Hashtable();

            bool needRead = true;

            do
            {
                if (needRead)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                needRead = true;
                r.MoveToElement();
                if (r.LocalName == "target")
                {
                    bool success = false;

                    // When the reader carries a worksheet in its context data, the target is built
                    // with an injector bound to that worksheet; otherwise the plain factory is
                    // used.
                    if (r is RalraNoXmlNodeReader)
                    {
                        RalraNoXmlNodeReader fsxnr = r as RalraNoXmlNodeReader;
                        SpreadWorksheetAdapter wsr = fsxnr.GetContextData("worksheet") as SpreadWorksheetAdapter;
                        if (wsr != null)
                        {
                            target = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new DataModelDeserializeInjector(wsr)) as ISheetDataModel;
                            success = true;
                        }
                    }

                    if (!success)
                    {
                        target = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetDataModel)) as ISheetDataModel;
                    }
                    first = true;
                    needRead = false;
                }
                else if (r.LocalName == "sortInfo")
                {
                    sortInfo = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortInfo[])) as SortInfo[];
                    second = true;
                    needRead = false;
                }
                else if (r.LocalName == "groupSortInfo")
                {
                    groupSortInfo = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SortInfo[])) as SortInfo[];
                    needRead = false;
                }
                else if (r.LocalName == "groupComparer")
                {
                    groupComparer = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IComparer)) as IComparer;
                    third = true;
                    needRead = false;
                }
                else if (r.LocalName == "groupFooterVisible")
                {
                    // The element is written only when the flag is true, so its presence alone
                    // means true.
                    groupFooterVisible = true;
                    needRead = false;
                    r.Read();
                }
                else if (r.LocalName == "groups")
                {
                    // Pairs each key element's text with the group element after it; the group is
                    // stored under the most recent key text, and the loop stops at the closing
                    // groups element.
                    rowData = new Hashtable();
                    bool foundKey = false;
                    Group group = null;
                    string key = "";

                    bool needReadGroup = true;
                    while (true)
                    {
                        if (needReadGroup)
                        {
                            if (!r.Read())
                            {
                                break;
                            }
                        }
                        needReadGroup = true;
                        if (r.LocalName.Equals("groups") && r.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }

                        switch (r.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (r.LocalName.Equals("key"))
                                {
                                    foundKey = true;
                                }
                                else if (r.LocalName.Equals("group"))
                                {
                                    group = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Group)) as Group;
                                    rowData.Add(key, group);
                                    needReadGroup = false;
                                }
                                break;
                            case XmlNodeType.Text:
                                if (foundKey)
                                {
                                    key = r.Value;
                                }
                                break;
                            case XmlNodeType.EndElement:
                                if (r.LocalName.Equals("key"))
                                {
                                    foundKey = false;
                                }
                                break;
                        }
                    }
                    fourth = true;
                }
                else if (r.LocalName == "rowstates")
                {
                    // The alternative rowstates element carries the same key-to-group table as a
                    // Hashtable.
                    rowData = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Hashtable)) as Hashtable;
                    fourth = true;
                }
                else if (r.LocalName == "groupingPolicy")
                {
                    // The policy is read from the element's text but policyAssigned stays unset,
                    // so it is not applied to expanded states until the GroupingPolicy setter
                    // runs.
                    r.Read();
                    if (r.NodeType == System.Xml.XmlNodeType.Text)
                    {
                        groupingPolicy = (GroupingPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(GroupingPolicy));
                        r.Read();
                    }
                    needRead = true;
                }
            }
            while (!(first && second && third && fourth));

            // The handler is removed before being added so that only one subscription remains.
            // Grouping runs with footers hidden, and the saved groups' Expanded, Text and
            // GroupFooter are then copied over by key.
            if (target != null)
            {
                target.Changed -= OnTargetModelChanged;
                target.Changed += OnTargetModelChanged;


                bool oldFooter = GroupFooterVisible;
                // disable footer when doing grouping
                GroupFooterVisible = false;
                try
                {
                    this.Group(sortInfo, groupComparer);
                    this.UpdateExpanded(rowData);
                }
                finally
                {
                    // Setting the flag back to true goes through OnTargetModelChanged, which
                    // regroups once more with footers. That regroup carries the restored states
                    // over by key from the current view.
                    GroupFooterVisible = oldFooter;
                }
                if (GroupFooterVisible)
                {
                    RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
                }
            }
            return true;
        }
        #endregion ICanSerializeXml

        #region parse this for notes, tags

        /// <summary>
        /// Gets the note for a specific row and column.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        public override string GetNote(int row, int column)
        {
            // Data rows read the target's note at the mapped index and footer rows read the footer
            // model at the record's Level; headers have no note.
            int index = GetIndex(row);
            if (0 <= index && index < RowCount && 0 <= column && column < ColumnCount)
            {
                return target.GetNote(index, column);
            }

            if (index == -2)
            {
                // group footer
                int footerDataModelRowIndex = ((GroupFooterRecord)displayRows[row]).Level;
                return ((GroupFooterRecord)displayRows[row]).Footer.DataModel.GetNote(footerDataModelRowIndex, column);
            }

            return null;
        }

        /// <summary>
        /// Sets the note at a specific row and column to a specified value.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">The note value.</param>
        public override void SetNote(int row, int column, string value)
        {
            // A changed note is written to the target with the internal handler muted, and one
            // change is then raised in view coordinates. Writing the same note raises nothing.
            int index = GetIndex(row);
            if (0 <= index && index < RowCount && 0 <= column && column < ColumnCount)
            {
                string oldNote = target.GetNote(index, column);

                if (oldNote != value)
                {
                    bool oldFlag = this.suspendInternalChangeHandler;
                    this.suspendInternalChangeHandler = true;
                    try
                    {
                        target.SetNote(index, column, value);
                    }
                    finally
                    {
                        suspendInternalChangeHandler = oldFlag;
                    }

                    FireChanged(row, column);
                }
            }

            if (index == -2)
            {
                // group footer
                int footerDataModelRowIndex = ((GroupFooterRecord)displayRows[row]).Level;
                ((GroupFooterRecord)displayRows[row]).Footer.DataModel.SetNote(footerDataModelRowIndex, column, value);
            }
        }

        /// <summary>
        /// Gets the tag for a specific row and column
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        public override object GetTag(int row, int column)
        {
            // Same routing as GetNote, for tags.
            int index = GetIndex(row);
            if (0 <= index && index < RowCount && 0 <= column && column < ColumnCount)
            {
                return target.GetTag(index, column);
            }

            if (index == -2)
            {
                // group footer
                int footerDataModelRowIndex = ((GroupFooterRecord)displayRows[row]).Level;
                return ((GroupFooterRecord)displayRows[row]).Footer.DataModel.GetTag(footerDataModelRowIndex, column);
            }

            return null;
        }

        /// <summary>
        /// Sets the tag to the specified value at a specific row and column.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <param name="column">The specified column.</param>
        /// <param name="value">The tag value.</param>
        public override void SetTag(int row, int column, object value)
        {
            int index = GetIndex(row);
            if (0 <= index && index < RowCount && 0 <= column && column < ColumnCount)
            {
                object oldTag = target.GetTag(index, column);
                // Raises only on a real change: null against a value, or two values that are not
                // Equal.
                if ((oldTag == null && value != null) || (oldTag != null && !oldTag.Equals(value)))
                {
                    bool oldFlag = this.suspendInternalChangeHandler;
                    this.suspendInternalChangeHandler = true;
                    try
                    {
                        target.SetTag(index, column, value);
                    }
                    finally
                    {
                        suspendInternalChangeHandler = oldFlag;
                    }

                    FireChanged(row, column);
                }
            }

            if (index == -2)
            {
                // group footer
                int footerDataModelRowIndex = ((GroupFooterRecord)displayRows[row]).Level;
                ((GroupFooterRecord)displayRows[row]).Footer.DataModel.SetTag(footerDataModelRowIndex, column, value);
            }
        }
        #endregion parse this for notes, tags

        /// <summary>
        /// Appends one footer record per footer model row, with Level set to that row's index.
        /// </summary>
        private void AddGroupFooterRowItem(GroupFooter footer, ArrayList arr)
        {
            for (int i = 0; i < footer.DataModel.RowCount; i++)
            {
                GroupFooterRecord item = new GroupFooterRecord(footer, i);
                arr.Add(item);
            }
        }

        /// <summary>
        /// Inserts the records at index and advances index past them, so the caller continues after
        /// the inserted footer.
        /// </summary>
        private void InsertGroupFooterRowItem(GroupFooter footer, ArrayList arr, ref int index)
        {
            for (int i = 0; i < footer.DataModel.RowCount; i++)
            {
                GroupFooterRecord item = new GroupFooterRecord(footer, i);
                arr.Insert(index, item);
                index++;
            }
        }

        /// <summary>
        /// Copies a footer template into dest: first the row count, then for each filled cell its
        /// value, tag, note and aggregation format, and then either its formula or its aggregation
        /// type. A null source leaves dest unchanged.
        /// </summary>
        private void UpdateFormula(AggregationDataModel dest, AggregationDataModel source)
        {
            if (source != null)
            {
                dest.RowCount = source.RowCount;
                int nextNonEmptyRow1 = -1;
                nextNonEmptyRow1 = source.NextNonEmptyRow(nextNonEmptyRow1);

                for (; nextNonEmptyRow1 != -1; nextNonEmptyRow1 = source.NextNonEmptyRow(nextNonEmptyRow1))
                {
                    int currentColumn1 = -1;

                    currentColumn1 = source.NextNonEmptyColumnInRow(nextNonEmptyRow1, currentColumn1);
                    while (currentColumn1 != -1)
                    {
                        object Value1 = source.GetValue(nextNonEmptyRow1, currentColumn1);
                        dest.SetValue(nextNonEmptyRow1, currentColumn1, Value1);
                        object Tag1 = source.GetTag(nextNonEmptyRow1, currentColumn1);
                        dest.SetTag(nextNonEmptyRow1, currentColumn1, Tag1);
                        string Note1 = source.GetNote(nextNonEmptyRow1, currentColumn1);
                        dest.SetNote(nextNonEmptyRow1, currentColumn1, Note1);

                        string aggregationFormat = source.GetCellAggregationFormat(nextNonEmptyRow1, currentColumn1);
                        dest.SetCellAggregationFormat(nextNonEmptyRow1, currentColumn1, aggregationFormat);
                        AggregationType aggType = source.GetCelAggregationType(nextNonEmptyRow1, currentColumn1);
                        if (aggType == AggregationType.Formula)
                        {
                            string formula = source.GetFormula(nextNonEmptyRow1, currentColumn1);
                            dest.SetFormula(nextNonEmptyRow1, currentColumn1, formula);
                        }
                        else
                        {
                            dest.SetCellAggregationType(nextNonEmptyRow1, currentColumn1, aggType);
                        }

                        currentColumn1 = source.NextNonEmptyColumnInRow(nextNonEmptyRow1, currentColumn1);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts footer rows into the view. A stack holds the open groups. When a header arrives,
        /// groups that are not its ancestors are popped and their footers are inserted just before
        /// it; after the scan the remaining groups are closed innermost first at the end of the
        /// view.
        /// </summary>
        private void UpdateRowStates(ArrayList rowStates)
        {
            // update the group footers and add them
            if (rowStates == null || rowStates.Count <= 0)
            {
                return;
            }

            if (!this.GroupFooterVisible)
            {
                return;
            }

            Stack<Group> stack = new Stack<Group>();

            int ubound = 0;
            // When a refresh is requested, ubound is the first key level whose column equals
            // footerLimitColumn or footerColumn, and sortInfo.Length when there is no match.
            // Groups whose depth is at least ubound then get new footers.
            if (this.needsFooterRefresh && this.sortInfo != null && this.sortInfo.Length > 0)
            {
                ubound = this.sortInfo.Length;
                for (int i = 0; i < this.sortInfo.Length; i++)
                {
                    SortInfo si = this.sortInfo[i];
                    if (si.Index == this.footerLimitColumn || si.Index == this.footerColumn)
                    {
                        ubound = i;
                        break;
                    }
                }
            }

            for (int i = 0; i < rowStates.Count; i++)
            {
                Group group = rowStates[i] as Group;


                if (group != null)
                {
                    // it is a group
                    if (i != 0 && stack.Count > 0)
                    {
                        while (stack.Count > 0)
                        {
                            Group last = (Group)stack.Pop();
                            // When the new header lies inside last, last stays open and no more
                            // groups are closed for this header.
                            if (isDescendantGroup(group, last))
                            {
                                stack.Push(last);
                                break;
                            }
                            else
                            {
                                bool newGroupFooter = false;
                                GroupFooter footer = last.GroupFooter;
                                if (this.needsFooterRefresh && last.GetDepth() >= ubound)
                                {
                                    // add the footers on leaf nodes
                                    footer = new GroupFooter(last);
                                    newGroupFooter = true;
                                }

                                if (footer == null)
                                {
                                    footer = new GroupFooter(last);
                                    newGroupFooter = true;
                                }

                                // use group Column index
                                int col = last.Column;
                                // A remapped column selects a different default footer template.
                                if (this.columnRemap.Contains(col))
                                {
                                    col = (int)this.columnRemap[col];
                                }

                                // When a template exists for the column, a footer that was not
                                // just created is replaced by a new one, and the template is
                                // copied into it.
                                if (this.defaultGroupFooter != null && this.defaultGroupFooter.Contains(col))
                                {
                                    if (newGroupFooter == false)
                                    {
                                        footer = new GroupFooter(last);
                                    }

                                    int count = footer.DataModel.RowCount;
                                    DefaultGroupFooter defaultFooter = defaultGroupFooter[col];
                                    AggregationDataModel defaultModel = defaultFooter.DataModel as AggregationDataModel;
                                    AggregationDataModel model = footer.DataModel as AggregationDataModel;
                                    this.UpdateFormula(model, defaultModel);

                                    // If copying left the row count unchanged, the records are
                                    // inserted before the current header. Otherwise nothing is
                                    // inserted and i is only advanced by the footer's row count.
                                    if (count == footer.DataModel.RowCount)
                                    {
                                        this.InsertGroupFooterRowItem(footer, rowStates, ref i);
                                    }
                                    else
                                    {
                                        i += footer.DataModel.RowCount;
                                    }
                                }
                                else
                                {
                                    this.InsertGroupFooterRowItem(footer, rowStates, ref i);
                                }
                            }
                        }
                    }

                    // The header opens a new group; data rows need no stack handling, since only
                    // headers close groups.
                    stack.Push(group);
                    continue;
                }
            }

            // remaining footers
            while (stack.Count > 0)
            {
                Group last = (Group)stack.Pop();
                GroupFooter footer = last.GroupFooter;

                bool newGroupFooter = false;
                if (this.needsFooterRefresh && last.GetDepth() >= ubound)
                {
                    // add the footers on leaf nodes
                    footer = new GroupFooter(last);
                    newGroupFooter = true;
                }

                if (footer == null)
                {
                    footer = new GroupFooter(last);
                    newGroupFooter = true;
                }

                // use group Column index
                int col = last.Column;
                if (this.columnRemap.Contains(col))
                {
                    col = (int)this.columnRemap[col];
                }

                if (this.defaultGroupFooter != null && this.defaultGroupFooter.Contains(col))
                {
                    if (newGroupFooter == false)
                    {
                        footer = new GroupFooter(last);
                    }

                    int count = footer.DataModel.RowCount;
                    DefaultGroupFooter dgf = defaultGroupFooter[col];
                    AggregationDataModel defaultModel = dgf.DataModel as AggregationDataModel;
                    AggregationDataModel model = footer.DataModel as AggregationDataModel;
                    this.UpdateFormula(model, defaultModel);

                    if (count == footer.DataModel.RowCount)
                    {
                        this.AddGroupFooterRowItem(footer, rowStates);
                    }
                }
                else
                {
                    AddGroupFooterRowItem(footer, rowStates);
                }
            }

            // The refresh request is consumed by one pass.
            this.needsFooterRefresh = false;
        }

        /// <summary>
        /// Structural changes in a footer model rebuild that footer's rows in the view. Cell
        /// updates are re-raised as a footer event carrying the footer and column.
        /// </summary>
        private void GroupFooter_Changed(object sender, SheetDataModelEventArgs e)
        {
            if (e.Type == SheetDataModelEventType.RowsAdded || e.Type == SheetDataModelEventType.RowsRemoved || e.Type == SheetDataModelEventType.ModelUpdated)
            {
                this.Regroup((GroupFooter)sender);
            }
            else if (e.Type == SheetDataModelEventType.CellsUpdated && sender is GroupFooter)
            {
                // group footer change -> send special sheet data model event args
                GroupFooter sendFooter = sender as GroupFooter;
                OnChanged(new SheetGroupDataModelEventArgs(sendFooter, e.Column));
            }
        }

        /// <summary>
        /// Finds the header of the footer's group and scans from just past its direct children,
        /// which is i + Rows.Count + 1, so a header at 5 with 3 rows starts at 9. The scan removes
        /// that group's footer records and stops at the first header outside the group; new records
        /// are then inserted there, and ModelUpdated is raised.
        /// </summary>
        private void Regroup(GroupFooter groupFooter)
        {
            if (groupFooter == null)
            {
                return;
            }

            for (int i = 0; i < displayRows.Count; i++)
            {
                if (IsGroup(i))
                {
                    Group group = displayRows[i] as Group;
                    if (group == groupFooter.Group)
                    {
                        Group parentGroup = group.Parent;

                        // next count is equal to children
                        int count = group.Rows.Count;
                        count += 1;

                        int j = i + count;

                        // remove all footer items with tag group
                        // then insert the new row data at the end
                        for (; j < displayRows.Count; j++)
                        {
                            GroupFooterRecord item = displayRows[j] as GroupFooterRecord;
                            if (item != null)
                            {
                                GroupFooter gf = item.Footer;
                                if (gf.Group == group)
                                {
                                    displayRows.RemoveAt(j);
                                    j--;
                                }
                            }
                            else
                            {
                                // possibly a subordinate group
                                // look at the parents to see if it can be in the middle of the group
                                Group g = displayRows[j] as Group;
                                // Climbs from the scanned header: reaching the footer's group
                                // means it is nested inside, and reaching the group's parent means
                                // it is a sibling, which ends the scan.
                                bool belongTo = false;
                                bool foundGroup = false;
                                while (g != null)
                                {
                                    foundGroup = true;
                                    g = g.Parent;
                                    if (g == group)
                                    {
                                        belongTo = true;
                                        break;
                                    }
                                    else if (g == parentGroup)
                                    {
                                        break;
                                    }
                                }

                                if (foundGroup == true && belongTo == false)
                                {
                                    break;
                                }
                            }
                        }

                        for (int k = 0; k < groupFooter.DataModel.RowCount; k++)
                        {
                            GroupFooterRecord itemk = new GroupFooterRecord(groupFooter, k);
                            displayRows.Insert(j, itemk);
                            j++;
                        }
                        break;
                    }
                }
            }

            RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        /// <summary>
        /// Returns true when the second argument is a strict ancestor of the first. It returns
        /// false when the first is a root or either argument is null.
        /// </summary>
        private bool isDescendantGroup(Group ancestor, Group descendant)
        {
            if (ancestor == null || descendant == null || ancestor.Parent == null)
            {
                return false;
            }

            Group parent = ancestor;
            do
            {
                parent = parent.Parent;
                if (descendant == parent)
                {
                    // its the same group
                    return true;
                }
            }
            while (parent != null);

            return false;
        }

        /// <summary>
        /// Determines if the row is a group footer.
        /// </summary>
        /// <param name="row">The specified row.</param>
        /// <returns>True if the row is a group footer; otherwise, false.</returns>
        public bool IsGroupFooter(int row)
        {
            // False for out-of-range rows, headers and data rows.
            return row >= 0 && row < displayRows.Count && displayRows[row] is GroupFooterRecord;
        }

        /// <summary>
        /// Gets the group footer at the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The group footer.</returns>
        public GroupFooter GetGroupFooter(int row)
        {
            GroupFooterRecord item = GetFooterRow(row);
            if (item != null)
            {
                return item.Footer;
            }
            return null;
        }

        /// <summary>
        /// Returns the footer record at a view row, or null for any other row or an out-of-range
        /// one.
        /// </summary>
        internal GroupFooterRecord GetFooterRow(int row)
        {
            if (0 <= row && row < displayRows.Count)
            {
                GroupFooterRecord item = displayRows[row] as GroupFooterRecord;
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// After binary deserialization the event subscriptions are not serialized, so the target
        /// handler is attached again, and each header's footer is reattached to its group and
        /// rehooked.
        /// </summary>
        internal void RestoreAfterDeserialize()
        {
            target.Changed -= OnTargetModelChanged;
            target.Changed += OnTargetModelChanged;

            if (groups.Count > 0)
            {
                for (int i = 0; i < displayRows.Count; i++)
                {
                    Group group = displayRows[i] as Group;
                    if (group != null && group.GroupFooter != null)
                    {
                        group.GroupFooter.AttachToGroup(group);
                        HookFooter(group.GroupFooter);
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the target and resets each header footer's aggregation; the footers' own change
        /// subscriptions are left in place.
        /// </summary>
        internal void DetachFooters()
        {
            target.Changed -= OnTargetModelChanged;

            if (groups.Count > 0)
            {
                for (int i = 0; i < displayRows.Count; i++)
                {
                    Group group = displayRows[i] as Group;
                    if (group != null && group.GroupFooter != null)
                    {
                        group.GroupFooter.ResetAggregation();
                    }
                }
            }
        }

        /// <summary>
        /// Deserialization callback.
        /// </summary>
        /// <param name="sender">Source of <see cref="IDeserializationCallback.OnDeserialization"/> event.</param>
        public void OnDeserialization(object sender)
        {
            // Runs the rebinding once the whole object graph has been deserialized.
            RestoreAfterDeserialize();
        }

        /// <summary>
        /// Receives notification of a significant change that occurs while the model is updating.
        /// </summary>
        [field: NonSerialized]
        public event MapperUpdatingEventHandler MapperUpdating;

        /// <summary>
        /// Raises the <see cref="MapperUpdating"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MapperUpdatingEventArgs"/> that contains the event data.</param>
        protected virtual void OnMapperUpdating(MapperUpdatingEventArgs e)
        {
            // Carries structural changes in target coordinates, raised before the view is updated.
            if (MapperUpdating != null)
            {
                MapperUpdating(this, e);
            }
        }

        /// <summary>
        /// Moves a WorksheetDataModel target to the new worksheet, and then applies each header
        /// group to it.
        /// </summary>
        internal void SetWorksheet(Worksheet worksheet)
        {
            if (target is WorksheetDataModel)
            {
                WorksheetDataModel wm = ((WorksheetDataModel)target);
                wm.ChangeWorksheet(worksheet as SpreadWorksheetAdapter);
            }
            foreach (object row in displayRows)
            {
                Group group = row as Group;
                if (group != null)
                {
                    group.ApplyToWorksheet(worksheet);
                }
            }
        }

        /// <summary>
        /// A note enumerator over view rows; a new one is created on each access.
        /// </summary>
        internal NoteEnumerator EnumNotes
        {
            get
            {
                return new NoteEnumerator(this, DefaultSheetDataModel.DataModelEnumeratorType.Notes);
            }
        }

        /// <summary>
        /// Enumerates notes in view coordinates. It uses the target's note enumerator when the
        /// target is a DefaultSheetDataModel, the target itself when it supports optimized
        /// enumeration, and otherwise plain IsRowUsed.
        /// </summary>
        internal class NoteEnumerator : IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
        {
            private GroupDataModel owner;
            private DefaultSheetDataModel.DataModelEnumeratorType type;
            private IOptimizedEnumerationSupport2 repo;
            private bool haveInternalModel;

            public NoteEnumerator(GroupDataModel model, DefaultSheetDataModel.DataModelEnumeratorType type)
            {
                // Only note enumeration is supported; any other type throws.
                if (type != DefaultSheetDataModel.DataModelEnumeratorType.Notes)
                {
                    throw new NotImplementedException("Currently this class only support enumerate notes.");
                }

                this.owner = model;
                this.type = type;
                var dm = model.target as DefaultSheetDataModel;
                if (dm != null)
                {
                    this.repo = dm.EnumNotes;
                }
                else
                {
                    this.repo = model.target as IOptimizedEnumerationSupport2;
                }
                this.haveInternalModel = repo != null;
            }

            /// <summary>
            /// Unlike GroupDataModel.IsRowUsed, header rows count as unused here, because they
            /// carry no notes. Data rows ask the repository or target, and footer rows ask the
            /// footer model at their Level.
            /// </summary>
            public bool IsRowUsed(int index)
            {
                int rowCount = owner.RowCount;
                if (rowCount == 0)
                {
                    return false;
                }

                if (0 <= index && index < rowCount)
                {
                    int i = owner.GetIndex(index);
                    if (0 <= i && i < owner.target.RowCount)
                    {
                        if (!haveInternalModel)
                        {
                            var model = owner.target;
                            return model.IsRowUsed(i);
                        }
                        return repo.IsRowUsed(i);
                    }
                    else if (i == -2)
                    {
                        int rowIndex = ((GroupFooterRecord)owner.displayRows[index]).Level;
                        // group footer
                        return ((GroupFooterRecord)owner.displayRows[index]).Footer.DataModel.IsRowUsed(rowIndex);
                    }

                    return false;
                }

                return false;
            }

            /// <summary>
            /// Returns the next view row after index that holds notes, skipping headers, or -1. An
            /// index below -1 is clamped so the scan starts at row 0.
            /// </summary>
            public int NextNonEmptyRow(int index)
            {
                int nextRow = -1;
                int count = owner.RowCount;
                if (count == 0)
                {
                    return -1;
                }

                int target_RowCountORColumnCount = owner.target.RowCount;
                if (index < -1)
                {
                    index = -1;
                }

                bool used = false;
                index++;
                for (; index < count; index++)
                {
                    int temp = owner.GetIndex(index);
                    if (0 <= temp && temp < target_RowCountORColumnCount)
                    {
                        used = haveInternalModel ? repo.IsRowUsed(temp) : owner.target.IsRowUsed(temp);
                        if (used)
                        {
                            return index;
                        }

                    }
                    else if (temp == -2)
                    {
                        // group footer
                        int rowIndex = ((GroupFooterRecord)owner.displayRows[index]).Level;
                        if (((GroupFooterRecord)owner.displayRows[index]).Footer.DataModel.IsRowUsed(rowIndex))
                        {
                            return index;
                        }
                    }
                }

                return nextRow;
            }

            /// <summary>
            /// Data rows use the repository's column search, or step one column at a time without
            /// one. Footer rows step one column at a time. Headers and out-of-range rows give -1.
            /// </summary>
            public int NextNonEmptyColumnInRow(int row, int column)
            {
                int rowCount = owner.RowCount;
                if (rowCount == 0)
                {
                    return -1;
                }

                int target_RowCountORColumnCount = owner.target.RowCount;
                if (0 <= row && row < rowCount)
                {
                    int i = owner.GetIndex(row);
                    if (0 <= i && i < target_RowCountORColumnCount)
                    {
                        if (column >= -1 && column < owner.target.ColumnCount - 1)
                        {
                            if (haveInternalModel)
                            {
                                return repo.NextNonEmptyColumnInRow(i, column);
                            }
                            else
                            {
                                return column + 1;
                            }
                        }

                        return -1;
                    }
                    else if (i == -2)
                    {   // group footer
                        if (column >= -1 && column < owner.target.ColumnCount - 1)
                        {
                            return column + 1;
                        }

                        return -1;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// One queued event: the merged range, plus the source and kind taken from the first event
        /// of its type.
        /// </summary>
        private struct PendingEvent
        {
            public CellRange Range;
            public object Source;
            public GroupEventSource Kind;
        }

        /// <summary>
        /// Tells the flush whether to raise footer-specific arguments or a plain sheet change.
        /// </summary>
        internal enum GroupEventSource
        {
            Footer = 0,
            Sheet = 1,
        }

        #endregion Methods
    }
}
