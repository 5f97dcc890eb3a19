/*
 * Turns the renderer's dataBytes into a PDF417 symbol and draws it. Validate walks the input and,
 * at each position, prices text, numeric and byte compaction with the Count methods. These are dry
 * runs of the Convert methods with a write position of -1. Validate then runs the cheapest Convert
 * method for real into the shared codewords array, chooses an error level and grid size, pads with
 * 900, stores the data length in slot 0 and appends Reed-Solomon codewords. GetBaseSize derives
 * module width, margins and line height from that grid, and OnAfterPaint uses those values to draw
 * start and stop bars, row indicators and every codeword from the three cluster tables. DrawModule
 * repeats the encoding and sizing checks but reports failure through a bool instead of throwing.
 */
using System;
using System.Drawing;
using PDF417Type = FarPoint.Win.Spread.CellType.BarCode.PDF417.PDF417Type;
using FarPoint.Win.Spread.CellType.BarCode;

#region PDF417 encoder

/*
 *	PDF417 encoder control
 */
internal class PdfBarCodeEncoder : BarCodeRenderer
{
    /// <summary>
    /// Selects the layout. Simple draws a right row indicator and the full stop pattern and adds 69
    /// modules of overhead per line. Any other value skips the right indicator, closes each line
    /// with a single one-module bar and adds 35 modules.
    /// </summary>
    public PDF417.PDF417Type Variant;

    /// <summary>
    /// Upper bound applied to the columns field, which in this class counts drawn lines. Auto
    /// sizing starts at 90 lines and shrinks from there, and a columns value computed from rows
    /// that exceeds 90 throws.
    /// </summary>
    private const int MaxRows = 90;
    /// <summary>
    /// Upper bound applied to the rows field, which counts data codewords per drawn line. Rows
    /// computed from columns are clamped to 30, and auto sizing throws once it would need more than
    /// 30.
    /// </summary>
    private const int MaxColumns = 30;

    /// <summary>
    /// Codeword 900 latches to text compaction. The encoder also starts in this mode, and Validate
    /// and DrawModule reuse it as the pad codeword before the error correction.
    /// </summary>
    private const short SZK_LOWER_LATCH = 900;
    /// <summary>
    /// Codeword 901 latches to byte compaction when the byte count is not a multiple of six.
    /// Validate also passes it to ConvertBytes as the initial next-mode.
    /// </summary>
    private const short SZK_MIXED_LATCH = 901;
    /// <summary>
    /// Codeword 902 latches to numeric compaction. ConvertNumeric writes it only when the previous
    /// mode differs.
    /// </summary>
    private const short SZK_MIXED_BYTE_LATCH = 902;
    /// <summary>
    /// Codeword 924 is the byte latch that ConvertBytes writes when the byte count is a multiple of
    /// six.
    /// </summary>
    private const short SZK_MIXED_PAD = 924;
    /// <summary>
    /// Codeword 913 shifts one byte while staying in text compaction, so text resumes afterwards
    /// without a new 900.
    /// </summary>
    private const short SZK_MIXED_CHAR = 913;
    /// <summary>
    /// Internal marker that is never written as a codeword. ConvertBytes stores it in nPrevCode
    /// after absorbing a text run, and the selectors compare the current mode against it.
    /// </summary>
    private const short SZK_BYTE_MARK = 66;

    /// <summary>
    /// 929 is both the modulus of the Reed-Solomon arithmetic and the cap on data plus error
    /// correction codewords. The codewords array is given 929 slots plus one per input byte.
    /// </summary>
    private const int CodewordLimit = 929;
    /// <summary>
    /// A digit run is split into blocks of 44. Each block with a leading 1 prepended is below
    /// 900^15, so it fits the 15 codewords AppendBase900 has room for.
    /// </summary>
    private const int NumericBlockDigits = 44;
    private const int NumericBlockCodewords = 15;

    /// <summary>
    /// Shared output buffer. Slot 0 receives the data codeword count, data starts at slot 1, 900
    /// padding follows, then the error correction codewords. Text values are packed in place by
    /// adding to slots, so slots must start at 0; Validate allocates a new array each call for that
    /// reason.
    /// </summary>
    private short[] codewords;
    /// <summary>
    /// Height of one drawn line. GetBaseSize sets it to three times extraSpace, and OnAfterPaint
    /// reads it to position and size every bar.
    /// </summary>
    private int rowHeight;
    /// <summary>
    /// As GetBaseSize and OnAfterPaint use them, columns counts drawn lines (vertical) and rows
    /// counts data codewords per line (horizontal). A value of -1 asks Validate to compute it.
    /// </summary>
    public int columns = 12;
    /// <summary>
    /// With the defaults of 15 codewords per line and 12 lines, the symbol holds 180 codewords.
    /// Validate pads short data with 900 up to that size.
    /// </summary>
    public int rows = 15;
    /// <summary>
    /// Index into ErrorCorrectionFactors, giving 2^(level+1) correction codewords. At -1, Validate
    /// chooses 2 to 5 by data size and writes the choice back here. GetRowIndicator reads this
    /// field while painting, so painting needs a level of 0 or more.
    /// </summary>
    public int errorLevel = -1;	// 0-8

    #region PDF417 Char Mode Const
    /// <summary>
    /// Text sub-mode flags, one bit each. This lets CharacterModes hold several modes for one byte,
    /// and all tests use bitwise AND. The bit order matches the order of the ModeCharacters
    /// strings, so string i gets flag 1 &lt;&lt; i.
    /// </summary>
    private const byte ModeUpper = 0x01;
    private const byte ModeLower = 0x02;
    private const byte ModeMixed = 0x04;
    private const byte ModePunct = 0x08;
    /// <summary>
    /// Digit flag, set for 0-9 on top of ModeMixed. It marks bytes numeric compaction can take, and
    /// ConvertText tests it as the literal 0x10.
    /// </summary>
    private const byte ModeDigit = 0x10;
    /// <summary>
    /// Covers the four text sub-modes but not ModeDigit. Validate prices text compaction only for a
    /// byte that has one of these bits.
    /// </summary>
    private const byte TextModeMask = 0x0F;
    #endregion

    #region PDF417 char mode control
    /// <summary>
    /// PDF417 char mode
    /// </summary>
    private byte textMode = ModeUpper; //Default Upper mode

    /// <summary>
    /// Returns the text value that switches permanently from sub-mode p to sub-mode n. For example,
    /// Upper to Lower gives 27 and Mixed to Punct gives 25. Pairs with no direct switch, such as
    /// Lower to Upper or Upper to Punct, return 0. ConvertText routes those pairs through an
    /// intermediate mode so each lookup it makes is a direct pair.
    /// </summary>
    private byte GetLatchCode(byte p, byte n)
    {
        byte ret = 0;
        switch (p)
        {
            case ModeUpper:
                switch (n)
                {
                    case ModeLower:
                        return 27;
                    case ModeMixed:
                        return 28;
                    default:
                        break;
                }
                break;
            case ModeLower:
                switch (n)
                {
                    case ModeMixed:
                        return 28;
                    default:
                        break;
                }
                break;
            case ModeMixed:
                switch (n)
                {
                    case ModePunct:
                        return 25;
                    case ModeLower:
                        return 27;
                    case ModeUpper:
                        return 28;
                    default:
                        break;
                }
                break;
            case ModePunct:
                switch (n)
                {
                    case ModeUpper:
                        return 29;
                    default:
                        break;
                }
                break;
        }
        return ret;
    }
    /// <summary>
    /// Returns the text value that switches to n for the next character only, after which p applies
    /// again. It gives 29 into Punct from Upper, Lower or Mixed, and 27 into Upper from Lower;
    /// other pairs give 0. ConvertText offers a shift only for these same pairs.
    /// </summary>
    private byte GetShiftCode(byte p, byte n)
    {
        byte ret = 0;
        switch (p)
        {
            case ModeUpper:
                switch (n)
                {
                    case ModePunct:
                        return 29;
                    default:
                        break;
                }
                break;
            case ModeLower:
                switch (n)
                {
                    case ModeUpper:
                        return 27;
                    case ModePunct:
                        return 29;
                    default:
                        break;
                }
                break;
            case ModeMixed:
                switch (n)
                {
                    case ModePunct:
                        return 29;
                    default:
                        break;
                }
                break;
        }
        return ret;
    }
    #endregion

    /// <summary>
    /// Builds the character mode table
    /// </summary>
    public PdfBarCodeEncoder()
    {
        // Fills the shared static table once. Each of the five ModeCharacters strings ORs its flag
        // (1, 2, 4, 8, 16 in turn) into the entry for every character it lists. The digit '1'
        // therefore ends with ModeMixed|ModeDigit, and a byte listed nowhere stays 0, which sends
        // it to byte compaction.
        if (CharacterModes == null)
        {
            uint i;
            byte j;
            CharacterModes = new byte[0x100];
            j = ModeUpper;
            for (i = 0; i < 5; i++)
            {
                for (int l = 0; l < ModeCharacters[i].Length; l++)
                {
                    // Indexing by char value fits the 256-entry table because every character in
                    // these strings is below 0x100.
                    CharacterModes[ModeCharacters[i][l]] |= j;
                }
                // Moves to the next flag, so the strings receive 0x01, 0x02, 0x04, 0x08 and 0x10
                // in order.
                j <<= 1;
            }
            // DEL sits at position 25 of the mixed string, but its flags are cleared here. It is
            // therefore encoded only by byte compaction, and IndexOf is never asked for it.
            CharacterModes[0x7f] = 0;
        }
    }

    /// <summary>
    /// Row indicator codeword
    /// </summary>
    /// <param name="lng"></param>
    /// <param name="bUp"></param>
    /// <returns></returns>
    private int GetRowIndicator(int lng, bool bUp)
    {
        // Computes the row indicator value for drawn line lng. The value is 30 times the line's
        // group of three, plus one of three quantities chosen by the line's position in the group:
        // lines-1 over 3, the error level times 3 plus lines-1 mod 3, or rows-1. The right
        // indicator shifts the position by two so it carries a different quantity than the left.
        // OnAfterPaint uses the result as a cluster table index.
        int ret;
        ret = lng / 3 * 30;
        switch ((lng + (bUp ? 2 : 0)) % 3)
        {
            case 0:
                return ret + (this.columns - 1) / 3;
            case 1:
                return ret + this.errorLevel * 3 + (this.columns - 1) % 3;
            case 2:
                return ret + this.rows - 1;
            default:

                break;
        }
        // The modulo is 0, 1 or 2 for any non-negative lng, so this is reached only for a negative
        // line index.
        return 0;
    }

    #region Numerical conversion function
    /// <summary>
    /// Converting a number to base 900 codewords
    /// </summary>
    /// <param name="strBuff"></param>
    /// <param name="nPos"></param>
    /// <returns></returns>
    private int AppendBase900(BigNumber strBuff, int nPos)
    {
        /* The number is converted to base 900 and stored from position nPos */

        int i = 0;
        // Holds the base-900 digits least significant first, then copies them most significant
        // first from nPos and returns the count so the caller can advance. Example: 1123 gives
        // 1123 % 900 = 223, then 1, so the codewords become 1, 223 and the result is 2.
        short[] nBuff = new short[NumericBlockCodewords];

        // A value of 0 writes nothing and returns 0. ConvertNumeric never passes 0 because it
        // prefixes every block with 1.
        for (; strBuff > 0L; strBuff /= 900L)
        {
            // Each remainder is below 900, so narrowing it to short keeps its value.
            nBuff[i++] = (short)(long)(strBuff % 900L);
        }

        for (int j = i - 1; j >= 0; j--)
        {
            this.codewords[nPos++] = nBuff[j];
        }
        return (i);
    }
    /// <summary>
    /// Check consecutive number string
    /// </summary>
    /// <param name="nStartPos"></param>
    /// <param name="nCnvPos"></param>
    /// <param name="nPrevMode"></param>
    /// <param name="nRet"></param>
    /// <returns></returns>
    private int ConvertNumeric(int nStartPos, int nCnvPos, short nPrevMode, ref int nRet)
    {
        /* nRet is how many digits [0 ~ 9] follow consecutively
         * return value is the number of codewords */

        string strTemp = "";
        // Counts the ASCII digit run starting at nStartPos into nRet. When nCnvPos is not -1, it
        // also writes the numeric latch and the base-900 blocks. The returned count comes from the
        // closing formula, not from what AppendBase900 wrote, and Validate advances its write
        // index by that count.
        int nDataLen;

        // nRet holds the start for a moment so the digit count can be taken as end minus start.
        nRet = nStartPos;
        // Only the bytes '0' to '9' qualify. The run ends at the first other byte or at the end of
        // the input.
        while (nStartPos < this.dataBytes.Length && '0' <= this.dataBytes[nStartPos] && this.dataBytes[nStartPos] <= '9')
        {
            strTemp += (char)this.dataBytes[nStartPos];
            nStartPos++;
        }
        nRet = nStartPos - nRet;
        if (nCnvPos != -1)
        { /*Conversion start*/
            // No second latch is written while the previous mode is already 902, and the formula
            // below then drops the latch codeword as well.
            if (nPrevMode != SZK_MIXED_BYTE_LATCH)
                this.codewords[nCnvPos++] = SZK_MIXED_BYTE_LATCH;
            while (strTemp.Length >= NumericBlockDigits)
            {
                // The leading 1 keeps leading zeros. For example, '007' becomes 1007, which is
                // 1*900 + 107, so the codewords are 1 and 107 and the zeros survive decoding.
                nCnvPos += AppendBase900((BigNumber)("1" + strTemp.Substring(0, NumericBlockDigits)), nCnvPos);
                strTemp = strTemp.Substring(NumericBlockDigits);
            }
            if (strTemp.Length != 0)
            {
                nCnvPos += AppendBase900((BigNumber)("1" + strTemp), nCnvPos);
            }
        }
        // Cost formula: 15 codewords per full 44-digit block, plus n/3 + 1 for the n leftover
        // digits, plus one for the latch when needed. Example: 50 digits after text give 15 + (6/3
        // + 1) + 1 = 19.
        nDataLen = nRet % NumericBlockDigits;

        return (nRet / NumericBlockDigits * NumericBlockCodewords
            + nDataLen / 3 + (nDataLen != 0 ? 1 : 0)
            + (nPrevMode != SZK_MIXED_BYTE_LATCH ? 1 : 0));
    }

