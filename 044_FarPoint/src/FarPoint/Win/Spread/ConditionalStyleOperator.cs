/*
 * Operators for conditional styles. Each one is tagged with a DisplayText key of the form op:Name
 * and with an Order group number.
 */
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	public enum ConditionalStyleOperator
	{
		/// <summary>
		/// Order is 0 for the six null, empty and boolean tests, IsNull through IsFalse.
		/// </summary>
		[Order(0)]
		[DisplayText("op:IsNull")]
		IsNull = 0,
		[DisplayText("op:IsNotNull")]
		[Order(0)]
		IsNotNull = 1,
		[Order(0)]
		[DisplayText("op:IsEmpty")]
		IsEmpty = 2,
		[Order(0)]
		[DisplayText("op:IsNotEmpty")]
		IsNotEmpty = 3,
		[Order(0)]
		[DisplayText("op:IsTrue")]
		IsTrue = 4,
		[Order(0)]
		[DisplayText("op:IsFalse")]
		IsFalse = 5,
		/// <summary>
		/// Only Between and NotBetween carry Order 2; Equals through IsNotMatch all carry Order 1.
		/// </summary>
		[Order(2)]
		[DisplayText("op:Between")]
		Between = 6,
		[Order(2)]
		[DisplayText("op:NotBetween")]
		NotBetween = 7,
		/// <summary>
		/// The order of attributes on a member varies here, which has no effect in C#.
		/// </summary>
		[DisplayText("op:Equals")]
		[Order(1)]
		Equals = 8,
		[DisplayText("op:NotEquals")]
		[Order(1)]
		NotEquals = 9,
		[DisplayText("op:GreaterThan")]
		[Order(1)]
		GreaterThan = 0xA,
		[Order(1)]
		[DisplayText("op:LessThan")]
		LessThan = 0xB,
		[DisplayText("op:GreaterThanOrEquals")]
		[Order(1)]
		GreaterThanOrEquals = 0xC,
		[Order(1)]
		[DisplayText("op:LessThanOrEquals")]
		LessThanOrEquals = 0xD,
		[Order(1)]
		[DisplayText("op:Contains")]
		Contains = 0xE,
		[DisplayText("op:StartsWith")]
		[Order(1)]
		StartsWith = 0xF,
		[Order(1)]
		[DisplayText("op:EndsWith")]
		EndsWith = 0x10,
		[Order(1)]
		[DisplayText("op:IsMatch")]
		IsMatch = 0x11,
		[DisplayText("op:IsNotMatch")]
		[Order(1)]
		IsNotMatch = 0x12
	}
}
