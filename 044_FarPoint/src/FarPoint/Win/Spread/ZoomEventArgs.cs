using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the <see cref="RalraNo.Zoomed"/> event.
	/// </summary>
	public class ZoomEventArgs : EventArgs
	{
		/// <summary>
		/// Neither value is range-checked in the constructor. Only the NewZoomFactor setter limits
		/// its input.
		/// </summary>
		float _old;
		float _new;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoomEventArgs" /> class.
		/// </summary>
		/// <param name="oldZoomFactor">The old zoom factor.</param>
		/// <param name="newZoomFactor">The new zoom factor.</param>
		public ZoomEventArgs(float oldZoomFactor, float newZoomFactor)
		{
			_old = oldZoomFactor;
			_new = newZoomFactor;
		}

		/// <summary>
		/// Gets the old zoom factor.
		/// </summary>
		/// <value>The old zoom factor.</value>
		public float OldZoomFactor
		{
			get
			{
				return _old;
			}
		}
		/// <summary>
		/// Gets or sets the new zoom factor.
		/// </summary>
		/// <value>The new zoom factor.</value>
		public float NewZoomFactor
		{
			get
			{
				return _new;
			}
			set
			{
				// Accepts only values from 0.1 to 4.0 inclusive. Values outside that range are
				// ignored and the previous factor is kept; for example, setting 5 leaves 1.5
				// unchanged.
				if (value >= 0.1f && value <= 4.0f) {
					_new = value;
				}
			}
		}
	}
}
