/*
 * Keeps the filter items of one filter column in one of two modes. While the owning column is not
 * attached to a worksheet, items live in the CollectionBase inner list. Once it is attached, every
 * read and write goes to the filters that the shared auto filter holds for that column. Commit
 * pushes the local items into the worksheet filters and RestoreItems pulls them back, so the same
 * item objects move between the two stores. DefaultFilterItem entries are treated as fixed: Clear
 * and RemoveAt keep them, and Serialize skips them.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Represents the collection of items in a filter.
    /// </summary>
    [Serializable]
    public class FilterItemCollection : System.Collections.CollectionBase, ISerializeSupport
    {
        /// <summary>
        /// Binary serialization does not write this field, so a deserialized collection has a null
        /// owner and works on the local list.
        /// </summary>
        [NonSerialized]
        internal FilterColumnDefinition OwnerColumn;
        /// <summary>
        /// Pushes the locally held items into the worksheet filters, then empties the local list.
        /// When a is true, a leading DefaultFilterItem is dropped first. Whenever the column's
        /// ListBehavior has the DefaultFilter, Blank or NonBlank flag, a DefaultFilterItem is then
        /// put at index 0, so it is added first. On any exception, RestoreItems pulls the worksheet
        /// items back into the list and the exception is rethrown.
        /// </summary>
        internal void Commit(bool a, bool b = false)
        {
            try
            {
                FilterListBehavior filterListBehavior = this.OwnerColumn.ListBehavior;
                if (a && base.InnerList.Count > 0 && base.InnerList[0].GetType() == typeof(DefaultFilterItem))
                {
                    base.InnerList.RemoveAt(0);
                }
                if ((filterListBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter ||
                    (filterListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank ||
                    (filterListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
                {
                    // A DefaultFilterItem is only inserted when none already leads, so a repeated
                    // Commit does not stack a second one at index 0.
                    if ((base.InnerList.Count == 0 || base.InnerList[0].GetType() != typeof(DefaultFilterItem)))
                    {
                        base.InnerList.Insert(0, new DefaultFilterItem(this.OwnerColumn.RowFilter.SheetView));
                    }
                }
                int num = 0;
                foreach (IFilterItem item in base.InnerList)
                {
                    if (b)
                    {
                        // Passing the running position keeps the worksheet order equal to the list
                        // order: with [Default, A, B], the filters are moved to positions 0, 1 and
                        // 2 in turn. When b is false, each item is simply appended.
                        this.AddItemToWorksheet(item, num, b);
                        num++;
                    }
                    else
                    {
                        this.AddItemToWorksheet(item, -1, false);
                    }
                }
                // The list is emptied only after the loop, because the foreach over InnerList must
                // not see the list change while it runs.
                base.InnerList.Clear();
            }
            catch (Exception)
            {
                this.RestoreItems();
                throw;
            }
        }
        /// <summary>
        /// Adds one item as a filter on the owner column and does nothing in list mode. An
        /// IAutoFilterHost item is bound to the sheet and supplies its own Filter2, and any other
        /// item is wrapped in a DefaultFilterCreator. The filter is always appended first. When b
        /// is not -1, it is then moved from the last slot to index b, which is how Insert and an
        /// ordered Commit place items.
        /// </summary>
        internal void AddItemToWorksheet(IFilterItem a, int b = -1, bool c = false)
        {
            if (this.IsAttachToWorksheet)
            {
                a.SheetView = this.OwnerColumn.RowFilter.SheetView;
                GrapeCity.Spreadsheet.Filter d;
                if (a is IAutoFilterHost)
                {
                    var iconFilter = (a as IAutoFilterHost);
                    iconFilter.AttachSheetView(this.OwnerColumn.RowFilter.SheetView);
                    d = iconFilter.Filter2;
                }
                else
                {
                    d = new DefaultFilterCreator(a);
                }
                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;
                
                // The column slot rule repeated throughout the class: with a range whose Row is -1
                // and Column 2, column 5 maps to slot 3; with any other Row, column 5 is used as
                // is.
                commonAutoFilter.AddFilter(commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex, d, false, false, false, false);

                if (b != -1)
                {
                    commonAutoFilter.ChangeLastFilterItemPosition(b, commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// Moves the items back from the worksheet into the local list. It snapshots the column's
        /// items first, removes each filter from the worksheet, then refills the inner list in
        /// worksheet order. Only filters that implement IFilterItemProvider yield an item, so any
        /// other filter is removed without being kept. The column must be attached, because
        /// GetWorksheetItems throws otherwise.
        /// </summary>
        internal void RestoreItems()
        {
            AutoFilterAdapter spreadCommonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;
            GrapeCity.Spreadsheet.Filter[] filters = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetFilters(spreadCommonAutoFilter[spreadCommonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - spreadCommonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex]);

            // This read must come before the removals below, because once the filters are gone the
            // worksheet no longer lists their items.
            List<IFilterItem> innerList = GetWorksheetItems();

            foreach (var item in filters)
            {
                RemoveWorksheetFilter(item);
            }
            base.InnerList.Clear();

            foreach (var item in innerList)
            {
                base.InnerList.Add(item);
            }
        }

        /// <summary>
        /// Builds a snapshot list, in worksheet order, of the items behind the column's filters,
        /// skipping filters that are not IFilterItemProvider. Calling it in list mode throws
        /// InvalidProgramException.
        /// </summary>
        private List<IFilterItem> GetWorksheetItems()
        {
            if (IsAttachToWorksheet)
            {
                List<IFilterItem> filterList = new List<IFilterItem>();

                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                var filters = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetFilters(commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex]);

                foreach (var item in filters)
                {
                    if (item is IFilterItemProvider)
                    {
                        filterList.Add(((IFilterItemProvider)item).FilterItem);
                    }
                }

                return filterList;
            }

            throw new System.InvalidProgramException();
        }

        /// <summary>
        /// Removes one filter from the column; a null filter or list mode makes this a no-op.
        /// Exceptions from the removal are ignored, and the item behind the filter, if it is an
        /// IAutoFilterHost, is refreshed either way.
        /// </summary>
        internal void RemoveWorksheetFilter(GrapeCity.Spreadsheet.Filter a)
        {
            if (this.IsAttachToWorksheet && a != null)
            {
                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                try
                {
                    commonAutoFilter.RemoveFilter(commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex, a, true);
                }
                catch
                {
                    ;
                }

                if (a is IFilterItemProvider)
                {
                    IFilterItem filterItem = ((IFilterItemProvider)a).FilterItem;

                    if (filterItem is IAutoFilterHost)
                    {
                        ((IAutoFilterHost)filterItem).Refresh();
                    }
                
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An object that implements IEnumerator</returns>
        /// <seealso cref="System.Collections.IEnumerable.GetEnumerator"/>
        public IEnumerator GetEnumerator()
        {
            // The enumerator runs over a snapshot, so later changes to the worksheet filters do
            // not affect it. Unlike the indexer, this leaves out filters that are not
            // IFilterItemProvider, so it can yield fewer items than Count.
            if (this.IsAttachToWorksheet)
            {
                List<IFilterItem> filterList = GetWorksheetItems();

                return filterList.GetEnumerator();
            }

            return base.GetEnumerator();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterItemCollection"/> class.
        /// </summary>
        public FilterItemCollection()
        {
        }

        /// <summary>
        /// Worksheet mode needs both a non-null owner and an owner that reports being attached; in
        /// every other case members work on the local list.
        /// </summary>
        bool IsAttachToWorksheet
        {
            get
            {
                return this.OwnerColumn != null && this.OwnerColumn.IsAttachToWorksheet;
            }
        }
        
        internal FilterItemCollection(FilterColumnDefinition columnDefinition)
        {
            this.OwnerColumn = columnDefinition;
        }

        /// <summary>
        /// Gets the <see cref="IFilterItem"/> at the specified index.
        /// </summary>
        /// <value>A <see cref="IFilterItem"/>.</value>
        public IFilterItem this[int index]
        {
            // In worksheet mode, index addresses the column's filter array. A filter that carries
            // its own item returns that object, and any other filter is converted by
            // FilterHelpers.ToSpreadFilterItem. An index out of range throws in both modes.
            get
            {
                if (IsAttachToWorksheet)
                {
                    var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                    var filter = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetFilters(commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex])[index];
                    
                    if (filter != null && filter is IFilterItemProvider)
                    {
                        return ((IFilterItemProvider)filter).FilterItem;
                    }

                    return FilterHelpers.ToSpreadFilterItem(commonAutoFilter.Worksheet, filter);
                }

                return (IFilterItem)base.InnerList[index];
            }
        }


        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Add/*'/>
        public int Add(IFilterItem filterItem)
        {
            // Duplicates are judged by DisplayName alone with an ordinal, case-sensitive compare,
            // and DefaultFilterItem names count too. A duplicate is rejected by returning -1
            // rather than throwing. IconFilterItem.DisplayName is one fixed resource string, so a
            // second IconFilterItem is always rejected even when its icon differs.
            if (IsAttachToWorksheet)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].DisplayName.Equals(filterItem.DisplayName))
                    {
                        return -1;
                    }
                }
                
                this.AddItemToWorksheet(filterItem, -1, false);

                return IndexOf(filterItem);
            }
                
            for (int i = 0; i < base.InnerList.Count; i++)
            {
                if (((IFilterItem)base.InnerList[i]).DisplayName.Equals(filterItem.DisplayName))
                {
                    return -1;
                }
            }
            
            base.InnerList.Add(filterItem);

            // Example: adding a new name to a list of two items returns 2.
            return base.InnerList.Count - 1;
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/IndexOf/*'/>
        public int IndexOf(IFilterItem filterItem)
        {
            // Worksheet mode matches by reference against the item behind each IFilterItemProvider
            // filter. List mode uses ArrayList.IndexOf, which calls Equals. So for IconFilterItem,
            // whose Equals compares icons, a different instance with the same icon is found only
            // in list mode.
            if (IsAttachToWorksheet)
            {
                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                var filter = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetFilters(commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex]);

                for (int i = 0; i < filter.Length; i++)
                {
                    if ((filter[i] is IFilterItemProvider) && ((IFilterItemProvider)filter[i]).FilterItem == filterItem)
                    {
                        return i;
                    }
                }

                return -1;
            }
            
            return base.InnerList.IndexOf(filterItem);
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Insert/*'/>
        public void Insert(int index, IFilterItem filterItem)
        {
            // Index may equal Count, which appends. Unlike Add, a duplicate DisplayName throws
            // ArgumentException, and DefaultFilterItem entries are left out of the duplicate
            // check.
            bool duplicate = false;

            if (IsAttachToWorksheet)
            {
                if (index < 0 || index > Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                
                for (int i = 0; i < Count; i++)
                {
                    if ((this[i].GetType() != typeof(DefaultFilterItem)) && this[i].DisplayName.Equals(filterItem.DisplayName))
                    {
                        duplicate = true;
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedCustomFilter"));
                    }
                }
            }
            else
            {
                if (index < 0 || index > base.InnerList.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                for (int i = 0; i < base.InnerList.Count; i++)
                {
                    if ((base.InnerList[i].GetType() != typeof(DefaultFilterItem)) && ((IFilterItem)base.InnerList[i]).DisplayName.Equals(filterItem.DisplayName))
                    {
                        duplicate = true;
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedCustomFilter"));
                    }
                }
            }

            if (!duplicate)
            {
                if (IsAttachToWorksheet)
                {
                    // The item is appended to the worksheet first, then the new filter is moved
                    // from the last slot to index.
                    this.AddItemToWorksheet(filterItem, index, false);
                    return;
                }
                    
                base.InnerList.Insert(index, filterItem);
            }
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Clear/*'/>
        public new void Clear()
        {
            // Removes every item except DefaultFilterItem entries, in both modes.
            if (IsAttachToWorksheet)
            {
                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                // FilterCount is reread on every pass, and i steps back after a removal so the
                // filter that slid into slot i is checked too. Example: [Default, A, B] keeps
                // Default at 0, removes A at 1, then removes B once it has moved into 1, ending
                // with one filter. Every filter in the column must implement IFilterItemProvider,
                // or the cast below throws.
                for (int i = 0; i < commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex].FilterCount; i++)
                {
                    var filter = commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex][i];

                    if (((IFilterItemProvider)filter).FilterItem.GetType() != typeof(DefaultFilterItem))
                    {
                        commonAutoFilter.RemoveFilter(commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex, filter, true);
                        i--;
                    }
                }
            }
            else
            {
                // Uses the same step-back rule as above, applied to the local list.
                for (int i = 0; i < base.InnerList.Count; i++)
                {
                    if (base.InnerList[i].GetType() != typeof(DefaultFilterItem))
                    {
                        base.InnerList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Remove/*'/>
        public void Remove(IFilterItem filterItem)
        {
            // An item that is not found gives -1, and RemoveAt(-1) then throws rather than doing
            // nothing.
            int index = IndexOf(filterItem);
            
            RemoveAt(index);
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Count/*'/>
        public new int Count
        {
            get
            {
                // In worksheet mode this is the column's FilterCount, which includes filters that
                // enumeration skips.
                if (IsAttachToWorksheet)
                {
                    var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                    return commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex].FilterCount;
                }

                return base.Count;
            }
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/RemoveAt/*'/>
        public new void RemoveAt(int index)
        {
            // A DefaultFilterItem at index is silently kept in both modes. In worksheet mode the
            // filter is looked up by position with GetFilterByIndex and then removed.
            if (IsAttachToWorksheet)
            {
                var commonAutoFilter = this.OwnerColumn.RowFilter.SpreadCommonAutoFilter;

                if (this[index].GetType() != typeof(DefaultFilterItem))
                {
                    var filter = GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetFilterByIndex(commonAutoFilter[commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex], index);

                    commonAutoFilter.RemoveFilter(commonAutoFilter.Range.Row == -1 ? this.OwnerColumn.ColumnIndex - commonAutoFilter.Range.Column : this.OwnerColumn.ColumnIndex, filter, true);
                }
            }
            else
            {
                if (base.InnerList[index].GetType() != typeof(DefaultFilterItem))
                {
                    base.InnerList.RemoveAt(index);
                }
            }
        }
        
        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Serialize/*'/>
        public bool Serialize(XmlTextWriter w)
        {
            // The FilterItems wrapper is opened only when the first serializable, non-default item
            // is met, so a collection with none writes nothing at all. The method returns true in
            // every case.
            bool flag = false;

            for (int i = 0; i < Count; i++)
            {
                object obj = this[i];

                if (obj.GetType() != typeof(DefaultFilterItem) && this[i] is ISerializeSupport)
                {
                    if (!flag)
                    {
                        w.WriteStartElement("FilterItems");
                        flag = true;
                    }

                    Serializer.SerializeObject(obj, "FilterItem", w);
                }
            }

            if (flag)
            {
                w.WriteEndElement(); 
            }

            return true;
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/Deserialize/*'/>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool Deserialize(XmlNodeReader r)
        {
            // Consumes nothing from the reader and reports success; the overload taking a
            // SheetView reads the items.
            return true;
        }

        /// <include file='CodeDoc/FilterItemCollection.xml' path='FilterItemCollection/DeserializeSheetView/*'/>
        public bool Deserialize(XmlNodeReader r, SheetView sheetView)
        {
            // flag decides whether to advance the reader before each node. After a FilterItem is
            // deserialized it is cleared, so the node the reader now sits on is examined before
            // reading again. The method returns true at an empty FilterItems element or at its end
            // tag, and false if the input runs out first.
            bool flag = true;

            while (true)
            {
                if (flag)
                {
                    if (!r.Read())
                        break;
                }
                else
                    flag = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:

                        if (r.Name.Equals("FilterItems"))
                        {
                            if (r.IsEmptyElement)
                                return true;
                        }
                        else if (r.Name.Equals("FilterItem"))
                        {
                            string className = string.Empty;
                            Assembly asm = null;
                            bool valid = false;

                            // An element with neither a class nor an assembly attribute stays
                            // invalid and is skipped.
                            if (r.MoveToAttribute("class"))
                            {
                                className = r.Value;
                                valid = true;
                            }

                            if (r.MoveToAttribute("assembly"))
                            {
                                try
                                {
                                    asm = Assembly.Load(r.Value);
                                    valid = true;
                                }
                                catch
                                {
                                    // Only names containing "FarPoint." are retried, using the
                                    // text before the first comma as the simple assembly name. A
                                    // failure of this retry is not caught.
                                    if (r.Value.Contains("FarPoint."))
                                    {
                                        int pos = r.Value.IndexOf(",");
                                        if (pos > 0)
                                        {
                                            asm = Assembly.Load(r.Value.Substring(0, pos)); // load only the assembly name
                                            valid = true;
                                        }
                                    }
                                }
                            }

                            if (valid)
                            {
                                // With no assembly attribute, the type is looked up in the
                                // executing assembly.
                                if (asm == null)
                                    asm = Assembly.GetExecutingAssembly();

                                // Moves the reader back from the attribute to the element, so
                                // deserialization starts at the element.
                                r.MoveToElement();
                                Type itemType = asm.GetType(className);
                                // A type that resolves but is not a BaseFilterItem throws
                                // InvalidCastException.
                                if (itemType != null && !typeof(BaseFilterItem).IsAssignableFrom(itemType))
                                    throw new InvalidCastException();
                                BaseFilterItem filterItem = 
                                    (BaseFilterItem)Serializer.CreateObjectInstanceAndDeserialize(r, itemType);
                                filterItem.SheetView = sheetView;
                                // The item goes through Add, so one whose DisplayName matches an
                                // existing item is dropped without an error.
                                Add(filterItem);
                                flag = false;
                            }
                        }
                        break;

                    case XmlNodeType.Text:
                        break;

                    case XmlNodeType.EndElement:

                        if (r.Name.Equals("FilterItems"))
                            return true;
                        break;

                }
            }

            return false;
        }

    }

}
