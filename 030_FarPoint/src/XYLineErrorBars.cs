using System;



using FarPoint.Win.Chart;

/// <summary>
/// Line segments, points and labels for one XY line series, plus error bar statistics.
/// </summary>
internal class XYLineErrorBars : ErrorStatistics
{
	private LineSegmentGroup[] segments;
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public XYLineErrorBars(int count)
	{
		segments = new LineSegmentGroup[count];
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	public LineSegmentGroup[] Segments
	{
		get
		{
			return segments;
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
	internal void AddErrorBars(XYLineSeries series, CoordinateMapper2D mapper)
	{
		if (series.ActiveErrorBars != null)
		{
			// Null slots are skipped, so the arrays may be only partly filled.
			int count = Points.Length;
			bool hasXValues = series.XValues.Count > 0;
			foreach (ErrorBars bars in series.ActiveErrorBars)
			{
				if (bars != null)
				{
					// This gate tests the accumulated Count, so data-based bars need at least two
					// accumulated values. Fixed and percentage bars are drawn regardless.
					if (Count > 1 || bars.ValueType == ErrorBarValueType.FixedValue || bars.ValueType == ErrorBarValueType.Percentage)
					{
						if (bars.Direction == ErrorBarDirection.X)
						{
							for (int i = 0; i < count; i++)
							{
								IndexedElement point = Points[i];
								if (point != null)
								{
									// With no X values, the slot number plus one serves as the X
									// value. Example: slot 0 gives 1.
									double value = hasXValues ? series.XValues[i] : i + 1;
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
									double yValue = series.YValues[element.TextDirectionValue];
									float center = (element.LeftMargin + element.RightMargin) / 2f;
									// X bars use Sums[0] and Y bars use Sums[1], matching the
									// order used when the values were accumulated.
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
