/*
 * Implements the binary + operator by passing both operands to CalcHelper.Number2, which applies x
 * + y to their numeric values.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Adds two numbers.
    /// </summary>
    [Serializable]
    public class AddOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "+";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Number2(arg0, arg1, (x, y) => x + y);
        }
    }
}
