/*
 * Turns parsed DrawingML chart-group elements (line, pie, area, scatter, stock, surface and
 * doughnut groups) into lists of SeriesCache objects for the chart model. Each group-level entry
 * point reads the settings shared by the group, such as vary colors, grouping, drop or high-low
 * lines, axis IDs and first slice angle, and hands them to a per-series builder. Most builders
 * create one cache per series, while the stock and surface builders fold all series into a single
 * cache keyed by series position. Each per-series builder sets name, category and value data
 * first, then a series pattern, then markers, data labels and data-point overrides, so the later
 * steps change the pattern the earlier step produced. Where axis IDs are read, the list must hold
 * at least two entries, taken as X then Y, and startIndex is added to each loop index to form
 * SeriesIndex.
 */
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class ChartAxisBuilder
{
	/// <summary>
	/// Converts the grouping type
	/// </summary>
	private static global::FarPoint.Excel.SeriesType GetLineSeriesType(CT_Grouping grouping, out bool isPercent)
	{
		// Reset first so every return path assigns the out flag; only the percentStacked case sets
		// it to true.
		isPercent = false;
		if (grouping != null)
		{
			// Both percentStacked and stacked map to StackedLine, and only isPercent tells them
			// apart.
			switch (grouping.val)
			{
			case ST_Grouping.percentStacked:
				isPercent = true;
				return global::FarPoint.Excel.SeriesType.StackedLine;
			case ST_Grouping.standard:
				return global::FarPoint.Excel.SeriesType.Line;
			case ST_Grouping.stacked:
				return global::FarPoint.Excel.SeriesType.StackedLine;
			}
		}
		// A null grouping, or a value not listed in the switch, falls back to a plain Line series.
		return global::FarPoint.Excel.SeriesType.Line;
	}

	/// <summary>
	/// Builds the border for a chart-lines element and reports whether the element exists; stock
	/// charts also use it for high-low lines. A missing element gives a border with style None and
	/// hasLines false. A present element sets hasLines true and takes its border from the first of
	/// solid, gradient or no fill found on spPr.ln. If the element exists but none of those three
	/// is set, the method returns null while hasLines stays true.
	/// </summary>
	private static global::FarPoint.Excel.BorderLine CreateDropLineBorder(CT_ChartLines chartLines, CT_OfficeStyleSheet styleSheet, out bool hasLines)
	{
		hasLines = false;
		global::FarPoint.Excel.BorderLine borderLine = null;
		if (chartLines != null)
		{
			hasLines = true;
			if (chartLines.spPr != null && chartLines.spPr.ln != null && chartLines.spPr.ln.solidFill != null)
			{
				borderLine = new global::FarPoint.Excel.BorderLine();
				// DrawingML line widths are in EMUs, 12700 per point, so for example w = 9525
				// gives 0.75 points.
				borderLine.Width = chartLines.spPr.ln.w / 12700f;
				borderLine.Style = global::FarPoint.Excel.LineStyle.Solid;
				borderLine.LineColor = ChartAxisBuilder.GetSolidFillColor(chartLines.spPr.ln.solidFill, styleSheet);
			}
			else if (chartLines.spPr != null && chartLines.spPr.ln != null && chartLines.spPr.ln.gradFill != null)
			{
				borderLine = new global::FarPoint.Excel.BorderLine();
				borderLine.Width = chartLines.spPr.ln.w / 12700f;
				borderLine.Style = global::FarPoint.Excel.LineStyle.Solid;
				Color startColor;
				Color endColor;
				// A gradient collapses to its start stop colour; the end colour is read but not
				// used.
				ChartAxisBuilder.GetGradientStopColors(chartLines.spPr.ln.gradFill.gsLst, styleSheet, out startColor, out endColor);
				borderLine.LineColor = startColor;
			}
			else if (chartLines.spPr != null && chartLines.spPr.ln != null && chartLines.spPr.ln.noFill != null)
			{
				borderLine = new global::FarPoint.Excel.BorderLine();
				// No-fill lines get style None and keep the default width, since nothing reads w
				// here.
				borderLine.Style = global::FarPoint.Excel.LineStyle.None;
			}
		}
		else
		{
			// An absent element still yields a border object, with style None, rather than null.
			borderLine = new global::FarPoint.Excel.BorderLine();
			borderLine.Style = global::FarPoint.Excel.LineStyle.None;
		}
		return borderLine;
	}

	/// <summary>
	/// Converts the data for the Line charts
	/// </summary>
	private static void CreateLineSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_LineSer[] lineSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, bool varyColors, bool isPercent, bool hasDropLines, global::FarPoint.Excel.BorderLine dropLineBorder, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		// Stays null when lineSeries is null; an empty array gives an empty list instead.
		seriesCaches = null;
		if (lineSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			for (int i = 0; i < lineSeries.Length; i++)
			{
				CT_LineSer lineSer = lineSeries[i];
				global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
				// Group-wide values are copied onto every cache, and the same dropLineBorder
				// instance is assigned to all of them.
				seriesCache.SeriesType = seriesType;
				seriesCache.SeriesIndex = startIndex + i;
				seriesCache.VaryColors = varyColors;
				seriesCache.Percent = isPercent;
				seriesCache.DropLine = hasDropLines;
				seriesCache.DropLineBorder = dropLineBorder;
				// Needs at least two axis IDs; the first becomes the X axis and the second the Y
				// axis.
				seriesCache.XAxisID = axisIds[0];
				seriesCache.YAxisID = axisIds[1];
				if (lineSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(lineSer.tx, seriesCache);
				}
				if (lineSer.cat != null)
				{
					ChartAxisBuilder.SetCategoryData(lineSer.cat, seriesCache);
				}
				if (lineSer.val != null)
				{
					ChartAxisBuilder.SetValueData(lineSer.val, seriesCache);
				}
				// For 2D line series only the outline spPr.ln is read, through CreateLinePattern
				// with a 2.25-point default width and no forced outline; any fill in spPr is not
				// used.
				if (lineSer.spPr != null && lineSer.spPr.ln != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.CreateLinePattern(lineSer.spPr.ln, styleSheet, out seriesPattern, 2.25f, false);
					seriesCache.SeriesPattern = seriesPattern;
				}
				if (lineSer.errBars != null)
				{
					// The single error-bar element is styled against the style sheet, then wrapped
					// in a one-element array because ErrorBars holds an array.
					lineSer.errBars.ApplyStyleSheet(styleSheet);
					seriesCache.ErrorBars = new CT_ErrBars[]
					{
						lineSer.errBars
					};
				}
				// Runs after the pattern step so the line flag and smoothing land on the pattern
				// that step produced; a missing smooth element means straight segments.
				seriesCache.SeriesPattern.IsLinePattern = true;
				seriesCache.SeriesPattern.SmoothLine = ((lineSer.smooth != null) ? lineSer.smooth.val : false);
				if (lineSer.marker != null)
				{
					// Marker styling is applied on top of the finished line pattern.
					ChartAxisBuilder.ApplyMarker(lineSer.marker, styleSheet, seriesCache.SeriesPattern);
				}
				// Labels are applied only when the element and both of its Items and
				// ItemsElementName arrays are present; the two arrays are passed together.
				if (lineSer.dLbls != null && lineSer.dLbls.Items != null && lineSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, lineSer.dLbls.Items, lineSer.dLbls.ItemsElementName, seriesCache);
				}
				// Per-point overrides come last, after every series-wide setting, and are skipped
				// for an empty array.
				if (lineSer.dPt != null && lineSer.dPt.Length != 0)
				{
					ChartAxisBuilder.ApplyDataPointPatterns(lineSer.dPt, styleSheet, seriesCache);
				}
				seriesCaches.Add(seriesCache);
			}
		}
	}

	/// <summary>
	/// Converts the data for the Line3D charts
	/// </summary>
	private static void CreateLineSeriesCachesWithGapDepth(global::FarPoint.Excel.JalneFenChart chart, CT_LineSer[] lineSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, bool varyColors, bool isPercent, bool hasDropLines, global::FarPoint.Excel.BorderLine dropLineBorder, float gapDepth, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		// Matches the 2D line builder except that it stores GapDepth, builds the pattern from the
		// whole spPr through GetShapePattern, reads no error bars and sets the marker to None when
		// no marker element exists.
		seriesCaches = null;
		if (lineSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			for (int i = 0; i < lineSeries.Length; i++)
			{
				CT_LineSer lineSer = lineSeries[i];
				global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
				seriesCache.SeriesType = seriesType;
				seriesCache.SeriesIndex = startIndex + i;
				seriesCache.VaryColors = varyColors;
				seriesCache.Percent = isPercent;
				seriesCache.DropLine = hasDropLines;
				seriesCache.DropLineBorder = dropLineBorder;
				seriesCache.GapDepth = gapDepth;
				seriesCache.XAxisID = axisIds[0];
				seriesCache.YAxisID = axisIds[1];
				if (lineSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(lineSer.tx, seriesCache);
				}
				if (lineSer.cat != null)
				{
					ChartAxisBuilder.SetCategoryData(lineSer.cat, seriesCache);
				}
				if (lineSer.val != null)
				{
					ChartAxisBuilder.SetValueData(lineSer.val, seriesCache);
				}
				// The whole shape properties are read here, so a fill as well as the outline can
				// reach the pattern.
				if (lineSer.spPr != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.GetShapePattern(lineSer.spPr, styleSheet, out seriesPattern);
					seriesCache.SeriesPattern = seriesPattern;
				}
				seriesCache.SeriesPattern.IsLinePattern = true;
				seriesCache.SeriesPattern.SmoothLine = ((lineSer.smooth != null) ? lineSer.smooth.val : false);
				if (lineSer.marker != null)
				{
					ChartAxisBuilder.ApplyMarker(lineSer.marker, styleSheet, seriesCache.SeriesPattern);
				}
				else
				{
					// Without a marker element the marker is set to None explicitly, where the 2D
					// builder leaves the pattern's marker untouched.
					seriesCache.SeriesPattern.LineMarker = global::FarPoint.Excel.MarkerType.None;
				}
				if (lineSer.dLbls != null && lineSer.dLbls.Items != null && lineSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, lineSer.dLbls.Items, lineSer.dLbls.ItemsElementName, seriesCache);
				}
				if (lineSer.dPt != null && lineSer.dPt.Length != 0)
				{
					ChartAxisBuilder.ApplyDataPointPatterns(lineSer.dPt, styleSheet, seriesCache);
				}
				seriesCaches.Add(seriesCache);
			}
		}
	}

	/// <summary>
	/// Convert the line property
	/// </summary>
	internal static void CreateLinePattern(CT_LineProperties lineProperties, CT_OfficeStyleSheet styleSheet, out global::FarPoint.Excel.Pattern pattern, float defaultWidth = 2.25f, bool forceOutline = false)
	{
		// True only when the static supportedProduct is set and names this one product value; it
		// selects the outline branch below.
		bool isSpreadWin = ChartAxisBuilder.supportedProduct != null && ChartAxisBuilder.supportedProduct.Product == global::FarPoint.Excel.SupportedProduct.SpreadWin;
		// A null lineProperties returns a null pattern.
		pattern = null;
		if (lineProperties != null)
		{
			// A pattern is returned for any non-null line; if no fill branch below matches, Border
			// stays null and only ShowBorder is set.
			pattern = new global::FarPoint.Excel.Pattern();
			// ShowBorder records whether a width attribute was present, not whether the line is
			// visible, and is set before any branch returns.
			pattern.ShowBorder = lineProperties.wSpecified;
			// No fill takes priority over any solid or gradient fill and returns a None border
			// with no width.
			if (lineProperties.noFill != null)
			{
				pattern.Border = new global::FarPoint.Excel.BorderLine();
				pattern.Border.Style = global::FarPoint.Excel.LineStyle.None;
				return;
			}
			// In this product mode a solid fill, a gradient fill, or forceOutline with no fill
			// gets a full border with width and extra line properties; outside it only solid or
			// gradient fills get a border, and ApplyLineProperties is not called.
			if (isSpreadWin && ((lineProperties.solidFill != null || lineProperties.gradFill != null) || forceOutline))
			{
				pattern.Border = new global::FarPoint.Excel.BorderLine();
				// The colour stays Empty only in the forceOutline case with no fill, which still
				// gets a Solid style.
				pattern.Border.LineColor = Color.Empty;
				if (lineProperties.solidFill != null)
				{
					pattern.Border.LineColor = ChartAxisBuilder.GetSolidFillColor(lineProperties.solidFill, styleSheet);
					pattern.Border.Style = global::FarPoint.Excel.LineStyle.Solid;
				}
				else if (lineProperties.gradFill != null)
				{
					Color startColor;
					Color endColor;
					ChartAxisBuilder.GetGradientStopColors(lineProperties.gradFill.gsLst, styleSheet, out startColor, out endColor);
					pattern.Border.LineColor = startColor;
					pattern.Border.Style = global::FarPoint.Excel.LineStyle.Solid;
				}
				else
				{
					pattern.Border.Style = global::FarPoint.Excel.LineStyle.Solid;
				}
				if (lineProperties.wSpecified)
				{
					// Width converts from EMUs to points, for example 19050 / 12700 = 1.5 points.
					pattern.Border.Width = lineProperties.w / 12700f;
				}
				else
				{
					// Without a width attribute the caller's default is used, 2.25 points for
					// every caller here.
					pattern.Border.Width = defaultWidth;
				}
				// The remaining line properties are applied only in this branch, after colour,
				// style and width are set.
				ChartAxisBuilder.ApplyLineProperties(pattern.Border, lineProperties);
				return;
			}
			else if (lineProperties.solidFill != null)
			{
				// Outside the product branch, a solid fill gives a solid border in the fill
				// colour.
				pattern.Border = new global::FarPoint.Excel.BorderLine();
				pattern.Border.LineColor = ChartAxisBuilder.GetSolidFillColor(lineProperties.solidFill, styleSheet);
				pattern.Border.Style = global::FarPoint.Excel.LineStyle.Solid;
				if (lineProperties.wSpecified)
				{
					pattern.Border.Width = lineProperties.w / 12700f;
					return;
				}
				pattern.Border.Width = defaultWidth;
				return;
			}
			else if (lineProperties.gradFill != null)
			{
				// A gradient fill again reduces to its start stop colour, the same as in the
				// product branch.
				pattern.Border = new global::FarPoint.Excel.BorderLine();
				Color startColor2;
				Color endColor2;
				ChartAxisBuilder.GetGradientStopColors(lineProperties.gradFill.gsLst, styleSheet, out startColor2, out endColor2);
				pattern.Border.LineColor = startColor2;
				pattern.Border.Style = global::FarPoint.Excel.LineStyle.Solid;
				if (lineProperties.wSpecified)
				{
					pattern.Border.Width = lineProperties.w / 12700f;
					return;
				}
				// Only reached when no width attribute is present, so the default width applies.
				pattern.Border.Width = defaultWidth;
			}
		}
	}

	/// <summary>
	/// Converts the data for the Pie charts
	/// </summary>
	private static void CreatePieSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_PieChart pieChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (pieChart != null)
		{
			// Vary colors is false when the element is absent.
			bool varyColors = (pieChart.varyColors != null) ? pieChart.varyColors.val : false;
			int angle;
			// An absent first-slice angle means 0; the value is passed unchanged to every series
			// as its StartAngle.
			if (pieChart.firstSliceAng == null)
			{
				angle = 0;
			}
			else
			{
				angle = pieChart.firstSliceAng.val;
			}
			int firstSliceAngle = angle;
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.Pie;
			ChartAxisBuilder.CreatePieSeries(chart, pieChart.ser, styleSheet, startIndex, seriesType, varyColors, firstSliceAngle, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the data for the Pie3D charts
	/// </summary>
	private static void CreatePie3DSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_Pie3DChart pie3DChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (pie3DChart != null)
		{
			bool varyColors = (pie3DChart.varyColors != null) ? pie3DChart.varyColors.val : false;
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.Pie;
			// 3D pies always pass a start angle of 0; no first-slice element is read for them.
			ChartAxisBuilder.CreatePieSeries(chart, pie3DChart.ser, styleSheet, startIndex, seriesType, varyColors, 0, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the data for the OfPie charts
	/// </summary>
	private static void CreateOfPieSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_OfPieChart ofPieChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (ofPieChart != null)
		{
			bool varyColors = (ofPieChart.varyColors != null) ? ofPieChart.varyColors.val : false;
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.PieOfPie;
			// PieOfPie is the default; only an explicit bar ofPieType switches it to BarOfPie.
			if (ofPieChart.ofPieType != null && ofPieChart.ofPieType.val == ST_OfPieType.bar)
			{
				seriesType = global::FarPoint.Excel.SeriesType.BarOfPie;
			}
			ChartAxisBuilder.CreatePieSeries(chart, ofPieChart.ser, styleSheet, startIndex, seriesType, varyColors, 0, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the data for Pie charts
	/// </summary>
	private static void CreatePieSeries(global::FarPoint.Excel.JalneFenChart chart, CT_PieSer[] pieSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, bool varyColors, int firstSliceAngle, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		// Shared by pie, 3D pie, of-pie and doughnut groups; unlike the line and area builders it
		// sets no axis IDs, percent flag or drop lines.
		seriesCaches = null;
		if (pieSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			for (int i = 0; i < pieSeries.Length; i++)
			{
				CT_PieSer pieSer = pieSeries[i];
				global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
				seriesCache.SeriesIndex = i + startIndex;
				seriesCache.SeriesType = seriesType;
				seriesCache.VaryColors = varyColors;
				if (pieSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(pieSer.tx, seriesCache);
				}
				if (pieSer.cat != null)
				{
					ChartAxisBuilder.SetCategoryData(pieSer.cat, seriesCache);
				}
				if (pieSer.val != null)
				{
					ChartAxisBuilder.SetValueData(pieSer.val, seriesCache);
				}
				if (pieSer.spPr != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.GetShapePattern(pieSer.spPr, styleSheet, out seriesPattern);
					seriesCache.SeriesPattern = seriesPattern;
				}
				// Reads SeriesPattern right after the optional spPr step, so the angle is set on
				// whatever pattern the cache holds at that point.
				seriesCache.SeriesPattern.StartAngle = firstSliceAngle;
				// Explosion is a percentage turned into a fraction, so 25 becomes 0.25; every Pie
				// series gets it, and a series with no explosion element gets 0.
				if (seriesType == global::FarPoint.Excel.SeriesType.Pie)
				{
					seriesCache.SeriesPattern.PieExplode = ((pieSer.explosion != null) ? (pieSer.explosion.val / 100f) : 0f);
				}
				else if (seriesType == global::FarPoint.Excel.SeriesType.Doughnut && i == pieSeries.Length - 1)
				{
					// For doughnuts only the last series takes an explosion, so with three series
					// only index 2 is read; PieOfPie and BarOfPie series get no series-level
					// explosion here.
					seriesCache.SeriesPattern.PieExplode = ((pieSer.explosion != null) ? (pieSer.explosion.val / 100f) : 0f);
				}
				if (pieSer.dLbls != null && pieSer.dLbls.Items != null && pieSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, pieSer.dLbls.Items, pieSer.dLbls.ItemsElementName, seriesCache);
				}
				if (pieSer.dPt != null && pieSer.dPt.Length != 0)
				{
					ChartAxisBuilder.ApplyDataPointPatterns(pieSer.dPt, styleSheet, seriesCache);
				}
				seriesCaches.Add(seriesCache);
			}
		}
	}

	/// <summary>
	/// Converts the data for the Area charts
	/// </summary>
	private static void CreateAreaSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_AreaChart areaChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (areaChart != null)
		{
			bool varyColors = (areaChart.varyColors != null) ? areaChart.varyColors.val : false;
			bool isPercent;
			global::FarPoint.Excel.SeriesType seriesType = ChartAxisBuilder.GetAreaSeriesType(areaChart.grouping, out isPercent);
			bool hasDropLines;
			// Drop lines and axis IDs are read once at group level and shared by every area
			// series.
			global::FarPoint.Excel.BorderLine dropLineBorder = ChartAxisBuilder.CreateDropLineBorder(areaChart.dropLines, styleSheet, out hasDropLines);
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(areaChart.axId);
			// 2D area groups pass a fixed gap depth of 1.5.
			ChartAxisBuilder.CreateAreaSeries(chart, areaChart.ser, 1.5f, styleSheet, startIndex, seriesType, varyColors, isPercent, hasDropLines, dropLineBorder, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the data for Area3D charts
	/// </summary>
	private static void CreateArea3DSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_Area3DChart area3DChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (area3DChart != null)
		{
			bool varyColors = (area3DChart.varyColors != null) ? area3DChart.varyColors.val : false;
			bool isPercent;
			global::FarPoint.Excel.SeriesType seriesType = ChartAxisBuilder.GetAreaSeriesType(area3DChart.grouping, out isPercent);
			bool hasDropLines;
			global::FarPoint.Excel.BorderLine dropLineBorder = ChartAxisBuilder.CreateDropLineBorder(area3DChart.dropLines, styleSheet, out hasDropLines);
			// The gap depth percentage becomes a fraction, so 150 gives 1.5; an absent element
			// also gives 1.5, matching the 2D default.
			float gapDepth = (area3DChart.gapDepth != null) ? (area3DChart.gapDepth.val / 100f) : 1.5f;
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(area3DChart.axId);
			ChartAxisBuilder.CreateAreaSeries(chart, area3DChart.ser, gapDepth, styleSheet, startIndex, seriesType, varyColors, isPercent, hasDropLines, dropLineBorder, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the grouping type
	/// </summary>
	private static global::FarPoint.Excel.SeriesType GetAreaSeriesType(CT_Grouping grouping, out bool isPercent)
	{
		isPercent = false;
		if (grouping != null)
		{
			// Uses the same grouping mapping as line series: both stacked variants become
			// StackedArea and only percentStacked sets isPercent.
			switch (grouping.val)
			{
			case ST_Grouping.percentStacked:
				isPercent = true;
				return global::FarPoint.Excel.SeriesType.StackedArea;
			case ST_Grouping.standard:
				return global::FarPoint.Excel.SeriesType.Area;
			case ST_Grouping.stacked:
				return global::FarPoint.Excel.SeriesType.StackedArea;
			}
		}
		return global::FarPoint.Excel.SeriesType.Area;
	}

	/// <summary>
	/// Converts the data for the area charts
	/// </summary>
	private static void CreateAreaSeries(global::FarPoint.Excel.JalneFenChart chart, CT_AreaSer[] areaSeries, float gapDepth, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, bool varyColors, bool isPercent, bool hasDropLines, global::FarPoint.Excel.BorderLine dropLineBorder, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (areaSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			for (int i = 0; i < areaSeries.Length; i++)
			{
				CT_AreaSer areaSer = areaSeries[i];
				global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
				seriesCache.SeriesIndex = i + startIndex;
				seriesCache.SeriesType = seriesType;
				seriesCache.VaryColors = varyColors;
				seriesCache.Percent = isPercent;
				seriesCache.DropLine = hasDropLines;
				seriesCache.DropLineBorder = dropLineBorder;
				seriesCache.XAxisID = axisIds[0];
				seriesCache.YAxisID = axisIds[1];
				seriesCache.GapDepth = gapDepth;
				if (areaSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(areaSer.tx, seriesCache);
				}
				if (areaSer.cat != null)
				{
					ChartAxisBuilder.SetCategoryData(areaSer.cat, seriesCache);
				}
				if (areaSer.val != null)
				{
					ChartAxisBuilder.SetValueData(areaSer.val, seriesCache);
				}
				// Area series read the whole shape properties, fill and outline, through
				// GetShapePattern.
				if (areaSer.spPr != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.GetShapePattern(areaSer.spPr, styleSheet, out seriesPattern);
					seriesCache.SeriesPattern = seriesPattern;
				}
				// Every error-bar element is styled, then the same array object is stored on the
				// cache.
				if (areaSer.errBars != null && areaSer.errBars.Length != 0)
				{
					CT_ErrBars[] errBars = areaSer.errBars;
					for (int j = 0; j < errBars.Length; j++)
					{
						errBars[j].ApplyStyleSheet(styleSheet);
					}
					seriesCache.ErrorBars = areaSer.errBars;
				}
				if (areaSer.dLbls != null && areaSer.dLbls.Items != null && areaSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, areaSer.dLbls.Items, areaSer.dLbls.ItemsElementName, seriesCache);
				}
				if (areaSer.dPt != null && areaSer.dPt.Length != 0)
				{
					ChartAxisBuilder.ApplyDataPointPatterns(areaSer.dPt, styleSheet, seriesCache);
				}
				seriesCaches.Add(seriesCache);
			}
		}
	}

	/// <summary>
	/// Converts the data for the xy(scatter) charts
	/// </summary>
	private static void CreateScatterSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_ScatterChart scatterChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (scatterChart != null)
		{
			// Vary colors defaults to false, and the series type comes from the group's scatter
			// style.
			bool varyColors = (scatterChart.varyColors != null) ? scatterChart.varyColors.val : false;
			global::FarPoint.Excel.SeriesType seriesType = ChartAxisBuilder.GetScatterSeriesType(scatterChart.scatterStyle);
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(scatterChart.axId);
			ChartAxisBuilder.CreateScatterSeries(chart, scatterChart.ser, styleSheet, startIndex, seriesType, varyColors, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the ScatterStyle
	/// </summary>
	private static global::FarPoint.Excel.SeriesType GetScatterSeriesType(CT_ScatterStyle scatterStyle)
	{
		// Marker-only and none styles become Scatter, line styles ScatterLine and smooth styles
		// ScatterSmoothLine; a null style or an unlisted value gives Scatter.
		if (scatterStyle != null)
		{
			switch (scatterStyle.val)
			{
			case ST_ScatterStyle.none:
			case ST_ScatterStyle.marker:
				return global::FarPoint.Excel.SeriesType.Scatter;
			case ST_ScatterStyle.line:
			case ST_ScatterStyle.lineMarker:
				return global::FarPoint.Excel.SeriesType.ScatterLine;
			case ST_ScatterStyle.smooth:
			case ST_ScatterStyle.smoothMarker:
				return global::FarPoint.Excel.SeriesType.ScatterSmoothLine;
			}
		}
		return global::FarPoint.Excel.SeriesType.Scatter;
	}

	/// <summary>
	/// Converts the data for the Scatter charts
	/// </summary>
	private static void CreateScatterSeries(global::FarPoint.Excel.JalneFenChart chart, CT_ScatterSer[] scatterSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, bool varyColors, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (scatterSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			for (int i = 0; i < scatterSeries.Length; i++)
			{
				CT_ScatterSer scatterSer = scatterSeries[i];
				global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
				seriesCache.SeriesIndex = i + startIndex;
				seriesCache.SeriesType = seriesType;
				seriesCache.VaryColors = varyColors;
				seriesCache.XAxisID = axisIds[0];
				seriesCache.YAxisID = axisIds[1];
				if (scatterSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(scatterSer.tx, seriesCache);
				}
				// X values are stored in the category slot and Y values in the value slot, so
				// scatter data reuses the same fields as category charts.
				if (scatterSer.xVal != null)
				{
					ChartAxisBuilder.SetCategoryData(scatterSer.xVal, seriesCache);
				}
				if (scatterSer.yVal != null)
				{
					ChartAxisBuilder.SetValueData(scatterSer.yVal, seriesCache);
				}
				// The pattern is built only from the outline, and only when one is present.
				if (scatterSer.spPr != null && scatterSer.spPr.ln != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.CreateLinePattern(scatterSer.spPr.ln, styleSheet, out seriesPattern, 2.25f, false);
					seriesCache.SeriesPattern = seriesPattern;
					// A ScatterLine series whose pattern has no fill is downgraded to Scatter when
					// it has neither a border nor a width attribute, or when its border style is
					// None; an ln with noFill, for example, gives a None border and so a
					// marker-only series.
					if (seriesPattern.Fill == null && seriesCache.SeriesType == global::FarPoint.Excel.SeriesType.ScatterLine)
					{
						if (!seriesCache.SeriesPattern.ShowBorder && seriesPattern.Border == null)
						{
							seriesCache.SeriesType = global::FarPoint.Excel.SeriesType.Scatter;
						}
						else if (seriesCache.SeriesPattern.Border != null && seriesCache.SeriesPattern.Border.Style == global::FarPoint.Excel.LineStyle.None)
						{
							seriesCache.SeriesType = global::FarPoint.Excel.SeriesType.Scatter;
						}
					}
				}
				if (scatterSer.errBars != null && scatterSer.errBars.Length != 0)
				{
					CT_ErrBars[] errBars = scatterSer.errBars;
					for (int j = 0; j < errBars.Length; j++)
					{
						errBars[j].ApplyStyleSheet(styleSheet);
					}
					seriesCache.ErrorBars = scatterSer.errBars;
				}
				// Runs whether or not the spPr step assigned a pattern, so it acts on whatever
				// pattern the cache holds.
				seriesCache.SeriesPattern.IsLinePattern = true;
				// Called even when the series has no marker element, unlike the line builders,
				// which check first.
				ChartAxisBuilder.ApplyMarker(scatterSer.marker, styleSheet, seriesCache.SeriesPattern);
				// SmoothLine changes only when a smooth element exists; otherwise the pattern
				// keeps its current value.
				if (scatterSer.smooth != null)
				{
					seriesCache.SeriesPattern.SmoothLine = scatterSer.smooth.val;
				}
				if (scatterSer.dLbls != null && scatterSer.dLbls.Items != null && scatterSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, scatterSer.dLbls.Items, scatterSer.dLbls.ItemsElementName, seriesCache);
				}
				if (scatterSer.dPt != null && scatterSer.dPt.Length != 0)
				{
					ChartAxisBuilder.ApplyDataPointPatterns(scatterSer.dPt, styleSheet, seriesCache);
				}
				seriesCaches.Add(seriesCache);
			}
		}
	}

	/// <summary>
	/// Converts the data for the Stock charts
	/// </summary>
	private static void CreateStockSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_StockChart stockChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (stockChart != null)
		{
			// High-low-close is the default; up/down bars upgrade it below.
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.HLCStock;
			global::FarPoint.Excel.DropBarInfo upBarInfo = null;
			global::FarPoint.Excel.DropBarInfo downBarInfo = null;
			bool hasHighLowLines;
			// High-low lines reuse the drop-line border builder, so an absent element gives a None
			// border and the flag false.
			global::FarPoint.Excel.BorderLine highLowBorder = ChartAxisBuilder.CreateDropLineBorder(stockChart.hiLowLines, styleSheet, out hasHighLowLines);
			// Having up/down bars gives OHLCStock, and VOHLCStock replaces it when either bar is
			// visible.
			if (stockChart.ser != null && stockChart.upDownBars != null)
			{
				seriesType = global::FarPoint.Excel.SeriesType.OHLCStock;
				// The gap width is cast to short, or 0 when absent, and copied onto each bar info
				// that exists.
				short gapWidth = (stockChart.upDownBars.gapWidth != null) ? ((short)stockChart.upDownBars.gapWidth.val) : (short)0;
				upBarInfo = ChartAxisBuilder.CreateDropBarInfo(stockChart.upDownBars.upBars, styleSheet);
				downBarInfo = ChartAxisBuilder.CreateDropBarInfo(stockChart.upDownBars.downBars, styleSheet);
				if (ChartAxisBuilder.HasVisibleUpDownBars(upBarInfo, downBarInfo))
				{
					seriesType = global::FarPoint.Excel.SeriesType.VOHLCStock;
				}
				if (upBarInfo != null)
				{
					upBarInfo.PcGap = gapWidth;
				}
				if (downBarInfo != null)
				{
					downBarInfo.PcGap = gapWidth;
				}
			}
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(stockChart.axId);
			ChartAxisBuilder.CreateStockSeries(chart, stockChart.ser, styleSheet, startIndex, seriesType, upBarInfo, downBarInfo, highLowBorder, hasHighLowLines, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Reports whether at least one up/down bar would draw anything. It is false when both are
	/// null, or when each is either null or has both no fill and no border. For example, an up bar
	/// with a fill and a null down bar gives true.
	/// </summary>
	private static bool HasVisibleUpDownBars(global::FarPoint.Excel.DropBarInfo upBarInfo, global::FarPoint.Excel.DropBarInfo downBarInfo)
	{
		if (upBarInfo == null && downBarInfo == null)
		{
			return false;
		}
		if ((upBarInfo == null || (upBarInfo.IsNoFill && upBarInfo.IsNoBorder)) && (downBarInfo == null || (downBarInfo.IsNoBorder && downBarInfo.IsNoFill)))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Converts the data for the stock charts
	/// </summary>
	private static void CreateStockSeries(global::FarPoint.Excel.JalneFenChart chart, CT_LineSer[] lineSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, global::FarPoint.Excel.DropBarInfo upBarInfo, global::FarPoint.Excel.DropBarInfo downBarInfo, global::FarPoint.Excel.BorderLine highLowBorder, bool hasHighLowLines, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		// Stays null when there are no series; otherwise the list always holds exactly one cache
		// for the whole stock group.
		seriesCaches = null;
		if (lineSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			// This single cache carries the type, axes, high-low line and bar settings for all
			// series.
			global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
			seriesCache.SeriesType = seriesType;
			// The group takes only startIndex itself, since it occupies one cache.
			seriesCache.SeriesIndex = startIndex;
			seriesCache.XAxisID = axisIds[0];
			seriesCache.YAxisID = axisIds[1];
			seriesCache.HighLine = hasHighLowLines;
			seriesCache.HighBorderLine = highLowBorder;
			seriesCache.UpBarInfo = upBarInfo;
			seriesCache.DownBarInfo = downBarInfo;
			seriesCaches.Add(seriesCache);
			for (int i = 0; i < lineSeries.Length; i++)
			{
				CT_LineSer lineSer = lineSeries[i];
				// A scratch cache per series collects name and value data, which are copied into
				// the group cache by position and then discarded.
				global::FarPoint.Excel.SeriesCache valueCache = new global::FarPoint.Excel.SeriesCache();
				valueCache.SeriesIndex = i;
				if (lineSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(lineSer.tx, valueCache);
				}
				// Categories come from the first series that supplies any; once a formula or list
				// is set, later category elements are skipped.
				if (lineSer.cat != null && string.IsNullOrEmpty(seriesCache.CategotyFormula) && (seriesCache.CategoryValueList == null || seriesCache.CategoryValueList.Count == 0))
				{
					ChartAxisBuilder.SetCategoryData(lineSer.cat, seriesCache);
				}
				if (lineSer.val != null)
				{
					ChartAxisBuilder.SetValueData(lineSer.val, valueCache);
				}
				// Each series' name, name formula, value formula and values are added under its
				// loop position, so position 0 through n-1 each appear once per call.
				seriesCache.StockSeriesName.Add(i, valueCache.SeriesName);
				seriesCache.StockSeriesNameFormula.Add(i, valueCache.SeriesNameFormula);
				seriesCache.StockValueFormula.Add(i, valueCache.ValueFormula);
				seriesCache.StockValueList.Add(i, valueCache.ValueList);
				// A series' single error-bar element is styled and stored under the same position.
				if (lineSer.errBars != null)
				{
					lineSer.errBars.ApplyStyleSheet(styleSheet);
					seriesCache.StockErrorBars.Add(i, lineSer.errBars);
				}
				// Only the first series' data labels are applied to the group cache; the patterns,
				// markers and data points of stock series are not read here.
				if (i == 0 && lineSer.dLbls != null && lineSer.dLbls.Items != null && lineSer.dLbls.ItemsElementName != null)
				{
					ChartAxisBuilder.ApplyDataLabelOptions(chart, lineSer.dLbls.Items, lineSer.dLbls.ItemsElementName, seriesCache);
				}
			}
		}
	}

	/// <summary>
	/// Returns null for an absent bar element; a bar without spPr gives an info object with no
	/// format and both no-fill and no-border flags false.
	/// </summary>
	private static global::FarPoint.Excel.DropBarInfo CreateDropBarInfo(CT_UpDownBar upDownBar, CT_OfficeStyleSheet styleSheet)
	{
		global::FarPoint.Excel.DropBarInfo dropBarInfo = null;
		if (upDownBar != null)
		{
			dropBarInfo = new global::FarPoint.Excel.DropBarInfo();
			if (upDownBar.spPr != null)
			{
				global::FarPoint.Excel.Pattern dropBarFormat;
				ChartAxisBuilder.GetShapePattern(upDownBar.spPr, styleSheet, out dropBarFormat);
				dropBarInfo.DropBarFormat = dropBarFormat;
				if (dropBarFormat != null)
				{
					// The flags come from the built pattern: a None border style sets IsNoBorder
					// and a fill with empty colours sets IsNoFill, which HasVisibleUpDownBars then
					// checks.
					if (dropBarFormat.Border != null && dropBarFormat.Border.Style == global::FarPoint.Excel.LineStyle.None)
					{
						dropBarInfo.IsNoBorder = true;
					}
					if (dropBarFormat.Fill != null && dropBarFormat.Fill.EmptyColors)
					{
						dropBarInfo.IsNoFill = true;
					}
				}
			}
		}
		return dropBarInfo;
	}

	/// <summary>
	/// Converts the data for the surface charts
	/// </summary>
	private static void CreateSurfaceSeriesCaches(CT_SurfaceChart surfaceChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (surfaceChart != null)
		{
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(surfaceChart.axId);
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.Surface;
			// The mere presence of a wireframe element selects the wire-frame type; its value is
			// not read.
			if (surfaceChart.wireframe != null)
			{
				seriesType = global::FarPoint.Excel.SeriesType.SurfaceWireFrame;
			}
			ChartAxisBuilder.CreateSurfaceSeries(surfaceChart.ser, styleSheet, startIndex, seriesType, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Converts the data for the surface3d charts
	/// </summary>
	private static void CreateSurface3DSeriesCaches(CT_Surface3DChart surface3DChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (surface3DChart != null)
		{
			List<int> axisIds = ChartAxisBuilder.ReadUnsignedIntList(surface3DChart.axId);
			global::FarPoint.Excel.SeriesType seriesType = global::FarPoint.Excel.SeriesType.Surface;
			if (surface3DChart.wireframe != null)
			{
				seriesType = global::FarPoint.Excel.SeriesType.SurfaceWireFrame;
			}
			ChartAxisBuilder.CreateSurfaceSeries(surface3DChart.ser, styleSheet, startIndex, seriesType, axisIds, out seriesCaches);
		}
	}

	/// <summary>
	/// Folds every surface series into one cache that is created before the loop and added to the
	/// list after it. Type, axes and index are overwritten on each pass, so with three series and
	/// startIndex 0 the cache ends with SeriesIndex 2. Names and values are kept per series in the
	/// position-keyed dictionaries. An empty series array still yields a list holding one cache.
	/// </summary>
	private static void CreateSurfaceSeries(CT_SurfaceSer[] surfaceSeries, CT_OfficeStyleSheet styleSheet, int startIndex, global::FarPoint.Excel.SeriesType seriesType, List<int> axisIds, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (surfaceSeries != null)
		{
			seriesCaches = new List<global::FarPoint.Excel.SeriesCache>();
			global::FarPoint.Excel.SeriesCache seriesCache = new global::FarPoint.Excel.SeriesCache();
			for (int i = 0; i < surfaceSeries.Length; i++)
			{
				CT_SurfaceSer surfaceSer = surfaceSeries[i];
				seriesCache.SeriesIndex = i + startIndex;
				seriesCache.SeriesType = seriesType;
				seriesCache.XAxisID = axisIds[0];
				seriesCache.YAxisID = axisIds[1];
				global::FarPoint.Excel.SeriesCache valueCache = new global::FarPoint.Excel.SeriesCache();
				if (surfaceSer.tx != null)
				{
					ChartAxisBuilder.SetSeriesName(surfaceSer.tx, valueCache);
				}
				// As with stock charts, only the first series that supplies categories sets them.
				if (surfaceSer.cat != null && string.IsNullOrEmpty(seriesCache.CategotyFormula) && (seriesCache.CategoryValueList == null || seriesCache.CategoryValueList.Count == 0))
				{
					ChartAxisBuilder.SetCategoryData(surfaceSer.cat, seriesCache);
				}
				if (surfaceSer.val != null)
				{
					ChartAxisBuilder.SetValueData(surfaceSer.val, valueCache);
				}
				seriesCache.StockSeriesName.Add(i, valueCache.SeriesName);
				seriesCache.StockSeriesNameFormula.Add(i, valueCache.SeriesNameFormula);
				seriesCache.StockValueFormula.Add(i, valueCache.ValueFormula);
				seriesCache.StockValueList.Add(i, valueCache.ValueList);
				if (surfaceSer.spPr != null)
				{
					global::FarPoint.Excel.Pattern seriesPattern;
					ChartAxisBuilder.GetShapePattern(surfaceSer.spPr, styleSheet, out seriesPattern);
					// A later series' shape properties replace an earlier one's, so the last
					// series with spPr decides the shared pattern.
					seriesCache.SeriesPattern = seriesPattern;
				}
			}
			seriesCaches.Add(seriesCache);
		}
	}

	/// <summary>
	/// Converts the data for the Doughnut charts
	/// </summary>
	private static void CreateDoughnutSeriesCaches(global::FarPoint.Excel.JalneFenChart chart, CT_DoughnutChart doughnutChart, CT_OfficeStyleSheet styleSheet, int startIndex, out List<global::FarPoint.Excel.SeriesCache> seriesCaches)
	{
		seriesCaches = null;
		if (doughnutChart != null)
		{
			bool varyColors = (doughnutChart.varyColors != null) ? doughnutChart.varyColors.val : false;
			int angle;
			if (doughnutChart.firstSliceAng == null)
			{
				angle = 0;
			}
			else
			{
				angle = doughnutChart.firstSliceAng.val;
			}
			int firstSliceAngle = angle;
			// Doughnuts reuse the pie builder with the Doughnut type, which limits explosion to
			// the last series.
			ChartAxisBuilder.CreatePieSeries(chart, doughnutChart.ser, styleSheet, startIndex, global::FarPoint.Excel.SeriesType.Doughnut, varyColors, firstSliceAngle, out seriesCaches);
			if (seriesCaches != null && seriesCaches.Count > 0 && doughnutChart.holeSize != null)
			{
				// Hole size is a percentage stored as a fraction on the first cache only, so 50
				// becomes 0.5; the division is done in double and then cast to float.
				seriesCaches[0].SeriesPattern.PieHoleSize = (float)(doughnutChart.holeSize.val / 100.0);
			}
		}
	}
}
