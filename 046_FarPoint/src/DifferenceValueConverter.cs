using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Converts the text typed for the difference a validator allows: a time span when the
/// validator requires dates or times, else a value of the required type.
/// </summary>
internal class DifferenceValueConverter : ComparedValueConverter
{
    protected override object ConvertText(string text, Type type, CultureInfo culture)
    {
        if (type == typeof(DateTime) || type == typeof(TimeSpan))
            return TimeSpan.Parse(text, culture);
        return base.ConvertText(text, type, culture);
    }
}
