using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;

/// <summary>
/// Used to limit rectangle coordinates to a reasonable range.
/// Large values inside a RectangleF can cause a drawing operation to fail without any exceptions being thrown.
/// </summary>
internal class RectangleClamp
{
    /// <summary>
    /// Only left and top are raised to MinCoordinate, and only width and height are lowered to
    /// MaxCoordinate. There is no upper limit on position and no lower limit on size.
    /// </summary>
    private const int MaxCoordinate = 50000000;
    private const int MinCoordinate = -10000000;

    /// <summary>
    /// Returns a new RectangleF which consists of the components passed.
    /// </summary>
    public static RectangleF CreateClampedRectangleF(float leftFloat, float topFloat, float widthFloat, float heightFloat)
    {
        float left = leftFloat;
        float top  = topFloat;
        float width = widthFloat;
        float height = heightFloat;

        if (leftFloat < MinCoordinate || topFloat < MinCoordinate)
        {
            // Max leaves the coordinate that is already in range unchanged. For example, (-2e7, 5)
            // becomes (-1e7, 5).
            left = Math.Max(leftFloat, MinCoordinate);
            top = Math.Max(topFloat, MinCoordinate);
        }

        if (widthFloat > MaxCoordinate || heightFloat > MaxCoordinate)
        {
            // For example, a width of 6e7 becomes 5e7, while a height of 300 stays 300.
            width = Math.Min(widthFloat, MaxCoordinate);
            height = Math.Min(heightFloat, MaxCoordinate);
        }
        
        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Returns a new Rectangle which consists of the components passed.
    /// </summary>
    public static Rectangle CreateClampedRectangle(int left, int top, int width, int height)
    {
        // Ints above 2^24 may lose precision in the float conversion. Rectangle.Round then rounds
        // each value to the nearest int.
        RectangleF dblRect = CreateClampedRectangleF((float)left, (float)top, (float)width, (float)height);

        return Rectangle.Round(dblRect);
    }

    /// <summary>
    /// Returns a new Rectangle with all passed coordinates clipped to be within allowed values.
    /// </summary>
    public static Rectangle ClampRectangle(Rectangle p)
    {
        return CreateClampedRectangle(p.X, p.Y, p.Width, p.Height);
    }

    /// <summary>
    /// Returns a new RectangleF with all passed coordinates clipped to be within allowed values.
    /// </summary>
    public static RectangleF ClampRectangleF(RectangleF p)
    {
        return CreateClampedRectangleF(p.X, p.Y, p.Width, p.Height);
    }

    
}
