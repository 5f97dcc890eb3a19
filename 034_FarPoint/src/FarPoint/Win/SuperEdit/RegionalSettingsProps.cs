namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Allows the setting of properties using this enumeration.
	/// </summary>
	public enum RegionalSettingsProps : short
	{
	
		/// <summary>
		/// Number group separator
		/// </summary>
		NumGrpSep,
		
		/// <summary>
		/// Group size
		/// </summary>
		NumGrpSize,
		
		/// <summary>
		/// Format of negative numbers
		/// </summary>
		NumNegPattern,
		
		/// <summary>
		/// Negative sign character
		/// </summary>
		NegSign,
		
		/// <summary>
		/// Positive sign character.
		/// </summary>
		PosSign,
		
		/// <summary>
		/// Decimal separator
		/// </summary>
		DecSep,
		
		/// <summary>
		/// Currency symbol
		/// </summary>
		CurrencySym,
		
		/// <summary>
		/// Currency Symbol Negative Pattern
		/// </summary>
		CurrencyNegativePattern,
		
		/// <summary>
		/// Currency symbol positive pattern
		/// </summary>
		CurrencyPositivePattern,
		
		/// <summary>
		/// Abbreviated Day ,names
		/// </summary>
		AbbrvDayNames,
		
		/// <summary>
		/// Abbreviated month names
		/// </summary>
		AbbrvMonthNames,
		
		/// <summary>
		/// Day names
		/// </summary>
		DayNames,
		
		/// <summary>
		/// Month Names
		/// </summary>
		MonthNames,
		
		/// <summary>
		/// Date separator
		/// </summary>
		DateSep,
		
		/// <summary>
		/// Short date format
		/// </summary>
		ShortDateFmt,
		
		/// <summary>
		/// Long date format
		/// </summary>
		LongDateFmt,

        /// <summary>
        /// Time format
        /// </summary>
        TimeFmt,
		
		/// <summary>
		/// Time sepator
		/// </summary>
		TimeSep,
		
		/// <summary>
		/// AM designator
		/// </summary>
		AMStr,
		
		/// <summary>
		/// PM deisgnator
		/// </summary>
		PMStr,
		
		/// <summary>
		/// year
		/// </summary>
		CurrYear,
		
		/// <summary>
		/// The top number to use as a year when only two digits are entered.
		/// </summary>
		TwoDigitYearMax,
		
		/// <summary>
		/// Currency decimal digits
		/// </summary>
		CurrencyDecimalDigits ,
		
		/// <summary>
		/// Number Decimal digits .
		/// </summary>
		NumberDecimalDigits ,
		
		/// <summary>
		/// Leading zero's in output
		/// </summary>
		NumberLeadingZero,
		
		/// <summary>
		/// Percent sign to use
		/// </summary>
		PercentSign,
		
		/// <summary>
		/// Percent sign negative pattern
		/// </summary>
		PercentNegativePattern,
		
		/// <summary>
		/// Percent sing positive pattern
		/// </summary>
		PercentPositivePattern,
		
		/// <summary>
		/// Percent decimal digits .
		/// </summary>
		PercentDecimalDigits,
		
		/// <summary>
		/// Era names
		/// </summary>
		EraNames,
		
		/// <summary>
		/// Abbreviated era names.
		/// </summary>
		AbbrvEraNames,
		
		/// <summary>
		/// The calendar setting
		/// </summary>
		Calendar,
		
		/// <summary>
		/// Currency group seperator
		/// </summary>
		CurrencyGrpSep,
		
		/// <summary>
		/// Currency group size
		/// </summary>
		CurrencyGrpSize,
		
		/// <summary>
		/// Currency decimal separator
		/// </summary>
        CurrencyDecSep
	}
}
