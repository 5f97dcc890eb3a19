/*
 * Code generation strategies Auto (the default), Code and Resource, numbered 0 to 2.
 */
namespace FarPoint.Win.Spread
{
	public enum CodeDomStrategies
	{
		Auto = 0,
		Code = 1,
		Resource = 2
	}
}
