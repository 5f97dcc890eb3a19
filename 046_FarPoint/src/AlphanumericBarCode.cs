/*
 * Turns up to 20 input characters into a fixed run of 23 codes and draws each code as three bars
 * whose vertical extent spans some of three equal height bands. Validate builds encodedBytes from
 * dataBytes: a start code, one or two table codes per character, fill codes up to 20 data codes, a
 * mod-19 check code and a stop code. GetBaseSize then reads encodedBytes to size the symbol and
 * settles ModuleWidth, BarWidth and BarSpacing, which OnAfterPaint uses, so the calls must run in
 * that order. IsValid repeats the character checks without building anything.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// Provide a creating the four-state postal customer barcode.
/// </summary>
internal class AlphanumericBarCode : BarCodeRenderer
{
    #region Const

    /// <summary>
    /// Index value marking a character that maps to one code only; Validate emits a second code for
    /// a character only when its Index differs from this value.
    /// </summary>
    private const byte NoSubCode = 255;

    /// <summary>
    /// Code written into every data slot left empty after the input characters, so the data part
    /// always has exactly 20 codes.
    /// </summary>
    private const byte FillCode = 14;

    #endregion

    #region Method

    ///<summary>
    /// This method caluculates and sets the value of the barcode.
    /// </summary>
    protected override void Validate()
    {
        // Throws TooBigValue for more than 20 input bytes and BadValue for any byte missing from
        // CharacterTable; input that is valid but long can still be cut short later, because each
        // letter takes two codes.
        base.Validate();

        if (dataBytes.Length > 20)
        {
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }

        // Holds 24 slots because the input loop can push k to 23 (k = 21 before a two-code
        // letter), and those extra slots are overwritten or dropped later.
        byte[] ax = new byte[24];
        int i, j;
        int sum;
        int k = 0;

        ax[k++] = 19; //Start code
        for (i = 0; i < dataBytes.Length; i++)
        {
            // Linear search that stops at the matching entry or at the '\0' sentinel that ends the
            // table. A char compared with a byte is compared by numeric value, so only table
            // characters below 256 can ever match.
            for (j = 0; CharacterMapping.CharacterTable[j].Character != 0 && CharacterMapping.CharacterTable[j].Character != dataBytes[i]; j++)
            {
            }
            if (CharacterMapping.CharacterTable[j].Character == 0)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }
            // Digits, '-' and the control characters add only their Group code; letters add Group
            // then Index, so "A" gives 11, 0 and "5" gives 5.
            ax[k++] = CharacterMapping.CharacterTable[j].Group;
            if (CharacterMapping.CharacterTable[j].Index != NoSubCode)
            {
                ax[k++] = CharacterMapping.CharacterTable[j].Index;
            }
            // Stops reading input once more than 20 data codes are written (k counts the start
            // code too); any remaining characters are dropped without an error.
            if (k > 21)
            {
                break;
            }
        }

        while (k < 21) //fill the rest of barcode
        {
            ax[k++] = FillCode;
        }

        // Forces the check code into slot 21, so data codes in slots 21 and 22 from the overrun
        // are overwritten and only slots 1 to 20 count.
        k = 21;
        sum = 0;
        for (i = 1; i < k; i++) //Calculate the check digit
        {
            sum += ax[i];
        }
        // The check code is chosen so that the data sum plus the check code is a multiple of 19.
        // For "1A": 1 + 11 + 0 + 17 fill codes of 14 (238) gives 250, and 250 % 19 = 3, so the
        // code is 16 (250 + 16 = 266 = 19 * 14).
        j = sum % 19;
        if (j != 0)
        {
            j = 19 - j;
        }
        ax[k++] = (byte)j;
        ax[k++] = 20; //stop code

        // Length is always 23: start, 20 data codes, check and stop. OnAfterPaint indexes
        // GroupPatterns with each of these values, 0 through 20.
        encodedBytes = new byte[k];
        Array.Copy(ax, encodedBytes, k);
    }

    /// <summary>
    /// This method caluculates the size of the barcode.
    /// </summary>
    /// <returns></returns>
    protected override Size GetBaseSize()
    {
        Size size = new Size(0, 0);
        int w, h;
        int length = encodedBytes.Length;
        // Width of the code run in tenths of a module, 50 per code plus 10 per gap; with 23 codes
        // w = 1370, which is (23 * 6 - 1) * 10.
        w = length * 50 + (length - 1) * 10;

        // With no module width set, 470 is used before ScaleSizes converts sizes for a given
        // resolution.
        if (ModuleWidth == -1)
        {
            ModuleWidth = 470;
        }

        if (ResolutionX != -1)
        {
            ScaleSizes();
        }

        if (CodeSize.Width == -1)
        {
            h = ModuleWidth;
        }
        else
        {
            // The side margins are taken off the requested width before it is split into modules,
            // and the result is clamped at 0.
            int wid = CodeSize.Width;
            if (BarWidth != -1)
            {
                wid -= BarWidth + BarSpacing;
            }
            if (wid < 0)
            {
                wid = 0;
            }
            // Because w is in tenths of a module, this is wid divided by 137 modules; for wid =
            // 80000, h = 800000 / 1370 = 583. The next line never lets the module width drop below
            // the default.
            h = wid * 10 / w;
            ModuleWidth = h < ModuleWidth ? ModuleWidth : h;
        }

        // With no margin width set, the barcode gets no side margins at all.
        if (BarWidth == -1)
        {
            BarWidth = BarSpacing = 0;
        }

        // Each code takes 5 modules plus 1 for the gap, less the final gap: 23 * 5 * 470 + 22 *
        // 470 = 64390 with the default width, matching the 2-module step per bar in OnAfterPaint.
        messageWidth = length * 5 * ModuleWidth + (length - 1) * ModuleWidth;
        size.Width = messageWidth + BarWidth + BarSpacing;
        // The height is 6 module widths, scaled by ResolutionY / ResolutionX when a resolution is
        // set so the height stays in proportion on devices whose pixels are not square.
        if (ResolutionX != -1)
        {
            size.Height = ModuleWidth * ResolutionY * 6 / ResolutionX;
        }
        else
        {
            size.Height = ModuleWidth * 6;
        }

        return size;
    }

    /// <summary>
    /// This method draws the barcode.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int height = BaseSize.Height;
        // The bands are height / 3 in integer division, so for a height of 100 each band is 33 and
        // bars reach 99 at most.
        int third = height / 3;
        int n = encodedBytes.Length;
        int x;
        x = BarWidth;
        // Drawing starts after the left margin (BarWidth); each code draws three bars, each one
        // module wide and two modules apart.
        for (int i = 0; i < n; i++)
        {
            byte[] a = GroupPattern.GroupPatterns[encodedBytes[i]].Widths;
            for (int j = 0; j < 3; x += ModuleWidth * 2, j++)
            {
                // Value 1 spans all three bands, 2 the first two from y = 0, 3 the second and
                // third, and 4 only the middle band. Any other value (0) draws nothing but still
                // moves x on.
                switch (a[j])
                {
                    case 1:
                        FillBar(x, 0, x + ApplyScale(ModuleWidth), third * 3);
                        break;

                    case 2:
                        FillBar(x, 0, x + ApplyScale(ModuleWidth), third * 2);
                        break;

                    case 3:
                        FillBar(x, third, x + ApplyScale(ModuleWidth), third * 3);
                        break;

                    case 4:
                        FillBar(x, third, x + ApplyScale(ModuleWidth), third * 2);
                        break;
                }//end switch
            }//end for
        }//end for
    }//end method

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
        // Null, empty and longer-than-20 values are rejected; other values go through
        // EncodeToShiftJis unless they already are a byte array.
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
        if (bytes.Length > 20)
        {
            return false;
        }

        int i, j;
        // Same sentinel-terminated search as in Validate, but a miss returns false instead of
        // throwing.
        for (i = 0; i < bytes.Length; i++)
        {
            for (j = 0; CharacterMapping.CharacterTable[j].Character != 0 && CharacterMapping.CharacterTable[j].Character != bytes[i]; j++)
            {
            }
            if (CharacterMapping.CharacterTable[j].Character == 0)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region Inner structures

    /// <summary>
    /// This struture has the pettern of barcode.
    /// </summary>
    private struct GroupPattern
    {
        /// <summary>
        /// Three bar kinds, one per bar, each a value from 0 to 4 as read by the switch in
        /// OnAfterPaint.
        /// </summary>
        public byte[] Widths;

        public GroupPattern(byte b0, byte b1, byte b2)
        {
            Widths = new byte[3];
            Widths[0] = b0;
            Widths[1] = b1;
            Widths[2] = b2;
        }

        /// <summary>
        /// Has 21 entries, indexed directly by each encoded value from 0 to 20, so a new code value
        /// needs a new entry here.
        /// </summary>
        public static GroupPattern[] GroupPatterns = {
                    new GroupPattern(1,4,4),new GroupPattern(1,1,4),new GroupPattern(1,3,2),new GroupPattern(3,1,2),new GroupPattern(1,2,3),
                    new GroupPattern(1,4,1),new GroupPattern(3,2,1),new GroupPattern(2,1,3),new GroupPattern(2,3,1),new GroupPattern(4,1,1),
                    new GroupPattern(4,1,4),new GroupPattern(3,2,4),new GroupPattern(3,4,2),new GroupPattern(2,3,4),new GroupPattern(4,3,2)
                    ,new GroupPattern(2,4,3),new GroupPattern(4,2,3),new GroupPattern(4,4,1),new GroupPattern(1,1,1),new GroupPattern(0,1,3)
                    ,new GroupPattern(3,1,0)
        };
    }

    /// <summary>
    /// This struture is used to convert the valeu in the cell to the pettern of barcode. 
    /// </summary>
    private struct CharacterMapping
    {
        /// <summary>
        /// Compared with raw input bytes by numeric value.
        /// </summary>
        public char Character; //value in Cell
        /// <summary>
        /// First code emitted for the character.
        /// </summary>
        public byte Group; //value for make barcode
        /// <summary>
        /// Second code, or NoSubCode when the character emits only one.
        /// </summary>
        public byte Index; //value for make barcode

        public CharacterMapping(char character, byte group, byte index)
        {
            Character = character;
            Group = group;
            Index = index;
        }

        /// <summary>
        /// Uppercase and lowercase letters map to the same codes. The '\0' entry at the end must
        /// stay last, because both searches stop on it and would run past the array without it.
        /// </summary>
        public static CharacterMapping[] CharacterTable =
        { 
            //Numeric
            new CharacterMapping('0',0,NoSubCode), new CharacterMapping('1',1,NoSubCode), new CharacterMapping('2',2,NoSubCode), new CharacterMapping('3',3,NoSubCode),
            new CharacterMapping('4',4,NoSubCode), new CharacterMapping('5',5,NoSubCode), new CharacterMapping('6',6,NoSubCode), new CharacterMapping('7',7,NoSubCode), 
            new CharacterMapping('8',8,NoSubCode), new CharacterMapping('9',9,NoSubCode), new CharacterMapping('-',10,NoSubCode),

            //Control codes
            new CharacterMapping('Á',11,NoSubCode), new CharacterMapping('Â',12,NoSubCode), new CharacterMapping('Ã',13,NoSubCode),
            new CharacterMapping('Ä',14,NoSubCode), new CharacterMapping('Å',15,NoSubCode), new CharacterMapping('Æ',16,NoSubCode),
            new CharacterMapping('Ç',17,NoSubCode), new CharacterMapping('È',18,NoSubCode),  

            //Capital alphabet
            new CharacterMapping('A',11,0), new CharacterMapping('B',11,1), new CharacterMapping('C',11,2),
            new CharacterMapping('D',11,3), new CharacterMapping('E',11,4), new CharacterMapping('F',11,5), new CharacterMapping('G',11,6),
            new CharacterMapping('H',11,7), new CharacterMapping('I',11,8), new CharacterMapping('J',11,9), new CharacterMapping('K',12,0), 
            new CharacterMapping('L',12,1), new CharacterMapping('M',12,2), new CharacterMapping('N',12,3), new CharacterMapping('O',12,4),
            new CharacterMapping('P',12,5), new CharacterMapping('Q',12,6), new CharacterMapping('R',12,7), new CharacterMapping('S',12,8),
            new CharacterMapping('T',12,9), new CharacterMapping('U',13,0), new CharacterMapping('V',13,1), new CharacterMapping('W',13,2),
            new CharacterMapping('X',13,3), new CharacterMapping('Y',13,4), new CharacterMapping('Z',13,5),

            //Small alphabet
            new CharacterMapping('a',11,0), new CharacterMapping('b',11,1), new CharacterMapping('c',11,2), 
            new CharacterMapping('d',11,3), new CharacterMapping('e',11,4), new CharacterMapping('f',11,5), new CharacterMapping('g',11,6),
            new CharacterMapping('h',11,7), new CharacterMapping('i',11,8), new CharacterMapping('j',11,9), new CharacterMapping('k',12,0),
            new CharacterMapping('l',12,1), new CharacterMapping('m',12,2), new CharacterMapping('n',12,3), new CharacterMapping('o',12,4),
            new CharacterMapping('p',12,5), new CharacterMapping('q',12,6), new CharacterMapping('r',12,7), new CharacterMapping('s',12,8),
            new CharacterMapping('t',12,9), new CharacterMapping('u',13,0), new CharacterMapping('v',13,1), new CharacterMapping('w',13,2),
            new CharacterMapping('x',13,3), new CharacterMapping('y',13,4), new CharacterMapping('z',13,5),

            new CharacterMapping('\x000',0,0)
         };
    }
    #endregion
}
