using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Spreadsheet;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a type of <see cref="FilterItemCollection"/>.
    /// <example>
    /// <para>The following code shows you how to use IconFilter.</para>
    /// <code lang="CS">
    /// <para>SetActiveCell(1, 2);</para>
    /// <para>IconFilterItem iconFilterItem = new IconFilterItem(ConditionalFormattingIcon.Icon3RedArrowDown);</para>
    /// <para>ralraNo1_Sheet1.FilterItems.AddValueFilterItem(iconFilterItem);</para>
    /// </code>
    /// <code lang="VB">
    /// <para>SetActiveCell(1, 2)</para>
    /// <para>Dim iconFilterItem As IconFilterItem = New IconFilterItem(ConditionalFormattingIcon.Icon3RedArrowDown)</para>
    /// <para>RalraNo1_Sheet1.FilterItems.AddValueFilterItem(iconFilterItem)</para>
    /// </code>
    /// </example>
    /// </summary>
    [Serializable()]
    public class IconFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
    {
        #region Variables

        private const int IconFilterVersion = 1;

        /// <summary>
        /// Read only by CreateCommonFilter as a fallback when no icon index is set.
        /// </summary>
        private ConditionalFormattingIcon m_icon;
        private ConditionalFormattingIconSetIndex m_iconIndex;

        private bool _displayAtTop = false;

        #endregion

        /// <summary>
        /// Copies the icon index by reference, and reads it through IconSetIndex so an
        /// engine-backed source gives its current icon.
        /// </summary>
        internal IconFilterItem(IconFilterItem item)
        {
            this._displayAtTop = item._displayAtTop;
            this.m_iconIndex = item.IconSetIndex;
        }
        #region Serialize

        /// <summary>
        /// Deserializes an instance of the <see cref="IconFilterItem"/> class from the specified <see cref="System.Runtime.Serialization.SerializationInfo"/>.
        /// </summary>
        /// <param name="info">The source object.</param>
        /// <param name="context">The destination Context.</param>
        protected IconFilterItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Without the versioned keys, GetInt32 throws and reading falls back to the legacy
            // short or type-prefixed keys.
            try
            {
                int _saveVersion = info.GetInt32("IconFilterItem_saveVersion");
                if (_saveVersion >= IconFilterItem.IconFilterVersion)
                {
                    this._displayAtTop = info.GetBoolean("displayAtTop");
                    this.m_iconIndex = (ConditionalFormattingIconSetIndex)info.GetValue("icon", typeof(ConditionalFormattingIconSetIndex));
                }
            }
            catch (SerializationException e)
            {
                #region Deserialize from legacy version
#pragma warning disable 168
                if (info.ObjectType == typeof(IconFilterItem))
                {
                    this._displayAtTop = info.GetBoolean("b");
                    // Legacy data stored a plain icon enum, which is wrapped here as an icon set
                    // index.
                    this.m_iconIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("a", typeof(ConditionalFormattingIcon)));
                }
                else
                {
                    try
                    {
                        this._displayAtTop = info.GetBoolean("FarPoint.Win.Spread.IconFilterItem+b");
                        this.m_iconIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("FarPoint.Win.Spread.IconFilterItem+a", typeof(ConditionalFormattingIcon)));
                    }
                    catch (SerializationException ex)
                    {
                        this._displayAtTop = info.GetBoolean("IconFilterItem+b");
                        this.m_iconIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("IconFilterItem+a", typeof(ConditionalFormattingIcon)));
                    }
                }
