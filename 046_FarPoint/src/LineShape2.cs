/*
 * Gives a shape whose path outline is drawn as one straight line. Setting Shape with a non-empty
 * path disposes the old one, stores a clone and classifies it in m_shapeType. The setter then
 * rebuilds the region the same way as CustomShape's setter. PaintSpecialBackground draws a single
 * line between path points only when the path was classified as horizontal or vertical. Width and
 * Height report 1 instead of 0 for such a path. On a transparent, unfilled shape, hit testing
 * counts points on the outline widened by hitTestThickness.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing.Imaging;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;


/// <summary>
/// The LineShape2 class
/// </summary>
[Serializable]    
class LineShape2 : PSShape, ISerializable
{
    #region Ivars

    /// <summary>
    /// 0 means not horizontal or vertical, 1 means every consecutive point pair shares Y, and 2
    /// means every pair shares X. It is recomputed only when Shape is set.
    /// </summary>
    private int m_shapeType=0;
    /// <summary>
    /// Extra pen width added to the outline thickness during hit testing, so a thin line is easier
    /// to hit.
    /// </summary>
    private int hitTestThickness = 4;

    #endregion


    #region Constructor 

    public LineShape2()
        : base()
    {
    
    }

    public LineShape2(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {          

    }

    #endregion


    #region Methods

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);            
    }

    #endregion

    #region Protected methods

    protected override void SetInitialShape()
    {            
        // No path is assigned here, so m_shapeType stays 0 and PaintSpecialBackground draws
        // nothing until Shape is set.
        SetBounds(0, 0, 75, 75);            
    }

    protected override void PaintSpecialBackground(Graphics g, Rectangle rect)
    {

        // Only paths classified as horizontal or vertical are drawn here.
        if (m_shapeType != 0)
        {
            GraphicsPath s = (GraphicsPath)Shape;

            Pen p;
            // While the shape is rotating (nonzero) or a resize handle is active (not -1), a
            // dotted black pen is used.
            if (this.rotating != 0 || this.resizeHandle != -1)
            {
                p = new Pen(Color.Black, ShapeOutlineThickness);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }
            else
            {
                Color pc = this.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
                p = new Pen(pc, ShapeOutlineThickness);
                // A Custom dash style is drawn as Solid.
                p.DashStyle = (ShapeOutlineStyle == DashStyle.Custom ? DashStyle.Solid : ShapeOutlineStyle);
            }

            //custom shape which looks like a line must be a line
            if (s.PointCount > 2)
            {                                                            
                // With more than two points, only the first and last points are joined.
                g.DrawLine(p, s.PathPoints[0], s.PathPoints[s.PointCount-1]);                    
            }
            else if (s.PathPoints[0].X + 1 >= s.PathPoints[1].X && s.PathPoints[0].X - 1 <= s.PathPoints[1].X)
            {
                // When the two points are within 1 unit in X, the line is drawn exactly vertical
                // at the first point's X. Example: (10,0) and (10.8,50) are drawn as (10,0) to
                // (10,50).
                g.DrawLine(p, s.PathPoints[0], new PointF(s.PathPoints[0].X, s.PathPoints[1].Y));
            }
            else if (s.PathPoints[0].Y + 1 >= s.PathPoints[1].Y && s.PathPoints[0].Y - 1 <= s.PathPoints[1].Y)
            {
                // Likewise, points within 1 unit in Y are drawn exactly horizontal at the first
                // point's Y.
                g.DrawLine(p, s.PathPoints[0], new PointF(s.PathPoints[1].X, s.PathPoints[0].Y));                    
            }
            else
            {
                // Any other two-point path is drawn between its points as given.
                g.DrawLine(p, s.PathPoints[0], s.PathPoints[1]);                    
            }
            
        }
    }
    
    
    [ Browsable(false),  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override object Shape
    {
        get
        {
            return base.Shape;
        }
        set
        {
            // Only a non-empty path is accepted; anything else, such as a Region, is ignored with
            // no events.
            if (value is GraphicsPath && ((GraphicsPath)value).PointCount > 0)//prevent zero size
            {
                if (this.theShape != null)//dispose [old] shape 
                {
                    if (this.theShape is GraphicsPath)
                    {
                        ((GraphicsPath)this.theShape).Dispose();
                    }
                    else if (this.theShape is Region)
                    {
                        ((Region)this.theShape).Dispose();
                    }
                }

                //check straight line shape
                m_shapeType = 0;

                if (value is GraphicsPath)
                {
                    // Classification runs on the stored clone.
                    this.theShape = ((GraphicsPath)value).Clone();

                    //line Horizontal, Vertical
                    for (int i = 0; i < ((GraphicsPath)this.theShape).PointCount - 1; i++)
                    {
                        // Starts as horizontal and drops to 0 at the first pair with differing Y.
                        // A one-point path never enters the loop and stays 0.
                        m_shapeType = 1;
                        if (((GraphicsPath)this.theShape).PathPoints[i].Y != ((GraphicsPath)this.theShape).PathPoints[i + 1].Y)
                        {
                            m_shapeType = 0;
                            break;
                        }
                    }

                    // Runs only when the path is not horizontal. Examples: (0,0),(30,0) gives 1;
                    // (0,0),(0,40) gives 2; (0,0),(30,40) gives 0.
                    for (int i = 0; i < ((GraphicsPath)this.theShape).PointCount - 1 && m_shapeType != 1; i++)
                    {
                        m_shapeType = 2;
                        if (((GraphicsPath)this.theShape).PathPoints[i].X != ((GraphicsPath)this.theShape).PathPoints[i + 1].X)
                        {
                            m_shapeType = 0;
                            break;
                        }
                    }

                    
                }           

                // The cached region is dropped so that SizeRegion rebuilds it for the new path at
                // the current size.
                if (this.region != null)
                {
                    this.region.Dispose();
                }
                this.region = null;
                
                SizeRegion(-1, -1, this.Rectangle.Width, this.Rectangle.Height);

                // While deserializing, the region stays where SizeRegion built it; otherwise it is
                // moved to Location.
                if (!this.deserializing)
                {
                    this.region.Translate(this.Location.X, this.Location.Y);
                }
      
                OnChanged(this, EventArgs.Empty);
                OnPropertyChanged(this, new PropertyChangedEventArgs("Shape"));
            }
        }
    }

    [ Browsable(false),  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int Width
    {
        get
        {
            // Example: a path classified as vertical with Rectangle.Width 0 reports Width 1, while
            // an unclassified path reports its real width, even 0.
            if (this.m_shapeType == 0 || this.Rectangle.Width != 0)
            {
                return this.Rectangle.Width;
            }
            else
            {
                return 1;
            }
        }
        set
        {
            // Passes straight through; the substitute value of 1 applies only on read.
            base.Width = value;
        }
    }

    [ Browsable(false),  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int Height
    {
        get
        {
            // Example: a path classified as horizontal with Rectangle.Height 0 reports Height 1.
            if (this.m_shapeType == 0 || this.Rectangle.Height != 0)
            {
                return this.Rectangle.Height;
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

    internal override bool HitTestTransparentShape(Point p, bool ctrl, Graphics g)
    {
        bool result = false;
        // The outline test applies only to a path with a transparent back colour, no background
        // image, picture, foreground image or gradient style, and a visible outline of nonzero
        // thickness. Every other case uses the base test.
        if ((Shape is GraphicsPath) && (BackColor == Color.Transparent) && (BackgroundImage == null) &&
            (Picture == null) && (ForegroundImage == null))
        {
            if ((Gradient == null) || (Gradient.Style == GradientStyle.None))
            {
                if (this.ShapeOutlineColor != Color.Transparent && this.ShapeOutlineThickness > 0)
                {
                    if (ZoomFactor != 1.0f)
                    {
                        // Divides by the zoom factor to reach the path's unzoomed coordinates.
                        // Example: at zoom 2, a point at (100,60) is tested as (50,30).
                        p = Point.Round(new PointF(p.X/ZoomFactor, p.Y/ZoomFactor));
                    }
                    Color hc = this.IsGrayscale ? FarPoint.Win.ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
                    // The pen is the outline thickness plus hitTestThickness wide, so points just
                    // beside the stroke also count as hits.
                    Pen hp = new Pen(hc, ShapeOutlineThickness + hitTestThickness);
                    if (((GraphicsPath)Shape).IsOutlineVisible(p, hp))
                    {
                        // On a hit the cursor is set to SizeAll, on the Parent too when there is
                        // one.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.SizeAll;
                        if (Parent != null)
                        {
                            Parent.Cursor = System.Windows.Forms.Cursors.SizeAll;
                        }
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    // The temporary pen is disposed after the test.
                    hp.Dispose();
                }
                else
                {
                    result = base.HitTestTransparentShape(p, ctrl, g);
                }
            }
            else
            {
                result = base.HitTestTransparentShape(p, ctrl, g);
            }
        }
        else
        {
            result = base.HitTestTransparentShape(p, ctrl, g);
        }
        return result;
    }
}
