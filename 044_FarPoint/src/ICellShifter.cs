/// <summary>
/// Contract whose ShiftCell method takes a row and column and returns nothing.
/// </summary>
internal interface ICellShifter
{
    void ShiftCell(int row, int column);
}
