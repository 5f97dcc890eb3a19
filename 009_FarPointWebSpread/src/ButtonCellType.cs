/*
 * Describes a grid cell that draws a push, link or image button and saves its settings as XML
 * child elements. Painting and edit mode both go through a ButtonRenderer built anew from the
 * current fields on each call, so a changed property shows on the next paint. Serialize writes
 * only the values that differ from their defaults, and Deserialize reads them back through
 * CellTypeXml.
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
	/// A cell shown as a button (push, link or image); a click raises the grid's ButtonCommand
	/// with CommandName.
	/// </summary>
	[Serializable]
	public class ButtonCellType : BaseCellType, ISerializeSupport
	{
		private string commandName = string.Empty;
		private string text = string.Empty;
		private string imageUrl = string.Empty;
		private ButtonType buttonType = ButtonType.PushButton;

		public ButtonCellType()
		{
		}

		public ButtonCellType(string commandName, ButtonType buttonType, string text)
		{
			this.commandName = commandName;
			this.buttonType = buttonType;
			this.text = text;
		}

		[DefaultValue(""), FpDescription("ButtonCellType.CommandName")]
		public string CommandName
		{
			get { return commandName; }
			// A null is stored as an empty string, so the string fields are never null and
			// Serialize can test Length on them directly.
			set { commandName = value == null ? string.Empty : value; }
		}

		[DefaultValue(""), FpDescription("ButtonCellType.Text")]
		public string Text
		{
			get { return text; }
			set { text = value == null ? string.Empty : value; }
		}

		[DefaultValue(""), FpDescription("ButtonCellType.ImageUrl")]
		public string ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value == null ? string.Empty : value; }
		}

		[DefaultValue(ButtonType.PushButton), FpDescription("ButtonCellType.ButtonType")]
		public ButtonType ButtonType
		{
			get { return buttonType; }
			set { buttonType = value; }
		}

		private ButtonRenderer CreateRenderer()
		{
			ButtonRenderer renderer = new ButtonRenderer(commandName, text);
			renderer.ButtonType = buttonType;
			renderer.ImageUrl = imageUrl;
			return renderer;
		}

		/// <summary>
		/// A button is not edited; it shows the same in edit mode.
		/// </summary>
		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return PaintCell(id, parent, style, margin, value, upperLevel);
		}

		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return CreateRenderer().PaintCell(id, parent, style, margin, value, upperLevel);
		}

		/// <summary>
		/// Empty strings and PushButton are left out, so an all-default cell writes no elements.
		/// Deserialize still restores the same values, because a missing element reads as null and
		/// the setters turn null into empty.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			if (commandName.Length > 0) w.WriteElementString("CommandName", commandName);
			if (text.Length > 0) w.WriteElementString("Text", text);
			if (imageUrl.Length > 0) w.WriteElementString("ImageUrl", imageUrl);
			if (buttonType != ButtonType.PushButton) w.WriteElementString("ButtonType", buttonType.ToString());
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			CommandName = CellTypeXml.Child(node, "CommandName");
			Text = CellTypeXml.Child(node, "Text");
			ImageUrl = CellTypeXml.Child(node, "ImageUrl");
			string s = CellTypeXml.Child(node, "ButtonType");
			// When there is no ButtonType element, buttonType keeps whatever value it already had
			// rather than going back to PushButton. Enum.Parse matches names case-sensitively
			// here, so an unknown or differently cased name throws ArgumentException.
			if (s != null) buttonType = (ButtonType)Enum.Parse(typeof(ButtonType), s);
			return true;
		}
	}
}
