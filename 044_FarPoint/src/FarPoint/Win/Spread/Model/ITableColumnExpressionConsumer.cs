using System;
using System.ComponentModel;
namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supports calculation.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never),
    Obsolete("This interface has been deprecated.")]
    public interface ITableColumnExpressionConsumer : IExpressionConsumer
    {
        /// <summary>
        /// Gets table columns.
        /// </summary>
        ITableRange Table { get; }

        /// <summary>
        /// Get column index.
        /// </summary>
        int ColumnIndex { get; }

        /// <summary>
        /// Gets whether a column data model is a data formula.
        /// </summary>
        bool IsDataFormula { get; }
    }
}
