/*
 * Paints flat-style row header cells: a horizontal grid band along the bottom edge, a vertical
 * strip along the right edge (the left edge in right-to-left layouts), and a 2-pixel selection
 * bar. That bar appears only for selected rows that hold the selection.
 * PaintSpecialActiveSelection draws the bar through DrawSelectionBar.
 * GetPaintSpecialActiveSelectionRegion returns a Region of the same rectangle under the same
 * condition, so the two must change together. The serialization interfaces forward to inherited
 * members and add no state.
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
    public class FlatRowHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FlatRowHeaderRenderer()
            : base()
        {

        }

        /// <summary>
        /// Both values go to the base constructor unchanged; this class keeps no copy of them.
        /// </summary>
        internal FlatRowHeaderRenderer(bool autoFillEffect, bool? onlyActiveResizeBar)
            : base(autoFillEffect, onlyActiveResizeBar)
        {
        }

        /// <summary>
        /// Initializes and retrieves values from the <see cref="T:System.Runtime.Serialization.SerializationInfo" />.
        /// </summary>
        /// <param name="info">an object to with serialized data.</param>
        /// <param name="context">serialization stream.</param>
        protected FlatRowHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// These explicit interface members forward to the inherited serialization, since this
        /// class adds no fields.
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
            // Margin index 2 is the vertical strip's width and index 3 is the bottom band's
            // height.
            int[] margin = CellMargins;
            int hori = margin[2];
            int verti = margin[3];

            Brush brush = null;
            // Cells that are selected or hold the selection use the active color and all others
            // the normal one; both colors are converted when painting in grayscale.
            Color activeColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(GridLineActiveColor) : GridLineActiveColor;
            Color nomalColor = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(GridLineNormalColor) : GridLineNormalColor;

            if (!this.IsGridLineGradientRevert)
            {
                // Read-only cells get no bottom band in either scheme, only the vertical strip
                // drawn below.
                if (!appearance.IsReadOnly)
                {
                    // In the normal scheme, a hovered cell without selection or active display
                    // gets a horizontal gradient, lighter at the left in left-to-right layouts. A
                    // cell holding the selection gets a solid active band, and any other cell a
                    // solid normal band.
                    if (appearance.IsHovered && !appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        if (appearance.RightToLeft)
                        {
                            brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), nomalColor, ColorHelper.BlendWithWhite(nomalColor, 80));
                        }
                        else
                        {
                            brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), ColorHelper.BlendWithWhite(nomalColor, 80), nomalColor);
                        }
                    }
                    else if (appearance.ContainsSelection)
                    {
                        brush = new SolidBrush(activeColor);
                    }
                    else
                    {
                        brush = new SolidBrush(nomalColor);
                    }
                    // The band spans the full width at the cell's bottom and is verti pixels high;
                    // for example, y 40, height 20 and verti 1 put the band at y 59.
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - verti, width, verti));
                    brush.Dispose();
                }
            }
            else
            {
                // The reverted scheme keys on IsSelected instead of hover, and its gradient runs
                // in the opposite direction to the normal scheme's.
                if (!appearance.IsReadOnly)
                {
                    // This condition is true exactly when IsSelected is true.
                    if ((appearance.IsHovered && appearance.IsSelected) || appearance.IsSelected )
                    {
                        // The gradient applies only when no selection is held and no active
                        // display is shown; otherwise the active or normal solid color is used.
                        if (!appearance.ContainsSelection && !appearance.ShowActive)
                        {
                            if (!appearance.RightToLeft)
                            {
                                brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), nomalColor, ColorHelper.BlendWithWhite(nomalColor, 80));
                            }
                            else
                            {
                                brush = new LinearGradientBrush(new Point(x - 1, y), new Point(x + width, y), ColorHelper.BlendWithWhite(nomalColor, 80), nomalColor);
                            }
                        }
                        else if (appearance.ContainsSelection)
                        {
                            brush = new SolidBrush(activeColor);
                        }
                        else
                        {
                            brush = new SolidBrush(nomalColor);
                        }
                    }
                    else if (appearance.ContainsSelection)
                    {
                        brush = new SolidBrush(activeColor);
                    }
                    else
                    {
                        brush = new SolidBrush(nomalColor);
                    }
                    // The band geometry is the same as in the normal scheme.
                    g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - verti, width, verti));
                    brush.Dispose();
                }
            }

            // The vertical strip is drawn in both schemes, read-only cells included, and uses the
            // active color only when the row is selected.
            brush = (appearance.IsSelected) ? new SolidBrush(activeColor) : new SolidBrush(nomalColor);
            if (!appearance.RightToLeft)
            {
                // The strip sits at the right edge, hori pixels wide, starting at x + width -
                // hori; for example, x 0, width 50 and hori 1 give x 49.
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
            // The bar is drawn only when the cell is selected and also holds the selection;
            // otherwise the color argument goes unused.
            if (appearance.ContainsSelection && appearance.IsSelected)
            {
                FlatRowHeaderRenderer.DrawSelectionBar(g, r, color, appearance.IsGrayscale, appearance.RightToLeft);
            }

        }

        /// <summary>
        /// Fills a fixed bar 2 pixels wide over the full height at the right edge, or at the left
        /// edge in right-to-left layouts, converting the color for grayscale; the width does not
        /// scale with DPI.
        /// </summary>
        internal static void DrawSelectionBar(Graphics g, Rectangle r, Color color, bool isGrayscale, bool rightToLeft)
        {
            Rectangle rect = (rightToLeft) ? new Rectangle(r.X, r.Y, 2, r.Height) : new Rectangle(r.Right - 2, r.Y, 2, r.Height);

            SolidBrush brush = new SolidBrush(isGrayscale ? ElementWindowless.ToGrayscale(color) : color);
            g.FillRectangle(brush, rect);
            brush.Dispose();
        }

        /// <summary>
        /// Gets a Region of the cell to use for special active selection.
        /// </summary>
        /// <param name="r">The area of the cell in client pixels.</param>
        /// <param name="appearance">The CellStyle of the cell.</param>
        /// <returns>A Region of the cell</returns>
        protected override System.Drawing.Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            // Uses the same condition and rectangle as PaintSpecialActiveSelection and returns
            // null when nothing would be drawn; each call creates a new Region.
            if (appearance.ContainsSelection && appearance.IsSelected)
            {
                Rectangle rect = appearance.RightToLeft ? new Rectangle(r.X, r.Y, 2, r.Height) : new Rectangle(r.Right - 2, r.Y, 2, r.Height);
                return new System.Drawing.Region(rect);
            }
            else
            {
                return null;
            }
        }

        public override string ToString()
        {
            return "FlatRowHeaderRenderer";
        }

    }
}
