/*
 * Sealed, serializable WorksheetStyleModel subclass with no state of its own. Its default,
 * deserialization and worksheet constructors pass straight to the base, and the last one also
 * forwards the parent style model and the named styles.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

[System.Serializable()]
internal sealed class SerializableStyleModel : WorksheetStyleModel
{
    internal SerializableStyleModel()
    {
    }

    protected SerializableStyleModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
    {
    }

    internal SerializableStyleModel(SpreadWorksheet2 worksheet, ISheetStyleModel parent, NamedStyleCollection namedStyles)
    : base(worksheet, parent, namedStyles)
    {
    }
}
