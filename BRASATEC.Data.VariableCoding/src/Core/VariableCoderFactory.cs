namespace BRASATEC.Data.VariableCoding.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BRASATEC.Data.Abstractions;
    using BRASATEC.Data.VariableCoding.Abstractions;

    /// <summary>
    /// Makes the coder for a variable type and coding method. That is the shared instance.
    /// </summary>
    public class VariableCoderFactory
    {
        public static VariableCoderFactory That { get; } = new VariableCoderFactory();

        /// <param name="type">The variable's type.</param>
        /// <param name="method">The coding wanted.</param>
        /// <param name="values">The category values, in category order.</param>
        /// <param name="tolerance">How far a value may lie from a category value and still be that category.</param>
        public IVariableCoder Create(VariableType type, VariableCodingMethod method, IEnumerable<double> values, double tolerance)
        {
            if (type == VariableType.Categorical && method == VariableCodingMethod.PartWorth)
            {
                return new PartWorthCoder(values.ToArray(), tolerance);
            }

            throw new NotSupportedException(string.Format("{0} coding is not available for {1} variables.", method, type));
        }

        /// <summary>
        /// Codes a category value as count - 1 columns: the first category (the reference) gives
        /// all zeros, category k (k >= 1) a 1 in column k - 1. A value is the first category whose
        /// value lies within the tolerance of it.
        /// </summary>
        private class PartWorthCoder : IVariableCoder
        {
            private readonly double[] _values;
            private readonly double _tolerance;

            public PartWorthCoder(double[] values, double tolerance)
            {
                _values = values;
                _tolerance = tolerance;
            }

            public IEnumerable<double> CodeValue(double value)
            {
                var coded = new double[Math.Max(0, _values.Length - 1)];
                int category = Array.FindIndex(_values, v => Math.Abs(v - value) <= _tolerance);
                if (category < 0)
                {
                    throw new ArgumentException(string.Format("The value {0} is not one of the variable's category values.", value));
                }

                if (category > 0)
                {
                    coded[category - 1] = 1;
                }

                return coded;
            }
        }
    }
}
