/*
 * Inserts rectangles into a tree: an entry descends to its target level, and a node that then
 * holds more than five entries either pushes its farthest entry back in, once per level per
 * insertion, or splits. A split tries four sort orders, keeps the one with the lowest summed _b
 * over all cuts, then picks the cut with the least overlap. The reinsertedLevels bitset, cleared
 * on each public Insert, records which levels have already reinserted. AdjustTree carries splits
 * upward, making a new root and growing the bitset when cda rises.
 */
using System;
using System.Collections.Generic;

internal class RStarTree<T> : SpatialTreeBase<T>
{
  /// <summary>
  /// One bit per level: level L lives at word L &gt;&gt; 6, bit 63 - (L &amp; 63); e.g. level 2 is
  /// word 0, mask 1 &lt;&lt; 61.
  /// </summary>
  private UInt64[] reinsertedLevels;

  public sealed override void Insert(int x, int y, int width, int height, T item)
  {
    if (reinsertedLevels == null)
    {
      // Sized to cda as (cda >> 6) + 1 words; later calls only clear it, so each level may
      // reinsert once per insertion.
      reinsertedLevels = new UInt64[(cda >> 6) + 1];
    }
    else
    {
      Array.Clear(reinsertedLevels, 0, reinsertedLevels.Length);
    }
    base.Insert(x, y, width, height, item);
  }

  protected sealed override void InsertEntry(TreeItem item)
  {
    this.InsertAtLevel(item, cda);
  }

  private void InsertAtLevel(TreeEntry entry, int level)
  {
    TreeNode node = this.ChooseSubtree(entry, level);
    node._c(entry);
    // Six or more entries overflow. On a split the first half takes the old node's parent, the old
    // node goes to _r, and both halves are carried up; after a reinsertion first is null and
    // nothing more happens here.
    if (node.cdd.Count > 5)
    {
      TreeNode first, second;
      this.HandleOverflow(node, level, out first, out second);
      if (first != null)
      {
        first.cde = node.cde;
        this._r(node);
        this.AdjustTree(first, second, level);
        return;
      }
    }
    else
    {
      this.AdjustTree(node, null, level);
    }
  }

  private bool CanReinsert(int level)
  {
    // Levels below 2 throw; HandleOverflow rules out the root before asking.
    if (level < 2)
    {
      throw new ArgumentException();
    }
    UInt64 bits;
    // Above 63 the word comes from level >> 6 and only the low six bits pick the bit, matching
    // MarkReinserted.
    if (level > 63)
    {
      bits = reinsertedLevels[level >> 6];
      level &= 63;
    }
    else
    {
      bits = reinsertedLevels[0];
    }
    return ((Int64)bits & 1L << 63 - level) == 0;
  }

  private void MarkReinserted(int level)
  {
    if (level > 63)
    {
      int index = level >> 6;
      level &= 63;
      reinsertedLevels[index] |= 1UL << 63 - level;
    }
    else
    {
      reinsertedLevels[0] |= 1UL << 63 - level;
    }
  }

  private void HandleOverflow(TreeNode node, int level, out TreeNode first, out TreeNode second)
  {
    // The root is always split; any other node reinserts on the first overflow at its level during
    // this insertion and splits after that.
    if ((object) node != (object) cdb && this.CanReinsert(level))
    {
      this.MarkReinserted(level);
      this.Reinsert(node, level);
      first = null;
      second = null;
    }
    else
    {
      SplitNode(node, out first, out second);
    }
  }

  private void Reinsert(TreeNode node, int level)
  {
    List<TreeEntry> entries = node.cdd;
    // The comparer puts the entry farthest from the node's point first, and only that one entry is
    // taken out and inserted again at the same level.
    entries.Sort(new CenterDistanceComparer(((TreeEntry)node)._a));
    TreeEntry[] removed = new TreeEntry[1];
    entries.CopyTo(0, removed, 0, 1);
    entries.RemoveRange(0, 1);
    node._b();
    int height = cda;
    for (int i = 0; i < 1; i++)
    {
      this.InsertAtLevel(removed[i], level);
      // If the reinsertion made the tree taller, level is shifted by the growth so it still names
      // the same depth above the leaves.
      if (cda > height)
      {
        level += cda - height;
        height = cda;
      }
    }
  }

