// Stand-in for the vendor's GrapeCity.Win.Editors.WeekdayPattern: how a date's weekday is written.
namespace GrapeCity.Win.Editors
{
    public enum WeekdayPattern
    {
        Short
    }
}
