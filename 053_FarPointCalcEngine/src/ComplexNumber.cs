/*
 * Parses complex-number text into a real part, an imaginary part and the suffix letter, does
 * arithmetic on such values, and formats them back as text. TryParse returns null on success and a
 * CalcError on failure, filling result either way. The operators always keep the left operand's
 * suffix. Abs and Argument give the polar form and FromPolar rebuilds a value from it. ToString
 * turns parts below 1e-15 into zero and leaves out a coefficient of 1 or -1.
 */
using System;
using System.Globalization;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A complex number written as text ("3+4i", "-2j", "5"), for the IM... functions.
    /// </summary>
    internal struct ComplexNumber
    {
        public double Real;
        public double Imaginary;
        public char Suffix;

        public ComplexNumber(double real, double imaginary, char suffix)
        {
            Real = real;
            Imaginary = imaginary;
            Suffix = suffix;
        }

        public static CalcError TryParse(object value, out ComplexNumber result)
        {
            // result starts as 0+0i, so every early return leaves a defined value; on the last
            // #NUM! path Suffix has already been set from the text.
            result = new ComplexNumber(0, 0, 'i');
            value = CalcHelper.Scalar(value);
            if (value is CalcError)
            {
                return (CalcError)value;
            }
            // Logical values are rejected with #VALUE! before the number test can accept them.
            if (value is bool)
            {
                return CalcError.Value;
            }
            if (CalcConvert.IsNumber(value) || value == null)
            {
                result.Real = CalcConvert.ToDouble(value);
                return null;
            }
            // Errors, logicals, numbers and null are handled above, so any remaining value is
            // taken to be a string.
            string s = ((string)value).Trim();
            // Empty or all-blank text reads as 0 and is not an error.
            if (s.Length == 0)
            {
                return null;
            }
            char last = s[s.Length - 1];
            // Without a trailing i or j the whole text must parse as an invariant-culture real
            // number: "3.5" gives 3.5 and "abc" gives #NUM!.
            if (last != 'i' && last != 'j')
            {
                double d;
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return CalcError.Number;
                }
                result.Real = d;
                return null;
            }
            // The letter used in the input is kept, so the result prints with the same suffix.
            result.Suffix = last;
            string body = s.Substring(0, s.Length - 1);
            // The imaginary part starts at the last sign that is not part of an exponent.
            int split = -1;
            // The scan stops before index 0, so a leading sign never splits the text. "3+4i" gives
            // body "3+4", a split at 1, real part "3" and imaginary part "+4". "-2j" has no split
            // and gives imaginary "-2". In "1e-5+2i" the '-' follows an 'e' and is skipped, so the
            // split falls at the '+'.
            for (int i = body.Length - 1; i > 0; i--)
            {
                if ((body[i] == '+' || body[i] == '-') && body[i - 1] != 'e' && body[i - 1] != 'E')
                {
                    split = i;
                    break;
                }
            }
            string realText = split > 0 ? body.Substring(0, split) : string.Empty;
            string imaginaryText = split > 0 ? body.Substring(split) : body;
            // A bare sign or nothing means a coefficient of 1: "i" becomes "1" and "3-i" becomes
            // "-1".
            if (imaginaryText == "+" || imaginaryText == "" || imaginaryText == "-")
            {
                imaginaryText += "1";
            }
            double re = 0, im;
            // && binds tighter than ||, so the real text is parsed only when it is present, while
            // the imaginary text is always parsed.
            if (realText.Length > 0 && !double.TryParse(realText, NumberStyles.Float, CultureInfo.InvariantCulture, out re)
                || !double.TryParse(imaginaryText, NumberStyles.Float, CultureInfo.InvariantCulture, out im))
            {
                return CalcError.Number;
            }
            result.Real = re;
            result.Imaginary = im;
            return null;
        }

        public double Abs
        {
            get
            {
                return Math.Sqrt(Real * Real + Imaginary * Imaginary);
            }
        }

        public double Argument
        {
            get
            {
                return Math.Atan2(Imaginary, Real);
            }
        }

        public static ComplexNumber operator +(ComplexNumber a, ComplexNumber b)
        {
            // The sum takes a's suffix, and b's suffix is dropped.
            return new ComplexNumber(a.Real + b.Real, a.Imaginary + b.Imaginary, a.Suffix);
        }

        public static ComplexNumber operator -(ComplexNumber a, ComplexNumber b)
        {
            return new ComplexNumber(a.Real - b.Real, a.Imaginary - b.Imaginary, a.Suffix);
        }

        public static ComplexNumber operator *(ComplexNumber a, ComplexNumber b)
        {
            // (a+bi)(c+di) = (ac-bd)+(ad+bc)i. For example, (1+2i)(3+4i) = (3-8)+(4+6)i = -5+10i.
            return new ComplexNumber(a.Real * b.Real - a.Imaginary * b.Imaginary, a.Real * b.Imaginary + a.Imaginary * b.Real, a.Suffix);
        }

        public static ComplexNumber FromPolar(double r, double theta, char suffix)
        {
            return new ComplexNumber(r * Math.Cos(theta), r * Math.Sin(theta), suffix);
        }

        public override string ToString()
        {
            // Clean removes rounding residue such as cos(π/2) ≈ 6e-17 from FromPolar, so it does
            // not print as a tiny part.
            double re = Clean(Real);
            double im = Clean(Imaginary);
            // A value with no imaginary part prints as a plain real number with no suffix.
            if (im == 0)
            {
                return Format(re);
            }
            StringBuilder sb = new StringBuilder();
            if (re != 0)
            {
                sb.Append(Format(re));
                // A '+' is written only between a printed real part and a positive imaginary part;
                // a negative part brings its own '-' from Format.
                if (im > 0)
                {
                    sb.Append('+');
                }
            }
            // A coefficient of -1 prints as "-" and 1 prints as nothing, so re 3 with im -1 gives
            // "3-i".
            if (im == -1)
            {
                sb.Append('-');
            }
            else if (im != 1)
            {
                sb.Append(Format(im));
            }
            sb.Append(Suffix);
            return sb.ToString();
        }

        private static double Clean(double d)
        {
            return Math.Abs(d) < 1e-15 ? 0 : d;
        }

        private static string Format(double d)
        {
            // G15 keeps up to 15 significant digits, and the invariant culture always uses '.' as
            // the decimal point.
            return d.ToString("G15", CultureInfo.InvariantCulture);
        }
    }
}
