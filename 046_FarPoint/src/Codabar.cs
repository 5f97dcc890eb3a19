/*
 * Encodes a string of Codabar symbols and draws it as characters of seven elements, each narrow
 * (ModuleWidth) or wide (QuietZone, which sizing reuses to hold the wide width). Validate pads to
 * MaxLength and maps each byte through CodabarSymbol to a value. It adds start and stop values of
 * 16 where missing, optionally inserts a modulo-16 check value before the stop, and builds
 * messageText. GetBaseSize counts wide and narrow elements in encodedBytes to size the symbol and
 * writes the chosen widths back; OnAfterPaint draws from them. GetCheckCharacter repeats the
 * encoding to report the check character, while Validate(object) only tests input.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;
using BarCode = FarPoint.Win.Spread.CellType.BarCode;

internal class Codabar : BarCodeRenderer
{
    protected override void Validate()
    {
        base.Validate();

        int iSourceLength = dataBytes.Length;
        int i, iSymbol;
        int iCheckSum = 0;
        int iSource = 0;
        int iCount = 0;
        byte[] codes;

        // MaxLength -1 means no limit. Longer input throws TooBigValue and shorter input is padded
        // with '0'.
        if (MaxLength != -1)
        {
            if (dataBytes.Length > MaxLength)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            if (dataBytes.Length < MaxLength)
            {
                byte[] dta = new byte[MaxLength];
                i = 0;
                int iStart = 0;
                // Zeros go after a leading start symbol (value 16 or more) rather than before it.
                // With MaxLength 6, "a12" becomes "a00012"; "12" with MaxLength 4 becomes "0012".
                if (dataBytes.Length > 0)
                {
                    iSymbol = FindSymbol(dataBytes[0]);
                    if (CodabarSymbol.Symbols[iSymbol].Value >= 16)
                        dta[i++] = dataBytes[iStart++];
                }
                while (i < MaxLength - dataBytes.Length + iStart)
                    dta[i++] = (byte)'0';
                for (; iStart < dataBytes.Length; iStart++)
                    dta[i++] = dataBytes[iStart];
                dataBytes = dta;
            }
        }

        // Leaves room for the data plus an added start and stop, and one more slot for the check
        // value when ShowMessage is set.
        codes = new byte[dataBytes.Length + 2 + (ShowMessage == true ? 1 : 0)];
        i = 0;
        while (i < dataBytes.Length)
        {
            // An unknown byte lands on the final entry, whose Code is 0, and raises BadValue.
            iSymbol = FindSymbol(dataBytes[iSource]);
            if (CodabarSymbol.Symbols[iSymbol].Code == 0)
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);

            // Data that does not open with a start symbol gets value 16 in front, which counts
            // toward the checksum like any other value.
            if (CodabarSymbol.Symbols[iSymbol].Value < 16 && i == 0)
            {
                codes[iCount++] = 16;
                iCheckSum += 16;
            }
            codes[iCount] = CodabarSymbol.Symbols[iSymbol].Value;
            iCheckSum += codes[iCount];
            // A start/stop symbol after the first position is kept as the stop and ends encoding;
            // any bytes after it are dropped.
            if (CodabarSymbol.Symbols[iSymbol].Value >= 16 && i != 0)
            {
                iCount++;
                break;
            }
            i++;
            iSource++;
            iCount++;
        }
        // Adds a stop value of 16 when the last value is a data character.
        if (codes[iCount - 1] < 16)
        {
            codes[iCount++] = 16;
            iCheckSum += 16;
        }

        if (ShowMessage)
        {
            // The check value makes the total a multiple of 16 and is placed just before the stop.
            // For "123", values 16,1,2,3,16 sum to 38; 38 % 16 = 6, so the check is 10, giving
            // 16,1,2,3,10,16.
            int iCheckDigit = iCheckSum % 16;
            if (iCheckDigit != 0)
                iCheckDigit = 16 - iCheckDigit;
            codes[iCount] = codes[iCount - 1];
            codes[iCount - 1] = (byte)iCheckDigit;
            iCount++;
        }

        encodedBytes = new byte[iCount];
        Array.Copy(codes, encodedBytes, iCount);

        // A non-empty Caption replaces the generated text.
        if (Caption != "")
        {
            messageText = Caption;
            return;
        }

        int iLength = encodedBytes.Length;
        messageText = "";
        // Looking up Symbols by value works because each of the first twenty entries sits at the
        // index equal to its value. The example above yields "a123-a".
        for (i = 0; i < iLength; i++)
            messageText += (char)CodabarSymbol.Symbols[encodedBytes[i]].Code;
    }

    /// <summary>
    /// Index in CodabarSymbol.Symbols of the entry for code, or of the final Code 0 entry when
    /// there is none.
    /// </summary>
    private static int FindSymbol(byte code)
    {
        int iSymbol = 0;
        while (CodabarSymbol.Symbols[iSymbol].Code != 0 && CodabarSymbol.Symbols[iSymbol].Code != code)
            iSymbol++;
        return iSymbol;
    }

    /// <summary>
    /// Counts wide and narrow elements over all encoded characters, fits the narrow width to
    /// CodeSize in tenths of a module, and picks the wide width. Returns the size including margins
    /// and the message line. ModuleWidth, QuietZone, BarWidth, BarSpacing, NarrowBar and
    /// MessageFont are written back.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);

        int iDefautUnitWidth, iUnitWidth, iBarStartEndWidth;
        int iBarcodeLenght = encodedBytes.Length;
        // Wide-to-narrow ratio in tenths, so 25 means 2.5. When ModuleWidth and QuietZone are both
        // positive, as after an earlier call, the ratio comes from them: 250 and 625 give 25.
        int iBarWidthRatio = 25;
        bool bHeightSet = NarrowBar != -1;
        bool bFixedWidths = ModuleWidth > 0 && QuietZone > 0;
        if (bFixedWidths)
            iBarWidthRatio = QuietZone * 10 / ModuleWidth;

        int iWideCount = 0;
        int iNarrowCount = 0;
        int iBarcodeWidth;
        // Each encoded value selects a seven-element pattern, where 1 marks a wide element and 0 a
        // narrow one.
        for (int iChar = 0; iChar < iBarcodeLenght; iChar++)
        {
            CodabarPattern bt = CodabarPattern.Patterns[encodedBytes[iChar]];
            for (int iPos = 0; iPos < 7; iPos++)
            {
                if (bt.Bits[iPos] == 1)
                    iWideCount++;
                else
                    iNarrowCount++;
            }
        }

        // Symbol width in tenths of a narrow module: wide elements at the ratio, narrow ones at
        // 10, and one narrow gap between characters. When BarWidth is unset, 200 more covers two
        // ten-module margins.
        iDefautUnitWidth = iWideCount * 10 * iBarWidthRatio / 10 + iNarrowCount * 10 + (iBarcodeLenght - 1) * 10;
        if (BarWidth == -1)
            iDefautUnitWidth += 200;
        if (QuietZone == -1)
            QuietZone = 0;
        // Without a preset NarrowBar the minimum height is 5000, and the height later follows the
        // width.
        if (!bHeightSet)
            NarrowBar = 5000;
        if (ModuleWidth == -1)
            ModuleWidth = (CodeSize.Width != -1) ? 191 : 250;
        if (ResolutionX != -1)
            ScaleSizes();

        iBarcodeWidth = CodeSize.Width;
        if (BarWidth != -1)
            iBarcodeWidth -= BarWidth + BarSpacing;
        if (iBarcodeWidth < 0)
            iBarcodeWidth = 0;

        int iNeedWidth;

        iUnitWidth = (CodeSize.Width != -1) ? iBarcodeWidth * 10 / iDefautUnitWidth : ModuleWidth;
        if (iUnitWidth < ModuleWidth)
            iUnitWidth = ModuleWidth;
        // When fitting to CodeSize, width left over beyond iNeedWidth is shared among three wide
        // elements per character. The result is kept only if it lies between 2.5 and 3.0 narrow
        // widths; otherwise the ratio is used. Example: unit 191 and a share of 600 give 6000/191
        // = 31, so it falls back to (191*25+5)/10 = 478.
        if (!bFixedWidths && CodeSize.Width != -1)
        {
            iNeedWidth = iBarcodeLenght * 6 * iUnitWidth + (iBarcodeLenght - 1) * iUnitWidth + 20 * iUnitWidth;
            if (iBarcodeWidth > iNeedWidth)
                iBarStartEndWidth = (CodeSize.Width - iNeedWidth) / (iBarcodeLenght * 3);
            else
                iBarStartEndWidth = (iUnitWidth * iBarWidthRatio + 5) / 10;

            if (iBarStartEndWidth * 10 / iUnitWidth > 30 ||
                iBarStartEndWidth * 10 / iUnitWidth < 25)
                iBarStartEndWidth = (iUnitWidth * iBarWidthRatio + 5) / 10;
        }
        else
        {
            // Rounds to the nearest whole: unit 250 at ratio 25 gives (6250+5)/10 = 625.
            iBarStartEndWidth = (iUnitWidth * iBarWidthRatio + 5) / 10;
        }
        // The QuietZone given on entry (0 if unset) acts as a floor for the wide width.
        if (iBarStartEndWidth < QuietZone)
            iBarStartEndWidth = QuietZone;
        ModuleWidth = iUnitWidth;
        // From here on, QuietZone holds the wide element width that OnAfterPaint draws.
        QuietZone = iBarStartEndWidth;

        if (BarWidth == -1)
            BarWidth = BarSpacing = ModuleWidth * 10;

        if (MessageFont == null)
        {
            if (ResolutionX == -1)
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 12 / 1000F, GraphicsUnit.Millimeter);
            else
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 12, GraphicsUnit.Pixel);
        }

        // Same element sum as iDefautUnitWidth, now in real widths.
        messageWidth = iWideCount * QuietZone + iNarrowCount * ModuleWidth + (iBarcodeLenght - 1) * ModuleWidth;
        size.Width = messageWidth + BarWidth + BarSpacing;

        extraSpace = ModuleWidth;
        if (ResolutionX != -1)
            extraSpace = extraSpace * ResolutionY / ResolutionX;
        if (extraSpace < 1)
            extraSpace = 1;

        size.Height = 0;
        // Height defaults to 15% of the width and is raised to NarrowBar. Without a resolution,
        // width 20000 gives 3000, which is lifted to the 5000 set above.
        if (!bHeightSet)
        {
            if (ResolutionX != -1)
                size.Height = size.Width * ResolutionY * 15 / 100 / ResolutionX;
            else
                size.Height = size.Width * 15 / 100;
        }
        if (size.Height < NarrowBar)
            size.Height = NarrowBar;
        if (ShowSample)
        {
            ValidateSample();
            size.Height = size.Height + (MeasureMessage().Height + extraSpace);
        }

        if (CodeSize.Width != -1)
            if (size.Height < CodeSize.Height)
                size.Height = CodeSize.Height;

        return size;
    }

    protected override void OnAfterPaint()
    {
        int iBarHeight = ContentSize.Height;
        int iBarcodeLenght = encodedBytes.Length;

        if (ShowSample)
        {
            iBarHeight -= MeasureMessage().Height + extraSpace;
            // Default alignment is drawn centred; the bars then take the height above the message
            // line, starting at y 0.
            DrawMessageWithDefaults(BarWidth, iBarHeight, MessageAlignment == BarCode.MessagePosition.Default ? BarCode.MessagePosition.Center : MessageAlignment);
        }

        int iBarcodeX = BarWidth;
        int iWidth, iChar;
        for (iChar = 0; iChar < iBarcodeLenght; iChar++)
        {
            CodabarPattern bt = CodabarPattern.Patterns[encodedBytes[iChar]];
            for (int iPos = 0; iPos < 7; iPos++)
            {
                // Even positions are bars and odd ones spaces; wide elements use QuietZone as set
                // by GetBaseSize.
                iWidth = bt.Bits[iPos] == 1 ? QuietZone : ModuleWidth;
                if (iPos % 2 == 0)
                    FillBar(iBarcodeX, 0, iBarcodeX + ApplyScale(iWidth), iBarHeight);
                iBarcodeX += iWidth;
            }
            // One narrow gap separates consecutive characters.
            iBarcodeX += ModuleWidth;
        }
    }

    /// <summary>
    /// Tests input without throwing or assigning any field. Returns false for null, empty, longer
    /// than MaxLength, or any byte missing from Symbols. A byte[] is tested as given; anything else
    /// goes through EncodeToShiftJis first.
    /// </summary>
    public bool Validate(object o)
    {
        if (o == null)
            return false;

        byte[] data;

        if (o.GetType().Equals(typeof(byte[])))
            data = (byte[])o;
        else
            data = EncodeToShiftJis(o);

        if (data == null || data.Length == 0)
            return false;

        if (MaxLength != -1 && data.Length > MaxLength)
            return false;

        for (int i = 0; i < data.Length; i++)
        {
            int iSymbol = 0;
            while (CodabarSymbol.Symbols[iSymbol].Code != 0 && CodabarSymbol.Symbols[iSymbol].Code != data[i])
                iSymbol++;
            if (CodabarSymbol.Symbols[iSymbol].Code == 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Repeats the encoding with the check value always included. Returns the count of encoded
    /// values (start, data, check and stop) and the check character. Padding here puts every zero
    /// in front, and bad or too-long input goes to base.GetCheckCharacter instead of throwing. It
    /// overwrites dataBytes, encodedBytes and messageText. For "123" it returns 6 with CheckDigit
    /// '-'.
    /// </summary>
    public override int GetCheckCharacter(out char CheckDigit)
    {
        int iSourceLength = dataBytes.Length;
        int i, iSymbol;
        int iCheckSum = 0;
        int iSource = 0;
        int iCount = 0;
        byte[] codes;
        int iCheckDigit, iLength;

        if (MaxLength != -1)
        {
            if (dataBytes.Length > MaxLength)
            {
                return base.GetCheckCharacter(out CheckDigit);
            }
            if (dataBytes.Length < MaxLength)
            {
                byte[] dta = new byte[MaxLength];
                i = 0;
                while (i < MaxLength - dataBytes.Length)
                    dta[i++] = (byte)'0';
                foreach (byte x in dataBytes)
                    dta[i++] = x;
                dataBytes = dta;
            }
        }

        // Always three extra slots, for start, stop and check.
        codes = new byte[dataBytes.Length + 3];
        i = 0;
        while (i < dataBytes.Length)
        {
            iSymbol = 0;
            while (CodabarSymbol.Symbols[iSymbol].Code != 0 && CodabarSymbol.Symbols[iSymbol].Code != dataBytes[iSource])
                iSymbol++;
            if (CodabarSymbol.Symbols[iSymbol].Code == 0)
            {
                return base.GetCheckCharacter(out CheckDigit);
            }

            if (CodabarSymbol.Symbols[iSymbol].Value < 16 && i == 0)
            {
                codes[iCount++] = 16;
                iCheckSum += 16;
            }
            codes[iCount] = CodabarSymbol.Symbols[iSymbol].Value;
            iCheckSum += codes[iCount];
            if (CodabarSymbol.Symbols[iSymbol].Value >= 16 && i != 0)
            {
                iCount++;
                break;
            }
            i++;
            iSource++;
            iCount++;
        }
        if (codes[iCount - 1] < 16)
        {
            codes[iCount++] = 16;
            iCheckSum += 16;
        }

        iCheckDigit = iCheckSum % 16;
        if (iCheckDigit != 0)
            iCheckDigit = 16 - iCheckDigit;
        codes[iCount] = codes[iCount - 1];
        codes[iCount - 1] = (byte)iCheckDigit;
        iCount++;

        encodedBytes = new byte[iCount];
        Array.Copy(codes, encodedBytes, iCount);

        iLength = encodedBytes.Length;
        messageText = "";
        for (i = 0; i < iLength; i++)
            messageText += (char)CodabarSymbol.Symbols[encodedBytes[i]].Code;

        // The check value sits second from the end, just before the stop.
        CheckDigit = (char)CodabarSymbol.Symbols[encodedBytes[iCount - 2]].Code;
        return encodedBytes.Length;
    }

    /// <summary>
    /// バイナリ表現の用に変換するためのクラスデータ
    /// </summary>
    private struct CodabarPattern
    {
        /// <summary>
        /// Seven element flags per encoded value, where 1 means wide. Patterns is indexed by
        /// encoded value, which runs from 0 to 19.
        /// </summary>
        public byte[] Bits;
        public CodabarPattern(byte b, byte c, byte d, byte e, byte f, byte g, byte h)
        {
            Bits = new byte[7];
            Bits[0] = b;
            Bits[1] = c;
            Bits[2] = d;
            Bits[3] = e;
            Bits[4] = f;
            Bits[5] = g;
            Bits[6] = h;
        }

        public static CodabarPattern[] Patterns =
        {
            new CodabarPattern(0,0,0,0,0,1,1),
            new CodabarPattern(0,0,0,0,1,1,0),
            new CodabarPattern(0,0,0,1,0,0,1),
            new CodabarPattern(1,1,0,0,0,0,0),
            new CodabarPattern(0,0,1,0,0,1,0),
            new CodabarPattern(1,0,0,0,0,1,0),
            new CodabarPattern(0,1,0,0,0,0,1),
            new CodabarPattern(0,1,0,0,1,0,0),
            new CodabarPattern(0,1,1,0,0,0,0),
            new CodabarPattern(1,0,0,1,0,0,0),
            new CodabarPattern(0,0,0,1,1,0,0),
            new CodabarPattern(0,0,1,1,0,0,0),
            new CodabarPattern(1,0,0,0,1,0,1),
            new CodabarPattern(1,0,1,0,0,0,1),
            new CodabarPattern(1,0,1,0,1,0,0),
            new CodabarPattern(0,0,1,0,1,0,1),
            new CodabarPattern(0,0,1,1,0,1,0),
            new CodabarPattern(0,1,0,1,0,0,1),
            new CodabarPattern(0,0,0,1,0,1,1),
            new CodabarPattern(0,0,0,1,1,1,0)
        };
    }

    /// <summary>
    /// Code is the input character byte and Value its encoded value from 0 to 19. Several Codes
    /// share one Value, and the last entry, with Code 0, ends every search.
    /// </summary>
    private struct CodabarSymbol
    {
        public byte Code;
        public byte Value;
        public CodabarSymbol(char a, byte b)
        {
            Code = (byte)a;
            Value = b;
        }

        public static CodabarSymbol[] Symbols =
        {
            new CodabarSymbol('0',0),
            new CodabarSymbol('1',1),
            new CodabarSymbol('2',2),
            new CodabarSymbol('3',3),
            new CodabarSymbol('4',4),
            new CodabarSymbol('5',5),
            new CodabarSymbol('6',6),
            new CodabarSymbol('7',7),
            new CodabarSymbol('8',8),
            new CodabarSymbol('9',9),
            new CodabarSymbol('-',10),
            new CodabarSymbol('$',11),
            new CodabarSymbol(':',12),
            new CodabarSymbol('/',13),
            new CodabarSymbol('.',14),
            new CodabarSymbol('+',15),
            new CodabarSymbol('a',16),
            new CodabarSymbol('b',17),
            new CodabarSymbol('c',18),
            new CodabarSymbol('d',19),
            new CodabarSymbol('\\',11),
            new CodabarSymbol('t',16),
            new CodabarSymbol('A',16),
            new CodabarSymbol('T',16),
            new CodabarSymbol('n',17),
            new CodabarSymbol('B',17),
            new CodabarSymbol('N',17),
            new CodabarSymbol('*',18),
            new CodabarSymbol('C',18),
            new CodabarSymbol('e',19),
            new CodabarSymbol('D',19),
            new CodabarSymbol('E',19),
            new CodabarSymbol('\0',0)
        };
    }
}
