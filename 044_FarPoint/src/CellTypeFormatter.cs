/*
 * Wraps a Spread cell-type formatter so the spreadsheet engine can format values and ask about
 * date formats through its own formatter API. Each typed Format overload boxes its value into
 * Format(object). That method picks one of three paths: it pushes the stored format string and
 * provider into the wrapped formatter, hands off to a number-format formatter, or builds a
 * GeneralCellType when nothing is wrapped. The date queries branch on the concrete kind of the
 * wrapped formatter. GetFormatter replaces the stored format string and returns this same
 * instance, so later calls from any holder of it use the new string.
 */
using System;
using System.Globalization;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal sealed class CellTypeFormatter : SpreadFormatter, GrapeCity.Spreadsheet.IFormatter, IEquatable<CellTypeFormatter>, INumFmtSupportCellType
{
	/// <summary>
	/// May be null; then every predicate below returns false and Format builds a new
	/// GeneralCellType on each call.
	/// </summary>
	FarPoint.Win.Spread.CellType.IFormatter _dataFormatter;
	/// <summary>
	/// Kept separately because the base only receives it as a CultureInfo, which is null for any
	/// other provider. SetParseFormat and the date checks need the provider as given, such as a
	/// DateTimeFormatInfo.
	/// </summary>
	System.IFormatProvider _formatProvider;

	internal FarPoint.Win.Spread.CellType.IFormatter WrappedFormatter
	{
		get
		{
			return this._dataFormatter;
		}
	}

	bool GrapeCity.Spreadsheet.IFormatter.IsExportCustomizable()
	{
		// Export customization is off when nothing is wrapped or when the wrapped formatter
		// carries the IPreventExportCustomizable marker.
		return this._dataFormatter != null && !(this._dataFormatter is IPreventExportCustomizable);
	}

	/// <summary>
	/// Overwritten by the constructor, possibly with null, and again by GetFormatter; the date
	/// checks treat null and empty alike.
	/// </summary>
	string _originalFormatString = string.Empty;

	public CellTypeFormatter(FarPoint.Win.Spread.CellType.IFormatter dataFormatter, string originalFormatString, System.IFormatProvider formatProvider) : base(formatProvider as CultureInfo)
	{
		this._dataFormatter = dataFormatter;
		this._originalFormatString = originalFormatString;
		this._formatProvider = formatProvider;
	}

	bool INumFmtSupportCellType.Supported
	{
		get
		{
			var numFmtSupport = this._dataFormatter as INumFmtSupportCellType;
			return numFmtSupport != null && numFmtSupport.Supported;
		}
	}

	GrapeCity.Spreadsheet.IFormatter INumFmtSupportCellType.GetFormatter(CultureInfo culture, string formatString)
	{
		// The culture argument is not used; the format string is swapped in place and this
		// instance is returned rather than a new formatter.
		this._originalFormatString = formatString;
		return this;
	}

	public override bool IsGeneral()
	{
		// Needs the wrapped formatter to be exactly GeneralCellType, not a subclass, with
		// Multiline set, on top of every IsDateGeneral condition.
		return this._dataFormatter != null && this._dataFormatter.GetType() == typeof(GeneralCellType) && this.IsDateGeneral() && ((GeneralCellType)this._dataFormatter).Multiline;
	}

	public override bool IsDateGeneral()
	{
		// True only for a GeneralCellType (subclasses included) with no stored format string and
		// no provider, whose own FormatString is empty and whose DateTimeFormat is null.
		if (this._dataFormatter is GeneralCellType && string.IsNullOrEmpty(this._originalFormatString) && this._formatProvider == null)
		{
			var generalCellType = (GeneralCellType)this._dataFormatter;
			var dfi = generalCellType.DateTimeFormat;
			var fs = generalCellType.FormatString;
			return string.IsNullOrEmpty(fs) && dfi == null;
		}
		else
		{
			return false;
		}
	}

	public override FormatResult Format(bool value, FormatOptions options = FormatOptions.None)
	{
		return Format((object)value, options);
	}

	public override FormatResult Format(DateTime value, FormatOptions options = FormatOptions.None)
	{
		// The bool overload forwards the caller's options; this overload and the string, double
		// and TimeSpan overloads forward FormatOptions.None.
		return Format((object)value, FormatOptions.None);
	}

	public override FormatResult Format(string value, FormatOptions options = FormatOptions.None)
	{
		return Format((object)value,FormatOptions.None);
	}

	public override FormatResult Format(double value, FormatOptions options = FormatOptions.None)
	{
		return Format((object)value, FormatOptions.None);
	}

	public override FormatResult Format(TimeSpan value, FormatOptions options = FormatOptions.None)
	{
		return Format((object)value, FormatOptions.None);
	}

	public override bool ContainsDateFormat()
	{
		if (this._dataFormatter != null)
		{
			// An IDateFormatter answers for itself, ahead of every other check below.
			var dateFormatter = this._dataFormatter as IDateFormatter;
			if (dateFormatter != null)
			{
				return dateFormatter.ContainsDateFormat();
			}
			bool ret = false;
			var generalCellType = this._dataFormatter as GeneralCellType;
			if (generalCellType != null)
			{
				// A GeneralCellType counts through its own date flag and date format string.
				// Failing that, the stored string decides, but only when the provider is absent or
				// is a DateTimeFormatInfo.
				if (generalCellType.IsDateFormat && LocalizedStrings.IsDateFormatString(generalCellType.FormatString))
				{
					ret = true;
				}
				else
				{
					ret = (this._formatProvider == null || this._formatProvider is DateTimeFormatInfo) && !string.IsNullOrEmpty(this._originalFormatString) && LocalizedStrings.IsDateFormatString(this._originalFormatString);
				}
			}
			else if (this._dataFormatter is FarPoint.Win.Spread.Model.IParseFormatSupport)
			{
				ret = (this._formatProvider == null || this._formatProvider is DateTimeFormatInfo) && !string.IsNullOrEmpty(this._originalFormatString) && LocalizedStrings.IsDateFormatString(this._originalFormatString);
			}
			else
			{
				var cellType = this._dataFormatter as DateTimeCellType;
				if (cellType != null)
				{
					// A UserDefined DateTimeCellType is judged by its format string; any other
					// mode counts as a date format unless it is TimeOnly.
					ret = (cellType.DateTimeFormat == FarPoint.Win.Spread.CellType.DateTimeFormat.UserDefined) ? LocalizedStrings.IsDateFormatString(cellType.GetFormatString()) : (cellType.DateTimeFormat != FarPoint.Win.Spread.CellType.DateTimeFormat.TimeOnly);
				}
				else if (this._dataFormatter is IDateTimeFormatSupport)
				{
					var idt = (IDateTimeFormatSupport)this._dataFormatter;
					ret = LocalizedStrings.IsDateFormatString(idt.GetFormatString());
				}
			}
			return ret;
		}
		return false;
	}

	public override bool ContainsDateTimeFormat()
	{
		bool ret = false;
		if (this._dataFormatter != null)
		{
			// When a format string or provider is stored, it is pushed into an IParseFormatSupport
			// formatter before any check runs.
			if (!string.IsNullOrEmpty(this._originalFormatString) || this._formatProvider != null)
			{
				if (this._dataFormatter is FarPoint.Win.Spread.Model.IParseFormatSupport)
				{
					((FarPoint.Win.Spread.Model.IParseFormatSupport)this._dataFormatter).SetParseFormat(-1, -1, this._originalFormatString, this._formatProvider);
				}
			}
			if (this._dataFormatter is IDateFormatter)
			{
				return ((IDateFormatter)this._dataFormatter).ContainsDateTimeFormat();
			}
			else
			{
				var generalCellType = this._dataFormatter as GeneralCellType;
				if (generalCellType != null)
				{
					var fs = generalCellType.FormatString;
					// Unlike ContainsDateFormat, the stored format string is not consulted; only
					// the cell type's own date flag and format string count.
					ret = generalCellType.IsDateFormat && !string.IsNullOrEmpty(fs) && LocalizedStrings.IsDateFormatString(fs);
				}
				else
				{
					var cellType = this._dataFormatter as DateTimeCellType;
					if (cellType != null)
					{
						// Here a DateTimeCellType must be non-TimeOnly and must also have a date
						// format string, whatever its mode.
						ret = (cellType.DateTimeFormat != FarPoint.Win.Spread.CellType.DateTimeFormat.TimeOnly) && LocalizedStrings.IsDateFormatString(cellType.GetFormatString());
					}
					else if (this._dataFormatter is IDateTimeFormatSupport)
					{
						var idt = (IDateTimeFormatSupport)this._dataFormatter;
						ret = LocalizedStrings.IsDateFormatString(idt.GetFormatString());
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// This method and the two below give constant answers, independent of the value and of the
	/// wrapped formatter.
	/// </summary>
	public override bool IsFormattedAsNumeric(double value)
	{
		return true;
	}

	public override bool IsFormattedColorForNegativeValues()
	{
		return false;
	}

	public override bool IsFormattedWithParenthesesForPositiveValues()
	{
		return false;
	}

	public override FormatResult Format(object value, FormatOptions options = FormatOptions.None)
	{
		// A null value formats to empty text with General style and no colour, without touching
		// any formatter.
		if (value == null)
		{
			return FormatResult.Create("", DisplayValueStyle.General, FormatColorEnum.None);
		}
		FarPoint.Win.Spread.CellType.IFormatter formatter = this._dataFormatter;
		if (formatter == null)
		{
			var gct = new GeneralCellType();
			// Row and column are passed as -1, as in every SetParseFormat call in this class.
			gct.SetParseFormat(-1, -1, this._originalFormatString, this._formatProvider);
			formatter = gct;
		}
		else
		{
			// Parse-format formatters get the stored string and provider pushed in before each
			// Format, so a GetFormatter change takes effect on the next call.
			if (formatter is FarPoint.Win.Spread.Model.IParseFormatSupport)
			{
				((FarPoint.Win.Spread.Model.IParseFormatSupport)formatter).SetParseFormat(-1, -1, this._originalFormatString, this._formatProvider);
			}
			else if (formatter is GrapeCity.Spreadsheet.INumFmtSupportCellType)
			{
				var altFormat = (GrapeCity.Spreadsheet.INumFmtSupportCellType)formatter;
				// A number-format formatter takes over only when the stored string is non-empty
				// and Supported is true, using the current culture. Otherwise it falls through to
				// its own Format below.
				if (!string.IsNullOrEmpty(this._originalFormatString) && altFormat.Supported)
				{
					return altFormat.GetFormatter(CultureInfo.CurrentCulture, this._originalFormatString).Format(value, options);
				}
			}
		}
		var text = formatter.Format(value);
		// A null text from the formatter yields FormatResult.Failed rather than an empty result.
		if (text != null)
		{
			return FormatResult.Create(text, DisplayValueStyle.General, FormatColorEnum.None);
		}
		else
		{
			return FormatResult.Failed;
		}
	}

	public override bool Equals(object obj)
	{
		var other = obj as CellTypeFormatter;
		// Two wrappers are equal when their wrapped formatters are, regardless of stored string or
		// provider. GetHashCode hashes the same wrapped formatter and returns 0 when there is
		// none.
		if (other != null && this._dataFormatter != null)
		{
			return this._dataFormatter.Equals(other._dataFormatter);
		}
		else
		{
			return base.Equals(obj);
		}
	}

	public override int GetHashCode()
	{
		if (this._dataFormatter == null)
		{
			return 0;
		}
		else
		{
			return this._dataFormatter.GetHashCode();
		}
	}

	public bool Equals(CellTypeFormatter other)
	{
		// Stricter than Equals(object): the wrapped formatter and the provider must be the same
		// references, and the format strings must be equal by value.
		return this._dataFormatter == other._dataFormatter && this._originalFormatString == other._originalFormatString && this._formatProvider == other._formatProvider;
	}
}
