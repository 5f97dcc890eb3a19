/*
 * Renders a header-style cell whose background becomes a flat fill while the mouse is over it. Its
 * grid lines are a bottom strip and a trailing vertical strip, colored from the base renderer's
 * normal and active grid line colors. Serialization and other painting come from
 * BaseHeaderFlatStyleRenderer. The special active-selection hook is left empty, so no selection
 * marker is drawn.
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
    public class FlatFilterBarHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
    {
        public FlatFilterBarHeaderRenderer()
        {
        }

        protected FlatFilterBarHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Interface members forward to the inherited serialization, so persisted state matches the
        /// base class.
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

        protected override void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen, bool pressed,
            bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
        {
            // useXpStyles is set before either branch, so the caller gets the visual-style
            // decision even when the hover fill bypasses the base painter.
            useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
            // While hovered, the cell is filled with NormalBackgroundColor, or with
            // appearance.BackColor when that is empty. Grayscale conversion applies only to
            // NormalBackgroundColor, and the backColor argument is unused here.
            if (appearance.MouseOver)
            {
                var brush = default(SolidBrush);
                if (!NormalBackgroundColor.IsEmpty)
                {
                    brush = new SolidBrush(appearance.IsGrayscale
                        ? ElementWindowless.ToGrayscale(NormalBackgroundColor)
                        : NormalBackgroundColor);
                }
                else
                {
                    brush = new SolidBrush(appearance.BackColor);
                }

                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
                brush.Dispose();
            }
            else
            {
                base.PaintBackground(g, ref useXpStyles, toscreen, pressed, focus, r, dpx, dpy, style, rightToLeft,
                    backColor);
            }
        }

        /// <summary>
        /// Margins are indexed left, top, right, bottom. The bottom strip is bottomMargin high at
        /// the cell's lower edge, and the vertical strip is rightMargin wide.
        /// </summary>
        public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {
            int[] gridLineMargin = GridLineMargin;
            int rightMargin = gridLineMargin[2];
            int bottomMargin = gridLineMargin[3];
            var normalColor = appearance.IsGrayscale
                ? ElementWindowless.ToGrayscale(GridLineNormalColor)
                : GridLineNormalColor;
            var activeColor = appearance.IsGrayscale
                ? ElementWindowless.ToGrayscale(GridLineActiveColor)
                : GridLineActiveColor;
            var brush = default(Brush);
            // The gradient needs a set font and neither a live selection nor an active state, and
            // it keeps the plain color at the trailing edge. Otherwise a live selection picks the
            // active color and every other case the normal color.
            if (appearance.isFontSet && !appearance.ContainsSelection && !appearance.ShowActive)
            {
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
            // The vertical strip keys off isContainsSelectionSet rather than ContainsSelection, so
            // it can show the active color while the bottom strip shows the normal one.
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

        /// <summary>
        /// Empty override, so this renderer paints no active-selection marker.
        /// </summary>
        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
        }

        public override string ToString()
        {
            return "FlatFilterBarHeaderRenderer";
        }
    }
}
