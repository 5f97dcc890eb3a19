using System.Collections;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Holds the instantiated row edit template of the row being edited, with the editor control
	/// and the style the grid created for each column it shows.
	/// </summary>
	public class RowEditTemplateContainer : Control, INamingContainer
	{
		private SheetView sheetView;
		internal Hashtable editors = new Hashtable();
		internal Hashtable Styles = new Hashtable();

		public RowEditTemplateContainer(SheetView sheetView)
		{
			this.sheetView = sheetView;
		}

		/// <summary>
		/// The sheet whose row is edited.
		/// </summary>
		public SheetView SheetView
		{
			get { return sheetView; }
		}
	}
}
