/*
 * Sealed, serializable WorkSheetRangeGroupModel subclass whose constructors only forward to the
 * base: default, deserialization, and a public one taking the worksheet.
 */
using FarPoint.Win.Spread;

[System.Serializable()]
internal sealed class SerializableRangeGroupModel : WorkSheetRangeGroupModel
{
    internal SerializableRangeGroupModel()
    {
    }

    protected SerializableRangeGroupModel(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext ctx)
    : base(si, ctx) 
    {
    }

    public SerializableRangeGroupModel(SpreadWorksheet2 worksheet)
    : base(worksheet) 
    {
    }
}
