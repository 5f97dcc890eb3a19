/*
 * Decides whether two points are close enough to count as one tap, with pixel limits divided by
 * the display's DPI scale.
 */
using System;
using System.Drawing;

static class TapTolerance
{
	//Point check
	#region CallBack=Static

	public static bool IsWithinTapTolerance(Point first, Point second)
	{
		float limitX = 10f / NativeTouchMethods.GetDpiScale(null).X;
		float limitY = 10f / NativeTouchMethods.GetDpiScale(null).Y;
		float radiusX = 12f / NativeTouchMethods.GetDpiScale(null).Y;
		float radiusY = 12f / NativeTouchMethods.GetDpiScale(null).Y;

		int dx = first.X - second.X;
		int dy = first.Y - second.Y;

		// At scale 1, dx=3 and dy=4 pass: 3<10, 4<10, and the rounded-up distance 5 is below 12.
		return (Math.Abs(dx) < limitX && Math.Abs(dy) < limitY &&
				Math.Ceiling(Math.Sqrt(dx * dx + dy * dy)) < Math.Min(radiusX, radiusY));

	}
	#endregion CallBack=Static
}
