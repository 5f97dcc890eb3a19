using System.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
    /// <summary>
    /// Represents the pivot of the manipulation, when manipulation consist of rotation or scaling, or both.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    [ComponentModel.Browsable(false)]
    public sealed class ManipulationPivot
	{
		/// <summary>
		/// The parameterless constructor leaves Center at (0, 0) and Radius at 0.
		/// </summary>
		private Point _center;
		private float _radius;

		/// <summary>
		/// Initializes a new instance of the ManipulationPivot class.
		/// </summary>
		public ManipulationPivot()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the ManipulationPivot class with the specified center of rotation and radius.
		/// </summary>
		/// <param name="center">The center of rotation in screen coordinates.</param>
		/// <param name="radius">The radius for the manipulation in device-independent units (1/96th inch per unit).</param>
		public ManipulationPivot(Point center, double radius)
		{
			this.Center = center;
			// Narrowed from double to float for storage.
			this.Radius = (float) radius;
		}
		
		/// <summary>
		/// Gets or sets the center of rotation.
		/// </summary>
		/// <value>The center of rotation as a <see cref="Point"/> structure or a <see cref="PointF"/> structure.</value>
		public Point Center
		{
			get { return _center; }
			set { _center = value; }
		}
		
		/// <summary>
		/// Gets or sets the radius of the pivot inside which the touch manipulation will not be affected by the central points of movement.
		/// </summary>
		/// <value>The radius as a <see cref="float"/> value.</value>
		public float Radius
		{
			get { return this._radius; }
			// No range check: negative values are stored unchanged.
			set { this._radius = value; }
		}
	}
}
