/*
 * Paints scroll bar parts (arrow buttons, thumbs, grips, track halves and custom buttons) with
 * banded gradient fills, one-pixel borders and triangle glyphs built from pixel strips, choosing
 * colors by the element's ScrollBarState and ScrollOrientation. Every public Draw method except
 * the two grip methods fills through DrawVerticalBrush or DrawHorizontalBrush. Buttons and thumbs
 * then get a border, and arrow buttons get a glyph last. Pixel sizes are fixed at 96 DPI and
 * rescaled on each use from DPIUtils.CurrentDPI.Width. The brush routines share the sPoint and
 * ePoint fields as a band cursor. The color fields are the only settings, carried by Serialize,
 * Deserialize, Clone and Equals.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.DPISupporting;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using System.Xml;

    /// <summary>
    /// The DesignerSerializer attribute names both of its serializer types by assembly-qualified
    /// strings, which the compiler does not check, so renaming or moving the type the first string
    /// names breaks design-time serialization without a build error.
    /// </summary>
    [Serializable, TypeConverter(typeof(FlatScrollBarRendererConverter)), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class EnhancedScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
    {
        /// <summary>
        /// Triangle glyph sizes in pixels at 96 DPI. Vertical arrows are 9 wide and 5 tall, and
        /// horizontal ones are the same triangle turned, 5 wide and 9 tall. The drawing code reads
        /// them through the _DPI properties further down, which scale them.
        /// </summary>
        private const int V_TRIANGLE_WIDTH = 9;
        private const int V_TRIANGLE_HEIGHT = 5;
        private const int H_TRIANGLE_WIDTH = 5;
        private const int H_TRIANGLE_HEIGHT = 9;
        private const int UPPER_BACKGROUND_COLOR_DARKNESS = 0xc3;
        private const int LOWER_BACKGROUND_COLOR_DARKNESS = 0xc3;
        private const int DISABLED_BORDER_COLOR_DARKNESS = 0xc3;
        private const int COLOR_DARKNESS2 = 0x73;
        private const int COLOR_DARKNESS = 230;
        /// <summary>
        /// Thumb grip size at 96 DPI. The grips draw four one-pixel lines at offsets 0, 2, 4 and 6,
        /// which span these seven pixels. Each line is THUMBGRIP_HEIGHT_DPI long.
        /// </summary>
        private const int THUMBGRIP_WIDTH = 7;
        private const int THUMBGRIP_HEIGHT = 7;
        /// <summary>
        /// Divisor that sets both the depth of the fixed bands in the gradient fills and the inset
        /// of the borders. At 96 DPI, a part 17 pixels deep gets one-pixel bands and a one-pixel
        /// inset.
        /// </summary>
        private const float RENDERERCONST = 17f;
        /// <summary>
        /// Band cursor shared by DrawVerticalBrush and DrawHorizontalBrush: each band starts at the
        /// previous band's end, so the steps inside those methods must keep their order. Each
        /// method sets every coordinate it reads before drawing its first band, so nothing carries
        /// over from an earlier call.
        /// </summary>
        private PointF sPoint;
        private PointF ePoint;
        /// <summary>
        /// Backing field for Default; it stays null until the getter first runs.
        /// </summary>
        private static EnhancedScrollBarRenderer defaultRenderer = null;
        /// <summary>
        /// Returns one shared instance, created on the first read. Its colors are public and
        /// settable, so changing them changes what every user of Default paints.
        /// </summary>
        public static EnhancedScrollBarRenderer Default
        {
            get
            {
                if (defaultRenderer == null)
                {
                    defaultRenderer = new EnhancedScrollBarRenderer();
                }
                return defaultRenderer;
            }
        }
        /// <summary>
        /// Starting colors for each state. Each must equal the DefaultValue string on its property,
        /// because the Windows Forms designer compares against that value to decide whether to
        /// generate code for the color.
        /// </summary>
        private Color buttonBackgroundColor = Color.FromArgb(170, 185, 205);
        private Color buttonHoveredBackgroundColor = Color.FromArgb(157, 188, 228);
        private Color buttonSelectedBackgroundColor = Color.FromArgb(0x66, 0x9a, 0xde);
        private Color buttonBorderColor = Color.FromArgb(0x55, 0x69, 0x91);
        private Color buttonHoveredBorderColor = Color.FromArgb(60, 110, 175);
        private Color buttonSelectedBorderColor = Color.FromArgb(0x17, 0x49, 0x8a);
        private Color arrowColor = Color.FromArgb(0x42, 0x4b, 0x63);
        private Color arrowHoveredColor = Color.FromArgb(0x42, 0x4b, 0x63);
        private Color arrowSelectedColor = Color.FromArgb(0x42, 0x4b, 0x63);
        /// <summary>
        /// trackBarBackgroundColor fills Normal and Disabled tracks. darkDisabledForeColor has the
        /// same start value and no property, and it fills Hot tracks.
        /// trackBarSelectedBackgroundColor fills Pressed ones.
        /// </summary>
        private Color trackBarBackgroundColor = Color.FromArgb(0x73, 150, 190);
        private Color darkDisabledForeColor = Color.FromArgb(0x73, 150, 190);
        private Color trackBarSelectedBackgroundColor = Color.FromArgb(0x4b, 90, 110);
        /// <summary>
        /// Darkness levels for the four upperColor bands of the brush routines, read in pairs.
        /// Entries 0-1 start and end band three, 2-3 band four, 4-5 band five and 6-7 band six, so
        /// each table needs eight entries. The down table serves Normal and Disabled buttons,
        /// thumbs and custom buttons; over serves Hot and press serves Pressed.
        /// </summary>
        private static readonly int[] downArrowGradientBrushColorDarknesses = new int[] { 0x1f, 0x1f, 0x2c, 0x58, 0x94, 0xff, 0xc3, 0xc3 };
        private static readonly int[] overArrowGradientBrushColorDarknesses = new int[] { 40, 40, 0x6b, 0x8a, 0xdd, 0xff, 0x4e, 0x4e };
        private static readonly int[] pressArrowGradientBrushColorDarknesses = new int[] { 60, 60, 0x76, 0x98, 0xf2, 0xff, 0x9d, 0x9d };
        /// <summary>
        /// The horizontal and vertical track tables hold the same values. Normal and Disabled
        /// tracks of both orientations read the horizontal one, Hot tracks read the vertical one,
        /// and Pressed tracks read the press table below.
        /// </summary>
        private static readonly int[] horizontalTrackGradientBrushColorDarknesses = new int[] { 0xff, 0xff, 0xff, 0xf9, 0xf9, 0xf9, 240, 240 };
        private static readonly int[] verticalTrackGradientBrushColorDarknesses = new int[] { 0xff, 0xff, 0xff, 0xf9, 0xf9, 0xf9, 240, 240 };
        private static readonly int[] pressTrackGradientBrushColorDarknesses = new int[] { 250, 250, 0xf6, 0xe5, 0xe1, 250, 0xff, 0xff };

        /// <summary>
        /// Leaves every color at its field initializer, matching the DefaultValue attributes.
        /// </summary>
        public EnhancedScrollBarRenderer()
        {
        }

        /// <summary>
        /// Sets the eleven public colors through their properties in parameter order: three arrow
        /// colors, then button background, border, hovered pair and selected pair, then the two
        /// track colors. All parameters share the Color type, so a swapped argument compiles
        /// silently. darkDisabledForeColor keeps its initializer.
        /// </summary>
        public EnhancedScrollBarRenderer(Color arrowColor, Color arrowHoveredColor, Color arrowSelectedColor, Color buttonBackgroundColor, Color buttonBorderColor, Color buttonHoveredBackgroundColor, Color buttonHoveredBorderColor, Color buttonSelectedBackgroundColor, Color buttonSelectedBorderColor, Color trackBarBackgroundColor, Color trackBarSelectedBackgroundColor)
        {
            this.ArrowColor = arrowColor;
            this.ArrowHoveredColor = arrowHoveredColor;
            this.ArrowSelectedColor = arrowSelectedColor;
            this.ButtonBackgroundColor = buttonBackgroundColor;
            this.ButtonBorderColor = buttonBorderColor;
            this.ButtonHoveredBackgroundColor = buttonHoveredBackgroundColor;
            this.ButtonHoveredBorderColor = buttonHoveredBorderColor;
            this.ButtonSelectedBackgroundColor = buttonSelectedBackgroundColor;
            this.ButtonSelectedBorderColor = buttonSelectedBorderColor;
            this.TrackBarBackgroundColor = trackBarBackgroundColor;
            this.TrackBarSelectedBackgroundColor = trackBarSelectedBackgroundColor;
        }

        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonBackgroundColor"), DefaultValue(typeof(Color), "170, 185, 205")]
        public Color ButtonBackgroundColor
        {
            get
            {
                return this.buttonBackgroundColor;
            }
            // The setter only stores the value and nothing repaints, so a change shows the next
            // time a Draw method reads the field. The other color setters below work the same way.
            set
            {
                if (this.buttonBackgroundColor != value)
                {
                    this.buttonBackgroundColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonHoveredBackgroundColor"), DefaultValue(typeof(Color), "157, 188, 228")]
        public Color ButtonHoveredBackgroundColor
        {
            get
            {
                return this.buttonHoveredBackgroundColor;
            }
            set
            {
                if (this.buttonHoveredBackgroundColor != value)
                {
                    this.buttonHoveredBackgroundColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonSelectedBackgroundColor"), DefaultValue(typeof(Color), "102, 154, 222")]
        public Color ButtonSelectedBackgroundColor
        {
            get
            {
                return this.buttonSelectedBackgroundColor;
            }
            set
            {
                if (this.buttonSelectedBackgroundColor != value)
                {
                    this.buttonSelectedBackgroundColor = value;
                }
            }
        }
        [DefaultValue(typeof(Color), "85, 105, 145"), FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonBorderColor")]
        public Color ButtonBorderColor
        {
            get
            {
                return this.buttonBorderColor;
            }
            set
            {
                if (this.buttonBorderColor != value)
                {
                    this.buttonBorderColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonHoveredBorderColor"), DefaultValue(typeof(Color), "60, 110, 175")]
        public Color ButtonHoveredBorderColor
        {
            get
            {
                return this.buttonHoveredBorderColor;
            }
            set
            {
                if (this.buttonHoveredBorderColor != value)
                {
                    this.buttonHoveredBorderColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ButtonSelectedBorderColor"), DefaultValue(typeof(Color), "23, 73, 138")]
        public Color ButtonSelectedBorderColor
        {
            get
            {
                return this.buttonSelectedBorderColor;
            }
            set
            {
                if (this.buttonSelectedBorderColor != value)
                {
                    this.buttonSelectedBorderColor = value;
                }
            }
        }
        [DefaultValue(typeof(Color), "66, 75, 99"), FpDescriptionAttribute("EnhancedScrollBarRenderer.ArrowColor")]
        public Color ArrowColor
        {
            get
            {
                return this.arrowColor;
            }
            set
            {
                if (this.arrowColor != value)
                {
                    this.arrowColor = value;
                }
            }
        }
        [DefaultValue(typeof(Color), "66, 75, 99"), FpDescriptionAttribute("EnhancedScrollBarRenderer.ArrowHoveredColor")]
        public Color ArrowHoveredColor
        {
            get
            {
                return this.arrowHoveredColor;
            }
            set
            {
                if (this.arrowHoveredColor != value)
                {
                    this.arrowHoveredColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.ArrowSelectedColor"), DefaultValue(typeof(Color), "66, 75, 99")]
        public Color ArrowSelectedColor
        {
            get
            {
                return this.arrowSelectedColor;
            }
            set
            {
                if (this.arrowSelectedColor != value)
                {
                    this.arrowSelectedColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.TrackBarBackgroundColor"), DefaultValue(typeof(Color), "115, 150, 190")]
        public Color TrackBarBackgroundColor
        {
            get
            {
                return this.trackBarBackgroundColor;
            }
            set
            {
                if (this.trackBarBackgroundColor != value)
                {
                    this.trackBarBackgroundColor = value;
                }
            }
        }
        [FpDescriptionAttribute("EnhancedScrollBarRenderer.TrackBarSelectedBackgroundColor"), DefaultValue(typeof(Color), "75, 90, 110")]
        public Color TrackBarSelectedBackgroundColor
        {
            get
            {
                return this.trackBarSelectedBackgroundColor;
            }
            set
            {
                if (this.trackBarSelectedBackgroundColor != value)
                {
                    this.trackBarSelectedBackgroundColor = value;
                }
            }
        }

        /// <summary>
        /// Scales a 96-DPI size by DPIUtils.CurrentDPI.Width / 96 and truncates toward zero: 9
        /// becomes 11 at 120 DPI (11.25) and 13 at 144 DPI (13.5). All these properties use the
        /// horizontal DPI, heights included, and read it again on every access.
        /// </summary>
        internal int V_TRIANGLE_WIDTH_DPI
        {
            get { return (int)(V_TRIANGLE_WIDTH * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal int V_TRIANGLE_HEIGHT_DPI
        {
            get { return (int)(V_TRIANGLE_HEIGHT * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal int H_TRIANGLE_WIDTH_DPI
        {
            get { return (int)(H_TRIANGLE_WIDTH * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal int H_TRIANGLE_HEIGHT_DPI
        {
            get { return (int)(H_TRIANGLE_HEIGHT * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal int THUMBGRIP_HEIGHT_DPI
        {
            get { return (int)(THUMBGRIP_HEIGHT * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal int THUMBGRIP_WIDTH_DPI
        {
            get { return (int)(THUMBGRIP_WIDTH * DPIUtils.CurrentDPI.Width / 96); }
        }

        internal float RENDERERCONST_DPI
        {
            // The float result is truncated to a whole number before it is returned. At 120 DPI,
            // 17 scales to 21.25 and yields 21, so band depths there use the divisor 21.
            get { return (int)(RENDERERCONST * DPIUtils.CurrentDPI.Width / 96); }
        }

        /// <summary>
        /// Fills bounds with eight stacked horizontal bands from top to bottom, each painted with a
        /// LinearGradientBrush running downward. Two bands come from lowerColor, four from
        /// upperColor using the darkness table in pairs, and two more from lowerColor. Bands one,
        /// two, three, six and seven are num pixels deep; band four ends at bounds.Height / 2, band
        /// five at bounds.Height - 3 and band eight at bounds.Height. Trace for bounds (0, 0, 17,
        /// 17) at 96 DPI: num is 1, giving bands 0-1, 1-2, 2-3, 3-8, 8-14, 14-15, 15-16 and 16-17.
        /// </summary>
        private void DrawVerticalBrush(Graphics g, Rectangle bounds, Color upperColor, Color lowerColor, int[] gradientBrushColorDarknesses)
        {
            Color color;
            Color color2;
            // Depth of each fixed band is bounds.Height over the scaled divisor. At 96 DPI, 34
            // pixels give 2; at 120 DPI, 17 pixels give 17 / 21, about 0.81.
            float num = ((float)bounds.Height) / RENDERERCONST_DPI;
            // The X coordinates stay fixed for the whole fill and only Y advances band by band, so
            // every brush runs vertically.
            this.sPoint.X = bounds.X;
            this.ePoint.X = bounds.X;
            // Band one uses the same darkened lowerColor at both ends, so it is a solid strip
            // along the top edge.
            color = ColorBlender.MakeDarkerColor(lowerColor, 0x73);
            color2 = ColorBlender.MakeDarkerColor(lowerColor, 0x73);
            this.sPoint.Y = bounds.Y;
            this.ePoint.Y = this.sPoint.Y + num;
            using (LinearGradientBrush brush = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band two is plain lowerColor and also solid. Its start is taken from the previous
            // end, so bands neither overlap nor leave a gap.
            color = lowerColor;
            color2 = lowerColor;
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = this.sPoint.Y + num;
            using (LinearGradientBrush brush2 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush2, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band three takes table entries 0 and 1 as its start and end darkness applied to
            // upperColor.
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[0]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[1]);
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = this.sPoint.Y + num;
            using (LinearGradientBrush brush3 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush3, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band four runs from the end of band three to bounds.Height / 2 with integer
            // division, so a height of 17 stops it at 8. Entries 2 and 3 give its colors.
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[2]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[3]);
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = bounds.Height / 2;
            using (LinearGradientBrush brush4 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush4, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band five uses entries 4 and 5 and fills down to three pixels above bounds.Height.
            // Those last three pixels are exactly what the remaining bands fill when num is 1.
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[4]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[5]);
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = bounds.Height - 3;
            using (LinearGradientBrush brush5 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush5, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band six uses entries 6 and 7, the last use of the table, so any array passed in
            // needs eight entries or the indexing throws.
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[6]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[7]);
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = this.sPoint.Y + num;
            using (LinearGradientBrush brush6 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush6, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band seven returns to solid lowerColor.
            color = lowerColor;
            color2 = lowerColor;
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = this.sPoint.Y + num;
            using (LinearGradientBrush brush7 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush7, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
            // Band eight is a solid lowerColor darkened by 230 and runs to bounds.Height whatever
            // num was.
            color = ColorBlender.MakeDarkerColor(lowerColor, 230);
            color2 = ColorBlender.MakeDarkerColor(lowerColor, 230);
            this.sPoint.Y = this.ePoint.Y;
            this.ePoint.Y = bounds.Height;
            // When less than a pixel is left, the start is pulled back so band eight stays one
            // pixel deep and its brush endpoints differ. Example: a height of 34 at 96 DPI gives
            // num 2, and band seven ends at 35, so band eight moves back to 33-34.
            if ((this.ePoint.Y - this.sPoint.Y) < 1f)
            {
                this.sPoint.Y = this.ePoint.Y - 1f;
            }
            using (LinearGradientBrush brush8 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush8, new RectangleF(this.sPoint.X, this.sPoint.Y, bounds.Width, ((float)this.ePoint.Y) - this.sPoint.Y));
            }
        }

        /// <summary>
        /// Mirrors DrawVerticalBrush along X: the same eight bands, colors and table pairing, laid
        /// left to right as vertical strips that span the full height. Band four ends at
        /// bounds.Width / 2 and band five at bounds.Width - 3. Vertical scroll bar parts use this
        /// routine, so their shading varies across the bar's width.
        /// </summary>
        private void DrawHorizontalBrush(Graphics g, Rectangle bounds, Color upperColor, Color lowerColor, int[] gradientBrushColorDarknesses)
        {
            // Strip width is bounds.Width over the scaled divisor, so a vertical bar 17 pixels
            // wide at 96 DPI gets one-pixel strips.
            float num = ((float)bounds.Width) / RENDERERCONST_DPI;
            this.sPoint.Y = bounds.Y;
            this.ePoint.Y = bounds.Y;
            Color color = ColorBlender.MakeDarkerColor(lowerColor, 0x73);
            Color color2 = ColorBlender.MakeDarkerColor(lowerColor, 0x73);
            this.sPoint.X = bounds.X;
            this.ePoint.X = this.sPoint.X + num;
            using (LinearGradientBrush brush = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = lowerColor;
            color2 = lowerColor;
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = this.sPoint.X + num;
            using (LinearGradientBrush brush2 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush2, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[0]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[1]);
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = this.sPoint.X + num;
            using (LinearGradientBrush brush3 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush3, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[2]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[3]);
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = bounds.Width / 2;
            using (LinearGradientBrush brush4 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush4, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[4]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[5]);
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = bounds.Width - 3;
            using (LinearGradientBrush brush5 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush5, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[6]);
            color2 = ColorBlender.MakeDarkerColor(upperColor, gradientBrushColorDarknesses[7]);
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = this.sPoint.X + num;
            using (LinearGradientBrush brush6 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush6, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = lowerColor;
            color2 = lowerColor;
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = this.sPoint.X + num;
            using (LinearGradientBrush brush7 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush7, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
            color = ColorBlender.MakeDarkerColor(lowerColor, 230);
            color2 = ColorBlender.MakeDarkerColor(lowerColor, 230);
            this.sPoint.X = this.ePoint.X;
            this.ePoint.X = bounds.Width;
            // Same one-pixel floor as the vertical version, so a narrow last strip keeps distinct
            // brush endpoints.
            if ((this.ePoint.X - this.sPoint.X) < 1f)
            {
                this.sPoint.X = this.ePoint.X - 1f;
            }
            using (LinearGradientBrush brush8 = new LinearGradientBrush(this.sPoint, this.ePoint, color, color2))
            {
                g.FillRectangle(brush8, new RectangleF(this.sPoint.X, this.sPoint.Y, this.ePoint.X - this.sPoint.X, bounds.Height));
            }
        }

        /// <summary>
        /// Outlines a horizontal part at full width, inset top and bottom by bounds.Height /
        /// RENDERERCONST_DPI. Width and height drop by one because DrawRectangle strokes one pixel
        /// past the given size. For bounds (0, 0, 40, 17) at 96 DPI, the rectangle starts at y 1
        /// with height 14, putting its edges on rows 1 and 15, inside the outer bands.
        /// </summary>
        private void DrawHorizontalBorder(Graphics g, Rectangle bounds, Color borderColor)
        {
            using (Pen pen = new Pen(borderColor))
            {
                g.DrawRectangle(pen, (float)bounds.X, bounds.Y + (bounds.Height / RENDERERCONST_DPI), (float)(bounds.Width - 1), (bounds.Height - ((bounds.Height / RENDERERCONST_DPI) * 2f)) - 1f);
            }
        }

        /// <summary>
        /// Vertical counterpart: full height, inset left and right by bounds.Width /
        /// RENDERERCONST_DPI, so a part 17 pixels wide has its edges on columns 1 and 15.
        /// </summary>
        private void DrawVerticalBorder(Graphics g, Rectangle bounds, Color borderColor)
        {
            using (Pen pen = new Pen(borderColor))
            {
                g.DrawRectangle(pen, bounds.X + (bounds.Width / RENDERERCONST_DPI), (float)bounds.Y, (bounds.Width - ((bounds.Width / RENDERERCONST_DPI) * 2f)) - 1f, (float)(bounds.Height - 1));
            }
        }

        /// <summary>
        /// Draws an upward triangle as one-pixel-wide columns whose bottoms sit on point.Y +
        /// V_TRIANGLE_HEIGHT_DPI. Each column is one pixel taller than the last up to a peak, then
        /// shorter. Backward buttons of vertical bars call it with the glyph origin.
        /// </summary>
        private void DrawVArrowOnLeftCorner(Graphics g, Point point, ScrollBarState state)
        {
            Color topColor = Color.Empty;
            Color bottomColor = Color.Empty;
            switch (state)
            {
                // Disabled darkens the normal arrow color by 80 and then darkens that result by 80
                // again for the second stop. The other states take their own arrow color and
                // darken it by 0xc3.
                case ScrollBarState.Disabled:
                    topColor = ColorBlender.MakeDarkerColor(this.arrowColor, 80);
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 80);
                    break;

                case ScrollBarState.Hot:
                    topColor = this.arrowHoveredColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Normal:
                    topColor = this.arrowColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Pressed:
                    topColor = this.arrowSelectedColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;
            }
            // The blend runs vertically from bottomColor one pixel above point.Y to topColor at
            // the triangle's base, shading the glyph along its height.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, point.Y - 1), new Point(0, point.Y + V_TRIANGLE_HEIGHT_DPI), bottomColor, topColor))
            {
                int height = 1;
                int num2 = 1;
                // Above 96 DPI the peak test fires one step earlier, at the scaled height minus
                // one.
                int dpi = DPIUtils.CurrentDPI.Width <= 96f? 0 : 1;
                // Trace at 96 DPI (width 9, height 5, dpi 0): heights run 1, 2, 3, 4, then reach 5
                // and flip direction. The nine columns are therefore 1, 2, 3, 4, 5, 4, 3, 2, 1
                // pixels tall, with the peak in the middle column.
                for (int i = 0; i < V_TRIANGLE_WIDTH_DPI; i++)
                {
                    g.FillRectangle(brush, point.X + i, (point.Y + V_TRIANGLE_HEIGHT_DPI) - height, 1, height);
                    height += num2;
                    if ((V_TRIANGLE_HEIGHT_DPI - dpi) == height)
                    {
                        num2 = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Same column walk as DrawVArrowOnLeftCorner, but every column hangs from point.Y, so the
        /// triangle points down. Forward buttons of vertical bars use it.
        /// </summary>
        private void DrawVArrowOnRightCorner(Graphics g, Point point, ScrollBarState state)
        {
            Color topColor = Color.Empty;
            Color bottomColor = Color.Empty;
            switch (state)
            {
                case ScrollBarState.Disabled:
                    topColor = ColorBlender.MakeDarkerColor(this.arrowColor, 80);
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 80);
                    break;

                case ScrollBarState.Hot:
                    topColor = this.arrowHoveredColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Normal:
                    topColor = this.arrowColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Pressed:
                    topColor = this.arrowSelectedColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, point.Y - 1), new Point(0, point.Y + V_TRIANGLE_HEIGHT_DPI), bottomColor, topColor))
            {
                int height = 1;
                int num2 = 1;
                int dpi = DPIUtils.CurrentDPI.Width <= 96f?0:1;
                for (int i = 0; i < V_TRIANGLE_WIDTH_DPI; i++)
                {
                    // Anchoring the top instead of the bottom is the only change from the
                    // left-corner version. At 96 DPI, columns 1, 2, 3, 4, 5, 4, 3, 2, 1 tall put
                    // the downward tip at point.Y + 4.
                    g.FillRectangle(brush, point.X + i, point.Y, 1, height);
                    height += num2;
                    if ((V_TRIANGLE_HEIGHT_DPI - dpi) == height)
                    {
                        num2 = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart: one-pixel-high rows across H_TRIANGLE_HEIGHT_DPI, each
        /// right-aligned on point.X + H_TRIANGLE_WIDTH_DPI, widening to a peak and narrowing again.
        /// This forms a left-pointing triangle for backward buttons of horizontal bars.
        /// </summary>
        private void DrawHArrowOnUpperCorner(Graphics g, Point point, ScrollBarState state)
        {
            Color bottomColor = Color.Empty;
            Color topColor = Color.Empty;
            switch (state)
            {
                case ScrollBarState.Disabled:
                    topColor = ColorBlender.MakeDarkerColor(this.arrowColor, 80);
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 80);
                    break;

                case ScrollBarState.Hot:
                    topColor = this.arrowHoveredColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Normal:
                    topColor = this.arrowColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Pressed:
                    topColor = this.arrowSelectedColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;
            }
            // The blend runs horizontally from bottomColor one pixel left of point.X to topColor
            // at point.X + H_TRIANGLE_WIDTH_DPI - 1.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(point.X - 1, 0), new Point(point.X + H_TRIANGLE_WIDTH_DPI - 1, 0), bottomColor, topColor))
            {
                int width = 1;
                int num2 = 1;
                int dpi = DPIUtils.CurrentDPI.Width <= 96f? 0 : 1;
                for (int i = 0; i < H_TRIANGLE_HEIGHT_DPI; i++)
                {
                    // At 96 DPI the nine rows are 1, 2, 3, 4, 5, 4, 3, 2, 1 pixels wide. The
                    // right-aligned start makes the widest row reach left to point.X.
                    g.FillRectangle(brush, (point.X + H_TRIANGLE_WIDTH_DPI) - width, point.Y + i, width, 1);
                    width += num2;
                    if ((H_TRIANGLE_WIDTH_DPI - dpi) == width)
                    {
                        num2 = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Rows start at point.X and grow rightward, so the same row widths form a right-pointing
        /// triangle for forward buttons of horizontal bars.
        /// </summary>
        private void DrawHArrowOnLowerCorner(Graphics g, Point point, ScrollBarState state)
        {
            Color bottomColor = Color.Empty;
            Color topColor = Color.Empty;
            switch (state)
            {
                case ScrollBarState.Disabled:
                    topColor = ColorBlender.MakeDarkerColor(this.arrowColor, 80);
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 80);
                    break;

                case ScrollBarState.Hot:
                    topColor = this.arrowHoveredColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Normal:
                    topColor = this.arrowColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;

                case ScrollBarState.Pressed:
                    topColor = this.arrowSelectedColor;
                    bottomColor = ColorBlender.MakeDarkerColor(topColor, 0xc3);
                    break;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(point.X - 1, 0), new Point(point.X + H_TRIANGLE_WIDTH_DPI - 1, 0), bottomColor, topColor))
            {
                int width = 1;
                int num2 = 1;
                int dpi = DPIUtils.CurrentDPI.Width <= 96f?0:1;
                for (int i = 0; i < H_TRIANGLE_HEIGHT_DPI; i++)
                {
                    // At 96 DPI the widest row ends at point.X + 4, which is the arrow's tip.
                    g.FillRectangle(brush, point.X, point.Y + i, width, 1);
                    width += num2;
                    if ((H_TRIANGLE_WIDTH_DPI - dpi) == width)
                    {
                        num2 = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Draws one line between the two Point arguments, named topColor and bottomColor here
        /// although they are endpoints. The color comes from the state: the arrow color darkened by
        /// 80 for Disabled, otherwise the Normal, Hot or Pressed arrow color. Page and end bars and
        /// the grips use this so they match the arrow glyphs.
        /// </summary>
        private void DrawLineEx(Graphics g, Point topColor, Point bottomColor, ScrollBarState visualState)
        {
            Color c = Color.Empty;
            switch (visualState)
            {
                case ScrollBarState.Disabled:
                    c = ColorBlender.MakeDarkerColor(this.arrowColor, 80);
                    break;

                case ScrollBarState.Hot:
                    c = this.arrowHoveredColor;
                    break;

                case ScrollBarState.Normal:
                    c = this.arrowColor;
                    break;

                case ScrollBarState.Pressed:
                    c = this.arrowSelectedColor;
                    break;
            }
            using (Pen pen = new Pen(c))
            {
                g.DrawLine(pen, topColor, bottomColor);
            }
        }

        /// <summary>
        /// Places the glyph on a horizontal button: the origin centers a triangle in bounds, and
        /// the element's concrete type picks the shape and any bars. An element matching none of
        /// the six types gets no glyph, only the fill and border drawn earlier.
        /// </summary>
        private void DrawHorizontalDrawImageTrackButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // Math.Ceiling rounds half pixels up. For bounds (0, 0, 17, 17) at 96 DPI, x is (17 -
            // 5) / 2 = 6 and y is (17 - 9) / 2 = 4, so the triangle covers x 6-10 and y 4-12. A
            // width of 16 gives 5.5, which becomes 6.
            double x = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2d);
            double y = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2d);
            Point point = new Point(bounds.X + ((int)x), bounds.Y + ((int)y));
            // The line-back arrow sits one pixel left of the centered origin.
            if (element is FpScrollBarButtonBackwardLine)
            {
                Point topColor = point;
                topColor.X--;
                this.DrawHArrowOnUpperCorner(g, topColor, element.State);
            }
            else if (element is FpScrollBarButtonBackwardPage)
            {
                // Page-back shifts the arrow three pixels left and adds two vertical bars after
                // it. From origin 6 at 96 DPI, the arrow covers columns 3-7 and the bars fall on 9
                // and 11.
                Point point3 = point;
                point3.X -= 3;
                this.DrawHArrowOnUpperCorner(g, point3, element.State);
                // Each bar runs from point3.Y to point3.Y + H_TRIANGLE_HEIGHT_DPI - 1, the same
                // rows as the triangle.
                this.DrawLineEx(g, new Point(point3.X + H_TRIANGLE_WIDTH_DPI+1, point3.Y), new Point(point3.X + H_TRIANGLE_WIDTH_DPI+1, point3.Y + H_TRIANGLE_HEIGHT_DPI-1+0), element.State);
                this.DrawLineEx(g, new Point(point3.X + H_TRIANGLE_WIDTH_DPI + 3, point3.Y), new Point(point3.X + H_TRIANGLE_WIDTH_DPI + 3, point3.Y + H_TRIANGLE_HEIGHT_DPI-1+0), element.State);
            }
            else if (element is FpScrollBarButtonBackwardHome)
            {
                // Home keeps the arrow centered and adds a bar one pixel to its left, spanning the
                // triangle's rows.
                Point topColor = point;
                this.DrawHArrowOnUpperCorner(g, topColor, element.State);
                this.DrawLineEx(g, new Point(topColor.X - 1, topColor.Y), new Point(topColor.X - 1, (int)(topColor.Y + H_TRIANGLE_HEIGHT_DPI - 1)), element.State);
            }
            else if (element is FpScrollBarButtonForwardLine)
            {
                // Line-forward is a right-pointing arrow at the centered origin with no bars.
                this.DrawHArrowOnLowerCorner(g, point, element.State);
            }
            else if (element is FpScrollBarButtonForwardPage)
            {
                // Page-forward shifts the arrow two pixels right and puts bars two and four pixels
                // to its left. With origin 6 at 96 DPI, the arrow covers 8-12 and the bars sit on
                // columns 6 and 4.
                point.X += 2;
                this.DrawHArrowOnLowerCorner(g, point, element.State);
                this.DrawLineEx(g, new Point(point.X - 2, point.Y), new Point(point.X - 2, (int)(point.Y + H_TRIANGLE_HEIGHT_DPI - 1)), element.State);
                this.DrawLineEx(g, new Point(point.X - 4, point.Y), new Point(point.X - 4, (int)(point.Y + H_TRIANGLE_HEIGHT_DPI - 1)), element.State);
            }
            else if (element is FpScrollBarButtonForwardEnd)
            {
                // End moves the arrow one pixel left and places a bar at point.X +
                // H_TRIANGLE_WIDTH_DPI, just past its tip. Origin 6 gives an arrow on 5-9 and a
                // bar on 10.
                point.X--;
                this.DrawHArrowOnLowerCorner(g, point, element.State);
                this.DrawLineEx(g, new Point(point.X + H_TRIANGLE_WIDTH_DPI, point.Y), new Point(point.X + H_TRIANGLE_WIDTH_DPI, point.Y + H_TRIANGLE_HEIGHT_DPI-1+0), element.State);
            }
        }

        /// <summary>
        /// Vertical-bar version of the glyph placement: the same six types, with offsets taken
        /// along Y and horizontal bars as wide as the triangle.
        /// </summary>
        private void DrawVerticalDrawImageTrackButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // For bounds (0, 0, 17, 17) at 96 DPI, x is (17 - 9) / 2 = 4 and y is (17 - 5) / 2 =
            // 6, so the 9-by-5 triangle covers x 4-12 and y 6-10.
            double x = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2d);
            double y = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2d);
            Point point = new Point(bounds.X + ((int)x), bounds.Y + ((int)y));
            // The line-up arrow sits one row above the centered origin.
            if (element is FpScrollBarButtonBackwardLine)
            {
                Point topColor = point;
                topColor.Y--;
                this.DrawVArrowOnLeftCorner(g, topColor, element.State);
            }
            else if (element is FpScrollBarButtonBackwardPage)
            {
                // Page-up moves the arrow three rows up, to rows 3-7 from origin 6, and draws bars
                // under it on rows 9 and 11.
                Point point3 = point;
                point3.Y -= 3;
                this.DrawVArrowOnLeftCorner(g, point3, element.State);
                this.DrawLineEx(g, new Point(point3.X, point3.Y + V_TRIANGLE_HEIGHT_DPI +1), new Point(point3.X + V_TRIANGLE_WIDTH_DPI - 1, point3.Y + V_TRIANGLE_HEIGHT_DPI + 1), element.State);
                this.DrawLineEx(g, new Point(point3.X, point3.Y + V_TRIANGLE_HEIGHT_DPI + 3), new Point(point3.X + V_TRIANGLE_WIDTH_DPI - 1, point3.Y + V_TRIANGLE_HEIGHT_DPI + 3), element.State);
            }
            else if (element is FpScrollBarButtonBackwardHome)
            {
                // Home draws a centered up arrow with a bar on the row just above it.
                Point topColor = point;
                this.DrawVArrowOnLeftCorner(g, topColor, element.State);
                this.DrawLineEx(g, new Point(topColor.X, topColor.Y - 1), new Point((int)(topColor.X + V_TRIANGLE_WIDTH_DPI - 1), topColor.Y - 1), element.State);
            }
            else if (element is FpScrollBarButtonForwardLine)
            {
                // Line-down is a down arrow at the centered origin.
                this.DrawVArrowOnRightCorner(g, point, element.State);
            }
            else if (element is FpScrollBarButtonForwardPage)
            {
                // Page-down moves the arrow two rows down, to rows 8-12, with bars above it on
                // rows 6 and 4.
                point.Y += 2;
                this.DrawVArrowOnRightCorner(g, point, element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y - 2), new Point((int)(point.X + V_TRIANGLE_WIDTH_DPI - 1), point.Y - 2), element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y - 4), new Point((int)(point.X + V_TRIANGLE_WIDTH_DPI - 1), point.Y - 4), element.State);
            }
            else if (element is FpScrollBarButtonForwardEnd)
            {
                // End moves the arrow up one row, to rows 5-9, and places the bar on row 10 below
                // its tip.
                point.Y--;
                this.DrawVArrowOnRightCorner(g, point, element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y + V_TRIANGLE_HEIGHT_DPI), new Point((int)(point.X + V_TRIANGLE_WIDTH_DPI - 1), point.Y + V_TRIANGLE_HEIGHT_DPI), element.State);
            }
        }

        /// <summary>
        /// Paints a track half of a horizontal bar with DrawVerticalBrush, passing one color as
        /// both upper and lower, so every band derives from one base. Disabled darkens
        /// trackBarBackgroundColor by 80, Normal uses it as is, and Pressed uses
        /// trackBarSelectedBackgroundColor with the press table. No border is drawn.
        /// </summary>
        private void DrawHBrushTrackButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    {
                        Color lowerColor = ColorBlender.MakeDarkerColor(this.trackBarBackgroundColor, 80);
                        this.DrawVerticalBrush(g, bounds, lowerColor, lowerColor, EnhancedScrollBarRenderer.horizontalTrackGradientBrushColorDarknesses);
                        break;
                    }
                case ScrollBarState.Hot:
                    // Hot paints with darkDisabledForeColor, which no public property sets, and
                    // with the vertical track table.
                    this.DrawVerticalBrush(g, bounds, darkDisabledForeColor, darkDisabledForeColor, verticalTrackGradientBrushColorDarknesses);
                    break;

                case ScrollBarState.Normal:
                    this.DrawVerticalBrush(g, bounds, trackBarBackgroundColor, trackBarBackgroundColor, EnhancedScrollBarRenderer.horizontalTrackGradientBrushColorDarknesses);
                    break;

                case ScrollBarState.Pressed:
                    this.DrawVerticalBrush(g, bounds, trackBarSelectedBackgroundColor, trackBarSelectedBackgroundColor, pressTrackGradientBrushColorDarknesses);
                    break;
            }
        }

        /// <summary>
        /// Vertical-bar version that fills with DrawHorizontalBrush; each state maps to the same
        /// color and table as in DrawHBrushTrackButton.
        /// </summary>
        private void DrawVBrushTrackButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    {
                        Color topColor = ColorBlender.MakeDarkerColor(this.trackBarBackgroundColor, 80);
                        this.DrawHorizontalBrush(g, bounds, topColor, topColor, EnhancedScrollBarRenderer.horizontalTrackGradientBrushColorDarknesses);
                        break;
                    }
                case ScrollBarState.Hot:
                    this.DrawHorizontalBrush(g, bounds, darkDisabledForeColor, darkDisabledForeColor, verticalTrackGradientBrushColorDarknesses);
                    break;

                case ScrollBarState.Normal:
                    this.DrawHorizontalBrush(g, bounds, trackBarBackgroundColor, trackBarBackgroundColor, EnhancedScrollBarRenderer.horizontalTrackGradientBrushColorDarknesses);
                    break;

                case ScrollBarState.Pressed:
                    this.DrawHorizontalBrush(g, bounds, trackBarSelectedBackgroundColor, trackBarSelectedBackgroundColor, EnhancedScrollBarRenderer.pressTrackGradientBrushColorDarknesses);
                    break;
            }
        }

        /// <summary>
        /// Paints an arrow button in three ordered passes (gradient fill, border, then glyph), each
        /// drawing over the ones before it. A horizontal bar uses DrawVerticalBrush and
        /// DrawHorizontalBorder, and any other orientation uses the vertical pair. The state picks
        /// the background, border and darkness table. The border color doubles as lowerColor, so
        /// the bands nearest the edges are shades of the border color.
        /// </summary>
        public virtual void DrawArrowButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                Color upperColor;
                Color color2;
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        upperColor = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        color2 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        // Disabled darkens both normal colors by 80 and reuses the down table. The
                        // fill's lowerColor and the border share that darkened border color.
                        this.DrawVerticalBrush(g, bounds, upperColor, color2, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, color2);
                        break;

                    case ScrollBarState.Hot:
                        this.DrawVerticalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonHoveredBorderColor);
                        break;

                    case ScrollBarState.Normal:
                        this.DrawVerticalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonBorderColor);
                        break;

                    case ScrollBarState.Pressed:
                        this.DrawVerticalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonSelectedBorderColor);
                        break;
                }
                // The glyph goes last so the arrow sits on top of the fill and border.
                this.DrawHorizontalDrawImageTrackButton(g, bounds, element);
            }
            else
            {
                // Vertical bars take the same three passes with DrawHorizontalBrush,
                // DrawVerticalBorder and the vertical glyph placer.
                Color color;
                Color color4;
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        color = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        color4 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        this.DrawHorizontalBrush(g, bounds, color, color4, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, color4);
                        break;

                    case ScrollBarState.Hot:
                        this.DrawHorizontalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonHoveredBorderColor);
                        break;

                    case ScrollBarState.Normal:
                        this.DrawHorizontalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonBorderColor);
                        break;

                    case ScrollBarState.Pressed:
                        this.DrawHorizontalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonSelectedBorderColor);
                        break;
                }
                this.DrawVerticalDrawImageTrackButton(g, bounds, element);
            }
        }

        /// <summary>
        /// Same fill and border as a horizontal arrow button but with no glyph; the grip is painted
        /// by a separate call.
        /// </summary>
        public virtual void DrawHorizontalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    {
                        Color upperColor = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        Color color2 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        this.DrawVerticalBrush(g, bounds, upperColor, color2, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, color2);
                        return;
                    }
                case ScrollBarState.Hot:
                    this.DrawVerticalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                    this.DrawHorizontalBorder(g, bounds, this.buttonHoveredBorderColor);
                    return;

                case ScrollBarState.Normal:
                    this.DrawVerticalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                    this.DrawHorizontalBorder(g, bounds, this.buttonBorderColor);
                    return;

                case ScrollBarState.Pressed:
                    this.DrawVerticalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                    this.DrawHorizontalBorder(g, bounds, this.buttonSelectedBorderColor);
                    return;
            }
        }

        /// <summary>
        /// Draws four short vertical lines centered in the thumb. It does so only when the thumb is
        /// at least the system's horizontal thumb width, so a narrower thumb shows no grip.
        /// </summary>
        public virtual void DrawHorizontalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (bounds.Width >= SystemInformation.HorizontalScrollBarThumbWidth)
            {
                // Example at 96 DPI: bounds (0, 0, 40, 17) give point (20 - 3, 8 - 3) = (17, 5),
                // and the lines fall on x 17, 19, 21 and 23, each from y 5 to 12. The offsets 2, 4
                // and 6 are fixed pixels and do not scale with DPI.
                Point point = new Point((bounds.X + (bounds.Width / 2)) - (THUMBGRIP_WIDTH_DPI / 2), (bounds.Y + (bounds.Height / 2)) - (THUMBGRIP_HEIGHT_DPI / 2));
                this.DrawLineEx(g, new Point(point.X, point.Y), new Point(point.X, point.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                this.DrawLineEx(g, new Point(point.X + 2, point.Y), new Point(point.X + 2, point.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                this.DrawLineEx(g, new Point(point.X + 4, point.Y), new Point(point.X + 4, point.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                this.DrawLineEx(g, new Point(point.X + 6, point.Y), new Point(point.X + 6, point.Y + THUMBGRIP_HEIGHT_DPI), element.State);
            }
        }

        /// <summary>
        /// Both halves of a horizontal track share one routine, so the areas before and after the
        /// thumb look the same in a given state.
        /// </summary>
        public virtual void DrawLeftHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            this.DrawHBrushTrackButton(g, bounds, element);
        }

        /// <summary>
        /// The upper and lower halves of a vertical track likewise share DrawVBrushTrackButton.
        /// </summary>
        public virtual void DrawLowerVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            this.DrawVBrushTrackButton(g, bounds, element);
        }

        public virtual void DrawRightHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            this.DrawHBrushTrackButton(g, bounds, element);
        }

        public virtual void DrawUpperVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            this.DrawVBrushTrackButton(g, bounds, element);
        }

        /// <summary>
        /// Vertical counterpart of DrawHorizontalThumb: for each state it fills with
        /// DrawHorizontalBrush and then draws DrawVerticalBorder.
        /// </summary>
        public virtual void DrawVerticalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    {
                        Color upperColor = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        Color color2 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        this.DrawHorizontalBrush(g, bounds, upperColor, color2, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, color2);
                        return;
                    }
                case ScrollBarState.Hot:
                    this.DrawHorizontalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                    this.DrawVerticalBorder(g, bounds, this.buttonHoveredBorderColor);
                    return;

                case ScrollBarState.Normal:
                    this.DrawHorizontalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                    this.DrawVerticalBorder(g, bounds, this.buttonBorderColor);
                    return;

                case ScrollBarState.Pressed:
                    this.DrawHorizontalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                    this.DrawVerticalBorder(g, bounds, this.buttonSelectedBorderColor);
                    return;
            }
        }

        /// <summary>
        /// Draws four horizontal lines centered in the thumb, only when its height reaches
        /// SystemInformation.VerticalScrollBarThumbHeight.
        /// </summary>
        public virtual void DrawVerticalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (bounds.Height >= SystemInformation.VerticalScrollBarThumbHeight)
            {
                Point point = new Point((bounds.X + (bounds.Width / 2)) - (THUMBGRIP_WIDTH_DPI / 2), (bounds.Y + (bounds.Height / 2)) - (THUMBGRIP_HEIGHT_DPI / 2));
                // Line length here is THUMBGRIP_HEIGHT_DPI, which equals the width value at every
                // DPI because both base sizes are 7.
                this.DrawLineEx(g, new Point(point.X, point.Y), new Point(point.X + THUMBGRIP_HEIGHT_DPI, point.Y), element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y + 2), new Point(point.X + THUMBGRIP_HEIGHT_DPI, point.Y + 2), element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y + 4), new Point(point.X + THUMBGRIP_HEIGHT_DPI, point.Y + 4), element.State);
                this.DrawLineEx(g, new Point(point.X, point.Y + 6), new Point(point.X + THUMBGRIP_HEIGHT_DPI, point.Y + 6), element.State);
            }
        }

        /// <summary>
        /// Paints a custom button like an arrow button, fill then border with the same state colors
        /// and tables, but draws no glyph.
        /// </summary>
        public virtual void DrawCustomButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                Color upperColor;
                Color color2;
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        upperColor = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        color2 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        this.DrawVerticalBrush(g, bounds, upperColor, color2, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, color2);
                        return;

                    case ScrollBarState.Hot:
                        this.DrawVerticalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonHoveredBorderColor);
                        return;

                    case ScrollBarState.Normal:
                        this.DrawVerticalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonBorderColor);
                        return;

                    case ScrollBarState.Pressed:
                        this.DrawVerticalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                        this.DrawHorizontalBorder(g, bounds, this.buttonSelectedBorderColor);
                        return;
                }
            }
            else
            {
                Color color;
                Color color4;
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        color = ColorBlender.MakeDarkerColor(this.buttonBackgroundColor, 80);
                        color4 = ColorBlender.MakeDarkerColor(this.buttonBorderColor, 80);
                        this.DrawHorizontalBrush(g, bounds, color, color4, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, color4);
                        return;

                    case ScrollBarState.Hot:
                        this.DrawHorizontalBrush(g, bounds, this.buttonHoveredBackgroundColor, this.buttonHoveredBorderColor, EnhancedScrollBarRenderer.overArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonHoveredBorderColor);
                        return;

                    case ScrollBarState.Normal:
                        this.DrawHorizontalBrush(g, bounds, this.buttonBackgroundColor, this.buttonBorderColor, EnhancedScrollBarRenderer.downArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonBorderColor);
                        return;

                    case ScrollBarState.Pressed:
                        this.DrawHorizontalBrush(g, bounds, this.buttonSelectedBackgroundColor, this.buttonSelectedBorderColor, EnhancedScrollBarRenderer.pressArrowGradientBrushColorDarknesses);
                        this.DrawVerticalBorder(g, bounds, this.buttonSelectedBorderColor);
                        return;
                }
            }
        }

        /// <summary>
        /// Writes the eleven public colors as named values in a fixed order and always reports
        /// success. Deserialize matches these same names, so renaming an element here needs the
        /// same change there.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            Serializer.SerializeColor(this.buttonBackgroundColor, "ButtonBackgroundColor", writer);
            Serializer.SerializeColor(this.buttonHoveredBackgroundColor, "ButtonHoveredBackgroundColor", writer);
            Serializer.SerializeColor(this.buttonSelectedBackgroundColor, "ButtonSelectedBackgroundColor", writer);
            Serializer.SerializeColor(this.buttonBorderColor, "ButtonBorderColor", writer);
            Serializer.SerializeColor(this.buttonHoveredBorderColor, "ButtonHoveredBorderColor", writer);
            Serializer.SerializeColor(this.buttonSelectedBorderColor, "ButtonSelectedBorderColor", writer);
            Serializer.SerializeColor(this.arrowColor, "ArrowColor", writer);
            Serializer.SerializeColor(this.arrowHoveredColor, "ArrowHoveredColor", writer);
            Serializer.SerializeColor(this.arrowSelectedColor, "ArrowSelectedColor", writer);
            Serializer.SerializeColor(this.trackBarBackgroundColor, "TrackBarBackgroundColor", writer);
            Serializer.SerializeColor(this.trackBarSelectedBackgroundColor, "TrackBarSelectedBackgroundColor", writer);
            return true;
        }

        /// <summary>
        /// Walks the reader node by node. An element start with a known name raises its flag, a
        /// text node stores the parsed color in the field of the first raised flag, and the
        /// matching end element lowers that flag. Text outside known elements is skipped, and a
        /// color whose element is absent keeps its current value.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            bool flag13 = false;
            // The loop reads until Read returns false, so it consumes everything left in the
            // reader, not only this renderer's elements.
            while (true)
            {
                if (flag)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    flag = true;
                }
                switch (reader.NodeType)
                {
                    // Names are compared exactly, case included.
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("ButtonBackgroundColor"))
                        {
                            flag2 = true;
                        }
                        else if (reader.Name.Equals("ButtonHoveredBackgroundColor"))
                        {
                            flag3 = true;
                        }
                        else if (reader.Name.Equals("ButtonSelectedBackgroundColor"))
                        {
                            flag4 = true;
                        }
                        else if (reader.Name.Equals("ButtonBorderColor"))
                        {
                            flag5 = true;
                        }
                        else if (reader.Name.Equals("ButtonHoveredBorderColor"))
                        {
                            flag6 = true;
                        }
                        else if (reader.Name.Equals("ButtonSelectedBorderColor"))
                        {
                            flag7 = true;
                        }
                        else if (reader.Name.Equals("ArrowColor"))
                        {
                            flag8 = true;
                        }
                        else if (reader.Name.Equals("ArrowHoveredColor"))
                        {
                            flag9 = true;
                        }
                        else if (reader.Name.Equals("ArrowSelectedColor"))
                        {
                            flag10 = true;
                        }
                        else if (reader.Name.Equals("TrackBarBackgroundColor"))
                        {
                            flag11 = true;
                        }
                        else if (reader.Name.Equals("TrackBarSelectedBackgroundColor"))
                        {
                            flag13 = true;
                        }
                        break;

                    // When several flags are raised, the first in this chain wins; with flat,
                    // non-nested elements only one is raised at a time.
                    case XmlNodeType.Text:
                        if (flag2)
                        {
                            this.buttonBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag3)
                        {
                            this.buttonHoveredBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag4)
                        {
                            this.buttonSelectedBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag5)
                        {
                            this.buttonBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag6)
                        {
                            this.buttonHoveredBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag7)
                        {
                            this.buttonSelectedBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag8)
                        {
                            this.arrowColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag9)
                        {
                            this.arrowHoveredColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag10)
                        {
                            this.arrowSelectedColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag11)
                        {
                            this.trackBarBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag12)
                        {
                            this.darkDisabledForeColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (flag13)
                        {
                            this.trackBarSelectedBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        break;

                    // A flag drops only when its own name closes, so the closing tag of a
                    // different element leaves it raised.
                    case XmlNodeType.EndElement:
                        if (flag2 && reader.Name.Equals("ButtonBackgroundColor"))
                        {
                            flag2 = false;
                        }
                        else if (flag3 && reader.Name.Equals("ButtonHoveredBackgroundColor"))
                        {
                            flag3 = false;
                        }
                        else if (flag4 && reader.Name.Equals("ButtonSelectedBackgroundColor"))
                        {
                            flag4 = false;
                        }
                        else if (flag5 && reader.Name.Equals("ButtonBorderColor"))
                        {
                            flag5 = false;
                        }
                        else if (flag6 && reader.Name.Equals("ButtonHoveredBorderColor"))
                        {
                            flag6 = false;
                        }
                        else if (flag7 && reader.Name.Equals("ButtonSelectedBorderColor"))
                        {
                            flag7 = false;
                        }
                        else if (flag8 && reader.Name.Equals("ArrowColor"))
                        {
                            flag8 = false;
                        }
                        else if (flag9 && reader.Name.Equals("ArrowHoveredColor"))
                        {
                            flag9 = false;
                        }
                        else if (flag10 && reader.Name.Equals("ArrowSelectedColor"))
                        {
                            flag10 = false;
                        }
                        else if (flag11 && reader.Name.Equals("TrackBarBackgroundColor"))
                        {
                            flag11 = false;
                        }
                        else if (flag13)
                        {
                            if (reader.Name.Equals("TrackBarSelectedBackgroundColor"))
                            {
                                flag13 = false;
                            }
                        }
                        break;
                }
            }
            // Returns true whatever the reader held, including when no known element appeared.
            return true;
        }

        /// <summary>
        /// Returns the class name as fixed text, whatever the colors are.
        /// </summary>
        public override string ToString()
        {
            return "EnhancedScrollBarRenderer";
        }

        /// <summary>
        /// Two renderers are equal when all twelve color fields match and their runtime types are
        /// identical. Null, or any object that is not an EnhancedScrollBarRenderer, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            EnhancedScrollBarRenderer renderer = obj as EnhancedScrollBarRenderer;
            if (renderer == null)
            {
                return false;
            }
            // The final GetType comparison keeps a derived renderer with the same colors from
            // equaling a base instance, in either direction.
            if (((((((((((((renderer.arrowColor != this.arrowColor) || (renderer.arrowHoveredColor != this.arrowHoveredColor)) || (renderer.arrowSelectedColor != this.arrowSelectedColor)) || (renderer.buttonBackgroundColor != this.buttonBackgroundColor)) || (renderer.buttonBorderColor != this.buttonBorderColor)) || (renderer.buttonHoveredBackgroundColor != this.buttonHoveredBackgroundColor)) || (renderer.buttonHoveredBorderColor != this.buttonHoveredBorderColor)) || (renderer.buttonSelectedBackgroundColor != this.buttonSelectedBackgroundColor)) || (renderer.buttonSelectedBorderColor != this.buttonSelectedBorderColor)) || (renderer.trackBarBackgroundColor != this.trackBarBackgroundColor)) || (renderer.darkDisabledForeColor != this.darkDisabledForeColor)) || (renderer.trackBarSelectedBackgroundColor != this.trackBarSelectedBackgroundColor)) || !base.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Builds a fresh EnhancedScrollBarRenderer and copies all twelve color fields,
        /// darkDisabledForeColor included. Color is a value type, so later changes to either
        /// renderer do not reach the other. sPoint and ePoint are not copied because each brush
        /// call sets them anew.
        /// </summary>
        public virtual object Clone()
        {
            EnhancedScrollBarRenderer renderer = new EnhancedScrollBarRenderer();
            renderer.arrowColor = this.arrowColor;
            renderer.arrowHoveredColor = this.arrowHoveredColor;
            renderer.arrowSelectedColor = this.arrowSelectedColor;
            renderer.buttonBackgroundColor = this.buttonBackgroundColor;
            renderer.buttonBorderColor = this.buttonBorderColor;
            renderer.buttonHoveredBackgroundColor = this.buttonHoveredBackgroundColor;
            renderer.buttonHoveredBorderColor = this.buttonHoveredBorderColor;
            renderer.buttonSelectedBackgroundColor = this.buttonSelectedBackgroundColor;
            renderer.buttonSelectedBorderColor = this.buttonSelectedBorderColor;
            renderer.trackBarBackgroundColor = this.trackBarBackgroundColor;
            renderer.darkDisabledForeColor = this.darkDisabledForeColor;
            renderer.trackBarSelectedBackgroundColor = this.trackBarSelectedBackgroundColor;
            return renderer;
        }
    }
}
