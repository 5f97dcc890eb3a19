/*
 * Bits for the parts of rendering, from Outline (1) through Gridlines (0x100).
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

[Flags]
internal enum RenderFlags
{
	/// <summary>
	/// All is 0xFFFF, which covers every defined bit and also the unused bits up to 0x8000.
	/// </summary>
	All = 0xFFFF,
	None = 0,
	Border = 0x10,
	Background = 0x80,
	Text = 0x20,
	Gridlines = 0x100,
	Shadow = 0x40,
	Icons = 4,
	Markers = 8,
	Outline = 1,
	Fill = 2
}
