using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D bar series: a box and a label per point.
	/// </summary>
	internal class BarLayout : PrimitiveBase
	{
		private readonly BarPoint[] points;
		private readonly PaddedTextElement[] labels;

		public BarLayout(int count)
		{
			this.points = new BarPoint[count];
			this.labels = new PaddedTextElement[count];
		}

		public BarPoint[] Points
		{
			get { return this.points; }
		}

		public PaddedTextElement[] Labels
		{
			get { return this.labels; }
		}

		public int Count
		{
			get { return this.points.Length; }
		}
	}
}
