/*
 * Swaps deserialized range-group models for new ones bound to the adapter given at construction,
 * and passes every other object through unchanged.
 */
using System;
using FarPoint.Win;

internal class RangeGroupInjector : IDeserializeInjector
{
    private SpreadWorksheetAdapter _a;

    public RangeGroupInjector(SpreadWorksheetAdapter a)
    {
        this._a = a;
    }

    public object Preprocess(object a)
    {
        Type type = a.GetType();
        // Subclasses of the worksheet model match here, but the default model matches only by its
        // exact type.
        if (a is FarPoint.Win.Spread.WorkSheetRangeGroupModel || type == typeof (FarPoint.Win.Spread.DefaultRangeGroupModel))
            a = new FarPoint.Win.Spread.WorkSheetRangeGroupModel(this._a);
        return a;
    }

    public object PassThrough(object a)
    {
        return a;
    }
}
