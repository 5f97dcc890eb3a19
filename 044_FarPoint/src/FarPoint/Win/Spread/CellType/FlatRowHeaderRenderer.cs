/*
 * Renders header cells as flat strips: a bottom grid line, a trailing vertical grid line and, when
 * selected, a 2-pixel bar on the trailing edge. PaintCellGridLine switches between two flag
 * schemes by IsGridLineGradientRevert. It colors lines with the base renderer's normal and active
 * grid line colors. PaintSpecialActiveSelection and GetPaintSpecialActiveSelectionRegion share one
 * condition and one rectangle, so the painted bar and the reported region match.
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

namespace FarPoint.Win.Spread.CellType
{
    [TypeConverter(typeof (RendererTypeConverter))]
    [DesignerSerializer(typeof (IRendererCodeDomSerializer), typeof (CodeDomSerializer))]
    [Serializable]
    public class FlatRowHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
    {
        public FlatRowHeaderRenderer()
        {
        }

        /// <summary>
        /// Passes both flags unchanged to the base constructor.
        /// </summary>
        internal FlatRowHeaderRenderer(bool autoSeleteRowCount, bool? onlyAutoSelectVisibleRowCount) : base(
            autoSeleteRowCount, onlyAutoSelectVisibleRowCount)
        {
        }

        protected FlatRowHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Interface members forward to the inherited serialization implementations.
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

        public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            // Margins are indexed left, top, right, bottom. In both branches the bottom strip is
            // skipped whenever isForeColorSet is true, while the vertical strip is always drawn.
            int[] gridLineMargin = GridLineMargin;
            int rightMargin = gridLineMargin[2];
            int bottomMargin = gridLineMargin[3];
            // brush starts null because it may go unassigned until the vertical strip's brush is
            // created.
            Brush brush = null;
            var activeColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(GridLineActiveColor) : GridLineActiveColor;
            var normalColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(GridLineNormalColor) : GridLineNormalColor;
            if (!IsGridLineGradientRevert)
            {
                if (!appearance.isForeColorSet)
                {
                    if (appearance.isFontSet && !appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        // This gradient keeps the plain color at the trailing edge: right in
                        // left-to-right layout, left in right-to-left.
                        if (appearance.RightToLeft)
                        {
                            brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), normalColor,
                                ColorBlender.Blend(normalColor, 80));
                        }
                        else
                        {
                            brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y),
                                ColorBlender.Blend(normalColor, 80), normalColor);
                        }
                    }
                    else if (appearance.ContainsSelection)
                    {
                        brush = new SolidBrush(activeColor);
                    }
                    else
                    {
                        brush = new SolidBrush(normalColor);
                    }

                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - bottomMargin, width, bottomMargin));
                    brush.Dispose();
                }
            }
            else if (!appearance.isForeColorSet)
            {
                // This test holds whenever isContainsSelectionSet is true, and the gradient also
                // requires no live selection and no active state. Its direction mirrors the other
                // branch, putting the plain color at the leading edge.
                if ((appearance.isFontSet && appearance.isContainsSelectionSet || appearance.isContainsSelectionSet) &&
                    (!appearance.ContainsSelection && !appearance.ShowActive))
                {
                    if (!appearance.RightToLeft)
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), normalColor,
                            ColorBlender.Blend(normalColor, 80));
                    }
                    else
                    {
                        brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y),
                            ColorBlender.Blend(normalColor, 80), normalColor);
                    }
                }
                else if (appearance.ContainsSelection)
                {
                    brush = new SolidBrush(activeColor);
                }
                else
                {
                    brush = new SolidBrush(normalColor);
                }

                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - bottomMargin, width, bottomMargin));
                brush.Dispose();
            }

            // The vertical strip uses the active color when isContainsSelectionSet is true,
            // independent of the ContainsSelection state that drives the bottom strip.
            brush = appearance.isContainsSelectionSet ? new SolidBrush(activeColor) : new SolidBrush(normalColor);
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

        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
            // The bar needs both a live selection and the isContainsSelectionSet flag.
            if (appearance.ContainsSelection && appearance.isContainsSelectionSet)
            {
                DrawSelectionBar(g, r, color, appearance.IsGrayscale, appearance.RightToLeft);
            }
        }

        /// <summary>
        /// Fills a fixed 2-pixel-wide bar on the trailing edge, or on the left edge in
        /// right-to-left layout. For rect X 0 and width 40, the bar covers x 38 to 40. It is
        /// static, so it needs no renderer instance.
        /// </summary>
        internal static void DrawSelectionBar(Graphics graphics, Rectangle rect, Color color, bool isGrayscale, bool rightToLeft)
        {
            var barRect = rightToLeft
                ? new Rectangle(rect.X, rect.Y, 2, rect.Height)
                : new Rectangle(rect.Right - 2, rect.Y, 2, rect.Height);
            var brush = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(color) : color);
            graphics.FillRectangle(brush, barRect);
            brush.Dispose();
        }

        protected override Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            // Gives a region over the same 2-pixel rectangle DrawSelectionBar fills under the same
            // condition, or null when no bar is painted. Changing the bar width means changing
            // both.
            if (appearance.ContainsSelection && appearance.isContainsSelectionSet)
            {
                var rect = appearance.RightToLeft
                    ? new Rectangle(r.X, r.Y, 2, r.Height)
                    : new Rectangle(r.Right - 2, r.Y, 2, r.Height);
                return new Region(rect);
            }

            return null;
        }

        public override string ToString()
        {
            return "FlatRowHeaderRenderer";
        }
    }
}
