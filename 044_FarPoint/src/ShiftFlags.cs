/*
 * Combinable key flags Shift, Control, Alt and Command, with one bit each.
 */
using System;
using System.ComponentModel.Design;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

[Flags]
internal enum ShiftFlags
{
	None = 0,
	Shift = 1,
	Control = 2,
	Alt = 4,
	Command = 8
}
