/*
 * Translates sort conditions between FarPoint Spread SortInfo entries and the sort fields of a
 * GrapeCity.Spreadsheet Sort. SortExtensions converts SortInfo arrays to ComplexSortInfo arrays
 * and copies fields from one Sort into another. It also applies SortInfo entries as sort fields,
 * turning absolute row or column indexes into offsets within the sort range, and reads fields back
 * as ComplexSortInfo. ComparerAdapter wraps a non-generic IComparer so that a custom SortInfo
 * comparer can be stored as the SortOnValue of a Value field. CopySortFields, and ApplySortInfos
 * when given an array, clear the target sort first, so they replace its fields rather than append
 * to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;

internal static class SortExtensions
{
    /// <summary>
    /// Converts SortInfo[] to ComplexSortInfo[]
    /// </summary>
    public static ComplexSortInfo[] ToComplexSortInfoArray(SortInfo[] sortInfoAry)
    {
        // Only Index and Ascending are carried over. A null array, or a null element, makes this
        // throw, whereas ApplySortInfos skips null entries.
        var complexSortInfoAry = new ComplexSortInfo[sortInfoAry.Length];
        for (int i = 0; i < sortInfoAry.Length; i++)
        {
            var sortInfo = sortInfoAry[i];
            complexSortInfoAry[i] = new ComplexSortInfo(sortInfo.Index, sortInfo.Ascending);
        }
        return complexSortInfoAry;
    }

    /// <summary>
    /// Replaces the sort fields of this sort with those of another sort.
    /// </summary>
    /// <param name="src">The sort condition to copy.</param>
    public static void CopySortFields(this Sort sort, Sort src, bool retainState = false)
    {
        // The clear happens before the null check, so a null src leaves this sort with no fields
        // at all.
        sort.Clear();
        if (src != null)
        {
            var view = ((SpreadWorksheetAdapter)sort.GetWorksheet()).ActiveView;
            var columnMapped = view.HasMappedColumn;
            int sortRange = sort.Range.Column;
            bool emptyRange = sort.Range.IsEmpty();
            for (int i = 0; i < src.Count; i++)
            {
                var sortField = ((ISort)src).SortFields[i];
                // Source keys are absolute column numbers, and subtracting the target range's
                // first column turns them into offsets. For example, key column 7 with a range
                // starting at column 5 gives offset 2. When the target range is empty, every field
                // is placed at offset 0.
                int col = emptyRange ? 0 : (sortField.Key.Column - sortRange);
                switch (sortField.SortOn)
                {
                    // Cell colors are converted from IInterior to a Fill through ToFill. Font
                    // color and icon values are copied unchanged. Fields with any other SortOn
                    // value are dropped.
                    case GrapeCity.Spreadsheet.SortOn.CellColor:
                        ((ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.CellColor, sortField.Order).SortOnValue = ((IInterior)sortField.SortOnValue).ToFill();
                        break;
                    case GrapeCity.Spreadsheet.SortOn.FontColor:
                        ((ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.FontColor, sortField.Order).SortOnValue = sortField.SortOnValue;
                        break;
                    case GrapeCity.Spreadsheet.SortOn.Icon:
                        ((ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.Icon, sortField.Order).SortOnValue = sortField.SortOnValue;
                        break;
                    case GrapeCity.Spreadsheet.SortOn.Value:
                        ((ISort)sort).SortFields.Add(col, GrapeCity.Spreadsheet.SortOn.Value, sortField.Order);
                        break;
                }
            }

        }
    }

    /// <summary>
    ///  Set the sorting state to Spread.
    /// </summary>
    /// <param name="sortinfos">The sorting condition to set.</param>
    public static void ApplySortInfos(this Sort sort, SortInfo[] sortinfos)
    {
        // A null array leaves the existing fields in place, while any non-null array, even an
        // empty one, clears them first.
        if (sortinfos != null)
        {
            sort.Clear();
            var worksheetExtension = sort.GetWorksheet();
            var view = ((SpreadWorksheetAdapter)worksheetExtension).ActiveView;
            var columnMapped = view.HasMappedColumn;
            var rowMapped = view.HasMappedRow;
            var columnOrientation = sort.Orientation == GrapeCity.Spreadsheet.SortOrientation.Column;

            int index;
            var sortRange = sort.Range;
            // The range is passed by ref, so the bounds test below uses the refined range rather
            // than the original.
            WorksheetExtension.RefineAccessibleReferences((GrapeCity.Spreadsheet.Worksheet)view.Worksheet, ref sortRange);
            foreach (var sortInfo in sortinfos)
            {
                // Null entries and negative indexes are skipped without error.
                if (sortInfo != null && sortInfo.Index > -1)
                {
                    // Column orientation checks the index against the column bounds, and row
                    // orientation checks it against the row bounds. For example, index 8 against
                    // columns 5 to 10 passes and becomes offset 3. An index outside the bounds is
                    // ignored.
                    if ((columnOrientation && sortInfo.Index >= sortRange.Column && sortInfo.Index <= sortRange.Column2)
                        || (!columnOrientation && sortInfo.Index >= sortRange.Row && sortInfo.Index <= sortRange.Row2)
                        )
                    {
                        if (columnOrientation)
                        {
                            index = sortInfo.Index - sortRange.Column;
                        }
                        else
                        {
                            index = sortInfo.Index - sortRange.Row;
                        }
                        var cplxSortInfo = sortInfo as ComplexSortInfo;
                        if (cplxSortInfo != null)
                        {
                            var sortOrder = ((cplxSortInfo.Ascending) ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending);

                            switch (cplxSortInfo.SortBy)
                            {
                                case SortBy.CellColor:
                                    // An empty color becomes NoFill. Any other color becomes a
                                    // solid fill that uses the same color as both foreground and
                                    // background.
                                    var cd = cplxSortInfo.Color.ToColorData();
                                    ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.CellColor, sortOrder).SortOnValue = (cplxSortInfo.Color.IsEmpty) ? GrapeCity.Spreadsheet.Fill.NoFill : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, cd, cd);
                                    break;
                                // An empty color maps to the automatic font color.
                                case SortBy.FontColor:
                                    ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.FontColor, sortOrder).SortOnValue = (cplxSortInfo.Color.IsEmpty) ? GrapeCity.Spreadsheet.Color.Auto : cplxSortInfo.Color.ToColorData();
                                    break;
                                case SortBy.CellIcon:
                                    ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.Icon, sortOrder).SortOnValue = cplxSortInfo.IconSetIndex.m_a();
                                    break;
                                case SortBy.Values:
                                    ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.Value, sortOrder);
                                    break;
                            }
                        }
                        else
                        {
                            // A custom comparer is stored as SortOnValue with the field's order
                            // fixed to Ascending. The adapter then applies the direction by
                            // negating its results, so the order is not reversed a second time.
                            if (sortInfo.Comparer != null)
                            {
                                ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.Value, GrapeCity.Spreadsheet.SortOrder.Ascending).SortOnValue = new ComparerAdapter(sortInfo.Comparer, sortInfo.Ascending);
                            }
                            else
                            {
                                ((ISort)sort).SortFields.Add(index, GrapeCity.Spreadsheet.SortOn.Value, sortInfo.Ascending ? GrapeCity.Spreadsheet.SortOrder.Ascending : GrapeCity.Spreadsheet.SortOrder.Descending);
                            }
                        }
                    }
                }
            }
        }
    }

    public static ComplexSortInfo[] GetSortInfos(this Sort sort)
    {
        var count = sort.Count;
        // With no fields this returns null, not an empty array.
        if (count == 0)
            return null;
        var  lst  = new List<ComplexSortInfo>();
        var ws = sort.GetWorksheet();
        var view = ((SpreadWorksheetAdapter)ws).ActiveView;
        var columnMapped = view.HasMappedColumn;
        var sortRange = sort.Range.Column;
        for (int i = 0; i < count; i++)
        {
            var sortField = ((ISort)sort).SortFields[i];
            // Each ComplexSortInfo is built from the owning sort together with the field, so the
            // constructor has the sort as well as the field.
            lst.Add(new ComplexSortInfo(sort, sortField));
        }

        return lst.ToArray();
    }

}

/// <summary>
/// Lets the sort engine compare CellValue pairs with a legacy non-generic comparer and a direction
/// flag.
/// </summary>
internal sealed class ComparerAdapter : ISortComparer, IComparer<CellValue>
{
    private IComparer comparer;
    private bool ascending;
    internal ComparerAdapter(IComparer comparer, bool ascending)
    {
        this.comparer = comparer;
        this.ascending = ascending;
    }
    public bool RequiresRawValue => true;
    int IComparer<CellValue>.Compare(CellValue x, CellValue y)
    {
        int num = 0;
        try
        {
            // Both values are boxed to objects before comparison. If the comparer throws
            // ArgumentException, the pair is treated as equal (0).
            num = comparer.Compare(x.Box(), y.Box());
        }
        catch (ArgumentException)
        {
        }
        // A descending sort negates the result, for example 1 becomes -1, which reverses the order
        // without changing the wrapped comparer.
        if (!ascending)
        {
            return -num;
        }
        return num;
    }
}
