using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of the 3D line pieces between one point and the next (one piece, or eight along a smoothed line).
	/// </summary>
	internal class LineSegment2 : SeriesPointBase
	{
		private readonly BezierCurve[] curves;

		public LineSegment2(int count, int pointIndex)
		{
			this.curves = new BezierCurve[count];
			this.PointIndex = pointIndex;
		}

		public BezierCurve[] Curves
		{
			get { return this.curves; }
		}
	}
}
