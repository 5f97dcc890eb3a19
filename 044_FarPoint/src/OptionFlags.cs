/*
 * Internal flag enum holding a single usable bit.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Excel;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

[Flags]
internal enum OptionFlags
{
	None = 0,
	Enabled = 1,
	/// <summary>
	/// Active repeats Enabled's value of 1, so the two names are interchangeable and ToString may
	/// report either one.
	/// </summary>
	Active = 1
}
