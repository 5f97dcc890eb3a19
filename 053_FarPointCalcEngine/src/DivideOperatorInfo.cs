using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Divides the first number by the second; dividing by zero gives #DIV/0!.
    /// </summary>
    [Serializable]
    public class DivideOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "/";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Number2(arg0, arg1, (x, y) => y == 0.0 ? CalcError.DivideByZero : x / y);
        }
    }
}
