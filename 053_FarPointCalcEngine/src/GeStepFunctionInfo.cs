/*
 * Tests whether a number reaches a threshold and returns 1.0 or 0.0 as a double. When the
 * threshold argument is left out, 0.0 stands in for it before both values go to CalcHelper.Number2
 * with the comparison.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives 1 when a number is at least the step (0 when left out), otherwise 0.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("GeStep")]
    public class GeStepFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GESTEP";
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

        /// <summary>
        /// Argument indexes start at zero, so only the step may be missing.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            object step = CalcHelper.IsGiven(args, 1) ? args[1] : 0.0;
            return CalcHelper.Number2(args[0], step, (a, b) => a >= b ? 1.0 : 0.0);
        }
    }
}
