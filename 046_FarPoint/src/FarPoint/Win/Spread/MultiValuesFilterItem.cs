using GrapeCity.Spreadsheet;
using static ResourceStrings3;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// MultiValuesFilterItem class.
	/// </summary>
	[Serializable]
	public class MultiValuesFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
	{
		#region serialization members
		/// <summary>
		/// Set only here and by the copy constructor and XML reader; Equals does not compare it.
		/// </summary>
		bool displayAtTopOfList;
		/// <summary>
		/// While the owner is attached to a worksheet filter, the collection reads and writes that
		/// filter, not its own list.
		/// </summary>
		FilterItemValueCollection filterItems;
		bool filterBlank;

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class from another instance.
		/// </summary>
		/// <param name="item"></param>
		public MultiValuesFilterItem(MultiValuesFilterItem item) : this((System.Collections.Generic.IEnumerable<FilterItemValue>)item.FilterItems)
		{
			// The copy gets its own value collection, attached to the copy and holding the other
			// instance's values. The cast picks the copying constructor, not the one that takes
			// the collection over.
			displayAtTopOfList = item.displayAtTopOfList;
			filterBlank = item.FilterBlank;
		}
		private const int saveVerion = 1;

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected MultiValuesFilterItem(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			try
			{
				// A missing version key throws SerializationException, which sends the read to the
				// older layouts in the catch block.
				int ver = info.GetInt32("MultiValuesFilterItem_saveVersion");
				if (ver >= saveVerion)
				{
					displayAtTopOfList = info.GetBoolean("displayAtTopOfList");
					filterBlank = info.GetBoolean("filterBlank");

					// Items are stored one key each, "valueFilterItems_<index>_", for index 0 up
					// to this count minus one, matching GetObjectData.
					int c2 = info.GetInt32("valueFilterItemsCount");
					filterItems = new FilterItemValueCollection();
					// The collection is attached before items are added, so Add takes the attached
					// path if a sheet filter already exists.
					filterItems.AttachTo(this);
					for (int loop = 0; loop < c2; loop++)
					{
						filterItems.Add((FilterItemValue)info.GetValue("valueFilterItems_" + loop.ToString() + "_", typeof(FilterItemValue)));
					}
				}

			}
			catch (SerializationException)
			{
				// Older data used short member keys. When this exact type was stored they are
				// bare; otherwise they carry a type prefix, tried first with the namespace and
				// then without.
				if (info.ObjectType == typeof(MultiValuesFilterItem))
				{
					displayAtTopOfList = info.GetBoolean("a");
					filterBlank = info.GetBoolean("d");
					filterItems = (FilterItemValueCollection)info.GetValue("c", typeof(FilterItemValueCollection));
				}
				else
				{
					try
					{
						displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.MultiValuesFilterItem+a");
						filterBlank = info.GetBoolean("FarPoint.Win.Spread.MultiValuesFilterItem+d");
						filterItems = (FilterItemValueCollection)info.GetValue("FarPoint.Win.Spread.MultiValuesFilterItem+c", typeof(FilterItemValueCollection));
					}
					catch (SerializationException)
					{
						displayAtTopOfList = info.GetBoolean("MultiValuesFilterItem+a");
						filterBlank = info.GetBoolean("MultiValuesFilterItem+d");
						filterItems = (FilterItemValueCollection)info.GetValue("MultiValuesFilterItem+c", typeof(FilterItemValueCollection));
					}
				}
			}
		}

		/// <summary>
		/// Get the SerializationInfo with data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The version key must be written, because its absence is what the deserializing
			// constructor treats as the older layout.
			info.AddValue("MultiValuesFilterItem_saveVersion", saveVerion);
			info.AddValue("displayAtTopOfList", displayAtTopOfList);
			info.AddValue("filterBlank", FilterBlank);
			info.AddValue("valueFilterItemsCount", FilterItems.Count);
			int loop = 0;
			// The index written here must count up from 0 in the same order the constructor reads
			// it back.
			foreach (FilterItemValue item in FilterItems)
			{
				info.AddValue("valueFilterItems_" + loop.ToString() + "_", item, typeof(FilterItemValue));
				loop++;
			}
		}
		#endregion

		/// <summary>
		/// Returns a value indicating whether this instance is the same as the specified Object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// DisplayAtTopOfList is not part of equality.
			if (!(obj is MultiValuesFilterItem) || !base.Equals(obj))
				return false;
			MultiValuesFilterItem item = (MultiValuesFilterItem)obj;
			return FilterBlank == item.FilterBlank && FilterItemValueCollection.AreEqual(FilterItems, item.FilterItems);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash comes only from the base, so equal items still hash alike even though the
			// item values are not mixed in.
			return base.GetHashCode();
		}

		#region for framework
		/// <summary>
		/// Deserialization of XmlNodeReader. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			bool typed = false;
			if (base.Deserialize(r))
			{
				// For an empty element the loop is skipped, but the base read still counts as
				// success.
				if (!r.IsEmptyElement)
				{
					bool read = true;
					bool bMultiValuesFilter = false;
					bool bDisplayAtTopOfList = false;
					bool bFilterBlank = false;
					bool exit = false;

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
							case XmlNodeType.Element:
								// Nested elements set flags so the Text case knows which value it
								// is reading; ValueFilterItems hands the reader to the collection,
								// which reads onward.
								if (r.Name.Equals("MultiValuesFilter"))
									bMultiValuesFilter = true;
								else if (r.Name.Equals("displayAtTopOfList"))
									bDisplayAtTopOfList = true;
								else if (r.Name.Equals("filterBlank"))
									bFilterBlank = true;
								else if (r.Name.Equals("ValueFilterItems"))
									filterItems.Deserialize(r);
								break;

							case XmlNodeType.Text:
								if (bDisplayAtTopOfList)
									displayAtTopOfList = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
								else if (bFilterBlank)
									filterBlank = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
								break;

							case XmlNodeType.EndElement:
								// The loop ends only at the closing MultiValuesFilter tag, or when
								// the reader runs out.
								if (bMultiValuesFilter && r.Name.Equals("MultiValuesFilter"))
									exit = true;
								else if (bDisplayAtTopOfList && r.Name.Equals("displayAtTopOfList"))
									bDisplayAtTopOfList = false;
								else if (bFilterBlank && r.Name.Equals("filterBlank"))
									bFilterBlank = false;
								break;
						}
						if (exit)
							break;
					}
				}
				typed = true;
			}
			return typed;
		}

		/// <summary>
		/// Serialization of XmlTextWriter. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
		public override bool Serialize(XmlTextWriter w)
		{
			bool typed = base.Serialize(w);
			if (typed)
			{
				// The element names must match those Deserialize looks for.
				w.WriteStartElement("MultiValuesFilter");
				w.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
				w.WriteElementString("filterBlank", FilterBlank.ToString(CultureInfo.InvariantCulture));
				w.WriteStartElement("ValueFilterItems");
				filterItems.Serialize(w);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			return typed;
		}
		#endregion

		#region public member
		/// <summary>
		/// Get Display name.
		/// </summary>
		public override String DisplayName
		{
			get
			{
				return ResourceStrings3.GetString("DisplayName.MultiValuesFilter");
			}
		}

        /// <summary>
        /// Gets or sets whether display items appear at the top of the list in the drop-down.
        /// </summary>
        public override bool DisplayAtTopOfList
        {
            get
            {
                return displayAtTopOfList;
            }
            set
            {
                displayAtTopOfList = value;
            }
        }
        #endregion

        #region private member
        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView sheetView)
		{
			// The values move into the new sheet filter, and the local list is then emptied so
			// they are held in one place. The blank option is copied across after the move.
			var v = new ListValuesFilter(this);
			foreach (var item in FilterItems)
				v.AddValue(item);
			FilterItems.Clear();
			v.FilterByBlank = this.FilterBlank;
			return v;

		}

        internal override void ResetItemState()
        {
			if (IsUseSpreadCommonData)
			{
				// The blank option is read before spreadFilter is cleared, because while attached
				// it lives on that filter. It is written back afterwards into the local field.
				var dataFilterByBlank = FilterBlank;
				// The current sheet values are copied into the local list before the link to the
				// sheet filter is dropped.
				FilterItems.RefreshItems();
				spreadFilter = null;
				FilterBlank = dataFilterByBlank;
			}
        }

        internal override bool ComputeUseSpreadCommonData()
        {
			return true;
        }

        /// <summary>
        /// Filter items by Column index.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns>The index of row that matched with condition to filter</returns>
        public override int[] Filter(int columnIndex)
		{
			// -1 and -1 are passed as the column range.
			return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
		}
        #endregion

        int[] IIntegerFilterB.Filter(int column, int columnStart, int columnEnd)
        {
            return ((IIntegerFilterA)this).Filter(column, columnStart, columnEnd, false);
        }
        int[] IIntegerFilterA.Filter(int column, int columnStart, int columnEnd, bool checkDateInRange)
        {
			// When the common sheet logic is in use, this returns null and the caller is expected
			// to filter through the sheet filter.
			if (!IsCustomizeItemUseSpreadCommonLogic)
			{
                CheckListFilterItem proc = new CheckListFilterItem(this.FilterItems);
                proc.SheetView = sheetView;
                proc.FilterBlank = this.FilterBlank;
                return ((IIntegerFilterA)proc).Filter(column, columnStart, columnEnd, checkDateInRange);
            }
			else
			{
				return null;
			}
        }

        /// <summary>
        /// Gets whether the item is shown in the drop-down; always true.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="filteredInRowList"></param>
        /// <returns></returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
		{
			return true;
		}

		/// <summary>
		/// Gets the label that describes the filter.
		/// </summary>
		public String Label
		{
			get
			{
				// With no values, the label shows only the blank option: filter by blank or by not
				// blank.
				if (this.filterItems == null || this.filterItems.Count == 0)
				{
					if (this.FilterBlank)
						return ResourceStrings3.GetString("MultiValuesFilter.byBlank");
					else
						return ResourceStrings3.GetString("MultiValuesFilter.byNotBlank");
				}
				return ResourceStrings3.GetString("MultiValuesFilter.byChecklist");
			}
		}

		/// <summary>
		/// Gets the object value; always null. Setting it has no effect.
		/// </summary>
		public object ObjectValue
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets whether the object value can be edited; always false.
		/// </summary>
		public bool IsObjectValueEditable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			MultiValuesFilterItem o =
				new MultiValuesFilterItem(this.FilterItems.Innerlist.ToArray());
			o.FilterBlank = FilterBlank;
			return o;
		}

		/// <summary>
		/// Gets the values used by the filter.
		/// </summary>
		public FilterItemValueCollection FilterItems
		{
			get
			{
				// The collection is created lazily, because the collection-taking constructor
				// leaves it null when passed null.
				if (this.filterItems == null)
				{
					this.filterItems = new FilterItemValueCollection();
					this.filterItems.AttachTo(this);
				}
				return this.filterItems;
			}
		}

		/// <summary>
		/// Gets or sets whether blank cells are filtered.
		/// </summary>
		public bool FilterBlank
		{
			get
			{
				// While common data is used, this value lives on the sheet filter, and the local
				// field is ignored.
				if (IsUseSpreadCommonData)
				{
					return ((GrapeCity.Spreadsheet.MultiValuesFilter)spreadFilter).FilterByBlank;
				}
				return this.filterBlank;
			}
			set
			{
				if (IsUseSpreadCommonData)
				{
					((GrapeCity.Spreadsheet.MultiValuesFilter)spreadFilter).FilterByBlank = value;
				}
				else
				{
					this.filterBlank = value;
				}
			}
		}

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class.
		/// </summary>
		public MultiValuesFilterItem() : base()
		{
			this.filterItems = new FilterItemValueCollection();
			this.filterItems.AttachTo(this);
		}

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class with the specified values.
		/// </summary>
		/// <param name="valueItems"></param>
		public MultiValuesFilterItem(System.Collections.Generic.IEnumerable<FilterItemValue> valueItems) : this()
		{
			foreach (FilterItemValue item in valueItems)
				filterItems.Add(item);
		}

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class with the specified values.
		/// </summary>
		/// <param name="valueItems"></param>
		public MultiValuesFilterItem(FilterItemValue[] valueItems) : this()
		{
			foreach (FilterItemValue item in valueItems)
				filterItems.Add(item);
		}

		/// <summary>
		/// Create a new instance of the MultiValuesFilterItem class with the specified value collection.
		/// </summary>
		/// <param name="valueItems"></param>
		public MultiValuesFilterItem(FilterItemValueCollection valueItems) : base()
		{
			if (valueItems != null)
			{
				// The collection passed in is used as is and re-owned by this item.
				filterItems = valueItems;
				filterItems.AttachTo(this);
			}
		}

		internal override bool IsCustomFilter() => true;
	}
}
