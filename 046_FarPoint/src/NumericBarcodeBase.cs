/*
 * Shared encoding, sizing and validation for fixed-length numeric symbols drawn from seven-module
 * digit patterns. Subclasses set SymbolLength, DataDigitCount and QuietZoneDigits in their
 * constructors and do the painting. Validate right-aligns the data digits into encodedBytes with
 * leading zeros. When ShowMessage is set it also writes a mod-10 check digit, with weights 3 and
 * 1, into the last slot. GetBaseSize fits module width, margins, font and bar height and stores
 * them on the renderer for painting. GetCheckCharacter repeats the encoding with a check slot
 * always reserved, and IsValidDigits applies Validate's rules without throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using FarPoint.Win.Spread.CellType.BarCode;

class NumericBarcodeBase:BarCodeRenderer
{
    /// <summary>
    /// Number of digits in encodedBytes, including the check digit slot when ShowMessage is set.
    /// </summary>
    protected int SymbolLength;
    protected int DataDigitCount;              // the number of pattern
    /// <summary>
    /// Used by GetBaseSize as the automatic left margin, in modules.
    /// </summary>
    protected int QuietZoneDigits;              // default message length

    // Segment control structure
    protected struct SevenModulePattern
    {
        /// <summary>
        /// One entry per module of a digit: 1 draws a one-module bar and 0 leaves a space.
        /// </summary>
        public byte[] Modules;
        public SevenModulePattern(byte m0, byte m1, byte m2, byte m3, byte m4, byte m5, byte m6)
        {
            this.Modules = new byte[7];
            this.Modules[0] = m0;
            this.Modules[1] = m1;
            this.Modules[2] = m2;
            this.Modules[3] = m3;
            this.Modules[4] = m4;
            this.Modules[5] = m5;
            this.Modules[6] = m6;
        }
        /// <summary>
        /// Indexed as [set][digit]. The thirteen-digit painter picks the set per digit from
        /// ParityPattern; the eight- and twelve-digit painters always use set 0.
        /// </summary>
        public static SevenModulePattern[][] LeftPatterns = {
            new SevenModulePattern[] {
            new SevenModulePattern(0,0,0,1,1,0,1),
            new SevenModulePattern(0,0,1,1,0,0,1),
            new SevenModulePattern(0,0,1,0,0,1,1),
            new SevenModulePattern(0,1,1,1,1,0,1),
            new SevenModulePattern(0,1,0,0,0,1,1),
            new SevenModulePattern(0,1,1,0,0,0,1),
            new SevenModulePattern(0,1,0,1,1,1,1),
            new SevenModulePattern(0,1,1,1,0,1,1),
            new SevenModulePattern(0,1,1,0,1,1,1),
            new SevenModulePattern(0,0,0,1,0,1,1)
            },
            new SevenModulePattern[] {
            new SevenModulePattern(0,1,0,0,1,1,1),
            new SevenModulePattern(0,1,1,0,0,1,1),
            new SevenModulePattern(0,0,1,1,0,1,1),
            new SevenModulePattern(0,1,0,0,0,0,1),
            new SevenModulePattern(0,0,1,1,1,0,1),
            new SevenModulePattern(0,1,1,1,0,0,1),
            new SevenModulePattern(0,0,0,0,1,0,1),
            new SevenModulePattern(0,0,1,0,0,0,1),
            new SevenModulePattern(0,0,0,1,0,0,1),
            new SevenModulePattern(0,0,1,0,1,1,1)}
        };
        /// <summary>
        /// Indexed by digit value for every digit right of the centre guard.
        /// </summary>
        public static SevenModulePattern[] RightPatterns = new SevenModulePattern[] {
            // 0, 1, 2, 3, 4, 5, 6
            new SevenModulePattern(1,1,1,0,0,1,0),  //0
            new SevenModulePattern(1,1,0,0,1,1,0),  //1 
            new SevenModulePattern(1,1,0,1,1,0,0),  //2
            new SevenModulePattern(1,0,0,0,0,1,0),  //3        
            new SevenModulePattern(1,0,1,1,1,0,0),  //4
            new SevenModulePattern(1,0,0,1,1,1,0),  //5
            new SevenModulePattern(1,0,1,0,0,0,0),  //6
            new SevenModulePattern(1,0,0,0,1,0,0),  //7
            new SevenModulePattern(1,0,0,1,0,0,0),  //8
            new SevenModulePattern(1,1,1,0,1,0,0),  //9
        };
    }
    // ID Check code structure
    protected struct ParityPattern
    {
        /// <summary>
        /// One entry per left-side digit, each 0 or 1, selecting that digit's LeftPatterns set.
        /// </summary>
        public byte[] Parity;
        public ParityPattern(byte p0, byte p1, byte p2, byte p3, byte p4, byte p5)
        {
            this.Parity = new byte[6];
            this.Parity[0] = p0;
            this.Parity[1] = p1;
            this.Parity[2] = p2;
            this.Parity[3] = p3;
            this.Parity[4] = p4;
            this.Parity[5] = p5;
        }
        /// <summary>
        /// Indexed by the leading digit of a thirteen-digit symbol.
        /// </summary>
        public static ParityPattern[] ParityTable = {
            new ParityPattern(0,0,0,0,0,0),//0 
            new ParityPattern(0,0,1,0,1,1),//1 
            new ParityPattern(0,0,1,1,0,1),//2 
            new ParityPattern(0,0,1,1,1,0),//3 
            new ParityPattern(0,1,0,0,1,1),//4 
            new ParityPattern(0,1,1,0,0,1),//5 
            new ParityPattern(0,1,1,1,0,0),//6 
            new ParityPattern(0,1,0,1,0,1),//7 
            new ParityPattern(0,1,0,1,1,0),//8 
            new ParityPattern(0,1,1,0,1,0) //9
        };
    }
    public NumericBarcodeBase()
    {
    }
    protected override void Validate()
    {
        base.Validate();
        // At most SymbolLength digits, or one fewer when ShowMessage reserves the last slot for
        // the check digit; longer data throws TooBigValue.
        if (this.dataBytes.Length > this.SymbolLength - (this.ShowMessage==true ? 1 : 0))
        {
            throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
        }
        // A new zero-filled array of fixed length, so shorter input ends up with leading zeros.
        encodedBytes = new byte[this.SymbolLength];

        int i, weight;
        int subTotal = 0;
        int c = this.dataBytes.Length - 1;
        // posison starts at the last data slot and moves left as the digits are read from right to
        // left.
        int posison = encodedBytes.Length - 1 - (this.ShowMessage ? 1 : 0);

        weight = 1;
        for (i = this.dataBytes.Length - 1; i >= 0; i--) 
        {
            byte number = this.dataBytes[c];
            if (number < '0' || number > '9') 
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
            }
            encodedBytes[posison] = (byte)(number - '0');
            // weight is 1 for the rightmost data digit. Odd positions count ×3 and even positions
            // ×1; padding zeros add nothing.
            subTotal = subTotal + encodedBytes[posison] * ((weight % 2 == 0 ? 1 : 3));
            if (weight == this.SymbolLength - (this.ShowMessage==true ? 1 : 0)) 
            {
                break;
            }
            weight++;
            c--;
            posison--;
        }

        if (this.ShowMessage) 
        {
            // The check digit is (10 - sum%10) % 10. Example with SymbolLength 8: for "4901234"
            // the sum is 12+3+6+1+0+9+12 = 43, so the check is 7 and encodedBytes becomes
            // 4,9,0,1,2,3,4,7.
            int number = subTotal % 10;
            if(number != 0) 
            {
                number = 10 - number;
            }
            encodedBytes[this.SymbolLength - 1] = (byte)number;
        }

        if (this.Caption != "")
        {
            this.messageText = this.Caption;
        }
        else
        {
            int iLen = encodedBytes.Length;
            this.messageText = "";
            // The text holds every slot, including padding zeros and the check digit; the
            // per-digit painters index it by position.
            for (i = 0; i < iLen; i++)
            {
                this.messageText += (Char)(encodedBytes[i] + '0');
            }
        }
    }
    protected override Size GetBaseSize()
    {
        Size result = new Size(0, 0);
        int i;
        int iLen = encodedBytes.Length;

        // get the size of the lateral direction.
        i = 110 + 70 * this.DataDigitCount;						                            // start/stop width + character width * n 
        // i counts modules times ten: 11 guard modules plus 7 per digit. Automatic margins add
        // QuietZoneDigits modules on the left and 7 on the right.
        if (this.BarWidth == -1)												            // margin left area width
        {
            i = i + (this.QuietZoneDigits * 10 + 70);
        }

        if (this.ModuleWidth == -1)													            // dimention of x is not assigned. 
        {
            this.ModuleWidth = (this.CodeSize.Width != -1 ? 264 : 330);			            // get the minimum X dimension. "num"
        }

        if (this.ResolutionX != -1)
        {
            ScaleSizes();	            // get the magnigication ratio of x dimension.
        }          

        int num = this.CodeSize.Width;											            // width (X)
        if (this.BarWidth != -1)													            // margin left area width
        {
            num = num - (this.BarWidth + this.BarSpacing);													    // minus left width
        }
        if (num < 0)														            // less than 0
        {
            num = 0;
        }
        // Example for thirteen digits with automatic margins: i = 950 + 180 = 1130, so a width of
        // 37290 gives 37290*10/1130 = 330 per module.
        int k = this.CodeSize.Width != -1 ? (num * 10 / i) : this.ModuleWidth;	// calculated X length

        if (k < this.ModuleWidth)												                    // If it is less than the minimum margin?
        {
            k = this.ModuleWidth;								                            // set minimum margin
        }
        this.ModuleWidth = k;																        // keep the result

        if (this.BarWidth == -1)
        {
            // These margins match the module counts that were added to i above.
            this.BarWidth = this.ModuleWidth * this.QuietZoneDigits;								                            // assigned to the setting value
            this.BarSpacing = this.ModuleWidth * 7;								                            // assigned to the setting value
        }

        if (this.MessageFont == null)											
        {
            if (this.ResolutionX == -1)
            {
                // The font is 10 module widths scaled by 1/1000 in millimetres (the default 330
                // gives 3.3 mm), or 10 module widths in pixels when a resolution is set.
                this.MessageFont = new Font("MS UI GOTHIC"
                    , (this.ModuleWidth * 10.0f) / 1000.0f
                    , GraphicsUnit.Millimeter);					// Store the font size.
            }
            else
            {
                this.MessageFont = new Font("MS UI GOTHIC"
                    , (this.ModuleWidth * 10)
                    , GraphicsUnit.Pixel);						// Store the font size.
            }
        }
        // horizontal degree 
        this.messageWidth = ((4 * 2 + 3) * this.ModuleWidth) + (7 * this.DataDigitCount) * this.ModuleWidth;                          // start/stop character and bar
        // messageWidth is 11 + 7*DataDigitCount modules (95 for twelve blocks); result.Width adds
        // both margins.
        result.Width = this.messageWidth+this.BarWidth + this.BarSpacing;								            // add left width and right width
        
        this.extraSpace = this.ModuleWidth;															    // The convenience for rotation processing.
        if (this.ResolutionX != -1)															    // There is the setting of the user.
        {
            this.extraSpace = this.extraSpace * this.ResolutionY / this.ResolutionX;								    // Convert the inch scale scale into a pixel size.
        }
        if (this.extraSpace < 1)															    // Is the result too small?
        {
            this.extraSpace = 1;
        }

        // Automatic bar height is 8000*t/264, which gives 10000 for the default module width of
        // 330. With a resolution set, t is converted using 25400 per inch (plus 1), and the height
        // is converted back using ResolutionY.
        if (this.NarrowBar == -1)													            // height of bar code is auto
        {
            // Height is 8 mm at least, so it makes 1 dot 8/264 mm. vertical
            int t = this.ModuleWidth;												            // default "div"
            if (this.ResolutionX != -1)												            // There is the setting of the user.
            {
                t = 25400 * t / this.ResolutionX + 1;  								            // Change distribution to a value according to micrometer or pixel size.
            }
            this.NarrowBar = ((8000 * t) / 264);									            // bar height
            if (this.ResolutionX != -1)												            // There is the setting of the user.
            {
                this.NarrowBar = this.NarrowBar * this.ResolutionY/25400;								        // Convert the distribution into pixel scale.
            }
        }
    
        result.Height = 0;                                                         // height (Y)
        // The height equals NarrowBar whenever that is positive.
        if (result.Height < this.NarrowBar)
        {
            result.Height = this.NarrowBar;
        }
        // Adds the text band that the painters subtract again before drawing bars.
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

    protected bool IsValidDigits(object source, int maxSize)
    {
        // Null, a failed conversion and empty data are all invalid.
        if (source == null) { return false; }

        byte[] sourceByte;
        if (source.GetType().Equals(typeof(byte[])))
        {
            sourceByte = (byte[])source;
        }
        else
        {
            sourceByte = BarCodeRenderer.EncodeToShiftJis(source);
            if (sourceByte==null) { return false; }
        }
        if (sourceByte.Length == 0) { return false; }
        // Same length limit as Validate: maxSize less one when ShowMessage reserves the check
        // slot.
        if (sourceByte.Length > maxSize - (this.ShowMessage ? 1 : 0))
        {
            return false;
        }

        int i;

        // Any non-digit byte makes the whole input invalid.
        for (i = sourceByte.Length - 1; i >= 0; i--)
        {
            byte number = sourceByte[i];
            if (number < '0' || number > '9')
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Always reserves the last slot for the check digit, whatever ShowMessage says, and overwrites
    /// encodedBytes. When ShowMessage is off, calling it therefore replaces the buffer that
    /// Validate built for painting. Data that is too long or not all digits is passed to the base
    /// implementation.
    /// </summary>
    public override int GetCheckCharacter(out char optimalSBC)
    {
        if (this.dataBytes.Length > this.SymbolLength - 1)
        {
            return base.GetCheckCharacter(out optimalSBC);
        }
        encodedBytes = new byte[this.SymbolLength];

        int i, weight;
        int subTotal = 0;
        int c = this.dataBytes.Length - 1;
        int posison = encodedBytes.Length - 2;

        weight = 1;
        for (i = this.dataBytes.Length - 1; i >= 0; i--)
        {
            byte number = this.dataBytes[c];
            if (number < '0' || number > '9')
            {
                return base.GetCheckCharacter(out optimalSBC);
            }
            encodedBytes[posison] = (byte)(number - '0');
            // Uses the same 3/1 weighting from the right as Validate.
            subTotal = subTotal + encodedBytes[posison] * ((weight % 2 == 0 ? 1 : 3));
            if (weight == this.SymbolLength - 1)
            {
                break;
            }
            weight++;
            c--;
            posison--;
        }
        int checkDigit = subTotal % 10;
        if (checkDigit != 0)
        {
            checkDigit = 10 - checkDigit;
        }
        encodedBytes[this.SymbolLength - 1] = (byte)checkDigit;
        // Returns the check digit as a character, and the data length as the result.
        optimalSBC = (Char)(encodedBytes[encodedBytes.Length - 1] + '0');
        return this.dataBytes.Length;
    }
}
