internal partial class ExcelChartAdapter: FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime
{
	/// <summary>
	/// Returns false as soon as any one of the twelve listed bar, line, area, high-low-close or
	/// candlestick types is in the list, and true for anything else, including an empty list. For
	/// example, [Pie, Doughnut] gives true, while [Histogram, Bar] gives false.
	/// </summary>
	private bool CanExportSeriesTypes(System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if (types.Contains(FarPoint.Excel.SeriesType.Bar) || types.Contains(FarPoint.Excel.SeriesType.BarClustered) || types.Contains(FarPoint.Excel.SeriesType.BarStacked) || types.Contains(FarPoint.Excel.SeriesType.BarStacked3D) || types.Contains(FarPoint.Excel.SeriesType.LineClustered) || types.Contains(FarPoint.Excel.SeriesType.LineStacked) || types.Contains(FarPoint.Excel.SeriesType.LineStacked3D) || types.Contains(FarPoint.Excel.SeriesType.AreaClustered) || types.Contains(FarPoint.Excel.SeriesType.AreaStacked) || types.Contains(FarPoint.Excel.SeriesType.AreaStacked3D) || types.Contains(FarPoint.Excel.SeriesType.HighLowClose) || types.Contains(FarPoint.Excel.SeriesType.Candlestick))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Collects the distinct export types of a Y plot area's series into types, at most one entry
	/// per series. Once any series qualifies, the Y kind is added to the shared plotAreaTypes list.
	/// A null plot area, an area with no series or a null list leaves both lists untouched.
	/// </summary>
	private void AddYSeriesTypes(FarPoint.Win.Chart.YPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if (((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0) || types == null))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.YSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			// Cap of four types. It is checked before each series, and each pass adds at most one
			// entry, so the list stops growing at four. Using break instead of return keeps the
			// high-low-close and candlestick clean-up below the loop running.
			if (types.Count >= 4)
			{
				break;
			}
			if (item != null)
			{
				// A plain series is skipped when HasSeriesData reports no data. A composite series
				// is judged only by being visible and having at least one child, without checking
				// the children's data.
				if ((!(item is FarPoint.Win.Chart.ICompositeSeries) && !HasSeriesData(item)) || ((item is FarPoint.Win.Chart.ICompositeSeries) && !(((FarPoint.Win.Chart.Series)(object)item).Visible && ((FarPoint.Win.Chart.ICompositeSeries)(object)item).Series.Count != 0)))
				{
					continue;
				}
				// The Y kind is recorded even when this series maps to no type, or only to a type
				// that is already listed.
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Y))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.Y);
				}
				// Each test in this chain also requires its type to be missing from the list. A
				// series whose type is already listed therefore falls through to the later tests.
				// For example, a second BarSeries, with Bar already present, is tested against
				// ClusteredBarSeries and the rest, and adds nothing unless it matches one of them.
				if ((item is FarPoint.Win.Chart.HistogramSeries) && !types.Contains(FarPoint.Excel.SeriesType.Histogram))
				{
					types.Add(FarPoint.Excel.SeriesType.Histogram);
				}
				else if (item is FarPoint.Win.Chart.WaterfallSeries && !types.Contains(FarPoint.Excel.SeriesType.Waterfall))
				{
					types.Add(FarPoint.Excel.SeriesType.Waterfall);
				}
				else if (item is FarPoint.Win.Chart.BoxWhiskerSeries && !types.Contains(FarPoint.Excel.SeriesType.BoxWhisker))
				{
					types.Add(FarPoint.Excel.SeriesType.BoxWhisker);
				}
				else if (item is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries && !types.Contains(FarPoint.Excel.SeriesType.BoxWhiskerClustered))
				{
					types.Add(FarPoint.Excel.SeriesType.BoxWhiskerClustered);
				}
				else if (item is FarPoint.Win.Chart.BarSeries && !types.Contains(FarPoint.Excel.SeriesType.Bar))
				{
					types.Add(FarPoint.Excel.SeriesType.Bar);
				}
				else if (item is FarPoint.Win.Chart.ClusteredBarSeries && !types.Contains(FarPoint.Excel.SeriesType.BarClustered))
				{
					types.Add(FarPoint.Excel.SeriesType.BarClustered);
				}
				else if (item is FarPoint.Win.Chart.StackedBarSeries)
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.BarStacked))
					{
						types.Add(FarPoint.Excel.SeriesType.BarStacked);
					}
				}
				else if ((item is FarPoint.Win.Chart.LineSeries) || (item is FarPoint.Win.Chart.PointSeries))
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.LineClustered))
					{
						types.Add(FarPoint.Excel.SeriesType.LineClustered);
					}
				}
				else if ((item is FarPoint.Win.Chart.StackedLineSeries) || (item is FarPoint.Win.Chart.StackedPointSeries))
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.LineStacked))
					{
						types.Add(FarPoint.Excel.SeriesType.LineStacked);
					}
				}
				else if (item is FarPoint.Win.Chart.AreaSeries && !types.Contains(FarPoint.Excel.SeriesType.AreaClustered))
				{
					types.Add(FarPoint.Excel.SeriesType.AreaClustered);
				}
				else if (item is FarPoint.Win.Chart.StackedAreaSeries)
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.AreaStacked))
					{
						types.Add(FarPoint.Excel.SeriesType.AreaStacked);
					}
				}
				else if ((item is FarPoint.Win.Chart.HighLowCloseSeries) && !types.Contains(FarPoint.Excel.SeriesType.HighLowClose) && !types.Contains(FarPoint.Excel.SeriesType.Candlestick))
				{
					types.Add(FarPoint.Excel.SeriesType.HighLowClose);
				}
				else if ((item is FarPoint.Win.Chart.CandlestickSeries) && !types.Contains(FarPoint.Excel.SeriesType.HighLowClose) && !types.Contains(FarPoint.Excel.SeriesType.Candlestick))
				{
					types.Add(FarPoint.Excel.SeriesType.Candlestick);
				}
			}
		}
		// A high-low-close or candlestick entry survives only when it is the sole entry. For
		// example, [Bar, HighLowClose] becomes [Bar], while [Candlestick] on its own stays.
		if ((types.Count > 1 && types.Contains(FarPoint.Excel.SeriesType.HighLowClose)))
		{
			types.Remove(FarPoint.Excel.SeriesType.HighLowClose);
		}
		if (types.Count > 1 && types.Contains(FarPoint.Excel.SeriesType.Candlestick))
		{
			types.Remove(FarPoint.Excel.SeriesType.Candlestick);
		}
	}
	/// <summary>
	/// Applies the same collection to an XY plot area. Point series map to XY and line series to
	/// XYNoMarker, so this method adds at most two entries. The XY kind is recorded once a
	/// qualifying series is seen.
	/// </summary>
	private void AddXYSeriesTypes(FarPoint.Win.Chart.XYPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if (((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0) || types == null))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.XYSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			// Here the cap ends the method with return, since no work follows the loop.
			if (types.Count >= 4)
			{
				return;
			}
			if (item != null)
			{
				if ((!(item is FarPoint.Win.Chart.ICompositeSeries) && !HasSeriesData(item)) || ((item is FarPoint.Win.Chart.ICompositeSeries) && !(((FarPoint.Win.Chart.Series)(object)item).Visible && ((FarPoint.Win.Chart.ICompositeSeries)(object)item).Series.Count != 0)))
				{
					continue;
				}
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.XY))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.XY);
				}
				if ((item is FarPoint.Win.Chart.XYPointSeries) && !types.Contains(FarPoint.Excel.SeriesType.XY))
				{
					types.Add(FarPoint.Excel.SeriesType.XY);
				}
				else if (item is FarPoint.Win.Chart.XYLineSeries && !types.Contains(FarPoint.Excel.SeriesType.XYNoMarker))
				{
					types.Add(FarPoint.Excel.SeriesType.XYNoMarker);
				}
			}
		}
	}
	/// <summary>
	/// Applies the XY mapping to XYZ series: point series give XY and line series give XYNoMarker.
	/// The XYZ kind is recorded in plotAreaTypes instead.
	/// </summary>
	private void AddXYZSeriesTypes(FarPoint.Win.Chart.XYZPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if ((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.XYZSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			if (types.Count >= 4)
			{
				return;
			}
			if (item != null)
			{
				if ((!(item is FarPoint.Win.Chart.ICompositeSeries) && !HasSeriesData(item)) || ((item is FarPoint.Win.Chart.ICompositeSeries) && !(((FarPoint.Win.Chart.Series)(object)item).Visible && ((FarPoint.Win.Chart.ICompositeSeries)(object)item).Series.Count != 0)))
				{
					continue;
				}
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.XYZ))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.XYZ);
				}
				if ((item is FarPoint.Win.Chart.XYZPointSeries) && !types.Contains(FarPoint.Excel.SeriesType.XY))
				{
					types.Add(FarPoint.Excel.SeriesType.XY);
				}
				else if (item is FarPoint.Win.Chart.XYZLineSeries && !types.Contains(FarPoint.Excel.SeriesType.XYNoMarker))
				{
					types.Add(FarPoint.Excel.SeriesType.XYNoMarker);
				}
			}
		}
	}
	/// <summary>
	/// Maps a pie plot area to Doughnut when the area's HoleSize is above zero, and to Pie
	/// otherwise. The choice depends on the plot area rather than on each series, so every
	/// qualifying series gives the same type and this method adds at most one entry.
	/// </summary>
	private void AddPieSeriesTypes(FarPoint.Win.Chart.PiePlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if ((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.PieSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			if (types.Count >= 4)
			{
				return;
			}
			// Unlike the Y, XY and XYZ collectors, this method gives composite series no special
			// handling. A series counts only when it is non-null and HasSeriesData is true.
			if ((item != null && HasSeriesData(item)))
			{
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Pie))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.Pie);
				}
				if (plotArea.HoleSize > 0)
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.Doughnut))
					{
						types.Add(FarPoint.Excel.SeriesType.Doughnut);
					}
				}
				else if (!types.Contains(FarPoint.Excel.SeriesType.Pie))
				{
					types.Add(FarPoint.Excel.SeriesType.Pie);
				}
			}
		}
	}
	/// <summary>
	/// Appends a Sunburst entry for each series with data, without checking whether one is already
	/// listed. The list therefore holds one entry per such series until the cap of four ends the
	/// loop. The Sunburst kind is recorded once.
	/// </summary>
	private void AddSunburstSeriesTypes(FarPoint.Win.Chart.SunburstPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if ((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.SunburstSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			if (types.Count >= 4)
			{
				return;
			}
			if ((item != null && HasSeriesData(item)))
			{
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Sunburst))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.Sunburst);
				}
				types.Add(FarPoint.Excel.SeriesType.Sunburst);
			}
		}
	}
	/// <summary>
	/// Follows the sunburst pattern for treemaps: one Treemap entry per series with data, no
	/// duplicate check, and the Treemap kind recorded once.
	/// </summary>
	private void AddTreemapSeriesTypes(FarPoint.Win.Chart.TreemapPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if ((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.TreemapSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			if (types.Count >= 4)
			{
				return;
			}
			if ((item != null && HasSeriesData(item)))
			{
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Treemap))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.Treemap);
				}
				types.Add(FarPoint.Excel.SeriesType.Treemap);
			}
		}
	}
	/// <summary>
	/// Maps radar point and line series to RadarRotated and radar area series to RadarShaded,
	/// adding each type once and recording the Radar kind for any series with data.
	/// </summary>
	private void AddRadarSeriesTypes(FarPoint.Win.Chart.RadarPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesType> types)
	{
		if ((plotArea == null || ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 0))
		{
			return;
		}
		foreach (FarPoint.Win.Chart.RadarSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
		{
			if (types.Count >= 4)
			{
				return;
			}
			if ((item != null && HasSeriesData(item)))
			{
				if (!this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Radar))
				{
					this.plotAreaTypes.Add(FarPoint.Excel.PlotAreaType.Radar);
				}
				if ((item is FarPoint.Win.Chart.RadarPointSeries) || (item is FarPoint.Win.Chart.RadarLineSeries))
				{
					if (!types.Contains(FarPoint.Excel.SeriesType.RadarRotated))
					{
						types.Add(FarPoint.Excel.SeriesType.RadarRotated);
						// After a new RadarRotated entry, continue skips the area test. If
						// RadarRotated is already listed, control falls through to the area test,
						// which adds RadarShaded only for a RadarAreaSeries.
						continue;
					}
				}
				if ((item is FarPoint.Win.Chart.RadarAreaSeries) && !types.Contains(FarPoint.Excel.SeriesType.RadarShaded))
				{
					types.Add(FarPoint.Excel.SeriesType.RadarShaded);
				}
			}
		}
	}
	/// <summary>
	/// Turns the series of a Y plot area into SeriesCache entries, split between primaryCaches and
	/// secondaryCaches. The types already collected in seriesTypes decide which series are
	/// exported. Returns false when the plot area, its series or seriesTypes is null. Also returns
	/// false when a series that passes the filter matches no collected type. Caches built for the
	/// other series stay in the lists either way.
	/// </summary>
	private bool BuildYPlotAreaCaches(short chartIndex, bool useDefaultBorder, FarPoint.Win.Chart.YPlotArea plotArea, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		bool result = false;
		if ((plotArea != null && ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series != null && this.seriesTypes != null))
		{
			result = true;
			// Runs before any cache is built. The Add helpers below read yAxisIds and
			// primaryYAxisId when filing each series.
			UpdateAxisIds(plotArea.YAxes, ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series);
			// Computed once for the whole plot area and passed to every helper that takes it.
			bool vertical = IsVerticalPlotArea(plotArea);
			System.Collections.Generic.List<FarPoint.Win.Chart.HighLowCloseSeries> highLowCloseList = null;
			System.Collections.Generic.List<FarPoint.Win.Chart.CandlestickSeries> candlestickList = null;
			bool isFirst = true;
			bool hasHistogram = false;
			// 3D output is kept only when the layout passes IsBarCompatibleLayout. It can be
			// switched off here but never switched on. The new value is shared state: the Add
			// helpers read it when choosing primary placement, and CreateBoxWhiskerCache copies it
			// into each cache.
			if (this.show3D)
			{
				this.show3D = IsBarCompatibleLayout(plotArea);
			}
			foreach (FarPoint.Win.Chart.YSeries item in ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series)
			{
				if (item == null)
				{
					continue;
				}
				// Uses the same emptiness and visibility filter as AddYSeriesTypes.
				if ((!(item is FarPoint.Win.Chart.ICompositeSeries) && !HasSeriesData(item)) || ((item is FarPoint.Win.Chart.ICompositeSeries) && !(((FarPoint.Win.Chart.Series)(object)item).Visible && ((FarPoint.Win.Chart.ICompositeSeries)(object)item).Series.Count != 0)))
				{
					continue;
				}
				// Each branch needs both the matching series class and its type in seriesTypes. If
				// seriesTypes came from AddYSeriesTypes, it holds at most four types and drops
				// high-low-close or candlestick when they are mixed with other types. A series
				// whose type was left out then reaches the final else and turns the result false.
				if ((item is FarPoint.Win.Chart.HistogramSeries) && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.Histogram))
				{
					hasHistogram = true;
					FarPoint.Win.Chart.HistogramSeries histogram = item as FarPoint.Win.Chart.HistogramSeries;
					AddHistogramCaches(chartIndex, useDefaultBorder, vertical, isFirst, histogram, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.WaterfallSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.Waterfall))
				{
					FarPoint.Win.Chart.WaterfallSeries waterfall = item as FarPoint.Win.Chart.WaterfallSeries;
					AddWaterfallCache(chartIndex, vertical, isFirst, waterfall, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.BoxWhiskerSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.BoxWhisker))
				{
					FarPoint.Win.Chart.BoxWhiskerSeries boxWhisker = item as FarPoint.Win.Chart.BoxWhiskerSeries;
					AddBoxWhiskerCache(chartIndex, useDefaultBorder, vertical, isFirst, boxWhisker, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.BoxWhiskerClustered))
				{
					FarPoint.Win.Chart.ClusteredBoxWhiskerSeries clusteredBoxWhisker = item as FarPoint.Win.Chart.ClusteredBoxWhiskerSeries;
					AddClusteredBoxWhiskerCaches(chartIndex, useDefaultBorder, vertical, clusteredBoxWhisker, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.BarSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.Bar))
				{
					FarPoint.Win.Chart.BarSeries bar = item as FarPoint.Win.Chart.BarSeries;
					AddBarCache(chartIndex, useDefaultBorder, vertical, isFirst, bar, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.ClusteredBarSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.BarClustered))
				{
					FarPoint.Win.Chart.ClusteredBarSeries clusteredBar = item as FarPoint.Win.Chart.ClusteredBarSeries;
					AddClusteredBarCaches(chartIndex, useDefaultBorder, vertical, clusteredBar, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.StackedBarSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.BarStacked))
				{
					FarPoint.Win.Chart.StackedBarSeries stackedBar = item as FarPoint.Win.Chart.StackedBarSeries;
					AddStackedBarSeries(chartIndex, useDefaultBorder, vertical, stackedBar, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.LineSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.LineClustered))
				{
					FarPoint.Win.Chart.LineSeries line = item as FarPoint.Win.Chart.LineSeries;
					AddLineSeries(chartIndex, useDefaultBorder, line, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.StackedLineSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.LineStacked))
				{
					FarPoint.Win.Chart.StackedLineSeries stackedLine = item as FarPoint.Win.Chart.StackedLineSeries;
					AddStackedLineSeries(chartIndex, useDefaultBorder, stackedLine, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.PointSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.LineClustered))
				{
					FarPoint.Win.Chart.PointSeries point = item as FarPoint.Win.Chart.PointSeries;
					AddPointSeries(chartIndex, useDefaultBorder, point, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.StackedPointSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.LineStacked))
				{
					FarPoint.Win.Chart.StackedPointSeries stackedPoint = item as FarPoint.Win.Chart.StackedPointSeries;
					AddStackedPointSeries(chartIndex, useDefaultBorder, stackedPoint, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.AreaSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.AreaClustered))
				{
					FarPoint.Win.Chart.AreaSeries area = item as FarPoint.Win.Chart.AreaSeries;
					AddAreaSeries(chartIndex, useDefaultBorder, area, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.StackedAreaSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.AreaStacked))
				{
					FarPoint.Win.Chart.StackedAreaSeries stackedArea = item as FarPoint.Win.Chart.StackedAreaSeries;
					AddStackedAreaSeries(chartIndex, useDefaultBorder, stackedArea, primaryCaches, secondaryCaches);
				}
				else if (item is FarPoint.Win.Chart.HighLowCloseSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.HighLowClose))
				{
					// High-low-close series are only gathered here and exported together after the
					// loop, so their caches follow every other cache of this plot area.
					FarPoint.Win.Chart.HighLowCloseSeries highLowClose = item as FarPoint.Win.Chart.HighLowCloseSeries;
					if (highLowCloseList == null)
					{
						highLowCloseList = new System.Collections.Generic.List<FarPoint.Win.Chart.HighLowCloseSeries>();
					}
					highLowCloseList.Add(highLowClose);
				}
				else if (item is FarPoint.Win.Chart.CandlestickSeries && this.seriesTypes.Contains(FarPoint.Excel.SeriesType.Candlestick))
				{
					// Candlestick series are gathered the same way and exported after the
					// high-low-close group.
					FarPoint.Win.Chart.CandlestickSeries candlestick = item as FarPoint.Win.Chart.CandlestickSeries;
					if (candlestickList == null)
					{
						candlestickList = new System.Collections.Generic.List<FarPoint.Win.Chart.CandlestickSeries>();
					}
					candlestickList.Add(candlestick);
				}
				else
				{
					result = false;
				}
				// isFirst turns false after the first series that passes the filter, even when
				// that series was not exported. A later series is then never passed isFirst true.
				isFirst = false;
			}
			// When a histogram is present, later primary caches whose axis id matches neither of
			// the first two primary caches are moved onto one of those two axes.
			if (hasHistogram)
			{
				// The defaults 0 and 1 are kept for either of the first two slots that has no
				// primary cache to take an id from.
				System.Collections.Generic.List<int> axisIds = new System.Collections.Generic.List<int> { 0, 1 };
				for (int i = 0; i < 2; i++)
				{
					if (i < primaryCaches.Count)
					{
						axisIds[i] = primaryCaches[i].YAxisID;
					}
				}
				// Example: primary caches on axes 5, 6, 9 and 10, typed Histogram, ParetoLine,
				// Histogram, ParetoLine, give axisIds [5, 6]. The cache at index 2 moves to axis
				// 5, and the ParetoLine at index 3, an odd index, moves to axis 6. A ParetoLine at
				// an even index goes to the first axis.
				if (primaryCaches.Count > 2)
				{
					for (int j = 2; j < primaryCaches.Count; j++)
					{
						if (!axisIds.Contains(primaryCaches[j].YAxisID))
						{
							if (primaryCaches[j].SeriesType == FarPoint.Excel.SeriesType.ParetoLine && j % 2 == 1)
							{
								primaryCaches[j].YAxisID = axisIds[1];
							}
							else
							{
								primaryCaches[j].YAxisID = axisIds[0];
							}
						}
					}
				}
			}
			// This call comes after the histogram pass, so these caches are never remapped by it.
			if (highLowCloseList != null && highLowCloseList.Count > 0)
			{
				AddHighLowCloseSeries(chartIndex, useDefaultBorder, highLowCloseList, primaryCaches, secondaryCaches);
			}
			if (candlestickList != null && candlestickList.Count > 0)
			{
				AddCandlestickSeries(chartIndex, useDefaultBorder, candlestickList, primaryCaches, secondaryCaches);
			}
		}
		return result;
	}
	/// <summary>
	/// Returns false when more than one series type was collected. Also returns false when the plot
	/// area holds exactly one series whose exact runtime class is one of the six listed. Subclasses
	/// of those classes do not match, since GetType is compared for equality. Otherwise returns
	/// true, including for a null plot area or one with no series.
	/// </summary>
	private bool IsBarCompatibleLayout(FarPoint.Win.Chart.YPlotArea plotArea)
	{
		bool result = true;
		if (this.seriesTypes.Count > 1)
		{
			result = false;
		}
		else if (plotArea != null && ((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series.Count == 1)
		{
			System.Type type = ((object)((FarPoint.Win.Chart.PlotArea)(object)plotArea).Series[0]).GetType();
			if (type == typeof(FarPoint.Win.Chart.StackedLineSeries) || type == typeof(FarPoint.Win.Chart.PointSeries) || type == typeof(FarPoint.Win.Chart.StackedPointSeries) || type == typeof(FarPoint.Win.Chart.HighLowCloseSeries) || type == typeof(FarPoint.Win.Chart.CandlestickSeries) || type == typeof(FarPoint.Win.Chart.OpenHighLowCloseSeries))
			{
				result = false;
			}
		}
		return result;
	}
	/// <summary>
	/// Starts from the plot area's Vertical flag but returns true as soon as any YSeries on the
	/// primary axis has an exact class other than the four bar kinds listed. Vertical therefore
	/// decides only when every primary-axis Y series is one of those bar kinds. Example: Vertical
	/// false with a LineSeries on primaryYAxisId returns true, while Vertical false with only a
	/// BarSeries returns false. A null plot area returns true.
	/// </summary>
	private bool IsVerticalPlotArea(FarPoint.Win.Chart.YPlotArea plotArea)
	{
		bool result = true;
		if (plotArea == null)
		{
			return result;
		}
		result = plotArea.Vertical;
		System.Type type = null;
		for (int i = 0; i < ((FarPoint.Win.Chart.PlotArea)plotArea).Series.Count; i++)
		{
			if (!(((FarPoint.Win.Chart.PlotArea)plotArea).Series[i] is FarPoint.Win.Chart.YSeries yseries))
			{
				continue;
			}
			type = ((object)yseries).GetType();
			if (!(type == typeof(FarPoint.Win.Chart.BarSeries) || type == typeof(FarPoint.Win.Chart.ClusteredBarSeries) || type == typeof(FarPoint.Win.Chart.StackedBarSeries) || type == typeof(FarPoint.Win.Chart.HighLowBarSeries)) && yseries.YAxisId == primaryYAxisId)
			{
				result = true;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// True when the shared plotAreaTypes list holds Pie or Radar; a null or empty list gives
	/// false. When this is true, the Add helpers send every cache to the primary list.
	/// </summary>
	private bool HasPieOrRadarArea()
	{
		if (this.plotAreaTypes == null || this.plotAreaTypes.Count == 0)
		{
			return false;
		}
		if (this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Pie) || this.plotAreaTypes.Contains(FarPoint.Excel.PlotAreaType.Radar))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Builds one box-and-whisker cache from a series, or returns null for a null series.
	/// SeriesIndex takes the current counter value. The callers raise the counter only after the
	/// cache is accepted, so a rejected cache uses up no index. QuartileMethod maps Exclusive to
	/// Exclusive and every other value to Inclusive.
	/// </summary>
	private FarPoint.Excel.SeriesCache CreateBoxWhiskerCache(short chartIndex, bool useDefaultBorder, bool vertical, bool isFirst, FarPoint.Win.Chart.BoxWhiskerSeries series)
	{
		FarPoint.Excel.SeriesCache result = null;
		if (series != null)
		{
			result = new FarPoint.Excel.SeriesCache();
			CopyCommonSeriesData(chartIndex, result, series);
			result.Show3D = this.show3D;
			result.SeriesIndex = this.seriesIndex;
			result.IsFirstSeries = isFirst;
			result.GapWidth = series.GapWidth;
			result.MeanLine = series.ShowMeanLine;
			result.MeanMarker = series.ShowMeanMarkers;
			result.Nonoutliers = series.ShowInnerPoints;
			result.Outliers = series.ShowOutlierPoints;
			result.QuartileMethod = ((series.QuartileMethod == FarPoint.Win.Chart.QuartileMethodType.Exclusive) ? FarPoint.Excel.BoxWhiskerQuartileMethodType.Exclusive : FarPoint.Excel.BoxWhiskerQuartileMethodType.Inclusive);
			if (useDefaultBorder)
			{
				result.SeriesPattern = BuildPatternWithDefaultBorder(useDefaultBorder, series.Border, series.Fill);
			}
			else
			{
				result.SeriesPattern = BuildPattern(series.Border, series.Fill);
			}
			// The label content flags and separator are copied only when labels are visible. Text
			// direction, rotation, number format, fill, border and font below are copied in every
			// case.
			if (((FarPoint.Win.Chart.Series)(object)series).LabelVisible)
			{
				result.ShowValuesOnLabels = series.LabelContainsValue;
				result.ShowSeriesNameOnLabels = ((FarPoint.Win.Chart.Series)(object)series).LabelContainsSeriesName;
				result.ShowCatogryNameOnLabels = ((FarPoint.Win.Chart.YSeries)(object)series).LabelContainsCategoryName;
				result.LabelSeparator = ((FarPoint.Win.Chart.Series)(object)series).LabelSeparator;
			}
			result.LabelTextDirection = ToVerticalTextType(((FarPoint.Win.Chart.Series)(object)series).LabelTextDirection);
			result.LabelTextRotationAngle = ((FarPoint.Win.Chart.Series)(object)series).LabelRotationAngle;
			SetLabelFormat(((FarPoint.Win.Chart.Series)(object)series).LabelFormatter, ((FarPoint.Win.Chart.Series)(object)series).LabelNumberFormat, ((FarPoint.Win.Chart.Series)(object)series).LabelNegativeRed, result);
			result.SeriesLabelFillInfor = ConvertFill(((FarPoint.Win.Chart.Series)(object)series).LabelFill);
			result.SeriesLabelBorder = ConvertBorderLine(((FarPoint.Win.Chart.Series)(object)series).LabelBorder);
			// A label text colour is carried over only for a solid fill; any other fill leaves
			// SeriesLabelForeColor as this method found it.
			if ((((FarPoint.Win.Chart.Series)(object)series).LabelTextFill != null && ((FarPoint.Win.Chart.Series)(object)series).LabelTextFill is FarPoint.Win.Chart.SolidFill))
			{
				result.SeriesLabelForeColor = ((FarPoint.Win.Chart.SolidFill)((FarPoint.Win.Chart.Series)(object)series).LabelTextFill).Color;
			}
			result.SeriesLabelFont = ((FarPoint.Win.Chart.Series)(object)series).LabelTextFont;
		}
		return result;
	}
	/// <summary>
	/// Files one box-and-whisker cache. The cache is dropped unless yAxisIds is non-empty and
	/// contains the series' axis id. It goes to primaryCaches when the series sits on the primary
	/// axis, when 3D output is on, or when a pie or radar area was recorded; otherwise it goes to
	/// secondaryCaches. seriesIndex grows only when a cache is filed.
	/// </summary>
	private void AddBoxWhiskerCache(short chartIndex, bool useDefaultBorder, bool vertical, bool isFirst, FarPoint.Win.Chart.BoxWhiskerSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null))
		{
			FarPoint.Excel.SeriesCache seriesCache = CreateBoxWhiskerCache(chartIndex, useDefaultBorder, vertical, isFirst, series);
			if ((seriesCache != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(((FarPoint.Win.Chart.YSeries)(object)series).YAxisId)))
			{
				seriesCache.SeriesType = FarPoint.Excel.SeriesType.BoxWhisker;
				if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
				{
					primaryCaches.Add(seriesCache);
				}
				else
				{
					secondaryCaches.Add(seriesCache);
				}
				this.seriesIndex++;
			}
		}
	}
	/// <summary>
	/// Files one cache for each non-null child of a visible clustered box-and-whisker series. The
	/// axis test and the primary-or-secondary choice use the parent's axis id, not the child's, so
	/// all children land in the same list. Only the first filed child carries the parent's overlap
	/// and gap width.
	/// </summary>
	private void AddClusteredBoxWhiskerCaches(short chartIndex, bool useDefaultBorder, bool vertical, FarPoint.Win.Chart.ClusteredBoxWhiskerSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null && ((FarPoint.Win.Chart.Series)(object)series).Visible))
		{
			bool isFirst = true;
			foreach (FarPoint.Win.Chart.BoxWhiskerSeries item in series.Series)
			{
				if ((item != null))
				{
					FarPoint.Excel.SeriesCache seriesCache = CreateBoxWhiskerCache(chartIndex, useDefaultBorder, vertical, isFirst, item);
					if ((seriesCache != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(((FarPoint.Win.Chart.YSeries)(object)series).YAxisId)))
					{
						seriesCache.SeriesType = FarPoint.Excel.SeriesType.BoxWhisker;
						if (isFirst)
						{
							seriesCache.IsFirstSeries = isFirst;
							seriesCache.PcOverlap = series.Overlap;
							seriesCache.GapWidth = series.GapWidth;
							isFirst = false;
						}
						if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
						{
							primaryCaches.Add(seriesCache);
						}
						else
						{
							secondaryCaches.Add(seriesCache);
						}
						this.seriesIndex++;
					}
				}
			}
		}
	}
	/// <summary>
	/// Follows the same axis and placement rules as AddBoxWhiskerCache, with the cache built by
	/// CreateBarCache. The cache is typed Funnel for a FunnelSeries and Bar for any other bar
	/// series.
	/// </summary>
	private void AddBarCache(short chartIndex, bool useDefaultBorder, bool vertical, bool isFirst, FarPoint.Win.Chart.BarSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null))
		{
			FarPoint.Excel.SeriesCache seriesCache = CreateBarCache(chartIndex, useDefaultBorder, vertical, isFirst, series);
			if ((seriesCache != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(((FarPoint.Win.Chart.YSeries)(object)series).YAxisId)))
			{
				if (series is FarPoint.Win.Chart.FunnelSeries)
				{
					seriesCache.SeriesType = FarPoint.Excel.SeriesType.Funnel;
				}
				else
				{
					seriesCache.SeriesType = FarPoint.Excel.SeriesType.Bar;
				}
				if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
				{
					primaryCaches.Add(seriesCache);
				}
				else
				{
					secondaryCaches.Add(seriesCache);
				}
				this.seriesIndex++;
			}
		}
	}
	/// <summary>
	/// A histogram series can yield several caches from CreateHistogramCaches. Each cache is kept
	/// only if its own YAxisID is in yAxisIds, while the primary-or-secondary choice uses the
	/// series' axis id. Every kept cache of a ParetoSeries is typed ParetoLine; the caches of other
	/// histogram series are typed Histogram.
	/// </summary>
	private void AddHistogramCaches(short chartIndex, bool useDefaultBorder, bool vertical, bool isFirst, FarPoint.Win.Chart.HistogramSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null))
		{
			System.Collections.Generic.List<FarPoint.Excel.SeriesCache> caches = CreateHistogramCaches(chartIndex, useDefaultBorder, vertical, isFirst, series);
			bool counted = false;
			foreach (FarPoint.Excel.SeriesCache item in caches)
			{
				if ((item != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(item.YAxisID)))
				{
					if (series is FarPoint.Win.Chart.ParetoSeries)
					{
						item.SeriesType = FarPoint.Excel.SeriesType.ParetoLine;
					}
					else
					{
						item.SeriesType = FarPoint.Excel.SeriesType.Histogram;
					}
					if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
					{
						primaryCaches.Add(item);
					}
					else
					{
						secondaryCaches.Add(item);
					}
					// seriesIndex grows once per histogram series, however many of its caches are
					// filed; two filed caches still raise it by one.
					if (!(counted))
					{
						counted = true;
						this.seriesIndex++;
					}
				}
			}
		}
	}
	/// <summary>
	/// Files one waterfall cache under the same axis and placement rules as AddBoxWhiskerCache. No
	/// border flag is passed to CreateWaterfallCache.
	/// </summary>
	private void AddWaterfallCache(short chartIndex, bool vertical, bool isFirst, FarPoint.Win.Chart.WaterfallSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null))
		{
			FarPoint.Excel.SeriesCache seriesCache = CreateWaterfallCache(chartIndex, vertical, isFirst, series);
			if ((seriesCache != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(((FarPoint.Win.Chart.YSeries)(object)series).YAxisId)))
			{
				seriesCache.SeriesType = FarPoint.Excel.SeriesType.Waterfall;
				if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
				{
					primaryCaches.Add(seriesCache);
				}
				else
				{
					secondaryCaches.Add(seriesCache);
				}
				this.seriesIndex++;
			}
		}
	}
	/// <summary>
	/// Works like AddClusteredBoxWhiskerCaches for clustered bars. The parent must be visible, and
	/// children without data are skipped. Each filed child is typed BarClustered, and the first
	/// filed child also carries overlap, gap width and gap depth. The axis id and placement come
	/// from the parent.
	/// </summary>
	private void AddClusteredBarCaches(short chartIndex, bool useDefaultBorder, bool vertical, FarPoint.Win.Chart.ClusteredBarSeries series, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> primaryCaches, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> secondaryCaches)
	{
		if ((series != null && ((FarPoint.Win.Chart.Series)(object)series).Visible))
		{
			bool isFirst = true;
			foreach (FarPoint.Win.Chart.BarSeries item in series.Series)
			{
				if ((item != null && HasSeriesData(item)))
				{
					FarPoint.Excel.SeriesCache seriesCache = CreateBarCache(chartIndex, useDefaultBorder, vertical, isFirst, item);
					if ((seriesCache != null && this.yAxisIds.Count > 0 && this.yAxisIds.Contains(((FarPoint.Win.Chart.YSeries)(object)series).YAxisId)))
					{
						seriesCache.SeriesType = FarPoint.Excel.SeriesType.BarClustered;
						if (isFirst)
						{
							seriesCache.IsFirstSeries = isFirst;
							seriesCache.PcOverlap = series.Overlap;
							seriesCache.GapWidth = series.GapWidth;
							seriesCache.GapDepth = series.GapDepth;
							isFirst = false;
						}
						if ((((FarPoint.Win.Chart.YSeries)(object)series).YAxisId == primaryYAxisId || this.show3D || HasPieOrRadarArea()))
						{
							primaryCaches.Add(seriesCache);
						}
						else
						{
							secondaryCaches.Add(seriesCache);
						}
						this.seriesIndex++;
					}
				}
			}
		}
	}
}
