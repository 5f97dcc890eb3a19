/*
 * Defines the core of a sheet shape: its kind, text, hyperlink and picture data, plus three nested
 * adapters that the IShape interface hands out for fill, outline and text frame. The constructor
 * gives each shape its own adapters. The fill adapter holds its owning shape, so its Solid,
 * Patterned, Gradient and picture calls replace that shape's Brush. Text is stored on the text
 * frame, which is also its own text range. Clone copies the shape shallowly, then rebuilds the
 * adapters and clears the cached picture format, so the copy never writes through the original's
 * adapters.
 */
using System.IO;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A shape on a sheet: its geometry kind, text, fill and outline, alternative text, and hyperlink.</summary>
    public partial class Shape : DrawingObject, IShape
    {
        public Shape(WorksheetDrawing drawing, ShapeType type)
            : base(drawing)
        {
            Type = type;
            // The fill adapter gets this shape so its fill methods can set this shape's Brush; the
            // line and text adapters keep only their own settings.
            FillFormat = new ShapeFill(this);
            LineFormat = new ShapeLine();
            Frame = new ShapeTextFrame();
        }

        public ShapeType Type { get; }

        /// <summary>
        /// RoundedRectangle gives the shape one adjust handle and a default first adjust value of
        /// 1/6; Line is hit-tested along its diagonal instead of its rectangle.
        /// </summary>
        public AutoShapeType AutoShapeType { get; set; }

        public string AlternativeText { get; set; }

        /// <summary>The formula the shape's text or picture follows (a cell reference), or null.</summary>
        public string Formula { get; set; }

        public Font TextFont { get; set; }

        /// <summary>
        /// Reads and writes the frame's own Text, because the frame is its own text range; it
        /// starts as an empty string, which TextDocument treats as no text.
        /// </summary>
        public string Text
        {
            get => Frame.TextRange.Text;
            set => Frame.TextRange.Text = value;
        }

        public bool IsEditingText { get; set; }

        public bool IsEditingFormula { get; set; }

        public bool LockAspectRatio { get; set; }

        /// <summary>True when the shape sizes itself to its text.</summary>
        public bool AutoSize { get; set; }

        public FormControl FormControlType { get; set; }

        public Hyperlink Hyperlink { get; set; }

        public Hyperlink GetHyperlink() => Hyperlink;

        /// <summary>The picture the shape shows (image bytes), or null.</summary>
        public byte[] Picture { get; set; }

        /// <summary>
        /// Only the Picture type has no text; CanEditText and TextDocument give null for it.
        /// </summary>
        public bool IsSupportedText() => Type != ShapeType.Picture;

        public bool IsSupportedFormula() => true;

        public bool CanDuplicate() => true;

        public virtual Shape Clone()
        {
            // MemberwiseClone is shallow: Brush, Pen, Geometry, Hyperlink, Picture and the
            // adjust-value array still point at the original's objects. Only the members rebuilt
            // below become the clone's own.
            var s = (Shape)MemberwiseClone();
            s.SetSelected(false);
            // Cleared so the clone builds its own PictureFormat over itself on first use instead
            // of reusing the one bound to the original.
            s.pictureFormat = null;
            // The new fill is bound to the clone and copies only Visible and the two colours;
            // gradient style, variant and stops go back to their defaults.
            s.FillFormat = new ShapeFill(s) { Visible = FillFormat.Visible, BackColor = FillFormat.BackColor, ForeColor = FillFormat.ForeColor };
            s.LineFormat = new ShapeLine { Visible = LineFormat.Visible, ForeColor = LineFormat.ForeColor, Weight = LineFormat.Weight };
            s.Frame = new ShapeTextFrame
            {
                AutoSize = Frame.AutoSize, Orientation = Frame.Orientation, HorizontalAlignment = Frame.HorizontalAlignment,
                VerticalAlignment = Frame.VerticalAlignment, AutoMargins = Frame.AutoMargins, MarginLeft = Frame.MarginLeft,
                MarginTop = Frame.MarginTop, MarginRight = Frame.MarginRight, MarginBottom = Frame.MarginBottom,
                HorizontalOverflow = Frame.HorizontalOverflow, VerticalOverflow = Frame.VerticalOverflow,
            };
            // The text is copied after the frame is replaced, because Text lives on the frame.
            s.Frame.TextRange.Text = Frame.TextRange.Text;
            return s;
        }

        /// <summary>
        /// The private setters let only this class, in Clone, replace these adapters.
        /// </summary>
        internal ShapeFill FillFormat { get; private set; }

        internal ShapeLine LineFormat { get; private set; }

        internal ShapeTextFrame Frame { get; private set; }

        /// <summary>
        /// Setting true selects the shape, and setting false asks its drawing to deselect it.
        /// Without a drawing, false does nothing.
        /// </summary>
        bool IShape.Selected { get => Selected; set { if (value) Select(true); else WorksheetDrawing?.Deselect(this); } }

        public bool Connector => this is ConnectionShape;

        /// <summary>True when the shape was in a group that was ungrouped and may be grouped again.</summary>
        public bool Regroupable => false;

        /// <summary>
        /// Non-null only for a ConnectionShape, which serves as its own connector format.
        /// </summary>
        IConnectorFormat IShapeBase.ConnectorFormat => this as ConnectionShape;

        IControlFormat IShapeBase.ControlFormat => GetControlFormat();

        /// <summary>The form-control settings of the shape (null for a shape that is no form control).</summary>
        protected virtual IControlFormat GetControlFormat() => null;

        IFillFormat IShapeBase.Fill => FillFormat;

        ILineFormat IShapeBase.Line => LineFormat;

        /// <summary>
        /// Filled on the first read of IShapeBase.PictureFormat and then reused while the shape is
        /// a picture or keeps an image fill, even if that image brush is later replaced.
        /// </summary>
        private PictureFormat pictureFormat;

        /// <summary>
        /// The picture format of a picture (over its graphic) or of a shape filled with a picture (over a graphic of the fill's
        /// own); null for a shape that shows no picture.
        /// </summary>
        IPictureFormat IShapeBase.PictureFormat
            => this is Picture p ? pictureFormat ?? (pictureFormat = new PictureFormat(this, p.Graphic))
             : Brush is ImageBrush ? pictureFormat ?? (pictureFormat = new PictureFormat(this, new Printing.HeaderFooterPicture()))
             : null;

        public ITextFrame TextFrame => Frame;

        IShapes IShapeBase.GroupItems => null;

        /// <summary>
        /// Null when the parent is no IShape, for example for a top-level shape.
        /// </summary>
        IShape IShapeBase.ParentGroup => Parent as IShape;

        IThreeDFormat IShape.ThreeD => null;

        /// <summary>
        /// Colour and gradient settings here reach the shape only when a fill method runs. Changing
        /// ForeColor after Solid leaves the existing brush as it was.
        /// </summary>
        internal sealed class ShapeFill : IFillFormat
        {
            private readonly Shape owner;

            internal ShapeFill(Shape owner) { this.owner = owner; }

            public bool TextureTile
            {
                // False, and the setter does nothing, unless the owner's brush is an image brush.
                get => (owner.Brush as ImageBrush)?.Tile ?? false;
                set { if (owner.Brush is ImageBrush b) b.Tile = value; }
            }

            public RectAlignment TextureAlignment
            {
                get => (owner.Brush as ImageBrush)?.Alignment ?? RectAlignment.TopLeft;
                set { if (owner.Brush is ImageBrush b) b.Alignment = value; }
            }

            /// <summary>
            /// Converts through the colour's ARGB value, so the brush gets a fixed colour rather
            /// than a theme one.
            /// </summary>
            private static GrapeCity.Core.SchemeColor Scheme(Color c) => GrapeCity.Core.SchemeColor.CreateArgbColor(c.ToArgb());

            public void Solid()
            {
                Visible = true;
                // ForeColor is read at call time.
                owner.Brush = new SolidColorBrush(Scheme(ForeColor));
            }

            public void Patterned(GrapeCity.Drawing.PatternType pattern)
            {
                Visible = true;
                owner.Brush = new PatternBrush(pattern, Scheme(ForeColor), Scheme(BackColor));
            }

            public void Gradient(GradientStyle style, int variant, System.Collections.Generic.IList<SchemeGradientStop> stops)
            {
                Visible = true;
                var b = new GradientBrush { GradientStyle = (int)style, Variant = variant };
                // The stops are copied into the brush's own list, and null leaves it empty. The
                // adapter's GradientStops list is not touched.
                if (stops != null) b.GradientStops.AddRange(stops);
                GradientStyle = style;
                GradientVariant = variant;
                owner.Brush = b;
            }

            public void PresetGradient(GradientStyle style, int variant, PresetGradientType presetType)
            {
                // Calling Gradient first makes owner.Brush a GradientBrush, so the cast below
                // always succeeds.
                Gradient(style, variant, null);
                ((GradientBrush)owner.Brush).PresetGradientType = (int)presetType;
            }

            /// <summary>
            /// Texture and picture fills differ only in whether the image is tiled.
            /// </summary>
            public void UserTextured(string fileName, bool embed) => Picture(fileName, embed, true);

            public void UserTextured(byte[] data) => Picture(data, null, true);

            public void UserPicture(string fileName, bool embed) => Picture(fileName, embed, false);

            public void UserPicture(byte[] data) => Picture(data, null, false);

            private void Picture(string fileName, bool embed, bool tile)
            {
                // With embed the whole file is read now, and a read failure throws before the
                // brush changes. Without embed, only the file name is kept as the link, and the
                // brush gets no data.
                Picture(embed ? System.IO.File.ReadAllBytes(fileName) : null, fileName, tile);
            }

            private void Picture(byte[] data, string link, bool tile)
            {
                Visible = true;
                // The stream wraps the caller's array rather than a copy.
                owner.Brush = new ImageBrush(data == null ? null : new System.IO.MemoryStream(data)) { Link = link, Tile = tile };
            }

            /// <summary>
            /// Each fill method sets this back to true.
            /// </summary>
            public bool Visible { get; set; } = true;

            public Color BackColor { get; set; }

            public Color ForeColor { get; set; } = Color.FromArgb(0x44, 0x72, 0xC4);

            /// <summary>
            /// Always OneColor, whatever stops the gradient brush holds.
            /// </summary>
            public GradientColorType GradientColorType => GradientColorType.OneColor;

            public GradientStyle GradientStyle { get; private set; } = GradientStyle.Horizontal;

            public int GradientVariant { get; private set; } = 1;

            /// <summary>
            /// This list is never filled by Gradient, which puts stops only into the brush.
            /// </summary>
            public System.Collections.Generic.IList<SchemeGradientStop> GradientStops { get; } = new System.Collections.Generic.List<SchemeGradientStop>();
        }

        /// <summary>
        /// Plain settings with no owner; nothing here changes the shape's Pen.
        /// </summary>
        internal sealed class ShapeLine : ILineFormat
        {
            public bool Visible { get; set; } = true;

            public Color ForeColor { get; set; } = Color.FromArgb(0x2F, 0x52, 0x8F);

            public double Weight { get; set; } = 1;
        }

        /// <summary>
        /// Serves as both the text frame and its text range: TextRange returns this same object.
        /// </summary>
        internal sealed class ShapeTextFrame : ITextFrame, ITextRange
        {
            /// <summary>
            /// TextDocument wraps text only when this is false.
            /// </summary>
            public bool AutoSize { get; set; }

            public TextOrientation Orientation { get; set; }

            public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;

            public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Top;

            public bool AutoMargins { get; set; } = true;

            /// <summary>The margins (points); the default ones are 7.2 left and right, 3.6 top and bottom.</summary>
            public double MarginLeft { get; set; } = 7.2;

            /// <summary>
            /// At 96/72 pixels per point, the defaults become 9.6 px left and right and 4.8 px top
            /// and bottom at zoom 1 in GetTextRectangle and TextDocument.
            /// </summary>
            public double MarginTop { get; set; } = 3.6;

            public double MarginRight { get; set; } = 7.2;

            public double MarginBottom { get; set; } = 3.6;

            public ITextRange TextRange => this;

            public string Text { get; set; } = string.Empty;

            /// <summary>
            /// Maps to Overflow when true and Clip when false in TextDocument, and the same holds
            /// for VerticalOverflow.
            /// </summary>
            public bool HorizontalOverflow { get; set; }

            public bool VerticalOverflow { get; set; }
        }
    }
}
