using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Optimized version of some APIs.
    /// </summary>
    public interface IOptimizedEnumerationSupport
    {
        /// <summary>
        /// Returns a value that indicates whether the specified row is used.
        /// <para>This API is obsoleted because of its performance.</para>
        /// </summary>
        /// <param name="row">Specifies a row index.</param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API is obsoleted because of its performance.")]
        bool IsRowUsed(int row);

        /// <summary>
        /// Returns the index of the non-empty column in the specified row after the target column index.
        /// <para>This API is obsoleted because of its performance.</para>
        /// </summary>
        /// <param name="row">Index of the current row.</param>
        /// <param name="column">Index of the current column.</param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API is obsoleted because of its performance.")]
        int NextNonEmptyColumnInRow(int row, int column);
    }
}
