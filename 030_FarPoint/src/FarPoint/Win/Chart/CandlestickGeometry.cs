using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D candlestick series: the wick, body and label of each point.
	/// </summary>
	internal class CandlestickGeometry : PrimitiveBase
	{
		private readonly BoxPoint[] wicks;
		private readonly CandleBodySegment[] bodies;
		private readonly PaddedTextElement[] labels;

		public CandlestickGeometry(int count)
		{
			this.wicks = new BoxPoint[count];
			this.bodies = new CandleBodySegment[count];
			this.labels = new PaddedTextElement[count];
		}

		public BoxPoint[] Wicks
		{
			get { return this.wicks; }
		}

		public CandleBodySegment[] Bodies
		{
			get { return this.bodies; }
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
