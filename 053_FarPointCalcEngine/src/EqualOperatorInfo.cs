using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Whether the two values are equal; text is compared without regard to case. An error on either side is the result.
    /// </summary>
    [Serializable]
    public class EqualOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "=";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcHelper.Broadcast(arg0, arg1, (x, y) =>
            {
                if (x is CalcError)
                {
                    return x;
                }
                if (y is CalcError)
                {
                    return y;
                }
                int c = CalcCompare.Compare(x, y);
                return c == 0;
            });
        }
    }
}
