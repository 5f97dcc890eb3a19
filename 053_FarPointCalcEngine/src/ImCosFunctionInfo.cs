/*
 * Parses one complex number and returns its cosine as complex text with the input's suffix,
 * passing parse errors through.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the cosine of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImCos")]
    public class ImCosFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMCOS";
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
            // Uses cos(a+bi) = cos a cosh b - i sin a sinh b. With b = 0 the imaginary part
            // vanishes and the real part is the ordinary cosine, so 0 gives 1.
            return new ComplexNumber(Math.Cos(z.Real) * Math.Cosh(z.Imaginary), -Math.Sin(z.Real) * Math.Sinh(z.Imaginary), z.Suffix).ToString();
        }
    }
}
