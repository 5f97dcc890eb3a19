using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The interface is only used by OptimizedMemoryExcelExport method to export Excel file.
    /// It is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelRowInfo
    {
        /// <summary>
        /// Gets the row index
        /// </summary>
        int RowIndex { get;}

        /// <summary>
        /// Gets the style index in style table of worksheet
        /// </summary>
        int StyleIndex { get;}

        /// <summary>
        /// Gets the height of row
        /// </summary>
        int Height { get;}

        /// <summary>
        /// Determined whether this row is hidden.
        /// </summary>
        bool IsHidden { get;}

        /// <summary>
        /// Gets the outline level
        /// </summary>
        byte OutLineLevel { get;}

        /// <summary>
        /// Determined the height of row whether is zero height
        /// </summary>
        bool IsZeroHeight { get;}

        /// <summary>
        /// Gets whether the outline is collapsed.
        /// </summary>
        bool IsCollapsed { get; }

        /// <summary>
        /// Gets an array of IExportExcelCellInfo
        /// </summary>
        /// <returns></returns>
        IExportExcelCellInfo[] GetExportCells();
    }
}
