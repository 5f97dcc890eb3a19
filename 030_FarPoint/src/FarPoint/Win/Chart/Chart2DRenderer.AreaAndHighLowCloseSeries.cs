/*
 * Turns area, stacked-area and high-low-close series into pixel geometry, then hit-tests, paints
 * and labels that geometry on a 2D plot area. Each series kind has one Build method that maps data
 * values to pixel shapes: fill slices with their baseline, drop lines, label elements and error
 * bars. The hit-test, paint and label methods each call that Build method again, so the layout is
 * recomputed on every call and nothing is shared between them. When the category scale uses date
 * values, each category is mapped through the scale's index list and, where one exists, a stored
 * category position. The paint methods clip to the plot bounds inside a saved graphics state and
 * record each series' error bars in a dictionary supplied by the caller, keeping only the first
 * entry per series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Renders 2D charts.
	/// </summary>
	public partial class Chart2DRenderer : ChartRenderer
	{
		/// <summary>
		/// 折れ線プロットレイアウトの計算
		/// </summary>
		/// <param name="g">描画面のオブジェクト</param>
		/// <param name="layout">チャートレイアウト</param>
		/// <param name="area2D">プロットエリア</param>
		/// <param name="series">系列</param>
		/// <param name="seriesIndex">系列のインデックス</param>
		/// <returns>プロットレイアウト</returns>
		private GroupedLayoutData BuildAreaPoints(Graphics g, PlotContext layout, YPlotArea area2D, AreaSeries series, int seriesIndex)
		{
			// With date values the loop walks the scale's filtered index list, not the series
			// rows, so length is the number of categories on the scale. An index entry of -1 marks
			// a category with no row and is skipped below.
			bool isFiltered = layout.Scale.UseDateValues;
			int length = isFiltered ? layout.Scale.Indexes.Count : series.Count;
			int lastPos = 0;
			GroupedLayoutData layoutData = new GroupedLayoutData(length);
			// start is the fallback offset added to the loop index in filtered mode when a row has
			// no usable stored category position.
			int start = ChartHelpers.GetSeriesStartIndex(layout.Scale, series);
			bool isSmoothedLine = series.SmoothedLine;
			// The baseline the area is filled down to. AutoOrigin takes the value scale's
			// position; otherwise the series' own Origin is used for every point.
			double origin = series.AutoOrigin ? layout.ValueScale.Position : series.Origin;
			// prevValue holds the previous row's raw value, finite or not. Its starting 0 is never
			// used to draw, because segments need i > 0.
			double prevValue = 0;
			int[] labelIndexes = null;
			// For smoothed lines the spline pieces are built once for the whole series. When
			// labelIndexes is returned, it maps a value index to the piece numbering used to index
			// series2.
			ChartHelpers.SplineSegment[] series2 = isSmoothedLine ? ChartHelpers.BuildSplineSegmentsFiltered(series.Values, layout.Scale, series.Count, out labelIndexes) : null;
			List<double> posValues = isFiltered ? new List<double>() : null;
			if (isFiltered)
			{
				ChartHelpers.GetCategoryValues(out posValues, series);//Gets the positions to display
			}

			// Running sum, sum of squares and count of finite values. They are handed to every
			// error bar created below, including the first bar.
			double valueTotal = 0;
			double valueTotalSquared = 0;
			int rlvTotalCount = 0;

			for (int i = 0; i < length; i++)
			{
				int valueIndex = layout.Scale.UseDateValues ? layout.Scale.Indexes[i] : i;
				if (valueIndex != -1 && valueIndex < series.Count)
				{
					double value = series.Values[valueIndex];
					if (ChartHelpers.IsFiniteValue(value))
					{
						rlvTotalCount++;
						valueTotal += value;
						valueTotalSquared += value * value;
						// cp is the category position of this point. Unfiltered, it equals the
						// loop index. Filtered, it is the floored stored position, so 3.7 gives 3.
						// A missing or NaN position falls back to i + start.
						int cp = i;
						if (isFiltered)
						{
							if (posValues != null && posValues.Count > valueIndex && !double.IsNaN(posValues[valueIndex]))
							{
                                cp = (int)Math.Floor(posValues[valueIndex]);
							}
							else
							{
								cp += start;
							}
						}
						
						// A segment joins the previous category to this one and is stored at the
						// index of its right end. The first point, and any point right after a
						// non-finite value, therefore starts no segment.
						if (i > 0 && ChartHelpers.IsFiniteValue(prevValue))
						{
							// The visibility box spans cp-1 to cp horizontally and, vertically,
							// the smallest to largest of both values and the origin. A segment
							// only partly inside the plot is therefore kept.
							if (layout.IsSegmentVisible(cp - 1, Math.Min(value, Math.Min(prevValue, origin)), cp, Math.Max(value, Math.Max(prevValue, origin))))
							{
								// Filtered categories may not be adjacent, so the left end is
								// taken from lastPos, the position of the last finite point.
								// Unfiltered, it is simply cp-1.
								float x1 = isFiltered ? layout.ToValueY(layout.ToDisplayX(lastPos)) : layout.ToValueY(layout.ToDisplayX(cp - 1));
								float y1 = layout.ToValueX(layout.ToPixels(prevValue));
								float x2 = layout.ToValueY(layout.ToDisplayX(cp));
								float y2 = layout.ToValueX(layout.ToPixels(value));
								// zero and zero1 are the baseline pixels at the left and right
								// ends. They match here because the origin is constant, but
								// stacked areas give them different values.
								float zero = layout.ToValueX(layout.ToPixels(origin));
								float zero1 = zero;
								if (isSmoothedLine)
								{
									// A smoothed segment is split into 8 slices that follow the
									// spline. The group keeps the value index so that the fill,
									// hit test and error bars can find the data point.
									layoutData.Groups[i] = new LayoutGroup(8, valueIndex);
									int num = labelIndexes != null ? labelIndexes[valueIndex] : valueIndex;
									
									for (int j = 0; j < 7; j++)
									{
										// x3 is the end of slice j, at fraction (j+1)/8 of the way
										// across. For example, filtered with lastPos=2, cp=4 and
										// j=0, it is 2 + 1*2/8 = 2.25.
										float x3 = isFiltered ? layout.ToValueY(layout.ToDisplayX(lastPos + (j + (double)1) * (cp - lastPos) / 8)) : layout.ToValueY(layout.ToDisplayX(cp - 1 + ((j + 1) / 8d)));
										// The spline piece ending at this point is evaluated at
										// the same fraction. For num=5 and j=3 the piece index is
										// 4 and the parameter is 4.5.
										float y3 = layout.ToValueX(layout.ToPixels(series2[num - 1].Evaluate(num - 1 + ((j + 1) / (double) 8))));
										// A slice with any non-finite coordinate is left null.
										// Paint, hit test and error bars all skip null slices.
										if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x3) && ChartHelpers.IsFiniteValue(y3))
										{
											layoutData.Groups[i].Order[j] = new TrianglePoints(x1, y1, x3, y3, zero, zero1);
										}
										// The end of each slice becomes the start of the next, so
										// the seven slices chain along the curve.
										x1 = x3;
										y1 = y3;
									}

									//最後
									if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
									{
										// The eighth slice closes onto the exact data point (x2,
										// y2) instead of a spline sample, so the curve ends
										// exactly at the value.
										layoutData.Groups[i].Order[7] = new TrianglePoints(x1, y1, x2, y2, zero, zero1);
									}
								}
								else
								{
									// Straight lines need one trapezoid per segment: previous
									// point, current point and the baseline under both.
									layoutData.Groups[i] = new LayoutGroup(1, valueIndex);
									layoutData.Groups[i].Order[0] = new TrianglePoints(x1, y1, x2, y2, zero, zero1);
								}
							}
						}
						
						//データラベル
						if (series.LabelVisible)
						{
							// The label sits halfway between the origin and the value. With origin
							// 0 and value 10 it is placed at 5.
							if (layout.IsPointVisible(cp, (origin + value) / 2))
							{
								if (layout.IsSegmentVisible(cp, origin, cp, value))
								{
									float x = layout.ToValueY(layout.ToDisplayX(cp));
									float y = layout.ToValueX(layout.ToPixels((origin + value) / 2));

									bool isDateTimeType;
									// Empty text creates no label element, so PaintAreaLabels
									// draws nothing for this point.
									string text = ChartHelpers.GetPlotPointText(area2D, series, valueIndex, out isDateTimeType);
									
									if (text.Length > 0)
									{
										Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, valueIndex);
										bool shouldDispose = false;
										// Only a font created here by scaling is disposed after
										// the element is built. The font from the style provider
										// is left alone.
										if (this.TitleBounds != 1)
										{
											font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
											shouldDispose = true;
										}
										// Horizontal areas swap the x and y pixel arguments,
										// because category and value run along the other axes.
										if (area2D.Vertical)
										{
											layoutData.PaddedTexts[i] = new FixedTextElement(g, base.TitleBounds.Size, x, y, text, font,
												series.LabelTextDirection, series.LabelRotationAngle, valueIndex).GetOwner();
										}
										else
										{
											layoutData.PaddedTexts[i] = new FixedTextElement(g, base.TitleBounds.Size, y, x, text, font,
												series.LabelTextDirection, series.LabelRotationAngle, valueIndex).GetOwner();
										}
										if (shouldDispose)
										{
											font.Dispose();
										}
									}
								}
							}
						}
						
						//データ点とZero線を結ぶ
						if(series.DropLinesVisible)
						{
							// A drop line is stored as category pixel, value pixel and baseline
							// pixel. PaintArea draws it from the baseline to the value.
							if(layout.IsSegmentVisible(cp, origin, cp, value))
							{
								float px = layout.ToValueY(layout.ToDisplayX(cp));
								float py = layout.ToValueX(layout.ToPixels(value));
								float y = layout.ToValueX(layout.ToPixels(origin));
								layoutData.Values[i] = new ValueTriple(px, py, y);
							}
						}
						// lastPos only advances on finite values, so the next segment in filtered
						// mode starts at the last drawn point.
						lastPos = cp;
					}
					// prevValue is updated even when the value is not finite. This is what breaks
					// the area at a gap.
					prevValue = value;
				}
			}
			
			// Only the error bars stored under key -1 are used for the series.
			ErrorBars eb = series.ActiveErrorBars != null ? series.ActiveErrorBars[-1] : null;
			if (eb != null)
			{
				//ErrorBarの计算可能的条件是：
				//1. 数据点数大于等于2
				//2. 使用的是FixedValue（固定值）或Percentage（百分比）方式，因为这些方式不依赖统计值
				if (rlvTotalCount >= 2 || eb.ValueType == ErrorBarValueType.FixedValue || eb.ValueType == ErrorBarValueType.Percentage)
				{
					bool first = true;
					// Groups are walked in index order. The first non-null group also yields a bar
					// at its start, and every group yields a bar at the right end of its last
					// slice.
					for (int i = 0; i < layoutData.Count; i++)
					{
						LayoutGroup p = layoutData.Groups[i];
						if (p != null)
						{
							int count = p.Order.Length;
							if (count > 0)
							{
								TrianglePoints seg;
								if (first)
								{
									//折线最初的一个点取起点
									seg = p.Order[0];
									if (seg != null)
									{
										// The first bar is placed at the start x of the first
										// slice and uses the series' first value, if that value is
										// finite.
										double value = series.Values[0];
										if (ChartHelpers.IsFiniteValue(value))
										{
											layoutData.ErrorBars.Add(ErrorBarElement.Create(layout, series, eb, value, valueTotal, valueTotalSquared, rlvTotalCount,
												seg.Order, ErrorBarDirection.Y, 1));
										}
									}
									first = false;
								}
								//其它点取终点
								seg = p.Order[count - 1];
								if (seg != null)
								{
									// The value is read through the index stored in the group,
									// which in filtered mode differs from the loop index k.
									double value = series.Values[((OrderedItem)p).Order];
									layoutData.ErrorBars.Add(ErrorBarElement.Create(layout, series, eb, value, valueTotal, valueTotalSquared, rlvTotalCount,
										seg.X2, ErrorBarDirection.Y, 1));
								}
							}
						}
					}
				}
			}
			return layoutData;
		}
		
		/// <summary>
		/// Returns the first area slice that contains the point, in category order, as a hit on
		/// that data point. Returns null if the point lies outside the plot bounds or inside no
		/// slice.
		/// </summary>
		private HitTest HitTestArea (Graphics g, PlotContext layout, YPlotArea area2D, AreaSeries series, int seriesIndex, float left, float top)
		{
			if(!ChartDrawingHelpers.IsPointInBounds(left, top, layout.PlotBounds.X, layout.PlotBounds.Y, layout.PlotBounds.Right, layout.PlotBounds.Bottom))
			{
				return null;
			}
			
			GroupedLayoutData layoutData = this.BuildAreaPoints(g, layout, area2D, series, seriesIndex);
			int count = layoutData.Count;
			// The loop starts at 1 because BuildAreaPoints never creates a group at index 0.
			for (int i = 1; i < count; i++)
			{
				LayoutGroup group = layoutData.Groups[i];
				if (group != null)
				{
					for (var j = 0; j < group.Order.Length; j++)
					{
						TrianglePoints segment = group.Order[j];
						if (segment != null)
						{
							float x1 = segment.Order;
							float y1 = segment.Y1;
							float x2 = segment.X2;
							float y2 = segment.Y2;
							float zero = segment.X3;
							float zero1 = segment.Y3;
							// The quad is made of both top points and the baseline under each.
							// Horizontal areas use the mirrored test with the axes swapped.
							if (area2D.Vertical)
							{
								if (ChartDrawingHelpers.IsPointInQuad(left, top, x1, zero, y1, x2, zero1, y2))
								{
									return new SeriesHitTest(area2D, null, series, ((OrderedItem)group).Order);
								}
							}
							else
							{
								if (ChartDrawingHelpers.IsPointInQuadMirror(left, top, zero, y1, x1, zero1, y2, x2))
								{
									return new SeriesHitTest(area2D, null, series, ((OrderedItem)group).Order);
								}
							}
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Fills every slice, then draws the borders, then the drop lines, and finally records the
		/// series' error bars for the caller to draw later.
		/// </summary>
		private void PaintArea (Graphics g, PlotContext layout, YPlotArea area2D, AreaSeries series, int seriesIndex, Dictionary<Series, ErrorBarElement[]> seriesLayoutErrorsLines)
		{
			var layoutData = this.BuildAreaPoints(g, layout, area2D, series, seriesIndex);
			// One bounding rectangle for the whole series' geometry is computed once and passed to
			// every fill call.
			RectangleF bounds = layoutData.GetBounds(area2D.Vertical);
			// Save comes before the clip, so the Restore at the end also undoes the clip and any
			// smoothing mode changes.
			GraphicsState gs = g.Save();
			g.IntersectClip(layout.PlotBounds);
			int count = layoutData.Count;
			for (int i = 1; i < count; i++)
			{
				LayoutGroup group = layoutData.Groups[i];
				int index;
				if (group != null)
				{
					index = ((OrderedItem)group).Order;
					// The fill is resolved per data point from the group's value index and
					// released once all of that point's slices are filled.
					Fill brush = this.styleProvider.ResolveAreaFill(series, seriesIndex, index);
					for (int j = 0; j < group.Order.Length; j++)
					{
						TrianglePoints seg = group.Order[j];
						if (seg != null)
						{
							float x1 = seg.Order;
							float y1 = seg.Y1;
							float x2 = seg.X2;
							float y2 = seg.Y2;
							float zero = seg.X3;
							float zero1 = seg.Y3;
							// The begin and end flags mark the first slice of the segment at index
							// 1 and the last slice of the series' final segment. The fill and edge
							// helpers receive both flags.
							bool isBegin = index == 1 && j == 0;
							bool isEnd = index == series.Count - 1 && j == group.Order.Length - 1;
							if (area2D.Vertical)
							{
								// Anti-aliasing is turned off only while a fill runs and turned
								// back on right after.
								g.SmoothingMode = SmoothingMode.None;
								ChartDrawingHelpers.FillBoxLeftShape(g, x1, x2, y1, y2, zero, zero1, isBegin, isEnd, brush, bounds);
								g.SmoothingMode = SmoothingMode.AntiAlias;
							}
							else
							{
								g.SmoothingMode = SmoothingMode.None;
								ChartDrawingHelpers.FillBoxRightShape(g, y1, y2, zero, zero1, x1, x2, isBegin, isEnd, brush, bounds);
								g.SmoothingMode = SmoothingMode.AntiAlias;
							}
						}
					}
					brush.ReleaseResources(this.AntiAlias);
				}
			}
			
			// Borders are drawn in a second pass, after every fill, so a later fill cannot paint
			// over an earlier border.
			count = layoutData.Count;
			for (int i = 1; i < count; i++)
			{
				LayoutGroup group2 = layoutData.Groups[i];
				if (group2 != null)
				{
					// The border style is resolved with the loop index i, while the fill above
					// uses the group's stored value index.
					Line line = this.styleProvider.ResolveAreaBorder(series, seriesIndex, i);
					for (int j = 0; j < group2.Order.Length; j++)
					{
						TrianglePoints seg = group2.Order[j];
						if (seg != null)
						{
							float x1 = seg.Order;
							float y1 = seg.Y1;
							float x2 = seg.X2;
							float y2 = seg.Y2;
							float zero = seg.X3;
							float zero1 = seg.Y3;
							bool isBegin = (i == 1 && j == 0);
							bool isEnd = (i == series.Count - 1 && j == group2.Order.Length - 1);
							if (area2D.Vertical)
							{
								ChartDrawingHelpers.DrawBoxLeftEdges(g, x1, x2, y1, y2, zero, zero1, isBegin, isEnd, line);
							}
							else
							{
								ChartDrawingHelpers.DrawBoxRightEdges(g, y1, y2, zero, zero1, x1, x2, isBegin, isEnd, line);
							}
						}
					}
				}
			}
			
			//データ点とZero線を結ぶ
			if (series.DropLinesVisible)
			{
				Line dropLine = this.styleProvider.ResolveAreaDropLine(series);
				for (int i = 0; i < count; ++i)
				{
					ValueTriple line = layoutData.Values[i];
					if (line != null)
					{
						float px = line.First;
						float py = line.Second;
						float y = line.Third;
						// Vertical areas draw the drop line up from the baseline at px. Horizontal
						// areas use the same values with x and y swapped.
						if (area2D.Vertical)
						{
							ChartDrawingHelpers.DrawClippedLine(g, px, y, px, py, dropLine);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(g, y, px, py, px, dropLine);
						}
					}
				}
			}
			
			// Only the first paint of a series records its error bars. A series already in the
			// dictionary keeps its earlier entry.
			if (!seriesLayoutErrorsLines.ContainsKey(series))
			{
				seriesLayoutErrorsLines.Add(series, layoutData.ErrorBars.ToArray());
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Rebuilds the layout so the label positions match the current plot. The text is fetched
		/// again for each point that has a label element.
		/// </summary>
		private void PaintAreaLabels (Graphics g, PlotContext layout, YPlotArea area2D, AreaSeries series, int seriesIndex)
		{
			GroupedLayoutData layoutData = this.BuildAreaPoints(g, layout, area2D, series, seriesIndex);
			
			// One renderer is shared by all labels and takes its anti-alias setting and font scale
			// from this renderer.
			SeriesLabelRenderer textLayout = new SeriesLabelRenderer(false);
			textLayout.IsActive = this.AntiAlias;
			textLayout.FontScale = this.lineScale;
			
			for (int i = 0; i < layoutData.Count; i++)
			{
				PaddedTextElement textElement = layoutData.PaddedTexts[i];
				if (textElement != null)
				{
					int valueIndex = (layout.Scale.UseDateValues ? layout.Scale.Indexes[i] : i);
					bool isDateTimeType;
					string text = ChartHelpers.GetPlotPointText(area2D, series, valueIndex, out isDateTimeType);
					textLayout.DrawSeriesLabel(g, textElement, text, this.styleProvider, series, seriesIndex, valueIndex, isDateTimeType);
				}
			}
		}
		
		/// <summary>
		/// Stacks each child area series on the running total of the visible children before it.
		/// Returns one layout per child, in child order, with hidden children left empty.
		/// </summary>
		private GroupedLayoutCollection BuildStackedAreaPoints (Graphics g, PlotContext layout, YPlotArea area2D, StackedAreaSeries series, int seriesIndex)
		{
			GroupedLayoutCollection collection = new GroupedLayoutCollection(series.Series.Count);
			bool percent = series.Percent;
			// Stays true only until the first visible child has been processed. Only that child's
			// bottom edge goes through layout.MapValue; later bottoms use the stacked sums
			// directly.
			bool zeroLineVisible = true;
			bool isFiltered = layout.Scale.UseDateValues;
			int length = isFiltered ? layout.Scale.Indexes.Count : series.Count;
			int lastPos = 0;
			// sum holds, per category, the total of absolute values over all visible children and
			// is used for percent stacking. sum2 holds the raw values of the children handled so
			// far and is the base for the next child.
			double[] sum = new double[length];
			double[] sum2 = new double[length];
			// These previous-point values are declared outside the child loop, so they carry over
			// from one child into the next.
			double prevRawValue = 0;
			double prevValue = 0;
			double prevBottom = 0;
			
			// First pass, over visible children only: add up absolute values per category. With 2
			// and -3 in one category, sum is 5.
			for (int i2 = series.Series.Count, z = 0; z < i2; z++)
			{
				AreaSeries sr = series.Series[z];
				if (this.GetSeriesVisible(sr))
				{
					if (!isFiltered)
					{
						length = sr.Count;
					}
					for (int i = 0; i < length; i++)
					{
						int t = layout.Scale.UseDateValues ? layout.Scale.Indexes[i] : i;
						if ((t != -1 && t < sr.Count))
						{
							double v = sr.Values[t];
							if (ChartHelpers.IsFiniteValue(v))
							{
								sum[i] += Math.Abs(v);//总和
							}
						}
					}
				}
			}
			
            for (int i = 0; i < series.Series.Count; i++)
            {
                AreaSeries sr = series.Series[i];
                // Hidden children still get a layout object, so collection indexes match child
                // indexes in every caller.
                GroupedLayoutData layoutData = new GroupedLayoutData(isFiltered ? length : sr.Count);
                int start = ChartHelpers.GetSeriesStartIndex(layout.Scale, sr);
                collection.Items[i] = layoutData;
                
                if (this.GetSeriesVisible(sr))
                {	
                    List<double> posValues = isFiltered ? new List<double>() : null;
                    if (isFiltered)
                    {
                        ChartHelpers.GetCategoryValues(out posValues, sr);//Gets the positions to display
                    }
                    
                    // Sum and sum of squares of this child's stacked values, for statistical error
                    // bars.
                    double t = 0;
                    double st = 0;
                    var rlvTotalCount = 0;            // number of valid data items
                    // values keeps the stacked top per category, with NaN where there is no finite
                    // value. The error bar pass reads it by category.
                    double[] values = new double[length];//折线的Y值，用于后面求标准偏差
                    for (int j = 0; j < length; j++)
                    {
                        values[j] = double.NaN;
                        int valueIndex = (layout.Scale.UseDateValues ? layout.Scale.Indexes[j] : j);
                        if ((valueIndex != -1 && valueIndex < sr.Count))
                        {
                            double value = sr.Values[valueIndex];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                int cp = j;
                                if (isFiltered)
                                {
                                    if (posValues != null && posValues.Count > valueIndex && !double.IsNaN(posValues[valueIndex]))
                                    {
										cp = (int)Math.Floor(posValues[valueIndex]);
                                    }
                                    else
                                    {
                                        cp += start;
                                    }
                                }

                                // The stacked top is this value plus the earlier children's sum,
                                // divided by the total when stacking by percent. With earlier 2,
                                // this 3 and total 5, percent gives 1.0 and plain stacking gives
                                // 5. A zero total is not divided.
                                double vlv = percent && sum[j] != 0 ? (value + sum2[j]) / sum[j] : (value + sum2[j]);
                                values[j] = vlv;
                                t += vlv;
                                st += vlv * vlv;
                                rlvTotalCount++;
                                // prevv is this child's bottom at this category, which is the top
                                // of the stack below. It is computed the same way as the top but
                                // without the child's own value.
                                double prevv = percent && sum[j] != 0 ? (sum2[j] / sum[j]) : sum2[j];
                                if (j > 0 && ChartHelpers.IsFiniteValue(prevRawValue))
                                {
                                    // The visibility box covers the previous and current tops and
                                    // bottoms, so a band clipped at either edge is still kept.
                                    if (layout.IsSegmentVisible(cp - 1, Math.Min(Math.Min(Math.Min(prevValue, vlv), zeroLineVisible ? layout.MapValue(prevBottom) : prevBottom), zeroLineVisible ? layout.MapValue(prevv) : prevv), cp, Math.Max(Math.Max(Math.Max(prevValue, vlv), zeroLineVisible ? layout.MapValue(prevBottom) : prevBottom), zeroLineVisible ? layout.MapValue(prevv) : prevv)))
                                    {
                                        float x1 = isFiltered ? layout.ToValueY(layout.ToDisplayX(lastPos)) : layout.ToValueY(layout.ToDisplayX(cp - 1));
                                        float y1 = layout.ToValueX(layout.ToPixels(prevValue));
                                        float x2 = layout.ToValueY(layout.ToDisplayX(cp));
                                        float y2 = layout.ToValueX(layout.ToPixels(vlv));
                                        // The bottom differs at each end here: zero is the
                                        // previous category's base and zero1 is this category's
                                        // base.
                                        float zero = layout.ToValueX(layout.ToPixels(zeroLineVisible ? layout.MapValue(prevBottom) : prevBottom));
                                        float zero1 = layout.ToValueX(layout.ToPixels(zeroLineVisible ? layout.MapValue(prevv) : prevv));
                                        layoutData.Groups[j] = new LayoutGroup(1, valueIndex);
                                        layoutData.Groups[j].Order[0] = new TrianglePoints(x1, y1, x2, y2, zero, zero1);
                                    }
                                }

                                if (sr.LabelVisible)
                                {
									// The label sits halfway between this child's top and its
									// bottom, the middle of the band.
									if (layout.IsPointVisible(cp, (vlv + (zeroLineVisible ? layout.MapValue(prevv) : prevv)) / 2))
                                    {
                                        float x = layout.ToValueY(layout.ToDisplayX(cp));
                                        float y = layout.ToValueX(layout.ToPixels((vlv + (zeroLineVisible ? layout.MapValue(prevv) : prevv)) / 2));

                                        bool isDateTimeType;
                                        string text = ChartHelpers.GetPlotPointText(area2D, sr, valueIndex, out isDateTimeType);
                                        
                                        if (text.Length > 0)
                                        {
                                            Font font = this.styleProvider.ResolveSeriesLabelFont(sr, i, valueIndex);
                                            bool shouldDispose = false;
                                            if (this.TitleBounds != 1)
                                            {
                                                font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                                shouldDispose = true;
                                            }
                                            if (area2D.Vertical)
                                            {
                                                layoutData.PaddedTexts[j] = new FixedTextElement(g, base.TitleBounds.Size, x, y, text, font,
                                                    sr.LabelTextDirection, sr.LabelRotationAngle, j).GetOwner();
                                            }
                                            else
                                            {
                                                layoutData.PaddedTexts[j] = new FixedTextElement(g, base.TitleBounds.Size, y, x, text, font,
                                                    sr.LabelTextDirection, sr.LabelRotationAngle, j).GetOwner();
                                            }
                                            if (shouldDispose)
                                            {
                                                font.Dispose();
                                            }
                                        }
                                    }
                                }
                                
                                //DropLine
                                if (sr.DropLinesVisible)
                                {
                                    // A stacked drop line runs from the child's bottom to its top,
                                    // not down to the axis.
                                    if (layout.IsSegmentVisible(cp, zeroLineVisible ? layout.MapValue(prevv) : prevv, cp, vlv))
                                    {
                                        float px = layout.ToValueY(layout.ToDisplayX(cp));
                                        float py = layout.ToValueX(layout.ToPixels(vlv));
                                        float y = layout.ToValueX(layout.ToPixels(zeroLineVisible ? layout.MapValue(prevv) : prevv));
                                        layoutData.Values[j] = new ValueTriple(px, py, y);
                                    }
                                }
                                // These only advance on finite values, and sum2 grows only after
                                // its old value has been used. The next child therefore stacks on
                                // this one.
                                prevValue = vlv;
                                prevBottom = prevv;
                                sum2[j] += value;
                                lastPos = cp;
                            }
                            // Recorded even when not finite, so the next category starts no band
                            // after a gap.
                            prevRawValue = value;
                        }
                    }

                    ErrorBars eb = sr.ActiveErrorBars != null ? sr.ActiveErrorBars[-1] : null;
                    if (eb != null)
                    {
                        //ErrorBarの计算可能的条件是：
                        //1. 数据点数大于等于2
                        //2. 使用的是FixedValue（固定值）或Percentage（百分比）方式，因为这些方式不依赖统计值
                        if (rlvTotalCount >= 2 || eb.ValueType == ErrorBarValueType.FixedValue || eb.ValueType == ErrorBarValueType.Percentage)
                        {
                            bool first = true;
                            for (int k = 0, n = layoutData.Count; k < n; k++)
                            {
                                LayoutGroup p = layoutData.Groups[k];
                                // In percent mode, rate converts error amounts into the stacked
                                // fraction: 1/total, so a total of 5 gives 0.2. A zero total uses
                                // the value scale's maximum instead.
                                double rate = 1;
                                if (p != null)
                                {
                                    int count = p.Order.Length;
                                    if (count > 0)
                                    {
                                        // Stacked groups hold a single slice, so both the first
                                        // bar's start x and each group's end x come from that
                                        // slice.
                                        TrianglePoints seg = p.Order[count - 1];
                                        if (seg != null)
                                        {
                                            if (first)
                                            {
                                                // The first bar uses category 0's stacked value and
                                                // total. It is skipped if that value is NaN.
                                                double v = values[0];
                                                if (percent)
                                                {
                                                    if (sum[0] != 0)
                                                    {
                                                        rate = 1 / sum[0];
                                                    }
                                                    else
                                                    {
                                                        rate = layout.ValueScale.Maximum;
                                                    }
                                                }
                                                if (ChartHelpers.IsFiniteValue(v))
                                                {
	                                                layoutData.ErrorBars.Add(ErrorBarElement.Create(layout, sr, eb, v, t, st, rlvTotalCount,
	                                                                                 seg.Order, ErrorBarDirection.Y,
	                                                                                 percent ? rate : 1));
                                                }
                                                first = false;
                                            }
                                            double v2 = values[k];
                                            if (percent)
                                            {
                                                if (sum[k] != 0)
                                                {
                                                    rate = 1 / sum[k];
                                                }
                                                else
                                                {
                                                    rate = layout.ValueScale.Maximum;
                                                }
                                            }
                                            layoutData.ErrorBars.Add(ErrorBarElement.Create(layout, sr, eb, v2, t, st, rlvTotalCount,
                                                                             seg.X2, ErrorBarDirection.Y,
                                                                             percent ? rate : 1));
                                        }
                                    }
                                }
                            }
                        }
                    }
					// Set after the first visible child, so only that child's base is passed
					// through MapValue.
					zeroLineVisible = false;
				}
			}
			return collection;
		}
		
		/// <summary>
		/// Children are tested from last to first. PaintStackedArea draws them first to last, so
		/// the band drawn on top wins the hit.
		/// </summary>
		private HitTest HitTestStackedArea (Graphics g, PlotContext layout, YPlotArea area2D, StackedAreaSeries series, int seriesIndex, float x, float y)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(x, y, layout.PlotBounds.X, layout.PlotBounds.Y, layout.PlotBounds.Right, layout.PlotBounds.Bottom))
			{
				return null;
			}
			
			GroupedLayoutCollection collection = this.BuildStackedAreaPoints(g, layout, area2D, series, seriesIndex);
			
			for (int i = series.Series.Count - 1; i >= 0; i--)
			{
				var areaSeries = series.Series[i];
				GroupedLayoutData layoutData = collection.Items[i];
				int count = layoutData.Count;
				
				if (this.GetSeriesVisible(areaSeries))
				{
					for (int j = 1; j < count; j++)
					{
						LayoutGroup group = layoutData.Groups[j];
						if (group != null)
						{
							for (var k = 0; k < group.Order.Length; k++)
							{
								TrianglePoints segment = group.Order[k];
								if (segment != null)
								{
									float x1 = segment.Order;
									float y1 = segment.Y1;
									float x2 = segment.X2;
									float y2 = segment.Y2;
									float zero = segment.X3;
									float zero1 = segment.Y3;
									if (area2D.Vertical)
									{
										if (ChartDrawingHelpers.IsPointInQuad(x, y, x1, zero, y1, x2, zero1, y2))
										{
											// The hit reports both the stacked parent and the
											// child that was hit.
											return new SeriesHitTest(area2D, series, areaSeries, ((OrderedItem)group).Order);
										}
									}
									else
									{
										if (ChartDrawingHelpers.IsPointInQuadMirror(x, y, zero, y1, x1, zero1, y2, x2))
										{
											return new SeriesHitTest(area2D, series, areaSeries, ((OrderedItem)group).Order);
										}
									}
								}
							}
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// For each visible child in order: fills, then borders, then drop lines. Error bars of
		/// visible children are collected afterwards.
		/// </summary>
		private void PaintStackedArea(Graphics g, PlotContext layout, YPlotArea area2D, StackedAreaSeries series, int seriesIndex, Dictionary<Series, ErrorBarElement[]> seriesLayoutErrorsLines)
		{
			var collection = this.BuildStackedAreaPoints(g, layout, area2D, series, seriesIndex);
			
			GraphicsState gs = g.Save();
			g.IntersectClip(layout.PlotBounds);
			
			for (int i = 0; i < series.Series.Count; i++)
			{
                AreaSeries areaSeries = series.Series[i];
				GroupedLayoutData layoutData = collection.Items[i];
                int count = 0;

				if (GetSeriesVisible(areaSeries))
				{
					 // The bounding rectangle is computed per child, so each child's fills use
					 // that child's own geometry.
					 RectangleF bounds = layoutData.GetBounds(area2D.Vertical);
						count = layoutData.Count;
					for (int j = 1; j < count; j++)
					{
						LayoutGroup group = layoutData.Groups[j];
						if (group != null)
                        {
                            int index = ((OrderedItem)group).Order;
							Fill brush = styleProvider.ResolveAreaFill(areaSeries, i, index);
							
							for (int k = 0; k < group.Order.Length; k++)
							{
								TrianglePoints segment = group.Order[k];
								if (segment != null)
                                {
                                    float x1 = segment.Order;
                                    float y1 = segment.Y1;
                                    float x2 = segment.X2;
                                    float y2 = segment.Y2;
                                    float zero = segment.X3;
                                    float zero1 = segment.Y3;
                                    // Each group has one slice, so the begin and end flags depend
                                    // only on the data index.
                                    bool isBegin = index == 1;
                                    bool isEnd = index == areaSeries.Count - 1;
									if (area2D.Vertical)
									{
										g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
										ChartDrawingHelpers.FillBoxLeftShape(g, x1, x2, y1, y2, zero, zero1, isBegin, isEnd, brush, bounds);
										g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
									}
									else
									{
										g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
										ChartDrawingHelpers.FillBoxRightShape(g, y1, y2, zero, zero1, x1, x2, isBegin, isEnd, brush, bounds);
										g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
									}
								}
							}
                            brush.ReleaseResources(AntiAlias);
						}
					}
					
					for (int j = 1; j < count; j++)
					{
						LayoutGroup group2 = layoutData.Groups[j];
						if (group2 != null)
						{
                            int index = ((OrderedItem)group2).Order;
							Line line = styleProvider.ResolveAreaBorder(areaSeries, i, index);
							
							for (int k = 0; k < group2.Order.Length; k++)
                            {
                                TrianglePoints segment = group2.Order[k];
                                if (segment != null)
                                {
                                    float x1 = segment.Order;
                                    float y1 = segment.Y1;
                                    float x2 = segment.X2;
                                    float y2 = segment.Y2;
                                    float zero = segment.X3;
                                    float zero1 = segment.Y3;
                                    bool isBegin = (index == 1);
                                    bool isEnd = (index == areaSeries.Count - 1);
                                    if (area2D.Vertical)
                                    {
                                        ChartDrawingHelpers.DrawBoxLeftEdges(g, x1, x2, y1, y2, zero, zero1, isBegin, isEnd, line);
                                    }
                                    else
                                    {
                                        ChartDrawingHelpers.DrawBoxRightEdges(g, y1, y2, zero, zero1, x1, x2, isBegin, isEnd, line);
                                    }
                                }
							}
						}
					}
					//DropLine
					if (areaSeries.DropLinesVisible)
					{
						Line dropLine = styleProvider.ResolveAreaDropLine(areaSeries);
						
						for (int j = 0; j < count; j++)
						{
							ValueTriple line = layoutData.Values[j];
							if (line != null)
							{
								float px = line.First;
								float py = line.Second;
								float y = line.Third;
								if (area2D.Vertical)
								{
									ChartDrawingHelpers.DrawClippedLine(g, px, y, px, py, dropLine);
								}
								else
								{
									ChartDrawingHelpers.DrawClippedLine(g, y, px, py, px, dropLine);
								}
							}
						}
					}
				}
			}
			
			// Error bars are recorded only for visible children, and only the first time each
			// child is seen.
			for (int i = 0; i < series.Series.Count; i++)
			{
				AreaSeries areaSeries = series.Series[i];
				GroupedLayoutData layoutData = collection.Items[i];
				if (!seriesLayoutErrorsLines.ContainsKey(areaSeries) && this.GetSeriesVisible(areaSeries))
				{
					seriesLayoutErrorsLines.Add(areaSeries, layoutData.ErrorBars.ToArray());
				}
			}
			
			g.Restore(gs);
		}
		
		/// <summary>
		/// Rebuilds the stacked layout and draws the label element of each visible child at the
		/// middle of its band.
		/// </summary>
		private void PaintStackedAreaLabels (Graphics g, PlotContext layout, YPlotArea area2D, StackedAreaSeries series, int seriesIndex)
		{
			var collection = this.BuildStackedAreaPoints(g, layout, area2D, series, seriesIndex);
			for (int i = 0; i < series.Series.Count; i++)
			{
				var series2 = series.Series[i];
				GroupedLayoutData layoutData = collection.Items[i];
				if (GetSeriesVisible(series2))
				{
					SeriesLabelRenderer textLayout = new SeriesLabelRenderer(false);
					textLayout.IsActive = this.AntiAlias;
					textLayout.FontScale = this.lineScale;
					
					for (int j = 0; j < layoutData.Count; j++)
					{
						PaddedTextElement textElement = layoutData.PaddedTexts[j];
						if (textElement != null)
						{
							int valueIndex = (layout.Scale.UseDateValues ? layout.Scale.Indexes[j] : j);
							bool isDateTimeType;
							string text = ChartHelpers.GetPlotPointText(area2D, series2, valueIndex, out isDateTimeType);
							textLayout.DrawSeriesLabel(g, textElement, text, this.styleProvider, series2, i, valueIndex, isDateTimeType);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds one vertical high-low line and one close tick per category, plus optional labels,
		/// then adds the series' error bars.
		/// </summary>
		private HighLowLayoutData BuildHighLowClosePoints (Graphics g, PlotContext layout, YPlotArea area2D, HighLowCloseSeries series, int seriesIndex)
		{
			bool isFiltered = layout.Scale.UseDateValues;
			int length = isFiltered ? layout.Scale.Indexes.Count : series.Count;
			List<double> posValues = isFiltered ? new List<double>() : null;
			if (isFiltered)
			{
				ChartHelpers.GetCategoryValues(out posValues, series);//Gets the positions to display
			}

			HighLowLayoutData layoutData = new HighLowLayoutData(length);
			int start = ChartHelpers.GetSeriesStartIndex(layout.Scale, series);
			// The close tick extends 1/(2*(gapWidth+1)) of a category to the right. A gapWidth of
			// 1.5 gives 0.2, and 0 gives 0.5.
			float gapWidth = series.GapWidth;
			
			for (int i = 0; i < length; i++)
			{
				int valueIndex = isFiltered ? layout.Scale.Indexes[i] : i;
				if (valueIndex != -1 && valueIndex < series.Count)
				{
					double highValue = series.HighValues[valueIndex];
					double lowValue = series.LowValues[valueIndex];
					double closeValue = series.CloseValues[valueIndex];
					int cp = i;
					if (isFiltered)
					{
						if (posValues != null && posValues.Count > valueIndex && !double.IsNaN(posValues[valueIndex]))
						{
							cp = (int) Math.Floor(posValues[valueIndex]);
						}
						else
						{
							cp += start;
						}
					}

					// All three values must be finite. Otherwise the category gets no markers, no
					// label and no Accumulate call.
					if (ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue) && ChartHelpers.IsFiniteValue(closeValue))
					{
						layoutData.Accumulate(highValue, lowValue, closeValue);
						
						float x = layout.ToValueY(layout.ToDisplayX(cp));
						// The offset is a double, so the tick end falls between integer category
						// positions.
						float x2 = layout.ToValueY(layout.ToDisplayX(cp + ((1) / (2 * (gapWidth + 1d)))));
						float y1 = layout.ToValueX(layout.ToPixels(highValue));
						float y2 = layout.ToValueX(layout.ToPixels(lowValue));
						float y3 = layout.ToValueX(layout.ToPixels(closeValue));
						float ybgn = 0;
						float yend = 0;
						
						// ybgn and yend are the smallest and largest of the three pixels. Both
						// markers share this clip rectangle.
						ChartHelpers.GetMinMaxValues(new float[] {y1, y2, y3}, ref ybgn, ref yend);
						
						Line line = this.styleProvider.ResolveHighLowCloseLine(series, seriesIndex, valueIndex);
						if (layout.IsSegmentVisible(cp, lowValue, cp, highValue))
						{
							//High Low Line
							SelectableMarker hiLoMarker = new SelectableMarker(x, y2, x, y1, valueIndex);
							// The high-low marker runs from the low pixel to the high pixel at x
							// and is stored in UpperBars.
							hiLoMarker.IsVisible = layout.IsSpanVisible(x, x);
							hiLoMarker.Bounds = ChartDrawingHelpers.GetLineClipRect(layout.PlotBounds, x, ybgn, x2, yend, line);
							layoutData.UpperBars[i] = hiLoMarker;
						}
						
						// The close tick only needs the close value to be visible, even when the
						// high-low range is not. It is stored in LowerBars.
						if (layout.IsPointVisible(cp, closeValue))
						{
							//Close Line
							SelectableMarker closeMarker = new SelectableMarker(x, y3, x2, y3, valueIndex);
							closeMarker.IsVisible = layout.IsSpanVisible(x, x2);
							closeMarker.Bounds = ChartDrawingHelpers.GetLineClipRect(layout.PlotBounds, x, ybgn, x2, yend, line);
							layoutData.LowerBars[i] = closeMarker;
						}
						
						if (series.LabelVisible)
						{
							// The label is anchored to the high-low line and requires the high
							// value to be visible.
							if (layout.IsPointVisible(cp, highValue))
							{
								bool isDateTimeType;
								string text = ChartHelpers.GetPlotPointText(area2D, series, valueIndex, out isDateTimeType);
	
								if (text.Length > 0)
								{
									Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, valueIndex);
									bool shouldDispose = false;
									if (this.TitleBounds != 1)
									{
										font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
										shouldDispose = true;
									}
									if (area2D.Vertical)
									{
										// Vertical plots use a top label over the line. Horizontal
										// plots use an end label with the coordinates swapped.
										// Both store the loop index i.
										layoutData.PaddedTexts[i] = new TopLabelElement(g, base.TitleBounds.Size, x, y2, x, y1, text, font,
											series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
									}
									else
									{
										layoutData.PaddedTexts[i] = new EndLabelElement(g, base.TitleBounds.Size, y2, x, y1, x, text, font,
											series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
									}
									if (shouldDispose)
									{
										font.Dispose();
									}
								}
							}
						}
					}
				}
			}
			// Error bars are added after every category has been passed to Accumulate.
			layoutData.AddErrorBars(series, layout);
			return layoutData;
		}
		
		/// <summary>
		/// Tests each category's high-low line, then its close tick, with a near-segment test.
		/// Returns the first hit as that point, or null.
		/// </summary>
		private HitTest HitTestHighLowClose(Graphics g, PlotContext layout, YPlotArea area2D, HighLowCloseSeries series, int seriesIndex, float x, float y)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(x, y, layout.PlotBounds.X, layout.PlotBounds.Y, layout.PlotBounds.Right, layout.PlotBounds.Bottom))
			{
				return null;
			}
			
			HighLowLayoutData layoutData = this.BuildHighLowClosePoints(g, layout, area2D, series, seriesIndex);
			
			int length = layoutData.Count;
            for (int i = 0; i < length; i++)
			{
				SelectableMarker hiLoMarker = layoutData.UpperBars[i];
				SelectableMarker closeMarker = layoutData.LowerBars[i];
#region lines
				if (hiLoMarker != null)
				{
					if (hiLoMarker.IsVisible)
					{
						// hilo line
						var lineX = hiLoMarker.LeftMargin;
						// The marker corners are read in the same order PaintHighLowClose uses to
						// draw them, so hits match what was drawn.
						var lineY1 = hiLoMarker.TopMargin;
						var lineY2 = hiLoMarker.RightMargin;
						var lineY3 = hiLoMarker.BottomMargin;
						
						if (area2D.Vertical)
						{
							if (ChartDrawingHelpers.IsPointNearSegment(x, y, lineX, lineY1, lineY2, lineY3))
							{
								// The marker's TextDirectionValue, set from the value index when
								// the layout was built, is reported as the hit point.
								return new SeriesHitTest(area2D, null, series, hiLoMarker.TextDirectionValue);
							}
						}
						else
						{
							if (ChartDrawingHelpers.IsPointNearSegment(x, y, lineY1, lineX, lineY3, lineX))
							{
								return new SeriesHitTest(area2D, null, series, hiLoMarker.TextDirectionValue);
							}
						}
					}
				}
				
				if (closeMarker != null)
				{
					if (closeMarker.IsVisible)
					{
						// close line
						var lineX = closeMarker.LeftMargin;
						var lineY1 = closeMarker.TopMargin;
						var lineY2 = closeMarker.RightMargin;
						var lineY3 = closeMarker.BottomMargin;
						
						if (area2D.Vertical)
						{
							if (ChartDrawingHelpers.IsPointNearSegment(x, y, lineX, lineY1, lineY2, lineY3))
							{
								return new SeriesHitTest(area2D, null, series, closeMarker.TextDirectionValue);
							}
						}
						else
						{
							if (ChartDrawingHelpers.IsPointNearSegment(x, y, lineY1, lineX, lineY3, lineY2))
							{
								return new SeriesHitTest(area2D, null, series, closeMarker.TextDirectionValue);
							}
						}
					}
				}
#endregion
			}
			
			return null;
		}
		
		/// <summary>
		/// Draws every visible high-low line and close tick with the pen resolved for that point,
		/// clipped to the plot, and then records the error bars.
		/// </summary>
		private void PaintHighLowClose(Graphics g, PlotContext layout, YPlotArea area2D, HighLowCloseSeries series, int seriesIndex, Dictionary<Series, ErrorBarElement[]> seriesLayoutLines)
		{
			var layoutData = this.BuildHighLowClosePoints(g, layout, area2D, series, seriesIndex);
			
			GraphicsState graphicsState = g.Save();
			g.IntersectClip(layout.PlotBounds);
			
			int length = layoutData.Count;
            for (int i = 0; i < length; i++)
			{
				SelectableMarker hiLoMarker = layoutData.UpperBars[i];
				SelectableMarker closeMarker = layoutData.LowerBars[i];
				
				if (hiLoMarker != null || closeMarker != null)
				{
					// The point index comes from whichever marker exists. One index therefore
					// resolves the pens for both lines.
					int plotID = hiLoMarker != null ? hiLoMarker.TextDirectionValue : closeMarker.TextDirectionValue;
#region lines
					if (hiLoMarker != null)
					{
						if (hiLoMarker.IsVisible)
						{
							// hilo line
							var lineX = hiLoMarker.LeftMargin;
							var lineY1 = hiLoMarker.TopMargin;
							var lineY2 = hiLoMarker.RightMargin;
							var lineY3 = hiLoMarker.BottomMargin;
							
							Line hiloPen = this.styleProvider.ResolveHighLowCloseLine(series, seriesIndex, plotID);
							
							if (area2D.Vertical)
							{
								ChartDrawingHelpers.DrawClippedLine(g, lineX, lineY1, lineY2, lineY3, hiloPen);
							}
							else
							{
								ChartDrawingHelpers.DrawClippedLine(g, lineY1, lineX, lineY3, lineY2, hiloPen);
							}
						}
					}
					
					if (closeMarker != null)
					{
						if (closeMarker.IsVisible)
						{
							// close line
							var lineX = closeMarker.LeftMargin;
							var lineY1 = closeMarker.TopMargin;
							var lineY2 = closeMarker.RightMargin;
							var lineY3 = closeMarker.BottomMargin;
							
							Line closePen = this.styleProvider.ResolveHighLowCloseLine(series, seriesIndex, plotID);
							
							if (area2D.Vertical)
							{
								ChartDrawingHelpers.DrawClippedLine(g, lineX, lineY1, lineY2, lineY3, closePen);
							}
							else
							{
								ChartDrawingHelpers.DrawClippedLine(g, lineY1, lineX, lineY3, lineY2, closePen);
							}
						}
					}
#endregion
				}
			}
			
			// Only the first paint of the series records its error bars.
			if (!seriesLayoutLines.ContainsKey(series))
			{
				seriesLayoutLines.Add(series, layoutData.ErrorBars.ToArray());
			}
			
			g.Restore(graphicsState);
		}
		
		/// <summary>
		/// Rebuilds the layout and draws each stored label. The text is fetched again for the
		/// category's value index.
		/// </summary>
		private void PaintHighLowCloseLabels(Graphics g, PlotContext layout, YPlotArea area2D, HighLowCloseSeries series, int seriesIndex)
		{
			HighLowLayoutData layoutData = this.BuildHighLowClosePoints(g, layout, area2D, series, seriesIndex);
			
			SeriesLabelRenderer textLayout = new SeriesLabelRenderer(false);
			textLayout.IsActive = this.AntiAlias;
			textLayout.FontScale = this.lineScale;
			
			int length = layoutData.Count;
            for (int i = 0; i < length; i++)
			{
				PaddedTextElement textElement = layoutData.PaddedTexts[i];
				SelectableMarker hiLoMarker = layoutData.UpperBars[i];
				SelectableMarker closeMarker = layoutData.LowerBars[i];
				
				if (textElement != null)
				{
					//Text
					if (hiLoMarker.IsVisible || closeMarker.IsVisible)
					{
						int valueIndex = (layout.Scale.UseDateValues ? layout.Scale.Indexes[i] : i);
						bool isDateTimeType;
						string text = ChartHelpers.GetPlotPointText(area2D, series, valueIndex, out isDateTimeType);
						textLayout.DrawSeriesLabel(g, textElement, text, this.styleProvider, series, seriesIndex, valueIndex, isDateTimeType);
					}
				}
			}
		}
	}
}
