/*
 * Divides the first complex number by the second and returns the quotient as text carrying the
 * first argument's suffix. A parse error in either argument is returned as soon as it is found.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the quotient of two complex numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImDiv")]
    public class ImDivFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMDIV";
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
                return 2;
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
            ComplexNumber w;
            error = ComplexNumber.TryParse(args[1], out w);
            if (error != null)
            {
                return error;
            }
            // d is the squared modulus of the divisor. A zero divisor gives CalcError.Number
            // instead of a division by zero.
            double d = w.Real * w.Real + w.Imaginary * w.Imaginary;
            if (d == 0)
            {
                return CalcError.Number;
            }
            // Multiplying numerator and denominator by the divisor's conjugate gives these parts.
            // For (1+2i)/(1+i), d is 2, the real part is (1+2)/2 = 1.5 and the imaginary part is
            // (2-1)/2 = 0.5.
            return new ComplexNumber((z.Real * w.Real + z.Imaginary * w.Imaginary) / d, (z.Imaginary * w.Real - z.Real * w.Imaginary) / d, z.Suffix).ToString();
        }
    }
}
