/*
 * Implements the * operator by passing both operands and the product lambda x * y to
 * CalcHelper.Number2.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Multiplies two numbers.
    /// </summary>
    [Serializable]
    public class MultiplyOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "*";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Number2(arg0, arg1, (x, y) => x * y);
        }
    }
}
