/*
 * Connects a spreadsheet row or column axis model to the layout storage of a worksheet, so that
 * sizes, visibility, resizability, merge policy, page breaks and per-item extension data (tag,
 * sort indicator, auto-filter and auto-sort indexes) are kept in the worksheet's layout manager
 * and not in the model's own arrays. Getters resolve each value in a fixed order: the item's own
 * setting, then the axis default at index -1, then the parent model, then the storage default.
 * Setters write to the layout manager or storage and raise change events through the base model.
 * Binary and XML serialization can rebuild a worksheet. Axis data read before a worksheet exists
 * is held in fields until one is attached.
 */
namespace FarPoint.Win.Spread.Model
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// Axis model whose per-item state lives in the worksheet's row or column axis storage. The
    /// storage is picked by orientation and must be rebound whenever the worksheet or the
    /// orientation changes. It also implements the optimized-support interfaces, so callers can ask
    /// the storage directly for visible counts and for the next non-empty index.
    /// </summary>
    [Serializable]
    internal class WorksheetAxisModel : DefaultSheetAxisModel, IMovable, IOptimizedSheetAxisModelSupport3, IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport, IOptimizedSheetAxisModelSupport4, IDeserializationCallback
    {
        /// <summary>
        /// Worksheet that owns the layout manager. Count casts it to SpreadWorksheetAdapter, so any
        /// worksheet used with this model must be of that type.
        /// </summary>
        internal Worksheet worksheet;
        /// <summary>
        /// Row or column axis storage of the current worksheet. Nearly every getter and setter
        /// reads it, so it must always match the current worksheet and orientation.
        /// </summary>
        protected SpreadWorksheetAxisStorage worksheetAxisStorage;
        /// <summary>
        /// When false, deserialization builds a fresh sized worksheet for this axis.
        /// GetObjectDataInternal resets it to false after writing it, so it only applies to the
        /// next serialization.
        /// </summary>
        internal bool ignoreCreateWorksheet;
        /// <summary>
        /// Axis data read during binary deserialization, held here until a worksheet exists. It is
        /// then handed to SetAxisDatas, and these fields are cleared.
        /// </summary>
        private int[] startIndexes;
        private int[] endIndexes;
        private object axisDatas;
        /// <summary>
        /// Encoded page breaks read during binary deserialization and applied in OnDeserialization.
        /// A non-negative entry is a manual break at that index. A negative entry is the bitwise
        /// complement of an index with no manual break.
        /// </summary>
        private int[] _rowPageBreaks;
        private int[] _colPageBreaks;

        internal WorksheetAxisModel()
        {
        }

        /// <summary>
        /// Picks the layout manager's RowAxis for a vertical axis and ColumnAxis otherwise. The
        /// cast requires the layout manager to be a SpreadWinLayoutManager.
        /// </summary>
        private SpreadWorksheetAxisStorage GetAxisStorage()
        {
            return ((base.orientation == SheetAxisOrientation.Vertical) ? ((SpreadWinLayoutManager) this.worksheet.LayoutManager).RowAxis : ((SpreadWinLayoutManager) this.worksheet.LayoutManager).ColumnAxis);
        }

        /// <summary>
        /// Builds a model over the given worksheet, or over a factory-made worksheet when none is
        /// passed, and binds the storage that matches the orientation. Orientation must be assigned
        /// before GetAxisStorage runs, because it decides which axis is bound.
        /// </summary>
        internal WorksheetAxisModel(SheetAxisOrientation orientation, ISheetAxisModel parent, Worksheet worksheet)
        {
            this.parentModel = parent;
            base.orientation = orientation;
            if (worksheet != null)
            {
                this.worksheet = worksheet;
            }
            else
            {
                this.worksheet = WorksheetFactory.CreateWorksheet(null);
            }
            this.worksheetAxisStorage = this.GetAxisStorage();
        }

        /// <summary>
        /// Rebinds the model to another worksheet. With needCopyCurrentInfo set and storage already
        /// bound, the current settings are copied into the new worksheet's axis storage first.
        /// Otherwise the new storage is used as it is. Axis data waiting from deserialization is
        /// applied once and then dropped.
        /// </summary>
        internal virtual void ChangeWorksheet(Worksheet worksheet, bool needCopyCurrentInfo = false)
        {
            this.worksheet = worksheet;
            if ((this.worksheetAxisStorage != null) && needCopyCurrentInfo)
            {
                SpreadWorksheetAxisStorage target = this.GetAxisStorage();
                this.worksheetAxisStorage.CopyTo(target);
                this.worksheetAxisStorage = target;
            }
            else
            {
                this.worksheetAxisStorage = this.GetAxisStorage();
            }
            if (this.axisDatas != null)
            {
                this.worksheetAxisStorage.SetAxisDatas(this.startIndexes, this.endIndexes, this.axisDatas);
                this.startIndexes = this.endIndexes = null;
                this.axisDatas = null;
            }
        }

        /// <summary>
        /// Copies all axis storage settings from another model, then copies only the page breaks of
        /// this model's orientation: column breaks for a horizontal axis, row breaks for a vertical
        /// one.
        /// </summary>
        internal void CopyFrom(WorksheetAxisModel sourceModel)
        {
            sourceModel.worksheetAxisStorage.CopyTo(this.worksheetAxisStorage);
            if (base.orientation == SheetAxisOrientation.Horizontal)
            {
                this.CopyPageBreaks(sourceModel.worksheet.LayoutManager.ColumnBreaks, this.worksheet.LayoutManager.ColumnBreaks);
            }
            else
            {
                this.CopyPageBreaks(sourceModel.worksheet.LayoutManager.RowBreaks, this.worksheet.LayoutManager.RowBreaks);
            }
        }

        /// <summary>
        /// Replaces the target's breaks with those of the source. It walks them with NextBreak from
        /// -1 until the returned id is negative or reaches int.MaxValue. Every break copied is set
        /// as Manual, whatever its attribute in the source. When source and target are the same
        /// object nothing happens, so the breaks are not cleared away.
        /// </summary>
        private void CopyPageBreaks(PageBreaks source, PageBreaks target)
        {
            if (source != target)
            {
                target.Clear();
                if (source.Count > 0)
                {
                    int idx;
                    int breakId = source.NextBreak(-1, out idx);
                    if (breakId < 0x7fffffff)
                    {
                        do
                        {
                            target.SetBreak(idx, PageBreak.Manual);
                            breakId = source.NextBreak(breakId, out idx);
                        }
                        while ((breakId >= 0) && (breakId < 0x7fffffff));
                    }
                }
            }
        }

        /// <summary>
        /// Binary deserialization constructor. Entries are matched by name in the order they are
        /// enumerated. The ignoreCreateWorksheet entry uses the count and orientation already read,
        /// which holds because GetObjectDataInternal writes those two first.
        /// </summary>
        protected WorksheetAxisModel(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            int count = 0;
            while (enumerator.MoveNext())
            {
                SerializationEntry current = enumerator.Current;
                switch (current.Name)
                {
                    case "parent":
                        this.parentModel = (ISheetAxisModel) current.Value;
                        break;

                    case "count":
                        count = (int) current.Value;
                        break;

                    case "orientation":
                        base.orientation = (SheetAxisOrientation) current.Value;
                        break;

                    case "startIndexes":
                        this.startIndexes = (int[]) current.Value;
                        break;

                    case "endIndexes":
                        this.endIndexes = (int[]) current.Value;
                        break;

                    case "axisDatas":
                        this.axisDatas = current.Value;
                        break;

                    // A false flag builds a worksheet sized from count along this axis and 1 along
                    // the other, swapped by orientation, then binds its storage. A true flag
                    // leaves the worksheet null until ChangeWorksheet supplies one.
                    case "ignoreCreateWorksheet":
                        if (!(bool) current.Value)
                        {
                            bool isHorizontal = base.orientation == SheetAxisOrientation.Horizontal;
                            this.worksheet = WorksheetFactory.CreateSizedWorksheet(isHorizontal ? count : 1, isHorizontal ? 1 : count, null, LegacyBehaviors.All);
                            this.worksheetAxisStorage = this.GetAxisStorage();
                        }
                        break;

                    case "rowPageBreaks":
                        this._rowPageBreaks = (int[]) current.Value;
                        break;

                    case "colPageBreaks":
                        this._colPageBreaks = (int[]) current.Value;
                        break;
                }
            }
            // Axis data can be applied here only when this constructor created a worksheet.
            // Otherwise it stays in the fields for ChangeWorksheet.
            if ((this.worksheet != null) && (this.axisDatas != null))
            {
                this.worksheetAxisStorage.SetAxisDatas(this.startIndexes, this.endIndexes, this.axisDatas);
                this.startIndexes = this.endIndexes = null;
                this.axisDatas = null;
            }
        }

        /// <summary>
        /// Pushes a legacy model's per-item AxisInfo2 entries into the worksheet. Only non-null
        /// entries below Count are visited. The default info is applied last, at index -1.
        /// </summary>
        private void CopyExtendDataToWorksheet(SparseArray2 individualInfo, AxisInfo2 defaultInfo)
        {
            AxisInfo2 item = null;
            int idx = -1;
            int count = this.Count;
            // GetNextNonNull returns a negative index when no entries remain, which ends the loop.
            // Entries at or beyond this axis's Count are skipped.
            while (((idx = individualInfo.GetNextNonNull(idx)) >= 0) && (idx < count))
            {
                item = (AxisInfo2) individualInfo[idx];
                this.SetAxisInfoToSC(item, idx);
            }
            if (defaultInfo != null)
            {
                this.SetAxisInfoToSC(defaultInfo, -1);
            }
        }

        /// <summary>
        /// Builds an extension object holding only the properties the AxisInfo2 marks as set. It
        /// returns null for null or default info, so nothing is stored for such items. The merge
        /// policy is converted between the two enums by its byte value.
        /// </summary>
        private SheetAxisExtension ConvertAxisInfoToExtendData(AxisInfo2 info)
        {
            if ((info != null) && !info.IsDefault())
            {
                SheetAxisExtension data = new SheetAxisExtension();
                if (info.HasTag())
                {
                    data.Tag = info.Tag;
                }
                if (info.HasSortIndicator())
                {
                    data.SortIndicator = info.SortIndicator;
                }
                if (info.HasAutoFilterIndex())
                {
                    data.AutoFilterIndex = info.AutoFilterIndex;
                }
                if (info.HasMergePolicy())
                {
                    data.MergePolicy = (MergePolicy) ((byte) info.MergePolicy);
                }
                if (info.HasAutoSortIndex())
                {
                    data.AutoSortIndex = info.AutoSortIndex;
                }
                return data;
            }
            return null;
        }

        /// <summary>
        /// Applies one AxisInfo2 to the worksheet. Visibility and size are written only when set,
        /// and the size goes through SetSizeInternal with events suppressed. The extension data is
        /// always written, as null when the info is default, and so is the page break.
        /// </summary>
        private void SetAxisInfoToSC(AxisInfo2 info, int index)
        {
            if ((info != null) && !info.IsDefault())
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
            this.worksheetAxisStorage.SetExtendData(index, (SpreadWinAxisExtendData) this.ConvertAxisInfoToExtendData(info));
            this.SetPageBreak(index, info.PageBreak);
        }

        /// <summary>
        /// Takes over the settings of a plain DefaultSheetAxisModel. The type test passes only when
        /// the runtime type is exactly DefaultSheetAxisModel, so derived models such as this class
        /// return false and nothing changes. The current settings are cleared before the count
        /// check, and a count mismatch then throws unless ignoreCheckCount is set.
        /// </summary>
        internal bool AttachModel(ISheetAxisModel targetModel, bool ignoreCheckCount = false)
        {
            DefaultSheetAxisModel model = targetModel as DefaultSheetAxisModel;
            if ((model != null) && model.GetType().IsAssignableFrom(typeof(DefaultSheetAxisModel)))
            {
                this.worksheetAxisStorage.Clear(0, this.Count);
                if ((model.Count != this.Count) && !ignoreCheckCount)
                {
                    // The message is formatted with the axis kind and this model's Count.
                    string str = SpreadResources.Strings.GetString("RalraNo.InvalidAxisSize");
                    if (base.orientation == SheetAxisOrientation.Horizontal)
                    {
                        str = string.Format(str, "Column", this.Count);
                    }
                    else
                    {
                        str = string.Format(str, "Row", this.Count);
                    }
                    throw new ArgumentException(str);
                }
                this.parentModel = model.Parent;
                base.orientation = model.Orientation;
                this.CopyExtendDataToWorksheet(model.individualInfo, model.defaultInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the entries in the order the deserialization constructor depends on: parent,
        /// count and orientation come before ignoreCreateWorksheet. The storage then adds its own
        /// axis data, and page breaks are written last.
        /// </summary>
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("parent", this.parentModel);
            info.AddValue("count", this.Count);
            info.AddValue("orientation", base.orientation);
            info.AddValue("ignoreCreateWorksheet", this.ignoreCreateWorksheet);
            this.worksheetAxisStorage.SerializeAxisDatas(info);
            this.SerializePageBreak(info);
            this.ignoreCreateWorksheet = false;
        }

        /// <summary>
        /// Writes row and column breaks whatever this axis's orientation, each only when it has
        /// any. A manual break is stored as its id and any other break as ~id. For example, a
        /// non-manual break at 5 is stored as -6 and decoded back to 5 by SetPageBreakData.
        /// </summary>
        private void SerializePageBreak(SerializationInfo info)
        {
            int count;
            PageBreaks rowBreaks = this.worksheet.LayoutManager.RowBreaks;
            if ((count = rowBreaks.Count) > 0)
            {
                List<int> list = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    Break item = rowBreaks[i];
                    list.Add((item.Attributes == PageBreak.Manual) ? item.Id : ~item.Id);
                }
                info.AddValue("rowPageBreaks", list.ToArray());
            }
            PageBreaks columnBreaks = this.worksheet.LayoutManager.ColumnBreaks;
            if ((count = columnBreaks.Count) > 0)
            {
                List<int> list2 = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    Break item = columnBreaks[i];
                    list2.Add((item.Attributes == PageBreak.Manual) ? item.Id : ~item.Id);
                }
                info.AddValue("colPageBreaks", list2.ToArray());
            }
        }

        /// <summary>
        /// A model with a parent never counts as empty. Otherwise it is empty only when the storage
        /// has no settings and there are no page breaks on this axis.
        /// </summary>
        public override bool IsEmpty()
        {
            if (this.parentModel != null)
            {
                return false;
            }
            bool hasBreaks = (base.orientation == SheetAxisOrientation.Horizontal) ? (this.worksheet.LayoutManager.ColumnBreaks.Count > 0) : (this.worksheet.LayoutManager.RowBreaks.Count > 0);
            return (!hasBreaks && this.worksheetAxisStorage.IsEmpty());
        }

        /// <summary>
        /// Changing the orientation rebinds the storage to the other axis of the same worksheet.
        /// Before a worksheet exists, only the field changes.
        /// </summary>
        public override SheetAxisOrientation Orientation
        {
            get
            {
                return base.orientation;
            }
            internal set
            {
                if (base.orientation != value)
                {
                    base.orientation = value;
                    if (this.worksheet != null)
                    {
                        this.worksheetAxisStorage = this.GetAxisStorage();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a size in this order: the item's own size, then the stored default at -1, then
        /// the parent's size, then the storage default. For example, with no size on item 4, a
        /// default of 20 stored at -1 and a parent present, the result is 20 and the parent is not
        /// asked.
        /// </summary>
        public override int GetSize(int index)
        {
            if (this.worksheetAxisStorage.IsSizeSet(index))
            {
                return this.worksheetAxisStorage.GetSize(index);
            }
            if ((index != -1) && this.worksheetAxisStorage.IsSizeSet(-1))
            {
                return this.worksheetAxisStorage.GetSize(-1);
            }
            if (this.parentModel != null)
            {
                return this.parentModel.GetSize(index);
            }
            return this.worksheetAxisStorage.GetSize(-1);
        }

        /// <summary>
        /// Plain size set, with no visibility update and no auto-size handling.
        /// </summary>
        internal override void SetSizeInternal(int index, int value, bool ignoreEvent)
        {
            this.SetSizeInternal(index, value, ignoreEvent, false, false);
        }

        /// <summary>
        /// Sets the size of an item, or of the default when index is -1. Indexes outside
        /// -1..Count-1 are ignored silently. A negative value throws, but only after the check that
        /// the size actually changes. With ignoreEvent set, no Changing event is raised, and the
        /// Changed event reports an old size of 0 and old visibility false. With updateVisible set,
        /// a size of 0 hides the item and any other size shows it.
        /// </summary>
        internal void SetSizeInternal(int index, int value, bool ignoreEvent, bool updateVisible, bool isAutoSize=false)
        {
            if ((index >= -1) && (index < this.Count))
            {
                // Start from the inherited size. If the item has its own size, the condition below
                // replaces oldValue with that stored size. The update runs when the item has no
                // size yet or the new size differs.
                int oldValue = (this.parentModel != null) ? this.parentModel.GetSize(index) : this.worksheetAxisStorage.GetSize(-1);
                if (!this.worksheetAxisStorage.IsSizeSet(index) || ((oldValue = this.worksheetAxisStorage.GetSize(index)) != value))
                {
                    int eventOldSize;
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    bool oldVisible = !ignoreEvent && this.GetVisible(index);
                    bool visible = oldVisible;
                    if (ignoreEvent)
                    {
                        eventOldSize = 0;
                    }
                    else
                    {
                        eventOldSize = oldValue;
                    }
                    if (!ignoreEvent)
                    {
                        base.FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, oldValue, value, oldVisible, oldVisible);
                    }
                    // Auto-sized columns are written straight into the storage, while auto-sized
                    // rows go through the layout manager.
                    if (isAutoSize)
                    {
                        if (base.orientation == SheetAxisOrientation.Horizontal)
                        {
                            worksheetAxisStorage.SetAutoSize(index, value);
                        } else
                        {
                            worksheet.LayoutManager.SetAutoRowHeight(index, value);
                        }
                    } else if (base.orientation == SheetAxisOrientation.Horizontal)
                    {
                        this.worksheet.LayoutManager.SetColumnWidth(index, value);
                    }
                    else
                    {
                        this.worksheet.LayoutManager.SetRowHeight(index, value);
                    }
                    if (updateVisible)
                    {
                        // Visibility is not updated while the active or current sheet view is
                        // initializing. When the worksheet is neither adapter type, no view is
                        // found and the update goes ahead.
                        SheetView sheetView = null;
                        SpreadWorksheetAdapter adapter = this.worksheet as SpreadWorksheetAdapter;
                        if (adapter != null)
                        {
                            sheetView = adapter.ActiveView;
                        }
                        else
                        {
                            SubWorksheetAdapter subAdapter = this.worksheet as SubWorksheetAdapter;
                            if (subAdapter != null)
                            {
                                sheetView = subAdapter.CurrentSheetView;
                            }
                        }
                        bool initializing = (sheetView != null) ? sheetView.isInitializing : false;
                        if (!initializing)
                        {
                            if (value == 0)
                            {
                                this.SetVisibleInternal(index, false);
                                visible = false;
                            }
                            else
                            {
                                this.SetVisibleInternal(index, true);
                                visible = true;
                            }
                        }
                    }
                    // Changed is raised even when ignoreEvent suppressed Changing, so listeners
                    // always see the final size and visibility.
                    base.OnChanged(new SheetAxisModelSizeVisibilityEventArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, eventOldSize, value, oldVisible, visible));
                }
            }
        }

        /// <summary>
        /// Resolves visibility in the same order as GetSize, but reads the stored hidden flag and
        /// inverts it.
        /// </summary>
        public override bool GetVisible(int index)
        {
            if (this.worksheetAxisStorage.IsHiddenSet(index))
            {
                return !this.worksheetAxisStorage.GetHidden(index);
            }
            if ((index != -1) && this.worksheetAxisStorage.IsHiddenSet(-1))
            {
                return !this.worksheetAxisStorage.GetHidden(-1);
            }
            if (this.parentModel != null)
            {
                return this.parentModel.GetVisible(index);
            }
            return !this.worksheetAxisStorage.GetHidden(-1);
        }

        /// <summary>
        /// Asks the storage for the next visible index and maps any result at or past Count to -1.
        /// </summary>
        public override int NextRowVisible(int index)
        {
            index = this.worksheetAxisStorage.NextVisibleIndex(index);
            if (index >= this.Count)
            {
                return -1;
            }
            return index;
        }

        /// <summary>
        /// Starts the count at totalCount when the default is visible, or at 0 when hidden. The
        /// storage then adjusts it through the ref parameter for items whose own setting differs
        /// from the default.
        /// </summary>
        int IOptimizedSheetAxisModelSupport.GetVisibleCount(int totalCount)
        {
            bool defaultVisible = this.GetVisible(-1);
            int visibleCount = defaultVisible ? totalCount : 0;
            return this.worksheetAxisStorage.GetVisibleCount(defaultVisible, ref visibleCount);
        }

        /// <summary>
        /// Intentionally empty: the storage keeps itself current, so there is nothing to mark
        /// dirty.
        /// </summary>
        void IOptimizedSheetAxisModelSupport2.SetDirty()
        {
        }

        /// <summary>
        /// Hides or shows an item, or the default at -1. Indexes out of range are ignored. The
        /// write happens when the value changes, or when the item has no hidden flag of its own but
        /// is not visible through layout. The latter pins an explicit setting even if the value
        /// matches. The size is unchanged, so the events carry it as both old and new size.
        /// </summary>
        public override void SetVisible(int index, bool value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                bool oldVisible = (index != -1) ? this.worksheetAxisStorage.GetLayoutVisibleInternal(index) : !this.worksheetAxisStorage.GetHidden(-1);
                bool hiddenSet = this.worksheetAxisStorage.IsHiddenSet(index);
                if ((!hiddenSet && !oldVisible) || (oldVisible != value))
                {
                    int size = this.worksheetAxisStorage.GetSize(index);
                    base.FireChanging(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, size, size, oldVisible, value);
                    if (base.orientation == SheetAxisOrientation.Horizontal)
                    {
                        this.worksheet.LayoutManager.SetColumnHidden(index, !value);
                    }
                    else
                    {
                        this.worksheet.LayoutManager.SetRowHidden(index, !value);
                    }
                    base.OnChanged(new SheetAxisModelSizeVisibilityEventArgs(index, 1, SheetAxisModelEventType.LayoutItemsUpdated, size, size, oldVisible, value));
                }
            }
        }

        /// <summary>
        /// Writes the hidden flag directly, with no range check and no events. SetSizeInternal uses
        /// it inside its own event pair.
        /// </summary>
        internal void SetVisibleInternal(int index, bool visible)
        {
            if (base.orientation == SheetAxisOrientation.Horizontal)
            {
                this.worksheet.LayoutManager.SetColumnHidden(index, !visible);
            }
            else
            {
                this.worksheet.LayoutManager.SetRowHidden(index, !visible);
            }
        }

        /// <summary>
        /// Returns a fresh extension object merged from the item's current data. The Set methods
        /// change this copy, not the instance held by storage, and store it back only when
        /// something changed.
        /// </summary>
        private SheetAxisExtension CreateAxisExtendData(int index)
        {
            SheetAxisExtension data = this.GetAxisExtendData(index);
            SheetAxisExtension data2 = new SheetAxisExtension();
            data2.MergeFrom(data);
            return data2;
        }

        private SheetAxisExtension GetAxisExtendData(int index)
        {
            return (this.worksheetAxisStorage.GetExtendData(index) as SheetAxisExtension);
        }

        internal Worksheet Worksheet
        {
            get
            {
                return this.worksheet;
            }
        }

        /// <summary>
        /// Reads the row or column count from the adapter's active view. This requires the
        /// worksheet to be a SpreadWorksheetAdapter.
        /// </summary>
        public override int Count
        {
            get
            {
                if (base.orientation == SheetAxisOrientation.Vertical)
                {
                    return ((SpreadWorksheetAdapter) this.worksheet).ActiveView.RowCount;
                }
                return ((SpreadWorksheetAdapter) this.worksheet).ActiveView.ColumnCount;
            }
        }

        /// <summary>
        /// Same order as GetSize: the item's own flag, then the default at -1, then the parent,
        /// then the storage default.
        /// </summary>
        public override bool GetResizable(int index)
        {
            if (this.worksheetAxisStorage.IsResizableSet(index))
            {
                return this.worksheetAxisStorage.GetResizable(index);
            }
            if ((index != -1) && this.worksheetAxisStorage.IsResizableSet(-1))
            {
                return this.worksheetAxisStorage.GetResizable(-1);
            }
            if (this.parentModel != null)
            {
                return this.parentModel.GetResizable(index);
            }
            return this.worksheetAxisStorage.GetResizable(-1);
        }

        /// <summary>
        /// When the item has no flag of its own it counts as true, but the first set writes the
        /// value even if it is true. This is so IsPropertySet then reports it as set.
        /// </summary>
        public override void SetResizable(int index, bool value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                bool resizableSet = this.worksheetAxisStorage.IsResizableSet(index);
                bool resizable = resizableSet ? this.worksheetAxisStorage.GetResizable(index) : true;
                if (!resizableSet || (resizable != value))
                {
                    this.worksheetAxisStorage.SetResizable(index, value);
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Only a Manual break counts. Any other break attribute reads as false.
        /// </summary>
        public override bool GetPageBreak(int index)
        {
            if (base.orientation == SheetAxisOrientation.Horizontal)
            {
                return (this.worksheet.LayoutManager.ColumnBreaks.GetBreak(index) == PageBreak.Manual);
            }
            return (this.worksheet.LayoutManager.RowBreaks.GetBreak(index) == PageBreak.Manual);
        }

        /// <summary>
        /// Writes Manual or None for an item in -1..Count-1. An event is raised only when the value
        /// moves from Manual to off or from None to on. Any other old attribute is overwritten with
        /// no event.
        /// </summary>
        public override void SetPageBreak(int index, bool value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                PageBreak oldBreak;
                if (base.orientation == SheetAxisOrientation.Horizontal)
                {
                    oldBreak = this.worksheet.LayoutManager.ColumnBreaks.GetBreak(index);
                    this.worksheet.LayoutManager.ColumnBreaks.SetBreak(index, value ? PageBreak.Manual : PageBreak.None);
                }
                else
                {
                    oldBreak = this.worksheet.LayoutManager.RowBreaks.GetBreak(index);
                    this.worksheet.LayoutManager.RowBreaks.SetBreak(index, value ? PageBreak.Manual : PageBreak.None);
                }
                if (((oldBreak == PageBreak.Manual) && !value) || ((oldBreak == PageBreak.None) && value))
                {
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Reads the policy from the layout manager on this model's axis. There is no fallback to
        /// the parent, unlike the size and visibility getters.
        /// </summary>
        public override MergePolicy GetMergePolicy(int index)
        {
            if (base.orientation == SheetAxisOrientation.Horizontal)
            {
                return this.worksheet.LayoutManager.GetColumnMergePolicy(index);
            }
            return this.worksheet.LayoutManager.GetRowMergePolicy(index);
        }

        /// <summary>
        /// Writes when the item has no policy of its own or the resolved policy differs. The enum
        /// is converted to the layout manager's MergePolicy by byte value, so the two enums must
        /// keep matching numeric values.
        /// </summary>
        public override void SetMergePolicy(int index, MergePolicy value)
        {
            if (((index >= -1) && (index < this.Count)) && (this.worksheet.LayoutManager != null))
            {
                if (!this.worksheetAxisStorage.IsMergePolicySet(index) || (this.GetMergePolicy(index) != value))
                {
                    if (base.orientation == SheetAxisOrientation.Horizontal)
                    {
                        this.worksheet.LayoutManager.SetColumnMergePolicy(index, (GrapeCity.Spreadsheet.MergePolicy) ((byte) value));
                    }
                    else
                    {
                        this.worksheet.LayoutManager.SetRowMergePolicy(index, (GrapeCity.Spreadsheet.MergePolicy) ((byte) value));
                    }
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Resolves the tag from the item's extension data, then the default at -1, then the
        /// parent. When there is no parent, it falls back to whatever Tag the default extension
        /// holds, or null when there is none.
        /// </summary>
        public override object GetTag(int index)
        {
            SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
            if ((axisExtendData != null) && axisExtendData.HasTag())
            {
                return axisExtendData.Tag;
            }
            if (index != -1)
            {
                axisExtendData = this.GetAxisExtendData(-1);
                if ((axisExtendData != null) && axisExtendData.HasTag())
                {
                    return axisExtendData.Tag;
                }
            }
            if (this.parentModel != null)
            {
                return this.parentModel.GetTag(index);
            }
            // Here axisExtendData is still the item's own data, which has no tag set, so its unset
            // Tag value is returned.
            if (index == -1)
            {
                if (axisExtendData != null)
                {
                    return axisExtendData.Tag;
                }
                return null;
            }
            SheetAxisExtension defaultData = this.GetAxisExtendData(-1);
            if (defaultData == null)
            {
                return null;
            }
            return defaultData.Tag;
        }

        /// <summary>
        /// A change is detected by reference equality, because tag and value are compared as
        /// objects. An equal but separate boxed value is therefore stored again and raises an
        /// event.
        /// </summary>
        public override void SetTag(int index, object value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                SheetAxisExtension target = this.CreateAxisExtendData(index);
                object tag = target.Tag;
                if (!target.HasTag() || (tag != value))
                {
                    target.Tag = value;
                    this.worksheetAxisStorage.SetExtendData(index, target);
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Same lookup order as GetTag. When nothing is found at all, the result is
        /// SortIndicator.None.
        /// </summary>
        public override SortIndicator GetSortIndicator(int index)
        {
            SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
            if ((axisExtendData != null) && axisExtendData.IsSortIndicatorSet())
            {
                return axisExtendData.SortIndicator;
            }
            if (index != -1)
            {
                axisExtendData = this.GetAxisExtendData(-1);
                if ((axisExtendData != null) && axisExtendData.IsSortIndicatorSet())
                {
                    return axisExtendData.SortIndicator;
                }
            }
            if (this.parentModel != null)
            {
                return this.parentModel.GetSortIndicator(index);
            }
            if (index == -1)
            {
                if (axisExtendData != null)
                {
                    return axisExtendData.SortIndicator;
                }
                return SortIndicator.None;
            }
            SheetAxisExtension defaultData = this.GetAxisExtendData(-1);
            if (defaultData == null)
            {
                return SortIndicator.None;
            }
            return defaultData.SortIndicator;
        }

        /// <summary>
        /// Writes the indicator on a copy of the extension data and stores it. The write happens
        /// when the item had no indicator or the value differs.
        /// </summary>
        public override void SetSortIndicator(int index, SortIndicator value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                SheetAxisExtension target = this.CreateAxisExtendData(index);
                SortIndicator sortIndicator = target.SortIndicator;
                if (!target.IsSortIndicatorSet() || (sortIndicator != value))
                {
                    target.SortIndicator = value;
                    this.worksheetAxisStorage.SetExtendData(index, target);
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Item, then default, then the parent. The parent is asked only if it implements
        /// IAutoFilterIndexSupport, and otherwise the result is -1.
        /// </summary>
        public override int GetAutoFilterIndex(int index)
        {
            SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
            if ((axisExtendData != null) && axisExtendData.HasAutoFilterIndex())
            {
                return axisExtendData.AutoFilterIndex;
            }
            if (index != -1)
            {
                axisExtendData = this.GetAxisExtendData(-1);
                if ((axisExtendData != null) && axisExtendData.HasAutoFilterIndex())
                {
                    return axisExtendData.AutoFilterIndex;
                }
            }
            if (this.parentModel is IAutoFilterIndexSupport)
            {
                return ((IAutoFilterIndexSupport) this.parentModel).GetAutoFilterIndex(index);
            }
            return -1;
        }

        /// <summary>
        /// Same copy-and-store pattern as SetTag, comparing integer values.
        /// </summary>
        public override void SetAutoFilterIndex(int index, int value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                SheetAxisExtension target = this.CreateAxisExtendData(index);
                int autoFilterIndex = target.AutoFilterIndex;
                if (!target.HasAutoFilterIndex() || (autoFilterIndex != value))
                {
                    target.AutoFilterIndex = value;
                    this.worksheetAxisStorage.SetExtendData(index, target);
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Mirrors GetAutoFilterIndex: the parent is asked only through IAutoSortIndexSupport, and
        /// -1 means not found.
        /// </summary>
        public override int GetAutoSortIndex(int index)
        {
            SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
            if ((axisExtendData != null) && axisExtendData.HasAutoSortIndex())
            {
                return axisExtendData.AutoSortIndex;
            }
            if (index != -1)
            {
                axisExtendData = this.GetAxisExtendData(-1);
                if ((axisExtendData != null) && axisExtendData.HasAutoSortIndex())
                {
                    return axisExtendData.AutoSortIndex;
                }
            }
            if (this.parentModel is IAutoSortIndexSupport)
            {
                return ((IAutoSortIndexSupport) this.parentModel).GetAutoSortIndex(index);
            }
            return -1;
        }

        /// <summary>
        /// Same copy-and-store pattern, for the auto-sort index.
        /// </summary>
        public override void SetAutoSortIndex(int index, int value)
        {
            if ((index >= -1) && (index < this.Count))
            {
                SheetAxisExtension target = this.CreateAxisExtendData(index);
                int autoSortIndex = target.AutoSortIndex;
                if (!target.HasAutoSortIndex() || (autoSortIndex != value))
                {
                    target.AutoSortIndex = value;
                    this.worksheetAxisStorage.SetExtendData(index, target);
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Lets other code raise this model's change event without changing any setting.
        /// </summary>
        internal void NotifyChanged(int index, int count, SheetAxisModelEventType type)
        {
            base.FireChanged(index, count, type);
        }

        /// <summary>
        /// Shifts the storage to open count items at index, then raises ItemsAdded. No range check
        /// is done here.
        /// </summary>
        void IMovable.Add(int index, int count)
        {
            this.worksheetAxisStorage.InsertRange(index, count);
            base.FireChanged(index, count, SheetAxisModelEventType.ItemsAdded);
        }

        /// <summary>
        /// Requires a non-negative index and count and an index no greater than Count. Other values
        /// are ignored silently, with no event.
        /// </summary>
        void IMovable.Remove(int index, int count)
        {
            if (((0 <= index) && (0 <= count)) && (index <= this.Count))
            {
                this.worksheetAxisStorage.RemoveRange(index, count);
                base.FireChanged(index, count, SheetAxisModelEventType.ItemsRemoved);
            }
        }

        /// <summary>
        /// Index -1 clears the whole axis, from 0 to Count. Otherwise index must be between 0 and
        /// Count and count must not be negative. The row or column settings are cleared through the
        /// layout manager, and one LayoutItemsUpdated event covers the range.
        /// </summary>
        public override void Clear(int index, int count)
        {
            if (((index == -1) || ((0 <= index) && (0 <= count))) && (index <= this.Count))
            {
                if (index == -1)
                {
                    index = 0;
                    count = this.Count;
                }
                if (base.orientation == SheetAxisOrientation.Vertical)
                {
                    this.worksheet.LayoutManager.ClearRows(index, count, false);
                }
                else
                {
                    this.worksheet.LayoutManager.ClearColumns(index, count, false);
                }
                base.FireChanged(index, count, SheetAxisModelEventType.LayoutItemsUpdated);
            }
        }

        /// <summary>
        /// Both indexes must be inside 0..Count-1, and count must be at least 1 and fit from
        /// fromIndex. For example, with Count 10 and fromIndex 7, a count of 4 throws because only
        /// 3 items remain. Separate events are raised for the source and destination ranges.
        /// </summary>
        public override void Copy(int fromIndex, int toIndex, int count)
        {
            if ((fromIndex < 0) || (fromIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
            }
            if ((toIndex < 0) || (toIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
            }
            if ((count < 1) || ((this.Count - fromIndex) < count))
            {
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
            }
            this.worksheetAxisStorage.Copy(fromIndex, this.worksheetAxisStorage, toIndex, count);
            base.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            base.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// Same checks and events as Copy, with the items moved inside the storage.
        /// </summary>
        public override void Move(int fromIndex, int toIndex, int count)
        {
            if ((fromIndex < 0) || (fromIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
            }
            if ((toIndex < 0) || (toIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
            }
            if ((count < 1) || ((this.Count - fromIndex) < count))
            {
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
            }
            this.worksheetAxisStorage.Move(fromIndex, toIndex, count);
            base.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            base.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// Same checks and events as Copy, with the two ranges swapped inside the storage.
        /// </summary>
        public override void Swap(int fromIndex, int toIndex, int count)
        {
            if ((fromIndex < 0) || (fromIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidFromIndex") + fromIndex.ToString());
            }
            if ((toIndex < 0) || (toIndex >= this.Count))
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidToIndex") + toIndex.ToString());
            }
            if ((count < 1) || ((this.Count - fromIndex) < count))
            {
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount"), count.ToString(), (this.Count - fromIndex).ToString()));
            }
            this.worksheetAxisStorage.Swap(fromIndex, toIndex, count);
            base.FireChanged(fromIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
            base.FireChanged(toIndex, count, SheetAxisModelEventType.LayoutItemsUpdated);
        }

        /// <summary>
        /// Any is true when the storage holds any setting for the item or it has a manual page
        /// break. PageBreak is answered from the break itself. Extension properties can be set only
        /// when extension data exists, and unknown properties give false.
        /// </summary>
        public override bool IsPropertySet(int index, SheetAxisProperty prop)
        {
            bool isSet = false;
            if (prop == SheetAxisProperty.Any)
            {
                return (this.worksheetAxisStorage.IsItemHasSetting(index) || this.GetPageBreak(index));
            }
            if (prop == SheetAxisProperty.Size)
            {
                isSet = this.worksheetAxisStorage.IsSizeSet(index);
            }
            else if (prop == SheetAxisProperty.Visible)
            {
                isSet = this.worksheetAxisStorage.IsHiddenSet(index);
            }
            else if (prop == SheetAxisProperty.Resizable)
            {
                isSet = this.worksheetAxisStorage.IsResizableSet(index);
            }
            else if (prop == SheetAxisProperty.MergePolicy)
            {
                isSet = this.worksheetAxisStorage.IsMergePolicySet(index);
            }
            if (prop == SheetAxisProperty.PageBreak)
            {
                return this.GetPageBreak(index);
            }
            SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
            if (axisExtendData != null)
            {
                if (prop == SheetAxisProperty.Tag)
                {
                    isSet = axisExtendData.HasTag();
                }
                else if (prop == SheetAxisProperty.SortIndicator)
                {
                    isSet = axisExtendData.IsSortIndicatorSet();
                }
                else if (prop == SheetAxisProperty.AutoFilterIndex)
                {
                    isSet = axisExtendData.HasAutoFilterIndex();
                }
                else if (prop == SheetAxisProperty.AutoSortIndex)
                {
                    isSet = axisExtendData.HasAutoSortIndex();
                }
            }
            return isSet;
        }

        /// <summary>
        /// Clears one kind of setting for an item and raises an event only if something was
        /// cleared. Any clears every layout setting of that item, but only when the storage is not
        /// empty, and it raises no event here. Size and Visible changes raise LayoutItemsUpdated,
        /// and the other properties raise AppearanceItemsUpdated.
        /// </summary>
        public override void ResetProperty(int index, SheetAxisProperty prop)
        {
            bool changed = false;
            if ((prop == SheetAxisProperty.Any) && !this.worksheetAxisStorage.IsEmpty())
            {
                if (base.orientation == SheetAxisOrientation.Vertical)
                {
                    this.worksheet.LayoutManager.ClearRows(index, 1, true);
                }
                else
                {
                    this.worksheet.LayoutManager.ClearColumns(index, 1, true);
                }
                changed = true;
            }
            else if ((prop == SheetAxisProperty.Visible) && this.worksheetAxisStorage.IsHiddenSet(index))
            {
                this.worksheet.LayoutManager.ResetAxisProperty(index, (base.orientation == SheetAxisOrientation.Horizontal) ? GrapeCity.Spreadsheet.AxisProperty.HiddenColumn : GrapeCity.Spreadsheet.AxisProperty.HiddenRow);
                changed = true;
            }
            else if ((prop == SheetAxisProperty.Size) && this.worksheetAxisStorage.IsSizeSet(index))
            {
                this.worksheet.LayoutManager.ResetAxisProperty(index, (base.orientation == SheetAxisOrientation.Horizontal) ? GrapeCity.Spreadsheet.AxisProperty.ColumnWidth : GrapeCity.Spreadsheet.AxisProperty.RowHeight);
                changed = true;
            }
            else if ((prop == SheetAxisProperty.Resizable) && this.worksheetAxisStorage.IsResizableSet(index))
            {
                this.worksheet.LayoutManager.ResetAxisProperty(index, (base.orientation == SheetAxisOrientation.Horizontal) ? GrapeCity.Spreadsheet.AxisProperty.ResizableColumn : GrapeCity.Spreadsheet.AxisProperty.ResizableRow);
                changed = true;
            }
            else if ((prop == SheetAxisProperty.PageBreak) && this.GetPageBreak(index))
            {
                this.SetPageBreak(index, false);
                changed = true;
            }
            else if ((prop == SheetAxisProperty.MergePolicy) && this.worksheetAxisStorage.IsMergePolicySet(index))
            {
                this.worksheet.LayoutManager.ResetAxisProperty(index, (base.orientation == SheetAxisOrientation.Horizontal) ? GrapeCity.Spreadsheet.AxisProperty.MergePolicyColumn : GrapeCity.Spreadsheet.AxisProperty.MergePolicyRow);
                changed = true;
            }
            else
            {
                // Extension properties are cleared on the stored instance itself. An object left
                // empty is replaced by null, so the item no longer counts as having settings.
                SheetAxisExtension axisExtendData = this.GetAxisExtendData(index);
                if (axisExtendData != null)
                {
                    if ((prop == SheetAxisProperty.SortIndicator) && axisExtendData.IsSortIndicatorSet())
                    {
                        axisExtendData.ResetSortIndicator();
                        changed = true;
                    }
                    else if ((prop == SheetAxisProperty.Tag) && axisExtendData.HasTag())
                    {
                        axisExtendData.ClearTag();
                        changed = true;
                    }
                    else if ((prop == SheetAxisProperty.AutoFilterIndex) && axisExtendData.HasAutoFilterIndex())
                    {
                        axisExtendData.ClearAutoFilterIndex();
                        changed = true;
                    }
                    else if ((prop == SheetAxisProperty.AutoSortIndex) && axisExtendData.HasAutoSortIndex())
                    {
                        axisExtendData.ClearAutoSortIndex();
                        changed = true;
                    }
                    if (changed && axisExtendData.IsEmpty())
                    {
                        axisExtendData = null;
                    }
                }
                if (changed)
                {
                    this.worksheetAxisStorage.SetExtendData(index, axisExtendData);
                }
            }
            if (changed)
            {
                if ((prop == SheetAxisProperty.Size) || (prop == SheetAxisProperty.Visible))
                {
                    base.FireChanged(index, 1, SheetAxisModelEventType.LayoutItemsUpdated);
                }
                else if (prop != SheetAxisProperty.Any)
                {
                    base.FireChanged(index, 1, SheetAxisModelEventType.AppearanceItemsUpdated);
                }
            }
        }

        /// <summary>
        /// Writes ignoreCreateWorksheet, orientation and count as attributes, then the parent and
        /// the storage's axis data as child content. Deserialize reads these back.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteAttributeString("ignoreCreateWorksheet", this.ignoreCreateWorksheet.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("orientation", this.Orientation.ToString());
            w.WriteAttributeString("count", this.Count.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeObject(this.Parent, "Parent", w);
            this.worksheetAxisStorage.SerializeAxisDatas(w);
            return true;
        }

        /// <summary>
        /// Reads the element written by Serialize. A missing orientation attribute makes it return
        /// false. The optional defaultSize is applied first, through the base SetSize. A worksheet
        /// is created only when there is none and ignoreCreateWorksheet is false. Child Parent and
        /// Item elements are then read until the reader is exhausted, and the hidden bitmap is
        /// rebuilt at the end.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool readNext = true;
            if (r.MoveToAttribute("defaultSize"))
            {
                base.SetSize(-1, XmlConvert.ToInt32(r.Value));
            }
            if (r.MoveToAttribute("orientation"))
            {
                this.Orientation = (SheetAxisOrientation) Serializer.DeserializeEnumValue(r.Value, typeof(SheetAxisOrientation));
            }
            else
            {
                return false;
            }
            if (((this.worksheet == null) && r.MoveToAttribute("ignoreCreateWorksheet")) && !XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)))
            {
                int count = 0;
                if (r.MoveToAttribute("count"))
                {
                    count = XmlConvert.ToInt32(r.Value);
                }
                bool isHorizontal = base.orientation == SheetAxisOrientation.Horizontal;
                // Same sizing as in the binary constructor: count along this axis and 1 along the
                // other.
                this.worksheet = WorksheetFactory.CreateSizedWorksheet(isHorizontal ? count : 1, isHorizontal ? 1 : count, null, LegacyBehaviors.All);
                this.worksheetAxisStorage = this.GetAxisStorage();
            }
            // An empty element has no Parent or Item children, so the attributes are all there is.
            if (r.IsEmptyElement)
            {
                return true;
            }
            if (this.worksheetAxisStorage == null)
            {
                this.worksheetAxisStorage = this.GetAxisStorage();
            }
            r.MoveToElement();
            while (true)
            {
                if (readNext)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    readNext = true;
                }
                if (r.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // After reading the parent, readNext is cleared. The node the reader is left on is
                // then examined by the next pass without another Read, so a sibling element is not
                // skipped.
                if (r.Name.Equals("Parent"))
                {
                    object parentObject = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetAxisModel));
                    if (parentObject != null)
                    {
                        this.Parent = (ISheetAxisModel) parentObject;
                    }
                    readNext = false;
                }
                if (r.Name.Equals("Item") && !r.IsEmptyElement)
                {
                    int startIndex;
                    int endIndex;
                    bool isPageBreak;
                    this.ReadItem(r, out startIndex, out endIndex, out isPageBreak);
                    // ReadItem returns -2 for a missing startIndex. Page breaks are applied to the
                    // start index alone when endIndex is -1 or lower, and otherwise to each index
                    // from start to end inclusive.
                    if (isPageBreak && (startIndex >= -1))
                    {
                        if (endIndex <= -1)
                        {
                            this.SetPageBreak(startIndex, isPageBreak);
                        }
                        else
                        {
                            for (int i = startIndex; i <= endIndex; i++)
                            {
                                this.SetPageBreak(i, isPageBreak);
                            }
                        }
                    }
                }
            }
            this.RegenerateAxisHiddenBitmap();
            return true;
        }

        /// <summary>
        /// Reads one Item element into the storage through FillData. Missing indexes come back as
        /// -2, a missing size as -1, and missing flags as null, meaning not set. Each child with a
        /// text value is read by moving onto the text and then past it. Unknown children are
        /// skipped whole. The method returns at the first end element that closes the item. If the
        /// reader runs out first, nothing is stored.
        /// </summary>
        internal void ReadItem(XmlNodeReader reader, out int startIndex, out int endIndex, out bool isPageBreak)
        {
            isPageBreak = false;
            startIndex = -2;
            SheetAxisExtension extendedData = null;
            endIndex = -2;
            int size = -1;
            bool? hidden = null;
            bool? resizable = null;
            bool? customSize = null;
            MergePolicy? policy = null;
            bool hasFlags = false;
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
                bool itemEnded = reader.NodeType == XmlNodeType.EndElement;
                if (reader.NodeType == XmlNodeType.Element)
                {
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
                                hidden = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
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
                                customSize = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                                reader.Read();
                            }
                            break;

                        case "BooleanProperties":
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                booleanProperties = (short) XmlConvert.ToInt32(reader.Value);
                                reader.Read();
                            }
                            break;

                        case "Flags":
                            hasFlags = true;
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                flags = (short) XmlConvert.ToInt32(reader.Value);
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
                                policy = (MergePolicy) Serializer.DeserializeEnumValue(reader.Value, typeof(MergePolicy));
                                reader.Read();
                            }
                            break;

                        case "AutoFilterIndex":
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                if (extendedData == null)
                                {
                                    extendedData = new SheetAxisExtension();
                                }
                                extendedData.AutoFilterIndex = int.Parse(reader.Value);
                                reader.Read();
                            }
                            break;

                        case "AutoSortIndex":
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                if (extendedData == null)
                                {
                                    extendedData = new SheetAxisExtension();
                                }
                                extendedData.AutoSortIndex = int.Parse(reader.Value);
                                reader.Read();
                            }
                            break;

                        case "SortIndicator":
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                if (extendedData == null)
                                {
                                    extendedData = new SheetAxisExtension();
                                }
                                extendedData.SortIndicator = (SortIndicator) Serializer.DeserializeEnumValue(reader.Value, typeof(SortIndicator));
                                reader.Read();
                            }
                            break;

                        // The object deserializer consumes the Tag element itself. The end test is
                        // redone so that an item whose closing tag is reached during that read is
                        // finished at once.
                        case "Tag":
                        {
                            object tag = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
                            if (tag != null)
                            {
                                if (extendedData == null)
                                {
                                    extendedData = new SheetAxisExtension();
                                }
                                extendedData.Tag = tag;
                            }
                            itemEnded = (reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == "Item");
                            break;
                        }
                        default:
                            if (!reader.IsEmptyElement)
                            {
                                GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            break;
                    }
                }
                if (!itemEnded)
                {
                    continue;
                }
                // When a Flags element is present, the bits decide the other values. Flags bit 1
                // clear discards any size read. BooleanProperties bit 8 forces customSize. Flags
                // bit 2 makes hidden follow BooleanProperties bit 0x10, and flags bit 0x2000 makes
                // resizable follow bit 0x20. For example, flags 2 with BooleanProperties 0x10
                // gives hidden true and no size.
                if (hasFlags)
                {
                    if ((flags & 1) == 0)
                    {
                        size = -1;
                    }
                    if ((booleanProperties & 8) != 0)
                    {
                        customSize = true;
                    }
                    if ((flags & 2) != 0)
                    {
                        if ((booleanProperties & 0x10) != 0)
                        {
                            hidden = true;
                        }
                        else
                        {
                            hidden = false;
                        }
                    }
                    if ((flags & 0x2000) != 0)
                    {
                        if ((booleanProperties & 0x20) != 0)
                        {
                            resizable = true;
                        }
                        else
                        {
                            resizable = false;
                        }
                    }
                }
                // A merge policy carried on the extension data takes precedence over one read from
                // a MergePolicy element. It is then converted by byte value to the layout
                // manager's enum.
                if ((extendedData != null) && extendedData.IsMergePolicySet())
                {
                    policy = extendedData.MergePolicy;
                }
                GrapeCity.Spreadsheet.MergePolicy? mergePolicy = null;
                if (policy.HasValue)
                {
                    mergePolicy = (GrapeCity.Spreadsheet.MergePolicy) ((byte) policy.Value);
                }
                if (this.worksheetAxisStorage == null)
                {
                    this.worksheetAxisStorage = this.GetAxisStorage();
                }
                this.worksheetAxisStorage.FillData(startIndex, endIndex, size, hidden, resizable, customSize, mergePolicy, extendedData);
                return;
            }
        }

        /// <summary>
        /// Finds the next index after index that has any setting. It takes the nearer of the
        /// storage's next entry and the next page break, treating -1 as none. For example, a
        /// storage entry at 7 and a break at 4 give 4. It then checks the parent only when the
        /// parent could add an earlier index.
        /// </summary>
        public override int NextNonEmptyIndex(int index)
        {
            int next = this.worksheetAxisStorage.NextNonEmptyIndex(index);
            PageBreaks breaks = (base.orientation == SheetAxisOrientation.Horizontal) ? this.worksheet.LayoutManager.ColumnBreaks : this.worksheet.LayoutManager.RowBreaks;
            int nextBreak = breaks.NextNonEmptyPageBreak((index < 0) ? 0 : index);
            if (next == -1)
            {
                next = nextBreak;
            }
            else if (nextBreak != -1)
            {
                next = Math.Min(next, nextBreak);
            }
            // The search stops here with no parent, with one of the sheet view's own axis parent
            // types, or when the result can't be earlier: 0 for a start before the axis, or the
            // item right after index.
            if ((this.parentModel == null) || (this.parentModel is SheetView.RowAxisParent) || (this.parentModel is SheetView.ColumnAxisParent) || (this.parentModel is SheetView.ColumnHeaderRowAxisParent) || (this.parentModel is SheetView.ColumnFooterRowAxisParent) || (this.parentModel is SheetView.RowHeaderColumnAxisParent) || ((index <= -1) && (next == 0)) || ((next - index) == 1))
            {
                return next;
            }
            if (this.parentModel is IOptimizedSheetAxisModelSupport4)
            {
                IOptimizedSheetAxisModelSupport4 parent = this.parentModel as IOptimizedSheetAxisModelSupport4;
                int parentNext = parent.NextNonEmptyIndex(index);
                // A negative result means none. If either side has none, Max picks the other, or
                // -1 when both have none. Otherwise the nearer index wins.
                if ((next < 0) || (parentNext < 0))
                {
                    return Math.Max(next, parentNext);
                }
                return Math.Min(next, parentNext);
            }
            if (this.parentModel.IsEmpty())
            {
                return next;
            }
            // The parent is scanned item by item from index+1 up to the current result, or up to
            // Count when there is none, and the first item with any setting wins.
            int start = Math.Max(0, index + 1);
            int end = (next > -1) ? next : this.Count;
            for (int i = start; i < end; i++)
            {
                if (this.parentModel.IsPropertySet(i, SheetAxisProperty.Any))
                {
                    return i;
                }
            }
            return next;
        }

        /// <summary>
        /// Runs after binary deserialization has finished. It needs a worksheet, so when the
        /// constructor created none, it does nothing. It rebinds the storage, lets the storage
        /// transfer its page-break and resizable data for this orientation, applies the saved page
        /// breaks, and rebuilds the hidden bitmap.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            if (this.worksheet != null)
            {
                this.worksheetAxisStorage = this.GetAxisStorage();
                this.worksheetAxisStorage.TransferPageBreakResizable(base.orientation == SheetAxisOrientation.Horizontal);
                if ((this._rowPageBreaks != null) || (this._colPageBreaks != null))
                {
                    this.SetPageBreakData(this._rowPageBreaks, this._colPageBreaks);
                }
                this.RegenerateAxisHiddenBitmap();
            }
        }

        /// <summary>
        /// Decodes the arrays written by SerializePageBreak. A non-negative entry sets a Manual
        /// break, and a negative entry sets None at its complement. Each non-empty array clears its
        /// axis first, while a null or empty array leaves that axis's breaks as they are.
        /// </summary>
        private void SetPageBreakData(int[] rpbList, int[] cpbList)
        {
            int length;
            if (rpbList != null)
            {
                length = rpbList.Length;
                if (length > 0)
                {
                    PageBreaks rowBreaks = worksheet.LayoutManager.RowBreaks;
                    rowBreaks.Clear();
                    for (int i = 0; i < length; i++)
                    {
                        if (rpbList[i] >= 0)
                        {
                            rowBreaks.SetBreak(rpbList[i], PageBreak.Manual);
                        }
                        else
                        {
                            rowBreaks.SetBreak(~rpbList[i], PageBreak.None);
                        }
                    }
                }
            }
            if (cpbList != null)
            {
                length = cpbList.Length;
                if (length > 0)
                {
                    PageBreaks columnBreaks = worksheet.LayoutManager.ColumnBreaks;
                    columnBreaks.Clear();
                    for (int i = 0; i < length; i++)
                    {
                        if (cpbList[i] >= 0)
                        {
                            columnBreaks.SetBreak(cpbList[i], PageBreak.Manual);
                        }
                        else
                        {
                            columnBreaks.SetBreak(~cpbList[i], PageBreak.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the parent reports ItemsUpdated, items in the range that have no hidden flag of
        /// their own take on the parent's visibility. Their row or column is marked dirty for
        /// layout. For example, Index 3 with Count 2 updates items 3 and 4. The base handler then
        /// runs as well.
        /// </summary>
        internal override void parent_Changed(object sender, SheetAxisModelEventArgs e)
        {
            if (e.Type == SheetAxisModelEventType.ItemsUpdated)
            {
                int current = e.Index;
                int last = (e.Index + e.Count) - 1;
                while (current <= last)
                {
                    if (!this.worksheetAxisStorage.IsHiddenSet(current))
                    {
                        bool hidden = !this.parentModel.GetVisible(current);
                        this.worksheetAxisStorage.UpdateHiddenBitmap(current, hidden);
                        if (base.orientation == SheetAxisOrientation.Horizontal)
                        {
                            ((SpreadWinLayoutManager) this.worksheet.LayoutManager).MarkColumnRangeDirty(current, current);
                        }
                        else
                        {
                            ((SpreadWinLayoutManager) this.worksheet.LayoutManager).MarkRowRangeDirty(current, current);
                        }
                    }
                    current++;
                }
            }
            base.parent_Changed(sender, e);
        }

        /// <summary>
        /// Rebuilds the storage's hidden bitmap after bulk loads that bypassed the normal setters.
        /// </summary>
        private void RegenerateAxisHiddenBitmap()
        {
            this.worksheetAxisStorage.RegenerateAxisHiddenBitmap();
        }

        /// <summary>
        /// Asks the storage whether the item's size was set explicitly, as read from CustomSize or
        /// the flag bits in ReadItem.
        /// </summary>
        internal bool HasCustomSize(int index)
        {
            return this.worksheetAxisStorage.HasCustomSize(index);
        }
    }
}
