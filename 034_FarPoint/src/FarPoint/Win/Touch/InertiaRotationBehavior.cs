using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Represents the inertia behavior of rotation.
    /// </summary>
	/// <remarks>
	/// There are two ways of choosing desired deceleration: Either the DesiredDeceleration property is set directly, or it is calculated upon request, using the DesiredRotation property. 
	/// If both properties are set, the DesiredRotation property takes precedence.
	/// <para>Deceleration is the rate of change of velocity, which in this case is the same as the rate of change of rotation. 
	/// DesiredDeceleration describes how quickly the rotation should slow down once manipulation has ended. 
	/// If the desired deceleration is k, the rotative velocity per-tick must decelerate in a linear fashion, 
	/// with initial rotative velocity v and acceleration k, given by the formula:</para>
    /// <blockquote>
	/// if 0 &lt;= tick &lt; (v / k):<br/>
    /// rotative velocity at time tick = v * tick - (1/2) * k * tick^2
	/// <br/><br/>
    /// if (v / k) &gt; tick:<br/>
    /// rotative velocity at time tick = rotative velocity at time (v / k) 
    /// </blockquote>
    /// DesiredRotation can be thought of as the maximum rotative velocity that an item can retain during inertia. 
	/// If DesiredRotation is set, the deceleration becomes the solution to the formula.
    /// <blockquote>Deceleration = (v^2) / (2 * DesiredRotation)</blockquote>
    /// </remarks>
    /// <seealso cref="FarPoint.Win.Touch.InertiaRotationBehavior.DesiredRotation"/>
    /// <seealso cref="FarPoint.Win.Touch.InertiaRotationBehavior.DesiredDeceleration"/>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public sealed class InertiaRotationBehavior
    {
        /// <summary>
        /// Initial angular velocity in deg/ms, the v in v^2 / (2 * DesiredRotation).
        /// </summary>
        private double _rotationInitialVelocity;
        /// <summary>
        /// Fallback deceleration, returned only when neither desired value applies.
        /// </summary>
        private double _rotationInitialDeceleration;
        private float _desiredDeceleration;
        private float _desiredRotation;

		internal InertiaRotationBehavior(double initialRotationalVelocity)
        {
            // Both desired values start as NaN, meaning "not set", so new instances are
            // unconstrained.
            this.DesiredDeceleration = float.NaN;
            this.DesiredRotation = float.NaN;
			this._rotationInitialVelocity = initialRotationalVelocity;
        }

        /// <summary>
        /// DesiredRotation wins over DesiredDeceleration, and the fallback comes last. Example: v =
        /// 0.3 deg/ms and DesiredRotation = 90 give 0.09 / 2 / 90 = 0.0005 deg/ms^2.
        /// </summary>
        internal double Deceleration
        {
            get
            {
                // Zero rotation counts as unset, which avoids dividing by zero.
                if (!float.IsNaN(this.DesiredRotation) && this.DesiredRotation != 0)
                    return (_rotationInitialVelocity * _rotationInitialVelocity) / 2 / DesiredRotation;

                if (!float.IsNaN(this.DesiredDeceleration))
                    return this.DesiredDeceleration;

                return this._rotationInitialDeceleration;
            }
            set
            {
                // Only replaces the fallback. The getter ignores it whenever a desired value is
                // set.
                _rotationInitialDeceleration = value;
            }
        }

		/// <summary>
		/// Gets or sets the rate of change of the rotational velocity.
		/// </summary>
		/// <value>The rate of change of the rotational velocity, in degrees per millisecond squared[deg/ms^2].</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaRotationBehavior.DesiredRotation"/>
		public float DesiredDeceleration
		{
			get { return this._desiredDeceleration; }
			set { this._desiredDeceleration = value; }
		}

		/// <summary>
		/// Gets or sets the amount of rotation to occur over the course of inertia.
		/// 获取或设置在惯例过程中发生的轮换量。
		/// </summary>
		/// <value>The amount of rotation to occur over the course of inertia, in degrees.</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaRotationBehavior.DesiredDeceleration"/>
		public float DesiredRotation
		{
			get { return this._desiredRotation; }
			set { this._desiredRotation = value; }
		}

        /// <summary>
        /// Copies the velocity and the desired values but not the fallback deceleration.
        /// </summary>
        internal InertiaRotationBehavior Clone()
        {
            InertiaRotationBehavior result = new InertiaRotationBehavior(this._rotationInitialVelocity);
            result.DesiredDeceleration = this.DesiredDeceleration;
            result.DesiredRotation = this.DesiredRotation;
            return result;
        }

        /// <summary>
        /// Unconstrained only while both desired values are still NaN.
        /// </summary>
        internal bool IsUnconstrained
        {
            get
            {
                return float.IsNaN(this.DesiredDeceleration) && float.IsNaN(this.DesiredRotation);
            }
        }
    }
}
