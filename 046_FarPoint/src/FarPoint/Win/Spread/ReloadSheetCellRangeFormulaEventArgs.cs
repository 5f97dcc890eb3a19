using System;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the ReloadSheetCellRangeFormula event of a spreadsheet.
    /// </summary>
    public class ReloadSheetCellRangeFormulaEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only once built; the container is whatever the raiser passed, including null.
        /// </summary>
        private ISheetCellRangeSupport _container;

        /// <summary>
        /// Gets the sheetRangeContainer contains the components which have the cellranges.
        /// </summary>
        /// <value>
        /// The <see cref="FarPoint.Win.Spread.ISheetCellRangeSupport"/> object that contains the components 
        /// which have the cellranges.
        /// </value>
        public ISheetCellRangeSupport SheetCellRangeContainer
        {
            get { return _container; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ReloadSheetCellRangeFormulaEventArgs"/> class.
        /// </summary>
        /// <param name="sheetCellRangeContainer">
        /// Specifies the <see cref="FarPoint.Win.Spread.ISheetCellRangeSupport"/> object that contains the components 
        /// which have the cellranges.
        /// </param>
        public ReloadSheetCellRangeFormulaEventArgs(ISheetCellRangeSupport sheetCellRangeContainer)
        {
            this._container = sheetCellRangeContainer;
        }
    }
}
