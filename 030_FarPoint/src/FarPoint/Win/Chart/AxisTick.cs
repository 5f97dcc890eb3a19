namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of one 3D axis label box.
	/// </summary>
	internal class AxisTick : AxisElement
	{
		public AxisTick(float x1, float y1, float z1, float x2, float y2, float z2)
			: base(x1, y1, z1, x2, y2, z2)
		{
		}
	}
}
