using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a threshold value of an icon set condition.
    /// </summary>
    [Serializable, TypeConverter(typeof(IconValueConverter))]
    public class ConditionalFormattingIconValue : ConditionalFormattingValue
    {
        /// <summary>
        /// Kept only for the obsolete CustomIconInfo property; IconSetIndex holds the icon that is
        /// compared, written and copied, so this field is not part of equality.
        /// </summary>
        private CustomImageInfo customIconInfo;
        private bool isGreaterOrEquals;
        private const int SaveVersion = 2;
        private ConditionalFormattingIconSetIndex iconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
        /// <summary>
        /// The parameterless form starts as greater-or-equal so that XML reading, which writes the
        /// attribute only when it is false, gets the right default when the attribute is absent.
        /// </summary>
        internal ConditionalFormattingIconValue()
        {
            this.isGreaterOrEquals = true;
        }
        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class with the value, the value type, and a value that specifies if the value is greater than or equal to rule.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="isGreaterOrEquals">true if the value is greater than or equal to rule; otherwise, false.</param>
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals)
            : this(value, type, isGreaterOrEquals, ConditionalFormattingIconSetIndex.NoIcon)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class with the value, the value type, and a value that specifies if the value is greater than or equal to rule.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="isGreaterOrEquals">true if the value is greater than or equal to rule; otherwise, false.</param>
        /// <param name="icon">The icon.</param>
        [Obsolete("This constructor has been deprecated.Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, ConditionalFormattingIcon icon) : this(value, type, isGreaterOrEquals, new ConditionalFormattingIconSetIndex(icon)) { }


        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class with the value, the value type, and a value that specifies if the value is greater than or equal to rule.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="isGreaterOrEquals">true if the value is greater than or equal to rule; otherwise, false.</param>
        /// <param name="iconSetIndex">The icon set index.</param>
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, ConditionalFormattingIconSetIndex iconSetIndex)
            : base(value, type)
        {
            this.iconSetIndex = iconSetIndex;
            this.isGreaterOrEquals = isGreaterOrEquals;
        }
        internal ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, ConditionalFormattingIconSetIndex iconSetIndex, bool validate)
            : base(value, type, validate)
        {
            this.iconSetIndex = iconSetIndex;
            this.isGreaterOrEquals = isGreaterOrEquals;
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class with the value, the value type, and a value that specifies if the value is greater than or equal to rule.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="isGreaterOrEquals">true if the value is greater than or equal to rule; otherwise, false.</param>
        /// <param name="customInfo">The custom icon.</param>
        [Obsolete("This constructor has been deprecated.Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, CustomImageInfo customInfo) : this(value, type, isGreaterOrEquals, customInfo.Index > -1 ? new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, customInfo.Index) : new ConditionalFormattingIconSetIndex(customInfo.Name)) { this.customIconInfo = customInfo; }

        /// <summary>
        /// Determines whether the specified System.Object represents the same type and value as the current instance.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current instance.</param>
        /// <returns>true if obj represents the same type and value as the current instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equality covers the comparison flag, the icon set index and then the base value and
            // type; the custom icon info is not compared.
            ConditionalFormattingIconValue c = obj as ConditionalFormattingIconValue;
            if (c == null)
            {
                return false;
            }
            if (this.isGreaterOrEquals != c.isGreaterOrEquals)
            {
                return false;
            }
            if (!this.iconSetIndex.Equals(c.iconSetIndex))
            {
                return false;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Gets the custom icon.
        /// </summary>
        [Obsolete("This property has been deprecated.Use IconSetIndex to get custom icon information instead.")]
        [DefaultValue(null), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public CustomImageInfo CustomIconInfo { get { return this.customIconInfo; } }

        internal override void ValidateTypedValue(object value, ConditionalFormattingValueType type)
        {
            // Icon thresholds accept only Formula, Number, Percent and Percentile; every other
            // value type, including the automatic minimum and maximum, throws before the base
            // check runs.
            if (type != ConditionalFormattingValueType.Formula && type != ConditionalFormattingValueType.Number && type != ConditionalFormattingValueType.Percent && type != ConditionalFormattingValueType.Percentile)
            {
                throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormattingIconValue.ValueType.Exception"));
            }
            base.ValidateTypedValue(value, type);
        }

        /// <summary>
        /// Gets a value that specifies if the value is greater than or equal to any rule.
        /// </summary>
        [DefaultValue(true)]
        public bool IsGreaterOrEquals { get { return this.isGreaterOrEquals; } internal set { this.isGreaterOrEquals = value; } }

        /// <summary>
        /// Gets or sets an icon index in the icon set.
        /// </summary>
        public ConditionalFormattingIconSetIndex IconSetIndex { get { return this.iconSetIndex; } internal set { this.iconSetIndex = value; } }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        [Obsolete("This property has been deprecated.Use IconSetIndex to get icon information instead.")]
        [DefaultValue(ConditionalFormattingIcon.None), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ConditionalFormattingIcon Icon { get { return this.iconSetIndex.Icon; } }

        internal override void WriteTypeAttribute(XmlTextWriter writer)
        {
            base.WriteTypeAttribute(writer);
            // Only false is written because true is the default; a reader that finds no attribute
            // keeps true from the constructor.
            if (!this.isGreaterOrEquals)
            {
                writer.WriteAttributeString("isGreaterOrEquals", bool.FalseString);
            }
        }

        internal override void WriteValue(System.Xml.XmlTextWriter writer)
        {
            base.WriteValue(writer);
            // The executing assembly is passed so the serializer can resolve the icon set index
            // type when it is read back.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject(this.iconSetIndex, "IconSetIndex", writer, assembly);
        }


        internal override void ReadTypeAttribute(System.Xml.XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "isGreaterOrEquals":
                    this.isGreaterOrEquals = bool.Parse(reader.Value);
                    break;

                case "builtIn":
                    // The older builtIn attribute holds the icon as an invariant-culture integer;
                    // a negative number leaves the current icon set index unchanged.
                    int builtIn = int.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                    if (builtIn >= 0)
                    {
                        this.iconSetIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)builtIn);
                        // A built-in icon replaces any custom icon, so stale custom info is
                        // cleared.
                        this.customIconInfo = null;
                    }
                    break;

                default:
                    base.ReadTypeAttribute(reader);
                    break;
            }
        }

        internal override void ReadValueElement(System.Xml.XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "IconSetIndex":
                    this.iconSetIndex = (ConditionalFormattingIconSetIndex)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingIconSetIndex));
                    // Custom info is rebuilt from the index so the obsolete property stays in
                    // step: a non-custom style clears it, a custom style with an index of zero or
                    // more uses the index, and an index of -1 with a name uses the name.
                    if (this.iconSetIndex.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
                    {
                        this.customIconInfo = null;
                    }
                    else if (this.iconSetIndex.Index > -1)
                    {
                        this.customIconInfo = new CustomImageInfo(this.iconSetIndex.Index);
                    }
                    else if (this.iconSetIndex.Index == -1 && this.iconSetIndex.Name != null)
                    {
                        this.customIconInfo = new CustomImageInfo(this.iconSetIndex.Name);
                    }
                    break;
                case "CustomIconInfo":
                    {
                        // The older CustomIconInfo element is turned into an equivalent icon set
                        // index, using the index when it is zero or more and the name otherwise.
                        this.customIconInfo = (CustomImageInfo)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(CustomImageInfo));
                        if (this.customIconInfo.Index > -1)
                        {
                            this.iconSetIndex = new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, this.customIconInfo.Index);
                        }
                        else
                        {
                            this.iconSetIndex = new ConditionalFormattingIconSetIndex(this.customIconInfo.Name);
                        }
                    }
                    break;

                default:
                    base.ReadValueElement(reader);
                    break;
            }
        }

        internal ConditionalFormattingIconValue CreateCopy()
        {
            // Validation is skipped because the value and type came from an instance that already
            // passed it; the custom icon info is not carried over.
            return new ConditionalFormattingIconValue(this.Value, this.Type, this.isGreaterOrEquals, this.iconSetIndex, false);
        }


        // Serialization
        protected ConditionalFormattingIconValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // Version 2 streams store named fields. Older streams lack the version entry, so
                // GetInt32 throws SerializationException and the catch block reads the older
                // layout.
                int saveVersion = info.GetInt32("ConditionalFormattingIconValue_saveVersion");
                if (saveVersion >= 2)
                {
                    this.isGreaterOrEquals = info.GetBoolean("isGreaterOrEquals");
                    this.iconSetIndex = (ConditionalFormattingIconSetIndex)info.GetValue("iconSetIndex", typeof(ConditionalFormattingIconSetIndex));
                }
            }
            catch (SerializationException)
            {
                ConditionalFormattingIcon iconsetstyle;
                // Older streams used short field names. When the stream was saved for this exact
                // type they are bare; for a derived type they carry a type-qualified prefix, tried
                // first with and then without the namespace.
                if (info.ObjectType == typeof(ConditionalFormattingIconValue))
                {
                    this.isGreaterOrEquals = info.GetBoolean("b");
                    iconsetstyle = (ConditionalFormattingIcon)info.GetValue("c", typeof(ConditionalFormattingIcon));
                    this.customIconInfo = (CustomImageInfo)info.GetValue("a", typeof(CustomImageInfo));
                }
                else
                {
                    try
                    {
                        this.isGreaterOrEquals = info.GetBoolean("FarPoint.Win.Spread.ConditionalFormattingIconValue+b");
                        iconsetstyle = (ConditionalFormattingIcon)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingIconValue+c", typeof(ConditionalFormattingIcon));
                        this.customIconInfo = (CustomImageInfo)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingIconValue+a", typeof(CustomImageInfo));
                    }
                    catch (SerializationException)
                    {
                        this.isGreaterOrEquals = info.GetBoolean("ConditionalFormattingIconValue+b");
                        iconsetstyle = (ConditionalFormattingIcon)info.GetValue("ConditionalFormattingIconValue+c", typeof(ConditionalFormattingIcon));
                        this.customIconInfo = (CustomImageInfo)info.GetValue("ConditionalFormattingIconValue+a", typeof(CustomImageInfo));
                    }
                }
                // Older streams kept the icon and custom info separately; they are merged into one
                // icon set index here the same way as in ReadValueElement.
                if (iconsetstyle != ConditionalFormattingIcon.Custom)
                {
                    this.iconSetIndex = new ConditionalFormattingIconSetIndex(iconsetstyle);
                    this.customIconInfo = null;
                }
                else if (this.customIconInfo.Index > -1)
                {
                    this.iconSetIndex = new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, this.customIconInfo.Index);
                }
                else
                {
                    this.iconSetIndex = new ConditionalFormattingIconSetIndex(this.customIconInfo.Name);
                }
            }
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The version is written so the deserializing constructor can tell this layout from
            // the older short-name layout.
            info.AddValue("ConditionalFormattingIconValue_saveVersion", SaveVersion);
            info.AddValue("isGreaterOrEquals", isGreaterOrEquals);
            info.AddValue("iconSetIndex", this.iconSetIndex);
        }

        private class IconValueConverter : global::InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ConditionalFormattingIconValue iconValue = (ConditionalFormattingIconValue)value;
                    Type[] types = null;
                    object[] arguments = null;
                    types = new Type[] { typeof(object), typeof(ConditionalFormattingValueType), typeof(bool), typeof(ConditionalFormattingIconSetIndex) };
                    arguments = new object[] { iconValue.Value, iconValue.Type, iconValue.isGreaterOrEquals, iconValue.iconSetIndex };
                    // The designer emits a call to the four-argument public constructor, so that
                    // signature must stay in step with the types array here.
                    return new InstanceDescriptor(iconValue.GetType().GetConstructor(types), arguments, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
