/*
 * Sheet interaction modes, numbered from 0 (Normal) to 5 (ExtendedSelect) in declared order.
 */
namespace FarPoint.Win.Spread
{
	public enum OperationMode
	{
		Normal,
        ReadOnly,
		RowMode,
		SingleSelect,
		MultiSelect,
		ExtendedSelect
	}
}
