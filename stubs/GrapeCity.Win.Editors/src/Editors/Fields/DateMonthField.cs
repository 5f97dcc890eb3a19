// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateMonthField: the month typed as two digits.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateMonthField : DateField
    {
        public DateMonthField()
        {
        }

        public DateMonthField(MonthPattern pattern)
        {
        }

        internal override string Format => "MM";
    }
}
