using System.Drawing;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The built-in named styles the default styles of each sheet part name as their parent:
	/// the data area, the row and column headers, the corner and the column footer. Headers,
	/// corner and footer are drawn in the control color with centred text and the header border.
	/// </summary>
	public sealed class DefaultStyleCollection
	{
		public static readonly NamedStyle DataAreaDefault = new NamedStyle("DataAreaDefault");

		public static readonly NamedStyle[] Styles = new NamedStyle[]
		{
			DataAreaDefault,
			HeaderStyle("RowHeaderDefault", Border.HeaderDefault),
			HeaderStyle("ColumnHeaderDefault", Border.HeaderDefault),
			HeaderStyle("CornerDefault", Border.HeaderDefault),
			HeaderStyle("ColumnFooterDefault", Border.FooterDefault)
		};

		private DefaultStyleCollection()
		{
		}

		private static NamedStyle HeaderStyle(string name, Border border)
		{
			NamedStyle style = new NamedStyle(name);
			style.BackColor = SystemColors.Control;
			style.ForeColor = SystemColors.ControlText;
			style.HorizontalAlign = HorizontalAlign.Center;
			style.VerticalAlign = VerticalAlign.Middle;
			style.Border = border;
			return style;
		}
	}
}
