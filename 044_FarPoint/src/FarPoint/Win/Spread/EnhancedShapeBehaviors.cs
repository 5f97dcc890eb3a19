/*
 * Shape behavior flags in which Default shares the value 1 with TextEditing.
 */
using System;

namespace FarPoint.Win.Spread
{
	[Flags]
	public enum EnhancedShapeBehaviors
	{
		None = 0,
		TextEditing = 1,
		Default = 1
	}
}