  private void AdjustTree(TreeNode node, TreeNode sibling, int level)
  {
    TreeNode parent;
    // A null cdb means the root was split away by the recursion below; a new empty root becomes
    // node's parent and cda grows by one.
    if (cdb == null)
    {
      cdb = new TreeNode();
      node.cde = cdb;
      cda++;
      // Each multiple of 64 levels needs one more bitset word; e.g. cda 64 gives 2 words, with the
      // old bits copied over.
      if (cda % 64 == 0)
      {
        int size = cda / 64 + 1;
        UInt64[] grown = new UInt64[size];
        Array.Copy(reinsertedLevels, grown, reinsertedLevels.Length);
        reinsertedLevels = grown;
      }
    }
    parent = node.cde;
    if (sibling != null)
    {
      // Both halves of a split go into the parent; if it overflows, the parent is handled one
      // level up and any further split recurses toward the root.
      parent._c(node);
      parent._c(sibling);
      if (parent.cdd.Count > 5)
      {
        TreeNode first, second;
        this.HandleOverflow(parent, level - 1, out first, out second);
        if (first != null)
        {
          // Clearing cdb makes the recursive call build a new root above the two halves.
          if ((object) parent == (object) cdb)
          {
            cdb = null;
          }
          first.cde = parent.cde;
          this._r(parent);
          this.AdjustTree(first, second, level - 1);
        }
        return;
      }
    }
    else
    {
      ((TreeEntry)node)._a._c(node.cdd[node.cdd.Count - 1]._a);
    }
    // Reached only when there was no split, or the parent took both halves without overflowing.
    if (parent != null)
    {
      parent._b();
    }
  }

  protected sealed override LeafNode ChooseLeaf(TreeEntry entry)
  {
    return (LeafNode)this.ChooseSubtree(entry, cda);
  }

  protected sealed override TreeNode ChooseNode(TreeEntry entry)
  {
    return this.ChooseSubtree(entry, cda - this._t((TreeNode)entry));
  }

  private TreeNode ChooseSubtree(TreeEntry entry, int level)
  {
    TreeNode node = cdb;
    Rect2 bounds = entry._a;
    int depth = 1;
    // depth starts at 1 for the root, so level 1 returns the root itself; descent also stops at
    // the first leaf node.
    while (!node.jd && depth++ < level)
    {
      List<TreeEntry> children = node.cdd;
      TreeNode firstChild = (TreeNode)children[0];
      // Just above the leaves, the child whose entries overlap the new rectangle least is chosen,
      // with ties settled by comparing each child's enlargement; higher up, _u picks the child.
      if (firstChild.jd)
      {
        long bestEnlargement = Int64.MaxValue;
        long bestOverlap = this.OverlapArea(firstChild.cdd, entry);
        int best = 0;
        for (int i = 0, count = children.Count; i < count; i++)
        {
          long overlap = this.OverlapArea(((LeafNode)children[i]).cdd, entry);
          if (overlap < bestOverlap)
          {
            bestOverlap = overlap;
            bestEnlargement = Int64.MaxValue;
            best = i;
          }
          else if (overlap == bestOverlap)
          {
            if (bestEnlargement == Int64.MaxValue)
            {
              bestEnlargement = bounds._d(children[best]._a)._a() - children[best]._a._a();
            }
            long enlargement = bounds._d(children[i]._a)._a() - children[i]._a._a();
            if (bestEnlargement < enlargement)
            {
              bestEnlargement = enlargement;
              best = i;
            }
          }
        }
        node = (TreeNode)children[best];
      }
      else
      {
        node = (TreeNode)children[this._u(children, entry)];
      }
    }
    return node;
  }

