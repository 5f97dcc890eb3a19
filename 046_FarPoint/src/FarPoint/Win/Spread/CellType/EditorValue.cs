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
    /// Defines formating in <see cref="TypeComboBox" />.
    /// </summary>
    public enum EditorValue
    {
        /// <summary>
        /// Indicates in the form of string, in another is Text.
        /// </summary>
        String,
        /// <summary>
        /// Indicates in the form of int, in another is SelectedIndex.
        /// </summary>
        Index,
        /// <summary>
        /// Indicates in the form of object, in another is SelectedItem.
        /// </summary>
        ItemData,
    }
}
