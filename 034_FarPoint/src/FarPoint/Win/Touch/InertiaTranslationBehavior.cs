using System;
using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Represents the inertia behavior of translation.
    /// </summary>
	/// <remarks>
	/// There are two ways of choosing desired deceleration: Either the DesiredDeceleration property is set directly, or it is calculated upon request,
	/// using the DesiredDisplacement property. If both properties are set, the DesiredDisplacement property takes precedence.
	/// <para>Deceleration is the rate of change of velocity. DesiredDeceleration describes how quickly the translating should slow down once translating has ended. 
	/// If the desired deceleration is k, the translating velocity per-tick must decelerate in a linear fashion, 
	/// with initial velocity v and deceleration k, given by the formula:</para>
    /// <blockquote>
	/// if 0 &lt;= tick &lt; (v / k):<br/>
    /// translating velocity at time tick = v * tick - (1/2) * k * tick^2
	/// <br/><br/>
    /// if (v / k) &gt; tick:<br/>
    /// translating velocity at time tick = translating velocity at time (v / k) 
	/// </blockquote>
    /// DesiredDisplacement can be thought of as the maximum translation that an item can achieve during inertia.
	/// If DesiredDisplacement is set, the deceleration becomes the solution to the formula.
    /// <blockquote>Deceleration = (v^2) / (2 * DesiredDisplacement)</blockquote>
    /// </remarks>
    /// <seealso cref="FarPoint.Win.Touch.InertiaTranslationBehavior.DesiredDisplacement"/>
    /// <seealso cref="FarPoint.Win.Touch.InertiaTranslationBehavior.DesiredDeceleration"/>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public sealed class InertiaTranslationBehavior
    {
        /// <summary>
        /// Initial velocity components. The sign is dropped wherever they are used below.
        /// </summary>
        private double _x;
        private double _y;
        /// <summary>
        /// Length of the velocity vector, computed once in the constructor. Example: (3, 4) gives
        /// 5.
        /// </summary>
        private double _modulus;
        /// <summary>
        /// Backing fields for DisplacementX and DisplacementY. Despite the names, they hold the
        /// per-axis decelerations that Update computes.
        /// </summary>
        private double _deceleration1;
        private double _deceleration2;
        /// <summary>
        /// The NaN initializers make a fresh instance unconstrained, with no desired value set.
        /// </summary>
        private double _clonedDesiredDeceleration = double.NaN;
        private double _clonedDesiredDisplacement = double.NaN;
        private double _initialDeceleration = double.NaN;

        internal InertiaTranslationBehavior(double x, double y)
        {
            this._x = x;
            this._y = y;
            // Per-axis results start at zero until a desired value or Deceleration is set.
            this.DisplacementX = 0;
            this.DisplacementY = 0;
            this._modulus = Math.Sqrt(this._x * this._x + this._y * this._y);
        }

		/// <summary>
		/// Gets or sets the rate of change of the translation velocity.
		/// 获取或设置转换速度的更改速率。
		/// </summary>
		/// <value>The rate of change of the translation velocity, in units per millisecond squared[mm/ms^2].</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaTranslationBehavior.DesiredDisplacement"/>
		public float DesiredDeceleration
		{
			get { return (float)_clonedDesiredDeceleration; }
			// Every write recomputes the per-axis values. This keeps DisplacementX and
			// DisplacementY consistent with the latest setting.
			set { _clonedDesiredDeceleration = value; Update(); }
		}

		/// <summary>
		/// Gets or sets the amount of translation to occur over the course of inertia.
		/// 获取或设置在惯例过程中发生的翻译数量。
		/// </summary>
		/// <value>The amount of translation to occur over the course of inertia.</value>
		/// <seealso cref="FarPoint.Win.Touch.InertiaTranslationBehavior.DesiredDeceleration"/>
		public float DesiredDisplacement
		{
			get { return (float)_clonedDesiredDisplacement; }
			// Also recomputes through Update. A displacement that is set and non-zero takes
			// precedence over the deceleration.
			set { _clonedDesiredDisplacement = value; Update(); }
		}

        /// <summary>
        /// Returns the fallback while unconstrained, otherwise DesiredDeceleration. When only
        /// DesiredDisplacement is set, that value is NaN, although Update still derives the axes
        /// from the displacement.
        /// </summary>
        internal double Deceleration
        {
            get
            {
                if (IsUnconstrained)
                    return _initialDeceleration;
                
				return DesiredDeceleration;
            }
            set
            {
                // Stores the fallback and recomputes, so a deceleration assigned here spreads
                // across the axes whenever no displacement is set.
                _initialDeceleration = value;
                Update();
            }
        }

        /// <summary>
        /// Splits the total deceleration between the axes in proportion to each velocity component.
        /// For displacement: 0.5 * |v| * |vx| / D. With (3, 4) and D = 100 this gives X = 0.075 and
        /// Y = 0.1. For deceleration: k * |vx| / |v|. With k = 0.01 this gives X = 0.006 and Y =
        /// 0.008.
        /// </summary>
        private void Update()
        {
            if (!float.IsNaN(this.DesiredDisplacement) && this.DesiredDisplacement != 0)
            {
                DisplacementX = 0.5 * this._modulus * Math.Abs(this._x) / DesiredDisplacement;
                DisplacementY = 0.5 * this._modulus * Math.Abs(this._y) / DesiredDisplacement;
                return;
            }

            if (!double.IsNaN(Deceleration) && Deceleration != 0)
            {
                DisplacementX = Deceleration * Math.Abs(this._x) / this._modulus;
                DisplacementY = Deceleration * Math.Abs(this._y) / this._modulus;
                return;
            }

            // With nothing usable set, or with zero values, both axes get no deceleration.
            DisplacementX = 0;
            DisplacementY = 0;
        }

        internal double DisplacementX
        {
            get { return _deceleration1;  }
            private set { _deceleration1 = value; }
        }

        internal double DisplacementY
        {
            get { return _deceleration2; }
            private set { _deceleration2 = value; }
        }

        /// <summary>
        /// Setting DesiredDeceleration first and DesiredDisplacement second leaves the result from
        /// the displacement branch whenever a displacement was set. The fallback deceleration is
        /// not copied.
        /// </summary>
        internal InertiaTranslationBehavior Clone()
        {
            InertiaTranslationBehavior result = new InertiaTranslationBehavior(this._x, this._y);
            result.DesiredDeceleration = this.DesiredDeceleration;
            result.DesiredDisplacement = this.DesiredDisplacement;
            return result;
        }

        internal bool IsUnconstrained
        {
            get
            {
                return float.IsNaN(this.DesiredDeceleration) && float.IsNaN(this.DesiredDisplacement);
            }
        }
    }
}
