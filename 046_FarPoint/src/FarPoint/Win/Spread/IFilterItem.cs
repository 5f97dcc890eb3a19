using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A filter of a column: the rows whose values it lets through.
    /// </summary>
    public interface IFilterItem
    {
        /// <summary>
        /// Sets the sheet the item filters.
        /// </summary>
        SheetView SheetView { set; }

        /// <summary>
        /// Gets the text shown for the item in the drop-down list.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets whether the item is shown at the top of the drop-down list.
        /// </summary>
        bool DisplayAtTopOfList { get; }

        /// <summary>
        /// Returns the row indexes of the column that match the item.
        /// </summary>
        int[] Filter(int columnIndex);

        /// <summary>
        /// Tells whether the item is offered in the drop-down list of the column, given the rows
        /// the other columns let through (null or empty: all).
        /// </summary>
        bool ShowInDropDown(int columnIndex, int[] filteredInRowList);
    }
}
