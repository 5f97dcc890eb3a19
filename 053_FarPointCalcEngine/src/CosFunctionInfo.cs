/*
 * Returns the cosine of its single numeric argument, taken in radians.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the cosine of an angle in radians.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Cos")]
    public class CosFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COS";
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
            // CalcHelper.Number applies Math.Cos to the argument and produces either the number or
            // an error. The angle is in radians, so COS(PI()) is -1.
            return CalcHelper.Number(args[0], x => Math.Cos(x));
        }
    }
}
