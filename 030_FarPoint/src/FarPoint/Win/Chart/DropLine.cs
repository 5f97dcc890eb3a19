namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of one 3D drop line: the point it falls from and the base value it falls to.
	/// </summary>
	internal class DropLine : GeometryBase
	{
		private readonly float x;
		private readonly float y;
		private readonly float z;
		private readonly float baseY;

		public DropLine(float x, float y, float z, float baseY)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.baseY = baseY;
		}

		public float X
		{
			get { return this.x; }
		}

		public float Y
		{
			get { return this.y; }
		}

		public float Z
		{
			get { return this.z; }
		}

		public float BaseY
		{
			get { return this.baseY; }
		}
	}
}
