/*
 * Sealed, serializable WorksheetAxisModel subclass with no state of its own. Its three
 * constructors forward to the base default constructor, the deserialization (SerializationInfo,
 * StreamingContext) constructor, and the orientation, parent and worksheet constructor.
 */
using FarPoint.Win.Spread.Model;

[System.Serializable()]
internal sealed class SerializableAxisModel : WorksheetAxisModel
{
    internal SerializableAxisModel() 
    {
    }

    protected SerializableAxisModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
    {
    }

    internal SerializableAxisModel(FarPoint.Win.Spread.Model.SheetAxisOrientation orientation, FarPoint.Win.Spread.Model.ISheetAxisModel parent, GrapeCity.Spreadsheet.Worksheet worksheet)
    : base(orientation, parent, worksheet)
    {
    }
}
