/*
 * Builds an 8-digit code of digits only, then draws a start guard, six data digits and an end
 * guard, with optional digit text. Validate right-aligns the digits into encodedBytes; when
 * ShowMessage is set it takes one digit fewer and computes the last digit as a check digit over an
 * 11-digit expanded form. GetBaseSize settles ModuleWidth, margins, font and height from those
 * fields, and OnAfterPaint draws with them, so Validate must run first. GetCheckCharacter repeats
 * the check-digit work on its own, and IsValid only checks input length and digits.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// Provide a creating the UPC-E type barcode.
/// </summary>
internal class Ean13BarCode : BarCodeRenderer
{
    #region Method

    ///<summary>
    /// This method caluculates and sets the value of the barcode.
    /// </summary>
    protected override void Validate()
    {
        base.Validate();

        // ShowMessage limits input to 7 digits because the eighth becomes the check digit;
        // otherwise up to 8 digits are accepted as they are.
        if (dataBytes.Length > 8 - (ShowMessage ? 1 : 0))
        {
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }

        // Positions not filled from the input stay 0, so shorter input is padded with leading
        // zeros.
        encodedBytes = new byte[8];
        int i, j, k;

        k = dataBytes.Length - 1;
        // Fills from the right end: index 6 when a check digit follows, otherwise index 7. For
        // "123456" with ShowMessage on, indexes 1 to 6 get 1 to 6 and index 0 stays 0.
        int n = encodedBytes.Length - 1 - (ShowMessage ? 1 : 0);
        j = 1;
        while (k >= 0)
        {
            byte b = dataBytes[k];
            // Only ASCII '0' to '9' pass; any other byte throws BadValue, so stored values are
            // always 0 to 9.
            if (b < 48 || b > 57)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }
            encodedBytes[n] = (byte)(b - 48);
            // Stops after 7 or 8 digits; the length check above already limits input to that many.
            if (j == 8 - (ShowMessage ? 1 : 0))
            {
                break;
            }
            j++;
            k--;
            n--;
        }

        if (ShowMessage)
        {
            byte[] ay = new byte[11];
            ay[0] = encodedBytes[0];
            // The digit at index 6 decides where zeros are inserted when the six body digits are
            // expanded to 11: 0 to 2 move it to position 3, 3 and 4 keep more leading digits, and
            // 5 to 9 move it to the end.
            switch (encodedBytes[6])
            {
                case 0:
                case 1:
                case 2:
                    ay[1] = encodedBytes[1];
                    ay[2] = encodedBytes[2];
                    ay[3] = encodedBytes[6];
                    ay[4] = 0;
                    ay[5] = 0;
                    ay[6] = 0;
                    ay[7] = 0;
                    ay[8] = encodedBytes[3];
                    ay[9] = encodedBytes[4];
                    ay[10] = encodedBytes[5];
                    break;
                case 3:
                    ay[1] = encodedBytes[1];
                    ay[2] = encodedBytes[2];
                    ay[3] = encodedBytes[3];
                    ay[4] = 0;
                    ay[5] = 0;
                    ay[6] = 0;
                    ay[7] = 0;
                    ay[8] = 0;
                    ay[9] = encodedBytes[4];
                    ay[10] = encodedBytes[5];
                    break;
                case 4:
                    ay[1] = encodedBytes[1];
                    ay[2] = encodedBytes[2];
                    ay[3] = encodedBytes[3];
                    ay[4] = encodedBytes[4];
                    ay[5] = 0;
                    ay[6] = 0;
                    ay[7] = 0;
                    ay[8] = 0;
                    ay[9] = 0;
                    ay[10] = encodedBytes[5];
                    break;
                default:
                    ay[1] = encodedBytes[1];
                    ay[2] = encodedBytes[2];
                    ay[3] = encodedBytes[3];
                    ay[4] = encodedBytes[4];
                    ay[5] = encodedBytes[5];
                    ay[6] = 0;
                    ay[7] = 0;
                    ay[8] = 0;
                    ay[9] = 0;
                    ay[10] = encodedBytes[6];
                    break;
            }
            // The weights are counted from the rightmost position of the expanded form: odd
            // positions from the right weigh 3 and even ones weigh 1. Position 0 is the eleventh.
            k = 10;
            int sum = 0;
            for (i = 1; i < 12; i++)
            {
                sum += ay[k] * ((i % 2 != 0) ? 3 : 1);
                k--;
            }
            // Rounds the weighted sum up to the next multiple of 10. For "0123456": index 6 is 6,
            // the expansion is 0,1,2,3,4,5,0,0,0,0,6, the sum is 18+5+12+3+6+1 = 45, and the digit
            // is 5, giving "01234565".
            int dig = sum % 10;
            if (dig != 0)
            {
                dig = 10 - dig;
            }
            encodedBytes[7] = (byte)dig;
        }

        // A non-empty Caption replaces the digit text; OnAfterPaint then draws it in one piece,
        // not one digit at a time.
        if (Caption != "")
        {
            messageText = Caption;
            return;
        }

        // Otherwise the text is the 8 encoded digits as characters, which the per-digit drawing in
        // OnAfterPaint needs.
        int length = encodedBytes.Length;
        messageText = "";
        for (i = 0; i < length; i++)
        {
            messageText = string.Concat(messageText, (Convert.ToChar(encodedBytes[i] + 48)));
        }

    }

    /// <summary>
    /// This method caluculates the size of the barcode.
    /// </summary>
    /// <returns></returns>
    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);
        int i, j;

        int codeLength = encodedBytes.Length;
        // Symbol width in tenths of a module: 51 modules for the guards and digits, plus 7 on each
        // side when the margins are left to default.
        int w = 510;
        if (BarWidth == -1)
        {
            w += 14 * 10;
        }

        if (ModuleWidth == -1)
        {
            // The default module width is smaller when a fixed code size is requested, so the
            // fitted width below can set it.
            ModuleWidth = CodeSize.Width != -1 ? 264 : 330;
        }

        if (ResolutionX != -1)
        {
            ScaleSizes();
        }

        int wid = CodeSize.Width;
        if (BarWidth != -1)
        {
            wid -= BarWidth + BarSpacing;
        }
        if (wid < 0)
        {
            wid = 0;
        }
        // Fits the module width to the requested width, but never below the current one. For
        // CodeSize.Width = 26400 with default margins: 264000 / 650 = 406, so ModuleWidth becomes
        // 406.
        j = CodeSize.Width != -1 ? wid * 10 / w : ModuleWidth;
        if (j < ModuleWidth)
        {
            j = ModuleWidth;
        }
        ModuleWidth = j;

        if (BarWidth == -1)
        {
            // Default margins are 7 modules on each side, matching the 140 added to w above.
            BarWidth = BarSpacing = ModuleWidth * 7;
        }

        if (MessageFont == null)
        {
            if (ResolutionX == -1)
            {
                // The font size is 10 module widths, in millimetres per 1000 units without a
                // resolution and in pixels with one.
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10 / 1000.0f, GraphicsUnit.Millimeter);
            }
            else
            {
                MessageFont = new Font("MS UI GOTHIC", ModuleWidth * 10, GraphicsUnit.Pixel);
            }
        }

        // 3 modules for the start guard, 42 for six 7-module digits and 6 for the end guard,
        // counted from the x steps in OnAfterPaint.
        messageWidth = 9 * ModuleWidth + 42 * ModuleWidth;
        size.Width = messageWidth + BarWidth + BarSpacing;
        extraSpace = ModuleWidth;
        if (ResolutionX != -1)
        {
            // The gap between bars and text is one module, adjusted for vertical resolution and
            // kept at least 1.
            extraSpace = extraSpace * ResolutionY / ResolutionX;
        }

        if (extraSpace < 1)
        {
            extraSpace = 1;
        }

        size.Height = 0;
        if (NarrowBar == -1)
        {
            int moduleSize = ModuleWidth;
            if (ResolutionX != -1)
            {
                moduleSize = (25400 * moduleSize / ResolutionX) + 1;
            }

            // Bar height when none is set: 8000 / 264 of the module size, so a 264 module gives
            // 8000. With a resolution, the module is converted first and the result scaled by
            // ResolutionY.
            NarrowBar = 8000 * moduleSize / 264;
            if (ResolutionX != -1)
            {
                NarrowBar = NarrowBar * ResolutionY / 25400;
            }
        }

        if (size.Height < NarrowBar)
        {
            size.Height = NarrowBar;
        }

        if (ShowSample)
        {
            ValidateSample();
            // Room for the text row below the bars is added on top of the bar height.
            size.Height = size.Height + (MeasureMessage().Height + extraSpace);
        }

        // A requested height is kept only when it is larger than the computed one.
        if (CodeSize.Width != -1 && size.Height < CodeSize.Height)
        {
            size.Height = CodeSize.Height;
        }

        return size;
    }

    /// <summary>
    /// This method draws the barcode.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int h = ContentSize.Height;
        int n = encodedBytes.Length;
        int x, i, a;
        int digitIndex = 0;
        bool messageDrawn = false;

        if (ShowSample)
        {
            // Takes the text row and gap off the bar height so that the text is drawn under the
            // bars.
            h -= MeasureMessage().Height + extraSpace;

            if (Caption != "" || MessageAlignment != 0)
            {
                // A caption or non-default alignment is drawn as one string across the symbol.
                DrawMessageWithDefaults(BarWidth, h, MessageAlignment);
            }
            else
            {
                int charIndex = 0;
                int gap = GetMessageGap();
                int textY = h + ModuleWidth;
                messageDrawn = true;
                x = BarWidth;
                // The first digit sits at the left margin edge, outside the bars.
                DrawMessageChar(x, textY, gap, messageText[charIndex], MessageFont, MessagePosition.Right);
                charIndex++;
                x = x + (ModuleWidth * 3);
                // Digits 1 to 6 are centred in 7-module steps starting 3 modules in, so each sits
                // over its bar pattern.
                for (i = 0; i < 6; i++)
                {
                    DrawMessageChar(x, textY, gap, messageText[charIndex], MessageFont, MessagePosition.Center);
                    x += (ModuleWidth * 7);
                    charIndex++;
                }
                x += (ModuleWidth * 6);
                // After the digits and 6 guard modules, x is 51 modules in; the check digit is
                // drawn one module further, past the end guard, using messageText[7].
                DrawMessageChar(x + ModuleWidth, textY, gap, messageText[charIndex], MessageFont, MessagePosition.Left);
            }
        }

        int guardHeight = h;
        // The last digit picks which parity table each of the six data digits uses; digitIndex
        // moves to 1 because index 0 is shown only as text and has no bars.
        ParityPattern parity = ParityPattern.ParityPatterns[encodedBytes[7]];
        digitIndex++;

        if (messageDrawn)
        {
            // When digits are drawn one by one, guard bars reach halfway into the text row, so
            // they stand out below the data bars.
            guardHeight += MeasureMessage().Height / 2;
        }

        x = BarWidth;
        // Start guard: bars at modules 0 and 2, then data from module 3.
        FillBar(x, 0, x + ApplyScale(ModuleWidth), guardHeight);
        x = x + (ModuleWidth * 2);
        FillBar(x, 0, x + ApplyScale(ModuleWidth), guardHeight);
        x += ModuleWidth;
        for (i = 0; i < 6; i++)
        {
            // A parity bit of 0 picks the first table and 1 the second; each pattern is 7 modules
            // and a 1 draws a bar of full data height.
            DigitPattern pattern = DigitPattern.DigitPatterns[parity.Bits[i]][encodedBytes[digitIndex]];
            for (int j = 0; j < 7; j++)
            {
                if (pattern.Bits[j] == 1)
                {
                    FillBar(x, 0, x + ApplyScale(ModuleWidth), h);
                }
                x += ModuleWidth;
            }
            digitIndex++;
        }
        // End guard: after one blank module, bars at modules 46, 48 and 50.
        x = x + ModuleWidth;
        FillBar(x, 0, x + ApplyScale(ModuleWidth), guardHeight);
        x = x + (ModuleWidth * 2);
        FillBar(x, 0, x + ApplyScale(ModuleWidth), guardHeight);
        x = x + (ModuleWidth * 2);
        FillBar(x, 0, x + ApplyScale(ModuleWidth), guardHeight);
    }

    /// <summary>
    /// This method checks whether the value is accepted or not.
    /// </summary>
    /// <param name="value">a value to be checked</param>
    /// <returns>
    /// true: accpeted
    /// false: not accepted
    /// </returns>
    public bool IsValid(object value)
    {
        // Applies the same length and digit rules as Validate, returning false where Validate
        // would throw; empty input is also rejected.
        if (value == null)
        {
            return false;
        }
        byte[] bytes;
        if (value.GetType().Equals(typeof(System.Byte[])))
        {
            bytes = (byte[])value;
        }
        else
        {
            bytes = BarCodeRenderer.EncodeToShiftJis(value);
        }
        if (bytes == null || bytes.Length == 0)
        {
            return false;
        }

        if (bytes.Length > 8 - (ShowMessage ? 1 : 0))
        {
            return false;
        }

        int k;
        for (k = bytes.Length - 1; k >= 0; k--)
        {
            byte b = bytes[k];
            if (b < 48 || b > 57)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// This method caluculates and sets the value of the barcode.
    /// </summary>
    /// <param name="checkCharacter">receives the check digit as a character</param>
    /// <returns>returns the size of barcode</returns>
    public override int GetCheckCharacter(out char checkCharacter)
    {
        // Works as Validate with ShowMessage on: more than 7 digits or any non-digit falls back to
        // the base result instead of throwing.
        if (dataBytes.Length > 7)
        {
            return base.GetCheckCharacter(out checkCharacter);
        }

        // Overwrites encodedBytes and messageText as a side effect, and ignores Caption when it
        // sets the text.
        encodedBytes = new byte[8];
        int i, j, k;

        k = dataBytes.Length - 1;
        // Fills from index 6 so that index 7 can hold the check digit; empty input leaves all
        // zeros and gives check digit 0.
        int n = encodedBytes.Length - 2;
        j = 1;
        while (k >= 0)
        {
            byte b = dataBytes[k];
            if (b < 48 || b > 57)
            {
                return base.GetCheckCharacter(out checkCharacter);
            }
            encodedBytes[n] = (byte)(b - 48);
            if (j == 7)
            {
                break;
            }
            j++;
            k--;
            n--;
        }
        byte[] ay = new byte[11];
        ay[0] = encodedBytes[0];
        // Same expansion and weighting as in Validate; changes to one copy must be made to the
        // other, or the drawn check digit and the returned one will disagree.
        switch (encodedBytes[6])
        {
            case 0:
            case 1:
            case 2:
                ay[1] = encodedBytes[1];
                ay[2] = encodedBytes[2];
                ay[3] = encodedBytes[6];
                ay[4] = 0;
                ay[5] = 0;
                ay[6] = 0;
                ay[7] = 0;
                ay[8] = encodedBytes[3];
                ay[9] = encodedBytes[4];
                ay[10] = encodedBytes[5];
                break;
            case 3:
                ay[1] = encodedBytes[1];
                ay[2] = encodedBytes[2];
                ay[3] = encodedBytes[3];
                ay[4] = 0;
                ay[5] = 0;
                ay[6] = 0;
                ay[7] = 0;
                ay[8] = 0;
                ay[9] = encodedBytes[4];
                ay[10] = encodedBytes[5];
                break;
            case 4:
                ay[1] = encodedBytes[1];
                ay[2] = encodedBytes[2];
                ay[3] = encodedBytes[3];
                ay[4] = encodedBytes[4];
                ay[5] = 0;
                ay[6] = 0;
                ay[7] = 0;
                ay[8] = 0;
                ay[9] = 0;
                ay[10] = encodedBytes[5];
                break;
            default:
                ay[1] = encodedBytes[1];
                ay[2] = encodedBytes[2];
                ay[3] = encodedBytes[3];
                ay[4] = encodedBytes[4];
                ay[5] = encodedBytes[5];
                ay[6] = 0;
                ay[7] = 0;
                ay[8] = 0;
                ay[9] = 0;
                ay[10] = encodedBytes[6];
                break;
        }
        k = 10;
        int sum = 0;
        for (i = 1; i < 12; i++)
        {
            sum += ay[k] * ((i % 2 != 0) ? 3 : 1);
            k--;
        }
        int dig = sum % 10;
        if (dig != 0)
        {
            dig = 10 - dig;
        }
        encodedBytes[7] = (byte)dig;
        int length = encodedBytes.Length;
        messageText = "";
        for (i = 0; i < length; i++)
        {
            messageText = string.Concat(messageText, (Convert.ToChar(encodedBytes[i] + 48)));
        }
        // The check digit as a character, for example '5' for "0123456"; the return value is
        // always 8.
        checkCharacter = Convert.ToChar(encodedBytes[7] + 48);

        return encodedBytes.Length;
    }

    #endregion

    #region Inner Structures

    /// <summary>
    /// This is a structure which is used to draw the barcode.
    /// This type is the same as UPC-E.
    /// </summary>
    protected struct DigitPattern
    {
        /// <summary>
        /// Seven modules per digit; a 1 draws a one-module bar in OnAfterPaint.
        /// </summary>
        public byte[] Bits;

        public DigitPattern(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6)
        {
            Bits = new byte[7];
            Bits[0] = b0;
            Bits[1] = b1;
            Bits[2] = b2;
            Bits[3] = b3;
            Bits[4] = b4;
            Bits[5] = b5;
            Bits[6] = b6;
        }

        /// <summary>
        /// Indexed first by the parity bit (0 for the first table, 1 for the second), then by the
        /// digit 0 to 9.
        /// </summary>
        public static DigitPattern[][] DigitPatterns = {
              new DigitPattern[] {new DigitPattern(0, 0, 0, 1, 1, 0, 1), //0 odd parity
                        new DigitPattern(0, 0, 1, 1, 0, 0, 1),	//1
                        new DigitPattern(0, 0, 1, 0, 0, 1, 1),	//2
                        new DigitPattern(0, 1, 1, 1, 1, 0, 1),	//3
                        new DigitPattern(0, 1, 0, 0, 0, 1, 1),	//4
                        new DigitPattern(0, 1, 1, 0, 0, 0, 1),	//5
                        new DigitPattern(0, 1, 0, 1, 1, 1, 1),	//6
                        new DigitPattern(0, 1, 1, 1, 0, 1, 1),	//7
                        new DigitPattern(0, 1, 1, 0, 1, 1, 1),	//8
                        new DigitPattern(0, 0, 0, 1, 0, 1, 1)   //9
                        },
              new DigitPattern[] {new DigitPattern(0, 1, 0, 0, 1, 1, 1), //0 even parity
                        new DigitPattern(0, 1, 1, 0, 0, 1, 1),	//1
                        new DigitPattern(0, 0, 1, 1, 0, 1, 1),	//2
                        new DigitPattern(0, 1, 0, 0, 0, 0, 1),	//3
                        new DigitPattern(0, 0, 1, 1, 1, 0, 1),	//4
                        new DigitPattern(0, 1, 1, 1, 0, 0, 1),	//5
                        new DigitPattern(0, 0, 0, 0, 1, 0, 1),	//6
                        new DigitPattern(0, 0, 1, 0, 0, 0, 1),	//7
                        new DigitPattern(0, 0, 0, 1, 0, 0, 1),	//8
                        new DigitPattern(0, 0, 1, 0, 1, 1, 1)  //9
                        }
            };

        /// <summary>
        /// A third set of 7-module patterns, indexed by digit.
        /// </summary>
        public static DigitPattern[] RightPatterns = { //right-hand code
                                  	new DigitPattern(1,1,1,0,0,1,0), //0
                                      new DigitPattern(1,1,0,0,1,1,0),	//1
                                      new DigitPattern(1,1,0,1,1,0,0),	//2
                                      new DigitPattern(1,0,0,0,0,1,0),	//3
                                      new DigitPattern(1,0,1,1,1,0,0),	//4
                                      new DigitPattern(1,0,0,1,1,1,0),	//5
                                      new DigitPattern(1,0,1,0,0,0,0),	//6
                                      new DigitPattern(1,0,0,0,1,0,0),	//7
                                      new DigitPattern(1,0,0,1,0,0,0),	//8
                                      new DigitPattern(1,1,1,0,1,0,0)   //9
                                };
    }

    /// <summary>
    /// This is a structure which is used to draw the barcode.
    /// This type is the same as UPC-E.
    /// </summary>
    protected struct ParityPattern
    {
        /// <summary>
        /// One parity bit per data digit, in drawing order.
        /// </summary>
        public byte[] Bits;

        public ParityPattern(byte p0, byte p1, byte p2, byte p3, byte p4, byte p5)
        {
            Bits = new byte[6];
            Bits[0] = p0;
            Bits[1] = p1;
            Bits[2] = p2;
            Bits[3] = p3;
            Bits[4] = p4;
            Bits[5] = p5;
        }

        /// <summary>
        /// Indexed by the last encoded digit, so there must be exactly 10 entries.
        /// </summary>
        public static ParityPattern[] ParityPatterns = {
                new ParityPattern(1,1,1,0,0,0),		//0
                new ParityPattern(1,1,0,1,0,0),		//1
                new ParityPattern(1,1,0,0,1,0),		//2
                new ParityPattern(1,1,0,0,0,1),		//3
                new ParityPattern(1,0,1,1,0,0),		//4
                new ParityPattern(1,0,0,1,1,0),		//5
                new ParityPattern(1,0,0,0,1,1),		//6
                new ParityPattern(1,0,1,0,1,0),		//7
                new ParityPattern(1,0,1,0,0,1),		//8
                new ParityPattern(1,0,0,1,0,1)      //9
        };
    }

    #endregion
}
