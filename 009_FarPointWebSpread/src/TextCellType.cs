/*
 * Keeps a cell's value as the exact text typed, and for password cells renders one star per
 * character and puts the editor text box into password mode. Parse and Format pass text through
 * unchanged, with null formatting as empty. CreateContent rewrites the value before the base
 * renders it. The Password flag is written to XML as an optional element and read back before the
 * base reads the rest.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell edited in a text box that keeps what is typed as text (no numbers or dates are
	/// recognised). Password cells show and edit stars instead of the text.
	/// </summary>
	[Serializable]
	public class TextCellType : GeneralCellType
	{
		private bool password;

		public TextCellType()
		{
		}

		[DefaultValue(false), FpDescription("TextCellType.Password")]
		public bool Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// The typed string itself becomes the value, with no conversion.
		/// </summary>
		public override object Parse(string s)
		{
			return s;
		}

		public override string Format(object o)
		{
			return o == null ? string.Empty : o.ToString();
		}

		public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
		{
			Control c = base.GetEditorControl(id, parent, style, margin, value, upperLevel);
			TextBox t = c as TextBox;
			// A password-mode TextBox does not render its Text, so the value attribute carries the
			// current text into the field when the editor opens.
			if (t != null && password)
			{
				t.TextMode = TextBoxMode.Password;
				t.Attributes.Add("value", t.Text);
			}
			return c;
		}

		protected override Control CreateContent(TableCell parent, Appearance style, object value, bool upperLevel)
		{
			// Password text becomes stars of equal length, so "abc" shows as "***". Other text is
			// HTML-encoded so that any markup in a value shows as literal text.
			if (password && value != null)
				value = new string('*', value.ToString().Length);
			else if (value != null)
				value = System.Web.HttpUtility.HtmlEncode(value.ToString());
			return base.CreateContent(parent, style, value, upperLevel);
		}

		public override bool Serialize(XmlTextWriter w)
		{
			// Written only when true, and Deserialize reads a missing element as false.
			if (password)
				w.WriteElementString("Password", "True");
			return base.Serialize(w);
		}

		public override bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			password = CellTypeXml.Bool(node, "Password", false);
			// The base is given a new reader over the same node, advanced once with Read, so it
			// sees the element that Password was taken from.
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return base.Deserialize(reader);
		}
	}
}
