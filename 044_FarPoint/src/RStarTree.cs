/*
 * Keeps a two-dimensional tree of rectangles in which a node holds at most five children. An
 * insertion uses _ChooseSubtree to pick a target node and adds the entry there. On overflow it
 * runs _OverflowTreatment, which either pulls out the child farthest from the node's center and
 * reinserts it, or splits the node along the sort order with the smallest total margin.
 * _AdjustTree then carries the new sibling or the enlarged bounds upward and builds a new root
 * when the old one was split. The bitArray field is shared across these recursive calls and
 * records which levels have already used their one reinsertion during the current Insert.
 */
using System;
using System.Collections.Generic;

internal class RStarTree<T> : RTree<T>
{
    //Fields
    private ulong[] bitArray;

    //Methods
    public sealed override void Insert(int left, int right, int top, int bottom, T item)
    {
        // The first call sizes the array for the current Height (Height 10 gives one word). Later
        // calls only zero it, so every Insert starts with reinsertion available again at each
        // level.
        if (this.bitArray == null)
        {
            this.bitArray = new ulong[(this.Height >> 6) + 1];
        }
        else
        {
            Array.Clear(this.bitArray, 0, this.bitArray.Length);
        }
        base.Insert(left, right, top, bottom, item);
    }

    protected sealed override void InsertEntry(DataEntry entry)
    {
        // Data entries always go to the deepest level, Height.
        this._InsertAt(entry, this.Height);
    }

    /// <summary>
    /// Places entry in a node at the given level and repairs the tree; a sixth child makes the node
    /// overflow.
    /// </summary>
    private void _InsertAt(Entry2 entry, int level)
    {
        Branch node = this._ChooseSubtree(entry, level);
        node.AddChild(entry);
        if (node.Children.Count > 5)
        {
            Branch left;
            Branch right;
            // After a reinsertion left stays null and nothing more happens here, because _Reinsert
            // has already sent the moved child back through _InsertAt.
            this._OverflowTreatment(node, level, out left, out right);
            if (left != null)
            {
                // The two halves replace the node: left takes over the node's parent before the
                // node is deleted, and _AdjustTree then attaches both halves to that parent.
                left.Parent = node.Parent;
                this.DeleteNode(node);
                this._AdjustTree(left, right, level);
            }
        }
        else
        {
            // No split happened, so only the node's bounds need to grow to cover the new child.
            this._AdjustTree(node, null, level);
        }
    }

    private bool _IsBitClear(int level)
    {
        // Levels below 2 throw.
        if (level < 2)
        {
            throw new ArgumentException();
        }
        ulong bits;
        // For level 70 the word is bitArray[1], and the bit is 63 - (70 & 63) = 57; levels up to
        // 63 read word 0 directly.
        if (level > 0x3f)
        {
            bits = this.bitArray[level >> 6];
            level &= 0x3f;
        }
        else
        {
            bits = this.bitArray[0];
        }
        return ((((long)bits) & (((long)1L) << (0x3f - level))) == 0);
    }

    /// <summary>
    /// Uses the same word and bit layout as _IsBitClear, so the two must change together.
    /// </summary>
    private void _SetBit(int level)
    {
        if (level > 0x3f)
        {
            int index = level >> 6;
            level &= 0x3f;
            this.bitArray[index] |= ((ulong)1L) << (0x3f - level);
        }
        else
        {
            this.bitArray[0] |= ((ulong)1L) << (0x3f - level);
        }
    }

    private void _OverflowTreatment(Branch node, int level, out Branch left, out Branch right)
    {
        // The root is always split. Any other node reinserts on the first overflow at its level
        // within the current Insert and splits on later ones. left and right come back null after
        // a reinsertion, which is how callers tell the two cases apart.
        if ((node != this.Root) && this._IsBitClear(level))
        {
            this._SetBit(level);
            this._Reinsert(node, level);
            left = null;
            right = null;
        }
        else
        {
            this.SplitNode(node, out left, out right);
        }
    }

