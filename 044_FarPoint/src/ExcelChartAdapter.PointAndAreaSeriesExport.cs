internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime {
	/// <summary>
	/// Returns null when point is null; otherwise it builds a new cache with the data ranges first
	/// and the styling after. The cache is stamped with the current seriesIndex, and this method
	/// does not advance that index. Per-point overrides are attached only when at least one exists.
	/// </summary>
	private FarPoint.Excel.SeriesCache BuildPointSeriesCache(short sheetId, bool is2007, FarPoint.Win.Chart.PointSeries point) {
		FarPoint.Excel.SeriesCache point2 = null;
		if ((point != null)) {
			point2 = new FarPoint.Excel.SeriesCache();
			this.FillPointSeriesData(sheetId, is2007, point2, point);
			point2.SeriesIndex = this.seriesIndex;
			point2.VaryColors = point.VaryColors;
			point2.GapDepth = point.GapDepth;
			point2.DropLine = point.DropLinesVisible;
			point2.DropLineBorder = this.ConvertBorderLine(point.DropLinesLine);
			// The series border is always replaced by a new BorderLine whose style is LineStyle 5,
			// whatever the point series itself specifies. The point series' own border and fill go
			// to the marker border and marker fill instead.
			point2.SeriesPattern.Border = new FarPoint.Excel.BorderLine();
			point2.SeriesPattern.Border.Style = ((FarPoint.Excel.LineStyle)(5));
			point2.SeriesPattern.MarkerBorder = this.ConvertBorderLine(point.PointBorder);
			point2.SeriesPattern.MarkerFill = this.ConvertFill(point.PointFill);
			int size;
			// GetMarkerType returns the marker type and hands back the marker size through the out
			// parameter. That size is stored in MarkSize on the next line.
			point2.SeriesPattern.LineMarker = this.GetMarkerType(point.PointMarker, out size);
			point2.SeriesPattern.MarkSize = size;
			// Each per-point pattern starts as a clone of SeriesPattern. So the marker settings
			// above must already be in place; if this call moved earlier, each point would lose
			// the series marker border, fill and type.
			System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> patterns = this.BuildPointDataPatterns(point, point2.SeriesPattern);
			// The helper returns null when the series is hidden or has no per-point styles, and an
			// empty dictionary when Count is 0. In both cases DataPointPattern keeps its default.
			if (patterns != null && patterns.Count > 0) {
				point2.DataPointPattern = patterns;
			}
			// The label content flags and the separator are copied only when labels are visible.
			// Text direction, rotation and number format below are copied in every case.
			if (point.LabelVisible) {
				point2.ShowValuesOnLabels = point.LabelContainsValue;
				point2.ShowSeriesNameOnLabels = point.LabelContainsSeriesName;
				point2.ShowCatogryNameOnLabels = point.LabelContainsCategoryName;
				point2.LabelSeparator = point.LabelSeparator;
			}
			point2.LabelTextDirection = this.ToVerticalTextType(point.LabelTextDirection);
			point2.LabelTextRotationAngle = point.LabelRotationAngle;
			this.SetLabelFormat(point.LabelFormatter, point.LabelNumberFormat, point.LabelNegativeRed, point2);
		}
		return point2;
	}
	/// <summary>
	/// Copies the name, the name source, the category names and the values, placing the values at
	/// index 0. When point is null it does nothing, and the cache keeps its defaults.
	/// </summary>
	private void FillPointSeriesData(short sheetId, bool is2007, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.PointSeries point) {
		if ((point != null)) {
			serieses.SeriesName = point.SeriesName;
			this.SetSeriesNameSource(sheetId, is2007, ((object)(point.SeriesNameDataSource)), serieses);
			this.SetCategoryNames(sheetId, is2007, point.CategoryNames, serieses);
			this.SetValues(sheetId, is2007, 0, point.Values, serieses);
		}
	}
	/// <summary>
	/// Returns null for a null or hidden series, or when it has no per-point border, fill or marker
	/// lists. Otherwise it holds one entry per data point, keyed 0 to Count-1. For example, with
	/// Count 3 and one entry in PointFills, point 0 gets that converted fill, and points 1 and 2
	/// keep the fill they inherit from the series pattern.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> BuildPointDataPatterns(FarPoint.Win.Chart.PointSeries point, FarPoint.Excel.Pattern pt) {
		System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> result = null;
		if ((point != null)) {
			if (((FarPoint.Win.Chart.Series)(point)).Visible) {
				if (this.HasPointStyles(point)) {
					result = new System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern>();
					for (int i = 0; (i < ((FarPoint.Win.Chart.Series)(point)).Count); i++) {
						// Each point gets its own clone, so its overrides never change the shared
						// series pattern or another point's entry. When pt is null, a blank
						// Pattern is used in its place.
						FarPoint.Excel.Pattern newPt = ((pt != null)
									? pt.Clone()
									: new FarPoint.Excel.Pattern());
						FarPoint.Excel.BorderLine bl = this.GetPointBorder(point, i);
						FarPoint.Excel.FillInfo fi = this.GetPointFill(point, i);
						FarPoint.Win.Chart.BuiltinMarker bm = this.GetPointMarker(point, i);
						if ((bl != null)) {
							newPt.MarkerBorder = bl;
						}
						if ((fi != null)) {
							newPt.MarkerFill = fi;
						}
						// Only a BuiltinMarker replaces the inherited marker type and size. When
						// there is no marker for this index, the point keeps the series marker.
						if ((bm != null)) {
							int size;
							newPt.LineMarker = this.GetMarkerType(bm, out size);
							newPt.MarkSize = size;
						}
						result.Add(i, newPt);
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// True as soon as any one of the three per-point style lists has an entry.
	/// </summary>
	private bool HasPointStyles(FarPoint.Win.Chart.PointSeries point) {
		if ((((point.PointBorders.Count > 0)
					|| (point.PointFills.Count > 0))
					|| (point.PointMarkers.Count > 0))) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Gives null once i is past the end of PointBorders, so a list shorter than the point count
	/// leaves the later points with the series border.
	/// </summary>
	private FarPoint.Excel.BorderLine GetPointBorder(FarPoint.Win.Chart.PointSeries point, int i) {
		FarPoint.Excel.BorderLine result = null;
		if ((i < point.PointBorders.Count)) {
			result = this.ConvertBorderLine(point.PointBorders[i]);
		}
		return result;
	}
	/// <summary>
	/// Gives null once i is past the end of PointFills, so the later points keep the series fill.
	/// </summary>
	private FarPoint.Excel.FillInfo GetPointFill(FarPoint.Win.Chart.PointSeries point, int i) {
		FarPoint.Excel.FillInfo result = null;
		if ((i < point.PointFills.Count)) {
			result = this.ConvertFill(point.PointFills[i]);
		}
		return result;
	}
	/// <summary>
	/// Gives null for an index past the list, for a null entry, or for a marker that is not a
	/// BuiltinMarker. Each of these cases leaves the inherited marker unchanged.
	/// </summary>
	private FarPoint.Win.Chart.BuiltinMarker GetPointMarker(FarPoint.Win.Chart.PointSeries point, int i) {
		FarPoint.Win.Chart.BuiltinMarker result = null;
		if ((((i < point.PointMarkers.Count)
					&& (point.PointMarkers[i] != null))
					&& (point.PointMarkers[i] is FarPoint.Win.Chart.BuiltinMarker))) {
			result = (point.PointMarkers[i] as FarPoint.Win.Chart.BuiltinMarker);
		}
		return result;
	}
	/// <summary>
	/// The area cache is built first. It is kept only when its YAxisId is one of the known y-axis
	/// ids, and it goes to serieses when that axis is the primary one, when show3D is set, or when
	/// HasPieOrRadarArea is true. In every other case it goes to serieses2.
	/// </summary>
	private void AddAreaSeries(short sheetId, bool is2007, FarPoint.Win.Chart.AreaSeries area, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((area != null)) {
			FarPoint.Excel.SeriesCache serie = this.BuildAreaSeriesCache(sheetId, is2007, area);
			if ((((serie != null)
						&& (0 < this.yAxisIds.Count))
						&& this.yAxisIds.Contains(area.YAxisId))) {
				// SeriesType is set to the numeric value 12 only after the axis check passes, so a
				// discarded cache is never given a type.
				serie.SeriesType = ((FarPoint.Excel.SeriesType)(12));
				if (((area.YAxisId == this.primaryYAxisId)
							|| (this.show3D
							|| this.HasPieOrRadarArea()))) {
					serieses.Add(serie);
				}
				else {
					serieses2.Add(serie);
				}
				// seriesIndex advances only for a series that was added, so a skipped series does
				// not use up an index. BuildAreaSeriesCache has already read the old value.
				this.seriesIndex++;
			}
		}
	}
	/// <summary>
	/// A hidden stacked group exports nothing. Each child AreaSeries that is non-null and has data
	/// becomes its own cache, but the axis check and the list choice use the group's YAxisId rather
	/// than the child's. For example, with three qualifying children and seriesIndex at 4, the
	/// children get 4, 5 and 6, and the next series starts at 7.
	/// </summary>
	private void AddStackedAreaSeries(short sheetId, bool is2007, FarPoint.Win.Chart.StackedAreaSeries area, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((area != null)) {
			if (((FarPoint.Win.Chart.Series)(area)).Visible) {
				foreach (FarPoint.Win.Chart.AreaSeries serie in area.Series) {
					if ((((serie != null)
								&& this.HasSeriesData(serie)))) {
						FarPoint.Excel.SeriesCache series = this.BuildAreaSeriesCache(sheetId, is2007, serie);
						if ((((series != null)
									&& (0 < this.yAxisIds.Count))
									&& this.yAxisIds.Contains(area.YAxisId))) {
							// Percent chooses the series type: value 14 when set, value 13 when
							// not.
							series.Percent = area.Percent;
							series.SeriesType = (area.Percent
										? ((FarPoint.Excel.SeriesType)(14))
										: ((FarPoint.Excel.SeriesType)(13)));
							// The group's GapDepth overwrites the child's own GapDepth, which
							// BuildAreaSeriesCache set a moment earlier.
							series.GapDepth = area.GapDepth;
							if (((area.YAxisId == this.primaryYAxisId)
										|| (this.show3D
										|| this.HasPieOrRadarArea()))) {
								serieses.Add(series);
							}
							else {
								serieses2.Add(series);
							}
							this.seriesIndex++;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Builds a pair of caches that share the type value 13 and take consecutive indices. For
	/// example, with seriesIndex at 5, high gets 5 and low gets 6. The name, categories, styling,
	/// drop lines and per-point patterns go only on high; low receives just its values and the
	/// label flags. Both caches are built even when the axis check later rejects them, in which
	/// case they are dropped.
	/// </summary>
	private void AddHighLowAreaSeries(short sheetId, bool is2007, FarPoint.Win.Chart.HighLowAreaSeries highLow, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((highLow != null)) {
			FarPoint.Excel.SeriesCache high = new FarPoint.Excel.SeriesCache();
			FarPoint.Excel.SeriesCache low = new FarPoint.Excel.SeriesCache();
			high.SeriesIndex = this.seriesIndex;
			low.SeriesIndex = (this.seriesIndex + 1);
			high.SeriesType = (low.SeriesType = ((FarPoint.Excel.SeriesType)(13)));
			this.FillHighLowAreaData(sheetId, is2007, high, low, highLow);
			high.GapDepth = (low.GapDepth = highLow.GapDepth);
			high.DropLine = highLow.DropLinesVisible;
			high.DropLineBorder = this.ConvertBorderLine(highLow.DropLinesLine);
			// is2007 selects BuildPatternWithDefaultBorder; otherwise BuildPattern builds the
			// pattern from the same area border and fill.
			if (is2007) {
				high.SeriesPattern = this.BuildPatternWithDefaultBorder(is2007, highLow.AreaBorder, highLow.AreaFill);
			}
			else {
				high.SeriesPattern = this.BuildPattern(highLow.AreaBorder, highLow.AreaFill);
			}
			// The per-point patterns are cloned from high's series pattern and attached only to
			// high.
			System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> patterns = this.BuildHighLowAreaDataPatterns(highLow, high.SeriesPattern);
			if (patterns != null && patterns.Count > 0) {
				high.DataPointPattern = patterns;
			}
			// The value flag is split between the two caches, high showing high values and low
			// showing low values. Series name, category name and separator are shared by both.
			if (highLow.LabelVisible) {
				high.ShowValuesOnLabels = highLow.LabelContainsHighValue;
				low.ShowValuesOnLabels = highLow.LabelContainsLowValue;
				high.ShowSeriesNameOnLabels = (low.ShowSeriesNameOnLabels = highLow.LabelContainsSeriesName);
				high.ShowCatogryNameOnLabels = (low.ShowCatogryNameOnLabels = highLow.LabelContainsCategoryName);
				high.LabelSeparator = (low.LabelSeparator = highLow.LabelSeparator);
			}
			if (((0 < this.yAxisIds.Count)
						&& this.yAxisIds.Contains(highLow.YAxisId))) {
				if (((highLow.YAxisId == this.primaryYAxisId)
							|| (this.show3D
							|| this.HasPieOrRadarArea()))) {
					serieses.Add(high);
					serieses.Add(low);
				}
				else {
					serieses2.Add(high);
					serieses2.Add(low);
				}
				// The index advances by two only when the pair was added, so the next series
				// starts after the low cache.
				this.seriesIndex += 2;
			}
		}
	}
	/// <summary>
	/// Returns null for a null area. The cache reads seriesIndex without advancing it, so the
	/// callers increment it after adding. Per-point patterns are cloned from the series pattern
	/// built here.
	/// </summary>
	private FarPoint.Excel.SeriesCache BuildAreaSeriesCache(short sheetId, bool is2007, FarPoint.Win.Chart.AreaSeries area) {
		FarPoint.Excel.SeriesCache result = null;
		if ((area != null)) {
			result = new FarPoint.Excel.SeriesCache();
			this.FillAreaSeriesData(sheetId, is2007, result, area);
			result.SeriesIndex = this.seriesIndex;
			result.GapDepth = area.GapDepth;
			if (is2007) {
				result.SeriesPattern = this.BuildPatternWithDefaultBorder(is2007, area.AreaBorder, area.AreaFill);
			}
			else {
				result.SeriesPattern = this.BuildPattern(area.AreaBorder, area.AreaFill);
			}
			// This must follow the SeriesPattern assignment above, because both branches replace
			// the pattern object and would discard an earlier SmoothLine setting.
			result.SeriesPattern.SmoothLine = area.SmoothedLine;
			result.DropLine = area.DropLinesVisible;
			result.DropLineBorder = this.ConvertBorderLine(area.DropLinesLine);
			// Unlike the point path, this assigns the result directly, so DataPointPattern can end
			// up null or empty.
			result.DataPointPattern = this.BuildAreaDataPatterns(area, result.SeriesPattern);
			if (area.LabelVisible) {
				result.ShowValuesOnLabels = area.LabelContainsValue;
				result.ShowSeriesNameOnLabels = area.LabelContainsSeriesName;
				result.ShowCatogryNameOnLabels = area.LabelContainsCategoryName;
				result.LabelSeparator = area.LabelSeparator;
			}
			result.LabelTextDirection = this.ToVerticalTextType(area.LabelTextDirection);
			result.LabelTextRotationAngle = area.LabelRotationAngle;
			this.SetLabelFormat(area.LabelFormatter, area.LabelNumberFormat, area.LabelNegativeRed, result);
			// Error bars are exported only when area.sib exists and is not empty. The entry at
			// index -1 is converted, and the result is stored as a one-element array.
			if (((area.sib != null)
						&& !(area.sib.IsEmpty))) {
				FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBars1 = this.ConvertErrorBars(area.sib[-1]);
				// Every error-bar conversion in this file clears errDir before the bars are
				// stored.
				errBars1.errDir = null;
				result.ErrorBars = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars[] { errBars1 };
			}
		}
		return result;
	}
	/// <summary>
	/// Same data steps as the point version, with the values placed at index 0. A null area is
	/// skipped.
	/// </summary>
	private void FillAreaSeriesData(short sheetId, bool is2007, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.AreaSeries area) {
		if ((area != null)) {
			serieses.SeriesName = area.SeriesName;
			this.SetSeriesNameSource(sheetId, is2007, ((object)(area.SeriesNameDataSource)), serieses);
			this.SetCategoryNames(sheetId, is2007, area.CategoryNames, serieses);
			this.SetValues(sheetId, is2007, 0, area.Values, serieses);
		}
	}
	/// <summary>
	/// This method has no null check, so area must be non-null; AddHighLowAreaSeries checks that
	/// before calling. The low cache receives only the LowValues range, with no name or categories
	/// of its own.
	/// </summary>
	private void FillHighLowAreaData(short sheetId, bool is2007, FarPoint.Excel.SeriesCache high, FarPoint.Excel.SeriesCache low, FarPoint.Win.Chart.HighLowAreaSeries area) {
		high.SeriesName = area.SeriesName;
		this.SetSeriesNameSource(sheetId, is2007, ((object)(area.SeriesNameDataSource)), high);
		this.SetCategoryNames(sheetId, is2007, area.CategoryNames, high);
		this.SetValues(sheetId, is2007, 0, area.HighValues, high);
		this.SetValues(sheetId, is2007, 0, area.LowValues, low);
	}
	/// <summary>
	/// Works like the point version, but each override goes to the pattern's Border and Fill rather
	/// than to its marker settings. It returns null for a null or hidden series, or one without
	/// per-point borders or fills.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> BuildAreaDataPatterns(FarPoint.Win.Chart.AreaSeries area, FarPoint.Excel.Pattern pt) {
		System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> result = null;
		if ((area != null)) {
			if (((FarPoint.Win.Chart.Series)(area)).Visible) {
				if (this.HasAreaStyles(area)) {
					result = new System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern>();
					for (int i = 0; (i < ((FarPoint.Win.Chart.Series)(area)).Count); i++) {
						FarPoint.Excel.Pattern newPt = ((pt != null)
									? pt.Clone()
									: new FarPoint.Excel.Pattern());
						FarPoint.Excel.BorderLine bl = this.GetAreaBorder(area, i);
						FarPoint.Excel.FillInfo fi = this.GetAreaFill(area, i);
						if ((bl != null)) {
							newPt.Border = bl;
						}
						if ((fi != null)) {
							newPt.Fill = fi;
						}
						result.Add(i, newPt);
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// True when either per-point list, borders or fills, has at least one entry.
	/// </summary>
	private bool HasAreaStyles(FarPoint.Win.Chart.AreaSeries area) {
		if (((area.AreaBorders.Count > 0)
					|| (area.AreaFills.Count > 0))) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Gives null past the end of AreaBorders, so the later points keep the cloned series border.
	/// </summary>
	private FarPoint.Excel.BorderLine GetAreaBorder(FarPoint.Win.Chart.AreaSeries area, int i) {
		FarPoint.Excel.BorderLine result = null;
		if ((i < area.AreaBorders.Count)) {
			result = this.ConvertBorderLine(area.AreaBorders[i]);
		}
		return result;
	}
	/// <summary>
	/// Gives null past the end of AreaFills, so the later points keep the cloned series fill.
	/// </summary>
	private FarPoint.Excel.FillInfo GetAreaFill(FarPoint.Win.Chart.AreaSeries area, int i) {
		FarPoint.Excel.FillInfo result = null;
		if ((i < area.AreaFills.Count)) {
			result = this.ConvertFill(area.AreaFills[i]);
		}
		return result;
	}
	/// <summary>
	/// Same scheme as BuildAreaDataPatterns, here reading the high-low area's own border and fill
	/// lists. Each point starts from a clone of pt.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> BuildHighLowAreaDataPatterns(FarPoint.Win.Chart.HighLowAreaSeries area, FarPoint.Excel.Pattern pt) {
		System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern> result = null;
		if ((area != null)) {
			if (((FarPoint.Win.Chart.Series)(area)).Visible) {
				if (this.HasHighLowAreaStyles(area)) {
					result = new System.Collections.Generic.Dictionary<int, FarPoint.Excel.Pattern>();
					for (int i = 0; (i < ((FarPoint.Win.Chart.Series)(area)).Count); i++) {
						FarPoint.Excel.Pattern newPt = ((pt != null)
									? pt.Clone()
									: new FarPoint.Excel.Pattern());
						FarPoint.Excel.BorderLine bl = this.GetHighLowAreaBorder(area, i);
						FarPoint.Excel.FillInfo fi = this.GetHighLowAreaFill(area, i);
						if ((bl != null)) {
							newPt.Border = bl;
						}
						if ((fi != null)) {
							newPt.Fill = fi;
						}
						result.Add(i, newPt);
					}
				}
			}
		}
		return result;
	}
	private bool HasHighLowAreaStyles(FarPoint.Win.Chart.HighLowAreaSeries area) {
		if (((area.AreaBorders.Count > 0)
					|| (area.AreaFills.Count > 0))) {
			return true;
		}
		return false;
	}
	private FarPoint.Excel.BorderLine GetHighLowAreaBorder(FarPoint.Win.Chart.HighLowAreaSeries area, int i) {
		FarPoint.Excel.BorderLine result = null;
		if ((i < area.AreaBorders.Count)) {
			result = this.ConvertBorderLine(area.AreaBorders[i]);
		}
		return result;
	}
	private FarPoint.Excel.FillInfo GetHighLowAreaFill(FarPoint.Win.Chart.HighLowAreaSeries area, int i) {
		FarPoint.Excel.FillInfo result = null;
		if ((i < area.AreaFills.Count)) {
			result = this.ConvertFill(area.AreaFills[i]);
		}
		return result;
	}
	/// <summary>
	/// Merges every qualifying series in the list into one group cache. The first qualifying series
	/// supplies the header, name, categories and CategoryCount, and each later series only appends
	/// values at the running slot idx. For example, if the first series has high, low and close
	/// values, it uses slots 0 to 2; a second series without low values uses slots 3 and 4, and
	/// seriesIndex rises by 5 in total.
	/// </summary>
	private void AddHighLowCloseSeries(short sheetId, bool is2007, System.Collections.Generic.List<FarPoint.Win.Chart.HighLowCloseSeries> highLows, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((highLows != null)) {
			FarPoint.Excel.SeriesCache groupSeries = null;
			FarPoint.Excel.SeriesCache groupSeries2 = null;
			int idx = 0;
			foreach (FarPoint.Win.Chart.HighLowCloseSeries highLow in highLows) {
				if ((((highLow != null)
							&& (0 < this.yAxisIds.Count))
							&& this.yAxisIds.Contains(highLow.YAxisId))) {
					// Only the first series that passes the checks reaches this branch, so the
					// header settings of the later series are ignored.
					if ((groupSeries == null)) {
						groupSeries = new FarPoint.Excel.SeriesCache();
						this.FillHighLowCloseHeader(groupSeries, highLow);
						this.FillStockSeriesCommon(sheetId, is2007, groupSeries, highLow);
						if ((highLow.CategoryNames != null)) {
							groupSeries.CategoryCount = highLow.CategoryNames.Count;
						}
					}
					// prev keeps the slot before the call; the difference afterwards is the number
					// of value lists actually written, which can be 0 to 3. seriesIndex advances
					// by that same amount.
					int prev = idx;
					this.FillHighLowCloseValues(sheetId, is2007, ref idx, groupSeries, highLow);
					prev = (idx - prev);
					this.seriesIndex += prev;
				}
			}
			// The group cache is added only when at least one series passed the checks, and it
			// always goes to serieses.
			if ((groupSeries != null)) {
				serieses.Add(groupSeries);
			}
			if ((groupSeries2 != null)) {
				serieses2.Add(groupSeries2);
			}
		}
	}
	/// <summary>
	/// Works like the high-low-close version, except that each series takes exactly four slots
	/// whether or not its value lists are empty. For example, two series fill slots 0 to 3 and 4 to
	/// 7, and seriesIndex rises by 8.
	/// </summary>
	private void AddOpenHighLowCloseSeries(short sheetId, bool is2007, System.Collections.Generic.List<FarPoint.Win.Chart.OpenHighLowCloseSeries> openHigLowCloses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((openHigLowCloses != null)) {
			FarPoint.Excel.SeriesCache groupSeries = null;
			FarPoint.Excel.SeriesCache groupSeries2 = null;
			int idx = 0;
			foreach (FarPoint.Win.Chart.OpenHighLowCloseSeries open in openHigLowCloses) {
				if ((((open != null)
							&& (0 < this.yAxisIds.Count))
							&& this.yAxisIds.Contains(open.YAxisId))) {
					if ((groupSeries == null)) {
						groupSeries = new FarPoint.Excel.SeriesCache();
						this.FillOpenHighLowCloseHeader(groupSeries, open);
						this.FillStockSeriesCommon(sheetId, is2007, groupSeries, open);
						if ((open.CategoryNames != null)) {
							groupSeries.CategoryCount = open.CategoryNames.Count;
						}
					}
					this.FillOpenHighLowCloseValues(sheetId, is2007, idx, groupSeries, open);
					idx += 4;
					this.seriesIndex += 4;
				}
			}
			if ((groupSeries != null)) {
				serieses.Add(groupSeries);
			}
			if ((groupSeries2 != null)) {
				serieses2.Add(groupSeries2);
			}
		}
	}
	/// <summary>
	/// Works like the high-low-close version with up to four slots per series. Each series advances
	/// idx and seriesIndex by the number of its non-empty value lists.
	/// </summary>
	private void AddCandlestickSeries(short sheetId, bool is2007, System.Collections.Generic.List<FarPoint.Win.Chart.CandlestickSeries> candleSticks, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses, System.Collections.Generic.List<FarPoint.Excel.SeriesCache> serieses2) {
		if ((candleSticks != null)) {
			FarPoint.Excel.SeriesCache groupSeries = null;
			FarPoint.Excel.SeriesCache groupSeries2 = null;
			int idx = 0;
			foreach (FarPoint.Win.Chart.CandlestickSeries candleStick in candleSticks) {
				if ((((candleStick != null)
							&& (0 < this.yAxisIds.Count))
							&& this.yAxisIds.Contains(candleStick.YAxisId))) {
					if ((groupSeries == null)) {
						groupSeries = new FarPoint.Excel.SeriesCache();
						this.FillCandlestickHeader(groupSeries, candleStick);
						this.FillStockSeriesCommon(sheetId, is2007, groupSeries, candleStick);
						if ((candleStick.CategoryNames != null)) {
							groupSeries.CategoryCount = candleStick.CategoryNames.Count;
						}
					}
					int prev = idx;
					this.FillCandlestickValues(sheetId, is2007, ref idx, groupSeries, candleStick);
					prev = (idx - prev);
					this.seriesIndex += prev;
				}
			}
			if ((groupSeries != null)) {
				serieses.Add(groupSeries);
			}
			if ((groupSeries2 != null)) {
				serieses2.Add(groupSeries2);
			}
		}
	}
	/// <summary>
	/// SeriesIndex takes the current seriesIndex, which is the index of the first value slot
	/// because the header is filled before any values. Type value 22 is used, and Line becomes
	/// HighBorderLine.
	/// </summary>
	private void FillHighLowCloseHeader(FarPoint.Excel.SeriesCache groupSeries, FarPoint.Win.Chart.HighLowCloseSeries highLow) {
		if (((groupSeries != null)
					&& (highLow != null))) {
			groupSeries.SeriesIndex = this.seriesIndex;
			groupSeries.SeriesType = ((FarPoint.Excel.SeriesType)(22));
			groupSeries.GapWidth = highLow.GapWidth;
			groupSeries.HighBorderLine = this.ConvertBorderLine(highLow.Line);
			if (highLow.LabelVisible) {
				// The values are shown when any of the high, low or close flags is set. The
				// non-short-circuit OR reads all three flags.
				groupSeries.ShowValuesOnLabels = ((highLow.LabelContainsHighValue | highLow.LabelContainsLowValue) 
							| highLow.LabelContainsCloseValue);
				groupSeries.ShowSeriesNameOnLabels = highLow.LabelContainsSeriesName;
				groupSeries.ShowCatogryNameOnLabels = highLow.LabelContainsCategoryName;
				groupSeries.LabelSeparator = highLow.LabelSeparator;
			}
			groupSeries.LabelTextDirection = this.ToVerticalTextType(highLow.LabelTextDirection);
			groupSeries.LabelTextRotationAngle = highLow.LabelRotationAngle;
			this.SetLabelFormat(highLow.LabelFormatter, highLow.LabelNumberFormat, highLow.LabelNegativeRed, groupSeries);
		}
	}
	/// <summary>
	/// Sets the name, the name source and the categories on the group cache. The values are added
	/// separately, through ReadStockSeries, one slot at a time.
	/// </summary>
	private void FillStockSeriesCommon(short sheetId, bool is2007, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.YSeries seriesGroup) {
		if (((serieses != null)
					&& (seriesGroup != null))) {
			serieses.SeriesName = seriesGroup.SeriesName;
			this.SetSeriesNameSource(sheetId, is2007, ((object)(seriesGroup.SeriesNameDataSource)), serieses);
			this.SetCategoryNames(sheetId, is2007, seriesGroup.CategoryNames, serieses);
		}
	}
	/// <summary>
	/// idx is both input and output. It enters as the first free slot and leaves one past the last
	/// slot written.
	/// </summary>
	private void FillHighLowCloseValues(short sheetId, bool is2007, ref int idx, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.HighLowCloseSeries seriesGroup) {
		if (((serieses != null)
					&& (seriesGroup != null))) {
			// When sib is not empty, error bars go to the fixed slots idx, idx+1 and idx+2 in
			// high, low, close order. This happens before any values are read and does not depend
			// on which value lists are present.
			if (!(seriesGroup.sib.IsEmpty)) {
				if ((seriesGroup.HighErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.HighErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[idx] = errBar;
				}
				if ((seriesGroup.LowErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.LowErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[(idx + 1)] = errBar;
				}
				if ((seriesGroup.CloseErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.CloseErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[(idx + 2)] = errBar;
				}
			}
			// A value list counts as present when it has items or a DataSource. Each present list
			// takes the next slot, so empty lists leave no gap; for example, with high and close
			// only, these fill idx and idx+1.
			if ((seriesGroup.HighValues != null)) {
				if ((seriesGroup.HighValues.Count > 0
							|| seriesGroup.HighValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.HighValues, serieses);
					idx = (idx + 1);
				}
			}
			if ((seriesGroup.LowValues != null)) {
				if ((seriesGroup.LowValues.Count > 0
							|| seriesGroup.LowValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.LowValues, serieses);
					idx = (idx + 1);
				}
			}
			if ((seriesGroup.CloseValues != null)) {
				if ((seriesGroup.CloseValues.Count > 0
							|| seriesGroup.CloseValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.CloseValues, serieses);
					idx = (idx + 1);
				}
			}
		}
	}
	/// <summary>
	/// Uses type value 23 and the current seriesIndex. HighBorderLine comes from UpLine, or from
	/// DownLine when the UpLine conversion returns null.
	/// </summary>
	private void FillOpenHighLowCloseHeader(FarPoint.Excel.SeriesCache groupSeries, FarPoint.Win.Chart.OpenHighLowCloseSeries open) {
		if (((groupSeries != null)
					&& (open != null))) {
			groupSeries.SeriesType = ((FarPoint.Excel.SeriesType)(23));
			groupSeries.SeriesIndex = this.seriesIndex;
			groupSeries.GapWidth = open.GapWidth;
			groupSeries.HighBorderLine = this.ConvertBorderLine(open.UpLine);
			if ((groupSeries.HighBorderLine == null)) {
				groupSeries.HighBorderLine = this.ConvertBorderLine(open.DownLine);
			}
			FarPoint.Win.Chart.NoLine noline = new FarPoint.Win.Chart.NoLine();
			FarPoint.Win.Chart.NoFill nofill = new FarPoint.Win.Chart.NoFill();
			// The up and down bars are both built from a new NoLine and NoFill with a width of 1f,
			// rather than from the series' own settings.
			groupSeries.UpBarInfo = this.CreateDropBarInfo(noline, nofill, 1f);
			groupSeries.DownBarInfo = this.CreateDropBarInfo(noline, nofill, 1f);
			if (open.LabelVisible) {
				groupSeries.ShowValuesOnLabels = (((open.LabelContainsOpenValue | open.LabelContainsHighValue)
							| open.LabelContainsLowValue) 
							| open.LabelContainsCloseValue);
				groupSeries.ShowSeriesNameOnLabels = open.LabelContainsSeriesName;
				groupSeries.ShowCatogryNameOnLabels = open.LabelContainsCategoryName;
				groupSeries.LabelSeparator = open.LabelSeparator;
			}
		}
	}
	/// <summary>
	/// Writes the open, high, low and close values to the fixed slots idx to idx+3, with no check
	/// for empty lists. idx is passed by value, so the caller moves it on by 4.
	/// </summary>
	private void FillOpenHighLowCloseValues(short sheetId, bool is2007, int idx, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.OpenHighLowCloseSeries seriesGroup) {
		if (((serieses != null)
					&& (seriesGroup != null))) {
			this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.OpenValues, serieses);
			this.ReadStockSeries(sheetId, is2007, (idx + 1), seriesGroup.HighValues, serieses);
			this.ReadStockSeries(sheetId, is2007, (idx + 2), seriesGroup.LowValues, serieses);
			this.ReadStockSeries(sheetId, is2007, (idx + 3), seriesGroup.CloseValues, serieses);
		}
	}
	/// <summary>
	/// Uses type value 24, takes GapDepth and GapWidth from the series, and builds the up and down
	/// bars from their own border and fill. GapWidth is passed as the third argument for both bars.
	/// </summary>
	private void FillCandlestickHeader(FarPoint.Excel.SeriesCache groupSeries, FarPoint.Win.Chart.CandlestickSeries candleStick) {
		if (((groupSeries != null)
					&& (candleStick != null))) {
			groupSeries.SeriesIndex = this.seriesIndex;
			groupSeries.SeriesType = ((FarPoint.Excel.SeriesType)(24));
			// The header also takes SeriesIndex from the current seriesIndex, before any values
			// are written.
			groupSeries.GapDepth = candleStick.GapDepth;
			groupSeries.GapWidth = candleStick.GapWidth;
			groupSeries.UpBarInfo = this.CreateDropBarInfo(candleStick.UpBorder, candleStick.UpFill, candleStick.GapWidth);
			groupSeries.DownBarInfo = this.CreateDropBarInfo(candleStick.DownBorder, candleStick.DownFill, candleStick.GapWidth);
			if (candleStick.LabelVisible) {
				// The values are shown when any of the four value flags is set; all four are
				// evaluated.
				groupSeries.ShowValuesOnLabels = (((candleStick.LabelContainsOpenValue | candleStick.LabelContainsHighValue)
							| candleStick.LabelContainsLowValue) 
							| candleStick.LabelContainsCloseValue);
				groupSeries.ShowSeriesNameOnLabels = candleStick.LabelContainsSeriesName;
				groupSeries.ShowCatogryNameOnLabels = candleStick.LabelContainsCategoryName;
				groupSeries.LabelSeparator = candleStick.LabelSeparator;
			}
			groupSeries.LabelTextDirection = this.ToVerticalTextType(candleStick.LabelTextDirection);
			groupSeries.LabelTextRotationAngle = candleStick.LabelRotationAngle;
			this.SetLabelFormat(candleStick.LabelFormatter, candleStick.LabelNumberFormat, candleStick.LabelNegativeRed, groupSeries);
		}
	}
	/// <summary>
	/// Same pattern as FillHighLowCloseValues, with four series in open, high, low, close order.
	/// idx is advanced by reference once for each value list that is present.
	/// </summary>
	private void FillCandlestickValues(short sheetId, bool is2007, ref int idx, FarPoint.Excel.SeriesCache serieses, FarPoint.Win.Chart.CandlestickSeries seriesGroup) {
		if (((serieses != null)
					&& (seriesGroup != null))) {
			// When sib is not empty, error bars take the fixed slots idx to idx+3 in open, high,
			// low, close order, whichever value lists turn out to be present.
			if (!(seriesGroup.sib.IsEmpty)) {
				if ((seriesGroup.OpenErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.OpenErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[idx] = errBar;
				}
				if ((seriesGroup.HighErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.HighErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[(idx + 1)] = errBar;
				}
				if ((seriesGroup.LowErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.LowErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[(idx + 2)] = errBar;
				}
				if ((seriesGroup.CloseErrorBars != null)) {
					FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ErrBars errBar = this.ConvertErrorBars(seriesGroup.CloseErrorBars);
					errBar.errDir = null;
					serieses.StockErrorBars[(idx + 3)] = errBar;
				}
			}
			// Each list that has items or a DataSource takes the next slot. Empty ones are skipped
			// without leaving a gap.
			if ((seriesGroup.OpenValues != null)) {
				if ((seriesGroup.OpenValues.Count > 0
							|| seriesGroup.OpenValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.OpenValues, serieses);
					idx = (idx + 1);
				}
			}
			if ((seriesGroup.HighValues != null)) {
				if ((seriesGroup.HighValues.Count > 0
							|| seriesGroup.HighValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.HighValues, serieses);
					idx = (idx + 1);
				}
			}
			if ((seriesGroup.LowValues != null)) {
				if ((seriesGroup.LowValues.Count > 0
							|| seriesGroup.LowValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.LowValues, serieses);
					idx = (idx + 1);
				}
			}
			if ((seriesGroup.CloseValues != null)) {
				if ((seriesGroup.CloseValues.Count > 0
							|| seriesGroup.CloseValues.DataSource != null)) {
					this.ReadStockSeries(sheetId, is2007, idx, seriesGroup.CloseValues, serieses);
					idx = (idx + 1);
				}
			}
		}
	}
}
