/*
 * Works out the key points of a sector, or of a ring sector (a sector with an inner radius), and
 * either draws a guide outline for it or projects its points for the screen. The Draw methods read
 * a 2D ellipse from LayoutMetrics, append its corner points to the caller's list and stroke the
 * edges, with DrawArcSegments turning each curved edge into short straight lines. DrawAngleGuides
 * is the internal entry for the 3D case: it picks the sector or ring form from the Quadrilateral's
 * X3 and projects that shape's points through GluInterop.GluProjectSafe, using the arrays held in
 * PlotAreaMetrics. Every routine takes angles in degrees and converts them to radians, and points
 * are appended to the shared ArrayList in a fixed order.
 */
using System.Collections;
using System.Drawing;
using FarPoint.Win.Chart;
using System;

internal class AngleGuidePainter
{
	/// <summary>
	/// Uses FirstValue and SecondValue as the centre, FifthValue and SixthValue as the horizontal
	/// and vertical radii, SeventhValue as the start angle and EighthValue as the sweep, both in
	/// degrees. It appends centre, start point and end point to points in that order, then draws
	/// the two radial edges and the arc between them. Example: SeventhValue 30 and EighthValue 60
	/// give an arc from 30 to 90 degrees.
	/// </summary>
	private static void DrawSectorGuide(Graphics graphics, Color color, LayoutMetrics metrics, ArrayList points)
	{
		float endAngle = metrics.SeventhValue + metrics.EighthValue;
		double startRadian = metrics.SeventhValue * Math.PI / 180.0;
		double endRadian = endAngle * Math.PI / 180.0;
		PointF center = new PointF(metrics.FirstValue, metrics.SecondValue);
		// Sine is subtracted from the centre's y because Graphics y grows downward, so a positive
		// angle turns counter-clockwise on screen; at 90 degrees the point lies SixthValue above
		// the centre.
		PointF startPoint = new PointF(metrics.FirstValue + (metrics.FifthValue * ((float) Math.Cos(startRadian))), metrics.SecondValue - (metrics.SixthValue * ((float) Math.Sin(startRadian))));
		PointF endPoint = new PointF(metrics.FirstValue + (metrics.FifthValue * ((float) Math.Cos(endRadian))), metrics.SecondValue - (metrics.SixthValue * ((float) Math.Sin(endRadian))));
		points.Add(center);
		points.Add(startPoint);
		points.Add(endPoint);
		using (Pen pen = new Pen(color, 1f))
		{
			graphics.DrawLine(pen, center, startPoint);
			graphics.DrawLine(pen, center, endPoint);
			// The arc starts from startPoint, the point at SeventhValue, so the polyline joins the
			// first radial edge with no gap; 4 is the step in degrees.
			DrawArcSegments(graphics, pen, new PointF(metrics.FirstValue, metrics.SecondValue), startPoint, metrics.FifthValue, metrics.SixthValue, metrics.SeventhValue, endAngle, 4f);
		}
	}

	/// <summary>
	/// Same angle layout as DrawSectorGuide, with ThirdValue and FourthValue as the inner radii.
	/// Four points are appended as outer start, outer end, inner start, inner end, and the outline
	/// is made of the two straight edges joining inner to outer plus an outer and an inner arc that
	/// share one 4-degree step.
	/// </summary>
	private static void DrawRingSectorGuide(Graphics graphics, Color color, LayoutMetrics metrics, ArrayList points)
	{
		float endAngle = metrics.SeventhValue + metrics.EighthValue;
		double startRadian = metrics.SeventhValue * Math.PI / 180.0;
		double endRadian = endAngle * Math.PI / 180.0;
		PointF outerStart = new PointF(metrics.FirstValue + (metrics.FifthValue * ((float) Math.Cos(startRadian))), metrics.SecondValue - (metrics.SixthValue * ((float) Math.Sin(startRadian))));
		PointF outerEnd = new PointF(metrics.FirstValue + (metrics.FifthValue * ((float) Math.Cos(endRadian))), metrics.SecondValue - (metrics.SixthValue * ((float) Math.Sin(endRadian))));
		PointF innerStart = new PointF(metrics.FirstValue + (metrics.ThirdValue * ((float) Math.Cos(startRadian))), metrics.SecondValue - (metrics.FourthValue * ((float) Math.Sin(startRadian))));
		PointF innerEnd = new PointF(metrics.FirstValue + (metrics.ThirdValue * ((float) Math.Cos(endRadian))), metrics.SecondValue - (metrics.FourthValue * ((float) Math.Sin(endRadian))));
		points.Add(outerStart);
		points.Add(outerEnd);
		points.Add(innerStart);
		points.Add(innerEnd);
		using (Pen pen = new Pen(color, 1f))
		{
			graphics.DrawLine(pen, outerEnd, innerEnd);
			graphics.DrawLine(pen, outerStart, innerStart);
			float interval = 4f;
			DrawArcSegments(graphics, pen, new PointF(metrics.FirstValue, metrics.SecondValue), outerStart, metrics.FifthValue, metrics.SixthValue, metrics.SeventhValue, endAngle, interval);
			DrawArcSegments(graphics, pen, new PointF(metrics.FirstValue, metrics.SecondValue), innerStart, metrics.ThirdValue, metrics.FourthValue, metrics.SeventhValue, endAngle, interval);
		}
	}

