/*
 * Holds the digit conversions used by the base-conversion functions. TryRead parses text in a
 * radix into a long, and TryWrite formats a long back, with optional zero padding. Both use a
 * modulus of radix^10, so a negative value and its ten-digit complement form convert back and
 * forth.
 */
using System;
using System.Globalization;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Reads and writes the binary, octal and hexadecimal numbers of BIN2DEC, DEC2HEX...: ten
    /// digits at most, negative numbers in ten-digit two's complement (FFFFFFFFFF is -1).
    /// </summary>
    internal static class BaseConverter
    {
        /// <summary>
        /// radix^10, which is 1024 for binary, 1,073,741,824 for octal and 1,099,511,627,776 for
        /// hexadecimal.
        /// </summary>
        private static long Modulus(int radix)
        {
            return (long)Math.Pow(radix, 10);
        }

        internal static bool TryRead(string text, int radix, out long value)
        {
            value = 0;
            // Decimal text is parsed as a float in the invariant culture and truncated toward
            // zero, so 12.9 reads as 12, and the ten-digit limit does not apply.
            if (radix == 10)
            {
                double d;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return false;
                }
                value = (long)Math.Truncate(d);
                return true;
            }
            // Empty text reads as 0 and succeeds; more than ten digits fails.
            if (text.Length == 0 || text.Length > 10)
            {
                return text.Length == 0;
            }
            foreach (char ch in text)
            {
                // Characters other than 0–9 and A–F (either case) map to 99, so the radix test
                // rejects them. Digits too large for the radix are rejected the same way, such as
                // 2 in binary.
                int d = char.IsDigit(ch) ? ch - '0' : (char.ToUpperInvariant(ch) >= 'A' && char.ToUpperInvariant(ch) <= 'F' ? char.ToUpperInvariant(ch) - 'A' + 10 : 99);
                if (d >= radix)
                {
                    return false;
                }
                value = value * radix + d;
            }
            // A ten-digit number with the top digit's high bit set is negative.
            long modulus = Modulus(radix);
            // Example: binary 1111111110 is 1022, which is at least 512, so it becomes 1022 − 1024
            // = −2.
            if (text.Length == 10 && value >= modulus / 2)
            {
                value -= modulus;
            }
            return true;
        }

        internal static bool TryWrite(long value, int radix, int places, out string text)
        {
            text = null;
            long modulus = Modulus(radix);
            // Only values from −modulus/2 to modulus/2 − 1 fit in ten digits; for binary that is
            // −512 to 511.
            if (value < -modulus / 2 || value >= modulus / 2)
            {
                return false;
            }
            bool negative = value < 0;
            if (negative)
            {
                // Adding the modulus turns a negative value into its ten-digit complement: −2 in
                // binary becomes 1022, written as 1111111110.
                value += modulus;
            }
            string digits = string.Empty;
            do
            {
                digits = "0123456789ABCDEF"[(int)(value % radix)] + digits;
                value /= radix;
            }
            while (value > 0);
            if (negative)
            {
                // Negative results are always ten digits long, and places is ignored for them.
                text = digits.PadLeft(10, radix == 2 ? '1' : radix == 8 ? '7' : 'F');
                return true;
            }
            // A places of 0 or less means no padding; a number longer than places fails, such as
            // 255 in hex with places 1.
            if (places > 0)
            {
                if (digits.Length > places)
                {
                    return false;
                }
                digits = digits.PadLeft(places, '0');
            }
            text = digits;
            return true;
        }
    }
}
