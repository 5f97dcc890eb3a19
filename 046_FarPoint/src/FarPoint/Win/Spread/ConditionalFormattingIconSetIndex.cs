/*
 * Identifies one conditional formatting icon in one of three ways: as a position inside a
 * predefined icon set, as a custom icon given by a number or a name, or as no icon at all. All
 * three are held in the style, index and name fields. Indexes count from the opposite end of the
 * arrays that IconSetCache builds, so the Icon property and GetPredefinedIconSet reverse positions
 * with count - index - 1. Constructors normalise input from icons, model CfIcon values and names,
 * and ToCfIcon converts back. Equality, hashing, XML attribute serialization, cloning and the
 * designer type converter all work on the same three fields.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The no-icon state is Custom style, index -1 and a null name. Custom icons keep the Custom
    /// style together with an index of 0 or more or a non-null name.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(ConditionalFormattingIconSetIndex.IconSetIndexTypeConverter))]
    public class ConditionalFormattingIconSetIndex : IEquatable<ConditionalFormattingIconSetIndex>, ICanSerializeXml, ISerializeSupport, ICloneable
    {
        #region Static Methods and Properties

       
        /// <summary>
        /// Builds a fresh instance for each icon of a predefined style, ordered like
        /// IconSetCache.GetIconsOfSet. For a three-icon style the loop gives indexes 2, 1, 0, and
        /// index 2 maps back through Icon to the first cached icon. Custom returns an empty array
        /// before GetIconCount is called, because its -1 result would otherwise be used as an array
        /// length.
        /// </summary>
        public static ConditionalFormattingIconSetIndex[] GetPredefinedIconSet(ConditionalFormattingIconSetStyle style)
        {
            if (style == ConditionalFormattingIconSetStyle.Custom)
            {
                return new ConditionalFormattingIconSetIndex[0];
            }
            ConditionalFormattingIconSetIndex[] result = new ConditionalFormattingIconSetIndex[IconSetCache.GetIconCount(style)];
            for (int i = 0, count = result.Length; i < count; i++)
            {
                result[i] = new ConditionalFormattingIconSetIndex(style, count - i - 1);
            }
            return result;
        }
        #endregion

        #region Constructors
        // XML deserialization requries the default constructor is presented
        ConditionalFormattingIconSetIndex()
        {
            // Same field values as the shared NoIcon instance; the XML reader then overwrites them
            // from whatever attributes are present.
            _iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
            _index = -1;
            _name = null;
        }

        public ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle iconSetStyle, int index)
        {
            // Only predefined styles are range checked, so a Custom style accepts any index. This
            // lets numbered custom icons and the designer's (style, index) constructor call pass
            // through.
            if (iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
            {
                if (index < 0 || index >= IconSetCache.GetIconCount(iconSetStyle))
                {
                    throw new ArgumentOutOfRangeException("index");
                }
            }
            _iconSetStyle = iconSetStyle;
            this._index = index;
            _name = null;
        }


        /// <summary>
        /// Used by Clone; the name string is shared, and since strings are immutable that is enough
        /// to keep the clone independent.
        /// </summary>
        ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetIndex other)
        {
            this._iconSetStyle = other._iconSetStyle;
            this._index = other._index;
            this._name = other._name;
        }

        public ConditionalFormattingIconSetIndex(string customIconName)
        {
            // A null name is rejected because with index -1 it would produce the no-icon state
            // instead of a named custom icon.
            if (customIconName == null)
            {
                throw new ArgumentNullException("customIconName");
            }
            _iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
            _index = -1;
            _name = customIconName;
        }


        public ConditionalFormattingIconSetIndex(ConditionalFormattingIcon icon)
        {

            // A predefined icon is located by IconSetCache, and an icon that belongs to several
            // sets gets the first set found. ConditionalFormattingIcon.Custom comes back as Custom
            // style with index 0, which counts as a custom icon, while None maps to the no-icon
            // state.
            if (icon != ConditionalFormattingIcon.None)
            {
                IconSetCache.GetIconSetPosition(icon, out _iconSetStyle, out _index);
            }
            else
            {
                _iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
                _index = -1;
            }
            _name = null;
        }


        internal ConditionalFormattingIconSetIndex(GrapeCity.Spreadsheet.CfIcon iconSetIndex)
        {
            // The model's NoIcons value maps to the no-icon state. Otherwise the style is
            // converted, IconId is taken as the index without a range check, and the model's name
            // is copied.
            if (iconSetIndex.IconSet == GrapeCity.Spreadsheet.IconSetType.NoIcons)
            {
                this._iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
                this._index = -1;
                this._name = null;
            }
            else
            {
                this._iconSetStyle = CfValueConverter.ToIconSetStyle(iconSetIndex.IconSet);
                this._index = iconSetIndex.IconId;
                this._name = iconSetIndex.GetName();
            }
        }

        #endregion
        /// <summary>
        /// Reverses the CfIcon constructor. The name is attached only when present, so unnamed
        /// icons keep the plain model value.
        /// </summary>
        internal GrapeCity.Spreadsheet.CfIcon ToCfIcon()
        {
            if (this.IsNoIcon)
            {
                return GrapeCity.Spreadsheet.CfIcon.NoIcon;
            }

            GrapeCity.Spreadsheet.CfIcon modelObj = new GrapeCity.Spreadsheet.CfIcon(CfValueConverter.ToIconSetType(this._iconSetStyle), this._index);

            if(_name!= null)
            {
                modelObj = modelObj.WithName(_name);
            }

            return modelObj;
        }

        #region IEquatable<ConditionalFormattingIcon> Members

        /// <summary>
        /// Compares the same three fields as operator ==, with the name compared ordinally, so
        /// names differing only in case are unequal.
        /// </summary>
        public bool Equals(ConditionalFormattingIconSetIndex other)
        {
            return (object)other != null && this._iconSetStyle == other._iconSetStyle && _index == other._index && string.Equals(_name, other._name, StringComparison.Ordinal);
        }
        #endregion

        #region Properties and Public Methods
        /// <summary>
        /// True only for the exact default state; a predefined style never counts as no icon,
        /// whatever its index.
        /// </summary>
        public bool IsNoIcon
        {
            get
            {
                return _iconSetStyle == ConditionalFormattingIconSetStyle.Custom && _index == -1 && _name == null;
            }
        }
        /// <summary>
        /// Custom style with either a non-negative index or a name. GetCustomIconEventArgs relies
        /// on this to decide whether legacy image info can be built.
        /// </summary>
        public bool IsCustomIcon
        {
            get
            {
                return _iconSetStyle == ConditionalFormattingIconSetStyle.Custom && (_index > -1 || _name != null);
            }
        }
        /// <summary>
        /// Any other type, or null, is unequal; matching types go through operator ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ConditionalFormattingIconSetIndex)
            {
                return this == (ConditionalFormattingIconSetIndex)obj;
            }
            return false;
        }
        public static bool operator ==(ConditionalFormattingIconSetIndex iconSetIndex1, ConditionalFormattingIconSetIndex iconSetIndex2)
        {
            // Reference equality first covers the same instance and two nulls, so the branches
            // below deal only with the case where at most one side is null.
            if ((object)iconSetIndex1 == (object)iconSetIndex2)
            {
                return true;
            }
            if ((object)iconSetIndex1 != null)
            {
                if ((object)iconSetIndex2 == null)
                {
                    return false;
                }

                return iconSetIndex1._iconSetStyle == iconSetIndex2._iconSetStyle && iconSetIndex1._index == iconSetIndex2._index && string.Equals(iconSetIndex1._name, iconSetIndex2._name, StringComparison.Ordinal);
            }
            else
            {
                if ((object)iconSetIndex2 == null)
                {
                    return true;
                }
                return false;
            }
        }
        public static bool operator !=(ConditionalFormattingIconSetIndex iconSetIndex1, ConditionalFormattingIconSetIndex iconSetIndex2)
        {
            return !(iconSetIndex1 == iconSetIndex2);

        }

        public ConditionalFormattingIconSetStyle IconSetStyle
        {
            get
            {
                return this._iconSetStyle;
            }
        } 

        /// <summary>
        /// Position in the set, counted from the end of the cached icon array. It is -1 after the
        /// name and no-icon constructors.
        /// </summary>
        public int Index
        {
            get { return this._index; }
        }

        public string Name
        {
            get { return this._name; }
        }
        public ConditionalFormattingIcon Icon
        {
            get
            {
                // For FourRatings with index 3 the lookup is 4 - 3 - 1 = 0, the four-bar signal
                // meter, and index 0 gives position 3, the one-bar meter.
                if (_iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
                {
                    return IconSetCache.GetIconsOfSet(_iconSetStyle)[IconSetCache.GetIconCount(_iconSetStyle) - _index - 1];
                }
                else
                {
                    // For Custom style this only reports whether a custom icon is set; the actual
                    // image is not held in the cache.
                    if (this._index != -1 || this._name != null)
                    {
                        return ConditionalFormattingIcon.Custom;
                    }
                    return ConditionalFormattingIcon.None;
                }
            }
        }

        bool ICanSerializeXml.CanSerializeXml { get { return true; } }

        /// <summary>
        /// Writes attributes only. The style is written by its enum name and the index in invariant
        /// culture, so XmlConvert parses it back regardless of locale. Name is omitted when null,
        /// so reading it back restores null.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            writer.WriteAttributeString("IconSetStyle", _iconSetStyle.ToString());
            writer.WriteAttributeString("Index", _index.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (_name != null)
            {
                writer.WriteAttributeString("Name", _name);
            }
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // A missing style or index attribute keeps the current field value, which is the
            // no-icon default for an instance made by the default constructor. Enum.Parse throws
            // for an unknown style name and XmlConvert throws for a non-numeric index.
            if (reader.MoveToAttribute("IconSetStyle"))
            {
                _iconSetStyle = (ConditionalFormattingIconSetStyle)Enum.Parse(typeof(ConditionalFormattingIconSetStyle), reader.Value);
            }
            if (reader.MoveToAttribute("Index"))
            {
                _index = XmlConvert.ToInt32(reader.Value);
            }
            if (reader.MoveToAttribute("Name"))
            {
                _name = reader.Value;
            }
            else
            {
                _name = null;
            }
            return true;
        }

        /// <summary>
        /// The copy has the same three fields, so it compares equal to the original and has the
        /// same hash code.
        /// </summary>
        public object Clone()
        {
            return new ConditionalFormattingIconSetIndex(this);
        }
        #endregion

        public override int GetHashCode()
        {
            // XOR of the same fields that Equals compares, so equal instances hash alike; a null
            // name adds nothing.
            int result = IconSetStyle.GetHashCode() ^ Index.GetHashCode();
            if (Name != null)
            {
                result ^= Name.GetHashCode();
            }
            return result;
        }

        #region Fields
        private ConditionalFormattingIconSetStyle _iconSetStyle;
        private int _index;
        private string _name;

        /// <summary>
        /// Shared no-icon value with the same fields the default constructor sets, so IsNoIcon is
        /// true for it.
        /// </summary>
        public static ConditionalFormattingIconSetIndex NoIcon = new ConditionalFormattingIconSetIndex()
        {
            _iconSetStyle = ConditionalFormattingIconSetStyle.Custom,
            _index = -1
        };

        /// <summary>
        /// Produces an InstanceDescriptor that names a public constructor and its arguments, so the
        /// designer can recreate an equal value in code.
        /// </summary>
        private class IconSetIndexTypeConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    ConditionalFormattingIconSetIndex icon = (ConditionalFormattingIconSetIndex)value;
                    Type[] constructorType = null;
                    object[] parameters = null;

                    // Custom with index -1 and no name is rebuilt through the icon constructor
                    // with None, and with a name through the string constructor. Every other state
                    // uses (style, index), whose range check is skipped for Custom.
                    if (icon._iconSetStyle == ConditionalFormattingIconSetStyle.Custom && icon._index == -1)
                    {
                        if (icon._name == null)
                        {
                            constructorType = new Type[] { typeof(ConditionalFormattingIcon) };
                            parameters = new object[] { ConditionalFormattingIcon.None };
                        }
                        else
                        {
                            constructorType = new Type[] { typeof(string) };
                            parameters = new object[] { icon._name };
                        }
                    }
                    else
                    {
                        constructorType = new Type[] { typeof(ConditionalFormattingIconSetStyle), typeof(int) };
                        parameters = new object[] { icon._iconSetStyle, icon._index };
                    }
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(ConditionalFormattingIconSetIndex).GetConstructor(constructorType), parameters);
                }
                else
                {
                    // Other destination types are handled by the base converter.
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
        }
        #endregion
    }
}
