using System.Collections.Generic;

namespace FarPoint.CalcEngine
{
    /// <summary>
    /// An expression made of argument expressions (a function call, an operator, parentheses):
    /// its arguments in order, and a copy of it on other arguments, so that a walker can rebuild
    /// an expression with some arguments replaced.
    /// </summary>
    public interface IArgumentExpressionSupport
    {
        /// <summary>The argument expressions, in order.</summary>
        IList<Expression> Arguments { get; }

        /// <summary>The same expression on <paramref name="arguments"/> (as many as <see cref="Arguments"/>).</summary>
        Expression ReplaceArguments(Expression[] arguments);
    }
}
