using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What a data validation of the grid is judged with: the value of the cell, and which
    /// validations the judging covers.
    /// </summary>
    public abstract class SpreadValidateActionContext
    {
        /// <summary>Gets the value of the cell being judged (null here).</summary>
        public virtual object CellValue
        {
            get { return null; }
        }

        /// <summary>Tells whether a validation is judged in this context (every one here).</summary>
        public virtual bool IsMatched(DataValidation validation)
        {
            return true;
        }
    }
}
