/*
 * Classifies free-form edit text as empty, text, formula, date/time, number, currency or percent,
 * and converts it into a binary value together with a .NET format string and a cloned format
 * provider that can render it again. The From… methods and GetPseudoParsedStringType all go
 * through PrivConvToBinaryValue. That method first tries DecodeDateString and scans the text as a
 * number only when no date or time was found. DecodeDateString tokenizes with TranslateDateSymbol,
 * places numbers with ProcessDateSymbolDigits into a fresh FpseDecodeParameters, and builds a
 * DateTime or TimeSpan through ConvertDateTimePartsToValue. Separators, signs, the currency symbol
 * and month names come from _settings, or from RegionalSettings.DefaultSettings while _settings is
 * null.
 */
namespace FarPoint.Win.SuperEdit{
	using System;
	using System.Text;
	using System.Collections;
	using System.Globalization;

	/// <summary>
	/// Summary description for GeneralFormatter.
	/// </summary>
	public class GeneralFormatter : ISEditFormatter
	{
		protected const char cnvtbLiteralDelimiter = '\\';

		/// <summary>
		/// Data type codes written to iDataType and returned by GetPseudoParsedStringType.
		/// </summary>
		protected const int fpseEmptyUndefined = 0;
		protected const int fpseNumericValue = 1;
		protected const int fpseTextValue = 2;
		protected const int fpseDateValue = 3;
		protected const int fpseFormulaValue = 4;
		protected const int fpseCurrencyValue = 5;
		protected const int fpsePercentValue = 6;

		/// <summary>
		/// Result flags from DecodeDateString: the low two bits (mask 3) report the date half and
		/// the next two bits (mask 12) the time half, so one int can say "valid date, invalid
		/// time".
		/// </summary>
		protected const int fpseDecodeInvalidDate = 1;
		protected const int fpseDecodeValidDate = 2;
		protected const int fpseDecodeDateResultsMask = 3;
		protected const int fpseDecodeTimeResultsMask = 12;
		protected const int fpseDecodeInvalidTime = 4;
		protected const int fpseDecodeValidTime = 8;

		protected const int fpseYear = 1;
		protected const int fpseMonth = 2;
		protected const int fpseDay = 4;

		protected const int fpseHour = 1;
		protected const int fpseMinute = 2;
		protected const int fpseSecond = 4;
		protected const int fpseTimeDesignator = 8;

		/// <summary>
		/// Symbol codes produced by TranslateDateSymbol; the NumberUsedFor codes are substituted by
		/// ProcessDateSymbolDigits once a number has been assigned to the date or the time.
		/// </summary>
		protected const int fpseSymbolUndefined = 0;
		protected const int fpseSymbolUnknown = 1;
		protected const int fpseSymbolNumbericDigits = 2;
		protected const int fpseSymbolNumberUsedForDate = 3;
		protected const int fpseSymbolNumberUsedForTime = 4;
		protected const int fpseSymbolWhiteSpace = 5;
		protected const int fpseSymbolMinus = 6;
		protected const int fpseSymbolComma = 7;
		protected const int fpseSymbolTimeAMStringGrp = 8;
		protected const int fpseSymbolTimePMStringGrp = 9;
		protected const int fpseSymbolDateSeparatorGrp = 10;
		protected const int fpseSymbolTimeSeparatorGrp = 11;
		protected const int fpseSymbolMonthNameGrp = 12;
		/// <summary>
		/// Long month names map to codes 12 to 23 and short names to 24 to 35, in month order, so
		/// subtracting 12 folds a short name onto its long code and subtracting the base code and
		/// adding 1 gives the month number.
		/// </summary>
		protected const int fpseSymbolMonthName1Grp = 12;
		protected const int fpseSymbolMonthName2Grp = 13;
		protected const int fpseSymbolMonthName3Grp = 14;
		protected const int fpseSymbolMonthName4Grp = 15;
		protected const int fpseSymbolMonthName5Grp = 16;
		protected const int fpseSymbolMonthName6Grp = 17;
		protected const int fpseSymbolMonthName7Grp = 18;
		protected const int fpseSymbolMonthName8Grp = 19;
		protected const int fpseSymbolMonthName9Grp = 20;
		protected const int fpseSymbolMonthName10Grp = 21;
		protected const int fpseSymbolMonthName11Grp = 22;
		protected const int fpseSymbolMonthName12Grp = 23;
		protected const int fpseSymbolShortMonthNameGrp = 24;
		protected const int fpseSymbolShortMonthName1Grp = 24;
		protected const int fpseSymbolShortMonthName2Grp = 25;
		protected const int fpseSymbolShortMonthName3Grp = 26;
		protected const int fpseSymbolShortMonthName4Grp = 27;
		protected const int fpseSymbolShortMonthName5Grp = 28;
		protected const int fpseSymbolShortMonthName6Grp = 29;
		protected const int fpseSymbolShortMonthName7Grp = 30;
		protected const int fpseSymbolShortMonthName8Grp = 31;
		protected const int fpseSymbolShortMonthName9Grp = 32;
		protected const int fpseSymbolShortMonthName10Grp = 33;
		protected const int fpseSymbolShortMonthName11Grp = 34;
		protected const int fpseSymbolShortMonthName12Grp = 35;

		/// <summary>
		/// Sizes of the part arrays: at most three date parts (day, month, year) and four time
		/// slots (hour, minute, second, designator).
		/// </summary>
		protected const int fpseDatePartsMaximum = 3;
		protected const int fpseTimePartsMaximum = 4;

		protected const string strDefCurrencySym = "$";
		/// <summary>
		/// Longest digit run ProcessDateSymbolDigits will try to parse.
		/// </summary>
		protected const int fpseTempStringMax = 100;

		/// <summary>
		/// Characters that end a candidate month name in MatchStringToMonthName; digits are
		/// included so "March5" yields the word "March".
		/// </summary>
		protected static char[] fpseMonthSeparatorCharSet = new char[]{' ', ',', ';', ':', '-', '/', '.', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};

		/// <summary>
		/// Null until RegionSettings is read or set; the parse helpers read this field directly and
		/// fall back to RegionalSettings.DefaultSettings without storing it.
		/// </summary>
		private IRegionalSettings _settings;

		/// <summary>
		/// Create a new general formatter.
		/// </summary>
		public GeneralFormatter()
		{
		}

