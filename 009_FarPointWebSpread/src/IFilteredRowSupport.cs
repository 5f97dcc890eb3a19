namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by style models that can give the rows a filter hides or shows a style of
	/// their own.
	/// </summary>
	public interface IFilteredRowSupport
	{
		bool SetFilteredRowFormat(int row, StyleInfo style);
		void ClearFilterRowFormats();
	}
}
