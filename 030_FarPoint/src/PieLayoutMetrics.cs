/*
 * Two helpers convert a nominal pie space of Width by Height units into drawing coordinates.
 * PieLayoutMetrics takes a circle whose radius is half the shorter side and scales it into Bounds,
 * giving the centre and a separate radius per axis. PieScaleMapper maps a normalized value onto
 * Extent.
 */
using System;
using System.Drawing;

internal class PieLayoutMetrics
{
    #region - Private Field -

    private float width = 1;
    private float height = 1;
    private RectangleF bounds = new RectangleF(0f, 0f, 1f, 1f);

    #endregion

    #region - Public Propery  -
    public float Width
    {
        get { return this.width; }
        set { this.width = value; }
    }
    public float Height
    {
        get { return this.height; }
        set { this.height = value; }
    }


    public RectangleF Bounds
    {
        get { return this.bounds; }
        set { this.bounds = value; }
    }
    #endregion

    #region - Calc Public Propery -
    public float HalfWidth
    {
        get { return this.width / 2f; }
    }
    public float HalfHeight
    {
        get { return this.height / 2f; }
    }
    public float Radius
    {
        get { return Math.Min(this.width, this.height) / 2f; }
    }

    /// <summary>
    /// Reduces to Bounds.X + Bounds.Width / 2 when Width is non-zero; a zero Width yields NaN.
    /// </summary>
    public float CenterX
    {
        get { return this.bounds.X + this.HalfWidth / this.width * this.bounds.Width; }
    }
    public float CenterY
    {
        get { return this.bounds.Y + this.HalfHeight / this.height * this.bounds.Height; }
    }
    /// <summary>
    /// Each axis scales the shared radius by its own ratio: Width 4, Height 2 and Bounds 200 by 100
    /// give Radius 1, RadiusX 50 and RadiusY 50.
    /// </summary>
    public float RadiusX
    {
        get { return this.Radius / this.width * this.bounds.Width; }
    }
    public float RadiusY
    {
        get { return this.Radius / this.height * this.bounds.Height; }
    }
    #endregion
}

/// <summary>
/// Unlike PieLayoutMetrics, Bounds here starts empty and Extent starts at zero.
/// </summary>
internal class PieScaleMapper
{
    #region - Private Field -

    private float width = 1;
    private float height = 1;
    private float extent;
    private RectangleF bounds;

    #endregion

    #region - Public Propery  -

    public float Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    public float Height
    {
        get { return this.height; }
        set { this.height = value; }
    }

    public float Extent
    {
        get { return this.extent; }
        set { this.extent = value; }
    }

    public RectangleF Bounds
    {
        get { return this.bounds; }
        set { this.bounds = value; }
    }
    #endregion

    #region - Calc Public Propery -
    public float HalfWidth
    {
        get { return this.width / 2f; }
    }
    public float HalfHeight
    {
        get { return this.height / 2f; }
    }
    public float Radius
    {
        get { return Math.Min(this.width, this.height) / 2f; }
    }

    #endregion

    #region - Public Method -
    /// <summary>
    /// When Width is less than Height, the value scales directly onto Extent; otherwise it is
    /// centred on Extent / 2 and shrunk by Height / Width.
    /// </summary>
    public float MapToExtent(double value, bool flag)
    {
        if (this.width < this.height)
        {
            return (float)(value * this.extent);
        }

        // With Extent 100, Width 4 and Height 2, value 1 gives 50 + 0.5 * 100 * 0.5 = 75, and
        // value 0 gives 25.
        return this.extent / 2 + (float)((value - 0.5) * this.extent * (this.height / this.width));
    }
    #endregion
}
