using System.ComponentModel;
using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Optimized for version some APIs.
    /// </summary>
    public interface IOptimizedEnumerationSupport2 : IOptimizedEnumerationSupport
    {
        /// <summary>
        ///  Returns the next non-empty row after the specified row.
        ///  <para>This API is obsoleted because of its performance.</para>
        /// </summary>
        /// <param name="row">Index of the row.</param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API is obsoleted because of its performance.")]
        int NextNonEmptyRow(int row);
    }
}
