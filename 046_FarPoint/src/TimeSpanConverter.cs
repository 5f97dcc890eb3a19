/*
 * Wraps the framework's TimeSpan converter, forwarding every call except conversion to string,
 * which shortens the text to hours, minutes and seconds. The wrapped converter is looked up once
 * per instance in the constructor.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;

internal class TimeSpanConverter : TypeConverter
{
    private TypeConverter converter;

    public TimeSpanConverter()
    {
        converter =TypeDescriptor.GetConverter(typeof(System.TimeSpan)) ;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return converter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return converter.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Parsing is left to the wrapped converter, so text such as '01:02:03' produced by ConvertTo
    /// reads back as the same span.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return converter.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // The value is cast to TimeSpan and its default ToString text, in the form
        // [-][d.]hh:mm:ss[.fffffff], is cut to eight characters, dropping fractional seconds; e.g.
        // 1 hour 2 minutes 3.5 seconds gives '01:02:03.5000000' and then '01:02:03'. The culture
        // argument is not used on this path.
        if (destinationType == typeof(string))
        {
            return ((System.TimeSpan)value).ToString().Substring(0, 8);
        }
        // Non-string targets keep the wrapped converter's behaviour.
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
