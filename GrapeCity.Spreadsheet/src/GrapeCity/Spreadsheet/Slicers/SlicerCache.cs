using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>What the slicers of one field share: the field they filter and the items selected.</summary>
    public class SlicerCache
    {
        public SlicerCache(string name, string sourceName)
        {
        Name = name;
        SourceName = sourceName;
        }

        public string Name { get; set; }

        /// <summary>The name of the table or pivot table whose field the slicers filter.</summary>
        public string SourceName { get; set; }

        /// <summary>The field the slicers filter.</summary>
        public string FieldName { get; set; }

        /// <summary>The slicers that show this cache.</summary>
        public List<Slicer> Slicers { get; } = new List<Slicer>();

        /// <summary>The order the slicers list the items in.</summary>
        public SlicerSort SortItems { get; set; }

        /// <summary>How the slicers show items with no data left by the other filters.</summary>
        public SlicerCrossFilterType CrossFilterType { get; set; } = SlicerCrossFilterType.ShowItemsWithDateLast;

        /// <summary>The items the slicers show as selected (all when empty).</summary>
        public HashSet<string> SelectedItems { get; } = new HashSet<string>();

        /// <summary>
        /// Takes the filter of the slicers off: every item shows as selected again, and the filter of the source
        /// table's field is cleared (its rows show again).
        /// </summary>
        public void ClearAllFilters()
        {
            SelectedItems.Clear();
            foreach (var slicer in Slicers)
            {
                var table = slicer.Root?.WorksheetDrawing?.Worksheet?.Workbook?.GetTable(SourceName);
                int column = table == null ? -1 : table.GetColumnIndex(FieldName);
                if (column < 0 || table.AutoFilter == null) continue;
                table.AutoFilter.Clear(column, true, true, false);
                return;
            }
        }
    }
}
