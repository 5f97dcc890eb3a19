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
    /// Defines the denominator in fraction of the Numeric Cell. A denominator is the number below the fraction line.
    /// </summary>
    public enum FractionDenominatorPrecision
    {
        /// <summary>
        /// If the value is empty, denominator is 4. Otherwise, it is the denominator closest to value from the option list.
        /// </summary>
        Auto,
        /// <summary>
        /// The denominator is set to 2.
        /// </summary>
        Halves,
        /// <summary>
        /// The denominator is set to 4.
        /// </summary>
        Quarters,
        /// <summary>
        /// The denominator is set to 8.
        /// </summary>
        Eighths,
        /// <summary>
        /// The denominator is set to 16.
        /// </summary>
        Sixteenths,
        /// <summary>
        /// Denominator is set to 32.
        /// </summary>
        ThirtySeconds,
        /// <summary>
        /// The denominator is set to 64.
        /// </summary>
        SixtyFourths,
        /// <summary>
        /// The denominator is set to 10.
        /// </summary>
        Tenths,
        /// <summary>
        /// The denominator is set to 100
        /// </summary>
        Hundredths,
        /// <summary>
        /// The denominator is set to 1000.
        /// </summary>
        Thousandths,
        /// <summary>
        /// Use FractionDenominator.
        /// </summary>
        Custom
    }
}
