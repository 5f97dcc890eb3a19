/*
 * Wraps the standard TimeSpan converter and delegates every member to it except ConvertTo. For a
 * string target, ConvertTo writes whole hours, minutes and seconds, with the hours not limited to
 * 23. The value must then be a TimeSpan, or the cast fails. Parsing, validation and every other
 * target type use the standard converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;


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
            // Hours, minutes and seconds are kept and fractions dropped,
            // e.g. 09:30:15.5 becomes "09:30:15". Days are folded into the hours and a
            // negative span keeps its sign, e.g. 1.02:03:04 becomes "26:03:04".
            TimeSpan span = (TimeSpan)value;
            // Math.Abs is applied before the int cast truncates, so the sign comes only from the
            // prefix. For example, -01:30:00 has TotalHours of -1.5, which gives "-01:30:00". The
            // "00" format pads to two digits but does not cut longer values, so 125 hours prints
            // as "125:00:00".
            return (span < TimeSpan.Zero ? "-" : "") + ((int)Math.Abs(span.TotalHours)).ToString("00") + span.ToString(@"\:mm\:ss");
        }
    
        // Any destination type other than string uses the standard TimeSpan converter.
        return TimeSpanConverter.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// This member and the ones below delegate to the standard TimeSpan converter without change.
    /// </summary>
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
