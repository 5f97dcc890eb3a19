// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateYearField: the year typed as four digits.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateYearField : DateField
    {
        public DateYearField()
        {
        }

        public DateYearField(YearDigitType digitType)
        {
        }

        internal override string Format => "yyyy";
    }
}
