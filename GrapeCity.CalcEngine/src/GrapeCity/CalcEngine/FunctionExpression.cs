/*
 * A function call in a formula: the name as typed, the resolved function and its argument
 * expressions. Rewrite builds a new call with each argument rewritten by the same map.
 */
using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>A function call; <see cref="Function"/> is null when no resolver knew the name (#NAME?).</summary>
    [Serializable]
    public sealed class FunctionExpression : Expression
    {
        public FunctionExpression(string name, Function function, Expression[] arguments)
        {
            Name = name;
            Function = function;
            // A null argument list becomes empty, so Rewrite and callers can loop without a null
            // check.
            Arguments = arguments ?? new Expression[0];
        }

        public string Name { get; }

        public Function Function { get; }

        public Expression[] Arguments { get; }

        public override Expression Rewrite(Func<ReferenceExpression, Expression> map)
        {
            var args = new Expression[Arguments.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = Arguments[i].Rewrite(map);
            return new FunctionExpression(Name, Function, args);
        }
    }
}
