/*
 * Parses one complex number and returns its angle in radians as a double, passing parse errors
 * through unchanged.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the argument (angle in radians) of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImArgument")]
    public class ImArgumentFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMARGUMENT";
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
            // The origin has no defined angle, so a zero real part with a zero imaginary part
            // gives CalcError.Number instead of reading Argument. For 0+1i the angle is pi/2.
            if (z.Real == 0 && z.Imaginary == 0)
            {
                return CalcError.Number;
            }
            return z.Argument;
        }
    }
}
