using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UI;

/// <summary>
/// Works out the appearance that applies in the given context.
/// </summary>
internal interface IActualStyleResolver
{
    AppearanceStyleInfo GetActualStyle(DynamicStyleInfoContext context);
}
