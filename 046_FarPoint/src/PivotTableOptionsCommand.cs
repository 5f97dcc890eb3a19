using System;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

/// <summary>
/// The undoable change of a pivot table's own options (name, grand totals, field list order) made by the options dialog:
/// the core pivot table command over the given change.
/// </summary>
internal sealed class PivotTableOptionsCommand : PivotTableCommand
{
    public PivotTableOptionsCommand(IPivotTable pivotTable, Action<PivotTable> change)
        : base(pivotTable, change)
    {
    }
}