  private long OverlapArea(List<TreeEntry> entries, TreeEntry entry)
  {
    Rect2 bounds = entry._a;
    long total = 0;
    for (int i = 0, count = entries.Count; i < count; i++)
    {
      Rect2 intersection = entries[i]._a._g(bounds);
      // Only intersections with a positive c add to the total.
      if (intersection.c > 0)
      {
        total += intersection._a();
      }
    }
    return total;
  }

  protected sealed override void SplitNode(TreeNode node, out TreeNode first, out TreeNode second)
  {
    // Four copies of the entries, ordered by the b, c, d and cdc fields of their rectangles, are
    // each cut into candidate pairs.
    List<TreeEntry> byMinX = new List<TreeEntry>(node.cdd);
    List<TreeEntry> byWidth = new List<TreeEntry>(node.cdd);
    List<TreeEntry> byMinY = new List<TreeEntry>(node.cdd);
    List<TreeEntry> byHeight = new List<TreeEntry>(node.cdd);
    byMinX.Sort(MinXComparer.Instance);
    byWidth.Sort(WidthComparer.Instance);
    byMinY.Sort(MinYComparer.Instance);
    byHeight.Sort(HeightComparer.Instance);
    List<TreeEntry>[] sorted = new List<TreeEntry>[] {byMinX, byWidth, byMinY, byHeight};
    List<TreeEntry>[] firstGroups = new List<TreeEntry>[4];
    List<TreeEntry>[] secondGroups = new List<TreeEntry>[4];
    bool isLeaf = node.jd;
    int count = node.cdd.Count;
    long[] margins;
    int axis;
    List<TreeEntry> firsts, seconds;
    long minOverlap;
    int chosen;
    long minArea;
    for (int axisIndex = 0; axisIndex < 4; axisIndex++)
    {
      List<TreeEntry> entries = sorted[axisIndex];
      List<TreeEntry> firstList = new List<TreeEntry>();
      List<TreeEntry> secondList = new List<TreeEntry>();
      firstGroups[axisIndex] = firstList;
      secondGroups[axisIndex] = secondList;
      bool isFirst = true;
      // With the six entries of an overflow, the first group takes 2, 3 or 4 entries and the
      // second the rest: three candidates per ordering.
      for (int split = 2; split < 5; split++)
      {
        TreeNode left, right;
        if (isLeaf)
        {
          left = new LeafNode();
          right = new LeafNode();
        }
        else
        {
          left = new TreeNode();
          right = new TreeNode();
        }
        firstList.Add(left);
        secondList.Add(right);
        for (int i = 0; i < split; i++)
        {
          left.cdd.Add(entries[i]);
        }
        for (int i = split; i < count; i++)
        {
          right.cdd.Add(entries[i]);
        }
        // The first left rectangle comes from left._a(); later ones are built from the previous
        // left rectangle and entries[split - 1] via _d instead of going over every entry.
        if (isFirst)
        {
          left._a();
          isFirst = false;
        }
        else
        {
          ((TreeEntry)left)._a = firstList[firstList.Count - 2]._a._d(entries[split - 1]._a);
        }
        right._a();
      }
    }
    margins = new long[4];
    // Each ordering scores the sum of _b over both halves of all its candidates; the lowest sum
    // wins, with earlier orderings taking most ties.
    for (int axisIndex = 0; axisIndex < 4; axisIndex++)
    {
      long sum = 0;
      List<TreeEntry> lefts = firstGroups[axisIndex];
      List<TreeEntry> rights = secondGroups[axisIndex];
      for (int i = 0, n = lefts.Count; i < n; i++)
      {
        sum += lefts[i]._a._b() + rights[i]._a._b();
      }
      margins[axisIndex] = sum;
    }
    if (margins[0] <= margins[1] && margins[0] <= margins[2] && margins[0] <= margins[3])
    {
      axis = 0;
    }
    else if (margins[1] < margins[2] && margins[1] <= margins[3])
    {
      axis = 1;
    }
    else if (margins[2] <= margins[3])
    {
      axis = 2;
    }
    else
    {
      axis = 3;
    }
    firsts = firstGroups[axis];
    seconds = secondGroups[axis];
    minOverlap = firsts[0]._a._g(seconds[0]._a)._a();
    chosen = 0;
    minArea = Int64.MaxValue;
    // Within the chosen ordering, the candidate whose halves give the smallest _g(..)._a() wins;
    // ties go to the smaller _d(..)._a() of the pair.
    for (int i = 1, n = firsts.Count; i < n; i++)
    {
      long overlap = firsts[i]._a._g(seconds[i]._a)._a();
      if (overlap < minOverlap)
      {
        minOverlap = overlap;
        minArea = Int64.MaxValue;
        chosen = i;
      }
      else if (overlap == minOverlap)
      {
        if (minArea == Int64.MaxValue)
        {
          minArea = firsts[chosen]._a._d(seconds[chosen]._a)._a();
        }
        long area = firsts[i]._a._d(seconds[i]._a)._a();
        if (area < minArea)
        {
          minArea = area;
          chosen = i;
        }
      }
    }
    first = (TreeNode)firsts[chosen];
    second = (TreeNode)seconds[chosen];
    // Children of inner nodes must point at their new parent; later AdjustTree calls follow cde
    // upward and would otherwise reach the discarded node.
    if (!isLeaf)
    {
      List<TreeEntry> children = first.cdd;
      for (int i = 0, n = children.Count; i < n; i++)
      {
        ((TreeNode)children[i]).cde = first;
      }
      children = second.cdd;
      for (int i = 0, n = children.Count; i < n; i++)
      {
        ((TreeNode)children[i]).cde = second;
      }
    }
  }

