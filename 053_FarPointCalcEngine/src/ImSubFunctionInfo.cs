/*
 * Evaluates IMSUB. Both arguments are parsed as complex numbers in order, and the first parse
 * error is returned. Otherwise their difference is returned as text.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the difference of two complex numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("ImSub")]
    public class ImSubFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IMSUB";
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
            // The first argument is parsed before the second, so when both are invalid the error
            // reported is the one from the first.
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
            // Subtraction uses ComplexNumber's minus operator. For example, (3+4i) − (1+1i) gives
            // 2+3i, which is then formatted as text.
            return (z - w).ToString();
        }
    }
}
