using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An operator with one operand: prefix minus and plus, postfix percent. The operand arrives
    /// evaluated; an array operand gives an array of results.
    /// </summary>
    [Serializable]
    public abstract class UnaryOperatorInfo : OperatorInfo
    {
        public static readonly UnaryOperatorInfo NegateOperator = new NegateOperatorInfo();
        public static readonly UnaryOperatorInfo PlusOperator = new PlusOperatorInfo();
        public static readonly UnaryOperatorInfo PercentOperator = new PercentOperatorInfo();

        public abstract object Evaluate(object arg);
    }
}
