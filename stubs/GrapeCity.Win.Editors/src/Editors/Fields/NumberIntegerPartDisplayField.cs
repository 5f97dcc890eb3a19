// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField: the shown integer part of a
// number and how its digits are grouped (e.g. {3, 3, 0}: thousands separators).
namespace GrapeCity.Win.Editors.Fields
{
    public class NumberIntegerPartDisplayField : NumberDisplayField
    {
        public int[] GroupSizes { get; set; } = new int[0];
    }
}
