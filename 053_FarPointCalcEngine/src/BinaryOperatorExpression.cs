/*
 * Represents a parsed two-operand operation as a node holding the operator and both operand
 * expressions; IArgumentExpressionSupport lets other code read the operands as a list and rebuild
 * the node with new ones.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    public class BinaryOperatorExpression : Expression, IArgumentExpressionSupport
    {
        private BinaryOperatorInfo op;
        private Expression arg0;
        private Expression arg1;

        public BinaryOperatorExpression(BinaryOperatorInfo op, Expression arg0, Expression arg1)
        {
            this.op = op;
            this.arg0 = arg0;
            this.arg1 = arg1;
        }

        public BinaryOperatorInfo Operator
        {
            get
            {
                return op;
            }
        }

        public Expression Arg0
        {
            get
            {
                return arg0;
            }
        }

        public Expression Arg1
        {
            get
            {
                return arg1;
            }
        }

        System.Collections.Generic.IList<Expression> IArgumentExpressionSupport.Arguments
        {
            // A new array is built on each call, so changing it leaves the node's operands as they
            // are.
            get { return new Expression[] { arg0, arg1 }; }
        }

        Expression IArgumentExpressionSupport.ReplaceArguments(Expression[] arguments)
        {
            // Builds a new node with the same operator; only the first two entries are used.
            return new BinaryOperatorExpression(op, arguments[0], arguments[1]);
        }
    }
}
