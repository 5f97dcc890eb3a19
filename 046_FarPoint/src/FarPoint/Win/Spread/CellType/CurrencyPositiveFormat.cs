using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.CellType
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/Enumerations.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Specifies the currency positive format for a EditMoneyCellType.
    /// </summary>
    public enum CurrencyPositiveFormat {
        /// <summary>
        /// Use Local format.
        /// </summary>
        UseRegional = -1,
        /// <summary>
        /// Symbol: "$n"
        /// </summary>
        CurrencySymbolBefore = 0,
        /// <summary>
        /// Symbol: "n$"
        /// </summary>
        CurrencySymbolAfter = 1,
        /// <summary>
        /// Symbol: "$ n"
        /// </summary>
        CurrencySymbolBeforeWithSpace = 2,
        /// <summary>
        /// Symbol: "n $"
        /// </summary>
        CurrencySymbolAfterWithSpace = 3
    }
}
