/*
 * Resolves a DynamicStyleInfoContext to an AppearanceStyleInfo.
 */
using FarPoint.Win.Spread;

internal interface IActualStyleResolver
{
    AppearanceStyleInfo GetActualStyle(DynamicStyleInfoContext context);
}
