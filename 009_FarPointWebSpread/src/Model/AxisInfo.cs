using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Stores row header or column header information.
    /// </summary>
    [Serializable()]
    internal class AxisInfo : ISerializable, ICloneable
    {
        // initial values
        private const int SIZE_INITVALUE = 20;
        private const bool VISIBLE_INITVALUE = true;
        private const bool RESIZABLE_INITVALUE = true;
        private const MergePolicy MERGE_INITVALUE = MergePolicy.None;
        private const object TAG_INITVALUE = null;
        private const SortIndicator SORTINDICATOR_INITVALUE = SortIndicator.None;

        // constants for save version
        private const int saveVersion = 0;

		// private fields
        private MergePolicy merge;
        private int size = SIZE_INITVALUE;
        private bool visible = VISIBLE_INITVALUE;
        private bool resizable = RESIZABLE_INITVALUE;
        private bool sizeSet;
        private bool visibleSet;
        private bool resizableSet;
        private bool mergeSet;
        private bool sortIndicatorSet;

		#region "Constructor" 

        // constructor
        /// <summary>
        /// Initializes a new instance of the AxisInfo class.
        /// </summary>
        public AxisInfo()
        {
        }

		#region "Serialize" 
        // constructor
        private AxisInfo(SerializationInfo info, StreamingContext c)
        {
            // Read but not used yet; saveVersion is 0, and the reads below match the key names
            // that GetObjectData(SerializationInfo, StreamingContext) writes.
            int version = info.GetInt32("AxisInfo_saveVersion");
            bool isTagSet;

            isTagSet = info.GetBoolean("IsTagSet");
            if (isTagSet)
            {
                // Tag has no stored flag; "IsTagSet" is written from tag != null, so a restored
                // tag is never null and IsTagSet stays true after the restore.
                this.tag = info.GetValue("Tag", typeof(object));
            }
            // Each value is read only when its flag is true, because GetObjectData writes a value
            // key only for a set property. Reading "Size" when "IsSizeSet" is false would throw
            // SerializationException.
            this.resizableSet = info.GetBoolean("IsResizableSet");
            if (IsResizableSet())
            {
                this.resizable = info.GetBoolean("Resizable");
            }
            this.sizeSet = info.GetBoolean("IsSizeSet");
            if (IsSizeSet())
            {
                // Unset properties keep their field initializers: size 20, visible and resizable
                // true, merge and sortIndicator at their enum default.
                this.size = info.GetInt32("Size");
            }
            this.sortIndicatorSet = info.GetBoolean("IsSortIndicatorSet");
            if (IsSortIndicatorSet())
            {
                this.sortIndicator = (SortIndicator)info.GetValue("SortIndicator", typeof(SortIndicator));
            }
            this.visibleSet = info.GetBoolean("IsVisibleSet");
            if (IsVisibleSet())
            {
                this.visible = info.GetBoolean("Visible");
            }
            this.mergeSet = info.GetBoolean("IsMergeSet");
            if (IsMergeSet())
            {
                this.merge = (MergePolicy)info.GetValue("MergePolicy", typeof(MergePolicy));
            }
        }

        /// <summary>
        /// Holds only explicitly set properties, keyed by property name, so an AxisInfo with
        /// nothing set gives an empty Hashtable. Unlike the ISerializable overload, it writes no
        /// version or flag keys.
        /// </summary>
        internal Hashtable GetObjectData()
        {
            Hashtable hash = new Hashtable();
            // Tag counts as set whenever it is non-null, because no tagSet flag exists.
            if (IsTagSet())
            {
                hash.Add("Tag", this.Tag);
            }
            if (IsResizableSet())
            {
                hash.Add("Resizable", this.Resizable);
            }
            if (this.IsSizeSet())
            {
                hash.Add("Size", this.Size);
            }
            if (this.IsSortIndicatorSet())
            {
                hash.Add("SortIndicator", this.SortIndicator);
            }
            if (this.IsVisibleSet())
            {
                hash.Add("Visible", this.Visible);
            }
            if (this.IsMergeSet())
            {
                hash.Add("MergePolicy", this.MergePolicy);
            }
            return hash;
        }

        /// <summary>
        /// Implements the System.Runtime.Serialization.ISerializable interface and returns the data needed to serialize the FarPoint.Web.Spread.Model.AxisInfo instance.
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo object.</param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext object.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true),
        System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // save version
            info.AddValue("AxisInfo_saveVersion", saveVersion);

            // isTagSet
            info.AddValue("IsTagSet", this.IsTagSet());
            // tag
            if (IsTagSet())
            {
                // Tag is stored as object, so at write time the formatter needs its runtime type
                // to be serializable.
                info.AddValue("Tag", this.Tag);
            }

            // isResizableSet
            info.AddValue("IsResizableSet", this.IsResizableSet());
            // resizable
            if (IsResizableSet())
            {
                info.AddValue("Resizable", this.Resizable);
            }

            // isSizeSet
            info.AddValue("IsSizeSet", this.IsSizeSet());
            // size
            if (IsSizeSet())
            {
                info.AddValue("Size", this.Size);
            }

            // issortIndicatorset
            info.AddValue("IsSortIndicatorSet", this.IsSortIndicatorSet());
            // sortIndicator
            if (IsSortIndicatorSet())
            {
                info.AddValue("SortIndicator", this.SortIndicator);
            }

            // isVisibleSet
            info.AddValue("IsVisibleSet", this.IsVisibleSet());
            // visible
            if (IsVisibleSet())
            {
                info.AddValue("Visible", this.Visible);
            }

            // ismergeset
            info.AddValue("IsMergeSet", this.IsMergeSet());
            // merge
            if (IsMergeSet())
            {
                info.AddValue("MergePolicy", this.MergePolicy);
            }
        }

        #endregion

		#endregion

		#region "Method"
        /// <summary>
        /// Restores the instance to the original state.
        /// </summary>
        public void Reset()
        {
            // settings
            size = SIZE_INITVALUE;
            visible = VISIBLE_INITVALUE;
            resizable = RESIZABLE_INITVALUE;
            merge = MERGE_INITVALUE;
            tag = TAG_INITVALUE;
            sortIndicator = SORTINDICATOR_INITVALUE;
            // isset flag
            sizeSet = false;
            visibleSet = false;
            resizableSet = false;
            mergeSet = false;
            sortIndicatorSet = false;
        }

        /// <summary>
        /// Returns a copy of the axis information.
        /// </summary>
        /// <returns>The copied object.</returns>
        public object Clone()
        {
            // The new instance starts with every flag false, so an unset property stays unset in
            // the copy instead of becoming an explicit default.
            AxisInfo copyInfo = new AxisInfo();

            // Values go through the property setters, which also raise the matching flag on the
            // copy.
            if (resizableSet)
            {
                copyInfo.Resizable = resizable;
            }

            if (sizeSet)
            {
                copyInfo.Size = size;
            }

            if (sortIndicatorSet)
            {
                copyInfo.SortIndicator = sortIndicator;
            }

            // Copied with no check: a null tag stays null and so stays unset. A non-null tag is
            // shared by reference, not deep-copied.
            copyInfo.Tag = tag;

            if (visibleSet)
            {
                copyInfo.Visible = visible;
            }

            if (mergeSet)
            {
                copyInfo.MergePolicy = this.MergePolicy;
            }
            return copyInfo;
        }

        /// <summary>
        /// Overwrites the contents of the current category with the other category.
		/// </summary>
        /// <param name="source">The category that is the source of the composing action.</param>
        public void Compose(AxisInfo source)
        {
            // A null source leaves this instance unchanged.
            if (source != null)
            {
                // Only properties set on source overwrite this one. Unset ones leave this
                // instance's value and flag as they are, which lets a specific row or column be
                // layered over a default. Flags are only raised here, never cleared.
                if (source.sizeSet)
                {
                    this.size = source.size;
                    this.sizeSet = true;
                }
                if (source.visibleSet)
                {
                    this.visible = source.visible;
                    this.visibleSet = true;
                }
                if (source.resizableSet)
                {
                    this.resizable = source.resizable;
                    this.resizableSet = true;
                }
                if (source.mergeSet)
                {
                    this.merge = source.merge;
                    this.mergeSet = true;
                }
                // A null source tag never clears an existing tag on this instance.
                if (source.tag != null)
                {
                    this.tag = source.tag;
                }
                if (source.sortIndicatorSet)
                {
                    this.sortIndicator = source.sortIndicator;
                    this.sortIndicatorSet = true;
                }
            }
        }

        #endregion

		#region -------- P R O P E R T Y --------
        /// <summary>
        /// Gets or sets the size (height or width) of the specified row or column, in pixels.
        /// </summary>
        public int Size
        {
            get { return this.size; }
            // Any assignment marks Size as explicit, even writing 20 (the initial value), so
            // IsSizeSet then returns true.
            set { this.size = value; sizeSet = true; }
        }

        /// <summary>
        /// Check whether the Size property was set.
        /// </summary>
        /// <returns>True if the Size property was set.Otherwise, false.</returns>
        public bool IsSizeSet()
        {
            return sizeSet;
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetSize()
        {
            // Clearing the flag matters more than the value: Compose, Clone and serialization skip
            // a property whose flag is false.
            this.size = SIZE_INITVALUE;
            this.sizeSet = false;
        }

        /// <summary>
        /// Gets or sets whether the row or column is visible at run time. 
        /// 	True : If the row or column is visible, default value.
        /// 	False: If the row or column is invisible.
        /// </summary>
        public bool Visible
        {
            set { this.visible = value; visibleSet = true; }
            get { return this.visible; }
        }

        /// <summary>
        /// Check whether the Visible property was set.
        /// </summary>
        /// <returns>True if the Visible property was set.Otherwise, false.</returns>
        public bool IsVisibleSet()
        {
            return visibleSet;
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetVisible()
        {
            this.visible = VISIBLE_INITVALUE;
			this.visibleSet = false;
        }

        /// <summary>
        /// Gets or sets whether the user can resize columns and rows by dragging their borders.
        /// 	True : If the user can resize columns and rows, default value.
        /// 	False: If the user cannot resize columns and rows.
        /// </summary>
        public bool Resizable
        {
            set { this.resizable = value; resizableSet = true; }
            get { return this.resizable; }
        }

        /// <summary>
        /// Check whether the Resizable property was set.
        /// </summary>
        /// <returns>True if the Resizable property was set.Otherwise, false.</returns>
        public bool IsResizableSet()
        {
            return resizableSet;
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetResizable()
        {
            this.resizable = RESIZABLE_INITVALUE;
			this.resizableSet = false;
        }

        /// <summary>
        /// Gets or sets the merge setting for the row or column.
        /// </summary>
        public MergePolicy MergePolicy
        {
            set { this.merge = value; mergeSet = true; }
            get { return this.merge; }
        }

        /// <summary>
        /// Check whether the MergePolicy property was set.
        /// </summary>
        /// <returns>True if the MergePolicy property was set.Otherwise, false.</returns>
        public bool IsMergeSet()
        {
            return mergeSet;
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetMerge()
        {
            this.merge = MERGE_INITVALUE;
			this.mergeSet = false;
        }

        /// <summary>
        /// No flag field goes with tag; null is the "not set" state, so assigning null through Tag
        /// clears it.
        /// </summary>
        private object tag;
        /// <summary>
        /// Stores custom information about the header row or column.
        /// </summary>
        public object Tag
        {
            get { return this.tag; }
            // Unlike the other setters, this raises no flag; IsTagSet reads from the value itself.
            set { this.tag = value; }
        }

        /// <summary>
        /// Check whether the Tag property was set.
        /// </summary>
        /// <returns>True if the Tag property was set.Otherwise, false.</returns>
        public bool IsTagSet()
        {
            // Any non-null object counts, including one equal to an initial or default value.
            return !(tag == null);
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetTag()
        {
            // TAG_INITVALUE is null, so this alone makes IsTagSet false.
            this.tag = TAG_INITVALUE;
        }

        private SortIndicator sortIndicator;
        /// <summary>
        /// Gets or sets what arrow is displayed in a sorted column header.
        /// </summary>
        public SortIndicator SortIndicator
        {
            set { this.sortIndicator = value; sortIndicatorSet = true; }
            get { return this.sortIndicator; }
        }

        /// <summary>
        /// Check whether the SortIndicator property was set.
        /// </summary>
        /// <returns>True if the SortIndicator property was set.Otherwise, false.</returns>
        public bool IsSortIndicatorSet()
        {
            return sortIndicatorSet;
        }

        /// <summary>
		/// Restore the instance to the original state.
        /// </summary>
        public void ResetSortIndicator()
        {
            this.sortIndicator = SORTINDICATOR_INITVALUE;
            this.sortIndicatorSet = false;
        }

        /// <summary>
		/// Check whether the property's value is set.
		/// </summary>
        public bool IsPropertySet(SheetAxisProperty property)
        {
            // Stays false for a property value that none of the branches handles.
            bool bResult = false;
            // Any asks whether at least one property is set. It returns directly because IsEmpty
            // calls back here only with the individual properties, never with Any, so the two
            // methods cannot recurse into each other endlessly.
            if (property == SheetAxisProperty.Any)
            {
                return !IsEmpty();
            }
            else if (property == SheetAxisProperty.Size)
            {
                bResult = IsSizeSet();
            }
            else if (property == SheetAxisProperty.Visible)
            {
                bResult = IsVisibleSet();
            }
            else if (property == SheetAxisProperty.Resizable)
            {
                bResult = IsResizableSet();
            }
            else if (property == SheetAxisProperty.MergePolicy)
            {
                bResult = IsMergeSet();
            }
            else if (property == SheetAxisProperty.Tag)
            {
                bResult = IsTagSet();
            }
            else if (property == SheetAxisProperty.SortIndicator)
            {
                bResult = IsSortIndicatorSet();
            }
            return bResult;
        }

        /// <summary>
		/// Restore specified property to the original state.
		/// </summary>
		/// <param name="property">The property to restore.</param>
        public void ResetProperty(SheetAxisProperty property)
        {
            // Any and unhandled values do nothing here. Use Reset to clear everything.
            if (property == SheetAxisProperty.Size)
            {
                ResetSize();
            }
            else if (property == SheetAxisProperty.Visible)
            {
                ResetVisible();
            }
            else if (property == SheetAxisProperty.Resizable)
            {
                ResetResizable();
            }
            else if (property == SheetAxisProperty.MergePolicy)
            {
                ResetMerge();
            }
            else if (property == SheetAxisProperty.Tag)
            {
                ResetTag();
            }
            else if (property == SheetAxisProperty.SortIndicator)
            {
                ResetSortIndicator();
            }
        }
        
        /// <summary>
        /// Check whether the AxisInfo has any setting.
        /// </summary>
        /// <returns>True if the AxisInfo has no setting.Otherwise, false.</returns>
        public bool IsEmpty()
        {
            // True only when no flag is set and tag is null. A Size of 20 that was set explicitly
            // still makes this false.
            if ((IsPropertySet(SheetAxisProperty.Size)) ||
                (IsPropertySet(SheetAxisProperty.Resizable)) ||
                (IsPropertySet(SheetAxisProperty.SortIndicator)) ||
                (IsPropertySet(SheetAxisProperty.Tag)) ||
                (IsPropertySet(SheetAxisProperty.Visible)) ||
                (IsPropertySet(SheetAxisProperty.MergePolicy))
                )return false;
            else
                return true;
        }        

        #endregion
    }
}
