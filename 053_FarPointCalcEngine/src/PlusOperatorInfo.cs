using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The prefix plus: gives its operand unchanged, so +"a" stays "a".
    /// </summary>
    [Serializable]
    public class PlusOperatorInfo : UnaryOperatorInfo
    {
        public override string Name
        {
            get
            {
                return "+";
            }
        }

        public override object Evaluate(object arg)
        {
            return arg;
        }
    }
}
