using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Parentheses written around an expression; kept so the formula text comes back as typed.
    /// </summary>
    [Serializable]
    public class ParenthesesExpression : Expression
    {
        private Expression arg;

        public ParenthesesExpression(Expression arg)
        {
            this.arg = arg;
        }

        public Expression Arg
        {
            get
            {
                return arg;
            }
        }
    }
}
