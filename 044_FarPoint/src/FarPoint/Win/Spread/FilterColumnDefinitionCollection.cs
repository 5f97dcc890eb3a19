/*
 * Holds the FilterColumnDefinitions of a row filter in one of two storage modes. Detached, the
 * definitions are objects in InnerList. Attached to a worksheet-backed DefaultRowFilter, the
 * worksheet RangeAutoFilter holds the columns, and definitions are rebuilt on each read by
 * CreateColumnDefinition. Positions then follow the worksheet's column order, and sheet columns
 * are translated by the range's first column. SetRowFilter moves data between the modes. Detaching
 * copies the worksheet columns into InnerList. Attaching pushes every stored definition into the
 * worksheet and then empties InnerList. Add, Insert, Remove and RemoveAt raise Changed, except
 * while the indexer setter is replacing an entry.
 */
using System; 
using System.ComponentModel; 
using System.Collections; 
using System.Xml;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// get Represents a collection of FilterColumnDefinition objects stored in RowFilter. Row Filter Areas defines the hidden area of the sheet. The <see cref="FilteredRowDisplayAreaCollection"/> stores the filter definition for each filter column.
	/// </summary>
	[Serializable]
	public class FilterColumnDefinitionCollection : CollectionBase
	{
    /// <summary>
    /// Set only during the indexer setter, so its Remove, RemoveDuplicate and Insert calls raise no
    /// Changed events.
    /// </summary>
    private bool processing;
    /// <summary>
    /// When this is set and attached, the worksheet autofilter, not InnerList, is the source of
    /// truth for Count, the indexer and enumeration.
    /// </summary>
    private DefaultRowFilter rowFilter;
    [NonSerialized]
    private CollectionChangeEventHandler m_FilterColumnDefinitionsCollectionChanged;

    internal bool HasAttachToWorksheet { get { return rowFilter != null && rowFilter.IsAttachToWorksheet; } }
    internal DefaultRowFilter RowFilter { get { return rowFilter; } set { this.SetRowFilter(value, true); } }

    /// <summary>
    /// Order matters here. Detaching runs while the old row filter is still set, so Count and the
    /// indexer still read the worksheet. The new filter is then attached to each stored definition.
    /// InnerList is cleared only if the new filter is itself attached. Passing null after a detach
    /// keeps the copied definitions locally.
    /// </summary>
    internal void SetRowFilter(DefaultRowFilter value, bool updateSummaryRowButtonRect, bool forceUpdateInCCMode = false)
    {
      if (HasAttachToWorksheet)
      {
        DetachFromWorksheet();
      }
      rowFilter = value;
      if (value != null)
      {
        foreach (FilterColumnDefinition fcd in InnerList)
        {
          fcd.AttachRowFilter(value, updateSummaryRowButtonRect, forceUpdateInCCMode);
        }

        if (HasAttachToWorksheet)
        {
          InnerList.Clear();
        }
      }
    }

    /// <summary>
    /// Count is captured once. Each worksheet column becomes a plain definition with the same
    /// column index and behavior, read while still attached. Items that are ActiveFilterItem are
    /// reset through m_a before moving; for BaseFilterItem that calls OnReset and drops the cached
    /// common filter.
    /// </summary>
    internal void DetachFromWorksheet()
    {
      for (int i = 0, count = Count; i < count; i++)
      {
        FilterColumnDefinition fcd = this[i];
        FilterColumnDefinition newFcd = new FilterColumnDefinition(fcd.ColumnIndex, fcd.ListBehavior);
        FilterItemCollection fics = fcd.Filters;
        for (int j = 0, count2 = fics.Count; j < count2; j++)
        {
          IFilterItem ifi0 = fics[j];
          if (ifi0 is ActiveFilterItem)
          {
            ((ActiveFilterItem)ifi0).m_a();
          }
          newFcd.Filters.Add(ifi0);
        }
        InnerList.Add(newFcd);
      }
    }

		public FilterColumnDefinitionCollection() 
		{
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get{ return false; }
		}

		/// <summary>
		/// Does nothing while processing is set or when no handler is subscribed.
		/// </summary>
		private void RaiseChanged(CollectionChangeAction action, object item)
		{
			if (!processing)
			{
        if (m_FilterColumnDefinitionsCollectionChanged != null)
        {
          m_FilterColumnDefinitionsCollectionChanged(this, new CollectionChangeEventArgs(action, item));
        }
      }
		}

		/// <summary>
		/// Explicit accessors over a non-serialized delegate field, so subscribers are not carried
		/// through binary serialization.
		/// </summary>
		public event CollectionChangeEventHandler Changed
		{
			add
			{
				m_FilterColumnDefinitionsCollectionChanged += value;
			}
			remove
			{
				m_FilterColumnDefinitionsCollectionChanged -= value;
			}
		}

		/// <summary>
		/// Keeps one definition per sheet column. Attached, it removes the first worksheet column
		/// whose local index matches. Detached, it removes the first entry with the same
		/// ColumnIndex through Remove, which raises a Remove change. At most one match is removed.
		/// </summary>
		private void RemoveDuplicate(FilterColumnDefinition fcd)
		{
      if (HasAttachToWorksheet)
      {
        RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
        for (int i = 0, count = worksheetAutoFilter.GetDirectFilterColumnsLength(); i < count; i++)
        {
          if (worksheetAutoFilter.GetDirectAutoFilterByIndex(i).ColumnIndex ==
            (worksheetAutoFilter.Range.Row == -1 ? fcd.ColumnIndex - worksheetAutoFilter.Range.Column : fcd.ColumnIndex))
          {
            worksheetAutoFilter.RemoveEntireFilterColumnAtIndex(i);
            return;
          }
        }
      }
      else
      {
        for (int i = 0; i < InnerList.Count; i++)
        {
          FilterColumnDefinition filterColumnDefinition = (FilterColumnDefinition) InnerList[i];
          if (filterColumnDefinition.ColumnIndex == fcd.ColumnIndex)
          {
            this.Remove(filterColumnDefinition);
            return;
          }
        }
      }
		}
			
		public virtual bool Contains(FilterColumnDefinition fcd)
		{
			return IndexOf(fcd) > -1;
		}

		/// <summary>
		/// Attached, the lookup is by column, not by object, so any definition for the same column
		/// matches, and null gives -1. Detached, ArrayList.IndexOf uses reference equality because
		/// FilterColumnDefinition does not override Equals.
		/// </summary>
		public virtual int IndexOf(FilterColumnDefinition fcd)
		{
      if (HasAttachToWorksheet)
      {
        if (fcd == null)
          return -1;
        RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
        return worksheetAutoFilter.GetIndexByColumnIndex(worksheetAutoFilter.Range.Row == -1 ? fcd.ColumnIndex - worksheetAutoFilter.Range.Column : fcd.ColumnIndex);
      }
      return InnerList.IndexOf(fcd);
		}

		/// <summary>
		/// Accepts index 0 through Count, where Count means append. Attached, the index is ignored
		/// and Add places the column wherever the worksheet orders it.
		/// </summary>
		public virtual void Insert(int index, FilterColumnDefinition fcd)
		{
			if (fcd == null)
			{
				throw new ArgumentNullException("fcd");
			}
			if (index < 0 || index > Count)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"),index.ToString(), (Count + 1).ToString()));
			}
      if (HasAttachToWorksheet)
      {
        Add(fcd);
      }
      else
      {
        InnerList.Insert(index, fcd);
        RaiseChanged(CollectionChangeAction.Add, fcd);
      }
		}

		/// <summary>
		/// A definition that is not found is ignored. Attached, the worksheet column at the matched
		/// position is removed and Remove is raised.
		/// </summary>
		public virtual void Remove(FilterColumnDefinition fcd)
		{
			int index = IndexOf(fcd);
			if (index > -1)
			{
        if (HasAttachToWorksheet)
        {
          this.RowFilter.SpreadCommonAutoFilter.RemoveEntireFilterColumnAtIndex(index);
          RaiseChanged(CollectionChangeAction.Remove, fcd);
          return;
        }
				RemoveAt(index);
			}
		}

		/// <summary>
		/// Attached, the definition is built before removal, since it cannot be created from the
		/// worksheet afterwards. Detached, Changed is raised before the list shrinks, so handlers
		/// still find the item in the collection.
		/// </summary>
		public void RemoveAt(int index)
		{
      if (HasAttachToWorksheet)
      {
        FilterColumnDefinition removing = null;
        if ((0 <= index) && (index < Count))
        {
          removing = this[index];
          RowFilter.SpreadCommonAutoFilter.RemoveEntireFilterColumnAtIndex(index);
          RaiseChanged(CollectionChangeAction.Remove, removing);
          return;
        }
        else
        {
          throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
        }
      }

      FilterColumnDefinition fcd = null;
			if ((0 <= index) && (index < Count))
			{
				fcd = (FilterColumnDefinition) InnerList[index];
				RaiseChanged(CollectionChangeAction.Remove, fcd);
				InnerList.RemoveAt(index);
			} 
			else 
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
			}
		}

		/// <summary>
		/// Any existing definition for the same column is removed first, so Add replaces rather
		/// than duplicates. Attached, setting RowFilter runs AttachRowFilter, which writes the
		/// behavior and rebuilds the items. The returned position is looked up again afterwards.
		/// </summary>
		public int Add(FilterColumnDefinition fcd)
		{
			RemoveDuplicate(fcd);
      try
      {
        if (HasAttachToWorksheet)
        {
          // add filtercolumns to SpreadCommonAutoFilter 
          rowFilter.m_ab(fcd);
          // set local filter to fcd
          fcd.RowFilter = rowFilter;

          RaiseChanged(CollectionChangeAction.Add, fcd);
          return IndexOf(fcd);
        }

        this.InnerList.Add(fcd);
        RaiseChanged(CollectionChangeAction.Add, fcd);
        return IndexOf(fcd);
      }
      catch (Exception)
      {
        // Only the detached list is rolled back. In either mode the exception is rethrown.
        if (!HasAttachToWorksheet)
          this.InnerList.Remove(fcd);
        throw;
      }
		}

		/// <summary>
		/// Removes the first entry until Count reaches zero. Attached, this[0] is a fresh
		/// definition, and Remove still finds it because IndexOf matches by column.
		/// </summary>
		public void Clear()
		{
			while (Count > 0)
			{
				Remove(this[0]);
			}
		}

		/// <summary>
		/// Attached, the rebuilt definitions are first gathered into a temporary list, so the array
		/// receives new objects.
		/// </summary>
		public void CopyTo(System.Array array, int arrayIndex)
		{
      if (HasAttachToWorksheet)
      {
        ArrayList list = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
          list.Add(this[i]);
        }
        list.CopyTo(array, arrayIndex);

        return;
      }
      this.InnerList.CopyTo(array, arrayIndex);
		}

    /// <summary>
    /// Valid only while attached. It adds the range's first column to the worksheet-local index, so
    /// Range.Column 2 and local column 3 give sheet column 5.
    /// </summary>
    internal int ToColumnIndex(int index)
    {
      if (HasAttachToWorksheet)
      {
        RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
        return worksheetAutoFilter.GetColumnIndexByIndex(index) + worksheetAutoFilter.Range.Column;
      }

      throw new InvalidProgramException();
    }

		/// <summary>
		/// Gets a the number of <see cref="FilterColumnDefinition"/> objects held by this collection.
		/// </summary>
		public int Count
		{
			get
			{
        if (HasAttachToWorksheet)
        {
          return this.rowFilter.SpreadCommonAutoFilter.CountActiveColumns();
        }
				return this.InnerList.Count;
			}
			// Attached, columns are inserted at or removed from the last definition's column by
			// the difference from Count - 1. For example, Count 3 and value 5 insert three
			// columns. Detached, the list grows with default definitions (column 0, Default
			// behavior) or is truncated from the end.
			set 
			{
        if (HasAttachToWorksheet)
        {
          int prevFirst = this[Count - 1].ColumnIndex;
          int size = Count - 1;
          if (size < value)
          {
            this.rowFilter.SpreadCommonAutoFilter.InsertAutoFilterColumns(prevFirst, value - size);
          }
          else if (size > value)
          {
            this.rowFilter.SpreadCommonAutoFilter.RemoveColumnsInternal(prevFirst, size - value);
          }
          return;
        }
        if (this.InnerList.Count < value) 
				{
					int newSize = value - this.InnerList.Count;
					int ColumnHeaderIndex = this.InnerList.Count;
					for (int i = 0; i < newSize; i++)
					{
						FilterColumnDefinition fc = new FilterColumnDefinition();
						InnerList.Add(fc);
						ColumnHeaderIndex++;
					}
				}
				else if (this.InnerList.Count > value) 
				{
					int size = this.InnerList.Count - value;
					FilterColumnDefinition[] fcs = new FilterColumnDefinition[size];
					InnerList.CopyTo(value, fcs, 0, size);
					this.InnerList.RemoveRange(value, size);
				}
			}
		}
    /// <summary>
    /// Same test as HasAttachToWorksheet; GetEnumerator uses this one.
    /// </summary>
    internal bool IsAttachToWorksheet { get { return rowFilter != null && rowFilter.IsAttachToWorksheet; } }

    /// <summary>
    /// The setter ignores assignments, so the base list is never replaced.
    /// </summary>
    new protected System.Collections.ArrayList InnerList
		{
			get
			{
				return base.InnerList;
			}
			set
			{
			}
		}
    /// <summary>
    /// Attached, each read builds a new definition object, so two reads of one index return
    /// different instances.
    /// </summary>
    public FilterColumnDefinition this[int index]
    {
      get
      {
        if (HasAttachToWorksheet)
        {
          if ((index < 0) || (Count <= index))
          {
            throw new Exception(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex3"),
                                              index, InnerList.Count));
          }
          RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
          return worksheetAutoFilter.CreateColumnDefinition(index);
        }
        if ((index < 0) || (InnerList.Count <= index))
        {
          throw new Exception(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex3"),
                                            index, InnerList.Count));
        }
        return (FilterColumnDefinition)this.InnerList[index];
      }
      // Replacement runs as remove old, remove any other definition for the new column, then
      // insert. The processing flag silences all three steps, and finally clears it even if a step
      // throws.
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        if ((index < 0) || (Count <= index))
        {
          throw new Exception(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex3"),
                                            index, InnerList.Count));
        }

        FilterColumnDefinition fcdFrom;

        if (HasAttachToWorksheet)
        {
          fcdFrom = this[index];
        }
        else
          fcdFrom = (FilterColumnDefinition)this.InnerList[index];

        processing = true;
        try
        {
          Remove(fcdFrom);
          RemoveDuplicate(value);
          Insert(index, value);
        }
        finally
        {
          processing = false;
        }
      }
    }

		/// <summary>
		/// Attached, only direct columns with no extend data or with HasFilter set are counted, and
		/// the result is the rank among them. For example, with Range.Column 2 and local columns 0
		/// (HasFilter false), 1 (no data) and 4 (HasFilter true), column 6 maps to local 4 and
		/// returns 1. Detached, the first match wins.
		/// </summary>
		public int GetColumnDefinitionIndexFromColumnIndex(int columnIndex)
		{
			if (HasAttachToWorksheet)
			{
				RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
				var p = -1;
				for (int i = 0, count = worksheetAutoFilter.GetDirectFilterColumnsLength(); i < count; i++)
				{
					ColumnFilterExtendData fd;
					GrapeCity.Spreadsheet.AutoFilterColumn fc;
					if ((fd = (ColumnFilterExtendData)(fc = worksheetAutoFilter.GetDirectAutoFilterByIndex(i)).GetObjectExtendData()) == null || fd != null && fd.HasFilter)
					{
						p++;
						if (fc.ColumnIndex == (columnIndex - worksheetAutoFilter.Range.Column))
							return p;
					}
				}
				return -1;
			}
			for (int j = 0; j < Count; j++)
			{
				FilterColumnDefinition fcd = this[j];
				if (fcd.ColumnIndex == columnIndex)
				{
					return j;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns sheet column indexes in collection order. Attached, each comes from the active
		/// worksheet column plus the range start.
		/// </summary>
		public int[] GetColumnIndexes()
		{
			int[] columnIndexes = new int[Count];
			if (HasAttachToWorksheet)
			{
				RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter ;
				for (int i = 0, count = Count; i < count; i++)
				{
					columnIndexes[i] = worksheetAutoFilter.GetActiveColumn(i).ColumnIndex + worksheetAutoFilter.Range.Column;
				}
			}
			else
			{
				for (int i = 0, count = Count; i < count; i++)
				{
					columnIndexes[i] = this[i].ColumnIndex;
				}
			}

      return columnIndexes;
		}

		/// <summary>
		/// Each definition writes its own element inside one wrapper element. Attached, the
		/// definitions are rebuilt from the worksheet as they are written.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteStartElement("FilterColumnDefinitions");
			for (int i = 0; i < Count; i++)
			{
				this[i].Serialize(w);
			}
			w.WriteEndElement();

			return true;
		}

		/// <summary>
		/// An empty element adds nothing. Unlike FilterColumnDefinition.Deserialize, read starts
		/// true, so the loop advances past the wrapper start tag first.
		/// </summary>
		public bool Deserialize(XmlNodeReader r, SheetView sheetView)
		{
			if (r.IsEmptyElement)
				return true;
			bool read = true;
			while (!read || r.Read()) 
			{
				read = true;
				switch (r.NodeType)
				{
						case XmlNodeType.Element:
							if (r.Name.Equals("FilterColumnDefinition"))
							{
								FilterColumnDefinition fcd = new FilterColumnDefinition();
                                // A definition is added only if its end tag was reached. Because
                                // Add replaces by column, a later entry for the same column wins.
                                if (fcd.Deserialize(r, sheetView))
                                {
                                    Add(fcd);
                                }
							}
							break;
						case XmlNodeType.Text:
							break;
						case XmlNodeType.EndElement:
							if (r.Name.Equals("FilterColumnDefinitions"))
							{
								return true;
							}
							break;
				}
			}
			return false;
		}

		/// <summary>
		/// Swaps InnerList entries directly. It raises no Changed event and does not go through the
		/// worksheet.
		/// </summary>
		internal void SwapColumns(int a, int b)
		{
			FilterColumnDefinition tmpFCD;
			tmpFCD = (FilterColumnDefinition)this.InnerList[a];
			this.InnerList[a] = this.InnerList[b];
			this.InnerList[b] = tmpFCD;
		}

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    /// <returns><see cref="IEnumerator"/></returns>
    public IEnumerator GetEnumerator()
    {
      // Attached, the enumerator walks a snapshot of rebuilt definitions. The count is fixed when
      // enumeration starts.
      if (IsAttachToWorksheet)
      {
        System.Collections.Generic.List<FarPoint.Win.Spread.FilterColumnDefinition> list = new System.Collections.Generic.List<FarPoint.Win.Spread.FilterColumnDefinition>();
        RangeAutoFilter worksheetAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
        for (int i = 0, count = Count; i < count; i++)
        {
          list.Add(worksheetAutoFilter.CreateColumnDefinition(i));
        }
        return list.GetEnumerator();
      }

      return base.GetEnumerator();
    }
	}
}
