/*
 * Keeps a tree of nested row or column outline groups. Each node holds an index span, an expanded
 * or collapsed state, a parent link and a list of child groups that the insert methods keep in
 * ascending span order. Nodes tied to a WorkSheetRangeGroupModel fetch their parent and children
 * from it on first use, and fetch each only once. The editing methods rewrite the child lists in
 * place to add, delete, regroup, move, insert or remove ranges. Child adds and removes call
 * FireEvent, which clears the cached LayerCount up the ancestor chain and raises GroupInfoChanged
 * on the top node. The tree can be written to and read from nested Group XML elements, and through
 * ISerializable.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class RangeGroupInfo : System.IComparable, System.Runtime.Serialization.ISerializable, ISerializeSupport, System.ICloneable
    {
        /// <summary>
        /// These key names are shared by GetObjectData, the serialization constructor, Serialize
        /// and Deserialize, so a name read on one side must match the name written on the other.
        /// </summary>
        private const string Status = "Status";
        private const string ParentGroup = "ParentGroup";
        private const string Segment = "LineSegment";
        private const string ChildGroupsKey = "ChildGroups";
        private const string Group = "Group";
        private const string StartKey = "Start";
        private const string EndKey = "End";

        internal const int ExpandedValue = 0;
        internal const int CollapsedValue = 1;
        /// <summary>
        /// A LayerCount at or above this value makes ContainsInDeepLayers search the deepest
        /// groups; below it that method returns false.
        /// </summary>
        internal const int DeepLayerThreshold = 7;

        private GroupState m_State;
        private RangeGroupInfo m_ParentGroup;
        private IndexRange m_Segment;
        /// <summary>
        /// Depth given by the model; Level returns it only for model-backed nodes.
        /// </summary>
        private int m_Level;
        private bool m_bIsRow;
        /// <summary>
        /// When non-null, the parent and the children are fetched from this model on first access
        /// instead of being built by the editing methods.
        /// </summary>
        private WorkSheetRangeGroupModel m_GroupModel;
        private bool m_IsParentInit;
        private bool m_IsChildrenInitialized;
        /// <summary>
        /// Child groups in ascending span order; AddChild refuses a child that overlaps or touches
        /// one already here.
        /// </summary>
        private System.Collections.ArrayList m_Children = new System.Collections.ArrayList();

        /// <summary>
        /// -1 means not yet computed; only the top node ever stores a computed value (see
        /// LayerCount).
        /// </summary>
        private int m_LayerCount = -1;

        internal delegate void RangeGroupInfoEventHander(object sender, RangeGroupInfoEventArgs e);

        /// <summary>
        /// FireEvent climbs to the top node before raising this, so only the top node's subscribers
        /// are called, with the changed node as sender.
        /// </summary>
        internal event RangeGroupInfoEventHander GroupInfoChanged;

        public GroupState State
        {
            get
            {
                return m_State;
            }
        }

        internal RangeGroupInfo Parent
        {
            get
            {
                // For a model-backed node the first read asks the model; otherwise this is
                // whatever a constructor or SetParent stored.
                EnsureParent();
                return m_ParentGroup;
            }
        }

        private void EnsureParent()
        {
            if (m_GroupModel != null && !m_IsParentInit)
            {
                // The flag is set before the call, so the model is consulted at most once, even
                // when it returns null.
                m_IsParentInit = true;
                m_ParentGroup = m_GroupModel.GetParentGroup(Start, m_Level, m_bIsRow);
            }
        }

        public RangeGroupInfo GetParent()
        {
            EnsureParent();
            if (m_ParentGroup == null)
            {
                return null;
            }

            // A parent with no parent of its own is the top node, which is hidden from callers: a
            // top-level group reports null, just as the top node does.
            if (m_ParentGroup.Parent == null)
            {
                return null;
            }

            return m_ParentGroup;
        }

        public int Start
        {
            get
            {
                return m_Segment.Start;
            }
        }

        public int End
        {
            get
            {
                return m_Segment.End;
            }
        }

        public int Level
        {
            get
            {
                // Model-backed nodes report the level they were built with; others count hops
                // through m_ParentGroup, e.g. top node 0, a group under it 1, and that group's
                // child 2.
                if (m_GroupModel != null)
                {
                    return m_Level;
                }

                if (m_ParentGroup == null)
                {
                    return 0;
                }

                return m_ParentGroup.Level + 1;
            }
        }

        public RangeGroupInfo[] Children
        {
            get
            {
                // Returns null when there are no children; otherwise it returns a copy, so
                // changing the array does not change the tree.
                EnsureChildren();
                if (m_Children.Count == 0)
                {
                    return null;
                }

                RangeGroupInfo[] children = new RangeGroupInfo[m_Children.Count];
                m_Children.CopyTo(children);
                return children;
            }
        }

        internal System.Collections.ArrayList ChildGroups
        {
            get
            {
                // Unlike Children, this hands out the live list, not a copy; callers insert into
                // it and remove from it directly.
                EnsureChildren();
                return m_Children;
            }
        }

        private void EnsureChildren()
        {
            if (m_GroupModel != null && !m_IsChildrenInitialized)
            {
                // Children load once; after that, every change is made to the loaded list.
                m_IsChildrenInitialized = true;
                m_Children = m_GroupModel.GetChildGroup(Start, End, m_Level, m_bIsRow);
            }
        }

        internal int LayerCount
        {
            get
            {
                // Counts nesting below this node. A non-top node counts itself, so a leaf group
                // gives 1 and a group holding one leaf gives 2. The top node does not count
                // itself, so it gives the deepest chain of groups, or 0 when it has none. Only the
                // top node caches the result; other nodes recompute it on each read.
                if (m_LayerCount == -1)
                {
                    if (IsLeaf())
                    {
                        if (Parent != null)
                        {
                            return 1;
                        }

                        return 0;
                    }

                    int maxLayers = 0;
                    // IsLeaf above has already loaded the children, so m_Children is current here.
                    foreach (RangeGroupInfo child in m_Children)
                    {
                        maxLayers = Math.Max(maxLayers, child.LayerCount);
                    }

                    if (Parent != null)
                    {
                        return maxLayers + 1;
                    }

                    // Cached only on the top node; MarkAsDirty resets the cache whenever FireEvent
                    // reports a child add or remove anywhere below it.
                    m_LayerCount = maxLayers;
                }

                return m_LayerCount;
            }
        }

        private void MarkAsDirty()
        {
            // Every node on the chain is reset, although only the top node holds a cached value.
            m_LayerCount = -1;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int Length
        {
            get
            {
                return m_Segment.Length;
            }
        }

        internal IndexRange LineSegment
        {
            get
            {
                // IndexRange is a reference type (the code edits LineSegment.End through this
                // property), so edits made through the returned object, as in ShiftEndsAfter and
                // ResizeSegment, change this node's span directly.
                return m_Segment;
            }
            set
            {
                m_Segment = value;
            }
        }

        // for change range group deserialization
        private RangeGroupInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Reads the four keys that GetObjectData writes; the model, level and load flags keep
            // their defaults, so this node does no lazy loading and Level counts parents.
            m_State = (GroupState)info.GetValue(Status, typeof(GroupState));
            m_ParentGroup = (RangeGroupInfo)info.GetValue(ParentGroup, typeof(RangeGroupInfo));
            m_Segment = (IndexRange)info.GetValue(Segment, typeof(IndexRange));
            m_Children = (System.Collections.ArrayList)info.GetValue(ChildGroupsKey, typeof(System.Collections.ArrayList));
        }

        /// <summary>
        /// Default Thankfully supplied
        /// </summary>
        public RangeGroupInfo()
        {
            m_Segment = new IndexRange();
        }

        /// <summary>
        /// Default Thankfully supplied with a start and end index and the parent group.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="parent"></param>
        public RangeGroupInfo(int startIndex, int endIndex, RangeGroupInfo parent) :
            this(new IndexRange(startIndex, endIndex), parent)
        {
        }

        /// <summary>
        /// Default Thankfully supplied with a start and end index.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public RangeGroupInfo(int startIndex, int endIndex) :
            this(new IndexRange(startIndex, endIndex))
        {

        }

        internal RangeGroupInfo(IndexRange segment)
        {
            // The IndexRange object is stored as given, not copied, so the caller and this node
            // share it.
            m_Segment = segment;
        }

        internal RangeGroupInfo(IndexRange segment, RangeGroupInfo parent) : this(segment)
        {
            m_ParentGroup = parent;
        }

        internal RangeGroupInfo(IndexRange segment, RangeGroupInfo parent, GroupState state) : this(segment, parent)
        {
            m_State = state;
        }

        internal RangeGroupInfo(WorkSheetRangeGroupModel range, int start, int end, int level, bool bIsRow, bool isCollapsed) :
            this(start, end)
        {
            // The span comes from the chained (start, end) constructor; isCollapsed sets the first
            // state without raising any event.
            m_GroupModel = range;
            m_bIsRow = bIsRow;
            m_Level = level;
            m_State = isCollapsed ? GroupState.Collapsed : GroupState.Expanded;
        }

        private void FireEvent(RangeGroupInfoEventArgs args)
        {
            RangeGroupInfo parent = this;
            // Adding or removing a child changes nesting depth, so the cached LayerCount is
            // cleared on this node and on each ancestor reached through Parent.
            if (args.Type == FarPoint.Win.Spread.RangeGroupInfoEventType.ChildGroupAdd ||
                args.Type == RangeGroupInfoEventType.ChildGroupRemove)
            {
                // Update the children cache and then update the parent
                do
                {
                    parent.MarkAsDirty();
                    parent = parent.Parent;
                } while (parent != null);
            }

            // The event is raised from the top node only, with this node as sender and args naming
            // the group the change was reported for.
            parent = this;
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }

            if (parent.GroupInfoChanged != null)
            {
                parent.GroupInfoChanged(this, args);
            }
        }

        /// <summary>
        /// This method recursively finds the last child in a tree that spans this range.
        /// This is typically only interesting at the root level.
        /// </summary>
        /// <returns></returns>
        internal RangeGroupInfo GetInnermostLastGroup()
        {
            // This is at the parent level or there are no children at this level
            if (IsLeaf())
            {
                return this;
            }

            // The last child does not span this group
            if (((RangeGroupInfo)m_Children[m_Children.Count - 1]).End != End)
            {
                // Example: a top node (0,9) whose last child is (5,9), whose own last child (7,9)
                // is a leaf, returns (7,9); if the last child were (5,8), it would stop and return
                // (0,9).
                return this;
            }

            return ((RangeGroupInfo)m_Children[m_Children.Count - 1]).GetInnermostLastGroup();
        }

        /// <summary>
        /// This method merges together multiple groups being added into a single group.
        /// </summary>
        /// <param name="lineSegment"></param>
        private void Merge(IndexRange lineSegment)
        {
            int startIndex, endIndex;
            // isExpand is true, so child groups that merely touch the new segment are absorbed as
            // well as those that overlap it.
            GetRangeSubset(lineSegment, out startIndex, out endIndex, true);
            // No child touches the line, e.g. children (2,3) and (10,12) with line (6,7) give
            // startIndex 1 and endIndex 0, so the line becomes a plain new child.
            if (startIndex == -1 || endIndex == -1 || startIndex > endIndex)
            {
                RangeGroupInfo rg = new RangeGroupInfo(lineSegment, this, GroupState.Expanded);
                AddChild(rg);
            }
            else
            {
                // The new group shares the first absorbed child's IndexRange object, so SetStart
                // and SetEnd below also change that child, which is removed from the list a few
                // steps later.
                RangeGroupInfo tmpNewRangeGroup = new RangeGroupInfo(((RangeGroupInfo)m_Children[startIndex]).LineSegment, this);

                // Add all of the groupchildren to the new range group
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // The children of every absorbed group become children of the new group, so
                    // one level of nesting under the absorbed groups is folded into it.
                    tmpNewRangeGroup.AddChildren(((RangeGroupInfo)m_Children[i]).ChildGroups);
                }
                tmpNewRangeGroup.SetStart(Math.Min(tmpNewRangeGroup.Start, lineSegment.Start));
                // Example: children (2,3) and (6,8) with line (4,5) give start min(2,4) = 2 and
                // end max(3, 5, 8) = 8, so one group (2,8) holds both groups' children.
                tmpNewRangeGroup.SetEnd(Math.Max(Math.Max(tmpNewRangeGroup.End, lineSegment.End), ((RangeGroupInfo)m_Children[endIndex]).End));

                // Remove all the children from this list the merged group will replace them.
                int size = endIndex - startIndex + 1;
                RangeGroupInfo[] tmpAry = new RangeGroupInfo[size];
                m_Children.CopyTo(startIndex, tmpAry, 0, size);
                // The absorbed groups must be removed before AddChild, because AddChild refuses a
                // child that overlaps or touches one already in the list.
                m_Children.RemoveRange(startIndex, size);
                FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupRemove));

                AddChild(tmpNewRangeGroup);
            }
        }

        private RangeGroupInfo FindChild(int index)
        {
            // Finds the child that covers the single index given.
            return FindChild(new IndexRange(index, index));
        }

        private RangeGroupInfo FindChild(IndexRange line)
        {
            // This linear scan relies on ascending order: it returns the first child whose span
            // IsEncompassing the line, and stops once a child starts after the line ends.
            foreach (RangeGroupInfo r in m_Children)
            {
                if (r.LineSegment.IsEncompassing(line))
                {
                    return r;
                }

                if (r.Start > line.End)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Find the index of range groups that spans this line segment.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        private void GetRangeSubset(IndexRange line, out int startIndex, out int endIndex, bool isExpand)
        {
            startIndex = -1;
            endIndex = -1;
            int index;

            // startIndex is the first child ending at or after line.Start (or one index before it
            // when isExpand is set); endIndex is the last child starting at or before line.End (or
            // one index after it). Both stay -1 when there are no children, and startIndex >
            // endIndex means the line falls in a gap. Reading ChildGroups also loads model-backed
            // children.
            for (index = 0; index < ChildGroups.Count; index++)
            {
                if (line.Start <=
                    (isExpand
                        ? ((RangeGroupInfo)ChildGroups[index]).End + 1
                        : ((RangeGroupInfo)ChildGroups[index]).End))
                {
                    startIndex = index;
                    break;
                }
            }

            for (int i = ChildGroups.Count - 1; i >= 0; i--)
            {
                if (line.End >=
                    (isExpand
                        ? ((RangeGroupInfo)ChildGroups[i]).Start - 1
                        : ((RangeGroupInfo)ChildGroups[i]).Start))
                {
                    endIndex = i;
                    return;
                }
            }
        }

        private void SetChildGroupRangeShift(RangeGroupInfo child, int shift)
        {
            int diff = 0;

            // The offset is Start minus shift, e.g. Start 5 and shift 1 give 4. ShiftSegment
            // applies the same offset to every descendant, so the spacing inside the subtree is
            // kept.
            diff = child.Start - shift;
            child.ShiftSegment(diff);
        }

        /// <summary>
        /// Create new range group for processing delete range
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="children"></param>
        /// <param name="groups"></param>
        private void GenerateNewGroup(int start, int end, int startIndex, int endIndex, System.Collections.ArrayList children, System.Collections.ArrayList groups)
        {
            // The new group has no parent. AddChild reparents the picked children to it while the
            // source list still holds them, until CollapseRange removes the old group.
            RangeGroupInfo tmpNewRangeGroup = new RangeGroupInfo(start, end);
            // An empty index range (startIndex > endIndex, such as endIndex -1) gives a group with
            // no children.
            for (int i = startIndex; i <= endIndex; i++)
            {
                tmpNewRangeGroup.AddChild(children[i]);
            }
            groups.Add(tmpNewRangeGroup);
        }

        private void CreateSplitRangeGroup(int start, int end, int index, System.Collections.ArrayList children, System.Collections.ArrayList groups)
        {
            // Wraps exactly one existing child in a new parentless group; callers pass that
            // child's own Start and End, so the wrapper has the same span.
            RangeGroupInfo tmpNewRangeGroup = new RangeGroupInfo(start, end);
            tmpNewRangeGroup.AddChild(children[index]);
            groups.Add(tmpNewRangeGroup);
        }

        /// <summary>
        /// Create a new group without children.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="groups"></param>
        private void CreateNullRangeGroup(int start, int end, System.Collections.ArrayList groups)
        {
            RangeGroupInfo tmpNewRangeGroup = new RangeGroupInfo(start, end);
            groups.Add(tmpNewRangeGroup);
        }

        /// <summary>
        /// Remove empty group.
        /// </summary>
        /// <param name="groups"></param>
        private void CollapseRange(System.Collections.ArrayList groups)
        {
            // With no pieces the node stays where it is. Otherwise it leaves its parent and
            // AddChildren puts the pieces in its place, in sorted order. Parent must be non-null;
            // DeleteChild returns early for the top node.
            if (groups.Count > 0)
            {
                RangeGroupInfo tmpParentGroup = Parent;
                tmpParentGroup.m_Children.Remove(this);
                FireEvent(new RangeGroupInfoEventArgs(tmpParentGroup, RangeGroupInfoEventType.ChildGroupRemove));
                tmpParentGroup.AddChildren(groups);
            }
        }

        /// <summary>
        /// Delete child range group.
        /// </summary>
        /// <param name="line"></param>
        private void DeleteChild(IndexRange line)
        {
            // The top node is never split.
            if (Parent == null)
            {
                return;
            }
            int startIndex, endIndex;
            // isExpand is false here, so children that only touch the line without sharing an
            // index are not counted.
            GetRangeSubset(line, out startIndex, out endIndex, false);

            System.Collections.ArrayList tmpArr = new System.Collections.ArrayList();
            if (startIndex == -1 || endIndex == -1 || startIndex > endIndex)
            {
                // No child overlaps the line. If the line covers this whole group, the group is
                // removed, and a Collapsed state is passed up to the parent first. Otherwise the
                // group is cut into the part before the line and the part after it.
                if (line.Start <= Start && End <= line.End)
                {
                    RangeGroupInfo tmpParentGroup = Parent;
                    if (m_State == GroupState.Collapsed)
                    {
                        Parent.SetState(GroupState.Collapsed, true);
                    }
                    tmpParentGroup.m_Children.Remove(this);
                    FireEvent(new RangeGroupInfoEventArgs(tmpParentGroup, RangeGroupInfoEventType.ChildGroupRemove));
                }
                else
                {
                    // Before
                    if (line.Start > Start)
                    {
                        // Example: group (0,9) with children (1,2) and (7,8), deleting (4,5),
                        // gives (0,3) holding (1,2) and (6,9) holding (7,8), which then replace
                        // (0,9) in the parent.
                        GenerateNewGroup(Start, line.Start - 1, 0, endIndex, m_Children, tmpArr);
                    }

                    // after
                    if (line.End < End)
                    {
                        if (startIndex >= 0)
                        {
                            GenerateNewGroup(line.End + 1, End, startIndex, m_Children.Count - 1, m_Children, tmpArr);
                        }
                        else
                        {
                            // startIndex -1 means no child ends at or after the line, so the tail
                            // part is an empty group.
                            CreateNullRangeGroup(line.End + 1, End, tmpArr);
                        }
                    }
                    CollapseRange(tmpArr);
                }
                return;
            }

            // The line starts before the first overlapped child. The part before the line keeps
            // the children ahead of that child, and if the line runs past the child's end, the
            // child is wrapped alone in a group of its own span.
            if (line.Start < ((RangeGroupInfo)m_Children[startIndex]).Start)
            {
                if (line.Start > Start)
                {
                    GenerateNewGroup(Start, line.Start - 1, 0, startIndex - 1, m_Children, tmpArr);
                }

                if (line.End > ((RangeGroupInfo)m_Children[startIndex]).End)
                {
                    CreateSplitRangeGroup(((RangeGroupInfo)m_Children[startIndex]).Start, ((RangeGroupInfo)m_Children[startIndex]).End, startIndex, m_Children, tmpArr);
                }

            }
            else
            {
                // The line starts inside the first overlapped child. If it also ends inside that
                // child, nothing changes at this level; otherwise the front part runs to that
                // child's end and keeps it and every child before it.
                if (line.End <= ((RangeGroupInfo)m_Children[startIndex]).End)
                {
                    return;
                }
                GenerateNewGroup(Start, ((RangeGroupInfo)m_Children[startIndex]).End, 0, startIndex, m_Children, tmpArr);
            }

            // Each child lying strictly between the first and the last overlapped one is wrapped
            // alone in a group.
            for (int i = startIndex + 1; i < endIndex; i++)
            {
                CreateSplitRangeGroup(((RangeGroupInfo)m_Children[i]).Start, ((RangeGroupInfo)m_Children[i]).End, i, m_Children, tmpArr);
            }

            // The line runs past the last overlapped child. The part after the line keeps the
            // children that follow, and the last overlapped child is wrapped alone unless it was
            // already handled as the first one.
            if (line.End > ((RangeGroupInfo)m_Children[endIndex]).End)
            {
                if (line.End < End)
                {
                    GenerateNewGroup(line.End + 1, End, endIndex + 1, m_Children.Count - 1, m_Children, tmpArr);
                }

                if (line.Start < ((RangeGroupInfo)m_Children[endIndex]).Start && endIndex > startIndex)
                {
                    CreateSplitRangeGroup(((RangeGroupInfo)m_Children[endIndex]).Start, ((RangeGroupInfo)m_Children[endIndex]).End, endIndex, m_Children, tmpArr);
                }
            }
            else if (line.Start < ((RangeGroupInfo)m_Children[endIndex]).Start)
            {
                // The line ends inside the last overlapped child and starts before it, so the tail
                // part starts at that child and keeps it and every child after it.
                GenerateNewGroup(((RangeGroupInfo)m_Children[endIndex]).Start, End, endIndex, m_Children.Count - 1, m_Children, tmpArr);
            }
            CollapseRange(tmpArr);
        }


        private void SetPath(IndexRange lineSegment, RangeGroupInfo oldParentGroup, RangeGroupInfo currentGroup)
        {
            RangeGroupInfo group = null;

            int beginIndex, endIndex;
            // isExpand is false, so only children that share indices with the line are copied.
            currentGroup.GetRangeSubset(lineSegment, out beginIndex, out endIndex, false);

            if (beginIndex != -1)
            {
                for (int i = beginIndex; i <= endIndex; i++)
                {
                    RangeGroupInfo child = (RangeGroupInfo)currentGroup.ChildGroups[i];
                    IndexRange splitLine = lineSegment.Split(child.LineSegment);
                    // Only a non-null result from Split produces a copy at this level.
                    if (splitLine != null)
                    {
                        // The copy spans just the clipped part and carries over a Collapsed state.
                        // It is placed under the copy of its parent, and the recursion then
                        // repeats one level down with the clipped line; only the new groups are
                        // added to.
                        group = new RangeGroupInfo(splitLine);
                        if (child.State == GroupState.Collapsed)
                        {
                            group.SetState(GroupState.Collapsed, true);
                        }
                        oldParentGroup.AddChild(group);
                        SetPath(splitLine, group, child);
                    }
                }
            }
        }

        internal void ShiftSegment(int shiftBy)
        {
            LineSegment.Shift(shiftBy);
            // Every node in the subtree moves by the same amount; the child list is copied to an
            // array before the recursion.
            RangeGroupInfo[] children = (RangeGroupInfo[])m_Children.ToArray(typeof(RangeGroupInfo));
            foreach (RangeGroupInfo child in children)
            {
                child.ShiftSegment(shiftBy);
            }
        }

        /// <summary>
        /// Compress a single group into its parent if it is identical to its parent's sibling.
        /// Don't traverse into the children grouping as this must be done as a post order traversal.
        /// </summary>
        /// <param name="group"></param>
        private void ChildShift(RangeGroupInfo group)
        {
            // The middle children (indices 1 to Count - 2) go straight in through AddChild; only
            // the first and the last are checked for neighbours.
            for (int i = 1; i < group.ChildGroups.Count - 1; i++)
            {
                this.AddChild(group.ChildGroups[i]);
            }

            if (!group.IsLeaf())
            {
                RangeGroupInfo firstGrouping = (RangeGroupInfo)group.ChildGroups[0];
                // A neighbour is an existing child covering the index just before the first moved
                // child; when only one child is moved, the index just after it is tried as well.
                RangeGroupInfo previousNeighbor = FindChild(firstGrouping.Start - 1);
                bool mergePreviousGrouping = (previousNeighbor != null);
                bool hasSingleGrouping = group.ChildGroups.Count == 1;
                if (!mergePreviousGrouping && hasSingleGrouping)
                {
                    RangeGroupInfo nextNeighbor = FindChild(firstGrouping.End + 1);
                    mergePreviousGrouping = (nextNeighbor != null);
                }

                // AddChild would refuse a child that touches an existing one, so the segment is
                // merged in through AddRangeSegment instead. The moved child's own children are
                // then grafted into the group that now covers the segment, by recursing.
                if (mergePreviousGrouping)
                {
                    // collapse
                    AddRangeSegment(((RangeGroupInfo)group.ChildGroups[0]).LineSegment);
                    RangeGroupInfo r = FindChild(firstGrouping.LineSegment);
                    r.ChildShift(firstGrouping);
                }
                else
                {
                    // With no neighbour, the moved child is added as it is, together with its
                    // subtree.
                    AddChild(firstGrouping);
                }

                if (group.ChildGroups.Count > 1)
                {
                    RangeGroupInfo lastGrouping = (RangeGroupInfo)group.ChildGroups[group.ChildGroups.Count - 1];
                    // The last moved child is handled like the first, but only the index just
                    // after it is checked.
                    RangeGroupInfo nextNeighbor = FindChild(lastGrouping.End + 1);
                    bool mergeNextGrouping = (nextNeighbor != null);
                    if (mergeNextGrouping)
                    {
                        // collapse
                        AddRangeSegment(lastGrouping.LineSegment);
                        RangeGroupInfo r = FindChild(lastGrouping.LineSegment);
                        r.ChildShift(lastGrouping);
                    }
                    else
                    {
                        AddChild(lastGrouping);
                    }
                }
            }
        }

        private void AddLayerPattern(int start, int end)
        {
            // LayerCount is read once before the loop, so DeleteRange runs that many times even as
            // the passes change the tree.
            for (int i = 0, count = LayerCount; i < count; i++)
            {
                DeleteRange(start, end);
            }
        }

        internal void AddChild(object value)
        {
            RangeGroupInfo child = value as RangeGroupInfo;
            if (child == null)
            {
                return;
            }

            // index ends as the last child lying wholly before the new one with at least one index
            // of gap; the scan stops at the first child lying wholly after it with a gap.
            int index = -1;
            for (int i = 0; i < m_Children.Count; i++)
            {
                RangeGroupInfo item = (RangeGroupInfo)m_Children[i];
                if (item.End + 1 < child.Start)
                {
                    index = i;
                }
                else if (child.End + 1 < item.Start)
                {
                    break;
                }
                else
                {
                    // Any other child overlaps or touches the new one, so the new child is dropped
                    // without an event. Example: with (2,3) present, (4,5) is refused because 3 +
                    // 1 is not less than 4, while (5,6) goes after it.
                    return;
                }
            }

            child.SetParent(this);
            if (m_Children.Count == 0)
            {
                m_Children.Add(child);
            }
            else
            {
                // An index of -1 inserts the child at the front.
                m_Children.Insert(index + 1, child);
            }
            FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
        }

        private void AddChildren(System.Collections.ArrayList childs)
        {
            System.Collections.ArrayList ary = new System.Collections.ArrayList(childs.Count);
            ary.AddRange(childs);
            if (ary.Count > 1)
            {
                // The incoming items are sorted by CompareTo, so a single forward pass can merge
                // them into the list that is already ordered. Unlike AddChild, this makes no
                // overlap check.
                ary.Sort();
            }
            int last = 0;
            for (int i = 0, count = ary.Count; i < count; i++)
            {
                RangeGroupInfo child = (RangeGroupInfo)ary[i];
                bool inserted = false;
                // Each scan resumes after the last insertion point, since each later incoming item
                // sorts after the earlier ones.
                for (int j = last, thisCount = m_Children.Count; j < thisCount; j++)
                {
                    if (child.CompareTo(m_Children[j]) < 0)
                    {
                        child.SetParent(this);
                        m_Children.Insert(j, child);
                        FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
                        last = j + 1;
                        inserted = true;
                        break;
                    }
                }

                // Nothing in the list sorts after this item, so it and all remaining items are
                // appended in order.
                if (!inserted)
                {
                    for (int j = i; j < count; j++)
                    {
                        ((RangeGroupInfo)ary[j]).SetParent(this);
                        m_Children.Add(ary[j]);
                        FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
                    }
                    break;
                }
            }
        }

        private void SetParent(RangeGroupInfo parent)
        {
            m_ParentGroup = parent;
        }

        private void SetStart(int start)
        {
            m_Segment.Start = start;
        }

        private void SetEnd(int end)
        {
            m_Segment.End = end;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            System.Collections.ArrayList Layers = new System.Collections.ArrayList();
            Layers.Add(this);
            System.Collections.ArrayList templist;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int index = 0;
            // Breadth-first, one layer per pass; a top node (0,9) with one child (1,3) gives
            // "Layer 1:(0,9),Layer 2:(1,3),". Reading ChildGroups loads every model-backed level.
            while (Layers.Count != 0)
            {
                templist = new System.Collections.ArrayList();
                index++;
                sb.Append("Layer " + index.ToString() + ":");
                foreach (RangeGroupInfo r in Layers)
                {
                    sb.Append("(" + r.Start.ToString() + "," + r.End.ToString() + "),");
                    templist.AddRange(r.ChildGroups);
                }
                Layers = templist;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Determines if we should be making use of the color banding, which arent reliable for too many nested groups.
        /// </summary>
        /// <param name="startRowIndex"></param>
        /// <param name="endRowIndex"></param>
        /// <returns></returns>
        internal bool ContainsInDeepLayers(int startRowIndex, int endRowIndex)
        {
            // Only trees with a LayerCount of at least DeepLayerThreshold (7) are searched;
            // shallower trees give false.
            bool retVal = LayerCount >= DeepLayerThreshold;
            bool result = false;
            if (retVal)
            {
                //shortcut
                RangeGroupInfo[] groups = GetGroupsAtLayer(LayerCount);
                // GetGroupsAtLayer(LayerCount) returns the deepest groups, in the left-to-right
                // order that CollectGroupsAtLayer builds.
                var found = false;
                for (int i = 0; i < groups.Length && !found; i++)
                {
                    if (groups[i].LineSegment.Overlaps(startRowIndex, endRowIndex))
                        found = true;

                    // The search stops once a group starts past endRowIndex, relying on that
                    // left-to-right order.
                    if (groups[i].Start > endRowIndex)
                        break;
                }

                result = found;
            }

            return result;
        }

        /// <summary>
        /// Called when extra rows / columns are inserted at
        /// certain postion.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        internal void ShiftEndsAfter(int index, int count)
        {
            foreach (RangeGroupInfo child in m_Children)
            {
                // A child containing index - 1 grows by count and passes the insertion down to its
                // own children. Inserting 2 at 7 into (3,6) extends it to (3,8), because 6 is
                // index - 1; inserting at 3 does not extend it, and shifts it instead.
                if ((child.End >= index - 1) && (index - 1 >= child.Start))
                {
                    // Extends the LineSegment for inserted rows.
                    child.LineSegment.End += count;
                    child.ShiftEndsAfter(index, count);
                }

                // Children starting at or after index move as whole subtrees. The offset is
                // -count, the opposite sign of the ShiftSegment call that ResizeSegment makes for
                // removals.
                if (child.Start > index - 1) // (index == 0), ... >
                {
                    child.ShiftSegment(0 - count);
                }
            }
        }

        /// <summary>
        /// Called when rows or columns are removed
        /// at certain position.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        internal void ResizeSegment(int index, int count)
        {
            int startIndex;
            int endIndex;
            int startSubIndex = -1; // include startIndex that overlaped with start of the range group
            int subCount = 0;
            bool bJustStartPosDelete = false;
            bool bJustEndPosDelete = false;

            // The removed block runs from index to index + count - 1. isExpand is true, so a child
            // that starts right after the block is handled below rather than only shifted.
            IndexRange deletedeLineSegment = new IndexRange(index, index + count - 1);
            GetRangeSubset(deletedeLineSegment, out startIndex, out endIndex, true);
            System.Collections.ArrayList pendDeleReleaseChildGroup = new System.Collections.ArrayList();

            // No child touches the block, so the children after endIndex (all of them when
            // endIndex is -1) shift by count.
            if (startIndex == -1 || endIndex == -1 || startIndex > endIndex)
            {
                for (int i = endIndex + 1; i < m_Children.Count; i++)
                {
                    ((RangeGroupInfo)m_Children[i]).ShiftSegment(count);
                }
                return;
            }
            // deleting started at the start segment of range group while deletion could stop before reaching the end of the range 
            if (deletedeLineSegment.Start <= ((RangeGroupInfo)m_Children[startIndex]).Start)
            {
                if (deletedeLineSegment.End < ((RangeGroupInfo)m_Children[startIndex]).End)
                {
                    // Example: child (5,8), removing 3 at index 4, gives remainingDelete 2; the
                    // shift moves the child to (4,7), and trimming gives (4,5), with subCount 2.
                    // Removing 2 at index 3 gives remainingDelete 0, so the child only moves, to
                    // (3,6).
                    int remainingDelete = deletedeLineSegment.End - ((RangeGroupInfo)m_Children[startIndex]).Start + 1;
                    ((RangeGroupInfo)m_Children[startIndex]).ShiftSegment(((RangeGroupInfo)m_Children[startIndex]).Start - deletedeLineSegment.Start);
                    ((RangeGroupInfo)m_Children[startIndex]).LineSegment.End -= remainingDelete;
                    startSubIndex = startIndex;
                    subCount = remainingDelete;
                }
                else
                {
                    // The block covers the child from its start to past its end.
                    pendDeleReleaseChildGroup.Add(startIndex); // completely delete
                }
            }
            else
            {
                // The block starts inside the child, or right after it.
                if (deletedeLineSegment.End <= ((RangeGroupInfo)m_Children[startIndex]).End)
                {
                    ((RangeGroupInfo)m_Children[startIndex]).LineSegment.End -= count;
                    // The block ends inside the child, so the child just shrinks by count, e.g.
                    // (2,9) with 3 removed at index 4 becomes (2,6).
                    subCount = count;
                }
                else
                {
                    bJustStartPosDelete = true;
                    // The block runs past the child's end, so the child is cut back to end just
                    // before the block, and subCount is the number of its indices that were
                    // removed.
                    subCount = ((RangeGroupInfo)m_Children[startIndex]).LineSegment.End - deletedeLineSegment.Start + 1;
                    ((RangeGroupInfo)m_Children[startIndex]).LineSegment.End = deletedeLineSegment.Start - 1;
                }
                startSubIndex = startIndex;
            }
            // Children lying strictly between the first and last touched ones are removed
            // completely.
            for (int i = startIndex + 1; i < endIndex; i++)
            {
                pendDeleReleaseChildGroup.Add(i);
            }
            // The last touched child, when it differs from the first, is removed if the block
            // covers its end; otherwise it is moved to the block start and trimmed, as in the
            // first case.
            if (deletedeLineSegment.End > ((RangeGroupInfo)m_Children[endIndex]).End)
            {
                if (endIndex > startIndex)
                {
                    pendDeleReleaseChildGroup.Add(endIndex); // delete completely
                }
            }
            else if (deletedeLineSegment.Start < ((RangeGroupInfo)m_Children[endIndex]).Start && endIndex > startIndex)
            {
                int remainingEndDelete = deletedeLineSegment.End - ((RangeGroupInfo)m_Children[endIndex]).Start + 1;
                subCount = count;
                ((RangeGroupInfo)m_Children[endIndex]).LineSegment.Shift(((RangeGroupInfo)m_Children[endIndex]).Start - deletedeLineSegment.Start);
                ((RangeGroupInfo)m_Children[endIndex]).LineSegment.End -= remainingEndDelete;
                bJustEndPosDelete = true;
                startSubIndex = endIndex;
            }

            // Children after the block move as whole subtrees.
            for (int i = endIndex + 1; i < m_Children.Count; i++)
            {
                ((RangeGroupInfo)m_Children[i]).ShiftSegment(count);
            }

            // When the block cut the end of one child and the start of another, the two are joined
            // into the first. Example: (2,5) and (8,11) with 6 removed at index 4 become (2,3) and
            // (4,5), then one group (2,5) holding both child lists.
            if (bJustStartPosDelete && bJustEndPosDelete)
            {
                ((RangeGroupInfo)m_Children[startIndex]).LineSegment.End = ((RangeGroupInfo)m_Children[endIndex]).LineSegment.End;
                ((RangeGroupInfo)m_Children[startIndex]).AddChildren(((RangeGroupInfo)m_Children[endIndex]).ChildGroups);
                pendDeleReleaseChildGroup.Add(endIndex);
                startSubIndex = startIndex;
            }

            // delete Child Group at last and shift the children if remain
            for (int i = pendDeleReleaseChildGroup.Count - 1; i >= 0; i--)
            {
                // Removing from the highest recorded index down keeps the lower recorded indices
                // valid. startSubIndex is stepped down for each removal at or before it, so it
                // still names the same surviving group.
                m_Children.RemoveAt((int)pendDeleReleaseChildGroup[i]);
                FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupRemove));
                if (startSubIndex >= (int)pendDeleReleaseChildGroup[i])
                {
                    startSubIndex--;
                }
            }

            // The surviving, partly cut child passes the removal down to its own children,
            // starting no earlier than its own Start.
            if (startSubIndex >= 0)
            {
                int deleGorupStart;
                deleGorupStart = Math.Max(deletedeLineSegment.Start, ((RangeGroupInfo)m_Children[startSubIndex]).Start);
                if (subCount > 0)
                {
                    ((RangeGroupInfo)m_Children[startSubIndex]).ResizeSegment(deleGorupStart, subCount);
                }
            }
        }

        internal void AddSegment(int start, int end)
        {
            this.AddRangeSegment(new IndexRange(start, end));
        }

        internal void AddRangeSegment(IndexRange line)
        {
            bool isEncompassed = false;
            // A null line, which the recursive call below can pass, ends the recursion at that
            // child.
            if (line == null)
            {
                return;
            }

            foreach (RangeGroupInfo item in m_Children)
            {
                // isEncompassed is set once any child holds the whole line. The line is also
                // handed down to every child, clipped to that child's span.
                isEncompassed = isEncompassed || item.LineSegment.IsEncompassing(line);
                item.AddRangeSegment(item.LineSegment.Split(line));
            }

            // No child holds the whole line, so the line is merged in at this level, absorbing the
            // children it overlaps or touches.
            if (!isEncompassed)
            {
                Merge(line);
            }
        }

        internal void DeleteRange(int start, int end)
        {
            DeleteSegment(new IndexRange(start, end));
        }

        internal void DeleteSegment(IndexRange line)
        {
            // A line that does not overlap this group changes nothing.
            if (!m_Segment.Overlaps(line.Start, line.End))
            {
                return;
            }

            // This snapshot is taken because the steps below rewrite m_Children.
            System.Collections.ArrayList children = new System.Collections.ArrayList();
            children.AddRange(m_Children);
            // The line matches this group exactly, so the group is removed and its children move
            // up into the parent. m_ParentGroup is read directly here rather than through Parent.
            if (m_Segment.Equals(line) && m_ParentGroup != null)
            {
                m_ParentGroup.m_Children.Remove(this);
                FireEvent(new RangeGroupInfoEventArgs(m_ParentGroup, RangeGroupInfoEventType.ChildGroupRemove));
                m_ParentGroup.AddChildren(children);
                return;
            }

            IndexRange overlap = m_Segment.Split(line);
            // This level is split first. The snapshot still lists the original children, which are
            // then handled one by one.
            DeleteChild(overlap);
            foreach (RangeGroupInfo child in children)
            {
                if (child.LineSegment.Overlaps(line.Start, line.End))
                {
                    IndexRange childOverlap = child.LineSegment.Split(line);
                    // A child whose clipped part equals both its own span and its current parent's
                    // span takes that parent's place in the grandparent.
                    if (childOverlap.Equals(child.LineSegment) && childOverlap.Equals(child.Parent.LineSegment))
                    {
                        RangeGroupInfo grandParent = child.Parent.Parent;
                        if (grandParent != null)
                        {
                            grandParent.m_Children.Remove(child.Parent);
                            FireEvent(new RangeGroupInfoEventArgs(grandParent, RangeGroupInfoEventType.ChildGroupRemove));
                            grandParent.AddChild(child);
                        }
                    }
                    else
                    {
                        // Otherwise, the deletion continues inside the child with just the clipped
                        // part.
                        child.DeleteSegment(childOverlap);
                    }
                }
            }
        }

        internal RangeGroupInfo GroupRange(int start, int end)
        {
            return GroupSegment(new IndexRange(start, end));
        }

        internal RangeGroupInfo GroupSegment(IndexRange line)
        {
            // Builds a detached copy of the structure under the line: SetPath clones the
            // overlapped nested groups beneath ret. The copy is then rebased with
            // SetChildGroupRangeShift(ret, 1), the same call that MoveGroup makes with its target
            // position.
            RangeGroupInfo ret = new RangeGroupInfo(line.Start, line.End);
            SetPath(line, ret, this);
            SetChildGroupRangeShift(ret, 1);
            return ret;
        }

        /// <summary>
        /// Places the group at the given position.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="group"></param>
        internal void MoveGroup(int pos, RangeGroupInfo group)
        {
            // The group is first rebased to pos. DeleteRange passes then run over the span it will
            // occupy, and ChildShift finally grafts its children in.
            SetChildGroupRangeShift(group, pos);
            int groupLength = group.Length;
            // A length of zero skips the delete passes.
            if (groupLength > 0)
            {
                AddLayerPattern(pos, pos + groupLength - 1);
            }
            ChildShift(group);
        }

        internal void SetState(GroupState state, bool fireEvent)
        {
            // An unchanged state raises nothing, even when fireEvent is set.
            if (m_State != state)
            {
                m_State = state;
                if (fireEvent)
                {
                    FireEvent(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.StateChange));
                }
            }
        }

        internal int[] GetIndices(bool shiftExtraLength)
        {
            return CollectIndices(shiftExtraLength, true);
        }

        internal int[] CollectIndices(bool shiftExtraLength, bool fIsStart)
        {
            System.Collections.ArrayList tmpLL = new System.Collections.ArrayList();
            int addIndex; // this.Start or this.End
            int removeIndex; //this.Start or this.End
            int traverse = fIsStart ? 1 : -1;
            int childIndex = fIsStart ? 0 : (ChildGroups.Count - 1); // the index of ChildGroups

            addIndex = fIsStart ? Start : End;
            removeIndex = fIsStart ? End : Start;

            // Example: group (0,9) with one child (3,5) gives [0,1,2,6,7,8,9], or [0,1,2,7,8,9]
            // with shiftExtraLength. Walking backwards gives the same list.
            while (fIsStart && (addIndex <= removeIndex) || !fIsStart && (addIndex >= removeIndex))
            {
                // An index is kept when there is no next child or when the next child does not
                // contain it. Only the next child in walking order is checked, so children must be
                // sorted and must not overlap.
                if (IsLeaf() ||
                    (fIsStart && childIndex >= ChildGroups.Count) ||
                    (!fIsStart && childIndex < 0) ||
                    !((RangeGroupInfo)ChildGroups[childIndex]).LineSegment.Contains(addIndex))
                {

                    if (fIsStart)
                    {
                        tmpLL.Add(addIndex);
                    }
                    else
                    {
                        // Inserting at the front while walking backwards keeps the result in
                        // ascending order.
                        tmpLL.Insert(0, addIndex);
                    }
                    addIndex += traverse;
                }
                else
                {
                    // Jumps past the child's span; shiftExtraLength skips one index more.
                    addIndex = (fIsStart ? ((RangeGroupInfo)ChildGroups[childIndex]).End : ((RangeGroupInfo)ChildGroups[childIndex]).Start) + traverse;
                    if (shiftExtraLength)
                    {
                        addIndex += traverse;
                    }
                    childIndex += traverse;
                }
            }
            int[] ret = new int[tmpLL.Count];
            tmpLL.CopyTo(ret);
            return ret;
        }

        internal virtual bool IsLeaf()
        {
            // Reads ChildGroups, so it loads the children of a model-backed node.
            return (ChildGroups == null) || (ChildGroups.Count == 0);
        }

        internal RangeGroupInfo FindGroupEndingAt(int start, int end)
        {
            // start is counted down by one per level while following the child that contains end;
            // when it reaches 1, the node found is returned only if it also ends at end. Example:
            // FindGroupEndingAt(2, 8) on the top node goes to the top-level group containing 8,
            // then returns that group's child containing 8 if the child ends at 8.
            RangeGroupInfo node = this.FindChild(end);
            if (start > 1)
            {
                if (node != null)
                {
                    return node.FindGroupEndingAt(start - 1, end);
                }
            }
            else
            {
                if (node != null && node.End == end)
                {
                    return node;
                }
            }
            return null;
        }

        internal RangeGroupInfo FindGroupAtLevel(int start, int end)
        {
            // Same descent as FindGroupEndingAt, but the node at the last level is returned
            // whatever its end; a start of 1 or less stops at this node's own children.
            RangeGroupInfo node = this.FindChild(end);
            if (start > 1)
            {
                if (node != null)
                {
                    return node.FindGroupAtLevel(start - 1, end);
                }
            }
            else
            {
                return node;
            }
            return null;
        }

        internal RangeGroupInfo[] GetGroupsAtLayer(int nTopLayerGroups)
        {
            // Layers are numbered from 1 up to LayerCount; a number out of that range, or finding
            // no groups, gives null.
            if (nTopLayerGroups <= 0 || nTopLayerGroups > LayerCount)
            {
                return null;
            }

            System.Collections.Generic.List<RangeGroupInfo> groups = CollectGroupsAtLayer(nTopLayerGroups);

            return groups.Count == 0 ? null : groups.ToArray();
        }

        private System.Collections.Generic.List<RangeGroupInfo> CollectGroupsAtLayer(int layer)
        {
            System.Collections.Generic.List<RangeGroupInfo> arr;

            int currentLayer = layer;

            // Layer 1 is this node itself for a non-top node, and the top-level groups for the top
            // node.
            if (currentLayer == 1)
            {
                arr = new System.Collections.Generic.List<RangeGroupInfo>();
                if (Parent != null)
                {
                    arr.Add(this);
                }
                else
                {
                    arr.AddRange((RangeGroupInfo[])m_Children.ToArray(typeof(RangeGroupInfo)));
                }
            }
            else
            {
                // The top node does not count as a layer, so it passes the same number down rather
                // than one less; e.g. layer 2 on the top node gathers the children of each
                // top-level group.
                if (Parent == null)
                {
                    currentLayer += 1;
                }
                arr = new System.Collections.Generic.List<RangeGroupInfo>(m_Children.Count);
                foreach (RangeGroupInfo r in m_Children)
                {
                    arr.AddRange(r.CollectGroupsAtLayer(currentLayer - 1));
                }
            }

            return arr;
        }

        internal RangeGroupInfo GroupAndDeleteRange(int start, int end)
        {
            // The nested structure of the range is copied first, so the returned copy reflects the
            // tree before the DeleteRange passes.
            RangeGroupInfo group = GroupRange(start, end);
            AddLayerPattern(start, end);
            return group;
        }

        /// <summary>
        /// Populates the serialization info with the object's state
        /// </summary>
        /// <param name="info">Data Block</param>
        /// <param name="context">Streaming Context</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The parent link is written along with the children, so parent and children refer to
            // each other in the serialized graph.
            info.AddValue(Status, m_State);
            info.AddValue(ParentGroup, m_ParentGroup);
            info.AddValue(Segment, m_Segment);
            info.AddValue(ChildGroupsKey, m_Children);
        }

        /// <summary>
        /// serialize
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            w.WriteStartElement(Group);
            // Status, Start and End are the attribute names that Deserialize reads back.
            w.WriteAttributeString(Status, m_State.ToString());
            {
                w.WriteAttributeString(StartKey, m_Segment.Start.ToString());
                w.WriteAttributeString(EndKey, m_Segment.End.ToString());
            }
            for (int i = 0; i < m_Children.Count; i++)
            {
                RangeGroupInfo child = (RangeGroupInfo)m_Children[i];
                child.Serialize(w);
            }
            // A group without children gets an explicit closing tag rather than a self-closing
            // one, and Deserialize handles that closing tag when it reads it.
            if (m_Children.Count != 0)
            {
                w.WriteEndElement();
            }
            else
            {
                w.WriteFullEndElement();
            }

            return true;
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="r"></param>
        /// <param name="firstElementIsRead"></param>
        /// <returns></returns>
        public bool Deserialize(System.Xml.XmlNodeReader r, bool firstElementIsRead)
        {
            bool ReadNeeded = !firstElementIsRead;
            bool ReturnValue = true;    // this false when return from the sub object Group, but keep on reading
            // level is the depth of the first Group element this call handles; an end tag
            // shallower than that means this node's elements are finished.
            int level = (firstElementIsRead) ? r.Depth : -1;
            while (ReturnValue)
            {
                if (ReadNeeded)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    // The caller has already positioned the reader on an element, so the first
                    // pass uses that element without reading.
                    ReadNeeded = true;
                }
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals(Group))
                        {
                            level = (level != -1) ? level : r.Depth;
                            IndexRange tmp = this.m_Segment;
                            // A node whose span IsZeroSegment takes the values of the Group
                            // element itself; otherwise each Group element becomes a new child.
                            System.Boolean isRoot = tmp.IsZeroSegment();

                            RangeGroupInfo child = isRoot ? this : new RangeGroupInfo();
                            bool stat = r.MoveToAttribute(EndKey);
                            child.SetEnd(System.Xml.XmlConvert.ToInt32(r.Value));

                            stat = r.MoveToAttribute(StartKey);
                            child.SetStart(System.Xml.XmlConvert.ToInt32(r.Value));
                            // A child is linked only when its start is non-negative, its start is
                            // not past its end, and its span lies inside this node; otherwise its
                            // subtree is still read into the unlinked node.
                            if (0 <= child.Start && child.Start <= child.End && !isRoot && this.m_Segment.IsEncompassing(child.LineSegment))
                            {
                                this.AddChild(child);
                            }
                            stat = r.MoveToAttribute(Status);
                            // Any Status other than the Collapsed name gives Expanded.
                            child.SetState(((r.Value == GroupState.Collapsed.ToString()) ? GroupState.Collapsed : GroupState.Expanded), true);

                            if (!r.IsEmptyElement)
                            {
                                if (!r.Read())
                                {
                                    return true;
                                }
                                // A nested Group element goes to the child's own call with
                                // firstElementIsRead true, so that element is processed rather
                                // than skipped.
                                if (r.NodeType == System.Xml.XmlNodeType.Element && r.Name.Equals(Group))
                                {
                                    child.Deserialize(r, true);
                                }
                                else if (r.NodeType == System.Xml.XmlNodeType.EndElement && r.Name.Equals(Group))
                                {
                                    // The closing tag of a Group with no nested group is left for
                                    // the next pass instead of reading past it.
                                    ReadNeeded = false;
                                }
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // The end of a RowGroup or ColumnGroup wrapper stops reading at any depth.
                        if (r.Name.Equals("RowGroup") || r.Name.Equals("ColumnGroup"))
                        {
                            ReturnValue = false;
                        }
                        else if (r.Depth < level)
                        {
                            ReturnValue = false;
                        }
                        break;
                }
            }
            // Returns true on every path, including the end of input.
            return true;
        }

        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return Deserialize(r, false);
        }

        public int CompareTo(object obj)
        {
            RangeGroupInfo rg = obj as RangeGroupInfo;
            // This node sorts before null and before any object that is not a RangeGroupInfo.
            if (rg == null)
            {
                return -1;
            }

            return m_Segment.CompareTo(rg.LineSegment);
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Deep copy of the span, the state and the subtree held in m_Children. The model link
            // and level are not copied, so the clone does no lazy loading, and children not yet
            // loaded are not copied either.
            RangeGroupInfo newGroup = new RangeGroupInfo(m_Segment.Start, m_Segment.End);
            newGroup.SetState(State, false);
            newGroup.m_IsChildrenInitialized = m_IsChildrenInitialized;

            foreach (RangeGroupInfo r in m_Children)
            {
                RangeGroupInfo child = (RangeGroupInfo)r.Clone();
                child.SetParent(newGroup);
                // Children are added straight to the list in their existing order, skipping
                // AddChild's checks.
                newGroup.m_Children.Add(child);
                // FireEvent runs on this node, so the ChildGroupAdd notice goes to this tree's top
                // node and clears this tree's LayerCount cache, not the clone's.
                FireEvent(new RangeGroupInfoEventArgs(newGroup, RangeGroupInfoEventType.ChildGroupAdd));
            }

            return newGroup;
        }

        internal bool HasChildren()
        {
            // Reads m_Children directly, so unlike IsLeaf it does not load model-backed children.
            return m_Children != null && m_Children.Count > 0;
        }
    }
}
