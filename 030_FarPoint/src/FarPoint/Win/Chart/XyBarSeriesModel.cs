using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D XY point series: the marker box and label of each point.
	/// </summary>
	internal class XyBarSeriesModel : PrimitiveBase
	{
		private readonly Arrow2[] markers;
		private readonly PaddedTextElement[] labels;

		public XyBarSeriesModel(int count)
		{
			this.markers = new Arrow2[count];
			this.labels = new PaddedTextElement[count];
		}

		public Arrow2[] Markers
		{
			get { return this.markers; }
		}

		public PaddedTextElement[] Labels
		{
			get { return this.labels; }
		}
	}
}
