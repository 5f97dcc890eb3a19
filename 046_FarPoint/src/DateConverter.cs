/*
 * Wraps the framework's DateTime converter and forwards every call to it, changing one case:
 * DateTime.MinValue converted to a string is written as a short date in the requested culture
 * instead of the wrapped converter's result. The wrapped converter is looked up once per instance
 * in the constructor and is never replaced.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;

internal class DateConverter : TypeConverter
{
    private TypeConverter converter;

    public DateConverter()
    {
        converter =TypeDescriptor.GetConverter(typeof(System.DateTime)) ;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return converter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return converter.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return converter.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // The framework's DateTimeConverter turns MinValue into an empty string; this branch keeps
        // the date visible. Equals is false for null and for boxed values of other types, so those
        // go to the wrapped converter.
        if (destinationType == typeof(string) && System.DateTime.MinValue.Equals(value))
        {
            // A null culture falls back to the current culture; e.g. under en-US the short pattern
            // M/d/yyyy gives '1/1/0001'.
            CultureInfo formatCulture = culture ?? CultureInfo.CurrentCulture;
            return ((System.DateTime)value).ToString(formatCulture.DateTimeFormat.ShortDatePattern,formatCulture.DateTimeFormat);
        }
        // Every other value, and MinValue for non-string destination types, is handled by the
        // wrapped converter.
        return converter.ConvertTo(context, culture, value, destinationType);
    }

    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        return converter.CreateInstance(context, propertyValues);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return converter.GetCreateInstanceSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        return converter.GetProperties(context, value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return converter.GetPropertiesSupported(context);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return converter.GetStandardValues(context);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return converter.GetStandardValuesExclusive(context);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return converter.GetStandardValuesSupported(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        return converter.IsValid(context, value);
    }
}
