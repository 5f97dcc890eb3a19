/*
 * Presents one column of an IMatrixData as a read-only IList with one item per matrix row, so
 * list-based helpers can read matrix data. Only the indexer getter and Count do work. Every
 * mutating, searching, copying and enumerating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win.Chart;

class MatrixRowList : IList, ICollection, IEnumerable
{
    /// <summary>
    /// Held by reference, so reads see the matrix as it is at call time.
    /// </summary>
    private IMatrixData _matrixDataSource;
    private ScrollMode _direction;

    public MatrixRowList(IMatrixData matrixDataSource, ScrollMode direction)
    {
        this._matrixDataSource = matrixDataSource;
        this._direction = direction;
    }

    #region IList Members

    object IList.this[int index]
    {
        get
        {
            // Manual reads column 0, and any other direction reads the last column, ColumnCount -
            // 1. Example: for a 4-column matrix, row 2 under Automatic reads GetValue(2, 3).
            if (this._direction == ScrollMode.Manual)
            {
                //use first column
                return this._matrixDataSource.GetValue(index, 0);
            }
            else
            {
                //use last column
                return this._matrixDataSource.GetValue(index, this._matrixDataSource.ColumnCount - 1);
            }
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    int ICollection.Count
    {
        get
        {
            // One item per matrix row, not per cell.
            return this._matrixDataSource.RowCount;
        }
    }

    bool IList.IsFixedSize
    {
        get { return true; }
    }

    bool IList.IsReadOnly
    {
        get { return true; }
    }

    int IList.Add(object value)
    {
        throw new NotSupportedException();
    }

    void IList.Clear()
    {
        throw new NotSupportedException();
    }

    bool IList.Contains(object value)
    {
        throw new NotSupportedException();
    }

    int IList.IndexOf(object value)
    {
        throw new NotSupportedException();
    }

    void IList.Insert(int index, object value)
    {
        throw new NotSupportedException();
    }

    void IList.Remove(object value)
    {
        throw new NotSupportedException();
    }

    void IList.RemoveAt(int index)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region ICollection Members

    bool ICollection.IsSynchronized
    {
        get { return false; }
    }

    object ICollection.SyncRoot
    {
        get { return false; }
    }

    void ICollection.CopyTo(Array array, int index)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    #endregion
}
