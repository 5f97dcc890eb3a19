/*
 * Small helpers for series and value collections: an enumerator adapter that exposes a sequence of
 * a Series subtype as plain Series, a DoubleCollection that returns NaN for indexes past its end,
 * and event data carrying the index of a changed item.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;

class SeriesEnumerator<T> : IEnumerator<Series> where T : Series
{
    /// <summary>
    /// Every member forwards to this wrapped enumerator, and disposing the adapter disposes it too.
    /// </summary>
    private IEnumerator<T> m_Enumerator;

    public SeriesEnumerator(IEnumerator<T> enumerator)
    {
        this.m_Enumerator = enumerator;
    }

    #region IEnumerator<Series> Members

    public Series Current
    {
        get
        {
            // T derives from Series, so the current item converts to Series implicitly.
            return this.m_Enumerator.Current;
        }
    }

    #endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
        get
        {
            return this.m_Enumerator.Current;
        }
    }

    public bool MoveNext()
    {
        return this.m_Enumerator.MoveNext();
    }

    public void Reset()
    {
        this.m_Enumerator.Reset();
    }

    #endregion

    #region IDisposable Members

    void IDisposable.Dispose()
    {
        this.m_Enumerator.Dispose();
    }

    #endregion
}

[Serializable]
[Editor("FarPoint.Win.Chart.Design.DoubleCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.CustomizedCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[TypeDescriptionProvider(typeof(DoubleCollectionTypeDescriptionProvider))]
internal class PaddedDoubleCollection : DoubleCollection
{
    public PaddedDoubleCollection()
    {
    }

    public PaddedDoubleCollection(DoubleCollection addSource)
        : base(addSource)
    {
    }

    internal override double GetValueAt(int index)
    {
        // Indexes at or past Count yield NaN instead of reaching the base lookup, so callers can
        // read past the end. Negative indexes still go to the base.
        if (index >= this.Count)
            return double.NaN;
        return base.GetValueAt(index);
    }
}
/// <summary>
/// DoubleCollection's indexer setter passes this when a stored value changes, so Changed handlers
/// can tell which item changed.
/// </summary>
class ItemIndexEventArgs : EventArgs
{
    private int index;
    public int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }
    public ItemIndexEventArgs(int index)
    {
        this.index = index;
    }
}
