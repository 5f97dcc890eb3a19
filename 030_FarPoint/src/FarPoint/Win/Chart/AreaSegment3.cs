namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of one 3D area segment between two neighbouring points: at each end the
	/// index position, the high and low values and the depth.
	/// </summary>
	internal class AreaSegment3 : SeriesPointBase
	{
		private readonly float x1;
		private readonly float yHigh1;
		private readonly float yLow1;
		private readonly float z1;
		private readonly float x2;
		private readonly float yHigh2;
		private readonly float yLow2;
		private readonly float z2;

		public AreaSegment3(float x1, float yHigh1, float yLow1, float z1, float x2, float yHigh2, float yLow2, float z2, int pointIndex)
		{
			this.x1 = x1;
			this.yHigh1 = yHigh1;
			this.yLow1 = yLow1;
			this.z1 = z1;
			this.x2 = x2;
			this.yHigh2 = yHigh2;
			this.yLow2 = yLow2;
			this.z2 = z2;
			this.PointIndex = pointIndex;
		}

		public float X1
		{
			get { return this.x1; }
		}

		public float YHigh1
		{
			get { return this.yHigh1; }
		}

		public float YLow1
		{
			get { return this.yLow1; }
		}

		public float Z1
		{
			get { return this.z1; }
		}

		public float X2
		{
			get { return this.x2; }
		}

		public float YHigh2
		{
			get { return this.yHigh2; }
		}

		public float YLow2
		{
			get { return this.yLow2; }
		}

		public float Z2
		{
			get { return this.z2; }
		}
	}
}
