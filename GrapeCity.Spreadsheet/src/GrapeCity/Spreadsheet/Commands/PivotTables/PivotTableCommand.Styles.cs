using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    public partial class PivotTableCommand
    {
        /// <summary>
        /// Adds the pivot table style <paramref name="name"/> made of <paramref name="formats"/> to the workbook of the table
        /// (<paramref name="duplicate"/>: the formats are those of a style being duplicated); it is not applied to the table.
        /// </summary>
        public static TableStyleCommand AddPivotStyle(IPivotTable pivotTable, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats, string name,
            bool isDefault, string newName, bool duplicate)
            => new TableStyleCommand((pivotTable as PivotTable)?.Worksheet?.Workbook, formats, name, isDefault, null, false, true);

        /// <summary>Gives the pivot table style <paramref name="name"/> the parts <paramref name="formats"/> and the name <paramref name="newName"/>.</summary>
        public static TableStyleCommand ModifyPivotStyle(IPivotTable pivotTable, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> formats, string name,
            bool isDefault, string newName, bool duplicate)
            => new TableStyleCommand((pivotTable as PivotTable)?.Worksheet?.Workbook, formats, name, isDefault, newName, true, true);
    }
}
