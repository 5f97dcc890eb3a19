/*
 * Converts between System.Globalization calendar objects and the names shown in a property grid.
 * GetStandardValues offers the current culture's optional calendars. ConvertFrom matches a name to
 * a new calendar instance, and ConvertTo turns a calendar back into a display name. Every name
 * that ConvertTo produces for the calendars it handles is accepted again by ConvertFrom once it is
 * lower-cased. For example, "Gregorian (USEnglish)" matches "gregorian (usenglish)".
 */
using System;
using System.ComponentModel;
using System.Globalization;

internal class CalendarTypeConverter : TypeConverter
{
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        // The list is read from CultureInfo.CurrentCulture on each call, so it follows the culture
        // of the calling thread. GetStandardValuesExclusive is not overridden, so it returns the
        // base result of false and typed names are still allowed.
        return new StandardValuesCollection(CultureInfo.CurrentCulture.OptionalCalendars);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        // Returning true makes the grid show the standard values as a drop-down list.
        return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        // Strings are accepted in addition to whatever source types the base converter allows.
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            string strValue = (string)value;
            // The full and short class names compare case-sensitively. The plain words compare
            // after invariant lower-casing, so "Gregorian" and "GREGORIAN" both match. The
            // parameterless constructor gives the default Gregorian variant.
            if (strValue.Equals("System.Globalization.GregorianCalendar") ||
                strValue.Equals("GregorianCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian"))
            {
                return new GregorianCalendar();
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (arabic)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.Arabic);
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (localized)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.Localized);
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (middleeastfrench)") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (middle east french)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.MiddleEastFrench);
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliteratedenglish)") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliterated english)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.TransliteratedEnglish);
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliteratedfrench)") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliterated french)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.TransliteratedFrench);
            }
            else if (strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (usenglish)") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (us english)"))
            {
                return new GregorianCalendar(GregorianCalendarTypes.USEnglish);
            }
            else if (strValue.Equals("System.Globalization.HebrewCalendar") ||
                     strValue.Equals("HebrewCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("hebrew"))
            {
                return new HebrewCalendar();
            }
            else if (strValue.Equals("System.Globalization.HijriCalendar") ||
                     strValue.Equals("HijriCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("hijri"))
            {
                return new HijriCalendar();
            }
            else if (strValue.Equals("System.Globalization.JapaneseCalendar") ||
                     strValue.Equals("JapaneseCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("japanese"))
            {
                return new JapaneseCalendar();
            }
            else if (strValue.Equals("System.Globalization.JulianCalendar") ||
                     strValue.Equals("JulianCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("julian"))
            {
                return new JulianCalendar();
            }
            else if (strValue.Equals("System.Globalization.KoreanCalendar") ||
                     strValue.Equals("KoreanCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("korean"))
            {
                return new KoreanCalendar();
            }
            else if (strValue.Equals("System.Globalization.TaiwanCalendar") ||
                     strValue.Equals("TaiwanCalendar") ||
                strValue.ToLower(CultureInfo.InvariantCulture).Equals("taiwan"))
            {
                return new TaiwanCalendar();
            }
            else if (strValue.Equals("System.Globalization.ThaiBuddhistCalendar") ||
                     strValue.Equals("ThaiBuddhistCalendar") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("thaibuddhist") ||
                     strValue.ToLower(CultureInfo.InvariantCulture).Equals("thai buddhist"))
            {
                return new ThaiBuddhistCalendar();
            }
        }
        // A non-string value, or a string matching none of the names above, goes to the base
        // converter. The base converter throws NotSupportedException.
        return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType.Equals(typeof(string)))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(
        ITypeDescriptorContext context, 
        CultureInfo culture, 
        object value, 
        Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            if (value is GregorianCalendar)
            {
                // Enum ToString gives the member name, so a USEnglish calendar becomes "Gregorian
                // (USEnglish)". The branches of ConvertFrom above parse this back.
                return "Gregorian (" + ((GregorianCalendar)value).CalendarType.ToString() + ")";
            }
            else if (value is HebrewCalendar)
            {
                return "Hebrew";
            }
            else if (value is HijriCalendar)
            {
                return "Hijri";
            }
            else if (value is JapaneseCalendar)
            {
                return "Japanese";
            }
            else if (value is JulianCalendar)
            {
                return "Julian";
            }
            else if (value is KoreanCalendar)
            {
                return "Korean";
            }
            else if (value is TaiwanCalendar)
            {
                return "Taiwan";
            }
            else if (value is ThaiBuddhistCalendar)
            {
                return "ThaiBuddhist";
            }
        }
        // Calendars not listed above, and non-string targets, go to the base converter. For a
        // string target, the base converter uses the value's ToString.
        return base.ConvertTo(context, culture, value, destinationType);
    }

}
