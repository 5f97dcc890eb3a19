/*
 * Implements ATAN, which takes exactly one numeric argument and returns its arctangent.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the arctangent of a number, in radians from -pi/2 to pi/2.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Atan")]
    public class AtanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ATAN";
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
            // Every finite number is accepted, so the lambda has no error branch; conversion
            // errors come from CalcHelper.Number.
            return CalcHelper.Number(args[0], x => Math.Atan(x));
        }
    }
}
