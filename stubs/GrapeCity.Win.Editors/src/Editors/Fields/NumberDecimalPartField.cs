// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberDecimalPartField: the digits allowed after the
// decimal point.
namespace GrapeCity.Win.Editors.Fields
{
    public class NumberDecimalPartField
    {
        public int MaxDigits { get; set; }
    }
}