  private class MinXComparer : IComparer<TreeEntry>
  {
    public static readonly MinXComparer Instance = new MinXComparer();

    /// <summary>
    /// These comparers subtract the fields directly, giving ascending order.
    /// </summary>
    public int Compare(TreeEntry x, TreeEntry y)
    {
      return x._a.b - y._a.b;
    }
  }

  private class WidthComparer : IComparer<TreeEntry>
  {
    public static readonly WidthComparer Instance = new WidthComparer();

    public int Compare(TreeEntry x, TreeEntry y)
    {
      return x._a.c - y._a.c;
    }
  }

  private class MinYComparer : IComparer<TreeEntry>
  {
    public static readonly MinYComparer Instance = new MinYComparer();

    public int Compare(TreeEntry x, TreeEntry y)
    {
      return x._a.d - y._a.d;
    }
  }

  private class HeightComparer : IComparer<TreeEntry>
  {
    public static readonly HeightComparer Instance = new HeightComparer();

    public int Compare(TreeEntry x, TreeEntry y)
    {
      return x._a.cdc - y._a.cdc;
    }
  }

  private class CenterDistanceComparer : IComparer<TreeEntry>
  {
    private int centerX;
    private int centerY;

    public CenterDistanceComparer(Rect2 bounds)
    {
      this.centerX = bounds.b + bounds.c;
      this.centerY = bounds.d + bounds.cdc;
    }

    public int Compare(TreeEntry x, TreeEntry y)
    {
      // Longs keep the squared distances from overflowing int; comparing y against x reverses the
      // order so the farthest entry sorts first.
      long xDeltaX = (long)x._a.b + (long)x._a.c - this.centerX;
      long xDeltaY = (long)x._a.d + (long)x._a.cdc - this.centerY;
      long yDeltaX = (long)y._a.b + (long)y._a.c - this.centerX;
      long yDeltaY = (long)y._a.d + (long)y._a.cdc - this.centerY;
      return (yDeltaX * yDeltaX + yDeltaY * yDeltaY).CompareTo(xDeltaX * xDeltaX + xDeltaY * xDeltaY);
    }
  }
}
