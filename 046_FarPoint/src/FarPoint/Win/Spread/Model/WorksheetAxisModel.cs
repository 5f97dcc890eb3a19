/*
 * Exposes one row or column axis of a worksheet through the sheet-axis model interface. Each
 * instance wraps the storage that the worksheet's layout manager holds for one axis: horizontal
 * means columns and vertical means rows. Size, visibility, resizability, merge policy and page
 * breaks are read and written through that layout manager, while tag, sort indicator and the
 * auto-filter and auto-sort indexes live as extension data in the storage. Getters fall back from
 * the item to the default entry at index -1, then to a parent model. The public per-item setters
 * ignore indexes outside -1..Count-1 and raise change events when a value is first set or differs.
 * Binary and XML deserialization build a small worksheet when asked, stage axis data until storage
 * exists, and finish in OnDeserialization.
 */
namespace FarPoint.Win.Spread.Model
{
	using System;
	using System.Runtime.Serialization;
	using System.Globalization;
	using System.Collections;
	using System.Xml;
	using System.Collections.Generic;
	using FarPoint.Win.Spread;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Win;
	using GrapeCity.Spreadsheet.IO.OpenXml;
	using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

	[Serializable()]
	internal class WorksheetAxisModel : DefaultSheetAxisModel, IMovable, IOptimizedSheetAxisModelSupport3, IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport, IOptimizedSheetAxisModelSupport4, IDeserializationCallback
	{
		/// <summary>
		/// Worksheet whose layout manager holds this axis; Count, page breaks, merge policy and
		/// every storage lookup go through it, so it must be set before almost any member is used.
		/// </summary>
		internal Worksheet worksheet;
		/// <summary>
		/// Storage for the row or column axis of the worksheet's layout manager, matching
		/// orientation; it is refetched whenever the worksheet or the orientation changes, so the
		/// two never point at different axes.
		/// </summary>
		protected SpreadWorksheetAxisStorage worksheetAxisStorage;

		/// <summary>
		/// Whether creating a worksheet is skipped on deserialization.
		/// </summary>
		internal bool ignoreCreateWorksheet = false;

		#region deserialization

		/// <summary>
		/// Axis data read by the binary deserialization constructor and held until storage exists;
		/// the constructor or ChangeWorksheet passes it to SetAxisDatas and then clears all three
		/// fields.
		/// </summary>
		private int[] startIndexes;
		private int[] endIndexes;
		private object axisDatas;
		/// <summary>
		/// Encoded page-break lists from binary deserialization, applied in OnDeserialization by
		/// SetPageBreakData.
		/// </summary>
		private int[] _rowPageBreaks;
		private int[] _colPageBreaks;

		#endregion deserialization

		/// <summary>
		/// Initializes a new instance of the <see cref="WorksheetAxisModel"/> class.
		/// </summary>
		internal WorksheetAxisModel()
		{
		}

		/// <summary>
		/// Returns the column axis for a horizontal model and the row axis for a vertical one; the
		/// worksheet's layout manager must be a SpreadWinLayoutManager or the cast throws.
		/// </summary>
		private SpreadWorksheetAxisStorage GetAxisStorage()
		{
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				var layoutManager = (SpreadWinLayoutManager)worksheet.LayoutManager;
				return layoutManager.ColumnAxis;
			}
			else
			{
				var layoutManager = (SpreadWinLayoutManager)worksheet.LayoutManager;
				return layoutManager.RowAxis;
			}
		}

		/// <summary>
		/// Without a worksheet, a new one is created so that storage can always be resolved at the
		/// end.
		/// </summary>
		internal WorksheetAxisModel(SheetAxisOrientation orientation, ISheetAxisModel parent, Worksheet worksheet)
		{
			this.parent = parent;
			this.orientation = orientation;

			if (worksheet != null)
			{
				this.worksheet = worksheet;
			}
			else
			{
				this.worksheet = WorksheetFactory.CreateWorksheet(null);
			}

			worksheetAxisStorage = GetAxisStorage();
		}

		/// <summary>
		/// Rebinds the model to another worksheet. With needCopyCurrentInfo and an existing
		/// storage, the current settings are copied into the new worksheet's storage before the
		/// swap; otherwise the new storage is taken as it is.
		/// </summary>
		internal virtual void ChangeWorksheet(Worksheet worksheet, bool needCopyCurrentInfo = false)
		{
			this.worksheet = worksheet;
			if (worksheetAxisStorage != null && needCopyCurrentInfo)
			{
				var newStorage = GetAxisStorage();
				worksheetAxisStorage.CopyTo(newStorage);
				worksheetAxisStorage = newStorage;
			}
			else
			{
				worksheetAxisStorage = GetAxisStorage();
			}
			// Axis data staged by deserialization before a worksheet existed is applied to the new
			// storage once and then dropped, so a later call does not apply it again.
			if (axisDatas != null)
			{
				worksheetAxisStorage.SetAxisDatas(startIndexes, endIndexes, axisDatas);
				startIndexes = endIndexes = null;
				axisDatas = null;
			}
		}

		/// <summary>
		/// Copies another model's axis settings into this storage, then copies only the page breaks
		/// of this model's own axis: columns for horizontal, rows for vertical.
		/// </summary>
		internal void CopyFrom(WorksheetAxisModel sourceModel)
		{
			sourceModel.worksheetAxisStorage.CopyTo(this.worksheetAxisStorage);
			if (this.orientation == SheetAxisOrientation.Horizontal)
			{
				CopyPageBreaks(sourceModel.worksheet.LayoutManager.ColumnBreaks, this.worksheet.LayoutManager.ColumnBreaks);
			}
			else
			{
				CopyPageBreaks(sourceModel.worksheet.LayoutManager.RowBreaks, this.worksheet.LayoutManager.RowBreaks);
			}
		}

		private void CopyPageBreaks(PageBreaks source, PageBreaks target)
		{
			// When both models share one break collection, clearing the target would also erase
			// the source, so nothing is done.
			if (source == target) // same range
				return;

			target.Clear();
			if (source.Count > 0)
			{
				int index, breakIndex;
				// NextBreak from -1 gives the first break, and the loop treats a negative value or
				// int.MaxValue as the end. For breaks at 3 and 8, the target receives 3 and then
				// 8.
				index = source.NextBreak(-1, out breakIndex);
				if (index < int.MaxValue)
				{
					do
					{
						target.SetBreak(breakIndex, PageBreak.Vertical);
						index = source.NextBreak(index, out breakIndex);
					} while (index >= 0 && index < int.MaxValue);
				}
			}
		}

