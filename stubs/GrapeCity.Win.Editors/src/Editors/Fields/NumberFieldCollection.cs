// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.NumberFieldCollection: a number editor's input layout, its
// integer and decimal parts.
namespace GrapeCity.Win.Editors.Fields
{
    public class NumberFieldCollection
    {
        public NumberIntegerPartField IntegerPart { get; } = new NumberIntegerPartField();

        public NumberDecimalPartField DecimalPart { get; } = new NumberDecimalPartField();
    }
}
