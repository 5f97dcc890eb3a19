using System.Drawing;

/// <summary>
/// A fill series seen as a list of source cells: how many there are, where each one is, its value,
/// and how to copy the style of the source cell at a series position onto a target cell.
/// </summary>
internal interface ICellGridAccessor
{
    int Count { get; }

    Point GetCellLocation(int position);

    object GetCellValue(int position);

    void SetCellStyle(int row, int column, int pos, ModifierFlags flag);
}
