using System.Drawing;

using FarPoint.Win.Chart;

/// <summary>
/// Text shape with padding. Its TextDirectionValue hides the base one and returns the padding.
/// </summary>
internal class PaddedTextShape : TextShape
{
	private PaddingF padding;
	public PaddingF TextDirectionValue
	{
		get
		{
			return padding;
		}
	}
	public PaddedTextShape(float left, float top, float right, float bottom, PaddingF padding, TextDirection direction, int angle, SizeF extent, PointF[] points)
		: base(left, top, right, bottom, direction, angle, extent, points)
	{
		this.padding = padding;
	}
}
