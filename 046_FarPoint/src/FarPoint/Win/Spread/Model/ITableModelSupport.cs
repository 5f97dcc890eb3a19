using System.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the features tables support of data model.
    /// </summary>
    public interface ITableModelSupport :
        ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport
    {
        /// <summary>
        /// Gets the <see cref="ITableRange"/> with the specified name.
        /// </summary>
        /// <param name="name">The name of the <see cref="ITableRange"/> to retrieve.</param>
        /// <returns>The <see cref="ITableRange"/> instance with the specified name if found; otherwise, null.</returns>
        ITableRange GetTable(string name);

        /// <summary>
        /// Gets a hashtable containing the names and bounds of all of the tables in the model.
        /// </summary>
        Hashtable GetAllTableData();

        /// <summary>
        /// When implemented, gets or sets the <see cref="ITableRangeManager"/> for maintaining the tables in the model.
        /// </summary>
        ITableRangeManager TableRangeManager { get; set; }

        /// <summary>
        /// Adjusts the formula when moving, copying, pasting the cells between models.
        /// </summary>
        /// <param name="formula">The formula that will be pasted.</param>
        /// <param name="addTables">The dictionary containing the tables that are not in the column header.</param>
        /// <param name="removeTables">The dictionary containing the tables that are originally in the column header.</param>
        /// <param name="row">The pasted starting row index of SheetView.</param>
        /// <param name="column">The pasted starting column index of SheetView.</param>
        /// <param name="referenceStyle">Determines that the reference style of the adjusted formula.</param>
        /// <returns>The adjusted formula.</returns>
        string AdjustFormulaOnClipboardPaste(string formula, Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables, int row, int column, ReferenceStyle referenceStyle);

        /// <summary>
        /// This method has been replaced by the <see cref="AdjustFormulaOnClipboardPaste"/>.
        /// </summary>
        /// <param name="oldExpr">The old expression that will be adjusted.</param>
        /// <param name="lstTable">The dictionary containing the tables which is not in the column  header</param>
        /// <param name="removeTables">>The dictionary containing the tables which are in the column header</param>
        /// <returns>The adjusted Expression</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.")]
        Expression AdjustExpressionWhenCopyRange(Expression oldExpr, Dictionary<string, ITableRange> lstTable, Dictionary<string, ITableRange> removeTables);

        /// <summary>
        /// Verifies that the header row is not empty, the total row is empty and all column formulas in the data area are valid.
        /// </summary>
        /// <param name="headerRowIndex">The header row to verify.</param>
        /// <param name="totalRowIndex">The total row to verify.</param>
        /// <param name="firstColumn">Data area's first cloumn index to verify.</param>
        /// <param name="lastColumn">Data area's last cloumn index to verify.</param>
        /// <returns>true if the above requirement is satisfied; otherwise, false.</returns>
        bool VerifyTableCellRangeAndRowOrColumnFormula(int headerRowIndex, int totalRowIndex, int firstColumn, int lastColumn);
    }
}
