/*
 * Converts between stored fractions and percentage text. Format takes numbers, or numeric strings
 * read in the current culture, and renders them with the cell's NumberFormat or, when that is
 * null, the current culture's format. Parse removes a trailing percent symbol and divides by 100.
 * ValidateEditorValue reports ErrorMessage when Parse fails. Serialize writes only settings that
 * differ from their defaults, and Deserialize reads them back before passing the same element on
 * to the base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell holding a fraction shown as a percentage: 0.25 is shown as 25 %, and "25" or
	/// "25%" typed in is stored as 0.25. With FixedPoint the percentage has DecimalDigits decimals.
	/// </summary>
	[Serializable]
	public class PercentCellType : GeneralCellType
	{
		private bool fixedPoint = true;
		private int decimalDigits = 0;

		public PercentCellType()
		{
			ErrorMessage = "Percent";
		}

		[DefaultValue(true), FpDescription("PercentCellType.FixedPoint")]
		public bool FixedPoint
		{
			get { return fixedPoint; }
			set { fixedPoint = value; }
		}

		[DefaultValue(0), FpDescription("PercentCellType.DecimalDigits")]
		public int DecimalDigits
		{
			get { return decimalDigits; }
			set { decimalDigits = value; }
		}

		private NumberFormatInfo Info
		{
			get { return NumberFormat != null ? NumberFormat : NumberFormatInfo.CurrentInfo; }
		}

		public override string Format(object o)
		{
			if (o == null || o.ToString().Length == 0)
				return string.Empty;
			double d;
			if (!TryNumber(o, out d))
				return o.ToString();
			// Cloned so that setting PercentDecimalDigits neither changes the cell's shared
			// NumberFormat nor writes to the culture's read-only instance.
			NumberFormatInfo nfi = (NumberFormatInfo)Info.Clone();
			if (fixedPoint)
				nfi.PercentDecimalDigits = decimalDigits;
			// The "P" format multiplies by 100 itself: 0.125 with DecimalDigits 1 gives 12.5 in
			// the culture's percent pattern. Without FixedPoint, 0.125 * 100 is written with up to
			// 15 significant digits and the percent symbol is appended, giving 12.5%.
			return fixedPoint ? d.ToString("P", nfi) : (d * 100).ToString("G15", nfi) + nfi.PercentSymbol;
		}

		public override object Parse(string s)
		{
			if (s == null || s.Trim().Length == 0)
				return null;
			string text = s.Trim();
			NumberFormatInfo nfi = Info;
			if (text.EndsWith(nfi.PercentSymbol, StringComparison.Ordinal))
				text = text.Substring(0, text.Length - nfi.PercentSymbol.Length).Trim();
			double d;
			// NumberStyles.Number allows a sign, a decimal point and thousands separators but no
			// exponent, so "1,250" gives 12.5.
			if (double.TryParse(text, NumberStyles.Number, nfi, out d))
				return d / 100.0;
			return null;
		}

		public override string ValidateEditorValue(object value)
		{
			if (value == null || value.ToString().Trim().Length == 0)
				return null;
			return Parse(value.ToString()) == null ? ErrorMessage : null;
		}

		private static bool TryNumber(object o, out double d)
		{
			if (o is string)
				return double.TryParse((string)o, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
			try
			{
				d = Convert.ToDouble(o, CultureInfo.InvariantCulture);
				return true;
			}
			catch (InvalidCastException)
			{
				d = 0;
				return false;
			}
		}

		public override bool Serialize(XmlTextWriter w)
		{
			if (!fixedPoint)
				w.WriteElementString("FixedPoint", "False");
			if (decimalDigits != 0)
				w.WriteElementString("DecimalDigits", decimalDigits.ToString(CultureInfo.InvariantCulture));
			return base.Serialize(w);
		}

		public override bool Deserialize(XmlNodeReader r)
		{
			XmlNode node = CellTypeXml.Read(r);
			fixedPoint = CellTypeXml.Bool(node, "FixedPoint", true);
			string digits = CellTypeXml.Child(node, "DecimalDigits");
			if (digits != null)
				decimalDigits = XmlConvert.ToInt32(digits);
			// The element was already read into node, so the base class is given a fresh reader
			// placed on that element's start.
			XmlNodeReader reader = new XmlNodeReader(node);
			reader.Read();
			return base.Deserialize(reader);
		}
	}
}
