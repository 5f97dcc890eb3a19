using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The fields of a pivot table.</summary>
    public interface IPivotFields : IEnumerable<IPivotField>
    {
        int Count { get; }

        IPivotField this[int index] { get; }

        IPivotField this[string name] { get; }
    }
}
