using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A data validation of the grid: its validators (the grid's validators) over its ranges. The
    /// derived class tells how a new one of its kind is made.
    /// </summary>
    public abstract class SpreadDataValidation : DataValidation
    {
        protected SpreadDataValidation()
            : base(null)
        {
        }

        /// <summary>
        /// Creates an empty data validation of the same kind.
        /// </summary>
        internal abstract DataValidation CreateInstance();
    }
}
