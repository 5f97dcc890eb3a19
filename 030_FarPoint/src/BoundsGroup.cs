using System;


using System.Drawing;

/// <summary>
/// Items with labels, plus a bounding box over the items' three points.
/// </summary>
internal class BoundsGroup : LabelGroupBase
{
	private BoundsItem[] items;
	private PaddedTextElement[] labels;
	public BoundsGroup(int count)
	{
		items = new BoundsItem[count];
		labels = new PaddedTextElement[count];
	}
	public BoundsItem[] Items
	{
		get
		{
			return items;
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
	/// Uses the same rule as AreaGroup: the box covers all three (x,y) pairs of every non-null
	/// item.
	/// </summary>
	public RectangleF CalculateBounds()
	{
		float left = Single.MaxValue;
		float top = Single.MaxValue;
		float right = Single.MinValue;
		float bottom = Single.MinValue;
		for (int i = 0; i < items.Length; i++)
		{
			BoundsItem item = items[i];
			if (item != null)
			{
				left = Math.Min(left, Math.Min(item.FifthValue, Math.Min(item.FirstValue, item.ThirdValue)));
				top = Math.Min(top, Math.Min(item.SixthValue, Math.Min(item.SecondValue, item.FourthValue)));
				right = Math.Max(right, Math.Max(item.FifthValue, Math.Max(item.FirstValue, item.ThirdValue)));
				bottom = Math.Max(bottom, Math.Max(item.SixthValue, Math.Max(item.SecondValue, item.FourthValue)));
			}
		}
		// With no items, width and height come out negative.
		return new RectangleF(left, top, right - left, bottom - top);
	}
}
