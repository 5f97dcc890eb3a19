using System;
using System.Collections;
using System.Text;
using System.Globalization;

#if DESIGN_NAMESPACE
namespace FarPoint.Web.Spread.Design
#else
namespace FarPoint.Web.Spread
#endif
{
    enum Culture
    {
        English,
        Japan,
        Korean,
        Taiwan,
        Thai,
        Hebrew,
        Arabic,
        Other
    }

    internal class ParseExcelFormat
    {
        private enum ContextFormatAction
        {
            UnSet = 0,
            Equals = 1,
            LessThan = 2,
            GreaterThan = 4,
            NegRed = 8,
            TimeSpanFormat = 16
        }
        private enum NumberMembers
        {
            UnSet = 0,
            Number = 1,
            Currency = 2,
            Negative = 3,
            Space = 4,
            Percent = 5
        }
        private enum Token
        {
            Zero = 0,
            Two,
            Four,
            Eight,
            One,
			PlaceHolder,
            Decimal,
            Percent,
            Thousands,
            TimeSep,
            ForwardSlash,
            Lminus,
            LPlus,
            LDollar,
            LOpParen,
            LClParen,
            Literal,
            String,
            Scientific1,
            Scientific2,
            NewSection,
            DateTime,
            Day,
            DayofWeek,
            Month,
            MonthMinute,
            Quarter,
            Year,
            HourUpper,
            HourLower,
            Second,
            CompTime,
            AmPm1,
            AmPm2,
            OpBracket,
            ClBracket,
            Ignore1,
            Asterisk,
            At,
            Fraction,
            EraYear,
			Space
        } ;

        private object o;
        private IParseFormatHandler h;
        private Culture culture;
        private CultureInfo ci;
        private string tokens = "02481#.%,:/-+$()\\\"Ee;cdwMmqyHhstAa[]_*@?g ";

        public ParseExcelFormat()
        {
            int culture = CultureInfo.CurrentCulture.LCID;
            ci = CultureInfo.GetCultureInfo(culture);
            switch (culture & 0xff)
            {
                case 0x9: 
                    this.culture = Culture.English;
                    break;
                case 0x11:
                    this.culture = Culture.Japan;
                    break;
                case 0x12: 
                    this.culture = Culture.Korean;
                    break;
                case 0xd: 
                    this.culture = Culture.Hebrew;
                    break;
                case 0x1e: 
                    this.culture = Culture.Thai;
                    break;
                case 0x4: 
                    if (culture == 0x404)
                        this.culture = Culture.Taiwan;
                    break;
                case 0x1: 
                    this.culture = Culture.Arabic;
                    break;
                default:
                    break;
            }
        }

        public ParseExcelFormat(IParseFormatHandler h)
            : this()
        {
            this.h = h;
        }

        public ParseExcelFormat(IParseFormatHandler h, object o)
            : this()
        {
            this.o = o;
            this.h = h;
        }

        public IParseFormatHandler Handler
        {
            get
            {
                return h;
            }
            set
            {
                h = value;
            }
        }

        public object PassThruObject
        {
            get
            {
                return o;
            }
            set
            {
                o = value;
            }
        }

        public void Parse(FarPoint.Excel.JalneFenXF xf)
        {
            Parse(xf, o);
        }

        public void Parse(FarPoint.Excel.JalneFenXF xf, object o)
        {
            if (xf.Format != null)
            {
                ParseFormatString(o, h, xf.Format);
            }
            else
            {
                ProcessInternalFormat(o, h, xf.FormatID);
            }
        }

        ///*******************************************************************
        /// FUNCTION:  processInternalFormat
        ///  
        /// DESCRIPTION: processes the predfine cell format ids 

        internal void ProcessInternalFormat(object o, IParseFormatHandler h, short id)
        {
            NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            DateTimeFormatInfo dfi = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();

            int lcid = CultureInfo.CurrentCulture.LCID;

            switch (lcid & 0xff)
            {
                case 0x9:  //English
                    this.culture = Culture.English;
                    break;
                case 0x11: //Japan
                    this.culture = Culture.Japan;
                    break;
                case 0x12: //Korean
                    this.culture = Culture.Korean;
                    break;
                case 0xd:  //Hebrew
                    this.culture = Culture.Hebrew;
                    break;
                case 0x1e: //Thai
                    this.culture = Culture.Thai;
                    break;
                case 0x4: //Taiwan
                    if (lcid == 0x404)
                        this.culture = Culture.Taiwan;
                    else
                        this.culture = Culture.Other;
                    break;
                case 0x1:  //Arabic
                    this.culture = Culture.Arabic;
                    break;
                default:
                    this.culture = Culture.Other;
                    break;
            }

            switch (id)
            {
                case 0: //General
                    h.SetFormatType(FarPoint.Excel.FormatType.General, o);
                    break;
                case 1:
                    h.SetFormatType(FarPoint.Excel.FormatType.Number, o);
                    nfi.NumberDecimalDigits = 0;
                    h.SetFormatInfo("0", nfi, o, false);
                    break;
                case 2:
                    h.SetFormatType(FarPoint.Excel.FormatType.Float, o);
                    nfi.NumberDecimalDigits = 2;
                    h.SetFormatInfo("0.00", nfi, o, false);
                    break;
                case 3:
                    h.SetFormatType(FarPoint.Excel.FormatType.Number, o);
                    nfi.NumberDecimalDigits = 0;
                    h.SetFormatInfo("#,##0", nfi, o, false);
                    break;
                case 4:
                    h.SetFormatType(FarPoint.Excel.FormatType.Float, o);
                    nfi.NumberDecimalDigits = 2;
                    h.SetFormatInfo("#,##0.00", nfi, o, false);
                    break;
                case 5:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("\\\\#,##0;\\\\-#,##0", nfi, o, false); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$#,##0;($#,##0)", nfi, o, false);
                    break;
                case 6:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)   
                        h.SetFormatInfo("\\\\#,##0;\\\\-#,##0", nfi, o, true);    //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$#,##0;($#,##0)", nfi, o, false);
                    break;
                case 7:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("\\\\#,##0.00;\\\\-#,##0.00", nfi, o); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$#,##0.00;($#,##0.00)", nfi, o);
                    break;
                case 8:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.NumberDecimalDigits = 2;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0.00 \\\\;#,##0.00- \\\\", nfi, o, true); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$#,##0.00;($#,##0.00)", nfi, o, true);
                    break;
                case 9:
                    nfi.PercentDecimalDigits = 0;
                    h.SetFormatType(FarPoint.Excel.FormatType.Percent, o);
                    h.SetFormatInfo("0%", nfi, o, false);
                    break;
                case 0xa:
                    nfi.PercentDecimalDigits = 2;
                    h.SetFormatType(FarPoint.Excel.FormatType.Percent, o);
                    h.SetFormatInfo("0.00%", nfi, o, false);
                    break;
                case 0xb:
                    h.SetFormatType(FarPoint.Excel.FormatType.Scientific, o);
                    h.SetFormatInfo("0.00E+00", o, false);
                    break;
                case 0xC:
                    h.SetFormatType(FarPoint.Excel.FormatType.Fraction, o);
                    h.SetFormatInfo("0.#########", o, false);
                    break;
                case 0xD:
                    h.SetFormatType(FarPoint.Excel.FormatType.Fraction, o);
                    h.SetFormatInfo("0.#########", o, false);
                    break;
                case 0xe:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    if (culture == Culture.Japan)
                    {
                        h.SetFormatInfo("yyyy/MM/dd", o, true);
                    }
                    else if (culture == Culture.English)
                    {
                        h.SetFormatInfo("MM/d/yyyy", o, true);

                    }
                    else
                    {
                        h.SetFormatInfo(ci.DateTimeFormat.ShortDatePattern, o, true);
                    }
                    break;
                case 0xF:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("d-MMM-yyyy", o, true);
                    break;
                case 0x10:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("d-MMM", o, true);
                    break;
                case 0x11:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("MMM-yyyy", o, true);
                    break;
                case 0x12:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("h:mm tt", o, true);
                    break;
                case 0x13:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("h:mm:ss tt", o, true);
                    break;
                case 0x14:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("H:mm", o, true);
                    break;
                case 0x15:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    dfi.ShortTimePattern = "H:mm:ss";
                    h.SetFormatInfo("H:mm:ss", o, true);
                    break;
                case 0x16:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("M/d/yyyy H:mm", o, true);
                    break;
                case 0x17:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)
                    {
                        nfi.CurrencySymbol = "$"; //acutally this only for Japanese version
                    }
                    h.SetFormatInfo("$#,##0;($#,##0)", nfi, o, false);
                    break;
                case 0x18:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)
                    {
                        nfi.CurrencySymbol = "$"; //acutally this only for japanese
                    }
                    h.SetFormatInfo("$#,##0;($#,##0)", nfi, o, true);
                    break;
                case 0x19:
                case 0x1a:
                    nfi.CurrencyDecimalDigits = 2;
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    if (culture == Culture.Japan)
                    {
                        nfi.CurrencySymbol = "$"; //acutally this only for japanese
                    }
                    h.SetFormatInfo("$#,##0.00;($#,##0.00)", nfi, o, true);
                    break;
                case 0x1E:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("M/d/yy", o, true);
                    break;
                case 0x1F:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("yyyy/M/d", o, true);
                    break;
                case 0x20:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("hh:mm", o, true);
                    break;
                case 0x21: 
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("hh:mm:ss", o, true);
                    break;
                case 0x25:
                    h.SetFormatType(FarPoint.Excel.FormatType.Number, o);
                    nfi.NumberDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0", o, false);
                    else
                        h.SetFormatInfo("#,##0;(#,##0)", o, false);
                    break;
                case 0x26:
                    h.SetFormatType(FarPoint.Excel.FormatType.Number, o);
                    nfi.NumberDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0", nfi, o, true);
                    else
                        h.SetFormatInfo("#,##0;(#,##0)", nfi, o, true);
                    break;
                case 0x27:
                    h.SetFormatType(FarPoint.Excel.FormatType.Float, o);
                    nfi.NumberDecimalDigits = 2;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0.00", nfi, o);
                    else
                        h.SetFormatInfo("#,##0.00;(#,##0.00)", nfi, o);
                    break;
                case 0x28:
                    h.SetFormatType(FarPoint.Excel.FormatType.Float, o);
                    nfi.NumberDecimalDigits = 2;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0.00", nfi, o, true);
                    else
                        h.SetFormatInfo("#,##0.00;(#,##0.00)", nfi, o, true);
                    break;
                case 0x29:
                    h.SetFormatType(FarPoint.Excel.FormatType.Number, o);
                    nfi.NumberDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0;#,##0-;-", nfi, o);
                    else
                        h.SetFormatInfo("#,##0;(#,##0);-", nfi, o);
                    break;
                case 0x2A:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 0;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("\\\\#,##0 ;\\\\-#,##0;- \\\\", nfi, o); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$ #,##0;$ (#,##0);$ -", nfi, o);
                    break;
                case 0x2B:
                    h.SetFormatType(FarPoint.Excel.FormatType.Float, o);
                    nfi.NumberDecimalDigits = 2;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("#,##0.00;#,##0.00-", nfi, o); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("#,##0.00;(#,##0.00);-  ", nfi, o);
                    break;
                case 0x2C:
                    h.SetFormatType(FarPoint.Excel.FormatType.Currency, o);
                    nfi.CurrencyDecimalDigits = 2;
                    if (culture == Culture.Japan)
                        h.SetFormatInfo("\\\\#,##0.00;\\\\-#,##0.00;- \\\\", nfi, o); //acutally this only for Japanese version
                    else
                        h.SetFormatInfo("$ #,##0.00;$ (#,##0.00);$ -", nfi, o);
                    break;
                case 0x2D:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("mm:ss", o, true);
                    break;
                case 0x2E:
                    h.SetFormatType(FarPoint.Excel.FormatType.ElapsedTime, o);
                    h.SetFormatInfo("h:mm:ss", null, o);
                    break;
                case 0x2F:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("mm:ss.f", o, true);
                    break;
                case 0x30:
                    h.SetFormatType(FarPoint.Excel.FormatType.Scientific, o);
                    h.SetFormatInfo("##0.0E+0", o, false);
                    break;
                case 0x31:
                    h.SetFormatType(FarPoint.Excel.FormatType.Text, o);
                    break;
                case 0x37:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("yyyy/M", o, true);
                    break;
                case 0x38:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("M/d", o, true);
                    break;
                case 0x39:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("ggM.d", o, true);
                    break;
                case 0x3A:
                    h.SetFormatType(FarPoint.Excel.FormatType.DateTime, o);
                    h.SetFormatInfo("gg/M/d", o, true);
                    break;
                default:
                    break;
            }
        }

        private void SetNumberFormatElement (NumberMembers x, NumberMembers [] numberFormat, ref short numberFormatPos)
        {
            if (numberFormat[0] != x && numberFormat[1] != x && numberFormat[2] != x && numberFormat[3] != x)
            {
                numberFormat[(numberFormatPos)++] = x;
            }
        }

        private static bool IsMinuteBeforeSecond(string format, int index)
        {
            while (index < format.Length && format[index] == 'm')
                index++;
            return index + 1 < format.Length && format[index] == ':' && format[index + 1] == 's';
        }

        ///*******************************************************************
        /// FUNCTION:  parseContextFormat
        ///  
        /// DESCRIPTION: The  contextformat tells the parser to change the parsing logic
        ///              based on some condition.

        private bool ParseContextFormat(string s, ref int value, ref ContextFormatAction action)
        {
            if (s.Length >= 3)
            {
                if ((s.Substring(0, 3).Equals("Red")))
                {
                    action = ContextFormatAction.NegRed;
                    return true;
                }
            }
            int i = 0;

            while (i < s.Length)
            {
                while (char.IsDigit(s[i]))
                {
                    value = value * 10 + s[i] - '0';
                    i++;
                }
				switch (s[i])
				{
					case '=':
						action |= ContextFormatAction.Equals;
						break;
					case '<':
						action |= ContextFormatAction.LessThan;
						break;
					case '>':
						action |= ContextFormatAction.GreaterThan;
						break;
					case 'h':
						action |= ContextFormatAction.TimeSpanFormat;
						break;
					case ']':
						break;
					default:
						action = ContextFormatAction.UnSet;
						break;
				}

                if (s[i] == ']')
                {
                    i++;
                    break;
                }
                i++;
            }
            return true;
        }

        ///*******************************************************************
        /// FUNCTION:  parseFormatString
        ///  
        /// DESCRIPTION:  The core of the parsing logic...

        internal void ParseFormatString(object o, IParseFormatHandler h, string format)
        {
            // number formats
            bool hasDecimal = false;
            bool hasCurrency = false;
            bool hasComma = false;
            bool hasOpenParen = false;
            bool hasPercent = false;
            bool isElapsedTime = false;
            bool bMultipleSections = false;
            short numFormatBeforeDec = 0;
            short numFormatOptionalBeforeDec = 0;
            short numFormatAfterDec = 0;
            short numFormatOptionalAfterDec = 0;

            short regularDigitPosition = 0;
            short posDigitPosition = 0;
            short negDigitPosition = 0;
            short currencyInPositive = 0;

            ArrayList cSymbol = new ArrayList();

            NumberMembers[] positiveNumberFormat = new NumberMembers[4];
            NumberMembers[] negativeNumberFormat = new NumberMembers[4];

            // date and time formats
            short dCount = 0;
            short hCount = 0;
            short mCount = 0;
            short minuteCount = 0;
            short sCount = 0;
            short yCount = 0;
            short AMPMCount = 0;
            int EraYearCount = 0;

            FarPoint.Excel.FormatType formatType = FarPoint.Excel.FormatType.General;

            //number format support
            string nfiFormatString = null;
            string currencyString = null;
            string negativeString = null;
            NumberFormatInfo nfiCloned = null;

            //date time format support
            string dfiFormatString = null;

            DateTimeFormatInfo dfiCloned = null;
            
            ArrayList extras = new ArrayList();
            bool negRed = false;
            bool hasDatePart = false;

            int formatLength = 0;
            if (format != null)
            {
                formatLength = format.Length;
                if (formatLength == 0) return;
            }
            else
                return;

            if ((format.IndexOf("\"\\\"") == 0))
            {
                hasCurrency = true;
                SetNumberFormatElement(NumberMembers.Currency, positiveNumberFormat, ref posDigitPosition);
                cSymbol.Add("\\");
            }
            if ((format.IndexOf("\\$") == 0 ) || 
                (format.IndexOf("\"US$\"") == 0))
            {
                hasCurrency = true;
                SetNumberFormatElement(NumberMembers.Currency, positiveNumberFormat, ref posDigitPosition);
                cSymbol.Add("$");
            }

            try
            {
                for (int index = 0; index < formatLength; index++)
                {

                    int formatItem = tokens.IndexOf(format[index]);
                    char tempChar;

                    switch (formatItem)
                    {
                        case ((int)Token.Space):
                            if (hasDatePart)
                            {
                                extras.Add(" ");
                            }
                            else if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Space, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                SetNumberFormatElement(NumberMembers.Space, positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.Two):
                            numFormatAfterDec = 1;
                            formatType = FarPoint.Excel.FormatType.Fraction;
                            break;

                        case ((int)Token.Four):
                            numFormatAfterDec = 2;
                            formatType = FarPoint.Excel.FormatType.Fraction;
                            break;
                        case ((int)Token.Eight):
                            numFormatAfterDec = 3;
                            formatType = FarPoint.Excel.FormatType.Fraction;
                            break;
                        case ((int)Token.One):
                            if (format.Length > index + 1)
                            {
                                tempChar = format[index + 1];

                                if (tempChar.Equals('0'))
                                {
                                    index++;
                                    formatType = FarPoint.Excel.FormatType.Fraction;

                                    if (format.Length > index + 1)
                                    {
                                        
                                        if (format[index + 1].Equals('0') )
                                        {
                                            index++;
                                            numFormatAfterDec = 2;
                                        }
                                        else
                                        {
                                            numFormatAfterDec = 1;
                                        }
                                    }
                                    else
                                    {
                                        numFormatAfterDec = 1;
                                    }
                                }
                                else if (tempChar.Equals('6'))
                                {
                                    index++;
                                    formatType = FarPoint.Excel.FormatType.Fraction;
                                    numFormatAfterDec = 4;
                                }
                            }
                            break;
                        case ((int)Token.Zero):
                            if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Number, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                if (!hasDecimal)
                                    numFormatBeforeDec++;
                                else
                                    numFormatAfterDec++;
                                SetNumberFormatElement(NumberMembers.Number, positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.PlaceHolder):
                            if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Number, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                if (!hasDecimal)
                                    numFormatOptionalBeforeDec++;
                                else
                                    numFormatOptionalAfterDec++;
                                SetNumberFormatElement(NumberMembers.Number, positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.Decimal):
                            if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Number, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                hasDecimal = true;
                                SetNumberFormatElement(NumberMembers.Number , positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.Percent):
                            if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Percent, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                hasPercent = true;
                                SetNumberFormatElement(NumberMembers.Percent, positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.Thousands):
                            if (hasDatePart)
                            {
                                if (format[index + 1] == ' ')
                                {
                                    extras.Add(", ");
                                    index++;
                                }
                                else
                                {
                                    extras.Add(",");
                                }
                            }
                            else
                            {
                                hasComma = true;
                                if (format.Length > index + 1)
                                {
                                    if (format[index + 1].Equals(','))
                                    {
                                        if (index == formatLength)
                                        {
                                            index++;
                                        }

                                        else if (format.Length > index + 2)
                                        {
                                            tempChar = format[index + 2];

                                            if (tempChar.Equals('.'))    //decimal point..
                                            {
                                                index += 2;
                                            }
                                        }
                                    }
                                }
                            }

                            break;

                        case ((int)Token.TimeSep):
                            extras.Add(":");
                            break;

                        case ((int)Token.ForwardSlash):                            
                            extras.Add("/");
                            break;
                        case ((int)Token.Lminus):
                            if (!(bMultipleSections))
                                break;

                            SetNumberFormatElement(NumberMembers.Negative, negativeNumberFormat, ref negDigitPosition);
                            break;
                        case ((int)Token.LDollar):
                            if (bMultipleSections)
                            {
                                SetNumberFormatElement(NumberMembers.Currency, negativeNumberFormat, ref negDigitPosition);
                            }
                            else
                            {
                                hasCurrency = true;
                                SetNumberFormatElement(NumberMembers.Currency, positiveNumberFormat, ref posDigitPosition);
                            }
                            break;
                        case ((int)Token.LOpParen):
                            if (!(bMultipleSections))
                                break;
                            hasOpenParen = true;
                            break;
                        case ((int)Token.Literal):
                            index++;
							if (bMultipleSections)
							{
								tempChar = format[index];
								if (tempChar.Equals('('))
								{
									hasOpenParen = true;
									break;
								}
							}

							if (format[index] == ' ')
							{
								if (bMultipleSections)
								{
									SetNumberFormatElement(NumberMembers.Space, negativeNumberFormat, ref negDigitPosition);
								}
								else
								{
									SetNumberFormatElement(NumberMembers.Space, positiveNumberFormat, ref posDigitPosition);
								}
								cSymbol.Add(format[index]);

							}
							else if (format[index] =='-')
							{
								if (bMultipleSections)
								{
									SetNumberFormatElement(NumberMembers.Negative, negativeNumberFormat, ref negDigitPosition);
									break;
								}
								else
								{
									cSymbol.Add(format[index]);
								}
							}
							else
							{
								cSymbol.Add(format[index]);
							}
                            break;
                        case ((int)Token.String):
                            {
                                int length = 0;
                                string s = null;
                                index += 1;

                                length = format.IndexOf("\"", index) - index;
                                if (length >= 0)
                                {
                                    s = format.Substring(index, length);
                                    if (bMultipleSections)
                                    {
                                        if (s.Equals(currencyString))
                                        {
                                            SetNumberFormatElement(NumberMembers.Currency, negativeNumberFormat, ref negDigitPosition);
                                        }
                                        else
                                        {
                                            SetNumberFormatElement(NumberMembers.Negative, negativeNumberFormat, ref negDigitPosition);
                                            negativeString = s;
                                        }
                                    }
                                    else
                                    {
                                        hasCurrency = true;
                                        SetNumberFormatElement(NumberMembers.Currency, positiveNumberFormat, ref posDigitPosition);
                                        currencyString = s;
                                    }

                                    tempChar = format[index];
                                    while (!tempChar.Equals('"'))
                                    {
                                        tempChar = format[++index];
                                    }
                                }
                            }
                            break;

                        case ((int)Token.NewSection):
                            if (!bMultipleSections)
                            {
                                bMultipleSections = true;
                            }
                            else
                            {
                                index = formatLength;
                            }
                            break;
                        case ((int)Token.Day): 
                            if (dCount == 0)
                            {
                                regularDigitPosition = (short)(regularDigitPosition * 10 + 1);
                                hasDatePart = true;
                            }
                            dCount++;
                            break;
                            
                        case ((int)Token.Month): 
                            hasDatePart = true;
                            if (mCount == 0)
                            {
                                regularDigitPosition = (short)(regularDigitPosition * 10 + 2);
                            }
                            mCount++;
                            break;
                            
                        case ((int)Token.MonthMinute): 
                            //check to see if minute immediately follows hour, if 
                            //so then we must be looking at minute
                            if (hCount == 0 && !IsMinuteBeforeSecond(format, index))
                            {
                                hasDatePart = true;
                                if (mCount == 0)
                                {
                                    regularDigitPosition = (short)(regularDigitPosition * 10 + 2);
                                }
                                mCount++;
                            }
                            else
                            {
                                minuteCount++;
                            }
                            break;
                        case ((int)Token.Year): 
                            if (yCount == 0)
                            {
                                regularDigitPosition = (short)(regularDigitPosition * 10 + 3);
                            }
                            yCount++;
                            break;
                        case ((int)Token.HourUpper):

                        case ((int)Token.HourLower):
                            hCount++;
                            break;
                        case ((int)Token.Second):
                            sCount++;
                            break;

                        case ((int)Token.CompTime):
                            AMPMCount++;
                            break;

                        case ((int)Token.OpBracket):
                            index++;
                            tempChar = format[index];
                            if (tempChar.Equals('$'))
                            {
                                int indexOfCurrencySeparator = 0;
                                int indexOfCloseBrace = 0;
                                index++;
                                indexOfCurrencySeparator = format.IndexOf("-",index);
                                if (indexOfCurrencySeparator == -1)
                                {
                                   indexOfCurrencySeparator = int.MaxValue;
                                }

                                indexOfCloseBrace = format.IndexOf("]",index);
                                if (indexOfCloseBrace == -1)
                                {
                                    indexOfCloseBrace = 0;
                                }
                                indexOfCurrencySeparator = Math.Min(indexOfCurrencySeparator,indexOfCloseBrace);
                                if (indexOfCurrencySeparator > 0)
                                {
                                    currencyString = format.Substring(index,indexOfCurrencySeparator - index);
                                }
                                if ((currencyString != null) && (currencyString.Length > 0))
                                {
                                    hasCurrency = true;
                                    if (bMultipleSections)
                                    {
                                        SetNumberFormatElement(NumberMembers.Currency, negativeNumberFormat, ref negDigitPosition);
                                    }
                                    else
                                    {
                                        SetNumberFormatElement(NumberMembers.Currency, positiveNumberFormat, ref posDigitPosition);
                                    }
                                }
                            }

                            ContextFormatAction action = ContextFormatAction.UnSet;
                            int valueX = 0;
                            ParseContextFormat(format.Substring(index, format.Length - index), ref valueX, ref action);
                            switch (action)
                            {
                                case ContextFormatAction.NegRed:
                                    negRed = true;
                                    break;
                                case ContextFormatAction.TimeSpanFormat:
                                    isElapsedTime = true;
                                    break;
                                default:
                                    break;
                            }
                            index = format.IndexOf("]", index);
                            if (index == -1)
                            {
                                index = formatLength;
                            }

                            break;
                        case ((int)Token.Fraction):
                            formatType = FarPoint.Excel.FormatType.Fraction;
                            numFormatAfterDec = 5;
                            break;
                        case ((int)Token.EraYear):
                            EraYearCount++;
                            break;
                        default:
						break;
					}
				}

				if (isElapsedTime)
				{
					formatType = FarPoint.Excel.FormatType.ElapsedTime;
					dfiFormatString = "t";
				}
                else if ((hCount > 0) || (minuteCount > 0) ||
                         (sCount > 0) || (AMPMCount > 0) ||
                         (yCount > 0) || (mCount > 0) ||
                         (dCount > 0) || (EraYearCount > 0))
                {
                    StringBuilder replacedFormat = null;
                    int startPosition = 0;
                    int endPosition = format.Length;
                    dfiCloned = (DateTimeFormatInfo) DateTimeFormatInfo.CurrentInfo.Clone();

                    if (format[0] == '[')
                    {
                        startPosition = format.IndexOf("]") + 1;
                        if (startPosition >= 6)
                        {
                            if (format.IndexOf("11", startPosition - 3, 2) != -1)
                            {
                                dfiCloned = new CultureInfo("ja-JP", true).DateTimeFormat;
                                dfiCloned.Calendar = new JapaneseCalendar();
                                if (format.IndexOf("ggge") != -1)
                                    format = format.Replace("ggge", "gg yy");
                                format = format.Replace("e", string.Empty);
                            }
                            else if (format.IndexOf("09", startPosition - 3, 2) != -1)
                            {
                                dfiCloned = new CultureInfo("en-US", true).DateTimeFormat;
                                dfiCloned.Calendar = new GregorianCalendar();
                            }
                            else if (format.IndexOf("F800", startPosition - 5, 4) != -1)
                            {
                                format = DateTimeFormatInfo.CurrentInfo.LongDatePattern;
                                format = format.Replace("'", "\"");
                                startPosition = 0;
                                endPosition = format.Length;
                            }
                            else if (format.IndexOf("F400", startPosition - 5, 4) != -1)
                            {
                                format = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                                format = format.Replace("'", "\"");
                                startPosition = 0;
                                endPosition = format.Length;
                            }
                        }
                    }
					if (bMultipleSections)
					{
						endPosition = format.IndexOf(";");
					}

					replacedFormat = new StringBuilder(format.Substring(startPosition, endPosition - startPosition));
					
					if (mCount > 0)
					{
						bool hourCommitted = false;
						for(int i = 0; i < replacedFormat.Length; i++)
						{
							if ((replacedFormat[i] == 'h') || (replacedFormat[i] == 'H'))
							{
									hourCommitted = true;
							}                            
                            if (!hourCommitted)
							{
                                if (replacedFormat[i] == 'm' || replacedFormat[i] == 'M')
								{
                                        replacedFormat[i] = 'M'; //a fudge to make sure its clear that this is not minutes
								}
							}
						}
					}
					if ((format.IndexOf("AM/PM") == -1) && (hCount > 0))
					{
						replacedFormat.Replace("h","H");
					}
					replacedFormat = replacedFormat.Replace('0','f');
					
					replacedFormat = replacedFormat.Replace("AM/PM","tt");

					dfiFormatString = replacedFormat.ToString();
				}
				else
				{

                    if (hasCurrency)
                    {
                        formatType = FarPoint.Excel.FormatType.Currency;
                        nfiFormatString = "C";
                        nfiCloned = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                        
                        if ((negativeString != null ) && (negativeString.Length > 0))
                        {
                            nfiCloned.NegativeSign = negativeString;
                        }
                        nfiCloned.CurrencyDecimalDigits = numFormatAfterDec + numFormatOptionalAfterDec;
                        if (cSymbol.Count > 0)
                        {
                            nfiCloned.CurrencySymbol = cSymbol[currencyInPositive].ToString();
                        }

                        if (currencyString == null)
                        {
                            nfiCloned.CurrencySymbol = "$";
                        }
                        else
                        {
                            nfiCloned.CurrencySymbol = currencyString;
                        }
                        if (positiveNumberFormat[0] == NumberMembers.Space)
                        {
                            positiveNumberFormat[0] = positiveNumberFormat[1];
                            positiveNumberFormat[1] = positiveNumberFormat[2];
                            positiveNumberFormat[2] = positiveNumberFormat[3];
                        }

                        if (positiveNumberFormat[0] == NumberMembers.Currency)
                        {
                            if (positiveNumberFormat[1] == NumberMembers.Number)
                            {
                                nfiCloned.CurrencyPositivePattern = 0;
                            }
                            else if ((positiveNumberFormat[1] == NumberMembers.Space) &&
                                     (positiveNumberFormat[2] == NumberMembers.Number))
                            {
                                nfiCloned.CurrencyPositivePattern = 2;
                            }
                        }
                        else if (positiveNumberFormat[0] == NumberMembers.Number)
                        {
                            if (positiveNumberFormat[1] == NumberMembers.Currency)
                            {
                                nfiCloned.CurrencyPositivePattern = 1;
                            }
                            else if ((positiveNumberFormat[1] == NumberMembers.Space) &&
                                     (positiveNumberFormat[2] == NumberMembers.Currency))
                            {
                                nfiCloned.CurrencyPositivePattern = 3;
                            }
                        }

                        if (negativeNumberFormat[0] == NumberMembers.Space)
                        {
                            negativeNumberFormat[0] = negativeNumberFormat[1];
                            negativeNumberFormat[1] = negativeNumberFormat[2];
                            negativeNumberFormat[2] = negativeNumberFormat[3];
                        }
                        switch (negativeNumberFormat[0])
                        {
                            case NumberMembers.Number:
                                switch (negativeNumberFormat[1])
                                {
                                    case NumberMembers.UnSet:
                                        nfiCloned.CurrencyNegativePattern = (hasOpenParen ? (short)0 : (short)1);
                                        break;
                                    case NumberMembers.Currency:
                                        if (negativeNumberFormat[2] == NumberMembers.Negative)
                                        {
                                            nfiCloned.CurrencyNegativePattern = 7;
                                        }
                                        else
                                        {
                                            nfiCloned.CurrencyNegativePattern = (hasOpenParen ? (short)4 : (short)7);
                                        }
                                        break;
                                    case NumberMembers.Negative:
                                        switch (negativeNumberFormat[2])
                                        {
                                            case NumberMembers.Currency:
                                                nfiCloned.CurrencyNegativePattern = 6;
                                                break;
                                            case NumberMembers.Space:
                                                if (negativeNumberFormat[3] == NumberMembers.Currency)
                                                {
                                                    nfiCloned.CurrencyNegativePattern = 13;
                                                }
                                                break;
                                        }
                                        break;
                                    case NumberMembers.Space:
                                        if (negativeNumberFormat[2] == NumberMembers.Currency)
                                        {
                                            if (negativeNumberFormat[3] == NumberMembers.Negative)
                                            {
                                                nfiCloned.CurrencyNegativePattern = 10;
                                            }
                                            else
                                            {
                                                nfiCloned.CurrencyNegativePattern = (hasOpenParen ? (short)15 : (short)10);
                                            }
                                        }
                                        break;
                                }
                                break;
                            case NumberMembers.Currency:
                                switch (negativeNumberFormat[1])
                                {
                                    case NumberMembers.Number:
                                        if (negativeNumberFormat[2] == NumberMembers.Negative)
                                        {
                                            nfiCloned.CurrencyNegativePattern = 3;
                                        }
                                        else
                                        {
                                            nfiCloned.CurrencyNegativePattern = (hasOpenParen ? (short)0 : (short)3);
                                        }
                                        break;
                                    case NumberMembers.Negative:
                                        if (negativeNumberFormat[2] == NumberMembers.Number)
                                        {
                                            nfiCloned.CurrencyNegativePattern = 2;
                                        }
                                        break;
                                    case NumberMembers.Space:
                                        switch (negativeNumberFormat[2])
                                        {
                                            case NumberMembers.Number:
                                                if (negativeNumberFormat[3] == NumberMembers.Negative)
                                                {
                                                    nfiCloned.CurrencyNegativePattern = 11;
                                                }
                                                else
                                                {
                                                    nfiCloned.CurrencyNegativePattern = (hasOpenParen ? (short)14 : (short)11);
                                                }
                                                break;
                                            case NumberMembers.Negative:
                                                if (negativeNumberFormat[3] == NumberMembers.Number)
                                                {
                                                    nfiCloned.CurrencyNegativePattern = 12;
                                                }
                                                break;
                                        }
                                        break;
                                }
                                break;
                            case NumberMembers.Negative:
                                switch (negativeNumberFormat[1])
                                {
                                    case NumberMembers.Number:
                                        switch (negativeNumberFormat[2])
                                        {
                                            case NumberMembers.Currency:
                                                nfiCloned.CurrencyNegativePattern = 5;
                                                break;
                                            case NumberMembers.Space:
                                                if (negativeNumberFormat[3] == NumberMembers.Currency)
                                                {
                                                    nfiCloned.CurrencyNegativePattern = 8;
                                                }
                                                break;
                                        }
                                        break;
                                    case NumberMembers.Currency:
                                        switch (negativeNumberFormat[2])
                                        {
                                            case NumberMembers.Number:
                                                nfiCloned.CurrencyNegativePattern = 1;
                                                break;
                                            case NumberMembers.Space:
                                                if (negativeNumberFormat[3] == NumberMembers.Number)
                                                {
                                                    nfiCloned.CurrencyNegativePattern = 9;
                                                }
                                                break;
                                        }
                                        break;
                                }
                                break;
                            default:
						switch (nfiCloned.CurrencyPositivePattern)
						{
							case 0:
                                        nfiCloned.CurrencyNegativePattern = 1;
								break;
							case 1:
                                        nfiCloned.CurrencyNegativePattern = 5;
								break;
							case 2:
                                        nfiCloned.CurrencyNegativePattern = 9;
								break;
							case 3:
                                        nfiCloned.CurrencyNegativePattern = 8;
								break;
							default:
								break;
						}
                                break;
                        }

                        if (!hasComma)
                        {
                            int[] a = new int[1];
                            a[0] = 0;
                            nfiCloned.CurrencyGroupSizes = a;
                        }
                    }
                    else if (hasPercent)
                    {
                        formatType = FarPoint.Excel.FormatType.Percent;
                        nfiFormatString = "P";
                        nfiCloned = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                        if ((negativeString != null) && (negativeString.Length > 0))
                        {
                            nfiCloned.NegativeSign = negativeString;
                        }
                        nfiCloned.PercentDecimalDigits = numFormatAfterDec + numFormatOptionalAfterDec;
                        
                        if (positiveNumberFormat[0] == NumberMembers.Percent)
                        {
                            nfiCloned.PercentPositivePattern = 2;
                        }
                        else if (positiveNumberFormat[1] == NumberMembers.Space)
                        {
                            nfiCloned.PercentPositivePattern = 0;
                        }
                        else
                        {
                            nfiCloned.PercentPositivePattern = 1;
                        }

                        if (negativeNumberFormat[0] == NumberMembers.UnSet)
                        {
                            nfiCloned.PercentNegativePattern = nfiCloned.PercentPositivePattern;
                        }
                        else
                        {
                            int idx;

                            if (negativeNumberFormat[0] == NumberMembers.Negative)
                            {
                                idx = 1;
                            }
                            else
                            {
                                idx = 0;
                            }

                            if (negativeNumberFormat[idx] == NumberMembers.Percent)
                            {
                                nfiCloned.PercentNegativePattern = 2;
                            }
                            else if (negativeNumberFormat[idx + 1] == NumberMembers.Space)
                            {
                                nfiCloned.PercentNegativePattern = 0;
                            }
                            else
                            {
                                nfiCloned.PercentNegativePattern = 1;
                            }
                        }
                    }
                    else if ((numFormatAfterDec > 0) || (numFormatOptionalAfterDec > 0) || hasDecimal)
                    {
                        formatType = FarPoint.Excel.FormatType.Float;
                        nfiFormatString = "N";
                        nfiCloned = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                        if ((negativeString != null) && (negativeString.Length > 0))
                        {
                            nfiCloned.NegativeSign = negativeString;
                        }
                        nfiCloned.NumberDecimalDigits = numFormatAfterDec + numFormatOptionalAfterDec;

                        if (negativeNumberFormat[0] == NumberMembers.Space)
                        {
                            negativeNumberFormat[0] = negativeNumberFormat[1];
                            negativeNumberFormat[1] = negativeNumberFormat[2];
                            negativeNumberFormat[2] = negativeNumberFormat[3];
                        }
                        if (hasOpenParen)
                        {
                            nfiCloned.NumberNegativePattern = 0;
                        }
                        else if (negativeNumberFormat[0] == NumberMembers.Negative)
                        {
                            if (negativeNumberFormat[1] == NumberMembers.Number)
                            {
                                nfiCloned.NumberNegativePattern = 1;
                            }
                            else if ((negativeNumberFormat[1] == NumberMembers.Space) &&
                                     (negativeNumberFormat[2] == NumberMembers.Number))
                            {
                                nfiCloned.NumberNegativePattern = 2;
                            }
                        }
                        else if (negativeNumberFormat[0] == NumberMembers.Number)
                        {
                            if (negativeNumberFormat[1] == NumberMembers.Negative)
                            {
                                nfiCloned.NumberNegativePattern = 3;
                            }
                            else if ((negativeNumberFormat[1] == NumberMembers.Space) &&
                                     (negativeNumberFormat[2] == NumberMembers.Negative))
                            {
                                nfiCloned.NumberNegativePattern = 4;
                            }
                        }
                        if (!hasComma)
                        {
                            int[] a = new int[1];
                            a[0] = 0;
                            nfiCloned.NumberGroupSizes = a;
                        }
                    }
                    else if ((numFormatBeforeDec > 0) || (numFormatOptionalBeforeDec > 0))
                    {
                        formatType = FarPoint.Excel.FormatType.Number;
                        nfiFormatString = "N";
                        nfiCloned = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

                        if ((negativeString != null) && (negativeString.Length > 0))
                        {
                            nfiCloned.NegativeSign = negativeString;
                        }
                        nfiCloned.NumberDecimalDigits = 0;

                        if (hasOpenParen)
                        {
                            nfiCloned.NumberNegativePattern = 0;
                        }
                        else
                        {
                            if (negativeNumberFormat[0] == NumberMembers.Space)
                            {
                                negativeNumberFormat[0] = negativeNumberFormat[1];
                                negativeNumberFormat[1] = negativeNumberFormat[2];
                                negativeNumberFormat[2] = negativeNumberFormat[3];
                            }
                            if (negativeNumberFormat[0] == NumberMembers.Negative)
                            {
                                if (negativeNumberFormat[1] == NumberMembers.Number)
                                {
                                    nfiCloned.NumberNegativePattern = 1;
                                }
                                else if ((negativeNumberFormat[1] == NumberMembers.Space) &&
                                         (negativeNumberFormat[2] == NumberMembers.Number))
                                {
                                    nfiCloned.NumberNegativePattern = 2;
                                }
                            }
                            else if (negativeNumberFormat[0] == NumberMembers.Number)
                            {
                                if (negativeNumberFormat[1] == NumberMembers.Negative)
                                {
                                    nfiCloned.NumberNegativePattern = 3;
                                }
                                else if ((negativeNumberFormat[1] == NumberMembers.Space) &&
                                         (negativeNumberFormat[2] == NumberMembers.Negative))
                                {
                                    nfiCloned.NumberNegativePattern = 4;
                                }
                            }
                        }
                        if (!hasComma)
                        {
                            int[] a = new int[1];
                            a[0] = 0;
                            nfiCloned.NumberGroupSizes = a;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FarPoint.Excel.ExcelException ee = new FarPoint.Excel.ExcelException("Excel Format Parse Exception", e);
                throw ee;
            }

            // PassValues to the Spread.
            h.SetFormatType(formatType, o);

			if (nfiCloned != null)
            {
				h.SetFormatInfo(nfiFormatString, nfiCloned, o, negRed);
			}
			else if (dfiCloned != null)
			{
				h.SetFormatInfo(dfiFormatString, dfiCloned , o);
			}	
			else
			{
                h.SetFormatInfo(dfiFormatString, o, hasDatePart);
			}
		}
	}
}
