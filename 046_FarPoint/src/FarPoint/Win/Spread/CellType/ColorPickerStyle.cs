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
    /// Defines the style how <see cref="ColorCellType"/> or <see cref="ColorFilterCellType"/> 
    /// renders color.
    /// </summary>
    public enum ColorPickerStyle
    {
        /// <summary>
        /// Color filled in the whole cell.
        /// </summary>
        Fill,
        /// <summary>
        /// Color filled in the whole cell, color name with black text overlap with the color.
        /// </summary>
        FillWithText,
        /// <summary>
        /// Color renders in a box located at the left, and filled in the rest space of the cell.
        /// </summary>
        Boxed,
        /// <summary>
        /// Color renders in a box located at the left, color name with black text overlap at the right of the box.
        /// </summary>
        BoxedWithText
    }
}
