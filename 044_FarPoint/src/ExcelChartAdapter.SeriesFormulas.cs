/*
 * Converts chart series formulas read from an Excel workbook into formula text for spread-bound
 * SeriesDataField objects, and applies series label, marker, drop line and axis settings to chart
 * models. Formulas arrive either as a binary token stream, which FormulaParser2 turns into an
 * Expression, or as text, which ParseSeriesFormula cleans and re-parses. Either way a Parser
 * unparses the expression in the sheet's reference style. When HasPlotDFlagBit4 or
 * HasPlotDFlagBit8 reports true, header counts looked up by external source name in
 * columnHeaderRowCounts and columnOffsets are negated onto that Parser first. Category fields also
 * take the range's row and column counts so their data orientation can be chosen. The axis setters
 * find the chart on the resolved sheet, or on the active sheet when Spread is null, and change
 * only plot areas whose type matches the requested PlotAreaType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using AxisType = FarPoint.Excel.AxisType;
using BorderLine = FarPoint.Excel.BorderLine;
using DataOrientation = FarPoint.Win.Spread.Chart.DataOrientation;
using ExcelException = FarPoint.Excel.ExcelException;
using Expression = FarPoint.CalcEngine.Expression;
using Fill = FarPoint.Win.Chart.Fill;
using FillInfo = FarPoint.Excel.FillInfo;
using ILabelFormatter = FarPoint.Win.ILabelFormatter;
using IndexAxis = FarPoint.Win.Chart.IndexAxis;
using Line = FarPoint.Win.Chart.Line;
using Marker = FarPoint.Win.Chart.Marker;
using MarkerType = FarPoint.Excel.MarkerType;
using Parser = FarPoint.Win.Spread.Model.Parser;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using PlotAreaType = FarPoint.Excel.PlotAreaType;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using SegmentDataType = FarPoint.Win.Spread.Chart.SegmentDataType;
using Series = FarPoint.Win.Chart.Series;
using SeriesDataField = FarPoint.Win.Spread.Chart.SeriesDataField;
using SpreadChart = FarPoint.Win.Spread.Chart.SpreadChart;
using TextVerticalType = FarPoint.Excel.TextVerticalType;

internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader
	, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4
	, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9
	, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime
{
	#region Series data fields

	/// <summary>
	/// Parses the formula from r when it is not null, otherwise uses the input formula
	/// </summary>
	private SeriesDataField CreateOpenField(short sheetIndex, SheetView sheet, BinaryReader r, string formula)
	{
		// Returns null when no spread resolves for the sheet; in that case r is left unread.
		SeriesDataField sdfOpen = null;

		RalraNo spread = ResolveSpread(sheet);

		if (spread != null)
		{
			// The binary reader wins over the text formula. With r null and formula empty the
			// result stays null.
			if (r != null)
			{
				string open = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, r);

				// The field is created even when the binary parse yields an empty string, unlike
				// the category field, which requires non-empty text.
				sdfOpen = new SeriesDataField(spread, OpenFieldName, open);
			}
			else if (!string.IsNullOrEmpty(formula))
			{
				string open = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);

				sdfOpen = new SeriesDataField(spread, OpenFieldName, open);
			}
		}

		return sdfOpen;
	}

	/// <summary>
	/// Parses the formula from r when it is not null, otherwise uses the input formula
	/// </summary>
	private SeriesDataField CreateHighField(short sheetIndex, SheetView sheet, BinaryReader r, string formula)
	{
		SeriesDataField sdfHigh = null;
		RalraNo spread = ResolveSpread(sheet);

		if (spread != null)
		{
			if (r != null)
			{
				string high = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, r);

				sdfHigh = new SeriesDataField(spread, ExcelChartAdapter.HighFieldName, high);
			}
			else if (!string.IsNullOrEmpty(formula))
			{
				string high = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);

				sdfHigh = new SeriesDataField(spread, ExcelChartAdapter.HighFieldName, high);
			}
		}

		return sdfHigh;
	}

	/// <summary>
	/// Parses the formula from r when it is not null, otherwise uses the input formula
	/// </summary>
	private SeriesDataField CreateLowField(short sheetIndex, SheetView sheet, BinaryReader r, string formula)
	{
		SeriesDataField sdfLow = null;
		RalraNo spread = ResolveSpread(sheet);

		if (spread != null)
		{
			if (r != null)
			{
				string low = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, r);

				sdfLow = new SeriesDataField(spread, ExcelChartAdapter.LowFieldName, low);
			}
			else if (!string.IsNullOrEmpty(formula))
			{
				string low = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);

				sdfLow = new SeriesDataField(spread, ExcelChartAdapter.LowFieldName, low);
			}
		}

		return sdfLow;
	}

	/// <summary>
	/// Parses the formula from r when it is not null, otherwise uses the input formula
	/// </summary>
	private SeriesDataField CreateCloseField(short sheetIndex, SheetView sheet, BinaryReader r, string formula)
	{
		SeriesDataField sdfClose = null;

		RalraNo spread = ResolveSpread(sheet);

		if (spread != null)
		{
			if (r != null)
			{
				string close = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, r);
				sdfClose = new SeriesDataField(spread, ExcelChartAdapter.CloseFieldName, close);
			}
			else if (!string.IsNullOrEmpty(formula))
			{
				string close = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);
				sdfClose = new SeriesDataField(spread, ExcelChartAdapter.CloseFieldName, close);
			}
		}

		return sdfClose;
	}

	/// <summary>
	/// Passes a null category string, so orientation can only come from the range shape compared
	/// against dataOrientation.
	/// </summary>
	private SeriesDataField CreateCategoryField(short sheetIndex, SheetView sheet, BinaryReader r, string formula, int dataOrientation, SegmentDataType categoryDataTypeExcel)
	{
		return CreateCategoryFieldWithOrientation(sheetIndex, sheet, r, formula, dataOrientation, categoryDataTypeExcel, null);
	}

	/// <summary>
	/// Builds the category field. An explicit category string decides orientation first; otherwise
	/// ResolveDataOrientation compares dataOrientation with the parsed range's row and column
	/// counts.
	/// </summary>
	private SeriesDataField CreateCategoryFieldWithOrientation(short sheetIndex, SheetView sheet, BinaryReader r,
		string formula, int dataOrientation, SegmentDataType categoryDataTypeExcel, string category)
	{
		SeriesDataField sdfCategory = null;

		RalraNo spread = ResolveSpread(sheet);

		if (spread != null)
		{
			// -1 marks an unknown size. It stays -1 for names and for expressions that are not
			// references.
			int rows = -1;
			int cols = -1;
			string category2 = null;

			if (r != null)
			{
				category2 = this.GetSeriesFormulaFromBinary(sheetIndex, sheet, r, out rows, out cols);
			}
			else if (!string.IsNullOrEmpty(formula))
			{
				category2 = this.ParseSeriesFormulaRange(sheetIndex, sheet, formula, out rows, out cols);
			}

			// Unlike the open, high, low and close fields, no category field is created for empty
			// formula text.
			if (!string.IsNullOrEmpty(category2))
			{
				sdfCategory = new SeriesDataField(spread, CategoryField, category2, categoryDataTypeExcel);

				if (!string.IsNullOrEmpty(category))
				{
					// The comparison is exact and case-sensitive, so any other non-empty value,
					// including "horizontal", gives Vertical.
					sdfCategory.DataOrientation = category.Equals("Horizontal") ? DataOrientation.Horizontal : DataOrientation.Vertical;
				}
				else
				{
					// When dataOrientation is -1, or both counts are unknown, DataOrientation
					// keeps whatever SeriesDataField assigns by default.
					if (dataOrientation != -1)
					{
						if (rows != -1 || cols != -1)
						{
							sdfCategory.DataOrientation = ResolveDataOrientation(dataOrientation, rows, cols);
						}
					}
				}
			}
		}

		return sdfCategory;
	}

	#endregion

	#region Series formulas

	/// <summary>
	/// Same parse as GetSeriesFormulaTextFromBinary, but also reports the referenced range's row
	/// and column counts. Returns an empty string, with both counts at -1, when sheet or r is null.
	/// </summary>
	private string GetSeriesFormulaFromBinary(short sheetIndex, SheetView sheet, BinaryReader r, out int rows, out int cols)
	{
		string result = string.Empty;
		rows = -1;
		cols = -1;

		if (sheet != null && r != null)
		{
			int iError = -1;
			CalcError error = null;
			try
			{
				bool cellRefA1 = sheet.ReferenceStyle == ReferenceStyle.A1;
				// Parses relative to row 0, column 0 with no second reader. Whether references are
				// A1 or R1C1 follows the sheet's ReferenceStyle.
				FormulaParser2 recordStream = new FormulaParser2(r, (BinaryReader)null, (int)sheetIndex, 0, 0, cellRefA1);

				// chartNames must be attached before ParseFormula so that name tokens in the
				// stream can be resolved.
				recordStream.ExternalNames = chartNames;
				Expression expr = recordStream.ParseFormula(labelItems, axisItems, this.chartContext, this.externalNames, false, ref error, ref iError, parseTokens);

				// A name is returned bare and early, so rows and cols stay -1 and no header
				// adjustment is applied.
				if (expr is NameExpression)
				{
					return (expr as NameExpression).Name;
				}

				// Only plain and external references carry a size. Other expression kinds leave
				// both counts at -1.
				if (expr is ReferenceExpression)
				{
					ReferenceExpression rExpr = expr as ReferenceExpression;
					rows = rExpr.RowCount;
					cols = rExpr.ColumnCount;
				}
				else if (expr is ExternalReferenceExpression)
				{
					ExternalReferenceExpression extExpr = expr as ExternalReferenceExpression;
					rows = extExpr.RowCount;
					cols = extExpr.ColumnCount;
				}

				if (expr != null)
				{
					Parser p = new Parser();
					// Header counts are applied only when one of the plot flag bits is set. Bit 8
					// controls the row count and bit 4 controls the column count, each checked
					// separately below.
					if (HasPlotDFlagBit8() || HasPlotDFlagBit4())
					{
						p.ContainCustomRowOrColumnHeaders = true;
						string sourceName = GetExternalSourceName(expr);
						if (!string.IsNullOrEmpty(sourceName))
						{
							int headerRowCount;
							if (HasPlotDFlagBit8() && this.columnHeaderRowCounts != null && this.columnHeaderRowCounts.TryGetValue(sourceName, out headerRowCount))
							{
								// The stored count is negated. For example, a source mapped to 2
								// in columnHeaderRowCounts sets ColumnHeaderRowCount to -2.
								p.ColumnHeaderRowCount = -headerRowCount;
							}
							int headerColumnCount;
							if (HasPlotDFlagBit4() && this.columnOffsets != null && this.columnOffsets.TryGetValue(sourceName, out headerColumnCount))
							{
								p.RowHeaderColumnCount = -headerColumnCount;
							}
						}
					}

					// The last argument is true when the sheet uses R1C1 style, so the text
					// matches the sheet's notation.
					result = p.Unparse(expr, 0, 0, !cellRefA1);
					// One leading "(" and one trailing ")" are removed, each checked on its own.
					// For example, "(A1:A3,B1:B3)" becomes "A1:A3,B1:B3".
					if (!string.IsNullOrEmpty(result) && result.StartsWith("("))
					{
						result = result.Remove(0, 1);
					}
					if (!string.IsNullOrEmpty(result) && result.EndsWith(")"))
					{
						result = result.Remove(result.Length - 1, 1);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one from the parser, is rethrown as an ExcelException.
				// Its message is the localized error text followed by the sheet index, and the
				// original exception is kept as the inner exception.
				ExcelException excelException = new ExcelException(SpreadResources.Strings.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex.ToString(), ex);
				throw excelException;
			}
		}

		return result;
	}

	/// <summary>
	/// formula must be non-null because Contains is called before any null check. The parsed
	/// expression is handed back through expr so that ParseSeriesFormulaRange can read the range
	/// size.
	/// </summary>
	private string ParseSeriesFormula(short sheetIndex, SheetView sheet, string formula, out Expression expr)
	{
		// Removes every "[0]!" occurrence. For example, "[0]!Sales" becomes "Sales".
		if (formula.Contains("[0]!"))
		{
			formula = formula.Replace("[0]!", string.Empty);
		}
		// Strips one outer parenthesis at each end before parsing, the same way the binary path
		// strips them after unparsing.
		if (!string.IsNullOrEmpty(formula) && formula.StartsWith("("))
		{
			formula = formula.Remove(0, 1);
		}
		if (!string.IsNullOrEmpty(formula) && formula.EndsWith(")"))
		{
			formula = formula.Remove(formula.Length - 1, 1);
		}

		expr = ParseFormulaWithNames(sheetIndex, formula);

		// On a null or error parse, the cleaned text survives only if it mentions the sheet's name
		// and either activeSheetIndex is set or Spread is null. Every other case yields "#REF!".
		if (expr == null || expr is ErrorExpression)
		{
			if (this.activeSheetIndex != -1 || this.Spread == null)
			{
				if (formula.Contains(sheet.SheetName))
				{
					return formula;
				}
			}
			return "#REF!";
		}

		// Without either flag bit set, the cleaned input text is returned unchanged rather than
		// unparsed.
		if (HasPlotDFlagBit4() || HasPlotDFlagBit8())
		{
			try
			{
				if (expr != null)
				{
					bool cellRefA1 = sheet.ReferenceStyle == ReferenceStyle.A1;
					Parser p = new Parser();
					p.ContainCustomRowOrColumnHeaders = true;
					string sourceName = GetExternalSourceName(expr);
					if (!string.IsNullOrEmpty(sourceName))
					{
						int headerRowCount;
						if (HasPlotDFlagBit8() && this.columnHeaderRowCounts != null && this.columnHeaderRowCounts.TryGetValue(sourceName, out headerRowCount))
						{
							p.ColumnHeaderRowCount = -headerRowCount;
						}
						int headerColumnCount;
						if (HasPlotDFlagBit4() && this.columnOffsets != null && this.columnOffsets.TryGetValue(sourceName, out headerColumnCount))
						{
							p.RowHeaderColumnCount = -headerColumnCount;
						}
					}
					// Unparses with the header counts applied, using the same negation rule as the
					// binary path.
					return p.Unparse(expr, 0, 0, !cellRefA1);
				}
			}
			catch (Exception ex)
			{
				ExcelException excelException = new ExcelException(SpreadResources.Strings.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex.ToString(), ex);
				throw excelException;
			}
		}

		return formula;
	}

	/// <summary>
	/// Text-only wrapper that discards the parsed expression.
	/// </summary>
	private string ParseSeriesFormulaText(short sheetIndex, SheetView sheet, string formula)
	{
		Expression expr = null;
		return ParseSeriesFormula(sheetIndex, sheet, formula, out expr);
	}

	/// <summary>
	/// Like ParseSeriesFormulaText, but also reports the range size. For a name, the size is read
	/// from the sheet's custom name definition, and only when that definition is an
	/// ExternalRangeExpression.
	/// </summary>
	private string ParseSeriesFormulaRange(short sheetIndex, SheetView sheet, string formula, out int rows, out int cols)
	{
		rows = -1;
		cols = -1;
		Expression expr = null;
		string result = ParseSeriesFormula(sheetIndex, sheet, formula, out expr);

		if (expr is ReferenceExpression)
		{
			ReferenceExpression rExpr = expr as ReferenceExpression;
			rows = rExpr.RowCount;
			cols = rExpr.ColumnCount;
		}
		else if (expr is ExternalReferenceExpression)
		{
			ExternalReferenceExpression extExpr = expr as ExternalReferenceExpression;
			rows = extExpr.RowCount;
			cols = extExpr.ColumnCount;
		}
		else if (expr is NameExpression)
		{
			NameExpression nameExpr = expr as NameExpression;
			Expression customName = sheet.GetCustomName(nameExpr.Name);
			if (customName is ExternalRangeExpression)
			{
				ExternalRangeExpression rangeExpr = customName as ExternalRangeExpression;
				rows = rangeExpr.RowCount;
				cols = rangeExpr.ColumnCount;
			}
		}

		return result;
	}

	/// <summary>
	/// Chooses Vertical when dataOrientation is strictly closer to rows than to cols, and
	/// Horizontal otherwise, ties included. For example, dataOrientation 3 with rows 3 and cols 1
	/// gives distances 0 and 2, so Vertical. With rows 1 and cols 3 the distances are 2 and 0, so
	/// Horizontal.
	/// </summary>
	private DataOrientation ResolveDataOrientation(int dataOrientation, int rows, int cols)
	{
		DataOrientation orientation = DataOrientation.Horizontal;
		if (dataOrientation != -1)
		{
			if (rows != -1 || cols != -1)
			{
				int rowDistance = Math.Abs(dataOrientation - rows);
				int colDistance = Math.Abs(dataOrientation - cols);
				if (rowDistance < colDistance)
				{
					orientation = DataOrientation.Vertical;
				}
			}
		}
		return orientation;
	}

	/// <summary>
	/// Parses a binary series formula into text without reporting size. It shares the name
	/// shortcut, the header adjustment, the parenthesis stripping and the exception wrapping with
	/// GetSeriesFormulaFromBinary.
	/// </summary>
	private string GetSeriesFormulaTextFromBinary(short sheetIndex, SheetView sheet, BinaryReader r)
	{
		string result = string.Empty;

		if (sheet != null && r != null)
		{
			int iError = -1;
			CalcError error = null;
			try
			{
				bool cellRefA1 = sheet.ReferenceStyle == ReferenceStyle.A1;
				FormulaParser2 recordStream = new FormulaParser2(r, (BinaryReader)null, (int)sheetIndex, 0, 0, cellRefA1);

				recordStream.ExternalNames = chartNames;
				Expression expr = recordStream.ParseFormula(labelItems, axisItems, this.chartContext, this.externalNames, false, ref error, ref iError, parseTokens);

				if (expr is NameExpression)
				{
					return (expr as NameExpression).Name;
				}

				if (expr != null)
				{
					Parser p = new Parser();
					if (HasPlotDFlagBit8() || HasPlotDFlagBit4())
					{
						p.ContainCustomRowOrColumnHeaders = true;
						string sourceName = GetExternalSourceName(expr);
						if (!string.IsNullOrEmpty(sourceName))
						{
							int headerRowCount;
							if (HasPlotDFlagBit8() && this.columnHeaderRowCounts != null && this.columnHeaderRowCounts.TryGetValue(sourceName, out headerRowCount))
							{
								p.ColumnHeaderRowCount = -headerRowCount;
							}
							int headerColumnCount;
							if (HasPlotDFlagBit4() && this.columnOffsets != null && this.columnOffsets.TryGetValue(sourceName, out headerColumnCount))
							{
								p.RowHeaderColumnCount = -headerColumnCount;
							}
						}
					}

					result = p.Unparse(expr, 0, 0, !cellRefA1);
					if (!string.IsNullOrEmpty(result) && result.StartsWith("("))
					{
						result = result.Remove(0, 1);
					}
					if (!string.IsNullOrEmpty(result) && result.EndsWith(")"))
					{
						result = result.Remove(result.Length - 1, 1);
					}
				}
			}
			catch (Exception ex)
			{
				ExcelException excelException = new ExcelException(SpreadResources.Strings.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex.ToString(), ex);
				throw excelException;
			}
		}

		return result;
	}

	/// <summary>
	/// Yields a lookup key only for an external reference whose Source implements INameSupport. A
	/// null result makes callers skip both header count lookups.
	/// </summary>
	private string GetExternalSourceName(Expression a)
	{
		if (a is ExternalReferenceExpression && (a as ExternalReferenceExpression).Source is INameSupport)
		{
			INameSupport ns = (a as ExternalReferenceExpression).Source as INameSupport;

			return ns.Name;
		}
		return null;
	}

	/// <summary>
	/// Produces one value per category, so the output is always the same length as the input.
	/// Entries double.TryParse rejects, which parses under the current culture, are replaced by
	/// their index. For example, ["1.5", "x", "4"] gives [1.5, 1, 4].
	/// </summary>
	private List<double> ParseNumericCategories(List<string> categories)
	{
		List<double> values = new List<double>();
		for (int i = 0; i < categories.Count; i++)
		{
			double value;
			if (double.TryParse(categories[i], out value))
			{
				values.Add(value);
			}
			else
			{
				values.Add((double)i);
			}
		}
		return values;
	}

	#endregion

	#region Series Label
	/// <summary>
	/// LabelVisible is OR-ed, so passing false never hides labels that are already visible. The
	/// percentage flag is set outright.
	/// </summary>
	private void SetPieLabelOptions(PieSeries a, bool b)
	{
		if (a != null)
		{
			a.LabelVisible |= b;
			a.LabelContainsPercentage = b;
		}
	}

	/// <summary>
	/// b, c and d are the value, series name and category name flags. For the XY types, d and b
	/// instead drive the X and Y values. Labels are visible when any of the three is set.
	/// </summary>
	private void ApplySeriesLabels(Series a, bool b, bool c, bool d, string e, TextVerticalType f, int g, int lableFormatPropertyId, string i)
	{
		if (a != null)
		{
			a.LabelVisible = b || c || d;
			a.LabelContainsSeriesName = c;
			// An empty separator keeps the series' existing separator.
			if (!string.IsNullOrEmpty(e))
			{
				a.LabelSeparator = e;
			}
			a.LabelTextDirection = ToTextDirection(f);
			a.LabelRotationAngle = g;

			ILabelFormatter labelFormatter = null;
			bool negative;

			// FormatLabel supplies both outputs. The existing formatter is replaced only when a
			// non-null one comes back, but LabelNegativeRed is always overwritten.
			FormatLabel(lableFormatPropertyId, i, out labelFormatter, out negative);
			if (labelFormatter != null)
			{
				a.LabelFormatter = labelFormatter;
			}

			// When the value is negative, decided to show as red font or not in later to support reading
			a.LabelNegativeRed = negative;

			// These checks are separate if statements rather than an else chain, so a series
			// matching several types gets each matching property set.
			if (a is YSeries)
			{
				(a as YSeries).LabelContainsCategoryName = d;
				if (a is WaterfallSeries)
				{
					(a as WaterfallSeries).LabelContainsValue = b;
				}
				else if (a is BoxWhiskerSeries)
				{
					(a as BoxWhiskerSeries).LabelContainsValue = b;
				}
			}

			// This chain runs whether or not the YSeries block above matched.
			if (a is AreaSeries)
			{
				(a as AreaSeries).LabelContainsValue = b;
			}
			else if (a is BarSeries)
			{
				(a as BarSeries).LabelContainsValue = b;
			}
			else if (a is LineSeries)
			{
				(a as LineSeries).LabelContainsValue = b;
			}
			else if (a is PointSeries)
			{
				(a as PointSeries).LabelContainsValue = b;
			}

			if (a is PieSeries)
			{
				(a as PieSeries).LabelContainsValue = b;
				(a as PieSeries).LabelContainsCategoryName = d;
			}

			if (a is SunburstSeries)
			{
				(a as SunburstSeries).LabelContainsValue = b;
				(a as SunburstSeries).LabelContainsCategoryName = d;
			}

			if (a is TreemapSeries)
			{
				(a as TreemapSeries).LabelContainsValue = b;
				(a as TreemapSeries).LabelContainsCategoryName = d;
			}

			if (a is RadarSeries)
			{
				(a as RadarSeries).LabelContainsCategoryName = d;
			}

			if (a is RadarLineSeries)
			{
				(a as RadarLineSeries).LabelContainsValue = b;
				(a as RadarSeries).LabelContainsCategoryName = d;
			}

			// Each XY branch returns after setting its flags, so at most one of the following XY
			// blocks applies.
			if (a is XYBubbleSeries)
			{
				(a as XYBubbleSeries).LabelContainsXValue = d;
				(a as XYBubbleSeries).LabelContainsYValue = b;
				return;
			}

			if (a is XYPointSeries)
			{
				(a as XYPointSeries).LabelContainsXValue = d;
				(a as XYPointSeries).LabelContainsYValue = b;
				return;
			}

			if (a is XYLineSeries)
			{
				(a as XYLineSeries).LabelContainsXValue = d;
				(a as XYLineSeries).LabelContainsYValue = b;
				return;
			}

			if (a is XYZLineSeries)
			{
				(a as XYZLineSeries).LabelContainsXValue = d;
				(a as XYZLineSeries).LabelContainsYValue = b;
				return;
			}

			if (a is XYZPointSeries)
			{
				(a as XYZPointSeries).LabelContainsXValue = d;
				(a as XYZPointSeries).LabelContainsYValue = b;
			}
		}
	}

	#endregion
	#region Points
	/// <summary>
	/// Marker, border line and fill are built before the type check. If all three are null nothing
	/// changes. Otherwise the first matching series type gets all three values, nulls included.
	/// </summary>
	private void ApplySeriesMarkers(Series a, MarkerType b, int c, BorderLine d, FillInfo e)
	{
		Marker marker = CreateMarker(b, c);
		Line line = this.ToDefaultChartLine(d);
		Fill fill = this.CreateFill(e);
		if (fill != null || marker != null || line != null)
		{
			LineSeries lineSeries = a as LineSeries;
			if (lineSeries != null)
			{
				lineSeries.PointFill = fill;
				lineSeries.PointMarker = marker;
				lineSeries.PointBorder = line;
				return;
			}

			XYPointSeries xyPointSeries = a as XYPointSeries;
			if (xyPointSeries != null)
			{
				xyPointSeries.PointFill = fill;
				xyPointSeries.PointMarker = marker;
				xyPointSeries.PointBorder = line;
				return;
			}

			XYLineSeries xyLineSeries = a as XYLineSeries;
			if (xyLineSeries != null)
			{
				xyLineSeries.PointFill = fill;
				xyLineSeries.PointMarker = marker;
				xyLineSeries.PointBorder = line;
				return;
			}

			// Series of any type other than these four are left untouched.
			RadarLineSeries radarLineSeries = a as RadarLineSeries;
			if (radarLineSeries != null)
			{
				radarLineSeries.PointFill = fill;
				radarLineSeries.PointMarker = marker;
				radarLineSeries.PointBorder = line;
			}
		}
	}

	#endregion

	#region Drop Line
	/// <summary>
	/// Only line and area series have drop lines. DropLinesLine is replaced even when b is false.
	/// </summary>
	private void ApplyDropLines(Series a, bool b, BorderLine c)
	{
		if (a != null)
		{
			LineSeries lineSeries = a as LineSeries;
			if (lineSeries != null)
			{
				lineSeries.DropLinesVisible = b;
				lineSeries.DropLinesLine = ToDefaultChartLine(c);
				return;
			}

			AreaSeries areaSeries = a as AreaSeries;
			if (areaSeries != null)
			{
				areaSeries.DropLinesVisible = b;
				areaSeries.DropLinesLine = ToDefaultChartLine(c);
			}
		}
	}
	#endregion

	#region Axis
	/// <summary>
	/// Always returns true. Every plot area in the chart whose type matches plotType is updated,
	/// not just the first. Axis indexes outside a collection's range are ignored.
	/// </summary>
	public bool ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotType, AxisType axisType, int index, bool isAuto, bool isReverse, bool isLogScale, double interval)
	{
		SpreadChart chart;
		if (Spread != null)
			chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
		else
			chart = ActiveSheet.Charts[chartIndex];

		if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
		{
			foreach (PlotArea pa in chart.Model.PlotAreas)
			{
				if (pa is YPlotArea && plotType == PlotAreaType.YPlotArea)
				{
					YPlotArea pa2 = pa as YPlotArea;
					// A Y plot area has a single X axis, so only index 0 applies. Its Z axis
					// branch, by contrast, applies for any index.
					if (axisType == AxisType.XAxis && index == 0)
					{
						ConfigureIndexAxisScale(pa2.XAxis, isAuto, isReverse, isLogScale, interval);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						ConfigureValueAxisScale(pa2.YAxes[index], isAuto, isLogScale, interval, isReverse);
					}
					else if (axisType == AxisType.ZAxis)
					{
						ConfigureIndexAxisScale(pa2.ZAxis, isAuto, isReverse, isLogScale, interval);
					}
				}
				else if (pa is XYPlotArea && plotType == PlotAreaType.XYPlotArea)
				{
					XYPlotArea pa2 = pa as XYPlotArea;
					if (axisType == AxisType.XAxis && index < pa2.XAxes.Count)
					{
						ConfigureValueAxisScale(pa2.XAxes[index], isAuto, isLogScale, interval, isReverse);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						ConfigureValueAxisScale(pa2.YAxes[index], isAuto, isLogScale, interval, isReverse);
					}
					else if (axisType == AxisType.ZAxis)
					{
						ConfigureIndexAxisScale(pa2.ZAxis, isAuto, isReverse, isLogScale, interval);
					}
				}
				else if (pa is XYZPlotArea && plotType == PlotAreaType.XYZPlotArea)
				{
					XYZPlotArea pa2 = pa as XYZPlotArea;
					if (axisType == AxisType.XAxis && index < pa2.XAxes.Count)
					{
						ConfigureValueAxisScale(pa2.XAxes[index], isAuto, isLogScale, interval, isReverse);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						ConfigureValueAxisScale(pa2.YAxes[index], isAuto, isLogScale, interval, isReverse);
					}
					else if (axisType == AxisType.ZAxis && index < pa2.ZAxes.Count)
					{
						ConfigureValueAxisScale(pa2.ZAxes[index], isAuto, isLogScale, interval, isReverse);
					}
				}
				else if (pa is RadarPlotArea && plotType == PlotAreaType.RadarPlotArea)
				{
					RadarPlotArea pa2 = pa as RadarPlotArea;
					// The radar X axis branch applies for any index.
					if (axisType == AxisType.XAxis)
					{
						ConfigureRadarIndexAxisScale(pa2.XAxis, isAuto, isReverse, isLogScale, interval);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						ConfigureRadarValueAxisScale(pa2.YAxes[index], isAuto, isLogScale, interval);
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Range variant of the scale setter; it also always returns true. Unlike the overload above,
	/// the Y plot area's Z axis requires index 0, and the XY plot area's Z axis is not handled.
	/// </summary>
	public bool ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotType, AxisType axisType, int index, bool isAuto, double min, bool isMaxAuto, double max, bool isMajorUnitAuto, double majorUnit, bool isMinorUnitAuto, double minorUnit)
	{
		SpreadChart chart;
		if (Spread != null)
			chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
		else
			chart = ActiveSheet.Charts[chartIndex];

		if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
		{
			foreach (PlotArea pa in chart.Model.PlotAreas)
			{
				if (pa is YPlotArea && plotType == PlotAreaType.YPlotArea)
				{
					YPlotArea pa2 = pa as YPlotArea;
					if (axisType == AxisType.XAxis && index == 0)
					{
						SetIndexAxisRange(pa2.XAxis, isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						SetValueAxisRange(pa2.YAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.ZAxis && index == 0)
					{
						SetIndexAxisRange(pa2.ZAxis, isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
				}
				else if (pa is XYPlotArea && plotType == PlotAreaType.XYPlotArea)
				{
					XYPlotArea pa2 = pa as XYPlotArea;
					if (axisType == AxisType.XAxis && index < pa2.XAxes.Count)
					{
						SetValueAxisRange(pa2.XAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						SetValueAxisRange(pa2.YAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
				}
				else if (pa is XYZPlotArea && plotType == PlotAreaType.XYZPlotArea)
				{
					XYZPlotArea pa2 = pa as XYZPlotArea;
					if (axisType == AxisType.XAxis && index < pa2.XAxes.Count)
					{
						SetValueAxisRange(pa2.XAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						SetValueAxisRange(pa2.YAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.ZAxis && index < pa2.ZAxes.Count)
					{
						SetValueAxisRange(pa2.ZAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
				}
				else if (pa is RadarPlotArea && plotType == PlotAreaType.RadarPlotArea)
				{
					RadarPlotArea pa2 = pa as RadarPlotArea;
					if (axisType == AxisType.XAxis)
					{
						SetRadarIndexAxisRange(pa2.XAxis, isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
					else if (axisType == AxisType.YAxis && index < pa2.YAxes.Count)
					{
						SetRadarValueAxisRange(pa2.YAxes[index], isAuto, min, isMaxAuto, max, isMajorUnitAuto, majorUnit, isMinorUnitAuto, minorUnit);
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Shorthand for SetAxisOffset with multi-level labels turned off.
	/// </summary>
	public bool ExcelSetAxisOffset(short sheetIndex, int chartIndex, PlotAreaType plotType, AxisType axisType, int index, short offSet)
	{
		return SetAxisOffset(sheetIndex, chartIndex, plotType, axisType, index, offSet, false);
	}

	/// <summary>
	/// Acts only on the X axis, index 0, of Y plot areas. Other plot types and axes are accepted
	/// but left unchanged, and the method always returns true.
	/// </summary>
	public bool SetAxisOffset(short sheetIndex, int chartIndex, PlotAreaType plotType, AxisType axisType, int index, short offSet, bool multilevelLabel)
	{
		SpreadChart chart;
		if (Spread != null)
			chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
		else
			chart = ActiveSheet.Charts[chartIndex];

		if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
		{
			foreach (PlotArea pa in chart.Model.PlotAreas)
			{
				if (pa is YPlotArea && plotType == PlotAreaType.YPlotArea)
				{
					YPlotArea pa2 = pa as YPlotArea;
					if (axisType == AxisType.XAxis && index == 0)
					{
						SetIndexAxisLabelOffset(pa2.XAxis, offSet);
						// MultiLevel is overwritten on every call, so this wrapper clears a
						// multi-level setting made earlier.
						pa2.XAxis.MultiLevel = multilevelLabel;
					}
				}
			}
		}

		return true;
	}

	private void SetIndexAxisLabelOffset(IndexAxis a, short b)
	{
		if (a != null)
		{
			// Divides by 20 in floating point, so 100 becomes 5f and 30 becomes 1.5f.
			a.LabelOffset = b / 20f;
		}
	}

	#region ExcelSetAxisLabelFormat
	/// <summary>
	/// Forwards to the overload that takes a negative-color flag, passing false.
	/// </summary>
	public bool ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, PlotAreaType plotType, AxisType axisType, int index, bool isOff, int formatpropertyId, string format)
	{
		bool isNegativeColor = false;
		return this.ExcelSetAxisLabelFormat(sheetIndex, chartIndex, plotType, axisType, index, isOff, formatpropertyId, format, isNegativeColor);
	}

	#endregion
	#endregion
}
