/// <summary>
/// Marks a cell type whose editor the sheet view sizes for overflow as soon as editing starts and
/// aligns vertically in the cell.
/// </summary>
public interface GcCellEditor
{
}
