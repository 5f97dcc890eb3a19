/*
 * Converts between System.Globalization calendar objects and display strings, so a Calendar-typed
 * property can be shown and edited as text and offered from a drop-down list. GetStandardValues
 * supplies the current culture's optional calendars. ConvertTo names eight known calendar types,
 * and ConvertFrom parses those names back, also accepting full and short type names and
 * case-insensitive friendly spellings. Values and types neither direction recognises are passed to
 * the TypeConverter base. No state is kept between calls.
 */
using System;
using System.ComponentModel;
using System.Globalization;

internal class CalendarConverter : TypeConverter
{
    /// <summary>
    /// The list is built on each call from CultureInfo.CurrentCulture, so the offered calendars
    /// follow the culture of the calling thread; each item is a Calendar object, not a string.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
    {
        return new StandardValuesCollection(CultureInfo.CurrentCulture.OptionalCalendars);
    }

    /// <summary>
    /// Returning true lets a designer show the list above as a drop-down; exclusivity is left to
    /// the base, which reports false, so typed text is still parsed by ConvertFrom.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
    {
        if (sourceType == typeof(System.String)) 
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Each branch accepts the full type name or the short type name, both compared
    /// case-sensitively, or a friendly name compared after lowercasing with the invariant culture,
    /// so 'GREGORIAN' matches but 'gregoriancalendar' does not. Every string ConvertTo produces
    /// lowercases to one of these friendly names, so text round-trips; e.g. 'Gregorian (USEnglish)'
    /// becomes 'gregorian (usenglish)' and yields GregorianCalendarTypes.USEnglish.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is String) 
        {
            string text = (string)value;
            // Plain 'Gregorian' builds the parameterless GregorianCalendar, whose CalendarType is
            // Localized, so it is written back as 'Gregorian (Localized)'.
            if (text.Equals("System.Globalization.GregorianCalendar") || text.Equals("GregorianCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian")) 
            {
                return new GregorianCalendar();
            }
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (arabic)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.Arabic);
            }
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (localized)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.Localized);
            }
            // Each Gregorian variant with a multi-word enum name also accepts a spaced spelling,
            // e.g. 'gregorian (middle east french)'.
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (middleeastfrench)") || text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (middle east french)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.MiddleEastFrench);
            }
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliteratedenglish)") || text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliterated english)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.TransliteratedEnglish);
            }
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliteratedfrench)") || text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (transliterated french)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.TransliteratedFrench);
            }
            if (text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (usenglish)") || text.ToLower(CultureInfo.InvariantCulture).Equals("gregorian (us english)")) 
            {
                return new GregorianCalendar(GregorianCalendarTypes.USEnglish);
            }
            if (text.Equals("System.Globalization.HebrewCalendar") || text.Equals("HebrewCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("hebrew")) 
            {
                return new HebrewCalendar();
            }
            if (text.Equals("System.Globalization.HijriCalendar") || text.Equals("HijriCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("hijri")) 
            {
                return new HijriCalendar();
            }
            if (text.Equals("System.Globalization.JapaneseCalendar") || text.Equals("JapaneseCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("japanese")) 
            {
                return new JapaneseCalendar();
            }
            if (text.Equals("System.Globalization.JulianCalendar") || text.Equals("JulianCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("julian")) 
            {
                return new JulianCalendar();
            }
            if (text.Equals("System.Globalization.KoreanCalendar") || text.Equals("KoreanCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("korean")) 
            {
                return new KoreanCalendar();
            }
            if (text.Equals("System.Globalization.TaiwanCalendar") || text.Equals("TaiwanCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("taiwan")) 
            {
                return new TaiwanCalendar();
            }
            // Thai Buddhist is the only non-Gregorian calendar accepting a spaced spelling as well
            // as 'thaibuddhist'.
            if (text.Equals("System.Globalization.ThaiBuddhistCalendar") || text.Equals("ThaiBuddhistCalendar") || text.ToLower(CultureInfo.InvariantCulture).Equals("thaibuddhist") || text.ToLower(CultureInfo.InvariantCulture).Equals("thai buddhist")) 
            {
                return new ThaiBuddhistCalendar();
            }
        }
        // Non-string values and unmatched strings reach the base, which throws a
        // NotSupportedException when it cannot convert.
        return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType.Equals(typeof(System.String))) 
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Gregorian text embeds the CalendarType enum name so the variant survives a round trip
    /// through ConvertFrom; the other seven types map to fixed names that ConvertFrom accepts after
    /// lowercasing.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string)) 
        {
            if (value is GregorianCalendar) 
            {
                return "Gregorian (" + ((GregorianCalendar)value).CalendarType.ToString() + ")";
            }
            if (value is HebrewCalendar) 
            {
                return "Hebrew";
            }
            if (value is HijriCalendar) 
            {
                return "Hijri";
            }
            if (value is JapaneseCalendar) 
            {
                return "Japanese";
            }
            if (value is JulianCalendar) 
            {
                return "Julian";
            }
            if (value is KoreanCalendar) 
            {
                return "Korean";
            }
            if (value is TaiwanCalendar) 
            {
                return "Taiwan";
            }
            if (value is ThaiBuddhistCalendar) 
            {
                return "ThaiBuddhist";
            }
        }
        // Calendar types not listed above and non-string targets fall to the base, which for a
        // string target uses the value's ToString.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