    private void _Reinsert(Branch node, int level)
    {
        List<Entry2> children = node.Children;
        CenterDistanceComparer comparer = new CenterDistanceComparer(node.Bounds);
        // CenterDistanceComparer sorts children farthest from the node's center first, so the
        // single entry removed below is the outermost one.
        children.Sort(comparer);

        Entry2[] removed = new Entry2[1];
        children.CopyTo(0, removed, 0, 1);
        children.RemoveRange(0, 1);
        // Bounds are shrunk up the tree before reinserting, so _ChooseSubtree sees the node
        // without the removed child.
        node.RecalculateBoundsUpward();
        int height = this.Height;
        for (int index = 0; index < 1; index++)
        {
            this._InsertAt(removed[index], level);
            // Levels count down from the root. If the reinsertion split its way up and added a
            // root, level is shifted by the growth so it still names the same depth above the
            // leaves.
            if (this.Height > height)
            {
                level += this.Height - height;
                height = this.Height;
            }
        }
    }

    /// <summary>
    /// Carries a change at the given level upward. With a sibling, both halves are added to the
    /// parent, and an overflow there is treated one level higher, recursively; without one, the
    /// node's bounds grow to take in its last child.
    /// </summary>
    private void _AdjustTree(Branch node, Branch sibling, int level)
    {
        Branch parent;
        // When Root is null, as the overflow branch below arranges before splitting the root, a
        // fresh root becomes the halves' parent and the tree gains a level.
        if (this.Root == null)
        {
            this.Root = new Branch();
            node.Parent = this.Root;
            this.Height++;
            // bitArray must hold bit index Height: at Height 64 it grows from one word to two,
            // since 64 >> 6 is 1.
            if (this.Height % 0x40 == 0)
            {
                int length = (this.Height / 0x40) + 1;
                ulong[] dst = new ulong[length];
                Array.Copy(this.bitArray, dst, this.bitArray.Length);
                this.bitArray = dst;
            }
        }
        parent = node.Parent;
        if (sibling != null)
        {
            parent.AddChild(node);
            parent.AddChild(sibling);
            // A parent overflow is treated at level - 1. If the parent splits, its halves replace
            // it and the recursion attaches them one level higher. Both outcomes already refresh
            // bounds, so the method returns.
            if (parent.Children.Count > 5)
            {
                Branch left;
                Branch right;
                this._OverflowTreatment(parent, level - 1, out left, out right);
                if (left != null)
                {
                    if (parent == this.Root)
                    {
                        this.Root = null;
                    }
                    left.Parent = parent.Parent;
                    this.DeleteNode(parent);
                    this._AdjustTree(left, right, level - 1);
                }
                return;
            }
        }
        else
        {
            node.Bounds.ExpandToInclude(node.Children[node.Children.Count - 1].Bounds);
        }
        // Parent bounds are recomputed up the tree because the node or its new sibling may now
        // reach beyond them.
        if (parent != null)
        {
            parent.RecalculateBoundsUpward();
        }
    }

    protected sealed override Leaf ChooseLeaf(Entry2 entry)
    {
        return (Leaf)this._ChooseSubtree(entry, this.Height);
    }

    protected sealed override Branch ChooseNode(Entry2 entry)
    {
        // A node entry goes to depth Height minus the value GetNodeLevel returns for it, so
        // _ChooseSubtree stops that far above the leaves.
        return this._ChooseSubtree(entry, this.Height - this.GetNodeLevel((Branch)entry));
    }

    /// <summary>
    /// Walks down from the root until it reaches a leaf or has descended level - 1 times, counting
    /// the root as level 1. For level 3 it steps to depth 2, then to depth 3, and returns that
    /// node.
    /// </summary>
    private Branch _ChooseSubtree(Entry2 entry, int level)
    {
        Branch node = this.Root;
        Rect2 bounds = entry.Bounds;
        int depth = 1;
        while (!node.IsLeaf && depth++ < level)
        {
            List<Entry2> children = node.Children;
            Branch first = (Branch)children[0];
            // Whether the children are leaves is decided from the first child alone. In that case
            // the child whose entries overlap the new entry least wins, and area enlargement is
            // computed lazily, only when overlaps tie.
            if (first.IsLeaf)
            {
                long bestEnlargement = long.MaxValue;
                long bestOverlap = this._GetOverlap(first.Children, entry);
                int best = 0;
                for (int index = 0, count = children.Count; index < count; index++)
                {
                    long overlap = this._GetOverlap(((Leaf)children[index]).Children, entry);
                    if (overlap < bestOverlap)
                    {
                        bestOverlap = overlap;
                        bestEnlargement = long.MaxValue;
                        best = index;
                    }
                    else if (overlap == bestOverlap)
                    {
                        if (bestEnlargement == long.MaxValue)
                        {
                            bestEnlargement = bounds.Union(children[best].Bounds).Area() - children[best].Bounds.Area();
                        }
                        long enlargement = bounds.Union(children[index].Bounds).Area() - children[index].Bounds.Area();
                        if (bestEnlargement < enlargement)
                        {
                            bestEnlargement = enlargement;
                            best = index;
                        }
                    }
                }
                node = (Branch)children[best];
            }
            else
            {
                // Above the leaf level, the child needing the least enlargement is taken.
                node = (Branch)children[this.PickLeastEnlargement(children, entry)];
            }
        }
        return node;
    }

