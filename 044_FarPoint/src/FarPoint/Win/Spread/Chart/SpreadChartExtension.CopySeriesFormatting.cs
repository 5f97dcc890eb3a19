/*
 * Copies the formatting of one chart series onto another, even when the two are of different
 * series types. It works in two passes over local variables. The first chain of type tests reads
 * the source into a shared set of slots. The second chain writes those slots into whatever
 * properties the target type has, so one slot, such as the main border or the low-value label
 * flag, carries meaning across types. Histogram series are unwrapped to their inner bar series
 * before either pass. After the per-type pass, common label settings and the first active error
 * bar are carried over, and composite sub-series are optionally handed to CopySeriesSetting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
	public partial class SpreadChartExtension
	{
		/// <summary>
		/// Copies the visual settings from one series into another.
		/// Handles every concrete chart series type (Area, Bar, Candlestick, Clustered,
		/// HighLow..., Line, OpenHighLowClose, Pie, Point, Polar..., Radar..., Stacked...,
		/// XY..., XYZ..., Waterfall, Histogram, Sunburst, Treemap, BoxWhisker) and also
		/// propagates composite series sub-series and error-bar objects.
		/// </summary>
		internal void CopySeriesFormatting(Series source, Series target, bool flag_copy_composite, bool flag_chart_design, bool flag_format3d)
		{
			// --- snapshot settings from 'source' ---
			bool  labelContainsCategoryName = false;
			// Primary border slot. It holds the area, bar, pie, point, line or waterfall border.
			// It also holds the up border of candlesticks, the up line of open-high-low-close
			// series, the line of high-low-close series, the positive border of bubbles and the
			// surface line of surfaces.
			Line  areaBorder            = null;
			// Per-point collection that goes with the primary border; it stays null when the
			// source type has only a single border, as surfaces do.
			LineCollection areaBorders  = null;
			// Primary fill slot, filled from the same properties that feed the primary border
			// (area, bar, pie, point, line, up, positive or surface fill).
			Fill  areaFill              = null;
			FillCollection areaFills    = null;
			// Defaults to true, so a target with AutoOrigin gets true whenever the source type has
			// no origin settings.
			bool  autoOrigin            = true;
			// Drop-line settings come only from area, high-low area, line and point sources;
			// otherwise the target's drop line becomes null and is hidden.
			Line  dropLinesLine         = null;
			bool  dropLinesVisible      = false;
			// Default written to any target with GapDepth when the source has none. For example, a
			// pie source copied onto a bar target sets the bar's GapDepth to 1.5.
			float gapDepth              = 1.5f;
			bool  smoothedLine          = false;
			// Shared label-flag slot. It holds the plain value flag, the high-value flag of
			// candlestick, high-low and open-high-low-close series, and the X-value flag of polar,
			// XY, XYZ and bubble series.
			bool  labelContainsValue    = false;
			// Only pie series read or write the percentage flag.
			bool  labelContainsPercentage = false;
			// Paired with autoOrigin: a pie source copied to a bar target leaves the bar with
			// Origin 0 and AutoOrigin true.
			double origin               = 0.0;

			// Read and written only when flag_chart_design is set, so without it the target keeps
			// its own bar shape.
			BarShape barShape           = default(BarShape);
			// Bevels come from bar, high-low bar and pie sources and go to the same three target
			// kinds.
			Bevel bottomBevel          = null;
			BevelCollection bottomBevels= null;
			// Default gap width, written like gapDepth when the source type has no gap width of
			// its own.
			float gapWidth             = 1.5f;
			Bevel topBevel             = null;
			BevelCollection topBevels  = null;
			// Vary-colors setting, subject to the pie-source rules in the writing chain.
			bool varyColors             = false;

			// Secondary border slot. It holds the down border of candlesticks and the down line of
			// open-high-low-close series, the point border of line-style series, and the negative
			// border of bubbles.
			Line candleDownBorder       = null;
			LineCollection candleDownBorders = null;
			// Secondary fill slot: candlestick down fill, the point fill of line-style series, or
			// the bubble negative fill.
			Fill candleDownFill         = null;
			FillCollection candleDownFills = null;
			// Open-value flag, shared only by candlestick and open-high-low-close series.
			bool labelContainsOpenValue = false;
			// Shared slot for the low-value flag, or the Y-value flag of polar, XY, XYZ and bubble
			// series.
			bool labelContainsLowValue  = false;
			// Shared slot for the close-value flag, the Z-value flag of XYZ series, or the
			// size-value flag of bubbles.
			bool labelContainsCloseValue= false;

			// Overlap is read from and written to clustered bar series only, so any other source
			// gives a clustered target an overlap of 0.
			float clusteredOverlap      = 0f;
			// Marker settings are filled only under flag_chart_design, matching the guarded writes
			// below.
			FarPoint.Win.Chart.Marker pointMarker          = null;
			MarkerCollection pointMarkers = null;
			// Contour closing is shared between polar and radar area and line series.
			bool closeContour           = false;
			// Bubble-only settings; these defaults reach a bubble target when the source is not a
			// bubble series.
			float bubbleSize            = 0.25f;
			// Seeded from the target's own Percent just below, then replaced by the source's
			// Percent when the source is a stacked series.
			bool stackedPercent         = false;
			bool negativeVisible        = false;
			bool sizeRepresentsArea     = true;

			// --- histogram series are copied through their inner bar series ---
			if (target is HistogramSeries hsB && source is HistogramSeries histogramA)
				hsB.BinOption.SetBinType(histogramA.BinOption.BinType);
			// The bin-type copy above has to come first, because after this reassignment target is
			// the inner bar series and no longer tests as a histogram. From here on the BarSeries
			// branches of both chains handle it.
			if (target is HistogramSeries)
				target = ((HistogramSeries)target).Bar;
			// A histogram source is read as its bar. For example, histogram to pie carries the
			// inner bar's borders, fills and bevels into the pie.
			if (source is HistogramSeries)
				source = ((HistogramSeries)source).Bar;
			// Only one stacked type can match, because the tests form an else-if chain.
			if (target is StackedAreaSeries stackedAreaB)
				stackedPercent = stackedAreaB.Percent;
			else if (target is StackedBarSeries stackedBarB)
				stackedPercent = stackedBarB.Percent;
			else if (target is StackedLineSeries stackedLineB)
				stackedPercent = stackedLineB.Percent;
			else if (target is StackedPointSeries stackedPointB)
				stackedPercent = stackedPointB.Percent;

			// Reads the category-name flag from the general series kinds first; the pie, sunburst,
			// treemap and box-whisker branches below overwrite it with their own value.
			if (source is YSeries ysA)
				labelContainsCategoryName = ysA.LabelContainsCategoryName;
			else if (source is RadarSeries radarA)
				labelContainsCategoryName = radarA.LabelContainsCategoryName;

			// Only the first matching branch runs, so a source that passes more than one test is
			// read by the earliest one in this sequence.
			if (source is AreaSeries areaA)
			{
				// Area borders and fills go into the primary slots, which is how an area source
				// can format a bar or pie target.
				areaBorder = areaA.AreaBorder;
				areaBorders = areaA.AreaBorders;
				areaFill = areaA.AreaFill;
				areaFills = areaA.AreaFills;
				autoOrigin = areaA.AutoOrigin;
				dropLinesLine = areaA.DropLinesLine;
				dropLinesVisible = areaA.DropLinesVisible;
				gapDepth = areaA.GapDepth;
				labelContainsValue = areaA.LabelContainsValue;
				origin = areaA.Origin;
				// Smoothing is read only with flag_chart_design, matching the guarded write on
				// area, line, XY line and XYZ line targets.
				if (flag_chart_design)
					smoothedLine = areaA.SmoothedLine;
			}
			else if (source is BarSeries barA)
			{
				autoOrigin = barA.AutoOrigin;
				// Bar border and fill go into the same primary slots that an area source fills.
				areaBorder = barA.BarBorder;
				areaBorders = barA.BarBorders;
				areaFill = barA.BarFill;
				areaFills = barA.BarFills;
				// When flag_chart_design is false, barShape stays default(BarShape), but the
				// writes are guarded by the same flag, so the default never reaches a target.
				if (flag_chart_design)
					barShape = barA.BarShape;
				bottomBevel = barA.BottomBevel;
				bottomBevels = barA.BottomBevels;
				gapDepth = barA.GapDepth;
				gapWidth = barA.GapWidth;
				labelContainsValue = barA.LabelContainsValue;
				origin = barA.Origin;
				topBevel = barA.TopBevel;
				topBevels = barA.TopBevels;
				varyColors = barA.VaryColors;
			}
			else if (source is CandlestickSeries candleA)
			{
				// Down settings go into the secondary slots, so a candlestick source copied to a
				// bubble target gives the bubble's negative border and fill.
				candleDownBorder = candleA.DownBorder;
				candleDownBorders = candleA.DownBorders;
				candleDownFill = candleA.DownFill;
				candleDownFills = candleA.DownFills;
				gapDepth = candleA.GapDepth;
				gapWidth = candleA.GapWidth;
				labelContainsOpenValue = candleA.LabelContainsOpenValue;
				// The high-value flag travels in the shared labelContainsValue slot.
				labelContainsValue = candleA.LabelContainsHighValue;
				labelContainsLowValue = candleA.LabelContainsLowValue;
				labelContainsCloseValue = candleA.LabelContainsCloseValue;
				// Up border and fill fill the primary slots.
				areaBorder = candleA.UpBorder;
				areaBorders = candleA.UpBorders;
				areaFill = candleA.UpFill;
				areaFills = candleA.UpFills;
			}
			else if (source is ClusteredBarSeries clusteredA)
			{
				// Clustered sources supply no borders or fills. A bar target therefore gets a null
				// BarBorder and BarFill, and its collections are cleared and refilled from null
				// snapshots.
				autoOrigin = clusteredA.AutoOrigin;
				gapDepth = clusteredA.GapDepth;
				gapWidth = clusteredA.GapWidth;
				origin = clusteredA.Origin;
				clusteredOverlap = clusteredA.Overlap;
			}
			else if (source is HighLowAreaSeries hlAreaA)
			{
				// High-low area reads like an area series plus a low-value flag; it has no origin
				// settings.
				areaBorder = hlAreaA.AreaBorder;
				areaBorders = hlAreaA.AreaBorders;
				areaFill = hlAreaA.AreaFill;
				areaFills = hlAreaA.AreaFills;
				dropLinesLine = hlAreaA.DropLinesLine;
				dropLinesVisible = hlAreaA.DropLinesVisible;
				gapDepth = hlAreaA.GapDepth;
				// The high value shares the plain value slot, so a high-low area source sets
				// LabelContainsValue on an area target.
				labelContainsValue = hlAreaA.LabelContainsHighValue;
				labelContainsLowValue = hlAreaA.LabelContainsLowValue;
			}
			else if (source is HighLowBarSeries hlBarA)
			{
				// High-low bar reads the same bar properties as BarSeries, without origin, and
				// adds the low-value flag.
				areaBorder = hlBarA.BarBorder;
				areaBorders = hlBarA.BarBorders;
				areaFill = hlBarA.BarFill;
				areaFills = hlBarA.BarFills;
				if (flag_chart_design)
					barShape = hlBarA.BarShape;
				bottomBevel = hlBarA.BottomBevel;
				bottomBevels = hlBarA.BottomBevels;
				gapDepth = hlBarA.GapDepth;
				gapWidth = hlBarA.GapWidth;
				labelContainsValue = hlBarA.LabelContainsHighValue;
				labelContainsLowValue = hlBarA.LabelContainsLowValue;
				topBevel = hlBarA.TopBevel;
				topBevels = hlBarA.TopBevels;
				varyColors = hlBarA.VaryColors;
			}
			else if (source is HighLowCloseSeries hlcA)
			{
				// High-low-close supplies a line but no fill, so fill slots stay null.
				gapWidth = hlcA.GapWidth;
				labelContainsValue = hlcA.LabelContainsHighValue;
				labelContainsLowValue = hlcA.LabelContainsLowValue;
				labelContainsCloseValue = hlcA.LabelContainsCloseValue;
				// Its line goes into the primary border slot.
				areaBorder = hlcA.Line;
				areaBorders = hlcA.Lines;
			}
			else if (source is LineSeries lineA)
			{
				// A line source fills both border pairs: line settings in the primary slots, point
				// settings in the secondary slots.
				dropLinesLine = lineA.DropLinesLine;
				dropLinesVisible = lineA.DropLinesVisible;
				gapDepth = lineA.GapDepth;
				labelContainsValue = lineA.LabelContainsValue;
				areaBorder = lineA.LineBorder;
				areaBorders = lineA.LineBorders;
				areaFill = lineA.LineFill;
				areaFills = lineA.LineFills;
				// Point border and fill go into the secondary slots; the line-style targets below
				// put them back into their point properties.
				candleDownBorder = lineA.PointBorder;
				candleDownBorders = lineA.PointBorders;
				candleDownFill = lineA.PointFill;
				candleDownFills = lineA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = lineA.PointMarker;
					pointMarkers = lineA.PointMarkers;
					smoothedLine = lineA.SmoothedLine;
				}
				varyColors = lineA.VaryColors;
			}
			else if (source is OpenHighLowCloseSeries ohlcA)
			{
				// Down line in the secondary slot, up line in the primary slot, matching the
				// candlestick layout.
				candleDownBorder = ohlcA.DownLine;
				candleDownBorders = ohlcA.DownLines;
				gapWidth = ohlcA.GapWidth;
				labelContainsValue = ohlcA.LabelContainsHighValue;
				labelContainsCloseValue = ohlcA.LabelContainsCloseValue;
				labelContainsLowValue = ohlcA.LabelContainsLowValue;
				labelContainsOpenValue = ohlcA.LabelContainsOpenValue;
				areaBorder = ohlcA.UpLine;
				areaBorders = ohlcA.UpLines;
			}
			else if (source is PieSeries pieA)
			{
				// Pie reads bevels, borders, fills and all three of its label flags.
				bottomBevel = pieA.BottomBevel;
				bottomBevels = pieA.BottomBevels;
				// Overrides the category-name flag read from the general series kinds above.
				labelContainsCategoryName = pieA.LabelContainsCategoryName;
				labelContainsValue = pieA.LabelContainsValue;
				labelContainsPercentage = pieA.LabelContainsPercentage;
				areaBorder = pieA.PieBorder;
				areaBorders = pieA.PieBorders;
				areaFill = pieA.PieFill;
				areaFills = pieA.PieFills;
				topBevel = pieA.TopBevel;
				topBevels = pieA.TopBevels;
				varyColors = pieA.VaryColors;
			}
			else if (source is PointSeries pointA)
			{
				// A point source has no line, so its point border and fill take the primary slots.
				// The line-style targets below detect this case and route them back to their point
				// properties.
				dropLinesLine = pointA.DropLinesLine;
				dropLinesVisible = pointA.DropLinesVisible;
				gapDepth = pointA.GapDepth;
				labelContainsValue = pointA.LabelContainsValue;
				areaBorder = pointA.PointBorder;
				areaBorders = pointA.PointBorders;
				areaFill = pointA.PointFill;
				areaFills = pointA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = pointA.PointMarker;
					pointMarkers = pointA.PointMarkers;
				}
				varyColors = pointA.VaryColors;
			}
			else if (source is PolarAreaSeries ppA)
			{
				// Polar X and Y flags use the value and low-value slots.
				areaBorder = ppA.AreaBorder;
				areaBorders = ppA.AreaBorders;
				areaFill = ppA.AreaFill;
				areaFills = ppA.AreaFills;
				closeContour = ppA.CloseContour;
				gapDepth = ppA.GapDepth;
				labelContainsValue = ppA.LabelContainsXValue;
				labelContainsLowValue = ppA.LabelContainsYValue;
			}
			else if (source is PolarLineSeries plA)
			{
				// Polar line reads like a line series: line settings primary, point settings
				// secondary.
				closeContour = plA.CloseContour;
				gapDepth = plA.GapDepth;
				labelContainsValue = plA.LabelContainsXValue;
				labelContainsLowValue = plA.LabelContainsYValue;
				areaBorder = plA.LineBorder;
				areaBorders = plA.LineBorders;
				areaFill = plA.LineFill;
				areaFills = plA.LineFills;
				candleDownBorder = plA.PointBorder;
				candleDownBorders = plA.PointBorders;
				candleDownFill = plA.PointFill;
				candleDownFills = plA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = plA.PointMarker;
					pointMarkers = plA.PointMarkers;
				}
				varyColors = plA.VaryColors;
			}
			else if (source is PolarPointSeries ppP)
			{
				// Polar point puts its point settings in the primary slots, like PointSeries.
				gapDepth = ppP.GapDepth;
				labelContainsValue = ppP.LabelContainsXValue;
				labelContainsLowValue = ppP.LabelContainsYValue;
				areaBorder = ppP.PointBorder;
				areaBorders = ppP.PointBorders;
				areaFill = ppP.PointFill;
				areaFills = ppP.PointFills;
				if (flag_chart_design)
				{
					pointMarker = ppP.PointMarker;
					pointMarkers = ppP.PointMarkers;
				}
				varyColors = ppP.VaryColors;
			}
			else if (source is RadarAreaSeries raA)
			{
				// Radar area: area borders and fills, contour closing and the value flag.
				areaBorder = raA.AreaBorder;
				areaBorders = raA.AreaBorders;
				areaFill = raA.AreaFill;
				areaFills = raA.AreaFills;
				closeContour = raA.CloseContour;
				gapDepth = raA.GapDepth;
				labelContainsValue = raA.LabelContainsValue;
			}
			else if (source is RadarLineSeries rlA)
			{
				// Radar line follows the line-series layout of primary and secondary slots.
				closeContour = rlA.CloseContour;
				gapDepth = rlA.GapDepth;
				labelContainsValue = rlA.LabelContainsValue;
				areaBorder = rlA.LineBorder;
				areaBorders = rlA.LineBorders;
				areaFill = rlA.LineFill;
				areaFills = rlA.LineFills;
				candleDownBorder = rlA.PointBorder;
				candleDownBorders = rlA.PointBorders;
				candleDownFill = rlA.PointFill;
				candleDownFills = rlA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = rlA.PointMarker;
					pointMarkers = rlA.PointMarkers;
				}
				varyColors = rlA.VaryColors;
			}
			else if (source is RadarPointSeries rpA)
			{
				// Radar point fills the primary slots with point settings.
				gapDepth = rpA.GapDepth;
				labelContainsValue = rpA.LabelContainsValue;
				areaBorder = rpA.PointBorder;
				areaBorders = rpA.PointBorders;
				areaFill = rpA.PointFill;
				areaFills = rpA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = rpA.PointMarker;
					pointMarkers = rpA.PointMarkers;
				}
				varyColors = rpA.VaryColors;
			}
			else if (source is StackedAreaSeries staA)
			{
				// Stacked sources give only gap settings and Percent; borders, fills and label
				// flags stay at their defaults.
				gapDepth = staA.GapDepth;
				stackedPercent = staA.Percent;
			}
			else if (source is StackedBarSeries stbA)
			{
				gapDepth = stbA.GapDepth;
				gapWidth = stbA.GapWidth;
				stackedPercent = stbA.Percent;
			}
			else if (source is StackedLineSeries stlA)
			{
				gapDepth = stlA.GapDepth;
				stackedPercent = stlA.Percent;
			}
			else if (source is StackedPointSeries spA)
			{
				gapDepth = spA.GapDepth;
				stackedPercent = spA.Percent;
			}
			else if (source is XYBubbleSeries xbA)
			{
				// Bubble size, negative visibility and size-as-area are read only from bubble
				// sources.
				bubbleSize = xbA.BubbleSize;
				gapDepth = xbA.GapDepth;
				labelContainsValue = xbA.LabelContainsXValue;
				labelContainsLowValue = xbA.LabelContainsYValue;
				// The size-value flag uses the close slot.
				labelContainsCloseValue = xbA.LabelContainsSizeValue;
				// Negative settings use the secondary slots and positive settings (372) the
				// primary ones.
				candleDownBorder = xbA.NegativeBorder;
				candleDownBorders = xbA.NegativeBorders;
				candleDownFill = xbA.NegativeFill;
				candleDownFills = xbA.NegativeFills;
				areaBorder = xbA.PositiveBorder;
				areaBorders = xbA.PositiveBorders;
				areaFill = xbA.PositiveFill;
				areaFills = xbA.PositiveFills;
				negativeVisible = xbA.NegativeVisible;
				sizeRepresentsArea = xbA.SizeRepresentsArea;
				varyColors = xbA.VaryColors;
			}
			else if (source is XYLineSeries xlA)
			{
				// XY line follows the line layout, with X and Y flags in the value and low slots.
				gapDepth = xlA.GapDepth;
				labelContainsValue = xlA.LabelContainsXValue;
				labelContainsLowValue = xlA.LabelContainsYValue;
				candleDownBorder = xlA.PointBorder;
				candleDownBorders = xlA.PointBorders;
				candleDownFill = xlA.PointFill;
				candleDownFills = xlA.PointFills;
				areaBorder = xlA.LineBorder;
				areaBorders = xlA.LineBorders;
				areaFill = xlA.LineFill;
				areaFills = xlA.LineFills;
				if (flag_chart_design)
				{
					pointMarker = xlA.PointMarker;
					pointMarkers = xlA.PointMarkers;
					smoothedLine = xlA.SmoothedLine;
				}
				varyColors = xlA.VaryColors;
			}
			else if (source is XYPointSeries xpA)
			{
				// XY point puts point settings in the primary slots.
				gapDepth = xpA.GapDepth;
				labelContainsValue = xpA.LabelContainsXValue;
				labelContainsLowValue = xpA.LabelContainsYValue;
				areaBorder = xpA.PointBorder;
				areaBorders = xpA.PointBorders;
				areaFill = xpA.PointFill;
				areaFills = xpA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = xpA.PointMarker;
					pointMarkers = xpA.PointMarkers;
				}
				varyColors = xpA.VaryColors;
			}
			else if (source is XYZLineSeries xzlA)
			{
				// XYZ line has no line fill, so areaFill stays null. Its Z flag uses the close
				// slot.
				labelContainsValue = xzlA.LabelContainsXValue;
				labelContainsLowValue = xzlA.LabelContainsYValue;
				labelContainsCloseValue = xzlA.LabelContainsZValue;
				candleDownBorder = xzlA.PointBorder;
				candleDownBorders = xzlA.PointBorders;
				candleDownFill = xzlA.PointFill;
				candleDownFills = xzlA.PointFills;
				// Line border is primary, point border and fill are secondary.
				areaBorder = xzlA.LineBorder;
				areaBorders = xzlA.LineBorders;
				if (flag_chart_design)
				{
					pointMarker = xzlA.PointMarker;
					pointMarkers = xzlA.PointMarkers;
					smoothedLine = xzlA.SmoothedLine;
				}
				varyColors = xzlA.VaryColors;
			}
			else if (source is XYZPointSeries xzpA)
			{
				// XYZ point puts point settings in the primary slots, with its three axis flags.
				labelContainsValue = xzpA.LabelContainsXValue;
				labelContainsLowValue = xzpA.LabelContainsYValue;
				labelContainsCloseValue = xzpA.LabelContainsZValue;
				areaBorder = xzpA.PointBorder;
				areaBorders = xzpA.PointBorders;
				areaFill = xzpA.PointFill;
				areaFills = xzpA.PointFills;
				if (flag_chart_design)
				{
					pointMarker = xzpA.PointMarker;
					pointMarkers = xzpA.PointMarkers;
				}
				varyColors = xzpA.VaryColors;
			}
			else if (source is XYZSurfaceSeries xzsA)
			{
				// Surfaces supply only a single fill and line; the per-point collection slots stay
				// null.
				areaFill = xzsA.SurfaceFill;
				areaBorder = xzsA.SurfaceLine;
			}
			else if (source is WaterfallSeries wfA)
			{
				// Waterfall supplies border, fill, gap width and the value flag.
				areaBorder = wfA.Border;
				areaBorders = wfA.Borders;
				areaFill = wfA.Fill;
				areaFills = wfA.Fills;
				gapWidth = wfA.GapWidth;
				labelContainsValue = wfA.LabelContainsValue;
			}
			else if (source is HistogramSeries hsA)
			{
				gapWidth = hsA.GapWidth;
				BarSeries innerBar = hsA.Bar;
				autoOrigin = innerBar.AutoOrigin;
				areaBorder = innerBar.BarBorder;
				areaBorders = innerBar.BarBorders;
				areaFill = innerBar.BarFill;
				areaFills = innerBar.BarFills;
				if (flag_chart_design)
					barShape = innerBar.BarShape;
				bottomBevel = innerBar.BottomBevel;
				bottomBevels = innerBar.BottomBevels;
				gapDepth = innerBar.GapDepth;
				// Replaces the histogram-level gap width read above with the inner bar's value.
				gapWidth = innerBar.GapWidth;
				labelContainsValue = innerBar.LabelContainsValue;
				origin = innerBar.Origin;
				topBevel = innerBar.TopBevel;
				topBevels = innerBar.TopBevels;
				varyColors = innerBar.VaryColors;
			}
			else if (source is SunburstSeries snA)
			{
				// Sunburst and treemap also overwrite the category-name flag.
				areaBorder = snA.Border;
				areaBorders = snA.Borders;
				areaFill = snA.Fill;
				areaFills = snA.Fills;
				labelContainsValue = snA.LabelContainsValue;
				labelContainsCategoryName = snA.LabelContainsCategoryName;
			}
			else if (source is TreemapSeries tmA)
			{
				areaBorder = tmA.Border;
				areaBorders = tmA.Borders;
				areaFill = tmA.Fill;
				areaFills = tmA.Fills;
				labelContainsValue = tmA.LabelContainsValue;
				labelContainsCategoryName = tmA.LabelContainsCategoryName;
			}
			else if (source is BoxWhiskerSeries bwsA)
			{
				// Box-whisker gives a single border and fill, with no per-point collections.
				areaBorder = bwsA.Border;
				areaFill = bwsA.Fill;
				labelContainsValue = bwsA.LabelContainsValue;
				labelContainsCategoryName = ((YSeries)bwsA).LabelContainsCategoryName;
			}

			// --- base (label) settings copied from source ---
			target.LabelBorder = source.LabelBorder;
			// LabelNegativeRed is skipped for waterfall and box-whisker targets; the other label
			// settings in this group are assigned for every target.
			if (!(target is WaterfallSeries) && !(target is BoxWhiskerSeries))
				target.LabelNegativeRed = source.LabelNegativeRed;
			// These label assignments run whatever the type pairing, so even unrelated series
			// types end up with identical label styling.
			target.LabelContainsSeriesName = source.LabelContainsSeriesName;
			target.LabelFill = source.LabelFill;
			target.LabelNumberFormat = source.LabelNumberFormat;
			target.LabelSeparator = source.LabelSeparator;
			target.LabelTextFill = source.LabelTextFill;
			target.LabelTextFont = source.LabelTextFont;
			target.LabelVisible = source.LabelVisible;

			// --- per-type label presence flags ---
			if (target is YSeries ys)
				ys.LabelContainsCategoryName = labelContainsCategoryName;
			else if (target is RadarSeries rs)
				rs.LabelContainsCategoryName = labelContainsCategoryName;

			// Each target branch writes every slot it owns, whether or not the source filled it. A
			// mismatched pair therefore resets target properties to the slot defaults or to null
			// instead of leaving them alone.
			if (target is AreaSeries area)
			{
				// Singular settings are assigned directly from the slot.
				area.AreaBorder = areaBorder;
				// The target keeps its own collection instance; only its contents are replaced, so
				// existing per-point entries are dropped even when the source had none.
				area.AreaBorders.Clear();
				area.AreaBorders.AddRange(ToLineArray(areaBorders));
				area.AreaFill = areaFill;
				area.AreaFills.Clear();
				area.AreaFills.AddRange(ToFillArray(areaFills));
				area.AutoOrigin = autoOrigin;
				area.DropLinesLine = dropLinesLine;
				area.DropLinesVisible = dropLinesVisible;
				area.GapDepth = gapDepth;
				area.LabelContainsValue = labelContainsValue;
				area.Origin = origin;
				if (flag_chart_design)
					area.SmoothedLine = smoothedLine;
			}
			else if (target is BarSeries bar)
			{
				// Bar targets take every bar slot, including bevels and origin.
				bar.AutoOrigin = autoOrigin;
				bar.BarBorder = areaBorder;
				bar.BarBorders.Clear();
				bar.BarBorders.AddRange(ToLineArray(areaBorders));
				bar.BarFill = areaFill;
				bar.BarFills.Clear();
				bar.BarFills.AddRange(ToFillArray(areaFills));
				// Bar shape changes only with flag_chart_design.
				if (flag_chart_design)
					bar.BarShape = barShape;
				bar.BottomBevel = bottomBevel;
				bar.BottomBevels.Clear();
				bar.BottomBevels.AddRange(ToBevelArray(bottomBevels));
				bar.GapDepth = gapDepth;
				bar.GapWidth = gapWidth;
				bar.LabelContainsValue = labelContainsValue;
				bar.Origin = origin;
				bar.TopBevel = topBevel;
				bar.TopBevels.Clear();
				bar.TopBevels.AddRange(ToBevelArray(topBevels));
				// A pie source leaves the bar's own vary-colors setting in place; any other source
				// writes the slot, which defaults to false.
				if (!(source is PieSeries))
					bar.VaryColors = varyColors;
			}
			else if (target is CandlestickSeries candle)
			{
				// A down border that is an EnhancedSolidLine is not assigned; the down border is
				// set to null instead. Any other value, including null, is assigned as is.
				if (candleDownBorder is EnhancedSolidLine esl)
					candle.DownBorder = null;
				else
					candle.DownBorder = candleDownBorder;
				candle.DownBorders.Clear();
				candle.DownBorders.AddRange(ToLineArray(candleDownBorders));
				candle.DownFill = candleDownFill;
				candle.DownFills.Clear();
				candle.DownFills.AddRange(ToFillArray(candleDownFills));
				candle.GapDepth = gapDepth;
				candle.GapWidth = gapWidth;
				candle.LabelContainsOpenValue = labelContainsOpenValue;
				// The shared value slot becomes the high-value flag on candlesticks.
				candle.LabelContainsHighValue = labelContainsValue;
				candle.LabelContainsLowValue = labelContainsLowValue;
				candle.LabelContainsCloseValue = labelContainsCloseValue;
				// The same EnhancedSolidLine rule applies to the up border.
				if (areaBorder is EnhancedSolidLine esl2)
					candle.UpBorder = null;
				else
					candle.UpBorder = areaBorder;
				candle.UpBorders.Clear();
				candle.UpBorders.AddRange(ToLineArray(areaBorders));
				candle.UpFill = areaFill;
				candle.UpFills.Clear();
				candle.UpFills.AddRange(ToFillArray(areaFills));
			}
			else if (target is ClusteredBarSeries cbs)
			{
				// Clustered targets take only origin, gaps and overlap; borders and fills in the
				// slots are ignored.
				cbs.AutoOrigin = autoOrigin;
				cbs.GapDepth = gapDepth;
				cbs.GapWidth = gapWidth;
				cbs.Origin = origin;
				cbs.Overlap = clusteredOverlap;
			}
			else if (target is HighLowAreaSeries hla)
			{
				// High-low area targets take the area slots plus high and low flags.
				hla.AreaBorder = areaBorder;
				hla.AreaBorders.Clear();
				hla.AreaBorders.AddRange(ToLineArray(areaBorders));
				hla.AreaFill = areaFill;
				hla.AreaFills.Clear();
				hla.AreaFills.AddRange(ToFillArray(areaFills));
				hla.DropLinesLine = dropLinesLine;
				hla.DropLinesVisible = dropLinesVisible;
				hla.GapDepth = gapDepth;
				hla.LabelContainsHighValue = labelContainsValue;
				hla.LabelContainsLowValue = labelContainsLowValue;
			}
			else if (target is HighLowBarSeries hlb)
			{
				// High-low bar targets mirror the bar branch, without origin, and with high and
				// low flags.
				hlb.BarBorder = areaBorder;
				hlb.BarBorders.Clear();
				hlb.BarBorders.AddRange(ToLineArray(areaBorders));
				hlb.BarFill = areaFill;
				hlb.BarFills.Clear();
				hlb.BarFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
					hlb.BarShape = barShape;
				hlb.BottomBevel = bottomBevel;
				hlb.BottomBevels.Clear();
				hlb.BottomBevels.AddRange(ToBevelArray(bottomBevels));
				hlb.GapDepth = gapDepth;
				hlb.GapWidth = gapWidth;
				hlb.LabelContainsHighValue = labelContainsValue;
				hlb.LabelContainsLowValue = labelContainsLowValue;
				hlb.TopBevel = topBevel;
				hlb.TopBevels.Clear();
				hlb.TopBevels.AddRange(ToBevelArray(topBevels));
				// Same pie-source exception for vary-colors as on bar targets.
				if (!(source is PieSeries))
					hlb.VaryColors = varyColors;
			}
			else if (target is HighLowCloseSeries hlc)
			{
				// High-low-close targets take gap width, three label flags and the primary border
				// as their line.
				hlc.GapWidth = gapWidth;
				hlc.LabelContainsHighValue = labelContainsValue;
				hlc.LabelContainsLowValue = labelContainsLowValue;
				hlc.LabelContainsCloseValue = labelContainsCloseValue;
				// EnhancedSolidLine values are turned into a null line here too.
				if (areaBorder is EnhancedSolidLine esl3)
					hlc.Line = null;
				else
					hlc.Line = areaBorder;
				hlc.Lines.Clear();
				hlc.Lines.AddRange(ToLineArray(areaBorders));
			}
			else if (target is LineSeries line)
			{
				// Line targets split on whether the source was point-style, because the two kinds
				// place point settings in different slots.
				line.DropLinesLine = dropLinesLine;
				line.DropLinesVisible = dropLinesVisible;
				line.GapDepth = gapDepth;
				line.LabelContainsValue = labelContainsValue;
				// Point-style sources carry point border and fill in the primary slots. For
				// example, PointSeries to LineSeries clears the line border and fill and makes the
				// target's PointBorder the source's PointBorder.
				if (source is PointSeries || source is XYPointSeries ||
				    source is XYZPointSeries || source is RadarPointSeries || source is PolarPointSeries)
				{
					line.LineBorder = null;
					line.LineBorders.Clear();
					// Refills the line collections from a null snapshot, as other branches do when
					// a source had no collection.
					line.LineBorders.AddRange(ToLineArray(null));
					line.LineFill = null;
					line.LineFills.Clear();
					line.LineFills.AddRange(ToFillArray(null));
					line.PointBorder = areaBorder;
					line.PointBorders.Clear();
					line.PointBorders.AddRange(ToLineArray(areaBorders));
					line.PointFill = areaFill;
					line.PointFills.Clear();
					line.PointFills.AddRange(ToFillArray(areaFills));
				}
				else
				{
					// For any other source the primary slots feed the line and the secondary slots
					// feed the points. A LineSeries source round-trips one to one; a bar source
					// gives its bar border to the line and leaves the point border null.
					line.LineBorder = areaBorder;
					line.LineBorders.Clear();
					line.LineBorders.AddRange(ToLineArray(areaBorders));
					line.LineFill = areaFill;
					line.LineFills.Clear();
					line.LineFills.AddRange(ToFillArray(areaFills));
					line.PointBorder = candleDownBorder;
					line.PointBorders.Clear();
					line.PointBorders.AddRange(ToLineArray(candleDownBorders));
					line.PointFill = candleDownFill;
					line.PointFills.Clear();
					line.PointFills.AddRange(ToFillArray(candleDownFills));
				}
				// Markers and smoothing are written only with flag_chart_design, so otherwise the
				// target keeps its own.
				if (flag_chart_design)
				{
					line.PointMarker = pointMarker;
					line.PointMarkers.Clear();
					line.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
					line.SmoothedLine = smoothedLine;
				}
				// A pie source leaves vary-colors alone; any other source writes it.
				if (!(source is PieSeries))
					line.VaryColors = varyColors;
			}
			else if (target is OpenHighLowCloseSeries ohlc)
			{
				// Open-high-low-close targets apply the same EnhancedSolidLine-to-null rule to
				// both down and up lines.
				if (candleDownBorder is EnhancedSolidLine esl4)
					ohlc.DownLine = null;
				else
					ohlc.DownLine = candleDownBorder;
				ohlc.DownLines.Clear();
				ohlc.DownLines.AddRange(ToLineArray(candleDownBorders));
				ohlc.GapWidth = gapWidth;
				ohlc.LabelContainsHighValue = labelContainsValue;
				ohlc.LabelContainsCloseValue = labelContainsCloseValue;
				ohlc.LabelContainsLowValue = labelContainsLowValue;
				ohlc.LabelContainsOpenValue = labelContainsOpenValue;
				// The up line comes from the primary slot.
				if (areaBorder is EnhancedSolidLine esl5)
					ohlc.UpLine = null;
				else
					ohlc.UpLine = areaBorder;
				ohlc.UpLines.Clear();
				ohlc.UpLines.AddRange(ToLineArray(areaBorders));
			}
			else if (target is PieSeries pie)
			{
				// Pie targets take bevels, borders, fills and all three pie label flags.
				pie.BottomBevel = bottomBevel;
				pie.BottomBevels.Clear();
				pie.BottomBevels.AddRange(ToBevelArray(bottomBevels));
				pie.LabelContainsCategoryName = labelContainsCategoryName;
				pie.LabelContainsValue = labelContainsValue;
				pie.LabelContainsPercentage = labelContainsPercentage;
				pie.PieBorder = areaBorder;
				pie.PieBorders.Clear();
				pie.PieBorders.AddRange(ToLineArray(areaBorders));
				pie.PieFill = areaFill;
				pie.PieFills.Clear();
				pie.PieFills.AddRange(ToFillArray(areaFills));
				pie.TopBevel = topBevel;
				pie.TopBevels.Clear();
				pie.TopBevels.AddRange(ToBevelArray(topBevels));
				// The reverse of the other targets: vary-colors is copied only from another pie.
				if (source is PieSeries)
					pie.VaryColors = varyColors;
			}
			else if (target is PointSeries pts)
			{
				// Point targets read the primary slots. From a line source, the line border
				// becomes the point border and the source's point settings in the secondary slots
				// are not used.
				pts.DropLinesLine = dropLinesLine;
				pts.DropLinesVisible = dropLinesVisible;
				pts.GapDepth = gapDepth;
				pts.LabelContainsValue = labelContainsValue;
				pts.PointBorder = areaBorder;
				pts.PointBorders.Clear();
				pts.PointBorders.AddRange(ToLineArray(areaBorders));
				pts.PointFill = areaFill;
				pts.PointFills.Clear();
				pts.PointFills.AddRange(ToFillArray(areaFills));
				// Markers only with flag_chart_design.
				if (flag_chart_design)
				{
					pts.PointMarker = pointMarker;
					pts.PointMarkers.Clear();
					pts.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					pts.VaryColors = varyColors;
			}
			else if (target is PolarAreaSeries paresa)
			{
				// Polar area targets take X and Y flags from the value and low slots.
				paresa.AreaBorder = areaBorder;
				paresa.AreaBorders.Clear();
				paresa.AreaBorders.AddRange(ToLineArray(areaBorders));
				paresa.AreaFill = areaFill;
				paresa.AreaFills.Clear();
				paresa.AreaFills.AddRange(ToFillArray(areaFills));
				paresa.CloseContour = closeContour;
				paresa.GapDepth = gapDepth;
				paresa.LabelContainsXValue = labelContainsValue;
				paresa.LabelContainsYValue = labelContainsLowValue;
			}
			else if (target is PolarLineSeries pseri)
			{
				// Polar line targets use the same point-style split as line targets.
				pseri.CloseContour = closeContour;
				pseri.GapDepth = gapDepth;
				pseri.LabelContainsXValue = labelContainsValue;
				pseri.LabelContainsYValue = labelContainsLowValue;
				// Point-style source: primary slots go to the points and line settings are
				// cleared.
				if (source is PointSeries || source is XYPointSeries ||
				    source is XYZPointSeries || source is RadarPointSeries || source is PolarPointSeries)
				{
					pseri.LineBorder = null;
					pseri.LineBorders.Clear();
					pseri.LineBorders.AddRange(ToLineArray(null));
					pseri.LineFill = null;
					pseri.LineFills.Clear();
					pseri.LineFills.AddRange(ToFillArray(null));
					pseri.PointBorder = areaBorder;
					pseri.PointBorders.Clear();
					pseri.PointBorders.AddRange(ToLineArray(areaBorders));
					pseri.PointFill = areaFill;
					pseri.PointFills.Clear();
					pseri.PointFills.AddRange(ToFillArray(areaFills));
				}
				else
				{
					// Otherwise primary slots feed the line and secondary slots feed the points.
					pseri.LineBorder = areaBorder;
					pseri.LineBorders.Clear();
					pseri.LineBorders.AddRange(ToLineArray(areaBorders));
					pseri.LineFill = areaFill;
					pseri.LineFills.Clear();
					pseri.LineFills.AddRange(ToFillArray(areaFills));
					pseri.PointBorder = candleDownBorder;
					pseri.PointBorders.Clear();
					pseri.PointBorders.AddRange(ToLineArray(candleDownBorders));
					pseri.PointFill = candleDownFill;
					pseri.PointFills.Clear();
					pseri.PointFills.AddRange(ToFillArray(candleDownFills));
				}
				// Only markers are gated here; polar line targets receive no smoothing.
				if (flag_chart_design)
				{
					pseri.PointMarker = pointMarker;
					pseri.PointMarkers.Clear();
					pseri.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					pseri.VaryColors = varyColors;
			}
			else if (target is PolarPointSeries ppS)
			{
				// Polar point targets read the primary slots as point settings.
				ppS.GapDepth = gapDepth;
				ppS.LabelContainsXValue = labelContainsValue;
				ppS.LabelContainsYValue = labelContainsLowValue;
				ppS.PointBorder = areaBorder;
				ppS.PointBorders.Clear();
				ppS.PointBorders.AddRange(ToLineArray(areaBorders));
				ppS.PointFill = areaFill;
				ppS.PointFills.Clear();
				ppS.PointFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
				{
					ppS.PointMarker = pointMarker;
					ppS.PointMarkers.Clear();
					ppS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					ppS.VaryColors = varyColors;
			}
			else if (target is RadarAreaSeries raS)
			{
				// Radar area targets take area slots, contour closing and the value flag.
				raS.AreaBorder = areaBorder;
				raS.AreaBorders.Clear();
				raS.AreaBorders.AddRange(ToLineArray(areaBorders));
				raS.AreaFill = areaFill;
				raS.AreaFills.Clear();
				raS.AreaFills.AddRange(ToFillArray(areaFills));
				raS.CloseContour = closeContour;
				raS.GapDepth = gapDepth;
				raS.LabelContainsValue = labelContainsValue;
			}
			else if (target is RadarLineSeries raLS)
			{
				// Radar line targets follow the line-style split, without smoothing.
				raLS.CloseContour = closeContour;
				raLS.GapDepth = gapDepth;
				raLS.LabelContainsValue = labelContainsValue;
				if (source is PointSeries || source is XYPointSeries ||
				    source is XYZPointSeries || source is RadarPointSeries || source is PolarPointSeries)
				{
					raLS.LineBorder = null;
					raLS.LineBorders.Clear();
					raLS.LineBorders.AddRange(ToLineArray(null));
					raLS.LineFill = null;
					raLS.LineFills.Clear();
					raLS.LineFills.AddRange(ToFillArray(null));
					raLS.PointBorder = areaBorder;
					raLS.PointBorders.Clear();
					raLS.PointBorders.AddRange(ToLineArray(areaBorders));
					raLS.PointFill = areaFill;
					raLS.PointFills.Clear();
					raLS.PointFills.AddRange(ToFillArray(areaFills));
				}
				else
				{
					raLS.LineBorder = areaBorder;
					raLS.LineBorders.Clear();
					raLS.LineBorders.AddRange(ToLineArray(areaBorders));
					raLS.LineFill = areaFill;
					raLS.LineFills.Clear();
					raLS.LineFills.AddRange(ToFillArray(areaFills));
					raLS.PointBorder = candleDownBorder;
					raLS.PointBorders.Clear();
					raLS.PointBorders.AddRange(ToLineArray(candleDownBorders));
					raLS.PointFill = candleDownFill;
					raLS.PointFills.Clear();
					raLS.PointFills.AddRange(ToFillArray(candleDownFills));
				}
				if (flag_chart_design)
				{
					raLS.PointMarker = pointMarker;
					raLS.PointMarkers.Clear();
					raLS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					raLS.VaryColors = varyColors;
			}
			else if (target is RadarPointSeries raPS)
			{
				// Radar point targets read primary slots as point settings.
				raPS.GapDepth = gapDepth;
				raPS.LabelContainsValue = labelContainsValue;
				raPS.PointBorder = areaBorder;
				raPS.PointBorders.Clear();
				raPS.PointBorders.AddRange(ToLineArray(areaBorders));
				raPS.PointFill = areaFill;
				raPS.PointFills.Clear();
				raPS.PointFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
				{
					raPS.PointMarker = pointMarker;
					raPS.PointMarkers.Clear();
					raPS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					raPS.VaryColors = varyColors;
			}
			else if (target is StackedAreaSeries saA)
			{
				// Stacked targets receive only gap depth, plus gap width for stacked bars.
				saA.GapDepth = gapDepth;
			}
			else if (target is StackedBarSeries sbS)
			{
				sbS.GapDepth = gapDepth;
				sbS.GapWidth = gapWidth;
			}
			else if (target is StackedLineSeries slA)
			{
				slA.GapDepth = gapDepth;
			}
			else if (target is StackedPointSeries spS)
			{
				spS.GapDepth = gapDepth;
			}
			else if (target is XYBubbleSeries xbS)
			{
				// Bubble targets take size, visibility and size-as-area, which are defaults unless
				// the source was a bubble.
				xbS.BubbleSize = bubbleSize;
				xbS.GapDepth = gapDepth;
				xbS.LabelContainsXValue = labelContainsValue;
				xbS.LabelContainsYValue = labelContainsLowValue;
				// The size-value flag comes from the close slot, so an XYZ source's Z flag becomes
				// the size flag.
				xbS.LabelContainsSizeValue = labelContainsCloseValue;
				// Secondary slots feed the negative bubbles and primary slots feed the positive
				// ones.
				xbS.NegativeBorder = candleDownBorder;
				xbS.NegativeBorders.Clear();
				xbS.NegativeBorders.AddRange(ToLineArray(candleDownBorders));
				xbS.NegativeFill = candleDownFill;
				xbS.NegativeFills.Clear();
				xbS.NegativeFills.AddRange(ToFillArray(candleDownFills));
				xbS.PositiveBorder = areaBorder;
				xbS.PositiveBorders.Clear();
				xbS.PositiveBorders.AddRange(ToLineArray(areaBorders));
				xbS.PositiveFill = areaFill;
				xbS.PositiveFills.Clear();
				xbS.PositiveFills.AddRange(ToFillArray(areaFills));
				xbS.NegativeVisible = negativeVisible;
				xbS.SizeRepresentsArea = sizeRepresentsArea;
				if (!(source is PieSeries))
					xbS.VaryColors = varyColors;
			}
			else if (target is XYLineSeries xlS)
			{
				// XY line targets use the same point-style split as line targets.
				xlS.GapDepth = gapDepth;
				xlS.LabelContainsXValue = labelContainsValue;
				xlS.LabelContainsYValue = labelContainsLowValue;
				if (source is PointSeries || source is XYPointSeries ||
				    source is XYZPointSeries || source is RadarPointSeries || source is PolarPointSeries)
				{
					xlS.LineBorder = null;
					xlS.LineBorders.Clear();
					xlS.LineBorders.AddRange(ToLineArray(null));
					xlS.LineFill = null;
					xlS.LineFills.Clear();
					xlS.LineFills.AddRange(ToFillArray(null));
					xlS.PointBorder = areaBorder;
					xlS.PointBorders.Clear();
					xlS.PointBorders.AddRange(ToLineArray(areaBorders));
					xlS.PointFill = areaFill;
					xlS.PointFills.Clear();
					xlS.PointFills.AddRange(ToFillArray(areaFills));
				}
				else
				{
					// Non-point sources: secondary slots to points, primary slots to the line.
					xlS.PointBorder = candleDownBorder;
					xlS.PointBorders.Clear();
					xlS.PointBorders.AddRange(ToLineArray(candleDownBorders));
					xlS.PointFill = candleDownFill;
					xlS.PointFills.Clear();
					xlS.PointFills.AddRange(ToFillArray(candleDownFills));
					xlS.LineBorder = areaBorder;
					xlS.LineBorders.Clear();
					xlS.LineBorders.AddRange(ToLineArray(areaBorders));
					xlS.LineFill = areaFill;
					xlS.LineFills.Clear();
					xlS.LineFills.AddRange(ToFillArray(areaFills));
				}
				// Markers and smoothing only with flag_chart_design.
				if (flag_chart_design)
				{
					xlS.PointMarker = pointMarker;
					xlS.PointMarkers.Clear();
					xlS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
					xlS.SmoothedLine = smoothedLine;
				}
				if (!(source is PieSeries))
					xlS.VaryColors = varyColors;
			}
			else if (target is XYPointSeries xpS)
			{
				// XY point targets read primary slots as point settings.
				xpS.GapDepth = gapDepth;
				xpS.LabelContainsXValue = labelContainsValue;
				xpS.LabelContainsYValue = labelContainsLowValue;
				xpS.PointBorder = areaBorder;
				xpS.PointBorders.Clear();
				xpS.PointBorders.AddRange(ToLineArray(areaBorders));
				xpS.PointFill = areaFill;
				xpS.PointFills.Clear();
				xpS.PointFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
				{
					xpS.PointMarker = pointMarker;
					xpS.PointMarkers.Clear();
					xpS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					xpS.VaryColors = varyColors;
			}
			else if (target is XYZLineSeries xzlS)
			{
				// XYZ line targets have no line fill, so primary fill is used only when the source
				// was point-style.
				xzlS.LabelContainsXValue = labelContainsValue;
				xzlS.LabelContainsYValue = labelContainsLowValue;
				xzlS.LabelContainsZValue = labelContainsCloseValue;
				// Point-style source: line border is cleared and point settings come from the
				// primary slots.
				if (source is PointSeries || source is XYPointSeries ||
				    source is XYZPointSeries || source is RadarPointSeries || source is PolarPointSeries)
				{
					xzlS.LineBorder = null;
					xzlS.LineBorders.Clear();
					xzlS.LineBorders.AddRange(ToLineArray(null));
					xzlS.PointBorder = areaBorder;
					xzlS.PointBorders.Clear();
					xzlS.PointBorders.AddRange(ToLineArray(areaBorders));
					xzlS.PointFill = areaFill;
					xzlS.PointFills.Clear();
					xzlS.PointFills.AddRange(ToFillArray(areaFills));
				}
				else
				{
					// Otherwise point settings come from the secondary slots and the line border
					// from the primary slot.
					xzlS.PointBorder = candleDownBorder;
					xzlS.PointBorders.Clear();
					xzlS.PointBorders.AddRange(ToLineArray(candleDownBorders));
					xzlS.PointFill = candleDownFill;
					xzlS.PointFills.Clear();
					xzlS.PointFills.AddRange(ToFillArray(candleDownFills));
					xzlS.LineBorder = areaBorder;
					xzlS.LineBorders.Clear();
					xzlS.LineBorders.AddRange(ToLineArray(areaBorders));
				}
				if (flag_chart_design)
				{
					xzlS.PointMarker = pointMarker;
					xzlS.PointMarkers.Clear();
					xzlS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
					xzlS.SmoothedLine = smoothedLine;
				}
				if (!(source is PieSeries))
					xzlS.VaryColors = varyColors;
			}
			else if (target is XYZPointSeries xzpS)
			{
				// XYZ point targets read primary slots as point settings and take X, Y and Z
				// flags.
				xzpS.LabelContainsXValue = labelContainsValue;
				xzpS.LabelContainsYValue = labelContainsLowValue;
				xzpS.LabelContainsZValue = labelContainsCloseValue;
				xzpS.PointBorder = areaBorder;
				xzpS.PointBorders.Clear();
				xzpS.PointBorders.AddRange(ToLineArray(areaBorders));
				xzpS.PointFill = areaFill;
				xzpS.PointFills.Clear();
				xzpS.PointFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
				{
					xzpS.PointMarker = pointMarker;
					xzpS.PointMarkers.Clear();
					xzpS.PointMarkers.AddRange(ToMarkerArray(pointMarkers));
				}
				if (!(source is PieSeries))
					xzpS.VaryColors = varyColors;
			}
			else if (target is XYZSurfaceSeries xzsS)
			{
				// Surface targets take only the single primary fill and border.
				xzsS.SurfaceFill = areaFill;
				xzsS.SurfaceLine = areaBorder;
			}
			else if (target is WaterfallSeries wf)
			{
				// Waterfall targets take border, fill collections, gap width and the value flag.
				wf.Border = areaBorder;
				wf.Borders.Clear();
				wf.Borders.AddRange(ToLineArray(areaBorders));
				wf.Fill = areaFill;
				wf.Fills.Clear();
				wf.Fills.AddRange(ToFillArray(areaFills));
				wf.GapWidth = gapWidth;
				wf.LabelContainsValue = labelContainsValue;
			}
			else if (target is HistogramSeries hs2)
			{
				// The same gap width goes to the histogram and to its inner bar.
				hs2.GapWidth = gapWidth;
				BarSeries barB = hs2.Bar;
				barB.AutoOrigin = autoOrigin;
				barB.BarBorder = areaBorder;
				barB.BarBorders.Clear();
				barB.BarBorders.AddRange(ToLineArray(areaBorders));
				barB.BarFill = areaFill;
				barB.BarFills.Clear();
				barB.BarFills.AddRange(ToFillArray(areaFills));
				if (flag_chart_design)
					barB.BarShape = barShape;
				barB.BottomBevel = bottomBevel;
				barB.BottomBevels.Clear();
				barB.BottomBevels.AddRange(ToBevelArray(bottomBevels));
				barB.GapDepth = gapDepth;
				barB.GapWidth = gapWidth;
				barB.LabelContainsValue = labelContainsValue;
				barB.Origin = origin;
				barB.TopBevel = topBevel;
				barB.TopBevels.Clear();
				barB.TopBevels.AddRange(ToBevelArray(topBevels));
				// In this branch vary-colors is written without the pie-source check.
				barB.VaryColors = varyColors;
			}
			else if (target is SunburstSeries snS)
			{
				// Sunburst and treemap targets take borders, fills and both label flags.
				snS.Border = areaBorder;
				snS.Borders.Clear();
				snS.Borders.AddRange(ToLineArray(areaBorders));
				snS.Fill = areaFill;
				snS.Fills.Clear();
				snS.Fills.AddRange(ToFillArray(areaFills));
				snS.LabelContainsValue = labelContainsValue;
				snS.LabelContainsCategoryName = labelContainsCategoryName;
			}
			else if (target is TreemapSeries tmS)
			{
				tmS.Border = areaBorder;
				tmS.Borders.Clear();
				tmS.Borders.AddRange(ToLineArray(areaBorders));
				tmS.Fill = areaFill;
				tmS.Fills.Clear();
				tmS.Fills.AddRange(ToFillArray(areaFills));
				tmS.LabelContainsValue = labelContainsValue;
				tmS.LabelContainsCategoryName = labelContainsCategoryName;
			}
			else if (target is BoxWhiskerSeries bwsS)
			{
				// Box-whisker targets take the single border and fill and both label flags.
				bwsS.Border = areaBorder;
				bwsS.Fill = areaFill;
				bwsS.LabelContainsValue = labelContainsValue;
				((YSeries)bwsS).LabelContainsCategoryName = labelContainsCategoryName;
			}

			// --- propagate error bars and composites ---
			if (source.ActiveErrorBars != null && target.ActiveErrorBars != null)
			{
				// Error bars are handled only when both series expose an active error-bar array.
				int i;
				int numBSrc = source.ActiveErrorBars.Length, numB = target.ActiveErrorBars.Length;
				// Every target slot is cleared first, so the target ends with at most one error
				// bar.
				for (int j = 0; j < numB; j++)
					target.ActiveErrorBars[j] = null;
				// The copy goes into the last target slot; with an empty target array i is -1 and
				// nothing is copied.
				i = numB - 1;
				int k = 0;
				// Stops at the first non-null source entry. For example, source [null, eb] and
				// target of length 3 gives target [null, null, copy].
				for (; k < numBSrc && i >= 0; k++)
				{
					ErrorBars eb = source.ActiveErrorBars[k];
					if (eb != null)
					{
						// The copy is made for the target, and its direction is forced to Y
						// whatever the source's direction was.
						ErrorBars copy = eb.CopyFor(target);
						copy.barDirection = ErrorBarDirection.Y;
						target.ActiveErrorBars[i--] = copy;
						break;
					}
				}
			}

			// Sub-series are handled only when flag_copy_composite is set and the target is
			// composite.
			if (flag_copy_composite && target is ICompositeSeries bc)
			{
				if (source is ICompositeSeries ac)
				{
					// Sub-series are paired by index up to the shorter list, so 3 source and 2
					// target sub-series copy two pairs and leave the third source unused.
					int n1 = ac.Series.Count, n2 = bc.Series.Count;
					for (int i = 0, count = Math.Min(n1, n2); i < count; i++)
					{
						Series sa = ac.Series[i];
						Series sb = bc.Series[i];
						CopySeriesSetting(sa, sb, false, flag_chart_design);
					}
				}
				else
				{
					// A non-composite source is applied to every sub-series of the composite
					// target.
					foreach (Series sb in bc.Series)
						CopySeriesSetting(source, sb, false, flag_chart_design);
				}
			}
		}
	}
}
