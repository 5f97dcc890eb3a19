/*
 * Implements POWER by passing both arguments straight to the shared exponent operator. The
 * function and the operator therefore convert arguments, report errors and form results the same
 * way.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Raises a number to a power: POWER(2,3) is 8.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Power")]
    public class PowerFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "POWER";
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
            return BinaryOperatorInfo.ExponentOperator.Evaluate(args[0], args[1]);
        }
    }
}
