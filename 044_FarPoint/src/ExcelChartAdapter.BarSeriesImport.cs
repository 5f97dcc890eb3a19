/*
 * Converts chart series read from an Excel workbook into Spread chart series and also swaps a
 * chart's last-modified series for a new series of the type held in _l. Each
 * Add...ForReaderTypeGraphicalFact method finds the chart's Y plot area and either adds a
 * standalone series or reuses one composite (clustered or stacked) per Y axis id, then puts a
 * child series inside it. The Create/Set helpers fill each series from a SeriesCache in a fixed
 * order: name, values and categories first, then series pattern, markers, drop lines, labels,
 * per-point patterns and error bars. Per-point styles need the values to be bound already, because
 * the line version ignores indexes at or past the value count. The per-point setters pad the style
 * collections with nulls so that each style lands at its point index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
	/// <summary>
	/// Maps the stored series type _l to a new series and records it with SetLastModifiedSeries on
	/// the target chart. It returns false only when _l is Unknown. It returns true even when no
	/// chart was found, so true does not mean a series was set.
	/// </summary>
	public bool ChangedSeriesTypeInSpreadChart(short sheetIndex, int chartIndex)
	{
		if (_l == SeriesType.Unknown) return false;

		FarPoint.Win.Spread.Chart.SpreadChart chart = null;
		// With no Spread control, the chart comes from ActiveSheet and sheetIndex is ignored.
		// Otherwise ResolveSheetIndex converts sheetIndex before it indexes Spread.Sheets.
		if (Spread != null)
		{
			chart = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
		} else
		{
			chart = ActiveSheet.Charts[chartIndex];
		}
		if (null != chart)
		{
			switch (_l)
			{
				case SeriesType.Bar:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.BarSeries)));
					break;
				case SeriesType.ClusteredBar:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.ClusteredBarSeries)));
					break;
				// Stacked and percent-stacked share one series class. Percent is the only
				// difference, set from whether _l is the percent variant. The line and area cases
				// below work the same way.
				case SeriesType.StackedBar:
				case SeriesType.PercentStackedBar:
					FarPoint.Win.Chart.StackedBarSeries series = (FarPoint.Win.Chart.StackedBarSeries)SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.StackedBarSeries));
					series.Percent = _l == SeriesType.PercentStackedBar;
					chart.SetLastModifiedSeries(series);
					break;
				case SeriesType.Line:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.LineSeries)));
					break;
				case SeriesType.StackedLine:
				case SeriesType.PercentStackedLine:
					FarPoint.Win.Chart.StackedLineSeries series2 = (FarPoint.Win.Chart.StackedLineSeries)SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.StackedLineSeries));
					series2.Percent = _l == SeriesType.PercentStackedLine;
					chart.SetLastModifiedSeries(series2);
					break;
				// Pie, Doughnut and Pie2 all map to PieSeries, so the doughnut form is not kept by
				// this mapping.
				case SeriesType.Pie:
				case SeriesType.Doughnut:
				case SeriesType.Pie2:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.PieSeries)));
					break;
				case SeriesType.Scatter:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.XYPointSeries)));
					break;
				case SeriesType.TimeScatter:
				case SeriesType.Scatter2:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.XYLineSeries)));
					break;
				case SeriesType.Area:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.AreaSeries)));
					break;
				case SeriesType.StackedArea:
				case SeriesType.PercentStackedArea:
					FarPoint.Win.Chart.StackedAreaSeries series3 = (FarPoint.Win.Chart.StackedAreaSeries)SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.StackedAreaSeries));
					series3.Percent = _l == SeriesType.PercentStackedArea;
					chart.SetLastModifiedSeries(series3);
					break;
				case SeriesType.Radar:
				case SeriesType.RadarConnectAreas:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.RadarLineSeries)));
					break;
				case SeriesType.RadarConnectAreasFill:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.RadarAreaSeries)));
					break;
				case SeriesType.Surface:
				case SeriesType.SurfaceWireframe:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.XYZSurfaceSeries)));
					break;
				case SeriesType.Bubble:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.XYBubbleSeries)));
					break;
				case SeriesType.HighLowClose:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.HighLowCloseSeries)));
					break;

				case SeriesType.Candlestick:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.CandlestickSeries)));
					break;
				case SeriesType.Histogram:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.HistogramSeries)));
					break;
				case SeriesType.Pareto:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.ParetoSeries)));
					break;
				case SeriesType.BoxWhisker:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.BoxWhiskerSeries)));
					break;
				case SeriesType.ClusteredBoxWhisker:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)));
					break;
				case SeriesType.Sunburst:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.SunburstSeries)));
					break;
				case SeriesType.Treemap:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.TreemapSeries)));
					break;
				case SeriesType.Waterfall:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.WaterfallSeries)));
					break;
				case SeriesType.Funnel:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.FunnelSeries)));
					break;
				// Any type not listed, for example a value added to SeriesType later, falls back
				// to a plain BarSeries.
				default:
					chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(typeof(FarPoint.Win.Chart.BarSeries)));
					break;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds one standalone bar series to the chart's Y plot area. It returns true whenever a Y plot
	/// area exists, even if CreateBarSeries gave null and nothing was added. It returns false when
	/// the chart, its model, its plot areas or a Y plot area is missing.
	/// </summary>
	private bool AddBarSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart chart, bool readValuesInRow, SeriesCache cache)
	{
		if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
		{
			FarPoint.Win.Chart.YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
			if (plotArea != null)
			{
				FarPoint.Win.Chart.BarSeries series = this.CreateBarSeries(sheetIndex, sheetView, readValuesInRow, cache);
				if (series != null)
				{
					//for funnel chart.
					if (series is FunnelSeries)
					{
						// A funnel is shown by reversing the category (X) axis and hiding every Y
						// axis: its labels, grids and ticks. Each Y axis is also moved to the
						// primary location. These axis settings apply to the whole plot area, not
						// just this series.
						plotArea.XAxis.Reverse = true;
						for (int i = 0; i < plotArea.YAxes.Count; i++)
						{
							FarPoint.Win.Chart.ValueAxis axis = plotArea.YAxes[i];
							axis.LabelVisible = false;
							axis.MajorGridVisible = false;
							axis.MinorGridVisible = false;
							axis.MajorTickVisible = false;
							axis.MinorTickVisible = false;
							axis.Location = AxisLocation.Primary;
						}
					}

					plotArea.Series.Add(series);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Bar series that share a Y axis id go into one ClusteredBarSeries in the plot area. The first
	/// call for an axis id creates the cluster and later calls reuse it, so for example two bar
	/// series on axis 0 end up side by side in one group.
	/// </summary>
	private bool AddClusteredBarSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart chart, bool readValuesInRow, SeriesCache cache)
	{
		if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
		{
			FarPoint.Win.Chart.YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
			if (plotArea != null)
			{
				FarPoint.Win.Chart.ClusteredBarSeries series = this.FindClusteredBarSeries(plotArea, cache.YAxisID);
				if (series == null)
				{
					series = new FarPoint.Win.Chart.ClusteredBarSeries();
					series.YAxisId = cache.YAxisID;
					plotArea.Series.Add(series);
				}

				// A SeriesTypeIndex of -1 leaves the group's gap and overlap settings alone. Any
				// other value overwrites them, so the last cache with an index sets the values for
				// the whole cluster.
				if (cache.SeriesTypeIndex != -1)
				{
					series.GapDepth = cache.GapDepth;
					series.GapWidth = cache.GapWidth;
					series.Overlap = cache.PcOverlap;
				}

				FarPoint.Win.Chart.BarSeries barSeries = this.CreateBarSeries(sheetIndex, sheetView, readValuesInRow, cache);
				if (barSeries != null)
				{
					series.Series.Add(barSeries);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same grouping as the clustered version, but with one StackedBarSeries per Y axis id. Percent
	/// is also copied from the cache, so a percent-stacked group is marked on the group itself and
	/// not on each child bar.
	/// </summary>
	private bool AddStackBarSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart chart, bool readValuesInRow, SeriesCache cache)
	{
		if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
		{
			FarPoint.Win.Chart.YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
			if (plotArea != null)
			{
				FarPoint.Win.Chart.StackedBarSeries series = this.FindStackedBarSeries(plotArea, cache.YAxisID);
				if (series == null)
				{
					series = new FarPoint.Win.Chart.StackedBarSeries();
					series.YAxisId = cache.YAxisID;
					plotArea.Series.Add(series);
				}

				if (cache.SeriesTypeIndex != -1)
				{
					series.Percent = cache.Percent;
					series.GapDepth = cache.GapDepth;
					series.GapWidth = cache.GapWidth;
				}

				FarPoint.Win.Chart.BarSeries barSeries = this.CreateBarSeries(sheetIndex, sheetView, readValuesInRow, cache);
				if (barSeries != null)
				{
					series.Series.Add(barSeries);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first ClusteredBarSeries in the plot area whose YAxisId equals yAxisID. It
	/// returns null for a null or empty plot area or when nothing matches. Only top-level series
	/// are searched; series nested inside composites are not.
	/// </summary>
	private FarPoint.Win.Chart.ClusteredBarSeries FindClusteredBarSeries(FarPoint.Win.Chart.YPlotArea plotArea, int yAxisID)
	{
		FarPoint.Win.Chart.ClusteredBarSeries series = null;
		if (plotArea != null && plotArea.Series.Count > 0)
		{
			foreach (FarPoint.Win.Chart.Series item in plotArea.Series)
			{
				FarPoint.Win.Chart.ICompositeSeries s = item as FarPoint.Win.Chart.ICompositeSeries;
				if (s != null)
				{
					if (item != null && s is FarPoint.Win.Chart.ClusteredBarSeries)
					{
						if ((s as FarPoint.Win.Chart.ClusteredBarSeries).YAxisId == yAxisID)
						{
							series = s as FarPoint.Win.Chart.ClusteredBarSeries;
							break;
						}
					}
				}
			}
		}
		return series;
	}

	/// <summary>
	/// Returns the first top-level StackedBarSeries on the given Y axis id, or null. The search and
	/// the null cases are the same as FindClusteredBarSeries.
	/// </summary>
	private FarPoint.Win.Chart.StackedBarSeries FindStackedBarSeries(FarPoint.Win.Chart.YPlotArea plotArea, int yAxisID)
	{
		FarPoint.Win.Chart.StackedBarSeries series = null;
		if (plotArea != null && plotArea.Series.Count > 0)
		{
			foreach (FarPoint.Win.Chart.Series item in plotArea.Series)
			{
				FarPoint.Win.Chart.ICompositeSeries s = item as FarPoint.Win.Chart.ICompositeSeries;
				if (s != null)
				{
					if (item != null && s is FarPoint.Win.Chart.StackedBarSeries)
					{
						if ((s as FarPoint.Win.Chart.StackedBarSeries).YAxisId == yAxisID)
						{
							series = s as FarPoint.Win.Chart.StackedBarSeries;
							break;
						}
					}
				}
			}
		}
		return series;
	}

	/// <summary>
	/// Binds the series name, values and category names of a bar series from the cache. For each
	/// one, a reader or formula source is tried first and a literal fallback from the cache is used
	/// only when that source yields null.
	/// </summary>
	private void AddDataToBarSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Chart.BarSeries series, SeriesCache cache)
	{
		if (series != null && cache != null)
		{
			// Series Name
			FarPoint.Win.Spread.Chart.SeriesDataField seriesNameDataSource = this.CreateNameDataField(sheetIndex, sheetView, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
			// Name order: a data field from the name reader or formula, then, for an auto series,
			// the plain SeriesName string, and otherwise SeriesName wrapped as a literal name
			// field. An empty or null SeriesName with no data field leaves the name unset.
			if (seriesNameDataSource != null)
			{
				series.SeriesNameDataSource = seriesNameDataSource;
			}
			else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesName = cache.SeriesName;
			}
			else if (!string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheetView, cache.SeriesName);
			}

			// Value
			int valuesCount = -1;
			// Only funnel series get a ChartDataSetting, with gaps for empty values, and a value
			// field that follows cache.DataOrientation. Other bar series use the basic data field.
			ChartDataSetting chartDataSetting = (series is FunnelSeries) ? new ChartDataSetting(EmptyValueStyle.Gaps, false, true) : null;
			SeriesDataField valueDataSource = (series is FunnelSeries) ? CreateValueDataField(sheetIndex, sheetView, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, chartDataSetting) : (SeriesDataField)CreateBasicDataField(sheetIndex, sheetView, cache.ValueReader, cache.ValueFormula);
			if (valueDataSource != null)
			{
				series.Values.DataSource = valueDataSource;
				valuesCount = valueDataSource.Count;
			}
			else if (cache.ValueList != null && cache.ValueList.Count > 0)
			{
				valueDataSource = this.CreateValueArrayField(sheetIndex, sheetView, cache.ValueList);
				series.Values.DataSource = valueDataSource;
				valuesCount = valueDataSource.Count;
			}

			// Category
			SeriesDataField categoryDataSource = (series is FunnelSeries) ? this.CreateCategoryFieldWithOrientation(sheetIndex, sheetView, cache.CategoryReader, cache.CategotyFormula, valuesCount, SegmentDataType.Text, cache.CategoryOrientation) : CreateCategoryField(sheetIndex, sheetView, cache.CategoryReader, cache.CategotyFormula, valuesCount, SegmentDataType.Text);
			if (categoryDataSource != null)
			{
				series.CategoryNames.DataSource = categoryDataSource;
			}
			else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
			{
				series.CategoryNames.DataSource = CreateCategoryArrayField(sheetIndex, sheetView, cache.CategoryValueList);
			}
		}
	}

	/// <summary>
	/// Converts an Excel border and fill into chart equivalents. When isDefaultLine is set and no
	/// border was given, a thin black line stands in. With isDefaultLine false, a null border goes
	/// straight to ToDefaultChartLine.
	/// </summary>
	private void GetDataFromPattern(FarPoint.Excel.BorderLine borderInfo, FarPoint.Excel.FillInfo fillInfo, bool isDefaultLine, out FarPoint.Win.Chart.Line border, out FarPoint.Win.Chart.Fill fill)
	{
		//if border info is null, set black border as default of chart.
		if (isDefaultLine && borderInfo == null)
		{
			borderInfo = CreateDefaultBorderLine();
		}
		border = ToDefaultChartLine(borderInfo);
		fill = CreateFill(fillInfo);
	}

	private FarPoint.Excel.BorderLine CreateDefaultBorderLine()
	{
		// Black at width 0.25, the line used when a default border is needed and none was read.
		return new FarPoint.Excel.BorderLine(Color.Black, 0.25f);
	}

	/// <summary>
	/// Copies bar shape and gap settings onto a bar series. A null series is a no-op.
	/// </summary>
	private void SetBarProperties(FarPoint.Win.Chart.BarSeries series, FarPoint.Excel.BarShape barShape, float gapWidth, float gapDepth)
	{
		if (series != null)
		{
			series.BarShape = barShape;
			series.GapWidth = gapWidth;
			series.GapDepth = gapDepth;
		}
	}

	/// <summary>
	/// Puts a per-point border and fill at position index in the given collections. Each style is
	/// written only when its conversion gives non-null, so a point with only a fill keeps its
	/// existing border entry.
	/// </summary>
	private void SetPointProperties(FarPoint.Win.Chart.LineCollection borders, FarPoint.Win.Chart.FillCollection fills, int index, FarPoint.Excel.Pattern pattern)
	{
		FarPoint.Win.Chart.Line border = this.ToDefaultChartLine(pattern.Border);
		if (border != null)
		{
			//when the border is set
			//increase the count of chart line border if the index is larger
			if (index == borders.Count)
			{
				borders.Add(border);
			}
			else
				if (index < borders.Count)
				{
					borders[index] = border;
				}
				else
				{
					while (true)
					{
						borders.Add(null);
						if (borders.Count >= index)
						{
							break;
						}
					}
					borders.Add(border);
				}
		}

		FarPoint.Win.Chart.Fill fill = this.CreateFill(pattern.Fill);
		if (fill != null)
		{
			// Same append, replace or pad rules as for borders, applied to the fill collection.
			if (index == fills.Count)
			{
				fills.Add(fill);
			}
			else
				if (index < fills.Count)
				{
					fills[index] = fill;
				}
				else
				{
					while (true)
					{
						fills.Add(null);
						if (fills.Count >= index)
						{
							break;
						}
					}
					fills.Add(fill);
				}
		}
	}


	/// <summary>
	/// Adds one standalone line series to the Y plot area. It returns true whenever a Y plot area
	/// exists, even if no series was created.
	/// </summary>
	private bool AddLineSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart chart, bool readValuesInRow, SeriesCache cache)
	{
		if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
		{
			FarPoint.Win.Chart.YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
			if (plotArea != null)
			{
				// When the chart view type is BasicLine, CreateLineSeries sets NoMarker instead of
				// applying the markers read from the cache.
				bool IsDrawMarkJustSetByExcel = chart.ViewType == FarPoint.Win.Chart.ChartViewType.BasicLine;
				FarPoint.Win.Chart.LineSeries series = this.CreateLineSeries(sheetIndex, sheetView, cache, IsDrawMarkJustSetByExcel);
				if (series != null)
				{
					plotArea.Series.Add(series);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Groups line series into one StackedLineSeries per Y axis id, the same way as the stacked bar
	/// version. Only Percent and GapDepth are copied to the group; no gap width is set here.
	/// </summary>
	private bool AddStackLineSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart chart, bool readValuesInRow, SeriesCache cache)
	{
		if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
		{
			FarPoint.Win.Chart.YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
			if (plotArea != null)
			{
				FarPoint.Win.Chart.StackedLineSeries series = this.FindStackedLineSeries(plotArea, cache.YAxisID);
				if (series == null)
				{
					series = new FarPoint.Win.Chart.StackedLineSeries();
					series.YAxisId = cache.YAxisID;
					plotArea.Series.Add(series);
				}

				if (cache.SeriesTypeIndex != -1)
				{
					series.Percent = cache.Percent;
					series.GapDepth = cache.GapDepth;
				}

				bool IsDrawMarkJustSetByExcel = chart.ViewType == FarPoint.Win.Chart.ChartViewType.BasicLine;
				FarPoint.Win.Chart.LineSeries lineSeries = this.CreateLineSeries(sheetIndex, sheetView, cache, IsDrawMarkJustSetByExcel);
				if (lineSeries != null)
				{
					series.Series.Add(lineSeries);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first top-level StackedLineSeries whose YAxisId equals yAxisID. It returns null
	/// for a null or empty plot area or when there is no match.
	/// </summary>
	private FarPoint.Win.Chart.StackedLineSeries FindStackedLineSeries(FarPoint.Win.Chart.YPlotArea plotArea, int yAxisID)
	{
		FarPoint.Win.Chart.StackedLineSeries series = null;
		if (plotArea != null && plotArea.Series.Count > 0)
		{
			foreach (FarPoint.Win.Chart.Series item in plotArea.Series)
			{
				FarPoint.Win.Chart.ICompositeSeries s = item as FarPoint.Win.Chart.ICompositeSeries;
				if (s != null)
				{
					if (item != null && s is FarPoint.Win.Chart.StackedLineSeries)
					{
						if ((s as FarPoint.Win.Chart.StackedLineSeries).YAxisId == yAxisID)
						{
							series = s as FarPoint.Win.Chart.StackedLineSeries;
							break;
						}
					}
				}
			}
		}
		return series;
	}

	/// <summary>
	/// Builds a LineSeries from the cache, or returns null when the cache is null. Data is bound
	/// before per-point patterns are applied, because SetPointProperties ignores any index at or
	/// past series.Values.Count. With no values bound, every point pattern would be dropped.
	/// </summary>
	private FarPoint.Win.Chart.LineSeries CreateLineSeries(short sheetIndex, SheetView sheetView, FarPoint.Excel.SeriesCache cache, bool IsDrawMarkJustSetByExcel)
	{
		FarPoint.Win.Chart.LineSeries series = null;
		if (cache != null)
		{
			series = new FarPoint.Win.Chart.LineSeries();
			series.VaryColors = cache.VaryColors;
			series.YAxisId = cache.YAxisID;

			series.GapDepth = cache.GapDepth;
			SetDataForBarLineSeriesForReaderTypeGraphicalFact(sheetIndex, sheetView, series, cache);
			// Series-wide border, fill and smoothing come only from SeriesPattern. Without it, no
			// markers are applied and the marker field is left unset.
			if (cache.SeriesPattern != null)
			{
				SetSeriesPattern(series, cache.SeriesPattern.Border, cache.SeriesPattern.Fill);
				if (IsDrawMarkJustSetByExcel)
				{
					series.PointMarker = new NoMarker();
				}
				else
				{
					ApplySeriesMarkers(series, cache.SeriesPattern.LineMarker, cache.SeriesPattern.MarkSize, cache.SeriesPattern.MarkerBorder, cache.SeriesPattern.MarkerFill);
				}
				series.SmoothedLine = cache.SeriesPattern.SmoothLine;
			}

			// Drop lines are applied when either the flag is on or a drop-line border exists, so a
			// border alone is enough to call ApplyDropLines.
			if (cache.DropLine || cache.DropLineBorder != null)
			{
				ApplyDropLines(series, cache.DropLine, cache.DropLineBorder);
			}

			// Labels are set up only when at least one of category name, series name or value is
			// shown. The separator, text direction and number format are otherwise ignored.
			if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
			{
				ApplySeriesLabels(series,
									cache.ShowValuesOnLabels,
									cache.ShowSeriesNameOnLabels,
									cache.ShowCatogryNameOnLabels,
									cache.LabelSeparator,
									cache.LabelTextDirection,
									cache.LabelTextRotationAngle,
									cache.LabelNumberFormatID,
									cache.LabelNumberFormat);
			}

			// Per-point overrides come as point index to Pattern pairs. They are applied after the
			// series pattern so they take precedence for those points.
			if (cache.DataPointPattern != null && cache.DataPointPattern.Count > 0)
			{
				foreach (KeyValuePair<int, FarPoint.Excel.Pattern> point in cache.DataPointPattern)
				{
					SetPointProperties(series, point.Key, point.Value);
				}
			}

			// Only the first error bar entry is read. An entry whose value type is custom (cust)
			// is skipped entirely, so the series gets no Y error bars from it.
			if (cache.ErrorBars != null && cache.ErrorBars.Length > 0)
			{
				FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errorBars = cache.ErrorBars[0];
				if (errorBars != null && errorBars.errValType.val != FarPoint.Excel.EntityClassLibrary.DrawingML.ST_ErrValType.cust)
				{
					var errorBar = series.GetErrorBars(0, true, ErrorBarDirection.Y);
					ReadErrorBar(errorBar, errorBars);
				}
			}
		}
		return series;
	}

	/// <summary>
	/// Copies the bar type and value type from the DrawingML error bar element. The optional end
	/// cap flag, the numeric value and the line style are copied only when their elements are
	/// present. When absent, the ErrorBars object keeps whatever it already held.
	/// </summary>
	private void ReadErrorBar(ErrorBars errorBar, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errorBars)
	{
		errorBar.Type = errorBars.errBarType.val;
		errorBar.ValueType = errorBars.errValType.val;
		if (errorBars.noEndCap != null)
		{
			errorBar.NoEndCap = errorBars.noEndCap.val;
		}
		if (errorBars.val != null)
		{
			errorBar.Value = errorBars.val.val;
		}
		if (errorBars.spPr != null && errorBars.spPr.ln != null)
		{
			// The line comes from the shape properties' ln element, with a dark gray ARGB(255, 89,
			// 89, 89) passed as the color argument to CreateChartLine.
			errorBar.Border = CreateChartLine(errorBars.spPr.ln.Get(), false, Color.FromArgb(255, 89, 89, 89));
		}
	}


	/// <summary>
	/// The line-series version of the bar data binding, with the same name, value and category
	/// fallback order. There is no funnel case, so values always use the basic data field and
	/// categories never take an orientation.
	/// </summary>
	private void SetDataForBarLineSeriesForReaderTypeGraphicalFact(short sheetIndex, SheetView sheetView, FarPoint.Win.Chart.LineSeries series, SeriesCache cache)
	{
		if (series != null && cache != null)
		{
			// Series Name
			FarPoint.Win.Spread.Chart.SeriesDataField seriesNameDataSource = this.CreateNameDataField(sheetIndex, sheetView, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
			if (seriesNameDataSource != null)
			{
				series.SeriesNameDataSource = seriesNameDataSource;
			}
			else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesName = cache.SeriesName;
			}
			else if (!string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheetView, cache.SeriesName);
			}

			// Value
			int valuesCount = -1;
			FarPoint.Win.Spread.Chart.SeriesDataField valueDataSource = CreateBasicDataField(sheetIndex, sheetView, cache.ValueReader, cache.ValueFormula);
			if (valueDataSource != null)
			{
				series.Values.DataSource = valueDataSource;
				valuesCount = valueDataSource.Count;
			}
			else if (cache.ValueList != null && cache.ValueList.Count > 0)
			{
				valueDataSource = this.CreateValueArrayField(sheetIndex, sheetView, cache.ValueList);
				series.Values.DataSource = valueDataSource;
				valuesCount = valueDataSource.Count;
			}

			// Category
			SeriesDataField categoryDataSource = CreateCategoryField(sheetIndex, sheetView, cache.CategoryReader, cache.CategotyFormula, valuesCount, SegmentDataType.Text);
			if (categoryDataSource != null)
			{
				series.CategoryNames.DataSource = categoryDataSource;
			}
			else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
			{
				series.CategoryNames.DataSource = CreateCategoryArrayField(sheetIndex, sheetView, cache.CategoryValueList);
			}
		}
	}

	/// <summary>
	/// Converts the Excel border and fill for the whole series line. The conversions run even when
	/// series is null; only the assignment is guarded.
	/// </summary>
	private void SetSeriesPattern(FarPoint.Win.Chart.LineSeries series, FarPoint.Excel.BorderLine border, FarPoint.Excel.FillInfo fill)
	{
		FarPoint.Win.Chart.Line lineBorder = this.ToDefaultChartLine(border);
		FarPoint.Win.Chart.Fill lineFill = this.CreateFill(fill);
		if (series != null)
		{
			series.LineBorder = lineBorder;
			series.LineFill = lineFill;
		}
	}

	/// <summary>
	/// Applies one point's line border, line fill, marker, marker border and marker fill at
	/// position index. Nothing happens for a null series or pattern, a negative index, or an index
	/// not below the current value count. Each of the five styles is written only when its
	/// conversion is non-null.
	/// </summary>
	private void SetPointProperties(FarPoint.Win.Chart.LineSeries series, int index, FarPoint.Excel.Pattern pattern)
	{
		if (series != null && pattern != null && index >= 0 && index < series.Values.Count)
		{
			FarPoint.Win.Chart.Line border = this.ToDefaultChartLine(pattern.Border);
			if (border != null)
			{
				//when the border is set
				//increase the count of chart line border if the index is larger
				if (index == series.LineBorders.Count)
				{
					series.LineBorders.Add(border);
				}
				else if (index < series.LineBorders.Count)
				{
					series.LineBorders[index] = border;
				}
				else
				{
					while (true)
					{
						series.LineBorders.Add(null);
						if (series.LineBorders.Count >= index)
						{
							break;
						}
					}
					series.LineBorders.Add(border);
				}
			}

			FarPoint.Win.Chart.Fill fill = this.CreateFill(pattern.Fill);
			if (fill != null)
			{
				// LineFills follows the same append, replace or pad rules.
				if (index == series.LineFills.Count)
				{
					series.LineFills.Add(fill);
				}
				else if (index < series.LineFills.Count)
				{
					series.LineFills[index] = fill;
				}
				else
				{
					while (true)
					{
						series.LineFills.Add(null);
						if (series.LineFills.Count >= index)
						{
							break;
						}
					}
					series.LineFills.Add(fill);
				}
			}

			// CreateMarker takes both the marker kind and its size. When it gives null,
			// PointMarkers is left untouched for this index.
			FarPoint.Win.Chart.Marker marker = this.CreateMarker(pattern.LineMarker, pattern.MarkSize);
			if (marker != null)
			{
				if (index == series.PointMarkers.Count)
				{
					series.PointMarkers.Add(marker);
				}
				else if (index < series.PointMarkers.Count)
				{
					series.PointMarkers[index] = marker;
				}
				else
				{
					while (true)
					{
						series.PointMarkers.Add(null);
						if (series.PointMarkers.Count >= index)
						{
							break;
						}
					}
					series.PointMarkers.Add(marker);
				}
			}

			// Marker borders go in PointBorders, separate from the line borders in LineBorders.
			FarPoint.Win.Chart.Line markerBorder = this.ToDefaultChartLine(pattern.MarkerBorder);
			if (markerBorder != null)
			{
				if (index == series.PointBorders.Count)
				{
					series.PointBorders.Add(markerBorder);
				}
				else if (index < series.PointBorders.Count)
				{
					series.PointBorders[index] = markerBorder;
				}
				else
				{
					while (true)
					{
						series.PointBorders.Add(null);
						if (series.PointBorders.Count >= index)
						{
							break;
						}
					}
					series.PointBorders.Add(markerBorder);
				}
			}

			FarPoint.Win.Chart.Fill markerFill = this.CreateFill(pattern.MarkerFill);
			if (markerFill != null)
			{
				// Pads PointFills with nulls until index is valid, then assigns. For example,
				// Count 2 and index 4 adds three nulls to reach Count 5, then sets position 4.
				// Unlike the other four styles, this one always ends with an assignment, never an
				// append.
				while (series.PointFills.Count <= index)
				{
					series.PointFills.Add(null);
				}
				series.PointFills[index] = markerFill;
			}
		}
	}
}
