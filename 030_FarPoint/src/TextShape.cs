using System;


using System.Drawing;

using FarPoint.Win.Chart;

/// <summary>
/// Text box with rotation, the size of its text and an outline given relative to a centre.
/// </summary>
internal class TextShape : PositionedItem, ITextRenderInfo
{
	private PointF[] outlinePoints;
	private SizeF textExtent;
	private TextRotation rotation;
	public TextShape(float left, float top, float right, float bottom, TextDirection direction, int angle, SizeF extent, PointF[] points)
		: base(left, top, right, bottom)
	{
		rotation = new TextRotation(angle, direction);
		outlinePoints = points;
		textExtent = extent;
	}

	public PointF[] OutlinePoints
	{
		get
		{
			return outlinePoints;
		}
		set
		{
			outlinePoints = value;
		}
	}

	public SizeF TextExtent
	{
		get
		{
			return textExtent;
		}
		set
		{
			textExtent = value;
		}
	}

	/// <summary>
	/// LineCount reads and writes the rotation angle.
	/// </summary>
	public int LineCount
	{
		get
		{
			return rotation.Angle;
		}
		set
		{
			rotation.Angle = value;
		}
	}

	public TextDirection TextDirectionValue
	{
		get
		{
			return rotation.Direction;
		}
		set
		{
			rotation.Direction = value;
		}
	}

	/// <summary>
	/// Returns a copy of the outline moved to the middle of bounds, or null if there is no outline.
	/// Example: bounds (10,20,40,60) moves each point by (30,50).
	/// </summary>
	public PointF[] OffsetPoints(RectangleF bounds)
	{
		if (OutlinePoints == null)
		{
			return null;
		}
		PointF[] source = OutlinePoints;
		int count = source.Length;
		PointF[] result = new PointF[count];
		// The copy leaves the stored outline unmoved, so it can be offset again.
		Array.Copy(source, result, count);
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		for (int i = 0; i < count; i++)
		{
			result[i].X += centerX;
			result[i].Y += centerY;
		}
		return result;
	}
}
