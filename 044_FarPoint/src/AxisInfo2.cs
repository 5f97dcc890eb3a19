/*
 * Holds one axis entry's optional settings, each paired with a flag (or, for Tag and the two auto
 * indexes, a null or -1 marker) recording whether it was explicitly given, so an unset property
 * differs from one set to its default value. Setters mark a property set and the Reset methods
 * restore value and flag. The flags drive the other paths: serialization writes and reads only set
 * values under versioned keys, ToHashtable exports only set values, MergeFrom overlays only the
 * source's set values, and IsDefault and IsPropertySet report on them.
 */
using System;
using System.Collections;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable()]
internal class AxisExtensionCopy : ISerializable, ICloneable {

	/// <summary>
	/// Written as the save version; the reader accepts lower versions, skipping the auto filter and
	/// sort indexes below 1 and the start and end indexes below 2.
	/// </summary>
	private const int currentArchiveVerion = 2;
	private const int defaultSize = 20;
	private const bool defaultResizable = true;
	private const bool defaultVisible = true;
	private const bool defaultPageBreak = false;
	private const MergePolicy defaultMergePolicy = MergePolicy.None;
	private const object defaultTag = null;
	private const SortIndicator defaultSortIndicator = SortIndicator.None;
	/// <summary>
	/// -1 is both the default and the marker for an unset index; HasAutoFilterIndex and
	/// HasAutoSortIndex test for it.
	/// </summary>
	private const int defaultAutoFilterIndex = -1;
	private const int defaultAutoSortIndex = -1;

	private int size = defaultSize;
	private const bool defaultIsSizeSet = false;
	private bool visible = defaultVisible;	
	private const bool defaultIsVisibleSet = false;
	private bool resizable = defaultResizable;
	private const bool defaultIsResizableSet = false;
	private bool pageBreak = defaultPageBreak;
	private const bool defaultIsPageBreakSet = false;
	private MergePolicy mergePolicy = defaultMergePolicy;
	private const bool defaultIsMergeSet = false;
	private object tag = defaultTag;
	private SortIndicator sortIndicator = defaultSortIndicator;
	private const bool defaultIsSortIndicatorSet = false;
	/// <summary>
	/// Set flags: true once a value was assigned through its property, even if equal to the
	/// default; only flagged values are serialized, exported, cloned or merged.
	/// </summary>
	private bool sizeSet = defaultIsSizeSet;	
	private bool visibleSet = defaultIsVisibleSet;
	private bool resizableSet = defaultIsResizableSet;
	private bool pageBreakSet = defaultIsPageBreakSet;
	private bool mergePolicySet = defaultIsMergeSet;
	private bool sortIndicatorSet = defaultIsSortIndicatorSet;

	private int autoFilterIndex = defaultAutoFilterIndex;
	private int autoSortIndex = defaultAutoSortIndex;
	/// <summary>
	/// -1 defaults; these two are serialized, cloned and exported unconditionally but ignored by
	/// IsDefault and MergeFrom.
	/// </summary>
	private int _startIndex = -1;
	private int _endIndex = -1;

	public AxisExtensionCopy() {}

	/// <summary>
	/// Each value is read only when its flag key is true, so absent value keys are never requested;
	/// fields not read keep their initializer defaults.
	/// </summary>
	private AxisExtensionCopy(SerializationInfo info, StreamingContext context) {
		int version = info.GetInt32("AxisInfo_saveVersion");

		// Tag has no flag field; the stored flag only decides whether Tag is read, and an unread
		// tag stays null.
		bool tagSetTemp = info.GetBoolean ("IsTagSet");
		if (tagSetTemp) {
			tag = info.GetValue ("Tag", typeof(object));
		}

		resizableSet = info.GetBoolean ("IsResizableSet");
		if (HasResizable()) {
			resizable = info.GetBoolean ("Resizable");
		}

		sizeSet = info.GetBoolean ("IsSizeSet");
		if(HasSize()){
			size = info.GetInt32 ("Size");
		}

		sortIndicatorSet = info.GetBoolean ("IsSortIndicatorSet");
		if (HasSortIndicator()){
			sortIndicator = (SortIndicator)info.GetValue ("SortIndicator", typeof(SortIndicator));
		}

		visibleSet = info.GetBoolean ("IsVisibleSet");
		if (HasVisible()) {
			visible = info.GetBoolean ("Visible");
		}

		pageBreakSet = info.GetBoolean ("IsPageBreakSet");
		if (HasPageBreak()) {
			pageBreak = info.GetBoolean ("PageBreak");
		}

		mergePolicySet = info.GetBoolean ("IsMergeSet");
		if (HasMergePolicy()) {
			mergePolicy = (MergePolicy)info.GetValue ("MergePolicy", typeof(MergePolicy));
		}

		if (version >= 1) {
			// A missing index is stored as -1, the same as unset.
			if (info.GetBoolean("IsAutoFilterIndexSet")) {
				autoFilterIndex = info.GetInt32("AutoFilterIndex");
			} else {
				autoFilterIndex = -1;
			}
			if (info.GetBoolean("IsAutoSortIndexSet")) {
				autoSortIndex = info.GetInt32("AutoSortIndex");
			} else {
				autoSortIndex = -1;
			}
		}

		if (version >= 2)
		{
			this._startIndex = info.GetInt32("_startIndex");
			this._endIndex = info.GetInt32("_endIndex");
		}
	}

