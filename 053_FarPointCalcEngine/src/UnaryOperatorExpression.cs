using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A prefix (-A1, +A1) or postfix (A1%) operator applied to one operand.
    /// </summary>
    [Serializable]
    public class UnaryOperatorExpression : Expression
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
    }
}
