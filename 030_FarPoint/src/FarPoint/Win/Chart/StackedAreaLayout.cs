using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D stacked area series: the layout of each member series.
	/// </summary>
	internal class StackedAreaLayout : PrimitiveBase
	{
		private readonly List<AreaSeriesLayout> items = new List<AreaSeriesLayout>();

		public List<AreaSeriesLayout> Items
		{
			get { return this.items; }
		}
	}
}
