/*
 * Defines the SIN worksheet function, which takes exactly one argument and hands it to
 * CalcHelper.Number with Math.Sin. The argument is therefore read in radians, so an input of pi/2
 * gives 1.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sine of an angle in radians.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Sin")]
    public class SinFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SIN";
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
            return CalcHelper.Number(args[0], x => Math.Sin(x));
        }
    }
}
