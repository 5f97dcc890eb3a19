using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The list operator joining references, as in SUM((A1:A3,C1:C3)). The evaluator joins
    /// evaluated ranges itself; values that are not ranges cannot be joined and give #VALUE!.
    /// </summary>
    [Serializable]
    public class UnionOperatorInfo : BinaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return ",";
            }
        }

        public override object Evaluate(object arg0, object arg1)
        {
            return CalcError.Value;
        }
    }
}