		/// <summary>
		/// Binary deserialization: entries are taken in the order the enumerator yields them, and
		/// each known name fills the matching field.
		/// </summary>
		protected WorksheetAxisModel(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator enumerator = info.GetEnumerator();

			int count = 0;

			bool ignoreCreateWorksheet;

			while (enumerator.MoveNext())
			{
				SerializationEntry entry = enumerator.Current;
				switch (entry.Name)
				{
					case "parent":
						parent = (ISheetAxisModel)entry.Value;
						break;
					case "count":
						count = (int)entry.Value;
						break;
					case "orientation":
						orientation = (SheetAxisOrientation)entry.Value;
						break;
					case "startIndexes":
						startIndexes = (int[])entry.Value;
						break;
					case "endIndexes":
						endIndexes = (int[])entry.Value;
						break;
					case "axisDatas":
						axisDatas = entry.Value;
						break;
					// The worksheet is sized from count and orientation as read so far, so those
					// entries must come before this one; GetObjectDataInternal adds them in that
					// order. When the flag is true, no worksheet is created here and one must be
					// supplied later through ChangeWorksheet.
					case "ignoreCreateWorksheet":
						ignoreCreateWorksheet = (bool)entry.Value;

						if (ignoreCreateWorksheet)
						{
							break;
						}

						bool isHorizontal = (orientation == SheetAxisOrientation.Horizontal);
						// A vertical axis holds rows, so the sheet gets count rows and one
						// column; a horizontal axis gets one row and count columns. With count 50
						// and a horizontal axis, that is 1 x 50.
						worksheet = WorksheetFactory.CreateWorksheet(isHorizontal ? 1 : count, isHorizontal ? count : 1, null, LegacyBehaviors.All);
						worksheetAxisStorage = GetAxisStorage();

						break;
					case "rowPageBreaks":
						_rowPageBreaks = (int[])entry.Value;
						break;
					case "colPageBreaks":
						_colPageBreaks = (int[])entry.Value;
						break;
				}
			}

			// If a worksheet was built above, the staged axis data goes straight into storage;
			// otherwise it stays staged for ChangeWorksheet.
			if (this.worksheet != null && this.axisDatas != null)
			{
				worksheetAxisStorage.SetAxisDatas(startIndexes, endIndexes, axisDatas);
				startIndexes = endIndexes = null;
				axisDatas = null;
			}
		}

		/// <summary>
		/// Replays a DefaultSheetAxisModel's per-item settings into this model: each non-null entry
		/// with an index below Count is applied, then the default entry at index -1.
		/// </summary>
		private void CopyExtendDataToWorksheet(SparseArray2 individualInfo, AxisExtensionCopy defaultInfo)
		{
			var defaultData = (AxisExtensionCopy)null;
			for (int count = Count, index = individualInfo.NextNonNullIndexOf(-1); index >= 0 && index < count; index = individualInfo.NextNonNullIndexOf(index))
			{
				defaultData = (AxisExtensionCopy)individualInfo[index];
				this.SetAxisInfoToSC(defaultData, index);
			}
			if (defaultInfo != null)
			{
				this.SetAxisInfoToSC(defaultInfo, -1);
			}
		}

		/// <summary>
		/// Builds extension data that holds only the properties the copy reports as set; a null or
		/// all-default copy returns null, so no empty record is stored.
		/// </summary>
		private AxisExtensionData ConvertAxisInfoToExtendData(AxisExtensionCopy info)
		{
			if (info != null && !info.IsDefault())
			{
				var data = new AxisExtensionData();
				if (info.HasMergePolicy())
				{
					data.MergePolicy = info.MergePolicy;
				}
				if (info.HasTag())
				{
					data.Tag = info.Tag;
				}
				if (info.HasSortIndicator())
				{
					data.SortIndicator = info.SortIndicator;
				}
				if (info.HasAutoSortIndex())
				{
					data.AutoSortIndex = info.AutoSortIndex;
				}
				if (info.HasAutoFilterIndex())
				{
					data.AutoFilterIndex = info.AutoFilterIndex;
				}

				return data;
			}

			return null;
		}

		/// <summary>
		/// Size and visibility go through the model's own setters, which write to the layout
		/// manager; the other properties are stored as extension data, and the page break is set
		/// last. Index -1 targets the default entry.
		/// </summary>
		private void SetAxisInfoToSC(AxisExtensionCopy info, int index)
		{
			if (info != null && !info.IsDefault())
			{
				if (info.HasVisible())
				{
					this.SetVisible(index, info.Visible);
				}
				if (info.HasSize())
				{
					this.SetSizeInternal(index, info.Size, true);
				}
			}

			this.worksheetAxisStorage.SetExtendData(index, ConvertAxisInfoToExtendData(info));
			this.SetPageBreak(index, info.PageBreak);
		}

		// Methods
		internal bool AttachModel(ISheetAxisModel targetModel, bool ignoreCheckCount = false)
		{
			// The type test accepts only a model whose runtime class is exactly
			// DefaultSheetAxisModel, because a subclass is never assignable from its base type;
			// any other model returns false untouched.
			var customColumn = targetModel as DefaultSheetAxisModel;
			if ((customColumn != null) && (customColumn.GetType().IsAssignableFrom(typeof(DefaultSheetAxisModel))))
			{
				// Existing settings are cleared first, so the target's settings replace them
				// rather than merge with them.
				worksheetAxisStorage.Clear(0, this.Count);

				// Counts must match unless ignoreCheckCount is set; the message names Column or
				// Row and this model's Count.
				if ((customColumn.Count != this.Count) && !ignoreCheckCount)
				{
					// throw a exception
					string resstr = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidAxisSize");
					if (orientation == SheetAxisOrientation.Horizontal)
						resstr = string.Format(resstr, "Column", Count);
					else
						resstr = string.Format(resstr, "Row", Count);

					throw new System.ArgumentException(resstr);
				}

				// Parent and orientation are taken from the target before its items are replayed.
				this.parent = customColumn.Parent;
				orientation = customColumn.Orientation;
				this.CopyExtendDataToWorksheet(customColumn.individualInfo, customColumn.defaultInfo);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes parent, count, orientation and the flag before the axis data and page breaks; the
		/// deserialization constructor relies on count and orientation coming before the flag. The
		/// flag is reset afterwards, so it affects one serialization only.
		/// </summary>
		internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("parent", parent);
			info.AddValue("count", Count);
			info.AddValue("orientation", orientation);
			info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheet);
			
			worksheetAxisStorage.SerializeAxisDatas(info);
			SerializePageBreak(info);

			ignoreCreateWorksheet = false;
		}

		/// <summary>
		/// Stores each break as its id when it is Vertical and as the bitwise complement otherwise,
		/// so the sign carries the kind: id 5 that is not Vertical is written as -6, and
		/// SetPageBreakData turns -6 back into 5. Row and column lists are both written whatever
		/// this model's orientation; an empty list is omitted.
		/// </summary>
		private void SerializePageBreak(SerializationInfo info)
		{
			int count;
			PageBreaks rowPageBreaks = worksheet.LayoutManager.RowBreaks;
			
			if ((count = rowPageBreaks.Count) > 0)
			{
				List<int> rpbList = new List<int>();

				for (int i = 0; i < count; i++)
				{
					GrapeCity.Spreadsheet.Break br = rowPageBreaks[i];
					rpbList.Add(br.Attributes == PageBreak.Vertical ? br.Id : ~br.Id);
				}
				info.AddValue("rowPageBreaks", rpbList.ToArray());
			}

			PageBreaks colPageBreaks = worksheet.LayoutManager.ColumnBreaks;
			if ((count = colPageBreaks.Count) > 0)
			{
				List<int> colpbList = new List<int>();
				for (int i = 0; i < count; i++)
				{
					GrapeCity.Spreadsheet.Break br = colPageBreaks[i];
					colpbList.Add(br.Attributes == PageBreak.Vertical ? br.Id : ~br.Id);
				}
				info.AddValue("colPageBreaks", colpbList.ToArray());
			}
		}

