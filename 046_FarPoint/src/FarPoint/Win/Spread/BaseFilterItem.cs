using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;

using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// defines the behavior that all FilterItems need to implement
    /// </summary>
    [Serializable()]
    public abstract class BaseFilterItem : IFilterItem, ISerializeSupport, IAutoFilterHost, ISerializable
    {
        [NonSerialized]
        internal SheetView sheetView;
        [NonSerialized]
        internal GrapeCity.Spreadsheet.Filter spreadFilter;
        public BaseFilterItem()
        {
        }

        /// <summary>
        /// Gets the text representation of the FilterItem
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets the SheeView this filter item will work on
        /// </summary>
        public virtual SheetView SheetView
        {
            set
            {
                sheetView = value;
            }
        }

        /// <summary>
        /// Custom items follow the worksheet logic only when their SheetView uses the worksheet
        /// data model.
        /// </summary>
        internal bool IsCustomizeItemUseSpreadCommonLogic { get { return sheetView != null && sheetView.IsWorksheetDataModel; } }

        internal bool IsUseSpreadCommonData { get { return spreadFilter != null && ComputeUseSpreadCommonData(); } }

        /// <summary>
        /// The item's state is reset and its cached worksheet filter is dropped, so the next
        /// AttachSheetView builds a new one.
        /// </summary>
        void IAutoFilterHost.Refresh()
        {
            ResetItemState();
            if (spreadFilter != null)
            {
                spreadFilter = null;
            }
        }

        internal virtual void ResetItemState() {
        }

        void IAutoFilterHost.TryApplyFilter(int a, GrapeCity.Spreadsheet.IndexBitmap b, GrapeCity.Spreadsheet.AutoFilter c, out bool d)
        {
            EvaluateRow(a, b, c, out d);
        }

        internal virtual void EvaluateRow(int columnIndex, GrapeCity.Spreadsheet.IndexBitmap collection, GrapeCity.Spreadsheet.AutoFilter autoFilterColumn, out bool isChanged)
        {
            // The base item always reports a change, so callers treat every row as affected.
            isChanged = true;
        }

        bool IAutoFilterHost.IsFilterActive()
        {
            return ComputeUseSpreadCommonData();
        }

        internal virtual bool ComputeUseSpreadCommonData()
        {
            return false;
        }

        void IAutoFilterHost.AttachSheetView(SheetView sheetView)
        {
            // A filter is created only once; a later call keeps the cached one until Refresh
            // clears it.
            if (spreadFilter == null)
            {
                // Active items get a filter from the overridable factory, and inactive ones get
                // the default creator.
                if (((IAutoFilterHost)this).IsFilterActive())
                {
                    spreadFilter = AttachSheetView(sheetView);
                }
                else
                {
                    spreadFilter = new DefaultFilterCreator(this);
                }
            }
        }

        GrapeCity.Spreadsheet.Filter IAutoFilterHost.Filter2
        {
            get
            {
                return spreadFilter;
            }
            set
            {
                spreadFilter = value;
            }
        }


        internal virtual GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView sheetView)
        {
            return new DefaultFilterCreator(this);
        }

        #region IFilterItem Members

        /// <summary>
        /// Gets or sets if this filter item will be displayed at the top of the drop-down list
        /// </summary>
        public virtual bool DisplayAtTopOfList
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Returns the possible matches for the filter item at the specified column.
        /// </summary>
        /// <param name="columnIndex">The column index</param>
        /// <param name="filteredInRowList">A reference to all rows, that do not meet other filter conditions.
        /// Can be null or empty.</param>
        /// <returns>True if the filteritem should appear as an option in the drop down</returns>
        public virtual bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return false;
        }

        /// <summary>
        /// Filters the rows on the specified column
        /// </summary>
        /// <param name="columnIndex">The column index</param>
        /// <returns>An array of all row indices that match this selection.</returns>
        public virtual int[] Filter(int columnIndex)
        {
            return new int[0];
        }

        #endregion

        #region ISerializeXml Members

        /// <summary>
        /// Serializes the item into the xml stream.
        /// </summary>
        /// <param name="w">The XmlTextWriter object used to serialize the item</param>
        /// <returns>true if successful, false in failure</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        /// <summary>
        /// Deserializes the xml stream into the item.
        /// </summary>
        /// <param name="r">The XmlNodeReader object used to deserialize the item</param>
        /// <returns>true if successful, false in failure</returns>	
        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Determines whether the specified object if equal to this object.
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>true if the objects are equal. otherwise, false</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is BaseFilterItem))
            {
                return false;
            }

            BaseFilterItem item = (BaseFilterItem)obj;

            // Two items with the same top-of-list flag and display name are equal, even when their
            // types differ.
            if (this == item)
            {
                return true;
            }

            if (this.DisplayAtTopOfList != item.DisplayAtTopOfList)
            {
                return false;
            }

            if (!string.Equals(this.DisplayName, item.DisplayName))
            {
                return false;
            }

            return true;
        }

        #region ISerializable Members

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        protected BaseFilterItem(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion

        internal virtual bool IsCustomFilter()
        {
            return false;
        }

        /// <summary>
        /// A SheetView is set only for a worksheet or for a table whose worksheet can be found; any
        /// other container leaves it unchanged.
        /// </summary>
        protected internal void Initialize(GrapeCity.Spreadsheet.IAutoFilterOwner container)
        {
            SpreadWorksheet2 worksheet;
            if (container is SpreadWorksheet2)
            {
                worksheet = (SpreadWorksheet2)(object)container;
                SheetView = worksheet.SheetView;
            }
            else if (container is GrapeCity.Spreadsheet.Table)
            {
                worksheet = ((GrapeCity.Spreadsheet.Table)container).Worksheet as SpreadWorksheet2;
                if (worksheet != null)
                {
                    SheetView = worksheet.SheetView;
                }
            }

        }
    }
}
