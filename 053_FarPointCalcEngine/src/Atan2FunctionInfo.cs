using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the angle of the point (x_num, y_num) from the x-axis, in radians from -pi to pi.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Atan2")]
    public class Atan2FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ATAN2";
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
            return CalcHelper.Number2(args[0], args[1], (x, y) => x == 0 && y == 0 ? CalcError.DivideByZero : Math.Atan2(y, x));
        }
    }
}
