using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that places its control inside the cell after conditional formats (icons, data bars)
    /// took their part of the cell.
    /// </summary>
    public interface IEditorBorderEnhancedSupport
    {
        Rectangle GetEditorRectangle(Rectangle rect, object value, ref GrapeCity.Spreadsheet.CfExecutedResult result);
    }
}
