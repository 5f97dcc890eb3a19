namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base of the render information of one data point element.
	/// </summary>
	internal class SeriesPointBase : GeometryBase
	{
		private int pointIndex = -1;

		/// <summary>The index of the data point the element belongs to; -1 when none is set.</summary>
		public int PointIndex
		{
			get { return this.pointIndex; }
			set { this.pointIndex = value; }
		}
	}
}
