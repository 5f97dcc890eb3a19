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
    /// Similar to the <see cref="EditorValue"/> enum.
    /// </summary>
    /// <seealso cref="EditorValue"/>
    public enum DateTimeEditorValue {
        /// <summary>
        /// A string value.
        /// </summary>
        String,
        /// <summary>
        /// A DateTime value.
        /// </summary>
        DateTime,
        /// <summary>
        /// A DateTime value.
        /// </summary>
        DateSerial
    }
}
