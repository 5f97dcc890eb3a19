using System;

using System.Collections.Generic;

using System.Drawing;

/// <summary>
/// Finds which stored item lies under a point by testing each item's box and label box.
/// </summary>
internal class HitTester
{
	private float offsetX;
	private float scaleX;
	private float offsetY;
	private float scaleY;
	private List<SeriesHitItem> items;
	public HitTester()
	{
		items = new List<SeriesHitItem>();
	}
	public float OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = value;
		}
	}
	public float ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
		}
	}
	public float OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = value;
		}
	}
	public float ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
		}
	}
	public List<SeriesHitItem> Items
	{
		get
		{
			return items;
		}
	}
	/// <summary>
	/// Only the offsets are subtracted; the scales are not used here. The index must be valid for
	/// Items.
	/// </summary>
	public bool HitTest(int index, float x, float y)
	{
		RectangleF bounds = items[index].Bounds;
		RectangleF labelBounds = items[index].LabelBounds;
		return bounds.Contains(x - offsetX, y - offsetY) || labelBounds.Contains(x - offsetX, y - offsetY);
	}
}
