/*
 * Returns the base-2 logarithm of one parsed complex number as text keeping its suffix. Parse
 * errors pass through, and a zero modulus gives CalcError.Number since the logarithm of 0 has no
 * value.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the base-2 logarithm of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImLog2")]
    public class ImLog2FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMLOG2";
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
            // The real part is log base 2 of the modulus and the angle is divided by ln 2. For 8
            // this gives 3 and 0.
            return new ComplexNumber(Math.Log(z.Abs, 2), z.Argument / Math.Log(2), z.Suffix).ToString();
        }
    }
}
