/*
 * Maps polar data values to drawing coordinates in two stages. First, angle and radius are placed
 * in a logical width×height space centred at (width/2, height/2), with a maximum radius of
 * min(width, height)/2. XToLocation and YToLocation then scale that space into the pixel rectangle
 * Bounds, flipping Y. Angle values become fractions of a full turn through the angle axis's
 * GetRelativePosition, with StartAngle in degrees added, and radius values become fractions of the
 * maximum radius through the radial axis. Range checks, clamping and tick lists are passed
 * straight to the two axis objects, which must be set before those members are used.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

internal class PolarCoordinates
{
    private DegreeScaleDefaults angleAxis;
    private DefaultPolarStyle radialAxis;
    private float width = 1.0f;
    private float height = 1.0f;
    /// <summary>
    /// Bounds starts as a unit rectangle that matches the default 1×1 logical size, so by default X
    /// maps unchanged and Y maps to 1 − y.
    /// </summary>
    private RectangleF bounds = new RectangleF(0.0f, 0.0f, 1.0f, 1.0f);
    private float startAngle;
    public DegreeScaleDefaults AngleAxis
    {
        get
        {
            return angleAxis;
        }
        set
        {
            angleAxis = value;
        }
    }
    public DefaultPolarStyle RadialAxis
    {
        get
        {
            return radialAxis;
        }
        set
        {
            radialAxis = value;
        }
    }
    public float Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }
    public float Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
    public float Radius
    {
        get
        {
            return Math.Min(width, height) / 2.0f;
        }
    }
    public RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            this.bounds = value;
        }
    }
    public RectangleF PlotBounds
    {
        get
        {
            // Uses raw turn fractions at radius 1, bypassing both axes and StartAngle. A fraction
            // of 0.5 gives the leftmost point, 0 the rightmost, 0.25 the highest logical Y and
            // 0.75 the lowest, which YToLocation turns into the screen top and bottom. Example:
            // width 4, height 2 and Bounds (0,0,400,200) give radius 1, logical x from 1 to 3 and
            // y from 0 to 2, so PlotBounds is (100, 0, 200, 200).
            var xLeft = XToLocation(PointToX(0.5, 1.0, false, false));
            var yTop = YToLocation(PointToY(0.25, 1.0, false, false));
            float xRight = XToLocation(PointToX(0.0, 1.0, false, false));
            float yBottom = YToLocation(PointToY(0.75, 1.0, false, false));

            return new RectangleF(xLeft, yTop, xRight - xLeft, yBottom - yTop);
        }
    }
    public float StartAngle
    {
        get
        {
            return startAngle;
        }
        set
        {
            startAngle = value;
        }
    }
    public List<double> AngleMajorTicks
    {
        get
        {
            return this.angleAxis.MajorTickValues;
        }
    }
    public List<double> AngleMinorTicks
    {
        get
        {
            return this.angleAxis.MinorTickValues;
        }
    }
    public List<double> RadialMajorTicks
    {
        get
        {
            return this.radialAxis.MajorValues;
        }
    }
    public List<double> RadialMinorTicks
    {
        get
        {
            return this.radialAxis.MinorValues;
        }
    }
    public List<double> AngleLabelValues
    {
        get
        {
            return this.angleAxis.LabelTickValues;
        }
    }
    public List<double> RadialLabelValues
    {
        get
        {
            return this.radialAxis.CustomValues;
        }
    }
    public bool IsInRange(double angle, double radius)
    {
        return this.angleAxis.IsInRange(angle) && this.radialAxis.IsInRange(radius);
    }
    public bool IsRectInRange(
        double angleMin, double radiusMin, double angleMax, double radiusMax)
    {
        return this.angleAxis.OverlapsRange(angleMin, angleMax) && this.radialAxis.OverlapsRange(radiusMin, radiusMax);
    }
    public double ScaleAngle(double angle)
    {
        return this.angleAxis.ClampToRange(angle);
    }
    public double ScaleRadius(double radius)
    {
        return this.radialAxis.ClampToRange(radius);
    }
    public double AngleToDegrees(double angle)
    {
        return ValueToDegrees(angle, true);
    }
    public float GetRadius(double radius)
    {
        return ValueToRadiusPixels(radius, true);
    }
    public float GetPointX(double angle, double radius)
    {
        return PointToX(angle, radius, true, true);
    }
    public float GetPointY(double angle, double radius)
    {
        return PointToY(angle, radius, true, true);
    }
    public double ValueToDegrees(double angle, bool scale)
    {
        if (scale)
        {
            angle = this.angleAxis.GetRelativePosition(angle);
        }
        // With scale false the angle is treated as a fraction of a turn: 0.25 with StartAngle 90
        // gives 0.25 × 360 + 90 = 180 degrees.
        return angle * 360.0 + this.startAngle;
    }
    public float ValueToRadiusPixels(double radius, bool scale)
    {
        // Example: a relative radius of 0.5 in a 300×200 space gives 100 × 0.5 = 50.
        float max = Math.Min(this.width, this.height) / 2.0f;

        if (scale)
        {
            radius = radialAxis.GetRelativePosition(radius);
        }

        return max * (float)radius;
    }
    public float PointToX(
        double angle, double radius, bool scaleAngle, bool scaleRadius)
    {
        float x = this.width / 2.0f;
        float size = Math.Min(this.width, this.height) / 2.0f;

        if (scaleAngle)
        {
            // StartAngle is in degrees, so it is divided by 360 to match the fraction-of-a-turn
            // scale; when scaleAngle is false, StartAngle is not added.
            angle = this.angleAxis.GetRelativePosition(angle) + this.startAngle / 360.0;
        }

        if (scaleRadius)
        {
            radius = this.radialAxis.GetRelativePosition(radius);
        }

        // Angle 0 points along +X, and growing fractions turn toward +Y, which YToLocation's flip
        // places upward on screen.
        return x + size * (float)(radius * Math.Cos(angle * 2 * Math.PI));
    }
    public float PointToY(
        double angle, double radius, bool scaleAngle, bool scaleRadius)
    {
        float y = this.height / 2.0f;
        float size = Math.Min(this.width, this.height) / 2.0f;

        if (scaleAngle)
        {
            angle = this.angleAxis.GetRelativePosition(angle) + this.startAngle / 360.0;
        }

        if (scaleRadius)
        {
            radius = this.radialAxis.GetRelativePosition(radius);
        }

        return y + size * (float)(radius * Math.Sin(angle * 2 * Math.PI));
    }
    /// <summary>
    /// Scales a length only, without the Bounds offset; XToLocation adds Bounds.X when converting a
    /// position.
    /// </summary>
    public float WidthToPixels(float w)
    {
        return w / this.width * this.bounds.Width;
    }
    public float HeightToPixels(float h)
    {
        return h / this.height * this.bounds.Height;
    }
    public float XToLocation(float x)
    {
        return this.bounds.X + x / this.width * this.bounds.Width;
    }
    public float YToLocation(float y)
    {
        // Y is flipped: logical 0 lands on the bottom edge of Bounds and the full logical height
        // on the top edge.
        return this.bounds.Y + this.bounds.Height - y / this.height * this.bounds.Height;
    }
}
