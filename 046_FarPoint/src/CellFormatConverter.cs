/*
 * Turns .NET date, time and number formatting, given either as format strings or as Spread cell
 * types, into Excel number-format strings or Excel built-in format ids. GetExcelFormat is the
 * general entry point. It expands a single standard letter through the DateTimeFormatInfo or
 * through GetNumberFormat and BuildNumberFormat, or it adapts a custom string by adding a [Red]
 * section, a locale tag or "_)" padding. It then lowercases date tokens and hands the result to
 * SpreadExcelExporter. GetDateTimePattern and GetDateCellFormat do the same work for date patterns
 * and DateTimeCellType settings, and GetCellNumberFormat copies currency, number and percent cell
 * settings into a cloned NumberFormatInfo before calling BuildNumberFormat. Throughout, the ref id
 * argument carries the choice of output: a value other than -1 names an Excel built-in format, and
 * the methods can then return null instead of a string.
 */
using System;
using System.Text; // For StringBuilder
using System.Reflection; // For reflection
using System.Globalization;
using System.ComponentModel.Design;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Has no fields, so calls share no state beyond the current culture they read, and one instance
/// can serve any number of cells.
/// </summary>
internal class CellFormatConverter
{
	// convert a .NET format string to a Excel format string
	internal string GetExcelFormat(string fmt, bool isDateTime, DateTimeFormatInfo provider, 
		NumberFormatInfo numberFormat, bool negRed, ref short excelId, bool useRegional)
	{
		// Returns an Excel format string, or null when excelId alone describes the format. excelId
		// starts at -1 and is set wherever a built-in id fits. For example, the number letter "D"
		// gives id 0 and a null string, while the number letter "E" with negRed gives a
		// two-section string. An empty or null fmt gives id 0 and null.
		string strFormat = null;
		// if is DateTime format
		bool refIsDateTime = isDateTime;
		// isNumber is true for every non-date format. It controls whether a quoted negative sign
		// is added and whether sections are cleaned up; refIsDateTime alone picks the exporter
		// helper at the end.
		bool isNumber = false;
		excelId = -1;

		if (!String.IsNullOrEmpty(fmt))
		{
			// Only the date path needs provider, so it falls back to the current culture here,
			// while the numeric path leaves provider as passed.
			if (refIsDateTime) 
			{
				// get default DateTimeFormat , if this is null,
				// default DateTimeFormat is the hosting OS's DateTimeFormat.
				if (provider == null)
					provider = CultureInfo.CurrentCulture.DateTimeFormat;
			}
			else
				isNumber = true;

			// A one-character string is treated as a .NET standard format letter, and anything
			// longer is treated as a custom pattern.
			if (fmt.Length == 1)
			{
				#region DateTime a .NET format letter to excel format

				if (refIsDateTime)
				{
					// long date, the date pattern string without time
					switch (fmt)
					{
						// Each case copies the culture's pattern for the letter. For example, with
						// ShortDatePattern "M/d/yyyy" the letter "d" yields "M/d/yyyy", which the
						// pass after the branches lowers to "m/d/yyyy" and maps to built-in id 14.
						case "D":
						{
							strFormat = provider.LongDatePattern;
							break;
						}
							// short date, the date pattern string without time
						case "d":
						{
							DateTimeFormatInfo dtFormat = provider;
							if (dtFormat.ShortDatePattern != null)
								strFormat = dtFormat.ShortDatePattern;
							else
								strFormat = "d";
							break;
						}
							// full date and time (long data and long time)
						case "F":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.FullDateTimePattern;
							break;
						}
							// long date short time
						case "f":
						{
							DateTimeFormatInfo dtFormat = provider;
							// Joins the long date half and the short time half with one space, so
							// both patterns come from the same provider.
							strFormat = dtFormat.LongDatePattern + " " + dtFormat.ShortTimePattern;;
							break;
						}
							// General date, long time
						case "G":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.ShortDatePattern + " " + dtFormat.LongTimePattern;
							break;
						}
							// General date, short time 
						case "g":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.ShortDatePattern + " " + dtFormat.ShortTimePattern;
							break;
						}
							// month day date 
						case "M":
						case "m":
						{
							DateTimeFormatInfo dtFormat = provider;
							if (dtFormat.MonthDayPattern != null)
								strFormat = dtFormat.MonthDayPattern;
							else
								strFormat = "m";
							break;
						}
							// RFC1123 date with GMT
						case "R":
						case "r":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.RFC1123Pattern;
							break;
						}
							// sortable date with local time
						case "s":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.SortableDateTimePattern;
							break;
						}
							// long time
						case "T":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.LongTimePattern;
							break;
						}
							// short time
						case "t":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.ShortTimePattern;
							break;
						}
							// sortable date with GMT time
						case "u":
						{
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.UniversalSortableDateTimePattern;
							break;
						}
							// full date with gmt time
						case "U":
						{
							// Uses the same pattern as "F", so the output carries no marker that
							// the time is universal.
							DateTimeFormatInfo dtFormat = provider;
							strFormat = dtFormat.FullDateTimePattern;
							break;
						}
							// Year Month date
						case "Y":
						case "y":
						{
							DateTimeFormatInfo dtFormat = provider;
							if (dtFormat != null)
								strFormat = dtFormat.YearMonthPattern;
							else
								strFormat = "y";
							break;
						}
						// Any letter not listed leaves strFormat null, so the method returns null
						// with excelId still -1.
						default:
							break;
					}
				}
					// Numeric
				else
				{
					if (fmt == "t")
					{
						excelId = 46; // [h]:mm:ss
					}
					else
					{
						if(isNumber)
						{
							#region Number a .NET format letter to excel format
							switch (fmt)
							{   
									// C, c, Currency
								case "C":
								case "c":
									// excelId is -1 at this point, so BuildNumberFormat may still
									// choose a built-in currency id when useRegional is set and
									// negRed is not.
									strFormat = GetNumberFormat(numberFormat,FormatKind.Currency, negRed, ref excelId, useRegional);
									break;
									// D, d, Decimal
								case "D":
								case "d":
									excelId = 0;
									break;
									// E, e, Exponential
								case "E":
								case "e":
									// A red negative needs an explicit two-section format. Without
									// negRed, built-in id 11 is used, the same id the custom
									// string "0.00E+00" receives further down.
									if (negRed)
										strFormat = "0.00E+00;[Red]-0.00E+00";
									else
										excelId = 11;
									break; 
									// F, f, Fixed-point
								case "F":
								case "f":
									excelId = 0;
									break;
									// G, g, General
								case "G":
								case "g":
									// This case is not same with a NumberCellType case.
									// Because It shows a number a in whole state. ex:800
									excelId = 0;
									break;
									// N, n, Number
								case "N":
								case "n":
									strFormat = GetNumberFormat(numberFormat,FormatKind.Number, negRed, ref excelId, useRegional);
									break;
									// P, p, Percent
								case "P":
								case "p":
									// Both fixed-point flags are true here, so every percent
									// decimal place is "0". For example, two percent digits with
									// grouping give "#,##0.00%".
									strFormat = BuildNumberFormat(numberFormat,FormatKind.Percent, negRed, true, true, LeadingZero.UseRegional, ref excelId, useRegional);
									break;
									// R, r, Round-trip
								case "R":
								case "r":
									excelId = 0;
									break;
									// X, x, Hexadecimal 
								case "X":
								case "x":
									// Uses id 1, the id GetBuiltInNumberFormatId gives for the
									// ungrouped format with no decimals.
									excelId = 1;
									break;
									// if it included following usig in a NumberCellType.
									// "%" Percent the Percent symbol will be translated depending on ecel sheet culture
									// "currency symbol" Currency the Currency symbol will be translated depending on ecel sheet culture
								default:
									// Only single characters not listed above reach this branch,
									// such as "%" alone or a one-character currency symbol of the
									// current culture.
									if (fmt.IndexOf("%") != -1)
										// if this format has "%" sign , set percent format
										strFormat = GetNumberFormat(numberFormat,FormatKind.Percent, negRed, ref excelId, useRegional);
									else if (fmt.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) != -1)
										// if this format has "currency" sign , set "Currency" format
										strFormat = GetNumberFormat(numberFormat,FormatKind.Currency, negRed, ref excelId, useRegional);
									else
										strFormat = GetNumberFormat(numberFormat,FormatKind.Number, negRed, ref excelId, useRegional);
									break;
							}
							#endregion
						}
						else
						{
							// this is string type or boolean type(?), set the default style as Right Align or General.
							excelId = 0;
						}
					}
				}
				#endregion a .NET format letter to excel format
			}
			else
			{
				if (fmt != null) 
				{
					// The id is set even when later steps also build a string; in that case the
					// string is what gets returned.
					if (fmt.Trim() == "0.00E+00")
						excelId = 11;
				}
				// For a one-section pattern, the pattern is copied as the negative section after
				// [Red]. For example, "#,##0" becomes "#,##0;[Red]\"-\"#,##0". With two or more
				// sections, [Red] goes right after the first ';', so "0;(0)" becomes "0;[Red](0)".
				if (negRed && !fmt.Contains("[Red]"))
				{
					int pos = fmt.IndexOf(";");
					if (pos == -1)
					{
						if (numberFormat == null) 
							numberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;
						string negativeString = fmt;
						if (isNumber && !string.IsNullOrEmpty(numberFormat.NegativeSign))
							negativeString = "\"" + numberFormat.NegativeSign + "\""+ negativeString;
						strFormat = fmt + ";[Red]" + negativeString;
					}
					else
					{
						strFormat = fmt.Substring(0, pos+1) +  "[Red]" + fmt.Substring(pos+1, fmt.Length - pos - 1);
					}
					// Any space just before a ';' becomes "_)", matching the padding used for
					// built formats.
					strFormat = PostProcessStrFormat(strFormat);
				}
				else if (refIsDateTime && provider != null)
				{
					// A custom date pattern gets a locale tag so Excel reads its tokens under the
					// right culture. cultureid is the current culture's LCID. cultureidF starts
					// equal to it and is replaced by the provider's culture only if the reflection
					// lookup finds a public Culture property.
					int cultureid = CultureInfo.CurrentCulture.LCID;
					int cultureidF = cultureid;

					// Check PropertyKey is in Excel or not.
					// Pattern of CultureInfo is only long date, short date, long time and short time.
					// So, set PropertyKey according to use culture, get custom to apply to each cell
					PropertyInfo propCulture = typeof(DateTimeFormatInfo).GetProperty("Culture", BindingFlags.Public | BindingFlags.Instance);
					if (propCulture != null)
					{
						CultureInfo tmpCulture = (CultureInfo)propCulture.GetValue(provider, null);
						cultureidF = tmpCulture.LCID;
					}

					// If date form of image file is diffrent with date form of excel , export PropertyKey
					string key = fmt.Trim();
					string strLocaleid = string.Empty;
					// When the provider's culture is the current one and the pattern equals its
					// long date or long time pattern, a fixed tag is used instead of the numeric
					// LCID tag.
					if (cultureid == cultureidF)
					{
						DateTimeFormatInfo dtfi = CultureInfo.CurrentCulture.DateTimeFormat;
						if (key == dtfi.LongDatePattern)
						{
							strLocaleid = "[$-F800]";
						}
						else if (key == dtfi.LongTimePattern)
						{
							strLocaleid = "[$-F400]";
						}
					}

					// calendar id check
					if (String.IsNullOrEmpty(strLocaleid))
					{
						// The tag is the LCID in hex, with a positive calendar id shifted into the
						// upper 16 bits. For example, LCID 0x411 with calendar id 3 gives 0x30411
						// and "[$-30411]". When both cultures match and the LCID is 0x409, no tag
						// is added.
						if (cultureidF != cultureid || cultureid != 0x409)
						{
							PropertyInfo pi =  typeof(Calendar).GetProperty("ID", BindingFlags.Public | BindingFlags.Instance);
							if (pi != null)
							{
								int result = Convert.ToInt32(pi.GetValue(provider.Calendar, null));
								if (result > 0)
								{
									int ncalendarid = result << 16;
									cultureidF = cultureidF | ncalendarid;
								}
							}
							strLocaleid = string.Format("[$-{0}]", cultureidF.ToString("X"));
						}
					}

					// EE year kanji
					if (key.StartsWith("g") == false &&
						provider.Calendar is JapaneseCalendar)
					{
						// Under a JapaneseCalendar, unless the pattern starts with "g", each
						// lowercase "y" becomes "e", so "yyyy/MM/dd" becomes "eeee/MM/dd". An
						// uppercase "Y" is left unchanged.
						fmt = fmt.Replace("y", "e");
					}

					// strLocaleid is empty when neither tag applies, so fmt passes through
					// unprefixed.
					strFormat = string.Format("{0}{1}", strLocaleid, fmt);
				}
				else
				{
					// A custom pattern with no negRed work passes through as typed, and numeric
					// ones get their sections tidied.
					strFormat = fmt;
					if (isNumber)
					{
						// get NumberFormat 
						// Whenever Format is .NETFormat, the NumberCellType object has a new NumberFormatInfo instance. 
						// this is not only a reference from this NumberCellType 
						if (numberFormat == null) 
							numberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;

						if (numberFormat!=null)
						{
							// find tail of "Exceel number format".
							int pos = strFormat.IndexOf(";");
							if (pos != -1)
							{
								// For the "-n" pattern without red, a negative section identical
								// to the positive one is dropped. For example, "0.00;0.00" becomes
								// "0.00", and Excel then adds its own minus sign.
								if (numberFormat.NumberNegativePattern == 1 && !negRed)
								{
									string negativeString = strFormat.Substring(pos+1);
									string positiveString = strFormat.Substring(0, pos);
									if (positiveString.Equals(negativeString))
										strFormat = positiveString;
								}

								// Padding runs whenever a ';' was found, even if the sections were
								// just collapsed to one.
								strFormat = PostProcessStrFormat(strFormat);
							}
						}
					}
				}
			}		
		}
		else
		{
			// An empty format maps to General, id 0, and no string.
			excelId = 0;
		}

		// Lowercasing must come first: the later "AM/PM" keeps its capitals, and both "F" and "f"
		// fractions become "0". Quoted 'GMT' and 'Z' become double-quoted text, and quoted ':' and
		// '-' lose their quotes. For example, "HH:mm:ss.fff" becomes "hh:mm:ss.000".
		if (refIsDateTime && strFormat != null && strFormat.Length > 0)
		{
			strFormat = strFormat.ToLower(CultureInfo.InvariantCulture);
			strFormat = strFormat.Replace('f', '0');
			strFormat = strFormat.Replace("tt", "AM/PM");
			strFormat = strFormat.Replace("'gmt'", "\"GMT\"");
			strFormat = strFormat.Replace("'z'", "\"Z\"");
			strFormat = strFormat.Replace("':'", ":");
			strFormat = strFormat.Replace("'-'", "-");
			// The built-in lookup only runs when no id was chosen earlier. For example, "h:mm tt"
			// becomes "h:mm AM/PM" and gets id 18, and the string is still returned as well.
			if (excelId == -1)
			{
				excelId = GetBuiltInFormatId(strFormat);
			}
		}

		// A non-empty string goes through the exporter helper chosen by the date flag; a null or
		// empty string is returned as is.
		if (!String.IsNullOrEmpty(strFormat))
		{
			if (!refIsDateTime)
				return SpreadExcelExporter.ToExcelNumberFormat(strFormat);
			else
				return SpreadExcelExporter.ToExcelDateFormat(strFormat);
		}
		else 
			return strFormat;
	}

	// replaces a space in front of each section separator with "_)"
	private string PostProcessStrFormat(string strFormat)
	{
		// For example, "#,##0 ;[Red]-#,##0" has a ';' at index 6 preceded by a space and becomes
		// "#,##0_);[Red]-#,##0". The ';' now sits at 7, so the search resumes at iIndex + 2 = 8.
		// Only the single character before each ';' is checked, and a ';' at index 0 is skipped.
		int iIndex = strFormat.IndexOf(';');
		while (iIndex > -1)
		{
			bool bProcessed = false;
			if (iIndex > 0 && strFormat[iIndex - 1] == ' ')
			{
				strFormat = strFormat.Substring(0, iIndex - 1) + "_)" + strFormat.Substring(iIndex);
				bProcessed = true;
			}
			iIndex = strFormat.IndexOf(';', bProcessed ? iIndex + 2 : iIndex + 1);
		}
		return strFormat;
	}

	/// <summary>
	/// Resolves fmt to an Excel date pattern or a built-in id. A standard letter takes its pattern
	/// from culturepattern, falling back to the current culture when culturepattern is null or that
	/// pattern is empty. The listed exact custom strings map straight to ids, and anything else is
	/// used lowercased. fmt must be non-null, and an empty fmt gives id 0. Unlike GetExcelFormat,
	/// this method never calls GetBuiltInFormatId, so excelid stays -1 for every standard letter.
	/// </summary>
	internal string GetDateTimePattern(DateTimeFormatInfo culturepattern, string fmt, bool isfromFarPoint,
		ref short excelid)
	{
		string strFormat = null;
		excelid = -1;
		DateTimeFormatInfo dtFormat = culturepattern;
		DateTimeFormatInfo curDtfi = DateTimeFormatInfo.CurrentInfo;
		//
		// Finds the .NET DateTime pattern that matches the fmt string
		//
		string input = fmt;
		if (input.Length == 0)
		{
			excelid = 0; // General
		} 
		else if (input.Equals("d")) 
		{ // Short date pattern
			if (dtFormat != null && dtFormat.ShortDatePattern != null && dtFormat.ShortDatePattern.Length > 0)
			{
				strFormat = dtFormat.ShortDatePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.ShortDatePattern;
			}
		} 
		else if (input.Equals("D")) 
		{ // Long date pattern
			if (dtFormat != null && dtFormat.LongDatePattern != null && dtFormat.LongDatePattern.Length > 0)
			{
				strFormat = dtFormat.LongDatePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.LongDatePattern;
			}
		} 
		else if (input.Equals("f")) 
		{ // Full date and time
			if (dtFormat != null && dtFormat.LongDatePattern != null && dtFormat.LongDatePattern.Length > 0)
			{
				strFormat = dtFormat.LongDatePattern;
			} 
			else 
			{
				// default cultue
				strFormat = curDtfi.LongDatePattern;
			}
			// The date half and the time half fall back to the current culture independently, so a
			// provider with only a date pattern still gets a culture time pattern.
			strFormat += " ";
			if (dtFormat != null && dtFormat.ShortTimePattern != null && dtFormat.ShortTimePattern.Length > 0)
			{
				strFormat += dtFormat.ShortTimePattern;
			} 
			else 
			{
				// default cultue
				strFormat += curDtfi.ShortTimePattern;
			}
		} 
		else if (input.Equals("F")) 
		{ // Full date and time (long date and long time)
			if (dtFormat != null && dtFormat.FullDateTimePattern != null && dtFormat.FullDateTimePattern.Length > 0)
			{
				strFormat = dtFormat.FullDateTimePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.FullDateTimePattern;
			}
		} 
		else if (input.Equals("g")) 
		{ // General (short date and short time)
			if (dtFormat != null && dtFormat.ShortDatePattern != null && dtFormat.ShortDatePattern.Length > 0)
			{
				strFormat = dtFormat.ShortDatePattern;
			} 
			else 
			{
				// default cultue
				strFormat = curDtfi.ShortDatePattern;
			}
			strFormat += " ";
			if (dtFormat != null && dtFormat.ShortTimePattern != null && dtFormat.ShortTimePattern.Length > 0)
			{
				strFormat += dtFormat.ShortTimePattern;
			} 
			else 
			{
				// default cultue
				strFormat += curDtfi.ShortTimePattern;
			}
		} 
		else if (input.Equals("G")) 
		{ // General (short date and long time)
			if (dtFormat != null && dtFormat.ShortDatePattern != null && dtFormat.ShortDatePattern.Length > 0)
			{
				strFormat = dtFormat.ShortDatePattern;
			} 
			else 
			{
				// default cultue
				strFormat = curDtfi.ShortDatePattern;
			}
			strFormat += " ";
			if (dtFormat != null && dtFormat.LongTimePattern != null && dtFormat.LongTimePattern.Length > 0)
			{
				strFormat += dtFormat.LongTimePattern;
			} 
			else 
			{
				// default cultue
				strFormat += curDtfi.LongTimePattern;
			}
		} 
		else if (input.Equals("m") || input.Equals("M")) 
		{ // Month/day pattern
			if (dtFormat != null && dtFormat.MonthDayPattern != null && dtFormat.MonthDayPattern.Length > 0)
			{
				strFormat = dtFormat.MonthDayPattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.MonthDayPattern;
			}
		} 
		else if (input.Equals("t")) 
		{ // Short time pattern
			if (dtFormat != null && dtFormat.ShortTimePattern != null && dtFormat.ShortTimePattern.Length > 0)
			{
				strFormat = dtFormat.ShortTimePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.ShortTimePattern;
			}
		} 
		else if (input.Equals("T")) 
		{ // Long time pattern
			if (dtFormat != null && dtFormat.LongTimePattern != null && dtFormat.LongTimePattern.Length > 0)
			{
				strFormat = dtFormat.LongTimePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.LongTimePattern;
			}
		} 
		else if (input.Equals("r") || input.Equals("R")) 
		{ // RFC1123 pattern
			if (dtFormat != null && dtFormat.RFC1123Pattern != null && dtFormat.RFC1123Pattern.Length > 0)
			{
				strFormat = dtFormat.RFC1123Pattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.RFC1123Pattern;
			}
		} 
		else if (input.Equals("U")) 
		{ // Full date and time (Universal dtFormat)
			if (dtFormat != null && dtFormat.FullDateTimePattern != null && dtFormat.FullDateTimePattern.Length > 0)
			{
				strFormat = dtFormat.FullDateTimePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.FullDateTimePattern;
			}
		} 
		else if (input.Equals("u")) 
		{ // Universal sortable
			if (dtFormat != null && dtFormat.UniversalSortableDateTimePattern != null
				&& dtFormat.UniversalSortableDateTimePattern.Length > 0)
			{
				strFormat = dtFormat.UniversalSortableDateTimePattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.UniversalSortableDateTimePattern;
			}
		} 
		else if (input.Equals("y") || input.Equals("Y")) 
		{ // Year/month pattern
			if (dtFormat != null && dtFormat.YearMonthPattern != null && dtFormat.YearMonthPattern.Length > 0)
			{
				strFormat = dtFormat.YearMonthPattern;
			}
			if (strFormat == null) 
			{
				// default cultue
				strFormat = curDtfi.YearMonthPattern;
			}
		}
		// Excel Built format 
		else if (input.Equals("m//d//yyyy"))
		{
			// These exact strings set only an id and leave strFormat null, so the method returns
			// null for them whatever isfromFarPoint is.
			excelid = 14;
		} 
		else if (input.Equals("d-MMM-yyyy"))
		{
			excelid = 15;
		}
		else if (input.Equals("d-MMM"))
		{
			excelid = 16;
		}
		else if (input.Equals("MMM-yyyy"))
		{
			excelid = 17;
		}
		else if (input.Equals("h:mm tt"))
		{
			excelid = 18;
		} 
		else if (input.Equals("h:mm:ss tt"))
		{
			excelid = 19;
		} 
		else if (input.Equals("h:mm"))
		{
			excelid = 20;
		}
		else if (input.Equals("hh:mm:ss"))
		{
			excelid = 21;
		} 
		else if (input.Equals("m/d/yyyy h:mm"))
		{
			excelid = 22;
		} 
		else if (input.Equals("mm:ss"))
		{
			excelid = 45;
		}
		else if (input.Equals("mm:ss.f"))
		{
			excelid = 47;
		}
			// else if user defined format(spread original)
		else 
		{
            // An unrecognized string is treated as the user's own pattern; it is lowercased here
            // and again with the invariant culture below.
            strFormat = input.ToLower(CultureInfo.CurrentCulture);
		}
		if ((strFormat != null) && (strFormat.Length > 0)) 
		{
			// The same token cleanup as in GetExcelFormat is applied. For example, the letter "T"
			// with a long time pattern of "h:mm:ss tt" yields "h:mm:ss AM/PM".
			strFormat = strFormat.ToLower(CultureInfo.InvariantCulture);
			strFormat = strFormat.Replace('M', 'm');
			strFormat = strFormat.Replace('f', '0');
			strFormat = strFormat.Replace("tt", "AM/PM");
			strFormat = strFormat.Replace("'gmt'", "\"GMT\"");
			strFormat = strFormat.Replace("'z'", "\"Z\"");
			strFormat = strFormat.Replace("':'", ":");
			strFormat = strFormat.Replace("'-'", "-");
		}
		// With isfromFarPoint, a matched id replaces the string, so the caller must rely on
		// excelid alone.
		if ((excelid != -1) && (isfromFarPoint == true))
		{
			return null;
		}
		return strFormat;
	}

	/// <summary>
	/// Builds an Excel date pattern from a DateTimeCellType's DateTimeFormat setting using
	/// current-culture patterns, then checks the result with GetBuiltInFormatId. Any other cell
	/// type yields null with id -1, as does a format value that has no case below.
	/// </summary>
	internal string GetDateCellFormat(ICellType cellType,
		bool isfromFarPoint, ref short excelid)
	{
		string strFormat = null;
		DateTimeCellType dateTimeCellType = null;
		if (cellType is DateTimeCellType)
		{
			dateTimeCellType = (DateTimeCellType)cellType;
		}
		excelid = -1;
		// set cell format
		if (dateTimeCellType != null) 
		{
			DateTimeFormatInfo curDtfi = DateTimeFormatInfo.CurrentInfo;
			DateTimeFormat format = dateTimeCellType.DateTimeFormat;
			switch (format) 
			{
				case DateTimeFormat.LongDate:
				{
					// Single quotes mark literal text in .NET patterns, so they are turned into
					// the double quotes Excel uses.
					strFormat = curDtfi.LongDatePattern.ToLower(CultureInfo.InvariantCulture);
					strFormat = strFormat.Replace("'", "\"");
					break;
				}
				case DateTimeFormat.LongDateWithTime:
				{
					// Only the date half is lowercased here, so the time half keeps the culture's
					// case apart from the "AM/PM" replacement.
					strFormat = curDtfi.LongDatePattern.ToLower(CultureInfo.InvariantCulture) + " " + curDtfi.ShortTimePattern.Replace("tt", "AM/PM");
					strFormat = strFormat.Replace("'", "\"");
					break;
				}
				case DateTimeFormat.ShortDate:
				{
					strFormat = curDtfi.ShortDatePattern.ToLower(CultureInfo.InvariantCulture);
					// A cell separator that differs from the culture's replaces every culture
					// separator with a backslash-escaped copy. For example, "m/d/yyyy" with "-"
					// becomes "m\-d\-yyyy", which no longer matches built-in id 14.
					if (dateTimeCellType.DateSeparator != null && 
						dateTimeCellType.DateSeparator.Length > 0 &&
						!dateTimeCellType.DateSeparator.Equals(curDtfi.DateSeparator)) 
					{
						string sep = "\\" + dateTimeCellType.DateSeparator;
						strFormat = strFormat.Replace(curDtfi.DateSeparator, sep);
					}
					strFormat = strFormat.Replace("'", "\"");
					break;
				}
				case DateTimeFormat.ShortDateWithTime:
				{
					string shortTime = curDtfi.ShortTimePattern.Replace("tt", "AM/PM");
					strFormat = curDtfi.ShortDatePattern.ToLower(CultureInfo.InvariantCulture);
					if (dateTimeCellType.DateSeparator != null && 
						dateTimeCellType.DateSeparator.Length > 0 &&
						!dateTimeCellType.DateSeparator.Equals(curDtfi.DateSeparator)) 
					{
						string sep = "\\" + dateTimeCellType.DateSeparator;
						strFormat = strFormat.Replace(curDtfi.DateSeparator, sep);
					}
					strFormat += " ";
					if (dateTimeCellType.TimeSeparator != null && 
						dateTimeCellType.TimeSeparator.Length > 0 &&
						!dateTimeCellType.TimeSeparator.Equals(curDtfi.TimeSeparator)) 
					{
						string sep = "\\" + dateTimeCellType.TimeSeparator;
						shortTime = shortTime.Replace(curDtfi.TimeSeparator, sep);
					}							
					strFormat += shortTime;
					strFormat = strFormat.Replace("'", "\"");
					break;
				}
				case DateTimeFormat.TimeOnly:
				{
					// This case is neither lowercased nor quote-converted. For example, "h:mm tt"
					// becomes "h:mm AM/PM", which maps to id 18.
					strFormat = curDtfi.ShortTimePattern.Replace("tt", "AM/PM");
					if (dateTimeCellType.TimeSeparator != null && 
						dateTimeCellType.TimeSeparator.Length > 0 &&
						!dateTimeCellType.TimeSeparator.Equals(curDtfi.TimeSeparator)) 
					{
						string sep = "\\" + dateTimeCellType.TimeSeparator;
						strFormat = strFormat.Replace(curDtfi.TimeSeparator, sep);
					}
					break;
				}
				case DateTimeFormat.UserDefined:
				{
					// The user-defined pattern is kept as typed and is not lowercased; only the
					// separators and "tt" are rewritten.
					strFormat = dateTimeCellType.UserDefinedFormat;
					if (strFormat != null && strFormat.Length > 0)
					{
						if (dateTimeCellType.DateSeparator != null && 
							dateTimeCellType.DateSeparator.Length > 0 &&
							!dateTimeCellType.DateSeparator.Equals(curDtfi.DateSeparator)) 
						{
							string sep = "\\" + dateTimeCellType.DateSeparator;
							strFormat = strFormat.Replace(curDtfi.DateSeparator, sep);
						}
						if (dateTimeCellType.TimeSeparator != null && 
							dateTimeCellType.TimeSeparator.Length > 0 &&
							!dateTimeCellType.TimeSeparator.Equals(curDtfi.TimeSeparator)) 
						{
							string sep = "\\" + dateTimeCellType.TimeSeparator;
							strFormat = strFormat.Replace(curDtfi.TimeSeparator, sep);
						}
                        if (strFormat != null && strFormat.Length > 0)
                        {
                            strFormat = strFormat.Replace("tt", "AM/PM");
                        }
                        // A Japanese era-year pattern "gg yy" or "ggyy" becomes "ggge" and gets
                        // the "[$-411]" prefix. Only the first form found is rewritten.
                        if (strFormat.IndexOf("gg yy") != -1)
                        {
                            strFormat = strFormat.Replace("gg yy", "ggge");
                            strFormat = "[$-411]" + strFormat;
                        }
                        else if (strFormat.IndexOf("ggyy") != -1)
                        {
                            strFormat = strFormat.Replace("ggyy", "ggge");
                            strFormat = "[$-411]" + strFormat;
                        }
					}
					break;
				}
				default:
					break;
			}
			if (strFormat != null && strFormat.Length > 0)
			{
				// The lookup runs on the final string; a match makes the method return null when
				// isfromFarPoint is set.
				excelid = GetBuiltInFormatId(strFormat);
			}
		}
		if ((excelid != -1) && (isfromFarPoint == true))
		{
			return null;
		}
		return strFormat;
	}

	/// <summary>
	/// Uses exact, case-sensitive matches against lowercase tokens with uppercase "AM/PM". Callers
	/// must therefore lowercase the pattern and replace "tt" first, and any other string gives -1.
	/// </summary>
	internal short GetBuiltInFormatId(string strFormat)
	{
		if (strFormat.Equals("m/d/yyyy"))
		{
			return 14;
		}
		if (strFormat.Equals("d-mmm-yyyy"))
		{
			return 15;
		}
		if (strFormat.Equals("d-mmm"))
		{
			return 16;
		}
		if (strFormat.Equals("mmm-yyyy"))
		{
			return 17;
		}
		if (strFormat.Equals("h:mm AM/PM"))
		{
			return 18;
		}
		if (strFormat.Equals("h:mm:ss AM/PM"))
		{
			return 19;
		}
		if (strFormat.Equals("h:mm"))
		{
			return 20;
		}
		if (strFormat.Equals("h:mm:ss"))
		{
			return 21;
		}
		if (strFormat.Equals("m/d/yyyy h:mm"))
		{
			return 22;
		}
		if (strFormat.Equals("mm:ss"))
		{
			return 45;
		}
		if (strFormat.Equals("[h]:mm:ss"))
		{
			return 46;
		}
		if (strFormat.Equals("mm:ss.0"))
		{
			return 47;
		}
		return -1;
	}

	/// <summary>
	/// Calls BuildNumberFormat with both fixed-point flags false. Currency and number decimals then
	/// come out as all "0"s, while percent gets "0" followed by "#"s.
	/// </summary>
	internal string GetNumberFormat(NumberFormatInfo numberFormat, 
		FormatKind type, bool negRed, ref short excelid, bool useRegional) 
	{
		return BuildNumberFormat(numberFormat, type,
			negRed, false, false, LeadingZero.UseRegional, ref excelid, useRegional);
	}



	/// <summary>
	/// Returns a custom Excel format, or null. excelid is both input and output. When it is -1 on
	/// entry and regional defaults apply (useRegional, no negRed, the same negative sign as the
	/// current culture, and a leading zero other than No), a built-in id is tried, except under
	/// Korean-language cultures. If excelid is not -1 after that, nothing is built and null is
	/// returned.
	/// </summary>
	internal string BuildNumberFormat(NumberFormatInfo numberFormat,
		FormatKind type, bool negRed, bool isPercentFixedPoint,
		bool isCurrencyFixedPoint, LeadingZero leadingZero,
		ref short excelid, bool useRegional) 
	{
		string strFormat = null;
		if (numberFormat == null) numberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;
		if (useRegional && excelid == -1 
			&& !negRed && numberFormat.NegativeSign == CultureInfo.CurrentCulture.NumberFormat.NegativeSign
			&& leadingZero != LeadingZero.No)
		{
			// If not nagative red was changed and there is no stated leading zero
			// it use excel builtin number.
			if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko")
				excelid = -1;
			else
				excelid = GetBuiltInNumberFormatId(numberFormat, type);
		}

		// This use excel userdefined Format.
		if ( excelid == -1 )
		{
			// Excel's format string.
			StringBuilder fullFormat = new StringBuilder();
			string positiveFormatPattern = null , negativeFormatPattern = null;

			// Excell's CurrenceFormat
			// Cell Type Value    Excel Format
			// Currency            #,###,###.00
			// The UserDefined Format depends on .NETFormat.
			switch (type)
			{
				case FormatKind.Currency:
					// Negative currency format of Excell depends on NumberFormatInfo.CurrencyNagativeFormat property
					string Symbol =  numberFormat.CurrencySymbol;
					// A group size and a separator add "#,##" before the integer digit, giving
					// "#,##0"; group sizes of {0} suppress it.
					if (numberFormat.CurrencyGroupSizes.Length > 0
						&& numberFormat.CurrencyGroupSizes[0] > 0
						&& !string.IsNullOrEmpty(numberFormat.CurrencyGroupSeparator))
						fullFormat.Append("#,##");
					if (leadingZero == LeadingZero.No)
						fullFormat.Append("#");
					else
						fullFormat.Append("0");
					// Decimal places: with isPercentFixedPoint false, every place is "0". With it
					// true, isCurrencyFixedPoint chooses between "0" and "#". For example, two
					// digits with true and false give "0.##".
					if (numberFormat.CurrencyDecimalDigits > 0)
					{
						if (isPercentFixedPoint)
						{
							if (isCurrencyFixedPoint)
								fullFormat.Append(".0"); 
							else
								fullFormat.Append(".#");
						}
						else
							fullFormat.Append(".0");
						for (int i = 1; i < numberFormat.CurrencyDecimalDigits; i++)
						{
							if (isPercentFixedPoint)
							{
								if (isCurrencyFixedPoint)
									fullFormat.Append("0"); 
								else
									fullFormat.Append("#");
							}
							else
								fullFormat.Append("0");
						}
					}

					string negativeSign = numberFormat.NegativeSign;
					// The symbol is quoted so Excel shows it as literal text. For example, "$"
					// with positive pattern 0, negative pattern 0, two digits and grouping gives
					// "\"$\"#,##0.00;(\"$\"#,##0.00)".
					if (Symbol != null && Symbol.Length > 0)
					{
						switch (numberFormat.CurrencyPositivePattern)
						{
							case 0: // $n
								// This Format means the Number Format in Excel "\"$\"#,###.00".
								positiveFormatPattern = "\"" + Symbol + "\"" + fullFormat.ToString();
								break;
							case 1: // n$
								positiveFormatPattern = fullFormat.ToString() + "\"" + Symbol + "\"";
								break;
							case 2: // $ n
								positiveFormatPattern = "\"" + Symbol + "\" " + fullFormat.ToString();
								break;
							case 3: // n $
								positiveFormatPattern = fullFormat.ToString() + " \"" + Symbol + "\"";
								break;
							default:
								break;
						}
						switch(numberFormat.CurrencyNegativePattern)
						{
							case 0:  // ($n)
								negativeFormatPattern = "(\"" + Symbol + "\"" + fullFormat.ToString() + ")";
								break;
							case 1: // -$n
								negativeFormatPattern = negativeSign + "\"" + Symbol + "\"" + fullFormat.ToString();
								break;
							case 2: // $-n
								negativeFormatPattern = "\"" + Symbol + "\"" + negativeSign + fullFormat.ToString() ;
								break;
							case 3: // $n-
								negativeFormatPattern = "\"" + Symbol + "\"" + fullFormat.ToString() + negativeSign;
								break;
							case 4: // (n$)
								negativeFormatPattern = "("+ fullFormat.ToString() + "\"" + Symbol + "\")";
								break;
							case 5: // -n$ 
								negativeFormatPattern = negativeSign + fullFormat.ToString() + "\"" + Symbol + "\"";
								break;
							case 6: // n-$
								negativeFormatPattern = fullFormat.ToString() + negativeSign + "\"" + Symbol + "\"";
								break;
							case 7: // n$- 
								negativeFormatPattern = fullFormat.ToString() + "\"" + Symbol + "\"-";
								break;
							case 8: // -n $
								negativeFormatPattern = negativeSign + fullFormat.ToString() + " \"" + Symbol + "\"";
								break;
							case 9: // -$ n
								negativeFormatPattern = negativeSign + "\"" + Symbol + "\" " + fullFormat.ToString();
								break;
							case 10: // n $-
								negativeFormatPattern = fullFormat.ToString() + " \"" + Symbol + "\"" + negativeSign;
								break;
							case 11: // $ n-
								negativeFormatPattern = "\"" + Symbol + "\" " + fullFormat.ToString() + negativeSign;
								break;
							case 12: // $ -n
								negativeFormatPattern = "\"" + Symbol + "\" " + negativeSign + fullFormat.ToString();
								break;
							case 13: // n- $
								negativeFormatPattern = fullFormat.ToString() + negativeSign + " \"" + Symbol + "\"";
								break;
							case 14: // ( $ n)
								negativeFormatPattern = "(\"" + Symbol + "\" " + fullFormat.ToString() + ")";
								break;
							case 15: // (n $ )
								negativeFormatPattern = "(" + fullFormat.ToString() + " \"" + Symbol + "\")";
								break;
							default:
								break;
						}
					}
					else
					{
						// Without a symbol, the positive section is the bare digits, and the
						// negative section is made by wrapping fullFormat itself, which is read
						// back at the end of this branch. For example, pattern 0 gives
						// "(#,##0.00)".
						positiveFormatPattern = fullFormat.ToString();
						switch(numberFormat.CurrencyNegativePattern)
						{ 
							case 0:  // (n)
								fullFormat.Insert(0, "(");
								fullFormat.Append(")");
								break;
							case 1: // -n
								fullFormat.Insert(0 , negativeSign);
								break;
							case 2: // - n
								fullFormat.Insert(0 , negativeSign);
								break;
							case 3: // n-
								fullFormat.Append(negativeSign);
								negativeFormatPattern = fullFormat.ToString() + negativeSign;
								break;
							case 4: // (n-)
								fullFormat.Insert(0, "(");
								fullFormat.Append(")");
								break;
							case 5: // -n (legacy support)
								fullFormat.Insert(0, negativeSign);
								break;
							case 6: // n- (legacy support)
								fullFormat.Append(negativeSign);
								break;
							case 7: // n- (legacy support)
								fullFormat.Append(negativeSign);
								break;
							case 8: // -n- (legacy support)
								fullFormat.Insert(0 , negativeSign);
								break;
							case 9: // - n (legacy support)
								fullFormat.Insert(0 , negativeSign + " ");
								break;
							case 10: // n -  (legacy support)
								fullFormat.Append(" " + negativeSign);
								break;
							case 11: // n- (legacy support)
								fullFormat.Append(negativeSign);
								break;
							case 12: // - n (legacy support)
								fullFormat.Insert(0 , negativeSign);
								break;
							case 13: // n- (legacy support)
								fullFormat.Append(negativeSign);
								break;
							case 14: // ( n ) (legacy support)
								fullFormat.Insert(0, "(");
								fullFormat.Append(")");
								break;
							case 15: // ( n ) (legacy support)
								fullFormat.Insert(0, "(");
								fullFormat.Append(")");
								break;
							default:
								break;
						}
						negativeFormatPattern = fullFormat.ToString();
					}

					break;
				case FormatKind.Integer:
				case FormatKind.Number:
				{
					// Number Format of Excell depends on number separator and negative number sign.

					// Separator of Excell is #,###.00. 
					if (numberFormat.NumberGroupSizes.Length > 0
						&& numberFormat.NumberGroupSizes[0] > 0
						&& !string.IsNullOrEmpty(numberFormat.NumberGroupSeparator))
						fullFormat.Append("#,##");
					else if (type != FormatKind.Number) // type Integer
						fullFormat.Append("###");

					// Leading zero No puts "#" in the units place, so 0.5 shows as ".5". An
					// Integer without grouping gets "###0", while a Number without grouping gets
					// only "0".
					if (leadingZero == LeadingZero.No)
						fullFormat.Append("#");
					else
						fullFormat.Append("0");

					// Integer formats never get decimals, whatever NumberDecimalDigits holds.
					if (type != FormatKind.Integer && numberFormat.NumberDecimalDigits > 0)
					{											
						if (isPercentFixedPoint)
						{
							if (isCurrencyFixedPoint)
								fullFormat.Append(".0"); 
							else
								fullFormat.Append(".#");
						}
						else
							fullFormat.Append(".0");
						// append like .#### according to .NETFormat
						for (int i = 1; i < numberFormat.NumberDecimalDigits; i++)
						{
							if (isPercentFixedPoint)
							{
								if (isCurrencyFixedPoint)
									fullFormat.Append("0"); 
								else
									fullFormat.Append("#");
							}
							else
								fullFormat.Append("0");
						}
					}

					// Negative format of Excell depends on NegativeSign property in .NET Number format 
					positiveFormatPattern = fullFormat.ToString();
					string numNegativeSign = numberFormat.NegativeSign;
					if (!string.IsNullOrEmpty(numNegativeSign))
					{
						// A sign longer than one character, or one containing "@", is quoted so
						// Excel shows it as literal text.
						if (numNegativeSign.Contains("@") || numNegativeSign.Length > 1)
						{
							numNegativeSign = "\"" + numNegativeSign + "\"";
						}
					}
					// A pattern outside 0–4 leaves the negative section equal to the positive one.
					switch (numberFormat.NumberNegativePattern)
					{
						case 0:  // (n)
							fullFormat.Insert(0 , "(");
							fullFormat.Append(")");
							break;
						case 1: // -n
							fullFormat.Insert(0 , numNegativeSign);
							break;
						case 2: // - n
							fullFormat.Insert(0 , numNegativeSign + " ");
							break;
						case 3: // n-
							fullFormat.Append(numNegativeSign);
							break;
						case 4: // n -
							fullFormat.Append(" " + numNegativeSign);
							break;
					}
					negativeFormatPattern = fullFormat.ToString();
				}
					break;
				case FormatKind.Percent:
				{
					// Set default format char at exceel Percent Style
					positiveFormatPattern = string.Empty;
					// The percent digits differ from the other kinds. With isPercentFixedPoint
					// false and two digits, the result is "0.0#"; with true and true it is "0.00";
					// with true and false it is "0.##".
					if (numberFormat.PercentGroupSizes.Length > 0
						&& numberFormat.PercentGroupSizes[0] > 0
						&& !string.IsNullOrEmpty(numberFormat.PercentGroupSeparator))
						positiveFormatPattern +=  "#,##";
					if (leadingZero == LeadingZero.No)
						positiveFormatPattern += "#";
					else
						positiveFormatPattern += "0";
					if (numberFormat.PercentDecimalDigits > 0)
					{											
						if (isPercentFixedPoint)
						{
							if (!isCurrencyFixedPoint)
								positiveFormatPattern += ".#";
							else
								positiveFormatPattern += ".0";
						}
						else
							positiveFormatPattern += ".0";
						// append like .#### according to .NETFormat
						for (int i = 1; i < numberFormat.PercentDecimalDigits; i++)
						{
							if (isPercentFixedPoint)
							{
								if (isCurrencyFixedPoint)
									positiveFormatPattern += "0"; 
								else
									positiveFormatPattern += "#";
							}
							else
								positiveFormatPattern += "#";
						}
					}

					// Excel's Percent style has percent sign. so it must remove "%"sign
					negativeFormatPattern = string.Copy(positiveFormatPattern);

					// The negative copy was taken before the "%" was placed, so each section
					// positions its own sign.
					switch (numberFormat.PercentPositivePattern)
					{
						case 0: // n %
							positiveFormatPattern += " %";	
							break;
						case 1: // n%
							positiveFormatPattern += "%";	
							break;
						case 2: // %n
							positiveFormatPattern  = "%" + positiveFormatPattern;	
							break;
					}

					// negativeFormatPattern will be appendet Percent negative settings from Number format.
					string numNegativeSign = numberFormat.NegativeSign;
					// The sign is not quoted here. For example, "#,##0.00" with negative pattern 1
					// and "-" gives "-#,##0.00%".
					switch (numberFormat.PercentNegativePattern)
					{
						case 0: // -n %
							negativeFormatPattern = numNegativeSign + negativeFormatPattern + " %";
							break;
						case 1: // -n%
							negativeFormatPattern = numNegativeSign + negativeFormatPattern + "%";
							break;
						case 2: // -%n
							negativeFormatPattern = numNegativeSign + "%" + negativeFormatPattern;			
							break;
					}						
				}
					break;
			}

			// A General type matches no case, so both sections stay null and the method returns
			// null.
			if (positiveFormatPattern != null || negativeFormatPattern != null) 
			{
				if (type == FormatKind.Number)
				{
					// For the "(n)" pattern, "_)" pads positives by the width of ')' so they line
					// up with parenthesized negatives.
					strFormat = positiveFormatPattern + (numberFormat.NumberNegativePattern == 0 ? "_)" : string.Empty);
					// The second section is kept with red, with any pattern other than "-n", or
					// when the negative does not start with "-". For example, pattern 1 on
					// "#,##0.00" yields just "#,##0.00", and with negRed it yields
					// "#,##0.00;[Red]-#,##0.00".
					if (negativeFormatPattern != null
						&& (negRed
						|| numberFormat.NumberNegativePattern != 1
						|| (numberFormat.NumberNegativePattern == 1 && !negativeFormatPattern.StartsWith("-"))
						)
						) // this Excel Style don't support "-" sign
					{
						strFormat = strFormat + (negRed ? ";[Red]" : ";") + negativeFormatPattern;
					}
				}
				else
				{
					// Currency, Percent and Integer always emit two sections, even when both are
					// equal.
					strFormat = positiveFormatPattern + (negRed ? ";[Red]" : ";") + negativeFormatPattern;
				}
			}
		} // end use user defined format

		return strFormat;
	}
	/// <summary>
	/// Copies a currency, number or percent cell's settings onto a NumberFormatInfo and builds its
	/// Excel format with BuildNumberFormat. Any other cell type stays General and yields null.
	/// </summary>
	internal string GetCellNumberFormat(ICellType cellType, ref short excelid, bool useRegional) 
	{
		// Clone gives a writable copy, so the cell settings below are assigned without altering
		// the current culture.
		NumberFormatInfo numberFormat = (NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
		FormatKind formatType = FormatKind.General;

		bool isIndeterminate = false;
		bool isFixedPoint = false;
		LeadingZero leadingZero = LeadingZero.UseRegional;
		if (cellType is CurrencyCellType)
		{
			CurrencyCellType currencyCellType = (CurrencyCellType)cellType;
			formatType = FormatKind.Currency;

			// check LeadingZero
			if (currencyCellType.LeadingZero != LeadingZero.UseRegional)
			{
				// A non-regional leading zero resets excelid to -1 so BuildNumberFormat
				// reconsiders it. With UseRegional, the caller's incoming value passes through,
				// and a value other than -1 makes BuildNumberFormat return null.
				excelid = -1;
			}
			if (currencyCellType.DecimalPlaces >= 0)
			{
				numberFormat.CurrencyDecimalDigits = currencyCellType.DecimalPlaces;
			}
			if ((currencyCellType.DecimalSeparator != null) && (currencyCellType.DecimalSeparator.Length > 0)) 
			{
				numberFormat.CurrencyDecimalSeparator = currencyCellType.DecimalSeparator;
			}
			if (currencyCellType.ShowSeparator) 
			{
				if ((currencyCellType.Separator != null) && (currencyCellType.Separator.Length > 0))
				{
					numberFormat.CurrencyGroupSeparator = currencyCellType.Separator;
				} 
				else 
				{
					numberFormat.CurrencyGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
				}
			} 
			else 
			{
				// Group sizes of {0} make every grouping check fail, so no "#,##" is added and
				// only ungrouped built-in ids can match.
				numberFormat.CurrencyGroupSizes = new int[]{0};
			}
			if (currencyCellType.NegativeFormat != CurrencyNegativeFormat.UseRegional)
			{
				// The cell's enum value is cast directly to the .NET pattern index used by the
				// switches in BuildNumberFormat.
				numberFormat.CurrencyNegativePattern = (int)currencyCellType.NegativeFormat;
			}
			if (currencyCellType.PositiveFormat != CurrencyPositiveFormat.UseRegional)
			{
				numberFormat.CurrencyPositivePattern = (int)currencyCellType.PositiveFormat;
			}
			if (currencyCellType.ShowCurrencySymbol) 
			{
				if ((currencyCellType.CurrencySymbol != null) && (currencyCellType.CurrencySymbol.Length > 0)) 
				{
					numberFormat.CurrencySymbol = currencyCellType.CurrencySymbol;
				} 
				else 
				{
					numberFormat.CurrencySymbol = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
				}
			}
			else
			{
				// An empty symbol sends BuildNumberFormat into its no-symbol branch.
				numberFormat.CurrencySymbol = "";
			}
			isIndeterminate = currencyCellType.NegativeRed;
			isFixedPoint = currencyCellType.FixedPoint;
			leadingZero = currencyCellType.LeadingZero;
		}
		else if (cellType is NumberCellType) 
		{
			NumberCellType numCellType = (NumberCellType)cellType;
			formatType = FormatKind.Number;

			// check LeadingZero
			if (numCellType.LeadingZero != LeadingZero.UseRegional)
			{
				excelid = -1;
			}
			if (numCellType.DecimalPlaces >= 0) 
			{
				numberFormat.NumberDecimalDigits = numCellType.DecimalPlaces;
			}
			if ((numCellType.DecimalSeparator != null) && (numCellType.DecimalSeparator.Length > 0)) 
			{
				numberFormat.NumberDecimalSeparator = numCellType.DecimalSeparator;
			}
			if (numCellType.ShowSeparator) 
			{
				if ((numCellType.Separator != null) && (numCellType.Separator.Length > 0)) 
				{
					numberFormat.NumberGroupSeparator = numCellType.Separator;
				} 
				else 
				{
					numberFormat.NumberGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
				}
			} 
			else 
			{
				numberFormat.NumberGroupSizes = new int[]{0};
			}
			if (numCellType.NegativeFormat != NegativeFormat.UseRegional)
			{
				numberFormat.NumberNegativePattern = (int)numCellType.NegativeFormat;
			}
			isIndeterminate = numCellType.NegativeRed;
			isFixedPoint = numCellType.FixedPoint;
			leadingZero = numCellType.LeadingZero;
		}
		else if (cellType is PercentCellType) 
		{
			PercentCellType percentCellType = (PercentCellType)cellType;
			formatType = FormatKind.Percent;
			if (percentCellType.LeadingZero != LeadingZero.UseRegional)
			{
				excelid = -1;
			}
			if (percentCellType.DecimalPlaces >= 0) 
			{
				numberFormat.PercentDecimalDigits = percentCellType.DecimalPlaces;
			}
			if ((percentCellType.DecimalSeparator != null) && (percentCellType.DecimalSeparator.Length > 0)) 
			{
				numberFormat.PercentDecimalSeparator = percentCellType.DecimalSeparator;
			}
			if (percentCellType.ShowSeparator) 
			{
				if ((percentCellType.Separator != null) && (percentCellType.Separator.Length > 0)) 
				{
					numberFormat.PercentGroupSeparator = percentCellType.Separator;
				} 
				else 
				{
					numberFormat.PercentGroupSeparator = CultureInfo.CurrentCulture.NumberFormat.PercentGroupSeparator;
				}
			} 
			else 
			{
				numberFormat.PercentGroupSizes = new int[]{0};
			}
			if (percentCellType.NegativeFormat != PercentNegativeFormat.UseRegional)
			{
				numberFormat.PercentNegativePattern = (int)percentCellType.NegativeFormat;
			}
			if (percentCellType.PositiveFormat != PercentPositiveFormat.UseRegional)
			{
				numberFormat.PercentPositivePattern = (int)percentCellType.PositiveFormat;
			}
			isIndeterminate = percentCellType.NegativeRed;
			isFixedPoint = percentCellType.FixedPoint;
			leadingZero = percentCellType.LeadingZero;
		}

		// isPercentFixedPoint is always true here, and the cell's FixedPoint becomes
		// isCurrencyFixedPoint. So with FixedPoint false, every decimal place after the first is
		// "#".
		return BuildNumberFormat(numberFormat, formatType, isIndeterminate,
			true, isFixedPoint, leadingZero, ref excelid, useRegional);
	}

	/// <summary>
	/// Maps regional settings to Excel built-in number ids, or to -1. BuildNumberFormat always
	/// passes a non-null numberFormat, so there Currency always yields -1. Other decimal counts
	/// also yield -1.
	/// </summary>
	internal short GetBuiltInNumberFormatId(NumberFormatInfo numberFormat, FormatKind type) 
	{
		switch (type)
		{
			case FormatKind.Currency:
				if (numberFormat == null)
					return 7;
				break;

			case FormatKind.Number:
				if (numberFormat == null)
					return 0;
				// Parenthesized negatives with grouping map to 0x25 or 0x27, for 0 or 2 decimals
				// respectively.
				if (numberFormat.NumberNegativePattern == 0
					&& numberFormat.NumberGroupSizes[0] > 0)
				{
					if (numberFormat.NumberDecimalDigits == 0)
						return 0x25;
					if (numberFormat.NumberDecimalDigits == 2)
						return 0x27;
				}
				else if (numberFormat.NumberNegativePattern == 1)
				{
					// #,##0 or #,##0.00
					if (numberFormat.NumberGroupSizes.Length > 0
						&& numberFormat.NumberGroupSizes[0] > 0
						&& !string.IsNullOrEmpty(numberFormat.NumberGroupSeparator))
					{
						if (numberFormat.NumberDecimalDigits == 0)
							return 0x3;
						if (numberFormat.NumberDecimalDigits == 2)
							return 0x4;
					}
					else // 0 or 0.00
					{
						if (numberFormat.NumberDecimalDigits == 0)
							return 0x1;
						if (numberFormat.NumberDecimalDigits == 2)
							return 0x2;
					}
				}
				break;

			case FormatKind.Percent:
				// Only ungrouped percent formats with 0 or 2 decimals have built-in ids; grouped
				// ones always get a custom string.
				if(numberFormat.PercentGroupSizes.Length == 0
					|| numberFormat.PercentGroupSizes[0] == 0
					|| string.IsNullOrEmpty(numberFormat.PercentGroupSeparator))
					{
						if (numberFormat.PercentDecimalDigits == 0)
							return 0x9;
						if (numberFormat.PercentDecimalDigits == 2)
							return 0xa;
					}
				break;
		}
		return -1;
	}
	/// <summary>
	/// General has no branch in BuildNumberFormat, so it yields null. Integer shares Number's
	/// branch but gets no decimals, and "###" when it has no grouping.
	/// </summary>
	internal enum FormatKind
	{
		General = 0,
		Integer = 1,
		Number = 2,
		Currency = 3,
		Percent = 4
	}
}
