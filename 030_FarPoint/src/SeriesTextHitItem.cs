using System;



using FarPoint.Win.Chart;

/// <summary>
/// Hit item for a text entry. The int Series property hides the base Series and returns the item
/// index.
/// </summary>
internal class SeriesTextHitItem : SeriesHitItem
{
	private string displayText;
	private int itemIndex = -1;
	public SeriesTextHitItem(Series series, int index)
		: base(series, -1)
	{
		itemIndex = index;
	}
	public int Series
	{
		get
		{
			return itemIndex;
		}
	}
	public override string DisplayText
	{
		get
		{
			// The text is computed on first read and cached; an empty result is computed again on
			// the next read.
			if (String.IsNullOrEmpty(displayText))
			{
				displayText = ChartHelpers.GetWaterfallLegendText(base.Series, Series);
			}
			return displayText;
		}
	}
}
