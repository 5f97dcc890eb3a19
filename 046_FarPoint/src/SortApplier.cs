using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Color = GrapeCity.Spreadsheet.Color;

/// <summary>
/// Moves sort conditions between the grid's sort entries (SortInfo, ComplexSortInfo: a sheet
/// column or row, the order, and what is sorted on: values, cell colour, font colour or icon) and
/// a worksheet sort (its fields hold the key as an offset in the sorted range), and copies the
/// fields of one worksheet sort to another (the auto filter sort of a copied sheet, the sort an
/// undo puts back).
/// </summary>
internal static class SortApplier
{
    /// <summary>
    /// The sheet column (or row, when columns are sorted) of the field's key.
    /// </summary>
    internal static int GetKeyIndex(Sort sort, ISortField field)
    {
        int start = KeysAreColumns(sort) ? sort.Range.Column : sort.Range.Row;
        return Math.Max(0, start) + field.Key.Column;
    }

    /// <summary>
    /// True when the sort reorders rows by column keys (the usual sort); false when it reorders
    /// columns by row keys.
    /// </summary>
    private static bool KeysAreColumns(Sort sort)
    {
        return sort.Orientation == SortOrientation.Rows;
    }

    /// <summary>
    /// The sort entries of the worksheet sort, in order, or null when it has no field.
    /// </summary>
    internal static ComplexSortInfo[] GetSortInfos(Sort sort)
    {
        if (sort == null || sort.Count == 0)
        {
            return null;
        }
        List<ComplexSortInfo> list = new List<ComplexSortInfo>(sort.Count);
        for (int i = 0; i < sort.Count; i++)
        {
            list.Add(new ComplexSortInfo(sort, sort.SortFields[i]));
        }
        return list.ToArray();
    }

    /// <summary>
    /// Replaces the fields of the worksheet sort with the entries, in order. Entries outside the
    /// accessible part of the sort range, negative indexes and null entries are skipped; a null
    /// array leaves the fields as they are, an empty one clears them. A plain entry with a
    /// comparer sorts its values by that comparer.
    /// </summary>
    internal static void ApplySortInfos(Sort sort, SortInfo[] sortInfos)
    {
        if (sort == null || sortInfos == null)
        {
            return;
        }
        sort.Clear();
        bool keysAreColumns = KeysAreColumns(sort);
        Reference[] ranges = new Reference[] { sort.Range };
        Worksheet worksheet = sort.GetWorksheet();
        if (worksheet != null)
        {
            WorksheetExtension.RefineAccessibleReferences(worksheet, ranges);
        }
        Reference range = ranges[0];
        int first = keysAreColumns ? range.Column : range.Row;
        int last = keysAreColumns ? range.Column2 : range.Row2;
        foreach (SortInfo sortInfo in sortInfos)
        {
            if (sortInfo == null || sortInfo.Index < 0 || sortInfo.Index < first || sortInfo.Index > last)
            {
                continue;
            }
            int index = sortInfo.Index - sort.Range.Column;
            if (!keysAreColumns)
            {
                index = sortInfo.Index - sort.Range.Row;
            }
            GrapeCity.Spreadsheet.SortOrder order = sortInfo.Ascending ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending;
            ComplexSortInfo complex = sortInfo as ComplexSortInfo;
            if (complex != null)
            {
                switch (complex.SortBy)
                {
                    case SortBy.CellColor:
                        {
                            Color color = complex.Color.ToColorData();
                            sort.SortFields.Add(index, SortOn.Background, order, SortDataOption.Normal).SortOnValue =
                                complex.Color.IsEmpty ? Fill.NoFill : new Fill(PatternType.Solid, color, color);
                            break;
                        }
                    case SortBy.FontColor:
                        sort.SortFields.Add(index, SortOn.Foreground, order, SortDataOption.Normal).SortOnValue =
                            complex.Color.IsEmpty ? Color.Auto : complex.Color.ToColorData();
                        break;
                    case SortBy.CellIcon:
                        sort.SortFields.Add(index, SortOn.Icon, order, SortDataOption.Normal).SortOnValue =
                            complex.IconSetIndex != null ? complex.IconSetIndex.ToCfIcon() : null;
                        break;
                    default:
                        sort.SortFields.Add(index, SortOn.Value, order, SortDataOption.Normal);
                        break;
                }
            }
            else if (sortInfo.Comparer != null)
            {
                // The comparer orders the values itself, ascending or descending as the entry
                // says.
                sort.SortFields.Add(index, SortOn.Value, order, SortDataOption.Normal).SortOnValue = sortInfo.Comparer;
            }
            else
            {
                sort.SortFields.Add(index, SortOn.Value, order, SortDataOption.Normal);
            }
        }
    }

    /// <summary>
    /// Replaces the fields of the target sort with copies of the source's, each key kept on the
    /// same sheet column (or row) and made an offset in the target's range (0 when the target has
    /// no range). A null source leaves the target without fields. With retainState the target
    /// also takes the source's header, orientation and case setting; otherwise it keeps its own.
    /// </summary>
    internal static void CopySort(Sort target, Sort source, bool retainState)
    {
        if (target == null)
        {
            return;
        }
        target.Clear();
        if (source == null)
        {
            return;
        }
        if (retainState)
        {
            target.Header = source.Header;
            target.Orientation = source.Orientation;
            target.MatchCase = source.MatchCase;
        }
        bool emptyRange = target.Range.IsEmpty();
        int start = KeysAreColumns(target) ? target.Range.Column : target.Range.Row;
        for (int i = 0; i < source.Count; i++)
        {
            SortField field = source.SortFields[i];
            int index = emptyRange ? 0 : GetKeyIndex(source, field) - start;
            SortField copy = target.SortFields.Add(index, field.SortOn, field.Order, field.DataOption);
            copy.SortOnValue = field.SortOnValue;
            copy.CustomOrder = field.CustomOrder;
        }
    }
}
