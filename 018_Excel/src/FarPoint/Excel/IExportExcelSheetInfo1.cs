/*
 * Adds a way to get the default column settings to the sheet export contract.
 */
using System;
using System.ComponentModel;

using FarPoint.Excel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelSheetInfo1 : IExportExcelSheetInfo, IDisposable
    {
        IExportExcelColumnInfo GetDefaultColumnInfo();
    }
}
