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
    /// <summary>
    /// Serialization forwards to the base renderer, so this type adds no serialized state.
    /// </summary>
    [Serializable]
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(global::RendererTypeConverter))]
    public class FlatFilterBarHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlatFilterBarHeaderRenderer()
            : base()
        {

        }

        /// <summary>
        /// Initializes and retrieves values from the <see cref="T:System.Runtime.Serialization.SerializationInfo" />.
        /// </summary>
        /// <param name="info">an object to with serialized data.</param>
        /// <param name="context">serialization stream.</param>
        protected FlatFilterBarHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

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

        protected override void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen, bool pressed, bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
        {
            // useXpStyles is written back through ref even on the hover path, which skips the base
            // painting.
            useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
            // On hover, the header is filled flat with NormalBackgroundColor instead of the base
            // hover look. An empty colour falls back to the appearance back colour.
            if (appearance.MouseOver)
            {
                SolidBrush brush2 = null;
                if (!NormalBackgroundColor.IsEmpty)
                {
                    brush2 = new SolidBrush((appearance.IsGrayscale) ? ElementWindowless.ToGrayscale(this.NormalBackgroundColor) : this.NormalBackgroundColor);
                }
                else
                {
                    brush2 = new SolidBrush(appearance.BackColor);
                }
                g.FillRectangle(brush2, RectangleClamp.ClampRectangle(r));
                brush2.Dispose();
            }
            else
            {
                base.PaintBackground(g, ref useXpStyles, toscreen, pressed, focus, r, dpx, dpy, style, rightToLeft, backColor);
            }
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
            int[] margin = CellMargins;
            int hori = margin[2];
            int verti = margin[3];

            Color normalColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.GridLineNormalColor) : this.GridLineNormalColor;
            Color activeColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(this.GridLineActiveColor) : this.GridLineActiveColor;
            Brush brush = null;

            // Unlike the row header, read-only state is ignored here, so the bottom line is always
            // painted.
            if (appearance.IsHovered && !appearance.ContainsSelection && !appearance.ShowActive)
            {
                if (appearance.RightToLeft)
                {
                    brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), normalColor, ColorHelper.BlendWithWhite(normalColor, 80));
                }
                else
                {
                    brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), ColorHelper.BlendWithWhite(normalColor, 80), normalColor);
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
            g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - verti, width, verti));
            brush.Dispose();

            // The vertical line uses the active colour only for a selected header, and sits on the
            // right edge, or the left edge in right-to-left layout.
            brush = (appearance.IsSelected) ? new SolidBrush(activeColor) : new SolidBrush(normalColor);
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

        /// <summary>
        /// Paints the cell grid lines for special active selection.
        /// </summary>
        /// <param name="g">The Graphics used to paint to.</param>
        /// <param name="r">The area of the cell in client pixels.</param>
        /// <param name="color">The border color.</param>
        /// <param name="appearance">The CellStyle of the cell.</param>
        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
        }

        public override string ToString()
        {
            return "FlatFilterBarHeaderRenderer";
        }

    }
}
