/*
 * Paints a header-style renderer whose horizontal grid line runs along the top of the cell, and
 * takes colors, margins, triangle settings and serialization from FlatCornerHeaderRenderer.
 * PaintCellGridLine fills that top strip and a trailing vertical strip. It chooses solid or
 * gradient brushes from flags on the Appearance it is given. GetContentBounds pushes content down
 * by the same bottom margin so it clears the top strip. GetTrianglePoints places a small triangle
 * near the top trailing corner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Design;

#pragma warning disable 1591
namespace FarPoint.Win.Spread.CellType
{
    [TypeConverter(typeof (RendererTypeConverter))]
    [DesignerSerializer(typeof (IRendererCodeDomSerializer), typeof (CodeDomSerializer))]
    [Serializable]
    public class FlatCornerFooterRenderer : FlatCornerHeaderRenderer, ISerializable, ISerializeSupport
    {
        public FlatCornerFooterRenderer()
        {
        }

        /// <summary>
        /// Forwards every styling value unchanged to the base constructor, and this class declares
        /// no fields of its own.
        /// </summary>
        internal FlatCornerFooterRenderer(Color backColor, Color gridLineStartColor, Color gridLineEndColor,
            Color gridLineColor, int triangleSize, Color triangleColor, bool autoSizeHeaderColumnWidth)
            : base(backColor, gridLineStartColor, gridLineEndColor, gridLineColor, triangleSize, triangleColor,
                autoSizeHeaderColumnWidth)
        {
        }

        /// <summary>
        /// Deserialization constructor, where all state is restored by the base class.
        /// </summary>
        protected FlatCornerFooterRenderer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The explicit interface members only forward to inherited implementations, so binary and
        /// XML serialization behave as in the base renderer.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return base.Serialize(writer);
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader xr)
        {
            return base.Deserialize(xr);
        }

        /// <summary>
        /// Margins are indexed left, top, right, bottom, and only indices 2 and 3 are used here.
        /// The top strip is bottomMargin thick, so a margin of 1 gives a one-pixel line at y.
        /// </summary>
        public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            int[] gridLineMargin = GridLineMargin;
            int rightMargin = gridLineMargin[2];
            int bottomMargin = gridLineMargin[3];
            var brush = default(Brush);
            Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gridLineColor) : gridLineColor;
            // The two branches draw the same two strips. They differ in which Appearance flags
            // enable gradients, in the blend amount (80 versus 180) and in gradient direction.
            if (!IsGridLineGradientRevert)
            {
                if (appearance.isFontSet && !appearance.ContainsSelection && !appearance.ShowActive &&
                    gradientGrid)
                {
                    // The horizontal gradient flips with layout so the plain color always sits at
                    // the trailing edge and the blended color at the leading edge.
                    if (appearance.RightToLeft)
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), color,
                            ColorBlender.Blend(color, 80));
                    }
                    else
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y),
                            ColorBlender.Blend(color, 80), color);
                    }
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                // Each brush is disposed right after its fill and a new one is made for the
                // vertical strip, because the two strips may need different brush kinds.
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, bottomMargin));
                brush.Dispose();
                if (appearance.isForeColorSet && !appearance.ContainsSelection && !appearance.ShowActive &&
                    gradientGrid)
                {
                    // This vertical gradient runs from the plain color at the top to the blended
                    // color at the bottom, whatever the layout direction.
                    brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), color,
                        ColorBlender.Blend(color, 80));
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                // The vertical strip is rightMargin wide and sits on the right edge, or on the
                // left edge in right-to-left layout.
                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightMargin, y, rightMargin, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightMargin, height));
                }

                brush.Dispose();
            }
            else
            {
                // This test holds whenever isContainsSelectionSet is true, whatever isFontSet is.
                // The gradient also needs no live selection, no active state and gradientGrid on.
                if ((appearance.isFontSet && appearance.isContainsSelectionSet || appearance.isContainsSelectionSet) &&
                    (!appearance.ContainsSelection && !appearance.ShowActive && gradientGrid))
                {
                    // Unlike the other branch, this horizontal gradient does not flip for
                    // right-to-left layout.
                    brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), color,
                        ColorBlender.Blend(color, 180));
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, bottomMargin));
                brush.Dispose();
                // This test holds whenever isForeColorSet is true. The vertical gradient here is
                // blended at the top and plain at the bottom, the reverse of the other branch.
                if ((appearance.isForeColorSet && appearance.isBackColorSet || appearance.isForeColorSet) &&
                    (!appearance.ContainsSelection && !appearance.ShowActive && gradientGrid))
                {
                    brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height),
                        ColorBlender.Blend(color, 180), color);
                }
                else
                {
                    brush = new SolidBrush(color);
                }

                if (!appearance.RightToLeft)
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightMargin, y, rightMargin, height));
                }
                else
                {
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightMargin, height));
                }

                brush.Dispose();
            }
        }

        internal override Point[] GetTrianglePoints(Graphics graphics, Rectangle r, Appearance appearance, float scale)
        {
            // Callers get null, and so no triangle, unless both isBackColorSet and
            // isContainsSelectionSet are true.
            if (!appearance.isBackColorSet || !appearance.isContainsSelectionSet)
            {
                return null;
            }

            Rectangle triangleRect = Rectangle.Empty;
            // Layout direction is read from this renderer's own appearance field, not from the
            // appearance argument tested above.
            bool rightToLeft = this.appearance.RightToLeft;
            if (!rightToLeft)
            {
                // Example with triangleSize 6, scale 1, r.Right 100 and r.Y 10: the square spans x
                // 90 to 96 and y 13 to 19, which is 4 pixels in from the trailing edge and 3 down
                // from the top.
                triangleRect = new Rectangle(r.Right - (int) ((4 + triangleSize) * scale), r.Y + (int) (3f * scale),
                    (int) (triangleSize * scale), (int) (triangleSize * scale));
            }
            else
            {
                triangleRect = new Rectangle(r.X + (int) (4f * scale), r.Y + (int) (3f * scale),
                    (int) (triangleSize * scale), (int) (triangleSize * scale));
            }

            if (!rightToLeft)
            {
                // The first point is repeated to close the outline. The right angle is at the
                // top-right corner, giving (90,13), (96,13), (96,19), (90,13) for the example
                // above.
                return new[]
                {
                    new Point(triangleRect.X, triangleRect.Y), new Point(triangleRect.Right, triangleRect.Y),
                    new Point(triangleRect.Right, triangleRect.Bottom), new Point(triangleRect.X, triangleRect.Y)
                };
            }

            // Mirrored for right-to-left, with the right angle at the top-left corner.
            return new[]
            {
                new Point(triangleRect.X, triangleRect.Y), new Point(triangleRect.Right, triangleRect.Y),
                new Point(triangleRect.X, triangleRect.Bottom), new Point(triangleRect.X, triangleRect.Y)
            };
        }

        public override string ToString()
        {
            return "FlatCornerFooterRenderer";
        }

        internal override Rectangle GetContentBounds(Rectangle rect, bool rightToLeft)
        {
            int[] gridLineMargin = GridLineMargin;
            Rectangle result = rect;
            // With null margins the rectangle is returned unchanged.
            if (gridLineMargin != null)
            {
                int leftMargin = gridLineMargin[0];
                int topMargin = gridLineMargin[1];
                int rightMargin = gridLineMargin[2];
                int bottomMargin = gridLineMargin[3];
                // The vertical offset uses bottomMargin, matching the top strip's thickness, while
                // height shrinks by top plus bottom. Example: rect (0,0,100,20) with margins
                // {0,0,1,1} becomes (0,1,99,19).
                result.Offset(!rightToLeft ? leftMargin : rightMargin, bottomMargin);
                result.Width -= leftMargin + rightMargin;
                result.Height -= topMargin + bottomMargin;
            }

            return result;
        }
    }
}
