using System;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A formatter that gives the format provider and format string with which typed text is parsed.
    /// </summary>
    public interface ISpreadWinFormatter
    {
        void GetParseFormat(out IFormatProvider formatProvider, out string formatString);
        /// <summary>Gets whether the format is a date format.</summary>
        bool IsDateFormat { get; }
    }
}
