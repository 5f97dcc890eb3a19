namespace FarPoint.Win.SuperEdit
{
    using System;
    using System.Globalization;

    /// <summary>
	/// The IRegionalSettings defines the contract between the SuperEdit and the Regional implementer.
	/// This is what a class that wants to describe a culture must do. 
	/// This interface defines public properties and this assembly reserves
	/// the right to implement a particular type to use this property.
	/// </summary>
	public interface IRegionalSettings : System.ICloneable
	{
		/// <summary>
		/// The default number of leading zeros to display
		/// </summary>
		int NumberLeadingZero { get; set; }
		
		/// <summary>
		/// Number of decimal digits to display.
		/// </summary>
		int NumberDecimalDigits { get; set; }

		/// <summary>
		/// Number group separator to used
		/// </summary>
		string NumberGroupSeparator { get; set; }

		/// <summary>
		/// Group size to use.
		/// </summary>
		int NumberGroupSize { get; set; }

		/// <summary>
		/// Number negative pattern
		/// </summary>
		int NumberNegativePattern { get; set; }

		/// <summary>
		/// Percent Sign
		/// </summary>
		string PercentSign { get; set; }

		/// <summary>
		/// Precent decimal digits
		/// </summary>
		int PercentDecimalDigits { get; set; }

		/// <summary>
		/// Percent negative pattern
		/// </summary>
		int PercentNegativePattern { get; set; }

		/// <summary>
		/// Percent positive pattern
		/// </summary>
		int PercentPositivePattern { get; set; }

		/// <summary>
		/// Negative sign
		/// </summary>
		string NegativeSign { get; set; }

		/// <summary>
		/// Positive sign
		/// </summary>
		string PositiveSign { get; set; }

		/// <summary>
		/// Decimal separator
		/// </summary>
		string DecimalSeparator { get; set; }

		/// <summary>
		/// Currency decimal digits
		/// </summary>
		int CurrencyDecimalDigits { get; set; }

		/// <summary>
		/// The currency symbol
		/// </summary>
		string CurrencySymbol { get; set; }

		/// <summary>
		/// Currency negative pattern
		/// </summary>
		int CurrencyNegativePattern { get; set; }

		/// <summary>
		/// Currency positive pattern
		/// </summary>
		int CurrencyPositivePattern { get; set; }

		/// <summary>
		/// Abreviated day names
		/// </summary>
		string[] AbbreviatedDayNames { get; set; }

		/// <summary>
		/// Abreviated Month names
		/// </summary>
		string[] AbbreviatedMonthNames { get; set; }

		/// <summary>
		/// Day names
		/// </summary>
		string[] DayNames { get; set; }

		/// <summary>
		/// Month names
		/// </summary>
		string[] MonthNames { get; set; }

		/// <summary>
		/// Date seperator
		/// </summary>
		string DateSeparator { get; set; }

		/// <summary>
		/// Short date format
		/// </summary>
		string ShortDateFormat { get; set; }

		/// <summary>
		/// Long date format
		/// </summary>
		string LongDateFormat { get; set; }

		/// <summary>
		/// Time format
		/// </summary>
		string TimeFormat { get; set; }

		/// <summary>
		/// time seperator
		/// </summary>
		string TimeSeparator { get; set; }

		/// <summary>
		/// AM Symbol
		/// </summary>
		string AMDesignator { get; set; }

		/// <summary>
		/// Pm Designator
		/// </summary>
		string PMDesignator { get; set; }

		/// <summary>
		/// year
		/// </summary>
		int CurrentYear { get; set; }

		/// <summary>
		/// DateTime Format
		/// </summary>
		DateTimeFormatInfo DateTimeFormat { get; }

		/// <summary>
		/// The top number to use as a year when user only enters two digits
		/// </summary>
		int TwoDigitYearMax { get; set; }

		/// <summary>
		/// The calendar setting to use
		/// </summary>
		Calendar Calendar { get; set; }
        /// <summary>
        /// These currency members are separate from NumberGroupSeparator, NumberGroupSize and
        /// DecimalSeparator, so currency text may group and split differently from plain numbers.
        /// RegionalSettingsProps lists them last as CurrencyGrpSep, CurrencyGrpSize and
        /// CurrencyDecSep.
        /// </summary>
        string CurrencyGroupSeparator { get; set;  }
        /// <summary>
        /// A single int, so one group size applies to the whole integer part. For example, 3 gives
        /// groups of three digits.
        /// </summary>
        int CurrencyGroupSize { get; set; }
        /// <summary>
        /// Kept apart from DecimalSeparator, so parsing a currency string must use this one.
        /// </summary>
        string CurrencyDecimalSeparator { get; set;  }
	}
}
