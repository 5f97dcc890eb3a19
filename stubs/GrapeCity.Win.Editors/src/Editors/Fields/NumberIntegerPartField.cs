// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberIntegerPartField: the digits allowed before the
// decimal point and how they are grouped (e.g. {3, 3, 0}: thousands separators).
namespace GrapeCity.Win.Editors.Fields
{
    public class NumberIntegerPartField
    {
        public int MaxDigits { get; set; } = 9;

        public int MinDigits { get; set; } = 1;

        public int[] GroupSizes { get; set; } = new int[0];
    }
}