		/// <summary>
		/// Gets or sets the internal regional settings used for formatting and parsing.
		/// </summary>
		public virtual IRegionalSettings RegionSettings
		{
			get
			{
				// The first read stores a RegionalSettings built from the defaults, so from then
				// on the parse helpers use this instance instead of the shared defaults.
				if(_settings==null){
					_settings = new RegionalSettings(RegionalSettings.DefaultSettings);
				}
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}

		/// <summary>
		/// Property not implemented.
		/// </summary>
		public virtual IManageFmtInput ManageInput
		{
			get
			{
				// Always null; no input manager is provided.
				return null;
			}
		}

		// for converting a string to a basic formatted string.
		/// <summary>
		/// Convert a string to a basic formatted object.
		/// </summary>
		public virtual object FromFormattedString(string value)
		{
			bool ret;
			object var;
			int type;
			int retm;

			// value must not be null, since value.Length is read first. Only date and plain
			// numeric results are returned as values; currency, percent, text, formula and
			// undefined results return the original string.
			ret = PrivConvToBinaryValue(value, value.Length, out var, out type, out retm, fpseEmptyUndefined);
			if(ret == true)
			{
				if(type == fpseDateValue || type == fpseNumericValue)
				{
					return var;
				}
			}
			return value;
		}

		/// <summary>
		/// Convert a value (probably a binary value) to a formatted string.
		/// </summary>
		public virtual string ToFormattedString(object value)
		{
			if(value != null){
				return value.ToString();
			}else{
				return null;
			}
		}

		/// <summary>
		/// <para>This function converts a string to a basic formatted object with the passed in formatInfo and formatString
		/// provided by the string.</para>
		/// </summary>
		/// <param name="value">Unformatted value of any type.</param>
		/// <param name="formatInfo">Format information.</param>
		/// <param name="formatString">Format string.</param>
		public object FromUnformattedString(string value, ref System.IFormatProvider formatInfo, ref string formatString)
		{
			bool ret;
			object var;
			int type;
			int retm;

			// Unlike the other overloads, the parsed object is returned whatever its type, so
			// text, formula and empty input give null. formatInfo and formatString are overwritten
			// only for number, currency, percent and date results and are otherwise left as the
			// caller passed them.
			ret = PrivConvToBinaryValue(value, value.Length, out var, out type, out retm, fpseEmptyUndefined, ref formatInfo, ref formatString);
			return var;

		}
		/// <summary>
		/// <para>Convert from a unformatted edit string to a formatted value.</para> 
		/// </summary>
		public virtual object FromUnformattedString(string value)
		{
			bool ret;
			object var;
			int type;
			int retm;

			ret = PrivConvToBinaryValue(value, value.Length, out var, out type, out retm, fpseEmptyUndefined);
			if(ret == true)
			{
				// Accepts currency in addition to date and numeric; percent still falls back to
				// the original string.
				if(type == fpseDateValue || type == fpseNumericValue || type == fpseCurrencyValue)
				{
					return var;
				}
			}
			return value;
		}

		//for converting a binary formatted value to a string that is displayed in edit
		/// <summary>
		/// <para>Convert a basic value to an unformatted string.</para>
		/// </summary>
		public virtual string ToUnformattedString(object value)
		{
			if(value != null){
				return value.ToString();
			}else{
				return null;
			}
		}

		/// <summary>
		/// Called when the focus leaves the cell, returns what type of value the contents of the cell would be converted to
		/// if committed at this time.
		/// </summary>
		/// <param name="value">The string representation of the value in the cell.</param>
		/// <returns>Int representing the literal type FpseXXXValue.</returns>
		public virtual int GetPseudoParsedStringType(string value)
		{
			bool fRet;
			object pVar;
			int type = fpseEmptyUndefined;

			// Null or empty input is reported as empty without parsing; whitespace-only input
			// reaches the parser and comes back as text, and input starting with '=' as formula.
			if(value != null && value.Length != 0){
				int iRetFlags;
				fRet = PrivConvToBinaryValue(value, value.Length, out pVar, out type, out iRetFlags, fpseEmptyUndefined);
			}else{
				return fpseEmptyUndefined;
			}

			return type;
		}

		// private function which all public function call.
		/// <summary>
		/// Convert a string value to an unformatted value.
		/// </summary>
		protected virtual bool PrivConvToBinaryValue(string szText, int iDataLen, out object pVar, out int iDataType, out int iRetFlags, int iOptDictateDataType)
		{
			// Null provider and format string are passed by reference and simply discarded after
			// the call.
			IFormatProvider formatInfo = null;
			string formatString = null;

			return PrivConvToBinaryValue(szText, iDataLen, out pVar, out iDataType, out iRetFlags, iOptDictateDataType, ref formatInfo, ref formatString);
		}

		/// <summary>
		/// Convert a string to an unformatted value.
		/// </summary>
		protected virtual bool PrivConvToBinaryValue(string szText, int iDataLen, out object pVar, out int iDataType, out int iRetFlags, int iOptDictateDataType,
			ref System.IFormatProvider formatInfo, ref string formatString)
		{
			// The scan state: iDecimalPlace, iExponentialSymbol and iNumSignPlace hold positions
			// (-1 for none), and each f flag records that a symbol kind was seen, so later
			// characters can be rejected by what came before them.
			int iDataStrLen;
			int iParsIdx;

			int iDecimalPlace = -1;
			int iExponentialSymbol = -1;
			int iNumSignPlace = -1;

			bool fThousandChar = false;
			bool fInvalidChars = false;
			bool fNumSendSignChar = false;
			bool fNegative = false;
			bool fCurrency = false;
			bool fExpNumSendSignChar = false;
			bool fDecimalChar = false;
			bool fPct = false;
			bool fNumericChars = false;
			bool fPosOpenParen = false;
			bool fPosClosedParen = false;
			bool fDiv = false;

			char cThousandChar, cDecimalChar;
			int iThousands;
			string cPendingCurrSymbol;
			double dThousandSplitDivisor;
			char cPendingPositiveChar, cPendingNegativeChar;
			int iParsLen;

			bool fExpNumSign = false;
			bool fExpNegative = false;
			bool fValidDate = false;
			bool fValidTime = false;
			double iFinalPreDecimalValue = 0;
			object vtPreTempHolder = null;
			string szConvertFormat = null;
			string strValidDateFormat = null;
			string strValidTimeFormat = null;

			pVar = null;
			iDataType = fpseEmptyUndefined;
			iRetFlags = 0;
				
			// Only the first character of the group separator, decimal separator and each sign
			// string is used, and GetSystemNumericValues returns true in every case shown.
			if(!GetSystemNumericValues(out cThousandChar, out iThousands, out cDecimalChar, out dThousandSplitDivisor, out cPendingNegativeChar, out cPendingPositiveChar, out cPendingCurrSymbol))
			{
				return false;
			}

			iParsLen = cPendingCurrSymbol.Length;

			// When the group and decimal separators are the same character, grouping is switched
			// off so that character is read as a decimal point.
			if(cThousandChar != '\0' && cThousandChar == cDecimalChar)
			{
				cThousandChar = '\0';
			}

			// A currency symbol starting with the negative sign character would swallow the sign,
			// so currency matching is disabled by a zero length and the character is treated as a
			// sign.
			if(iParsLen != 0 && cPendingCurrSymbol[0] == cPendingNegativeChar)
			{
				iParsLen = 0;
			}

			// iDataLen is only used for the empty test; everything after works on the trimmed text
			// and its own length.
			iDataStrLen = iDataLen;
			if(iDataStrLen == 0)
			{
				// Zero-length input succeeds with no value and the empty type.
				iDataType = fpseEmptyUndefined;
				return true;
			}

			szConvertFormat = szText.Trim();
			iDataStrLen = szConvertFormat.Length;

			if(iDataStrLen == 0)
			{
				// Text that trims to nothing is classed as text, not empty.
				iDataType = fpseTextValue;
				return true;
			}

			if(szConvertFormat[0] == '=')
			{
				// A formula is only recognized here; no value is computed and pVar stays null.
				iDataType = fpseFormulaValue;
				return true;
			}

			if(iOptDictateDataType == fpseDateValue || iOptDictateDataType == fpseEmptyUndefined)
			{
				// Date decoding runs unless the caller dictates a non-date type; the public
				// callers shown pass fpseEmptyUndefined, so they always try a date first.
				iRetFlags = DecodeDateString(szConvertFormat, szConvertFormat.Length, out vtPreTempHolder , out strValidDateFormat , out strValidTimeFormat);

				// Each half counts as valid only when its bits equal the valid code exactly, so a
				// result carrying both valid and invalid bits for one half is not accepted.
				if((iRetFlags & fpseDecodeDateResultsMask) == fpseDecodeValidDate)
				{
					fValidDate = true;
				}

				if((iRetFlags & fpseDecodeTimeResultsMask) == fpseDecodeValidTime)
				{
					fValidTime = true;
				}

				if(fValidDate || fValidTime)
				{
					iDataType = fpseDateValue;
				}
			}

			if(iOptDictateDataType != fpseDateValue && iDataType != fpseDateValue)
			{
				// Character-by-character validation. Every rejection sets fInvalidChars and jumps
				// iParsIdx to the end, so the loop stops at the first offending character.
				for(iParsIdx=0; iParsIdx<szConvertFormat.Length; iParsIdx++)
				{
					if(szConvertFormat[iParsIdx] =='e' || szConvertFormat[iParsIdx] =='E')
					{
						// A second 'e' or 'E' makes the text invalid; the first one's position
						// marks the end of the mantissa.
						if(fExpNumSendSignChar == true)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fExpNumSendSignChar = true;
							iExponentialSymbol = iParsIdx;
						}
					}
					else if(szConvertFormat[iParsIdx] == cPendingPositiveChar || szConvertFormat[iParsIdx] == cPendingNegativeChar)
					{
						// A sign before the exponent must come before any digit or '('; after the
						// exponent it must sit directly after the 'e'. ValidatePosNegSignPlacement
						// decides this and records which sign was typed.
						bool fPendingNegativeChar = szConvertFormat[iParsIdx] == cPendingNegativeChar;

						bool fSignCharacter = ValidatePosNegSignPlacement(fPendingNegativeChar, fExpNumSendSignChar, iExponentialSymbol, fPosOpenParen, fNumericChars, iParsIdx, ref fNumSendSignChar, ref fNegative, ref fExpNumSign, ref fExpNegative);
						if(!fSignCharacter)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
					}
					else if(szConvertFormat[iParsIdx] == '(')
					{
						// An opening parenthesis stands for a negative sign, so it cannot follow a
						// typed sign or another '('.
						if(fPosOpenParen || fNumSendSignChar)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							iNumSignPlace = iParsIdx;
							fPosOpenParen = true;
						}
					}
					else if(szConvertFormat[iParsIdx] == ')')
					{
						// A closing parenthesis needs a digit before it and may occur once;
						// whether '(' and ')' balance is checked after the loop.
						if(fPosClosedParen)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else if(!fNumericChars)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fPosClosedParen = true;
						}
					}
					else if(iParsLen > 0 && String.Compare(szConvertFormat, iParsIdx, cPendingCurrSymbol, 0, iParsLen, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						// The currency symbol is compared case-sensitively at the current
						// position; only one is allowed, never with '%' or '/', and the index
						// skips the rest of a multi-character symbol because the loop adds the
						// last 1.
						if(fCurrency || fPct || fDiv)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fCurrency = true;
							iParsIdx += iParsLen - 1;
						}
					}
					else if(szConvertFormat[iParsIdx] == '%')
					{
						// '%' needs digits before it and no currency; once it is seen, any further
						// digit is rejected, so "12%" is accepted but "%12" and "1%2" are text.
						if(fPct || fCurrency || !fNumericChars)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fPct = true;
						}
					}
					else if(szConvertFormat[iParsIdx] == cThousandChar)
					{
						// Group separators may not appear after the decimal point or exponent;
						// their spacing is checked later by GetLeftDigitGroup.
						if(fDecimalChar || fExpNumSendSignChar)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fThousandChar = true;
						}
					}
					else if(szConvertFormat[iParsIdx] == cDecimalChar)
					{
						// Only one decimal separator, and none after '/'.
						if(fDecimalChar || fDiv)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fDecimalChar = true;
							iDecimalPlace = iParsIdx;
						}
					}
					else if(szConvertFormat[iParsIdx] == '/')
					{
						// '/' is allowed once, not with a decimal point or percent. When it
						// survives the scan, the conversion below is skipped and the type stays
						// fpseEmptyUndefined with no value.
						if(fDiv || fDecimalChar || fPct)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fDiv = true;
						}
					}
					else if(char.IsDigit(szConvertFormat[iParsIdx]))
					{
						if(fPct)
						{
							fInvalidChars = true;
							iParsIdx = iDataStrLen;
						}
						else
						{
							fNumericChars = true;
						}
					}
					else if(szConvertFormat[iParsIdx] != '\t')
					{
						fInvalidChars = true;
						iParsIdx = iDataStrLen;
					}
				}

				// Text when a character was rejected, when no digit was seen, or when the
				// parentheses do not balance.
				if(fInvalidChars == true || fNumericChars == false || fPosOpenParen != fPosClosedParen)
				{
					iDataType = fpseTextValue;
				}

				if(iDataType == fpseEmptyUndefined && fDiv == false)
				{
					int iLeadDigitOffset;

					// GetLeftDigitGroup checks group-separator spacing before the decimal point or
					// exponent and returns the index of the first digit; the separator is passed
					// only if one was actually typed.
					if(!GetLeftDigitGroup(szConvertFormat, szConvertFormat.Length, iDecimalPlace, fExpNumSendSignChar ? iExponentialSymbol : -1, fThousandChar ? cThousandChar : '\0', iThousands, out iLeadDigitOffset))
					{
						iDataType = fpseTextValue;
					}

					if(iDataType != fpseTextValue)
					{
						StringBuilder sbText = new StringBuilder(szConvertFormat.Length);
						// The mantissa ends at the exponent symbol when there is one. Only digits
						// and the decimal separator are copied, the latter as '.', so "(1,234.5)"
						// becomes "1234.5" and the sign is applied afterwards.
						int iStopIndex = (fExpNumSendSignChar == true ? iExponentialSymbol : iDataStrLen);
						string szBin;

						if(fCurrency)
						{
							iDataType = fpseCurrencyValue;
						}
						else if(fPct)
						{
							iDataType = fpsePercentValue;
						}
						else
						{
							iDataType = fpseNumericValue;
						}

						// No digit before the decimal point, as in ".5", leaves the offset at -1,
						// so copying starts at 0.
						if(iLeadDigitOffset < 0)
						{
							iLeadDigitOffset = 0;
						}

						for(iParsIdx=iLeadDigitOffset; iParsIdx < iStopIndex; iParsIdx++)
						{
							if(char.IsDigit(szConvertFormat[iParsIdx]) || szConvertFormat[iParsIdx] == cDecimalChar)
							{
								sbText.Append(szConvertFormat[iParsIdx] == cDecimalChar ? '.' : szConvertFormat[iParsIdx]);
							}
						}

						szBin = sbText.ToString();

						try
						{
							// Parsed with invariant rules because the decimal point was normalized
							// to '.'. An entry like "e5", whose only digits follow the exponent,
							// gives an empty mantissa and becomes text here.
							iFinalPreDecimalValue = double.Parse(szBin, System.Globalization.NumberFormatInfo.InvariantInfo);
						}
						catch(FormatException)
						{
							iDataType = fpseTextValue;
							return true;
						}
						catch(OverflowException)
						{
							iDataType = fpseTextValue;
							return true;
						}

						// Negative when a balanced pair of parentheses was typed or the leading
						// sign was the negative one.
						if((iNumSignPlace != -1 && fPosOpenParen && fPosClosedParen) || (fNumSendSignChar && fNegative))
						{
							iFinalPreDecimalValue *= -1;
						}

						if(fPct)
						{
							// "12.5%" is stored as 0.125.
							iFinalPreDecimalValue /= 100.0;
						}

						if(fExpNumSendSignChar)
						{
							double dblTemp;

							// Exponent digits start after the 'e', skipping a typed sign, and stop
							// at the first non-digit. "1.5e-3" yields "3", negated to -3, and 1.5
							// times 10^-3 gives 0.0015.
							sbText = new StringBuilder(iDataStrLen);
							iParsIdx = iExponentialSymbol + 1;
							if(fExpNumSign)
							{
								iParsIdx++;
							}
							for(; iParsIdx < iDataStrLen && char.IsDigit(szConvertFormat[iParsIdx]); iParsIdx++)
							{
								sbText.Append(szConvertFormat[iParsIdx]);
							}

							szBin = sbText.ToString();
							try
							{
								dblTemp = double.Parse(szBin);
							}
							catch(FormatException)
							{
								iDataType = fpseTextValue;
								return true;
							}
							catch(OverflowException)
							{
								iDataType = fpseTextValue;
								return true;
							}

							if(fExpNegative)
							{
								dblTemp *= -1;
							}

							try
							{
								dblTemp = Math.Pow(10.0, dblTemp);
							}
							catch(FormatException)
							{
								iDataType = fpseTextValue;
								return true;
							}

							iFinalPreDecimalValue *= dblTemp;
						}
					}
				}
			}

			// Turns the detected type into the returned value, a standard format string and a
			// cloned provider carrying the separators actually typed; text, formula and undefined
			// leave all three untouched.
			switch(iDataType)
			{
				case fpseCurrencyValue:
					// The current culture's info is cloned so the overrides below never change the
					// shared culture object.
					NumberFormatInfo numFmt = (NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();

					formatString = "C";

					if(cPendingCurrSymbol!=null && cPendingCurrSymbol.Length > 0)
					{
						numFmt.CurrencySymbol = cPendingCurrSymbol;
					}

					// A group separator is shown only if the user typed one; otherwise grouping is
					// switched off in the format.
					if(!fThousandChar)
					{
						numFmt.CurrencyGroupSeparator = String.Empty;
					}else if(cThousandChar !=0){
						numFmt.CurrencyGroupSeparator = Convert.ToString(cThousandChar);
					}

					if(cDecimalChar != 0)
					{
						numFmt.CurrencyDecimalSeparator = Convert.ToString(cDecimalChar);
					}

					// Typed parentheses select CurrencyNegativePattern 0, which renders negatives
					// as "($n)".
					if(fPosOpenParen & fPosClosedParen)
					{
						numFmt.CurrencyNegativePattern = 0;
					}

					if(fDecimalChar)
					{
						// With a decimal point the value becomes a decimal shown with two digits,
						// falling back to double if it does not fit.
						numFmt.CurrencyDecimalDigits = 2;
						try{
							pVar = System.Convert.ToDecimal(iFinalPreDecimalValue);
						}catch(System.OverflowException){
							pVar = iFinalPreDecimalValue;
						}
					}else{
						// Without a decimal point the value becomes the smallest of Int32, Int64
						// or double that holds it, e.g. "$1,200" gives Int32 1200 with format "C"
						// and zero decimals.
						numFmt.CurrencyDecimalDigits = 0;
						if((iFinalPreDecimalValue <= System.Int32.MaxValue) 
							&& (iFinalPreDecimalValue >= System.Int32.MinValue))
							pVar = System.Convert.ToInt32(iFinalPreDecimalValue);
						else if((iFinalPreDecimalValue <= System.Int64.MaxValue) 
							&& (iFinalPreDecimalValue >= System.Int64.MinValue))
							pVar = System.Convert.ToInt64(iFinalPreDecimalValue);
						else
							pVar = iFinalPreDecimalValue;
					}

					formatInfo = numFmt;

					break;

				case fpseNumericValue:
					NumberFormatInfo numFmt1 = (NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();

					if(fExpNumSendSignChar == true)
					{
						// Exponent entries keep the double and use "E".
						formatString = "E";
						pVar = iFinalPreDecimalValue;
					}else{

						decimal val = new Decimal(0, 0, 0, false, 1);
						bool use32 = false;
						double dblPreVal = 0;
						
						// Values within decimal range are copied to a decimal so the digit count
						// below works on an exact base-ten value instead of a binary fraction.
						if(iFinalPreDecimalValue <= (double)decimal.MaxValue && iFinalPreDecimalValue >= (double)decimal.MinValue)
						{
							val = System.Convert.ToDecimal(iFinalPreDecimalValue);
							use32 = true;
						}else{
							dblPreVal = iFinalPreDecimalValue;
						}

						formatString = "N";

						if(!fThousandChar)
						{
							numFmt1.NumberGroupSeparator = String.Empty;
						}else if(cThousandChar !=0){
							numFmt1.NumberGroupSeparator = Convert.ToString(cThousandChar);
						}
						
						if(cDecimalChar != 0)
						{
							numFmt1.NumberDecimalSeparator = Convert.ToString(cDecimalChar);
						}

						if(fPosOpenParen && fPosClosedParen)
						{
							numFmt1.NumberNegativePattern = 0;
						}

						// Decimal digits are counted by multiplying by 10 until the value is
						// whole: 12.34 becomes 123.4 and then 1234, so NumberDecimalDigits ends at
						// 2.
						numFmt1.NumberDecimalDigits = 0;

						if(use32)
						{
							while(!(Math.Abs(val) % 1 == 0))
							{
								val = val * 10;
								numFmt1.NumberDecimalDigits++;
							}
						}else{
							while(!((Math.Abs(dblPreVal) % 1) == 0))
							{
								dblPreVal *= 10;
								numFmt1.NumberDecimalDigits++;
							}
						}

						// A whole value becomes Int32, then Int64, by range; beyond that the
						// double's own string is checked for exponent form and the format switches
						// to "E".
						if(numFmt1.NumberDecimalDigits == 0)
						{
							if(iFinalPreDecimalValue <= System.Int32.MaxValue 
								&& iFinalPreDecimalValue >= System.Int32.MinValue)
							{
								pVar = System.Convert.ToInt32(iFinalPreDecimalValue);
							}
							else if(iFinalPreDecimalValue <= System.Int64.MaxValue 
								&& iFinalPreDecimalValue >= System.Int64.MinValue)
							{
								pVar = System.Convert.ToInt64(iFinalPreDecimalValue);
							}
							else
							{
								String str = iFinalPreDecimalValue.ToString();

								if (-1 != str.ToUpper(System.Globalization.CultureInfo.InvariantCulture).IndexOf("E"))
								{
									formatString = "E";
								}
								else
								{
									pVar = iFinalPreDecimalValue;
								}
							}
						}
						else if (numFmt1.NumberDecimalDigits < 10)
						{
							// Up to nine fractional digits keep the double with format "N".
							pVar = iFinalPreDecimalValue;
						}
						else
						{
							// Ten or more fractional digits keep the double and switch to "E" when
							// the double's default string uses exponent form.
							String str = iFinalPreDecimalValue.ToString();

							if (-1 != str.ToUpper(System.Globalization.CultureInfo.InvariantCulture).IndexOf("E"))
							{
								formatString = "E";
							}

							pVar = iFinalPreDecimalValue;
						}
					}

					formatInfo = numFmt1;
					break;

				case fpseTextValue:
					break;

				case fpsePercentValue:
					NumberFormatInfo numFmt2 = (NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();

					// The value was already divided by 100 and "P" multiplies by 100 again, so the
					// counted fraction digits are reduced by 2, with at least 2 kept. Example:
					// "12.5%" stores 0.125, counts 3 digits and shows max(2, 1) = 2.
					formatString = "P";
					numFmt2.PercentDecimalDigits = 0;

					decimal decFmtVal;

					try
					{
						decFmtVal = System.Convert.ToDecimal(iFinalPreDecimalValue);
						while(!((Math.Abs(decFmtVal) % 1) == 0))
						{
							decFmtVal *= 10;
							numFmt2.PercentDecimalDigits++;
						}
					}catch(System.SystemException){
						double dblPreVal = System.Convert.ToDouble(iFinalPreDecimalValue);
						while((Math.Abs(dblPreVal) % 1) > 0)
						{
							dblPreVal *= 10;
							numFmt2.PercentDecimalDigits++;
						}
					}

					numFmt2.PercentDecimalDigits = Math.Max(2, (numFmt2.PercentDecimalDigits) - 2);
					
					pVar = iFinalPreDecimalValue;
					formatInfo = numFmt2;
					break;

				case fpseDateValue:
					// The decoded patterns are written into a cloned DateTimeFormatInfo: "G"
					// combines ShortDatePattern with LongTimePattern, "d" uses the date pattern
					// alone and "T" the time pattern alone. pVar holds a DateTime, or a TimeSpan
					// for a time-only entry.
					DateTimeFormatInfo dateFmt = (DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();

					if(fValidDate && fValidTime)
					{
						dateFmt.ShortDatePattern = strValidDateFormat;
						dateFmt.LongTimePattern = strValidTimeFormat;
						formatString = "G";
					}else if(fValidDate){
						dateFmt.ShortDatePattern = strValidDateFormat;
						formatString = "d";
					}else if(fValidTime){
						dateFmt.LongTimePattern = strValidTimeFormat;
						formatString = "T";
					}

					pVar = vtPreTempHolder;
					formatInfo = dateFmt;

					break;
				default:
					break;
			}

			// Every text that passed the settings lookup returns true; the outcome is carried by
			// iDataType.
			return true;
		}

		/// <summary>
		/// Gets the last set of digits from a string delimited with the correct thousand delimiters.
		/// </summary>
		protected virtual bool GetLeftDigitGroup(string szText, int iTextLen, int iDecimalPlace, int iScientificNotation, char cThousandChar, int iNumOfDigitsBetweenSeperators, out int iRetFirstDigit)
		{
			int last;

			int lastDsIdx;

			int seenDigits;

			int iIndex;

			// The part checked for grouping ends at the decimal point, else at the exponent
			// symbol, else at the end of the text.
			last = iTextLen;
			iRetFirstDigit = -1;

			if(iDecimalPlace != -1)
			{
				last = iDecimalPlace;         
			}
			else if(iScientificNotation != -1)
			{
				last = iScientificNotation;
			}
        
			// find first digit
			lastDsIdx = -1;
			// A group separator before the first digit fails at once, so ",123" is not a number.
			for(iIndex = 0; iIndex < last; iIndex++)
			{
				if(cThousandChar != 0 && szText[iIndex] == cThousandChar)
				{
					return false;
				}
				
				if(char.IsDigit(szText[iIndex]))
				{
					lastDsIdx = iIndex;
					break;
				}
			}

			// if no digits then return 0 index
			if(lastDsIdx == -1)
			{
				// No digit before the limit (e.g. ".5") succeeds and leaves iRetFirstDigit at -1.
				return true;
			}

			// find last digit
			int last_digit = -1;
			// Walks back from the limit to the last digit or separator; if none is found the loop
			// ends on the first digit.
			for(iIndex = last-1; iIndex > lastDsIdx; iIndex--)
			{
				if(char.IsDigit(szText[iIndex]) || (cThousandChar != 0 && szText[iIndex] == cThousandChar))
				{
					break;
				}
			}

			last_digit = iIndex;

			if(cThousandChar != 0)
			{
				seenDigits = last_digit;
				// Each separator is checked against the span from it to the digit before the next
				// separator on its right, counting the separator. That span must be a multiple of
				// the group size plus one. With size 3, "1,234" gives 4-1+1 = 4, accepted; "12,34"
				// gives 3, rejected. The leftmost group is never measured.
				for(iIndex = last_digit; iIndex >= 0; iIndex--)
				{
					if(szText[iIndex] == cThousandChar)
					{
						if(((seenDigits-iIndex+1) % (iNumOfDigitsBetweenSeperators + 1)) != 0)
						{
							return false;
						}
						
						seenDigits = iIndex - 1;
					}
				}
			}

			// The first digit index lets the caller skip a leading sign, parenthesis or currency
			// symbol when copying digits.
			iRetFirstDigit = lastDsIdx;

			return true;
		}

		/// <summary>
		/// Will validate a string based on the placement of the negative sign or open paren.
		/// </summary>
		protected virtual bool ValidatePosNegSignPlacement(bool fNegSignChar, bool fSctfc, int iSctfcNota, 
			bool fOpenParen, bool fNumericChars, int iCurrCharIndex, 
			ref bool fNumSign, ref bool fNegative, ref bool fExpNumSign, ref bool fExpNegative)
		{
			// After an exponent symbol, a sign is accepted once and only at the position right
			// after the 'e', and marks the exponent negative or not.
			if(fSctfc)
			{
				if(fExpNumSign || iSctfcNota != (iCurrCharIndex - 1))
				{
					return false;
				}
				fExpNumSign = true;
				fExpNegative = fNegSignChar; 
			}else{
				// Before the exponent, one sign is allowed and only before any digit or '('.
				if(fNumSign || fOpenParen || fNumericChars)
				{
					return false;
				}

				fNumSign = true;
				fNegative = fNegSignChar;
			}

			return true;
		}

		/// <summary>
		/// Will decode a string to verify that it is a valid date or time string.
		/// </summary>
		protected virtual int DecodeDateString(string szData, int iDataLen, out object dtRetDate, out string dateFormat, out string timeFormat)
		{
			// iSymbolLen is the loop's run flag: -1 keeps scanning, 0 means the text has been
			// rejected. A few rejections assign fpseEmptyUndefined, which is also 0.
			int iSymbolLen = -1;
			int cur, next, iRetFlags, last, dtYear;

			bool gotMonthName = false;
			bool lastGotMonthName = false;
			bool shortMonthName = false;
			bool numMonthName = false;

			// last_symbol keeps the raw previous symbol, whitespace included, while
			// pParams.SymbolPrevious skips whitespace, minus and comma.
			int last_symbol = 0;

			// Separators in the order typed (" ", "-", "," or the regional date separator); they
			// are later taken one at a time to sit between the date parts of the built pattern.
			ArrayList dateSep_array = new ArrayList();

			dtRetDate = null;
			dateFormat = null;
			timeFormat = null;

			// A fresh parameter object per call, so no decode state survives between calls.
			GeneralFormatter.FpseDecodeParameters pParams = new GeneralFormatter.FpseDecodeParameters(fpseDatePartsMaximum, fpseTimePartsMaximum);

			IRegionalSettings settings;
			if(_settings == null)
			{
				settings = RegionalSettings.DefaultSettings;
			}else{
				settings = _settings;
			}

			//get DatePartsOrder and TimePartsOrder
			if(!GetDateTimePartOrdering(pParams))
			{
				// Neither flag set means the caller sees neither a valid date nor a valid time.
				return 0;
			}

			//get some literals
			pParams.DateSeparator	= settings.DateSeparator;
			pParams.TimeSeparator	= settings.TimeSeparator;
			pParams.TimeAMString	= settings.AMDesignator;
			pParams.TimePMString	= settings.PMDesignator;

			// -1 marks "no month name typed"; ConvertDatePartsToValue treats any index of 0 or
			// more as the slot holding a named month, so this reset is required.
			pParams.MonthPartIndex = -1;

			cur = 0;
			next = 0;

			while(cur < iDataLen && iSymbolLen != 0)
			{
				next = cur;
				int symbol = TranslateDateSymbol(pParams, szData, ref next);
				// Short month codes are shifted onto the long ones, so later steps see one range;
				// shortMonthName and numMonthName remember which spelling to put in the pattern
				// (MMM or MMMM).
				if(symbol >= fpseSymbolShortMonthName1Grp && symbol <= fpseSymbolShortMonthName12Grp)
				{
					shortMonthName = true;
					symbol -= 12;
					lastGotMonthName = true;
				}
				else if(symbol >= fpseSymbolMonthName1Grp && symbol <= fpseSymbolMonthName12Grp)
				{
					numMonthName = true;
					lastGotMonthName = true;
				}

				int intSymbol = symbol;

				// All twelve month codes collapse to one group code for the switch and for
				// SymbolPrevious; the unfolded symbol still carries the month number.
				if(intSymbol >= fpseSymbolMonthName1Grp && intSymbol <= fpseSymbolMonthName12Grp)
				{
					intSymbol = fpseSymbolMonthNameGrp;
				}

				switch(intSymbol)
				{
					case fpseSymbolUnknown:
						iSymbolLen = 0;
						break;

					case fpseSymbolNumbericDigits:
						last = next - cur;

						// ProcessDateSymbolDigits receives the text from the digit run onward plus
						// the run length, and may replace intSymbol with a NumberUsedFor code that
						// becomes SymbolPrevious.
						iSymbolLen = ProcessDateSymbolDigits(pParams, szData.Substring(cur), last, out intSymbol) ? -1 : 0;
						break;

					case fpseSymbolWhiteSpace:
						//end previous month/day/year group
						if(last_symbol != fpseSymbolWhiteSpace &&
							last_symbol != fpseSymbolMinus &&
							last_symbol != fpseSymbolComma)
						{
							// Runs of spaces after a minus or comma do not queue another
							// separator.
							dateSep_array.Add(" ");
						}
						last_symbol = fpseSymbolWhiteSpace;
						lastGotMonthName = false;
						break;

					case fpseSymbolMinus:
						//can't have multiple whitespace/minus/comma symbols in a row
						if(last_symbol == fpseSymbolMinus || last_symbol == fpseSymbolComma)
						{
							// Two minus or comma symbols in a row reject the text.
							iSymbolLen = fpseEmptyUndefined;
						}else if(last_symbol == fpseSymbolWhiteSpace)
						{
							// A minus after whitespace replaces the queued space, so "5 - March"
							// queues a single "-".
							dateSep_array[dateSep_array.Count-1] = "-";
							
						}else{
							dateSep_array.Add("-");
							
						}
						// Minus and comma are marked as whitespace so they do not change
						// SymbolPrevious.
						intSymbol = fpseSymbolWhiteSpace;
						lastGotMonthName = false;
						break;

					case fpseSymbolComma:
						// A comma is accepted only after a month name has been seen, as in "March
						// 5, 2020".
						if(!gotMonthName || last_symbol==fpseSymbolComma || last_symbol==fpseSymbolMinus)
						{
							iSymbolLen = 0;
						}else{
							if(last_symbol==fpseSymbolWhiteSpace)
							{
								dateSep_array[dateSep_array.Count-1] = ",";
							}else{
								dateSep_array.Add(",");
							}
						}
						intSymbol = fpseSymbolWhiteSpace;
						lastGotMonthName = false;
						break;

					case fpseSymbolTimeAMStringGrp:
						// Only one AM or PM designator may be typed.
						if(pParams.IsAM || pParams.IsPM)
						{
							iSymbolLen = 0;
						}else{
							pParams.IsAM = true;
						}
						break;

					case fpseSymbolTimePMStringGrp:
						if(pParams.IsPM || pParams.IsAM)
						{
							iSymbolLen = 0;
						}else{
							pParams.IsPM = true;
						}
						break;

					case fpseSymbolDateSeparatorGrp:

						// A date separator must follow a number or month name and needs room for
						// another date part; any pending number is committed as a date part first.
						if((pParams.SymbolPrevious != fpseSymbolNumbericDigits && 
							pParams.SymbolPrevious != fpseSymbolNumberUsedForDate && 
							pParams.SymbolPrevious != fpseSymbolMonthNameGrp) ||
							(pParams.DatePartsCount == pParams.DatePartsAllowed ))
						{
							iSymbolLen = 0;
						}else{
						
							if(pParams.IsPendingNumber)
							{
								pParams.DateParts[pParams.DatePartsCount] = pParams.PendingNumberValue;
								pParams.DatePartsCount++;
								pParams.IsPendingNumber = false;
							}

							dateSep_array.Add(pParams.DateSeparator);

							pParams.DateSeparatorCount++;

						}

						break;

					case fpseSymbolTimeSeparatorGrp:
						// A time separator must follow a number and needs a free time slot; the
						// pending number becomes a time part, so in "10:30" the 10 is placed as
						// the hour here.
						if((pParams.SymbolPrevious != fpseSymbolNumbericDigits && 
							pParams.SymbolPrevious != fpseSymbolNumberUsedForTime) ||
							(pParams.TimePartsCount == pParams.TimePartsAllowed))
						{
							iSymbolLen = 0;
						}else{
							if(pParams.IsPendingNumber)
							{
								pParams.TimeParts[pParams.TimePartsCount] = pParams.PendingNumberValue;
								pParams.TimePartsCount++;
								pParams.IsPendingNumber = false;
							}

							pParams.TimeSeparatorsCount++;
						}
						break;

					case fpseSymbolMonthNameGrp:
						// A pending number typed before a month name becomes a date part first, so
						// "5 March" stores 5 and then month 3.
						if(pParams.IsPendingNumber && pParams.DatePartsCount < pParams.DatePartsAllowed)
						{
							pParams.DateParts[pParams.DatePartsCount] = pParams.PendingNumberValue;
							pParams.DatePartsCount++;
							pParams.IsPendingNumber = false;
						}

						// A second month name, or a name with all date slots filled, rejects the
						// text.
						if(pParams.MonthPartIndex != -1 || pParams.DatePartsCount == pParams.DatePartsAllowed)
						{
							iSymbolLen = 0;
						}else{
							pParams.DateParts[pParams.DatePartsCount] = (symbol - fpseSymbolMonthName1Grp) + 1;
							pParams.MonthPartIndex = pParams.DatePartsCount;
							pParams.DatePartsCount++;
							gotMonthName = true;
						}

						break;
				}

				if(intSymbol != fpseSymbolWhiteSpace)
				{
					// lastGotMonthName is cleared only by whitespace, minus or comma, so a month
					// name must be followed by one of them or by the end; "March5" is rejected
					// here.
					if(lastGotMonthName && intSymbol != fpseSymbolMonthNameGrp)
						iSymbolLen = 0;
					pParams.SymbolPrevious = intSymbol;
				}

				last_symbol = symbol;

				cur = next;
			}

			// A space separator is accepted only when a month name was typed, so "1 2 2020" is
			// rejected.
			if(dateSep_array.IndexOf(" ")!= -1 && !numMonthName && !shortMonthName)
			{
				return fpseDecodeInvalidDate | fpseDecodeInvalidTime;
			}

			if(iSymbolLen == 0)
			{
				return fpseDecodeInvalidDate | fpseDecodeInvalidTime;
			}

			// A number still pending at the end goes to the date if it has room, otherwise to the
			// time.
			if(pParams.IsPendingNumber == true)
			{
				if(pParams.DatePartsCount < pParams.DatePartsAllowed)
				{
					pParams.DateParts[pParams.DatePartsCount] = pParams.PendingNumberValue;
					pParams.DatePartsCount++;
					pParams.IsPendingNumber = false;
				}else if (pParams.TimePartsCount < pParams.TimePartsAllowed)
				{
					pParams.TimeParts[pParams.TimePartsCount] = pParams.PendingNumberValue;
					pParams.TimePartsCount++;
					pParams.IsPendingNumber = false;
				}
			}

			// The current year fills in an omitted year. TwoDigitYearMax splits into a century and
			// a pivot: with 2029, "30" becomes 1930 and "29" becomes 2029.
			dtYear = settings.CurrentYear;

			int lCurrCentury = (settings.TwoDigitYearMax / 100) * 100;
			int usCentSplitYear = settings.TwoDigitYearMax % 100;
			iRetFlags = ConvertDateTimePartsToValue(pParams, dtYear, lCurrCentury, usCentSplitYear, out dtRetDate);

			// Returns as soon as either half failed; 0 comes back when no parts were found.
			if(((iRetFlags & fpseDecodeInvalidTime) != 0) || ((iRetFlags & fpseDecodeInvalidDate) != 0))
			{
				return iRetFlags;
			}

			// The pattern is built from DateFormatOrder as ConvertDateTimePartsToValue left it,
			// which may be a fallback order or have day slots turned into year slots.
			for(int i1=0; i1 < pParams.DatePartsCount; i1++)
			{
				bool fDay = false;
				bool fMonth = false;
				bool fYear = false;
				bool fWasGroupMonthName  = false;

				switch(pParams.DateFormatOrder[i1])
				{
					case 'd':
						dateFormat += "d";
						fDay = true;
						break;

					case 'm':
						fMonth = true;
						if(numMonthName)
						{
							dateFormat += "MMMM";
							fWasGroupMonthName = true;
						}else if(shortMonthName){
							dateFormat += "MMM";
							fWasGroupMonthName = true;
						}else{
							dateFormat += "M";
						}
						break;

					case 'y':
						fYear = true;
						// A stored part of 100 or more selects a four-digit year pattern,
						// otherwise two digits.
						if(pParams.DateParts[i1] >= 100)
						{
							dateFormat += "yyyy";
						}else{
							dateFormat += "yy";
						}
						break;
				}

				// Between two parts, the first queued separator must suit the pair: after a day
				// and before a month it must be " ", "-" or "/"; after a month before a day or
				// year, "-" or "/", or " " when the month was a name; after a year before a month,
				// "/". The literal "/" is compared, not the regional separator.
				if(i1 < pParams.DatePartsCount - 1)
				{
					if(i1 + 1 < pParams.DatePartsCount)
					{
						if(fDay == true)
						{
							char nextChar = pParams.DateFormatOrder[i1 +1];
						
							if(nextChar == 'm' && (dateSep_array.Count == 0 || (((string)dateSep_array[0]) != " " && ((string)dateSep_array[0]) != "-" && ((string)dateSep_array[0]) != "/")))
							{
								iRetFlags = fpseDecodeInvalidDate | fpseDecodeInvalidTime;
								return iRetFlags;
							}
						}else if(fMonth == true)
						{
							char nextChar = pParams.DateFormatOrder[i1 +1];

							if((nextChar == 'd' || nextChar == 'y') && (dateSep_array.Count == 0 
								|| (!(fWasGroupMonthName && (string)dateSep_array[0] == " ") && (string)dateSep_array[0] != "-" && (string)dateSep_array[0] != "/")))
							{
								iRetFlags = fpseDecodeInvalidDate | fpseDecodeInvalidTime;
								return iRetFlags;
							}
						}else if(fYear == true){
							char nextChar = pParams.DateFormatOrder[i1 +1];

							if(nextChar == 'm' && (dateSep_array.Count == 0 || (string)dateSep_array[0] != "/"))
							{
								iRetFlags = fpseDecodeInvalidDate | fpseDecodeInvalidTime;
								return iRetFlags;
							}
						}

					}

					// The checked separator is consumed into the pattern; the regional separator
					// is used when none was typed.
					if(dateSep_array.Count > 0)
					{
						dateFormat += (string)dateSep_array[0];
						dateSep_array.RemoveAt(0);
					}else{
						dateFormat += pParams.DateSeparator;
					}
				}
			}

			for(int i2=0; i2 < pParams.TimePartsCount; i2++)
			{
				switch(pParams.TimeFormatOrder[i2])
				{
					case 'h':
						if(!pParams.IsAM && !pParams.IsPM)
						{
							// Without AM or PM the hour uses the 24-hour "H"; with a designator it
							// uses "h" and " tt" is appended below.
							timeFormat += "H";
						}else{
							timeFormat += "h";
						}
						break;

					case 'm':
						timeFormat += "mm";
						break;

					case 's':
						timeFormat += "ss";
						break;
				}

				// Any queued separator other than ":" still left after the date parts rejects the
				// time.
				if(dateSep_array.Count != 0 && ((string)dateSep_array[0]) != ":")
				{
					iRetFlags = fpseDecodeInvalidDate | fpseDecodeInvalidTime;
					return iRetFlags;
				}
				
				if(i2 < pParams.TimePartsCount - 1)
				{
					timeFormat += ":";
				}
			}

			if(pParams.TimePartsCount > 0)
			{
				if(pParams.IsAM || pParams.IsPM)
				{
					timeFormat += " tt";
				}
			}

			return iRetFlags;
		}

		/// <summary>
		/// Will process string digits and append on to the current date/time.
		/// </summary>
		protected virtual bool ProcessDateSymbolDigits(GeneralFormatter.FpseDecodeParameters pParams, string szData, int iSymbolLen, out int iRetSymUse)
		{
			int number;

			iRetSymUse = fpseSymbolNumbericDigits;

			// Runs longer than fpseTempStringMax are rejected before parsing.
			if(iSymbolLen > fpseTempStringMax)
			{
				return false;
			}

			try
			{
				// Int32 overflow, e.g. "99999999999", rejects the text instead of throwing.
				number = Int32.Parse(szData.Substring(0, iSymbolLen));
			}
			catch(System.OverflowException)
			{
				return false;
			}
			catch(System.FormatException)
			{
				return false;
			}

			// A new number while one is pending forces the pending one into place: into the date
			// if a date part already exists, else into the time if a time part exists, else into
			// the date when it has room.
			if(pParams.IsPendingNumber)
			{
				int fTryDate = 0;
				bool hasDateSlots = pParams.DatePartsAllowed != 0 && pParams.DatePartsCount < pParams.DatePartsAllowed;
				bool hasTimeSlots = pParams.TimePartsAllowed != 0 && pParams.TimePartsCount < pParams.TimePartsAllowed;

				// No free date or time slot means there is nowhere to put the pending number.
				if(!hasDateSlots && !hasTimeSlots)
				{
					return false;
				}

				if(hasDateSlots && pParams.DatePartsCount != 0)
				{
					fTryDate = -1;
				}else if(hasTimeSlots && pParams.TimePartsCount != 0){
					fTryDate = 0;
				}else{
					fTryDate = hasDateSlots ? -1 : 0;
				}

				if(fTryDate != 0)
				{
					pParams.DateParts[pParams.DatePartsCount] = pParams.PendingNumberValue;
					iRetSymUse = fpseSymbolNumberUsedForDate;
					pParams.DatePartsCount++;
				}else{
					pParams.TimeParts[pParams.TimePartsCount] = pParams.PendingNumberValue;
					iRetSymUse = fpseSymbolNumberUsedForTime;
					pParams.TimePartsCount++;
				}

				pParams.IsPendingNumber = false;
			}

			// The new number is placed by the symbol before it: after a time separator it is a
			// time part, after a date separator a date part, after a month name a date part if
			// there is room; in every other case it waits as pending until the next symbol decides
			// its role.
			switch(pParams.SymbolPrevious)
			{
				case fpseSymbolTimeSeparatorGrp:
					if(pParams.TimePartsCount >= pParams.TimePartsAllowed)
					{
						return false;
					}
					pParams.TimeParts[pParams.TimePartsCount] = number;
					pParams.TimePartsCount++;
					iRetSymUse = fpseSymbolNumberUsedForTime;
					break;

				case fpseSymbolDateSeparatorGrp:
					if(pParams.DatePartsCount >= pParams.DatePartsAllowed)
					{
						return false;
					}
					pParams.DateParts[pParams.DatePartsCount] = number;
					pParams.DatePartsCount++;
					iRetSymUse = fpseSymbolNumberUsedForDate;
					break;

				case fpseSymbolMonthNameGrp:
					if(pParams.DatePartsCount < pParams.DatePartsAllowed)
					{
					
						pParams.DateParts[pParams.DatePartsCount] = number;
						pParams.DatePartsCount++;

						iRetSymUse = fpseSymbolNumberUsedForDate;
					}else{
						pParams.PendingNumberValue = number;
						pParams.IsPendingNumber = true;
					}
					break;

				default:
					pParams.PendingNumberValue = number;
					pParams.IsPendingNumber = true;
					break;
			}

			return true;
		}

		/// <summary>
		/// <para>Function to translate the symbols in a string that specifies date and time to a constant that can be
		/// used to re-build the format string we will use to format the object.</para>
		/// <para>Will return a symbol number defined as fpseSymbolXXXX</para>
		/// </summary>
		protected virtual int TranslateDateSymbol(GeneralFormatter.FpseDecodeParameters pvParams, string szData, ref int iCurrIndex)
		{
			GeneralFormatter.FpseDecodeParameters pParams = pvParams;
			int iSymbol, iTemp, 
				iOrgCurrIndex, iInc, 
				iMonthName, iMonthNameLen;
			bool isLong;

			// Works on the rest of the text from the current index. iCurrIndex comes back as the
			// absolute position just past the recognized symbol.
			string strSnglChr = szData.Substring(iCurrIndex);

			iOrgCurrIndex = iCurrIndex;

			isLong = false;
			iSymbol = 0;
			iCurrIndex = 0;

			if(strSnglChr[0] >= '0' && strSnglChr[0] <= '9')
			{
				iInc = 1;
				iSymbol = fpseSymbolNumbericDigits;

				// A digit run covers ASCII '0' to '9' only.
				while(iInc < strSnglChr.Length && !(strSnglChr[iInc] < '0' || strSnglChr[iInc] > '9'))
				{
					iInc = iInc + 1;
				}

				iOrgCurrIndex += iInc;
			}else{
				//check separators first so that we don't interpret a separator as different symbols
				if(String.Compare(pParams.DateSeparator, 0, strSnglChr, 0, 
					pParams.DateSeparator.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					iSymbol = fpseSymbolDateSeparatorGrp;
					iOrgCurrIndex += pParams.DateSeparator.Length;
				}else if(String.Compare(pParams.TimeSeparator, 0, strSnglChr, 0, 
					pParams.TimeSeparator.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					iSymbol = fpseSymbolTimeSeparatorGrp;
					iOrgCurrIndex += pParams.TimeSeparator.Length;
				}else if(MatchStringToMonthName(strSnglChr, out iMonthName, out iMonthNameLen, out isLong)){
					if(isLong)
					{
						iSymbol = fpseSymbolMonthName1Grp;
					}else{
						iSymbol = fpseSymbolShortMonthNameGrp;
					}

					iSymbol += iMonthName - 1;

					iOrgCurrIndex += iMonthNameLen;
				}else if((((string.Compare(pParams.TimeAMString, strSnglChr, true, System.Globalization.CultureInfo.CurrentCulture))==0)))
				{
					iSymbol = fpseSymbolTimeAMStringGrp;
					iOrgCurrIndex += pParams.TimeAMString.Length;
				}else if((string.Compare(pParams.TimePMString, strSnglChr, true, System.Globalization.CultureInfo.CurrentCulture) == 0))
				{
					iSymbol = fpseSymbolTimePMStringGrp;
					iOrgCurrIndex += pParams.TimePMString.Length;
				}

				// Single-character fallbacks when nothing longer matched: the index first advances
				// by one.
				if(iSymbol == fpseSymbolUndefined)
				{
					iOrgCurrIndex += 1;

					switch(strSnglChr[0])
					{
						case '\x09':
						case '\x20':
							iSymbol = fpseSymbolWhiteSpace;

							iTemp = 1;
									
							// A run of spaces and tabs is consumed as one whitespace symbol.
							while(iTemp < strSnglChr.Length && 
								(strSnglChr[iTemp] == ' ' || strSnglChr[iTemp] == '\t'))
							{
								iTemp += 1;
							}
									
							iOrgCurrIndex += iTemp - 1;

							break;
						case '\x2d':
							iSymbol = fpseSymbolMinus;
							break;
						case '\x2c':
							iSymbol = fpseSymbolComma;
							break;

						default:
							// Any other character is unknown, which stops DecodeDateString and
							// rejects the text.
							iSymbol = fpseSymbolUnknown;
							break;
					}
				}
			}

			iCurrIndex = iOrgCurrIndex;

			return iSymbol;
		}

		/// <summary>
		/// Will validate that a given string is a valid month in any language.
		/// </summary>
		protected virtual bool MatchStringToMonthName(string szText, out int iRetMonth, out int iRetMonthNameLen, out bool longName)
		{
			longName = false;

			iRetMonth = 0;
			iRetMonthNameLen = 0;

			string szCompText;
			int iSepCharIndex, iCharLen, iCurrIndex;
			IRegionalSettings settings;

			if(_settings==null)
			{
				settings = RegionalSettings.DefaultSettings;
			}else{
				settings = _settings;
			}

			// The candidate word ends at the first separator or digit; text that starts with one
			// cannot be a month name.
			iSepCharIndex = szText.IndexOfAny(fpseMonthSeparatorCharSet);

			if(iSepCharIndex == 0)
			{
				return false;
			}

			if(iSepCharIndex < 0)
			{
				szCompText = szText;
				iSepCharIndex = szText.Length;
			}else{
				szCompText = szText.Substring(0, iSepCharIndex);
			}

			// The whole word must equal a month name, with equal length and a case-insensitive
			// invariant comparison, so prefixes such as "Marc" do not match. Full names are
			// checked before abbreviations, and only the first twelve entries of each list.
			for(iCurrIndex = 0; iCurrIndex < 12; iCurrIndex++)
			{
				szText = settings.MonthNames[iCurrIndex];
				iCharLen = szText.Length;

				if(iCharLen == iSepCharIndex && 
					(String.Compare(szCompText, szText, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
				{
					iRetMonth = iCurrIndex + 1;
					iRetMonthNameLen = iSepCharIndex;
					longName = true;
					return true;
				}
			}

			for(iCurrIndex = 0; iCurrIndex < 12; iCurrIndex++)
			{
				szText = settings.AbbreviatedMonthNames[iCurrIndex];
				iCharLen = szText.Length;

				if(iCharLen == iSepCharIndex && (String.Compare(szCompText, szText, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
				{
					iRetMonth = iCurrIndex + 1;
					iRetMonthNameLen = iSepCharIndex;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Will parse a date/time string based on the regional settings
		/// </summary>
		protected virtual bool GetDateTimePartOrdering(GeneralFormatter.FpseDecodeParameters pParams)
		{
			bool fDate, fTime;

			IRegionalSettings settings;

			if(_settings==null)
			{
				settings = RegionalSettings.DefaultSettings;
			}else{
				settings = _settings;
			}

			// Both orderings are always computed; the result is true if either format yielded at
			// least one part.
			fDate = GetDatePartOrdering(pParams, settings.ShortDateFormat);
			fTime = GetTimePartOrdering(pParams, settings.TimeFormat);

			return fDate | fTime;
		}

		/// <summary>
		/// <para>Will parse a valid date sting to a .net sepecific formatted date.</para>
		/// </summary>
		protected virtual bool GetDatePartOrdering(GeneralFormatter.FpseDecodeParameters pParams, string shortDateFmt)
		{
			string szFormatString = shortDateFmt;

			int iCurrFmtSegment = 0;
			int tmpVal = 0;
			int iIdx = 0;

			pParams.DateFormatOrder.Initialize();

			// Reset so that an empty format leaves no date slots at all.
			pParams.DatePartsAllowed	= 0;

			if( shortDateFmt == null || shortDateFmt.Length == 0)
			{
				return false;
			}

			// A character after '\\' is skipped as a literal. The first occurrence of each letter
			// fixes its position, so
			// "dd/MM/yyyy" gives d, m, y.
			for(iIdx = 0; iIdx < szFormatString.Length; iIdx++)
			{
				if(szFormatString[iIdx] == '\\')
				{
					iIdx++;
				}else{
					switch(szFormatString[iIdx])
					{
						case 'D':
						case 'd':
							// Bits 4, 2 and 1 mark day, month and year as taken, so repeated
							// letters such as "dd" count once: "M/d/yyyy" gives m, d, y and "MMMM
							// yyyy" gives m, y with two parts allowed.
							if((tmpVal & 4) != 0)
							{
								break;
							}

							pParams.DateFormatOrder[iCurrFmtSegment] = 'd';
							iCurrFmtSegment++;
							tmpVal |= 4;

							break;

						case 'M':
						case 'm':
							if((tmpVal & 2) != 0)
							{
								break;
							}

							pParams.DateFormatOrder[iCurrFmtSegment] = 'm';
							iCurrFmtSegment++;
							tmpVal |= 2;

							break;

						case 'Y':
						case 'y':
							if((tmpVal & 1) == 0)
							{
								pParams.DateFormatOrder[iCurrFmtSegment] = 'y';
								iCurrFmtSegment++;
								tmpVal |= 1;
							}
							break;
					}
				}
				// Stops once all three parts are found.
				if(iCurrFmtSegment == fpseDatePartsMaximum)
				{
					break;
				}
			}

			if(iCurrFmtSegment == 0)
			{
				return false;
			}

			// DatePartsAllowed becomes the number of slots the regional short date format defines.
			pParams.DatePartsAllowed = iCurrFmtSegment;

			return true;
		}

		/// <summary>
		/// <para>Will parse a valid time sting to a .net sepecific formatted date.</para>
		/// </summary>
		protected virtual bool GetTimePartOrdering(GeneralFormatter.FpseDecodeParameters pParams, string strTimeFmt)
		{
			string szFormatString = strTimeFmt;

			int iCurrFmtSegment = 0;
			int tmpVal = 0;
			int iIdx = 0;

			pParams.TimeFormatOrder.Initialize();

			pParams.TimePartsAllowed	= 0;

			if( strTimeFmt == null || strTimeFmt.Length == 0)
			{
				return false;
			}

			// Same scheme as the date ordering, including the '\\' literal skip, with bits for
			// hour, minute, second and designator; "h:mm:ss tt" yields four slots, the designator
			// included.
			for(iIdx = 0; iIdx < szFormatString.Length; iIdx++)
			{
				if(szFormatString[iIdx] == '\\')
				{
					iIdx++;
				}else{
					switch(szFormatString[iIdx])
					{
						case 'H':
						case 'h':
							if((tmpVal & 1) != 0)
							{
								break;
							}

							pParams.TimeFormatOrder[iCurrFmtSegment] = 'h';
							iCurrFmtSegment++;
							tmpVal |= 1;

							break;

						case 'M':
						case 'm':
							if((tmpVal & 2) != 0)
							{
								break;
							}

							pParams.TimeFormatOrder[iCurrFmtSegment] = 'm';
							iCurrFmtSegment++;
							tmpVal |= 2;

							break;

						case 'S':
						case 's':
							if((tmpVal & 4) != 0)
							{
								break;
							}

							pParams.TimeFormatOrder[iCurrFmtSegment] = 's';
							iCurrFmtSegment++;
							tmpVal |= 4;

							break;

						case 'T':
						case 't':
							if((tmpVal & 8) == 0)
							{
								pParams.TimeFormatOrder[iCurrFmtSegment] = 't';
								iCurrFmtSegment++;
								tmpVal |= 8;
							}
							break;
					}
				}
				if(iCurrFmtSegment == fpseTimePartsMaximum)
				{
					break;
				}
			}

			if(iCurrFmtSegment == 0)
			{
				return false;
			}

			pParams.TimePartsAllowed = iCurrFmtSegment;

			return true;
		}

		/// <summary>
		/// <para>Will combine the date and time parts to a DateTime object.</para>
		/// </summary>
		protected virtual int ConvertDateTimePartsToValue(GeneralFormatter.FpseDecodeParameters pParams, int lCurrYear, int lCurrCentury, int usCentSplitYear, out object retDateTimeObj)
		{
			int iRetFlags = 0;
			System.DateTime dtRetDate = System.DateTime.MinValue;
			TimeSpan retTime = System.TimeSpan.MinValue;

			retDateTimeObj = null;

			// No parts at all returns 0 flags and a null value.
			if(pParams.DatePartsCount == 0 && pParams.TimePartsCount == 0)
			{
				return 0;
			}

			if(pParams.DatePartsCount != 0)
			{
				bool ret;

				ret = ConvertDatePartsToValue(pParams, lCurrYear, lCurrCentury, usCentSplitYear, ref dtRetDate);
				if(!ret)
				{
					// The way the regional description is, should never fit in this catagory. So, we
					// need to figure out a way to reorder the format string to find something that fits..
					char[][] q = new char[6][] { 
						// m/d/y
						new char[3] { 'm', 'd', 'y' },
						// y/m/d
						new char[3] { 'y', 'm', 'd' },
						// d/m/y
						new char[3] { 'd', 'm', 'y' },
						// y/d/m
						new char[3] { 'y', 'd', 'm' },
						// m/y
						new char[2] { 'm', 'y' },
						// d/m
						new char[2] { 'd', 'm' }};

					// Each fallback order replaces DateFormatOrder until one converts; the order
					// left in place is the one DecodeDateString later turns into the pattern.
					for(int i=0; i<6 && ret == false; i++){

						pParams.DateFormatOrder = q[i];
						ret = ConvertDatePartsToValue(pParams, lCurrYear, lCurrCentury, usCentSplitYear, ref dtRetDate);
					}

				}

				iRetFlags |= ret?fpseDecodeValidDate:fpseDecodeInvalidDate;
			}

			if(pParams.TimePartsCount != 0)
			{
				iRetFlags |= ConvertTimePartsToValue(pParams, ref retTime)?fpseDecodeValidTime:fpseDecodeInvalidTime;
			}

			// Date and time together give one DateTime with the time added; a time alone is
			// returned as a TimeSpan.
			if((iRetFlags & fpseDecodeValidDate) != 0){
				if((iRetFlags & fpseDecodeValidTime) != 0){
					dtRetDate = dtRetDate.Add(retTime);
				}
				retDateTimeObj = dtRetDate;
			}else if((iRetFlags & fpseDecodeValidTime) != 0){
				retDateTimeObj = retTime;
			}

			return iRetFlags;
		}

		/// <summary>
		/// <para>Will combine the date parts to a DateTime object.</para>
		/// </summary>
		/// <param name="pParams">Date/Time parameters</param>
		/// <param name="lCurrYear">Current year</param>
		/// <param name="lCurrCentury">Current century</param>
		/// <param name="dtRetDate">Date/Time object to be returned</param>
		protected virtual bool ConvertDatePartsToValue(GeneralFormatter.FpseDecodeParameters pParams, int lCurrYear, int lCurrCentury, 
			int usCentSplitYear, ref System.DateTime dtRetDate)
		{
			int i;
			bool fSuccess = true;
			int Year = 0;
			int Month = 0;
			int Mday = 0;

			// One omitted part is allowed, e.g. "3/15" under m/d/y takes the current year; two
			// missing parts fail.
			if(pParams.DatePartsCount == 0 || pParams.DatePartsCount + 1 < pParams.DatePartsAllowed)
			{
				return false;
			}

			Year = lCurrYear;

			i = 0;
			int altMonthPartIndex = 0;
			// altMonthPartIndex is the next unread part; when it reaches the slot held by a typed
			// month name at a day or year position, that slot is skipped. The loop is also bounded
			// by the order array, which may hold only two fallback entries.
			while(i < pParams.DatePartsAllowed & fSuccess && i < pParams.DateFormatOrder.Length)
			{
				if(altMonthPartIndex == pParams.MonthPartIndex)
				{
					if(pParams.DateFormatOrder[i] == 'd' || pParams.DateFormatOrder[i] == 'y')
					{
						altMonthPartIndex++;
					}
				}

				switch(pParams.DateFormatOrder[i])
				{
					case 'd':
						if(altMonthPartIndex >= pParams.DatePartsCount)
						{
							fSuccess = false;
						}else{
							Mday = pParams.DateParts[altMonthPartIndex];
							altMonthPartIndex++;
						}
						break;

					case 'm':
						if(pParams.MonthPartIndex >= 0)
						{
							Month = pParams.DateParts[pParams.MonthPartIndex];
						}else{
							if(altMonthPartIndex >= pParams.DatePartsCount)
							{
								fSuccess = false;
							}else{
								Month = pParams.DateParts[altMonthPartIndex];
								altMonthPartIndex++;
							}
						}
						break;

					case 'y':
						// The year is read only when every slot was filled; otherwise the current
						// year stays.
						if(pParams.DatePartsCount < pParams.DatePartsAllowed)
						{
							Year = lCurrYear;
						}else{
							Year = pParams.DateParts[altMonthPartIndex];
							altMonthPartIndex++;
							
							if(Year >= 0 && Year < 100 && usCentSplitYear != -1)
							{
								Year += (Year > usCentSplitYear) ? (lCurrCentury - 100) : lCurrCentury;
							}
						}
						break;
				}

				i += 1;
			}

			// If the day is larger than we can have in the month, then 
			// the day is taken as the year and the day is set to the 1st.

			try
			{
				// A day larger than the month allows is taken as the year with day 1: "2/2020"
				// under m/d/y gives month 2, day 2020, current year, then becomes 1 February 2020,
				// and day slots in the order are rewritten as year slots for the pattern.
				if(Mday > System.DateTime.DaysInMonth(Year, Month))
				{
					Year = Mday;
					Mday = 1;

					// Adjust the year since it has been fudged.
					if(Year >= 0 && Year < 100 && usCentSplitYear != -1)
					{
						Year += (Year > usCentSplitYear) ? (lCurrCentury - 100) : lCurrCentury;
					}

					// Pop all of the day data, so that we don't get confused
					// later on for other reasons.
					for(int xc = 0; xc < pParams.DatePartsCount; xc++)
					{
						if(pParams.DateFormatOrder[xc] == 'd')
						{
							pParams.DateFormatOrder[xc] = 'y';
						}
					}
				}
			}
			catch(ArgumentOutOfRangeException)
			{
				// DaysInMonth rejects a month outside 1 to 12 or an out-of-range year, which fails
				// the date instead of throwing.
				fSuccess = false;
			}

			if(!fSuccess)
			{
		     return false;
			}

			try
			{
				// The DateTime constructor rejects days such as 31 April, turning them into a
				// failed date.
				System.DateTime tmpDt = new System.DateTime(Year, Month, Mday, 
					0, 0, 0, 0);
	       
				dtRetDate = tmpDt;
				fSuccess = true;
			}
			catch(ArgumentOutOfRangeException)
			{
				fSuccess = false;
			}
			return fSuccess;
		}

		/// <summary>
		/// <para>Will combine the time parts to a time object.</para>
		/// </summary>
		protected virtual bool ConvertTimePartsToValue(GeneralFormatter.FpseDecodeParameters pParams, ref System.TimeSpan retTime)
		{
			int i;
			bool fSuccess = true;
			int Hour = 0;
			int Minute = 0;
			int Second = 0;
			bool fNotMidnight = false;

			if(pParams.TimePartsCount == 0)
			{
				return false;
			}

			i = 0;
			int countNeededParsedValues = 0;
			// Hour and minute must be present when their slot is reached; seconds are optional,
			// and the designator slot only notes PM.
			while(i < pParams.TimePartsAllowed && fSuccess)
			{
				switch(pParams.TimeFormatOrder[i])
				{
					case 'h':
					case 'm':
						if(countNeededParsedValues >= pParams.TimePartsCount)
						{
							fSuccess = false;
						}else{
							int tmp = pParams.TimeParts[countNeededParsedValues];

							if(pParams.TimeFormatOrder[i] == 'h')
							{
								Hour = tmp;
							}else{
								Minute = tmp;
							}

							countNeededParsedValues++;
						}
						break;

					case 's':
						// Seconds are read only when a time part is left for them.
						if(countNeededParsedValues < pParams.TimePartsCount)
						{
							Second = pParams.TimeParts[countNeededParsedValues];
							countNeededParsedValues++;
						}
						break;

					case 't':
						// PM shifts the hour only when the regional time format has a designator
						// slot; entering PM under a 24-hour format leaves the hour as typed.
						if(pParams.IsPM && !pParams.IsAM)
						{
							fNotMidnight = true;
						}
						break;

					default:
						break;
				}

				i += 1;
			}

			if(!fSuccess)
			{
				return false;
			}

			// The 12-hour adjustment turns hour 12 into 0 only when AM was entered.
			if(!fNotMidnight && pParams.IsAM && Hour == 12)
			{
				Hour = 0;
			}else if(fNotMidnight && Hour < 12){
				Hour += 12;
			}

			try
			{
				// The TimeSpan constructor throws only when the total is out of range, which is
				// reported as failure.
				retTime = new System.TimeSpan(Hour, Minute, Second);
			}
			catch(ArgumentOutOfRangeException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// <para>Get the current system settings for number formatting</para>
		/// </summary>
		/// <param name="cThousandChar">Thousand separator.</param>
		/// <param name="iNumDigBetwSep">Number of digits between thousand separators.</param>
		/// <param name="cDecimalChar">Decimal separator.</param>
		/// <param name="dNumSplitDiv">Divisor of one digit group.</param>
		/// <param name="pstrNegNumSigChar">Negative sign.</param>
		/// <param name="pstrNumSigChar">Positive sign.</param>
		/// <param name="cPendingCurrSymbol">Currency symbol.</param>
		private bool GetSystemNumericValues(out char cThousandChar, out int iNumDigBetwSep, out char cDecimalChar, 
			out double dNumSplitDiv, out char pstrNegNumSigChar, out char pstrNumSigChar, out string cPendingCurrSymbol)
		{
			double dblTemp = 1000;
			IRegionalSettings settings;

			if(_settings==null)
			{
				settings = RegionalSettings.DefaultSettings;
			}else{
				settings = _settings;
			}

			// Each of these regional strings must be non-empty, since index 0 is read.
			cThousandChar = settings.NumberGroupSeparator[0];
			iNumDigBetwSep = settings.NumberGroupSize;
			cDecimalChar = settings.DecimalSeparator[0];
			pstrNegNumSigChar = settings.NegativeSign[0];
			pstrNumSigChar = settings.PositiveSign[0];
			cPendingCurrSymbol = settings.CurrencySymbol;

			// The split divisor is 10 to the power of the group size, 1000 for the usual size 3.
			if(iNumDigBetwSep == 3)
			{
				dNumSplitDiv = 1000;
			}else{
				dblTemp = 1;
				for(int i=0; i<iNumDigBetwSep; i++)
				{
					dblTemp = dblTemp * 10;
				}
				dNumSplitDiv = dblTemp;
			}
			return true;
		}

		#region FpseDecodeParameters class
		/// <summary>
		/// <para>Stores decoded parameters of a date/time string.</para>
		/// </summary>
		public class FpseDecodeParameters
		{
			/// <summary>
			/// Counts separators between time parts; incremented by DecodeDateString when a time
			/// separator is accepted.
			/// </summary>
			public int TimeSeparatorsCount
			{
				get
				{
					return _iTimeSeptrCount;
				}
				set
				{
					_iTimeSeptrCount = value;
				}
			}

			/// <summary>
			/// Shares its backing field with DateSeparatorCount, so both names read and write the
			/// same counter.
			/// </summary>
			public int DateSeparatorsCount
			{
				get
				{
					return _iDteSeptrCount;
				}
				set
				{
					_iDteSeptrCount = value;
				}
			}

			/// <summary>
			/// Numbers assigned to date slots in typed order; a typed month name stores its month
			/// number at MonthPartIndex.
			/// </summary>
			public int[] DateParts
			{
				get
				{
					return _dtParts;
				}
				set
				{
					_dtParts = value;
				}
			}

			public int[] TimeParts
			{
				get
				{
					return _tmeParts;
				}
				set
				{
					_tmeParts = value;
				}
			}

			public string DateSeparator
			{
				get
				{
					return _cDteSeptr;
				}
				set{
					_cDteSeptr = value;
				}
			}

			public string TimeSeparator
			{
				get
				{
					return _cTmeSeptr;
				}
				set
				{
					_cTmeSeptr = value;
				}
			}

			public string TimeAMString
			{
				get
				{
					return _cTmeAMStr;
				}
				set
				{
					_cTmeAMStr = value;
				}
			}

			public string TimePMString
			{
				get
				{
					return _cTmePMStr;
				}
				set
				{
					_cTmePMStr = value;
				}
			}

			/// <summary>
			/// True while a number waits for the next symbol to decide whether it is a date part or
			/// a time part.
			/// </summary>
			public bool IsPendingNumber
			{
				get
				{
					return _fPendingNumber;
				}
				set
				{
					_fPendingNumber = value;
				}
			}

			public bool IsAM
			{
				get
				{
					return _isAM;
				}
				set
				{
					_isAM = value;
				}
			}

			public bool IsPM
			{
				get
				{
					return _isPM;
				}
				set
				{
					_isPM = value;
				}
			}

			/// <summary>
			/// Number of date slots the regional format defines, set by GetDatePartOrdering; 0
			/// means no date can be taken.
			/// </summary>
			public int DatePartsAllowed
			{
				get
				{
					return _maxDtSgmts;
				}
				set
				{
					_maxDtSgmts = value;
				}
			}

			public int DatePartsCount
			{
				get
				{
					return _iDteCount;
				}
				set
				{
					_iDteCount = value;
				}
			}

			public int DateSeparatorCount
			{
				get
				{
					return _iDteSeptrCount;
				}
				set
				{
					_iDteSeptrCount = value;
				}
			}

			/// <summary>
			/// Index of the date slot holding a typed month name; the constructor sets 0 and
			/// DecodeDateString resets it to -1 before parsing.
			/// </summary>
			public int MonthPartIndex
			{
				get
				{
					return _iMonthCount;
				}
				set
				{
					_iMonthCount = value;
				}
			}

			/// <summary>
			/// Last non-whitespace symbol code, used to decide where the next number goes and
			/// whether a separator is allowed.
			/// </summary>
			public int SymbolPrevious
			{
				get
				{
					return _iSymbPrev;
				}
				set
				{
					_iSymbPrev = value;
				}
			}

			public int TimePartsAllowed
			{
				get
				{
					return _maxTmeSgmts;
				}
				set
				{
					_maxTmeSgmts = value;
				}
			}

			public int TimePartsCount
			{
				get
				{
					return _iTmeCount;
				}
				set
				{
					_iTmeCount = value;
				}
			}

			public int PendingNumberValue
			{
				get
				{
					return _iPendingNumber;
				}
				set
				{
					_iPendingNumber = value;
				}
			}

			public char[] TimeFormatOrder
			{
				get
				{
					return _tmeOrderArray;
				}
				set{
					_tmeOrderArray = value;
				}
			}

			/// <summary>
			/// Order of 'd', 'm' and 'y' from the regional format; ConvertDateTimePartsToValue may
			/// replace this array with a fallback order.
			/// </summary>
			public char[] DateFormatOrder
			{
				get
				{
					return _dteOrderArray;
				}
				set
				{
					_dteOrderArray = value;
				}
			}

			/// <summary>
			/// Arrays are sized by the maxima passed in, and the allowed counts stay 0 until the
			/// ordering methods fill them from the regional formats.
			/// </summary>
			public FpseDecodeParameters(int dtMax, int tmMax)
			{
				_dtParts = new int[dtMax];
				_tmeParts = new int[tmMax];

				_tmeOrderArray = new char[tmMax];
				_dteOrderArray = new char[dtMax];

				_maxDtSgmts = 0;
				_maxTmeSgmts = 0;

				_cDteSeptr	= null;
				_cTmeSeptr	= null;
				_cTmeAMStr	= null;
				_cTmePMStr	= null;

				_iSymbPrev = 0;
				_fPendingNumber = false;
				_iPendingNumber = 0;
				_iDteSeptrCount	= 0;
				_iDteCount = 0;

				_iMonthCount = 0;
				_iTimeSeptrCount = 0;

				_iTmeCount = 0;

				_isAM = false;
				_isPM = false;
			}

			private char[] _dteOrderArray;     // Order of the date parts
			private int _maxDtSgmts;           // Maximum number of date segments
			private char[] _tmeOrderArray;     // Order of the time parts
			private int _maxTmeSgmts;          // Maximum number of time segments

			private string _cDteSeptr;            // Date separator
			private string _cTmeSeptr;            // Time separator
			private string _cTmeAMStr;            // Time AM string
			private string _cTmePMStr;            // Time PM string

			private int _iSymbPrev;            // Previous FPSESYMBOL finding.
			private bool _fPendingNumber;      // Is there a pending number
			private int _iPendingNumber;       // Value of the pending number
			private int _iDteSeptrCount;        // Number of date separators

			private int _iDteCount;            // Count of date segments
			private int _iMonthCount;          // Index of the month segment
			private int _iTimeSeptrCount;       // Number of time separators

			private int _iTmeCount;            // Count of time segments

			private int[] _dtParts;
			private int[] _tmeParts;

			private bool _isAM;                // Is am used
			private bool _isPM;                // Is pm used
		}
		#endregion
	}
}
