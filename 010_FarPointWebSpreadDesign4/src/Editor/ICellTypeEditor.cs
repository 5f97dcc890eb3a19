using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// The cell type editor should inherit from this interface.
    /// </summary>
    internal interface ICellTypeEditor
    {
        /// <summary>
        /// Gets a CellType with new property values like background color, vertical align or formula.
        /// </summary>
        ICellType CellType { get; }

        /// <summary>
        /// Applies all modified properties from this CellType to current cell type and update the cell.
        /// </summary>
        /// <returns>True for success.</returns>
        bool Apply();
    }
}
