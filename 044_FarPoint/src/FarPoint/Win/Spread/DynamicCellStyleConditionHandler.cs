/*
 * Delegate that returns an AppearanceStyleInfo from a DynamicStyleInfoContext. It has no sender
 * parameter.
 */
namespace FarPoint.Win.Spread
{
	public delegate AppearanceStyleInfo DynamicCellStyleConditionHandler(DynamicStyleInfoContext context);
}
