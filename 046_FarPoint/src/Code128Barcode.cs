/*
 * Encodes a byte string into a sequence of Code 128 symbol values and draws them as bars. Validate
 * splits the input into runs, picks code set A, B or C for each run, writes set-change or shift
 * values between runs, and stores the result in encodedBytes, adding a modulo-103 check value when
 * ShowMessage is set. GetBaseSize then derives ModuleWidth, BarWidth, the font and the overall
 * size from the number of encoded values. OnAfterPaint uses those sizes and the BarPattern table
 * to draw each value and a closing pattern, so Validate has to run before both. TryEncode repeats
 * the Validate pass on a given value only to report whether it would encode.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType.BarCode;

internal class Code128Barcode : BarCodeRenderer
{
    /// <summary>
    /// Symbol values written straight into the output: 98 sends one character in the other set, 102
    /// is FNC1, and 103–105 open a symbol in set A, B or C. The 103–105 values also serve as the
    /// code-set tags held in codeSet and previousSet while encoding.
    /// </summary>
    protected const byte ShiftCode = 98;
    protected const byte Fnc1Code = 102;
    protected const byte StartCodeA = 103;
    protected const byte StartCodeB = 104;
    protected const byte StartCodeC = 105;
    /// <summary>
    /// Input byte values, all with the high bit set, that mark function characters inside the data.
    /// The run loops map them to per-set symbol values and keep them from switching the input to
    /// binary mode.
    /// </summary>
    protected const byte ExtendedFnc1 = 240;
    protected const byte ExtendedFnc2 = 241;
    protected const byte ExtendedFnc3 = 242;
    protected const byte ExtendedFnc4 = 243;

	/// <summary>
	/// Bytes 0–31 fit only set A, where they map to ch + 64.
	/// </summary>
	private bool IsInControlCodeRange(byte barCode)
	{
		return barCode >= 0 && barCode <= 31;
	}

	/// <summary>
	/// Bytes 96–127 force set B, where they map to ch - 32 (96 becomes 64).
	/// </summary>
	private bool IsInComputerSetRange(byte barCode)
	{
		return barCode >= 96 && barCode <= 127;
	}
	/// <summary>
	/// ASCII digits, tallied toward a possible set C run.
	/// </summary>
	private bool IsInDigitListRange(byte barCode)
	{
		return barCode >= 48 && barCode <= 57;
	}


    /// <summary>
    /// Builds encodedBytes and messageText from dataBytes and isBinaryValue. A high-bit byte that
    /// is neither binary data nor a function marker throws BarCodeException with BadValue.
    /// </summary>
    protected override void Validate()
    {
        base.Validate();

        int length = this.dataBytes.Length;
        // Worst-case capacity is three values per input byte, plus two for the start value and a
        // leading FNC1, plus one for the check value when ShowMessage is on. For 5 input bytes
        // with ShowMessage that is 5*3 + 1 + 2 = 18.
        byte[] buffer = new byte[this.dataBytes.Length * 3 + (this.ShowMessage ? 1 : 0) + 2];
        // position counts consumed bytes and drives the outer loop; index is the matching read
        // offset into dataBytes; count is the next free slot in buffer; previousSet is the set in
        // force, 0 before the start value is written.
        int position = 0;
        int count = 0;
        byte previousSet = 0;
        int index = 0;
        bool leadingFnc1 = false;
        if (!isBinaryValue)
        {
            // A leading 240 is consumed here and written as Fnc1Code right after the first run's
            // start value, instead of being scanned as data.
            if (this.dataBytes[index] == ExtendedFnc1)
            {
                leadingFnc1 = true;
                position++;
                index++;
            }
            else
            {
                // Otherwise any high-bit byte other than 240–243 puts the whole input in binary
                // mode, where high-bit bytes are encoded as extended characters instead of being
                // rejected.
                for (int i = 0; i < this.dataBytes.Length; i++)
                {
                    if ((this.dataBytes[i] & 128) == 128 && this.dataBytes[i] != ExtendedFnc1 && this.dataBytes[i] != ExtendedFnc2 && this.dataBytes[i] != ExtendedFnc3 && this.dataBytes[i] != ExtendedFnc4)
                    {
                        isBinaryValue = true;
                        break;
                    }
                }
            }
        }

        // Each pass encodes one run. The scan loop finds where the run ends and which set it
        // needs, then set-change values and the run's characters are appended to buffer.
        while (position < this.dataBytes.Length)
        {
            // Per-run tallies: codeSet is the set picked so far (0 while only bytes valid in both
            // A and B were seen). countA and countB count bytes that pinned the run to A or B,
            // digitCount and fnc1Count track a trailing digit block, extendedCount counts high-bit
            // bytes, and useShift marks a one-character switch.
            byte codeSet = 0;
            int countA = 0;
            int countB = 0;
            int digitCount = 0;
            int extendedCount = 0;
            int fnc1Count = 0;
            bool useShift = false;
            int end = position;
            int scan = index;
            // end is the absolute position of the byte being scanned; when the loop stops, the run
            // covers position up to end.
            for (; end < this.dataBytes.Length; end++, scan++)
            {
                byte ch = this.dataBytes[scan];
                // In binary mode a high-bit byte is scanned by its low seven bits. A run of such
                // bytes may only begin at the run's first byte, so one found later ends the
                // current run.
                if ((ch & 128) != 0 && isBinaryValue)
                {
                    if (extendedCount == 0 && position != end)
                    {
                        break;
                    }
                    extendedCount++;
                    ch -= 128;
                }
                else
                {
                    // A normal byte after extended bytes ends the extended run.
                    if (extendedCount != 0)
                    {
                        break;
                    }
                    // Digits are only tallied here; whether they become a set C run is decided
                    // after the scan.
                    if (this.IsInDigitListRange(ch))
                    {
                        digitCount++;
                        continue;
                    }
                    // A 240 at an even digit count, before any set is chosen, counts as two digit
                    // slots so the FNC1 can sit inside a set C run; fnc1Count records how many
                    // slots are not real digits.
                    if (ch == ExtendedFnc1 && codeSet == 0 && digitCount % 2 == 0)
                    {
                        fnc1Count++;
                        digitCount += 2;
                        continue;
                    }
                    // Four or more digits followed by a non-digit end the run, so the digit block
                    // can be split off below.
                    if (digitCount >= 4)
                    {
                        break;
                    }
                }
                // Any non-digit resets the digit tally, so only a trailing block of digits is
                // considered for set C.
                fnc1Count = 0;
                digitCount = 0;
                if (this.IsInControlCodeRange(ch))
                {
                    // A control byte after set B was chosen ends the run. If the set before this
                    // run was A and the run holds a single B byte, that byte is sent with a shift
                    // instead of a full set change.
                    if (codeSet == StartCodeB)
                    {
                        if (previousSet != StartCodeA || countB != 1 || extendedCount != 0)
                        {
                            break;
                        }
                        useShift = true;
                        break;
                    }
                    codeSet = StartCodeA;
                    countA++;
                }
                else if (this.IsInComputerSetRange(ch))
                {
                    // Mirror case: a 96–127 byte in a set A run ends it, or turns a lone A byte
                    // after a set B run into a shifted byte.
                    if (codeSet == StartCodeA)
                    {
                        if (previousSet != StartCodeB || countA != 1 || extendedCount != 0)
                        {
                            break;
                        }
                        useShift = true;
                        break;
                    }
                    codeSet = StartCodeB;
                    countB++;
                }
                else if (!isBinaryValue && ch == ExtendedFnc1)
                {
                    switch (codeSet)
                    {
                        case StartCodeA:
                            countA++;
                            break;
                        case StartCodeB:
                            countB++;
                            break;
                    }
                }
                else if (!isBinaryValue && ch == ExtendedFnc2 || ch == ExtendedFnc3 || ch == ExtendedFnc4)
                {
                    if (codeSet != StartCodeA && codeSet != StartCodeB)
                    {
                        // With no set chosen yet, B is picked when the next byte is in 96–127,
                        // otherwise A.
                        codeSet = scan + 1 < this.dataBytes.Length && this.IsInComputerSetRange(this.dataBytes[scan + 1]) ? StartCodeB : StartCodeA;
                    }
                }
                else if ((ch & 128) != 0)
                {
                    // Reached only outside binary mode, by a high-bit byte that matched no
                    // function marker.
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
                }
            }
            // Digit block handling applies when four or more digits end the scan, or when the scan
            // hit the input's end with at least two digits and a byte tally equal to end. Example
            // 'AB1234': the first pass ends with digitCount 4 and end 6, so end drops by 4 to 2
            // and 'AB' is encoded. The next pass starts at 2, sees end - position = 4 and takes
            // set C.
            if (digitCount >= 4 || (end >= this.dataBytes.Length && digitCount - fnc1Count == end && digitCount > 1))
            {
                // Set C takes digits in pairs, so an odd block leaves its last digit out of this
                // run. '12345' becomes a set C run '1234' and a later run for '5'.
                if (digitCount % 2 != 0)
                {
                    digitCount--;
                    end--;
                }
                // If other bytes precede the digit block, this run is cut back to them and the
                // digits are scanned again on the next pass. Otherwise the run is all digits and
                // uses set C.
                if (end - position != digitCount - fnc1Count)
                {
                    end -= digitCount - fnc1Count;
                }
                else
                {
                    codeSet = StartCodeC;
                }
                fnc1Count = 0;
                digitCount = 0;
            }
            if (useShift)
            {
                // A shifted character forms a run of exactly one byte.
                end = position + 1;
            }
            if (codeSet == 0)
            {
                // A run made only of bytes valid in both A and B, such as uppercase letters or
                // fewer than four digits, defaults to set A.
                codeSet = StartCodeA;
            }
            int runLength = end - position;
            if (previousSet == 0)
            {
                // The first run opens the symbol with its start value, taken directly from
                // codeSet, followed by FNC1 when the input began with 240.
                buffer[count++] = codeSet;
                if (leadingFnc1)
                {
                    leadingFnc1 = false;
                    buffer[count++] = Fnc1Code;
                }
            }
            else
            {
                // Later runs write a change value: from A, 100 moves to B and 99 to C; from B, 101
                // moves to A and 99 to C; from C, 101 moves to A and anything else writes 100. A
                // to A and B to B write nothing.
                switch (previousSet)
                {
                    case StartCodeA:
                        if (codeSet == StartCodeB)
                        {
                            // When the byte after the run's first is a control byte, a shift is
                            // written instead of 100 and previousSet stays A.
                            if (position + 1 < this.dataBytes.Length && this.IsInControlCodeRange(this.dataBytes[index + 1]))
                            {
                                useShift = true;
                            }
                            buffer[count++] = useShift ? ShiftCode : (byte)100;
                        }
                        if (codeSet == StartCodeC)
                        {
                            buffer[count++] = 99;
                        }
                        break;
                    case StartCodeB:
                        if (codeSet == StartCodeA)
                        {
                            // Likewise a following 96–127 byte makes the B-to-A move a shift
                            // instead of 101.
                            if (position + 1 < this.dataBytes.Length && this.IsInComputerSetRange(this.dataBytes[index + 1]))
                            {
                                useShift = true;
                            }
                            buffer[count++] = useShift ? ShiftCode : (byte)101;
                        }
                        if (codeSet == StartCodeC)
                        {
                            buffer[count++] = 99;
                        }
                        break;
                    case StartCodeC:
                        buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                        break;
                }
            }
            // After a shift the set in force does not change, so the next run is compared against
            // the old set.
            if (!useShift)
            {
                previousSet = codeSet;
            }
            // Runs of four or more extended bytes are wrapped in two copies of the set's own FNC4
            // value before and after: 101 in A and 100 in B, as the ExtendedFnc4 mapping below
            // writes. Shorter runs get one such value in front of each byte instead.
            if (extendedCount >= 4)
            {
                buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
            }
            // Writes the run's symbol values, advancing index and position together; set C steps
            // two bytes per digit pair.
            for (int j = 0; j < runLength; j++, index++, position++)
            {
                byte ch = this.dataBytes[index];
                if (extendedCount != 0)
                {
                    if (extendedCount < 4)
                    {
                        buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                    }
                    // Extended bytes are encoded by their low seven bits.
                    ch -= 128;
                }

                switch (codeSet)
                {
                    case StartCodeA:
                        // Set A: bytes 32–95 map to ch - 32 (space becomes 0, 'A' 65 becomes 33).
                        // Control bytes 0–31 map to ch + 64 (0 becomes 64, 31 becomes 95), and
                        // function markers map to their set A values.
                        if (ch >= 32 && ch <= 95)
                        {
                            buffer[count++] = (byte)(ch - 32);
                        }
                        else if (!isBinaryValue)
                        {
                            if (ch == ExtendedFnc1)
                            {
                                buffer[count++] = Fnc1Code;
                            }
                            else if (ch == ExtendedFnc2)
                            {
                                buffer[count++] = 97;
                            }
                            else if (ch == ExtendedFnc3)
                            {
                                buffer[count++] = 96;
                            }
                            else if (ch == ExtendedFnc4)
                            {
                                buffer[count++] = 101;
                            }
                            else
                            {
                                buffer[count++] = (byte)(ch + 64);
                            }
                        }
                        else
                        {
                            buffer[count++] = (byte)(ch + 64);
                        }
                        continue;
                    case StartCodeB:
                        // Set B: bytes 32–127 map to ch - 32, so 'a' 97 becomes 65; FNC4 here is
                        // 100 where set A uses 101.
                        if (ch >= 32 && ch <= 95)
                        {
                            buffer[count++] = (byte)(ch - 32);
                        }
                        else if (!isBinaryValue)
                        {
                            if (ch == ExtendedFnc1)
                            {
                                buffer[count++] = Fnc1Code;
                            }
                            else if (ch == ExtendedFnc2)
                            {
                                buffer[count++] = 97;
                            }
                            else if (ch == ExtendedFnc3)
                            {
                                buffer[count++] = 96;
                            }
                            else if (ch == ExtendedFnc4)
                            {
                                buffer[count++] = 100;
                            }
                            else
                            {
                                buffer[count++] = (byte)(ch - 32);
                            }
                        }
                        else
                        {
                            buffer[count++] = (byte)(ch - 32);
                        }
                        continue;
                    case StartCodeC:
                        // Only set C falls through to the pair encoding below.
                        break;
                    default:
                        continue;
                }

                // A 240 inside a set C run is written as FNC1 and consumes one byte.
                if (!isBinaryValue && ch == ExtendedFnc1)
                {
                    buffer[count++] = Fnc1Code;
                }
                else
                {
                    // Two digits become one value 0–99, e.g. '4','7' gives (52-48)*10 + (55-48) =
                    // 47. The extra increments consume the second digit.
                    buffer[count++] = (byte)((this.dataBytes[index] - 48) * 10 + (this.dataBytes[index + 1] - 48));
                    index++;
                    position++;
                    j++;
                }
            }

            if (extendedCount >= 4)
            {
                buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
            }
        }

        if (this.ShowMessage)
        {
            // Weighted modulo-103 check value: the start value and the value after it each weigh
            // 1, and later values weigh their index. For 103, 33, 34, 99, 12, 34 ('AB1234') the
            // sum is 103 + 33 + 68 + 297 + 48 + 170 = 719, and 719 % 103 = 101.
            int decimalValue = buffer[0];
            for (int i = 1; i < count; i++)
                decimalValue += buffer[i] * i;
            buffer[count++] = (byte)(decimalValue % 103);
        }
        // Trims buffer to the values actually written.
        encodedBytes = new byte[count];
        Array.Copy(buffer, encodedBytes, count);
        // The display text is Caption when set, otherwise the input's printable ASCII bytes
        // 32–126, so control, function and high-bit bytes do not show.
        if (this.Caption != "")
            messageText = this.Caption;
        else
        {
            for (int i = 0; i < length; i++)
            {
                byte ch = this.dataBytes[i];
                if (ch >= 32 && ch < 127)
                    messageText = messageText + (char)ch;
            }
        }
    }



    /// <summary>
    /// Fills unset (-1) settings with defaults, derives ModuleWidth, BarWidth, BarSpacing, the
    /// message font, messageWidth and extraSpace from the count of encoded values, and returns the
    /// drawing size.
    /// </summary>
    protected override System.Drawing.Size GetBaseSize()
    {
        System.Drawing.Size result = new System.Drawing.Size(0, 0);
        int length = encodedBytes.Length;
        // Module count times 10: 11 modules per encoded value plus 13 for the closing pattern.
        // Three values give 3*110 + 130 = 460, or 660 once 200 is added for an unset BarWidth.
        int totalModules = length * 11 * 10 + 13 * 10;
        // Checked before the 5000 default is applied, so an unset NarrowBar leaves the height at 0
        // until it is raised to that 5000 floor.
        bool hasNarrowBar = !(this.NarrowBar == -1);
        if (this.BarWidth == -1)
            totalModules = totalModules + 200;
        if (!hasNarrowBar)
            this.NarrowBar = 5000;
        if (ModuleWidth == -1)
            ModuleWidth = this.CodeSize.Width != -1 ? 191 : 250;
        if (this.ResolutionX != -1)
            this.ScaleSizes();
        int availableWidth = this.CodeSize.Width;
        if (this.BarWidth != -1)
            availableWidth = availableWidth - (this.BarWidth + BarSpacing);
        if (availableWidth < 0)
            availableWidth = 0;
        // With a target width, the space left after BarWidth and BarSpacing is divided across
        // totalModules (times 10). The result never drops below ModuleWidth, so a narrow target
        // yields a wider barcode rather than thinner bars.
        int moduleWidth = this.CodeSize.Width != -1 ? availableWidth * 10 / totalModules : ModuleWidth;
        if (moduleWidth < ModuleWidth)
            moduleWidth = ModuleWidth;
        ModuleWidth = moduleWidth;
        if (this.BarWidth == -1)
            this.BarWidth = BarSpacing = ModuleWidth * 10;
        // The default font height is ten module widths: ModuleWidth*10 thousandths of an inch
        // without a resolution, or that many pixels with one.
        if (this.MessageFont == null)
        {
            if (this.ResolutionX == -1)
                this.MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10.0f / 1000.0f, GraphicsUnit.Inch);
            else
                this.MessageFont = new Font("MS UI GOTHIC", (ModuleWidth * 10), GraphicsUnit.Pixel);
        }
        // Barcode width in the same units: for three values and ModuleWidth 250, (33 + 13) * 250 =
        // 11500.
        this.messageWidth = length * 11 * ModuleWidth + 13 * ModuleWidth;
        result.Width = this.messageWidth + this.BarWidth + BarSpacing;
        // The gap between bars and message is one module width, scaled by ResolutionY/ResolutionX
        // and kept at least 1.
        this.extraSpace = ModuleWidth;
        if (this.ResolutionX != -1)
            this.extraSpace = this.extraSpace * this.ResolutionY / this.ResolutionX;
        if (this.extraSpace < 1)
            this.extraSpace = 1;
        result.Height = 0;
        // When NarrowBar was set, bar height is 15% of the width, adjusted for the resolution
        // ratio; width 12000 gives 1800. The result is then raised to at least NarrowBar.
        if (hasNarrowBar)
            result.Height = this.ResolutionX != -1 ? result.Width * this.ResolutionY * 15 / 100 / this.ResolutionX : result.Width * 15 / 100;
        if (result.Height < this.NarrowBar)
            result.Height = this.NarrowBar;
        if (this.ShowSample)
        {
            this.ValidateSample();
            // The message height plus the gap is added below the bars.
            result.Height = result.Height + (this.MeasureMessage().Height + this.extraSpace);
        }
        // A target CodeSize height acts as a floor, not a cap.
        if (this.CodeSize.Width != -1 && result.Height < this.CodeSize.Height)
            result.Height = this.CodeSize.Height;



        return result;
    }

    /// <summary>
    /// Draws the encoded values as bars from left to right, starting at x = BarWidth, then the
    /// closing pattern.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int height = this.ContentSize.Height;
        int length = encodedBytes.Length;
        if (this.ShowSample)
        {
            // The message goes under the bars and its height plus extraSpace is taken off the bar
            // height; alignment 0 is treated as centered.
            height -= this.MeasureMessage().Height + this.extraSpace;
            this.DrawMessageWithDefaults(this.BarWidth, height, this.MessageAlignment == 0 ? FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Center : this.MessageAlignment);
        }
        int x = this.BarWidth;
        for (int i = 0; i < length; i++)
        {
            // Each value's pattern alternates bar and space three times, and a stored width w
            // spans w + 1 modules. Bar lengths go through ApplyScale, but x advances by unscaled
            // module widths.
            BarPattern pattern = BarPattern.Patterns[encodedBytes[i]];
            this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * (pattern.Widths[0] + 1)), height);
            x += ModuleWidth * (pattern.Widths[0] + pattern.Widths[1] + 2);
            this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * (pattern.Widths[2] + 1)), height);
            x += ModuleWidth * (pattern.Widths[2] + pattern.Widths[3] + 2);
            this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * (pattern.Widths[4] + 1)), height);
            x += ModuleWidth * (pattern.Widths[4] + pattern.Widths[5] + 2);
        }
        // Closing pattern: bars of 2, 3, 1 and 2 modules separated by spaces of 3, 1 and 1, 13
        // modules in all, as GetBaseSize assumes.
        this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * 2), height);
        x += ModuleWidth * 5;
        this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * 3), height);
        x += ModuleWidth * 4;
        this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth), height);
        x += ModuleWidth * 2;
        this.FillBar(x, 0, x + this.ApplyScale(ModuleWidth * 2), height);
    }

    /// <summary>
    /// Runs the same run-splitting pass as Validate on a separate value and reports whether it can
    /// be encoded, without storing any result. Null or empty input, an unencodable high-bit byte,
    /// or any exception during the pass all give false.
    /// </summary>
    public virtual bool TryEncode(object data)
    {
        if (data == null)
        {
            return false;
        }

        byte[] array;
        bool isBinary = false;
        // A byte array is taken as binary input directly; anything else is converted with
        // EncodeToShiftJis first.
        if (data.GetType().Equals(typeof(byte[])))
        {
            array = (byte[])data;
            isBinary = true;
        }
        else
        {
            array = EncodeToShiftJis(data);
        }

        if (array == null || array.Length == 0)
        {
            return false;
        }

        int position = 0;
        int index = 0;
        byte previousSet = 0;
        byte[] buffer = new byte[array.Length * 3 + (this.ShowMessage ? 1 : 0) + 2];
        bool leadingFnc1 = false;
        int count = 0;
        if (!isBinary)
        {
            if (array[index] == ExtendedFnc1)
            {
                leadingFnc1 = true;
                position++;
                index++;
            }
            else
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if ((array[i] & 128) == 128 && array[i] != ExtendedFnc1 && array[i] != ExtendedFnc2 && array[i] != ExtendedFnc3 && array[i] != ExtendedFnc4)
                    {
                        isBinary = true;
                        break;
                    }
                }
            }
        }

        // Any exception from the pass, including out-of-range indexes, becomes a false result.
        try
        {
            // The scan and emit steps below match Validate's loop step for step, so a change to
            // one needs the same change in the other.
            while (position < array.Length)
            {
                byte codeSet = 0;
                int countA = 0;
                int countB = 0;
                int digitCount = 0;
                int extendedCount = 0;
                int fnc1Count = 0;
                bool useShift = false;
                int end = position;
                int scan = index;
                for (; end < array.Length; end++, scan++)
                {
                    byte ch = array[scan];
                    if ((ch & 128) != 0 & isBinary)
                    {
                        if (extendedCount == 0 && position != end)
                        {
                            break;
                        }
                        extendedCount++;
                        ch -= 128;
                    }
                    else
                    {
                        if (extendedCount != 0)
                        {
                            break;
                        }
                        if (this.IsInDigitListRange(ch))
                        {
                            digitCount++;
                            continue;
                        }
                        if (ch == ExtendedFnc1 && codeSet == 0 && digitCount % 2 == 0)
                        {
                            fnc1Count++;
                            digitCount += 2;
                            continue;
                        }
                        if (digitCount >= 4)
                        {
                            break;
                        }
                    }
                    fnc1Count = 0;
                    digitCount = 0;
                    if (this.IsInControlCodeRange(ch))
                    {
                        if (codeSet == StartCodeB)
                        {
                            if (previousSet != StartCodeA || countB != 1 || extendedCount != 0)
                            {
                                break;
                            }
                            useShift = true;
                            break;
                        }
                        codeSet = StartCodeA;
                        countA++;
                    }
                    else if (this.IsInComputerSetRange(ch))
                    {
                        if (codeSet == StartCodeA)
                        {
                            if (previousSet != StartCodeB || countA != 1 || extendedCount != 0)
                            {
                                break;
                            }
                            useShift = true;
                            break;
                        }
                        codeSet = StartCodeB;
                        countB++;
                    }
                    else if (!isBinary && ch == ExtendedFnc1)
                    {
                        switch (codeSet)
                        {
                            case StartCodeA:
                                countA++;
                                break;
                            case StartCodeB:
                                countB++;
                                break;
                        }
                    }
                    else if (!isBinary && ch == ExtendedFnc2 || ch == ExtendedFnc3 || ch == ExtendedFnc4)
                    {
                        if (codeSet != StartCodeA && codeSet != StartCodeB)
                        {
                            codeSet = end <= array.Length && this.IsInComputerSetRange(array[scan + 1]) ? StartCodeB : StartCodeA;
                        }
                    }
                    else if ((ch & 128) != 0)
                    {
                        // Where Validate throws BadValue, this returns false.
                        return false;
                    }
                }
                if (digitCount >= 4 || (end >= array.Length && digitCount - fnc1Count == end && digitCount > 1))
                {
                    if (digitCount % 2 != 0)
                    {
                        digitCount--;
                        end--;
                    }
                    if (end - position != digitCount - fnc1Count)
                    {
                        end -= digitCount - fnc1Count;
                    }
                    else
                    {
                        codeSet = StartCodeC;
                    }
                    fnc1Count = 0;
                    digitCount = 0;
                }
                if (useShift)
                {
                    end = position + 1;
                }
                if (codeSet == 0)
                {
                    codeSet = StartCodeA;
                }
                int runLength = end - position;
                if (previousSet == 0)
                {
                    buffer[count++] = codeSet;
                    if (leadingFnc1)
                    {
                        leadingFnc1 = false;
                        buffer[count++] = Fnc1Code;
                    }
                }
                else
                {
                    switch (previousSet)
                    {
                        case StartCodeA:
                            if (codeSet == StartCodeB)
                            {
                                if (position + 1 < array.Length && this.IsInControlCodeRange(array[index + 1]))
                                {
                                    useShift = true;
                                }
                                buffer[count++] = useShift ? ShiftCode : (byte)100;
                            }
                            if (codeSet == StartCodeC)
                            {
                                buffer[count++] = 99;
                            }
                            break;
                        case StartCodeB:
                            if (codeSet == StartCodeA)
                            {
                                if (position + 1 < array.Length && this.IsInComputerSetRange(array[index + 1]))
                                {
                                    useShift = true;
                                }
                                buffer[count++] = useShift ? ShiftCode : (byte)101;
                            }
                            if (codeSet == StartCodeC)
                            {
                                buffer[count++] = 99;
                            }
                            break;
                        case StartCodeC:
                            buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                            break;
                    }
                }
                if (!useShift)
                {
                    previousSet = codeSet;
                }
                if (extendedCount >= 4)
                {
                    buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                    buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                }

                for (int i = 0; i < runLength; i++, index++, position++)
                {
                    byte ch = array[index];
                    if (extendedCount != 0)
                    {
                        if (extendedCount < 4)
                        {
                            buffer[count++] = (byte)(codeSet == StartCodeA ? 101 : 100);
                        }
                        ch -= 128;
                    }

                    switch (codeSet)
                    {
                        case StartCodeA:
                            if (ch >= 32 && ch <= 95)
                            {
                                buffer[count++] = (byte)(ch - 32);
                            }
                            else if (!isBinaryValue)
                            {
                                if (ch == ExtendedFnc1)
                                {
                                    buffer[count++] = Fnc1Code;
                                }
                                else if (ch == ExtendedFnc2)
                                {
                                    buffer[count++] = 97;
                                }
                                else if (ch == ExtendedFnc3)
                                {
                                    buffer[count++] = 96;
                                }
                                else if (ch == ExtendedFnc4)
                                {
                                    buffer[count++] = 101;
                                }
                            }
                            else
                            {
                                buffer[count++] = (byte)(ch + 64);
                            }
                            continue;
                        case StartCodeB:
                            if (ch >= 32 && ch <= 95)
                            {
                                buffer[count++] = (byte)(ch - 32);
                            }
                            else if (!isBinary)
                            {
                                if (ch == ExtendedFnc1)
                                {
                                    buffer[count++] = Fnc1Code;
                                }
                                else if (ch == ExtendedFnc2)
                                {
                                    buffer[count++] = 97;
                                }
                                else if (ch == ExtendedFnc3)
                                {
                                    buffer[count++] = 96;
                                }
                                else if (ch == ExtendedFnc4)
                                {
                                    buffer[count++] = 100;
                                }
                                else
                                {
                                    buffer[count++] = (byte)(ch - 32);
                                }
                            }
                            else
                            {
                                buffer[count++] = (byte)(ch - 32);
                            }
                            continue;
                        case StartCodeC:
                            break;
                        default:
                            continue;
                    }
                    if (!isBinary && ch == ExtendedFnc1)
                    {
                        buffer[count++] = Fnc1Code;
                    }
                    else
                    {
                        buffer[count++] = (byte)((array[index] - 48) * 10 + (array[index + 1] - 48));
                        index++;
                        position++;
                        i++;
                    }
                }
            }
        }
        catch
        {
            return false;
        }
        // True once every byte has been assigned to a run.
        return true;
    }

    public Code128Barcode()
    {

    }

    /// <summary>
    /// One entry of the pattern table: six element widths starting with a bar, each stored one less
    /// than its module count.
    /// </summary>
    private struct BarPattern
    {
        public byte[] Widths;
        public BarPattern(byte a, byte b, byte c, byte d, byte e, byte f)
        {
            this.Widths = new byte[6];
            this.Widths[0] = a;
            this.Widths[1] = b;
            this.Widths[2] = c;
            this.Widths[3] = d;
            this.Widths[4] = e;
            this.Widths[5] = f;
        }

        /// <summary>
        /// Indexed by symbol value, so each value in encodedBytes selects its entry here.
        /// </summary>
        public static BarPattern[] Patterns = new BarPattern[]
        {
            new BarPattern(1, 0, 1, 1, 1, 1), new BarPattern(1, 1, 1, 0, 1, 1), new BarPattern(1, 1, 1, 1, 1, 0), new BarPattern(0, 1, 0, 1, 1, 2), new BarPattern(0, 1, 0, 2, 1, 1), new BarPattern(0, 2, 0, 1, 1, 1), new BarPattern(0, 1, 1, 1, 0, 2), new BarPattern(0, 1, 1, 2, 0, 1), new BarPattern(0, 2, 1, 1, 0, 1), new BarPattern(1, 1, 0, 1, 0, 2), new BarPattern(1, 1, 0, 2, 0, 1), new BarPattern(1, 2, 0, 1, 0, 1), new BarPattern(0, 0, 1, 1, 2, 1), new BarPattern(0, 1, 1, 0, 2, 1), new BarPattern(0, 1, 1, 1, 2, 0), new BarPattern(0, 0, 2, 1, 1, 1), new BarPattern(0, 1, 2, 0, 1, 1), new BarPattern(0, 1, 2, 1, 1, 0), new BarPattern(1, 1, 2, 1, 0, 0), new BarPattern(1, 1, 0, 0, 2, 1), new BarPattern(1, 1, 0, 1, 2, 0), new BarPattern(1, 0, 2, 1, 0, 1), new BarPattern(1, 1, 2, 0, 0, 1), new BarPattern(2, 0, 1, 0, 2, 0), new BarPattern(2, 0, 0, 1, 1, 1), new BarPattern(2, 1, 0, 0, 1, 1), new BarPattern(2, 1, 0, 1, 1, 0), new BarPattern(2, 0, 1, 1, 0, 1), new BarPattern(2, 1, 1, 0, 0, 1), new BarPattern(2, 1, 1, 1, 0, 0), new BarPattern(1, 0, 1, 0, 1, 2), new BarPattern(1, 0, 1, 2, 1, 0), new BarPattern(1, 2, 1, 0, 1, 0), new BarPattern(0, 0, 0, 2, 1, 2), new BarPattern(0, 2, 0, 0, 1, 2), new BarPattern(0, 2, 0, 2, 1, 0), new BarPattern(0, 0, 1, 2, 0, 2), new BarPattern(0, 2, 1, 0, 0, 2), new BarPattern(0, 2, 1, 2, 0, 0), new BarPattern(1, 0, 0, 2, 0, 2), new BarPattern(1, 2, 0, 0, 0, 2), new BarPattern(1, 2, 0, 2, 0, 0), new BarPattern(0, 0, 1, 0, 2, 2), new BarPattern(0, 0, 1, 2, 2, 0), new BarPattern(0, 2, 1, 0, 2, 0), new BarPattern(0, 0, 2, 0, 1, 2), new BarPattern(0, 0, 2, 2, 1, 0), new BarPattern(0, 2, 2, 0, 1, 0), new BarPattern(2, 0, 2, 0, 1, 0), new BarPattern(1, 0, 0, 2, 2, 0), new BarPattern(1, 2, 0, 0, 2, 0), new BarPattern(1, 0, 2, 0, 0, 2), new BarPattern(1, 0, 2, 2, 0, 0), new BarPattern(1, 0, 2, 0, 2, 0), new BarPattern(2, 0, 0, 0, 1, 2), new BarPattern(2, 0, 0, 2, 1, 0), new BarPattern(2, 2, 0, 0, 1, 0), new BarPattern(2, 0, 1, 0, 0, 2), new BarPattern(2, 0, 1, 2, 0, 0), new BarPattern(2, 2, 1, 0, 0, 0), new BarPattern(2, 0, 3, 0, 0, 0), new BarPattern(1, 1, 0, 3, 0, 0), new BarPattern(3, 2, 0, 0, 0, 0), new BarPattern(0, 0, 0, 1, 1, 3), new BarPattern(0, 0, 0, 3, 1, 1), new BarPattern(0, 1, 0, 0, 1, 3), new BarPattern(0, 1, 0, 3, 1, 0), new BarPattern(0, 3, 0, 0, 1, 1), new BarPattern(0, 3, 0, 1, 1, 0), new BarPattern(0, 0, 1, 1, 0, 3), new BarPattern(0, 0, 1, 3, 0, 1), new BarPattern(0, 1, 1, 0, 0, 3), new BarPattern(0, 1, 1, 3, 0, 0), new BarPattern(0, 3, 1, 0, 0, 1), new BarPattern(0, 3, 1, 1, 0, 0), new BarPattern(1, 3, 0, 1, 0, 0), new BarPattern(1, 1, 0, 0, 0, 3), new BarPattern(3, 0, 2, 0, 0, 0), new BarPattern(1, 3, 0, 0, 0, 1), new BarPattern(0, 2, 3, 0, 0, 0), new BarPattern(0, 0, 0, 1, 3, 1), new BarPattern(0, 1, 0, 0, 3, 1), new BarPattern(0, 1, 0, 1, 3, 0), new BarPattern(0, 0, 3, 1, 0, 1), new BarPattern(0, 1, 3, 0, 0, 1), new BarPattern(0, 1, 3, 1, 0, 0), new BarPattern(3, 0, 0, 1, 0, 1), new BarPattern(3, 1, 0, 0, 0, 1), new BarPattern(3, 1, 0, 1, 0, 0), new BarPattern(1, 0, 1, 0, 3, 0), new BarPattern(1, 0, 3, 0, 1, 0), new BarPattern(3, 0, 1, 0, 1, 0), new BarPattern(0, 0, 0, 0, 3, 2), new BarPattern(0, 0, 0, 2, 3, 0), new BarPattern(0, 2, 0, 0, 3, 0), new BarPattern(0, 0, 3, 0, 0, 2), new BarPattern(0, 0, 3, 2, 0, 0), new BarPattern(3, 0, 0, 0, 0, 2), new BarPattern(3, 0, 0, 2, 0, 0), new BarPattern(0, 0, 2, 0, 3, 0), new BarPattern(0, 0, 3, 0, 2, 0), new BarPattern(2, 0, 0, 0, 3, 0), new BarPattern(3, 0, 0, 0, 2, 0), new BarPattern(1, 0, 0, 3, 0, 1), new BarPattern(1, 0, 0, 1, 0, 3), new BarPattern(1, 0, 0, 1, 2, 1)
        };
    }
}
