using System;
using System.Drawing;

internal class RectangleBounds
{
    // Absolute value which should be considered max. Instead of Int32.MaxValue which has issues on some printers
    private const int MaxValue = 50000000;
    // Absolute value which should be considered min. Instead of Int32.MinValue which has issues on some printers
    private const int MinValue = -10000000;

    /// <summary>
    /// Creates a new rectangle with our maximums met
    /// </summary>
    public static RectangleF CreateClampedRectangleF(float x, float y, float width, float height)
    {
        float newX = x, newY = y, newWidth = width, newHeight = height;

        // Positions are only raised to the floor, never capped above. Checking both together is
        // harmless because Math.Max leaves an in-range coordinate unchanged.
        if ((x < -1.0E+7f) || (y < -1.0E+7f))
        {
            newX = (float)Math.Max(x, -1.0E+7f);
            newY = (float)Math.Max(y, -1.0E+7f);
        }
        // Sizes are only capped, so negative widths or heights pass through as given. For example,
        // a width of 6E+7 becomes 5E+7.
        if ((width > 50000000f) || (height > 50000000f))
        {
            newWidth = (float)Math.Min(width, 50000000f);
            newHeight = (float)Math.Min(height, 50000000f);
        }
        return new System.Drawing.RectangleF(newX, newY, newWidth, newHeight);
    }

    public static Rectangle CreateClampedRectangle(int x, int y, int width, int height)
    {
        // Ints widen to float, then round back. Values near the limits may shift slightly, since
        // float keeps only about seven significant digits.
        return System.Drawing.Rectangle.Round(CreateClampedRectangleF(x, y, width, height));
    }

    public static System.Drawing.Rectangle ClampRectangle(System.Drawing.Rectangle rect)
    {
        return CreateClampedRectangle(rect.X, rect.Y, rect.Width, rect.Height);
    }

    public static RectangleF ClampRectangleF(RectangleF rect)
    {
        return CreateClampedRectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    }
}
