using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Conditional
{
    /// <summary>
    /// Conditions of a sheet kept as groups over cell ranges: conditional formats (rules grouped over ranges) and data
    /// validations (validators grouped in a validation). Each group has a slot index; a removed group leaves its slot
    /// empty, so indexes held elsewhere stay meaningful.
    /// </summary>
    public abstract class ConditionalObjects<TItem, TGroup, TResult>
        where TItem : class
        where TGroup : ConditionalObjects<TItem, TGroup, TResult>.ConditionalObject
    {
        private readonly List<TGroup> groups = new List<TGroup>();

        protected ConditionalObjects(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        /// <summary>The sheet as a spreadsheet.</summary>
        public ISpreadsheet Spreadsheet => Worksheet;

        /// <summary>The groups in slot order (removed slots left out).</summary>
        public IEnumerable<TGroup> Groups
        {
            get
            {
                foreach (var g in groups)
                    if (g != null) yield return g;
            }
        }

        /// <summary>The group in a slot, or null when that slot is empty.</summary>
        public TGroup GetGroup(int index) => index >= 0 && index < groups.Count ? groups[index] : null;

        /// <summary>True when the slot's group was removed (or never was).</summary>
        protected bool IsRemovedSlot(int index) => GetGroup(index) == null;

        /// <summary>True when some group holds items (with <paramref name="all"/>, also one with no cells left).</summary>
        public bool IsAvailable(bool all)
        {
            foreach (var g in Groups)
                if (g.GetItemCount() > 0 && (all || g.RangeCount > 0)) return true;
            return false;
        }

        /// <summary>The number of slots (the removed ones counted).</summary>
        public int ObjLength => groups.Count;

        /// <summary>The number of groups.</summary>
        public int GetCount()
        {
            int n = 0;
            foreach (var g in groups) if (g != null) n++;
            return n;
        }

        /// <summary>The slot the next group added replaces (its group is removed then), or -1: the next group takes a new slot.</summary>
        public int CurrentIndex { get; set; } = -1;

        /// <summary>Puts a group in the next slot (or the <see cref="CurrentIndex"/> one) over the ranges given.</summary>
        protected void AddGroup(TGroup group, Reference[] ranges)
        {
            if (ranges != null)
                group.SetRangesReferenceInternal(ranges);
            int slot = CurrentIndex;
            if (slot >= 0 && slot < groups.Count)
            {
                var old = groups[slot];
                if (old != null && old != group)
                {
                    groups[slot] = null;
                    OnGroupRemoved(old);
                    old.Attach(null, -1);
                }
                group.Attach(this, slot);
                groups[slot] = group;
            }
            else
            {
                group.Attach(this, groups.Count);
                groups.Add(group);
            }
            OnGroupAdded(group);
        }

        /// <summary>Empties the slot of a group.</summary>
        internal void RemoveGroup(ConditionalObject group)
        {
            int i = groups.IndexOf((TGroup)group);
            if (i < 0) return;
            groups[i] = null;
            OnGroupRemoved((TGroup)group);
            group.Attach(null, -1);
        }

        protected virtual void OnGroupAdded(TGroup group)
        {
        }

        protected virtual void OnGroupRemoved(TGroup group)
        {
        }

        /// <summary>Removes every group.</summary>
        public virtual void Clear()
        {
            foreach (var g in groups.ToArray())
                if (g != null) RemoveGroup(g);
            groups.Clear();
        }

        /// <summary>Takes the blocks out of every group (a group left with no cells goes).</summary>
        public void Clear(Reference[] ranges)
        {
            if (ranges == null) return;
            foreach (var r in ranges)
                Clear(r.Row, r.Column, r.Row2, r.Column2);
        }

        /// <summary>An item of a group together with the group, as <see cref="DumpConditions"/> gives them.</summary>
        public sealed class Condition
        {
            internal Condition(TItem item, TGroup container)
            {
                Item = item;
                Container = container;
            }

            /// <summary>The item (a rule, a validator).</summary>
            public TItem Item { get; }

            /// <summary>The group holding the item.</summary>
            public TGroup Container { get; }
        }

        /// <summary>The items of the groups covering some cell of the block, with their groups, in slot order.</summary>
        public Condition[] DumpConditions(int row, int column, int row2, int column2)
        {
            var block = new Reference(row, column, row2, column2);
            var found = new List<Condition>();
            foreach (var g in Groups)
            {
                bool covers = false;
                foreach (var r in g.RangeReferences)
                    if (r.IsIntersected(ref block)) { covers = true; break; }
                if (!covers) continue;
                foreach (var item in g.GetItems())
                    found.Add(new Condition(item, g));
            }
            return found.ToArray();
        }

        /// <summary>Takes a block out of every group (a group left with no cells goes).</summary>
        public void Clear(int row, int column, int row2, int column2)
        {
            var block = new Reference(row, column, row2, column2);
            foreach (var g in groups.ToArray())
            {
                if (g == null) continue;
                var kept = new List<Reference>();
                foreach (var r in g.RangeReferences)
                    kept.AddRange(Cut(r, block));
                g.SetRangesReferenceInternal(kept.ToArray());
                if (kept.Count == 0) RemoveGroup(g);
            }
        }

        /// <summary>Moves the cells of every group with cells inserted or deleted (a group left with no cells goes).</summary>
        internal void Move(CellMove move)
        {
            foreach (var g in groups.ToArray())
            {
                if (g == null) continue;
                var kept = new List<Reference>();
                foreach (var r in g.RangeReferences) kept.AddRange(move.MapRange(r));
                g.SetRangesReferenceInternal(kept.ToArray());
                if (kept.Count == 0) RemoveGroup(g);
            }
        }

        /// <summary>The parts of <paramref name="r"/> outside <paramref name="block"/> (r itself when they don't meet).</summary>
        internal static IEnumerable<Reference> Cut(Reference r, Reference block)
        {
            if (!r.IsIntersected(ref block)) { yield return r; yield break; }
            // The parts of the range around the block stay covered.
            if (r.Row < block.Row) yield return new Reference(r.Row, r.Column, block.Row - 1, r.Column2);
            if (r.Row2 > block.Row2) yield return new Reference(block.Row2 + 1, r.Column, r.Row2, r.Column2);
            int top = Math.Max(r.Row, block.Row), bottom = Math.Min(r.Row2, block.Row2);
            if (r.Column < block.Column) yield return new Reference(top, r.Column, bottom, block.Column - 1);
            if (r.Column2 > block.Column2) yield return new Reference(top, block.Column2 + 1, bottom, r.Column2);
        }

        /// <summary>
        /// Gives the block of these conditions at (<paramref name="toRow"/>, <paramref name="toColumn"/>) the groups of
        /// <paramref name="source"/> over <paramref name="from"/> (the same size), each over its part of the block moved
        /// there; the groups that covered the target block leave it. Within one sheet a group covers its copy itself.
        /// </summary>
        internal void CopyFrom(ConditionalObjects<TItem, TGroup, TResult> source, Reference from, int toRow, int toColumn)
        {
            int dr = toRow - from.Row, dc = toColumn - from.Column;
            var copies = new List<KeyValuePair<TGroup, List<Reference>>>();
            foreach (var g in source.Groups)
            {
                var parts = new List<Reference>();
                foreach (var r in g.RangeReferences)
                {
                    var common = r.IntersectWith(ref from);
                    if (!common.IsEmpty()) parts.Add(new Reference(common.Row + dr, common.Column + dc, common.Row2 + dr, common.Column2 + dc));
                }
                if (parts.Count > 0) copies.Add(new KeyValuePair<TGroup, List<Reference>>(g, parts));
            }
            Clear(toRow, toColumn, toRow + from.RowCount - 1, toColumn + from.ColumnCount - 1);
            int slot = CurrentIndex;
            CurrentIndex = -1;
            foreach (var kv in copies)
            {
                if (kv.Key.Manager == this)
                {
                    var ranges = new List<Reference>(kv.Key.RangeReferences);
                    ranges.AddRange(kv.Value);
                    kv.Key.SetRangesReferenceInternal(ranges.ToArray());
                }
                else AddGroup((TGroup)kv.Key.CloneGroup(true), kv.Value.ToArray());
            }
            CurrentIndex = slot;
        }

        /// <summary>The groups with their slots and cells, to put back with <see cref="RestoreState"/> (an undo).</summary>
        internal object SaveState()
        {
            var state = new List<Tuple<int, TGroup, Reference[]>>();
            for (int i = 0; i < groups.Count; i++)
                if (groups[i] != null) state.Add(Tuple.Create(i, groups[i], groups[i].RangeReferences));
            return state;
        }

        /// <summary>Puts the groups saved by <see cref="SaveState"/> back in their slots over their cells; groups added since go.</summary>
        internal void RestoreState(object saved)
        {
            var state = (List<Tuple<int, TGroup, Reference[]>>)saved;
            foreach (var g in groups.ToArray())
                if (g != null && !state.Exists(s => s.Item2 == g)) RemoveGroup(g);
            int slot = CurrentIndex;
            foreach (var s in state)
            {
                if (s.Item2.Manager != this)
                {
                    CurrentIndex = s.Item1 < groups.Count ? s.Item1 : -1;
                    AddGroup(s.Item2, s.Item3);
                }
                else s.Item2.SetRangesReferenceInternal(s.Item3);
            }
            CurrentIndex = slot;
        }

        /// <summary>Copies every group into another sheet's conditions (header columns mapped by <paramref name="headerColumnMap"/> when given).</summary>
        internal virtual void SpreadWinCopyTo(ConditionalObjects<TItem, TGroup, TResult> other, int[] headerColumnMap)
        {
            foreach (var g in Groups)
            {
                var copy = g.CloneGroup(false);
                var ranges = g.RangeReferences;
                if (headerColumnMap != null)
                    for (int i = 0; i < ranges.Length; i++)
                    {
                        var r = ranges[i];
                        int c1 = r.Column >= 0 && r.Column < headerColumnMap.Length ? headerColumnMap[r.Column] : r.Column;
                        int c2 = r.Column2 >= 0 && r.Column2 < headerColumnMap.Length ? headerColumnMap[r.Column2] : r.Column2;
                        ranges[i] = new Reference(r.Row, c1, r.Row2, c2);
                    }
                other.AddGroup((TGroup)copy, ranges);
            }
        }

        /// <summary>
        /// A group of items over cell ranges, in a slot of its manager (<see cref="Index"/>, -1 while not in one).
        /// </summary>
        public abstract class ConditionalObject
        {
            private List<TItem> items = new List<TItem>();
            private List<Reference> ranges = new List<Reference>();

            protected ConditionalObject()
            {
                Index = -1;
            }

            /// <summary>The conditions holding the group, or null while detached.</summary>
            public ConditionalObjects<TItem, TGroup, TResult> Manager { get; private set; }

            /// <summary>The group's slot, -1 while detached.</summary>
            public int Index { get; private set; }

            internal void Attach(ConditionalObjects<TItem, TGroup, TResult> manager, int index)
            {
                Manager = manager;
                Index = index;
                OnAttached();
            }

            protected virtual void OnAttached()
            {
            }

            public Worksheet Worksheet => Manager?.Worksheet;

            public int RangeCount => ranges.Count;

            public Reference[] RangeReferences => ranges.ToArray();

            /// <summary>Gives the group its cells (the items follow).</summary>
            public virtual void SetRangesReferenceInternal(Reference[] references)
            {
                ranges = new List<Reference>(references ?? new Reference[0]);
                OnRangesChanged();
            }

            protected virtual void OnRangesChanged()
            {
            }

            /// <summary>Keeps only the cells of the group inside <paramref name="block"/>.</summary>
            public void IntersectWith(Reference block)
            {
                var kept = new List<Reference>();
                foreach (var r in ranges)
                {
                    var common = r.IntersectWith(ref block);
                    if (!common.IsEmpty()) kept.Add(common);
                }
                SetRangesReferenceInternal(kept.ToArray());
            }

            public bool Contains(int row, int column)
            {
                foreach (var r in ranges)
                    if (r.Contains(row, column)) return true;
                return false;
            }

            /// <summary>The first row and column of the group's cells (0, 0 when it has none).</summary>
            public void FindTopLeft(out int row, out int column)
            {
                row = int.MaxValue;
                column = int.MaxValue;
                foreach (var r in ranges)
                {
                    row = Math.Min(row, Math.Max(0, r.Row));
                    column = Math.Min(column, Math.Max(0, r.Column));
                }
                if (row == int.MaxValue) row = 0;
                if (column == int.MaxValue) column = 0;
            }

            public int GetItemCount() => items.Count;

            public TItem[] GetItems() => items.ToArray();

            protected void AddItemCore(TItem item)
            {
                if (item != null && !items.Contains(item)) items.Add(item);
            }

            protected bool RemoveItemCore(TItem item) => items.Remove(item);

            protected void ClearItemsCore() => items.Clear();

            /// <summary>Gives a copy its own cell and item lists.</summary>
            protected void ResetStorage(Reference[] newRanges, TItem[] newItems)
            {
                ranges = new List<Reference>(newRanges);
                items = new List<TItem>(newItems);
            }

            /// <summary>Leaves the manager (the slot is emptied).</summary>
            public void Remove() => Manager?.RemoveGroup(this);

            /// <summary>Forgets the manager without emptying its slot (a group copied away).</summary>
            public void RemoveManager()
            {
                Manager = null;
                Index = -1;
            }

            /// <summary>A detached copy of the group (its items copied), with its cells unless <paramref name="ignoreRanges"/>.</summary>
            internal abstract ConditionalObject CloneGroup(bool ignoreRanges);
        }
    }
}
