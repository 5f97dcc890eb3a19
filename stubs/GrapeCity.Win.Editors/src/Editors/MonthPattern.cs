// Stand-in for the vendor's GrapeCity.Win.Editors.MonthPattern: how a date's month field is written.
namespace GrapeCity.Win.Editors
{
    public enum MonthPattern
    {
        NumberTwoDigit
    }
}
