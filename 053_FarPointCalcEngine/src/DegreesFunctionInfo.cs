/*
 * Converts its single argument from radians to degrees through CalcHelper.Number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts radians to degrees.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Degrees")]
    public class DegreesFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DEGREES";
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
            // Computes x * 180 / π, so Math.PI / 2 gives 90 and -Math.PI gives -180.
            return CalcHelper.Number(args[0], x => x * 180.0 / Math.PI);
        }
    }
}
