/*
 * Picks hidden input fields out of rendered HTML. While ParseWrites is on, each Write overload
 * appends to the pending buffer instead of the string itself. Parse runs when parsing is switched
 * off or HiddenFields is read. It matches hidden input tags, takes their name and HTML-decoded
 * value, and stores them by name, so a later field with the same name overwrites an earlier one.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A string writer that, while ParseWrites is on, picks the hidden input fields out of what
	/// is written (by name, with their values) instead of keeping the text.
	/// </summary>
	internal class ParserStringWriter : StringWriter
	{
		/// <summary>
		/// A tag matches only if it contains type="hidden" written with double quotes.
		/// </summary>
		private static readonly Regex HiddenInput = new Regex(
			"<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex Attribute = new Regex(
			"(name|value)=\"([^\"]*)\"", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private bool parseWrites;
		private Hashtable hiddenFields = new Hashtable();
		private System.Text.StringBuilder pending = new System.Text.StringBuilder();

		public ParserStringWriter() : base(CultureInfo.InvariantCulture)
		{
		}

		public bool ParseWrites
		{
			get { return parseWrites; }
			set
			{
				// Switching parsing off first parses the buffered text, then returns to plain
				// writing.
				if (parseWrites && !value)
					Parse();
				parseWrites = value;
			}
		}

		/// <summary>
		/// The hidden fields written while parsing, by name.
		/// </summary>
		public Hashtable HiddenFields
		{
			get
			{
				Parse();
				return hiddenFields;
			}
		}

		public override void Write(char value)
		{
			if (parseWrites)
				pending.Append(value);
			else
				base.Write(value);
		}

		public override void Write(string value)
		{
			if (parseWrites)
				pending.Append(value);
			else
				base.Write(value);
		}

		public override void Write(char[] buffer, int index, int count)
		{
			if (parseWrites)
				pending.Append(buffer, index, count);
			else
				base.Write(buffer, index, count);
		}

		private void Parse()
		{
			if (pending.Length == 0)
				return;
			foreach (Match input in HiddenInput.Matches(pending.ToString()))
			{
				// An input without a value attribute is stored with an empty string, and one
				// without a name is skipped.
				string name = null, value = string.Empty;
				foreach (Match a in Attribute.Matches(input.Value))
				{
					if (string.Compare(a.Groups[1].Value, "name", true, CultureInfo.InvariantCulture) == 0)
						name = a.Groups[2].Value;
					else
						value = System.Web.HttpUtility.HtmlDecode(a.Groups[2].Value);
				}
				if (name != null)
					hiddenFields[name] = value;
			}
			// Emptying the buffer keeps a later Parse from reading the same fields again.
			pending.Length = 0;
		}
	}
}
