/*
 * Wraps the standard DateTime converter and delegates every member to it except ConvertTo. The
 * short-date branch of ConvertTo applies only when the value equals default(DateTime). Every other
 * value and destination type goes through the standard converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;


internal class ShortDateConverter : TypeConverter
{
    private TypeConverter DateConverter;

    public ShortDateConverter()
    {
        DateConverter = TypeDescriptor.GetConverter(typeof(DateTime));
    }

    public override bool CanConvertFrom(
        ITypeDescriptorContext context,
        Type sourceType)
    {
        return DateConverter.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(
        ITypeDescriptorContext context,
        Type destinationType)
    {
        return DateConverter.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value)
    {
        return DateConverter.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(
        ITypeDescriptorContext context,
        CultureInfo culture,
        object value,
        Type destinationType)
    {
        if (destinationType == typeof(String))
        {
            // This is default(DateTime), the minimum date at midnight.
            DateTime dt = new DateTime();
            // DateTime.Equals(object) is false for null and for non-DateTime values. As a result,
            // the cast below runs only on a boxed DateTime equal to the default.
            if (dt.Equals(value))
            {
                // The pattern and the format provider come from the same culture, so separators
                // agree. Because culture is dereferenced here, it needs to be non-null.
                return ((DateTime)value).ToString(culture.DateTimeFormat.ShortDatePattern, culture.DateTimeFormat);
            }
        }
        // All other dates and all non-string targets use the standard converter's format.
        return DateConverter.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// This member and the ones below delegate to the standard DateTime converter without change.
    /// </summary>
    public override object CreateInstance(
        ITypeDescriptorContext context,
        System.Collections.IDictionary propertyValues)
    {
        return DateConverter.CreateInstance(context, propertyValues);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetCreateInstanceSupported(context);
    }

    public override PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context,
        object value,
        Attribute[] attributes)
    {
        return DateConverter.GetProperties(context, value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetPropertiesSupported(context);
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValues(context);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValuesExclusive(context);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return DateConverter.GetStandardValuesSupported(context);
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
        return DateConverter.IsValid(context, value);
    }
}
