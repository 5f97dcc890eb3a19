namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of one 3D bar: two opposite corners (the base at the first, the value at the second) and the ratios of the bar shape at the base and at the top.
	/// </summary>
	internal class BarPoint : SeriesPointBase
	{
		private readonly float x1;
		private readonly float y1;
		private readonly float z1;
		private readonly float x2;
		private readonly float y2;
		private readonly float z2;
		private readonly float startRatio;
		private readonly float endRatio;
		private bool isVisible = true;

		public BarPoint(float x1, float y1, float z1, float x2, float y2, float z2, float startRatio, float endRatio, int pointIndex)
		{
			this.x1 = x1;
			this.y1 = y1;
			this.z1 = z1;
			this.x2 = x2;
			this.y2 = y2;
			this.z2 = z2;
			this.startRatio = startRatio;
			this.endRatio = endRatio;
			this.PointIndex = pointIndex;
		}

		public float X1
		{
			get { return this.x1; }
		}

		public float Y1
		{
			get { return this.y1; }
		}

		public float Z1
		{
			get { return this.z1; }
		}

		public float X2
		{
			get { return this.x2; }
		}

		public float Y2
		{
			get { return this.y2; }
		}

		public float Z2
		{
			get { return this.z2; }
		}

		public float StartRatio
		{
			get { return this.startRatio; }
		}

		public float EndRatio
		{
			get { return this.endRatio; }
		}
	
		/// <summary>Whether the bar lies inside the plot; a bar outside gets no label.</summary>
		public bool IsVisible
		{
			get { return this.isVisible; }
			set { this.isVisible = value; }
		}
	}
}