    /// <summary>
    /// Dry run. A write position of -1 makes ConvertNumeric only measure, so codewords stays
    /// untouched.
    /// </summary>
    private int CountNumeric(int nPos, short nPrevMode, ref int nRet)
    {
        return (ConvertNumeric(nPos, -1, nPrevMode, ref nRet));
    }

    #endregion

    #region Function switching the mode to
    /// <summary>
    /// Converting text characters
    /// </summary>
    /// <param name="nStartPos"></param>
    /// <param name="nCnvPos"></param>
    /// <param name="nPrevMode"></param>
    /// <param name="nRet"></param>
    /// <returns></returns>
    private int ConvertText(int nStartPos, int nCnvPos, short nPrevMode, ref int nRet)
    {
        // Encodes a text run into text values packed two per codeword as first*30 + second. The
        // run stops at the first byte with no mode flag, or where a long digit run should go to
        // numeric compaction. nCode counts text values, and value k lands in codewords[nCnvPos +
        // k/2]: an even k is added to an empty slot, and an odd k first multiplies that slot by
        // 30. With nCnvPos of -1, the same branches run without writing.
        byte bMod = this.textMode;
        int nCode = 0;

        // Coming from numeric or byte compaction resets the sub-mode to Upper and costs one 900
        // latch. Staying in text, for instance after a 913 single-byte shift, keeps the sub-mode
        // held in textMode.
        if (nPrevMode != SZK_LOWER_LATCH)
        {
            bMod = ModeUpper;
            if (nCnvPos != -1)
            {
                // The latch occupies its own codeword, so the packed text values start one slot
                // later.
                this.codewords[nCnvPos++] = SZK_LOWER_LATCH;
            }
        }
        nRet = nStartPos;

        for (; nStartPos < this.dataBytes.Length; nStartPos++)
        {
            byte bType;

            // Looks up the table the constructor builds. A value of 0 means the byte has no text
            // mode, which ends the text run here.
            bType = CharacterModes[this.dataBytes[nStartPos]];

            if (bType == 0)
            {
                break;
            }

            // The character is not in the current sub-mode, so a shift or a latch must come first.
            if ((bMod & bType) == 0)
            {
                byte b1stType;
                bool bModeChange;
                bool bCodeOnly;

                b1stType = bMod;
                bModeChange = false;
                bCodeOnly = false;

                // For the final character, a shift is used whenever one reaches a mode of that
                // character, because nothing follows that could reuse a latch.
                if (nStartPos == this.dataBytes.Length - 1)
                {
                    if (bMod == ModeUpper && (bType & ModePunct) != 0
                        || bMod == ModeLower && (bType & (ModePunct + ModeUpper)) != 0
                        || bMod == ModeMixed && (bType & ModePunct) != 0)
                    {
                        // one character
                        bCodeOnly = true;
                    }
                    else
                    {
                        bModeChange = true;
                    }
                }
                else
                {
                    // Scans ahead, intersecting the flags of the following characters in s, to
                    // find how many characters share a sub-mode. j stops at the first character
                    // that shares none with the run so far, and bType ends as the flags shared by
                    // the whole run.
                    int j;
                    byte s = 0xFF;
                    for (j = nStartPos; j < this.dataBytes.Length; j++)
                    {
                        byte sNext;
                        sNext = (byte)(s & CharacterModes[this.dataBytes[j]]);
                        if (sNext == 0)
                        {
                            break;
                        }
                        // Stops the scan at the end of a digit run longer than ten characters, so
                        // that j - nStartPos measures just the digits.
                        if ((bType & 0x10) != 0 && (sNext & 0x10) == 0
                            && j - nStartPos > 10)
                        {/* change from others to mixed 10 or more charactors */
                            break;
                        }
                        s = sNext;
                        bType = s;
                    }

                    // A digit run of more than 14 inside the data, or more than 10 at its end,
                    // ends the text run here so Validate can weigh numeric compaction. This test
                    // runs only when the character is outside the current sub-mode, so digits met
                    // while already in Mixed stay in text.
                    if ((bType & 0x10) != 0
                        && (j < this.dataBytes.Length && j - nStartPos > 14
                        || j == this.dataBytes.Length && j - nStartPos > 10))
                    {
                        break;
                    }

                    // A run of one or two characters that a shift can reach is shifted, keeping
                    // the current sub-mode. Longer runs latch.
                    if (j - nStartPos <= 2)
                    {
                        if (bMod == ModeUpper && (bType & ModePunct) != 0
                            || bMod == ModeLower && (bType & (ModePunct + ModeUpper)) != 0
                            || bMod == ModeMixed && (bType & ModePunct) != 0)
                        {
                            // one character
                            bCodeOnly = true;
                        }
                        else
                        {
                            bModeChange = true;
                        }
                    }
                    else
                    {
                        bModeChange = true;
                    }

                }
                // Picks the target sub-mode in a fixed preference order per source mode. Pairs
                // with no direct latch go through an intermediate mode recorded in LF_type: Upper
                // or Lower to Punct via Mixed, Lower to Upper via Mixed, and Punct to Lower or
                // Mixed via Upper. Each step costs one text value.
                if (bModeChange)
                {
                    byte LF_type = 0;

                    switch (bMod)
                    {
                        case ModeUpper:
                            // Each test assigns bMod as it checks, so a failed test leaves 0 there
                            // until a later test or the fallback sets a mode.
                            if (0 != (bMod = (byte)(bType & ModeLower))) break;
                            if (0 != (bMod = (byte)(bType & ModeMixed))) break;
                            LF_type = ModeMixed;
                            bMod = ModePunct;
                            break;
                        case ModeLower:
                            if (0 != (bMod = (byte)(bType & ModeMixed))) break;
                            if (0 != (bMod = (byte)(bType & ModeUpper)))
                            {
                                LF_type = ModeMixed;
                                bMod = ModeUpper;
                                break;
                            }
                            LF_type = ModeMixed;
                            bMod = ModePunct;
                            break;
                        case ModeMixed:
                            if (0 != (bMod = (byte)(bType & ModeUpper))) break;
                            if (0 != (bMod = (byte)(bType & ModeLower))) break;
                            if (0 != (bMod = (byte)(bType & ModePunct))) break;
                            break;
                        // Punct latches directly only to Upper. LF_type is set before the Lower
                        // test, so both Lower and the Mixed fallback go through Upper first (29,
                        // then 27 or 28).
                        case ModePunct:
                            if (0 != (bMod = (byte)(bType & ModeUpper))) break;
                            LF_type = ModeUpper;
                            if (0 != (bMod = (byte)(bType & ModeLower))) break;
                            bMod = (byte)(bType & ModeMixed);
                            break;
                    }
                    // Writes the first step of a two-step latch, for example 28 from Upper to
                    // Mixed before 25 from Mixed to Punct. b1stType then moves on so the second
                    // lookup starts from the intermediate mode.
                    if (LF_type != 0)
                    {
                        if (nCnvPos != -1)
                        {
                            if (nCode % 2 != 0)
                            {
                                this.codewords[nCnvPos + nCode / 2] *= 30;
                            }
                            this.codewords[nCnvPos + nCode / 2] += GetLatchCode(b1stType, LF_type);
                            b1stType = LF_type;

                        }
                        // Counted in a dry run too, so CountText includes both steps of the latch.
                        nCode++;
                    }
                    if (nCnvPos != -1)
                    {
                        if (nCode % 2 != 0)
                        {
                            this.codewords[nCnvPos + nCode / 2] *= 30;
                        }
                        this.codewords[nCnvPos + nCode / 2] += GetLatchCode(b1stType, bMod);
                        // bType now names the new sub-mode, which selects the string used below to
                        // find the character's value.
                        bType = bMod;
                    }
                    nCode++;
                }
                else if (bCodeOnly)
                {
                    // A shift leaves bMod unchanged, so the character after it is again read in
                    // the current sub-mode.
                    if (nCnvPos != -1)
                    {
                        byte Sh_type = 0;

                        if (bMod == ModeUpper || bMod == ModeMixed)
                        {
                            Sh_type = (byte)(bType & ModePunct);
                        }
                        else if (bMod == ModeLower)
                        {
                            // From Lower the shift goes to Upper when the character has that flag,
                            // otherwise to Punct.
                            if (0 == (Sh_type = (byte)(bType & ModeUpper)))
                            {
                                Sh_type = (byte)(bType & ModePunct);
                            }
                        }
                        if (nCode % 2 != 0)
                        {
                            this.codewords[nCnvPos + nCode / 2] *= 30;
                        }
                        this.codewords[nCnvPos + nCode / 2] += GetShiftCode(b1stType, Sh_type);
                        bType = Sh_type;
                    }
                    nCode++;
                }
            }
            else
            {
                // The character is in the current sub-mode, so its value comes from that mode's
                // string even if it belongs to others too. For example, a space read in Lower uses
                // index 26 of the lower string.
                bType = bMod;
            }
            // Maps the sub-mode flag to a ModeCharacters index and adds the character's position
            // in that string as its text value. For example, 'C' in Upper is 2 and '#' in Mixed is
            // 15.
            if (nCnvPos != -1)
            {
                int n = 0;
                switch (bType)
                {
                    case ModeUpper:
                        n = 0;
                        break;
                    case ModeLower:
                        n = 1;
                        break;
                    case ModeMixed:
                        n = 2;
                        break;
                    case ModePunct:
                        n = 3;
                        break;
                    default:
                        break;
                }
                if (nCode % 2 != 0)
                {
                    this.codewords[nCnvPos + nCode / 2] *= 30;
                }
                this.codewords[nCnvPos + nCode / 2] += (byte)ModeCharacters[n].IndexOf((char)this.dataBytes[nStartPos]);
            }
            nCode++;
        }
        // An odd count leaves the last codeword half filled, so it is completed with 29 as
        // padding. A run of three values therefore ends as v2*30 + 29 in its second codeword.
        if (nCnvPos != -1)
        {
            if (nCode % 2 != 0)
            {
                this.codewords[nCnvPos + nCode / 2] *= 30;
                this.codewords[nCnvPos + nCode / 2] += 29;
            }
            // Stored only on a real conversion, so dry runs leave the held sub-mode as the last
            // written run ended it.
            this.textMode = bMod;	// hold char mode
        }
        nRet = nStartPos - nRet;
        // Returns the text values rounded up to whole codewords, plus one for a 900 latch. Example
        // 'Ab' from a non-text mode: the values are 0 ('A'), 27 (latch to Lower) and 1 ('b'),
        // padded with 29. This writes 900, 27 and 59 and returns 3.
        return ((nCode / 2) + nCode % 2 + (nPrevMode != SZK_LOWER_LATCH ? 1 : 0));
    }
    /// <summary>
    /// Continuing only check seed
    /// </summary>
    /// <param name="nPos"></param>
    /// <param name="nPrevMode"></param>
    /// <param name="nRet"></param>
    /// <returns></returns>
    private int CountText(int nPos, short nPrevMode, ref int nRet)
    {
        // Dry run of ConvertText. It still starts from textMode, so its count reflects the
        // sub-mode the last real text conversion ended in.
        return (ConvertText(nPos, -1, nPrevMode, ref nRet));
    }
    /// <summary>
    /// Processing byte data
    /// </summary>
    /// <param name="nStartPos"></param>
    /// <param name="nCnvPos"></param>
    /// <param name="nPrevMode"></param>
    /// <param name="nNextMode"></param>
    /// <param name="nRet"></param>
    /// <returns></returns>
    private int ConvertBytes(int nStartPos, int nCnvPos, short nPrevMode, ref short nNextMode, ref int nRet)
    {
        // Collects a run of byte-only input. Run by run, it decides whether the text that follows
        // is cheaper absorbed into byte compaction or split off. When nCnvPos is not -1, it then
        // writes the latch or shift and the packed bytes. nRet returns the input bytes taken, and
        // the result counts codewords including the latch.
        int nPrevCode = nPrevMode;
        int nCode;

        nRet = 0;	// Byte processed data length
        while (nStartPos < this.dataBytes.Length)
        {
            int s = nStartPos;
            // Bytes with no mode flag are DEL, control characters outside the strings, and every
            // byte above 0x7E. Only byte compaction can carry them.
            while (nStartPos < this.dataBytes.Length && CharacterModes[this.dataBytes[nStartPos]] == 0)
            {
                nStartPos++;
            }
            int len = nStartPos - s;

            int len_text = 0;
            // Measures the text run right after the byte run, using the original nPrevMode, so the
            // two choices can be priced.
            int nTextCode = CountText(nStartPos, nPrevMode, ref len_text);

            // nByteCode prices encoding both runs as bytes: five codewords per six bytes, one per
            // leftover byte, plus a latch unless the previous code is 901. Example: 2 bytes
            // followed by 'abcde' after numeric mode give 7 bytes, 5 + 1 = 6, plus 1 for the
            // latch, so 7.
            int nByteCode = len + len_text;
            nByteCode = nByteCode / 6 * 5 + nByteCode % 6;
            if (nPrevCode != SZK_MIXED_LATCH)
            {
                nByteCode++;
            }
            // nSplitCode prices ending the byte run here and leaving the text to text compaction.
            // Continuing the example, 2 bytes cost 2, and 'abcde' costs 4 (latch 900,
            // Upper-to-Lower 27, five letters). With the extra 1 that makes 7, which is not below
            // 7, so the text is absorbed.
            int nSplitCode = len;
            if (len == 1 && nPrevMode == SZK_LOWER_LATCH)
            {
                /* Switch mode (LOWER->BYTE) to process one character */
                nSplitCode = 2 + nTextCode;
            }
            else
            {
                /* Character processing (six bytes are packed in five codewords) */
                nSplitCode = nSplitCode / 6 * 5 + nSplitCode % 6 + (len_text == 0 ? 9999 : nTextCode + 1);	// len_text == 0: no text follows
            }

            // Only the byte run counts toward nRet until the decision below accepts the text as
            // well.
            nRet += len;
            if (nSplitCode < nByteCode || len_text == 0)
            {
                break;
            }
            nRet += len_text;
            nStartPos += len_text;
            // Absorbing moves past the text and loops to collect the next byte run. nPrevCode
            // becomes 66, which is not 901, so later passes still count a latch in nByteCode.
            nPrevCode = SZK_BYTE_MARK;
        }

        // Actual codewords for the nRet bytes. For example, 13 bytes give 2*5 + 1 = 11, plus one
        // for the latch or shift below.
        nCode = nRet / 6 * 5 + nRet % 6;
        // A lone byte met in text compaction is shifted with 913. nNextMode keeps the text mode,
        // so the next text run needs no new 900 and keeps its sub-mode.
        if (nRet == 1 && nPrevMode == SZK_LOWER_LATCH)
        {
            nNextMode = nPrevMode;
            if (nCnvPos != -1)
            {
                this.codewords[nCnvPos++] = SZK_MIXED_CHAR;
            }
            nCode++;
        }
        else if (nPrevMode != SZK_MIXED_LATCH)
        {
            if (nCnvPos != -1)
            {
                // The latch chosen here is also reported back through nNextMode. When the previous
                // mode was 901, no latch is written and nNextMode is left as the caller passed it.
                this.codewords[nCnvPos++] = nNextMode = (nRet % 6 == 0 ? SZK_MIXED_PAD : SZK_MIXED_LATCH);
            }
            nCode++;
        }
        if (nCnvPos != -1)
        {	/* Data storage destination is specified */
            // nStartPos stands at the end of everything taken, so subtracting nRet returns to
            // where the byte data begins.
            nStartPos -= nRet;	// start position of the byte data
            int k = 0;
            // Each full group of six bytes becomes five codewords, as the loop below shows. Any
            // remainder is handled after the loop.
            while (nRet - k >= 6)
            {
                /* 6 bytes of 8-bit data are converted into 5 codewords */
                BigNumber d = (BigNumber)0L;

                for (int j = 0; j < 6; j++)
                {
                    // Reads six bytes as a big-endian base-256 number, which is below 2^48.
                    // It is written as exactly 5 base-900 digits, leading zeros included.
                    d = d * 256L + this.dataBytes[nStartPos + k];
                    k++;
                }
                for (int j = 4; j >= 0; j--)
                {
                    this.codewords[nCnvPos + j] = (short)(long)(d % 900L);
                    d /= 900L;
                }
                nCnvPos += 5;
            }
            /* Copy as it is due to less than 6 bytes */
            for (; k < nRet; k++)
            {
                // Leftover bytes, fewer than six, each become one codeword equal to the byte
                // value, 0 to 255.
                this.codewords[nCnvPos++] = this.dataBytes[nStartPos + k];
            }
        }
        return (nCode);
    }
    /// <summary>
    /// Dry run of ConvertBytes. The local nNextMode only absorbs the mode output.
    /// </summary>
    private int CountBytes(int nStartPos, short nPrevMode, ref int nRet)
    {
        short nNextMode = 0;
        return (ConvertBytes(nStartPos, -1, nPrevMode, ref nNextMode, ref nRet));
    }
    #endregion

