/*
 * Binary operator "-", whose Evaluate gives both operands and x - y to CalcHelper.Number2, which
 * turns them into the numbers the lambda receives.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Subtracts the second number from the first.
    /// </summary>
    [Serializable]
    public class SubtractOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "-";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Number2(arg0, arg1, (x, y) => x - y);
        }
    }
}
