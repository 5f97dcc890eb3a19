using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Win.Spread.Model;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a collection of ConditionalFormatting and provides some methods.
    /// </summary>
    [Serializable]
    public class ConditionalFormattingModel : IConditionalFormattingModel, ICollection<ConditionalFormatting>, IRangeSupport, ISerializeSupport, ISerializable, IOptimizedFilterConditionalFormattingModel, IOptimizedFilterConditionalFormattingModel1
    {
        /// <summary>
        /// Version
        /// </summary>
        private const int c_iSaveVersion = 0;

        #region UpdateSuspender
        /// <summary>
        /// While true, OnChanged raises nothing. ClearInternal sets it so that removing each item
        /// does not fire its own event, and it raises one Cleared event at the end instead.
        /// </summary>
        [NonSerialized]
        internal bool IsClearing = false;

        /// <summary>
        /// Nesting depth of Suspend calls. Resume never lowers it below zero, so an extra Resume
        /// has no effect.
        /// </summary>
        [NonSerialized]
        internal int SuspendCount;

        /// <summary>
        /// Items in insertion order. Rule priorities are numbered across every item in this list,
        /// not per item.
        /// </summary>
        List<FarPoint.Win.Spread.ConditionalFormatting> _list;
        #endregion

        #region Event

        [NonSerialized]
        internal EventHandler<ConditionalFormattingModelEventArgs> ChangedHandler;
        /// <summary>
        /// EventHandler of Changed
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("This event is not longer supported!")]
        public event EventHandler<ConditionalFormattingModelEventArgs> Changed
        {
            // Handlers are kept in a non-serialized field, so subscribers are not carried through
            // binary serialization.
            add { ChangedHandler += value; }
            remove { ChangedHandler -= value; }
        }

        /// <summary>
        /// Raises the Changed event.
        /// </summary>
        /// <param name="e">The arguments of event</param>
        protected virtual void OnChanged(ConditionalFormattingModelEventArgs e)
        {
            // Checked before the handler so that nothing leaks out in the middle of a bulk clear.
            if (IsClearing)
                return;

            if (ChangedHandler != null)
                ChangedHandler(this, e);
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public void SuspendRulePriorityChanging()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public void ResumeRulePriorityChanging()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete]
        public bool RulePriorityChangingSuspended
        {
            get { return false; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingModel class.
        /// </summary>
        public ConditionalFormattingModel()
        {
            // The spatial index starts empty. Entries are only put into it once an owner sheet is
            // set.
            _list = new List<ConditionalFormatting>();
            //
            // Initialize the grid for the ConditionalFormattings
            //
            _formattingRanges = new RTree<ConditionalFormatting>();
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingModel class for the specified sheet.
        /// </summary>
        /// <param name="sheetView">The sheet that owns the model.</param>
        public ConditionalFormattingModel(SheetView sheetView) : this()
        {
            // Assigns the field directly, not OwnerSheetView, so items added later are indexed by
            // AddInternal as they arrive.
            OwnerSheet = sheetView;
        }

        #endregion Ctor

        #region SheetView
        SheetView IConditionalFormattingModel.SheetView { get { return OwnerSheetView; } set { OwnerSheetView = value; } }
        [NonSerialized]
        internal SheetView OwnerSheet;

        internal virtual SheetView OwnerSheetView
        {
            get
            {
                return OwnerSheet;
            }
            set
            {
                // Assigning the same sheet again is a no-op and does not re-index anything.
                if (OwnerSheet == value)
                    return;

                // A model belongs to one sheet for its whole life. Any change once an owner exists
                // throws, and this includes setting null.
                if (OwnerSheet != null)
                    throw new ArgumentException(SpreadResources.Strings.GetString("ConditionalFormattingModel.SheetView.ExceptionMessage"));

                OwnerSheet = value;
                // Items added while there was no owner were never put in the index. They are
                // indexed here and attached to the new sheet.
                foreach (ConditionalFormatting cf in _list)
                {
                    UpdateRangesCache(cf);
                    cf.SheetView = value;
                }
            }
        }

        void IConditionalFormattingModel.Suspend()
        {
            SuspendCount++;
        }

        void IConditionalFormattingModel.Resume()
        {
            if (SuspendCount > 0)
                SuspendCount--;
        }

        /// <summary>
        /// Puts every range of the item into the spatial index. Without an owner sheet it does
        /// nothing, so an unowned model never answers Find with anything.
        /// </summary>
        private void UpdateRangesCache(ConditionalFormatting cf)
        {
            if (OwnerSheet == null)
                return;

            List<CellRange> ranges = cf.RangesInternal;
            for (int i = 0, length = ranges.Count; i < length; i++)
            {
                CellRange range = ranges[i];
                // The index takes coordinates as (x, y, width, height), so the column comes before
                // the row and the column count before the row count.
                _formattingRanges.Insert(range.Column, range.Row, range.ColumnCount, range.RowCount, cf);
            }
        }

        private void UpdateRangesCache(CellRange range, ConditionalFormatting cf)
        {
            if (OwnerSheet == null)
                return;

            _formattingRanges.Insert(range.Column, range.Row, range.ColumnCount, range.RowCount, cf);
        }

        /// <summary>
        /// Must see the same ranges that were inserted. If RangesInternal is changed before this
        /// call, stale entries stay in the index.
        /// </summary>
        private void ClearRangesCache(ConditionalFormatting cf)
        {
            if (OwnerSheet == null)
                return;

            List<CellRange> ranges = cf.RangesInternal;
            for (int i = 0, length = ranges.Count; i < length; i++)
            {
                CellRange range = ranges[i];
                _formattingRanges.RemoveItem(range.Column, range.Row, range.ColumnCount, range.RowCount, cf);
            }
        }

        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void AdjustSplittingConditionalFormattings()
        {
        }

        #endregion

        #region Changed Event Management

        /// <summary>
        /// Pending change lists that callers fill in. RaiseRangesChanged and RaiseRangesMoved
        /// report them and then empty them.
        /// </summary>
        internal List<ConditionalFormatting> AddedItems = new List<ConditionalFormatting>();
        internal List<ConditionalFormatting> RemovedItems = new List<ConditionalFormatting>();
        internal List<CellRange> AffectedRanges = new List<CellRange>();
        internal List<ConditionalFormatting> AffectedFormattings = new List<ConditionalFormatting>();

        internal void ClearPendingChanges()
        {
            AffectedFormattings.Clear();
            AffectedRanges.Clear();
            RemovedItems.Clear();
            AddedItems.Clear();
        }

        /// <summary>
        /// Event order is always the same: one range event carrying the affected formattings and
        /// ranges, then one ItemRemoved per removed item, then one ItemAdded per added item, and
        /// finally the lists are cleared.
        /// </summary>
        internal void RaiseRangesChanged(int row, int column, int rowCount, int columnCount,
            ConditionalFormattingModelEventType type)
        {
            OnChanged(new ConditionalFormattingModelEventArgs(row, column, rowCount, columnCount, type,
                AffectedFormattings, AffectedRanges));

            if (RemovedItems.Count >= 0)
            {
                for (int i = 0; i < RemovedItems.Count; i++)
                {
                    OnChanged(new ConditionalFormattingModelEventArgs(RemovedItems[i],
                        ConditionalFormattingModelEventType.ItemRemoved));
                }
            }
            if (AddedItems.Count >= 0)
            {
                for (int i = 0; i < AddedItems.Count; i++)
                {
                    OnChanged(new ConditionalFormattingModelEventArgs(AddedItems[i],
                        ConditionalFormattingModelEventType.ItemAdded));
                }
            }
            // Clearing here keeps one batch of changes from being reported again with the next
            // one.
            ClearPendingChanges();
        }

        internal void RaiseRangesMoved(int row, int column, int rowCount, int columnCount,
            int row2, int column2, ConditionalFormattingModelEventType type)
        {
            // The destination is given as row2 and column2. The source size also serves as the
            // destination size.
            OnChanged(new ConditionalFormattingModelEventArgs(row, column, rowCount, columnCount,
                row2, column2, type, AffectedFormattings, AffectedRanges));

            if (RemovedItems.Count >= 0)
            {
                for (int i = 0; i < RemovedItems.Count; i++)
                {
                    OnChanged(new ConditionalFormattingModelEventArgs(RemovedItems[i],
                        ConditionalFormattingModelEventType.ItemRemoved));
                }
            }
            if (AddedItems.Count >= 0)
            {
                for (int i = 0; i < AddedItems.Count; i++)
                {
                    OnChanged(new ConditionalFormattingModelEventArgs(AddedItems[i],
                        ConditionalFormattingModelEventType.ItemAdded));
                }
            }
            ClearPendingChanges();
        }
        #endregion

        #region Add/Remove

        #region AddRows
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="row">The zero-based row index of range when new range is added.</param>
        /// <param name="rowCount">The row count of range when new range is added.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void AddRows(int row, int rowCount)
        {
            // -1 marks the dimension that does not apply to a row operation.
            RaiseRangesChanged(row, -1, rowCount, -1, ConditionalFormattingModelEventType.RowsAdded);
        }
        #endregion
        #region AddColumns
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="column">The zero-based column index of range when new range is added.</param>
        /// <param name="columnCount">The column count of range when new range is added.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void AddColumns(int column, int columnCount)
        {
            RaiseRangesChanged(-1, column, -1, columnCount, ConditionalFormattingModelEventType.ColumnsAdded);
        }
        #endregion
        #region RemoveRows
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="row">The zero-based row index of range when new range is added.</param>
        /// <param name="rowCount">The row count of range when new range is added.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveRows(int row, int rowCount)
        {
            RaiseRangesChanged(row, -1, rowCount, -1, ConditionalFormattingModelEventType.RowsRemoved);
        }
        #endregion
        #region RemoveColumns
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="column">The zero-based column index of range when new range is added.</param>
        /// <param name="columnCount">The column count of range when new range is added.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveColumns(int column, int columnCount)
        {
            RaiseRangesChanged(-1, column, -1, columnCount, ConditionalFormattingModelEventType.ColumnsRemoved);
        }
        #endregion
        #region Clear
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="row">The zero-based row index of cells cleared.</param>
        /// <param name="column">The zero-based column index of cells cleared.</param>
        /// <param name="rowCount">The row count of cleared range.</param>
        /// <param name="columnCount">The column count of cleared range.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            RaiseRangesChanged(row, column, rowCount, columnCount, ConditionalFormattingModelEventType.Cleared);
        }
        #endregion

        /// <summary>
        /// Cuts removeRange out of the ranges of cf, either by subtracting the area or by moving
        /// copied apply-to-all ranges. When a detached copy is needed, it is returned in newCF and
        /// carries the moved ranges. If nothing is left of cf it is removed; otherwise it is
        /// re-added with its new ranges.
        /// </summary>
        internal static void SplitFormattingRanges(IConditionalFormattingModel cfModel, int row, int column, bool removeApplyToAll, ConditionalFormatting cf, CellRange rule,
            CellRange removeRange, out ConditionalFormatting newCF, bool isSplit = false, bool isApplyToAll = true, bool isEntireRow = true)
        {
            List<CellRange> ranges = cf.RangesInternal;
            List<CellRange> removedRanges = new List<CellRange>();
            List<CellRange> newRanges = new List<CellRange>();
            List<CellRange> removeRanges = new List<CellRange>(ranges.Count);
            int rowCount = cfModel.SheetView.RowCount;
            int columnCount = cfModel.SheetView.ColumnCount;

            if (isApplyToAll)
            {
                // Parts of cf that lie inside rule, shifted by (row, column), then clipped to
                // removeRange. For example, a range at rows 0-4 with row = 10 becomes rows 10-14
                // and is then clipped to whatever part of removeRange it overlaps.
                removeRanges = CellRangeListOps.IntersectRangeList(cf.RangesInternal, rule);
                CellRangeListOps.OffsetRanges(removeRanges, row, column);
                removeRanges = CellRangeListOps.IntersectRangeList(removeRanges, removeRange);
            }

            // A separate copy is only wanted when applying to all without splitting.
            bool isNeedNewCF = !isSplit & isApplyToAll;
            // If any moved range already overlaps cf, no copy is made and the moved ranges are
            // merged into cf itself below.
            if (isNeedNewCF && isEntireRow && removeApplyToAll)
            {
                foreach (var r in removeRanges)
                {
                    if (cf.IsIntersected(r.Row, r.Column, r.RowCount, r.ColumnCount))
                    {
                        isNeedNewCF = false;
                        break;
                    }
                }
            }

            newCF = null;
            if (isNeedNewCF)
            {
                // The copy takes removeRanges as its ranges and leaves cf untouched.
                newCF = cf.Clone(false);
                newCF.SetRangesInternal(newCF.RangesInternal, removeRanges);
            }

            // In this branch ranges are merged or replaced. In the else branch removeRange is
            // subtracted from each range.
            if (isEntireRow || (isSplit && isApplyToAll))
            {
                if ((removeApplyToAll || (isSplit && isApplyToAll)) && !isNeedNewCF)
                {
                    // Walks backwards so that each original range is checked against what is still
                    // left of removeRanges.
                    for (int i = ranges.Count - 1; i >= 0; i--)
                    {
                        CellRange rg = ranges[i].Clone2();
                        int removeCount = removeRanges.Count;
                        if (removeCount <= 0)
                            break;

                        // RemoveCovered shrinks removeRanges when rg takes them in. A drop in the
                        // count is the signal that rg must replace ranges[i].
                        rg.RemoveCovered(removeRanges);
                        if (removeRanges.Count < removeCount)
                        {
                            removedRanges.Add(ranges[i]);
                            newRanges.Add(rg);
                        }
                    }

                    // Moved ranges that no existing range took in are added as new ranges of their
                    // own.
                    if (removeRanges.Count > 0)
                    {
                        //adding new ranges to newRanges
                        foreach (CellRange r in removeRanges)
                        {
                            newRanges.Add(r.Clone2());
                        }
                    }
                }
            }
            else
            {
                // Walks backwards over the current ranges. GetDifference returns true when the
                // range overlaps removeRange, and remaining then holds the pieces left outside it,
                // or null when nothing is left.
                for (int i = ranges.Count - 1; i >= 0; i--)
                {
                    CellRange range = ranges[i];
                    List<CellRange> remaining = null;
                    CellRange lastdiff;
                    if (range.GetDifference(removeRange.Row, removeRange.Column, removeRange.RowCount, removeRange.ColumnCount,
                        rowCount, columnCount, out remaining, out lastdiff))
                    {
                        removedRanges.Add(range);
                        if (remaining != null)
                            newRanges.AddRange(remaining);
                    }
                }
            }

            if ((newRanges.Count > 0) || (removedRanges.Count > 0))
            {
                // Works on a copy so that ranges, which is still registered in the index, stays
                // intact until cf has been removed.
                List<CellRange> result = CellRangeListOps.CloneRanges(ranges);
                CellRangeListOps.ReplaceRanges(result, removedRanges, newRanges);
                // If no range is left, the whole formatting is dropped.
                if ((result == null) || (result.Count == 0))
                {
                    cfModel.Remove(cf);
                }
                else
                {
                    // cfModel is expected to be a ConditionalFormattingHost here. The item is
                    // removed before its ranges change so that the old index entries are cleared
                    // with the old ranges.
                    ConditionalFormattingHost host = cfModel as ConditionalFormattingHost;
                    host.Remove(cf);
                    cf.SetRangesInternal(result, true);
                    // Passing true keeps the existing rule priorities instead of numbering them
                    // after the current maximum.
                    host.AddInternal(false, cf, true);
                }
            }
        }

        #region Copy
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="fromRow">The zero-based row index of copied area.</param>
        /// <param name="fromColumn">The zero-based column index of copied area.</param>
        /// <param name="toRow">The zero-based row index of pasted area.</param>
        /// <param name="toColumn">The zero-based column index of pasted area.</param>
        /// <param name="rowCount">The row count of copied area.</param>
        /// <param name="columnCount">The column count of copied area.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            RaiseRangesMoved(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Copied);
        }
        #endregion Copy
        #region Move
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="fromRow">The zero-based row index of moved area.</param>
        /// <param name="fromColumn">The zero-based column index of moved area.</param>
        /// <param name="toRow">The zero-based row index of area moved to.</param>
        /// <param name="toColumn">The zero-based column index of area moved to.</param>
        /// <param name="rowCount">The row count of moved area.</param>
        /// <param name="columnCount">The column count of moved area.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            RaiseRangesMoved(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Moved);
        }
        #endregion Move
        #region Swap
        /// <summary>
        /// Adjusts the previous formatting.
        /// </summary>
        /// <param name="fromRow">The zero-based row index of swapped area.</param>
        /// <param name="fromColumn">The zero-based column index of swapped area.</param>
        /// <param name="toRow">The zero-based row index of swapped area.</param>
        /// <param name="toColumn">The zero-based column index of swapped area.</param>
        /// <param name="rowCount">The row count of swapped area.</param>
        /// <param name="columnCount">The column count of swapped area.</param>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            RaiseRangesMoved(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Swaped);
        }
        #endregion Swap
        #region Add
        /// <summary>
        /// Adds a conditional formatting.
        /// </summary>
        /// <param name="item">The ConditionalFormatting to add</param>
        public void Add(ConditionalFormatting item)
        {
            // false means the rules of the item are renumbered after every existing priority.
            AddInternal(false, item, false);

            // The calculation engine is notified of the covered references so the affected cells
            // are redrawn.
            GrapeCity.Spreadsheet.Worksheet worksheet = item.Worksheet;
            if (item.Worksheet != null)
                worksheet.WorkbookSet.CalculationEngine.NotifyVisualChanged(worksheet, item.RangeReferences);
        }
        /// <summary>
        /// The first argument is not read. When branchBySASpread is true, priorities are kept
        /// exactly as they are, which is what deserialization and re-adding rely on.
        /// </summary>
        internal virtual void AddInternal(bool unused, ConditionalFormatting item, bool branchBySASpread)
        {
            item.SheetView = OwnerSheet;

            // Worked example: if the current maximum priority is 5, an item with two rules gets
            // priorities 6 and 7.
            int priority = branchBySASpread ? ~0 : ConditionalFormattingUtils.GetMaxRulePriority(this);

            _list.Add(item);
            UpdateRangesCache(item);

            if (!branchBySASpread)
            {
                foreach (IConditionalFormattingRule rule in item.RulesInternal)
                {
                    rule.Priority = ++priority;
                }
            }

            // Each add subscribes once. Remove unsubscribes, so adding the same instance twice
            // without removing it would deliver its events twice.
            item.Changed += new ConditionalFormattingChangedEventHandler(OnRuleChanged);
            OnChanged(new ConditionalFormattingModelEventArgs(item, ConditionalFormattingModelEventType.ItemAdded));
        }

        private void OnRuleChanged(object sender, ConditionalFormattingChangedEventArgs e)
        {
            HandleItemChangedInternal(sender, e);
        }
        internal virtual void HandleItemChangedInternal(object sender, ConditionalFormattingChangedEventArgs e)
        {
            ConditionalFormatting cf = sender as ConditionalFormatting;
            if (cf == null)
                return;

            switch (e.Type)
            {
                case ConditionalFormattingChangedEventType.EffectChanged:
                    OnChanged(new ConditionalFormattingModelEventArgs(
                        -1, -1, -1, -1, -1, -1, ConditionalFormattingModelEventType.EffectChanged,
                        new ConditionalFormatting[] { cf }, cf.RangesInternal));
                    break;

                case ConditionalFormattingChangedEventType.RuleChanged:
                    // A priority change on one rule shifts the other rules so that priorities stay
                    // unique.
                    if (e.Rule != null && e.IsRulePriorityChanged)
                    {
                        IConditionalFormattingRule rule = e.Rule;
                        UpdateRulePriority(rule);
                        OnChanged(new ConditionalFormattingModelEventArgs(cf, true));
                    }
                    else
                    {
                        OnChanged(new ConditionalFormattingModelEventArgs(cf, false));
                    }
                    break;

                case ConditionalFormattingChangedEventType.RuleCollectionChanged:
                    OnChanged(new ConditionalFormattingModelEventArgs(cf, true));
                    break;
            }
        }

        #endregion Add

        #region Clear
        /// <summary>
        /// Removes all the conditional formattings that are contained in this collection.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear()
        {
            // References are gathered before clearing because the list is empty afterwards.
            // Without an owner sheet no notification is sent.
            GrapeCity.Spreadsheet.Worksheet worksheet = OwnerSheet?.Worksheet;
            List<GrapeCity.Spreadsheet.Reference> b = new List<GrapeCity.Spreadsheet.Reference>();
            if (_list.Count > 0)
            {
                foreach (ConditionalFormatting cf in _list)
                {
                    b.AddRange(cf.RangeReferences);
                }
            }
            ClearInternal();
            if (b.Count > 0)
            {
                worksheet?.WorkbookSet.CalculationEngine.NotifyVisualChanged(worksheet, b.ToArray());
            }
        }
        /// <summary>
        /// Removes everything and raises a single Cleared event that lists every removed formatting
        /// and a copy of its ranges.
        /// </summary>
        internal virtual void ClearInternal()
        {
            // Make sure that the events aren't raised for each and every one 
            // of the CF objects.
            bool notify = IsClearing;
            IsClearing = true;

            List<ConditionalFormatting> cfs = new List<ConditionalFormatting>();
            List<CellRange> ranges = new List<CellRange>();
            if (_list.Count > 0)
            {
                cfs.AddRange(_list);
                foreach (ConditionalFormatting cf in _list)
                {
                    ranges.AddRange(CellRangeListOps.CloneRanges(cf.RangesInternal));
                    // false skips removing entries from the index one by one, because the whole
                    // index is cleared at once just below.
                    Remove(cf, false);
                }

                _list.Clear();
                _formattingRanges.Clear();
            }
            IsClearing = notify;
            OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1,
                ConditionalFormattingModelEventType.Cleared, cfs.ToArray(), ranges.ToArray()));
        }
        #endregion

        #endregion Add/Remove

        #region ICollection`1<ConditionalFormatting>

        /// <summary>
        /// Determines whether the defined collection contains the specific element.
        /// </summary>
        /// <param name="item">The ConditionalFormatting object to locate in the collection</param>
        /// <returns>True if the collection contains the specified value, otherwise False.</returns>
        public bool Contains(ConditionalFormatting item)
        {
            return ContainsInternal(item);
        }
        internal virtual bool ContainsInternal(ConditionalFormatting item)
        {
            return _list.Contains(item);
        }

        /// <summary>
        /// Copies the contained elements to the specified array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="arrayIndex">The starting index in the array</param>
        public void CopyTo(ConditionalFormatting[] array, int arrayIndex)
        {
            CopyToInternal(array, arrayIndex);
        }
        internal virtual void CopyToInternal(ConditionalFormatting[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of members currently in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return CountInternal;
            }
        }
        internal virtual int CountInternal
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes from the collection specified conditional formatting.
        /// </summary>
        /// <param name="item">The element to remove</param>
        /// <returns>True if the collection contained the specified value, otherwise False.</returns>
        public bool Remove(ConditionalFormatting item)
        {
            // The worksheet is read before RemoveInternal detaches the item from the sheet.
            GrapeCity.Spreadsheet.Worksheet worksheet = item.Worksheet;
            var ret = RemoveInternal(item);
            if (ret)
            {
                worksheet?.WorkbookSet.CalculationEngine.NotifyVisualChanged(worksheet, item.RangeReferences);
            }
            return ret;
        }
        internal virtual bool RemoveInternal(ConditionalFormatting item)
        {
            if (_list.Remove(item))
            {
                // Unsubscribes from the item and removes its index entries only when it really was
                // in the list.
                Remove(item, true);
                OnChanged(new ConditionalFormattingModelEventArgs(item, ConditionalFormattingModelEventType.ItemRemoved));
                return true;
            }
            else
                return false;
        }
        private void Remove(ConditionalFormatting item, bool clearCache)
        {
            // Detaches the item so that its own range changes no longer refer to this sheet.
            item.SheetView = null;

            if (clearCache)
            {
                ClearRangesCache(item);
            }

            item.Changed -= new ConditionalFormattingChangedEventHandler(OnRuleChanged);
        }
        #endregion ICollection<ConditionalFormatting>

        #region IList`1<ConditionalFormatting>
        /// <summary>
        /// Gets or sets the value of the collection item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the collection item to get or set</param>
        /// <returns>The collection item at the specified index</returns>
        public ConditionalFormatting this[int index]
        {
            get
            {
                return GetItemInternal(index);
            }
            set
            {
                SetItemInternal(index, value);
            }
        }
        internal virtual ConditionalFormatting GetItemInternal(int index)
        {
            return _list[index];
        }
        /// <summary>
        /// Replaces an item in place and keeps its position in the list. The outgoing item raises
        /// ItemRemoved before the new one raises ItemAdded.
        /// </summary>
        internal virtual void SetItemInternal(int index, ConditionalFormatting value)
        {
            if (value == null)
                throw new ArgumentNullException();

            ConditionalFormatting item = _list[index];
            if (item == value)
                return;

            value.SheetView = OwnerSheet;
            // The new item is already in the list when the maximum is read, so its own current
            // priorities count toward the maximum.
            _list[index] = value;
            Remove(item, true);
            int priority = ConditionalFormattingUtils.GetMaxRulePriority(this);
            OnChanged(new ConditionalFormattingModelEventArgs(item, ConditionalFormattingModelEventType.ItemRemoved));

            UpdateRangesCache(value);
            foreach (IConditionalFormattingRule rule in value.RulesInternal)
            {
                rule.Priority = ++priority;
            }
            value.Changed += new ConditionalFormattingChangedEventHandler(OnRuleChanged);
            OnChanged(new ConditionalFormattingModelEventArgs(value, ConditionalFormattingModelEventType.ItemAdded));
        }
        #endregion IList`1<ConditionalFormatting>

        #region Grid

        // This holds all the conditional formatting objects that are bound to non-negative 
        // range, which is the range in the actual data area.
        [NonSerialized]
        private RTree<ConditionalFormatting> _formattingRanges;

        /// <summary>
        /// Keeps only the first entry found for each priority, walking from the end of the list.
        /// For example, with entries at priorities 3, 1, 3, the last entry with priority 3 is kept
        /// and the earlier one is removed. The list is modified in place.
        /// </summary>
        private void FindInformation(List<RTree<ConditionalFormatting>.DataEntry> infos)
        {
            int count = infos.Count;
            // priorities is kept sorted so that BinarySearch can find duplicates. A negative
            // result is the bitwise complement of the insertion point.
            List<int> priorities = new List<int>(Math.Max(16, count));
            for (int i = count - 1; i >= 0; i--)
            {
                int priority = infos[i].Item.Priority;
                int index = priorities.BinarySearch(priority);
                if (index < 0)
                {
                    index = ~index;
                    priorities.Insert(index, infos[i].Item.Priority);
                }
                else
                    infos.RemoveAt(i);
            }
        }

        /// <summary>
        /// Finds all the conditional formatting rules that cover the specified cell range.
        /// </summary>
        /// <param name="row">The zero-based row index of the cell range to look for.</param>
        /// <param name="column">The zero-based column index of the cell range to look for.</param>
        /// <returns>All the conditional formatting rules that cover the specified cell</returns>
        public IConditionalFormattingRule[] FindRules(int row, int column)
        {
            return FindRulesInternal(row, column);
        }
        internal virtual IConditionalFormattingRule[] FindRulesInternal(int row, int column)
        {
            if (_formattingRanges == null)
                return null;

            // A one-by-one search at (column, row) returns every stored range entry that contains
            // the cell.
            List<RTree<ConditionalFormatting>.DataEntry> infos = _formattingRanges.SearchEntries(column, row, 1, 1);
            if (infos == null)
                return null;

            // One formatting stored with several ranges covering the cell would otherwise
            // contribute its rules more than once.
            FindInformation(infos);

            int length = 0;
            for (int i = 0, count = infos.Count; i < count; i++)
            {
                length += infos[i].Item.RulesInternal.Count;
            }
            // Rules are copied item by item in entry order and are not sorted by priority here.
            IConditionalFormattingRule[] rules = new IConditionalFormattingRule[length];

            length = 0;
            for (int i = 0, count = infos.Count; i < count; i++)
            {
                infos[i].Item.RulesInternal.CopyTo(rules, length);
                length += infos[i].Item.RulesInternal.Count;
            }
            return rules;
        }

        /// <summary>
        /// Get all the conditional formattings that cover the specified cell range.
        /// </summary>
        /// <param name="row">The zero-based row index of the cell range to look for</param>
        /// <param name="column">The zero-based column index of the cell range to look for</param>
        /// <param name="rowCount">The row count of the range to look for</param>
        /// <param name="columnCount">The column count of the range to look for</param>
        /// <returns>All the conditional formattings that cover the specified area</returns>
        public ConditionalFormatting[] Find(int row, int column, int rowCount, int columnCount)
        {
            return FindInternal(row, column, rowCount, columnCount);
        }
        internal virtual ConditionalFormatting[] FindInternal(int row, int column, int rowCount, int columnCount)
        {
            if (_formattingRanges == null)
                return null;

            // The index takes column and column count first.
            List<RTree<ConditionalFormatting>.DataEntry> infos = _formattingRanges.SearchEntries(column, row, columnCount, rowCount);
            if (infos == null)
                return null;

            int count = infos.Count;
            // One formatting can have several ranges in the area and so appear several times. The
            // hash table reduces it to one entry, and the order of the result is not defined.
            Hashtable hashTable = new Hashtable();
            for (int i = 0; i < count; i++)
            {
                if (!hashTable.ContainsKey(infos[i].Item))
                    hashTable.Add(infos[i].Item, infos[i].Item);
            }
            ConditionalFormatting[] result = new ConditionalFormatting[hashTable.Count];
            int index = 0;
            foreach (ConditionalFormatting cf in hashTable.Values)
            {
                result[index] = cf;
                index++;
            }
            return result;
        }

        internal List<RTree<ConditionalFormatting>.DataEntry> GetIndexEntries(int row, int column, int rowCount, int columnCount)
        {
            // Returns the raw entries, including duplicates, without the null check that
            // FindInternal makes.
            return _formattingRanges.SearchEntries(column, row, columnCount, rowCount);
        }

        #endregion

        #region IEnumerable<ConditionalFormatting>

        /// <summary>
        /// Gets an enumerator that iterates through the custom collection
        /// </summary>
        /// <returns>An IEnumerator object that can be used to iterate through the collection</returns>
        public IEnumerator<ConditionalFormatting> GetEnumerator()
        {
            return GetEnumeratorInternal();
        }
        internal virtual IEnumerator<ConditionalFormatting> GetEnumeratorInternal()
        {
            return _list.GetEnumerator();
        }
        #endregion IEnumerable<ConditionalFormatting>

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        #region ISerializeSupport Members

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return SerializeInternal(writer);
        }
        internal virtual bool SerializeInternal(XmlTextWriter writer)
        {
            int cfsCount = Count;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            for (int i = 0; i < cfsCount; i++)
            {
                // Writes items in list order, one ConditionalFormatting element each. Rule
                // priorities travel with the rules.
                Serializer.SerializeObject(_list[i], "ConditionalFormatting", writer, assembly);
            }
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            return DeserializeInternal(reader);
        }
        internal virtual bool DeserializeInternal(XmlNodeReader reader)
        {
            // An empty element means no formattings were saved.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                // Deserializing each element leaves the reader on the next node. The loop stops at
                // the first node not named ConditionalFormatting.
                while (reader.Name == "ConditionalFormatting")
                {
                    ConditionalFormatting cfmt = (ConditionalFormatting)Serializer.CreateObjectInstanceAndDeserialize(reader,
                        typeof(ConditionalFormatting));

                    // true keeps the priorities that were saved instead of renumbering them.
                    AddInternal(false, cfmt, true);
                }
            }
            return true;
        }
        #endregion ISerializeSupport Members

        #region IOptimizedFilterConditionalFormattingModel members

        List<int> IOptimizedFilterConditionalFormattingModel1.FindIntersection(int row, int column, int rowCount)
        {
            if (_formattingRanges != null)
                return _formattingRanges.GetOccupiedRowsInRange(row, column, rowCount);
            return null;
        }

        List<int> IOptimizedFilterConditionalFormattingModel.FindIntersection(int row, int count)
        {
            return ((IOptimizedFilterConditionalFormattingModel1)this).FindIntersection(row, 0, count - 1);
        }

        #endregion

        #region ISerializable Members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectDataInternal(info, context);
        }
        internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            // Layout: saveVersion, cfCount, then one entry per item under the key
            // ConditionalFormattings[i], in list order.
            info.AddValue("saveVersion", c_iSaveVersion);
            info.AddValue("cfCount", _list.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                info.AddValue("ConditionalFormattings[" + i.ToString() + "]", _list[i], typeof(ConditionalFormatting));
            }
        }

        /// <summary>
        /// Built through this(), so the list and the index exist before items are read back.
        /// </summary>
        private ConditionalFormattingModel(SerializationInfo info, StreamingContext context) : this()
        {
            int version = info.GetInt32("saveVersion");
            {
                int count = info.GetInt32("cfCount");
                for (int i = 0; i < count; i++)
                {
                    ConditionalFormatting cfmt =
                        (ConditionalFormatting)info.GetValue("ConditionalFormattings[" + i.ToString() + "]", typeof(ConditionalFormatting));
                    // true keeps the priorities that were saved instead of renumbering them.
                    // Because no owner sheet is set yet, the ranges are
                    // indexed only when one is assigned.
                    AddInternal(false, cfmt, true);
                }
            }
        }
        #endregion

        #region IInternalConditionalFormattingModel Members

        /// <summary>
        /// Makes the given rule keep its new priority and moves the other rules out of its way.
        /// </summary>
        internal void UpdateRulePriority(IConditionalFormattingRule rules)
        {
            List<IConditionalFormattingRule> rrs = new List<IConditionalFormattingRule>();
            rrs.Add(rules);
            RenumberRules(rrs);
        }

        internal virtual List<ConditionalFormatting> Formattings
        {
            get { return _list; }
        }

        /// <summary>
        /// Merges the given rules into all the other rules by priority, then makes priorities
        /// strictly increasing. When a given rule and another rule have equal priority, the given
        /// rule comes first. Example: others at 1, 2, 3 and a given rule set to 2 are ordered as
        /// other(1), given(2), other(2), other(3) and become 1, 2, 3, 4.
        /// </summary>
        internal void RenumberRules(IEnumerable<IConditionalFormattingRule> rules)
        {
            List<IConditionalFormattingRule> list = new List<IConditionalFormattingRule>(rules);
            if (list.Count == 0)
                return;

            List<IConditionalFormattingRule> other = new List<IConditionalFormattingRule>();
            foreach (ConditionalFormatting cf in Formattings)
            {
                foreach (IConditionalFormattingRule rule in cf.RulesInternal)
                {
                    // Identity test on the list, so the same rule object is never counted both as
                    // given and as other.
                    if (!list.Contains(rule))
                    {
                        other.Add(rule);
                    }
                }
            }

            list.Sort(PrePaintRuleComparer.Default);
            other.Sort(PrePaintRuleComparer.Default);

            List<IConditionalFormattingRule> sorts = new List<IConditionalFormattingRule>(list.Count + other.Count);
            int i = 0;
            int p;
            int biggestIndex = -1;
            // Given rules with priorities up to and including the priority of each other rule are
            // placed ahead of it. Given rules higher than every other rule are never added to
            // sorts and keep their priorities.
            for (int count = 0; count < other.Count; count++)
            {
                for (p = other[count].Priority; i < list.Count; i++)
                {
                    if (p < list[i].Priority) break;
                    sorts.Add(list[i]);
                }
                if (i == list.Count)
                    biggestIndex = sorts.Count - 1;

                sorts.Add(other[count]);
            }

            List<int> priorities = new List<int>(sorts.Count);
            foreach (IConditionalFormattingRule rule in sorts)
            {
                priorities.Add(rule.Priority);
            }

            int priority = 0;
            for (int count = 0; count < priorities.Count; count++)
            {
                // A higher value is kept as it is. A value equal to or below the running priority
                // is raised to one above it.
                if (priority < priorities[count])
                {
                    // Once past biggestIndex, the first gap ends renumbering, and the rules after
                    // it keep their priorities.
                    if (count > biggestIndex) break;
                    priority = priorities[count];
                }
                else
                {
                    priority++;
                    priorities[count] = priority;
                }
            }

            for (int count = 0; count < sorts.Count; count++)
            {
                // A ConditionalFormattingRule is set through SetPrioritySeqInternal with false and
                // raises one ItemChanged per rule. Other rule types go through the Priority
                // setter.
                if (sorts[count] is ConditionalFormattingRule)
                {
                    (sorts[count] as ConditionalFormattingRule).SetPrioritySeqInternal(priorities[count], false);
                    OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1,
                        ConditionalFormattingModelEventType.ItemChanged,
                        new ConditionalFormatting[] { sorts[count].ConditionalFormatting }, null));
                }
                else
                {
                    sorts[count].Priority = priorities[count];
                }
            }
        }

        /// <summary>
        /// Makes every priority in the model unique while keeping the order. Examples: 1, 1, 3, 3
        /// becomes 1, 2, 3, 4, and 2, 2, 2 becomes 2, 3, 4. Gaps such as 1 and 5 are kept.
        /// </summary>
        internal void RenumberAllRules()
        {
            List<IConditionalFormattingRule> rules = new List<IConditionalFormattingRule>();
            foreach (ConditionalFormatting cf in _list)
            {
                foreach (IConditionalFormattingRule rule in cf.RulesInternal)
                {
                    rules.Add(rule);
                }
            }

            rules = ConditionalFormattingUtils.SortRulesByPriority(rules);

            List<int> priorities = new List<int>(rules.Count);
            foreach (IConditionalFormattingRule rule in rules)
            {
                priorities.Add(rule.Priority);
            }

            int priority = 0;
            for (int count = 0; count < priorities.Count; count++)
            {
                if (priority < priorities[count])
                {
                    priority = priorities[count];
                }
                else
                {
                    priority++;
                    priorities[count] = priority;
                }
            }

            HashSet<ConditionalFormatting> columnConditionalFormattingIsChanged = new HashSet<ConditionalFormatting>();
            for (int count = 0; count < rules.Count; count++)
            {
                ConditionalFormatting cf = rules[count].ConditionalFormatting;
                if (rules[count].Priority != priorities[count] &&
                    !columnConditionalFormattingIsChanged.Contains(cf))
                {
                    columnConditionalFormattingIsChanged.Add(cf);
                }
            }

            // Only rules whose priority actually differs are assigned, so unchanged rules see no
            // setter call.
            for (int count = 0; count < rules.Count; count++)
            {
                if (rules[count].Priority != priorities[count])
                {
                    rules[count].Priority = priorities[count];
                }
            }
        }

        #endregion
    }
}
