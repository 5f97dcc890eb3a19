using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the methods and properties of a model that holds tables.
    /// </summary>
    public interface ITableModelSupport : ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, ISupportFindFormulaDependent
    {
        /// <summary>
        /// Gets the table with the specified name.
        /// </summary>
        /// <param name="name">The name of the table.</param>
        ITableRange GetTable(string name);

        /// <summary>
        /// Gets the data of all tables.
        /// </summary>
        Hashtable GetAllTableData();

        /// <summary>
        /// Specifies the object that manages the tables.
        /// </summary>
        ITableRangeManager TableRangeManager { get; set; }

        /// <summary>
        /// Adjusts a formula when it is pasted from the clipboard.
        /// </summary>
        string AdjustFormulaOnClipboardPaste(string formula, Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables, int row, int column, ReferenceStyle referenceStyle);

        /// <summary>
        /// Adjusts an expression when a range is copied.
        /// <para>This method has been deprecated.</para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method has been deprecated.")]
        CalcEngine.Expression AdjustExpressionWhenCopyRange(CalcEngine.Expression oldExpr, Dictionary<string, ITableRange> lstTable, Dictionary<string, ITableRange> removeTables);

        /// <summary>
        /// Verifies the table cell range and the row or column formulas.
        /// </summary>
        bool VerifyTableCellRangeAndRowOrColumnFormula(int headerRowIndex, int totalRowIndex, int firstColumn, int lastColumn);
    }
}
