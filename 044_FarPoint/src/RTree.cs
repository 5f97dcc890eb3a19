/*
 * Stores values of type T under integer rectangles in an R-tree and answers area searches and
 * per-column row-occupancy queries. It also shifts or trims every stored rectangle when rows or
 * columns are inserted or removed. Rect2 holds the bounds, and a negative Left or Top makes that
 * axis count as fully covered in Area, Contains and Intersects. Insert turns a start-and-count
 * into end coordinates and descends through ChooseLeaf. When a node exceeds MaxEntries, SplitNode
 * and AdjustTree carry the split upward, adding a new root if the old one splits. RemoveItem finds
 * an exact match with DeleteHelper; Delete then detaches nodes left with fewer than two children
 * and reinserts their entries, relying on Parent links that match the Children lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The tree state is Root plus Height. Root is a Leaf while Height is 1, and only Leaf nodes hold
/// DataEntry children.
/// </summary>
internal class RTree<T>
{
    // Internal sub-class
    [System.Serializable]
    public struct Rect2
    {
        /// <summary>
        /// Returned by Intersection when the two rectangles share no span on one of the axes.
        /// </summary>
        public static readonly Rect2 Empty;

        #region
        static Rect2()
        {
            Rect2.Empty = new Rect2(0, 0, 0, 0);
        }
        #endregion

        // Public field
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;

        /// <summary>
        /// The arguments come in left, top, right, bottom order, unlike the field order. Right and
        /// Bottom are exclusive ends, so the rectangle 2,3,5,4 covers Left/Right 2..4 and
        /// Top/Bottom 3.
        /// </summary>
        public Rect2(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Right = right;
            this.Top = top;
            this.Bottom = bottom;
        }

        /// <summary>
        /// A negative start counts that axis as int.MaxValue wide, so the product is computed in
        /// long. For example, Left 2, Right 5, Top 0, Bottom 4 gives 3 * 4 = 12, and Left -1 with
        /// the same Top/Bottom gives int.MaxValue * 4. Even int.MaxValue squared fits in a long.
        /// </summary>
        public long Area()
        {
            return ((long)(Left < 0 ? int.MaxValue : Right - Left)) * (long)((Top < 0 ? int.MaxValue : Bottom - Top));
        }

        public long Margin()
        {
            return (Left < 0 ? int.MaxValue : Right - Left) +
                (Top < 0 ? int.MaxValue : Bottom - Top);
        }

        /// <summary>
        /// Grows this rectangle in place. Because Rect2 is a struct, the change persists only when
        /// the call is made on a stored field or variable, such as a node's Bounds field, and not
        /// on a copy.
        /// </summary>
        public void ExpandToInclude(Rect2 mbr)
        {
            if (Left > mbr.Left) Left = mbr.Left;
            if (Top > mbr.Top) Top = mbr.Top;
            if (Right < mbr.Right) Right = mbr.Right;
            if (Bottom < mbr.Bottom) Bottom = mbr.Bottom;
        }

        /// <summary>
        /// Returns the covering rectangle without changing either operand. The split and choose
        /// methods compare its Area with the original Area to measure enlargement.
        /// </summary>
        public Rect2 Union(Rect2 mbr)
        {
            return new Rect2(
                Left > mbr.Left ? mbr.Left : Left,
                Top > mbr.Top ? mbr.Top : Top,
                Right < mbr.Right ? mbr.Right : Right,
                Bottom < mbr.Bottom ? mbr.Bottom : Bottom);
        }

        /// <summary>
        /// The ends are compared inclusively, and a negative start on this rectangle's axis
        /// contains anything on that axis. For example, 0,0,5,5 contains 1,1,5,5, and a rectangle
        /// with Left -1 contains any Left/Right span whose Top/Bottom fits.
        /// </summary>
        public bool Contains(Rect2 mbr)
        {
            return ((Left <= mbr.Left && Right >= mbr.Right) || Left < 0) &&
                    ((Top <= mbr.Top && Bottom >= mbr.Bottom) || Top < 0);
        }

        /// <summary>
        /// Tests overlap with the half-open window where row1..row2 is compared with Left/Right and
        /// col1..col2 with Top/Bottom. On each axis, a negative start on either side counts as
        /// overlapping. For example, Left 2, Right 5, Top 0, Bottom 3 against window 4,1,6,2
        /// overlaps: 4 &lt; 5, 2 &lt; 6, and 1 &lt; 3, 0 &lt; 2.
        /// </summary>
        public bool Intersects(int row1, int col1, int row2, int col2)
        {
            if ((row1 < this.Right && this.Left < row2) || this.Left < 0 || row1 < 0)
            {
                // The Top/Bottom spans are disjoint and this rectangle is bounded there, so only a
                // query with a negative col1 still counts as a hit.
                if ((col1 >= this.Bottom || this.Top >= col2) && this.Top >= 0)
                {
                    return col1 < 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Intersects each axis separately. If one side has a negative start on an axis, the other
        /// side's span is taken as is on that axis.
        /// </summary>
        public Rect2 Intersection(Rect2 mbr)
        {
            int top, bottom;

            if (this.Top < 0)
            {
                top = mbr.Top;
                bottom = mbr.Bottom;
            }
            else if (mbr.Top < 0)
            {
                top = this.Top;
                bottom = this.Bottom;
            }
            else
            {
                top = Math.Max(this.Top, mbr.Top);
                bottom = Math.Min(this.Bottom, mbr.Bottom);

                // Equal ends mean the spans only touch, because ends are exclusive, so this counts
                // as no overlap as well.
                if (bottom <= top)
                {
                    return RTree<T>.Rect2.Empty;
                }
            }

            int left, right;

            if (this.Left < 0)
            {
                left = mbr.Left;
                right = mbr.Right;
            }
            else if (mbr.Left < 0)
            {
                left = this.Left;
                right = this.Right;
            }
            else
            {
                left = Math.Max(this.Left, mbr.Left);
                right = Math.Min(this.Right, mbr.Right);

                if (right <= left)
                {
                    return RTree<T>.Rect2.Empty;
                }

            }

            return new Rect2(left, top, right, bottom);
        }

        public override int GetHashCode()
        {
            // Mixes the four fields by XOR, shifting Top, Right and Bottom by different amounts so
            // that equal values in different fields do not simply cancel.
            return Left ^ ((Top << 13) | (Top >> 19)) ^ ((Right << 26) | (Right >> 6)) ^ ((Bottom << 7) | (Bottom >> 25));
        }

        public override bool Equals(object obj)
        {
            // Casts without a type check, so obj must be a boxed Rect2.
            Rect2 mbr = (Rect2)obj;
            return mbr.Left == Left && mbr.Top == Top && mbr.Right == Right && mbr.Bottom == Bottom;
        }

        /// <summary>
        /// Compares field by field, which is the exact-bounds equality DeleteHelper uses to match
        /// an entry.
        /// </summary>
        public static bool operator ==(Rect2 left, Rect2 right)
        {
            return left.Left == right.Left && left.Top == right.Top && left.Right == right.Right && left.Bottom == right.Bottom;
        }

        public static bool operator !=(Rect2 left, Rect2 right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// Common base of tree nodes and stored values. For Branch, IsBranch is true; Leaf overrides it
    /// to false with IsLeaf true; DataEntry sets IsData true and the other two flags false.
    /// Traversals branch on these flags and not on runtime types.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("[{MBR.Left}, {MBR.Top}, {MBR.Right}, {MBR.Bottom}]")]
    public abstract class Entry2
    {
        public Rect2 Bounds;

        internal virtual bool IsBranch
        {
            get
            {
                return true;
            }
        }

        internal virtual bool IsLeaf
        {
            get
            {
                return false;
            }
        }

        internal virtual bool IsData
        {
            get
            {
                return false;
            }
        }

        internal Entry2()
        {
        }

        public Entry2(int left, int top, int right, int bottom)
        {
            Bounds = new Rect2(left, top, right, bottom);
        }

        public Entry2(Rect2 mbr)
        {
            Bounds = mbr;
        }
    }

    /// <summary>
    /// Inner node. Parent is set through AddChild and AddChildren, and it is read by
    /// RecalculateBoundsUpward, Delete and DeleteNode.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("[{MBR.Left}, {MBR.Top}, {MBR.Right}, {MBR.Bottom}] {IsLeaf ? \"Leaf\" : \"Node\"} Count={Nodes.Count}")]
    public class Branch : Entry2
    {
        public List<Entry2> Children;
        public Branch Parent;

        internal Branch()
        {
            Children = new List<Entry2>();
        }

        public Branch(int left, int top, int right, int bottom)
            : base(left, top, right, bottom)
        {
            Children = new List<Entry2>();
        }

        public Branch(Rect2 mbr)
            : base(mbr)
        {
            Children = new List<Entry2>();
        }

        /// <summary>
        /// Needs at least one child, because Children[0] is read unconditionally. For example,
        /// children 0,0,2,2 and 1,1,4,3 give 0,0,4,3.
        /// </summary>
        internal void RecalculateBounds()
        {
            int num = this.Children.Count;

            if (num == 1)
            {
                base.Bounds = Children[0].Bounds;
            }
            else
            {
                base.Bounds = Children[0].Bounds;

                for (int i = 1; i < num; i++)
                {
                    // Bounds is a field, so ExpandToInclude updates the node's stored rectangle
                    // directly.
                    Bounds.ExpandToInclude(Children[i].Bounds);
                }
            }
        }

        /// <summary>
        /// Recomputes this node and every ancestor up to the node with no Parent, so a change at a
        /// leaf reaches the root's Bounds.
        /// </summary>
        internal void RecalculateBoundsUpward()
        {
            Branch prctNode = this;

            do
            {
                prctNode.RecalculateBounds();
                prctNode = prctNode.Parent;
            } while (prctNode != null);
        }

        internal void AddChild(Entry2 child)
        {
            // A DataEntry has no Parent field, so only Branch and Leaf children are linked back to
            // this node.
            if (!child.IsData)
            {
                ((Branch)child).Parent = this;
            }
            Children.Add(child);
        }

        internal void RemoveChild(Entry2 child)
        {
            Children.Remove(child);
        }

        internal void AddChildren(List<Entry2> children)
        {
            // The first element decides the kind for the whole list, so the list must be non-empty
            // and hold only data entries or only nodes.
            bool notLeaf = !children[0].IsData;

            for (int i = 0, loopTo = children.Count; i < loopTo; i++)
            {
                if (notLeaf)
                {
                    ((Branch)children[i]).Parent = this;
                }
                Children.Add(children[i]);
            }
        }
    }

    /// <summary>
    /// A stored value with its bounds. It only ever sits in a Leaf's Children.
    /// </summary>
    public sealed class DataEntry : Entry2
    {
        public T Item;

        internal sealed override bool IsData
        {
            get
            {
                return true;
            }
        }

        internal sealed override bool IsLeaf
        {
            get
            {
                return false;
            }
        }

        internal sealed override bool IsBranch
        {
            get
            {
                return false;
            }
        }

        public DataEntry(Rect2 mbr, T value)
            : base(mbr)
        {
            Item = value;
        }

        public DataEntry(int left, int top, int right, int bottom, T value)
            : base(left, top, right, bottom)
        {
            Item = value;
        }

        public static bool operator ==(DataEntry left, DataEntry right)
        {
            // Reference-equal entries match at once. Otherwise Item.Equals is called on left.Item,
            // so left and its Item must be non-null.
            return (object)left == (object)right || left.Item.Equals(right.Item) && left.Bounds == right.Bounds;
        }

        public static bool operator !=(DataEntry left, DataEntry right)
        {
            return !(left == right);
        }

        #region
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
            {
                return true;
            }

            DataEntry val = (DataEntry)obj;
            return Bounds == val.Bounds && this.Item.Equals(val.Item);
        }

        public override int GetHashCode()
        {
            // Hashes only Bounds, which stays consistent with Equals, since equal entries have
            // equal Bounds.
            return base.Bounds.GetHashCode();
        }
        #endregion
    }

    /// <summary>
    /// A Branch whose Children are DataEntry items. Because IsBranch is false here, ChooseLeaf
    /// stops its descent at this node.
    /// </summary>
    public sealed class Leaf : Branch
    {
        internal sealed override bool IsLeaf
        {
            get
            {
                return true;
            }
        }

        internal sealed override bool IsBranch
        {
            get
            {
                return false;
            }
        }

        internal Leaf()
        {
        }

        public Leaf(int left, int top, int right, int bottom) : base(left, top, right, bottom)
        {
        }

        public Leaf(Rect2 mbr) : base(mbr)
        {
        }
    }

    /// <summary>
    /// A node splits once it holds more than this many children. Adding one child to a full node
    /// gives six.
    /// </summary>
    protected const int MaxEntries = 5;
    protected const int MinEntries = 2;
    protected const int UnitCount = 1;

    /// <summary>
    /// Number of levels: 0 when empty, 1 when Root is a Leaf, and one more for each root split
    /// handled in AdjustTree.
    /// </summary>
    protected int Height;
    protected Branch Root;

    /// <summary>
    /// Updates coordinates on column insertion.
    /// </summary>
    /// <param name="col">The column to insert.</param>
    /// <param name="width">Column width</param>
    public void InsertColumns(int col, int width)
    {
        // An empty tree has nothing to shift.
        if (Root == null)
            return;
        // The root is adjusted here because the recursive overload only visits children. Entries
        // that start at or after col move by width, entries straddling col widen, and entries that
        // end at or before col stay as they are.
        if (Root.Bounds.Right > col)
        {
            if (Root.Bounds.Left >= col)
            {
                Root.Bounds.Left += width;
            }
            Root.Bounds.Right += width;
            InsertColumns(Root, col, width);
        }
    }

    /// <summary>
    /// Updates coordinates on column insertion.
    /// </summary>
    /// <param name="currentBox">The starting node.</param>
    /// <param name="col">The column to insert.</param>
    /// <param name="width">Column width</param>
    private void InsertColumns(Branch currentBox, int col, int width)
    {
        // Children lie inside their parent's Bounds, so a node left untouched has no descendant
        // that ends after col. The recursion therefore only follows nodes that changed. For
        // example, with col 4 and width 2, an entry at 3..6 becomes 3..8 and an entry at 5..7
        // becomes 7..9.
        List<Entry2> nodes = currentBox.Children;
        for (int i = 0, loopTo = nodes.Count; i < loopTo; i++)
        {
            Entry2 child = nodes[i];
            if (child.Bounds.Right > col)
            {
                if (child.Bounds.Left >= col)
                {
                    child.Bounds.Left += width;
                }
                child.Bounds.Right += width;
                // Data entries have no children to visit.
                if (!child.IsData)
                {
                    InsertColumns((Branch)child, col, width);
                }
            }
        }
    }

    /// <summary>
    /// Updates coordinates on row insertion.
    /// </summary>
    /// <param name="row">The row to insert.</param>
    /// <param name="height">Row height</param>
    public void InsertRows(int row, int height)
    {
        // Same as InsertColumns, but along Top/Bottom.
        if (Root == null)
            return;
        if (Root.Bounds.Bottom > row)
        {
            if (Root.Bounds.Top >= row)
            {
                Root.Bounds.Top += height;
            }
            Root.Bounds.Bottom += height;
            InsertRows(Root, row, height);
        }
    }

    /// <summary>
    /// Updates coordinates on row insertion.
    /// </summary>
    /// <param name="currentBox">The starting node.</param>
    /// <param name="row">The row to insert.</param>
    /// <param name="height">Row height</param>
    private void InsertRows(Branch currentBox, int row, int height)
    {
        // Mirrors the column overload on Top and Bottom. For example, with row 4 and height 2, an
        // entry at 3..6 becomes 3..8.
        List<Entry2> nodes = currentBox.Children;
        for (int i = 0, loopTo = nodes.Count; i < loopTo; i++)
        {
            Entry2 child = nodes[i];
            if (child.Bounds.Bottom > row)
            {
                if (child.Bounds.Top >= row)
                {
                    child.Bounds.Top += height;
                }
                child.Bounds.Bottom += height;
                if (!child.IsData)
                {
                    InsertRows((Branch)child, row, height);
                }
            }
        }
    }

    /// <summary>
    /// Updates coordinates based on column deletion.
    /// </summary>
    /// <param name="col">The column to delete.</param>
    /// <param name="span">Columns count to delete</param>
    public void RemoveColumns(int col, int span)
    {
        if (Root == null)
            return;

        // Wraps Root in a temporary node so the root is trimmed by the same loop as any child. The
        // wrapper has no Parent, so if everything is removed, DeleteNode on it sets Root to null.
        Branch currentBox = new Branch();
        currentBox.Children.Add(Root);
        RemoveColumns(currentBox, col, span);
    }

    /// <summary>
    /// Updates coordinates based on column deletion.
    /// </summary>
    /// <param name="currentBox">The starting node.</param>
    /// <param name="col">The column to delete.</param>
    /// <param name="span">Columns count to delete</param>
    private void RemoveColumns(Branch currentBox, int col, int span)
    {
        // Exclusive end of the deleted span. For example, col 4 and span 3 remove positions 4..6,
        // and absCol is 7.
        int absCol = col + span;
        List<Entry2> nodes = currentBox.Children;
        // Walks backwards so that RemoveAt does not shift indexes that are still to be visited.
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
            Entry2 child = nodes[i];
            if (child.Bounds.Right > col)
            {
                // The whole span lies after the deleted range, so both ends slide back by span.
                // For example, 8..10 becomes 5..7.
                if (child.Bounds.Left >= absCol)
                {
                    child.Bounds.Left -= span;
                    child.Bounds.Right -= span;
                    if (!child.IsData)
                    {
                        RemoveColumns((Branch)child, col, span);
                    }
                }
                else
                {
                    // Overlaps the deleted range. A start inside it snaps to col, and an end
                    // inside it collapses to col; otherwise the end moves back by span. For
                    // example, with col 4 and span 3, 5..9 becomes 4..6, 2..5 becomes 2..4, and
                    // 5..7 becomes 4..4.
                    if (child.Bounds.Left >= col)
                    {
                        child.Bounds.Left = col;
                    }
                    if (child.Bounds.Right <= absCol)
                    {
                        child.Bounds.Right = col;
                    }
                    else
                    {
                        child.Bounds.Right -= span;
                    }
                    // A zero-width entry or node lies wholly in the deleted range, so it is
                    // dropped together with its subtree.
                    if (child.Bounds.Left == child.Bounds.Right)
                    {
                        nodes.RemoveAt(i);
                    }
                    else if (!child.IsData)
                    {
                        RemoveColumns((Branch)child, col, span);
                    }
                }
            }
        }

        // A node whose children were all dropped is detached, and DeleteNode also removes any
        // ancestor that this leaves empty.
        if (nodes.Count == 0)
        {
            DeleteNode(currentBox);
        }
    }

    /// <summary>
    /// Updates coordinates based on row deletion.
    /// </summary>
    /// <param name="row">The row to delete.</param>
    /// <param name="span">Row count to delete</param>
    public void RemoveRows(int row, int span)
    {
        if (Root == null)
            return;

        // Same wrapper as RemoveColumns: a null Parent lets DeleteNode clear Root when every entry
        // is removed.
        Branch currentBox = new Branch();
        currentBox.Children.Add(Root);
        RemoveRows(currentBox, row, span);
    }

    /// <summary>
    /// Updates coordinates based on row deletion.
    /// </summary>
    /// <param name="currentBox">The starting node.</param>
    /// <param name="row">The row to delete.</param>
    /// <param name="span">Row count to delete</param>
    private void RemoveRows(Branch currentBox, int row, int span)
    {
        // Exclusive end of the deleted rows. The steps below mirror the column version on Top and
        // Bottom.
        int absRow = row + span;
        List<Entry2> nodes = currentBox.Children;
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
            Entry2 child = nodes[i];
            if (child.Bounds.Bottom > row)
            {
                // Lies wholly after the deleted rows, so both ends shift up by span.
                if (child.Bounds.Top >= absRow)
                {
                    child.Bounds.Top -= span;
                    child.Bounds.Bottom -= span;
                    if (!child.IsData)
                    {
                        RemoveRows((Branch)child, row, span);
                    }
                }
                else
                {
                    // Overlapping case. For example, with row 4 and span 3, 5..9 becomes 4..6 and
                    // 5..7 collapses to 4..4.
                    if (child.Bounds.Top >= row)
                    {
                        child.Bounds.Top = row;
                    }
                    if (child.Bounds.Bottom <= absRow)
                    {
                        child.Bounds.Bottom = row;
                    }
                    else
                    {
                        child.Bounds.Bottom -= span;
                    }
                    // Zero height means nothing of this entry or node survives.
                    if (child.Bounds.Top == child.Bounds.Bottom)
                    {
                        nodes.RemoveAt(i);
                    }
                    else if (!child.IsData)
                    {
                        RemoveRows((Branch)child, row, span);
                    }
                }
            }
        }

        // Emptied nodes are detached, cascading up through DeleteNode.
        if (nodes.Count == 0)
        {
            DeleteNode(currentBox);
        }
    }

    /// <summary>
    /// Returns a list of values within a given area.
    /// </summary>
    /// <param name="row">Upper-left row of area</param>
    /// <param name="col">Upper lefe column of area</param>
    /// <param name="rowCount">Row count in area</param>
    /// <param name="colCount">Column count in area</param>
    /// <returns>A list of values within a given area.</returns>
    public List<T> SearchItems(int row, int col, int rowCount, int colCount)
    {
        // Counts become exclusive ends, so row 2 with rowCount 3 gives 2..5. A negative start
        // keeps the count value as the end, matching how Insert stores such entries.
        if (row >= 0)
        {
            rowCount += row;
        }
        if (col >= 0)
        {
            colCount += col;
        }
        // If the window misses the root's bounds, no descendant can match.
        if (this.Root == null || Root.Bounds.Intersects(row, col, rowCount, colCount) == false)
            return null;

        List<T> resultList = new List<T>();

        // Depth-first search with an explicit stack that descends only into intersecting nodes.
        // Results come in traversal order and are not sorted.
        Stack<Branch> findStack = new Stack<Branch>();
        findStack.Push(Root);

        do
        {
            Branch currentNode = findStack.Pop();
            List<Entry2> nodes = currentNode.Children;
            for (int i = 0, loopTo = nodes.Count; i < loopTo; i++)
            {
                if (nodes[i].Bounds.Intersects(row, col, rowCount, colCount))
                {
                    Entry2 child = nodes[i];
                    if (child.IsData)
                    {
                        resultList.Add(((DataEntry)child).Item);
                    }
                    else
                    {
                        findStack.Push((Branch)child);
                    }
                }
            }
        } while (findStack.Count > 0);

        // Returns null, not an empty list, when nothing matches.
        if (resultList.Count == 0)
            return null;

        return resultList;
    }

    /// <summary>
    /// Same search as SearchItems, but returns the DataEntry objects so callers can read each
    /// value's Bounds.
    /// </summary>
    public List<DataEntry> SearchEntries(int row, int col, int rowCount, int colCount)
    {
        if (row >= 0)
        {
            rowCount += row;
        }
        if (col >= 0)
        {
            colCount += col;
        }
        if (this.Root == null || Root.Bounds.Intersects(row, col, rowCount, colCount) == false)
            return null;

        List<DataEntry> resultList = new List<DataEntry>();

        Stack<Branch> findStack = new Stack<Branch>();
        findStack.Push(Root);

        do
        {
            Branch currentNode = findStack.Pop();
            List<Entry2> nodes = currentNode.Children;
            for (int i = 0, loopTo = nodes.Count; i < loopTo; i++)
            {
                if (nodes[i].Bounds.Intersects(row, col, rowCount, colCount))
                {
                    Entry2 child = nodes[i];
                    if (child.IsData)
                    {
                        resultList.Add((DataEntry)child);
                    }
                    else
                    {
                        findStack.Push((Branch)child);
                    }
                }
            }
        } while (findStack.Count > 0);

        if (resultList.Count == 0)
            return null;

        return resultList;
    }

    /// <summary>
    /// Returns a list of rows that intesect a given column.
    /// </summary>
    /// <param name="col">The given column.</param>
    /// <param name="rowCount">Maximum number of rows to return.</param>
    /// <returns>A list of rows that intesect a given column.</returns>
    public List<int> GetOccupiedRows(int col, int rowCount)
    {
        // The window runs from row 0 to rowCount - 1, because the callee's last argument is an
        // inclusive last row. A negative col returns null.
        if ((col >= 0))
        {
            return GetOccupiedRowsInRange(col, 0, rowCount - 1);
        }
        return null;
    }

    /// <summary>
    /// Returns a list of rows between given start row and end row that intersect a given column.
    /// </summary>
    /// <param name="col">The given column.</param>
    /// <param name="rowIndex">The first row to return.</param>
    /// <param name="rowCount">The last row to return.</param>
    public List<int> GetOccupiedRowsInRange(int col, int rowIndex, int rowCount)
    {
        // The column is tested on Left/Right as the one-wide span col..col+1, and rows on
        // Top/Bottom as rowIndex..rowCount+1, since rowCount is inclusive here.
        int searchArea = col + 1;
        if (col < 0 || this.Root == null || Root.Bounds.Intersects(col, rowIndex, searchArea, rowCount + 1) == false)
        {
            return null;
        }

        List<int> resultList = new List<int>();
        Stack<Branch> findStack = new Stack<Branch>();
        findStack.Push(Root);

        do
        {
            Branch currentNode = findStack.Pop();
            List<Entry2> nodes = currentNode.Children;
            for (int i = 0, loopTo = nodes.Count; i < loopTo; i++)
            {
                if (nodes[i].Bounds.Intersects(col, rowIndex, searchArea, rowCount + 1))
                {
                    Entry2 child = nodes[i];
                    if (child.IsData)
                    {
                        // Clips the entry's rows to the window. intersectRowIndex is the first row
                        // and intersectRowCount the exclusive end.
                        int intersectRowIndex = Math.Max(child.Bounds.Top, rowIndex);
                        // A Bottom before rowIndex passes Intersects only when Top or rowIndex is
                        // negative, and then the rows run to the end of the window.
                        int intersectRowCount = child.Bounds.Bottom < rowIndex ? rowCount + 1 : Math.Min(rowCount + 1, child.Bounds.Bottom);

                        int resultCount = resultList.Count;
                        // resultList stays sorted and free of duplicates. When the new run starts
                        // at or after the last stored row, it can be appended directly.
                        if (resultCount == 0 || intersectRowIndex >= resultList[resultCount - 1])
                        {
                            // Skips the row that is already the last element. For example, with
                            // [3,4,5] and rows 5..7, only 6 and 7 are appended.
                            if (resultCount > 0 && (intersectRowIndex == resultList[resultCount - 1]))
                            {
                                intersectRowIndex++;
                            }

                            while (intersectRowIndex < intersectRowCount)
                            {
                                resultList.Add(intersectRowIndex);
                                intersectRowIndex++;
                            }
                        }
                        else
                        {
                            // The run starts before the current last row, so it must be merged
                            // into the middle of the list.
                            int index = resultList.BinarySearch(intersectRowIndex);
                            // If the start is absent and the next stored row lies at or past the
                            // run's end, the whole run fits in the gap and goes in as one block.
                            // For example, with [1,2,8] and rows 4..5, ~index is 2 and 8 >= 6, so
                            // [4,5] is inserted at 2. Here ~index is below Count, because the
                            // start is less than the last element.
                            if (index < 0 && resultList[~index] >= intersectRowCount)
                            {
                                int[] rowArr = new int[intersectRowCount - intersectRowIndex];
                                int i2 = 0;
                                while (intersectRowIndex < intersectRowCount)
                                {
                                    rowArr[i2] = intersectRowIndex;
                                    intersectRowIndex++;
                                    i2++;
                                }
                                resultList.InsertRange(~index, rowArr);
                            }
                            else
                            {
                                // The run overlaps stored rows, so each row is binary-searched and
                                // inserted only if absent.
                                while (intersectRowIndex < intersectRowCount)
                                {
                                    index = resultList.BinarySearch(intersectRowIndex);
                                    if (index < 0)
                                    {
                                        index = ~index;
                                        resultList.Insert(index, intersectRowIndex);
                                    }
                                    intersectRowIndex++;
                                }
                            }
                        }
                    }
                    else
                    {
                        findStack.Push((Branch)child);
                    }
                }
            }
        } while (findStack.Count > 0);

        // Returns null when no row is occupied.
        if (resultList.Count == 0)
            return null;

        return resultList;
    }

    /// <summary>
    /// Updates value based on old bounds.
    /// </summary>
    /// <param name="row">The old row index</param>
    /// <param name="col">The old column index</param>
    /// <param name="rowCount">Number of rows</param>
    /// <param name="colCount">Number of columns</param>
    /// <param name="newRow">New row index</param>
    /// <param name="newCol">New column index</param>
    /// <param name="newRowCount">New number of rows</param>
    /// <param name="newColCount">New number of columns</param>
    /// <param name="value">The value to be updated.</param>
    public void UpdateItem(int row, int col, int rowCount, int colCount, int newRow, int newCol, int newRowCount, int newColCount, T value)
    {
        // Rebuilds the stored rectangle the same way Insert does, adding the count only when the
        // start is non-negative, so that DeleteHelper's exact bounds match can succeed.
        Rect2 oldMBR = new Rect2(row, col, row >= 0 ? row + rowCount : rowCount, col >= 0 ? col + colCount : colCount);
        Tuple<Leaf, int> deleteResult = DeleteHelper(Root, oldMBR, value);

        if (deleteResult != null)
        {
            Rect2 newMBR = new Rect2(newRow, newCol, newRow >= 0 ? newRow + newRowCount : newRowCount, newCol >= 0 ? newCol + newColCount : newColCount);
            Leaf node = deleteResult.Item1;

            // If the containing leaf already covers the new bounds, the entry is edited in place
            // and ancestors are refit, with no change to the tree's structure.
            if (node.Bounds.Contains(newMBR))
            {
                node.Children[deleteResult.Item2].Bounds = newMBR;
                node.RecalculateBoundsUpward();
                return;
            }
            else
            {
                // Otherwise the entry is removed and inserted again. RemoveItem searches for it a
                // second time from the old coordinates.
                RemoveItem(row, col, rowCount, colCount, value);
                Insert(newRow, newCol, newRowCount, newColCount, value);
            }
        }
        else
        {
            // Thrown when no entry has both this value and exactly the old bounds.
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Deletes a given value from a given area.
    /// </summary>
    /// <param name="row">Upper-left row of area</param>
    /// <param name="col">Upper lefe column of area</param>
    /// <param name="rowCount">Row count in area</param>
    /// <param name="colCount">Column count in area</param>
    /// <param name="value">The value to be deleted</param>
    public void RemoveItem(int row, int col, int rowCount, int colCount, T value)
    {
        // An empty tree has nothing to remove.
        if (Root == null)
            return;

        // Converts counts to exclusive ends as Insert does, so the exact bounds match can succeed.
        if (row >= 0)
        {
            rowCount += row;
        }
        if (col >= 0)
        {
            colCount += col;
        }

        // Finds the first leaf and index whose entry has equal Item and identical bounds. Nothing
        // happens if there is no such entry.
        Tuple<Leaf, int> deleteResult = DeleteHelper(Root, new Rect2(row, col, rowCount, colCount), value);

        if (deleteResult == null)
            return;

        // deleteResult.Item1 has leaf nodes.
        deleteResult.Item1.Children.RemoveAt(deleteResult.Item2);
        // Restructures the tree upward from the leaf that lost an entry.
        Delete(deleteResult.Item1);
    }

    /// <summary>
    /// Condenses the tree after a removal. Nodes left with fewer than two children are detached up
    /// the Parent chain, and their remaining entries are inserted again.
    /// </summary>
    private void Delete(Branch targetNode)
    {
        // The root may hold any number of children. It is cleared only when it becomes empty.
        if (targetNode == Root)
        {
            if (targetNode.Children.Count == 0)
            {
                Root = null;
                Height = 0;
            }
            return;
        }

        // The list is created only if the starting node is underfilled. Otherwise the loop's first
        // pass takes the else branch, so the null list is never touched.
        bool isEmpty = targetNode.Children.Count < 2;
        List<Branch> list = null;

        if (isEmpty)
        {
            list = new List<Branch>();
        }

        // Each underfilled node is cut from its parent and collected, and the walk then moves to
        // that parent. It stops at the first node with two or more children, or at Root.
        while (targetNode != Root)
        {
            if (targetNode.Children.Count < 2)
            {
                Branch parentNode = targetNode.Parent;
                list.Add(targetNode);
                parentNode.RemoveChild(targetNode);
                targetNode = parentNode;
            }
            else
            {
                // The first node that keeps enough children is refit, along with all its
                // ancestors, because its subtree shrank.
                targetNode.RecalculateBoundsUpward();
                break;
            }
        }

        // If detaching emptied the root, the tree is cleared before the collected nodes are
        // reinserted.
        if (Root.Children.Count == 0)
        {
            Root = null;
            Height = 0;
        }

        if (list != null)
        {
            int start;
            if (Root == null)
            {
                // list[0] is the node Delete started from, the leaf from RemoveItem. It becomes
                // the new root, and the other collected nodes are reinserted into it.
                Branch newRoot = list[0];
                newRoot.Parent = null;
                Root = newRoot;
                Height = 1;

                if (!newRoot.IsLeaf)
                {
                    // For a non-leaf root, Height is counted by descending through first children
                    // until reaching a leaf.
                    for (Branch child = Root.Children[0] as Branch; child != null && child.Children.Count > 0; child = child.Children[0] as Branch)
                    {
                        Height++;
                    }
                }
                // The new root is skipped in the reinsertion loop, since it is already in place.
                start = 1;
            }
            else
            {
                start = 0;
            }

            for (int i = start, loopTo = list.Count; i < loopTo; i++)
            {
                // Reinsertion goes entry by entry through InsertEntry, so the entries may land in
                // different leaves than before.
                Reinsert(list[i]);
            }
        }
    }

    private void Reinsert(Branch node)
    {
        // A leaf gives back its data entries one at a time.
        if (node.IsLeaf)
        {
            for (int i = 0, loopTo = node.Children.Count; i < loopTo; i++)
            {
                InsertEntry((DataEntry)node.Children[i]);
            }
            return;
        }

        // Detached children were already removed from each collected parent's Children, so this
        // recursion reaches only the subtrees that remain, and no entry is inserted twice.
        for (int i = 0, loopTo = node.Children.Count; i < loopTo; i++)
        {
            Reinsert((Branch)node.Children[i]);
        }
    }

    /// <summary>
    /// Depth-first search for an entry equal in both Item and exact bounds. It returns the leaf and
    /// the child index, or null if there is no match.
    /// </summary>
    private Tuple<Leaf, int> DeleteHelper(Branch currentBox, Rect2 mbr, T value)
    {
        List<Entry2> boxes = currentBox.Children;

        if (currentBox.IsLeaf)
        {
            for (int i = 0, loopTo = boxes.Count; i < loopTo; i++)
            {
                DataEntry child = (DataEntry)boxes[i];
                if (child.Item.Equals(value) && child.Bounds == mbr)
                {
                    return Tuple.Create((Leaf)currentBox, i);
                }
            }
        }
        else
        {
            for (int i = 0, loopTo = boxes.Count; i < loopTo; i++)
            {
                // Only subtrees whose bounds contain the target rectangle can hold it. Several may
                // qualify, so each is tried in order.
                if (boxes[i].Bounds.Contains(mbr))
                {
                    Tuple<Leaf, int> result = DeleteHelper((Branch)boxes[i], mbr, value);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
        }

        return null;
    }

    #region R*Tree methods

    public virtual void Insert(int left, int top, int right, int bottom, T value)
    {
        // Count arguments become exclusive ends for non-negative starts. For example, Insert(2, 3,
        // 4, 1, v) stores 2,3,6,4. A negative start keeps the given end value.
        if (left >= 0)
        {
            right += left;
        }
        if (top >= 0)
        {
            bottom += top;
        }
        // The first entry creates a Leaf root whose bounds equal that entry.
        if (this.Root == null)
        {
            this.Root = new Leaf();
            this.Root.AddChild(new DataEntry(left, top, right, bottom, value));
            this.Root.RecalculateBounds();
            // make sure this Height is one
            this.Height = 1;
        }
        else
        {
            InsertEntry(new DataEntry(left, top, right, bottom, value));
        }
    }

    protected virtual void InsertEntry(DataEntry node)
    {
        // Adds the entry to the leaf that grows least. On overflow, the leaf is replaced by two
        // split halves and the split is carried upward; otherwise the bounds are refit.
        Branch prctNode = ChooseLeaf(node);
        prctNode.AddChild(node);

        if (prctNode.Children.Count > MaxEntries) // must split node
        {
            Branch node1, node2;
            SplitNode(prctNode, out node1, out node2);
            // The first half takes over the old node's parent before the old node is detached, so
            // AdjustTree can put both halves there.
            node1.Parent = prctNode.Parent;
            // Detaches the overflowed node. If it was the root, Root becomes null, which
            // AdjustTree reads as the signal to add a new root level.
            DeleteNode(prctNode);
            AdjustTree(node1, node2);
            return;
        }

        AdjustTree(prctNode, null);
    }

    /// <summary>
    /// Removes the node from its parent and cascades upward while parents become empty. A node
    /// without a Parent is taken to be the root, and Root is cleared.
    /// </summary>
    protected void DeleteNode(Branch node)
    {
        Branch parentNode = node.Parent;
        if (parentNode == null)
        {
            Root = null;
            return;
        }

        parentNode.RemoveChild(node);
        if (parentNode.Children.Count == 0)
        {
            DeleteNode(parentNode);
        }
    }

    private void AdjustTree(Branch node, Branch newNode)
    {
        // A split root gets a new empty Branch above it, and Height grows by one.
        if (Root == null)
        {
            Root = new Branch();
            node.Parent = Root;
            Height++;
        }

        Branch parentNode = node.Parent;

        // Both halves of a split go into the parent. If the parent now has more than MaxEntries
        // children, it splits in turn, recursively up to the root.
        if (newNode != null)
        {
            parentNode.AddChild(node);
            parentNode.AddChild(newNode);

            if (parentNode.Children.Count > MaxEntries)
            {
                Branch node1, node2;
                SplitNode(parentNode, out node1, out node2);
                node1.Parent = parentNode.Parent;
                DeleteNode(parentNode);
                AdjustTree(node1, node2);
                return;
            }
        }
        else
        {
            // Without a split, only the newest child, the entry just added, can enlarge the node.
            node.Bounds.ExpandToInclude(node.Children[node.Children.Count - 1].Bounds);
        }

        // Refits every ancestor so that each parent's Bounds cover their children.
        if (parentNode != null)
        {
            parentNode.RecalculateBoundsUpward();
        }
    }

    /// <summary>
    /// Chooses the leaf that receives a new entry.
    /// </summary>
    protected virtual Leaf ChooseLeaf(Entry2 entryNode)
    {
        // From the root, repeatedly takes the child needing least enlargement until reaching a
        // node that is not an inner Branch, which is a Leaf.
        Entry2 prctNode = this.Root;

        while (prctNode.IsBranch)
        {
            List<Entry2> nodes = ((Branch)prctNode).Children;
            prctNode = nodes[PickLeastEnlargement(nodes, entryNode)];
        }
        return (Leaf)prctNode;
    }

    protected int GetNodeLevel(Branch parentNode)
    {
        if (parentNode.IsLeaf) // if parentNode is the leaves.
        {
            return 1;
        }
        else
        {
            int level = 2;
            while (parentNode.Children[0].IsBranch)
            {
                parentNode = (Branch)(parentNode.Children[0]);
                level++;
            }
            return level;
        }
    }

    protected virtual Branch ChooseNode(Entry2 entryNode)
    {
        int level = GetNodeLevel((Branch)entryNode);
        Branch currentNode = this.Root;

        for (int subTreeLevel = level + 1; subTreeLevel < Height; subTreeLevel++)
        {
            currentNode = (Branch)currentNode.Children[PickLeastEnlargement(currentNode.Children, entryNode)];
        }

        return currentNode;
    }

    /// <summary>
    /// Returns index of the node whose area grows least when the entry is added.
    /// </summary>
    /// <param name="sourceNodes">The target node list.</param>
    /// <returns>Index of the node with the least area enlargement.</returns>
    protected int PickLeastEnlargement(List<Entry2> sourceNodes, Entry2 entryNode)
    {
        // The baseline is child 0's enlargement, measured as area of the union minus the child's
        // own area. For example, a child of area 10 whose union with the entry has area 14 costs
        // 4.
        Rect2 entryMBR = entryNode.Bounds;
        long minArea = sourceNodes[0].Bounds.Area();
        long temp = entryMBR.Union(sourceNodes[0].Bounds).Area() - minArea;
        int result = 0;

        for (int i = 0, loopTo = sourceNodes.Count; i < loopTo; i++)
        {
            Rect2 curMBR = sourceNodes[i].Bounds;
            long area = curMBR.Area();
            long temp_area = entryMBR.Union(curMBR).Area() - area;

            // A smaller enlargement wins. On a tie, the child with the smaller area wins: if A has
            // area 10 and B has area 6, and both cost 4, B is chosen.
            if (temp_area < temp)
            {
                minArea = area;
                temp = temp_area;
                result = i;
            }
            else if (temp_area == temp && area < minArea)
            {
                minArea = area;
                result = i;
            }
        }
        return result;
    }

    /// <summary>
    /// Quadratic split of an overflowed node into two new nodes of the same kind. The overflowed
    /// node's Children list is drained in the process; the node itself is then detached by the
    /// caller.
    /// </summary>
    protected virtual void SplitNode(Branch overflowedNode, out Branch node1, out Branch node2)
    {
        int entry1, entry2;

        List<Entry2> nodes = overflowedNode.Children;
        // The seeds are the pair wasting the most area when combined, and each starts one group.
        PickSeeds(nodes, out entry1, out entry2);

        if (overflowedNode.IsLeaf)
        {
            node1 = new Leaf();
            node2 = new Leaf();
        }
        else
        {
            node1 = new Branch();
            node2 = new Branch();
        }

        // AddChild re-links a Branch child's Parent to the new node. Bounds starts at the seed's
        // rectangle.
        node1.AddChild(nodes[entry1]);
        node1.Bounds = nodes[entry1].Bounds;

        node2.AddChild(nodes[entry2]);
        node2.Bounds = nodes[entry2].Bounds;

        // PickSeeds always returns entry1 < entry2. Removing the higher index first keeps the
        // lower one valid.
        if (entry1 + 1 == entry2)
        {
            nodes.RemoveRange(entry1, 2);
        }
        else
        {
            nodes.RemoveAt(entry2);
            nodes.RemoveAt(entry1);
        }

        // Repeats until every remaining child is assigned, unless one group fills up first.
        int loopTo = nodes.Count;
        while (loopTo > 0)
        {
            Rect2 mbr1 = node1.Bounds;
            Rect2 mbr2 = node2.Bounds;
            long area1 = mbr1.Area();
            long area2 = mbr2.Area();

            // Find each area of case of add each node count as 1.
            // Select the max differences nodes.
            long maxDifference = Math.Abs(mbr1.Union(nodes[0].Bounds).Area() -
                area1 - (mbr2.Union(nodes[0].Bounds).Area() - area2));
            int targetIndex = 0;

            for (int i = 1; i < loopTo; i++)
            {
                // Picks the child whose enlargement differs most between the two groups, so the
                // clearest choice is placed first.
                long difference = Math.Abs(mbr1.Union(nodes[i].Bounds).Area() - area1 -
                    (mbr2.Union(nodes[i].Bounds).Area() - area2));
                if (difference > maxDifference)
                {
                    targetIndex = i;
                    maxDifference = difference;
                }
            }

            // Add this targeted node to nearer node.
            long incrementArea1 = mbr1.Union(nodes[targetIndex].Bounds).Area() - area1;
            long incrementArea2 = mbr2.Union(nodes[targetIndex].Bounds).Area() - area2;

            // That child goes to the group that grows less. On a tie, it goes to the group with
            // fewer children, or to node2 when the counts are equal.
            if (incrementArea1 < incrementArea2)
            {
                node1.AddChild(nodes[targetIndex]);
                node1.Bounds.ExpandToInclude(nodes[targetIndex].Bounds);
            }
            else if (incrementArea2 < incrementArea1)
            {
                node2.AddChild(nodes[targetIndex]);
                node2.Bounds.ExpandToInclude(nodes[targetIndex].Bounds);
            }
            else // incrementArea1 == incrementArea2
            {
                // When there's a difference in node size, add the node to the smaller node.
                if (node1.Children.Count < node2.Children.Count)
                {
                    node1.AddChild(nodes[targetIndex]);
                    node1.Bounds.ExpandToInclude(nodes[targetIndex].Bounds);
                }
                else
                {
                    node2.AddChild(nodes[targetIndex]);
                    node2.Bounds.ExpandToInclude(nodes[targetIndex].Bounds);
                }
            }

            // Remove this node from the list
            nodes.RemoveAt(targetIndex);

            // The assigned child has been removed from the list, so the count of children still
            // waiting drops by one.
            loopTo--;
            if (loopTo > 0)
            {
                // Splitting six children, once one group holds four, the rest go to the other
                // group, so each group ends with at least two. For example, seeds plus three picks
                // for node1 leave one child, which node2 takes, giving 4 and 2.
                if (node1.Children.Count == 4)
                {
                    for (int i = 0; i < loopTo; i++)
                    {
                        node2.AddChild(nodes[i]);
                        node2.Bounds.ExpandToInclude(nodes[i].Bounds);
                    }
                    break;
                }
                else if (node2.Children.Count == 4)
                {
                    for (int i = 0; i < loopTo; i++)
                    {
                        node1.AddChild(nodes[i]);
                        node1.Bounds.ExpandToInclude(nodes[i].Bounds);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Scans every pair for the largest wasted area, which is the union's area minus both areas.
    /// For example, 0,0,1,1 and 5,5,6,6 waste 36 - 1 - 1 = 34. The outputs always satisfy S1 &lt;
    /// S2.
    /// </summary>
    private void PickSeeds(List<Entry2> loopTo, out int S1, out int S2)
    {
        int count = loopTo.Count;

        S1 = 0;
        S2 = 1;

        // The pair 0,1 is the starting best, so the scan skips it.
        long maxDistance = loopTo[0].Bounds.Union(loopTo[1].Bounds).Area() - loopTo[0].Bounds.Area() - loopTo[1].Bounds.Area();

        // First partner index for i = 0. The pair with 1 is already counted.
        int max1 = 2;

        for (int i = 0, loopTo1 = count - 1; i < loopTo1; i++)
        {
            Rect2 nodeI = loopTo[i].Bounds;

            long base_area = nodeI.Area();

            for (int index = max1; index < count; index++)
            {
                long curDistance = nodeI.Union(loopTo[index].Bounds).Area() - base_area - loopTo[index].Bounds.Area();

                if (maxDistance < curDistance)
                {
                    S1 = i;
                    S2 = index;
                    maxDistance = curDistance;
                }
            }
            // Sets the first partner for the next i to i + 1, which limits the scan to pairs with
            // a larger second index.
            max1 = i + 2;
        }
    }

    public void Clear()
    {
        // Drops the whole tree. The next Insert starts again with a new Leaf root.
        Height = 0;
        Root = null;
    }

    #endregion
}
