/*
 * Computes RADIANS by passing the argument to CalcHelper.Number with a lambda that multiplies by
 * π/180.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts degrees to radians.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Radians")]
    public class RadiansFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RADIANS";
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
            // Example: 90 gives 90 × π / 180 ≈ 1.5708.
            return CalcHelper.Number(args[0], x => x * Math.PI / 180.0);
        }
    }
}