    #region Make up the error correction codeword

    /// <summary>
    /// combine error correction codeword
    /// </summary>
    /// <param name="nCwDataS">code word start position</param>
    /// <param name="nStages">Error correction level</param>
    /// <returns></returns>
    /*		Reed-Solomon code
     *
     *	Codewords are computed in the Galois field GF(929);
     *	2^(error_correction_level + 1) codewords are generated
     *	from the coefficients of the generator polynomial.
     */
    private int AppendErrorCorrection(int nCwDataS, int nStages)
    {
        // Divides the data polynomial by the generator in ErrorCorrectionFactors[nStages], using a
        // shift register of nTbl_num cells in calw, all mod 929. The data covers codewords[0], so
        // the length descriptor must be stored before this runs. The negated remainder is written
        // after the data and its count returned.
        int i, j;
        // 800 slots cover the largest level, 8, which needs 512 cells.
        uint[] tbl = new uint[800];//For error correction codeword table
        uint[] calw = new uint[800];//Generation table for error correction code
        // Level 0 gives 2 codewords, level 2 gives 8 and level 8 gives 512. ErrorCorrectionFactors
        // has one row per level 0 to 8, read for this many coefficients.
        int nTbl_num = (int)Math.Pow(2, nStages + 1);//Number of error correction codewords (2-512)

        for (i = 0; i < nTbl_num; i++)
        {
            tbl[i] = (uint)ErrorCorrectionFactors[nStages][i];
        }

        for (i = 0; i < nTbl_num; i++)
        {
            calw[i] = 0;
        }

        for (i = 0; i < nCwDataS; i++)
        {
            uint cw;

            // Feedback term: the incoming data codeword plus the top register cell, mod 929.
            cw = (uint)((calw[nTbl_num - 1] + (this.codewords[i])) % CodewordLimit);
            for (j = nTbl_num - 1; j > 0; j--)
            {
                uint pentap;

                // Subtracts coefficient times feedback by adding its complement mod 929. The final
                // % 929 keeps a product of 0 at 0 instead of 929. Example: coefficient 27 and
                // feedback 40 give 1080 % 929 = 151, whose complement is 778.
                pentap = tbl[nTbl_num - 1 - j] * cw % CodewordLimit;
                pentap = (CodewordLimit - pentap) % CodewordLimit;

                // Each cell takes the cell below it plus its own term, shifting the register up by
                // one.
                calw[j] = (calw[j - 1] + pentap) % CodewordLimit;
            }
            {
                uint pentap;

                // The bottom cell has nothing below it, so it receives only its own term.
                pentap = tbl[nTbl_num - 1] * cw % CodewordLimit;
                pentap = (CodewordLimit - pentap) % CodewordLimit;
                calw[0] = pentap;
            }
        }

        for (j = 0; j < nTbl_num; j++)
        {
            // Negates every remainder cell mod 929, again mapping 0 to 0.
            calw[j] = (CodewordLimit - calw[j]) % CodewordLimit;
        }

        uint tmp;

        j = nCwDataS;
        // The cells are written from slot nCwDataS with the highest cell first. The last write
        // lands at nCwDataS + nTbl_num - 1, which Validate's sizing keeps within the grid.
        for (i = 0; i < nTbl_num; i++)
        {
            tmp = calw[nTbl_num - 1 - i];
            this.codewords[j++] = (short)tmp;
        }
        // number of error correction codewords
        return nTbl_num;
    }

    #endregion

    #region instance method

