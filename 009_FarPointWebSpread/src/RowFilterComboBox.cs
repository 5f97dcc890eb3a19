namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The drop-down put in the auto-filter row of the column header: its items are the filter
	/// values of the column, and choosing one posts back to filter the rows.
	/// </summary>
	public class RowFilterComboBox : ComboBoxCellType
	{
	}
}
