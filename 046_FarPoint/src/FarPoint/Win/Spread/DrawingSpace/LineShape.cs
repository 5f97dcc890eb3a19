/*
 * A straight-line shape that draws one segment with an outline pen and caps at both ends, and
 * never fills. Its path runs between two corners of its bounds. The two caps are copied by the
 * copy constructor and written and read by GetObjectData and DeserializeEntry under "startCap" and
 * "endCap". ResizePathToRectangle rebuilds the path for a new rectangle. PaintOutline draws from
 * the path's first point to its last, scaled by the zoom factor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// A straight line from the top left to the bottom right corner of its bounds, drawn with the
    /// outline pen and optional caps (arrow heads) at its ends.
    /// </summary>
    [Serializable]
    public class LineShape : PSShape, ISerializable
    {
        /// <summary>
        /// Both caps start as Flat, which matches the DefaultValue attributes on StartCap and
        /// EndCap.
        /// </summary>
        private LineCap startCap = LineCap.Flat;
        private LineCap endCap = LineCap.Flat;

        public LineShape() : base()
        {
        }

        public LineShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public LineShape(LineShape shape) : base(shape)
        {
            // A null source leaves both caps Flat.
            if (shape != null)
            {
                this.startCap = shape.startCap;
                this.endCap = shape.endCap;
            }
        }

        /// <summary>
        /// Each serialized entry comes here. The two cap names are taken and return true; every
        /// other name goes to the base class.
        /// </summary>
        protected override bool DeserializeEntry(SerializationEntry entry)
        {
            switch (entry.Name)
            {
                case "startCap": this.startCap = (LineCap)entry.Value; return true;
                case "endCap": this.endCap = (LineCap)entry.Value; return true;
            }
            return base.DeserializeEntry(entry);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base entries are written first, then the caps under the same names
            // DeserializeEntry reads.
            base.GetObjectData(info, context);
            info.AddValue("startCap", this.startCap);
            info.AddValue("endCap", this.endCap);
        }

        public override object Clone()
        {
            return new LineShape(this);
        }

        /// <summary>Gets or sets the cap drawn at the start of the line.</summary>
        [DefaultValue(LineCap.Flat)]
        public LineCap StartCap
        {
            get { return this.startCap; }
            set
            {
                // Changed and PropertyChanged are raised only when the cap really changes, so
                // setting the same value raises nothing.
                if (this.startCap != value)
                {
                    this.startCap = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("StartCap"));
                }
            }
        }

        /// <summary>Gets or sets the cap drawn at the end of the line.</summary>
        [DefaultValue(LineCap.Flat)]
        public LineCap EndCap
        {
            get { return this.endCap; }
            set
            {
                if (this.endCap != value)
                {
                    this.endCap = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("EndCap"));
                }
            }
        }

        /// <summary>Gets or sets the width of the line (the outline thickness).</summary>
        public float Thickness
        {
            get { return this.ShapeOutlineThickness; }
            // This writes through to ShapeOutlineThickness, so its rules apply here too: a
            // negative width is ignored.
            set { this.ShapeOutlineThickness = value; }
        }

        protected override void SetInitialShape()
        {
            SetBounds(0, 0, 100, 100);
            GraphicsPath p = new GraphicsPath();
            // The path is left open, so it encloses no area.
            p.AddLine(0, 0, 100, 100);
            theShape = p;
        }

        /// <summary>Refits the line so that it runs from the top left to the bottom right corner of the rectangle.</summary>
        internal void ResizePathToRectangle(Rectangle r)
        {
            GraphicsPath old = theShape as GraphicsPath;
            GraphicsPath p = new GraphicsPath();
            p.AddLine(r.Left, r.Top, r.Right, r.Bottom);
            theShape = p;
            // The old path is disposed only after theShape points to the new one.
            if (old != null)
            {
                old.Dispose();
            }
            // adjustRegion is false because the new path already fits r; scaling it again from the
            // old bounds would distort it.
            this.SetBoundsFloat(r.X, r.Y, r.Width, r.Height, false, true);
            this.RebuildRegion();
        }

        /// <summary>
        /// Left empty so the line never gets a fill.
        /// </summary>
        protected override void PaintBackColor(Graphics g, Rectangle r)
        {
        }

        protected override void PaintOutline(Graphics g, Rectangle r)
        {
            if (this.Thickness <= 0 || this.ShapeOutlineColor.A == 0)
            {
                return;
            }
            Color color = this.IsGrayscale ? ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
            // The width is scaled by the zoom factor only. Unlike the base outline, it is not
            // multiplied by TempScaleDimensionX.
            using (Pen pen = new Pen(color, this.Thickness * this.ZoomFactor))
            {
                // A Custom dash style is drawn as Solid.
                pen.DashStyle = this.ShapeOutlineStyle == DashStyle.Custom ? DashStyle.Solid : this.ShapeOutlineStyle;
                pen.StartCap = this.startCap;
                pen.EndCap = this.endCap;
                GraphicsPath path = theShape as GraphicsPath;
                // Only the first and last path points are used, scaled by zoom. For example, a
                // path from (0,0) to (100,100) at zoom 1.5 draws from (0,0) to (150,150).
                if (path != null && path.PointCount >= 2)
                {
                    PointF[] pts = path.PathPoints;
                    float z = this.ZoomFactor;
                    g.DrawLine(pen, pts[0].X * z, pts[0].Y * z, pts[pts.Length - 1].X * z, pts[pts.Length - 1].Y * z);
                }
                else
                {
                    // With no usable path, the line runs along the diagonal of the painting
                    // rectangle.
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                }
            }
        }
    }
}
