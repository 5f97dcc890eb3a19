/*
 * Two resize choices: Fixed, which is the zero default, and Resizable.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;

internal enum ResizeMode
{
	Fixed = 0,
	Resizable = 1
}
