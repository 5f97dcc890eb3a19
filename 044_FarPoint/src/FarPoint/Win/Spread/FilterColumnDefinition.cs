/*
 * Keeps the filter settings for one sheet column: its column index, a FilterListBehavior and a
 * FilterItemCollection. It works in two modes. When it is detached, the values sit in private
 * fields. Once a DefaultRowFilter that is attached to a worksheet is set, the list behavior is
 * read from and written to the worksheet RangeAutoFilter's per-column extend data, and the filter
 * items are rebuilt against it. Binary serialization saves a version number, the column index, the
 * behavior and each item. XML serialization writes a FilterColumnDefinition element that
 * Deserialize reads back.
 */
using System; 
using System.ComponentModel;
using System.Globalization; 
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Stores the filter definition for each filter column in the <see cref="FilteredRowDisplayAreaCollection"/> in <see cref="SheetView.RowFilter"/>.
	/// </summary>
	[Serializable]
  public class FilterColumnDefinition : ISerializable
	{
		#region ISerializable Members

		/// <summary>
		/// Deserialization constructor. It reads the versioned key layout first. When any of those
		/// keys is missing, SerializationException sends control to the alternate layouts below.
		/// </summary>
		protected FilterColumnDefinition(SerializationInfo info, StreamingContext context)
		{
			try 
			{
				int version = info.GetInt32("FilterColumnDefinition_saveVersion");
				if (version >= k_currentFilterColumnDefinitionVersion)
				{
					columnIndex = info.GetInt32("columnIndex");
					behavior = (FilterListBehavior) info.GetValue("listBehavior", typeof(FilterListBehavior));
					int filtersCount = info.GetInt32("filtersCount");
					filters = new FilterItemCollection(this);
					for (int i = 0; i < filtersCount; i++)
					{
						IFilterItem fi = (IFilterItem)info.GetValue("filters[" + i.ToString() + "]", typeof(IFilterItem));
						filters.Add(fi);
					}
				}
			}
			catch (SerializationException)
			{
				// If the stored type is exactly FilterColumnDefinition, the short keys "a", "b"
				// and "c" are used. A derived type tries keys prefixed with the full type name
				// first, then keys prefixed with the short type name.
				if (info.ObjectType == typeof(FilterColumnDefinition))
				{
					columnIndex = info.GetInt32("a");
					behavior = (FilterListBehavior) info.GetValue("b", typeof(FilterListBehavior));
					filters = (FilterItemCollection) info.GetValue("c", typeof(FilterItemCollection));
				}
				else
				{
					try 
					{
						columnIndex = info.GetInt32("FarPoint.Win.Spread.FilterColumnDefinition+a");
						behavior = (FilterListBehavior) info.GetValue("FarPoint.Win.Spread.FilterColumnDefinition+b", typeof(FilterListBehavior));
						filters = (FilterItemCollection) info.GetValue("FarPoint.Win.Spread.FilterColumnDefinition+c", typeof(FilterItemCollection));
					}
					catch (SerializationException)
					{
						columnIndex = info.GetInt32("FilterColumnDefinition+a");
						behavior = (FilterListBehavior) info.GetValue("FilterColumnDefinition+b", typeof(FilterListBehavior));
						filters = (FilterItemCollection) info.GetValue("FilterColumnDefinition+c", typeof(FilterItemCollection));
					}
				}
			}
		}

		/// <summary>
		/// Writes the version, column index, behavior, a count and one "filters[i]" entry per item,
		/// which the constructor above reads back. ListBehavior and Filters are used here, so an
		/// attached definition saves its worksheet-side behavior.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FilterColumnDefinition_saveVersion", k_currentFilterColumnDefinitionVersion);
			info.AddValue("columnIndex", ColumnIndex.ToString(CultureInfo.InvariantCulture));
			info.AddValue("listBehavior", ListBehavior, typeof(FilterListBehavior));
			FilterItemCollection filters = Filters;
			info.AddValue("filtersCount", filters.Count);
			for (int i = 0; i < filters.Count; i++)
			{
				object value = filters[i];
				info.AddValue("filters[" + i.ToString() + "]", value, typeof(IFilterItem));
			}
		}

		#endregion

		/// <summary>
		/// Copies the index and behavior and shares the source's Filters collection object rather
		/// than cloning its items.
		/// </summary>
		internal FilterColumnDefinition(FilterColumnDefinition value)
		{
			this.columnIndex = value.ColumnIndex;
			this.behavior = value.ListBehavior;
			this.filters = value.Filters;
		}

		/// <summary>
		/// Defaults to column 0 with FilterListBehavior.Default and an empty item collection.
		/// </summary>
		public FilterColumnDefinition() : this(0) {}

		public FilterColumnDefinition(int columnIndex) : this(columnIndex, FilterListBehavior.Default) {}

		public FilterColumnDefinition(int columnIndex, FilterListBehavior listBehavior)
		{
			this.columnIndex = columnIndex;
			behavior = listBehavior;
			filters = new FilterItemCollection(this);
		}

    /// <summary>
    /// True only when a row filter is set and that row filter reports itself attached. Every
    /// worksheet-side branch in this class depends on this test.
    /// </summary>
    internal bool IsAttachToWorksheet { 
      get 
      {
        return rowFilter != null && rowFilter.IsAttachToWorksheet;
      }
    }

    /// <summary>
    /// Stores the row filter directly, without AttachRowFilter, so no worksheet extend data is
    /// written and the filters are not rebuilt.
    /// </summary>
    internal FilterColumnDefinition(int columnIndex, FilterListBehavior listBehavior, DefaultRowFilter rowFilter)
    {
      this.columnIndex = columnIndex;
      this.behavior = listBehavior;
      this.rowFilter = rowFilter;
      this.filters = new FilterItemCollection(this);
    }

    internal DefaultRowFilter RowFilter {
      get {
        return rowFilter;
      }
      set {
        this.AttachRowFilter(value, true);
      }
    }

    /// <summary>
    /// Swaps the owning row filter. Items bound to a previous row filter are restored first. If the
    /// new one is attached, the worksheet autofilter is given an entry for this column that carries
    /// the current behavior, and then the item collection is rebuilt against it.
    /// </summary>
    internal void AttachRowFilter(DefaultRowFilter value, bool updateSummaryRowButtonRect, bool forceUpdateInCCMode = false)
    {
      if (this.rowFilter != null)
      {
        this.filters.RestoreFilters();
      }
      this.rowFilter = value;
      if (IsAttachToWorksheet)
      {
        RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
        try
        {
          // For a whole-column range (Row == -1), positions are relative to the range start. For
          // example, Range.Column 3 and ColumnIndex 5 give local column 2. Otherwise the sheet
          // column index is used as is.
          int columnIndex = worksheetAutoFilter.Range.Row == -1 ? this.ColumnIndex - worksheetAutoFilter.Range.Column : this.ColumnIndex;
          int localIndex = worksheetAutoFilter.GetIndexByColumnIndex(columnIndex);

          // A negative result means the worksheet autofilter has no entry for this column yet, so
          // an empty column entry is created that carries this definition's behavior.
          if (localIndex < 0)
          {
            // need add a new filter column
            var newAutoFilterColumn = SpreadFilterUtils.GetAutoFilterColumnEmpty();
            SpreadFilterUtils.SetColumnIndex(ref newAutoFilterColumn, worksheetAutoFilter.Range.Row == -1 ? this.ColumnIndex - worksheetAutoFilter.Range.Column : this.ColumnIndex);
            SpreadFilterUtils.SetObjectExtendata(ref newAutoFilterColumn, new ColumnFilterExtendData(this.behavior));
            worksheetAutoFilter.AddEmptyAutoFilterColumns(ref newAutoFilterColumn);
          }
          else
          {
            // local list behavior is already exist
            ColumnFilterExtendData localFilterExtendData = worksheetAutoFilter[columnIndex].GetObjectExtendData() as ColumnFilterExtendData;
            // An entry without extend data receives new data. Existing data is updated in place
            // and then stored back.
            if (localFilterExtendData == null)
            {
              localFilterExtendData = new ColumnFilterExtendData(this.behavior);
            }
            else
              localFilterExtendData.ListBehavior = this.behavior;
            worksheetAutoFilter.SetObjectExtendData(columnIndex, localFilterExtendData);
          }

          // Rebuild needs the back reference to this definition. The reference is set here only
          // when none is set yet.
          if (this.filters.ColumnDefinition == null)
            this.filters.ColumnDefinition = this;
          this.filters.Rebuild(updateSummaryRowButtonRect, forceUpdateInCCMode);
        }
        catch
        {
          // On any failure the definition is left detached, so a half-attached state is never
          // kept, and the exception propagates.
          this.rowFilter = null;
          throw;
        }
      }
    }

		public int ColumnIndex 
		{ 
			get 
			{ 
				return columnIndex; 
			} 
		}

		internal int _ColumnIndex
		{
			get 
			{ 
				return columnIndex; 
			}
			set
			{
				columnIndex = value;
			}
		}

		/// <summary>
		/// Sets the behavior of the filter item list.
		/// </summary>
		/// <param name="filterListBehavior"><see cref="FilterListBehavior"/></param>
		/// <param name="sheetView">The <see cref="SheetView"/> owner.</param>
		public void SetFilterItemListBehavior(FilterListBehavior filterListBehavior, SheetView sheetView)
		{
			if (filters == null)
			{
				filters = new FilterItemCollection(this);
			}
			if (filters.Count > 0)
			{
				if (filters[0].GetType() == typeof(DefaultFilterItem))
				{
					filters.RemoveAt(0);
				}
			}
			if ((filterListBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter || 
				(filterListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank ||
				(filterListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
			{
				filters.Insert(0, new DefaultFilterItem(sheetView));
			}
			
			this.ListBehavior = filterListBehavior;
		}

		/// <summary>
		/// While attached, the stored field is ignored and the behavior comes from the worksheet
		/// column's extend data. If that column has no extend data, Default is reported.
		/// </summary>
		public FilterListBehavior ListBehavior 
		{
			get
			{
        if (IsAttachToWorksheet)
        {
          RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
          object objectExtendData = worksheetAutoFilter[worksheetAutoFilter.Range.Row == -1 ? this.ColumnIndex - worksheetAutoFilter.Range.Column : this.ColumnIndex].GetObjectExtendData();
          if (objectExtendData != null)
            return ((ColumnFilterExtendData)objectExtendData).ListBehavior;
          else
            return FilterListBehavior.Default;
        }
        return behavior;
      }
			// While attached, the value goes into the worksheet column's extend data, creating it
			// if needed, and the local field is left unchanged. When detached, only the field
			// changes.
			internal set
			{
        if (IsAttachToWorksheet)
        {
          RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
          int columnIndex = worksheetAutoFilter.Range.Row == -1 ? this.ColumnIndex - worksheetAutoFilter.Range.Column : this.ColumnIndex;
          // set behaviors in the extendata. 
          object objectExtendData = worksheetAutoFilter[worksheetAutoFilter.Range.Row == -1 ? this.ColumnIndex - worksheetAutoFilter.Range.Column : this.ColumnIndex].GetObjectExtendData();
          
          // Existing data gets the new value. A new data object is created when none is stored
          // yet.
          if (objectExtendData == null)
          {
            objectExtendData = new ColumnFilterExtendData(value);
          }
          else
            ((ColumnFilterExtendData)objectExtendData).ListBehavior = value;
          worksheetAutoFilter.SetObjectExtendData(columnIndex, objectExtendData);

          return;
        }
        behavior = value;
      }
		}

		/// <summary>
		/// While attached, each call returns a new, empty collection owned by this definition, not
		/// the stored field. Code that needs the stored items uses the field directly, as Serialize
		/// and SetFilterItemListBehavior do.
		/// </summary>
		public FilterItemCollection Filters 
		{
			get 
      {
        if (this.IsAttachToWorksheet)
        {
          FilterItemCollection result = new FilterItemCollection(this);
          return result;
        }

        return filters;
      }
		}

		/// <summary>
		/// Writes the column index as an invariant-culture attribute, then the behavior through the
		/// ListBehavior property, then the stored filter items, all inside one element.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteStartElement("FilterColumnDefinition");
			w.WriteAttributeString("columnIndex", columnIndex.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(ListBehavior, "ListBehavior", w);
			filters.Serialize(w);
			w.WriteEndElement();
			return true;
		}

		/// <summary>
		/// Expects the reader to be positioned on the FilterColumnDefinition element. It returns
		/// true on that element's end tag and false if the reader runs out first.
		/// </summary>
		public bool Deserialize(XmlNodeReader r, SheetView sheetView)
		{
 			bool listBehavior = false;
			bool read = false;
			// read starts false, so the first pass handles the current node without advancing.
			// Every later pass calls Read.
			while (!read || r.Read()) 
			{
				read = true;
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("FilterColumnDefinition"))
						{
                            if (r.MoveToAttribute("columnIndex"))
                                columnIndex = Convert.ToInt32(r.Value);
							read = true;
						}
						else if (r.Name.Equals("ListBehavior"))
						{
							// The behavior is held in the text node that follows, so this flag
							// marks the next Text node for parsing as the enum.
							listBehavior = true;
						}
						else if (r.Name.Equals("FilterItems"))
						{
							filters.Deserialize(r, sheetView);
						}
						break;
					case XmlNodeType.Text:
						if (listBehavior)
						{
							behavior = (FilterListBehavior)Serializer.DeserializeEnumValue(r.Value, typeof(FilterListBehavior));
							listBehavior = false;
							// A parsed behavior with the DefaultFilter, Blank or NonBlank flag
							// appends a DefaultFilterItem after any items already read. This
							// differs from SetFilterItemListBehavior, which inserts at slot 0.
							if ((behavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter || 
								(behavior & FilterListBehavior.Blank) == FilterListBehavior.Blank || 
								(behavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
							{
								filters.Add(new DefaultFilterItem(sheetView));
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (r.Name.Equals("FilterColumnDefinition"))
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		[Browsable(false)]
		public bool CanSerializeXml
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Saved by GetObjectData and compared by the deserialization constructor, which reads the
		/// keyed layout only when the stored version is at least this value.
		/// </summary>
		const int k_currentFilterColumnDefinitionVersion = 1;
		private int columnIndex;
		private FilterItemCollection filters;
    /// <summary>
    /// Excluded from binary serialization, so a deserialized definition always starts detached.
    /// </summary>
    [NonSerialized]
    private DefaultRowFilter rowFilter;
		private FilterListBehavior behavior = FilterListBehavior.Default;
	}


}
