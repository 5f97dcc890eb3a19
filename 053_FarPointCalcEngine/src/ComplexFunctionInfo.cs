/*
 * Implements COMPLEX. The real and imaginary parts are read as numbers, an optional suffix is read
 * as text and checked, and ComplexNumber formats the result.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Makes a complex number from its real and imaginary parts, with "i" or "j" as the suffix.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Complex")]
    public class ComplexFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COMPLEX";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only the third argument, the suffix, may be left empty in a call.
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            // v has two slots, one for the real part and one for the imaginary part.
            CalcError error = CalcHelper.GetNumbers(args, v);
            string suffix = "i";
            // The suffix is read only when both numbers were read without error, so a number error
            // is the one reported. Without a given suffix, "i" is used.
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryText(args[2], out suffix);
                // An empty text suffix counts as "i", so COMPLEX(3,4,"") gives the same result as
                // COMPLEX(3,4).
                if (error == null && suffix.Length == 0)
                {
                    suffix = "i";
                }
            }
            if (error != null)
            {
                return error;
            }
            // The check is case-sensitive, so "I" or "J" gives a Value error.
            if (suffix != "i" && suffix != "j")
            {
                return CalcError.Value;
            }
            // Only the first character of the suffix is passed on, which after the check is the
            // whole suffix. COMPLEX(3,4,"j") builds from 3, 4 and 'j'.
            return new ComplexNumber(v[0], v[1], suffix[0]).ToString();
        }
    }
}
