/*
 * Renders corner footer cells on top of the flat corner header renderer, replacing its grid-line
 * painting, corner triangle and content bounds. PaintCellGridLine fills a band along the top edge
 * and a strip along the right edge (the left edge in right-to-left layouts). It picks solid or
 * gradient brushes from the appearance flags and from IsGridLineGradientRevert. AdjustCellBounds
 * trims CellMargins and moves the content down by the bottom margin, the same value used as the
 * top band's height. The serialization interfaces forward to inherited members.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Xml;
namespace FarPoint.Win.Spread.CellType
{
    [Serializable]
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(global::RendererTypeConverter))]
    public class FlatCornerFooterRenderer : FlatCornerHeaderRenderer, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlatCornerFooterRenderer()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal FlatCornerFooterRenderer(Color normalBackColor, Color activeBackColor, Color normalGridLineColor, Color activeGridLineColor, int height, Color focusBorderColor, bool gradientGridEnabled)
            : base(normalBackColor, activeBackColor, normalGridLineColor, activeGridLineColor, height, focusBorderColor, gradientGridEnabled)
        {
        }

        /// <summary>
        /// Initializes and retrieves values from the <see cref="T:System.Runtime.Serialization.SerializationInfo" />.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" />.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" />.</param>
        protected FlatCornerFooterRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        /// <summary>
        /// These explicit interface members forward to the inherited serialization; this class adds
        /// no fields of its own.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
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
        /// Paints the cell grid lines.
        /// </summary>
        /// <param name="g">The Graphics used to paint to.</param>
        /// <param name="x">The upper left corner x of the cell.</param>
        /// <param name="y">The upper left corner y of the cell.</param>
        /// <param name="width">The width of the cell.</param>
        /// <param name="height">The height of the cell.</param>
        /// <param name="appearance">The CellStyle of the cell.</param>
        public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            // CellMargins is read as [left, top, right, bottom]: index 2 is the vertical strip's
            // width and index 3 is the top band's height.
            int[] margin = CellMargins;
            int hori = margin[2];
            int verti = margin[3];
            Brush brush = null;
            Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.GridLineTint) : this.GridLineTint;

            // The normal scheme follows; the reverted scheme in the else branch keys on selection
            // and read-only state and blends farther toward white, using 180 instead of 80.
            if (!this.IsGridLineGradientRevert)
            {
                // A gradient is used only for a hovered cell with no selection and no active
                // display, and only when gradients are enabled; every other case gets a solid
                // band.
                if (appearance.IsHovered && !appearance.ContainsSelection && !appearance.ShowActive && this.GradientGridEnabled)
                {
                    if (appearance.RightToLeft)
                    {
                        // Right-to-left flips the gradient so the full color is at the left and
                        // the lighter tint at the right.
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), color, ColorHelper.BlendWithWhite(color, 80));
                    }
                    else
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), ColorHelper.BlendWithWhite(color, 80), color);
                    }
                }
                else
                {
                    brush = new SolidBrush(color);
                }
                // The band lies at the top of the cell and is verti pixels high; each brush is
                // disposed right after its fill.
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, verti ));
                brush.Dispose();


                // Read-only cells get a top-to-bottom gradient on the vertical strip, full color
                // at the top, under the same selection and gradient conditions.
                if (appearance.IsReadOnly && !appearance.ContainsSelection && !appearance.ShowActive && this.GradientGridEnabled)
                {
                    brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), color, ColorHelper.BlendWithWhite(color, 80));
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                // The strip hugs the right edge and is hori pixels wide, or hugs the left edge in
                // right-to-left layouts.
                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - hori, y, hori, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, hori, height));
                }
                brush.Dispose();
            }
            else
            {
                // This condition is true exactly when IsSelected is true; hover alone changes
                // nothing here.
                if ((appearance.IsHovered && appearance.IsSelected) || appearance.IsSelected )
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive && this.GradientGridEnabled)
                    {
                        // The gradient keeps the same direction in both reading orders, with the
                        // full color at the left.
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), color, ColorHelper.BlendWithWhite(color, 180));
                    }
                    else
                    {
                        brush = new SolidBrush(color);
                    }
                }
                else
                {
                    brush = new SolidBrush(color);
                }
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, verti));
                brush.Dispose();


                // This condition is true exactly when IsReadOnly is true; the gradient here starts
                // light at the top, the opposite of the normal scheme.
                if ((appearance.IsReadOnly && appearance.IsLocked ) || appearance.IsReadOnly )
                {
                    if (!appearance.ContainsSelection && !appearance.ShowActive && this.GradientGridEnabled)
                    {
                        brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), ColorHelper.BlendWithWhite(color, 180), color);
                    }
                    else
                    {
                        brush = new SolidBrush(color);
                    }
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - hori, y, hori, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, hori, height));
                }
                brush.Dispose();
            }
        }

        /// <summary>
        /// Outlines a small corner triangle only for cells that are both locked and selected, and
        /// returns null otherwise; dpi scales both the pixel insets and the triangle size.
        /// </summary>
        internal override Point[] GetTrianglePoints(Graphics g, Rectangle r, Appearance cellAppearance, float dpi)
        {
            if (!cellAppearance.IsLocked || !cellAppearance.IsSelected)
                return null;

            Rectangle tri = Rectangle.Empty;
            bool rightToLeft = appearance.RightToLeft;

            if (!rightToLeft)
            {
                // This is a square of side TriangleDimension*dpi, its right side 4*dpi inside
                // r.Right and its top 3*dpi below r.Y. With dpi 1, TriangleDimension 6 and r.Right
                // 100, it starts at X 90.
                tri = new Rectangle(
                    r.Right - (int)((4 + this.TriangleDimension) * dpi),
                    r.Y + (int)(3 * dpi),
                    (int)(this.TriangleDimension * dpi),
                    (int)(this.TriangleDimension * dpi));
            }
            else
            {
                tri = new Rectangle(
                    r.X + (int)(4 * dpi),
                    r.Y + (int)(3 * dpi),
                    (int)(this.TriangleDimension * dpi),
                    (int)(this.TriangleDimension * dpi));
            }

            Point[] points;
            if (!rightToLeft)
            {
                // The points run top-left, top-right, bottom-right and back to the start, closing
                // a triangle over the square's upper-right half.
                points = new Point[]{
							new Point(tri.X, tri.Y),
							new Point(tri.Right, tri.Y), 
							new Point(tri.Right, tri.Bottom),
							new Point(tri.X, tri.Y)};
            }
            else
            {
                // This mirrored triangle covers the upper-left half of the square.
                points = new Point[]{
							new Point(tri.X, tri.Y),
							new Point(tri.Right, tri.Y), 
							new Point(tri.X, tri.Bottom),
							new Point(tri.X, tri.Y)};
            }

            return points;
        }

        public override string ToString()
        {
            return "FlatCornerFooterRenderer";
        }

        /// <summary>
        /// Returns the content area inside CellMargins; null margins leave the rectangle unchanged.
        /// </summary>
        internal override Rectangle AdjustCellBounds(Rectangle r, bool rightToLeft)
        {
            int[] mrgs = CellMargins;
            Rectangle rect = r;

            if (mrgs != null)
            {
                int left = mrgs[0];
                int top = mrgs[1];
                int right = mrgs[2];
                int bottom = mrgs[3];

                // X moves by the right margin in right-to-left layouts and by the left margin
                // otherwise; Y moves by the bottom margin. Margins {0,0,1,1} on (0,0,100,20) give
                // (0,1,99,19) left-to-right.
                rect.Offset(rightToLeft ? right : left, bottom);
                rect.Width -= left + right;
                rect.Height -= top + bottom;
            }
            return rect;
        }
    }
}
