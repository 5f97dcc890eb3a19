/*
 * Turns a display mask string into a MaskFormatter3 for a given MaskType. Parse first resets the
 * shared parse state. It then feeds the mask through ParseChar one token at a time and hands the
 * result to BuildMask, which turns each field into an input code and creates the formatter.
 * ParseChar builds two parallel records: FieldOrder and FieldCounts list the fields (date parts,
 * digit runs, separators, symbols) with their lengths, while LiteralBuilder and the three Segment
 * lists hold the literal text and which field each literal run follows. Date letters are fields
 * only for non-numeric mask types, and digit, '$' and '%' characters only for numeric ones;
 * everything else becomes literal.
 */
using System;
using System.Collections;
using System.Text;

using FarPoint.Win.SuperEdit;

/// <summary>
/// The protected lists and counts below are filled during one Parse call and released at its end,
/// so one instance cannot serve two parses at the same time.
/// </summary>
internal class MaskParser2 : MaskParserBase
{
	public MaskParser2()
	{
	}
#region Mask parse

	/// <summary>
	/// Backslash makes the following character literal. ParseChar also stores it in preChar after
	/// any literal character, so it doubles as the marker that the previous character was literal
	/// text.
	/// </summary>
	protected new const char EscapeChar = '\\';
    /// <summary>
    /// Field type codes: each one indexes FieldCounts and is the value FieldOrder stores. NoField
    /// means the character is literal.
    /// </summary>
    protected const int NoField = -1;
    protected const int YearField = 0;
    protected const int ShortYearField = 1;
    protected const int LongYearField = 2;
    protected const int MonthField = 3;
    protected const int ShortMonthField = 4;
    protected const int Hour12Field = 5;
    protected const int Hour24Field = 6;
    protected const int MinuteField = 7;
    protected const int SecondField = 8;
    protected const int AmPmField = 9;
    protected const int IntegerDigit = 10;
    protected const int WholeNumberField = 11;
    protected const int ZeroDigit = 12;
    protected const int OptionalDigit = 13;
    protected const int ThousandsSeparator = 14;
    protected const int DecimalPoint = 15;
    protected const int DateSeparator = 16;
    protected const int TimeSeparator = 17;
    protected const int CurrencySymbol = 18;
    protected const int PercentSymbol = 19;
    /// <summary>
    /// Size of FieldCounts, one slot per field type code above.
    /// </summary>
    protected const int FieldTypeCount = 20;

    /// <summary>
    /// Input codes handed to MaskFormatter3 in its types array. Several are bases to which
    /// ToInputType adds the run length minus one, so two 'M' characters give InputMonth + 1 = 4.
    /// </summary>
    private const int InputYearTwoDigits = 1;
    private const int InputYearFourDigits = 2;
    private const int InputMonth = 3;
    private const int InputDay = 7;
    private const int InputEra = 11;
    private const int InputEraYear = 13;
    private const int InputHour12 = 14;
    private const int InputHour24 = 16;
    private const int InputMinute = 18;
    private const int InputSecond = 20;
    private const int InputAmPm = 22;
    private const int InputInteger = 24;
    private const int InputFloat = 26;
    private const int InputDigit = 28;
    private const int InputYearOneDigit = 30;
    private const int InputComma = 40;
    private const int InputDecimal = 42;
    private const int InputDateSeparator = 43;
    private const int InputTimeSeparator = 44;
    private const int InputMoney = 45;
    private const int InputPercent = 46;

    /// <summary>
    /// Upper bounds ToInputType enforces: the IntegerDigit run, the whole-number or fraction run
    /// for most numeric masks, and the same runs for Decimal and Currency masks.
    /// </summary>
    private const int MaxIntegerLength = 10;
    private const int MaxFloatLength = 16;
    private const int MaxDecimalLength = 29;

    /* ---------------------
          Member
     * ---------------------*/
    protected MaskType TargetMaskType;
    /// <summary>
    /// Field type codes in the order each field first appears; a position in this list is the field
    /// id used by FindSegment, TryGetField and BuildMask.
    /// </summary>
    protected ArrayList FieldOrder = new ArrayList();
    /// <summary>
    /// All literal characters of the mask concatenated, with escape backslashes removed.
    /// </summary>
    protected StringBuilder LiteralBuilder = new StringBuilder();
    /// <summary>
    /// These three lists run in parallel, one entry per literal run: its start in LiteralBuilder,
    /// its length, and the FieldOrder index of the field it follows, or -1 when it precedes every
    /// field.
    /// </summary>
    protected ArrayList SegmentStarts = new ArrayList();
    protected ArrayList SegmentCounts = new ArrayList();
    protected ArrayList SegmentFieldIndexes = new ArrayList();
    /// <summary>
    /// Set from the last integer-part digit character, true for '0' and false for '9'; BuildMask
    /// copies it to AllowBlankInput for numeric masks.
    /// </summary>
    protected bool IsZeroPadded = true;

