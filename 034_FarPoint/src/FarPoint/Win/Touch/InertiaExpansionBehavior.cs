using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Represents the inertia behaviour of expansion.
    /// </summary>
    /// <remarks>
	/// There are two ways of choosing desired deceleration: Either the DesiredDeceleration property is set directly, or it is calculated upon request, 
	/// using the DesiredExpansion property. If both properties are set, the DesiredExpansion property takes precedence.
	/// <para>Deceleration is the rate of change of velocity, which in this case is the same as the rate of change of expansion factor. 
	/// DesiredDeceleration describes how quickly the expansion should slow down once expansion has ended. If the desired deceleration is k, 
	/// the expansion factors per-tick must decelerate in a linear fashion, with initial expansion velocity v and acceleration k, given by the formula:</para>
    /// <blockquote>
    /// if 0 &lt;= tick &lt; (v / k):<br/>
	/// expansion factor at time tick = v * tick - (1/2) * k * tick^2
    /// <br/><br/>
    /// if (v / k) &gt; tick:<br/>
    /// expansion factor at time tick = expansion factor at time (v / k) 
	/// </blockquote>
	/// DesiredExpansion can be thought of as the maximum expansion factor that an item can achieve during inertia. If DesiredExpansion is set, the deceleration becomes the solution to the formula.
    /// <blockquote>Deceleration = (v^2) / (2 * DesiredExpansion)</blockquote>
    /// </remarks>
    /// <seealso cref="FarPoint.Win.Touch.InertiaExpansionBehavior.DesiredExpansion"/>
    /// <seealso cref="FarPoint.Win.Touch.InertiaExpansionBehavior.DesiredDeceleration"/>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public sealed class InertiaExpansionBehavior
    {
        /// <summary>
        /// Initial expansion velocity, captured at construction and copied by Clone. It is the v in
        /// v^2 / (2 * DesiredExpansion).
        /// </summary>
        private double _expansionInitialExpansion;
        /// <summary>
        /// Fallback deceleration, used only when neither desired value yields a result.
        /// </summary>
        private double _expansionInitialDeceleration;
        private float _desiredDeceleration;
        private float _desiredExpansion;

        internal InertiaExpansionBehavior(double initialExpansion)
        {
            // NaN marks "not set" for both desired values, so a new instance starts unconstrained.
            this.DesiredDeceleration = float.NaN;
            this.DesiredExpansion = float.NaN;
            this._expansionInitialExpansion = initialExpansion;
        }

        /// <summary>
        /// Precedence is DesiredExpansion (when set and non-zero), then DesiredDeceleration, then
        /// the stored fallback. Example: v = 0.02 and DesiredExpansion = 0.5 give 0.0004 / 2 / 0.5
        /// = 0.0004.
        /// </summary>
        internal double Deceleration
        {
            get
            {
                // A zero expansion is treated as unset, which keeps it out of the divisor.
                if (!float.IsNaN(this.DesiredExpansion) && this.DesiredExpansion != 0)
                    return ((_expansionInitialExpansion * _expansionInitialExpansion)) / 2 / DesiredExpansion;

                if (!float.IsNaN(this.DesiredDeceleration))
                    return this.DesiredDeceleration;

                return _expansionInitialDeceleration;
            }
            set
            {
                // The setter only stores the fallback, so it has no effect while either desired
                // value is set.
                _expansionInitialDeceleration = value;
            }
        }

		/// <summary>
		/// Gets or sets the rate of change of the Expansion property.
		/// 获取或设置更改传播属性的比率。
		/// </summary>
		/// <value>The rate of change of the Expansion property, in units per millisecond squared[mm/ms^2].</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaExpansionBehavior.DesiredExpansion"/>
		public float DesiredDeceleration
		{
			get { return _desiredDeceleration; }
			set { _desiredDeceleration = value; }
		}

		/// <summary>
		/// Gets or sets the change in the Expansion property to occur over the course of inertia.
		/// </summary>
		/// <value>The amount of change in the Expansion property over the course of inertia.</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaExpansionBehavior.DesiredDeceleration"/>
		public float DesiredExpansion
		{
			get { return _desiredExpansion; }
			set { _desiredExpansion = value; }
		}

        /// <summary>
        /// Copies the velocity and both desired values. The fallback deceleration is not copied, so
        /// the clone starts with zero there.
        /// </summary>
        internal InertiaExpansionBehavior Clone()
        {
            InertiaExpansionBehavior result = new InertiaExpansionBehavior(this._expansionInitialExpansion);
            result.DesiredDeceleration = this.DesiredDeceleration;
            result.DesiredExpansion = this.DesiredExpansion;
            return result;
        }

        /// <summary>
        /// True only when both desired values are NaN. Setting either one to a number, zero
        /// included, makes the behavior constrained.
        /// </summary>
        internal bool IsUnconstrained
        {
            get
            {
                return float.IsNaN(this.DesiredDeceleration) && float.IsNaN(this.DesiredExpansion);
            }
        }
    }
}
