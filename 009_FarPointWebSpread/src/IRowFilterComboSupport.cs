namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by row filters that show a drop-down list of filter values in the column header.
	/// </summary>
	public interface IRowFilterComboSupport
	{
		void AddRowFilterCombo(int modelColumnIndex);
		void RemoveRowFilterCombo(int modelColumnIndex);
	}
}
