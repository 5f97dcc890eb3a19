/*
 * Holds the FilterItemValue entries of a check-list filter item in one of two stores. Until the
 * owning MultiValuesFilterItem has a shared filter (CommonFilter), entries live in the local items
 * list. Once attached, every read and write goes to the MultiValuesItemFilter instead and the
 * local list is bypassed. IsAttachToWorksheet is checked on each call, so the same instance
 * switches stores whenever the owner gains or drops its CommonFilter. RefreshInnerList copies the
 * shared values back into items before a detach, and both stores reject duplicates on Add.
 */
using System;
using GrapeCity.Spreadsheet;
using System.Collections.Generic;
using _crp = GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class FilterItemValueCollection : ICollection<FilterItemValue>, IEnumerable<FilterItemValue>, System.Collections.IEnumerable, ISerializeSupport
    {
        /// <summary>
        /// Set by AttachTo. It is excluded from binary serialization, so a deserialized collection
        /// stays detached until it is attached again.
        /// </summary>
        [NonSerialized]
        private MultiValuesFilterItem multiValuesFilterItem;

        /// <summary>
        /// The local store, read and written only while detached.
        /// </summary>
        internal List<FilterItemValue> items;

        /// <summary>
        /// This property and the three below expose the shared filter's raw arrays and lengths.
        /// When detached they return null or -1.
        /// </summary>
        internal string[] textFilterItems
        {
            get
            {
                if (!IsAttachToWorksheet) return null;
                return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).textFilterItems;
            }
        }

        internal DateGroupItem[] dateFilterItems
        {
            get
            {
                if (!IsAttachToWorksheet) return null;
                return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).dateFilterItems;
            }
        }

        internal int textItemsLength
        {
            get
            {
                if (!IsAttachToWorksheet) return -1; 
                return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).textItemsLength;
            }
        }

        internal int dateItemsLength
        {
            get
            {
                if (!IsAttachToWorksheet) return -1;
                return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).dateItemsLength;
            }
        }
        
        /// <summary>
        /// Used for UI
        /// </summary>
        internal List<FilterItemValue> Innerlist
        {
            get
            {
                // When attached, this returns the list that ToValueList builds from the shared
                // filter rather than items.
                if (IsAttachToWorksheet)
                    return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).ToValueList();

                return items; 
            }
            set 
            {
                // The setter applies only in the detached state, and it creates a new empty items
                // list itself.
                if (IsAttachToWorksheet)
                    throw new InvalidOperationException();
                items = new List<FilterItemValue>();
            }
        }

        internal static bool ContentEquals(FilterItemValueCollection x, FilterItemValueCollection y)
        {
            // A null against a collection is unequal. Two nulls pass this check and then match by
            // reference on the next line.
            if (x == null && y != null || x != null && y == null)
                return false;
            if (object.ReferenceEquals(x, y))
                return true;
            int xCount = x.Count;
            int yCount = y.Count;
            if (xCount != yCount)
                return false;
            // A detached and an attached collection are equal only when both are empty; otherwise
            // their stores are not compared at all.
            if (x.IsAttachToWorksheet != y.IsAttachToWorksheet)
            {
                if (x.Count == 0 && y.Count == 0 )
                    return true;
                return false;
            }
            if (x.IsAttachToWorksheet && y.IsAttachToWorksheet)
            {
                // Identical array references end the check early. Otherwise the arrays are
                // compared slot by slot over their full Length, null slots included, so two nulls
                // in the same slot count as matching.
                if (x.textFilterItems == y.textFilterItems && x.dateFilterItems == y.dateFilterItems)
                    return true;
                if (x.textFilterItems.Length != y.textFilterItems.Length || x.dateFilterItems.Length != y.dateFilterItems.Length)
                    return false;
                for (int i = 0; i < x.textFilterItems.Length; i++)
                {
                    string xstring = x.textFilterItems[i];
                    string ystring = y.textFilterItems[i];

                    if (xstring == null && ystring != null || xstring != null && ystring == null)
                        return false;
                    if (xstring != null)
                    {
                        if (!xstring.Equals(ystring))
                            return false;
                    }
                }
                for (int i = 0; i < x.dateFilterItems.Length; i++)
                {
                    DateGroupItem xd = x.dateFilterItems[i];
                    DateGroupItem yd = y.dateFilterItems[i];
                    // Two date items match when CompareTo returns 0.
                    if (xd.CompareTo(yd) != 0)
                        return false;
                }
            } 
            else
            {
                if (object.ReferenceEquals(x.Innerlist, y.Innerlist))
                    return true;
                // Detached lists compare with FilterItemValue.Equals at each index, so order
                // matters. For example, [A, B] against [B, A] fails at index 0 even though both
                // lists hold the same entries.
                for (int i = 0; i < xCount; i++)
                {
                    FilterItemValue xInner = x.Innerlist[i];
                    FilterItemValue yInner = y.Innerlist[i];
                    if (xInner == null && yInner != null || xInner != null && yInner == null)
                        return false;
                    if (xInner != null)
                    {
                        if (!xInner.Equals(yInner))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This runs before any AttachTo, so the setter takes the detached branch and does not
        /// throw.
        /// </summary>
        public FilterItemValueCollection()
        {
            Innerlist = new List<FilterItemValue>();
        }

        /// <summary>
        /// Attached means the owner is set and currently has a CommonFilter. AttachTo alone is not
        /// enough.
        /// </summary>
        internal bool IsAttachToWorksheet { get {return multiValuesFilterItem != null && multiValuesFilterItem.CommonFilter != null;}}

        internal void AttachTo(MultiValuesFilterItem item)
        {
            multiValuesFilterItem = item;
        }
        /// <summary>
        /// Copies the shared filter's values into items so they remain readable once the owner
        /// clears its CommonFilter.
        /// </summary>
        internal void RefreshInnerList()
        {
            if (IsAttachToWorksheet)
            {
                items = ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).ToValueList();
            }
        }

        #region ICollection<FilterItemValue> Members

        /// <summary>
        /// Duplicates are skipped in both stores. In the attached case, Contains asks the shared
        /// filter before AddValue is called.
        /// </summary>
        public void Add(FilterItemValue item)
        {
            if (IsAttachToWorksheet)
            {
                if (!Contains(item))
                {
                    MultiValuesItemFilter w = multiValuesFilterItem.CommonFilter as MultiValuesItemFilter;
                    w.AddValue(item);
                }
            }
            else
            {
                if (!Innerlist.Contains(item))
                    Innerlist.Add(item);
            }
        }

        public void Clear()
        {
            if (IsAttachToWorksheet)
            {
                ((MultiValuesFilter)multiValuesFilterItem.CommonFilter).RemoveAll();
            }
            else
            {
                Innerlist.Clear();
            }
        }

        public bool Contains(FilterItemValue item)
        {
            if (IsAttachToWorksheet)
            {
                return ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).ContainsValue(item);
            }
            return Innerlist.Contains(item);
        }

        public void CopyTo(FilterItemValue[] array, int arrayIndex)
        {
            if (IsAttachToWorksheet)
            {
                List<FilterItemValue> tmp = ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).ToValueList();
                FilterItemValue[] _innerlist = tmp.ToArray();
                _innerlist.CopyTo(array, arrayIndex);
            }
            else
            {
                Innerlist.CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                if (IsAttachToWorksheet)
                {
                    // The attached count sums date group items and text items. For example, 2
                    // dates plus 3 strings gives 5.
                    return ((MultiValuesFilter)multiValuesFilterItem.CommonFilter).DateGroupItemCount + ((MultiValuesFilter)multiValuesFilterItem.CommonFilter).TextItemCount;
                }
                return Innerlist.Count;
            }
        }

        bool ICollection<FilterItemValue>.IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(FilterItemValue item)
        {
            if (IsAttachToWorksheet)
            {
                if (item != null && Contains(item))
                {
                    // The shared filter stores dates as DateGroupItem and text as plain strings,
                    // so the entry is converted to the matching form before removal. A null item,
                    // or one that is not contained, returns false without touching the filter.
                    if (item.valueType == FilterItemValue.ValueType.DateTime)
                    {
                        ((MultiValuesFilter)multiValuesFilterItem.CommonFilter).Remove(item.ToDateGroupItem());
                    }
                    else
                    {
                        ((MultiValuesFilter)multiValuesFilterItem.CommonFilter).Remove(item.stringValue);
                    }
                    return true;
                }
                return false;
            }
            bool result = Innerlist.Remove(item);
            return result;
        }

        #endregion

        #region IEnumerator Members

        public IEnumerator<FilterItemValue> GetEnumerator()
        {
            // Enumerates the shared filter's values, as returned by ToValueList, when attached;
            // otherwise enumerates the local list.
            if (IsAttachToWorksheet)
            {
                List<FilterItemValue> itemvalues = ((MultiValuesItemFilter)multiValuesFilterItem.CommonFilter).ToValueList();
                return itemvalues.GetEnumerator();
            }
            return Innerlist.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (IsAttachToWorksheet)
            {
                return this.GetEnumerator();
            }
            return Innerlist.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Writes only the ValueFilterItem elements, with no wrapper; the caller supplies the
        /// surrounding element. Because it reads through Innerlist, an attached collection writes
        /// the shared filter's values.
        /// </summary>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            for (int i = 0; i < Innerlist.Count; i++)
            {
                Innerlist[i].Serialize(w);
            }
            return true;
        }

        /// <summary>
        /// Reads forward from the current node. Each ValueFilterItem element becomes a new entry
        /// that is added through Add, which drops duplicates, and an entry whose own Deserialize
        /// returns false is skipped.
        /// </summary>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            do
            {
                if (!r.Read()) return false;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("ValueFilterItem"))
                        {
                            FilterItemValue value = new FilterItemValue();
                            if (value.Deserialize(r))
                                this.Add(value);
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // Returns true at a ValueFilterItem end tag seen by this loop, and false
                        // when the reader runs out of nodes.
                        if (r.Name.Equals("ValueFilterItem")) return true;
                        break;
                }
            }
            while (true);
        }
    }
}
