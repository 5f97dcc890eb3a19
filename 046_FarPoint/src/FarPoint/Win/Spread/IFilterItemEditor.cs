using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Editor of a filter bar cell: tells the sheet when the user changes the filter item it edits,
    /// and which filter items it accepts.
    /// </summary>
    public interface IFilterItemEditor
    {
        /// <summary>
        /// Occurs when the filter item of the editor changes.
        /// </summary>
        event EventHandler FilterItemValueChanged;

        /// <summary>
        /// Gets whether <paramref name="filterItem"/> can be applied to the column of the editor.
        /// </summary>
        bool IsValidFilterItem(IFilterItem filterItem);
    }
}