	/// <summary>
	/// Exports only set properties under their names; _startIndex and _endIndex are always added.
	/// </summary>
	internal System.Collections.Hashtable ToHashtable()
	{
		var hashTable = new Hashtable();
		if (HasTag()) hashTable.Add("Tag", Tag);
		if (HasResizable()) hashTable.Add("Resizable", Resizable);
		if (HasSize()) hashTable.Add("Size", Size);
		if (HasSortIndicator()) hashTable.Add("SortIndicator", SortIndicator);
		if (HasVisible()) hashTable.Add("Visible", Visible);
		if (HasPageBreak()) hashTable.Add("PageBreak", PageBreak);
		if (HasMergePolicy()) hashTable.Add("MergePolicy", MergePolicy);
		if (HasAutoFilterIndex()) hashTable.Add("AutoFilterIndex", AutoFilterIndex);
		if (HasAutoSortIndex()) hashTable.Add("AutoSortIndex", AutoSortIndex);
		hashTable.Add("_startIndex", _startIndex);
		hashTable.Add("_endIndex", _endIndex);
		return hashTable;
	}

	/// <summary>
	/// Always writes the current version and every flag key, with values only for set properties,
	/// matching what the constructor reads.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("AxisInfo_saveVersion", currentArchiveVerion);
		info.AddValue ("IsTagSet", HasTag());
		if (HasTag()) {
			info.AddValue ("Tag", tag);
		}
		info.AddValue ("IsResizableSet", HasResizable());
		if (HasResizable()) {
			info.AddValue ("Resizable", resizable);
		}
		info.AddValue ("IsSizeSet", HasSize());
		if (HasSize()){
			info.AddValue ("Size", size);
		}
		info.AddValue ("IsSortIndicatorSet", HasSortIndicator());
		if (HasSortIndicator()) {
			info.AddValue ("SortIndicator", sortIndicator);
		}

		info.AddValue ("IsVisibleSet", HasVisible());
		if (HasVisible()) {
			info.AddValue ("Visible", visible);
		}
		info.AddValue ("IsPageBreakSet", HasPageBreak());
		if (HasPageBreak()) {
			info.AddValue ("PageBreak", pageBreak);
		}
		info.AddValue ("IsMergeSet", HasMergePolicy());
		if (HasMergePolicy()) {
			info.AddValue ("MergePolicy", mergePolicy);
		}

		info.AddValue ("IsAutoFilterIndexSet", HasAutoFilterIndex());
		if (HasAutoFilterIndex()) {
			info.AddValue ("AutoFilterIndex", autoFilterIndex);
		}
		info.AddValue ("IsAutoSortIndexSet", HasAutoSortIndex());
		if (HasAutoSortIndex()) {
			info.AddValue ("AutoSortIndex", autoSortIndex);
		}

