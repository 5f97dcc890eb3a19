/*
 * Turns Excel number formats, given either as a built-in format ID or as a custom format string,
 * into .NET format settings and passes them to an IFormatApplier for a target object. ApplyFormat
 * picks the route: low IDs with no string go through ResolveBuiltinFormat's fixed tables, and
 * anything else goes through WriteFormat, which runs ParseNumberFormat. The parser makes one
 * character scan that counts placeholders, date letters, currency, percent and section markers. It
 * then sorts the string into elapsed, scientific, date/time, currency, percent, number or integer,
 * and returns a NumberFormatInfo or DateTimeFormatInfo with a rewritten pattern. A culture group
 * taken from the current LCID selects per-culture variants, and a static, weakly held list of
 * AM/PM designator pairs from every culture helps turn date strings into .NET patterns.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using FarPoint.Excel;
using System.Collections.Generic;
using FormatType = FarPoint.Excel.FormatType;
//-----------------------------------------------------------------------------
#region FormatParser - Excel
internal class FormatConverter
{
    /// <summary>
    /// Each member's value equals the index of its character in formatChars, so the integer cases
    /// in ParseNumberFormat's switch line up with these names (for example 36 is OpenBracket for
    /// '[').
    /// </summary>
    private enum FormatSymbol
    {
        ZeroDigit = 0,
        TwoDigit,
        FourDigit,
        EightDigit,
        OneDigit,
        HashDigit,
        DecimalPoint,
        Percent,
        Comma,
        Colon,
        Slash,
        Minus,
        Plus,
        Dollar,
        OpenParen,
        CloseParen,
        Backslash,
        Quote,
        ExponentUpper,
        ExponentLower,
        Semicolon,
        LetterC,
        LetterD,
        LetterW,
        MonthUpper,
        MonthLower,
        LetterQ,
        YearLower,
        HourUpper,
        HourLower,
        SecondLower,
        LetterT,
        AmUpper,
        AmLower,
        PmUpper,
        PmLower,
        OpenBracket,
        CloseBracket,
        Underscore,
        Asterisk,
        At,
        QuestionMark,
        LetterG,
        LetterGUpper,
        Space
    }

    /// <summary>
    /// Bit values that GetColor combines: Equal, Less, Greater and Elapsed are OR-ed together,
    /// while Red is assigned on its own. The parser only acts on a result that is exactly Red or
    /// exactly Elapsed.
    /// </summary>
    private enum ConditionFlag
    {
        None = 0,
        Equal = 1,
        Less = 2,
        Greater = 4,
        Red = 8,
        Elapsed = 16
    }

    /// <summary>
    /// Kinds of item recorded per section, in the order they first appear; the four-slot arrays in
    /// ParseNumberFormat compare these orders to choose .NET positive and negative patterns. None
    /// marks an empty slot.
    /// </summary>
    private enum SectionToken
    {
        None,
        Digit,
        Currency,
        Quoted,
        Minus,
        Space,
        Percent
    }

    /// <summary>
    /// Default config object for ApplyDefaultFormat; the constructors receive it as emptyValue.
    /// </summary>
    private object target = null;
    /// <summary>
    /// Applier used by ApplyFormat; WriteFormat and ResolveBuiltinFormat take the applier as a
    /// parameter instead, so they can also be called with another one.
    /// </summary>
    private IFormatApplier writer = null;
    /// <summary>
    /// Written by SetDtGroup from an LCID; read by the built-in tables and by the parser's leading
    /// "\\" currency check to choose culture-specific patterns.
    /// </summary>
    private Position2 cultureGroup;
    /// <summary>
    /// Uppercase letters used to measure a bare currency code after "[$" when no '-' follows, as in
    /// "[$USD]".
    /// </summary>
    private string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    /// <summary>
    /// Lookup table for the parser: IndexOf on a format character gives the switch case, and
    /// characters absent from it give -1 and match no case. In C# "\\" is one backslash and "\""
    /// one quote, so backslash sits at index 16 and the quote at 17.
    /// </summary>
    private string formatChars = "02481#.%,:/-+$()\\\"Ee;cdwMmqyHhstAaPp[]_*@?gG ";
    private static readonly object designatorLock = new object(); // lock for the designator cache initialization
    /// <summary>
    /// Static and shared by every instance; when the collector reclaims the list, AMPMDesignators
    /// builds it again on the next call.
    /// </summary>
    private static WeakReference designatorCache = null; // holds weak reference to internal amPmDesignators list object.

    /// <summary>
    /// Captured once in the constructor, whereas ResolveBuiltinFormat reads CurrentCulture at call
    /// time, so the two can differ if the thread culture changes after construction.
    /// </summary>
    private CultureInfo culture = null;
    /// <summary>
    /// Optional; when null, ParseNumberFormat swallows failures without reporting anything.
    /// </summary>
    private FarPoint.Excel.ExcelWarningList warnings = null;

    public FormatConverter()
    {
       // GetCultureInfo returns a cached read-only CultureInfo for this LCID, so the field is
       // never modified here.
       int _lcid = CultureInfo.CurrentCulture.LCID;
       culture = CultureInfo.GetCultureInfo(_lcid); 
      // The group must be set before any built-in ID is resolved, because the tables branch on it.
      this.SetDtGroup(_lcid);
    }

    // help functions

    #region SetDt

    // Groups the culture by its LCID so that the built-in date time patterns can be chosen.
    private void SetDtGroup(int lcid)
    {
        // Masking with 0x00FF keeps the low byte of the LCID, so every sublanguage of a language
        // lands in the same group: 0x0409 & 0x00FF gives 0x0009.
        if ( (lcid & 0x00FF) == 0x0009)
        {
            this.cultureGroup = Position2.Position0; //english
        }
        else if ((lcid & 0x00FF) == 0x0011)
        {
            this.cultureGroup = Position2.Position1; // japanese
        }
        else if ((lcid & 0x00FF) == 0x0012)
        {
            this.cultureGroup = Position2.Position22; // korean
        }
        else if ((lcid & 0x00FF) == 0x000D)
        {
            this.cultureGroup = Position2.Position3; //hebrew
        }
        else if ((lcid & 0x00FF) == 0x001E)
        {
            this.cultureGroup = Position2.Position4;
        }
        else if (lcid == 0x0804)
        {
            // These two are matched as whole LCIDs; other LCIDs whose low byte is also 0x04 match
            // neither test and fall through to Position8.
            this.cultureGroup = Position2.Position7; // chinese
        }
        else if (lcid == 0x0404)
        {
            this.cultureGroup = Position2.Position5; // chinese
        }
        else if ((lcid & 0x00FF) == 0x0001)
        {
            this.cultureGroup = Position2.Position6; // arabic
        }
        else
        {
            // Any LCID not matched above.
            this.cultureGroup =Position2.Position8;
        }
    }

    /// <summary>
    /// AMPMDesignators
    /// Array of cached AM PM designators: initialized lazily, when first needed.
    /// </summary>
    /// 
    private static List<string> CachedDesignators
    {
        // Each read calls AMPMDesignators, which returns the cached list while it is still alive
        // and rebuilds it otherwise.
        get
        {
            return AMPMDesignators();
        }
    }
    
    /// <summary>
    /// AMPMDesignators
    /// static method that computes am pm designators from all cultures
    /// Note: this method temporarily uses local references to store instances of cultures,
    /// therefore it uses more memory than it should. Because of that it uses static caching
    /// of the result to speed up the whole parsing. 
    /// </summary>
    /// <returns>List of am pm designators from all cultures</returns>
    [System.Diagnostics.DebuggerStepThrough]
    private static List<string> AMPMDesignators()
    {
        // check while not under the lock whether we already have the buffer
        if (designatorCache == null || !designatorCache.IsAlive)
        {
            // lock the buffer
            lock (designatorLock)
            {
                // initialize buffer here and fill
                // also assign to weak reference member
                List<string> designators = new List<string>();
                // also get all cultures
                CultureInfo[] cultures = CultureInfo.GetCultures( CultureTypes.AllCultures );

                // Added before any culture pair, so SearchIn_list, which returns the first
                // contained entry, prefers the Excel token "AM/PM".
                designators.Add( "AM/PM" );

                if ( cultures != null )
                {
                    int len = cultures.Length;
                    DateTimeFormatInfo dateFormat = null;
                    // Each culture contributes one "AM/PM"-style string joined by '/'; the
                    // Contains check keeps a pair shared by several cultures only once, in
                    // first-seen order.
                    for ( int i = 0; i < len; i++ )
                    {
                        CultureInfo culture = cultures[i];

                        // Reading DateTimeFormat can throw for some cultures; such a culture is
                        // skipped rather than aborting the whole list.
                        try
                        {
                            dateFormat = culture.DateTimeFormat;
                        }
                        catch // GetCultures() is dependent from OS, this method throws exceptions sometimes; just skip it
                        {
                            dateFormat = null;
                        }
                        // we need the culture
                        if ( dateFormat != null )
                        {
                            // it must have some designators
                            if ( !String.IsNullOrEmpty( dateFormat.AMDesignator ) || !String.IsNullOrEmpty( dateFormat.AMDesignator ) )
                            {
                                // concat the string with ""
                                string designator = dateFormat.AMDesignator + "/" + dateFormat.PMDesignator;

                                // and check whether we already have it, if not, add it
                                if ( !designators.Contains( designator ) )
                                {
                                    designators.Add( designator );
                                }
                            }
                        }
                    }
                }

                // The first build creates the weak reference; later rebuilds after collection
                // reuse it and only replace its Target.
                if ( designatorCache == null )
                {
                    designatorCache = new WeakReference( designators );
                }
                else
                {
                    designatorCache.Target = designators;
                }
            }
        }
        // Returns the list through the weak reference as a List<string>.
        return (List<string>)designatorCache.Target;
    }

    /// <summary>
    /// Returns the first known AM/PM designator contained in the string.
    /// </summary>
    /// <param name="str_val"></param>
    /// <returns></returns>
    private string SearchIn_list(string str_val)
    {
        // The list order decides the match: for "h:mm AM/PM" the first entry "AM/PM" is returned
        // even if a culture's pair also occurs in the string.
        List<string> designators = CachedDesignators;

        int len = designators.Count;
        for (int i = 0; i < len; i++)
        {
            // string.Contains is an ordinal, case-sensitive substring test, so "am/pm" does not
            // match the "AM/PM" entry.
            if (str_val.Contains(designators[i]))
            {
                return designators[i];
            }
        }
        // A null result tells ParseNumberFormat that no designator is present, and it then
        // switches 'h' to 24-hour 'H'.
        return null;
    }

    #region constructors - added for Exl
    /// <summary>
    /// Each parameterised constructor chains to the default one first, so culture and cultureGroup
    /// are set before writer, target or warnings are stored.
    /// </summary>
    public FormatConverter(IFormatApplier sheet)
        : this()
    {
        writer = sheet;
    }

    /// <summary>
    /// emptyValue becomes Target, the config that ApplyDefaultFormat writes to.
    /// </summary>
    public FormatConverter(IFormatApplier sheet, object emptyValue)
        : this()
    {
        target = emptyValue;
        writer = sheet;
    }

    /// <summary>
    /// Warnings supplied here collect a message each time ParseNumberFormat fails on a format
    /// string.
    /// </summary>
    public FormatConverter(IFormatApplier sheet, ExcelWarningList warnings)
        : this()
    {
        writer = sheet;
        this.warnings = warnings;
    }

    public FormatConverter(IFormatApplier sheet, object emptyValue, ExcelWarningList warnings)
        : this()
    {
        target = emptyValue;
        writer = sheet;
        this.warnings = warnings;
    }
    #endregion // constructors

    #endregion help functions

    #region State
    /// <summary>
    /// Can be swapped between calls; ApplyFormat reads it on every call.
    /// </summary>
    public IFormatApplier Writer
    {
        set { writer = value; }
        get { return writer; }
    }

    /// <summary>
    /// Config object used by ApplyDefaultFormat; nothing else in this class reads it.
    /// </summary>
    public object Target
    {
        set { target = value; }
        get { return target; }
    }
    #endregion // State

    #region public functions
    /// <summary>
    /// Formats Target with the non-date route of ApplyFormat.
    /// </summary>
    public void ApplyDefaultFormat(JalneFenXF XF)
    {
        ApplyFormatToTarget(XF, target);
    }

    /// <summary>
    /// Fixes formatdatetime to false, so the built-in ID table or the string parser handles XF.
    /// </summary>
    public void ApplyFormatToTarget(JalneFenXF XF, object config)
    {
        ApplyFormat(XF, config, false);

    }

    /// <summary>
    /// With formatdatetime true, any custom string is written first, and then a label formatter may
    /// replace a StyleInfo's Formatter. With false, IDs below 164 (the range Excel reserves for
    /// built-in formats) that carry no string use the built-in table, and everything else is parsed
    /// from XF.Format.
    /// </summary>
    public void ApplyFormat(JalneFenXF XF, object config, bool formatdatetime)
    {
        if (formatdatetime)
        {
            FarPoint.Win.ILabelFormatter labelFormatter = null;

            if (!string.IsNullOrEmpty(XF.Format))
                WriteFormat(config, writer, XF.Format);

            // Read before the formatter is replaced: when the existing GeneralCellType shows
            // negatives in red, it is kept and only receives the new FormatString, so that setting
            // is not lost.
            bool negativeRed = false;
            if (config is StyleInfo && ((StyleInfo)config).Formatter is GeneralCellType)
                negativeRed = ((GeneralCellType)((StyleInfo)config).Formatter).NegativeRed;

           bool isAccounting;
           // isAccounting is produced but not consulted afterwards.
           ChartUtility.ToLabelFormatter(XF.FormatID, XF.Format, out labelFormatter,out isAccounting, false, warnings);

            // When config is not a StyleInfo, or the label formatter is not an IFormatter, the
            // style's formatter is left as WriteFormat set it.
            if (config is StyleInfo && labelFormatter is IFormatter)
            {
                if (!negativeRed)
                {
                    ((StyleInfo)config).Formatter = (IFormatter)labelFormatter;
                    return;
                }
                // A red-negative style whose new label formatter is not a GeneralFormatter keeps
                // its existing formatter unchanged.
                if (labelFormatter is GeneralFormatter)
                {
                    ((GeneralCellType)((StyleInfo)config).Formatter).FormatString = ((GeneralFormatter)labelFormatter).FormatString;
                    return;
                }
            }
        }
        else
        {
            // Excel 2007 files may store a string for a built-in ID; when such a string exists it
            // wins over the fixed table and is parsed like a custom format.
            if (XF.FormatID < 164)
            {
                if (XF.Format == null || XF.Format.Length == 0)
                {
                    WriteBuiltinFormat(config, writer, XF.FormatID);
                    return;
                }
            }

            // A null or empty Format here (for example an ID of 164 or more with no string) makes
            // the parser return General with a null pattern, and those values are then passed on
            // to the applier.
            WriteFormat(config, writer, XF.Format);
        }
    }

    /// <summary>
    /// Applies a date time format string.
    /// </summary>
    /// <param name="config"></param>
    /// <param name="book"></param>
    /// <param name="format"></param>
    void SetGeneralFormat(object config, IFormatApplier book, string format)
    {
        // Marks the config as DateTime and passes the .NET date pattern with flag true; with no
        // applier the call does nothing.
        if (book != null)
        {
            book.ApplyFormat(FormatType.DateTime, config);
            book.ApplyNumberFormatWithFlag(format, config, true);
        }
    }

    /// <summary>
    /// WriteBuiltinFormat - Sets formatID using corresponding format string
    /// In Excel 97, these Format IDs are built-in and their corresponding Format strings cannot be changed
    /// But in Excel 2007, FormatID's format string could be changed and saved in the file
    /// </summary>
    /// <param name="config"></param>
    /// <param name="book"></param>
    /// <param name="fmtID"></param>
    internal void WriteBuiltinFormat(object config, IFormatApplier book, short fmtID)
    {
        // Only the side effects on the applier matter here; the resolved pattern and date info are
        // discarded.
        string format = null;
        DateTimeFormatInfo dtInfo = null;
        ResolveBuiltinFormat(config, book, fmtID, out format, out dtInfo);
    }

    /// <summary>
    /// ResolveBuiltinFormat - Sets formatID using corresponding format string
    /// </summary>
    /// <param name="config"></param>
    /// <param name="book"></param>
    /// <param name="fmtID"></param>
    /// <param name="format"></param>
    /// <param name="dtInfo"></param>
    internal void ResolveBuiltinFormat(object config, IFormatApplier book, short fmtID, out string format, out DateTimeFormatInfo dtInfo)
    {
        // Works in two passes. The first switch handles date and time IDs and sets format, and the
        // second runs only if format is still null and an applier exists, handling numeric IDs. A
        // caller with a null book therefore gets a pattern back only for date IDs.
        format = null;
        // A clone is needed because each numeric case changes digit counts or the symbol, and the
        // current culture's instance can be read-only.
        NumberFormatInfo numInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

        int[] iSizes = new int[1];
        int LCID = CultureInfo.CurrentCulture.LCID;

        // Regrouping here makes the tables follow the culture at call time, while the culture
        // field still holds the one from construction.
        this.SetDtGroup(LCID);

        dtInfo = null;
        try
        {
            // Cloned so that case 21 can set ShortTimePattern on the copy that is returned; if
            // cloning throws, dtInfo stays null.
            dtInfo = (DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();
        }
        catch
        { /* nothing wrong here */ }

        // IDs 14–22 and 45–47 map to fixed patterns, and 30–33 and 55–58 vary by culture group. In
        // .NET patterns 'H' is 24-hour, 'h' 12-hour and "tt" the AM/PM designator.
        switch ((int)fmtID)
        {
            // Position1 and the enum's zero value take the current culture's short date pattern
            // read now; every other group takes the pattern of the culture captured at
            // construction.
            case 14:
                {
                    if (this.cultureGroup == Position2.Position1 || this.cultureGroup == 0)
                    {
                        format =dtInfo.ShortDatePattern;
                    }
                    else
                    {
                        format = this.culture.DateTimeFormat.ShortDatePattern;
                     }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // Excel 15–17 map straight to .NET custom date patterns of the same shape.
            case 15:
                    format = "d-MMM-yy";
                SetGeneralFormat(config, book, format);
                break;
            case 16:
                format = "d-MMM";
                SetGeneralFormat(config, book, format);
                break;
            case 17:
                format = "MMM-yy";
                SetGeneralFormat(config, book, format);
                break;
            // 18 and 19 are 12-hour times with a designator, so they use 'h' plus "tt".
            case 18:
                format = "h:mm tt";
                SetGeneralFormat(config, book, format);
                break;
            case 19:
                format = "h:mm:ss tt";
                SetGeneralFormat(config, book, format);
                break;
            // 20 and 21 are 24-hour times; 21 also writes its pattern into the returned dtInfo's
            // ShortTimePattern.
            case 20:
                format = "H:mm";
                SetGeneralFormat(config, book, format);
                break;
            case 21:
                dtInfo. ShortTimePattern = "H:mm:ss";
                format = "H:mm:ss";
                SetGeneralFormat(config, book, format);
                break;
            // Builds date plus time: with the zero-value group the result is "MM/d/yyyy H:mm";
            // other groups use a short date pattern from one of the two cultures.
            case 22:
                if (this.cultureGroup == Position2.Position1)
                {
                    format = dtInfo.ShortDatePattern;
                }
                else if (this.cultureGroup == 0)
                {
                    format = "MM/d/yyyy";
                }
                else
                {
                    format = this.culture.DateTimeFormat.ShortDatePattern;
                }
                // The time part is always 24-hour, whatever date part was chosen above.
                format = format + " H:mm";
                SetGeneralFormat(config, book, format);
                break;
            // 30–33 use literal CJK characters for some groups; .NET copies characters it does not
            // recognise as pattern letters unchanged into the output.
            case 30:
                {
                    if (this.cultureGroup == Position2.Position22)
                    {
                        format = "MM-dd-yy";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "M-d-yy";
                    }
                    else
                    {
                        format = "M/d/yy";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // Groups Position1 and Position7 share one pattern, Position22 has its own, and the
            // rest get a numeric year/month/day form.
            case 31:
                {
                    if (this.cultureGroup == Position2.Position1 || this.cultureGroup == Position2.Position7)
                    {
                        format = "yyyy年M月d日";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "yyyy년 MM월 dd일";
                    }
                    else
                    {
                        format = "yyyy/M/d";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // The same three groups get localised hour and minute forms; every other group gets
            // "H:mm".
            case 32:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "H時mm分";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "H시 mm분";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "H时mm分";
                    }
                    else
                    {
                        format = "H:mm";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            case 33:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "H時mm分ss秒";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "H시 mm분 ss초";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "H时mm分ss秒";
                    }
                    else
                    {
                        format = "H:mm:ss";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // Minutes and seconds only, applied as DateTime like the other cases.
            case 45:
                {
                    format = "mm:ss";
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // Unlike every other date case this one applies ElapsedTime instead of DateTime, and
            // it calls the applier directly rather than through SetGeneralFormat.
            case 46:
                {
                    format = "h:mm:ss";
                    if (book != null)
                    {
                        book.ApplyFormat(FormatType.ElapsedTime, config);
                        book.ApplyNumberFormatWithFlag(format, config, true);
                    }
                    break;
                }
            // ".f" is the .NET tenths-of-a-second specifier, standing for Excel's ".0".
            case 47:
                {
                    format = "mm:ss.f";
                    SetGeneralFormat(config, book, format);
                    break;
                }
            // 55–58 differ most between groups; the 'g' and 'e' letters in the Position1 and
            // default patterns are era and era-year codes that only take effect with a calendar
            // that has eras.
            case 55:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "yyyy年M月";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "yyyy-MM-dd";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "上午/下午h时mm分";
                    }
                    else
                    {
                        format = "yyyy/M";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            case 56:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "M月d日";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "yyyy-MM-dd";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "上午/下午h时mm分ss秒";
                    }
                    else
                    {
                        format = "M/d";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            case 57:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "ge.M.d";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "yyyy年 MM月 dd日";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "yyyy年MM月";
                    }
                    else
                    {
                        format = "ggM.d";
                    }
                    SetGeneralFormat(config, book, format);
                    break;
                }
            case 58:
                {
                    if (this.cultureGroup == Position2.Position1)
                    {
                        format = "ggge年M月d日";
                    }
                    else if (this.cultureGroup == Position2.Position22)
                    {
                        format = "MM-dd";
                    }
                    else if (this.cultureGroup == Position2.Position7)
                    {
                        format = "MM月dd日";
                    }
                    else
                    {
                        format = "gg/M/d";
                    }

                    SetGeneralFormat(config, book, format);
                    break;
                }
            // 23–29 set no pattern here; 23–26 are then handled as currency by the second switch,
            // and 27–29 are matched by neither switch.
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            default:
                break;
                
        }
        // Numeric IDs leave the out format null; the applier receives the type and pattern
        // directly.
        if (format == null && book != null)
        {
            switch ((int)fmtID)
            {
                case 0:
                    book.ApplyFormat(FormatType.General, config);
                    break;
                // 1–4 pair an Integer or Number type with the matching digit count in numInfo and
                // Excel's pattern text; 3 and 4 add grouping.
                case 1:
                    {
                        book.ApplyFormat(FormatType.Integer, config);
                        numInfo.NumberDecimalDigits = 0;
                        book.ApplyNumberFormat("0", numInfo, config, false);
                    }
                    break;
                case 2:
                    {
                        book.ApplyFormat(FormatType.Number, config);
                        numInfo.NumberDecimalDigits = 2;
                        book.ApplyNumberFormat("0.00", numInfo, config, false);
                    }
                    break;
                case 3:
                    {
                        book.ApplyFormat(FormatType.Integer, config);
                        numInfo.NumberDecimalDigits = 0;
                        book.ApplyNumberFormat("#,##0", numInfo, config, false);
                    }
                    break;
                case 4:
                    {
                        book.ApplyFormat(FormatType.Number, config);
                        numInfo.NumberDecimalDigits = 2;
                        book.ApplyNumberFormat("#,##0.00", numInfo, config, false);
                    }
                    break;
                // For Position1 the C# literal "\\\\" is the two-character Excel sequence \\, an
                // escaped backslash shown as the currency mark; other groups use "$" and
                // parentheses for negatives.
                case 5:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormat("\\\\#,##0;\\\\-#,##0", numInfo, config, false);
                        }
                        else
                        {
                            book.ApplyNumberFormat("$#,##0;($#,##0)", numInfo, config, false);
                        }
                        break;
                    }
                // Matches 5 except that the Position1 branch passes true as the last argument.
                case 6:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;

                        if (this.cultureGroup == Position2.Position1)
                        {
                            //the last param is a flag indicating whether format currency with NegativeNumberNoMinusInRed
                            book.ApplyNumberFormat("\\\\#,##0;\\\\-#,##0", numInfo, config, true);
                        }
                        else
                        {
                            book.ApplyNumberFormat("$#,##0;($#,##0)", numInfo, config, false);
                        }
                        break;
                    }
                case 7:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {

                            // These calls go through the provider overload, which takes no flag
                            // argument.
                            book.ApplyNumberFormatWithProvider("\\\\#,##0.00;\\\\-#,##0.00", numInfo, config);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithProvider("$#,##0.00;($#,##0.00)", numInfo, config);
                        }
                        break;
                    }
                // Receives the General type even though its pattern is currency-shaped, and passes
                // true as the flag in both branches.
                case 8:
                    {
                        book.ApplyFormat(FormatType.General, config);
                        numInfo.NumberDecimalDigits = 2;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormat("#,##0.00 \\\\;#,##0.00- \\\\", numInfo, config, true);
                        }
                        else
                        {
                            book.ApplyNumberFormat("$#,##0.00;($#,##0.00)", numInfo, config, true);
                        }
                        break;
                    }
                // Percent digit counts are set on numInfo before the pattern is applied: 0 for
                // "0%" and 2 for "0.00%".
                case 9:
                    {
                        numInfo.PercentDecimalDigits = 0;
                        book.ApplyFormat(FormatType.Percent, config);
                        book.ApplyNumberFormat("0%", numInfo, config, false);
                        break;
                    }
                case 10:
                    {
                        numInfo.PercentDecimalDigits = 2;
                        book.ApplyFormat(FormatType.Percent, config);
                        book.ApplyNumberFormat("0.00%", numInfo, config, false);
                        break;
                    }
                // Excel's exponent form is passed through unchanged with flag false.
                case 11:
                    {
                        book.ApplyFormat(FormatType.Scientific, config);
                        book.ApplyNumberFormatWithFlag("0.00E+00", config, false);
                        break;
                    }
                // Both IDs get the Fraction type with a decimal mask that shows up to nine
                // fractional digits.
                case 12:
                case 13:
                    {
                        book.ApplyFormat(FormatType.Fraction, config);
                        book.ApplyNumberFormatWithFlag("0.#########", config, false);
                        break;
                    }
                // For Position1 the currency symbol is forced to "$"; other groups keep their
                // culture's symbol alongside the literal '$' in the pattern.
                case 23:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                            numInfo.CurrencySymbol = "$";
                        book.ApplyNumberFormat("$#,##0;($#,##0)", numInfo, config, false);
                        break;
                    }
                case 24:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                            numInfo.CurrencySymbol = "$";
                        book.ApplyNumberFormat("$#,##0;($#,##0)", numInfo, config, true);
                        break;
                    }
                case 25:
                case 26:
                    {
                        numInfo.CurrencyDecimalDigits = 2;
                        book.ApplyFormat(FormatType.Currency, config);
                        if (this.cultureGroup == Position2.Position1)
                            numInfo.CurrencySymbol = "$";
                        book.ApplyNumberFormat("$#,##0.00;($#,##0.00)", numInfo, config, true);
                        break;
                    }
                // 37–40 use parentheses for negatives except in Position1, which drops them or
                // uses a leading minus.
                case 37:
                    {
                        book.ApplyFormat(FormatType.Integer, config);
                        numInfo.NumberDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithFlag("#,##0", config, false);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithFlag("#,##0 ;(#,##0)", config, false);
                        }
                        break;
                    }
                case 38:
                    {
                        book.ApplyFormat(FormatType.Integer, config);
                        numInfo.NumberDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormat("#,##0;-#,##0", numInfo, config, true);
                        }
                        else
                        {
                            book.ApplyNumberFormat("#,##0 ;(#,##0)", numInfo, config, true);
                        }
                        break;
                    }
                case 39:
                    {
                        book.ApplyFormat(FormatType.Number, config);
                        numInfo.NumberDecimalDigits = 2;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithProvider("#,##0.00", numInfo, config);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithProvider("#,##0.00;(#,##0.00)", numInfo, config);
                        }
                        break;
                    }
                case 40:
                    {
                        book.ApplyFormat(FormatType.Number, config);
                        numInfo.NumberDecimalDigits = 2;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            //the last param is a flag indicating whether format currency with NegativeNumberNoMinusInRed
                            book.ApplyNumberFormat("#,##0.00", numInfo, config, true);
                        }
                        else
                        {
                            book.ApplyNumberFormat("#,##0.00 ;(#,##0.00)", numInfo, config, true);
                        }
                        break;
                    }
                // 41–44 carry a third section that shows "-" for zero.
                case 41:
                    {
                        book.ApplyFormat(FormatType.Integer, config);
                        numInfo.NumberDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithProvider("#,##0;#,##0-;-", numInfo, config);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithProvider("#,##0;(#,##0);-", numInfo, config);
                        }
                        break;
                    }
                case 42:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 0;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithProvider("\\\\#,##0 ;\\\\-#,##0;- \\\\", numInfo, config);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithProvider("$ #,##0;$ (#,##0);$ -", numInfo, config);
                        }
                        break;
                    }
                case 43:
                    {
                        book.ApplyFormat(FormatType.Number, config);
                        numInfo.NumberDecimalDigits = 2;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithProvider("#,##0.00;#,##0.00-", numInfo, config);
                        }
                        else
                        {

                            book.ApplyNumberFormatWithProvider("#,##0.00;(#,##0.00);-  ", numInfo, config);
                        }

                        break;
                    }
                case 44:
                    {
                        book.ApplyFormat(FormatType.Currency, config);
                        numInfo.CurrencyDecimalDigits = 2;
                        if (this.cultureGroup == Position2.Position1)
                        {
                            book.ApplyNumberFormatWithProvider("\\\\#,##0.00;\\\\-#,##0.00;- \\\\", numInfo, config);
                        }
                        else
                        {
                            book.ApplyNumberFormatWithProvider("$ #,##0.00;$ (#,##0.00);$ -", numInfo, config);
                        }
                        break;
                    }
                // Engineering-style exponent with a three-digit integer part mask.
                case 48:
                    {
                        book.ApplyFormat(FormatType.Scientific, config);
                        book.ApplyNumberFormatWithFlag("##0.0E+0", config, false);
                        break;
                    }
                // Text sets only the type; no pattern is applied.
                case 49:
                    {
                        book.ApplyFormat(FormatType.Text, config);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// AddFormat - Add a "in use" format item.
    /// </summary>
    /// <param name="format">the format item to be added.</param>
    /// <param name="array">the array of all in used format items.</param>
    /// <param name="count">the length of the array.</param>
    private void AddFormat(SectionToken format, SectionToken[] array, ref short count)
    {
        // Records a token kind only the first time it appears in a section, keeping first-seen
        // order. For "$#,##0" the array becomes Currency then Digit, and the comma and later
        // digits add nothing.
        if (array[0] != format && array[1] != format && array[2] != format && array[3] != format)
            array[count++] = format;
    }

    /// <summary>
    /// Skips the run of 'm' starting at index and reports whether ":s" follows it. For "mm:ss" at 0
    /// the run ends at 2 and the result is true; for "m/d" it is false.
    /// </summary>
    private static bool IsMinuteBeforeSecond(string format, int index)
    {
        while (index < format.Length && format[index] == 'm')
            index++;
        // The bounds check also makes a run that reaches the end of the string return false.
        return index + 1 < format.Length && format[index] == ':' && format[index + 1] == 's';
    }

    /// <summary>
    /// GetColor - Get color value and condition flags in [...].
    /// </summary>
    /// <param name="str"></param>
    /// <param name="colorValue"></param>
    /// <param name="color"></param>
    private bool GetColor(string str, ref int colorValue, ref ConditionFlag color)
    {
        // A body starting with "Red" (as in "[Red]") returns Red alone without scanning further.
        if (str.Length >= 3 && str.Substring(0, 3).Equals("Red"))
        {
            color = ConditionFlag.Red;
            return true;
        }

        // str starts just after '[', so the loop reads the bracket body up to and including ']'.
        int i = 0;
        for (; i < str.Length; i++)
        {
            // [ColorN] where  "1" =< N  =< "56"
            while (char.IsDigit(str[i]))
            {
                // Runs of digits are folded into colorValue, so "Color10]" gives 10 and "<=5]"
                // consumes the 5.
                colorValue = colorValue * 10 + str[i] - '0';
                i++;
            }

            // Comparison characters and 'h' add flags: "<=5]" yields Less|Equal and "h]" or "hh]"
            // yields Elapsed. Any other character resets the flags to None, so "[Blue]" ends as
            // None.
            if (str[i] == '=')
                color |= ConditionFlag.Equal;
            else if (str[i] == '<')
                color |= ConditionFlag.Less;
            else if (str[i] == '>')
                color |= ConditionFlag.Greater;
            else if (str[i] == 'h')
                color |= ConditionFlag.Elapsed;
            else if (str[i] != ']')
            {
                color = ConditionFlag.None;
            }

            // if "]", quit search.
            if (str[i] == ']')
            {
                // Stops at the first ']', so text after the bracket does not affect the flags.
                i++;
                break;
            }
        }

        // Both return paths give true; callers use only the flags.
        return true;
    }

    /// <summary>
    /// Parses an Excel number format string.
    /// </summary>
    /// <param name="str"></param>
    /// <param name="numberFormat"></param>
    /// <param name="dateTimeFormat"></param>
    /// <param name="latterFormat"></param>
    /// <param name="useFloatMask"></param>
    /// <param name="useMaxDigit"></param>
    /// <param name="formatType"></param>
    /// <param name="bDefault"></param>
    internal void ParseNumberFormat(string str, out NumberFormatInfo numberFormat, out DateTimeFormatInfo dateTimeFormat,
        out string latterFormat, out bool useFloatMask, out bool useMaxDigit, out FormatType formatType, out bool bDefault)
    {
        // Flags collected during the scan and read afterwards to classify the string: grouping,
        // currency, scientific exponent, percent and elapsed-time markers.
        bool isJapanese = false, fDecimal = false, hasGrouping = false, bAllowCurrency = false, isScientific = false,
             isPercent = false, isElapsed = false;

        // Placeholder counts: intZeros and intPounds count '0' and '#' before the decimal point,
        // decimalDigits and decimalPounds count them after it, and the rest count date, time and
        // era letters.
        short intZeros = 0, decimalDigits = 0, intPounds = 0, decimalPounds = 0, dayCount = 0, monthCount = 0,
              minuteCount = 0, yearCount = 0, eraCount = 0, dateOrder = 0, hourCount = 0, secondCount = 0, ampmCount = 0;
        // Candidate currency texts from leading tokens and escaped characters; it is read only
        // when the currency branch runs.
        ArrayList curListFormat = new ArrayList();
        // inNegative turns true at the first ';', so later tokens go to the negative section;
        // hasParen records a '(' seen there.
        bool inNegative = false, hasParen = false;

        // In use format items of the positive and of the negative section.
        SectionToken[] positiveArray = new SectionToken[4];
        // Filled by AddFormat with the kinds of item in the negative section, in the order they
        // appear.
        SectionToken[] negativeArray = new SectionToken[4];
        // currPart picks which curListFormat entry is read and stays 0; gCount counts 'g' era
        // letters.
        short currPart = 0, positiveCount = 0, negativeCount = 0, gCount = 0;
        int count = 0;

        formatType = FormatType.General;
        latterFormat = null;
        string currencySymbol = null;
        string negativeSymbol = null;
        string positiveSymbol = null;
        bool hasQuotedCurrency = false;
        numberFormat = null;
        dateTimeFormat = null;
        ArrayList literalParts = new ArrayList();
        useFloatMask = false;
        useMaxDigit = false;
        bool fGeneral = false;
        bDefault = false;
        // Moved past a leading "[$-411]" tag so the scan does not treat that bracket as a currency
        // tag.
        int startIndex = 0;
        // Set when a "[$…]" tag has a letter code but no '-', as in "[$USD]"; an escaped space
        // after such a tag is then not recorded as a Space token.
        bool bareCurrency = false;
        // True when a third section exists or an '_' pad sits before the end; either one makes the
        // branches use the rewritten Excel string instead of a standard "C", "P" or "N" specifier.
        bool fullFormat = false;

        // Null or empty input returns at once with General type, null infos and a null pattern.
        if (str != null)
        {
            count = str.Length;
            if (count == 0)
                return;
        }
        else return;

        // Checks whether the string starts with a quoted backslash ("\"), which counts as a
        // currency mark in the positive section.
        if (str.IndexOf("\"\\\"") == 0)
        {
            bAllowCurrency = true;
            AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
            curListFormat.Add("\\");
        }
        // A leading escaped dollar or quoted "US$" also marks currency before the scan begins.
        if (str.IndexOf("\\$") == 0 || str.IndexOf("\"US$\"") == 0)
        {
            bAllowCurrency = true;
            AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
            curListFormat.Add("$");
        }
        // For Position1 a leading escaped backslash counts as currency in both sections and
        // becomes the currency symbol.
        if (this.cultureGroup == Position2.Position1 && str.IndexOf("\\\\") == 0)
        {
            bAllowCurrency = true;
            AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
            AddFormat(SectionToken.Currency, negativeArray, ref negativeCount);
            currencySymbol = "\\";
        }

        if (str.StartsWith("[$-411]"))
        {
            // [$-411] means the Japanese culture.
            isJapanese = true;
            // "[$-411]" is seven characters long, so the scan starts right after it.
            startIndex = 7;
        }

        try
        {
            // The switch can move i forward itself (for escapes, quotes, brackets and
            // multi-character tokens), and the loop's i++ then steps past the last character
            // consumed.
            for (int i = startIndex; i < count; i++)
            {
                // Characters not in formatChars give -1 and match no case; so do listed characters
                // with no case, such as ')', 'E' and '_', which are only looked at from
                // neighbouring cases.
                int w = this.formatChars.IndexOf(str[i]);
                switch (w)
                {
                    // Once a date letter has been seen, a space is kept as a literal; otherwise it
                    // becomes a Space token that separates the sign or symbol from the number in
                    // the chosen pattern.
                    case 44:		// ' '
                        if (useMaxDigit)
                            literalParts.Add(" ");
                        else if (inNegative)
                            AddFormat(SectionToken.Space, negativeArray, ref negativeCount);
                        else
                            AddFormat(SectionToken.Space, positiveArray, ref positiveCount);
                        break;
                    // The digits 2, 4 and 8 are read as fraction denominators and set
                    // decimalDigits to 1, 2 or 3, overwriting any earlier count.
                    case 1:			// '2'
                        decimalDigits = 1;
                        formatType = FormatType.Fraction;
                        break;
                    case 2:			// '4'
                        decimalDigits = 2;
                        formatType = FormatType.Fraction;
                        break;
                    case 3:			// '8'
                        decimalDigits = 3;
                        formatType = FormatType.Fraction;
                        break;
                    // "10" or "100" eat their zeros so they are not counted as placeholders,
                    // setting 1 or 2 fraction digits, and "16" sets 4; a lone '1' is ignored.
                    case 4:		// '1'
                        if (str.Length > i + 1 && str[i + 1].Equals('0'))
                        {
                            i++;
                            formatType = FormatType.Fraction;
                            if (str.Length > i + 1 && str[i + 1].Equals('0'))
                            {
                                i++;
                                decimalDigits = 2;
                            }
                            else
                            {
                                decimalDigits = 1;
                            }
                            continue;
                        }
                        // The following '6' is consumed as part of the "16" denominator.
                        if (str.Length > i + 1 && str[i + 1].Equals('6'))
                        {
                            i++;
                            formatType = FormatType.Fraction;
                            decimalDigits = 4;
                            continue;
                        }
                        break;
                    // In the positive section zeros are counted; for "#,##0.00" this gives
                    // intZeros 1 and decimalDigits 2. In the negative section only the Digit
                    // position is recorded.
                    case 0:			// '0'
                        if (inNegative)
                            AddFormat(SectionToken.Digit, negativeArray, ref negativeCount);
                        else
                        {
                            if (!fDecimal)
                                intZeros++;
                            else
                                decimalDigits++;
                            AddFormat(SectionToken.Digit, positiveArray, ref positiveCount);
                        }
                        break;
                    // Counts '#' the same way as '0', into intPounds or decimalPounds; for
                    // "#,##0.00" intPounds ends at 3.
                    case 5:		// '#'
                        if (inNegative)
                            AddFormat(SectionToken.Digit, negativeArray, ref negativeCount);
                        else
                        {
                            if (!fDecimal)
                                intPounds++;
                            else
                                decimalPounds++;
                            AddFormat(SectionToken.Digit, positiveArray, ref positiveCount);
                        }
                        break;
                    // The decimal point is recorded as a Digit token, so a number's position
                    // relative to signs and symbols is the same with or without decimals.
                    case 6:		// '.'
                        if (inNegative)
                            AddFormat(SectionToken.Digit, negativeArray, ref negativeCount);
                        else
                        {
                            fDecimal = true;
                            AddFormat(SectionToken.Digit, positiveArray, ref positiveCount);
                        }
                        break;
                    // Only the positive section sets isPercent; both sections record where the
                    // percent sign sits.
                    case 7:		// '%'
                        if (inNegative)
                            AddFormat(SectionToken.Percent, negativeArray, ref negativeCount);
                        else
                        {
                            isPercent = true;
                            AddFormat(SectionToken.Percent, positiveArray, ref positiveCount);
                        }
                        break;
                    // After a date letter a comma is a literal and ", " is kept as one piece; any
                    // other comma sets hasGrouping.
                    case 8:			// ','
                        {
                            if (useMaxDigit)
                            {
                                if (str[i + 1] == ' ')
                                {
                                    literalParts.Add(", ");
                                    i++;
                                }
                                else
                                    literalParts.Add(",");
                            }
                            else
                            {
                                // Without this flag the chosen branch turns grouping off at the
                                // end by setting a group size of 0.
                                hasGrouping = true;
                                if (str.Length > i + 1)
                                {
                                    if (str[i + 1].Equals(','))
                                    {
                                        if (str.Length > i + 2)
                                        {
                                            if (str[i + 2].Equals('.'))
                                                i = i + 2;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // ':' and '/' are kept only as literal parts; they do not affect
                    // classification.
                    case 9:			// ':'
                        literalParts.Add(":");
                        break;
                    case 10:			// '/'
                        literalParts.Add("/");
                        break;
                    // A '-' right after 'E' or 'e' marks scientific notation. In the negative
                    // section any other '-' records a Minus token and becomes the negative sign;
                    // in the positive section it is ignored.
                    case 11:			// '-'
                        if (i > 0)
                        {
                            if (this.formatChars.IndexOf(str[i - 1]) == 18 || this.formatChars.IndexOf(str[i - 1]) == 19)
                            {
                                isScientific = true;
                                break;
                            }
                        }
                        if (inNegative)
                        {
                            AddFormat(SectionToken.Minus, negativeArray, ref negativeCount);
                            negativeSymbol = str[i].ToString();
                        }
                        break;
                    // '+' matters only right after an exponent letter, as in "0.00E+00".
                    case 12:			// '+'
                        if (i > 0 && ((this.formatChars.IndexOf(str[i - 1]) == 18) || (this.formatChars.IndexOf(str[i - 1]) == 19)))
                            isScientific = true;
                        break;
                    // In the positive section a '$' turns on currency; in the negative one it only
                    // records the symbol's position.
                    case 13:			// '$'
                        if (inNegative)
                            AddFormat(SectionToken.Currency, negativeArray, ref negativeCount);
                        else
                        {
                            bAllowCurrency = true;
                            AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
                        }
                        break;
                    // A parenthesis counts only in the negative section, where it selects the
                    // parenthesised negative patterns.
                    case 14:			// '('
                        if (inNegative)
                            hasParen = true;
                        break;
                    // The escaped character is consumed. An escaped '(' in the negative section
                    // counts as a parenthesis, an escaped space becomes a Space token, and an
                    // escaped '-' in the negative section becomes the minus sign; other escaped
                    // characters are kept as candidate currency text.
                    case 16:			// '\\'
                        {
                            i++;
                            if (inNegative && str[i] == '(')
                            {
                                hasParen = true;
                                break;
                            }
                            if (str[i] == ' ')
                            {
                                if (!bareCurrency)
                                {
                                    if (inNegative)
                                        AddFormat(SectionToken.Space, negativeArray, ref negativeCount);
                                    else
                                        AddFormat(SectionToken.Space, positiveArray, ref positiveCount);
                                }
                                curListFormat.Add(str[i]);
                            }
                            else if (str[i] == '-')
                            {
                                if (inNegative)
                                {
                                    AddFormat(SectionToken.Minus, negativeArray, ref negativeCount);
                                    negativeSymbol = "-";
                                }
                                else
                                    curListFormat.Add(str[i]);
                            }
                            else
                                curListFormat.Add(str[i]);
                        }
                        break;
                    // Quoted text in the positive section becomes the currency symbol. In the
                    // negative section it counts as currency when it equals that symbol, and
                    // otherwise as negative-sign text, which also turns the positive currency back
                    // into a plain Quoted token with its text as positiveSymbol. For 0"+";0"-"
                    // this yields no currency, PositiveSign "+" and NegativeSign "-".
                    case 17:			// '"'
                        {
                            int len2 = 0;
                            string buf = null;
                            i++;

                            // With no closing quote the length is negative, the text is skipped,
                            // and scanning continues after the opening quote.
                            len2 = str.IndexOf("\"", i) - i;
                            if (len2 < 0) break;
                            buf = str.Substring(i, len2);

                            // In the negative section the quoted text is compared with the symbol
                            // taken from the positive section.
                            if (inNegative)
                            {
                                if (buf.Equals(currencySymbol))
                                {
                                    AddFormat(SectionToken.Currency, negativeArray, ref negativeCount);
                                }
                                else
                                {
                                    // Only quoted currency is turned back; a symbol from a "[$…]"
                                    // tag or an escaped leading character stays currency.
                                    if (hasQuotedCurrency)
                                    {
                                        for (int jj = positiveArray.Length, ii = 0; ii < jj; ii++)
                                        {
                                            if (positiveArray[ii] == SectionToken.Currency)
                                            {
                                                positiveArray[ii] = SectionToken.Quoted;
                                                positiveSymbol = currencySymbol;
                                                break;
                                            }
                                        }
                                        currencySymbol = null;
                                        bAllowCurrency = false;
                                    }
                                    AddFormat(SectionToken.Minus, negativeArray, ref negativeCount);
                                    negativeSymbol = buf;
                                }
                            }
                            else
                            {
                                // In the positive section quoted text is always taken as the
                                // currency symbol, even if a later section leads to a different
                                // reading.
                                AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
                                bAllowCurrency = true;
                                currencySymbol = buf;
                                hasQuotedCurrency = true;
                            }

                            //advance to the closing quote.
                            do
                            {
                                i++;
                            } while (str[i] != '"');
                        }
                        break;
                    // 'e' counts as an era-year letter, which sends the string to the date branch.
                    case 19:			// 'e'
                        eraCount++;
                        break;
                    // The first ';' starts the negative section and the second ends the scan. If
                    // anything follows that second ';', a third section exists, so for 0;-0;"zero"
                    // fullFormat becomes true.
                    case 20:			// ';'
                        if (!inNegative)
                        {
                            inNegative = true;
                        }
                        else
                        {
                            // Any fourth section after the third is never scanned.
                            if (i < (count - 1))
                                fullFormat = true;	// 3rd section exists.
                            i = count;		// skip out the loop.
                        }
                        break;
                    // dateOrder gets one decimal digit per first occurrence: 1 for day, 2 for
                    // month, 3 for year. "yyyy/M/d" gives 321.
                    case 22:			// 'd'
                        if (dayCount == 0)
                        {
                            dateOrder = (short)((dateOrder * 10) + 1);
                            useMaxDigit = true;
                        }
                        dayCount++;
                        break;
                    case 24:			// 'M'
                        useMaxDigit = true;
                        if (monthCount == 0)
                        {
                            dateOrder = (short)((dateOrder * 10) + 2);
                        }
                        monthCount++;
                        break;
                    // Lower-case 'm' counts as a month until an 'h' or 'H' has been seen, and as
                    // minutes after that or when seconds follow it, as in "mm:ss".
                    case 25:			// 'm'
                        // For "d-mmm-yy" monthCount ends at 3; in "h:mm" and "mm:ss" each 'm' is
                        // counted as a minute.
                        if (hourCount == 0 && !IsMinuteBeforeSecond(str, i))
                        {
                            useMaxDigit = true;
                            if (monthCount == 0)
                            {
                                dateOrder = (short)((dateOrder * 10) + 2);
                            }
                            monthCount++;
                        }
                        else minuteCount++;
                        break;
                    // The first 'y' appends 3 to dateOrder; every 'y' adds to yearCount.
                    case 27:			// 'y'
                        if (yearCount == 0)
                        {
                            dateOrder = (short)((dateOrder * 10) + 3);
                        }
                        yearCount++;
                        break;
                    // Both cases count hours; whether the result is 12-hour or 24-hour is decided
                    // later from the AM/PM designator.
                    case 28:
                    case 29:			// 'H', 'h'
                        hourCount++;
                        break;
                    case 30:			// 's'
                        secondCount++;
                        break;
                    case 31:			// 't'
                        ampmCount++;
                        break;
                    // On "AM" the 'M' is skipped so it is not counted as a month, and the same
                    // holds for "PM" below; "AM/PM" therefore adds no month or minute.
                    case 32:
                    case 33:
                        {
                            if (i + 1 < count)
                            {
                                string tag = (str.Substring(i, 2));
                                if (tag.ToUpper() == "AM")
                                {
                                    i++;
                                }
                            }
                        }
                        break;
                    // Same skip as "AM", for the 'M' of "PM".
                    case 34:
                    case 35:
                        {
                            if (i + 1 < count)
                            {
                                string tag = (str.Substring(i, 2));
                                if (tag.ToUpper() == "PM")
                                {
                                    i++;
                                }
                            }
                        }
                        break;
                    // A "[$sym-locale]" tag gives a currency symbol, and any bracket body is then
                    // checked by GetColor for Red or elapsed hours. Afterwards the scan jumps to
                    // the closing ']'.
                    case 36:		// '['
                        {
                            i++;
                            if (str[i] == '$')
                            {
                                int tmpstr1 = 0;
                                int tmpstr2 = 0;
                                int tailLen = -1;

                                i++;
                                // The symbol ends at the earlier of the first '-' and the first
                                // ']' after '$'. "[$€-407]" gives "€", and "[$-409]" gives an
                                // empty symbol, so that tag is not treated as currency.
                                tmpstr1 = str.IndexOf("-", i);
                                if (tmpstr1 == -1)
                                {
                                    tmpstr1 = 0;
                                    // to test if there are any currency symbol.
                                    int ii = i;
                                    // With no '-' anywhere later, the run of uppercase letters
                                    // after '$' is measured as a bare code, so "[$USD]" gives
                                    // "USD".
                                    for (; this.letters.IndexOf(str[ii]) != -1; ii++)
                                    {
                                        continue;
                                    }
                                    tailLen = ii - i;
                                }
                                tmpstr2 = str.IndexOf("]", i);		// pointer to ']'.
                                if (tmpstr2 == -1)
                                    tmpstr2 = 0;
                                // A missing '-' or ']' is stored as 0, and Math.Min then yields 0,
                                // which sends the code to the bare-letter path instead of the
                                // substring.
                                tmpstr1 = Math.Min(tmpstr1, tmpstr2);
                                // currency symbol has at least one char with "[$xxx-???]"
                                if (tmpstr1 > 0)
                                    currencySymbol = str.Substring(i, tmpstr1 - i);
                                else if (tailLen > 0)
                                {
                                    bareCurrency = true;
                                    currencySymbol = str.Substring(i, tailLen);
                                }

                                // An empty symbol (a locale-only tag) leaves currency off and
                                // records no token.
                                if (currencySymbol != null && currencySymbol.Length > 0)
                                {
                                    bAllowCurrency = true;
                                    if (inNegative)
                                        AddFormat(SectionToken.Currency, negativeArray, ref negativeCount);
                                    else
                                        AddFormat(SectionToken.Currency, positiveArray, ref positiveCount);
                                }
                            }

                            ConditionFlag bTmpColor;
                            int j = 0;
                            string temp;

                            bTmpColor = ConditionFlag.None;
                            j = 0;
                            // GetColor reads from the current position to the end of the string;
                            // its result is used only through the flags.
                            temp = str.Substring(i, str.Length - i);
                            this.GetColor(temp, ref j, ref bTmpColor);
                            // "[Red]" sets useFloatMask, which WriteFormat later passes to the
                            // applier as its flag; "[h]" marks elapsed time. Combined conditions
                            // such as "[>=100]" have no effect.
                            switch (bTmpColor)
                            {
                                case ConditionFlag.Red:
                                    useFloatMask = true;
                                    break;
                                case ConditionFlag.Elapsed:
                                    isElapsed = true;
                                    break;
                                default:
                                    break;
                            } // switch

                            // Moves to the closing ']' so the loop's i++ steps past it; a missing
                            // ']' ends the scan.
                            i = str.IndexOf("]", i);
                            if (i == -1)
                                i = count;
                        }
                        break;
                    // '?' fixes five fraction digits and the Fraction type.
                    case 41:			// '?'
                        formatType = FormatType.Fraction;
                        decimalDigits = 5;
                        break;
                    case 42:			// 'g'
                        gCount++;
                        break;
                    // The whole word "General" is skipped so its 'e' and 'a' are not read as era
                    // or AM letters; fGeneral later gives two decimals or the built-in General
                    // format.
                    case 43:			// 'G'
                        if (i + 6 < count)
                        {
                            if (str.Substring(i, 7) == "General")
                            {
                                fGeneral = true;
                                i = i + 6;
                            }
                        }
                        break;
                }
            }

            // A leading bracket tag whose last four characters before the final ']' are "F400"
            // marks the string for the system long time pattern.
            bool isLongTime = false;
            if (str[0] == '[')
            {
                int k = str.LastIndexOf("]") + 1;
                if (k >= 6)
                {
                    // For "[$-F400]h:mm:ss AM/PM" the last ']' is at 7, so k is 8 and the four
                    // characters searched are at positions 3–6.
                    isLongTime = -1 != str.IndexOf("F400", k - 5, 4);
                }
            }

            // The classes are tested in a fixed order and the first match wins: elapsed,
            // scientific, date/time, currency, percent, decimal number, integer, and finally a
            // bare General. Elapsed formats use the .NET "t" short time specifier.
            if (isElapsed)
            {
                formatType = FormatType.ElapsedTime;
                latterFormat = "t";
            }
            else if (isScientific)
            {
                // The Excel string is passed on almost unchanged with only "[Red]" removed;
                // formatType is not changed by this branch.
                latterFormat = str;
                if (useFloatMask)
                    latterFormat = latterFormat.Replace("[Red]", string.Empty);
                numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                if (inNegative && negativeSymbol != null && negativeSymbol.Length != 0)
                    numberFormat.NegativeSign = negativeSymbol;
                if (!string.IsNullOrEmpty(positiveSymbol))
                    numberFormat.PositiveSign = positiveSymbol;
            }
            // This condition tests for date & time format.
            else if (hourCount > 0 || minuteCount > 0 || secondCount > 0 || ampmCount > 0 || yearCount > 0 || monthCount > 0
                || dayCount > 0 || gCount > 0 || eraCount > 0 || isLongTime)
            {
                StringBuilder NumStr = null;
                bool dbcsFromSystem = false;
                int empirePoint = 0;
                int iPoint2 = str.Length;

                // The date branch does not set formatType, so it reports General, or Fraction if a
                // denominator digit was seen; WriteFormat picks the date path because of the
                // DateTimeFormatInfo.
                dateTimeFormat = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();
                string designator;

                // The ja-JP culture is created with user overrides. When the string after the tag
                // starts with 'g' or 'e', a JapaneseCalendar is used, and every 'e' becomes 'y' so
                // era years show as years of that calendar.
                if (isJapanese)
                {
                    dateTimeFormat = new System.Globalization.CultureInfo("ja-JP", true).DateTimeFormat;
                    string cultureName = str.Replace("[$-411]", string.Empty);

                    cultureName.Trim();
                    if (cultureName.StartsWith("g") || cultureName.StartsWith("e"))
                    {
                        dateTimeFormat.Calendar = new JapaneseCalendar();
                    }

                    if (str.IndexOf("e") != -1)
                        str = str.Replace("e", "y");
                    empirePoint = startIndex;
                }
                else if (str[0] == '[')
                {
                    // Every leading bracket tag is cut from the pattern by starting just after the
                    // last ']'.
                    empirePoint = str.LastIndexOf("]") + 1;
                    if (empirePoint >= 6)
                    {
                        // A tag whose last two characters before ']' are "09", or one starting
                        // "[$-en-US", switches to en-US with a Gregorian calendar.
                        if (-1 != str.IndexOf("09", empirePoint - 3, 2) || str.StartsWith("[$-en-US"))
                        {
                            dateTimeFormat = new CultureInfo("en-US", true).DateTimeFormat;
                            dateTimeFormat.Calendar = new GregorianCalendar();
                        }
                        else if (-1 != str.IndexOf("F800", empirePoint - 5, 4))
                        {
                            // A tag ending in "F800" replaces the whole string with the current
                            // culture's long date pattern, changing its single quotes to double
                            // quotes; dbcsFromSystem then stops the 'h' to 'H' change below.
                            dbcsFromSystem = true;
                            str = DateTimeFormatInfo.CurrentInfo.LongDatePattern;
                            str = str.Replace("'", "\"");
                            empirePoint = 0;
                            iPoint2 = str.Length;
                        }
                        else if (isLongTime)
                        {
                            // Same replacement using the installed UI culture's long time pattern
                            // for the "F400" tag detected above.
                            dbcsFromSystem = true;
                            str = CultureInfo.InstalledUICulture.DateTimeFormat.LongTimePattern;
                            str = str.Replace("'", "\"");
                            empirePoint = 0;
                            iPoint2 = str.Length;
                        }
                    }
                }

                // Only the first section becomes the .NET pattern; it is cut at the first ';'.
                if (inNegative)
                {
                    iPoint2 = str.IndexOf(";");
                }

                // The pattern runs from after the bracket tags (or the Japanese tag) to the
                // section end.
                NumStr = new StringBuilder(str.Substring(empirePoint, iPoint2 - empirePoint));

                // .NET uses 'M' for months and 'm' for minutes, so every m or M before the first
                // hour letter becomes 'M': "d-mmm-yy" becomes "d-MMM-yy", while "h:mm" is left
                // alone.
                if (monthCount > 0)
                {
                    bool isAfterHoursPlaceholder = false;
                    for (int k = 0; k < NumStr.Length; k++)
                    {
                        if (NumStr[k] == 'h' || NumStr[k] == 'H') isAfterHoursPlaceholder = true;
                        if (!isAfterHoursPlaceholder && (NumStr[k] == 'm' || NumStr[k] == 'M'))
                        {
                            NumStr[k] = 'M';
                        }
                    }
                }
                // Without a designator, 12-hour letters become 24-hour: "h:mm" turns into "H:mm".
                designator = SearchIn_list(str);
                if (!dbcsFromSystem && designator == null && hourCount > 0)
                {
                    NumStr.Replace("h", "H");
                }

                // Excel writes fractions of a second as zeros and .NET uses 'f': "mm:ss.00"
                // becomes "mm:ss.ff".
                NumStr = NumStr.Replace('0', 'f');
                // The matched pair is swapped for "tt", and its two halves become the AM and PM
                // designators, so "AM/PM" shows as "AM" or "PM".
                if (designator != null)
                {
                    NumStr = NumStr.Replace(designator, "tt");
                    if (dateTimeFormat != null)
                    {
                        // Every cached entry contains the '/' added when the list was built, so
                        // both halves can be taken from its position.
                        int z = designator.IndexOf("/");
                        string desg1 = designator.Substring(0, z);
                        string desg2 = designator.Substring(z + 1, designator.Length - z - 1);
                        dateTimeFormat.AMDesignator = desg1;
                        dateTimeFormat.PMDesignator = desg2;
                    }

                }

                latterFormat = NumStr.ToString();
            }
            // This is for Currency & Percent & Normal format.
            else if (bAllowCurrency)
            {
                // A simple currency format with at least one '0' uses the standard "C" specifier;
                // a third section, an inner '_' pad or no zero placeholder keeps the rewritten
                // Excel string.
                formatType = FormatType.Currency;

                //first parse if '_' exist.
                int index = str.IndexOf('_');
                // A '_' that is not the last character pads inside the pattern, so the full string
                // is needed to keep that spacing.
                if (!fullFormat && index != -1 && index != (str.Length - 1))
                {
                    fullFormat = true;
                }
                if (fullFormat || intZeros == 0)
                {
                    latterFormat = RemoveRepeatingOrText(str, currencySymbol);
                }
                else
                {
                    latterFormat = "C";
                }
                // "General" inside a currency format gives two decimal places.
                if (fGeneral)
                {
                    decimalPounds = 2;
                }
                numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

                // When a negative section exists, its sign text is used; with none found the sign
                // is set to empty, so that section's own marks carry the meaning.
                if (inNegative)
                {
                    if (negativeSymbol != null && negativeSymbol.Length != 0)
                        numberFormat.NegativeSign = negativeSymbol;
                    else
                        numberFormat.NegativeSign = string.Empty;
                }
                // Zeros and '#' after the point are added together: "$#,##0.0#" gives 1 + 1 = 2
                // currency decimals.
                numberFormat.CurrencyDecimalDigits = decimalDigits + decimalPounds;

                if (curListFormat.Count > 0)
                    numberFormat.CurrencySymbol = (curListFormat[currPart]).ToString();

                // The symbol ends as currencySymbol when one was found (quoted text, a "[$…]" tag
                // or the leading escaped backslash) and "$" otherwise, whatever was assigned just
                // above.
                if (currencySymbol == null)
                    numberFormat.CurrencySymbol = "$";
                else
                    numberFormat.CurrencySymbol = currencySymbol;

                // A leading Space is dropped by shifting the slots left; the last slot keeps its
                // value.
                if (positiveArray[0] == SectionToken.Space)	// Sorting
                {
                    positiveArray[0] = positiveArray[1];
                    positiveArray[1] = positiveArray[2];
                    positiveArray[2] = positiveArray[3];
                }

                // Token order maps to .NET CurrencyPositivePattern: Currency Digit gives 0 ("$n"),
                // Currency Space Digit 2 ("$ n"), Digit Currency 1 ("n$"), Digit Space Currency 3
                // ("n $"). Other orders keep the culture's pattern.
                if (positiveArray[0] == SectionToken.Currency)
                {
                    if (positiveArray[1] == SectionToken.Digit)
                        numberFormat.CurrencyPositivePattern = 0;
                    else if (positiveArray[1] == SectionToken.Space && positiveArray[2] == SectionToken.Digit)
                        numberFormat.CurrencyPositivePattern = 2;
                }
                else if (positiveArray[0] == SectionToken.Digit)
                {
                    // For #,##0 "€" the space between digits and quote becomes a Space token, so
                    // the order Digit Space Currency selects 3.
                    if (positiveArray[1] == SectionToken.Currency)
                        numberFormat.CurrencyPositivePattern = 1;
                    else if (positiveArray[1] == SectionToken.Space && positiveArray[2] == SectionToken.Currency)
                        numberFormat.CurrencyPositivePattern = 3;
                }

                // Same left shift as the positive section, so a leading space does not hide the
                // first real token.
                if (negativeArray[0] == SectionToken.Space)	// Sorting
                {
                    negativeArray[0] = negativeArray[1];
                    negativeArray[1] = negativeArray[2];
                    negativeArray[2] = negativeArray[3];
                }

                // The first three or four tokens pick a .NET CurrencyNegativePattern, and hasParen
                // chooses the parenthesised form where one exists. For "$#,##0;($#,##0)" the
                // negative tokens are Currency then Digit with a parenthesis, which gives 0,
                // "($n)".
                switch (negativeArray[0])
                {
                    // Number first: alone it gives "(n)" or "-n"; followed by the symbol it gives
                    // "n$-" (7) or, with parentheses, "(n$)" (4); "n-$" is 6, "n- $" 13, and "n
                    // $-" or "(n $)" 10 or 15.
                    case SectionToken.Digit:
                        switch (negativeArray[1])
                        {
                            case SectionToken.None:
                                numberFormat.CurrencyNegativePattern = (hasParen ? 0 : 1);
                                break;
                            case SectionToken.Currency:
                                if (negativeArray[2] == SectionToken.Minus)
                                    numberFormat.CurrencyNegativePattern = 7;
                                else
                                    numberFormat.CurrencyNegativePattern = (hasParen ? 4 : 7);
                                break;
                            case SectionToken.Minus:
                                switch (negativeArray[2])
                                {
                                    case SectionToken.Currency:
                                        numberFormat.CurrencyNegativePattern = 6;
                                        break;
                                    case SectionToken.Space:
                                        if (negativeArray[3] == SectionToken.Currency)
                                            numberFormat.CurrencyNegativePattern = 13;
                                        break;
                                }
                                break;
                            case SectionToken.Space:
                                if (negativeArray[2] == SectionToken.Currency)
                                {
                                    if (negativeArray[3] == SectionToken.Minus)
                                        numberFormat.CurrencyNegativePattern = 10;
                                    else
                                        numberFormat.CurrencyNegativePattern = (hasParen ? 15 : 10);
                                }
                                break;
                        }	// switch
                        break;
                    // Symbol first: "$n-" (3) or "($n)" (0), "$-n" (2), "$ n-" (11) or "($ n)"
                    // (14), and "$ -n" (12).
                    case SectionToken.Currency:
                        switch (negativeArray[1])
                        {
                            case SectionToken.Digit:
                                if (negativeArray[2] == SectionToken.Minus)
                                    numberFormat.CurrencyNegativePattern = 3;
                                else
                                    numberFormat.CurrencyNegativePattern = (hasParen ? 0 : 3);
                                break;
                            case SectionToken.Minus:
                                if (negativeArray[2] == SectionToken.Digit)
                                    numberFormat.CurrencyNegativePattern = 2;
                                break;
                            case SectionToken.Space:
                                switch (negativeArray[2])
                                {
                                    case SectionToken.Digit:
                                        if (negativeArray[3] == SectionToken.Minus)
                                            numberFormat.CurrencyNegativePattern = 11;
                                        else
                                            numberFormat.CurrencyNegativePattern = (hasParen ? 14 : 11);
                                        break;
                                    case SectionToken.Minus:
                                        if (negativeArray[3] == SectionToken.Digit)
                                            numberFormat.CurrencyNegativePattern = 12;
                                        break;
                                }
                                break;
                        }
                        break;
                    // Minus first: "-n$" (5), "-n $" (8), "-$n" (1) and "-$ n" (9).
                    case SectionToken.Minus:
                        {
                            switch (negativeArray[1])
                            {
                                case SectionToken.Digit:
                                    switch (negativeArray[2])
                                    {
                                        case SectionToken.Currency:
                                            numberFormat.CurrencyNegativePattern = 5;
                                            break;
                                        case SectionToken.Space:
                                            if (negativeArray[3] == SectionToken.Currency)
                                                numberFormat.CurrencyNegativePattern = 8;
                                            break;
                                    }
                                    break;
                                case SectionToken.Currency:
                                    switch (negativeArray[2])
                                    {
                                        case SectionToken.Digit:
                                            numberFormat.CurrencyNegativePattern = 1;
                                            break;
                                        case SectionToken.Space:
                                            if (negativeArray[3] == SectionToken.Digit)
                                                numberFormat.CurrencyNegativePattern = 9;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        }
                    // With no recognized negative section, the negative pattern follows the
                    // positive one with a minus sign: "$n" becomes "-$n" (1), "n$" becomes "-n$"
                    // (5), "$ n" becomes "-$ n" (9) and "n $" becomes "-n $" (8).
                    default:		// General action first.
                        switch (numberFormat.CurrencyPositivePattern)
                        {
                            case 0:
                                numberFormat.CurrencyNegativePattern = 1;
                                break;
                            case 1:
                                numberFormat.CurrencyNegativePattern = 5;
                                break;
                            case 2:
                                numberFormat.CurrencyNegativePattern = 9;
                                break;
                            case 3:
                                numberFormat.CurrencyNegativePattern = 8;
                                break;
                        }

                        break;
                }
                //no comma in the format string;
                if (!hasGrouping)
                {
                    // A group size array of {0} turns off digit grouping in .NET formatting.
                    int[] iSizes = new int[1];
                    numberFormat.CurrencyGroupSizes = iSizes;
                }

            }
            else if (isPercent)
            {
                // Percent uses the standard "P" specifier unless a third section, an inner pad, a
                // custom positive sign or no zero placeholder requires the rewritten string.
                formatType = FormatType.Percent;
                //first parse if '_' exist.
                int index = str.IndexOf('_');
                if (!fullFormat && index != -1 && index != (str.Length - 1))
                {
                    fullFormat = true;
                }
                // && binds tighter than ||, but here every operand is joined by ||, so any one
                // condition is enough.
                if (fullFormat || !string.IsNullOrEmpty(positiveSymbol) || intZeros == 0)
                {
                    latterFormat = RemoveRepeatingOrText(str, null);
                }
                else
                {
                    latterFormat = "P";
                }
                if (fGeneral)
                {
                    decimalPounds = 2;
                }
                numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                if (inNegative)
                {
                    if (negativeSymbol != null && negativeSymbol.Length != 0)
                        numberFormat.NegativeSign = negativeSymbol;
                    else
                        numberFormat.NegativeSign = string.Empty;
                }
                if (!string.IsNullOrEmpty(positiveSymbol))
                    numberFormat.PositiveSign = positiveSymbol;
                numberFormat.PercentDecimalDigits = decimalDigits + decimalPounds;

                // Maps to .NET PercentPositivePattern: a leading '%' gives 2 ("%n"), a space in
                // the second slot gives 0 ("n %"), anything else 1 ("n%"). "0.00%" is Digit then
                // Percent, so 1 with two decimals.
                if (positiveArray[0] == SectionToken.Percent)
                    numberFormat.PercentPositivePattern = 2;
                else if (positiveArray[1] == SectionToken.Space)
                    numberFormat.PercentPositivePattern = 0;
                else numberFormat.PercentPositivePattern = 1;

                // With no negative section the negative pattern copies the positive value, which
                // matches: 0 is "-n %", 1 "-n%" and 2 "-%n".
                if (negativeArray[0] == SectionToken.None)
                {
                    numberFormat.PercentNegativePattern = numberFormat.PercentPositivePattern;
                }
                else {
                    // A leading Minus is skipped so the same position tests as the positive
                    // section can be applied.
                    int k = (negativeArray[0] == SectionToken.Minus) ? 1 : 0;
                    if (negativeArray[k] == SectionToken.Percent)
                        numberFormat.PercentNegativePattern = 2;
                    else if (negativeArray[k + 1] == SectionToken.Space)
                        numberFormat.PercentNegativePattern = 0;
                    else numberFormat.PercentNegativePattern = 1;
                }

            }

            else if (decimalPounds > 0 || decimalDigits > 0 || fDecimal)
            {
                // Reached when the string has decimal places or a decimal point but no earlier
                // class matched.
                formatType = FormatType.Number;
                int index = str.IndexOf('_');
                if (!fullFormat && index != -1 && index != (str.Length - 1))
                {
                    fullFormat = true;
                }

                // && binds tighter than ||, so the last test means a decimal point with no integer
                // zero: "#.00" keeps its own pattern while "0.00" becomes the standard "N".
                if (fullFormat || !string.IsNullOrEmpty(positiveSymbol) || fDecimal && intZeros == 0)
                {
                    latterFormat = RemoveRepeatingOrText(str, null);
                }
                else
                {
                    latterFormat = "N";
                }

                numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                if (inNegative)
                {
                    if (negativeSymbol != null && negativeSymbol.Length != 0)
                        numberFormat.NegativeSign = negativeSymbol;
                    else
                        numberFormat.NegativeSign = string.Empty;

                }
                if (!string.IsNullOrEmpty(positiveSymbol))
                    numberFormat.PositiveSign = positiveSymbol;
                // Zeros and '#' after the point both count: "0.0#" gives 2 decimals.
                numberFormat.NumberDecimalDigits = decimalDigits + decimalPounds;

                if (negativeArray[0] == SectionToken.Space)	// Sorting
                {
                    negativeArray[0] = negativeArray[1];
                    negativeArray[1] = negativeArray[2];
                    negativeArray[2] = negativeArray[3];
                }

                // A parenthesis wins over every token order. Otherwise .NET NumberNegativePattern
                // is 1 for "-n", 2 for "- n", 3 for "n-" and 4 for "n -"; for "0.00;0.00-" the
                // negative tokens are Digit then Minus, which gives 3.
                if (hasParen)
                {
                    numberFormat.NumberNegativePattern = 0;
                }
                else
                {
                    // Other token orders keep the culture's NumberNegativePattern.
                    if (negativeArray[0] == SectionToken.Minus)
                    {
                        if (negativeArray[1] == SectionToken.Digit)
                            numberFormat.NumberNegativePattern = 1;		// NumberPattern
                        else if (negativeArray[1] == SectionToken.Space && negativeArray[2] == SectionToken.Digit)
                            numberFormat.NumberNegativePattern = 2;		// NumberPattern
                    }
                    else if (negativeArray[0] == SectionToken.Digit)
                    {
                        if (negativeArray[1] == SectionToken.Minus)
                            numberFormat.NumberNegativePattern = 3;
                        else if (negativeArray[1] == SectionToken.Space && negativeArray[2] == SectionToken.Minus)
                            numberFormat.NumberNegativePattern = 4;
                    }
                }

                //no comma in the format string;
                if (!hasGrouping)
                {
                    int[] iSizes = new int[1];
                    numberFormat.NumberGroupSizes = iSizes;
                }


            }
            else if (intPounds > 0 || intZeros > 0)
            {
                // Integers always use the rewritten Excel string, so Excel padding and literals
                // are kept.
                formatType = FormatType.Integer;
                latterFormat = RemoveRepeatingOrText(str, null);
                // When rewriting leaves nothing, for example an all-bracket string, the standard
                // "N" specifier is used instead.
                if (string.IsNullOrEmpty(latterFormat)) latterFormat = "N";
                numberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                if (inNegative)
                {
                    if (negativeSymbol != null && negativeSymbol.Length != 0)
                        numberFormat.NegativeSign = negativeSymbol;
                    else
                        numberFormat.NegativeSign = string.Empty;
                }
                if (!string.IsNullOrEmpty(positiveSymbol))
                    numberFormat.PositiveSign = positiveSymbol;

                // Whole numbers show no decimals even if the culture default has some.
                numberFormat.NumberDecimalDigits = 0;

                if (hasParen)
                {
                    numberFormat.NumberNegativePattern = 0;
                }
                else
                {
                    if (negativeArray[0] == SectionToken.Space)	// Sorting
                    {
                        negativeArray[0] = negativeArray[1];
                        negativeArray[1] = negativeArray[2];
                        negativeArray[2] = negativeArray[3];
                    }
                    if (negativeArray[0] == SectionToken.Minus)
                    {
                        if (negativeArray[1] == SectionToken.Digit)
                            numberFormat.NumberNegativePattern = 1;		// NumberPattern
                        else if (negativeArray[1] == SectionToken.Space && negativeArray[2] == SectionToken.Digit)
                            numberFormat.NumberNegativePattern = 2;		// NumberPattern
                    }
                    else if (negativeArray[0] == SectionToken.Digit)
                    {
                        if (negativeArray[1] == SectionToken.Minus)
                            numberFormat.NumberNegativePattern = 3;
                        else if (negativeArray[1] == SectionToken.Space && negativeArray[2] == SectionToken.Minus)
                            numberFormat.NumberNegativePattern = 4;
                    }
                }

                //no comma in the format string;
                if (!hasGrouping)
                {
                    int[] iSizes = new int[1];
                    numberFormat.NumberGroupSizes = iSizes;
                }
            }
            else if (fGeneral)
            {
                // Reached only for "General" with no placeholders or letters that put it in an
                // earlier class; WriteFormat then uses built-in format 0 instead of a parsed
                // pattern.
                bDefault = true;
            }
        }
        catch
        {
            // Any exception during the scan or the building step lands here. The out values keep
            // whatever was set before the failure, and a warning is added only when a list was
            // supplied.
            string message = SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelFormatParseException");
            if (this.warnings != null)
            {
                this.warnings.AddWarning(message, ExcelWarningCode.General);
            }
        }
    }

    /// <summary>
    /// Set format by format string
    /// </summary>
    /// <param name="config"></param>
    /// <param name="book"></param>
    /// <param name="format"></param>
    internal void WriteFormat(object config, IFormatApplier book, string format)
    {
        // Parses the string, then calls the applier with the type and one of three pattern forms;
        // book must not be null here, unlike the built-in path.
        NumberFormatInfo numInfo = null;
        DateTimeFormatInfo dateInfo = null;
        string newFormat = null;
        bool flag = false, flag2 = false;
        FormatType type = FormatType.General;
        bool fDefault = false;
        // flag is useFloatMask (set by "[Red]") and flag2 is useMaxDigit (set by date letters);
        // each goes to a different applier call below.
        ParseNumberFormat(format, out numInfo, out dateInfo, out newFormat, out flag, out flag2, out type, out fDefault);
        // A format that parsed as a bare "General" goes through the built-in route instead.
        if (fDefault)
        {
            WriteBuiltinFormat(config, book, 0);
            return;
        }

        // The type is applied before the pattern, matching the order used in ResolveBuiltinFormat.
        book.ApplyFormat(type, config);
        // Number formats take priority over date info; when neither was built, for example for
        // text or on a parse failure, the raw pattern is passed with the date-letter flag.
        if (numInfo != null)
            book.ApplyNumberFormat(newFormat, numInfo, config, flag);
        else if (dateInfo != null)
            book.ApplyNumberFormatWithProvider(newFormat, dateInfo, config);
        else
            book.ApplyNumberFormatWithFlag(newFormat, config, flag2);
    }

    /// <summary>
    /// Replace [$*abc], and '_' prefix string with marks.
    /// </summary>
    /// <param name="str"></param>
    /// <param name="currencySymbol"></param>
    /// <returns></returns>
    private string RemoveRepeatingOrText(string str, string currencySymbol)
    {
        // A symbol longer than one character is quoted so that .NET prints it as literal text: USD
        // becomes "USD".
        if (currencySymbol != null && currencySymbol.Length > 1)
            currencySymbol = "\"" + currencySymbol + "\"";

        int i = 0;
        // With a symbol, "[$…]" tags are replaced by it; without one, they are removed like every
        // other bracket.
        bool isCurrency = !string.IsNullOrEmpty(currencySymbol);
        // replace [$*abc] in formatting
        i = str.IndexOf("[");
        // Each pass removes or replaces the first bracket, so "[Red]#,##0" becomes "#,##0", and
        // "[$€-407] #,##0.00" with symbol € becomes "€ #,##0.00".
        while (i != -1 && i < str.Length)
        {
            if (i == -1)
                break;
            // Earlier brackets are already gone by the time a later one is handled, so the first
            // ']' found belongs to the current bracket.
            int end = str.IndexOf("]");
            string bufleftStr = str.Substring(i, end - i + 1);
            if (isCurrency && bufleftStr[1] == '$')
            {
                str = str.Replace(bufleftStr, currencySymbol);
            }
            else
            {
                str = str.Remove(i, end - i + 1);
            }
            i = str.IndexOf("[", i);
        }


        // find out "underline" char.
        i = str.IndexOf("_");
        // Excel's "_x" pads the width of the character x; here each such pair becomes one space,
        // so "#,##0_);(#,##0)" becomes "#,##0 ;(#,##0)".
        while (i != -1 && i < str.Length)
        {
            if (i == -1)
                break;
            // A lone '_' at the end has nothing to pad and is removed.
            if (i == str.Length - 1)
                str = str.Remove(i, 1);
            else
                str = str.Replace(str.Substring(i, 2), " ");
            i = str.IndexOf("_", i);
        }

        // Only the repeat marker '*' is removed; the fill character after it stays in the pattern.
        str = str.Replace("*", "");
        str = str.Replace("?", "");
        str = str.Replace("@", "");
        str = str.Replace("General", "");

        // The result is trimmed to at most three sections.
        return RemoveText(str);
    }


    /// <summary>
    /// Cuts the format string after its third section.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string RemoveText(string str)
    {
        // Returns the text before the third unescaped, unbracketed, unquoted ';', so "0;-0;0;@"
        // becomes "0;-0;0"; shorter strings come back whole.
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        int i = 0;
        int count = 0;
        // Escapes, brackets and quoted text are skipped so that a ';' inside them is not counted
        // as a section break.
        while (i < str.Length)
        {
            switch (str[i])
            {
                // The escaped character is skipped along with the backslash.
                case '\\':
                    i++;
                    break;
                // Stops on the closing ']', and the i++ at the bottom of the loop steps past it.
                case '[':
                    i++;
                    while (i < str.Length)
                    {
                        if (str[i].Equals(']'))
                        {
                            break;
                        }
                        i++;
                    }
                    break;
                // Inside quotes a backslash skips the next character as well, so an escaped quote
                // does not end the text.
                case '"':
                    i++;
                    while (i < str.Length)
                    {
                        if (str[i].Equals('\\'))
                        {
                            i = i + 2;
                            continue;
                        }
                        if (str[i].Equals('"'))
                        {
                            break;
                        }
                        else
                            i++;
                    }
                    break;
                // Section breaks are counted until the third one is found.
                case ';':
                    count++;
                    break;
                default:
                    break;
            }
            // At the third break i points at that ';', so the substring below ends just before it.
            if (count == 3)
                break;
            i++;
        }
        // When the loop runs to the end of the string, nothing was cut and the whole string is
        // returned.
        if (i > 0 && i < str.Length)
            return str.Substring(0, i);
        return str;
    }
    #endregion // public functions
}
#endregion
