using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// The flat parts of a 3D chart: its background and its legend and label areas, drawn in a
	/// flat overlay the size of the chart (origin at the bottom left) over the projected scene.
	/// </summary>
	public partial class Chart3DRenderer : ChartRenderer
	{
		private const uint GL_COLOR_BUFFER_BIT = 16384u;

		/// <summary>
		/// Clears the scene to the back colour, then lays the background image over it.
		/// </summary>
		private void DrawBackground(Color backColor, Image backgroundImage, RectangleF rectangle, ImageLayout backgroundImageLayout)
		{
			OpenGlNative.glClearColor(backColor.R / 255f, backColor.G / 255f, backColor.B / 255f, backColor.A / 255f);
			OpenGlNative.glClear(GL_COLOR_BUFFER_BIT);
			if (backgroundImage != null)
			{
				LabelTextRenderer.EndTextOverlay(rectangle);
				ChartRenderer2.FillRectangle(0f, rectangle.Width, 0f, rectangle.Height, new ImageFill(backgroundImage));
				LabelTextRenderer.BeginTextOverlay();
			}
		}

		/// <summary>
		/// Draws a legend area: its box, and for each entry a swatch and the entry text, moved by
		/// the offset of the current pass.
		/// </summary>
		private void PaintLegendArea(Graphics g, RectangleF rectangle, ChartModel model, LegendArea legendArea, PointF offset)
		{
			LayoutFrame frame = BuildLegendLayout(g, rectangle, model, legendArea);
			Font font = styles.ResolveLegendAreaTextFont(legendArea);
			if (scaleFactor != 1f)
			{
				font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
			}
			// The frame holds left and right in X and Y, top and bottom in Width and Height, in
			// the overlay's bottom-up coordinates.
			float left = frame.X + offset.X;
			float right = frame.Y + offset.X;
			float top = frame.Width + offset.Y;
			float bottom = frame.Height + offset.Y;
			LabelTextRenderer.EndTextOverlay(rectangle);
			ChartRenderer2.FillRectangle(left, right, bottom, top, styles.ResolveLegendAreaFill(legendArea));
			ChartRenderer2.DrawRectangleOutline(left, right, bottom, top, styles.ResolveLegendAreaBorder(legendArea));
			Fill textFill = styles.ResolveLegendAreaTextFill(legendArea);
			for (int i = 0; i < frame.Entries.Count; i++)
			{
				SeriesPointInfo entry = frame.Entries[i];
				RectangleF swatch = entry.Bounds;
				RectangleF label = entry.LabelBounds;
				int styleIndex = entry.PointIndex >= 0 ? entry.PointIndex : entry.GroupSubIndex;
				ChartRenderer2.FillRectangle(left + swatch.X, left + swatch.Right, top - swatch.Bottom, top - swatch.Y, styles.ResolveLegendEntryFill(styleIndex));
				ChartRenderer2.DrawTextBitmaps(left + label.X, top - label.Bottom, entry.Label, font, textFill);
			}
			LabelTextRenderer.BeginTextOverlay();
			if (scaleFactor != 1f)
			{
				font.Dispose();
			}
		}

		/// <summary>
		/// Draws a label area: its box and its text, laid out as the 2D chart lays it out.
		/// </summary>
		private void PaintLabelArea(Graphics g, RectangleF rectangle, LabelArea labelArea)
		{
			LabelAreaRenderer renderer = new LabelAreaRenderer(labelArea, this.pickMode);
			renderer.FontScale = scaleFactor;
			renderer.Renderer3D = this;
			PaddedTextShape shape = renderer.CalculateLabelLayout(g, rectangle, styles, 1f);
			RectangleF box = ChartDrawingHelpers.NormalizeRect(shape.LeftMargin, shape.TopMargin, shape.RightMargin, shape.BottomMargin);
			PaddingF padding = shape.TextDirectionValue;
			Font font = styles.ResolveLabelAreaTextFont(labelArea);
			if (scaleFactor != 1f)
			{
				font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
			}
			// The overlay runs bottom-up, so the box is flipped against the chart height.
			float bottom = rectangle.Height - (box.Bottom - rectangle.Y);
			float top = rectangle.Height - (box.Top - rectangle.Y);
			float left = box.Left - rectangle.X;
			float right = box.Right - rectangle.X;
			LabelTextRenderer.EndTextOverlay(rectangle);
			ChartRenderer2.FillRectangle(left, right, bottom, top, styles.ResolveLabelAreaFill(labelArea));
			ChartRenderer2.DrawRectangleOutline(left, right, bottom, top, styles.ResolveLabelAreaBorder(labelArea));
			RectangleF textBounds = new RectangleF(left + padding.Left, bottom + padding.Bottom, right - left - padding.Left - padding.Right, top - bottom - padding.Top - padding.Bottom);
			renderer.DrawLabelText(textBounds, labelArea.Text, font, styles.ResolveLabelAreaTextFill(labelArea), labelArea.TextDirection, labelArea.TextRotationAngle, false);
			LabelTextRenderer.BeginTextOverlay();
			if (scaleFactor != 1f)
			{
				font.Dispose();
			}
		}
	
		/// <summary>
		/// The pick colour of the n-th label of an axis: a new pick id mapped to the shared pick
		/// bits, the axis flags and the label index.
		/// </summary>
		internal Color GetAxisLabelPickColor(PlotArea plotArea, Axis axis, ulong axisFlags, int index)
		{
			this.pickCounter++;
			this.pickIdMap.Add(this.pickCounter, this.pickIdBits | axisFlags | ((ulong)index << 20));
			return GetPickColor(this.pickCounter);
		}
	}
}
