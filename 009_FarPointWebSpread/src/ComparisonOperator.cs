namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Comparison a conditional format applies to a cell value.
	/// </summary>
	public enum ComparisonOperator
	{
		IsTrue,
		IsFalse,
		Between,
		NotBetween,
		EqualTo,
		NotEqualTo,
		GreaterThan,
		LessThan,
		GreaterThanOrEqualTo,
		LessThanOrEqualTo,
		IsEmpty
	}
}
