/*
 * Models a tree of row or column range groups. Each node holds an index range, an expanded or
 * collapsed state, a parent, and an ordered list of child groups. Nodes built with a
 * WorkSheetRangeGroupModel fetch their parent and children lazily from that model on first access;
 * other nodes hold them directly. Editing methods (AddGroup, DeleteSegment, ResizeRange,
 * ExtendEnds, CreateChildGroup with PasteGroup) rebuild the children lists and report each add or
 * remove through OnChanged. OnChanged clears cached layer counts up the parent chain and raises
 * Changed on the root only. The tree can be saved through binary serialization or as nested Group
 * XML elements.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a range grouping of rows or columns.
    /// </summary>
    [Serializable]
    public class RangeGroupInfo : IComparable, ISerializable, ISerializeSupport, ICloneable
    {
        ////---------- static constants ----------
        private const string status = "Status";
        /// <summary>
        /// Keys for GetObjectData and the serialization constructor. Status, Group, Start and End
        /// also name the XML element and attributes used by Serialize and Deserialize.
        /// </summary>
        private const string parentGroup = "ParentGroup";
        private const string lineSegment = "LineSegment";
        private const string childGroups = "ChildGroups";
        private const string group = "Group";
        private const string start = "Start";
        private const string end = "End";
        ////---------- static constants ----------

        ////-------------------- static constants --------------------
        internal const int StateExpanded = 0;
        internal const int StateCollapsed = 1;
        /// <summary>
        /// IsPositionGrouped only looks for a matching group once LayerCount has reached this
        /// value; below it, it always answers false.
        /// </summary>
        internal const int LayerLimit = 7;
        ////-------------------- static constants --------------------

        internal delegate void RangeGroupInfoEventHander(object sender, RangeGroupInfoEventArgs e);
        /// <summary>
        /// Raised only on the topmost node of a tree, found by following Parent, with the node that
        /// changed as the sender.
        /// </summary>
        internal event RangeGroupInfoEventHander Changed;
        private GroupState state;

        /// <summary>
        /// Cached parent. For a model-backed node it is filled on the first Parent access;
        /// otherwise it is set by the constructors and SetParent.
        /// </summary>
        private RangeGroupInfo parentInfo;

        private IndexRange segment;

        /// <summary>
        /// Child groups in ascending order. AddChild keeps them at least one index apart. For a
        /// model-backed node, EnsureChildren replaces the list wholesale with the model's list.
        /// </summary>
        private ArrayList children = new ArrayList();

        /// <summary>
        /// -1 means the value is not cached. ResetLayerCount puts it back to -1 on this node and
        /// every ancestor after a child add or remove.
        /// </summary>
        private int layerCount = -1;

        private int layerLevel;

        private bool isRow;

        /// <summary>
        /// Non-null only when the model-taking constructor is used. It switches Parent, Children
        /// and Level to lookups against the model.
        /// </summary>
        private WorkSheetRangeGroupModel model;

        /// <summary>
        /// Both loaded flags are set before the model is queried, so each lookup runs at most once,
        /// and a null answer is cached as well.
        /// </summary>
        private bool parentLoaded;

        private bool childrenLoaded;

        /// <summary>
        /// Gets the GroupState.
        /// </summary>
        public GroupState State
        {
            get { return state; }
        }

        internal RangeGroupInfo Parent
        {
            get { EnsureParent(); return parentInfo; }
        }
        private void EnsureParent()
        {
            if (model != null && !parentLoaded)
            {
                // Set first so a null parent from the model is not looked up again on every
                // access.
                parentLoaded = true;

                parentInfo = model.GetParentGroup(Start, layerLevel, isRow);
            }
        }

        /// <summary>
        /// Returns the parent grouping of the current grouped range of indexes.
        /// </summary>
        /// <returns>Returns the parent grouping.</returns>
        public RangeGroupInfo GetParent()
        {
            EnsureParent();
            // The topmost node is treated as an internal container, not a real group. A group
            // sitting directly under it therefore reports no parent to public callers.
            return (parentInfo == null || parentInfo.Parent == null) ? null : parentInfo;
        }

        /// <summary>
        /// Gets the starting value of indexes of the range from rows or columns.
        /// </summary>
        public int Start
        {
            get { return segment.p_a; }
        }

        /// <summary>
        /// Gets the ending value of indexes of the range from rows or columns.
        /// </summary>
        public int End
        {
            get { return segment.p_b; }
        }

        /// <summary>
        /// Gets the layer level in which the group resides.
        /// </summary>
        public int Level
        {
            get
            {
                // A model-backed node uses the level it was built with. Any other node counts hops
                // to the top: the top node is 0 and its children are 1.
                return (model != null) ? layerLevel : parentInfo == null ? 0 : parentInfo.Level + 1;
            }
        }

        /// <summary>
        /// Gets an array of RangeGroupInfo objects for the current group range of indexes.
        /// This property returns all direct child grouping items only, not temporary visible groups.
        /// </summary>
        public RangeGroupInfo[] Children
        {
            get
            {
                EnsureChildren();
                // Callers get null rather than an empty array when there are no children.
                if (children.Count == 0) return null;
                RangeGroupInfo[] ri = new RangeGroupInfo[children.Count];
                // Copies into a fresh array, so callers cannot change the internal list through
                // the result.
                children.CopyTo(ri);
                return ri;
            }
        }

        /// <summary>
        /// Returns the live list itself, so internal callers see and make changes in place.
        /// </summary>
        internal ArrayList ChildGroups { get { EnsureChildren(); return children; } }

        private void EnsureChildren()
        {
            if (model != null && !childrenLoaded)
            {
                childrenLoaded = true;
                // Whatever children were held before this first load are discarded in favour of
                // the model's list.
                children = model.GetChildGroup(Start, End, layerLevel, isRow);
            }
        }

        private void ResetLayerCount() { layerCount = -1; }
        internal int LayerCount
        {
            get
            {
                if (layerCount != -1) return layerCount;

                // A leaf counts as one layer when it has a parent; a parentless leaf has no
                // layers.
                if (IsLeaf())
                {
                    return (Parent != null) ? 1 : 0;
                }

                int thisLayer = 0;
                // Takes the deepest child. For example, with top node → A → B: B is a leaf with a
                // parent, giving 1; A gives 1 + 1 = 2; the top node gives 2.
                foreach (RangeGroupInfo g in children) thisLayer = Math.Max(thisLayer, g.LayerCount);

                // Non-top nodes add their own layer and return without caching. Only the top node
                // stores its result in layerCount.
                if (Parent != null) return thisLayer + 1;  // its own layer

                layerCount = thisLayer;
                return layerCount;
            }
        }

        /// <summary>
        /// Gets the index range group length.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int Length
        {
            get { return segment.p_c; }
        }

        /// <summary>
        /// Hands out the stored IndexRange object itself. Changes made through it, such as those in
        /// SetStart, SetEnd and ShiftPositions, alter this group's range directly.
        /// </summary>
        internal IndexRange LineSegment
        {
            get { return segment; }
            set { segment = value; }
        }

        #region 2.0 - Serializable - RangeGroupInfo
        /// <summary>
        /// Restores only state, parent, segment and children. The model, level, row flag and loaded
        /// flags keep their defaults, so the restored node is not model-backed.
        /// </summary>
        private RangeGroupInfo(SerializationInfo info, StreamingContext context)
        {
            state = (GroupState)info.GetValue(status, typeof(GroupState));
            parentInfo = (RangeGroupInfo)info.GetValue(parentGroup, typeof(RangeGroupInfo));
            segment = (IndexRange)info.GetValue(lineSegment, typeof(IndexRange));
            children = (ArrayList)info.GetValue(childGroups, typeof(ArrayList));
        }
        #endregion 2.0 - Serializable - RangeGroupInfo

        #region 2.0 - RangeGroupInfo Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.RangeGroupInfo"/> class.
        /// </summary>
        public RangeGroupInfo()
        {
            // Deserialize tests this empty segment with m_f to decide whether the first Group
            // element it reads fills this node itself.
            segment = new IndexRange();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.RangeGroupInfo"/> class.
        /// </summary>
        /// <param name="startIndex">
        /// The starting index in the worksheet for the row or column
        /// heading on which you want to perform the operation.
        /// </param>
        /// <param name="endIndex">
        /// The ending index in the worksheet for the row heading on which
        /// you want to perform the operation.
        /// </param>
        /// <param name="parent">The parent group of the grouping information.</param>
        public RangeGroupInfo(int startIndex, int endIndex, RangeGroupInfo parent) : this(new IndexRange(startIndex, endIndex), parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.RangeGroupInfo"/> class.
        /// </summary>
        /// <param name="startIndex">
        /// The starting index in the worksheet for the row or column
        /// heading on which you want to perform the operation.
        /// </param>
        /// <param name="endIndex">
        /// The ending index in the worksheet for the row heading on which
        /// you want to perform the operation.
        /// </param>
        public RangeGroupInfo(int startIndex, int endIndex) : this(new IndexRange(startIndex, endIndex))
        {
        }

        internal RangeGroupInfo(IndexRange line)
        {
            segment = line;
        }

        internal RangeGroupInfo(IndexRange line, RangeGroupInfo parent) : this(line)
        {
            parentInfo = parent;
        }

        internal RangeGroupInfo(IndexRange line, RangeGroupInfo parent, GroupState inState) : this(line, parent)
        {
            state = inState;
        }

        /// <summary>
        /// Used for model-backed nodes. The level and row flag stored here are what EnsureParent
        /// and EnsureChildren pass to the model.
        /// </summary>
        internal RangeGroupInfo(WorkSheetRangeGroupModel inWrgm, int startIndex, int endIndex, int level, bool isRow, bool isCollapsed) : this(startIndex, endIndex)
        {
            model = inWrgm;
            this.isRow = isRow;
            layerLevel = level;
            state = (isCollapsed) ? GroupState.Collapsed : GroupState.Expanded;
        }
        #endregion 2.0 - RangeGroupInfo Constructors

        /// <summary>
        /// For child adds and removes, clears the cached layer count on this node and on every
        /// ancestor, so the top node recomputes LayerCount on its next read. Every change kind is
        /// then forwarded to the top node's Changed event.
        /// </summary>
        private void OnChanged(RangeGroupInfoEventArgs e)
        {
            RangeGroupInfo t = this;
            if (e.Type == RangeGroupInfoEventType.ChildGroupAdd || e.Type == RangeGroupInfoEventType.ChildGroupRemove)
            {
                do
                {
                    t.ResetLayerCount();
                    t = t.Parent;
                } while (t != null);
            }
            // Restarts from this node to find the top of the tree, which owns the only subscribers
            // that are raised.
            t = this;
            while (t.Parent != null) t = t.Parent;
            if (t.Changed != null) t.Changed(this, e);
        }

        /// <summary>
        /// Descends through last children for as long as the last child ends where this group ends.
        /// For example, 0-9 with last child 5-9, whose last child is 7-9, gives 7-9. If the last
        /// child were 5-8, the result would be 0-9.
        /// </summary>
        internal RangeGroupInfo GetLastNestedGroup()
        {
            if (IsLeaf()) return this;
            if (((RangeGroupInfo)children[children.Count - 1]).End != End) return this;

            return ((RangeGroupInfo)children[children.Count - 1]).GetLastNestedGroup();
        }

        /// <summary>
        /// Adds m_a as a child range. Any children it overlaps or directly abuts (neighbourhood
        /// mode) are fused with it into one group that adopts all of their children.
        /// </summary>
        private void MergeGroup(IndexRange m_a)
        {
            int index, index2;
            GetAffectedRange(m_a, out index, out index2, true);
            // The new range touches no existing child, so it becomes a fresh expanded child.
            if (index == -1 || index2 == -1 || index > index2)
            {
                RangeGroupInfo thisG = new RangeGroupInfo(m_a, this, GroupState.Expanded);
                AddChild(thisG);
            }
            else
            {
                // The merged group starts from the first affected child's own IndexRange object,
                // so the SetStart and SetEnd below also change that object.
                RangeGroupInfo thisG = new RangeGroupInfo(((RangeGroupInfo)children[index]).LineSegment, this);
                for (int i = index; i <= index2; i++)
                {
                    // The affected children's own children move into the merged group; the
                    // affected children themselves disappear, their ranges absorbed.
                    thisG.AddChildren((ArrayList)((RangeGroupInfo)children[i]).ChildGroups);
                }
                // Widens the merged range to cover m_a and the last affected child. For example,
                // children 2-4 and 8-10 with m_a 5-7 give index 0 and index2 1, and a merged group
                // 2-10.
                thisG.SetStart(Math.Min(thisG.Start, m_a.p_a));
                thisG.SetEnd(Math.Max(Math.Max(thisG.End, m_a.p_b), ((RangeGroupInfo)children[index2]).End));

                int n = index2 - index + 1;
                RangeGroupInfo[] temp = new RangeGroupInfo[n];
                children.CopyTo(index, temp, 0, n);

                // The absorbed children must be removed before AddChild. AddChild silently refuses
                // any group that overlaps or abuts an existing child.
                children.RemoveRange(index, n);
                OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupRemove));

                AddChild(thisG);
            }
        }

        /// <summary>
        /// Looks up the child around a single index by turning it into a one-index range.
        /// </summary>
        private RangeGroupInfo FindChildAt(int m_a)
        {
            return FindChildContaining(new IndexRange(m_a, m_a));
        }

        private RangeGroupInfo FindChildContaining(IndexRange m_a)
        {
            foreach (RangeGroupInfo thisG in children)
            {
                // Returns the first child whose segment passes m_b against the range. The scan
                // stops early once a child starts past the range's end, which relies on the sorted
                // order of children.
                if (thisG.LineSegment.m_b(m_a)) return thisG;
                if (thisG.Start > m_a.p_b) return null;
            }
            return null;
        }

        /// <summary>
        /// index becomes the first child whose End (plus one in neighbourhood mode) is at or after
        /// g's start. index2 becomes the last child whose Start (minus one) is at or before g's
        /// end. -1 means none was found, and index &gt; index2 means g falls in a gap. For example,
        /// with children 2-4 and 8-10, g = 6-6 gives index 1 and index2 0, a gap. In neighbourhood
        /// mode g = 5-5 gives 0 and 0.
        /// </summary>
        private void GetAffectedRange(IndexRange g, out int index, out int index2, bool containNeiborhood)
        {
            index = -1;
            index2 = -1;

            for (int i = 0; i < this.ChildGroups.Count; i++)
            {
                if (g.p_a <= (containNeiborhood ? ((RangeGroupInfo)this.ChildGroups[i]).End + 1 : ((RangeGroupInfo)this.ChildGroups[i]).End))
                {
                    index = i;
                    break;
                }
            }

            for (int i = this.ChildGroups.Count - 1; i >= 0; i--)
            {
                if (g.p_b >= (containNeiborhood ? ((RangeGroupInfo)this.ChildGroups[i]).Start - 1 : ((RangeGroupInfo)this.ChildGroups[i]).Start))
                {
                    index2 = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Passes Start minus num to ShiftPositions, which hands that same value down to every
        /// descendant.
        /// </summary>
        private void OffsetGroup(RangeGroupInfo thisG, int num)
        {
            int newStart = 0;
            newStart = thisG.Start - num;
            thisG.ShiftPositions(newStart);
        }

        /// <summary>
        /// Builds a plain group min..max, adopts list entries firstIndex..lastIndex through
        /// AddChild, and appends it to childList. An empty index span adopts nothing. AddChild also
        /// reparents each adopted entry and skips any that collide.
        /// </summary>
        private void AddRangeGroup(int min, int max, int firstIndex, int lastIndex, ArrayList list, ArrayList childList)
        {
            RangeGroupInfo thisG = new RangeGroupInfo(min, max);
            for (int i = firstIndex; i <= lastIndex; i++)
            {
                thisG.AddChild(list[i]);
            }
            childList.Add(thisG);
        }

        /// <summary>
        /// Wraps one existing child in a new group with the same bounds.
        /// </summary>
        private void AddSingleChildGroup(int groupStart, int groupEnd, int itemIndex, ArrayList list, ArrayList childList)
        {
            RangeGroupInfo thisG = new RangeGroupInfo(groupStart, groupEnd);
            thisG.AddChild(list[itemIndex]);
            childList.Add(thisG);
        }

        private void AddEmptyGroup(int subStart, int subEnd, ArrayList list)
        {
            RangeGroupInfo thisG = new RangeGroupInfo(subStart, subEnd);
            list.Add(thisG);
        }

        /// <summary>
        /// Does nothing when no pieces were produced. Otherwise this group is replaced in its
        /// parent by the pieces. The parent must exist; RemoveSegment returns early for the top
        /// node.
        /// </summary>
        private void ReplaceInParent(ArrayList childList)
        {
            if (childList.Count > 0)
            {
                RangeGroupInfo parent = this.Parent;
                parent.children.Remove(this);
                OnChanged(new RangeGroupInfoEventArgs(parent, RangeGroupInfoEventType.ChildGroupRemove));

                parent.AddChildren(childList);
            }
        }

        /// <summary>
        /// Cuts range g out of this group's own extent. The parts outside g become sibling groups
        /// in the parent, each keeping the children that still lie in it. The top node is never
        /// cut.
        /// </summary>
        private void RemoveSegment(IndexRange g)
        {
            if (this.Parent == null) return;
            int index, index2;
            GetAffectedRange(g, out index, out index2, false);

            ArrayList childList = new ArrayList();
            // g touches none of the children, so only this group's own bounds are involved.
            if (index == -1 || index2 == -1 || index > index2) // not in the middle
            {
                // g covers the whole group, so the group is dropped outright.
                if (g.p_a <= Start && End <= g.p_b)
                {
                    RangeGroupInfo parent = Parent;
                    if (state == GroupState.Collapsed)
                    {
                        // A collapsed group passes its collapsed state on to the parent, with a
                        // change notification, before it goes.
                        this.Parent.SetState(GroupState.Collapsed, true);
                    }
                    parent.children.Remove(this);
                    OnChanged(new RangeGroupInfoEventArgs(parent, RangeGroupInfoEventType.ChildGroupRemove));
                }
                else
                {
                    if (g.p_a > Start)
                    {
                        // Left remainder Start..g.p_a-1 keeps the children before g (0..index2).
                        // For example, group 0-9 with no children and g = 3-5 leaves 0-2 here and
                        // 6-9 below.
                        AddRangeGroup(Start, g.p_a - 1, 0, index2, children, childList);
                    }
                    if (g.p_b < End)
                    {
                        // A non-negative index means some children lie after g; they go into the
                        // right remainder. Otherwise that remainder is empty.
                        if (index >= 0)
                        {
                            AddRangeGroup(g.p_b + 1, End, index, children.Count - 1, children, childList);
                        }
                        else
                        {
                            AddEmptyGroup(g.p_b + 1, End, childList);
                        }
                    }
                    ReplaceInParent(childList);
                }
            }
            else
            {
                // From here g overlaps children index..index2. This case covers g starting before
                // the first of them.
                if (g.p_a < ((RangeGroupInfo)children[index]).Start) // if not selecting from the exact start of the group
                {
                    if (g.p_a > Start)
                    {
                        AddRangeGroup(Start, g.p_a - 1, 0, index - 1, children, childList);
                    }
                    // g runs past the whole first affected child, so that child is kept in a
                    // wrapper group of its own.
                    if (g.p_b > ((RangeGroupInfo)children[index]).End)
                    {
                        AddSingleChildGroup(((RangeGroupInfo)children[index]).Start, ((RangeGroupInfo)children[index]).End, index, children, childList);
                    }
                }
                else if (g.p_b > ((RangeGroupInfo)children[index]).End)
                {
                    // g starts inside child index and runs past its end. The piece from Start to
                    // that child's End keeps children 0..index.
                    AddRangeGroup(Start, ((RangeGroupInfo)children[index]).End, 0, index, children, childList);
                }
                else
                {
                    // g lies entirely inside a single child, so nothing changes at this level.
                    return;
                }
                // Children strictly between the first and last affected ones each get their own
                // wrapper group.
                for (int i = index + 1; i < index2; i++)
                {
                    AddSingleChildGroup(((RangeGroupInfo)children[i]).Start, ((RangeGroupInfo)children[i]).End, i, children, childList);
                }
                if (g.p_b > ((RangeGroupInfo)children[index2]).End)
                {
                    // The right remainder after g keeps the children that follow index2.
                    if (g.p_b < this.End) AddRangeGroup(g.p_b + 1, this.End, index2 + 1, children.Count - 1, children, childList);
                    // The last affected child lies wholly inside g and differs from the first, so
                    // it gets its own wrapper group.
                    if (g.p_a < ((RangeGroupInfo)children[index2]).Start && index2 > index)
                    {
                        AddSingleChildGroup(((RangeGroupInfo)children[index2]).Start, ((RangeGroupInfo)children[index2]).End, index2, children, childList);
                    }
                }
                else if (g.p_a < ((RangeGroupInfo)children[index2]).Start)
                {
                    // g ends inside the last affected child. The piece from that child's Start to
                    // End keeps children index2 onward.
                    AddRangeGroup(((RangeGroupInfo)children[index2]).Start, this.End, index2, children.Count - 1, children, childList);
                }
                ReplaceInParent(childList);
            }
        }

        /// <summary>
        /// Recursively copies the part of group's subtree that lies within g into thisG. Each
        /// overlapping child becomes a new node over the range m_e gives from g and the child's
        /// segment; a null result is skipped. The new node keeps the collapsed state, then receives
        /// its own descendants clipped to that narrower range. The source tree is only read.
        /// </summary>
        private void CopyGroupsInto(IndexRange g, RangeGroupInfo thisG, RangeGroupInfo group)
        {
            RangeGroupInfo newTempG = null;
            int index, index2;

            group.GetAffectedRange(g, out index, out index2, false);

            // No child ends at or after g's start, so there is nothing to copy.
            if (index == -1) return;

            for (int i = index; i <= index2; i++)
            {
                RangeGroupInfo childG = (RangeGroupInfo)group.ChildGroups[i];
                IndexRange childLineG = g.m_e(childG.LineSegment);

                if (childLineG != null)
                {
                    newTempG = new RangeGroupInfo(childLineG);
                    if (childG.State == GroupState.Collapsed)
                    {
                        newTempG.SetState(GroupState.Collapsed, true);
                    }
                    thisG.AddChild(newTempG);
                    this.CopyGroupsInto(childLineG, newTempG, childG);
                }
            }
        }

        /// <summary>
        /// The same newStart value is applied with m_d to this segment and passed unchanged to
        /// every descendant.
        /// </summary>
        internal void ShiftPositions(int newStart)
        {
            LineSegment.m_d(newStart);
            foreach (RangeGroupInfo thisG in children)
            {
                thisG.ShiftPositions(newStart);
            }
        }

        /// <summary>
        /// Grafts the children of a pasted tree into this group. Middle children (positions
        /// 1..Count-2) are added directly. The first and last are handled separately because they
        /// may abut existing groups at the paste boundaries, in which case they are merged.
        /// </summary>
        private void MergeGroupFrom(RangeGroupInfo thisG)
        {
            for (int n = 1; n < thisG.ChildGroups.Count - 1; n++)
            {
                this.AddChild(thisG.ChildGroups[n]);
            }
            if (!thisG.IsLeaf())
            {
                RangeGroupInfo t_startG = (RangeGroupInfo)thisG.ChildGroups[0];

                // An existing child sitting right before the first pasted child means the two must
                // be merged rather than added side by side.
                bool mergerFromPre = FindChildAt(t_startG.Start - 1) != null;
                // With a single pasted child, a neighbour right after it also triggers merging.
                bool getPreGroup = thisG.ChildGroups.Count == 1;
                if (getPreGroup && !mergerFromPre)
                {
                    mergerFromPre = FindChildAt(t_startG.End + 1) != null;
                }

                if (mergerFromPre)
                {
                    // AddGroup extends the existing neighbour over the pasted range. The pasted
                    // child's own children are then grafted into the group that now contains it.
                    AddGroup(((RangeGroupInfo)thisG.ChildGroups[0]).LineSegment);
                    RangeGroupInfo t = FindChildContaining(t_startG.LineSegment);
                    t.MergeGroupFrom(t_startG);
                }
                else
                {
                    this.AddChild(t_startG);
                }

                // The last pasted child is handled only when it differs from the first; only a
                // neighbour right after it is checked.
                if (thisG.ChildGroups.Count > 1)
                {
                    RangeGroupInfo t_endG = (RangeGroupInfo)thisG.ChildGroups[thisG.ChildGroups.Count - 1];
                    if (FindChildAt(t_endG.End + 1) != null)
                    {
                        AddGroup(t_endG.LineSegment);
                        RangeGroupInfo t = FindChildContaining(t_endG.LineSegment);
                        t.MergeGroupFrom(t_endG);
                    }
                    else
                    {
                        this.AddChild(t_endG);
                    }
                }
            }
        }

        /// <summary>
        /// LayerCount is read once on entry, and DeleteRange runs that many times with the same two
        /// values as its start and end.
        /// </summary>
        private void DeleteRangeInAllLayers(int childIndex, int childLayerLeft)
        {
            int Layers = LayerCount;
            for (int i = 0; i < Layers; i++)
            {
                DeleteRange(childIndex, childLayerLeft);
            }
        }

        /// <summary>
        /// Adds the specified group to the child groups.
        /// </summary>
        /// <param name="childGroup">The RangeGroupInfo to add.</param>
        internal void AddChild(object childGroup)
        {
            // Anything that is not a RangeGroupInfo, null included, is ignored.
            RangeGroupInfo thisG = childGroup as RangeGroupInfo;
            if (thisG == null) return;
            // Ends up as the position of the last child that ends at least two indices before the
            // new group starts. Insertion goes right after it.
            int BiggerLargestIndex = -1;
            for (int i = 0; i < children.Count; i++)
            {
                RangeGroupInfo routeG = (RangeGroupInfo)children[i];
                // For example, with children 0-2 and 10-12, adding 5-7 passes 0-2 (2+1 < 5), stops
                // at 10-12 (7+1 < 10), and inserts at position 1. Adding 3-7 hits the final
                // branch, because 2+1 is not below 3, and is dropped.
                if (routeG.End + 1 < thisG.Start)
                {
                    BiggerLargestIndex = i;
                    continue;
                }
                else if (thisG.End + 1 < routeG.Start)
                {
                    break;
                }
                else
                { return; }
            }
            // The new child is reparented before insertion, so the OnChanged below can walk up
            // from it to the top node.
            thisG.SetParent(this);
            if (children.Count == 0)
            {
                children.Add(thisG);
            }
            else
            {
                children.Insert(BiggerLargestIndex + 1, thisG);
            }
            OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
        }

        /// <summary>
        /// Merges a sorted copy of the input into the sorted children using CompareTo. Unlike
        /// AddChild, it does not check for overlap or adjacency. An empty input adds nothing. Each
        /// insertion raises its own ChildGroupAdd.
        /// </summary>
        private void AddChildren(ArrayList inputList)
        {
            ArrayList newList = new ArrayList(inputList.Count);
            newList.AddRange(inputList);
            if (newList.Count > 1) newList.Sort();
            int lowerBound = 0;

            for (int i = 0; i < newList.Count; i++)
            {
                RangeGroupInfo g = (RangeGroupInfo)newList[i];
                bool Inserted = false;
                for (int j = lowerBound; j < this.children.Count; j++)
                {
                    if (g.CompareTo(children[j]) < 0)
                    {
                        g.SetParent(this);
                        children.Insert(j, g);
                        OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
                        // Later input items sort no lower, so the search for them resumes just
                        // after this insertion.
                        lowerBound = j + 1;
                        Inserted = true;
                        break;
                    }
                }
                // The item sorts after every remaining child, so it and all the rest of the sorted
                // input are appended in order.
                if (!Inserted)
                {
                    for (int j = i; j < newList.Count; j++)
                    {
                        ((RangeGroupInfo)newList[j]).SetParent(this);
                        children.Add(newList[j]);
                        OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupAdd));
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the field only; parentLoaded is left as it is.
        /// </summary>
        private void SetParent(RangeGroupInfo parentG)
        {
            parentInfo = parentG;
        }

        /// <summary>
        /// Writes through the shared IndexRange object, so anything holding the same object sees
        /// the new start.
        /// </summary>
        private void SetStart(int newStart)
        {
            LineSegment.p_a = newStart;
        }

        private void SetEnd(int newEnd)
        {
            LineSegment.p_b = newEnd;
        }

        /// <summary>
        /// Retrieves a String that represents the object.
        /// </summary>
        /// <returns>Returns a <see cref="T:System.String"/> that represents the object.</returns>
        public override string ToString()
        {
            // Lists groups breadth-first, one "Layer n:" section per depth, starting with this
            // node. For example, 0-9 with children 0-3 and 5-9 gives "Layer 1:(0,9),Layer
            // 2:(0,3),(5,9),".
            ArrayList listA = new ArrayList();
            listA.Add(this);
            ArrayList listB;
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            int layerNo = 0;
            while (listA.Count != 0)
            {
                listB = new ArrayList();
                layerNo++;
                s.Append("Layer " + layerNo.ToString() + ":");
                foreach (RangeGroupInfo g in listA)
                {
                    s.Append("(" + g.Start.ToString() + "," + g.End.ToString() + "),");
                    // Goes through ChildGroups, so model-backed nodes load their children while
                    // being printed.
                    listB.AddRange(g.ChildGroups);
                }

                listA = listB;
            }
            return s.ToString();
        }

        internal bool IsPositionGrouped(int start, int end)
        {
            bool result = false;

            // The check only applies once the tree is LayerLimit layers deep; below that, the
            // result is false.
            bool reachedMaxLayer = (LayerCount >= LayerLimit);

            if (reachedMaxLayer)
            {
                // Only the deepest layer is searched. The scan stops at the first group starting
                // after end, since groups come in ascending order.
                RangeGroupInfo[] list = GetGroupsAtLayer(this.LayerCount);
                bool found = false;
                for (int i = 0; i < list.Length && !found; i++)
                {
                    if (list[i].LineSegment.m_c(start, end)) found = true;
                    if (list[i].Start > end) break;
                }
                result = found;
            }

            return result;
        }

        /// <summary>
        /// Children containing start-1 grow their End by num and repeat the same step inside
        /// themselves. Children starting after start-1 get -num through ShiftPositions. Children
        /// ending before start-1 are untouched. For example, with start 6 and num 3, child 2-5
        /// becomes 2-8.
        /// </summary>
        internal void ExtendEnds(int start, int num)
        {
            int i;
            for (i = 0; i < this.children.Count; i++)
            {
                RangeGroupInfo thisG = (RangeGroupInfo)children[i];
                if (thisG.End >= start - 1 && start - 1 >= thisG.Start)
                {
                    thisG.LineSegment.p_b += num;
                    thisG.ExtendEnds(start, num);
                }
                else if (thisG.Start > start - 1)
                {
                    thisG.ShiftPositions(0 - num);
                }
            }
        }

        internal void ResizeRange(int start, int num)
        {
            int index, index2;
            int splitRangeIndex = -1;
            int addNum2 = 0;
            bool toDelete2 = false;
            bool toDelete = false;
            // The affected span is start..start+num-1; for example, start 4 and num 3 give 4-6.
            IndexRange newRange = new IndexRange(start, start + num - 1);
            GetAffectedRange(newRange, out index, out index2, true);
            ArrayList addToDeleteList = new ArrayList();
            // No child is touched, so only the children after index2 are shifted. When index2 is
            // -1, that is every child.
            if (index == -1 || index2 == -1 || index > index2)
            {
                for (int i = index2 + 1; i < children.Count; i++)
                {
                    ((RangeGroupInfo)children[i]).ShiftPositions(num);
                }
                return;
            }
            else
            {
                if (newRange.p_a <= ((RangeGroupInfo)children[index]).Start)
                {
                    // The span starts at or before the child and ends inside it, so its head is
                    // trimmed. For example, child 5-9 with span 4-6 gets deleteNum 2, a shift
                    // value of 1, its End reduced by 2, and recursion with 2.
                    if (newRange.p_b < ((RangeGroupInfo)children[index]).End)
                    {
                        int deleteNum = newRange.p_b - ((RangeGroupInfo)children[index]).Start + 1;
                        ((RangeGroupInfo)children[index]).ShiftPositions(((RangeGroupInfo)children[index]).Start - newRange.p_a);
                        ((RangeGroupInfo)children[index]).LineSegment.p_b -= deleteNum;
                        splitRangeIndex = index;
                        addNum2 = deleteNum;
                    }
                    else
                    {
                        // The span covers the whole first child, so it is queued for removal.
                        addToDeleteList.Add(index);
                    }
                }
                else
                {
                    if (newRange.p_b <= ((RangeGroupInfo)children[index]).End)
                    {
                        ((RangeGroupInfo)children[index]).LineSegment.p_b -= num;
                        addNum2 = num;
                    }
                    else
                    {
                        toDelete2 = true;
                        // The span runs past the child's end, so its tail is cut at the span
                        // start. For example, child 2-6 with span 4-8 records 3 removed positions
                        // and ends at 3.
                        addNum2 = ((RangeGroupInfo)children[index]).LineSegment.p_b - newRange.p_a + 1;
                        ((RangeGroupInfo)children[index]).LineSegment.p_b = newRange.p_a - 1;
                    }
                    splitRangeIndex = index;
                }
                // Children strictly between the first and last touched ones are fully covered and
                // are queued for removal.
                for (int i = index + 1; i < index2; i++)
                {
                    addToDeleteList.Add(i);
                }
                if (newRange.p_b > ((RangeGroupInfo)children[index2]).End)
                {
                    // The span covers the last touched child through its end, so it is removed if
                    // it differs from the first.
                    if (index2 > index) addToDeleteList.Add(index2);
                }
                else if (newRange.p_a < ((RangeGroupInfo)children[index2]).Start)
                {
                    if (index2 > index)
                    {
                        // The span ends inside a different last child, so that child's head is
                        // trimmed in the same way as above.
                        int deleteNum = newRange.p_b - ((RangeGroupInfo)children[index2]).Start + 1;
                        addNum2 = num;
                        ((RangeGroupInfo)children[index2]).LineSegment.m_d(((RangeGroupInfo)children[index2]).Start - newRange.p_a);
                        ((RangeGroupInfo)children[index2]).LineSegment.p_b -= deleteNum;
                        toDelete = true;
                        splitRangeIndex = index2;
                    }
                }
                for (int i = index2 + 1; i < children.Count; i++)
                {
                    ((RangeGroupInfo)children[i]).ShiftPositions(num);
                }
                // The first child lost its tail and the last lost its head. The two are joined:
                // the first takes the last's End and children, and the last is removed.
                if (toDelete2 && toDelete)
                {
                    ((RangeGroupInfo)children[index]).LineSegment.p_b = ((RangeGroupInfo)children[index2]).LineSegment.p_b;
                    ((RangeGroupInfo)children[index]).AddChildren((ArrayList)((RangeGroupInfo)children[index2]).ChildGroups);
                    addToDeleteList.Add(index2);
                    splitRangeIndex = index;
                }
                // Removes the highest positions first so the lower queued positions stay valid.
                // The split child's position moves down for each slot removed at or before it.
                for (int i = addToDeleteList.Count - 1; i >= 0; i--)
                {
                    children.RemoveAt((int)addToDeleteList[i]);
                    OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.ChildGroupRemove));
                    if (splitRangeIndex >= (int)addToDeleteList[i]) splitRangeIndex--;
                }
                if (splitRangeIndex >= 0)
                {
                    int tempStart = Math.Max(newRange.p_a, ((RangeGroupInfo)children[splitRangeIndex]).Start);
                    // Repeats the same adjustment inside the one child that was cut, starting at
                    // the later of the span start and that child's Start.
                    if (addNum2 > 0) ((RangeGroupInfo)children[splitRangeIndex]).ResizeRange(tempStart, addNum2);
                }
            }
        }

        internal void AddGroupRange(int start, int end)
        {
            AddGroup(new IndexRange(start, end));
        }

        internal void AddGroup(IndexRange m_a)
        {
            bool found = false;
            // Recursive calls can pass null here, because m_e may yield nothing for a child; such
            // calls stop at once.
            if (m_a == null) return;
            foreach (RangeGroupInfo thisG in children)
            {
                // Every child receives the recursive call with the range m_e gives for it. The
                // range is merged in at this level only when no child passes m_b for it.
                found = found || thisG.LineSegment.m_b(m_a);
                thisG.AddGroup(thisG.LineSegment.m_e(m_a));
            }
            if (!found)
            {
                this.MergeGroup(m_a);
            }
        }

        internal void DeleteRange(int start, int end)
        {
            DeleteSegment(new IndexRange(start, end));
        }

        internal void DeleteSegment(IndexRange g)
        {
            // Nothing happens unless this segment passes m_c for g.
            if (!this.LineSegment.m_c(g.p_a, g.p_b)) return;
            ArrayList list = new ArrayList();

            // The children are taken as a snapshot first, because RemoveSegment and the loop below
            // rearrange the live lists.
            list.AddRange(children);
            // Deleting exactly this group's range ungroups it: its children move up into the
            // parent in its place. This check reads the parentInfo field directly rather than the
            // lazy Parent.
            if (this.LineSegment.Equals(g) && parentInfo != null)
            {
                parentInfo.children.Remove(this);
                OnChanged(new RangeGroupInfoEventArgs(parentInfo, RangeGroupInfoEventType.ChildGroupRemove));
                parentInfo.AddChildren(list);
                return;
            }

            IndexRange newRange = LineSegment.m_e(g);

            this.RemoveSegment(newRange);

            // Each original child touched by g is then processed against the part of g inside it.
            foreach (RangeGroupInfo thisG in list)
            {
                if (!thisG.LineSegment.m_c(g.p_a, g.p_b)) continue;

                IndexRange childNewRange = thisG.LineSegment.m_e(g);
                // If that part equals both the child's range and its current parent's range, the
                // parent is removed from the grandparent and the child takes its place.
                if (childNewRange.Equals(thisG.LineSegment) && childNewRange.Equals(thisG.Parent.LineSegment))
                {
                    RangeGroupInfo thisParent = thisG.Parent.Parent;
                    if (thisParent != null)
                    {
                        thisParent.children.Remove(thisG.Parent);
                        OnChanged(new RangeGroupInfoEventArgs(thisParent, RangeGroupInfoEventType.ChildGroupRemove));
                        thisParent.AddChild(thisG);
                    }
                }
                else
                {
                    thisG.DeleteSegment(childNewRange);
                }

            }
        }

        internal RangeGroupInfo CreateGroupRange(int start, int end)
        {
            return CreateChildGroup(new IndexRange(start, end));
        }

        /// <summary>
        /// Returns a detached copy of the groups lying within g. OffsetGroup with 1 passes g.p_a -
        /// 1 to ShiftPositions; for example, g = 10-14 passes 9.
        /// </summary>
        internal RangeGroupInfo CreateChildGroup(IndexRange g)
        {
            RangeGroupInfo newGroup = new RangeGroupInfo(g.p_a, g.p_b);
            CopyGroupsInto(g, newGroup, this);
            OffsetGroup(newGroup, 1);
            return newGroup;
        }

        internal void PasteGroup(int newStart, RangeGroupInfo newGroup)
        {
            // Passes the copy's Start minus newStart to ShiftPositions on the copy and all its
            // nodes.
            OffsetGroup(newGroup, newStart);
            int newLength = newGroup.Length;

            // Clears the target span in every layer before grafting. For example, newStart 20 with
            // Length 5 clears 20 through 24.
            if (newLength > 0) DeleteRangeInAllLayers(newStart, newStart + newLength - 1);
            MergeGroupFrom(newGroup);
        }

        internal void SetState(GroupState s, bool notify)
        {
            // Setting the current state again is a no-op and raises nothing.
            if (state != s)
            {
                state = s;
                if (notify) OnChanged(new RangeGroupInfoEventArgs(this, RangeGroupInfoEventType.StateChange));
            }
        }

        internal int[] GetPositions(bool firstParentThenChild)
        { return GetPositionsFrom(firstParentThenChild, true); }

        /// <summary>
        /// Walks from Start to End, or backwards when fromStartToEnd is false. Each index not
        /// inside the next child, tested with m_a, is emitted; a child's range is jumped over.
        /// firstParentThenChild also skips the index just past the child. Backward walks insert at
        /// the front, so the result is ascending either way.
        /// </summary>
        internal int[] GetPositionsFrom(bool firstParentThenChild, bool fromStartToEnd)
        {
            ArrayList list = new ArrayList();
            int n = fromStartToEnd ? this.Start : this.End;
            int nTo = fromStartToEnd ? this.End : this.Start;
            int step = fromStartToEnd ? 1 : -1;
            int z = fromStartToEnd ? 0 : ChildGroups.Count - 1;
            while ((fromStartToEnd && n <= nTo) || !fromStartToEnd && n >= nTo)
            {
                // An index is emitted whenever there is no child left to compare against.
                if (IsLeaf()
                    || (fromStartToEnd && z >= ChildGroups.Count)
                    || (!fromStartToEnd && z < 0)
                    || !((RangeGroupInfo)ChildGroups[z]).LineSegment.m_a(n))
                {
                    if (fromStartToEnd) list.Add(n);
                    else list.Insert(0, n);
                    n += step;
                }
                else
                {
                    // For example, moving forward past child 3-5 sets n to 6, or 7 with
                    // firstParentThenChild. The walk then moves on to the next child.
                    n = ((fromStartToEnd) ? ((RangeGroupInfo)ChildGroups[z]).End : ((RangeGroupInfo)ChildGroups[z]).Start) + step;
                    if (firstParentThenChild) n += step;
                    z += step;
                }

            }
            int[] results = new int[list.Count];
            list.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Goes through ChildGroups, so a model-backed node loads its children when tested.
        /// </summary>
        internal virtual bool IsLeaf() { return (ChildGroups == null || ChildGroups.Count == 0); }

        /// <summary>
        /// Descends level-1 times through the child containing row. At the last step, the child is
        /// returned only if it ends exactly at row; otherwise the result is null.
        /// </summary>
        internal RangeGroupInfo FindGroupEndingAt(int level, int row)
        {
            RangeGroupInfo t_tempG = FindChildAt(row);
            if (level > 1)
            {
                if (t_tempG != null)
                {
                    return t_tempG.FindGroupEndingAt(level - 1, row);
                }
            }
            else
            {
                if (t_tempG != null && t_tempG.End == row)
                {
                    return t_tempG;
                }
            }
            return null;
        }

        /// <summary>
        /// Same descent as FindGroupEndingAt, but returns the group containing row at that level,
        /// whatever its end.
        /// </summary>
        internal RangeGroupInfo FindGroupAt(int level, int row)
        {
            RangeGroupInfo t_tempG = FindChildAt(row);
            if (level > 1)
            {
                if (t_tempG != null)
                {
                    return t_tempG.FindGroupAt(level - 1, row);
                }
            }
            else
            {
                return t_tempG;
            }
            return null;
        }

        internal RangeGroupInfo[] GetGroupsAtLayer(int level)
        {
            // Valid levels run from 1 to LayerCount; anything else, and an empty result, give
            // null.
            if (level <= 0 || level > this.LayerCount)
            {
                return null;
            }
            System.Collections.Generic.List<RangeGroupInfo> l = CollectGroupsAtLayer(level);
            if (l.Count == 0) return null;
            return l.ToArray();
        }

        /// <summary>
        /// Levels are counted with the top node excluded: from the top node, level 1 means its
        /// children.
        /// </summary>
        private System.Collections.Generic.List<RangeGroupInfo> CollectGroupsAtLayer(int nLevel)
        {
            System.Collections.Generic.List<RangeGroupInfo> l;
            int num = nLevel;
            if (num == 1)
            {
                l = new System.Collections.Generic.List<RangeGroupInfo>();
                if (this.Parent != null)
                {
                    l.Add(this);
                }
                else
                {
                    l.AddRange((RangeGroupInfo[])children.ToArray(typeof(RangeGroupInfo)));
                }
            }
            else
            {
                // The top node adds one so its own step is not counted. A call with 2 from the top
                // therefore reaches each child with 2, and each child returns its children.
                if (this.Parent == null) nLevel++;
                l = new System.Collections.Generic.List<RangeGroupInfo>(children.Count);
                foreach (RangeGroupInfo op in children)
                {
                    l.AddRange(op.CollectGroupsAtLayer(nLevel - 1));
                }
            }

            return l;
        }

        internal RangeGroupInfo SplitGroup(int start, int end)
        {
            // Copies the span first, while it still exists, then removes it from every layer.
            RangeGroupInfo tempG = CreateGroupRange(start, end);
            DeleteRangeInAllLayers(start, end);
            return tempG;
        }

        #region ISerializable Members

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Written under the same keys the serialization constructor reads. The parent is
            // stored too, so the formatter receives the whole linked tree.
            info.AddValue(status, state);
            info.AddValue(parentGroup, parentInfo);
            info.AddValue(lineSegment, segment);
            info.AddValue(childGroups, children);
        }

        #endregion ISerializable Members

        #region ISerializeSupport Members

        /// <summary>
        /// Serializes the specified object.  Returns <b>true</b> if the object was serialized;
        /// otherwise returns <b>false</b>.
        /// </summary>
        /// <param name="w">The XML that serializes the object.</param>
        public bool Serialize(XmlTextWriter w)
        {
            // Writes a Group element with Status, Start and End attributes, with the children
            // nested inside it.
            w.WriteStartElement(group);
            w.WriteAttributeString(status, state.ToString());
            w.WriteAttributeString(start, segment.p_a.ToString());
            w.WriteAttributeString(end, segment.p_b.ToString());

            for (int i = 0; i < children.Count; i++)
            {
                RangeGroupInfo g = (RangeGroupInfo)children[i];
                g.Serialize(w);
            }

            // A group without children gets WriteFullEndElement, which writes an explicit closing
            // tag instead of a self-closing one.
            if (children.Count != 0)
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
        /// Deserializes objects.  Returns <b>true</b> if the object is deserialized;
        /// otherwise, returns <b>false</b>.
        /// </summary>
        /// <param name="r">The XML that deserializes the object.</param>
        /// <param name="firstElementIsRead">Specifies whether the first element is read.</param>
        public bool Deserialize(XmlNodeReader r, bool firstElementIsRead)
        {
            // thisIndex records the depth of this level's first Group element. An end element
            // shallower than that, or a RowGroup or ColumnGroup end element, stops the loop.
            bool readNext = !firstElementIsRead;
            bool result = true;
            int thisIndex = firstElementIsRead ? r.Depth : -1;
            while (result)
            {
                if ((readNext && !r.Read())) break;
                else readNext = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals(group))
                        {
                            thisIndex = (thisIndex != -1) ? thisIndex : r.Depth;
                            // The first Group fills this node itself when its segment passes m_f;
                            // otherwise each Group becomes a new node.
                            bool oneLine = segment.m_f();
                            RangeGroupInfo thisG = oneLine ? this : new RangeGroupInfo();
                            bool ok = r.MoveToAttribute(end);

                            // End is read before Start. XmlConvert.ToInt32 throws on text that is
                            // not an integer.
                            thisG.SetEnd(XmlConvert.ToInt32(r.Value));
                            ok = r.MoveToAttribute(start);
                            thisG.SetStart(XmlConvert.ToInt32(r.Value));
                            // A new node is attached only if 0 <= Start <= End and this segment
                            // passes m_b for it. Otherwise it is dropped, together with whatever
                            // nested elements it fills.
                            if (0 <= thisG.Start && thisG.Start <= thisG.End && !oneLine && segment.m_b(thisG.LineSegment))
                            {
                                AddChild(thisG);
                            }
                            ok = r.MoveToAttribute(status);
                            // Any Status text other than the Collapsed name gives Expanded. The
                            // change is raised as a notification.
                            thisG.SetState(r.Value == GroupState.Collapsed.ToString() ? GroupState.Collapsed : GroupState.Expanded, true);
                            if (!r.IsEmptyElement)
                            {
                                // The end of input ends reading, still reporting success.
                                if (!r.Read()) return true;
                                if (r.NodeType == XmlNodeType.Element && r.Name.Equals(group))
                                {
                                    thisG.Deserialize(r, true);
                                }
                                else if (r.NodeType == XmlNodeType.EndElement && r.Name.Equals(group))
                                {
                                    // The group was empty. Its end element is left to be handled
                                    // on the next pass instead of reading past it.
                                    readNext = false;
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("RowGroup") || r.Name.Equals("ColumnGroup"))
                        {
                            result = false;
                        }
                        else if (r.Depth < thisIndex)
                        {
                            result = false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Deserializes the object.  Returns <b>true</b> if the object is deserialized;
        /// otherwise, returns <b>false</b>.
        /// </summary>
        /// <param name="reader">The XML that deserializes the object.</param>
        public bool Deserialize(XmlNodeReader reader)
        {
            return Deserialize(reader, false);
        }

        #endregion ISerializeSupport Members

        #region IComparable Members

        /// <summary>
        /// Compares the range groupings.
        /// </summary>
        /// <param name="obj">A <see cref="T:FarPoint.Win.Spread.RangeGroupInfo"/> class.</param>
        public int CompareTo(object obj)
        {
            // Anything that is not a RangeGroupInfo sorts first. Otherwise the order is that of
            // the two IndexRange objects; AddChildren's sort and merge rely on it.
            RangeGroupInfo g2 = obj as RangeGroupInfo;
            if (g2 == null) return -1;
            return LineSegment.CompareTo(g2.LineSegment);
        }

        #endregion IComparable Members

        #region ICloneable Members

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A deep copy of this object.</returns>
        public object Clone()
        {
            // Copies range, state and the children recursively, each child pointing at the new
            // node. The model, level and row flag are not copied, and the copy has no parent.
            RangeGroupInfo g = new RangeGroupInfo(this.segment.p_a, this.segment.p_b);
            g.SetState(this.State, false);
            g.childrenLoaded = this.childrenLoaded;
            foreach (RangeGroupInfo thisG in this.children)
            {
                RangeGroupInfo temp = (RangeGroupInfo)thisG.Clone();
                temp.SetParent(g);
                g.children.Add(temp);
                // Each added child is reported through this original node's OnChanged, so the
                // event reaches the original tree's top node.
                this.OnChanged(new RangeGroupInfoEventArgs(g, RangeGroupInfoEventType.ChildGroupAdd));
            }

            return g;
        }

        #endregion ICloneable Members

        /// <summary>
        /// Reads the field directly, so unlike IsLeaf it never triggers a model lookup.
        /// </summary>
        internal bool HasChildren()
        {
            return (this.children != null && this.children.Count > 0);
        }
    }
}
