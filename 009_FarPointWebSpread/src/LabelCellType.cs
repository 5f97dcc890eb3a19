using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell that only shows its text: it has no editor, so it cannot be edited in the page.
	/// </summary>
	[Serializable]
	public class LabelCellType : GeneralCellType
	{
		public LabelCellType()
		{
		}

		public override object Parse(string s)
		{
			return s;
		}

		/// <summary>
		/// The cell shows its text in edit mode too.
		/// </summary>
		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return PaintCell(id, parent, style, margin, value, upperLevel);
		}
	}
}
