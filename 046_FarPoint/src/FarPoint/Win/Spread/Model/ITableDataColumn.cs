using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the design-time data for each column in a table range.
    /// </summary>
    public interface ITableDataColumn
    {
        /// <summary>
        /// Gets or sets the name of this column.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the string expression for this column's total cell and for rows which are not bound to a data source.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        string TotalFormula { get; set; }

        /// <summary>
        /// Gets or sets the string expression for this column's data cells.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        string DataFormula { get; set; }

        /// <summary>
        ///  Gets or sets the text that is used to display in the total cell. 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        string TotalLabel { get; set; }

        /// <summary>
        /// Gets the cell range of the data cells in this column.
        /// </summary>
        CellRange DataCellRange { get; }

        /// <summary>
        /// When implemented, gets or sets a component providing the expression values for the total cell.
        /// </summary>
        /// <remarks>Note: This is meysure to protect compatibility with the third-party interface, .</remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property has been deprecated.")]
        IExpressionConsumer TotalFormulaProvider { get; set; }

        /// <summary>
        /// Gets or sets a component providing the expression values for the data cells.
        /// </summary>
        /// <remarks>Note: This is measure to protect compatibility with the third-party interface.</remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property has been deprecated.")]
        IExpressionConsumer DataFormulaProvider { get; set; }
    }
}
