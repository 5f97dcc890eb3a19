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
        /// <param name="missingValue">The value that marks a missing answer; it codes to zeros.</param>
        public IVariableCoder Create(VariableType type, VariableCodingMethod method, IEnumerable<double> values, double missingValue)
        {
            if (type == VariableType.Categorical && method == VariableCodingMethod.PartWorth)
            {
                return new PartWorthCoder(values.ToArray(), missingValue);
            }

            throw new NotSupportedException(string.Format("{0} coding is not available for {1} variables.", method, type));
        }

        /// <summary>
        /// Codes a category value as count - 1 columns: the first category (the reference) and the
        /// missing value give all zeros, category k (k >= 1) a 1 in column k - 1.
        /// </summary>
        private class PartWorthCoder : IVariableCoder
        {
            private readonly double[] _values;
            private readonly double _missingValue;

            public PartWorthCoder(double[] values, double missingValue)
            {
                _values = values;
                _missingValue = missingValue;
            }

            public IEnumerable<double> CodeValue(double value)
            {
                var coded = new double[Math.Max(0, _values.Length - 1)];
                if (value == _missingValue)
                {
                    return coded;
                }

                int category = Array.IndexOf(_values, value);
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
