/*
 * Encodes a digit string as an interleaved symbol: each pair of digits is drawn together, the
 * first as bars and the second as the spaces between them, optionally inside a solid frame.
 * Validate pads to MaxLength and stores digit values right-aligned in an even-length encodedBytes.
 * It adds a weighted modulo-10 check digit when ShowMessage is set and builds messageText.
 * GetBaseSize picks narrow and wide widths, frame thickness and total size, writing them to
 * ModuleWidth, QuietZone, bSide and siSide; OnAfterPaint draws from them. GetCheckCharacter
 * repeats the encoding with the check digit always present, while Validate(object) only tests
 * input.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.BarCode;
using BarCode = FarPoint.Win.Spread.CellType.BarCode;

internal class InterleavedTwoOfFive : BarCodeRenderer
{
    /// <summary>
    /// Frame thickness on the left and right: five narrow widths when DrawFrame is set, otherwise
    /// 0.
    /// </summary>
    private int bSide;
    /// <summary>
    /// Frame thickness at top and bottom: five extraSpace units when DrawFrame is set, otherwise 0.
    /// </summary>
    private int siSide;

    /// <summary>
    /// When true, GetBaseSize reserves a border and OnAfterPaint fills it.
    /// </summary>
    public bool DrawFrame = true;

    protected override void Validate()
    {
        base.Validate();

        int iBarcodeLenght, iCheckDigit, iIndex, i;

        // Shorter input gets leading '0' padding up to MaxLength; longer input throws TooBigValue.
        if (MaxLength != -1)
        {
            if (dataBytes.Length > MaxLength)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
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

        // Length is rounded up to even because digits are drawn in pairs, and a leftover front
        // slot stays 0. "1234" with a check digit needs 5 slots, rounded to 6: 0,1,2,3,4,check.
        iBarcodeLenght = dataBytes.Length + (ShowMessage == true ? 1 : 0);
        iBarcodeLenght += iBarcodeLenght % 2;
        encodedBytes = new byte[iBarcodeLenght];

        iCheckDigit = 0;
        i = dataBytes.Length - 1;
        // Digits are copied from the right, so the data ends just before the check slot, or at the
        // end when there is none.
        iIndex = iBarcodeLenght - 1 - (ShowMessage == true ? 1 : 0);
        for (int j = 0; j < dataBytes.Length; j++)
        {
            byte cx = dataBytes[i];
            if (cx < '0' || cx > '9')
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }
            encodedBytes[iIndex] = (byte)(cx - '0');
            // Weights alternate 3,1 starting at the rightmost data digit; a padding zero adds
            // nothing. For "12345", 5*3+4+3*3+2+1*3 = 33, so the check is 10 - 3 = 7.
            iCheckDigit += encodedBytes[iIndex] * (j % 2 == 0 ? 3 : 1);
            i--;
            iIndex--;
        }

        if (ShowMessage)
        {
            // A sum that is already a multiple of 10 gives check 0.
            int iCheckdigit = iCheckDigit % 10;
            if (iCheckdigit != 0)
            {
                iCheckdigit = 10 - iCheckdigit;
            }
            encodedBytes[iBarcodeLenght - 1] = (byte)(iCheckdigit);
        }

        if (Caption != "")
        {
            messageText = Caption;
        }
        else if (MessageAlignment != BarCode.MessagePosition.Default)
        {
            // Non-default alignment shows every encoded digit, including a leading pad zero and
            // the check.
            messageText = "";
            for (i = 0; i < iBarcodeLenght; i++)
                messageText += (char)(encodedBytes[i] + '0');
        }
        else
        {
            // Default alignment groups the data digits in fives counted from the right, then adds
            // a space and the check digit: "12345" with check 7 gives "12345 7". After the loop, i
            // equals the data length, which is the index of the check digit.
            iBarcodeLenght -= ShowMessage == true ? 1 : 0;
            messageText = "";
            for (i = 0; i < iBarcodeLenght; i++)
            {
                if (i != 0 && ((iBarcodeLenght - i) % 5) == 0)
                    messageText += ' ';
                messageText += (char)(encodedBytes[i] + '0');
            }
            if (ShowMessage == true)
            {
                messageText += ' ';
                messageText += (char)(encodedBytes[i] + '0');
            }
        }
    }

    /// <summary>
    /// Fits the module width to CodeSize in tenths and chooses a wide width between 2.5 and 3.0
    /// narrow widths. Returns the size with margins, the message line and, when DrawFrame is set,
    /// the frame on all four sides.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);

        int iDefautUnitWidth, iUnitWidth, iBarStartEndWidth;
        int iBarcodeLenght = encodedBytes.Length;
        int iBarWidthRatio = 25;
        bool bFixedWidths = ModuleWidth > 0 && QuietZone > 0;
        if (bFixedWidths)
            iBarWidthRatio = QuietZone * 10 / ModuleWidth;

        // Width in tenths of a narrow module: each digit has two wide and three narrow elements.
        // Start and stop add six narrow elements (60) and one wide (counted as 25). 200 covers two
        // ten-module margins and 100 the two five-module frame sides.
        iDefautUnitWidth = iBarcodeLenght * 20 * iBarWidthRatio / 10 + iBarcodeLenght * 30 + 60 + 25;
        if (BarWidth == -1)
            iDefautUnitWidth += 200;

        if (DrawFrame)
            iDefautUnitWidth += 100;

        if (QuietZone == -1)
            QuietZone = 0;
        if (ModuleWidth == -1)
            ModuleWidth = (CodeSize.Width != -1) ? 254 : 508;
        if (ResolutionX != -1)
            ScaleSizes();

        int iBarcodeWidth = CodeSize.Width;
        if (BarWidth != -1)
            iBarcodeWidth -= BarWidth + BarSpacing;
        if (iBarcodeWidth < 0)
            iBarcodeWidth = 0;

        int iNeedWidth;

        iUnitWidth = (CodeSize.Width != -1) ? iBarcodeWidth * 10 / iDefautUnitWidth : ModuleWidth;
        if (iUnitWidth < ModuleWidth)
            iUnitWidth = ModuleWidth;
        // Extra width beyond iNeedWidth is shared three ways per digit. A result outside 2.5 to
        // 3.0 narrow widths falls back to the ratio, rounded to the nearest whole.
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
            iBarStartEndWidth = (iUnitWidth * iBarWidthRatio + 5) / 10;
        }
        if (iBarStartEndWidth < QuietZone)
            iBarStartEndWidth = QuietZone;
        ModuleWidth = iUnitWidth;
        // QuietZone now holds the wide element width used by OnAfterPaint.
        QuietZone = iBarStartEndWidth;

        if (BarWidth == -1)
            BarWidth = BarSpacing = ModuleWidth * 10;

        if (MessageFont == null)
        {
            if (ResolutionX == -1)
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 8 / 1000F, GraphicsUnit.Millimeter);
            else
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 8, GraphicsUnit.Pixel);
        }

        // Same sum as iDefautUnitWidth in real widths: two wide and three narrow per digit, four
        // narrow start elements, and a wide bar, narrow space and narrow bar to stop.
        messageWidth = iBarcodeLenght * 2 * QuietZone + iBarcodeLenght * 3 * ModuleWidth + (6 * ModuleWidth + QuietZone);
        size.Width = messageWidth + BarWidth + BarSpacing;

        extraSpace = ModuleWidth;
        if (ResolutionX != -1)
            extraSpace = extraSpace * ResolutionY / ResolutionX;
        if (extraSpace < 1)
            extraSpace = 1;

        // Reset on every call so that turning DrawFrame off removes an earlier frame.
        bSide = 0;
        siSide = 0;

        if (DrawFrame)
        {
            bSide = iUnitWidth * 5;
            siSide = extraSpace * 5;
        }

        size.Height = 0;
        if (NarrowBar == -1)
        {
            int i = ModuleWidth;
            if (ResolutionX != -1)
                i = 25400 * i / ResolutionX + 1;
            // Default bar height from the module: 508 gives 31800*508/1016 = 15900, never less
            // than 12000. With a resolution, the module is converted at 25400 per ResolutionX and
            // the height converted back with ResolutionY.
            NarrowBar = 31800 * i / 1016;
            if (NarrowBar < 12000)
                NarrowBar = 12000;
            if (ResolutionX != -1)
                NarrowBar = NarrowBar * ResolutionY / 25400;
        }
        if (size.Height < NarrowBar)
            size.Height = NarrowBar;
        if (ShowSample)
        {
            ValidateSample();
            size.Height = size.Height + (MeasureMessage().Height + extraSpace);
        }

        // The frame is added on both sides in each direction.
        size.Width += bSide * 2;
        size.Height += siSide * 2;

        if (CodeSize.Width != -1)
            if (size.Height < CodeSize.Height)
                size.Height = CodeSize.Height;

        return size;
    }

    /// <summary>
    /// Tests input without throwing or assigning fields. Returns false for null, empty, over
    /// MaxLength, or any non-digit byte; input that is not a byte[] goes through EncodeToShiftJis
    /// first.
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

        for (int i = data.Length - 1; i >= 0; i--)
        {
            byte cx = data[i];
            if (cx < '0' || cx > '9')
                return false;
        }

        return true;
    }

    /// <summary>
    /// Re-encodes with the check digit always present, overwriting dataBytes, encodedBytes and
    /// messageText. Returns the encoded length minus one, with the check digit as a character. For
    /// "12345" it returns 5 and '7'. Too-long or non-digit input goes to base.GetCheckCharacter.
    /// </summary>
    public override int GetCheckCharacter(out char CheckDigit)
    {
        int iBarcodeLenght, iCheckDigit, iIndex, i, iCheckdigit;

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

        iBarcodeLenght = dataBytes.Length + 1;
        iBarcodeLenght += iBarcodeLenght % 2;
        encodedBytes = new byte[iBarcodeLenght];

        iCheckDigit = 0;
        i = dataBytes.Length - 1;
        // The data ends just before the last slot, which holds the check digit.
        iIndex = iBarcodeLenght - 2;
        for (int j = 0; j < dataBytes.Length; j++)
        {
            byte cx = dataBytes[i];
            if (cx < '0' || cx > '9')
            {
                return base.GetCheckCharacter(out CheckDigit);
            }
            encodedBytes[iIndex] = (byte)(cx - '0');
            iCheckDigit += encodedBytes[iIndex] * (j % 2 == 0 ? 3 : 1);
            i--;
            iIndex--;
        }

        iCheckdigit = iCheckDigit % 10;
        if (iCheckdigit != 0)
        {
            iCheckdigit = 10 - iCheckdigit;
        }
        encodedBytes[iBarcodeLenght - 1] = (byte)(iCheckdigit);

        messageText = "";
        for (i = 0; i < iBarcodeLenght; i++)
            messageText += (char)(encodedBytes[i] + '0');

        CheckDigit = messageText[messageText.Length - 1];
        return encodedBytes.Length - 1;
    }

    protected override void OnAfterPaint()
    {
        int iBarHeight = ContentSize.Height;
        int iBarcodeLenght = encodedBytes.Length;

        int iDescent = 0;

        if (ShowSample)
        {
            iBarHeight -= MeasureMessage().Height + extraSpace;
            // The message is shifted right by the frame thickness.
            DrawMessageWithDefaults(BarWidth + bSide, iBarHeight, MessageAlignment == BarCode.MessagePosition.Default ? BarCode.MessagePosition.Center : MessageAlignment);
        }
        iDescent = siSide;

        // The bars lose the top and bottom frame height and start at y = siSide.
        iBarHeight -= siSide * 2;

        int iBarcodeX, iBarcodeY;
        int iPort, iData;

        iBarcodeX = BarWidth;
        iBarcodeX += bSide;
        iBarcodeY = iDescent;

        // Start pattern: narrow bar, narrow space, narrow bar, narrow space.
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iBarHeight);
        iBarcodeX += ModuleWidth * 2;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iBarHeight);
        iBarcodeX += ModuleWidth * 2;

        // Reads two digits per step, relying on the even length Validate produces. The first
        // digit's five elements become bars and the second digit's become the space after each
        // bar; wide elements use QuietZone.
        for (iPort = 0; iPort < iBarcodeLenght; iPort += 2)
        {
            InterleavedPattern itfLeft = InterleavedPattern.Patterns[encodedBytes[iPort]];
            InterleavedPattern itfRight = InterleavedPattern.Patterns[encodedBytes[iPort + 1]];
            for (iData = 0; iData < 5; iData++)
            {
                int iWidth;
                iWidth = itfLeft.Bits[iData] == 1 ? QuietZone : ModuleWidth;
                FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(iWidth), iBarcodeY + iBarHeight);
                iBarcodeX += iWidth;
                iWidth = itfRight.Bits[iData] == 1 ? QuietZone : ModuleWidth;
                iBarcodeX += iWidth;
            }
        }

        // Stop pattern: wide bar, narrow space, narrow bar.
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(QuietZone), iBarcodeY + iBarHeight);
        iBarcodeX += QuietZone + ModuleWidth;
        FillBar(iBarcodeX, iBarcodeY, iBarcodeX + ApplyScale(ModuleWidth), iBarcodeY + iBarHeight);
        iBarcodeX += ModuleWidth;

        // Adding the right margin and frame makes iBarcodeX the full width, equal to the width
        // from GetBaseSize.
        iBarcodeX += BarSpacing;
        iBarcodeX += bSide;

        // The frame is four filled strips: top, bottom, left and right.
        if (DrawFrame)
        {
            FillBar(0, 0, iBarcodeX, siSide);
            FillBar(0, siSide + iBarHeight, iBarcodeX, siSide * 2 + iBarHeight);
            FillBar(0, 0, bSide, siSide * 2 + iBarHeight);
            FillBar(iBarcodeX - bSide, 0, iBarcodeX, siSide * 2 + iBarHeight);
        }
    }

    //	バイナリ表現の用に変換するためのクラスデータ
    private struct InterleavedPattern
    {
        /// <summary>
        /// Five element flags for one digit, where 1 means wide; Patterns is indexed by digit value
        /// 0 to 9.
        /// </summary>
        public byte[] Bits;
        public InterleavedPattern(byte b, byte c, byte d, byte e, byte f)
        {
            Bits = new byte[5];
            Bits[0] = b;
            Bits[1] = c;
            Bits[2] = d;
            Bits[3] = e;
            Bits[4] = f;
        }
        public static InterleavedPattern[] Patterns =
        {
            new InterleavedPattern(0,0,1,1,0),
            new InterleavedPattern(1,0,0,0,1),
            new InterleavedPattern(0,1,0,0,1),
            new InterleavedPattern(1,1,0,0,0),
            new InterleavedPattern(0,0,1,0,1),
            new InterleavedPattern(1,0,1,0,0),
            new InterleavedPattern(0,1,1,0,0),
            new InterleavedPattern(0,0,0,1,1),
            new InterleavedPattern(1,0,0,1,0),
            new InterleavedPattern(0,1,0,1,0)
        };
    }
}
