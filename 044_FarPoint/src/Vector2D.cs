/*
 * A mutable 2D float vector for point differences, translation, scaling and direction angles in
 * degrees. A vector built from two points holds end minus start, and FromPointsFlippedY also
 * negates its Y part. Angle resolves the quadrant itself and passes radians to
 * ToNormalizedDegrees, which gives Angle results in [0, 360).
 */
using System;
using System.Drawing;

internal class Vector2D
{
    private float x;

    private float y;

    public float X
    {
        get
        {
            return this.x;
        }
        set
        {
            this.x = value;
        }
    }

    public float Y
    {
        get
        {
            return this.y;
        }
        set
        {
            this.y = value;
        }
    }

    public float Length
    {
        get
        {
            // Euclidean length sqrt(x² + y²); for example, (3, 4) gives 5.
            float num = (float)Math.Pow((double)this.x, 2.0);
            num += (float)Math.Pow((double)this.y, 2.0);
            return (float)Math.Sqrt((double)num);
        }
    }

    public Vector2D Normalized
    {
        get
        {
            float length = this.Length;
            // For a zero vector both components become NaN (0/0 in float).
            return new Vector2D(this.x / length, this.y / length);
        }
    }

    public PointF Translate(PointF point)
    {
        return new PointF(point.X + this.x, point.Y + this.y);
    }

    public static float Dot(Vector2D first, Vector2D second)
    {
        return first.X * second.X + first.Y * second.Y;
    }

    public Vector2D(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2D()
    {
    }

    public Vector2D(PointF start, PointF end)
    {
        this.x = end.X - start.X;
        this.y = end.Y - start.Y;
    }

    public Vector2D Perpendicular
    {
        get
        {
            // Swapping the components and negating the new y rotates by 90 degrees: (1, 0) becomes
            // (0, -1).
            return new Vector2D(this.y, -this.x);
        }
    }

    /// <summary>
    /// Changes this instance in place, unlike + and Normalized, which return new vectors.
    /// </summary>
    public void Scale(float factor)
    {
        this.x *= factor;
        this.y *= factor;
    }

    public static Vector2D operator +(Vector2D first, Vector2D second)
    {
        return new Vector2D(first.x + second.x, first.y + second.y);
    }

    public double Angle()
    {
        double theta = 0.0;
        // Quadrants are handled like atan2: (-1, 1) gives atan(-1) = -π/4, plus π is 3π/4, which
        // is 135 degrees. The zero vector reaches the final else and gives 0.
        if (this.x > 0f)
        {
            theta = Math.Atan((double)(this.y / this.x));
        }
        else if (this.x < 0f && this.y >= 0f)
        {
            theta = Math.Atan((double)(this.y / this.x)) + 3.141592653589793;
        }
        else if (this.x < 0f && this.y < 0f)
        {
            theta = Math.Atan((double)(this.y / this.x)) - 3.141592653589793;
        }
        else if (this.x == 0f && this.y > 0f)
        {
            theta = 1.5707963267948966;
        }
        else if (this.x == 0f && this.y < 0f)
        {
            theta = -1.5707963267948966;
        }
        else
        {
            theta = 0.0;
        }
        return ToNormalizedDegrees(theta);
    }

    public static double ToRadians(double degrees)
    {
        return 3.141592653589793 * degrees / 180.0;
    }

    public static double ToNormalizedDegrees(double radians)
    {
        // Negative results get 360 added until they are non-negative, so -90 becomes 270; positive
        // values stay as they are, so 400 stays 400.
        radians *= 57.29577951308232;
        if (radians < 0.0)
        {
            while (radians < 0.0)
            {
                radians += 360.0;
            }
        }
        return radians;
    }

    public static Vector2D FromPointsFlippedY(PointF start, PointF end)
    {
        Vector2D vector = new Vector2D(start, end);
        // Only y is negated: start (0, 0) and end (1, 2) give (1, -2).
        vector.y = -vector.y;
        return vector;
    }
}
