/*
 * Evaluates the % operator by handing its operand to CalcHelper.Number with a lambda that divides
 * by 100.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Divides a number by 100: 5% is 0.05.
    /// </summary>
    [Serializable]
    public class PercentOperatorInfo : UnaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "%";
            }
        }

        public override object Evaluate(object arg)
        {
            // For 5 the lambda gives 5 / 100.0 = 0.05; how a non-number operand is handled is left
            // to CalcHelper.Number.
            return CalcHelper.Number(arg, x => x / 100.0);
        }
    }
}
