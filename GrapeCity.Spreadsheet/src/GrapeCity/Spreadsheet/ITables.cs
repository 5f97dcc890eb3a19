using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The tables of a worksheet.</summary>
    public interface ITables : IEnumerable<ITable>
    {
        int Count { get; }

        ITable this[int index] { get; }

        ITable this[string name] { get; }

        /// <summary>Adds a table over the block (row, column, rowCount, columnCount) whose first row is the header.</summary>
        ITable Add(int row, int column, int rowCount, int columnCount);
    }
}