    /// <summary>
    /// Current run length of each field type, indexed by the codes above. Separators are reset to 0
    /// before each use so they can repeat.
    /// </summary>
    protected int[] FieldCounts;

    /* ---------------------
          Method
     * ---------------------*/
    public override MaskFormatterBase Parse(string display, MaskType kind)
    {
        int count;
        // preChar and preType carry the previous character's effective value and field type across
        // ParseChar calls, which is how runs of the same field are detected.
        char preChar = '\0';
        bool succeed = true;
        MaskFormatter3 rs;

        int preType = -1;

        // clear info
        Offset = -1;
        // The counts, field order and literal lists are recreated here so that a previous parse
        // leaves nothing in them.
        this.TargetMaskType = MaskType.None;

        FieldCounts = new int[FieldTypeCount];

        FieldOrder = new ArrayList();
        LiteralBuilder = new StringBuilder();
        SegmentStarts = new ArrayList();
        SegmentCounts = new ArrayList();
        SegmentFieldIndexes = new ArrayList();

        // None and PicMask are not handled by this parser, and a null or empty mask is rejected
        // before any state is filled.
        if (kind == MaskType.None || kind == MaskType.PicMask || display == null || display.Length == 0)
        {
            throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidOrNullMask"));
        }

        this.TargetMaskType = kind;

        count = 0;
        int length = display.Length;
        // ParseChar advances count itself, by one, or by two for an escape pair.
        while (count < length && succeed)
        {
            succeed = ParseChar(display, length, ref count, ref preChar, ref preType);
        }
        if (!succeed)
        {
            return null;
        }
        // BuildMask reads the state filled above, so it must run before the release below.
        rs = BuildMask();

        // 释放使用的资源
        this.FieldCounts = null;
        // Once these are null, the accessors that read FieldOrder or FieldCounts have nothing to
        // read until the next Parse.
        FieldOrder = null;
        this.LiteralBuilder = null;
        this.SegmentStarts = null;
        SegmentCounts = null;
        this.SegmentFieldIndexes = null;

        return rs;
    }
    /// <summary>
    /// Consumes one mask character, or two for an escape pair, and either counts it into a field
    /// run (curType) or appends it to the literal text (c). At most one of the two ends up set.
    /// </summary>
    protected bool ParseChar(string source, int len, ref int start, ref char preChar, ref int preType)
    {
        int curType = NoField;
        char c = '\0';
        char curChar = source[start];
        char orgChar = curChar;

        // needReturn makes ParseChar drop the character entirely; unlimit false keeps a new run
        // out of FieldOrder.
        bool needReturn = false;
        bool unlimit = true;

        switch (curChar)
        {
            case EscapeChar:   // '\\'
                {
                    // A backslash at the very end has nothing to escape, so it is kept as a
                    // literal backslash.
                    if (start + 1 == len)
                    {
                        c = curChar;
                    }
                    else
                    {
                        c = source[start + 1];
                        start++;
                    }
                }
                break;

            // Date and time letters are fields only for non-numeric masks; in a numeric mask they
            // become literal text.
            case 'y':
                {
                    if (!IsNumericMask())
                    {
                        curType = YearField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            // 'M' is recorded as ShortYearField; ToInputType maps its lengths 1 to 4 onto
            // InputMonth through InputMonth + 3.
            case 'M':
                {
                    if (!IsNumericMask())
                    {
                        curType = ShortYearField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 'd':
                {
                    if (!IsNumericMask())
                    {
                        {
                            // A new 'd' run counts as LongYearField unless that type is already in
                            // use, in which case it becomes MonthField. So 'dd/dd' gives two
                            // separate fields rather than a duplicate error.
                            if (preChar != 'd')
                            {
                                curType = (FieldCounts[LongYearField] < 1) ? LongYearField : MonthField;
                            }
                            else
                            {
                                // Inside a run, the first two characters stay LongYearField; the
                                // third moves the count to MonthField and relabels the last
                                // FieldOrder entry. So 'dd' ends as LongYearField of length 2, and
                                // 'ddd' as MonthField of length 3.
                                if (FieldCounts[MonthField] == 0)
                                {
                                    if (FieldCounts[LongYearField] < 2)
                                    {
                                        curType = LongYearField;
                                    }
                                    else
                                    {
                                        FieldCounts[MonthField] = FieldCounts[LongYearField];
                                        FieldCounts[LongYearField] = 0;
                                        curType = MonthField;
                                        FieldOrder[FieldOrder.Count - 1] = MonthField;
                                    }
                                }
                                else
                                {
                                    // A run that is already MonthField keeps that type, up to
                                    // MonthField's limit of 4.
                                    curType = preType;
                                }
                            }
                        }
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            // 'g' is recorded as ShortMonthField; ToInputType accepts lengths 1, 2 or 4.
            case 'g':
                {
                    if (!IsNumericMask())
                    {
                        curType = ShortMonthField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 'H':
                {
                    if (!IsNumericMask())
                    {
                        curType = Hour24Field;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 'h':
                {
                    if (!IsNumericMask())
                    {
                        curType = Hour12Field;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 'm':
                {
                    if (!IsNumericMask())
                    {
                        curType = MinuteField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 's':
                {
                    if (!IsNumericMask())
                    {
                        curType = SecondField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case 't':
                {
                    if (!IsNumericMask())
                    {
                        curType = AmPmField;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;
            // ClassifyDigit rewrites curChar to 'w' or 'i' for integer-part digits. Because of
            // that, a mix such as '909' still continues one run: preChar matches curChar on every
            // step.
            case '0':
            case '9':
                {
                    if (IsNumericMask())
                    {
                        curType = ClassifyDigit(preChar, ref curChar);
                        // A '0' that follows '9' characters in the fraction folds the optional
                        // count into the zero count. Setting preChar to '0' then lets the run
                        // check below accept this character. '.90' ends with ZeroDigit length 2.
                        if (curType == ZeroDigit)
                        {
                            if (FieldCounts[OptionalDigit] > 0)
                            {
                                FlushDigitCount();
                                preChar = curChar;
                            }
                        }
                        else if (curType == OptionalDigit)
                        {
                            // A '9' after '0' characters is counted but not added to FieldOrder,
                            // so the fraction stays one field: for '.09' BuildMask sees ZeroDigit
                            // with one zero and one optional digit.
                            if (FieldCounts[ZeroDigit] > 0)
                            {
                                unlimit = false;
                            }
                        }
                        else
                        {
                            // Only integer-part digits reach here, and the last one decides
                            // IsZeroPadded.
                            IsZeroPadded = (orgChar == '0');
                        }

                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case ',':
                {
                    // ParseComma decides between a thousands separator, a literal comma, and
                    // dropping the character (needReturn).
                    curType = ParseComma(preChar, ref curChar, out needReturn);
                    if (curType == NoField && !needReturn)
                    {
                        c = curChar;
                    }
                }
                break;

            case '.':
                {
                    // '.' is a decimal point only straight after a whole-number digit (preChar
                    // 'w'). After an 'i' integer digit or anywhere else it is literal.
                    if (preChar == 'w')
                    {
                        curType = DecimalPoint;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case '/':
                {
                    if (!IsNumericMask())
                    {
                        curType = DateSeparator;
                        // Resetting the count makes each separator a new FieldOrder entry of
                        // length 1 instead of a continuation or duplicate.
                        FieldCounts[curType] = 0;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case ':':
                {
                    if (!IsNumericMask())
                    {
                        curType = TimeSeparator;
                        FieldCounts[curType] = 0;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case '$':
                {
                    // '$' and '%' are symbols only in numeric masks.
                    if (IsNumericMask())
                    {
                        curType = CurrencySymbol;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            case '%':
                {
                    if (IsNumericMask())
                    {
                        curType = PercentSymbol;
                    }
                    else
                    {
                        c = curChar;
                    }
                }
                break;

            default:
                {
                    c = curChar;
                }
                break;

        }
        // A dropped character leaves preChar and preType untouched, so the next character is
        // judged against what came before it.
        if (needReturn)
        {
            start++;
            return true;
        }

        if (curType != NoField)
        {
            int preCount = FieldCounts[curType];

            // A type that already has a count is allowed only as a direct continuation of its own
            // run. In 'hh:mm:hh' the second 'h' run follows ':' and throws DuplicatedChar.
            if (preCount > 0)
            {
                if (preChar != curChar)
                {
                    throw new ArgumentException(string.Format(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.DuplicatedChar"), curChar));
                }

                // GetMaxFieldLength caps the run while parsing; ToInputType later checks the exact
                // lengths allowed.
                if (preCount == GetMaxFieldLength(curType))
                {
                    throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.TooManyFormat"));
                }
                FieldCounts[curType]++;

            }
            else
            {
                FieldCounts[curType] = 1;

                // A new run is listed in FieldOrder unless it is an optional-digit run following
                // zero digits.
                if (unlimit)
                {
                    FieldOrder.Add(curType);
                }
            }
        }
        else if (c != '\0')
        {
            // preChar equal to EscapeChar means the previous character was literal, so this one
            // extends the current literal run.
            if (preChar == EscapeChar)
            {
                if (SegmentStarts.Count == 0)
                {
                    throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.ZeroCount"));
                }
                else
                {
                    SegmentCounts[SegmentCounts.Count - 1] = (int)SegmentCounts[SegmentCounts.Count - 1] + 1;
                }
            }
            else
            {
                // At most 21 literal runs are allowed; the 22nd throws.
                if (SegmentStarts.Count == 21)
                {
                    throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.TooManySegment"));
                }
                // A new run records its start in LiteralBuilder and the index of the last field
                // added so far, or -1 before any field.
                SegmentStarts.Add(LiteralBuilder.Length);
                SegmentCounts.Add(1);
                SegmentFieldIndexes.Add(FieldOrder.Count - 1);
            }
            LiteralBuilder.Append(c);
        }
        // After a literal, preChar becomes the EscapeChar marker. After a field it is the possibly
        // rewritten field character, which the next call compares to detect run continuation.
        preChar = (c != '\0') ? EscapeChar : curChar;
        preType = curType;
        start++;
        return true;
    }

    /// <summary>
    /// Folds a pending optional-digit count into the zero-digit count. If the fraction began with
    /// '9' (no zeros yet), the last FieldOrder entry, which is that run's own OptionalDigit entry,
    /// is relabeled ZeroDigit.
    /// </summary>
    protected void FlushDigitCount()
    {
        if (FieldCounts[OptionalDigit] > 0)
        {
            if (FieldCounts[ZeroDigit] == 0)
            {
                FieldOrder[FieldOrder.Count - 1] = ZeroDigit;
            }
            FieldCounts[ZeroDigit] += FieldCounts[OptionalDigit];
            FieldCounts[OptionalDigit] = 0;
        }
    }
    /// <summary>
    /// After '.', '9' or '0' a digit belongs to the fraction: '0' gives ZeroDigit, '9' gives
    /// OptionalDigit. After anything else, including the 'w' or 'i' left by an earlier integer-part
    /// digit, it belongs to the integer part. That means WholeNumberField for Float, Double,
    /// Decimal, Percent and Currency masks, and IntegerDigit otherwise.
    /// </summary>
    protected int ClassifyDigit(char preChar, ref char c)
    {
        switch (preChar)
        {
            case '.':
            case '9':
            case '0':
                {
                    if (c == '0')
                    {
                        return ZeroDigit;
                    }
                    else
                    {
                        return OptionalDigit;
                    }
                }
            default:
                {
                    if (this.TargetMaskType == MaskType.Float || this.TargetMaskType == MaskType.Double ||
                        this.TargetMaskType == MaskType.Decimal || this.TargetMaskType == MaskType.Percent ||
                        this.TargetMaskType == MaskType.Currency )
                    {
                        c = 'w';
                        return WholeNumberField;
                    }
                    else
                    {
                        c = 'i';
                        return IntegerDigit;
                    }
                }
        }
	}

    /// <summary>
    /// Outside numeric masks a comma is literal (-1 with needReturn false). In numeric masks only
    /// one comma can become a ThousandsSeparator. Later commas, and a comma that follows integer
    /// digits without being directly after one, set needReturn so ParseChar drops them.
    /// </summary>
    protected int ParseComma(char preChar, ref char c, out bool needReturn)
    {
        needReturn = false;
        if (!IsNumericMask())
        {
            // ,
            return -1;
        }
        if (FieldCounts[ThousandsSeparator] != 0)
        {
            needReturn = true;
            return -1;
        }

        // A comma before any integer digit, or right after one, is the separator. In the second
        // case c becomes that 'w' or 'i', so the digits on both sides form one run: '9,999' in a
        // Float mask gives a WholeNumberField of length 4.
        if ((FieldCounts[WholeNumberField] == 0 && FieldCounts[IntegerDigit] == 0) || (preChar == 'w' || preChar == 'i'))
        {
            if (preChar == 'w' || preChar == 'i')
            {
                c = preChar;
            }
            return ThousandsSeparator;
        }
        needReturn = true;
		return -1;
	}

    /// <summary>
    /// Longest run ParseChar accepts for each field type.
    /// </summary>
    private int GetMaxFieldLength(int type)
    {
        if (type < 0 || type >= FieldTypeCount)
        {
            return 0;
        }

        switch (type)
        {
            case YearField:
                {
                    return 4;
                }
            case ShortYearField:
                {
                    return 4;
                }
            case LongYearField:
                {
                    return 2;
                }
            case MonthField:
                {
                    return 4;
                }
            case ShortMonthField:
                {
                    return 4;
                }
            case Hour12Field:
                {
                    return 2;
                }
            case Hour24Field:
                {
                    return 2;
                }
            case MinuteField:
                {
                    return 2;
                }
            case SecondField:
                {
                    return 2;
                }
            case AmPmField:
                {
                    return 2;
                }
            // Returns the value of the WholeNumberField constant, 11. A run of 11 passes here, but
            // ToInputType then rejects it because MaxIntegerLength is 10.
            case IntegerDigit:
                {
                    return WholeNumberField;
                }
            case WholeNumberField:
                {
                    // 19 * 1 + 9 + 1 is 29, matching MaxDecimalLength; 15 + 1 is 16, matching
                    // MaxFloatLength.
                    if (IsDecimalOrCurrency())
                    {
                        return 19 * 1 + 9 + 1;
                    }
                    else
                    {
                        return 15 + 1;
                    }
                }
            case ZeroDigit:
            case OptionalDigit:
                {
                    if (IsDecimalOrCurrency())
                    {
                        return 19 * 1 + 9 + 1;
                    }
                    else
                    {
                        return 15 + 1;
                    }
                }
            case DecimalPoint:
                {
                    return 1;
                }
            case ThousandsSeparator:
            case DateSeparator:
            case TimeSeparator:
            case CurrencySymbol:
            case PercentSymbol:
                {
                    return 1;
                }
            default:
                {
                    throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.KnownFieldType"));
                }
        }
    }

    /// <summary>
    /// Finds the literal run that follows FieldOrder entry index, returning false with start and
    /// len 0 when no literal sits there. With startFlag the index is shifted down by one to give
    /// the run before field id. For id 0 that is index -1, the literal text that leads the mask.
    /// </summary>
    protected bool FindSegment(int id, bool startFlag, out int start, out int len)
    {
        int index = id;
        if (startFlag)
        {
            index--;
        }
        start = 0;
        len = 0;

        if (index >= FieldOrder.Count)
        {
            throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.KnownFieldType"));
        }

        int i = 0;
        int j = -1;
        // Linear search that stops at the first run recorded with this field index.
        while (i < SegmentFieldIndexes.Count && j == -1)
        {
            if ((int)SegmentFieldIndexes[i] == index)
            {
                j = i;
            }
            else
            {
                i++;
            }
        }

        if (j == -1)
        {
            return false;
        }

        start = (int)SegmentStarts[j];
        len = (int)SegmentCounts[j];

        return true;
    }

    /// <summary>
    /// Literal run in front of field id.
    /// </summary>
    public bool GetPreviousSegment(int id, out int start, out int len)
    {
        return FindSegment(id, true, out start, out len);
    }
    /// <summary>
    /// Literal run after field fieldId.
    /// </summary>
    public bool GetSegment(int fieldId, out int start, out int len)
    {
        return FindSegment(fieldId, false, out start, out len);
    }

    /// <summary>
    /// Reports the current run length of a field type; returns false for an unknown type or one
    /// absent from the mask.
    /// </summary>
    public bool TryGetCharCount(int id, out int len)
    {
        len = 0;
        if (id < 0 || id >= FieldTypeCount)
        {
            return false;
        }

        int fieldLen = FieldCounts[id];
        if (fieldLen > 0)
        {
            len = fieldLen;
        }
        return (fieldLen > 0);
    }

    /// <summary>
    /// 子域的个数
    /// </summary>
    /// <returns></returns>
    public int GetFieldCount()
    {
        return FieldOrder.Count;
    }

    /// <summary>
    /// Maps a field id to its type code and run length, returning false when the id is past the end
    /// of FieldOrder. For fraction types the length covers only its own digit kind; BuildMask adds
    /// the other.
    /// </summary>
    private bool TryGetField(int index, out int type, out int len)
    {
        int t;
        int l;
        type = -1;
        int tx = -1;
        len = 0;

        if (index < FieldOrder.Count)
        {
            tx = (int)FieldOrder[index];
        }

        if (tx < 0)
        {
            return false;
        }

        l = FieldCounts[tx];

        type = t = tx;
        len = l;

        return true;
    }

    /// <summary>
    /// Converts the parse state into a MaskFormatter3. It collects the literal text around each
    /// field and maps each field to an input code. Then it merges away the thousands separator,
    /// validates numeric neighbours, and sets formatter options from the digit counts and symbols
    /// found.
    /// </summary>
    protected MaskFormatter3 BuildMask()
    {
        int i;
        int count;
        int type;
        int typeLen;
        bool errorOccur = false;

        int _type;
        int _len;

        ArrayList types = new ArrayList();
        ArrayList typeStarts = new ArrayList();
        ArrayList typeLens = new ArrayList();

        MaskFormatter3 rs = null;

        bool haveComma = false;
        bool haveMoney = false;
        bool havePercent = false;

        int integerDigits = 0;
        int decimalDigits = 0;
        int fractionDigits = 0;
        int fixedWidth = 0;

        // typeStarts and typeLens get one entry per field for the literal before it, plus a final
        // entry for the literal after the last field, so count + 1 in all; _type holds a start
        // offset here.
        count = FieldOrder.Count;
        for (i = 0; i < count; i++)
        {
            GetPreviousSegment(i, out _type, out _len);
            typeStarts.Add(_type);
            typeLens.Add(_len);
        }
        // With an empty FieldOrder, count - 1 is -1, so this looks up the leading literal.
        GetSegment(count - 1, out _type, out _len);
        typeStarts.Add(_type);
        typeLens.Add(_len);

        int comaIndex = -1;

        for (i = 0; i < count; i++)
        {
            if (!TryGetField(i, out type, out typeLen))
            {
                errorOccur = true;
                break;
            }
            // Fraction length is the zero-digit count plus the optional-digit count, and
            // fixedWidth keeps the zero part. '.099' gives typeLen 3 and fixedWidth 1.
            if (type == ZeroDigit || type == OptionalDigit)
            {
                fixedWidth = FieldCounts[ZeroDigit];
                typeLen = fixedWidth + FieldCounts[OptionalDigit];
            }
            int ss = ToInputType(type, typeLen);
            if (ss == 0)
            {
                throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidFieldSpecified"));
            }

            // The comma field adds nothing to types; only its position is kept so the literal
            // lists can be merged below.
            if (ss == InputComma)
            {
                haveComma = true;
                comaIndex = i;
            }
            else
            {
                types.Add(ss);
            }

            switch (ss)
            {
                case InputInteger:
                    {
                        integerDigits = typeLen;
                        continue;
                    }
                case InputFloat:
                    {
                        decimalDigits = typeLen;
                        continue;
                    }
                case InputDigit:
                    {
                        fractionDigits = typeLen;
                        // The literal gap before the fraction field is given length 0 unless the
                        // fraction is the first field.
                        if (i > 0)
                        {
                            typeLens[i] = 0;
                        }
                        continue;
                    }
                case InputMoney:
                    {
                        haveMoney = true;
                        continue;
                    }
                case InputPercent:
                    {
                        havePercent = true;
                        break;
                    }
                default:
                    continue;
            }
        }
        if (errorOccur)
        {
            return null;
        }
        // types lacks the comma, so the literal gaps before and after it merge into one. The extra
        // entry is removed, keeping typeStarts and typeLens at types.Count + 1; the two gaps are
        // adjacent in LiteralBuilder. In an Integer mask 'x,y9', starts [0,1,0] and lens [1,1,0]
        // become [0,0] and [2,0].
        if (comaIndex != -1)
        {
            if ((int)typeLens[comaIndex + 1] > 0)
            {
                // If the gap before the comma was empty, the merged run starts where the gap after
                // it starts.
                bool moveStart = ((int)typeLens[comaIndex] == 0);
                typeLens[comaIndex] = (int)typeLens[comaIndex] + (int)typeLens[comaIndex + 1];
                if (moveStart)
                {
                    typeStarts[comaIndex] = typeStarts[comaIndex + 1];
                }
            }
            typeStarts.RemoveAt(comaIndex + 1);
            typeLens.RemoveAt(comaIndex + 1);
        }

        string display = LiteralBuilder.ToString();

        // Runs before the formatter is built, so a bad layout throws instead of producing a
        // formatter.
        ValidateNumericFields(types, typeStarts, typeLens, display);

        // Arrays: literal starts, literal lengths, input codes, and the literal text they index
        // into.
        rs = new MaskFormatter3(TargetMaskType, (int[])typeStarts.ToArray(typeof(int)), (int[])typeLens.ToArray(typeof(int)), (int[])types.ToArray(typeof(int)), display);

        if (haveComma)
        {
            rs.GroupingEnabled = true;
        }
        // Each option is set only when its value was found, leaving the formatter's own value
        // otherwise.
        if (integerDigits > 0)
        {
            rs.IntegerDigits = integerDigits;
        }
        if (decimalDigits > 0)
        {
            rs.DecimalDigits = decimalDigits;
        }
        if (fractionDigits > 0)
        {
            rs.MinFractionWidth = fractionDigits;
        }
        if (fixedWidth > 0)
        {
            rs.MaxFractionWidth = fixedWidth;
        }
        if (haveMoney)
        {
            rs.ShowCurrencySymbol = true;
        }
        if (havePercent)
        {
            rs.UsePositiveSign = true;
        }
        // IsZeroPadded decides AllowBlankInput for numeric masks only.
        if (TargetMaskType == MaskType.Integer || TargetMaskType == MaskType.Float || TargetMaskType == MaskType.Double ||
            TargetMaskType == MaskType.Decimal || TargetMaskType == MaskType.Currency || TargetMaskType == MaskType.Percent)
        {
            rs.AllowBlankInput = IsZeroPadded;
        }

        // For date masks with at least two codes, AutoCompleteDate is turned on when no code is
        // InputDay or InputDay + 1, which come from one- or two-character 'd' runs. 'yyyy/MM'
        // qualifies; 'yyyy/MM/dd' does not.
        if (TargetMaskType == MaskType.Date || TargetMaskType == MaskType.DateTime ||
            TargetMaskType == MaskType.SimpleDate || TargetMaskType == MaskType.SimpleDateTime)
        {
            if (types.Count >= 2)
            {
                bool haveDay = false;
                foreach (int item in types)
                {
                    if (item == InputDay || item == InputDay + 1)
                    {
                        haveDay = true;
                        break;
                    }
                }
                if (!haveDay)
                {
                    rs.AutoCompleteDate = true;
                }
            }
        }
        return rs;
    }

    /// <summary>
    /// Rejects a token accepted by MaskFormatter3.IsPaddedToken when the literal after it starts
    /// with a digit. It also rejects such a token when no literal follows it and the next token is
    /// accepted by MaskFormatter3.IsFieldToken. typeLens[i + 1] is that following literal; it
    /// exists because the lists hold one more entry than types.
    /// </summary>
    protected void ValidateNumericFields(ArrayList types, ArrayList typeStarts, ArrayList typeLens, string display)
    {
        int item;
        int itemLen;
        int typeCount = types.Count;
        int i = 0;

        for (; i < typeCount; i++)
        {
            item = (int)types[i];
            if (MaskFormatter3.IsPaddedToken(item))
            {
                itemLen = (int)typeLens[i + 1];
                if (itemLen > 0)
                {
                    // 后面有年月日或时分秒
                    // 此时需检查本定义和后一个定义之间有没有分割符
                    if (char.IsDigit(display[(int)typeStarts[i + 1]]))
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.NumericFieldFollowedByDigit"));
                    }
                }
                else
                {
                    // 后面是数值类型
                    // 此时需检查本定义和后一个定义之间有没有分割符
                    if (i + 1 < typeCount)
                    {
                        if (MaskFormatter3.IsFieldToken((int)types[i + 1]))
                        {
                            throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.NumericFieldFollowedByNumericField"));
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Maps a field type and its run length to an input code, throwing when that length is not
    /// allowed. For length-based codes the result is base + length - 1.
    /// </summary>
    private int ToInputType(int type, int typeLen)
    {
        int ss = 0;
        switch (type)
        {
            case YearField:
                {
                    // Only 1, 2 or 4 'y' characters are valid; 3 throws.
                    if (typeLen == 1)
                    {
                        ss = InputYearOneDigit;
                    }
                    else if (typeLen == 2)
                    {
                        ss = InputYearTwoDigits;
                    }
                    else if (typeLen == 4)
                    {
                        ss = InputYearFourDigits;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidYCount"));
                    }
                    break;
                }
            case ShortYearField:
                {
                    if (typeLen <= 4)
                    {
                        ss = InputMonth + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidMCount"));
                    }
                    break;
                }
            case LongYearField:
                {
                    if (typeLen <= 2)
                    {
                        // LongYearField and MonthField share the InputDay base, so 'dd' gives
                        // InputDay + 1 and 'ddd' gives InputDay + 2.
                        ss = InputDay + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidDCount"));
                    }
                    break;
                }
            case MonthField:
                {
                    if (typeLen <= 4)
                    {
                        ss = InputDay + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidDCount"));
                    }
                    break;
                }
            case ShortMonthField:
                {
                    // Lengths 1 and 2 give InputEra and InputEra + 1, length 4 gives InputEraYear,
                    // and 3 throws.
                    if (typeLen <= 2)
                    {
                        ss = InputEra + typeLen - 1;
                    }
                    else if (typeLen == 4)
                    {
                        ss = InputEraYear;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerGCount"));
                    }
                    break;
                }
            case Hour12Field:
                {
                    if (typeLen <= 2)
                    {
                        ss = InputHour12 + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerHCount"));
                    }
                    break;
                }
            case Hour24Field:
                {
                    if (typeLen <= 2)
                    {
                        ss = InputHour24 + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidHCount"));
                    }
                    break;
                }
            case MinuteField:
                {
                    if (typeLen <= 2)
                    {
                        ss = InputMinute + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerMCount"));
                    }
                    break;
                }
            case SecondField:
                {
                    if (typeLen <= 2)
                    {
                        ss = InputSecond + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerSCount"));
                    }
                    break;
                }
            case AmPmField:
                {
                    if (typeLen <= 2)
                    {
                        ss = InputAmPm + typeLen - 1;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerTCount"));
                    }
                    break;
                }
            case IntegerDigit:
                {
                    if (typeLen <= MaxIntegerLength)
                    {
                        ss = InputInteger;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidICount"));
                    }
                    break;
                }
            case WholeNumberField:
                {
                    // && binds tighter than ||, so Decimal and Currency masks allow up to 29
                    // characters and every other mask up to 16.
                    if (IsDecimalOrCurrency() && typeLen <= MaxDecimalLength || typeLen <= MaxFloatLength )
                    {
                        ss = InputFloat;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidWCount"));
                    }
                    break;
                }
            case ZeroDigit:
            case OptionalDigit:
                {
                    if (IsDecimalOrCurrency() && typeLen <= MaxDecimalLength || typeLen <= MaxFloatLength)
                    {
                        ss = InputDigit;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidDigitCount"));
                    }
                    break;
                }
            case ThousandsSeparator:
                {
                    if (typeLen > 1)
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidCommaCount"));
                    }
                    ss = InputComma;
                    break;
                }
            case DecimalPoint:
                {
                    if (typeLen == 1)
                    {
                        ss = InputDecimal;
                    }
                    else
                    {
                        throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.InvalidDecimalPointCount"));
                    }
                    break;
                }
            // Separators and symbols map to a fixed code regardless of count.
            case DateSeparator:
                {
                    ss = InputDateSeparator;
                    break;
                }
            case TimeSeparator:
                {
                    ss = InputTimeSeparator;
                    break;
                }
            case CurrencySymbol:
                {
                    ss = InputMoney;
                    break;
                }
            case PercentSymbol:
                {
                    ss = InputPercent;
                    break;
                }
            default:
                {
                    throw new ArgumentException(FarPoint.Win.FpWinResource.ResourceManager.GetString("FpWin.UnknowMaskChar"));
                }
        }
        return ss;
    }
    #endregion Mask parse

    /// <summary>
    /// The six numeric MaskType values; for these, date letters are literal and digit, '$' and '%'
    /// characters are fields.
    /// </summary>
    public bool IsNumericMask()
    {
        return (TargetMaskType == MaskType.Integer || TargetMaskType == MaskType.Float || TargetMaskType == MaskType.Double || TargetMaskType == MaskType.Decimal || TargetMaskType == MaskType.Currency || TargetMaskType == MaskType.Percent);
    }
    /// <summary>
    /// Masks that get the longer 29-character digit limit.
    /// </summary>
    internal bool IsDecimalOrCurrency()
    {
        return (TargetMaskType == MaskType.Decimal || TargetMaskType == MaskType.Currency);
    }
}
