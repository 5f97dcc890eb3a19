using System;



using FarPoint.Win.Chart;

/// <summary>
/// Bubble geometry and labels. AddErrorBars reads BubbleSeries, not Bubbles, so bars come only from
/// the entries stored there.
/// </summary>
internal class XYBubbleErrorBars : ErrorStatistics
{
	private BubblePoint[] bubbles;
	internal BubblePoint[] BubbleSeries;
	private PaddedTextElement[] labels;
	public XYBubbleErrorBars(int count)
	{
		bubbles = new BubblePoint[count];
		BubbleSeries = new BubblePoint[count];
		labels = new PaddedTextElement[count];
	}
	public BubblePoint[] Bubbles
	{
		get
		{
			return bubbles;
		}
	}
	public PaddedTextElement[] Labels
	{
		get
		{
			return labels;
		}
	}
	internal void AddErrorBars(XYBubbleSeries series, CoordinateMapper2D mapper)
	{
		if (series.ActiveErrorBars != null)
		{
			// The loops run over BubbleSeries only, with its null entries skipped.
			int count = BubbleSeries.Length;
			bool hasXValues = series.XValues.Count > 0;
			foreach (ErrorBars bars in series.ActiveErrorBars)
			{
				if (bars != null)
				{
					if (Count > 1 || bars.ValueType == ErrorBarValueType.FixedValue || bars.ValueType == ErrorBarValueType.Percentage)
					{
						if (bars.Direction == ErrorBarDirection.X)
						{
							for (int i = 0; i < count; i++)
							{
								BubblePoint bubble = BubbleSeries[i];
								if (bubble != null)
								{
									// X is taken by slot number but Y by PointIndex, so the two
									// can differ if the slots are not in point order.
									double value = hasXValues ? series.XValues[i] : i + 1;
									float position = (bubble.Top + bubble.Bottom) / 2f;
									ErrorBars.Add(ErrorBarElement.Create(mapper, series, bars, value, Sums[0], SquaredSums[0], Count, position, ErrorBarDirection.X, 1d));
								}
							}
						}
						else
						{
							for (int j = 0; j < count; j++)
							{
								BubblePoint point = BubbleSeries[j];
								if (point != null)
								{
									double yValue = series.YValues[point.PointIndex];
									// Y bars are centred horizontally on the bubble's box.
									float center = (point.Left + point.Right) / 2f;
									ErrorBars.Add(ErrorBarElement.Create(mapper, series, bars, yValue, Sums[1], SquaredSums[1], Count, center, ErrorBarDirection.Y, 1d));
								}
							}
						}
					}
				}
			}
		}
	}
}
