using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D stacked line series: the layout of each member series.
	/// </summary>
	internal class StackedLineLayout : PrimitiveBase
	{
		private readonly LineLayout[] items;

		public StackedLineLayout(int count)
		{
			this.items = new LineLayout[count];
		}

		public LineLayout[] Items
		{
			get { return this.items; }
		}
	}
}
