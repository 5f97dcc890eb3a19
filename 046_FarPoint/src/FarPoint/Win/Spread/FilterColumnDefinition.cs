using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Type = System.Type;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win;
using System.Globalization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines the column associated with a <see cref="FilterColumnDefinition"/> specifying the column number and the filter list behavior associated
    /// with a specified spreadsheet column.
    /// </summary>
    [Serializable()]
    public class FilterColumnDefinition : ISerializable
    {
        /// <summary>
        /// The copy gets its own filter collection holding the source's items, so later edits
        /// to one definition's collection do not reach the other.
        /// </summary>
        internal FilterColumnDefinition(FilterColumnDefinition source)
        {
            this.columnIndex = source.ColumnIndex;
            this.listBehavior = source.ListBehavior;
            this.filters = new FilterItemCollection(this);
            if (source.filters != null)
            {
                for (int i = 0; i < source.filters.Count; i++)
                {
                    this.filters.Add(source.filters[i]);
                }
            }
        }

        /// <summary>
        /// The default constructor for deserialization
        /// </summary>
        /// <param name="info">The serialization info</param>
        /// <param name="context">The serialization context</param>
        protected FilterColumnDefinition(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // A missing version entry raises SerializationException, which routes the load to
                // the older key layouts below.
                int saveVersion = info.GetInt32("FilterColumnDefinition_saveVersion");
                // Streams written with a lower version than this class saves leave every field
                // unset rather than guessing a layout.
                if (saveVersion >= FilterColumnDefinition_saveVersion)
                {
                    this.columnIndex = info.GetInt32("columnIndex");
                    this.listBehavior = (FilterListBehavior)info.GetValue("listBehavior", typeof(FilterListBehavior));

                    int filtersCount = info.GetInt32("filtersCount");
                    this.filters = new FilterItemCollection(this);
                    for (int i = 0; i < filtersCount; i++)
                    {
                        // Each item is read under the key "filters_{i}_", so a stream with
                        // filtersCount 3 must hold filters_0_, filters_1_ and filters_2_.
                        IFilterItem filterItem = (IFilterItem)info.GetValue("filters_" + i.ToString() + "_", typeof(IFilterItem));
                        this.filters.Add(filterItem);
                    }
                }
            }
            catch (SerializationException)
            {
                // The older layouts used the short keys "a", "b" and "c" when the stream was
                // written for this exact type.
                if (info.ObjectType == typeof(FilterColumnDefinition))
                {
                    this.columnIndex = info.GetInt32("a");
                    this.listBehavior = (FilterListBehavior)info.GetValue("b", typeof(FilterListBehavior));
                    this.filters = (FilterItemCollection)info.GetValue("c", typeof(FilterItemCollection));
                }
                else
                {
                    // For a derived type the keys carry a type prefix, tried first fully qualified
                    // and then with the namespace dropped.
                    try
                    {
                        this.columnIndex = info.GetInt32("FarPoint.Win.Spread.FilterColumnDefinition+a");
                        this.listBehavior = (FilterListBehavior)info.GetValue("FarPoint.Win.Spread.FilterColumnDefinition+b", typeof(FilterListBehavior));
                        this.filters = (FilterItemCollection)info.GetValue("FarPoint.Win.Spread.FilterColumnDefinition+c", typeof(FilterItemCollection));
                    }
                    catch (SerializationException)
                    {


                        this.columnIndex = info.GetInt32("FilterColumnDefinition+a");
                        this.listBehavior = (FilterListBehavior)info.GetValue("FilterColumnDefinition+b", typeof(FilterListBehavior));
                        this.filters = (FilterItemCollection)info.GetValue("FilterColumnDefinition+c", typeof(FilterItemCollection));
                    }
                }
            }
        }

        /// <summary>
        /// The GetObjectData method is called to serialize the FilterColumnDefinition object's state.
        /// </summary>
        /// <param name="info">The SerializationInfo to be used.</param>
        /// <param name="context">The StreamingContext that describes the source and destination of the serialized stream.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilterColumnDefinition_saveVersion", FilterColumnDefinition_saveVersion);

            // The column is stored as an invariant-culture string, and the reader takes it back
            // with GetInt32, which goes through the formatter's converter.
            info.AddValue("columnIndex", this.ColumnIndex.ToString(CultureInfo.InvariantCulture));
            info.AddValue("listBehavior", this.ListBehavior, typeof(FilterListBehavior));

            FilterItemCollection fic = this.Filters;
            info.AddValue("filtersCount", fic.Count);
            for (int i = 0; i < fic.Count; i++)
            {
                object o = fic[i];
                info.AddValue("filters_" + i.ToString() + "_", o, typeof(IFilterItem));
            }
        }
        /// <summary>
		/// Initializes a new instance of the FilterColumnDefinition class.
		/// </summary>
		public FilterColumnDefinition() : this(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FilterColumnDefinition class with the specified column.
        /// </summary>
        /// <param name="columnIndex">The column to set the definition for.</param>
        public FilterColumnDefinition(int columnIndex) : this(columnIndex, FilterListBehavior.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FilterColumnDefinition class with the specified column and behavior.
        /// </summary>
        /// <param name="columnIndex">The column to set the definition for.</param>
        /// <param name="listBehavior">The drop-down filtering list behaviour for the column.</param>
        public FilterColumnDefinition(int columnIndex, FilterListBehavior listBehavior)
        {
            this.columnIndex = columnIndex;
            this.listBehavior = listBehavior;
            this.filters = new FilterItemCollection(this);
        }

        /// <summary>
        /// A definition counts as attached only while it has a row filter and that filter itself
        /// reports being attached to a worksheet.
        /// </summary>
        internal bool IsAttachToWorksheet { get { return rowFilter != null && rowFilter.IsAttachToWorksheet; } }

        internal FilterColumnDefinition(int columnIndex, FilterListBehavior listBehavior, DefaultRowFilter rowFilter)
        {
            this.columnIndex = columnIndex;
            this.listBehavior = listBehavior;
            this.rowFilter = rowFilter;
            this.filters = new FilterItemCollection(this);
        }

        internal DefaultRowFilter RowFilter
        {
            get { return rowFilter; }
            set { ApplyRowFilter(value, true, false); }
        }

        internal void ApplyRowFilter(DefaultRowFilter rowFilter, bool needClear, bool ignoreverify = false)
        {
            // Items held by a previous row filter are restored before the new filter replaces it.
            if (this.rowFilter != null)
            {
                filters.RestoreItems();
            }
            this.rowFilter = rowFilter;
            // Once attached, behavior and items live in the worksheet auto-filter, not in the
            // local fields.
            if (IsAttachToWorksheet)
            {
                AutoFilterAdapter SpreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                try
                {
                    // When Range.Row is -1 the auto-filter uses range-relative columns, so with
                    // Range.Column 2 sheet column 5 maps to 3; otherwise the sheet column is used
                    // unchanged.
                    int index = SpreadCommonAutoFilter.Range.Row == -1 ? ColumnIndex - SpreadCommonAutoFilter.Range.Column: ColumnIndex;
                    int columnIndex = SpreadCommonAutoFilter.GetIndexByColumnIndex(index);
                    // A negative result means the auto-filter has no entry for this column yet, so
                    // an empty one is created that carries the list behavior.
                    if (columnIndex < 0)
                    {
                        AutoFilterColumn autoFilterColumn = GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.GetAutoFilterColumnEmpty();
                        GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetColumnIndex(ref autoFilterColumn, SpreadCommonAutoFilter.Range.Row == -1 ? ColumnIndex - SpreadCommonAutoFilter.Range.Column: ColumnIndex);
                        GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetObjectExtendata(ref autoFilterColumn, new FilterBehaviorData(listBehavior));
                        SpreadCommonAutoFilter.AddEmptyAutoFilterColumns(ref autoFilterColumn);
                    }
                    else
                    {
                        // An existing entry keeps its extended data object and only its behavior
                        // is updated, so other data it holds is kept.
                        FilterBehaviorData sc = SpreadCommonAutoFilter[index].GetObjectExtendData() as FilterBehaviorData;
                        if (sc == null)
                        {
                            sc = new FilterBehaviorData(listBehavior);
                        }
                        else
                        {
                            sc.ListBehavior = listBehavior;
                        }
                        SpreadCommonAutoFilter.SetObjectExtendData(index, sc);
                    }
                    if (filters.OwnerColumn == null)
                    {
                        filters.OwnerColumn = this;
                    }
                    // Items are committed only after the column entry exists, because committing
                    // writes into that entry.
                    filters.Commit(needClear, ignoreverify);
                }
                catch
                {
                    // On any failure the definition is left detached, so it keeps acting on its
                    // local fields, and the exception is passed on.
                    this.rowFilter = null;
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the column that the column definition applies to.
        /// </summary>
        public int ColumnIndex{get{return columnIndex;}}
        internal int _ColumnIndex { get { return columnIndex; } set { this.columnIndex = value; } }

        /// <summary>
        /// Sets a customized Filters collection for this FilterColumnDefinition.
        /// </summary>
        /// <param name="filterListBehavior">The filter list behaviour defined for the column.</param>
        /// <param name="sheetView">The SheetView object to filter for.</param>
        public void SetFilterItemListBehavior(FilterListBehavior filterListBehavior, SheetView sheetView)
        {
            if (filters == null)
            {
                filters = new FilterItemCollection(this);
            }
            // Only a DefaultFilterItem at position 0 is replaced; one at any other position stays
            // in the list.
            if (filters.Count > 0 && filters[0].GetType() == typeof(DefaultFilterItem))
            {
                filters.RemoveAt(0);
            }
            // The default item is put back first in the list whenever any of DefaultFilter, Blank
            // or NonBlank is set.
            if ((filterListBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter || (filterListBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank || (filterListBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
            {
                filters.Insert(0, new DefaultFilterItem(sheetView));
            }
            this.ListBehavior = filterListBehavior;
        }

        /// <summary>
        /// Gets or sets the behavior of a column in the filter list.
        /// </summary>
        public FilterListBehavior ListBehavior
        {
            get
            {
                if (IsAttachToWorksheet)
                {
                    AutoFilterAdapter SpreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                    // When attached, the behavior is read from the worksheet auto-filter entry,
                    // and an entry with no extended data reports Default.
                    object col = SpreadCommonAutoFilter[SpreadCommonAutoFilter.Range.Row == -1 ? ColumnIndex - SpreadCommonAutoFilter.Range.Column : ColumnIndex].GetObjectExtendData();
                    if (col != null)
                    {
                        return ((FilterBehaviorData)col).ListBehavior;
                    }
                    return FilterListBehavior.Default;
                }
                return listBehavior;
            }
            internal set
			{
                if (IsAttachToWorksheet)
                {
                    AutoFilterAdapter SpreadCommonAutoFilter = this.rowFilter.SpreadCommonAutoFilter;
                    int columnId = SpreadCommonAutoFilter.Range.Row == -1 ? ColumnIndex - SpreadCommonAutoFilter.Range.Column: ColumnIndex;
                    // The entry is looked up with the same range-relative index as columnId and
                    // written back under that id.
                    object col = SpreadCommonAutoFilter[SpreadCommonAutoFilter.Range.Row == -1 ? ColumnIndex - SpreadCommonAutoFilter.Range.Column: ColumnIndex].GetObjectExtendData();
                    if (col == null)
                    {
                        col = new FilterBehaviorData(value);
                    }
                    else
                    {
                        ((FilterBehaviorData)col).ListBehavior = value;
                    }
                    SpreadCommonAutoFilter.SetObjectExtendData(columnId, col);
                }
                else
                {
                    listBehavior = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets which values are to be displayed as choices in the drop-down list in a particular column.
        /// </summary>
        public FilterItemCollection Filters
        {
            get
            {
                // When attached, a new empty collection is returned on every call, so items added
                // to it are not kept on this definition.
                if (IsAttachToWorksheet)
                {
                    return new FilterItemCollection(this);
                }
                else
                {
                    return filters;
                }
            }
        }

        /// <summary>
        /// Serializes the item into the xml stream.
        /// </summary>
        /// <param name="w">The XmlTextWriter object used to serialize the item</param>
        /// <returns>true if successful, false in failure</returns>
        public bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("FilterColumnDefinition");
            w.WriteAttributeString("columnIndex", this.columnIndex.ToString(CultureInfo.InvariantCulture));
            // ListBehavior is written through the property, so an attached definition saves the
            // worksheet value.
            Serializer.SerializeEnum(ListBehavior, "ListBehavior", w);
            // The private field is written directly, because the Filters property returns an empty
            // collection while attached.
            filters.Serialize(w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserializes the xml stream into the item.
        /// </summary>
        /// <param name="r">The XmlNodeReader object used to deserialize the item</param>
        /// <param name="sheetView">The sheetView that is related to this filter item list.</param>
        /// <returns>true if successful, false in failure</returns>
        public bool Deserialize(XmlNodeReader r, SheetView sheetView)
        {
            bool listBehaviorFlag = false;
            bool doneAIfValid = false;
            bool doneA = false;
            // The first pass checks the node the reader already sits on; later passes advance with
            // Read, and the loop ends at the matching end element or at the end of input.
            while (!doneA && (!doneAIfValid || r.Read()))
            {
                doneAIfValid = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FilterColumnDefinition"))
                        {
                            if (r.MoveToAttribute("columnIndex"))
                            {
                                // Convert.ToInt32 uses the current culture, while the writer
                                // formats this attribute with the invariant culture.
                                this.columnIndex = Convert.ToInt32(r.Value);
                            }
                            doneAIfValid = true;
                            continue;
                        }
                        else if (r.Name.Equals("ListBehavior"))
                        {
                            // The behavior value is carried by the next text node, so a flag marks
                            // that the text belongs to ListBehavior.
                            listBehaviorFlag = true;
                            continue;
                        }
                        else if (r.Name.Equals("FilterItems"))
                        {
                            filters.Deserialize(r, sheetView);
                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    case XmlNodeType.Text:
                        if (listBehaviorFlag)
                        {
                            listBehavior = (FilterListBehavior)Serializer.DeserializeEnumValue(r.Value, typeof(FilterListBehavior));
                            listBehaviorFlag = false;

                            // After loading, a default item is added whenever any of
                            // DefaultFilter, Blank or NonBlank is set, matching
                            // SetFilterItemListBehavior.
                            if ((this.listBehavior & FilterListBehavior.DefaultFilter) != FilterListBehavior.DefaultFilter &&
                                (this.listBehavior & FilterListBehavior.Blank) != FilterListBehavior.Blank &&
                                (this.listBehavior & FilterListBehavior.NonBlank) != FilterListBehavior.NonBlank)
                            {
                                continue;
                            }
                            filters.Add(new DefaultFilterItem(sheetView));
                        }
                        continue;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("FilterColumnDefinition"))
                        {
                            doneA = true;
                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    default:
                        continue;
                }
            }
            if (doneA)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item can be serialized to XML.
        /// </summary>
        [Browsable(false)]
        public bool CanSerializeXml
        {
            get { return true; }
        }
        #region Private Constant Field Definitions

        /// <summary>
        /// ISerializable version number
        /// </summary>
        private const int FilterColumnDefinition_saveVersion = 1;

        #endregion
        #region Private Instance Field Definitions

        /// <summary>
        /// this filtercolumn's columnIndex
        /// </summary>
        private int columnIndex;

        /// <summary>
        /// this filtercolumn's listBehavior
        /// </summary>
        private FilterListBehavior listBehavior = FilterListBehavior.Default;

        /// <summary>
        /// this filtercolumn's FilterItems
        /// </summary>
        private FilterItemCollection filters;
        /// <summary>
        /// The row filter link is runtime state and is left out of binary serialization.
        /// </summary>
        [NonSerialized]
        private DefaultRowFilter rowFilter;
        #endregion
    }
}
