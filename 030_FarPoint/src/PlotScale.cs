/*
 * Holds horizontal and vertical scale factors and a bounding rectangle, defaulting to scales of 1
 * and a unit square at the origin.
 */
using System.Drawing;

internal class PlotScale
{
	public PlotScale()
	{
	}

	public float ScaleX
	{
		get { return this._scaleX; }
		set { this._scaleX = value; }
	}

	public float ScaleY
	{
		get { return this._scaleY; }
		set { this._scaleY = value; }
	}

	public RectangleF Bounds
	{
		get { return this._bounds; }
		set { this._bounds = value; }
	}

	private float _scaleX = 1.0f;
	private float _scaleY = 1.0f;
	private RectangleF _bounds = new RectangleF(0f, 0f, 1f, 1f);
}
