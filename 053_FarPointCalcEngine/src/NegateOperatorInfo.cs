using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Changes the sign of a number: -A1.
    /// </summary>
    [Serializable]
    public class NegateOperatorInfo : UnaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "-";
            }
        }

        public override object Evaluate(object arg)
        {
            return CalcHelper.Number(arg, x => -x);
        }
    }
}
