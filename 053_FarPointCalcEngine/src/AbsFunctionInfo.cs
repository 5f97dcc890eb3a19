/*
 * ABS for the calc engine: Evaluate passes its single argument to CalcHelper.Number together with
 * Math.Abs, so the work of reading the argument as a number lies there.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the absolute value of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Abs")]
    public class AbsFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ABS";
            }
        }

        /// <summary>
        /// MinArgs and MaxArgs are both 1, so ABS takes exactly one argument.
        /// </summary>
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
            return CalcHelper.Number(args[0], x => Math.Abs(x));
        }
    }
}
