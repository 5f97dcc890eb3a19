/*
 * Extends the base encoder to any byte from 0 to 127 by rewriting each byte as one or two
 * characters from the base character set before the base Validate encodes them.
 * ExtendedCharMapping.Table has 128 entries indexed by byte value, and a '\x0' Secondary means the
 * byte becomes a single character. Validate pads, expands, keeps the printable original text as
 * the caption, and then runs the base Validate with MaxLength switched off. IsValid accepts input
 * over the same byte range.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType.BarCode;

internal class Code39ExtendedBarcode : Code39Barcode
{
    #region struct
    /// <summary>
    /// Primary is always written; Secondary is written only when it is not '\x0'.
    /// </summary>
    private struct ExtendedCharMapping
    {
        public char Primary;
        public char Secondary;
        public ExtendedCharMapping(char a, char b)
        {
            Primary = a;
            Secondary = b;
        }
        /// <summary>
        /// The index is the input byte: 'a' (97) maps to '+' then 'A', 'A' (65) to 'A' alone, and
        /// byte 0 to '%' then 'U'. Every character used here is in the base CharEncoding.Table, so
        /// expanded data always passes the base lookup.
        /// </summary>
        public static Code39ExtendedBarcode.ExtendedCharMapping[] Table = new ExtendedCharMapping[]
        {
            new ExtendedCharMapping('%' , 'U'),
            new ExtendedCharMapping('$' , 'A'),
            new ExtendedCharMapping('$' , 'B'),
            new ExtendedCharMapping('$' , 'C'),
            new ExtendedCharMapping('$' , 'D'),
            new ExtendedCharMapping('$' , 'E'),
            new ExtendedCharMapping('$' , 'F'),
            new ExtendedCharMapping('$' , 'G'),
            new ExtendedCharMapping('$' , 'H'),
            new ExtendedCharMapping('$' , 'I'),
            new ExtendedCharMapping('$' , 'J'),
            new ExtendedCharMapping('$' , 'K'),
            new ExtendedCharMapping('$' , 'L'),
            new ExtendedCharMapping('$' , 'M'),
            new ExtendedCharMapping('$' , 'N'),
            new ExtendedCharMapping('$' , 'O'),
            new ExtendedCharMapping('$' , 'P'),
            new ExtendedCharMapping('$' , 'Q'),
            new ExtendedCharMapping('$' , 'R'),
            new ExtendedCharMapping('$' , 'S'),
            new ExtendedCharMapping('$' , 'T'),
            new ExtendedCharMapping('$' , 'U'),
            new ExtendedCharMapping('$' , 'V'),
            new ExtendedCharMapping('$' , 'W'),
            new ExtendedCharMapping('$' , 'X'),
            new ExtendedCharMapping('$' , 'Y'),
            new ExtendedCharMapping('$' , 'Z'),
            new ExtendedCharMapping('%' , 'A'),
            new ExtendedCharMapping('%' , 'B'),
            new ExtendedCharMapping('%' , 'C'),
            new ExtendedCharMapping('%' , 'D'),
            new ExtendedCharMapping('%' , 'E'),
            new ExtendedCharMapping(' ' , '\x0'),
            new ExtendedCharMapping('/' , 'A'),
            new ExtendedCharMapping('/' , 'B'),
            new ExtendedCharMapping('/' , 'C'),
            new ExtendedCharMapping('/' , 'D'),
            new ExtendedCharMapping('/' , 'E'),
            new ExtendedCharMapping('/' , 'F'),
            new ExtendedCharMapping('/' , 'G'),
            new ExtendedCharMapping('/' , 'H'),
            new ExtendedCharMapping('/' , 'I'),
            new ExtendedCharMapping('/' , 'J'),
            new ExtendedCharMapping('/' , 'K'),
            new ExtendedCharMapping('/' , 'L'),
            new ExtendedCharMapping('-' , '\x0'),
            new ExtendedCharMapping('.' , '\x0'),
            new ExtendedCharMapping('/' , 'O'),
            new ExtendedCharMapping('0' , '\x0'),
            new ExtendedCharMapping('1' , '\x0'),
            new ExtendedCharMapping('2' , '\x0'),
            new ExtendedCharMapping('3' , '\x0'),
            new ExtendedCharMapping('4' , '\x0'),
            new ExtendedCharMapping('5' , '\x0'),
            new ExtendedCharMapping('6' , '\x0'),
            new ExtendedCharMapping('7' , '\x0'),
            new ExtendedCharMapping('8' , '\x0'),
            new ExtendedCharMapping('9' , '\x0'),
            new ExtendedCharMapping('/' , 'Z'),
            new ExtendedCharMapping('%' , 'F'),
            new ExtendedCharMapping('%' , 'G'),
            new ExtendedCharMapping('%' , 'H'),
            new ExtendedCharMapping('%' , 'I'),
            new ExtendedCharMapping('%' , 'J'),
            new ExtendedCharMapping('%' , 'V'),
            new ExtendedCharMapping('A' , '\x0'),
            new ExtendedCharMapping('B' , '\x0'),
            new ExtendedCharMapping('C' , '\x0'),
            new ExtendedCharMapping('D' , '\x0'),
            new ExtendedCharMapping('E' , '\x0'),
            new ExtendedCharMapping('F' , '\x0'),
            new ExtendedCharMapping('G' , '\x0'),
            new ExtendedCharMapping('H' , '\x0'),
            new ExtendedCharMapping('I' , '\x0'),
            new ExtendedCharMapping('J' , '\x0'),
            new ExtendedCharMapping('K' , '\x0'),
            new ExtendedCharMapping('L' , '\x0'),
            new ExtendedCharMapping('M' , '\x0'),
            new ExtendedCharMapping('N' , '\x0'),
            new ExtendedCharMapping('O' , '\x0'),
            new ExtendedCharMapping('P' , '\x0'),
            new ExtendedCharMapping('Q' , '\x0'),
            new ExtendedCharMapping('R' , '\x0'),
            new ExtendedCharMapping('S' , '\x0'),
            new ExtendedCharMapping('T' , '\x0'),
            new ExtendedCharMapping('U' , '\x0'),
            new ExtendedCharMapping('V' , '\x0'),
            new ExtendedCharMapping('W' , '\x0'),
            new ExtendedCharMapping('X' , '\x0'),
            new ExtendedCharMapping('Y' , '\x0'),
            new ExtendedCharMapping('Z' , '\x0'),
            new ExtendedCharMapping('%' , 'K'),
            new ExtendedCharMapping('%' , 'L'),
            new ExtendedCharMapping('%' , 'M'),
            new ExtendedCharMapping('%' , 'N'),
            new ExtendedCharMapping('%' , 'O'),
            new ExtendedCharMapping('%' , 'W'),
            new ExtendedCharMapping('+' , 'A'),
            new ExtendedCharMapping('+' , 'B'),
            new ExtendedCharMapping('+' , 'C'),
            new ExtendedCharMapping('+' , 'D'),
            new ExtendedCharMapping('+' , 'E'),
            new ExtendedCharMapping('+' , 'F'),
            new ExtendedCharMapping('+' , 'G'),
            new ExtendedCharMapping('+' , 'H'),
            new ExtendedCharMapping('+' , 'I'),
            new ExtendedCharMapping('+' , 'J'),
            new ExtendedCharMapping('+' , 'K'),
            new ExtendedCharMapping('+' , 'L'),
            new ExtendedCharMapping('+' , 'M'),
            new ExtendedCharMapping('+' , 'N'),
            new ExtendedCharMapping('+' , 'O'),
            new ExtendedCharMapping('+' , 'P'),
            new ExtendedCharMapping('+' , 'Q'),
            new ExtendedCharMapping('+' , 'R'),
            new ExtendedCharMapping('+' , 'S'),
            new ExtendedCharMapping('+' , 'T'),
            new ExtendedCharMapping('+' , 'U'),
            new ExtendedCharMapping('+' , 'V'),
            new ExtendedCharMapping('+' , 'W'),
            new ExtendedCharMapping('+' , 'X'),
            new ExtendedCharMapping('+' , 'Y'),
            new ExtendedCharMapping('+' , 'Z'),
            new ExtendedCharMapping('%' , 'P'),
            new ExtendedCharMapping('%' , 'Q'),
            new ExtendedCharMapping('%' , 'R'),
            new ExtendedCharMapping('%' , 'S'),
            new ExtendedCharMapping('%' , 'T')
        };
    }
	#endregion

    public Code39ExtendedBarcode()
    {
    }

    /// <summary>
    /// Expansion and the caption have to be in place before base.Validate, since the base encodes
    /// dataBytes as they stand and takes messageText from Caption when it is non-empty.
    /// </summary>
    protected override void Validate()
    {
        // Null or empty data is rejected here, before the expansion below could produce an empty
        // array.
        if(dataBytes == null || dataBytes.Length == 0)
        {
            throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
        }

        // Pads before expanding. MaxLength is cleared while the base class runs so it does not pad or limit
        // the expanded data, which can be up to twice as long.
        PadToFixedLength();
        // Kept so the finally block can restore the caller's limit whether or not the base throws.
        int savedMaxLength = this.MaxLength;

        string cs = "";
        // Two slots per byte is the most any entry produces; the array is trimmed to the used
        // length j afterwards.
        byte[] t = new byte[dataBytes.Length * 2];

        int i, j = 0;
        for(i = 0; i < dataBytes.Length; i++)
        {
            byte tg = dataBytes[i];
            // Bytes 128 and above have no table entry and are refused rather than used as an
            // index.
            if(tg >= 128)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }
            
            // The char-to-byte cast keeps the value because every character in the table is ASCII.
            t[j++] = (byte)ExtendedCharMapping.Table[tg].Primary;
            if(ExtendedCharMapping.Table[tg].Secondary != 0)
            {
                t[j++] = (byte)ExtendedCharMapping.Table[tg].Secondary;
            }

            // Only printable bytes 32 to 126 go into the caption text; control bytes and 127 are
            // encoded but not shown.
            if((tg >= 32) && (tg < 127))
            {
                cs += (char)tg;
            }
        }
        // dataBytes now holds the expanded bytes; for example, "aB" becomes '+', 'A', 'B', three
        // bytes from two.
        dataBytes = new byte[j];
        Array.Copy(t, dataBytes, j);
        
        // The caption keeps the original text, for example "a", instead of the expanded "+A" the
        // base would rebuild; Caption stays set after this call.
        if (this.ShowSample && this.Caption == "")
        {
            this.Caption = cs;
        }
        
        this.MaxLength = -1;
        try
        {
            base.Validate();
        }
        finally
        {
            // Restores MaxLength even if the base throws, so IsValid and later padding still see
            // the caller's limit.
            this.MaxLength = savedMaxLength;
        }
    }

    /// <summary>
    /// Accepts any non-empty input whose bytes are all below 128, checking MaxLength against the
    /// length before expansion, so input that passes here may still expand to up to twice its
    /// length. Unlike the base check, byte 0 passes, because its entry expands to '%' and 'U'.
    /// </summary>
    public override bool IsValid(Object a)
    {
        if(a == null) 
        {
            return false;
        }

        byte[] v;
        if(a.GetType().Equals(typeof(byte[]))) 
        {
            v = (byte[])a;
        } 
        else
        {
            // Non-array input is converted the same way as in the base check.
            v = EncodeToShiftJis(a);
        }

        if(v == null || v.Length == 0)
        {
            return false;
        }
        if(this.MaxLength != -1 && v.Length > this.MaxLength)
        {
            return false;
        }

        for(int i = 0; i < v.Length; i++)
        {
            byte tg = v[i];
            if(tg >= 128)
            {
                return false;
            }
        }

        return true;
    }
}
