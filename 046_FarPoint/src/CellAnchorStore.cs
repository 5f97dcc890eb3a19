using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The cell anchors of the objects of a drawing container, in the order of the objects, each
/// found by its name (the unique identifier of a shape, or the name of a control).
/// </summary>
[Serializable]
internal class CellAnchorStore : IEnumerable<CellAnchor>
{
    private readonly List<CellAnchor> anchors = new List<CellAnchor>();

    public int Count
    {
        get { return this.anchors.Count; }
    }

    public CellAnchor this[int index]
    {
        get { return this.anchors[index]; }
    }

    /// <summary>Adds an anchor at the end, replacing an anchor of the same name.</summary>
    public void Add(CellAnchor anchor)
    {
        if (anchor == null)
        {
            return;
        }
        if (anchor.Name != null)
        {
            this.Remove(anchor.Name);
        }
        this.anchors.Add(anchor);
    }

    /// <summary>Inserts an anchor at the index (appended when the index is past the end).</summary>
    public void Insert(int index, CellAnchor anchor)
    {
        if (anchor == null)
        {
            return;
        }
        if (index < 0 || index > this.anchors.Count)
        {
            index = this.anchors.Count;
        }
        this.anchors.Insert(index, anchor);
    }

    /// <summary>Returns the anchor of the name, or null.</summary>
    public CellAnchor Find(string name)
    {
        if (name == null)
        {
            return null;
        }
        foreach (CellAnchor anchor in this.anchors)
        {
            if (anchor != null && anchor.Name == name)
            {
                return anchor;
            }
        }
        return null;
    }

    /// <summary>Removes the anchor.</summary>
    public void Remove(CellAnchor anchor)
    {
        if (anchor != null)
        {
            this.anchors.Remove(anchor);
        }
    }

    /// <summary>Removes the anchor of the name, if there is one.</summary>
    public void Remove(string name)
    {
        CellAnchor anchor = this.Find(name);
        if (anchor != null)
        {
            this.anchors.Remove(anchor);
        }
    }

    public void Clear()
    {
        this.anchors.Clear();
    }

    public IEnumerator<CellAnchor> GetEnumerator()
    {
        return this.anchors.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.anchors.GetEnumerator();
    }
}
