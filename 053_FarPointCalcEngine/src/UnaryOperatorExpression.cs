/*
 * Represents one prefix or postfix operator and its operand, and keeps both as read-only fields.
 * Through IArgumentExpressionSupport the operand shows as a one-item argument list. Replacing it
 * builds a new expression and leaves this one as it was.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A prefix (-A1, +A1) or postfix (A1%) operator applied to one operand.
    /// </summary>
    [Serializable]
    public class UnaryOperatorExpression : Expression, IArgumentExpressionSupport
    {
        private UnaryOperatorInfo op;
        private Expression arg;

        public UnaryOperatorExpression(UnaryOperatorInfo op, Expression arg)
        {
            this.op = op;
            this.arg = arg;
        }

        public UnaryOperatorInfo Operator
        {
            get
            {
                return op;
            }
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
            // Each call returns a new one-element array.
            get { return new Expression[] { arg }; }
        }

        Expression IArgumentExpressionSupport.ReplaceArguments(Expression[] arguments)
        {
            // Only arguments[0] is used. The operator is kept and a new node is returned.
            return new UnaryOperatorExpression(op, arguments[0]);
        }
    }
}
