/*
 * Parses one complex number and returns its natural logarithm as complex text. The real part is ln
 * of the modulus, and the imaginary part is the angle from Argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the natural logarithm of a complex number.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImLn")]
    public class ImLnFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMLN";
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
            // The logarithm of zero is undefined, so a zero modulus gives CalcError.Number before
            // Math.Log sees it. Parse errors have already returned above.
            if (z.Abs == 0)
            {
                return CalcError.Number;
            }
            return new ComplexNumber(Math.Log(z.Abs), z.Argument, z.Suffix).ToString();
        }
    }
}
