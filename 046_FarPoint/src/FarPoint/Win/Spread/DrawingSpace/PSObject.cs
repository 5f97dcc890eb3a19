using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.PDF;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Base class of the objects of the drawing space: an element with a bounding rectangle, an
    /// optional outline path (the shape) and its region, a gradient fill, an outline pen, rotation,
    /// flipping, zooming, and the mouse interaction that moves, sizes and rotates it.
    /// </summary>
    /// <remarks>
    /// The shape path is kept in the coordinates of the container at zoom 1, matching
    /// <see cref="ElementWindowless.Rectangle"/>; when the bounds change the path is scaled and
    /// moved with them. Rotation is applied when painting and hit testing, around the centre of the
    /// bounds.
    /// </remarks>
    [Serializable]
    public class PSObject : ElementWindowless, ISerializable, IDeserializationCallback, IDisposable
    {
        #region Fields

        /// <summary>Half the side of a grab handle, in pixels.</summary>
        internal static float HandleRadius = 4f;
        /// <summary>Distance of the rotate handle above the top edge, in pixels.</summary>
        internal const float RotateHandleOffset = 20f;

        private static int nextUniqueIdentifier = 1;

        /// <summary>The outline path (a GraphicsPath) of the object, or null for a plain rectangle.</summary>
        protected internal object theShape;
        /// <summary>The area covered by the shape path, or null for a plain rectangle.</summary>
        protected internal Region region;
        /// <summary>Raised while properties are being loaded, so setters do not treat the change as an edit.</summary>
        protected internal bool deserializing;

        internal bool suppressUpdates;
        internal bool suppressInvalidate;
        internal bool suppressLocatorUpdate;
        internal bool suppressRelocate;
        internal bool suppressBoundsUpdate;
        /// <summary>Set while the object is being built with its default values.</summary>
        internal bool m_default;

        /// <summary>Non-zero while the rotate handle is dragged.</summary>
        internal int rotating;
        /// <summary>The grab handle being dragged (0 to 7), or -1.</summary>
        internal int resizeHandle = -1;
        /// <summary>Where the mouse went down, in unzoomed coordinates; empty when no drag is pending.</summary>
        internal Point clickPt = Point.Empty;
        /// <summary>Rotation angle reached by the current rotate drag.</summary>
        internal float rotatedAngle;
        /// <summary>The bounds at the zoom factor, kept with the zoom.</summary>
        internal RectangleF zoomedRectangle;
        /// <summary>Height over width when a proportional sizing drag started.</summary>
        internal float _currentRatio;

        private int uniqueIdentifier;
        private float zoomFactor = 1f;
        private float tempScaleDimensionX = 1f;
        private float rotationAngle;
        private bool flipHorizontal;
        private bool flipVertical;
        private Moving canMove = Moving.HorizontalAndVertical;
        private Sizing canSize = Sizing.HeightAndWidth;
        private bool canRotate = true;
        private bool canPrint = true;
        private bool locked;
        private bool sizeProportional;
        private bool allowBackgroundImageRotation;
        private float backgroundImageRotationAngle;
        private float pictureRotationAngle;
        private int alphaBlendBackColor = 255;
        private int anchor;
        private PSGradient gradient;
        private Color shapeOutlineColor = Color.Black;
        private DashStyle shapeOutlineStyle = DashStyle.Solid;
        private float shapeOutlineThickness = 1f;
        private bool changing;
        private bool disposed;
        private RectangleF originalBounds;
        [NonSerialized]
        private GraphicsPath originalGraphicsPath;
        [NonSerialized]
        private RectangleF dragStartBounds;

        #endregion

        #region Events

        /// <summary>Occurs when the object asks its container to repaint a rectangle.</summary>
        internal event ValueChangedHandler InvalidateParentRequire;
        /// <summary>Occurs when a move, size or rotate drag starts.</summary>
        public event EventHandler UIChanging;
        /// <summary>Occurs when a move, size or rotate drag ends.</summary>
        public event EventHandler UIChangeComplete;
        /// <summary>Occurs when the mouse enters the object.</summary>
        public event MouseEventHandler MouseEnter;
        /// <summary>Occurs when the mouse leaves the object.</summary>
        public event MouseEventHandler MouseLeave;

        #endregion

        #region Constructors

        /// <summary>Creates an object with default properties.</summary>
        public PSObject()
        {
            this.uniqueIdentifier = nextUniqueIdentifier++;
        }

        /// <summary>Creates an object that copies the properties of another one.</summary>
        public PSObject(object cloneFrom) : base(cloneFrom)
        {
            this.uniqueIdentifier = nextUniqueIdentifier++;
            PSObject source = cloneFrom as PSObject;
            if (source != null)
            {
                source.CopyPSObjectTo(this);
            }
        }

        /// <summary>Creates an object from serialized data; each entry goes through <see cref="DeserializeEntry"/>.</summary>
        protected PSObject(SerializationInfo info, StreamingContext context) : this()
        {
            bool flag = this.deserializing;
            this.deserializing = true;
            try
            {
                foreach (SerializationEntry entry in info)
                {
                    this.DeserializeEntry(entry);
                }
            }
            finally
            {
                this.deserializing = flag;
            }
        }

        #endregion

        #region Identity and state

        /// <summary>Gets the number that identifies this object among the objects of its container.</summary>
        [Browsable(false)]
        public int UniqueIdentifier
        {
            get { return this.uniqueIdentifier; }
        }

        internal int UniqueIdentifierPriv
        {
            get { return this.uniqueIdentifier; }
            set { this.uniqueIdentifier = value; }
        }

        /// <summary>Gets the child objects of this object.</summary>
        [Browsable(false)]
        public Elements ContainedObjects
        {
            get { return this.Elements; }
        }

        /// <summary>Gets or sets whether the object is being changed by the user.</summary>
        internal bool Changing
        {
            get { return this.changing; }
            set { this.changing = value; }
        }

        /// <summary>Gets whether a grab handle is being dragged.</summary>
        internal bool Resizing
        {
            get { return this.resizeHandle != -1; }
        }

        /// <summary>Gets whether the rotate handle is being dragged.</summary>
        internal bool Rotating
        {
            get { return this.rotating != 0; }
        }

        /// <summary>Gets whether the object can neither be moved nor sized.</summary>
        internal bool IsLockObject
        {
            get { return this.Locked || (this.CanMove == Moving.None && this.CanSize == Sizing.None && !this.CanRotate); }
        }

        #endregion

        #region Bounds

        /// <summary>Gets or sets the left coordinate.</summary>
        public virtual int Left
        {
            get { return this.Rectangle.X; }
            set { this.SetBounds(value, this.Top, this.Width, this.Height); }
        }

        /// <summary>Gets or sets the top coordinate.</summary>
        public virtual int Top
        {
            get { return this.Rectangle.Y; }
            set { this.SetBounds(this.Left, value, this.Width, this.Height); }
        }

        /// <summary>Gets or sets the width.</summary>
        public virtual int Width
        {
            get { return this.Rectangle.Width; }
            set { this.SetBounds(this.Left, this.Top, value, this.Height); }
        }

        /// <summary>Gets or sets the height.</summary>
        public virtual int Height
        {
            get { return this.Rectangle.Height; }
            set { this.SetBounds(this.Left, this.Top, this.Width, value); }
        }

        /// <summary>Gets or sets the location.</summary>
        [Browsable(false)]
        public virtual Point Location
        {
            get { return this.Rectangle.Location; }
            set { this.SetBounds(value.X, value.Y, this.Width, this.Height); }
        }

        /// <summary>Gets or sets the size.</summary>
        [Browsable(false)]
        public virtual Size Size
        {
            get { return this.Rectangle.Size; }
            set { this.SetBounds(this.Left, this.Top, value.Width, value.Height); }
        }

        /// <summary>Gets or sets the anchor flags (top 1, bottom 2, left 4, right 8) that keep grab handles of a side.</summary>
        [Browsable(false)]
        public virtual int Anchor
        {
            get { return this.anchor; }
            set { this.anchor = value; }
        }

        /// <summary>Gets the bounds the object had when its shape was last rebuilt.</summary>
        internal RectangleF OriginalBounds
        {
            get { return this.originalBounds.IsEmpty ? this.RectangleF : this.originalBounds; }
        }

        /// <summary>Gets a copy of the path the object had when its shape was last rebuilt.</summary>
        internal GraphicsPath OriginalGraphicsPath
        {
            get { return this.originalGraphicsPath; }
        }

        /// <summary>Gets the bounds at the current zoom factor.</summary>
        internal RectangleF ZoomedRectangle
        {
            get
            {
                RectangleF r = this.RectangleF;
                float z = this.ZoomFactor;
                this.zoomedRectangle = new RectangleF(r.X * z, r.Y * z, r.Width * z, r.Height * z);
                return this.zoomedRectangle;
            }
        }

        protected override void SetBoundsFloat(float x, float y, float width, float height)
        {
            this.SetBoundsFloat(x, y, width, height, true, true);
        }

        /// <summary>
        /// Sets the bounds. With adjustRegion the shape path is scaled and moved with the bounds and
        /// the region rebuilt from it; with recursive the children move by the same offset.
        /// </summary>
        protected virtual void SetBoundsFloat(float x, float y, float width, float height, bool adjustRegion, bool recursive)
        {
            RectangleF old = this.RectangleF;
            if (adjustRegion && this.theShape is GraphicsPath && old.Width > 0 && old.Height > 0 && width > 0 && height > 0 && old != new RectangleF(x, y, width, height))
            {
                GraphicsPath path = (GraphicsPath)this.theShape;
                using (Matrix m = new Matrix())
                {
                    m.Translate(x, y);
                    m.Scale(width / old.Width, height / old.Height);
                    m.Translate(-old.X, -old.Y);
                    path.Transform(m);
                }
                this.RebuildRegion();
            }
            Rectangle invalid = Rectangle.Round(this.ZoomedRectangle);
            base.SetBoundsFloat(x, y, width, height);
            if (recursive && (old.X != x || old.Y != y) && this.Elements != null && !(this is PSContainer))
            {
                int dx = (int)Math.Round(x - old.X);
                int dy = (int)Math.Round(y - old.Y);
                foreach (object o in this.Elements)
                {
                    PSObject child = o as PSObject;
                    if (child != null)
                    {
                        child.SetBounds(child.Left + dx, child.Top + dy, child.Width, child.Height);
                    }
                }
            }
            if (!this.suppressInvalidate && !this.suppressUpdates)
            {
                this.InvalidateRectangle(Rectangle.Union(invalid, Rectangle.Round(this.ZoomedRectangle)));
            }
        }

        /// <summary>
        /// Fits the shape path into the given bounds (a negative x or y keeps the current left or
        /// top) and rebuilds the region from it.
        /// </summary>
        protected void SizeRegion(int x, int y, int width, int height)
        {
            RectangleF target = new RectangleF(x < 0 ? this.RectangleF.X : x, y < 0 ? this.RectangleF.Y : y, width, height);
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null && path.PointCount > 0)
            {
                RectangleF b = path.GetBounds();
                using (Matrix m = new Matrix())
                {
                    m.Translate(target.X, target.Y);
                    m.Scale(b.Width > 0 ? target.Width / b.Width : 1f, b.Height > 0 ? target.Height / b.Height : 1f);
                    m.Translate(-b.X, -b.Y);
                    path.Transform(m);
                }
                this.originalGraphicsPath = (GraphicsPath)path.Clone();
            }
            this.originalBounds = target;
            this.RebuildRegion();
        }

        /// <summary>Rebuilds the region from the shape path (after the path was changed in place).</summary>
        internal void RebuildRegion()
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null)
            {
                if (this.region != null)
                {
                    this.region.Dispose();
                }
                this.region = new Region(path);
            }
        }

        /// <summary>Moves all children by the given offset.</summary>
        internal void OffsetChildren(int dx, int dy)
        {
            foreach (object o in this.Elements)
            {
                PSObject child = o as PSObject;
                if (child != null)
                {
                    child.SetBounds(child.Left + dx, child.Top + dy, child.Width, child.Height);
                }
            }
        }

        #endregion

        #region Zoom

        /// <summary>Gets or sets the zoom factor the object is painted at.</summary>
        internal virtual float ZoomFactor
        {
            get { return this.zoomFactor; }
            set
            {
                if (value > 0 && this.zoomFactor != value)
                {
                    this.zoomFactor = value;
                    foreach (object o in this.Elements)
                    {
                        PSObject child = o as PSObject;
                        if (child != null)
                        {
                            child.ZoomFactor = value;
                        }
                    }
                }
            }
        }

        /// <summary>Gets or sets the horizontal scale of the output device over the screen (1 on screen).</summary>
        internal float TempScaleDimensionX
        {
            get { return this.tempScaleDimensionX; }
            set { this.tempScaleDimensionX = value; }
        }

        /// <summary>Returns a copy of the region scaled by the zoom factor (the caller disposes it).</summary>
        internal Region ZoomRegion(Region source)
        {
            if (source == null)
            {
                return null;
            }
            Region result = source.Clone();
            using (Matrix m = new Matrix())
            {
                m.Scale(this.ZoomFactor, this.ZoomFactor);
                result.Transform(m);
            }
            return result;
        }

        /// <summary>Converts a point at the zoom factor to unzoomed coordinates.</summary>
        internal virtual Point ToUnzoomedPoint(Point loc)
        {
            float z = this.ZoomFactor;
            return Point.Round(new PointF(loc.X / z, loc.Y / z));
        }

        /// <summary>
        /// Returns the rectangle painted for the given bounds: with includeHandles it is grown by the
        /// grab handles and the rotate handle, otherwise by the outline pen.
        /// </summary>
        internal RectangleF AdjustPaintingRectangle(RectangleF rect, bool includeHandles)
        {
            float grow = Math.Max(1f, this.ShapeOutlineThickness * this.ZoomFactor / 2f + 1f);
            RectangleF r = rect;
            if (this.RotationAngle != 0)
            {
                r = RotatedBounds(r, this.RotationAngle);
            }
            if (includeHandles)
            {
                grow = Math.Max(grow, HandleRadius + 1f);
                r.Inflate(grow, grow);
                if (this.CanRotate)
                {
                    r.Y -= RotateHandleOffset + HandleRadius;
                    r.Height += RotateHandleOffset + HandleRadius;
                }
                return r;
            }
            r.Inflate(grow, grow);
            return r;
        }

        internal RectangleF AdjustPaintingRectangle(RectangleF rect)
        {
            return this.AdjustPaintingRectangle(rect, true);
        }

        private static RectangleF RotatedBounds(RectangleF r, float angle)
        {
            using (GraphicsPath p = new GraphicsPath())
            using (Matrix m = new Matrix())
            {
                p.AddRectangle(r);
                m.RotateAt(angle, new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f));
                p.Transform(m);
                return p.GetBounds();
            }
        }

        #endregion

        #region Right to left

        /// <summary>Mirrors a region across the vertical middle of the graphics' visible area.</summary>
        internal Region RTLFlipRegion(Region source, Graphics g)
        {
            Region result = source.Clone();
            float width = this.Parent != null ? this.Parent.ClientSize.Width : g.VisibleClipBounds.Width;
            using (Matrix m = new Matrix(-1, 0, 0, 1, width, 0))
            {
                result.Transform(m);
            }
            return result;
        }

        /// <summary>Returns a copy of the path mirrored across the vertical middle of the parent.</summary>
        internal GraphicsPath RTLFlipPath(GraphicsPath source)
        {
            GraphicsPath result = (GraphicsPath)source.Clone();
            float width = this.Parent != null ? this.Parent.ClientSize.Width : 0;
            using (Matrix m = new Matrix(-1, 0, 0, 1, width, 0))
            {
                result.Transform(m);
            }
            return result;
        }

        #endregion

        #region Appearance

        /// <summary>Gets or sets the path of the shape.</summary>
        [Browsable(false)]
        public virtual object Shape
        {
            get { return this.theShape; }
            set
            {
                this.theShape = value;
                this.RebuildRegion();
                if (!this.deserializing)
                {
                    this.OnChanged(this, EventArgs.Empty);
                }
            }
        }

        public virtual void ResetShape()
        {
            this.theShape = null;
            this.region = null;
        }

        public virtual bool ShouldSerializeShape()
        {
            return this.theShape != null;
        }

        public virtual bool ShouldSerializeName()
        {
            return this.Name != null && this.Name != ElementWindowless.DYNAMICNAME;
        }

        /// <summary>Gets or sets the gradient the background is filled with, or null.</summary>
        public virtual PSGradient Gradient
        {
            get { return this.gradient; }
            set
            {
                if (this.gradient != value)
                {
                    this.gradient = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("Gradient"));
                }
            }
        }

        /// <summary>Gets or sets the opacity (0 to 255) of the back color.</summary>
        public int AlphaBlendBackColor
        {
            get { return this.alphaBlendBackColor; }
            set
            {
                if (value >= 0 && value <= 255 && this.alphaBlendBackColor != value)
                {
                    this.alphaBlendBackColor = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("AlphaBlendBackColor"));
                }
            }
        }

        /// <summary>Gets or sets the color of the outline.</summary>
        public Color ShapeOutlineColor
        {
            get { return this.shapeOutlineColor; }
            set
            {
                if (this.shapeOutlineColor != value)
                {
                    this.shapeOutlineColor = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("ShapeOutlineColor"));
                }
            }
        }

        /// <summary>Gets or sets the dash style of the outline.</summary>
        public DashStyle ShapeOutlineStyle
        {
            get { return this.shapeOutlineStyle; }
            set
            {
                if (this.shapeOutlineStyle != value)
                {
                    this.shapeOutlineStyle = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("ShapeOutlineStyle"));
                }
            }
        }

        /// <summary>Gets or sets the width of the outline pen; a negative value is ignored.</summary>
        public float ShapeOutlineThickness
        {
            get { return this.shapeOutlineThickness; }
            set
            {
                if (value >= 0 && this.shapeOutlineThickness != value)
                {
                    this.shapeOutlineThickness = value;
                    this.OnChanged(this, EventArgs.Empty);
                    this.OnPropertyChanged(this, new PropertyChangedEventArgs("ShapeOutlineThickness"));
                }
            }
        }

        /// <summary>Gets how much larger the shape must be drawn for its outline to fit a rectangle of the given size.</summary>
        internal double GetOutlineScale(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return 1.0;
            }
            double t = this.ShapeOutlineThickness;
            return Math.Max((width + t) / width, (height + t) / height);
        }

        /// <summary>Gets or sets whether the background image turns with the shape.</summary>
        public virtual bool AllowBackgroundImageRotation
        {
            get { return this.allowBackgroundImageRotation; }
            set { this.allowBackgroundImageRotation = value; }
        }

        /// <summary>Gets or sets the angle the background image is turned by.</summary>
        public float BackgroundImageRotationAngle
        {
            get { return this.backgroundImageRotationAngle; }
            set { this.backgroundImageRotationAngle = value % 360; }
        }

        /// <summary>Gets or sets the angle the picture is turned by.</summary>
        public float PictureRotationAngle
        {
            get { return this.pictureRotationAngle; }
            set { this.pictureRotationAngle = value % 360; }
        }

        /// <summary>Returns a new bitmap of the image turned by the angle around its centre, grown to hold it.</summary>
        internal Bitmap GetRotatedPicture(Image image, float angle)
        {
            if (image == null)
            {
                return null;
            }
            RectangleF bounds = RotatedBounds(new RectangleF(0, 0, image.Width, image.Height), angle);
            Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width)), Math.Max(1, (int)Math.Ceiling(bounds.Height)));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.TranslateTransform(bitmap.Width / 2f, bitmap.Height / 2f);
                g.RotateTransform(angle);
                g.DrawImage(image, -image.Width / 2f, -image.Height / 2f, image.Width, image.Height);
            }
            return bitmap;
        }

        #endregion

        #region Behaviour flags

        /// <summary>Gets or sets how the mouse can move the object.</summary>
        public virtual Moving CanMove
        {
            get { return this.canMove; }
            set { this.canMove = value; }
        }

        /// <summary>Gets or sets how the mouse can size the object.</summary>
        public virtual Sizing CanSize
        {
            get { return this.canSize; }
            set { this.canSize = value; }
        }

        /// <summary>Gets or sets whether the rotate handle is offered.</summary>
        public virtual bool CanRotate
        {
            get { return this.canRotate; }
            set { this.canRotate = value; }
        }

        public virtual bool ShouldSerializeCanRotate()
        {
            return !this.canRotate;
        }

        public virtual bool ShouldSerializeCanSize()
        {
            return this.canSize != Sizing.HeightAndWidth;
        }

        /// <summary>Gets or sets whether the object is printed.</summary>
        public virtual bool CanPrint
        {
            get { return this.canPrint; }
            set { this.canPrint = value; }
        }

        /// <summary>Gets or sets whether the object is locked against changes by the user.</summary>
        public virtual bool Locked
        {
            get { return this.locked; }
            set { this.locked = value; }
        }

        /// <summary>Gets or sets whether sizing keeps the ratio of width and height.</summary>
        public virtual bool SizeProportional
        {
            get { return this.sizeProportional; }
            set { this.sizeProportional = value; }
        }

        #endregion

        #region Rotation, scale and flip

        /// <summary>Gets or sets the angle, in degrees clockwise, the object is turned by around its centre.</summary>
        public virtual float RotationAngle
        {
            get { return this.rotationAngle; }
            set
            {
                float angle = value % 360;
                if (angle < 0)
                {
                    angle += 360;
                }
                if (this.rotationAngle != angle)
                {
                    Rectangle before = Rectangle.Round(this.AdjustPaintingRectangle(this.ZoomedRectangle));
                    this.rotationAngle = angle;
                    if (!this.deserializing)
                    {
                        this.InvalidateRectangle(Rectangle.Union(before, Rectangle.Round(this.AdjustPaintingRectangle(this.ZoomedRectangle))));
                        this.OnChanged(this, EventArgs.Empty);
                        this.OnPropertyChanged(this, new PropertyChangedEventArgs("RotationAngle"));
                    }
                }
            }
        }

        /// <summary>Turns the object by the angle.</summary>
        public virtual void Rotate(float angle)
        {
            this.RotationAngle = this.RotationAngle + angle;
        }

        /// <summary>Turns the object so that its rotate handle points at the given (zoomed) point.</summary>
        internal virtual void DoRotate(Point pt)
        {
            RectangleF r = this.ZoomedRectangle;
            PointF c = new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f);
            double angle = Math.Atan2(pt.X - c.X, c.Y - pt.Y) * 180.0 / Math.PI;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                angle = Math.Round(angle / 15.0) * 15.0;
            }
            this.rotatedAngle = (float)angle;
            this.RotationAngle = (float)angle;
        }

        /// <summary>Scales the size of the object, keeping its location.</summary>
        public virtual void Scale(float scaleX, float scaleY)
        {
            this.Scale(scaleX, scaleY, true);
        }

        /// <summary>Scales the size of the object, keeping its location; repaint asks the container to repaint.</summary>
        public virtual void Scale(float scaleX, float scaleY, bool repaint)
        {
            if (scaleX <= 0 || scaleY <= 0)
            {
                return;
            }
            bool flag = this.suppressInvalidate;
            this.suppressInvalidate = !repaint;
            try
            {
                RectangleF r = this.RectangleF;
                this.ApplyPathScale(scaleX, scaleY);
                this.SetBoundsFloat(r.X, r.Y, r.Width * scaleX, r.Height * scaleY, false, true);
            }
            finally
            {
                this.suppressInvalidate = flag;
            }
        }

        /// <summary>Scales the shape path around the top left corner of the bounds.</summary>
        internal virtual void ApplyPathScale(float x, float y)
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null)
            {
                RectangleF r = this.RectangleF;
                using (Matrix m = new Matrix())
                {
                    m.Translate(r.X, r.Y);
                    m.Scale(x, y);
                    m.Translate(-r.X, -r.Y);
                    path.Transform(m);
                }
                this.RebuildRegion();
            }
        }

        /// <summary>Gets or sets whether the shape is mirrored left to right.</summary>
        public bool FlipHorizontal
        {
            get { return this.flipHorizontal; }
            set
            {
                if (this.flipHorizontal != value)
                {
                    this.FlipH(true);
                }
            }
        }

        /// <summary>Gets or sets whether the shape is mirrored top to bottom.</summary>
        public bool FlipVertical
        {
            get { return this.flipVertical; }
            set
            {
                if (this.flipVertical != value)
                {
                    this.FlipV(true);
                }
            }
        }

        /// <summary>Mirrors the shape left to right; with toggle the flag changes too.</summary>
        internal void FlipH(bool toggle)
        {
            this.MirrorPath(-1, 1);
            if (toggle)
            {
                this.flipHorizontal = !this.flipHorizontal;
            }
            this.Update();
        }

        /// <summary>Mirrors the shape top to bottom; with toggle the flag changes too.</summary>
        internal void FlipV(bool toggle)
        {
            this.MirrorPath(1, -1);
            if (toggle)
            {
                this.flipVertical = !this.flipVertical;
            }
            this.Update();
        }

        /// <summary>Mirrors the shape left to right.</summary>
        public void FlipShapeHorizontal()
        {
            this.FlipHorizontal = !this.FlipHorizontal;
        }

        /// <summary>Mirrors the shape top to bottom.</summary>
        public void FlipShapeVertical()
        {
            this.FlipVertical = !this.FlipVertical;
        }

        private void MirrorPath(float sx, float sy)
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null)
            {
                RectangleF r = this.RectangleF;
                float cx = r.X + r.Width / 2f;
                float cy = r.Y + r.Height / 2f;
                using (Matrix m = new Matrix(sx, 0, 0, sy, cx - sx * cx, cy - sy * cy))
                {
                    path.Transform(m);
                }
                this.RebuildRegion();
            }
        }

        #endregion

        #region Painting

        protected override void PaintBackColor(Graphics g, Rectangle r)
        {
            if (this.Gradient != null && this.Gradient.Style != GradientStyle.None)
            {
                this.FillBackgroundWithGradient(g, r);
                return;
            }
            Color color = this.IsGrayscale ? ElementWindowless.ToGrayscale(this.BackColor) : this.BackColor;
            if (this.alphaBlendBackColor != 255 && color.A == 255)
            {
                color = Color.FromArgb(this.alphaBlendBackColor, color);
            }
            if (color.A == 0)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                if (this.region != null)
                {
                    using (Region rgn = this.ZoomFactor != 1 ? this.ZoomRegion(this.region) : this.region.Clone())
                    {
                        g.FillRegion(brush, rgn);
                    }
                }
                else
                {
                    g.FillRectangle(brush, r);
                }
            }
        }

        /// <summary>Fills the rectangle with the gradient (the callers clip it to the shape).</summary>
        protected virtual void FillBackgroundWithGradient(Graphics g, Rectangle r)
        {
            PSGradient gr = this.Gradient;
            if (gr == null || gr.Style == GradientStyle.None || r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            GradientSection[] sections = gr.Sections;
            Color c1 = this.BackColor;
            Color c2 = this.ForeColor;
            if (sections != null && sections.Length > 0)
            {
                c1 = sections[0].Color;
                c2 = sections[sections.Length - 1].Color;
            }
            Brush brush = null;
            try
            {
                switch (gr.Style)
                {
                    case GradientStyle.RadialFromCenter:
                    case GradientStyle.RadialIntoCenter:
                        {
                            GraphicsPath p = new GraphicsPath();
                            p.AddEllipse(r);
                            PathGradientBrush pb = new PathGradientBrush(p);
                            pb.CenterColor = gr.Style == GradientStyle.RadialFromCenter ? c1 : c2;
                            pb.SurroundColors = new Color[] { gr.Style == GradientStyle.RadialFromCenter ? c2 : c1 };
                            brush = pb;
                            p.Dispose();
                        }
                        break;
                    default:
                        float angle = 90f;
                        bool reverse = false;
                        switch (gr.Style)
                        {
                            case GradientStyle.LinearTopDown: angle = 90f; break;
                            case GradientStyle.LinearBottomUp: angle = 90f; reverse = true; break;
                            case GradientStyle.LinearLeftRight: angle = 0f; break;
                            case GradientStyle.LinearRightLeft: angle = 0f; reverse = true; break;
                            case GradientStyle.LinearTopLeftBottomRight: angle = 45f; break;
                            case GradientStyle.LinearTopRightBottomLeft: angle = 135f; break;
                        }
                        brush = new LinearGradientBrush(r, reverse ? c2 : c1, reverse ? c1 : c2, angle);
                        break;
                }
                g.FillRectangle(brush, r);
            }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                }
            }
        }

        /// <summary>Paints the background, rotated with the object, without the shadow or handles.</summary>
        internal void PaintBackgroundCore(Graphics g, Rectangle r, bool paintChildren)
        {
            GraphicsState state = g.Save();
            try
            {
                this.ApplyRotation(g, r);
                this.PaintBackColor(g, r);
                this.PaintBackgroundImage(g, r);
                this.PaintSpecialBackground(g, r);
                this.PaintOutline(g, r);
                if (paintChildren)
                {
                    this.PaintElements(g, r);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        public override void OnPaintBackground(Graphics g, Rectangle rectInput)
        {
            if (!this.Visible || !this.Redraw)
            {
                return;
            }
            GraphicsState state = g.Save();
            try
            {
                this.ApplyRotation(g, rectInput);
                base.OnPaintBackground(g, rectInput);
                this.PaintOutline(g, rectInput);
            }
            finally
            {
                g.Restore(state);
            }
        }

        public override void OnPaint(Graphics g, Rectangle rectInput)
        {
            if (!this.Visible || !this.Redraw)
            {
                return;
            }
            GraphicsState state = g.Save();
            try
            {
                this.ApplyRotation(g, rectInput);
                base.OnPaint(g, rectInput);
            }
            finally
            {
                g.Restore(state);
            }
        }

        private void ApplyRotation(Graphics g, Rectangle r)
        {
            if (this.RotationAngle != 0)
            {
                g.TranslateTransform(r.X + r.Width / 2f, r.Y + r.Height / 2f);
                g.RotateTransform(this.RotationAngle);
                g.TranslateTransform(-(r.X + r.Width / 2f), -(r.Y + r.Height / 2f));
            }
        }

        /// <summary>Draws the outline: the shape path, or the rectangle when there is none.</summary>
        protected virtual void PaintOutline(Graphics g, Rectangle r)
        {
            if (this.ShapeOutlineThickness <= 0 || this.ShapeOutlineColor.A == 0)
            {
                return;
            }
            Color color = this.IsGrayscale ? ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
            using (Pen pen = new Pen(color, this.ShapeOutlineThickness * this.ZoomFactor * this.TempScaleDimensionX))
            {
                pen.DashStyle = this.ShapeOutlineStyle;
                GraphicsPath path = this.theShape as GraphicsPath;
                if (path != null)
                {
                    using (GraphicsPath p = (GraphicsPath)path.Clone())
                    {
                        if (this.ZoomFactor != 1)
                        {
                            using (Matrix m = new Matrix())
                            {
                                m.Scale(this.ZoomFactor, this.ZoomFactor);
                                p.Transform(m);
                            }
                        }
                        g.DrawPath(pen, p);
                    }
                }
                else
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        /// <summary>Paints the frame shown while the object is edited: the bounds with grab handles and the rotate handle.</summary>
        internal void PaintEditing(Graphics g, RectangleF r)
        {
            GraphicsState state = g.Save();
            try
            {
                if (this.RotationAngle != 0)
                {
                    g.TranslateTransform(r.X + r.Width / 2f, r.Y + r.Height / 2f);
                    g.RotateTransform(this.RotationAngle);
                    g.TranslateTransform(-(r.X + r.Width / 2f), -(r.Y + r.Height / 2f));
                }
                using (Pen pen = new Pen(Color.DimGray))
                {
                    pen.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
                if (!this.IsLockObject)
                {
                    RectangleF[] handles = new RectangleF[8];
                    this.GetGrabHandleRectangles(r, ref handles);
                    foreach (RectangleF h in handles)
                    {
                        if (!h.IsEmpty)
                        {
                            g.FillRectangle(Brushes.White, h);
                            g.DrawRectangle(Pens.DimGray, h.X, h.Y, h.Width, h.Height);
                        }
                    }
                    if (this.CanRotate)
                    {
                        this.PaintRotateHandle(g, r);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>Paints the rotate handle above the top edge of the rectangle.</summary>
        internal virtual void PaintRotateHandle(Graphics g, RectangleF rc)
        {
            RectangleF h = this.GetRotateHandleRectangle(rc);
            g.DrawLine(Pens.DimGray, rc.X + rc.Width / 2f, rc.Y, h.X + h.Width / 2f, h.Bottom);
            g.FillEllipse(Brushes.LightGreen, h);
            g.DrawEllipse(Pens.DimGray, h);
        }

        /// <summary>Prints the object.</summary>
        public virtual void Print(PdfGraphics g, Rectangle rectangle, float zoomFactor)
        {
            if (g == null || !this.Visible || !this.CanPrint)
            {
                return;
            }
            Color back = this.BackColor;
            if (back.A != 0 && (this.Gradient == null || this.Gradient.Style == GradientStyle.None))
            {
                g.FillRectangle(new SolidBrush(back), rectangle);
            }
            if (this.ShapeOutlineThickness > 0 && this.ShapeOutlineColor.A != 0)
            {
                g.DrawRectangle(new Pen(this.ShapeOutlineColor, this.ShapeOutlineThickness * zoomFactor), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            }
        }

        #endregion

        #region Invalidation

        /// <summary>Asks the container to repaint the rectangle (in zoomed coordinates).</summary>
        internal virtual void InvalidateRectangle(Rectangle rect)
        {
            if (this.suppressInvalidate)
            {
                return;
            }
            this.RaiseInvalidated(new RectangleEventArgs(Rectangle.Round(this.AdjustPaintingRectangle(rect, true))));
        }

        /// <summary>Raises <see cref="InvalidateParentRequire"/>, or repaints the area on the parent control when nobody listens.</summary>
        internal void RaiseInvalidated(RectangleEventArgs e)
        {
            if (this.InvalidateParentRequire != null)
            {
                this.InvalidateParentRequire(this, e);
            }
            else if (this.Parent != null && this.Redraw && this.Visible)
            {
                this.Parent.Invalidate(e.Rectangle);
            }
        }

        /// <summary>Raises <see cref="UIChanging"/>.</summary>
        internal void FireUIChanging()
        {
            if (this.UIChanging != null)
            {
                this.UIChanging(this, EventArgs.Empty);
            }
        }

        /// <summary>Raises <see cref="UIChangeComplete"/>.</summary>
        internal void FireUIChangeComplete()
        {
            if (this.UIChangeComplete != null)
            {
                this.UIChangeComplete(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Parent

        /// <summary>
        /// Sets the control that routes the mouse to the object: attach hooks its mouse events,
        /// otherwise they are unhooked; with recursive the children get the same control.
        /// </summary>
        internal void SetMouseHost(Control host, bool attach, bool recursive)
        {
            if (!attach)
            {
                this.DetachListeners();
            }
            this.ParentPriv = host;
            if (attach)
            {
                this.AttachMouseListeners();
            }
            if (recursive)
            {
                foreach (object o in this.Elements)
                {
                    PSObject child = o as PSObject;
                    if (child != null)
                    {
                        child.SetMouseHost(host, attach, true);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the control the owner (parent) of the object; with recursive the children get it
        /// too, with refresh the object repaints.
        /// </summary>
        internal void AttachOwner(Control owner, bool recursive, bool refresh)
        {
            if (this.Parent != owner)
            {
                this.Parent = owner;
            }
            if (recursive && this.Elements != null)
            {
                foreach (object o in this.Elements)
                {
                    PSObject child = o as PSObject;
                    if (child != null)
                    {
                        child.AttachOwner(owner, true, false);
                    }
                }
            }
            if (refresh && owner != null)
            {
                this.Refresh();
            }
        }

        #endregion

        #region Hit testing and handles

        /// <summary>Whether the point (zoomed) lies on the object; ignoreTransparency counts transparent parts too.</summary>
        internal virtual bool Contains(Point pt, bool ignoreTransparency, Graphics g)
        {
            Point p = this.UnrotatePoint(pt);
            if (!ignoreTransparency && this.BackColor.A == 0 && this.theShape is GraphicsPath)
            {
                return this.HitTestTransparentShape(p, false, g);
            }
            if (this.region != null)
            {
                using (Region rgn = this.ZoomRegion(this.region))
                {
                    return rgn.IsVisible(p);
                }
            }
            return Rectangle.Round(this.ZoomedRectangle).Contains(p);
        }

        /// <summary>Whether the (unrotated, zoomed) point lies on the outline of a shape that has no fill.</summary>
        internal virtual bool HitTestTransparentShape(Point pt, bool changeCursor, Graphics graphics)
        {
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path == null)
            {
                return Rectangle.Round(this.ZoomedRectangle).Contains(pt);
            }
            using (GraphicsPath p = (GraphicsPath)path.Clone())
            using (Pen pen = new Pen(Color.Black, Math.Max(1f, this.ShapeOutlineThickness) + 4f))
            {
                if (this.ZoomFactor != 1)
                {
                    using (Matrix m = new Matrix())
                    {
                        m.Scale(this.ZoomFactor, this.ZoomFactor);
                        p.Transform(m);
                    }
                }
                bool hit = p.IsOutlineVisible(pt, pen) || (this.region != null && p.IsVisible(pt) && this.BackColor.A != 0);
                if (hit && changeCursor && this.Parent != null && this.CanMove != Moving.None)
                {
                    this.Parent.Cursor = Cursors.SizeAll;
                }
                return hit;
            }
        }

        private Point UnrotatePoint(Point pt)
        {
            if (this.RotationAngle == 0)
            {
                return pt;
            }
            RectangleF r = this.ZoomedRectangle;
            PointF[] pts = new PointF[] { pt };
            using (Matrix m = new Matrix())
            {
                m.RotateAt(-this.RotationAngle, new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f));
                m.TransformPoints(pts);
            }
            return Point.Round(pts[0]);
        }

        /// <summary>
        /// Fills the eight grab handle rectangles of the bounds: top left, top, top right, right,
        /// bottom right, bottom, bottom left, left. Handles the sizing mode does not allow are empty.
        /// </summary>
        internal virtual void GetGrabHandleRectangles(RectangleF rc, ref RectangleF[] gripRectangles)
        {
            if (gripRectangles == null || gripRectangles.Length < 8)
            {
                gripRectangles = new RectangleF[8];
            }
            float d = HandleRadius;
            if (this.Parent is ITouchStatusProvider && ((ITouchStatusProvider)this.Parent).IsTouchStatus)
            {
                d = 15;
            }
            float l = rc.Left, t = rc.Top, rr = rc.Right, b = rc.Bottom, cx = rc.X + rc.Width / 2f, cy = rc.Y + rc.Height / 2f;
            PointF[] centres = new PointF[] { new PointF(l, t), new PointF(cx, t), new PointF(rr, t), new PointF(rr, cy), new PointF(rr, b), new PointF(cx, b), new PointF(l, b), new PointF(l, cy) };
            for (int i = 0; i < 8; i++)
            {
                gripRectangles[i] = new RectangleF(centres[i].X - d, centres[i].Y - d, 2 * d, 2 * d);
            }
            Sizing s = this.CanSize;
            if (s == Sizing.None || this.IsLockObject)
            {
                for (int i = 0; i < 8; i++)
                {
                    gripRectangles[i] = RectangleF.Empty;
                }
            }
            else if (s == Sizing.Height)
            {
                gripRectangles[0] = gripRectangles[2] = gripRectangles[3] = gripRectangles[4] = gripRectangles[6] = gripRectangles[7] = RectangleF.Empty;
            }
            else if (s == Sizing.Width)
            {
                gripRectangles[0] = gripRectangles[1] = gripRectangles[2] = gripRectangles[4] = gripRectangles[5] = gripRectangles[6] = RectangleF.Empty;
            }
        }

        /// <summary>Fills the handle rectangles offered to touch: the grab handles grown for a finger.</summary>
        internal virtual void GetTouchHandleRectangles(RectangleF rc, ref RectangleF[] handleRectangles)
        {
            this.GetGrabHandleRectangles(rc, ref handleRectangles);
            for (int i = 0; i < handleRectangles.Length; i++)
            {
                if (!handleRectangles[i].IsEmpty)
                {
                    handleRectangles[i].Inflate(11, 11);
                }
            }
        }

        /// <summary>Gets the rectangle of the rotate handle above the top edge of the rectangle.</summary>
        internal virtual RectangleF GetRotateHandleRectangle(RectangleF rc)
        {
            float d = HandleRadius + 1;
            return new RectangleF(rc.X + rc.Width / 2f - d, rc.Y - RotateHandleOffset - d, 2 * d, 2 * d);
        }

        /// <summary>Returns the grab handle (0 to 7) under the zoomed point, or -1.</summary>
        internal int GrabHandleFromPoint(Point pt)
        {
            if (this.IsLockObject)
            {
                return -1;
            }
            Point p = this.UnrotatePoint(pt);
            RectangleF[] handles = new RectangleF[8];
            this.GetGrabHandleRectangles(this.ZoomedRectangle, ref handles);
            for (int i = 0; i < handles.Length; i++)
            {
                if (!handles[i].IsEmpty && handles[i].Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Whether the zoomed point lies on the rotate handle.</summary>
        internal bool PointInRotateHandle(Point pt)
        {
            if (!this.CanRotate || this.IsLockObject)
            {
                return false;
            }
            return this.GetRotateHandleRectangle(this.ZoomedRectangle).Contains(this.UnrotatePoint(pt));
        }

        /// <summary>Whether the object is in the middle of a mouse move, size or rotate in the view.</summary>
        internal virtual bool IsInteracting(SpreadView view)
        {
            return this.Resizing || this.Rotating || (!this.clickPt.IsEmpty && this.changing);
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || this.Locked)
            {
                return;
            }
            Point pt = new Point(e.X, e.Y);
            this.resizeHandle = this.CanSize != Sizing.None ? this.GrabHandleFromPoint(pt) : -1;
            this.rotating = (this.resizeHandle == -1 && this.PointInRotateHandle(pt)) ? 1 : 0;
            if (this.resizeHandle != -1 || this.rotating != 0 || this.Contains(pt, true, null))
            {
                this.clickPt = this.ToUnzoomedPoint(pt);
                this.dragStartBounds = this.RectangleF;
                this._currentRatio = this.Width != 0 ? (float)this.Height / this.Width : 1f;
                this.changing = true;
                this.FireUIChanging();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!this.changing || e.Button != MouseButtons.Left)
            {
                return;
            }
            Point pt = new Point(e.X, e.Y);
            if (this.rotating != 0)
            {
                this.DoRotate(pt);
            }
            else if (this.resizeHandle != -1)
            {
                this.DoSize(this.resizeHandle, this.ToUnzoomedPoint(pt));
            }
            else if (this.CanMove != Moving.None && !this.clickPt.IsEmpty)
            {
                this.DoMove(this.ToUnzoomedPoint(pt));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this.changing)
            {
                this.changing = false;
                this.rotating = 0;
                this.resizeHandle = -1;
                this.clickPt = Point.Empty;
                this.FireUIChangeComplete();
            }
        }

        /// <summary>Moves the object by the distance from the mouse down point to pt (unzoomed), as far as CanMove allows.</summary>
        protected virtual void DoMove(Point pt)
        {
            float dx = this.CanMove == Moving.Vertical ? 0 : pt.X - this.clickPt.X;
            float dy = this.CanMove == Moving.Horizontal ? 0 : pt.Y - this.clickPt.Y;
            RectangleF r = this.dragStartBounds.IsEmpty ? this.RectangleF : this.dragStartBounds;
            this.SetBoundsFloat(r.X + dx, r.Y + dy, r.Width, r.Height, true, true);
        }

        /// <summary>Moves the edges of the grab handle to pt (unzoomed); a proportional object keeps its ratio.</summary>
        protected virtual void DoSize(int resizeHandle, Point pt)
        {
            RectangleF r = this.dragStartBounds.IsEmpty ? this.RectangleF : this.dragStartBounds;
            float left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
            switch (resizeHandle)
            {
                case 0: left = pt.X; top = pt.Y; break;
                case 1: top = pt.Y; break;
                case 2: right = pt.X; top = pt.Y; break;
                case 3: right = pt.X; break;
                case 4: right = pt.X; bottom = pt.Y; break;
                case 5: bottom = pt.Y; break;
                case 6: left = pt.X; bottom = pt.Y; break;
                case 7: left = pt.X; break;
                default: return;
            }
            float w = Math.Max(1f, right - left);
            float h = Math.Max(1f, bottom - top);
            if (this.SizeProportional && this._currentRatio > 0 && (resizeHandle % 2) == 0)
            {
                h = w * this._currentRatio;
                if (resizeHandle == 0 || resizeHandle == 2)
                {
                    top = bottom - h;
                }
            }
            this.SetBoundsFloat(Math.Min(left, right - 1f), Math.Min(top, bottom - 1f), w, h, true, true);
        }

        /// <summary>Raises <see cref="MouseEnter"/>.</summary>
        public virtual void DoMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.MouseEnter != null)
            {
                this.MouseEnter(sender, e);
            }
        }

        /// <summary>Raises <see cref="MouseLeave"/>.</summary>
        public virtual void DoMouseLeave(object sender, MouseEventArgs e)
        {
            if (this.MouseLeave != null)
            {
                this.MouseLeave(sender, e);
            }
        }

        #endregion

        #region Copy

        public override void CopyTo(object target)
        {
            base.CopyTo(target);
            PSObject o = target as PSObject;
            if (o != null)
            {
                this.CopyPSObjectTo(o);
            }
        }

        private void CopyPSObjectTo(PSObject o)
        {
            o.theShape = this.theShape is GraphicsPath ? ((GraphicsPath)this.theShape).Clone() : this.theShape;
            o.region = this.region != null ? this.region.Clone() : null;
            o.gradient = this.gradient != null ? (PSGradient)this.gradient.Clone() : null;
            o.shapeOutlineColor = this.shapeOutlineColor;
            o.shapeOutlineStyle = this.shapeOutlineStyle;
            o.shapeOutlineThickness = this.shapeOutlineThickness;
            o.alphaBlendBackColor = this.alphaBlendBackColor;
            o.rotationAngle = this.rotationAngle;
            o.flipHorizontal = this.flipHorizontal;
            o.flipVertical = this.flipVertical;
            o.canMove = this.canMove;
            o.canSize = this.canSize;
            o.canRotate = this.canRotate;
            o.canPrint = this.canPrint;
            o.locked = this.locked;
            o.sizeProportional = this.sizeProportional;
            o.allowBackgroundImageRotation = this.allowBackgroundImageRotation;
            o.backgroundImageRotationAngle = this.backgroundImageRotationAngle;
            o.pictureRotationAngle = this.pictureRotationAngle;
            o.zoomFactor = this.zoomFactor;
            o.anchor = this.anchor;
        }

        #endregion

        #region Binary serialization

        /// <summary>Reads one serialized entry; returns false for a name this class does not know.</summary>
        protected virtual bool DeserializeEntry(SerializationEntry entry)
        {
            switch (entry.Name)
            {
                case "name": this.Name = (string)entry.Value; return true;
                case "text": this.Text = (string)entry.Value; return true;
                case "bounds":
                    RectangleF r = (RectangleF)entry.Value;
                    base.SetBoundsFloat(r.X, r.Y, r.Width, r.Height);
                    return true;
                case "backColor": this.BackColor = (Color)entry.Value; return true;
                case "foreColor": this.ForeColor = (Color)entry.Value; return true;
                case "font": this.Font = (Font)entry.Value; return true;
                case "shapePoints":
                    PointF[] points = (PointF[])entry.Value;
                    if (points != null && this.pendingTypes != null && points.Length == this.pendingTypes.Length)
                    {
                        this.theShape = new GraphicsPath(points, this.pendingTypes);
                        this.RebuildRegion();
                    }
                    else
                    {
                        this.pendingPoints = points;
                    }
                    return true;
                case "shapeTypes":
                    byte[] types = (byte[])entry.Value;
                    if (types != null && this.pendingPoints != null && this.pendingPoints.Length == types.Length)
                    {
                        this.theShape = new GraphicsPath(this.pendingPoints, types);
                        this.RebuildRegion();
                    }
                    else
                    {
                        this.pendingTypes = types;
                    }
                    return true;
                case "gradient": this.gradient = (PSGradient)entry.Value; return true;
                case "outlineColor": this.shapeOutlineColor = (Color)entry.Value; return true;
                case "outlineStyle": this.shapeOutlineStyle = (DashStyle)entry.Value; return true;
                case "outlineThickness": this.shapeOutlineThickness = (float)entry.Value; return true;
                case "alphaBlendBackColor": this.alphaBlendBackColor = (int)entry.Value; return true;
                case "rotationAngle": this.rotationAngle = (float)entry.Value; return true;
                case "flipHorizontal": this.flipHorizontal = (bool)entry.Value; return true;
                case "flipVertical": this.flipVertical = (bool)entry.Value; return true;
                case "canMove": this.canMove = (Moving)entry.Value; return true;
                case "canSize": this.canSize = (Sizing)entry.Value; return true;
                case "canRotate": this.canRotate = (bool)entry.Value; return true;
                case "canPrint": this.canPrint = (bool)entry.Value; return true;
                case "locked": this.locked = (bool)entry.Value; return true;
                case "sizeProportional": this.sizeProportional = (bool)entry.Value; return true;
                case "allowBackgroundImageRotation": this.allowBackgroundImageRotation = (bool)entry.Value; return true;
                case "backgroundImageRotationAngle": this.backgroundImageRotationAngle = (float)entry.Value; return true;
                case "uniqueIdentifier": this.uniqueIdentifier = (int)entry.Value; return true;
            }
            return false;
        }

        [NonSerialized]
        private PointF[] pendingPoints;
        [NonSerialized]
        private byte[] pendingTypes;

        /// <summary>Writes the properties of the object.</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("name", this.Name);
            info.AddValue("text", this.Text);
            info.AddValue("bounds", this.RectangleF);
            info.AddValue("backColor", this.BackColor);
            info.AddValue("foreColor", this.ForeColor);
            info.AddValue("font", this.Font);
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null && path.PointCount > 0)
            {
                info.AddValue("shapePoints", path.PathPoints);
                info.AddValue("shapeTypes", path.PathTypes);
            }
            info.AddValue("gradient", this.gradient);
            info.AddValue("outlineColor", this.shapeOutlineColor);
            info.AddValue("outlineStyle", this.shapeOutlineStyle);
            info.AddValue("outlineThickness", this.shapeOutlineThickness);
            info.AddValue("alphaBlendBackColor", this.alphaBlendBackColor);
            info.AddValue("rotationAngle", this.rotationAngle);
            info.AddValue("flipHorizontal", this.flipHorizontal);
            info.AddValue("flipVertical", this.flipVertical);
            info.AddValue("canMove", this.canMove);
            info.AddValue("canSize", this.canSize);
            info.AddValue("canRotate", this.canRotate);
            info.AddValue("canPrint", this.canPrint);
            info.AddValue("locked", this.locked);
            info.AddValue("sizeProportional", this.sizeProportional);
            info.AddValue("allowBackgroundImageRotation", this.allowBackgroundImageRotation);
            info.AddValue("backgroundImageRotationAngle", this.backgroundImageRotationAngle);
            info.AddValue("uniqueIdentifier", this.uniqueIdentifier);
        }

        /// <summary>Called when the whole object graph was deserialized.</summary>
        public virtual void OnDeserialization(object sender)
        {
            this.RebuildRegion();
        }

        #endregion

        #region XML serialization

        /// <summary>Writes the location and size of the object.</summary>
        internal void SerializePositionAndSize(XmlTextWriter w)
        {
            RectangleF r = this.RectangleF;
            w.WriteElementString("Left", r.X.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Top", r.Y.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Width", r.Width.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Height", r.Height.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes the properties of the object as elements.</summary>
        public virtual void SerializeProps(XmlTextWriter w)
        {
            if (this.Name != null)
            {
                w.WriteElementString("Name", this.Name);
            }
            if (!string.IsNullOrEmpty(this.Text))
            {
                w.WriteElementString("Text", this.Text);
            }
            Serializer.SerializeColor(this.BackColor, "BackColor", w);
            Serializer.SerializeColor(this.ForeColor, "ForeColor", w);
            if (this.Font != null)
            {
                Serializer.SerializeFont(this.Font, "Font", w);
            }
            Serializer.SerializeColor(this.ShapeOutlineColor, "ShapeOutlineColor", w);
            Serializer.SerializeEnum(this.ShapeOutlineStyle, "ShapeOutlineStyle", w);
            w.WriteElementString("ShapeOutlineThickness", this.ShapeOutlineThickness.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AlphaBlendBackColor", this.AlphaBlendBackColor.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RotationAngle", this.RotationAngle.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FlipHorizontal", this.FlipHorizontal.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FlipVertical", this.FlipVertical.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.CanMove, "CanMove", w);
            Serializer.SerializeEnum(this.CanSize, "CanSize", w);
            w.WriteElementString("CanRotate", this.CanRotate.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("CanPrint", this.CanPrint.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("Locked", this.Locked.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SizeProportional", this.SizeProportional.ToString(CultureInfo.InvariantCulture));
            if (this.Gradient != null)
            {
                Serializer.SerializeObject(this.Gradient, "Gradient", w);
            }
            GraphicsPath path = this.theShape as GraphicsPath;
            if (path != null && path.PointCount > 0)
            {
                Serializer.SerializeObject(path.PathPoints, "ShapePoints", w);
                Serializer.SerializeObject(path.PathTypes, "ShapeTypes", w);
            }
        }

        /// <summary>Reads the properties a derived class writes after the base ones; the base has none left to read.</summary>
        public virtual void DeserializeObjectProps(XmlNodeReader r)
        {
        }

        /// <summary>Writes the position, size and properties of the object.</summary>
        public static void Serialize(object obj, XmlTextWriter w)
        {
            PSObject o = obj as PSObject;
            if (o != null)
            {
                o.SerializePositionAndSize(w);
                o.SerializeProps(w);
                if (o.Elements != null && o.Elements.Count > 0)
                {
                    w.WriteStartElement("ContainedObjects");
                    foreach (object child in o.Elements)
                    {
                        PSObject c = child as PSObject;
                        if (c != null)
                        {
                            ((ISerializeSupport)c).Serialize(w);
                        }
                    }
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>Reads the position, size and properties written by <see cref="Serialize(object, XmlTextWriter)"/>.</summary>
        public static void Deserialize(object obj, XmlNodeReader r)
        {
            PSObject o = obj as PSObject;
            if (o == null)
            {
                return;
            }
            bool flag = o.deserializing;
            o.deserializing = true;
            try
            {
                RectangleF bounds = o.RectangleF;
                PointF[] points = null;
                byte[] types = null;
                int depth = -1;
                while (r.Read())
                {
                    if (r.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (depth < 0)
                    {
                        depth = r.Depth + 1;
                        continue;
                    }
                    if (r.Depth != depth)
                    {
                        continue;
                    }
                    string name = r.Name;
                    switch (name)
                    {
                        case "ShapePoints":
                            points = (PointF[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PointF[]));
                            continue;
                        case "ShapeTypes":
                            types = (byte[])Serializer.CreateObjectInstanceAndDeserialize(r, typeof(byte[]));
                            continue;
                        case "Gradient":
                            o.gradient = (PSGradient)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PSGradient));
                            continue;
                        case "Font":
                            o.Font = Serializer.DeserializeFont(r);
                            continue;
                        case "ContainedObjects":
                            // Each child is created from its class and reads itself.
                            if (!r.IsEmptyElement)
                            {
                                r.Read();
                                while (r.NodeType == XmlNodeType.Element)
                                {
                                    PSObject child = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PSObject)) as PSObject;
                                    if (child != null)
                                    {
                                        o.ContainedObjects.Add(child);
                                    }
                                }
                            }
                            continue;
                    }
                    if (r.IsEmptyElement)
                    {
                        continue;
                    }
                    string value = r.ReadElementContentAsString();
                    switch (name)
                    {
                        case "Left": bounds.X = ParseFloat(value); break;
                        case "Top": bounds.Y = ParseFloat(value); break;
                        case "Width": bounds.Width = ParseFloat(value); break;
                        case "Height": bounds.Height = ParseFloat(value); break;
                        case "Name": o.Name = value; break;
                        case "Text": o.Text = value; break;
                        case "BackColor": o.BackColor = Serializer.DeserializeColorValue(value); break;
                        case "ForeColor": o.ForeColor = Serializer.DeserializeColorValue(value); break;
                        case "ShapeOutlineColor": o.shapeOutlineColor = Serializer.DeserializeColorValue(value); break;
                        case "ShapeOutlineStyle": o.shapeOutlineStyle = (DashStyle)Serializer.DeserializeEnumValue(value, typeof(DashStyle)); break;
                        case "ShapeOutlineThickness": o.shapeOutlineThickness = ParseFloat(value); break;
                        case "AlphaBlendBackColor": o.alphaBlendBackColor = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "RotationAngle": o.rotationAngle = ParseFloat(value); break;
                        case "FlipHorizontal": o.flipHorizontal = bool.Parse(value); break;
                        case "FlipVertical": o.flipVertical = bool.Parse(value); break;
                        case "CanMove": o.canMove = (Moving)Serializer.DeserializeEnumValue(value, typeof(Moving)); break;
                        case "CanSize": o.canSize = (Sizing)Serializer.DeserializeEnumValue(value, typeof(Sizing)); break;
                        case "CanRotate": o.canRotate = bool.Parse(value); break;
                        case "CanPrint": o.canPrint = bool.Parse(value); break;
                        case "Locked": o.locked = bool.Parse(value); break;
                        case "SizeProportional": o.sizeProportional = bool.Parse(value); break;
                    }
                }
                if (points != null && types != null && points.Length == types.Length)
                {
                    o.theShape = new GraphicsPath(points, types);
                }
                o.SetBoundsFloat(bounds.X, bounds.Y, bounds.Width, bounds.Height, false, false);
                o.RebuildRegion();
            }
            finally
            {
                o.deserializing = flag;
            }
        }

        private static float ParseFloat(string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("PSObject");
            w.WriteAttributeString("class", this.GetType().FullName);
            Serialize(this, w);
            w.WriteEndElement();
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            Deserialize(this, r);
            return true;
        }

        #endregion

        #region Dispose

        /// <summary>Releases the path, the region and the children.</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases the path and the region; with disposing the children too.</summary>
        public virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            if (disposing)
            {
                foreach (object o in this.Elements)
                {
                    IDisposable d = o as IDisposable;
                    if (d != null)
                    {
                        d.Dispose();
                    }
                }
                GraphicsPath path = this.theShape as GraphicsPath;
                if (path != null)
                {
                    path.Dispose();
                }
                if (this.region != null)
                {
                    this.region.Dispose();
                }
                if (this.originalGraphicsPath != null)
                {
                    this.originalGraphicsPath.Dispose();
                }
            }
            this.theShape = null;
            this.region = null;
        }

        #endregion
    }
}
