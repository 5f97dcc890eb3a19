/*
 * Turns the chart's immutable style objects into text and back, and into InstanceDescriptors for
 * designer code generation, leaving the per-type work to two overrides. ConvertTo asks
 * GetConstructorValues for the kind name and constructor arguments and joins them with ';';
 * ConvertFrom splits the text, trims each part and hands the kind and value strings to Create.
 * Both directions ignore the culture argument and use the invariant culture, so stored text parses
 * the same on every machine. The static To* helpers do the per-value formatting and parsing that
 * subclasses call from their overrides.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Base of the converters of the chart's immutable style objects (fills, lines, bevels,
    /// markers, projections, paddings, points). An object is written as its kind followed by its
    /// constructor values, separated by ';' and always in invariant form ("SolidLine;Red;0.75"),
    /// which is how the chart's XML stores them; null stands for "no value set". The designer builds the
    /// objects through their constructors.
    /// </summary>
    public abstract class ChartStyleConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Invariant ColorConverter output separates components with commas ("10, 20, 30"), so
        /// color values never contain this character and splitting stays unambiguous.
        /// </summary>
        internal const char Separator = ';';

        /// <summary>The kind name and constructor values of the object, or null for an unknown object.</summary>
        internal abstract object[] GetConstructorValues(object value, out string kind);

        /// <summary>Builds the object of the given kind from its constructor values.</summary>
        internal abstract object Create(string kind, string[] values, CultureInfo culture);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // Empty text and "(none)" both map to null, matching the empty string that ConvertTo
            // writes for null.
            text = text.Trim();
            if (text.Length == 0 || text == "(none)")
            {
                return null;
            }
            // For "SolidLine;Red;0.75", parts is ["SolidLine", "Red", "0.75"] and values becomes
            // ["Red", "0.75"]; text with no ';' gives an empty values array.
            string[] parts = text.Split(Separator);
            string[] values = new string[parts.Length - 1];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = parts[i + 1].Trim();
            }
            // Invariant culture is passed regardless of the culture argument, so "0.75" parses as
            // three quarters even under a culture whose decimal separator is a comma.
            object result = Create(parts[0].Trim(), values, CultureInfo.InvariantCulture);
            if (result == null)
            {
                // An unknown kind name reaches here as a null result from Create and is reported
                // with the whole trimmed text.
                throw new FormatException(text);
            }
            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    // Null becomes an empty string, which ConvertFrom maps back to null.
                    return string.Empty;
                }
                string kind;
                object[] values = GetConstructorValues(value, out kind);
                if (values != null)
                {
                    string text = kind;
                    foreach (object item in values)
                    {
                        // For a float 0.75 and Color.Red this appends ";Red;0.75".
                        text += Separator + ToText(item, CultureInfo.InvariantCulture);
                    }
                    return text;
                }
            }
            else if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                string kind;
                object[] values = GetConstructorValues(value, out kind);
                if (values != null)
                {
                    Type[] types = new Type[values.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // The constructor is looked up by the runtime types of the values, so a
                        // subclass must return values whose types match a public constructor's
                        // parameters, or the base conversion is used instead.
                        types[i] = values[i].GetType();
                    }
                    ConstructorInfo constructor = value.GetType().GetConstructor(types);
                    if (constructor != null)
                    {
                        return new InstanceDescriptor(constructor, values);
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        internal static string ToText(object item, CultureInfo culture)
        {
            if (item is Color)
            {
                return new ColorConverter().ConvertToString(null, culture, item);
            }
            if (item is float)
            {
                // "R" formats a float so that parsing the text gives back the same float value.
                return ((float)item).ToString("R", culture);
            }
            return Convert.ToString(item, culture);
        }

        internal static Color ToColor(string text, CultureInfo culture)
        {
            return (Color)new ColorConverter().ConvertFromString(null, culture, text);
        }

        internal static float ToSingle(string text, CultureInfo culture)
        {
            // NumberStyles.Float accepts surrounding white space, a leading sign, a decimal point
            // and an exponent, but no thousands separators; malformed text throws FormatException.
            return float.Parse(text, NumberStyles.Float, culture);
        }

        internal static T ToEnum<T>(string text)
        {
            // Enum.Parse matches names case-sensitively here and also accepts numeric text; an
            // unknown name throws ArgumentException.
            return (T)Enum.Parse(typeof(T), text);
        }
    }
}
