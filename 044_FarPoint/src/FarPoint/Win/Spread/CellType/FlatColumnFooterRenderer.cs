using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Renders a flat appearance column footer cell.
	/// </summary>
	[Serializable()]
    [DesignerSerializer(typeof(IRendererCodeDomSerializer), typeof(CodeDomSerializer))]
    [TypeConverter(typeof(RendererTypeConverter))]
	public class FlatColumnFooterRenderer : BaseHeaderFlatStyleRenderer, ISerializable, ISerializeSupport, IEnhancedRenderer, IRenderer
	{
		/// <summary>
		/// Shrinks the cell rectangle by the four grid line widths, read in the order left, bottom,
		/// right, top. With no widths set, the rectangle comes back unchanged.
		/// </summary>
		internal override Rectangle AdjustForPadding(Rectangle rect, Appearance appearance)
		{
			int[] gridLineWidths = GridLineWidths;
			Rectangle rect1 = rect;
			if (gridLineWidths != null)
			{
				int num = gridLineWidths[0];
				int num2 = gridLineWidths[1];
				int num3 = gridLineWidths[2];
				int num4 = gridLineWidths[3];
				// The horizontal shift comes from the right width in right-to-left layout, because
				// the mirrored cell keeps its vertical line on the left edge. The top width always
				// sets the vertical shift.
				rect1.Offset((!appearance.RightToLeft ? num : num3), num4);
				// Width loses both side lines and height loses both top and bottom lines. For
				// example, widths {1,1,1,1} turn a 100x20 rectangle at (0,0) into 98x18 at (1,1).
				rect1.Width -= num + num3;
				rect1.Height -= num2 + num4;
			}
			return rect1;
		}
		/// <summary>
		/// Paints a cell grid line.
		/// </summary>
		/// <param name="g">Graphics object to paint to.</param>
		/// <param name="x">Indicates the x-coordinate of the upper-left corner of the rectangle to paint.</param>
		/// <param name="y">Indicates the y-coordinate of the upper-left corner of the rectangle to paint.</param>
		/// <param name="width">Indicates the width of the cell rectangle to paint.</param>
		/// <param name="height">Indicates the height of the cell rectangle to paint.</param>
		/// <param name="appearance">The cell appearance.</param>
		public override void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
		{
            int[] gridLineWidths = GridLineWidths;
            // Only the right width (index 2) and the top width (index 3) are painted here. Unlike
            // AdjustForPadding, this method has no null check, so GridLineWidths must be set
            // before painting.
            int num = gridLineWidths[2];
            int num1 = gridLineWidths[3];
            Color gridLineNormalColor = base.GridLineNormalColor;
            Color gridLineActiveColor = base.GridLineActiveColor;
			Brush brush = null;
            // Grayscale mode converts both colours once, so every brush below uses the converted
            // values.
            Color color = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gridLineNormalColor) : gridLineNormalColor);
            Color grayscale = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gridLineActiveColor) : gridLineActiveColor);
            // The two branches below differ only in gradient direction and in which appearance
            // flags choose the gradient. The reverted branch darkens from the top instead of
            // toward the bottom.
            if (!base.IsGridLineGradientRevert)
            {
                // The vertical separator is drawn only when isContainsSelectionSet is false.
                // Otherwise only the top line is painted.
                if (!appearance.isContainsSelectionSet)
                {
                    if (appearance.isForeColorSet && !appearance.ContainsSelection && !appearance.ShowActive)
                    {
                        // The gradient starts one pixel above the cell so that its first row is
                        // already blended. It runs from the line colour at the top to an 80-step
                        // darker shade at the bottom.
                        brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(x, y - 1), new Point(x, (y + height)), color, ColorBlender.Dark(color, 80));
                    }
                    else if (appearance.ContainsSelection)
                    {
                        brush = new SolidBrush(grayscale);
                    }
                    else
                    {
                        brush = new SolidBrush(color);
                    }
                    // In right-to-left layout the separator sits on the cell's left edge,
                    // mirroring the right-edge position used otherwise.
                    if (appearance.RightToLeft)
                    {
                        g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, num, height));
                    }
                    else
                    {
                        g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - num, y, num, height));
                    }
                    // Each brush is disposed before the variable is reused, so no GDI+ handle
                    // stays open between the two fills.
                    brush.Dispose();
                }
                // The horizontal line along the top edge uses the active colour whenever
                // isBackColorSet is true. It is painted after the vertical line, so it covers
                // their shared corner pixels.
                brush = (!appearance.isBackColorSet ? new SolidBrush(color) : new SolidBrush(grayscale));
                g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, num1));
                brush.Dispose();
                return;
            }
            if (!appearance.isContainsSelectionSet)
			{
				// This condition reduces to isBackColorSet together with no selection and no
				// active state. The isForeColorSet term adds nothing.
				if ((appearance.isForeColorSet && appearance.isBackColorSet || appearance.isBackColorSet) && !appearance.ContainsSelection && !appearance.ShowActive)
				{
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(x, y - 1), new Point(x, (y + height)), ColorBlender.Dark(color, 80), color);
				}
				else if (appearance.ContainsSelection)
				{
                    brush = new SolidBrush(grayscale);
				}
				else
				{
                    brush = new SolidBrush(color);
				}
				if (appearance.RightToLeft)
				{
					g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, num, height));
				}
				else
				{
					g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x + width - num, y, num, height));
				}
				brush.Dispose();
			}
			if (appearance.isBackColorSet)
			{
                brush = new SolidBrush(grayscale);
			}
			else
			{
                brush = new SolidBrush(color);
			}
			g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y, width, num1));
			brush.Dispose();
		}
		/// <summary>
		/// When overriden in a derived class, paints a special selected cell.
		/// </summary>
		/// <param name="g">Graphics object to paint to.</param>
		/// <param name="r">Indicates the bounds of the cell to paint.</param>
		/// <param name="color">A Color representing the cell grid line color.</param>
		/// <param name="appearance">The <see cref="Appearance"/> of the cell to paint.</param>
        protected override void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
		{
			// The special highlight is painted only for a selected footer cell whose
			// isBackColorSet flag is also true. Every other cell returns with nothing drawn.
			if (!appearance.ContainsSelection)
			{
				return;
			}
			if (!appearance.isBackColorSet)
			{
				return;
			}
			FlatColumnFooterRenderer.PaintActiveSelectionLine(g, r, color, appearance.IsGrayscale);
		}

		/// <summary>
		/// Fills a band 2 pixels high across the full width at the top of the bounds.
		/// GetPaintSpecialActiveSelectionRegion must describe the same band.
		/// </summary>
		internal static void PaintActiveSelectionLine(Graphics g, Rectangle bounds, Color color, bool isGrayscale)
		{
			Rectangle rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width, 2);
			SolidBrush solidBrush = new SolidBrush((!isGrayscale ? color : ElementWindowless.ToGrayscale(color)));
			g.FillRectangle(solidBrush, rectangle);
			solidBrush.Dispose();
		}

		/// <summary>
		/// Gets the paint selection region relative to the cell bounds.
		/// </summary>
		/// <param name="r">Indicates the cell bounds to paint.</param>
		/// <param name="appearance">Indicates the cell appearance.</param>
		/// <returns>The a region to clip relative to the cell bounds.</returns>
		protected override Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
		{
			if (!appearance.ContainsSelection)
			{
				return null;
			}
			if (!appearance.isBackColorSet)
			{
				return null;
			}
			// This must match the 2-pixel band filled by PaintActiveSelectionLine, so the clip
			// region and the painted area stay identical.
			Rectangle rectangle = new Rectangle(r.X, r.Y, r.Width, 2);
			return new Region(rectangle);
		}

		/// <summary>
		/// Constructs a FlatColumnFooterRenderer.
		/// </summary>	
		public FlatColumnFooterRenderer()
		{
		}
		internal FlatColumnFooterRenderer(bool fromDefaultConstructor, bool? designMode) : base( fromDefaultConstructor, designMode )
		{
		}
		/// <summary>
		/// Constructs a FlatColumnFooterRenderer with serialized data.
		/// </summary>
		/// <param name="info"> Object containing the data to deserialize FlatColumnFooterRenderer.</param>
		/// <param name="context">Serialization stream.</param>
		protected FlatColumnFooterRenderer( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
		}
		#region ISerializable Members

		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			this.GetObjectData( info, context );
		}

		#endregion

		#region ISerialization Members

		bool ISerializeSupport.Serialize( XmlTextWriter writer )
		{
			return base.Serialize( writer );
		}
		bool ISerializeSupport.Deserialize( XmlNodeReader reader )
		{
			return base.Deserialize( reader );
		}

		#endregion

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>A string representation of this instance.</returns>
		public override string ToString()
		{
			return "FlatColumnFooterRenderer";
		}

		/// <summary>
		/// When the value formats and a painting context exists, a non-built-in number format hands
		/// content drawing to UniversalCellType. Otherwise the formatted text, or the raw value if
		/// formatting fails, goes through the base renderer.
		/// </summary>
		void IEnhancedRenderer.PaintCell( Graphics g, Rectangle rect, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings ers )
		{
			GrapeCity.Spreadsheet.FormatResult formatResult = this.FormatValue( value, ers );
			if ( formatResult.Success )
			{
				if ( ers != null && ers.PaintingContext != null )
				{
					GrapeCity.Spreadsheet.NumberFormat nf = ers.Style.Format.NumberFormat;
					// The format must be non-empty and have a nonzero BuiltInID to take the
					// UniversalCellType path. Any other format is painted as plain formatted text.
					if ( ( !nf.IsEmpty() ) && ( nf.BuiltInID != 0 ) )
					{
						// The base call gets a null value so that it paints only the background
						// and borders. This keeps the text from being drawn twice over the content
						// painted next.
						base.PaintCell( g, rect, appearance, null, isSelected, isLocked, zoomFactor );
						UniversalCellType.Instance.PaintContent( ers.PaintingContext, rect, value, ref ers.Style );
						return;
					}
				}
				value = formatResult.Text;
			}

			base.PaintCell( g, rect, appearance, value, isSelected, isLocked, zoomFactor );
		}

		/// <summary>
		/// Uses the same path choice as PaintCell, so the measured size matches what is actually
		/// drawn.
		/// </summary>
		Size IEnhancedRenderer.GetPreferredSize( Graphics g, Size constraintSize, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings ers )
		{
			GrapeCity.Spreadsheet.FormatResult formatResult = this.FormatValue( value, ers );
			if ( formatResult.Success && ers != null && ers.PaintingContext != null )
			{
				GrapeCity.Spreadsheet.NumberFormat nf = ers.Style.Format.NumberFormat;
				if ( ( !nf.IsEmpty() ) && ( nf.BuiltInID != 0 ) )
				{
					GrapeCity.Spreadsheet.HorizontalAlignment autoHorizontalAlignment;
					return UniversalCellType.Instance.GetPreferredSize( ers.PaintingContext, constraintSize, ref ers.Style, value, out autoHorizontalAlignment );
				}
			}

			return this.GetPreferredSize( g, constraintSize, appearance, value, zoomFactor );
		}

		/// <summary>
		/// Returns Failed for a null value, for null settings, or when the workbook styles are not
		/// flattened. In those cases callers fall back to the raw value.
		/// </summary>
		private GrapeCity.Spreadsheet.FormatResult FormatValue( object value, ExtraRendererSettings ers )
		{
            if ( value != null && ers != null )
            {
                GrapeCity.Spreadsheet.Worksheet sheet = ers.SheetView.Worksheet;
                GrapeCity.Spreadsheet.Workbook book = sheet.Workbook;
                if ( book.Styles.IsFlattenStyles )
                {
                    // The number format is looked up from the column footer at ers.Row and
                    // ers.Column, and formatted with the workbook set's culture.
                    GrapeCity.Spreadsheet.IFormatter formatter = sheet.ColumnFooter.GetNumberFormat( ers.Row, ers.Column ).GetFormatter( book, book.WorkbookSet.Culture );
                    return formatter.Format( value, book.FormatOptions );
                }
            }
			return GrapeCity.Spreadsheet.FormatResult.Failed;
		}
	}
}
