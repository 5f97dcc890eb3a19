/*
 * Resolves number, percent, currency and date/time settings through a fixed lookup chain: a value
 * set explicitly on this object wins, otherwise the parent settings are asked, then the culture,
 * then a built-in default. A lazily allocated BitArray records which properties were set
 * explicitly, and setters call Set to mark them while getters call IsDefined to test them. Because
 * a child with a parent never reaches its own culture or default, chains of objects inherit
 * whatever the nearest ancestor defines. A shared static default built from the current culture
 * serves as a common parent, and Clone copies both the values and the set flags.
 */
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Holds number, currency and date settings, falling back to a parent or a culture
	/// </summary>

	public class RegionalSettings : IRegionalSettings, ICloneable
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of RegionalSettings
		/// </summary>
		public RegionalSettings()
		{
		}

		/// <summary>
		/// Creates a new instance of RegionalSettings, with another RegionalSettings object as a parent.
		/// When the object is queried for the value of a property, the parent will be asked if the value
		/// has not been set explicitly in the child object, allowing inheritance.
		/// </summary>
		public RegionalSettings(IRegionalSettings parentRegionSettings)
		{
			// Only the parent is stored, so every property that is not set locally is read from it
			// on each call; later changes in the parent show through immediately.
			_parentRegionSettings = parentRegionSettings;
		}


		public RegionalSettings(CultureInfo cultureInfo)
		{
			// The culture is kept as a fallback for any property not set locally. With no parent,
			// the culture supplies all values that were not set explicitly.
			_cultureInfo = cultureInfo;
			if(cultureInfo!=null)
			{
				string decSep=cultureInfo.NumberFormat.NumberDecimalSeparator;
				// A null or blank culture separator would leave numbers without a usable decimal
				// point, so "." is set explicitly instead. That also marks DecimalSeparator as
				// defined, so the culture value is never consulted for it.
				if(decSep==null || IsAllBlanks(decSep))
				{
					this.DecimalSeparator = ".";
				}
				string currDecSep=cultureInfo.NumberFormat.CurrencyDecimalSeparator;
				// Under the same test on decSep, CurrencyDecimalSeparator is also set explicitly
				// to ".".
				if(decSep==null || IsAllBlanks(decSep))
				{
					this.CurrencyDecimalSeparator = ".";
				}
			}
		}


		// Copy ctor used for clone
		protected RegionalSettings(RegionalSettings src)
		{
			// The flag array is copied into a new BitArray, so marking or resetting properties on
			// the clone does not change which properties the source reports as set.
			if(src._setProps!=null)
				_setProps = new BitArray(src._setProps);

			// Culture, parent, calendar and the name arrays are assigned by reference; the clone
			// reads from the same parent and culture objects as the source.
			_cultureInfo = src._cultureInfo;
			_parentRegionSettings = src._parentRegionSettings;

			_abbrvDayNames = src._abbrvDayNames;
			_abbrvMonthNames = src._abbrvMonthNames;
			_amStr = src._amStr;
			_calendar = src._calendar;
		    _currDecDigits = src._currDecDigits;
			_currDecSep = src._currDecSep;
			_currGrpSep = src._currGrpSep;
			_currGrpSz = src._currGrpSz;
			_currNegPat = src._currNegPat;
			_currPosPat = src._currPosPat;
			_currSym = src._currSym;
			_currYear = src._currYear;
			_dateSep = src._dateSep;
			_dayNames = src._dayNames;
			_decSep = src._decSep;
			_longDateFmt = src._longDateFmt;
			_monNames = src._monNames;
			_negSign = src._negSign;
			_numDecDigits = src._numDecDigits;
			_numLeadingZeros = src._numLeadingZeros;
			_numNegPat = src._numNegPat;
			_numGrpSep = src._numGrpSep;
			_numGrpSz = src._numGrpSz;
			_percNeg = src._percNeg;
			_percDecDigits = src._percDecDigits;
			_percPos = src._percPos;
			_percSign = src._percSign;
			_posSign = src._posSign;
			_pmStr = src._pmStr;
			_shortDateFmt = src._shortDateFmt;
			_timeFmt = src._timeFmt;
			_timeSep = src._timeSep;
			_twoDigitYearMax = src._twoDigitYearMax;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Specifies the culture associated with these settings
		/// </summary>
		public CultureInfo CultureInfoSetting
		{
			get { return _cultureInfo;}
			set { _cultureInfo = value;}
		}


		/// <summary>
		/// Specifies the parent settings
		/// </summary>
		public IRegionalSettings ParentRegionSettings
		{
			get { return _parentRegionSettings;}
			set { _parentRegionSettings = value;}
		}

		/// <summary>
		/// Returns the live flag array, or null while no property has been set. Changing its bits
		/// changes which properties getters treat as defined.
		/// </summary>
		public BitArray PropertySet
		{
			get { return _setProps;}
		}
		#endregion

		#region Public Static
		/// <summary>
		/// Gets and sets the IRegionalSettings
		/// </summary>
		static public IRegionalSettings DefaultSettings
		{
			get
			{
				// Built on first read from CultureInfo.CurrentCulture and cached, so a later
				// change of the current culture is not picked up until this is set to null and
				// read again.
				if(defRgnSettings == null)
					defRgnSettings = new RegionalSettings(CultureInfo.CurrentCulture);

				return defRgnSettings;
			}

			set { defRgnSettings = value;}
		}
		#endregion

		/// <summary>
		/// Clone this object.  Makes a complete copy without dependenices to the original object.
		/// </summary>
		/// <returns>Returns a copy of this IRegionalSettings instance.</returns>
		public object Clone()
		{
			// Goes through the protected copy constructor, so the clone keeps the same set flags
			// and explicit values as this object.
			return new RegionalSettings(this);
		}

		#region Ireigonal settings interface

		#region number settings
		/// <summary>
		/// Gets and sets the NumberGroupSeparator
		/// </summary>
		public  string NumberGroupSeparator
		{
			// Lookup order shared by most properties: explicit value, then parent, then culture,
			// then a constant. Example: a child of a parent whose separator is "." returns "."
			// until the child sets " ", after which the child returns " ".
			get
			{	if(IsDefined(RegionalSettingsProps.NumGrpSep))
					return _numGrpSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.NumberGroupSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NumberGroupSeparator;

				return ",";
			}
			set
			{
				_numGrpSep = value;
				Set(RegionalSettingsProps.NumGrpSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the NumberGroupSize
		/// </summary>
		public  int NumberGroupSize
		{
			get
			{	if(IsDefined(RegionalSettingsProps.NumGrpSize))
					return _numGrpSz;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.NumberGroupSize;
				
				// Only the first group size of the culture is used; for sizes {3, 2} this returns
				// 3 and the later sizes are ignored.
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NumberGroupSizes[0];
				
				return 3;
			}
			set
			{
				_numGrpSz = value;
				Set(RegionalSettingsProps.NumGrpSize,true);
			}
		}

		/// <summary>
		/// Gets and sets the NumberNegativePattern
		/// </summary>
		public  int NumberNegativePattern
		{
			get
			{	if(IsDefined(RegionalSettingsProps.NumNegPattern))
					return _numNegPat;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.NumberNegativePattern;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NumberNegativePattern;

				return 1;
			}
			set
			{
				_numNegPat = value;
				Set(RegionalSettingsProps.NumNegPattern,true);
			}
		}


		/// <summary>
		/// Gets and sets the NegativeSign
		/// </summary>
		public  string NegativeSign
		{
			get
			{	if(IsDefined(RegionalSettingsProps.NegSign))
					return _negSign;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.NegativeSign;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NegativeSign;
				
				return "-";
			}
			set
			{
				_negSign = value;
				Set(RegionalSettingsProps.NegSign,true);
			}
		}


		/// <summary>
		/// Gets and sets the PositiveSign
		/// </summary>
		public  string PositiveSign
		{
			get
			{	if(IsDefined(RegionalSettingsProps.PosSign))
					return _posSign;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PositiveSign;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.PositiveSign;

				return "+";
			}
			set
			{
				_posSign = value;
				Set(RegionalSettingsProps.PosSign,true);
			}
		}
		/// <summary>
		/// Gets and sets the DecimalSeparator
		/// </summary>
		public  string DecimalSeparator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.DecSep))
					return _decSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.DecimalSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NumberDecimalSeparator;
				
				return ".";
			}

			set
			{
				// A null or blank value is ignored entirely, so the property is not marked as set
				// and keeps returning the inherited or culture value. IsAllBlanks treats any char
				// at or below a space as blank.
				if(value == null || IsAllBlanks(value))
					return;

				_decSep = value;
				Set(RegionalSettingsProps.DecSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the _numLeadingZeros
		/// </summary>
		public  int NumberLeadingZero
		{
			get
			{	if(IsDefined(RegionalSettingsProps.NumberLeadingZero))
					return _numLeadingZeros;

				// No culture step here: without a local value or parent the result is always 1.
				if(_parentRegionSettings != null)
					return _parentRegionSettings.NumberLeadingZero;
				

				return 1;
			}
			set
			{
				_numLeadingZeros = value;
				Set(RegionalSettingsProps.NumberLeadingZero,true);
			}
		}

		/// <summary>
		/// Gets and sets the NumberDecimalDigits
		/// </summary>
		public  int NumberDecimalDigits
		{
			get
			{	if(IsDefined(RegionalSettingsProps.NumberDecimalDigits))
					return _numDecDigits;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.NumberDecimalDigits;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.NumberDecimalDigits;
				
				return 2;
			}
			set
			{
				_numDecDigits = value;
				Set(RegionalSettingsProps.NumberDecimalDigits,true);
			}
		}

		/// <summary>
		/// Gets and sets the PercentSign
		/// </summary>
		public string PercentSign
		{
			get
			{
				if(IsDefined(RegionalSettingsProps.PercentSign))
					return _percSign;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PercentSign;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.PercentSymbol;
				
				return "%";
			}
			set
			{
				_percSign = value;
				Set(RegionalSettingsProps.PercentSign,true);
			}
		}
		/// <summary>
		/// Gets and sets the PercentNegativePattern
		/// </summary>
		public  int PercentNegativePattern
		{
			get
			{	if(IsDefined(RegionalSettingsProps.PercentNegativePattern))
					return _percNeg;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PercentNegativePattern;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.PercentNegativePattern;
				
				return 0;
			}
			set
			{
				_percNeg = value;
				Set(RegionalSettingsProps.PercentNegativePattern,true);
			}
		}

		/// <summary>
		/// Gets and sets the PercentPositivePattern
		/// </summary>
		public  int PercentPositivePattern
		{
			get
			{	if(IsDefined(RegionalSettingsProps.PercentPositivePattern))
					return _percPos;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PercentPositivePattern;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.PercentPositivePattern;

				return 0;
			}
			set
			{
				_percPos = value;
				Set(RegionalSettingsProps.PercentPositivePattern,true);
			}
		}

		/// <summary>
		/// Gets and sets the PercentDecimalDigits
		/// </summary>
		public  int PercentDecimalDigits
		{
			get
			{	if(IsDefined(RegionalSettingsProps.PercentDecimalDigits))
					return _percDecDigits;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PercentDecimalDigits;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.PercentDecimalDigits;

				return 2;
			}
			set
			{
				_percDecDigits = value;
				Set(RegionalSettingsProps.PercentDecimalDigits,true);
			}
		}
		#endregion

		#region number settings
		/// <summary>
		/// Gets and sets the CurrencyGroupSeparator
		/// </summary>
		public  string CurrencyGroupSeparator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyGrpSep))
					return _currGrpSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyGroupSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyGroupSeparator;
				
				return ",";
			}
			set
			{
				_currGrpSep = value;
				Set(RegionalSettingsProps.CurrencyGrpSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencyGroupSize
		/// </summary>
		public  int CurrencyGroupSize
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyGrpSize))
					return _currGrpSz;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyGroupSize;
				
				// As with NumberGroupSize, only the first entry of CurrencyGroupSizes is returned.
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyGroupSizes[0];
				
				return 3;
			}
			set
			{
				_currGrpSz = value;
				Set(RegionalSettingsProps.CurrencyGrpSize,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencyDecimalSeparator
		/// </summary>
		public  string CurrencyDecimalSeparator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyDecSep))
					return _currDecSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyDecimalSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyDecimalSeparator;
				
				return ".";
			}

			set
			{
				// Same guard as DecimalSeparator: blank or null input leaves the currency
				// separator unset and still inherited.
				if(value == null || IsAllBlanks(value))
					return;

				_currDecSep = value;
				Set(RegionalSettingsProps.CurrencyDecSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencyDecimalDigits
		/// </summary>
		public  int CurrencyDecimalDigits
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyDecimalDigits))
					return _currDecDigits;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyDecimalDigits;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyDecimalDigits;

				return 2;
			}
			set
			{
				_currDecDigits = value;
				Set(RegionalSettingsProps.CurrencyDecimalDigits,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencySymbol
		/// </summary>
		public  string CurrencySymbol
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencySym))
					return _currSym;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencySymbol;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencySymbol;
				
				return "$";
			}
			set
			{
				_currSym = value;
				Set(RegionalSettingsProps.CurrencySym,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencyNegativePattern
		/// </summary>
		public  int CurrencyNegativePattern
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyNegativePattern))
					return _currNegPat;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyNegativePattern;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyNegativePattern;
				
				return 1;
			}
			set
			{
				_currNegPat = value;
				Set(RegionalSettingsProps.CurrencyNegativePattern,true);
			}
		}

		/// <summary>
		/// Gets and sets the CurrencyPositivePattern
		/// </summary>
		public  int CurrencyPositivePattern
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrencyPositivePattern))
					return _currPosPat;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrencyPositivePattern;
				
				if(_cultureInfo!=null)
					return _cultureInfo.NumberFormat.CurrencyPositivePattern;

				return 1;
			}
			set
			{
				_currPosPat = value;
				Set(RegionalSettingsProps.CurrencyPositivePattern,true);
			}
		}

		/// <summary>
		/// Gets and sets the AbbreviatedDayNames
		/// </summary>
		public  string[] AbbreviatedDayNames
		{
			get
			{	if(IsDefined(RegionalSettingsProps.AbbrvDayNames))
					return _abbrvDayNames;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.AbbreviatedDayNames;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.AbbreviatedDayNames;
				
				return null;
			}
			set
			{
				// Starts from the inherited names (parent first, else culture; with neither, the
				// current field value), so entries the caller leaves null or empty keep their
				// inherited text.
				if(_parentRegionSettings != null)
					_abbrvDayNames = _parentRegionSettings.AbbreviatedDayNames;
				else if(_cultureInfo!=null)
					_abbrvDayNames=_cultureInfo.DateTimeFormat.AbbreviatedDayNames;
				// CopyNames clones the starting array so overwriting entries below never changes
				// the parent's or culture's array; with no starting array it allocates 7 empty
				// slots.
				_abbrvDayNames = CopyNames(_abbrvDayNames, 7);

				// A null value replaces the merged copy with null, and the property is still
				// marked as set, so the getter then returns null instead of inheriting.
				if(value == null)
					_abbrvDayNames = value;
				else
				{
					for(int i = 0; i < Math.Min(7, value.Length); ++i)
					{
						// Only non-empty entries overwrite. Example: value {null, "X"} keeps entry
						// 0 from the inherited names and sets entry 1 to "X"; entries past index 6
						// are never read.
						if(value[i] != null && value[i].Length > 0)
							_abbrvDayNames[i] = value[i];
					}
				}

				Set(RegionalSettingsProps.AbbrvDayNames,true);
			}
		}

		/// <summary>
		/// Gets and sets the AbbreviatedMonthNames
		/// </summary>
		public  string[] AbbreviatedMonthNames
		{
			get
			{	if(IsDefined(RegionalSettingsProps.AbbrvMonthNames))
					return _abbrvMonthNames;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.AbbreviatedMonthNames;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.AbbreviatedMonthNames;
				
				return null;
			}
			set
			{
				if(_parentRegionSettings != null)
					_abbrvMonthNames = _parentRegionSettings.AbbreviatedMonthNames;
				else if(_cultureInfo!=null)
					_abbrvMonthNames=_cultureInfo.DateTimeFormat.AbbreviatedMonthNames;
				// Month arrays use 13 slots, matching the 13-entry month name arrays of
				// DateTimeFormatInfo; the merge below works the same way as for day names.
				_abbrvMonthNames = CopyNames(_abbrvMonthNames, 13);

				if(value == null)
					_abbrvMonthNames = value;
				else
				{
					for(int i = 0; i < Math.Min(13, value.Length); ++i)
					{
						if(value[i] != null && value[i].Length > 0)
							_abbrvMonthNames[i] = value[i];
					}
				}

				Set(RegionalSettingsProps.AbbrvMonthNames,true);
			}
		}

		/// <summary>
		/// Gets and sets the DayNames
		/// </summary>
		public  string[] DayNames
		{
			get
			{	if(IsDefined(RegionalSettingsProps.DayNames))
					return _dayNames;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.DayNames;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.DayNames;
				
				return null;
			}
			set
			{
				if(_parentRegionSettings != null)
					_dayNames = _parentRegionSettings.DayNames;
				else if(_cultureInfo!=null)
					_dayNames=_cultureInfo.DateTimeFormat.DayNames;
				// Same merge as AbbreviatedDayNames: inherited full day names are cloned and only
				// non-empty supplied entries replace them.
				_dayNames = CopyNames(_dayNames, 7);

				if(value == null)
					_dayNames = value;
				else
				{
					for(int i = 0; i < Math.Min(7, value.Length); ++i)
					{
						if(value[i] != null && value[i].Length > 0)
							_dayNames[i] = value[i];
					}
				}

				Set(RegionalSettingsProps.DayNames,true);
			}
		}

		/// <summary>
		/// Gets and sets the MonthNames
		/// </summary>
		public  string[] MonthNames
		{
			get
			{	if(IsDefined(RegionalSettingsProps.MonthNames))
					return _monNames;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.MonthNames;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.MonthNames;
				
				return null;
			}
			set
			{
				if(_parentRegionSettings != null)
					_monNames = _parentRegionSettings.MonthNames;
				else if(_cultureInfo!=null)
					_monNames=_cultureInfo.DateTimeFormat.MonthNames;
				// Same merge as AbbreviatedMonthNames over 13 slots, starting from the inherited
				// full month names.
				_monNames = CopyNames(_monNames, 13);

				if(value == null)
					_monNames = value;
				else
				{
					for(int i = 0; i < Math.Min(13, value.Length); ++i)
					{
						if(value[i] != null && value[i].Length > 0)
							_monNames[i] = value[i];
					}
				}

				Set(RegionalSettingsProps.MonthNames,true);
			}
		}

		/// <summary>
		/// Gets and sets the DateSeparator
		/// </summary>
		public  string DateSeparator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.DateSep))
					return _dateSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.DateSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.DateSeparator;
				
				return "/";
			}
			set 
			{ 
				_dateSep = value;
				Set(RegionalSettingsProps.DateSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the ShortDateFormat
		/// </summary>
		public  string ShortDateFormat
		{
			get
			{	if(IsDefined(RegionalSettingsProps.ShortDateFmt))
					return _shortDateFmt;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.ShortDateFormat;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.ShortDatePattern;
				
				return "MM/dd/yy";
			}
			set
			{
				_shortDateFmt = value;
				Set(RegionalSettingsProps.ShortDateFmt,true);
			}
		}

		/// <summary>
		/// Gets and sets the LongDateFormat
		/// </summary>
		public  string LongDateFormat
		{
			get
			{	if(IsDefined(RegionalSettingsProps.LongDateFmt))
					return _longDateFmt;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.LongDateFormat;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.LongDatePattern;
				
				return "dddd, dd MMMM yyyy";
			}
			set
			{
				_longDateFmt = value;
				Set(RegionalSettingsProps.LongDateFmt,true);
			}
		}

		/// <summary>
		/// Gets and sets the TimeFormat
		/// </summary>
		public  string TimeFormat
		{
			get
			{	if(IsDefined(RegionalSettingsProps.TimeFmt))
					return _timeFmt;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.TimeFormat;
				
				// The culture fallback is the long time pattern, not the short one.
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.LongTimePattern;
				
				return "HH:mm";
			}
			set
			{
				_timeFmt = value;
				Set(RegionalSettingsProps.TimeFmt,true);
			}
		}

		/// <summary>
		/// Gets and sets the TimeSeparator
		/// </summary>
		public  string TimeSeparator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.TimeSep))
					return _timeSep;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.TimeSeparator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.TimeSeparator;
				
				return ":";
			}
			set
			{
				_timeSep = value;
				Set(RegionalSettingsProps.TimeSep,true);
			}
		}

		/// <summary>
		/// Gets and sets the AMDesignator
		/// </summary>
		public  string AMDesignator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.AMStr))
					return _amStr;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.AMDesignator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.AMDesignator;

				return "am";
			}
			set
			{
				_amStr = value;
				Set(RegionalSettingsProps.AMStr,true);
			}
		}

		/// <summary>
		/// Gets and sets the PMDesignator
		/// </summary>
		public  string PMDesignator
		{
			get
			{	if(IsDefined(RegionalSettingsProps.PMStr))
					return _pmStr;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.PMDesignator;
				
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.PMDesignator;
				
				return "pm";
			}
			set
			{
				_pmStr = value;
				Set(RegionalSettingsProps.PMStr,true);
			}
		}

		/// <summary>
		/// Gets the DateTimeFormat
		/// </summary>
		public  DateTimeFormatInfo DateTimeFormat
		{
			get
			{
				// Has no local value or set flag: it always comes from the parent, else the
				// culture, else a new DateTimeFormatInfo created on every call. The explicitly set
				// date properties of this object are not reflected in it.
				if(_parentRegionSettings != null)
					return _parentRegionSettings.DateTimeFormat;

				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat;
				
				return new DateTimeFormatInfo();
			}
		}

		/// <summary>
		/// Gets and sets the CurrentYear
		/// </summary>
		public  int CurrentYear
		{
			get
			{	if(IsDefined(RegionalSettingsProps.CurrYear))
					return _currYear;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.CurrentYear;

				// No culture step; when nothing is set the current year is read again on every
				// call, so the result changes at a year boundary.
				return DateTime.Today.Year;
			}
			set
			{
				_currYear = value;
				Set(RegionalSettingsProps.CurrYear,true);
			}
		}

		/// <summary>
		/// Gets and sets the TwoDigitYearMax
		/// </summary>
		public  int TwoDigitYearMax
		{
			get
			{	if(IsDefined(RegionalSettingsProps.TwoDigitYearMax))
					return _twoDigitYearMax;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.TwoDigitYearMax;
				
				// Comes from the calendar of the culture, not from the Calendar property of this
				// object.
				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.Calendar.TwoDigitYearMax;

				return DateTime.Today.Year;
			}
			set
			{
				_twoDigitYearMax = value;
				Set(RegionalSettingsProps.TwoDigitYearMax,true);
			}
		}

		/// <summary>
		/// Gets and sets the Calendar
		/// </summary>
		public  Calendar Calendar
		{
			get
			{	if(IsDefined(RegionalSettingsProps.Calendar))
					return _calendar;

				if(_parentRegionSettings != null)
					return _parentRegionSettings.Calendar;

				if(_cultureInfo!=null)
					return _cultureInfo.DateTimeFormat.Calendar;

				// A new GregorianCalendar is created on every read when nothing supplies one.
				return new GregorianCalendar();
			}
			set
			{
				_calendar = value;
				Set(RegionalSettingsProps.Calendar,true);
			}
		}
		#endregion
		#endregion
		#region Private Methods
		/// <summary>
		/// The flag array is created on the first Set, so an object with no explicit values carries
		/// no array. The cast unboxes prop, so it must be a boxed short or an enum whose underlying
		/// type is short, or an InvalidCastException is thrown.
		/// </summary>
		protected void Set(object prop, bool f)
		{
			if(_setProps == null)
				_setProps = new BitArray(cnt);

			// The index must be below cnt (35); a larger one makes BitArray throw
			// ArgumentOutOfRangeException.
			_setProps.Set((short)prop, f);
		}


		protected bool IsDefined(object /*RegionalSettingsProps*/ prop)
		{
			// A null array means nothing was set, so every getter falls through to parent, culture
			// or default.
			return _setProps != null && _setProps.Get((Int16)prop);
		}


		protected void Reset(object /*RegionalSettingsProps*/ prop)
		{
			// Clearing the flag makes the getter inherit again; the stored field value stays but
			// is no longer read.
			if(_setProps != null)
				_setProps.Set((short)prop, false);
		}


		protected void ResetAll()
		{
			// Dropping the array returns every property to inherited lookup in one step, without
			// touching the stored fields.
			_setProps = null;
		}

		/// <summary>
		/// Returns a private copy of names, or a new array of len entries when names is null.
		/// </summary>
		private static string[] CopyNames(string[] names, int len)
		{
			// With no source names an array of len null entries is returned, which the setters
			// then fill from the supplied value.
			if(names == null)
				return new string[len];

			return (string[])names.Clone();
		}
		#endregion

		#region Some Utility method
		/// <summary>
		/// Null and empty strings count as blank. Any char with code at or below a space, including
		/// tab and newline, also counts, so "\t " returns true.
		/// </summary>
		public static bool IsAllBlanks(string value)
		{
			if(value == null || value.Length == 0)
				return true;

			foreach(char c in value)
			{
				// A single char above a space is enough to make the string non-blank.
				if(c > ' ')
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the first char that is not a space. Only the space char is skipped here, unlike
		/// IsAllBlanks, so for " \tx" the result is a tab.
		/// </summary>
		public static bool FirstNonBlankChar(string value, out char resultChar)
		{
			resultChar = ' ';

			if(value == null || value.Length == 0)
				return false;

			foreach(char c in value)
			{
				if(c != ' ')
				{
					resultChar = c;
					return true;
				}
			}
			// Null, empty or all-space input returns false with resultChar left as a space.
			return false;
		}
		#endregion


		#region private variable

		//These indexed according to RegionalSettingsProps (BitArray WORD/short index)
		//This array is dynamically created so only used variables take up space.

		private BitArray _setProps = null;
		/// <summary>
		/// Size of the flag array; every property index passed to Set, IsDefined or Reset must be
		/// below this.
		/// </summary>
		const int cnt = 35;

		//Number settings
		private string _numGrpSep;
		/// <summary>
		/// The value fields below hold only explicitly set values; each is read only while its flag
		/// in the flag array is set.
		/// </summary>
		private int _numGrpSz;
		private int _numNegPat;
		private string _negSign;
		private string _posSign;
		private string _decSep;
		private int _numLeadingZeros;
		private int _numDecDigits;
		private string _percSign;
		private int _percNeg;
		private int _percPos;
		private int _percDecDigits;
		


		//Currency Format
		private string _currGrpSep;
		private int _currGrpSz;
		private string _currDecSep;
		private int _currDecDigits;
		private string _currSym;
		private int _currNegPat;
		private int _currPosPat;


		//DateTimeSettings

		private string[] _abbrvDayNames;
		private string[] _abbrvMonthNames;
		private string[] _dayNames;
		private string[] _monNames;
		
		private string _dateSep;
		private string _shortDateFmt;
		private string _longDateFmt;
		private string _timeFmt;
		private string _timeSep;
		private string _amStr;
		private string _pmStr;
		
		/// <summary>
		/// Both year fields are read only once set; otherwise the getters use the parent or the
		/// current date.
		/// </summary>
		private int _currYear;
		private int _twoDigitYearMax;
		
		private Calendar _calendar;
		#endregion
		
		#region Private data
		// Culture info object
		private CultureInfo _cultureInfo = null;

		// Parent to this set of settings for attribute lookups
		private IRegionalSettings _parentRegionSettings = null;

		/// <summary>
		/// Backing store for DefaultSettings; null until first read or after being cleared, and
		/// shared by all instances.
		/// </summary>
		protected static IRegionalSettings defRgnSettings = null;
		#endregion
	}
}
