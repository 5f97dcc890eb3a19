/*
 * Evaluates IMSQRT. The argument is parsed as a complex number, a parse error is handed back
 * unchanged, and the root is built in polar form and returned as text.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the square root of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImSqrt")]
    public class ImSqrtFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMSQRT";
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
            // The modulus is square-rooted and the angle halved. For example, an input with Abs 4
            // and Argument π gives modulus 2 at angle π/2, which is 2i. The input's Suffix is
            // kept.
            return ComplexNumber.FromPolar(Math.Sqrt(z.Abs), z.Argument / 2, z.Suffix).ToString();
        }
    }
}
