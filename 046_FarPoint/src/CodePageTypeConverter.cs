/*
 * Converts code page numbers for a property grid. Text such as "1252 - Western European" is read
 * back as the number before the first dash. An int is shown with the display name of the first
 * system encoding that has that code page, or as the bare number when no encoding matches. The
 * drop-down offers every system code page, sorted ascending.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

/// <summary>
/// Shows a code page as "number - name" and offers the code pages of the system; a number
/// typed alone is taken as is.
/// </summary>
internal class CodePageTypeConverter : Int32Converter
{
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = value as string;
        if (text != null)
        {
            // The dash must come after position 0, so a leading minus is kept: "-5" parses as -5,
            // while "1252 - name" gives "1252 ", which is trimmed to 1252.
            int dash = text.IndexOf('-');
            if (dash > 0)
                text = text.Substring(0, dash);
            return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is int)
        {
            int codePage = (int)value;
            foreach (EncodingInfo info in Encoding.GetEncodings())
            {
                if (info.CodePage == codePage)
                    return codePage.ToString(CultureInfo.InvariantCulture) + " - " + info.DisplayName;
            }
            return codePage.ToString(CultureInfo.InvariantCulture);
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
        int[] codePages = new int[infos.Length];
        for (int i = 0; i < infos.Length; i++)
            codePages[i] = infos[i].CodePage;
        // Sorted so the drop-down lists code pages in numeric order instead of the order the
        // system reports them.
        Array.Sort(codePages);
        return new StandardValuesCollection(codePages);
    }
}
