/*
 * Combinable modifier-key bits from Shift (1) up to Reserved2 (0x80).
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

[Flags]
internal enum ModifierFlags
{
	NoModifier = 0,
	Shift = 1,
	Control = 2,
	Alt = 4,
	Meta = 8,
	Super = 0x10,
	Hyper = 0x20,
	/// <summary>
	/// 0xBF sets the six named key bits (0x3F) plus Reserved2 (0x80) and leaves out Reserved1
	/// (0x40).
	/// </summary>
	AllModifiers = 0xBF,
	Reserved1 = 0x40,
	Reserved2 = 0x80
}
