using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Raises the first number to the power of the second. 0^0 and a negative number to a fraction give #NUM!.
    /// </summary>
    [Serializable]
    public class ExponentOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "^";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Number2(arg0, arg1, (x, y) => (x == 0.0 && y == 0.0) || (x < 0.0 && y != Math.Floor(y)) ? CalcError.Number : (x == 0.0 && y < 0.0 ? CalcError.DivideByZero : Math.Pow(x, y)));
        }
    }
}
