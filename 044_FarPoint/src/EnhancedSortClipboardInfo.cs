/*
 * Pairs a sort description with a copied cell range so both can be kept and restored together. The
 * constructor keeps its own copy of the sort info rather than the caller's object. Custom
 * serialization writes a version number, the range and the sort info under fixed keys, and the
 * serialization constructor reads those same keys back.
 */
using System;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Use this class for use by SheetView and UndoRedo history.
/// Do not use directly in code
/// </summary>
[Serializable]
internal class EnhancedSortClipboardInfo : ISerializable
{
    private EnhancedSortInfo _enhancedSortInfo;
    private CellRange _copyCellRange;

    public EnhancedSortClipboardInfo(EnhancedSortInfo enhancedSortInfo, CellRange copyCellRange)
    {
        // Goes through EnhancedSortInfo's copy constructor, so later edits to the caller's sort
        // entries don't reach the stored copy; the range is kept by reference.
        _enhancedSortInfo = new EnhancedSortInfo(enhancedSortInfo);
        _copyCellRange = copyCellRange;
    }

    public CellRange CopyCellRange { get => _copyCellRange; }

    public EnhancedSortInfo SortInfo { get => _enhancedSortInfo; }

    #region ISerializable Members

    const int SaveFormatVersion = 1;

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Key names here must match the ones the serialization constructor reads.
        info.AddValue("EnhancedSortClipboardInfo_saveVersion", SaveFormatVersion);
        info.AddValue("_copyCellRange", _copyCellRange);
        info.AddValue("_enhancedSortInfo", _enhancedSortInfo);
    }

    public EnhancedSortClipboardInfo(SerializationInfo info, StreamingContext context)
    {
        int formatVersion = info.GetInt32("EnhancedSortClipboardInfo_saveVersion");
        _copyCellRange = (CellRange)info.GetValue("_copyCellRange", typeof(CellRange));
        _enhancedSortInfo = (EnhancedSortInfo)info.GetValue("_enhancedSortInfo", typeof(EnhancedSortInfo));
    }
    #endregion ISerializable Members
}