	/// <summary>
	/// Approximates the elliptical arc from startAngle to endAngle with straight lines every
	/// interval degrees, starting from startPoint. It returns the last point drawn, or startPoint
	/// when nothing is drawn. The limit endAngle + interval - 1 lets one extra step run, clamped to
	/// endAngle, only while at least 1 degree of arc remains. Example with start 0, end 10 and
	/// interval 4: steps reach 4 and 8, then 12 is clamped to 10, and 14 ends the loop. A zero or
	/// negative sweep draws nothing.
	/// </summary>
	private static PointF DrawArcSegments(Graphics graphics, Pen pen, PointF center, PointF startPoint, float radiusX, float radiusY, float startAngle, float endAngle, float interval)
	{
		PointF previous = startPoint;
		float angle = startAngle + interval;
		while (angle <= ((endAngle + interval) - 1f))
		{
			// Clamping keeps the last segment from overshooting endAngle when the sweep is not a
			// multiple of interval.
			angle = Math.Min(angle, endAngle);
			PointF current = new PointF(center.X + (radiusX * ((float) Math.Cos((double) ((angle * 3.1415926535897931) / 180.0)))), center.Y - (radiusY * ((float) Math.Sin((double) ((angle * 3.1415926535897931) / 180.0)))));
			graphics.DrawLine(pen, previous, current);
			previous = current;
			angle += interval;
		}
		return previous;
	}

	/// <summary>
	/// Does nothing for a null shape. A zero X3 (no inner radius) is handled as a plain sector with
	/// three projected points, and any other X3 as a ring sector with four. Nothing is drawn here;
	/// only points is filled.
	/// </summary>
	internal static void DrawAngleGuides(Graphics graphics, PlotAreaMetrics metrics, Quadrilateral shape, bool useFront, ArrayList points)
	{
		if (shape != null)
		{
			if (shape.X3 == 0f)
			{
				ProjectSectorPoints(graphics, metrics, shape, useFront, points);
			}
			else
			{
				ProjectRingSectorPoints(graphics, metrics, shape, useFront, points);
			}
		}
	}

	/// <summary>
	/// Reads the shape as centre X1,Y1, outer radius Y3, inner radius X3, start angle X4 and sweep
	/// Y4 in degrees, at depth X2 when useFront is true and Y2 otherwise. Unlike the Draw methods
	/// it adds the sine term, because these are model coordinates handed to the projection rather
	/// than screen points. Returns the inner end point before projection.
	/// </summary>
	private static PointF ProjectRingSectorPoints(Graphics graphics, PlotAreaMetrics metrics, Quadrilateral shape, bool useFront, ArrayList points)
	{
		double winX = 0.0;
		double winY = 0.0;
		double winZ = 0.0;
		float depth = useFront ? shape.X2 : shape.Y2;
		double startRadian = shape.X4 * Math.PI / 180.0;
		double endRadian = ((double) (shape.X4 + shape.Y4)) * Math.PI / 180.0;
		PointF outerStart = new PointF(shape.X1 + (shape.Y3 * ((float) Math.Cos(startRadian))), shape.Y1 + (shape.Y3 * ((float) Math.Sin(startRadian))));
		PointF outerEnd = new PointF(shape.X1 + (shape.Y3 * ((float) Math.Cos(endRadian))), shape.Y1 + (shape.Y3 * ((float) Math.Sin(endRadian))));
		PointF innerStart = new PointF(shape.X1 + (shape.X3 * ((float) Math.Cos(startRadian))), shape.Y1 + (shape.X3 * ((float) Math.Sin(startRadian))));
		PointF innerEnd = new PointF(shape.X1 + (shape.X3 * ((float) Math.Cos(endRadian))), shape.Y1 + (shape.X3 * ((float) Math.Sin(endRadian))));
		// Each projected y is stored as Indices[3] minus winY, so the stored points are measured
		// from the top like the Graphics points of the Draw methods.
		GluInterop.GluProjectSafe(outerStart.X, outerStart.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		GluInterop.GluProjectSafe(outerEnd.X, outerEnd.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		GluInterop.GluProjectSafe(innerStart.X, innerStart.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		GluInterop.GluProjectSafe(innerEnd.X, innerEnd.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		return innerEnd;
	}

	/// <summary>
	/// Sector counterpart of ProjectRingSectorPoints: it uses the same field layout without the
	/// inner radius and appends the projected centre, start and end points, in the same order
	/// DrawSectorGuide uses. Returns the centre before projection.
	/// </summary>
	private static PointF ProjectSectorPoints(Graphics graphics, PlotAreaMetrics metrics, Quadrilateral shape, bool useFront, ArrayList points)
	{
		double winX = 0.0;
		double winY = 0.0;
		double winZ = 0.0;
		float depth = useFront ? shape.X2 : shape.Y2;
		double startRadian = shape.X4 * Math.PI / 180.0;
		double endRadian = ((double) (shape.X4 + shape.Y4)) * Math.PI / 180.0;
		PointF center = new PointF(shape.X1, shape.Y1);
		PointF startPoint = new PointF(shape.X1 + (shape.Y3 * ((float) Math.Cos(startRadian))), shape.Y1 + (shape.Y3 * ((float) Math.Sin(startRadian))));
		PointF endPoint = new PointF(shape.X1 + (shape.Y3 * ((float) Math.Cos(endRadian))), shape.Y1 + (shape.Y3 * ((float) Math.Sin(endRadian))));
		GluInterop.GluProjectSafe(center.X, center.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		GluInterop.GluProjectSafe(startPoint.X, startPoint.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		GluInterop.GluProjectSafe(endPoint.X, endPoint.Y, depth, metrics.YValues, metrics.XValues, metrics.Indices, ref winX, ref winY, ref winZ);
		points.Add(new PointF((float) winX, metrics.Indices[3] - ((float) winY)));
		return center;
	}

}
