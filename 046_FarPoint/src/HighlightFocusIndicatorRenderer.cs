/*
 * Draws a selection frame in one colour with optional square grips at its corners and tints the
 * area inside with a translucent background. Paint hands frames larger than one pixel on both axes
 * to the flat base renderer, which calls the FillInterior override here, then draws its own
 * outline and corner squares on top, sized from the DPI. Corners selects which corners get grips,
 * IsInset switches to a thicker outline with larger grips, and ShowDrag returns false so the base
 * never draws its drag handle.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class HighlightFocusIndicatorRenderer : FlatFocusIndicatorRenderer
{
    #region Properties

    #region Color
    /// <summary>
    /// Backing field for IsInset; when true, Paint uses a 2-pixel pen and enlarges each grip by one
    /// pixel.
    /// </summary>
    private bool showTouchGrip;

    /// <summary>
    /// The base constructor's assignment to Color is dispatched to this override, and C# runs this
    /// initializer before the base constructor, so the colour passed up the chain ends up in this
    /// field.
    /// </summary>
    private Color color = Color.Empty;

    /// <summary>
    /// Gets or sets the Color of the focus indicator.
    /// </summary>
    public override Color Color
    {
        get
        {
            return color;
        }
        // Unlike the base setter, Color.Empty is stored as is, which makes Paint draw nothing and
        // FillInterior skip the tint.
        set
        {
            color = value;
        }
    }
    #endregion


    public bool IsInset
    {
        get
        {
            return showTouchGrip;
        }
        set
        {
            showTouchGrip = value;
        }
    }

    /// <summary>
    /// Bold selects the upper-left grip, Italic the lower-left, Underline the upper-right and
    /// Strikethrough the lower-right.
    /// </summary>
    private Style2 tgtype = Style2.All;

    public Style2 Corners
    {
        get
        {
            return tgtype;
        }
        set
        {
            tgtype = value;
        }
    }
    #endregion

    internal virtual int HandleSize
    {
        get
        {
            return 5;
        }
    }

    #region Constructors
    /// <summary>
    /// Uses the default thickness, an opaque frame colour and the same RGB at alpha 20 as
    /// background, which FillInterior paints as the tint.
    /// </summary>
    internal HighlightFocusIndicatorRenderer(Style2 corners) : this(corners, false) { }

    /// <summary>
    /// Initializes a new instance of the HighlightFocusIndicatorRenderer class
    /// </summary>
    internal HighlightFocusIndicatorRenderer(Style2 corners, bool showDrag) : base(FlatFocusIndicatorRenderer.DefaultThickness, System.Drawing.Color.FromArgb(255, 50, 106, 199), System.Drawing.Color.FromArgb(20, 50, 106, 199), showDrag)
    {
        tgtype = corners;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Shrinks the rectangle to lie inside the drawn edges, one pixel at top and left and two at
    /// right and bottom; for example (10, 20, 50, 30) with all edges becomes (11, 21, 47, 27).
    /// </summary>
    internal override void FillInterior(System.Drawing.Graphics g, Rectangle r, bool left, bool top, bool right, bool bottom)
    {
        if (!color.IsEmpty)
        {
            System.Drawing.Color back = BackColor;
            if (!back.IsEmpty)
            {
                if (top)
                {
                    r.Y++;
                    r.Height--;
                }
                if (left)
                {
                    r.X++;
                    r.Width--;
                }
                if (right)
                {
                    r.Width -= 2;
                }
                if (bottom)
                {
                    r.Height -= 2;
                }
                using (System.Drawing.Brush b = new System.Drawing.SolidBrush(back))
                {
                    g.FillRectangle(b, r);
                }
            }
        }
    }

    #region Paint
    /// <summary>
    /// Renders a focus indicator.
    /// </summary>
    /// <param name="g">The Graphics object to paint with.</param>
    /// <param name="x">The x-position of the focus.</param>
    /// <param name="y">The y-position of the focus.</param>
    /// <param name="width">The width of the focus.</param>
    /// <param name="height">The height of the focus.</param>
    /// <param name="left">True to draw the left border; otherwise false.</param>
    /// <param name="top">True to draw the top border; otherwise false.</param>
    /// <param name="right">True to draw the right border; otherwise false.</param>
    /// <param name="bottom">True to draw the bottom border; otherwise false.</param>
    public override void Paint(System.Drawing.Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
    {
        Paint(g, x, y, width, height, left, top, right, bottom, null);
    }

    internal override void Paint(System.Drawing.Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom, CellRange range)
    {
        if (Color.IsEmpty)
        {
            return;
        }

        Rectangle orig;
        float ratio;
        int size, half_size;
        Rectangle rUL, rLL, rUR, rLR;

        // A frame one pixel wide or high skips the base bars; orig moves one pixel up and left,
        // and one more on each axis whose size is 1.
        if (width != 1 && height != 1)
        {
            base.Paint(g, x, y, width, height, left, top, right, bottom, range);
            orig = new Rectangle(x - 1, y - 1, width, height);
        }
        else
        {
            int xx = x - 1;
            int yy = y - 1;

            if (width == 1)
            {
                xx -= 1;
            }
            if (height == 1)
            {
                yy -= 1;
            }

            orig = new Rectangle(xx, yy, width, height);
        }

        Rectangle bnds = orig;
        // Grip size scales with DPI and rounds up: 5 at 96 DPI, 7 at 120 and 8 at 144.
        ratio = g.DpiX / 96f;
        size = (int)Math.Ceiling(5f * ratio);
        bnds.Inflate(size >> 1, size >> 1);

        //If the visible area does not intersect the body of the frame, return.
        if (!g.IsVisible(bnds))
            return;

        half_size = (size / 2);

        // With width or height 1 the right or bottom coordinate collapses onto the left or top, so
        // paired grips overlap; each grip is centred on its corner, so at 96 DPI a corner at (100,
        // 50) gives a 5-pixel square from (98, 48).
        int xLeft = orig.Left;
        int xRight = width == 1 ? xLeft : orig.Right;
        int yTop = orig.Top;
        int yBottom = height == 1 ? yTop : orig.Bottom;

        rUL = new Rectangle(xLeft - half_size, yTop - half_size, size, size);
        rLL = new Rectangle(xLeft - half_size, yBottom - half_size, size, size);
        rUR = new Rectangle(xRight - half_size, yTop - half_size, size, size);
        rLR = new Rectangle(xRight - half_size, yBottom - half_size, size, size);

        using (System.Drawing.Brush b = new System.Drawing.SolidBrush(Color))
        {
            // Undoes the one-pixel shift made above, regrows orig, trims one pixel from each side
            // whose edge is not drawn, and grows each grip one pixel outward on both axes.
            if (showTouchGrip)
            {
                orig.X += 1; // WG-18142 - Expand the drag region back to its original size because of the limited space of the rendered region.
                orig.Y += 1;

                if (width > 1)
                    orig.Width -= 1; // WG-18142

                if (height > 1)
                    orig.Height -= 1; // WG-18142

                orig.Inflate(width == 1 ? 0 : 1, height == 1 ? 0 : 1);

                if (width == 1)
                    orig.X -= 1;
                if (height == 1)
                    orig.Y -= 1;

                if (!left)
                {
                    orig.Width--;
                    orig.X++;
                }

                if (!top)
                {
                    orig.Height--;
                    orig.Y++;
                }

                if (!right)
                    orig.Width -= 1;

                if (!bottom)
                    orig.Height -= 1;

                rUL.Width++;
                rUL.Height++;
                rUL.X--;
                rUL.Y--;

                rLL.Width++;
                rLL.Height++;
                rLL.X--;

                rUR.Width++;
                rUR.Height++;
                rUR.Y--;

                rLR.Width++;
                rLR.Height++;
            }

            // Inflating by half the pen width adds 1 pixel for the 2-pixel pen and 0 for the
            // 1-pixel pen, because the cast truncates 0.5 to 0.
            using (System.Drawing.Pen p = new System.Drawing.Pen(b, showTouchGrip ? 2 : 1))
            {
                orig.Inflate((int)(p.Width / 2), (int)(p.Width / 2));
                if (left && right && top && bottom)
                {
                    if (width == 1)
                    {
                        g.DrawLine(p, orig.Location, new System.Drawing.Point(orig.Left, orig.Bottom));
                    }
                    else if (height == 1)
                    {
                        g.DrawLine(p, orig.Location, new System.Drawing.Point(orig.Right, orig.Top));
                    }
                    else
                    {
                        g.DrawRectangle(p, orig);
                    }
                }
                else
                {
                    if (left)
                    {
                        g.DrawLine(p, orig.Location,
                                          new System.Drawing.Point(orig.X, orig.Bottom));
                    }
                    if (right)
                    {
                        g.DrawLine(p,
                                   new System.Drawing.Point(orig.Right, orig.Top),
                                   new System.Drawing.Point(orig.Right, orig.Bottom));
                    }
                    if (top)
                    {
                        g.DrawLine(p, orig.Location,
                                          new System.Drawing.Point(orig.Right, orig.Top));
                    }
                    if (bottom)
                    {
                        g.DrawLine(p,
                                   new System.Drawing.Point(orig.Left, orig.Bottom),
                                   new System.Drawing.Point(orig.Right, orig.Bottom));
                    }
                }
            }

            // A grip needs both edges at its corner and its flag. Inflating by 1 and taking a
            // pixel off width and height makes DrawRectangle, which covers width+1 pixels, trace a
            // white border one pixel outside the filled square.
            if (left && top && (tgtype & Style2.Bold) == Style2.Bold)
            {
                g.FillRectangle(b, rUL);
                rUL.Inflate(1, 1);
                rUL.Width--;
                rUL.Height--;
                g.DrawRectangle(System.Drawing.Pens.White, rUL);
            }

            if (left && bottom && (tgtype & Style2.Italic) == Style2.Italic)
            {
                g.FillRectangle(b, rLL);
                rLL.Inflate(1, 1);
                rLL.Width--;
                rLL.Height--;
                g.DrawRectangle(System.Drawing.Pens.White, rLL);
            }

            if (right && top && (tgtype & Style2.Underline) == Style2.Underline)
            {
                g.FillRectangle(b, rUR);
                rUR.Inflate(1, 1);
                rUR.Width--;
                rUR.Height--;
                g.DrawRectangle(System.Drawing.Pens.White, rUR);
            }

            if (right && bottom && (tgtype & Style2.Strikethrough) == Style2.Strikethrough)
            {
                g.FillRectangle(b, rLR);
                rLR.Inflate(1, 1);
                rLR.Width--;
                rLR.Height--;
                g.DrawRectangle(System.Drawing.Pens.White, rLR);
            }
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Stops the base Paint from drawing its drag handle square; the white inner lines still follow
    /// the showDrag value given to the constructor.
    /// </summary>
    internal override bool ShowDrag
    {
        get
        {
            return false;
        }
    }
}
