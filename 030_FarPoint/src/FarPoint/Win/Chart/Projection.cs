using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Projection.
	/// </summary>
	[Serializable]
    [global::System.ComponentModel.EditorAttribute(typeof(global::FarPoint.Win.Chart.Design.ProjectionEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
    [TypeConverterAttribute(typeof(Design.ProjectionConverter))]
	public class Projection
	{
		/// <summary>
		/// Projection constructor.
		/// </summary>
		public Projection()
		{
		}
	}
	
	/// <summary>
	/// ObliqueProjection.
	/// </summary>
	[Serializable]
	public class ObliqueProjection : Projection
	{
		/// <summary>
		/// ObliqueProjection constructor.
		/// </summary>
		public ObliqueProjection() : base()
		{
		}
	}
	
	/// <summary>
	/// OrthogonalProjection.
	/// </summary>
	[Serializable]
	public class OrthogonalProjection : Projection
	{
		/// <summary>
		/// Orthogonal constructor.
		/// </summary>
		public OrthogonalProjection() : base() 
		{
		}
	}
	
	/// <summary>
	/// PerspectiveProjection.
	/// </summary>
	[Serializable]
	public class PerspectiveProjection : Projection
	{
		/// <summary>
		/// PerspectiveAngle.
		/// </summary>
		private float _angle;

		/// <summary>
		/// PerspectiveProjection constructor.
		/// </summary>
		public PerspectiveProjection(
			float perspectiveAngle
			)
		{
			// The angle must lie in (0, 100]; 0 itself is rejected while 100 is allowed.
			if (!(0.0f < perspectiveAngle && perspectiveAngle <= 100.0f))
			{
				throw new ArgumentOutOfRangeException("perspectiveAngle");
			}
			// The angle is fixed at construction, since PerspectiveAngle has no setter.
			this._angle = perspectiveAngle;
		}		

		/// <summary>
		/// PerspectiveAngle
		/// </summary>
		[ResourceKey("PerspectiveAngle")]
		public float PerspectiveAngle
		{
			get
			{
				return this._angle;
			}
		}

    }
}
