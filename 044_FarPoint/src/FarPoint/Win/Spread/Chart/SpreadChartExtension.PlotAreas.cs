/*
 * Maps series types to the plot areas, inner series and data-row counts they need, finds, creates
 * and places plot areas in a ChartModel, and rebuilds a SeriesDataSource from the field bindings
 * of an existing series. GetCompatiblePlotArea builds on CreatePlotArea, GetPlotArea and
 * InitPlotArea, so a target series lands in a plot area of the right type next to its source one.
 * CreateSeriesDataSource checks every binding with ValidateDataSources before casting with
 * ToSeriesDataFields, so the casts only see values that are null or SeriesDataField. Several
 * methods reach other helpers through Instance rather than this, so they rely on that shared
 * object too.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
	public partial class SpreadChartExtension
	{
		/// <summary>
		/// create a inner series for composite series, if no a valid series type is passed, it will return null
		/// </summary>
		/// <param name="compositeSeriesType"></param>
		/// <returns></returns>
		public Series CreateInnerSeries(Type compositeSeriesType)
		{
			// Only composite types are mapped; a non-composite type, a null type, or a composite
			// type not listed below falls through to null. For example StackedBarSeries and
			// WaterfallSeries both yield a fresh BarSeries.
			if (typeof(ICompositeSeries).IsAssignableFrom(compositeSeriesType))
			{
				if (compositeSeriesType == typeof(StackedLineSeries))
				{
					return new LineSeries();
				}
				if (compositeSeriesType == typeof(StackedPointSeries))
				{
					return new PointSeries();
				}
				if (compositeSeriesType == typeof(ClusteredBarSeries)
					|| compositeSeriesType == typeof(StackedBarSeries)
					|| compositeSeriesType == typeof(WaterfallSeries))
				{
					return new BarSeries();
				}
				if (compositeSeriesType == typeof(StackedAreaSeries))
				{
					return new AreaSeries();
				}
				if (compositeSeriesType == typeof(ClusteredBoxWhiskerSeries))
				{
					return new BoxWhiskerSeries();
				}
			}
			return null;
		}

		/// <summary>
		/// generate next avalivable chart name
		/// </summary>
		/// <param name="sheetView"></param>
		/// <returns></returns>
		public string GetAvailableChartName(SheetView sheetView)
		{
			Type type = typeof(SpreadChart);
			// Names are the class name plus a counter starting at 1, such as "SpreadChart1".
			string text = type.Name;
			int num = 1;
			Elements elements = sheetView.DrawingContainer.ContainedObjects;
			string text2 = null;
			// Candidates are tried in order until one is free both as a drawing element and as a
			// chart name; with SpreadChart1 and SpreadChart2 taken, the loop tries 1, then 2, and
			// returns SpreadChart3. A gap, such as only SpreadChart2 taken, gives SpreadChart1.
			do
			{
				text2 = text + num.ToString();
				num++;
			}
			while (elements.Find(text2) != null || sheetView.Charts.Contains(text2));
			return text2;
		}

		/// <summary>
		/// get data row count
		/// </summary>
		/// <param name="seriesType"></param>
		/// <returns></returns>
		public int GetDataRowCount(Type seriesType)
		{
			// The count is the number of value collections a series of this type binds, matching
			// the fields CreateSeriesDataSource reads for it: XY and polar series read X and Y,
			// and high-low series read High and Low, so 2.
			if (seriesType == typeof(HighLowBarSeries) || seriesType == typeof(HighLowAreaSeries)
				|| seriesType == typeof(XYLineSeries) || seriesType == typeof(XYPointSeries)
				|| seriesType == typeof(PolarAreaSeries) || seriesType == typeof(PolarLineSeries)
				|| seriesType == typeof(PolarPointSeries)) return 2;
			if (seriesType == typeof(XYBubbleSeries) || seriesType == typeof(HighLowCloseSeries)
				|| seriesType == typeof(XYZLineSeries) || seriesType == typeof(XYZPointSeries)) return 3;
			if (seriesType == typeof(OpenHighLowCloseSeries)
				|| seriesType == typeof(CandlestickSeries)) return 4;
			// Surface series hold a variable number of value collections, so -1 marks that no
			// fixed count applies.
			if (seriesType == typeof(XYZSurfaceSeries)) return -1;
			// Every other type, including single-value ones such as LineSeries or PieSeries and
			// any unlisted type, counts as 1.
			return 1;
		}

		/// <summary>
		/// create a plot area according to series type
		/// </summary>
		public PlotArea CreatePlotArea(Type seriesType)
		{
			// Checks run in this order and the first base type matched wins.
			if (typeof(YSeries).IsAssignableFrom(seriesType))
			{
				YPlotArea yPlotArea = new YPlotArea();
				// A funnel gets a horizontal plot area with its X axis reversed and value-axis
				// labels, grids and ticks turned off.
				if (seriesType == typeof(FunnelSeries))
				{
					yPlotArea.Vertical = false;
					if (yPlotArea.YAxes != null)
					{
						for (int i = 0; i < yPlotArea.YAxes.Count; i++)
						{
							ValueAxis obj = yPlotArea.YAxes[0];
							obj.LabelVisible = false;
							obj.MajorGridVisible = false;
							obj.MinorGridVisible = false;
							obj.MajorTickVisible = false;
							obj.MinorTickVisible = false;
						}
					}
					if (yPlotArea.XAxis != null)
					{
						yPlotArea.XAxis.Reverse = true;
					}
				}
				return yPlotArea;
			}
			if (typeof(XYSeries).IsAssignableFrom(seriesType))
			{
				return new XYPlotArea();
			}
			if (typeof(XYZSeries).IsAssignableFrom(seriesType))
			{
				return new XYZPlotArea();
			}
			if (typeof(PieSeries).IsAssignableFrom(seriesType))
			{
				return new PiePlotArea();
			}
			if (typeof(SunburstSeries).IsAssignableFrom(seriesType))
			{
				return new SunburstPlotArea();
			}
			if (typeof(TreemapSeries).IsAssignableFrom(seriesType))
			{
				return new TreemapPlotArea();
			}
			if (typeof(PolarSeries).IsAssignableFrom(seriesType))
			{
				return new PolarPlotArea();
			}
			if (typeof(RadarSeries).IsAssignableFrom(seriesType))
			{
				return new RadarPlotArea();
			}
			// Types outside these families, and a null type, give null, which callers such as
			// GetCompatiblePlotArea must not pass on.
			return null;
		}

		/// <summary>
		/// detach series from chart model
		/// </summary>
		/// <param name="model"></param>
		public void DetachSeriesFromChartModel(ChartModel model)
		{
			// Plot areas are always taken from index 0 and the loop ends when none are left, so
			// the model ends with an empty PlotAreas collection. Each plot area's series are
			// removed one by one first, so a removed plot area no longer holds any series.
			while (model.PlotAreas.Count > 0)
			{
				PlotArea plotArea = model.PlotAreas[0];
				while (plotArea.Series.Count > 0)
				{
					plotArea.Series.RemoveAt(0);
				}
				model.PlotAreas.RemoveAt(0);
			}
		}

		/// <summary>
		/// get or create a plot area that can hold the target series
		/// </summary>
		/// <param name="model"></param>
		/// <param name="sourceSeries"></param>
		/// <param name="targetSeries"></param>
		public PlotArea GetCompatiblePlotArea(ChartModel model, Series sourceSeries, Series targetSeries)
		{
			// The source plot area is null when sourceSeries is null or not found in the model.
			PlotArea sourcePlotArea = GetPlotArea(model, sourceSeries);
			// A candidate plot area is always created to learn the required plot-area type; it is
			// kept only when no existing plot area of that type is found. CreatePlotArea must not
			// return null for the target type, or the GetType call below throws.
			PlotArea plotArea = CreatePlotArea(targetSeries.GetType());
			Type type = plotArea.GetType();
			// Staying in the source's plot area is preferred; otherwise the first plot area of the
			// required type in model order is reused.
			if (sourcePlotArea != null && sourcePlotArea.GetType() == type)
			{
				return sourcePlotArea;
			}
			foreach (PlotArea preferredPlotArea in model.PlotAreas)
			{
				if (preferredPlotArea.GetType() == type)
				{
					return preferredPlotArea;
				}
			}
			// A new plot area takes over the source's layout, manual-layout flag and colour
			// variation so it occupies the same place; without a source it gets the default layout
			// and angles. A default light is created in both cases.
			if (sourcePlotArea != null)
			{
				plotArea.SetLayout(sourcePlotArea.Location, sourcePlotArea.Size);
				plotArea.ManualLayout = sourcePlotArea.ManualLayout;
				plotArea.VaryColorMultiSeries = sourcePlotArea.VaryColorMultiSeries;
			}
			else
			{
				Instance.InitPlotArea(plotArea);
			}
			CreateDefaultLight(plotArea);
			// The new plot area goes right after the source one: a source at index 0 of three plot
			// areas puts it at index 1. With no source found (-1) or the source last, it is
			// appended.
			int num = model.PlotAreas.IndexOf(sourcePlotArea);
			if (num == -1 || num == model.PlotAreas.Count - 1)
			{
				model.PlotAreas.Add(plotArea);
			}
			else
			{
				model.PlotAreas.Insert(num + 1, plotArea);
			}
			return plotArea;
		}

		/// <summary>
		/// set series as selected object and refresh chart selection indicator.
		/// this is a helper function to refresh chart selection indicator, you can also do it manually by using chart.SelectedObject property
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="series"></param>
		/// <param name="pointIndex"></param>
		public void SetSeriesAsSelectedObject(SpreadChart chart, Series series, int pointIndex)
		{
			// The container is either a composite parent series or the plot area that directly
			// holds the series; null means the series is not in this chart, and nothing is
			// selected.
			object seriesContainer = chart.GetSeriesContainer(series);
			if (seriesContainer == null)
			{
				return;
			}
			Series parentSeries = seriesContainer as Series;
			// For a series held straight by a plot area, the container itself is the plot area;
			// for an inner series of a composite, the plot area is looked up with GetPlotArea and
			// the composite becomes the parent in SeriesInfo.
			SeriesInfo seriesInfo = new SeriesInfo((object)parentSeries == null ? (PlotArea)seriesContainer : Instance.GetPlotArea(chart.Model, series), parentSeries, series, pointIndex);
			chart.SelectedObject = seriesInfo;
			// The indicator is refreshed only when the parent is present and its windowlessElement
			// is this chart; hiding first and then showing makes it redraw for the new
			// SelectedObject.
			RalraNo ralraNo = (RalraNo)(object)chart.Parent;
			if (ralraNo != null && (object)ralraNo.windowlessElement == (object)chart)
			{
				SpreadView view = ralraNo.ActiveView;
				view.HideChartIndicator();
				view.ShowChartIndicator(chart);
			}
		}

		/// <summary>
		/// find plot area contains specified series
		/// </summary>
		/// <param name="model"></param>
		/// <param name="series"></param>
		public PlotArea GetPlotArea(ChartModel model, Series series)
		{
			// A null series finds nothing.
			if (series == null)
			{
				return null;
			}
			// Plot areas are searched in model order and the first hit wins. Within each, the
			// series list is checked directly and then the inner series of each composite, so an
			// inner series yields the plot area of its composite parent. Only one level of nesting
			// is searched.
			foreach (PlotArea plotArea in model.PlotAreas)
			{
				if (plotArea.Series.Contains(series))
				{
					return plotArea;
				}
				foreach (Series item in plotArea.Series)
				{
					if (item is ICompositeSeries && ((ICompositeSeries)(object)item).Series.Contains(series))
					{
						return plotArea;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// set default properties for plot area
		/// </summary>
		/// <param name="preferredPlotArea"></param>
		public void InitPlotArea(PlotArea preferredPlotArea)
		{
			// Sets the default layout and fixed rotation and elevation angles, then adds a default
			// light.
			preferredPlotArea.SetLayout(PlotArea.defaultLocation, PlotArea.defaultSize);
			preferredPlotArea.Rotation = -21f;
			preferredPlotArea.Elevation = 15f;
			CreateDefaultLight(preferredPlotArea);
		}

		/// <summary>
		/// Returns true only when every entry passes. A DoubleCollection passes if its DataSource
		/// is a SeriesDataField, or if it has no DataSource and no values; values held without a
		/// binding fail. Any other entry must itself be a SeriesDataField.
		/// </summary>
		private bool ValidateDataSources(bool allowNullFirst, params object[] dataSources)
		{
			object[] array = dataSources;
			foreach (object obj in array)
			{
				// With allowNullFirst, a null entry is skipped when the first entry is also null;
				// this is how an unbound category source passes. With allowNullFirst false, a null
				// entry fails.
				if (allowNullFirst && obj == null && obj == dataSources[0])
				{
					continue;
				}
				if (obj is DoubleCollection)
				{
					DoubleCollection doubleCollection = (DoubleCollection)obj;
					object dataSource = doubleCollection.DataSource;
					if (dataSource == null && doubleCollection.Count > 0)
					{
						return false;
					}
					if (dataSource != null && !(dataSource is SeriesDataField))
					{
						return false;
					}
				}
				else if (obj == null || !(obj is SeriesDataField))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Casts each entry, keeping order, so index 0 is the first source passed. Null entries
		/// stay null, and a non-null entry that is not a SeriesDataField makes the cast throw, so
		/// callers validate first.
		/// </summary>
		private SeriesDataField[] ToSeriesDataFields(params object[] dataSources)
		{
			int num = dataSources.Length;
			SeriesDataField[] array = new SeriesDataField[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = (SeriesDataField)dataSources[i];
			}
			return array;
		}

		/// <summary>
		/// get whether a stacked series is percent stack
		/// </summary>
		/// <param name="series"></param>
		public bool GetStackedSeriesPercent(Series series)
		{
			// Only the four stacked types with a Percent flag are read; a null series or any other
			// type, such as a clustered series, reports false.
			if (series != null)
			{
				if (series is StackedAreaSeries)
				{
					return ((StackedAreaSeries)(object)series).Percent;
				}
				if (series is StackedBarSeries)
				{
					return ((StackedBarSeries)(object)series).Percent;
				}
				if (series is StackedLineSeries)
				{
					return ((StackedLineSeries)(object)series).Percent;
				}
				if (series is StackedPointSeries)
				{
					return ((StackedPointSeries)(object)series).Percent;
				}
			}
			return false;
		}

		/// <summary>
		/// set whether a stacked series is percent stack
		/// </summary>
		/// <param name="series"></param>
		/// <param name="percent"></param>
		public void SetStackedSeriesPercent(Series series, bool percent)
		{
			// Mirrors GetStackedSeriesPercent: a null series and other types are ignored without
			// error.
			if (series is StackedAreaSeries)
			{
				((StackedAreaSeries)(object)series).Percent = percent;
				return;
			}
			if (series is StackedBarSeries)
			{
				((StackedBarSeries)(object)series).Percent = percent;
				return;
			}
			if (series is StackedLineSeries)
			{
				((StackedLineSeries)(object)series).Percent = percent;
				return;
			}
			if (series is StackedPointSeries)
			{
				((StackedPointSeries)(object)series).Percent = percent;
			}
		}

		/// <summary>
		/// get whether a series contains CategoryNames property
		/// </summary>
		/// <param name="seriesType"></param>
		/// <returns></returns>
		public bool HasCategoryNames(Type seriesType)
		{
			// These are the base types whose series expose CategoryNames; CreateSeriesDataSource
			// uses a false result to move the first value field into the category slot.
			if (typeof(YSeries).IsAssignableFrom(seriesType) || typeof(RadarSeries).IsAssignableFrom(seriesType)
				|| typeof(PieSeries).IsAssignableFrom(seriesType) || typeof(SunburstSeries).IsAssignableFrom(seriesType)
				|| typeof(TreemapSeries).IsAssignableFrom(seriesType)) return true;
			return false;
		}

		/// <summary>
		/// get whether there is one and only one automatic label area which bind to the the first series
		/// </summary>
		/// <param name="chart"></param>
		public bool HasAutomatedLabelArea(SpreadChart chart)
		{
			// Same as the overload with checkFirstSeries false, so exactly one series is required.
			return HasAutomatedLabelArea(chart, false);
		}

		/// <summary>
		/// get whether there is one and only one automatic label area which bind to the the first series
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="checkFirstSeries"></param>
		public bool HasAutomatedLabelArea(SpreadChart chart, bool checkFirstSeries)
		{
			// With checkFirstSeries the model may hold several series, and only the first one's
			// name binding is compared.
			if (Instance.GetSeriesCount(chart.Model) == 1 || (checkFirstSeries && Instance.GetSeriesCount(chart.Model) >= 1))
			{
				// The model must have exactly one label area, and its text must be bound to a
				// SeriesDataField.
				if (chart.Model.LabelAreas.Count == 1 && chart.Model.LabelAreas[0].TextDataSource is SeriesDataField)
				{
					string text = null;
					object seriesNameDataSource = chart.GetSeries(0).SeriesNameDataSource;
					if (seriesNameDataSource is SeriesDataField)
					{
						text = ((SeriesDataField)seriesNameDataSource).Formula;
					}
					// The match is on formula text ignoring case, so "Sheet1!A1" and "sheet1!a1"
					// count as the same binding; a series name without a field binding never
					// matches.
					return text != null && text.Equals(((SeriesDataField)(object)chart.Model.LabelAreas[0].TextDataSource).Formula, StringComparison.OrdinalIgnoreCase);
				}
			}
			return false;
		}

		/// <summary>
		/// get whether chart model is appropriate for add automatic label area.
		/// </summary>
		/// <param name="chart"></param>
		public bool DoNotHaveCategoryNames(SpreadChart chart)
		{
			// Returns false as soon as any series with data has a type that carries category
			// names; with no such series, including none at all, it returns true.
			foreach (Series item in chart.SeriesContainsData)
			{
				if (HasCategoryNames(((object)item).GetType())) return false;
			}
			return true;
		}

		/// <summary>
		/// create series data field, if the data field is not support for create series data setting, it will return null.
		/// </summary>
		/// <param name="series"></param>
		public SeriesDataSource CreateSeriesDataSource(Series series, SpreadChart chart)
		{
			// Returns null for a null series, for any binding that is not a SeriesDataField, and
			// when no value field results; it throws NotSupportedException for series types not
			// listed below.
			if (series == null)
			{
				return null;
			}
			SeriesDataField seriesDataField = null;
			SeriesDataField[] array = null;
			// The name source may be null, since it is the first and only entry and allowNullFirst
			// is set.
			if (!ValidateDataSources(true, series.SeriesNameDataSource))
			{
				return null;
			}
			// Branches are tested in this order, and only the first matching type is used. For
			// category types, the category source may be unbound (null) and the value collections
			// follow; the DoubleCollections are validated, but their DataSource values are what
			// get collected.
			if (series is LineSeries)
			{
				LineSeries lineSeries = (LineSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)lineSeries).CategoryNames.DataSource, lineSeries.Values))
				{
					return null;
				}
				// Validation has shown this is null or a SeriesDataField, so the cast cannot fail.
				seriesDataField = (SeriesDataField)(object)((YSeries)lineSeries).CategoryNames.DataSource;
				// An empty unbound Values collection passes validation and leaves a null in the
				// array here; the data setting then comes from the chart at the end.
				array = ToSeriesDataFields(lineSeries.Values.DataSource);
			}
			else if (series is PointSeries)
			{
				PointSeries pointSeries = (PointSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)pointSeries).CategoryNames.DataSource, pointSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)pointSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(pointSeries.Values.DataSource);
			}
			else if (series is BarSeries)
			{
				BarSeries barSeries = (BarSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)barSeries).CategoryNames.DataSource, barSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)barSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(barSeries.Values.DataSource);
			}
			else if (series is HistogramSeries)
			{
				HistogramSeries histogramSeries = (HistogramSeries)(object)series;
				if (!ValidateDataSources(true, histogramSeries.CategoryNames.DataSource, histogramSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)histogramSeries.CategoryNames.DataSource;
				array = ToSeriesDataFields(histogramSeries.Values.DataSource);
			}
			else if (series is HighLowBarSeries)
			{
				HighLowBarSeries highLowBarSeries = (HighLowBarSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)highLowBarSeries).CategoryNames.DataSource, highLowBarSeries.HighValues, highLowBarSeries.LowValues))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)highLowBarSeries).CategoryNames.DataSource;
				// Value fields keep the order High, Low, matching the count GetDataRowCount gives
				// for this type.
				array = ToSeriesDataFields(highLowBarSeries.HighValues.DataSource, highLowBarSeries.LowValues.DataSource);
			}
			else if (series is HighLowCloseSeries)
			{
				HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)highLowCloseSeries).CategoryNames.DataSource, highLowCloseSeries.HighValues, highLowCloseSeries.LowValues, highLowCloseSeries.CloseValues))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)highLowCloseSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(highLowCloseSeries.HighValues.DataSource, highLowCloseSeries.LowValues.DataSource, highLowCloseSeries.CloseValues.DataSource);
			}
			else if (series is OpenHighLowCloseSeries)
			{
				OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)openHighLowCloseSeries).CategoryNames.DataSource, openHighLowCloseSeries.OpenValues, openHighLowCloseSeries.HighValues, openHighLowCloseSeries.LowValues, openHighLowCloseSeries.CloseValues))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)openHighLowCloseSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(openHighLowCloseSeries.OpenValues.DataSource, openHighLowCloseSeries.HighValues.DataSource, openHighLowCloseSeries.LowValues.DataSource, openHighLowCloseSeries.CloseValues.DataSource);
			}
			else if (series is CandlestickSeries)
			{
				CandlestickSeries candlestickSeries = (CandlestickSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)candlestickSeries).CategoryNames.DataSource, candlestickSeries.OpenValues, candlestickSeries.HighValues, candlestickSeries.LowValues, candlestickSeries.CloseValues))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)candlestickSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(candlestickSeries.OpenValues.DataSource, candlestickSeries.HighValues.DataSource, candlestickSeries.LowValues.DataSource, candlestickSeries.CloseValues.DataSource);
			}
			else if (series is AreaSeries)
			{
				AreaSeries areaSeries = (AreaSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)areaSeries).CategoryNames.DataSource, areaSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)areaSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(areaSeries.Values.DataSource);
			}
			else if (series is HighLowAreaSeries)
			{
				HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)highLowAreaSeries).CategoryNames.DataSource, highLowAreaSeries.HighValues, highLowAreaSeries.LowValues))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)highLowAreaSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(highLowAreaSeries.HighValues.DataSource, highLowAreaSeries.LowValues.DataSource);
			}
			else if (series is XYLineSeries)
			{
				XYLineSeries xYLineSeries = (XYLineSeries)(object)series;
				// XY sources have no category names, so the X values are collected as the first
				// value field and become the category field at the end.
				if (!ValidateDataSources(false, xYLineSeries.XValues, xYLineSeries.YValues))
				{
					return null;
				}
				array = ToSeriesDataFields(xYLineSeries.XValues.DataSource, xYLineSeries.YValues.DataSource);
			}
			else if (series is XYPointSeries)
			{
				XYPointSeries xYPointSeries = (XYPointSeries)(object)series;
				if (!ValidateDataSources(false, xYPointSeries.XValues, xYPointSeries.YValues))
				{
					return null;
				}
				array = ToSeriesDataFields(xYPointSeries.XValues.DataSource, xYPointSeries.YValues.DataSource);
			}
			else if (series is XYBubbleSeries)
			{
				XYBubbleSeries xYBubbleSeries = (XYBubbleSeries)(object)series;
				if (!ValidateDataSources(false, xYBubbleSeries.XValues, xYBubbleSeries.YValues, xYBubbleSeries.SizeValues))
				{
					return null;
				}
				// X, Y and Size are gathered in that order; at the end X moves to the category
				// slot, leaving Y and Size as values.
				array = ToSeriesDataFields(xYBubbleSeries.XValues.DataSource, xYBubbleSeries.YValues.DataSource, xYBubbleSeries.SizeValues.DataSource);
			}
			else if (series is XYZLineSeries)
			{
				XYZLineSeries xYZLineSeries = (XYZLineSeries)(object)series;
				if (!ValidateDataSources(false, xYZLineSeries.XValues, xYZLineSeries.YValues, xYZLineSeries.ZValues))
				{
					return null;
				}
				array = ToSeriesDataFields(xYZLineSeries.XValues.DataSource, xYZLineSeries.YValues.DataSource, xYZLineSeries.ZValues.DataSource);
			}
			else if (series is XYZPointSeries)
			{
				XYZPointSeries xYZPointSeries = (XYZPointSeries)(object)series;
				if (!ValidateDataSources(false, xYZPointSeries.XValues, xYZPointSeries.YValues, xYZPointSeries.ZValues))
				{
					return null;
				}
				array = ToSeriesDataFields(xYZPointSeries.XValues.DataSource, xYZPointSeries.YValues.DataSource, xYZPointSeries.ZValues.DataSource);
			}
			else if (series is XYZSurfaceSeries)
			{
				XYZSurfaceSeries xYZSurfaceSeries = (XYZSurfaceSeries)(object)series;
				List<object> list = new List<object>();
				// Each DoubleCollection in Values becomes one value field: a bound one is
				// validated, an unbound one with data rejects the whole series, and an unbound
				// empty one adds a null entry that keeps its place in the list.
				foreach (DoubleCollection value in xYZSurfaceSeries.Values)
				{
					if (value.DataSource != null)
					{
						if (!ValidateDataSources(false, value))
						{
							return null;
						}
					}
					else if (value.Count > 0)
					{
						return null;
					}
					list.Add(value.DataSource);
				}
				// An empty Values collection gives an empty array here, which the length check
				// below turns into null.
				array = ToSeriesDataFields(list.ToArray());
			}
			else if (series is PieSeries)
			{
				PieSeries pieSeries = (PieSeries)(object)series;
				if (!ValidateDataSources(true, pieSeries.CategoryNames.DataSource, pieSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)pieSeries.CategoryNames.DataSource;
				array = ToSeriesDataFields(pieSeries.Values.DataSource);
			}
			else if (series is SunburstSeries)
			{
				SunburstSeries sunburstSeries = (SunburstSeries)(object)series;
				if (!ValidateDataSources(true, sunburstSeries.CategoryNames.DataSource, sunburstSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)sunburstSeries.CategoryNames.DataSource;
				array = ToSeriesDataFields(sunburstSeries.Values.DataSource);
			}
			else if (series is TreemapSeries)
			{
				TreemapSeries treemapSeries = (TreemapSeries)(object)series;
				if (!ValidateDataSources(true, treemapSeries.CategoryNames.DataSource, treemapSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)treemapSeries.CategoryNames.DataSource;
				array = ToSeriesDataFields(treemapSeries.Values.DataSource);
			}
			else if (series is PolarLineSeries)
			{
				PolarLineSeries polarLineSeries = (PolarLineSeries)(object)series;
				if (!ValidateDataSources(false, polarLineSeries.XValues, polarLineSeries.YValues))
				{
					return null;
				}
				array = ToSeriesDataFields(polarLineSeries.XValues.DataSource, polarLineSeries.YValues.DataSource);
			}
			else if (series is PolarPointSeries)
			{
				PolarPointSeries polarPointSeries = (PolarPointSeries)(object)series;
				if (!ValidateDataSources(false, polarPointSeries.XValues, polarPointSeries.YValues))
				{
					return null;
				}
				array = ToSeriesDataFields(polarPointSeries.XValues.DataSource, polarPointSeries.YValues.DataSource);
			}
			else if (series is PolarAreaSeries)
			{
				PolarAreaSeries polarAreaSeries = (PolarAreaSeries)(object)series;
				if (!ValidateDataSources(false, polarAreaSeries.XValues, polarAreaSeries.YValues))
				{
					return null;
				}
				array = ToSeriesDataFields(polarAreaSeries.XValues.DataSource, polarAreaSeries.YValues.DataSource);
			}
			else if (series is RadarLineSeries)
			{
				RadarLineSeries radarLineSeries = (RadarLineSeries)(object)series;
				if (!ValidateDataSources(true, ((RadarSeries)radarLineSeries).CategoryNames.DataSource, radarLineSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((RadarSeries)radarLineSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(radarLineSeries.Values.DataSource);
			}
			else if (series is RadarPointSeries)
			{
				RadarPointSeries radarPointSeries = (RadarPointSeries)(object)series;
				if (!ValidateDataSources(true, ((RadarSeries)radarPointSeries).CategoryNames.DataSource, radarPointSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((RadarSeries)radarPointSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(radarPointSeries.Values.DataSource);
			}
			else if (series is RadarAreaSeries)
			{
				RadarAreaSeries radarAreaSeries = (RadarAreaSeries)(object)series;
				if (!ValidateDataSources(true, ((RadarSeries)radarAreaSeries).CategoryNames.DataSource, radarAreaSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((RadarSeries)radarAreaSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(radarAreaSeries.Values.DataSource);
			}
			else if (series is WaterfallSeries)
			{
				WaterfallSeries waterfallSeries = (WaterfallSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)waterfallSeries).CategoryNames.DataSource, waterfallSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)waterfallSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(waterfallSeries.Values.DataSource);
			}
			else if (series is BoxWhiskerSeries)
			{
				BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)(object)series;
				if (!ValidateDataSources(true, ((YSeries)boxWhiskerSeries).CategoryNames.DataSource, boxWhiskerSeries.Values))
				{
					return null;
				}
				seriesDataField = (SeriesDataField)(object)((YSeries)boxWhiskerSeries).CategoryNames.DataSource;
				array = ToSeriesDataFields(boxWhiskerSeries.Values.DataSource);
			}
			else
			{
				// Unmatched series types raise an exception rather than returning null, so callers
				// must handle both outcomes.
				throw new NotSupportedException();
			}
			// Also covers a surface series whose Values collection is empty.
			if (array == null || array.Length == 0)
			{
				return null;
			}
			Type type = ((object)series).GetType();
			// Series without category names, other than surfaces, hand their first field over as
			// the category field. An XYLineSeries gathered as [X, Y] ends with category X and
			// values [Y].
			if (!typeof(XYZSurfaceSeries).IsAssignableFrom(type) && !HasCategoryNames(type))
			{
				seriesDataField = array[0];
				List<SeriesDataField> list2 = new List<SeriesDataField>();
				list2.AddRange(array);
				list2.RemoveAt(0);
				array = list2.ToArray();
			}
			// The data setting comes from the first value field; if that entry is null (an unbound
			// empty collection), the chart's DataSetting is used, or null when no chart is given.
			// The name binding was validated at the start, so its cast cannot fail.
			return new SeriesDataSource((array[0] == null) ? ((chart != null) ? chart.DataSetting : null) : array[0].DataSetting, (SeriesDataField)(object)series.SeriesNameDataSource, seriesDataField, array);
		}
	}
}
