using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D stacked bar series: the layout of each member series.
	/// </summary>
	internal class BarLayout2 : PrimitiveBase
	{
		private readonly BarLayout[] items;

		public BarLayout2(int count)
		{
			this.items = new BarLayout[count];
		}

		public BarLayout[] Items
		{
			get { return this.items; }
		}
	}
}
