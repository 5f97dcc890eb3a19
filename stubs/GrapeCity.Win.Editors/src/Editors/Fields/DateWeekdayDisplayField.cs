// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateWeekdayDisplayField: the shown day of the week, in its
// short name.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateWeekdayDisplayField : DateDisplayField
    {
        public DateWeekdayDisplayField(WeekdayPattern pattern)
        {
        }

        internal override string Format => "ddd";
    }
}
