using FarPoint.Win.Spread;

/// <summary>
/// Renders the selection border.
/// </summary>
internal sealed class DashedSelectionRenderer : ISelectionRenderer
{
    /// <summary>
    /// Packed ARGB value with full alpha, passed to Color.FromArgb for every border.
    /// </summary>
    private const int _borderColor = unchecked((int)0xFF326AC7);

    //Sets up the dashpattern, to be used if _dashedBorders is set to true
    private static readonly float[] _defaultDashPattern = new float[] { 7, 2 };
    private bool _dashedBorders;

    /// <summary>
    /// Initializes a new instance of the DashedSelectionRenderer class.
    /// </summary>
    /// <param name="dashedBorders">True to use dashed lines for the block borders; false to use plain lines for the block borders.</param>
    public DashedSelectionRenderer(bool dashedBorders)
    {
        _dashedBorders = dashedBorders;
    }

    /// <summary>
    /// Draws a selection border around the specified block. See <see cref="FarPoint.Win.Spread.ISelectionRenderer.PaintSelection"/>
    /// for more detail.
    /// </summary>
    public void PaintSelection(System.Drawing.Graphics g, int x, int y, int width, int height)
    {
        if (_dashedBorders)
        {
            //Save off the smoothing mode
            System.Drawing.Drawing2D.SmoothingMode originalSmoothingMode = g.SmoothingMode;
            // Anti-aliasing applies only to the dashed border, and the caller's mode is restored
            // after drawing.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(_borderColor), 1);
            // The pattern alternates 7 units of dash with 2 units of gap.
            p.DashPattern = _defaultDashPattern;
            // DrawRectangle covers one pixel beyond width and height, so subtracting 1 keeps the
            // border inside the block; a 10x10 block spans x to x+9.
            g.DrawRectangle(p, x, y, width - 1, height - 1);
            p.Dispose();
            //restore the original smoothing mode
            g.SmoothingMode = originalSmoothingMode;
        }
        else
        {
            System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(_borderColor), 1);
            g.DrawRectangle(p, x, y, width - 1, height - 1);
            p.Dispose();
        }
    }
}
