using System;



using FarPoint.Win.Chart;

/// <summary>
/// Point geometry and labels for one XY point series, plus the statistics that its error bars use.
/// </summary>
internal class XYPointErrorBars : ErrorStatistics
{
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public XYPointErrorBars(int count)
	{
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	internal void AddErrorBars(XYPointSeries series, CoordinateMapper2D mapper)
	{
		// Count here is the length of the point slots, not the statistics Count, so the gate below
		// tests the slot count.
		int count = Points.Length;
		bool hasXValues = series.XValues.Count > 0;
		if (series.ActiveErrorBars != null)
		{
			foreach (ErrorBars bars in series.ActiveErrorBars)
			{
				if (bars != null)
				{
					// Other value types are skipped unless there is more than one slot, while
					// fixed and percentage bars are always drawn.
					if (count > 1 || bars.ValueType == ErrorBarValueType.FixedValue || bars.ValueType == ErrorBarValueType.Percentage)
					{
						if (bars.Direction == ErrorBarDirection.X)
						{
							for (int i = 0; i < count; i++)
							{
								IndexedElement point = Points[i];
								if (point != null)
								{
									// With no X values, the point's one-based position stands in
									// as its X.
									double value = hasXValues ? series.XValues[i] : i + 1;
									// X bars are placed at the point's vertical middle; Y bars use
									// the horizontal middle below.
									float position = (point.TopMargin + point.BottomMargin) / 2f;
									ErrorBars.Add(ErrorBarElement.Create(mapper, series, bars, value, Sums[0], SquaredSums[0], Count, position, ErrorBarDirection.X, 1d));
								}
							}
						}
						else
						{
							for (int j = 0; j < count; j++)
							{
								IndexedElement element = Points[j];
								if (element != null)
								{
									// The Y value is read through the element's stored index, so
									// it need not match the slot index.
									double yValue = series.YValues[element.TextDirectionValue];
									float center = (element.LeftMargin + element.RightMargin) / 2f;
									ErrorBars.Add(ErrorBarElement.Create(mapper, series, bars, yValue, Sums[1], SquaredSums[1], Count, center, ErrorBarDirection.Y, 1d));
								}
							}
						}
					}
				}
			}
		}
	}
	public IndexedElement[] Points
	{
		get
		{
			return points;
		}
	}
	public PaddedTextElement[] Labels
	{
		get
		{
			return labels;
		}
	}
}
