/*
 * Converts an Encoding to and from its web name for property editing, and offers every encoding
 * the system lists as the choices. The text round trip is symmetric for empties: a missing
 * encoding shows as empty text, and empty text reads back as no encoding.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

/// <summary>
/// Shows an encoding by its web name and offers the encodings of the system.
/// </summary>
internal class EncodingTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = value as string;
        if (text == null)
            return base.ConvertFrom(context, culture, value);
        // Text that is blank after trimming gives null rather than an encoding; any other name is
        // trimmed and looked up, so an unknown name makes Encoding.GetEncoding throw.
        return text.Trim().Length == 0 ? null : Encoding.GetEncoding(text.Trim());
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            Encoding encoding = value as Encoding;
            // A null or non-Encoding value shows as an empty string, which ConvertFrom turns back
            // into null.
            return encoding == null ? string.Empty : encoding.WebName;
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        EncodingInfo[] infos = Encoding.GetEncodings();
        Encoding[] encodings = new Encoding[infos.Length];
        // Each EncodingInfo is turned into its Encoding, so the choices are the same type
        // ConvertFrom returns.
        for (int i = 0; i < infos.Length; i++)
            encodings[i] = infos[i].GetEncoding();
        return new StandardValuesCollection(encodings);
    }
}
