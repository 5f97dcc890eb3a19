using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Fits a straight line to the known values and gives the y values it predicts for new_x's.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Trend")]
    public class TrendFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TREND";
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
                return 4;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            return GrowthFunctionInfo.Predict(args, false);
        }
    }
}
