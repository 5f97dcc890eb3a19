using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Windows.Forms;
using TextBox = System.Windows.Forms.TextBox;
using Label = System.Windows.Forms.Label;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    #region StickyNoteCommentBase class
    [Serializable()]
    public class StickyNoteCommentBase : PSShape, System.Runtime.Serialization.ISerializable
    {
        private Point anchorPointField;
        private bool previewMode = false;

        #region Constructors

        /// <summary>
        /// Creates a new instance of the StickyNoteCommentBase class.
        /// </summary>
        public StickyNoteCommentBase() : this(new Rectangle(0, 0, 75, 75))
        {
        }

        /// <summary>
        /// Creates a new instance of the StickyNoteCommentBase class.
        /// </summary>
        /// <param name="rBounds">The System.Drawing.Rectangle to contain this comment.</param>
        public StickyNoteCommentBase(Rectangle rBounds) : this(rBounds, new Point(-1, -1))
        {
        }

        /// <summary>
        /// Creates a new instance of the StickyNoteCommentBase class.
        /// </summary>
        /// <param name="rBounds">The System.Drawing.Rtectangle to contain this comment.</param>
        /// <param name="anchorPt">The System.Drawing.Point anchor point defining the point that this comment is associated with.</param>
        public StickyNoteCommentBase(Rectangle rBounds, Point anchorPt)
        {
            // Reset resets the bounds to 75 by 75, so the given bounds are set after it.
            Reset();
            SetBounds(rBounds);
            // The anchor defaults to the top-left corner and is only taken from anchorPt when it
            // lies inside the bounds, so the default (-1, -1) never becomes the anchor.
            anchorPointField = new Point(rBounds.X, rBounds.Y);
            if (rBounds.Contains(anchorPt))
            {
                anchorPointField = anchorPt;
            }
        }

        /// <summary>
        /// Initializes a new instance of the StickyNoteCommentBase class.  This constructor is required by the object serialization infrastructure.
        /// </summary>
        /// <param name="info">see base class.</param>
        /// <param name="context">see base class.</param>
        public StickyNoteCommentBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The anchor is restored under the same "anchorPoint" key that GetObjectData writes;
            // the two must stay in step.
            anchorPointField = (Point)info.GetValue("anchorPoint", typeof(Point));
        }

        /// <summary>
        /// Initializes a new instance of the StickyNoteCommentBase class, cloning obj.
        /// </summary>
        /// <param name="obj">The StickyNoteCommentBase to clone from.</param>
        public StickyNoteCommentBase(StickyNoteCommentBase obj) : base(obj)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Serializes the StickyNoteCommentBase.
        /// </summary>
        /// <param name="info">see base class.</param>
        /// <param name="context">see base class.</param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("anchorPoint", anchorPointField);
        }

        /// <summary>
        /// Returns this object to the default property values, and sets the shape as the bounds.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Reset()
        {
            //reset the boundary properties from the base class
            base.Reset();

            //set the line color
            ShapeOutlineColor = Color.Black;
            //set the back color of this comment to the info color.
            BackColor = System.Drawing.SystemColors.Info;
            //set the fore color to the control text color.
            ForeColor = System.Drawing.SystemColors.InfoText;
            //set the control font
            Font = System.Windows.Forms.Control.DefaultFont;
            //disallow rotation
            base.CanRotate = false;
            //default the anchorPoint to the upper-left corner.
            anchorPointField = new Point(Rectangle.X, Rectangle.Y);
            //set drawing properties
            TextOrientation = TextOrientation.TextHorizontal;
            AlignText = TextAlign.TextTopPictBottom;
            AlignHorz = HorizontalAlignment.Left;
            AlignVert = VerticalAlignment.Top;
            TextWrap = true;
            ResetCanRenderText();
            CanSize = Sizing.HeightAndWidth;
            ShapeOutlineStyle = DashStyle.Solid;
            AlphaBlendShadowColor = 96;
            ShadowColor = Color.Black;
            ShadowOffsetX = 6;
            ShadowOffsetY = 6;

            //set the bounds to the default bounds
            SetBounds(0, 0, 75, 75);
            // The shape path is built from the default bounds just set, so it must follow
            // SetBounds.
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(Rectangle);
            theShape = path;
        }

        /// <summary>
        /// Returns a System.Boolean value whethe this object should serialize the CanRenderText value.  This method is used in the property serialization process.
        /// </summary>
        public override bool ShouldSerializeCanRenderText()
        {
            // Rendering text is the default, so the value is only persisted when it has been
            // turned off.
            return !renderText;
        }

        /// <summary>
        /// Resets the CanRenderText property value to the default visual state.
        /// </summary>
        public override void ResetCanRenderText()
        {
            renderText = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether this element can rotate.
        /// </summary>
        /// <remarks>The default is false.</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CanRotate
        {
            get
            {
                // Rotation is always reported as off, and assignments are ignored.
                return false;
            }
            set
            {
                //no-op
            }
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Point anchor point defining the point that this comment is associated with.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Point AnchorPoint
        {
            get
            {
                return anchorPointField;
            }
            set
            {
                anchorPointField = value;
            }
        }

        internal bool PreviewMode
        {
            get { return previewMode; }
            set { previewMode = value; }
        }
        #endregion

        #region Overrides

        public override void SetBounds(int x, int y, int width, int height)
        {
            base.SetBounds(x, y, width, height);
            //make sure the shape is still valid, if so we need to update it as well
            if (!Rectangle.IsEmpty)
            {
                // The old region is disposed before it is replaced so its GDI handle is released.
                if (region != null)
                {
                    region.Dispose();
                }
                Shape = region = new Region(Rectangle);
            }
        }

        /// <summary>
        /// Sets the specifiec StringFormat to top/left aligned.
        /// </summary>
        /// <param name="fmt">The System.Drawing.StringFormat to use.</param>
        protected override void AdjustStringFormat(ref StringFormat fmt)
        {
            fmt.LineAlignment = StringAlignment.Near;
        }
        /// <summary>
        /// Paints the background of this comment.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw to.</param>
        /// <param name="r">The System.Drawing.Rectangle containing the area to draw in g.</param>
        protected override void PaintSpecialBackground(System.Drawing.Graphics g, Rectangle r)
        {
            if (ShapeOutlineThickness > 0)
            {
                Color outlineColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;

                using (Pen outline = new Pen(outlineColor, ShapeOutlineThickness))
                {
                    // A custom dash pattern is not applied to the outline; it falls back to a
                    // solid line.
                    if (ShapeOutlineStyle == DashStyle.Custom)
                    {
                        outline.DashStyle = DashStyle.Solid;
                    }
                    else
                    {
                        outline.DashStyle = ShapeOutlineStyle;
                    }
                    // For pens wider than one pixel, inset alignment keeps the outline inside the
                    // bounds so it is not clipped at the edges.
                    if (ShapeOutlineThickness > 1)
                    {
                        outline.Alignment = PenAlignment.Inset;
                    }
                    g.DrawRectangle(outline, r);
                }
            }
        }

        /// <summary>
        /// Paints the foreground of this comment.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw to.</param>
        /// <param name="r">The System.Drawing.Rectangle containing the area to draw in g.</param>
        protected override void PaintSpecialForeground(System.Drawing.Graphics g, Rectangle r)
        {
            Point ptAnchor = AnchorPoint;
            // The arrow is only drawn when the anchor lies outside the painted box; preview
            // rendering always suppresses it.
            if (!r.Contains(ptAnchor) && !previewMode)
            {
                Color lineColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
                //draw an arrow-pointer from this popup to it's actual location
                Pen linePen = new Pen(lineColor);
                linePen.EndCap = LineCap.ArrowAnchor;

                // The arrow cap is scaled by screen density: 96 DPI gives 1, 144 DPI gives 2
                // (ceiling of 1.5), so the arrowhead stays visible on high-DPI displays.
                int angularThreshold = (int)Math.Ceiling(g.DpiX / 96);
                // The polygon traces the same four-point arrowhead twice and closes on its first
                // point; the cap path is built in the pen's line-end space, where y points along
                // the line toward the anchor.
                PointF[] pointFs = {
                                       new PointF(-angularThreshold,-angularThreshold),
                                       new PointF(0,1),
                                       new PointF(angularThreshold,-angularThreshold),
                                       new PointF(0,-angularThreshold),
                                       new PointF(-angularThreshold,-angularThreshold),
                                       new PointF(0,1),
                                       new PointF(angularThreshold,-angularThreshold),
                                       new PointF(0,-angularThreshold),
                                       new PointF(-angularThreshold,-angularThreshold),
                                   };

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(pointFs);
                // A null stroke path means the cap is filled from the polygon, so the arrowhead is
                // drawn solid rather than outlined.
                CustomLineCap myCap = new CustomLineCap(path, null);

                linePen.CustomEndCap = myCap;

                // The start corner is picked from where the box sits relative to the anchor, so
                // the line leaves from the corner nearest it; when the anchor shares the box's top
                // edge, the top corner is used.
                if (r.X < ptAnchor.X)
                {
                    if (r.Y < ptAnchor.Y)
                    {
                        //draw bottom-right to top-left anchor line
                        g.DrawLine(linePen, r.X + r.Width, r.Y + r.Height, ptAnchor.X, ptAnchor.Y);
                    }
                    else if (r.Y > ptAnchor.Y)
                    {
                        //draw top-right to the bottom left anchor
                        g.DrawLine(linePen, r.X + r.Width, r.Y, ptAnchor.X, ptAnchor.Y);
                    }
                    else
                    {
                        //the rectangles are in the same Y
                        g.DrawLine(linePen, r.X + r.Width, r.Y, ptAnchor.X, ptAnchor.Y);
                    }
                }
                else if (r.X >= ptAnchor.X)
                {
                    if (r.Y < ptAnchor.Y)
                    {
                        // Without a parent the left-to-right layout is assumed.
                        if (this.Parent == null || this.Parent.RightToLeft != RightToLeft.Yes)
                        {
                            g.DrawLine(linePen, r.X, r.Y, ptAnchor.X, ptAnchor.Y);
                        }
                        else
                        {
                            //right-to-left: start from the bottom edge
                            g.DrawLine(linePen, r.X, r.Y + r.Height, ptAnchor.X, ptAnchor.Y);
                        }
                    }
                    else if (r.Y > ptAnchor.Y)
                    {
                        //draw top/left to the bottom/right anchor
                        g.DrawLine(linePen, r.X, r.Y, ptAnchor.X, ptAnchor.Y);
                    }
                    else
                    {
                        //the rectangles are in the same Y
                        g.DrawLine(linePen, r.X, r.Y, ptAnchor.X, ptAnchor.Y);
                    }
                }
                linePen.Dispose();
            }
            // The base foreground (text) is painted after the arrow so the text is not overdrawn
            // by the line.
            base.PaintSpecialForeground(g, r);
        }
        /// <summary>
        /// Turns ShadowDirection into signed x and y offsets; a direction pointing up or left
        /// negates the offset. For example, TopLeft with the default offsets of 6 gives (-6, -6).
        /// None and unknown values give (0, 0).
        /// </summary>
        internal void GetShadowOffset(out float a, out float b)
        {
            switch (this.ShadowDirection)
            {
                case ShadowDirection.Top:
                    a = 0;
                    b = -1 * ShadowOffsetY;
                    return;
                case ShadowDirection.Bottom:
                    a = 0;
                    b = ShadowOffsetY;
                    return;
                case ShadowDirection.TopRight:
                    a = ShadowOffsetX;
                    b = -1 * ShadowOffsetY;
                    return;
                case ShadowDirection.TopLeft:
                    a = -1 * ShadowOffsetX;
                    b = -1 * ShadowOffsetY;
                    return;
                case ShadowDirection.Right:
                    a = ShadowOffsetX;
                    b = 0;
                    return;
                case ShadowDirection.Left:
                    a = -1 * ShadowOffsetX;
                    b = 0;
                    return;
                case ShadowDirection.BottomRight:
                    a = ShadowOffsetX;
                    b = ShadowOffsetY;
                    return;
                case ShadowDirection.BottomLeft:
                    a = -1 * ShadowOffsetX;
                    b = ShadowOffsetY;
                    return;
                case ShadowDirection.None:
                default:
                    a = 0;
                    b = 0;
                    return;
            }
        }

        /// <summary>
        /// Paints the dropshadow of this comment.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw to.</param>
        /// <param name="r">The System.Drawing.Rectangle containing the area to draw in g.</param>
        protected override void PaintDropShadow(System.Drawing.Graphics g, Rectangle r)
        {

            float num = 0f;
            float num2 = 0f;
            if (this.ShadowDirection == ShadowDirection.None)
            {
                return;
            }
            this.GetShadowOffset(out num, out num2);
            CellNote cellNote = this as CellNote;
            if (cellNote != null)
            {
                float num3;
                float scaleDimension;
                cellNote.GetTemporaryZoomFactorAndScaleDimension(out num3, out scaleDimension);
                // A zero temporary zoom means none is active, so the sheet's horizontal scale is
                // used, or 1 when the note has no sheet. For example, an offset of 6 at a zoom of
                // 1.5 moves the shadow 9 pixels.
                num3 = ((num3 != 0f) ? num3 : ((cellNote.Sheet != null) ? cellNote.Sheet.ScaleDimensionX : 1f));
                // Both offsets use the same horizontal factor, so the shadow keeps its proportions
                // under zoom.
                num *= num3;
                num2 *= num3;
            }
            // The graphics state is saved so the shadow translation does not leak into the rest of
            // the paint.
            GraphicsState gstate = g.Save();
            g.TranslateTransform(num, num2);
            // A transparent note casts no shadow.
            if (this.BackColor != Color.Transparent)
            {
                Color shadowColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShadowColor) : ShadowColor;
                // AlphaBlendShadowColor is the alpha (0 to 255) applied to the shadow color; the
                // default of 96 gives a semi-transparent shadow.
                SolidBrush solidBrush = new SolidBrush(Color.FromArgb(this.AlphaBlendShadowColor, shadowColor));
                g.FillRectangle(solidBrush, r);
                solidBrush.Dispose();
            }
            g.Restore(gstate);
        }

        protected void PrintDropShadowPDF(FarPoint.PDF.PdfGraphics g, Rectangle r, float zoomFactor)
        {
            float num = 0f;
            float num2 = 0f;
            if (this.ShadowDirection == ShadowDirection.None)
            {
                return;
            }
            this.GetShadowOffset(out num, out num2);
            // The PDF path has no sheet lookup; the caller passes the zoom to apply to the
            // offsets.
            num *= zoomFactor;
            num2 *= zoomFactor;
            // PdfGraphics is undone by an opposite translation rather than a saved state, so both
            // translations must stay paired.
            g.TranslateTransform(num, num2);
            if (this.BackColor != Color.Transparent)
            {
                // The PDF shadow uses ShadowColor directly, with no grayscale conversion.
                SolidBrush solidBrush = new SolidBrush(Color.FromArgb(this.AlphaBlendShadowColor, ShadowColor));
                g.FillRectangle(solidBrush, r);
                solidBrush.Dispose();
            }
            g.TranslateTransform(-num, -num2);
        }

        /// <summary>
        /// Paints the focus rectanlge.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw to.</param>
        /// <param name="r">The System.Drawing.Rectangle containing the area to draw in g.</param>
        protected override void PaintFocusRectangle(System.Drawing.Graphics g, Rectangle r)
        {
            base.PaintFocusRectangle(g, r);
        }

        #endregion

        #region Serialialization

        /// <summary>
        /// Serializes the StickyNoteCommentBase.
        /// </summary>
        /// <param name="w">The System.Xml.XmlTextWriter to write the data to.</param>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("PopupComment");
            w.WriteAttributeString("class", this.GetType().FullName);
            // The assembly name is only written for types that live outside this assembly, so
            // loading can find the class elsewhere.
            if (this.GetType().Assembly != Assembly.GetExecutingAssembly())
            {
                w.WriteAttributeString("assembly", this.GetType().Assembly.FullName);
            }
            PSShape.Serialize(this, w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserializes the StickyNoteCommentBase.
        /// </summary>
        /// <param name="r">The System.Xml.XmlReader to read the data from.</param>
        public override bool Deserialize(XmlNodeReader r) {
            XmlDocument doc = new XmlDocument();
            // The reader is moved back from any attribute to its element so ReadNode captures the
            // whole element.
            r.MoveToElement();
            XmlNode nd = doc.ReadNode(r);
            XmlNodeReader attrReader = new XmlNodeReader(nd);
            PSObject.Deserialize(this, attrReader);
            return true;
        }
        #endregion
    }
    #endregion
}
