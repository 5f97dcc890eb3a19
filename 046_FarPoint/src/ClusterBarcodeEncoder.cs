/*
 * Encodes byte data of 7-bit values into a bar-and-space symbol and paints it. Validate maps each
 * input byte to one or two codewords through CodewordPair.Table. When ShowMessage is set it
 * appends two mod-47 check codewords, and it builds messageText from the printable input bytes.
 * GetBaseSize derives the module width, margins, font, bar height and overall size from
 * encodedBytes and the size settings, storing them on the renderer. OnAfterPaint reads those
 * values and draws a start pattern, one ClusterPattern per codeword, a stop pattern and a closing
 * bar. IsValidData checks input separately and changes none of this state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// Functions and features of the Code93.
/// </summary>
class ClusterBarcodeEncoder: BarCodeRenderer
{
    /// <summary>
    /// Marks a table entry whose byte maps to a single codeword, so Validate emits only the primary
    /// codeword for it.
    /// </summary>
    private const byte NoCodeword = 255;

    /// <summary>
    /// One codeword drawn as three bars, each followed by a space. Each value is the extra width
    /// beyond one module, so 0 draws one module and 2 draws three. A codeword takes the nine
    /// modules that GetBaseSize counts only when its six values sum to 3.
    /// </summary>
    struct ClusterPattern
    {
        /// <summary>
        /// Order is bar, space, bar, space, bar, space, which is how OnAfterPaint reads them in
        /// pairs.
        /// </summary>
        public byte [] Widths;
        public ClusterPattern(byte bar1, byte space1, byte bar2, byte space2, byte bar3, byte space3)
        {
            this.Widths = new byte[6];
            this.Widths[0] = bar1;
            this.Widths[1] = space1;
            this.Widths[2] = bar2;
            this.Widths[3] = space2;
            this.Widths[4] = bar3;
            this.Widths[5] = space3;
        }
        /// <summary>
        /// Indexed by codeword value. Every value written to encodedBytes must be a valid index
        /// here, including the check codewords, which are in 0..46 because they are taken % 47.
        /// </summary>
        public static ClusterPattern[] Clusters = {
			new ClusterPattern(0,2,0,0,0,1),		// 0
			new ClusterPattern(0,0,0,1,0,2),		// 1
			new ClusterPattern(0,0,0,2,0,1),		// 2
			new ClusterPattern(0,0,0,3,0,0),		// 3
			new ClusterPattern(0,1,0,0,0,2),		// 4
			new ClusterPattern(0,1,0,1,0,1),		// 5
			new ClusterPattern(0,1,0,2,0,0),		// 6
			new ClusterPattern(0,0,0,0,0,3),		// 7
			new ClusterPattern(0,2,0,1,0,0),		// 8
			new ClusterPattern(0,3,0,0,0,0),		// 9
			new ClusterPattern(1,0,0,0,0,2),		// 10
			new ClusterPattern(1,0,0,1,0,1),		// 11
			new ClusterPattern(1,0,0,2,0,0),		// 12
			new ClusterPattern(1,1,0,0,0,1),		// 13
			new ClusterPattern(1,1,0,1,0,0),		// 14
			new ClusterPattern(1,2,0,0,0,0),		// 15
			new ClusterPattern(0,0,1,0,0,2),		// 16
			new ClusterPattern(0,0,1,1,0,1),		// 17
			new ClusterPattern(0,0,1,2,0,0),		// 18
			new ClusterPattern(0,1,1,0,0,1),		// 19
			new ClusterPattern(0,2,1,0,0,0),		// 20
			new ClusterPattern(0,0,0,0,1,2),		// 21
			new ClusterPattern(0,0,0,1,1,1),		// 22
			new ClusterPattern(0,0,0,2,1,0),		// 23
			new ClusterPattern(0,1,0,0,1,1),		// 24
			new ClusterPattern(0,2,0,0,1,0),		// 25
			new ClusterPattern(1,0,1,0,0,1),		// 26
			new ClusterPattern(1,0,1,1,0,0),		// 27
			new ClusterPattern(1,0,0,0,1,1),		// 28
			new ClusterPattern(1,0,0,1,1,0),		// 29
			new ClusterPattern(1,1,0,0,1,0),		// 30
			new ClusterPattern(1,1,1,0,0,0),		// 31
			new ClusterPattern(0,0,1,0,1,1),		// 32
			new ClusterPattern(0,0,1,1,1,0),		// 33
			new ClusterPattern(0,1,1,0,1,0),		// 34
			new ClusterPattern(0,1,2,0,0,0),		// 35
			new ClusterPattern(0,1,0,0,2,0),		// 36
			new ClusterPattern(2,0,0,0,0,1),		// 37
			new ClusterPattern(2,0,0,1,0,0),		// 38
			new ClusterPattern(2,1,0,0,0,0),		// 39
			new ClusterPattern(0,0,1,0,2,0),		// 40
			new ClusterPattern(0,0,2,0,1,0),		// 41
			new ClusterPattern(1,0,0,0,2,0),		// 42
			new ClusterPattern(0,1,0,1,1,0),		// 43
			new ClusterPattern(2,0,1,0,0,0),		// 44
			new ClusterPattern(2,0,0,0,1,0),		// 45
			new ClusterPattern(0,1,1,1,0,0),		// 46
		};
    }
    /// <summary>
    /// Maps one input byte to a primary codeword and an optional secondary codeword.
    /// </summary>
    struct CodewordPair
    {
        public byte PrimaryCodeword;
        public byte SecondaryCodeword;
        public CodewordPair(byte primary, byte secondary)
        {
            this.PrimaryCodeword = primary;
            this.SecondaryCodeword = secondary;
        }
        /// <summary>
        /// Indexed directly by the input byte value; Validate rejects bytes of 128 and above before
        /// it indexes.
        /// </summary>
        public static CodewordPair[] Table = {
			new CodewordPair(44,30),
			new CodewordPair(43,10),
			new CodewordPair(43,11),
			new CodewordPair(43,12),
			new CodewordPair(43,13),
			new CodewordPair(43,14),
			new CodewordPair(43,15),
			new CodewordPair(43,16),
			new CodewordPair(43,17),
			new CodewordPair(43,18),
			new CodewordPair(43,19),
			new CodewordPair(43,20),
			new CodewordPair(43,21),
			new CodewordPair(43,22),
			new CodewordPair(43,23),
			new CodewordPair(43,24),
			new CodewordPair(43,25),
			new CodewordPair(43,26),
			new CodewordPair(43,27),
			new CodewordPair(43,28),
			
			new CodewordPair(43,29),
			new CodewordPair(43,30),
			new CodewordPair(43,31),
			new CodewordPair(43,32),
			new CodewordPair(43,33),
			new CodewordPair(43,34),
			new CodewordPair(43,35),
			new CodewordPair(44,10),
			new CodewordPair(44,11),
			new CodewordPair(44,12),
			new CodewordPair(44,13),
			new CodewordPair(44,14),
			new CodewordPair(38,255),
			new CodewordPair(45,10),
			new CodewordPair(45,11),
			new CodewordPair(45,12),
			
			new CodewordPair(39,255),
			new CodewordPair(42,255),
			new CodewordPair(45,15),
			new CodewordPair(45,16),
			new CodewordPair(45,17),
			new CodewordPair(45,18),
			new CodewordPair(45,19),
			new CodewordPair(41,255),
			new CodewordPair(45,21),
			new CodewordPair(36,255),
			new CodewordPair(37,255),
			new CodewordPair(40,255),
			new CodewordPair(0,255),
			new CodewordPair(1,255),
			new CodewordPair(2,255),
			new CodewordPair(3,255),
			
			new CodewordPair(4,255),
			new CodewordPair(5,255),
			new CodewordPair(6,255),
			new CodewordPair(7,255),
			new CodewordPair(8,255),
			new CodewordPair(9,255),
			new CodewordPair(45,35),
			new CodewordPair(44,15),
			new CodewordPair(44,16),
			new CodewordPair(44,17),
			new CodewordPair(44,18),
			new CodewordPair(44,19),
			new CodewordPair(44,31),
			new CodewordPair(10,255),
			new CodewordPair(11,255),
			
			new CodewordPair(12,255),
			new CodewordPair(13,255),
			new CodewordPair(14,255),
			new CodewordPair(15,255),
			new CodewordPair(16,255),
			new CodewordPair(17,255),
			new CodewordPair(18,255),
			new CodewordPair(19,255),
			new CodewordPair(20,255),
			new CodewordPair(21,255),
			new CodewordPair(22,255),
			new CodewordPair(23,255),
			new CodewordPair(24,255),
			new CodewordPair(25,255),
			new CodewordPair(26,255),
			new CodewordPair(27,255),
			
			new CodewordPair(28,255),
			new CodewordPair(29,255),
			new CodewordPair(30,255),
			new CodewordPair(31,255),
			new CodewordPair(32,255),
			new CodewordPair(33,255),
			new CodewordPair(34,255),
			new CodewordPair(35,255),
			new CodewordPair(44,20),
			new CodewordPair(44,21),
			new CodewordPair(44,22),
			new CodewordPair(44,23),
			new CodewordPair(44,24),
			new CodewordPair(44,32),
			new CodewordPair(46,10),
			new CodewordPair(46,11),
			
			new CodewordPair(46,12),
			new CodewordPair(46,13),
			new CodewordPair(46,14),
			new CodewordPair(46,15),
			new CodewordPair(46,16),
			new CodewordPair(46,17),
			new CodewordPair(46,18),
			new CodewordPair(46,19),
			new CodewordPair(46,20),
			new CodewordPair(46,21),
			new CodewordPair(46,22),
			new CodewordPair(46,23),
			new CodewordPair(46,24),
			new CodewordPair(46,25),
			new CodewordPair(46,26),
			new CodewordPair(46,27),
			
			new CodewordPair(46,28),
			new CodewordPair(46,29),
			new CodewordPair(46,30),
			new CodewordPair(46,31),
			new CodewordPair(46,32),
			new CodewordPair(46,33),
			new CodewordPair(46,34),
			new CodewordPair(46,35),
			new CodewordPair(44,25),
			new CodewordPair(44,26),
			new CodewordPair(44,27),
			new CodewordPair(44,28),
			new CodewordPair(44,29),
			new CodewordPair(255,255),
		};
    }
    /// <summary>
    /// Builds the codeword stream in a scratch buffer. encodedBytes is replaced only after every
    /// byte has been accepted, so a BadValue exception leaves the previous encodedBytes in place.
    /// </summary>
    protected override void Validate()
    {
        base.Validate();
        int srcLength = this.dataBytes.Length;
        int i;
        int c = 0;
        int j = 0;
        // Sized for the worst case: two codewords per byte, plus two check codewords when
        // ShowMessage is set. For example, 3 bytes need 8 slots; j counts the slots actually used.
        byte [] tmp = new byte[srcLength*2 + (this.ShowMessage ? 2 : 0)];
        // encoding
        for (i = 0; i < srcLength; i++)
        {
            // c advances together with i. The first byte of 128 or above aborts the whole
            // encoding.
            if (this.dataBytes[c] >= 128)
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }

            CodewordPair code = CodewordPair.Table[this.dataBytes[c]];
            tmp[j++] = code.PrimaryCodeword;
            // Entries with NoCodeword as the secondary add just one codeword, so j can end up
            // anywhere between srcLength and 2*srcLength.
            if (code.SecondaryCodeword != NoCodeword)
            {
                tmp[j++] = code.SecondaryCodeword;
            }
            c++;
        }

        // chech digit generate
        if (this.ShowMessage)
        {
            // First check codeword. Each codeword is weighted by its distance from the end,
            // starting at 1 for the last one and counting up to 20 before wrapping (n==0 maps to
            // 20); the sum is taken mod 47. Example: for codewords [10,20], the weights are 2 and
            // 1, so 20+20=40 and the check is 40.
            int weight = 0;
            for (i = 0; i < j; i++)
            {
                int n = (j-i) % 20;
                weight += tmp[i] * (n==0 ? 20 : n);
            }
            tmp[j++] = (byte)(weight % 47);

            // Second check codeword. Its sum includes the first check, because j was already
            // incremented, and its weights wrap at 15. Continuing the example: [10,20,40] gets
            // weights 3,2,1, so 30+40+40=110 and 110%47=16.
            weight = 0;
            for (i = 0; i < j; i++)
            {
                int n = (j-i) % 15;
                weight += tmp[i] * (n==0 ? 15 : n);
            }
            tmp[j++] = (byte)(weight % 47);
        }

        // Make resulting data.
        encodedBytes = new byte[j];
        // Trims the scratch buffer to the j codewords actually produced; both GetBaseSize and
        // OnAfterPaint use this length.
        Array.Copy(tmp, encodedBytes, j);

        // A non-empty Caption replaces the generated text.
        if (this.Caption != "")
        {
            this.messageText = this.Caption;
        }
        else
        {
            this.messageText = "";
            c = 0;
            // Keeps only bytes 32..126, so control bytes and 127 are dropped and messageText can
            // be shorter than the input.
            for (i = 0; i < srcLength; i++)
            {
                byte ch = this.dataBytes[c];
                if (ch >= 32 && ch < 127)
                {
                    // printable.
                    this.messageText += (Char)ch;
                }
                c++;
            }
        }
    }
    /// <summary>
    /// Besides returning the size, this sets NarrowBar, ModuleWidth, BarWidth, BarSpacing,
    /// MessageFont, messageWidth and extraSpace, which OnAfterPaint reads afterwards.
    /// </summary>
    protected override Size GetBaseSize()
    {
        Size result = new Size(0,0);
        int i;
        int barLengthUint;											// bar pattern total data length

        // barLengthUint counts modules times ten: 9 per codeword, plus 19 for the start pattern
        // (9), the stop pattern (9) and the final one-module bar.
        int iLen = encodedBytes.Length;
        // Captured before NarrowBar gets its default, so the later height test still knows whether
        // the caller set it.
        bool userMode = (this.NarrowBar != -1);                            // Is bar height error user setting.

        // get the size of the lateral direction.
        barLengthUint = (iLen * 9 + 19) * 10;						// bar pattern length
        // With an automatic margin, 200 adds 20 modules: the two 10-module margins assigned
        // further down.
        if (this.BarWidth == -1)											// margin left area width
        {
            barLengthUint = barLengthUint + 200;
        }

        // NarrowBar serves as the bar height here. 5000 is the value used when the caller left it
        // at -1.
        if (!userMode)                                              // If user mode is off,
        {
            this.NarrowBar = 5000;             // default value.
        }

        // A module width given by the settings is kept; otherwise the minimum X dimension is used.
        if (this.ModuleWidth == -1)
        {
            this.ModuleWidth = (this.CodeSize.Width != -1 ? 191 : 250);							// get th minimum X dimension. "div"
        }

        // Runs after the default module width is chosen and before that width is compared with the
        // fitted one.
        if (this.ResolutionX != -1)
        {
            ScaleSizes();                                          // get the magnigication ratio of x dimension.
        }

        i = this.CodeSize.Width;											// width (X)
        if (this.BarWidth != -1)											// margin left area width is not auto.
        {
            i = i - (this.BarWidth + this.BarSpacing);								// minus left width
        }
        if (i < 0)													// Is width (X) is negative value?
        {
            i = 0;													// to 0
        }

        int num;														// get the X dimension. "num"
        // Fits the module width to the available width. Example: 5 codewords with automatic
        // margins give barLengthUint 840, and a CodeSize.Width of 84000 yields 84000*10/840 = 1000
        // per module. Without CodeSize.Width the minimum is used directly.
        num = (this.CodeSize.Width != -1 ? i * 10/ barLengthUint : this.ModuleWidth);					// Can get the X dimension by the width(X), and barLengthUint.

        // A fitted width below the minimum is raised to it, so result.Width can then exceed
        // CodeSize.Width.
        if (num < this.ModuleWidth)												// Is the X dimension less than the minimum?
        {
            num = this.ModuleWidth;											// Set the minimum X dimension
        }
        this.ModuleWidth = num;													// Store the X dimension in the class.

        if (this.BarWidth == -1)											// If the margin of left is not assigned by the user,
        {
            // Left and right margins are both 10 modules, matching the 200 added to barLengthUint.
            this.BarWidth = this.BarSpacing = this.ModuleWidth * 10;							// It set by the minimum X dimension, and store it.
        }

        // A font is created only when none is set. Its size is 12 module widths scaled by 1/1000
        // in millimetres (250 gives 3 mm), or 12 module widths in pixels when a resolution is set.
        if (this.MessageFont == null)											
        {
            if (this.ResolutionX == -1)
            {
                this.MessageFont = new Font("MS UI GOTHIC"
                    , (this.ModuleWidth * 12.0f) / 1000.0f
                    , GraphicsUnit.Millimeter);					// Store the font size.
            }
            else
            {
                this.MessageFont = new Font("MS UI GOTHIC"
                    , (this.ModuleWidth * 12)
                    , GraphicsUnit.Pixel);						// Store the font size.
            }
        }

        // The same 9-per-codeword plus 19 module count as barLengthUint, now in ModuleWidth units
        // and without margins; result.Width adds both margins.
        this.messageWidth = ((iLen * 9) * this.ModuleWidth) + (19 * this.ModuleWidth);
        result.Width = this.messageWidth+this.BarWidth+this.BarSpacing;
        this.extraSpace = this.ModuleWidth;
        if (this.ResolutionX != -1)												// Is the pixel setting?
        {
            // Converts the gap under the bars to the vertical resolution; it is clamped to at
            // least 1.
            this.extraSpace = this.extraSpace * this.ResolutionY / this.ResolutionX;					// Convert the pixel setting into a pixel per resolution.
        }
        if (this.extraSpace < 1)												// Is the result converted into less than the minimum value?
        {
            this.extraSpace = 1;
        }

        result.Height = 0;							// height (Y)
        if (!userMode)
        {
            // With no user height, the bar height is 15% of the total width; for example, a width
            // of 84000 gives 12600. With a resolution set, the result is scaled by
            // ResolutionY/ResolutionX.
            result.Height = (this.ResolutionX != -1) ? (((result.Width * this.ResolutionY * 15) / 100 / this.ResolutionX)) : (result.Width * 15 / 100);
        }
        // The height never drops below NarrowBar: 5000 by default, or the caller's value, in which
        // case the 15% rule was skipped.
        if (result.Height < this.NarrowBar)
        {
            result.Height = this.NarrowBar;
        }
        // Adds a text band of the text height plus extraSpace; OnAfterPaint subtracts exactly this
        // band again.
        if (this.ShowSample) 
        {
            ValidateSample();
            result.Height = result.Height + (MeasureMessage().Height + this.extraSpace);
        }

        // CodeSize.Height only raises the height, and only when a width is also given.
        if (this.CodeSize.Width != -1 && result.Height < this.CodeSize.Height)
        {
            result.Height = this.CodeSize.Height;
        }
        return result;
    }
    /// <summary>
    /// Drawing starts at x = BarWidth. Bar widths pass through ApplyScale, while x advances by
    /// plain multiples of ModuleWidth.
    /// </summary>
    protected override void OnAfterPaint()
    {
        int barHeight = this.ContentSize.Height;
        int iLen = encodedBytes.Length;

        if (this.ShowSample) 
        {
            // Bars stop above the text band. Default alignment is drawn centred.
            barHeight = barHeight - (MeasureMessage().Height + this.extraSpace);
            DrawMessageWithDefaults(this.BarWidth, barHeight, (this.MessageAlignment==MessagePosition.Default) ? MessagePosition.Center : this.MessageAlignment);
        }

        // "*" start pattern
        int barXLeft = this.BarWidth;
        // Start pattern: bars of 1, 1 and 4 modules at offsets 0, 2 and 4; x advances 9 modules in
        // total.
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth*4), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*5);

        // symbols
        int i;
        for (i = 0; i < iLen; i++)
        {
            // Each bar is its width value plus one module wide, and each advance covers a bar and
            // the space after it. Example: cluster 0 (0,2,0,0,0,1) gives bar 1, space 3, bar 1,
            // space 1, bar 1, space 2, which is 9 modules.
            ClusterPattern param = ClusterPattern.Clusters[encodedBytes[i]];
            FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth * (param.Widths[0] + 1)), barHeight);
            barXLeft = barXLeft + this.ModuleWidth*(param.Widths[0] + param.Widths[1]+2);
            FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth * (param.Widths[2] + 1)), barHeight);
            barXLeft = barXLeft + this.ModuleWidth*(param.Widths[2] + param.Widths[3]+2);
            FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth * (param.Widths[4] + 1)), barHeight);
            barXLeft = barXLeft + this.ModuleWidth * (param.Widths[4] + param.Widths[5] + 2);
        }

        // "*" stop pattern
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*2);
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth*4), barHeight);
        barXLeft = barXLeft + (this.ModuleWidth*5);

        // A closing one-module bar, the last of the 19 non-codeword modules counted in
        // GetBaseSize.
        FillBar(barXLeft, 0, barXLeft + ApplyScale(this.ModuleWidth), barHeight);
    }
    /// <summary>
    /// Returns True if the value have byte data and it can be coded to symbol data.
    /// It the value is invalid, returns False.
    /// </summary>
    public bool IsValidData(object source) 
    {
        // Null input is invalid.
        if (source == null) { return false; }
        byte[] sourceByte;
        // Byte arrays are checked as they are; any other value is converted with EncodeToShiftJis,
        // and a null result is invalid.
        if (source.GetType().Equals(typeof(byte[])))
        {
            sourceByte = (byte[])source;
        }
        else
        {
            sourceByte = BarCodeRenderer.EncodeToShiftJis(source);
            if (sourceByte==null) { return false; }
        }
        // Empty data is invalid, although Validate itself does not reject an empty input.
        if (sourceByte.Length == 0) { return false; }

        int i;
        // Applies the same rule as Validate (every byte below 128) but performs no table lookups
        // and sets neither dataBytes nor encodedBytes.
        for (i = 0; i < sourceByte.Length; i++)
        {
            if (sourceByte[i] >= 128)
            {
                return false;
            }
        }
        return true;
    }
}