#pragma warning restore 168
                #endregion
            }
        }
        /// <summary>
        /// Provides an implementation of the <see cref="System.Runtime.Serialization.ISerializable"/> inteface.
        /// </summary>
        /// <param name="info">The destination object.</param>
        /// <param name="context">The destination Context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("IconFilterItem_saveVersion", IconFilterItem.IconFilterVersion);
            info.AddValue("displayAtTop", this._displayAtTop); 
            // Stored under the key "icon", although the value is the whole set index.
            info.AddValue("icon", this.IconSetIndex);
        }

        #endregion

        #region Properties

        public ConditionalFormattingIconSetIndex IconSetIndex 
        {
            get
            {
                if (IsUseSpreadCommonData)
                {
                    // An engine-backed item builds a new index from the engine icon on every read,
                    // so the object returned differs on each call.
                    return new ConditionalFormattingIconSetIndex(((IconFilter)CommonFilter).Icon);
                }
                return m_iconIndex;
            }
            set 
            {
                // Custom icons are refused before any store, so neither the engine nor the local
                // field ever holds one.
                if (value.IsCustomIcon)
                {
                    throw new ArgumentOutOfRangeException("Cannot filter a custom icon");
                }
                if (IsUseSpreadCommonData)
                {
                    ((IconFilter)CommonFilter).Icon = value.ToCfIcon();
                }
                else
                    m_iconIndex = value;   
            }
        }

        [Obsolete("This property has been deprecated.Use IconSetIndex to get icon information instead.")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ConditionalFormattingIcon Icon
        {
            get
            {
                if (IsUseSpreadCommonData)
                {
                    return IconSetIndex.Icon;
                }
                return m_iconIndex.Icon;
            }
            set 
            {
                if (value == ConditionalFormattingIcon.Custom)
                {
                    throw new ArgumentOutOfRangeException("Cannot filter a custom icon");
                }
                if (IsUseSpreadCommonData)
                {
                    ((IconFilter)CommonFilter).Icon = new ConditionalFormattingIconSetIndex(value).ToCfIcon();
                }
                else
                    m_iconIndex = new ConditionalFormattingIconSetIndex(value);
            }
        }

        #endregion

        internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
        {
            // An unset index falls back to the legacy icon field.
            ConditionalFormattingIconSetIndex iconIndex = m_iconIndex;
            if (iconIndex == null)
                iconIndex = new ConditionalFormattingIconSetIndex(m_icon);
            IconItemFilter spreadCommonIconFilter = new IconItemFilter(this, iconIndex.ToCfIcon());
            return spreadCommonIconFilter;
        }

        internal override bool HasCommonData()
        {
            return true;
        }

        internal override void OnReset()
        {
            if (IsUseSpreadCommonData)
            {
                // Read before CommonFilter is cleared, then written back so the icon lands in the
                // local field.
                ConditionalFormattingIconSetIndex conditionalFormatingIconIndex = this.IconSetIndex;
                this.CommonFilter = null;
                this.IconSetIndex = conditionalFormatingIconIndex;
            }
        }

        #region Overrides
        public override bool Equals(object obj)
        {

            bool returnValue = false;
            if (!(obj is IconFilterItem))
                return returnValue;
            IconFilterItem item = (IconFilterItem)obj;
            if (object.ReferenceEquals(this, item))
                return true;
            // Compares the local index fields with ==, not through IconSetIndex, so engine-backed
            // items are compared on their stored fields only.
            return this.DisplayName.Equals(item.DisplayName, StringComparison.CurrentCultureIgnoreCase) && this.m_iconIndex == item.m_iconIndex;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        internal IconFilterItem()
        {
        }
        public IconFilterItem(ConditionalFormattingIconSetIndex icon)
        {
            this.IconSetIndex = icon;
        }

        [Obsolete("This constructor has been deprecated.Use IconFilterItem(ConditionalFormattingIconSetIndex icon) to initialize instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IconFilterItem(ConditionalFormattingIcon icon)
        {
            this.Icon = icon;
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool returnValue = base.Deserialize(r);
            if (returnValue)
            {
                if (!r.IsEmptyElement)
                {
                    // newRead is cleared after iconSetIndex, because the object deserializer
                    // leaves the reader positioned on the next node, which must be handled without
                    // another Read.
                    bool newRead = true;
                    bool multiValuesElement = false;
                    bool displayAtTopOfListElement = false;
                    bool iconSetIndexElement = false;
                    bool endMultiValue = false;
                    bool iconElement = false;
                    bool iconSetIndexEndElement = false;
                    do
                    {
                        if (newRead)
                        {
                            if (!r.Read()) break;
                        }
                        else
                            newRead = true;
                        switch (r.NodeType)
                        {
                            case System.Xml.XmlNodeType.Element:
                                if (r.Name.Equals("IconFilter"))
                                    multiValuesElement = true;
                                else if (r.Name.Equals("displayAtTopOfList"))
                                    displayAtTopOfListElement = true;
                                else if (r.Name.Equals("iconSetIndex"))
                                {
                                    m_iconIndex = (ConditionalFormattingIconSetIndex)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ConditionalFormattingIconSetIndex));
                                    newRead = false;
                                }
                                else if (r.Name.Equals("icon"))
                                    iconElement = true;
                                break;
                            case System.Xml.XmlNodeType.Text:
                                if (displayAtTopOfListElement)
                                    this._displayAtTop = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                else if (iconElement)
                                {
                                    // Older XML stores a plain icon name under icon. Enum.Parse
                                    // throws on unknown names.
                                    ConditionalFormattingIcon _icon = (ConditionalFormattingIcon)Enum.Parse(typeof(ConditionalFormattingIcon), r.Value);
                                    m_iconIndex = new ConditionalFormattingIconSetIndex(_icon);
                                }
                                break;
                            case System.Xml.XmlNodeType.EndElement:
                                if (multiValuesElement && r.Name.Equals("IconFilter"))
                                    endMultiValue = true;
                                else if (displayAtTopOfListElement && r.Name.Equals("displayAtTopOfList"))
                                    displayAtTopOfListElement = false;
                                else if (iconSetIndexEndElement && r.Name.Equals("iconSetIndex"))
                                    iconSetIndexEndElement = false;
                                else if (iconElement && r.Name.Equals("icon"))
                                    iconElement = false;
                                break;
                        }
                    }
                    while (!endMultiValue);
                }
            }
            return returnValue;
        }

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            bool returnValue = base.Serialize(w);
            if (returnValue)
            {
                w.WriteStartElement("IconFilter");
                // XmlConvert writes lowercase true and false, matching the lower-cased parse on
                // reading.
                w.WriteElementString("displayAtTopOfList", System.Xml.XmlConvert.ToString(this._displayAtTop));
                Serializer.SerializeObject(this.IconSetIndex, "iconSetIndex", w);
                w.WriteEndElement();
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the name that is display in the FilterName drop menu
        /// </summary>
        public override string DisplayName
        {
            get { return LocalizedStrings.GetString("DisplayName.IconFilter"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the filter item will be displayed at the top of the filter name list in drop menu.
        /// </summary>
        public override bool DisplayAtTopOfList
        {
            get { return _displayAtTop; }
            set { _displayAtTop = value; }
        }

        #region IFilterItem Methods

        /// <summary>
        /// Filter appropriate rows  in the column specified by name.
        /// </summary>
        /// <param name="columnIndex">Index of column to display filter UI for.</param>
        /// <returns>An array of the row indexes of the filter result.</returns>
        public override int[] Filter(int columnIndex)
        {
            return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntFilter3.Filter(int columnIndex, int filterStartRow, int filterEndRow)
        {
            return ((IIntFilter4)this).Filter(columnIndex, filterStartRow, filterEndRow, false);
        }

        int[] IIntFilter4.Filter(int columnIndex, int filterStartRow, int filterEndRow, bool includeSubExpression)
        {
            return null;
        }

        /// <summary>
        /// Test whether the this filter item should be displayed in the filter drop down window.
        /// </summary>
        /// <param name="columnIndex">The index of the column which is displayed filter drop down window.</param>
        /// <param name="filteredInRowList">The filtered in rows . Null is indicating no filter in other columns.</param>
        /// <returns>True if the filter item should be displayed in the filter drop down window; otherwise false.</returns>
        /// <remarks>For performance reason, please only the first filteredInRowList argument to calculate the performance
        /// if it is not null. If it is null, it means other columns has no filter expression so the current column can filter
        /// using its own filter criteria.</remarks>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return true;
        }

        #endregion


        #region IFilterItemUI Implement

        /// <summary>
        /// Gets label of  current type of filter, for example : FilterItemName""Icon Name + Label ""(Order by Color);If UISummaryShowFilterVale is false,only display FilterItemName--The name of the filter.
        /// </summary>
        public string Label
        {
            get { return LocalizedStrings.GetString("IconFilter.Label"); }
        }

        /// <summary>
        /// Gets or sets object value to serialize filter value for xml file.
        /// </summary>
        public object ObjectValue
        {
            get
            {
                // No icon gives an empty string. Otherwise the result is the icon image from the
                // catalog.
                if(IconSetIndex.IsNoIcon)
                    return string.Empty;
                return IconCatalog.GetIcon(IconSetIndex.Icon);
            }
            set
            {
                // Null clears the filter to the no-icon index.
                if (value == null)
                {
                    IconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
                    return;
                }
                // Any failure during assignment, including a custom icon being refused, is
                // swallowed and leaves the icon unchanged.
                try
                {
                    ConditionalFormattingIconSetIndex a = value as ConditionalFormattingIconSetIndex;
                    if (value != null)
                        IconSetIndex = (ConditionalFormattingIconSetIndex)a.Clone();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The get value indicated whether the object value  of IFilterItemUI is editable
        /// </summary>
        public bool IsObjectValueEditable
        {
            get { return false; }
        }
        #endregion


        #region ICloneable Implement

        /// <summary>
        /// Clones the icon index but not the display-at-top flag.
        /// </summary>
        public object Clone()
        {
            return new IconFilterItem((ConditionalFormattingIconSetIndex)this.IconSetIndex.Clone());
        }
        #endregion


        internal override bool IsSpecialItem()
        {
            return true;
        }
    }
}
