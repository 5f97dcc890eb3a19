using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number away from zero to the nearest odd integer: ODD(2) is 3, ODD(-1.5) is -3.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Odd")]
    public class OddFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ODD";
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
            return CalcHelper.Number(args[0], x => EvenFunctionInfo.RoundAway(x, 2.0, 1.0));
        }
    }
}
