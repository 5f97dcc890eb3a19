/*
 * Orders boxed int row indices by the values in their sort columns, as a non-generic IComparer.
 * Compare walks the SortInfo array in order and returns the first non-zero column comparison.
 * CountLeadingEqualKeys uses the same per-column comparison to count the leading keys two rows
 * share. Both skip entries that are null or whose Index lies outside 0..ColumnCount-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal class SortRowComparer : IComparer
{
    private global::FarPoint.Win.Spread.Model.ISheetDataModel model;

    private global::FarPoint.Win.Spread.SortInfo[] sortInfos;

    public SortRowComparer(global::FarPoint.Win.Spread.Model.ISheetDataModel model, global::FarPoint.Win.Spread.SortInfo[] sortInfos)
    {
        this.sortInfos = sortInfos;
        this.model = model;
    }

    public int Compare(object x, object y)
    {
        int key1 = 0;
        int key2 = 0;

        int index, result, column;

        int rowCount = this.model.RowCount;
        int columnCount = this.model.ColumnCount;
        key1 = (int)x;
        key2 = (int)y;

        index = 0;
        result = 0;

        // The loop stops at the first key that differs. Rows equal on every usable key compare as
        // 0.
        for (; index < this.sortInfos.Length && result == 0; index++)
        {
            if (this.sortInfos[index] != null)
            {
                column = this.sortInfos[index].Index;
                if (0 <= column && column < columnCount)
                    result = this.CompareColumn(column, index, key1, key2);
            }
        }

        return result;
    }

    /// <summary>
    /// Skipped entries neither count nor stop the walk. For example, with keys A, B and C, rows
    /// equal on A and B only give 2.
    /// </summary>
    public int CountLeadingEqualKeys(int row1, int row2)
    {
        int columnCount = this.model.ColumnCount;
        int count = 0;

        for (int index = 0; index < this.sortInfos.Length; index++)
        {
            if (this.sortInfos[index] != null)
            {
                int column = this.sortInfos[index].Index;
                if (0 <= column && column < columnCount)
                {
                    if (this.CompareColumn(column, index, row1, row2) != 0)
                        break;

                    count++;
                }
            }
        }
        return count;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    private int CompareColumn(int column, int sortIndex, int row1, int row2)
    {
        bool ascending = this.sortInfos[sortIndex].Ascending;
        IComparer comparer = this.sortInfos[sortIndex].Comparer;
        object value, value2;
        int result = 0;

        value = this.model.GetValue(row1, column);
        value2 = this.model.GetValue(row2, column);

        // Coercion and blank handling happen only without a custom comparer. A custom comparer
        // receives the raw values.
        if (comparer == null)
        {
            comparer = Comparer.Default;
            // When the types differ, an int is widened to double first. Then value2 is converted
            // to value's type, else value to value2's type, else both become strings. For example,
            // 3 vs 2.5 compares 3.0 with 2.5. For "abc" vs 5, "abc" cannot become a double, so 5.0
            // becomes "5" and the two are compared as text.
            if (value != null && value2 != null && !value.GetType().Equals(value2.GetType()))
            {
                if (value is int)
                    value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                else if (value2 is int)
                {
                    value2 = Convert.ToDouble(value2, CultureInfo.InvariantCulture);
                    try { value = Convert.ChangeType(value, value2.GetType()); }
                    catch { }
                }

                try
                {
                    try { value2 = Convert.ChangeType(value2, value.GetType()); }
                    catch { throw new InvalidCastException(); }
                }
                catch (InvalidCastException)
                {
                    try
                    {
                        try { value = Convert.ChangeType(value, value2.GetType()); }
                        catch { throw new InvalidCastException(); }
                    }
                    catch (InvalidCastException)
                    {
                        value = value.ToString();
                        value2 = value2.ToString();
                    }
                }
            }

            // Null or empty values sort after non-blank ones. These early returns skip the
            // descending negation below, so blanks stay last in either direction.
            if ((value == null || string.Empty.Equals(value)) && value2 != null
                && !string.Empty.Equals(value2))
            {
                return 1;
            }

            if (value != null && !string.Empty.Equals(value) &&
                (value2 == null || string.Empty.Equals(value2)))
            {
                return -1;
            }

            if ((value == null || string.Empty.Equals(value))
                && (value2 == null || string.Empty.Equals(value2)))
            {
                return 0;
            }
        }

        // If the comparer throws ArgumentException, as Comparer.Default does for values without
        // IComparable, result stays 0 and the pair counts as equal.
        try
        {
            result = comparer.Compare(value, value2);
        }
        catch (ArgumentException)
        {
        }

        if (!ascending)
            return -result;

        return result;
    }
}
