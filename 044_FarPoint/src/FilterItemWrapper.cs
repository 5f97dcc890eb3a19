/*
 * Wraps another filter item and tracks whether it stands for an empty value. Display, filtering
 * and list-item members forward to the wrapped item, except that an empty wrapper returns null
 * from Filter and an empty string from ObjectValue. Setting ObjectValue recomputes the flag.
 * Serialize and Deserialize write and read the wrapped item together with the flag as one XML
 * element.
 */
using System;
using System.Globalization;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;

[Serializable]
internal class FilterItemWrapper : IFilterItem, ICloneable, ISerializeSupport, IListFilterItem
{
    internal IFilterItem inner;
    private bool isEmpty;

    private FilterItemWrapper() { }

    public FilterItemWrapper(IFilterItem item)
    {
        if (item == null)
        {
            throw new ArgumentNullException();
        }

        inner = item;

        // The flag starts true whenever the wrapped item implements IListFilterItem and false
        // otherwise; the ObjectValue setter can change it later.
        isEmpty = (item is IListFilterItem);
    }

    public bool IsEmpty
    {
        get
        {
            return isEmpty;
        }
    }

    #region IFilterItem Members
    public string DisplayName
    {
        get
        {
            return inner.DisplayName;
        }
    }
    public SheetView SheetView
    {
        set
        {
            inner.SheetView = value;
        }
    }

    public bool DisplayAtTopOfList
    {
        get
        {
            return inner.DisplayAtTopOfList;
        }
    }

    public bool ShowInDropDown(int colHeaderRow, int[] colHeaderCols)
    {
        return inner.ShowInDropDown(colHeaderRow, colHeaderCols);
    }

    public int[] Filter(int colHeaderRow)
    {
        // An empty wrapper returns null instead of asking the wrapped item for row indices.
        if (isEmpty)
        {
            return (null);
        }
        else
        {
            return inner.Filter(colHeaderRow);
        }
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
        // An empty wrapper yields a new wrapper around a clone of the inner item, or around the
        // same item if it cannot be cloned. The new wrapper's flag comes from its constructor, not
        // from this instance. A non-empty wrapper returns the inner item or its clone with no
        // wrapper.
        if (isEmpty)
        {
            if (inner is ICloneable)
            {
                return new FilterItemWrapper((FarPoint.Win.Spread.IFilterItem)((ICloneable)inner).Clone());
            }
            else
            {
                return new FilterItemWrapper(inner);
            }
        }
        else
        {
            if (inner is ICloneable)
            {
                return (((ICloneable)inner).Clone());
            }
            else
            {
                return (inner);
            }
        }
    }

    #endregion

    #region ISerializationSupport Members
    /// <summary>
    /// Writes nothing and returns false when the wrapped item does not implement ISerializeSupport.
    /// </summary>
    public bool Serialize(XmlTextWriter writer)
    {
        /* Serialized xml structure:
         *  <FilterBarEmptyItemWrapper>
         *      <source>
         *          .....(object)
         *      </source>
         *      <isEmpty>(bool)</isEmpty>
         *  </FilterBarEmptyItemWrapper>
         */

        if (this.inner is FarPoint.Win.ISerializeSupport)
        {
            writer.WriteStartElement("FilterBarEmptyItemWrapper");

            Serializer.SerializeObject(this.inner, "source", writer);

            // The flag is written with the invariant culture, so it is always "True" or "False"
            // whatever the current culture.
            writer.WriteElementString("isEmpty", this.isEmpty.ToString(CultureInfo.InvariantCulture));

            writer.WriteEndElement();
            return true;
        }
        else
            return false;
    }

    public bool Deserialize(XmlNodeReader reader)
    {
        // An empty element is skipped entirely, and the method returns true in every case, even
        // when no source or flag was found.
        if (!reader.IsEmptyElement)
        {
            bool read = true, isWrapperFound = false, isEmptyFound = false, finished = false;
            do
            {
                // When read is false, this pass inspects the node the reader already sits on
                // instead of advancing. The loop also ends when the reader reaches the end of its
                // input.
                if (!read || reader.Read())
                {
                    read = true;

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name.Equals("FilterBarEmptyItemWrapper"))
                            {
                                isWrapperFound = true;
                            }
                            else if (reader.Name.Equals("source"))
                            {
                                this.inner = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(IFilterItem)) as IFilterItem;
                                // Set to false so the next pass examines the node where the nested
                                // deserialization left the reader, rather than skipping it.
                                read = false;
                                break;
                            }
                            else if (reader.Name.Equals("isEmpty"))
                            {
                                isEmptyFound = true;
                            }
                            break;
                        case XmlNodeType.Text:
                            // Only text inside isEmpty counts, since isEmptyFound is set at its
                            // start tag and cleared at its end tag. The text is lowercased because
                            // XmlConvert.ToBoolean accepts "true" but not the "True" that
                            // Serialize writes.
                            if (isEmptyFound)
                                this.isEmpty = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        case XmlNodeType.EndElement:
                            // Ends the loop at the wrapper's own end tag, but only once its start
                            // tag has been seen.
                            if (isWrapperFound && reader.Name.Equals("FilterBarEmptyItemWrapper"))
                            {
                                finished = true;
                            }
                            else if (isEmptyFound && reader.Name.Equals("isEmpty"))
                            {
                                isEmptyFound = false;
                            }
                            break;
                    }
                }
                else
                    break;
            } while (!finished);
        }

        return true;
    }

    #endregion

    #region IListFilterItem Members
    public string Label
    {
        get
        {
            if (this.inner is IListFilterItem)
            {
                return ((IListFilterItem)this.inner).Label;
            }
            else
            {
                return string.Empty;
            }
        }
    }
    public object ObjectValue
    {
        get
        {
            if (isEmpty)
            {
                return (string.Empty);
            }

            if (this.inner is IListFilterItem)
            {
                return ((IListFilterItem)this.inner).ObjectValue;
            }
            else
            {
                return null;
            }
        }
        set
        {
            // A null value, or one whose text is empty, marks the wrapper empty, except for color
            // and icon items, which never become empty this way. For example, setting "" on any
            // other item makes Filter return null and ObjectValue return an empty string.
            isEmpty = (!(this.inner is ColorFilterItem) && !(this.inner is IconFilterItem)) && (value == null || string.IsNullOrEmpty(value.ToString()));

            if (this.inner is IListFilterItem)
            {
                ((IListFilterItem)this.inner).ObjectValue = value;
            }

        }
    }

    public bool IsObjectValueEditable
    {
        get
        {
            return (this.inner is IListFilterItem) && ((IListFilterItem)this.inner).IsObjectValueEditable;
        }
    }
    #endregion
}
