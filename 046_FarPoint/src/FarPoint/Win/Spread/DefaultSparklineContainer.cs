/*
 * Holds the sparkline groups of one sheet in two places. ExcelSparklineGroup items are converted
 * into a SparklineStorage, which is the owner worksheet's Sparklines once an owner is set. Every
 * other ISparklineGroup goes into a private list. Indexing, Count, binary serialization and XML
 * serialization treat the storage groups first and the list groups after them. Each added group is
 * subscribed to its events, and the handlers turn group changes into one-cell CellRanges raised
 * through Changed. A group whose items are cleared, or whose last sparkline is removed, is taken
 * out of the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using static FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SparklineContainerSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class DefaultSparklineContainer : ISparklineContainer, ICollection<ISparklineGroup>, IEnumerable<ISparklineGroup>, IEnumerable, ISerializeSupport, ISerializable, ISupportInitialize, IReloadableFormula, ISuspendFormulaParsing, IRangeSupport
    {
        /// <summary>
        /// Backing store for storage-kept groups. The internal constructor creates a detached one.
        /// ChangeOwner and BindSheet replace it with the worksheet's Sparklines.
        /// </summary>
        internal SparklineStorage Storage;

        /// <summary>
        /// Created on the first Add of a group that is not an ExcelSparklineGroup. Null simply
        /// means no such groups. Its indices follow after all storage groups.
        /// </summary>
        private List<ISparklineGroup> _groups;

        /// <summary>
        /// Marked so that subscribers are not written out with the container.
        /// </summary>
        [NonSerialized]
        private SparklineModelEventHandler _changed;

        private SheetView _owner;

        /// <summary>
        /// Set to true only while Deserialize is running. The finally block resets it even if
        /// reading throws.
        /// </summary>
        private bool _deserializing;

        /// <summary>
        /// Returns false as soon as the storage reports anything available. Otherwise the container
        /// is empty when the list is null or holds no groups.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (!Storage.IsAvailable())
                {
                    if (_groups != null)
                    {
                        return _groups.Count == 0;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Rebuilds from the values written by GetObjectData: first the count, then one group per
        /// index. Each group goes through Add, so it is converted or listed, subscribed, and
        /// reported through Changed.
        /// </summary>
        protected DefaultSparklineContainer(SerializationInfo info, StreamingContext context)
        {
            ReferenceStyle referenceStyle = ReferenceStyle.R1C1;
            if (_owner != null)
            {
                referenceStyle = _owner.ReferenceStyle;
                _owner.ReferenceStyle = ReferenceStyle.R1C1;
            }
            else
            {
                // Add writes storage groups into Storage, so a detached storage must exist before
                // the loop when there is no owner.
                Storage = new SparklineStorage(null);
            }
            // The key names must stay identical to those used in GetObjectData, or reading fails.
            int num = (int)info.GetValue("DefaultSparklineContainer_ListCount", typeof(int));
            for (int i = 0; i < num; i++)
            {
                ISparklineGroup value = (ISparklineGroup)info.GetValue("DefaultSparklineContainer" + i, typeof(ISparklineGroup));
                Add(value);
            }
            if (_owner != null)
            {
                _owner.ReferenceStyle = referenceStyle;
            }
        }

        /// <summary>
        /// Unlike ChangeOwner, this only swaps the reference. Groups already held in the old
        /// storage are not carried over.
        /// </summary>
        internal void BindSheet(SpreadWorksheet2 sheet)
        {
            Storage = sheet.Sparklines;
        }

        /// <summary>
        /// Looks in storage first. A hit returns a handle bound by position, whose data and group
        /// are resolved lazily. Otherwise it scans every list group, and the first sparkline whose
        /// Row and Column match wins. It returns null when nothing matches. The scan costs one pass
        /// over all list sparklines.
        /// </summary>
        public Sparkline GetSparkline(int row, int column)
        {
            if (Storage.IsAvailable(row, column))
            {
                return new Sparkline(Storage, row, column);
            }
            if (_groups != null)
            {
                for (int i = 0; i < _groups.Count; i++)
                {
                    ISparklineGroup sparklineGroup = _groups[i];
                    for (int j = 0; j < sparklineGroup.Count; j++)
                    {
                        ISparkline sparkline = sparklineGroup[j];
                        if (sparkline.Row == row && sparkline.Column == column)
                        {
                            return new Sparkline(sparklineGroup, sparkline);
                        }
                    }
                }
            }
            return null;
        }

        public bool GetSparkline(int row, int column, out ISparklineGroup sparklineGroup, out ISparkline sparkline)
        {
            // Owner must be set, because its RowCount and ColumnCount bound the lookup. A cell
            // outside the sheet gives false and null outputs without searching.
            if (row >= 0 && row < Owner.RowCount && column >= 0 && column < Owner.ColumnCount)
            {
                Sparkline sparkline2 = GetSparkline(row, column);
                if (sparkline2 != null)
                {
                    sparklineGroup = sparkline2.Group;
                    sparkline = sparkline2.Data;
                    return true;
                }
            }
            sparklineGroup = null;
            sparkline = null;
            return false;
        }

        /// <summary>
        /// Any exception thrown by the group's own Add is swallowed and reported as false.
        /// </summary>
        public bool AddSparklineToGroup(ISparkline sparkline, ISparklineGroup sparklineGroup)
        {
            try
            {
                sparklineGroup.Add(sparkline);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both accessors are synchronized on the instance, so concurrent subscribe and unsubscribe
        /// calls do not lose handlers.
        /// </summary>
        public event SparklineModelEventHandler Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _changed = (SparklineModelEventHandler)Delegate.Combine(_changed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _changed = (SparklineModelEventHandler)Delegate.Remove(_changed, value);
            }
        }

        protected virtual void OnChanged(SparklineModelUpdateEventArgs e)
        {
            this._changed?.Invoke(this, e);
        }

        protected virtual void FireChanged(List<CellRange> updateCellRanges)
        {
            OnChanged(new SparklineModelUpdateEventArgs(updateCellRanges));
        }

        public void AddRows(int row, int rowCount)
        {
        }

        public void AddColumns(int column, int columnCount)
        {
        }

        public void RemoveRows(int row, int rowCount)
        {
        }

        public void RemoveColumns(int column, int columnCount)
        {
        }

        /// <summary>
        /// Affects only storage groups. Sparklines in list groups are not touched.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            Storage.Clear(row, column, rowCount, columnCount, true, true);
        }

        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Storage.Copy(fromRow, fromColumn, Storage, toRow, toColumn, rowCount, columnCount);
        }

        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Storage.Move(fromRow, fromColumn, Storage, toRow, toColumn, rowCount, columnCount);
        }

        /// <summary>
        /// Swaps two equal-sized blocks through a temporary storage. For example, swapping rows 0–1
        /// with rows 5–6: rows 0–1 are copied into the temporary storage at the same coordinates,
        /// rows 5–6 are copied over rows 0–1, and then the saved rows 0–1 are copied onto rows 5–6.
        /// Only storage groups move.
        /// </summary>
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            SparklineStorage storage = new SparklineStorage(null);
            Storage.Copy(fromRow, fromColumn, storage, fromRow, fromColumn, rowCount, columnCount);
            Storage.Copy(toRow, toColumn, Storage, fromRow, fromColumn, rowCount, columnCount);
            storage.Copy(fromRow, fromColumn, Storage, toRow, toColumn, rowCount, columnCount);
        }

        internal DefaultSparklineContainer()
        {
            Storage = new SparklineStorage(null);
        }

        /// <summary>
        /// owner must not be null. Sharing the worksheet's Sparklines makes groups already on the
        /// sheet visible immediately.
        /// </summary>
        public DefaultSparklineContainer(SheetView owner)
        {
            _owner = owner;
            Storage = owner.Worksheet.Sparklines;
        }

        /// <summary>
        /// Indices below SparklineGroupCount come from storage. For those, the group's Tag wrapper
        /// is returned if there is one; otherwise a new wrapper is built on each call, so identity
        /// is not stable. Higher indices map into the list. For example, with 3 storage groups and
        /// 2 list groups, index 4 returns the list item at 1. Indices past the end return null.
        /// </summary>
        public ISparklineGroup this[int index]
        {
            get
            {
                SparklineGroup sparklineGroup = Storage.GetSparklineGroup(index);
                if (sparklineGroup != null)
                {
                    ExcelSparklineGroup excelSparklineGroup = sparklineGroup.Tag as ExcelSparklineGroup;
                    if (excelSparklineGroup != null)
                    {
                        return excelSparklineGroup;
                    }
                    return new ExcelSparklineGroup(Storage, sparklineGroup);
                }
                if (_groups != null)
                {
                    index -= Storage.SparklineGroupCount;
                    if (index < _groups.Count)
                    {
                        return _groups[index];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// ExcelSparklineGroup items go into storage, and all others are appended to the list. No
        /// duplicate check is made, so adding the same list group twice stores it twice and
        /// subscribes its handlers twice.
        /// </summary>
        public void Add(ISparklineGroup item)
        {
            if (item is ExcelSparklineGroup excelSparklineGroup)
            {
                // The group and each ExcelSparkline in it are pointed at this container's storage
                // before the group is converted and stored.
                AttachStorage(excelSparklineGroup, Storage);
                SparklineGroup sparklineGroup = excelSparklineGroup.ToSparklineGroup();
                Storage.AddSparklineGroup(sparklineGroup);
                SubscribeGroup(excelSparklineGroup);
                // Changed carries one 1×1 range per sparkline in the added group. An empty group
                // raises it with an empty list.
                FireChanged(GetCellRanges(item));
                return;
            }
            if (_groups == null)
            {
                _groups = new List<ISparklineGroup>();
            }
            _groups.Add(item);
            SubscribeGroup(item);
            FireChanged(GetCellRanges(item));
        }

        /// <summary>
        /// Internal because Sparkline.Group also calls it for the wrappers it creates. Those
        /// wrappers then report changes through this container.
        /// </summary>
        internal void SubscribeGroup(ISparklineGroup group)
        {
            group.Updated += new EventHandler(OnGroupUpdated);
            group.ClearItems += new EventHandler(OnGroupClearItems);
            group.ItemUpdated += new ItemEventHandler(OnItemUpdated);
            group.ItemAdded += new ItemEventHandler(OnItemAdded);
            group.ItemRemoved += new ItemEventHandler(OnItemRemoved);
            if (group is ISheetCellRangeSupport sheetCellRangeSupport)
            {
                sheetCellRangeSupport.FormulaChanged += new ReloadSheetCellRangeEventHandler(OnFormulaChanged);
            }
        }

        /// <summary>
        /// Drops the same handlers that SubscribeGroup attached. It also disposes the group when
        /// the group implements IDisposable, so a removed group is finished with.
        /// </summary>
        internal void UnsubscribeGroup(ISparklineGroup group)
        {
            group.Updated -= new EventHandler(OnGroupUpdated);
            group.ItemUpdated -= new ItemEventHandler(OnItemUpdated);
            group.ItemAdded -= new ItemEventHandler(OnItemAdded);
            group.ItemRemoved -= new ItemEventHandler(OnItemRemoved);
            group.ClearItems -= new EventHandler(OnGroupClearItems);
            if (group is ISheetCellRangeSupport sheetCellRangeSupport)
            {
                sheetCellRangeSupport.FormulaChanged -= new ReloadSheetCellRangeEventHandler(OnFormulaChanged);
            }
            IDisposable disposable = group as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Clearing a group's items removes the whole group from the container.
        /// </summary>
        private void OnGroupClearItems(object sender, EventArgs e)
        {
            if (!(sender is ISparklineGroup item))
            {
                return;
            }
            Remove(item);
        }

        /// <summary>
        /// A group-level update repaints every cell the group currently covers.
        /// </summary>
        private void OnGroupUpdated(object sender, EventArgs e)
        {
            if (sender is ISparklineGroup sparklineGroup)
            {
                List<CellRange> list = new List<CellRange>();
                foreach (ISparkline item in sparklineGroup)
                {
                    list.Add(new CellRange(item.Row, item.Column, 1, 1));
                }
                FireChanged(list);
            }
        }

        /// <summary>
        /// Repaints the removed sparkline's cell. A group left with zero sparklines is then removed
        /// as well.
        /// </summary>
        private void OnItemRemoved(object sender, ItemEventArgs e)
        {
            if (e.Item is ISparkline sparkline && sender is ISparklineGroup sparklineGroup)
            {
                List<CellRange> list = new List<CellRange>();
                list.Add(new CellRange(sparkline.Row, sparkline.Column, 1, 1));
                FireChanged(list);
                if (sparklineGroup.Count == 0)
                {
                    Remove(sparklineGroup);
                }
            }
        }

        private void OnItemAdded(object sender, ItemEventArgs e)
        {
            if (e.Item is ISparkline sparkline && sender is ISparklineGroup)
            {
                List<CellRange> list = new List<CellRange>();
                list.Add(new CellRange(sparkline.Row, sparkline.Column, 1, 1));
                FireChanged(list);
            }
        }

        /// <summary>
        /// When the change moves a sparkline, the old cell is added too, so both positions repaint.
        /// For example, if Row changes from 2 to 5 at column 3, the ranges are (5,3) and (2,3).
        /// OldValue is cast to int for both properties.
        /// </summary>
        private void OnItemUpdated(object sender, ItemEventArgs e)
        {
            if (e.Item is ISparkline sparkline && sender is ISparklineGroup sparklineGroup)
            {
                List<CellRange> list = new List<CellRange>();
                list.Add(new CellRange(sparkline.Row, sparkline.Column, 1, 1));
                if (e is ItemTrackedEventArgs itemTrackedEventArgs)
                {
                    bool num = itemTrackedEventArgs.PropertyName == "Row";
                    bool num2 = itemTrackedEventArgs.PropertyName == "Column";
                    if (num)
                    {
                        list.Add(new CellRange((int)itemTrackedEventArgs.OldValue, sparkline.Column, 1, 1));
                    }
                    else if (num2)
                    {
                        list.Add(new CellRange(sparkline.Row, (int)itemTrackedEventArgs.OldValue, 1, 1));
                    }
                }
                FireChanged(list);
            }
        }

        /// <summary>
        /// Runs only with an owner whose first spread exists and reports IsInitialized as false.
        /// The group's formula is reloaded against that spread and Owner. If a reference error
        /// remains while the spread is not initializing, an ArgumentException with the localized
        /// message is thrown back to whoever changed the formula.
        /// </summary>
        private void OnFormulaChanged(object sender, ReloadSheetCellRangeFormulaEventArgs e)
        {
            if (_owner != null)
            {
                RalraNo ralraNo = _owner.GetFirstOwnerSpread();
                if (ralraNo != null && !ralraNo.IsInitialized)
                {
                    e.SheetCellRangeContainer.ReLoadFormula(ralraNo, Owner);
                    if (e.SheetCellRangeContainer.ReferenceError && !ralraNo.initializing)
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"));
                    }
                }
            }
        }

        /// <summary>
        /// Only members that are ExcelSparkline get the storage. Any other member is left as it is.
        /// </summary>
        private void AttachStorage(ExcelSparklineGroup newItem, SparklineStorage storage)
        {
            newItem.Storage = storage;
            int i = 0;
            for (int count = newItem.Count; i < count; i++)
            {
                if (newItem[i] is ExcelSparkline excelSparkline)
                {
                    excelSparkline.storage = storage;
                }
            }
        }

        /// <summary>
        /// Reverses AttachStorage after a group leaves storage, so the wrapper no longer refers to
        /// it.
        /// </summary>
        private void DetachStorage(ExcelSparklineGroup newItem)
        {
            newItem.Storage = null;
            int i = 0;
            for (int count = newItem.Count; i < count; i++)
            {
                if (newItem[i] is ExcelSparkline excelSparkline)
                {
                    excelSparkline.storage = null;
                }
            }
        }

        /// <summary>
        /// Assigning the current owner again does nothing. A non-null value is validated first, and
        /// an exception there leaves the owner unchanged. Null skips validation.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SheetView Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                if (_owner != value)
                {
                    if (value != null)
                    {
                        value.ValidateSparklineSupport(true);
                    }
                    ChangeOwner(value);
                }
            }
        }

        /// <summary>
        /// Copies every group in the current storage into the new worksheet's storage via
        /// UpdateSparklineGroup, then switches Storage over to it. List groups stay in the list.
        /// Setting null clears only _owner and keeps the current Storage.
        /// </summary>
        internal void ChangeOwner(SheetView value)
        {
            _owner = value;
            if (_owner != null)
            {
                SparklineStorage sparklines = _owner.Worksheet.Sparklines;
                if (Storage != null)
                {
                    int i = 0;
                    for (int sparklineGroupCount = Storage.SparklineGroupCount; i < sparklineGroupCount; i++)
                    {
                        SparklineGroup sparklineGroup = Storage.GetSparklineGroup(i);
                        sparklines.UpdateSparklineGroup(_owner.Worksheet, sparklineGroup);
                    }
                }
                Storage = sparklines;
            }
        }

        /// <summary>
        /// Raises Changed once, after everything is removed, with the cells of every removed group.
        /// </summary>
        public void Clear()
        {
            List<CellRange> list = new List<CellRange>();
            if (Storage != null)
            {
                // Walks from the last index to the first, because RemoveGroup deletes from storage
                // and would shift the indices still ahead. Only groups tagged with an
                // ExcelSparklineGroup are removed one by one and unsubscribed. The rest go with
                // the final Storage.Clear.
                for (int num = Storage.SparklineGroupCount - 1; num >= 0; num--)
                {
                    SparklineGroup sparklineGroup = Storage.GetSparklineGroup(num);
                    ExcelSparklineGroup excelSparklineGroup = sparklineGroup.Tag as ExcelSparklineGroup;
                    if (excelSparklineGroup != null)
                    {
                        RemoveGroup(excelSparklineGroup, fireChanged: false);
                        list.AddRange(GetCellRanges(excelSparklineGroup));
                    }
                }
            }
            if (_groups != null)
            {
                foreach (ISparklineGroup item in _groups)
                {
                    UnsubscribeGroup(item);
                    list.AddRange(GetCellRanges(item));
                }
                _groups.Clear();
            }
            Storage.Clear();
            FireChanged(list);
        }

        /// <summary>
        /// Follows indexer order: storage groups, then list groups. An array that is too short
        /// throws from the array access itself.
        /// </summary>
        public void CopyTo(ISparklineGroup[] array, int arrayIndex)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public bool IsReadOnly => false;
        
        public bool Remove(ISparklineGroup item)
        {
            return RemoveGroup(item);
        }

        /// <summary>
        /// With fireChanged false, removal stays silent so that Clear can report all cells at once.
        /// A non-Excel group is unsubscribed, and disposed if it implements IDisposable, and true
        /// is returned even when it was not in the list.
        /// </summary>
        private bool RemoveGroup(ISparklineGroup item, bool fireChanged = true)
        {
            if (item is ExcelSparklineGroup excelSparklineGroup)
            {
                SparklineGroup sparklineGroup = excelSparklineGroup.ToSparklineGroup();
                // A group from another sheet is left in place and false is returned. Without an
                // owner the group has no sheet, so it is taken out of the container's storage.
                if (sparklineGroup.Worksheet == _owner?.Worksheet)
                {
                    // A group attached to a sheet is deleted through the sheet model. A detached
                    // one is dropped from this container's storage directly.
                    if (sparklineGroup.Worksheet != null)
                        ((GrapeCity.Spreadsheet.ISparklineGroup)sparklineGroup).Delete();
                    else
                        Storage.RemoveGroup(sparklineGroup);
                    DetachStorage(excelSparklineGroup);
                    UnsubscribeGroup(excelSparklineGroup);
                    if (fireChanged)
                    {
                        FireChanged(GetCellRanges(item));
                    }
                    return true;
                }
            }
            else
            {
                _groups?.Remove(item);
                UnsubscribeGroup(item);
                if (fireChanged)
                {
                    FireChanged(GetCellRanges(item));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// One 1×1 range per sparkline, in the group's own enumeration order.
        /// </summary>
        private List<CellRange> GetCellRanges(ISparklineGroup item)
        {
            List<CellRange> list = new List<CellRange>();
            foreach (ISparkline item2 in item)
            {
                list.Add(new CellRange(item2.Row, item2.Column, 1, 1));
            }
            return list;
        }

        /// <summary>
        /// Yields storage groups only, taking the Tag wrapper when present and otherwise a new
        /// wrapper. List groups are reached through the indexer. The count is read once, before the
        /// first item.
        /// </summary>
        public IEnumerator<ISparklineGroup> GetEnumerator()
        {
            if (Storage != null)
            {
                int i = 0;
                for (int sparklineGroupCount = Storage.SparklineGroupCount; i < sparklineGroupCount; i++)
                {
                    SparklineGroup sparklineGroup = Storage.GetSparklineGroup(i);
                    if (sparklineGroup.Tag is ExcelSparklineGroup excelSparklineGroup)
                    {
                        yield return excelSparklineGroup;
                        continue;
                    }
                    yield return new ExcelSparklineGroup(Storage, sparklineGroup);
                }
            }
        }

        public bool Contains(ISparklineGroup item)
        {
            // Storage-backed groups are compared by identity with the underlying storage group;
            // other groups are looked up in the list.
            if (item is ExcelSparklineGroup excelSparklineGroup && excelSparklineGroup.Group != null)
            {
                int i = 0;
                for (int sparklineGroupCount = Storage.SparklineGroupCount; i < sparklineGroupCount; i++)
                {
                    if (Storage.GetSparklineGroup(i) == excelSparklineGroup.Group)
                    {
                        return true;
                    }
                }
            }
            // List membership uses the default equality of the group type.
            if (_groups != null && _groups.Contains(item))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Storage groups plus list groups, matching the index range the indexer accepts.
        /// </summary>
        public int Count => Storage.SparklineGroupCount + ((_groups != null) ? _groups.Count : 0);
        
        /// <summary>
        /// Unlike the generic enumerator, this one always builds new wrappers and ignores any Tag
        /// wrapper.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (Storage != null)
            {
                int i = 0;
                for (int sparklineGroupCount = Storage.SparklineGroupCount; i < sparklineGroupCount; i++)
                {
                    yield return new ExcelSparklineGroup(Storage, Storage.GetSparklineGroup(i));
                }
            }
        }

        /// <summary>
        /// Writes groups in index order. The class and assembly attributes let Deserialize recreate
        /// the same concrete type.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                ISparklineGroup sparklineGroup = this[i];
                w.WriteStartElement("SparklineGroup");
                w.WriteAttributeString("class", sparklineGroup.GetType().FullName);
                w.WriteAttributeString("assembly", sparklineGroup.GetType().Assembly.FullName);
                sparklineGroup.Serialize(w);
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Reads until the reader is exhausted, adding each SparklineGroup element through Add.
        /// After a group is read, the flag skips the next Read, so the node the reader is left on
        /// is examined rather than passed over. Other nodes are ignored. It always returns true.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            try
            {
                _deserializing = true;
                bool flag = true;
                while (true)
                {
                    if (flag)
                    {
                        if (!r.Read())
                        {
                            break;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (!r.Name.Equals("SparklineGroup"))
                                {
                                    break;
                                }
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISparklineGroup));
                                if (obj != null)
                                {
                                    Add((ISparklineGroup)obj);
                                }
                                flag = false;
                                break;
                            }
                    }
                }
            }
            finally
            {
                _deserializing = false;
            }
            return true;
        }

        /// <summary>
        /// Clears one storage cell and always reports true. Sparklines in list groups are not
        /// affected.
        /// </summary>
        public bool RemoveSparkline(int row, int column)
        {
            Storage.Clear(row, column);
            return true;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// While values are written, the static ignoreLocalSupport flag is forced to true. The
        /// owner is switched to R1C1 so that formulas are stored in that style, and its own style
        /// is restored afterwards. The finally block puts the flag back to the value it had on
        /// entry, even if writing throws.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            bool ignoreLocalSupport = LocalSupport.ignoreLocalSupport;
            LocalSupport.ignoreLocalSupport = true;
            try
            {
                ReferenceStyle referenceStyle = ReferenceStyle.R1C1;
                if (_owner != null)
                {
                    referenceStyle = _owner.ReferenceStyle;
                    _owner.ReferenceStyle = ReferenceStyle.R1C1;
                }
                // The count is written before the groups, because the deserialization constructor
                // reads it first to know how many keys to fetch.
                info.AddValue("DefaultSparklineContainer_ListCount", Count);
                for (int i = 0, count = Count; i < count; i++)
                {
                    ISparklineGroup sparklineGroup = this[i];
                    info.AddValue("DefaultSparklineContainer" + i, sparklineGroup);
                }
                if (_owner != null)
                {
                    LocalSupport.ignoreLocalSupport = false;
                    _owner.ReferenceStyle = referenceStyle;
                }
            }
            finally
            {
                LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
            }
        }

        public void SuspendFormulaParsing()
        {
        }

        public void ResumeFormulaParsing()
        {
        }

        public void ReloadFormula()
        {
        }

        /// <summary>
        /// Cursor over the storage cells that hold sparklines. It starts at (-1, -1). NextRow moves
        /// to the next non-empty row. NextColumnInRow returns -1 until a row has been found, and
        /// after that it moves to the next non-empty column in the given row.
        /// </summary>
        internal sealed class SparklineCellWalker : ICursorPosition
        {
            private DefaultSparklineContainer _container;
            private int _currentRow;
            private int _currentColumn;
            public SparklineCellWalker(DefaultSparklineContainer container)
            {
                this._container = container;
                _currentRow = _currentColumn = -1;
            }
            int ICursorPosition.CurrentRow { get => _currentRow; set => _currentRow = value; }
            int ICursorPosition.CurrentColumn { get => _currentColumn; set => _currentColumn = value; }
            int ICursorPosition.NextColumnInRow(int row, int startCol)
            {
                if (_currentRow >= 0)
                    return _currentColumn = _container.Storage.NextNonEmptyColumnInRow(row, startCol);
                else
                    return -1;
            }

            int ICursorPosition.NextRow(int startRow)
            {
                return _currentRow = _container.Storage.NextNonEmptyRow(startRow);
            }
        }
    }
}
