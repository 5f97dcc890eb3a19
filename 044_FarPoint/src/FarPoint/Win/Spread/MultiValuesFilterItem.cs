/*
 * Defines a check-list filter for a column: a set of FilterItemValue entries plus a flag for
 * whether blank cells are included. The entries live in a FilterItemValueCollection attached to
 * this item, and the blank flag lives in a field, until the base class supplies a shared filter.
 * CreateCommonFilter moves the entries into a new MultiValuesItemFilter; from then on the
 * collection and FilterBlank read and write through CommonFilter, and OnReset copies both back
 * before dropping it. The item persists through versioned ISerializable keys, with fallbacks for
 * older key names, and through XML elements that follow the base class's output. Row filtering is
 * delegated to CheckListFilterItem.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;
using GrapeCity.Spreadsheet;
using System.Collections.Generic;
using _crp = GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents column values list for filter by check list.
    /// </summary>
    [Serializable()]
    public class MultiValuesFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
    {
        /// <summary>
        /// Written as MultiValuesFilterItem_saveVersion. The deserializing constructor reads the
        /// named keys only when the stored version is at least this value.
        /// </summary>
        private const int MultiValuesFilterVersion = 1;
        private bool displayAtTopOfList = false;
        /// <summary>
        /// Reach this through FilterItems, which creates and attaches a collection whenever the
        /// field is null.
        /// </summary>
        private FilterItemValueCollection valueFilterItems;
        /// <summary>
        /// Holds the blank flag only while no shared filter is in use; otherwise FilterBlank routes
        /// to CommonFilter.
        /// </summary>
        private bool filterBlank;
        /// <summary>
        /// Copies the flags but takes the source's collection instance rather than copying its
        /// entries. Both items then share one collection, which stays attached to the source item.
        /// </summary>
        public MultiValuesFilterItem(MultiValuesFilterItem item)
        {
            this.displayAtTopOfList = item.displayAtTopOfList;
            this.filterBlank = item.FilterBlank;
            this.valueFilterItems = item.FilterItems;
        }

        #region Serialize

        /// <summary>
        /// Deserializes an instance of the <see cref="MultiValuesFilterItem"/> class from the specified <see cref="System.Runtime.Serialization.SerializationInfo"/>.
        /// </summary>
        /// <param name="info">The source object.</param>
        /// <param name="context">The destination Context.</param>
        protected MultiValuesFilterItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A missing MultiValuesFilterItem_saveVersion key makes GetInt32 throw
            // SerializationException, which sends reading to the fallback key names in the catch
            // block.
            try
            {
                int saveVersion = info.GetInt32("MultiValuesFilterItem_saveVersion");
                if (saveVersion >= MultiValuesFilterItem.MultiValuesFilterVersion)
                {
                    this.displayAtTopOfList = info.GetBoolean("displayAtTopOfList");
                    this.filterBlank = info.GetBoolean("filterBlank");
                    int valueFilterItemCount = info.GetInt32("valueFilterItemsCount");
                    this.valueFilterItems = new FilterItemValueCollection();
                    // Attaching before the Add calls means each entry goes through the
                    // collection's Add. That call drops duplicates and picks the store by the
                    // current attachment state.
                    this.valueFilterItems.AttachTo(this);
                    for (int i = 0; i < valueFilterItemCount; i++)
                    {
                        // Entries are read back by index in the order GetObjectData wrote them.
                        // For a count of 3, the keys are valueFilterItems[0] to
                        // valueFilterItems[2].
                        this.valueFilterItems.Add((FilterItemValue)info.GetValue("valueFilterItems[" + i.ToString() + "]", typeof(FilterItemValue)));
                    }
                }
            }
            catch (SerializationException e)
            {
                #region Deserialize from legacy version
#pragma warning disable 168
                // The fallback tries three key sets in turn. It uses the short names when the
                // stored type is exactly this class, otherwise the namespace-qualified names, and
                // finally the class-qualified names if those are missing too. The collection read
                // here is not attached to this item.
                if (info.ObjectType == typeof(MultiValuesFilterItem))
                {
                    this.displayAtTopOfList = info.GetBoolean("a");
                    this.filterBlank = info.GetBoolean("d");
                    this.valueFilterItems = info.GetValue("c", typeof(FilterItemValueCollection)) as FilterItemValueCollection;
                }
                else
                {
                    try
                    {
                        this.displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.MultiValuesFilterItem+a");
                        this.filterBlank = info.GetBoolean("FarPoint.Win.Spread.MultiValuesFilterItem+d");
                        this.valueFilterItems = info.GetValue("FarPoint.Win.Spread.MultiValuesFilterItem+c", typeof(FilterItemValueCollection)) as FilterItemValueCollection;
                    }
                    catch (SerializationException ex)
                    {
                        this.displayAtTopOfList = info.GetBoolean("MultiValuesFilterItem+a");
                        this.filterBlank = info.GetBoolean("MultiValuesFilterItem+d");
                        this.valueFilterItems = info.GetValue("MultiValuesFilterItem+c", typeof(FilterItemValueCollection)) as FilterItemValueCollection;
                    }
                }
#pragma warning restore 168
                #endregion
            }
        }
        /// <summary>
        /// Provides an implementation of the <see cref="System.Runtime.Serialization.ISerializable"/> inteface.
        /// </summary>
        /// <param name="info">The destination object.</param>
        /// <param name="context">The destination Context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MultiValuesFilterItem_saveVersion", MultiValuesFilterItem.MultiValuesFilterVersion);
            info.AddValue("displayAtTopOfList", this.displayAtTopOfList);
            info.AddValue("filterBlank", this.FilterBlank);
            // The count is written first so the constructor knows how many indexed keys to read.
            info.AddValue("valueFilterItemsCount", this.valueFilterItems.Count);
            int i = 0;
            // When attached, enumerating the collection yields the shared filter's values, so the
            // saved entries match what the filter currently holds.
            foreach (FilterItemValue f in this.valueFilterItems)
            {
                info.AddValue("valueFilterItems[" + i.ToString() + "]", f, typeof(FilterItemValue));
                i++;
            }
        }
        public override bool Equals(object obj)
        {
            // Equality needs the base class to agree first, then the same blank flag and the same
            // entries in the same order, as checked by ContentEquals. GetHashCode uses only the
            // base hash, so items that differ only in entries still hash alike.
            if (!(obj is MultiValuesFilterItem) || !base.Equals(obj))
                return false;
            MultiValuesFilterItem item = (MultiValuesFilterItem)obj;
            return this.FilterBlank == item.FilterBlank && FilterItemValueCollection.ContentEquals(this.FilterItems, item.FilterItems);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool returnValue = base.Deserialize(r);
            if (returnValue)
            {
                // An empty element has no children, so reading stops after the base class's part.
                if (!r.IsEmptyElement)
                {
                    // The loop reads a node on every pass and ends at the MultiValuesFilter end
                    // tag or when the input runs out. Either way the method returns the base
                    // class's result.
                    bool newRead = true;
                    bool multiValuesElement = false;
                    bool displayAtTopOfListElement = false;
                    bool filterBlankElement = false;
                    bool endMultiValue = false;
                    do
                    {
                        if (newRead)
                        {
                            if (!r.Read()) break;
                        }
                        else
                            newRead = true;
                        switch (r.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                // Flags mark which child element is open so the following Text
                                // node can be routed. The ValueFilterItems element is handed to
                                // the collection's Deserialize, which reads its ValueFilterItem
                                // children and adds them.
                                if (r.Name.Equals("MultiValuesFilter"))
                                    multiValuesElement = true;
                                else if (r.Name.Equals("displayAtTopOfList"))
                                    displayAtTopOfListElement = true;
                                else if (r.Name.Equals("filterBlank"))
                                    filterBlankElement = true;
                                else if (r.Name.Equals("ValueFilterItems"))
                                    this.valueFilterItems.Deserialize(r);
                                break;
                            case System.Xml.XmlNodeType.Text:
                                // Serialize writes booleans as "True" or "False"; lowering them
                                // gives the "true" and "false" forms that XmlConvert.ToBoolean
                                // accepts.
                                if (displayAtTopOfListElement)
                                    this.displayAtTopOfList = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                else if (filterBlankElement)
                                    this.filterBlank = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                // Only the closing MultiValuesFilter tag ends the loop; other end
                                // tags just clear their flag.
                                if (multiValuesElement && r.Name.Equals("MultiValuesFilter"))
                                    endMultiValue = true;
                                else if (displayAtTopOfListElement && r.Name.Equals("displayAtTopOfList"))
                                    displayAtTopOfListElement = false;
                                else if (filterBlankElement && r.Name.Equals("filterBlank"))
                                    filterBlankElement = false;
                                break;
                        }
                    }
                    while (!endMultiValue);
                }
            }
            return returnValue;
        }
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            bool returnValue = base.Serialize(w);
            if (returnValue)
            {
                // After the base output, the layout is MultiValuesFilter containing
                // displayAtTopOfList, filterBlank and a ValueFilterItems wrapper around each
                // entry's ValueFilterItem element. This is the structure Deserialize walks.
                w.WriteStartElement("MultiValuesFilter");
                w.WriteElementString("displayAtTopOfList", this.displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("filterBlank", this.FilterBlank.ToString(CultureInfo.InvariantCulture));
                w.WriteStartElement("ValueFilterItems");
                this.valueFilterItems.Serialize(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return returnValue;
        }

        #endregion

        /// <summary>
        /// Gets the name that is display in the FilterName drop menu
        /// </summary>
        public override string DisplayName
        {
            get { return LocalizedStrings.GetString("DisplayName.MultiValuesFilter"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the filter item will be displayed at the top of the filter name list in drop menu.
        /// </summary>
        public override bool DisplayAtTopOfList
        {
            get { return displayAtTopOfList; }
            set { displayAtTopOfList = value; }
        }

        internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
        {
            // Each entry goes into the new shared filter through AddValue. The local collection is
            // then cleared and the blank flag copied across, so afterwards the shared filter holds
            // the entries.
            MultiValuesItemFilter spreadCommonMultiValue = new MultiValuesItemFilter(this);
            foreach (FilterItemValue itemValue in FilterItems)
            {
                spreadCommonMultiValue.AddValue(itemValue);
            }
            // Clear acts on whichever store the collection is using at this moment. That is the
            // local list while this item has no CommonFilter, and the shared filter's values
            // otherwise.
            this.FilterItems.Clear();
            ((_crp.MultiValuesFilter)spreadCommonMultiValue).FilterByBlank = this.FilterBlank;
            return spreadCommonMultiValue;
        }

        internal override void OnReset()
        {
            if (IsUseSpreadCommonData)
            {
                // RefreshInnerList must run before CommonFilter is cleared, because after that the
                // collection detaches and reads only its local list. The blank flag is read while
                // still routed to CommonFilter and written back afterwards, which stores it in the
                // local field.
                bool keepFilterBlank = FilterBlank;
                FilterItems.RefreshInnerList();
                CommonFilter = null;
                FilterBlank = keepFilterBlank;
            }
        }

        internal override bool HasCommonData()
        {
            return true;
        }

        #region IFilterItem and IMultiValueFilter implement

        /// <summary>
        /// Filter appropriate rows  in the column specified by name.
        /// </summary>
        /// <param name="columnIndex">Index of column to display filter UI for.</param>
        /// <returns>An array of the row indexes of the filter result.</returns>
        public override int[] Filter(int columnIndex)
        {
            // Passes -1 for both row bounds and false for sub-expressions, leaving their handling
            // to the four-argument form.
            return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntFilter3.Filter(int columnIndex, int filterStartRow, int filterEndRow)
        {
            return ((IIntFilter4)this).Filter(columnIndex, filterStartRow, filterEndRow, false);
        }

        int[] IIntFilter4.Filter(int columnIndex, int filterStartRow, int filterEndRow, bool includeSubExpression)
        {
            // Without worksheet data, row filtering is done by a CheckListFilterItem built from
            // the current entries, the owner sheet and the blank flag. With worksheet data this
            // method returns null and produces no row list.
            if (!HasWorksheetData)
            {
                CheckListFilterItem multiValues = new CheckListFilterItem(FilterItems);
                multiValues.SheetView = OwnerSheet;
                multiValues.FilterBlank = FilterBlank;
                return ((IIntFilter4)multiValues).Filter(columnIndex, filterStartRow, filterEndRow, includeSubExpression);
            }
            return null;
        }

        /// <summary>
        /// Test whether the this filter item should be displayed in the filter drop down window.
        /// </summary>
        /// <param name="columnIndex">The index of the column which is displayed filter drop down window.</param>
        /// <param name="filteredInRowList">The filtered in rows . Null is indicating no filter in other columns.</param>
        /// <returns>True if the filter item should be displayed in the filter drop down window; otherwise false.</returns>
        /// <remarks>For performance reason, please only the first filteredInRowList argument to calculate the performance
        /// if it is not null. If it is null, it means other columns has no filter expression so the current column can filter
        /// using its own filter criteria.</remarks>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return true;
        }

        #endregion

        #region IFilterItemUI Implement

        /// <summary>
        /// Gets label of  current type of filter, for example : FilterItemName""Icon Name + Label ""(Order by Color);If UISummaryShowFilterVale is false,only display FilterItemName--The name of the filter.
        /// </summary>
        public string Label
        {
            get
            {
                // Reads the field rather than FilterItems, so asking for the label never creates a
                // collection. With no entries the label reflects only the blank flag; any entry
                // gives the checklist label.
                FilterItemValueCollection fvc = valueFilterItems;
                if (fvc == null || fvc.Count == 0)
                {
                    if (FilterBlank)
                    {
                        return LocalizedStrings.GetString("MultiValuesFilter.byBlank");
                    }
                    else
                    {
                        return LocalizedStrings.GetString("MultiValuesFilter.byNotBlank");
                    }
                }
                return LocalizedStrings.GetString("MultiValuesFilter.byChecklist");
            }
        }

        /// <summary>
        /// Gets or sets object value to serialize filter value for xml file.
        /// </summary>
        public object ObjectValue
        {
            // Always null, and assignments are ignored.
            get { return null; }
            set { }
        }

        /// <summary>
        /// The get value indicated whether the object value  of IFilterItemUI is editable
        /// </summary>
        public bool IsObjectValueEditable
        {
            get { return false; }
        }

        #endregion IFilterItemUI Implement

        #region ICloneable Implement

        public object Clone()
        {
            // The copy gets its own collection built from the current entries, which are the
            // shared filter's values when attached, plus the same blank flag. Adding to or
            // removing from the clone's collection therefore does not change this item's
            // collection.
            return new MultiValuesFilterItem(this.FilterItems.Innerlist.ToArray())
            {
                FilterBlank = this.FilterBlank
            };
        }

        #endregion ICloneable Implement

        #region Properties

        /// <summary>
        /// Gets the collection of  FilterItemValue.
        /// </summary>
        public FilterItemValueCollection FilterItems
        {
            get
            {
                // Lazily creates and attaches an empty collection, which covers items constructed
                // with a null collection.
                if (valueFilterItems == null)
                {
                    valueFilterItems = new FilterItemValueCollection();
                    valueFilterItems.AttachTo(this);
                }
                return this.valueFilterItems; 
            }
        }

        public bool FilterBlank
        {
            get
            {
                // IsUseSpreadCommonData decides where the flag lives, and both the getter and the
                // setter test it the same way.
                if (IsUseSpreadCommonData)
                    return ((_crp.MultiValuesFilter)CommonFilter).FilterByBlank;
                return filterBlank;
            }
            set
            {
                if (IsUseSpreadCommonData)
                    ((_crp.MultiValuesFilter)CommonFilter).FilterByBlank = value;
                else
                    filterBlank = value;
            }
        }


        #endregion

        /// <summary>
        /// Attaching here lets the collection switch to the shared filter on its own once
        /// CommonFilter is set.
        /// </summary>
        public MultiValuesFilterItem()
        {
            valueFilterItems = new FilterItemValueCollection();
            valueFilterItems.AttachTo(this);
        }
        public MultiValuesFilterItem(IEnumerable<FilterItemValue> valueItems)
            : this()
        {
            // Values go through Add, so duplicates are dropped: [A, A, B] yields two entries.
            foreach (FilterItemValue val in valueItems)
            {
                this.FilterItems.Add(val);
            }
        }
        public MultiValuesFilterItem(FilterItemValue[] valueItems)
            : this()
        {
            foreach (FilterItemValue val in valueItems)
            {
                this.FilterItems.Add(val);
            }
        }

        /// <summary>
        /// Chains to base() instead of this(), so the given collection itself is used and attached
        /// to this item. A null argument leaves the field null until FilterItems creates one.
        /// </summary>
        public MultiValuesFilterItem(FilterItemValueCollection valueItems)
            : base()
        {
            if (valueItems != null)
            {
                this.valueFilterItems = valueItems;
                this.valueFilterItems.AttachTo(this);
            }
        }

        internal override bool IsSpecialItem()
        {
            return true;
        }
    }
}
