/*
 * Validates text-cell input against a regular expression that must match the whole value, and
 * carries that expression through the cell type's XML save and load.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A text cell whose text must match a regular expression.
	/// </summary>
	[Serializable]
	public class RegExpCellType : TextCellType
	{
		private string validationExpression = string.Empty;

		public RegExpCellType()
		{
			ErrorMessage = "Invalid value";
		}

		[DefaultValue(""), FpDescription("RegExpCellType.ValidationExpression")]
		public string ValidationExpression
		{
			get { return validationExpression; }
			set { validationExpression = value == null ? string.Empty : value; }
		}

		public override string ValidateEditorValue(object value)
		{
			// Empty input, or an empty expression, always passes validation, since null means no
			// error.
			if (value == null || value.ToString().Length == 0 || validationExpression.Length == 0)
				return null;
			// The ^(?:…)$ wrapper anchors the whole value, so "\d+" rejects "12a", and an
			// alternation such as "a|b" stays anchored on both sides.
			return Regex.IsMatch(value.ToString(), "^(?:" + validationExpression + ")$") ? null : ErrorMessage;
		}

		public override bool Serialize(XmlTextWriter w)
		{
			if (validationExpression.Length > 0)
				w.WriteElementString("ValidationExpression", validationExpression);
			return base.Serialize(w);
		}

		public override bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			ValidationExpression = CellTypeXml.Child(node, "ValidationExpression");
			// A new reader over the same node, moved onto it by Read, lets the base type read its
			// own elements.
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return base.Deserialize(reader);
		}
	}
}
