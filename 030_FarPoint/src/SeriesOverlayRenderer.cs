/*
 * Draws selection overlays on an OpenGL-rendered chart and tests mouse positions against the same
 * grips. Paint sets up a flat overlay projection and then takes one of three paths: per-series
 * grips collected by the runtime type of the drag state's Ranges, box, axis or rotated-label grips
 * around DragBounds, or a dashed rectangle while the mouse is captured. Every grip image is
 * painted with GDI+ into a small bitmap and copied into the GL frame buffer by DrawBitmapCore,
 * which may mirror the image so its raster position stays on screen. HitTest follows the same
 * split: series selections go through a type dispatch that rebuilds small squares around the
 * projected grip positions, and other selections go to GetDragDirection. Paint and HitTest both
 * store their drag state in activeGrip before any helper runs, and each Paint clears gripPoints
 * and gripRectangles so that only the one chosen Collect method refills one of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FarPoint.Win.Chart;

/// <summary>
/// Rubberband device context
/// </summary>
internal class SeriesOverlayRenderer : ChartGripBase
{
	/// <summary>
	/// Only passes p on to the ChartGripBase constructor. This class sets no state here; its
	/// drawing state is assigned only when Paint or HitTest runs.
	/// </summary>
	public SeriesOverlayRenderer(RallaTec p) : base(p)
	{
	}

	/// <summary>
	/// Shortcut to the chart's Renderer3D. The axis paths use it to reapply the plot area's
	/// projection, rotation and plot transform before drawing grips in plot space.
	/// </summary>
	public Chart3DRenderer Renderer3D
	{
		get
		{
			return Chart.Renderer3D;
		}
	}

	public const float GripSize = 7.0f;
	public const float GripInset = 5.0f;

	/// <summary>
	/// Draws rubber band.
	/// </summary>
	/// <param name="g">Graphics objct for drawing.</param>
	/// <param name="ch">ChartHitTest object to determine what to draw.</param>
	/// <param name="rc">Chart area.</param>
	public override void Paint(Graphics g, ChartDragState ch, Rectangle rc)
	{
		// Forwards with all eight show flags true, so every edge and corner grip that the chosen
		// drawing path supports is eligible to be drawn.
		Paint(g, ch, rc, true, true, true, true, true, true, true, true);
	}

	/// <summary>
	/// Draws rubber band.
	/// </summary>
	/// <param name="g">Graphics objct for drawing.</param>
	/// <param name="ch">ChartHitTest object to determine what to draw.</param>
	/// <param name="rc">Chart area.</param>
	/// <param name="bShowLeft">Shows left-center selection.</param>
	/// <param name="bShowRight">Shows right-center selection.</param>
	/// <param name="bShowTop">Shows top-center selection.</param>
	/// <param name="bShowBottom">Shows bottom-center selection.</param>
	/// <param name="bShowTopLeft">Shows top-left selection.</param>
	/// <param name="bShowBottomLeft">Shows bottom-left selection.</param>
	/// <param name="bShowTopRight">Shows top-right selection.</param>
	/// <param name="bShowBottomRight">Shows bottom-right selection.</param>
	public override void Paint(Graphics g, ChartDragState ch, Rectangle rc, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight)
	{
		// Must come first, because the Collect and Draw helpers read the selection, ranges and
		// bounds through activeGrip rather than through parameters, and DrawBitmapCore reads
		// SelectionBounds from it. Painting a different drag state without this assignment would
		// draw the previous one.
		this.activeGrip = ch;

		// Reads four integers back from OpenGL into viewport and builds an orthographic projection
		// from them, so the overlay below is drawn in flat units. glOrtho takes left, right,
		// bottom and top in that order, so passing the fourth value as bottom and the second as
		// top makes y grow downward whenever the fourth value exceeds the second.
		int[] viewport = new int[4];
		OpenGlNative.glGetIntegerv(2978, viewport);
		// Both matrix modes are pushed and reset to identity. The matching pops at the end of this
		// method restore the chart's own matrices, so any path in between must leave both stacks
		// balanced; the axis branch does this with its own inner push and pop pair.
		OpenGlNative.glMatrixMode(5889);
		OpenGlNative.glPushMatrix();
		OpenGlNative.glLoadIdentity();
		OpenGlNative.glOrtho(viewport[0], viewport[2], viewport[3], viewport[1], 0.0, 1.0);
		OpenGlNative.glMatrixMode(5888);
		OpenGlNative.glPushMatrix();
		OpenGlNative.glLoadIdentity();

		// Three capabilities are switched off for the overlay and the same three numbers are
		// switched back on near the end. The blend function is also set and one more capability is
		// enabled for the bitmaps and lines drawn below. A return added before the re-enable would
		// leave the chart drawing with those capabilities off.
		OpenGlNative.glDisable(2896);
		OpenGlNative.glDisable(2929);
		OpenGlNative.glDisable(2884);
		OpenGlNative.glBlendFunc(770, 771);
		OpenGlNative.glEnable(3042);

		// Cleared on every paint. Only the Collect method chosen by DrawSeriesIndicator refills
		// one of them, so grips from an earlier selection are never redrawn, and for a selection
		// that is not a series both arrays stay null.
		gripPoints = null;
		gripRectangles = null;

		// Series grips need range data, a SeriesInfo selection, no mouse capture and no cached
		// image. While a drag is captured, the dashed rectangle further down is drawn instead. A
		// series whose Series collection is empty gets no grips.
		if (ch.Ranges != null && ch.Selection is SeriesInfo && ch.IsCaptured == false && ch.IsImageCached == false)
		{
			// Draw additional rubber band if data points are hit.
			if (((SeriesInfo)(ch.Selection)).Series.Count > 0)
				DrawSeriesIndicator(g);
		}

		// Box grips apply only to selections that are not a series and have no Ranges data, and
		// they need a non-empty DragBounds. A SeriesInfo never reaches this branch, even when its
		// Ranges is null.
		if (ch.DragBounds != RectangleF.Empty && ch.Ranges == null && !(ch.Selection is SeriesInfo))
		{
			// Axis grips are placed in plot space. Both matrices are pushed again and the plot
			// area's projection and elevation rotation are applied; the pops after
			// DrawSelectionGrips return to the flat overlay projection before the rest of Paint
			// runs.
			if (ch.Selection is AxisInfo)
			{
				PlotArea plotArea = ((AxisInfo)ch.Selection).PlotArea;

				// This second push happens inside the overlay push made above, so the plot-space
				// setup can be discarded without losing the flat projection that
				// DrawDashedRectangle and the final pops rely on.
				OpenGlNative.glMatrixMode(5889);
				OpenGlNative.glPushMatrix();
				OpenGlNative.glMatrixMode(5888);
				OpenGlNative.glPushMatrix();

				float elevation = plotArea.Elevation;

				Renderer3D.ApplyProjection(g, rc, plotArea, PointF.Empty);
				// The boolean argument is true only for orthogonal and perspective projections.
				// Elevation and rotation come straight from the plot area, so the grips turn
				// together with the plotted data.
				Renderer3D.ApplyElevationRotation(g, rc, plotArea.Size.Width, plotArea.Size.Height, plotArea.Depth, plotArea.Projection is OrthogonalProjection || plotArea.Projection is PerspectiveProjection, elevation, plotArea.Rotation);

				DrawSelectionGrips(g, rc, ch, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight);

				OpenGlNative.glMatrixMode(5889);
				OpenGlNative.glPopMatrix();
				OpenGlNative.glMatrixMode(5888);
				OpenGlNative.glPopMatrix();
			}
			else
				DrawSelectionGrips(g, rc, ch, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight);
		}

		// Draw line if line is hit.
		if (ch.IsCaptured)
			DrawDashedRectangle(g, ch.DragStartBounds);

		// Turns back on the three capabilities switched off at the start, before the matrix stacks
		// are popped.
		OpenGlNative.glEnable(2896);
		OpenGlNative.glEnable(2929);
		OpenGlNative.glEnable(2884);

		// Pops in the same two modes and the same order as the pushes at the top, returning the
		// chart to the matrices it had before Paint.
		OpenGlNative.glMatrixMode(5889);
		OpenGlNative.glPopMatrix();
		OpenGlNative.glMatrixMode(5888);
		OpenGlNative.glPopMatrix();
	}

	#region Draw Indicator of Series

	/// <summary>
	/// Works in two phases. First the type of Ranges picks one Collect method, which fills
	/// gripPoints or gripRectangles in screen units; then the loops below draw whichever array is
	/// set. The type checks run in order and the first match wins, so if a Ranges object matched
	/// two entries, the earlier one would decide. A Ranges of any other type leaves both arrays
	/// null and nothing is drawn.
	/// </summary>
	private void DrawSeriesIndicator(Graphics g)
	{
		if (this.activeGrip.Ranges is BarLayout)
			CollectBarPointGrips(g, this.activeGrip.Ranges as BarLayout);
		else if (this.activeGrip.Ranges is ElementCollection)
			CollectElementBoxGrips(g, this.activeGrip.Ranges as ElementCollection);
		else if (this.activeGrip.Ranges is AreaSeriesLayout)
			CollectAreaSeriesGrips(g, this.activeGrip.Ranges as AreaSeriesLayout);
		else if (this.activeGrip.Ranges is ElementGroup)
			CollectElementGroupGrips(g, this.activeGrip.Ranges as ElementGroup);
		else if (this.activeGrip.Ranges is LineLayout)
			CollectLineLayoutGrips(g, this.activeGrip.Ranges as LineLayout);
		else if (this.activeGrip.Ranges is ColumnSeriesModel)
			CollectColumnGrips(g, this.activeGrip.Ranges as ColumnSeriesModel);
		else if (this.activeGrip.Ranges is HighLowCloseGeometry)
			CollectHighLowCloseGrips(g, this.activeGrip.Ranges as HighLowCloseGeometry);
		else if (this.activeGrip.Ranges is CandleSeriesModel)
			CollectCandleSeriesGrips(g, this.activeGrip.Ranges as CandleSeriesModel);
		else if (this.activeGrip.Ranges is CandlestickGeometry)
			CollectCandlestickGrips(g, this.activeGrip.Ranges as CandlestickGeometry);
		else if (this.activeGrip.Ranges is XyBarSeriesModel)
			CollectXyBarGrips(g, this.activeGrip.Ranges as XyBarSeriesModel);
		else if (this.activeGrip.Ranges is XyStackSeriesModel)
			CollectXyStackGrips(g, this.activeGrip.Ranges as XyStackSeriesModel);
		else if (this.activeGrip.Ranges is SegmentCollection)
			CollectSegmentGrips(g, this.activeGrip.Ranges as SegmentCollection);
		else if (this.activeGrip.Ranges is ArrowCollection)
			CollectArrowGrips(g, this.activeGrip.Ranges as ArrowCollection);
		else if (this.activeGrip.Ranges is GroupCollection)
			CollectGroupGrips(g, this.activeGrip.Ranges as GroupCollection);
		else if (this.activeGrip.Ranges is ArrowListCollection)
			CollectArrowListGrips(g, this.activeGrip.Ranges as ArrowListCollection);
		else if (this.activeGrip.Ranges is TickCollection)
			CollectTickGrips(g, this.activeGrip.Ranges as TickCollection);
		else if (this.activeGrip.Ranges is ErrorBarCollection2)
			CollectErrorBarGrips(g, this.activeGrip.Ranges as ErrorBarCollection2);
		else if (this.activeGrip.Ranges is MarkerCollection2)
			CollectMarkerGrips(g, this.activeGrip.Ranges as MarkerCollection2);
		else if (this.activeGrip.Ranges is BandCollection)
			CollectBandGrips(g, this.activeGrip.Ranges as BandCollection);
		else if (this.activeGrip.Ranges is RangeCollection)
			CollectRangeGrips(g, this.activeGrip.Ranges as RangeCollection);
		else if (this.activeGrip.Ranges is QuadrilateralCollection)
			CollectQuadrilateralGrips(g, this.activeGrip.Ranges as QuadrilateralCollection);

		// * Draw grip cube

		// Gets dpi.
		float _dpi = g.DpiX / 96f;

		// Calculate cube size for ellipse and rectangle.
		float _cubeLength = _dpi * 6f;
		// At 144 dpi the scale is 1.5, which gives _cubeLength 9, _cubeLengthBigger 10.5,
		// _gripLengthBigger 6 and _gripLength 7.5. At 96 dpi the same four are 6, 7, 4 and 5.
		float _cubeLengthBigger = _dpi * 7f;

		float _gripLengthBigger = _dpi * 4f;
		float _gripLength = _dpi * 5f;

		// * Draw ellipse grip.
		if (gripPoints != null && gripPoints.Length > 0)
		{
			// Each point gets one grip: an ellipse when IsActive is false and a square when it is
			// true. x is reduced and y increased by half of _cubeLengthBigger plus half a unit, so
			// at 96 dpi a point at (100, 50) is drawn from (96, 54). The square takes its size
			// from the smaller _cubeLength but its offset from the larger length.
			for (int i = 0; i < gripPoints.Length; i++)
			{
				PointF p = gripPoints[i];

				if (IsActive == false)
					DrawSolidEllipseGrip(g, p.X - _cubeLengthBigger / 2.0f - 0.5f, p.Y + _cubeLengthBigger / 2.0f + 0.5f, _cubeLengthBigger, _cubeLengthBigger, true);
				else
					DrawSquareGrip(g, p.X - _cubeLengthBigger / 2.0f - 0.5f, p.Y + _cubeLengthBigger / 2.0f + 0.5f, _cubeLength, _cubeLength);
			}
		}

		// * Draw rectangle grip.
		if (gripRectangles != null && gripRectangles.Length > 0)
		{
			// Each rectangle gets the same shadow outline followed by four corner grips: ellipses
			// of size _gripLength when IsActive is false, squares of size _gripLengthBigger
			// otherwise.
			for (int i = 0; i < gripRectangles.Length; i++)
			{
				RectangleF r = gripRectangles[i];

				if (IsActive == false)
				{
					// The outline is drawn first so the corner grips drawn next cover its corners.
					// At 96 dpi an ellipse grip for a rectangle with left 40 and top 20 is placed
					// from x 35 and y 23, because _gripLength is 5 and y adds 2.5 plus 0.5.
					ChartRenderer2.DrawRectangleOutline(r.Left, r.Right, r.Top, r.Bottom, new SolidLine(ChartGripBase.ShadowColor));

					// Left-Top
					DrawEllipseGrip(g, r.Left - _gripLength, r.Top + _gripLength / 2.0f + 0.5f, _gripLength, _gripLength);
					// Left-Bottom
					DrawEllipseGrip(g, r.Left - _gripLength, r.Bottom + _gripLength / 2.0f + 0.5f, _gripLength, _gripLength);
					// Right-Top
					DrawEllipseGrip(g, r.Right - _gripLength, r.Top + _gripLength / 2.0f + 0.5f, _gripLength, _gripLength);
					// Right-Bottom
					DrawEllipseGrip(g, r.Right - _gripLength, r.Bottom + _gripLength / 2.0f + 0.5f, _gripLength, _gripLength);
				}
				else
				{
					// Square corners at 96 dpi use length 4. For the same rectangle with left 40
					// and top 20, the top-left grip is placed from x 36 and y 22, without the
					// extra half unit used for the ellipses.
					ChartRenderer2.DrawRectangleOutline(r.Left, r.Right, r.Top, r.Bottom, new SolidLine(ChartGripBase.ShadowColor));

					// Left-Top
					DrawSquareGrip(g, r.Left - _gripLengthBigger, r.Top + _gripLengthBigger / 2.0f, _gripLengthBigger, _gripLengthBigger);
					// Left-Bottom
					DrawSquareGrip(g, r.Left - _gripLengthBigger, r.Bottom + _gripLengthBigger / 2.0f, _gripLengthBigger, _gripLengthBigger);
					// Right-Top
					DrawSquareGrip(g, r.Right - _gripLengthBigger, r.Top + _gripLengthBigger / 2.0f, _gripLengthBigger, _gripLengthBigger);
					// Right-Bottom
					DrawSquareGrip(g, r.Right - _gripLengthBigger, r.Bottom + _gripLengthBigger / 2.0f, _gripLengthBigger, _gripLengthBigger);
				}

			}
		}
	}

	// Collects grip points of bar points.
	private void CollectBarPointGrips(Graphics g, BarLayout di)
	{
		// Builds four corner points per bar, either for every bar of the series or only for the
		// selected one, and stores them in gripPoints. The depth face comes from
		// bPlayerRotatedUpsideDown: a Rotation above 90 or below -90 selects Z1, otherwise Z2 is
		// used, and a reversed Z axis inverts the choice. With Rotation 120 and ZAxis.Reverse
		// true, the flag ends up false and Z2 is used.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		ArrayList pts = new ArrayList();

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;
		// Vertical sets the coordinate order handed to the projection: vertical plots pass X then
		// Y, and other plots swap them so the same BarPoint fields land on the other screen axis.
		// The casts require the plot area to be a YPlotArea; any other type throws
		// InvalidCastException.
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			// FindPlotAreaState supplies the arrays passed to GluInterop.GluProjectSafe. When it
			// returns null no points are added, but gripPoints is still set, to an empty array.
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				// PointIndex -1 stands for the whole series. Every non-null bar adds four points
				// in the order start-high, start-low, end-high, end-low, so n bars give 4n points.
				if (s.PointIndex == -1) // Not selected individual data point but series itself.
				{
					for (int i = 0; i < di.Points.Length; i++)
					{
						BarPoint p = di.Points[i];
						if (p != null)
						{

							double x = 0d, y = 0d, z = 0d;

							// One depth w serves all four corners, so the grips of a bar lie on a
							// single face of it.
							float w = bPlayerRotatedUpsideDown ? p.Z1 : p.Z2;

							if (bVertical)
							{
								// Start-High
								GluInterop.GluProjectSafe(p.X1, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								// Each projected point keeps x and replaces y with Indices[3]
								// minus y. The drawing loops in DrawSeriesIndicator read these
								// adjusted values, not the raw y.
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Low
								GluInterop.GluProjectSafe(p.X1, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-High
								GluInterop.GluProjectSafe(p.X2, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Low
								GluInterop.GluProjectSafe(p.X2, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// Start-High
								GluInterop.GluProjectSafe(p.Y1, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Low
								GluInterop.GluProjectSafe(p.Y2, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-High
								GluInterop.GluProjectSafe(p.Y1, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
								
								// End-Low
								GluInterop.GluProjectSafe(p.Y2, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else  // A data point is selected instead of series.
				{
					// PointIndex is compared with the array length only as an upper bound. The bar
					// is then found by its own PointIndex field rather than by its slot, so it is
					// found even when slots and point indices differ. If no bar carries that
					// index, no points are added.
					if (s.PointIndex < di.Points.Length)
					{
						BarPoint p = null;
						foreach (BarPoint d in di.Points)
						{
							if (d != null && d.PointIndex == s.PointIndex)
							{
								p = d;
								break;
							}
						}

						if (p != null)
						{
							double x = 0d, y = 0d, z = 0d;

							float w = bPlayerRotatedUpsideDown ? p.Z1 : p.Z2;

							if (bVertical)
							{
								// Start-High
								GluInterop.GluProjectSafe(p.X1, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Low
								GluInterop.GluProjectSafe(p.X1, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-High
								GluInterop.GluProjectSafe(p.X2, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Low
								GluInterop.GluProjectSafe(p.X2, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// Start-High
								GluInterop.GluProjectSafe(p.Y1, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Low
								GluInterop.GluProjectSafe(p.Y2, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-High
								GluInterop.GluProjectSafe(p.Y1, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Low
								GluInterop.GluProjectSafe(p.Y2, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			// Converted to a typed array once every point is known. No bars, or no matching bar,
			// leaves an empty array, which the drawing loop skips.
			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of element boxes.
	private void CollectElementBoxGrips(Graphics g, ElementCollection elements)
	{
		// Follows the same scheme as the bar version, but for ElementBox entries. Four points per
		// box combine Left and Bottom on one axis with Top and CenterX on the other, and the depth
		// is Right or CenterY depending on the upside-down flag. The field names are used as they
		// stand.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bVertical = ((YPlotArea)s.PlotArea).Vertical;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		ArrayList pts = new ArrayList();

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				// Whole series: each non-null box adds four points. For vertical plots the order
				// is Left/Top, Left/CenterX, Bottom/Top, Bottom/CenterX.
				if (s.PointIndex == -1) // Not selected individual data point but series itself.
				{
					for (int i = 0; i < elements.Elements.Length; i++)
					{
						ElementBox c = elements.Elements[i];
						if (c != null)
						{
							float w = (bPlayerRotatedUpsideDown) ? ((c.Right)) : ((c.CenterY));

							double x = 0d, y = 0d, z = 0d;
							// The vertical branch passes Left or Bottom first. The other branch
							// swaps each pair so Top or CenterX comes first, keeping the same four
							// combinations.
							if (bVertical == true)
							{
								// Start-Open
								GluInterop.GluProjectSafe(c.Left, c.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Close
								GluInterop.GluProjectSafe(c.Left, c.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Open
								GluInterop.GluProjectSafe(c.Bottom, c.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Close
								GluInterop.GluProjectSafe(c.Bottom, c.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// Open-Start
								GluInterop.GluProjectSafe(c.Top, c.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-Start
								GluInterop.GluProjectSafe(c.CenterX, c.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Open-End
								GluInterop.GluProjectSafe(c.Top, c.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(c.CenterX, c.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else  // A data point is selected instead of series.
				{
					// Unlike the bar version, the selected box is read by position: after the
					// upper-bound check, PointIndex is used directly as the array index, so the
					// array slot must match the point index.
					if (s.PointIndex < elements.Elements.Length)
					{
						ElementBox c = elements.Elements[s.PointIndex];
						if (c != null)
						{
							float w = (bPlayerRotatedUpsideDown) ? ((c.Right)) : ((c.CenterY));

							double x = 0d, y = 0d, z = 0d;
							if (bVertical == true)
							{
								// Start-Open
								GluInterop.GluProjectSafe(c.Left, c.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-Close
								GluInterop.GluProjectSafe(c.Left, c.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Open
								GluInterop.GluProjectSafe(c.Bottom, c.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Close
								GluInterop.GluProjectSafe(c.Bottom, c.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// Open-Start
								GluInterop.GluProjectSafe(c.Top, c.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-Start
								GluInterop.GluProjectSafe(c.CenterX, c.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Open-End
								GluInterop.GluProjectSafe(c.Top, c.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(c.CenterX, c.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			// Stored even when empty; DrawSeriesIndicator then draws nothing for this series.
			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of area series segments.
	private void CollectAreaSeriesGrips(Graphics g, AreaSeriesLayout layout)
	{
		// For each non-null segment group, two grips go at the start of its first segment, one at
		// the base value and one at the data value. Two more go at the end of its last segment,
		// but only where a run of groups stops. PointIndex is never tested, so an area series
		// always shows the grips of the whole series.
		ArrayList pts = new ArrayList();

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			for (int i = 0; i < layout.Segments.Length; i++)
			{
				AreaSegmentGroup j = layout.Segments[i];
				if (j != null)
				{
					// Takes the first and last segment of the group. Both reads require the
					// group's Segments array to hold at least one element.
					AreaSegment2 first = j.Segments[0];
					AreaSegment2 last = j.Segments[j.Segments.Length - 1];

					if (first != null && last != null)
					{
						// Line 1, Line 2, Last
						float w = (bPlayerRotatedUpsideDown) ? ((first.Z1)) : ((last.Z2));
						// The depth is the first segment's Z1 when upside down and the last
						// segment's Z2 otherwise, so a single depth serves both ends of the group.
						double x = 0d, y = 0d, z = 0d;

						if (bVertical == true)
						{
							// LINE 1
							// Start-Initial Point
							GluInterop.GluProjectSafe(first.X1, first.BaseY1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							// Start-Final Point
							GluInterop.GluProjectSafe(first.X1, first.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

							// End grips are added only when this group is the final entry or the
							// next entry is null, which is where a run of groups stops. With
							// Segments [g0, g1, null, g3], g0 gives two points, g1 four and g3
							// four: ten in all.
							if (i == layout.Segments.Length - 1 || ( i<layout.Segments.Length-1 && layout.Segments[i + 1] == null ))
							{
								// LINE 2
								// End-Final Point
								GluInterop.GluProjectSafe(last.X2, last.BaseY2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
								// End-Initial Point
								GluInterop.GluProjectSafe(last.X2, last.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

							}
						}
						else
						{
							// LINE 1
							// Initial Point-Start
							GluInterop.GluProjectSafe(first.BaseY1, first.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							// Final Point-Start
							GluInterop.GluProjectSafe(first.Y1, first.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

							// Uses the same end-of-run test as the vertical branch, but here the
							// value coordinates come first in each projection call.
							if (i == layout.Segments.Length - 1 || ( i<layout.Segments.Length-1 && layout.Segments[i + 1] == null ))
							{
								// LINE 2
								// Final Point-End
								GluInterop.GluProjectSafe(last.BaseY2, last.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
								// Initial Point-End
								GluInterop.GluProjectSafe(last.Y2, last.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			// Assigned inside the check on cm, so without plot area state gripPoints stays null
			// and nothing is drawn.
			PointF[] tt = (PointF[])(pts.ToArray(typeof(PointF)));

			this.gripPoints = tt;
		}
	}

	// Collects grip points of polar area or line series.
	private void CollectErrorBarGrips(Graphics g, ErrorBarCollection2 items)
	{
		// Adds one grip per non-null entry at (X1, Y1). For the final entry of an open contour it
		// adds two more, at (X3, Y3) and at (X2, Y2). With five entries and CloseContour false
		// that makes seven points; with CloseContour true it makes five.
		ArrayList pts = new ArrayList();

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);

		if (cm != null)
		{
			for (int i = 0; i < items.ErrorBars.Length; i++)
			{
				ErrorBar q = items.ErrorBars[i];

				if (q != null)
				{
					// Only the rotation test picks the depth here; ZAxis.Reverse is not consulted
					// for this kind.
					float w = (bPlayerRotatedUpsideDown) ? ((q.Z1)) : ((q.Z2));

					double x = 0d, y = 0d, z = 0d;

					// Item
					// Start-Initial Point
					GluInterop.GluProjectSafe(q.X1, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
					pts.Add(new PointF((float)x, cm.Indices[3] - (float)y)); 

					// The cast to PolarAreaSeries makes this branch require that series type. The
					// index comparison is evaluated first, so the cast runs only for the last
					// entry.
					if ( i==items.ErrorBars.Length -1 && ((PolarAreaSeries)(s.Series)).CloseContour==false )
					{
						// Center
						// Initial Point
						GluInterop.GluProjectSafe(q.X3, q.Y3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF( (float)x, cm.Indices[3] - (float)y ) );

						// Start-Final Point
						GluInterop.GluProjectSafe(q.X2, q.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
					}
				}
			}

			PointF[] tt = (PointF[])(pts.ToArray(typeof(PointF)));

			this.gripPoints = tt;
		}
	}

	// Collects grip points of radar area or line series.
	private void CollectRangeGrips(Graphics g, RangeCollection items)
	{
		// Same layout as the error-bar version, but for Range entries, with the open-contour test
		// read from a RadarAreaSeries.
		ArrayList pts = new ArrayList();

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);

		if (cm != null)
		{
			for (int i = 0; i < items.Ranges.Length; i++)
			{
				Range q = items.Ranges[i];

				if (q != null)
				{
					float w = (bPlayerRotatedUpsideDown) ? ((q.Z1)) : ((q.Z2));

					double x = 0d, y = 0d, z = 0d;

					// Item
					// Start-Initial Point
					GluInterop.GluProjectSafe(q.X1, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
					pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

					// The index test comes first, so the RadarAreaSeries cast is evaluated only
					// for the final range.
					if (i == items.Ranges.Length - 1 && ((RadarAreaSeries)(s.Series)).CloseContour == false)
					{
						// Center
						// Initial Point
						GluInterop.GluProjectSafe(q.X3, q.Y3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

						// Start-Final Point
						GluInterop.GluProjectSafe(q.X2, q.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
					}
				}
			}

			PointF[] tt = (PointF[])(pts.ToArray(typeof(PointF)));

			this.gripPoints = tt;
		}
	}

	// Collects grip points of an element group.
	private void CollectElementGroupGrips(Graphics g, ElementGroup items)
	{
		// For AreaSegment3 entries, each non-null entry adds two grips at X1, one at YLow1 and one
		// at YHigh1. Two more go at X2, at YLow2 and YHigh2, where a run ends, using the same
		// last-or-next-null rule as the area series.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		ArrayList pts = new ArrayList();

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);

		if (cm != null)
		{
			for (int i = 0; i < items.Elements.Length; i++)
			{
				AreaSegment3 q = items.Elements[i];

				if (q != null)
				{
					// The depth is Z1 when upside down and Z2 otherwise. The flag follows the same
					// rotation and reversed-axis rule as the other Y plot kinds.
					float w = (bPlayerRotatedUpsideDown) ? ((q.Z1)) : ((q.Z2));

					double x = 0d, y = 0d, z = 0d;
					if (bVertical == true)
					{
						// Start-Initial Point
						GluInterop.GluProjectSafe(q.X1, q.YLow1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

						// Start-Final Point
						GluInterop.GluProjectSafe(q.X1, q.YHigh1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

						// Run-end test: with entries [e0, e1, null, e3], e0 adds two points, e1
						// four because its neighbour is null, and e3 four because it is last.
						if (i == items.Elements.Length - 1 ||
							(i < items.Elements.Length - 1 && items.Elements[i + 1] == null))
						{
							// End-Initial Point
							GluInterop.GluProjectSafe(q.X2, q.YLow2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

							// End-Final Point
							GluInterop.GluProjectSafe(q.X2, q.YHigh2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
						}
					}
					else
					{
						// Start-Initial Point
						GluInterop.GluProjectSafe(q.YLow1, q.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

						// Start-Final Point
						GluInterop.GluProjectSafe(q.YHigh1, q.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
						pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

						if (i == items.Elements.Length - 1 ||
							(i < items.Elements.Length - 1 && items.Elements[i + 1] == null))
						{
							// End-Initial Point
							GluInterop.GluProjectSafe(q.YLow2, q.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

							// End-Final Point
							GluInterop.GluProjectSafe(q.YHigh2, q.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
							pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
						}
					}
				}
			}

			PointF[] tt = (PointF[])(pts.ToArray(typeof(PointF)));

			this.gripPoints = tt;
		}
	}

	// Collects grip rectangles of a column series.
	private void CollectColumnGrips( Graphics g, ColumnSeriesModel items )
	{
		// Columns become rectangles rather than points. The Markers array goes to
		// CollectArrowRectangles with bSwap set for non-vertical plots, so in those plots the
		// corners are projected value first.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (py != null)
			{
				// Reached only when plot area state exists; otherwise gripRectangles stays null
				// from Paint and nothing is drawn.
				CollectArrowRectangles( py, items.Markers, !bVertical, bPlayerRotatedUpsideDown);
			}
		}
	}

	// Collects grip rectangles of an XY bar series.
	private void CollectXyBarGrips(Graphics g, XyBarSeriesModel items)
	{
		// XY bars also become rectangles. The plot area is cast to XYPlotArea for the reversed-Z
		// test, and the coordinates are never swapped.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (py != null)
			{
				CollectArrowRectangles(py, items.Markers, false, bPlayerRotatedUpsideDown);
			}
		}
	}

	// Collects grip rectangles of arrows.
	private void CollectArrowGrips(Graphics g, ArrowCollection items)
	{
		// Passes the Arrows array without swapping. The depth choice uses only the rotation test,
		// with no reversed-axis adjustment.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		if (s != null)
		{
			PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (py != null)
			{
				CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
			}
		}
	}

	// Collects grip rectangles of markers.
	private void CollectMarkerGrips(Graphics g, MarkerCollection2 items)
	{
		// Delegates in the same way as for arrows, using the marker collection's Arrows array and
		// the rotation-only depth test.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		if (s != null)
		{
			PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (py != null)
			{
				CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
			}
		}
	}

	// Collects grip rectangles of an arrow list.
	private void CollectArrowListGrips(Graphics g, ArrowListCollection items)
	{
		// Same delegation for an arrow list: no swap, and depth picked by rotation alone.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		if (s != null)
		{
			PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (py != null)
			{
				CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
			}
		}
	}

	// Collects grip rectangles of a line layout.
	private void CollectLineLayoutGrips(Graphics g, LineLayout items)
	{
		// Line layouts become rectangles around their Markers. Coordinates are swapped for
		// non-vertical plots, and the reversed Z axis of the YPlotArea flips the depth choice.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (py != null)
		{
			CollectArrowRectangles(py, items.Markers, !bVertical, bPlayerRotatedUpsideDown);
		}
	}

	// Collects grip rectangles of an XY stacked series.
	private void CollectXyStackGrips(Graphics g, XyStackSeriesModel ka)
	{
		// XY stacked series use their Markers with no swap, and the reversed-axis test is read
		// from the XYPlotArea.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (py != null)
		{
			CollectArrowRectangles(py, ka.Markers, false, bPlayerRotatedUpsideDown);
		}
	}

	// Collects grip rectangles of a group collection.
	private void CollectGroupGrips(Graphics g, GroupCollection items)
	{
		// Group collections go to the rectangle collector with their Arrows array, no swap and the
		// rotation-only depth test.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (py != null)
		{
			CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
		}
	}

	// Collects grip rectangles of bands.
	private void CollectBandGrips(Graphics g, BandCollection items)
	{
		// Bands go to the rectangle collector in the same way, using their Arrows array.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (py != null)
		{
			CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
		}
	}

	// Collects grip rectangles of ticks.
	private void CollectTickGrips(Graphics g, TickCollection items)
	{
		// Ticks go to the rectangle collector in the same way, using their Arrows array.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics py = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (py != null)
		{
			CollectArrowRectangles(py, items.Arrows, false, bPlayerRotatedUpsideDown);
		}
	}

	// Collects the screen rectangles of arrow shaped elements.
	private void CollectArrowRectangles(PlotAreaMetrics py, Arrow2[] items, bool bSwap, bool bPlayerRotatedUpsideDown)
	{
		// Turns each element into the screen rectangle that bounds its four projected corners and
		// stores the list in gripRectangles. In series mode every qualifying element adds one
		// rectangle; otherwise only the element whose PointIndex matches the selection does.
		ArrayList rects = new ArrayList();

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		if (py != null)
		{
			if (s.PointIndex == -1)
			{
				for (int i = 0; i < items.Length; i++)
				{
					Arrow2 p = items[i];

					// Elements with X1 equal to X2 or Y1 equal to Y2 have no extent on one axis
					// and are skipped, so they get no grip rectangle.
					if (p!=null && p.X1!=p.X2 && p.Y1!=p.Y2)
					{
						float w = (bPlayerRotatedUpsideDown) ? ((p.Z1)) : ((p.Z2));

						double x = 0d, y = 0d, z = 0d;

						// With bSwap false the corners are projected as (X, Y); with true as (Y,
						// X), which puts the value on the other axis for horizontal layouts.
						if (bSwap == false)
						{
							// Start-Top
							GluInterop.GluProjectSafe(p.X1, p.Y1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p1 = new PointF((float)x, py.Indices[3] - (float)y);

							// Start-Bottom
							GluInterop.GluProjectSafe(p.X1, p.Y2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p2 = new PointF((float)x, py.Indices[3] - (float)y);

							// End-Top
							GluInterop.GluProjectSafe(p.X2, p.Y1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p3 = new PointF((float)x, py.Indices[3] - (float)y);

							// End-Bottom
							GluInterop.GluProjectSafe(p.X2, p.Y2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p4 = new PointF((float)x, py.Indices[3] - (float)y);

							// The box is the minimum and maximum over all four projected points,
							// because after rotation or perspective the corners need not line up
							// with the axes. Corners (10, 40), (10, 20), (30, 42) and (32, 18)
							// give x 10, y 18, width 22 and height 24.
							float x1 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y1 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float tw = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x1;
							float th = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y1;

							rects.Add(new RectangleF(x1, y1, tw, th));
						}
						else
						{
							// Top-Start
							GluInterop.GluProjectSafe(p.Y1, p.X1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p1 = new PointF((float)x, py.Indices[3] - (float)y);

							// Bottom-Start
							GluInterop.GluProjectSafe(p.Y2, p.X1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p2 = new PointF((float)x, py.Indices[3] - (float)y);

							// Top-End
							GluInterop.GluProjectSafe(p.Y1, p.X2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p3 = new PointF((float)x, py.Indices[3] - (float)y);

							// Bottom-End
							GluInterop.GluProjectSafe(p.Y2, p.X2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p4 = new PointF((float)x, py.Indices[3] - (float)y);
							
							float x1 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y1 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float tw = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x1;
							float th = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y1;

							rects.Add(new RectangleF(x1, y1, tw, th));							
						}
					}
				}
			}
			else
			{
				// Checks the bound on PointIndex, then searches linearly for an element with that
				// PointIndex. The first match wins, and a match that is flat on either axis adds
				// nothing.
				if (s.PointIndex < items.Length)
				{
					Arrow2 p = null;
					foreach (Arrow2 d in items)
					{
						if (d != null && d.PointIndex == s.PointIndex)
						{
							p = d;
							break;
						}
					}

					if (p != null && p.X1 != p.X2 && p.Y1 != p.Y2)
					{
						float w = (bPlayerRotatedUpsideDown) ? ((p.Z1)) : ((p.Z2));

						double x = 0d, y = 0d, z = 0d;
						if (bSwap == false)
						{
							// Start-Top
							GluInterop.GluProjectSafe(p.X1, p.Y1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p1 = new PointF((float)x, py.Indices[3] - (float)y);

							// Start-Bottom
							GluInterop.GluProjectSafe(p.X1, p.Y2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p2 = new PointF((float)x, py.Indices[3] - (float)y);

							// End-Top
							GluInterop.GluProjectSafe(p.X2, p.Y1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p3 = new PointF((float)x, py.Indices[3] - (float)y);

							// End-Bottom
							GluInterop.GluProjectSafe(p.X2, p.Y2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p4 = new PointF((float)x, py.Indices[3] - (float)y);

							float x1 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y1 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float tw = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x1;
							float th = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y1;

							rects.Add(new RectangleF(x1, y1, tw, th));
						}
						else
						{
							// Top-Start
							GluInterop.GluProjectSafe(p.Y1, p.X1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p1 = new PointF((float)x, py.Indices[3] - (float)y);

							// Bottom-Start
							GluInterop.GluProjectSafe(p.Y2, p.X1, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p2 = new PointF((float)x, py.Indices[3] - (float)y);

							// Top-End
							GluInterop.GluProjectSafe(p.Y1, p.X2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p3 = new PointF((float)x, py.Indices[3] - (float)y);

							// Bottom-End
							GluInterop.GluProjectSafe(p.Y2, p.X2, w, py.YValues, py.XValues, py.Indices, ref x, ref y, ref z);
							PointF p4 = new PointF((float)x, py.Indices[3] - (float)y);

							float x1 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y1 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float tw = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x1;
							float th = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y1;

							rects.Add(new RectangleF(x1, y1, tw, th));	
						}
					}
				}
			}
		}

		// Assigned outside every check, so gripRectangles is always an array here: empty when
		// nothing qualified or the plot area state was missing. DrawSeriesIndicator skips an empty
		// array.
		this.gripRectangles = (RectangleF[])(rects.ToArray(typeof(RectangleF)));
	}


	// Collects grip points of a high-low-close geometry.
	private void CollectHighLowCloseGrips(Graphics g, HighLowCloseGeometry items)
	{
		// Three grips per entry: both ends of the high-low line and the end of the close tick.
		// Each point keeps its own Z instead of a shared face depth, so no rotation test is made.
		// The loop runs over HighLowLines and reads CloseTicks at the same i, so CloseTicks must
		// be at least as long.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		ArrayList pts = new ArrayList();

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.HighLowLines.Length; i++)
					{
						BoxPoint hi = items.HighLowLines[i];
						BoxPoint lo = items.CloseTicks[i];

						if (hi != null && lo != null)
						{
							double x = 0d, y = 0d, z = 0d;

							// Vertical plots project (X, Y, Z) as stored; the other branch swaps X
							// and Y and keeps each point's Z.
							if (bVertical) // Vertical
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else // Horizontal.
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else
				{
					// Both arrays are bounds-checked before the selected index is read directly by
					// position.
					if (s.PointIndex < items.HighLowLines.Length && s.PointIndex<items.CloseTicks.Length)
					{
						BoxPoint hi = items.HighLowLines[s.PointIndex];
						BoxPoint lo = items.CloseTicks[s.PointIndex];

						if (hi != null && lo != null)
						{
							double x = 0d, y = 0d, z = 0d;
							if (bVertical) // Vertical
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else // Horizontal.
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of a candle series model.
	private void CollectCandleSeriesGrips(Graphics g, CandleSeriesModel items)
	{
		// Four grips per entry: both ends of the open tick, the end of the close tick and the
		// start of the high-low line, each at its own Z. The loop is bounded by OpenTicks and
		// reads HighLowLines and CloseTicks at the same index, so those two must be at least as
		// long. The single-point branch checks all three lengths.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		ArrayList pts = new ArrayList();

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					// An entry adds grips only when all three parts are present; a null in any one
					// of them skips the whole entry.
					for (int i = 0; i < items.OpenTicks.Length; i++)
					{
						BoxPoint hi = items.HighLowLines[i];
						BoxPoint lo = items.OpenTicks[i];
						BoxPoint close = items.CloseTicks[i];

						if (hi != null && lo != null && close!=null)
						{
							double x = 0d, y = 0d, z = 0d;

							if (bVertical) // Vertical
							{
								// Low-Start
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(close.X2, close.Y2, close.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else // Horizontal.
							{
								// Low-Start
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(close.Y2, close.X2, close.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else
				{
					int index = s.PointIndex;
					// All three lengths are checked before the selected index is used as a direct
					// array position.
					if (index < items.OpenTicks.Length && index < items.HighLowLines.Length && index < items.CloseTicks.Length)
					{
						BoxPoint hi = items.HighLowLines[index];
						BoxPoint lo = items.OpenTicks[index];
						BoxPoint close = items.CloseTicks[index];

						if (hi != null && lo != null && close != null)
						{
							double x = 0d, y = 0d, z = 0d;
							if (bVertical) // Vertical
							{
								// Low-Start
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(close.X2, close.Y2, close.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else // Horizontal.
							{
								// Low-Start
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Close-End
								GluInterop.GluProjectSafe(close.Y2, close.X2, close.Z2, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of a candlestick geometry.
	private void CollectCandlestickGrips(Graphics g, CandlestickGeometry geometry)
	{
		// Six grips per entry: two on the wick and the four body corners, where X1 and X2 cross
		// with Y2 and then Y1 of a CandleBodySegment. The body's Z1 or Z2, picked by the
		// upside-down flag, is the depth for all six, so the wick grips share the body's face.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		ArrayList pts = new ArrayList();

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;
		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					// The loop is bounded by Wicks, and Bodies is read at the same index, so
					// Bodies must be at least as long.
					for (int i = 0; i < geometry.Wicks.Length; i++)
					{
						BoxPoint hi = geometry.Wicks[i];
						CandleBodySegment lo = geometry.Bodies[i];

						if (hi != null && lo != null)
						{
							double x = 0d, y = 0d, z = 0d;

							// The depth is taken from the body, not the wick, and applied to the
							// wick points as well.
							float w = (bPlayerRotatedUpsideDown) ? ((lo.Z1)) : ((lo.Z2));

							if (bVertical == true)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Open
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Close
								GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else
				{
					if (s.PointIndex < geometry.Wicks.Length && s.PointIndex < geometry.Bodies.Length)
					{
						BoxPoint hi = geometry.Wicks[s.PointIndex];
						CandleBodySegment lo = geometry.Bodies[s.PointIndex];

						if (hi != null && lo != null)
						{
							double x = 0d, y = 0d, z = 0d;

							float w = (bPlayerRotatedUpsideDown) ? ((lo.Z1)) : ((lo.Z2));

							if (bVertical == true)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Open
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Close
								GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Low-End-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of quadrilaterals.
	private void CollectQuadrilateralGrips(Graphics g, QuadrilateralCollection items)
	{
		// Adds no points itself. Each quadrilateral, null ones included, goes to
		// AngleGuidePainter.DrawAngleGuides together with the plot area state, the upside-down
		// flag and the shared pts list, and whatever pts holds afterwards becomes gripPoints.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		ArrayList pts = new ArrayList();

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Quadrilaterals.Length; i++)
					{
						Quadrilateral j = items.Quadrilaterals[i];

						// One shared pts list receives the output for every quadrilateral, in
						// array order.
						AngleGuidePainter.DrawAngleGuides( g, cm, j, bPlayerRotatedUpsideDown, pts);
					}
				}
				else
				{
					if (s.PointIndex < items.Quadrilaterals.Length)
					{
						Quadrilateral j = items.Quadrilaterals[s.PointIndex];
						AngleGuidePainter.DrawAngleGuides(g, cm, j, bPlayerRotatedUpsideDown, pts);
					}
				}
			}

			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Collects grip points of segments.
	private void CollectSegmentGrips(Graphics g, SegmentCollection items)
	{
		// Four grips per segment, at the pairs (X1, Y1), (X1, X3), (Y2, Y1) and (Y2, X3). The
		// depth is X2 when upside down and Y3 otherwise; the field names are used as they stand.
		// The plot area is cast to XYPlotArea for the reversed-Z test.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		ArrayList pts = new ArrayList();

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Segments.Length; i++)
					{
						Segment q = items.Segments[i];

						// The four values checked with ChartHelpers.IsFiniteValue are exactly
						// those placed in the projections. A segment failing any of them adds no
						// grips.
						if (q != null && ChartHelpers.IsFiniteValue(q.X1) && ChartHelpers.IsFiniteValue(q.Y2) && ChartHelpers.IsFiniteValue(q.Y1) && ChartHelpers.IsFiniteValue(q.X3) )
						{
							// The chosen depth is checked separately, so a non-finite X2 only
							// matters when upside down and a non-finite Y3 only otherwise.
							float w = (bPlayerRotatedUpsideDown) ? (q.X2) : (q.Y3);

							if (ChartHelpers.IsFiniteValue(w))
							{
								double x = 0d, y = 0d, z = 0d;

								// Start-Start
								GluInterop.GluProjectSafe(q.X1, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-End
								GluInterop.GluProjectSafe(q.X1, q.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Start
								GluInterop.GluProjectSafe(q.Y2, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-End
								GluInterop.GluProjectSafe(q.Y2, q.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
				else
				{
					if (s.PointIndex < items.Segments.Length)
					{
						Segment q = items.Segments[s.PointIndex];

						if (q != null && ChartHelpers.IsFiniteValue(q.X1) && ChartHelpers.IsFiniteValue(q.Y2) && ChartHelpers.IsFiniteValue(q.Y1) && ChartHelpers.IsFiniteValue(q.X3))
						{
							float w = (bPlayerRotatedUpsideDown) ? (q.X2) : (q.Y3);

							if (ChartHelpers.IsFiniteValue(w))
							{
								double x = 0d, y = 0d, z = 0d;

								// Start-Start
								GluInterop.GluProjectSafe(q.X1, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// Start-End
								GluInterop.GluProjectSafe(q.X1, q.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-Start
								GluInterop.GluProjectSafe(q.Y2, q.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));

								// End-End
								GluInterop.GluProjectSafe(q.Y2, q.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x, ref y, ref z);
								pts.Add(new PointF((float)x, cm.Indices[3] - (float)y));
							}
						}
					}
				}
			}

			this.gripPoints = (PointF[])(pts.ToArray(typeof(PointF)));
		}
	}

	// Draws a dashed rectangle.
	private void DrawDashedRectangle(Graphics g, RectangleF rec)
	{
		// Draws the rectangle as dashes 3 units long with 1-unit gaps. It walks the top edge left
		// to right, the right edge top to bottom, the bottom edge left to right and the left edge
		// top to bottom. The capability enabled in Paint is switched off for the lines and back on
		// at the end, and each dash sends its two vertices inside one glBegin and glEnd block.
		OpenGlNative.glDisable(3042);
		OpenGlNative.glBegin(1);

		// count is shared by all four edges, so the dash pattern carries on around the corners.
		// For a width of 10 the top edge draws 0 to 3, a gap, 4 to 7, a gap, then 8 to 10 after
		// clamping, leaving count at 5, so the right edge starts with a gap.
		int count = 0;
		float e = 0;
		float d = 0;

		d = rec.Right - rec.Left;
		while (e < d)
		{
			if (count % 2 == 0)
			{
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left + e, rec.Top, 0);
				e += 3;
				// Clamping keeps the last dash from running past the corner; the loop then stops
				// because e equals d.
				if (e > d) e = d;
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left + e, rec.Top, 0);
			}
			else
				e += 1;

			count++;
		}

		// A zero or negative height skips this edge's loop entirely, and the same holds for each
		// edge's own length.
		d = rec.Bottom - rec.Top;
		e = 0;
		while (e < d)
		{
			if (count % 2 == 0)
			{
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Right, rec.Top + e, 0);
				e += 3;
				if (e > d) e = d;
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Right, rec.Top + e, 0);
			}
			else
				e += 1;

			count++;
		}

		d = rec.Right - rec.Left;
		e = 0;
		while (e < d)
		{
			if (count % 2 == 0)
			{
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left + e, rec.Bottom, 0);
				e += 3;
				if (e > d) e = d;
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left + e, rec.Bottom, 0);
			}
			else
				e += 1;

			count++;
		}

		d = rec.Bottom - rec.Top;
		e = 0;
		while (e < d)
		{
			if (count % 2 == 0)
			{
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left, rec.Top + e, 0);
				e += 3;
				if (e > d) e = d;
				OpenGlNative.glColor4f(0.64705884f, 0.64705884f, 0.64705884f, 1.0f);
				OpenGlNative.glVertex3f(rec.Left, rec.Top + e, 0);
			}
			else
				e += 1;

			count++;
		}

		OpenGlNative.glEnd();

		// Turned back on so the rest of Paint and any later grip bitmaps draw with the state Paint
		// set.
		OpenGlNative.glEnable(3042);
	}

	// Draws selection grips.
	private void DrawSelectionGrips(Graphics g, Rectangle rect, ChartDragState ch, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight)
	{
		// Forwards to the core method with bSelectionChanging false.
		DrawSelectionGripsCore(g, rect, ch, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight, false);
	}

	// Draws selection grips.
	private void DrawSelectionGripsCore(Graphics g, Rectangle rect, ChartDragState ch, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight, bool bSelectionChanging)
	{
		float x1 = 0;
		float y1 = 0;
		float w = 0;
		float h = 0;

		float x2 = 0;
		float y2 = 0;

		// Snaps the drag bounds outward to whole units: the floor of left and top, and the ceiling
		// of right and bottom. Bounds at (10.4, 5.6) with size 20.2 by 10.1 become x1 10, y1 5, w
		// 21 and h 11, so x2 is 31 and y2 is 16. HitTest rounds the same way, so hit areas line up
		// with these grips.
		x1 = (float)Math.Floor(ch.DragBounds.X);
		y1 = (float)Math.Floor(ch.DragBounds.Y);
		w = (float)Math.Ceiling((ch.DragBounds.X + ch.DragBounds.Width)) - x1;
		h = (float)Math.Ceiling((ch.DragBounds.Y + ch.DragBounds.Height)) - y1;

		x2 = x1 + w;
		y2 = y1 + h;

		// Grips are drawn when nothing is captured, or when something is captured and the image is
		// cached. A capture without a cached image draws no grips here, leaving only the dashed
		// rectangle from Paint.
		if ((ch.IsImageCached && ch.IsCaptured) || (ch.IsCaptured == false))
		{
			// Boundaries
			if (IsInteracting && ch.Selection != null && !(ch.Selection is SeriesInfo) )
				ChartRenderer2.DrawRectangleOutline(x1, x2, y1, y2, new SolidLine(ChartGripBase.ShadowColor));

			// Grips of a rotated label area
			if (ch.Selection is LabelArea && ch.Target != null)
			{
				// The value from Target.LineCount is used as a rotation angle. Labels at 0, 90 or
				// -90 fall through to the plain box grips below; any other angle draws grips at
				// rotated corner points and returns.
				float l = ch.Target.LineCount;

				if (l != 0.0f && l != 90.0f && l != -90.0f)
				{
					// The four points from Target.OffsetPoints for the drag bounds are where
					// DrawRotatedLabelGrips places its grips. Returning here skips the plain box
					// grips.
					PointF[] p = ch.Target.OffsetPoints(ch.DragBounds);
					DrawRotatedLabelGrips(g, p, l, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight);
					return;
				}
			}

			// Draws axis
			if (ch.Selection is AxisInfo)
			{
				// Axis selections take their own path and return, so box grips are never drawn for
				// an axis. The final true tells DrawAxisGrips to set up and restore its own
				// transforms.
				AxisInfo ai = (AxisInfo)(ch.Selection);
				DrawAxisGrips(g, rect, ai.Type, ch.Model, ai, true );
				return;
			}

			// Not axis.
			DrawBoundsGrips(g, y1, y2, x1, x2, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight);
		}
	}

	// Draws Axis grips.
	private void DrawAxisGrips(Graphics g, Rectangle rect, AxisInfo.AxisType eType, AxisElement a, AxisInfo ai, bool bClearDepthBuffer)
	{
		// Draws an outline and four corner markers around an axis element in plot space. A tick
		// group sets up the plot transform once, measures the labels, then calls this method again
		// for each tick with ai null and bClearDepthBuffer false, so the inner calls reuse the
		// outer transform and never touch ai. A null element draws nothing.
		if (a == null)
			return;

		if (a is AxisTickGroup)
		{
			// Calculate the transformation to us.
			PlotArea plotArea = ai.PlotArea;
			Rectangle rc = rect;

			// Pushes both matrix modes and applies the plot area's projection and plot transform,
			// so the coordinates read from the axis element are plot-space values. The pops at the
			// end of this branch restore the overlay projection.
			OpenGlNative.glMatrixMode(5889);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glMatrixMode(5888);
			OpenGlNative.glPushMatrix();

			this.Renderer3D.ApplyProjection(g, rc, plotArea, PointF.Empty);
			this.Renderer3D.ApplyPlotTransform(g, rc, plotArea);

			// Get x axis break element.
			a = this.Renderer3D.MeasureAxisLabels(g, ai, rc);

			// The measured element replaces a and is cast to AxisTickGroup, so MeasureAxisLabels
			// must return that type here or the cast throws InvalidCastException.
			AxisTickGroup axisXBreak = (AxisTickGroup)a;

			// EndTextOverlay is called before the per-tick drawing and BeginTextOverlay after it,
			// so the grips are drawn between the two calls with the plot transform still applied.
			LabelTextRenderer.EndTextOverlay(new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height));

			foreach (AxisTick i in axisXBreak.Items)
			{
				DrawAxisGrips( g, rect, AxisInfo.AxisType.X, i, null, false);
			}

			LabelTextRenderer.BeginTextOverlay();

			OpenGlNative.glMatrixMode(5889);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888);
			OpenGlNative.glPopMatrix();
		}
		else
		{
			// Only a top-level call sets up the transform. Recursive calls for ticks pass false
			// and a null ai, so this block must stay guarded or the null ai would be dereferenced.
			if (bClearDepthBuffer)
			{
				// Calculate the transformation to us.
				PlotArea plotArea = ai.PlotArea;
				Rectangle rc = rect;

				OpenGlNative.glMatrixMode(5889);
				OpenGlNative.glPushMatrix();
				OpenGlNative.glMatrixMode(5888);
				OpenGlNative.glPushMatrix();

				this.Renderer3D.ApplyProjection(g, rc, plotArea, PointF.Empty);
				this.Renderer3D.ApplyPlotTransform(g, rc, plotArea);

				// Get x axis break element.
				a = this.Renderer3D.MeasureAxisLabels(g, ai, rc);
				LabelTextRenderer.EndTextOverlay(new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height));
			}

			// Draws discontinuous axis portion.
			float s = a.X1;
			// X1, Y1, X2 and Y2 of the element serve as left, top, right and bottom of the
			// outline, in the argument order DrawRectangleOutlineAtDepth takes.
			float e = a.Y1;
			float v = a.X2;
			float l = a.Y2;

			// The marker depth is the larger of Z1 and Z2, clamped to the range -100 to 100. Z
			// values -20 and 150 give 100; -300 and -150 give -100.
			float m = Math.Max(a.Z1, a.Z2);
			m = Math.Max(Math.Min(m, +100.0f), -100.0f);

			float _dpi = g.DpiX / 96f;

			// Marker size is 4 times the dpi scale times 1.5: 6 at 96 dpi and 9 at 144 dpi.
			float width = 4f * _dpi * 3f/2f;

			// Draw dash line.
			ChartRenderer2.DrawRectangleOutlineAtDepth(s, v, e, l, 100.0f, new SolidLine(ChartGripBase.ShadowColor));

            // Draw 4 end markers.
            DrawEllipseGripCore(g, s - width / 2.0f - 0.5f, e - width / 2.0f - 0.5f, m , width, width, true, false );
            // Each marker is moved back by half its size plus half a unit, and markers on the
            // right or bottom edge by one unit more, so at 96 dpi the offsets are 3.5 and 4.5.
            // adjust is false, so DrawBitmapCore draws at exactly these positions with no
            // mirroring.
            DrawEllipseGripCore(g, s - width / 2.0f - 0.5f, l - width / 2.0f - 1.5f, m , width, width, true, false);
            DrawEllipseGripCore(g, v - width / 2.0f - 1.5f, e - width / 2.0f - 0.5f, m , width, width, true, false);
            DrawEllipseGripCore(g, v - width / 2.0f - 1.5f, l - width / 2.0f - 1.5f, m , width, width, true, false);

            // Mirrors the setup above: only the top-level call reopens the text overlay and pops
            // the matrices it pushed.
            if (bClearDepthBuffer)
            {
                LabelTextRenderer.BeginTextOverlay();
				OpenGlNative.glMatrixMode(5889);
				OpenGlNative.glPopMatrix();
				OpenGlNative.glMatrixMode(5888);
				OpenGlNative.glPopMatrix();
            }
		}
	}

	// Draws LabelArea grips.
	private void DrawRotatedLabelGrips(Graphics g, PointF[] p, float rotate, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight)
	{
		// Gets dpi.
		float _dpi = g.DpiX / 96f;

		// Calculate cube size for ellipse and rectangle.
        const float xyzCubeLength = 7f;
        const float contourCubeLength = 9f;

		// At 96 dpi the grips are 7 for active squares and 9 for inactive ellipses and bars, so
		// the offset is 3.5 or 4.5.
		float _xyzCubeLength = _dpi * xyzCubeLength;
		float _contourCubeLength = _dpi * contourCubeLength;

		// Calculates offset.
		float offset = (IsActive) ? ((_xyzCubeLength) / 2.0f) : ((_contourCubeLength) / 2.0f);

		// Move offset outside of LabelArea to avoid conflict of mouse event with LabelArea.
		for (int i = 0, c = p.Length; i < c; i++)
		{
			// Every point moves left by the offset and down by the same amount, in place. The
			// array is changed directly, so anything still holding it sees the shifted points.
			p[i].X -= offset;
			p[i].Y += offset;
		}

		// The flags fix the corner order: p[0] top-right, p[1] bottom-right, p[2] bottom-left,
		// p[3] top-left. Each edge grip sits at the midpoint of its edge's two corners, so p must
		// hold at least four points.
		if (IsActive)
		{
			if (bShowTopRight)
				DrawSquareGrip(g, p[0].X, p[0].Y, _xyzCubeLength, _xyzCubeLength);
			if (bShowBottomRight)
				DrawSquareGrip(g, p[1].X, p[1].Y, _xyzCubeLength, _xyzCubeLength);
			if (bShowBottomLeft)
				DrawSquareGrip(g, p[2].X, p[2].Y, _xyzCubeLength, _xyzCubeLength);
			if (bShowTopLeft)
				DrawSquareGrip(g, p[3].X, p[3].Y, _xyzCubeLength, _xyzCubeLength);

			if (bShowTop)
				DrawSquareGrip(g, (p[0].X + p[3].X) / 2.0f, (p[0].Y + p[3].Y) / 2.0f, _xyzCubeLength, _xyzCubeLength);
			if (bShowRight)
				DrawSquareGrip(g, (p[0].X + p[1].X) / 2.0f, (p[0].Y + p[1].Y) / 2.0f, _xyzCubeLength, _xyzCubeLength);
			if (bShowBottom)
				DrawSquareGrip(g, (p[1].X + p[2].X) / 2.0f, (p[1].Y + p[2].Y) / 2.0f, _xyzCubeLength, _xyzCubeLength);
			if (bShowLeft)
				DrawSquareGrip(g, (p[2].X + p[3].X) / 2.0f, (p[2].Y + p[3].Y) / 2.0f, _xyzCubeLength, _xyzCubeLength);
		}
		else
		{
			// Inactive style: ellipses at the corners and bars at the edge midpoints. Only the
			// bars receive the rotation, which turns them with the label.
			if (bShowTopRight)
				DrawEllipseGrip(g, p[0].X, p[0].Y, _contourCubeLength, _contourCubeLength);
			if (bShowBottomRight)
				DrawEllipseGrip(g, p[1].X, p[1].Y, _contourCubeLength, _contourCubeLength);
			if (bShowBottomLeft)
				DrawEllipseGrip(g, p[2].X, p[2].Y, _contourCubeLength, _contourCubeLength);
			if (bShowTopLeft)
				DrawEllipseGrip(g, p[3].X, p[3].Y, _contourCubeLength, _contourCubeLength);

			if (bShowTop)
				DrawRotatedBarGrip(g, (p[0].X + p[3].X) / 2.0f, (p[0].Y + p[3].Y) / 2.0f, _contourCubeLength, _contourCubeLength, rotate);
			if (bShowRight)
				DrawRotatedBarGrip(g, (p[0].X + p[1].X) / 2.0f, (p[0].Y + p[1].Y) / 2.0f, _contourCubeLength, _contourCubeLength, rotate);
			if (bShowBottom)
				DrawRotatedBarGrip(g, (p[1].X + p[2].X) / 2.0f, (p[1].Y + p[2].Y) / 2.0f, _contourCubeLength, _contourCubeLength, rotate);
			if (bShowLeft)
				DrawRotatedBarGrip(g, (p[2].X + p[3].X) / 2.0f, (p[2].Y + p[3].Y) / 2.0f, _contourCubeLength, _contourCubeLength, rotate);
		}
	}

	// Draws bounds grips.
	private void DrawBoundsGrips(Graphics g, float top, float bottom, float left, float right, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight)
	{
		// Gets dpi
		float _dpi = g.DpiX / 96f;

		// Contour series cube size of 9 pixel at 96 dpi
		const float _contourgripLength = 9.0f;
		float _contourgripLengthdpi = _dpi * _contourgripLength;

		// XYZ Series cube size of 7 pixel at 96 dpi
		const float _xyzgripLength = 7.0f;
		// Both lengths are scaled by dpi and each is passed twice, so the core receives 9 and 7 at
		// 96 dpi, or 13.5 and 10.5 at 144 dpi, for both its plain and its dpi parameters.
		float _xyzgripLengthdpi = _dpi * _xyzgripLength;

		// Draws cube.
		DrawBoundsGripsCore(g, top, bottom, left, right, 0.0f, bShowLeft, bShowRight, bShowTop, bShowBottom, bShowTopLeft, bShowBottomLeft, bShowTopRight, bShowBottomRight, _contourgripLengthdpi, _contourgripLengthdpi, _xyzgripLengthdpi, _xyzgripLengthdpi);
	}

	// Draws bounds grips.
	private void DrawBoundsGripsCore(Graphics g, float top, float bottom, float left, float right, float rotate, bool bShowLeft, bool bShowRight, bool bShowTop, bool bShowBottom, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight, float nGripLengthContour, float nGripLengthContourDpi, float nGripLengthXYZ, float nGripLengthXYZDpi)
	{
		// Draws up to eight grips around the given edges: ellipse corners with bar grips on the
		// sides when IsActive is false, squares everywhere when it is true. The plain length sets
		// horizontal offsets and widths; the dpi length sets vertical offsets and heights.
		if (!IsActive)
		{
			float _gripLength = nGripLengthContour;
			float _gripLengthDpi = nGripLengthContourDpi;

			// Top-Left
			if (bShowTopLeft)
			{
				// Inactive corner at 96 dpi with length 9: y is top plus 4.5 and x is left minus
				// 5.5, where the extra 2 in (length + 2) / 2 moves it one more unit left.
				float y = top; y += _gripLengthDpi / 2;
				float x = left; x -= (_gripLength + 2) / 2;

				DrawRotatedEllipseGrip(g, x, y, rotate, _gripLength, _gripLengthDpi, true);
			}

			// Bottom-Left
			if (bShowBottomLeft)
			{
				float y = bottom; y += _gripLengthDpi / 2;
				float x = left; x -= (_gripLength + 2) / 2;

				DrawRotatedEllipseGrip(g, x, y, rotate, _gripLength, _gripLengthDpi, true);
			}

			// Bottom-Right
			if (bShowBottomRight)
			{
				float y = bottom; y += _gripLengthDpi / 2;
				float x = right; x -= (_gripLength + 2) / 2;

				DrawRotatedEllipseGrip(g, x, y, rotate, _gripLength, _gripLengthDpi, true);
			}

			// Top-Right
			if (bShowTopRight)
			{
				float y = top; y += _gripLengthDpi / 2;
				float x = right; x -= (_gripLength + 2) / 2;

				DrawRotatedEllipseGrip(g, x, y, rotate, _gripLength, _gripLengthDpi, true);
			}

			// Center-Left
			if (bShowLeft)
			{
				// Side bars are two units smaller than the corner ellipses, and their y is shifted
				// half a unit less. At 96 dpi, a bar for top 10 and bottom 30 is 7 by 7 and placed
				// from y 24 and x left minus 5.5.
				float y = (top + bottom) / 2;
				y += _gripLengthDpi / 2 - 0.5f;
				float x = left; x -= (_gripLength + 2) / 2;

				DrawBarGrip(g, x, y, _gripLength - 2, _gripLengthDpi - 2);
			}

			// Center-Right
			if (bShowRight)
			{
				float y = (top + bottom) / 2;
                y += _gripLengthDpi / 2 - 0.5f;
				float x = right; x -= (_gripLength + 2) / 2;

				DrawBarGrip(g, x, y, _gripLength-2, _gripLengthDpi-2);
			}

			// Center-Top
			if (bShowTop)
			{
				// Top and bottom bars centre on the horizontal midpoint and are offset by half the
				// length, without the extra 2 that the side grips use.
				float y = top; y += _gripLengthDpi / 2;
				float x = (left + right) / 2; x -= (_gripLength) / 2;

				DrawBarGrip(g, x, y, _gripLength-2, _gripLengthDpi-2);
			}

			// Center-Bottom
			if (bShowBottom)
			{
				float y = bottom; y += _gripLengthDpi / 2;
				float x = (left + right) / 2; x -= (_gripLength) / 2;

				DrawBarGrip(g, x, y, _gripLength-2, _gripLengthDpi-2);
			}
		}
		else
		{
			// Active squares at 96 dpi with length 7 are all placed from their anchor minus 4 in x
			// and plus 3.5 in y, the same offsets for all eight positions.
			float _gripLength = nGripLengthXYZ;
			float _gripLengthDpi = nGripLengthXYZDpi;

			// Top-Left
			if (bShowTopLeft)
			{
				float y = top; y += _gripLengthDpi / 2.0f;
				float x = left; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Bottom-Left
			if (bShowBottomLeft)
			{
				float y = bottom; y += _gripLengthDpi / 2.0f;
				float x = left; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Bottom-Right
			if (bShowBottomRight)
			{
				float y = bottom; y += _gripLengthDpi / 2.0f;
				float x = right; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Top-Right
			if (bShowTopRight)
			{
				float y = top; y += _gripLengthDpi / 2.0f;
				float x = right; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Center-Left
			if (bShowLeft)
			{
				float y = (top + bottom) / 2; y += _gripLengthDpi / 2.0f;
				float x = left; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Center-Right
			if (bShowRight)
			{
				float y = (top + bottom) / 2; y += _gripLengthDpi / 2.0f;
				float x = right; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Center-Top
			if (bShowTop)
			{
				float y = top; y += _gripLengthDpi / 2.0f;
				float x = (left + right) / 2; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}

			// Center-Bottom
			if (bShowBottom)
			{
				float y = bottom; y += _gripLengthDpi / 2.0f;
				float x = (left + right) / 2; x -= (_gripLength + 1) / 2;

				DrawSquareGrip(g, x, y, _gripLength, _gripLengthDpi);
			}
		}
	}

	// Draws XYZ_RECTANGLE
	private void DrawSquareGrip(Graphics g, float x, float y, float width, float height)
	{
		// Truncates all four edges to whole units and measures the size from them, so a fractional
		// position does not grow the image. x 10.3, y 20.7 and size 7 give left 10, right 17, top
		// 20 and bottom 27: a 7 by 7 span in an 8 by 8 bitmap.
		int ntop = (int)y;
		int nbottom = (int)(y + height);
		int nleft = (int)x;
		int nright = (int)(x + width);

		int nwidth = nright - nleft;
		int nheight = nbottom - ntop;

		using (Bitmap b = new Bitmap(nwidth + 1, nheight + 1))
		{
			Graphics bg = Graphics.FromImage(b);

			using (Pen penBorder = new Pen(ChartGripBase.OutlineColor, 1.0f))
			{
				using (Brush b2 = new SolidBrush(System.Drawing.Color.White))
				{
					// The white fill covers the inside from (1, 1). Each border line stops one
					// pixel short of both ends, so the four corner pixels stay unpainted and the
					// square shows clipped corners.
					bg.FillRectangle(b2, 1, 1, nwidth - 1, nheight - 1);
				}

				bg.DrawLine(penBorder, new Point(1, 0), new Point(nwidth - 1, 0));
				bg.DrawLine(penBorder, new Point(1, nheight), new Point(nwidth - 1, nheight));
				bg.DrawLine(penBorder, new Point(0, 1), new Point(0, nheight - 1));
				bg.DrawLine(penBorder, new Point(nwidth, 1), new Point(nwidth, nheight - 1));
			}

			// Disposed before DrawBitmap reads the bitmap, so all drawing on it is finished when
			// its bits are locked.
			bg.Dispose();

			// The unrounded x and y are passed on with depth 0; DrawBitmap may still mirror the
			// image depending on where it falls.
			DrawBitmap(b, x, y, 0.0f);
		}
	}

	// Draws SEMI_RECTANGLE
	private void DrawBarGrip(Graphics g, float x, float y, float width, float height)
	{
		// Unrotated bar: delegates with rotate 0, which takes the unrotated path.
		DrawRotatedBarGrip(g, x, y, width, height, 0.0f);
	}

	// Draws SEMI_RECTANGLE
	private void DrawRotatedBarGrip(Graphics g, float x, float y, float width, float height, float rotate)
	{
		// Rounds width, height, x, y to prevent floating pixel.
		x = (float)Math.Ceiling(x);
		y = (float)Math.Ceiling(y);
		// The position is rounded up and the size to the nearest whole number, so x 12.2 becomes
		// 13, and a width of 6.5 becomes 6 because Math.Round rounds halves to even.
		width = (float)Math.Round(width);
		height = (float)Math.Round(height);

        // Determines whether or not is rotated.
        bool bRotated = (rotate != 0.0f && rotate != 90.0f && rotate != -90.0f);

		// A rotated bar gets a bitmap twice its size plus 2 so the turned rectangle stays inside
		// it: a 9 by 9 bar uses a 20 by 20 bitmap when rotated and 11 by 11 otherwise. The angles
		// 0, 90 and -90 count as unrotated.
		Size r = new Size(((bRotated) ? ((int)width * 2) : ((int)width)) + 2,
						  ((bRotated) ? ((int)height * 2) : ((int)height)) + 2);

		using (Bitmap b = new Bitmap(r.Width, r.Height))
		{
			Graphics bg = Graphics.FromImage(b);
			bg.SmoothingMode = SmoothingMode.AntiAlias;

			RectangleF f1 = (bRotated) ? new RectangleF(0, 0, width, height) :
				new RectangleF(1, 1, width, height);

			// For a rotated bar the origin moves to the bitmap centre, drawing is turned by
			// -rotate, and the rectangle is offset by half its size so it is centred there. For a
			// 20 by 20 bitmap and a 9 by 9 bar, the rectangle spans -4.5 to 4.5 around (10, 10).
			if (bRotated) // Calculate rotate outside of bitmap.
			{
				// Rotate to align the edge of rectangle.
				Point ptOrigin = new Point(r.Width / 2, r.Height / 2);
				bg.TranslateTransform(ptOrigin.X, ptOrigin.Y, MatrixOrder.Append);
				bg.RotateTransform(-rotate, MatrixOrder.Prepend);
				f1.Offset(-width / 2.0f, -height / 2.0f);
			}

			// Make background of bitmap transparent.
			bg.FillRectangle(Brushes.Transparent, new Rectangle(0, 0, b.Width, b.Height));

			// Fill with white background.
			using (SolidBrush sbrushWhite = new SolidBrush(System.Drawing.Color.White))
			{
				// White goes down first so the gradient drawn over it blends onto an opaque base.
				bg.FillRectangle(sbrushWhite, f1);
			}

			// The gradient is defined over f2 at (1, 1) even when f1 has been moved for rotation.
			// Its stops run white, white, fill colour, white, white at 0, 0.2, 0.5, 0.8 and 1, so
			// the fill colour peaks on the middle line and the pattern reads the same from either
			// end.
			RectangleF f2 = new RectangleF(1, 1, width, height);

			//
			// Creates engraved effect using linear gradient.
			//
			using (LinearGradientBrush lbr = new LinearGradientBrush(f2, ChartGripBase.FillColor, System.Drawing.Color.White, LinearGradientMode.Vertical))
			{
				ColorBlend blend = new ColorBlend();
				blend.Colors = new Color[5] {
                    System.Drawing.Color.White,
                    System.Drawing.Color.White,
                    ChartGripBase.FillColor,
                    System.Drawing.Color.White,
                    System.Drawing.Color.White,
				};

				blend.Positions = new float[5] { 0.0f, 0.20f, 0.50f, 0.80f, 1.0f };
				lbr.InterpolationColors = blend;
				bg.FillRectangle(lbr, f1);
			}

			using (Pen p = new Pen(ChartGripBase.BorderColor, 1.0f))
			{
				// The outline uses a 1-unit pen on f1 and is drawn last, so it sits over the
				// gradient.
				bg.DrawRectangle(p, f1.X, f1.Y, f1.Width, f1.Height);
			}

			bg.Dispose();

			// A rotated bitmap is larger than the bar, so it is moved back by half the extra size.
			// For a 20-unit bitmap and a 9-unit bar, x moves left by 5 and y by plus 5, the
			// integer division dropping the half unit.
			if (bRotated)
				DrawBitmap(b, x - (b.Width - (int)width) / 2,
                        y + (b.Height - (int)height) / 2, 0);
			else
				DrawBitmap(b, x, y, 0);
		}
	}

	// Draws Bitmap on screen.
	private void DrawBitmap(Bitmap b, float x, float y, float r)
	{
		// Always allows position adjustment. Axis markers call DrawEllipseGripCore with adjust
		// false and so bypass the mirroring below.
		DrawBitmapCore(b, x, y, r, true);
	}

	// Draws Bitmap on screen.
	private void DrawBitmapCore(Bitmap b, float x, float y, float r, bool bAdjustPos)
	{
		//
		// Draws on opengl by setting blend factor.
		//
		OpenGlNative.glBlendFunc(770, 771);
		// Prepares GL state for drawing raw pixels. The bitmap is then locked read-only as 32-bit
		// ARGB, so the data pointer given to glDrawPixels has four bytes per pixel whatever format
		// the bitmap was created with. It must stay locked until glDrawPixels has run.
		OpenGlNative.glEnable(3042);
		OpenGlNative.glDisable(2929);
		OpenGlNative.glDisable(2884);
		OpenGlNative.glDisable(2896);
		OpenGlNative.glDisable(3553);

		// Lock bitmap and drawing buffer
		BitmapData rd = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

		// The scale defaults to 1 and is replaced by the bitmap's own dpi just below.
		float _dpi = 1.0f;
		// Gets dpi.
		using (Graphics g = Graphics.FromImage(b))
		{
			// The dpi comes from a Graphics on the bitmap itself, not from the screen. It only
			// sets the cube length used by the mirroring tests below.
			_dpi = g.DpiX / 96f;
		}

		// Calculate cube size for ellipse and rectangle.
		float _xyzCubeLength = _dpi * 7f;
		float _contourCubeLength = _dpi * 9f;
		// At 96 dpi the current length is 7 when IsActive and 9 otherwise.
		float _currentCubeLength = IsActive ? _xyzCubeLength : _contourCubeLength;

		// If drawn at <bOutside>, and <x> is negative, it cause invisible at left-side.
		// -- Implementation of horizontally flipping to solve this issue.
		// If <y> is more than or equal to <_width>, it cause invisible at top-side.
		// -- Implementation of verically flipping to solve this issue :)

		if (bAdjustPos && x < 0.0f)
		{
			// X direction must be flipped here.
			if (y > _currentCubeLength / 2 && y - b.Height >= 0.0f)
			{
				// Right bottom (flip: left bottom)
				OpenGlNative.glPixelZoom(-1, 1);
				// A zoom of -1 in x draws the pixels leftward from the raster position, so moving
				// that position right by the bitmap width keeps the image over the same x span
				// while the raster x stays non-negative. OpenGL marks a raster position outside
				// the view invalid and then draws no pixels.
				OpenGlNative.glRasterPos3f(x + b.Width, y, r);
			}
			else
			{
				// Right top (flip: left top)
				OpenGlNative.glPixelZoom(-1, 1);
				OpenGlNative.glRasterPos3f(x + b.Width, y, r);
			}
		}
		else
		{
			// Check, X, Y direction whether or not positions are out of bounds to flip drawing.
			if (bAdjustPos)
			{
				// When y exceeds the selection's height, the raster position moves by the bitmap
				// height and the row direction is reversed. If x is also below
				// SelectionBounds.Width minus the smaller of _currentCubeLength and the bitmap
				// width, x is mirrored too. With width 200, cube 7 and a 9-unit bitmap, x 150 is
				// mirrored both ways and x 195 only vertically.
				if (y > this.activeGrip.SelectionBounds.Height)
				{
					// Drawing Area Y direction
					if (x < this.activeGrip.SelectionBounds.Width - _currentCubeLength ||
						x < this.activeGrip.SelectionBounds.Width - b.Width)
					{
						// Both X, Y must be flipped here.
						OpenGlNative.glPixelZoom(-1, -1);
						OpenGlNative.glRasterPos3f(x + b.Width, y - b.Height, r);
					}
					else
					{
						// Only Y direction must be flipped here.
						OpenGlNative.glPixelZoom(1, -1);
						OpenGlNative.glRasterPos3f(x, y - b.Height, r);
					}
				}
				else // No flip.
				{
					// No mirroring: the raster position is the given point unchanged.
					OpenGlNative.glPixelZoom(1, 1);
					OpenGlNative.glRasterPos3f(x, y, r);
				}
			}
			else // No flip.
			{
				// Without adjustment the position is used as given, even when negative.
				OpenGlNative.glPixelZoom(1, 1);
				OpenGlNative.glRasterPos3f(x, y, r);
			}
		}

		//
		// Draws on opengl by reading pixels in bitmap.
		//
		OpenGlNative.glDrawPixels(b.Width, b.Height, 32993, 5121, rd.Scan0);

		// Unlocked right after the copy. glDrawPixels has finished reading client memory when it
		// returns, so the caller's using block can then dispose the bitmap.
		b.UnlockBits(rd);

		//
		// Resets opengl
		//
        OpenGlNative.glEnable(2929);
        OpenGlNative.glEnable(2896);
        // Blending stays enabled, which matches the state Paint keeps for the rest of the overlay.
        OpenGlNative.glEnable(2884);
	}

	// Draws SOLID_ELLIPSE
	private void DrawEllipseGrip(Graphics g, float x, float y, float width, float height)
	{
		// Plain ellipse: depth 0 and position adjustment on.
		DrawRotatedEllipseGrip(g, x, y, 0.0f, width, height, true);
	}

	// Draws SEMI_ELLIPSE
	private void DrawRotatedEllipseGrip(Graphics g, float x, float y, float r, float width, float height, bool adjust)
	{
		// r reaches DrawBitmapCore as the raster z, not as a rotation, so an ellipse drawn through
		// this path is never turned.
		DrawEllipseGripCore(g, x, y, r, width, height, true, adjust);
	}

	// Draw SOLID_ELLIPSE
	private void DrawSolidEllipseGrip(Graphics g, float x, float y, float width, float height, bool antiAlias)
	{
		// Passes antiAlias into the bEllipse slot, where it only switches antialiasing; the shape
		// is an ellipse either way.
		DrawEllipseGripCore(g, x, y, 0, width, height, antiAlias, true);
	}

	// Draws ELLIPSE
	private void DrawEllipseGripCore(Graphics g, float x, float y, float r, float width, float height, bool bEllipse, bool adjust)
	{
		// Renders a gradient-filled, outlined ellipse into a bitmap two units larger than the grip
		// and hands it to DrawBitmapCore at depth r. A width of 7.6 truncates to a 9-unit bitmap,
		// while the ellipse itself keeps the fractional 7.6.
		using (Bitmap b = new Bitmap((int)width + 2, (int)height + 2))
		{
			Graphics bg = Graphics.FromImage(b);

			if (bEllipse)
			{
				bg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			}

			// Make background of bitmap transparent.
			bg.FillRectangle(Brushes.Transparent, new Rectangle(0, 0, b.Width, b.Height));

			// The clip is a slightly larger ellipse running from 0.5 to width plus 1.5, so the
			// fill and its one-unit outline fit inside it and nothing outside is painted.
			RectangleF f = new RectangleF(0.5f, 0.5f, width + 1, height + 1);

			GraphicsPath fp = new GraphicsPath();
			fp.AddEllipse(f);

			bg.SetClip(fp);

			// Creats engraved effect
			System.Drawing.Color whiteWhite = System.Drawing.Color.FromArgb(254, 254, 254);

			// The light stops use a near-white of 254 because MakeTransparent(Color.White) at the
			// end clears only pixels that are exactly white. The gradient's light parts therefore
			// stay opaque.
			using (LinearGradientBrush lbr = new LinearGradientBrush(new RectangleF(1.0f, 1.0f, width, height), ChartGripBase.FillColor, whiteWhite, LinearGradientMode.Vertical))
			{
				ColorBlend blend = new ColorBlend();
				blend.Colors = new Color[5] {
                    whiteWhite, whiteWhite, ChartGripBase.FillColor, whiteWhite, whiteWhite,
				};

				blend.Positions = new float[5] { 0.0f, 0.20f, 0.50f, 0.80f, 1.0f };
				lbr.InterpolationColors = blend;
				bg.FillEllipse(lbr, 1.0f, 1.0f, width, height);
			}

			using (Pen p = new Pen(ChartGripBase.BorderColor, 1.0f))
			{
				bg.DrawEllipse(p, 1.0f, 1.0f, width, height);
			}

			// The path and graphics are released before MakeTransparent and the draw, so the
			// bitmap is complete when its bits are locked.
			fp.Dispose();
			bg.Dispose();
            b.MakeTransparent(System.Drawing.Color.White);
			// Drawn with the caller's adjust flag, so box grips may be mirrored near the edges
			// while axis markers are not.
			DrawBitmapCore(b, x, y, r, adjust);
		}
	}

    #endregion

    #region Determine whether or not GripHitTest object is hit.

	// Determines which grip of the bounds is under the mouse.
	private DragDirection GetDragDirection(float orgX, float orgY, float width, float height, float mouseX, float mouseY, bool bShowLeft, bool bShowRight, bool bShowUp, bool bShowDown, bool bShowTopLeft, bool bShowBottomLeft, bool bShowTopRight, bool bShowBottomRight)
	{
		// Finds which grip of a box lies under the mouse, using ChartScale rather than the
		// Graphics dpi. Each grip is a square of the current cube length centred on its anchor,
		// grown by a tolerance of 3 scaled units on every side. Side grips are tested before
		// corners and the first hit wins; if no grip is hit, a band two tolerances thick along any
		// edge returns Move, and otherwise None.
		float top = orgY;
		float bottom = orgY + height;
		float left = orgX;
		float right = orgX + width;

		// Gets dpi.
		float _dpi = base.ChartScale;

		// Calculate cube size for ellipse and rectangle.
		float _xyzCubeLength = _dpi * 7f;
		float _contourCubeLength = _dpi * 9f;
		// At scale 1 the square is 7 when IsActive and 9 otherwise, so with the tolerance a grip
		// responds across 13 or 15 units.
		float _currentCubeLength = IsActive ? _xyzCubeLength : _contourCubeLength;

		// Hit tolerance.
		float _cubeLengthBigger = _dpi * 3f;

		// Boxes narrower or shorter than one grip cannot be dragged at all, not even by their
		// edges: with IsActive at scale 1, a 6 by 40 box returns None.
		if (width < _currentCubeLength || height < _currentCubeLength)
			return DragDirection.None;

		// Left
		if (bShowLeft)
		{
			// Worked case: a box at (100, 50) sized 40 by 20, scale 1, active. The left grip
			// centres on (100, 60); its square runs 96.5 to 103.5 by 56.5 to 63.5 and grows to
			// 93.5 to 106.5 by 53.5 to 66.5, so a mouse at (101, 61) returns Left.
			float yy = (top + bottom) / 2;
			yy -= _currentCubeLength / 2;
			float xx = left;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.Left;
		}

		if (bShowRight)
		{
			float yy = (top + bottom) / 2;
			yy -= _currentCubeLength / 2;
			float xx = right;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.Right;
		}

		if (bShowUp)
		{
			float yy = top;
			yy -= (_currentCubeLength) / 2;
			float xx = (left + right) / 2;
			xx -= _currentCubeLength / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.Top;
		}

		if (bShowDown)
		{
			float yy = bottom;
			yy -= (_currentCubeLength) / 2;
			float xx = (left + right) / 2;
			xx -= _currentCubeLength / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.Bottom;
		}

		// Corners are tested after the side grips, so in a small box where a corner square
		// overlaps a side square, the side wins.
		if (bShowTopLeft)
		{
			float yy = top;
			yy -= (_currentCubeLength) / 2;
			float xx = left;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.TopLeft;
		}

		if (bShowBottomLeft)
		{
			float yy = bottom;
			yy -= (_currentCubeLength) / 2;
			float xx = left;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.BottomLeft;
		}

		if (bShowBottomRight)
		{
			float yy = bottom;
			yy -= (_currentCubeLength) / 2;
			float xx = right;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.BottomRight;
		}

		if (bShowTopRight)
		{
			float yy = top;
			yy -= (_currentCubeLength) / 2;
			float xx = right;
			xx -= (_currentCubeLength) / 2;

			RectangleF rt = new RectangleF(xx, yy, _currentCubeLength, _currentCubeLength);
			rt.Inflate(_cubeLengthBigger, _cubeLengthBigger);

			if (rt.Contains(mouseX, mouseY))
				return DragDirection.TopRight;
		}

		// Each Move band runs the full length of its edge and is twice the tolerance thick,
		// centred on the edge line. In the worked box, a mouse at (110, 52) misses every grip
		// square but lies in the top band, which spans y 47 to 53, so the result is Move.
		RectangleF t = new RectangleF(orgX, orgY - _cubeLengthBigger, width, _cubeLengthBigger * 2.0f);
		RectangleF r = new RectangleF(orgX + width - _cubeLengthBigger, orgY, _cubeLengthBigger * 2.0f, height);
		RectangleF l = new RectangleF(orgX - _cubeLengthBigger, orgY, _cubeLengthBigger * 2.0f, height);
		RectangleF d = new RectangleF(orgX, orgY + height - _cubeLengthBigger, width, _cubeLengthBigger * 2);

		if (t.Contains(mouseX, mouseY) ||
			r.Contains(mouseX, mouseY) ||
			l.Contains(mouseX, mouseY) ||
			d.Contains(mouseX, mouseY))
			return DragDirection.Move;

		return DragDirection.None;
	}

	// Determines which grip is hit.
	public override GripHitTest HitTest(ChartDragState ch, float x, float y)
	{
		// Stores ch in activeGrip as Paint does, because the series tests read the selection and
		// ranges from it. An empty DragBounds returns null before any test, series selections
		// included.
		this.activeGrip = ch;
		// Calculates the area to show selection grip.
		RectangleF ai = this.activeGrip.DragBounds;

		if (ai.IsEmpty)
			return null;

		// Uses the same floor and ceiling snapping as DrawSelectionGripsCore, so the tested box
		// matches the drawn one.
		float x1 = (float)Math.Floor(ai.X);
		float y1 = (float)Math.Floor(ai.Y);
		float w = (float)Math.Ceiling((ai.X + ai.Width)) - x1;
		float h = (float)Math.Ceiling((ai.Y + ai.Height)) - y1;

		GripHitTest hit = null;

		// Series selections with range data test only their data grips, and a hit is a
		// SeriesHitTest wrapped in a GripHitTest; a series with no entries gives null. Every other
		// selection goes to GetDragDirection with all eight grips enabled.
		if (this.activeGrip.Ranges != null && this.activeGrip.Selection is SeriesInfo)
		{
			SeriesInfo s = (SeriesInfo)(this.activeGrip.Selection);

			if (s.Series.Count > 0)
			{
				SeriesHitTest shit = HitTestSeries(x, y);

				if (shit != null)
				{
					hit = new GripHitTest(shit);
				}
			}
		}
		else
		{
			DragDirection d = GetDragDirection(x1, y1, w, h, x, y, true, true, true, true, true, true, true, true);

			if (d != DragDirection.None)
			{
				hit = new GripHitTest(d);
			}
		}
		return hit;
	}

	// Determines which SeriesHitTest is hit.
	private SeriesHitTest HitTestSeries(float x, float y)
	{
		// Dispatches on the type of Ranges in the same order as DrawSeriesIndicator, so each kind
		// is tested against grip positions built the same way as its Collect method builds them. A
		// type not listed returns null.
		SeriesHitTest hit = null;

		if (this.activeGrip.Ranges is BarLayout)
			hit = HitTestBarPoints(this.activeGrip.Ranges as BarLayout, x, y);
		else if (this.activeGrip.Ranges is ElementCollection)
			hit = HitTestElementBoxes(this.activeGrip.Ranges as ElementCollection, x, y);
		else if (this.activeGrip.Ranges is AreaSeriesLayout)
			hit = HitTestAreaSeries(this.activeGrip.Ranges as AreaSeriesLayout, x, y);
		else if (this.activeGrip.Ranges is ElementGroup)
			hit = HitTestElementGroup(this.activeGrip.Ranges as ElementGroup, x, y);
		else if (this.activeGrip.Ranges is LineLayout)
			hit = HitTestLineLayout(this.activeGrip.Ranges as LineLayout, x, y);
		else if (this.activeGrip.Ranges is ColumnSeriesModel)
			hit = HitTestColumns(this.activeGrip.Ranges as ColumnSeriesModel, x, y);
		else if (this.activeGrip.Ranges is HighLowCloseGeometry)
			hit = HitTestHighLowClose(this.activeGrip.Ranges as HighLowCloseGeometry, x, y);
		else if (this.activeGrip.Ranges is CandleSeriesModel)
			hit = HitTestCandleSeries(this.activeGrip.Ranges as CandleSeriesModel, x, y);
		else if (this.activeGrip.Ranges is CandlestickGeometry)
			hit = HitTestCandlesticks(this.activeGrip.Ranges as CandlestickGeometry, x, y);
		else if (this.activeGrip.Ranges is XyBarSeriesModel)
			hit = HitTestXyBar(this.activeGrip.Ranges as XyBarSeriesModel, x, y);
		else if (this.activeGrip.Ranges is XyStackSeriesModel )
			hit = HitTestXyStack(this.activeGrip.Ranges as XyStackSeriesModel, x, y);
		else if (this.activeGrip.Ranges is SegmentCollection)
			hit = HitTestSegments(this.activeGrip.Ranges as SegmentCollection, x, y);
		else if (this.activeGrip.Ranges is ArrowCollection)
			hit = HitTestArrows(this.activeGrip.Ranges as ArrowCollection, x, y);
		else if (this.activeGrip.Ranges is GroupCollection)
			hit = HitTestGroups(this.activeGrip.Ranges as GroupCollection, x, y);
		else if (this.activeGrip.Ranges is ArrowListCollection)
			hit = HitTestArrowList(this.activeGrip.Ranges as ArrowListCollection, x, y);
		else if (this.activeGrip.Ranges is TickCollection)
			hit = HitTestTicks(this.activeGrip.Ranges as TickCollection, x, y);
		else if (this.activeGrip.Ranges is ErrorBarCollection2)
			hit = HitTestErrorBars(this.activeGrip.Ranges as ErrorBarCollection2, x, y);
		else if (this.activeGrip.Ranges is MarkerCollection2)
			hit = HitTestMarkers(this.activeGrip.Ranges as MarkerCollection2, x, y);
		else if (this.activeGrip.Ranges is BandCollection)
			hit = HitTestBands(this.activeGrip.Ranges as BandCollection, x, y);
		else if (this.activeGrip.Ranges is RangeCollection)
			hit = HitTestRanges(this.activeGrip.Ranges as RangeCollection, x, y);
		else if (this.activeGrip.Ranges is QuadrilateralCollection)
			hit = HitTestQuadrilaterals(this.activeGrip.Ranges as QuadrilateralCollection, x, y);

		return hit;
	}

	// Hit test against quadrilaterals.
	private SeriesHitTest HitTestQuadrilaterals(QuadrilateralCollection items, float x, float y)
	{
		// Grip positions are polar. From the centre (X1, Y1), a radius is taken at angle X4
		// degrees and at X4 plus Y4 degrees, with Y3 as one radius and X3 as the other. X3 equal
		// to 0 means a single radius, and then the centre itself is also a grip. The field names
		// are used as they stand.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		// aa matches the sizes drawn in DrawSeriesIndicator: 6 scaled units for the active squares
		// and 7 for the inactive ellipses, though here scaled by ChartScale rather than the
		// Graphics dpi. The hit square gets no extra tolerance.
		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					double x1 = 0d, y1 = 0d, z1 = 0d;

					rects.Clear();

					// Series mode starts from the first non-null quadrilateral, and a hit on its
					// grips reports point 0.
					Quadrilateral firstPoint = null;
					for (int i = 0; i < items.Quadrilaterals.Length; i++)
					{
						Quadrilateral aPoint = items.Quadrilaterals[i];
						if (aPoint != null)
						{
							firstPoint = aPoint;
							break;
						}
					}

					if (firstPoint != null)
					{
						float w = (bPlayerRotatedUpsideDown) ? ((firstPoint.X2)) : ((firstPoint.Y2));
						PointF final = PointF.Empty;

						if (firstPoint.X3 == 0f)
						{
							PointF initial = new PointF(firstPoint.X1, firstPoint.Y1);
							// With X1 0, Y1 0, Y3 10, X4 0 and Y4 90, start is (10, 0) and end is
							// about (0, 10); the cosine of 90 degrees gives a tiny non-zero x
							// rather than exactly 0.
							PointF start = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
							PointF end = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));

							// Initial-Initial
							GluInterop.GluProjectSafe(initial.X, initial.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							// Each rectangle is centred on its projected point: with aa 7 and a
							// projected point at (100, 50) after the Indices[3] flip, it spans
							// 96.5 to 103.5 and 46.5 to 53.5. RectangleF.Contains includes the
							// left and top edges but not the right and bottom ones.
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							// Initial-Final
							GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							// Final-Initial
							GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// final holds the point shared with the next quadrilateral: the centre
							// for single-radius shapes and end2 for two-radius shapes. Later
							// entries skip grips that would repeat it.
							final = initial;
						}
						else
						{
							PointF start = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
							PointF end = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));

							PointF start2 = new PointF(firstPoint.X1 + firstPoint.X3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.X3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
							PointF end2 = new PointF(firstPoint.X1 + firstPoint.X3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.X3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));

							// Start-Initial
							GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							// Start-Final
							GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// End-Initial
							GluInterop.GluProjectSafe(start2.X, start2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							// End-Final
							GluInterop.GluProjectSafe(end2.X, end2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							final = end2;
						}

						// Any hit on the first shape's three or four squares returns at once,
						// before the later shapes are built.
						for (int i = 0; i < rects.Count; i++)
						{
							if (rects[i].Contains(new PointF(x, y)))
							{
								hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, 0);
								return hit;
							}
						}


						// Later entries, from index 1 on, add their far grips always and their
						// near grips only when those differ from the shared point; a hit reports
						// the loop index i.
						for (int i = 1; i < items.Quadrilaterals.Length; i++)
						{
							firstPoint = items.Quadrilaterals[i];

							rects.Clear();
							if (firstPoint != null)
							{
								w = (bPlayerRotatedUpsideDown) ? ((firstPoint.X2)) : ((firstPoint.Y2));

								if (firstPoint.X3 == 0f)
								{
									PointF initial = new PointF(firstPoint.X1, firstPoint.Y1);
									PointF start = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
									PointF end = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));

									// Final-Final
									GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

									// For single-radius entries the centre and start grips are
									// added only when the centre differs from the previous final
									// point, so entries sharing one centre do not stack grips
									// there. final then becomes this centre.
									if (initial != final )
									{
										// Initial-Initial
										GluInterop.GluProjectSafe(initial.X, initial.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
										rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
										// Start-Final
										GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
										rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
									}

									if (initial != final)
									{
										final = initial;
									}

								}
								else
								{
									// In this branch start and end both lie on angle X4, at radii
									// Y3 and X3, while start2 and end2 lie on angle X4 plus Y4.
									// The far pair is always added, and the near pair only when
									// end differs from the previous final.
									PointF start = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
									PointF end = new PointF(firstPoint.X1 + firstPoint.X3 * (float)Math.Cos(firstPoint.X4 * Math.PI / 180), firstPoint.Y1 + firstPoint.X3 * (float)Math.Sin(firstPoint.X4 * Math.PI / 180));
									PointF start2 = new PointF(firstPoint.X1 + firstPoint.Y3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.Y3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));
									PointF end2 = new PointF(firstPoint.X1 + firstPoint.X3 * (float)Math.Cos((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180), firstPoint.Y1 + firstPoint.X3 * (float)Math.Sin((firstPoint.X4 + firstPoint.Y4) * Math.PI / 180));

									// Final-Final
									GluInterop.GluProjectSafe(start2.X, start2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
									// Start-End
									GluInterop.GluProjectSafe(end2.X, end2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

									// Final-Initial
									if (end != final)
									{
										GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
										rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
										// End-Final
										GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
										rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
									}

									// The shared point moves on to end2, which the next two-radius
									// entry compares against.
									final = end2;
								}

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
										return hit;
									}
								}
							}
						}
					}
				}
				else
				{
					// A selected point is tested by direct index with the same three or four grips
					// as the first entry, with no sharing, and a hit reports PointIndex.
					if (s.PointIndex < items.Quadrilaterals.Length)
					{
						Quadrilateral data = items.Quadrilaterals[s.PointIndex];

						if (data != null)
						{
							float w = (bPlayerRotatedUpsideDown) ? ((data.X2)) : ((data.Y2));

							double x1 = 0d, y1 = 0d, z1 = 0d;

							rects.Clear();

							if (data.X3 == 0f)
							{
								PointF initial = new PointF(data.X1, data.Y1);
								PointF start = new PointF(data.X1 + data.Y3 * (float)Math.Cos(data.X4 * Math.PI / 180), data.Y1 + data.Y3 * (float)Math.Sin(data.X4 * Math.PI / 180));
								PointF end = new PointF(data.X1 + data.Y3 * (float)Math.Cos((data.X4 + data.Y4) * Math.PI / 180), data.Y1 + data.Y3 * (float)Math.Sin((data.X4 + data.Y4) * Math.PI / 180));

								// Initial-Initial
								GluInterop.GluProjectSafe(initial.X, initial.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Initial-Final
								GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Final-Initial
								GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								PointF start = new PointF(data.X1 + data.Y3 * (float)Math.Cos(data.X4 * Math.PI / 180), data.Y1 + data.Y3 * (float)Math.Sin(data.X4 * Math.PI / 180));
								PointF end = new PointF(data.X1 + data.Y3 * (float)Math.Cos((data.X4 + data.Y4) * Math.PI / 180), data.Y1 + data.Y3 * (float)Math.Sin((data.X4 + data.Y4) * Math.PI / 180));

								PointF start2 = new PointF(data.X1 + data.X3 * (float)Math.Cos(data.X4 * Math.PI / 180), data.Y1 + data.X3 * (float)Math.Sin(data.X4 * Math.PI / 180));
								PointF end2 = new PointF(data.X1 + data.X3 * (float)Math.Cos((data.X4 + data.Y4) * Math.PI / 180), data.Y1 + data.X3 * (float)Math.Sin((data.X4 + data.Y4) * Math.PI / 180));

								// Start-Initial
								GluInterop.GluProjectSafe(start.X, start.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Final
								GluInterop.GluProjectSafe(end.X, end.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// End-Initial
								GluInterop.GluProjectSafe(start2.X, start2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// End-Final
								GluInterop.GluProjectSafe(end2.X, end2.Y, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against radar area or line series.
	private SeriesHitTest HitTestRanges(RangeCollection items, float x, float y)
	{
		// Tests each non-null range's start grip at (X1, Y1) and reports i - 1, so a hit on the
		// start of range 3 names point 2. Series-wide and selected-point cases are not separated:
		// every range is tested.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			for (int i = 0; i < items.Ranges.Length; i++)
			{
				Range data = items.Ranges[i];

				if (data != null)
				{
					float w = (bPlayerRotatedUpsideDown) ? ((data.Z1)) : ((data.Z2));

					double x1 = 0d, y1 = 0d, z1 = 0d;

					rects.Clear();

					// Start-Start
					GluInterop.GluProjectSafe(data.X1, data.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
					rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

					// Only this one grip is tested per range, so rects holds a single rectangle at
					// index 0.
					if (rects[0].Contains(new PointF(x, y)))
					{
						hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i - 1);
						return hit;
					}

					// Center-Center Hit Test.
					if (i == items.Ranges.Length - 1 && ((RadarAreaSeries)(s.Series)).CloseContour == false)
					{
						// For the last range of an open contour, the centre grip at (X3, Y3)
						// reports 0 and the end grip at (X2, Y2) reports the last index. The
						// RadarAreaSeries cast is reached only for that last range.
						rects.Clear();
						// Center-Center
						GluInterop.GluProjectSafe(data.X3, data.Y3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
						rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

						if (rects[0].Contains(new PointF(x, y)))
						{
							hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, 0);
							return hit;
						}

						rects.Clear();
						// End-End
						GluInterop.GluProjectSafe(data.X2, data.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
						rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

						if (rects[0].Contains(new PointF(x, y)))
						{
							hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
							return hit;
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against bands.
	private SeriesHitTest HitTestBands(BandCollection items, float x, float y)
	{
		// Delegates to HitTestArrowRectangles with the Arrows array, no swap and the rotation-only
		// depth test, matching CollectBandGrips.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against markers.
	private SeriesHitTest HitTestMarkers(MarkerCollection2 items, float x, float y)
	{
		// Same delegation for markers, using their Arrows array, no swap and the rotation-only
		// depth test.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against polar area or polar series.
	private SeriesHitTest HitTestErrorBars(ErrorBarCollection2 items, float x, float y)
	{
		// Same scheme as HitTestRanges: start grips report i - 1, and the open-contour test, read
		// from a PolarAreaSeries, adds the centre and end grips for the last entry.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			for (int i = 0; i < items.ErrorBars.Length; i++)
			{
				ErrorBar data = items.ErrorBars[i];

				if (data != null)
				{
					float w = (bPlayerRotatedUpsideDown) ? ((data.Z1)) : ((data.Z2));

					double x1 = 0d, y1 = 0d, z1 = 0d;

					rects.Clear();

					// Start-Start
					GluInterop.GluProjectSafe(data.X1, data.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
					rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

					// Each entry's single start square is checked immediately, so the earliest
					// matching entry in the array wins.
					if (rects[0].Contains(new PointF(x, y)))
					{
						hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i - 1);
						return hit;
					}

					// Center-Center
					if (i == items.ErrorBars.Length - 1 && ((PolarAreaSeries)(s.Series)).CloseContour == false)
					{
						rects.Clear();
						GluInterop.GluProjectSafe(data.X3, data.Y3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
						rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

						if (rects[0].Contains(new PointF(x, y)))
						{
							hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, 0);
							return hit;
						}

						rects.Clear();
						// End-End
						GluInterop.GluProjectSafe(data.X2, data.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
						rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

						if (rects[0].Contains(new PointF(x, y)))
						{
							hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
							return hit;
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against ticks.
	private SeriesHitTest HitTestTicks(TickCollection items, float x, float y)
	{
		// Ticks delegate to the rectangle test with their Arrows array and the rotation-only depth
		// test.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against an arrow list.
	private SeriesHitTest HitTestArrowList(ArrowListCollection items, float x, float y)
	{
		// Arrow lists delegate in the same way, with no swap.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against a group collection.
	private SeriesHitTest HitTestGroups(GroupCollection items, float x, float y)
	{
		// Group collections delegate in the same way, with no swap.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against arrows.
	private SeriesHitTest HitTestArrows(ArrowCollection items, float x, float y)
	{
		// Arrow collections delegate in the same way, with no swap.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Arrows, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against segments.
	private SeriesHitTest HitTestSegments(SegmentCollection items, float x, float y)
	{
		// Builds, for each segment, four squares at the same pairs CollectSegmentGrips projects,
		// with depth X2 or Y3. Series mode reports the array index i; selected mode reads the
		// segment by position and reports PointIndex.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Segments.Length; i++)
					{
						Segment en = items.Segments[i];

						if (en != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							// The depth rule matches the collector: X2 when upside down, Y3
							// otherwise, with the reversed-axis flip read from the XYPlotArea.
							float w = (bPlayerRotatedUpsideDown) ? (en.X2) : (en.Y3);
							rects.Clear();

							// Start-Start
							GluInterop.GluProjectSafe(en.X1, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// Start-End
							GluInterop.GluProjectSafe(en.X1, en.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// End-Start
							GluInterop.GluProjectSafe(en.Y2, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// End-End
							GluInterop.GluProjectSafe(en.Y2, en.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// The squares are tested in projection order and the first containing
							// one ends the search.
							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
									return hit;
								}
							}
						}
					}
				}
				else
				{
					// The upper bound is checked before PointIndex is used as a direct array
					// position.
					if (s.PointIndex < items.Segments.Length)
					{
						Segment en = items.Segments[s.PointIndex];

						if (en != null)
						{
							float w = (bPlayerRotatedUpsideDown) ? (en.X2) : (en.Y3);

							double x1 = 0d, y1 = 0d, z1 = 0d;

							rects.Clear();

							// Start-Start
							GluInterop.GluProjectSafe(en.X1, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// Start-End
							GluInterop.GluProjectSafe(en.X1, en.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// End-Start
							GluInterop.GluProjectSafe(en.Y2, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// End-End
							GluInterop.GluProjectSafe(en.Y2, en.X3, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against an XY stacked series.
	private SeriesHitTest HitTestXyStack(XyStackSeriesModel items, float x, float y)
	{
		// Uses XYPlotArea for the reversed-Z test and never swaps coordinates, matching
		// CollectXyStackGrips.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Markers, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against an XY bar series.
	private SeriesHitTest HitTestXyBar(XyBarSeriesModel items, float x, float y)
	{
		// Same as the stacked version: XYPlotArea for the reversed-Z test and no swap, matching
		// CollectXyBarGrips.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((XYPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Markers, false, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against a candlestick geometry.
	private SeriesHitTest HitTestCandlesticks(CandlestickGeometry items, float x, float y)
	{
		// Six squares per entry, the wick ends and the body corners, all at the body's chosen
		// depth. Series mode reports the array index i; a selected point reports PointIndex.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Wicks.Length; i++)
					{
						BoxPoint hi = items.Wicks[i];
						CandleBodySegment lo = items.Bodies[i];

						if (hi != null && lo != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							// One depth from the body, Z1 or Z2 by the upside-down flag, positions
							// all six squares.
							float w = (bPlayerRotatedUpsideDown) ? ((lo.Z1)) : ((lo.Z2));
							rects.Clear();

							if (bVertical)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Open
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Close
								GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
									return hit;
								}
							}
						}
					}
				}
				else
				{
					// Both Bodies and Wicks are bounds-checked before the selected index is used
					// by position.
					if (s.PointIndex < items.Bodies.Length && s.PointIndex < items.Wicks.Length)
					{
						BoxPoint hi = items.Wicks[s.PointIndex];
						CandleBodySegment lo = items.Bodies[s.PointIndex];

						if (hi != null && lo != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							float w = (bPlayerRotatedUpsideDown) ? ((lo.Z1)) : ((lo.Z2));
							rects.Clear();

							if (bVertical)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// High-End
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Open
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Close
								GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// High-End
								GluInterop.GluProjectSafe(hi.Y2, hi.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Open
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Low-Start-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End-Close
								GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against a candle series model.
	private SeriesHitTest HitTestCandleSeries(CandleSeriesModel items, float x, float y)
	{
		// Four squares per entry, each at its point's own Z: the high-low start, both ends of the
		// open tick and the end of the close tick. The loop is bounded by OpenTicks.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					// HighLowLines and CloseTicks are read at the same index as OpenTicks, so they
					// must be at least as long.
					for (int i = 0; i < items.OpenTicks.Length; i++)
					{
						BoxPoint hi = items.HighLowLines[i];
						BoxPoint lo = items.OpenTicks[i];
						BoxPoint cl = items.CloseTicks[i];

						if (hi != null && lo != null && cl != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;
							rects.Clear();

							if (bVertical)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-Start
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Close-End
								GluInterop.GluProjectSafe(cl.X2, cl.Y2, cl.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-Start
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Close-End
								GluInterop.GluProjectSafe(cl.Y2, cl.X2, cl.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
									return hit;
								}
							}
						}
					}
				}
				else
				{
					int index = s.PointIndex;
					// All three lengths are checked before the selected index is read by position.
					if (index < items.HighLowLines.Length && index < items.OpenTicks.Length && index < items.CloseTicks.Length)
					{
						BoxPoint hi = items.HighLowLines[index];
						BoxPoint lo = items.OpenTicks[index];
						BoxPoint cl = items.CloseTicks[index];

						if (hi != null && lo != null && cl != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;
							rects.Clear();

							if (bVertical)
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-Start
								GluInterop.GluProjectSafe(lo.X1, lo.Y1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Close-End
								GluInterop.GluProjectSafe(cl.X2, cl.Y2, cl.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// High-Start
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-Start
								GluInterop.GluProjectSafe(lo.Y1, lo.X1, lo.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Low-End
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Close-End
								GluInterop.GluProjectSafe(cl.Y2, cl.X2, cl.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, index);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against a high-low-close geometry.
	private SeriesHitTest HitTestHighLowClose(HighLowCloseGeometry items, float x, float y)
	{
		// Three squares per entry, each at its point's own Z: both ends of the high-low line and
		// the end of the close tick. A hit reports i, or PointIndex for a selected point.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.HighLowLines.Length; i++)
					{
						BoxPoint hi = items.HighLowLines[i];
						BoxPoint lo = items.CloseTicks[i];

						if (hi != null && lo != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							rects.Clear();

							if (bVertical)
							{
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(hi.Y2, hi.X1, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
									return hit;
								}
							}
						}
					}
				}
				else
				{
					// The selected path checks both array lengths before reading by position.
					if (s.PointIndex < items.HighLowLines.Length && s.PointIndex < items.CloseTicks.Length)
					{
						BoxPoint hi = items.HighLowLines[s.PointIndex];
						BoxPoint lo = items.CloseTicks[s.PointIndex];

						if (hi != null && lo != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							rects.Clear();

							if (bVertical)
							{
								GluInterop.GluProjectSafe(hi.X1, hi.Y1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(hi.X2, hi.Y2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(lo.X2, lo.Y2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								GluInterop.GluProjectSafe(hi.Y1, hi.X1, hi.Z1, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(hi.Y2, hi.X2, hi.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								GluInterop.GluProjectSafe(lo.Y2, lo.X2, lo.Z2, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against a column series.
	private SeriesHitTest HitTestColumns(ColumnSeriesModel items, float x, float y)
	{
		// Non-vertical plots are swapped by passing !bVertical into the bVertical argument of
		// HitTestArrowRectangles, the same value CollectColumnGrips passes as bSwap.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Markers, !bVertical, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against a line layout.
	private SeriesHitTest HitTestLineLayout(LineLayout items, float x, float y)
	{
		// Line layouts use the same swap rule as columns, and the reversed Z axis of the YPlotArea
		// flips the depth choice.
		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
		if (cm != null)
		{
			return HitTestArrowRectangles(cm, items.Markers, !bVertical, bPlayerRotatedUpsideDown, x, y);
		}

		return null;
	}

	// Hit test against the screen rectangles of arrow shaped elements.
	private SeriesHitTest HitTestArrowRectangles(PlotAreaMetrics cm, Arrow2[] items, bool bVertical, bool upsidown, float x, float y)
	{
		// Rebuilds the same bounding rectangles as CollectArrowRectangles and tests the mouse
		// against them; here the bVertical argument plays the part of bSwap, with true meaning
		// value-first projection. Series mode reports the PointIndex stored on the first element,
		// in array order, whose box contains the point.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		if (cm != null)
		{
			if (s.PointIndex == -1)
			{
				for (int i = 0; i < items.Length; i++)
				{
					Arrow2 lo = items[i];

					// Elements that are flat on either axis are skipped, as in the collector, so
					// they can never be hit.
					if (lo != null && lo.X1 != lo.X2 && lo.Y1 != lo.Y2)
					{

						float w = (upsidown) ? ((lo.Z1)) : ((lo.Z2));

						double x1 = 0d, y1 = 0d, z1 = 0d;
						rects.Clear();

						if (bVertical == false)
						{
							// Top-Left
							GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p1 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Top-Right
							GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p2 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Bottom-Left
							GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p3 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Bottom-Right
							GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p4 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// The bounding box comes from the four projected corners. A point
							// exactly on the right or bottom edge is outside, because
							// RectangleF.Contains excludes those edges.
							float x2 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y2 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float w2 = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x2;
							float h2 = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y2;

							rects.Add(new RectangleF(x2, y2, w2, h2));
						}
						else
						{
							// Left-Top
							GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p1 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Right-Top
							GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p2 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Left-Bottom
							GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p3 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Right-Bottom
							GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p4 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							float x2 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y2 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float w2 = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x2;
							float h2 = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y2;

							rects.Add(new RectangleF(x2, y2, w2, h2));
						}

						for (int t = 0; t < rects.Count; t++)
						{
							if (rects[t].Contains(new PointF(x, y)))
							{
								// Reports the element's own PointIndex rather than its slot i, so
								// a hit always names the data point the element carries.
								hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, lo.PointIndex);
								return hit;
							}
						}
					}
				}
			}
			else
			{
				// Checks the bound, then takes the first element whose PointIndex matches; a hit
				// reports the selection's own PointIndex.
				if (s.PointIndex < items.Length)
				{
					Arrow2 lo = null;
					foreach (Arrow2 l in items)
					{
						if (l != null && l.PointIndex == s.PointIndex)
						{
							lo = l;
							break;
						}
					}

					if (lo != null && lo.X1 != lo.X2 && lo.Y1 != lo.Y2)
					{
						float w = (upsidown) ? ((lo.Z1)) : ((lo.Z2));

						double x1 = 0d, y1 = 0d, z1 = 0d;

						rects.Clear();
						if (bVertical == false)
						{
							// Top-Left
							GluInterop.GluProjectSafe(lo.X1, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p1 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Top-Right
							GluInterop.GluProjectSafe(lo.X1, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p2 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Bottom-Left
							GluInterop.GluProjectSafe(lo.X2, lo.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p3 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Bottom-Right
							GluInterop.GluProjectSafe(lo.X2, lo.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p4 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							float x2 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y2 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float w2 = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x2;
							float h2 = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y2;

							rects.Add(new RectangleF(x2, y2, w2, h2));
						}
						else
						{
							// Left-Top
							GluInterop.GluProjectSafe(lo.Y1, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p1 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Right-Top
							GluInterop.GluProjectSafe(lo.Y2, lo.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p2 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Left-Bottom
							GluInterop.GluProjectSafe(lo.Y1, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p3 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							// Right-Bottom
							GluInterop.GluProjectSafe(lo.Y2, lo.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							PointF p4 = new PointF((float)x1, cm.Indices[3] - (float)y1);

							float x2 = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
							float y2 = Math.Min(Math.Min(p2.Y, p1.Y), Math.Min(p3.Y, p4.Y));

							float w2 = Math.Max(Math.Max(p4.X, p3.X), Math.Max(p2.X, p1.X)) - x2;
							float h2 = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)) - y2;

							rects.Add(new RectangleF(x2, y2, w2, h2));
						}

						for (int i = 0; i < rects.Count; i++)
						{
							if (rects[i].Contains(new PointF(x, y)))
							{
								hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
								return hit;
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against an element group.
	private SeriesHitTest HitTestElementGroup(ElementGroup items, float x, float y)
	{
		// Start grips of entry i, at X1, report i - 1; the end grips at X2 are tested only for the
		// final entry and report i. There is no separate selected-point path, so every entry is
		// tested.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				for (int i = 0; i < items.Elements.Length; i++)
				{
					AreaSegment3 data = items.Elements[i];

					if (data != null)
					{
						// Depth is Z1 or Z2 by the upside-down flag, the same choice
						// CollectElementGroupGrips makes.
						float w = (bPlayerRotatedUpsideDown) ? ((data.Z1)) : ((data.Z2));

						double x1 = 0d, y1 = 0d, z1 = 0d;
						rects.Clear();

						if (bVertical)
						{
							// Start-Start
							GluInterop.GluProjectSafe(data.X1, data.YLow1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// Start-Top
							GluInterop.GluProjectSafe(data.X1, data.YHigh1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i - 1);
									return hit;
								}
							}

							// End grips are tested only for the last entry, after its start grips
							// have missed.
							if (i == items.Elements.Length - 1)
							{
								rects.Clear();
								// End-Start
								GluInterop.GluProjectSafe(data.X2, data.YLow2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Top
								GluInterop.GluProjectSafe(data.X2, data.YHigh2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
										return hit;
									}
								}
							}
						}
						else
						{
							// Start-Start
							GluInterop.GluProjectSafe(data.YLow1, data.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							// Start-Top
							GluInterop.GluProjectSafe(data.YHigh1, data.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
							rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i - 1);
									return hit;
								}
							}

							if (i == items.Elements.Length - 1)
							{
								rects.Clear();
								// End-Start
								GluInterop.GluProjectSafe(data.YLow2, data.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Top
								GluInterop.GluProjectSafe(data.YHigh2, data.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
										return hit;
									}
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against area series segments.
	private SeriesHitTest HitTestAreaSeries(AreaSeriesLayout items, float x, float y)
	{
		// For each non-null group, the two start grips of its first segment report the group's
		// PointIndex minus 1, and for the last group the two end grips of its last segment report
		// PointIndex itself. A group with PointIndex 4 reports 3 from its start grips.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				for (int i = 0; i < items.Segments.Length; i++)
				{
					AreaSegmentGroup c = items.Segments[i];

					if (c != null)
					{
						// Reads the first and last segments, so the group's Segments array must
						// not be empty.
						AreaSegment2 first = c.Segments[0];
						AreaSegment2 last = c.Segments[c.Segments.Length - 1];

						if (first != null && last != null)
						{
							// Line 1, Line 2, Last
							rects.Clear();

							float w = (bPlayerRotatedUpsideDown) ? ((first.Z1)) : ((last.Z2));
							double x1 = 0d, y1 = 0d, z1 = 0d;

							if (bVertical == true)
							{
								// LINE 1
								// Start-Initial Point
								GluInterop.GluProjectSafe(first.X1, first.BaseY1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Final Point
								GluInterop.GluProjectSafe(first.X1, first.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										// The reported index comes from the group's own
										// PointIndex, not from the loop position i.
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, c.PointIndex - 1);
										return hit;
									}
								}

								if (i == items.Segments.Length - 1)
								{
									rects.Clear();
									// LINE 2
									// End-Final Point
									GluInterop.GluProjectSafe(last.X2, last.BaseY2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
									// End-Initial Point
									GluInterop.GluProjectSafe(last.X2, last.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

									for (int k = 0; k < rects.Count; k++)
									{
										if (rects[k].Contains(new PointF(x, y)))
										{
											hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, c.PointIndex);
											return hit;
										}
									}
								}
							}
							else
							{
								// LINE 1
								// Initial Point-Start
								GluInterop.GluProjectSafe(first.BaseY1, first.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Final Point-Start
								GluInterop.GluProjectSafe(first.Y1, first.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, c.PointIndex - 1);
										return hit;
									}
								}

								// Last point.
								if (i == items.Segments.Length - 1)
								{
									rects.Clear();
									// LINE 2
									// Final Point-End
									GluInterop.GluProjectSafe(last.BaseY2, last.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
									// Initial Point-End
									GluInterop.GluProjectSafe(last.Y2, last.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
									rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

									for (int k = 0; k < rects.Count; k++)
									{
										if (rects[k].Contains(new PointF(x, y)))
										{
											hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, c.PointIndex);
											return hit;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against element boxes.
	private SeriesHitTest HitTestElementBoxes(ElementCollection items, float x, float y)
	{
		// Four squares per box, from Left or Bottom against Top or CenterX, at depth Right or
		// CenterY. Series mode reports the array index; selected mode reads the box by position
		// and reports PointIndex.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;
		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				// In series mode each box's squares are tested right after they are built, so the
				// earliest box in the array wins where squares overlap.
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Elements.Length; i++)
					{
						ElementBox en = items.Elements[i];

						if (en != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							float w = (bPlayerRotatedUpsideDown) ? ((en.Right)) : ((en.CenterY));

							rects.Clear();

							if (bVertical)
							{
								// Start-Open
								GluInterop.GluProjectSafe(en.Left, en.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Start-Close
								GluInterop.GluProjectSafe(en.Left, en.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Open
								GluInterop.GluProjectSafe(en.Bottom, en.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Close
								GluInterop.GluProjectSafe(en.Bottom, en.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
										return hit;
									}
								}

							}
							else
							{
								// Open-Start
								GluInterop.GluProjectSafe(en.Top, en.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Close-Start
								GluInterop.GluProjectSafe(en.CenterX, en.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Open-End
								GluInterop.GluProjectSafe(en.Top, en.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Close-End
								GluInterop.GluProjectSafe(en.CenterX, en.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								for (int k = 0; k < rects.Count; k++)
								{
									if (rects[k].Contains(new PointF(x, y)))
									{
										hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, i);
										return hit;
									}
								}
							}
						}
					}
				}
				else
				{
					// The bound is checked before PointIndex is used as a direct position,
					// matching CollectElementBoxGrips.
					if (s.PointIndex < items.Elements.Length)
					{
						ElementBox en = items.Elements[s.PointIndex];

						if (en != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							float w = (bPlayerRotatedUpsideDown) ? ((en.Right)) : ((en.CenterY));

							rects.Clear();

							if (bVertical)
							{
								// Start-Open
								GluInterop.GluProjectSafe(en.Left, en.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Start-Close
								GluInterop.GluProjectSafe(en.Left, en.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Open
								GluInterop.GluProjectSafe(en.Bottom, en.Top, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// End-Close
								GluInterop.GluProjectSafe(en.Bottom, en.CenterX, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// Open-Start
								GluInterop.GluProjectSafe(en.Top, en.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Close-Start
								GluInterop.GluProjectSafe(en.CenterX, en.Left, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Open-End
								GluInterop.GluProjectSafe(en.Top, en.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));

								// Close-End
								GluInterop.GluProjectSafe(en.CenterX, en.Bottom, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	// Hit test against bar points.
	private SeriesHitTest HitTestBarPoints(BarLayout items, float x, float y)
	{
		// Four squares per bar at the chosen face depth. Series mode reports the bar's own
		// PointIndex rather than its array slot, and selected mode finds the bar by PointIndex, as
		// CollectBarPointGrips does.
		SeriesHitTest hit = null;

		List<RectangleF> rects = new List<RectangleF>();
		float _gripLength = base.ChartScale * 6f;
		float _gripLengthDpi = base.ChartScale * 7f;

		float aa = (IsActive) ? _gripLength : _gripLengthDpi;

		SeriesInfo s = this.activeGrip.Selection as SeriesInfo;

		bool bPlayerRotatedUpsideDown = s.PlotArea.Rotation > 90.0f || s.PlotArea.Rotation < -90.0f;

		bool bVertical = ((YPlotArea)(s.PlotArea)).Vertical;

		bPlayerRotatedUpsideDown = ((YPlotArea)(s.PlotArea)).ZAxis.Reverse ? !bPlayerRotatedUpsideDown : bPlayerRotatedUpsideDown;

		if (s != null)
		{
			PlotAreaMetrics cm = this.activeGrip.FindPlotAreaState(s.PlotArea);
			if (cm != null)
			{
				if (s.PointIndex == -1)
				{
					for (int i = 0; i < items.Points.Length; i++)
					{
						BarPoint en = items.Points[i];

						if (en != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							// Same depth rule as the collector: Z1 when upside down, otherwise Z2,
							// with the reversed Z axis inverting the choice.
							float w = (bPlayerRotatedUpsideDown) ? ((en.Z1)) : ((en.Z2));
							rects.Clear();

							// Start-Left
							if (bVertical)
							{
								// Start-Left-Top
								GluInterop.GluProjectSafe(en.X1, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Left-Bottom
								GluInterop.GluProjectSafe(en.X1, en.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Right-Top
								GluInterop.GluProjectSafe(en.X2, en.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Right-Bottom
								GluInterop.GluProjectSafe(en.X2, en.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// Top-Left-Start
								GluInterop.GluProjectSafe(en.Y1, en.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Bottom-Left-Start
								GluInterop.GluProjectSafe(en.Y2, en.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Top-Right-End
								GluInterop.GluProjectSafe(en.Y1, en.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Bottom-Right-End
								GluInterop.GluProjectSafe(en.Y2, en.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int k = 0; k < rects.Count; k++)
							{
								if (rects[k].Contains(new PointF(x, y)))
								{
									// Returns on the first hit, so where squares of neighbouring
									// bars overlap, the bar earlier in the array wins.
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, en.PointIndex);
									return hit;
								}
							}
						}
					}
				}
				else
				{
					// Bound check, then a linear search on PointIndex; if no bar carries the
					// index, the method returns null.
					if (s.PointIndex < items.Points.Length)
					{
						BarPoint p = null;
						foreach (BarPoint d in items.Points)
						{
							if (d != null && d.PointIndex == s.PointIndex)
							{
								p = d;
								break;
							}
						}

						if (p != null)
						{
							double x1 = 0d, y1 = 0d, z1 = 0d;

							float w = (bPlayerRotatedUpsideDown) ? ((p.Z1)) : ((p.Z2));
							rects.Clear();

							// Start-Left
							if (bVertical)
							{
								// Start-Left-Top
								GluInterop.GluProjectSafe(p.X1, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Left-Bottom
								GluInterop.GluProjectSafe(p.X1, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Right-Top
								GluInterop.GluProjectSafe(p.X2, p.Y1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Start-Right-Bottom
								GluInterop.GluProjectSafe(p.X2, p.Y2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}
							else
							{
								// Top-Left-Start
								GluInterop.GluProjectSafe(p.Y1, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Bottom-Left-Start
								GluInterop.GluProjectSafe(p.Y2, p.X1, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Top-Right-End
								GluInterop.GluProjectSafe(p.Y1, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
								// Bottom-Right-End
								GluInterop.GluProjectSafe(p.Y2, p.X2, w, cm.YValues, cm.XValues, cm.Indices, ref x1, ref y1, ref z1);
								rects.Add(new RectangleF((float)x1 - aa / 2, cm.Indices[3] - (float)y1 - aa / 2, aa, aa));
							}

							for (int i = 0; i < rects.Count; i++)
							{
								if (rects[i].Contains(new PointF(x, y)))
								{
									hit = new SeriesHitTest(s.PlotArea, s.SeriesGroup, s.Series, s.PointIndex);
									return hit;
								}
							}
						}
					}
				}
			}
		}

		return hit;
	}

	#endregion
}
