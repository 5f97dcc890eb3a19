/*
 * Declares serializable access-right values. Read and Write are single bits, and ReadWrite (3) is
 * their bitwise union.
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
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Model.ValueTypes;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

[Serializable]
[Flags]
internal enum AccessFlags
{
	None = 0,
	Read = 1,
	Write = 2,
	ReadWrite = 3,
	Execute = 4,
	Print = 5,
	Copy = 6,
	Delete = 7,
	Modify = 8,
	Share = 9,
	Lock = 10,
	Hide = 11,
	Protect = 12,
	/// <summary>
	/// At 32768 (bit 15), Extended lies far above every other member.
	/// </summary>
	Extended = 32768
}
