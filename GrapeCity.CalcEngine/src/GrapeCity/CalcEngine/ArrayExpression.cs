/*
 * Holds an array constant as a rows-by-columns table of values.
 */
using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>An array constant such as {1,2;3,4}.</summary>
    [Serializable]
    public sealed class ArrayExpression : Expression
    {
        public ArrayExpression(object[,] values) { Values = values; }

        public object[,] Values { get; }

        /// <summary>
        /// Returns this unchanged, so map is never called.
        /// </summary>
        public override Expression Rewrite(Func<ReferenceExpression, Expression> map) => this;
    }
}
