using System;
using System.Text;
using System.Globalization;

using FarPoint.Win;
using FarPoint.Win.SuperEdit;

#region MaskFormatter
internal class MaskFormatter3 : MaskFormatterBase, IManageFmtInput2, IManageFmtInput
{
	#region Members
	/// <summary>
	/// Maximum digits accepted for the integer tokens 24 and 25; GetTokenMaxLength returns it, and
	/// MeasureToken and TryInsertChar use that to cap typing.
	/// </summary>
	protected int										IntegerDigitCount;
	/// <summary>
	/// Maximum digits accepted for tokens 26 and 27, through GetTokenMaxLength.
	/// </summary>
	protected int										DecimalDigitCount;
	/// <summary>
	/// Caps typed fraction digits (GetTokenMaxLength for 28/29), sets the zero padding in
	/// GetDefaultToken, and when non-zero makes HasFractionDigits true; when it is 0,
	/// BuildNumericText forces no minimum decimals for tokens 26/27.
	/// </summary>
	protected int										FractionMinWidth;
	/// <summary>
	/// Width handed to FormatText for fraction tokens; when it equals FractionMinWidth,
	/// GetFieldWidth treats the fraction as fixed width instead of measuring it.
	/// </summary>
	protected int										FractionMaxWidth;
	/// <summary>
	/// When false, no group separator is written by BuildNumericText or skipped by
	/// SkipNumericChars.
	/// </summary>
	protected bool										UseGroupSeparator;
	/// <summary>
	/// When false and the kind is Currency, every affix helper receives a null currency symbol, so
	/// sign patterns are matched and built without it.
	/// </summary>
	protected bool										CurrencySymbolShown;
	/// <summary>
	/// Carries the editor's ZeroEntered flag from one keystroke to the next for tokens 3 and 7;
	/// TryInsertToken sets it only when it was clear, so a pending zero lasts for exactly one
	/// following key.
	/// </summary>
	protected bool										CarryPending;
	/// <summary>
	/// Passed to every affix helper to say whether positive values get a sign affix.
	/// </summary>
	protected bool										PositiveSignAllowed;
	/// <summary>
	/// When set, CreateState forces the day to 1 once both month and year were parsed for Date and
	/// DateTime kinds.
	/// </summary>
	protected bool										AutoFillDate;
	protected MaskType									MaskKind;
	/// <summary>
	/// Start offsets in MaskText of each literal run; entry j pairs with FieldLengths[j].
	/// </summary>
	protected int[]										FieldStarts;
	/// <summary>
	/// Lengths of the literal runs; entry 0 is the run before the first token, so parsing and
	/// FindToken start their walk after it.
	/// </summary>
	protected int[]										FieldLengths;
	/// <summary>
	/// Token codes in mask order; one is consumed between each pair of literal runs.
	/// </summary>
	protected int[]										TokenCodes;
	protected string									MaskText;
	/// <summary>
	/// Boxed bounds; DateTime for date kinds and a numeric box for numeric kinds, tested by type
	/// where used.
	/// </summary>
	protected object									MinValue;
	protected object									MaxValue;
	protected object									InitialStore;
	private object										OriginalStore;
	/// <summary>
	/// Built once by CustomEraCalendar and then reused for the life of the formatter.
	/// </summary>
	private Calendar									EraCalendarCache;
	/// <summary>
	/// Reported by FindToken for a position inside a literal run or a sign affix.
	/// </summary>
	internal const int									LiteralToken = -4;
	internal const int									SkippedToken = -3;
	/// <summary>
	/// Reported by FindToken for a position outside the mask or beyond its last section; loops over
	/// tokens stop on it.
	/// </summary>
	internal const int									InvalidToken = -2; // field error
	internal const int									UnmatchedToken = -1;
	internal const int									EmptyToken = 0;
	/// <summary>
	/// Codes 1 to 30 and 47 to 49 are editable fields (IsAllowedToken); 1 to 23 are date and time
	/// parts.
	/// </summary>
	internal const int									TwoDigitYear = 1; // 1 or 2 char year
	internal const int									YearTwoDigitAlias = 1;
	internal const int									FourDigitYear = 2; // 4 char year
	internal const int									MonthNumber = 3; // 1 or 2 char month
	internal const int									MonthNumberPadded = 4; // 2 char month
	internal const int									MonthAbbrev = 5; // 3 char month name
	internal const int									MonthName = 6; // full month name
	internal const int									DayNumber = 7; // 1 or 2 char day
	internal const int									DayNumberPadded = 8; // 2 char day
	internal const int									DayAbbrev = 9; // 3 char day name
	internal const int									DayName = 10; // full day name
	/// <summary>
	/// Codes 11 to 13 are era fields; their names come from BuildEraNames and CreateState attaches
	/// calendar info when one is parsed.
	/// </summary>
	internal const int									EraAbbrev = 11;
	internal const int									EraShort = 12;
	internal const int									EraName = 13; // full era name
	internal const int									Hour12 = 14; // 1 or 2 char hour
	internal const int									Hour12Padded = 15; // 2 char hour
	internal const int									Hour24 = 16; // 1 or 2 hour 24hr fmt
	internal const int									Hour24Padded = 17; // 2 char hour 24 hr format
	internal const int									Minute = 18; // 1 or 2 char minute
	internal const int									MinutePadded = 19; // 2 char minute
	internal const int									Second = 20; // 1 or 2 char second
	internal const int									SecondPadded = 21; // 2 char second
	internal const int									AmPmShort = 22; // 1 char AM/PM designator
	internal const int									AmPmLong = 23; // AM/PM designator
	/// <summary>
	/// Tokens 24 and 26 hold the integer part: ParseToken runs ExtractDigits on them, and
	/// GetInitialInputPos and TryReplaceRange look for them to place the caret.
	/// </summary>
	internal const int									IntegerToken = 24; // integer digit
	internal const int									SignedIntegerToken = 25;
	internal const int									DecimalToken = 26;
	internal const int									SignedDecimalToken = 27;
	/// <summary>
	/// Tokens 28 and 29 hold fraction digits; ParseToken reads them as "0" + separator + digits and
	/// reports how many digits were typed.
	/// </summary>
	internal const int									FractionToken = 28; // decimal digit
	internal const int									SignedFractionToken = 29;
	/// <summary>
	/// Token 30 is read as a year like token 1, but IsValidTokenValue writes it back with at least
	/// one digit instead of two.
	/// </summary>
	internal const int									YearTwoDigitToken = 30;
	internal const int									YearTwoDigitAltToken = 30;
	internal const int									ReservedToken40 = 40;
	internal const int									ReservedToken41 = 41;
	/// <summary>
	/// Codes 42 to 46 are literal tokens (IsLiteralToken); their text comes from GetSeparatorText,
	/// which has cases only for 42, 43 and 44, so 45 and 46 give an empty string and zero width.
	/// </summary>
	internal const int									DecimalSeparatorToken = 42; // Decimal separator
	internal const int									DecimalPointToken = 42;
	internal const int									DateSeparatorToken = 43; // Date separator
	internal const int									TimeSeparatorToken = 44; // Time Separator
	internal const int									CurrencySymbolToken = 45; // Currency symbol
	internal const int									PercentToken = 46; // Percent sign
	internal const int									PercentSignToken = 46;
	/// <summary>
	/// Tokens 47 to 49 are extra digit fields: 47 measures one or two digits, 48 two and 49 four;
	/// 49 is read with the TwoDigitYearMax window and 47/48 through the calendar's ToFourDigitYear.
	/// </summary>
	internal const int									ExtDigit1Token = 47;
	internal const int									ExtDigit2Token = 48;
	internal const int									ExtDigit4Token = 49;
	#endregion

	/// <summary>
	/// Default allows an empty value; MapCaretPos, GetInitialInputPos and TryInsertChar change
	/// caret placement when it is false.
	/// </summary>
	protected bool BlankAllowed = true;

	#region Constructor
	/// <summary>
	/// The arrays are kept by reference, not copied, so the caller must not change them afterwards;
	/// the numeric kinds get a zero initial value.
	/// </summary>
	public MaskFormatter3(MaskType maskType, int[] maskCharIdArray, int[] literalLenArray,
		int[] literalIndexArray, string literalString)
	{
		MaskKind = maskType;
		FieldStarts = maskCharIdArray;
		FieldLengths = literalLenArray;
		TokenCodes = literalIndexArray;
		MaskText = literalString;

		// The zero is boxed in the CLR type of the kind (int, float, double or decimal) because
		// later code tests the boxed type, for example FormatValueCore checks "is float" and "is
		// double" before rounding.
		if (IsNumeric())
		{
			if (maskType == MaskType.Integer)
				InitialValue = 0;
			else if (maskType == MaskType.Float)
				InitialValue = 0f;
			else if (maskType == MaskType.Double ||
				maskType == MaskType.Percent)
				InitialValue = 0d;
			else if (maskType == MaskType.Decimal ||
				maskType == MaskType.Currency)
				InitialValue = decimal.Zero;
		}
	}
	#endregion Constructor

	#region ParseText
	public override object ParseText(string enteredText)
	{
		return ParseValue(enteredText, false);
	}
	/// <summary>
	/// Parses through CreateState, then for Date, DateTime and Time kinds moves a value that lies
	/// before MinimumValue up to it, but only when an InitialValue is set; trimToMax goes straight
	/// to GetValueInternal.
	/// </summary>
	internal object ParseValue(string enteredText, bool trimToMax)
	{
		MaskedValue aStruct = CreateState(enteredText);
		// A null state means some field failed to parse, so the whole text has no value.
		if (aStruct == null)
			return null;

		object value = aStruct.GetValueInternal(trimToMax);

		if (IsDateOrTime() && value != null && MinimumValue != null && InitialValue != null &&
			DateTime.Compare((DateTime)MinimumValue, (DateTime)value) > 0)
		{
			// Clamps with wrap false, so an early value is raised to the minimum rather than
			// wrapped to the maximum, and the value is read again from the clamped state.
			ClampToMinimum(ref aStruct, false);
			value = aStruct.GetValueInternal(trimToMax);
		}
		return value;
	}
	#endregion ParseText

	#region Format
	public override string FormatValue(object sourceVal)
	{
		return FormatValueCore(sourceVal);
	}
	/// <summary>
	/// Parses plain text with the framework parsers for the mask kind, ignoring mask layout; date
	/// kinds and Double/Percent give null on bad text, while the float.Parse and int.Parse calls
	/// throw FormatException.
	/// </summary>
	public override object ParseInput(string enteredText)
	{
		object val = null;
		double dblValue;
		decimal decValue;
		bool hasSep;

		switch (MaskKind)
		{
			// DateTime objects
			case MaskType.Date:
			case MaskType.Time:
			case MaskType.DateTime:
			case MaskType.SimpleDate:
			case MaskType.SimpleTime:
			case MaskType.SimpleDateTime:
				try
				{
					// Any exception from DateTime.Parse is swallowed and reported as null.
					val = DateTime.Parse(enteredText);
				}
				catch
				{
					return null;
				}
				break;

			case MaskType.Float:
				val = float.Parse(enteredText, NumberStyles.Float);
				break;

			case MaskType.Double:
			case MaskType.Percent:
				if (double.TryParse(enteredText,
								NumberStyles.Float,
								CultureInfo.CurrentCulture,
								out dblValue))
				{
					val = dblValue;
				}
				else
				{
					val = null;
				}
				break;

			case MaskType.Decimal:
			case MaskType.Currency:
				// Tries the invariant culture first, so "1.5" parses as one and a half even when
				// the current culture uses another separator; only if that fails is the current
				// culture tried, and null results if both fail.
				hasSep = decimal.TryParse(enteredText,
					NumberStyles.Any,
					CultureInfo.InvariantCulture,
					out decValue);
				if (hasSep == false)
				{
					if (decimal.TryParse(enteredText,
						NumberStyles.Any,
						CultureInfo.CurrentCulture,
						out decValue))
					{
						val = decValue;
					}
				}
				else
					val = decValue;

				break;

			case MaskType.Integer:
				val = int.Parse(enteredText, NumberStyles.Integer);
				break;

			default:
				return null;
		}
		return val;
	}
	#endregion Format

	#region ChangeText
	/// <summary>
	/// Pastes enteredText with nothing selected and a null original text, so the numeric path
	/// inserts into the initial mask text.
	/// </summary>
	public virtual bool ChangeText(string enteredText, out string changedText)
	{
		int caretPos;
		return ChangeText(null, 0, 0, enteredText, out changedText, out caretPos, false);
	}
	/// <summary>
	/// Replaces a selection in two phases: first the selected range is removed (TryRemoveRange for
	/// numbers, TryReplaceSimpleRange for dates), then textToReplace is inserted at the resulting
	/// position; returns true only if one of the phases used its input.
	/// </summary>
	public virtual bool ChangeText(string orginalText, int posToReplace, int posLen,
		string textToReplace, out string changedText, out int caretPos, bool retrict)
	{
		bool result = true;

		bool enteredTextUsed = false;
		bool replacedTextUsed = false;

		int inputLen = textToReplace != null ? textToReplace.Length : 0;

		// Keeps the text as it was before deletion so the fallback insert below can use it.
		string originalText = orginalText;

		changedText = textToReplace;
		caretPos = 0;

		// Only change the text if we dealt with a selection
		if (posLen > 0)
		{
			if (IsNumeric())
			{
				result = TryRemoveRange(orginalText, posToReplace, posLen, retrict,
					out changedText, out caretPos, out enteredTextUsed);

				// With the single & both operands are evaluated; the block runs only when there is
				// replacement text and the deletion changed something.
				if (textToReplace != null & enteredTextUsed)
				{
					int decPlace = 0;
					int decimalPos = FindDecimalPos(orginalText, false);
					IRegionalSettings rs = GetRegionalSettings();

					// When the decimal separator lies outside the selection (or is absent, giving
					// -1), the replacement is spliced in directly and normalized; for "123.45"
					// with "12" selected and "9" typed this gives "93.45", and the caret becomes 0
					// + 2 - (6 - 5) = 1.
					if (decimalPos < posToReplace || decimalPos > posToReplace + posLen)
					{
						int oldLen = orginalText.Length;
						bool isNoBadText = false;
						string systherString = orginalText.Remove(posToReplace, posLen);
						systherString = systherString.Insert(posToReplace, textToReplace);

						systherString = NormalizeText(systherString, -1, out isNoBadText);

						if (systherString != null)
						{
							changedText = systherString;
							// The caret is the end of the old selection moved back by how much
							// shorter the normalized text came out.
							caretPos = posToReplace + posLen - (oldLen - systherString.Length);
							return true;
						}
					}
					else
					{
						// The selection covers the separator, so the insert point is later shifted
						// by the regional decimal digit count for the kind.
						decPlace = MaskKind == MaskType.Currency ? rs.CurrencyDecimalDigits : rs.NumberDecimalDigits;
					}

					// Reads the value left after deletion to decide whether one more position is
					// added to the shift.
					MaskedValue aStruct = CreateState(changedText);
					decimal value = Convert.ToDecimal(aStruct.GetValue());

					// Values strictly between -1 and 1 add one to the shift.
					if (value < 1.0m && value > -1.0m)
					{
						decPlace++;
					}

					// Only when reformatting after deletion changed the length by something other
					// than the selection length is the insert point moved, clamped at 0.
					if (orginalText.Length - posLen != changedText.Length)
					{
						// A selection that ended before the separator is moved back by the length
						// lost; one starting before it, or in text without a separator, also
						// subtracts decPlace.
						if ((posToReplace + posLen - 1) < decimalPos && decimalPos != -1)
						{
							posToReplace = Math.Max(0, posToReplace + posLen - (orginalText.Length - changedText.Length));
						}
						else if ((posToReplace < decimalPos) || (decimalPos == -1))
						{
							posToReplace = Math.Max(0, posToReplace + posLen - (orginalText.Length - changedText.Length) - decPlace);
						}
					}
				}
			}
			else
			{
				// Simple date kinds always delete without normalizing the rest of the text.
				if (MaskKind == MaskType.SimpleDateTime
					|| MaskKind == MaskType.SimpleDate
					|| MaskKind == MaskType.SimpleTime)
					retrict = false;

				result = TryReplaceSimpleRange(orginalText, posToReplace, posLen, retrict,
					out changedText, out caretPos, out enteredTextUsed);
				// Date insertion continues from where deletion left the caret.
				posToReplace = caretPos;
			}
		}

		// re-insert what was selected and deleted
		if (result && inputLen > 0)
		{
			// When the deletion changed the text, the insert works on the changed text; otherwise
			// on the text as given.
			if (enteredTextUsed)
				orginalText = changedText;

			if (IsNumeric())
			{
				result = TryReplaceRange(orginalText, posToReplace, textToReplace,
					enteredTextUsed, out changedText, out caretPos,
					out replacedTextUsed);

				// If the digits could not be inserted, the untouched original text is inserted
				// instead and enteredTextUsed is cleared, so unless something else was used the
				// method ends up returning false.
				if (!replacedTextUsed)
				{
					bool fallbackUsed;
					result = TryReplaceRange(orginalText, posToReplace, originalText,
						enteredTextUsed, out changedText, out caretPos,
						out fallbackUsed);

					enteredTextUsed = false;
				}
			}
			else
			{
				// Date insertion walks field by field through TryReplaceDateRange.
				result = TryReplaceDateRange(orginalText, posToReplace, textToReplace,
					out changedText, out caretPos, out replacedTextUsed);
				if (!replacedTextUsed)
				{
					bool fallbackUsed;
					result = TryReplaceRange(orginalText, posToReplace, originalText,
						enteredTextUsed, out changedText, out caretPos,
						out fallbackUsed);
					enteredTextUsed = false;
				}
			}
		}
		// The single | evaluates both flags; false when a phase failed or neither phase used any
		// input.
		if (!result || !(enteredTextUsed | replacedTextUsed))
			return false;
		return true;
	}
	#endregion ChangeText

	#region Properties
	public virtual int IntegerDigits
	{
		get { return IntegerDigitCount; }
		set { IntegerDigitCount = value; }
	}
	public virtual int DecimalDigits
	{
		get { return DecimalDigitCount; }
		set { DecimalDigitCount = value; }
	}
	public virtual bool AllowBlankInput
	{
		get { return BlankAllowed; }
		set { BlankAllowed = value; }
	}
	public virtual int MinFractionWidth
	{
		get { return FractionMinWidth; }
		set { FractionMinWidth = value; }
	}
	public virtual int MaxFractionWidth
	{
		get { return FractionMaxWidth; }
		set { FractionMaxWidth = value; }
	}
	public virtual bool GroupingEnabled
	{
		get { return UseGroupSeparator; }
		set { UseGroupSeparator = value; }
	}
	public virtual bool ShowCurrencySymbol
	{
		get { return CurrencySymbolShown; }
		set { CurrencySymbolShown = value; }
	}
	public virtual bool IsCarryPending
	{
		get { return CarryPending; }
		set { CarryPending = value; }
	}
	public virtual bool UsePositiveSign
	{
		get { return PositiveSignAllowed; }
		set { PositiveSignAllowed = value; }
	}
	/// <summary>
	/// Reports whether numeric text carries the negative pattern; unlike TryParseSign this passes
	/// the currency symbol whatever CurrencySymbolShown says, and the match result itself is
	/// ignored.
	/// </summary>
	public bool IsNegative(string value)
	{
		bool isMinus = false;

		if (IsNumeric())
		{
			int start;
			int end;
			IRegionalSettings regSett = GetRegionalSettings();
			MaskedValue.TryMatchAffixes(value, regSett.NumberNegativePattern, regSett.CurrencyNegativePattern,
				regSett.CurrencyPositivePattern, regSett.NegativeSign, regSett.CurrencySymbol,
				CurrencySymbolShown, regSett.PercentNegativePattern, regSett.PercentPositivePattern,
				regSett.PercentSign, PositiveSignAllowed, out isMinus, out start, out end);
		}
		return isMinus;
	}
	/// <summary>
	/// False when a decimal, double or int minimum is zero or above; true when there is no minimum,
	/// the kind isn't numeric, or the minimum is of another type such as float.
	/// </summary>
	protected virtual bool AllowsNegativeMinimum
	{
		get
		{
			object obj = MinimumValue;

			if (obj != null && IsNumeric())
			{
				if ((typeof(decimal).IsInstanceOfType(obj) && ((decimal)obj >= decimal.Zero)) ||
					(typeof(double).IsInstanceOfType(obj) && ((double)obj >= 0.0)))
					return false;
				// Reached for non-negative int minimums and for any boxed type other than decimal
				// and double; only a non-negative int gives false here.
				return !typeof(int).IsInstanceOfType(obj) || (int)obj < 0;
			}
			return true;
		}
	}
	/// <summary>
	/// False when a decimal, double or int maximum is below zero; TryStepBoundary and
	/// TryInsertChar's sign handling rely on it.
	/// </summary>
	protected virtual bool MaximumAllowsPositive
	{
		get
		{
			object obj = MaximumValue;

			if (obj != null && IsNumeric())
			{
				if ((typeof(decimal).IsInstanceOfType(obj) && ((decimal)obj < decimal.Zero)) ||
					(typeof(double).IsInstanceOfType(obj) && ((double)obj < 0.0)))
					return false;
				return !typeof(int).IsInstanceOfType(obj) || !((int)obj < 0);
			}
			return true;
		}
	}
	public virtual bool AutoCompleteDate
	{
		get { return AutoFillDate; }
		set { AutoFillDate = value; }
	}
	#endregion

