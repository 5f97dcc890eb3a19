using System;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    /// <summary>Texts of values that could not be formatted.</summary>
    internal static class FormatResultUtils
    {
        /// <summary>
        /// The text shown for a value its format cannot show (a date out of range), as the
        /// worksheet's number formatter shows it.
        /// </summary>
        internal static string GetErrorFormattedText()
        {
            return new string('#', 8);
        }
    }
}
