using System;
using System.Drawing;

/// <summary>
/// Angle and bounds arithmetic of the Excel shape exchange. Excel keeps angles, opacities and text
/// sizes of shapes as 16.16 fixed-point numbers, and keeps the box of a shape turned by 45 to 135
/// (or 225 to 315) degrees as the turned box.
/// </summary>
internal static class RotationMath
{
    private const float FixedPointOne = 65536f;

    /// <summary>
    /// Reads a 16.16 fixed-point value: 65536 gives 1, 2949120 gives 45.
    /// </summary>
    internal static float FromFixedPoint(int value)
    {
        return value / FixedPointOne;
    }

    /// <summary>
    /// Writes a value as 16.16 fixed point, rounded to the nearest unit: 0.5 gives 32768.
    /// </summary>
    internal static int ToFixedPoint(float value)
    {
        return (int)Math.Round(value * FixedPointOne);
    }

    /// <summary>
    /// Whether a shape turned by this angle lies on its side, so that its stored box has width and
    /// height exchanged: from 45 up to 135 degrees and from 225 up to 315 degrees (any angle is
    /// brought into 0..360 first).
    /// </summary>
    internal static bool IsSidewaysAngle(float angle)
    {
        float a = angle % 360f;
        if (a < 0f)
            a += 360f;
        return (a >= 45f && a < 135f) || (a >= 225f && a < 315f);
    }

    /// <summary>
    /// Turns the box about its centre by the angle (degrees) and replaces it with the smallest
    /// upright box holding the turned one. A quarter turn exchanges width and height.
    /// </summary>
    internal static void RotateBounds(float angle, ref RectangleF bounds)
    {
        double radians = angle * Math.PI / 180.0;
        double cos = Math.Abs(Math.Cos(radians));
        double sin = Math.Abs(Math.Sin(radians));
        double width = bounds.Width * cos + bounds.Height * sin;
        double height = bounds.Width * sin + bounds.Height * cos;
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        bounds = new RectangleF((float)(centerX - width / 2.0), (float)(centerY - height / 2.0), (float)width, (float)height);
    }
}
