// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateYearDisplayField: the shown year, four digits.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateYearDisplayField : DateDisplayField
    {
        public DateYearDisplayField(bool showLeadingZero)
        {
        }

        internal override string Format => "yyyy";
    }
}
