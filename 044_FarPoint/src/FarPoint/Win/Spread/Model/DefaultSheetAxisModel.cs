/*
 * Stores layout and appearance settings for one axis of a sheet: size, visibility, resizability,
 * page break, merge policy, tag, sort indicator, and auto-filter and auto-sort indexes. It keeps
 * one shared default entry plus a sparse array of per-index entries. Reads merge the default entry
 * with the index's own entry in a reusable scratch object, then fall back to an optional parent
 * model and finally to built-in values. Writes create the per-index entry on demand, raise
 * changing and changed notifications, and adjust a cached visible count that FireChanged, Clear,
 * Copy and Deserialize also update or discard. Insert, remove, copy, move and swap rearrange the
 * sparse entries, and the whole model round-trips through binary serialization and through an XML
 * writer and reader pair.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Xml;
using System.Runtime.Serialization;
using System.Globalization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Index -1 addresses the default entry everywhere in this class, and 0 to Count-1 address
    /// per-item entries. Any other index reads default-only values and is ignored by every setter,
    /// because GetEntryInfo returns null for it.
    /// </summary>
    [Serializable]
    public class DefaultSheetAxisModel : BaseSheetAxisModel, IMovable, ISerializeSupport, ISerializable, IOptimizedSheetAxisModelSupport3, IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport, IOptimizedSheetAxisModelSupport4
    {
        /// <summary>
        /// The constructors assign this field directly and do not subscribe to the parent's events;
        /// only the Parent setter hooks up the Changing and Changed forwarding.
        /// </summary>
        internal ISheetAxisModel parentModel;
        /// <summary>
        /// Number of items on the axis. It sizes individualInfo at construction and in Deserialize,
        /// and only IMovable Add and Remove change it afterwards.
        /// </summary>
        private int count;
		protected SheetAxisOrientation orientation;
       
        // head is the default entry used if a PerItemAxisInfo instance in an entry
		// doesn't have a specific property set.
        internal AxisInfo2 defaultInfo;
        /// <summary>
        /// Scratch entry returned by GetItemInfo on every call, so each read overwrites the
        /// previous result; callers must copy what they need rather than keep the reference.
        /// </summary>
        private AxisInfo2 temp;

		// this arraylist contains all of the column, row entries that have been set in anyway
		// have some value in the PerItemAxisInfo instances.
		internal SparseArray2 individualInfo;

		private const int DefaultSheetAxisModel_saveVersion = 0;

        /// <summary>
        /// Creates a sheet axis model.
        /// </summary>
		public DefaultSheetAxisModel()
			: this(0, SheetAxisOrientation.Horizontal)
		{}

		/// <summary>
		/// Creates a sheeet axis model.
		/// </summary>
		public DefaultSheetAxisModel(int count, SheetAxisOrientation orientation)
			: this(count, orientation, null)
		{}

        /// <summary>
        /// The sparse array is created with the item count as its length, and the default entry
        /// always starts as a fresh, unset AxisInfo2.
        /// </summary>
        public DefaultSheetAxisModel(int count, SheetAxisOrientation orientation, ISheetAxisModel parent)
		{
			this.parentModel = parent;
			this.count = count;
			this.orientation = orientation;

			defaultInfo = new AxisInfo2();
			individualInfo = new SparseArray2(count);
			temp = new AxisInfo2();
		}

		/// <summary>
		/// Initializes a new instance of the DefaultSheetAxisModel class 
		/// that is serializable with the specified serialization information and streaming context.
		/// </summary>
		protected DefaultSheetAxisModel(SerializationInfo info, StreamingContext context)
		{
			int version = info.GetInt32("DefaultSheetAxisModel_saveVersion");
			// The parent is restored into the field rather than through the Parent setter, so no
			// event subscription is made on deserialization.
			this.parentModel = (ISheetAxisModel)info.GetValue("parent", typeof(ISheetAxisModel));
			this.count = info.GetInt32("count");
			this.orientation = (SheetAxisOrientation)info.GetValue("orientation", typeof(SheetAxisOrientation));
			this.defaultInfo = (AxisInfo2)info.GetValue("defaultInfo", typeof(AxisInfo2));
			// The scratch entry is not part of the saved state, so a new one is built. The cached
			// visible count keeps its field initializer value of -1 and is recomputed on first
			// request.
			this.temp = new AxisInfo2();
			this.individualInfo = (SparseArray2)info.GetValue("individualInfo", typeof(SparseArray2));

		}

		/// <summary>
		/// Gets object data.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Delegates to a virtual internal method so derived models can add their own values to
			// the same SerializationInfo.
			GetObjectDataInternal(info, context);
		}

		/// <summary>
		/// Gets object data internal.
		/// </summary>
		internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
		{
			// Each key written here must match the name read back in the serialization
			// constructor, or that constructor fails to find the value.
			info.AddValue("DefaultSheetAxisModel_saveVersion", 0);
			info.AddValue("parent", this.parentModel);
			info.AddValue("count", count);
			info.AddValue("orientation", this.orientation);
			info.AddValue("defaultInfo", this.defaultInfo);
			info.AddValue("individualInfo", this.individualInfo);
		}

        public ISheetAxisModel Parent
		{
			get
			{
				return parentModel;
			}
			set
			{
				// The reference check stops the handlers from being attached twice when the same
				// parent is assigned again.
				if (parentModel != value)
				{
					if (parentModel != null)
					{
						// Detaching from the old parent first means it no longer forwards its
						// notifications through this model.
						parentModel.Changed -= new SheetAxisModelEventHandler(parent_Changed);

						if (parentModel is INotifySheetAxisModelChanging)
						{
							((INotifySheetAxisModelChanging)parentModel).Changing -= new SheetAxisModelChangingEventHandler(this.parent_Changing);
						}
					}
					parentModel = value;
					if (parentModel != null)
					{
						// Changing notifications are optional: only parents implementing
						// INotifySheetAxisModelChanging have them forwarded, while Changed is
						// always forwarded.
						if (parentModel is INotifySheetAxisModelChanging)
						{
							((INotifySheetAxisModelChanging)parentModel).Changing += new SheetAxisModelChangingEventHandler(this.parent_Changing);
						}
						parentModel.Changed += new SheetAxisModelEventHandler(parent_Changed);
					}
				}
			}
		}

		private void parent_Changing(object source, SheetAxisModelChangingEventArgs e)
		{
			// fire the event because our parent is about to fire a change.
			FireChanging(e.Index, e.Count, e.Type, e.CurrentSize, e.NewSize, e.CurrentVisible, e.NewVisible);
		}

		/// <summary>
		/// Forwarding goes through this class's FireChanged override, so a parent change can also
		/// discard or shift the cached visible count.
		/// </summary>
		internal virtual void parent_Changed(object source, SheetAxisModelEventArgs e)
		{
			// raise change events because our parent just changed.
			FireChanged(e.Index, e.Count, e.Type);
		}

		public override int Count
		{
			get
			{
				return count;
			}
		}

		/// <summary>
		/// Having any parent makes the model count as non-empty, even with no settings of its own.
		/// Otherwise it is empty only when the default entry holds nothing and no sparse slot is in
		/// use.
		/// </summary>
		public override bool IsEmpty()
		{
			if (parentModel != null)
				return false;

			return defaultInfo.IsDefault() && individualInfo.UsedLength == 0;
		}

		public virtual SheetAxisOrientation Orientation
		{
			get
			{
				return orientation;
			}
			// The setter does nothing, so the orientation only changes through the constructors or
			// Deserialize.
			internal set
			{ ;}
		}

		/// <summary>
		/// Builds the effective settings for an index in three steps: clear the scratch entry,
		/// merge in the default entry, then merge the index's own entry on top. The index's own
		/// entry is merged only when the index is in range.
		/// </summary>
		private AxisInfo2 GetItemInfo(int index)
		{
			temp.Reset();
			temp.MergeFrom(defaultInfo);
			// Index -1 and out-of-range indexes skip this branch, so they see only the default
			// entry's values.
			if (0 <= index && index < count)
			{
				temp.MergeFrom((AxisInfo2)this.individualInfo[index]);
			}
			return temp;
		}

		/// <summary>
		/// If the corresponding axis is set for the given index, returns it. 
		/// If not set, this method will return null if the value parameter is
		/// false. If value is true, this method will go ahead and create the 
		/// axis instance for the axis, add it into the stored entry, and return it to the caller.
		/// </summary>
		/// <param name="index">the index for which the value is requested.</param>
		/// <param name="value">
		/// state value, true if the PerItemAxisInfo instance for the axis should be returned regardless
		/// of whether it is set in the specified entries or not. 
		/// </param>
		/// <returns>the subclass of PerItemAxisInfo that is set for the index stored; null if nothing is set.</returns>
		private AxisInfo2 GetEntryInfo(int index, bool value)
		{
			// Unlike GetItemInfo, this returns the stored entry itself, so setters write into it
			// directly. Nothing is merged, and nothing is created when value is false.
			AxisInfo2 axis = null;
			
			// if we are in the middle of the count.
			if (0 <= index && index < count)
			{
				axis = (AxisInfo2)individualInfo[index];

				// if the axis is null and we should create it, create an instance for this index and return it.
				if(axis == null && value)
				{
					individualInfo[index] = axis = new AxisInfo2();
				}
			}
			else if(index == -1)
			{	// if it is the head
				// Every constructor creates defaultInfo, so in practice the creation branch below
				// only matters if the field has been set to null elsewhere.
				axis = defaultInfo;
				// if the head is set and the caller wants the AxisInfo returned, return the axis information.
				if(axis == null & value)
				{
					defaultInfo = axis = new AxisInfo2();
				}
			}
			// return the default or individual information for the entry specified. 
			return axis;
		}

        /// <summary>
        /// Resolution order is the merged entry, then the parent, then a constant chosen by
        /// orientation. For example, with no size set anywhere and no parent, a Horizontal axis
        /// returns 60 and a Vertical one returns 20.
        /// </summary>
        public override int GetSize(int index)
		{
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasSize())
            {
                return info.Size;
            }

            if (parentModel != null)
				return parentModel.GetSize(index);

            if (orientation == SheetAxisOrientation.Horizontal)
                return 60;
            else
                return 20;
		}

        public override void SetSize(int index, int value)
        {
            SetSizeInternal(index, value, false);
        }

        /// <summary>
        /// Setting a size on index -1 changes the default entry and so affects every item without
        /// its own size. The comparison skips all events when the entry already holds the same
        /// explicit size.
        /// </summary>
        internal virtual void SetSizeInternal(int index, int value, bool fireSheetModel)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasSize() || info.Size != value)
                {
                    if (value < 0)
                        throw new System.ArgumentOutOfRangeException("value");

                    // The old value is taken through GetSize before assignment, so the Changed
                    // arguments carry the effective previous size, including any default or parent
                    // fallback. The Changing arguments carry the entry's own stored Size instead.
                    int oldValue = GetSize(index);

                    FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, info.Size, value, info.Visible, info.Visible);

                    info.Size = value;

                    OnChanged(new SheetAxisModelSizeVisibilityEventArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, oldValue, info.Size, info.Visible, info.Visible));
                }
            }
        }

        /// <summary>
        /// With no explicit visibility and no parent, an item counts as visible.
        /// </summary>
        public override bool GetVisible(int index)
		{
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasVisible())
            {
                return info.Visible;
            }

            return parentModel == null || parentModel.GetVisible(index);
		}

		/// <summary>
		/// This method takes a given index and returns the next row that is visible.
		/// Created to address performance issues. 
		/// </summary>
		/// <param name="index">The index to get the next visible row from.</param>
		public virtual int NextRowVisible(int index)
		{
			int head = index;
			int headIx = head;

			individualInfo.SeekNextNull(ref headIx);

			do
			{
				individualInfo.SeekNextNonNull(ref index);

				if (index <= 0 || ((AxisInfo2)individualInfo[index]).Visible || headIx > 0 && index > headIx) 
					break;

			}while (headIx < 0 || index < headIx);

			if (index < 0 && headIx < 0) 
				return head;

			if (index < 0 && headIx > 0 )
				return headIx;
			
			if (index > 0 && headIx < 0)
				return index;

			return System.Math.Min(index, headIx);

		}

		/// <summary>
		/// Cached result of GetVisibleCount, where -1 means unknown; setters, FireChanged, Clear,
		/// Copy and Deserialize adjust or discard it.
		/// </summary>
		int visibleCount = -1;

		/// <summary>
		/// The cache is used only when it is above zero, so a cached zero is recomputed on every
		/// call. Parent visibility is not consulted; only this model's default and per-index
		/// entries count.
		/// </summary>
		int IOptimizedSheetAxisModelSupport.GetVisibleCount(int count)
        {
            if (visibleCount > 0)
                return visibleCount;

            bool headValue = true;

            // get the default value for set indexes.
            if (defaultInfo != null)
                headValue = defaultInfo.Visible;

            // The base comes from the count argument, not the field. For example, with an argument
            // of 10, a visible default and entries 2 and 7 explicitly hidden, the result is 10 - 2
            // = 8.
            int val = headValue == true ? count : 0;

            AxisInfo2 i = null;
            if (headValue == true)
            {
                IEnumerator entries = individualInfo.GetReverseEnumerator();
                while (entries.MoveNext())
                {
                    i = (AxisInfo2)entries.Current;
                    if (i.HasVisible() && i.Visible == false)
                        --val;
                }

            }
            else
            {
                // With a hidden default, the count starts at zero and each entry explicitly set
                // visible adds one. For example, three such entries give 3.
                IEnumerator entries = individualInfo.GetReverseEnumerator();
                while (entries.MoveNext())
                {
                    i = (AxisInfo2)entries.Current;
                    if (i.HasVisible() && i.Visible == true)
                        ++val;
                }
            }

            visibleCount = val;

            return visibleCount;
        }

        /// <summary>
        /// Forces GetVisibleCount to walk the entries again on its next call.
        /// </summary>
        void IOptimizedSheetAxisModelSupport2.SetDirty()
        {
            visibleCount = -1;
        }

        /// <summary>
        /// Events fire only when the entry has no explicit visibility yet or holds a different
        /// value; writing the same explicit value is silent.
        /// </summary>
        public override void SetVisible(int index, bool value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasVisible() || info.Visible != value)
                {
                    FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, info.Size, info.Size, info.Visible, value);
                    // The old value is read after FireChanging and before the assignment, so the
                    // Changed arguments hold the entry's previous and new visibility.
                    bool oldValue = info.Visible;
                    info.Visible = value;

                    // Only per-item changes shift the cached count by one; changing the default
                    // entry's visibility leaves it untouched here.
                    if (index >= 0)
                    {
                        if (value)
                            visibleCount++;
                        else
                            visibleCount--;
                    }

                    OnChanged(new SheetAxisModelSizeVisibilityEventArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, info.Size, info.Size, oldValue, info.Visible));
                }
            }
        }

        public override bool GetResizable(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasResizable())
            {
                return info.Resizable;
            }

            // Without an explicit value or a parent, items are resizable.
            return parentModel == null || parentModel.GetResizable(index);
        }

        public override void SetResizable(int index, bool value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasResizable() || info.Resizable != value)
                {
                    info.Resizable = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        public override bool GetPageBreak(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasPageBreak())
            {
                return info.PageBreak;
            }
            // Without an explicit value or a parent, there is no page break.
            return parentModel != null && parentModel.GetPageBreak(index);
        }

        /// <summary>
        /// Unlike most setters here, this raises Changed even when the stored value is unchanged;
        /// SetMergePolicy behaves the same way.
        /// </summary>
        public override void SetPageBreak(int index, bool value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                info.PageBreak = value;
                FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
            }
        }

        public override MergePolicy GetMergePolicy(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasMergePolicy())
            {
                return info.MergePolicy;
            }
            if (parentModel != null)
                return parentModel.GetMergePolicy(index);
            return MergePolicy.None;
        }

        public override void SetMergePolicy(int index, MergePolicy value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                info.MergePolicy = value;
                FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
            }
        }

        public override object GetTag(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasTag())
            {
                return info.Tag;
            }
            if (parentModel != null)
                return parentModel.GetTag(index);
            return null;
        }

        public override void SetTag(int index, object value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                // Tags are compared by reference, so assigning an equal but distinct object still
                // counts as a change and raises the event.
                if (!info.HasTag() || info.Tag != value)
                {
                    info.Tag = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        public override SortIndicator GetSortIndicator(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasSortIndicator())
            {
                return info.SortIndicator;
            }
            if (parentModel != null)
                return parentModel.GetSortIndicator(index);
            return SortIndicator.None;
        }

        /// <summary>
        /// Sets the sort indicator for the cell or column header at a given index.
        /// </summary>
        /// <param name="index">The column header index.</param>
        /// <param name="value">The SortIndicator value.</param>
        public override void SetSortIndicator(int index, SortIndicator value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasSortIndicator() || info.SortIndicator != value)
                {
                    FireChanging(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated, true);
                    info.SortIndicator = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        public override int GetAutoFilterIndex(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasAutoFilterIndex())
            {
                return info.AutoFilterIndex;
            }
            // The parent is consulted only if it implements IAutoFilterIndexSupport; otherwise an
            // unset value reads as -1. GetAutoSortIndex follows the same pattern with
            // IAutoSortIndexSupport.
            if (parentModel is IAutoFilterIndexSupport)
                return ((IAutoFilterIndexSupport)parentModel).GetAutoFilterIndex(index);
            return -1;
        }

        public override void SetAutoFilterIndex(int index, int value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasAutoFilterIndex() || info.AutoFilterIndex != value)
                {
                    info.AutoFilterIndex = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        public override int GetAutoSortIndex(int index)
        {
            AxisInfo2 info = GetItemInfo(index);
            if (info != null && info.HasAutoSortIndex())
            {
                return info.AutoSortIndex;
            }
            if (parentModel is IAutoSortIndexSupport)
                return ((IAutoSortIndexSupport)parentModel).GetAutoSortIndex(index);
            return -1;
        }

        public override void SetAutoSortIndex(int index, int value)
        {
            AxisInfo2 info = GetEntryInfo(index, true);
            if (info != null)
            {
                if (!info.HasAutoSortIndex() || info.AutoSortIndex != value)
                {
                    info.AutoSortIndex = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }


        /// <summary>
        /// Index may equal the current count, which appends at the end. The last check keeps the
        /// new total below int.MaxValue. Invalid arguments are ignored without an exception. For
        /// example, with 10 items, Add(10, 3) inserts three empty slots and the count becomes 13.
        /// </summary>
        void IMovable.Add(int index, int count)
        {
            if (0 <= index && index <= this.count && 0 <= count && count < int.MaxValue - this.count)
            {
                individualInfo.InsertRange(index, count);
                this.count += count;
                FireChanged(index, count, SheetAxisModelEventType.ItemsAdded);
            }
        }

        /// <summary>
        /// Every change notification from this class passes through here, so the cache bookkeeping
        /// below stays in step with item inserts, removals and model-wide updates.
        /// </summary>
        protected override void FireChanged(int index, int count, SheetAxisModelEventType type)
        {
            // A model-wide update, or any change to the default entry, invalidates the cached
            // visible count. Adds and removes shift it by the item count, which assumes the added
            // or removed items are visible; an add leaves a stale (-1) count stale.
            if (type == SheetAxisModelEventType.ModelUpdated || index < 0)
            {
                visibleCount = -1;
            }
            else if (type == SheetAxisModelEventType.ItemsAdded)
            {
                if (this.visibleCount >= 0)
                    this.visibleCount += count;
            }
            else if (type == SheetAxisModelEventType.ItemsRemoved)
            {
                this.visibleCount -= count;
            }
            base.FireChanged(index, count, type);
        }

        /// <summary>
        /// The range must lie fully inside the axis, and invalid arguments are ignored without an
        /// exception. For example, with 10 items, Remove(8, 2) drops the last two slots, while
        /// Remove(9, 2) does nothing.
        /// </summary>
        void IMovable.Remove(int index, int count)
        {
            if (0 <= index && 0 <= count && index + count <= this.count)
            {
                individualInfo.RemoveRange(index, count);
                this.count -= count;
                FireChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
            }
        }

		/// <summary>
		/// Index -1 clears the default entry and then every per-item slot; the count argument is
		/// replaced by Count and is not validated in that case. Any other index clears only its
		/// range. Either way the cached visible count is discarded.
		/// </summary>
		public virtual void Clear(int index, int count)
		{
			if (-1 == index || 0 <= index && 0 <= count && index + count <= this.count)
			{
				if (-1 == index)
				{
					defaultInfo.Reset();
					index = 0;
					count = this.Count;
					visibleCount = -1;
				}
				individualInfo.ResetRange(index, count);
				visibleCount = -1;
				FireChanged(index, count, SheetAxisModelEventType.LayoutItemsUpdated);
			}
		}

		/// <summary>
		/// For example, with 10 items and fromIndex 7, count may be at most 3, and both indexes
		/// must lie in 0 to 9; any other input throws.
		/// </summary>
		public virtual void Copy(int fromIndex, int toIndex, int count)
		{
			if (fromIndex < 0 || fromIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if (toIndex < 0 || toIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if (count < 1 || (this.count - fromIndex) < count)
			{
				throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.count - fromIndex).ToString()));
			}

			// Two Changed events are raised, one for the source range and one for the destination,
			// so listeners re-layout both spans.
			SparseArray2.CopyRange(individualInfo, fromIndex, individualInfo, toIndex, count, true);
            visibleCount = -1;
			FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            visibleCount = -1;
			FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public virtual void Move(int fromIndex, int toIndex, int count)
		{
			if (fromIndex < 0 || fromIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if (toIndex < 0 || toIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if (count < 1 || (this.count - fromIndex) < count)
			{
				throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.count - fromIndex).ToString()));
			}

			// CutRange relocates the entries within the same sparse array. Both the vacated range
			// and the destination range are then reported as layout changes.
			SparseArray2.CutRange(individualInfo, fromIndex, individualInfo, toIndex, count);
            FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public virtual void Swap(int fromIndex, int toIndex, int count)
		{
			if (fromIndex < 0 || fromIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if (toIndex < 0 || toIndex >= this.count)
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if (count < 1 || (this.count - fromIndex) < count)
			{
				throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.count - fromIndex).ToString()));
			}

			// Both ranges exchange their stored entries, and each is then reported separately.
			SparseArray2.SwapRanges(individualInfo, fromIndex, individualInfo, toIndex, count);
            FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

        /// <summary>
        /// Only the index's own stored entry is checked, not the default or the parent. Index -1
        /// checks the default entry, and no entry is created.
        /// </summary>
        public override bool IsPropertySet(int index, SheetAxisProperty prop)
		{
			AxisInfo2 info = this.GetEntryInfo(index, false);
			return info != null && info.IsPropertySet(prop);
		}

        /// <summary>
        /// Size and Visible resets raise a layout update, and the other named properties raise an
        /// appearance update. Resetting Any, or an index with no stored entry, raises nothing.
        /// </summary>
        public override void ResetProperty(int index, SheetAxisProperty prop)
		{
			AxisInfo2 info = this.GetEntryInfo(index, false);
			if (info != null && info.IsPropertySet(prop))
			{
				info.ResetProperty(prop);

				// If the property reset is a size or visibility thing
				// this would cause a relayout.
				if (prop == SheetAxisProperty.Size ||
					prop == SheetAxisProperty.Visible)
				{
					FireChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
				}
				else if (prop == SheetAxisProperty.MergePolicy ||
					prop == SheetAxisProperty.PageBreak ||
					prop == SheetAxisProperty.Resizable ||
					prop == SheetAxisProperty.SortIndicator ||
					prop == SheetAxisProperty.Tag ||
                    prop == SheetAxisProperty.AutoFilterIndex||
                    prop == SheetAxisProperty.AutoSortIndex)
				{
					FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
				}
			}
		}

        #region ISerializable members

		/// <summary>
		/// Attributes are written onto whichever element the caller has open, so this must run
		/// before any child content of that element. The output is orientation, count and an
		/// optional defaultSize, then the parent, then an Items list holding one Item per stored
		/// entry. The default entry is written as Item index -1.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			bool startedEntries = false;
			bool startedItems = false;

			w.WriteAttributeString("orientation", this.Orientation.ToString());
			w.WriteAttributeString("count", this.Count.ToString(CultureInfo.InvariantCulture));

            if (defaultInfo.HasSize())
            {
                w.WriteAttributeString("defaultSize", defaultInfo.Size.ToString(CultureInfo.InvariantCulture));
            }

			// The parent is written as a child element, which closes the attribute list, so it
			// must come after all three attributes.
			Serializer.SerializeObject(this.Parent, "Parent", w);
		
			int maxentries = 0;
			AxisInfo2 info = null;

			maxentries = individualInfo.UsedLength;
			bool temp = false;
			// Starting at -1 writes the default entry first. The loop then covers slots up to
			// UsedLength and skips empty ones.
			for (int i = -1; i < maxentries; i++)
			{
				if (i == -1)
				{
					info = defaultInfo;
					temp = info != null;
				}
				else
				{
					info = (AxisInfo2)individualInfo[i];
					temp = info != null;
				}

				if (temp)
				{
					if(startedItems == false)
					{
						// Both flags are set together, so the Items element is opened once on the
						// first non-empty entry and closed once after the loop.
						startedEntries = true;
						w.WriteStartElement("Items");
						startedItems = true;
					}

					w.WriteStartElement("Item");
					w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
					// Passing a null element name makes SerializeItem write the property elements
					// directly inside the Item element.
					SerializeItem(w, null, info);
					w.WriteEndElement();
				}
			}

			if(startedEntries)
			{
				w.WriteEndElement();
			}
			return true;
		}

		/// <summary>
		/// Reads the format written by Serialize as a small state machine. A start tag for a
		/// property sets a flag, the following text node is applied through the matching setter to
		/// the current Item index, and the end tag clears the flag. Because setters are used, every
		/// restored value raises change events.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
            visibleCount = -1;
			bool resizable = false;
			bool height = false;
			bool sortIndicator = false;
			bool visible = false;
			bool pageBreak = false;
			int curIndex = -1;
			bool doRead = true;
            bool mergePolicy = false;
            bool autoFilter = false;
            bool autoSort = false;


			if(r.MoveToAttribute("defaultSize"))
			{
                // The default size is applied through SetSize on index -1, which raises the usual
                // change notifications.
                this.SetSize(-1, XmlConvert.ToInt32(r.Value));
			}

			if(r.MoveToAttribute("orientation"))
			{
                orientation = (SheetAxisOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(SheetAxisOrientation));
			}
			else
			{
				// Orientation and count are required; if either attribute is missing,
				// deserialization stops and reports failure.
				return false;
			}

			if(r.MoveToAttribute("count"))
			{
                count = XmlConvert.ToInt32(r.Value);
			}
			else
			{
				return false;
			}

            individualInfo.Length = count;
			// An element with no children has no parent or items to read, so the attributes alone
			// complete the load.
			if(r.IsEmptyElement)
			{
				return true;
			}
			r.MoveToElement();

			while (true)
			{
				if (doRead)
				{
					// When doRead is false, the node the reader was left on by an object helper is
					// processed without another Read.
					if (!r.Read()) break;
				}
				doRead = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // The parent is assigned through the setter, so its change events are
                        // subscribed to.
                        if(r.Name.Equals("Parent")) 
                        {
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel));
                            if(o != null)
                            {
                                Parent = (ISheetAxisModel)o;
                            }
							doRead = false;
                        }
						// This check and the ones below inspect the reader's current node again,
						// which after the Parent branch may be a later node. A non-empty Items
						// element continues the loop, while an empty one means there are no
						// entries and ends the load.
						if(r.Name.Equals("Items")) 
						{
							if(!r.IsEmptyElement)
							{
								continue;
							}
							return true;
						}
                        if (r.Name.Equals("Tag"))
                        {
                            object o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                            if (o != null)
                                SetTag(curIndex, o);
                            doRead = false;
                        }
                        else if (r.Name.Equals("Resizable"))
                        {
                            resizable = true;
                        }
                        else if (r.Name.Equals("Size"))
                        {
                            height = true;
                        }
                        else if (r.Name.Equals("SortIndicator"))
                        {
                            sortIndicator = true;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            visible = true;
                        }
						else if(r.Name.Equals("PageBreak"))
						{
							pageBreak = true;
						}
                        else if (r.Name.Equals("Item"))
                        {
                            // An Item without an index attribute fails the whole load. Index -1
                            // routes the following values to the default entry, and MoveToElement
                            // returns the reader from the attribute to the element.
                            if (r.MoveToAttribute("index"))
                                curIndex = XmlConvert.ToInt32(r.Value);
                            else
                                return false;
                            r.MoveToElement();
                        }
                        else if (r.Name.Equals("MergePolicy"))
                        {
                            mergePolicy = true;
                        }
                        else if (r.Name.Equals("AutoFilterIndex"))
                        {
                            autoFilter = true;
                        }
                        else if (r.Name.Equals("AutoSortIndex"))
                        {
                            autoSort = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Only the first raised flag in this chain is applied. A flag stays raised
                        // until its matching end tag, so text is routed by whichever property
                        // element is currently open.
                        if (resizable)
                            SetResizable(curIndex, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)));
                        else if (height)
                            SetSize(curIndex, XmlConvert.ToInt32(r.Value));
                        else if (sortIndicator)
                        {
                            SortIndicator si = SortIndicator.None;
                            // Text that matches none of the three names leaves the None seed
                            // unchanged.
                            SetSortIndicator(curIndex, (SortIndicator)ParseSortIndicator(si, r.Value));
                        }
                        else if (visible)
                            SetVisible(curIndex, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)));
                        else if (pageBreak)
						{
							SetPageBreak(curIndex, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)));
						}
                        else if (mergePolicy)
                        {
                            SetMergePolicy(curIndex, (MergePolicy) Serializer.DeserializeEnumValue(r.Value, typeof(MergePolicy)));
                        }
                        else if (autoFilter)
                        {
                            SetAutoFilterIndex(curIndex, XmlConvert.ToInt32(r.Value));
                        }
                        else if (autoSort)
                        {
                            SetAutoSortIndex(curIndex, XmlConvert.ToInt32(r.Value));
                        }
                        break;
                    case XmlNodeType.EndElement:
						if(r.Name.Equals("Items"))
						{
							// The closing Items tag is the normal successful exit.
							return true; // success
						}
                        if (r.Name.Equals("Resizable"))
                        {
                            resizable = false;
                        }
                        else if (r.Name.Equals("Size"))
                        {
                            height = false;
                        }
                        else if (r.Name.Equals("SortIndicator"))
                        {
                            sortIndicator = false;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            visible = false;
                        }
						else if(r.Name.Equals("PageBreak"))
						{
							pageBreak = false;
						}
                        else if (r.Name.Equals("Item"))
                        {
                        }
                        else if (mergePolicy && r.Name.Equals("MergePolicy"))
                        {
                            mergePolicy = false;
                        }
                        else if (autoFilter && r.Name.Equals("AutoFilterIndex"))
                        {
                            autoFilter = false;
                        }
                        else if (autoSort)
                        {
                            if (r.Name.Equals("AutoSortIndex"))
                            {
                                autoSort = false;
                            }
                        }
                        break;
                }
			}
            // Running out of input before a closing Items tag still reports success.
            return true;
		}

		/// <summary>
		/// Turns an entry into one element per property, using the key as the element name and the
		/// value as its text. Element order follows the hashtable's enumeration order. A non-null
		/// elementName wraps the properties in that element; Serialize passes null.
		/// </summary>
		internal virtual void SerializeItem(XmlTextWriter tw, string elementName, object o)
		{
			Hashtable h = null;
			int i = 0;
			int l = 0;
			if (o is AxisInfo2)
			{
				h = ((AxisInfo2)o).ToHashtable();

				if (h != null)
				{
					l = h.Count;

					// The loop start is zero, so only entries with at least one property produce
					// output.
					if (l > i)
					{
						string[] keys = new string[l];
						object[] values = new object[l];
						// Hashtable Keys and Values enumerate in matching order, so keys[j] and
						// values[j] describe the same property.
						h.Keys.CopyTo(keys, 0);
						h.Values.CopyTo(values, 0);

                        if (elementName != null)
                        {
                            tw.WriteStartElement(elementName);
                        }

                        for (int j = i; j < l; j++)
						{
							if (keys[j].Equals("Tag"))
							{
								// Tags can hold arbitrary objects, so they go through the general
								// object serializer instead of a text element.
								Serializer.SerializeObject(values[j], "Tag", tw);
							}
                            else
                            {
                                string temp; 
                                // Floating and decimal values use the invariant culture so the
                                // decimal separator does not depend on the machine's locale. Other
                                // values use their own ToString.
                                if (values[j] is float)
                                {
                                    temp = ((float)values[j]).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else if (values[j] is double)
                                {
                                    temp = ((double)values[j]).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else if (values[j] is decimal)
                                {
                                    temp = ((decimal)values[j]).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    temp = values[j].ToString();
                                }
                                if (temp != null)
                                {
                                    tw.WriteElementString(keys[j], temp);
                                }
                                else
                                {
                                    // A null string sends the value back through this method,
                                    // which writes output only for AxisInfo2 and SortIndicator
                                    // values.
                                    SerializeItem(tw, null, values[j]);
                                }

                            }
						}
					}

                    if (elementName != null)
                    {
                        tw.WriteEndElement();
                    }
				}
			}
			else if (o is SortIndicator)
			{
				switch ((SortIndicator)o)
				{
				case SortIndicator.Ascending:
					tw.WriteElementString("SortIndicator", "Ascending");
					break;
				case SortIndicator.Descending:
					tw.WriteElementString("SortIndicator", "Descending");
					break;
				case SortIndicator.None:
					tw.WriteElementString("SortIndicator", "None");
					break;
				default:
					break;
				}

			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive against the names SerializeItem writes. An
		/// unrecognised string, or a seed that is not a SortIndicator, comes back unchanged.
		/// </summary>
		internal object ParseSortIndicator(object o, string value)
		{
			if (o is SortIndicator)
			{
				if (value.Equals("Ascending"))
				{
					o = SortIndicator.Ascending;
				}
				if (value.Equals("Descending"))
				{
					o = SortIndicator.Descending;
				}
				if (value.Equals("None"))
				{
					o = SortIndicator.None;
				}
			}
			return o;
		}
		#endregion


        /// <summary>
        /// This index returns the index of the first index of the set info that is not empty storing info.
        /// The individualInfo that is not null and not empty because empty entries shouldn't be able to be stored by a spread.
        /// </summary>
        /// <param name="index">
        /// The index to start from retrieving the next non empty index that is maintained. 
        /// And index of -1 is fine.
        /// </param>
        /// <returns>
        /// The next index that contains info. Or -1 if there aren't anymore indexes that include set AxisInfo2.
        /// </returns>
        public virtual int NextNonEmptyIndex(int index)
        {
            // ipoint is the index of the first index with a non empty AxisInfo.
            int ipoint = -1;

            // Finds this model's own next stored entry after index first, then decides whether the
            // parent must also be searched.
            ipoint = this.individualInfo.GetNextNonNull(index);

            // The own result is final when there is no parent, when the parent is one of the
            // listed SheetView axis parent types, when the very first slot is found from -1, or
            // when the hit immediately follows index, since nothing can come earlier.
            if ((parentModel == null || parentModel is SheetView.RowAxisParent
                || parentModel is SheetView.ColumnAxisParent || parentModel is SheetView.ColumnHeaderRowAxisParent
                || parentModel is SheetView.ColumnFooterRowAxisParent
                || parentModel is SheetView.RowHeaderColumnAxisParent) || (index <= -1 && ipoint == 0) || ipoint - index == 1)
                return ipoint;

            if (parentModel is IOptimizedSheetAxisModelSupport4)
            {
                IOptimizedSheetAxisModelSupport4 ismodel = parentModel as IOptimizedSheetAxisModelSupport4;

                // The nearest non-negative of the two results wins. For example, own 7 and parent
                // 4 give 4; own -1 and parent 4 give 4; both -1 give -1.
                int temp = ismodel.NextNonEmptyIndex(index);

                if (ipoint < 0 || temp < 0)
                    return Math.Max(ipoint, temp);

                return Math.Min(ipoint, temp);
            }
            else
            {
                if (parentModel.IsEmpty() == false)
                {
                    // Starting at index + 1 keeps the scan after the given index, and Math.Max
                    // turns a start of -1 into 0.
                    int start = Math.Max(0, (index + 1));

                    // The parent is only searched below this model's own hit, or up to Count when
                    // there is none, so the first parent index with any property set is returned
                    // when it comes earlier.
                    int upperbound = ipoint > -1 ? ipoint : this.count;

                    // run IsProperty set to figure out which index has something in the row header
                    // that might be in column half of the doc.
                    for (int i = start; i < upperbound; i++)
                    {
                        if (parentModel.IsPropertySet(i, SheetAxisProperty.Any))
                            return i;
                    }
                }
                return ipoint;
            }
        }
    }
}
