/*
 * Holds the extra data attached to an auto-filter column: the dropdown list behavior and a
 * has-filter flag. The constructor and every assignment to ListBehavior set that flag to true.
 */
#region Imports


using GrapeCity.Spreadsheet.Win.AutoFilter;
using GrapeCity.Spreadsheet;

using FarPoint.Win.Spread;

#endregion

internal class ColumnFilterExtendData : FCDExtendDataBase
{
	#region Constructors
	public ColumnFilterExtendData(FilterListBehavior behavior)
	{
		this.ListBehavior = behavior;
		this.m_hasFilter = true;
	}
	#endregion

	#region Methods

	#region Properties
	internal override bool HasFilter
	{
		get { return this.m_hasFilter; }
	}

	internal FilterListBehavior ListBehavior
    {
        get { return this.m_listBehavior; }
        set
        {
           this.m_hasFilter = true;
            this.m_listBehavior = value;
        }
    }
	#endregion
	#endregion

	#region Fields
	
	private FilterListBehavior m_listBehavior;
	private bool m_hasFilter;

	#endregion

}
