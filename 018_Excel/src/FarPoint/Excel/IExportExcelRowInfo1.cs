/*
 * Extends the row export contract so that cells can be handed out as enumerators instead of as one
 * array.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelRowInfo1 : IExportExcelRowInfo
    {
        IEnumerator<IExportExcelCellInfo>[] GetExportCellsEnumerators();
    }
}
