using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Converts the text typed for a value a validator compares with into the type the validator
/// requires (when it requires one), and shows the value as text.
/// </summary>
internal class ComparedValueConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Gets the type the validator being edited requires, or null.
    /// </summary>
    protected static Type GetRequiredType(ITypeDescriptorContext context)
    {
        IRequiredTypeHolder holder = context == null ? null : context.Instance as IRequiredTypeHolder;
        return holder == null ? null : holder.RequiredType;
    }

    /// <summary>
    /// Converts the text into the type of the value; an empty text is no value.
    /// </summary>
    protected virtual object ConvertText(string text, Type type, CultureInfo culture)
    {
        if (type == null || type == typeof(string) || type == typeof(object))
            return text;
        if (type == typeof(TimeSpan))
            return TimeSpan.Parse(text, culture);
        TypeConverter converter = TypeDescriptor.GetConverter(type);
        if (converter != null && converter.CanConvertFrom(typeof(string)))
            return converter.ConvertFromString(null, culture, text);
        return Convert.ChangeType(text, type, culture);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = value as string;
        if (text == null)
            return base.ConvertFrom(context, culture, value);
        if (text.Length == 0)
            return null;
        return ConvertText(text, GetRequiredType(context), culture ?? CultureInfo.CurrentCulture);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            if (value == null)
                return string.Empty;
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, culture ?? CultureInfo.CurrentCulture) : value.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
