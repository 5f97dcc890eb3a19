using System;


using System.Drawing;

/// <summary>
/// Area pieces with their labels, plus a bounding box over them.
/// </summary>
internal class AreaGroup : ChartGroupBase
{
	private AreaSegment[] areas;
	private PaddedTextElement[] labels;
	public AreaGroup(int count)
	{
		areas = new AreaSegment[count];
		labels = new PaddedTextElement[count];
	}
	public AreaSegment[] Areas
	{
		get
		{
			return areas;
		}
	}
	public PaddedTextElement[] Labels
	{
		get
		{
			return labels;
		}
	}
	/// <summary>
	/// Each area gives three points, (First,Second), (Third,Fourth) and (Fifth,Sixth). The box
	/// encloses all of them.
	/// </summary>
	public RectangleF CalculateBounds()
	{
		// The sums start at the extremes so that the first non-null area sets the bounds.
		float left = Single.MaxValue;
		float top = Single.MaxValue;
		float right = Single.MinValue;
		float bottom = Single.MinValue;
		for (int i = 0; i < areas.Length; i++)
		{
			AreaSegment area = areas[i];
			if (area != null)
			{
				left = Math.Min(left, Math.Min(area.FifthValue, Math.Min(area.FirstValue, area.ThirdValue)));
				top = Math.Min(top, Math.Min(area.SixthValue, Math.Min(area.SecondValue, area.FourthValue)));
				right = Math.Max(right, Math.Max(area.FifthValue, Math.Max(area.FirstValue, area.ThirdValue)));
				bottom = Math.Max(bottom, Math.Max(area.SixthValue, Math.Max(area.SecondValue, area.FourthValue)));
			}
		}
		// If every slot is null, the box keeps the extremes and its width and height go negative.
		return new RectangleF(left, top, right - left, bottom - top);
	}
}
