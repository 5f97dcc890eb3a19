/*
 * Parses one complex number and returns e raised to it as text, building the result in polar form
 * with the input's suffix.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives e raised to a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImExp")]
    public class ImExpFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMEXP";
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
            // e^(a+bi) has magnitude e^a and angle b, so 0+pi·i gives magnitude 1 at angle pi,
            // close to -1.
            return ComplexNumber.FromPolar(Math.Exp(z.Real), z.Imaginary, z.Suffix).ToString();
        }
    }
}
