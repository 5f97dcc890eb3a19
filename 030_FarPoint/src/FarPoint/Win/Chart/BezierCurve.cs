/*
 * Stores two 3D end points as six read-only floats, set once in the constructor and only read back
 * through getters, so an instance never changes after it is built.
 */
namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of one 3D line piece between two points.
	/// </summary>
	internal class BezierCurve : GeometryBase
	{
		private readonly float x1;
		private readonly float y1;
		private readonly float z1;
		private readonly float x2;
		private readonly float y2;
		private readonly float z2;

		/// <summary>
		/// The end points are kept in the order given and not sorted, so X1 may be greater than X2.
		/// </summary>
		public BezierCurve(float x1, float y1, float z1, float x2, float y2, float z2)
		{
			this.x1 = x1;
			this.y1 = y1;
			this.z1 = z1;
			this.x2 = x2;
			this.y2 = y2;
			this.z2 = z2;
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
	}
}
