/*
 * Decides, one character at a time, whether input matches a filter string made of format letters.
 * ParseFormat turns each letter into a FilterFlags value ORed into validCharSetting, and a leading
 * caret switches the inherited Matching flag to negative mode. MatchAt sorts a character into
 * full-width or not and tests it against the wide or narrow flags in a fixed order, using
 * CharClassifier helpers. FilterBase.ReadToken keeps a character when MatchAt's result equals the
 * positive or negative mode, so in negative mode every listed class is removed. Setting Matching
 * is the path into ParseFormat, and the string is stored only after parsing succeeds.
 */
using System;
using System.Text;

[Serializable]
internal class TextFilter : FilterBase
{
    /// <summary>
    /// Gets or sets the text filter string.
    /// </summary>
    /// <value>The text filter string.</value>
    public new string Matching
    {
        get { return this.filterString; }
        // Assigning an equal string does nothing. Because ParseFormat runs before the store, a
        // string that makes it throw leaves the previous string and flags in place.
        set
        {
            if (this.filterString != value)
            {
                ParseFormat(value);
                this.filterString = value;
            }
        }
    }

    public new bool Searching
    {
        get
        {
            // Tests for any shared bit rather than all of them. WideUpperZ shares the Wide bit
            // with every full-width flag, so in positive mode a filter of "Ａ" already makes this
            // true.
            return ((this.validCharSetting & FilterFlags.WideUpperZ) != 0) == base.Matching;
        }
    }

    public bool AcceptsLowerRange
    {
        get
        {
            // Same test against UpperH, which shares the Narrow bit with the half-width flags; an
            // empty filter string, which parses to Any, gives true in positive mode.
            return ((this.validCharSetting & FilterFlags.UpperH) != 0) == base.Matching;
        }
    }

    /// <summary>
    /// The input character filter.
    /// </summary>
    private string filterString = string.Empty;

    /// <summary>
    /// Starts as Any, so a new filter accepts every character until a string is parsed.
    /// </summary>
    private FilterFlags validCharSetting = FilterFlags.Any;

    #region Valid character filter
    /// <summary>
    /// char type Enum class for text input filter.
    /// </summary>
    [Flags()]
    [Serializable]
    private enum FilterFlags : ulong
    {
        /// <summary>
        /// Each class flag is a Wide or Narrow marker bit plus class bits, and MatchAt tests with
        /// (setting &amp; flag) == flag, so all of a flag's bits must be present; for example,
        /// UpperA is 0x40000005, the Narrow bit plus 0x4 and 0x1.
        /// </summary>
        Punctuation = 0x4,
        WideUpperA = 0x80000006,
        UpperA = 0x40000005,
        Whitespace = 0x20,
        WideLowerA = 0x80000030,
        LowerA = 0x40000028,
        Newline = 0x100,
        WideDigit9 = 0x80000180,
        Digit9 = 0x40000140,
        Separator = 0x800,
        WideUpperB = 0x80000C00,
        UpperB = 0x40000A00,
        Ideograph = 0x4000,
        WideUpperX = 0x80006000,
        UpperX = 0x40005000,
        Extended = 0x20000,
        WideAt = 0x80030000,
        At = 0x40028000,
        Reserved = 0x100000,
        WideHash = 0x80180000,
        Hash = 0x40140000,
        Combining = 0x800000,
        WideUpperK = 0x80C00000,
        UpperK = 0x40A00000,
        WideUpperJ = 0x81000000,
        UpperN = 0x48000000,
        WideUpperN = 0x90000000,
        WideUpperG = 0xA0000000,
        /// <summary>
        /// Equals WideUpperZ | UpperH (0x84000000 | 0x42000000), so a filter such as "ＺH" parses to
        /// the same value as an empty one and takes MatchAt's accept-all shortcut.
        /// </summary>
        Any = 0xC6000000,
        WideUpperZ = 0x84000000,
        UpperH = 0x42000000,
        Wide = 0x80000000,
        Narrow = 0x40000000,
        /// <summary>
        /// The three surrogate names share one value above 32 bits, which needs the ulong base
        /// type; only 'Ｔ' sets it.
        /// </summary>
        Surrogate = 0x100000000,
        SurrogateSpan = 0x100000000,
        SurrogatePair = 0x100000000
    }
    #endregion

