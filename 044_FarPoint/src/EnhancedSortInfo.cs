/*
 * Describes a multi-key sort as an array of sort entries plus the cell range they apply to,
 * serializable for clipboard and undo data. Both ordinary constructors clone each entry with the
 * ComplexSortInfo copy constructor, while the range object is shared, not copied. Serialization
 * writes a version number first, then the range and the entry array under fixed key names that the
 * serialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Use this class for use by SheetView and UndoRedo history.
/// Do not use directly in code
/// </summary>
[Serializable]
internal class EnhancedSortInfo : ISerializable
{
    private ComplexSortInfo[] _sortInfos;
    private CellRange _sortCellRange;

    public ComplexSortInfo[] SortInfos
    {
        get
        {
            return _sortInfos;
        }
        set
        {
            _sortInfos = value;
        }
    }

    public CellRange SortCellRange
    {
        get
        {
            return _sortCellRange;
        }
        internal set
        {
            _sortCellRange = value;
        }
    }

    public EnhancedSortInfo(ComplexSortInfo[] sortInfos, CellRange sortCellRange)
    {
        // A range is required; a null entry array is accepted and leaves SortInfos null.
        if (sortCellRange == null)
        {
            throw new ArgumentNullException("sortCellRange");
        }
        // Each entry is cloned so that changing the caller's entries later doesn't change this
        // sort.
        if (sortInfos != null)
        {
            SortInfos = new ComplexSortInfo[sortInfos.Length];
            for (int i = 0; i < SortInfos.Length; i++)
            {
                SortInfos[i] = new ComplexSortInfo(sortInfos[i]);
            }
        }
        _sortCellRange = sortCellRange;
    }

    public EnhancedSortInfo(EnhancedSortInfo from)
    {
        // The range reference is taken as is; a null SortInfos stays null, and every entry in a
        // non-null array is cloned so the copy can be edited on its own.
        _sortCellRange = from.SortCellRange;
        if (from.SortInfos != null)
        {
            SortInfos = new ComplexSortInfo[from.SortInfos.Length];
            for (int i = 0; i < SortInfos.Length; i++)
            {
                SortInfos[i] = new ComplexSortInfo(from.SortInfos[i]);
            }
        }
    }

    #region ISerializable Members

    const int SaveFormatVersion = 1;

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The version is written ahead of the data; the serialization constructor reads it but
        // parses the same two keys either way.
        info.AddValue("EnhancedSortInfo_saveVersion", SaveFormatVersion);
        info.AddValue("_sortCellRange", _sortCellRange);
        info.AddValue("_sortInfos", _sortInfos);
    }

    public EnhancedSortInfo(SerializationInfo info, StreamingContext context)
    {
        int version = info.GetInt32("EnhancedSortInfo_saveVersion");
        _sortCellRange = (CellRange)info.GetValue("_sortCellRange", typeof(CellRange));
        _sortInfos = (ComplexSortInfo[])info.GetValue("_sortInfos", typeof(ComplexSortInfo[]));
    }
    #endregion ISerializable Members
}
