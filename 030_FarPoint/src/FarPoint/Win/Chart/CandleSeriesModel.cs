using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D open-high-low-close series: the high-low line, open tick, close tick and label of each point.
	/// </summary>
	internal class CandleSeriesModel : PrimitiveBase
	{
		private readonly BoxPoint[] highLowLines;
		private readonly BoxPoint[] openTicks;
		private readonly BoxPoint[] closeTicks;
		private readonly PaddedTextElement[] labels;

		public CandleSeriesModel(int count)
		{
			this.highLowLines = new BoxPoint[count];
			this.openTicks = new BoxPoint[count];
			this.closeTicks = new BoxPoint[count];
			this.labels = new PaddedTextElement[count];
		}

		public BoxPoint[] HighLowLines
		{
			get { return this.highLowLines; }
		}

		public BoxPoint[] OpenTicks
		{
			get { return this.openTicks; }
		}

		public BoxPoint[] CloseTicks
		{
			get { return this.closeTicks; }
		}

		public PaddedTextElement[] Labels
		{
			get { return this.labels; }
		}

		public int Count
		{
			get { return this.labels.Length; }
		}
	}
}
