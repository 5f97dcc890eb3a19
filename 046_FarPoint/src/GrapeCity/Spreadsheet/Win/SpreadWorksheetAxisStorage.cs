using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The rows (or the columns) of a grid worksheet as the grid's axis models see them: sizes and
    /// hidden state come from the worksheet model's layout; whether an item may be resized, its merge
    /// policy and the grid's own axis data are kept here. Index -1 stands for the default of all items.
    /// </summary>
    public class SpreadWorksheetAxisStorage
    {
        /// <summary>What one item (or a run of equal items) of the axis holds, as serialized.</summary>
        [Serializable]
        public sealed class AxisData
        {
            public int Size = -1;
            public bool Hidden;
            public bool? Resizable;
            public int MergePolicy = -1;
            public object ExtendData;

            public bool SameAs(AxisData other)
            {
                return other != null && other.Size == Size && other.Hidden == Hidden && other.Resizable == Resizable && other.MergePolicy == MergePolicy && Equals(other.ExtendData, ExtendData);
            }
        }

        private readonly SpreadWinLayoutManager layout;
        private readonly bool rows;
        private readonly Dictionary<int, bool> resizable = new Dictionary<int, bool>();
        private readonly Dictionary<int, object> extendData = new Dictionary<int, object>();
        private readonly HashSet<int> autoSized = new HashSet<int>();
        private bool defaultSizeSet;
        private bool defaultHidden;
        private bool pageBreakResizable = true;

        public SpreadWorksheetAxisStorage(SpreadWinLayoutManager layout, bool rows)
        {
            this.layout = layout;
            this.rows = rows;
        }

        private int Count => rows ? layout.Worksheet.RowCount : layout.Worksheet.ColumnCount;

        private int DefaultSize
        {
            get { return rows ? layout.DefaultRowHeight : layout.DefaultColumnWidth; }
            set
            {
                if (rows)
                    layout.DefaultRowHeight = value;
                else
                    layout.DefaultColumnWidth = value;
            }
        }

        /// <summary>The size items have when they have none of their own.</summary>
        public int AutoSize
        {
            get { return DefaultSize; }
            set
            {
                DefaultSize = value;
                defaultSizeSet = true;
            }
        }

        #region sizes

        public int GetSize(int index)
        {
            if (index < 0)
                return DefaultSize;
            return rows ? layout.GetRowSize(index) : layout.GetColumnSize(index);
        }

        /// <summary>True when the item (or, for -1, the default) has a size of its own.</summary>
        public bool IsSizeSet(int index)
        {
            if (index < 0)
                return defaultSizeSet;
            return GetSize(index) != DefaultSize || autoSized.Contains(index);
        }

        /// <summary>True when the item has a size of its own (for -1: when the default size was changed).</summary>
        public bool HasCustomSize(int index) => IsSizeSet(index);

        /// <summary>Sets an item's size as fitted to its contents.</summary>
        public void SetAutoSize(int index, int size)
        {
            if (index < 0)
            {
                AutoSize = size;
                return;
            }
            if (rows)
            {
                layout.SetAutoRowHeight(index, size);
            }
            else
            {
                layout.SetColumnWidth(index, size);
            }
            autoSized.Add(index);
        }

        #endregion

        #region visibility

        public bool GetHidden(int index)
        {
            if (index < 0)
                return defaultHidden;
            return rows ? !layout.IsRowVisible(index) : !layout.IsColumnVisible(index);
        }

        public bool IsHiddenSet(int index) => index < 0 ? defaultHidden : GetHidden(index);

        /// <summary>True when the layout shows the item.</summary>
        public bool GetLayoutVisibleInternal(int index) => !GetHidden(index);

        /// <summary>The next item after <paramref name="index"/> that is shown, -1 when none.</summary>
        public int NextVisibleIndex(int index)
        {
            for (int i = index + 1; i < Count; i++)
                if (!GetHidden(i))
                    return i;
            return -1;
        }

        /// <summary>The number of shown items, from <paramref name="baseCount"/> (the count when all items are as the default).</summary>
        public int GetVisibleCount(bool defaultVisible, ref int baseCount)
        {
            int hidden = 0, shown = 0;
            for (int i = 0; i < Count; i++)
            {
                if (GetHidden(i))
                    hidden++;
                else
                    shown++;
            }
            baseCount = defaultVisible ? baseCount - hidden : shown;
            return baseCount;
        }

        /// <summary>Shows or hides an item as its axis model says.</summary>
        public void UpdateHiddenBitmap(int index, bool hidden)
        {
            if (rows)
                layout.SetRowHidden(index, hidden);
            else
                layout.SetColumnHidden(index, hidden);
        }

        /// <summary>Reads the hidden items again from the layout (they are read from it on each call here).</summary>
        public void RegenerateAxisHiddenBitmap()
        {
            layout.MarkRangeDirty(rows);
        }

        #endregion

        #region resizable, merge policy and grid data

        public bool GetResizable(int index)
        {
            bool value;
            if (resizable.TryGetValue(index, out value))
                return value;
            return index < 0 || GetResizable(-1);
        }

        public bool IsResizableSet(int index) => resizable.ContainsKey(index);

        public void SetResizable(int index, bool value)
        {
            resizable[index] = value;
        }

        public MergePolicy GetMergePolicy(int index)
        {
            return rows ? layout.GetRowMergePolicy(index) : layout.GetColumnMergePolicy(index);
        }

        public bool IsMergePolicySet(int index) => GetMergePolicy(index) != MergePolicy.None;

        public object GetExtendData(int index)
        {
            object data;
            return extendData.TryGetValue(index, out data) ? data : null;
        }

        public void SetExtendData(int index, object data)
        {
            if (data == null)
                extendData.Remove(index);
            else
                extendData[index] = data;
        }

        /// <summary>Makes the page break items keep their resizable state when the axis is saved.</summary>
        public void TransferPageBreakResizable(bool rowAxis)
        {
            pageBreakResizable = GetResizable(-1);
        }

        #endregion

        #region settings of items

        /// <summary>True when no item has a setting of its own.</summary>
        public bool IsEmpty()
        {
            if (defaultSizeSet || defaultHidden || resizable.Count > 0 || extendData.Count > 0)
                return false;
            for (int i = 0; i < Count; i++)
                if (IsItemHasSetting(i))
                    return false;
            return true;
        }

        /// <summary>True when the item has a setting of its own (size, hidden, resizable, merge policy or grid data).</summary>
        public bool IsItemHasSetting(int index)
        {
            return IsSizeSet(index) || GetHidden(index) || resizable.ContainsKey(index) || extendData.ContainsKey(index) || IsMergePolicySet(index);
        }

        /// <summary>The next item after <paramref name="index"/> with a setting of its own, -1 when none.</summary>
        public int NextNonEmptyIndex(int index)
        {
            for (int i = index + 1; i < Count; i++)
                if (IsItemHasSetting(i))
                    return i;
            return -1;
        }

        private AxisData Read(int index)
        {
            bool? resize = null;
            bool value;
            if (resizable.TryGetValue(index, out value))
                resize = value;
            return new AxisData
            {
                Size = IsSizeSet(index) ? GetSize(index) : -1,
                Hidden = GetHidden(index),
                Resizable = resize,
                MergePolicy = IsMergePolicySet(index) ? (int)GetMergePolicy(index) : -1,
                ExtendData = GetExtendData(index)
            };
        }

        private void Write(int index, AxisData data)
        {
            if (data == null)
                data = new AxisData();
            if (index < 0)
            {
                if (data.Size >= 0)
                    AutoSize = data.Size;
                defaultHidden = data.Hidden;
            }
            else
            {
                if (rows)
                {
                    layout.SetRowHeight(index, data.Size >= 0 ? data.Size : DefaultSize);
                    layout.SetRowHidden(index, data.Hidden);
                    layout.SetRowMergePolicy(index, data.MergePolicy >= 0 ? (MergePolicy)data.MergePolicy : MergePolicy.None);
                }
                else
                {
                    layout.SetColumnWidth(index, data.Size >= 0 ? data.Size : DefaultSize);
                    layout.SetColumnHidden(index, data.Hidden);
                    layout.SetColumnMergePolicy(index, data.MergePolicy >= 0 ? (MergePolicy)data.MergePolicy : MergePolicy.None);
                }
            }
            if (data.Resizable.HasValue)
                resizable[index] = data.Resizable.Value;
            else
                resizable.Remove(index);
            SetExtendData(index, data.ExtendData);
        }

        /// <summary>Sets the items from <paramref name="start"/> to <paramref name="end"/> alike.</summary>
        public void FillData(int start, int end, int size, bool visible, bool resizableValue, bool customSize, MergePolicy? mergePolicy, object data)
        {
            for (int i = start; i <= end; i++)
                Write(i, new AxisData
                {
                    Size = customSize || size >= 0 ? size : -1,
                    Hidden = !visible,
                    Resizable = resizableValue ? null : false,
                    MergePolicy = mergePolicy.HasValue ? (int)mergePolicy.Value : -1,
                    ExtendData = data
                });
        }

        /// <summary>Makes the items empty (count -1: to the end).</summary>
        public void Clear(int index, int count)
        {
            int end = count < 0 ? Count : Math.Min(Count, index + count);
            for (int i = Math.Max(0, index); i < end; i++)
                Write(i, null);
        }

        public void CopyTo(SpreadWorksheetAxisStorage target)
        {
            if (target == null || target == this)
                return;
            target.defaultSizeSet = defaultSizeSet;
            target.defaultHidden = defaultHidden;
            if (defaultSizeSet)
                target.AutoSize = AutoSize;
            target.pageBreakResizable = pageBreakResizable;
            for (int i = 0; i < Count && i < target.Count; i++)
                target.Write(i, Read(i));
        }

        public void Copy(int fromIndex, SpreadWorksheetAxisStorage target, int toIndex, int count)
        {
            var items = new List<AxisData>();
            for (int i = 0; i < count; i++)
                items.Add(Read(fromIndex + i));
            for (int i = 0; i < count; i++)
                target.Write(toIndex + i, items[i]);
        }

        public void Move(int fromIndex, int toIndex, int count)
        {
            var items = new List<AxisData>();
            for (int i = 0; i < count; i++)
                items.Add(Read(fromIndex + i));
            Clear(fromIndex, count);
            for (int i = 0; i < count; i++)
                Write(toIndex + i, items[i]);
        }

        public void Swap(int fromIndex, int toIndex, int count)
        {
            for (int i = 0; i < count; i++)
            {
                AxisData a = Read(fromIndex + i), b = Read(toIndex + i);
                Write(fromIndex + i, b);
                Write(toIndex + i, a);
            }
        }

        /// <summary>Shifts the items from <paramref name="index"/> on by <paramref name="count"/> (new empty items come in).</summary>
        public void InsertRange(int index, int count)
        {
            for (int i = Count - 1; i >= index + count; i--)
                Write(i, Read(i - count));
            Clear(index, count);
        }

        /// <summary>Drops <paramref name="count"/> items at <paramref name="index"/> (the later ones move up).</summary>
        public void RemoveRange(int index, int count)
        {
            for (int i = index; i < Count - count; i++)
                Write(i, Read(i + count));
            Clear(Count - count, count);
        }

        #endregion

        #region serialization

        private void Runs(out int[] starts, out int[] ends, out AxisData[] items)
        {
            var s = new List<int>();
            var e = new List<int>();
            var d = new List<AxisData>();
            for (int i = NextNonEmptyIndex(-1); i >= 0; i = NextNonEmptyIndex(i))
            {
                AxisData item = Read(i);
                if (d.Count > 0 && e[e.Count - 1] == i - 1 && d[d.Count - 1].SameAs(item))
                    e[e.Count - 1] = i;
                else
                {
                    s.Add(i);
                    e.Add(i);
                    d.Add(item);
                }
            }
            starts = s.ToArray();
            ends = e.ToArray();
            items = d.ToArray();
        }

        /// <summary>Adds the items with settings (runs of equal items) to a binary serialization.</summary>
        public void SerializeAxisDatas(SerializationInfo info)
        {
            int[] starts, ends;
            AxisData[] items;
            Runs(out starts, out ends, out items);
            info.AddValue("startIndexes", starts);
            info.AddValue("endIndexes", ends);
            info.AddValue("axisDatas", items);
        }

        /// <summary>Writes the items with settings (runs of equal items) as XML.</summary>
        public void SerializeAxisDatas(XmlWriter writer)
        {
            int[] starts, ends;
            AxisData[] items;
            Runs(out starts, out ends, out items);
            if (items.Length == 0)
                return;
            writer.WriteStartElement("AxisDatas");
            for (int i = 0; i < items.Length; i++)
            {
                writer.WriteStartElement("AxisData");
                writer.WriteAttributeString("start", starts[i].ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("end", ends[i].ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("size", items[i].Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("hidden", items[i].Hidden ? "1" : "0");
                if (items[i].Resizable.HasValue)
                    writer.WriteAttributeString("resizable", items[i].Resizable.Value ? "1" : "0");
                if (items[i].MergePolicy >= 0)
                    writer.WriteAttributeString("mergePolicy", items[i].MergePolicy.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Sets the items from runs read back from a serialization.</summary>
        public void SetAxisDatas(int[] starts, int[] ends, object axisDatas)
        {
            var items = axisDatas as AxisData[];
            if (starts == null || ends == null || items == null)
                return;
            for (int run = 0; run < items.Length && run < starts.Length && run < ends.Length; run++)
                for (int i = starts[run]; i <= ends[run] && i < Count; i++)
                    Write(i, items[run]);
        }

        #endregion
    }
}
