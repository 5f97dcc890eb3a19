using System;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Plug-in developers can use this interface to recieve the notification from SheetView while TableRange is working.
    /// </summary>
    [Obsolete("This interface has been deprecated."),System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ITableColumnExpressionConsumer :IExpressionConsumer
    {
        /// <summary>
        /// Gets a component table range. The ITableRange describes the structure of this ITableColumnExpressionConsumer
        /// </summary>
        ITableRange Table { get; }

        /// <summary>
        /// Gets the index of this table column in the table range.
        /// </summary>
        int ColumnIndex { get; }

        /// <summary>
        /// Gets a value indicating whether this table column is a data column or not. Returns false if this consumer is a TotalFormulaProvider.
        /// </summary>
        bool IsDataFormula { get; }
    }
}
