/*
 * Parses one complex number with ComplexNumber.TryParse and passes any parse error through. It
 * returns the modulus as a double rather than as complex text, so 3+4i gives the square root of 9
 * + 16, which is 5.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the absolute value (modulus) of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImAbs")]
    public class ImAbsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMABS";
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
            return z.Abs;
        }
    }
}
