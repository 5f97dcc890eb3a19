/*
 * Holds the old zoom factor and a replaceable new one.
 */
namespace FarPoint.Win.Spread;

using System;

public class ZoomEventArgs : EventArgs
{
	private float _oldZoomFactor;

	private float _newZoomFactor;

	public float OldZoomFactor => _oldZoomFactor;

	public float NewZoomFactor
	{
		get
		{
			return _newZoomFactor;
		}
		set
		{
			// Values outside 0.1 to 4 are silently ignored, so setting 5 keeps the current factor;
			// the constructor applies no such check.
			if (value >= 0.1f && value <= 4f)
			{
				_newZoomFactor = value;
			}
		}
	}

	public ZoomEventArgs(float oldZoomFactor, float newZoomFactor)
	{
		_oldZoomFactor = oldZoomFactor;
		_newZoomFactor = newZoomFactor;
	}
}
