/*
 * Sort modes with implicit values, from Default at 0 through Manual at 4.
 */
using System.ComponentModel.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;

internal enum SortMode
{
	Default,
	Ascending,
	Descending,
	Custom,
	Manual
}
