using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of a 3D high-low-close series: the high-low line, close tick and label of each point.
	/// </summary>
	internal class HighLowCloseGeometry : PrimitiveBase
	{
		private readonly BoxPoint[] highLowLines;
		private readonly BoxPoint[] closeTicks;
		private readonly PaddedTextElement[] labels;

		public HighLowCloseGeometry(int count)
		{
			this.highLowLines = new BoxPoint[count];
			this.closeTicks = new BoxPoint[count];
			this.labels = new PaddedTextElement[count];
		}

		public BoxPoint[] HighLowLines
		{
			get { return this.highLowLines; }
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
