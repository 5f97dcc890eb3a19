/*
 * Stores row or column settings (size, visibility, resizability, page break, merge policy, tag,
 * sort indicator, auto filter index and auto sort index) in a sparse array of per-item entries. It
 * also keeps a default entry, addressed as index -1, and an optional parent model. Getters combine
 * the default and the item's own entry in a shared scratch object, fall back to the parent and
 * then to fixed values. Setters create the item's entry on demand and raise Changing and Changed
 * events. A cached visible-item count is adjusted by the setters and by FireChanged, and set to -1
 * to force a recount. Add, Remove, Copy, Move, Swap and Clear reshape the sparse array, and the
 * model round-trips through binary serialization and through XML, where Deserialize replays each
 * element through the public setters.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Xml;
using System.Globalization;
namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Stores row or column settings with defaults, individual values and an optional parent model
	/// </summary>
	[Serializable]
    public class DefaultSheetAxisModel : BaseSheetAxisModel, IMovable, ISerializeSupport, ISerializable, IOptimizedSheetAxisModelSupport3, IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport, IOptimizedSheetAxisModelSupport4
	{
		#region Fields

		/// <summary>
		/// Written under the "DefaultSheetAxisModel_saveVersion" key by GetObjectDataInternal and
		/// read back by the deserialization constructor.
		/// </summary>
		private const int kSaveVersion = 0;

		/// <summary>
		/// Consulted by every getter when neither the item's entry nor the default entry holds the
		/// value. The Parent property moves the event subscriptions when this changes.
		/// </summary>
		internal ISheetAxisModel parent;
		/// <summary>
		/// Number of items. Valid item indexes are 0 to _count - 1, and GetSpanModel treats
		/// anything else except -1 as no item. Add, Remove and Deserialize change it.
		/// </summary>
		private int _count;
		/// <summary>
		/// Chooses the built-in size in GetSize: 60 for Horizontal and 20 for any other
		/// orientation. Serialize writes it as the "orientation" attribute.
		/// </summary>
		protected SheetAxisOrientation orientation;
		/// <summary>
		/// Entry for index -1. GetSpanModelReadOnly merges it into every lookup before the item's
		/// own entry, and Clear(-1, ...) resets it.
		/// </summary>
		internal AxisExtensionCopy defaultInfo; // default
		/// <summary>
		/// One scratch entry reused by every GetSpanModelReadOnly call, so a result is valid only
		/// until the next lookup. It is not serialized.
		/// </summary>
		private AxisExtensionCopy _spanDefaults;
		/// <summary>
		/// Sparse per-item entries, sized to the item count. A slot stays null until a setter asks
		/// GetSpanModel to create it.
		/// </summary>
		internal SparseArray2 individualInfo; // individuals
        /// <summary>
        /// Cached result of GetVisibleCount. A value of -1 means unknown and makes the next call
        /// count again.
        /// </summary>
        private int _visibleItemsCount = -1;
		#endregion //Fields
		
		#region Constructors
		///<summary>
		/// default constructor
		///</summary>
		public DefaultSheetAxisModel()
			: this(0, SheetAxisOrientation.Horizontal)
		{
		}

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="count"></param>
		///	<param name="orientation"> Either row or columns</param>
        public DefaultSheetAxisModel(int count, SheetAxisOrientation orientation)
			: this(count, orientation, null)
		{
		}
		
		///	<summary>
		/// Overloaded constructor
		///</summary>
		/// <param name="count"></param>
		///	<param name="parent">A parent object</param>
		///	<param name="orientation"> Either row or columns</param>
		public DefaultSheetAxisModel(int count, SheetAxisOrientation orientation, ISheetAxisModel parent)
		{
			this.parent = parent;
			_count = count;
			this.orientation = orientation;
			// The default entry, the sparse array sized to count and the scratch entry all start
			// empty, so every getter falls through to the parent or the built-in values.
			defaultInfo = new AxisExtensionCopy();
			individualInfo = new SparseArray2(count);
			_spanDefaults = new AxisExtensionCopy();
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected DefaultSheetAxisModel (SerializationInfo info, StreamingContext context)
		{
			// The keys read here must match the ones GetObjectDataInternal writes.
			int k = info.GetInt32 ("DefaultSheetAxisModel_saveVersion"); // save version
			parent = (ISheetAxisModel)info.GetValue ("parent", typeof(ISheetAxisModel));
			_count = info.GetInt32 ("count");
			orientation = (SheetAxisOrientation)info.GetValue ("orientation", typeof(SheetAxisOrientation));
			defaultInfo = (AxisExtensionCopy)info.GetValue ("defaultInfo", typeof(AxisExtensionCopy));
			// The scratch entry is not part of the saved data, so a fresh one is created. The
			// field initializer still sets the visible-count cache to -1 because this constructor
			// does not chain to another.
			_spanDefaults = new AxisExtensionCopy();
			individualInfo = (SparseArray2)info.GetValue ("individualInfo", typeof(SparseArray2));
		}

		#endregion //Constructors

		#region ISerializable Members

		/// <summary>
		/// ISerializable object
		/// </summary>
		/// <param name="info">SerializationInfo object</param>
		/// <param name="context">StreamingContext object</param>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// Delegates to a virtual method so that subclasses can add or change the values
			// written.
			GetObjectDataInternal (info, context);
		}

        /// <summary>
        /// Writes the same keys the deserialization constructor reads. The scratch entry and the
        /// visible-count cache are left out because both are rebuilt at run time.
        /// </summary>
        internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {

            info.AddValue("DefaultSheetAxisModel_saveVersion", DefaultSheetAxisModel.kSaveVersion); // save version
            info.AddValue("parent", parent);
            info.AddValue("count", _count);
            info.AddValue("orientation", orientation);
            info.AddValue("defaultInfo", defaultInfo);
            info.AddValue("individualInfo", individualInfo);
        }

		#endregion //ISerializable Members

		#region Event Handler

		/// <summary>
		/// Attach or detach a parent model
		/// </summary>
		public ISheetAxisModel Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// Acts only on a real change, so assigning the same parent again neither detaches
				// nor duplicates the handlers.
				if (parent != value)
				{
					if (parent != null)
					{
						// Handlers are removed from the old parent before the field is replaced,
						// so the old parent stops forwarding its events here. The Changing event
						// is wired only when the parent implements INotifySheetAxisModelChanging.
						parent.Changed -= new SheetAxisModelEventHandler(parent_Changed);
						if (parent is INotifySheetAxisModelChanging)
						{
							((INotifySheetAxisModelChanging)parent).Changing -=new SheetAxisModelChangingEventHandler(OnParentChanging);
						}
					}
					parent = value;
					if (parent != null)
					{
						if(parent is INotifySheetAxisModelChanging)
						{
							((INotifySheetAxisModelChanging)parent).Changing += new SheetAxisModelChangingEventHandler(OnParentChanging);
						}
						// Changed is always wired, while Changing is wired only for parents that
						// can raise it.
						parent.Changed += new SheetAxisModelEventHandler(parent_Changed);
					}
				}
			}
		}

        /// <summary>
        /// Re-raises the parent's Changing event with its index, count, type, sizes and visibility,
        /// so listeners on this model also see the parent's pending changes.
        /// </summary>
        private void OnParentChanging(object sender, SheetAxisModelChangingEventArgs e)
        {
            FireChanging(e.Index, e.Count, e.Type, e.CurrentSize, e.NewSize, e.CurrentVisible, e.NewVisible);            
        }

        /// <summary>
        /// Re-raises the parent's change through this class's FireChanged override, so the
        /// visible-count cache is adjusted for the parent's event type before listeners run.
        /// </summary>
        internal virtual void parent_Changed(object sender, SheetAxisModelEventArgs e)
		{
		    FireChanged(e.Index, e.Count, e.Type);
		}

		#endregion //Event Handler


		#region Visible Items Optimizations
        /// <summary>
        /// Counts visible items from the default visibility plus each entry that sets Visible
        /// explicitly. Example: the default is visible, necessaryVisibleItemsCount is 100 and three
        /// entries are explicitly hidden, so the result is 97. With a hidden default and two
        /// explicitly visible entries, the result is 2. The parent's visibility is not consulted.
        /// Only a positive cached value returns early, so a stored 0 or -1 leads to a fresh count.
        /// </summary>
        int GetVisibleCount(int necessaryVisibleItemsCount)
		{	
            // the visible items count has not changed; keep the same value
            if (_visibleItemsCount > 0)
			{
                return _visibleItemsCount;
			}
            
			int retVal;
			bool foundVisible = true;
			// A missing default entry is treated as visible.
			if (defaultInfo != null)
			{
				foundVisible = defaultInfo.Visible;
			}
			if (foundVisible) 
			{
                // Starting from the caller's total assumes every item is visible until explicit
                // exceptions are subtracted.
                retVal = necessaryVisibleItemsCount;
			} 
			else 
			{
				retVal = 0;
			}
			AxisExtensionCopy adjRange = null;
			if (foundVisible)
			{
				// With a visible default, each entry whose Visible is set explicitly to false
				// removes one item from the total.
				IEnumerator adjRanges = individualInfo.GetReverseEnumerator();
				while (adjRanges.MoveNext())
				{	
					adjRange = (AxisExtensionCopy)adjRanges.Current;
					if(adjRange.HasVisible() &&  adjRange.Visible == false)
					{
						retVal--;
					}
				}
			} 
			else 
			{
				// With a hidden default, the count starts at 0 and each entry whose Visible is set
				// explicitly to true adds one item.
				IEnumerator adjRanges = individualInfo.GetReverseEnumerator();
				while (adjRanges.MoveNext())
				{	
					adjRange = (AxisExtensionCopy)adjRanges.Current;
					if(adjRange.HasVisible() &&  adjRange.Visible == true)
					{
						retVal++;
					}
				}
			}
            
            // store the visible items count to speed up later
            _visibleItemsCount = retVal;

			return retVal;
		}

        /// <summary>
        /// Clears the cache so the next GetVisibleCount call counts from scratch.
        /// </summary>
        void IOptimizedSheetAxisModelSupport2.SetDirty()
        {
            _visibleItemsCount = -1;
        }
		#endregion //Visible Items Optimizations

		#region IOptimizedSheetAxisModelSupport implementation

		int IOptimizedSheetAxisModelSupport.GetVisibleCount(int necessaryVisibleItemsCount)
		{
			return GetVisibleCount(necessaryVisibleItemsCount);
		}

		#endregion //IOptimizedSheetAxisModelSupport implementation

		#region Accessors
		
		/// <summary>
		/// Return number of items
		/// </summary>
		public override int Count
		{
			get
			{
				return _count;
			}
		}

		/// <summary>
		/// Returns if the model has no parent, default or individual settings
		/// </summary>
		public override bool IsEmpty ()
		{
			// Any parent makes the model non-empty, whatever the parent itself holds. Without a
			// parent, the default entry must carry no settings and the sparse array must have no
			// populated slots.
			if (parent != null)
			{
				return false;
			}
			return defaultInfo.IsDefault() && individualInfo.PopulatedEnd == 0;
		}

        /// <summary>
        /// indicate whether this is row or column.
        /// </summary>
        public virtual SheetAxisOrientation Orientation
        {
            get
            {
                return orientation;
            }
            internal set
            {
            }
        }
		#endregion //Accessors

		#region Property Overrides

        /// <summary>
        /// Properties : GetSize
        /// </summary>
        /// <param name="index"></param>
        /// <returns>size</returns>
		public override int GetSize (int index)
		{

            // look in indexed cells
            AxisExtensionCopy range = GetSpanModelReadOnly(index);
            // The lookup always yields the shared scratch entry, holding the default merged with
            // the item's own entry (index -1 gives the default alone), so an item size or a
            // default size is found here before the parent is asked.
            if (range != null && range.HasSize())
            {
                return range.Size;
            }

            //look to parent for data
            if (parent != null)
            {
                return parent.GetSize(index);
            }
            
            // With no stored size and no parent, the size comes from the orientation: 60 for
            // Horizontal and 20 otherwise.
            if (orientation != SheetAxisOrientation.Horizontal)
            {
                return 20;
            }

            return 60;
		}

        /// <summary>
        /// Properties : SetSize
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetSize (int index, int value)
		{
            // The public path always raises events. Only SetSizeInternal callers that pass
            // isLazySave = true skip them.
            SetSizeInternal(index, value, false);
		}

        /// <summary>
        /// Writes the size into the item's entry, created on demand, or into the default entry for
        /// index -1. Any other out-of-range index yields null and the call does nothing. A negative
        /// value throws only when it differs from the stored size, and isLazySave skips both events
        /// and the old-size lookup.
        /// </summary>
        internal virtual void SetSizeInternal(int index, int value, bool isLazySave)
        {
            AxisExtensionCopy range = this.GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasSize() || range.Size != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    // Read before the write so that Changed can report the effective old size,
                    // which may come from the default, the parent or the built-in value.
                    int oldSize = isLazySave ? 0 : this.GetSize(index);
                    if (!isLazySave)
                    {
                        // Changing fires before the entry is modified, so listeners still see the
                        // old state. It is passed the entry's own stored Size, while Changed gets
                        // the effective old size.
                        FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, range.Size, value, range.Visible, range.Visible);
                    }
                    range.Size = value;

                    if (!isLazySave)
                    {
                        OnChanged(new AxisChangeArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, oldSize, range.Size, range.Visible, range.Visible));
                    }
                }
            }
        }

		/// <summary>
		/// Properties : GetVisible
		/// </summary>
		/// <param name="index"></param>
		/// <returns>visibility</returns>
		public override bool GetVisible (int index)
		{
            // look in indexed cells
            AxisExtensionCopy range = GetSpanModelReadOnly(index);
            // A Visible value on the item's entry or on the default wins over the parent.
            if (range != null && range.HasVisible())
            {
                return range.Visible;
            }

		    // With no stored value and no parent, items are visible.
		    return parent == null || parent.GetVisible(index);
		}

        /// <summary>
        /// Returns the next row index with Visible = true.
        /// </summary>
        /// <param name="index"></param>
        public virtual int NextRowVisible(int index)
        {
            // min keeps the starting index as the fallback result. max is filled in by the sparse
            // array's NextEmptyIndex search from the same start.
            int min = index;
            int max = min;
            individualInfo.NextEmptyIndex(ref max);
            do
            {
                // Steps through non-null entries and stops at an entry whose Visible is true, at a
                // non-positive index, or once the index passes max.
                individualInfo.NextNonNullIndex(ref index);
                if (index <= 0 || ((AxisExtensionCopy)individualInfo[index]).Visible || (max > 0 && index > max))
                    break;
            } while (max < 0 || index < max);

            // A negative value is treated as not found. If neither search found anything, the
            // start index is returned; if only one did, that index is returned; otherwise the
            // smaller of the two. Example: an index of 7 and a max of 5 give 5.
            if (index < 0 && max < 0)
                return min;
            else if (index < 0 && max > 0)
                return max;
            else if (index > 0 && max < 0)
                return index;
            else
                return Math.Min(index, max);
        }

        /// <summary>
        /// Properties : SetVisible
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetVisible (int index, bool value)
		{
			// Index -1 changes the default entry, and an out-of-range index yields null, which
			// makes the call a no-op.
			AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasVisible() || range.Visible != value)
                {
                    // Changing is raised before any state is touched, with the entry's size given
                    // as both the old and the new size.
                    this.FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, range.Size, range.Size, range.Visible, value);

                    // Both are read before the assignment. oldValue is the entry's own flag
                    // reported in Changed, and wasVisible is the effective visibility, including
                    // the parent, that the cache update compares against.
                    bool oldValue = range.Visible;
                    bool wasVisible = GetVisible(index);
                    range.Visible = value;

                    // Only real items whose visibility really changes adjust the cached count;
                    // changing the default at index -1 leaves it unchanged.
                    if (index >= 0 && wasVisible != value)
                    {
                        if (value)
                            _visibleItemsCount++;
                        else
                            _visibleItemsCount--;
                    }

                    // The event carries the entry's previous flag and its new flag.
                    this.OnChanged(new AxisChangeArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, range.Size, range.Size, oldValue, range.Visible));
                }
            }
		}

		/// <summary>
		/// Properties : GetResizable
		/// </summary>
		/// <param name="index"></param>
		/// <returns>whether the item can be resized</returns>
		public override bool GetResizable (int index)
		{
            // look in indexed cells
            AxisExtensionCopy range = GetSpanModelReadOnly(index);

            // The item's entry or the default decides first, and the parent only when neither sets
            // Resizable.
            if (range != null && range.HasResizable())
            {
                return range.Resizable;
            }

            // look for a parent
		    return parent == null || parent.GetResizable(index);
		}

        /// <summary>
        /// Properties : SetResizable
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetResizable (int index, bool value)
		{
			// Unlike SetSize and SetVisible, this raises no Changing event, only Changed with the
			// AppearanceItemsUpdated type.
			AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasResizable() || range.Resizable != value)
                {
                    range.Resizable = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
		}

        /// <summary>
        /// Properties : GetPageBreak
        /// </summary>
        /// <param name="index"></param>
        /// <returns>whether a page break is set</returns>
		public override bool GetPageBreak (int index)
		{
            // look in indexed cells
            AxisExtensionCopy range = GetSpanModelReadOnly(index);
            if (range != null && range.HasPageBreak())
            {
                return range.PageBreak;
            }

            // look in parent
            return parent != null && parent.GetPageBreak(index);
		}

        /// <summary>
        /// Properties : SetPageBreak
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetPageBreak (int index, bool value)
		{
			// There is no comparison with the stored value, so every call that reaches an entry
			// raises Changed, even if the value is unchanged.
			AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                range.PageBreak = value;
                FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
            }
		}

		/// <summary>
		/// Gets the merge policy
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override MergePolicy GetMergePolicy (int index)
		{
            // find in item cells
            AxisExtensionCopy range = GetSpanModelReadOnly(index);
            if (range != null && range.HasMergePolicy())
            {
                return range.MergePolicy;
            }

            // find in parent
            if (parent != null)
            {
                return parent.GetMergePolicy(index);
            }

            // With no stored value and no parent, the merge policy is None.
            return MergePolicy.None;
		}

        /// <summary>
        /// Sets the merge policy
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public override void SetMergePolicy(int index, MergePolicy value)
        {
            // As with SetPageBreak, Changed is raised on every call that reaches an entry, whether
            // or not the value changed.
            AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                range.MergePolicy = value;
                FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
            }
        }

        /// <summary>
        /// Gets the tag
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
		public override object GetTag(int index)
		{
			// this class does not have its own store for the tag; find in item cells			
            AxisExtensionCopy range = GetSpanModelReadOnly(index);
            if (range != null && range.HasTag())
            {
                return range.Tag;
            }

            // find in parent
            if (parent != null)
            {
                return parent.GetTag(index);
            }

            // With no stored tag and no parent, the result is null.
            return null;
		}

        /// <summary>
        /// SetTag
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetTag(int index, object value)
		{
            AxisExtensionCopy range = GetSpanModel(index, true);

            if (range != null)
            {
                // On object operands, != compares references, so passing a newly boxed value equal
                // to the stored one, such as 5 twice, still counts as a change and raises Changed.
                if (!range.HasTag() || range.Tag != value)
                {
                    range.Tag = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
		}

        /// <summary>
        /// Properties : GetSortIndicator
        /// </summary>
        /// <param name="index"></param>
        /// <returns>sort indicator</returns>
		public override SortIndicator GetSortIndicator (int index)
		{
			//this class does not have its own store for sort indicator; find in item cells
			AxisExtensionCopy range = GetSpanModelReadOnly(index);

			if (range != null && range.HasSortIndicator())
			{
				return range.SortIndicator;
			}

			// find in parent
			if (parent != null)
			{
				return parent.GetSortIndicator(index);
			}

			// With no stored value and no parent, the sort indicator is None.
			return SortIndicator.None;
		}

        /// <summary>
        /// Properties : SetSortIndicator
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
		public override void SetSortIndicator (int index, SortIndicator value)
		{
			AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasSortIndicator() || range.SortIndicator != value)
                {
                    // Changing uses the FireChanging overload that takes a trailing bool and is
                    // raised before the write. Changed follows after it.
                    FireChanging(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated, true);
                    range.SortIndicator = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
		}

		/// <summary>
		/// auto filter index
		/// </summary>
		/// <param name="index"></param>
		public override int GetAutoFilterIndex (int index)
		{
			//this class does not have its own store for auto filter; find in item cells
			AxisExtensionCopy range = GetSpanModelReadOnly(index);

            if (range != null && range.HasAutoFilterIndex())
            {
                return range.AutoFilterIndex;
            }

            // find in parent
            if (parent is IAutoFilterIndexSupport)
            {
                // The parent is asked only when it implements IAutoFilterIndexSupport. Otherwise
                // -1 is returned.
                return ((IAutoFilterIndexSupport)parent).GetAutoFilterIndex(index);
            }

            return -1;
		}

		/// <summary>
		/// set auto filter index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public override void SetAutoFilterIndex (int index, int value)
		{
            AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasAutoFilterIndex() || range.AutoFilterIndex != value)
                {
                    range.AutoFilterIndex = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }

        }

		/// <summary>
		/// auto sort index
		/// </summary>
		/// <param name="index"></param>
		public override int GetAutoSortIndex (int index)
		{
			//this class does not have its own store for auto sort; find in item cells
			AxisExtensionCopy range = GetSpanModelReadOnly (index);

			if (range != null && range.HasAutoSortIndex ())
			{
				return range.AutoSortIndex;
			}

			// find in parent
			if (parent is IAutoSortIndexSupport)
			{
				// As for the auto filter index, only a parent implementing IAutoSortIndexSupport
				// is consulted. Otherwise -1 is returned.
				return ((IAutoSortIndexSupport)parent).GetAutoSortIndex (index);
			}

			return -1;
		}

		/// <summary>
		/// set auto sort index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public override void SetAutoSortIndex (int index, int value)
		{
			AxisExtensionCopy range = GetSpanModel(index, true);
            if (range != null)
            {
                if (!range.HasAutoSortIndex() || range.AutoSortIndex != value)
                {
                    range.AutoSortIndex = value;
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
		}

        /// <summary>
        /// Returns whether the property is set for the index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="prop"></param>
        public override bool IsPropertySet(int index, SheetAxisProperty prop)
        {
            // Checks only the stored entry: the item's own entry, or the default entry for index
            // -1. Defaults are not merged for item indexes and the parent is not consulted, so a
            // value inherited from either reports false.
            AxisExtensionCopy range = GetSpanModel(index, false);
            return range != null && range.IsPropertySet(prop);
        }

        /// <summary>
        /// Resets the property for the index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="prop"></param>
        public override void ResetProperty(int index, SheetAxisProperty prop)
        {
            // Reads without creating, so resetting a property on an item with no entry does
            // nothing and raises no event.
            AxisExtensionCopy range = GetSpanModel(index, false);
            if (range != null && range.IsPropertySet(prop))
            {
                range.ResetProperty(prop);
                // Size and Visible report a layout change. The seven appearance properties in the
                // next check report an appearance change.
                if (prop == SheetAxisProperty.Size || prop == SheetAxisProperty.Visible)
                {
                    FireChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
                    return;
                }
                if (prop == SheetAxisProperty.MergePolicy || prop == SheetAxisProperty.PageBreak || prop == SheetAxisProperty.Resizable || prop == SheetAxisProperty.SortIndicator || prop == SheetAxisProperty.Tag || prop == SheetAxisProperty.AutoFilterIndex || prop == SheetAxisProperty.AutoSortIndex)
                {
                    FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        #endregion //Property Overrides

        #region Utility Methods

        /// <summary>
        /// Add - adds rows/columns to the model.  
        /// </summary>
        /// <param name="index">index - index to where you want to add the rows/columns</param>
        /// <param name="span">span - number of items to add</param>
        void IMovable.Add (int index, int span)
        {
            // Insertion is allowed at any position from 0 to _count inclusive, so index == _count
            // appends. The span limit keeps _count + span below Int32.MaxValue. Calls outside
            // these bounds are silently ignored. Example: with 10 items, Add(10, 5) leaves 15
            // items and raises ItemsAdded for index 10 and count 5.
            if (0 <= index && index <= _count && 0 <= span && span < (Int32.MaxValue - _count))
            {
                individualInfo.Insert(index, span);
                _count += span;
                FireChanged(index, span, SheetAxisModelEventType.ItemsAdded);
            }
        }
        /// <summary>
        /// Keeps the visible-count cache in step before listeners run. ModelUpdated, or any
        /// negative index such as a default-entry change, clears it. ItemsAdded adds count only
        /// when the cache is known. ItemsRemoved subtracts count. Example: a cache of 8 followed by
        /// an ItemsAdded for 2 items gives 10.
        /// </summary>
        protected override void FireChanged(int index, int count, SheetAxisModelEventType type)
        {
            if (type == SheetAxisModelEventType.ModelUpdated || index < 0)
                _visibleItemsCount = -1;
            else if (type == SheetAxisModelEventType.ItemsAdded)
            {
                if (_visibleItemsCount >= 0)
                    _visibleItemsCount += count;
            }
            else if (type == SheetAxisModelEventType.ItemsRemoved)
                _visibleItemsCount -= count;
            base.FireChanged(index, count, type);
        }

        /// <summary>
        /// Remove removes rows/columns form the model.  If any cell, rows, column attributes are in this range,
        /// they will be removed
        /// </summary>
        /// <param name="index">index - index of where you want to start removing rows/columns</param>
        /// <param name="span">span - number of items to remove</param>
        void IMovable.Remove (int index, int span)
        {
            // The removed range must lie within the current items. Otherwise nothing changes and
            // no event is raised.
            if (0 <= index && 0 <= span && (index + span) <= _count)
            {
                individualInfo.RemoveRange(index, span);
                _count -= span;
                FireChanged(index, span, SheetAxisModelEventType.ItemsRemoved);
            }
        }

        /// <summary>
        /// Returns the next index that has a non-empty rows/column span.
        /// Can be for size, visibility, property.
        /// </summary>
        public virtual int NextNonEmptyIndex(int index)
        {
            // The model's own sparse array is searched first, with a single call.
            int pos = -1;
            // use the fast mechanism to check the list first
            pos = individualInfo.NextNonNullIndexOf(index);
            // ask the parent only if it is not one of the sheet's own axis models
            if (parent == null || parent is SheetView.RowAxisModel2 || parent is SheetView.ColumnAxisModel2 || parent is SheetView.ColumnHeaderRowAxisParent || parent is SheetView.ColumnFooterRowAxisParent || parent is SheetView.RowHeaderColumnAxisParent || index <= -1 && pos == 0 || pos - index == 1)
            {
                return pos;
            }
            else
            {
                // optimization for sheet column/row model
                if(parent is IOptimizedSheetAxisModelSupport4)
                {
                    IOptimizedSheetAxisModelSupport4 optimizedParent = parent as IOptimizedSheetAxisModelSupport4;
                    int parentIndex = optimizedParent.NextNonEmptyIndex(index);
                    // A negative index means not found. If either side found nothing, Max picks
                    // the other side, or -1 when both found nothing. Otherwise the earlier index
                    // wins. Example: pos 9 and parentIndex 4 give 4, and pos -1 and parentIndex 4
                    // also give 4.
                    if (pos < 0 || parentIndex < 0)
                        return Math.Max(pos, parentIndex);
                    return Math.Min(pos, parentIndex);
                }
                //Default Generic parent sheet axis model
                else if (!parent.IsEmpty())
                {
                    // The scan is linear: it runs from the item after index, but no lower than 0,
                    // up to the own hit (or Count when there is none), and returns the first index
                    // where the parent has any property set.
                    int min = Math.Max(0, index + 1);
                    int max = pos > -1 ? pos : Count;
                    for (int i = min; i < max; i++)
                    {
                        if (parent.IsPropertySet(i, SheetAxisProperty.Any))
                        {
                            return i;
                        }
                    }
                }
                return pos;
            }
        }


        /// <summary>
        /// Copy copies rows/columns information from one part to another
        /// </summary>
        /// <param name="fromIndex">fromIndex</param>
        /// <param name="toIndex">toIndex</param>
        /// <param name="count">count </param>
        public virtual void Copy(int fromIndex, int toIndex, int count)
        {
            // Both start indexes must be existing items, and the source range must fit after
            // fromIndex. Example: with 10 items, Copy(8, 0, 3) throws because only 2 items follow
            // index 8.
            if (fromIndex < 0 || fromIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());

            if (toIndex < 0 || toIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());

            if (count < 1 || _count - fromIndex < count)
                throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (_count - fromIndex).ToString()));

            // The copy is made within the same sparse array, from the source range onto the
            // destination range.
            SparseArray2.CopyRange(individualInfo, fromIndex, individualInfo, toIndex, count, true);

            //RS3 requires full update
            _visibleItemsCount = -1;

            // FireChanged does not reset the cache for LayoutItemsUpdated at a non-negative index,
            // so it is cleared explicitly before each of the two events.
            FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            //RS3 requires full update
            _visibleItemsCount = -1;
            FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// Move copies rows/columns information from one part to another and clears out the "from" section
        /// </summary>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <param name="count"></param>
        public virtual void Move(int fromIndex, int toIndex, int count)
        {

            // Same validation as Copy: existing start indexes, and a count that fits after
            // fromIndex.
            if (fromIndex < 0 || fromIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());

            if (toIndex < 0 || toIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());

            if (count < 1 || _count - fromIndex < count)
                throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (_count - fromIndex).ToString()));

            // Moves the entries within the same sparse array. Then one LayoutItemsUpdated event is
            // raised for the source range and one for the destination range.
            SparseArray2.MoveRange(individualInfo, fromIndex, individualInfo, toIndex, count);
            FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// Swap swaps the columns and rows
        /// </summary>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        /// <param name="count"></param>
        public virtual void Swap(int fromIndex, int toIndex, int count)
        {
            // Same validation as Copy and Move.
            if (fromIndex < 0 || fromIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());

            if (toIndex < 0 || toIndex >= _count)
                throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());

            if (count < 1 || _count - fromIndex < count)
                throw new ArgumentException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (_count - fromIndex).ToString()));

            // Exchanges the two ranges of entries in place and reports both ranges as updated.
            SparseArray2.SwapRange(individualInfo, fromIndex, individualInfo, toIndex, count);
            FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// remove all properties for the given range
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public virtual void Clear(int index, int count)
        {
            // An index of -1 means everything. The default entry is reset and the range widens to
            // all items, so the count argument is ignored. Example: Clear(-1, 0) on 10 items
            // clears 0 to 9. Any other range must fit within the items, or the call is silently
            // ignored.
            if (index == -1 || (0 <= index && 0 <= count && index + count <= _count))
            {
                if (index == -1)
                {
                    defaultInfo.Reset();
                    index = 0;
                    count = this.Count;
                }

                individualInfo.ClearRange(index, count);
                // Cleared entries may have hidden or shown items, so the cache is dropped rather
                // than adjusted.
                _visibleItemsCount = -1;

                FireChanged(index, count, SheetAxisModelEventType.LayoutItemsUpdated);
            }
        }

        /// <summary>
        /// Returns the shared scratch entry, rebuilt as the default merged with the item's entry.
        /// Callers must read from it before the next lookup and must not keep or modify it, because
        /// the next call resets it. Index -1, or any out-of-range index, yields the default alone.
        /// </summary>
        private AxisExtensionCopy GetSpanModelReadOnly(int index)
        {
            //No need to clone
            _spanDefaults.Reset();
            _spanDefaults.MergeFrom(defaultInfo);
            if (0 <= index && index < _count)
            {
                _spanDefaults.MergeFrom((AxisExtensionCopy)individualInfo[index]);
            }
            return _spanDefaults;
        }

        /// <summary>
        /// Method to get a readable/writable sheet model
        /// 
        /// NOTE: if create == false, then it will return null unless
        /// the model exists.  
        /// 
        /// NOTE: If create is true, then it will return either the
        /// found model or create the model and return it.  All modifications should 
        /// happen only if create is true.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        private AxisExtensionCopy GetSpanModel(int index, bool create)
        {
            // now go down to create for model
            AxisExtensionCopy retVal = null;
            if (0 <= index && index < _count)
            {
                retVal = (AxisExtensionCopy)individualInfo[index];
                // The non-short-circuit & evaluates both bool operands, which gives the same
                // result as &&. A slot is created only when create is true, so lookups made with
                // false never grow the array.
                if (retVal == null & create)
                {
                    individualInfo[index] = retVal = new AxisExtensionCopy();
                }
            }
            else if (index == -1) // default
            {
                // Index -1 maps to the default entry. Any other out-of-range index leaves retVal
                // null, which every setter treats as a no-op.
                retVal = defaultInfo;
                if (retVal == null & create)
                {
                    defaultInfo = retVal = new AxisExtensionCopy();
                }
            }
            return retVal;
        }
        #endregion //Utility Methods

		#region Methods

        #region XML Serialization : Serialize & Deserialize
        /// <summary>
        /// Serialize element
        /// </summary>
        /// <param name="w">XmlTextWriter</param>
        /// <returns>true if the serialization if success</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            bool wroteStart = false;
            bool wroteItemsStart = false;

            // The caller must have opened the enclosing element. The attributes are written first
            // because XML attributes must come before any child element.
            w.WriteAttributeString("orientation", this.Orientation.ToString());
            w.WriteAttributeString("count", this.Count.ToString(CultureInfo.InvariantCulture));
            
            int numItems = 0;
            AxisExtensionCopy range = null;
            if (defaultInfo.HasSize())
			{
                // The default size is also written as a property of the Item with index -1,
                // because the loop below includes the default entry.
                w.WriteAttributeString("defaultSize", defaultInfo.Size.ToString(CultureInfo.InvariantCulture));
			}
            // Parent is written as a nested element, after the attributes; Deserialize restores it
            // before the Items block.
            Serializer.SerializeObject(Parent, "Parent", w);
            // PopulatedEnd bounds the loop, so trailing empty slots are not visited.
            numItems = individualInfo.PopulatedEnd;
            bool defaultNeedsWriting = false;
            // The loop starts at -1 so the default entry is written as an Item with index="-1",
            // which Deserialize applies through the setters to the default.
            for (int i = -1; i < numItems; i++)
            {
                if (i == -1)
                {
                    range = defaultInfo;
                    defaultNeedsWriting = range != null;
                }
                else
                {
                    range = (AxisExtensionCopy)individualInfo[i];
                    defaultNeedsWriting = range != null;
                }
                if (defaultNeedsWriting)
                {
                    // The Items wrapper is opened lazily and only once, so a model with no entries
                    // writes no Items element at all.
                    if (!wroteItemsStart)
                    {
                        wroteStart = true;
                        w.WriteStartElement("Items");
                        wroteItemsStart = true;
                    }
                    w.WriteStartElement("Item");
                    w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                    // A null name writes the property elements directly inside Item, with no extra
                    // wrapper.
                    SerializeItem(w, null, range);
                    w.WriteEndElement(); // "Item"
                }
            }
            if (wroteStart)
            {
                w.WriteEndElement(); // "Items"
            }
            return true;
        }

        /// <summary>
        /// Deserialize element
        /// </summary>
        /// <param name="r">XmlNodeReader</param>
        /// <returns>true if the serialization if success</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
			// The cache is dropped up front because every setter called below changes entries.
			_visibleItemsCount = -1;

            bool bIsResizable = false;
			bool bIsSize = false;
			bool bIsVisible = false;
			bool adjMergePolicy = false;
			bool flagSortIndicator = false;
			bool flagPageBreak = false;
			bool flagAutoFilterIndex = false;
            bool flagAutoSortIndex = false;

			int index = -1;
            
			bool flagRead = true;

			if (r.MoveToAttribute("defaultSize"))
			{
				// Applied through SetSize on the default entry, so events fire even though
				// orientation and count have not been read yet.
				this.SetSize(-1, XmlConvert.ToInt32(r.Value));
			}

            // Both orientation and count are required attributes. A missing one returns false
            // before any items are read.
            if (r.MoveToAttribute("orientation"))
            {
                // column/row
                this.orientation = (SheetAxisOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(SheetAxisOrientation));
            }
            else
            {
                return false;
            }

            if (r.MoveToAttribute("count"))
            {
                // count
                _count = XmlConvert.ToInt32(r.Value);
            }
            else
            {
                return false;
            }
			// Resizes the sparse array to the count that was read, so later Item indexes fall
			// within range.
			individualInfo.Length = _count;

            // A self-closing element has no Parent or Items to read.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // Moves back from the attributes to the element node before the read loop begins.
            r.MoveToElement();
            while (true)
            {
				if (flagRead)
				{
					// The loop ends quietly at the end of input and then returns true.
					if (false == r.Read())
					{
						break; 
					}
				}
				// After Parent or Tag, the nested deserializer has already advanced the reader, so
				// flagRead is false and the next Read is skipped for one pass so the node it left
				// behind is not lost.
				flagRead = true;

                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        {
                            object obj;
                            if (r.Name.Equals("Parent"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel));
                                if (obj != null)
                                {
                                    // Assigned through the Parent property, so event handlers are
                                    // attached to the new parent.
                                    Parent = (ISheetAxisModel)obj;
                                }
								flagRead = false; // flag read 
                            }
                            if (r.Name.Equals("Items"))
                            {
                                if (!r.IsEmptyElement)
                                {
                                    // An Items element with content only leads into Item elements,
                                    // so reading simply continues.
                                    continue;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else if(r.Name.Equals("Tag"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                if (obj != null)
                                {
                                    // index holds the most recent Item's index, which is -1 before
                                    // any Item, so the tag goes to the default entry in that case.
                                    SetTag(index, obj);
                                }
								flagRead = false;
                            }
                            else if (r.Name.Equals("Resizable"))
                            {
                                // Each property element only raises a flag. Its value arrives on
                                // the following Text node and is applied there.
                                bIsResizable = true;
                            }
                            else if (r.Name.Equals("Size"))
                            {
                                bIsSize = true;
                            }
                            else if (r.Name.Equals("SortIndicator"))
                            {
                                flagSortIndicator = true;
                            }
                            else if (r.Name.Equals("Visible"))
                            {
                                bIsVisible = true;
                            }
                            else if (r.Name.Equals("PageBreak"))
                            {
                                flagPageBreak = true;
                            }
                            else if (r.Name.Equals("Item"))
                            {
                                if (r.MoveToAttribute("index"))
                                {
                                    // index
                                    index = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                {
                                    return false;
                                }
                                r.MoveToElement();
                            }
                            else if (r.Name.Equals("MergePolicy"))
                            {
                                adjMergePolicy = true;
                            }
                            else if (r.Name.Equals("AutoFilterIndex"))
                            {
                                flagAutoFilterIndex = true;
                            }
                            else if (r.Name.Equals("AutoSortIndex"))
                            {
                                flagAutoSortIndex = true;
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.Attribute:
                        break;
                    case System.Xml.XmlNodeType.Text:
                        {
                            // Each Text node is applied through the public setter of whichever
                            // property flag is raised. Example: Item index="3" containing Size
                            // with the text 25 calls SetSize(3, 25).
                            if (bIsResizable)
                            {
                                // The text is lowercased because bool.ToString writes "True" and
                                // "False", which XmlConvert.ToBoolean does not accept.
                                this.SetResizable(index, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture).ToString()));
                            }
                            else if (bIsSize)
                            {
                                this.SetSize(index, XmlConvert.ToInt32(r.Value));
                            }
                            else if (flagSortIndicator)
                            {
                                SortIndicator s = SortIndicator.None;
                                // ParseSortIndicatorValue maps the exact names Ascending,
                                // Descending and None. Any other text leaves the None seed in
                                // place.
                                this.SetSortIndicator(index, (SortIndicator)(ParseSortIndicatorValue(s, r.Value)));
                            }
                            else if (bIsVisible)
                            {
                                this.SetVisible(index, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture).ToString()));
                            }
                            else if (flagPageBreak)
                            {
                                this.SetPageBreak(index, XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture).ToString()));
                            }
                            else if (adjMergePolicy)
                            {
                                this.SetMergePolicy(index, (MergePolicy)Serializer.DeserializeEnumValue(r.Value, typeof(MergePolicy)));
                            }
                            else if (flagAutoFilterIndex)
                            {
                                this.SetAutoFilterIndex(index, XmlConvert.ToInt32(r.Value));
                            }
                            else if (flagAutoSortIndex)
                            {
                                this.SetAutoSortIndex(index, XmlConvert.ToInt32(r.Value));
                            }
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        {
                            // The end of Items finishes the read and returns true. The other end
                            // tags drop their property flag so later Text nodes are not
                            // misapplied.
                            if (r.Name.Equals("Items"))
                            {
                                return true;
                            }
                            else if (r.Name.Equals("Resizable"))
                            {
                                bIsResizable = false;
                            }
                            else if (r.Name.Equals("Size"))
                            {
                                bIsSize = false;
                            }
                            else if (r.Name.Equals("SortIndicator"))
                            {
                                flagSortIndicator = false;
                            }
                            else if (r.Name.Equals("Visible"))
                            {
                                bIsVisible = false;
                            }
                            else if (r.Name.Equals("PageBreak"))
                            {
                                flagPageBreak = false;
                            }
                            else if (r.Name.Equals("Item"))
                            {
                            }
                            else if (adjMergePolicy && r.Name.Equals("MergePolicy"))
                            {
                                adjMergePolicy = false;
                            }
                            else if (flagAutoFilterIndex && r.Name.Equals("AutoFilterIndex"))
                            {
                                flagAutoFilterIndex = false;
                            }
                            else if (flagAutoSortIndex &&
                                r.Name.Equals("AutoSortIndex"))
                            {
                                flagAutoSortIndex = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one entry's properties as elements named by the keys of its hashtable. When name
        /// is not null, they are wrapped in an element of that name. Hashtable order is
        /// unspecified, but Deserialize matches elements by name, so order does not matter.
        /// </summary>
        internal virtual void SerializeItem(XmlTextWriter writer, string name, object obj)
        {
            Hashtable h = null;
            int i = 0;
            int numProperties = 0;

            if (obj is AxisExtensionCopy)
            {
                h = ((AxisExtensionCopy)obj).ToHashtable();
                if (h != null)
                {
                    numProperties = h.Count;
                    // i is always 0 here, so this simply checks that the entry has at least one
                    // property.
                    if (numProperties > i)
                    {
                        string[] keys = new string[numProperties];
                        object[] values = new object[numProperties];
                        h.Keys.CopyTo(keys, 0);
                        h.Values.CopyTo(values, 0);
                        if (name != null)
                        {
                            writer.WriteStartElement(name);
                        }
                        for (int y = i; y < numProperties; y++)
                        {
                            if (keys[y].Equals("Tag"))
                            {
                                // The tag can be any object, so it goes through the general object
                                // serializer, which Deserialize reads back with
                                // CreateObjectInstanceAndDeserialize.
                                Serializer.SerializeObject(values[y], "Tag", writer);
                            }
                            else
                            {
                                string tempstr;
                                if (values[y] is float)
                                {
                                    // Floating-point and decimal values are formatted with the
                                    // invariant culture, so the decimal separator does not depend
                                    // on the machine's locale.
                                    tempstr = ((float)values[y]).ToString(CultureInfo.InvariantCulture);
                                }
                                else if (values[y] is double)
                                {
                                    tempstr = ((double)values[y]).ToString(CultureInfo.InvariantCulture);
                                }
                                else if (values[y] is decimal)
                                {
                                    tempstr = ((decimal)values[y]).ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    tempstr = values[y].ToString();
                                }
                                if (tempstr != null)
                                {
                                    writer.WriteElementString(keys[y], tempstr);
                                }
                                else
                                {
                                    // A value whose ToString returns null is passed back in
                                    // recursively, which writes something only for an entry or a
                                    // SortIndicator.
                                    SerializeItem(writer, null, values[y]);
                                }
                            }
                        }
                    }
                    if (name != null)
                    {
                        writer.WriteEndElement();
                    }
                }
            }
            else if (obj is SortIndicator)
            {
                // A SortIndicator value is written as a SortIndicator element containing one of
                // the three fixed names that ParseSortIndicatorValue accepts.
                switch ((SortIndicator)obj)
                {
                    case SortIndicator.Ascending:
                        writer.WriteElementString("SortIndicator", "Ascending");
                        break;
                    case SortIndicator.Descending:
                        writer.WriteElementString("SortIndicator", "Descending");
                        break;
                    case SortIndicator.None:
                        writer.WriteElementString("SortIndicator", "None");
                        break;
                }
            }
        }

        /// <summary>
        /// Returns obj unchanged unless it is a SortIndicator and objStr exactly matches Ascending,
        /// Descending or None, compared with case. Example: "ascending" leaves the seed value.
        /// </summary>
        internal object ParseSortIndicatorValue(object obj, string objStr)
        {
            if (obj is SortIndicator)
            {
                if (objStr.Equals("Ascending"))
                {
                    obj = SortIndicator.Ascending;
                }
                if (objStr.Equals("Descending"))
                {
                    obj = SortIndicator.Descending;
                }
                if (objStr.Equals("None"))
                {
                    obj = SortIndicator.None;
                }
            }
            return obj;
        }
		#endregion //XML Serialization : Serialize & Deserialize		

		#endregion //Methods
    }
}
