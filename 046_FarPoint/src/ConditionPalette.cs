/*
 * Seven named Color values built from fixed RGB components and exposed as public static fields, so
 * any code can read them without an instance.
 */
using System.Drawing;

#region ConditionPalette

internal class ConditionPalette
{

	public static Color LightOrange = Color.FromArgb(255, 192, 111);
	public static Color Orange = Color.FromArgb(255, 171, 63);
	public static Color DeepOrange = Color.FromArgb(254, 128, 62);
	public static Color CoralOrange = Color.FromArgb(251, 140, 60);
	public static Color PaleCream = Color.FromArgb(255, 238, 194);
	public static Color Goldenrod = Color.FromArgb(241, 209, 77);
	/// <summary>
	/// Holds the same RGB components as DeepOrange, so the two compare equal as Color values.
	/// </summary>
	public static Color BurntOrange = Color.FromArgb(254, 128, 62);

	#region Constructor

	public ConditionPalette()
	{
	}

	#endregion

}
#endregion
