using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;


/// <summary>
/// Wraps the standard TimeSpan converter so time spans are shown as hh:mm:ss text.
/// </summary>
internal class TimeSpanStringConverter : TypeConverter
{
    private TypeConverter TimeSpanConverter;

    public TimeSpanStringConverter()
    {
        TimeSpanConverter = TypeDescriptor.GetConverter(typeof(TimeSpan));
    }

    public override bool CanConvertFrom(
        ITypeDescriptorContext context,
        Type sourceType)
    {
        return TimeSpanConverter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(
        ITypeDescriptorContext context,
        Type destinationType)
    {
        return TimeSpanConverter.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value)
    {
        return TimeSpanConverter.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value,
        Type destinationType)
    {
        if (destinationType == typeof(String))
        {
            // The first eight characters of the default format keep hours, minutes and seconds,
            // e.g. 09:30:15.5 becomes "09:30:15". Spans with a day part or negative sign are cut
            // the same way, e.g. 1.02:03:04 becomes "1.02:03:". A span shorter than eight
            // characters throws.
            return ((TimeSpan)value).ToString().Substring(0, 8);
        }
    
        return TimeSpanConverter.ConvertTo(context, culture, value, destinationType);
    }

    public override object CreateInstance(
        ITypeDescriptorContext context,
        System.Collections.IDictionary propertyValues)
    {
        return TimeSpanConverter.CreateInstance(context, propertyValues);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return TimeSpanConverter.GetCreateInstanceSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context,
        object value,
        Attribute[] attributes)
    {
        return TimeSpanConverter.GetProperties(context, value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return TimeSpanConverter.GetPropertiesSupported(context);
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return TimeSpanConverter.GetStandardValues(context);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return TimeSpanConverter.GetStandardValuesExclusive(context);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return TimeSpanConverter.GetStandardValuesSupported(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        return TimeSpanConverter.IsValid(context, value);
    }

}