	#region FormatValueCore
	/// <summary>
	/// Turns a value into masked text: DBNull gives null, dates get calendar and era info,
	/// non-integer numbers are rounded to the regional digit count for their kind, and the value is
	/// loaded into a fresh MaskedValue and rendered with BuildText.
	/// </summary>
	public virtual string FormatValueCore(object originalValue)
	{
		if (originalValue == DBNull.Value)
			return null;

		MaskedValue parsedValue = new MaskedValue();
		// isModified comes from the base class and decides whether the MaskedValue may accept
		// values beyond the mask's digit limits.
		parsedValue.AllowOverflow = isModified;

		CalendarInfo range = null;

		if (HasDatePart())
			range = CreateEraInfo();

		if (IsNumeric() && MaskKind != MaskType.Integer)
		{
			// NaN and the infinities cannot be placed in digit fields, so they are returned as
			// their own ToString text in the current culture without the mask.
			if (originalValue is float)
			{
				if (float.IsNaN((float)originalValue))
					return float.NaN.ToString();
				if (float.IsPositiveInfinity((float)originalValue))
					return float.PositiveInfinity.ToString();
				if (float.IsNegativeInfinity((float)originalValue))
					return float.NegativeInfinity.ToString();
			}
			if (originalValue is double)
			{
				if (double.IsNaN((double)originalValue))
					return double.NaN.ToString();
				if (double.IsPositiveInfinity((double)originalValue))
					return double.PositiveInfinity.ToString();
				if (double.IsNegativeInfinity((double)originalValue))
					return double.NegativeInfinity.ToString();
			}

			IRegionalSettings rs = GetRegionalSettings();
			bool round = true;
			int digits = 0;

			// Picks the regional decimal digit count: currency digits for Currency, percent digits
			// for Percent and number digits for Float, Double and Decimal.
			switch (MaskKind)
			{
				case MaskType.Currency:
					digits = rs.CurrencyDecimalDigits;
					break;
				case MaskType.Float:
				case MaskType.Double:
				case MaskType.Decimal:
					digits = rs.NumberDecimalDigits;
					break;
				case MaskType.Percent:
					digits = rs.PercentDecimalDigits;
					break;
				default:
					round = false;
					break;
			}

			if (round)
			{
				// Rounding keeps the boxed type, so a float stays a float and a decimal stays a
				// decimal.
				if (originalValue is float)
					originalValue = (float)NumberRounding.RoundFloat((float)originalValue, digits);
				else if (originalValue is double)
					originalValue = NumberRounding.RoundDouble((double)originalValue, digits);
				else if (originalValue is decimal)
					originalValue = NumberRounding.RoundDecimal((decimal)originalValue, digits);
			}
		}

		// Values that don't fit the mask kind make the formatter return null instead of text.
		if (!parsedValue.TrySetValue(originalValue, MaskKind, range))
			return null;

		return BuildText(parsedValue);
	}
	#endregion FormatValueCore

	#region BuildText
	protected virtual string BuildText(MaskedValue parsedValue)
	{
		if (IsNumeric())
			return BuildNumericText(parsedValue);
		return BuildDateText(parsedValue);
	}
	#endregion

	#region BuildNumericText
	/// <summary>
	/// Renders a numeric MaskedValue: appends literal run j, then token k's text from FormatText,
	/// alternating until both arrays are used, and finally wraps the whole string in the sign and
	/// currency affixes.
	/// </summary>
	protected virtual string BuildNumericText(MaskedValue parsedValue)
	{
		bool isLiteral = false;
		int j = 0;
		int k = 0;
		StringBuilder stringBuilder = new StringBuilder();
		bool isFirstSepUsed = false;
		IRegionalSettings rs = GetRegionalSettings();
		// The group separator is used only when grouping is on, taken from the currency or number
		// settings to match the kind.
		string groupSep = UseGroupSeparator ?
			((MaskKind == MaskType.Currency) ? rs.CurrencyGroupSeparator : rs.NumberGroupSeparator)
			: null;
		string decSep = (MaskKind == MaskType.Currency) ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
		int groupSize = (MaskKind == MaskType.Currency) ? rs.CurrencyGroupSize : rs.NumberGroupSize;

		string csPercentSign = rs.PercentSign;

		// When the first characters of the group and decimal separators are the same, grouping is
		// dropped for non-integer kinds so the separator can't be taken for a group mark.
		if ((MaskKind != MaskType.Integer) && (groupSep != null) && (decSep != null) &&
			(groupSep.Length != 0) && (decSep.Length != 0) && (groupSep[0] == decSep[0]))
			groupSep = null;

		int cnt1 = FieldStarts.Length;
		int cnt2 = TokenCodes.Length;
		// MinDecimalsPart is saved once so the temporary change for tokens 26/27 can be undone
		// after each token.
		int savedPos = parsedValue.MinDecimalsPart;
		while ((j < cnt1) || (k < cnt2))
		{
			if (isLiteral)
			{
				if (k < cnt2)
				{
					int id = TokenCodes[k++];
					int width = GetTokenWidth(id);
					int maxLen = GetTokenMaxLength(id);

					// With no minimum fraction width, 26/27 are formatted with no forced decimals;
					// the saved value is restored right after.
					if ((id == 26 || id == 27) && MinFractionWidth == 0)
						parsedValue.MinDecimalsPart = 0;

					bool isMinus;
					string valStr = parsedValue.FormatText(id, width, maxLen,
						groupSep, decSep, groupSize, out isMinus, csPercentSign, BlankAllowed);

					// put back
					parsedValue.MinDecimalsPart = savedPos;

					// A token that can't be formatted ends the loop, leaving only the text built
					// so far.
					if (valStr == null)
						break;
					stringBuilder.Append(valStr);
					// Remembers whether any token reported a minus, which selects the negative
					// affix pattern applied after the loop.
					if (isMinus && !isFirstSepUsed)
						isFirstSepUsed = true;
				}
				isLiteral = false;
				continue;
			}
			if (j < cnt1)
			{
				int pos = FieldStarts[j];
				int num1 = FieldLengths[j++];
				if (num1 > 0)
					stringBuilder.Append(MaskText, pos, num1);
			}
			isLiteral = true;
		}
		ApplyNumberPattern(stringBuilder, isFirstSepUsed);
		return stringBuilder.ToString();
	}
	#endregion

	#region BuildDateText
	/// <summary>
	/// Renders a date MaskedValue the same way as BuildNumericText: literal run, then token text
	/// from GetDisplayText using regional names, separators and the era calendar, stopping at the
	/// first token that yields null.
	/// </summary>
	protected virtual string BuildDateText(MaskedValue parsedValue)
	{
		bool isLiteral = false;
		int j = 0;
		int k = 0;
		StringBuilder builder = new StringBuilder();
		string str;
		int cnt;
		int index;
		IRegionalSettings rs = GetRegionalSettings();

		string csDateSep = rs.DateSeparator;
		string csTimeSep = rs.TimeSeparator;
		int cntFormats = FieldStarts.Length;
		int cntLits = TokenCodes.Length;
		while ((j < cntFormats) || (k < cntLits))
		{
			if (isLiteral)
			{
				if (k < cntLits)
				{
					index = TokenCodes[k++];
					string[] namesArray = GetTokenNames(index, rs);
					str = parsedValue.GetDisplayText(index, namesArray, csDateSep, csTimeSep, rs, CustomEraCalendar);
					if (str == null)
						break;
					builder.Append(str);
				}
				isLiteral = false;
				continue;
			}
			if (j < cntFormats)
			{
				int pos = FieldStarts[j];
				cnt = FieldLengths[j++];
				if (cnt > 0)
					builder.Append(MaskText, pos, cnt);
			}
			isLiteral = true;
		}
		return builder.ToString();
	}
	#endregion

	#region Type checks
	/// <summary>
	/// True for the two kinds that ParseToken reads with Convert.ToDecimal instead of double.
	/// </summary>
	internal virtual bool IsDecimalType()
	{
		return ((MaskKind == MaskType.Decimal) || (MaskKind == MaskType.Currency));
	}
	public virtual bool IsNumeric()
	{
		return ((MaskKind == MaskType.Integer) ||
				(MaskKind == MaskType.Float) ||
				(MaskKind == MaskType.Double) ||
				(MaskKind == MaskType.Decimal) ||
				(MaskKind == MaskType.Currency) ||
				(MaskKind == MaskType.Percent));
	}
	/// <summary>
	/// Excludes the Simple kinds, so checks such as the minimum clamp in ParseValue don't apply to
	/// them.
	/// </summary>
	public virtual bool IsDateOrTime()
	{
		return ((MaskKind == MaskType.Date) ||
				(MaskKind == MaskType.DateTime) ||
				(MaskKind == MaskType.Time));
	}
	/// <summary>
	/// True only for Date and DateTime; only these get year seeding and era info in CreateState and
	/// FormatValueCore.
	/// </summary>
	public virtual bool HasDatePart()
	{
		return ((MaskKind == MaskType.Date) || (MaskKind == MaskType.DateTime));
	}
	public virtual bool HasTimePart()
	{
		return ((MaskKind == MaskType.Time) || (MaskKind == MaskType.DateTime));
	}
	#endregion

	#region GetFieldWidth
	/// <summary>
	/// Gives the fixed width of a token in text, or -1 when the width must be measured from the
	/// text with MeasureToken; separators take the length of their regional string and unknown ids
	/// 0.
	/// </summary>
	protected virtual int GetFieldWidth(int id)
	{
		int result = 0;
		switch (id)
		{
			case 1:		// yy
			case 4:		// MM
			case 8:		// dd
			case 15:	// hh
			case 17:	// HH
			case 19:	// mm
			case 21:	// ss
				result = 2;
				break;
			case 3:
			case 5:
			case 6:
			case 7:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 16:
			case 18:
			case 20:
			case 22:
			case 23:
				result = -1;
				break;
			case 2:		// yyyy
				result = 4;
				break;
			case 24:
			case 25:
			case 26:
			case 27:
			case 30:
				result = -1;
				break;
			case 28:
			case 29:
				// Fraction digits have a fixed width only when the minimum and maximum widths
				// match; for example min 2 and max 2 give 2, min 0 and max 2 give -1.
				result = FractionMinWidth == FractionMaxWidth ? FractionMaxWidth : -1;
				break;
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
				{
					string str = GetSeparatorText(id);
					result = str.Length;
					break;
				}
			case 47:
				result = 1;
				break;
			case 48:
				return 2;
			case 49:
				return 4;
			default:
				result = 0;
				break;
		}
		return result;
	}
	#endregion

	#region IsTextToken
	/// <summary>
	/// True for tokens whose text is a name matched against a list (month, day, era, AM/PM) rather
	/// than digits.
	/// </summary>
	protected virtual bool IsTextToken(int id)
	{
		switch (id)
		{
			case 5:		// MMM
			case 6:		// MMMM
			case 9:		// ddd
			case 10:	// dddd
			case 11:	// g
			case 12:	// gg
			case 13:	// gggg
			case 22:	// t
			case 23:	// tt
				return true;
		}
		return false;
	}
	#endregion

	#region GetTokenWidth
	/// <summary>
	/// Minimum width handed to FormatText: date tokens use their fixed width or 1, integer tokens
	/// 24 to 27 use 1, fraction tokens the maximum fraction width, and anything else 0.
	/// </summary>
	protected virtual int GetTokenWidth(int id)
	{
		if (!IsNumeric())
		{
			int width = GetFieldWidth(id);
			if (width != -1)
				return width;
			return 1;
		}
		if (id >= IntegerToken && id <= 27)
			return 1;
		if (id == 28 || id == 29)
			return FractionMaxWidth;
		return 0;
	}
	#endregion

	#region GetTokenMaxLength
	/// <summary>
	/// Maximum number of digits a token accepts while typing; name tokens give -1, and fraction
	/// tokens are capped by FractionMinWidth, not the maximum width.
	/// </summary>
	protected virtual int GetTokenMaxLength(int id)
	{
		int count = 0;
		if (IsTextToken(id))
			return -1;

		switch (id)
		{
			case 1:		// yy
			case 4:		// MM
			case 8:		// dd
			case 15:	// hh
			case 17:	// HH
			case 19:	// mm
			case 21:	// ss
				count = 2;
				break;
			case 3:		// M
			case 7:		// d
			case 14:	// h
			case 16:	// H
			case 18:	// m
			case 20:	// s
			case 30:
				count = 2;
				break;
			case 2:		// yyyy
				count = 4;
				break;
			case 24:
			case 25:
				count = IntegerDigitCount;
				break;
			case 26:
			case 27:
				count = DecimalDigitCount;
				break;
			case 28:
			case 29:
				count = FractionMinWidth;
				break;
			case 47:
				return 1;
			case 48:
				return 2;
			case 49:
				return 4;
			default:
				count = 0;
				break;
		}
		return count;
	}
	#endregion

	#region GetTokenNames
	/// <summary>
	/// Returns the regional name list for a name token (12 and 13 share the full era names) and
	/// null for every other id.
	/// </summary>
	protected virtual string[] GetTokenNames(int id, IRegionalSettings rs)
	{
		switch (id)
		{
			case 5:
			case 6:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 22:
			case 23:
				break;
			default:
				return null;
		}

		if (rs == null)
		{
			rs = GetRegionalSettings();
			if (rs == null)
				return null;
		}

		switch (id)
		{
			case 5:
				return rs.AbbreviatedMonthNames;
			case 9:
				return rs.AbbreviatedDayNames;
			case 6:
				return rs.MonthNames;
			case 10:
				return rs.DayNames;
			case 11:
				return GetEraAbbreviations();
			case 12:
			case 13:
				return GetEraNames();
			case 22:
			case 23:
				return GetAmPmDesignators();
		}
		return null;
	}

