/*
 * Works out TAN: CalcHelper.Number gets the one argument and Math.Tan, so the angle is read in
 * radians.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the tangent of an angle in radians.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Tan")]
    public class TanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TAN";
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
            // The double nearest pi/2 is not exact, so an angle near a right angle gives a very
            // large finite value, not an error.
            return CalcHelper.Number(args[0], x => Math.Tan(x));
        }
    }
}
