/*
 * Names the calendar systems a date may be shown in by fixed integer values, with None as zero, so
 * a default value means None.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>CalendarType values as the callers name them.</summary>
    public enum CalendarType
    {
        None = 0,
        Arabic = 1,
        HebrewCalendar = 2,
        HijriCalendar = 3,
        JapaneseCalendar = 4,
        KoreanCalendar = 5,
        Localized = 6,
        MiddleEastFrench = 7,
        TaiwanCalendar = 8,
        ThaiCalendar = 9,
        TransliteratedEnglish = 10,
        TransliteratedFrench = 11,
        USEnglish = 12,
    }
}
