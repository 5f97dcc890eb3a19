/*
 * Static helpers for pivot-table UI with no shared state. GetPivotFilters splits a field's first
 * one or two filters into a value filter and a label (caption) filter through DecideFilters, and
 * falls back to a related field's filters for group fields. CalculateLevelCount maps a zoom value
 * to a level count. TryGetSortIndexes and IsRowOrColumnCell both switch on the pivot cell type to
 * decide whether a cell can be sorted and which field it sorts by. In the sort outputs, -1 is the
 * starting value and -2 is assigned where no field index is picked.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;

internal class PivotTableHelper2
{
    public static void GetPivotFilters(IPivotField field, out IPivotFilter pivotValueFilter,
        out IPivotFilter pivotLabelFilter)
    {
        // PivotFilters.Count is changeable while executing the FilterActions. 
        // Here save the count to a variable for iteration.
        var pivotFilters = field.PivotFilters;
        var count = pivotFilters.Count;
        pivotValueFilter = null;
        pivotLabelFilter = null;
        // Both outputs start null, so a field with no filters returns no label or value filter
        // unless the group fallback below finds a value filter.
        if (count != 0)
        {
            var pivotFilter = pivotFilters[0];
            DecideFilters(out pivotValueFilter, out pivotLabelFilter, pivotFilters, count, pivotFilter);
        }

        if (pivotValueFilter == null)
        {
            // For a group field that is not itself a group item field, fIndex points at another
            // field of the same pivot table. Only its value filter is taken; its label result is
            // discarded, so the label filter found on this field is kept.
            var isGroupField = UIHelper.IsGroupField(field, out var fIndex, out var isGroupItemField);
            if (isGroupField && !isGroupItemField)
            {
                pivotFilters = field.PivotTable.PivotFields[fIndex].PivotFilters;
                count = pivotFilters.Count;
                if (count > 0)
                {
                    var pivotFilter = pivotFilters[0];
                    DecideFilters(out pivotValueFilter, out _, pivotFilters, count, pivotFilter);
                }
            }
        }
    }

    /// <summary>
    /// Only the first filter's type decides the split, and the second filter's type is never
    /// checked. For example, with count 1 and a CaptionBeginsWith filter, the label filter is that
    /// filter and the value filter is null. With two filters whose first is not a caption type, the
    /// first becomes the value filter and the second the label filter.
    /// </summary>
    private static void DecideFilters(out IPivotFilter pivotValueFilter, out IPivotFilter pivotLabelFilter,
        IPivotFilters pivotFilters, int count, IPivotFilter pivotFilter)
    {
        var type = pivotFilter.FilterType;

        switch (type)
        {
            case PivotFilterType.CaptionEqual:
            case PivotFilterType.CaptionNotEqual:
            case PivotFilterType.CaptionBeginsWith:
            case PivotFilterType.CaptionNotBeginsWith:
            case PivotFilterType.CaptionEndsWith:
            case PivotFilterType.CaptionNotEndsWith:
            case PivotFilterType.CaptionContains:
            case PivotFilterType.CaptionNotContains:
            case PivotFilterType.CaptionGreaterThan:
            case PivotFilterType.CaptionGreaterThanOrEqual:
            case PivotFilterType.CaptionLessThan:
            case PivotFilterType.CaptionLessThanOrEqual:
            case PivotFilterType.CaptionBetween:
            case PivotFilterType.CaptionNotBetween:
                pivotLabelFilter = pivotFilter;
                if (count > 1)
                {
                    pivotValueFilter = pivotFilters[1];
                }
                else
                    pivotValueFilter = null;

                break;
            default:
                pivotValueFilter = pivotFilter;
                if (count > 1)
                {
                    pivotLabelFilter = pivotFilters[1];
                }
                else
                    pivotLabelFilter = null;

                break;
        }
    }

    /// <summary>
    /// Divides by 12, rounds up, and never returns less than 2. For example, zoom 100 gives 8.33
    /// and then 9, zoom 20 gives 1.67 and then 2, and zoom 0 gives 2.
    /// </summary>
    public static int CalculateLevelCount(int zoomValue)
    {
        return Math.Max(2, (int) Math.Ceiling(zoomValue / 12f));
    }

    /// <summary>
    /// Returns false only for cell types not listed in the switch. Every listed type returns true.
    /// sortType becomes Descending only for RowOrColumnHeader and is None for all other types.
    /// </summary>
    public static bool TryGetSortIndexes(IPivotTable pivotTable, IPivotCell pivotCell, SortOrientation sortOrientation,
        out int dimIndex, out int valueIndex, out SortType sortType, out bool isDataLabel)
    {
        sortType = SortType.None;
        dimIndex = -1;
        valueIndex = -1;
        var pivotField = pivotCell.PivotField;
        var ws = pivotCell.Range.Worksheet;
        isDataLabel = false;
        switch (pivotCell.PivotCellType)
        {
            // sortOrientation selects the row side (row fields, row items, the table's first
            // column) or the column side (column fields, column items, the table's last column,
            // Column2).
            case PivotCellType.RowOrColumnHeader:
                sortType = SortType.Descending;

                if (sortOrientation == SortOrientation.ROWS)
                {
                    if (pivotTable.RowFields.Count > 0)
                    {
                        // valueIndex takes the data field's position, or 0 when the cell's own
                        // field is the table's data pivot field. Otherwise it stays -1.
                        if (pivotCell.DataField != null)
                        {
                            valueIndex = pivotCell.DataField.Position;
                        }
                        else if (pivotField != null && pivotTable.DataPivotField != null &&
                                 pivotField.Index == pivotTable.DataPivotField.Index)
                        {
                            valueIndex = 0;
                        }

                        var items = pivotCell.RowItems;
                        if (items.Count > 0)
                        {
                            // The last entry of the cell's row items gives the field index used as
                            // the sort dimension.
                            dimIndex = items[items.Count - 1].Field.Index;
                        }
                        else
                        {
                            var rc = pivotTable.RowFields.Count;
                            var columnPivotField = pivotTable.DataPivotField;
                            // With no row items, the cell in the same row at the table's first
                            // column is inspected. If it is a DataLabel and the data pivot field
                            // is a row field placed before the last row field, dimIndex becomes
                            // the row field count minus one, which is a count and not a field
                            // index. For example, with 3 row fields and the data field at position
                            // 1, dimIndex is 2.
                            var anotherPivotCell = ws.Cells[pivotCell.Range.Row, pivotTable.TableRange1.Column].PivotCell;
                            isDataLabel = anotherPivotCell.PivotCellType ==
                                          PivotCellType.DataLabel;
                            if (isDataLabel && columnPivotField != null &&
                                columnPivotField.Orientation == PivotFieldOrientation.RowField &&
                                columnPivotField.Position < rc - 1)
                            {
                                dimIndex = rc - 1;
                            }
                            else
                                dimIndex = -2;
                        }
                    }
                    else
                        dimIndex = -2;
                }
                else
                {
                    // This mirrors the row branch using the column fields and column items.
                    if (pivotTable.ColumnFields.Count > 0)
                    {
                        if (pivotCell.DataField != null)
                        {
                            valueIndex = pivotCell.DataField.Position;
                        }
                        else if (pivotField != null && pivotTable.DataPivotField != null &&
                                 pivotField.Index == pivotTable.DataPivotField.Index)
                        {
                            valueIndex = 0;
                        }

                        var items = pivotCell.ColumnItems;
                        if (items.Count > 0)
                        {
                            dimIndex = items[items.Count - 1].Field.Index;
                        }
                        else
                        {
                            var cc = pivotTable.ColumnFields.Count;
                            var columnPivotField = pivotTable.DataPivotField;
                            // This cell is looked up in the same row as the header cell, but at
                            // the table's last column.
                            var anotherPivotCell =
                                ws.Cells[pivotCell.Range.Row, pivotTable.TableRange1.Column2].PivotCell;
                            isDataLabel = anotherPivotCell.PivotCellType ==
                                          PivotCellType.DataLabel;
                            if (isDataLabel && columnPivotField != null &&
                                columnPivotField.Orientation == PivotFieldOrientation.ColumnField &&
                                columnPivotField.Position < cc - 1)
                            {
                                dimIndex = cc - 1;
                            }
                            else
                                dimIndex = -2;
                        }
                    }
                    else
                        dimIndex = -2;
                }

                return true;
            case PivotCellType.DataLabelOrTitle:
            case PivotCellType.DataField:
            case PivotCellType.ValueFieldLabel:
            case PivotCellType.DateHeader:
                // For these cell types, the cell's own field index is the dimension and valueIndex
                // stays -1.
                dimIndex = pivotField.Index;

                return true;
            case PivotCellType.HeaderEmpty:
                dimIndex = -2;
                sortType = SortType.None;

                return true;
            // A Header cell sorts by its own field only when that field is a row or column field.
            // Otherwise it gets -2 but still returns true.
            case PivotCellType.Header:
                if (pivotField != null &&
                    (pivotField.Orientation == PivotFieldOrientation.RowField ||
                     pivotField.Orientation == PivotFieldOrientation.ColumnField))
                {
                    dimIndex = pivotField.Index;

                    return true;
                }

                dimIndex = -2;
                sortType = SortType.None;

                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true only for the listed cell types whose field is a row or column field. A null
    /// cell, a cell with no field, or any other type gives false.
    /// </summary>
    public static bool IsRowOrColumnCell(IPivotCell pivotCell)
    {
        if (pivotCell == null)
        {
            return false;
        }

        switch (pivotCell.PivotCellType)
        {
            case PivotCellType.DataLabelOrTitle:
            case PivotCellType.DataField:
            case PivotCellType.Header:
            case PivotCellType.ValueFieldLabel:
            case PivotCellType.DateHeader:
                var pivotField = pivotCell.PivotField;
                // Currently only Row and Column support sorting.
                return pivotField != null && (pivotField.Orientation == PivotFieldOrientation.ColumnField ||
                                              pivotField.Orientation == PivotFieldOrientation.RowField);
            default:
                return false;
        }
    }
}
