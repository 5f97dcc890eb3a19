/*
 * Forwards four private sheet helpers (Find, Get, Trim, Changed) under internal names so model
 * commands can call them; each call passes straight through.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>Cell access for the commands of the model.</summary>
    public partial class Worksheet
    {
        internal CellData FindCell(int row, int column) => Find(row, column);

        internal CellData GetCell(int row, int column) => Get(row, column);

        internal void TrimCell(int row, int column, CellData cell) => Trim(row, column, cell);

        internal void MarkChanged() => Changed();
    }
}