		/// <summary>
		/// A model with a parent is never reported empty; otherwise it is empty only when its own
		/// axis has no page breaks and its storage holds no settings.
		/// </summary>
		public override bool IsEmpty()
		{
			if (parent != null)
			{
				return false;
			}
			bool hasBreak;
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				hasBreak = worksheet.LayoutManager.ColumnBreaks.Count > 0;
			}
			else
			{
				hasBreak = worksheet.LayoutManager.RowBreaks.Count > 0;
			}
			return !hasBreak && worksheetAxisStorage.IsEmpty();
		}

		// Properties
		public override SheetAxisOrientation Orientation
		{
			get
			{
				return this.orientation;
			}
			// Changing orientation swaps storage to the other axis of the same worksheet; before a
			// worksheet exists, only the field changes.
			internal set
			{
				if (orientation != value)
				{
					this.orientation = value;
					if (worksheet != null)
						this.worksheetAxisStorage = GetAxisStorage();
				}
			}
		}
		#region Size
		/// <summary>
		/// Lookup order is the item's own size, then the default at -1, then the parent, then the
		/// storage default. For index 4 with no own size and a default of 30 set, the result is 30;
		/// with nothing set and a parent present, the result is the parent's size for 4.
		/// </summary>
		public override int GetSize(int index)
		{
			if (worksheetAxisStorage.IsSizeSet(index))
			{
				return worksheetAxisStorage.GetSize(index);
			}
			if (index != -1 && worksheetAxisStorage.IsSizeSet(-1))
			{
				return worksheetAxisStorage.GetSize(-1);
			}
			if (parent != null)
			{
				return parent.GetSize(index);
			}

			return worksheetAxisStorage.GetSize(-1);
		}

		/// <summary>
		/// Size changes through this overload never change visibility.
		/// </summary>
		internal override void SetSizeInternal(int index, int value, bool ignoreEvent)
		{
			SetSizeInternal(index, value, ignoreEvent, false);
		}

		/// <summary>
		/// Ignores the event to avoid calling parentModel_Changed
		/// </summary>
		internal void SetSizeInternal(int index, int value, bool ignoreEvent, bool updateVisible, bool isAutoSize = false)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			// oldValue starts as the inherited size (the parent's, else the storage default) and
			// is replaced by the item's own size when one is set. The update runs when the item
			// had no own size or its size differs; with an own size of 20 and a value of 20,
			// nothing happens.
			int oldValue;
			oldValue = parent != null ? parent.GetSize(index) : worksheetAxisStorage.GetSize(-1);
			if (!worksheetAxisStorage.IsSizeSet(index) || (oldValue = worksheetAxisStorage.GetSize(index)) != value)
			{
				// A negative size is rejected only when a change would actually take place.
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("value");
				}

				bool oldAvailabeInParent;
				bool newAvailableInParent;

				// Visibility before the change matters only for events, so it is read only when
				// events are raised; both flags start equal.
				oldAvailabeInParent = newAvailableInParent = !ignoreEvent && GetVisible(index);

				int e = ignoreEvent ? 0 : oldValue;

				if (!ignoreEvent)
				{
					this.FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, oldValue, value, oldAvailabeInParent, oldAvailabeInParent);
				}

				// Auto-size values go to the storage for columns and to the layout manager's
				// automatic row height for rows; explicit sizes use the layout manager's width or
				// height setters.
				if (isAutoSize)
				{
					if (orientation == SheetAxisOrientation.Horizontal)
						worksheetAxisStorage.SetAutoSize(index, value);
					else
						worksheet.LayoutManager.SetAutoRowHeight(index, value);
				}
				else if (orientation == SheetAxisOrientation.Horizontal)
				{
					worksheet.LayoutManager.SetColumnWidth(index, value);
				}
				else
				{
					worksheet.LayoutManager.SetRowHeight(index, value);
				}
				
				// With updateVisible, a size of 0 hides the item and any other size shows it,
				// except while the owning SheetView is loading; newAvailableInParent then reports
				// the new state in the Changed event.
				if (updateVisible)
				{
					// The sheet view is taken from whichever of the two worksheet types carries
					// one; with neither, the item counts as not loading.
					SheetView sheetView = null;
					if (worksheet is SpreadWorksheet2)
					{
						sheetView = ((SpreadWorksheet2)worksheet).SheetView;
					}
					else if (worksheet is AutoTextSettings)
					{
						sheetView = ((AutoTextSettings)worksheet).View;
					}
					bool isLoading = sheetView != null && sheetView.isLoading;

					if (isLoading == false)
					{
						if (value == 0)
						{
							this.SetVisibleInternal(index, false);
							newAvailableInParent = false;
						}
						else
						{
							this.SetVisibleInternal(index, true);
							newAvailableInParent = true;
						}
					}
				}

				if (!ignoreEvent)
				{
					base.OnChanged(new AxisChangeArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, e, value, oldAvailabeInParent, newAvailableInParent));
				}
			}
		}
		#endregion Size

		#region Visible
		/// <summary>
		/// Same fallback order as GetSize, inverting the stored hidden flag: the item, the default
		/// at -1, the parent, then the storage default.
		/// </summary>
		public override bool GetVisible(int index)
		{
			if (worksheetAxisStorage.IsHiddenSet(index))
			{
				return !worksheetAxisStorage.GetHidden(index);
			}
			if (index != -1 && worksheetAxisStorage.IsHiddenSet(-1))
			{
				return !worksheetAxisStorage.GetHidden(-1);
			}
			if (parent != null)
			{
				return parent.GetVisible(index);
			}

			return !worksheetAxisStorage.GetHidden(-1);
		}

		/// <summary>
		/// Returns the storage's next visible index, or -1 once that index reaches or passes Count.
		/// </summary>
		public override int NextRowVisible(int index)
		{
			index = worksheetAxisStorage.NextVisibleIndex(index);
			if (index < Count)
			{
				return index;
			}

			return -1;
		}
		#endregion Visible
		#region Pagination
		/// <summary>
		/// Starts from totalCount when items are visible by default, or from 0 when they are
		/// hidden, and lets the storage adjust for items whose visibility differs.
		/// </summary>
		int IOptimizedSheetAxisModelSupport.GetVisibleCount(int totalCount)
		{
			bool defaultVisible = this.GetVisible(-1);
			int basecount = defaultVisible ? totalCount : 0;

			return worksheetAxisStorage.GetVisibleCount(defaultVisible, ref basecount);
		}

		void IOptimizedSheetAxisModelSupport2.SetDirty()
		{
		}
		#endregion Pagination

		#region Visible

		public override void SetVisible(int index, bool value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			// v is the item's current layout visibility; for index -1 it is the inverse of the
			// default hidden flag.
			bool v = index != -1 ?
				worksheetAxisStorage.GetLayoutVisibleInternal(index) :
				!worksheetAxisStorage.GetHidden(-1);
			bool isSetHide = worksheetAxisStorage.IsHiddenSet(index);

			// The change goes ahead when value differs, or when the item has no own hidden setting
			// and is currently hidden, so an explicit value is recorded over an inherited hidden
			// state. Size does not change, so the old and new sizes in both events are equal.
			if ((!isSetHide && !v) || v != value)
			{
				int axisSize = worksheetAxisStorage.GetSize(index);

				FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, axisSize, axisSize, v, value);

				if (orientation == SheetAxisOrientation.Horizontal)
				{
					worksheet.LayoutManager.SetColumnHidden(index, !value);
				}
				else
				{
					worksheet.LayoutManager.SetRowHidden(index, !value);
				}
				base.OnChanged(new AxisChangeArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated,
					axisSize, axisSize, v, value));
			}
		}

		/// <summary>
		/// Writes the hidden flag straight to the layout manager with no range check and no events;
		/// SetSizeInternal uses it when a size of 0 hides an item.
		/// </summary>
		internal void SetVisibleInternal(int index, bool visible)
		{
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				worksheet.LayoutManager.SetColumnHidden(index, !visible);
			}
			else
			{
				worksheet.LayoutManager.SetRowHidden(index, !visible);
			}
		}
		#endregion Visible

		/// <summary>
		/// Copies the item's current extension data into a fresh object, so setters can change the
		/// copy and store it whole with SetExtendData.
		/// </summary>
		private AxisExtensionData CreateAxisExtendData(int index)
		{
			var oldData = this.GetAxisExtendData(index);
			var data = new AxisExtensionData();
			data.MergeFrom(oldData);
			return data;
		}

		private AxisExtensionData GetAxisExtendData(int index)
		{
			return worksheetAxisStorage.GetExtendData(index) as AxisExtensionData;
		}

		internal Worksheet Worksheet
		{
			get
			{
				return worksheet;
			}
		}

		/// <summary>
		/// Read from the SheetView of a SpreadWorksheet2, columns for horizontal and rows for
		/// vertical; other worksheet types fail the cast.
		/// </summary>
		public override int Count
		{
			get
			{
				if (orientation == SheetAxisOrientation.Horizontal)
				{
					return ((SpreadWorksheet2)this.worksheet).SheetView.ColumnCount;
				}
				else
				{
					return ((SpreadWorksheet2)this.worksheet).SheetView.RowCount;
				}
			}
		}

		#region Resizable
		/// <summary>
		/// Same fallback order as GetSize: the item, the default at -1, the parent, then the
		/// storage default.
		/// </summary>
		public override bool GetResizable(int index)
		{
			if (worksheetAxisStorage.IsResizableSet(index))
			{
				return worksheetAxisStorage.GetResizable(index);
			}
			if (index != -1 && worksheetAxisStorage.IsResizableSet(-1))
			{
				return worksheetAxisStorage.GetResizable(-1);
			}
			if (parent != null)
			{
				return parent.GetResizable(index);
			}

			return worksheetAxisStorage.GetResizable(-1);
		}

		public override void SetResizable(int index, bool value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			// An unset item counts as resizable, but because !isSet triggers the write, the first
			// explicit value is always stored and fires AppearanceItemsUpdated, even when it is
			// true.
			bool isSet = worksheetAxisStorage.IsResizableSet(index);
			bool v = isSet ? worksheetAxisStorage.GetResizable(index) : true;
			if (!isSet || v != value)
			{
				worksheetAxisStorage.SetResizable(index, value);
				this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion Resizable

		#region PageBreak
		/// <summary>
		/// Only a Vertical break counts as set; any other break value reads as false.
		/// </summary>
		public override bool GetPageBreak(int index)
		{
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				return worksheet.LayoutManager.ColumnBreaks.GetBreak(index) == PageBreak.Vertical;
			}
			else
			{
				return worksheet.LayoutManager.RowBreaks.GetBreak(index) == PageBreak.Vertical;
			}
		}

		public override void SetPageBreak(int index, bool value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			PageBreak old;
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				old = worksheet.LayoutManager.ColumnBreaks.GetBreak(index);
				worksheet.LayoutManager.ColumnBreaks.SetBreak(index, value ? PageBreak.Vertical : PageBreak.None);
			}
			else
			{
				old = worksheet.LayoutManager.RowBreaks.GetBreak(index);
				worksheet.LayoutManager.RowBreaks.SetBreak(index, value ? PageBreak.Vertical : PageBreak.None);
			}

			// An event fires only when the break flips between Vertical and None; setting the same
			// value, or overwriting any other old value, raises nothing.
			if ((old == PageBreak.Vertical && !value) ||
				(old == PageBreak.None && value))
			{
				this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion PageBreak

		#region MergePolicy
		/// <summary>
		/// The library's merge policy is converted to this model's enum through its integer value;
		/// SetMergePolicy converts back through byte and then int.
		/// </summary>
		public override MergePolicy GetMergePolicy(int index)
		{
			if (orientation == SheetAxisOrientation.Horizontal)
			{
				return (MergePolicy)(int)worksheet.LayoutManager.GetColumnMergePolicy(index);
			}
			else
			{
				return (MergePolicy)(int)worksheet.LayoutManager.GetRowMergePolicy(index);
			}
		}

		public override void SetMergePolicy(int index, MergePolicy value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}
			if (worksheet.LayoutManager != null)
			{
				// Writes when the item has no own merge policy or the effective value differs, and
				// the event fires only then.
				if (!worksheetAxisStorage.IsMergePolicySet(index) || GetMergePolicy(index) != value)
				{
					if (orientation == SheetAxisOrientation.Horizontal)
					{
						worksheet.LayoutManager.SetColumnMergePolicy(index, (GrapeCity.Spreadsheet.MergePolicy)(int)(byte)value);
					}
					else
					{
						worksheet.LayoutManager.SetRowMergePolicy(index, (GrapeCity.Spreadsheet.MergePolicy)(int)(byte)value);
					}
					base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
				}
			}
		}
		#endregion MergePolicy

		#region Tag
		/// <summary>
		/// Tag lookup goes through the item's extension data, the default entry at -1 and the
		/// parent, then falls back to the default entry's Tag even when that tag is not marked set;
		/// null when no data exists.
		/// </summary>
		public override object GetTag(int index)
		{
			var data = this.GetAxisExtendData(index);
			if (data != null && data.HasTag())
			{
				return data.Tag;
			}

			if (index != -1)
			{
				data = this.GetAxisExtendData(-1);
				if (data != null && data.HasTag())
				{
					return data.Tag;
				}
			}

			if (parent != null)
			{
				return parent.GetTag(index);
			}

			if (index == -1)
			{
				if (data != null)
				{
					return data.Tag;
				}
			}
			else
			{
				var defaultData = this.GetAxisExtendData(-1);
				if (defaultData != null)
				{
					return defaultData.Tag;
				}
			}

			return null;
		}

		/// <summary>
		/// The tag is compared by reference, so an equal but different object still counts as a
		/// change. The record is rebuilt from a copy and stored whole, then AppearanceItemsUpdated
		/// fires.
		/// </summary>
		public override void SetTag(int index, object value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			var data = this.CreateAxisExtendData(index);
			object old = data.Tag;
			if (!data.HasTag() || old != value)
			{
				data.Tag = value;
				worksheetAxisStorage.SetExtendData(index, data);
				this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion Tag
		#region SortIndicator
		/// <summary>
		/// Same order as GetTag, ending with SortIndicator.None when no data exists.
		/// </summary>
		public override SortIndicator GetSortIndicator(int index)
		{
			var data = this.GetAxisExtendData(index);
			if (data != null && data.HasSortIndicator())
			{
				return data.SortIndicator;
			}

			if (index != -1)
			{
				data = this.GetAxisExtendData(-1);
				if (data != null && data.HasSortIndicator())
				{
					return data.SortIndicator;
				}
			}

			if (this.parent != null)
			{
				return this.parent.GetSortIndicator(index);
			}

			if (index == -1)
			{
				if (data != null)
				{
					return data.SortIndicator;
				}
			}
			else
			{
				var defaultData = this.GetAxisExtendData(-1);
				if (defaultData != null)
				{
					return defaultData.SortIndicator;
				}
			}

			return SortIndicator.None;
		}

		/// <summary>
		/// Stores a copied record with the new indicator when none was set or the indicator
		/// differs, then fires AppearanceItemsUpdated.
		/// </summary>
		public override void SetSortIndicator(int index, SortIndicator value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			var data = this.CreateAxisExtendData(index);
			SortIndicator old = data.SortIndicator;
			if (!data.HasSortIndicator() || old != value)
			{
				data.SortIndicator = value;
				this.worksheetAxisStorage.SetExtendData(index, data);
				FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion SortIndicator

		#region AutoFilter
		/// <summary>
		/// The parent is consulted only when it implements IAutoFilterIndexSupport; otherwise -1
		/// means no index.
		/// </summary>
		public override int GetAutoFilterIndex(int index)
		{
			var data = this.GetAxisExtendData(index);
			if (data != null && data.HasAutoFilterIndex())
			{
				return data.AutoFilterIndex;
			}

			if (index != -1)
			{
				data = this.GetAxisExtendData(-1);
				if (data != null && data.HasAutoFilterIndex())
				{
					return data.AutoFilterIndex;
				}
			}

			if (this.parent is IAutoFilterIndexSupport)
			{
				return ((IAutoFilterIndexSupport)this.parent).GetAutoFilterIndex(index);
			}
			
			return -1;
		}

		public override void SetAutoFilterIndex(int index, int value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			var data = this.CreateAxisExtendData(index);
			int old = data.AutoFilterIndex;
			if (!data.HasAutoFilterIndex() || old != value)
			{
				data.AutoFilterIndex = value;
				this.worksheetAxisStorage.SetExtendData(index, data);
				this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion AutoFilter

		#region AutoSort
		/// <summary>
		/// Like GetAutoFilterIndex, using IAutoSortIndexSupport on the parent and returning -1 when
		/// nothing is found.
		/// </summary>
		public override int GetAutoSortIndex(int index)
		{
			var data = this.GetAxisExtendData(index);
			if (data != null && data.HasAutoSortIndex())
			{
				return data.AutoSortIndex;
			}

			if (index != -1)
			{
				data = this.GetAxisExtendData(-1);
				if (data != null && data.HasAutoSortIndex())
				{
					return data.AutoSortIndex;
				}
			}

			if (parent != null && parent is IAutoSortIndexSupport)
			{
				return ((IAutoSortIndexSupport)parent).GetAutoSortIndex(index);
			}

			return -1;
		}

		public override void SetAutoSortIndex(int index, int value)
		{
			if (index < -1 || index >= Count)
			{
				return;
			}

			var data = this.CreateAxisExtendData(index);
			int old = data.AutoSortIndex;
			if (!data.HasAutoSortIndex() || old != value)
			{
				data.AutoSortIndex = value;
				this.worksheetAxisStorage.SetExtendData(index, data);
				this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
			}
		}
		#endregion AutoSort

		/// <summary>
		/// Notifies the changed.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="count">The count.</param>
		/// <param name="type">The type.</param>
		internal void NotifyChanged(int index, int count, SheetAxisModelEventType type)
		{
			// Lets other code raise a change event for a range without touching any setting.
			this.FireChanged(index, count, type);
		}

		/// <summary>
		/// Inserts count items at index in storage, then reports ItemsAdded for that range.
		/// </summary>
		void IMovable.Add(int index, int count)
		{
			worksheetAxisStorage.InsertRange(index, count);
			this.FireChanged(index, count, SheetAxisModelEventType.ItemsAdded);
		}

		void IMovable.Remove(int index, int count)
		{
			// Index may equal Count; negative values are ignored without an event.
			if ((0 <= index) && (0 <= count) && (index <= this.Count))
			{
				worksheetAxisStorage.RemoveRange(index, count);
				this.FireChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
			}
		}

		public override void Clear(int index, int count)
		{
			// Index -1 clears the whole axis and is rewritten to start 0 with count Count before
			// the call.
			if ((index == -1) ||
				((0 <= index) && (0 <= count) && (index <= this.Count)))
			{
				if (index == -1)
				{
					index = 0;
					count = this.Count;
				}
				// A vertical axis clears rows and a horizontal axis clears columns.
				if (this.orientation == SheetAxisOrientation.Vertical)
				{
					this.worksheet.LayoutManager.ClearRows(index, count, false);
				}
				else
				{
					this.worksheet.LayoutManager.ClearColumns(index, count, false);
				}
				this.FireChanged(index, count, SheetAxisModelEventType.LayoutItemsUpdated);
			}
		}

		public override void Copy(int fromIndex, int toIndex, int count)
		{
			// Copy, Move and Swap validate alike: both indexes must lie within 0..Count-1, and
			// count must be at least 1 and no more than the items from fromIndex to the end. With
			// Count 10 and fromIndex 7, count may be 1 to 3.
			if ((fromIndex < 0) || (fromIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if ((toIndex < 0) || (toIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if ((count < 1) || ((this.Count - fromIndex) < count))
			{
				throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
			}
			// Copies within this storage, then fires one LayoutItemsUpdated for the source range
			// and one for the destination range.
			worksheetAxisStorage.Copy(fromIndex, worksheetAxisStorage, toIndex, count);
			this.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
			this.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public override void Move(int fromIndex, int toIndex, int count)
		{
			if ((fromIndex < 0) || (fromIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if ((toIndex < 0) || (toIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if ((count < 1) || ((this.Count - fromIndex) < count))
			{
				throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
			}

			// Storage moves the block, and the events cover both the source and the destination
			// ranges.
			worksheetAxisStorage.Move(fromIndex, toIndex, count);
			this.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
			this.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public override void Swap(int fromIndex, int toIndex, int count)
		{
			if ((fromIndex < 0) || (fromIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
			}
			if ((toIndex < 0) || (toIndex >= this.Count))
			{
				throw new IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
			}
			if ((count < 1) || ((this.Count - fromIndex) < count))
			{
				throw new ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
			}

			// Storage exchanges the two blocks, and each block's range gets its own layout event.
			worksheetAxisStorage.Swap(fromIndex, toIndex, count);
			this.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
			this.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
		}

		public override bool IsPropertySet(int index, SheetAxisProperty prop)
		{
			bool flag = false;

			if (prop == SheetAxisProperty.Any)
			{
				// Any reports true for any stored setting or a page break on the item.
				return worksheetAxisStorage.IsItemHasSetting(index) || this.GetPageBreak(index);
			}
			if (prop == SheetAxisProperty.Size)
			{
				flag = worksheetAxisStorage.IsSizeSet(index);
			}
			else if (prop == SheetAxisProperty.Visible)
			{
				flag = worksheetAxisStorage.IsHiddenSet(index);
			}
			else if (prop == SheetAxisProperty.Resizable)
			{
				flag = worksheetAxisStorage.IsResizableSet(index);
			}
			else if (prop == SheetAxisProperty.MergePolicy)
			{
				flag = worksheetAxisStorage.IsMergePolicySet(index);
			}
			// This second test runs after the storage checks above; flags set there survive
			// because the extension branch below assigns only for the tag, the sort indicator and
			// the two indexes.
			if (prop == SheetAxisProperty.PageBreak)
			{
				flag = GetPageBreak(index);
			}
			else
			{
				var data = this.GetAxisExtendData(index);
				if (data != null)
				{
					if (prop == SheetAxisProperty.Tag)
					{
						flag = data.HasTag();
					}
					else if (prop == SheetAxisProperty.SortIndicator)
					{
						flag = data.HasSortIndicator();
					}
					else if (prop == SheetAxisProperty.AutoFilterIndex)
					{
						flag = data.HasAutoFilterIndex();
					}
					else if (prop == SheetAxisProperty.AutoSortIndex)
					{
						flag = data.HasAutoSortIndex();
					}
				}
			}
			return flag;
		}

		public override void ResetProperty(int index, SheetAxisProperty prop)
		{
			bool isResetted = false;
			// Any clears the whole row or column through the layout manager, but only when the
			// storage holds some setting, and raises no event of its own here.
			if (prop == SheetAxisProperty.Any && !worksheetAxisStorage.IsEmpty())
			{
				if (orientation == SheetAxisOrientation.Vertical)
				{
					this.worksheet.LayoutManager.ClearRows(index, 1, true);
				}
				else
				{
					this.worksheet.LayoutManager.ClearColumns(index, 1, true);
				}
				isResetted = true;
			}
			else if (prop == SheetAxisProperty.Visible && worksheetAxisStorage.IsHiddenSet(index))
			{
				this.worksheet.LayoutManager.ResetAxisProperty(index, orientation == SheetAxisOrientation.Horizontal ? AxisProperty.ColumnVisible : AxisProperty.RowVisible);
				isResetted = true;
			}
			else if (prop == SheetAxisProperty.Size && worksheetAxisStorage.IsSizeSet(index))
			{
				this.worksheet.LayoutManager.ResetAxisProperty(index, orientation == SheetAxisOrientation.Horizontal ? AxisProperty.ColumnSize : AxisProperty.RowSize);
				isResetted = true;
			}
			else if (prop == SheetAxisProperty.Resizable && worksheetAxisStorage.IsResizableSet(index))
			{
				this.worksheet.LayoutManager.ResetAxisProperty(index, orientation == SheetAxisOrientation.Horizontal ? AxisProperty.ColumnResizable : AxisProperty.RowResizable);
				isResetted = true;
			}
			else if (prop == SheetAxisProperty.PageBreak && GetPageBreak(index))
			{
				SetPageBreak(index, false);
				isResetted = true;
			}
			else if (prop == SheetAxisProperty.MergePolicy && worksheetAxisStorage.IsMergePolicySet(index))
			{
				this.worksheet.LayoutManager.ResetAxisProperty(index, orientation == SheetAxisOrientation.Horizontal ? AxisProperty.ColumnMergePolicy : AxisProperty.RowMergePolicy);
				isResetted = true;
			}
			else
			{
				// Extension properties are reset on the stored record in place; a record left
				// empty is replaced by null, so the item no longer counts as having data.
				var data = this.GetAxisExtendData(index);
				if (data != null)
				{
					if (prop == SheetAxisProperty.SortIndicator && data.HasSortIndicator())
					{
						data.ResetSortIndicator();
						isResetted = true;
					}
					else if (prop == SheetAxisProperty.Tag && data.HasTag())
					{
						data.ResetTag();
						isResetted = true;
					}
					else if (prop == SheetAxisProperty.AutoFilterIndex && data.HasAutoFilterIndex())
					{
						data.ResetAutoFilterIndex();
						isResetted = true;
					}
					else if (prop == SheetAxisProperty.AutoSortIndex && data.HasAutoSortIndex())
					{
						data.ResetAutoSortIndex();
						isResetted = true;
					}

					if (isResetted && data.IsEmpty())
					{
						data = null;
					}
				}
				if (isResetted)
				{
					worksheetAxisStorage.SetExtendData(index, data);
				}
			}
			if (isResetted)
			{
				// Size and visibility resets are reported as layout updates, all others as
				// appearance updates.
				if (prop == SheetAxisProperty.Size || prop == SheetAxisProperty.Visible)
				{
					this.FireChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
				}
				else if (prop != SheetAxisProperty.Any)
				{
					this.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
				}
			}
		}

		/// <summary>
		/// Serializes the axis model to XML.
		/// </summary>
		/// <param name="w">The w.</param>
		/// <returns>a <see cref="bool"/></returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// Attributes come first, then the parent element and the axis data; count lets
			// Deserialize size a new worksheet.
			w.WriteAttributeString("ignoreCreateWorksheet", ignoreCreateWorksheet.ToString(CultureInfo.InvariantCulture));
			w.WriteAttributeString("orientation", Orientation.ToString());
			w.WriteAttributeString("count", Count.ToString(CultureInfo.InvariantCulture));

			Serializer.SerializeObject(this.Parent, "Parent", w);
			worksheetAxisStorage.SerializeAxisDatas(w);
			return true;
		}

		/// <summary>
		/// Deserializes the specified r.
		/// </summary>
		/// <param name="r">The <see cref="XmlNodeReader"/></param>
		/// <returns>a <see cref="bool"/></returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			Hashtable types = new Hashtable();
			bool read = true;
			
			// An optional defaultSize attribute sets the default entry before anything else is
			// read.
			if (r.MoveToAttribute("defaultSize"))
			{
				this.SetSize(-1, XmlConvert.ToInt32(r.Value));
			}

			// Orientation is required, and without it the method returns false. Setting it also
			// swaps storage when a worksheet already exists.
			if (r.MoveToAttribute("orientation"))
			{
				Orientation = (SheetAxisOrientation)Serializer.DeserializeEnumValue(r.Value, typeof(SheetAxisOrientation));
			}
			else
			{
				return false;
			}

			// A worksheet is built only when none exists and the flag is present and false. It has
			// one row by count columns for horizontal, or count rows by one column for vertical;
			// count is 0 when the attribute is missing.
			if (this.worksheet == null && r.MoveToAttribute("ignoreCreateWorksheet")
				&& !XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)))
			{
				int count = 0;
				if (r.MoveToAttribute("count"))
				{
					count = XmlConvert.ToInt32(r.Value);
				}

				bool isHorizontal = (orientation == SheetAxisOrientation.Horizontal);
				this.worksheet = WorksheetFactory.CreateWorksheet(isHorizontal ? 1 : count, isHorizontal ? count : 1, null, LegacyBehaviors.All);
				worksheetAxisStorage = GetAxisStorage();
			}

			// An empty element carries no items, so only the attributes apply.
			if (r.IsEmptyElement)
			{
				return true;
			}

			// Storage must exist before items are read, which requires a worksheet.
			if (this.worksheetAxisStorage == null)
			{
				worksheetAxisStorage = GetAxisStorage();
			}
			r.MoveToElement();

			while (true)
			{
				// read is false after the parent has been deserialized, because that call leaves
				// the reader on the next node and another Read would skip it.
				if (read)
				{
					if (!r.Read())
					{
						break;
					}
				}
				else
				{
					read = true;
				}
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("Parent"))
						{
							object obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel));
							if (obj != null)
							{
								this.Parent = (ISheetAxisModel)obj;
							}
							read = false;
						}
						// A non-empty Items element is entered by continuing the loop, so its Item
						// children are read next.
						if (r.Name.Equals("Items"))
						{
							if (!r.IsEmptyElement)
							{
								continue;
							}
						}
						else if (r.Name.Equals("Item"))
						{
							if (!r.IsEmptyElement)
							{
								// ReadItem stores every other setting itself, while page breaks
								// are applied here to each index in startIndex..endIndex, or to
								// startIndex alone when endIndex is -1 or less. Items 2..4 with a
								// break get breaks at 2, 3 and 4.
								ReadItem(r, out int startIndex, out int endIndex
									, out var isPageBreak);

								if (isPageBreak)
								{
									if (startIndex >= -1)
									{
										if (endIndex <= -1)
										{
											SetPageBreak(startIndex, isPageBreak);
										}
										else
										{
											for (int i = startIndex; i <= endIndex; i++)
											{
												SetPageBreak(i, isPageBreak);
											}
										}
									}
								}
							}
						}
						break;
				}
			}

			// The hidden bitmap is rebuilt once, after all items are filled.
			RegenerateAxisHiddenBitmap();

			return true;
		}

		/// <summary>
		/// Reads one Item element into locals and writes it with a single FillData call over
		/// startIndex..endIndex; -2 marks a missing index attribute. Each child holding a value is
		/// read as text, and one more Read lands on that child's end tag, so the next end tag the
		/// loop meets is the Item's own.
		/// </summary>
		internal void ReadItem(XmlNodeReader reader, out int startIndex, out int endIndex, out bool isPageBreak)
		{
			isPageBreak = false;
			startIndex = -2;
			AxisExtensionData data = null;
			endIndex = -2;
			int size = -1;
			bool? visible = null;
			bool? resizable = null;
			bool? customerSize = null;
			MergePolicy? mergePolicy = null;
			bool hasStatus = false;
			short flags = 0;
			short booleanProperties = 0;

			if (reader.MoveToAttribute("startIndex"))
			{
				startIndex = reader.ReadContentAsInt();
			}

			if (reader.MoveToAttribute("endIndex"))
			{
				endIndex = reader.ReadContentAsInt();
			}

			while (reader.Read())
			{
				bool isItemEnd = false;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Size":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									size = XmlConvert.ToInt32(reader.Value);
									reader.Read();
								}
								break;
							case "Hidden":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									visible = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
									reader.Read();
								}
								break;
							case "Resizable":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									resizable = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
									reader.Read();
								}
								break;
							case "CustomSize":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									customerSize = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
									reader.Read();
								}
								break;
							case "BooleanProperties":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									booleanProperties = (short)XmlConvert.ToInt32(reader.Value);
									reader.Read();
								}
								break;
							case "Flags":
								// A Flags element turns on the bit-based handling at the end of
								// the item, which can override Size, Hidden and Resizable values
								// read as elements.
								hasStatus = true;
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									flags = (short)XmlConvert.ToInt32(reader.Value);
									reader.Read();
								}
								break;
							case "PageBreak":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									isPageBreak = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
									reader.Read();
								}
								break;
							case "MergePolicy":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									mergePolicy = (MergePolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(MergePolicy));
									reader.Read();
								}
								break;
							case "AutoFilterIndex":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									if (data == null)
										data = new AxisExtensionData();
									data.AutoFilterIndex = Int32.Parse(reader.Value);
									reader.Read();
								}
								break;
							case "AutoSortIndex":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									if (data == null)
										data = new AxisExtensionData();
									data.AutoSortIndex = Int32.Parse(reader.Value);
									reader.Read();
								}
								break;
							case "SortIndicator":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									if (data == null)
										data = new AxisExtensionData();
									data.SortIndicator = (SortIndicator)Serializer.DeserializeEnumValue(reader.Value, typeof(SortIndicator));
									reader.Read();
								}
								break;
							case "Tag":
								// Deserializing the tag may consume input up to the Item end tag;
								// when it does, the item is finished here, because the next Read
								// would move past that tag.
								object tagValue = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
								if (tagValue != null)
								{
									if (data == null)
										data = new AxisExtensionData();
									data.Tag = tagValue;
								}
								if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Item")
								{
									isItemEnd = true;
								}
								break;
							// Unknown non-empty children are skipped whole, so their end tags do
							// not end the item early.
							default:
								if (!reader.IsEmptyElement)
								{
									GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
								}
								break;
						}
						break;
					case XmlNodeType.EndElement:
						isItemEnd = true;
						break;
				}

				if (isItemEnd)
				{
					// With Flags, bit 0x1 clear drops the size to -1, and bit 0x8 of
					// booleanProperties sets custom size. Bit 0x2 makes visibility come from bit
					// 0x10, and bit 0x2000 makes resizability come from bit 0x20. Flags 0x2 with
					// properties 0x10 gives visible true.
					if (hasStatus)
					{
						if ((flags & 0x1) == 0)
						{
							size = -1;
						}
						if ((booleanProperties & 0x8) > 0)
						{
							customerSize = true;
						}
						if ((flags & 0x2) > 0)
						{
							if ((booleanProperties & 0x10) > 0)
							{
								visible = true;
							}
							else
							{
								visible = false;
							}
						}
						if ((flags & 0x2000) > 0)
						{
							if ((booleanProperties & 0x20) > 0)
							{
								resizable = true;
							}
							else
							{
								resizable = false;
							}
						}
					}
					// A merge policy in extension data overrides one read as an element, and the
					// value is converted to the library's enum through byte and then int.
					if (data != null && data.HasMergePolicy())
					{
						mergePolicy = data.MergePolicy;
					}
					GrapeCity.Spreadsheet.MergePolicy? mp = null;
					if (mergePolicy.HasValue)
					{
						mp = (GrapeCity.Spreadsheet.MergePolicy)(int)(byte)mergePolicy.Value;
					}
					if (worksheetAxisStorage == null)
					{
						worksheetAxisStorage = GetAxisStorage();
					}
					// Missing values default to visible, resizable and not custom-sized.
					worksheetAxisStorage.FillData(startIndex, endIndex, size, visible ?? true, resizable ?? true, customerSize ?? false, mp
						, data);
					return;
				}
			}
		}

		/// <summary>
		/// Combines the storage's next item that has a setting with the next page break, taking the
		/// smaller when both exist; -1 means none. The page-break search starts at 0 for negative
		/// indexes.
		/// </summary>
		public override int NextNonEmptyIndex(int index)
		{
			int nextIndex = -1;
			nextIndex = worksheetAxisStorage.NextNonEmptyIndex(index);

			PageBreaks pg = orientation == SheetAxisOrientation.Horizontal ? this.worksheet.LayoutManager.ColumnBreaks : this.worksheet.LayoutManager.RowBreaks;
			int nextPBIndex = pg.NextNonEmptyPageBreak(index < 0 ? 0 : index);
			if (nextIndex == -1)
			{
				nextIndex = nextPBIndex;
			}
			else if (nextPBIndex != -1)
			{
				nextIndex = Math.Min(nextIndex, nextPBIndex);
			}

			// No further search is needed without a parent, with one of the sheet-level parents,
			// or when the result is the item right after index (or 0 when starting from -1), since
			// nothing can lie in between.
			if (this.parent == null || this.parent is SheetView.RowAxisModel2 || this.parent is SheetView.ColumnAxisModel2
				|| this.parent is SheetView.ColumnHeaderRowAxisParent || parent is SheetView.ColumnFooterRowAxisParent || parent is SheetView.RowHeaderColumnAxisParent
				|| ((nextIndex == 0 && index <= -1) || (nextIndex - index) == 1))
			{
				return nextIndex;
			}

			// An optimized parent reports its own next index. The smaller index wins when both are
			// found; otherwise Max picks the one found over -1. Own 7 with parent 3 gives 3, and
			// own 7 with parent -1 gives 7.
			if (this.parent is IOptimizedSheetAxisModelSupport4)
			{
				var parentModel = this.parent as IOptimizedSheetAxisModelSupport4;
				int parentNextIndex = parentModel.NextNonEmptyIndex(index);
				if (nextIndex < 0 || parentNextIndex < 0)
				{
					return Math.Max(nextIndex, parentNextIndex);
				}
				else
				{
					return Math.Min(nextIndex, parentNextIndex);
				}
			}
			else if (!this.parent.IsEmpty())
			{
				// Otherwise the parent is probed item by item from index+1 up to this model's
				// result, or up to Count when there is none, and the first item with any setting
				// is returned.
				int startIndex = Math.Max(0, index + 1);
				int endIndex = nextIndex > -1 ? nextIndex : Count;
				for (int i = startIndex; i < endIndex; i++)
				{
					if (this.parent.IsPropertySet(i, SheetAxisProperty.Any))
					{
						return i;
					}
				}
			}

			return nextIndex;
		}
		/// <summary>
		/// Runs after the whole object graph has been deserialized. It refetches storage, lets the
		/// storage transfer page-break and resizable data for this orientation, applies the page
		/// breaks staged by the constructor and rebuilds the hidden bitmap. Without a worksheet it
		/// does nothing.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			if (this.worksheet != null)
			{
				worksheetAxisStorage = GetAxisStorage();
				worksheetAxisStorage.TransferPageBreakResizable(orientation == SheetAxisOrientation.Vertical);
				if (_rowPageBreaks != null || _colPageBreaks != null)
				{
					SetPageBreakData(_rowPageBreaks, _colPageBreaks);
				}
				RegenerateAxisHiddenBitmap();
			}
		}

		/// <summary>
		/// Decodes the lists written by SerializePageBreak: a non-negative entry is a Vertical
		/// break at that index, and a negative entry sets None at its complement. Each non-empty
		/// list first clears the existing breaks of its axis; a null or empty list leaves them as
		/// they are.
		/// </summary>
		private void SetPageBreakData(int[] rpbList, int[] cpbList)
		{
			int count;
			if (rpbList != null)
			{
				if ((count = rpbList.Length) > 0)
				{
					PageBreaks colBreaks = worksheet.LayoutManager.RowBreaks;
					colBreaks.Clear();
					for (int i = 0; i < count; i++)
					{
						if (rpbList[i] >= 0)
						{
							colBreaks.SetBreak(rpbList[i], PageBreak.Vertical);
						}
						else
						{
							colBreaks.SetBreak(~rpbList[i], PageBreak.None);
						}
					}
				}
			}

			if (cpbList != null)
			{
				if ((count = cpbList.Length) > 0)
				{
					PageBreaks rowBreaks = worksheet.LayoutManager.ColumnBreaks;
					rowBreaks.Clear();
					for (int i = 0; i < count; i++)
					{
						if (cpbList[i] >= 0)
						{
							rowBreaks.SetBreak(cpbList[i], PageBreak.Vertical);
						}
						else
						{
							rowBreaks.SetBreak(~cpbList[i], PageBreak.None);
						}
					}
				}
			}
		}

		/// <summary>
		/// When the parent's layout changes, items without their own hidden setting copy the
		/// parent's visibility into the hidden bitmap and are marked dirty in the layout manager
		/// before the base handler runs. For e.Index 3 and e.Count 2, items 3 and 4 are checked.
		/// </summary>
		internal override void parent_Changed(object sender, SheetAxisModelEventArgs e)
		{
			if (e.Type == SheetAxisModelEventType.LayoutItemsUpdated)
			{
				for (int i = e.Index, to = e.Index + e.Count - 1; i <= to; i++)
				{
					if (!worksheetAxisStorage.IsHiddenSet(i))
					{
						worksheetAxisStorage.UpdateHiddenBitmap(i, !parent.GetVisible(i));
						var layoutManager = (SpreadWinLayoutManager)worksheet.LayoutManager;
						if (orientation == SheetAxisOrientation.Horizontal)
						{
							layoutManager.MarkColumnRangeDirty(i, i);
						}
						else
						{
							layoutManager.MarkRowRangeDirty(i, i);
						}
					}
				}
			}

			base.parent_Changed(sender, e);
		}

		private void RegenerateAxisHiddenBitmap()
		{
			var storage = this.worksheetAxisStorage as SpreadWorksheetAxisStorage;
			storage.RegenerateAxisHiddenBitmap();
		}

		internal bool HasCustomSize(int index)
		{
			return this.worksheetAxisStorage.HasCustomSize(index);
		}
	}
}
