/*
 * Indexes the rows of a layout template, counting them from its layout data model, which may be
 * absent.
 */
namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The rows of a layout template.
	/// </summary>
	public class LayoutRows
	{
		private LayoutTemplate layoutTemplate;

		internal LayoutRows(LayoutTemplate layoutTemplate)
		{
			this.layoutTemplate = layoutTemplate;
		}

		public LayoutRow this[int row]
		{
			get
			{
				// Accepts -1 through Count - 1, and each access builds a new LayoutRow.
				if (row < -1 || row >= Count)
					throw new System.IndexOutOfRangeException("Invalid row index: " + row);
				return new LayoutRow(layoutTemplate, row);
			}
		}

		public int Count
		{
			get
			{
				FarPoint.Web.Spread.Model.ISheetDataModel dm = layoutTemplate.LayoutDataModel;
				return dm == null ? 0 : dm.RowCount;
			}
		}
	}
}
