/*
 * Selection choices None, Single and Multiple, numbered 0 to 2.
 */
using System;
using FarPoint.Win.Spread;
using UiFormatJustify = GrapeCity.Spreadsheet.UI.Format.Justify;

internal enum SelectionMode2
{
	None = 0,
	Single = 1,
	Multiple = 2
}
