using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An argument left empty in a function call.
    /// </summary>
    [Serializable]
    public class MissingArgumentExpression : ConstantExpression
    {
        public MissingArgumentExpression()
        {
        }

        public override object Value
        {
            get
            {
                return CalcMissingArgument.Value;
            }
        }
    }
}
