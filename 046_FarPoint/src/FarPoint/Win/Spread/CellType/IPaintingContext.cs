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
    }
}
