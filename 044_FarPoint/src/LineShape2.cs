/*
 * Defines an internal line shape that records whether its path is exactly horizontal, exactly
 * vertical or neither. The Shape setter computes this flag when a path is stored. The Width and
 * Height getters use it to report 1 instead of 0 along a flat axis, PaintSpecialBackground draws
 * only classified lines, and hit testing on an unfilled outline widens the pen so a thin line can
 * still be picked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;

using GrapeCity.Spreadsheet.Data;
using FarPoint.Win.Spread.DrawingSpace;

[Serializable]
internal class LineShape2 : PSShape, ISerializable {
   

    // 1 = Horizontal, 2 = Vertical
    private int fpm_int_line;
    /// <summary>
    /// Added to the outline thickness in hit testing, so points up to 2 more units to either side
    /// of the drawn line still hit.
    /// </summary>
    private int m_iOutlineThickness = 4;
    #region Constructors
    public LineShape2() : base(){
    }
	public LineShape2(SerializationInfo info, StreamingContext context) : base(info, context) 
	{
	}
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
	}
    #endregion

    

    protected override void SetInitialShape() {
        SetBounds(0, 0, 75, 75);
    }

    #region Props

    [Browsable(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    public override object Shape
    {
        get
        {
            return base.Shape;
        }
        set
        {
            // Only a path with at least one point is accepted; anything else is ignored without
            // events.
            if (value is GraphicsPath && ((GraphicsPath)value).PointCount > 0)
            {
                if (theShape != null)
                {
                    // dispose
                    if (theShape is GraphicsPath)
                    {
                        ((GraphicsPath)theShape).Dispose();
                    }
                    else if (theShape is Region)
                    {
                        ((Region)theShape).Dispose();
                    }
                }
                // Reset first, so a single-point or irregular path stays 0.
                fpm_int_line = 0;
                if (value is GraphicsPath)
                {
                    theShape = ((GraphicsPath)value).Clone();
                    // Becomes 1 only if every consecutive pair shares a Y, e.g. (0,5),(40,5).
                    for (int i = 0; i < (((GraphicsPath)theShape).PointCount - 1); i++)
                    {
                        fpm_int_line = 1;
                        if (((GraphicsPath)theShape).PathPoints[i].Y != ((GraphicsPath)theShape).PathPoints[i + 1].Y)
                        {
                            fpm_int_line = 0;
                            break;
                        }
                    }
                    // Tried only when not horizontal: 2 if every pair shares an X, as
                    // (10,0),(10,30); (0,0),(10,10) stays 0.
                    for (int i = 0; i < (((GraphicsPath)theShape).PointCount - 1); i++)
                    {
                        if (fpm_int_line == 1)
                        {
                            break;
                        }
                        fpm_int_line = 2;
                        if (((GraphicsPath)theShape).PathPoints[i].X != ((GraphicsPath)theShape).PathPoints[i + 1].X)
                        {
                            fpm_int_line = 0;
                            break;
                        }
                    }
                }
                // redo region
                if (region != null)
                {
                    region.Dispose();
                }
                region = null;
                SizeRegion(-1, -1, Rectangle.Width, Rectangle.Height);
                if (!deserializing)
                {
                    region.Translate(Location.X, Location.Y);
                }
                OnChanged(this, EventArgs.Empty);
                OnPropertyChanged(this, new PropertyChangedEventArgs("Shape"));
            }
        }
    }
     
	[Browsable(false)]
	[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
	public override int Width 
	{
		get 
        {
            // A classified line with a zero-width rectangle reports 1; any other shape reports its
            // real width.
            if (fpm_int_line == 0 || base.Rectangle.Width != 0) 
            {
				return base.Rectangle.Width;
			}
            else 
            {
				return 1;
			}
		}
		set 
		{
			base.Width = value;
		}
	}

	[Browsable(false)]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    public override int Height 
	{
		get 
        {
            if (fpm_int_line == 0 || base.Rectangle.Height != 0) 
            {
				return base.Rectangle.Height;
			}
            else 
            {
				return 1;
			}
		}
		set 
		{
			base.Height = value;
		}
	}

	#endregion

     
	#region Paint

	/// <summary>
	/// Paint shape
	/// </summary>
	/// <param name="g"></param>
	/// <param name="bounds"></param>
	protected override void PaintSpecialBackground(Graphics g, Rectangle bounds)
	{
		// A non-zero flag implies at least two points, so PathPoints[1] exists below.
		if (this.fpm_int_line != 0)
		{
			GraphicsPath path = (GraphicsPath)Shape;
			Pen pen;

			// draw resize line
			if (rotating != 0 || resizeHandle != -1) 
			{
				// While rotating or dragging a resize handle the line shows as a dotted black
				// preview.
				pen = new Pen(Color.Black, ShapeOutlineThickness);
				pen.DashStyle= DashStyle.Dot;
			}
			else 
			{
				Color clr = IsGrayscale ? ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
				pen = new Pen(clr, ShapeOutlineThickness);
				pen.DashStyle = ShapeOutlineStyle == DashStyle.Custom ? DashStyle.Solid : ShapeOutlineStyle;
			}

			// Extra points all share one axis, so one segment from first to last covers the line.
			if (path.PointCount > 2)
			{
				g.DrawLine(pen, path.PathPoints[0], path.PathPoints[path.PointCount-1]);
			}
			else 
			{
				// Points within 1 unit in X are drawn exactly vertical at the first point's X, so
				// (10,0) and (10.8,30) give (10,0) to (10,30); the Y test does the same
				// horizontally.
				if (path.PathPoints[0].X + 1f >= path.PathPoints[1].X &&
					path.PathPoints[0].X - 1f <= path.PathPoints[1].X)
				{
					g.DrawLine(pen, path.PathPoints[0], new PointF(path.PathPoints[0].X, path.PathPoints[1].Y));
					return;
				}
				if (path.PathPoints[0].Y + 1f >= path.PathPoints[1].Y &&
					path.PathPoints[0].Y - 1f <= path.PathPoints[1].Y)
				{
					g.DrawLine(pen, path.PathPoints[0], new PointF(path.PathPoints[1].X, path.PathPoints[0].Y));
					return;
				}
				g.DrawLine(pen, path.PathPoints[0], path.PathPoints[1]);
			}
		}
	}
	#endregion

	internal override bool HitTestTransparentShape(Point pt, bool showResizeHandles, Graphics graphics)
	{
		bool b = false;

		// Applies only to an unfilled path with a visible outline; other shapes defer to the base
		// hit test.
		if (Shape is GraphicsPath && this.BackColor == Color.Transparent && 
			this.BackgroundImage == null && Picture == null && this.ForegroundImage == null && 
			(this.Gradient == null || this.Gradient.Style == GradientStyle.None) &&
			ShapeOutlineColor != Color.Transparent && this.ShapeOutlineThickness > 0)
		{
			if (ZoomFactor != 1f)
			{
				// Scaled to unzoomed coordinates: at zoom 2, (100,60) becomes (50,30).
				pt = Point.Round(new PointF(pt.X / ZoomFactor, pt.Y / ZoomFactor));				
			}
			Color clr = this.IsGrayscale ? ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
			Pen pen = new Pen(clr, this.ShapeOutlineThickness + m_iOutlineThickness);
			if (((GraphicsPath)Shape).IsOutlineVisible(pt, pen))
			{
				// A hit shows the move cursor at once, on the parent too when there is one.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
				if (this.Parent != null)
				{
					this.Parent.Cursor = System.Windows.Forms.Cursors.SizeAll;
				}
				b = true;
			}
			else 
			{
				b = false;
			}
			pen.Dispose();
		}
		else 
		{
			b = base.HitTestTransparentShape(pt, showResizeHandles, graphics);
		}
		return b;
	}

}
