// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateField: one part of a date editor's input layout
// (year, month, day or literal), written as a .NET date format piece.
namespace GrapeCity.Win.Editors.Fields
{
    public abstract class DateField
    {
        /// <summary>The part as a custom date and time format piece.</summary>
        internal abstract string Format { get; }
    }
}
