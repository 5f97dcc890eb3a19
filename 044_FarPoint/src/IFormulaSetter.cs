/// <summary>
/// Contract for assigning one formula string to a rectangular block of cells, given its origin and
/// size.
/// </summary>
internal interface IFormulaSetter
{
    void SetFormula(int row, int column, int rowCount, int columnCount, string formula);
}
