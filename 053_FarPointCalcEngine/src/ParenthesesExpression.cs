using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Parentheses written around an expression; kept so the formula text comes back as typed.
    /// </summary>
    [Serializable]
    public class ParenthesesExpression : Expression, IArgumentExpressionSupport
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

        System.Collections.Generic.IList<Expression> IArgumentExpressionSupport.Arguments
        {
            get { return new Expression[] { arg }; }
        }

        Expression IArgumentExpressionSupport.ReplaceArguments(Expression[] arguments)
        {
            return new ParenthesesExpression(arguments[0]);
        }
    }
}
