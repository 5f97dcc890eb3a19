using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Renders an edge focus indicator.
/// </summary>
internal class EdgeFocusIndicatorRenderer : IFocusIndicatorRenderer
{
	#region Classes

	/// <summary>
	/// Specifies how the focus indicator is drawn.
	/// </summary>
	internal enum FocusStyle
	{
		Vertical = 0,
		Horizontal = 1,
		Box = 2
	}
	#endregion

	#region Constants

	/// <summary>
	/// Default thickness in pixels.
	/// </summary>
	public const int LineThickness = 3;

	public const int ArrowLength = 20;

	#endregion

	#region Fields
	private FocusStyle _style;
	#endregion

	#region Properties

	#region Orientation
	internal FocusStyle Style
	{
		get
		{
			return this._style;
		}
		set
		{
			this._style = value;
		}
	}
	#endregion

	#endregion
	#region Methods

	#region IFocusIndicatorRenderer Members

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
	public void Paint(System.Drawing.Graphics g, 
		int x, int y, int width, int height, 
		bool left, bool top, 
		bool right, bool bottom)
	{
		// The graphics state is restored at the end, so the caller's settings are left as they
		// were.
		GraphicsState gs = g.Save();
		System.Drawing.Color lineColor = System.Drawing.Color.FromArgb(33, 115, 70);
		if (width > 0 && height > 0)
		{
			// The pen is at most 3 pixels and never wider than the cell; the origin moves back by
			// half the pen so the line centres on the cell edge.
			int t = Math.Min(LineThickness, Math.Min(width, height));
			System.Drawing.Pen pen1 = new System.Drawing.Pen(lineColor, t);
			x = x - t / 2;
			y = y - t / 2;
			if (this.Style != FocusStyle.Box)
			{
				Point pp1;
				Point pp2;
				if (this.Style == FocusStyle.Vertical)
				{
					// With no bottom edge the line is extended by 2 pixels to run into the next
					// cell.
					if ((bottom == false))
						height = height + 2;
					if ((left))
					{
						pp1 = new Point(x, y);
						pp2 = new Point(x, y + height);
					}
					else
					{
						pp1 = new Point(x + width, y);
						pp2 = new Point(x + width, y + height);
					}

					g.DrawLine(pen1, pp1, pp2);

					// Top and bottom end caps are 20-pixel cross bars centred on the line ends.
					if ((top))
						g.DrawLine(pen1, pp1.X - 10, pp1.Y, pp1.X + 10, pp1.Y);
					if ((bottom))
						g.DrawLine(pen1, pp2.X - 10, pp2.Y, pp2.X + 10, pp2.Y);
				}
				else
				{
					// Horizontal style mirrors the vertical one: the line is extended when there
					// is no right edge, and left and right get vertical caps.
					if ((right == false))
						width = width + 2;
					if ((top))
					{
						pp1 = new Point(x, y);
						pp2 = new Point(x + width, y);
					}
					else
					{
						pp1 = new Point(x, y + height);
						pp2 = new Point(x + width, y + height);
					}
					g.DrawLine(pen1, pp1, pp2);
					if ((left))
						g.DrawLine(pen1, pp1.X, pp1.Y - 10, pp1.X, pp1.Y + 10);
					if ((right))
						g.DrawLine(pen1, pp2.X, pp2.Y - 10, pp2.X, pp2.Y + 10);
				}
			}
			else
			{
				if ((left))
					g.DrawLine(pen1, x, y, x, y + height);
				// Top and bottom lines overhang by 1 pixel on the left and 2 on the right so they
				// meet the side lines at the corners.
				if ((top))
					g.DrawLine(pen1, x - 1, y, x + width + 2, y);
				if ((right))
					g.DrawLine(pen1, x + width, y, x + width, y + height);
				if ((bottom))
					g.DrawLine(pen1, x - 1, y + height, x + width + 2, y + height);
			}
			pen1.Dispose();
		}
		g.Restore(gs);
	}
	#endregion

	/// <summary>
	/// Returns the size of the end cap for a style, and Size.Empty for any value outside the enum.
	/// </summary>
	internal Size GetArrowSize(FocusStyle style)
	{
		switch (style)
		{
			case FocusStyle.Vertical:
				return new Size(10, 2);
			case FocusStyle.Horizontal:
				return new Size(2, 10);
			case FocusStyle.Box:
				return new Size(2, 2);
			default:
				return System.Drawing.Size.Empty;
		}
	}
	#endregion
}
