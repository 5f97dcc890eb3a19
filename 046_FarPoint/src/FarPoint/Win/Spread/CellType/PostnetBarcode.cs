/*
 * Turns a string of decimal digits into a POSTNET-style bar pattern of tall and short bars and
 * draws it. Validate or GetCheckCharacter must run first: they fix MaxLength at 5, 10 or 12,
 * right-align the digits into encodedBytes and optionally add a check digit. GetBaseSize then
 * derives the module width, the bar gaps and the height from encodedBytes. OnAfterPaint draws five
 * bars per encoded digit between two full-height guard bars. IsValid runs the same length and
 * digit checks without changing any state.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.CellType.BarCode;

namespace FarPoint.Win.Spread.CellType
{
    internal class PostnetBarcode : BarCodeRenderer
    {
        /// <summary>
        /// Five bars for one digit: 1 draws a full-height bar and 0 a short one. Patterns is
        /// indexed by the digit value 0 to 9.
        /// </summary>
        private struct PostnetPattern
        {
            public byte[] Bars;

            public PostnetPattern(byte a, byte b, byte c, byte d, byte e)
            {
                Bars = new byte[5];

                Bars[0] = a;
                Bars[1] = b;
                Bars[2] = c;
                Bars[3] = d;
                Bars[4] = e;
            }

            public static PostnetPattern[] Patterns = {
                new PostnetPattern(1,1,0,0,0),
                new PostnetPattern(0,0,0,1,1),
                new PostnetPattern(0,0,1,0,1),
                new PostnetPattern(0,0,1,1,0),
                new PostnetPattern(0,1,0,0,1),
                new PostnetPattern(0,1,0,1,0),
                new PostnetPattern(0,1,1,0,0),
                new PostnetPattern(1,0,0,0,1),
                new PostnetPattern(1,0,0,1,0),
                new PostnetPattern(1,0,1,0,0) 
            };
        }
        protected override void Validate()
        {
            base.Validate();

            if (MaxLength != 5 && MaxLength != 10 && MaxLength != 12)
            {
                MaxLength = 12;
            }

            // When ShowMessage is true, one slot is kept for a check digit, so MaxLength 5 accepts
            // at most four data digits.
            if (dataBytes.Length > MaxLength - (ShowMessage == false ? 0 : 1))
            {
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            }

            encodedBytes = new byte[MaxLength];

            int u = dataBytes.Length - 1;
            // Digits are copied from the right, so unused leading slots stay 0. For example,
            // MaxLength 5, ShowMessage true and data "123" give [0,1,2,3,_].
            int v = encodedBytes.Length - 1 - (ShowMessage == false ? 0 : 1);

            int sum = 0;

            for (; u >= 0 && v >= 0; u--, v--)
            {
                byte temp = dataBytes[u];

                // Only ASCII '0' to '9' are allowed. A bad byte throws after some slots of
                // encodedBytes have already been written.
                if (temp < 48 || temp > 57)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
                }

                sum += encodedBytes[v] = (byte)(temp - 48);
            }

            if (ShowMessage == true)
            {
                // The check digit brings the digit sum up to a multiple of 10. For [0,1,2,3] the
                // sum is 6, so the check digit is 4 and the result is [0,1,2,3,4].
                int odd = sum % 10;

                if (odd != 0)
                {
                    odd = 10 - odd;
                }

                encodedBytes[MaxLength - 1] = (byte)odd;
            }

            if (null != Caption)
            {
                messageText = Caption;
            }
            else
            {
                // Without a Caption, the text is every encoded digit, including leading zeros and
                // any check digit, such as "01234".
                messageText = "";
                for (int i = 0; i < encodedBytes.Length; i++)
                {
                    messageText += (char)(encodedBytes[i] + 48);
                }
            }
        }

        protected override Size GetBaseSize()
        {
            Size size = new Size(0, 0);
            int units, module;

            int digitCount = encodedBytes.Length;

            // Counts width in tenths of a module: nine per digit, ten per gap, plus 40. Five
            // digits give 450+40+40 = 530.
            units = digitCount * 9 * 10 + (digitCount - 1) * 10 + 20 + 20;
            if (BarWidth == -1)
            {
                // With BarWidth unset, 20 more units are added, so five digits become 550.
                units = units + ((20));
            }
            if (this.ModuleWidth == -1)
            {
                this.ModuleWidth = 500;
            }
            if (ResolutionX != -1)
            {
                this.ScaleSizes();
            }
            if (CodeSize.Width == -1)
            {
                module = this.ModuleWidth;
            }
            else
            {
                int w = CodeSize.Width;
                if (BarWidth != -1)
                {
                    w = w - BarWidth - this.BarSpacing;
                }
                if (w < 0)
                {
                    w = 0;
                }
                // Fits the module to a fixed CodeSize.Width. The result never drops below the
                // current ModuleWidth, because the larger value is kept.
                module = w * 10 / units;
                this.ModuleWidth = module < this.ModuleWidth ? this.ModuleWidth : module;
            }
            if (BarWidth == -1)
            {
                BarWidth = this.ModuleWidth;
                this.BarSpacing = this.ModuleWidth;
            }

            // This works out to (10·digitCount+3)·ModuleWidth. Five digits at 500 give 26500.
            messageWidth = digitCount * 9 * this.ModuleWidth + (digitCount - 1) * this.ModuleWidth + 4 * this.ModuleWidth;
            size.Width = messageWidth + BarWidth + this.BarSpacing;
            if (ResolutionX != -1)
            {
                // The height is 6.25 modules, corrected for non-square pixels. Multiplying before
                // dividing limits integer truncation.
                size.Height = this.ModuleWidth * ResolutionY * 625 / 100 / ResolutionX;
            }
            else
            {
                size.Height = this.ModuleWidth * 625 / 100;
            }
            // A set NarrowBar acts as a minimum height.
            if ((NarrowBar != -1) && (size.Height < NarrowBar))
            {
                size.Height = NarrowBar;
            }
            return size;
        }

        protected override void OnAfterPaint()
        {
            int fullHeight = BaseSize.Height;
            // Short bars are 40% of full height; 3125 gives 1250. They are drawn against the
            // bottom edge.
            int shortHeight = fullHeight * 50 / 125;
            int barHeight;

            int digitCount = encodedBytes.Length;

            //Draw Framing Guard Bar
            int x = BarWidth;

            // First Guard Bar
            FillBar(x, 0, x + ApplyScale(this.ModuleWidth), fullHeight);
            // Bars are ModuleWidth wide, scaled by ApplyScale, and sit 2·ModuleWidth apart, so n
            // digits give 5n+2 bars.
            x = x + this.ModuleWidth * 2;

            for (int i = 0; i < digitCount; i++)
            {
                // encodedBytes holds only the values 0 to 9 after a successful Validate, so the
                // index stays in range.
                PostnetPattern pattern = PostnetPattern.Patterns[encodedBytes[i]];

                for (int j = 0; j < 5; j++)
                {
                    // Drawing Bars
                    barHeight = (pattern.Bars[j] == 1) ? fullHeight : shortHeight;

                    FillBar(x, BaseSize.Height - barHeight, x + ApplyScale(this.ModuleWidth), BaseSize.Height);
                    x = x + this.ModuleWidth * 2;

                }
            }

            // Second Guard Bar
            FillBar(x, 0, x + ApplyScale(this.ModuleWidth), fullHeight);
        }

        public bool IsValid(object value)
        {
            // Checks the same length and digit rules as Validate but changes nothing. An
            // unsupported MaxLength is treated as 12 here instead of being assigned.
            if (value == null)
            {
                return false;
            }
            byte[] bytes;

            if (value.GetType().Equals(typeof(byte[])))
            {
                bytes = (byte[])value;
            }
            else
            {
                bytes = BarCodeRenderer.EncodeToShiftJis(value);
            }

            // Empty input is rejected.
            if (bytes == null || bytes.Length == 0)
            {
                return false;
            }

            if (bytes.Length > ((MaxLength != 5 && MaxLength != 10 && MaxLength != 12) ? 12 : MaxLength) - (ShowMessage == false ? 0 : 1))
            {
                return false;
            }

            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                byte temp = bytes[i];

                if (temp < 48 || temp > 57)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetCheckCharacter(out char a)
        {
            // Works like Validate, except that a check slot is always reserved and Caption is
            // ignored. Bad input falls back to the base result instead of throwing.
            if (MaxLength != 5 && MaxLength != 10 && MaxLength != 12)
            {
                MaxLength = 12;
            }

            if (dataBytes.Length > MaxLength - 1)
            {
                return base.GetCheckCharacter(out a);
            }

            encodedBytes = new byte[MaxLength];

            int u = dataBytes.Length - 1;
            int v = encodedBytes.Length - 2;

            int sum = 0;

            for (; u >= 0 && v >= 0; u--, v--)
            {
                byte temp = dataBytes[u];

                if (temp < 48 || temp > 57)
                {
                    // A non-digit byte can leave encodedBytes partly filled before the base call.
                    return base.GetCheckCharacter(out a);
                }

                sum += encodedBytes[v] = (byte)(temp - 48);
            }

            int odd = sum % 10;

            if (odd != 0)
            {
                odd = 10 - odd;
            }

            encodedBytes[MaxLength - 1] = (byte)odd;

            messageText = "";
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                messageText += (char)(encodedBytes[i] + 48);
            }

            // For "12345678901" with MaxLength 12, the sum is 46, so the check character is '4'
            // and the method returns 12.
            a = (char)(encodedBytes[MaxLength - 1] + 48);
            return encodedBytes.Length;
        }
    }
}
