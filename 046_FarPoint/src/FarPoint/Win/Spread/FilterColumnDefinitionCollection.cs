using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Type = System.Type;
using System.Resources;
using System.Xml;
using FarPoint.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a collection of FilterColumn Objects in the RalraNo control.
	/// </summary>
	[
	Serializable()
	]
	public class FilterColumnDefinitionCollection : CollectionBase
    {
        /// <summary>
        /// The collection is attached only when it has a row filter and that filter reports being
        /// attached to a worksheet.
        /// </summary>
        internal bool HasAttachToWorksheet { get { return rowFilter != null && rowFilter.IsAttachToWorksheet; } }

        internal DefaultRowFilter RowFilter
        {
            get { return rowFilter; }
            set { ApplyRowFilter(value, true, false); }
        }

        internal void ApplyRowFilter(DefaultRowFilter rowFilter, bool needClear, bool ignoreverify = false)
        {
            // Leaving an attached state first copies the worksheet column entries back into the
            // local list, so no definitions are lost.
            if (HasAttachToWorksheet)
            {
                DetachFromWorksheet();
            }
            this.rowFilter = rowFilter;
            if (rowFilter != null)
            {
                foreach (FilterColumnDefinition fcd in InnerList)
                {
                    fcd.ApplyRowFilter(rowFilter, needClear, ignoreverify);
                }
                // Once attached, the worksheet holds the definitions, so the local list is emptied
                // to avoid keeping two copies.
                if (HasAttachToWorksheet)
                {
                    InnerList.Clear();
                }
            }
        }

        internal void DetachFromWorksheet()
        {
            // Count and the indexer still read from the worksheet here, because rowFilter is
            // replaced only after this method returns.
            for(int i=0,c=Count;i<c;i++)
            {
                FilterColumnDefinition fcd = this[i];
                FilterColumnDefinition newFcd = new FilterColumnDefinition(fcd.ColumnIndex, fcd.ListBehavior);
                FilterItemCollection fics = fcd.Filters;
                for (int j = 0, c2 = fics.Count; j < c2; j++)
                {
                    IFilterItem f = fics[j];
                    // Items that hold worksheet filter state are reset before they move to a
                    // detached definition.
                    if (f is IAutoFilterHost)
                    {
                        ((IAutoFilterHost)f).Refresh();
                    }
                    newFcd.Filters.Add(f);
                }
                InnerList.Add(newFcd);
            }
        }


        /// <summary>
        /// Initializes a new instance of the FilterColumnCollection class.
        /// </summary>
        public FilterColumnDefinitionCollection()
        {
        }


        /// <summary>
        /// Gets a value indicating whether the collection of objects is of a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get {return false;}
        }

        /// <summary>
        /// Gets a value indicating whether the collection of objects is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get {return false;}
        }


        private void ReportOnChange(CollectionChangeAction action, object obj)
        {
            // The indexer setter runs Remove and Insert together, and this flag stops both of them
            // from raising Changed.
            if (!this.singleChanging)
            {
                if (onChange != null)
                {
                    onChange(this, new CollectionChangeEventArgs(action, obj));
                }
            }
        }


		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		[Description("Triggered when the collection changes.")]
		public event CollectionChangeEventHandler Changed
		{
			add { onChange += value; }
			remove { onChange -= value; }
		}


		/// <summary>
		/// Removes any other FilterColumnDefinition with the same ColumnIndex 
		/// </summary>
		/// <param name="c"></param>
		private void RemoveDuplicateColumn(FilterColumnDefinition c)
		{
            // When attached, only the first worksheet entry with the same range-relative column is
            // removed.
            if (HasAttachToWorksheet)
            {
                AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                for (int i = 0, c2 = spreadCommonAutoFilter.GetDirectFilterColumnsLength(); i < c2; i++)
                {
                    // The column is converted to range-relative only when Range.Row is -1, the
                    // same rule that ApplyRowFilter uses.
                    if (spreadCommonAutoFilter.GetDirectAutoFilterByIndex(i).ColumnIndex == (spreadCommonAutoFilter.Range.Row == -1 ? c.ColumnIndex - spreadCommonAutoFilter.Range.Column: c.ColumnIndex))
                    {
                        spreadCommonAutoFilter.RemoveEntireFilterColumnAtIndex(i);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    FilterColumnDefinition fcd = (FilterColumnDefinition)InnerList[i];
                    if (fcd.ColumnIndex == c.ColumnIndex)
                    {
                        Remove(fcd);
                        break;
                    }
                }
            }
		}


		/// <summary>
		/// Determines whether the specified object is in this collection
		/// </summary>
		/// <param name="fcd">The object to check</param>
		/// <returns>true if specified object is found, false otherwise</returns>
		public virtual bool Contains (FilterColumnDefinition fcd)
		{
			return (IndexOf(fcd) > -1) ;
		}

		/// <summary>
		/// Determines the index number of a specified object.
		/// </summary>
		/// <param name="fcd"></param>
		/// <returns></returns>
		public virtual int IndexOf (FilterColumnDefinition fcd)
		{
            if (HasAttachToWorksheet)
            {
                if (fcd == null)
                {
                    return -1;
                }
                AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                // When attached, a definition is found by its column, not by object identity, so a
                // different object on the same column matches.
                return spreadCommonAutoFilter.GetIndexByColumnIndex(spreadCommonAutoFilter.Range.Row == -1 ? fcd.ColumnIndex - spreadCommonAutoFilter.Range.Column : fcd.ColumnIndex);
            }
            return InnerList.IndexOf(fcd);
		}

		/// <summary>
		/// Inserts a FilterColumnDefinition object into the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the object.</param>
		/// <param name="fcd">The filter column to insert.</param>
		public virtual void Insert (int index, FilterColumnDefinition fcd)
		{
			if (fcd == null)
				throw new ArgumentNullException("fcd");
			if ((index < 0) || (index > this.Count))
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), (this.Count + 1).ToString()));

			// When attached, the worksheet decides the order, so the index is only range-checked
			// and the item is added.
			if (HasAttachToWorksheet)
			{
				Add(fcd);
			}
			else
			{
				InnerList.Insert(index, fcd);
				// Index Count is allowed and appends to the end. No duplicate check runs on this
				// path.
				ReportOnChange(CollectionChangeAction.Add, fcd);
			}
		}

		/// <summary>
		/// Removes the specified object from the collection.
		/// </summary>
		/// <param name="fcd">The object to remove.</param>
		public virtual void Remove(FilterColumnDefinition fcd)
		{
			int index = this.IndexOf(fcd);

			if (index > -1)
			{
                if (HasAttachToWorksheet)
                {
                    // When attached, Changed is raised after the worksheet entry is removed.
                    rowFilter.SpreadCommonAutoFilter.RemoveEntireFilterColumnAtIndex(index);
                    ReportOnChange(CollectionChangeAction.Remove, fcd);
                }
                else
                {
                    this.RemoveAt(index);
                }
			}
		}

		/// <summary>
		/// Removes the specfied FilterColumnDefinition
		/// </summary>
		/// <param name="index">The zero-based index of the column to remove</param>
		public void RemoveAt(int index)
		{
            if (HasAttachToWorksheet)
            {
                FilterColumnDefinition fcd = null;

                if ((0 <= index) && (index < this.Count))
                {
                    fcd = this[index]; // Get the fcd object.
                    rowFilter.SpreadCommonAutoFilter.RemoveEntireFilterColumnAtIndex(index);
                    ReportOnChange(CollectionChangeAction.Remove, fcd);
                }
                else
                {
                    throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), this.Count.ToString()));
                }
            }
            else
            {
                FilterColumnDefinition fcd = null;

                if ((0 <= index) && (index < this.Count))
                {
                    fcd = (FilterColumnDefinition)InnerList[index]; // Get the fcd object.

                    // When detached, Changed is raised before the item leaves the list, so
                    // handlers still see it in the collection.
                    ReportOnChange(CollectionChangeAction.Remove, fcd);

                    InnerList.RemoveAt(index);
                }
                else
                {
                    throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex2"), index.ToString(), this.Count.ToString()));
                }
            }
		}

		/// <summary>
		/// Adds a FilterColumn to this collection.
		/// </summary>
		/// <param name="fcd">A FilterColumn object containing the column number and filter list behavior of the filter.</param>
		/// <returns>The index at which the value is stored.</returns>
		public int Add(FilterColumnDefinition fcd)
		{
            // Only one definition per column is allowed, so any existing definition for the same
            // column is dropped before the add.
            RemoveDuplicateColumn(fcd); // Dupelicates not allowed.
			try
			{
                if (HasAttachToWorksheet)
                {
                    // The auto-filter range is widened to take in the column before the definition
                    // is bound to it.
                    rowFilter.ExpandAutoFilterRange(fcd);
                    fcd.RowFilter = rowFilter;
                    ReportOnChange(CollectionChangeAction.Add, fcd);
					return IndexOf(fcd);
				}
				else
				{
					base.InnerList.Add(fcd);
					ReportOnChange(CollectionChangeAction.Add, fcd);
					return IndexOf(fcd);
				}
			}
            catch (Exception)
			{
                // A failed detached add takes the item back out of the list. A failed attached add
                // leaves any partial worksheet change in place.
                if (!HasAttachToWorksheet)
                {
                    base.InnerList.Remove(fcd);
                }
				throw;
			}
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			// Items are removed one at a time through Remove, so Changed is raised for each of
			// them.
			while (this.Count > 0)
			{
				this.Remove(this[0]);
			}
		}

		/// <summary>
		/// Copies the collection into an array.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="arrayIndex"></param>
		public void CopyTo(Array array, int arrayIndex)
		{
            if (HasAttachToWorksheet)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < this.Count; i++)
                    arrayList.Add(this[i]);
                arrayList.CopyTo(array, arrayIndex);
            }
            else
            {
                base.InnerList.CopyTo(array, arrayIndex);
            }
		}


        internal int ToSheetColumnIndex(int index)
        {
            if (HasAttachToWorksheet)
            {
                AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                // This turns a range-relative index back into a sheet column, and it may be called
                // only while attached.
                return spreadCommonAutoFilter.GetColumnIndexByIndex(index) + spreadCommonAutoFilter.Range.Column;
            }
            throw new InvalidProgramException();
        }
        /// <summary>
		/// Gets or sets the number of items in the collection.
		/// </summary>
		public int Count
		{
			get 
			{
                if (HasAttachToWorksheet)
                {
                    return rowFilter.SpreadCommonAutoFilter.GetColumnDefinitionsCount();
                }
                return InnerList.Count; 
			}
			set
			{
				if (HasAttachToWorksheet)
				{
                    AutoFilterAdapter SpreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
					// Despite the names, firstIndex is the column of the last definition and
					// lastIndex is the last position.
					int firstIndex = this[this.Count - 1].ColumnIndex;
					int lastIndex = this.Count - 1;
					if (lastIndex < value)
					{
                        SpreadCommonAutoFilter.InsertAutoFilterColumns(firstIndex, value - lastIndex);
					}
					else if (lastIndex > value)
					{
                        SpreadCommonAutoFilter.RemoveColumnsInternal(firstIndex, value - lastIndex);
					}
				}
				else
				{
					if (InnerList.Count < value)
					{
						int diff = value - InnerList.Count;
						int index = InnerList.Count;
						for (int i = 0 ; i < diff ; i++)
						{
                            FilterColumnDefinition fcd;
                            fcd = new FilterColumnDefinition();
							InnerList.Add(fcd);
							index++;
						}
					}
					else if (InnerList.Count > value)
					{
						// The range removal skips RemoveAt, so no Changed events are raised for
						// the trimmed items.
						int numToRemove = InnerList.Count - value;
                        FilterColumnDefinition[] columnsToRemove = new FilterColumnDefinition[numToRemove];
						InnerList.CopyTo(value, columnsToRemove, 0, numToRemove);
						InnerList.RemoveRange(value, numToRemove); // this doesn't call RemoveAt, we don't need to do anything
					}
				}
			}
		}


        internal bool IsAttachToWorksheet { get { return rowFilter != null && rowFilter.IsAttachToWorksheet; } }
        /// <summary>
		/// Gets or sets the contents of the collection.
		/// </summary>
		protected System.Collections.ArrayList InnerList
		{
			get
            {
                return base.InnerList;
            }
			set{}
		}

		/// <summary>
		/// Gets or sets a FilterColumn at the specified index.
		/// </summary>
		public FilterColumnDefinition this[int index]
		{
			get
			{
				if (HasAttachToWorksheet)
				{
					if (index < 0 || this.Count <= index)
					{
						throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex3"), index, this.InnerList.Count));
					}
					AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                    return spreadCommonAutoFilter.GetColumnDefinitionAtIndex(index);
				}
				else
				{
					if (index < 0 || this.InnerList.Count <= index)
					{
						throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex3"), index, this.InnerList.Count));
					}
					return (FilterColumnDefinition)InnerList[index];
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (index < 0 || this.Count <= index)
				{
					throw new Exception(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex3"), index, this.InnerList.Count));
				}

				FilterColumnDefinition oldValue;
                if (HasAttachToWorksheet)
                {
					// When attached, the old value is built from the worksheet entry.
					oldValue = this[index];
                }
                else
                {
                    oldValue = (FilterColumnDefinition)InnerList[index];
                }

				// Remove, the duplicate check and Insert run as one change, with Changed
				// suppressed until the end.
				singleChanging = true;
				try
				{
					Remove(oldValue);
					RemoveDuplicateColumn(value);
					this.Insert(index, value);
				}
				finally
				{
					singleChanging = false;
				}
			}
		}


        /// <summary>
		/// Returns the FilterColumnDefinition corresponding to the provided columnIndex.
		/// </summary>
		/// <param name="columnIndex">The column index of the column to get FilterColumnDefinition for</param>
		/// <returns>The index of the FilterColumnDefinition if it exists, otherwise -1</returns>
		public int GetColumnDefinitionIndexFromColumnIndex(int columnIndex)
		{
            if (HasAttachToWorksheet)
            {
                AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                int k = -1;
                for (int i = 0, c = spreadCommonAutoFilter.GetDirectFilterColumnsLength(); i < c; i++)
                {
                    GrapeCity.Spreadsheet.AutoFilterColumn autoFilterColumn = spreadCommonAutoFilter.GetDirectAutoFilterByIndex(i);
                    FilterBehaviorData spreadCommonAutoFilterColumnCustomData = (FilterBehaviorData)autoFilterColumn.GetObjectExtendData();
                    // Entries with extended data that have no filter are skipped and not counted,
                    // so k counts only visible definitions.
                    if (spreadCommonAutoFilterColumnCustomData == null || (spreadCommonAutoFilterColumnCustomData != null && spreadCommonAutoFilterColumnCustomData.HasFilter))
                    {
                        k++;
                        // This compares against a range-relative column without checking
                        // Range.Row, unlike the other lookups.
                        if (autoFilterColumn.ColumnIndex == columnIndex - spreadCommonAutoFilter.Range.Column)
                        {
                            return k;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].ColumnIndex == columnIndex)
                    {
                        return i;
                    }
                }
            }
			return -1;
		}


		/// <summary>
		/// Returns an int array with all the column numbers for each columns FilterColumnDefinition in the collection
		/// </summary>
		/// <returns></returns>
		public int[] GetColumnIndexes()
		{
			int[] indexes = new int[this.Count];

			if(HasAttachToWorksheet)
            {
                AutoFilterAdapter spreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                for (int i = 0, c = this.Count;i<c ; i++)
                {
					indexes[i] = spreadCommonAutoFilter.GetColumnByIndex(i).ColumnIndex + spreadCommonAutoFilter.Range.Column;
                }
            }
            else
            {
                for (int i = 0,c= this.Count; i < c; i++)
                {
                    indexes[i] = this[i].ColumnIndex;
                }
            }
			return indexes;
		}


		#region ISave Members

		/// <summary>
		/// Serializes the item into the xml stream.
		/// </summary>
		/// <param name="w">The XmlTextWriter object used to serialize the item</param>
		/// <returns>true if successful, false in failure</returns>
		public bool Serialize(XmlTextWriter w)
		{

			w.WriteStartElement("FilterColumnDefinitions");

			for (int i = 0; i < this.Count; i++)
			{
				this[i].Serialize(w);
			}

			w.WriteEndElement();

			return true;
		}


		/// <summary>
		/// Deserializes the xml stream into the item.
		/// </summary>
		/// <param name="r">The XmlNodeReader object used to deserialize the item</param>
        /// <param name="sheetView">The sheetView that is related to this filter.</param>
		/// <returns>true if successful, false in failure</returns>	
		public bool Deserialize(XmlNodeReader r, SheetView sheetView)
		{

			if (r.IsEmptyElement)
			{
				return true;
			}

			while (r.Read())
			{

				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("FilterColumnDefinition"))
						{
							FilterColumnDefinition fcd = new FilterColumnDefinition();
							if (fcd.Deserialize(r, sheetView))
							{
								// Add drops any earlier definition for the same column, so a later
								// element in the XML replaces an earlier one.
								this.Add(fcd);
							}
						}
						continue;
					case XmlNodeType.Text:
						continue;
					case XmlNodeType.EndElement:
						if (r.Name.Equals("FilterColumnDefinitions"))
						{
							return true;
						}
						continue;
					default:
						continue;
				}
			}

			// Reaching the end of input before the closing element is reported as a failure.
			return false;
		}

        internal void SwapItems(int si,int ti)
        {
            // The swap acts on the local list only, so it has no effect while the collection is
            // attached.
            FilterColumnDefinition tempFilterColumnDefinition = (FilterColumnDefinition)InnerList[si];
            InnerList[si] = InnerList[ti];
            InnerList[ti] = tempFilterColumnDefinition;
        }

        #endregion

        /// <summary>
        /// Returns an enumerator over this collection
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // When attached, a snapshot list is enumerated, so later worksheet changes do not show
            // in an enumeration already started.
            if (IsAttachToWorksheet)
            {
                List<FilterColumnDefinition> list = new List<FilterColumnDefinition>();
                AutoFilterAdapter tmp = this.rowFilter.SpreadCommonAutoFilter;
                for (int i = 0, c = this.Count; i < c; i++)
                {
					list.Add(tmp.GetColumnDefinitionAtIndex(i));
                }
                return list.GetEnumerator();
            }
            else
            {
                return base.GetEnumerator();
            }
        }


        private bool singleChanging = false;
        [NonSerialized]
        private System.ComponentModel.CollectionChangeEventHandler onChange;
        private DefaultRowFilter rowFilter;
    }
}
