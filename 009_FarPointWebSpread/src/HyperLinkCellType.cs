/*
 * Displays a cell as a link whose address, target window and image come from three string
 * properties, each kept non-null by its setter. Painting builds a new renderer from the current
 * fields. The XML pair writes only the non-empty properties and then hands on to the base class,
 * which reads the same element back.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell shown as a link to NavigateUrl (opened in Target), its text the cell's text.
	/// </summary>
	[Serializable]
	public class HyperLinkCellType : GeneralCellType
	{
		private string navigateUrl = string.Empty;
		private string target = string.Empty;
		private string imageUrl = string.Empty;

		public HyperLinkCellType()
		{
		}

		public HyperLinkCellType(string navigateUrl)
		{
			NavigateUrl = navigateUrl;
		}

		[DefaultValue(""), FpDescription("HyperLinkCellType.NavigateUrl")]
		public string NavigateUrl
		{
			get { return navigateUrl; }
			set { navigateUrl = value == null ? string.Empty : value; }
		}

		[DefaultValue(""), FpDescription("HyperLinkCellType.Target")]
		public string Target
		{
			get { return target; }
			set { target = value == null ? string.Empty : value; }
		}

		[DefaultValue(""), FpDescription("HyperLinkCellType.ImageUrl")]
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value == null ? string.Empty : value; }
		}

		public override object Parse(string s)
		{
			// The text is kept exactly as typed, with no conversion.
			return s;
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return new HyperLinkRenderer(navigateUrl, imageUrl, target).PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override bool Serialize(XmlTextWriter w)
		{
			// Empty properties are left out of the XML.
			if (navigateUrl.Length > 0) w.WriteElementString("NavigateUrl", navigateUrl);
			if (target.Length > 0) w.WriteElementString("Target", target);
			if (imageUrl.Length > 0) w.WriteElementString("ImageUrl", imageUrl);
			return base.Serialize(w);
		}

		public override bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			NavigateUrl = CellTypeXml.Child(node, "NavigateUrl");
			Target = CellTypeXml.Child(node, "Target");
			ImageUrl = CellTypeXml.Child(node, "ImageUrl");
			// A new reader over the node, moved onto its first node, lets the base class read the
			// same element that supplied the link settings.
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return base.Deserialize(reader);
		}
	}
}
