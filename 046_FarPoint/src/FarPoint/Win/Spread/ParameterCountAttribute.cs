using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Gives, on an operator enum field, how many operands the operator reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class ParameterCountAttribute : Attribute
    {
        public ParameterCountAttribute(int count)
        {
            Count = count;
        }

        /// <summary>
        /// The number of operands.
        /// </summary>
        public int Count { get; }
    }
}
