using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The cell that spans a row in edit-template mode and holds the row edit template.
	/// </summary>
	internal class RowEditTemplateTableCell : TableCell
	{
	}
}
