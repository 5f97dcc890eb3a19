/*
 * Paints a spreadsheet corner header in the flat style: a background fill, an optional triangle
 * marker, optional text, and grid lines along the bottom and one side edge. Colors, triangle size
 * and the gradient switch live in internal fields that the public properties wrap. The fields
 * start from static defaults, which are also the baseline for both serializers: binary
 * GetObjectData and XML Serialize write only values that differ from them. The serialization
 * constructor and Deserialize read those names back. PaintCell paints the base cell into adjusted
 * bounds, then calls PaintCellGridLine on the full rectangle unless the cell is focused.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Represents the Flat renderer class that draws a corner header as a normal cell.
    /// </summary>
    [Serializable(), DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter(typeof(RendererTypeConverter))]
    public class FlatCornerHeaderRenderer : CornerRenderer, IRangeSelectionRenderer, IRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// These statics seed the instance fields and are the comparison baseline for both
        /// serializers, so changing one changes which values get written.
        /// </summary>
        private static Color _normalTriangleColor = Color.FromArgb(223, 223, 223);
        private static Color _activeForeColor = Color.FromArgb(33, 115, 70);
        private static Color _activeMouseOverForeColor = Color.FromArgb(158, 158, 158);
        private static Color _gridLineColor = Color.FromArgb(212, 212, 212);
        private static int _triangleSize = 12;

        #region global rendering properties
        /// <summary>
        /// The normal back color of corner header.
        /// </summary>
        [DefaultValue(typeof(Color), "0,0,0,0"), Description("FlatCornerHeaderRenderer.NormalTriangleColor")]
        internal Color NormalBackColor
        {
            // Color.Empty, the default, makes PaintCorner fill with the appearance back color
            // instead.
            get { return normalBackColor; }
            set { normalBackColor = value; }
        }
        /// <summary>
        /// The color of little triangle in the column header when mouse over it.
        /// </summary>
        [DefaultValue(typeof(Color), "223, 223, 223"), Description("FlatCornerHeaderRenderer.NormalTriangleColor")]
        public Color NormalTriangleColor
        {
            // The public color and size properties read and write the internal fields directly and
            // add no validation.
            get { return NormalTriangleTint; }
            set { NormalTriangleTint = value; }
        }
        /// <summary>
        /// The color of little triangle in the column header when has active area.
        /// </summary>
        [DefaultValue(typeof(Color), "33, 115, 70"), Description("FlatCornerHeaderRenderer.ActiveForeColor")]
        public Color ActiveForeColor
        {
            get { return ActiveForeTint; }
            set { ActiveForeTint = value; }
        }
        /// <summary>
        /// The color of little triangle in the column header when mouse over it and has active area.
        /// </summary>
        [DefaultValue(typeof(Color), "158, 158, 158"), Description("FlatCornerHeaderRenderer.ActiveMouseOverForeColor")]
        public Color ActiveMouseOverForeColor
        {
            get { return ActiveMouseOverTint; }
            set { ActiveMouseOverTint = value; }
        }
        /// <summary>
        /// The gridline color of the column header.
        /// </summary>
        [DefaultValue(typeof(Color), "212, 212, 212"), Description("FlatCornerHeaderRenderer.GridLineColor")]
        public Color GridLineColor
        {
            get { return GridLineTint; }
            set { GridLineTint = value; }
        }

        /// <summary>
        /// The size of triangle used in column header.
        /// </summary>
        [DefaultValue(12), Description("FlatCornerHeaderRenderer.TriangleSize")]
        public int TriangleSize
        {
            get { return TriangleDimension; }
            set { TriangleDimension = value; }
        }

        /// <summary>
        /// When set, PaintCellGridLine uses its second branch, which picks gradients by selection
        /// and read-only state instead of hover and lock state.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("FlatHeaderRendererBase.IsGridLineGradientRevert")]
        internal bool IsGridLineGradientRevert
        {
            get { return _isGridLineGradientRevert; }
            set { _isGridLineGradientRevert = value; }
        }
        #endregion

        #region add properties
        /// <summary>
        /// Each field starts from its static default and can be overwritten by the internal
        /// constructor or either deserializer.
        /// </summary>
        internal Color NormalTriangleTint = _normalTriangleColor;
        internal Color ActiveForeTint = _activeForeColor;
        internal Color ActiveMouseOverTint = _activeMouseOverForeColor;
        internal Color GridLineTint = _gridLineColor;
        internal int TriangleDimension = _triangleSize;
        /// <summary>
        /// When false, PaintCellGridLine uses only solid brushes; it is serialized only in that
        /// case.
        /// </summary>
        internal bool GradientGridEnabled = true;
        private Color normalBackColor = Color.Empty;
        #endregion

        private bool _isGridLineGradientRevert;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatCornerHeaderRenderer"/> class.
        /// </summary>
        public FlatCornerHeaderRenderer() { }

        /// <summary>
        /// Stores the given colors, size and gradient flag; selectedBounderLineColor is not stored.
        /// </summary>
        internal FlatCornerHeaderRenderer(Color normalTriangleColor, Color activeForeColor,
            Color activeMouseOverForeColor, Color gridLineColor, int triangleSize, Color selectedBounderLineColor, bool gradientGrid)
        {
            this.NormalTriangleTint = normalTriangleColor;
            this.ActiveForeTint = activeForeColor;
            this.ActiveMouseOverTint = activeMouseOverForeColor;
            this.GridLineTint = gridLineColor;
            this.TriangleDimension = triangleSize;
            this.GradientGridEnabled = gradientGrid;
        }

        //Serialization ctor
        /// <summary>
        /// The Serialize Constructor.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected FlatCornerHeaderRenderer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
        {
            // Entry names match the keys GetObjectData writes. Unknown names are ignored, and
            // missing ones keep their field defaults.
            SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
            while (infoEnumerator.MoveNext())
            {
                SerializationEntry entry = infoEnumerator.Current;
                switch (entry.Name)
                {
                    case "NormalBackColor":
                        // Each cast expects the stored type, Color, bool or int; any other type
                        // throws InvalidCastException.
                        normalBackColor = (Color)entry.Value;
                        break;
                    case "IsGridLineGradientRevert":
                        _isGridLineGradientRevert = (bool)entry.Value;
                        break;
                    case "NormalTriangleColor":
                        NormalTriangleTint = (Color)entry.Value;
                        break;
                    case "ActiveForeColor":
                        ActiveForeTint = (Color)entry.Value;
                        break;
                    case "ActiveMouseOverForeColor":
                        ActiveMouseOverTint = (Color)entry.Value;
                        break;
                    case "GridLineColor":
                        GridLineTint = (Color)entry.Value;
                        break;
                    case "TriangleSize":
                        TriangleDimension = (int)entry.Value;
                        break;
                    case "GradientGrid":
                        GradientGridEnabled = (bool)entry.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Implements the System.Runtime.Serialization.ISerializable interface and returns the data     needed to serialize the RendererBase object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate/with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public new void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Declared with new, so it hides the base method instead of overriding it; the base
            // data is written first.
            base.GetObjectData(info, context);
            if (normalBackColor != Color.Empty)
            {
                info.AddValue("NormalBackColor", normalBackColor);
            }
            if (_isGridLineGradientRevert)
            {
                info.AddValue("IsGridLineGradientRevert", _isGridLineGradientRevert);
            }
            // Colors are compared by ARGB value, so a named color equal to the default counts as
            // default and is not written.
            if (NormalTriangleTint.ToArgb() != _normalTriangleColor.ToArgb())
            {
                info.AddValue("NormalTriangleColor", NormalTriangleTint);
            }
            if (ActiveForeTint.ToArgb() != _activeForeColor.ToArgb())
            {
                info.AddValue("ActiveForeColor", ActiveForeTint);
            }
            if (ActiveMouseOverTint.ToArgb() != _activeMouseOverForeColor.ToArgb())
            {
                info.AddValue("ActiveMouseOverForeColor", ActiveMouseOverTint);
            }
            if (GridLineTint.ToArgb() != _gridLineColor.ToArgb())
            {
                info.AddValue("GridLineColor", GridLineTint);
            }
            if (TriangleDimension != _triangleSize)
            {
                info.AddValue("TriangleSize", TriangleDimension);
            }
            // Only the non-default false value is stored; the revert flag above is likewise stored
            // only when true.
            if (!GradientGridEnabled)
            {
                info.AddValue("GradientGrid", GradientGridEnabled);
            }
        }
        #endregion

        #region drawing methods
        /// <summary>
        /// Paints the corner.
        /// </summary>
        /// <param name="g">The Graphics.</param>
        /// <param name="r">The Rectangle.</param>
        /// <param name="backColor">The back color.</param>
        /// <param name="foreColor">The fore color.</param>
        /// <param name="font">The font.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="s">The s.</param>
        /// <param name="textOrientation">The text orientation.</param>
        /// <param name="wordWrap">if set to <c>true</c> [word wrap].</param>
        /// <param name="hotkeyPrefix">The hotkey prefix.</param>
        /// <param name="stringTrim">The string trim.</param>
        /// <param name="visualStyles">The visual styles.</param>
        /// <param name="mouseOver">if set to <c>true</c> [mouse over].</param>
        /// <param name="rightToLeft">if set to <c>true</c> [right to left].</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void PaintCorner(Graphics g, Rectangle r, Color backColor, Color foreColor, Font font,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, string s, TextOrientation textOrientation,
            bool wordWrap, HotkeyPrefix hotkeyPrefix, StringTrimming stringTrim,
            VisualStyles visualStyles, bool mouseOver, bool rightToLeft, float zoomFactor)
        {
            // A custom NormalBackColor is converted to grayscale when needed. The appearance back
            // color is used as it is.
            Color bounderLineColor = normalBackColor == Color.Empty ? appearance.BackColor : appearance.IsGrayscale ? ElementWindowless.ToGrayscale(normalBackColor) : normalBackColor;
            SolidBrush b = new SolidBrush(bounderLineColor);
            g.FillRectangle(b, r);
            b.Dispose();

            // Null points mean no triangle; GetTrianglePoints returns points only for read-only,
            // selected cells.
            Point[] points = GetTrianglePoints(g, r, appearance, zoomFactor);
            if (points != null)
            {
                Brush brush = null;
                // Brush priority: an explicit focus color first, then the active tint, then hover,
                // then the normal tint. Only the normal tint is converted to grayscale.
                if (appearance.ShowActive)
                {
                    if (appearance.FocusColor != Color.Empty)
                    {
                        brush = new SolidBrush(appearance.FocusColor);
                    }
                    else if (appearance.MouseOver && this.ActiveForeTint.R == 211
                        && this.ActiveForeTint.G == 240
                        && this.ActiveForeTint.B == 224)
                    {
                        brush = new SolidBrush(Color.FromArgb(33, 115, 70));
                    }
                    else
                    {
                        brush = new SolidBrush(this.ActiveForeTint);
                    }
                }
                else if (appearance.MouseOver)
                {
                    // An empty HoverColor falls back to ActiveMouseOverTint.
                    brush = new SolidBrush(appearance.HoverColor.IsEmpty ? this.ActiveMouseOverTint : appearance.HoverColor);
                }
                else
                {
                    brush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(NormalTriangleTint) : NormalTriangleTint);
                }
                g.FillPolygon(brush, points);
                brush.Dispose();
            }
            if (s != null && s.Length > 0)
            {
                Rectangle formerRectangle = r;
                if (!appearance.CellPadding.IsEmpty)
                {
                    // Padding shrinks r before layout; an Empty result skips drawing the text.
                    r = BaseCellType.GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
                }
                if (r != Rectangle.Empty)
                {
                    DrawTextArgs ar = new DrawTextArgs(g, s, font, foreColor, r)
                    {
                        HorizontalAlignment = horizontalAlignment,
                        VerticalAlignment = verticalAlignment,
                        TextOrientation = textOrientation,
                        WordWrap = wordWrap,
                        HotkeyPrefix = hotkeyPrefix,
                        RightToLeft = rightToLeft,
                        KeepNewline = true
                    };

                    // The measured size is rounded up to whole pixels so the vertical layout below
                    // uses integer heights.
                    Size textSize = Size.Ceiling(TextHelper.Measure(ar));
                    // The text area is 3 pixels narrower and shorter than r, keeping text off the
                    // right and bottom edges.
                    Rectangle textBounds = new Rectangle(r.X, r.Y, r.Width - 3, r.Height - 3);
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Center shrinks both top and bottom by half the spare height: height 27
                        // and text 15 inflate by -6, giving Y+6 and height 15.
                        textBounds.Inflate(0, -(textBounds.Height - textSize.Height) / 2);
                    }
                    else if (verticalAlignment == VerticalAlignment.Bottom)
                    {
                        // Bottom places the text 3 pixels above the bottom edge: r.Y=0,
                        // r.Height=30 and text 15 give Y=12 and height 15.
                        textBounds.Y += r.Height - textSize.Height - 3;
                        textBounds.Height = textSize.Height;
                    }
                    // Active state draws the text in ActiveForeTint instead of the given fore
                    // color.
                    ElementWindowless.DrawRotatedText(g, s, font, appearance.ShowActive ? this.ActiveForeTint : foreColor, textBounds, horizontalAlignment, verticalAlignment, textOrientation, wordWrap, false, hotkeyPrefix, StringTrimming.None, r.Height,true, 0, 0, rightToLeft);
                }
                r = formerRectangle;
            }
        }

        /// <summary>
        /// Paints the cell.
        /// </summary>
        /// <param name="g">The Graphics.</param>
        /// <param name="r">The Rectangle.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The value.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Only the base content uses the adjusted bounds; grid lines are drawn over the full r
            // so they reach the cell edges.
            Rectangle newR = AdjustCellBounds(r, appearance.RightToLeft);
            base.PaintCell(g, newR, appearance, value, isSelected, isLocked, zoomFactor);
            // Focused cells get no grid lines here.
            if (!appearance.IsFocused)
            {
                PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);
            }
        }

        /// <summary>
        /// Paints the cell grid line.
        /// </summary>
        /// <param name="g">Graphics object used to draw the cell.</param>
        /// <param name="x">The left boundary of the cell appearance.</param>
        /// <param name="y">The top boundary of the cell appearance.</param>
        /// <param name="width">The width of the cell appearance.</param>
        /// <param name="height">The height of the cell appearance.</param>
        /// <param name="appearance">The cell appearance.</param>
        public virtual void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            // Expects CellMargins to be non-null with at least four entries; index 2 is the
            // vertical strip width and index 3 the horizontal strip height.
            int[] margins = CellMargins;
            int right = margins[2];
            int bottom = margins[3];

            Brush myBrush;
            Color actualGridLineColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(GridLineTint) : GridLineTint;

            if (!_isGridLineGradientRevert)
            {
                // A hovered cell with no selection or active state gets a horizontal gradient
                // along the bottom strip. Left-to-right runs from the white-blended color to the
                // line color, and right-to-left the other way.
                if (appearance.IsHovered && !appearance.ContainsSelection && !appearance.ShowActive && GradientGridEnabled)
                {
                    myBrush = appearance.RightToLeft
                        ? new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), actualGridLineColor, ColorHelper.BlendWithWhite(actualGridLineColor, 80))
                        : new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), ColorHelper.BlendWithWhite(actualGridLineColor, 80), actualGridLineColor);
                }
                else
                {
                    myBrush = new SolidBrush(actualGridLineColor);
                }
                // The bottom strip is the last bottom-margin pixels of the cell's height.
                g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y + height - bottom, width, bottom));
                myBrush.Dispose();

                // A locked cell with no selection or active state gets a vertical gradient on the
                // side strip, lighter at the top.
                if (appearance.IsLocked && !appearance.ContainsSelection && !appearance.ShowActive && GradientGridEnabled)
                {
                    myBrush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), ColorHelper.BlendWithWhite(actualGridLineColor, 80), actualGridLineColor);
                }
                else
                {
                    myBrush = new SolidBrush(actualGridLineColor);
                }
                // Left-to-right puts the strip on the right edge (x + width - right),
                // right-to-left on the left edge (x).
                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x + width - right, y, right, height));
                }
                else
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, right, height));
                }
                myBrush.Dispose();
            }
            else
            {
                // Reduces to IsSelected. A gradient is used only when the cell is also read-only,
                // has no selection or active state and gradients are enabled.
                if (appearance.IsHovered && appearance.IsSelected || appearance.IsSelected)
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive && GradientGridEnabled)
                    {
                        if (appearance.IsLocked && appearance.IsReadOnly || appearance.IsReadOnly)
                        {
                            // This horizontal gradient blends with white by 180 instead of the 80
                            // used elsewhere.
                            myBrush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), actualGridLineColor, ColorHelper.BlendWithWhite(actualGridLineColor, 180));
                        }
                        else
                        {
                            myBrush = new SolidBrush(actualGridLineColor);
                        }
                    }
                    else
                    {
                        myBrush = new SolidBrush(actualGridLineColor);
                    }
                }
                else
                {
                    myBrush = new SolidBrush(actualGridLineColor);
                }

                g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y + height - bottom, width, bottom));
                myBrush.Dispose();

                // Reduces to IsReadOnly. With the selected check inside, the side-strip gradient
                // uses the same conditions as the bottom strip above.
                if ((appearance.IsLocked && appearance.IsReadOnly) || appearance.IsReadOnly)
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive && GradientGridEnabled)
                    {
                        if ((appearance.IsHovered && appearance.IsSelected) || appearance.IsSelected)
                        {
                            // The reversed vertical gradient runs from the line color at the top
                            // to the lighter color at the bottom.
                            myBrush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), actualGridLineColor, ColorHelper.BlendWithWhite(actualGridLineColor, 80));
                        }
                        else
                        {
                            myBrush = new SolidBrush(actualGridLineColor);
                        }
                    }
                    else
                    {
                        myBrush = new SolidBrush(actualGridLineColor);
                    }
                }
                else
                {
                    myBrush = new SolidBrush(actualGridLineColor);
                }

                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x + width - right, y, right, height));
                }
                else
                {
                    g.FillRectangle(myBrush, RectangleClamp.CreateClampedRectangle(x, y, right, height));
                }
                myBrush.Dispose();
            }
        }

        /// <summary>
        /// Returns a closed four-point polygon, the first point repeated, or null unless the cell
        /// is read-only and selected.
        /// </summary>
        internal virtual Point[] GetTrianglePoints(Graphics g, Rectangle r, Appearance appearance, float zoomFactor)
        {
            if (!appearance.IsReadOnly || !appearance.IsSelected)
            {
                return null;
            }
            Rectangle triangleRectangle = Rectangle.Empty;
            // Direction comes from the renderer's appearance field, not the appearance parameter.
            bool rightToLeft = this.appearance.RightToLeft;
            if (!rightToLeft)
            {
                // The square is inset (4+T)·zoom from the right and (3+T)·zoom from the bottom,
                // with side T·zoom. With T=12, zoom 1 and r=(0,0,60,40), the square is
                // (44,25,12,12).
                triangleRectangle = new Rectangle(r.Right - (int)((4 + TriangleDimension) * zoomFactor), r.Bottom - (int)((3 + TriangleDimension) * zoomFactor),
                   (int)(TriangleDimension * zoomFactor), (int)(TriangleDimension * zoomFactor));
            }
            else
            {
                triangleRectangle = new Rectangle(r.X + (int)(4 * zoomFactor), r.Bottom - (int)((3 + TriangleDimension) * zoomFactor),
                    (int)(TriangleDimension * zoomFactor), (int)(TriangleDimension * zoomFactor));
            }

            if (!rightToLeft)
            {
                // The right angle is at the bottom-right; the example square gives
                // (56,25),(56,37),(44,37).
                Point[] points = new Point[4]
                {
                    new Point(triangleRectangle.Right, triangleRectangle.Y),
                    new Point(triangleRectangle.Right, triangleRectangle.Bottom),
                    new Point(triangleRectangle.X, triangleRectangle.Bottom),
                    new Point(triangleRectangle.Right, triangleRectangle.Y)
                };

                return points;
            }
            else
            {
                // Right-to-left places the square 4·zoom from the left, with the right angle at
                // the bottom-left corner.
                Point[] points = new Point[4]
                {
                    new Point(triangleRectangle.Left, triangleRectangle.Y),
                    new Point(triangleRectangle.Right, triangleRectangle.Bottom),
                    new Point(triangleRectangle.X, triangleRectangle.Bottom),
                    new Point(triangleRectangle.Left, triangleRectangle.Y)
                };

                return points;
            }
        }
        #endregion

        #region serialization and deserialization

        /// <summary>
        /// Serializes the properties of this class.
        /// </summary>
        /// <param name="w">The XmlTextWriter</param>
        public override bool Serialize(XmlTextWriter w)
        {
            // Base properties are written first; each value below is written only when it differs
            // from its default. IsGridLineGradientRevert is not written here.
            base.Serialize(w);

            if (normalBackColor != Color.Empty)
            {
                Serializer.SerializeColor(normalBackColor, "NormalBackColor", w);
            }

            if (NormalTriangleTint.ToArgb() != _normalTriangleColor.ToArgb())
            {
                Serializer.SerializeColor(NormalTriangleTint, "NormalTriangleColor", w);
            }

            if (ActiveForeTint.ToArgb() != _activeForeColor.ToArgb())
            {
                Serializer.SerializeColor(ActiveForeTint, "ActiveForeColor", w);
            }

            if (ActiveMouseOverTint.ToArgb() != _activeMouseOverForeColor.ToArgb())
            {
                Serializer.SerializeColor(ActiveMouseOverTint, "ActiveMouseOverForeColor", w);
            }

            if (GridLineTint.ToArgb() != _gridLineColor.ToArgb())
            {
                Serializer.SerializeColor(GridLineTint, "GridLineColor", w);
            }

            if (TriangleDimension != _triangleSize)
            {
                // Invariant culture keeps the number readable by XmlConvert.ToInt32 in
                // Deserialize.
                w.WriteElementString("TriangleSize", TriangleDimension.ToString(CultureInfo.InvariantCulture));
            }

            if (!GradientGridEnabled)
            {
                w.WriteElementString("GradientGrid", GradientGridEnabled.ToString(CultureInfo.InvariantCulture));
            }

            return true;
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return Serialize(writer);
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            return Deserialize(reader);
        }

        /// <summary>
        /// Deserializes the properties of this class.
        /// </summary>
        /// <param name="r">The XmlNodeReader.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Deserialize(XmlNodeReader r)
        {
            // The base reads first, then this loop reads the remaining nodes from the same reader.
            base.Deserialize(r);

            // Each flag is set at its start element, used by the following text node, and cleared
            // at its end element, so text is assigned only to the element it is inside.
            bool newnormalTriangleColor = false;
            bool newnormalBackColor = false;
            bool newactiveForeColor = false;
            bool newactiveMouseOverForeColor = false;
            bool newgridLineColor = false;
            bool newtriangleSize = false;
            bool newgradientGrid = false;

            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("NormalBackColor"))
                        {
                            newnormalBackColor = true;
                        }
                        if (r.Name.Equals("NormalTriangleColor"))
                        {
                            newnormalTriangleColor = true;
                        }
                        if (r.Name.Equals("ActiveForeColor"))
                        {
                            newactiveForeColor = true;
                        }
                        if (r.Name.Equals("ActiveMouseOverForeColor"))
                        {
                            newactiveMouseOverForeColor = true;
                        }
                        if (r.Name.Equals("GridLineColor"))
                        {
                            newgridLineColor = true;
                        }
                        if (r.Name.Equals("TriangleSize"))
                        {
                            newtriangleSize = true;
                        }
                        if (r.Name.Equals("GradientGrid"))
                        {
                            newgradientGrid = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (newnormalBackColor)
                        {
                            normalBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (newnormalTriangleColor)
                        {
                            NormalTriangleTint = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (newactiveForeColor)
                        {
                            ActiveForeTint = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (newactiveMouseOverForeColor)
                        {
                            ActiveMouseOverTint = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (newgridLineColor)
                        {
                            GridLineTint = Serializer.DeserializeColorValue(r.Value);
                        }
                        if (newtriangleSize)
                        {
                            TriangleDimension = XmlConvert.ToInt32(r.Value);
                        }
                        if (newgradientGrid)
                        {
                            // bool.ToString writes "False", which XmlConvert.ToBoolean rejects, so
                            // the text is lower-cased first.
                            GradientGridEnabled = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (newnormalBackColor && r.Name.Equals("NormalBackColor"))
                        {
                            newnormalBackColor = false;
                        }
                        if (newnormalTriangleColor && r.Name.Equals("NormalTriangleColor"))
                        {
                            newnormalTriangleColor = false;
                        }
                        if (newactiveForeColor && r.Name.Equals("ActiveForeColor"))
                        {
                            newactiveForeColor = false;
                        }
                        if (newactiveMouseOverForeColor && r.Name.Equals("ActiveMouseOverForeColor"))
                        {
                            newactiveMouseOverForeColor = false;
                        }
                        if (newgridLineColor && r.Name.Equals("GridLineColor"))
                        {
                            newgridLineColor = false;
                        }
                        if (newtriangleSize && r.Name.Equals("TriangleSize"))
                        {
                            newtriangleSize = false;
                        }
                        // The closing GradientGrid element ends reading early. Without it, the
                        // loop runs until the reader has no more nodes.
                        if (newgradientGrid && r.Name.Equals("GradientGrid"))
                        {
                            return true;
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        #region ToString override
        /// <summary>
        /// You can override this method to save the renderer object.
        /// </summary>
        public override string ToString()
        {
            return "FlatCornerHeaderRenderer";
        }
        #endregion

        /// <summary>
        /// The corner draws no special selection bar and reports no region for one.
        /// </summary>
        void IRangeSelectionRenderer.PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
        }

        Region IRangeSelectionRenderer.GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            return null;
        }
    }
}
