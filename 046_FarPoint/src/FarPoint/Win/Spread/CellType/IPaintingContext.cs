using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// What a cell painter paints into and with: the graphics, the worksheet and the state of the cell.
    /// </summary>
    public interface IPaintingContext
    {
        Graphics Graphics { get; }
        GrapeCity.Spreadsheet.IWorksheet Worksheet { get; }
        bool RightToLeft { get; }
        bool IsSelected { get; }
        bool IsLocked { get; }
        bool IsGrayscale { get; }
        Color SelectionBackColor { get; }
        Color LockBackColor { get; }
        /// <summary>The zoom the cell is painted at, the screen DPI included.</summary>
        float ZoomFactorIncludeDpi { get; }
        /// <summary>A workbook colour as the GDI colour it paints with (a gray one when painting in grayscale).</summary>
        Color ToGdiColor(GrapeCity.Core.SchemeColor schemeColor);
        /// <summary>A cell colour as the GDI colour it paints with (a gray one when painting in grayscale).</summary>
        Color ToGdiColor(GrapeCity.Spreadsheet.Color sheetColor);
    }
}
