/*
 * Wraps a filter item so that a list-type item can stand for the empty choice of a filter bar.
 * While the wrapper is flagged empty, ObjectValue reads as an empty string and Filter returns null
 * instead of asking the wrapped item. The flag starts true for any wrapped IFilterListItem and is
 * recomputed whenever ObjectValue is set; the value is then passed on to the wrapped item. Clone,
 * Serialize and Deserialize carry the flag along with the wrapped item, and the XML form puts both
 * under one FilterBarEmptyItemWrapper element.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using Serializer = FarPoint.Win.Spread.Serializer;


/// <summary>
/// Specifies list items used to query the underlying data of a FarPoint.Win.Spread.SheetView. 
/// </summary>
[Serializable]
internal class FilterBarEmptyItemWrapper
    : IFilterItem, ICloneable, ISerializeSupport, IFilterListItem
{
    #region Fields

    /// <summary>
    /// The wrapped item that every delegating member reads, so it must be non-null once
    /// construction or Deserialize has finished.
    /// </summary>
    internal IFilterItem innerItem;
    private bool isEmpty;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Leaves innerItem null and isEmpty false, so the delegating members cannot be used until
    /// Deserialize reads a source element.
    /// </summary>
    private FilterBarEmptyItemWrapper() { }

    /// <summary>
    /// Constructs a wrapper around the specified filter item.
    /// </summary>
    /// <param name="item">The spreadsheet caller, for example numeric filter, date time filter, etc. </param>
    public FilterBarEmptyItemWrapper(IFilterItem item)
    {
        if (item == null)
        {
            // Null is rejected up front because every member other than IsEmpty dereferences
            // innerItem.
            throw new ArgumentNullException();
        }

        this.innerItem = item;
        // Only an IFilterListItem starts out empty; any other item starts non-empty.
        this.isEmpty = item is IFilterListItem;
    }
    #endregion Constructors

    #region Properties

    public bool IsEmpty { get { return isEmpty; } }

    #region IFilterItem
    public string DisplayName
    {
        get
        {
            return this.innerItem.DisplayName;
        }
    }

    public SheetView SheetView
    {
        set
        {
            this.innerItem.SheetView = value;
        }
    }

    public bool DisplayAtTopOfList
    {
        get
        {
            return this.innerItem.DisplayAtTopOfList;
        }
    }
    #endregion IFilterItem

    #region IFilterListItem
    public string Label
    {
        get
        {
            if (innerItem is IFilterListItem)
            {
                return ((IFilterListItem)innerItem).Label;
            }
            return string.Empty;
        }
    }

    public object ObjectValue
    {
        get
        {
            if (isEmpty)
            {
                return string.Empty;
            }
            if (innerItem is IFilterListItem)
            {
                return ((IFilterListItem)innerItem).ObjectValue;
            }
            return null;
        }
        set
        {
            // Color and icon items never become empty here. For other items, a null value or one
            // whose text is empty marks the wrapper empty, while a value such as 5 clears the
            // flag. A list item receives the value even when it makes the wrapper empty.
            isEmpty = !(innerItem is ColorFilterItem) && !(innerItem is IconFilterItem) && ((value == null) || String.IsNullOrEmpty(value.ToString()));
            if (innerItem is IFilterListItem)
            {
                ((IFilterListItem)innerItem).ObjectValue = value;
            }
        }
    }

    public bool IsObjectValueEditable
    {
        get
        {
            return (innerItem is IFilterListItem) && ((IFilterListItem)innerItem).IsObjectValueEditable;
        }
    }
    #endregion IFilterListItem
    #endregion Properties

    #region Methods
    public bool ShowInDropDown(int columnIndex, int[] input)
    {
        return this.innerItem.ShowInDropDown(columnIndex, input);
    }

    public int[] Filter(int columnIndex)
    {
        // An empty wrapper gives null rather than the row indexes the wrapped item would compute.
        if (isEmpty)
        {
            return null;
        }
        return this.innerItem.Filter(columnIndex);
    }

    #region ICloneable
    public object Clone()
    {
        // The new wrapper's flag comes from its constructor, so the copy is empty only when the
        // inner item is an IFilterListItem.
        if (isEmpty)
        {
            if (innerItem is ICloneable)
            {
                return new FilterBarEmptyItemWrapper((IFilterItem)((ICloneable)innerItem).Clone());
            }
            return new FilterBarEmptyItemWrapper(innerItem);
        }
        // A non-empty wrapper clones to the bare inner item, or to the same instance if it cannot
        // be cloned, so the copy is no longer wrapped.
        if (innerItem is ICloneable)
        {
            return ((ICloneable)innerItem).Clone();
        }
        return innerItem;
    }
    #endregion ICloneable
    #endregion Methods

    #region Serialization and Deserialization
    /// <summary>
    /// Writes out the wrapped filter item by using the XmlTextWriter.
    /// </summary>
    /// <param name="w">The XmlTextWriter used for the output.</param>
    /// <returns>A bool indicating the success of the serialization operation.</returns>
    public bool Serialize(XmlTextWriter w)
    {
        // Nothing is written and false is returned when the inner item cannot serialize itself.
        // The flag is written with bool.ToString, giving "True" or "False".
        if (this.innerItem is ISerializeSupport)
        {
            w.WriteStartElement("FilterBarEmptyItemWrapper");
            Serializer.SerializeObject(this.innerItem, "source", w);
            w.WriteElementString("isEmpty", isEmpty.ToString(CultureInfo.InvariantCulture));
            w.WriteEndElement();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the wrapped filter item serialized by the XmlNodeReader.
    /// </summary>
    /// <param name="r">The XmlNodeReader used to read in the settings.</param>
    /// <returns>A bool indicating the success of the deserialization operation.</returns>
    public bool Deserialize(XmlNodeReader r)
    {
        if (r.IsEmptyElement)
        {
            return true;
        }

        // When bContinue is false, the next pass handles the node the reader already stands on,
        // without calling Read again. This matters after the nested source read, so that node is
        // not skipped.
        bool bContinue = true;
        bool bFilterBarEmptyItemWrapper = false;
        bool bIsEmpty = false;
        bool bEnd = false;
        do
        {
            if (bContinue)
            {
                if (!r.Read())
                    break;
            }
            else
                bContinue = true;
            switch (r.NodeType)
            {
                case XmlNodeType.Element:
                    {
                        if (r.Name.Equals("FilterBarEmptyItemWrapper"))
                        {
                            bFilterBarEmptyItemWrapper = true;
                        }
                        else if (r.Name.Equals("source"))
                        {
                            // The serializer reads the whole source element and creates the inner
                            // item from it.
                            this.innerItem = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IFilterItem)) as IFilterItem;
                            bContinue = false;
                        }
                        else if (r.Name.Equals("isEmpty"))
                        {
                            bIsEmpty = true;
                        }
                        break;
                    }
                case XmlNodeType.Text:
                    {
                        if (bIsEmpty)
                        {
                            // Lower-casing turns "True" from Serialize into "true", a form
                            // XmlConvert.ToBoolean accepts.
                            this.isEmpty = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;
                    }
                case XmlNodeType.EndElement:
                    // The loop stops at the closing wrapper element, but only after its start tag
                    // was seen, or earlier if the reader runs out of nodes.
                    if (bFilterBarEmptyItemWrapper && r.Name.Equals("FilterBarEmptyItemWrapper"))
                    {
                        bEnd = true;
                    }
                    else if (bIsEmpty && r.Name.Equals("isEmpty"))
                    {
                        bIsEmpty = false;
                    }
                    break;
            }
        }
        while (!bEnd);
        return true;
    }
    #endregion Serialization and Deserialization
}
