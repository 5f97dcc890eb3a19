using System.ComponentModel.Design;
using System.Windows.Forms;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

/// <summary>
/// Scroll directions None, Horizontal and Vertical. The enum has no Flags attribute, so no combined
/// member exists.
/// </summary>
internal enum ScrollMode
{
	None = 0,
	Horizontal = 1,
	Vertical = 2
}
