/*
 * Filters a column by one conditional-formatting icon. The icon is kept in _iconSetIndex while
 * IsUseSpreadCommonData is false. Once that is true, the icon is read from and written to the
 * shared IconFilter held in spreadFilter instead. AttachSheetView builds an IconFilterAdapter from
 * the locally stored icon. The item supports binary serialization with a save version and fallback
 * keys, and XML serialization nested in an IconFilter element.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml;


    /// <summary>
    /// Provides data for a single icon in a AppearanceFilter.
    /// </summary>
    [Serializable]
    public class IconFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
    {

        /// <summary>
        /// GetObjectData writes this under IconFilterItem_saveVersion. The reading constructor
        /// loads displayAtTop and icon only when the stored version is 1 or more.
        /// </summary>
        private const int SAVE_VERSION = 1; // constant for the current version number

        /// <summary>
        /// This field is retained to support deserializing old versions of the
        /// control that had this type.  This field is no longer serialized.
        /// </summary>
        private ConditionalFormattingIcon _icon;

        /// <summary>
        /// This field is retained to support deserializing old versions of the
        /// control that had this type.  This field is no longer serialized.
        /// </summary>
        private ConditionalFormattingIconSetIndex _iconSetIndex;

        /// <summary>
        /// This field is retained to support deserializing old versions of the
        /// control that had this type.  This field is no longer serialized.
        /// </summary>
        private bool _displayAtTop;


        /// <summary>
        /// Copies the display flag and the icon. The icon is read through IconSetIndex, so a source
        /// working on shared data hands over its current shared icon. Outside shared mode, the copy
        /// references the same index object.
        /// </summary>
        internal IconFilterItem(IconFilterItem source)
        {
            this._displayAtTop = source._displayAtTop;
            this._iconSetIndex = source.IconSetIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconFilterItem"/> class
        /// that is the deserialized form of the specified <see cref="System.Runtime.Serialization.SerializationInfo"/> and
        /// <see cref="System.Runtime.Serialization.StreamingContext"/>.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this deserialization.</param>
        /// <overloads>
        /// <summary>
        /// Overloaded. Initializes a new instance of the <see cref="IconFilterItem"/> class that is the
        /// deserialized form of the specified <see cref="System.Runtime.Serialization.SerializationInfo"/> and
        /// <see cref="System.Runtime.Serialization.StreamingContext"/>.
        /// </summary>
        /// </overloads>
        protected IconFilterItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Reads the versioned keys first. A missing key raises SerializationException, which
            // falls through to the key layouts that have no save version.
            try
            {
                int version = info.GetInt32("IconFilterItem_saveVersion");

                if (version >= 1)
                {
                    this._displayAtTop = info.GetBoolean("displayAtTop");
                    this._iconSetIndex = (ConditionalFormattingIconSetIndex)info.GetValue("icon", typeof(ConditionalFormattingIconSetIndex));
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // When the stored object is exactly an IconFilterItem, the flag sits under "b" and
                // the icon under "a". For any other type, the type-qualified names are tried,
                // first the full namespace form, then the short form. In every layout the icon is
                // stored as a plain ConditionalFormattingIcon and is wrapped into a
                // ConditionalFormattingIconSetIndex.
                if (info.ObjectType == typeof(IconFilterItem))
                {
                    this._displayAtTop = info.GetBoolean("b");
                    this._iconSetIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("a", typeof(ConditionalFormattingIcon)));
                }
                else
                {
                    try
                    {
                        this._displayAtTop = info.GetBoolean("FarPoint.Win.Spread.IconFilterItem+b");
                        this._iconSetIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("FarPoint.Win.Spread.IconFilterItem+a", typeof(ConditionalFormattingIcon)));
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        this._displayAtTop = info.GetBoolean("IconFilterItem+b");
                        this._iconSetIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)info.GetValue("IconFilterItem+a", typeof(ConditionalFormattingIcon)));
                    }
                }
            }
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/GetObjectData/*'/>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The icon is taken through IconSetIndex rather than _iconSetIndex, so in shared mode
            // the current shared icon is saved.
            base.GetObjectData(info, context);
            info.AddValue("IconFilterItem_saveVersion", SAVE_VERSION);
            info.AddValue("displayAtTop", this._displayAtTop);
            info.AddValue("icon", this.IconSetIndex);
        }


        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/IconSetIndex/*'/>
        public ConditionalFormattingIconSetIndex IconSetIndex
        {
            // In shared mode, each read builds a new ConditionalFormattingIconSetIndex from the
            // IconFilter's icon. Changing the returned object therefore leaves the filter
            // unchanged; assign it back to apply a change.
            get
            {
                if (!this.IsUseSpreadCommonData)
                    return this._iconSetIndex;
                return new ConditionalFormattingIconSetIndex(((GrapeCity.Spreadsheet.IconFilter)spreadFilter).Icon);
            }
            set
            {
                // Custom icons are rejected in both modes before anything is stored.
                if (value.IsCustomIcon)
                    throw new ArgumentOutOfRangeException("Cannot filter a custom icon");

                if (this.IsUseSpreadCommonData)
                    ((GrapeCity.Spreadsheet.IconFilter)spreadFilter).Icon = value.ToCfIcon();
                else
                    this._iconSetIndex = value;
            }
        }        

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/Icon/*'/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property has been deprecated.Use IconSetIndex to get icon information instead.")]
        public ConditionalFormattingIcon Icon
        {
            // Uses the same storage as IconSetIndex; both branches return the Icon of the current
            // index. The setter rejects Custom in the same way.
            get
            {
                if (this.IsUseSpreadCommonData)
                    return this.IconSetIndex.Icon;
                return this._iconSetIndex.Icon;
            }
            set
            {
                if (value == ConditionalFormattingIcon.Custom)
                    throw new ArgumentOutOfRangeException("Cannot filter a custom icon");
                if (IsUseSpreadCommonData)
                    ((GrapeCity.Spreadsheet.IconFilter)spreadFilter).Icon = new ConditionalFormattingIconSetIndex(value).ToCfIcon();
                else
                    this._iconSetIndex = new ConditionalFormattingIconSetIndex(value);
            }
        }

        /// <summary>
        /// Reads the local field directly rather than IconSetIndex; when it is null, the _icon
        /// field is converted instead. The adapter receives this item together with the icon in the
        /// form ToCfIcon produces.
        /// </summary>
        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView sheetview)
        {
            var iconSetIndex = _iconSetIndex;

            if (iconSetIndex == null)
            {
                iconSetIndex = new ConditionalFormattingIconSetIndex(_icon);
            }

            var commonIconFilterItem = new IconFilterAdapter(this, iconSetIndex.ToCfIcon());

            return commonIconFilterItem;
        }

        /// <summary>
        /// Returns true for every icon item, so the IconSetIndex paths that read spreadFilter apply
        /// whenever the base class uses this value.
        /// </summary>
        internal override bool ComputeUseSpreadCommonData()
        {
            return true;
        }

        /// <summary>
        /// The icon is read before spreadFilter is cleared, because in shared mode the getter reads
        /// it from that filter. It is then assigned back through the IconSetIndex setter.
        /// </summary>
        internal override void ResetItemState()
        {
            if (IsUseSpreadCommonData)
            {
                var iconSetIndex = IconSetIndex;

                spreadFilter = null;

                IconSetIndex = iconSetIndex;
            }
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/Equals/*'/>
        public override bool Equals(object obj)        
        {
            bool res = false;

            // Only an IconFilterItem or a type derived from it can be equal, since the test uses
            // is rather than an exact type match. The same reference is equal at once.
            if (!(obj is IconFilterItem))
                return res;

            IconFilterItem other = (IconFilterItem)obj;

            if (this == other)
                return true;

            // DisplayName comes from a fixed resource string, so in practice this compares the
            // current icons by value, read through IconSetIndex so shared filter data is used.
            return DisplayName.Equals(other.DisplayName, StringComparison.CurrentCultureIgnoreCase) && object.Equals(this.IconSetIndex, other.IconSetIndex);
        }
        
        /// <seealso cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/ctorIconFilterItem/*'/>
        internal IconFilterItem()
        {
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/ctorIconFilterItem/*'/>
        public IconFilterItem(ConditionalFormattingIconSetIndex icon)
        {
            // Goes through the IconSetIndex setter, so a custom icon throws
            // ArgumentOutOfRangeException here.
            this.IconSetIndex = icon;
        }

        [Obsolete("This constructor has been deprecated.Use IconFilterItem(ConditionalFormattingIconSetIndex icon) to initialize instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IconFilterItem(ConditionalFormattingIcon icon)
        {
            this.Icon = icon;
        }


        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/Deserialize/*'/>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Runs only when the base reader succeeded and the element is not empty. The loop
            // walks nodes until the IconFilter end tag and fills the fields directly, bypassing
            // the IconSetIndex setter. flag2 marks being inside IconFilter, flag3 inside
            // displayAtTopOfList and flag5 inside icon. flag4 ends the loop, and flag1 decides
            // whether to advance the reader.
            bool res = base.Deserialize(r);

            if (res && !r.IsEmptyElement)
            {
                bool flag1 = true;
                bool flag2 = false;
                bool flag3 = false;
                bool flag4 = false;
                bool flag5 = false;
                bool flag6 = false;

                do
                {
                    if (flag1)
                    {
                        if (!r.Read())
                            break;
                    }
                    else
                        flag1 = true;

                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:

                            if (r.Name.Equals("IconFilter"))
                                flag2 = true;
                            else if (r.Name.Equals("displayAtTopOfList"))
                                flag3 = true;
                            else if (r.Name.Equals("iconSetIndex"))
                            {
                                // The nested deserializer moves the reader itself, so flag1 is
                                // cleared and the current node is examined without another Read.
                                _iconSetIndex = (ConditionalFormattingIconSetIndex)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ConditionalFormattingIconSetIndex));
                                flag1 = false;
                            }
                            else if (r.Name.Equals("icon"))
                                flag5 = true;
                            break;

                        case XmlNodeType.Text:

                            // Lower-casing first lets XmlConvert.ToBoolean, which accepts only
                            // lower-case true and false or 1 and 0, also read "True".
                            if (flag3)
                                _displayAtTop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            else if (flag5)
                            {
                                // The icon element holds an enum name as text. Enum.Parse matches
                                // it case-sensitively and throws on an unknown name.
                                ConditionalFormattingIcon icon = (ConditionalFormattingIcon)Enum.Parse(typeof(ConditionalFormattingIcon), r.Value);
                                _iconSetIndex = new ConditionalFormattingIconSetIndex(icon);
                            }
                            break;

                        case XmlNodeType.EndElement:

                            if (flag2 && r.Name.Equals("IconFilter"))
                                flag4 = true;
                            else if (flag3 && r.Name.Equals("displayAtTopOfList"))
                                flag3 = false;
                            else if (flag6 && r.Name.Equals("iconSetIndex"))
                                flag6 = false;
                            else if (flag5 && r.Name.Equals("icon"))
                                flag5 = false;
                            break;

                    }
                } while (!flag4);
            }

            return res;
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/Serialize/*'/>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Writes IconFilter holding displayAtTopOfList and iconSetIndex; the icon element that
            // Deserialize also accepts is never written. The icon comes through IconSetIndex, so
            // shared mode saves the shared icon.
            bool res = base.Serialize(w);
            
            if (res)
            {
                w.WriteStartElement("IconFilter");
                
                w.WriteElementString("displayAtTopOfList", XmlConvert.ToString(_displayAtTop));
                
                Serializer.SerializeObject(this.IconSetIndex, "iconSetIndex", w);
                
                w.WriteEndElement();                
            }
            
            return res;
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/DisplayName/*'/>
        public override string DisplayName
        {
            // Every instance returns the same resource string, so DisplayName never tells two icon
            // items apart. As a result, FilterItemCollection.Add rejects a second IconFilterItem.
            get { return ResourceStrings3.GetString("DisplayName.IconFilter"); }
        }


        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/DisplayAtTopOfList/*'/>
        public override bool DisplayAtTopOfList
        {
            // Kept only in the local field in both modes; the shared filter does not carry it.
            get { return this._displayAtTop; }
            set { this._displayAtTop = value; }            
        }

        /// <summary>
        /// Filters the items.
        /// </summary>
        /// <param name="columnIndex">An integer specifying the column number.</param>
        /// <returns>An array of integers</returns>
        public override int[] Filter(int columnIndex)
        {
            // Passes -1 for both extra arguments through IIntegerFilterB, then false through
            // IIntegerFilterA, which returns null for any column.
            return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntegerFilterB.Filter(int a, int b, int c)
        {
            return ((IIntegerFilterA)this).Filter(a, b, c, false);
        }

        int[] IIntegerFilterA.Filter(int a, int b, int c, bool d)
        {
            return null;
        }

        /// <summary>
        /// Determines whether the combo box lists should show in the drop-down list.
        /// </summary>
        /// <param name="columnIndex">An integer specifying the column number.</param>
        /// <param name="filteredInRowList">An integer array containing values of filtered in rows.</param>
        /// <returns>True/False</returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return true;
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>A string specifying the type of filter.</value>
        public string Label
        {
            get { return ResourceStrings3.GetString("IconFilter.Label"); }
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/IFilterItemobjectValue/*'/>
        public object ObjectValue
        {
            get 
            {
                // No icon gives an empty string instead of an image; any other icon yields the
                // image IconSetCache returns for it.
                if (this.IconSetIndex.IsNoIcon)
                    return string.Empty;
                return IconSetCache.GetIconImage(this.IconSetIndex.Icon);
            }
            set
            {
                // A null value selects NoIcon, and a ConditionalFormattingIconSetIndex is cloned
                // before being stored. For any other type the as-cast gives null, Clone throws and
                // the catch swallows the exception, so the value is ignored. A custom icon
                // rejected by the setter is ignored the same way.
                if (value == null)
                {
                    IconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
                    return;
                }

                try
                {
                    ConditionalFormattingIconSetIndex icon = value as ConditionalFormattingIconSetIndex;

                    if (value != null)
                    {
                        IconSetIndex = (ConditionalFormattingIconSetIndex)icon.Clone();
                    }
                }
                catch
                {
                    ;
                }
            }
        }

        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/IFilterItemisObjectValueEditable/*'/>
        public bool IsObjectValueEditable
        {
            get { return false; }
        }


        /// <include file='CodeDoc/IconFilterItem.xml' path='IconFilterItem/ICloneableClone/*'/>
        public object Clone()
        {
            // Only the icon is copied, as a cloned index so the two items share no index object.
            // It goes through the public constructor, which rejects custom icons.
            return new IconFilterItem((ConditionalFormattingIconSetIndex)this.IconSetIndex.Clone());
        }

        /// <summary>
        /// Returns true for every icon item, marking it as a custom filter.
        /// </summary>
        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}
