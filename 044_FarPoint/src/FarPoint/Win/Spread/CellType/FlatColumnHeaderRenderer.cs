/*
 * A concrete flat column-header renderer. It draws a vertical grid line on the trailing edge and a
 * horizontal line along the bottom, using the base class's normal or active line colors. When a
 * header contains a selection and isForeColorSet is true, it also draws a 2-pixel bar at the
 * bottom edge in the color PaintCell passes in. The serialization interfaces forward to the base
 * implementations.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.CellType
{
	[TypeConverter(typeof(RendererTypeConverter))]
	[Serializable]
	[DesignerSerializer(typeof(IRendererCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class FlatColumnHeaderRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Uses GridLineThickness entries 2 and 3 as the right and bottom thicknesses. The vertical
		/// line is left out whenever isContainsSelectionSet is true, but the bottom line is always
		/// drawn.
		/// </summary>
		public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
		{
			int[] gridLineThickness = this.GridLineThickness;
			int rightThickness = gridLineThickness[2];
			int bottomThickness = gridLineThickness[3];
			Brush brush = null;
			Color normalColor = this.GridLineNormalColor;
			Color activeColor = this.GridLineActiveColor;
			Color activeLineColor = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(activeColor) : activeColor);
			Color normalLineColor = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(normalColor) : normalColor);
			if (!this.IsGridLineGradientRevert)
			{
				if (!appearance.isContainsSelectionSet)
				{
					// A plain header with a back color gets a faded line: the gradient runs top to
					// bottom from the ApplyAlpha(…, 80) variant to the full line color.
					if (appearance.isBackColorSet && !appearance.ContainsSelection && !appearance.ShowActive)
					{
						brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), ColorBlender.ApplyAlpha(normalLineColor, 80), normalLineColor);
					}
					else if (appearance.ContainsSelection)
					{
						brush = new SolidBrush(activeLineColor);
					}
					else
					{
						brush = new SolidBrush(normalLineColor);
					}
					if (!appearance.RightToLeft)
					{
						// The line covers the last rightThickness columns. For example, x = 0,
						// width = 100 and thickness 1 give a 1-wide strip at x = 99. In
						// right-to-left layout it sits at x instead.
						g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightThickness, y, rightThickness, height));
					}
					else
					{
						g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightThickness, height));
					}
					brush.Dispose();
				}
			}
			else if (!appearance.isContainsSelectionSet)
			{
				// The condition comes down to isForeColorSet. The gradient runs the other way,
				// from the full color at the top to the faded one at the bottom.
				if (((appearance.isBackColorSet && appearance.isForeColorSet) || appearance.isForeColorSet) && !appearance.ContainsSelection && !appearance.ShowActive)
				{
					brush = new LinearGradientBrush(new Point(x, y - 1), new Point(x, y + height), normalLineColor, ColorBlender.ApplyAlpha(normalLineColor, 80));
				}
				else if (appearance.ContainsSelection)
				{
					brush = new SolidBrush(activeLineColor);
				}
				else
				{
					brush = new SolidBrush(normalLineColor);
				}
				if (!appearance.RightToLeft)
				{
					g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - rightThickness, y, rightThickness, height));
				}
				else
				{
					g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, rightThickness, height));
				}
				brush.Dispose();
			}
			// The bottom line uses the active color when isForeColorSet is true and the normal
			// color otherwise. It fills the last bottomThickness rows of the cell.
			brush = (appearance.isForeColorSet ? new SolidBrush(activeLineColor) : new SolidBrush(normalLineColor));
			g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - bottomThickness, width, bottomThickness));
			brush.Dispose();
		}
		
		protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
		{
			if (appearance.ContainsSelection && appearance.isForeColorSet)
			{
				FlatColumnHeaderRenderer.DrawBottomLine(g, r, color, appearance.IsGrayscale);
			}
		}
		
		/// <summary>
		/// Fills the 2-pixel strip that ends at r.Bottom. For r.Y = 0 and r.Height = 20, it covers
		/// rows 18 and 19.
		/// </summary>
		internal static void DrawBottomLine(Graphics g, Rectangle r, Color color, bool grayscale)
		{
			Rectangle rectangle = new Rectangle(r.X, r.Bottom - 2, r.Width, 2);
			SolidBrush solidBrush = new SolidBrush(grayscale ? ElementWindowless.ToGrayscale(color) : color);
			g.FillRectangle(solidBrush, rectangle);
			solidBrush.Dispose();
		}
		
		protected override Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
		{
			if (appearance.ContainsSelection && appearance.isForeColorSet)
			{
				// The same strip that DrawBottomLine fills, returned under the same condition that
				// PaintSpecialActiveSelection uses.
				Rectangle rect = new Rectangle(r.X, r.Bottom - 2, r.Width, 2);
				return new Region(rect);
			}
			return null;
		}
		
		public FlatColumnHeaderRenderer()
		{
			return;
		}
		
		internal FlatColumnHeaderRenderer(bool skipActiveSelection, bool? scale) : base(skipActiveSelection, scale)
		{
			return;
		}
		
		protected FlatColumnHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			return;
		}
		
        /// <summary>
        /// Routes the interface call to the base class's public GetObjectData, which writes only
        /// non-default values.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.GetObjectData(info, context);
        }
        
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			return base.Serialize(writer);
		}
		
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			return base.Deserialize(reader);
		}
		
		public override string ToString()
		{
			return "FlatColumnHeaderRenderer";
		}
	}
}
