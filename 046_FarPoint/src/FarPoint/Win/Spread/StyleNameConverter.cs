using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Lets a style name property be picked from a list: "(none)" (null) and the named styles of
    /// the object being edited, which cells, rows, columns and the other styled parts of a sheet
    /// expose through their NamedStyles property.
    /// </summary>
    public class StyleNameConverter : TypeConverter
    {
        internal const string NoneText = "(none)";

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList values = new ArrayList();
            values.Add(null);
            NamedStyleCollection styles = FindNamedStyles(context);
            if (styles != null)
            {
                foreach (NamedStyle style in styles)
                    values.Add(style.Name);
            }
            return new StandardValuesCollection(values);
        }

        /// <summary>
        /// The named styles of the edited object (the first one when several are selected); null
        /// when it has none.
        /// </summary>
        internal static NamedStyleCollection FindNamedStyles(ITypeDescriptorContext context)
        {
            object instance = EditedObject(context);
            if (instance == null)
                return null;
            PropertyInfo property = instance.GetType().GetProperty("NamedStyles", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return property == null ? null : property.GetValue(instance, null) as NamedStyleCollection;
        }

        internal static object EditedObject(ITypeDescriptorContext context)
        {
            object instance = context == null ? null : context.Instance;
            Array array = instance as Array;
            if (array != null)
                instance = array.Rank == 1 && array.Length > 0 ? array.GetValue(array.GetLowerBound(0)) : null;
            return instance;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// "(none)" gives null; any other text is the style name.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
                return text == NoneText ? null : text;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value == null ? NoneText : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
