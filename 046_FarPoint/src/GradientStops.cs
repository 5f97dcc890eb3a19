using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;

internal static class GradientStops
{
	/// <summary>
	/// Builds the stops for variants 1-4. A Circle style always gets start at 0 and end at 1.
	/// Variant 3 gives start, end, start at 0, 0.5 and 1. Variant 4 swaps the colors. Any other
	/// variant returns null.
	/// </summary>
	public static SchemeGradientStop[] CreateGradientStops(int variant, GradientStyle style, SchemeColor startColor, SchemeColor endColor)
	{
		if (style == GradientStyle.Circle)
		{
			return new SchemeGradientStop[] {
				new SchemeGradientStop(startColor, 0),
				new SchemeGradientStop(endColor, 1)
			};
		}
		switch (variant)
		{
			case 1:
				return new SchemeGradientStop[] {
					new SchemeGradientStop(startColor, 0),
					new SchemeGradientStop(endColor, 1)
				};
			case 2:
				// Only DiagonalUpright reverses the colors for variant 2.
				if (style == GradientStyle.DiagonalUpright)
					return new SchemeGradientStop[] {
						new SchemeGradientStop(endColor, 0),
						new SchemeGradientStop(startColor, 1)
					};
				return new SchemeGradientStop[] {
					new SchemeGradientStop(startColor, 0),
					new SchemeGradientStop(endColor, 1)
				};
			case 3:
				return new SchemeGradientStop[] {
					new SchemeGradientStop(startColor, 0),
					new SchemeGradientStop(endColor, 0.5),
					new SchemeGradientStop(startColor, 1)
				};
			case 4:
				return new SchemeGradientStop[] {
					new SchemeGradientStop(endColor, 0),
					new SchemeGradientStop(startColor, 0.5),
					new SchemeGradientStop(endColor, 1)
				};
			default:
				return null;
		}
    }
	/// <summary>
	/// Reverses CreateGradientStops. For variants 3 and 4 the middle stop holds one of the colors:
	/// stops [B, A, B] with variant 4 give start A and end B.
	/// </summary>
	public static void GetGradientColors(int variant, GradientStyle style, SchemeGradientStop[] stops, out SchemeColor startColor, out SchemeColor endColor)
	{
		if (style != GradientStyle.Circle)
		{
			switch (variant)
			{
				case 1:
					break;
				case 2:
					if (style == GradientStyle.DiagonalUpright)
					{
						startColor = stops[1].Color;
						endColor = stops[0].Color;
						return;
					}
					break;
				case 3:
					startColor = stops[0].Color;
					endColor = stops[1].Color;
					return;
				case 4:
					startColor = stops[1].Color;
					endColor = stops[0].Color;
					return;
				default:
					break;
			}
		}
		// Covers Circle, variants 1 and 2 other than DiagonalUpright, and unknown variants, using
		// the first and last stops.
		startColor = stops[0].Color;
		endColor = stops[stops.Length - 1].Color;
	}
}
