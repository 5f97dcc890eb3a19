/*
 * Designer option flags hidden from IntelliSense. Bits 1 through 0x10 can be combined, and None
 * (0) means no bit is set.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	[Flags]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum DesignerBehaviors
	{
		None = 0,
		AllowDragFill = 1,
		ShowHiddenSheets = 2,
		Designer = 4,
		Theme = 8,
		DesignMode = 0x10
	}
}
