// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateDayField: the day typed as two digits.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateDayField : DateField
    {
        internal override string Format => "dd";
    }
}
