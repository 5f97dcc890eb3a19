using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's number format kept in a worksheet style format: the formatter of the grid style
    /// and the format it parses typed text with.
    /// </summary>
    public interface ISpreadWinNumberFormatExtendData
    {
        /// <summary>
        /// The culture and format string that text typed into the cell is parsed with; both may
        /// be null.
        /// </summary>
        void GetParseFormat(out IFormatProvider formatProvider, out string formatString);

        /// <summary>
        /// A copy that can be changed without touching the stored instance.
        /// </summary>
        ISpreadWinNumberFormatExtendData Clone();

        /// <summary>
        /// Puts the number format into the grid style (as its formatter or cell type).
        /// </summary>
        void ApplyNumberForrmat(BaseStyleInfo style);
    }
}
