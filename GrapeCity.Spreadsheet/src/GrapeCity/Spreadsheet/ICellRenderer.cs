using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell type that paints its cells itself when printed.</summary>
    public interface ICellRenderer
    {
        /// <summary>Paints a value in a cell; false when the cell should paint its text itself.</summary>
        bool Draw(PrintingContext context, ref CfExecutedResult result, object value, Rectangle bounds);
    }
}
