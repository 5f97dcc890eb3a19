/*
 * Converts the .NET format settings of spreadsheet cell types into spreadsheet number-format
 * codes, built-in format IDs, or both. Every public path reports its result through two channels.
 * One is a ref short excelFormatID, where -1 means no built-in ID was chosen. The other is a
 * returned pattern string, which may be null. ParseGeneralFormat and ParseDateTimeFormat expand
 * one-letter standard .NET specifiers through DateTimeFormatInfo patterns and then rewrite .NET
 * date tokens into spreadsheet tokens. Number cases go through ParseNumberFormat, which tries
 * MatchInternalExcelNumberFormat before building a "positive;negative" pattern from
 * NumberFormatInfo. FindBuiltInFormat maps a finished date string back to a built-in ID.
 */
using System;
using System.Text ;
using System.Globalization ;
namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Has no fields, so an instance keeps no state between calls and methods can be called in any
	/// order.
	/// </summary>
	internal class ParseSpreadFormat
	{					
		#region Constructor

		public ParseSpreadFormat ()
			{
			}
		
		#endregion
              
		#region main functions

		/// <summary>
		/// Maps a GeneralCellType's FormatString to a pattern and a built-in ID. A one-character
		/// string is treated as a .NET standard specifier. A longer string is returned as given,
		/// lower-cased and rewritten when the cell is a date format. For example, a date cell with
		/// "t" and a ShortTimePattern of "h:mm tt" becomes "h:mm AM/PM", and FindBuiltInFormat then
		/// sets the ID to 18, so the caller gets both the string and the ID.
		/// </summary>
		internal string ParseGeneralFormat(GeneralCellType cellType, ref short excelFormatID)
		{	
			string retVal = null;
			string format = null;
			bool isDateFormat = false;
			
			bool isNumberFormat = false;
			DateTimeFormatInfo dateTimeFormat = null;
			NumberFormatInfo numberFormat = null;

			// -1 marks that no built-in ID has been chosen yet; the date rewriting at the end only
			// looks one up while it is still -1.
			excelFormatID = -1;

			// Only a non-empty FormatString sets the date or number flags; a null or empty one
			// falls through to the branch that sets ID 0 and returns null.
			if (cellType.FormatString != null && cellType.FormatString.Length != 0)
			{
				format = cellType.FormatString;
				isDateFormat = cellType.IsDateFormat;

				if (isDateFormat)
				{
					dateTimeFormat = cellType.DateTimeFormat;

					if (dateTimeFormat == null)
					{
						// Falls back to the current culture so the one-letter date specifiers
						// below always have patterns to expand.
						dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
					}
				}
				else
				{
					isNumberFormat = true;
					// numberFormat may stay null here; ParseNumberFormat substitutes
					// NumberFormatInfo.CurrentInfo for null.
					numberFormat = cellType.NumberFormat;
				}

			}

			if (format != null && format.Length > 0)
			{
				// A single character is read as a .NET standard format specifier rather than a
				// custom pattern.
				if (format.Length == 1)
				{
					if (isDateFormat)
					{
						// A letter not listed here leaves retVal null, so the rewriting at the end
						// is skipped and the method returns null with ID -1.
						switch (format)
						{
							case "D":
								retVal = dateTimeFormat.LongDatePattern;
								break;

							case "d":

								// If the short date pattern is null, the literal "d" is returned
								// and then goes through the lower-casing and token rewriting.
								if (dateTimeFormat.ShortDatePattern != null)
								{
									retVal = dateTimeFormat.ShortDatePattern;
								}
								else
								{
									retVal = "d";
								}
								break;

							case "F":
								retVal = dateTimeFormat.FullDateTimePattern;
								break;

							case "f":
								// Joins the long date and the short time with one space, matching
								// what .NET produces for "f".
								retVal = dateTimeFormat.LongDatePattern + " " + dateTimeFormat.ShortTimePattern;
								break;

                            case "G":
                                // "G" pairs the short date with the long time, while "g" below
                                // uses the short time.
                                retVal = dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern;
                                break;

							case "g":
								retVal = dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.ShortTimePattern;
								break;
							
							case "M":
							case "m":
								if (dateTimeFormat.MonthDayPattern != null)
								{
									retVal = dateTimeFormat.MonthDayPattern;
								}
								else
								{
									retVal = "m";
								}
								break;

							case "R":
							case "r":
								// The RFC1123 pattern carries quoted literals such as 'GMT' and
								// ':', which the replacements at the end turn into
								// spreadsheet-style literals.
								retVal = dateTimeFormat.RFC1123Pattern;
								break;

							case "s":
								retVal = dateTimeFormat.SortableDateTimePattern;
								break;
							
							case "T":
								retVal = dateTimeFormat.LongTimePattern;
								break;
							
							case "t": 
								retVal = dateTimeFormat.ShortTimePattern;
								break;
							
							case "u":
								retVal = dateTimeFormat.UniversalSortableDateTimePattern;
								break;
							
							case "U":
								retVal = dateTimeFormat.FullDateTimePattern;
								break;
							
							case "Y":
							case "y":
								if (dateTimeFormat != null)
								{
									retVal = dateTimeFormat.YearMonthPattern;
								}
								else
								{
									retVal = "y";
								}
								break;
						}
					}
					else if (format == "t")
					{
						// A non-date "t" gets built-in ID 46, which FindBuiltInFormat ties to
						// "[h]:mm:ss"; no pattern string is returned.
						excelFormatID = 46;
					}
					else if (isNumberFormat)
					{
						// C, N and P build a full pattern. D, F, G and R select ID 0, E selects 11
						// and X selects 1, and each of these returns null.
						switch (format)
						{
							case "C":
							case "c":
								// excelFormatID is still -1 here, so ParseNumberFormat skips
								// built-in matching and always builds a custom pattern from
								// numberFormat.
								retVal = ParseNumberFormat(numberFormat, NumberFormatType.Currency, true, ref excelFormatID);
								break;											
							case "D":
							case "d":								
								excelFormatID = 0;
								break;
							case "E":
							case "e":								
								excelFormatID = 11;
								break;
							case "F":
							case "f":								
								excelFormatID = 0;
								break;
							case "G":
							case "g":								
								excelFormatID = 0;
								break;
							case "N":
							case "n":
								retVal = ParseNumberFormat(numberFormat, NumberFormatType.Number, true, ref excelFormatID);								
								break;
							case "P":
							case "p":
								retVal = ParseNumberFormat(numberFormat, NumberFormatType.Percent, true, ref excelFormatID);								
								break;
							case "R":
							case "r":								
								excelFormatID = 0;
								break;
							case "X":
							case "x":								
								excelFormatID = 1;
								break;
							default:
								// Any other single character is classified by content. "%" gives a
								// percent pattern. The current culture's currency symbol gives a
								// currency pattern, even when the cell carries its own
								// NumberFormat. Anything else gives a plain number pattern.
								if (format.IndexOf("%") != -1)
								{									
									retVal = ParseNumberFormat(numberFormat, NumberFormatType.Percent, true, ref excelFormatID);
								}
								else
								{
									if (format.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) != -1)
									{										
										retVal = ParseNumberFormat(numberFormat, NumberFormatType.Currency, true, ref excelFormatID);
									}
									else
									{										
										retVal = ParseNumberFormat(numberFormat, NumberFormatType.Number, true, ref excelFormatID);
									}
								}
								break;
						}
					}
					else
					{
						excelFormatID = 0;
					}
				}
				else // if (format.Length == 1)
				{
					// Handle Scientific Notation
					// Examples: cell.NumberFormat = "0.00E+00" or cell.NumberFormat = "#.#E+0"
					if(format.EndsWith("E+0") || format.EndsWith("E+00"))
						excelFormatID = 11;

					// Longer strings are kept as written. A trailing "E+0" or "E+00" also sets ID
					// 11, but the string is still returned alongside it.
					retVal = format;
				}
			}
			else
			{
				// A null or empty FormatString means ID 0 with no pattern.
				excelFormatID = 0;
			}

			// Rewrites .NET date tokens into spreadsheet tokens. Text is lower-cased invariantly,
			// each 'f' fraction digit becomes '0', "tt" becomes "AM/PM", the quoted 'gmt' and 'z'
			// become double-quoted uppercase literals, and quoted ':' and '-' lose their quotes.
			// For example, "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'" becomes "ddd, dd mmm yyyy
			// hh:mm:ss \"GMT\"".
			if (isDateFormat && retVal != null && retVal.Length > 0)
			{
				// Lower-casing comes first, so the replacements below only need to match
				// lower-case tokens.
				retVal = retVal.ToLower(CultureInfo.InvariantCulture);
				retVal = retVal.Replace('f', '0');
				retVal = retVal.Replace("tt", "AM/PM");
				retVal = retVal.Replace("'gmt'", "\"GMT\"");
				retVal = retVal.Replace("'z'", "\"Z\"");
				retVal = retVal.Replace("':'", ":");
				retVal = retVal.Replace("'-'", "-");
                if (excelFormatID == -1)
                {
                    // A match only adds an ID; retVal is still returned, unlike
                    // ParseDateTimeFormat, which drops the string when an ID is found.
                    excelFormatID = FindBuiltInFormat(retVal);
                }
			}
			return retVal;  
		}

		/// <summary>
		/// Maps a date cell's FormatString to a pattern or a built-in ID, but never both. cellType
		/// must be a GeneralCellType, since the cast throws InvalidCastException otherwise. Each
		/// one-letter specifier takes the matching pattern property from the cell's DateTimeFormat
		/// when it is non-null and non-empty, and otherwise from DateTimeFormatInfo.CurrentInfo.
		/// Composite specifiers make that choice separately for their date part and time part.
		/// </summary>
		internal string ParseDateTimeFormat (ICellType cellType, ref short excelFormatID)
		{
			string retVal = null;
			excelFormatID = -1;

			// get DateTimeFormat from cellType if any
			DateTimeFormatInfo osDateTimeFormat = ((GeneralCellType)cellType).DateTimeFormat;
			// get DateTimeFormat of OS
			DateTimeFormatInfo curDateTimeFormat = DateTimeFormatInfo.CurrentInfo;

			string inputFormat = ((GeneralCellType)cellType).FormatString;

			// A null or empty FormatString gives ID 0 and a null result.
			if( inputFormat == null || inputFormat.Length == 0 )
			{
				excelFormatID = 0;
			}		
			else if( inputFormat.Equals( "d" ) )    // d
			{
				// The cell's pattern is used only when it exists and is non-empty; otherwise the
				// next statement takes the operating system culture's pattern.
				if( osDateTimeFormat != null && osDateTimeFormat.ShortDatePattern!=null && osDateTimeFormat.ShortDatePattern.Length > 0 )
					retVal = osDateTimeFormat.ShortDatePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.ShortDatePattern; // from OS
			}
			else if( inputFormat.Equals( "D" ) )    // D
			{
				if( osDateTimeFormat != null && osDateTimeFormat.LongDatePattern!=null && osDateTimeFormat.LongDatePattern.Length > 0 )
					retVal = osDateTimeFormat.LongDatePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.LongDatePattern; // from OS
                
			}
            else if (inputFormat.Equals("f"))    // f -> long date + short time
            {
                if (osDateTimeFormat != null && osDateTimeFormat.LongDatePattern != null && osDateTimeFormat.LongDatePattern.Length > 0)
                    retVal = osDateTimeFormat.LongDatePattern;	// from cellType
                else
                    retVal = curDateTimeFormat.LongDatePattern; // from OS

                // The single space joins the chosen date part to the chosen time part, as in
                // .NET's "f" output.
                retVal += " ";

                if (osDateTimeFormat != null && osDateTimeFormat.ShortTimePattern != null && osDateTimeFormat.ShortTimePattern.Length > 0)
                    retVal += osDateTimeFormat.ShortTimePattern;	// from cellType
                else
                    retVal += curDateTimeFormat.ShortTimePattern; // from OS
            }
			else if( inputFormat.Equals( "F" ) ) // F -> "dddd, dd mmmm yyyy hh:mm:ss"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.FullDateTimePattern != null && osDateTimeFormat.FullDateTimePattern.Length > 0 )
					retVal = osDateTimeFormat.FullDateTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.FullDateTimePattern; // from OS
			}
			else if( inputFormat.Equals( "g" ) ) // g -> "dd/mm/yyyy hh:mm"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.ShortDatePattern !=null && osDateTimeFormat.ShortDatePattern.Length > 0 )
					retVal = osDateTimeFormat.ShortDatePattern;	// from cellType
				else
					retVal = curDateTimeFormat.ShortDatePattern; // from OS
                
				// Each half of "g" falls back independently. A cell DateTimeFormat with only a
				// short date pattern set still gets the culture's short time pattern.
				retVal += " ";
				if( osDateTimeFormat != null && osDateTimeFormat.ShortTimePattern!=null && osDateTimeFormat.ShortTimePattern.Length > 0 )
					retVal += osDateTimeFormat.ShortTimePattern;	// from cellType
				else
					retVal += curDateTimeFormat.ShortTimePattern; // from OS
			}
			else if( inputFormat.Equals( "G" ) ) // G -> "dd/mm/yyyy hh:mm:ss"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.ShortDatePattern != null && osDateTimeFormat.ShortDatePattern.Length > 0 )
					retVal = osDateTimeFormat.ShortDatePattern;	// from cellType
				else
					retVal = curDateTimeFormat.ShortDatePattern; // from OS

				retVal += " ";
				if( osDateTimeFormat != null && osDateTimeFormat.LongTimePattern != null && osDateTimeFormat.LongTimePattern.Length > 0 )
					retVal += osDateTimeFormat.LongTimePattern;	// from cellType
				else
					retVal += curDateTimeFormat.LongTimePattern; // from OS
			}
			else if( inputFormat.Equals( "m" ) || inputFormat.Equals( "M" ) ) // m or M -> "MMMM dd"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.MonthDayPattern!=null && osDateTimeFormat.MonthDayPattern.Length > 0 )
					retVal = osDateTimeFormat.MonthDayPattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.MonthDayPattern; // from OS
			}
			else if( inputFormat.Equals( "t" ) )    // t -> "HH:mm"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.ShortTimePattern!=null && osDateTimeFormat.ShortTimePattern.Length > 0 )
					retVal = osDateTimeFormat.ShortTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.ShortTimePattern; // from OS
			}
			else if( inputFormat.Equals( "T" ) )   // T -> "HH:mm:ss"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.LongTimePattern!=null && osDateTimeFormat.LongTimePattern.Length > 0 )
					retVal = osDateTimeFormat.LongTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.LongTimePattern; // from OS
			}
			else if( inputFormat.Equals( "r" ) || inputFormat.Equals( "R" ) )   // r or R -> "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.RFC1123Pattern!=null && osDateTimeFormat.RFC1123Pattern.Length > 0 )
					retVal = osDateTimeFormat.RFC1123Pattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.RFC1123Pattern; // from OS
			}
			else if( inputFormat.Equals( "U" ) )    // U -> same as 'F'	
			{
				if( osDateTimeFormat != null && osDateTimeFormat.FullDateTimePattern!=null && osDateTimeFormat.FullDateTimePattern.Length > 0 )
					retVal = osDateTimeFormat.FullDateTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.FullDateTimePattern; // from OS
			}
			else if( inputFormat.Equals( "u" ) )    // u -> universal sortable	
			{
				if( osDateTimeFormat != null && osDateTimeFormat.UniversalSortableDateTimePattern!=null && osDateTimeFormat.UniversalSortableDateTimePattern.Length > 0 )
					retVal = osDateTimeFormat.UniversalSortableDateTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.UniversalSortableDateTimePattern; // from OS
			}
			else if( inputFormat.Equals( "y" ) || inputFormat.Equals( "Y" ) ) // y or Y -> "MMMM, yyyy"
			{
				if( osDateTimeFormat != null && osDateTimeFormat.YearMonthPattern!=null && osDateTimeFormat.YearMonthPattern.Length > 0 )
					retVal = osDateTimeFormat.YearMonthPattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.YearMonthPattern; // from OS
			}
			else if (inputFormat.Equals("m//d//yyyy"))            //14    0   m/d/yyyy
			{
				// These branches compare the whole string exactly and case-sensitively against
				// fixed custom formats and set IDs 14 to 22, 45 and 47. The pattern is discarded
				// near the end, so only the ID is returned.
				excelFormatID = 14;
			}
			else if (inputFormat.Equals("d-MMM-yyyy"))            //15    0   d-mmm-yy	
			{
				excelFormatID = 15;
			}
            else if (inputFormat.Equals("d-MMM"))         //16    0   d-mmm	
			{
				excelFormatID = 16;
			}
			else if (inputFormat.Equals("MMM-yyyy"))	//17    0   mmm-yy
			{
				excelFormatID = 17;
			}
			else if (inputFormat.Equals("h:mm tt"))               //18    0   h:mm AM/PM
			{
				excelFormatID = 18;
			}
			else if (inputFormat.Equals("h:mm:ss tt"))           //19    0   h:mm:ss AM/PM
			{
				excelFormatID = 19;
			}
			else if (inputFormat.Equals("h:mm")) //20    0   h:mm
			{
				excelFormatID = 20;
			}
			else if (inputFormat.Equals("hh:mm:ss"))             //21    0   h:mm:ss	
			{
				excelFormatID = 21;
			}
			else if (inputFormat.Equals("m/d/yyyy h:mm"))         //22    0   m/d/yy h:mm	
			{
				excelFormatID = 22;
			}
			else if (inputFormat.Equals("mm:ss"))              //45    0   mm:ss	
			{
				excelFormatID = 45;
			}
			else if (inputFormat.Equals("mm:ss.f"))       //47    0   mm:ss.0	
			{
				excelFormatID = 47;
			}
			else if( inputFormat.Equals( "s" ) )    // s -> sortable
			{
				if( osDateTimeFormat != null && osDateTimeFormat.SortableDateTimePattern!=null && osDateTimeFormat.SortableDateTimePattern.Length > 0 )
					retVal = osDateTimeFormat.SortableDateTimePattern;	// from cellType
				if( retVal == null )
					retVal = curDateTimeFormat.SortableDateTimePattern; // from OS
			}
			else
			{
				// Any other multi-character or unlisted string is treated as a custom pattern and
				// goes through the same token rewriting as the expanded specifiers.
				retVal = inputFormat.ToLower( CultureInfo.CurrentCulture );
			}
			
			if (retVal != null && retVal.Length > 0)
			{
				retVal = retVal.ToLower(CultureInfo.InvariantCulture);
				retVal = retVal.Replace('M', 'm');
				// Fraction-second digits become spreadsheet zeros. For example, "mm:ss.FF"
				// lower-cases to "mm:ss.ff" and then becomes "mm:ss.00".
				retVal = retVal.Replace('f', '0');
				retVal = retVal.Replace("tt", "AM/PM");

				// Quoted literals in .NET patterns, such as the RFC1123 'GMT', become
				// double-quoted spreadsheet literals, and quoted separators become bare
				// separators.
				retVal = retVal.Replace("'gmt'", "\"GMT\"");
				retVal = retVal.Replace("'z'", "\"Z\"");
				retVal = retVal.Replace("':'", ":");
				retVal = retVal.Replace("'-'", "-");
			}

			if (excelFormatID != -1) 
			{
				// When a built-in ID was chosen, the string is dropped so the caller relies only
				// on the ID.
				retVal = null;
			} 

			return retVal;  

		}

        /// <summary>
        /// Looks up a built-in ID for a date pattern that has already been lower-cased and
        /// token-rewritten. Matching is exact and case-sensitive, so the AM/PM entries match only
        /// the uppercase text produced by the "tt" replacement. Returns -1 when no entry matches.
        /// format must be non-null, since Equals is called on it.
        /// </summary>
        internal short FindBuiltInFormat(string format)
        {
            if (format.Equals("m/d/yyyy"))
            {
                return 14;    //0   m/d/yyyy
            }
            else if (format.Equals("d-mmm-yyyy"))
            {
                return 15;  //0   d-mmm-yy	
            }
            else  if (format.Equals("d-mmm"))
            {
                return 16;  //0   d-mmm	
            }
            else if (format.Equals("mmm-yyyy"))
            {
                return 17; //0   mmm-yy
            }
            else if (format.Equals("h:mm AM/PM"))
            {
                return 18;    //0   h:mm AM/PM
            }
            
            else if (format.Equals("h:mm:ss AM/PM"))
            {
                return 19;  //0   h:mm:ss AM/PM
            }
            else if (format.Equals("h:mm"))  
            {
                return 20; //0   h:mm
            }
            else if (format.Equals("h:mm:ss"))
            {
                return 21; //0   h:mm:ss	
            }
            else if (format.Equals("m/d/yyyy h:mm"))
            {
                return 22;//0   m/d/yy h:mm	
            }
            else if (format.Equals("mm:ss")) 
            {
                return 45; //0   mm:ss	
            }
            else if (format.Equals("[h]:mm:ss"))
            {
                // ID 46 is also the one ParseGeneralFormat assigns directly to a non-date "t".
                return 46; //0   [h]:mm:ss	
            }
            else if (format.Equals("mm:ss.0"))
            {
                return 47; //0   mm:ss.0	
            }
            return -1;
        }
		#endregion				
		#region Format Number


		/// <summary>
		/// Builds a "positive;negative" number pattern from NumberFormatInfo. A null format is
		/// replaced by NumberFormatInfo.CurrentInfo. Built-in matching is tried only when the
		/// caller passes an excelFormatID other than -1. When that match succeeds, the method
		/// returns null and leaves the matched ID. When the caller passes -1 or matching fails, the
		/// ID ends as -1 and a pattern is built.
		/// </summary>
		internal string ParseNumberFormat(NumberFormatInfo format, NumberFormatType numberType, bool isFixedPoint, ref short excelFormatID)
		{
			string retVal = null;
			if (format == null)
			{
				format = NumberFormatInfo.CurrentInfo;
			}
			// Passing -1 therefore forces a custom pattern, which is how ParseGeneralFormat calls
			// this method.
			if (excelFormatID != -1)
			{
				excelFormatID = MatchInternalExcelNumberFormat (format, numberType);
			}

			if (excelFormatID == -1)
			{
				StringBuilder pattern = new StringBuilder();
				string positivePattern = null;
				string	negativePattern = null;
				// With maintainFixed true, isFixedPoint alone decides the decimal digits: '0' for
				// fixed digits and '#' for optional ones.
				bool	maintainFixed = true;
				switch(numberType )
				{
					case NumberFormatType.Currency:
					{
						// the negativePattern is complicated and is handled below
						string strCurSym = format.CurrencySymbol;
						
                        // Adds grouping only when the first group size is positive; the Length
                        // check prevents indexing an empty array.
                        if (format.CurrencyGroupSizes.Length > 0 && format.CurrencyGroupSizes[0] > 0)
                        {
                            pattern.Append("#,##");
                        }
                        pattern.Append("0");

                        // For example, with CurrencyDecimalDigits 2 and grouping on, the result is
                        // "#,##0.00" when fixed and "#,##0.##" when not.
                        if (format.CurrencyDecimalDigits > 0)
						{
							if(maintainFixed)
							{
								if(isFixedPoint)
									pattern.Append(".0");
								else
									pattern.Append(".#");
							}
							else
								pattern.Append(".0");
							
							for(int i = 1; i < format.CurrencyDecimalDigits; i++)
							{
								if(maintainFixed)
								{
									if(isFixedPoint)
										pattern.Append("0");
									else
										pattern.Append("#");
								}
								else
									pattern.Append("#");
							}
						}

						// The symbol is wrapped in double quotes so the spreadsheet treats it as
						// literal text. For example, "$" with positive pattern 0 and negative
						// pattern 0 gives "\"$\"#,##0.00;(\"$\"#,##0.00)". The case numbers follow
						// the CurrencyPositivePattern and CurrencyNegativePattern values of
						// NumberFormatInfo.
						if (strCurSym != null && strCurSym.Length>0)
						{
							switch(format.CurrencyPositivePattern)
							{
								case 0: // $n
									positivePattern = "\"" + strCurSym + "\"" + pattern.ToString();
									break;
								case 1: // n$
									positivePattern = pattern.ToString() + "\"" + strCurSym + "\"";
									break;
								case 2: // $ n
									positivePattern = "\"" + strCurSym + "\" " + pattern.ToString();
									break;
								case 3: // n $
									positivePattern = pattern.ToString() + " \"" + strCurSym + "\"";
									break;
							}
							switch(format.CurrencyNegativePattern)
							{
								case 0: // ($n)
									negativePattern = "(\"" + strCurSym + "\"" + pattern.ToString() + ")";
									break;
								case 1: // -$n
									negativePattern = "-\"" + strCurSym + "\"" + pattern.ToString();
									break;
								case 2: // $-n
									negativePattern = "\"" + strCurSym + "\"-" + pattern.ToString();
									break;
								case 3: // $n-
									negativePattern = "\"" + strCurSym + "\"" + pattern.ToString() + "-";
									break;
								case 4: // (n$)
									negativePattern = "(" + pattern.ToString() + "\"" + strCurSym + "\")";
									break;
								case 5: // -n$
									negativePattern = "-" + pattern.ToString() + "\"" + strCurSym + "\"";
									break;
								case 6: // n-$
									negativePattern = pattern.ToString() + "-\"" + strCurSym + "\"";
									break;
								case 7: // n$-
									negativePattern = pattern.ToString() + "\"" + strCurSym + "\"-";
									break;
								case 8: // -n $
									negativePattern = "-" + pattern.ToString() + " \"" + strCurSym + "\"";
									break;
								case 9: // -$ n
									negativePattern = "-\"" + strCurSym + "\" " + pattern.ToString();
									break;
								case 10: // n $-
									negativePattern = pattern.ToString() + " \"" + strCurSym + "\"-";
									break;
								case 11: // $ n-
									negativePattern = "\"" + strCurSym + "\" " + pattern.ToString() + "-";
									break;
								case 12: // $ -n
									negativePattern = "\"" + strCurSym + "\" -" + pattern.ToString();
									break;
								case 13: // n- $
									negativePattern = pattern.ToString() + "- \"" + strCurSym + "\"";
									break;
								case 14: // ($ n)
									negativePattern = "(\"" + strCurSym + "\" " + pattern.ToString() + ")";
									break;
								case 15: // (n $)
									negativePattern = "(" + pattern.ToString() + " \"" + strCurSym + "\")";
									break;
							}
						}
						else
						{
							// Without a symbol, the positive section is captured first. The
							// builder itself is then wrapped or signed, and its final text becomes
							// the negative section.
							positivePattern = pattern.ToString();
							switch(format.CurrencyNegativePattern)
							{
								case 0: // (n)
									pattern.Insert(0, "(");
									pattern.Append(")");
									break;
								case 1: // -n
									pattern.Insert(0, "-");
									break;
								case 2: // n-
									pattern.Insert(0, "-");
									break;
								case 3: // n-
									pattern.Append("-");
									negativePattern = pattern.ToString() + "-";
									break;
								case 4: // (n)
									pattern.Insert(0, "(");
									pattern.Append(")");
									break;
								case 5: // -n
									pattern.Insert(0, "-");
									break;
								case 6: // n-
									pattern.Append("-");
									break;
								case 7: // n-
									pattern.Append("-");
									break;
								case 8: // -n
									pattern.Insert(0, "-");
									break;
								case 9: // -n
									pattern.Insert(0, "- ");
									break;
								case 10: // n-
									pattern.Append(" -");
									break;
								case 11: // n-
									pattern.Append("-");
									break;
								case 12: // -n
									pattern.Insert(0, "-");
									break;
								case 13: // n-
									pattern.Append("-");
									break;
								case 14: // (n)
									pattern.Insert(0, "(");
									pattern.Append(")");
									break;
								case 15: // (n)
									pattern.Insert(0, "(");
									pattern.Append(")");
									break;
							}
							negativePattern = pattern.ToString();
						}
						break;
					}
					case NumberFormatType.Integer:
					case NumberFormatType.Number:
					{
						// The first group size decides between "#,##" and "###" in front of the
						// required "0" digit, which is appended next as the integer 0.
						if (format.NumberGroupSizes.Length > 0 && format.NumberGroupSizes[0] > 0)
						{
							pattern.Append("#,##");
						}
						else
						{
							pattern.Append("###");
						}
						pattern.Append(0);

						// Integer patterns never get decimals. For example, group sizes {3} with
						// two fixed digits give "#,##0.00" for Number but "#,##0" for Integer.
						if (numberType != NumberFormatType.Integer && format.NumberDecimalDigits > 0)
						{
							if(maintainFixed)
							{
								if(isFixedPoint)
									pattern.Append(".0");
								else
									pattern.Append(".#");
							}
							else
								pattern.Append(".0");
							for(int i = 1; i < format.NumberDecimalDigits; i++)
							{
								if(maintainFixed)
								{
									if(isFixedPoint)
										pattern.Append("0");
									else
										pattern.Append("#");
								}
								else
									pattern.Append("#");
							}
						}

						positivePattern = pattern.ToString();
						// Number patterns use the culture's NegativeSign rather than a literal
						// '-'. For example, NumberNegativePattern 1 with sign "-" turns "#,##0.00"
						// into "#,##0.00;-#,##0.00".
						string negativeSign = format.NegativeSign;
						switch(format.NumberNegativePattern)
						{
							case 0: // (n)
								pattern.Insert(0, "(");
								pattern.Append(")");
								break;
							case 1: // -n
								pattern.Insert(0, negativeSign);
								break;
							case 2: // - n
								pattern.Insert(0, negativeSign + " ");
								break;
							case 3: // n-
								pattern.Append(negativeSign);
								break;
							case 4: // n -
								pattern.Append(" " + negativeSign);
								break;
						}
						negativePattern = pattern.ToString();

						break;
					}
					
					case NumberFormatType.Percent:
					{
						// The percent digits start from a bare "0" with no grouping.
						positivePattern = "0";

						if (format.PercentDecimalDigits > 0)
						{
							if(maintainFixed)
							{
								if(!isFixedPoint)
									positivePattern += ".#";
								else
									positivePattern += ".0";
							}
							else
								positivePattern += ".0";
							
							for(int i = 1; i < format.PercentDecimalDigits; i++)
							{
								if(maintainFixed)
								{
									if(isFixedPoint)
										positivePattern += "0";
									else
										positivePattern += "#";
								}
								else
									positivePattern += "#";
							}
						}
						// The digits are copied before the percent sign is placed, so each section
						// can carry the sign in its own position. For example, two fixed digits
						// with positive pattern 1 and negative pattern 1 give "0.00%;-0.00%".
						negativePattern = string.Copy(positivePattern);

						switch(format.PercentPositivePattern)
						{
							case 0: // n %
								positivePattern += " %";
								break;
							case 1: // n%
								positivePattern += "%";
								break;
							case 2: // %n
								positivePattern = "%" + positivePattern;
								break;
						}

						switch(format.PercentNegativePattern)
						{
							case 0: // -n %
								negativePattern = "-" + negativePattern + " %";
								break;
							case 1: // -n%
								negativePattern = "-" + negativePattern + "%";
								break;
							case 2: // -%n
								negativePattern = "-%" + negativePattern;
								break;
						}
						break;
					}

				}
				// Undecided matches no case and leaves both sections null, so the result is null
				// with ID -1.
				if(positivePattern != null || negativePattern != null)
				{
					retVal = positivePattern + ";" + negativePattern;
				}

			}
			return retVal;
		}

		/// <summary>
		/// Undecided is the type used for cell types that ParseNumberFormat(ICellType, ...) does
		/// not recognize. Integer differs from Number only in dropping decimals, and
		/// MatchInternalExcelNumberFormat has no Integer case.
		/// </summary>
		internal enum NumberFormatType
		{
			Undecided = 0, Integer = 1, Number = 2, Currency = 3, Percent = 4
		}

		/// <summary>
		/// Picks the number type from the cell's runtime type. When the cell has no NumberFormat of
		/// its own, it starts from a copy of the current culture's settings. excelFormatID is
		/// passed through unchanged, so the caller's value decides whether built-in matching is
		/// tried.
		/// </summary>
		internal string ParseNumberFormat(ICellType cellType, ref short excelFormatID)
		{
			// Clone gives a writable copy, so the per-cell DecimalDigits assignments below never
			// alter the shared current-culture instance.
			NumberFormatInfo format = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();
			NumberFormatType numberType = NumberFormatType.Undecided;
			bool fixedPoint = false;

			if (cellType is CurrencyCellType  )
			{
				numberType	= NumberFormatType.Currency;

				CurrencyCellType	cur = (CurrencyCellType) cellType;

				if(cur.NumberFormat != null)
                {
					// A cell's own NumberFormat replaces the clone entirely and supplies its own
					// digit counts; a currency cell has no DecimalDigits override.
					format = cur.NumberFormat;
                }

                if (cur.FixedPoint)
                {
                    fixedPoint = true;
                }
			}
			else if (cellType is DoubleCellType )
			{
                numberType = NumberFormatType.Number;

				DoubleCellType doubleType = (DoubleCellType) cellType;

				if(doubleType.NumberFormat != null)
                {
					format = doubleType.NumberFormat;
                }
                else
                {
                    // The double cell's DecimalDigits applies only when it has no NumberFormat of
                    // its own.
                    format.NumberDecimalDigits = doubleType.DecimalDigits;
                }

                if (doubleType.FixedPoint)
                {
                    fixedPoint = true;
                }
			}
			else if (cellType is IntegerCellType)
			{
				// Integer cells use the current culture's grouping and negative pattern;
				// fixedPoint stays false, which has no effect because integers get no decimals.
				numberType = NumberFormatType.Integer;
			}
			else if (cellType is PercentCellType)
			{
				PercentCellType percent = (PercentCellType) cellType;

				numberType = NumberFormatType.Percent;

				if(percent.NumberFormat != null)
                {
					format = percent.NumberFormat;
                }
                else
                {
                    // The percent cell's DecimalDigits is written into the clone only when it has
                    // no NumberFormat of its own.
                    format.PercentDecimalDigits = percent.DecimalDigits;
                }

                if (percent.FixedPoint)
                {
                    fixedPoint = true;
                }
			}

			return ParseNumberFormat(format, numberType, fixedPoint, ref excelFormatID);
		}

	

		#endregion

		/// <summary>
		/// Recognizes a few common settings that correspond to built-in IDs and returns -1 for
		/// anything else. Currency needs the "$" symbol, grouping and 0 or 2 decimals. Positive and
		/// negative patterns 0 and 0 give 5 or 7, and patterns 2 and 14 give 42 or 44. For example,
		/// "$" with patterns 0 and 0, group sizes {3} and 2 decimals gives 7.
		/// </summary>
		internal short MatchInternalExcelNumberFormat(NumberFormatInfo format, NumberFormatType numberType)
		{
			switch (numberType)
			{
				case NumberFormatType.Currency:
					if (format == null)
					{
						return 7;
					}

					if (format.CurrencySymbol.Equals("$"))
					{
						if (format.CurrencyPositivePattern == 0 && format.CurrencyNegativePattern == 0 && format.CurrencyGroupSizes[0] > 0)
						{
							if (format.CurrencyDecimalDigits == 0)
							{
								return 5;
							}
							else if (format.CurrencyDecimalDigits == 2)
							{
								return 7;
							}
						}
						else if (format.CurrencyPositivePattern == 2 && format.CurrencyNegativePattern == 14 && format.CurrencyGroupSizes[0] > 0)
						{
							if (format.CurrencyDecimalDigits == 0)
							{
								return 42;
							}
							else if (format.CurrencyDecimalDigits == 2)
							{
								return 44;
							}
						}
					}
					break;
				case NumberFormatType.Number:
					if (format == null)
					{
						// A null format for Number maps to ID 0, which this code labels General.
						return 0;    // General
					}

					// Negative pattern 0, which uses parentheses, needs grouping and gives 37 or
					// 39. Negative pattern 1 gives 3 or 4 with grouping and 1 or 2 without. Other
					// digit counts fall through to -1.
					if (format.NumberNegativePattern == 0 && format.NumberGroupSizes[0] > 0)
					{
						if (format.NumberDecimalDigits == 0)
						{
							return 37;
						}
						else if (format.NumberDecimalDigits == 2)
						{
							return 39;
						}
					}
					else if (format.NumberNegativePattern == 1)
					{
						if (format.NumberGroupSizes[0] > 0)
						{
							if (format.NumberDecimalDigits == 0)
							{
								return 3;
							}
							else if (format.NumberDecimalDigits == 2)
							{
								return 4;
							}
						}
						else
						{
							if (format.NumberDecimalDigits == 0)
							{
								return 1;
							}
							else if (format.NumberDecimalDigits == 2)
							{
								return 2;
							}
						}
					}

					break;
				case NumberFormatType.Percent:

                    // Percent checks only the decimal count: 0 gives 9 and 2 gives 10, whatever
                    // the sign placement.
                    if (format.PercentDecimalDigits == 0)
                    {
                        return 9;
                    }
                    else if (format.PercentDecimalDigits == 2)
                    {
                        return 10;
                    }
					
					break;
			}
			// Also reached for Integer and Undecided, which have no case.
			return -1;
		}
	}
}
