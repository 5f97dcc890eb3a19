// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberSignDisplayField: the shown sign of a number.
namespace GrapeCity.Win.Editors.Fields
{
    public class NumberSignDisplayField : NumberDisplayField
    {
    }
}