    /// <summary>
    /// Sums the overlap area between entry and each child; an intersection counts only when its
    /// Right is positive.
    /// </summary>
    private long _GetOverlap(List<Entry2> children, Entry2 entry)
    {
        Rect2 bounds = entry.Bounds;
        long total = 0L;
        for (int i = 0, count = children.Count; i < count; i++)
        {
            Rect2 intersection = children[i].Bounds.Intersection(bounds);
            if (intersection.Right > 0)
            {
                total += intersection.Area();
            }
        }
        return total;
    }

    /// <summary>
    /// For each of four sort orders, builds three candidate splits that put the first 2, 3 or 4
    /// sorted entries in one group and the rest in the other. With six children, the smaller group
    /// always has at least two entries.
    /// </summary>
    protected sealed override void SplitNode(Branch node, out Branch left, out Branch right)
    {
        List<Entry2> byMinX = new List<Entry2>(node.Children);
        List<Entry2> byMinY = new List<Entry2>(node.Children);
        List<Entry2> byMaxX = new List<Entry2>(node.Children);
        List<Entry2> byMaxY = new List<Entry2>(node.Children);
        byMinX.Sort(MinXComparer.Instance);
        byMinY.Sort(MinYComparer.Instance);
        byMaxX.Sort(MaxXComparer.Instance);
        byMaxY.Sort(MaxYComparer.Instance);
        List<Entry2>[] sortedLists = new List<Entry2>[] { byMinX, byMinY, byMaxX, byMaxY };
        List<Entry2>[] firstGroups = new List<Entry2>[4];
        List<Entry2>[] secondGroups = new List<Entry2>[4];
        bool isLeaf = node.IsLeaf;
        int count = node.Children.Count;

        for (int axis = 0; axis < 4; axis++)
        {
            List<Entry2> entries = sortedLists[axis];
            List<Entry2> firsts = new List<Entry2>();
            List<Entry2> seconds = new List<Entry2>();
            firstGroups[axis] = firsts;
            secondGroups[axis] = seconds;
            bool isFirst = true;
            for (int split = 2; split < 5; split++)
            {
                Branch first, second;
                if (isLeaf)
                {
                    first = new Leaf();
                    second = new Leaf();
                }
                else
                {
                    first = new Branch();
                    second = new Branch();
                }

                firsts.Add(first);
                seconds.Add(second);

                for (int k = 0; k < split; k++)
                {
                    first.Children.Add(entries[k]);
                }
                for (int m = split; m < count; m++)
                {
                    second.Children.Add(entries[m]);
                }
                if (isFirst)
                {
                    first.RecalculateBounds();
                    isFirst = false;
                }
                else
                {
                    // Each later candidate adds one entry to the previous first group, so its
                    // bounds are the previous bounds joined with that entry instead of a full
                    // recompute.
                    first.Bounds = firsts[firsts.Count - 2].Bounds.Union(entries[split - 1].Bounds);
                }
                second.RecalculateBounds();
            }
        }
        long[] margins = new long[4];

        // margins[axis] totals the margins of both groups over the three candidates of that sort
        // order.
        for (int axis = 0; axis < 4; axis++)
        {
            long total = 0L;
            List<Entry2> firsts = firstGroups[axis];
            List<Entry2> seconds = secondGroups[axis];
            for (int i = 0, groupCount = firsts.Count; i < groupCount; i++)
            {
                total += firsts[i].Bounds.Margin() + seconds[i].Bounds.Margin();
            }
            margins[axis] = total;
        }
        int index;
        // Chooses the order with the smallest total; order 0 wins any tie it is part of.
        if ((margins[0] <= margins[1]) && (margins[0] <= margins[2]) && (margins[0] <= margins[3]))
        {
            index = 0;
        }
        else if ((margins[1] < margins[2]) && (margins[1] <= margins[3]))
        {
            index = 1;
        }
        else if (margins[2] <= margins[3])
        {
            index = 2;
        }
        else
        {
            index = 3;
        }

        List<Entry2> firstCandidates = firstGroups[index];
        List<Entry2> secondCandidates = secondGroups[index];
        // Within the chosen order, the candidate with the least overlap between its groups wins,
        // and ties go to the smaller combined area, computed lazily.
        long bestOverlap = firstCandidates[0].Bounds.Intersection(secondCandidates[0].Bounds).Area();
        int best = 0;
        long bestArea = long.MaxValue;
        for (int i = 1, candidateCount = firstCandidates.Count; i < candidateCount; i++)
        {
            long overlap = firstCandidates[i].Bounds.Intersection(secondCandidates[i].Bounds).Area();
            if (overlap < bestOverlap)
            {
                bestOverlap = overlap;
                bestArea = long.MaxValue;
                best = i;
            }
            else if (overlap == bestOverlap)
            {
                if (bestArea == long.MaxValue)
                {
                    bestArea = firstCandidates[best].Bounds.Union(secondCandidates[best].Bounds).Area();
                }
                long area = firstCandidates[i].Bounds.Union(secondCandidates[i].Bounds).Area();
                if (area < bestArea)
                {
                    bestArea = area;
                    best = i;
                }
            }
        }
        left = (Branch)firstCandidates[best];
        right = (Branch)secondCandidates[best];
        // Branch children are nodes themselves, so their Parent must point at the half that now
        // holds them; leaf entries are left alone.
        if (!isLeaf)
        {
            List<Entry2> children = left.Children;
            for (int i = 0, childCount = children.Count; i < childCount; i++)
            {
                ((Branch)children[i]).Parent = left;
            }
            children = right.Children;
            for (int i = 0, childCount = children.Count; i < childCount; i++)
            {
                ((Branch)children[i]).Parent = right;
            }
        }
    }

