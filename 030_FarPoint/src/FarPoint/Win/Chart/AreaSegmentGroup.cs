using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of the 3D area pieces between one point and the next.
	/// </summary>
	internal class AreaSegmentGroup : SeriesPointBase
	{
		private readonly AreaSegment2[] segments;

		public AreaSegmentGroup(int count, int pointIndex)
		{
			this.segments = new AreaSegment2[count];
			this.PointIndex = pointIndex;
		}

		public AreaSegment2[] Segments
		{
			get { return this.segments; }
		}
	}
}
