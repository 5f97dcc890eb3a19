/*
 * Converts between a Type and its text for a property editor. ConvertFrom reads typed text into a
 * Type, ConvertTo writes a Type back as its full name, and the Types array is both the first place
 * a name is looked up and the list offered as standard values.
 */
using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Shows the type a validator requires of a value as its name and offers the common value types.
/// </summary>
internal class RequiredTypeConverter : TypeConverter
{
    /// <summary>
    /// Searched in this order by ConvertFrom and offered in this order as standard values.
    /// </summary>
    private static readonly Type[] Types = new Type[]
    {
        typeof(string), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long),
        typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(char)
    };

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// An empty text is no type; a name is looked up among the common types, then as a full name.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = value as string;
        if (text == null)
            return base.ConvertFrom(context, culture, value);
        text = text.Trim();
        if (text.Length == 0)
            return null;
        foreach (Type type in Types)
        {
            // Matches either name, ignoring case. For example "int32" or "System.Int32" gives
            // typeof(int), but "int" matches nothing here because Name is "Int32".
            if (string.Equals(type.FullName, text, StringComparison.OrdinalIgnoreCase) || string.Equals(type.Name, text, StringComparison.OrdinalIgnoreCase))
                return type;
        }
        // Does not throw and ignores case. A name that still resolves to nothing raises
        // ArgumentException with the text as its message.
        Type found = Type.GetType(text, false, true);
        if (found == null)
            throw new ArgumentException(text);
        return found;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            Type type = value as Type;
            // A null or non-Type value writes as empty text, which ConvertFrom reads back as null.
            return type == null ? string.Empty : type.FullName;
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(Types);
    }
}
