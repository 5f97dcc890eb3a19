using System.Collections.Generic;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The table styles of a workbook: the built-in ones and those added.</summary>
    public interface ITableStyles : IEnumerable<ITableStyle>
    {
        int Count { get; }

        ITableStyle this[string name] { get; }

        ITableStyle this[BuiltInPivotStyles style] { get; }

        ITableStyle Add(string name);
    }
}
