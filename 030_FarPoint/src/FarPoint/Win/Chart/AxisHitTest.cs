namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents the results of a axis hit test.
	/// </summary>
	public class AxisHitTest : HitTest
	{
		private PlotArea _plotArea;
		private AxisInfo.AxisType _axisType;
		private Axis _axis;

		/// <summary>
		/// Gets or Sets the <see cref="PlotArea"/>.
		/// </summary>
		public PlotArea PlotArea
		{
			get { return this._plotArea; }
			set { this._plotArea = value; }
		}

		/// <summary>
		/// Gets or Sets the <see cref="AxisInfo.AxisType"/>.
		/// </summary>
		public AxisInfo.AxisType Type
		{
			get { return this._axisType; }
			set { this._axisType = value; }
		}

		/// <summary>
		/// Gets or Sets the axis object.
		/// </summary>
		public Axis Axis
		{
			get { return this._axis; }
			set { this._axis = value; }
		}

		/// <summary>
		/// Initialize a <see cref="AxisHitTest"/>.
		/// </summary>
		/// <param name="plotArea">the <see cref="PlotArea"/> where to hit.</param>
		/// <param name="type">a <see cref="AxisInfo.AxisType"/> of the axis to hit.</param>
		/// <param name="axis">an <see cref="Axis"/> to hit.</param>
		public AxisHitTest(PlotArea plotArea, AxisInfo.AxisType type, Axis axis)
		{
			this.PlotArea = plotArea;
			this.Type = type;
			this.Axis = axis;
		}
	}
}
