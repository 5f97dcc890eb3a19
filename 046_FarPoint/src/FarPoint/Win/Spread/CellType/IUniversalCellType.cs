using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// The cell type that paints cells the way the workbook's formats say (number formats,
    /// alignment, rotation, conditional formats): the sheet paints it through a painting context
    /// rather than through an appearance.
    /// </summary>
    public interface IUniversalCellType
    {
        /// <summary>Gets whether the text of the cell being painted may run over its neighbours.</summary>
        bool CanOverflow(IPaintingContext paintingContext);

        /// <summary>Gets the size the cell needs to show <paramref name="value"/> whole.</summary>
        Size GetPreferredSize(IPaintingContext paintingContext, Size size, object value, ref CfExecutedResult cfResult);

        /// <summary>Gets whether the cell type shows formulas instead of values when the sheet asks for it.</summary>
        bool SupportDisplayFormulas { get; }

        /// <summary>Paints the background of the cell within <paramref name="rect"/> (or <paramref name="path"/> when it is not null).</summary>
        void PaintBackground(IPaintingContext paintingContext, Rectangle rect, GraphicsPath path, object value, ref CfExecutedResult cfResult);

        /// <summary>Paints the content of the cell (its text, image or decorations) within <paramref name="r"/>.</summary>
        void PaintContent(IPaintingContext context, Rectangle r, object value, ref CfExecutedResult cfResult);
    }
}
