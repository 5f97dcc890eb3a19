using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D clustered bar series: the layout of each member series.
	/// </summary>
	internal class ClusteredBarLayout : PrimitiveBase
	{
		private readonly BarLayout[] layouts;

		public ClusteredBarLayout(int count)
		{
			this.layouts = new BarLayout[count];
		}

		public BarLayout[] Layouts
		{
			get { return this.layouts; }
		}
	}
}
