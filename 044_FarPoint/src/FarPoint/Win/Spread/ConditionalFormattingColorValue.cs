/*
 * A color-scale entry pairs a threshold (the value and value type kept by the base class) with a
 * color. The color travels with the base data along three paths: XML attributes, binary
 * serialization tagged with a save version, and a type converter that produces "base text,
 * [color]" strings and instance descriptors for designer code. The public constructor validates
 * its input, while copies pass validate false. ValidateValue rejects AutoMax and AutoMin for color
 * entries, then defers to the base rules.
 */
namespace FarPoint.Win.Spread
{
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Globalization;
    using System.Drawing.Design;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System;
    using System.Diagnostics;
    using System.Xml;
    using System.Drawing;

    /// <summary>
    /// Represents A Color-Scales Rule Element In Conditional Formatting.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ColorValueConverter))]
    public sealed class ConditionalFormattingColorValue : ConditionalFormattingValue, ICloneable
    {
        /// <summary>
        /// Stays Color.Empty after the internal parameterless constructor until an XML "color"
        /// attribute or a version-2 serialization entry sets it.
        /// </summary>
        private Color color;
        private const int SaveVersion = 2;

        /// <summary>
        /// Gets the color of the <see cref="ConditionalFormattingColorValue"/>.
        /// </summary>
        /// <value>
        /// The color of the color-scale value.
        /// </value>
        public Color Color
        {
            get
            {
                return color;
            }
            internal set
            {
                color = value;
            }
        }

        internal override void WriteTypeAttribute(XmlTextWriter writer)
        {
            base.WriteTypeAttribute(writer);
            // ColorTranslator.ToHtml writes a named color by its name and other colors as #RRGGBB,
            // so Color.FromArgb(255, 128, 0) becomes "#FF8000".
            writer.WriteAttributeString("color", ColorTranslator.ToHtml(Color));
        }

        internal override void ReadTypeAttribute(XmlNodeReader reader)
        {
            // Called once per attribute. Only "color" is handled here, and every other attribute
            // name goes to the base reader.
            if (reader.Name == "color")
            {
                this.color = ColorTranslator.FromHtml(reader.Value);
            }
            else
            {
                base.ReadTypeAttribute(reader);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingColorValue"/> class with default options.
        /// </summary>
        internal ConditionalFormattingColorValue()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingColorValue"/> class with the specified <see cref="System.Drawing.Color"/>, value and a <see cref="ConditionalFormattingValueType"/>.
        /// </summary>
        /// <param name="color">The color of the <see cref="ConditionalFormattingColorValue"/>.</param>
        ///<param name="value">Value of this conditional formatting value.</param>
        /// <param name="type">Type of conditional formatting value.</param>
        public ConditionalFormattingColorValue(Color color, object value, ConditionalFormattingValueType type)
            : this(color, value, type, true)
        {
        }

        /// <summary>
        /// The validate flag is handed to the base constructor. The public constructor always
        /// passes true and CreateCopy passes false.
        /// </summary>
        internal ConditionalFormattingColorValue(Color color, object value, ConditionalFormattingValueType type, bool validate)
            : base(value, type, validate)
        {
            // Assigned after the base constructor returns, so base validation runs before the
            // color is set.
            this.color = color;
        }


        internal override void ValidateValue(object value, ConditionalFormattingValueType type)
        {
            // Color-scale entries may not use the automatic minimum or maximum types, and these
            // are rejected before the base checks run.
            if (type == ConditionalFormattingValueType.AutoMax || type == ConditionalFormattingValueType.AutoMin)
            {
                throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingColorValue.ValueType.Exception"));
            }
            base.ValidateValue(value, type);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Because && short-circuits, the color is compared only when base.Equals is true.
            // Color.Equals also compares how a color was made, so Color.Red and
            // Color.FromArgb(255, 0, 0) are unequal.
            return ((base.Equals(obj) && color.Equals(((ConditionalFormattingColorValue)obj).color)));
        }

        internal ConditionalFormattingColorValue CreateCopy()
        {
            // Rebuilds the entry from the current color, Value and Type through the non-validating
            // constructor.
            return new ConditionalFormattingColorValue(color, Value, Type, false);
        }

        #region ICloneable members

        object ICloneable.Clone()
        {
            return CreateCopy();
        }

        #endregion

        #region Deserialize
        private ConditionalFormattingColorValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int num;
            try
            {
                // GetInt32 throws SerializationException when the entry is absent, and that sends
                // control to the fallback keys below.
                num = info.GetInt32("ConditionalFormattingColorValue_saveVersion");
                // A version below 2 leaves the color at its default value.
                if (num >= 2)
                {
                    this.color = (Color)info.GetValue("color", typeof(Color));
                }
            }
            catch (SerializationException)
            {
                // Without a version entry, the color comes from key "a" when the recorded type is
                // exactly this class, or else from the two type-prefixed key forms in turn.
                if (info.ObjectType == typeof(ConditionalFormattingColorValue))
                {
                    this.color = (Color)info.GetValue("a", typeof(Color));
                }
                else
                {
                    try
                    {
                        this.color = (Color)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingColorValue+a", typeof(Color));
                    }
                    catch (SerializationException)
                    {
                        // If this key is also absent, the SerializationException escapes the
                        // constructor.
                        this.color = (Color)info.GetValue("ConditionalFormattingColorValue+a", typeof(Color));
                    }
                }
            }
        }
        #endregion

        #region Serialize

        /// <summary>
        /// When overridden in a derived class, sets a System.Runtime.Serialization.SerializationInfo
        /// with all the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes version 2, which meets the num >= 2 branch of the deserialization
            // constructor, so "color" is read back.
            info.AddValue("ConditionalFormattingColorValue_saveVersion", 2);
            info.AddValue("color", this.color);
        }
        #endregion

