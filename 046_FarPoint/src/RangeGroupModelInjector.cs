/*
 * Replaces range group models given to Preprocess with a new one bound to the stored worksheet;
 * other objects return unchanged.
 */
using System;
using FarPoint.Win.Spread;

internal class RangeGroupModelInjector : FarPoint.Win.IDeserializeInjector
{
    private SpreadWorksheet2 _worksheet;
    public RangeGroupModelInjector(SpreadWorksheet2 worksheet) { _worksheet = worksheet; }
    public object Preprocess(object a)
    {
        Type b = a.GetType();
        // WorkSheetRangeGroupModel matches with subclasses included, but DefaultRangeGroupModel
        // matches only by exact type, so its subclasses are kept.
        if ((a is FarPoint.Win.Spread.WorkSheetRangeGroupModel) || (b == typeof(FarPoint.Win.Spread.DefaultRangeGroupModel)))
        {
            a = new WorkSheetRangeGroupModel(_worksheet);
        }
        return a;
    }
    public object Passthrough(object a) { return a; }
}
