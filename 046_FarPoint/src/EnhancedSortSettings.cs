using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// The sort of a sheet's auto filter in the grid's terms: the sort entries (column, order, colour
/// or icon) and the range they sort. The sheet gives a new one each time it is asked and applies
/// one given to it; undo actions and the clipboard keep copies of it, and the sheet saves it under
/// "SortInfo". The entries are copied in, so a settings object never shares them.
/// </summary>
[Serializable]
internal class EnhancedSortSettings : ISerializable, ISerializeSupport
{
    private const int SaveFormatVersion = 1;

    private ComplexSortInfo[] sortInfos;
    private CellRange sortRange;

    /// <summary>
    /// Creates the settings from sort entries (copied; null allowed) over the range they sort.
    /// </summary>
    public EnhancedSortSettings(ComplexSortInfo[] sortInfos, CellRange sortRange)
    {
        if (sortRange == null)
        {
            throw new ArgumentNullException("sortRange");
        }
        this.sortInfos = Copy(sortInfos);
        this.sortRange = sortRange;
    }

    /// <summary>
    /// Copies the settings: the entries are copied, the range is shared.
    /// </summary>
    public EnhancedSortSettings(EnhancedSortSettings source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        sortInfos = Copy(source.sortInfos);
        sortRange = source.sortRange;
    }

    /// <summary>
    /// For the XML reader.
    /// </summary>
    private EnhancedSortSettings()
    {
    }

    /// <summary>
    /// Gets the sort entries (null when there are none).
    /// </summary>
    public ComplexSortInfo[] SortInfos
    {
        get { return sortInfos; }
    }

    /// <summary>
    /// Gets the range that is sorted.
    /// </summary>
    public CellRange SortRange
    {
        get { return sortRange; }
    }

    private static ComplexSortInfo[] Copy(ComplexSortInfo[] source)
    {
        if (source == null)
        {
            return null;
        }
        ComplexSortInfo[] copy = new ComplexSortInfo[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            copy[i] = source[i] == null ? null : new ComplexSortInfo(source[i]);
        }
        return copy;
    }

    #region ISerializable

    /// <summary>
    /// Reads the settings written by GetObjectData (the version is read for later formats).
    /// </summary>
    protected EnhancedSortSettings(SerializationInfo info, StreamingContext context)
    {
        info.GetInt32("EnhancedSortSettings_saveVersion");
        sortRange = (CellRange)info.GetValue("sortRange", typeof(CellRange));
        sortInfos = (ComplexSortInfo[])info.GetValue("sortInfos", typeof(ComplexSortInfo[]));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("EnhancedSortSettings_saveVersion", SaveFormatVersion);
        info.AddValue("sortRange", sortRange);
        info.AddValue("sortInfos", sortInfos);
    }

    #endregion

    #region ISerializeSupport

    /// <summary>
    /// Writes the range under "SortRange" and the entries, in order, under "SortInfos".
    /// </summary>
    public bool Serialize(XmlTextWriter w)
    {
        FarPoint.Win.Spread.Serializer.SerializeObject(sortRange, "SortRange", w);
        if (sortInfos != null)
        {
            w.WriteStartElement("SortInfos");
            foreach (ComplexSortInfo sortInfo in sortInfos)
            {
                FarPoint.Win.Spread.Serializer.SerializeObject(sortInfo, "Item", w);
            }
            w.WriteEndElement();
        }
        return true;
    }

    /// <summary>
    /// Reads what Serialize wrote.
    /// </summary>
    public bool Deserialize(XmlNodeReader r)
    {
        if (r.IsEmptyElement)
        {
            return sortRange != null;
        }
        List<ComplexSortInfo> items = null;
        int depth = r.Depth;
        bool readNext = true;
        while (true)
        {
            if (readNext && !r.Read())
            {
                break;
            }
            readNext = true;
            if (r.NodeType == XmlNodeType.EndElement && r.Depth <= depth)
            {
                break;
            }
            if (r.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (r.Name == "SortRange")
            {
                // Reading an object leaves the reader on the node after it.
                sortRange = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellRange)) as CellRange;
                readNext = false;
            }
            else if (r.Name == "SortInfos")
            {
                items = new List<ComplexSortInfo>();
            }
            else if (r.Name == "Item" && items != null)
            {
                items.Add(FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ComplexSortInfo)) as ComplexSortInfo);
                readNext = false;
            }
        }
        sortInfos = items == null ? null : items.ToArray();
        return sortRange != null;
    }

    #endregion
}
