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
    /// A general kind of formats.
    /// </summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// Use short date format.
        /// </summary>
        ShortDate,
        /// <summary>
        /// Use long date format.
        /// </summary>
        LongDate,
        /// <summary>
        /// Use short date format with time.
        /// </summary>
        ShortDateWithTime,
        /// <summary>
        /// Use long date format with time.
        /// </summary>
        LongDateWithTime,
        /// <summary>
        /// Use time format only.
        /// </summary>
        TimeOnly,
        /// <summary>
        /// Use user defined format.
        /// </summary>
        UserDefined
    }
}
