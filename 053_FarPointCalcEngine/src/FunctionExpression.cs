using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A call of a worksheet function. A call made by name only (a custom function not known when
    /// the formula was parsed) has no FunctionInfo; the evaluator looks the name up later.
    /// </summary>
    [Serializable]
    public class FunctionExpression : Expression, IArgumentExpressionSupport
    {
        private FunctionInfo function;
        private string functionName;
        private Expression[] args;

        public FunctionExpression(FunctionInfo function, Expression[] args)
        {
            this.function = function;
            this.functionName = function != null ? function.Name : null;
            this.args = args ?? new Expression[0];
        }

        public FunctionExpression(string functionName, Expression[] args)
        {
            this.functionName = functionName;
            this.args = args ?? new Expression[0];
        }

        public FunctionInfo Function
        {
            get
            {
                return function;
            }
        }

        public string FunctionName
        {
            get
            {
                return functionName;
            }
        }

        public int ArgCount
        {
            get
            {
                return args.Length;
            }
        }

        public Expression GetArg(int index)
        {
            return args[index];
        }

        System.Collections.Generic.IList<Expression> IArgumentExpressionSupport.Arguments
        {
            get { return args; }
        }

        Expression IArgumentExpressionSupport.ReplaceArguments(Expression[] arguments)
        {
            return function != null ? new FunctionExpression(function, arguments) : new FunctionExpression(functionName, arguments);
        }
    }
}
