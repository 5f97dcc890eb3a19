/*
 * Describes a grid cell shown as a check box in both display and edit mode, with an optional
 * caption and an AutoPostBack flag. Each call builds a new CheckBoxEditor from the two fields, so
 * editing, validation and reading the posted value all use the current settings. Format maps a
 * cell value to "True" or "False", Parse maps text to a bool, and the settings round-trip through
 * XML child elements.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell shown and edited as a check box; "True", true and 1 check it. With AutoPostBack a
	/// click posts the page back at once.
	/// </summary>
	[Serializable]
	public class CheckBoxCellType : BaseCellType, ISerializeSupport, IAutoPostBack
	{
		private bool autoPostBack;
		private string text = string.Empty;

		public CheckBoxCellType()
		{
		}

		[DefaultValue(false), FpDescription("CheckBoxCellType.AutoPostBack")]
		public bool AutoPostBack
		{
			get { return autoPostBack; }
			set { autoPostBack = value; }
		}

		[DefaultValue(""), FpDescription("CheckBoxCellType.Text")]
		public string Text
		{
			get { return text; }
			set { text = value == null ? string.Empty : value; }
		}

		private CheckBoxEditor CreateEditor()
		{
			CheckBoxEditor editor = new CheckBoxEditor();
			editor.AutoPostBack = autoPostBack;
			editor.Text = text;
			return editor;
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return CreateEditor().GetEditorControl(id, parent, style, margin, Format(value), upperLevel);
		}

		/// <summary>
		/// The check box is shown whether or not the cell is being edited.
		/// </summary>
		public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			return GetEditorControl(id, parent, style, margin, value, upperLevel);
		}

		public override string ValidateEditorValue(object value)
		{
			return CreateEditor().ValidateEditorValue(value);
		}

		public override object GetEditorValue(Control owner, string id)
		{
			return CreateEditor().GetEditorValue(owner, id);
		}

		/// <summary>
		/// The comparison ignores case but not surrounding spaces: "TRUE" and "1" give "True",
		/// while " 1 ", "yes" and the number 2 give "False". Parse trims first, so " 1 " still
		/// parses to true.
		/// </summary>
		public override string Format(object o)
		{
			if (o == null)
				return "False";
			string s = o.ToString();
			return string.Compare(s, "true", true, CultureInfo.InvariantCulture) == 0 || s == "1" ? "True" : "False";
		}

		public override object Parse(string s)
		{
			return s != null && (string.Compare(s.Trim(), "true", true, CultureInfo.InvariantCulture) == 0 || s.Trim() == "1");
		}

		public bool Serialize(XmlTextWriter w)
		{
			// Only a true AutoPostBack and a non-empty Text are written. When Deserialize finds
			// them absent, it falls back to false and, through the Text setter, to an empty
			// string.
			if (autoPostBack) w.WriteElementString("AutoPostBack", "True");
			if (text.Length > 0) w.WriteElementString("Text", text);
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			autoPostBack = CellTypeXml.Bool(node, "AutoPostBack", false);
			Text = CellTypeXml.Child(node, "Text");
			return true;
		}
	}
}
