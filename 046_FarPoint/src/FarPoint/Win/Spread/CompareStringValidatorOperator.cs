using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the operator of a CompareStringValidator.
    /// </summary>
    public enum CompareStringValidatorOperator {
        /// <summary>
        /// The left value equals to the right value.
        /// </summary>
        Equals,
        /// <summary>
        /// The left value does not equal to the right value.
        /// </summary>
        NotEquals,
        /// <summary>
        /// The left value contains the right value.
        /// </summary>
        Contains,
        /// <summary>
        /// The left value starts with the right value.
        /// </summary>
        StartsWith,
        /// <summary>
        /// The left value ends with the right value.
        /// </summary>
        EndsWith
    }
}
