using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D stacked point series: the layout of each member series.
	/// </summary>
	internal class StackedPointLayout : PrimitiveBase
	{
		private readonly ColumnSeriesModel[] items;

		public StackedPointLayout(int count)
		{
			this.items = new ColumnSeriesModel[count];
		}

		public ColumnSeriesModel[] Items
		{
			get { return this.items; }
		}
	}
}
