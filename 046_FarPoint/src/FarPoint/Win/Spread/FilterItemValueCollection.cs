/*
 * Keeps a set of filter values in one of two places: a local list while detached, or the worksheet
 * filter of the owning MultiValuesFilterItem once that owner has a spreadFilter. Every member
 * checks IsAttachToWorksheet on each call. It then either works on the local list or casts
 * owner.spreadFilter and delegates to it, so one instance switches its backing store when the
 * owner gains or drops its filter. RefreshItems copies the filter's values back into the local
 * list, and ResetItemState relies on this before clearing spreadFilter. AreEqual compares two
 * collections across both modes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Spreadsheet;
using System.Linq;
using Globalization = System.Globalization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a collection of <see cref="FilterItemValue"/>.
	/// </summary>
	[Serializable]
	public class FilterItemValueCollection : ICollection<FilterItemValue>, ISerializeSupport
	{
		/// <summary>
		/// Local backing store, used only while detached. Reads go through Innerlist so they follow
		/// the current mode.
		/// </summary>
		internal List<FilterItemValue> items;
		/// <summary>
		/// Not serialized, so a deserialized collection has no owner and stays detached until
		/// AttachTo is called.
		/// </summary>
		[NonSerialized]
		private MultiValuesFilterItem owner;

		/// <summary>
		/// Null while detached. Callers read it only up to textItemsLength, which is -1 while
		/// detached.
		/// </summary>
		internal string[] textFilterItems
		{
			get
			{
				if (!IsAttachToWorksheet)
				{
					return null;
				}
				return ((ListValuesFilter)owner.spreadFilter).textFilterItems;
			}
		}

		internal DateGroupItem[] dateFilterItems
		{
			get
			{
				if (!IsAttachToWorksheet)
				{
					return null;
				}
				return ((ListValuesFilter)owner.spreadFilter).dateFilterItems;
			}
		}

		/// <summary>
		/// -1 marks the detached state, so a loop bounded by this value runs zero times.
		/// </summary>
		internal int textItemsLength
		{
			get
			{
				if (!IsAttachToWorksheet)
				{
					return -1;
				}
				return ((ListValuesFilter)owner.spreadFilter).textItemsLength;
			}
		}

		internal int dateItemsLength
		{
			get
			{
				if (!IsAttachToWorksheet)
				{
					return -1;
				}
				return ((ListValuesFilter)owner.spreadFilter).dateItemsLength;
			}
		}

		/// <summary>
		/// While attached, a read returns the filter's GetValues result rather than the local list.
		/// The setter throws while attached; otherwise it installs a new empty list whatever value
		/// is assigned.
		/// </summary>
		internal List<FilterItemValue> Innerlist
		{
			get
			{
				if (IsAttachToWorksheet)
				{
					return ((ListValuesFilter)owner.spreadFilter).GetValues();
				}
				return this.items;
			}
			set
			{
				if (IsAttachToWorksheet)
				{
					throw new InvalidOperationException();
				} 
				else
				{
					items = new List<FilterItemValue>();
				}
			}
		}

		internal static bool AreEqual(FilterItemValueCollection left, FilterItemValueCollection right)
		{
			// When both are null this test fails, and the reference check below returns true. When
			// exactly one is null the result is false.
			if ((left == null && right != null) || (left != null && right == null))
			{
				return false;
			}
			if (left == right)
				return true;
			int count1 = left.Count;
			int count2 = right.Count;
			if (count1 != count2)
			{
				return false;
			}

			// An attached and a detached collection count as equal only when both are empty. For
			// example, counts 0 and 0 give true even though their stores differ.
			if (left.IsAttachToWorksheet != right.IsAttachToWorksheet)
			{
				if (left.Count == 0 && right.Count == 0)
				{
					return true;
				}
				return false;
			}
			if (left.IsAttachToWorksheet && right.IsAttachToWorksheet)
			{
                // The same backing arrays on both sides mean the same content, so the element
                // loops are skipped.
                if (left.textFilterItems == right.textFilterItems && left.dateFilterItems == right.dateFilterItems)
                    return true;
                // textFilterItems and dateFilterItems are read only up to textItemsLength and
                // dateItemsLength.
                if (left.textItemsLength != right.textItemsLength || left.dateItemsLength != right.dateItemsLength)
				{
					return false;
				}
				for (int i = 0; i < left.textItemsLength; i++)
				{
					var item1 = left.textFilterItems[i];
					var item2 = right.textFilterItems[i];
					if ((item1 == null && item2 != null) || (item1 != null && item2 == null))
					{
						return false;
					}
					if (item1 != null && !item1.Equals(item2))
					{
						return false;
					}
				}
				for (int i = 0; i < left.dateItemsLength; i++)
				{
					var dateaItem1 = left.dateFilterItems[i];
					var dateaItem2 = right.dateFilterItems[i];
					// Date items compare through CompareTo, and only a result of zero counts as a
					// match.
					if (dateaItem1.CompareTo(dateaItem2) != 0)
					{
						return false;
					}
				}
			}
			else
			{
				// The counts already matched, so indexing both lists up to count1 stays in range.
				if (left.Innerlist == right.Innerlist)
					return true;
				for (int loop = 0; loop < count1; loop++)
				{
					var item1 = left.Innerlist[loop];
					var item2 = right.Innerlist[loop];
					if ((item1 == null && item2 != null) || (item1 != null && item2 == null))
					{
						return false;
					}
					if (item1 != null && !item1.Equals(item2))
					{
						return false;
					}
				}
			}

			return true;
		}

		#region ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterItemValueCollection"/> class.
		/// </summary>
		public FilterItemValueCollection()
		{
			this.Innerlist = new List<FilterItemValue>();
		}


		#endregion

		/// <summary>
		/// Attachment needs both an owner and an owner filter. AttachTo alone leaves the collection
		/// detached until the owner's spreadFilter is set.
		/// </summary>
		internal bool IsAttachToWorksheet => owner != null && owner.spreadFilter != null;

		internal void AttachTo(MultiValuesFilterItem item)
		{
			owner = item;
		}

		/// <summary>
		/// Snapshots the filter's values into the local list so they remain after ResetItemState
		/// clears the owner's spreadFilter right after this call.
		/// </summary>
		internal void RefreshItems()
		{
			if (IsAttachToWorksheet)
				this.items = ((ListValuesFilter)owner.spreadFilter).GetValues();
		}

		#region for framework
		/// <summary>
		/// Serialization of XmlTextWriter. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
		public bool Serialize(XmlTextWriter w)
		{
			// Writes one ValueFilterItem element per value. The enclosing ValueFilterItems element
			// is written by MultiValuesFilterItem.Serialize.
			for (int loop = 0; loop < this.Innerlist.Count; loop++)
			{
				Innerlist[loop].Serialize(w);
			}
			return true;
		}

		/// <summary>
		/// Deserialization of XmlNodeReader. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		public bool Deserialize(XmlNodeReader r)
		{
			// The first Read moves past the node the reader is on when this method is called.
			bool read = true;
			while (true)
			{
				if (read)
				{
					if (!r.Read())
						break;
				}
				else
					read = true;

				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("ValueFilterItem"))
						{
							FilterItemValue fiv = new FilterItemValue();
							// The item reader consumes its own closing ValueFilterItem tag, so
							// this loop resumes at the next sibling. An item that fails to read is
							// not added, and Add drops duplicates.
							if (fiv.Deserialize(r))
							{
								this.Add(fiv);
							}
						}
						break;
					case System.Xml.XmlNodeType.EndElement:
						if (r.Name.Equals("ValueFilterItem"))
						{
							return true;
						}
						break;
				}
			}
			// Reached only when the reader runs out of nodes.
			return false;
		}
		#endregion

		#region for inteface IList
		/// <summary>
		/// Adds an item to the ICollection.
		/// </summary>
		/// <param name="item"></param>
		public void Add(FilterItemValue item)
		{
			// Duplicates are ignored in both modes, so adding an equal value twice leaves Count
			// unchanged.
			if (IsAttachToWorksheet)
			{
				if (!Contains(item))
				{
					ListValuesFilter multiValuesFilter = owner.spreadFilter as ListValuesFilter;
					multiValuesFilter.AddValue(item);
				}
			}
			else if (!Innerlist.Contains(item))
			{
				Innerlist.Add(item);
			}
		}

		/// <summary>
		/// Removes all items from the ICollection.
		/// </summary>
		public void Clear()
		{
			if (IsAttachToWorksheet)
			{
				((GrapeCity.Spreadsheet.MultiValuesFilter)owner.spreadFilter).RemoveAll();
			}
			else
			{
				Innerlist.Clear();
			}
		}

		/// <summary>
		/// Determines whether the ICollection contains a specific value.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(FilterItemValue item)
		{
			if (IsAttachToWorksheet)
			{
				return ((ListValuesFilter)owner.spreadFilter).ContainsValue(item);
			}
			return Innerlist.Contains(item);
		}
		#endregion

		#region for Interface ICollection

		/// <summary>
		/// Copies the elements of the ICollection to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="arrayIndex"></param>
		public void CopyTo(FilterItemValue[] array, int arrayIndex)
		{
			if (IsAttachToWorksheet)
			{
				// Copies a snapshot array of the filter's current values into the caller's array.
				var items = ((ListValuesFilter)owner.spreadFilter).GetValues().ToArray();
				items.CopyTo(array, arrayIndex);
			}
			else
			{
				Innerlist.CopyTo(array, arrayIndex);
			}
		}

		/// <summary>
		/// Gets the number of elements contained in the ICollection.
		/// </summary>
		public int Count
		{
			get
			{
				if (IsAttachToWorksheet)
				{
					// When attached, the count is the number of date group items plus the number
					// of text items held by the filter.
					return ((GrapeCity.Spreadsheet.MultiValuesFilter)owner.spreadFilter).DateGroupItemCount + ((GrapeCity.Spreadsheet.MultiValuesFilter)owner.spreadFilter).TextItemCount;
				}
				return Innerlist.Count;
			}
		}

		bool ICollection<FilterItemValue>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific item from the ICollection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Remove(FilterItemValue item)
		{
			if (IsAttachToWorksheet)
			{
				if (item != null && Contains(item))
				{
					// The filter stores dates as DateGroupItem and text as strings, so the value
					// is converted to the matching form before removal.
					if(item.valueType == FilterItemValue.ValueType.DateTime)
					{
						((GrapeCity.Spreadsheet.MultiValuesFilter)owner.spreadFilter).Remove(item.ToDateGroupItem());
					}
					else 
					{
						((GrapeCity.Spreadsheet.MultiValuesFilter)owner.spreadFilter).Remove(item.stringValue);
					}
					return true;
				}
				return false;
			}
			// Detached removal uses FilterItemValue.Equals, so a date matches only when its
			// grouping type is also the same.
			return Innerlist.Remove(item);
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<FilterItemValue> GetEnumerator()
		{
			if (IsAttachToWorksheet)
			{
				var listItems = ((ListValuesFilter)owner.spreadFilter).GetValues();
				return listItems.GetEnumerator();
			}
			return Innerlist.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (IsAttachToWorksheet)
			{
				// When attached, this delegates to the generic enumerator so both paths enumerate
				// the filter's values.
				return GetEnumerator();
			}
			return Innerlist.GetEnumerator();
		}
		#endregion
	}
}
