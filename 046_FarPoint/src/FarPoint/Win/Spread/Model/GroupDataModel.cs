/*
 * Shows a target sheet data model as a grouped, flat row list. visibleRows holds Group headers,
 * boxed target row indices and GroupFooterEntry footer rows. GetIndex maps a visible row to a
 * target row, or to -1 for a header and -2 for a footer. Group sorts target rows by the keys and
 * opens nested groups where adjacent rows differ. It keeps expanded state, text and footers of old
 * groups matched by a value key, then adds footers and the in-group sort. OnTargetChanged adjusts
 * or regroups, and notifications are dropped while states are restored or queued per type while
 * suspended.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Reads and writes turn visible rows into target rows through GetIndex before they touch the
    /// target. So visibleRows must be rebuilt or adjusted whenever the target's rows change. When
    /// no sort keys are set, it is kept as the identity list 0..RowCount-1.
    /// </summary>
    [Serializable]
    public class GroupDataModel : BaseSheetDataModel, IGroupSupport, ISheetDataModel, ICanSerializeXml, ISerializeSupport, IGroupFooterSupport, IGroupSupport2, IDeserializationCallback, IMapper
    {
        //--------------------------------------------------------------------------
        // CstorDstor
        //--------------------------------------------------------------------------
        public GroupDataModel()
        {
        }
        /// <summary>
        /// Subscribes to the target and fills visibleRows with the identity list. No grouping
        /// happens until Group is called with keys.
        /// </summary>
        public GroupDataModel(ISheetDataModel model)
        {
            this.InitializeTarget(model);
        }
        /// <summary>
        /// With fullInitializing, the index list is rebuilt with one entry per target row, so a
        /// three-row target gives [0, 1, 2] and an ungrouped model reads straight through. Without
        /// it, the existing visibleRows and any groups in it are kept, and only the subscription
        /// changes.
        /// </summary>
        private void InitializeTarget(ISheetDataModel value, bool fullInitializing = true)
        {
            this.m_dataModel = value;
            m_dataModel.Changed += new SheetDataModelEventHandler(OnTargetChanged);
            if (fullInitializing)
            {
                visibleRows.Clear();
                int count = this.m_dataModel.RowCount;
                for (int i = 0; i < count; i++)
                {
                    visibleRows.Add(i);
                }
            }
        }
        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        private void DetachTarget()
        {
            // remove handler for m_dataModel change events
            if (this.m_dataModel != null)
            {
                m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnTargetChanged);
            }
        }
        /// <summary>
        /// Does nothing when the same instance is passed. After switching targets, a full
        /// initialization regroups with the stored keys and comparer. Group returns at once when no
        /// keys are stored, which leaves the identity list in place.
        /// </summary>
        internal void ChangeTargetModel(ISheetDataModel value, bool fullInitializing = true)
        {
            if (this.m_dataModel != value)
            {
                DetachTarget();
                InitializeTarget(value, fullInitializing);
                if (fullInitializing)
                {
                    this.Group(this.m_sortInfo, this.m_groupComparer);
                }
            }
        }

        /// <summary>
        /// Expanded state applied to groups. NotSet leaves whatever state grouping produced or
        /// restored.
        /// </summary>
        private GroupingPolicy m_groupingPolicy;
        internal GroupingPolicy GroupingPolicy
        {
            get { return m_groupingPolicy; }
            // policyChanged is set even when the value is unchanged, and that lets Group call
            // ApplyGroupingPolicy later. A new value regroups first, so the policy is applied to
            // the newly built groups rather than the old ones.
            set
            {
                policyChanged = true;
                if (m_groupingPolicy != value)
                {
                    m_groupingPolicy = value;
                    Group(m_sortInfo, m_groupComparer);
                    ApplyGroupingPolicy(value);
                }
            }
        }

        /// <summary>
        /// Footer templates keyed by column. AddGroupFooters looks up a group's column, translated
        /// through columnMap when a mapping exists, and copies the matching template into the
        /// group's footer.
        /// </summary>
        private DefaultGroupFooterCollection m_collection;
        internal DefaultGroupFooterCollection DefaultGroupFooter
        {
            get { return m_collection; }
            set { m_collection = value; }
        }
        /// <summary>
        /// The single-target constructor runs first. The two fields are then assigned directly, so
        /// setting the footer options raises no regroup and no change event.
        /// </summary>
        public GroupDataModel(ISheetDataModel model, bool groupFooterVisible, DefaultGroupFooterCollection defaultGroupFooter)
            : this(model)
        {
            m_groupFooterVisible = groupFooterVisible;
            m_collection = defaultGroupFooter;
        }

        /// <summary>
        /// The wrapped model. Every data row is read from it and written to it by target index.
        /// </summary>
        private ISheetDataModel m_dataModel = null;
        public ISheetDataModel TargetModel
        {
            get { return m_dataModel; }
        }

        /// <summary>
        /// Not serialized, so it is false after binary deserialization. ApplyGroupingPolicy then
        /// does nothing until the GroupingPolicy setter runs.
        /// </summary>
        [NonSerialized] internal bool policyChanged;

        /// <summary>
        /// Set whenever target rows are added or removed, the model is updated or a sort key cell
        /// is edited.
        /// </summary>
        internal bool groupsDirty;

        //--------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------
        private Hashtable m_parents = new Hashtable();
        /// <summary>
        /// The flat view. Each entry is a Group (header row), a boxed int target row index (data
        /// row) or a GroupFooterEntry (one footer row). Its Count is RowCount. Group and Sort add
        /// every group and row whatever the group's Expanded value.
        /// </summary>
        internal ArrayList visibleRows = new ArrayList();
        /// <summary>
        /// Only top-level groups, meaning those created without a parent, kept in the order Group
        /// created them. Sort walks these to rebuild visibleRows.
        /// </summary>
        private ArrayList m_groups = new ArrayList();
        /// <summary>
        /// Maps a target row to the sort key columns edited in it since the last grouping.
        /// BuildGroupKey uses it to skip rows whose key values changed. It is not serialized, so it
        /// is recreated when first needed.
        /// </summary>
        [NonSerialized] private Hashtable m_lookup = new Hashtable();
        /// <summary>
        /// Replaced by an empty table on each Group call. When it contains a group's column,
        /// AddGroupFooters uses the mapped value as the footer template key.
        /// </summary>
        [NonSerialized] internal Hashtable columnMap;
        /// <summary>
        /// Turned off only while CacheGroups builds keys, so those keys come from each group's
        /// first row whatever edits are pending.
        /// </summary>
        private bool m_useLookup = true;
        /// <summary>
        /// Group states passed in through the CacheGroups setter. Group uses them instead of the
        /// current headers when the first sort key is unchanged, and RestoreGroupStates empties
        /// this table after using it.
        /// </summary>
        [NonSerialized] private Hashtable m_cachedGroups = new Hashtable();
        /// <summary>
        /// While true, each notification method here (RaiseChanged, RaiseChangedFrom, both
        /// FireChanged overloads and OnChanged) discards its event instead of raising or queuing
        /// it.
        /// </summary>
        private bool m_isRecoveringGroupState;
        /// <summary>
        /// A one-time request for AddGroupFooters to give new footers to groups at or beyond a
        /// level found from firstSortColumn and lastSortColumn. It is cleared at the end of that
        /// call.
        /// </summary>
        internal bool rebuildFooters;
        /// <summary>
        /// Compared with the sort key columns in AddGroupFooters. When neither matches any key, the
        /// level used there equals the number of keys.
        /// </summary>
        internal int firstSortColumn = -1;
        internal int lastSortColumn = -1;
        /// <summary>
        /// Secondary order for the data rows inside each leaf group. Group reapplies it through
        /// Sort after every regroup.
        /// </summary>
        private SortInfo[] m_groupSortInfo;

        private SortInfo[] m_sortInfo;
        public SortInfo[] SortInfo
        {
            get
            {
                return m_sortInfo;
            }
        }
        private System.Collections.IComparer m_groupComparer;
        public System.Collections.IComparer GroupComparer
        {
            get
            {
                return m_groupComparer;
            }
        }
        /// <summary>
        /// While true, Group returns at once. Clearing it does not regroup, so the view is brought
        /// up to date only by the next Group call or target change.
        /// </summary>
        private bool m_suspendGrouping = false;
        public bool SuspendGrouping
        {
            get
            {
                return this.m_suspendGrouping;
            }
            set
            {
                this.m_suspendGrouping = value;
            }
        }


        /// <summary>
        /// Visits every header in visibleRows, nested ones included, and sets expanded states for
        /// the tree under each. It does nothing for NotSet, or before the GroupingPolicy setter has
        /// run.
        /// </summary>
        private void ApplyGroupingPolicy(GroupingPolicy value)
        {
            if (value == GroupingPolicy.NotSet)
                return;

            if (!policyChanged)
                return;

            IGroupSupport g = this as IGroupSupport;
            if (g == null)
                return;

            var count = this.RowCount;
            for (int i = 0; i < count; i++)
            {
                if (g.IsGroup(i))
                {
                    Group group = g.GetGroup(i);
                    ApplyGroupingPolicy(group, value);
                }
            }
        }
        /// <summary>
        /// CollapseAll collapses every group, and any other policy expands it. With ExpandParents,
        /// a group with no child groups is then collapsed again, so only groups that hold other
        /// groups stay open. For example, keys Country then City give expanded Country groups and
        /// collapsed City groups.
        /// </summary>
        private void ApplyGroupingPolicy(Group group, GroupingPolicy value)
        {
            if (group == null)
                return;

            group.Expanded = value != GroupingPolicy.CollapseAll;

            int groupCount = 0;
            foreach (object obj in group.Rows)
            {
                if (obj is Group)
                {
                    // The parameter is reused for the child. The final check acts only when no
                    // child group was seen, and in that case it still holds the group passed in.
                    group = obj as Group;
                    ApplyGroupingPolicy(group, value);
                    groupCount++;
                }
            }

            if (value == GroupingPolicy.ExpandParents)
            {
                //When there is no group as child row.
                if (groupCount == 0)
                    group.Expanded = false;
            }
        }

        /// <summary>
        /// Only detaches from the target and drops the reference. visibleRows, the groups and the
        /// footer subscriptions stay as they are.
        /// </summary>
        public void Dispose()
        {
            // remove handler for m_dataModel change events
            if (this.m_dataModel != null)
            {
                m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnTargetChanged);
            }
            this.m_dataModel = null;
        }

        /// <summary>
        /// Set by SetNote and SetTag around their write to the target, so the target's echoed event
        /// is ignored. Those methods then raise their own change in visible coordinates.
        /// </summary>
        private bool m_disableRefreshModelChangeEventHandler;
        /// <summary>
        /// Mapper listeners see structural target changes first, in target coordinates. Added or
        /// removed rows then either resize the identity list (no keys) or regroup, and ModelUpdated
        /// regroups. An edit in a sort key column regroups, other edits are raised again at the
        /// visible row of the target row, and remaining event types pass through unchanged.
        /// </summary>
        internal void OnTargetChanged(object sender, SheetDataModelEventArgs e)
        {
            if (m_disableRefreshModelChangeEventHandler)
                return;

            //---Mapper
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

            // Without sort keys, visibleRows is the identity list, so only its length has to
            // follow the target.
            if (e.Type == SheetDataModelEventType.RowsAdded)
            {
                groupsDirty = true;
                if (m_sortInfo == null || m_sortInfo.Length == 0)
                {
                    AdjustRowCount(e.RowCount);
                    return;
                }
                this.Group(this.m_sortInfo,this.m_groupComparer);
                return;
            }
            if (e.Type == SheetDataModelEventType.RowsRemoved)
            {
                this.groupsDirty = true;
                if (m_sortInfo == null || m_sortInfo.Length == 0)
                {
                    // AdjustRowCount takes a signed count, and a removal trims entries from the
                    // end of the identity list.
                    int nDeleteProperty = -1 * e.RowCount;
                    AdjustRowCount(nDeleteProperty);
                    return;
                }
                this.Group(this.m_sortInfo,this.m_groupComparer);
                return;
            }
            if (e.Type == SheetDataModelEventType.ModelUpdated)
            {
                this.groupsDirty = true;
                this.Group(m_sortInfo, m_groupComparer);
                return;
            }

            if (e.Type == SheetDataModelEventType.CellsUpdated)
            {
                // Only the first sort key found in the edited range is recorded, and only under
                // e.Row. That is enough to mark the row's key as changed for BuildGroupKey.
                CellRange range = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                bool bIntersect = false;
                if (m_sortInfo != null)
                {
                    for (int i = 0; i < m_sortInfo.Length; i++)
                    {
                        SortInfo info = m_sortInfo[i];
                        if (range.IntersectColumn(info.Index))
                        {
                            bIntersect = true;                            
                            // m_lookup is not serialized, so it can be null after binary
                            // deserialization.
                            if (this.m_lookup == null) 
                                this.m_lookup = new Hashtable();
                            if (!this.m_lookup.Contains(e.Row))
                            {
                                System.Collections.ArrayList ar = new System.Collections.ArrayList();
                                this.m_lookup.Add(e.Row, ar);
                            }

                            if (!((System.Collections.ArrayList)this.m_lookup[e.Row]).Contains(e.Column)) 
                                ((System.Collections.ArrayList)this.m_lookup[e.Row]).Add(e.Column); 
                            
                            break;
                        }
                    }
                }
                // An edit in a key column can move rows between groups, so the whole grouping is
                // rebuilt. Old groups are then matched by keys taken from unchanged rows.
                if (bIntersect)
                {
                    this.groupsDirty = bIntersect;
                    this.Group(this.m_sortInfo, this.m_groupComparer);
                    return;
                }
                // A linear search for the visible position of the edited target row. The event
                // keeps the target's counts and is raised only for the first match. Nothing is
                // raised when the row is not in visibleRows.
                for (int i = 0; i < this.visibleRows.Count; i++)
                {
                    if (GetIndex(i) == e.Row)
                    {
                        RaiseChanged(i, e.Column, e.RowCount, e.ColumnCount, e.Type);
                        break;
                    }
                }
                 return;
            }
            // Other event types, such as column changes, are passed on with the target's
            // coordinates.
            this.RaiseChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
        }
        /// <summary>
        /// Works on the identity list. Adding appends the next indices, so [0,1,2] with +2 becomes
        /// [0,1,2,3,4]. Removing drops entries from the end, so -2 calls RemoveRange(3, 2) and
        /// gives [0,1,2] again. A removal larger than the list gives a negative index, and
        /// RemoveRange throws ArgumentOutOfRangeException.
        /// </summary>
        private void AdjustRowCount(int value)
        {
            if (value > 0)
            {
                for (int i = 0; i < value; i++)
                {
                    visibleRows.Add(visibleRows.Count);
                }
            }
            else
            {
                visibleRows.RemoveRange(visibleRows.Count + value, -value);
            }
        }

        //--------------------------------------------------------------------------
        // Methods
        //--------------------------------------------------------------------------
        public bool IsGroup(int row)
        {
            // Returns false for an out-of-range row instead of throwing.
            return (0 <= row && row < visibleRows.Count && visibleRows[row] is Group);
        }
        private bool m_groupFooterVisible = false;
        public bool GroupFooterVisible
        {
            get
            {
                return this.m_groupFooterVisible;
            }
            // Toggling goes through OnTargetChanged as a ModelUpdated. That regroups with the
            // stored keys, so footer rows are added or left out. Without keys nothing is rebuilt.
            set
            {
                if (this.m_groupFooterVisible != value)
                {
                    this.m_groupFooterVisible = value;
                    OnTargetChanged(this, new SheetDataModelEventArgs(-1, -1, 1, 1, SheetDataModelEventType.ModelUpdated));
                }
            }
        }
        internal void DetachFooter(GroupFooter footer)
        {
            footer.changed -= new GroupFooterEventHandler(OnFooterChanged);
        }
        /// <summary>
        /// Removing before adding keeps at most one subscription of this model per footer, so
        /// repeated calls do not cause duplicate events.
        /// </summary>
        internal void AttachFooter(GroupFooter footer)
        {
            footer.changed -= new GroupFooterEventHandler(OnFooterChanged);
            footer.changed += new GroupFooterEventHandler(OnFooterChanged);
        }
        /// <summary>
        /// Reaches each footer through its group's header in visibleRows, because grouping adds
        /// every header there. It then handles the target when it is a DefaultSheetDataModel.
        /// Footers with other data model types are skipped.
        /// </summary>
        internal void LoadFooterFormulas(bool readOnly)
        {
            for (int i = 0; i < visibleRows.Count; i++)
            {
                Group group = visibleRows[i] as Group;
                if (group != null)
                {
                    if (group.GroupFooter != null)
                    {
                        var t = group.GroupFooter.DataModel;
                        if (t is AggregationDataModel)
                        {
                            ((AggregationDataModel)t).LoadFormulasInternal(readOnly);
                        }
                    }
                }
            }
            if (m_dataModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)m_dataModel).LoadFormulas(readOnly);
            }
        }


        /// <summary>
        /// A header row returns its own group. Any other row is turned into a target index and
        /// looked up in m_parents, which maps each target row to its leaf group. A footer row gives
        /// -2, which has no entry, so the result is null. A row outside visibleRows is looked up as
        /// if it were a target index.
        /// </summary>
        public Group GetGroup(int row)
        {
            if (row >= 0 && row < visibleRows.Count)
            {
                Group group = visibleRows[row] as Group;
                if (group != null)
                {
                    return group;
                }
            }

            int ri = this.GetIndex(row);
            if (m_parents.Count > 0)
                return m_parents[ri] as Group;

            return null;
        }
        /// <summary>
        /// Groups without a value comparer for the last key.
        /// </summary>
        public void Group(SortInfo[] sortInfo)
        {
            this.Group(sortInfo, null);
        }
        /// <summary>
        /// Rebuilds the whole view in one pass over the sorted target rows. Each row either joins
        /// the current leaf group or, where a key differs from the previous row, first gets new
        /// group headers from the first differing key downward. Afterwards old states are restored,
        /// footers are inserted, the in-group sort is applied and one ModelUpdated is raised.
        /// </summary>
        public void Group(SortInfo[] sortInfo, System.Collections.IComparer groupComparer)
        {
            // Skip the grouping work if necessary.
            if (this.SuspendGrouping)
                return;

            // Retrieve the count of sort keys specified.
            //
            // If no grouping condition available,
            // we just skip the grouping work.
            if (sortInfo == null || sortInfo.Length == 0)
                return;

            // Recreate the column lookup table for each grouping operation.
            columnMap = new Hashtable();
            // Raised before the empty-target check and before any grouping state is cleared.
            this.OnGroupingStarting(EventArgs.Empty);

            // Retrieve the count of all rows to be grouped.
            int dataModelRowCount = this.m_dataModel.RowCount;
            // When there is NO row to be grouped, then exit.
            if (dataModelRowCount == 0)
            {
                // With an empty target the keys are still stored, so the next RowsAdded regroups
                // instead of extending the identity list. A change event is raised only if
                // something was visible before.
                this.m_sortInfo = sortInfo;
                this.m_groupComparer = groupComparer;
                bool modifiedGroupAtModelEmpty = visibleRows.Count > 0;

                visibleRows.Clear();
                m_parents.Clear();
                m_groups.Clear();

                if (this.m_cachedGroups != null)
                    this.m_cachedGroups.Clear();
                if (this.m_lookup != null)
                    this.m_lookup.Clear();

                if (modifiedGroupAtModelEmpty)
                    this.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);

                return;
            }

            // Notifications raised during the rebuild are queued and merged by type. Restoring the
            // earlier value in finally flushes them, but only when no caller had already suspended
            // them.
            bool _suspended = this.SuspendFireChanged;
            this.SuspendFireChanged = true;

            // groupingChanged compares by reference. Passing a new array with the same keys counts
            // as a change and reapplies the policy, but the stored array that OnTargetChanged
            // passes back does not.
            try
            {
                // Determine whether the grouping is changed (keys, comparer, or no groups before).
                bool groupingChanged = sortInfo != m_sortInfo
                    || groupComparer != m_groupComparer
                    || m_groups.Count == 0;

                // Create the grouping comparer specified.
                //
                // This composite comparer is used for the
                // comparison between rows.
                SortRowComparer composite = new SortRowComparer(this.m_dataModel, sortInfo);

                // Sort all rows using the sort key specified.
                //
                // The result is an array of row index getting
                // proper identical indices each other within the
                // same resulting group.
                var sorted = GetSortedRowIndices(sortInfo, composite);
                // When there is NO row to be grouped, then exit.
                if (sorted == null || sorted.Length == 0)
                    return;

                //---------------------------------

                // We dispose the related information about current
                // resulting groups. We will recreate this information
                // below.

                Hashtable h_oldGroupHash = new Hashtable();

                // Old states are reused only while the first sort key is the same. States passed
                // in through CacheGroups come first. Otherwise each current header is keyed by
                // BuildGroupKey before m_lookup is cleared, so a group whose first row just had
                // its key edited is keyed by an unchanged row and keeps its identity. For
                // duplicate keys the first group is kept.
                if (this.m_sortInfo != null
                    && sortInfo != null
                    && this.m_sortInfo.Length != 0
                    && sortInfo.Length != 0
                    && this.m_sortInfo[0] == sortInfo[0])
                {
                    if (m_cachedGroups != null && m_cachedGroups.Count > 0)
                    {
                        h_oldGroupHash = m_cachedGroups;
                    }
                    else
                    {
                        foreach (object obj1 in visibleRows)
                        {
                            Group g = obj1 as Group;
                            if (g != null)
                            {
                                string gk1 = BuildGroupKey(g);
                                if (gk1 != null && h_oldGroupHash.Contains(gk1) == false)
                                {
                                    h_oldGroupHash.Add(gk1, g);
                                }
                            }
                        }
                    }
                }

                // The lookup of changed cells is no longer valid.
                if (this.m_lookup != null)
                    this.m_lookup.Clear();

                // If this method is invoked by external (non-reverse
                // invokation) a method, then update the grouping scheme,
                // based on the new parameter.
                if (this.m_sortInfo != sortInfo)
                {
                    this.m_sortInfo = sortInfo;
                }

                // If this method is invoked by external (non-reverse
                // invokation) a method, then update the grouping scheme,
                // based on the new parameter.
                if (this.m_groupComparer != groupComparer)
                {
                    this.m_groupComparer = groupComparer;
                }

                // We cannot use the current arrangement anymore.
                // We have to create new.
                visibleRows.Clear();
                m_parents.Clear();
                m_groups.Clear();

                // FORM FIRST (TOP) GROUP - Remember the group created
                // in the first trial as the parent.
                Group h_last = null;
                // We retrieve the initial array of rows organized
                // as the top level (absolute root).
                Group[] headerGroups = this.CreateGroups(
                                             sortInfo,
                                             sorted[0],
                                             0,
                                             null);

                // For the first sorted row, CreateGroups with level 0 returns a full chain, one
                // group per key, each nested in the one before. With keys Country and City,
                // visibleRows becomes [CountryGroup, CityGroup, row], the row's leaf is CityGroup,
                // and only CountryGroup goes into m_groups.
                if (headerGroups != null)
                {
                    if (headerGroups.Length != 0 && headerGroups[0].Parent == null)
                    {
                        m_groups.Add(headerGroups[0]);
                    }

                    for (int j = 0; j < headerGroups.Length; j++)
                    {
                        visibleRows.Add(headerGroups[j]);
                    }

                    visibleRows.Add(sorted[0]);
                    h_last = headerGroups[headerGroups.Length - 1];
                    m_parents.Add(sorted[0], h_last);
                    h_last.Rows.Add(sorted[0]);
                }

                // Now we pick up the row anew, excluding the first one,
                // and group until the rows are exhausted.
                SortRowComparer compositeGroupComparer = null;
                // With a value comparer, the last key is compared by that comparer instead. Rows
                // that differ under the default comparison but are equal under groupComparer then
                // stay in one leaf group. Only the last element's comparer changes, and the other
                // keys are copied unchanged.
                if (groupComparer != null)
                {
                    SortInfo[] newSortInfo = new SortInfo[sortInfo.Length];
                    System.Array.Copy(sortInfo, 0, newSortInfo, 0, newSortInfo.Length - 1);
                    SortInfo lastSortInfo = sortInfo[sortInfo.Length - 1];
                    newSortInfo[newSortInfo.Length - 1] = new SortInfo(
                        lastSortInfo.Index, lastSortInfo.Ascending, groupComparer);

                    compositeGroupComparer = new SortRowComparer(m_dataModel, newSortInfo);
                }

                // sorted has exactly dataModelRowCount entries, one per target row, so each target
                // row is placed once.
                for (int i = 1; i < dataModelRowCount; i++)
                {
                    // Compare the last value with the current value.
                    // If the result is not EQUAL, then form a new group.
                    bool isComparedValueEqual
                            = composite.Compare(
                                    sorted[i],
                                    sorted[i - 1]) == 0;
                    if (!isComparedValueEqual && compositeGroupComparer != null)
                        isComparedValueEqual
                            = compositeGroupComparer.Compare(
                                    sorted[i],
                                    sorted[i - 1]) == 0;

                    // level is the number of leading keys on which the two rows agree. Groups
                    // above that depth are kept, and new ones are opened from that key downward.
                    // With keys A, B and C, rows that agree only on A give level 1 and new B and C
                    // groups under the current A group.
                    if (!isComparedValueEqual)
                    {
                        // PICK UP LOWER (CHILD) GROUP(S)
                        //
                        // When we need to form a new (child) group, we create
                        // new one, or new ones.
                        int level = composite.CountLeadingEqualKeys(sorted[i], sorted[i - 1]);
                        headerGroups = this.CreateGroups(
                                                sortInfo,
                                                sorted[i],
                                                level,
                                                h_last);

                        // headerGroups[0] has no parent only when level is 0, which makes it a new
                        // top-level group. The last new group becomes the leaf for the rows that
                        // follow.
                        if (headerGroups != null)
                        {
                            if (headerGroups.Length != 0 && headerGroups[0].Parent == null)
                            {
                                m_groups.Add(headerGroups[0]);
                            }

                            for (int j = 0; j < headerGroups.Length; j++)
                            {
                                visibleRows.Add(headerGroups[j]);
                            }
                            h_last = headerGroups[headerGroups.Length - 1];
                        }
                    }
                    // ADD NEW ROW(S) TO EXISTING GROUP(S)
                    //
                    // Add the newly detected rows (index) to the existing one,
                    // already grouped.
                    visibleRows.Add(sorted[i]);
                    // CREATE REVERSE LOOK-UP TABLE : ROW - GROUP
                    //
                    // Create a reverse look-up table, so that
                    // we can find the parent group easily for a specified row.
                    m_parents.Add(sorted[i], h_last);
                    // Update the new row count for the related group.
                    h_last.Rows.Add(sorted[i]);
                }

                // Recover the grouping reference
                RestoreGroupStates(h_oldGroupHash);

                // Runs after RestoreGroupStates, so the restored footers are the ones placed in
                // the list.
                AddGroupFooters(visibleRows);

                // Sort rebuilds visibleRows from m_groups with each leaf's rows reordered, and
                // inserts the footers again.
                if (this.m_groupSortInfo != null)
                    this.Sort(m_groupSortInfo);

                // Queued while SuspendFireChanged is set and delivered by the finally block.
                this.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);

                // The policy is applied only when the keys or comparer changed or there were no
                // groups before (a new policy is applied by its setter). A plain data refresh
                // therefore keeps the expanded states the user set, which were restored above.
                if (groupingChanged)
                    ApplyGroupingPolicy(this.GroupingPolicy);
            }
            finally
            {
                this.SuspendFireChanged = _suspended;
            }
        }

        /// <summary>
        /// Matches new headers to old groups by BuildGroupKey and copies expanded state, text and
        /// footer, connecting each footer's change handler to this model again. m_lookup is cleared
        /// first, so new keys come from each group's first row.
        /// </summary>
        private void RestoreGroupStates(Hashtable h_oldGroupHash)
        {
            if (h_oldGroupHash != null && h_oldGroupHash.Count > 0)
            {
                // Suppress change notifications while the group states are restored.
                this.m_isRecoveringGroupState = true;
                try
                {
                    if (m_lookup != null)
                        m_lookup.Clear();
                    foreach (object obj1 in visibleRows)
                    {
                        Group newGroup = obj1 as Group;
                        if (newGroup != null)
                        {
                            string gk1 = this.BuildGroupKey(newGroup);
                            if (gk1 != null)
                            {
                                Group orgGroup = h_oldGroupHash[gk1] as Group;
                                if (orgGroup != null)
                                {
                                    newGroup.Expanded = orgGroup.Expanded;
                                    newGroup.Text = orgGroup.Text;
                                    newGroup.GroupFooter = orgGroup.GroupFooter;
                                    if (newGroup.GroupFooter != null)
                                    {
                                        newGroup.GroupFooter.changed -= new GroupFooterEventHandler(OnFooterChanged);
                                        newGroup.GroupFooter.changed += new GroupFooterEventHandler(OnFooterChanged);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.m_isRecoveringGroupState = false;
                }

                // The table is emptied after use. When it is m_cachedGroups, the cached states
                // therefore apply to one regroup only.
                h_oldGroupHash.Clear();
            }
        }

        /// <summary>
        /// Builds 'k', the group's column and '.', then each key value from key 0 through
        /// GetDepth(), each followed by '|'. With Column 3, GetDepth() returning 1 and key columns
        /// holding US and Boston, the key is k3.US|Boston|. Null values add nothing. The values
        /// come from the first data row under the group, found by following first children.
        /// </summary>
        private string BuildGroupKey(Group group)
        {
            if (group == null)
                return string.Empty;

            Group leaf = group;
            if (leaf.Rows.Count < 1)
                return string.Empty;

            // Only the leaf reached through first children supplies rows. Other leaves of the same
            // group are never used.
            while (leaf.Rows[0] is Group)
            {
                leaf = leaf.Rows[0] as Group;
            }
            if (leaf.Rows.Count < 1)
                return string.Empty;

            int row1 = (int)leaf.Rows[0];

            string k = "k" + group.Column.ToString() + ".";
            string x = "|";
            //current group level
            int gl = group.GetDepth();
            // If the first row was changed in a sort key column, use the next row of the group.
            if (this.m_lookup != null && m_useLookup)
            {
                // While the candidate row has an edit in one of this group's key columns, the next
                // row of that leaf is tried. If every row was edited, null is returned and callers
                // skip the group. Edits in deeper key columns do not count.
                int loopcnt = 0;
                bool hasEffect = true;
                while (this.m_lookup.Contains(row1) && hasEffect)
                {
                    System.Collections.ArrayList ri = (System.Collections.ArrayList)this.m_lookup[row1];
                    // Check whether the changed columns intersect the sort keys.
                    hasEffect = false;
                    for (int i = 0; i <= gl; i++)
                    {
                        SortInfo r = this.m_sortInfo[i];
                        if (ri.Contains(r.Index))
                        {
                            hasEffect = true;
                            break;
                        }
                    }
                    if (hasEffect)
                    {
                        loopcnt++;
                        if (loopcnt < leaf.Rows.Count)
                        {
                            row1 = (int)leaf.Rows[loopcnt];
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }

            // Reads the target directly by target row index. m_sortInfo must have at least
            // GetDepth()+1 entries.
            for (int i = 0; i <= gl; i++)
            {
                SortInfo r = this.m_sortInfo[i];
                int colij = r.Index;
                object v_value = this.TargetModel.GetValue(row1, colij);
                if (v_value != null)
                    k += v_value.ToString() + x;
            }

            return k;
        }

        /// <summary>
        /// The keys are stored even when nothing can be sorted yet, so Group applies them after the
        /// next regroup. The rebuild keeps the group order from m_groups and reorders only data
        /// rows inside leaf groups, writing the new order back into each Group.Rows.
        /// </summary>
        public void Sort(SortInfo[] sortInfo)
        {
            this.m_groupSortInfo = sortInfo;

            if (this.m_groups == null || this.m_groups.Count == 0
                || sortInfo == null || sortInfo.Length == 0)
                return;

            // Clearing drops the footer entries too, and AddGroupFooters puts them back at the
            // end.
            visibleRows.Clear();
            foreach (Group t_Group in m_groups)
            {
                this.AddGroupRows(t_Group, sortInfo);
            }
            this.AddGroupFooters(visibleRows);
        }

        /// <summary>
        /// Uses only the first child to decide whether a group holds subgroups or data rows.
        /// </summary>
        private void AddGroupRows(Group group, SortInfo[] sortInfo)
        {
            this.visibleRows.Add(group);
            if (group.Rows.Count == 0)
                return;

            if (group.Rows[0] is Group)
            {
                for (int i = 0; i < group.Rows.Count; i++)
                {
                    Group subgroup = group.Rows[i] as Group;
                    if (subgroup != null)
                        this.AddGroupRows(subgroup, sortInfo);
                }
            }
            else
            {
                this.SortGroupRows(group, sortInfo);
            }
        }

        private void SortGroupRows(Group comparableRows, SortInfo[] sortInfo)
        {
            // A new comparer is made for each leaf group, and rows are compared through the target
            // using the in-group keys.
            SortRowComparer composite = new SortRowComparer(m_dataModel, sortInfo);
            int[] sorted = this.GetSortedGroupRows(sortInfo, composite, comparableRows);
            comparableRows.Rows.Clear();
            comparableRows.Rows.AddRange(sorted);
            visibleRows.AddRange(sorted);
        }

        /// <summary>
        /// Dropped while states are being restored, queued while suspended, and otherwise raised at
        /// once with the given coordinates.
        /// </summary>
        internal void RaiseChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            if (!this.m_isRecoveringGroupState)
            {
                if (this.m_suspendRefreshContentChangedEvent)
                {
                    // Pick up the delayed events until not only to prevent sending
                    // awkard information at the unsuspended later.
                    this.QueueEvent(row, column, rowCount, columnCount, type, null, EventSource.Model);
                }
                else
                {
                    base.FireChanged(row, column, rowCount, columnCount, type);
                }
            }
        }

        /// <summary>
        /// Used by FlushPendingEvents. A queued footer event is raised again as a
        /// SheetGroupDataModelEventArgs carrying the footer and column, and a model event goes
        /// through the base class.
        /// </summary>
        internal void RaiseChangedFrom(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type, object groupFooter, EventSource val)
        {
            if (!this.m_isRecoveringGroupState)
            {
                if (this.m_suspendRefreshContentChangedEvent)
                {
                    // Pick up the delayed events until not only to prevent sending
                    // awkard information at the unsuspended later.
                    QueueEvent(row, column, rowCount, columnCount, type, groupFooter, val);
                }
                else
                {
                    if (val == EventSource.Footer)
                    {
                        OnChanged(new SheetGroupDataModelEventArgs(groupFooter as GroupFooter, column));
                    }
                    else
                    {
                        base.FireChanged(row, column, rowCount, columnCount, type);
                    }
                }
            }
        }

        /// <summary>
        /// Both FireChanged overrides use the same checks, and events queued here are recorded as
        /// CellsUpdated.
        /// </summary>
        protected override void FireChanged(int row, int column, int rowCount, int columnCount)
        {
            if (!this.m_isRecoveringGroupState)
            {
                if (this.m_suspendRefreshContentChangedEvent)
                {
                    // Pick up the delayed events until not only to prevent sending
                    // awkard information at the unsuspended later.
                    QueueEvent(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated, null, EventSource.Model);
                }
                else
                {
                    base.FireChanged(row, column, rowCount, columnCount);
                }
            }
        }

        protected override void FireChanged(int row, int column)
        {
            if (!this.m_isRecoveringGroupState)
            {
                if (this.m_suspendRefreshContentChangedEvent)
                {
                    // Pick up the delayed events until not only to prevent sending
                    // awkard information at the unsuspended later.
                    QueueEvent(row, column, 1, 1, SheetDataModelEventType.CellsUpdated, null, EventSource.Model);
                }
                else
                {
                    base.FireChanged(row, column);
                }
            }
        }

        /// <summary>
        /// When queuing a SheetGroupDataModelEventArgs, the footer is kept as the event source, so
        /// the flush raises it again as a footer event.
        /// </summary>
        protected override void OnChanged(SheetDataModelEventArgs e)
        {
            if (!this.m_isRecoveringGroupState)
            {
                if (this.m_suspendRefreshContentChangedEvent)
                {
                    // Pick up the delayed events until not only to prevent sending
                    // awkard information at the unsuspended later.
                    if (e is SheetGroupDataModelEventArgs)
                    {
                        QueueEvent(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type, ((SheetGroupDataModelEventArgs)e).GroupFooter, EventSource.Footer);
                    }
                    else
                    {
                        QueueEvent(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type, null, EventSource.Model);
                    }
                }
                else
                {
                    base.OnChanged(e);
                }
            }
        }

        [NonSerialized] private bool m_suspendRefreshContentChangedEvent;
        /// <summary>
        /// Only a change to false flushes. m_suspended stops a nested flush if a handler toggles
        /// the property again during delivery.
        /// </summary>
        internal bool SuspendFireChanged
        {
            get
            {
                return this.m_suspendRefreshContentChangedEvent;
            }
            set
            {
                if (this.m_suspendRefreshContentChangedEvent != value)
                {
                    this.m_suspendRefreshContentChangedEvent = value;
                    if (value == false && this.m_suspended == false)
                    {
                        this.m_suspended = true;
                        try
                        {
                            this.FlushPendingEvents();
                        }
                        finally
                        {
                            this.m_suspended = false;
                        }
                    }
                }
            }
        }

        [NonSerialized] private bool m_suspended;
        /// <summary>
        /// Delivers one event per type, each with its merged range and the source of the first
        /// event of that type. The order follows the dictionary's enumeration.
        /// </summary>
        private void FlushPendingEvents()
        {
            if (m_pendingEvents != null)
            {
                foreach (KeyValuePair<SheetDataModelEventType, PendingEvent> arg in m_pendingEvents)
                {
                    RaiseChangedFrom(arg.Value.range.Row, arg.Value.range.Column,
                        arg.Value.range.RowCount, arg.Value.range.ColumnCount, arg.Key, arg.Value.source, arg.Value.sourceKind);
                }

                m_pendingEvents.Clear();
            }
        }
        /// <summary>
        /// Events of the same type are merged into one entry through CellRange.Union, and the
        /// source and source kind of the first event of that type are kept. Each type keeps its own
        /// entry.
        /// </summary>
        private void QueueEvent(int row, int column, int rowCount, int columnCount,
            SheetDataModelEventType type, object groupFooter, EventSource val)
        {
            // m_pendingEvents is not serialized, so it is null after binary deserialization.
            if (this.m_pendingEvents == null)
            {
                this.m_pendingEvents = new Dictionary<SheetDataModelEventType, PendingEvent>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);
            }
            // Handle special case
            if (this.m_pendingEvents.ContainsKey(type))
            {
                // Merged the operation type
                this.m_pendingEvents[type].range.Union(
                        new CellRange(row, column, rowCount, columnCount));
            }
            else
            {
                this.m_pendingEvents.Add(type,
                        new PendingEvent
                        {
                            range = new CellRange(row, column, rowCount, columnCount),
                            source = groupFooter,
                            sourceKind = val
                        });
            }
        }
        /// <summary>
        /// Returns the new groups to open below the deepest group shared with the previous row.
        /// groups lists g's ancestors from the top down to g, so top becomes the entry at position
        /// hLevel-1, and level 0 starts a new chain. count is top's depth plus one, and one group
        /// is made for each remaining key. With three keys and hLevel 2, top is the second-level
        /// group, count is 2, and one group is made for the third key.
        /// </summary>
        private Group[] CreateGroups(SortInfo[] groupSortInfo, int val, int hLevel, Group g)
        {
            List<Group> groups = new List<Group>();
            if (g != null)
            {
                groups.Add(g);
            }

            Group parent = g;
            while (parent != null && parent.Parent != null)
            {
                parent = parent.Parent;
                groups.Insert(0, parent);

            }

            Group top = parent;

            if (hLevel == 0)
                top = null;
            else if (hLevel > 1)
                top = groups[hLevel - 1];

            if (top == null)
            {
                Group[] groupRows = new Group[groupSortInfo.Length];
                for (int i = 0; i < groupSortInfo.Length; i++)
                {
                    groupRows[i] = new Group(this, top, groupSortInfo[i].Index, groupSortInfo[i].Ascending);
                    top = groupRows[i];
                }
                return groupRows;
            }
            else
            {
                parent = top;
                int count = 0;
                while (parent != null)
                {
                    parent = parent.Parent;
                    count++;
                }
                Group[] groupRows = new Group[groupSortInfo.Length - count];
                for (int i = count; i < groupSortInfo.Length; i++)
                {
                    groupRows[i - count] = new Group(this, top, groupSortInfo[i].Index, groupSortInfo[i].Ascending);
                    top = groupRows[i - count];
                }
                return groupRows;
            }
        }
        /// <summary>
        /// Sorts an identity array [0..n-1] of target rows. Array.Sort is not stable, so rows with
        /// equal keys need not keep their target order.
        /// </summary>
        private int[] GetSortedRowIndices(SortInfo[] sortInfo, System.Collections.IComparer comparer)
        {
            int dataModelRowCount = this.m_dataModel.RowCount;
            // Allocate memory for the count retrieved.
            int[] rows = new int[dataModelRowCount];
            for (int i = 0; i < dataModelRowCount; i++) // Build the array to be sorted.
                rows[i] = i;
            System.Array.Sort(rows, 0, dataModelRowCount, comparer);
            return rows;
        }
        /// <summary>
        /// Every entry of the group's Rows must be a boxed int, or the cast throws.
        /// </summary>
        private int[] GetSortedGroupRows(SortInfo[] sortInfo, System.Collections.IComparer comparer, Group rows)
        {
            // Allocate memory for the count retrieved.
            int dataModelRowCount = rows.Rows.Count;
            int[] arr = new int[dataModelRowCount];
            for (int i = 0; i < dataModelRowCount; i++) // Build the array to be sorted.
                arr[i] = (int)rows.Rows[i];
            System.Array.Sort(arr, 0, dataModelRowCount, comparer);
            return arr;
        }

        /// <summary>
        /// Counts header, data and footer entries. The setter ignores the value because the count
        /// follows the grouping.
        /// </summary>
        public override int RowCount
        {
            get
            {
                return visibleRows.Count;
            }

            set
            {
            }
        }
       
        /// <summary>
        /// Header and footer rows report every column in turn, so column 2 gives 3, up to the last
        /// column. Data rows ask the target's optimized enumeration using the target row. Otherwise
        /// the base implementation is used with the visible row.
        /// </summary>
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            if (RowCount == 0)
                return -1;

            int n = GetIndex(row);

            if (n < 0)
            {
                if (column >= -1 && column < ColumnCount - 1)
                    return column + 1;
                else
                    return -1;
            }
            else
            {
                IOptimizedEnumerationSupport2 opt = m_dataModel as IOptimizedEnumerationSupport2;
                if (opt != null)
                    return opt.NextNonEmptyColumnInRow(n, column);
                else
                    return base.NextNonEmptyColumnInRow(row, column);
            }
        }

        /// <summary>
        /// Scans forward from the row after the given one, and any value below -1 starts at row 0.
        /// Headers and footers always count as used.
        /// </summary>
        public override int NextNonEmptyRow(int row)
        {
            var rVal = -1;
            var rowCount = RowCount;

            row = row < -1 ? -1 : row;
            row++;

            for (; row < rowCount; row++)
                if (IsRowUsed(row))
                {
                    rVal = row;
                    break;
                }

            return rVal;
        }

        /// <summary>
        /// Every column counts as non-empty, because headers and footers report all columns.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get { return ColumnCount; }
        }
        /// <summary>
        /// Scans back from the last visible row. Because headers and footers count as used, a
        /// trailing header or footer makes every row count.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                var lastRow = RowCount - 1;
                while (lastRow >= 0 && !IsRowUsed(lastRow))
                    --lastRow;
                
                return lastRow + 1;
            }
        }

        /// <summary>
        /// Header (-1) and footer (-2) rows count as used. Other rows are checked against the
        /// target by target index, and out-of-range rows pass through unchanged.
        /// </summary>
        public override bool IsRowUsed(int row)
        {
            var index = GetIndex(row);
							
            if (index < 0) 
                return true;

            return m_dataModel.IsRowUsed(index);
        }
	
        /// <summary>
        /// Columns come from the target, and the setter ignores the value.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                return m_dataModel.ColumnCount;
            }
            set
            {
            }
        }

        /// <summary>
        /// Header and footer rows are never editable.
        /// </summary>
        public override bool IsEditable(int row, int col)
        {
            int subrow = GetIndex(row);
            if (subrow < 0)
                return false;
            return m_dataModel.IsEditable(subrow, col);
        }

        /// <summary>
        /// Headers and footers count as used, so a grouped model is not empty even when every data
        /// row is.
        /// </summary>
        public override bool IsEmpty()
        {
            return this.NonEmptyRowCount == 0;
        }
        /// <summary>
        /// A header with Text set returns that text. Otherwise it builds a caption from the group's
        /// column name and the value of its first data row, reached through first children, such as
        /// City: Boston. The caption is the same for every column. A footer row reads row
        /// entry.depth of its footer model, or an empty string when the footer's group has no rows.
        /// </summary>
        public override object GetValue(int row, int col)
        {
            int subrow = GetIndex(row);

            if (subrow < 0)
            {
                if (subrow == -1)
                {
                    var group = GetGroup(row);
                    if (group.Text == null)
                    {
                        Group g = group;
                        while (g != null && g.Rows.Count > 0)
                        {
                            if (g.Rows[0] is Group)
                            {
                                g = g.Rows[0] as Group;
                            }
                            else if (g.Rows[0] is int)
                            {
                                subrow = (int)g.Rows[0];
                                break;
                            }
                            else
                            {
                                // Reached only when a group holds something other than groups and
                                // row indices.
                                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidGroupState"));
                            }
                        }
                        if (subrow >= 0)
                        {
                            // For a target without IDataSourceSupport, GetColumnName returns an
                            // empty string rather than null, so the caption starts with ': '.
                            string name = GetColumnName(group.Column);
                            if (name == null)
                                name = group.Column.ToString();
                            return name + ": " + m_dataModel.GetValue(subrow, group.Column)?.ToString();
                        }
                    }
                    else
                    {
                        return group.Text;
                    }
                }
                else if (subrow == -2)  //Group Footer
                {
                    var entry = GetGroupFooterRow(row);
                    GroupFooter g = entry.footer;
                    if (g.Group != null && g.Group.Rows.Count > 0)
                        return g.DataModel.GetValue(entry.depth, col);
                    else
                        return "";
                }
            }
            return m_dataModel.GetValue(subrow, col);
        }

        /// <summary>
        /// Uses a public GetDataColumnCaption(int) on the target's runtime type when it returns a
        /// string, found by reflection on each call. Otherwise it uses the data column name.
        /// </summary>
        public string GetColumnName(int column)
        {
            if (this.m_dataModel is IDataSourceSupport)
            {
                System.Reflection.MethodInfo mi = m_dataModel.GetType().GetMethod("GetDataColumnCaption", new Type[] { typeof(int) });
                if (mi != null)
                {
                    object ret = mi.Invoke(this.m_dataModel, new object[] { column });
                    if (ret is string)
                        return (string)ret;
                }
                return ((IDataSourceSupport)this.m_dataModel).GetDataColumnName(column);
            }
            return String.Empty;
        }
        /// <summary>
        /// Not serialized, so handlers are lost in binary serialization.
        /// </summary>
        [field: NonSerialized]
        internal event EventHandler GroupingStarting;
        private void OnGroupingStarting(EventArgs e)
        {
            if (this.GroupingStarting != null)
            {
                this.GroupingStarting(this, e);
            }
        }

        /// <summary>
        /// Data rows write to the target, whose change event comes back through OnTargetChanged and
        /// may regroup if a key column changed. Footer rows write to their footer model at the
        /// entry's row, and header rows are ignored.
        /// </summary>
        public override void SetValue(int row, int col, object value)
        {
            int subrow = GetIndex(row);
            if (0 <= subrow && subrow < this.RowCount && 0 <= col && col < ColumnCount)
            {
                m_dataModel.SetValue(subrow, col, value);
            }

            if (subrow == -2)   //Group Footer
            {
                int subrow1 = ((GroupFooterEntry)visibleRows[row]).depth;
                ((GroupFooterEntry)visibleRows[row]).footer.DataModel.SetValue(subrow1, col, value);
            }
        }
        /// <summary>
        /// Counts the group itself plus either the count for its first child group only or, for a
        /// leaf, its data rows. A group whose first subgroup holds 3 rows gives 1 + (1 + 3) = 5. An
        /// empty group gives 0.
        /// </summary>
        internal int CountGroupNodes(Group group)
        {
            if (group.Rows == null || group.Rows.Count == 0)
                return 0;

            int rows = 1;           // count this group
            Group g = group.Rows[0] as Group;
            if (g != null)
                rows += CountGroupNodes(g);
            else
                rows += group.Rows.Count;
            return rows;
        }

        /// <summary>
        /// Returns the visible position of a target row. ArrayList.IndexOf compares with Equals, so
        /// only boxed int entries can match, never headers or footers. It returns -1 when no entry
        /// matches or when row is outside 0..RowCount-1.
        /// </summary>
        public int GetModelIndexFromTargetIndex(int row)
        {
            if (this.visibleRows.Count > 0 && row >= 0 && row < this.visibleRows.Count)
            {
                return this.visibleRows.IndexOf(row);
            }
            return -1;
        }
        /// <summary>
        /// An empty visibleRows or an out-of-range row returns the row unchanged. A data entry
        /// returns its target index, a footer returns -2 and a header returns -1.
        /// </summary>
        public int GetIndex(int row)
        {
            if (this.visibleRows == null || this.visibleRows.Count == 0) return row;

            if (0 <= row && row < this.visibleRows.Count)
            {
                if(visibleRows[row] is int)
                {
                    return (int)visibleRows[row];
                }
                else if (visibleRows[row] is GroupFooterEntry)
                {
                    return -2;
                }
                return -1;
            }
            return row;
        }

        /// <summary>
        /// Returns the live list, not a copy, so the next regroup clears and refills it.
        /// </summary>
        public System.Collections.ArrayList Groups
        {
            get
            {
                return m_groups;
            }
        }
        /// <summary>
        /// Header and footer rows pass -1 or -2 to the target.
        /// </summary>
        public System.ComponentModel.IEditableObject GetItem(int row)
        {
            if (this.m_dataModel is IEditableObjectSupport)
            {
                int actualRow = GetIndex(row);
                return ((IEditableObjectSupport)this.m_dataModel).GetItem(actualRow);
            }
            return null;
        }

        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The getter keys every header by BuildGroupKey with m_useLookup off, so keys ignore
        /// pending edits; duplicate keys keep the first group, and without keys the table is empty.
        /// The setter copies the pairs into m_cachedGroups for the next regroup. A key that is not
        /// a string, or a value that is not a Group, clears the whole copy.
        /// </summary>
        internal System.Collections.Hashtable CacheGroups
        {
            get
            {
                System.Collections.Hashtable cachedGroupState = new System.Collections.Hashtable();
                if (this.m_sortInfo != null
                    && this.m_sortInfo.Length != 0)
                {
                    m_useLookup = false;
                    foreach (object obj1 in visibleRows)
                    {
                        Group g = obj1 as Group;
                        if (g != null)
                        {
                            string gk1 = BuildGroupKey(g);
                            if (gk1 != null && cachedGroupState.Contains(gk1) == false)
                            {
                                cachedGroupState.Add(gk1, g);
                            }
                        }
                    }
                    m_useLookup = true;
                }
                return cachedGroupState;
            }
            set
            {
                this.m_cachedGroups = new System.Collections.Hashtable();
                if (value != null)
                {
                    try
                    {
                        foreach (string key in value.Keys)
                        {
                            this.m_cachedGroups.Add(key, (Group)value[key]);
                        }
                    }
                    catch
                    {
                        this.m_cachedGroups.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Writes the target model along with the grouping state.
        /// </summary>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            return SerializeState(w,true);
        }

        /// <summary>
        /// Writes, in order: target (only when immediately is true), sortInfo, groupSortInfo,
        /// groupComparer and groupingPolicy. groupFooterVisible is written only when true. Then
        /// comes a groups element of key and group pairs, one per distinct key. m_lookup is cleared
        /// first so keys come from first rows. Footer aggregate expressions are backed up before
        /// the groups are written and restored on the same groups afterwards.
        /// </summary>
        internal bool SerializeState(System.Xml.XmlTextWriter writer,bool immediately)
        {
            if (immediately)
                Serializer.SerializeObject(m_dataModel, @"target", writer);
            Serializer.SerializeObject(m_sortInfo, @"sortInfo", writer);
            Serializer.SerializeObject(m_groupSortInfo, "groupSortInfo", writer);
            Serializer.SerializeObject(m_groupComparer, @"groupComparer", writer);
            Serializer.SerializeEnum(m_groupingPolicy, "groupingPolicy", writer);
            if (m_groupFooterVisible)
                Serializer.SerializeObject(m_groupFooterVisible, "groupFooterVisible", writer);

            Hashtable hashGrp = new Hashtable();
            if (this.m_lookup != null) this.m_lookup.Clear();
            foreach (object obj1 in visibleRows)
            {
                Group g = obj1 as Group;
                if (g != null)
                {
                    string gk1 = BuildGroupKey(g);
                    if (gk1 != null && hashGrp.Contains(gk1) == false)
                    {

                        if (g.GroupFooter != null)
                        {
                            ((AggregationDataModel)g.GroupFooter.DataModel).BackupAggregateExpressions(-1, -1, -1, -1);
                        }
                        hashGrp.Add(gk1, g);
                    }
                }
            }

            if (hashGrp.Count > 0)
            {
                writer.WriteStartElement("groups");
                foreach (string key in hashGrp.Keys)
                {
                    Serializer.SerializeObject(key, "key", writer);
                    object obj = hashGrp[key];
                    Serializer.SerializeObject(obj, "group", writer);
                }
                writer.WriteEndElement();
            }
            if (hashGrp.Count > 0)
            {
                ArrayList arrGrp = new ArrayList(hashGrp.Values);
                for (int j = 0; j < arrGrp.Count; j++)
                {
                    Group tmpGrp = (Group)arrGrp[j];
                    if (tmpGrp.GroupFooter != null)
                    {
                        ((AggregationDataModel)tmpGrp.GroupFooter.DataModel).RestoreAggregateExpressions(-1, -1, -1, -1);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads elements in any order until the target, sortInfo, groupComparer and group states
        /// have all been seen or the input ends. The sub-deserializers leave the reader on the
        /// following node, so readNext is false after them. The states come either from a groups
        /// element of key and group pairs or from a serialized rowstates Hashtable.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool modelLoaded = false;
            bool sortInfoLoaded = false;
            bool comparerLoaded = false;
            bool stateLoaded = false;

            Hashtable cachedGroupState = new Hashtable();

            bool readNext = true;
            do
            {
                if (readNext)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    readNext = true;
                }
                r.MoveToElement();
                if (r.LocalName == "target")
                {
                    var flag = false;
                    
                    // When the reader is a RalraNoXmlNodeReader carrying a worksheet, the target
                    // is built with a WorksheetModelInjector for that worksheet. Otherwise a plain
                    // instance is deserialized.
                    if (r is RalraNoXmlNodeReader)
                    {
                        //This model can be child sheet of Worksheet or Worksheet.
                        RalraNoXmlNodeReader xmlr = r as RalraNoXmlNodeReader;
                        global::SpreadWorksheet2 worksheet = xmlr.GetContextData("worksheet") as global::SpreadWorksheet2;
                        if (worksheet != null)
                        {
                            m_dataModel = Serializer.CreateObjectInstanceAndDeserialize(
                                 r,
                                 typeof(ISheetDataModel),
                                 typeof(ISerializeSupport),
                                 System.Reflection.Assembly.GetExecutingAssembly(),
                                 null,
                                 new WorksheetModelInjector(worksheet)
                                ) as ISheetDataModel;

                            flag = true;
                        }
                    }

                    if (!flag)
                    {
                        m_dataModel = Serializer.CreateObjectInstanceAndDeserialize(
                            r,
                            typeof(ISheetDataModel)
                            ) as ISheetDataModel;
                    }

                    modelLoaded = true;
                    readNext = false;
                }// "target" if
                else if (r.LocalName == "sortInfo")
                {
                    m_sortInfo = Serializer.CreateObjectInstanceAndDeserialize(
                                        r,
                                        typeof(SortInfo[])
                                        ) as SortInfo[];
                    sortInfoLoaded = true;
                    readNext = false;
                }// "sortInfo" if
                else if (r.LocalName == "groupSortInfo")
                {
                    m_groupSortInfo = Serializer.CreateObjectInstanceAndDeserialize(
                                        r,
                                        typeof(SortInfo[])
                                        ) as SortInfo[];
                    readNext = false;
                }// "groupSortInfo" if
                else if (r.LocalName == "groupComparer")
                {
                    this.m_groupComparer = Serializer.CreateObjectInstanceAndDeserialize(
                                              r,
                                              typeof(System.Collections.IComparer)
                                              ) as System.Collections.IComparer;
                    comparerLoaded = true;
                    readNext = false;
                }// "groupComparer" if
                else if (r.LocalName == "groupFooterVisible")
                {
                    // Presence alone means true, because SerializeState writes this element only
                    // when footers are visible. The value node is skipped.
                    m_groupFooterVisible = true;
                    readNext = false;
                    r.Read();
                }// "GroupFooterVisible" if
                else if (r.LocalName == "groups")
                {
                    // Key text is collected while inside a key element and paired with the next
                    // group element. A repeated key makes Hashtable.Add throw ArgumentException.
                    cachedGroupState = new Hashtable();
                    bool key = false;
                    Group value = null;
                    string skey = "";
                    bool readNextInGroups = true;
                    while (true)
                    {
                        if (readNextInGroups)
                        {
                            if (!r.Read())
                                break;
                        }
                        else
                        {
                            readNextInGroups = true;
                        }
                        if (r.LocalName.Equals("groups") &&
                            r.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            break;
                        }

                        switch (r.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                if (r.LocalName.Equals("key"))
                                    key = true;
                                else if (r.LocalName.Equals("group"))
                                {
                                    value = Serializer.CreateObjectInstanceAndDeserialize(
                                                r,
                                                typeof(Group)
                                                ) as Group;
                                    cachedGroupState.Add(skey, value);
                                    readNextInGroups = false;
                                }
                                break;
                            case System.Xml.XmlNodeType.Text:
                                if (key)
                                    skey = r.Value;
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                {
                                    if (r.LocalName.Equals("key"))
                                        key = false;
                                }
                                break;
                        }
                    }
                    stateLoaded = true;
                }
                else if (r.LocalName == "rowstates")
                {
                    cachedGroupState = Serializer.CreateObjectInstanceAndDeserialize(
                                                r,
                                                typeof(Hashtable)
                                                ) as Hashtable;
                    stateLoaded = true;
                }// "RowStates" if
                else if (r.LocalName == "groupingPolicy")
                {
                    // The enum text follows the element. Without a text node the policy keeps its
                    // current value.
                    r.Read();
                    if (r.NodeType == System.Xml.XmlNodeType.Text)
                    {
                        m_groupingPolicy = (GroupingPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(GroupingPolicy));
                        r.Read();
                    }
                }
            }
            while (!(modelLoaded && sortInfoLoaded && comparerLoaded && stateLoaded));
            // Subscribes again without doubling, then regroups and restores the read states with
            // footers hidden. Setting GroupFooterVisible back to true regroups again through
            // OnTargetChanged. Because the key array is unchanged, the restored states carry over
            // by key, and a final ModelUpdated is raised.
            if (this.m_dataModel != null)
            {
                this.m_dataModel.Changed -= new SheetDataModelEventHandler(OnTargetChanged);
                this.m_dataModel.Changed += new SheetDataModelEventHandler(OnTargetChanged);
                // Turn off the footer to grouping
                bool vis = this.GroupFooterVisible;
                this.GroupFooterVisible = false;
                try
                {
                    this.Group(this.m_sortInfo, this.m_groupComparer);
                    RestoreGroupStates(cachedGroupState);
                }
                finally
                {
                    // Turn the footer to grouping
                    GroupFooterVisible = vis;
                }
                if (GroupFooterVisible)
                    RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
            return true;
        }

        /// <summary>
        /// Data rows read the target, footer rows read their footer model at the entry's row, and
        /// headers return null.
        /// </summary>
        public override string GetNote(int row, int column)
        {
            int subrow = GetIndex(row);

            if (0 <= subrow && subrow < RowCount && 0 <= column && column < ColumnCount)
                return m_dataModel.GetNote(subrow, column);

            if (subrow == -2)   //Group Footer
                return ((GroupFooterEntry)visibleRows[row]).footer.DataModel.GetNote(((GroupFooterEntry)visibleRows[row]).depth, column);

            return null;
        }

        /// <summary>
        /// The target write runs with OnTargetChanged turned off, so the target's echo is ignored
        /// and one CellsUpdated is raised at the visible row instead. An unchanged note raises
        /// nothing. Footer notes are written to the footer model without a comparison.
        /// </summary>
        public override void SetNote(int row, int column, string value)
        {
            int subrow = GetIndex(row);

            if (0 <= subrow && subrow < RowCount && 0 <= column && column < ColumnCount)
            {
                string oldnote = m_dataModel.GetNote(subrow, column);
                if (oldnote != value)
                {
                    bool changing = this.m_disableRefreshModelChangeEventHandler;
                    this.m_disableRefreshModelChangeEventHandler = true;
                    try
                    {
                        m_dataModel.SetNote(subrow, column, value);
                    }
                    finally
                    {
                        this.m_disableRefreshModelChangeEventHandler = changing;
                    }
                    this.FireChanged(row, column);
                }
            }

            if (subrow == -2)   //Group Footer
                ((GroupFooterEntry)visibleRows[row]).footer.DataModel.SetNote(((GroupFooterEntry)visibleRows[row]).depth, column, value);
        }

        public override object GetTag(int row, int column)
        {
            int subrow = GetIndex(row);

            if (0 <= subrow && subrow < RowCount && 0 <= column && column < ColumnCount)
                return m_dataModel.GetTag(subrow, column);

            if (subrow == -2)   //Group Footer
                return ((GroupFooterEntry)visibleRows[row]).footer.DataModel.GetTag(((GroupFooterEntry)visibleRows[row]).depth, column);

            return null;
        }

        /// <summary>
        /// A tag counts as changed when it goes from null to a value, or when Equals reports a
        /// difference; null replacing null is skipped. Otherwise it works like SetNote.
        /// </summary>
        public override void SetTag(int row, int column, object value)
        {
            int subrow = GetIndex(row);

            if (0 <= subrow && subrow < RowCount && 0 <= column && column < ColumnCount)
            {
                object oldTag = m_dataModel.GetTag(subrow, column);
                if (oldTag == null && value != null
                    || oldTag != null && !oldTag.Equals(value))
                {
                    bool changing = this.m_disableRefreshModelChangeEventHandler;
                    this.m_disableRefreshModelChangeEventHandler = true;
                    try
                    {
                        m_dataModel.SetTag(subrow, column, value);
                    }
                    finally
                    {
                        this.m_disableRefreshModelChangeEventHandler = changing;
                    }
                    this.FireChanged(row, column);
                }
            }

            if (subrow == -2)   //Group Footer
            {
                int subrow1 = ((GroupFooterEntry)visibleRows[row]).depth;
                ((GroupFooterEntry)visibleRows[row]).footer.DataModel.SetTag(subrow1, column, value);
            }
        }

        /// <summary>
        /// Appends one entry per footer model row at the end, each storing its row number as depth.
        /// </summary>
        private void AppendFooterRows(GroupFooter footer, System.Collections.ArrayList topGroupOrRow)
        {
            for (int i = 0; i < footer.DataModel.RowCount; i++)
            {
                GroupFooterEntry tmp = new GroupFooterEntry(footer, i);
                topGroupOrRow.Add(tmp);
            }
        }
        /// <summary>
        /// Inserts the entries at index and advances index past them, so the caller's position
        /// again points at the entry that was there before.
        /// </summary>
        private void InsertFooterRows(GroupFooter footer, System.Collections.ArrayList topGroupOrRow, ref int index)
        {
            for (int i = 0; i < footer.DataModel.RowCount; i++)
            {
                GroupFooterEntry tmp = new GroupFooterEntry(footer, i);
                // Insert into index position
                topGroupOrRow.Insert(index, tmp);
                index++;
            }
        }
        /// <summary>
        /// Makes target a copy of the template. It takes over the row count, then copies value,
        /// tag, note, aggregation format and aggregation type of every non-empty cell. Custom
        /// aggregations are copied as their formula instead of the type.
        /// </summary>
        private void CopyAggregation(AggregationDataModel target, AggregationDataModel model)
        {
            if (model != null)
            {
                target.RowCount = model.RowCount;
                int row = -1;
                row = model.NextNonEmptyRow(row);
                while (row != -1)
                {
                    int col = -1;
                    col = model.NextNonEmptyColumnInRow(row, col);
                    while (col != -1)
                    {
                        object val = model.GetValue(row, col);
                        target.SetValue(row, col, val);

                        object tag = model.GetTag(row, col);
                        target.SetTag(row, col, tag);

                        string note = model.GetNote(row, col);
                        target.SetNote(row, col, note);

                        string format = model.GetCellAggregationFormat(row, col);
                        target.SetCellAggregationFormat(row, col, format);

                        AggregationType type = model.GetCelAggregationType(row, col);
                        if (type == AggregationType.Custom)
                        {
                            string formula = model.GetFormula(row, col);
                            target.SetFormula(row, col, formula);
                        }
                        else
                        {
                            target.SetCellAggregationType(row, col, type);
                        }
                        col = model.NextNonEmptyColumnInRow(row, col);
                    }
                    row = model.NextNonEmptyRow(row);
                }
            }
        }
        /// <summary>
        /// Walks visibleRows once, keeping a stack of open groups. At each header, stacked groups
        /// that are not its ancestors have ended, so their footer rows go just before the header,
        /// innermost first. For example, [A, A1, r0, A2, r1, B, B1, r2] becomes [A, A1, r0, F(A1),
        /// A2, r1, F(A2), F(A), B, B1, r2, F(B1), F(B)], with the last two added after the loop.
        /// </summary>
        private void AddGroupFooters(System.Collections.ArrayList topGroupOrRow)
        {
            if (topGroupOrRow == null || topGroupOrRow.Count <= 0)
                return;

            if (this.GroupFooterVisible == false)
            {                
                return;
            }           

            #region  " T | O | P   to   B | O | T | T | O | M "
            System.Collections.Stack stack = new System.Collections.Stack();

            //For performance 'O'(n)            
            int level = 0;
            // level is the position of the first sort key whose column equals firstSortColumn or
            // lastSortColumn, or the number of keys when none does. Groups whose GetDepth() is at
            // least level get a new footer instead of their existing one.
            if(rebuildFooters)
            {
                if (m_sortInfo != null && m_sortInfo.Length != 0)
                {
                    level = m_sortInfo.Length;
                    for (int i = 0; i < m_sortInfo.Length; i++)
                    {
                        SortInfo si = m_sortInfo[i];
                        if (si.Index == lastSortColumn ||
                            si.Index == firstSortColumn)
                        {
                            level = i;
                            break;
                        }
                    }
                }               
            }

            for (int i = 0; i < topGroupOrRow.Count; i++)
            {
                Group thisg = topGroupOrRow[i] as Group;
                //When previous Group in Top or Bottom, It can not add Group Footer
                // We assume That correct Group structure is like a
                //("Top Group" "Group" "Group" "Group" ...("Block Group" "Row" "Row"...)("Block Group" "Row" "Row".)"Bottom Group")
                // And we find to pop the before nodes in stack when grouping is finised.
                if (thisg != null)    
                {
                    // Nothing is removed from the stack at the first entry or when the stack is
                    // empty.
                    if (i != 0 && stack.Count > 0)
                    {
                        while (stack.Count > 0)
                        {
                            Group topg = (Group)stack.Pop();
                            if (this.IsDescendantOf(thisg, topg))
                            {
                                stack.Push(topg);
                                break;
                            }

                            bool isNew = false;

                            GroupFooter footer = topg.GroupFooter;
                            if (this.rebuildFooters && topg.GetDepth() >= level)
                            {
                                footer = new GroupFooter(topg);
                                isNew = true;
                            }

                            // A group without a footer gets a new one here.
                            if (footer == null)
                            {
                                footer = new GroupFooter(topg);
                                isNew = true;
                            }

                            // The footer template is looked up by the group's column, translated
                            // through columnMap when a mapping exists.
                            int tmpcol = topg.Column;
                            if (this.columnMap.Contains(tmpcol))
                                tmpcol = (int)this.columnMap[tmpcol];

                            // A group whose column has a template always gets a new footer filled
                            // from it, replacing an existing or restored one. Its rows are
                            // inserted when the copy left the footer's row count unchanged.
                            if (this.m_collection != null && this.m_collection.Contains(tmpcol))
                            {
                                if (isNew == false)
                                { // if isNew is false, then guarantee there is not Group Footer cached and models are changed.       
                                    footer = new GroupFooter(topg);
                                }
                                int cnt = footer.DataModel.RowCount;
                                DefaultGroupFooter tmp = this.m_collection[tmpcol];
                                AggregationDataModel source = tmp.DataModel as AggregationDataModel;
                                AggregationDataModel target = footer.DataModel as AggregationDataModel;

                                CopyAggregation(target, source);

                                if (cnt == footer.DataModel.RowCount)
                                {
                                    this.InsertFooterRows(footer, topGroupOrRow, ref i);
                                }
                                else
                                {
                                    i += footer.DataModel.RowCount;
                                }
                            }
                            else
                            {
                                // Without a template, the existing or new footer is inserted as it
                                // is.
                                this.InsertFooterRows(footer, topGroupOrRow, ref i);
                            }
                        }
                    }
                    
                    // The current header becomes the innermost open group.
                    stack.Push(thisg);
                }             
            }

            // residue footer
            while (stack.Count > 0)
            {
                // Groups still open at the end of the list close innermost first, so their footers
                // are appended in that order. The same template and rebuild rules apply.
                Group topg = (Group)stack.Pop();
                GroupFooter footer = topg.GroupFooter;
                bool isNew = false;
                if (this.rebuildFooters && topg.GetDepth() >= level)
                {
                    footer = new GroupFooter(topg);
                    isNew = true;
                }

                if (footer == null)
                {                   
                    footer = new GroupFooter(topg);
                    isNew = true;
                }

                int tmpcol = topg.Column;
                if (this.columnMap.Contains(tmpcol))
                    tmpcol = (int)this.columnMap[tmpcol];

                if (this.m_collection != null && this.m_collection.Contains(tmpcol))
                {
                    if (isNew == false)
                    {// if isNew is false, then guarantee there is not Group Footer cached and models are changed.       
                        footer = new GroupFooter(topg);
                    }

                    int cnt = footer.DataModel.RowCount;

                    DefaultGroupFooter tmp = m_collection[tmpcol];
                    AggregationDataModel source = tmp.DataModel as AggregationDataModel;
                    AggregationDataModel target = footer.DataModel as AggregationDataModel;

                    CopyAggregation(target, source);

                    if (cnt == footer.DataModel.RowCount)
                    {
                        this.AppendFooterRows(footer, topGroupOrRow);
                    }

                }
                else
                {
                    this.AppendFooterRows(footer, topGroupOrRow);
                }
            }
            #endregion

            // rebuildFooters applies to one call only.
            this.rebuildFooters = false;
        }
        
        //---------------------------------------------------------------------
        #region "Footer change handling"
        //Event footer Handler
        private void OnFooterChanged(object sender, SheetDataModelEventArgs e)
        {
            // Changes to a footer's rows or model rebuild that footer's entries. Cell edits are
            // passed on as footer events carrying the column but no row.
            if (e.Type == SheetDataModelEventType.RowsAdded
                || e.Type == SheetDataModelEventType.RowsRemoved
                || e.Type == SheetDataModelEventType.ModelUpdated)
            {
                RebuildFooterRows((GroupFooter)sender);
                return;
            }
            if (e.Type == SheetDataModelEventType.CellsUpdated && sender is GroupFooter)
            {
                GroupFooter gr = sender as GroupFooter;
                OnChanged(new SheetGroupDataModelEventArgs(gr, e.Column));//just pass cell event
            }
        }
        /// <summary>
        /// Finds the header of the footer's group, removes its current footer entries and inserts
        /// one entry per footer model row where the group's block ends. The scan starts after the
        /// header plus its number of direct children. It skips data rows and other footers' entries
        /// and stops at the first header outside this group. For a leaf group at 3 with two rows,
        /// it starts at 6, removes the old entry there and inserts the new one before the next
        /// sibling header.
        /// </summary>
        private void RebuildFooterRows(GroupFooter footer)
        {
            if (footer == null)
                return;

            for (int i = 0; i < visibleRows.Count; i++)
            {
                if (IsGroup(i))
                {
                    Group group = (visibleRows[i] as Group);
                    if (group == footer.Group)
                    {
                        int g = i + 1 + group.Rows.Count;
                        Group parent = group.Parent;
                        for (; g < visibleRows.Count; g++)
                        {
                            GroupFooterEntry tmp = visibleRows[g] as GroupFooterEntry;
                            if (tmp != null)
                            {
                                GroupFooter gf = tmp.footer;
                                if (gf.Group == group)
                                {
                                    visibleRows.RemoveAt(g);
                                    g--;
                                }
                            }
                            else
                            {
                                Group gloop = visibleRows[g] as Group;
                                bool isSub = false;
                                bool isParent = false;
                                // Walks up from the header. Reaching this group means the header
                                // is nested inside it. Reaching this group's parent means a
                                // sibling or later group, which ends the block. Data rows are not
                                // headers and never stop the scan.
                                while (gloop != null)
                                {
                                    isParent = true;
                                    gloop = gloop.Parent;
                                    if (gloop == group)
                                    {
                                        isSub = true;
                                        break;
                                    }
                                    //belong to parent
                                    else if (gloop == parent)
                                    {
                                        break;
                                    }
                                }
                                if (isParent && isSub == false)
                                    break;
                            }
                        }

                        // Add these contents to targetgroup
                        for (int j = 0; j < footer.DataModel.RowCount; j++)
                        {
                            GroupFooterEntry tmp = new GroupFooterEntry(footer, j);
                            visibleRows.Insert(g, tmp);
                            g++;
                        }
                        break;
                    }// if (group == footer.Group)
                }//if(IsGroup(i)) 
            }//for(i)

            // Raised even when the group was not found.
            RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        /// <summary>
        /// True only when parent is a proper ancestor of child, so a top-level child is never a
        /// descendant.
        /// </summary>
        private bool IsDescendantOf(Group child, Group parent)
        {
            if (child == null || parent == null || child.Parent == null)
                return false;

            Group topg = child;
            do
            {
                topg = topg.Parent;
                if (parent == topg)
                    return true;
            } while (topg != null);
            return false;
        }

        #endregion



        #region  IGroupFooter interface
        public bool IsGroupFooter(int row)
        {
            return (0 <= row && row < visibleRows.Count && visibleRows[row] is GroupFooterEntry);
        }
        public GroupFooter GetGroupFooter(int row)
        {
            GroupFooterEntry h = GetGroupFooterRow(row);
            if (h != null)
                return h.footer;
            return null;
        }
        /// <summary>
        /// Returns the entry rather than the footer, so callers also get its row in the footer
        /// model.
        /// </summary>
        internal GroupFooterEntry GetGroupFooterRow(int row)
        {
            if (row >= 0 && row < visibleRows.Count)
            {
                GroupFooterEntry foot = visibleRows[row] as GroupFooterEntry;
                if (foot != null)
                {
                    return foot;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Subscribes to the target again without doubling. For every header with a footer, it
        /// links the footer back to its group and to this model's footer handler. Footers are
        /// skipped when there are no top-level groups.
        /// </summary>
        internal void AttachHandlers()
        {
            this.m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnTargetChanged);
            m_dataModel.Changed += new SheetDataModelEventHandler(OnTargetChanged);

            if (this.m_groups.Count > 0)
            {
                for (int i = 0; i < visibleRows.Count; i++)
                {
                    Group g = visibleRows[i] as Group;
                    if (g != null && g.GroupFooter != null)
                    {
                        g.GroupFooter.AttachGroup(g);
                        this.AttachFooter(g.GroupFooter);
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of AttachHandlers. Footers are released through ReleaseModel rather than
        /// unsubscribed.
        /// </summary>
        internal void DetachHandlers()
        {
            this.m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnTargetChanged);
            if (this.m_groups.Count > 0)
            {
                for (int i = 0; i < visibleRows.Count; i++)
                {
                    Group g = visibleRows[i] as Group;
                    if (g != null && g.GroupFooter != null)
                    {
                        g.GroupFooter.ReleaseModel();
                    }
                }
            }
        }

        /// <summary>
        /// Called after binary deserialization to restore the event wiring.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            AttachHandlers();
        }

        [NonSerialized] private MapperUpdatingEventHandler m_mapperUpdating;
        /// <summary>
        /// The accessors are synchronized, so they lock on this instance while the delegate is
        /// combined or removed.
        /// </summary>
        public event MapperUpdatingEventHandler MapperUpdating
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_mapperUpdating += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_mapperUpdating -= value;
            }
        }

        /// <summary>
        /// Called from OnTargetChanged before the model reacts, so listeners see structural target
        /// changes in target coordinates before any regroup.
        /// </summary>
        protected virtual void OnMapperUpdating(MapperUpdatingEventArgs e)
        {
            if (m_mapperUpdating != null)
                m_mapperUpdating(this, e);
        }

        /// <summary>
        /// Only a WorksheetDataModel target takes the worksheet. Each header in visibleRows passes
        /// it on through PropagateWorksheet.
        /// </summary>
        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet wk)
        {
            if (this.m_dataModel is WorksheetDataModel)
            {
                WorksheetDataModel wm = this.m_dataModel as WorksheetDataModel;
                wm.ChangeWorksheet(wk as global::SpreadWorksheet2);
            }
            //Recursive call
            foreach (object o in this.visibleRows)
            {
                Group g = o as Group;
                if (g != null)
                {
                    g.PropagateWorksheet(wk);
                }
            }
        }

        /// <summary>
        /// Returns a new enumerator on each access.
        /// </summary>
        internal NoteEnumerator EnumNotes
        {
            get
            {
                return new NoteEnumerator(this, DefaultSheetDataModel.DataModelEnumeratorType.Notes);
            }
        }

        /// <summary>
        /// Enumerates notes in visible coordinates. Data rows use the target's note enumeration:
        /// EnumNotes for a DefaultSheetDataModel, otherwise the target's own optimized interface if
        /// it has one. Footer rows ask their footer model, and header rows are never used.
        /// </summary>
        internal class NoteEnumerator : IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
        {
            public NoteEnumerator(GroupDataModel model, DefaultSheetDataModel.DataModelEnumeratorType type)
            {
                if (type != DefaultSheetDataModel.DataModelEnumeratorType.Notes)
                    throw new System.NotImplementedException("Currently this class only support enumerate notes.");

                m_model = model;
                m_type = type;

                DefaultSheetDataModel defaultDM = model.m_dataModel as DefaultSheetDataModel;
                if (defaultDM != null)
                {
                    m_inner = defaultDM.EnumNotes;
                }
                else
                {
                    m_inner = model.m_dataModel as IOptimizedEnumerationSupport2;
                }

                // Without an optimized source, rows are checked through the target's IsRowUsed and
                // columns are reported one after another.
                m_isOpt = m_inner != null;
            }

            /// <summary>
            /// Unlike GroupDataModel.IsRowUsed, this treats headers as unused, along with rows
            /// outside the view.
            /// </summary>
            public bool IsRowUsed(int row)
            {
                int rowCount = m_model.RowCount;
                if (rowCount == 0)
                    return false;

                if (0 <= row && row < rowCount)
                {
                    int index = m_model.GetIndex(row);
                    if (0 <= index && index < m_model.m_dataModel.RowCount)
                    {
                        if (!m_isOpt)
                            return m_model.m_dataModel.IsRowUsed(index);
                        else
                            return m_inner.IsRowUsed(index);
                    }
                    // * Model's GroupFooter
                    else if (index == -2)
                    {
                        int r = ((GroupFooterEntry)m_model.visibleRows[row]).depth;
                        return ((GroupFooterEntry)m_model.visibleRows[row]).footer.DataModel.IsRowUsed(r);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Scans forward and skips headers. Values below -1 start at row 0, and -1 means no
            /// used row was found.
            /// </summary>
            public int NextNonEmptyRow(int row)
            {
                int rVal = -1;
                int rowCount = m_model.RowCount;
                if (rowCount == 0)
                    return -1;
                // Indices are checked against the target's row count, so only valid target rows
                // are passed on.
                int decentModelDataRowCount = m_model.m_dataModel.RowCount;

                if (row < -1)
                    row = -1;

                bool rowUsed = false;
                row++;
                for (; row < rowCount; row++)
                {
                    int index = m_model.GetIndex(row);

                    if (0 <= index && index < decentModelDataRowCount)
                    {
                        rowUsed = m_isOpt ? m_inner.IsRowUsed(index) : m_model.m_dataModel.IsRowUsed(index);
                        if (rowUsed)
                            return row;
                    }
                    // * Model's GroupFooter
                    else if (index == -2)
                    {
                        int r = ((GroupFooterEntry)m_model.visibleRows[row]).depth;
                        if (((GroupFooterEntry)m_model.visibleRows[row]).footer.DataModel.IsRowUsed(r))
                            return row;
                    }
                }
                return rVal;
            }

            /// <summary>
            /// Footer rows report each column in turn up to the last target column. Headers and
            /// out-of-range rows report none.
            /// </summary>
            public int NextNonEmptyColumnInRow(int row, int column)
            {
                int rowCount = m_model.RowCount;
                if (rowCount == 0)
                    return -1;
                int decentModelDataRowCount = m_model.m_dataModel.RowCount;

                if (0 <= row && row < rowCount)
                {
                    int index = m_model.GetIndex(row);
                    if (0 <= index && index < decentModelDataRowCount)
                    {
                        if (column >= -1 && column < m_model.m_dataModel.ColumnCount - 1)
                        {
                            // A source without optimized enumeration reports every next column.
                            if (!m_isOpt)
                                return column + 1;
                            return m_inner.NextNonEmptyColumnInRow(index, column);
                        }

                        return -1;
                    }
                    // * Model's GroupFooter
                    else if (index == -2)
                    {
                        if (column >= -1 && column < m_model.m_dataModel.ColumnCount - 1)
                        {
                            return column + 1;
                        }

                        return -1;
                    }
                }
                return -1;
            }

            private GroupDataModel m_model;
            private DefaultSheetDataModel.DataModelEnumeratorType m_type;
            private IOptimizedEnumerationSupport2 m_inner;
            private bool m_isOpt;
        }

        /// <summary>
        /// One queued notification: its merged range plus the source of its first event.
        /// </summary>
        private struct PendingEvent
        {
            public CellRange range;
            public object source;
            public EventSource sourceKind;
        }

        /// <summary>
        /// Decides how a queued event is raised again when flushed.
        /// </summary>
        internal enum EventSource
        {
            Footer = 0,
            Model = 1,
        }

        /// <summary>
        /// Sized to the number of event types, because entries are keyed by type.
        /// </summary>
        [NonSerialized] private Dictionary<SheetDataModelEventType, PendingEvent> m_pendingEvents = new Dictionary<SheetDataModelEventType, PendingEvent>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);
    }
}