        private class ColorValueConverter : ConditionalFormattingValue.ConditionalFormattingValueConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    ConditionalFormattingColorValue member = (ConditionalFormattingColorValue)value;
                    // The string form appends the color text in brackets to the base text, giving
                    // "<base text>, [Red]".
                    return base.ConvertTo(context, culture, value, destinationType) + ", [" + new ColorConverter().ConvertToString(context, culture, member.Color) + "]";
                }
                else if (destinationType == typeof(InstanceDescriptor))
                {
                    ConditionalFormattingColorValue member = (ConditionalFormattingColorValue)value;
                    // Points designer code at the public three-argument constructor, so rebuilt
                    // instances pass through validation again.
                    return new InstanceDescriptor(member.GetType().GetConstructor(new Type[] { typeof(Color), typeof(object), typeof(ConditionalFormattingValueType) }), new object[3] { member.Color, member.Value, member.Type }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// Reverses the string form. The trimmed text must end in "]", have a "[" after
            /// position 0, and the text before that bracket must end in ",". Any other string is
            /// left to the base converter.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var str = value as string;
                if (null != str)
                {
                    str = str.Trim();
                    if (str.EndsWith("]", StringComparison.Ordinal))
                    {
                        // LastIndexOf keeps any earlier brackets with the base part.
                        int num = str.LastIndexOf("[", StringComparison.Ordinal);
                        if (num > 0)
                        {
                            string text = str.Substring(0, num).Trim();
                            if (text.EndsWith(",", StringComparison.Ordinal))
                            {
                                var member = (ConditionalFormattingValue)base.ConvertFrom(context, culture, text.Substring(0, text.Length - 1));
                                // For "A, [Red]" (length 8), num is 3, the base converter gets
                                // "A", and text2 is Substring(4, 8 - 3 - 2), which is "Red".
                                string text2 = str.Substring(num + 1, str.Length - num - 2);
                                // Uses the validating constructor, so a parsed AutoMax or AutoMin
                                // type throws ArgumentOutOfRangeException.
                                return new ConditionalFormattingColorValue(
                                    (Color)new ColorConverter().ConvertFrom(context, culture, text2),
                                    member.Value,
                                    member.Type);
                            }
                        }
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }

        }

    }
}
