/*
 * Builds and inspects chart content driven by spreadsheet cells. The default-setting methods add a
 * legend area, a directional light per plot area, or a label area bound to the single series's
 * name, but only where the chart lacks one. The range methods find data blocks on a sheet:
 * DetectRangeForIndicator grows outward from a cell until every bordering line is empty, and
 * TrimCellRange shrinks whole-row or whole-column ranges to their non-empty extent; both rely on
 * IsEmptyCell. GenerateChartFromMultipleCellRange slices cell ranges into formula-backed
 * SeriesDataField groups and attaches them to newly generated series. The remaining helpers
 * flatten series, build tooltip values, split union formulas into parts and turn a sheet range
 * into a formula string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;

using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Provides the extended methods related to the chart and SourceSpread.
	/// </summary>
	public partial class SpreadChartExtension
	{
		#region 19_DesignChartArea
		/// <summary>
		/// Appends every item of source to target in order; items already in target are kept, so
		/// copying twice into the same target duplicates entries.
		/// </summary>
		private void CopyStringCollection(StringCollection source, StringCollection target)
		{
			foreach (string item in source)
			{
				target.Add(item);
			}
		}
		/// <summary>
		/// Same as CopyStringCollection but for doubles: target keeps its items and receives
		/// source's items appended in order.
		/// </summary>
		private void CopyDoubleCollection(DoubleCollection source, DoubleCollection target)
		{
			foreach (double item in source)
			{
				target.Add(item);
			}
		}
		#endregion

		#region 34_DefaultChartSettings
		/// <summary>
		/// Creates the default legend area if necessary.
		/// </summary>
		/// <param name="chart"></param>
		public void CreateDefaultLegendArea(SpreadChart chart)
		{
			// The legend is added only when the model has none, so repeated calls never stack
			// legends; AlignmentX 1 and AlignmentY 0.5 pair with the location's x and y.
			if (chart.Model.LegendAreas.Count == 0)
			{
				var legendArea = new LegendArea();
				legendArea.LocationInternal = new PointF(0.995f, 0.5f);
				legendArea.AlignmentX = 1;
				legendArea.AlignmentY = 0.5f;
				chart.Model.LegendAreas.Add(legendArea);
			}
		}

		/// <summary>
		/// Creates the default light.
		/// </summary>
		/// <param name="chart"></param>
		public void CreateDefaultLight(SpreadChart chart)
		{
			// Delegates to the PlotArea overload for each plot area, so each plot area that has no
			// lights gets its own default light and the others are left unchanged.
			foreach (PlotArea plotArea in chart.Model.PlotAreas)
			{
				CreateDefaultLight(plotArea);
			}
		}

		/// <summary>
		/// Indicates whether we should create the automated label area.
		/// </summary>
		/// <param name="chart">The target chart.</param>
		/// <returns>
		/// True if we should create the automated label area, otherwise False.
		/// </returns>
		public bool ShouldCreateAutomatedLabelArea(SpreadChart chart)
		{
			// True only when exactly one series is counted and no label area exists yet; two
			// series, or one series with a label area already present, give false.
			return Instance.GetSeriesCount(chart.Model) == 1 && chart.Model.LabelAreas.Count == 0;
		}

		/// <summary>
		/// Creates the default label area.
		/// </summary>
		/// <param name="chart">The chart that creates the label area.</param>
		/// <returns>True if the LabelArea has been created, otherwise False.</returns>
		public bool CreateDefaultLabelArea(SpreadChart chart)
		{
			// Only a single-series chart whose series name comes from a SeriesDataField is
			// labelled; every other case returns false and leaves the label areas untouched.
			if (Instance.GetSeriesCount(chart.Model) == 1)
			{
				var series = chart.GetSeries(0);
				if (series != null)
				{
					var seriesNameDataSource = series.SeriesNameDataSource;
					if (seriesNameDataSource is SeriesDataField)
					{
						// With no label area, a new one is placed near the top centre and bound to
						// the series name; otherwise the first existing label area is rebound
						// instead of a second one being added.
						if (chart.Model.LabelAreas.Count == 0)
						{
							var labelArea = new LabelArea();
							labelArea.AlignmentX = 0.5f;
							labelArea.LocationInternal = new PointF(0.5f, 0.02f);
							labelArea.Padding = new PaddingF(0.75f, 0.75f, 0.75f, 0.75f);
							labelArea.TextDataSource = seriesNameDataSource;
							chart.Model.LabelAreas.Add(labelArea);
						}
						else
						{
							var labelArea = chart.Model.LabelAreas[0];
							if (labelArea != null)
							{
								labelArea.TextDataSource = seriesNameDataSource;
							}
						}

						// True is returned from both branches, including when the first existing
						// label area was null and nothing was rebound.
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Creates the default light.
		/// </summary>
		/// <param name="plotArea"></param>
		public void CreateDefaultLight(PlotArea plotArea)
		{
			// Only an empty light collection receives the default light; existing lights are kept
			// as they are.
			if (plotArea.Lights.Count == 0)
			{
				var directionalLight = new DirectionalLight();
				directionalLight.AmbientColor = Color.FromArgb(120, 120, 120);
				directionalLight.DiffuseColor = Color.FromArgb(110, 110, 110);
				directionalLight.SpecularColor = Color.FromArgb(90, 90, 90);
				directionalLight.DirectionX = 30f;
				directionalLight.DirectionY = 70f;
				directionalLight.DirectionZ = 100f;
				plotArea.Lights.Add(directionalLight);
			}
		}
		#endregion

		#region 35_MultipleCellRanges
		/// <summary>
		/// Gets all non-Null data sets
		/// </summary>
		public IEnumerable<Series> GetSeriesContainsData(ChartModel model)
		{
			// Surface series pass only with at least one Values entry, composite series only with
			// SeriesCount above zero, and every other series always passes. GetAllSeries already
			// replaces composites with their children, so the composite test sees only children
			// that themselves implement ICompositeSeries.
			foreach (Series series in GetAllSeries(model))
			{
				var surfaceSeries = series as XYZSurfaceSeries;
				if (surfaceSeries != null)
				{
					if (surfaceSeries.Values.Count > 0)
					{
						yield return series;
					}
				}
				else if ((series as ICompositeSeries) != null)
				{
					var compositeSeries = (ICompositeSeries)series;
					if (compositeSeries.SeriesCount > 0)
					{
						yield return series;
					}
				}
				else
				{
					yield return series;
				}
			}
		}

		/// <summary>
		/// Gets the striped collections of series.
		/// </summary>
		public IEnumerable<Series> GetAllSeries(ChartModel model)
		{
			// Walks plot areas in order and replaces each composite series with its child series,
			// one level deep, producing a flat sequence. Being an iterator, it reads the model
			// only while enumerated, so changes made before enumeration are seen.
			foreach (PlotArea plotArea in model.PlotAreas)
			{
				foreach (Series series in plotArea.Series)
				{
					var compositeSeries = series as ICompositeSeries;
					if (compositeSeries != null)
					{
						foreach (Series _series in compositeSeries.Series)
						{
							yield return _series;
						}
					}
					else
					{
						yield return series;
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether the spread chart contains the series data.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="seriesType"></param>
		/// <returns></returns>
		public bool ContainsSeriesType(ChartModel model, Type seriesType)
		{
			// IsAssignableFrom makes subclasses of seriesType match as well; the scan stops at the
			// first match and only considers series that pass the GetSeriesContainsData filter.
			foreach (Series series in GetSeriesContainsData(model))
			{
				if (seriesType.IsAssignableFrom(series.GetType()))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region 36_NumericDataSource

		/// <summary>
		/// Corrects the CategoryNamesDataSource if the chart contains the category names.
		/// </summary>
		/// <param name="chart"></param>
		public void CorrectCategoryNamesDataSource(SpreadChart chart)
		{
			// For each series with data whose type has category names, a data source is built via
			// CreateSeriesDataSource and that object's category segment is forced to Text; a null
			// source or category is skipped.
			foreach (Series series in chart.SeriesContainsData)
			{
				if (HasCategoryNames(series.GetType()))
				{
					var dataSource = CreateSeriesDataSource(series, chart);
					if (dataSource != null && dataSource.Category != null)
					{
						dataSource.Category.DataType = SegmentDataType.Text;
					}
				}
			}
		}
		#endregion

		#region 38_TrimCellRange
		/// <summary>
		/// Trim empty cells.
		/// </summary>
		/// <param name="sheetView">Target SheetView.</param>
		/// <param name="row">Base CellRange.Row.</param>
		/// <param name="column">Base CellRange.Column.</param>
		/// <param name="rowCount">Base CellRange.RowCount.</param>
		/// <param name="columnCount">Base CellRange.ColumnCount.</param>
		public void TrimCellRange(SheetView sheetView, ref int row, ref int column, ref int rowCount, ref int columnCount)
		{
			// A sheet with no rows or no columns returns at once, leaving all four values
			// unchanged.
			int sheetRowCount = sheetView.RowCount;
			int sheetColumnCount = sheetView.ColumnCount;
			if (sheetRowCount == 0 || sheetColumnCount == 0)
			{
				return;
			}
			// Rows are trimmed only when the range spans every row (row -1, or row 0 with the full
			// row count). A column of -1 is first expanded to the full column span so the row
			// scans cover every column, then restored to -1 afterwards so the column step below
			// also runs.
			if (row == -1 ||
				row == 0 && rowCount == sheetRowCount)
			{
				bool columnFlag = column == -1;
				if (columnFlag)
				{
					column = 0;
					columnCount = sheetColumnCount;
				}
				row = 0;
				rowCount = sheetRowCount;
				bool empty;

				// Top side
				do
				{
					// Drops leading rows whose cells across the column span are all empty.
					// Example: 10 rows with data only in rows 3 to 5 gives row 3 and rowCount 7
					// here, then the bottom loop removes rows 6 to 9, leaving rowCount 3.
					empty = true;
					for (int i = column, end = column + columnCount; i < end; i++)
					{
						if (!IsEmptyCell(sheetView, row, i))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
					{
						break;
					}

					row++;
					rowCount--;
				}
				while (rowCount != 0);

				// An all-empty sheet returns here with rowCount 0; if the column was -1 it stays
				// expanded to 0 and the full column count.
				if (rowCount == 0)
					return;

				// Bottom side
				int bottomRow = row + rowCount - 1;
				do
				{
					empty = true;
					for (int i = column, end = column + columnCount; i < end; i++)
					{
						if (!IsEmptyCell(sheetView, bottomRow, i))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
					{
						break;
					}

					// The bottom edge moves up one row at a time while the top row stays fixed.
					rowCount--;
					bottomRow--;
				}
				while (rowCount != 0);

				if (rowCount == 0)
					return;

				// Restoring -1 is what lets the column check below treat the range as spanning all
				// columns.
				if (columnFlag)
				{
					column = -1;
				}
			}

			// Columns are trimmed only for a range spanning all columns, and the scans use the
			// already trimmed row span.
			if (column == -1 ||
				column == 0 && columnCount == sheetColumnCount)
			{
				column = 0;
				columnCount = sheetColumnCount;
				bool empty;

				// Left side
				do
				{
					empty = true;
					for (int i = row, end = row + rowCount; i < end; i++)
					{
						if (!IsEmptyCell(sheetView, i, column))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
					{
						break;
					}

					// Mirrors the top scan: with data only in columns 2 to 4 of 8, column becomes
					// 2 after this loop and the right loop then cuts columnCount to 3.
					column++;
					columnCount--;
				}
				while (columnCount != 0);

				// An all-empty column span returns with columnCount 0.
				if (columnCount == 0)
					return;

				// Right side
				int rightColumn = column + columnCount - 1;
				do
				{
					empty = true;
					for (int i = row, end = row + rowCount; i < end; i++)
					{
						if (!IsEmptyCell(sheetView, i, rightColumn))
						{
							empty = false;
							break;
						}
					}

					if (!empty)
					{
						break;
					}

					columnCount--;
					rightColumn--;
				}
				while (columnCount != 0);

				if (columnCount == 0)
					return;
			}
		}

		#endregion

		#region 39_ChartWizardManager

		/// <summary>
		/// Detects the cell range suitable for wizard.
		/// </summary>
		/// <param name="sheetView">Target SheetView.</param>
		/// <param name="row">Top index of target cell range.</param>
		/// <param name="column">Left index of target cell range.</param>
		/// <param name="seriesType">Target series type.</param>
		/// <returns>CellRange that indicates the data range.</returns>
		public CellRange DetectRangeForIndicator(SheetView sheetView, int row, int column, Type seriesType)
		{
			// A sheet with no name that has a parent is rejected before any index checks.
			if (String.IsNullOrEmpty(sheetView.SheetName) && sheetView.Parent != null)
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ChartFromChildView"));
			int columnCount = sheetView.ColumnCount;
			int rowCount = sheetView.RowCount;
			// Indices must be below the sheet's counts and no less than -1; -1 means the active
			// row or column is used instead.
			if (row >= rowCount || column >= columnCount)
				throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowColIndex1"));
			if (row < -1 || column < -1)
			{
				throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowColIndex2"));
			}
			if (row == -1)
				row = sheetView.ActiveRowIndex;
			if (column == -1)
				column = sheetView.ActiveColumnIndex;
			// When there is no active cell to substitute, no range is detected and null is
			// returned.
			if (row == -1 || column == -1)
				return null;

			// Grows a one-cell rectangle one line at a time. Each pass tests top, bottom, left and
			// right in that order; the first side with a non-empty neighbouring line grows by one
			// and the pass restarts from the top test. Example: start (2,2) with values at (1,2)
			// and (2,3): top grows to row 1, then right grows to column 3, and the next pass finds
			// all sides empty, giving CellRange(1, 2, 2, 2).
			int nTop = row;
			int nBottom = row;
			int nLeft = column;
			int nRight = column;
			bool @break = true;
			do
			{
				if (!IsBorderSideEmpty(sheetView, nTop, nLeft, nBottom, nRight, 0))
				{
					nTop--;
					continue;
				}
				else if (!IsBorderSideEmpty(sheetView, nTop, nLeft, nBottom, nRight, 1))
				{
					nBottom++;
					continue;
				}
				else if (!IsBorderSideEmpty(sheetView, nTop, nLeft, nBottom, nRight, 2))
				{
					nLeft--;
					continue;
				}
				else if (!IsBorderSideEmpty(sheetView, nTop, nLeft, nBottom, nRight, 3))
				{
					nRight++;
					continue;
				}
				else
				{
					@break = false;

				}
			} while (@break);

			return new CellRange(nTop, nLeft, nBottom - nTop + 1, nRight - nLeft + 1);
		}
		#endregion

		#region 40_ChartWizard
		/// <summary>
		/// Generate the chart from multiple CellRanges.
		/// </summary>
		/// <param name="chart">Target SpreadChart.</param>
		/// <param name="sheetView">Target SheetView.</param>
		/// <param name="cellRanges">CellRanges that contains the chart data.</param>
		public void GenerateChartFromMultipleCellRange(SpreadChart chart, SheetView sheetView, CellRange[] cellRanges)
		{
			var extension = Instance;

			// Number of consecutive lines (rows, or columns when swapped) consumed per generated
			// series: GetDataRowCount for non-surface types, reduced by one when the type has no
			// category names; it stays 1 for an XYZSurfaceSeries.
			var seriesDataXCount = 1;
			var type = chart.LastModifiedSeries.GetType();
			bool isPolarSeriesType = typeof(XYZSurfaceSeries).IsAssignableFrom(type);
			if (!isPolarSeriesType)
			{
				seriesDataXCount = extension.GetDataRowCount(type);
				bool hasCategories = extension.HasCategoryNames(type);
				if (!hasCategories)
				{
					seriesDataXCount--;
				}
			}

			RalraNo spread;
			// The owner passed to every SeriesDataField is the chart's parent when it is a
			// RalraNo, otherwise the sheet's first owner.
			if (!(chart.Parent is RalraNo))
				spread = sheetView.GetFirstOwnerSpread();
			else
				spread = (RalraNo)chart.Parent;
			var parser = new Parser();
			var useR1C1 = sheetView.ReferenceStyle == ReferenceStyle.R1C1;

			// The first series of the first plot area (its first child when composite) serves as
			// the template; its data source supplies the category formula and the count of
			// series-name cells reused for every range.
			var series = chart.Model.PlotAreas[0].Series[0];
			if (series is ICompositeSeries)
				series = ((ICompositeSeries)series).Series[0];

			var seriesCount = Instance.GetSeriesCount(chart.Model);
			var dataSource = CreateSeriesDataSource(series, chart);
			var seriesDataXFormula = dataSource.Category == null ? null : dataSource.Category.Formula;
			// That many leading columns (rows when swapped) of each range hold series names and
			// are excluded from the value fields.
			var seriesDataXNameCount = dataSource.SeriesName == null ? 0 : dataSource.SeriesName.Count;
			var swapRowColumnStatus = extension.GetSwapRowColumnStatus(chart);

			foreach (var _tmpCellRange in cellRanges)
			{
				// A row or column of -1 means the whole sheet along that axis and is normalised to
				// start 0 with the full count.
				var _cellRange = _tmpCellRange;
				if (_cellRange.Row == -1)
				{
					_cellRange.Row = 0;
					_cellRange.RowCount = sheetView.RowCount;
				}
				if (_cellRange.Column == -1)
				{
					_cellRange.Column = 0;
					_cellRange.ColumnCount = sheetView.ColumnCount;
				}

				// Ranges no larger than the name span along that axis have no value cells and are
				// skipped entirely.
				if (swapRowColumnStatus)
				{
					if (_cellRange.RowCount <= seriesDataXNameCount)
						continue;
				}
				else
				{
					if (_cellRange.ColumnCount <= seriesDataXNameCount)
						continue;
				}
				// For a single surface series, one group takes the whole range, so the loop below
				// runs once and all lines become rows of that one surface.
				if (seriesCount == 1 & isPolarSeriesType)
				{
					seriesDataXCount = swapRowColumnStatus ? _cellRange.ColumnCount : _cellRange.RowCount;
				}

				/** In case of swap the state, we should draw row by row.
                 * (1)(2)(3) -> 1 Series Column * 3 Series
                 *              So we have to go from the first column until the end of column */
				for (var tmpX = 0; tmpX < (swapRowColumnStatus ? _cellRange.ColumnCount : _cellRange.RowCount); tmpX += seriesDataXCount)
				{
					// Show Series Name.
					SeriesDataField seriesName = null;
					// The name comes from the first seriesDataXNameCount cells of the current
					// line. Example, not swapped: range at row 4, column 1, name count 1 and tmpX
					// 2 gives the name cell at row 6, column 1 and values at row 6 from column 2
					// to the range end.
					if (seriesDataXNameCount > 0)
					{
						if (seriesCount != 1 || !isPolarSeriesType)
						{
							var exp = swapRowColumnStatus ? new ExternalRangeExpression(sheetView.DataModel, _cellRange.Row, _cellRange.Column + tmpX, seriesDataXNameCount, 1) : new ExternalRangeExpression(sheetView.DataModel, _cellRange.Row + tmpX, _cellRange.Column, 1, seriesDataXNameCount);
							seriesName = new SeriesDataField(spread, "DataFieldSeriesName", parser.Unparse(exp, 0, 0, useR1C1), SegmentDataType.Text, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Vertical : DataOrientation.Horizontal);
						}
					}

					// Show Series Data.
					var seriesValues = new List<SeriesDataField>();
					// Each of the seriesDataXCount value fields is one line of the range after the
					// name cells, turned into a formula in the sheet's reference style.
					for (var xx = 0; xx < seriesDataXCount; xx++)
					{
						ExternalRangeExpression exp = null;
						if (tmpX + xx < (swapRowColumnStatus ? _cellRange.ColumnCount : _cellRange.RowCount))
						{
							if (swapRowColumnStatus)
							{
								exp = new ExternalRangeExpression(sheetView.DataModel, _cellRange.Row + seriesDataXNameCount, _cellRange.Column + tmpX + xx, _cellRange.RowCount - seriesDataXNameCount, 1);
							}
							else
							{
								exp = new ExternalRangeExpression(sheetView.DataModel, _cellRange.Row + tmpX + xx, _cellRange.Column + seriesDataXNameCount, 1, _cellRange.ColumnCount - seriesDataXNameCount);
							}
							var formula = parser.Unparse(exp, 0, 0, useR1C1);
							seriesValues.Add(new SeriesDataField(spread, "DataFieldValue" + xx, formula, SegmentDataType.Number, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Vertical : DataOrientation.Horizontal));
						}
						else
						{
							// In case this value exceeds the limit, we add the collection with default numbers.
							var numberOfElements = int.MaxValue;
							// When a group runs past the range end, the gap is padded with a
							// constant 1.0 array as long as the shortest field already built; with
							// no field yet, it uses RowCount when swapped or the columns left
							// after the name cells otherwise.
							if (seriesValues.Count > 0)
							{
								foreach (var _seriesValue in seriesValues)
									numberOfElements = Math.Min(numberOfElements, _seriesValue.Count);

								// The minimum stays int.MaxValue only if every prior field
								// reported that count; the padding then falls back to a single
								// element.
								if (numberOfElements == int.MaxValue)
									numberOfElements = 1;
							}
							else
							{
								numberOfElements = swapRowColumnStatus ? (_cellRange.RowCount) : (_cellRange.ColumnCount - seriesDataXNameCount);
							}

							var arr = extension.CreateConstantValues(numberOfElements, 1.0);
							var dataSegment = new ArraySegmentData(arr);
							var formula = extension.GetFormula(dataSegment);

							seriesValues.Add(new SeriesDataField(spread, "DataFieldValue" + xx, formula, SegmentDataType.Number, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Vertical : DataOrientation.Horizontal));
						}
					}

					// Set Category Data - By checking seriesDataFormula value is valid or not (Not null or not '')
					var seriesIndex = String.IsNullOrEmpty(seriesDataXFormula) ? null : new SeriesDataField(spread, "DataFieldCategoryName", seriesDataXFormula, SegmentDataType.Text, new ChartDataSetting(), swapRowColumnStatus ? DataOrientation.Vertical : DataOrientation.Horizontal);

					// Create DataSource to assign the Data.
					var tmpSeriesDataSource = seriesCount == 1 & isPolarSeriesType ? null : new SeriesDataSource(chart.DataSetting, seriesName, seriesIndex, seriesValues);

					// Except in the single surface case, any automated label area is removed once
					// series are generated from ranges.
					if (!(seriesCount == 1 & isPolarSeriesType) && HasAutomatedLabelArea(chart))
					{
						chart.Model.LabelAreas.Clear();
					}

					// For surfaces, the last series is reused when it is an XYZSurfaceSeries,
					// otherwise a new one is generated; each value field becomes one more
					// DoubleCollection bound through its DataSource.
					if (isPolarSeriesType)
					{
						var exceptedSeries = chart.GetSeries(Instance.GetSeriesCount(chart.Model) - 1);
						var exceptedSeriesType = exceptedSeries as XYZSurfaceSeries != null ? (XYZSurfaceSeries)exceptedSeries : (XYZSurfaceSeries)Instance.GenerateNewSeries(chart);
						foreach (var _seriesValue in seriesValues)
						{
							var yValues = new DoubleCollection();
							yValues.DataSource = _seriesValue;
							exceptedSeriesType.Values.Add(yValues);
						}
					}
					else
					{
						// Every other type gets one new series per group; for a composite, the
						// data source goes to its last child, the one just added.
						var series1 = Instance.GenerateNewSeries(chart);

						if (series1 is ICompositeSeries)
						{
							var compositeSeries = (ICompositeSeries)series1;
							extension.AssignDataSource(compositeSeries.Series[compositeSeries.Series.Count - 1], tmpSeriesDataSource);
						}
						else
						{
							extension.AssignDataSource(series1, tmpSeriesDataSource);
						}
					}
				}
			}
		}
		#endregion

		#region 41_CellRangeDetection

		/// <summary>
		/// Indicates whether the specified cell is an empty cell.
		/// </summary>
		/// <param name="r">The row index.</param>
		/// <param name="c">The column index.</param>
		/// <returns>True if the value of the specified cell is an empty string, otherwise False.</returns>
		public bool IsEmptyCell(SheetView sheetView, int r, int c)
		{
			// A null value or one whose text is empty counts as empty; a space or a zero counts as
			// content.
			var value = sheetView.GetValue(r, c);
			if (value != null && value.ToString().Length > 0)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// Indicates whether the specified value is a numeric data.
		/// </summary>
		/// <param name="value">The value to be validated.</param>
		/// <param name="cellType">The cell type of the value itself.</param>
		/// <returns>True if the specified value is a numeric data, otherwise False.</returns>
		public bool IsNumericData(object value, ICellType cellType)
		{
			// Null values and any value in a DateTimeCellType count as numeric without looking
			// further, as do empty strings.
			if (value == null || cellType is DateTimeCellType)
			{
				return true;
			}
			if (value is byte || value is short || value is int ||
				value is long || value is ushort || value is uint || value is ulong ||
				value is float || value is double || value is decimal || value is TimeSpan ||
				value is DateTime)
			{
				return true;
			}
			else
			{
				var str = value.ToString();
				if (str.Length == 0)
				{
					return true;
				}

				decimal res;
				// Other values are parsed as decimal using the current culture, so "12.5" or "-3"
				// pass while "abc" fails.
				return decimal.TryParse(str, out res);
			}
		}

		/// <summary>
		/// Manner 0 to 3 picks the top, bottom, left or right neighbouring line; any other value
		/// throws. A side lying on the sheet edge counts as empty, which stops growth there.
		/// </summary>
		private bool IsBorderSideEmpty(SheetView sheetView, int nTop, int nLeft, int nBottom, int nRight, int manner)
		{
			int nColumnCount = sheetView.ColumnCount;
			int nRowCount = sheetView.RowCount;
			if (manner == 0) // Top
			{
				if (nTop == 0)
				{
					return true;
				}

				// The checked line extends one cell past each end, clamped to the sheet, so
				// diagonal neighbours also count as touching the block.
				int nLeftExt = Math.Max(0, nLeft - 1);
				int nRightExt = Math.Min(nColumnCount - 1, nRight + 1);
				int rIndex = nTop - 1;
				for (int cIndex = nLeftExt; cIndex <= nRightExt; cIndex++)
				{
					if (!IsEmptyCell(sheetView, rIndex, cIndex))
					{
						return false;
					}
				}

				return true;
			}
			else if (manner == 1) // Bottom
			{
				if (nBottom == nRowCount - 1)
				{
					return true;
				}

				int nLeftExt = Math.Max(0, nLeft - 1);
				int nRightExt = Math.Min(nColumnCount - 1, nRight + 1);
				int rIndex = nBottom + 1;
				for (int cIndex = nLeftExt; cIndex <= nRightExt; cIndex++)
				{
					if (!IsEmptyCell(sheetView, rIndex, cIndex))
					{
						return false;
					}
				}

				return true;
			}
			else if (manner == 2) // Left
			{
				if (nLeft == 0)
				{
					return true;
				}

				int nTopExt = Math.Max(0, nTop - 1);
				int nBottomExt = Math.Min(nRowCount - 1, nBottom + 1);
				int cIndex = nLeft - 1;
				for (int rIndex = nTopExt; rIndex <= nBottomExt; rIndex++)
				{
					if (!IsEmptyCell(sheetView, rIndex, cIndex))
					{
						return false;
					}
				}

				return true;
			}
			else if (manner == 3) // Right
			{
				if (nRight == nColumnCount - 1)
				{
					return true;
				}

				int nTopExt = Math.Max(0, nTop - 1);
				int nBottomExt = Math.Min(nRowCount - 1, nBottom + 1);
				int cIndex = nRight + 1;
				for (int rIndex = nTopExt; rIndex <= nBottomExt; rIndex++)
				{
					if (!IsEmptyCell(sheetView, rIndex, cIndex))
					{
						return false;
					}
				}
				return true;
			}
			else
			{
				throw new ArgumentOutOfRangeException("side");
			}
		}
		#endregion


		#region 44_FilterDataSource
		/// <summary>
		/// An index at or past Count yields 1.0 instead of reading the collection.
		/// </summary>
		private double GetValueAtOrOne(DoubleCollection values, int index)
		{
			if (index < values.Count)
			{
				return values[index];
			}

			return 1.0;
		}
		/// <summary>
		/// Gets the tooltip value of the series at the specified index and element.
		/// </summary>    
		public object GetSeriesTooltipValue(Series series, int index, int elementIndex)
		{
			// Only BoxWhiskerSeries has a per-element value, its median; every other type gives
			// null.
			if (series is BoxWhiskerSeries)
			{
				var boxWhiskerSeries = (BoxWhiskerSeries)series;
				return boxWhiskerSeries.GetMedian(index, elementIndex);
			}

			return null;
		}

		/// <summary>
		/// Gets the tooltip value of the series at the specified index.
		/// </summary>    
		public object GetSeriesTooltipValue(Series series, int index)
		{
			// Types are tested in this order and the first match wins, so a type deriving from an
			// earlier listed type takes that earlier branch.
			if (series is LineSeries)
			{
				var lineSeries = (LineSeries)series;
				return GetValueAtOrOne(lineSeries.Values, index);
			}
			if (series is PointSeries)
			{
				var pointSeries = (PointSeries)series;
				return GetValueAtOrOne(pointSeries.Values, index);
			}
			if (series is BarSeries)
			{
				var barSeries = (BarSeries)series;
				return GetValueAtOrOne(barSeries.Values, index);
			}
			if (series is HighLowBarSeries)
			{
				var hilowBarSeries = (HighLowBarSeries)series;
				// Multi-value series return a string joining values with ", ", e.g. high 5 and low
				// 2 give "5, 2"; single-value series return the boxed double.
				return GetValueAtOrOne(hilowBarSeries.HighValues, index) + ", " + GetValueAtOrOne(hilowBarSeries.LowValues, index);
			}
			if (series is HighLowCloseSeries)
			{
				var hilowCloseSeries = (HighLowCloseSeries)series;
				return GetValueAtOrOne(hilowCloseSeries.HighValues, index) + ", " + GetValueAtOrOne(hilowCloseSeries.LowValues, index) + ", " + GetValueAtOrOne(hilowCloseSeries.CloseValues, index);
			}
			if (series is OpenHighLowCloseSeries)
			{
				var openHighLowCloseSeries = (OpenHighLowCloseSeries)series;
				return GetValueAtOrOne(openHighLowCloseSeries.OpenValues, index) + ", " + GetValueAtOrOne(openHighLowCloseSeries.HighValues, index) + ", " + GetValueAtOrOne(openHighLowCloseSeries.LowValues, index) + ", " + GetValueAtOrOne(openHighLowCloseSeries.CloseValues, index);
			}
			if (series is CandlestickSeries)
			{
				var candlestickSeries = (CandlestickSeries)series;
				return GetValueAtOrOne(candlestickSeries.OpenValues, index) + ", " + GetValueAtOrOne(candlestickSeries.HighValues, index) + ", " + GetValueAtOrOne(candlestickSeries.LowValues, index) + ", " + GetValueAtOrOne(candlestickSeries.CloseValues, index);
			}
			if (series is AreaSeries)
			{
				var areaSeries = (AreaSeries)series;
				return GetValueAtOrOne(areaSeries.Values, index);
			}
			if (series is HighLowAreaSeries)
			{
				var hilowAreaSeries = (HighLowAreaSeries)series;
				return GetValueAtOrOne(hilowAreaSeries.HighValues, index) + ", " + GetValueAtOrOne(hilowAreaSeries.LowValues, index);
			}
			if (series is XYLineSeries)
			{
				var xyLineSeries = (XYLineSeries)series;
				return GetValueAtOrOne(xyLineSeries.XValues, index) + ", " + GetValueAtOrOne(xyLineSeries.YValues, index);
			}
			if (series is XYPointSeries)
			{
				var xyPointSeries = (XYPointSeries)series;
				return GetValueAtOrOne(xyPointSeries.XValues, index) + ", " + GetValueAtOrOne(xyPointSeries.YValues, index);
			}
			if (series is XYBubbleSeries)
			{
				var xyBubbleSeries = (XYBubbleSeries)series;
				return GetValueAtOrOne(xyBubbleSeries.XValues, index) + ", " + GetValueAtOrOne(xyBubbleSeries.YValues, index);
			}
			if (series is XYZLineSeries)
			{
				var xyzLineSeries = (XYZLineSeries)series;
				return GetValueAtOrOne(xyzLineSeries.XValues, index) + ", " + GetValueAtOrOne(xyzLineSeries.YValues, index) + ", " + GetValueAtOrOne(xyzLineSeries.ZValues, index);
			}
			if (series is XYZPointSeries)
			{
				var xyzPointSeries = (XYZPointSeries)series;
				return GetValueAtOrOne(xyzPointSeries.XValues, index) + ", " + GetValueAtOrOne(xyzPointSeries.YValues, index) + ", " + GetValueAtOrOne(xyzPointSeries.ZValues, index);
			}
			if (series is XYZSurfaceSeries)
			{
				// Surface series report the index itself rather than a value; any type not listed
				// falls through to null.
				return index;
			}
			if (series is PieSeries)
			{
				var pieSeries = (PieSeries)series;
				return GetValueAtOrOne(pieSeries.Values, index);
			}
			if (series is PolarLineSeries)
			{
				var polarLineSeries = (PolarLineSeries)series;
				return GetValueAtOrOne(polarLineSeries.XValues, index) + ", " + GetValueAtOrOne(polarLineSeries.YValues, index);
			}
			if (series is PolarPointSeries)
			{
				var polarPointSeries = (PolarPointSeries)series;
				return GetValueAtOrOne(polarPointSeries.XValues, index) + ", " + GetValueAtOrOne(polarPointSeries.YValues, index);
			}
			if (series is PolarAreaSeries)
			{
				var polarAreaSeries = (PolarAreaSeries)series;
				return GetValueAtOrOne(polarAreaSeries.XValues, index) + ", " + GetValueAtOrOne(polarAreaSeries.YValues, index);
			}
			if (series is RadarLineSeries)
			{
				var radarLineSeries = (RadarLineSeries)series;
				return GetValueAtOrOne(radarLineSeries.Values, index);
			}
			if (series is RadarPointSeries)
			{
				var radarPointSeries = (RadarPointSeries)series;
				return GetValueAtOrOne(radarPointSeries.Values, index);
			}
			if (series is RadarAreaSeries)
			{
				var radarAreaSeries = (RadarAreaSeries)series;
				return GetValueAtOrOne(radarAreaSeries.Values, index);
			}
			if (series is WaterfallSeries)
			{
				var waterfallSeries = (WaterfallSeries)series;
				return GetValueAtOrOne(waterfallSeries.Values, index);
			}

			return null;
		}
		#endregion

		#region 48_ParseChartFormula
		/// <summary>
		/// Parse and decompose the chart formula
		/// </summary>
		/// <param name="formula">Target formula.</param>
		/// <param name="source">Target source of parse.</param>
		/// <param name="useR1C1">True if the formula uses R1C1, otherwise False.</param>
		/// <param name="dataModels">Target data model list to find cells.</param>
		/// <param name="referenceError">True if the parse was failed with dst reference.</param>
		/// <returns>List of expression parsed.</returns>
		public List<FarPoint.CalcEngine.Expression> ParseChartFormula(string formula, bool useR1C1, INameSupport source,
			ArrayList dataModels, out bool referenceError)
		{
			// Wraps the internal parser; the caller's useR1C1 is passed by value here, so a style
			// switch made during parsing is not reported back.
			return ParseChartFormulaInternal(formula, ref useR1C1, source, dataModels, out referenceError);
		}

		internal List<FarPoint.CalcEngine.Expression> ParseChartFormulaInternal(string formula, ref bool useR1C1, INameSupport source,
		ArrayList dataModels, out bool referenceError)
		{
			// Parsing is tried in the given reference style, then in the opposite one; success on
			// the second try flips the ref flag so internal callers learn the style that worked.
			var parser = new Parser();
			Hashtable dataModelAliases = null;
			parser.Source = source;
			Expression exp = null;
			try
			{
				exp = parser.ParseChartDataSource(formula, 0, 0, useR1C1, null, dataModelAliases, dataModels);
			}
			catch
			{
				try
				{
					exp = parser.ParseChartDataSource(formula, 0, 0, !useR1C1, null, dataModelAliases, dataModels);
					useR1C1 = !useR1C1;
				}
				catch
				{
					// Both attempts failing, for any exception, yields null with referenceError
					// set.
					referenceError = true;
					return null;
				}
			}

			var ret = new List<FarPoint.CalcEngine.Expression>();

			// Union expressions are split into their parts; anything else becomes a one-entry
			// list.
			if (exp is BinaryOperatorExpression)
			{
				AddFlattenedExpressions(ret, exp);
			}
			else
			{
				ret.Add(exp);
			}
			
			referenceError = false;

			return ret;
		}

		/// <summary>
		/// Recurses left before right, keeping source order: a union of three ranges, parsed as
		/// nested binary unions, yields three entries left to right. Binary operators other than
		/// union are kept whole.
		/// </summary>
		private void AddFlattenedExpressions(List<FarPoint.CalcEngine.Expression> list, FarPoint.CalcEngine.Expression expression)
		{
			if (expression is BinaryOperatorExpression)
			{
				var binary = (BinaryOperatorExpression)expression;
				if (binary.Operator is UnionOperatorInfo)
				{
					var left = binary.Arg0;
					var right = binary.Arg1;

					AddFlattenedExpressions(list, left);
					AddFlattenedExpressions(list, right);
				}
				else
				{
					list.Add(expression);
				}
			}
			else
			{
				list.Add(expression);
			}
		}
		#endregion

		#region 49_ToStringFormula
		/// <summary>
		/// Parses the reference of the given sheetCellRange.
		/// </summary>
		/// <param name="scr"></param>
		/// <returns></returns>
		public string GetFormula(SheetCellRange scr)
		{
			// A null range maps to an empty string rather than throwing.
			if (scr == null)
			{
				return string.Empty;
			}

			object model = scr.SheetView == null ? null : scr.SheetView.DataModel;
			// A grouped model is unwrapped to its target model, and a model without INameSupport
			// is replaced by null before building the expression.
			if (model is IGroupSupport)
			{
				model = ((IGroupSupport)model).TargetModel;
			}
			if (!(model is INameSupport))
			{
				model = null;
			}

			var expression = new ExternalRangeExpression(model, scr.Row, scr.Column, scr.RowCount, scr.ColumnCount);
			var parser = new Parser();
			// The range is unparsed relative to 0,0 in the sheet's reference style, R1C1 only when
			// the sheet says so, and every "$?" sequence is removed from the result.
			return parser.Unparse(expression, 0, 0, scr.SheetView != null && scr.SheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty);
		}
		#endregion

	}
}
