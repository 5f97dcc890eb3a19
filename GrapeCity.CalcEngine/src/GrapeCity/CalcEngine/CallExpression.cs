using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A call of the LAMBDA a part of the formula gives, written right after it: LAMBDA(x,x+1)(2).</summary>
    [Serializable]
    public sealed class CallExpression : Expression
    {
        public CallExpression(Expression callee, Expression[] arguments)
        {
            Callee = callee;
            Arguments = arguments ?? new Expression[0];
        }

        /// <summary>The part that gives the LAMBDA (a function call).</summary>
        public Expression Callee { get; }

        public Expression[] Arguments { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map)
            => new CallExpression(Callee.Rewrite(map), Array.ConvertAll(Arguments, a => a.Rewrite(map)));
    }
}
