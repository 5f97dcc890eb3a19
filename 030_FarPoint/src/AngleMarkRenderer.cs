/*
 * Draws angle marks and arc bands with GDI+ from a LayoutMetrics record, and builds square
 * hit-test handles for the same shapes. All shapes share one geometry: FirstValue/SecondValue is
 * the centre, FifthValue/SixthValue are the outer x/y radii, ThirdValue/FourthValue are the inner
 * radii, SeventhValue is the start angle and SeventhValue+EighthValue is the end angle, in
 * degrees. DrawAngleMark and DrawArcMark each pick a private drawer. That drawer appends its key
 * points to the caller's ptList, draws the straight edges, then traces the curved edges through
 * DrawArc. The Collect methods recompute the same points on their own to place handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class AngleMarkRenderer
{
	private static void DrawSimpleAngle(Graphics g, Color penColor, LayoutMetrics ap, ArrayList ptList)
	{
		// Although named sweepAngle, this is the end angle in degrees (start plus EighthValue),
		// which is what DrawArc takes as endang.
		float sweepAngle = ap.SeventhValue + ap.EighthValue;
		double num = (double)ap.SeventhValue * 3.141592653589793 / 180.0;
		double num2 = (double)sweepAngle * 3.141592653589793 / 180.0;
		PointF pointF = new PointF(ap.FirstValue, ap.SecondValue);
		// Y is subtracted because screen y grows downward, so positive angles turn
		// counterclockwise on screen; e.g. start 90 with SixthValue 20 puts this point 20 units
		// above the centre.
		PointF pointF2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num));
		PointF pointF3 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num2), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num2));
		// ptList receives points in a fixed order: centre, outer start, outer end.
		ptList.Add(pointF);
		ptList.Add(pointF2);
		ptList.Add(pointF3);
		using (Pen pen = new Pen(penColor, 1f))
		{
			g.DrawLine(pen, pointF, pointF2);
			g.DrawLine(pen, pointF, pointF3);
			// The arc follows the outer ellipse from pointF2 toward the end angle in 4-degree
			// steps.
			AngleMarkRenderer.DrawArc(g, pen, new PointF(ap.FirstValue, ap.SecondValue), pointF2, ap.FifthValue, ap.SixthValue, ap.SeventhValue, sweepAngle, 4f);
		}
	}

	private static void DrawDoubleAngle(Graphics g, Color penColor, LayoutMetrics ap, ArrayList ptList)
	{
		float sweepAngle = ap.SeventhValue + ap.EighthValue;
		double num = (double)ap.SeventhValue * 3.141592653589793 / 180.0;
		double num2 = (double)sweepAngle * 3.141592653589793 / 180.0;
		PointF pointF = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num));
		PointF pointF2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num2), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num2));
		// Inner points use ThirdValue/FourthValue on the same two angles, so each lies on the same
		// ray as its outer counterpart.
		PointF pointF3 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos(num), ap.SecondValue - ap.FourthValue * (float)Math.Sin(num));
		PointF pointF4 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos(num2), ap.SecondValue - ap.FourthValue * (float)Math.Sin(num2));
		// ptList order here is outer start, outer end, inner start, inner end.
		ptList.Add(pointF);
		ptList.Add(pointF2);
		ptList.Add(pointF3);
		ptList.Add(pointF4);
		using (Pen pen = new Pen(penColor, 1f))
		{
			// These radial edges join outer to inner at each end; the two arcs below close the
			// band.
			g.DrawLine(pen, pointF2, pointF4);
			g.DrawLine(pen, pointF, pointF3);
			float gap = 4f;
			PointF center = new PointF(ap.FirstValue, ap.SecondValue);
			AngleMarkRenderer.DrawArc(g, pen, center, pointF, ap.FifthValue, ap.SixthValue, ap.SeventhValue, sweepAngle, gap);
			AngleMarkRenderer.DrawArc(g, pen, center, pointF3, ap.ThirdValue, ap.FourthValue, ap.SeventhValue, sweepAngle, gap);
		}
	}

	private static void DrawArcBand(Graphics g, Color penColor, LayoutMetrics ap, ArrayList ptList)
	{
		float sweepAngle = ap.SeventhValue + ap.EighthValue;
		double num = (double)ap.SeventhValue * 3.141592653589793 / 180.0;
		double num2 = (double)sweepAngle * 3.141592653589793 / 180.0;
		PointF pointF = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num));
		PointF pointF2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num2), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num2));
		PointF pointF3 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos(num), ap.SecondValue - ap.FourthValue * (float)Math.Sin(num));
		PointF pointF4 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos(num2), ap.SecondValue - ap.FourthValue * (float)Math.Sin(num2));
		ptList.Add(pointF);
		ptList.Add(pointF2);
		ptList.Add(pointF3);
		ptList.Add(pointF4);
		// For each whole quarter turn strictly inside the span, adds an outer point stepped back
		// from the end and an inner point stepped forward from the start, outer first. Example:
		// start 0, EighthValue 200 gives steps of 90 and 180 (270 exceeds 200). That adds outer
		// points at 110 and 20 degrees and inner points at 90 and 180 degrees.
		for (double num3 = 1.5707963267948966; num3 < Math.Abs(num2 - num); num3 += 1.5707963267948966)
		{
			PointF item = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos(num + num3), ap.SecondValue - ap.FourthValue * (float)Math.Sin(num + num3));
			PointF item2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos(num2 - num3), ap.SecondValue - ap.SixthValue * (float)Math.Sin(num2 - num3));
			ptList.Add(item2);
			ptList.Add(item);
		}
		using (Pen pen = new Pen(penColor, 1f))
		{
			// Drawing matches DrawDoubleAngle; only the extra ptList points differ.
			g.DrawLine(pen, pointF2, pointF4);
			g.DrawLine(pen, pointF, pointF3);
			float gap = 4f;
			PointF center = new PointF(ap.FirstValue, ap.SecondValue);
			AngleMarkRenderer.DrawArc(g, pen, center, pointF, ap.FifthValue, ap.SixthValue, ap.SeventhValue, sweepAngle, gap);
			AngleMarkRenderer.DrawArc(g, pen, center, pointF3, ap.ThirdValue, ap.FourthValue, ap.SeventhValue, sweepAngle, gap);
		}
	}

	/// <summary>
	/// Traces an elliptical arc as straight segments gap degrees apart, starting from startPt, and
	/// returns the last point reached. The loop runs only when startang &lt;= endang - 1, so a
	/// negative sweep or one under one degree draws nothing.
	/// </summary>
	private static PointF DrawArc(Graphics g, Pen pen, PointF center, PointF startPt, float xrad, float yrad, float startang, float endang, float gap)
	{
		PointF pointF = startPt;
		for (float num = startang + gap; num <= endang + gap - 1f; num += gap)
		{
			// Clamping the loop variable makes the last segment land exactly on endang and also
			// ends the loop, because endang+gap then fails the test. Example: start 0, end 10, gap
			// 4 draws to 4, then 8, then 12 clamped to 10. With end 8.5 the limit is 11.5, so 12
			// fails and the last segment ends at 8.
			num = Math.Min(num, endang);
			PointF pointF2 = new PointF(center.X + xrad * (float)Math.Cos((double)num * 3.141592653589793 / 180.0), center.Y - yrad * (float)Math.Sin((double)num * 3.141592653589793 / 180.0));
			g.DrawLine(pen, pointF, pointF2);
			pointF = pointF2;
		}
		return pointF;
	}

	internal static void DrawAngleMark(Graphics g, Color penColor, LayoutMetrics ap, ArrayList ptList)
	{
		if (ap != null)
		{
			// Zero inner radii select the plain wedge with edges from the centre; any non-zero
			// inner radius selects the two-arc band. A null ap draws nothing.
			if (ap.ThirdValue == 0f && ap.FourthValue == 0f)
			{
				AngleMarkRenderer.DrawSimpleAngle(g, penColor, ap, ptList);
				return;
			}
			AngleMarkRenderer.DrawDoubleAngle(g, penColor, ap, ptList);
		}
	}

	internal static void DrawArcMark(Graphics g, Color penColor, LayoutMetrics ap, ArrayList ptList)
	{
		if (ap != null)
		{
			// Always uses the band form, which also adds quarter-turn points to ptList.
			AngleMarkRenderer.DrawArcBand(g, penColor, ap, ptList);
		}
	}

	internal static RectangleF CreateHandleRect(PointF pt, float size)
	{
		// Square of side size centred on pt; e.g. pt (10,10) with size 6 gives (7,7,6,6).
		return new RectangleF(pt.X - size / 2f, pt.Y - size / 2f, size, size);
	}

	internal static PointF CollectSimpleHandles(LayoutMetrics ap, float hotSpotSize, List<RectangleF> ptRectList, PointF pFrame)
	{
		PointF pointF = new PointF(ap.FirstValue, ap.SecondValue);
		PointF pointF2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos((double)ap.SeventhValue * 3.141592653589793 / 180.0), ap.SecondValue - ap.SixthValue * (float)Math.Sin((double)ap.SeventhValue * 3.141592653589793 / 180.0));
		PointF pointF3 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0), ap.SecondValue - ap.SixthValue * (float)Math.Sin((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0));
		ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF, hotSpotSize));
		// The centre handle is always added. The outer handles are added only when pFrame is
		// non-empty and not exactly equal to the outer start point, using exact float comparison.
		// The method returns the centre.
		if (pFrame != PointF.Empty && pointF2 != pFrame)
		{
			ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF2, hotSpotSize));
			ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF3, hotSpotSize));
		}
		return pointF;
	}

	internal static PointF CollectDoubleHandles(LayoutMetrics ap, float hotSpotSize, List<RectangleF> ptRectList, PointF pFrame)
	{
		PointF pointF = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos((double)ap.SeventhValue * 3.141592653589793 / 180.0), ap.SecondValue - ap.SixthValue * (float)Math.Sin((double)ap.SeventhValue * 3.141592653589793 / 180.0));
		PointF pointF2 = new PointF(ap.FirstValue + ap.FifthValue * (float)Math.Cos((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0), ap.SecondValue - ap.SixthValue * (float)Math.Sin((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0));
		PointF pointF3 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos((double)ap.SeventhValue * 3.141592653589793 / 180.0), ap.SecondValue - ap.FourthValue * (float)Math.Sin((double)ap.SeventhValue * 3.141592653589793 / 180.0));
		PointF pointF4 = new PointF(ap.FirstValue + ap.ThirdValue * (float)Math.Cos((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0), ap.SecondValue - ap.FourthValue * (float)Math.Sin((double)(ap.SeventhValue + ap.EighthValue) * 3.141592653589793 / 180.0));
		ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF, hotSpotSize));
		ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF2, hotSpotSize));
		// Outer handles are always added; inner handles need a non-empty pFrame that differs
		// exactly from the outer end point.
		if (pFrame != PointF.Empty && pFrame != pointF2)
		{
			ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF3, hotSpotSize));
			ptRectList.Add(AngleMarkRenderer.CreateHandleRect(pointF4, hotSpotSize));
		}
		// Returns the inner end point when pFrame is empty, otherwise the outer end point.
		if (pFrame == PointF.Empty)
		{
			return pointF4;
		}
		return pointF2;
	}
}
