using System;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Supports the dependency search using functions.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never),
    Obsolete("This interface has been deprecated.")]
    public interface ISupportFindFormulaDependent : IObjectExpressionSupport, IExpressionSupport
    {
        /// <summary>
        /// Gets the dependents.
        /// <para>This method has been deprecated.</para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method has been deprecated.")]
        void GetDependents(Dictionary<string, FormulaDependentInfos> infoDict, int row, int column, int rowCount, int columnCount,
        bool getCells, bool getRows, bool getColumns, bool getObjects);

        /// <summary>
        /// Gets the dependents.
        /// <para>This method has been deprecated.</para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method has been deprecated.")]
        void GetDependents(Dictionary<string, FormulaDependentInfos> infoDict, string tableName, int tableColumnStartIndex,
        int tableColumnEndIndex, bool getCells, bool getRows, bool getColumns, bool getObjects);
    }
}
