using System.ComponentModel;

using FarPoint.Excel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The interface is only used by OptimizedMemoryExcelExport method to export Excel file.
    /// It is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelColumnInfo
    {// all fields is readonly
        /// <summary>
        /// Gets the column index
        /// </summary>
        int ColumnIndex { get;}

        /// <summary>
        /// Gets the xf record index which specify the style of column
        /// </summary>
        int StyleIndex { get;}

        /// <summary>
        /// Gets the width of column
        /// </summary>
        int Width { get;}

        /// <summary>
        /// Determined the whether the column is hidden.
        /// </summary>
        bool IsHidden { get;}

        /// <summary>
        /// Gets the outline level
        /// </summary>
        byte OutLineLevel { get; }

        /// <summary>
        /// Determined the width of column whether is zero width
        /// </summary>
        bool IsZeroWidth { get;}


        /// <summary>
        /// Gets whether the outline is collapsed.
        /// </summary>
        bool IsCollapsed { get; }

    }
}
