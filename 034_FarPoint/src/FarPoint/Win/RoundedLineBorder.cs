namespace FarPoint.Win
{
	using global::System;
	using global::System.ComponentModel;
	using global::System.ComponentModel.Design.Serialization;
	using global::System.Drawing;
	using global::System.Drawing.Drawing2D;

	/// <summary>
	/// Provides a line border with rounded corners for an <see cref="IBorder">border element</see>.
	/// </summary>
	/// <remarks>
	/// <para>An <i>element</i> is a graphical item in a window, implemented by FarPoint.Win, which can have a border. A border is an area of an element between its outside edge and its inside edge.</para>
	/// <para>Interface <see cref="IBorder"/> provides properties and methods that control border behavior.</para>
	/// <para>Class <see cref="RoundedLineBorder"/> implements <see cref="IBorder"/>.</para>
	/// <para>Class <see cref="RoundedLineBorder"/> implements <see cref="Clone"/> provided by <see cref="System.ICloneable"/> to make a deep copy of a border.</para>
	/// </remarks>
	[TypeConverter(typeof(BorderConverter))]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[Serializable()]
	public class RoundedLineBorder : LineBorder
	{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    public RoundedLineBorder(Color color) : this(color, 1) {}

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    public RoundedLineBorder(Color color, int thickness) : base(color, thickness)
		{
      // The base constructor has already rejected a negative thickness, so this check never
      // throws.
      if (thickness < 0) {
        throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidThickness"));
      }
		}

		/// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <param name="left">true to display a bevel along the "left" border edge. Otherwise, false.</param>
    /// <param name="top">true to display a bevel along the "top" border edge. Otherwise, false.</param>
    /// <param name="right">true to display a bevel along the "right" border edge. Otherwise, false.</param>
    /// <param name="bottom">true to display a bevel along the "bottom" border edge. Otherwise, false.</param>
    public RoundedLineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom) : base(color, thickness, left, top, right, bottom)
		{
      if (thickness < 0) {
        throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidThickness"));
      }
		}

		/// <summary>
    /// Prevents an instantiation without parameters.
    /// </summary>
    internal RoundedLineBorder()
		{
    }

		/// <summary>
    /// Not used by users.
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Height of the outside border edge.</param>
    public override void Paint(Graphics g, int x, int y, int width, int height)
    {
      Paint(g, x, y, width, height, false);
    }

		/// <summary>
    /// Not used by users.
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    public override void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft)
    {
      // Painting bypasses the base straight-line painter and its DPI shortening, and draws stepped
      // one-pixel lines with round corners.
      PaintRounded(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft);
    }

    private void PaintRounded(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			var itemData = (object)null;

			// The state is saved before the clip is narrowed, so Restore undoes the clip for the
			// caller.
			itemData = g.Save();

			// The clip keeps corner circles and lines from spilling outside the element bounds.
			g.IntersectClip(new Region(new RectangleF(x, y, width, height)));


			Color color = grayscale ? ElementWindowless.ToGrayscale(this.Color) : this.Color;
			var pen = new Pen(color);
			var thickness = this.Thickness;
			if (rightToLeft ? Right : Left)
			{
				// Each side is drawn as thickness one-pixel lines, capped at the width or height
				// so a narrow element is not overdrawn. The lines stop thickness pixels short of
				// each end to leave room for the corners.
				for (int i = 0; i < thickness && i < width; ++i)
				{
					// For example, with thickness 2 and height 20, the lines at x and x+1 span
					// from y+2 to y+17.
					g.DrawLine(pen, x + i, y + thickness, x + i, y + height - thickness - 1);
				}
			}
			if (Top)
			{
				for (int j = 0; j < thickness && j < height; ++j)
				{
					g.DrawLine(pen, x + thickness, y + j, x + width - thickness - 1, y + j);
				}
			}
			if (rightToLeft ? Left : Right)
			{
				for (int k = 0; k < thickness && k < width; ++k)
				{
					g.DrawLine(pen, x + width - 1 - k, y + thickness, x + width - 1 - k, y + height - thickness - 1);
				}
			}
			if (Bottom)
			{
				for (int l = 0; l < thickness && l < height; ++l)
				{
					g.DrawLine(pen, x + thickness, y + height - 1 - l, x + width - thickness - 1, y + height - 1 - l);
				}
			}
			// An inset-aligned pen keeps the circle stroke within its bounding square.
			var pen1 = new Pen(color, thickness)
			{ Alignment = PenAlignment.Inset };
			// A zero thickness would give an empty arc rectangle, so the corners are skipped.
			if (thickness > 0)
			{
				// A quarter arc of a circle of diameter 2*thickness fills the corner, facing
				// outward, and only when both adjoining
				// sides are drawn.
				if ((rightToLeft ? Right : Left) && Top)
					g.DrawArc(pen1, x, y, thickness * 2, thickness * 2, 180, 90);
				if (Top && (rightToLeft ? Left : Right))
					g.DrawArc(pen1, x + width - (thickness * 2), y, thickness * 2, thickness * 2, 270, 90);
				if ((rightToLeft ? Left : Right) && Bottom)
					g.DrawArc(pen1, x + width - (thickness * 2), y + height - (thickness * 2), thickness * 2, thickness * 2, 0, 90);
				if (Bottom && (rightToLeft ? Right : Left))
					g.DrawArc(pen1, x, y + height - (thickness * 2), thickness * 2, thickness * 2, 90, 90);
			}
			pen1.Dispose();
			pen.Dispose();
			g.Restore(itemData);
		}

		/// <summary>
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    public override void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
    {
      PaintRounded(g, x, y, width, height, rightToLeft);
    }
  }
}
