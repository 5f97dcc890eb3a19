using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// The grid's layer over a worksheet conditional formatting (a group of rules over cell
    /// ranges): the grid's ConditionalFormatting derives from it.
    /// </summary>
    [Serializable]
    public abstract class SpreadConditionalFormatting : GrapeCity.Spreadsheet.ConditionalFormatting
    {
        /// <summary>
        /// Creates a conditional formatting not yet on a worksheet.
        /// </summary>
        protected SpreadConditionalFormatting()
        {
        }

        /// <summary>
        /// Creates a conditional formatting of the worksheet whose formats are the store.
        /// </summary>
        protected SpreadConditionalFormatting(FormatConditions store)
            : base(store)
        {
        }
    }
}