		info.AddValue("_startIndex", _startIndex);
		info.AddValue("_endIndex", _endIndex);
	}

	/// <summary>
	/// Restores every value to its default and clears every flag, including the start and end
	/// indexes.
	/// </summary>
	public void Reset() {
		size = defaultSize;
		visible = defaultVisible;
		resizable = defaultResizable;
		pageBreak = defaultPageBreak;
		mergePolicy = defaultMergePolicy;
		tag = defaultTag;
		sortIndicator = defaultSortIndicator;
		sizeSet = defaultIsSizeSet;
		visibleSet = defaultIsVisibleSet;
		resizableSet = defaultIsResizableSet;
		pageBreakSet = defaultIsPageBreakSet;
		mergePolicySet = defaultIsMergeSet;
		sortIndicatorSet = defaultIsSortIndicatorSet;

		autoFilterIndex = defaultAutoFilterIndex;
		autoSortIndex = defaultAutoSortIndex;
		_startIndex = -1;
		_endIndex = -1;
	}

	#region ICloneable Members

	/// <summary>
	/// Copies through the property setters, so the copy's flags match this object's for the flagged
	/// properties; Tag is copied even when null.
	/// </summary>
	public object Clone() {
		AxisExtensionCopy result = new AxisExtensionCopy();
		if (this.HasResizable()) {
			result.Resizable = this.Resizable;
		}
		if (this.HasSize()) {
			result.Size = this.Size;
		}
		if (this.HasSortIndicator()) {
			result.SortIndicator = this.SortIndicator;
		}
		result.Tag = this.Tag;
		if (this.HasVisible()) {
			result.Visible = this.Visible;
		}
		if (this.HasMergePolicy()) {
			result.MergePolicy = this.mergePolicy;
		}
		if (this.HasPageBreak()) {
			result.PageBreak = this.PageBreak;
		}
		if (this.AutoFilterIndex != -1) {
			result.autoFilterIndex = this.autoFilterIndex;
		}
		if (this.AutoSortIndex != -1) {
			result.autoSortIndex = this.autoSortIndex;
		}
		result._startIndex = this._startIndex;
		result._endIndex = this._endIndex;
		return result;
	}

	/// <summary>
	/// Overlays only the values source has set and keeps this object's others; a null source
	/// changes nothing. Tag is taken only when non-null, the indexes only when not -1, and
	/// _startIndex and _endIndex are not merged.
	/// </summary>
	public void MergeFrom(AxisExtensionCopy source) {
		if (source != null) {
			if (source.sizeSet) {
				size = source.size;
				sizeSet = true;
			}
			if (source.visibleSet) {
				visible = source.visible;
				visibleSet = true;
			}
			if (source.resizableSet) {
				resizable = source.resizable;
				resizableSet = true;
			}
			if (source.pageBreakSet) {
				pageBreak = source.pageBreak;
				pageBreakSet = true;
			}
			if (source.mergePolicySet) {
				mergePolicy = source.mergePolicy;
				mergePolicySet = true;
			}
			if(source.tag != null) {
				tag = source.tag;
			}
			if (source.sortIndicatorSet) {
				sortIndicator = source.sortIndicator;
				sortIndicatorSet = true;
			}
			if (source.autoFilterIndex != -1) {
				autoFilterIndex = source.autoFilterIndex;
			}
			if (source.autoSortIndex != -1) {
				autoSortIndex = source.autoSortIndex;
			}
		}
	}

	#endregion

	/// <summary>
	/// Any assignment marks the size as set, including one equal to the default; ResetSize clears
	/// it.
	/// </summary>
	public int Size {
		get {
			return size;
		}
		set {
			size = value;
			sizeSet = true;
		}
	}

	public bool HasSize() {
		return sizeSet;
	}

	public void ResetSize() {
		size = defaultSize;
		sizeSet = false;
	}

	public bool Visible {
		get {
			return visible;
		}
		set {
			visible = value;
			visibleSet = true;
		}
	}

	public bool HasVisible() {
		return visibleSet;
	}

	public void ResetVisible() {
		visible = defaultVisible;
		visibleSet = false;
	}

	public bool Resizable {
		get {
			return resizable;
		}
		set {
			resizable = value;
			resizableSet = true;
		}
	}

	public bool HasResizable() {
		return resizableSet;
	}

	public void ResetResizable() {
		resizable = defaultResizable;
		resizableSet = false;
	}

	public bool PageBreak {
		get {
			return pageBreak;
		}
		set {
			pageBreak = value;
			pageBreakSet = true;
		}
	}

	public bool HasPageBreak() {
		return pageBreakSet;
	}

	public void ResetPageBreak() {
		pageBreak = defaultPageBreak;
		pageBreakSet = false;
	}

	public MergePolicy MergePolicy {
		get {
			return mergePolicy;
		}
		set {
			mergePolicy = value;
			mergePolicySet = true;
		}
	}

	public bool HasMergePolicy() {
		return mergePolicySet;
	}

	public void ResetMergePolicy() {
		mergePolicy = defaultMergePolicy;
		mergePolicySet = false;
	}

	/// <summary>
	/// No flag is kept: HasTag is true whenever the tag is non-null, and assigning null unsets it.
	/// </summary>
	public object Tag {
		get {
			return tag;
		}
		set {
			tag = value;
		}
	}

	public bool HasTag() {
		return (tag != null);
	}

	public void ResetTag() {
		tag = defaultTag;
	}

	public SortIndicator SortIndicator {
		get {
			return sortIndicator;
		}
		set {
			sortIndicator = value;
			sortIndicatorSet = true;
		}
	}

	public bool HasSortIndicator() {
		return sortIndicatorSet;
	}

	public void ResetSortIndicator() {
		sortIndicator = defaultSortIndicator;
		sortIndicatorSet = false;
	}

	public bool HasAutoFilterIndex() {
		return (autoFilterIndex != -1);
	}

	/// <summary>
	/// Assigning -1 makes the index unset.
	/// </summary>
	public int AutoFilterIndex {
		get {
			return autoFilterIndex;
		}
		set {
			autoFilterIndex = value;
		}
	}

	public void ResetAutoFilterIndex() {
		autoFilterIndex = defaultAutoFilterIndex;
	}

	public bool HasAutoSortIndex() {
		return (autoSortIndex != -1);
	}

	public int AutoSortIndex {
		get {
			return autoSortIndex;
		}
		set {
			autoSortIndex = value;
		}
	}

	public void ResetAutoSortIndex() {
		autoSortIndex = defaultAutoSortIndex;
	}

	/// <summary>
	/// Any reports whether anything is set; other values report one property, and a value not
	/// handled here gives false.
	/// </summary>
	public bool IsPropertySet(SheetAxisProperty axisProperty) {
		bool result = false;
		if (axisProperty == FarPoint.Win.Spread.Model.SheetAxisProperty.Any) {
			return !(IsDefault());
		} else if (axisProperty == SheetAxisProperty.Size) {
			result = HasSize();
		} else if (axisProperty == SheetAxisProperty.Visible) {
			result = HasVisible();
		} else if (axisProperty == SheetAxisProperty.Resizable) {
			result = HasResizable();
		} else if (axisProperty == SheetAxisProperty.PageBreak) {
			result = HasPageBreak();
		} else if (axisProperty == SheetAxisProperty.MergePolicy) {
			result = HasMergePolicy();
		} else if (axisProperty == SheetAxisProperty.Tag) {
			result = HasTag();
		} else if (axisProperty == SheetAxisProperty.SortIndicator) {
			result = HasSortIndicator();
		} else if (axisProperty == SheetAxisProperty.AutoFilterIndex) {
			result = HasAutoFilterIndex();
		} else if (axisProperty == SheetAxisProperty.AutoSortIndex) {
			result = HasAutoSortIndex();
		}
		return result;
	}

	/// <summary>
	/// Any and unhandled values change nothing.
	/// </summary>
	public void ResetProperty(SheetAxisProperty axisProperty) {
		if (axisProperty == SheetAxisProperty.Size) {
			ResetSize();
		} else if (axisProperty == SheetAxisProperty.Visible) {
			ResetVisible();
		} else if (axisProperty == SheetAxisProperty.Resizable) {
			ResetResizable();
		} else if (axisProperty == SheetAxisProperty.PageBreak) {
			ResetPageBreak();
		} else if (axisProperty == SheetAxisProperty.MergePolicy) {
			ResetMergePolicy();
		} else if (axisProperty == SheetAxisProperty.Tag) {
			ResetTag();
		} else if (axisProperty == SheetAxisProperty.SortIndicator) {
			ResetSortIndicator();
		} else if (axisProperty == SheetAxisProperty.AutoFilterIndex) {
			ResetAutoFilterIndex();
		} else if (axisProperty == SheetAxisProperty.AutoSortIndex) {
			ResetAutoSortIndex();
		} 
	}

	/// <summary>
	/// True when none of the nine properties is set; _startIndex and _endIndex are not considered.
	/// </summary>
	public bool IsDefault() {
		if (
			IsPropertySet(SheetAxisProperty.Size) ||
			IsPropertySet(SheetAxisProperty.Resizable) ||
			IsPropertySet(SheetAxisProperty.SortIndicator) ||
			IsPropertySet(SheetAxisProperty.Tag) ||
			IsPropertySet(SheetAxisProperty.Visible) ||
			IsPropertySet(SheetAxisProperty.MergePolicy) ||
			IsPropertySet(SheetAxisProperty.PageBreak) ||
			IsPropertySet(SheetAxisProperty.AutoFilterIndex) ||
			IsPropertySet(SheetAxisProperty.AutoSortIndex)
			) return false;

		return true;
	}
}
