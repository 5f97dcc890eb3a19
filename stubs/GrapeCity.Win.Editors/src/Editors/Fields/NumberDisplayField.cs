// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberDisplayField: one part of how a number editor shows
// its value while it does not have the focus.
namespace GrapeCity.Win.Editors.Fields
{
    public abstract class NumberDisplayField
    {
    }
}
