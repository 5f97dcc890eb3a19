using System.Web.UI;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Holds the instantiated preview row template of one row of a sheet.
	/// </summary>
	public class PreviewRowTemplateContainer : Control, INamingContainer
	{
		private SheetView sheetView;
		private int row;

		public PreviewRowTemplateContainer(SheetView sheetView, int row)
		{
			this.sheetView = sheetView;
			this.row = row;
		}

		/// <summary>
		/// The sheet of the previewed row.
		/// </summary>
		public SheetView SheetView
		{
			get { return sheetView; }
		}

		/// <summary>
		/// The previewed row.
		/// </summary>
		public int Row
		{
			get { return row; }
		}
	}
}
