/*
 * Defines the range operator, which reports its name as a colon.
 */
using FarPoint.CalcEngine;

internal class RangeOperatorInfo : OperatorInfo
{
	public RangeOperatorInfo ()
	{
	}

	public override string Name {
		get {
			return ":";
		}
	}
}
