using System;
using System.Globalization;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Turns cell values into text and typed text back into values for the general cell type.
	/// With a format string, numbers (or dates, when IsDateFormat) are formatted with it;
	/// without one, values take their usual form in the culture. Parsing recognises booleans,
	/// numbers (with group separators, a currency symbol or a percent sign), dates and times;
	/// any other text stays text. The format recognised is handed back so the value can be shown
	/// the way it was typed.
	/// </summary>
	[Serializable]
	public class GeneralFormatter
	{
		private string formatString;
		private bool isDateFormat;
		private DateTimeFormatInfo dateTimeFormat;
		private NumberFormatInfo numberFormat;

		public GeneralFormatter()
		{
		}

		public string FormatString
		{
			get { return formatString; }
		}

		public bool IsDateFormat
		{
			get { return isDateFormat; }
		}

		public void SetFormatString(string value, bool isDateFormat)
		{
			this.formatString = value;
			this.isDateFormat = isDateFormat;
		}

		public DateTimeFormatInfo DateTimeFormat
		{
			get { return dateTimeFormat; }
			set { dateTimeFormat = value; }
		}

		public NumberFormatInfo NumberFormat
		{
			get { return numberFormat; }
			set { numberFormat = value; }
		}

		private IFormatProvider DateProvider
		{
			get { return dateTimeFormat != null ? (IFormatProvider)dateTimeFormat : CultureInfo.CurrentCulture; }
		}

		private IFormatProvider NumberProvider
		{
			get { return numberFormat != null ? (IFormatProvider)numberFormat : CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// The text of a value; null gives "".
		/// </summary>
		public string Format(object obj)
		{
			if (obj == null || obj is DBNull)
				return string.Empty;
			if (formatString != null && formatString.Length > 0)
			{
				try
				{
					if (isDateFormat)
					{
						if (obj is DateTime)
							return ((DateTime)obj).ToString(formatString, DateProvider);
						if (IsNumber(obj))
							return DateTime.FromOADate(Convert.ToDouble(obj, CultureInfo.InvariantCulture)).ToString(formatString, DateProvider);
					}
					else if (IsNumber(obj))
					{
						return ((IFormattable)obj).ToString(formatString, NumberProvider);
					}
					else if (obj is DateTime)
					{
						return ((DateTime)obj).ToString(formatString, DateProvider);
					}
				}
				catch (FormatException)
				{
					// a format the value cannot take leaves the plain text below
				}
			}
			if (obj is DateTime)
			{
				DateTime d = (DateTime)obj;
				return d.TimeOfDay == TimeSpan.Zero ? d.ToString("d", DateProvider) : d.ToString("G", DateProvider);
			}
			if (obj is double || obj is float)
				return ((IFormattable)obj).ToString("G15", NumberProvider);
			if (obj is IFormattable)
				return ((IFormattable)obj).ToString(null, NumberProvider);
			return obj.ToString();
		}

		private static bool IsNumber(object obj)
		{
			return obj is double || obj is float || obj is decimal || obj is int || obj is long || obj is short
				|| obj is byte || obj is uint || obj is ulong || obj is ushort || obj is sbyte;
		}

		public object Parse(string s)
		{
			IFormatProvider info = null;
			string format = null;
			return Parse(s, ref info, ref format);
		}

		/// <summary>
		/// The value typed text stands for. formatInfo and formatString give back the format
		/// recognised (a number, currency or percent format, or a date or time pattern), or stay
		/// null for plain numbers and text.
		/// </summary>
		public object Parse(string s, ref IFormatProvider formatInfo, ref string formatString)
		{
			formatInfo = null;
			formatString = null;
			if (s == null)
				return null;
			string text = s.Trim();
			if (text.Length == 0)
				return null;
			bool b;
			if (bool.TryParse(text, out b))
				return b;
			NumberFormatInfo nfi = NumberFormatInfo.GetInstance(NumberProvider);
			double d;
			if (text.EndsWith(nfi.PercentSymbol, StringComparison.Ordinal))
			{
				string number = text.Substring(0, text.Length - nfi.PercentSymbol.Length).Trim();
				if (double.TryParse(number, NumberStyles.Number, nfi, out d))
				{
					formatInfo = nfi;
					formatString = "0%";
					return d / 100.0;
				}
			}
			if (nfi.CurrencySymbol.Length > 0 && text.Contains(nfi.CurrencySymbol)
				&& double.TryParse(text, NumberStyles.Currency, nfi, out d))
			{
				formatInfo = nfi;
				formatString = "C";
				return d;
			}
			if (double.TryParse(text, NumberStyles.Float, nfi, out d))
				return d;
			if (double.TryParse(text, NumberStyles.Number, nfi, out d))
			{
				formatInfo = nfi;
				formatString = "#,##0.##########";
				return d;
			}
			DateTimeFormatInfo dfi = DateTimeFormatInfo.GetInstance(DateProvider);
			DateTime date;
			if (DateTime.TryParse(text, dfi, DateTimeStyles.None, out date))
			{
				formatInfo = dfi;
				bool hasTime = text.IndexOf(dfi.TimeSeparator, StringComparison.Ordinal) >= 0;
				bool hasDate = date.Date != DateTime.Today || text.IndexOf(dfi.DateSeparator, StringComparison.Ordinal) >= 0 || !hasTime;
				formatString = hasDate && hasTime ? "G" : (hasTime ? "T" : "d");
				return date;
			}
			return s;
		}
	}
}
