/*
 * Renders every value as a styled non-breaking space and returns the same rendering as its editor.
 * Saving writes nothing, and loading only reads past its element.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell that shows nothing and cannot be edited, whatever its value.
	/// </summary>
	[Serializable]
	public class EmptyCellType : BaseCellType, ISerializeSupport
	{
		public EmptyCellType()
		{
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// The editor is the painted space, so entering edit mode shows no input control.
			return PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			ApplyStyleTo(parent, style, margin, upperLevel);
			return new LiteralControl("&nbsp;");
		}

		public override string Format(object o)
		{
			return string.Empty;
		}

		public bool Serialize(XmlTextWriter w)
		{
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			CellTypeXml.Read(r);
			return true;
		}
	}
}
