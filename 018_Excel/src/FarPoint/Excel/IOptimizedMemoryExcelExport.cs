using System.ComponentModel;
using System.Collections;

using FarPoint.Excel;

namespace FarPoint.Excel
{
    /// <summary>
    /// It is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IOptimizedMemoryExcelExport
    {
        /// <summary>
        /// The returned sheet info is IDisposable, and the caller owns it.
        /// </summary>
        IExportExcelSheetInfo GetExportSheetInfo(short sheetIndex);

        ArrayList GetExportFormats();

        JalneFenXF GetDefaultStyle();
    }
}
