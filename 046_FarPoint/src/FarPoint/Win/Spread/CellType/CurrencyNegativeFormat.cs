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
    /// Specifies the currency negative format for a EditMoneyCellType.
    /// </summary>
    public enum CurrencyNegativeFormat {
        /// <summary>
        /// Use Local format.
        /// </summary>
        UseRegional = -1,
        /// <summary>
        /// Symbol: "($n)"
        /// </summary>
        ParenthesesSymbolBefore = 0,
        /// <summary>
        /// Symbol: "-$n"
        /// </summary>
        SignSymbolBefore = 1,
        /// <summary>
        /// Symbol: "$-n"
        /// </summary>
        SymbolSignBefore = 2,
        /// <summary>
        /// Symbol: "$n-"
        /// </summary>
        SymbolBeforeSignAfter = 3,
        /// <summary>
        /// Symbol: "(n$)"
        /// </summary>
        ParenthesesSymbolAfter = 4,
        /// <summary>
        /// Symbol: "-n$"
        /// </summary>
        SignBeforeSymbolAfter = 5,
        /// <summary>
        /// Symbol: "n-$"
        /// </summary>
        SignSymbolAfter = 6,
        /// <summary>
        /// Symbol: "n$-"
        /// </summary>
        SymbolSignAfter = 7,
        /// <summary>
        /// Symbol: "-n $"
        /// </summary>
        SignBeforeSpaceSymbolAfter = 8,
        /// <summary>
        /// Symbol: "- $n"
        /// </summary>
        SignSymbolSpaceBefore = 9,
        /// <summary>
        /// Symbol: "n $-"
        /// </summary>
        SpaceSymbolSignAfter = 10,
        /// <summary>
        /// Symbol: "$ n-"
        /// </summary>
        SymbolSpaceBeforeSignAfter = 11,
        /// <summary>
        /// Symbol: "$ -n"
        /// </summary>
        SymbolSpaceSignBefore = 12,
        /// <summary>
        /// Symbol: "$$-n"
        /// </summary>
        SignSpaceSymbolAfter = 13,
        /// <summary>
        /// Symbol: "($n)"
        /// </summary>
        ParenthesesSymbolSpaceBefore = 14,
        /// <summary>
        /// Symbol: "(n $)"
        /// </summary>
        ParenthesesSpaceSymbolAfter = 15
    }
}
