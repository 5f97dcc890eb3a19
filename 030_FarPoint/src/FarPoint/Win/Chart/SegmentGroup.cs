using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of the 3D line pieces between two neighbouring points of an XY line; each piece keeps its two corners in the slots of an Extent (x1, y1, z1, x2, y2, z2).
	/// </summary>
	internal class SegmentGroup : GeometryBase
	{
		private readonly Extent[] curves;

		public SegmentGroup(int count)
		{
			this.curves = new Extent[count];
		}

		public Extent[] Curves
		{
			get { return this.curves; }
		}
	}
}
