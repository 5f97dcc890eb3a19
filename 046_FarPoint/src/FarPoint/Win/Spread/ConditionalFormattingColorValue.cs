/*
 * Gives a conditional-format threshold (from ConditionalFormattingValue) a colour, as used by
 * colour scales and data bars. The colour is kept in step across every persistence path. XML
 * stores it as an HTML colour attribute. Binary serialization stores it under a versioned key and
 * can still read older key layouts. The nested converter renders it as "<base text>, [<colour>]"
 * and parses that form back. Construction and copying go through one internal constructor; its
 * validate flag is passed on to the base class, and base validation calls back into
 * ValidateTypedValue.
 */
using System;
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
    /// Represents a minimum condition in a 3-color scale, 2-color scale, or data bar.
    /// </summary>
    [Serializable, TypeConverter(typeof(ColorValueConverter))]
    public sealed class ConditionalFormattingColorValue : ConditionalFormattingValue, ICloneable
    {
        /// <summary>
        /// Holds the colour that every persistence path below reads and writes; an instance made by
        /// the parameterless constructor keeps the default Color until something sets it.
        /// </summary>
        private Color color;
        private const int SaveVersion = 2;
        /// <summary>
        /// Gets the color of the minimum value or bar.
        /// </summary>
        public Color Color { get { return this.color; } internal set { this.color = value; } }

        /// <summary>
        /// Adds the colour after the base attributes, so a reader sees both on the same element.
        /// </summary>
        internal override void WriteTypeAttribute(System.Xml.XmlTextWriter writer)
        {
            base.WriteTypeAttribute(writer);
            // ColorTranslator gives a named colour by its name and other colours in #RRGGBB form;
            // ReadTypeAttribute reverses this with FromHtml.
            writer.WriteAttributeString("color", ColorTranslator.ToHtml(Color));
        }

        /// <summary>
        /// Called once per attribute; only "color" is handled here, and every other name is handed
        /// to the base so shared attributes still load.
        /// </summary>
        internal override void ReadTypeAttribute(System.Xml.XmlNodeReader reader)
        {
            if (reader.Name == "color")
            {
                this.color = ColorTranslator.FromHtml(reader.Value);
            }
            else
            {
                base.ReadTypeAttribute(reader);
            }
        }

        internal ConditionalFormattingColorValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingColorValue class with the cutoff value, value type, and color.
        /// </summary>
        /// <param name="color">The color of the value.</param>
        /// <param name="value">The value of the minimum condition.</param>
        /// <param name="type">The type of the value.</param>
        public ConditionalFormattingColorValue(Color color, object value, ConditionalFormattingValueType type) : this(color, value, type, true) { }
        /// <summary>
        /// All construction funnels through here; the public constructor passes validate = true,
        /// and CreateCopy passes false.
        /// </summary>
        internal ConditionalFormattingColorValue(Color color, object value, ConditionalFormattingValueType type, bool validate) : base(value, type, validate) { this.color = color; }

        /// <summary>
        /// AutoMax and AutoMin are rejected before the base checks run, so a colour value can only
        /// use explicit threshold types.
        /// </summary>
        internal override void ValidateTypedValue(object value, ConditionalFormattingValueType type)
        {
            if (type == ConditionalFormattingValueType.AutoMax || type == ConditionalFormattingValueType.AutoMin)
            {
                throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormattingColorValue.ValueType.Exception"));
            }
            base.ValidateTypedValue(value, type);
        }

        /// <summary>
        /// Determines whether the specified System.Object represents the same type and value as the current instance.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current instance.</param>
        /// <returns>true if obj is the same type as the current instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Because && short-circuits, the colour is compared only after base.Equals has
            // returned true.
            return base.Equals(obj) && this.color.Equals(((ConditionalFormattingColorValue)obj).color);
        }

        internal ConditionalFormattingColorValue CreateCopy()
        {
            // Passes false for validate, carrying the current Value and Type straight into the
            // copy.
            return new ConditionalFormattingColorValue(this.color, this.Value, this.Type, false);
        }

        object ICloneable.Clone() { return CreateCopy(); }

        // Serialization
        private ConditionalFormattingColorValue(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Newer streams carry a version key; if it is missing, GetInt32 throws
            // SerializationException and the catch reads the older key layouts.
            try
            {
                int saveVersion = info.GetInt32("ConditionalFormattingColorValue_saveVersion");
                // A stream whose version is below 2 restores no colour and leaves the default.
                if (saveVersion >= 2)
                {
                    this.color = (Color)info.GetValue("color", typeof(Color));
                }
            }
            catch (SerializationException)
            {
                // An exact type match reads the short key "a"; otherwise the type-qualified key is
                // tried first, then the shorter qualified one.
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
                        this.color = (Color)info.GetValue("ConditionalFormattingColorValue+a", typeof(Color));
                    }
                }
            }
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes the literal 2, the same number as SaveVersion, which the deserializing
            // constructor compares against.
            info.AddValue("ConditionalFormattingColorValue_saveVersion", 2);
            info.AddValue("color", this.color);

        }

        private class ColorValueConverter : ConditionalFormattingValue.ConditionalFormattingValueConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    ConditionalFormattingColorValue colorValue = (ConditionalFormattingColorValue)value;
                    // Example: base text "T" and Color.Red produce "T, [Red]". ConvertFrom below
                    // parses this exact shape.
                    return string.Concat(base.ConvertTo(context, culture, value, destinationType), ", [", new ColorConverter().ConvertToString(context, culture, colorValue.Color), "]");
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ConditionalFormattingColorValue colorValue = (ConditionalFormattingColorValue)value;
                    // Describes the public three-argument constructor and marks the description
                    // complete, so designer code can rebuild the value with one constructor call.
                    return new InstanceDescriptor(colorValue.GetType().GetConstructor(new Type[] { typeof(Color), typeof(object), typeof(ConditionalFormattingValueType) }), new object[] { colorValue.Color, colorValue.Value, colorValue.Type }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                string text = value as string;
                if (text != null)
                {
                    text = text.Trim();
                    // Only text ending in ']' with a '[' after its first character and a comma
                    // before that '[' is parsed here; anything else goes to the base converter.
                    if (text.EndsWith("]", StringComparison.Ordinal))
                    {
                        int bracketIndex = text.LastIndexOf("[", StringComparison.Ordinal);

                        if (bracketIndex > 0)
                        {
                            string valueText = text.Substring(0, bracketIndex).Trim();
                            if (valueText.EndsWith(",", StringComparison.Ordinal))
                            {
                                ConditionalFormattingValue baseValue = (ConditionalFormattingValue)base.ConvertFrom(context, culture, valueText.Substring(0, valueText.Length - 1));
                                // Example: for "T, [Red]", bracketIndex is 3, so Substring(4, 8 -
                                // 3 - 2) yields "Red". Building through the public constructor
                                // re-runs validation on the parsed type.
                                return new ConditionalFormattingColorValue((Color)new ColorConverter().ConvertFrom(context, culture, text.Substring(bracketIndex + 1, text.Length - bracketIndex - 2)), baseValue.Value, baseValue.Type);
                            }
                        }
                    }
                }

                // Reached for non-string input and for strings without the bracketed colour
                // suffix.
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
