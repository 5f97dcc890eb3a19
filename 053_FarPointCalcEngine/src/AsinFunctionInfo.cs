/*
 * Implements ASIN, which takes exactly one numeric argument and returns its arcsine.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the arcsine of a number, in radians from -pi/2 to pi/2.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Asin")]
    public class AsinFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ASIN";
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
            // Inputs outside [-1, 1] give CalcError.Number rather than the NaN that Math.Asin
            // would return; conversion errors come from CalcHelper.Number.
            return CalcHelper.Number(args[0], x => x < -1 || x > 1 ? CalcError.Number : Math.Asin(x));
        }
    }
}