	/// <summary>
	/// Index 0 is the AM designator and 1 the PM designator, matching the 0/1 value ParseAmPm
	/// returns.
	/// </summary>
	protected virtual string[] GetAmPmDesignators()
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] desgNames = new string[2];
		desgNames[0] = rs.AMDesignator;
		desgNames[1] = rs.PMDesignator;
		return desgNames;
	}
	#endregion

	#region IsSameFieldGroup
	/// <summary>
	/// True when two tokens set the same date part (era, year, month in any form, day number, day
	/// name, 12-hour, 24-hour, minute, second, AM/PM); CreateState uses it to ignore duplicate
	/// fields.
	/// </summary>
	private bool IsSameFieldGroup(int id1, int id2)
	{
		switch (id1)
		{
			case 11:
			case 12:
			case 13:
				return (id2 == 11 || id2 == 12 || id2 == 13);
			case 1:
			case 2:
			case 30:
				return (id2 == 30 || id2 == 1 || id2 == 2);
			case 3:
			case 4:
			case 5:
			case 6:
				return (id2 == 3 || id2 == 4 || id2 == 5 || id2 == 6);
			case 7:
			case 8:
				return (id2 == 7 || id2 == 8);
			case 9:
			case 10:
				return (id2 == 9 || id2 == 10);
			case 14:
			case 15:
				return (id2 == 14 || id2 == 15);
			case 16:
			case 17:
				return (id2 == 16 || id2 == 17);
			case 18:
			case 19:
				return (id2 == 18 || id2 == 19);
			case 20:
			case 21:
				return (id2 == 20 || id2 == 21);
			case 22:
			case 23:
				return (id2 == 22 || id2 == 23);
		}
		return false;
	}
	#endregion

	#region CreateState
	/// <summary>
	/// Parses text with no field group skipped.
	/// </summary>
	protected virtual MaskedValue CreateState(string text)
	{
		return CreateState(text, -1, -1);
	}
	/// <summary>
	/// Parses text into a MaskedValue by walking the tokens. skipToken and skipStart make later
	/// fields of the same group as skipToken be ignored, except the one that starts at skipStart.
	/// Returns null when any field fails to parse.
	/// </summary>
	private MaskedValue CreateState(string text, int skipToken, int skipStart)
	{
		object value;
		int pos, id, count, lastPos, len, start, end;
		bool isMinus;
		bool isNegative = false;
		MaskedValue info = new MaskedValue();
		info.MaskKind = MaskKind;
		int fractionLen;

		// Seeds the year from InitialValue, or else from the minimum, so text with no year field
		// still forms a date.
		if (HasDatePart())
		{
			if (InitialValue != null && InitialValue is DateTime)
				info.YearPart = ((DateTime)InitialValue).Year;
			else if (MinimumValue != null && MinimumValue is DateTime)
				info.YearPart = ((DateTime)MinValue).Year;

			IRegionalSettings rs = GetRegionalSettings();
			// For DateTime masks on a Japanese calendar, year and era are taken as that calendar
			// sees OriginalValue (or InitialValue), so an era-relative year typed later is placed
			// in the right era.
			if (MaskKind == MaskType.DateTime && rs.Calendar is JapaneseCalendar)
			{
				Calendar calendar = rs.Calendar is JapaneseCalendar && CustomEraCalendar != null ? CustomEraCalendar : rs.Calendar;
				if (OriginalValue is DateTime)
				{
					info.YearPart = calendar.GetYear((DateTime)OriginalValue);
					info.EraPart = calendar.GetEra((DateTime)OriginalValue);
				}
				else if (InitialValue is DateTime)
				{
					info.YearPart = calendar.GetYear((DateTime)InitialValue);
					info.EraPart = calendar.GetEra((DateTime)InitialValue);
				}
			}
			info.CalendarSetting = CreateEraInfo();
			if (MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleTime)
				info.YearPart = -1;
		}

		// Parsing starts after the leading literal run.
		pos = FieldLengths[0];
		// Sign affixes are stripped first so character positions line up with FindToken's walk;
		// the sign is applied again after the loop.
		if (IsNumeric() && IsNegativeFormatted(text, out isNegative))
			text = NormalizeSign(text, isNegative);

		len = text != null ? text.Length : 0;
		id = 0;
		lastPos = -1;
		// Stops at an invalid token, at the end of text, or when FindToken gives no progress,
		// which keeps the loop from repeating the same position.
		while (pos < len && id != -2 && pos > lastPos)
		{
			lastPos = pos;
			id = FindToken(pos, out start, out end, text, len, false);
			// Text made only of the decimal separator is read as fraction 0, so "." has a value
			// instead of failing.
			if (id == 42 && len == 1)
				info.SetField(28, ParseToken(28, "0", start, 1, true, out isMinus, out fractionLen));

			// Only date masks skip: a later field in the same group as skipToken is ignored unless
			// it starts at skipStart.
			bool skip = !IsNumeric() && skipToken != -1 && IsSameFieldGroup(id, skipToken) && !(start == skipStart);
			if (id >= 1 && id <= 30 || (id == ExtDigit1Token || id == ExtDigit2Token || id == ExtDigit4Token))
			{
				if (id != 42 && !skip)
				{
					// A fraction field counts only the run of digits from its start, so characters
					// that follow it in the text are not passed to ParseToken.
					if (id == 28 || id == 29)
						count = CountLeadingDigits(text, start);
					else
						count = end - start + 1;

					value = ParseToken(id, text, start, count, true, out isMinus, out fractionLen);
					// One unparseable field voids the whole state; callers treat a null state as
					// invalid text.
					if (value == null)
					{
						info = null;
						break;
					}
					if (id == 11 || id == 12 || id == 13)
					{
						if (info.CalendarSetting == null)
							info.CalendarSetting = CreateEraInfo();
					}
					info.SetField(id, value);
					// A field that reports a minus flips the sign only while the state isn't
					// already negative, so two minus fields don't cancel out.
					if (isMinus && info.SignFlag != 1)
						info.ToggleSign();
					// Keeps how many fraction digits were typed; for "1.50" the fraction "50" sets
					// MinDecimalsPart to 2, so the trailing zero survives formatting.
					if (fractionLen != -1)
						info.MinDecimalsPart = fractionLen;
				}
			}
			pos = end + 1;
		}
		if (isNegative && info != null && info.SignFlag != 1)
			info.ToggleSign();

		if (MaskKind == MaskType.Date || MaskKind == MaskType.DateTime)
		{
			// With AutoFillDate, text that has both month and year gets day 1.
			if (AutoFillDate && info != null && info.MonthPart != -1 && info.YearPart != -1)
				info.DayPart = 1;
		}
		return info;
	}
	#endregion

	#region FindToken
	/// <summary>
	/// Maps a position to the token covering it by walking the mask from the start, adding each
	/// literal run length and each token width (measured from the text when GetFieldWidth gives -1)
	/// until the walk passes pos. s and e receive that section's bounds. For numbers, positions
	/// inside the sign affixes report -4 and the walk runs between them. For example, with tokens
	/// 7, 43 and 3, empty literal runs and text "5/3", position 2 returns 3 with s = e = 2.
	/// </summary>
	protected virtual int FindToken(int pos, out int s, out int e, string input, int cnt, bool restrict)
	{
		s = -1;
		e = -1;
		// Positions before the text or past its end are invalid; pos equal to the length is
		// allowed so the caret at the end maps to a field.
		if (pos < 0 || pos > cnt)
			return -2;

		int literalIndex;
		int tokenIndex = 0;
		bool afterToken = false;
		int cur = 0;
		int sectionStart = 0;
		int id = 0;
		bool more = true;
		int measured = -1;
		int lead = 0;
		int trail = 0;

		if (IsNumeric() && TryGetDigitBounds(input, out lead, out trail))
		{
			// A position in the leading or trailing affix is a literal of one character; otherwise
			// the walk starts after the leading affix and stops before the trailing one.
			if (pos < lead || pos >= cnt - trail)
			{
				s = pos;
				e = pos;
				return -4;
			}

			cur = lead;
			cnt -= trail;
		}

		int literalCount = FieldLengths.Length;
		// A non-empty leading literal run is counted first, so a position inside it reports -4.
		if (literalCount > 0 && FieldLengths[0] > 0)
		{
			cur += FieldLengths[0];
			id = -4;
		}

		literalIndex = 1;
		int tokenCount = TokenCodes.Length;
		// The single & evaluates both operands; the loop runs while the walk hasn't passed pos and
		// the mask isn't used up.
		while (cur <= pos & more)
		{
			measured = -1;
			sectionStart = cur;
			if (afterToken)
			{
				if (literalIndex < literalCount)
				{
					id = -4;
					cur += FieldLengths[literalIndex++];
					afterToken = false;
				}
				else
				{
					more = false;
				}
			}
			else if (tokenIndex < tokenCount)
			{
				id = TokenCodes[tokenIndex++];
				int width = GetFieldWidth(id);
				if (width == -1)
				{
					// Variable-width tokens take their width from the text; an empty field at the
					// end of text counts as one character so the caret there maps to it.
					width = measured = MeasureToken(id, input, cur);

					if (width == 0 && cur == cnt)
						width = 1;
					else if (restrict && cur + width == pos)
						width++;
				}
				cur += width;
				afterToken = true;
			}
			else
			{
				more = false;
			}
		}

		// Invalid when the walk fell short of pos, or ended with every token and literal run used.
		if (cur < pos || (!more && tokenIndex == tokenCount && literalIndex == literalCount))
			return -2;

		s = sectionStart;
		// Measured sections end where their text ends; fixed ones end one before the running
		// position.
		if (measured != -1)
			e = sectionStart + measured - 1;
		else
			e = cur > 0 ? cur - 1 : 0;

		// The end is clamped to the last character of the text.
		if (e >= cnt)
			e = cnt > 0 ? cnt - 1 : 0;

		// When the section is an era field and the character at pos is a digit, the token that
		// follows the era in TokenCodes is reported from pos with its fixed width, so digits typed
		// there go to that next field.
		if (id == 11 || id == 12 || id == 13)
		{
			if (pos > (s + e) && cnt > 0 && pos < input.Length && Char.IsNumber(input, pos))
			{
				id = TokenCodes[tokenIndex];
				s = pos;
				e = s + GetFieldWidth(id) - 1;
			}
		}

		return id;
	}
	#endregion

	#region MeasureToken
	/// <summary>
	/// Counts how many characters of input from pos a variable-width token takes: one or two digits
	/// for short numeric fields, the matched name length for name tokens, and SkipNumericChars for
	/// numeric parts; 0 means no match or pos at or past the end.
	/// </summary>
	protected virtual int MeasureToken(int id, string input, int pos)
	{
		int count = 0;
		string tmpIput = null;
		int explen = -1;
		bool digitEntry = false;

		if (input == null || input.Length <= pos)
			return 0;

		// Date masks measure on the text from pos; numeric kinds leave the substring unset and use
		// input directly.
		if (!IsNumeric())
			tmpIput = ((pos == 0) ? input : input.Substring(pos));

		switch (id)
		{
			case 3:		// M
			case 7:		// d
			case 14:	// h
			case 16:	// H
			case 18:	// m
			case 20:	// s
			case 30:
				// Takes up to two digits, so "12/5" measured at 0 gives 2 and "5/12" gives 1.
				if (Char.IsDigit(tmpIput[0]))
				{
					count = 1;
					if (tmpIput.Length > 1 && Char.IsDigit(tmpIput[1]))
					{
						count = 2;
					}
				}
				digitEntry = true;
				break;
			case 5:		// MMM
				// Name parsers return -1 on no match and the matched name's full length in count.
				explen = ParseAbbrevMonth(tmpIput, out count);
				break;
			case 9:		// ddd
				explen = ParseAbbrevDay(tmpIput, out count);
				break;
			case 10:	// dddd
				explen = ParseDayName(tmpIput, out count);
				break;
			case 6:		// MMMM
				explen = ParseMonthName(tmpIput, out count);
				break;
			case 22:	// t
			case 23:	// tt
				explen = ParseAmPm(tmpIput, out count);
				break;
			case 11:	// g
				explen = ParseAbbrevEra(tmpIput, out count);
				break;
			case 12:	// gg
			case 13:	// gggg
				explen = ParseEraName(tmpIput, out count);
				break;
			case 24:
			case 25:
			case 26:
			case 27:
			case 28:
			case 29:
				{
					digitEntry = true;
					// Numeric parts are scanned in place, stopping at the decimal separator or
					// after their maximum digit count.
					int inputLen = input.Length;
					int maxLen = GetTokenMaxLength(id);
					SkipNumericChars(id, pos, maxLen, inputLen, input, inputLen, out count, true);
					break;
				}
			case 47:
			case 48:
			case 49:
				if (Char.IsDigit(tmpIput[0]))
				{
					// Token 47 measures one or two digits, while 48 and 49 claim 2 and 4
					// characters as soon as the first is a digit.
					if (id == ExtDigit1Token)
					{
						// peek ahead for a 2nd Digit
						count = 1;
						if (tmpIput.Length > 1 && Char.IsDigit(tmpIput[1]))
						{
							count = 2;
						}
					}
					else if (id == ExtDigit2Token)
					{
						count = 2;
					}
					else
					{
						count = 4;
					}
					digitEntry = true;
				}
				else if (tmpIput[0] == '元')
				{
					count = 1;
					explen = 1;
				}
				break;
			default:
				return 0;
		}
		// A failed name match forces 0 even if the parser set a length.
		if (!digitEntry && explen == -1)
			count = 0;

		return count;
	}
	#endregion

	#region ParseToken
	/// <summary>
	/// Turns the text of one field into its value: int for date parts and years, int, decimal or
	/// double for numeric parts, and a 1-based index for names; returns null when the text doesn't
	/// parse, and sets isMinus and fractionLen for numeric parts.
	/// </summary>
	protected virtual object ParseToken(int id, string input, int pos, int len, bool extract,
		out bool isMinus, out int fractionLen)
	{
		string str;
		int index;
		int count = 0;
		object result = null;
		int digitPos = 0;
		IRegionalSettings rs = GetRegionalSettings();
		// On a Japanese regional calendar the custom era calendar is used when one exists.
		Calendar calendar = rs.Calendar is JapaneseCalendar && CustomEraCalendar != null ? CustomEraCalendar : rs.Calendar;
		isMinus = false;
		fractionLen = -1;

		if (len == 0)
			return null;

		// With extract, integer parts keep only their digits and the decimal separator (as '.')
		// through ExtractDigits.
		if (extract && (id == IntegerToken || id == 26))
			str = ExtractDigits(input, pos, ref len, ref digitPos);
		else
			str = pos != 0 || input.Length != len ? input.Substring(pos, len) : input;

		switch (id)
		{
			case 2:
			case 3:
			case 4:
			case 7:
			case 8:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
				// A four-digit year token given fewer than four characters is expanded with
				// TwoDigitYearMax: with 1234 the century is 1200 and the limit 34, so "30" gives
				// 1230 and "40" gives 1140.
				if (str.Length < 4 && id == 2)
				{
					try
					{
						count = Int32.Parse(str);
					}
					catch (FormatException)
					{
						break;
					}
					int twoDigitYearMax = rs.TwoDigitYearMax;
					int century = twoDigitYearMax / 100 * 100;
					int limit = twoDigitYearMax % 100;
					result = count + century - (count > limit ? 100 : 0);
				}
				else
				{
					try
					{
						result = Int32.Parse(str);
					}
					catch (FormatException)
					{
					}
				}
				break;
			// Short years go through the calendar's ToFourDigitYear; when the regional
			// TwoDigitYearMax differs, a clone of the calendar is changed so the shared calendar
			// keeps its own setting.
			case 1:
			case 30:
				try
				{
					count = Int32.Parse(str);
				}
				catch (FormatException)
				{
					break;
				}
				try
				{
					if (rs.TwoDigitYearMax != calendar.TwoDigitYearMax)
					{
						Calendar copy = (Calendar)calendar.Clone();
						copy.TwoDigitYearMax = rs.TwoDigitYearMax;
						result = copy.ToFourDigitYear(count);
					}
					else
						result = calendar.ToFourDigitYear(count);
				}
				catch (ArgumentOutOfRangeException)
				{
					try
					{
						result = calendar.GetYear(new DateTime(rs.CurrentYear, 1, 1));
					}
					catch (Exception)
					{
						result = rs.CurrentYear;
					}
				}
				break;
			// Integer parts that overflow int are retried once without their last character.
			case 24:
			case 25:
				try
				{
					result = Int32.Parse(str);
				}
				catch (OverflowException)
				{
					result = Int32.Parse(str.Remove(str.Length - 1, 1));
				}
				catch (FormatException)
				{
				}
				// A lone "-" parses as 0 so the sign can be typed before any digit.
				isMinus = (str[0] == '-');
				if (isMinus && (result == null) && (str.Length == 1))
					result = 0;
				break;
			case 26:
			case 27:
				// Decimal and Currency read the integer part with Convert.ToDecimal in the current
				// culture; the other kinds use double.TryParse with NumberStyles.Any.
				if (IsDecimalType())
				{
					try
					{
						result = Convert.ToDecimal(str);
					}
					catch
					{
						return null;
					}
					isMinus = (str[0] == '-');
					if (isMinus && (result == null) && (str.Length == 1))
						result = 0d;
				}
				else
				{
					double thevar;
					if (!double.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out thevar))
					{
						return null;
					}
					result = thevar;
					isMinus = (str[0] == '-');
					if (isMinus && (result == null) && (str.Length == 1))
						result = 0d;
				}
				break;
			// Fraction digits are read by prefixing "0" and the decimal separator, with invariant
			// separators used when the regional ones are null.
			case 28:
			case 29:
				{
					string decSep = MaskKind == MaskType.Currency ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
					if (decSep == null)
					{
						decSep = MaskKind == MaskType.Currency ? NumberFormatInfo.InvariantInfo.CurrencyDecimalSeparator : NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;
						if (decSep == null)
							decSep = ".";
					}
					string groupSep = MaskKind == MaskType.Currency ? rs.CurrencyGroupSeparator : rs.NumberGroupSeparator;
					if (groupSep == null)
						groupSep = MaskKind == MaskType.Currency ? NumberFormatInfo.InvariantInfo.CurrencyGroupSeparator : NumberFormatInfo.InvariantInfo.NumberGroupSeparator;
					// fractionLen is the typed digit count, taken before the prefix is added.
					fractionLen = str.Length;
					str = "0" + decSep + str;
					if (IsDecimalType())
					{
						try
						{
							NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
							nfi.NumberGroupSeparator = groupSep;
							nfi.NumberDecimalSeparator = decSep;
							// If group and decimal separators are equal, the decimal separator is
							// replaced with "*" in both the format and the string so the parser
							// can't read it as grouping.
							if (nfi.NumberGroupSeparator == nfi.NumberDecimalSeparator && str.Length > 0)
							{
								int stindex = -1;
								nfi.NumberDecimalSeparator = "*";
								stindex = str.LastIndexOf(decSep);
								if (stindex > -1)
								{
									str = str.Remove(stindex, decSep.Length);
									str = str.Insert(stindex, nfi.NumberDecimalSeparator);
								}
							}
							// Trailing zeros are trimmed before Convert.ToDecimal; "0.50" becomes
							// "0.5" and gives 0.5m while fractionLen stays 2.
							int trimmedLen = str.Length;
							while (trimmedLen > 1 && str[trimmedLen - 1] == '0')
								trimmedLen--;
							if (trimmedLen < str.Length)
								str = str.Substring(0, trimmedLen);
							result = Convert.ToDecimal(str, nfi);
						}
						catch
						{
							fractionLen = -1;
							return null;
						}
					}
					else
					{
						double dblValue;
						NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
						nfi.NumberGroupSeparator = groupSep;
						nfi.NumberDecimalSeparator = decSep;
						if (nfi.NumberGroupSeparator == nfi.NumberDecimalSeparator && str.Length > 0)
						{
							int stindex = -1;
							nfi.NumberDecimalSeparator = "*";
							stindex = str.LastIndexOf(decSep);
							if (stindex > -1)
							{
								str = str.Remove(stindex, decSep.Length);
								str = str.Insert(stindex, nfi.NumberDecimalSeparator);
							}
						}
						if (!double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, nfi, out dblValue))
						{
							fractionLen = -1;
							return null;
						}
						result = dblValue;
					}
					break;
				}
			// Name parsers return a 1-based index; 0 or -1 leaves the result null so the field
			// fails.
			case 5:					// 3ltr  month name
				index = ParseAbbrevMonth(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 9:					// 3ltr day name
				index = ParseAbbrevDay(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 6:					// Long month name
				index = ParseMonthName(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 10:				// Long day name
				index = ParseDayName(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 22:				// t
			case 23:				// tt
				index = ParseAmPm(str, out digitPos);
				// AM/PM yield 0 or 1, so any index from 0 up is accepted.
				if (index > -1)
					result = index;
				break;
			case 11:				// 1ltr Era name
				index = ParseAbbrevEra(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 12:				// 2ltr Era name
			case 13:				// Long Era name
				index = ParseEraName(str, out digitPos);
				if (index > 0)
					result = index;
				break;
			case 47:
			case 48:
			case 49:
				// Token 49 expands fewer than four characters with the TwoDigitYearMax window like
				// the four-digit year; longer text is parsed as is.
				if (id == ExtDigit4Token)
				{
					if (str.Length < 4)
					{
						try
						{
							if (str == "元")
								count = 1;
							else
								count = Int32.Parse(str);
						}
						catch (FormatException)
						{
							break;
						}
						int twoDigitYearMax = rs.TwoDigitYearMax;
						int century = twoDigitYearMax / 100 * 100;
						int limit = twoDigitYearMax % 100;
						result = count + century - (count > limit ? 100 : 0);
					}
					else
					{
						try
						{
							if (str == "元")
								count = 1;
							else
								result = Int32.Parse(str);
						}
						catch (FormatException)
						{
						}
					}
				}
				else
				{
					// Tokens 47 and 48 go through the calendar's ToFourDigitYear with the same
					// fallbacks as the short year token.
					try
					{
						if (str == "元")
							count = 1;
						else
							count = Int32.Parse(str);
					}
					catch (FormatException)
					{
						break;
					}
					try
					{
						if (rs.TwoDigitYearMax != calendar.TwoDigitYearMax)
						{
							Calendar copy = (Calendar)calendar.Clone();
							copy.TwoDigitYearMax = rs.TwoDigitYearMax;
							result = copy.ToFourDigitYear(count);
						}
						else
							result = calendar.ToFourDigitYear(count);
					}
					catch (ArgumentOutOfRangeException)
					{
						try
						{
							result = calendar.GetYear(new DateTime(rs.CurrentYear, 1, 1));
						}
						catch (Exception)
						{
							result = rs.CurrentYear;
						}
					}
				}
				break;
			default:
				return null;
		}
		return result;
	}
	#endregion

	#region ExtractDigits
	/// <summary>
	/// Copies only digits and the first decimal separator (written as '.') from input, starting at
	/// index for count characters (the whole text when count is 0 or less), and maps selIndex from
	/// a position in input to the matching position in the result; "1,234.5" with selIndex 3 gives
	/// "1234.5" and selIndex 2.
	/// </summary>
	protected virtual string ExtractDigits(string input, int index, ref int count, ref int selIndex)
	{
		string decSep = null;
		int decLen = 0;
		int retLen;
		char ch;
		char current;
		bool isNegative;
		bool afterDecimal;
		bool copy;
		StringBuilder stringBuilder;
		int num1;

		IRegionalSettings rs = GetRegionalSettings();

		if (input == null || input.Length == 0)
			return input;

		// Sign affixes are stripped first, and index and selIndex are shifted to match the shorter
		// text.
		if (IsNegativeFormatted(input, out isNegative))
		{
			int dum = 0;
			input = NormalizeSign(input, isNegative);
			AdjustBounds(input.Length, ref index, ref dum, isNegative);
			AdjustBounds(input.Length, ref selIndex, ref dum, isNegative);
		}

		if (count > 0)
			retLen = count + index;
		else
			retLen = input.Length;

		stringBuilder = new StringBuilder();

		if (MaskKind != MaskType.Integer)
		{
			decSep = (MaskKind == MaskType.Currency) ? rs.CurrencyDecimalSeparator
													: rs.DecimalSeparator;
			decLen = (decSep != null) ? decSep.Length : 0;
		}

		num1 = -1;
		ch = ' ';
		copy = false;
		afterDecimal = false;

		int num2 = 0;
		int num3 = index;

		while (num3 < retLen)
		{
			int num5 = num3;

			// Reading past the end of input marks the caret as being at the end of the range.
			if (num3 >= input.Length)
			{
				selIndex = retLen;
				num1 = -1;
				current = '\0';
			}
			else
				current = input[num3];

			// Only the first decimal separator counts; a multi-character separator must match in
			// full, ignoring case.
			if (!afterDecimal && decLen > 0 && current == decSep[0])
			{
				if (decLen > 1)
				{
					if (num3 + decLen <= retLen &&
						string.Compare(input.Substring(num3, decLen), decSep, true, CultureInfo.InvariantCulture) == 0)
					{
						afterDecimal = true;
					}
				}
				else
				{
					afterDecimal = true;
				}
				if (afterDecimal)
				{
					ch = '.';
					copy = true;
					num3 = num3 + decLen;
				}
			}
			else if (char.IsDigit(current))
			{
				ch = current;
				copy = true;
			}
			if (copy)
			{
				// The first copied character at or after the original caret fixes the caret's
				// place in the result.
				if (num1 == -1 && selIndex != -1 && selIndex <= num5)
					num1 = num2;
				stringBuilder.Append(ch);
				num2++;

				copy = false;
			}
			if (num3 == num5)
			{
				num3++;
			}
		}

		// If the caret never met a copied character it goes to the end when it was at or past the
		// range end, else to 0.
		selIndex = num1 != -1 ? num1 : selIndex >= retLen ? stringBuilder.Length : 0;
		return stringBuilder.ToString();
	}
	#endregion

	#region SkipNumericChars
	/// <summary>
	/// Scans numeric text from pos and returns where the numeric part ends, setting count to the
	/// characters passed: group separators and one leading negative sign are skipped, only digits
	/// count toward maxDigits, other characters are passed over one by one, and the scan stops at
	/// the decimal separator.
	/// </summary>
	protected virtual int SkipNumericChars(int id, int pos, int maxDigits, int limit, string input, int len,
		out int count, bool ignoreLimit)
	{
		int groupLen = 0;
		int negLen = 0;
		int decLen = 0;
		string groupSep = null;
		string negSign = null;
		string decSep = null;
		bool more;
		int index, start, digits;
		char ch;
		bool handled;
		bool signSeen = false;

		count = 0;
		if (input == null || len < pos + 1)
			return pos;

		// Separator tokens take their fixed width without scanning.
		if (IsLiteralToken(id))
		{
			count = GetFieldWidth(id);
			return pos + count;
		}

		// Only tokens 24 and 26 know separators and signs; other tokens count digits only.
		if (id == 26 || id == IntegerToken)
		{
			IRegionalSettings rs = GetRegionalSettings();
			negSign = rs.NegativeSign;
			if (MaskKind != MaskType.Integer)
				decSep = MaskKind == MaskType.Currency ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
			if (UseGroupSeparator)
			{
				groupSep = MaskKind == MaskType.Currency ? rs.CurrencyGroupSeparator : rs.NumberGroupSeparator;
				if (groupSep != null && groupSep.Length != 0 && groupSep[0] != 0)
				{
					// When group and decimal separators share a first character, non-integer kinds
					// drop grouping and Integer drops the decimal separator.
					if (decSep != null && decSep[0] != 0 && groupSep[0] == decSep[0])
					{
						if (MaskKind != MaskType.Integer)
							groupSep = null;
						else
							decSep = null;
					}
					if (groupSep != null)
						groupLen = groupSep.Length;
				}
			}
			if (negSign != null)
				negLen = negSign.Length;
			if (decSep != null)
				decLen = decSep.Length;
		}

		more = true;
		digits = 0;
		index = pos;
		while ((index < len && digits < maxDigits) & more && (ignoreLimit || index <= limit))
		{
			handled = false;
			start = index;
			ch = input[index];
			if (groupLen > 0 && ch == groupSep[0])
			{
				if (groupLen == 1 || index + groupLen <= len &&
					string.Compare(groupSep, input.Substring(index, groupLen), true, CultureInfo.InvariantCulture) == 0)
				{
					handled = true;
					index += groupLen;
				}
			}
			if (!handled && !signSeen && digits == 0 && negLen > 0 && ch == negSign[0])
			{
				if (negLen == 1 || index + negLen <= len &&
					string.Compare(negSign, input.Substring(index, negLen), true, CultureInfo.InvariantCulture) == 0)
				{
					handled = true;
					signSeen = true;
					index += negLen;
				}
			}
			if (!handled && char.IsDigit(ch))
			{
				digits++;
				handled = true;
			}
			if (!handled && decLen > 0 && ch == decSep[0])
			{
				if (decLen == 1 || index + decLen <= len &&
					string.Compare(decSep, input.Substring(index, decLen), true, CultureInfo.InvariantCulture) == 0)
				{
					more = false;
				}
			}
			// Any character not consumed by a separator or sign branch advances the index by one.
			if (more && start == index)
				index++;
		}
		count = index - pos;
		return index;
	}
	#endregion

	#region TryInsertToken
	/// <summary>
	/// Applies one typed character to a date field through DateFieldEditor and returns 0 to reject,
	/// 1 when text was changed or 2 to move on to the next field; on 1, text and caretPos are
	/// updated and isComplete reports whether the field is now full.
	/// </summary>
	protected virtual int TryInsertToken(char editChar, int pos, ref string text, out int caretPos,
		int id, int start, int end, out bool isComplete)
	{
		string current = null;
		DateFieldEditor editor = new DateFieldEditor();
		int result = 0;
		int offset;
		int textLen = 0;
		int length;
		IRegionalSettings rs = GetRegionalSettings();
		int matchIndex = 0;
		bool isSimple = MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime;

		caretPos = 0;
		isComplete = false;
		if (text != null)
			textLen = text.Length;

		if (id == -4 || IsLiteralToken(id))
			return 0;

		// An empty field starts from its default placeholder, such as "00", or from an empty
		// string for variable-width fields.
		if (start > end)
		{
			length = 0;
			if (GetFieldWidth(id) != -1)
				current = GetDefaultToken(id);
			else
				current = "";
		}
		else
		{
			length = (end < textLen ? end + 1 : textLen) - start;
			current = text.Substring(start, length);
		}

		// The editor works on the field text alone, so the caret is given relative to the field
		// start.
		offset = pos - start;
		editor.InputChar = editChar;
		editor.CurrentText = current;
		editor.CaretPosition = offset;

		switch (id)
		{
			case 30:
				result = editor.TryEnterDigitAt(2);
				break;
			case 1:
			case 2:
			case 48:
			case 49:
				result = editor.TryEnterDigitAt(GetFieldWidth(id));
				break;
			case 14:
				result = editor.TryEnterDay(false);
				break;
			case 3:
			case 4:
				{
					Calendar calendar = rs != null ? rs.Calendar : null;
					bool isHebrew = calendar != null && typeof(HebrewCalendar).IsInstanceOfType(calendar);
					// For month tokens 3 and 4 the editor is told whether the regional calendar is
					// Hebrew; token 3 also receives the pending zero flag.
					if (id == 3)
					{
						editor.ZeroEntered = CarryPending;
						result = editor.TryEnterDay(isHebrew);
						break;
					}
					result = editor.TryEnterMonth(isHebrew);
					break;
				}
			case 15:
				result = editor.TryEnterMonth(false);
				break;
			case 7:
				editor.ZeroEntered = CarryPending;
				result = editor.TryEnterDaySecondDigit();
				break;
			case 8:
				result = editor.TryEnterDayFirstDigit();
				break;
			case 9:
				result = editor.TryMatchListItem(rs.AbbreviatedDayNames, out matchIndex);
				break;
			case 10:
				result = editor.TryMatchListItem(rs.DayNames, out matchIndex);
				break;
			case 16:
				result = editor.TryEnterHourSecondDigit();
				break;
			case 17:
				result = editor.TryEnterHourFirstDigit();
				break;
			case 18:
			case 20:
				result = editor.TryEnterMinuteSecondDigit();
				break;
			case 19:
			case 21:
				result = editor.TryEnterMinuteFirstDigit();
				break;
			case 5:
				result = editor.TryMatchListItem(rs.AbbreviatedMonthNames, out matchIndex);
				break;
			case 6:
				result = editor.TryMatchListItem(rs.MonthNames, out matchIndex);
				break;
			case 22:
			case 23:
				result = editor.TryMatchPair(rs.AMDesignator, rs.PMDesignator);
				break;
			case 11:
				result = editor.TryMatchListItem(GetEraAbbreviations(), out matchIndex);
				// A digit that matches no era name moves on to the next field instead of being
				// rejected.
				if (result == 0 && char.IsDigit(editChar))
					result = 2;
				break;
			case 12:
			case 13:
				result = editor.TryMatchListItem(GetEraNames(), out matchIndex);
				if (result == 0 && char.IsDigit(editChar))
					result = 2;
				break;
			default:
				result = 0;
				break;
		}

		// The flag is set only when the editor saw a zero and none was pending, so one pending
		// zero never carries over to a second key.
		if (editor.ZeroEntered && !CarryPending)
			CarryPending = true;
		else
			CarryPending = false;

		if (result == 2 || result == 0)
			return result;

		// A matched day-of-week or era name rebuilds the whole text through TrySetMonth or
		// TrySetEra; Simple kinds skip this and splice the text.
		if (id == 9 || id == 10)
		{
			if (!isSimple && matchIndex != -1)
				return TrySetMonth(ref text, id, editor.NextCaretPosition, matchIndex, out caretPos) ? 1 : 0;
		}

		if (id == 11 || id == 12 || id == 13)
		{
			if (!isSimple && matchIndex != -1)
				return TrySetEra(ref text, id, editor.NextCaretPosition, matchIndex, out caretPos) ? 1 : 0;
		}

		if (result == 1)
		{
			// The editor's text replaces the old field text, or is appended when the field begins
			// at the end.
			StringBuilder stringBuilder = new StringBuilder(text);
			if (length > 0)
				stringBuilder.Remove(start, length);
			if (start < stringBuilder.Length)
				stringBuilder.Insert(start, editor.ResultText);
			else
				stringBuilder.Append(editor.ResultText);

			// Simple kinds don't use the field text: the raw character is inserted at pos and the
			// caret moves one place.
			if (isSimple)
			{
				text = string.Concat(text.Substring(0, pos), editChar.ToString(), text.Substring(pos, text.Length - pos));
				caretPos = pos + 1;
			}
			else
			{
				text = stringBuilder.ToString();
				caretPos = editor.NextCaretPosition + start;
			}
			isComplete = editor.IsComplete;
		}
		return result;
	}

	/// <summary>
	/// Sets the parsed state's day-of-week; when day, month and year are all known, SetDayOfWeek
	/// may move the date within the bounds and can fail. The text is rebuilt and the caret placed
	/// at offset inside the rebuilt token, or at the next input position.
	/// </summary>
	protected virtual bool TrySetMonth(ref string text, int id, int offset, int value, out int caretPos)
	{
		caretPos = -1;
		int start, end;
		MaskedValue state = CreateState(text);
		if (state == null)
			return false;

		if (state.DayOfWeekPart != value && state.DayPart != -1 && state.MonthPart != -1 && state.YearPart != -1)
		{
			if (!state.SetDayOfWeek(value, MinValue, MaxValue))
				return false;
		}
		else
		{
			state.DayOfWeekPart = value;
		}

		text = BuildText(state);
		if (!TryFindToken(text, id, out start, out end))
			return false;

		caretPos = offset + start;
		if (!IsInputAllowedAtPos(text, caretPos))
		{
			int next = GetNextInputPos(text, caretPos, 1);
			if (next > -1)
				caretPos = next;
			else if (caretPos > text.Length)
				caretPos = text.Length;
		}
		return true;
	}

	/// <summary>
	/// Same as TrySetMonth for the era: with a known year ResolveEraDate recomputes the date within
	/// the bounds, otherwise only the era is stored.
	/// </summary>
	protected virtual bool TrySetEra(ref string text, int id, int offset, int value, out int caretPos)
	{
		caretPos = -1;
		int start, end;
		MaskedValue state = CreateState(text);
		if (state == null)
			return false;

		if (state.EraPart != value && state.YearPart != -1)
		{
			if (!state.ResolveEraDate(value, MinValue, MaxValue))
				return false;
		}
		else
		{
			state.EraPart = value;
		}

		text = BuildText(state);
		if (!TryFindToken(text, id, out start, out end))
			return false;

		caretPos = offset + start;
		if (!IsInputAllowedAtPos(text, caretPos))
		{
			int next = GetNextInputPos(text, caretPos, 1);
			if (next > -1)
				caretPos = next;
			else if (caretPos > text.Length)
				caretPos = text.Length;
		}
		return true;
	}
	#endregion

	#region MinimumValue
	public virtual object MinimumValue
	{
		get { return MinValue; }
		set { MinValue = value; }
	}
	#endregion

	#region MaximumValue
	public virtual object MaximumValue
	{
		get { return MaxValue; }
		set { MaxValue = value; }
	}
	#endregion

	#region InitialValue
	public virtual object InitialValue
	{
		get { return InitialStore; }
		// Numeric kinds ignore null, so the zero set in the constructor stays.
		set
		{
			if (IsNumeric() && value == null)
				return;
			InitialStore = value;
		}
	}
	#endregion

	#region OriginalValue
	public virtual object OriginalValue
	{
		get { return OriginalStore; }
		set
		{
			OriginalStore = value;
		}
	}
	#endregion

	#region GetInitialText
	/// <summary>
	/// Text shown before any input: the formatted InitialValue when it formats, else the literal
	/// text before the first field; Simple kinds never use InitialValue.
	/// </summary>
	public virtual string GetInitialText()
	{
		string str = null;
		object obj = InitialValue;

		if (MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleTime)
			obj = null;

		if (obj != null)
		{
			str = FormatValueCore(obj);
			if (str != null)
				return str;
		}
		str = BuildInitialText();
		return str;
	}
	#endregion

	#region CharInput
	/// <summary>
	/// Handles one typed character: finds the field at pos, applies the character (TryInsertChar
	/// for numbers, TryInsertToken for dates), and, once a field is full or the value changed,
	/// reparses and formats the text against the bounds and places the caret. Returns false when
	/// the key is rejected.
	/// </summary>
	public virtual bool CharInput(int keyCode, char editChar, string inText, int pos, int selLength,
		out string outText, out int caretPos, bool overwrite)
	{
		bool fieldFilled = false;
		int start = 0;
		int end;
		int textLen = 0;
		int fieldWidth = 0;
		bool changed;
		int inserted = 0;
		bool isComplete = false;
		MaskedValue state = null;

		// An empty field starts from the initial text with the caret at the first input position.
		if (inText == null || inText.Length == 0)
		{
			inText = GetInitialText();
			pos = GetInitialInputPos(inText);
		}

		IRegionalSettings rs = GetRegionalSettings();
		string formatted;
		bool atFieldEnd;

		// On a Japanese calendar with DateTime masks, an era shortcut key is turned into the era's
		// first abbreviated character and the position is moved onto the era text, so the key
		// replaces the era.
		if (MaskKind == MaskType.DateTime && rs.Calendar is JapaneseCalendar)
		{
			char eraChar = editChar;
			bool eraFound = false;
			JapaneseEraCalendar eraCalendar = CalendarHelper.EraCalendar as JapaneseEraCalendar;
			if (eraCalendar != null)
			{
				int eraStart = -1;
				int eraEnd = -1;
				int token = FindToken(pos, out eraStart, out eraEnd, inText, inText.Length, true);
				// Each era's shortcuts are tried in turn; an era without shortcuts is matched on
				// its SymbolEraName.
				foreach (EraInfo era in eraCalendar.EraInfos)
				{
					string[] shortcuts = CalendarHelper.GetEraShortcuts(era);
					if (shortcuts != null && shortcuts.Length != 0)
					{
						bool matched = false;
						for (int i = 0; i < shortcuts.Length; i++)
						{
							string shortcut = shortcuts[i].Trim();
							// A shortcut that is only whitespace is compared by its first raw
							// character.
							if (string.IsNullOrEmpty(shortcut))
								shortcut = shortcuts[i][0].ToString();

							// Digit keys count as shortcuts only while the caret is inside an era
							// field; other keys are always tried.
							if (!char.IsNumber(editChar) || (token == 11 || token == 12 || token == 13) && (pos >= eraStart && pos <= eraEnd))
							{
								if (string.Compare(shortcut, editChar.ToString(), true) == 0)
								{
									eraChar = era.AbbreviatedEraName[0];
									eraFound = true;
									matched = true;
									break;
								}
							}
						}
						if (matched)
							break;
						continue;
					}
					if (string.Compare(era.SymbolEraName, editChar.ToString(), true) == 0)
					{
						eraChar = era.AbbreviatedEraName[0];
						eraFound = true;
						break;
					}
				}

				// The first era abbreviation found in the text receives the key as a one-character
				// selection.
				if (eraFound && inText != null && inText.Length > 0)
				{
					foreach (EraInfo era in eraCalendar.EraInfos)
					{
						int index = inText.IndexOf(era.AbbreviatedEraName);
						if (index != -1)
						{
							pos = index;
							selLength = 1;
							editChar = eraChar;
							break;
						}
					}
				}
			}
			else
			{
				DateTimeFormatInfo dtFormat = rs.DateTimeFormat;
				eraFound = true;
				// Without the custom era calendar, four fixed letters map to the abbreviated names
				// of eras 1 to 4.
				switch (editChar)
				{
					case 'M':
					case 'm':
						eraChar = dtFormat.GetAbbreviatedEraName(1)[0];
						break;
					case 'T':
					case 't':
						eraChar = dtFormat.GetAbbreviatedEraName(2)[0];
						break;
					case 'S':
					case 's':
						eraChar = dtFormat.GetAbbreviatedEraName(3)[0];
						break;
					case 'H':
					case 'h':
						eraChar = dtFormat.GetAbbreviatedEraName(4)[0];
						break;
					default:
						eraFound = false;
						break;
				}

				if (eraFound && inText != null && inText.Length > 0)
				{
					foreach (int era in rs.Calendar.Eras)
					{
						string eraName = dtFormat.GetAbbreviatedEraName(era);
						int index = inText.IndexOf(eraName);
						if (index != -1)
						{
							pos = index;
							selLength = 1;
							editChar = eraChar;
							break;
						}
					}
				}
			}
		}

		textLen = inText != null ? inText.Length : 0;
		// Simple kinds start from the text with the selection removed; other kinds from a copy of
		// the input.
		if (MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleTime)
			outText = textLen == 0 ? "" : string.Concat(inText.Substring(0, pos), inText.Substring(pos + selLength));
		else
			outText = textLen == 0 ? "" : string.Copy(inText);

		caretPos = pos;

		if (IsNumeric())
		{
			state = TryInsertChar(keyCode, editChar, inText, pos, selLength, out caretPos, overwrite);
		}
		else
		{
			int token;
			int attempt = 0;
			// Up to two tries: if pos is on a literal or the key doesn't suit the field, the first
			// try moves on to the next field and the second gives up.
			do
			{
				token = FindToken(pos, out start, out end, outText, outText.Length, true);
				if (token == -4 || IsLiteralToken(token))
				{
					inserted = attempt < 1 ? 2 : 0;
				}
				else if (!IsCharAllowedForToken(editChar, token, NegativeSignChar, PositiveSignChar, MaskKind == MaskType.Currency ? CurrencyDecimalSeparatorChar : DecimalSeparatorChar))
				{
					inserted = attempt < 1 ? 2 : 0;
				}
				else
				{
					inserted = TryInsertToken(editChar, pos, ref outText, out caretPos, token, start, end, out isComplete);
					if (inserted == 0)
						return false;
				}

				int blockedPos;
				// When the key matches a literal character ahead, such as typing the separator,
				// the text stays as it was and the caret jumps past that literal.
				if (inserted == 2 && ContainsBlockedChar(inText, pos, editChar, out blockedPos))
				{
					caretPos = blockedPos;
					outText = inText;
					return true;
				}

				// Moves to the next field, adding literal text first when the text ends before it.
				if (inserted == 2)
				{
					pos = start > end ? start : end;
					if (!AdvanceToInput(ref outText, ref pos))
					{
						caretPos = pos;
						return false;
					}
				}

				if (MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime)
					break;

				attempt++;
			} while (attempt < 2 && inserted == 2);

			if (inserted != 1)
				return false;

			// Day-name fields return at once because their text is already settled.
			if (token == 9 || token == 10)
				return true;

			// A field that doesn't yet reach its full width in the text is returned unformatted,
			// so a first digit typed into a two-digit field isn't reformatted before the second.
			fieldWidth = GetFieldWidth(token);
			if (fieldWidth == -1)
				fieldWidth = MeasureToken(token, outText, start);

			if (fieldWidth > 0)
				fieldFilled = outText.Length >= start + fieldWidth;

			if (!fieldFilled)
				return true;

			// The freshly typed field wins over any other field of the same date part.
			state = CreateState(outText, token, start);
		}

		if (state == null)
			return false;

		formatted = null;
		if (IsNumeric())
		{
			bool minNegative = false;
			bool maxNegative = false;

			// Notes whether each bound is negative in any of the four numeric box types.
			if (MinimumValue != null)
			{
				if (MinimumValue is double && (double)MinimumValue < 0d)
					minNegative = true;
				else if (MinimumValue is decimal && (decimal)MinimumValue < decimal.Zero)
					minNegative = true;
				else if (MinimumValue is float && (float)MinimumValue < 0f)
					minNegative = true;
				else if (MinimumValue is int && (int)MinimumValue < 0)
					minNegative = true;
			}

			if (MaximumValue != null)
			{
				if (MaximumValue is double && (double)MaximumValue < 0d)
					maxNegative = true;
				else if (MaximumValue is decimal && (decimal)MaximumValue < decimal.Zero)
					maxNegative = true;
				else if (MaximumValue is float && (float)MaximumValue < 0f)
					maxNegative = true;
				else if (MaximumValue is int && (int)MaximumValue < 0)
					maxNegative = true;
			}

			// With a non-negative minimum, formatting runs with no minimum so partial entries
			// below it aren't clamped while typing; the minimum is restored afterwards.
			if (!minNegative)
			{
				object min = MinimumValue;
				MinimumValue = null;
				formatted = FormatState(state, out changed);
				atFieldEnd = caretPos >= start + fieldWidth;
				MinimumValue = min;
			}
			else if (maxNegative)
			{
				object min = MinimumValue;
				object max = MaximumValue;
				if (NegativeSignChar == editChar)
				{
					MinimumValue = null;
					MaximumValue = null;
				}
				else if (pos > 1)
				{
					MaximumValue = null;
				}
				formatted = FormatState(state, out changed);
				atFieldEnd = caretPos >= start + fieldWidth;
				MinimumValue = min;
				MaximumValue = max;
			}
			else if (pos == 0 && !string.IsNullOrEmpty(inText) && inText[pos] == editChar &&
				editChar == (MaskKind == MaskType.Currency ? CurrencyDecimalSeparatorChar : DecimalSeparatorChar))
			{
				object min = MinimumValue;
				object max = MaximumValue;
				MinimumValue = null;
				MaximumValue = null;
				formatted = FormatState(state, out changed);
				atFieldEnd = caretPos >= start + fieldWidth;
				MinimumValue = min;
				MaximumValue = max;
			}
			else
			{
				formatted = FormatState(state, out changed);
				atFieldEnd = caretPos >= start + fieldWidth;
			}
		}
		else
		{
			// Simple kinds are rendered without normalizing or clamping.
			if (MaskKind != MaskType.SimpleDateTime && MaskKind != MaskType.SimpleDate && MaskKind != MaskType.SimpleTime)
				formatted = FormatState(state, out changed);
			else
				formatted = BuildText(state);
			atFieldEnd = caretPos >= start + fieldWidth;
		}

		if (MaskKind != MaskType.SimpleDateTime && MaskKind != MaskType.SimpleDate && MaskKind != MaskType.SimpleTime)
		{
			// The caret is carried into the formatted text by matching its field in old and new
			// text.
			if (!IsNumeric() && formatted != null)
				caretPos = GetCaretAfterFix(outText, caretPos, formatted);
			outText = formatted;
		}

		// When the typed key completed a date field with the caret at its end, the caret moves on
		// to the next input position.
		if (outText != null && !IsNumeric() && isComplete && atFieldEnd && !IsInputAllowedAtPos(outText, caretPos))
		{
			int next = GetNextInputPos(outText, caretPos, 1);
			if (next > -1)
				caretPos = next;
			else if (caretPos > outText.Length)
				caretPos = outText.Length;
		}
		return outText != null;
	}

	/// <summary>
	/// Scans ahead field by field for a literal occurrence of editChar before the next input
	/// position; if found, nextPos is that input position.
	/// </summary>
	protected bool ContainsBlockedChar(string text, int pos, char editChar, out int nextPos)
	{
		int start, end, token;
		bool found = false;
		nextPos = pos;
		int next;
		do
		{
			next = GetNextInputPos(text, pos, 1);
			if (next > 0)
			{
				for (int i = pos; i < next; i++)
				{
					token = FindToken(i, out start, out end, text, text.Length, false);
					if (text[i] == editChar && (token < 1 || token > 30))
					{
						found = true;
						nextPos = next;
						break;
					}
				}
				pos = next;
			}
		} while (!found && next > 0);
		return found;
	}

	/// <summary>
	/// Moves pos to the next input position; if there is none within the text, the literal text at
	/// pos is inserted or appended first so the text reaches the next field. Fails if no later
	/// position exists.
	/// </summary>
	protected bool AdvanceToInput(ref string text, ref int pos)
	{
		int next = -1;
		int len = text != null ? text.Length : 0;
		if (pos <= len)
			next = FindNextInputPos(text, pos, 1, false);

		if (next == -1 || next > len)
		{
			int literalStart;
			string literal = GetTokenTextAt(pos, out literalStart, text);
			if (literal != null && literal.Length > 0)
			{
				if (literalStart < len)
					text = text.Insert(literalStart, literal);
				else
					text = text + literal;
			}
		}

		next = FindNextInputPos(text, pos, 1, false);
		if (next < pos)
			return false;
		pos = next;
		return true;
	}
	#endregion

	#region Input positions
	/// <summary>
	/// Where the caret goes in fresh text: for dates the first editable position, for numbers just
	/// past the integer part, found by walking tokens until token 26 or 24; for "0.00" with tokens
	/// 26, 42, 28 this is 1.
	/// </summary>
	public virtual int GetInitialInputPos(string text)
	{
		int pos, end, start;
		int token = 0;
		int len = text != null ? text.Length : 0;
		if (len == 0)
			return 0;

		if (!IsNumeric())
		{
			int first = 0;
			if (!IsInputAllowedAtPos(text, 0))
			{
				first = GetNextInputPos(text, 0, 1);
				if (first == -1)
					first = len;
			}
			if (first <= len)
				return first;
			return len;
		}

		end = -1;
		pos = 0;
		do
		{
			if (end != -1)
				pos = end + 1;
			token = FindToken(pos, out start, out end, text, len, true);
		} while (token != 26 && token != IntegerToken && token != -2 && end >= pos);

		if (token == -2)
			return 0;

		// An empty integer field gives its position when blank input is not allowed, else 0.
		if (end < pos)
		{
			if (!AllowBlankInput)
				return pos;
			return 0;
		}

		if (end >= len)
			return end;
		return end + 1;
	}

	/// <summary>
	/// True on any field position; inside the decimal separator only its first character counts,
	/// and Simple kinds accept input anywhere.
	/// </summary>
	public virtual bool IsInputAllowedAtPos(string text, int pos)
	{
		if (MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime)
			return true;

		int start, end;
		int len = text != null ? text.Length : 0;
		int token = FindToken(pos, out start, out end, text, len, true);
		if (token == 42 && pos != start)
			return false;
		return token >= 1 && token <= 30 || token >= ExtDigit1Token && token <= ExtDigit4Token;
	}

	/// <summary>
	/// Walks backwards from the end of the text to the last field and returns its last position,
	/// one past it for variable-width fields so typing can extend them.
	/// </summary>
	public virtual int GetLastPosInputIsAllowed(string text)
	{
		int pos, lastPos, token, start, end;
		int len = text.Length;
		pos = len;
		lastPos = -1;
		do
		{
			token = FindToken(pos, out start, out end, text, len, true);
			if (token >= 1 && token <= 30 || token >= ExtDigit1Token && token <= ExtDigit4Token)
			{
				if (GetFieldWidth(token) == -1)
					end++;
				lastPos = end >= start ? end : start;
			}
			pos = (start >= 0 ? start : pos) - 1;
			if (token >= 1 && token <= 30)
				break;
		} while (pos >= 0);
		return lastPos;
	}

	public virtual int GetNextInputPos(string text, int pos, int direction)
	{
		return FindNextInputPos(text, pos, direction, true);
	}

	/// <summary>
	/// Steps one position at a time in direction, passing literal positions and the inner
	/// characters of the decimal separator, and returns the first field position or -1; a backward
	/// walk stops at 0.
	/// </summary>
	private int FindNextInputPos(string text, int pos, int direction, bool restrict)
	{
		int start, end, token;
		int current = pos;
		int step = direction < 0 ? -1 : 1;
		int len = text != null ? text.Length : 0;
		do
		{
			current += step;
			token = FindToken(current, out start, out end, text, len, restrict);
		} while (current > 0 && (token == -4 || IsLiteralToken(token) || token == 42 && current != start));

		if (token != -2 && token != -4 && !IsLiteralToken(token))
			return current;
		return -1;
	}

	/// <summary>
	/// Tells the editor whether pos is a literal, a variable-width field where characters are
	/// inserted, or a fixed-width field.
	/// </summary>
	public virtual InputPosType GetCaretTypeAtPos(string text, int pos)
	{
		int start, end;
		int len = text != null ? text.Length : 0;
		InputPosType type = InputPosType.FixedFldPos;
		int token = FindToken(pos, out start, out end, text, len, true);
		if (token == -4 || IsLiteralToken(token))
			type = InputPosType.LiteralPos;
		else if (GetFieldWidth(token) == -1)
			type = InputPosType.InsertPos;
		return type;
	}
	#endregion

	#region IsCharAllowedForToken
	/// <summary>
	/// Date digit fields and fraction fields accept digits only; integer parts also accept the plus
	/// and minus keys; name fields accept any key because matching happens later; literals accept
	/// nothing.
	/// </summary>
	protected virtual bool IsCharAllowedForToken(int keyCode, int token, int minusKey, int plusKey, int decimalKey)
	{
		char editChar = Convert.ToChar(keyCode);
		switch (token)
		{
			case 1:
			case 2:
			case 3:
			case 4:
			case 7:
			case 8:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 28:
			case 29:
			case 30:
			case 47:
			case 48:
			case 49:
				return char.IsDigit(editChar);
			case 24:
			case 25:
			case 26:
			case 27:
				return char.IsDigit(editChar) || keyCode == plusKey || keyCode == minusKey;
			case 5:
			case 6:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 22:
			case 23:
				return true;
			default:
				return false;
		}
	}
	#endregion

	#region TryInsertChar
	/// <summary>
	/// Applies one numeric key: signs toggle the sign through TryStepBoundary, the decimal key
	/// moves the caret to the fraction, and a digit is inserted or overwritten in the field's digit
	/// string, which is reparsed into the state; returns the new state with caretPos set, or null
	/// to reject.
	/// </summary>
	protected virtual MaskedValue TryInsertChar(int keyCode, char editChar, string inText, int pos, int selLength,
		out int caretPos, bool overwrite)
	{
		char upperChar = char.ToUpper(editChar, CultureInfo.InvariantCulture);
		char minusChar = char.ToUpper(Convert.ToChar(NegativeSignChar), CultureInfo.InvariantCulture);
		char plusChar = char.ToUpper(Convert.ToChar(PositiveSignChar), CultureInfo.InvariantCulture);
		char decimalChar = char.ToUpper(Convert.ToChar(MaskKind == MaskType.Currency ? CurrencyDecimalSeparatorChar : DecimalSeparatorChar), CultureInfo.InvariantCulture);
		int len = inText != null ? inText.Length : 0;
		MaskedValue state = null;
		string digits;
		StringBuilder stringBuilder;
		int start, end, caret, count, token;
		bool negative;
		int maxLen, digitCount, newCount;
		int signLead = 0;
		int signTrail = 0;
		bool leadingZero = false;
		object value;
		bool isNegative;
		bool hadSign = false;
		bool insert;
		int fractionLen;
		string originalText = inText;

		caretPos = 0;

		// Key code 110 is treated the same as the decimal separator.
		if (!char.IsDigit(editChar) && upperChar != minusChar && upperChar != plusChar && upperChar != decimalChar && keyCode != 110)
			return null;

		if (upperChar == minusChar || upperChar == plusChar)
			return TryStepBoundary(upperChar == minusChar, inText, pos, out caretPos);

		state = CreateState(inText);
		if (state == null)
			return null;

		// The sign is stripped before fields are located, and pos and selLength are shifted to
		// match.
		if (TryParseSign(inText, out isNegative, out signLead, out signTrail))
		{
			hadSign = true;
			inText = NormalizeSign(inText, isNegative);
			AdjustBounds(inText.Length, ref pos, ref selLength, isNegative);
		}

		caretPos = pos;
		token = FindToken(pos, out start, out end, inText, len, true);
		// A key on a literal or affix moves to the next input position; if there is none, or it
		// isn't a field, the key is rejected.
		if ((token < 1 || token > 30) && token != 42)
		{
			pos = GetNextInputPos(inText, pos, 1);
			if (pos < 0)
				return null;
			token = FindToken(pos, out start, out end, inText, len, true);
			if ((token < 1 || token > 30) && token != 42)
				return null;
		}

		if (upperChar == decimalChar || keyCode == 110)
		{
			// The decimal key is accepted only when the mask has fraction digits and the caret is
			// in the integer part or on the separator.
			if (!HasFractionDigits() || (token != 26 && token != 42))
				return null;

			int fractionStart = FindFractionStart(inText, end + 1);
			if (fractionStart == -1)
				fractionStart = inText.Length;
			// The caret goes to the fraction start, with the leading affix added back because
			// inText was stripped; if the text rebuilt from the state differs, the caret is put
			// just after the separator instead.
			caretPos = fractionStart + (hadSign ? signLead : 0);

			string formatted = BuildText(state);
			if (formatted == originalText)
				return state;

			caretPos = FindDecimalPos(formatted, true);
			if (caretPos == -1)
				caretPos = 0;
			return state;
		}

		// Digits can't be typed inside a multi-character separator.
		if (token == 42 && pos > start)
			return null;

		caret = pos;
		if (start > end)
			count = 0;
		else
			count = (end < len ? end + 1 : len) - start;

		if (count > 0)
		{
			digits = ExtractDigits(inText, start, ref count, ref caret);
		}
		else
		{
			digits = "";
			caret = 0;
		}

		stringBuilder = new StringBuilder(digits);
		count = stringBuilder.Length;
		maxLen = GetTokenMaxLength(token);
		negative = stringBuilder.Length > 0 && stringBuilder[0] == '-';
		digitCount = count - (negative ? 1 : 0);
		if (digitCount < 0)
			digitCount = 0;

		if (stringBuilder.Length > 0)
		{
			int first = negative ? 1 : 0;
			leadingZero = first < stringBuilder.Length && stringBuilder[first] == '0';
		}

		insert = !overwrite;
		// A field holding a single zero is overwritten at its first digit, so typing 5 into "0"
		// gives "5".
		if (digitCount == 1 & leadingZero && token != 28)
		{
			insert = false;
			caret = negative ? 1 : 0;
		}

		// Rejected when the caret is on a '-', when inserting into a full field, or when a
		// fraction caret is already at its maximum.
		if (caret < count && stringBuilder.Length > caret && stringBuilder[caret] == '-' ||
			(insert && digitCount >= maxLen && token != 28 || token == 28 && caret == maxLen))
			return null;

		if (caret > stringBuilder.Length)
			caret = stringBuilder.Length;

		newCount = count;
		// Inserting into a field already at its maximum drops the last character so the length
		// stays the same.
		if (insert || caret == stringBuilder.Length)
		{
			stringBuilder.Insert(caret, editChar);
			if (digitCount >= maxLen)
			{
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
			else
			{
				digitCount++;
				newCount = count + 1;
			}
		}
		else
		{
			stringBuilder[caret] = editChar;
		}

		bool parsedMinus;
		value = ParseToken(token, stringBuilder.ToString(), 0, newCount, false, out parsedMinus, out fractionLen);
		if (value == null)
			return null;

		// Setting the field may lose the sign, so a negative state is made negative again.
		bool wasNegative = state.SignFlag == 1;
		state.SetField(token, value);
		if (wasNegative && state.SignFlag != 1)
			state.ToggleSign();
		if (fractionLen != -1)
			state.MinDecimalsPart = fractionLen;

		// In the fraction the caret moves one right while it stays within the maximum width.
		if (token == 28)
		{
			caretPos = pos + (caret + 1 <= maxLen ? 1 : 0);
			if (hadSign)
				caretPos = caretPos + signLead;
		}
		else
		{
			string formatted = BuildText(state);
			if (formatted != null)
			{
				int digitIndex = -1;
				bool pastEnd = false;
				// After replacing a lone zero the caret goes after the first digit; a typed 0 that
				// is the only digit with blanks not allowed puts the caret at the decimal
				// separator; otherwise it goes after the typed digit, so inserting 5 into "12" at
				// index 1 gives "152" with the caret before the 2.
				if (digitCount == 1 & leadingZero)
				{
					digitIndex = 1;
				}
				else if (digitCount == 1 && editChar == '0' && !BlankAllowed)
				{
					caretPos = FindDecimalPos(formatted, false);
					if (caretPos == -1)
						caretPos = 0;
				}
				else
				{
					digitIndex = caret - (negative ? 1 : 0) + 1;
				}

				if (digitIndex >= digitCount)
				{
					digitIndex = digitCount - 1;
					pastEnd = true;
				}
				if (digitIndex >= 0)
					caretPos = MapCaretPos(formatted, digitIndex, digitCount, pastEnd, inText);
			}
		}
		return state;
	}

	/// <summary>
	/// Applies a sign key: the plus key only turns a negative value positive and only when the
	/// maximum allows it; the result is rejected if the new sign breaks the bounds. The caret
	/// shifts by the length difference between the negative and positive affixes.
	/// </summary>
	protected virtual MaskedValue TryStepBoundary(bool minus, string inText, int pos, out int caretPos)
	{
		MaskedValue state;
		bool positiveAllowed = MaximumAllowsPositive;
		caretPos = 0;

		if (!minus && !positiveAllowed)
			return null;

		state = CreateState(inText);
		if (state == null)
			return null;

		if (!minus && state.SignFlag != 1)
			return null;

		if (!state.ToggleSign())
			return null;

		if (state.SignFlag == 1 && !AllowsNegativeMinimum || state.SignFlag == 0 && !positiveAllowed)
			return null;

		int signLead, signTrail;
		GetSignLengthDelta(out signLead, out signTrail);
		// If the negative pattern adds one character before the digits, making the value negative
		// moves the caret from 3 to 4, and making it positive moves it from 4 to 3.
		caretPos = state.SignFlag == 1 ? pos + signLead : pos >= signLead ? pos - signLead : 0;
		if (caretPos < 0)
			caretPos = 0;
		return state;
	}
	#endregion

	#region Decimal helpers
	/// <summary>
	/// Integer masks and masks with a zero minimum fraction width take no decimal key.
	/// </summary>
	protected virtual bool HasFractionDigits()
	{
		if (MaskKind == MaskType.Integer)
			return false;
		return FractionMinWidth != 0;
	}

	/// <summary>
	/// Walks tokens forward from a position and returns the start of the fraction token, or -1 if
	/// none follows.
	/// </summary>
	protected virtual int FindFractionStart(string text, int from)
	{
		int token;
		int pos = from < 0 ? 0 : from;
		int end = 0;
		bool first = true;
		int len = text != null ? text.Length : 0;
		if (pos >= len)
			return -1;

		do
		{
			if (first)
				first = false;
			else
				pos = end > pos ? end + 1 : pos + 1;
			int start;
			token = FindToken(pos, out start, out end, text, len, true);
		} while (token != -2 && token != 28 && pos < len);

		if (token != 28)
			return -1;
		return pos;
	}

	/// <summary>
	/// Index of the first decimal separator for the kind (case-insensitive for multi-character
	/// ones) or of the character after it, or -1; "12.5" gives 2, or 3 after the separator.
	/// </summary>
	protected virtual int FindDecimalPos(string text, bool afterSeparator)
	{
		if (text == null || text.Length == 0)
			return -1;

		IRegionalSettings rs = GetRegionalSettings();
		string decSep = MaskKind == MaskType.Currency ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
		if (decSep == null || decSep.Length == 0)
			decSep = ".";

		int index = 0;
		int len = text.Length;
		int sepLen = decSep.Length;
		for (; index < len; index++)
		{
			if (len - index >= sepLen && decSep[0] == text[index] &&
				(sepLen == 1 || string.Compare(text.Substring(index, sepLen), decSep, true, CultureInfo.InvariantCulture) == 0))
				break;
		}

		if (index == len)
			return -1;
		if (!afterSeparator)
			return index;
		return index + sepLen;
	}

	/// <summary>
	/// Returns the index in text of the digit with 0-based number digitIndex, or the index after it
	/// when after is set; with fewer digits, the position after the last digit.
	/// </summary>
	protected virtual int MapCaretPos(string text, int digitIndex, int digitCount, bool after, string originalText)
	{
		int result = 0;
		int originalLen = originalText.Length;
		if (text != null)
		{
			int index = 0;
			int seen = -1;
			int len = text.Length;
			int lastDigit = -1;

			if (digitCount > 0 && digitIndex > digitCount)
				digitIndex = digitCount;

			while (seen < digitIndex && index < len)
			{
				if (char.IsDigit(text[index]))
				{
					seen++;
					lastDigit = index;
				}
				if (seen < digitIndex)
					index++;
			}

			if (seen < digitIndex)
				index = lastDigit + 1;
			else if (after && index < len)
				index++;

			string decSep = MaskKind == MaskType.Currency ? GetRegionalSettings().CurrencyDecimalSeparator : GetRegionalSettings().DecimalSeparator;
			// When blanks aren't allowed and the text starts with the separator, a caret on the
			// first digit is moved back one if the value is the same as in the original text.
			if (!AllowBlankInput && text.StartsWith(decSep) && seen == 0 && digitIndex == 0 && index > 0 && len == originalLen)
			{
				MaskedValue current = CreateState(text);
				MaskedValue original = CreateState(originalText);
				if (current.GetValue() == original.GetValue())
					index--;
			}
			result = index;
		}
		return result;
	}

	/// <summary>
	/// Number of consecutive digits starting at pos, 0 for bad input.
	/// </summary>
	private int CountLeadingDigits(string text, int pos)
	{
		if (text == null || text.Length == 0 || pos > text.Length || pos < 0)
			return 0;

		int index = pos;
		while (index < text.Length && char.IsDigit(text[index]))
			index++;
		return index - pos;
	}
	#endregion

	#region TryRemoveRange
	/// <summary>
	/// Deletes a selected range from numeric text: the part within the field at the start is
	/// removed, and if the range goes on into the fraction that part is removed too, with zeros
	/// added back to its width. Sign affixes are restored, and with restrict the text is normalized
	/// and the caret mapped by digit count.
	/// </summary>
	protected virtual bool TryRemoveRange(string inText, int pos, int len, bool restrict,
		out string outText, out int outPos, out bool isInputUsed)
	{
		int tempPos, tempLen, endPos;
		int dlen = 0;
		int s, e;
		bool used = false;
		int id;
		bool hadSign = false;
		bool isNegative;
		int firstInput = 0;
		string workText = inText;
		int caretBase = pos;
		int savedPos = pos;
		bool hasSelection = false;
		StringBuilder stringBuilder;
		int textLen;
		bool stepped = false;
		IRegionalSettings rs = GetRegionalSettings();

		outText = null;
		outPos = 0;
		isInputUsed = false;

		if (len <= 0 || workText == null || workText.Length == 0 || !IsNumeric())
			return false;

		// Selecting the whole text clears it.
		if (pos == 0 && len >= workText.Length)
		{
			outText = "";
			isInputUsed = true;
			return true;
		}

		if (len > 0)
			hasSelection = true;

		if (IsNegativeFormatted(workText, out isNegative))
		{
			workText = NormalizeSign(workText, isNegative);
			hadSign = true;
			AdjustBounds(workText.Length, ref pos, ref len, isNegative);
		}

		textLen = workText.Length;
		if (textLen == 0)
			return false;

		// Positions before the first editable one are moved forward to it, and the length shrinks
		// by the same amount.
		if (!IsInputAllowedAtPos(workText, 0))
			firstInput = GetNextInputPos(workText, 0, 1);

		tempPos = pos;
		tempLen = len;

		if (!IsInputAllowedAtPos(workText, tempPos))
			tempPos = GetNextInputPos(workText, tempPos, 1);

		if (pos < tempPos)
		{
			tempLen = len - (tempPos - pos);
			if (tempLen <= 0)
				return false;
		}

		endPos = tempPos + tempLen - 1;
		outPos = tempPos;

		stringBuilder = new StringBuilder(workText);
		id = FindToken(tempPos, out s, out e, workText, textLen, false);
		// Only plain digit fields are cut; name fields don't take part.
		if (IsFieldToken(id) && endPos >= s && tempPos <= e)
		{
			dlen = Math.Min(endPos, e) - tempPos + 1;
			stringBuilder.Remove(tempPos, dlen);

			// Deleting through the end of a multi-character field, past the first input, moves the
			// caret base back one.
			if (tempPos + dlen > e && s != e && outPos > firstInput)
			{
				caretBase--;
				stepped = true;
			}

			used = true;
		}

		// A range that goes past the integer field skips over the separator to the fraction.
		if (endPos > e && id != 28)
		{
			id = FindToken(e + 1, out s, out e, workText, textLen, false);
			if (id == 42)
				id = FindToken(e + 1, out s, out e, workText, textLen, false);

			if (id == 28 && endPos >= s && tempPos <= e)
			{
				int startPos = Math.Max(tempPos, s);
				int removeLen = Math.Min(endPos, e) - startPos + 1;
				startPos -= dlen;
				stringBuilder.Remove(startPos, removeLen);
				dlen += removeLen;
				int cntNeeded = GetTokenWidth(28);
				int d = e - s + 1 - removeLen;
				// The fraction is padded back to its width with zeros at its end; deleting the
				// first digit of "50" leaves "00".
				if (d < cntNeeded)
				{
					int zerosNeeded = cntNeeded - d;
					startPos = e + 1 - dlen;
					stringBuilder.Insert(startPos, new string('0', zerosNeeded));
				}
				used = true;
			}
		}

		string decSep = MaskKind == MaskType.Currency ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
		if (decSep == null || decSep.Length == 0)
			decSep = ".";

		// Text left as only the separator gets a leading 0.
		if (stringBuilder.ToString() == decSep)
			stringBuilder = stringBuilder.Insert(0, '0');

		if (hadSign && stringBuilder.Length > 0)
			ApplyNumberPattern(stringBuilder, isNegative);

		isInputUsed = used;
		outText = stringBuilder.ToString();

		// With a selection and a sign, the caret returns to where the selection began in the
		// signed text.
		if (hasSelection & hadSign)
			outPos = savedPos;

		if (restrict & used)
		{
			bool isChanged;
			outText = NormalizeText(outText, -1, out isChanged);
			outPos = GetCaretAfterRange(inText, caretBase, outText, stepped);
			if (outPos < firstInput)
				outPos = firstInput;
		}
		return outText != null;
	}
	#endregion

	#region TryReplaceRange
	/// <summary>
	/// Inserts the digits of newText at pos in numeric text: integer digits fill the integer field
	/// up to its maximum, a '.' continues into the fraction when the integer field is open, then
	/// the text is normalized and the caret mapped; returns false when the digits don't fit.
	/// </summary>
	protected virtual bool TryReplaceRange(string inText, int pos, string newText, bool restrict,
		out string outText, out int outPos, out bool isInputUsed)
	{
		int start, s, e;
		bool used = false;
		int id;
		int count = -1;
		int digitPos = 0;
		string digits;
		StringBuilder stringBuilder;
		int textLen;
		bool openDecimal = false;
		int maxLen;
		int index = 0;
		int inserted = 0;
		int digitsLen;
		bool inputNegative = false;
		bool textNegative = false;
		int newCaret = pos;
		bool isChanged;
		string beforeFix;
		int existing = 0;
		bool usedInitial = false;

		outText = null;
		outPos = pos;
		isInputUsed = false;

		if (newText == null || newText.Length == 0 || !IsNumeric())
			return false;

		string initialText;
		if (IsNegativeFormatted(inText, out textNegative))
		{
			int dummy = 0;
			inText = NormalizeSign(inText, textNegative);
			AdjustBounds(inText.Length, ref pos, ref dummy, textNegative);
		}

		// Only digits and the first decimal separator of the pasted text are kept.
		digits = ExtractDigits(newText, 0, ref count, ref digitPos);
		if (digits == null || digits.Length == 0)
		{
			outText = inText;
			if (restrict)
				outText = NormalizeText(inText, -1, out used);
			return outText != null;
		}

		bool inputSign;
		if (IsNegativeFormatted(newText, out inputSign))
			digits = ToDisplayNumber(digits, inputSign);

		initialText = GetInitialText();
		initialText = NormalizeSign(initialText, false);
		// Text shorter than the initial text, such as an empty field, is replaced by the initial
		// text.
		if (inText == null || inText.Length < initialText.Length)
		{
			inText = initialText;
			usedInitial = true;
		}

		textLen = inText != null ? inText.Length : 0;
		start = pos;
		if (!IsInputAllowedAtPos(inText, 0))
		{
			int first = GetNextInputPos(inText, 0, 1);
			if (first == -1)
				return false;
			if (pos < first)
				start = first;
		}

		stringBuilder = new StringBuilder(inText);
		id = FindToken(start, out s, out e, inText, textLen, true);
		// The integer field is open when empty, when the caret is past it, or when the initial
		// text is being used.
		if (id == 26)
		{
			if ((s > e || start > e) | usedInitial)
				openDecimal = true;
		}

		if (id == -4 || IsLiteralToken(id))
		{
			start = GetNextInputPos(inText, start, 1);
			id = FindToken(start, out s, out e, inText, textLen, true);
		}

		if (id != IntegerToken && id != 26 && id != 28)
			return false;

		maxLen = GetTokenMaxLength(id);
		digitsLen = digits.Length;

		if (id == IntegerToken || id == 26)
		{
			if (digits[0] == '-')
				inputNegative = true;

			if (s <= e)
				existing = MaskedValue.CountDigits(inText.Substring(s, e - s + 1));

			// Digits are inserted one by one until the field is full or a '.' is reached; the
			// first digit pushed into the initial text replaces its placeholder zero, so "0"
			// pasted with "42" becomes "42".
			while (inserted + existing < maxLen && index < digitsLen && digits[index] != '.')
			{
				if (char.IsDigit(digits[index]))
				{
					stringBuilder.Insert(start + inserted, digits[index]);
					if (inserted == 0 & usedInitial && start + 1 < stringBuilder.Length && stringBuilder[start + 1] == '0')
					{
						stringBuilder.Remove(start + 1, 1);
						existing = 0;
						usedInitial = false;
					}
					inserted++;
				}
				index++;
			}

			if (inserted > 0)
			{
				newCaret = start + inserted;
				used = true;
			}
		}

		// Integer digits left over once the field is full reject the whole paste.
		if (inserted + existing == maxLen && index < digitsLen && digits[index] != '.')
			return false;

		if (id == 28 || (index < digitsLen && digits[index] == '.' && id == 26 && openDecimal))
		{
			if (id != 28)
			{
				s = GetNextInputPos(inText, e + 1, 1);
				if (s < e)
					return false;
				id = FindToken(s, out s, out e, inText, textLen, true);
				start = s + inserted;
			}

			// Fraction digits are inserted from the caret, and a non-digit moves the insert point
			// back one.
			int offset = start - inserted - s;
			int added = 0;
			maxLen = GetTokenMaxLength(28);
			int present = e - s + 1;
			for (; index < digitsLen && offset + added < maxLen; index++)
			{
				if (char.IsDigit(digits[index]))
				{
					stringBuilder.Insert(start + added, digits[index]);
					added++;
					if (!used)
						used = true;
				}
				else
				{
					start--;
				}
			}

			if (added > 0)
			{
				// Fraction digits past the maximum width are cut off.
				if (present + added > maxLen)
				{
					int over = s + inserted + present + added;
					if (over > stringBuilder.Length)
						stringBuilder.Remove(s + inserted + maxLen - (over - stringBuilder.Length), present + added - maxLen);
					else
						stringBuilder.Remove(s + inserted + maxLen, present + added - maxLen);
				}
				newCaret = start + added;
				used = true;
			}
		}

		// Negative pasted text or negative original text makes the result negative; if the caret
		// didn't move it goes to the first input position.
		if (inputNegative | textNegative)
		{
			MaskedValue state = CreateState(stringBuilder.ToString());
			if (state == null)
				return false;

			if (state.SignFlag != 1)
			{
				state.ToggleSign();
				used = true;
				outText = BuildText(state);
				if (outText != null && newCaret == pos)
					newCaret = GetNextInputPos(outText, 0, 1);
			}
		}

		isInputUsed = used;
		outPos = newCaret;
		if (outText == null)
			outText = stringBuilder.ToString();

		// Normalizing may change the layout, so the caret is mapped by digit count from the text
		// before normalizing.
		beforeFix = outText;
		outText = NormalizeText(outText, -1, out isChanged);
		if (outText != null)
			outPos = GetCaretAfterRange(beforeFix, outPos, outText, false);
		return outText != null;
	}
	#endregion

	#region Token search
	protected virtual bool TryFindToken(string text, int id, out int start, out int end)
	{
		return TryFindTokenFrom(text, id, out start, out end, 0);
	}

	/// <summary>
	/// Scans tokens forward from a position until id is found or the mask ends, leaving start and
	/// end at its bounds.
	/// </summary>
	private bool TryFindTokenFrom(string text, int id, out int start, out int end, int from)
	{
		int pos = from;
		int token;
		int len = text != null ? text.Length : 0;
		do
		{
			token = FindToken(pos, out start, out end, text, len, false);
			pos = end < start ? start + 1 : end + 1;
		} while (token != id && token != -2);
		return token == id;
	}
	#endregion

	#region Caret helpers
	/// <summary>
	/// Places the caret after the value changed, such as on a spin step: before the separator it
	/// keeps the same number of digits to its right, on the separator it stays on it, and after it
	/// the same offset. For "99" to "100" with the caret at the end it stays at the end.
	/// </summary>
	protected virtual int GetCaretAfterSet(string oldText, int pos, string newText)
	{
		int oldLen = oldText != null ? oldText.Length : 0;
		int newLen = newText != null ? newText.Length : 0;
		bool after = false;
		int result = 0;

		if (newLen == 0)
			return 0;

		if (pos > oldLen)
			pos = oldLen;

		int newDecimal;
		int oldDecimal = FindDecimalPos(oldText, false);
		bool beforeDecimal = pos < oldDecimal || oldDecimal == -1;
		if (beforeDecimal)
		{
			int digitsAfterPos = CountDigitsBetween(oldText, pos, oldDecimal);
			newDecimal = FindDecimalPos(newText, false);
			int newDigits = CountDigitsBetween(newText, 0, newDecimal);
			int index = newDigits - digitsAfterPos;
			// If the new text has fewer digits than were right of the caret, the caret goes after
			// every integer digit.
			if (index < 0)
			{
				index = CountDigitsInRange(newText, 0, newDecimal);
			}
			else if (oldLen == 0 || pos < oldLen && !char.IsDigit(oldText[pos]))
			{
				index--;
				after = true;
			}
			result = MapCaretPos(newText, index, newDigits, after, oldText);
			return result;
		}

		if (pos == oldDecimal)
		{
			result = FindDecimalPos(newText, false);
			if (result < 0)
				result = 0;
			return result;
		}

		oldDecimal = FindDecimalPos(oldText, true);
		if (oldDecimal < 0)
			return pos;

		int offset = pos - oldDecimal;
		newDecimal = FindDecimalPos(newText, true);
		result = newDecimal + offset;
		if (newDecimal < 0 || result > newLen)
			return newLen;
		return result;
	}

	/// <summary>
	/// Places the caret in new text after the same number of digits as lay at or before it in the
	/// old text; "1,234" at 3 maps to 2 in "1234", both just before the 3.
	/// </summary>
	protected virtual int GetCaretAfterRange(string oldText, int pos, string newText, bool after)
	{
		int oldLen = oldText != null ? oldText.Length : 0;
		int newLen = newText != null ? newText.Length : 0;
		int index = 0;
		int digits = 0;
		int lastDigit = -1;
		int decimalPos = -1;

		if (oldLen == 0 || newLen == 0)
			return 0;

		if (pos > oldLen)
			pos = oldLen;

		// When the text got shorter, a caret that was after the separator is kept after the new
		// one.
		if (oldLen > newLen)
			decimalPos = FindDecimalPos(oldText, true);

		do
		{
			if (char.IsDigit(oldText[index]))
			{
				digits++;
				lastDigit = index;
			}
			index++;
		} while (index <= pos && index < oldLen);

		if (digits == 0)
		{
			if (pos > newLen)
				return newLen;
			return pos;
		}

		if (pos != lastDigit)
			after = true;

		int result = MapCaretPos(newText, digits - 1, -1, after, oldText);
		if (decimalPos > -1 && pos >= decimalPos)
		{
			int newDecimal = FindDecimalPos(newText, true);
			if (newDecimal > 0 && result < newDecimal)
				result = newDecimal;
		}
		return result;
	}

	/// <summary>
	/// Places the caret in the same field of the new text at the same offset, or just after that
	/// field if the caret was past it.
	/// </summary>
	protected virtual int GetCaretAfterEdit(string oldText, int id, int start, int end, int pos, string newText)
	{
		int tokenStart, tokenEnd, result;
		int oldLen = oldText != null ? oldText.Length : 0;
		int newLen = newText != null ? newText.Length : 0;

		if (oldLen == 0 || newLen == 0)
			return 0;

		if (pos > oldLen)
			pos = oldLen;

		if (!TryFindToken(newText, id, out tokenStart, out tokenEnd))
			return pos;

		if (pos > end)
		{
			result = tokenEnd + 1;
		}
		else
		{
			result = tokenStart + (pos - start);
			if (result > tokenEnd + 1)
				result = tokenEnd + 1;
		}

		if (result > newLen)
			result = newLen;
		return result;
	}

	/// <summary>
	/// Carries the caret into reformatted date text by finding the same field in the new text and
	/// keeping the offset; on a literal it tries the fields before and after.
	/// </summary>
	protected virtual int GetCaretAfterFix(string oldText, int pos, string newText)
	{
		int start, end, newStart, newEnd, result, token;
		int oldLen = oldText != null ? oldText.Length : 0;
		int newLen = newText != null ? newText.Length : 0;

		if (oldLen == 0 || newLen == 0)
			return 0;

		if (pos > oldLen)
			pos = oldLen;

		token = FindToken(pos, out start, out end, oldText, oldLen, true);
		if (!IsAllowedToken(token))
		{
			if (start <= 1)
				return pos;

			int prev = start - 1;
			int savedEnd = end;
			token = FindToken(prev, out start, out end, oldText, oldLen, true);
			if (token == -2)
				return newLen;

			if (!IsAllowedToken(token))
				token = FindToken(savedEnd + 1, out start, out end, oldText, oldLen, true);

			if (!IsAllowedToken(token))
				return pos;
		}

		if (!TryFindTokenFrom(newText, token, out newStart, out newEnd, pos - 1))
			return pos;

		result = newStart + (pos - start);
		if (result > newLen)
			result = newLen;
		return result;
	}
	#endregion

	#region TryReplaceSimpleRange
	/// <summary>
	/// Deletes a range from date text: the leading literal is skipped and TryDeleteFromField clears
	/// each field in the range; with restrict the text is normalized, keeping the field at the
	/// caret, and the caret remapped.
	/// </summary>
	protected virtual bool TryReplaceSimpleRange(string inText, int pos, int len, bool restrict,
		out string outText, out int outPos, out bool isInputUsed)
	{
		int s, e;
		bool used = false;

		outText = null;
		outPos = 0;
		isInputUsed = false;

		if (len <= 0 || inText == null || inText.Length == 0 || IsNumeric())
			return false;

		int id, index;
		int textLen = inText.Length;
		if (textLen == 0)
			return false;

		int lastPos, width, fixPos;
		// A selection that runs to the end of text removes whole fields instead of padding them.
		bool toEnd = len == textLen - pos;
		int from = pos;
		int count = len;
		int last;
		StringBuilder stringBuilder;

		if (FieldLengths.Length != 0 && FieldLengths[0] > 0)
		{
			int lead = FieldLengths[0];
			if (pos < lead)
			{
				from = lead;
				count = len - (from - pos);
				if (count <= 0)
					return false;
			}
		}

		last = from + count - 1;
		stringBuilder = new StringBuilder(inText);

		index = from;
		if (!IsInputAllowedAtPos(inText, index))
			index = GetNextInputPos(inText, index, 1);

		while (index >= 0 && index <= last && index < stringBuilder.Length)
			index = TryDeleteFromField(stringBuilder, index, from, ref last, ref used, toEnd, restrict);

		isInputUsed = used;
		outPos = from;
		outText = stringBuilder.ToString();

		if (!used)
			return true;

		fixPos = -1;
		lastPos = GetLastPosInputIsAllowed(outText);
		if (lastPos < 0)
			return true;

		id = FindToken(lastPos, out s, out e, outText, outText.Length, true);
		width = GetFieldWidth(id);
		if (width == -1)
			width = e - s + 1;

		// If the last field is now shorter than its width, normalizing stops at it so the partial
		// field isn't reformatted.
		if (width != -1 && e - s + 1 < width)
		{
			lastPos = GetNextInputPos(outText, s, -1);
			if (lastPos < 0)
				return true;
			fixPos = s;
		}

		if (restrict)
		{
			bool isChanged;
			string fixedText = NormalizeText(outText, fixPos, out isChanged, outPos);
			outPos = GetCaretAfterFix(outText, outPos, fixedText);
			outText = fixedText;
		}
		return outText != null;
	}
	#endregion

	#region TryReplaceDateRange
	/// <summary>
	/// Pastes text into date text field by field from pos: variable fields take digits or names
	/// through InsertNumericToken, fixed fields through InsertDigitsToken, and TryAdvanceToken
	/// passes literals between them, consuming matching characters from the paste; the result is
	/// then normalized.
	/// </summary>
	protected virtual bool TryReplaceDateRange(string inText, int pos, string newText,
		out string outText, out int outPos, out bool isInputUsed)
	{
		int s, e;
		bool used = false;
		int id = 0;
		int index, before;
		StringBuilder stringBuilder;
		int inputLen;
		int consumed = 0;
		bool more = true;
		string convertedText;
		int width;
		int fixPos = -1;
		int lastStart = -1;
		bool inside = false;

		outText = null;
		outPos = 0;
		isInputUsed = false;

		if (newText == null || newText.Length == 0 || IsNumeric())
			return false;

		inputLen = newText.Length;
		stringBuilder = new StringBuilder(inText);
		index = pos;

		// Starting on a literal first consumes paste characters that match it.
		if (!IsInputAllowedAtPos(stringBuilder.ToString(), index))
		{
			consumed = SkipLiteralBefore(stringBuilder, index, newText, consumed, out index);
			if (consumed >= newText.Length)
				more = false;
		}

		convertedText = stringBuilder.ToString();
		id = FindToken(index, out s, out e, convertedText, convertedText.Length, true);

		while (more && id != -2 && consumed < inputLen)
		{
			if (id >= 1 && id <= 30 || id >= ExtDigit1Token && id <= ExtDigit4Token)
			{
				before = index;
				width = GetFieldWidth(id);
				int added;
				if (width == -1)
					added = InsertNumericToken(stringBuilder, ref index, id, s, e, newText, consumed);
				else
					added = InsertDigitsToken(stringBuilder, ref index, id, width, s, e, newText, consumed);

				// Each field that took characters records where the next write goes; if that is
				// still inside the text the whole text is normalized, otherwise only up to the
				// last field written.
				if (added > 0)
				{
					consumed += added;
					used = true;
					if (consumed >= newText.Length)
						outPos = before + added;
					lastStart = s;
					inside = index <= stringBuilder.Length;
					if (inside)
						fixPos = index;
				}
				else if (added < 0 || index == before)
				{
					more = false;
				}
			}

			if (more && consumed < newText.Length)
			{
				int oldLen = stringBuilder.Length;
				int oldConsumed = consumed;
				more = TryAdvanceToken(stringBuilder, index, newText, ref consumed, id, out id, out s, out e);
				if (oldLen != stringBuilder.Length)
				{
					used = true;
					if (consumed >= newText.Length)
						outPos = index + (consumed - oldConsumed);
				}
				if (more)
					index = s;
			}
		}

		isInputUsed = used || consumed > 0;
		if (outPos > stringBuilder.Length)
			outPos = stringBuilder.Length;

		outText = stringBuilder.ToString();
		if (fixPos == -1)
			return used;

		int limit = inside ? -1 : lastStart;
		bool isChanged;
		string fixedText = NormalizeText(outText, limit, out isChanged);
		if (fixedText == null)
			return false;

		outPos = GetCaretAfterFix(outText, outPos, fixedText);
		outText = fixedText;
		if (inside && !IsInputAllowedAtPos(outText, outPos))
		{
			int next = GetNextInputPos(outText, outPos, 1);
			if (next > 0)
				outPos = next;
		}
		return true;
	}

	/// <summary>
	/// Moves from one field to the next during a paste: a different editable token at pos is taken
	/// at once; otherwise separators and literal runs are skipped, consuming matching paste
	/// characters, and when text ends on a separator the next token is read from TokenCodes after
	/// lastToken with its bounds from width or measurement.
	/// </summary>
	protected bool TryAdvanceToken(StringBuilder stringBuilder, int pos, string newText, ref int consumed,
		int lastToken, out int token, out int start, out int end)
	{
		string text = stringBuilder.ToString();
		int id = FindToken(pos, out start, out end, text, text.Length, true);
		if (id != lastToken && IsAllowedToken(id))
		{
			token = id;
			return true;
		}

		if (IsAllowedToken(id))
		{
			id = FindToken(pos, out start, out end, text, text.Length, false);
			if (id == -2)
			{
				token = id;
				return false;
			}

			if (id != -4 && IsLiteralToken(id))
			{
				int k = 0;
				int count = TokenCodes.Length;
				while (k < count && TokenCodes[k] != lastToken)
					k++;

				// lastToken being last, or missing, ends the walk.
				if (k >= count - 1)
				{
					token = -2;
					return false;
				}

				int nextToken = TokenCodes[k + 1];
				if (id != nextToken)
				{
					int width = GetFieldWidth(nextToken);
					start = pos;
					id = nextToken;
					if (width > 0)
					{
						end = pos + width - 1;
					}
					else
					{
						width = MeasureToken(id, text, pos);
						if (width == 0 && pos == text.Length)
							end = pos - 1;
						else
							end = pos + width - 1;
					}
				}
			}
		}

		if (id == -4)
		{
			consumed = SkipLiteralBefore(stringBuilder, pos, newText, consumed, out pos);
			if (consumed >= newText.Length)
			{
				token = -2;
				return false;
			}
			text = stringBuilder.ToString();
			id = FindToken(pos, out start, out end, text, text.Length, true);
		}

		if (IsLiteralToken(id))
		{
			consumed = SkipSeparatorBefore(stringBuilder, pos, newText, consumed, out pos, id);
			if (consumed >= newText.Length)
			{
				token = -2;
				return false;
			}
			text = stringBuilder.ToString();
			id = FindToken(pos, out start, out end, text, text.Length, true);
		}

		token = id;
		return IsAllowedToken(id);
	}

	/// <summary>
	/// Writes characters into a variable-width field: a caret past a full field skips it, a caret
	/// at the start of a full field replaces it, and a caret inside a full field overwrites from
	/// there. Returns the characters taken, 0 to move on, or -1 when an empty field got nothing;
	/// "5" pasted at the start of "12" replaces it with "5".
	/// </summary>
	protected int InsertNumericToken(StringBuilder stringBuilder, ref int pos, int id, int start, int end,
		string newText, int consumed)
	{
		string part = null;
		int count = 0;
		bool partial = false;
		bool replaceAll = false;

		if (IsTextToken(id))
			return InsertTextToken(stringBuilder, ref pos, id, start, end, newText, consumed);

		int existing = end < start ? 0 : end - start + 1;
		int maxLen = GetTokenMaxLength(id);
		int room = maxLen - existing;
		count = MeasureToken(id, newText, consumed);

		if (pos > end)
		{
			if (existing == maxLen)
			{
				pos = end + 1;
				return 0;
			}
		}
		else if (pos == start)
		{
			if (maxLen == existing)
			{
				room = maxLen;
				if (count > 0)
					replaceAll = true;
			}
		}
		else if (room == 0)
		{
			room = maxLen - (pos - start);
			partial = true;
		}

		if (count > room)
			count = room;

		if (count == 0)
		{
			if (existing == 0)
				return -1;
			pos = end + 1;
			return 0;
		}

		if (replaceAll)
		{
			stringBuilder.Remove(start, existing);
			existing = 0;
		}
		else if (partial)
		{
			stringBuilder.Remove(pos, count);
			existing -= count;
		}

		if (consumed == 0 && count == newText.Length)
			part = newText;
		else
			part = newText.Substring(consumed, count);

		stringBuilder.Insert(pos, part);
		pos = start + existing + count;
		return count;
	}

	/// <summary>
	/// Matches the field text before pos plus the rest of the paste against the field's names, puts
	/// the full name in the field, and returns how many paste characters agreed with that name
	/// case-insensitively.
	/// </summary>
	protected int InsertTextToken(StringBuilder stringBuilder, ref int pos, int id, int start, int end,
		string newText, int consumed)
	{
		string typed = "";
		string match;
		int index, length, inputIndex, inputLen, matched;

		if (end >= start && pos > start)
		{
			int typedLen = pos - start;
			typed = stringBuilder.ToString(start, typedLen);
			typed += consumed == 0 ? newText : newText.Substring(consumed);
		}
		else
		{
			typed = newText;
			if (consumed > 0)
				typed = newText.Substring(consumed, newText.Length - consumed);
		}

		match = MatchTokenText(id, typed);
		if (match == null)
		{
			pos = end + 1;
			return 0;
		}

		if (end >= start)
			stringBuilder.Remove(start, end - start + 1);
		stringBuilder.Insert(start, match);

		index = pos - start;
		length = match.Length;
		inputIndex = consumed;
		inputLen = newText.Length;
		matched = 0;
		while (index < length && inputIndex < inputLen &&
			char.ToUpper(match[index], CultureInfo.InvariantCulture) == char.ToUpper(newText[inputIndex], CultureInfo.InvariantCulture))
		{
			index++;
			inputIndex++;
			matched++;
		}

		pos = start + length;
		return matched;
	}

	/// <summary>
	/// Writes into a fixed-width field: the kept text before pos, up to the remaining width from
	/// the paste and the rest of the old field form the new field text, which IsValidTokenValue
	/// checks and may rewrite; typing 1 at the start of "05" gives "15".
	/// </summary>
	protected int InsertDigitsToken(StringBuilder stringBuilder, ref int pos, int id, int width, int start, int end,
		string newText, int consumed)
	{
		int removeLen;
		int count = Math.Min(width - (pos - start), newText.Length - consumed);
		int keep = Math.Min(pos - start, stringBuilder.Length - start);
		string value = (keep > 0 ? stringBuilder.ToString(start, keep) : "") + (count > 0 ? newText.Substring(consumed, count) : "");
		int rest = end + 1 - (pos + count);
		if (rest > 0)
			value += stringBuilder.ToString(pos + count, rest);

		if (!IsValidTokenValue(id, ref value))
			return 0;

		removeLen = Math.Min(end - start + 1, stringBuilder.Length - start);
		if (removeLen > 0)
			stringBuilder.Remove(start, removeLen);
		stringBuilder.Insert(start, value);
		pos = start + width;
		return count;
	}
	#endregion

	#region GetDefaultToken
	/// <summary>
	/// Placeholder text for an empty field: zeros sized to the field, an empty string for name
	/// fields and zeros of the minimum width for fractions; any other id throws ArgumentException.
	/// </summary>
	protected virtual string GetDefaultToken(int id)
	{
		switch (id)
		{
			case 1:
			case 4:
			case 8:
			case 15:
			case 17:
			case 19:
			case 21:
			case 48:
				return "00";
			case 3:
			case 7:
			case 14:
				return "0";
			case 16:
			case 18:
			case 20:
				return "0";
			case 5:
			case 9:
				return "";
			case 6:
			case 10:
				return "";
			case 11:
			case 12:
			case 13:
				return "";
			case 2:
			case 49:
				return "0000";
			case 24:
			case 25:
			case 26:
			case 27:
				return "0";
			case 28:
			case 29:
				return new string('0', FractionMinWidth);
			case 22:
			case 23:
				return "";
			case 30:
				return "0";
			default:
				throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidFieldID"));
		}
	}
	#endregion

	#region Literal helpers
	/// <summary>
	/// Consumes the part of the literal run at pos that the paste repeats: each literal character
	/// is passed, and the paste index moves only when its character equals it; missing literal text
	/// is appended and newPos set after the literal.
	/// </summary>
	protected virtual int SkipLiteralBefore(StringBuilder stringBuilder, int pos, string newText, int consumed, out int newPos)
	{
		int index;
		int inputLen = newText != null ? newText.Length : 0;
		int builderLen = stringBuilder != null ? stringBuilder.Length : 0;
		string literal;
		int literalLen, literalStart, inputIndex;
		string text = stringBuilder != null ? stringBuilder.ToString() : "";

		newPos = pos + 1;
		if (inputLen == 0)
			return consumed;

		literal = GetTokenTextAt(pos, out literalStart, text);
		if (literal == null)
			return consumed;

		literalLen = literal.Length;
		index = pos - literalStart;
		inputIndex = consumed;
		for (; index < literalLen && inputIndex < inputLen; index++)
		{
			if (newText[inputIndex] == literal[index])
				inputIndex++;
		}

		if (builderLen < literalStart + index)
		{
			int missing = literalStart + index - builderLen;
			int from = literalLen - missing;
			stringBuilder.Append(literal.Substring(from));
		}

		newPos = literalStart + index;
		return inputIndex;
	}

	/// <summary>
	/// Like SkipLiteralBefore for date or time separators: a paste character matches if it is the
	/// regional separator character or the fallback '/' or ':'.
	/// </summary>
	protected virtual int SkipSeparatorBefore(StringBuilder stringBuilder, int pos, string newText, int consumed,
		out int newPos, int id)
	{
		int index;
		int inputLen = newText != null ? newText.Length : 0;
		int builderLen = stringBuilder != null ? stringBuilder.Length : 0;
		string separator, fallback;
		int separatorLen, inputIndex;

		newPos = pos + 1;
		if (inputLen == 0)
			return consumed;

		separator = id == 44 ? GetRegionalSettings().TimeSeparator : GetRegionalSettings().DateSeparator;
		fallback = id == 44 ? ":" : "/";
		if (separator == null)
			separator = fallback;

		separatorLen = separator.Length;
		index = 0;
		inputIndex = consumed;
		for (; index < separatorLen && inputIndex < inputLen; index++)
		{
			if (newText[inputIndex] == separator[index] || newText[inputIndex] == fallback[0])
				inputIndex++;
		}

		if (builderLen < pos + index)
			stringBuilder.Append(separator.Substring(0, index));

		newPos = pos + index;
		return inputIndex;
	}

	/// <summary>
	/// Returns the literal text under pos, either a run from MaskText or a regional separator, with
	/// start at the section start; null when pos is on a field or past the mask.
	/// </summary>
	protected virtual string GetTokenTextAt(int pos, out int start, string text)
	{
		int literalIndex = 0;
		int tokenIndex = 0;
		bool atLiteral;
		int cur = 0;
		bool more = true;
		int tokenCount, literalCount;
		int literalStart = 0;
		int literalLen = 0;
		int token = 0;
		int len = text != null ? text.Length : 0;

		start = -1;
		if (pos < 0)
			return "";

		int lead, trail;
		if (IsNumeric() && TryGetDigitBounds(text, out lead, out trail))
		{
			cur = lead;
			len -= trail;
		}

		atLiteral = true;
		tokenCount = TokenCodes.Length;
		literalCount = FieldLengths.Length;
		while (cur <= pos & more)
		{
			if (atLiteral)
			{
				if (literalIndex < literalCount)
				{
					if (FieldLengths[literalIndex] > 0)
					{
						start = cur;
						literalStart = FieldStarts[literalIndex];
						literalLen = FieldLengths[literalIndex];
						cur += literalLen;
					}
					literalIndex++;
					atLiteral = false;
				}
				else
				{
					literalLen = 0;
					more = false;
				}
			}
			else if (tokenIndex < tokenCount)
			{
				start = cur;
				token = TokenCodes[tokenIndex++];
				int width = GetFieldWidth(token);
				if (width == -1)
				{
					width = MeasureToken(token, text, cur);
					if (width == 0 && cur == len)
						width = 1;
				}
				cur += width;
				atLiteral = true;
			}
			else
			{
				more = false;
			}
		}

		bool isSeparator = atLiteral && IsLiteralToken(token);
		if (cur < pos || (atLiteral && !isSeparator || !more && tokenIndex == tokenCount && literalIndex == literalCount))
			return null;

		if (isSeparator)
			return GetSeparatorText(token);
		return MaskText.Substring(literalStart, literalLen);
	}

	/// <summary>
	/// Regional decimal, date or time separator with fallbacks '.', '/' and ':' when empty; other
	/// literal ids give an empty string.
	/// </summary>
	protected string GetSeparatorText(int id)
	{
		if (!IsLiteralToken(id))
			return "";

		IRegionalSettings rs = GetRegionalSettings();
		string str = "";
		switch (id)
		{
			case 42:
				str = MaskKind == MaskType.Currency ? rs.CurrencyDecimalSeparator : rs.DecimalSeparator;
				if (str == null || str.Length == 0)
					str = ".";
				break;
			case 43:
				str = rs.DateSeparator;
				if (str == null || str.Length == 0)
					str = "/";
				break;
			case 44:
				str = rs.TimeSeparator;
				if (str == null || str.Length == 0)
					str = ":";
				break;
		}
		return str;
	}
	#endregion

	#region IsValidTokenValue
	/// <summary>
	/// Parses field text and checks its range for the token; empty text passes. Years from 0 to
	/// 9999 are rewritten: token 2 to four digits, token 1 to its last two digits and token 30 to
	/// its last two with at least one digit.
	/// </summary>
	protected virtual bool IsValidTokenValue(int id, ref string text)
	{
		int len = text != null ? text.Length : 0;
		object value = null;
		bool isMinus;
		int number = -1;

		if (len == 0)
			return true;

		try
		{
			int fractionLen;
			value = ParseToken(id, text, 0, len, false, out isMinus, out fractionLen);
		}
		catch (ArgumentException)
		{
			return false;
		}

		if (value == null)
			return false;

		if (typeof(int).IsInstanceOfType(value))
			number = (int)value;

		switch (id)
		{
			case 1:
			case 2:
			case 30:
				if (number >= 0 && number <= 9999)
				{
					if (id == 30)
						text = (number % 100).ToString("d1");
					else if (id == 1)
						text = (number % 100).ToString("d2");
					else
						text = number.ToString("d4");
					return true;
				}
				break;
			case 14:
			case 15:
				if (number >= 1 && number <= 12)
					return true;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
				{
					int months = 12;
					IRegionalSettings rs = GetRegionalSettings();
					Calendar calendar = rs != null ? rs.Calendar : null;
					// Month fields allow 13 on a Hebrew calendar, else 12.
					if (calendar != null && typeof(HebrewCalendar).IsInstanceOfType(calendar))
						months = 13;
					if (number >= 1 && number <= months)
						return true;
					break;
				}
			case 11:
			case 12:
			case 13:
				{
					string[] eras = GetEraAbbreviations();
					if (number >= 1 && number <= eras.Length)
						return true;
					break;
				}
			case 16:
			case 17:
				if (number >= 0 && number <= 23)
					return true;
				break;
			case 7:
			case 8:
				if (number >= 1 && number <= 31)
					return true;
				break;
			case 9:
			case 10:
				if (number >= 1 && number <= 7)
					return true;
				break;
			case 18:
			case 19:
			case 20:
			case 21:
				if (number >= 0 && number <= 59)
					return true;
				break;
			case 22:
			case 23:
				if (number >= 0 && number <= 1)
					return true;
				break;
			case 47:
			case 48:
			case 49:
				if (number >= 0 && number <= 9999)
					return true;
				break;
			default:
				return false;
		}
		return false;
	}
	#endregion

	#region TryDeleteFromField
	/// <summary>
	/// Handles one field of a date deletion and returns the next position to process, or -1 to
	/// stop. A range running to the end removes the rest of the text, Simple kinds remove the range
	/// as is, name fields take the closest name to what remains when restricting, and digit fields
	/// are refilled from their defaults.
	/// </summary>
	protected virtual int TryDeleteFromField(StringBuilder stringBuilder, int index, int from, ref int last,
		ref bool changed, bool toEnd, bool restrict)
	{
		int next = -1;
		int id, start, end;
		string value;
		bool isText = false;
		string text = stringBuilder.ToString();
		int len = text.Length;
		bool isSimple = MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleTime;

		if (index >= 0 && index <= last)
		{
			id = FindToken(index, out start, out end, text, len, false);
			// On a literal, the following token is checked; if it is no field either, processing
			// continues after the literal.
			if ((id < 1 || id > 30) && id != ExtDigit1Token && id != ExtDigit2Token && id != ExtDigit4Token)
			{
				if (!isSimple || isSimple && end + 1 != len)
				{
					int savedEnd = end;
					id = FindToken(end + 1, out start, out end, text, len, false);
					if (id < 1 || id > 30)
						return savedEnd + 1;
				}
			}

			if (isSimple || last >= start && from <= end)
			{
				if (toEnd && start >= from)
				{
					changed = true;
					stringBuilder.Remove(start, len - start);
					last = stringBuilder.Length - 1;
					return last + 1;
				}

				isText = IsTextToken(id);
				string remaining = SliceWithoutRange(text, start, end, from, last);
				int fieldLen = end - start + 1;

				if (MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleTime || MaskKind == MaskType.SimpleDateTime)
				{
					stringBuilder.Remove(index, last - from + 1);
					changed = true;
					return next;
				}

				if (isText)
				{
					if (!restrict)
					{
						if (last > end)
							next = GetNextInputPos(text, end + 1, 1);
						return next;
					}

					string match = MatchTokenText(id, remaining);
					if (match != null)
					{
						stringBuilder.Remove(start, end - start + 1);
						stringBuilder.Insert(start, match);
						int delta = match.Length - fieldLen;
						last = last + delta;
						end += delta;
						changed = true;
						if (last > end)
							next = GetNextInputPos(stringBuilder.ToString(), end + 1, 1);
						return next;
					}
				}
				else
				{
					if (GetFieldWidth(id) == -1 && (restrict || remaining.Length > 0))
					{
						if (remaining.Length == 0)
							value = GetDefaultToken(id);
						else
							value = remaining;
					}
					else
					{
						// Fixed fields are padded with placeholder characters to the maximum
						// length on the side the deletion came from: deleting the 1 of "12" at the
						// field start leaves "2" and gives "02".
						int maxLen = GetTokenMaxLength(id);
						value = GetDefaultToken(id);
						int pad = maxLen - remaining.Length;
						if (value.Length < pad)
							value = new string(value[0], pad);
						else if (value.Length > pad)
							value = value.Substring(0, pad);

						if (from == start)
							value += remaining;
						else
							value = remaining + value;
					}

					stringBuilder.Remove(start, fieldLen);
					stringBuilder.Insert(start, value);
					int delta = value.Length - fieldLen;
					last = last + delta;
					end += delta;
					changed = true;
					if (last > end)
						next = GetNextInputPos(stringBuilder.ToString(), end + 1, 1);
					return next;
				}
			}
			next = GetNextInputPos(stringBuilder.ToString(), end + 1, 1);
		}
		return next;
	}
	#endregion

	#region FormatState
	protected string FormatState(MaskedValue state, out bool changed)
	{
		return FormatStateValue(state, out changed, false);
	}

	/// <summary>
	/// Normalizes the state, clamps it to the minimum and, only if that left it unchanged, to the
	/// maximum, then renders it; a normalize failure or a -1 clamp result gives null.
	/// </summary>
	protected virtual string FormatStateValue(MaskedValue state, out bool changed, bool wrap)
	{
		int minResult = 0;
		int maxResult = 0;
		changed = false;

		if (state == null)
			return null;

		try
		{
			changed = state.Normalize();
		}
		catch (ArgumentException)
		{
			return null;
		}

		minResult = ClampToMinimum(ref state, wrap);
		if (minResult == -1)
			return null;

		if (minResult == 0)
		{
			maxResult = ClampToMaximum(ref state, wrap);
			if (maxResult == -1)
				return null;
		}
		return BuildText(state);
	}

	protected virtual string NormalizeText(string text, int limit, out bool changed)
	{
		return NormalizeText(text, limit, out changed, -1);
	}

	/// <summary>
	/// Normalizes text by parsing and formatting it: empty numeric text becomes "0", a positive
	/// limit normalizes only the text before it and keeps the rest unchanged, and keepPos makes the
	/// field there win over others of its date group.
	/// </summary>
	protected virtual string NormalizeText(string text, int limit, out bool changed, int keepPos)
	{
		changed = false;
		if (limit == 0 || text == null || text.Length == 0)
		{
			if (IsNumeric())
				text = "0";
			else
				return text;
		}

		string part = text;
		if (limit > 0)
			part = text.Substring(0, limit);

		MaskedValue state;
		if (keepPos > -1)
		{
			int start, end;
			int token = FindToken(keepPos, out start, out end, part, part.Length, false);
			state = CreateState(part, token, start);
		}
		else
		{
			state = CreateState(part);
		}

		if (state == null)
			return null;

		part = FormatState(state, out changed);
		if (part == null)
			return null;

		if (limit > -1 && limit < text.Length)
			part += text.Substring(limit, text.Length - limit);

		// changed is true only when the final text differs from the input.
		changed = part.CompareTo(text) != 0;
		return part;
	}

	/// <summary>
	/// Checks the state against the minimum; with wrap, the maximum is passed as the value to wrap
	/// to when one exists.
	/// </summary>
	protected virtual int ClampToMinimum(ref MaskedValue state, bool wrap)
	{
		int result = 0;
		object other = null;
		if (wrap)
		{
			other = MaximumValue;
			wrap = other != null;
		}
		object limit = MinimumValue;
		if (limit != null)
			result = state.ValidateMinimum(limit, wrap, other);
		return result;
	}

	protected virtual int ClampToMaximum(ref MaskedValue state, bool wrap)
	{
		int result = 0;
		object other = null;
		if (wrap)
		{
			other = MinimumValue;
			wrap = other != null;
		}
		object limit = MaximumValue;
		if (limit != null)
			result = state.ValidateMaximum(limit, wrap, other);
		return result;
	}
	#endregion

	#region IncrementValue
	/// <summary>
	/// Steps the value by processKey for numeric and Date, DateTime and Time masks; true only when
	/// the text actually changed.
	/// </summary>
	public virtual bool IncrementValue(string sourceText, int s, object processKey,
		bool wrap, object originalValue, out string newText, out int s2)
	{
		int intResult = 0;

		newText = null;
		s2 = 0;
		if (processKey == null)
			return false;

		switch (MaskKind)
		{
			case MaskType.Integer:
			case MaskType.Float:
			case MaskType.Double:
			case MaskType.Decimal:
			case MaskType.Currency:
			case MaskType.Percent:
				intResult = IncrementNumber(sourceText, s, processKey, wrap, originalValue, out newText, out s2);
				break;
			case MaskType.Date:
			case MaskType.Time:
			case MaskType.DateTime:
				intResult = IncrementDate(sourceText, s, processKey, wrap, originalValue, out newText, out s2);
				break;
			default:
				return false;
		}

		return intResult == 1;
	}

	/// <summary>
	/// Adds processKey to the numeric value, or to originalValue when the text has none, then
	/// clamps or wraps at the bounds: past the maximum gives the minimum when wrapping and the
	/// maximum otherwise, and the same for the minimum. Returns 0 when the value didn't change.
	/// </summary>
	protected virtual int IncrementNumber(string enteredText, int key, object processKey, bool wrap,
		object originalValue, out string outText, out int outPos)
	{
		MaskedValue btVal;
		object val;
		bool intType;
		int cashValue = 0;
		double dblValue = 0;
		// Percent values and bounds are compared in units multiplied by 100, so a step of 1 moves
		// one shown percentage point.
		object MaximumValueCopy = MaskKind == MaskType.Percent && MaxValue != null ? Convert.ToDouble(MaxValue) * 100d : MaxValue;
		object MinimumValueCopy = MaskKind == MaskType.Percent && MinValue != null ? Convert.ToDouble(MinValue) * 100d : MinValue;

		outText = null;
		outPos = key;

		btVal = CreateState(enteredText);
		if (btVal == null)
			return -1;

		val = btVal.GetValue();

		if (MaskKind == MaskType.Percent && val != null)
			val = (double)val * 100d;

		intType = MaskKind == MaskType.Integer;
		if (intType)
		{
			cashValue = (val != null) ? Convert.ToInt32(val) : Convert.ToInt32(originalValue);
			cashValue += Convert.ToInt32(processKey);

			if (Convert.ToInt32(processKey) > 0)
			{
				// With maximum 10, value 9 and step 5, the sum 14 becomes 10, or the minimum when
				// wrapping.
				if (MaximumValueCopy != null && cashValue > Convert.ToInt32(MaximumValueCopy))
					cashValue = wrap && MinimumValueCopy != null ? Convert.ToInt32(MinimumValueCopy) : Convert.ToInt32(MaximumValueCopy);
			}
			else if (MinimumValueCopy != null && cashValue < Convert.ToInt32(MinimumValueCopy))
			{
				cashValue = wrap && MaximumValueCopy != null ? Convert.ToInt32(MaximumValueCopy) : Convert.ToInt32(MinimumValueCopy);
			}

			if (val != null && cashValue == Convert.ToInt32(val))
				return 0;
		}
		else
		{
			double fIncrement = Convert.ToDouble(processKey);
			// A float step is rounded to the decimals its text shows (7 if it has no separator),
			// so 0.1f is rounded to one decimal before adding.
			if (processKey is float)
			{
				string str2 = processKey.ToString();
				int num1 = str2.IndexOf(MaskKind == MaskType.Currency ? Regional.CurrencyDecimalSeparator : Regional.DecimalSeparator);
				int dig = 7;
				if (num1 != -1)
					dig = str2.Length - num1 - 1;
				fIncrement = NumberRounding.RoundFloat(fIncrement, dig);
			}
			dblValue = (val != null) ? Convert.ToDouble(val) : Convert.ToDouble(originalValue);
			dblValue += fIncrement;

			if (Convert.ToDouble(processKey) > 0d)
			{
				if (MaximumValueCopy != null && dblValue > Convert.ToDouble(MaximumValueCopy))
					dblValue = wrap && MinimumValueCopy != null ? Convert.ToDouble(MinimumValueCopy) : Convert.ToDouble(MaximumValueCopy);
			}
			else if (MinimumValueCopy != null && dblValue < Convert.ToDouble(MinimumValueCopy))
			{
				dblValue = wrap && MaximumValueCopy != null ? Convert.ToDouble(MaximumValueCopy) : Convert.ToDouble(MinimumValueCopy);
			}

			if (val != null && dblValue == Convert.ToDouble(val))
				return 0;
		}

		btVal.TrySetValue(intType ? cashValue : dblValue, MaskKind, null);
		outText = BuildText(btVal);
		// The caret is recomputed only when the text changed.
		if (outText != null && enteredText != outText)
			outPos = GetCaretAfterSet(enteredText, key, outText);
		return 1;
	}

	/// <summary>
	/// Steps the date field under the caret by processKey; empty text starts from originalValue and
	/// steps the first token, and the result is formatted with wrap and the caret kept in the same
	/// field.
	/// </summary>
	protected virtual int IncrementDate(string sourceText, int s, object processKey,
		bool wrap, object originalValue, out string newText, out int s2)
	{
		MaskedValue dateVal;
		int identifier;
		int begPos = 0;
		int endPos = 0;
		int yearVal = -1;

		newText = null;
		s2 = s;

		dateVal = CreateState(sourceText);
		if (dateVal == null)
			return -1;

		bool changed;
		string eText;

		if (dateVal.EmptyFlag)
		{
			CalendarInfo eras = null;
			if (HasDatePart())
			{
				IRegionalSettings rs = GetRegionalSettings();
				if (dateVal.CalendarSetting == null)
				{
					eras = CreateEraInfo();
				}
				else if (rs.Calendar is JapaneseCalendar)
				{
					if (Convert.ToInt32(processKey) == -1 || Convert.ToInt32(processKey) == 1)
					{
						if (dateVal.CalendarSetting != null && OriginalValue == null && InitialStore is DateTime)
							eras = CreateEraInfo();
					}
				}
			}

			// Empty text with no original DateTime to start from can't be stepped.
			if (TokenCodes.Length == 0 || originalValue == null || !dateVal.TrySetValue((DateTime)originalValue, MaskKind, eras))
				return -1;

			identifier = TokenCodes[0];
			s = FieldLengths.Length != 0 ? FieldLengths[0] : 0;
		}
		else
		{
			identifier = FindToken(s, out begPos, out endPos, sourceText, sourceText.Length, true);
			// A caret right at the start of a literal steps the field to its left.
			if (identifier == -2 || (identifier == -4 || IsLiteralToken(identifier)) && s == begPos)
			{
				if (s > 0)
					identifier = FindToken(s - 1, out begPos, out endPos, sourceText, sourceText.Length, true);
			}
			if (identifier < 1 || IsLiteralToken(identifier))
				return -1;
		}

		if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Date)
		{
			// A missing year is taken from originalValue when it is a DateTime, int or float.
			if (dateVal.YearPart == -1 && originalValue != null)
			{
				if (typeof(DateTime).IsInstanceOfType(originalValue))
					yearVal = ((DateTime)originalValue).Year;
				else if (typeof(int).IsInstanceOfType(originalValue))
					yearVal = (int)originalValue;
				else if (typeof(float).IsInstanceOfType(originalValue))
					yearVal = (int)(float)originalValue;
			}
		}

		if (!dateVal.AddToField(identifier, Convert.ToInt32(processKey), yearVal))
			return -1;

		eText = FormatStateValue(dateVal, out changed, wrap);
		if (eText != null)
			s2 = GetCaretAfterEdit(sourceText, identifier, begPos, endPos, s, eText);

		newText = eText;
		if (newText != null)
			return 1;
		return -1;
	}
	#endregion

	#region Regional settings
	/// <summary>
	/// Falls back to the default settings when no Regional settings are set.
	/// </summary>
	private IRegionalSettings GetRegionalSettings()
	{
		IRegionalSettings settings = Regional;
		if (settings == null)
			settings = RegionalSettings.DefaultSettings;
		return settings;
	}
	#endregion

	#region Name parsing
	/// <summary>
	/// Name parsers return the 1-based index of the closest name and its length in matchLength, or
	/// -1.
	/// </summary>
	protected virtual int ParseAbbrevMonth(string text, out int matchLength)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] names = rs.AbbreviatedMonthNames;
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	protected virtual int ParseMonthName(string text, out int matchLength)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] names = rs.MonthNames;
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	protected virtual int ParseAbbrevDay(string text, out int matchLength)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] names = rs.AbbreviatedDayNames;
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	protected virtual int ParseDayName(string text, out int matchLength)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] names = rs.DayNames;
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	/// <summary>
	/// Gives 1 only when the PM designator is closest; no match also gives 0, the same as AM.
	/// </summary>
	protected virtual int ParseAmPm(string text, out int matchLength)
	{
		string[] names = GetAmPmDesignators();
		matchLength = 0;
		if (names[0] == null || names[1] == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		return index == 1 ? 1 : 0;
	}

	protected virtual int ParseAbbrevEra(string text, out int matchLength)
	{
		string[] names = GetEraAbbreviations();
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	protected virtual int ParseEraName(string text, out int matchLength)
	{
		string[] names = GetEraNames();
		matchLength = 0;
		if (names == null)
			return -1;
		int index = FindClosestName(names, text, out matchLength);
		if (index != -1)
			return index + 1;
		return -1;
	}

	/// <summary>
	/// Among names for which CompareIgnoreCasePrefix returns 0 it keeps the one whose length is
	/// nearest the text's, stopping at an exact length; for text of length 3 with candidates of
	/// lengths 5 and 4, the 4 wins, and the earlier name wins ties.
	/// </summary>
	protected static int FindClosestName(string[] names, string text, out int matchLength)
	{
		bool searching = true;
		int index = 0;
		int textLen;
		int best = -1;
		int bestLen = -1;

		matchLength = 0;
		if (names == null)
			return -1;

		textLen = text != null ? text.Length : 0;
		if (textLen == 0)
			return -1;

		int count = names.Length;
		for (; index < count & searching; index++)
		{
			if (DateFieldEditor.CompareIgnoreCasePrefix(names[index], text) == 0)
			{
				int nameLen = names[index].Length;
				if (nameLen == textLen || best == -1 || Math.Abs(textLen - nameLen) < Math.Abs(textLen - bestLen))
				{
					bestLen = nameLen;
					best = index;
					if (nameLen == textLen)
						searching = false;
				}
			}
		}

		if (best == -1)
			return -1;

		matchLength = bestLen;
		return best;
	}
	#endregion

	#region Text helpers
	/// <summary>
	/// Returns the field text from start to end without the part that overlaps from..to; for "abcd"
	/// at 0..3 without 1..2 this gives "ad".
	/// </summary>
	protected string SliceWithoutRange(string text, int start, int end, int from, int to)
	{
		int len = text.Length;
		if (end < start || end >= len || start >= len)
			return "";

		if (from < start)
			from = start;
		if (to > end)
			to = end;

		if (start > to || end < from)
			return text.Substring(start, end - start + 1);

		string head = start < from ? text.Substring(start, Math.Min(end, from) - start) : "";
		string tail = end > to ? text.Substring(to + 1, end - to) : "";
		return head + tail;
	}

	protected string SliceWithoutRange(StringBuilder text, int start, int end, int from, int to)
	{
		int len = text.Length;
		if (end < start || end >= len || start >= len)
			return "";

		if (from < start)
			from = start;
		if (to > end)
			to = end;

		if (start > to || end < from)
			return text.ToString(start, end - start + 1);

		string head = start < from ? text.ToString(start, Math.Min(end, from) - start) : "";
		string tail = end > to ? text.ToString(to + 1, end - to) : "";
		return head + tail;
	}

	protected bool IsAllowedToken(int id)
	{
		return id >= 1 && id <= 30 || id >= ExtDigit1Token && id <= ExtDigit4Token;
	}

	/// <summary>
	/// Full name from the token's list closest to the typed text, or null.
	/// </summary>
	protected string MatchTokenText(int id, string text)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string[] names = GetTokenNames(id, rs);
		int matchLength;
		int index = FindClosestName(names, text, out matchLength);
		if (index < 0)
			return null;
		return names[index];
	}

	/// <summary>
	/// Collects the literal text before the first field: it stops as soon as the token read isn't a
	/// separator, so a mask that opens with a field token yields an empty string.
	/// </summary>
	protected string BuildInitialText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		bool atLiteral = false;
		int literalIndex = 0;
		int tokenIndex = 0;
		int literalCount = FieldLengths.Length;
		int tokenCount = TokenCodes.Length;
		bool more = true;
		int token = 0;

		do
		{
			if (atLiteral)
			{
				if (literalIndex < literalCount)
				{
					token = -4;
					int start = FieldStarts[literalIndex];
					int len = FieldLengths[literalIndex++];
					if (len > 0)
						stringBuilder.Append(MaskText, start, len);
					atLiteral = false;
				}
				else
				{
					more = false;
				}
			}
			else if (tokenIndex < tokenCount)
			{
				token = TokenCodes[tokenIndex++];
				if (IsLiteralToken(token))
					stringBuilder.Append(GetSeparatorText(token));
				atLiteral = true;
			}
			else
			{
				more = false;
			}
		} while (more & atLiteral && IsLiteralToken(token));

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Gives the format code for pos: "-" over a negative sign affix, a backslash plus the
	/// character on a literal, otherwise the token's code such as "dd" or ".9".
	/// </summary>
	public virtual string GetFormatStringAtPos(string text, int pos)
	{
		int len = text == null ? 0 : text.Length;
		int start, end;
		string result = "";
		int token, lead, trail;
		bool negative;

		if (IsNumeric() && TryParseSign(text, out negative, out lead, out trail))
		{
			if (negative)
			{
				if (pos < lead || pos >= len - trail)
					return "-";
			}
		}

		if (pos > len || pos < 0)
			return result;

		token = FindToken(pos, out start, out end, text, len, true);
		if (token == -4)
		{
			char ch = ' ';
			if (pos == len)
			{
				result = GetTokenTextAt(pos, out start, text);
				if (pos - start < result.Length)
					ch = result[pos - start];
			}
			else
			{
				ch = text[pos];
			}
			return string.Concat("\\", ch.ToString());
		}
		return GetFormatString(text, pos, token);
	}

	protected string GetFormatString(string text, int pos, int id)
	{
		if (id < 1 || id > 30)
		{
			if (!IsLiteralToken(id))
				return "";
		}

		switch (id)
		{
			case 1:
				return "yy";
			case 2:
				return "yyyy";
			case 3:
				return "M";
			case 4:
				return "MM";
			case 5:
				return "MMM";
			case 6:
				return "MMMM";
			case 7:
				return "d";
			case 8:
				return "dd";
			case 9:
				return "ddd";
			case 10:
				return "dddd";
			case 11:
				return "g";
			case 12:
				return "gg";
			case 13:
				return "gggg";
			case 14:
				return "h";
			case 16:
				return "H";
			case 15:
				return "hh";
			case 17:
				return "HH";
			case 18:
				return "m";
			case 19:
				return "mm";
			case 20:
				return "s";
			case 21:
				return "ss";
			case 22:
				return "t";
			case 23:
				return "tt";
			case 24:
			case 25:
				return "9";
			case 26:
			case 27:
				return "9.";
			case 28:
			case 29:
				return ".9";
			case 42:
				return ".";
			case 43:
				return "/";
			case 44:
				return ":";
			case 45:
				return "$";
			case 46:
				return "%";
			default:
				return "";
		}
	}
	#endregion

	#region CurrencySymbol and Negative sign helpers
	/// <summary>
	/// Wraps digits in the regional sign and currency affixes for the kind.
	/// </summary>
	protected string ToDisplayNumber(string inText, bool isMinus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		int countSym, countMinus;
		return MaskedValue.WrapWithAffixes(inText, rs.NumberNegativePattern,
			rs.CurrencyNegativePattern, rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency && !CurrencySymbolShown) ? null : rs.CurrencySymbol,
			isMinus, (MaskKind == MaskType.Currency),
			rs.PercentNegativePattern, rs.PercentPositivePattern, rs.PercentSign, PositiveSignAllowed,
			out countSym, out countMinus);
	}

	protected void ApplyNumberPattern(StringBuilder stringBuilder, bool isMinus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		int countSym, countMinus;
		MaskedValue.InsertAffixes(stringBuilder, rs.NumberNegativePattern,
			rs.CurrencyNegativePattern, rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency && !CurrencySymbolShown) ? null : rs.CurrencySymbol,
			isMinus, (MaskKind == MaskType.Currency),
			rs.PercentNegativePattern, rs.PercentPositivePattern, rs.PercentSign, PositiveSignAllowed,
			out countSym, out countMinus);
	}

	protected bool IsNegativeText(string inText)
	{
		int countSym, countMinus;
		bool isMinus;
		return TryParseSign(inText, out isMinus, out countSym, out countMinus);
	}

	protected bool IsNegativeFormatted(string inText, out bool isMinus)
	{
		int countSym, countMinus;
		return TryParseSign(inText, out isMinus, out countSym, out countMinus);
	}

	protected bool TryGetDigitBounds(string inText, out int countSym, out int countMinus)
	{
		bool isMinus;
		return TryParseSign(inText, out isMinus, out countSym, out countMinus);
	}

	/// <summary>
	/// Matches the regional sign and currency patterns; countSym and countMinus receive the leading
	/// and trailing affix lengths that FindToken and GetTextAt use as digit bounds.
	/// </summary>
	protected bool TryParseSign(string inText, out bool isMinus, out int countSym, out int countMinus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		return MaskedValue.TryMatchAffixes(inText, rs.NumberNegativePattern,
			rs.CurrencyNegativePattern, rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency && !CurrencySymbolShown) ? null : rs.CurrencySymbol,
			(MaskKind == MaskType.Currency),
			rs.PercentNegativePattern, rs.PercentPositivePattern, rs.PercentSign, PositiveSignAllowed,
			out isMinus, out countSym, out countMinus);
	}

	/// <summary>
	/// Removes the sign and currency affixes, leaving the digit text that field positions are
	/// computed on.
	/// </summary>
	internal string NormalizeSign(string inText, bool isMinus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		return MaskedValue.StripAffixes(inText, rs.NumberNegativePattern,
			rs.CurrencyNegativePattern, rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency && !CurrencySymbolShown) ? null : rs.CurrencySymbol,
			isMinus, (MaskKind == MaskType.Currency),
			rs.PercentNegativePattern, rs.PercentPositivePattern, rs.PercentSign,
			PositiveSignAllowed);
	}

	/// <summary>
	/// Shifts a position and length to account for affixes removed by NormalizeSign.
	/// </summary>
	protected void AdjustBounds(int pos, ref int index, ref int count, bool isMinus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		MaskedValue.AdjustSelection(pos, ref index, ref count,
			rs.NumberNegativePattern, rs.CurrencyNegativePattern,
			rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency) && !CurrencySymbolShown ? null : rs.CurrencySymbol, isMinus,
			(MaskKind == MaskType.Currency), rs.PercentNegativePattern,
			rs.PercentPositivePattern, rs.PercentSign, PositiveSignAllowed);
	}

	protected void GetPatternLengths(bool isMinus, out int countMinus, out int countPlus)
	{
		IRegionalSettings rs = GetRegionalSettings();
		string str1, str2;
		MaskedValue.SelectAffixes(rs.NumberNegativePattern, rs.CurrencyNegativePattern,
			rs.CurrencyPositivePattern, rs.NegativeSign,
			(MaskKind == MaskType.Currency) && !CurrencySymbolShown ? null : rs.CurrencySymbol, isMinus,
			MaskKind == MaskType.Currency, rs.PercentNegativePattern,
			rs.PercentPositivePattern, rs.PercentSign, PositiveSignAllowed,
			out str1, out str2);
		countMinus = str1.Length;
		countPlus = str2.Length;
	}

	/// <summary>
	/// Differences in the two affix lengths between negative and positive patterns; TryStepBoundary
	/// moves the caret by the first.
	/// </summary>
	protected void GetSignLengthDelta(out int countMinus, out int countPlus)
	{
		int c, p;
		GetPatternLengths(true, out c, out p);
		int m1, p2;
		GetPatternLengths(false, out m1, out p2);
		countMinus = c - m1;
		countPlus = p - p2;
	}
	#endregion

	#region Token classification
	protected static bool IsLiteralToken(int id)
	{
		return id >= 42 && id <= 46;
	}
	/// <summary>
	/// True for the one-or-two-digit tokens 3, 7, 14, 16, 18 and 20.
	/// </summary>
	public static bool IsPaddedToken(int sec)
	{
		switch (sec)
		{
			case 3:
			case 7:
			case 14:
			case 16:
			case 18:
			case 20:
				return true;
			default:
				return false;
		}
	}
	/// <summary>
	/// True for tokens 1 to 30 except the name tokens.
	/// </summary>
	public static bool IsFieldToken(int id)
	{
		if (id < 1 || id > 30)
			return false;

		if (id == 5 || id == 6 ||
			id == 9 || id == 10 ||
			id == 11 || id == 12 || id == 13 ||
			id == 22 || id == 23)
			return false;

		return true;
	}
	#endregion

	#region Calendar helpers
	protected bool IsGregorianCalendar()
	{
		IRegionalSettings rs = GetRegionalSettings();

		if (rs == null)
			return true;

		Calendar cal = rs.Calendar;

		if (cal == null)
			return true;
		return typeof(GregorianCalendar).IsInstanceOfType(cal);
	}
	protected string[] GetEraAbbreviations()
	{
		return BuildEraNames(false);
	}
	protected string[] GetEraNames()
	{
		return BuildEraNames(true);
	}
	/// <summary>
	/// Uses the regional calendar when the current culture lists a calendar of the same type,
	/// otherwise the format's own calendar; names are listed for era numbers 1 upward, from the
	/// custom era calendar on a Japanese calendar, and null when the calendar has no eras.
	/// </summary>
	protected string[] BuildEraNames(bool longNames)
	{
		IRegionalSettings rs = GetRegionalSettings();
		DateTimeFormatInfo dtFormat = (DateTimeFormatInfo)rs.DateTimeFormat.Clone();
		Calendar calendar = rs.Calendar;
		Calendar[] optionalCalendars = CultureInfo.CurrentCulture.OptionalCalendars;
		bool supported = false;
		int[] eras;
		string[] strs;

		foreach (Calendar optional in optionalCalendars)
		{
			if (optional.GetType().Equals(calendar.GetType()))
			{
				supported = true;
				break;
			}
		}

		if (supported)
			dtFormat.Calendar = calendar;
		else
			calendar = dtFormat.Calendar;

		eras = calendar.Eras;
		JapaneseEraCalendar eraCalendar = CustomEraCalendar as JapaneseEraCalendar;
		if (calendar is JapaneseCalendar && eraCalendar != null)
		{
			strs = new string[eraCalendar.Eras.Length];
			for (int i = 0; i < eraCalendar.Eras.Length; i++)
				strs[i] = longNames ? eraCalendar.FindEraByNumber(i + 1).EraName : eraCalendar.FindEraByNumber(i + 1).AbbreviatedEraName;
		}
		else
		{
			int cnt = eras != null ? eras.Length : 0;
			if (cnt == 0)
				return null;

			strs = new string[cnt];
			for (int i = 0; i < cnt; i++)
				strs[i] = longNames ? dtFormat.GetEraName(i + 1) : dtFormat.GetAbbreviatedEraName(i + 1);
		}
		return strs;
	}
	/// <summary>
	/// Built from the helper's era infos on first use when IsGetFromReflection is false, then
	/// cached and never rebuilt.
	/// </summary>
	private Calendar CustomEraCalendar
	{
		get
		{
			if (EraCalendarCache == null && CalendarHelper.EraCalendar != null && !CalendarHelper.IsGetFromReflection)
				EraCalendarCache = new JapaneseEraCalendar((CalendarHelper.EraCalendar as JapaneseEraCalendar).EraInfos);
			return EraCalendarCache;
		}
	}

	/// <summary>
	/// Calendar info for MaskedValue; a Japanese calendar is swapped for the custom era calendar
	/// when one exists; null when no calendar is set.
	/// </summary>
	protected CalendarInfo CreateEraInfo()
	{
		IRegionalSettings rs = GetRegionalSettings();
		Calendar calendar = rs.Calendar;

		if (calendar == null)
			return null;

		int[] eraList = calendar.Eras;

		if (calendar is JapaneseCalendar)
		{
			if (CustomEraCalendar != null)
				calendar = CustomEraCalendar;
			eraList = calendar.Eras;

			return new CalendarInfo(calendar, eraList);
		}
		return new CalendarInfo(calendar, eraList);
	}
	#endregion

	#region Digit counting
	/// <summary>
	/// Counts digits from pos through last inclusive; -1 means to the end.
	/// </summary>
	protected static int CountDigitsInRange(string inp, int pos, int last)
	{
		int charsInThere = inp != null ? inp.Length : 0;
		int occurences = 0;
		last = last == -1 ? charsInThere : last;

		for (int index = pos; index <= last && index < charsInThere; index++)
		{
			if (char.IsDigit(inp[index]))
			{
				occurences++;
			}
		}
		return occurences;
	}
	/// <summary>
	/// Same count as CountDigitsInRange with -1 mapped to the last index; GetCaretAfterSet uses it
	/// to count digits right of the caret.
	/// </summary>
	protected static int CountDigitsBetween(string inp, int pos, int last)
	{
		int charsInThere = inp != null ? inp.Length : 0;
		if (last == -1)
			last = charsInThere - 1;

		int occurences = 0;

		for (int index = pos; index <= last && index < charsInThere; index++)
		{
			if (char.IsDigit(inp[index]))
			{
				occurences++;
			}
		}
		return occurences;
	}
	#endregion
}
#endregion MaskFormatter
