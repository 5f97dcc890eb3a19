namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A filter of a column: the rows whose values it lets through.
	/// </summary>
	public interface IFilterItem
	{
		SheetView SheetView { set; }
		int[] Filter(int columnIndex);
		string DisplayName { get; }
		bool ShowInDropDown(int columnIndex, int[] filteredInRowList);
	}
}
