/*
 * Works out TANH: CalcHelper.Number gets the one argument together with Math.Tanh.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the hyperbolic tangent of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Tanh")]
    public class TanhFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TANH";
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
            // Math.Tanh keeps its result between -1 and 1, so large inputs settle at 1 or -1 and
            // never overflow.
            return CalcHelper.Number(args[0], x => Math.Tanh(x));
        }
    }
}
