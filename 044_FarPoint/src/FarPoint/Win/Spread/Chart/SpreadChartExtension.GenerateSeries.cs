/*
 * Turns sheet cell ranges for category names, series names and data values into chart series
 * bindings, and keeps the chart's plot areas and series in step with those ranges. BindSeriesData
 * settles the orientation and checks and splits the ranges. It then reads what the chart already
 * has bound through the indicator adapters and works out how many series the data fills. Finally
 * it builds formula-based SeriesDataField objects for each series, filling existing series first
 * and creating more through CreateAndAddSeries. After binding, TrimSeriesAfter drops series past
 * the computed count, GenerateSeriesNames gives default names to series without a name source, and
 * the layout, label area and chart are refreshed.
 */
namespace FarPoint.Win.Spread.Chart
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using System.Text;

    using FarPoint.Win.Chart;

    using Model;
	using System.Drawing;

	using CE = FarPoint.CalcEngine;

	public partial class SpreadChartExtension
	{
		/// <summary>
		/// Returns the orientation actually used: true means each value field is one data column
		/// and categories run down the rows, false is the transpose. autoCheckByRow lets the
		/// positions of the ranges override the byRow argument, updateLabelArea allows the first
		/// row or column to be taken as categories, and addSeries controls the SeriesExpanded event
		/// and is passed on to CreateAndAddSeries.
		/// </summary>
		private bool BindSeriesData(SpreadChart chart, SheetView sheet, CellRange categoryName, CellRange seriesName, CellRange data, bool autoUpdateRange, bool byRow, bool autoCheckByRow, bool updateLabelArea, bool addSeries)
		{
			//ralraNo14C-146015
			//ralraNo14C-145631
			bool createLabelArea = HasAutomatedLabelArea(chart);

			//ralraNo16C-160468
			//when range and data are all null, just clear the plot areas and return
			if (data == null && seriesName == null && categoryName == null)
			{
				// Nothing is bound in this case, and false is returned as the orientation.
				chart.Model.PlotAreas.Clear();
				return false;
			}

			if (data == null)
				throw new System.ArgumentNullException("data");

			RalraNo spread = null;
			// spread stays null when the chart has no SheetView, and every SeriesDataField built
			// below then receives null.
			if (chart.SheetView != null)
				spread = chart.Parent is RalraNo ? (RalraNo)chart.Parent : sheet.GetFirstOwnerSpread();
			//ralraNo13c-141524
			//spread can be null if chart is not in RalraNo

			//normalize ranges so that rowCount and columnCount is valid
			if (categoryName != null)
			{
				// Each range is rebuilt on this sheet and passed through ToReference before any
				// arithmetic, so the offsets and counts read below come from the rebuilt objects;
				// data and seriesName are later shifted in place when categories are split off.
				categoryName = new SheetCellRange(sheet, categoryName.Row, categoryName.Column, categoryName.RowCount, categoryName.ColumnCount).ToReference();
			}
			if (seriesName != null)
			{
				seriesName = new SheetCellRange(sheet, seriesName.Row, seriesName.Column, seriesName.RowCount, seriesName.ColumnCount).ToReference();
			}
			if (data != null)
			{
				data = new SheetCellRange(sheet, data.Row, data.Column, data.RowCount, data.ColumnCount).ToReference();
			}

			if (autoCheckByRow)
			{
				if (categoryName != null)
				{
					// Example: data B2:D10 with categories in A2:A10 compares columns 1 and 0, so
					// byRow is true and each data column becomes a value field.
					byRow = data.Column != categoryName.Column;
				}
				if (seriesName != null)
				{
					// Series names above the data, such as names in B1:D1 with data from row 2,
					// also give true; a category range and a series name range that disagree on
					// orientation are rejected.
					bool seriesNameByRow = data.Row != seriesName.Row;
					if (categoryName != null && byRow != seriesNameByRow)
					{
						throw new System.Exception(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.InvalidCategoryAndSeriesNameRef"));
					}
					byRow = seriesNameByRow;
				}
				if (categoryName == null && seriesName == null)
				{
					// Without any label ranges the longer side holds the points: a 10 by 3 block
					// gives byRow true, so its three columns become value fields.
					byRow = data.RowCount > data.ColumnCount;
				}
			}

			// The type of any new series comes from the chart's last modified series; surface
			// series are treated as carrying their own category names throughout this method.
			Type seriesType = chart.LastModifiedSeries.GetType();
			bool seriesContainsCategoryNames = HasCategoryNames(seriesType);
			if (typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType))
				seriesContainsCategoryNames = true;

			// With no category range given and a series type that does not hold its own
			// categories, the first column (by row) or the first row of the data becomes the
			// category range, but only when both sides are longer than one cell so that some data
			// remains.
			if (updateLabelArea && categoryName == null && !seriesContainsCategoryNames)
			{
				if (byRow)
				{
					if (data.ColumnCount > 1 && data.RowCount > 1)
					{
						//seperate the first column as category
						categoryName = new CellRange(data.Row, data.Column, data.RowCount, 1);

						// Example: data A1:D10 by row becomes categories A1:A10 and data B1:D10,
						// and a series name row over the same columns drops its first cell so it
						// still lines up with the data.
						++data.Column;
						--data.ColumnCount;

						if (seriesName != null)
						{
							++seriesName.Column;
							--seriesName.ColumnCount;
						}
					}
				}
				else
				{
					if (data.RowCount > 1 && data.ColumnCount > 1)
					{
						//seperate the first row as category
						categoryName = new CellRange(data.Row, data.Column, 1, data.ColumnCount);

						++data.Row;
						--data.RowCount;

						if (seriesName != null)
						{
							++seriesName.Row;
							--seriesName.RowCount;
						}
					}
				}
			}

			// The range is rejected when either dimension is empty.
			if (data.ColumnCount <= 0 || data.RowCount <= 0)
			{
				throw new System.ArgumentException(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.EmptyDataRef"), "data");
			}

			//Check ranges
			CellRange catRangeByRow = null;
			CellRange serRangeByRow = null;
			// The range that must sit directly above the data (same columns, ending at or before
			// data.Row) is checked as catRangeByRow, and the one to its left (same rows, ending at
			// or before data.Column) as serRangeByRow; by row these are the series names above and
			// the categories to the left. In the else branch seriesName is null and
			// seriesContainsCategoryNames is false, so neither check runs.
			if (seriesContainsCategoryNames || autoCheckByRow || seriesName != null)
			{
				catRangeByRow = byRow ? seriesName : categoryName;
				serRangeByRow = byRow ? categoryName : seriesName;
			}
			else
			{
				serRangeByRow = seriesName;
				if (seriesContainsCategoryNames)
				{
					catRangeByRow = categoryName;
				}
				else
				{
					catRangeByRow = null;
				}
			}
			if (catRangeByRow != null)
			{
				// Example by row: data B2:D10 (row 1, column 1, 9 by 3) with names B1:D1 (row 0,
				// column 1, 1 by 3) passes, since the columns match and 0 + 1 does not exceed 1.
				if (catRangeByRow.Column != data.Column || catRangeByRow.ColumnCount != data.ColumnCount
					|| catRangeByRow.Row + catRangeByRow.RowCount > data.Row)
				{
					throw new System.Exception(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.InvalidCategoryAndDataRef"));
				}
			}
			if (serRangeByRow != null)
			{
				if (serRangeByRow.Row != data.Row || serRangeByRow.RowCount != data.RowCount
					|| serRangeByRow.Column + serRangeByRow.ColumnCount > data.Column)
				{
					throw new System.Exception(FarPoint.Win.Spread.DesignTime.RalraNoResource.DesignTimeExceptionStrings.GetString("RalraNo.SpreadChart.InvalidSeriesNameAndDataRef"));
				}
			}

			//Get Indicator
			SheetCellRange xValueRange = null;
			SheetCellRange sNameRange = null;
			SheetCellRange catRange = null;

			int drawnRowCount = 0;

			ChartIndicatorAdapter indicatorAdapter = new ChartIndicatorAdapter(chart);

			// When the existing bindings cannot be combined with the new ranges, all plot areas
			// are dropped and binding starts from scratch. Otherwise the already bound value,
			// series name and category ranges are read from a temporary indicator, which is
			// destroyed once they are read.
			if (!indicatorAdapter.CanCombine(!autoUpdateRange))
			{
				chart.Model.PlotAreas.Clear();
			}
			else
			{
				indicatorAdapter.CreateIndicator();
				xValueRange = indicatorAdapter.CombineData();
				if (xValueRange != null)
					xValueRange = xValueRange.ToReference();
				sNameRange = indicatorAdapter.GetSeriesName();
				if (sNameRange != null)
					sNameRange = sNameRange.ToReference();
				catRange = indicatorAdapter.GetCategory();
				if (catRange != null)
					catRange = catRange.ToReference();
				indicatorAdapter.DestoryIndicator();
			}

			Model.Parser formulaParser = Model.Parser.LocalSupport;

			//draw new plot area
			int seriesCellRangeCount = GetDataRowCount(seriesType);
			// Lines that are already bound (the combined range's columns when autoUpdateRange is
			// set, its rows otherwise) are subtracted from the data lines, so remainDataRangeCount
			// is what is still left to place in series.
			int remainCategoryCount = xValueRange == null ? 0 : (autoUpdateRange ? xValueRange.ColumnCount : xValueRange.RowCount);
			int remainDataRangeCount = (byRow ? data.ColumnCount : data.RowCount) - remainCategoryCount;
			int remainDataRangeLength = 0;

			int seriesCount = GetSeriesCount(chart.Model);
			if (seriesCount > 0)
			{
				Series series = GetSeries(chart.Model, seriesCount - 1);

				SeriesIndicatorAdapter seriesIndicatorAdapter = new SeriesIndicatorAdapter(series);
				IIndicator seriesIndicator = seriesIndicatorAdapter.CreateIndicator();

				int drawnIndicatorRange = 0;
				// The last series' indicator slots fill from the start, so the count of leading
				// non-null entries is how many of its data lines are already bound.
				for (int i = 0, len = seriesIndicator.Data.GetLength(0); i < len; ++i)
				{
					if (seriesIndicator.Data[i] == null)
					{
						break;
					}
					else
					{
						++drawnIndicatorRange;
					}
				}

				// A surface series as the last series owes no lines, so the remaining data is not
				// reduced for it.
				if (series is XYZSurfaceSeries)
				{
					remainDataRangeLength = 0;
				}
				else
				{
					Type type = series.GetType();
					// remainDataRangeLength is how many value lines the last series still lacks.
					// Example: a type with data row count 3 and no category names, with one slot
					// filled, gives 3 - 1 - 1 = 1, and that line is taken from the remaining data
					// before new series are counted.
					remainDataRangeLength = GetDataRowCount(type) - drawnIndicatorRange;
					bool seriesContainsCategory = HasCategoryNames(type);
					if (!seriesContainsCategory)
						remainDataRangeLength--;
				}
				remainDataRangeCount -= remainDataRangeLength;

				seriesIndicatorAdapter.DestoryIndicator();
			}

			// Ceiling division of the remaining lines by the number of value fields per new
			// series. Example: 5 remaining lines and a data row count of 3 without category names
			// give (5 + 2 - 1) / 2 = 3 new series. The variable-width case is given one series
			// here.
			int newSeriesCount = seriesCellRangeCount == -1 ? 1 : ((remainDataRangeCount + (seriesContainsCategoryNames ? seriesCellRangeCount : seriesCellRangeCount - 1) - 1) / (seriesContainsCategoryNames ? seriesCellRangeCount : seriesCellRangeCount - 1));

			//XYZSurfaceSeries dows not support(categories + seriesName) data format, on such a condition when there
			//are more than one separate series, UC must make the last serie as XYZSurface
			if (seriesCellRangeCount == -1)
			{
				// When the chart already ends with a surface series, variable-width data is merged
				// into it and no series is added.
				int separateSeriesCount = chart.GetSeriesCountInternal();
				if (separateSeriesCount > 0 && chart.GetSeries(separateSeriesCount - 1) is XYZSurfaceSeries)
					newSeriesCount = 0;
			}

			// A negative count means the already bound range reaches past the new data. The loop
			// walks the existing series from the last, counting one removal per series until the
			// excess is used up, and adds one back if the last subtraction overshot. Example: 5
			// bound rows over 2 data rows leave an excess of 3; two series of 2 lines each bring
			// it to 1 and then -1, so the result is -1 and one series is dropped.
			if (newSeriesCount < 0)
			{
				newSeriesCount = 0;
				int tmpCount = byRow ? (autoUpdateRange ? xValueRange.ColumnCount : xValueRange.RowCount) - data.ColumnCount : (autoUpdateRange ? xValueRange.ColumnCount : xValueRange.RowCount) - data.RowCount;
				for (int i = seriesCount - 1; i >= 0; --i)
				{
					if (tmpCount <= 0)
						break;

					newSeriesCount--;
					tmpCount -= GetDataRowCount(GetSeries(chart.Model, i).GetType());
				}
				if (tmpCount < 0)
					newSeriesCount++;
			}

			//special case if there is only one surface series and the new series is a surface series too
			if (seriesCount == 1)
			{
				// A single surface series rebound as a surface series is refilled in place and no
				// series is added.
				if (GetSeries(chart.Model, 0) is XYZSurfaceSeries
					&& seriesType == typeof(XYZSurfaceSeries))
					newSeriesCount = 0;
			}

			// From here newSeriesCount is the total number of series to keep, with existing series
			// first.
			newSeriesCount += seriesCount;

			bool r1c1ReferenceStyle = sheet.ReferenceStyle == ReferenceStyle.R1C1;
			object dataModel = sheet.DataModel;

			//ralraNo14C-144004
			//load data model
			if (dataModel is IGroupSupport)
				dataModel = ((IGroupSupport)dataModel).TargetModel;
			if (!(dataModel is INameSupport))
				dataModel = null;

			SeriesDataField categoryDataField = null;
			//set category
			if (categoryName != null)
			{
				//begin setting cat range
				CE.ExternalRangeExpression catRangeExp
					= new CE.ExternalRangeExpression(dataModel, categoryName.Row, categoryName.Column, categoryName.RowCount, categoryName.ColumnCount);

				// The range is turned into formula text relative to cell 0,0, in R1C1 or A1 form
				// to match the sheet; the same pattern produces every name and value formula
				// below.
				String catValue = formulaParser.Unparse(catRangeExp, 0, 0, r1c1ReferenceStyle);
				categoryDataField = new SeriesDataField(spread, "DataFieldCategoryName", catValue, SegmentDataType.Text);
				categoryDataField.DataOrientation = byRow ? DataOrientation.Vertical : DataOrientation.Horizontal;
			}

			SeriesDataField seriesNameDataField = null;
			int separateSeriesCount3 = GetSeriesCount(chart.Model);
			int remainCount = 0;
			int totalCount = byRow ? data.ColumnCount : data.RowCount;
			if (!seriesContainsCategoryNames && categoryDataField != null)
				categoryDataField.DataType = SegmentDataType.AutoIndex;
			// Existing series are refilled first and in order, and remainCount tracks the data
			// lines they use. Once those lines reach the width of the data, the loop stops and
			// newSeriesCount is cut to the series actually bound, so TrimSeriesAfter removes the
			// rest.
			for (int i = 0; i < newSeriesCount; ++i)
			{
				if (remainCount >= totalCount)
				{
					newSeriesCount = i;
					break;
				}

				Series currentSeries = i < separateSeriesCount3 ? GetSeries(chart.Model, i) : null;
				if (currentSeries != null)
				{
					Type seriesType4 = currentSeries.GetType();
					seriesCellRangeCount = GetDataRowCount(seriesType4);

					// An existing surface series keeps its current number of value lines, and if
					// it is the last series to fill it also takes every line that is left over.
					if (seriesCellRangeCount == -1)
					{
						seriesCellRangeCount = ((XYZSurfaceSeries)currentSeries).Values.Count;
						if (i == newSeriesCount - 1)
						{
							seriesCellRangeCount += remainDataRangeCount;
						}
					}
					remainCount += seriesCellRangeCount;
					// Types without category names use one line fewer here, matching the number of
					// value fields built for them below.
					if (!HasCategoryNames(seriesType4) && !typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType4))
						remainCount--;
				}
				else
				{
					seriesCellRangeCount = GetDataRowCount(seriesType);
				}

				SeriesDataSource dataSource = CreateSeriesDataSource(currentSeries, chart);

				SeriesDataField sNameSegmentData = null;
				seriesNameDataField = null;

				if (i < separateSeriesCount3)
				{
					if (seriesName != null)
					{
						if (dataSource != null)
						{
							sNameSegmentData = dataSource.SeriesName;
						}
						// An existing name source is reused only when its first segment is a sheet
						// range; any other kind is set to null and rebuilt from seriesName.
						if (seriesName != null && sNameSegmentData != null && !(sNameSegmentData.Segments[0] is SheetCellRange))
							sNameSegmentData = null;
						if (sNameSegmentData == null || sNameSegmentData.Segments[0] is SheetCellRange)
						{
							SheetCellRange xRange = sNameSegmentData == null ? null : (SheetCellRange)sNameSegmentData.Segments[0];
							Type type2 = GetSeries(chart.Model, i).GetType();
							// When autoUpdateRange equals byRow, the old name range keeps its
							// shape and is moved by the offset between the new seriesName origin
							// and the previously bound name origin. A series without a name range
							// gets a range one cell wide at drawnRowCount, and drawnRowCount then
							// advances by this series' line count.
							if (autoUpdateRange == byRow)
							{
								if (xRange == null)
								{
									if (autoUpdateRange)
									{
										xRange = new SheetCellRange(sheet, 0, drawnRowCount, seriesName.RowCount, 1);
									}
									else
									{
										xRange = new SheetCellRange(sheet, drawnRowCount, 0, 1, seriesName.ColumnCount);

									}
									drawnRowCount += seriesCellRangeCount;
									if (!SpreadChartExtension.Instance.HasCategoryNames(type2) && !typeof(XYZSurfaceSeries).IsAssignableFrom(type2))
										drawnRowCount--;
								}
								else
								{
									if (autoUpdateRange)
									{
										xRange.RowCount = seriesName.RowCount;
									}
									else
									{
										xRange.ColumnCount = seriesName.ColumnCount;
									}
								}

								// Example: a name at row 0, with the old bound name range at row 0
								// and a new seriesName at row 4, moves to row 4.
								xRange.Row += seriesName.Row - (sNameRange == null ? 0 : sNameRange.Row);
								xRange.Column += seriesName.Column - (sNameRange == null ? 0 : sNameRange.Column);
							}
							else
							{
								if (xRange == null)
								{
									xRange = new SheetCellRange(sheet, 0, 0, 0, 0);
								}

								bool seriesContainsCategoryNames5 = HasCategoryNames(type2) || typeof(XYZSurfaceSeries).IsAssignableFrom(type2);

								// Otherwise the name range is transposed: its old row offset from
								// the bound name range becomes a column offset from seriesName, or
								// the reverse. Without a bound name range, the offset is this
								// series' starting line, remainCount minus its own width. Example:
								// the second of two series with one value field each has
								// remainCount 2 and lands one column right of seriesName.
								if (byRow)
								{
									xRange.Column = xRange.Row - (sNameRange == null ? -(remainCount - (seriesContainsCategoryNames5 ? seriesCellRangeCount : seriesCellRangeCount - 1)) : sNameRange.Row) + seriesName.Column;
									xRange.ColumnCount = 1;
									xRange.Row = seriesName.Row;
									xRange.RowCount = seriesName.RowCount;
								}
								else
								{
									xRange.Row = xRange.Column - (sNameRange == null ? -(remainCount - (seriesContainsCategoryNames5 ? seriesCellRangeCount : seriesCellRangeCount - 1)) : sNameRange.Column) + seriesName.Row;
									xRange.RowCount = 1;
									xRange.Column = seriesName.Column;
									xRange.ColumnCount = seriesName.ColumnCount;
								}
							}

							CE.ExternalRangeExpression sNameRangeExp = new CE.ExternalRangeExpression(dataModel, xRange.Row, xRange.Column, xRange.RowCount, xRange.ColumnCount);
							String sNameValue = formulaParser.Unparse(sNameRangeExp, 0, 0, r1c1ReferenceStyle);

							seriesNameDataField = new SeriesDataField(spread, "DataFieldSeriesName", sNameValue, SegmentDataType.Text);
						}
						else
						{
							seriesNameDataField = new SeriesDataField(spread, "DataFieldSeriesName", sNameSegmentData.Formula, SegmentDataType.Text);
						}
					}
				}
				else
				{
					if (seriesCellRangeCount == -1)
					{
						// A new variable-width series takes all remaining data lines.
						seriesCellRangeCount = remainDataRangeCount;
					}

					if (seriesName != null)
					{
						CE.ExternalRangeExpression exp = null;

						// The name cell of a new series is offset past the lines used by existing
						// series, plus one value-field block for each earlier new series. Example:
						// names B1:D1 by row, remainCount 0 and one value field per series place
						// the third new series at D1.
						if (byRow)
						{
							exp = new CE.ExternalRangeExpression(dataModel,
								seriesName.Row,
								seriesName.Column + remainCount + (i - separateSeriesCount3) * (seriesContainsCategoryNames ? seriesCellRangeCount : seriesCellRangeCount - 1),
								seriesName.RowCount, 1);
						}
						else
						{
							exp = new CE.ExternalRangeExpression(dataModel,
								seriesName.Row + remainCount + (i - separateSeriesCount3) * (seriesContainsCategoryNames ? seriesCellRangeCount : seriesCellRangeCount - 1),
								seriesName.Column,
								1, seriesName.ColumnCount);
						}

						string nameValue = formulaParser.Unparse(exp, 0, 0, r1c1ReferenceStyle);
						seriesNameDataField = new SeriesDataField(spread, "DataFieldSeriesName", nameValue, SegmentDataType.Text);
					}
				}


				CE.ExternalRangeExpression dataRangeExp = null;
				// Here the whole data range becomes one value field. The chart is reduced to its
				// first plot area and first series, and each of them is replaced when its type
				// differs from the one needed.
				if (seriesCellRangeCount == -1)
				{
					seriesCellRangeCount = this.GetDataRowCount(currentSeries.GetType());
					//value
					dataRangeExp = new CE.ExternalRangeExpression(dataModel, data.Row, data.Column, data.RowCount, data.ColumnCount);
					string valueStr = formulaParser.Unparse(dataRangeExp, 0, 0, r1c1ReferenceStyle);
					SeriesDataField xDataField2 = new SeriesDataField(spread, "DataFieldValue", valueStr);

					// The loop stops at index 1, so only the first plot area is kept.
					for (int i2 = chart.Model.PlotAreas.Count - 1; i2 > 0; --i2)
					{
						chart.Model.PlotAreas.RemoveAt(i2);
					}

					PlotArea plotArea = CreatePlotArea(seriesType);
					if (chart.Model.PlotAreas.Count == 0 || chart.Model.PlotAreas[0].GetType() != plotArea.GetType())
					{
						chart.Model.PlotAreas.Clear();
						chart.Model.PlotAreas.Add(plotArea);
						InitPlotArea(plotArea);
					}
					else
					{
						plotArea = chart.Model.PlotAreas[0];
					}
					//remove extra series
					Series outSeries = CreateSeries(seriesType);
					if (plotArea.Series.Count == 0 || plotArea.Series[0].GetType() != seriesType)
					{
						plotArea.Series.Clear();
						plotArea.Series.Add(outSeries);
					}
					else
					{
						// The loop stops at index 1, so only the first series is kept.
						for (int i2 = plotArea.Series.Count - 1; i2 > 0; --i2)
						{
							plotArea.Series.RemoveAt(i2);
						}
						outSeries = plotArea.Series[0];
					}

					SeriesDataSource dataSource4 = new SeriesDataSource(chart.DataSetting, seriesNameDataField, categoryDataField, new SeriesDataField[] { xDataField2 });
					AssignDataSource(outSeries, dataSource4);
				}
				else
				{
					List<SeriesDataField> xDataFields = new List<SeriesDataField>();
					// startRowCol is this series' first data line. For an existing series it is
					// the data start plus the widths of all series before it, with surface series
					// counting their value collections. For a new series it is the data start
					// moved past the already bound lines and past the lines still owed to the last
					// existing series.
					int startRowCol = 0;
					if (byRow)
					{
						startRowCol = data.Column;
					}
					else
					{
						startRowCol = data.Row;
					}

					bool seriesContainsCategoryNames2 = seriesContainsCategoryNames;
					Type type3 = seriesType;

					if (i < separateSeriesCount3 && currentSeries != null)
					{
						for (int k = 0; k < i; ++k)
						{
							Series tmp = GetSeries(chart.Model, k);
							if (tmp is XYZSurfaceSeries)
								startRowCol += ((XYZSurfaceSeries)tmp).Values.Count;
							else
							{
								Type tmp2 = tmp.GetType();
								int tmp3 = GetDataRowCount(tmp2);
								startRowCol += HasCategoryNames(tmp2) ? tmp3 : tmp3 - 1;
							}
						}
						type3 = GetSeries(chart.Model, i).GetType();
						seriesContainsCategoryNames2 = HasCategoryNames(type3) || typeof(XYZSurfaceSeries).IsAssignableFrom(type3);
					}
					else
					{
						startRowCol += xValueRange == null ? 0 : (autoUpdateRange ? xValueRange.ColumnCount : xValueRange.RowCount);
						startRowCol += remainDataRangeLength;
					}

					for (int j = 0; j < (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1); ++j)
					{
						CE.ExternalRangeExpression dataRangeExp2 = null;
						if (byRow)
						{
							// Only new series after the first get a block offset, (i -
							// separateSeriesCount3) times the number of value fields, on top of
							// startRowCol, and a line past the end of the data stops the loop.
							// Example by row: data in columns 1 to 5, no existing series and two
							// value fields per series give series 0 columns 1 and 2, series 1
							// columns 3 and 4, and series 2 column 5, breaking at column 6.
							dataRangeExp2 = new CE.ExternalRangeExpression(dataModel, data.Row, startRowCol
									+ (i > separateSeriesCount3 ? (i - separateSeriesCount3) * (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1) : 0)
									+ j, data.RowCount, 1);
							if (dataRangeExp2.Column >= data.Column + data.ColumnCount)
							{
								break;
							}
						}
						else
						{
							dataRangeExp2 = new CE.ExternalRangeExpression(dataModel,
									startRowCol + (i > separateSeriesCount3 ? (i - separateSeriesCount3) * (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1) : 0) + j
									, data.Column, 1, data.ColumnCount);
							if (dataRangeExp2.Row >= data.Row + data.RowCount)
							{
								break;
							}
						}
						string yValue = formulaParser.Unparse(dataRangeExp2, 0, 0, r1c1ReferenceStyle);

						SeriesDataField yDataField = null;
						// A series of one line uses the plain field name; wider series number
						// their fields from 0.
						if (seriesCellRangeCount == 1)
						{
							yDataField = new SeriesDataField(spread, "DataFieldValue", yValue);
						}
						else
						{
							yDataField = new SeriesDataField(spread, "DataFieldValue" + j, yValue);
						}
						xDataFields.Add(yDataField);
					}

					// When the data runs out before a series has all its value fields, each
					// missing field gets a constant array of 1 whose length is the number of
					// points: data rows by row, data columns otherwise.
					if (xDataFields.Count < (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1))
					{
						//pad constant with 1
						int xValueCount2 = byRow ? data.RowCount : data.ColumnCount;
						ISegmentData segmentData = new ArraySegmentData(CreateConstantValues(xValueCount2, 1d));
						string formula = GetFormula(segmentData);

						int k = xDataFields.Count;
						while (k < (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1))
						{
							xDataFields.Add(new SeriesDataField(spread, "DataFieldValue" + k, formula));
							++k;
						}
					}

					bool shouldClone = false;

					// A series with no existing counterpart either continues a preceding surface
					// series, whose earlier values are merged in below, or is created.
					// SeriesExpanded is raised only when addSeries is set, and the event's Series
					// and AppendOnExist are passed on to CreateAndAddSeries.
					if (currentSeries == null)
					{
						if (i > 0)
						{
							Series lastSeries = GetSeries(chart.Model, i - 1);
							if (lastSeries != null
							&& typeof(XYZSurfaceSeries).IsAssignableFrom(lastSeries.GetType()))
							{
								currentSeries = lastSeries;
								shouldClone = true;
							}
						}

						if (currentSeries == null)
						{
							ExpandSeriesEventArgs e2 = new ExpandSeriesEventArgs();
							if (addSeries)
							{
								chart.RaiseSeriesExpanded(e2);
							}
							currentSeries = CreateAndAddSeries(chart, e2.Series, e2.AppendOnExist, addSeries);
						}
					}

					//pad data field until seriesCount, consider category
					if (xDataFields.Count < (seriesContainsCategoryNames2 ? seriesCellRangeCount : seriesCellRangeCount - 1))
					{
						int length = xDataFields[0].Count;
						object[,] values = new object[length, 1];
						for (int j = 0; j < length; ++j)
						{
							values[j, 0] = 1;
						}
						FarPoint.CalcEngine.ArrayExpression arrayExp = new FarPoint.CalcEngine.ArrayExpression(values);
						string arrayFormula = formulaParser.Unparse(arrayExp, 0, 0, r1c1ReferenceStyle);

						for (int j = xDataFields.Count; j < seriesCellRangeCount; ++j)
						{
							SeriesDataField xDataField2 = new SeriesDataField(spread, "DataFieldValue" + j, arrayFormula);
							xDataFields.Add(xDataField2);
						}
					}

					if (currentSeries is XYZSurfaceSeries)
					{
						XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)currentSeries;

						// The surface series' existing value sources go first, in their current
						// order, and its name source replaces the one built above; its Values are
						// cleared before the combined data source is assigned.
						if (shouldClone)
						{
							int SL = 0;
							foreach (DoubleCollection dc in xyzSurfaceSeries.Values)
							{
								xDataFields.Insert(SL++, (SeriesDataField)dc.DataSource);
							}
							seriesNameDataField = (SeriesDataField)xyzSurfaceSeries.SeriesNameDataSource;
						}

						xyzSurfaceSeries.Values.Clear();
					}

					SeriesDataSource dataSource3 = new SeriesDataSource(chart.DataSetting, seriesNameDataField, categoryDataField, xDataFields);

					//ralraNo14C-159326
					if (currentSeries is HistogramSeries || currentSeries is FunnelSeries || currentSeries is SunburstSeries || currentSeries is TreemapSeries || currentSeries is WaterfallSeries || currentSeries is BoxWhiskerSeries || currentSeries is ClusteredBoxWhiskerSeries)
					{
						// For these series types, the data setting shows empty cells as gaps and
						// reads non-numbers as zero.
						dataSource3.DataSetting.EmptyValueStyle = EmptyValueStyle.Gaps;
						dataSource3.DataSetting.NotANumberAsZero = true;
					}

					//ralraNo14C-159326
					if (currentSeries is ICompositeSeries)
					{
						// For a composite series the data goes to its last sub-series, which is
						// where CreateAndAddSeries appends new sub-series.
						ICompositeSeries compositeSeries = (ICompositeSeries)currentSeries;
						AssignDataSource(compositeSeries.Series[compositeSeries.Series.Count - 1], dataSource3);
					}
					else
					{
						AssignDataSource(currentSeries, dataSource3);
						//ralraNo15c-166327
						if (!addSeries && dataSource3 != null && currentSeries is ParetoSeries)
						{
							// When binding without adding series, a Pareto series without custom
							// bins is set to bin by category if it has no category source, and to
							// automatic bins otherwise; IgnorePrepairData is set for the duration
							// of the change and reset afterward.
							ParetoSeries paretoSeries = (ParetoSeries)currentSeries;
							paretoSeries.IgnorePrepairData = true;
							BinOption binOption = paretoSeries.binOptionInternal;

							if (!binOption.CustomBinFlag)
							{
								if (paretoSeries.CategoryNames.DataSource == null)
									binOption.BinKind = BinOption.HistogramBinType.ByCategory;
								else
									binOption.BinKind = BinOption.HistogramBinType.Automatic;
							}

							//ralraNo15c-166443
							paretoSeries.IgnorePrepairData = false;
						}
					}
				}
			}


			// Series past the final count are removed before names and layout are refreshed, so
			// GenerateSeriesNames only sees series that stay.
			this.TrimSeriesAfter(chart, newSeriesCount);

			GenerateSeriesNames(chart);

			// Each bound range is passed to UpdateLayout in turn: the data first, then the series
			// names and categories when present.
			UpdateLayout(chart, sheet, data.Row, data.Column, data.RowCount, data.ColumnCount, false);

			if (seriesName != null)
				UpdateLayout(chart, sheet, seriesName.Row, seriesName.Column, seriesName.RowCount, seriesName.ColumnCount, false);
			if (categoryName != null)
				UpdateLayout(chart, sheet, categoryName.Row, categoryName.Column, categoryName.RowCount, categoryName.ColumnCount, false);

			// The default label area is created when the chart had an automated one on entry,
			// which is cleared first, or when exactly one series remains.
			if (createLabelArea || SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 1)
			{
				if (createLabelArea)
					chart.Model.LabelAreas.Clear();

				this.CreateDefaultLabelArea(chart);
			}
			chart.RefreshChart();

			// The returned orientation can differ from the byRow argument when autoCheckByRow was
			// applied.
			return byRow;
		}

		/// <summary>
		/// Get the series with a specified index.
		/// </summary>
		/// <param name="model">The chart model.</param>
		/// <param name="index">Index of series to get.</param>
		/// <returns>A series value.</returns>
		public Series GetSeries(ChartModel model, int index)
		{
			// Walks the series that carry data in order and returns the one at the position; an
			// index outside the range, including a negative one, yields null.
			int cur = 0;

			foreach (Series series in GetSeriesContainsData(model))
			{
				if (cur == index)
				{
					return series;
				}
				++cur;
			}

			return null;
		}

		/// <summary>
		/// Generate a series for specified chart.
		/// </summary>
		/// <param name="chart">The chart the series to associate.</param>
		/// <returns>A new series object.</returns>
		public Series GenerateNewSeries(SpreadChart chart)
		{
			// The chart's last modified series serves as the template, with no existing series
			// given, no append and addSeries false.
			return CreateAndAddSeries(chart, null, false, false);
		}

		/// <summary>
		/// Creates a visible series of the template's type (oldSeries, or the chart's last modified
		/// series when that is null), copies the template's formatting, and places the series in
		/// the last plot area if that area has the right type, or in a new plot area otherwise. For
		/// composite types, the returned object is the new sub-series when an existing composite is
		/// reused, and otherwise the new composite itself, which holds the new sub-series as its
		/// last member.
		/// </summary>
		internal Series CreateAndAddSeries(SpreadChart chart, Series oldSeries, bool append, bool addSeries)
		{
			SpreadChartExtension instance = SpreadChartExtension.Instance;
			Type seriesType = oldSeries != null ? oldSeries.GetType() : chart.LastModifiedSeries.GetType();
			Series templateSeries = oldSeries != null ? oldSeries : chart.LastModifiedSeries;

			Series series = instance.CreateSeries(seriesType);
			series.Visible = true;
			instance.CopySeriesFormatting(templateSeries, series, false, true, addSeries);

			PlotArea temp = chart.Model.PlotAreas.Count > 0 ? chart.Model.PlotAreas[chart.Model.PlotAreas.Count - 1] : null;

			PlotArea thisTimePlotArea = instance.CreatePlotArea(seriesType);

			//set default paretoSeries
			if (series is IMixSeries && (series as IMixSeries).Series.Count > 1 && thisTimePlotArea is YPlotArea)
			{
				ValueAxis valueAxis = new ValueAxis();
				valueAxis.AxisId = (thisTimePlotArea as YPlotArea).YAxes.Count;
				(thisTimePlotArea as YPlotArea).YAxes.Add(valueAxis);

				if (series is ParetoSeries)
				{
					valueAxis.Location = AxisLocation.Maximum;
					valueAxis.MajorGridLine = new NoLine();
					valueAxis.DisplayUnits = 0.01;
					valueAxis.AutoMaximum = false;
					valueAxis.AutoMinimum = false;
					((series as ParetoSeries).Series[1] as LineSeries as YSeries).YAxisId = valueAxis.AxisId;
				}
			}

			// A new plot area takes its location, size, manual layout and color variation from the
			// previous last area, or gets default initialization when the chart had no plot area.
			if (temp != null && temp.GetType() == thisTimePlotArea.GetType())
			{
				thisTimePlotArea = temp;
			}
			else
			{
				chart.Model.PlotAreas.Add(thisTimePlotArea);
				if (temp != null)
				{
					thisTimePlotArea.SetLayout(temp.Location, temp.Size);
					thisTimePlotArea.ManualLayout = temp.ManualLayout;
					thisTimePlotArea.VaryColorMultiSeries = temp.VaryColorMultiSeries;
				}
				else
				{
					instance.InitPlotArea(thisTimePlotArea);
				}
			}
			//set extended type, if the new series is a type of ICompositeSeries and the last series are similar to it, then use the last series, else add new inside plotArea
			if (series is ICompositeSeries)
			{
				Series existSeries = null;

				// With append, the nearest earlier series of the same type in the area is reused;
				// without oldSeries, only the area's last series is a candidate; when oldSeries is
				// given without append, nothing is reused.
				if (append)
				{
					for (int i = thisTimePlotArea.Series.Count - 1; i >= 0; --i)
					{
						if (series.GetType() == thisTimePlotArea.Series[i].GetType())
						{
							existSeries = thisTimePlotArea.Series[i];
							break;
						}
					}
				}
				else if (oldSeries == null)
				{
					existSeries = thisTimePlotArea.Series.Count == 0 ? null : thisTimePlotArea.Series[thisTimePlotArea.Series.Count - 1];
				}

				if (existSeries != null && series.GetType() == existSeries.GetType())
				{
					series = existSeries;
				}
				else
				{
					thisTimePlotArea.Series.Add(series);
				}
				// The inner series copies its settings from the template's last sub-series when
				// the template has any.
				Series newSubSeries = CreateInnerSeries(seriesType);
				ICompositeSeries oldCompositeSeries = (ICompositeSeries)templateSeries;
				if (oldCompositeSeries.Series.Count > 0)
					CopySeriesSetting(oldCompositeSeries.Series[oldCompositeSeries.Series.Count - 1], newSubSeries, false, true);
				((ICompositeSeries)series).Series.Add(newSubSeries);

				if (series == existSeries)
				{
					series = newSubSeries;
				}
			}
			else
			{
				thisTimePlotArea.Series.Add(series);
			}

			return series;
		}

		/// <summary>
		/// Counts series in plot-area order, each sub-series of a composite counting as one, and
		/// removes everything from position count onward: later plot areas, later series in the
		/// same area, and the matched item itself. Example: areas [S0, composite {c0, c1}] with
		/// count 2 removes only c1. When count reaches the total, no match is found and nothing is
		/// removed.
		/// </summary>
		private void TrimSeriesAfter(SpreadChart chart, int count)
		{
			int subIndex = -1;
			int seriesIndex = -1;
			int plotAreaIndex = -1;
			int current = 0;
			bool found = false;
			foreach (PlotArea area in chart.Model.PlotAreas)
			{
				plotAreaIndex++;
				seriesIndex = -1;
				subIndex = -1;
				foreach (Series series in area.Series)
				{
					seriesIndex++;
					if (series is ICompositeSeries)
					{
						subIndex = -1;
						foreach (Series subSeries in ((ICompositeSeries)series).Series)
						{
							subIndex++;
							if (current == count)
							{
								found = true;
								break;
							}
							current++;
						}
						if (found)
						{
							break;
						}
						// Reset so that a plain series matched later in the same area takes the
						// non-composite branch below.
						subIndex = -1;
						continue;
					}
					if (current == count)
					{
						found = true;
						break;
					}
					current++;
				}
				if (found)
				{
					break;
				}
			}
			if (!found)
			{
				return;
			}

			for (int i = chart.Model.PlotAreas.Count - 1; i > plotAreaIndex; i--)
			{
				chart.Model.PlotAreas.RemoveAt(i);
			}
			for (int j = chart.Model.PlotAreas[plotAreaIndex].Series.Count - 1; j > seriesIndex; j--)
			{
				chart.Model.PlotAreas[plotAreaIndex].Series.RemoveAt(j);
			}
			// Removing the match can empty its composite or its plot area; an emptied composite is
			// then removed, and after it an emptied plot area.
			if (subIndex >= 0)
			{
				ICompositeSeries series2 = (ICompositeSeries)chart.Model.PlotAreas[plotAreaIndex].Series[seriesIndex];
				for (int k = series2.Series.Count - 1; k >= subIndex; k--)
				{
					series2.Series.RemoveAt(k);
				}
				if (series2.Series.Count == 0)
				{
					chart.Model.PlotAreas[plotAreaIndex].Series.RemoveAt(seriesIndex);
					if (chart.Model.PlotAreas[plotAreaIndex].Series.Count == 0)
					{
						chart.Model.PlotAreas.RemoveAt(plotAreaIndex);
					}
				}
			}
			else
			{
				chart.Model.PlotAreas[plotAreaIndex].Series.RemoveAt(seriesIndex);
				if (chart.Model.PlotAreas[plotAreaIndex].Series.Count == 0)
				{
					chart.Model.PlotAreas.RemoveAt(plotAreaIndex);
				}
			}
		}

		/// <summary>
		/// Gets the index of the series in collection.
		/// </summary>
		/// <param name="chart">The chart holds the series.</param>
		/// <param name="series">The series to get index.</param>
		/// <returns>Index of the association series, or -1 if this object does not exists in collection.</returns>
		public int GetSeriesIndex(SpreadChart chart, Series series)
		{
			// Positions count only the series in chart.SeriesContainsData and are matched by
			// reference.
			int index = 0;
			foreach (Series tmp in chart.SeriesContainsData)
			{
				if (tmp == series)
				{
					return index;
				}

				++index;
			}

			return -1;
		}

		/// <summary>
		/// Generates series names for each series in the chart.
		/// </summary>
		/// <param name="chart">The chart to generate.</param>
		/// <returns>True if any name has been set, otherwise false.</returns>
		public bool GenerateSeriesNames(SpreadChart chart)
		{
			bool flag = false;

			// The non-short-circuit |= makes sure every series is visited, even after one has
			// returned true.
			foreach (Series series in chart.SeriesContainsData)
			{
				flag |= SpreadChartExtension.Instance.GenerateSeriesName(chart, series);
			}
			return flag;
		}

		/// <summary>
		/// Generates series name for the specified series if this object has no data
		/// mapping the series name.
		/// </summary>
		/// <param name="chart">The chart the series associated.</param>
		/// <param name="series">The series to generate name.</param>
		/// <returns>True if the series name has been set, otherwise false.</returns>
		public bool GenerateSeriesName(SpreadChart chart, Series series)
		{
			// Only series without a series-name data source are named, and any SeriesName they
			// already have is replaced.
			if (series.SeriesNameDataSource == null)
			{
				series.SeriesName = BuildDefaultSeriesName(chart, series);
				return true;
			}

			return false;
		}

		private string BuildDefaultSeriesName(SpreadChart chart, Series series)
		{
			// Names are one-based by data-series position, so the first series is named Series 1.
			return "Series " + (SpreadChartExtension.Instance.GetSeriesIndex(chart, series) + 1);
		}
	}
}
