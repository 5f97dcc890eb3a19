using System;
using System.ComponentModel;

using FarPoint.Excel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelSheetInfo : IDisposable
    {
        /// <summary>
        /// Get the sheet index
        /// </summary>
        int SheetIndex { get;}

        /// <summary>
        /// Gets the style index
        /// </summary>
        int StyleIndex { get;}

        /// <summary>
        /// All four bounds come back through out parameters, so every implementation must assign
        /// each one before returning.
        /// </summary>
        void GetExportRange(out int minRowIndex, out int maxRowIndex, out int minColIndex, out int maxColIndex);

        IExportExcelColumnInfo[] GetExportColumns();

        IExportExcelRowInfo[] GetExportRows();
    }
}