    /// <summary>
    /// These four comparers order entries by Bounds.Left, Bounds.Right, Bounds.Top and
    /// Bounds.Bottom respectively, giving SplitNode its four sort orders.
    /// </summary>
    private class MinXComparer : IComparer<Entry2>
    {
        public static readonly MinXComparer Instance = new MinXComparer();

        public int Compare(Entry2 x, Entry2 y)
        {
            return x.Bounds.Left - y.Bounds.Left;
        }
    }

    private class MinYComparer : IComparer<Entry2>
    {
        public static readonly MinYComparer Instance = new MinYComparer();

        public int Compare(Entry2 x, Entry2 y)
        {
            return x.Bounds.Right - y.Bounds.Right;
        }
    }

    private class MaxXComparer : IComparer<Entry2>
    {
        public static readonly MaxXComparer Instance = new MaxXComparer();

        public int Compare(Entry2 x, Entry2 y)
        {
            return x.Bounds.Top - y.Bounds.Top;
        }
    }

    private class MaxYComparer : IComparer<Entry2>
    {
        public static readonly MaxYComparer Instance = new MaxYComparer();

        public int Compare(Entry2 x, Entry2 y)
        {
            return x.Bounds.Bottom - y.Bounds.Bottom;
        }
    }

    /// <summary>
    /// Centers are kept doubled (Left + Right instead of their mean) on both sides of the
    /// comparison, which avoids division without changing the order.
    /// </summary>
    private class CenterDistanceComparer : IComparer<Entry2>
    {
        private int centerX;
        private int centerY;

        public CenterDistanceComparer(Rect2 bounds)
        {
            this.centerX = bounds.Left + bounds.Right;
            this.centerY = bounds.Top + bounds.Bottom;
        }

        public int Compare(Entry2 x, Entry2 y)
        {
            long xa = (long)x.Bounds.Left + (long)x.Bounds.Right - this.centerX;
            long ya = (long)x.Bounds.Top + (long)x.Bounds.Bottom - this.centerY;
            long xb = (long)y.Bounds.Left + (long)y.Bounds.Right - this.centerX;
            long yb = (long)y.Bounds.Top + (long)y.Bounds.Bottom - this.centerY;
            // Returns the sign of y's squared distance minus x's, so sorting puts the farthest
            // entry first: with the center at 0, an entry at doubled offset 6 sorts before one at
            // 2.
            return Math.Sign((xb * xb) + (yb * yb) - (xa * xa) - (ya * ya));
        }
    }
}
