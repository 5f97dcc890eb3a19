/*
 * Displays a cell as an image, taking the address from ImageUrl when it is set and otherwise from
 * the cell's own value. It can also show the value as text. Edit mode renders the same image, and
 * the XML pair stores only settings that differ from their defaults.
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
	/// A cell shown as the image at ImageUrl (or, without one, at the URL held in the cell),
	/// with the cell's text beside it when TextOnRight.
	/// </summary>
	[Serializable]
	public class ImageCellType : BaseCellType, ISerializeSupport
	{
		private string imageUrl = string.Empty;
		private bool textOnRight;
		private ImageAlign imageAlign = ImageAlign.NotSet;

		public ImageCellType()
		{
		}

		public ImageCellType(string imageUrl)
		{
			ImageUrl = imageUrl;
		}

		[DefaultValue(""), FpDescription("ImageCellType.ImageUrl")]
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value == null ? string.Empty : value; }
		}

		[DefaultValue(false), FpDescription("ImageCellType.TextOnRight")]
		public bool TextOnRight
		{
			get { return textOnRight; }
			set { textOnRight = value; }
		}

		[DefaultValue(ImageAlign.NotSet), FpDescription("ImageCellType.ImageAlign")]
		public ImageAlign ImageAlign
		{
			get { return imageAlign; }
			set { imageAlign = value; }
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// There is no input control: editing shows exactly what painting shows.
			return PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			// Example: with ImageUrl empty and a value of "pics/a.png", the image comes from
			// "pics/a.png". A null value gives an empty address.
			string url = imageUrl.Length > 0 ? imageUrl : (value == null ? string.Empty : value.ToString());
			ImageRenderer renderer = new ImageRenderer(url, textOnRight);
			renderer.ImageAlign = imageAlign;
			// The value reaches the renderer only when TextOnRight is set; otherwise null is
			// passed, so no text appears.
			return renderer.PaintCell(id, parent, style, margin, textOnRight ? value : null, upperLevel);
		}

		public bool Serialize(XmlTextWriter w)
		{
			if (imageUrl.Length > 0) w.WriteElementString("ImageUrl", imageUrl);
			if (textOnRight) w.WriteElementString("TextOnRight", "True");
			if (imageAlign != ImageAlign.NotSet) w.WriteElementString("ImageAlign", imageAlign.ToString());
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			ImageUrl = CellTypeXml.Child(node, "ImageUrl");
			textOnRight = CellTypeXml.Bool(node, "TextOnRight", false);
			string s = CellTypeXml.Child(node, "ImageAlign");
			// The name written by ToString is parsed back. When the element is absent, the current
			// alignment stays.
			if (s != null) imageAlign = (ImageAlign)Enum.Parse(typeof(ImageAlign), s);
			return true;
		}
	}
}
