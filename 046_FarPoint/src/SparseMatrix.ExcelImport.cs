using System;
using FarPoint.Excel;

/// <summary>
/// The rows an Excel import hands over whole: a row comes as the packed form of a row node (slot 0
/// the count of its cells, slot c+1 column c), and a bulk import holds back the Changed event
/// until it finishes.
/// </summary>
internal partial class SparseMatrix
{
    /// <summary>True while a bulk import fills the matrix: Changed is not raised.</summary>
    [NonSerialized]
    private bool bulkImporting;

    /// <summary>Starts a bulk import: Changed is held back until <see cref="FinishOptimization"/>.</summary>
    internal void OptimizeExcelInternalStyleModel()
    {
        bulkImporting = true;
    }

    /// <summary>Ends a bulk import: the data bounds are measured again and Changed is raised once.</summary>
    internal void FinishOptimization()
    {
        bulkImporting = false;
        NotifyUpdate();
    }

    /// <summary>Makes room for the rows an import is going to hand over.</summary>
    internal void ExcelSetPackedRowCount(int rowCount)
    {
        if (RowCount < rowCount)
        {
            RowCount = rowCount;
        }
    }

    /// <summary>Takes the first <paramref name="count"/> rows of <paramref name="elements"/>, each at its own index.</summary>
    internal void ExcelSetPackedRows(RowElement[] elements, int count)
    {
        for (int i = 0; i < count; i++)
        {
            RowElement element = elements[i];
            if (element != null && element.Cells != null)
            {
                SetRowElement(element.Index, element.Cells, element.Cells.Length);
            }
        }
    }

    /// <summary>
    /// Sets the cells of a row from its packed form: <paramref name="elements"/>[c + 1] goes to
    /// column c for the first <paramref name="length"/> slots (slot 0, the count, is kept by the
    /// matrix itself). The matrix grows to hold the row.
    /// </summary>
    internal void SetRowElement(int row, object[] elements, int length)
    {
        length = Math.Min(length, elements.Length);
        if (RowCount <= row)
        {
            RowCount = row + 1;
        }
        if (ColumnCount < length - 1)
        {
            ColumnCount = length - 1;
        }
        for (int slot = 1; slot < length; slot++)
        {
            if (elements[slot] != null)
            {
                this[row, slot - 1] = elements[slot];
            }
        }
    }

    /// <summary>The packed form of a row (slot 0 its count of cells, slot c+1 column c), or null for an empty row.</summary>
    internal object[] GetElement(int row)
    {
        SparseArray2 node = rows[row + 1] as SparseArray2;
        if (node == null)
        {
            return null;
        }
        object[] elements = new object[node.PopulatedEnd];
        for (int slot = 0; slot < elements.Length; slot++)
        {
            elements[slot] = node[slot];
        }
        return elements;
    }

    /// <summary>
    /// Ends the table of an import: the matrix holds at least <paramref name="rowCount"/> rows and
    /// the rows up to <paramref name="endRow"/>, and its bounds are measured again.
    /// </summary>
    internal void SetSheetRefCount(int rowCount, int endRow)
    {
        int needed = Math.Max(rowCount, endRow);
        if (RowCount < needed)
        {
            RowCount = needed;
        }
        NotifyUpdate();
    }
}