    /// <summary>
    /// Encodes dataBytes into codewords, sizes the grid and appends error correction, throwing
    /// BarCodeException when the data cannot fit. Each pass prices the compactions at the current
    /// position, runs the cheapest for real, then advances the input index by that choice's length
    /// and the write index by its count. errorLevel, rows and columns are overwritten when they are
    /// -1.
    /// </summary>
    protected override void Validate()
    {
        base.Validate();

        // A new array per call supplies the zero slots that text packing adds into.
        this.codewords = new short[CodewordLimit + this.dataBytes.Length];

        // Starting in text compaction with Upper means a leading text run needs no 900 latch.
        // Resetting textMode drops any sub-mode left by an earlier call.
        short nCurMode = SZK_LOWER_LATCH;   //Char mode (previous time)
        this.textMode = ModeUpper;
        int nCvIdx = 0; //Index of the input data
        // Slot 0 is reserved for the data codeword count, which is written only after padding.
        int nCodeIdx = 1;	//Index of the current codeword

        while (nCvIdx < this.dataBytes.Length)
        {
            // The flags of the byte at the current position decide which compactions are worth
            // pricing.
            byte bType = CharacterModes[this.dataBytes[nCvIdx]];
            int nLen = 0;	// Source data length processed
            int nBestLen = 0;	// Source data length of the chosen mode
            int nCodeLen = 0;	// Codeword count
            // A sentinel large enough that any real count beats it. It also makes the byte
            // comparison below pick bytes when neither text nor numeric applies.
            int nBestCode = 999999;	// Minimum codeword count
            short nNextMode = 0;	// Next mode at the time

            if ((bType & TextModeMask) != 0)
            {
                // Text
                nCodeLen = CountText(nCvIdx, nCurMode, ref nLen);
                if (nLen != 0 && nCodeLen < nBestCode)
                {
                    nNextMode = SZK_LOWER_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            // Numeric replaces text only when it costs strictly fewer codewords and covers at
            // least as many bytes. Example: '12' at the start costs 2 as text (Upper-to-Mixed
            // latch and two digits) and 2 as numeric (902 and one codeword), so the tie keeps
            // text.
            if ((bType & ModeDigit) != 0)
            {
                // Numeric
                nCodeLen = CountNumeric(nCvIdx, nCurMode, ref nLen);
                if (nLen != 0 && nCodeLen < nBestCode && nLen >= nBestLen)
                {
                    nNextMode = SZK_MIXED_BYTE_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            // Byte compaction is always priced. nCodePlus is the cost of carrying the byte run
            // together with the chosen run as bytes, and nCodeSum the cost of the two separately.
            // When the combined form is cheaper, the byte run's own length and count are taken.
            // With no other candidate, nBestCode is 999999, so any byte run is taken.
            nCodeLen = CountBytes(nCvIdx, nCurMode, ref nLen);
            if (nLen != 0)
            {
                int nCodePlus;
                int nCodeSum;

                nCodePlus = nLen + nBestLen;
                nCodePlus = nCodePlus / 6 * 5 + nCodePlus % 6 + (nCurMode != SZK_BYTE_MARK ? 1 : 0);
                nCodeSum = nBestCode + nCodeLen;
                if (nCodePlus < nCodeSum)
                {
                    nNextMode = SZK_MIXED_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            // Runs the chosen conversion at nCodeIdx. nNextMode becomes the previous mode for the
            // next pass, and ConvertBytes may turn it into 924 or keep text mode after a
            // single-byte shift.
            switch (nNextMode)
            {
                case SZK_LOWER_LATCH:
                    nCodeLen = ConvertText(nCvIdx, nCodeIdx, nCurMode, ref nLen);
                    break;

                case SZK_MIXED_BYTE_LATCH:
                    nCodeLen = ConvertNumeric(nCvIdx, nCodeIdx, nCurMode, ref nLen);
                    break;

                case SZK_MIXED_LATCH:
                    nCodeLen = ConvertBytes(nCvIdx, nCodeIdx, nCurMode, ref nNextMode, ref nLen);
                    break;
                // Reached only when no candidate set nNextMode. Without the throw, the indexes
                // would not advance and the loop would repeat.
                default:
                    /* must be not reached */
                    throw new BarCodeException(BarCodeException.EnumErrorCode.InternalErrorPDF417CodeConv);
            }
            nCurMode = nNextMode;
            nCvIdx += nBestLen;
            // The write index advances by the counted codewords, nBestCode, not by the value the
            // conversion call returned.
            nCodeIdx += nBestCode;
        }

        #region Processing of to fit integral appropriately AR [ Adjustment for ratio ]
        // The level is chosen from the write index, which is one more than the data codewords. Up
        // to 40 gives level 2 (8 correction codewords), up to 160 level 3 (16), up to 320 level 4
        // (32), and beyond that level 5 (64).
        if (this.errorLevel == -1)
        {
            if (nCodeIdx <= 40)
            {
                this.errorLevel = 2;
            }
            else if (nCodeIdx <= 160)
            {
                this.errorLevel = 3;
            }
            else if (nCodeIdx <= 320)
            {
                this.errorLevel = 4;
            }
            else
            {
                this.errorLevel = 5;
            }
        }
        #endregion

        int nTblNum;
        int nTCLen1;

        // Example: level 3 gives 16 correction codewords, so a write index of 150 makes a total of
        // 166.
        nTblNum = (int)Math.Pow(2, this.errorLevel + 1);
        nTCLen1 = nCodeIdx + nTblNum;

        // A total above 929 is rejected before any layout is computed.
        if (CodewordLimit < nTCLen1)
        {
            /* Data-codewords & error_control_codewords are larger than the number of codeword */
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }

        #region Automatic calculation of the Packing width
        // Both sizes automatic. rows is a tenth of the total, kept within 1 to 10, and columns is
        // the total divided by rows, rounded up. Example: a total of 166 gives rows 10 and columns
        // 17.
        if (this.rows == -1 && this.columns == -1)
        {
            this.rows = nTCLen1 / 10;
            if (this.rows < 1) this.rows = 1;
            if (this.rows > 10) this.rows = 10;
            this.columns = nTCLen1 / this.rows + (nTCLen1 % this.rows != 0 ? 1 : 0);
            // More than 90 lines: columns is fixed at 90 and reduced one at a time, with rows
            // recomputed each step, until rows times columns is at most 929. The loop throws once
            // rows passes 30.
            if (this.columns > MaxRows)
            {
                this.columns = MaxRows;
                while (true)
                {
                    this.rows = nTCLen1 / this.columns + (nTCLen1 % this.columns != 0 ? 1 : 0);
                    if (this.rows * this.columns <= CodewordLimit) break;

                    if (this.rows > MaxColumns)		// autosize limitter
                    {
                        /* Data-codewords & error_control_codewords are larger than the number of codeword */
                        throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    }
                    this.columns--;
                }
            }
        }
        #endregion
        #region Calculated from the number of columns
        // Only rows automatic. Codewords per line are the total divided by the given line count,
        // rounded up and kept within 1 to 30. Example: a total of 166 with 12 lines gives 14.
        if (this.rows == -1)
        {
            this.rows = nTCLen1 / this.columns + (nTCLen1 % this.columns != 0 ? 1 : 0);
            if (this.rows < 1) this.rows = 1;
            if (this.rows > MaxColumns) this.rows = MaxColumns;
        }
        // Pads with 900 until data plus correction is a multiple of rows, so the last line can be
        // filled. With rows 14, a total of 166 grows to 168.
        while ((nCodeIdx + nTblNum) % this.rows != 0)
        {
            this.codewords[nCodeIdx++] = SZK_LOWER_LATCH;
        }
        #endregion
        #region Calculated from the number of lines
        nTCLen1 = nCodeIdx + nTblNum;
        // Only columns automatic. Lines are the total divided by rows, at least 3, and more than
        // 90 throws. The padding above makes this division exact.
        if (this.columns == -1)
        {
            this.columns = nTCLen1 / this.rows;
            if (this.columns < 3) this.columns = 3;

            if (this.columns > MaxRows)
            {
                /* Data-codewords & error_control_codewords are larger than the number of codeword */
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            }
        }
        // Pads with 900 until the grid is full, leaving exactly nTblNum slots for correction. With
        // 15 per line, 12 lines and level 3, data fills slots up to 163.
        while (nCodeIdx < this.columns * this.rows - nTblNum)   // end conditions
        {
            this.codewords[nCodeIdx] = SZK_LOWER_LATCH;
            nCodeIdx++;
        }

        nTCLen1 = nCodeIdx + nTblNum;
        // Rejects a given grid too small for data plus correction, or a total above 929.
        if (this.rows * this.columns < nTCLen1 || CodewordLimit < nTCLen1)
        {
            /* Data-codewords & error_control_codewords are larger than the number of codeword */
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }
        #endregion

        // number of data codewords
        this.codewords[0] = (short)nCodeIdx;
        // codewords[0] already holds the count, which includes itself and the padding, because the
        // correction covers slots 0 to nCodeIdx - 1.
        AppendErrorCorrection(nCodeIdx, this.errorLevel);
    }

    /// <summary>
    /// Computes the pixel size and fixes ModuleWidth, BarWidth, BarSpacing, messageWidth,
    /// extraSpace and rowHeight for OnAfterPaint. Width is 17 modules per data codeword plus the
    /// header modules. Height is three extraSpace units per drawn line plus two above and two
    /// below.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size sz = new Size(0, 0);
        int i, j;

        // 69 covers start (17), left indicator (17), right indicator (17) and stop (18). 35 covers
        // start, left indicator and a one-module closing bar.
        int header = (Variant == PDF417Type.Simple) ? 69 : 35;
        // i counts tenths of modules across the width. For example, 15 codewords per line in
        // Simple give 2550 + 690 = 3240.
        i = (170 * this.rows + header * 10);

        // Automatic margins add 4 modules (40 tenths), because BarWidth and BarSpacing each become
        // 2 modules below.
        if (this.BarWidth == -1)	// quiet zone not specified (automatic)
        {
            i += 40;
        }

        // 191 is the default module width when none is set.
        if (this.ModuleWidth == -1)
        {
            this.ModuleWidth = 191;
        }

        if (this.ResolutionX != -1)
        {
            this.ScaleSizes();
        }

        // Width left for the modules is CodeSize.Width less any explicit margins, never negative.
        j = this.CodeSize.Width;
        if (this.BarWidth != -1)
            j -= this.BarWidth + this.BarSpacing;
        if (j < 0)
            j = 0;
        // When CodeSize.Width is set, the module width is the available width times 10 over the
        // tenths. For example, 6480 over 3240 gives 20. A smaller result than the current
        // ModuleWidth is replaced by it.
        i = (this.CodeSize.Width == -1) ? this.ModuleWidth : j * 10 / i;

        if (i < this.ModuleWidth)
        {
            i = this.ModuleWidth;
        }
        this.ModuleWidth = i;

        if (this.BarWidth == -1)
        {
            // BarWidth is the left offset and BarSpacing the extra width on the right. When
            // automatic, each is two modules.
            this.BarWidth = this.BarSpacing = this.ModuleWidth * 2;
        }

        // (17 * columns + header) * module width
        this.messageWidth = (17 * this.rows * this.ModuleWidth + header * this.ModuleWidth);

        // width
        sz.Width = this.messageWidth + this.BarWidth + this.BarSpacing;

        // One module converted to the vertical resolution, at least 1. It is the vertical unit for
        // the margins and the line height.
        this.extraSpace = this.ModuleWidth;
        if (this.ResolutionX != -1)
            this.extraSpace = this.extraSpace * this.ResolutionY / this.ResolutionX;
        if (this.extraSpace < 1)
            this.extraSpace = 1;
        // Height
        sz.Height = this.columns * this.extraSpace * 3 + 4 * this.extraSpace;

        // rowHeight comes out as 3 * extraSpace. For example, ModuleWidth 191 with no resolution
        // and 12 lines gives rowHeight 573 and a height of 12*573 + 764 = 7640.
        this.rowHeight = (sz.Height - 4 * this.extraSpace) / this.columns;

        // The height is rebuilt from rowHeight so it equals lines times rowHeight plus the margins
        // exactly.
        sz.Height = this.rowHeight * this.columns + 4 * this.extraSpace;
        return sz;
    }
    /// <summary>
    /// Draws from the state Validate and GetBaseSize leave. Start and stop bars span all lines;
    /// then each line gets its left indicator, rows data codewords and, for Simple, the right
    /// indicator. k is the top of the current line, starting two extraSpace below the top edge. j
    /// is the x position, advanced past spaces without drawing.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int i;
        int j;
        int k;
        int l;

        // The start pattern runs 8,1,1,1,1,1,1,3 modules, alternating bar and space, 17 in all.
        // Only the bars are filled.
        j = this.BarWidth;
        k = this.extraSpace * 2;
        FillBar(j, k, j + ApplyScale(this.ModuleWidth * 8), k + this.rowHeight * this.columns);
        j += this.ModuleWidth * 9;
        FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
        j += this.ModuleWidth * 2;
        FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
        j += this.ModuleWidth * 2;
        FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
        j += this.ModuleWidth * 4;

        if (this.Variant == PDF417Type.Simple)
        {
            // Skips the left indicator, the data and the right indicator, 17 modules per codeword,
            // to reach the stop pattern 7,1,1,3,1,1,1,2,1 (18 modules).
            j += this.ModuleWidth * (17 * this.rows + 17 + 17);
            FillBar(j, k, j + ApplyScale(this.ModuleWidth * 7), k + this.rowHeight * this.columns);
            j += this.ModuleWidth * 8;
            FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
            j += this.ModuleWidth * 4;
            FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
            j += this.ModuleWidth * 2;
            FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
            j += this.ModuleWidth * 3;
            FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
        }
        else
        {
            // Without a right indicator, a single one-module bar after the data ends every line.
            j += this.ModuleWidth * (17 * this.rows + 17);
            FillBar(j, k, j + ApplyScale(this.ModuleWidth), k + this.rowHeight * this.columns);
        }

        // i walks the codewords from slot 0 in order, so line l shows slots l*rows through l*rows
        // + rows - 1, error correction included.
        i = 0;
        {
            uint cluster, pat;

            for (l = 0; l < this.columns; l++)
            { /* For l line */

                // Each line starts after the left margin and the 17-module start pattern.
                j = this.BarWidth + this.ModuleWidth * 17;			/* Location of left end */
                // The cluster table cycles with the line number, so line l uses ClusterPatterns[l
                // % 3]. The indicator value indexes that cluster.
                cluster = ClusterPatterns[l % 3][GetRowIndicator(l, false)];
                // Reads the 17-bit pattern from bit 16 down. Each run of set bits is drawn as a
                // bar that many modules wide, and each run of clear bits only advances j. Every
                // step shifts pat right, so the loop ends after 17 bits.
                pat = 0x10000;
                while (pat != 0)
                {
                    int n;
                    for (n = 0; (cluster & pat) != 0 && pat != 0; n++)
                        pat >>= 1;
                    n *= this.ModuleWidth;
                    FillBar(j, k, j + ApplyScale(n), k + this.rowHeight);
                    j += n;
                    for (n = 0; (cluster & pat) == 0 && pat != 0; n++)
                        pat >>= 1;
                    n *= this.ModuleWidth;
                    j += n;
                }

                // Exactly rows codewords per line, which matches the grid Validate padded to
                // columns * rows.
                for (int c = 0; c < this.rows; c++)
                {
                    // The codeword value indexes the current line's cluster directly, and its 17
                    // bits are walked like the indicator's.
                    cluster = ClusterPatterns[l % 3][this.codewords[i]];
                    pat = 0x10000;
                    while (pat != 0)
                    {
                        int n;
                        for (n = 0; (cluster & pat) != 0 && pat != 0; n++)
                            pat >>= 1;
                        n *= this.ModuleWidth;
                        FillBar(j, k, j + ApplyScale(n), k + this.rowHeight);
                        j += n;
                        for (n = 0; (cluster & pat) == 0 && pat != 0; n++)
                            pat >>= 1;
                        n *= this.ModuleWidth;
                        j += n;
                    }

                    i++;
                }

                if (this.Variant == PDF417Type.Simple)
                {
                    /* Right row indicator */
                    cluster = ClusterPatterns[l % 3][GetRowIndicator(l, true)];
                    pat = 0x10000;
                    while (pat != 0)
                    {
                        int n;
                        for (n = 0; (cluster & pat) != 0 && pat != 0; n++)
                            pat >>= 1;
                        n *= this.ModuleWidth;
                        FillBar(j, k, j + ApplyScale(n), k + this.rowHeight);
                        j += n;
                        for (n = 0; (cluster & pat) == 0 && pat != 0; n++)
                            pat >>= 1;
                        n *= this.ModuleWidth;
                        j += n;
                    }
                }
                // Moves down one line. The start and stop bars drawn above already span every
                // line.
                k += this.rowHeight;
            }
        }
    }

    #endregion

    #region Module-width setting method
    /// <summary>
    /// Set the data module for PDF417 symbol
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool DrawModule(object data)
    {
        // Mirrors Validate's mode selection and grid sizing, returning false where Validate throws
        // and true when data plus correction fit. The level and sizes stay in local variables, and
        // no error correction is computed. A null argument returns false at once.
        if (data == null) return false;

        this.codewords = new short[CodewordLimit + this.dataBytes.Length];

        byte[] barr;
        // A byte array is used as given. Any other object goes through
        // BarCodeRenderer.EncodeToShiftJis, and a null or empty result returns false.
        if (data.GetType().Equals(typeof(byte[])))
        {
            barr = (byte[])data;
        }
        else
        {
            barr = BarCodeRenderer.EncodeToShiftJis(data);
        }

        if (barr == null || barr.Length == 0)
        {
            return false;
        }

        // Local buffer that receives only the 900 padding written below.
        short[] m_szk_src = new short[CodewordLimit + barr.Length];

        short nCurMode = SZK_LOWER_LATCH;   //Char mode (previous time)
        int nCvIdx = 0; //Index of the input data
        int nCodeIdx = 1;	//Index of the current codeword

        while (nCvIdx < barr.Length)
        {
            byte bType = CharacterModes[barr[nCvIdx]];
            int nLen = 0;	// Source data length processed
            int nBestLen = 0;	// Source data length of the chosen mode
            int nCodeLen = 0;	// Codeword count
            int nBestCode = 999999;	// Minimum codeword count
            short nNextMode = 0;	// Next mode at the time

            if ((bType & TextModeMask) != 0)
            {
                // Text
                nCodeLen = CountText(nCvIdx, nCurMode, ref nLen);
                if (nLen != 0 && nCodeLen < nBestCode)
                {
                    nNextMode = SZK_LOWER_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            if ((bType & ModeDigit) != 0)
            {
                // Numeric
                nCodeLen = CountNumeric(nCvIdx, nCurMode, ref nLen);
                if (nLen != 0 && nCodeLen < nBestCode && nLen >= nBestLen)
                {
                    nNextMode = SZK_MIXED_BYTE_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            nCodeLen = CountBytes(nCvIdx, nCurMode, ref nLen);
            if (nLen != 0)
            {
                int nCodePlus;
                int nCodeSum;

                nCodePlus = nLen + nBestLen;
                nCodePlus = nCodePlus / 6 * 5 + nCodePlus % 6 + (nCurMode != SZK_BYTE_MARK ? 1 : 0);
                nCodeSum = nBestCode + nCodeLen;
                if (nCodePlus < nCodeSum)
                {
                    nNextMode = SZK_MIXED_LATCH;
                    nBestCode = nCodeLen;
                    nBestLen = nLen;
                }
            }

            switch (nNextMode)
            {
                case SZK_LOWER_LATCH:
                    nCodeLen = ConvertText(nCvIdx, nCodeIdx, nCurMode, ref nLen);
                    break;

                case SZK_MIXED_BYTE_LATCH:
                    nCodeLen = ConvertNumeric(nCvIdx, nCodeIdx, nCurMode, ref nLen);
                    break;

                case SZK_MIXED_LATCH:
                    nCodeLen = ConvertBytes(nCvIdx, nCodeIdx, nCurMode, ref nNextMode, ref nLen);
                    break;
                default:
                    /* must be not reached */
                    return false;
            }
            nCurMode = nNextMode;
            nCvIdx += nBestLen;
            nCodeIdx += nBestCode;
        }

        #region Processing of to fit integral appropriately AR [ Adjustment for ratio ]
        // Chooses the level by the same thresholds as Validate but keeps it in nStages, so
        // errorLevel keeps its value.
        int nStages = this.errorLevel;
        if (this.errorLevel == -1)
        {
            if (nCodeIdx <= 40)
            {
                nStages = 2;
            }
            else if (nCodeIdx <= 160)
            {
                nStages = 3;
            }
            else if (nCodeIdx <= 320)
            {
                nStages = 4;
            }
            else
            {
                nStages = 5;
            }
        }
        #endregion

        int nTblNum;
        int nTCLen1;
        nTblNum = (int)Math.Pow(2, nStages + 1);
        nTCLen1 = nCodeIdx + nTblNum;

        if (CodewordLimit < nTCLen1)
        {
            /* Data-codewords & error_control_codewords are larger than the number of codeword */
            return false;
        }

        // nCols takes rows (codewords per line) and nRows takes columns (lines). The sizing below
        // follows Validate's under these names, returning false instead of throwing.
        int nCols = this.rows;
        int nRows = this.columns;
        #region Automatic calculation of the Packing width
        if (nCols == -1 && nRows == -1)
        {
            nCols = nTCLen1 / 10;
            if (nCols < 1) nCols = 1;
            if (nCols > 10) nCols = 10;
            nRows = nTCLen1 / nCols + (nTCLen1 % nCols != 0 ? 1 : 0);
            if (nRows > MaxRows)
            {
                nRows = MaxRows;
                while (true)
                {
                    nCols = nTCLen1 / nRows + (nTCLen1 % nRows != 0 ? 1 : 0);
                    if (nCols * nRows <= CodewordLimit) break;

                    if (nCols > MaxColumns)		// autosize limitter
                    {
                        /* Data-codewords & error_control_codewords are larger than the number of codeword */
                        return false;
                    }
                    nRows--;
                }
            }
        }
        #endregion
        #region Calculated from the number of columns
        if (nCols == -1)
        {
            nCols = nTCLen1 / nRows + (nTCLen1 % nRows != 0 ? 1 : 0);
            if (nCols < 1) nCols = 1;
            if (nCols > MaxColumns) nCols = MaxColumns;
        }
        // Pads until data plus correction is a multiple of nCols, as Validate does with rows.
        while ((nCodeIdx + nTblNum) % nCols != 0)
        {
            m_szk_src[nCodeIdx++] = SZK_LOWER_LATCH;
        }
        #endregion
        #region Calculated from the number of lines
        nTCLen1 = nCodeIdx + nTblNum;

        // Force adjust row count fit to column count
        if (nRows == -1)
        {
            nRows = nTCLen1 / nCols;
            if (nRows < 3) nRows = 3;

            if (nRows > MaxRows)
            {
                /* Data-codewords & error_control_codewords are larger than the number of codeword */
                return false;
            }
        }
        while (nCodeIdx < nRows * nCols - nTblNum)   // end conditions
        {
            m_szk_src[nCodeIdx] = SZK_LOWER_LATCH;
            nCodeIdx++;
        }

        // Same bound as Validate: the grid must hold data plus correction, and the total must not
        // exceed 929.
        if (nCols * nRows < nCodeIdx + nTblNum || CodewordLimit < nCodeIdx + nTblNum)
        {
            /* Data-codewords & error_control_codewords are larger than the number of codeword */
            return false;
        }
        #endregion

        return true;
    }
    #endregion

    #region for internal drawing
    // bar patterns of the three clusters
    private static readonly uint[][] ClusterPatterns = new uint[][]{
        new uint[]{120256u, 125680u, 128380u, 120032u, 125560u, 128318u, 108736u, 119920u, 108640u, 86080u, 108592u, 86048u, 110016u, 120560u, 125820u, 109792u, 120440u, 125758u, 88256u, 109680u, 88160u, 89536u, 110320u, 120700u, 89312u, 110200u, 120638u, 89200u, 110140u, 89840u, 110460u, 89720u, 110398u, 89980u, 128506u, 119520u, 125304u, 128190u, 107712u, 119408u, 125244u, 107616u, 119352u, 84032u, 107568u, 119324u, 84000u, 107544u, 83984u, 108256u, 119672u, 125374u, 85184u, 108144u, 119612u, 85088u, 108088u, 119582u, 85040u, 108060u, 85728u, 108408u, 119742u, 85616u, 108348u, 85560u, 108318u, 85880u, 108478u, 85820u, 85790u, 107200u, 119152u, 125116u, 107104u, 119096u, 125086u, 83008u, 107056u, 119068u, 82976u, 107032u, 82960u, 82952u, 83648u, 107376u, 119228u, 83552u, 107320u, 119198u, 83504u, 107292u, 83480u, 83468u, 83824u, 107452u, 83768u, 107422u, 83740u, 83900u, 106848u, 118968u, 125022u, 82496u, 106800u, 118940u, 82464u, 106776u, 118926u, 82448u, 106764u, 82440u, 106758u, 82784u, 106936u, 119006u, 82736u, 106908u, 82712u, 106894u, 82700u, 82694u, 106974u, 82830u, 82240u, 106672u, 118876u, 82208u, 106648u, 118862u, 82192u, 106636u, 82184u, 106630u, 82180u, 82352u, 82328u, 82316u, 82080u, 118830u, 106572u, 106566u, 82050u, 117472u, 124280u, 127678u, 103616u, 117360u, 124220u, 103520u, 117304u, 124190u, 75840u, 103472u, 75808u, 104160u, 117624u, 124350u, 76992u, 104048u, 117564u, 76896u, 103992u, 76848u, 76824u, 77536u, 104312u, 117694u, 77424u, 104252u, 77368u, 77340u, 77688u, 104382u, 77628u, 77758u, 121536u, 126320u, 128700u, 121440u, 126264u, 128670u, 111680u, 121392u, 126236u, 111648u, 121368u, 126222u, 111632u, 121356u, 103104u, 117104u, 124092u, 112320u, 103008u, 117048u, 124062u, 112224u, 121656u, 126366u, 93248u, 74784u, 102936u, 117006u, 93216u, 112152u, 93200u, 75456u, 103280u, 117180u, 93888u, 75360u, 103224u, 117150u, 93792u, 112440u, 121758u, 93744u, 75288u, 93720u, 75632u, 103356u, 94064u, 75576u, 103326u, 94008u, 112542u, 93980u, 75708u, 94140u, 75678u, 94110u, 121184u, 126136u, 128606u, 111168u, 121136u, 126108u, 111136u, 121112u, 126094u, 111120u, 121100u, 111112u, 111108u, 102752u, 116920u, 123998u, 111456u, 102704u, 116892u, 91712u, 74272u, 121244u, 116878u, 91680u, 74256u, 102668u, 91664u, 111372u, 102662u, 74244u, 74592u, 102840u, 116958u, 92000u, 74544u, 102812u, 91952u, 111516u, 102798u, 91928u, 74508u, 74502u, 74680u, 102878u, 92088u, 74652u, 92060u, 74638u, 92046u, 92126u, 110912u, 121008u, 126044u, 110880u, 120984u, 126030u, 110864u, 120972u, 110856u, 120966u, 110852u, 110850u, 74048u, 102576u, 116828u, 90944u, 74016u, 102552u, 116814u, 90912u, 111000u, 121038u, 90896u, 73992u, 102534u, 90888u, 110982u, 90884u, 74160u, 102620u, 91056u, 74136u, 102606u, 91032u, 111054u, 91020u, 74118u, 91014u, 91100u, 91086u, 110752u, 120920u, 125998u, 110736u, 120908u, 110728u, 120902u, 110724u, 110722u, 73888u, 102488u, 116782u, 90528u, 73872u, 102476u, 90512u, 110796u, 102470u, 90504u, 73860u, 90500u, 73858u, 73944u, 90584u, 90572u, 90566u, 120876u, 120870u, 110658u, 102444u, 73800u, 90312u, 90308u, 90306u, 101056u, 116080u, 123580u, 100960u, 116024u, 70720u, 100912u, 115996u, 70688u, 100888u, 70672u, 70664u, 71360u, 101232u, 116156u, 71264u, 101176u, 116126u, 71216u, 101148u, 71192u, 71180u, 71536u, 101308u, 71480u, 101278u, 71452u, 71612u, 71582u, 118112u, 124600u, 127838u, 105024u, 118064u, 124572u, 104992u, 118040u, 124558u, 104976u, 118028u, 104968u, 118022u, 100704u, 115896u, 123486u, 105312u, 100656u, 115868u, 79424u, 70176u, 118172u, 115854u, 79392u, 105240u, 100620u, 79376u, 70152u, 79368u, 70496u, 100792u, 115934u, 79712u, 70448u, 118238u, 79664u, 105372u, 100750u, 79640u, 70412u, 79628u, 70584u, 100830u, 79800u, 70556u, 79772u, 70542u, 70622u, 79838u, 122176u, 126640u, 128860u, 122144u, 126616u, 128846u, 122128u, 126604u, 122120u, 126598u, 122116u, 104768u, 117936u, 124508u, 113472u, 104736u, 126684u, 124494u, 113440u, 122264u, 126670u, 113424u, 104712u, 117894u, 113416u, 122246u, 104706u, 69952u, 100528u, 115804u, 78656u, 69920u, 100504u, 115790u, 96064u, 78624u, 104856u, 117966u, 96032u, 113560u, 122318u, 100486u, 96016u, 78600u, 104838u, 96008u, 69890u, 70064u, 100572u, 78768u, 70040u, 100558u, 96176u, 78744u, 104910u, 96152u, 113614u, 70022u, 78726u, 70108u, 78812u, 70094u, 96220u, 78798u, 122016u, 126552u, 128814u, 122000u, 126540u, 121992u, 126534u, 121988u, 121986u, 104608u, 117848u, 124462u, 113056u, 104592u, 126574u, 113040u, 122060u, 117830u, 113032u, 104580u, 113028u, 104578u, 113026u, 69792u, 100440u, 115758u, 78240u, 69776u, 100428u, 95136u, 78224u, 104652u, 100422u, 95120u, 113100u, 69764u, 95112u, 78212u, 69762u, 78210u, 69848u, 100462u, 78296u, 69836u, 95192u, 78284u, 69830u, 95180u, 78278u, 69870u, 95214u, 121936u, 126508u, 121928u, 126502u, 121924u, 121922u, 104528u, 117804u, 112848u, 104520u, 117798u, 112840u, 121958u, 112836u, 104514u, 112834u, 69712u, 100396u, 78032u, 69704u, 100390u, 94672u, 78024u, 104550u, 94664u, 112870u, 69698u, 94660u, 78018u, 94658u, 78060u, 94700u, 94694u, 126486u, 121890u, 117782u, 104484u, 104482u, 69672u, 77928u, 94440u, 69666u, 77922u, 99680u, 68160u, 99632u, 68128u, 99608u, 115342u, 68112u, 99596u, 68104u, 99590u, 68448u, 99768u, 115422u, 68400u, 99740u, 68376u, 99726u, 68364u, 68358u, 68536u, 99806u, 68508u, 68494u, 68574u, 101696u, 116400u, 123740u, 101664u, 116376u, 101648u, 116364u, 101640u, 116358u, 101636u, 67904u, 99504u, 115292u, 72512u, 67872u, 116444u, 115278u, 72480u, 101784u, 116430u, 72464u, 67848u, 99462u, 72456u, 101766u, 67842u, 68016u, 99548u, 72624u, 67992u, 99534u, 72600u, 101838u, 72588u, 67974u, 68060u, 72668u, 68046u, 72654u, 118432u, 124760u, 127918u, 118416u, 124748u, 118408u, 124742u, 118404u, 118402u, 101536u, 116312u, 105888u, 101520u, 116300u, 105872u, 118476u, 116294u, 105864u, 101508u, 105860u, 101506u, 105858u, 67744u, 99416u, 72096u, 67728u, 116334u, 80800u, 72080u, 101580u, 99398u, 80784u, 105932u, 67716u, 80776u, 72068u, 67714u, 72066u, 67800u, 99438u, 72152u, 67788u, 80856u, 72140u, 67782u, 80844u, 72134u, 67822u, 72174u, 80878u, 126800u, 128940u, 126792u, 128934u, 126788u, 126786u, 118352u, 124716u, 122576u, 126828u, 124710u, 122568u, 126822u, 122564u, 118338u, 122562u, 101456u, 116268u, 105680u, 101448u, 116262u, 114128u, 105672u, 118374u, 114120u, 122598u, 101442u, 114116u, 105666u, 114114u, 67664u, 99372u, 71888u, 67656u, 99366u, 80336u, 71880u, 101478u, 97232u, 80328u, 105702u, 67650u, 97224u, 114150u, 71874u, 97220u, 67692u, 71916u, 67686u, 80364u, 71910u, 97260u, 80358u, 97254u, 126760u, 128918u, 126756u, 126754u, 118312u, 124694u, 122472u, 126774u, 122468u, 118306u, 122466u, 101416u, 116246u, 105576u, 101412u, 113896u, 105572u, 101410u, 113892u, 105570u, 113890u, 67624u, 99350u, 71784u, 101430u, 80104u, 71780u, 67618u, 96744u, 80100u, 71778u, 96740u, 80098u, 96738u, 71798u, 96758u, 126738u, 122420u, 122418u, 105524u, 113780u, 113778u, 71732u, 79988u, 96500u, 96498u, 66880u, 66848u, 98968u, 66832u, 66824u, 66820u, 66992u, 66968u, 66956u, 66950u, 67036u, 67022u, 100000u, 99984u, 115532u, 99976u, 115526u, 99972u, 99970u, 66720u, 98904u, 69024u, 100056u, 98892u, 69008u, 100044u, 69000u, 100038u, 68996u, 66690u, 68994u, 66776u, 98926u, 69080u, 100078u, 69068u, 66758u, 69062u, 66798u, 69102u, 116560u, 116552u, 116548u, 116546u, 99920u, 102096u, 116588u, 115494u, 102088u, 116582u, 102084u, 99906u, 102082u, 66640u, 68816u, 66632u, 98854u, 73168u, 68808u, 66628u, 73160u, 68804u, 66626u, 73156u, 68802u, 66668u, 68844u, 66662u, 73196u, 68838u, 73190u, 124840u, 124836u, 124834u, 116520u, 118632u, 124854u, 118628u, 116514u, 118626u, 99880u, 115478u, 101992u, 116534u, 106216u, 101988u, 99874u, 106212u, 101986u, 106210u, 66600u, 98838u, 68712u, 99894u, 72936u, 68708u, 66594u, 81384u, 72932u, 68706u, 81380u, 72930u, 66614u, 68726u, 72950u, 81398u, 128980u, 128978u, 124820u, 126900u, 124818u, 126898u, 116500u, 118580u, 116498u, 122740u, 118578u, 122738u, 99860u, 101940u, 99858u, 106100u, 101938u, 114420u},
        new uint[]{128352u, 129720u, 125504u, 128304u, 129692u, 125472u, 128280u, 129678u, 125456u, 128268u, 125448u, 128262u, 125444u, 125792u, 128440u, 129758u, 120384u, 125744u, 128412u, 120352u, 125720u, 128398u, 120336u, 125708u, 120328u, 125702u, 120324u, 120672u, 125880u, 128478u, 110144u, 120624u, 125852u, 110112u, 120600u, 125838u, 110096u, 120588u, 110088u, 120582u, 110084u, 110432u, 120760u, 125918u, 89664u, 110384u, 120732u, 89632u, 110360u, 120718u, 89616u, 110348u, 89608u, 110342u, 89952u, 110520u, 120798u, 89904u, 110492u, 89880u, 110478u, 89868u, 90040u, 110558u, 90012u, 89998u, 125248u, 128176u, 129628u, 125216u, 128152u, 129614u, 125200u, 128140u, 125192u, 128134u, 125188u, 125186u, 119616u, 125360u, 128220u, 119584u, 125336u, 128206u, 119568u, 125324u, 119560u, 125318u, 119556u, 119554u, 108352u, 119728u, 125404u, 108320u, 119704u, 125390u, 108304u, 119692u, 108296u, 119686u, 108292u, 108290u, 85824u, 108464u, 119772u, 85792u, 108440u, 119758u, 85776u, 108428u, 85768u, 108422u, 85764u, 85936u, 108508u, 85912u, 108494u, 85900u, 85894u, 85980u, 85966u, 125088u, 128088u, 129582u, 125072u, 128076u, 125064u, 128070u, 125060u, 125058u, 119200u, 125144u, 128110u, 119184u, 125132u, 119176u, 125126u, 119172u, 119170u, 107424u, 119256u, 125166u, 107408u, 119244u, 107400u, 119238u, 107396u, 107394u, 83872u, 107480u, 119278u, 83856u, 107468u, 83848u, 107462u, 83844u, 83842u, 83928u, 107502u, 83916u, 83910u, 83950u, 125008u, 128044u, 125000u, 128038u, 124996u, 124994u, 118992u, 125036u, 118984u, 125030u, 118980u, 118978u, 106960u, 119020u, 106952u, 119014u, 106948u, 106946u, 82896u, 106988u, 82888u, 106982u, 82884u, 82882u, 82924u, 82918u, 124968u, 128022u, 124964u, 124962u, 118888u, 124982u, 118884u, 118882u, 106728u, 118902u, 106724u, 106722u, 82408u, 106742u, 82404u, 82402u, 124948u, 124946u, 118836u, 118834u, 106612u, 106610u, 124224u, 127664u, 129372u, 124192u, 127640u, 129358u, 124176u, 127628u, 124168u, 127622u, 124164u, 124162u, 117568u, 124336u, 127708u, 117536u, 124312u, 127694u, 117520u, 124300u, 117512u, 124294u, 117508u, 117506u, 104256u, 117680u, 124380u, 104224u, 117656u, 124366u, 104208u, 117644u, 104200u, 117638u, 104196u, 104194u, 77632u, 104368u, 117724u, 77600u, 104344u, 117710u, 77584u, 104332u, 77576u, 104326u, 77572u, 77744u, 104412u, 77720u, 104398u, 77708u, 77702u, 77788u, 77774u, 128672u, 129880u, 93168u, 128656u, 129868u, 92664u, 128648u, 129862u, 92412u, 128644u, 128642u, 124064u, 127576u, 129326u, 126368u, 124048u, 129902u, 126352u, 128716u, 127558u, 126344u, 124036u, 126340u, 124034u, 126338u, 117152u, 124120u, 127598u, 121760u, 117136u, 124108u, 121744u, 126412u, 124102u, 121736u, 117124u, 121732u, 117122u, 121730u, 103328u, 117208u, 124142u, 112544u, 103312u, 117196u, 112528u, 121804u, 117190u, 112520u, 103300u, 112516u, 103298u, 112514u, 75680u, 103384u, 117230u, 94112u, 75664u, 103372u, 94096u, 112588u, 103366u, 94088u, 75652u, 94084u, 75650u, 75736u, 103406u, 94168u, 75724u, 94156u, 75718u, 94150u, 75758u, 128592u, 129836u, 91640u, 128584u, 129830u, 91388u, 128580u, 91262u, 128578u, 123984u, 127532u, 126160u, 123976u, 127526u, 126152u, 128614u, 126148u, 123970u, 126146u, 116944u, 124012u, 121296u, 116936u, 124006u, 121288u, 126182u, 121284u, 116930u, 121282u, 102864u, 116972u, 111568u, 102856u, 116966u, 111560u, 121318u, 111556u, 102850u, 111554u, 74704u, 102892u, 92112u, 74696u, 102886u, 92104u, 111590u, 92100u, 74690u, 92098u, 74732u, 92140u, 74726u, 92134u, 128552u, 129814u, 90876u, 128548u, 90750u, 128546u, 123944u, 127510u, 126056u, 128566u, 126052u, 123938u, 126050u, 116840u, 123958u, 121064u, 116836u, 121060u, 116834u, 121058u, 102632u, 116854u, 111080u, 121078u, 111076u, 102626u, 111074u, 74216u, 102646u, 91112u, 74212u, 91108u, 74210u, 91106u, 74230u, 91126u, 128532u, 90494u, 128530u, 123924u, 126004u, 123922u, 126002u, 116788u, 120948u, 116786u, 120946u, 102516u, 110836u, 102514u, 110834u, 73972u, 90612u, 73970u, 90610u, 128522u, 123914u, 125978u, 116762u, 120890u, 102458u, 110714u, 123552u, 127320u, 129198u, 123536u, 127308u, 123528u, 127302u, 123524u, 123522u, 116128u, 123608u, 127342u, 116112u, 123596u, 116104u, 123590u, 116100u, 116098u, 101280u, 116184u, 123630u, 101264u, 116172u, 101256u, 116166u, 101252u, 101250u, 71584u, 101336u, 116206u, 71568u, 101324u, 71560u, 101318u, 71556u, 71554u, 71640u, 101358u, 71628u, 71622u, 71662u, 127824u, 129452u, 79352u, 127816u, 129446u, 79100u, 127812u, 78974u, 127810u, 123472u, 127276u, 124624u, 123464u, 127270u, 124616u, 127846u, 124612u, 123458u, 124610u, 115920u, 123500u, 118224u, 115912u, 123494u, 118216u, 124646u, 118212u, 115906u, 118210u, 100816u, 115948u, 105424u, 100808u, 115942u, 105416u, 118246u, 105412u, 100802u, 105410u, 70608u, 100844u, 79824u, 70600u, 100838u, 79816u, 105446u, 79812u, 70594u, 79810u, 70636u, 79852u, 70630u, 79846u, 129960u, 95728u, 113404u, 129956u, 95480u, 113278u, 129954u, 95356u, 95294u, 127784u, 129430u, 78588u, 128872u, 129974u, 95996u, 78462u, 128868u, 127778u, 95870u, 128866u, 123432u, 127254u, 124520u, 123428u, 126696u, 128886u, 123426u, 126692u, 124514u, 126690u, 115816u, 123446u, 117992u, 115812u, 122344u, 117988u, 115810u, 122340u, 117986u, 122338u, 100584u, 115830u, 104936u, 100580u, 113640u, 104932u, 100578u, 113636u, 104930u, 113634u, 70120u, 100598u, 78824u, 70116u, 96232u, 78820u, 70114u, 96228u, 78818u, 96226u, 70134u, 78838u, 129940u, 94968u, 113022u, 129938u, 94844u, 94782u, 127764u, 78206u, 128820u, 127762u, 95102u, 128818u, 123412u, 124468u, 123410u, 126580u, 124466u, 126578u, 115764u, 117876u, 115762u, 122100u, 117874u, 122098u, 100468u, 104692u, 100466u, 113140u, 104690u, 113138u, 69876u, 78324u, 69874u, 95220u, 78322u, 95218u, 129930u, 94588u, 94526u, 127754u, 128794u, 123402u, 124442u, 126522u, 115738u, 117818u, 121978u, 100410u, 104570u, 112890u, 69754u, 78074u, 94714u, 94398u, 123216u, 127148u, 123208u, 127142u, 123204u, 123202u, 115408u, 123244u, 115400u, 123238u, 115396u, 115394u, 99792u, 115436u, 99784u, 115430u, 99780u, 99778u, 68560u, 99820u, 68552u, 99814u, 68548u, 68546u, 68588u, 68582u, 127400u, 129238u, 72444u, 127396u, 72318u, 127394u, 123176u, 127126u, 123752u, 123172u, 123748u, 123170u, 123746u, 115304u, 123190u, 116456u, 115300u, 116452u, 115298u, 116450u, 99560u, 115318u, 101864u, 99556u, 101860u, 99554u, 101858u, 68072u, 99574u, 72680u, 68068u, 72676u, 68066u, 72674u, 68086u, 72694u, 129492u, 80632u, 105854u, 129490u, 80508u, 80446u, 127380u, 72062u, 127924u, 127378u, 80766u, 127922u, 123156u, 123700u, 123154u, 124788u, 123698u, 124786u, 115252u, 116340u, 115250u, 118516u, 116338u, 118514u, 99444u, 101620u, 99442u, 105972u, 101618u, 105970u, 67828u, 72180u, 67826u, 80884u, 72178u, 80882u, 97008u, 114044u, 96888u, 113982u, 96828u, 96798u, 129482u, 80252u, 130010u, 97148u, 80190u, 97086u, 127370u, 127898u, 128954u, 123146u, 123674u, 124730u, 126842u, 115226u, 116282u, 118394u, 122618u, 99386u, 101498u, 105722u, 114170u, 67706u, 71930u, 80378u, 96632u, 113854u, 96572u, 96542u, 80062u, 96702u, 96444u, 96414u, 96350u, 123048u, 123044u, 123042u, 115048u, 123062u, 115044u, 115042u, 99048u, 115062u, 99044u, 99042u, 67048u, 99062u, 67044u, 67042u, 67062u, 127188u, 68990u, 127186u, 123028u, 123316u, 123026u, 123314u, 114996u, 115572u, 114994u, 115570u, 98932u, 100084u, 98930u, 100082u, 66804u, 69108u, 66802u, 69106u, 129258u, 73084u, 73022u, 127178u, 127450u, 123018u, 123290u, 123834u, 114970u, 115514u, 116602u, 98874u, 99962u, 102138u, 66682u, 68858u, 73210u, 81272u, 106174u, 81212u, 81182u, 72894u, 81342u, 97648u, 114364u, 97592u, 114334u, 97564u, 97550u, 81084u, 97724u, 81054u, 97694u, 97464u, 114270u, 97436u, 97422u, 80990u, 97502u, 97372u, 97358u, 97326u, 114868u, 114866u, 98676u, 98674u, 66292u, 66290u, 123098u, 114842u, 115130u, 98618u, 99194u, 66170u, 67322u, 69310u, 73404u, 73374u, 81592u, 106334u, 81564u, 81550u, 73310u, 81630u, 97968u, 114524u, 97944u, 114510u, 97932u, 97926u, 81500u, 98012u, 81486u, 97998u, 97880u, 114478u, 97868u, 97862u, 81454u, 97902u, 97836u, 97830u, 69470u, 73564u, 73550u, 81752u, 106414u, 81740u, 81734u, 73518u, 81774u, 81708u, 81702u},
        new uint[]{109536u, 120312u, 86976u, 109040u, 120060u, 86496u, 108792u, 119934u, 86256u, 108668u, 86136u, 129744u, 89056u, 110072u, 129736u, 88560u, 109820u, 129732u, 88312u, 109694u, 129730u, 88188u, 128464u, 129772u, 89592u, 128456u, 129766u, 89340u, 128452u, 89214u, 128450u, 125904u, 128492u, 125896u, 128486u, 125892u, 125890u, 120784u, 125932u, 120776u, 125926u, 120772u, 120770u, 110544u, 120812u, 110536u, 120806u, 110532u, 84928u, 108016u, 119548u, 84448u, 107768u, 119422u, 84208u, 107644u, 84088u, 107582u, 84028u, 129640u, 85488u, 108284u, 129636u, 85240u, 108158u, 129634u, 85116u, 85054u, 128232u, 129654u, 85756u, 128228u, 85630u, 128226u, 125416u, 128246u, 125412u, 125410u, 119784u, 125430u, 119780u, 119778u, 108520u, 119798u, 108516u, 108514u, 83424u, 107256u, 119166u, 83184u, 107132u, 83064u, 107070u, 83004u, 82974u, 129588u, 83704u, 107390u, 129586u, 83580u, 83518u, 128116u, 83838u, 128114u, 125172u, 125170u, 119284u, 119282u, 107508u, 107506u, 82672u, 106876u, 82552u, 106814u, 82492u, 82462u, 129562u, 82812u, 82750u, 128058u, 125050u, 119034u, 82296u, 106686u, 82236u, 82206u, 82366u, 82108u, 82078u, 76736u, 103920u, 117500u, 76256u, 103672u, 117374u, 76016u, 103548u, 75896u, 103486u, 75836u, 129384u, 77296u, 104188u, 129380u, 77048u, 104062u, 129378u, 76924u, 76862u, 127720u, 129398u, 77564u, 127716u, 77438u, 127714u, 124392u, 127734u, 124388u, 124386u, 117736u, 124406u, 117732u, 117730u, 104424u, 117750u, 104420u, 104418u, 112096u, 121592u, 126334u, 92608u, 111856u, 121468u, 92384u, 111736u, 121406u, 92272u, 111676u, 92216u, 111646u, 92188u, 75232u, 103160u, 117118u, 93664u, 74992u, 103036u, 93424u, 112252u, 102974u, 93304u, 74812u, 93244u, 74782u, 93214u, 129332u, 75512u, 103294u, 129908u, 129330u, 93944u, 75388u, 129906u, 93820u, 75326u, 93758u, 127604u, 75646u, 128756u, 127602u, 94078u, 128754u, 124148u, 126452u, 124146u, 126450u, 117236u, 121844u, 117234u, 121842u, 103412u, 103410u, 91584u, 111344u, 121212u, 91360u, 111224u, 121150u, 91248u, 111164u, 91192u, 111134u, 91164u, 91150u, 74480u, 102780u, 91888u, 74360u, 102718u, 91768u, 111422u, 91708u, 74270u, 91678u, 129306u, 74620u, 129850u, 92028u, 74558u, 91966u, 127546u, 128634u, 124026u, 126202u, 116986u, 121338u, 102906u, 90848u, 110968u, 121022u, 90736u, 110908u, 90680u, 110878u, 90652u, 90638u, 74104u, 102590u, 91000u, 74044u, 90940u, 74014u, 90910u, 74174u, 91070u, 90480u, 110780u, 90424u, 110750u, 90396u, 90382u, 73916u, 90556u, 73886u, 90526u, 90296u, 110686u, 90268u, 90254u, 73822u, 90334u, 90204u, 90190u, 71136u, 101112u, 116094u, 70896u, 100988u, 70776u, 100926u, 70716u, 70686u, 129204u, 71416u, 101246u, 129202u, 71292u, 71230u, 127348u, 71550u, 127346u, 123636u, 123634u, 116212u, 116210u, 101364u, 101362u, 79296u, 105200u, 118140u, 79072u, 105080u, 118078u, 78960u, 105020u, 78904u, 104990u, 78876u, 78862u, 70384u, 100732u, 79600u, 70264u, 100670u, 79480u, 105278u, 79420u, 70174u, 79390u, 129178u, 70524u, 129466u, 79740u, 70462u, 79678u, 127290u, 127866u, 123514u, 124666u, 115962u, 118266u, 100858u, 113376u, 122232u, 126654u, 95424u, 113264u, 122172u, 95328u, 113208u, 122142u, 95280u, 113180u, 95256u, 113166u, 95244u, 78560u, 104824u, 117950u, 95968u, 78448u, 104764u, 95856u, 113468u, 104734u, 95800u, 78364u, 95772u, 78350u, 95758u, 70008u, 100542u, 78712u, 69948u, 96120u, 78652u, 69918u, 96060u, 78622u, 96030u, 70078u, 78782u, 96190u, 94912u, 113008u, 122044u, 94816u, 112952u, 122014u, 94768u, 112924u, 94744u, 112910u, 94732u, 94726u, 78192u, 104636u, 95088u, 78136u, 104606u, 95032u, 113054u, 95004u, 78094u, 94990u, 69820u, 78268u, 69790u, 95164u, 78238u, 95134u, 94560u, 112824u, 121950u, 94512u, 112796u, 94488u, 112782u, 94476u, 94470u, 78008u, 104542u, 94648u, 77980u, 94620u, 77966u, 94606u, 69726u, 78046u, 94686u, 94384u, 112732u, 94360u, 112718u, 94348u, 94342u, 77916u, 94428u, 77902u, 94414u, 94296u, 112686u, 94284u, 94278u, 77870u, 94318u, 94252u, 94246u, 68336u, 99708u, 68216u, 99646u, 68156u, 68126u, 68476u, 68414u, 127162u, 123258u, 115450u, 99834u, 72416u, 101752u, 116414u, 72304u, 101692u, 72248u, 101662u, 72220u, 72206u, 67960u, 99518u, 72568u, 67900u, 72508u, 67870u, 72478u, 68030u, 72638u, 80576u, 105840u, 118460u, 80480u, 105784u, 118430u, 80432u, 105756u, 80408u, 105742u, 80396u, 80390u, 72048u, 101564u, 80752u, 71992u, 101534u, 80696u, 71964u, 80668u, 71950u, 80654u, 67772u, 72124u, 67742u, 80828u, 72094u, 80798u, 114016u, 122552u, 126814u, 96832u, 113968u, 122524u, 96800u, 113944u, 122510u, 96784u, 113932u, 96776u, 113926u, 96772u, 80224u, 105656u, 118366u, 97120u, 80176u, 105628u, 97072u, 114076u, 105614u, 97048u, 80140u, 97036u, 80134u, 97030u, 71864u, 101470u, 80312u, 71836u, 97208u, 80284u, 71822u, 97180u, 80270u, 97166u, 67678u, 71902u, 80350u, 97246u, 96576u, 113840u, 122460u, 96544u, 113816u, 122446u, 96528u, 113804u, 96520u, 113798u, 96516u, 96514u, 80048u, 105564u, 96688u, 80024u, 105550u, 96664u, 113870u, 96652u, 80006u, 96646u, 71772u, 80092u, 71758u, 96732u, 80078u, 96718u, 96416u, 113752u, 122414u, 96400u, 113740u, 96392u, 113734u, 96388u, 96386u, 79960u, 105518u, 96472u, 79948u, 96460u, 79942u, 96454u, 71726u, 79982u, 96494u, 96336u, 113708u, 96328u, 113702u, 96324u, 96322u, 79916u, 96364u, 79910u, 96358u, 96296u, 113686u, 96292u, 96290u, 79894u, 96310u, 66936u, 99006u, 66876u, 66846u, 67006u, 68976u, 100028u, 68920u, 99998u, 68892u, 68878u, 66748u, 69052u, 66718u, 69022u, 73056u, 102072u, 116574u, 73008u, 102044u, 72984u, 102030u, 72972u, 72966u, 68792u, 99934u, 73144u, 68764u, 73116u, 68750u, 73102u, 66654u, 68830u, 73182u, 81216u, 106160u, 118620u, 81184u, 106136u, 118606u, 81168u, 106124u, 81160u, 106118u, 81156u, 81154u, 72880u, 101980u, 81328u, 72856u, 101966u, 81304u, 106190u, 81292u, 72838u, 81286u, 68700u, 72924u, 68686u, 81372u, 72910u, 81358u, 114336u, 122712u, 126894u, 114320u, 122700u, 114312u, 122694u, 114308u, 114306u, 81056u, 106072u, 118574u, 97696u, 81040u, 106060u, 97680u, 114380u, 106054u, 97672u, 81028u, 97668u, 81026u, 97666u, 72792u, 101934u, 81112u, 72780u, 97752u, 81100u, 72774u, 97740u, 81094u, 97734u, 68654u, 72814u, 81134u, 97774u, 114256u, 122668u, 114248u, 122662u, 114244u, 114242u, 80976u, 106028u, 97488u, 80968u, 106022u, 97480u, 114278u, 97476u, 80962u, 97474u, 72748u, 81004u, 72742u, 97516u, 80998u, 97510u, 114216u, 122646u, 114212u, 114210u, 80936u, 106006u, 97384u, 80932u, 97380u, 80930u, 97378u, 72726u, 80950u, 97398u, 114196u, 114194u, 80916u, 97332u, 80914u, 97330u, 66236u, 66206u, 67256u, 99166u, 67228u, 67214u, 66142u, 67294u, 69296u, 100188u, 69272u, 100174u, 69260u, 69254u, 67164u, 69340u, 67150u, 69326u, 73376u, 102232u, 116654u, 73360u, 102220u, 73352u, 102214u, 73348u, 73346u, 69208u, 100142u, 73432u, 102254u, 73420u, 69190u, 73414u, 67118u, 69230u, 73454u, 106320u, 118700u, 106312u, 118694u, 106308u, 106306u, 73296u, 102188u, 81616u, 106348u, 102182u, 81608u, 73284u, 81604u, 73282u, 81602u, 69164u, 73324u, 69158u, 81644u, 73318u, 81638u, 122792u, 126934u, 122788u, 122786u, 106280u, 118678u, 114536u, 106276u, 114532u, 106274u, 114530u, 73256u, 102166u, 81512u, 73252u, 98024u, 81508u, 73250u, 98020u, 81506u, 98018u, 69142u, 73270u, 81526u, 98038u, 122772u, 122770u, 106260u, 114484u, 106258u, 114482u, 73236u, 81460u, 73234u, 97908u, 81458u, 97906u, 122762u, 106250u, 114458u, 73226u, 81434u, 97850u, 66396u, 66382u, 67416u, 99246u, 67404u, 67398u, 66350u, 67438u, 69456u, 100268u, 69448u, 100262u, 69444u, 69442u, 67372u, 69484u, 67366u, 69478u, 102312u, 116694u, 102308u, 102306u, 69416u, 100246u, 73576u, 102326u, 73572u, 69410u, 73570u, 67350u, 69430u, 73590u, 118740u, 118738u, 102292u, 106420u, 102290u, 106418u, 69396u, 73524u, 69394u, 81780u, 73522u, 81778u, 118730u, 102282u, 106394u, 69386u, 73498u, 81722u, 66476u, 66470u, 67496u, 99286u, 67492u, 67490u, 66454u, 67510u, 100308u, 100306u, 67476u, 69556u, 67474u, 69554u, 116714u}
    };

    // Reed-Solomon coefficients per error correction level
    private static readonly short[][] ErrorCorrectionFactors = new short[][]{
        new short[]{917, 27},
        new short[]{809, 723, 568, 522},
        new short[]{379, 428, 653, 646, 284, 436, 308, 237},
        new short[]{65, 176, 42, 295, 428, 442, 116, 295, 132, 801, 524, 599, 755, 232, 562, 274},
        new short[]{410, 63, 330, 685, 390, 231, 133, 803, 320, 571, 800, 593, 147, 263, 494, 273, 517, 193, 284, 687, 742, 677, 742, 536, 321, 640, 586, 176, 525, 922, 575, 361},
        new short[]{543, 264, 623, 843, 381, 4, 629, 840, 771, 280, 97, 404, 83, 717, 733, 648, 502, 488, 201, 651, 158, 605, 352, 517, 535, 225, 594, 460, 31, 519, 35, 440, 184, 283, 762, 672, 400, 511, 376, 543, 822, 858, 609, 430, 172, 462, 476, 723, 612, 381, 877, 733, 505, 107, 287, 610, 106, 453, 771, 862, 93, 6, 422, 539},
        new short[]{539, 108, 4, 801, 86, 550, 315, 834, 517, 37, 865, 827, 297, 539, 330, 211, 34, 804, 587, 814, 130, 354, 454, 845, 898, 375, 269, 600, 726, 242, 374, 157, 616, 670, 432, 87, 614, 89, 336, 754, 602, 380, 262, 382, 378, 627, 663, 784, 898, 808, 821, 228, 48, 507, 90, 447, 270, 95, 732, 156, 763, 297, 491, 171, 776, 646, 463, 712, 379, 40, 173, 278, 775, 192, 287, 236, 186, 129, 219, 193, 569, 860, 606, 686, 432, 684, 96, 272, 292, 674, 723, 594, 907, 457, 258, 516, 704, 490, 908, 292, 631, 447, 148, 246, 620, 583, 244, 928, 208, 217, 93, 822, 415, 749, 925, 400, 444, 897, 779, 53, 379, 296, 580, 858, 547, 864, 310, 521},
        new short[]{10, 497, 55, 648, 558, 924, 159, 307, 543, 642, 555, 497, 95, 688, 251, 404, 173, 481, 579, 505, 656, 41, 402, 83, 449, 872, 29, 167, 20, 189, 829, 609, 532, 910, 191, 922, 299, 834, 54, 134, 297, 54, 213, 760, 749, 228, 383, 605, 754, 893, 791, 180, 441, 609, 60, 620, 792, 331, 681, 32, 126, 342, 914, 73, 550, 647, 9, 319, 566, 280, 394, 836, 238, 500, 144, 32, 795, 49, 118, 503, 528, 726, 421, 434, 773, 231, 60, 756, 755, 697, 309, 655, 852, 261, 544, 895, 621, 732, 60, 48, 641, 805, 707, 689, 193, 455, 640, 607, 752, 177, 384, 722, 234, 687, 673, 142, 605, 192, 601, 374, 318, 263, 71, 739, 130, 479, 320, 628, 134, 10, 462, 188, 588, 355, 580, 802, 49, 329, 903, 655, 199, 743, 290, 2, 90, 906, 538, 136, 585, 848, 433, 730, 830, 463, 269, 917, 255, 66, 731, 637, 470, 289, 225, 517, 8, 51, 511, 103, 908, 399, 358, 19, 712, 803, 291, 307, 521, 849, 376, 334, 461, 684, 812, 749, 162, 877, 274, 490, 793, 329, 70, 315, 884, 209, 549, 284, 257, 216, 240, 325, 694, 370, 859, 353, 668, 592, 418, 439, 137, 799, 700, 801, 913, 540, 605, 796, 204, 11, 569, 68, 89, 919, 814, 710, 757, 828, 280, 201, 280, 194, 733, 438, 850, 375, 190, 275, 913, 311, 194, 858, 720, 138, 786, 905, 250, 708, 586, 82, 204, 74, 857, 882, 766, 75, 894, 524},
        new short[]{263, 303, 121, 31, 244, 389, 410, 675, 738, 282, 304, 366, 251, 863, 310, 63, 647, 849, 223, 768, 752, 357, 655, 498, 325, 600, 726, 165, 899, 332, 164, 407, 780, 45, 919, 141, 669, 877, 411, 646, 138, 736, 284, 596, 20, 111, 45, 717, 433, 381, 14, 134, 175, 533, 752, 762, 321, 297, 531, 190, 464, 616, 171, 447, 656, 46, 610, 721, 486, 316, 540, 576, 672, 640, 488, 667, 105, 534, 299, 342, 316, 669, 54, 321, 749, 242, 424, 311, 923, 39, 5, 330, 742, 720, 357, 37, 842, 687, 379, 691, 366, 62, 353, 751, 667, 116, 923, 183, 296, 610, 273, 375, 437, 286, 336, 535, 425, 16, 62, 187, 817, 907, 422, 155, 308, 498, 162, 660, 791, 469, 73, 281, 922, 843, 303, 905, 815, 210, 782, 673, 535, 699, 881, 321, 249, 548, 216, 425, 731, 590, 806, 459, 915, 647, 31, 378, 795, 473, 309, 851, 808, 397, 665, 756, 310, 560, 87, 61, 631, 307, 224, 720, 837, 838, 797, 242, 341, 252, 56, 513, 662, 381, 537, 141, 827, 892, 300, 207, 441, 305, 420, 789, 905, 644, 519, 437, 922, 830, 613, 228, 492, 54, 369, 407, 66, 18, 680, 787, 45, 184, 247, 331, 751, 695, 632, 757, 269, 346, 597, 77, 833, 424, 586, 618, 777, 35, 536, 289, 860, 632, 841, 617, 870, 579, 410, 708, 353, 248, 310, 677, 772, 181, 365, 563, 608, 109, 693, 343, 564, 563, 209, 158, 417, 193, 59, 624, 729, 672, 159, 713, 663, 873, 145, 62, 559, 714, 644, 560, 521, 721, 383, 842, 408, 43, 688, 699, 777, 589, 327, 511, 394, 594, 288, 245, 420, 472, 711, 283, 911, 578, 364, 764, 850, 475, 777, 662, 119, 427, 43, 552, 332, 298, 124, 37, 578, 452, 591, 699, 51, 651, 463, 35, 173, 244, 342, 167, 452, 902, 45, 669, 820, 533, 466, 684, 51, 289, 797, 856, 323, 578, 361, 248, 95, 771, 729, 152, 543, 851, 499, 2, 521, 114, 494, 8, 94, 707, 736, 827, 836, 850, 357, 288, 785, 358, 92, 221, 477, 164, 512, 841, 861, 65, 229, 864, 162, 575, 708, 40, 402, 304, 168, 89, 710, 676, 207, 531, 429, 151, 237, 156, 641, 415, 381, 570, 303, 786, 596, 328, 826, 190, 168, 384, 610, 51, 848, 768, 395, 794, 518, 240, 258, 516, 192, 513, 390, 744, 567, 729, 899, 653, 76, 561, 536, 287, 684, 808, 142, 913, 593, 451, 297, 20, 180, 482, 62, 99, 85, 855, 407, 681, 204, 290, 741, 658, 860, 784, 107, 761, 472, 752, 98, 485, 800, 383, 272, 122, 289, 542, 41, 552, 916, 858, 37, 545, 632, 290, 499, 476, 102, 644, 390, 408, 781, 539, 534, 794, 268, 640, 621, 781, 346, 249, 666, 203, 543, 435, 520, 327, 75, 846, 781, 352, 193, 87, 88, 306, 871, 294, 643, 229, 299, 914, 155, 920, 265, 197, 492, 350, 380, 285, 498, 118, 574, 409, 207, 428, 599, 35, 504, 373, 77, 352}
    };

    // characters of the upper, lower, mixed, punctuation and digit modes
    private static readonly string[] ModeCharacters = new string[]{
        "ABCDEFGHIJKLMNOPQRSTUVWXYZ ",
        "abcdefghijklmnopqrstuvwxyz ",
        "0123456789&\r\t,:#-.$/+%*=^\u007F ",
        ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'",
        "0123456789"
    };

    // mode flags of each byte value
    private static byte[] CharacterModes = null;
    #endregion
}

#endregion
