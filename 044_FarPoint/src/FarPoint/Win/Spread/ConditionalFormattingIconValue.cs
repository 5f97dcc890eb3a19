namespace FarPoint.Win.Spread
{
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System;
    using System.Xml;
    using System.Globalization;
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Value of Rule Element Icon Set In Conditional Formatting.
    /// </summary>
    #if !FEATURE_DOTNET
    [Serializable]
    #endif
    [TypeConverter(typeof(IconValueConverter))]
    public class ConditionalFormattingIconValue : ConditionalFormattingValue
    {
        private ConditionalFormattingIconSetIndex iconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
        private CustomImageInfo customIconInfo;
        private bool isGreaterOrEquals;
        private const int SaveVersion = 2;

        internal ConditionalFormattingIconValue()
        {
            isGreaterOrEquals = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingIconValue"/> class.
        /// </summary>
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals)
            : this(value, type, isGreaterOrEquals, ConditionalFormattingIconSetIndex.NoIcon)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingIconValue"/> class.
        /// This constructor has been deprecated. 
        /// Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.
        /// </summary>
        [System.Obsolete("This constructor has been deprecated.Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, ConditionalFormattingIcon icon)
            : this(value, type, isGreaterOrEquals, new ConditionalFormattingIconSetIndex(icon))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingIconValue"/> class.
        /// </summary>
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, ConditionalFormattingIconSetIndex iconSetIndex)
            : base(value, type)
        {
            this.iconSetIndex = iconSetIndex;
            this.isGreaterOrEquals = isGreaterOrEquals;
        }

        internal ConditionalFormattingIconValue(
            object value,
            ConditionalFormattingValueType type,
            bool isGreaterOrEquals,
            ConditionalFormattingIconSetIndex iconSetIndex,
            bool validate)
            : base(value, type, validate)
        {
            this.iconSetIndex = iconSetIndex;
            this.isGreaterOrEquals = isGreaterOrEquals;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingIconValue"/> class.
        /// This constructor has been deprecated. 
        /// Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.
        /// </summary>
        [System.Obsolete("This constructor has been deprecated.Use constructor ConditionalFormattingIconValue(object, ConditionalFormattingValueType, bool, ConditionalFormattingIconSetIndex) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ConditionalFormattingIconValue(object value, ConditionalFormattingValueType type, bool isGreaterOrEquals, CustomImageInfo customInfo)
            : this(value, type, isGreaterOrEquals, customInfo.Index > -1 ? new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, customInfo.Index) : new ConditionalFormattingIconSetIndex(customInfo.Name))

        {
            customIconInfo = customInfo;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            ConditionalFormattingIconValue member = obj as ConditionalFormattingIconValue;
            if (object.ReferenceEquals(member, null))
            {
                return false;
            }
            if (isGreaterOrEquals != member.isGreaterOrEquals)
            {
                return false;
            }
            if (!iconSetIndex.Equals(member.iconSetIndex))
            {
                return false;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Gets the customized icon information. This property has been deprecated.
        /// Use IconSetIndex to get custom icon information instead.
        /// </summary>
        /// <value>
        /// The custom icon information.
        /// </value>
        [System.Obsolete("This property has been deprecated.Use IconSetIndex to get custom icon information instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DefaultValue(null)]
        public CustomImageInfo CustomIconInfo
        {
            get
            {
                return customIconInfo;
            }
        }

        internal override void ValidateValue(object value, ConditionalFormattingValueType type)
        {
            if (type != ConditionalFormattingValueType.Formula &&
                type != ConditionalFormattingValueType.Number &&
                type != ConditionalFormattingValueType.Percent &&
                type != ConditionalFormattingValueType.Percentile)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingIconValue.ValueType.Exception"));
            }
            base.ValidateValue(value, type);
        }

        /// <summary>
        /// Gets a value indicating whether the value is greater than or equal to this value. If this value is false,
        /// the value is greater than the value only.
        /// </summary>
        /// <value>
        /// A value indicating whether the value is greater than or equal to this value.
        /// </value>
        [DefaultValue(true)]
        public bool IsGreaterOrEquals
        {
            get
            {
                return isGreaterOrEquals;
            }
            internal set
            {
                isGreaterOrEquals = value;
            }
        }

        /// <summary>
        /// Gets icon set index.
        /// </summary>
        public ConditionalFormattingIconSetIndex IconSetIndex
        {
            get { return iconSetIndex; }
            internal set { iconSetIndex = value; }
        }


        /// <summary>
        /// Gets the customized icon type. This property has been deprecated.
        /// Use IconSetIndex to get icon information instead.
        /// </summary>
        /// <value>
        /// The icon type.
        /// </value>
        [System.Obsolete("This property has been deprecated.Use IconSetIndex to get icon information instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DefaultValue(ConditionalFormattingIcon.None)]
        public ConditionalFormattingIcon Icon
        {
            get
            {
                return iconSetIndex.Icon;
            }
        }

        internal override void WriteTypeAttribute(XmlTextWriter writer)
        {
            base.WriteTypeAttribute(writer);
            if (!isGreaterOrEquals)
            {
                writer.WriteAttributeString("isGreaterOrEquals", bool.FalseString);
            }
        }

        internal override void WriteValueElement(XmlTextWriter writer)
        {
            base.WriteValueElement(writer);
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject(iconSetIndex, "IconSetIndex", writer, assembly);
        }

        internal override void ReadTypeAttribute(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "isGreaterOrEquals":
                    isGreaterOrEquals = bool.Parse(reader.Value);
                    return;

                case "builtIn":
                    int i = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
                    if (i >= 0)
                    {
                        iconSetIndex = new ConditionalFormattingIconSetIndex((ConditionalFormattingIcon)i);
                        customIconInfo = null;
                    }
                    return;

                default:
                    base.ReadTypeAttribute(reader);
                    return;
            }
        }

        internal override void ReadValueElement(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "IconSetIndex":
                    iconSetIndex = (ConditionalFormattingIconSetIndex)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingIconSetIndex));
                    if (iconSetIndex.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
                    {
                        customIconInfo = null;
                        return;
                    }
                    if (iconSetIndex.Index > -1)
                    {
                        customIconInfo = new CustomImageInfo(iconSetIndex.Index);
                        return;
                    }
                    if ((iconSetIndex.Index == -1) && (iconSetIndex.Name != null))
                    {
                        customIconInfo = new CustomImageInfo(iconSetIndex.Name);
                    }
                    return;

                case "CustomIconInfo":
                    customIconInfo = (CustomImageInfo)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(CustomImageInfo));
                    if (customIconInfo.Index > -1)
                    {
                        iconSetIndex = new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, customIconInfo.Index);
                        return;
                    }
                    iconSetIndex = new ConditionalFormattingIconSetIndex(customIconInfo.Name);
                    return;

                default:
                    base.ReadValueElement(reader);
                    return;
            }
        }

        internal ConditionalFormattingIconValue CreateCopy()
        {
            return new ConditionalFormattingIconValue(Value, Type, isGreaterOrEquals, iconSetIndex, false);
        }

        #region Deserialize

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingIconValue"/> class.
        /// This constructor has been deprecated.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
#if !FEATURE_DOTNET
        protected ConditionalFormattingIconValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int num;
            ConditionalFormattingIcon icon;
            try
            {
                num = info.GetInt32("ConditionalFormattingIconValue_saveVersion");
                if (num >= 2)
                {
                    isGreaterOrEquals = info.GetBoolean("isGreaterOrEquals");
                    iconSetIndex = (ConditionalFormattingIconSetIndex)info.GetValue("iconSetIndex", typeof(ConditionalFormattingIconSetIndex));
                }
                return;
            }
            catch (SerializationException)
            {
                if (info.ObjectType == typeof(ConditionalFormattingIconValue))
                {
                    isGreaterOrEquals = info.GetBoolean("b");
                    icon = (ConditionalFormattingIcon)info.GetValue("c", typeof(ConditionalFormattingIcon));
                    customIconInfo = (CustomImageInfo)info.GetValue("a", typeof(CustomImageInfo));
                }
                else
                {
                    try
                    {
                        isGreaterOrEquals = info.GetBoolean("FarPoint.Win.Spread.ConditionalFormattingIconValue+b");
                        icon = (ConditionalFormattingIcon)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingIconValue+c", typeof(ConditionalFormattingIcon));
                        customIconInfo = (CustomImageInfo)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingIconValue+a", typeof(CustomImageInfo));
                    }
                    catch (SerializationException)
                    {
                        isGreaterOrEquals = info.GetBoolean("ConditionalFormattingIconValue+b");
                        icon = (ConditionalFormattingIcon)info.GetValue("ConditionalFormattingIconValue+c", typeof(ConditionalFormattingIcon));
                        customIconInfo = (CustomImageInfo)info.GetValue("ConditionalFormattingIconValue+a", typeof(CustomImageInfo));
                    }
                }
                if (icon != ConditionalFormattingIcon.Custom)
                {
                    iconSetIndex = new ConditionalFormattingIconSetIndex(icon);
                    customIconInfo = null;
                }
                else if (customIconInfo.Index > -1)
                {
                    iconSetIndex = new ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle.Custom, customIconInfo.Index);
                }
                else
                {
                    iconSetIndex = new ConditionalFormattingIconSetIndex(customIconInfo.Name);
                }
            }
        }
#endif

        #endregion

        #region Serialize

        /// <summary>
        /// When overridden in a derived class, sets a System.Runtime.Serialization.SerializationInfo
        /// with all the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
#if !FEATURE_DOTNET
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ConditionalFormattingIconValue_saveVersion", 2);
            info.AddValue("isGreaterOrEquals", isGreaterOrEquals);
            info.AddValue("iconSetIndex", iconSetIndex);
        }
#endif

        #endregion

        private class IconValueConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ConditionalFormattingIconValue member = (ConditionalFormattingIconValue)value;
                    Type[] types = null;
                    object[] ctorValues = null;

                    types = new Type[] {
						typeof(object),
						typeof(ConditionalFormattingValueType),
						typeof(bool),
						typeof(ConditionalFormattingIconSetIndex)
					};
                    ctorValues = new object[4];
                    ctorValues[0] = member.Value;
                    ctorValues[1] = member.Type;
                    ctorValues[2] = member.isGreaterOrEquals;
                    ctorValues[3] = member.iconSetIndex;

                    return new InstanceDescriptor(member.GetType().GetConstructor(types), ctorValues, true);
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
