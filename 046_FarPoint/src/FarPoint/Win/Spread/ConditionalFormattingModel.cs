/*
 * Keeps a sheet's conditional formattings in an ordered list, alongside a spatial index that maps
 * cell rectangles to formattings so that lookups by cell or area need not scan the list. Adding,
 * replacing, removing and clearing keep four things in step: the list, the index, each
 * formatting's SheetView, and this model's subscription to the formatting's Changed event. Model
 * notifications go through OnChanged, which drops them while ChangedSuppressed is set. The index
 * is filled only while a SheetView is attached, and attaching one later indexes what is already
 * held. Rule priorities are numbered on add and reconciled across all formattings;
 * ApplyRangeChange reshapes a formatting's ranges after rows or columns shift.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using System.Runtime.Serialization;

    /// <summary>
    /// Binary serialization goes through the ISerializable members below, so only the saved
    /// version, the count and the formattings themselves are written, not the fields listed here.
    /// </summary>
    [Serializable]
    public class ConditionalFormattingModel : IConditionalFormattingModel, ICollection<ConditionalFormatting>, IEnumerable<ConditionalFormatting>, IEnumerable, IRangeSupport, ISerializeSupport, ISerializable, IOptimizedFilterConditionalFormattingModel, IOptimizedFilterConditionalFormattingModel1
    {
        /// <summary>
        /// While true, OnChanged delivers nothing. ClearInternal sets it for the duration of the
        /// clear and then restores the value it found, so an outer suppression survives.
        /// </summary>
        [NonSerialized]
        internal bool ChangedSuppressed;
        /// <summary>
        /// Backing delegate for the Changed event. It is not serialized, so a deserialized model
        /// starts with no subscribers.
        /// </summary>
        [NonSerialized]
        internal EventHandler<ConditionalFormattingModelEventArgs> ChangedHandlers;
        /// <summary>
        /// Pending additions. RaiseChange and RaiseRangeChange report each of them as ItemAdded and
        /// then empty the list.
        /// </summary>
        internal List<ConditionalFormatting> AddedItems;
        /// <summary>
        /// The authoritative ordered collection behind Count, the indexer, enumeration and both
        /// serialization paths.
        /// </summary>
        private List<ConditionalFormatting> formattings;
        internal List<ConditionalFormatting> RemovedItems;
        /// <summary>
        /// Pending ranges. They are passed in the batch event together with ChangedItems and
        /// cleared afterwards.
        /// </summary>
        internal List<CellRange> ChangedRanges;
        internal List<ConditionalFormatting> ChangedItems;
        /// <summary>
        /// Null until a sheet is attached. Once set, the ModelSheetView setter refuses any other
        /// value.
        /// </summary>
        [NonSerialized]
        internal SheetView sheetView;
        /// <summary>
        /// Spatial index. Its calls take column, row, column count and row count, in that order. A
        /// formatting has one entry per range, so query results can repeat it.
        /// </summary>
        [NonSerialized]
        private global::RangeIndex<ConditionalFormatting> rangeIndex;
        /// <summary>
        /// Raised by Suspend and lowered by Resume, never below zero. Nothing in this class reads
        /// it.
        /// </summary>
        [NonSerialized]
        internal int suspendCount;
        /// <summary>
        /// Version value for the saveVersion key. GetObjectDataInternal writes the matching literal
        /// 0.
        /// </summary>
        private const int SaveVersion = 0;

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SuspendRulePriorityChanging()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        public void ResumeRulePriorityChanging()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete]
        public bool RulePriorityChangingSuspended
        {
            get
            {
                return false;
            }
        }

        [Obsolete("This event is not longer supported!")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler<ConditionalFormattingModelEventArgs> Changed
        {
            // Synchronized accessors on an instance member lock on this model object, so
            // concurrent add and remove calls cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.ChangedHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.ChangedHandlers -= value;
            }
        }

        /// <summary>
        /// Handlers run synchronously. A handler that changes the model re-enters it before the
        /// caller's operation has returned.
        /// </summary>
        protected virtual void OnChanged(ConditionalFormattingModelEventArgs e)
        {
            if (!this.ChangedSuppressed)
            {
                if (this.ChangedHandlers != null)
                {
                    this.ChangedHandlers(this, e);
                }
            }
        }

        /// <summary>
        /// Every list and the index are created here. Both other constructors chain to this one, so
        /// no field is left null.
        /// </summary>
        public ConditionalFormattingModel()
        {
            this.formattings = new List<ConditionalFormatting>();
            this.AddedItems = new List<ConditionalFormatting>();
            this.RemovedItems = new List<ConditionalFormatting>();
            this.ChangedRanges = new List<CellRange>();
            this.ChangedItems = new List<ConditionalFormatting>();
            this.rangeIndex = new global::RangeIndex<ConditionalFormatting>();
        }

        public ConditionalFormattingModel(SheetView sheetView)
            : this()
        {
            // Assigned directly rather than through ModelSheetView: the list is still empty, so
            // there is nothing to index.
            this.sheetView = sheetView;
        }

        /// <summary>
        /// Routes both reads and writes through the virtual ModelSheetView, so a derived model can
        /// override the attach behaviour.
        /// </summary>
        SheetView IConditionalFormattingModel.SheetView
        {
            get { return this.ModelSheetView; }
            set { this.ModelSheetView = value; }
        }

        /// <summary>
        /// Attaches the model to a sheet exactly once. Setting the same value again does nothing.
        /// </summary>
        internal virtual SheetView ModelSheetView
        {
            get { return this.sheetView; }
            set
            {
                if (this.sheetView != value)
                {
                    // Once attached, any different value, null included, throws. A model cannot be
                    // moved to another sheet or detached this way.
                    if (this.sheetView != null)
                    {
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormattingModel.SheetView.ExceptionMessage"));
                    }
                    // The field must be set before indexing, because IndexFormatting returns early
                    // while it is null.
                    this.sheetView = value;
                    // Items added before a sheet was attached were never indexed, since
                    // IndexFormatting returned early for them. They enter the index here, and each
                    // one is pointed at the new sheet.
                    foreach (ConditionalFormatting item in this.formattings)
                    {
                        this.IndexFormatting(item);
                        item.SheetView = value;
                    }
                }
            }
        }

        void IConditionalFormattingModel.Suspend()
        {
            this.suspendCount++;
        }

        /// <summary>
        /// Resume without a matching Suspend leaves the count at zero rather than going negative.
        /// </summary>
        void IConditionalFormattingModel.Resume()
        {
            if (this.suspendCount > 0)
                this.suspendCount -= 1;
        }

        /// <summary>
        /// Adds one index entry per range of the formatting. A formatting with three ranges
        /// therefore gets three entries, which is why FindRules and Find remove repeats.
        /// </summary>
        private void IndexFormatting(ConditionalFormatting conditionalFormatting)
        {
            if (this.sheetView == null)
                return;
            List<CellRange> rangesInternal = conditionalFormatting.RangesInternal;
            for (int index = 0, count = rangesInternal.Count; index < count; ++index)
            {
                CellRange cellRange = rangesInternal[index];
                this.rangeIndex.Add(cellRange.Column, cellRange.Row, cellRange.ColumnCount, cellRange.RowCount, conditionalFormatting);
            }
        }

        /// <summary>
        /// Indexes a single range for a formatting, with the same guard that skips indexing until a
        /// sheet is attached.
        /// </summary>
        private void IndexRange(CellRange range, ConditionalFormatting conditionalFormatting)
        {
            if (this.sheetView == null)
                return;
            this.rangeIndex.Add(range.Column, range.Row, range.ColumnCount, range.RowCount, conditionalFormatting);
        }

        /// <summary>
        /// Removes entries using the formatting's current ranges, so it must run before those
        /// ranges change. ApplyRangeChange removes the formatting before calling SetRanges for this
        /// reason.
        /// </summary>
        private void UnindexFormatting(ConditionalFormatting conditionalFormatting)
        {
            if (this.sheetView == null)
                return;
            List<CellRange> rangesInternal = conditionalFormatting.RangesInternal;
            for (int index = 0, count = rangesInternal.Count; index < count; ++index)
            {
                CellRange cellRange = rangesInternal[index];
                this.rangeIndex.Remove(cellRange.Column, cellRange.Row, cellRange.ColumnCount, cellRange.RowCount, conditionalFormatting);
            }
        }

        /// <summary>
        /// Chart support in establish separate cf logic. This method does nothing.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AdjustSplittingConditionalFormattings()
        {
            // Returns at once with no effect.
            return;
        }

        /// <summary>
        /// Empties all four pending lists. Both raise methods call it last, so each pending entry
        /// is reported once.
        /// </summary>
        internal void ClearPendingChanges()
        {
            this.ChangedItems.Clear();
            this.ChangedRanges.Clear();
            this.AddedItems.Clear();
            this.RemovedItems.Clear();
        }

        /// <summary>
        /// Raises one batch event carrying the region and the pending changed items and ranges. It
        /// then raises one ItemRemoved per pending removal, then one ItemAdded per pending
        /// addition, and finally clears the pending lists. Removals are therefore always reported
        /// before additions.
        /// </summary>
        internal void RaiseChange(int row, int column, int rowCount, int columnCount, ConditionalFormattingModelEventType type)
        {
            this.OnChanged(new ConditionalFormattingModelEventArgs(row, column, rowCount, columnCount, type, this.ChangedItems, this.ChangedRanges));
            if (this.RemovedItems.Count >= 0)
            {
                for (int i = 0; i < this.RemovedItems.Count; ++i)
                {
                    this.OnChanged(new ConditionalFormattingModelEventArgs(this.RemovedItems[i], ConditionalFormattingModelEventType.ItemRemoved));
                }
            }
            if (this.AddedItems.Count >= 0)
            {
                for (int index = 0; index < this.AddedItems.Count; ++index)
                {
                    this.OnChanged(new ConditionalFormattingModelEventArgs(this.AddedItems[index], ConditionalFormattingModelEventType.ItemAdded));
                }
            }
            this.ClearPendingChanges();
        }

        /// <summary>
        /// Same sequence as RaiseChange, but the batch event also carries the destination corner,
        /// for copy, move and swap.
        /// </summary>
        internal void RaiseRangeChange(int fromRow, int fromColumn, int rowCount, int columnCount, int toRow, int toColumn, ConditionalFormattingModelEventType eventType)
        {
            this.OnChanged(new ConditionalFormattingModelEventArgs(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, eventType, this.ChangedItems, this.ChangedRanges));
            if (this.RemovedItems.Count >= 0)
            {
                for (int i = 0; i < this.RemovedItems.Count; ++i)
                {
                    this.OnChanged(new ConditionalFormattingModelEventArgs(this.RemovedItems[i], ConditionalFormattingModelEventType.ItemRemoved));
                }
            }
            if (this.AddedItems.Count >= 0)
            {
                for (int index = 0; index < this.AddedItems.Count; ++index)
                {
                    this.OnChanged(new ConditionalFormattingModelEventArgs(this.AddedItems[index], ConditionalFormattingModelEventType.ItemAdded));
                }
            }
            this.ClearPendingChanges();
        }

        /// <summary>
        /// Chart support a new logic for managing conditional formatting instead of using these methods.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddRows(int row, int rowCount)
        {
            // -1 fills the column and column-count arguments, since only rows are involved.
            this.RaiseChange(row, -1, rowCount, -1, ConditionalFormattingModelEventType.RowsAdded);
        }

        /// <summary>
        /// Chart support a new logic for managing conditional formatting instead of using these methods.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddColumns(int column, int columnCount)
        {
            // -1 fills the row and row-count arguments, since only columns are involved.
            this.RaiseChange(-1, column, -1, columnCount, ConditionalFormattingModelEventType.ColumnsAdded);
        }

        /// <summary>
        /// Chart support a new logic for managing conditional formatting instead of using these methods.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveRows(int row, int rowCount)
        {
            // Only raises the notification; the model's own ranges are not changed here.
            this.RaiseChange(row, -1, rowCount, -1, ConditionalFormattingModelEventType.RowsRemoved);
        }

        /// <summary>
        /// Chart support a new logic for managing conditional formatting instead of using these methods.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RemoveColumns(int column, int columnCount)
        {
            this.RaiseChange(-1, column, -1, columnCount, ConditionalFormattingModelEventType.ColumnsRemoved);
        }

        /// <summary>
        /// Chart support a new logic for managing conditional formatting instead of using these methods.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            // Raises a Cleared notification for the area; the formattings themselves stay in the
            // list.
            this.RaiseChange(row, column, rowCount, columnCount, ConditionalFormattingModelEventType.Cleared);
        }

        /// <summary>
        /// Reshapes one formatting's ranges after a row or column change. With the defaults and
        /// isInsert false, addNew stays true and a clone comes back through the out parameter,
        /// while the formatting itself keeps its ranges. With isInsert true and a shifted piece
        /// overlapping the formatting, the pieces are merged into it instead. With ignoreOldRange
        /// and needChangeRemainCf both false, cellRange2 is cut out of every range. When some
        /// ranges remain, model must be a SheetConditionalFormattingModel.
        /// </summary>
        internal static void ApplyRangeChange(IConditionalFormattingModel model, int changedPosition, int orientation, bool isInsert, ConditionalFormatting conditionalFormatting, CellRange cellRange1, CellRange cellRange2, out ConditionalFormatting addedConditionalFormatting, bool forceSplit = false, bool ignoreOldRange = true, bool needChangeRemainCf = true)
        {
            // This is the formatting's live list. Changes are applied to a clone and installed
            // with SetRanges at the end.
            List<CellRange> ranges = conditionalFormatting.RangesInternal;
            List<CellRange> afterRemoved = new List<CellRange>();
            List<CellRange> afterAdded = new List<CellRange>();
            List<CellRange> exceptOld = new List<CellRange>(ranges.Count);

            // The sheet size is used only by Subtract in the branch that cuts cellRange2 out.
            int rowCount = model.SheetView.RowCount;
            int columnCount = model.SheetView.ColumnCount;

            // exceptOld becomes the parts of the formatting inside cellRange1, shifted by
            // changedPosition along orientation and then clipped to cellRange2. Without
            // ignoreOldRange it stays empty.
            if (ignoreOldRange)
            {
                // Remove old Intersections
                exceptOld = global::CellRangeConverter2.IntersectRangeList(conditionalFormatting.RangesInternal, cellRange1);
                global::CellRangeConverter2.OffsetRanges(exceptOld, changedPosition, orientation);
                exceptOld = global::CellRangeConverter2.IntersectRangeList(exceptOld, cellRange2);
            }

            // A separate clone is produced only when splitting is not forced and the old ranges
            // are used.
            var addNew = !forceSplit && ignoreOldRange;
            // On insert, a shifted piece that touches the formatting's own area is merged into it
            // rather than producing a clone.
            if (addNew && needChangeRemainCf && isInsert)
            {
                // for case, insert row after cf range.
                foreach (var range in exceptOld)
                {
                    if (conditionalFormatting.IntersectsArea(range.Row, range.Column, range.RowCount, range.ColumnCount))
                    {
                        addNew = false;
                        break;
                    }
                }
            }

            // The out parameter must be assigned on every path; it stays null unless a clone is
            // made.
            addedConditionalFormatting = null;

            if (addNew)
            {
                // The clone is handed back to the caller and is not added to the model here.
                addedConditionalFormatting = conditionalFormatting.CloneInternal(false);

                addedConditionalFormatting.AdjustRangesForChange(addedConditionalFormatting.RangesInternal, exceptOld);
            }

            // This block edits the original formatting's ranges. The else branch runs only when
            // neither flag asks for that.
            if (needChangeRemainCf || (forceSplit && ignoreOldRange))
            {
                // Merging happens only when no clone was made, so a shifted piece never ends up
                // both in a clone and in the original.
                if ((isInsert || (forceSplit && ignoreOldRange)) && !addNew)
                {
                    // RemoveContained takes pieces out of exceptOld, and the count drop shows
                    // whether it did. When any were taken, the original range is swapped for the
                    // adjusted copy.
                    for (int i = ranges.Count - 1; i >= 0; i--)
                    {
                        CellRange tmpR = ranges[i].Clone2();

                        int count = exceptOld.Count;
                        // Once every shifted piece has been taken, the remaining ranges cannot
                        // change.
                        if (count <= 0)
                            break;

                        tmpR.RemoveContained(exceptOld);

                        if (exceptOld.Count < count)
                        {
                            afterRemoved.Add(ranges[i]);
                            afterAdded.Add(tmpR);
                        }
                    }

                    // Pieces no existing range absorbed are appended as new ranges of the
                    // formatting.
                    if (exceptOld.Count > 0)
                    {
                        foreach (var x in exceptOld)
                        {
                            afterAdded.Add(x.Clone2());
                        }
                    }
                }
            }
            else
            {
                for (int i = ranges.Count - 1; i >= 0; i--)
                {
                    // Each range minus cellRange2, bounded by the sheet size. True means the range
                    // changed, and tmp holds what is left of it, null if nothing. The second out
                    // value is not used.
                    var r = ranges[i];

                    List<CellRange> tmp;
                    CellRange tmp2;
                    // when change cf's range
                    if (r.Subtract(cellRange2.Row, cellRange2.Column, cellRange2.RowCount, cellRange2.ColumnCount,
                            rowCount, columnCount,
                            out tmp, out tmp2))
                    {
                        afterRemoved.Add(r);
                        if (null != tmp)
                            afterAdded.AddRange(tmp);
                    }

                }
            }

            // Nothing is touched unless some range was removed or added.
            if (afterAdded.Count > 0 || afterRemoved.Count > 0)
            {
                // Works on a clone so that the live ranges still match the index entries when
                // Remove unindexes them.
                var oldFiltered = global::CellRangeConverter2.CloneRanges(conditionalFormatting.RangesInternal);
                global::CellRangeConverter2.ReplaceRanges(oldFiltered, afterRemoved, afterAdded);

                // A formatting left with no ranges is removed through the collection interface,
                // which also notifies the calculation engine.
                if (null == oldFiltered || oldFiltered.Count == 0)
                {
                    (model as ICollection<ConditionalFormatting>).Remove(conditionalFormatting);
                }
                else
                {
                    // Remove, SetRanges, then re-add: this re-indexes under the new ranges, and
                    // usePriority true keeps the existing rule priorities.
                    var m = model as SheetConditionalFormattingModel;
                    m.Remove(conditionalFormatting);
                    conditionalFormatting.SetRanges(oldFiltered, true);
                    m.AddFormatting(false, conditionalFormatting, true);
                }
            }
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Only raises the Copied notification with source, destination and size.
            this.RaiseRangeChange(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Copied);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Only raises the Moved notification; ranges are not changed here.
            this.RaiseRangeChange(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Moved);
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Only raises the Swaped notification; ranges are not changed here.
            this.RaiseRangeChange(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, ConditionalFormattingModelEventType.Swaped);
        }

        public void Add(ConditionalFormatting item)
        {
            // The new rules are numbered after the model's current highest priority.
            this.AddFormatting(false, item, false);
            // Read after AddFormatting has attached the sheet; Remove, by contrast, reads it
            // before detaching.
            GrapeCity.Spreadsheet.Worksheet ws = item.Worksheet;
            if (item.Worksheet != null)
                ws.WorkbookSet.CalculationEngine.NotifyVisualChanged(ws, item.RangeReferences);
        }

        /// <summary>
        /// With usePriority false, the item's rules are numbered one after another, starting just
        /// after the value ConditionalFormattingUtils.GetMaxRulePriority returns for this model. With usePriority
        /// true, the rules keep the priorities they already have. Deserialization and range changes
        /// use this so the order is not renumbered.
        /// </summary>
        internal virtual void AddFormatting(bool isRevising, ConditionalFormatting conditionalFormatting, bool usePriority)
        {
            int num;
            // The sheet is assigned before indexing and before any event, so handlers see an
            // attached formatting.
            conditionalFormatting.SheetView = this.sheetView;
            // Taken before the item joins the list. For example, with a maximum of 5 and two
            // incoming rules, they become 6 and 7.
            num = usePriority ? -1 : ConditionalFormattingUtils.GetMaxRulePriority(this);
            this.formattings.Add(conditionalFormatting);
            // Does nothing until the model has a SheetView; ModelSheetView indexes the item later.
            this.IndexFormatting(conditionalFormatting);
            if (!usePriority)
            {
                foreach (IConditionalFormattingRule rule in conditionalFormatting.RulesInternal)
                {
                    rule.Priority = ++num;
                }
            }
            // From here on, edits to the formatting's rules reach HandleFormattingChanged.
            conditionalFormatting.Changed += new ConditionalFormattingChangedEventHandler(this.OnFormattingChanged);
            OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, ConditionalFormattingModelEventType.ItemAdded));
        }

        /// <summary>
        /// A named method is used so that DetachFormatting can unsubscribe: a new delegate for the
        /// same target and method compares equal and removes this one.
        /// </summary>
        private void OnFormattingChanged(object sender, ConditionalFormattingChangedEventArgs e)
        {
            this.HandleFormattingChanged(sender, e);
        }

        /// <summary>
        /// Turns a formatting's own change into a model event. Senders that are not
        /// ConditionalFormatting, and event types not listed, are ignored.
        /// </summary>
        internal virtual void HandleFormattingChanged(object sender, ConditionalFormattingChangedEventArgs e)
        {
            ConditionalFormatting conditionalFormatting = sender as ConditionalFormatting;
            if (conditionalFormatting == null)
                return;
            switch (e.Type)
            {
                case ConditionalFormattingChangedEventType.RuleCollectionChanged:
                    this.OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, true));
                    break;
                case ConditionalFormattingChangedEventType.RuleChanged:
                    // A priority change is reconciled across every formatting first, so handlers
                    // of the following event see consistent priorities.
                    if (e.Rule != null && e.IsRulePriorityChanged)
                    {
                        this.UpdateRulePriority(e.Rule);
                        this.OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, true));
                        break;
                    }
                    this.OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, false));
                    break;
                case ConditionalFormattingChangedEventType.EffectChanged:
                    // The -1 values mark no specific region; the formatting's ranges are passed
                    // instead.
                    this.OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1, -1, -1, ConditionalFormattingModelEventType.EffectChanged, new ConditionalFormatting[1] { conditionalFormatting }, conditionalFormatting.RangesInternal));
                    break;
            }
        }

        /// <summary>
        /// The <see cref="ConditionalFormattingModel"/> has been deprecated. Use SheetView.ClearConditionalFormattings instead. This method will remove all ConditionalFormatting.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Clear()
        {
            // The worksheet and every range reference are captured first, because ClearInternal
            // detaches the formattings.
            GrapeCity.Spreadsheet.Worksheet ws = this.sheetView != null ? this.sheetView.Worksheet : null;
            List<GrapeCity.Spreadsheet.Reference> references = new List<GrapeCity.Spreadsheet.Reference>();
            if (this.formattings.Count > 0)
            {
                foreach (var cf in this.formattings)
                {
                    references.AddRange(cf.RangeReferences);
                }
            }

            this.ClearInternal();

            // Notifies only if something was cleared and a worksheet was found.
            if (references.Count > 0 && ws != null)
                ws.WorkbookSet.CalculationEngine.NotifyVisualChanged(ws, references.ToArray());
        }

        /// <summary>
        /// Detaches every formatting and empties the list and the index, then raises a single
        /// Cleared event listing all removed formattings and copies of their ranges.
        /// </summary>
        internal virtual void ClearInternal()
        {
            bool flag = this.ChangedSuppressed;
            this.ChangedSuppressed = true;
            List<ConditionalFormatting> arg = new List<ConditionalFormatting>();
            List<CellRange> list2 = new List<CellRange>();
            if (this.formattings.Count > 0)
            {
                arg.AddRange(this.formattings);
                foreach (var f in this.formattings)
                {
                    // Ranges are cloned before detaching so the event carries their values as they
                    // were at clear time.
                    list2.AddRange(global::CellRangeConverter2.CloneRanges(f.RangesInternal));
                    // false skips per-item unindexing, because the whole index is cleared in one
                    // call below.
                    DetachFormatting(f, false);
                }
                this.formattings.Clear();
                this.rangeIndex.Clear();
            }
            this.ChangedSuppressed = flag;
            // Raised after suppression is restored, even when nothing was held, in which case both
            // arrays are empty.
            this.OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1, ConditionalFormattingModelEventType.Cleared, arg.ToArray(), list2.ToArray()));
        }

        public bool Contains(ConditionalFormatting item)
        {
            return ContainsInternal(item);
        }

        /// <summary>
        /// The public collection members forward to virtual internal ones, which a derived model
        /// can override.
        /// </summary>
        internal virtual bool ContainsInternal(ConditionalFormatting conditionalFormatting)
        {
            return this.formattings.Contains(conditionalFormatting);
        }

        public void CopyTo(ConditionalFormatting[] array, int arrayIndex)
        {
            CopyToInternal(array, arrayIndex);
        }

        internal virtual void CopyToInternal(ConditionalFormatting[] array, int arrayIndex)
        {
            this.formattings.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return CountInternal;
            }
        }

        internal virtual int CountInternal
        {
            get { return this.formattings.Count; }
        }

        /// <summary>
        /// Always false: the collection can always be changed.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(ConditionalFormatting item)
        {
            // Captured before RemoveInternal detaches the formatting. The calculation engine is
            // notified only when the item was actually removed.
            GrapeCity.Spreadsheet.Worksheet ws = item.Worksheet;
            var ret = RemoveInternal(item);
            if (ret && ws != null)
                ws.WorkbookSet.CalculationEngine.NotifyVisualChanged(ws, item.RangeReferences);
            return ret;
        }

        /// <summary>
        /// An item not in the list is ignored: no detach, no event, and false is returned.
        /// </summary>
        internal virtual bool RemoveInternal(ConditionalFormatting item)
        {
            if (this.formattings.Remove(item))
            {
                DetachFormatting(item, true);

                this.OnChanged(new ConditionalFormattingModelEventArgs(item, ConditionalFormattingModelEventType.ItemRemoved));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the sheet link and, when clearRange is set, the index entries, then unsubscribes.
        /// clearRange is false only when the caller clears the whole index itself.
        /// </summary>
        private void DetachFormatting(ConditionalFormatting item, bool clearRange)
        {
            item.SheetView = null;
            if (clearRange)
            {
                this.UnindexFormatting(item);
            }
            item.Changed -= new ConditionalFormattingChangedEventHandler(this.OnFormattingChanged);
        }

        public ConditionalFormatting this[int index]
        {
            get
            {
                return GetInternal(index);
            }
            set
            {
                SetInternal(index, value);
            }
        }

        internal virtual ConditionalFormatting GetInternal(int index)
        {
            return this.formattings[index];
        }

        /// <summary>
        /// A null value throws. Assigning the item already at that index does nothing, and an index
        /// out of range throws from the list.
        /// </summary>
        internal virtual void SetInternal(int index, ConditionalFormatting value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            ConditionalFormatting conditionalFormatting = this.formattings[index];
            if (conditionalFormatting != value)
            {
                // The new item takes the slot before the old one is detached, so the list never
                // has a gap.
                value.SheetView = this.sheetView;
                this.formattings[index] = value;
                DetachFormatting(conditionalFormatting, true);
                // As in AddFormatting, the new item's rules are numbered above the model's highest
                // priority.
                var p = ConditionalFormattingUtils.GetMaxRulePriority(this);
                // ItemRemoved for the old item is raised before the new item is indexed; ItemAdded
                // follows at the end.
                this.OnChanged(new ConditionalFormattingModelEventArgs(conditionalFormatting, ConditionalFormattingModelEventType.ItemRemoved));
                //add the new conditional formatting
                IndexFormatting(value);
                foreach (IConditionalFormattingRule rule in value.RulesInternal)
                {
                    rule.Priority = ++p;
                }
                value.Changed += new ConditionalFormattingChangedEventHandler(this.OnFormattingChanged);
                OnChanged(new ConditionalFormattingModelEventArgs(value, ConditionalFormattingModelEventType.ItemAdded));
            }
        }

        /// <summary>
        /// Keeps one entry per formatting, identified by runtimeId, using a sorted id list and
        /// binary search. Walking backward keeps the last occurrence: A, B, A becomes B, A.
        /// Removing at i does not disturb the indices still to be visited.
        /// </summary>
        private void RemoveDuplicateEntries(List<global::RangeIndex<ConditionalFormatting>.IndexEntry> results)
        {
            int cnt = results.Count;
            List<int> list = new List<int>(Math.Max(16, cnt));
            for (int i = cnt - 1; i >= 0; i--)
            {
                var cf = results[i].Value;
                int index = list.BinarySearch(cf.runtimeId);
                if (index < 0)
                {
                    index = ~index;
                    list.Insert(index, cf.runtimeId);
                }
                else
                {
                    results.RemoveAt(i);
                }
            }
        }

        public IConditionalFormattingRule[] FindRules(int row, int column)
        {
            return FindRulesInternal(row, column);
        }

        /// <summary>
        /// Returns null when there is no index or no match. Otherwise the rules of each distinct
        /// formatting covering the cell are concatenated in entry order, not sorted by priority.
        /// </summary>
        internal virtual IConditionalFormattingRule[] FindRulesInternal(int row, int column)
        {
            IConditionalFormattingRule[] formattingRuleArray = null;
            if (rangeIndex == null)
                return null;

            var rRets = rangeIndex.FindEntries(column, row, 1, 1);
            if (rRets == null)
                return null;

            this.RemoveDuplicateEntries(rRets);
            // First pass sizes the array, second pass copies into it. For example, two formattings
            // with 2 and 3 rules give length 5, with the second copied from offset 2.
            int nRuleCount = 0;
            for (int i = 0, cnt = rRets.Count; i < cnt; i++)
            {
                nRuleCount += rRets[i].Value.RulesInternal.Count;
            }
            formattingRuleArray = new IConditionalFormattingRule[nRuleCount];
            nRuleCount = 0;
            for (int i = 0, cnt = rRets.Count; i < cnt; i++)
            {
                rRets[i].Value.RulesInternal.CopyTo(formattingRuleArray, nRuleCount);
                nRuleCount += rRets[i].Value.RulesInternal.Count;
            }
            return formattingRuleArray;
        }

        public ConditionalFormatting[] Find(int row, int column, int rowCount, int columnCount)
        {
            return FindInternal(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Returns each formatting that intersects the area once, or null when there is no index or
        /// no result. The order follows the Hashtable's enumeration, not list order.
        /// </summary>
        internal virtual ConditionalFormatting[] FindInternal(int row, int column, int rowCount, int columnCount)
        {
            if (rangeIndex == null)
                return null;

            var rRets = rangeIndex.FindEntries(column, row, columnCount, rowCount);
            if (rRets == null)
                return null;

            int nRuleCount = rRets.Count;
            Hashtable ht = new Hashtable();
            for (int i = 0; i < nRuleCount; i++)
            {
                if (!ht.ContainsKey(rRets[i].Value))
                    ht.Add(rRets[i].Value, rRets[i].Value);
            }

            ConditionalFormatting[] rets = new ConditionalFormatting[ht.Count];
            int n = 0;
            foreach (ConditionalFormatting item in ht.Values)
            {
                rets[n] = item;
                n++;
            }
            return rets;
        }

        /// <summary>
        /// Raw index entries: a formatting can appear once per range it has in the area.
        /// </summary>
        internal List<global::RangeIndex<ConditionalFormatting>.IndexEntry> QueryIndex(int row, int column, int rowCount, int columnCount)
        {
            return rangeIndex.FindEntries(column, row, columnCount, rowCount);
        }

        public IEnumerator<ConditionalFormatting> GetEnumerator()
        {
            return GetEnumeratorInternal();
        }

        /// <summary>
        /// This is the list's own enumerator, so adding or removing items while enumerating throws
        /// InvalidOperationException.
        /// </summary>
        internal virtual IEnumerator<ConditionalFormatting> GetEnumeratorInternal()
        {
            return this.formattings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return SerializeInternal(writer);
        }

        /// <summary>
        /// Writes one ConditionalFormatting element per item in list order and always reports
        /// success.
        /// </summary>
        internal virtual bool SerializeInternal(XmlTextWriter writer)
        {
            int countinternal = this.Count;
            var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            for (int i = 0; i < countinternal; i++)
            {
                Serializer.SerializeObject(this.formattings[i], "ConditionalFormatting", writer, executingAssembly);
            }
            return true;
        }

        /// <exclude />
        bool ISerializeSupport.Deserialize(XmlNodeReader xmlNodeReader)
        {
            return DeserializeInternal(xmlNodeReader);
        }

        /// <summary>
        /// Skips the wrapper element, then reads items while the current node is named
        /// ConditionalFormatting. Each deserialize call must move the reader forward or the loop
        /// would not end. Saved priorities are kept.
        /// </summary>
        internal virtual bool DeserializeInternal(XmlNodeReader xmlNodeReader)
        {
            if (!xmlNodeReader.IsEmptyElement)
            {
                xmlNodeReader.Read();
                while (xmlNodeReader.Name == "ConditionalFormatting")
                {
                    var cf = (ConditionalFormatting)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(ConditionalFormatting));
                    this.AddFormatting(false, cf, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Forwards to the index's row query, or returns null when there is no index.
        /// </summary>
        List<int> IOptimizedFilterConditionalFormattingModel1.FindIntersection(int row, int madColumn, int nRowCount)
        {
            if (rangeIndex != null)
                return rangeIndex.FindRows(row, madColumn, nRowCount);
            return null;
        }

        List<int> IOptimizedFilterConditionalFormattingModel.FindIntersection(int row, int nRowCount)
        {
            // Forwards with 0 in the middle argument and nRowCount - 1 last. For example, row 10
            // with nRowCount 5 becomes FindIntersection(10, 0, 4).
            return ((IOptimizedFilterConditionalFormattingModel1)this).FindIntersection(row, 0, nRowCount - 1);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectDataInternal(info, context);
        }

        internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            // Keys written: saveVersion, cfCount, then ConditionalFormattings[0], [1] and so on,
            // one per item.
            info.AddValue("saveVersion", 0);
            info.AddValue("cfCount", this.formattings.Count);
            for (int i = 0; i < this.formattings.Count; i++)
            {
                info.AddValue("ConditionalFormattings[" + i.ToString() + "]", this.formattings[i], typeof(ConditionalFormatting));
            }
        }

        /// <summary>
        /// Items are added keeping the rule priorities they were saved with.
        /// </summary>
        private ConditionalFormattingModel(SerializationInfo info, StreamingContext context)
            : this()
        {
            int version = info.GetInt32("saveVersion");
            {
                // Reads cfCount, then each item under the same key pattern that
                // GetObjectDataInternal writes. No sheet is attached yet, so the items are not
                // indexed until ModelSheetView is set.
                int cfCount = info.GetInt32("cfCount");
                ConditionalFormatting model;
                for (int i = 0; i < cfCount; i++)
                {
                    model = (ConditionalFormatting)info.GetValue("ConditionalFormattings[" + i.ToString() + "]", typeof(ConditionalFormatting));
                    this.AddFormatting(false, model, true);
                }
            }
        }

        /// <summary>
        /// Single-rule form of UpdateRulePriorities.
        /// </summary>
        internal void UpdateRulePriority(IConditionalFormattingRule rule)
        {
            List<IConditionalFormattingRule> list = new List<IConditionalFormattingRule>();
            list.Add(rule);
            this.UpdateRulePriorities(list);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        internal virtual List<ConditionalFormatting> FormattingsInternal
        {
            get { return this.formattings; }
        }

        /// <summary>
        /// The rules in collection keep their new priorities, and the other rules shift to make
        /// room. Changed rules are merged ahead of other rules of equal priority, and the merged
        /// values are renumbered to rise strictly. Example: changed R=2 with others A=1, B=2, C=3
        /// merges to A, R, B, C with values 1, 2, 2, 3, then becomes 1, 2, 3, 4.
        /// </summary>
        internal void UpdateRulePriorities(IEnumerable<IConditionalFormattingRule> collection)
        {
            List<IConditionalFormattingRule> list = new List<IConditionalFormattingRule>(collection);
            if (list.Count == 0)
            {
                return;
            }
            List<IConditionalFormattingRule> list2 = new List<IConditionalFormattingRule>();
            foreach (ConditionalFormatting item in this.FormattingsInternal)
            {
                foreach (IConditionalFormattingRule rule in item.RulesInternal)
                {
                    if (!list.Contains(rule))
                    {
                        list2.Add(rule);
                    }
                }
            }
            // List.Sort is not stable, so rules with equal priority may come out in any order.
            list.Sort(global::RulePriorityComparer.RuleComparer);
            list2.Sort(global::RulePriorityComparer.RuleComparer);
            List<IConditionalFormattingRule> list3 = new List<IConditionalFormattingRule>(list.Count + list2.Count);
            int num = 0;
            // Ends as the index of the last merged entry before the final other rule, once every
            // changed rule has been placed. It stays -1 if a changed rule's priority is higher
            // than that of every other rule, and such rules are left out of the merge.
            int num3 = -1;
            for (int i = 0; i < list2.Count; i++)
            {
                int priority = list2[i].Priority;
                while ((num < list.Count) && (priority >= list[num].Priority))
                {
                    list3.Add(list[num]);
                    num++;
                }
                if (num == list.Count)
                {
                    num3 = list3.Count - 1;
                }
                list3.Add(list2[i]);
            }
            List<int> list4 = new List<int>(list3.Count);
            foreach (IConditionalFormattingRule rule2 in list3)
            {
                list4.Add(rule2.Priority);
            }
            int num4 = 0;
            // A value not above the previous one becomes previous + 1. A rise beyond index num3
            // ends the pass, leaving later values unchanged.
            for (int j = 0; j < list4.Count; j++)
            {
                if (num4 < list4[j])
                {
                    if (j > num3)
                    {
                        break;
                    }
                    num4 = list4[j];
                }
                else
                {
                    num4++;
                    list4[j] = num4;
                }
            }
            // ConditionalFormattingRule instances are set through SetPriorityInternal, with one
            // ItemChanged event each, even when the value is unchanged. Other rule types go
            // through the Priority setter with no event.
            for (int k = 0; k < list3.Count; k++)
            {
                if (list3[k] is ConditionalFormattingRule)
                {
                    (list3[k] as ConditionalFormattingRule).SetPriorityInternal(list4[k], false);
                    this.OnChanged(new ConditionalFormattingModelEventArgs(-1, -1, -1, -1, ConditionalFormattingModelEventType.ItemChanged, new ConditionalFormatting[1] { list3[k].ConditionalFormatting }, null));
                }
                else
                {
                    list3[k].Priority = list4[k];
                }
            }
        }

        /// <summary>
        /// Makes all priorities strictly rising in the order ConditionalFormattingUtils.SortRulesByPriority
        /// returns. Any value that is not greater than the one before it becomes one more. Example:
        /// 1, 1, 3, 2 becomes 1, 2, 3, 4. Only rules whose value changed are set.
        /// </summary>
        internal void NormalizePriorities()
        {
            // Gathers rules from every formatting in list order. The sort below then decides the
            // order used for renumbering.
            List<IConditionalFormattingRule> list = new List<IConditionalFormattingRule>();
            foreach (ConditionalFormatting item in this.formattings)
            {
                foreach (IConditionalFormattingRule rule in item.RulesInternal)
                {
                    list.Add(rule);
                }
            }
            list = ConditionalFormattingUtils.SortRulesByPriority(list);
            List<int> list2 = new List<int>(list.Count);
            foreach (IConditionalFormattingRule rule2 in list)
            {
                list2.Add(rule2.Priority);
            }
            int num = 0;
            for (int i = 0; i < list2.Count; i++)
            {
                if (num < list2[i])
                {
                    num = list2[i];
                }
                else
                {
                    num++;
                    list2[i] = num;
                }
            }
            var cfSetPriority = new HashSet<ConditionalFormatting>();
            for (int i = 0; i < list.Count; i++)
            {
                var cf = list[i].ConditionalFormatting;
                if (list[i].Priority != list2[i] && !cfSetPriority.Contains(cf))
                {
                    cfSetPriority.Add(cf);
                }
            }

            // Assigning only the differing values leaves rules whose priority is already correct
            // untouched.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Priority != list2[i])
                {
                    list[i].Priority = list2[i];
                }
            }
        }
    }
}

/// <summary>
/// Orders rules by ascending priority, for both rule interfaces.
/// </summary>
internal struct RulePriorityComparer : System.Collections.Generic.IComparer<FarPoint.Win.Spread.IConditionalFormattingRule>, System.Collections.Generic.IComparer<FarPoint.Win.Spread.IPrePaintConditionalFormattingRule>
{
    /// <summary>
    /// Shared instance, used by UpdateRulePriorities for its sorts.
    /// </summary>
    public static readonly RulePriorityComparer RuleComparer;

    static RulePriorityComparer()
    {
        RuleComparer = new RulePriorityComparer();
    }

    /// <summary>
    /// Negative when a comes first. For example, priorities 3 and 5 give -2, so a sorts before b.
    /// </summary>
    public int Compare(FarPoint.Win.Spread.IConditionalFormattingRule a, FarPoint.Win.Spread.IConditionalFormattingRule b)
    {
        return (a.Priority - b.Priority);
    }

    /// <summary>
    /// Same comparison for pre-paint rules.
    /// </summary>
    public int Compare(FarPoint.Win.Spread.IPrePaintConditionalFormattingRule a, FarPoint.Win.Spread.IPrePaintConditionalFormattingRule b)
    {
        return (a.Priority - b.Priority);
    }
}
