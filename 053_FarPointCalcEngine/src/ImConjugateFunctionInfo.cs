/*
 * Parses one complex number, flips the sign of its imaginary part and returns the result as text
 * from ComplexNumber.ToString. The input's suffix is kept, and parse errors are returned
 * unchanged.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the complex conjugate of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImConjugate")]
    public class ImConjugateFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMCONJUGATE";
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
            // The real part is kept as parsed, so 3+4i becomes parts 3 and -4 before formatting.
            return new ComplexNumber(z.Real, -z.Imaginary, z.Suffix).ToString();
        }
    }
}
