/*
 * Keeps a text direction and a rotation angle consistent, so a nonzero angle survives only while
 * the direction is Horizontal.
 */
using System;
using FarPoint.Win.Chart;

[Serializable]
internal class TextRotation
{
	private int angle;

	private TextDirection direction;

	public int Angle
	{
		get
		{
			int result = angle;
			switch (direction)
			{
			case TextDirection.Vertical:
			case TextDirection.VerticalRTL:
				result = 0;
				break;
			case TextDirection.Rotate90Degree:
				result = 0;
				break;
			case TextDirection.Rotate270Degree:
				result = 0;
				break;
			case TextDirection.Stacked:
			case TextDirection.StackedRTL:
				result = 0;
				break;
			case TextDirection.Horizontal:
				break;
			}
			return result;
		}
		set
		{
			// Setting 90 or -90 switches to a rotated direction instead of storing the angle, and
			// the Direction setter then zeroes the angle.
			if (value == 90)
			{
				Direction = TextDirection.Rotate90Degree;
			}
			else if (value == -90)
			{
				Direction = TextDirection.Rotate270Degree;
			}
			else if (Direction == TextDirection.Horizontal && angle != value)
			{
				// The range check applies only to horizontal text: 120 throws there, but on
				// vertical text it is silently ignored.
				if (value > 90 || value < -90)
				{
					throw new ArgumentException();
				}
				angle = value;
			}
		}
	}

	public TextDirection Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
			if (direction != TextDirection.Horizontal)
			{
				angle = 0;
			}
		}
	}

	public TextRotation(int angle, TextDirection direction)
	{
		// Angle is applied before Direction, so a non-horizontal direction zeroes any angle just
		// stored.
		Angle = angle;
		Direction = direction;
	}
}
