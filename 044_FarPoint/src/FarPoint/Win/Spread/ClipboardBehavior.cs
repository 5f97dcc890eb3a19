/*
 * Unsigned flags in which CellDragFill is zero and Undo takes the top bit, 0x80000000.
 */
using System;

namespace FarPoint.Win.Spread
{
	[Flags]
	public enum ClipboardBehavior : uint
	{
		CellDragFill = 0u,
		Unknown = 1u,
		Redo = 2u,
		Undo = 0x80000000u
	}
}
