/*
 * Implements ACOS, which takes exactly one numeric argument and returns its arccosine.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the arccosine of a number, in radians from 0 to pi.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Acos")]
    public class AcosFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ACOS";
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
            // CalcHelper.Number converts the argument and applies the lambda; inputs outside [-1,
            // 1] give CalcError.Number instead of the NaN that Math.Acos would return.
            return CalcHelper.Number(args[0], x => x < -1 || x > 1 ? CalcError.Number : Math.Acos(x));
        }
    }
}
