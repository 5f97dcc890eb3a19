using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Contains the manipulation velocity values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The manipulation delta values represent the amount of manipulation that has occurred between now and the value of the ManipulationDelta event argument's CanStartInertia property.</para>
    /// <para><b>Linear</b> velocity is defined to be in the manipulation container's coordinate
    /// system including any rendering transformations. Units of this velocity are expressed in device
    /// independent pixels per millisecond[dips/ms].</para>
    /// <para><b>Angle</b> velocity is defined to be in degrees per millisecond[deg/ms]. Like other
    /// velocities, this is in the manipulation container's coordinate system, including any
    /// rendering transformations.</para>
    /// <para><b>Expansion</b> velocity, defined in the manipulation containers coordinate system,
    /// is a unitless value that represents the rate of change of the ExpansionBy property per millisecond.
    /// Because Expansion is unitless, there is no associated scale factor for velocity, making this
    /// quantity vector-less.</para>
    /// </remarks>
    /// <seealso cref="FarPoint.Win.Touch.ManipulationDelta"/>
    [ComponentModel.TypeConverter(typeof(ComponentModel.ExpandableObjectConverter))]
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
	public class ManipulationVelocities
	{
        /// <summary>
        /// Source of the lazy values. It is null when the second constructor was used, but then all
        /// three caches are already filled.
        /// </summary>
        private MotionSampleBuffer _interopVelocities;
        /// <summary>
        /// Nullable caches: each component is computed at most once per instance.
        /// </summary>
        private PointF? _linearCache;
        private float? _angularCache;
        private float? _expansionCache;

        internal ManipulationVelocities(MotionSampleBuffer velocities)
		{
			this._interopVelocities = velocities;
		}

	    /// <summary>
	    /// Pre-computed values are narrowed to float here, so precision beyond float is lost.
	    /// </summary>
	    internal ManipulationVelocities(double linear_x, double linear_y, double angular, double expansion)
		{
			this._linearCache = new PointF((float)linear_x, (float)linear_y);
			this._angularCache = (float)angular;
			this._expansionCache = (float)expansion;
		}
	
		/// <summary>
		/// Gets the linear component of a manipulation velocities. 
		/// 获取操作速度的线性分量。
		/// </summary>
		/// <value>A <b>PointF</b> structure whose horizontal and vertical components define the vector.</value>
		public PointF Linear
		{
			get
			{
				// The first read computes both linear axes from the sample buffer together. Later
				// reads return the cached pair, even if the buffer has since changed.
				if (!this._linearCache.HasValue)
					this._linearCache = new PointF(
						(float)this._interopVelocities.ComputeVelocity(MotionAxis.LinearX),
						(float)this._interopVelocities.ComputeVelocity(MotionAxis.LinearY));
				return this._linearCache.Value;
			}
		}
		
		/// <summary>
		/// Gets the angular component of a manipulation velocities.
		/// </summary>
		/// <value>The angular velocity, in degrees per millisecond[deg/ms].</value>
		public float Angular
		{
			get
			{
				// Computed on first access only, like Linear.
				if(!this._angularCache.HasValue)
					this._angularCache = 
						(float) this._interopVelocities.ComputeVelocity(MotionAxis.Angular);
						
				return this._angularCache.Value;
				
			}
		}
		
		/// <summary>
		/// Gets the expansion component of a manipulation velocity.
		/// </summary>
		/// <value>The expansion velocity in the range of [0.0f, 1.0]f, corresponding to the percentage of expansion per millisecond.
		/// Because it is a ratio, the expansion velocity is unitless.
		/// </value>
		public float Expansion
		{
			get
			{
				// Cached after the first read. Values are whatever the buffer computes, and no
				// clamping to the documented range is done here.
				if (!this._expansionCache.HasValue)
					this._expansionCache =
						(float)this._interopVelocities.ComputeVelocity(MotionAxis.Expansion);

				return this._expansionCache.Value;

			}
		}		
    }
}
