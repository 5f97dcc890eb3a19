/*
 * Parses one complex number with ComplexNumber.TryParse and returns only its real part as a
 * double, not as complex text. Any parse error is returned unchanged, and for 3+4i the result is
 * 3.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the real part of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImReal")]
    public class ImRealFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMREAL";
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
            return z.Real;
        }
    }
}