    /// <summary>
    /// Sets the filter string.
    /// </summary>
    /// <param name="maskingtring">The filter string value.</param>
    /// <exception cref="ArgumentException">The filter string contains an invalid character.</exception>
    protected virtual void ParseFormat(string maskingtring)
    {
        // The mode and flags are saved so the default case can restore them before throwing;
        // parsing then starts from positive mode and no flags.
        bool previousMatching = base.Matching;
        base.Matching = true;
        FilterFlags previousSetting = this.validCharSetting;
        this.validCharSetting = 0;

        // if masking string is null or empty, accept any character
        if (string.IsNullOrEmpty(maskingtring))
        {
            // Null or empty means positive mode with every character accepted.
            this.validCharSetting = FilterFlags.Any;
            return;
        }

        // isnot
        if (maskingtring == "^")
        {
            // A lone caret is negative mode with Any: MatchAt then returns true, which counts as a
            // rejection, for every character except CR, LF and tab.
            base.Matching = false;
            this.validCharSetting = FilterFlags.Any;
            return;
        }

        // Letters accumulate, so "9A" accepts narrow digits and narrow capitals; repeating a
        // letter changes nothing.
        for (int i = 0; i < maskingtring.Length; i++)
        {
            switch (maskingtring[i])
            {
                // when isnot
                case '^' when i == 0:
                    // '^' is allowed only as the first character; anywhere else it falls to the
                    // default case and the string is invalid.
                    base.Matching = false;
                    break;
                // Full-width format letters select the Wide variant of a class and ASCII letters
                // select the Narrow one; 'Ｊ', 'Ｚ' and 'Ｇ' have only a wide form, and 'H' has only
                // a narrow one.
                case 'Ａ':
                    this.validCharSetting |= FilterFlags.WideUpperA;
                    break;
                case 'A':
                    this.validCharSetting |= FilterFlags.UpperA;
                    break;
                case 'ａ':
                    this.validCharSetting |= FilterFlags.WideLowerA;
                    break;
                case 'a':
                    this.validCharSetting |= FilterFlags.LowerA;
                    break;
                case 'Ｋ':
                    this.validCharSetting |= FilterFlags.WideUpperK;
                    break;
                case 'K':
                    this.validCharSetting |= FilterFlags.UpperK;
                    break;
                case '９':
                    this.validCharSetting |= FilterFlags.WideDigit9;
                    break;
                case '9':
                    this.validCharSetting |= FilterFlags.Digit9;
                    break;
                case '＃':
                    this.validCharSetting |= FilterFlags.WideHash;
                    break;
                case '#':
                    this.validCharSetting |= FilterFlags.Hash;
                    break;
                case '＠':
                    this.validCharSetting |= FilterFlags.WideAt;
                    break;
                case '@':
                    this.validCharSetting |= FilterFlags.At;
                    break;
                case 'Ｂ':
                    this.validCharSetting |= FilterFlags.WideUpperB;
                    break;
                case 'B':
                    this.validCharSetting |= FilterFlags.UpperB;
                    break;
                case 'Ｘ':
                    this.validCharSetting |= FilterFlags.WideUpperX;
                    break;
                case 'X':
                    this.validCharSetting |= FilterFlags.UpperX;
                    break;
                case 'Ｊ':
                    this.validCharSetting |= FilterFlags.WideUpperJ;
                    break;
                case 'Ｚ':
                    this.validCharSetting |= FilterFlags.WideUpperZ;
                    break;
                case 'H':
                    this.validCharSetting |= FilterFlags.UpperH;
                    break;
                case 'N':
                    this.validCharSetting |= FilterFlags.UpperN;
                    break;
                case 'Ｎ':
                    this.validCharSetting |= FilterFlags.WideUpperN;
                    break;
                case 'Ｇ':
                    this.validCharSetting |= FilterFlags.WideUpperG;
                    break;
                case 'Ｔ':
                    this.validCharSetting |= FilterFlags.Surrogate;
                    break;
                default:
                    // Restores the flags and the positive/negative mode before throwing.
                    this.validCharSetting = previousSetting;
                    base.Matching = previousMatching;
                    throw new System.ArgumentException(SpreadResources.Strings.GetString("Exception.TextFilter.Format.Invalid"));
            }
        }
    }

