using System;
using System.Runtime.Serialization;
using System.Xml;

using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Abstract class: provides the base for all filter items.
  /// </summary>
  [Serializable]
  public abstract class BaseFilterItem : IFilterItem, ISerializeSupport, ActiveFilterItem, ISerializable
  {
    #region ISerializable Members

    protected BaseFilterItem(SerializationInfo info, StreamingContext context)
    {
    }

    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion

    [NonSerialized]
    internal SheetView OwnerSheet;

    [NonSerialized]
    internal GrapeCity.Spreadsheet.Filter CommonFilter;

    internal virtual bool IsSpecialItem()
    {
      return false;
    }

    public BaseFilterItem() 
    {
    }

		/// <summary>
		/// Gets or sets the display name (i.e. Custom);
		/// </summary>
		public virtual string DisplayName
		{
      get 
      { 
        return string.Empty; 
      }
		}

    /// <summary>
    /// Sets sheet view.
    /// </summary>
    public virtual SheetView SheetView { set { this.OwnerSheet = value; } }

    internal bool HasWorksheetData { get { return this.OwnerSheet != null && this.OwnerSheet.IsWorksheetDataModel; } }

    internal bool IsUseSpreadCommonData
    {
      get
      {
        return this.CommonFilter != null && HasCommonData();
      }
    }


    #region IFilterItem

    /// <summary>
    /// Reset used when leaving a worksheet: derived state is cleared and the common filter is
    /// dropped so it can be rebuilt later.
    /// </summary>
    void ActiveFilterItem.m_a()
    {
      OnReset();
      if (this.CommonFilter != null)
        this.CommonFilter = null;
    }

    virtual internal void OnReset()  { }

    void ActiveFilterItem.rjd(int row, GrapeCity.Spreadsheet.IndexBitmap rows, GrapeCity.Spreadsheet.AutoFilter autoFilter, out bool result)
    {
      EvaluateRow(row, rows, autoFilter, out result);
    }

    virtual internal void EvaluateRow(int row, GrapeCity.Spreadsheet.IndexBitmap rows, GrapeCity.Spreadsheet.AutoFilter autoFilter, out bool result)
    {
      result = true;
    }

    bool ActiveFilterItem.enc()
    {
      return HasCommonData();
    }

    virtual internal bool HasCommonData()
    {
      return false;
    }

    /// <summary>
    /// Creates the common filter once. Items holding common data build their own, and all others
    /// are wrapped in a generic ItemFilter.
    /// </summary>
    void ActiveFilterItem.bgs(SheetView sheetView)
    {
      if (this.CommonFilter == null)
      {
        if (((ActiveFilterItem)this).enc())
        {
          this.CommonFilter = CreateCommonFilter(sheetView);
        }
        else
        {
          this.CommonFilter = new ItemFilter(this);
        }
      }
    }

    GrapeCity.Spreadsheet.Filter ActiveFilterItem.btk
    {
      get {
        return this.CommonFilter;
      }
      set
      {
        this.CommonFilter = value;
      }
    }

    virtual internal GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheetView)
    {
      return new ItemFilter(this);
    } 

    /// <summary>
    /// Indicates whether the item is displayed at the top of the item list.
    /// </summary>
    public virtual bool DisplayAtTopOfList
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    /// <summary>
    /// Indicates whether this item is shown for the specified column.
    /// </summary>
		public virtual bool ShowInDropDown(int columnIndex, int[] filteredInRowList) 
    {
      return false;
    }

    /// <summary>
    /// Returns an int[] that contains the indexes of the rows to display for the specified column.
    /// </summary>
    public virtual int[] Filter(int columnIndex) 
    {
      return new int[0];
    }

    /// <summary>
    /// Serialize settings to an instance of <see cref="XmlTextWriter"/> to save the state of this instance to a file.
    /// </summary>
    public virtual bool Serialize(XmlTextWriter w)
    {
      return true;
    }

    /// <summary>
    /// Deserialize settings from an instance of RestoreXmlParser to restore the state of this instance from a file.
    /// </summary>
    public virtual bool Deserialize(XmlNodeReader r)
    {
      return true;
    }

    #endregion IFilterItem

    /// <summary>
    /// Two distinct items are equal when their display name and list-top flag match, so different
    /// filter types can compare equal. GetHashCode is not overridden.
    /// </summary>
    public override bool Equals(object obj)
		{
			if (!(obj is BaseFilterItem))
			{
				return false;
			}

			BaseFilterItem filterItem = (BaseFilterItem)obj;

			return this == filterItem ||
				this.DisplayAtTopOfList == filterItem.DisplayAtTopOfList && String.Equals(this.DisplayName, filterItem.DisplayName);
		}

    /// <summary>
    /// Takes the sheet view from a worksheet adapter, or from the worksheet behind a table. Any
    /// other owner leaves OwnerSheet unchanged.
    /// </summary>
    protected internal void Initialize(IAutoFilterOwner container)
    {
            SpreadWorksheetAdapter targetPanel;
            var target = container as SpreadWorksheetAdapter;
            if (target == null) 
            {
                var tb = container as GrapeCity.Spreadsheet.Table;
                if (tb == null)
                    return;
                targetPanel = TableWorksheetExtensions.GetTableWorksheet(tb);
                if (targetPanel == null)
                    return;
            }else
            {
                this.SheetView = target.View;
                return;
            }
            this.SheetView = targetPanel.View;
        }
  }
}
