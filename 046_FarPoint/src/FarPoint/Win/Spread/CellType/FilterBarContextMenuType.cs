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
    /// Defines options when right-clicks on filter bar cells. 
    /// </summary>
    public enum FilterBarContextMenuType
    {
        /// <summary>
        /// Indicates supporting color filtering.
        /// </summary>
        Color,
        /// <summary>
        /// Indicates supporting numeric filtering.
        /// </summary>
        Number,
        /// <summary>
        /// Indicates supporting dataTime filtering.
        /// </summary>
        DateTime,
        /// <summary>
        /// Indicates supporting text filtering.
        /// </summary>
        Text
    }
}
