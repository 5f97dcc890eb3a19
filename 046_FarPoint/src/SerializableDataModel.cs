/*
 * Sealed, serializable WorksheetDataModel subclass whose three constructors forward unchanged to
 * the base default, deserialization and worksheet constructors.
 */
using FarPoint.Win.Spread.Model;

[System.Serializable()]
internal sealed class SerializableDataModel : WorksheetDataModel
{
    internal SerializableDataModel()
    {
    }

    protected SerializableDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
    {
    }

    internal SerializableDataModel(SpreadWorksheet2 worksheet)
    : base(worksheet)
    {
    }
}
