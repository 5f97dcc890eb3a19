/*
 * Renders a cell's text as HTML spans whose font size grows with each tag's weight. Editing shows
 * the same rendering, and the value is kept as the plain string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell that shows its text as a cloud of tags: the text is a comma separated list of
	/// tags, each optionally followed by ":weight"; heavier tags are shown larger.
	/// </summary>
	[Serializable]
	public class TagCloudCellType : BaseCellType, ISerializeSupport
	{
		public TagCloudCellType()
		{
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// There is no separate editor: the edit control is the same read-only rendering.
			return PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			ApplyStyleTo(parent, style, margin, upperLevel);
			string text = value == null ? string.Empty : value.ToString();
			if (text.Trim().Length == 0)
				return new LiteralControl("&nbsp;");
			string[] tags = text.Split(',');
			// max starts at 1, so weights below 1 are not scaled up. For example, "x:0.5" gives 80
			// + 60 = 140%.
			double max = 1;
			double[] weights = new double[tags.Length];
			for (int i = 0; i < tags.Length; i++)
			{
				weights[i] = 1;
				int colon = tags[i].LastIndexOf(':');
				double w;
				// LastIndexOf splits "a:b:2" into tag "a:b" with weight 2. The condition colon > 0
				// keeps a leading-colon tag whole, and a weight that does not parse leaves both
				// the text and weight 1.
				if (colon > 0 && double.TryParse(tags[i].Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out w))
				{
					weights[i] = w;
					tags[i] = tags[i].Substring(0, colon);
				}
				max = Math.Max(max, weights[i]);
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < tags.Length; i++)
			{
				// For "a:1,b:3,c", max is 3, so a and c get 80 + 40 = 120%, and b gets 80 + 120 =
				// 200%.
				int percent = 80 + (int)(120 * weights[i] / max);
				sb.AppendFormat(CultureInfo.InvariantCulture, "<span style=\"font-size:{0}%\">{1}</span> ", percent, HttpUtility.HtmlEncode(tags[i].Trim()));
			}
			return new LiteralControl(sb.ToString());
		}

		public override object Parse(string s)
		{
			return s;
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
