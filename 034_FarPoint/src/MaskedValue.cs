/*
 * Holds the value of a masked date, time or number editor as separate parts, with -1 or a false
 * flag marking a part not yet entered and a sign flag kept apart from the number. SetField,
 * AddToField and the Add helpers change one part at a time, and date changes mostly end in
 * UpdateDayOfWeek, which rebuilds the date through GetValue. GetValueInternal assembles the parts
 * into a DateTime or number for MaskKind, while FormatText and GetDisplayText render single
 * fields. Normalize, FixForInValidDate and ResolveEraDate keep dates inside calendar and era
 * limits, and static helpers build, match and strip sign, currency and percent affixes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using System.Globalization;
using System.Runtime.Serialization;
using FarPoint.Win.SuperEdit;

/// <summary>
/// Field types are plain integer codes, and the same code groups recur in SetField, GetDisplayText,
/// FormatText and AddToField, so a code added or moved in one switch has to be matched in the
/// others. GetMinimumBound and GetMaximumBound also build instances of this class only to carry the
/// year, month and day of a calendar limit.
/// </summary>
internal class MaskedValue
{
    /// <summary>
    /// When set, FormatText returns null for a whole part wider than its allowed digit count
    /// instead of throwing FormatException.
    /// </summary>
    internal bool AllowOverflow;
    /// <summary>
    /// Selects which group of parts GetValueInternal, FormatText, CompareBound and the Add methods
    /// use. A MaskKind of 0 makes GetValueInternal return null, and TrySetValue refuses type 0.
    /// </summary>
    protected internal MaskType MaskKind;

    /// <summary>
    /// Stored and returned only through the Value property; none of the part fields read or write
    /// it, so it is not kept in step with them.
    /// </summary>
    protected object RawValue;

    /// <summary>
    /// True until SetField or TrySetValue stores a part. No method in this class sets it back to
    /// true, so once cleared it stays cleared.
    /// </summary>
    protected internal bool EmptyFlag = true;
    /// <summary>
    /// -1 means the era is unset. UpdateDayOfWeek and the static GetDaysInMonth treat only values
    /// above 0 as a real era, and AddEra fills it from the current date when it is -1.
    /// </summary>
    protected internal int EraPart = -1;

    /// <summary>
    /// May be null; date methods then fall back to Gregorian rules, a 12-month year and 31-day
    /// months, and a positive era stops UpdateDayOfWeek from running.
    /// </summary>
    protected internal CalendarInfo CalendarSetting;
    /// <summary>
    /// -1 marks an unset date part. GetValueInternal(false) overwrites unset year, month and day
    /// with defaults, so reading the value can change these fields.
    /// </summary>
    protected internal int YearPart = -1;

    protected internal int MonthPart = -1;

    protected internal int DayPart = -1;

    /// <summary>
    /// Weekday numbered 1 to 7 with Sunday as 1, that is DayOfWeek plus one; -1 when unknown.
    /// </summary>
    protected internal int DayOfWeekPart = -1;

    /// <summary>
    /// -1 means no minimum. FormatText raises its fixed decimal count to this value, and a value of
    /// exactly 0 makes whole parts round instead of truncate.
    /// </summary>
    protected internal int MinDecimalsPart = -1;

    protected int PmFlag = -1;
    protected int HourPart = -1;
    protected int MinutePart = -1;
    protected int SecondPart = -1;
    /// <summary>
    /// 0 for AM, 1 for PM, -1 when no choice is pending. SetField keeps a choice made before any
    /// hour exists and applies it when the hour arrives; GetDisplayText and AddTime also rewrite it
    /// from the hour.
    /// </summary>
    protected int AmPmIndex = -1;
    /// <summary>
    /// Each Has flag says its matching value field holds an entered number. GetValueInternal
    /// returns null for the current kind when its flag is false (Percent returns 0), even though
    /// the value fields default to zero.
    /// </summary>
    protected bool HasInteger = false;
    protected int IntegerValue = 0;
    protected bool HasFloat = false;
    protected float FloatValue = 0;
    protected bool HasDouble;
    protected double DoubleValue = 0;
    protected bool HasDecimal = false;
    protected decimal DecimalValue = 0;
    /// <summary>
    /// 1 for negative, 0 for non-negative, -1 before any number is set. It is kept apart from the
    /// stored value so a minus sign on zero or before any digits survives; GetValueInternal negates
    /// a positive stored value when it is 1.
    /// </summary>
    protected internal int SignFlag = -1;

    public const int Slot0 = 0;
    public const int Slot1 = 1;
    public const int Slot2 = 2;
    public const int Slot3 = 3;
    public const int Slot4 = 4;
    public const int Slot5 = 5;
    public const int Slot6 = 6;
    public const int Slot7 = 7;
    public const int Slot8 = 8;
    public const int Slot9 = 9;

    /// <summary>
    /// Counts characters for which char.IsDigit is true, which includes decimal digits of other
    /// Unicode scripts; null gives 0. GroupDigits compares this count with the length to reject
    /// text holding any sign or separator.
    /// </summary>
    public static int CountDigits(string strVal)
    {
        int iDigits = 0;
        if (strVal != null)
        {
            for (int i = 0; i < strVal.Length; i++)
            {
                if (char.IsDigit(strVal[i]))
                {
                    iDigits++;
                }
            }
        }
        return iDigits;
    }

    /// <summary>
    /// Returns postive and negative strings as specified by
    /// signType, signString, and sign value
    /// <param name="signType"> Sign type to specify how the signString should be applied.</param>
    /// <param name="signString">Value to be used if the sign is positive.</param>
    /// <param name="positive">Prefix for the postive value.</param>
    /// <param name="negative">Prefix for the negative value.</param>
    /// </summary>
    public static void GetAffixes(int signType, string signString, out string positive, out string negative)
    {
        // The first out parameter is used as the prefix and the second as the postfix by
        // SelectAffixes. Type 0 wraps the number in parentheses, types 1 and 2 put the sign in
        // front (2 adds a trailing space), types 3 and 4 put it behind (4 adds a leading space);
        // any other type gives no affixes. The hyphen fallback below applies before the switch, so
        // types 1 to 4 always yield a non-empty affix.
        positive = "";
        negative = "";
      
        if (signString == null || signString.Length == 0)
            signString = "-";

        switch (signType)
        {
            case (0):
                positive = "(";
                negative = ")";
                break;
            case (1):
                positive = signString;
                break;
            case (2):
                positive = signString + ' ';
                break;
            case (3):
                negative = signString;
                break;
            case (4):
                negative = ' ' + signString;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Arranges the sign string and a symbol passed as value, with optional spaces or parentheses,
    /// into a prefix (first out parameter) and postfix (second), chosen by one of sixteen pattern
    /// numbers; other numbers give no affixes. For example, type 9 with sign "-" and value "$"
    /// yields prefix "-$ " and no postfix, and type 15 yields "(" and " $)". A null or empty sign
    /// becomes a hyphen and a null value becomes empty.
    /// </summary>
    public static void GetPatternAffixes(int signType, string signString, string value, out string positive, out string negative)
    {
        positive = "";
        negative = "";

        if (signString == null || signString.Length == 0)
            signString = "-";
        if (value == null || value.Length == 0)      
            value = "";

        switch (signType)
        {
            case (0):
                positive = "(" + value;
                negative = ")";
                break;
            case (1):
                positive = signString + value;
                break;
            case (2):
                positive = value + signString;
                break;
            case (3):
                positive = value;
                negative = signString;
                break;
            case (4):
                positive = "(";
                negative = value + ')';
                break;
            case (5):
                positive = signString;
                negative = value;
                break;
            case (6):
                negative = signString + value;
                break;
            case (7):
                negative = value + signString;
                break;
            case (8):
                positive = signString;
                negative = " " + value;
                break;
            case (9):
                positive = signString + value + " ";
                break;
            case (10):
                negative = " " + value + signString;
                break;
            case (11):
                positive = value + " ";
                negative = signString;
                break;
            case (12):
                positive = value + " " + signString;
                break;
            case (13):
                negative = signString + " " + value;
                break;
            case (14):
                positive = "(" + value + " ";
                negative = ")";
                break;
            case (15):
                positive = "(";
                negative = " " + value + ")";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places the given string before (types 0 and 1) or after (types 2 and 3) the text, with a
    /// separating space in types 1 and 3. Unlike the other affix helpers a null or empty string
    /// stays empty, so types 1 and 3 then still produce a single space while types 0 and 2 produce
    /// nothing.
    /// </summary>
    public static void GetSeparatorAffixes(int signType, string signString, out string prefix, out string postfix)
    {         
        prefix = "";
        postfix = "";

        if (signString == null || signString.Length == 0)
        {            
            signString = "";
        }

        switch (signType)
        {
            case (0):
                prefix = signString;
                break;
            case (1):
                prefix = signString + ' ';
                break;
            case (2):
                postfix = signString;
                break;
            case (3):
                postfix = ' ' + signString;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Combines a sign with a percent symbol passed as value: type 0 puts the sign in front and the
    /// symbol behind after a space, type 1 the same without the space, and type 2 both in front,
    /// sign first. With the defaults this gives "-" and " %", "-" and "%", or "-%" and nothing;
    /// other types give no affixes.
    /// </summary>
    public static void GetPercentAffixes(int signType, string signString, string value, out string prefix, out string postfix)
    {
        prefix = "";
        postfix = "";

        if (signString == null || signString.Length == 0)
        {
            signString = "-";
        }
        if (value == null || value.Length == 0)
        {
            value = "%";
        }

        switch (signType)
        {
            case (0):
                prefix = signString;
                postfix = ' ' + value;
                break;
            case (1):
                prefix = signString;
                postfix = value;
                break;
            case (2):
        		prefix = signString + value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places one symbol string behind the text after a space (type 0), directly behind it (type 1)
    /// or in front (type 2). The switch has no default, so other types leave both outputs empty
    /// from their initial assignment. A null or empty string is replaced by a percent sign before
    /// the switch.
    /// </summary>
    public static void GetCurrencyAffixes(int signType, string signString, out string prefix, out string postfix)
    {
        prefix = "";
        postfix = "";

        if (signString == null || signString.Length == 0)
        {
            signString = "%";
        }

        switch (signType)
        {
            case (0):
        		postfix = ' ' + signString;
                break;;
            case (1):
        		postfix = signString;
                break;;
             case (2):
        		prefix = signString;
                break;;			
        }
    }

    /// <summary>
    /// Every other affix method goes through this dispatch, so they all agree on the same strings.
    /// Currency takes precedence over percent: with isDollar the pattern helper (typePos) or the
    /// separator helper (typeNeg) is used with the currency symbol; with isPercent the percent
    /// helper (dollarType) or the position helper (dollarPosition); otherwise the plain sign helper
    /// with numType, or no affixes. isNumeric picks the set that carries the numeric sign string
    /// over the set without it.
    /// </summary>
    public static void SelectAffixes(int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent, out string prefix, out string postfix)
    {
        if (isDollar)
        {
            if (isNumeric)
            {
                GetPatternAffixes(typePos, numSignString, dollarSignString, out prefix, out postfix);
            }
            else
            {
                GetSeparatorAffixes(typeNeg, dollarSignString, out prefix, out postfix);
            }
        }
        else if (isPercent)
        {
            if (isNumeric)
            {
                GetPercentAffixes(dollarType, numSignString, percentSignString, out prefix, out postfix);
            }
            else
            {
                GetCurrencyAffixes(dollarPosition, percentSignString, out prefix, out postfix);
            }
        }
        else
        {
            if (isNumeric)
            {
                GetAffixes(numType, numSignString, out prefix, out postfix);
            }
            else
            {
                prefix = "";
                postfix = "";
            }
        }
    }

    /// <summary>
    /// Inserts the sign, currency or percent prefix and postfix into the text.
    /// </summary>
    public static void InsertAffixes(StringBuilder text, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent, out int prefixLength, out int postfixLength)
    {
        // The builder is changed in place: the prefix goes at index 0 and the postfix at the end.
        // The emptiness check below runs after the prefix is inserted, so a percent postfix is
        // skipped only when both the text and the prefix are empty, and postfixLength still
        // reports the selected postfix length in that case.
        string prefix;
        string postfix;

        SelectAffixes(numType, typePos, typeNeg, numSignString, dollarSignString, isNumeric, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out prefix, out postfix);
        prefixLength = prefix.Length;
        postfixLength = postfix.Length;

        if (prefixLength > 0)
        {
            text.Insert(0, prefix);
        }
        if (postfixLength > 0)
        {
            // an empty percent value gets no postfix
            if (!isPercent || text.Length != 0)
            {
                text.Append(postfix);
            }
        }
    }

    /// <summary>
    /// Returns the string with the sign, currency or percent prefix and postfix.
    /// </summary>
    public static string WrapWithAffixes(string str, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent, out int prefixLength, out int postfixLength)
    {
        // Same selection as InsertAffixes but returns a new string and always adds both affixes,
        // with no empty-percent exception; a null str is treated as empty by string concatenation.
        // The out lengths equal the prefix and postfix lengths actually added.
        string prefix;
        string postfix;

        SelectAffixes(numType, typePos, typeNeg, numSignString, dollarSignString, isNumeric, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out prefix, out postfix);
        prefixLength = prefix.Length;
        postfixLength = postfix.Length;

        return prefix + str + postfix;
    }

    /// <summary>
    /// Returns true only when the selected set has at least one affix and each non-empty affix is
    /// found at its end of str; null or empty text, or a set with no affixes, is never a match. The
    /// comparison is case-sensitive and uses invariant-culture rules rather than ordinal ones.
    /// Prefix and postfix are checked separately, so they may overlap in a very short string.
    /// </summary>
    private static bool MatchAffixes(string str, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent, out int prefixLength, out int postfixLength)
    {             
        prefixLength = 0;
        postfixLength = 0;

        // Find length of str
        int iStrLen = (str == null) ? (0) : (str.Length);

        // Return false if string is empty
        if (iStrLen == 0)
        {
            return false;
        }
        
        string signPrefix;
        string signPostfix;
        SelectAffixes(numType, typePos, typeNeg, numSignString, dollarSignString, isNumeric, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out signPrefix, out signPostfix);
        // These out values are assigned before the checks, so a caller receives the affix lengths
        // even when the match fails.
        prefixLength = signPrefix.Length;
        postfixLength = signPostfix.Length;

        if (prefixLength == 0 && postfixLength == 0)
        {
            return false;
        }

        // Check to see if the affixes match the string
        if (prefixLength > 0)
        {
            if (iStrLen < prefixLength)
            {
                return false;
            }
            if (0 != string.Compare(signPrefix, 0, str, 0, prefixLength, false, CultureInfo.InvariantCulture))
            {
                return false;
            }
        }

        if (postfixLength > 0)
        {
            if (iStrLen < postfixLength)
            {
                return false;
            }
            int postfixStart = iStrLen - postfixLength;
            if (0 != string.Compare(signPostfix, 0, str, postfixStart, postfixLength, false, CultureInfo.InvariantCulture))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks whether the string carries the sign, currency or percent
    /// affixes, first with the numeric sign and then without it.
    /// <param name="str"> The string to verify.</param>
    /// <param name="isNumeric">True if the affixes with the numeric sign matched.</param>
    /// <param name="prefixLength">The length of the matched prefix.</param>
    /// <param name="postfixLength">The length of the matched postfix.</param>
    /// </summary>
    public static bool TryMatchAffixes(string str, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent, out bool isNumeric, out int prefixLength, out int postfixLength)
    {                
        // Tries the signed set first and falls back to the unsigned one, so when both could match
        // the signed reading wins and isNumeric is true. On failure the lengths are those of the
        // unsigned set from the second attempt.
        bool isMatched = false;
        isNumeric = false;

        isMatched = MatchAffixes(str, numType, typePos, typeNeg, numSignString, dollarSignString, true, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out prefixLength, out postfixLength);
        if (isMatched)
        {   
            isNumeric = true;
        }
        else
        {
            isMatched = MatchAffixes(str, numType, typePos, typeNeg, numSignString, dollarSignString, false, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out prefixLength, out postfixLength);
        }

        return isMatched;
    }

    /// <summary>
    /// Returns the string without its sign, currency or percent prefix and postfix.
    /// </summary>
    public static string StripAffixes(string str, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent)
    {
        // Removes as many characters from each end as the selected prefix and postfix are long,
        // without comparing them, so the text has to be known to carry those affixes, as
        // TryMatchAffixes checks. For example prefix "(" and postfix ")" turn "(12)" into
        // Substring(1, 2), which is "12". Null, empty text, no affixes, or text shorter than both
        // affixes together come back unchanged.
        int iStrLen = (str == null) ? (0) : (str.Length);

        if (iStrLen == 0)
        {
            return str;
        }

        string signPrefix;
        string signPostfix;
        SelectAffixes(numType, typePos, typeNeg, numSignString, dollarSignString, isNumeric, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out signPrefix, out signPostfix);
        int prefixLength = signPrefix.Length;
        int postfixLength = signPostfix.Length;

        if ((prefixLength == 0 && postfixLength == 0) || iStrLen < prefixLength + postfixLength)
        {
            return str;
        }

        return str.Substring(prefixLength, iStrLen - postfixLength - prefixLength);
    }

    /// <summary>
    /// Adjusts a selection for the sign, currency or percent prefix.
    /// </summary>
    public static void AdjustSelection(int limit, ref int p1, ref int p2, int numType, int typePos, int typeNeg, string numSignString, string dollarSignString, bool isNumeric, bool isDollar, int dollarType, int dollarPosition, string percentSignString, bool isPercent)
    {  
        // Converts a selection start p1 and length p2 measured on text with the prefix into
        // positions on the text without it, kept within limit. For a one-character prefix, p1 = 0
        // and p2 = 3 with limit 5 become p1 = 0 and p2 = 2, because the selected prefix character
        // drops out of the length; p1 = 4 becomes 3. The postfix length is not used; p2 is only
        // capped at limit - p1.
        int savedPosition = p1;
                
        string signPrefix;
        string signPostfix;

        SelectAffixes(numType, typePos, typeNeg, numSignString, dollarSignString, isNumeric, isDollar, dollarType, dollarPosition, percentSignString, isPercent, out signPrefix, out signPostfix);
        
        int charCount = signPrefix.Length;

        // Adjust these for the prefix characters.
        p1 = (p1 < charCount) ? 0 : (p1 - charCount);
        p1 = Math.Min(limit, p1);
        
        // If there is a prefix and it is going to be deleted we want
        // to make sure any selection is deleted as well.
        if (p2 > 0 && savedPosition < charCount) {
            p2 = p2 - (charCount - savedPosition);
            if (p2 < 0) {
                p2 = 0;
            }
        }

        // Make sure p2 never goes beyond the set limit as well.
        p2 = Math.Min(p2, limit - p1);           
    }


    /// <summary>
    /// Gets or sets the mask type.
    /// </summary>
    public MaskType Mask
    {
        get
        {
            return MaskKind;
        }
        set
        {
            MaskKind = value;
        }
    }

    /// <summary>
    /// Gets or sets the raw value.
    /// </summary>
    public object Value
    {
        get
        {
            return RawValue;
        }
        set
        {
            RawValue = value;
        }
    }

    /// <summary>
    /// Stores one part entered in a field and returns true; field types outside the listed groups
    /// throw ArgumentException, and Convert throws when fieldValue cannot be converted. Date parts
    /// are followed by UpdateDayOfWeek so the weekday follows the date, while time and number parts
    /// are stored without range checks; Normalize is where out-of-range hours, minutes and seconds
    /// get capped.
    /// </summary>
    public bool SetField(int fieldType, object fieldValue)
    {
        switch (fieldType)
        {
            case 11:
            case 12:
            case 13:
                EraPart = System.Convert.ToInt32(fieldValue);
                this.UpdateDayOfWeek();
                break;
            case 1:
            case 2:
            case 30:
            case 47:
            case 48:
            case 49:
                YearPart = System.Convert.ToInt32(fieldValue);
                this.UpdateDayOfWeek();
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                MonthPart = System.Convert.ToInt32(fieldValue);
                this.UpdateDayOfWeek();
                break;
            case 7:
            case 8:
                DayPart = System.Convert.ToInt32(fieldValue);
                this.UpdateDayOfWeek();
                break;
            case 9:
            case 10:
                // When year, month and day are all known, the following UpdateDayOfWeek overwrites
                // this with the weekday of the date, so a typed weekday only stays while the date
                // is incomplete.
                DayOfWeekPart = System.Convert.ToInt32(fieldValue);
                this.UpdateDayOfWeek();
                break;
            case 14:
            case 15:
                // Hours in these two types are entered in 12-hour form; a PM choice made before
                // any hour existed is applied here and then cleared. For example, PM chosen first
                // and then 3 entered leaves HourPart at 15.
                HourPart = System.Convert.ToInt32(fieldValue);
                PmFlag = 1;
                if (AmPmIndex == 1 && HourPart < 12)
                    HourPart += 12;
                AmPmIndex = -1;
                break;
            case 16:
            case 17:
                // These types take the hour unchanged, with no AM/PM adjustment.
                HourPart = System.Convert.ToInt32(fieldValue);
                PmFlag = 0;
                break;
            case 18:
            case 19:
                MinutePart = System.Convert.ToInt32(fieldValue);
                break;
            case 20:
            case 21:
                SecondPart = System.Convert.ToInt32(fieldValue);
                break;
            case 22:
            case 23:
                // Only a change of the AM/PM choice does anything. With no hour yet the choice is
                // kept for the later hour entry; otherwise the hour moves by 12 into the chosen
                // half, so hour 14 with AM becomes 2, hour 9 with PM becomes 21, and 12 with PM
                // stays 12. A value of -1 with a known hour leaves everything as it is.
                if (AmPmIndex != System.Convert.ToInt32(fieldValue))
                {
                    int tempVal = System.Convert.ToInt32(fieldValue);
                    if (HourPart == -1)
                    {
                        AmPmIndex = tempVal;
                    }
                    else if (tempVal != -1)
                    {                        
                        if (tempVal==0 && (HourPart >= 12))
                        {
                            HourPart-=12;
                            AmPmIndex = 0;
                        }
                        else if (tempVal==1 && (HourPart < 12))
                        {
                            HourPart+=12;
                            AmPmIndex = 1;
                        }
                        else if (tempVal==1 && HourPart == 12)
                        {
                            AmPmIndex = tempVal;
                        }
                        else {
                            AmPmIndex = 0;
                        }
                    } 
                }                
                break;
            case 28:
            case 29:
                // Replaces only the fraction of the current number and keeps its whole part and
                // sign: fieldValue is added to the truncated magnitude, so -12.5 with 0.25 becomes
                // -12.25, and a fieldValue of 1 or more would also raise the whole part. SignFlag
                // is not touched here. On an unset number the value simply becomes fieldValue.
                switch (MaskKind)
                {
                    case (MaskType.Float):
                        if (HasFloat)
                        {
                            float thisVal = System.Math.Abs(FloatValue);
                            thisVal = (float)NumberRounding.Truncate(thisVal) + System.Convert.ToSingle(fieldValue);
                            if (FloatValue < 0f)
                                thisVal *= -1;
                            FloatValue = thisVal;
                        }
                        else
                        {
                            FloatValue = System.Convert.ToSingle(fieldValue);
                            HasFloat = true;
                        }
                        break;
                    case (MaskType.Double):
                    case (MaskType.Percent):
                        if (HasDouble)
                        {
                            double thisVal = System.Math.Abs(DoubleValue);
                            thisVal = NumberRounding.Truncate(thisVal) + System.Convert.ToDouble(fieldValue);
                            if (DoubleValue < 0d)
                                thisVal *= -1;
                            DoubleValue = thisVal;
                        }
                        else
                        {
                            DoubleValue = System.Convert.ToDouble(fieldValue);
                            HasDouble = true;
                        }
                        break;
                    case (MaskType.Decimal):
                    case (MaskType.Currency):
                        if (HasDecimal)
                        {
                            decimal thisVal = decimal.Floor(System.Math.Abs(DecimalValue)) + System.Convert.ToDecimal(fieldValue);
                            if (DecimalValue < decimal.Zero)
                            {
                                thisVal *= decimal.MinusOne;
                            }
                            DecimalValue = thisVal;
                        }
                        else
                        {
                            DecimalValue = System.Convert.ToDecimal(fieldValue);
                            HasDecimal = true;
                        }
                        break;
                    default:
                        break;
                }
                break;
            case 24:
            case 25:
                // SignFlag is taken from the sign of the stored integer, so a negative fieldValue
                // makes the value negative.
                IntegerValue = System.Convert.ToInt32(fieldValue);
                HasInteger = true;
                SignFlag = (IntegerValue < 0) ? 1 : 0;
                break;
            case 26:
            case 27:
                // Replaces the whole part and keeps the current fraction, with the sign now taken
                // from fieldValue rather than from the old number: 12.25 with -7 becomes -7.25,
                // and -12.25 with 0 becomes 0.25 with the negative sign cleared. SignFlag is
                // updated to match the result.
                switch (MaskKind)
                {
                    case (MaskType.Float):
                        if (HasFloat)
                        {
                            float thisVal = System.Math.Abs(FloatValue);
                            thisVal = System.Math.Abs(System.Convert.ToSingle(fieldValue)) + (thisVal - (float)NumberRounding.Truncate(thisVal));
                            if (System.Convert.ToSingle(fieldValue) < 0f)
                                thisVal *= -1;
                            FloatValue = thisVal;
                        }
                        else
                        {
                            FloatValue = System.Convert.ToSingle(fieldValue);
                            HasFloat = true;
                        }
                        SignFlag = (FloatValue < 0f) ? 1 : 0;
                        break;
                    case (MaskType.Double):
                    case (MaskType.Percent):
                        if (HasDouble)
                        {

                            double thisVal = System.Math.Abs(DoubleValue);
                            thisVal = System.Math.Abs(System.Convert.ToDouble(fieldValue)) + (thisVal - NumberRounding.Truncate(thisVal));
                            if (System.Convert.ToDouble(fieldValue) < 0d)
                                thisVal *= -1;
                            DoubleValue = thisVal;
                        }
                        else
                        {
                            DoubleValue = System.Convert.ToDouble(fieldValue);
                            HasDouble = true;
                        }
                        SignFlag = (DoubleValue < 0d) ? 1 : 0;
                        break;
                    case (MaskType.Decimal):
                    case (MaskType.Currency):
                        if (HasDecimal)
                        {
                            decimal thisVal = System.Math.Abs(DecimalValue);
                            thisVal = System.Math.Abs(System.Convert.ToDecimal(fieldValue)) + (thisVal - decimal.Floor(thisVal));
                            if (System.Convert.ToDecimal(fieldValue) < decimal.Zero)
                            {
                                thisVal *= decimal.MinusOne;
                            }
                            DecimalValue = thisVal;
                        }
                        else
                        {
                            DecimalValue = System.Convert.ToDecimal(fieldValue);
                            HasDecimal = true;
                        }
                        SignFlag = (DecimalValue < decimal.Zero) ? 1 : 0;
                        break;
                    default:
                        break;
                }
                break;
                default:
                throw new System.ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.UnsupportedFieldType"));
        }
        // Any accepted field, even one that changes nothing such as a repeated AM/PM choice, marks
        // the value as not empty.
        EmptyFlag = false;
        return true;
    }

    /// <summary>
    /// Recomputes DayOfWeekPart from the full date and does nothing while year, month or day is
    /// unset, or when a positive era has no calendar. It goes through GetValue, so when GetValue
    /// cannot build a DateTime and returns null, the weekday keeps its old value.
    /// </summary>
    protected void UpdateDayOfWeek()
    {
        if (YearPart == -1 || MonthPart == -1 || DayPart == -1 || (EraPart > 0 && (CalendarSetting == null)))
            return;
        DateTime val;
        object obj;
        obj = GetValue();
        if (obj is DateTime)
        {
            val = (DateTime)obj;
        }
        else
        {
            return;
        }

        // With a positive era and an inner calendar the weekday comes from that calendar, and an
        // out-of-range date leaves the old value; otherwise DateTime.DayOfWeek is used. Both add 1
        // so Sunday is 1 and Saturday is 7.
        if (EraPart > 0 && CalendarSetting._calendar != null)
        {
            try
            {
                DayOfWeekPart = (int) (CalendarSetting._calendar.GetDayOfWeek(val)) + 1;
            } 
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
        }
        else
        {
            DayOfWeekPart = (int) (val.DayOfWeek + 1);
        }
    }

    /// <summary>
    /// Loads a complete value into the parts for the given kind and records that kind even when the
    /// value is then rejected. A null value only sets the kind. Date and time kinds accept only
    /// DateTime or TimeSpan and return false for anything else, while number kinds go through
    /// Convert and throw on values it cannot convert. The result is true when the value is
    /// non-empty afterwards, which can also reflect parts set by an earlier call.
    /// </summary>
    public bool TrySetValue(object orig, MaskType type, CalendarInfo cal)
    {
        if (type == 0)
        {
            return false;
        }

        MaskKind = type;

        if (orig == null)
        {
            // no value in data yet, return we're only setting type.
            return true;
        }

        if (type == MaskType.DateTime || type == MaskType.Date || type == MaskType.SimpleDateTime || type == MaskType.SimpleDate)
        {
            // A TimeSpan passes this check but supplies no date, so for Date and SimpleDate kinds
            // it sets nothing and the date parts keep their old values.
            if (!typeof(System.DateTime).IsInstanceOfType(orig) && !typeof(System.TimeSpan).IsInstanceOfType(orig))
            {
                return false;
            }
            else if (typeof(System.DateTime).IsInstanceOfType(orig))
            {  
                DateTime dateOr = System.Convert.ToDateTime(orig);

                bool isMaxWholeCalendar = false;
                
                if (cal != null)
                {
                    // With a calendar, the date is split into era, year, month and day of that
                    // calendar, and the calendar is stored only when TrySplitDate reports success;
                    // otherwise the Gregorian parts below are used and CalendarSetting keeps its
                    // previous value.
                    isMaxWholeCalendar = CalendarInfo.TrySplitDate(cal, dateOr, ref EraPart, ref YearPart, ref MonthPart, ref DayPart);
                    if (isMaxWholeCalendar)
                    {
                        CalendarSetting = cal;
                    }
                }

                if (!isMaxWholeCalendar)
                {  
                    YearPart = dateOr.Year;
                    MonthPart = dateOr.Month;
                    DayPart = dateOr.Day;
                }                                            

                EmptyFlag = false;
                UpdateDayOfWeek();
            }
        }
        // DateTime kinds pass through both the date block above and this time block, so one
        // DateTime fills date and time parts. Only the time of day is taken, and for a TimeSpan
        // its days component is dropped.
        if (type == MaskType.DateTime || type == MaskType.Time || type == MaskType.SimpleDateTime || type == MaskType.SimpleTime)
        {
            if (!typeof(System.DateTime).IsInstanceOfType(orig) && !typeof(System.TimeSpan).IsInstanceOfType(orig))
            {                
                return false;
            }
            else
            {
                if (typeof(System.DateTime).IsInstanceOfType(orig))
                {
                    DateTime dateor = System.Convert.ToDateTime(orig);
                    HourPart = dateor.Hour;
                    MinutePart = dateor.Minute;
                    SecondPart = dateor.Second;     
                }
                else
                {
                    TimeSpan timespanor = (TimeSpan)orig;
                    HourPart = timespanor.Hours;
                    MinutePart = timespanor.Minutes;
                    SecondPart = timespanor.Seconds; 
                }
                EmptyFlag = false;
            }
        }

        // Number kinds store the value with its own sign and also set SignFlag from it, so
        // GetValueInternal returns it unchanged.
        if (type == MaskType.Float)
        {
            FloatValue = System.Convert.ToSingle(orig);
            SignFlag = (FloatValue < 0) ? 1 : 0;
            HasFloat = true;
            EmptyFlag = false;
        }
        else if (type == MaskType.Double || MaskType.Percent == type)
        {
            DoubleValue = System.Convert.ToDouble(orig);
            SignFlag = (DoubleValue < 0) ? 1 : 0;
            HasDouble = true;
            EmptyFlag = false;
        }
        else if (type == MaskType.Decimal || MaskType.Currency == type)
        {
            DecimalValue = System.Convert.ToDecimal(orig);
            SignFlag = (DecimalValue < decimal.Zero) ? 1 : 0;
            HasDecimal = true;
            EmptyFlag = false;
        }
        else if (type == MaskType.Integer)
        {
            // Convert.ToInt32 rounds a floating value to the nearest integer with ties to even, so
            // the value is first truncated toward zero: 2.7 gives 2 and -2.7 gives -2 instead of 3
            // and -3.
            if (orig is double || orig is float)
            {
                double origDouble = System.Convert.ToDouble(orig);
                double tempDouble = System.Math.Abs(origDouble);
                tempDouble = NumberRounding.Truncate(tempDouble);
                if (origDouble < 0)
                    orig = -tempDouble;
                else
                    orig = tempDouble;
            }

            IntegerValue = System.Convert.ToInt32(orig);
            SignFlag = (IntegerValue < 0) ? 1 : 0;
            HasInteger = true;
            EmptyFlag = false;
        }
        return !EmptyFlag;
    }

    /// <summary>
    /// Moves a date that is not valid in the calendar into the range of the era.
    /// </summary>
    static private void FixForInValidDate(Calendar cal, ref int year, ref int month, ref int day, int era)
    {         
        // Moves a year, month and day into the range the calendar supports for the era and into a
        // month and day that exist there, working on copies and writing back at the end. A day or
        // month of 0 or less becomes 1 first, and a date equal to either range limit returns at
        // once. The year is clamped to the range, then moved one year inward when the month lies
        // past the last or before the first month of the range.
        MaskedValue minRange = GetMinimumBound(cal, era);
        MaskedValue maxRange = GetMaximumBound(cal, era);
    
        // take care of zero based values
        if (day <= 0)
        {
            day = 1;
        }
        if (month <= 0)
        {
            month = 1;
        }

        // return if not necessary
        if ((year == minRange.Year && month == minRange.Month && day == minRange.Day) ||
            (year == maxRange.Year && month == maxRange.Month && day == maxRange.Day))
        {
            return;
        }
    
        int tempYear = year;
        int tempMonth = month;
        int tempDay = day;
    
        // 1. around year editing
        if (tempYear > maxRange.Year)
        {
            tempYear = maxRange.Year;
        }
        else if (tempYear < minRange.Year)
        {
            tempYear = minRange.Year;
        }
    
        // 2. month outside the first or last year of the range
        if (tempYear == maxRange.Year)
        {
            if (tempMonth > maxRange.Month)
            {
                tempYear--;
            }
        }
        else if (tempYear == minRange.Year && tempMonth < minRange.Month)
        {
            tempYear++;
        }
    
        // 3. find a year that has this month, looking down and then up
        //    from the current year; otherwise step the month back.
        bool isFixed = false;
    
        // Looks for a year with at least tempMonth months, testing the current year first, then
        // going down to the range start and then up to the range end; when none has it, the month
        // is lowered by one and the search repeats. For example month 13 in a 12-month year moves
        // to the nearest earlier year with 13 months. Month 1 needs no search because every year
        // has it.
        for (; tempMonth > 1; tempMonth--)
        {
            for (int yearDown = tempYear; yearDown >= minRange.Year; yearDown--)
            {
                if (tempMonth <= GetMonthsInYear(cal, yearDown, era))
                {
                    tempYear = yearDown;
                    isFixed = true;                
                    break;
                }
            }
    
            if (!isFixed)
            {
                for (int yearUp = tempYear + 1; yearUp <= maxRange.Year; yearUp++)
                {
                    if (tempMonth <= GetMonthsInYear(cal, yearUp, era))
                    {                    
                        tempYear = yearUp;
                        isFixed = true;                    
                        break;
                    }
                }
            }

            if (isFixed)
                break;
        }

    
        // Do the day validation against the limits of the range.
        if (tempYear == maxRange.Year &&
            tempMonth == maxRange.Month &&
            tempDay > maxRange.Day)
        {
            tempDay = maxRange.Day;
        }
        else if (tempYear == minRange.Year &&
            tempMonth == minRange.Month &&
            tempDay < minRange.Day)
        {
            tempDay = minRange.Day;
        }
    
        // The day is finally cut to the month's length, so day 31 in a 30-day month becomes 30.
        // The static GetDaysInMonth uses the calendar only when both year and month are positive.
        int oldDaysInMonth = GetDaysInMonth(cal, tempYear, tempMonth, era);
    
        //4. around day editing(for day value edited past the max day value, etc)
        if (tempDay > oldDaysInMonth)
        {
            // last day in current month
            tempDay = oldDaysInMonth;
        }
    
        year = tempYear;
        month = tempMonth;
        day= tempDay;  
    }

    /// <summary>
    /// Pulls out-of-range parts back into range and returns true if anything changed. Date parts
    /// are only adjusted when a calendar with an inner Calendar is attached; without one they are
    /// left alone. Time parts are only capped from above, so minute 75 becomes 59, while -1 for
    /// unset and other negatives stay as they are.
    /// </summary>
    public bool Normalize()
    {
        bool rtn = false;
        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Date || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate)
        {
            int tempYear = YearPart;            
            int tempMonth = MonthPart;
            int tempDay = DayPart;
            if(CalendarSetting != null && CalendarSetting._calendar != null)
            {   
                FixForInValidDate(CalendarSetting._calendar, ref YearPart, ref MonthPart, ref DayPart, EraPart);
            }

            if(tempYear != YearPart || tempMonth != MonthPart || tempDay != DayPart)
            {
                rtn = true;
            }

            // The weekday is recomputed only when the date moved, so an unchanged date keeps a
            // weekday entered on its own.
            if (rtn)
                UpdateDayOfWeek();
        }

        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Time || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime)
        {
            if (HourPart != -1 && HourPart > 23)
            {
                HourPart = 23;
                rtn = true;
            }

            if (MinutePart != -1 && MinutePart > 59)
            {
                MinutePart = 59;
                rtn = true;
            }

            if (SecondPart != -1 && SecondPart > 59)
            {
                SecondPart = 59;
                rtn = true;
            }
        }

        return rtn;
    }

     /// <summary>
     /// Validates the value against a minimum.
     /// </summary>
     /// <param name="minVal">The minimun value</param>
     /// <param name="strict">If true, the value is reset even for numeric types.</param>
     /// <param name="maxVal">The value set when strict is true</param>    
     /// <returns><strong>0</strong> if in range; otherwise the result of resetting the value.</returns>
    public int ValidateMinimum(object minVal, bool strict, object maxVal)
    {
        return CompareBound(minVal,true,strict,maxVal);
    }

     /// <summary>
     /// Validates the value against a maximum.
     /// </summary>
     /// <param name="maxVal">The maximum value</param>
     /// <param name="strict">If true, the value is reset even for numeric types.</param>
     /// <param name="extVal">The value set when strict is true</param>    
     /// <returns><strong>0</strong> if in range; otherwise the result of resetting the value.</returns>
    public int ValidateMaximum(object maxVal, bool strict, object extVal)
    {
        return CompareBound(maxVal,false,strict,extVal);
    }

    /// <summary>
    /// Reflects EmptyFlag, which only ever turns false, so this stays false after the first stored
    /// part.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return EmptyFlag;
        }
    }

     /// <summary>
     /// Validates the value against a bound.
     /// </summary>
     /// <param name="minOrMax">The bound to compare with</param>
     /// <param name="isMinCheck">If true, minOrMax is a minimum, otherwise a maximum.</param>
     /// <param name="strict">If true, the value is reset even for numeric types.</param>
     /// <param name="extVal">The value set when strict is true</param>    
     /// <returns><strong>0</strong> if in range; <strong>-1</strong> if <strong> not comparable or not in range
     /// </strong>; otherwise <strong>1</strong> if the value was reset, <strong>0</strong> if not.</returns>
    protected int CompareBound(object minOrMax, bool isMinCheck, bool strict, object extVal)
    {         
        // Returns 0 when the current value meets the bound, and -1 when GetValue returns null or
        // the bound is not an instance of the value's runtime type, so an int bound never applies
        // to a double value. Out-of-range numeric kinds return -1 unless strict is set; date and
        // time kinds, or strict numeric ones, are reset through TrySetValue to extVal when strict
        // or to the bound itself otherwise, returning 1 if that leaves a non-empty value and 0 if
        // not.
        bool rtn = false;
        
        object curVal = GetValue();                 
        
        // not comparable
        if(curVal == null || !(curVal.GetType().IsInstanceOfType(minOrMax)))
        {  
            return -1;   
        }             

        // Convert the bound and value objects to
        // the appropriate test data type based on
        // this object's datatype indicator.
        if (isMinCheck)
        {
            // Date kinds compare full DateTime values and time kinds only TimeOfDay, so the date
            // GetValue attaches to a time-only value does not affect the result. Percent values
            // are compared after GetValue's division by 100.
            switch(MaskKind)
            {
                case (MaskType.Date): case (MaskType.DateTime): case (MaskType.SimpleDate): case (MaskType.SimpleDateTime):
                    rtn = ((DateTime)curVal >= (DateTime)minOrMax);
                    break;
                case (MaskType.Time): case (MaskType.SimpleTime):
                    rtn = (((DateTime)curVal).TimeOfDay >= ((DateTime)minOrMax).TimeOfDay);
                    break;
                case (MaskType.Float):
                    rtn = ((float)minOrMax > 0) ? ((float)curVal != 0) : ((float)curVal >= (float)minOrMax);
                    break;
                case (MaskType.Percent):
                    rtn = ((double)minOrMax > 0) ? ((double)curVal != 0) : ((double)curVal >= (double)minOrMax);
                    break;
                case (MaskType.Double):
                    rtn = ((double)minOrMax > 0) ? ((double)curVal != 0) : ((double)curVal >= (double)minOrMax);
                    break;
                case (MaskType.Decimal): case (MaskType.Currency):
                    rtn = ((decimal)minOrMax > decimal.Zero) ? ((decimal)curVal != decimal.Zero) : ((decimal)curVal >= (decimal)minOrMax);
                    break;
                case (MaskType.Integer):
                    rtn = ((int)minOrMax > 0) ? ((int)curVal != 0) : ((int)curVal >= (int)minOrMax);
                    break;
            }
        }
        else
        {
            switch(MaskKind)
            {
                case (MaskType.Date): case (MaskType.DateTime): case (MaskType.SimpleDate): case (MaskType.SimpleDateTime):                    
                    rtn = ((DateTime)curVal <= (DateTime)minOrMax);
                    break;
                case (MaskType.Time): case (MaskType.SimpleTime):
                    rtn = (((DateTime)curVal).TimeOfDay <= ((DateTime)minOrMax).TimeOfDay);
                    break;
                case (MaskType.Float):
                    rtn = ((float)curVal <= (float)minOrMax);
                    break;
                case (MaskType.Percent):
                    rtn = ((double)curVal <= (double)minOrMax);
                    break;
                case (MaskType.Double):
                    rtn = ((double)curVal <= (double)minOrMax);
                    break;
                case (MaskType.Decimal): case (MaskType.Currency):
                    rtn = ((decimal)curVal <= (decimal)minOrMax);
                    break;
                case (MaskType.Integer):
                    rtn = ((int)curVal <= (int)minOrMax);
                    break;
            }
        }

       if(rtn)
       {          
           return 0;
       }

        // Numeric kinds out of range and not strict are left unchanged, and the caller sees -1
        // just as for an incomparable bound.
        if (MaskKind == MaskType.Float  || MaskKind == MaskType.Integer  ||
            MaskKind == MaskType.Double || MaskKind == MaskType.Decimal ||
            MaskKind == MaskType.Currency || MaskKind == MaskType.Percent)
        {
            if (!strict)
            {
                return -1;
            }
        }
            
        // its not in range; set it to the bound.
        return (TrySetValue((strict ? extVal : minOrMax), MaskKind, CalendarSetting)) ? (1) : (0);
    }

    /// <summary>
    /// Returns the text of a numeric field.
    /// </summary>
    public string FormatText(int fieldType, int iTopIndex, int iDefCenIndex, string dotValue, string sCenturyString, int iGroupSize, out bool isMinus, string unusedFormat, bool bIsCalendarChars4)
    {        
        // Builds the digits of one numeric field: types 28 and 29 give fraction digits, 24 and 25
        // integer digits, 26 and 27 the whole part of a float, double or decimal, and 42, 45 and
        // 46 a given string or empty text; other types return null. Signs never appear in the
        // text; isMinus reports SignFlag instead. Whole parts wider than iDefCenIndex throw
        // FormatException unless AllowOverflow is set, in which case null is returned.
        string numberEx;
        string retValue = null;
        bool needsGrouping = false;
        isMinus = false;

        switch (fieldType)
        {
            case 28:
            case 29:
                switch (MaskKind)
                {
                    case (MaskType.Float):
                            // The fraction is formatted with at least iTopIndex and at most
                            // iDefCenIndex decimals, MinDecimals raising the minimum, and then the
                            // leading zero and decimal separator are cut off. For example 0.14159
                            // with iTopIndex 2 and iDefCenIndex 4 uses "0.00##", formats as
                            // "0.1416" and yields "1416"; a zero fraction with iTopIndex 0 formats
                            // as "0" and yields empty text.
                            float tempFloat = 0f;
                            if (HasFloat)
                            {
                                tempFloat = System.Math.Abs(FloatValue);
                                tempFloat -= (float)NumberRounding.Truncate(tempFloat);
                            }
                            if (MinDecimals > iTopIndex)
                            {
                                iTopIndex = MinDecimals;
                            }
                        
                            if (iTopIndex > iDefCenIndex)
                            {
                                iTopIndex = iDefCenIndex;
                            }

                            int converstionMax = iDefCenIndex - iTopIndex;
                            numberEx = "0." + new string('0', iTopIndex) + new string('#', converstionMax);
                            retValue = tempFloat.ToString(numberEx);
                            retValue = (retValue.Length > 2) ?  (retValue.Substring(2)) : ("");
                        break;
                    case (MaskType.Double ):
                    case (MaskType.Percent):
                            // Same scheme as the float case, using doubles.
                            double tempDouble = 0;
                            if (HasDouble)
                            {
                                tempDouble = System.Math.Abs(DoubleValue);
                                tempDouble = System.Math.Abs(tempDouble - NumberRounding.Truncate(tempDouble));
                            }

                            if (MinDecimals > iTopIndex)
                            {
                                iTopIndex = MinDecimals;
                            }

                            if (iTopIndex > iDefCenIndex)
                            {
                                iTopIndex = iDefCenIndex;
                            }

                            int converstionMaxD = iDefCenIndex - iTopIndex;
                            numberEx = "0." + new string('0', iTopIndex) + new string('#', converstionMaxD);                            
                            retValue = tempDouble.ToString(numberEx);
                            retValue = (retValue.Length > 2) ? (retValue.Substring(2)) : ("");
                        break;
                    case (MaskType.Decimal):
                    case (MaskType.Currency):
                        // Same scheme with decimal.Floor, which truncates here because the value
                        // is made positive first.
                        decimal tempDecimal = 0;
                        if (HasDecimal)
                        {
                            tempDecimal = System.Math.Abs(DecimalValue);
                            tempDecimal -= decimal.Floor(tempDecimal);
                        }
                        if (MinDecimals > iTopIndex)
                        {
                            iTopIndex = MinDecimals;
                        }

                        if (iTopIndex > iDefCenIndex)
                        {
                            iTopIndex = iDefCenIndex;
                        }

                        int converstionMaxD1 = iDefCenIndex - iTopIndex;
                        numberEx = "0." + new string('0', iTopIndex) + new string('#', converstionMaxD1);                            
                        retValue = tempDecimal.ToString(numberEx);
                        retValue = (retValue.Length > 2) ? (retValue.Substring(2)) : ("");
                        break;
                    default:
                        break;
                }
                break;
            case 24:
            case 25:
                // The magnitude is formatted and the sign reported through isMinus; with no
                // integer entered the text is "0".
                int intValue = 0;                
                if (HasInteger)
                {
                    intValue = System.Math.Abs(IntegerValue);
                }
                retValue = intValue.ToString("d");
                // iDefCenIndex is the widest allowed digit count: 12345 with a limit of 4 throws
                // FormatException, or returns null when AllowOverflow is set.
                if (retValue.Length > iDefCenIndex)
                {
                    if (!AllowOverflow)
                    {
                        throw new FormatException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.FormatValueTooLarge"));                      
                    }
                    return null;
                }
                if (SignFlag == 1)
                {
                    isMinus = true;
                }
                // Grouping only matters for two or more digits, and a null separator turns it off;
                // the group size is checked at the end.
                if (intValue >= 10 && dotValue != null)
                {
                    needsGrouping = true;
                }                
                break;
            case 26:
            case 27:
                switch (MaskKind)
                {
                    case (MaskType.Float):                        
                        float floatValue = 0f;
                        if (HasFloat)
                        {
                            // With MinDecimals 0 no decimals are shown, so the whole part is
                            // rounded; otherwise it is truncated and the fraction shown
                            // separately, so 2.6 gives "3" or "2". A zero whole part shows as
                            // empty text unless bIsCalendarChars4 is set.
                            floatValue = (MinDecimals == 0) ? ((float)NumberRounding.RoundFloat(System.Math.Abs(FloatValue), 0)) : ((float)NumberRounding.Truncate(System.Math.Abs(FloatValue)));
                        }

                        if (floatValue == 0 && !bIsCalendarChars4)
                        {
                            retValue = "";
                        }
                        else
                        {
                            retValue = floatValue.ToString("f0");
                        }

                        if (retValue.Length > iDefCenIndex)
                        {
                            if (!AllowOverflow)
                            {
                                throw new FormatException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.FormatValueTooLarge"));                            
                            }
                            return null;
                        }
                        if (SignFlag == 1)
                        {
                            isMinus = true;
                        }
                        if (floatValue >= 10 && dotValue != null)
                        {
                            needsGrouping = true;
                        }
                        break;
                    case (MaskType.Double):
                    case (MaskType.Percent):
                        double doubleValue = 0;
                        if (HasDouble)
                        {
                            // double.TryParse with NumberStyles.Integer succeeds only when the
                            // magnitude's text is a plain integer such as "42", which keeps whole
                            // values as they are; text with a decimal separator or an exponent
                            // fails and falls back to rounding when MinDecimals is 0 or truncation
                            // otherwise.
                            if (!double.TryParse(System.Math.Abs(DoubleValue).ToString(), System.Globalization.NumberStyles.Integer, CultureInfo.CurrentCulture, out doubleValue))
                            {
                                doubleValue = (MinDecimals == 0) ? (NumberRounding.RoundDouble(System.Math.Abs(DoubleValue), 0)) : (NumberRounding.Truncate(System.Math.Abs(DoubleValue)));
                            }
                        }

                        // Unlike the float and decimal cases, a zero whole part only becomes empty
                        // when MinDecimals is not 0, so a double shown with no decimals still
                        // reads "0".
                        if (doubleValue == 0 && !bIsCalendarChars4 && MinDecimals != 0)
                        {
                            retValue = "";
                        }
                        else
                        {
                            retValue = doubleValue.ToString("f0");
                        }

                        if (retValue.Length > iDefCenIndex)
                        {
                            if (!AllowOverflow)
                            {
                                throw new FormatException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.FormatValueTooLarge"));
                            }
                            return null;
                        }
                        if (SignFlag == 1)
                        {
                            isMinus = true;
                        }
                        if (doubleValue >= 10 && dotValue != null)
                        {
                            needsGrouping = true;
                        }
                        break;
                    case (MaskType.Decimal):
                    case (MaskType.Currency):
                        decimal decimalValue = 0;
                        if (HasDecimal)
                        {
                            // Same rule as the float case, using decimal rounding and
                            // decimal.Floor on the magnitude.
                            decimalValue = (MinDecimals == 0) ? (NumberRounding.RoundDecimal(System.Math.Abs(DecimalValue), 0)) : (decimal.Floor(System.Math.Abs(DecimalValue)));
                        }

                        if (decimalValue == decimal.Zero && !bIsCalendarChars4)
                        {                                                        
                            retValue ="";                            
                        }
                        else
                        {
                            retValue = decimalValue.ToString("f0");                                
                        }

                        if (retValue.Length > iDefCenIndex)
                        {
                            if (!AllowOverflow)
                            {
                                throw new FormatException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.FormatValueTooLarge"));
                            }
                            return null;
                        }
                        if (SignFlag == 1)
                        {
                            isMinus = true;
                        }
                        if (decimalValue >= 10 && dotValue != null)
                        {
                            needsGrouping = true;
                        }
                        break;                    
                    default:
                        break;
                }
                break;
            case 42:
                // Returns the given string, or "." when it is null or empty; types 42, 45 and 46
                // never get grouping.
                retValue = sCenturyString;
                if (sCenturyString == null || sCenturyString.Length == 0)
                {
                    retValue = ".";
                }
                break;            
            case 45:
                retValue = "";                
                break;
            case 46:
                retValue = "";                
                break;
            default:
                return null;
        }

        // An inner switch with an unlisted MaskKind leaves the text null, which is returned as is.
        if(retValue == null)
        {
            return null;
        }

        // Grouping works on the digit-only text; GroupDigits throws if any other character is
        // present.
        if (needsGrouping && iGroupSize > 0)
        {
            retValue = GroupDigits(needsGrouping, dotValue, iGroupSize, retValue);
        }
        return retValue;
    }

    /// <summary>
    /// Produces the text of one date or time field from the stored parts: numbers get a format
    /// chosen per field type, names come from listChars, and separators from the given strings with
    /// "/" and ":" as fallbacks. An unset part, an empty result or an unlisted field type gives
    /// null. Showing an hour of 12 or more also sets AmPmIndex to 1.
    /// </summary>
    public string GetDisplayText(int fieldType, string[] listChars, string sDateSepString, string sTimeSepString, IRegionalSettings regionalSettings, Calendar cal)
    {
        string numberEx = "d2";
        string numberEx2 = "d";
        string retValue = null;
        bool needStrictTruncate = true;
        int retInt = -1;
        bool haveChars = false;

        switch (fieldType)
        {
            case 1:
            case 2:
            case 30:
                retInt = this.YearPart;
                if (retInt != -1)
                {
                    // Type 1 keeps the last two digits padded to two (1234 gives "34", 1205 gives
                    // "05"), type 30 the last two digits without padding (1205 gives "5"), and
                    // type 2 up to four digits padded to four, capped at 9999.
                    if (fieldType == 1)
                    {
                        retInt = retInt % 100;
                    }
                    else if (fieldType == 30)
                    {
                        retInt = retInt % 100;
                        numberEx = "d1";
                    }
                    else
                    {
                        if (retInt > 9999) retInt = 9999;
                        numberEx = "d4";
                    }
                }
                break;
            case 3:
                numberEx = numberEx2;
                retInt = this.MonthPart;
                break;
            case 4:
                retInt = this.MonthPart;
                break;
            case 7:
                numberEx = numberEx2;
                retInt = this.DayPart;
                break;
            case 8:
                retInt = this.DayPart;
                break;
            case 9:
            case 10:
                retInt = this.DayOfWeekPart;
                haveChars = true;
                break;
            case 14:
            case 15:
                retInt = this.HourPart;
                // Converts to 12-hour form: 0 shows as 12 and 13 to 23 as 1 to 11, so 15 shows as
                // 3. Type 14 is unpadded and type 15 padded to two digits.
                if (retInt != -1)
                {
                    if (retInt >= 12)
                    {
                        AmPmIndex = 1;
                    }
                    if (retInt == 0)
                    {
                        retInt = 12;
                    }
                    else if (retInt > 12)
                    {
                        retInt -= 12;
                    }
                    if (fieldType == 14)
                    {
                        numberEx = numberEx2;
                    }
                }
                break;
            case 16:
                numberEx = numberEx2;
                retInt = this.HourPart;
                break;
            case 17:
                retInt = this.HourPart;
                break;
            case 18:
                numberEx = numberEx2;
                retInt = MinutePart;
                break;
            case 19:
                retInt = MinutePart;
                break;
            case 20:
                numberEx = numberEx2;
                retInt = SecondPart;
                break;
            case 21:
                retInt = SecondPart;
                break;
            case 5:
            case 6:
                retInt = this.MonthPart;
                haveChars = true;
                break;
            case 11:
            case 12:
            case 13:
                retInt = this.EraPart;
                haveChars = true;
                break;
            case 22:
            case 23:
                // The first list entry is used for AM and the second for PM; an hour of 12 or more
                // with no pending choice counts as PM.
                if (HourPart >= 12 && AmPmIndex == -1)
                {
                    AmPmIndex = 1;
                }
                retInt = (AmPmIndex == 1) ? 2 : 1;
                haveChars = true;
                break;
            case 43:
                needStrictTruncate = false;
                retValue = sDateSepString;
                if (sDateSepString == null || sDateSepString.Length == 0)
                {
                    retValue = "/";
                }
                break;
            case 44:
                needStrictTruncate = false;
                retValue = sTimeSepString;
                if (sTimeSepString == null || sTimeSepString.Length == 0)
                {
                    retValue = ":";
                }
                break;
            case 47:
            case 48:
            case 49:

                // Formats the year through the regional calendar. With a Japanese regional
                // calendar and a cal argument the number is returned directly with 1, 2 or 4
                // digits, year 1 giving a fixed single-character string instead; a non-positive
                // year is first replaced by the year cal gives for the stored month and day in the
                // current year.
                if (this.YearPart != -1)
                {
                    DateTime dt;
                    Calendar cal1 = regionalSettings.Calendar;
                    bool japanCal = cal != null && cal1 is JapaneseCalendar;
                    int year = this.YearPart;

                    if (year <= 0 && japanCal)
                    {
                        dt = new DateTime(DateTime.Now.Year, MonthPart, DayPart);
                        year = cal.GetYear(dt);
                    }

                    string strPattern;
                    if (fieldType == 47)
                    {
                        strPattern = "y'年'";
                        if (japanCal)
                        {
                            if (year != 1)
                            {
                                return year.ToString("0");
                            }
                            return "元";
                        }
                    }
                    else if (fieldType == 48)
                    {
                        strPattern = "yy'年'";
                        if (japanCal)
                        {
                            if (year != 1)
                            {
                                return year.ToString("00");
                            }
                            return "元";
                        }

                    }
                    else
                    {
                        strPattern = "yyyy'年'";
                        if (japanCal)
                        {
                            if (year != 1)
                            {
                                return year.ToString("0000");
                            }
                            return "元";
                        }
                    }

                    // Otherwise the date is built in CalendarSetting, or in the current year when
                    // the year is not positive, formatted with a pattern carrying a quoted literal
                    // character, and that character is then removed, leaving only the year digits
                    // as the calendar and culture render them.
                    if (YearPart > 0)
                    {
                        dt = CalendarInfo.ToDateTime(CalendarSetting, EraPart, this.YearPart, MonthPart, DayPart);
                    }
                    else
                    {
                        dt = new DateTime(DateTime.Now.Year, MonthPart, DayPart);
                    }

                    RegionalSettings regionalSetting = regionalSettings as RegionalSettings;

                    if (regionalSetting != null)
                    {
                        CultureInfo culture = regionalSetting.CultureInfoSetting;                       

                        // A culture whose calendar differs from the regional one is cloned before
                        // its calendar is replaced, so the change does not alter the culture
                        // object held by the settings or the thread.
                        if (cal1 != null)
                        {
                            if (culture == null)
                            {
                                culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                                culture.DateTimeFormat.Calendar = cal1;
                            }
                            else if (culture.DateTimeFormat.Calendar != cal1)
                            {
                                culture = (CultureInfo)culture.Clone();
                                culture.DateTimeFormat.Calendar = cal1;
                            }
                        }

                        retValue = dt.ToString(strPattern, culture).Replace("年", string.Empty);
                    }
                    else if (cal1 is JapaneseCalendar)
                    {
                        System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
                        culture.DateTimeFormat.Calendar = cal1;                        
                        retValue = dt.ToString(strPattern, culture).Replace("年", string.Empty);
                    }
                    else
                    {
                        retValue = dt.ToString(strPattern).Replace("年", string.Empty);
                    }

                }
                return retValue;
            default:
                return null;
        }

        // List entries are 1-based: value n uses listChars[n - 1], and a null list, a value past
        // its end or a null entry throws ArgumentException.
        if (haveChars)
        {
            if (retInt != -1)
            {
                if ((listChars == null) || (retInt > listChars.Length) || (listChars[retInt - 1] == null))
                {
                    throw new System.ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.NullList"));                   
                }
                retValue = listChars[retInt - 1];
            }
        }
        else if (needStrictTruncate)
        {
            if (retInt != -1)
            {
                retValue = retInt.ToString(numberEx);
            }
        }

        // An unset part leaves retValue null, and both null and empty text are returned as null.
        if (retValue == null || retValue.Length == 0)
        {
            return null;
        }
        return retValue;
    }

    /// <summary>
    /// Gets the value. Calls GetValueInternal(false).
    /// </summary>
    /// <returns>
    /// returns an object containing the edited value.
    /// </returns>
    public object GetValue()
    {
        // Passing false lets missing date parts be filled with defaults, so this call can change
        // YearPart, MonthPart and DayPart.
        return GetValueInternal(false);
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>
    /// returns an object containing the edited value.
    /// </returns>
    internal object GetValueInternal(bool isNoStatusChange)
    {
        // Assembles the parts into the value for MaskKind: a DateTime for date and time kinds,
        // int, float or double for those kinds, decimal for Decimal and Currency, and null when
        // needed parts are missing or cannot form a valid value. With isNoStatusChange a date with
        // any unset part returns null before any field is touched.
        DateTime retTime = DateTime.MinValue;
        bool isRetTime = false;

        if (MaskKind == 0)
        {
            return null;
        }

        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Date || MaskKind == MaskType.SimpleDate || MaskKind == MaskType.SimpleDateTime)
        {
            if (isNoStatusChange)
            {
                if (YearPart == -1 || MonthPart == -1 || DayPart == -1)
                {
                    return null;
                }
            }

            // With no date part at all the result is today's date, and for DateTime kinds the time
            // parts are not added in this case.
            if(YearPart == -1 && MonthPart == -1 && DayPart == -1)
            {
                DateTime retVal = System.DateTime.Today;
                if (retVal < System.DateTime.MaxValue & retVal > System.DateTime.MinValue)
                    return retVal;
            }

            // Missing parts are written back into the fields, not only used locally: year becomes
            // 1, which is DateTime.MinValue.Year, and month and day become 1.
            if (YearPart == -1)
            {
                YearPart = DateTime.MinValue.Year;
            }
            if (MonthPart == -1)
            {
                MonthPart = 1;
            }
            if (DayPart == -1)
            {
                DayPart = 1;
            }

            // Get DateTime values from current calendar at current year/month/day            

            try
            {   
                retTime = CalendarInfo.ToDateTime(CalendarSetting, EraPart, this.YearPart, MonthPart, DayPart);
            }
            catch (ArgumentException)
            {
                return null;
            }
            isRetTime = true;
            // Date-only kinds stop here; DateTime kinds carry the date on to have the time added.
            if (MaskKind == MaskType.Date || MaskKind == MaskType.SimpleDate)
            {
                return retTime;
            }
        }

        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Time || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime)
        {
            // With no time part set, a DateTime kind returns the date alone and a time-only kind
            // returns null.
            if (HourPart == -1 && MinutePart == -1 && SecondPart == -1)
            {
                if (!isRetTime)
                {
                    return null;
                }
                return retTime;
            }

            TimeSpan tempTime = TimeSpan.MinValue;
            int t_n = 0;
            int t_o = 0;
            int t_p = 0;
            // Unset or negative parts count as 0, so hour 9 with unset minutes and seconds gives
            // 09:00:00.
            if (HourPart > 0)
            {
                t_n = HourPart;
            }
            if (MinutePart > 0)
            {
                t_o = MinutePart;
            }
            if (SecondPart > 0)
            {
                t_p = SecondPart;
            }

            try
            {
                tempTime = new TimeSpan(t_n, t_o, t_p);
            }
            catch (ArgumentException)
            {
                return null;
            }

            // A time-only kind is returned as a DateTime by parsing the TimeSpan text, which gives
            // that time on today's date.
            if (!isRetTime)
            {
                return Convert.ToDateTime(tempTime.ToString());
            }
            else
            {
                return (retTime.Add(tempTime));
            }
        }
        if (MaskKind == MaskType.Integer)
        {
            if (!HasInteger)
            {
                return null;
            }
            // The stored number is negated only when SignFlag is 1 and the number is still
            // positive, so a value already stored negative is not flipped twice: 5 with SignFlag 1
            // returns -5, and -5 returns -5.
            return (SignFlag == 1 && IntegerValue > 0) ? -IntegerValue : IntegerValue;
        }

        if (MaskKind == MaskType.Float)
        {
            if (!HasFloat)
            {
                return null;
            }
            return (SignFlag == 1 && FloatValue > 0) ? (-FloatValue) : FloatValue;
        }

        if (MaskKind == MaskType.Double)
        {
            if (!HasDouble)
            {
                return null;
            }
            return (SignFlag == 1 && DoubleValue > 0) ? (-DoubleValue) : DoubleValue;
        }

        // Percent values are held as the shown percentage and returned as a fraction, so 25 gives
        // 0.25. Unlike the other kinds an unset Percent returns 0 rather than null.
        if (MaskKind == MaskType.Percent)
        {
            if (!HasDouble)
            {
                return 0d;
            }

            return (SignFlag == 1 && DoubleValue > 0) ? (-DoubleValue/100d) : DoubleValue/100d;
        }

        if (MaskKind == MaskType.Decimal || MaskKind == MaskType.Currency)
        {
            if (!HasDecimal)
            {
                return null;
            }
            return (SignFlag == 1 && DecimalValue > decimal.Zero) ? (-DecimalValue) : DecimalValue;
        }

        return null;
    }

    /// <summary>
    /// Exposes SignFlag: 1 negative, 0 non-negative, -1 not yet known.
    /// </summary>
    public int Sign
    {
        get
        {
            return SignFlag;
        }
    }

    /// <summary>
    /// Flips SignFlag, with an unset flag becoming 1, and negates the first entered value among
    /// integer, float, double and decimal, leaving zero untouched so its sign lives in SignFlag
    /// alone. When nothing is entered and the flip makes the sign negative, a zero of the current
    /// kind is created so GetValue returns a value for the lone minus sign. Always returns true.
    /// </summary>
    public bool ToggleSign()
    {
        SignFlag = (SignFlag == 1) ? 0 : 1;

        if (HasInteger)
        {
            if (IntegerValue != 0)
                IntegerValue = -IntegerValue;
        }
        else if (HasFloat)
        {
            if (FloatValue != 0)
                FloatValue = -FloatValue;
        }
        else if (HasDouble)
        {
            if (DoubleValue != 0)
                DoubleValue = -DoubleValue;
        }
        else if (HasDecimal)
        {
            if (DecimalValue != decimal.Zero)
                DecimalValue = -DecimalValue;
        }
        else if (SignFlag == 1)
        {
            if (MaskKind == MaskType.Integer)
            {
                IntegerValue = 0;
                HasInteger = true;
            }
            else if (MaskKind == MaskType.Float)
            {
                FloatValue = 0.0f;
                HasFloat = true;
            }
            else if (MaskKind == MaskType.Double || MaskKind == MaskType.Percent)
            {
                DoubleValue = 0.0;
                HasDouble = true;
            }
            else if (MaskKind == MaskType.Decimal || MaskKind == MaskType.Currency)
            {
                DecimalValue = 0.0M;
                HasDecimal = true;
            }
        }

        return true;
    }

    /// <summary>
    /// Inserts the separator every maxDigits digits counted from the right. With maxDigits 3 and
    /// ",", "1234567" gives "1,234,567": 7 % 3 = 1, so the first group has one digit and a
    /// separator follows every third digit after it, while "123456" starts with a full group and
    /// gives "123,456". Text of at most maxDigits digits comes back unchanged.
    /// </summary>
    protected string GroupDigits(bool needsUseFormat, string conversionSeparator, int maxDigits, string integerValue)
    {
        int len = integerValue.Length;
        int iCount = CountDigits(integerValue);

        if (iCount != len) // if sign or other notation char
        {
            throw new System.ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.CharMustBeDigit"));            
        }

        if (!needsUseFormat)
        {
            return integerValue;
        }

        System.Text.StringBuilder retInt = new StringBuilder();

        if (needsUseFormat && maxDigits != 0 && conversionSeparator != null && conversionSeparator.Length != 0)
        {
            if (len <= maxDigits)
            {
                retInt.Append(integerValue);
            }
            else
            {
                int inRightRow = len % maxDigits;
                int inLeftRow = (inRightRow > 0) ? inRightRow : maxDigits;
                int appendIndex = 0;
                int inCurDigits = 0;
                bool flagAppend = false;

                while (appendIndex < len)
                {
                    if (appendIndex == inLeftRow)
                    {
                        flagAppend = true;
                    }
                    else if (inCurDigits == maxDigits)
                    {
                        flagAppend = true;
                    }
                    if (flagAppend)
                    {
                        retInt.Append(conversionSeparator);
                        
                        inCurDigits = 0;
                        flagAppend = false;
                    }

                    retInt.Append(integerValue[appendIndex]);

                    appendIndex++;
                    inCurDigits++;
                }
            }
        }

        return retInt.ToString();
    }

    /// <summary>
    /// Steps one part of a date or time by amount, routed by field type. For date kinds the day and
    /// weekday types move both the day and the weekday so they stay in step, the month, year and
    /// era types go to AddMonths, AddYears and AddEra, and overflow is only used as AddYears'
    /// starting year. For DateTime kinds other types fall through to the time part, where hour,
    /// minute and second types go to AddTime and the AM/PM types toggle the half of the day
    /// whatever amount is.
    /// </summary>
    public bool AddToField(int fieldType, int amount, int overflow)
    {
        bool retVal = false;
        bool common = false;        

        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Date || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleDate)
        {
            if (fieldType == 7 || fieldType == 8)
            {
                AddDayOfWeek(amount);
                retVal = AddDays(amount);
            }
            if (fieldType == 9 || fieldType == 10)
            {
                AddDays(amount);
                retVal = AddDayOfWeek(amount);
            }
            else if (fieldType >= 3 && fieldType <= 6)
            {
                retVal = AddMonths(amount);
            }
            else if (fieldType == 30 || fieldType == 1 || fieldType == 2)
            {
                retVal = AddYears(amount, overflow);
            }
            else if (fieldType == 11 || fieldType == 12 || fieldType == 13)
            {
                retVal = AddEra(amount);
            }
            else if (MaskKind != MaskType.Date && MaskKind != MaskType.SimpleDate)
            {
                common = true;
            }
            if (!common)
            {
                return retVal;
            }
        }
        
        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.Time || MaskKind == MaskType.SimpleDateTime || MaskKind == MaskType.SimpleTime)
        {            
            int inSec = 0;

            if (fieldType == 22 || fieldType == 23)
            {
                retVal = ToggleAmPm();
            }
            else if (fieldType == 20 || fieldType == 21)
            {
                // These values (8 for seconds, 7 for minutes, 6 for hours) are the unit codes
                // AddTime's switch expects, not field types.
                inSec = 8;
            }
            else if (fieldType == 18 || fieldType == 19)
            {
                inSec = 7;
            }
            else if (fieldType >= 14 && fieldType <= 17)
            {
                inSec = 6;
            }

            if (inSec != 0)
            {
                retVal = AddTime(amount, inSec);
            }
        }

        return retVal;
      }

    /// <summary>
    /// Moves the hour 12 hours into the other half of the day, treating an unset hour as midnight:
    /// 9 becomes 21, 21 becomes 9, and unset becomes 12. AmPmIndex is then set from the new hour.
    /// </summary>
    protected bool ToggleAmPm()
    {
        if (HourPart == -1)
        {
            HourPart = 0;
        }

        HourPart += (HourPart < 12) ? 12 : -12;

        if (HourPart < 12)
        {
            AmPmIndex = 0;
        }
        else
        {
            AmPmIndex = 1;
        }

        return true;
    }

    /// <summary>
    /// Moves forward or backward by day.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddDays(int amount)
    {
        // With a known month the date is built in the calendar, or in the current year when the
        // year is not positive, moved by whole days and split back into era, year, month and day;
        // the call returns false if the date cannot be built. The weekday is not updated on this
        // path.
        if (DayPart == -1)
        {
            DayPart = 1;
        }
        if (MonthPart != -1)
        {
            DateTime tempDate = System.DateTime.MinValue; 
            bool isSuccess = false;
            try
            {
                if (this.YearPart > 0)
                {                 
                    tempDate = CalendarInfo.ToDateTime(CalendarSetting, EraPart, this.YearPart, MonthPart, DayPart);
                }
                else
                {
                    tempDate = new DateTime(DateTime.Now.Year, MonthPart, DayPart);
                }
                isSuccess = true;
            }
            catch(ArgumentException)
            {    
            }
            if(isSuccess)
            {
                tempDate = tempDate.AddDays(amount);

                CalendarInfo.TrySplitDate(CalendarSetting, tempDate, ref EraPart, ref YearPart, ref MonthPart, ref DayPart);        
            }
            return isSuccess;
        }

        // Without a month the day wraps inside 1 to 31: 0 becomes 31, -3 becomes 28, 33 becomes 2
        // and 62 becomes 31. Only this path moves a known weekday along by the same amount.
        DayPart += amount;

        if (DayPart < 1)
        {
            DayPart = DayPart % 31 + 31;
        }
        else if (DayPart > 31)
        {
            DayPart = (DayPart % 31 == 0) ? (31) : (DayPart % 31);
        }

        if (DayOfWeekPart != -1) // dayofweek
        {
            // A backward step is turned into the equal forward step modulo 7: moving back 3 from 2
            // gives (2 - 1 + 4) % 7 + 1 = 6.
            if (amount < 0)
            {            
                amount = 7 + (amount % 7);
            }

            DayOfWeekPart = DayOfWeekPart - 1 + amount;
            DayOfWeekPart = DayOfWeekPart % 7 + 1;
        }
 
        return true;
    }

    /// <summary>
    /// Months in the stored year from the attached calendar, or 12 when no calendar is set.
    /// </summary>
    protected int GetMonthsInYear()
    {
       if (CalendarSetting != null && CalendarSetting._calendar != null)
        {
            return GetMonthsInYear(CalendarSetting._calendar, YearPart, EraPart);
        }        
        
        return 12;
    }

    /// <summary>
    /// An unset year gives 12, or 13 for a Hebrew calendar, the most any of its years has. An era
    /// of -1 calls the calendar overload without an era.
    /// </summary>
    static private int GetMonthsInYear(Calendar cal, int year, int era)
    {
        int inHowMany = 12;
        if (year != -1)
        {
            if (era != -1)
            {
                inHowMany = cal.GetMonthsInYear(year, era);
            }
            else
            {
                inHowMany = cal.GetMonthsInYear(year);
            }
        }
        else
        {
            if (cal is HebrewCalendar)
            {
                inHowMany = 13;
            }
            
        }        
        
        return inHowMany;
    }

    /// <summary>
    /// Days in the stored month from the calendar, or 31 without one, so month and year steps only
    /// cap the day when a calendar is attached.
    /// </summary>
    protected int GetDaysInMonth()
    {
        if (CalendarSetting != null && CalendarSetting._calendar != null)
        {
            return GetDaysInMonth(CalendarSetting._calendar, YearPart, MonthPart, EraPart);
        }
        
        return 31;
    }

    /// <summary>
    /// With a positive year and month the calendar answers, using the era overload when the era is
    /// positive. Otherwise the count is 30 for Hebrew and Hijri calendars, the Gregorian length for
    /// a known month with year 2000 standing in for an unknown year, which allows 29 days in
    /// February, and 31 in every other case.
    /// </summary>
    static private int GetDaysInMonth(Calendar cal, int year, int month, int era)
    {
        int inDays = 31;
        if (year > 0 && month > 0)
        {
            if (era > 0)
            {
                inDays = cal.GetDaysInMonth(year, month, era);
            }
            else
            {
                inDays = cal.GetDaysInMonth(year, month);
            }
        }
        else
        {
            int tempYear = year;
            
            if (cal is HebrewCalendar || cal is HijriCalendar)
            {
                inDays = 30;
            }
            else if (month > 0)
            {
                tempYear = year > 0 ? year : 2000;
                inDays = DateTime.DaysInMonth(tempYear, month);
            }            
        }

        return inDays;
    }

    /// <summary>
    /// Moves forward or backward by month.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddMonths(int amount)
    {
        // Splits amount into whole years and remaining months, then corrects one wrap. With 12
        // months, month 11 plus 3 gives month 2 of the next year, and month 2 minus 14 gives
        // i_RTrail -1 and month 0, wrapped to month 12 two years back. An unset year stays unset,
        // a year that reaches 0 makes the call return false, and the day is cut to the new month's
        // length when a calendar is attached.
        int i_RTrail;
        int iMonthsInYear = GetMonthsInYear();

        if (MonthPart == -1)
        {
            MonthPart = 1;
        }

        i_RTrail = amount / iMonthsInYear;

        MonthPart += amount - (i_RTrail * iMonthsInYear);

        if (MonthPart < 1) 
        {
            MonthPart += iMonthsInYear;
            i_RTrail--;
        }
        else if (MonthPart > iMonthsInYear)
        {
            MonthPart -= iMonthsInYear;
            i_RTrail++;
        }

        if (YearPart != -1)
        {
            YearPart += i_RTrail;
            if (YearPart == 0) // can't move forward
            {
                return false;
            }
        }

        if (DayPart != -1)
        {
            int inDaysInMonth = GetDaysInMonth();
            
            if (DayPart > inDaysInMonth)
            {
                DayPart = inDaysInMonth;
            }
        }

        UpdateDayOfWeek();
        return true;
    }

    /// <summary>
    /// Moves forward or backward by year.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <param name="overflow">The year to start from when no year is set; -1 for none.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddYears(int amount, int overflow)
    {
        // An unset year starts from overflow, and with overflow -1 the call returns false. Results
        // below 0 or past int.MaxValue return false without changing the year; year 0 itself is
        // accepted. Afterwards the day is cut to the month's length when a calendar is attached,
        // so day 29 of a leap-year February becomes 28 one year on.
        if (YearPart == -1)
        {
            if (overflow == -1)
                return false;
            YearPart = overflow;
        }

        int newYear = YearPart + amount;

        if (newYear < 0)
        {
            return false;
        }

        // Check for overflow in addition
        if (amount > 0 && newYear < YearPart)
        {
            return false;
        }
        else
        {
            YearPart = newYear;
        }

        if (DayPart != -1 && MonthPart != -1)
        {
            int inDaysInMonth = GetDaysInMonth();
            if (DayPart > inDaysInMonth)
            {
                DayPart = inDaysInMonth;
            }
        }
        UpdateDayOfWeek();
        return true;
    }

    /// <summary>
    /// Moves forward or backward by DayOfWeek field.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddDayOfWeek(int amount)
    {
        // Cycles the weekday through 1 to 7 on its own, without touching the date; an unset
        // weekday starts at 1. For example 7 plus 1 gives 1, and 1 minus 1 becomes a step of 6 and
        // gives 7.
        if (DayOfWeekPart == -1)
        {
            DayOfWeekPart = 1;
        }

        if (amount < 0)
        {
            amount = 7 + (amount % 7);
        }

        DayOfWeekPart = DayOfWeekPart - 1 + amount;
        DayOfWeekPart = DayOfWeekPart % 7 + 1;

        return true;
    }

    /// <summary>
    /// Moves forward or backward by Era.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddEra(int amount)
    {
        // Uses a Gregorian calendar when none is attached, whose single era leaves only era 1
        // valid. The first call on an unset era only sets the era of the current date and ignores
        // amount. A target era outside 1 to the number of eras returns false; otherwise
        // ResolveEraDate moves the date into it with no minimum or maximum.
        int newEra;
        Calendar cal;        
        
        cal = (CalendarSetting != null) ? (CalendarSetting._calendar) : (null);
        if (cal == null)
        {
            cal = new GregorianCalendar();
        }        

        if (EraPart == -1)
        {
            // Set the era value to the current one
            EraPart = cal.GetEra(System.DateTime.Now);
            return true;
        }

        newEra = EraPart+amount;        
        if (newEra < 1 || newEra > cal.Eras.Length)
        {                  
            return false;
        }

        if (!ResolveEraDate(newEra, null, null))
        {
            return false;
        }

        UpdateDayOfWeek();

        return true;
    }

    /// <summary>
    /// Moves forward or backward by some time field.
    /// </summary>
    /// <param name="amount">The amount of increments to move. If negative, moves backward.</param>
    /// <returns>True if succeeded, false if outside the range.</returns>
    protected bool AddTime(int amount, int fieldType)
    {
        // Works on a TimeSpan built from the current parts, with unset parts as 0 and a pending PM
        // choice adding 12 to a morning hour, adds amount to hours (code 6), minutes (7) or
        // seconds (8), and writes the components back. A carry into a whole day, such as 23:30
        // plus one hour giving 1.00:30, leaves 00:30 and moves DateTime kinds one day forward,
        // while time-only kinds drop the day. Any other code returns false.
        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        int nCalc = HourPart == -1 ? 0 : (AmPmIndex == 1 && HourPart < 12) ? (HourPart + 12) : HourPart;
        int oCalc = MinutePart == -1 ? 0 : MinutePart;
        int pCalc = SecondPart == -1 ? 0 : SecondPart;        

        bool isAlready12Above = false;
        TimeSpan time = new TimeSpan(nCalc, oCalc, pCalc);        
        hours = 0;
        minutes = 0;
        seconds = 0;        
        
        // Determine which field was input
        switch (fieldType)
        {
            case 6:                 
                hours = hours + amount;
                break;
            case 7:
                minutes = minutes + amount;
                break;
            case 8:                  
                seconds = seconds + amount;
                break;
            default:
                return false;
        }

        time = time.Add(new TimeSpan(hours, minutes, seconds));

        // A result between minus one hour and zero means the time went back past midnight: it is
        // wrapped to hour 23 and DateTime kinds step back one day. For example 00:00:10 minus 20
        // seconds gives -00:00:10, which becomes 23:59:50, and 00:10:00 minus one hour gives
        // -00:50:00, which becomes 23:10:00.
        if (time.Days == 0 && time.Hours == 0)
        {
            if (time.Minutes < 0 || time.Seconds < 0)
            {
                if (time.Seconds < 0)
                {
                    SecondPart = time.Seconds + 60;
                    if (time.Minutes <= 0)
                        MinutePart = time.Minutes + 59;
                }
                else
                {
                    SecondPart = time.Seconds;
                    if (time.Minutes < 0)
                        MinutePart = time.Minutes + 60;
                }

                HourPart = 23;
                if ((MaskKind == MaskType.DateTime || MaskKind == MaskType.SimpleDateTime) && !AddDays(-1))
                {
                    return false;
                }
                return true;
            }
        }

        if (time.Seconds < 0)
        {
            isAlready12Above = true;
            if (SecondPart == 0)
            {
                SecondPart = 59;
                if (MinutePart == 0)
                {
                    MinutePart = 59;
                }
                if (HourPart == 0)
                {
                    HourPart = 23;
                }
            }
        }
        else
        {
            SecondPart = time.Seconds;
        }

        if (!isAlready12Above)
        {
            if (time.Minutes < 0)
            {
                isAlready12Above = true;
                if (MinutePart == 0)
                {
                    MinutePart = 59;
                }
                if (HourPart == 0)
                {
                    HourPart = 23;
                }
            }
            else
            {
                MinutePart = time.Minutes;
            }
        }

        if (!isAlready12Above)
        {
            if (time.Hours < 0)
            {
                if (HourPart == 0)
                {
                    HourPart = 23;
                }
            }
            else
            {
                HourPart = time.Hours;
            }
        }
        
        // The AM/PM choice is reset from the new 24-hour value so the displayed half of the day
        // follows the hour.
        if (HourPart < 12)
            AmPmIndex = 0;
        else
            AmPmIndex = 1;
        // If date included, check for date overflow.


        if (MaskKind == MaskType.DateTime || MaskKind == MaskType.SimpleDateTime)
        {
            if (time.Days != 0 && !AddDays(time.Days))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the day within its month to the requested weekday, 1 for Sunday to 7 for Saturday,
    /// searching forward from the current day. If that leaves the month or passes maxVal, the
    /// search restarts from the 1st, then from minVal when the 1st is earlier, and fails if that
    /// leaves the month or passes maxVal. An incomplete date returns true unchanged, a date the
    /// calendar cannot build returns false, and bounds that are not DateTime are ignored.
    /// </summary>
    public bool SetDayOfWeek(int amount, object minVal, object maxVal)
    {
        DateTime tempDate = DateTime.MinValue;
        bool isMinSet = false;
        bool isMaxSet = false;
        DateTime min = DateTime.MinValue;
        DateTime max = DateTime.MinValue;

        if(DayPart == -1 || MonthPart == -1 || YearPart == -1)
        {
            return true;
        }

        try
        {
            tempDate = CalendarInfo.ToDateTime(CalendarSetting, EraPart, this.YearPart, MonthPart, DayPart);
        }
        catch(ArgumentException)
        {
            return false;
        }

        if(minVal != null && typeof(DateTime).IsInstanceOfType(minVal))
        {
            min = (DateTime)minVal;
            isMinSet = true;
        }
        if(maxVal != null && typeof(DateTime).IsInstanceOfType(maxVal))
        {
            max = (DateTime)maxVal;
            isMaxSet = true;
        }

        // Move forward until the 'day of week' matches, staying in the month and range.
        DateTime tempDate2 = NextDayOfWeek(amount, tempDate);
        if (tempDate2.Month != MonthPart || (isMaxSet && DateTime.Compare(tempDate2, max) > 0))
        {
            tempDate2 = NextDayOfWeek(amount, new DateTime(YearPart, MonthPart, 1));

            // Abide the minValue no matter what.
            if (isMinSet)
            {
                if (DateTime.Compare(tempDate2, min) < 0)
                {
                    tempDate2 = NextDayOfWeek(amount, min);
                    
                    if (YearPart != tempDate2.Year || MonthPart != tempDate2.Month)
                    {
                        return false;
                    }
                }
            }

            if (isMaxSet)
            {
                if (DateTime.Compare(tempDate2, max) > 0)
                {
                    return false;
                }
            }
        }

        DayPart = tempDate2.Day;
        DayOfWeekPart = amount;
        
        return true;
    }    

    /// <summary>
    /// Returns the first date on or after dateTime that falls on weekday amount, which is 1-based
    /// from Sunday while DayOfWeek is 0-based. For example amount 2 (Monday) from a Thursday (4)
    /// gives 1 - 4 = -3, plus 7, so 4 days later.
    /// </summary>
    protected DateTime NextDayOfWeek(int amount, DateTime dateTime)
    {
        int intRem;
        amount -= 1;

        intRem = (int)(dateTime.DayOfWeek);

        if (intRem == amount)
        {
            return dateTime; // same day
        }

        int addQueue = amount - intRem;

        if (addQueue < 0)
        {
            addQueue += 7;
        }

        return dateTime.AddDays(addQueue);
    }

    /// <summary>
    /// Starts from the calendar's MinSupportedDateTime and overrides year, month and day for
    /// Japanese eras, either from the era table of a JapaneseEraCalendar (also used for a
    /// JapaneseCalendar when CalendarHelper.IsGetFromReflection is set) or from fixed values per
    /// era number with the year counted inside the era. A Hebrew calendar gets a fixed first year,
    /// and the time parts keep the supported minimum's time.
    /// </summary>
    public static MaskedValue GetMinimumBound(Calendar cal, int era)
    {                
        DateTime temp = cal.MinSupportedDateTime;
        int year = temp.Year;
        int month = temp.Month;
        int day = temp.Day;
        int hour = temp.Hour;
        int minute = temp.Minute;
        int second = temp.Second;

        if((cal is JapaneseEraCalendar)
            || cal is JapaneseCalendar && CalendarHelper.IsGetFromReflection
           )
        {
            JapaneseEraCalendar caltemp = cal as JapaneseEraCalendar;            
            
            if(caltemp == null)
            {
                caltemp = CalendarHelper.EraCalendar as JapaneseEraCalendar;
            }
            
            year = caltemp.GetEraMinYear(era);
            month = caltemp.FindEraByNumber(era).StartTime.Month;
            day = caltemp.FindEraByNumber(era).StartTime.Day;
        }
        else
        {
            if (cal is JapaneseCalendar)
            {
                switch (era)
                {
                    case 1: // Meiji
                        year = 1;
                        break;
                    case 2: // Taisho
                        year = 1;
                            month = 7;
                            day = 30;
                        break;
                    case 3: // Showa
                            year = 1;
                            month = 12;
                            day = 25;
                        break;
                    case 4: // Heisei
                            year = 1;
                            month = 1;
                            day = 8;
                        break;
                    default:
                            break;
                }
            }
            else if (cal is HebrewCalendar)
            {
                year = 5343;
            }
        }

        MaskedValue minLimit = new MaskedValue();
        minLimit.MaskKind = MaskType.DateTime;
        minLimit.Year = year;
        minLimit.Month = month;
        minLimit.Day = day;
        minLimit.HourPart = hour;
        minLimit.MinutePart = minute;
        minLimit.SecondPart = second;
        minLimit.EraPart = era;

        return minLimit;
    }

    /// <summary>
    /// Mirrors GetMinimumBound with MaxSupportedDateTime, era end dates and era year counts. For a
    /// JapaneseCalendar without the era table, era numbers other than the three listed keep the
    /// calendar's own maximum, and a Hebrew calendar gets a fixed last year with month 13.
    /// </summary>
    public static MaskedValue GetMaximumBound(Calendar cal, int era)
    {        
        DateTime temp = cal.MaxSupportedDateTime;
        int year = temp.Year;
        int month = temp.Month;
        int day = temp.Day;
        int hour = temp.Hour;
        int minute = temp.Minute;
        int second = temp.Second;

        if((cal is JapaneseEraCalendar)
            || cal is JapaneseCalendar && CalendarHelper.IsGetFromReflection
           )
        {
            JapaneseEraCalendar caltemp = cal as JapaneseEraCalendar;            
            
            if(caltemp == null)
            {
                caltemp = CalendarHelper.EraCalendar as JapaneseEraCalendar;
            }
            
            year = caltemp.GetEraYearCount(era);
            month = caltemp.FindEraByNumber(era).EndTime.Month;
            day = caltemp.FindEraByNumber(era).EndTime.Day;
        }
        else
        {
            if (cal is JapaneseCalendar)
            {
                switch (era)
                {
                    case 1: // Meiji
                            year = 45;
                            month = 7;
                            day = 29;
                        break;
                    case 2: // Taisho
                            year = 15;
                            month = 12;
                            day = 24;
                        break;
                    case 3: // Showa
                            year = 64;
                            month = 1;
                            day = 7;
                        break;
                    default:
                            break;
                }
            }
            else if (cal is HebrewCalendar)
            {
                year = 6000;
                month = 13;
            }
        }

        MaskedValue maxLimit = new MaskedValue();
        maxLimit.MaskKind = MaskType.DateTime;
        maxLimit.EraPart = era;
        maxLimit.Year = year;
        maxLimit.Month = month;
        maxLimit.Day = day;
        maxLimit.HourPart = hour;
        maxLimit.MinutePart = minute;
        maxLimit.SecondPart = second;

        return maxLimit;
    }

     /// <summary>
     /// Moves the date into the given Era.
     /// </summary>
     /// <param name="pAmount">The era.</param>
     /// <param name="pMinValue">The minimum value.</param>
     /// <param name="pMaxValue">The maximum value.</param>
     /// <returns><strong>True</strong> if the value is vaild; otherwise <strong>False</strong>.</returns>
    public bool ResolveEraDate(int pAmount, object pMinValue, object pMaxValue)
    {                    
        // Moves the stored date into era pAmount and splits the result back into the parts; it
        // returns true without any change when the year is unset, the era number is out of range
        // or no calendar is attached. A year outside the era's year range is reset to 1 before
        // FixForInValidDate fits month and day into the era.
        DateTime valDate = System.DateTime.MinValue;
        int year = YearPart; int month = MonthPart; int day = DayPart;        
        int tempEra = pAmount;

        if (year == -1 || tempEra < 1 ||
            CalendarSetting == null || tempEra > CalendarSetting._eras.Length)
        {
            return true;
        }

        int minYear = GetMinimumBound(CalendarSetting._calendar, tempEra).Year;        
        int maxYear = GetMaximumBound(CalendarSetting._calendar, tempEra).Year;        

        // need to verify the year is within the era bounds
        if(year < minYear || year > maxYear)
        {
            year = 1;
        }

        FixForInValidDate(CalendarSetting._calendar, ref year, ref month, ref day, tempEra);                     

        // Try the date; if it is not valid in the era,
        // retry with the year set to 1, then to 2.
        bool valDateIsValid = false;
        // Tries the fitted year, then 1, then 2, keeping a date only when the calendar builds it
        // and it lies in the era. A fitted year of 1 or 2 starts the counter at 1 and gets two
        // tries, its own year and the other of 1 and 2, while larger years get three, such as 5,
        // 1, 2.
        int ct = year <= 2 ? 1 : 0;
        do 
        {
            ct++;
            try
            {
                valDate = CalendarInfo.ToDateTime(CalendarSetting, tempEra, year, month, day);
                if(CalendarSetting.IsInEra(valDate, tempEra))
                {   
                    valDateIsValid = true;
                    break;
                }
            }
            catch(ArgumentException)
            {
            }     
            if(year != 1)
            {
                year = 1;
            }
            else
            {
                year = 2;
            }
        } while (!valDateIsValid && ct < 3);

        if(!valDateIsValid)
        {
            return false;
        }

        // Optional bounds clamp the result; they are compared and cast as DateTime, and
        // DateTime.CompareTo throws for another type. The clamped date can lie outside the
        // requested era.
        if(pMinValue != null && valDate.CompareTo(pMinValue) < 0)
        {
            valDate = (DateTime)pMinValue;
        }
        if(pMaxValue != null && valDate.CompareTo(pMaxValue) > 0)
        {
            valDate = (DateTime)pMaxValue;
        }

        CalendarInfo.TrySplitDate(CalendarSetting, valDate, ref EraPart, ref YearPart, ref MonthPart, ref DayPart);
        UpdateDayOfWeek(); // calc the day of week

        return true;
    }

    /// <summary>
    /// Gets or sets the Era.
    /// </summary>
    public int Era
    {
        get { return EraPart; }
        set { EraPart = value; }
    }

    /// <summary>
    /// Gets or sets the Calendar.
    /// </summary>
    public CalendarInfo Calendar
    {
        get { return CalendarSetting; }
        set { CalendarSetting = value; }
    }

    /// <summary>
    /// Gets or sets the Year.
    /// </summary>
    public int Year
    {        
        get { return YearPart; }
        // Plain accessors over the part fields: the setters do no validation and do not recompute
        // DayOfWeekPart.
        set { YearPart = value; }
    }

    /// <summary>
    /// Gets or sets the Month.
    /// </summary>
    public int Month
    {
        get { return MonthPart; }
        set { MonthPart = value; }
    }
        
    /// <summary>
    /// Gets or sets the Day.
    /// </summary>
    public int Day
    {
        get { return DayPart; }
        set { DayPart = value; }
    }

    /// <summary>
    /// Gets or sets the DayOfWeek.
    /// </summary>
    public int DayOfWeek
    {
        get { return DayOfWeekPart; }
        set { DayOfWeekPart = value; }
    }

    /// <summary>
    /// Gets or sets the minimum number of decimal digits.
    /// </summary>
    public int MinDecimals
    {
        get { return MinDecimalsPart; }
        set { MinDecimalsPart = value; }
    }
}
