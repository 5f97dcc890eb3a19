using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Render information of the label boxes of a 3D axis whose labels are drawn one by one
	/// (radial and polar axes); the selection overlay marks each box.
	/// </summary>
	internal class AxisTickGroup : AxisElement
	{
		private readonly List<AxisTick> items = new List<AxisTick>();
		private readonly float scale;

		/// <summary>
		/// The scale is the ratio of the device resolution to 96 dpi the boxes were measured at.
		/// </summary>
		public AxisTickGroup(float scale)
			: base(0f, 0f, 0f, 0f, 0f, 0f)
		{
			this.scale = scale;
		}

		public List<AxisTick> Items
		{
			get { return this.items; }
		}

		public float Scale
		{
			get { return this.scale; }
		}
	}
}
