/*
 * Creates a new 9-point Meiryo UI font on every call.
 */
using FarPoint.Win;
using System.Windows.Forms;
using System.Drawing;

internal static class FontFactory
{

	public static Font CreateDefaultFont()
	{
		return new System.Drawing.Font( "Meiryo UI", 9.0F );
	}
}
