/*
 * Draws the top-left corner cell of a flat-style sheet: a background fill, an optional selection
 * triangle near the bottom corner, optional caption text, and right and bottom grid-line strips.
 * PaintCell pads the bounds, hands them to the base painter, then calls PaintCellGridLine on the
 * unpadded bounds. PaintCorner gets its triangle from GetTrianglePoints. Colors, triangle size and
 * gradient switches live in instance fields that start from static defaults. Binary (GetObjectData
 * and the SerializationInfo constructor) and XML (Serialize and Deserialize) persistence both
 * store only values that differ from those defaults, so readers must leave a field alone when its
 * entry is absent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Renders the appearance of a <see cref="CornerRenderer"/>.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.Design.Serialization.DesignerSerializer( typeof( FarPoint.Win.Spread.Design.IRendererCodeDomSerializer ), typeof( System.ComponentModel.Design.Serialization.CodeDomSerializer ) )]
    [TypeConverter( typeof( RendererTypeConverter ) )]
    public class FlatCornerHeaderRenderer : CornerRenderer, ISpecialSelectionRenderer, IRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Defaults used by the field initializers below and by GetObjectData and Serialize, which
        /// compare against them to decide whether a value is stored; changing one changes which
        /// values get written.
        /// </summary>
        private static Color DefaultNormalTriangleColor = Color.FromArgb( 223, 223, 223 );
        private static Color DefaultActiveForeColor = Color.FromArgb( 33, 115, 70 );
        private static Color DefaultActiveMouseOverForeColor = Color.FromArgb( 158, 158, 158 );
        private static Color DefaultGridLineColor = Color.FromArgb( 212, 212, 212 );
        /// <summary>
        /// Triangle edge length in unscaled pixels; GetTrianglePoints multiplies it by the zoom
        /// factor.
        /// </summary>
        private static int DefaultTriangleSize = 12;

        /// <summary>
        /// Per-instance settings, each starting at its default, so a deserialization path that
        /// finds no entry for a setting leaves that default in place.
        /// </summary>
        internal Color normalTriangleColor = DefaultNormalTriangleColor;
        internal Color activeForeColor = DefaultActiveForeColor;
        internal Color activeMouseOverForeColor = DefaultActiveMouseOverForeColor;
        internal Color gridLineColor = DefaultGridLineColor;
        internal int triangleSize = DefaultTriangleSize;
        /// <summary>
        /// When false, PaintCellGridLine draws every grid strip with a solid brush; GetObjectData
        /// and Serialize write this flag only in its false state.
        /// </summary>
        internal bool gradientGrid = true;
        /// <summary>
        /// Color.Empty means no override, and PaintCorner then fills the background with
        /// appearance.BackColor.
        /// </summary>
        private Color normalBackColor = Color.Empty;
        /// <summary>
        /// Selects which of the two rule sets PaintCellGridLine uses to choose between solid and
        /// gradient strips.
        /// </summary>
        private bool isGridLineGradientRevert;

        #region Properties
        /// <summary>
        /// Indicates corner background color of the triangle.
        /// </summary>
        [DefaultValue( typeof( Color ), "0,0,0,0" )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.NormalTriangleColor" )]
        internal Color NormalBackColor
        {
            get
            {
                return this.normalBackColor;
            }
            set
            {
                this.normalBackColor = value;
            }
        }

        /// <summary>
        /// Indicates the color of the triangle.
        /// </summary>
        [DefaultValue( typeof( Color ), "223, 223, 223" )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.NormalTriangleColor" )]
        public Color NormalTriangleColor
        {
            get
            {
                return this.normalTriangleColor;
            }
            set
            {
                this.normalTriangleColor = value;
            }
        }

        /// <summary>
        /// Indicates the triangle ActiveForeColor.
        /// </summary>
        [DefaultValue( typeof( Color ), "33, 115, 70" )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.ActiveForeColor" )]
        public Color ActiveForeColor
        {
            get
            {
                return this.activeForeColor;
            }
            set
            {
                this.activeForeColor = value;
            }
        }

        /// <summary>
        /// Indicates the triangle ActiveMouseOverForeColor.
        /// </summary>
        [DefaultValue( typeof( Color ), "158, 158, 158" )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.ActiveMouseOverForeColor" )]
        public Color ActiveMouseOverForeColor
        {
            get
            {
                return this.activeMouseOverForeColor;
            }
            set
            {
                this.activeMouseOverForeColor = value;
            }
        }

        /// <summary>
        /// Indicates the  grid line color.
        /// </summary>
        [DefaultValue( typeof( Color ), "212, 212, 212" )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.GridLineColor" )]
        public Color GridLineColor
        {
            get
            {
                return this.gridLineColor;
            }
            set
            {
                this.gridLineColor = value;
            }
        }

        /// <summary>
        /// Indicates the height and width of the triangle.
        /// </summary>
        [DefaultValue( 12 )]
        [System.ComponentModel.Description( "FlatCornerHeaderRenderer.TriangleSize" )]
        public int TriangleSize
        {
            // The value is stored as given, with no range check.
            get
            {
                return this.triangleSize;
            }
            set
            {
                this.triangleSize = value;
            }
        }
        [DefaultValue(false)]
        [FpDescription("FlatHeaderRendererBase.IsGridLineGradientRevert")]
        internal bool IsGridLineGradientRevert
        {
            get
            {
                return this.isGridLineGradientRevert;
            }
            set
            {
                this.isGridLineGradientRevert = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructs a FlatCornerHeaderRenderer.
        /// </summary>
		public FlatCornerHeaderRenderer()
        {
        }

        /// <summary>
        /// Constructs a FlatCornerHeaderRenderer with specified color values for flat style appearance.
        /// </summary>
        /// <param name="normalTriangleColor">Value indicates the color of the triangle displayed in corner header cell when not selected.</param>
        /// <param name="activeForeColor">Value indicates the color of triangle displayed in corner header cell when selected.</param>
        /// <param name="activeMouseOverForeColor">Value indicates the color of triangle displayed in corner header cell at active mouseover state.</param>
        /// <param name="gridLineColor">Value indicates the color of gridline displayed in corner header cell</param>
        /// <param name="triangleSize">Value indicates the size of the triangle through which the row column can be selected.</param>
        /// <param name="flatCornerHeaderRendererBackColor">Value indicates the flat style color of corner header cell background.</param>
        /// <param name="gradientGrid">Indicates a value determining whether active border should be drawn in gradient color.</param>
        internal FlatCornerHeaderRenderer(Color normalTriangleColor, Color activeForeColor, Color activeMouseOverForeColor,
            Color gridLineColor, int triangleSize, Color flatCornerHeaderRendererBackColor, bool gradientGrid)
        {
            // Every setting except IsGridLineGradientRevert comes from the arguments; that one
            // keeps its false default.
            this.normalTriangleColor = normalTriangleColor;
            this.activeForeColor = activeForeColor;
            this.activeMouseOverForeColor = activeMouseOverForeColor;
            this.gridLineColor = gridLineColor;
            this.triangleSize = triangleSize;
            this.gradientGrid = gradientGrid;
            this.normalBackColor = flatCornerHeaderRendererBackColor;
        }

        /// <summary>
        /// Constructs a FlatCornerHeaderRenderer with serialized data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected FlatCornerHeaderRenderer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Entries are matched by name as they are enumerated, so their order does not matter
            // and unknown names are ignored. A setting with no entry keeps the value from its
            // field initializer, because initializers run before this constructor body. This pairs
            // with GetObjectData, which leaves out default values.
            SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
            while (infoEnumerator.MoveNext())
            {
                SerializationEntry current = infoEnumerator.Current;
                switch (current.Name)
                {
                    case "NormalBackColor":
                        // Each cast expects the type GetObjectData stored under that name (Color,
                        // bool or int); any other stored type throws InvalidCastException.
                        this.normalBackColor = (Color)current.Value;
                        break;
                    case "IsGridLineGradientRevert":
                        this.isGridLineGradientRevert = (bool)current.Value;
                        break;
                    case "NormalTriangleColor":
                        normalTriangleColor = (Color)current.Value;
                        break;
                    case "ActiveForeColor":
                        activeForeColor = (Color)current.Value;
                        break;
                    case "ActiveMouseOverForeColor":
                        activeMouseOverForeColor = (Color)current.Value;
                        break;
                    case "GridLineColor":
                        gridLineColor = (Color)current.Value;
                        break;
                    case "TriangleSize":
                        triangleSize = (int)current.Value;
                        break;
                    case "GradientGrid":
                        gradientGrid = (bool)current.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets object data for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        new public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Because the class lists ISerializable in its own base list, this public method
            // becomes the ISerializable.GetObjectData implementation. Base data is written first
            // and this renderer's entries are added after it.
            base.GetObjectData( info, context );
            // normalBackColor is written only when an override is set, since Color.Empty stands
            // for none.
            if ( this.normalBackColor != Color.Empty )
            {
                info.AddValue("NormalBackColor", this.normalBackColor);
            }
            if (this.isGridLineGradientRevert)
            {
                info.AddValue("IsGridLineGradientRevert", this.isGridLineGradientRevert);
            }
            // ToArgb compares only the packed color value, so a color with the default's ARGB but
            // created another way, by name for example, counts as default and is not written.
            // Color's own equality also compares name and kind, and would write it.
            if (normalTriangleColor.ToArgb() != DefaultNormalTriangleColor.ToArgb())
                info.AddValue("NormalTriangleColor", normalTriangleColor);
            if (activeForeColor.ToArgb() != DefaultActiveForeColor.ToArgb())
                info.AddValue("ActiveForeColor", activeForeColor);
            if (activeMouseOverForeColor.ToArgb() != DefaultActiveMouseOverForeColor.ToArgb())
                info.AddValue("ActiveMouseOverForeColor", activeMouseOverForeColor);
            if (gridLineColor.ToArgb() != DefaultGridLineColor.ToArgb())
                info.AddValue("GridLineColor", gridLineColor);
            // Size and the gradient switch use plain comparisons; gradientGrid is written only in
            // its non-default false state.
            if (triangleSize != DefaultTriangleSize)
                info.AddValue("TriangleSize", triangleSize);
            if (!gradientGrid)
                info.AddValue("GradientGrid", gradientGrid);
        }

        /// <summary>
        /// Paints the appearance of a column headerCell.
        /// </summary>
        /// <param name="g">Graphics object to layout geographical elements.</param>
        /// <param name="r">Indicates the display area of the row or column header cell.</param>
        /// <param name="backColor">Indicates the background color of the row or column header cell.</param>
        /// <param name="foreColor">Indicates the foreground color of the row or column header cell.</param>
        /// <param name="f">Indicates the font applied to the text.</param>
        /// <param name="horizontalAlignment">Indicates the horizontal alignment for the text.</param>
        /// <param name="verticalAlignment">Indicates the vertical alignment for the text.</param>
        /// <param name="s">Indicates the text to display for the cell.</param>
        /// <param name="textOrientation">Indicates the orientation of the text.</param>
        /// <param name="wordWrap">Indicates whether to wrap text.</param>
        /// <param name="hotkeyPrefix">Indicates a value that represents the type of support for processing of an ampersand (&amp;) as an accelerator key prefix.</param>
        /// <param name="stringTrim">Indicates the StringTrimming enumeration style applied to text over runs longer than available space.</param>
        /// <param name="visualStyles">The VisualStyles object with visual style information.</param>
        /// <param name="mouseOver">Indicates whether above cell.</param>
        /// <param name="rightToLeft">true if paint cell using right to left; otherwise left to right.</param>
        /// <param name="zoomFactor">The current zooming factor of the parent control, the default is 1.0 (no zoom).</param>
        public override void PaintCorner( Graphics g, Rectangle r, Color backColor, Color foreColor, Font f, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, string s, TextOrientation textOrientation, bool wordWrap, System.Drawing.Text.HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim, VisualStyles visualStyles, bool mouseOver, bool rightToLeft, float zoomFactor )
        {
            // The background is the NormalBackColor override when one is set, converted to gray
            // for grayscale appearances; otherwise it is appearance.BackColor as given.
            Color backColor1 = ( NormalBackColor == Color.Empty ) ? appearance.BackColor : appearance.IsGrayscale ? ElementWindowless.ToGrayscale( NormalBackColor ) : NormalBackColor;

            // The whole cell rectangle is filled first so the triangle and text are drawn over it.
            SolidBrush solidBrush = new SolidBrush( backColor1 );
            g.FillRectangle( solidBrush, r );
            solidBrush.Dispose();

            // A null result means no triangle for this appearance (see GetTrianglePoints).
            Point[] points = this.GetTrianglePoints( g, r, appearance, zoomFactor );
            if ( points != null )
            {
                Brush brush = null;
                // Triangle color precedence while active: an explicit headerForeColor, then the
                // mouse-over special case, then activeForeColor. While inactive: under the mouse,
                // rowBackColor if set, else activeMouseOverForeColor; with no mouse,
                // normalTriangleColor.
                if ( appearance.ShowActive )
                {
                    if ( appearance.headerForeColor != Color.Empty )
                    {
                        brush = new SolidBrush( appearance.headerForeColor );
                    }
                    else if ( appearance.MouseOver && this.activeForeColor.R == 211 && this.activeForeColor.G == 240 && this.activeForeColor.B == 224 )
                    {
                        // When the mouse is over and activeForeColor is exactly RGB 211, 240, 224
                        // (alpha is not checked), the triangle uses RGB 33, 115, 70, the same
                        // value as DefaultActiveForeColor, instead of activeForeColor.
                        brush = new SolidBrush( Color.FromArgb( 33, 115, 70 ) );
                    }
                    else
                    {
                        brush = new SolidBrush( this.activeForeColor );
                    }
                }
                else
                {
                    if ( appearance.MouseOver )
                    {
                        brush = new SolidBrush( appearance.rowBackColor.IsEmpty ? this.activeMouseOverForeColor : appearance.rowBackColor );
                    }
                    else
                    {
                        // Only this inactive, no-mouse color is converted for grayscale; the other
                        // triangle colors are used as they are.
                        brush = new SolidBrush( appearance.IsGrayscale ? ElementWindowless.ToGrayscale( this.normalTriangleColor ) : this.normalTriangleColor );
                    }
                }
                g.FillPolygon( brush, points );
                brush.Dispose();
            }
            // Text is drawn only for a non-empty string. Padding shrinks only the text area, not
            // the background or triangle painted above.
            if ( ( s != null ) && ( s.Length > 0 ) )
            {
                Rectangle oldR = r;
                if ( !( appearance.CellPadding.IsEmpty ) )
                {
                    r = BaseCellType.ApplyCellPadding( appearance.CellPadding, r, zoomFactor );
                }
                // An empty rectangle after padding skips the text entirely.
                if ( r != Rectangle.Empty )
                {
                    // These arguments are used only to measure the text; drawing goes through
                    // DrawRotatedText below.
                    FarPoint.Win.Text.DrawTextArgs textArgs = new FarPoint.Win.Text.DrawTextArgs( g, s, f, foreColor, r )
                    {
                        HorizontalAlignment = horizontalAlignment,
                        VerticalAlignment = verticalAlignment,
                        TextOrientation = textOrientation,
                        WordWrap = wordWrap,
                        HotkeyPrefix = hotkeyPrefix,
                        RightToLeft = rightToLeft,
                        KeepNewline = true,
                    };
                    // Size.Ceiling rounds the measured float size up, so a 14.2-pixel-high string
                    // counts as 15.
                    Size size = Size.Ceiling( FarPoint.Win.Text.TextHelper.Measure( textArgs ) );

                    // The text box is kept 3 pixels short of the right and bottom edges of the
                    // padded area.
                    Rectangle aR = new Rectangle( r.X, r.Y, r.Width - 3, r.Height - 3 );

                    if ( verticalAlignment == VerticalAlignment.Center )
                    {
                        // Centers vertically by shrinking top and bottom equally. Example:
                        // aR.Height 37 and text height 15 give -(22)/2 = -11, so Inflate moves Y
                        // down 11 and the height becomes 15. For text height 14, -(23)/2 truncates
                        // to -11 and the height is again 15. Text taller than aR makes the value
                        // positive and the box grows.
                        aR.Inflate( 0, -( aR.Height - size.Height ) / 2 );
                    }
                    else if ( verticalAlignment == VerticalAlignment.Bottom )
                    {
                        // Bottom alignment makes the box end 3 pixels above r's bottom. Example:
                        // r.Y 0, r.Height 40, text height 15 give aR.Y = 0 + 40 - 15 - 3 = 22 and
                        // height 15, so the box ends at 37.
                        aR.Y += r.Height - size.Height - 3;
                        aR.Height = size.Height;
                    }

                    // While the corner shows as active, the text uses activeForeColor, the same
                    // field as the active triangle; otherwise it uses the foreColor argument.
                    ElementWindowless.DrawRotatedText( g, s, f, appearance.ShowActive ? this.activeForeColor : foreColor, aR, horizontalAlignment, verticalAlignment, textOrientation, wordWrap, false, hotkeyPrefix, StringTrimming.None, r.Height, true, 0, 0, rightToLeft );

                }
                r = oldR;
            }
        }

        /// <summary>
        /// Paints the appearance of a cell.
        /// </summary>
        /// <param name="g">Graphics object to layout geographical elements.</param>
        /// <param name="r">Indicates the display area of the cell.</param>
        /// <param name="appearance">Indicates the appearance of the cell.</param>
        /// <param name="value">Indicates the cell value.</param>
        /// <param name="isSelected">Indicates whether the cell is selected.</param>
        /// <param name="isLocked">Indicates whether the cell is locked.</param>
        /// <param name="zoomFactor">The zooming factor of the parent control.</param>
        public override void PaintCell( Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor )
        {
            // Content is painted inside the padded rectangle, while grid lines are drawn
            // afterwards on the original bounds r, along the cell's outer edge.
            Rectangle rect = AdjustForPadding( r, appearance.RightToLeft );

            base.PaintCell( g, rect, appearance, value, isSelected, isLocked, zoomFactor );

            // Grid lines are skipped whenever appearance.isAlignmentSet is true.
            if ( !appearance.isAlignmentSet )
            {
                this.PaintCellGridLine( g, r.X, r.Y, r.Width, r.Height, appearance );
            }
        }

        /// <summary>
        /// Paints the cell gridline.
        /// </summary>
        /// <param name="g">Graphics object to layout geographical elements.</param>
        /// <param name="x">X axis value of the cell.</param>
        /// <param name="y">Y axis value of the cell.</param>
        /// <param name="width">Width of the cell.</param>
        /// <param name="height">Height of the cell.</param>
        /// <param name="appearance">Indicates the appearance of the cell.</param>
        public virtual void PaintCellGridLine( Graphics g, int x, int y, int width, int height, Appearance appearance )
        {
            // GridLineWidths holds at least four widths; index 2 sizes the vertical strip and
            // index 3 the bottom strip. Each strip is a rectangle built by
            // RectangleClamp.CreateClampedRectangle. Example: x 0, y 0, width 60, height 20, both
            // widths 1: the bottom strip is (0,19,60,1), and the vertical strip is (59,0,1,20), or
            // (0,0,1,20) right-to-left.
            int[] gridLineWidths = GridLineWidths;
            int rightWidth = gridLineWidths[2];
            int bottomWidth = gridLineWidths[3];
            Brush brush = null;
            // The base color for every strip, converted to gray for grayscale appearances;
            // gradients run between it and a ColorBlender.Dark variant of it.
            Color grayscale = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gridLineColor) : gridLineColor);
            if (!IsGridLineGradientRevert)
            {
                // Default rule set. The bottom strip gets a horizontal gradient only when
                // gradientGrid is on, isFontSet is true, and the cell has neither
                // ContainsSelection nor ShowActive; otherwise it is solid.
                if ((!(appearance.isFontSet && !appearance.ContainsSelection && !appearance.ShowActive) ||
                     !this.gradientGrid))
                {
                    brush = new SolidBrush(grayscale);
                }
                else if (appearance.RightToLeft)
                {
                    // The gradient spans from one pixel before x to the far edge of the cell.
                    // Right-to-left puts the base color at the left end, left-to-right puts the
                    // Dark variant there, so the two directions mirror each other.
                    brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), grayscale,
                                                    ColorBlender.Dark(grayscale, 80));
                }
                else
                {
                    brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y),
                                                    ColorBlender.Dark(grayscale, 80), grayscale);
                }
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - bottomWidth, width, bottomWidth));
                brush.Dispose();
                // The vertical strip uses the same test with isBackColorSet in place of isFontSet.
                // Its gradient runs top to bottom, from the Dark variant to the base color.
                if ((!(appearance.isBackColorSet && !appearance.ContainsSelection && !appearance.ShowActive) ||
                     !this.gradientGrid))
                {
                    brush = new SolidBrush(grayscale);
                }
                else
                {
                    brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, (y + height)),
                                                    ColorBlender.Dark(grayscale, 80), grayscale);
                }
                // The vertical strip sits at the left edge in right-to-left layout and at the
                // right edge otherwise.
                if (appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightWidth, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightWidth, y, rightWidth, height));
                }
                brush.Dispose();
            }
            else
            {
                // Reverted rule set. Since (A && B) || B is just B, a gradient here needs
                // isContainsSelectionSet true, neither ContainsSelection nor ShowActive, and
                // gradientGrid on.
                if ((!(appearance.isFontSet && appearance.isContainsSelectionSet || appearance.isContainsSelectionSet) ||
                     appearance.ContainsSelection ||
                     appearance.ShowActive ||
                     !this.gradientGrid))
                {
                    brush = new SolidBrush(grayscale);
                }
                else
                {
                    // This test likewise reduces to isForeColorSet. The bottom strip then fades
                    // from the base color to ColorBlender.Dark with 180 rather than 80.
                    if (appearance.isBackColorSet && appearance.isForeColorSet || appearance.isForeColorSet)
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y),
                                                        grayscale, ColorBlender.Dark(grayscale, 180));
                    }
                    else
                    {
                        brush = new SolidBrush(grayscale);
                    }
                }
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - bottomWidth, width, bottomWidth));
                brush.Dispose();
                // The vertical strip's test reduces to isForeColorSet with the same exclusions,
                // and its inner test to isContainsSelectionSet, so in this rule set both strips
                // become gradients under identical conditions.
                if (!(appearance.isBackColorSet && appearance.isForeColorSet || appearance.isForeColorSet) || appearance.ContainsSelection ||
                    appearance.ShowActive || !this.gradientGrid)
                {
                    brush = new SolidBrush(grayscale);
                }
                else
                {
                    if (appearance.isFontSet && appearance.isContainsSelectionSet || appearance.isContainsSelectionSet)
                    {
                        // Runs from the base color at the top to the Dark variant at the bottom,
                        // the reverse of the default rule set.
                        brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, (y + height)),
                                                        grayscale, ColorBlender.Dark(grayscale, 80));
                    }
                    else
                    {
                        brush = new SolidBrush(grayscale);
                    }
                }
                if (appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightWidth, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightWidth, y, rightWidth, height));
                }
                brush.Dispose();
            }
        }

        /// <summary>
        /// Returns the corners of a right triangle near the bottom corner, with the first point
        /// repeated as the last. Returns null unless cellAppearance has both isForeColorSet and
        /// isContainsSelectionSet. The right-to-left flag comes from the appearance member, not
        /// from cellAppearance.
        /// </summary>
        internal virtual Point[] GetTrianglePoints( Graphics g, Rectangle bounds, Appearance cellAppearance, float zoomFactor )
        {
            if ( ( !cellAppearance.isForeColorSet ) || ( !cellAppearance.isContainsSelectionSet ) )
            {
                return null;
            }
            Rectangle rectangle = Rectangle.Empty;
            bool flag = appearance.RightToLeft;
            if ( !flag )
            {
                // Left-to-right: a square of side triangleSize×zoom, inset 4×zoom from the right
                // and 3×zoom from the bottom, each product truncated to int. Example: right 100,
                // bottom 50, size 12, zoom 1 give square (84, 35, 12, 12). Zoom 1.5 gives offsets
                // 24 and 22 and side 18, so the square is (76, 28, 18, 18).
                rectangle = new Rectangle( bounds.Right - (int)( ( 4 + triangleSize ) * zoomFactor ), bounds.Bottom - (int)( ( 3 + triangleSize ) * zoomFactor ), (int)( triangleSize * zoomFactor ), (int)( triangleSize * zoomFactor ) );
            }
            else
            {
                // Right-to-left: the same square, inset 4×zoom from the left edge instead.
                rectangle = new Rectangle( bounds.X + (int)( 4 * zoomFactor ), bounds.Bottom - (int)( ( 3 + triangleSize ) * zoomFactor ), (int)( triangleSize * zoomFactor ), (int)( triangleSize * zoomFactor ) );
            }
            if ( !flag )
            {
                // Right angle at the square's bottom-right corner; for the zoom 1 example the
                // points are (96,35), (96,47), (84,47), (96,35).
                Point[] result = {
										new Point( rectangle.Right, rectangle.Y ),
										new Point( rectangle.Right, rectangle.Bottom ),
										new Point( rectangle.X, rectangle.Bottom ),
										new Point( rectangle.Right, rectangle.Y )
									};
                return result;
            }
            // Mirrored shape with the right angle at the square's bottom-left corner.
            Point[] result2 = {
									new Point( rectangle.Left, rectangle.Y ),
									new Point( rectangle.Right, rectangle.Bottom ),
									new Point( rectangle.X, rectangle.Bottom ),
									new Point( rectangle.Left, rectangle.Y )
								};
            return result2;
        }

        /// <summary>
		/// Serializes the state of the object.
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Base settings are written first. After them come only the values that differ from
            // their defaults, each as an element named after its setting, the same names
            // Deserialize recognises. TriangleSize and GradientGrid are formatted with the
            // invariant culture, so the text does not depend on the current locale.
            base.Serialize(w);
            if (this.normalBackColor != Color.Empty)
            {
                Serializer.SerializeColor(this.normalBackColor, "NormalBackColor", w);
            }
            if (normalTriangleColor.ToArgb() != DefaultNormalTriangleColor.ToArgb())
                Serializer.SerializeColor(normalTriangleColor, "NormalTriangleColor", w);
            if (activeForeColor.ToArgb() != DefaultActiveForeColor.ToArgb())
                Serializer.SerializeColor(activeForeColor, "ActiveForeColor", w);
            if (activeMouseOverForeColor.ToArgb() != DefaultActiveMouseOverForeColor.ToArgb())
                Serializer.SerializeColor(activeMouseOverForeColor, "ActiveMouseOverForeColor", w);
            if (gridLineColor.ToArgb() != DefaultGridLineColor.ToArgb())
                Serializer.SerializeColor(gridLineColor, "GridLineColor", w);
            if (triangleSize != DefaultTriangleSize)
                w.WriteElementString("TriangleSize", triangleSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // GradientGrid is written last and only as False; Deserialize treats its end tag as
            // the end of this renderer's elements.
            if (!gradientGrid)
                w.WriteElementString("GradientGrid", gradientGrid.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return true;
        }

        #region ISerialization Members

        /// <summary>
        /// Explicit interface members forward to the virtual Serialize and Deserialize, so
        /// overrides in derived classes take effect.
        /// </summary>
        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            return this.Serialize(writer);
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            return this.Deserialize(reader);
        }

        #endregion

        /// <summary>
		/// Deserializes the state of the object.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Base state is read first from the same reader. Each start tag with a known name
            // raises its flag, and the text node that follows is stored in the matching field. The
            // end tag lowers the flag again. Settings without an element keep their current
            // values.
            base.Deserialize(r);
            bool read = true;
            bool tf = false;
            bool nb = false;
            bool fc = false;
            bool am = false;
            bool gl = false;
            bool ts = false;
            bool gg = false;
            // read is set true on every pass, so each iteration advances the reader one node. The
            // loop ends when Read returns false or at the GradientGrid end tag.
            while (read ? r.Read() : true)
            {
                read = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("NormalBackColor"))
                        {
                            nb = true;
                        }
                        if (r.Name.Equals("NormalTriangleColor"))
                        {
                            tf = true;
                        }
                        if (r.Name.Equals("ActiveForeColor"))
                        {
                            fc = true;
                        }
                        if (r.Name.Equals("ActiveMouseOverForeColor"))
                        {
                            am = true;
                        }
                        if (r.Name.Equals("GridLineColor"))
                        {
                            gl = true;
                        }
                        if (r.Name.Equals("TriangleSize"))
                        {
                            ts = true;
                        }
                        if (r.Name.Equals("GradientGrid"))
                        {
                            gg = true;
                        }
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (nb)
                        {
                            normalBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (tf)
                        {
                            normalTriangleColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (fc)
                        {
                            activeForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (am)
                        {
                            activeMouseOverForeColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (gl)
                        {
                            gridLineColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (ts)
                        {
                            // XmlConvert.ToInt32 parses culture-independently, matching the
                            // invariant text Serialize writes; non-numeric text throws
                            // FormatException.
                            triangleSize = System.Xml.XmlConvert.ToInt32(r.Value);
                        }
                        if (gg)
                        {
                            // XmlConvert.ToBoolean accepts only lowercase true/false or 1/0, while
                            // bool.ToString writes "False", hence the lowercasing first.
                            gradientGrid = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (nb && r.Name.Equals("NormalBackColor"))
                        {
                            nb = false;
                        }
                        if (tf && r.Name.Equals("NormalTriangleColor"))
                        {
                            tf = false;
                        }
                        if (fc && r.Name.Equals("ActiveForeColor"))
                        {
                            fc = false;
                        }
                        if (am && r.Name.Equals("ActiveMouseOverForeColor"))
                        {
                            am = false;
                        }
                        if (gl && r.Name.Equals("GridLineColor"))
                        {
                            gl = false;
                        }
                        if (ts && r.Name.Equals("TriangleSize"))
                        {
                            ts = false;
                        }
                        if (gg && r.Name.Equals("GradientGrid"))
                        {
                            // Reaching the GradientGrid end tag returns at once, so nothing after
                            // it is read by this method.
                            return true;
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets a string representation of the renderer and its properties.
        /// </summary>
        /// <returns>A string representation of the renderer and its properties.</returns>
		public override string ToString()
		{
			// Returns only the type name; no property values are included.
			return "FlatCornerHeaderRenderer";
		}

		/// <summary>
		/// No special active-selection painting: nothing is drawn here and the region below is
		/// null.
		/// </summary>
		void ISpecialSelectionRenderer.PaintSpecialActiveSelection(Graphics g, Rectangle bounds, Color color, Appearance appearance)
		{
		}

		Region ISpecialSelectionRenderer.GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
		{
			return null;
		}
	}
}