    /// <summary>
    /// Judge the given character is valid or invalid
    /// </summary>
    /// <param name="inputString">The target string</param>
    /// <param name="startIndex">The index of the character to judge</param>
    /// <param name="frontIndex">The length of the judged character</param>
    /// <returns>The judging result</returns>
    public override bool MatchAt(string inputString, int startIndex, out int frontIndex)
    {
        // The index is not checked here; ReadToken only calls this with an index inside
        // inputString. Every path reports a length of one.
        char ch = inputString[startIndex];
        frontIndex = 1;

        //---- line or tab character are not affected when judging
        switch (ch)
        {
            case '\r': // cr
            case '\n': // lf
            case '\t': // tab
                // This is true in positive mode and false in negative mode, and ReadToken keeps
                // the character in both cases.
                return base.Matching;
        }

        bool isValid = false;

        if (this.validCharSetting == FilterFlags.Any)
        {
            // Exact equality, so only a setting equal to Any takes this shortcut.
            return true;
        }

        // Each half of a surrogate pair is accepted on its own when 'Ｔ' is in the filter, before
        // width is considered.
        if (char.IsSurrogate(ch) && (this.validCharSetting & FilterFlags.Surrogate) == FilterFlags.Surrogate)
        {
            return true;
        }

        //if maskingChar is double byte or single byte character
        if (CharClassifier.IsFullWidth(ch))
        {
            // Every full-width flag includes the Wide bit, so without any full-width format
            // letter, all full-width characters fail here.
            if ((this.validCharSetting & FilterFlags.Wide) != FilterFlags.Wide)
            {
                return false;
            }

            // The chain stops at the first flag that is present and whose test the character
            // passes; Ｚ accepts any full-width character, so nothing after it is consulted.
            if ((this.validCharSetting & FilterFlags.WideUpperZ) == FilterFlags.WideUpperZ)
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideLowerA) == FilterFlags.WideLowerA
                && this.IsLowerCase(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperA) == FilterFlags.WideUpperA
                && this.IsUpperCase(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideDigit9) == FilterFlags.WideDigit9
                && this.IsNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperB) == FilterFlags.WideUpperB
                && this.IsBinaryNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperX) == FilterFlags.WideUpperX
                && this.IsHexaNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideAt) == FilterFlags.WideAt
                && this.IsSymbolOrMark(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideHash) == FilterFlags.WideHash
                && this.IsFigureSpace(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperK) == FilterFlags.WideUpperK
                && this.IsKatakana(ch))
            {
                // In negative mode a true result means rejection. A character that CharClassifier
                // reports as both katakana and hiragana is therefore rejected only when Ｊ is
                // listed as well.
                if (base.Matching)
                {
                    isValid = true;
                }
                else
                {
                    bool isHiragana = this.IsHiragana(ch);
                    if (!isHiragana)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = (this.validCharSetting & FilterFlags.WideUpperJ) == FilterFlags.WideUpperJ;
                    }
                }
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperJ) == FilterFlags.WideUpperJ
                && this.IsHiragana(ch))
            {
                // Mirror of the Ｋ branch: a character that is both hiragana and katakana is
                // rejected in negative mode only when Ｋ is also listed.
                if (base.Matching)
                {
                    isValid = true;
                }
                else
                {
                    bool isKatakana = this.IsKatakana(ch);
                    if (!isKatakana)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = (this.validCharSetting & FilterFlags.WideUpperK) == FilterFlags.WideUpperK;
                    }
                }
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperN) == FilterFlags.WideUpperN
                && this.IsKatakana(ch) && this.IsLargeKana(ch))
            {
                // Reached for katakana only when Ｋ is absent, since the broader Ｋ branch comes
                // first.
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.WideUpperG) == FilterFlags.WideUpperG
                && this.IsHiragana(ch) && this.IsLargeKana(ch))
            {
                isValid = true;
            }
        }
        else
        {
            // Half-width mirror: every narrow flag includes the Narrow bit, so without one all
            // other characters fail here.
            if ((this.validCharSetting & FilterFlags.Narrow) != FilterFlags.Narrow)
            {
                return false;
            }

            // H accepts any character that is not full-width. Unlike the wide chain, this chain
            // has no hiragana test and no negative-mode kana handling.
            if ((this.validCharSetting & FilterFlags.UpperH) == FilterFlags.UpperH)
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.LowerA) == FilterFlags.LowerA
                && this.IsLowerCase(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.UpperA) == FilterFlags.UpperA
                && this.IsUpperCase(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.Digit9) == FilterFlags.Digit9
                && this.IsNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.UpperB) == FilterFlags.UpperB
                && this.IsBinaryNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.UpperX) == FilterFlags.UpperX
                && this.IsHexaNumber(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.At) == FilterFlags.At
                && this.IsSymbolOrMark(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.Hash) == FilterFlags.Hash
                && this.IsFigureSpace(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.UpperK) == FilterFlags.UpperK
                && this.IsKatakana(ch))
            {
                isValid = true;
            }
            else if ((this.validCharSetting & FilterFlags.UpperN) == FilterFlags.UpperN
                && this.IsKatakana(ch) && this.IsLargeKana(ch))
            {
                isValid = true;
            }
        }

        // False when no listed class accepted the character.
        return isValid;
    }

    private bool IsUpperCase(char ch)
    {
        return CharClassifier.IsUpperLetter(ch);
    }

    private bool IsLowerCase(char ch)
    {
        return CharClassifier.IsLowerLetter(ch);
    }

    private bool IsNumber(char ch)
    {
        return CharClassifier.IsDigit(ch);
    }

    private bool IsBinaryNumber(char ch)
    {
        // Full-width characters are converted to half-width first, so one comparison covers both
        // widths.
        if (this.IsDoubleByte(ch))
            ch = CharClassifier.ConvertFullWidthToHalfWidth(ch);
        return (ch == '0' || ch == '1');
    }

    private bool IsHexaNumber(char ch)
    {
        if (this.IsDoubleByte(ch))
            ch = CharClassifier.ConvertFullWidthToHalfWidth(ch);
        bool validResult = false;
        // Letters A to F in either case, otherwise whatever CharClassifier.IsDigit accepts.
        switch (ch)
        {
            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
                validResult = true;
                break;
            default:
                validResult = CharClassifier.IsDigit(ch);
                break;
        }
        return validResult;
    }

    private bool IsSymbolOrMark(char ch)
    {
        // Uses the .NET Unicode category checks, so currency and math signs count along with
        // punctuation.
        return (char.IsSymbol(ch) || char.IsPunctuation(ch));
    }

    private bool IsFigureSpace(char ch)
    {
        if (this.IsDoubleByte(ch))
            ch = CharClassifier.ConvertFullWidthToHalfWidth(ch);
        // Plus, minus, dollar, percent, backslash, comma and period, or any digit that
        // CharClassifier.IsDigit accepts.
        switch (ch)
        {
            case '+':
            case '-':
            case '$':
            case '%':
            case '\\':
            case ',':
            case '.':
                return true;
            default:
                return CharClassifier.IsDigit(ch);
        }
    }

    /// <summary>
    /// 指定した文字がカタカナであることを判定する
    /// </summary>
    /// <param name="ch">判定する文字</param>
    private bool IsKatakana(char ch)
    {
        return CharClassifier.IsKatakana(ch);
    }

    /// <summary>
    /// 指定した文字がひらがなであることを判定する
    /// </summary>
    /// <param name="ch">判定する文字</param>
    /// <returns>True:ひらがなの場合</returns>
    private bool IsHiragana(char ch)
    {
        return CharClassifier.IsHiragana(ch);
    }

    private bool IsDoubleByte(char ch)
    {
        return CharClassifier.IsFullWidth(ch);
    }

    private bool IsSingleByte(char ch)
    {
        return !CharClassifier.IsFullWidth(ch);
    }

    private bool IsLargeKana(char ch)
    {
        return CharClassifier.IsLargeKana(ch);
    }
}
