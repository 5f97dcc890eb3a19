/*
 * Implements LOG for any base by taking the ratio of natural logarithms, after CalcHelper.Number2
 * converts the number and the base.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the logarithm of a number to a base, 10 when left out.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Log")]
    public class LogFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOG";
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
                return 2;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            // A left-out base becomes 10.0, so LOG(100) works out as Log(100) / Log(10) = 2.
            object b = CalcHelper.IsGiven(args, 1) ? args[1] : 10.0;
            // A non-positive number or base gives #NUM!, and that check runs first; base 1 would
            // make the divisor Log(1) = 0, so it gives #DIV/0!.
            return CalcHelper.Number2(args[0], b, (x, y) => x <= 0 || y <= 0 ? CalcError.Number : (y == 1 ? CalcError.DivideByZero : Math.Log(x) / Math.Log(y)));
        }
    }
}
