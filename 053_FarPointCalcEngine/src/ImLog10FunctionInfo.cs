/*
 * Returns the base-10 logarithm of one parsed complex number as text with the input's suffix. A
 * zero modulus gives CalcError.Number because the logarithm of 0 is undefined.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the base-10 logarithm of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImLog10")]
    public class ImLog10FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMLOG10";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            ComplexNumber z;
            CalcError error = ComplexNumber.TryParse(args[0], out z);
            if (error != null)
            {
                return error;
            }
            if (z.Abs == 0)
            {
                return CalcError.Number;
            }
            // Both parts are the natural logarithm scaled by 1/ln 10: the real part through
            // Math.Log10 directly and the angle divided by ln 10. For 100 this gives 2 and 0.
            return new ComplexNumber(Math.Log10(z.Abs), z.Argument / Math.Log(10), z.Suffix).ToString();
        }
    }
}
