/*
 * Range group model operations, numbered from 0 (Add) to 5 (Pasted).
 */
namespace FarPoint.Win.Spread
{
	public enum RangeGroupModelEventType
	{
		Add,
		Clear,
		Remove,
		Expand,
		Move,
		Pasted
	}
}
