// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateDisplayField: one part of how a date editor shows its
// value while it does not have the focus, written as a .NET date format piece.
namespace GrapeCity.Win.Editors.Fields
{
    public abstract class DateDisplayField
    {
        internal abstract string Format { get; }
    }
}
