/*
 * Turns byte data into Code 39 symbol values, works out the drawn size, and draws the bars for a
 * spreadsheet barcode cell. Validate pads dataBytes to MaxLength and looks each byte up in
 * CharEncoding.Table. It frames the values with 0x2B, adds a mod-43 check value when ShowMessage
 * is true, and stores the result in encodedBytes along with messageText. GetBaseSize reads
 * encodedBytes to settle the narrow width (ModuleWidth) and wide width (QuietZone) and writes them
 * back to those properties, and OnAfterPaint draws each value's BarSpacePattern with the
 * encodedBytes and widths left by the other two. GetCheckCharacter rebuilds encodedBytes and
 * messageText on its own, always including the check value.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// Declares no fields of its own; dataBytes, encodedBytes, messageText and the size properties are
/// inherited from BarCodeRenderer and shared by all the overridden methods below.
/// </summary>
internal class Code39Barcode : BarCodeRenderer
{
    #region struct
    /// <summary>
    /// One symbol's nine elements, alternating bar and space from a bar at index 0; OnAfterPaint
    /// draws a 1 with the wide width (QuietZone after GetBaseSize) and a 0 with the narrow width
    /// (ModuleWidth).
    /// </summary>
    private struct BarSpacePattern
    {
        public byte[] Widths;
        public BarSpacePattern(byte a, byte b, byte c, byte d, byte e, byte f, byte g, byte h, byte i)
        {
            Widths = new byte[9];
            Widths[0] = a;
            Widths[1] = b;
            Widths[2] = c;
            Widths[3] = d;
            Widths[4] = e;
            Widths[5] = f;
            Widths[6] = g;
            Widths[7] = h;
            Widths[8] = i;
        }
        /// <summary>
        /// Indexed directly by an encoded value, so it needs its 44 entries in the order of the
        /// values in CharEncoding.Table; index 43 is what 0x2B selects at both ends of every
        /// symbol.
        /// </summary>
        public static Code39Barcode.BarSpacePattern[] Patterns = new BarSpacePattern[] {
        	new BarSpacePattern(0,0,0,1,1,0,1,0,0),
        	new BarSpacePattern(1,0,0,1,0,0,0,0,1),
        	new BarSpacePattern(0,0,1,1,0,0,0,0,1),
        	new BarSpacePattern(1,0,1,1,0,0,0,0,0),
        	new BarSpacePattern(0,0,0,1,1,0,0,0,1),
        	new BarSpacePattern(1,0,0,1,1,0,0,0,0),
        	new BarSpacePattern(0,0,1,1,1,0,0,0,0),
        	new BarSpacePattern(0,0,0,1,0,0,1,0,1),
        	new BarSpacePattern(1,0,0,1,0,0,1,0,0),
        	new BarSpacePattern(0,0,1,1,0,0,1,0,0),
        	new BarSpacePattern(1,0,0,0,0,1,0,0,1),
        	new BarSpacePattern(0,0,1,0,0,1,0,0,1),
        	new BarSpacePattern(1,0,1,0,0,1,0,0,0),
        	new BarSpacePattern(0,0,0,0,1,1,0,0,1),
        	new BarSpacePattern(1,0,0,0,1,1,0,0,0),
        	new BarSpacePattern(0,0,1,0,1,1,0,0,0),
        	new BarSpacePattern(0,0,0,0,0,1,1,0,1),
        	new BarSpacePattern(1,0,0,0,0,1,1,0,0),
        	new BarSpacePattern(0,0,1,0,0,1,1,0,0),
        	new BarSpacePattern(0,0,0,0,1,1,1,0,0),
        	new BarSpacePattern(1,0,0,0,0,0,0,1,1),
        	new BarSpacePattern(0,0,1,0,0,0,0,1,1),
        	new BarSpacePattern(1,0,1,0,0,0,0,1,0),
        	new BarSpacePattern(0,0,0,0,1,0,0,1,1),
        	new BarSpacePattern(1,0,0,0,1,0,0,1,0),
        	new BarSpacePattern(0,0,1,0,1,0,0,1,0),
        	new BarSpacePattern(0,0,0,0,0,0,1,1,1),
        	new BarSpacePattern(1,0,0,0,0,0,1,1,0),
        	new BarSpacePattern(0,0,1,0,0,0,1,1,0),
        	new BarSpacePattern(0,0,0,0,1,0,1,1,0),
        	new BarSpacePattern(1,1,0,0,0,0,0,0,1),
        	new BarSpacePattern(0,1,1,0,0,0,0,0,1),
        	new BarSpacePattern(1,1,1,0,0,0,0,0,0),
        	new BarSpacePattern(0,1,0,0,1,0,0,0,1),
        	new BarSpacePattern(1,1,0,0,1,0,0,0,0),
        	new BarSpacePattern(0,1,1,0,1,0,0,0,0),
        	new BarSpacePattern(0,1,0,0,0,0,1,0,1),
        	new BarSpacePattern(1,1,0,0,0,0,1,0,0),
        	new BarSpacePattern(0,1,1,0,0,0,1,0,0),
        	new BarSpacePattern(0,1,0,1,0,1,0,0,0),
        	new BarSpacePattern(0,1,0,1,0,0,0,1,0),
        	new BarSpacePattern(0,1,0,0,0,1,0,1,0),
        	new BarSpacePattern(0,0,0,1,0,1,0,1,0),
        	new BarSpacePattern(0,1,0,0,1,0,1,0,0)
    	};
    }
    private struct CharEncoding
    {
        public byte Symbol;
        public byte Value;
        public CharEncoding(char a, byte b)
        {
            Symbol = (byte)a;
            Value = b;
        }
        /// <summary>
        /// Searched by a linear scan on Symbol, with the final '\x0' entry as the sentinel that
        /// ends every scan. Lowercase letters share the values of their uppercase forms. Because
        /// each of the first 44 entries sits at the index equal to its Value, Table[value].Symbol
        /// turns a value back into its uppercase character.
        /// </summary>
        public static Code39Barcode.CharEncoding[] Table = new CharEncoding[]  {
            new CharEncoding('0', 0),
            new CharEncoding('1', 1),
            new CharEncoding('2', 2),
            new CharEncoding('3', 3),
            new CharEncoding('4', 4),
            new CharEncoding('5', 5),
            new CharEncoding('6', 6),
            new CharEncoding('7', 7),
            new CharEncoding('8', 8),
            new CharEncoding('9', 9),
            new CharEncoding('A', 10),
            new CharEncoding('B', 11),
            new CharEncoding('C', 12),
            new CharEncoding('D', 13),
            new CharEncoding('E', 14),
            new CharEncoding('F', 15),
            new CharEncoding('G', 16),
            new CharEncoding('H', 17),
            new CharEncoding('I', 18),
            new CharEncoding('J', 19),
            new CharEncoding('K', 20),
            new CharEncoding('L', 21),
            new CharEncoding('M', 22),
            new CharEncoding('N', 23),
            new CharEncoding('O', 24),
            new CharEncoding('P', 25),
            new CharEncoding('Q', 26),
            new CharEncoding('R', 27),
            new CharEncoding('S', 28),
            new CharEncoding('T', 29),
            new CharEncoding('U', 30),
            new CharEncoding('V', 31),
            new CharEncoding('W', 32),
            new CharEncoding('X', 33),
            new CharEncoding('Y', 34),
            new CharEncoding('Z', 35),
            new CharEncoding('-', 36),
            new CharEncoding('.', 37),
            new CharEncoding(' ', 38),
            new CharEncoding('$', 39),
            new CharEncoding('/', 40),
            new CharEncoding('+', 41),
            new CharEncoding('%', 42),
            new CharEncoding('*', 43),
            new CharEncoding('a', 10),
            new CharEncoding('b', 11),
            new CharEncoding('c', 12),
            new CharEncoding('d', 13),
            new CharEncoding('e', 14),
            new CharEncoding('f', 15),
            new CharEncoding('g', 16),
            new CharEncoding('h', 17),
            new CharEncoding('i', 18),
            new CharEncoding('j', 19),
            new CharEncoding('k', 20),
            new CharEncoding('l', 21),
            new CharEncoding('m', 22),
            new CharEncoding('n', 23),
            new CharEncoding('o', 24),
            new CharEncoding('p', 25),
            new CharEncoding('q', 26),
            new CharEncoding('r', 27),
            new CharEncoding('s', 28),
            new CharEncoding('t', 29),
            new CharEncoding('u', 30),
            new CharEncoding('v', 31),
            new CharEncoding('w', 32),
            new CharEncoding('x', 33),
            new CharEncoding('y', 34),
            new CharEncoding('z', 35),
			new CharEncoding('\x0', 0)
        };
    }
	#endregion

    public Code39Barcode()
    {
    }

    protected override void Validate()
    {
        base.Validate();
        // Length before padding, so the messageText built below leaves out the spaces
        // PadToFixedLength appends.
        int m = dataBytes.Length;
        PadToFixedLength(); //필요한길이의개수로맞춘다

        // One slot per data byte, plus the two 0x2B frames, plus one for the check value when
        // ShowMessage is true; for example, "AB" with ShowMessage needs 5 slots.
        encodedBytes = new byte[dataBytes.Length + 2 + (ShowMessage != false ? 1 : 0)];
        int i;
        int cs = 0, fs;
        int c;
        int sum = 0;
        encodedBytes[cs++] = 0x2B;
        for(fs = 0; fs<dataBytes.Length; fs++)
        {
            c = 0;
            // Stops on a match or on the sentinel; a data byte of 0 also stops here and is
            // rejected below, since it equals the sentinel's Symbol.
            while(CharEncoding.Table[c].Symbol != '\x0' && CharEncoding.Table[c].Symbol != dataBytes[fs])
            {
                c++;
            }
            if(CharEncoding.Table[c].Symbol == '\x0')
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }

            // Stores the value and adds it to the running total in one step; for "AB" the values
            // are 10 and 11, so sum ends at 21.
            sum += (encodedBytes[cs++] = CharEncoding.Table[c].Value);
        }

        if(ShowMessage)
        {
            // The check value is the sum modulo 43; for "AB", 21 % 43 = 21, which the table maps
            // back to 'L'.
            encodedBytes[cs++] = (byte)(sum % 43);
        }
        encodedBytes[cs++] = 0x2B;

        // A non-empty Caption replaces the text rebuilt from the data.
        if(Caption != "") 
        {
            messageText = Caption;
            return;
        }
        else
        {
            messageText = "";
            for(i = 0; i < m; i++) 
            {
				// The i+1 offset skips the leading 0x2B, and each value is mapped back through the
				// table, so lowercase input shows as uppercase: "ab" gives "AB".
				messageText += (char)CharEncoding.Table[encodedBytes[i+1]].Symbol;
			}
        }
    }

    /// <summary>
    /// First counts the symbols in tenths of a narrow element to find how wide a narrow element may
    /// be. It then stores the chosen narrow and wide widths in ModuleWidth and QuietZone, fills
    /// defaults for properties still at -1, and returns the full size including margins and
    /// message. Because it writes those properties back, a later call starts from the stored widths
    /// rather than from the unset values.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size s = new Size(0, 0);
        int width, lw, lh;
        int count;
        // bh and bs are taken before any default is filled in, so they record whether NarrowBar
        // was set and whether both widths were positive as given.
        bool bh = this.NarrowBar != -1;
        bool bs = ModuleWidth > 0 && QuietZone > 0;

        // fr is the wide-to-narrow ratio times ten, 25 (2.5 to 1) by default; with QuietZone 500
        // and ModuleWidth 200 it is again 25.
        int fr = 25;
        if(bs)
        {
            fr = (QuietZone * 10) / ModuleWidth;
        }

        count = encodedBytes.Length;
        // Each symbol has three wide and six narrow elements, and symbols are separated by one
        // narrow gap; with 5 symbols and fr 25 this gives 375 + 300 + 40 = 715 tenths.
        width = count * 3 * fr + count * 6 * 10 + (count - 1) * 10;
        
        if (this.BarWidth == -1)
        {
            // Without a set BarWidth, room for 20 narrow widths of margin is added, matching the
            // ModuleWidth * 10 given to BarWidth and BarSpacing below.
            width += 200;
        }
        
        if (QuietZone == -1)
        {
            QuietZone = 0;
        }
        
        if (this.NarrowBar == -1)
        {
            this.NarrowBar = 5000;
        }
        
        if (ModuleWidth == -1)
        {
            ModuleWidth = this.CodeSize.Width != -1 ? 191 : 250;
        }

        if (this.ResolutionX != -1)
        {
            ScaleSizes();
        }

        // mt is the width left for the symbols after both margins, never below zero.
        int mt = this.CodeSize.Width;
        if (this.BarWidth != -1)
        {
            mt -= this.BarWidth + BarSpacing;
        }
        if(mt < 0)
        {
            mt = 0;
        }

        // Dividing the free space by the tenths count gives the narrow width that fills
        // CodeSize.Width, never less than ModuleWidth; for example, mt 100000 and width 715 give
        // 1398.
        lw = (this.CodeSize.Width != -1) ? (mt * 10) / width : ModuleWidth;
        if(lw < ModuleWidth)
        {
            lw = ModuleWidth;
        }
        if (!bs && this.CodeSize.Width != -1)
        {
            // lh first holds all narrow elements and gaps plus 20 narrow widths, then the wide
            // width that would share what is left among three wide elements per symbol.
            lh = count * 6 * lw + (count - 1) * lw + 20 * lw;
            lh = (mt > lh) ? ((this.CodeSize.Width - lh) / (count * 3)) : ((lw * fr + 5) / 10);

            // The fitted wide width is kept only while its ratio to the narrow width stays between
            // 2.5 and 3.0; otherwise it falls back to the fr ratio.
            if (((lh * 10) / lw > 30) || ((lh * 10) / lw < 25))
            {
                lh = (lw * fr + 5) / 10;
            }
        }
        else
        {
            // Rounds to the nearest unit: lw 250 and fr 25 give (6250 + 5) / 10 = 625.
            lh = (lw * fr + 5) / 10;
        }
        if(lh < QuietZone)
        {
            lh = QuietZone;
        }

        // From here on, QuietZone holds the wide element width that OnAfterPaint draws with.
        ModuleWidth = lw;
        QuietZone = lh;
        if (BarWidth == -1){
            BarSpacing = ModuleWidth * 10;
            this.BarWidth = BarSpacing;
        }
        
        if(this.MessageFont == null)
        {
            if(this.ResolutionX == -1)
            {
                MessageFont = new Font("MS UI GOTHIC", (ModuleWidth * 12)/1000F, GraphicsUnit.Millimeter);
            }
            else
            {
                MessageFont = new Font("MS UI GOTHIC", (ModuleWidth * 12), GraphicsUnit.Pixel);
            }
        }

        // The same count as the tenths sum above, but in real widths: for 5 symbols with wide 625
        // and narrow 250, 9375 + 7500 + 1000 = 17875.
        messageWidth = count * 3 * QuietZone + count * 6 * ModuleWidth + (count - 1) * ModuleWidth;
        s.Width = messageWidth + this.BarWidth + BarSpacing;

        this.extraSpace = ModuleWidth;
        if (this.ResolutionX != -1)
        {
            // The vertical gap equals the narrow width, converted to vertical units when the two
            // resolutions differ, and is at least 1.
            this.extraSpace = (this.extraSpace * this.ResolutionY) / this.ResolutionX;
        }
        if(this.extraSpace < 1)
        {
            this.extraSpace = 1;
        }

        s.Height = 0;
        if (!bh)
        {
            // When NarrowBar was unset, height defaults to 15% of the width adjusted by the
            // vertical-to-horizontal resolution ratio; NarrowBar then serves as a minimum height.
            s.Height = (this.ResolutionX != -1) ? (s.Width * this.ResolutionY * 15) / (100 * this.ResolutionX) : (s.Width * 15) / 100;
        }
        if(s.Height < this.NarrowBar)
        {
            s.Height = this.NarrowBar;
        }
        if(this.ShowSample)
        {
            ValidateSample();
            // Message height plus gap is added below the bars; OnAfterPaint subtracts the same
            // amount before drawing them.
            s.Height = s.Height + (MeasureMessage().Height + this.extraSpace);
        }

        if ((this.CodeSize.Width != -1) && s.Height < this.CodeSize.Height)
        {
            s.Height = this.CodeSize.Height;
        }

        return s;
    }

    /// <summary>
    /// Draws left to right from x = BarWidth, the left margin, using the wide width in QuietZone
    /// and the narrow width in ModuleWidth as left by GetBaseSize.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int barHeight = this.ContentSize.Height;
        int i, k;
        int l/*length*/ = encodedBytes.Length;

        if(this.ShowSample)
        {
            // Takes back the height added in GetBaseSize so the bars stop above the message;
            // Default alignment is drawn centred.
            barHeight -= MeasureMessage().Height + this.extraSpace;
			DrawMessageWithDefaults(this.BarWidth, barHeight, (this.MessageAlignment == FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Default) ? FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Center : this.MessageAlignment);
        }

		int k_x = this.BarWidth, dx;
        for(k = 0; k < l; k++) 
        {
            // Values come from the table (0 to 43), the mod-43 check, or 0x2B, so each one indexes
            // one of the 44 patterns.
            BarSpacePattern fc = BarSpacePattern.Patterns[encodedBytes[k]];
            for(i = 0; i < 9; i++)
            {
                dx = (fc.Widths[i] == 1) ? QuietZone : ModuleWidth;
                // Even positions are bars and get filled; odd positions are spaces and only
                // advance x. The filled width goes through ApplyScale, while x advances by the
                // unscaled width.
                if(i % 2 == 0)
                {
                    FillBar(k_x, 0, k_x + ApplyScale(dx), barHeight);
                }
                k_x += dx;
            }
            // One narrow gap follows each symbol, matching the gaps counted in GetBaseSize.
            k_x += ModuleWidth;
        }
    }

    /// <summary>
    /// When MaxLength is not -1, data longer than MaxLength is rejected and shorter data is
    /// right-padded with spaces, which the table accepts; for example, MaxLength 5 turns "AB" into
    /// "AB" plus three spaces. It replaces dataBytes, so callers that need the unpadded length read
    /// it first.
    /// </summary>
    protected void PadToFixedLength()
    {
        if(this.MaxLength != -1)
        {
            if(this.dataBytes.Length > this.MaxLength)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            }
            if(this.dataBytes.Length < this.MaxLength)
            {
                byte[] v = new byte[this.MaxLength];
                Array.Copy(this.dataBytes, v, this.dataBytes.Length);
                for(int i = this.dataBytes.Length; i < this.MaxLength; i++)
                {
                    v[i] = (byte)' ';
                }
                this.dataBytes = v;
            } 
        }
    }

    /// <summary>
    /// Applies Validate's checks without changing any state: null, empty and over-MaxLength input
    /// fail, and every byte must be found in CharEncoding.Table. Input that is not a byte array is
    /// converted with EncodeToShiftJis first. Shorter input passes, since padding only adds spaces.
    /// </summary>
    public virtual bool IsValid(Object a)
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
        
        int i, index;
            
        for (i = 0; i < v.Length; i++) 
        {
            index = 0;
            while(CharEncoding.Table[index].Symbol != '\x0' && CharEncoding.Table[index].Symbol != v[i]) 
            {
                index++;
            }
            if(CharEncoding.Table[index].Symbol == '\x0') 
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Repeats Validate's encoding with the check value always included, leaving encodedBytes,
    /// messageText and the padded dataBytes behind. It outputs the check character and returns the
    /// unpadded length; a padding or lookup failure hands over to the base implementation instead
    /// of throwing. For "AB", checkChar is 'L' and the result is 2.
    /// </summary>
    public override int GetCheckCharacter(out char checkChar)
    {
        int m = dataBytes.Length;
        try
        {
            PadToFixedLength(); //필요한길이의개수로맞춘다
        }
        catch
        {
            return base.GetCheckCharacter(out checkChar);
        }

        encodedBytes = new byte[dataBytes.Length + 3];
        int i;
        int cs = 0, fs;
        int c;
        int sum = 0;
        encodedBytes[cs++] = 0x2B;
        for(fs = 0; fs<dataBytes.Length; fs++)
        {
            c = 0;
            while(CharEncoding.Table[c].Symbol != '\x0' && CharEncoding.Table[c].Symbol != dataBytes[fs])
            {
                c++;
            }
            if(CharEncoding.Table[c].Symbol == '\x0')
            {
                return base.GetCheckCharacter(out checkChar);
            }
            sum += (encodedBytes[cs++] = CharEncoding.Table[c].Value);
        }
        encodedBytes[cs++] = (byte)(sum % 43);
        encodedBytes[cs++] = 0x2B;

        // cs - 2 is the check value's slot, just before the closing 0x2B.
        checkChar = (char)CharEncoding.Table[encodedBytes[cs-2]].Symbol;
        messageText = "";
        for(i = 0; i < m; i++)
        {
			messageText += (char)CharEncoding.Table[encodedBytes[i+1]].Symbol;
		}

        return this.messageText.Length;
    }
}
