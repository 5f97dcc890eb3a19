using System;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a <see cref="Marker"/> drawn as one of the built-in shapes, the given size in
	/// points across.
	/// </summary>
	[Serializable]
	public class BuiltinMarker : Marker
	{
		private MarkerShape shape;
		private float size;

		/// <summary>
		/// Creates an instance of the <see cref="BuiltinMarker"/> class.
		/// </summary>
		public BuiltinMarker(MarkerShape shape, float size)
		{
			this.shape = shape;
			this.size = size;
		}

		/// <summary>
		/// Gets the shape of the marker.
		/// </summary>
		[ResourceKey("Shape")]
		public MarkerShape Shape
		{
			get
			{
				return this.shape;
			}
		}

		/// <summary>
		/// Gets the size of the marker.
		/// </summary>
		[ResourceKey("Size")]
		public float Size
		{
			get
			{
				return this.size;
			}
		}
	}
}
