using System;
using System.Globalization;
using FarPoint.Win.SuperEdit;

/// <summary>
/// Parser for MaskType.None: the format string sets no mask, so text is taken and shown as it
/// is and the editor gets no masked input handling.
/// </summary>
internal class NoMaskParser : MaskParserBase
{
	public override MaskFormatterBase Parse(string format, MaskType maskType)
	{
		Offset = -1;
		return new PlainText();
	}

	private sealed class PlainText : MaskFormatterBase
	{
		public override object ParseText(string str)
		{
			return str;
		}

		public override string FormatValue(object obj)
		{
			return obj == null ? null : Convert.ToString(obj, CultureInfo.CurrentCulture);
		}

		public override object ParseInput(string str)
		{
			return str;
		}
	}
}
