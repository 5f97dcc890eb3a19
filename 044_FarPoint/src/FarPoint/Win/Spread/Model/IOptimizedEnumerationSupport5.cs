using System.ComponentModel;
using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Optimized version of some APIs.
    /// </summary>
    public interface IOptimizedEnumerationSupport5 : IOptimizedEnumerationSupport3
    {
        /// <summary>
        /// Returns a value that indicates whether the specified row is used.
        /// <para>This API is obsoleted because of its performance.</para>
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="includeFormula">Whether to includes cells which contains a formula in the caculation.</param>
        /// <param name="includeTag">Whether to includes cells which contains a tag or a cell type in the caculation.</param>
        /// <param name="includeNote">Whether to includes cells which contains a note in the caculation.</param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This API is obsoleted because of its performance.")]
        bool IsRowUsed(int row, bool includeFormula, bool includeTag, bool includeNote);
    }
}
