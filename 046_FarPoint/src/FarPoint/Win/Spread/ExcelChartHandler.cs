/*
 * Turns chart series read from an Excel workbook into chart data sources bound to a spreadsheet,
 * and sets box-whisker and data-label options on the resulting series. Each series part (name,
 * values, categories, bubble sizes, open/high/low/close) becomes a SeriesDataField built from one
 * of two inputs. The first is a binary formula read through a BinaryReader and unparsed by
 * ReadFormulaText or GetFormulaText; the second is formula text normalized by ResolveFormula.
 * Cached literal lists are instead unparsed into array-constant formulas. Every factory finds its
 * spread through GetSpread, and when layout or style flags are set, header offsets from
 * ColumnHeaderRows and RowHeaderColumns are applied during unparsing.
 */
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Win.Spread;
using Series = FarPoint.Win.Chart.Series;
using Model = FarPoint.Win.Spread.Model;

	internal partial class ExcelChartHandler : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
	{
		/// <summary>
		/// Copies the box-whisker display options onto the series; a null series is ignored.
		/// </summary>
		private void ApplyBoxWhiskerOptions(BoxWhiskerSeries series, float gapWidth, bool showInnerPoints, bool showOutlierPoints, bool showMeanMarkers, bool showMeanLine, BoxWhiskerQuartileMethodType quartileMethod)
		{
			if (series == null)
			{
				return;
			}
			series.GapWidth = gapWidth;
			series.ShowInnerPoints = showInnerPoints;
			series.ShowOutlierPoints = showOutlierPoints;
			series.ShowMeanMarkers = showMeanMarkers;
			series.ShowMeanLine = showMeanLine;
			// Only ExclusiveMedian maps to Exclusive; every other quartile method value becomes
			// Inclusive.
			series.QuartileMethod = ((quartileMethod == BoxWhiskerQuartileMethodType.ExclusiveMedian) ? QuartileMethodType.Exclusive : QuartileMethodType.Inclusive);
		}

		/// <summary>
		/// Fills the name, values and categories of a box-whisker series from the cache. Values are
		/// resolved before categories because the value count feeds category orientation inference.
		/// </summary>
		private void ApplySeriesData(short sheetIndex, SheetView sheet, BoxWhiskerSeries series, SeriesCache cache)
		{
			if (series == null || cache == null)
			{
				return;
			}
			// Name priority: a formula (reader first, then text) wins. An auto series with a
			// cached name gets the plain string. Any other cached name is wrapped as a quoted
			// literal formula so it still acts as a data source.
			SeriesDataField seriesDataField = CreateNameField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
			if (seriesDataField != null)
			{
				series.SeriesNameDataSource = seriesDataField;
			}
			else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesName = cache.SeriesName;
			}
			else if (!string.IsNullOrEmpty(cache.SeriesName))
			{
				series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
			}
			// Only EmptyValueStyle and NotANumberAsZero are copied from this setting, and only
			// when the values come from formula text rather than a reader.
			ChartDataSetting chartDataSetting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
			// Stays -1 when no value source exists, which stops CreateOrientedCategoryField from
			// inferring orientation from sizes.
			int num = -1;
			SeriesDataField seriesDataField2 = CreateDataFieldWithSetting(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, chartDataSetting);
			if (seriesDataField2 != null)
			{
				series.Values.DataSource = seriesDataField2;
				num = seriesDataField2.Count;
			}
			else if (cache.ValueList != null && cache.ValueList.Count > 0)
			{
				// With no formula, cached numbers become an array-constant formula; NaN entries
				// become "#N/A".
				seriesDataField2 = CreateNumericListField(sheetIndex, sheet, cache.ValueList);
				series.Values.DataSource = seriesDataField2;
				num = seriesDataField2.Count;
			}
			// An explicit CategoryOrientation wins; otherwise orientation is inferred from num and
			// the referenced range's size.
			SeriesDataField seriesDataField3 = CreateOrientedCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, num, SegmentDataType.Text, cache.CategoryOrientation);
			if (seriesDataField3 != null)
			{
				series.CategoryNames.DataSource = seriesDataField3;
			}
			else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
			{
				// Fallback when categories have no formula: cached strings become a one-column
				// array constant.
				series.CategoryNames.DataSource = CreateTextListField(sheetIndex, sheet, cache.CategoryValueList);
			}
		}

		/// <summary>
		/// Uses the handler's own Spread only when neither SpreadSheetIndex nor ReadSheetIndex is
		/// set (both -1). Otherwise it takes the sheet's first owner spread, and returns null when
		/// the sheet is null.
		/// </summary>
		private RalraNo GetSpread(SheetView sheet)
		{
			if (this.Spread != null && SpreadSheetIndex == -1 && ReadSheetIndex == -1)
			{
				return this.Spread;
			}
			if (sheet != null)
			{
				return sheet.GetFirstOwnerSpread();
			}
			return null;
		}

		/// <summary>
		/// Builds a "Name" field, preferring the binary reader over formulaText; returns null when
		/// neither is given. No spread check is made here.
		/// </summary>
		private SeriesDataField CreateNameField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText, SegmentDataType dataType)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (reader != null)
			{
				string formula = ReadFormulaText(sheetIndex, sheet, reader);
				result = new SeriesDataField(ralraNo, "Name", formula, dataType);
			}
			else if (!string.IsNullOrEmpty(formulaText))
			{
				string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
				result = new SeriesDataField(ralraNo, "Name", formula2, dataType);
			}
			return result;
		}

		/// <summary>
		/// Same reader-over-text choice as CreateNameField, but yields null when GetSpread finds no
		/// spread.
		/// </summary>
		private SeriesDataField CreateCategoryField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText, SegmentDataType dataType)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "Category", formula, dataType);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "Category", formula2, dataType);
				}
			}
			return result;
		}

		/// <summary>
		/// Plain value field: no orientation and no data setting are applied.
		/// </summary>
		private SeriesDataField CreateDataField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			return CreateDataFieldWithSetting(sheetIndex, sheet, reader, formulaText, null, null);
		}

		/// <summary>
		/// Builds a "Data" field. Orientation and the empty-value setting are applied only in the
		/// formula-text branch; a reader-based field keeps its defaults.
		/// </summary>
		private SeriesDataField CreateDataFieldWithSetting(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText, string orientation, ChartDataSetting setting)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (reader != null)
			{
				string formula = ReadFormulaText(sheetIndex, sheet, reader);
				result = new SeriesDataField(ralraNo, "Data", formula);
			}
			else if (!string.IsNullOrEmpty(formulaText))
			{
				string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
				result = new SeriesDataField(ralraNo, "Data", formula2);
				if (!string.IsNullOrEmpty(orientation))
				{
					// The comparison is exact and case-sensitive, so any string other than
					// "Horizontal" (for example "horizontal") gives Vertical.
					result.DataOrientation = ((!orientation.Equals("Horizontal")) ? FarPoint.Win.Spread.Chart.DataOrientation.Vertical : FarPoint.Win.Spread.Chart.DataOrientation.Horizontal);
				}
				if (setting != null)
				{
					result.DataSetting.EmptyValueStyle = setting.EmptyValueStyle;
					result.DataSetting.NotANumberAsZero = setting.NotANumberAsZero;
				}
			}
			return result;
		}

		/// <summary>
		/// Wraps the name in double quotes to form a string-constant formula, e.g. Sales becomes
		/// "Sales". Yields null when the sheet is null.
		/// </summary>
		private SeriesDataField CreateLiteralNameField(short sheetIndex, SheetView sheet, string name)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (sheet != null)
			{
				result = new SeriesDataField(ralraNo, "Name", "\"" + name + "\"", SegmentDataType.Text);
			}
			return result;
		}

		/// <summary>
		/// Builds a count×1 array from the numbers and unparses it into formula text; yields null
		/// for a null sheet, an empty list, or a non-default data model.
		/// </summary>
		private SeriesDataField CreateNumericListField(short sheetIndex, SheetView sheet, List<double> values)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (sheet != null && values != null && values.Count > 0)
			{
				int count = values.Count;
				object[,] array = new object[count, 1];
				for (int i = 0; i < count; i++)
				{
					if (double.IsNaN(values[i]))
					{
						// NaN is written as the "#N/A" text so a missing point stays marked
						// instead of becoming a numeric NaN.
						array[i, 0] = "#N/A";
					}
					else
					{
						array[i, 0] = values[i];
					}
				}
				ArrayExpression arrayExpression = new ArrayExpression(array);
				ISheetDataModel sheetDataModel = sheet.Models.Data;
				// A grouping model is unwrapped to its TargetModel so the DefaultSheetDataModel
				// check below can still succeed.
				IGroupSupport groupSupport = sheetDataModel as IGroupSupport;
				if (groupSupport != null)
				{
					sheetDataModel = groupSupport.TargetModel;
				}
				if (sheetDataModel is DefaultSheetDataModel)
				{
					DefaultSheetDataModel obj = sheetDataModel as DefaultSheetDataModel;
					// The array is unparsed relative to row 0, column 0 to get the formula string
					// the field stores.
					string formula = obj.UnparseFormula(0, 0, arrayExpression);
					result = new SeriesDataField(ralraNo, "Data", formula);
				}
			}
			return result;
		}

		/// <summary>
		/// Text categories from a list of strings, typed as Text.
		/// </summary>
		private SeriesDataField CreateTextListField(short sheetIndex, SheetView sheet, List<string> values)
		{
			return CreateTextCategoryField(sheetIndex, sheet, values, SegmentDataType.Text);
		}

		/// <summary>
		/// Same array-constant approach as CreateNumericListField, but without NaN substitution or
		/// group unwrapping. The field is only built when sheet.Models.Data itself is a
		/// DefaultSheetDataModel.
		/// </summary>
		private SeriesDataField CreateTextCategoryField(short sheetIndex, SheetView sheet, List<string> values, SegmentDataType dataType)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (sheet != null && values != null && values.Count > 0)
			{
				int count = values.Count;
				object[,] array = new object[count, 1];
				for (int i = 0; i < count; i++)
				{
					array[i, 0] = values[i];
				}
				ArrayExpression arrayExpression = new ArrayExpression(array);
				ISheetDataModel sheetDataModel = sheet.Models.Data;
				if (sheetDataModel is DefaultSheetDataModel)
				{
					DefaultSheetDataModel obj = sheetDataModel as DefaultSheetDataModel;
					string formula = obj.UnparseFormula(0, 0, arrayExpression);
					result = new SeriesDataField(ralraNo, "Category", formula, dataType);
				}
			}
			return result;
		}

		/// <summary>
		/// Numeric category values are stored as doubles in a one-column array; NaN is kept as is
		/// and tagged with the given dataType.
		/// </summary>
		private SeriesDataField CreateNumericCategoryField(short sheetIndex, SheetView sheet, List<double> values, SegmentDataType dataType)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (sheet != null && values != null && values.Count > 0)
			{
				int count = values.Count;
				object[,] array = new object[count, 1];
				for (int i = 0; i < count; i++)
				{
					array[i, 0] = values[i];
				}
				ArrayExpression arrayExpression = new ArrayExpression(array);
				ISheetDataModel sheetDataModel = sheet.Models.Data;
				if (sheetDataModel is DefaultSheetDataModel)
				{
					DefaultSheetDataModel obj = sheetDataModel as DefaultSheetDataModel;
					string formula = obj.UnparseFormula(0, 0, arrayExpression);
					result = new SeriesDataField(ralraNo, "Category", formula, dataType);
				}
			}
			return result;
		}

		/// <summary>
		/// Bubble-size field: reader over text, and null when no spread is found.
		/// </summary>
		private SeriesDataField CreateBubbleSizeField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "BubbleSize", formula);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "BubbleSize", formula2);
				}
			}
			return result;
		}

		/// <summary>
		/// Open field for stock-style series; same reader-over-text rule and spread check.
		/// </summary>
		private SeriesDataField CreateOpenField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "Open", formula);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "Open", formula2);
				}
			}
			return result;
		}

		/// <summary>
		/// High field; same pattern as the open field.
		/// </summary>
		private SeriesDataField CreateHighField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "High", formula);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "High", formula2);
				}
			}
			return result;
		}

		/// <summary>
		/// Low field; same pattern as the open field.
		/// </summary>
		private SeriesDataField CreateLowField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "Low", formula);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "Low", formula2);
				}
			}
			return result;
		}

		/// <summary>
		/// Close field; same pattern as the open field.
		/// </summary>
		private SeriesDataField CreateCloseField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				if (reader != null)
				{
					string formula = ReadFormulaText(sheetIndex, sheet, reader);
					result = new SeriesDataField(ralraNo, "Close", formula);
				}
				else if (!string.IsNullOrEmpty(formulaText))
				{
					string formula2 = ResolveFormulaText(sheetIndex, sheet, formulaText);
					result = new SeriesDataField(ralraNo, "Close", formula2);
				}
			}
			return result;
		}

		/// <summary>
		/// Passes a null orientation so the category orientation is inferred from valueCount and
		/// the range size.
		/// </summary>
		private SeriesDataField CreateCategoryFieldWithCount(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText, int valueCount, SegmentDataType dataType)
		{
			return CreateOrientedCategoryField(sheetIndex, sheet, reader, formulaText, valueCount, dataType, null);
		}

		/// <summary>
		/// Builds a category field and sets its orientation. An explicit orientation string wins;
		/// otherwise the orientation is inferred when both the value count and a range size are
		/// known.
		/// </summary>
		private SeriesDataField CreateOrientedCategoryField(short sheetIndex, SheetView sheet, BinaryReader reader, string formulaText, int valueCount, SegmentDataType dataType, string orientation)
		{
			SeriesDataField result = null;
			RalraNo ralraNo = GetSpread(sheet);
			if (ralraNo != null)
			{
				int rowCount = -1;
				int columnCount = -1;
				string text = null;
				// The reader path uses GetFormulaText and the text path uses
				// ResolveFormulaWithSize. Both report the referenced range's rows and columns, or
				// -1 when the formula isn't a plain reference.
				text = ((reader == null) ? ((!string.IsNullOrEmpty(formulaText)) ? ResolveFormulaWithSize(sheetIndex, sheet, formulaText, out rowCount, out columnCount) : null) : GetFormulaText(sheetIndex, sheet, reader, out rowCount, out columnCount));
				// Empty text, such as GetFormulaText's default when nothing parses, produces no
				// field.
				if (!string.IsNullOrEmpty(text))
				{
					result = new SeriesDataField(ralraNo, "Category", text, dataType);
					if (!string.IsNullOrEmpty(orientation))
					{
						result.DataOrientation = ((!orientation.Equals("Horizontal")) ? FarPoint.Win.Spread.Chart.DataOrientation.Vertical : FarPoint.Win.Spread.Chart.DataOrientation.Horizontal);
					}
					else if (valueCount != -1 && (rowCount != -1 || columnCount != -1))
					{
						result.DataOrientation = GetDataOrientation(valueCount, rowCount, columnCount);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Parses a binary formula and unparses it to text, also reporting the range dimensions.
		/// Counts stay -1 for names and for non-reference expressions.
		/// </summary>
		private string GetFormulaText(short sheetIndex, SheetView sheet, BinaryReader reader, out int rowCount, out int columnCount)
		{
			string result = string.Empty;
			rowCount = -1;
			columnCount = -1;
			if (sheet != null && reader != null)
			{
				int errorIndex = -1;
				CalcError error = null;
				try
				{
					bool flag = sheet.ReferenceStyle == ReferenceStyle.A1;
					// The parser is anchored at row 0, column 0; the A1 flag comes from the sheet,
					// and ExtraRecords supplies the argument list.
					FormulaParser obj = new FormulaParser(reader, null, sheetIndex, 0, 0, flag)
					{
						ArgumentList = ExtraRecords
					};
					Expression expression = obj.Parse(CustomNames, DefinedNames, Context, ExternalNames, false, ref error, ref errorIndex, Constants);
					if (expression is NameExpression)
					{
						// A name is returned unchanged and with no size, so the caller cannot
						// infer orientation from it.
						return (expression as NameExpression).Name;
					}
					if (expression is ReferenceExpression)
					{
						ReferenceExpression referenceExpression = expression as ReferenceExpression;
						rowCount = referenceExpression.RowCount;
						columnCount = referenceExpression.ColumnCount;
					}
					else if (expression is ExternalReferenceExpression)
					{
						ExternalReferenceExpression externalReferenceExpression = expression as ExternalReferenceExpression;
						rowCount = externalReferenceExpression.RowCount;
						columnCount = externalReferenceExpression.ColumnCount;
					}
					if (expression != null)
					{
						Model.Parser parser = new Model.Parser();
						// For an external reference with a named source, header sizes stored under
						// that name are negated into the parser. For example,
						// ColumnHeaderRows["Book"] = 2 sets ColumnHeaderRowCount to -2.
						if (HasLayoutFlag() || HasStyleFlag())
						{
							parser.ContainCustomRowOrColumnHeaders = true;
							string text = GetSourceName(expression);
							if (!string.IsNullOrEmpty(text))
							{
								int value;
								if (HasLayoutFlag() && ColumnHeaderRows != null && ColumnHeaderRows.TryGetValue(text, out value))
								{
									parser.ColumnHeaderRowCount = -value;
								}
								int value2;
								if (HasStyleFlag() && RowHeaderColumns != null && RowHeaderColumns.TryGetValue(text, out value2))
								{
									parser.RowHeaderColumnCount = -value2;
								}
							}
						}
						// The last argument selects R1C1 output when the sheet does not use A1
						// style.
						result = parser.Unparse(expression, 0, 0, !flag);
						// One leading "(" and one trailing ")" are removed independently, e.g.
						// "(A1:A3,C1:C3)" becomes "A1:A3,C1:C3".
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
				catch (Exception innerException)
				{
					// Any parse or unparse failure is rethrown as an ExcelException carrying the
					// resource message plus the sheet index, so callers get an exception rather
					// than a string.
					ExcelException ex = new ExcelException(SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex, innerException);
					result = error?.ToString();
					throw ex;
				}
			}
			return result;
		}

		/// <summary>
		/// Normalizes formula text, parses it into an expression, and returns the text to store.
		/// </summary>
		private string ResolveFormula(short sheetIndex, SheetView sheet, string formula, out Expression expression)
		{
			// Every "[0]!" is removed, e.g. "[0]!Sales" becomes "Sales".
			if (formula.Contains("[0]!"))
			{
				formula = formula.Replace("[0]!", string.Empty);
			}
			// Strips one outer parenthesis from each end, as GetFormulaText does.
			if (!string.IsNullOrEmpty(formula) && formula.StartsWith("("))
			{
				formula = formula.Remove(0, 1);
			}
			if (!string.IsNullOrEmpty(formula) && formula.EndsWith(")"))
			{
				formula = formula.Remove(formula.Length - 1, 1);
			}
			expression = ParseDataSource(sheetIndex, formula);
			// On a failed parse, the raw text is kept only when the handler targets a specific
			// sheet or has no Spread and the text contains this sheet's name. Otherwise the result
			// is "#REF!".
			if (expression == null || expression is ErrorExpression)
			{
				if (SpreadSheetIndex != -1 || Spread == null)
				{
					if (formula.Contains(sheet.SheetName))
					{
						return formula;
					}
				}
				return "#REF!";
			}
			// Without layout or style flags, the normalized input text is returned as is and is
			// not re-unparsed.
			if (HasStyleFlag() || HasLayoutFlag())
			{
				try
				{
					if (expression != null)
					{
						bool flag = sheet.ReferenceStyle == ReferenceStyle.A1;
						Model.Parser parser = new Model.Parser();
						parser.ContainCustomRowOrColumnHeaders = true;
						string text = GetSourceName(expression);
						if (!string.IsNullOrEmpty(text))
						{
							int value;
							if (HasLayoutFlag() && ColumnHeaderRows != null && ColumnHeaderRows.TryGetValue(text, out value))
							{
								parser.ColumnHeaderRowCount = -value;
							}
							int value2;
							if (HasStyleFlag() && RowHeaderColumns != null && RowHeaderColumns.TryGetValue(text, out value2))
							{
								parser.RowHeaderColumnCount = -value2;
							}
						}
						return parser.Unparse(expression, 0, 0, !flag);
					}
				}
				catch (Exception innerException)
				{
					ExcelException ex = new ExcelException(SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex, innerException);
					throw ex;
				}
			}
			return formula;
		}

		/// <summary>
		/// Wrapper for callers that need only the text; the parsed expression is discarded.
		/// </summary>
		private string ResolveFormulaText(short sheetIndex, SheetView sheet, string formula)
		{
			Expression expression = null;
			return ResolveFormula(sheetIndex, sheet, formula, out expression);
		}

		/// <summary>
		/// Like ResolveFormulaText, but also reports the range size. A custom name counts only if
		/// it resolves to an ExternalRangeExpression; other names leave both counts at -1.
		/// </summary>
		private string ResolveFormulaWithSize(short sheetIndex, SheetView sheet, string formula, out int rowCount, out int columnCount)
		{
			rowCount = -1;
			columnCount = -1;
			Expression expression = null;
			string result = ResolveFormula(sheetIndex, sheet, formula, out expression);
			if (expression is ReferenceExpression)
			{
				ReferenceExpression referenceExpression = expression as ReferenceExpression;
				rowCount = referenceExpression.RowCount;
				columnCount = referenceExpression.ColumnCount;
			}
			else if (expression is ExternalReferenceExpression)
			{
				ExternalReferenceExpression externalReferenceExpression = expression as ExternalReferenceExpression;
				rowCount = externalReferenceExpression.RowCount;
				columnCount = externalReferenceExpression.ColumnCount;
			}
			else if (expression is NameExpression)
			{
				NameExpression nameExpression = expression as NameExpression;
				if (sheet.GetCustomName(nameExpression.Name) is ExternalRangeExpression externalRangeExpression)
				{
					rowCount = externalRangeExpression.RowCount;
					columnCount = externalRangeExpression.ColumnCount;
				}
			}
			return result;
		}

		/// <summary>
		/// Picks the orientation whose dimension is closest to the value count. With 5 values and a
		/// 5×1 range, |5-5|=0 &lt; |5-1|=4 gives Vertical; a 1×5 range gives Horizontal. Ties and
		/// unknown sizes give Horizontal.
		/// </summary>
		private FarPoint.Win.Spread.Chart.DataOrientation GetDataOrientation(int valueCount, int rowCount, int columnCount)
		{
			FarPoint.Win.Spread.Chart.DataOrientation result = FarPoint.Win.Spread.Chart.DataOrientation.Horizontal;
			if (valueCount != -1 && (rowCount != -1 || columnCount != -1))
			{
				int num = Math.Abs(valueCount - rowCount);
				int num2 = Math.Abs(valueCount - columnCount);
				if (num < num2)
				{
					result = FarPoint.Win.Spread.Chart.DataOrientation.Vertical;
				}
			}
			return result;
		}

		/// <summary>
		/// Same parse-and-unparse as GetFormulaText, without reporting the range size; exceptions
		/// are wrapped the same way.
		/// </summary>
		private string ReadFormulaText(short sheetIndex, SheetView sheet, BinaryReader reader)
		{
			string result = string.Empty;
			if (sheet != null && reader != null)
			{
				int errorIndex = -1;
				CalcError error = null;
				try
				{
					bool flag = sheet.ReferenceStyle == ReferenceStyle.A1;
					FormulaParser obj = new FormulaParser(reader, null, sheetIndex, 0, 0, flag)
					{
						ArgumentList = ExtraRecords
					};
					Expression expression = obj.Parse(CustomNames, DefinedNames, Context, ExternalNames, false, ref error, ref errorIndex, Constants);
					if (expression is NameExpression)
					{
						return (expression as NameExpression).Name;
					}
					if (expression != null)
					{
						Model.Parser parser = new Model.Parser();
						if (HasLayoutFlag() || HasStyleFlag())
						{
							parser.ContainCustomRowOrColumnHeaders = true;
							string text = GetSourceName(expression);
							if (!string.IsNullOrEmpty(text))
							{
								int value;
								if (HasLayoutFlag() && ColumnHeaderRows != null && ColumnHeaderRows.TryGetValue(text, out value))
								{
									parser.ColumnHeaderRowCount = -value;
								}
								int value2;
								if (HasStyleFlag() && RowHeaderColumns != null && RowHeaderColumns.TryGetValue(text, out value2))
								{
									parser.RowHeaderColumnCount = -value2;
								}
							}
						}
						result = parser.Unparse(expression, 0, 0, !flag);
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
				catch (Exception innerException)
				{
					ExcelException ex = new ExcelException(SpreadResources.ResourceStrings2.GetString("RalraNo.ExcelSetSeriesFormulaError") + sheetIndex, innerException);
					result = error?.ToString();
					throw ex;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a source name only for external references whose source implements INameSupport;
		/// null otherwise, which skips the header lookups.
		/// </summary>
		private string GetSourceName(Expression expression)
		{
			if (expression is ExternalReferenceExpression && (expression as ExternalReferenceExpression).Source is INameSupport)
			{
				INameSupport nameSupport = (expression as ExternalReferenceExpression).Source as INameSupport;
				return nameSupport.Name;
			}
			return null;
		}

		/// <summary>
		/// Converts strings to doubles, replacing each unparseable entry with its own index. For
		/// example, ["1.5","abc","7"] gives [1.5, 1, 7]. Parsing uses the current culture.
		/// </summary>
		private List<double> ParseNumericValues(List<string> values)
		{
			List<double> list = new List<double>();
			for (int i = 0; i < values.Count; i++)
			{
				if (double.TryParse(values[i], out var result))
				{
					list.Add(result);
				}
				else
				{
					list.Add(i);
				}
			}
			return list;
		}

		private void ApplyPieLabels(PieSeries series, bool showPercentage)
		{
			if (series != null)
			{
				// The OR means showing percentages can turn labels on but never turns them off.
				series.LabelVisible |= showPercentage;
				series.LabelContainsPercentage = showPercentage;
			}
		}

		/// <summary>
		/// Maps Excel label flags onto the series. Each series type receives only the flags it
		/// supports, and category and value flags become X and Y flags on XY types.
		/// </summary>
		private void ApplySeriesLabels(Series series, bool showValue, bool showSeriesName, bool showCategoryName, string separator, TextVerticalType textDirection, int rotationAngle, int formatIndex, string formatCode)
		{
			if (series == null)
			{
				return;
			}
			// Labels are visible when any label part is shown; an empty separator leaves the
			// existing one.
			series.LabelVisible = (showValue || showSeriesName || showCategoryName);
			series.LabelContainsSeriesName = showSeriesName;
			if (!string.IsNullOrEmpty(separator))
			{
				series.LabelSeparator = separator;
			}
			series.LabelTextDirection = ToTextDirection(textDirection);
			series.LabelRotationAngle = rotationAngle;
			// A null formatter keeps the series' current formatter, while the red-negative flag is
			// always overwritten.
			FormatLabel(formatIndex, formatCode, out var labelFormatter, out var redNegative);
			if (labelFormatter != null)
			{
				series.LabelFormatter = labelFormatter;
			}
			series.LabelNegativeRed = redNegative;
			// Among YSeries types, only waterfall and box-whisker also take the value flag here.
			if (series is YSeries)
			{
				((YSeries)(object)series).LabelContainsCategoryName = showCategoryName;
				if (series is WaterfallSeries)
				{
					((WaterfallSeries)(object)series).LabelContainsValue = showValue;
				}
				else if (series is BoxWhiskerSeries)
				{
					((BoxWhiskerSeries)(object)series).LabelContainsValue = showValue;
				}
			}
			// This chain is else-if, so only the first matching type receives the value flag.
			if (series is AreaSeries)
			{
				((AreaSeries)(object)series).LabelContainsValue = showValue;
			}
			else if (series is BarSeries)
			{
				((BarSeries)(object)series).LabelContainsValue = showValue;
			}
			else if (series is LineSeries)
			{
				((LineSeries)(object)series).LabelContainsValue = showValue;
			}
			else if (series is PointSeries)
			{
				((PointSeries)(object)series).LabelContainsValue = showValue;
			}
			if (series is PieSeries)
			{
				((PieSeries)(object)series).LabelContainsValue = showValue;
				((PieSeries)(object)series).LabelContainsCategoryName = showCategoryName;
			}
			if (series is SunburstSeries)
			{
				((SunburstSeries)(object)series).LabelContainsValue = showValue;
				((SunburstSeries)(object)series).LabelContainsCategoryName = showCategoryName;
			}
			if (series is TreemapSeries)
			{
				((TreemapSeries)(object)series).LabelContainsValue = showValue;
				((TreemapSeries)(object)series).LabelContainsCategoryName = showCategoryName;
			}
			if (series is RadarSeries)
			{
				((RadarSeries)(object)series).LabelContainsCategoryName = showCategoryName;
			}
			if (series is RadarLineSeries)
			{
				((RadarLineSeries)(object)series).LabelContainsValue = showValue;
				((RadarLineSeries)(object)series).LabelContainsCategoryName = showCategoryName;
			}
			// XY types map the category flag to X values and the value flag to Y values; only the
			// first matching type in the chain is set.
			if (series is XYBubbleSeries)
			{
				((XYBubbleSeries)(object)series).LabelContainsXValue = showCategoryName;
				((XYBubbleSeries)(object)series).LabelContainsYValue = showValue;
			}
			else if (series is XYPointSeries)
			{
				((XYPointSeries)(object)series).LabelContainsXValue = showCategoryName;
				((XYPointSeries)(object)series).LabelContainsYValue = showValue;
			}
			else if (series is XYLineSeries)
			{
				((XYLineSeries)(object)series).LabelContainsXValue = showCategoryName;
				((XYLineSeries)(object)series).LabelContainsYValue = showValue;
			}
			else if (series is XYZLineSeries)
			{
				((XYZLineSeries)(object)series).LabelContainsXValue = showCategoryName;
				((XYZLineSeries)(object)series).LabelContainsYValue = showValue;
			}
			else if (series is XYZPointSeries)
			{
				((XYZPointSeries)(object)series).LabelContainsXValue = showCategoryName;
				((XYZPointSeries)(object)series).LabelContainsYValue = showValue;
			}
		}
	}
