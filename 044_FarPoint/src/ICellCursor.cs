/// <summary>
/// Exposes a settable current row and column, and two methods that return int positions from a row,
/// or from a row and column.
/// </summary>
internal interface ICellCursor
{
    int NextRow(int row);

    int NextColumnInRow(int row, int column);

    int CurrentRow { get; set; }

    int CurrentColumn { get; set; }
}
