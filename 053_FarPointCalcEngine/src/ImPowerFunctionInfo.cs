/*
 * Raises a complex number to a real power n, read with CalcHelper.TryNumber, and returns complex
 * text with the base's suffix. Errors from either argument return as soon as they are found.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a complex number raised to a power.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImPower")]
    public class ImPowerFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMPOWER";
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
            double n;
            error = CalcHelper.TryNumber(args[1], out n);
            if (error != null)
            {
                return error;
            }
            // Zero raised to a zero or negative power is undefined, so that case gives
            // CalcError.Number.
            if (z.Abs == 0 && n <= 0)
            {
                return CalcError.Number;
            }
            // In polar form the modulus is raised to n and the angle is multiplied by n, so i
            // squared has modulus 1 and angle pi, close to -1.
            return ComplexNumber.FromPolar(Math.Pow(z.Abs, n), z.Argument * n, z.Suffix).ToString();
        }
    }
}
