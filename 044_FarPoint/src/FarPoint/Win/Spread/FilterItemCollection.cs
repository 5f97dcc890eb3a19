/*
 * Holds the filter items of one filter column in one of two modes: while the column definition is
 * attached to a worksheet, every read and write goes straight to the sheet's shared auto filter at
 * that column, and otherwise the items live in the inherited InnerList. Rebuild moves detached
 * items into the worksheet, wrapping plain items in an ItemFilter and active items in their own
 * common filter, and then empties InnerList; if that fails, RestoreFilters takes the worksheet's
 * items back into InnerList. Add refuses a duplicate display name by returning -1 while Insert
 * throws, and Clear and RemoveAt both leave a DefaultFilterItem in place. XML serialization writes
 * the non-default items and reads them back through Add.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Xml;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Filter = GrapeCity.Spreadsheet.Filter;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Implements a collection of FilterItemCollection.
	/// </summary>
    [Serializable]
    public class FilterItemCollection
        : System.Collections.CollectionBase, ISerializeSupport
	{
        /// <summary>
        /// While this is null or not attached to a worksheet, IsAttachToWorksheet is false and
        /// every member works on InnerList alone. It is marked NonSerialized, so a
        /// binary-deserialized collection starts detached until this is set again.
        /// </summary>
        [NonSerialized]
        internal FilterColumnDefinition ColumnDefinition;

        /// <summary>
        /// Moves the items held in InnerList into the worksheet's auto filter and then empties
        /// InnerList. When a is true, an existing leading DefaultFilterItem is dropped first. When
        /// d is true, each item is placed at its list position, so the worksheet keeps the list
        /// order.
        /// </summary>
        internal void Rebuild(bool a, bool d = false)
        {
            try
            {
                var e = ColumnDefinition.ListBehavior;
                if (a && InnerList.Count > 0 && InnerList[0].GetType() == typeof(DefaultFilterItem))
                {
                    InnerList.RemoveAt(0);
                }
                // Any of the DefaultFilter, Blank or NonBlank flags needs a DefaultFilterItem at
                // index 0. A new one is created for the sheet only when the list does not already
                // start with one, so repeated calls do not stack defaults.
                if ((e & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter ||
                    (e & FilterListBehavior.Blank) == FilterListBehavior.Blank ||
                    (e & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
                {
                    if (InnerList.Count == 0 || InnerList[0].GetType() != typeof(DefaultFilterItem))
                    {
                        InnerList.Insert(0,
                            new DefaultFilterItem(ColumnDefinition.RowFilter.SheetView));
                    }
                }
                // b counts positions only when d is true; with d false each item is simply
                // appended in enumeration order.
                var b = 0;
                foreach (IFilterItem c in InnerList)
                {
                    if (d)
                    {
                        AddFilterToWorksheet(c, b, d);
                        b++;
                    }
                    else
                        AddFilterToWorksheet(c);
                }
                // InnerList is cleared only after every item has been handed to the worksheet, so
                // a failure above still leaves the list intact for the rollback.
                InnerList.Clear();
            }
            catch (Exception)
            {
                // A failure part-way leaves some items in the worksheet; RestoreFilters takes them
                // back out into InnerList before the same exception is rethrown.
                RestoreFilters();///rolback
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless the collection is attached. An ActiveFilterItem supplies its own
        /// common filter, created for the sheet here, and any other item is wrapped in an
        /// ItemFilter. The filter is appended to the column, and when b is not -1 the filter just
        /// added is moved to position b.
        /// </summary>
        internal void AddFilterToWorksheet(IFilterItem a, int b = -1, bool g = false)
        {
            if (IsAttachToWorksheet)
            {
                // The item is bound to the column's sheet before its filter is built from it.
                a.SheetView = ColumnDefinition.RowFilter.SheetView;
                Filter f; RangeAutoFilter d;
                if (a is ActiveFilterItem)
                {
                    var c =
                        a as ActiveFilterItem;
                    c.CreateCommonFilter(ColumnDefinition.RowFilter.SheetView);
                    f = c.CommonFilter;
                }
                else
                    f = new ItemFilter(a);
                d = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                // When the auto filter range's Row is -1, the column is given relative to the
                // range's first column; for example, ColumnIndex 5 with Range.Column 2 gives
                // column 3. Otherwise ColumnIndex is used as it is. Every worksheet access in this
                // class repeats this choice.
                d.AddFilter((d.Range.Row == -1
                    ? ColumnDefinition.ColumnIndex - d.Range.Column
                    : ColumnDefinition.ColumnIndex), f);

                if (b != -1)
                {
                    d.ChangeLastFilterItemPosition
                        (b, (d.Range.Row == -1
                            ? ColumnDefinition.ColumnIndex - d.Range.Column
                            : ColumnDefinition.ColumnIndex));
                }
            }
        }

        /// <summary>
        /// Undoes a partial Rebuild. The items behind the column's worksheet filters are gathered
        /// before those filters are removed, because afterwards the worksheet no longer holds them,
        /// and they then replace the contents of InnerList. Filters that hold no IFilterItem are
        /// removed but not kept.
        /// </summary>
        internal void RestoreFilters()///rollback
        {
            var a = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
            var b =
                AutoFilterExtensions.GetFilters
                    (a[(a.Range.Row == -1
                            ? ColumnDefinition.ColumnIndex - a.Range.Column
                            : ColumnDefinition.ColumnIndex)]);
            var c = GetWorksheetFilterItems();
            foreach (var d in b)
            {
                RemoveWorksheetFilter(d);
            }

            InnerList.Clear();
            foreach (var e in c)
            {
                InnerList.Add(e);
            }
        }

        /// <summary>
        /// Lists the IFilterItem behind each worksheet filter of the column in worksheet order,
        /// skipping filters that hold none, so the result can be shorter than Count. Called while
        /// detached, it throws InvalidProgramException.
        /// </summary>
        private List<IFilterItem> GetWorksheetFilterItems()
        {
            if (IsAttachToWorksheet)
            {
                var a = new List<IFilterItem>();
                var c = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                var b =
              AutoFilterExtensions.GetFilters
                  (c[(c.Range.Row == -1
                          ? ColumnDefinition.ColumnIndex - c.Range.Column
                          : ColumnDefinition.ColumnIndex)]);
                foreach (var d in b)
                {
                    if (d is IFilterItemHolder)
                    {
                        a.Add(((IFilterItemHolder)d).FilterItem);
                    }
                }
                return a;
            }
            throw new InvalidProgramException();
        }

        /// <summary>
        /// A null filter or a detached collection does nothing. Errors from the auto filter's
        /// removal are swallowed, and an ActiveFilterItem held by the filter still has its common
        /// filter released afterwards.
        /// </summary>
        internal void RemoveWorksheetFilter(Filter a)
        {
            if (IsAttachToWorksheet && a != null)
            {
                var c = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                try
                {
                    c.RemoveFilter((c.Range.Row == -1
                        ? ColumnDefinition.ColumnIndex - c.Range.Column
                        : ColumnDefinition.ColumnIndex), a, true);
                }
                catch
                {
                    //do nothing
                }
                if (a is IFilterItemHolder)
                {
                    var b =
                        ((IFilterItemHolder)a).FilterItem;
                    if (b is ActiveFilterItem)
                    {
                        ((ActiveFilterItem)b).ReleaseCommonFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>An enumerator for the entire collection. The default is null.</returns>
        public new IEnumerator GetEnumerator()
        {
            // While attached, enumeration runs over a freshly built list of the held items, so
            // filters that hold no IFilterItem are left out here even though the indexer converts
            // them.
            if (IsAttachToWorksheet)
            {
                var d = GetWorksheetFilterItems();
                return d.GetEnumerator();
            }
            return base.GetEnumerator();
        }

        #region Serialization code

        /// <summary>
        /// Constructor
        /// </summary>
        public FilterItemCollection()
        {
        }
        private bool IsAttachToWorksheet
        {
            get
            {
                return ColumnDefinition != null && ColumnDefinition.IsAttachToWorksheet;
            }
        }

        /// <summary>
        /// Binds the collection to a column definition; the public constructor leaves
        /// ColumnDefinition null, so such a collection works on InnerList until it is set.
        /// </summary>
        internal FilterItemCollection(FilterColumnDefinition a)
        {
            ColumnDefinition = a;
        }

        /// <summary>
        /// Gets the IFilterItem at the specified index.
        /// This is the indexer for the collection of FilterItemCollection.
        /// </summary>
        /// <returns>The item to retrieve.</returns>
        public IFilterItem this[int index]
        {
            get
            {
                if (IsAttachToWorksheet)
                {
                    var a = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                    var b = AutoFilterExtensions.GetFilters
                        (a[(a.Range.Row == -1
                           ? ColumnDefinition.ColumnIndex - a.Range.Column
                           : ColumnDefinition.ColumnIndex)])[index];
                    // A filter built by this collection carries its IFilterItem and that item is
                    // returned. Any other filter on the column is converted into an item through
                    // FilterConverter, using the auto filter's owner sheet.
                    if (b != null && b is IFilterItemHolder)
                    {
                        return ((IFilterItemHolder)b).FilterItem;
                    }
                    else
                        return FilterConverter.ConvertFilter(a.OwnerSheet, b);
                }
                else
                {
                    return (IFilterItem)InnerList[index];
                }
            }
        }

        /// <summary>
        /// Adds an IFilterItem to the end of the collection.
        /// </summary>
        /// <param name="filterItem">A IFilterItem to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(IFilterItem filterItem)
        {
            if (IsAttachToWorksheet)
            {
                // Duplicates are judged by DisplayName alone, a DefaultFilterItem's included. A
                // duplicate is refused by returning -1 rather than by throwing as Insert does.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].DisplayName.Equals(filterItem.DisplayName))
                    {
                        return -1;
                    }
                }
                AddFilterToWorksheet(filterItem);
                // The index is looked up afterwards by reference, because the auto filter decides
                // where the filter lands.
                return IndexOf(filterItem);
            }
            else
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (((IFilterItem)InnerList[i]).DisplayName.Equals(filterItem.DisplayName))
                    {
                        return -1;
                    }
                }
                InnerList.Add(filterItem);
                return InnerList.Count - 1;
            }
        }

        /// <summary>
        /// Returns the zero-based index of the first occurrence of a value in a one-dimensional Array or in a part of the Array.
        /// </summary>
        /// <param name="filterItem">A IFilterItem to locate.</param>
        /// <returns>The zero-based index of the first occurrence of value within the entire Array, if found; otherwise, Lower Bound-1.</returns>
        public int IndexOf(IFilterItem filterItem)
        {
            if (IsAttachToWorksheet)
            {
                var w = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                var d = AutoFilterExtensions.GetFilters
                    (w[(w.Range.Row == -1
                            ? ColumnDefinition.ColumnIndex - w.Range.Column
                            : ColumnDefinition.ColumnIndex)]);
                // Matches by reference on the held item, so an equal but distinct item, or a
                // filter holding no item, is never found and gives -1.
                for (int i = 0; i < d.Length; i++)
                {
                    if (d[i] is IFilterItemHolder && ((IFilterItemHolder)d[i]).FilterItem == filterItem)
                    {
                        return i;
                    }
                }
                return -1;
            }
            else
            {
                return InnerList.IndexOf(filterItem);
            }
        }

        /// <summary>
        /// Inserts a element into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="filterItem">The FilterItem to insert.</param>
        public void Insert(int index, IFilterItem filterItem)
        {
            var exist = false;///Only if this variable value is set to true then error has to be thrown.
            if (IsAttachToWorksheet)
            {
                // index may equal Count, which appends at the end.
                if (index < 0 || index > Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                for (int i = 0; i < Count; i++)
                {
                    // Unlike Add, a DefaultFilterItem is skipped here, so a custom item may share
                    // its display name; any other clash throws ArgumentException with a resource
                    // message.
                    if (this[i].GetType() != typeof(DefaultFilterItem) && this[i].DisplayName.Equals(filterItem.DisplayName))
                    {
                        exist = true;
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.DuplicatedCustomFilter"));
                    }
                }
            }
            else
            {

                if (index < 0 || index > InnerList.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (InnerList[i].GetType() != typeof(DefaultFilterItem) && ((IFilterItem)InnerList[i]).DisplayName.Equals(filterItem.DisplayName))
                    {
                        exist = true;
                        throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.DuplicatedCustomFilter"));
                    }
                }
            }

            if (!exist)/// Only if this variable's value is not set to true then next line of codes has to be executed.
            {
                if (IsAttachToWorksheet)
                {
                    // While attached, the filter is appended to the column and then moved to index
                    // by AddFilterToWorksheet.
                    AddFilterToWorksheet(filterItem, index);
                }
                else
                {
                    InnerList.Insert(index, filterItem);
                }
            }
        }

        /// <summary>
        /// Removes all filter items except the default filter item from the collection.
        /// </summary>
        public void Clear()
        {
            if (IsAttachToWorksheet)
            {
                var c = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                var b = (c.Range.Row == -1
                            ? ColumnDefinition.ColumnIndex - c.Range.Column
                            : ColumnDefinition.ColumnIndex);

                // FilterCount is read again on every pass, and e steps back after each removal so
                // the filter that shifted into slot e is checked too. For example, with Default,
                // A, B: A goes at e=1, e returns to 1 on the next pass, and B, now at 1, goes
                // next.
                for (int e = 0; e < c[b].FilterCount; e++)
                {
                    var f = c[b][e];
                    if (((IFilterItemHolder)f).FilterItem.GetType() != typeof(DefaultFilterItem))
                    {
                        c.RemoveFilter(b, f, true);
                        e--;
                    }

                }
            }
            else
            {

                // Same step-back as the attached branch, so no item is skipped after a removal
                // shifts the list.
                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (InnerList[i].GetType() != typeof(DefaultFilterItem))
                    {
                        InnerList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the specified IFilterItem from the collection.
        /// </summary>
        /// <param name="filterItem">The FilterItem to remove.</param>
        public void Remove(IFilterItem filterItem)
        {
            // IndexOf matches by reference, and the item is then removed at that position through
            // RemoveAt.
            int index = IndexOf(filterItem);
            RemoveAt(index);
        }

        /// <summary>
        /// Gets the total number of items in the collection.
        /// </summary>
        /// <returns>An integer specifying the total number of IFilterItems in the collection.</returns>
        public new int Count
        {
            get
            {
                // While attached, the count is the column's worksheet filter count, which includes
                // filters holding no IFilterItem.
                if (IsAttachToWorksheet)
                {
                    var d = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                    return d[(d.Range.Row == -1
                        ? ColumnDefinition.ColumnIndex - d.Range.Column
                        : ColumnDefinition.ColumnIndex)].FilterCount;
                }
                else
                    return base.Count;

            }
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            if (IsAttachToWorksheet)
            {
                var x = ColumnDefinition.RowFilter.SpreadCommonAutoFilter;
                // A DefaultFilterItem at index is left in place without an error, matching Clear.
                if (this[index].GetType() != typeof(DefaultFilterItem))
                {
                    var d = AutoFilterExtensions.GetFilterByIndex(x[(x.Range.Row == -1
                        ? ColumnDefinition.ColumnIndex - x.Range.Column
                        : ColumnDefinition.ColumnIndex)], index);
                    x.RemoveFilter((x.Range.Row == -1
                        ? ColumnDefinition.ColumnIndex - x.Range.Column
                        : ColumnDefinition.ColumnIndex), d, true);
                }
            }
            else
            {
                if (InnerList[index].GetType() != typeof(DefaultFilterItem))
                {
                    InnerList.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Serializes this class into the given XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter to serialize to.</param>
        /// <returns>True if the class is serialized successfully; false otherwise.</returns>
        public bool Serialize(XmlTextWriter w)
        {

            // b records whether the FilterItems wrapper is open, so it is written once and only
            // when at least one non-default item supporting ISerializeSupport exists. With none,
            // nothing is written and true is still returned.
            bool b = false;
            object o;
            for (int i = 0; i < Count; i++)
            {
                o = this[i];
                if (o.GetType() != typeof(DefaultFilterItem) && this[i] is ISerializeSupport)
                {
                    if (b == false)
                    {
                        w.WriteStartElement("FilterItems");
                        b = true;
                    }
                    Serializer.SerializeObject(o, "FilterItem", w);
                }
            }

            if (b)
            {
                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// [For internal use only]
        /// </summary>		
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Deserialize(XmlNodeReader r)
        {
            // Reads nothing and reports success; the overload taking a SheetView does the actual
            // reading.
            return true;
        }

        /// <summary>
        /// Deserializes a FilterItemCollection
        /// </summary>
        /// <param name="r">The XMLNodeReader to deserialize from.</param>
        /// <param name="sheetView">SheetView property value</param>
        /// <returns>True if the deserialization ended properly; false otherwise.</returns>
        public bool Deserialize(XmlNodeReader r, SheetView sheetView)
        {
            // While read is false, the next pass skips Read, so the node the reader is left on
            // after an item is deserialized is examined rather than passed over.
            bool read = true;
            while (true)
            {
                if (read == false)
                {
                    read = true;
                }
                else if (!(r.Read()))
                {
                    // Running out of input before the closing FilterItems tag returns false.
                    return false;
                }

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FilterItems"))
                        {
                            // An empty FilterItems element holds no items and ends reading at
                            // once.
                            if (r.IsEmptyElement)
                                return true;
                        }
                        else if (r.Name.Equals("FilterItem"))
                        {
                            string typeName = string.Empty;
                            Assembly asm = null;
                            bool flag = false;
                            // The class attribute names the type and the assembly attribute says
                            // where to load it from; an element with neither is ignored.
                            if (r.MoveToAttribute("class"))
                            {
                                typeName = r.Value;
                                flag = true;
                            }
                            if (r.MoveToAttribute("assembly"))
                            {
                                try
                                {
                                    asm = Assembly.Load(r.Value);
                                    flag = true;
                                }
                                catch
                                {
                                    // If the full assembly name fails to load and contains
                                    // "FarPoint.", loading is retried with only the text before
                                    // the first comma.
                                    if (r.Value.Contains("FarPoint."))
                                    {
                                        int idx = r.Value.IndexOf(",");
                                        if (idx > 0)
                                        {
                                            asm = Assembly.Load(r.Value.Substring(0, idx));
                                            flag = true;
                                        }
                                    }
                                }
                            }
                            if (flag)
                            {
                                // A class attribute without a loadable assembly is resolved
                                // against the executing assembly.
                                if (asm == null)
                                {
                                    asm = Assembly.GetExecutingAssembly();
                                }
                                r.MoveToElement();
                                Type itemType = asm.GetType(typeName);
                                // A type that resolves but is not a BaseFilterItem is rejected
                                // with InvalidCastException before any instance is created.
                                if (itemType != null && !typeof(BaseFilterItem).IsAssignableFrom(itemType))
                                {
                                    throw new InvalidCastException();
                                }
                                BaseFilterItem filterItem = (BaseFilterItem)Serializer.CreateObjectInstanceAndDeserialize(r, itemType);
                                filterItem.SheetView = sheetView;
                                // The item goes through Add, so an item whose DisplayName is
                                // already present is dropped without an error, and an attached
                                // collection sends it straight to the worksheet.
                                Add(filterItem);
                                read = false;
                                continue;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        // The closing FilterItems tag ends a normal read; other end tags and text
                        // nodes are passed over.
                        if (r.Name.Equals("FilterItems"))
                            return true;
                        break;
                }// end switch (r.NodeType)
            }

        }

        #endregion
    }
}
