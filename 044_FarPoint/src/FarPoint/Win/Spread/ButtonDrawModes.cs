/*
 * Combinable button display flags. Always is zero, so it stands for no flag being set.
 */
using System;

namespace FarPoint.Win.Spread
{
	[Flags]
	public enum ButtonDrawModes
	{
		Always = 0,
		CurrentCell = 1,
		CurrentColumn = 2,
		CurrentRow = 4,
		AlwaysPrimaryButton = 8,
		AlwaysSecondaryButton = 0x10,
		AlwaysEditButtons = 0x20
	}
}
