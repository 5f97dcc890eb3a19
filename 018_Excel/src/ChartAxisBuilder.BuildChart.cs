/*
 * Converts one spreadsheet chart, picked by sheet ID and chart index, into chart XML object
 * models: the types under the Excel alias and the types under the DrawingEx alias, whose data
 * section also handles Sunburst and TreeMap series. BuildChart and BuildExChart are the entry
 * points. Each reads settings from the spread's ExcelChartWriter and hands title, 3D view, wall
 * surfaces, plot area and legend to the smaller builders, which return null or leave elements
 * unset when the writer reports nothing for them. BuildChartData turns cached series values into
 * literal or formula-based data dimensions, and the shape-property builders merge border and fill
 * into one properties object. The only shared state read here is the supportedProduct field, which
 * switches some title and border output.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;
using Excel = FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class ChartAxisBuilder
{
	/// <summary>
	/// Builds the Excel-namespace chart element, or returns null when there is no spread or chart
	/// writer. The order matters: the 3D view decides whether the floor and walls are written and
	/// is passed to the plot-area writer, and the plot area's noFillNoBorder result decides the
	/// legend fallback.
	/// </summary>
	private static Excel.CT_Chart BuildChart(JalneFenWrite _spread, short _sheetID, int _chartindex)
	{
		if (_spread == null || _spread.ExcelChartWriter == null)
		{
			return null;
		}
		Excel.CT_Chart ct_Chart = new Excel.CT_Chart();
		ct_Chart.title = ChartAxisBuilder.BuildChartTitle(_spread.ExcelChartWriter, _sheetID, _chartindex);
		bool flag;
		// The flag received here is replaced by BuildView3D's output before anything reads it.
		_spread.ExcelChartWriter.ExcelGetChartInfo(_sheetID, _chartindex, out flag);
		bool noFillNoBorder;
		View3DInfo view3DView;
		_spread.ExcelChartWriter.ExcelGetPlotArea3DView(_sheetID, _chartindex, false, out view3DView);
		// BuildView3D sets flag to true only when the writer returned a 3D view, so the three
		// surfaces below exist only for 3D charts.
		ct_Chart.view3D = ChartAxisBuilder.BuildView3D(view3DView, out flag);
		if (flag)
		{
			ct_Chart.floor = ChartAxisBuilder.BuildFloorSurface(_spread.ExcelChartWriter, _sheetID, _chartindex);
			ct_Chart.sideWall = ChartAxisBuilder.BuildSideWallSurface(_spread.ExcelChartWriter, _sheetID, _chartindex);
			ct_Chart.backWall = ChartAxisBuilder.BuildBackWallSurface(_spread.ExcelChartWriter, _sheetID, _chartindex);
		}
		ct_Chart.plotArea = new Excel.CT_PlotArea();
		ChartAxisBuilder.WriteDrawingMLPlotArea(_spread.ExcelChartWriter, ct_Chart.plotArea, _sheetID, _chartindex, flag, out noFillNoBorder);
		// With the legend switched off, a plot area reported as having no fill and no border still
		// gets a minimal legend, placed on the right.
		if (_spread.ExcelChartWriter.ExcelGetLegend(_sheetID, _chartindex))
		{
			ct_Chart.legend = new Excel.CT_Legend();
			ChartAxisBuilder.ApplyLegend(_spread.ExcelChartWriter, ct_Chart.legend, _sheetID, _chartindex);
		}
		else if (noFillNoBorder)
		{
			ct_Chart.legend = new Excel.CT_Legend();
			ct_Chart.legend.legendPos = new Excel.CT_LegendPos();
			ct_Chart.legend.legendPos.val = Excel.ST_LegendPos.r;
		}
		// Set only when there is no title and the plot area holds exactly one item; a plot area
		// with zero or several items leaves the element unset.
		if (ct_Chart.title == null && ct_Chart.plotArea != null && ct_Chart.plotArea.Items != null && ct_Chart.plotArea.Items.Length == 1)
		{
			ct_Chart.autoTitleDeleted = new Excel.CT_Boolean();
			ct_Chart.autoTitleDeleted.val = true;
		}
		return ct_Chart;
	}

	/// <summary>
	/// Builds the DrawingEx chart element from title, plot area and legend only; unlike BuildChart
	/// it reads no 3D view or walls. The series parameters and cached data table are passed
	/// straight through to the plot-area writer.
	/// </summary>
	private static DrawingEx.CT_Chart BuildExChart(JalneFenWrite _spread, short _sheetID, int _chartindex, List<SeriesCache> _seriesParameters, List<SeriesCache> _cachedDataTable)
	{
		if (_spread == null || _spread.ExcelChartWriter == null)
		{
			return null;
		}
		DrawingEx.CT_Chart exChart = new DrawingEx.CT_Chart();
		exChart.title = ChartAxisBuilder.BuildExChartTitle(_spread.ExcelChartWriter, _sheetID, _chartindex);
		exChart.plotArea = new DrawingEx.CT_PlotArea();
		ChartAxisBuilder.WriteDrawingExPlotArea(_spread.ExcelChartWriter, exChart.plotArea, _sheetID, _chartindex, _seriesParameters, _cachedDataTable);
		if (_spread.ExcelChartWriter.ExcelGetLegend(_sheetID, _chartindex))
		{
			exChart.legend = new DrawingEx.CT_Legend();
			ChartAxisBuilder.ApplyChartLegend(_spread.ExcelChartWriter, exChart.legend, _sheetID, _chartindex);
		}
		return exChart;
	}

	/// <summary>
	/// Turns each cached series into one data entry whose id is its position in the list (0, 1, 2,
	/// ...). Each entry holds an optional category dimension followed by a value dimension. _list
	/// must be non-null. Counts above 65535 make Convert.ToUInt16 throw an OverflowException.
	/// </summary>
	private static DrawingEx.CT_ChartData BuildChartData(JalneFenWrite _spread, short _sheetID, int _chartindex, List<SeriesCache> _list)
	{
		if (_spread == null || _spread.ExcelChartWriter == null)
		{
			return null;
		}
		DrawingEx.CT_ChartData chartData = new DrawingEx.CT_ChartData();
		List<DrawingEx.CT_Data> list = new List<DrawingEx.CT_Data>();
		for (int i = 0; i < _list.Count; i++)
		{
			SeriesCache seriesCache = _list[i];
			DrawingEx.CT_Data data = new DrawingEx.CT_Data();
			data.id = Convert.ToUInt32(i);
			List<object> list2 = new List<object>();
			DrawingEx.CT_StringDimension categoryDimension = new DrawingEx.CT_StringDimension();
			categoryDimension.type = DrawingEx.ST_StringDimensionType.cat;
			// A category formula takes priority over any literal values; its direction is set to
			// row only when CategoryOrientation is exactly "Horizontal", otherwise dir is left at
			// its default.
			if (seriesCache.CategotyFormula != null)
			{
				DrawingEx.CT_Formula categoryFormula = new DrawingEx.CT_Formula();
				categoryFormula.Value = seriesCache.CategotyFormula;
				if (seriesCache.CategoryOrientation == "Horizontal")
				{
					categoryFormula.dir = DrawingEx.ST_FormulaDirection.row;
				}
				categoryDimension.Items = new object[]
				{
					categoryFormula
				};
				list2.Add(categoryDimension);
			}
			else if ((seriesCache.SeriesType != SeriesType.Sunburst && seriesCache.SeriesType != SeriesType.TreeMap) || seriesCache.CategoryCollectionValueList == null || seriesCache.CategoryCollectionValueList.Count == 0)
			{
				// A null or empty CategoryValueList writes no category dimension at all, so the
				// data entry then holds only the value dimension.
				if (seriesCache.CategoryValueList != null && (seriesCache.CategoryValueList.Count > 0))
				{
					DrawingEx.CT_StringLevel stringLevel = new DrawingEx.CT_StringLevel();
					uint num = Convert.ToUInt16(seriesCache.CategoryValueList.Count);
					stringLevel.ptCount = num;
					stringLevel.pt = new DrawingEx.CT_StringValue[(int)num];
					// Points are indexed 0..count-1 in list order; with three categories the level
					// gets ptCount 3 and idx 0, 1, 2.
					for (uint num2 = 0U; num2 < num; num2 += 1U)
					{
						stringLevel.pt[(int)num2] = new DrawingEx.CT_StringValue();
						stringLevel.pt[(int)num2].idx = Convert.ToUInt16(num2);
						stringLevel.pt[(int)num2].Value = seriesCache.CategoryValueList[(int)num2];
					}
					categoryDimension.Items = new object[]
					{
						stringLevel
					};
					list2.Add(categoryDimension);
				}
			}
			else
			{
				// Hierarchical categories write one string level per collection entry. For
				// example, two entries of three labels each give Items of length 2, each level
				// with ptCount 3.
				categoryDimension.Items = new object[seriesCache.CategoryCollectionValueList.Count];
				for (int j = 0; j < seriesCache.CategoryCollectionValueList.Count; j++)
				{
					DrawingEx.CT_StringLevel stringLevel2 = new DrawingEx.CT_StringLevel();
					uint num3 = Convert.ToUInt16(seriesCache.CategoryCollectionValueList[j].Count);
					stringLevel2.ptCount = num3;
					stringLevel2.pt = new DrawingEx.CT_StringValue[(int)num3];
					for (uint num4 = 0U; num4 < num3; num4 += 1U)
					{
						stringLevel2.pt[(int)num4] = new DrawingEx.CT_StringValue();
						stringLevel2.pt[(int)num4].idx = Convert.ToUInt16(num4);
						stringLevel2.pt[(int)num4].Value = seriesCache.CategoryCollectionValueList[j][(int)num4];
					}
					categoryDimension.Items[j] = stringLevel2;
				}
				list2.Add(categoryDimension);
			}
			DrawingEx.CT_NumericDimension valueDimension = new DrawingEx.CT_NumericDimension();
			// Sunburst and TreeMap series mark their numbers as sizes; every other series type
			// marks them as plain values.
			valueDimension.type = (seriesCache.SeriesType == SeriesType.Sunburst || seriesCache.SeriesType == SeriesType.TreeMap) ? DrawingEx.ST_NumericDimensionType.size : DrawingEx.ST_NumericDimensionType.val;
			if (seriesCache.ValueFormula != null)
			{
				DrawingEx.CT_Formula valueFormula = new DrawingEx.CT_Formula();
				valueFormula.Value = seriesCache.ValueFormula;
				// As with categories, only the exact string "Horizontal" switches the formula
				// direction to row.
				if (seriesCache.DataOrientation == "Horizontal")
				{
					valueFormula.dir = DrawingEx.ST_FormulaDirection.row;
				}
				valueDimension.Items = new object[]
				{
					valueFormula
				};
				list2.Add(valueDimension);
			}
			else
			{
				// Without a value formula the values are written literally, so ValueList must be
				// non-null here; an empty list writes a level with ptCount 0.
				DrawingEx.CT_NumericLevel numericLevel = new DrawingEx.CT_NumericLevel();
				uint num5 = Convert.ToUInt16(seriesCache.ValueList.Count);
				numericLevel.ptCount = num5;
				numericLevel.pt = new DrawingEx.CT_NumericValue[(int)num5];
				for (uint num6 = 0U; num6 < num5; num6 += 1U)
				{
					numericLevel.pt[(int)num6] = new DrawingEx.CT_NumericValue();
					numericLevel.pt[(int)num6].idx = Convert.ToUInt16(num6);
					numericLevel.pt[(int)num6].Value = seriesCache.ValueList[(int)num6];
				}
				valueDimension.Items = new object[]
				{
					numericLevel
				};
				list2.Add(valueDimension);
			}
			data.Items = list2.ToArray();
			list.Add(data);
		}
		chartData.data = list.ToArray();
		return chartData;
	}

	/// <summary>
	/// Returns chart-area shape properties for the DrawingEx chart, or null when the writer reports
	/// neither a border nor a fill. isSeriesFillFormat is cleared first so it has a defined value
	/// on the early null return.
	/// </summary>
	private static DrawingEx.CT_ShapeProperties BuildExChartShapeProperties(JalneFenWrite _spread, short _sheetID, int _chartindex, out bool isSeriesFillFormat)
	{
		isSeriesFillFormat = false;
		if (_spread == null || _spread.ExcelChartWriter == null)
		{
			return null;
		}
		DrawingEx.CT_ShapeProperties result = null;
		bool flag;
		BorderLine lineInfo;
		_spread.ExcelChartWriter.ExcelGetChartBorder(_sheetID, _chartindex, out lineInfo, out flag, out isSeriesFillFormat);
		FillInfo fillInfo;
		_spread.ExcelChartWriter.ExcelGetChartArea(_sheetID, _chartindex, out fillInfo);
		// Either part alone is enough to create the object; the apply helpers are called with the
		// other part possibly null.
		if (lineInfo != null || fillInfo != null)
		{
			result = new DrawingEx.CT_ShapeProperties();
			ChartAxisBuilder.ApplyLineProperties(result, lineInfo, true);
			ChartAxisBuilder.ApplyFillToExShape(result, fillInfo);
		}
		return result;
	}

	/// <summary>
	/// Same as BuildExChartShapeProperties but for the Excel-namespace types. When supportedProduct
	/// reports SpreadWin, the border is applied with the extra true argument.
	/// </summary>
	private static Excel.CT_ShapeProperties BuildShapeProperties(JalneFenWrite _spread, short _sheetID, int _chartindex, out bool isSeriesFillFormat)
	{
		isSeriesFillFormat = false;
		if (_spread == null || _spread.ExcelChartWriter == null)
		{
			return null;
		}
		Excel.CT_ShapeProperties result = null;
		bool flag;
		BorderLine lineInfo;
		_spread.ExcelChartWriter.ExcelGetChartBorder(_sheetID, _chartindex, out lineInfo, out flag, out isSeriesFillFormat);
		FillInfo fillInfo;
		_spread.ExcelChartWriter.ExcelGetChartArea(_sheetID, _chartindex, out fillInfo);
		if (lineInfo != null || fillInfo != null)
		{
			result = new Excel.CT_ShapeProperties();
			if (supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin)
			{
				ChartAxisBuilder.ApplyBorderLine(result, lineInfo, true);
			}
			else
			{
				ChartAxisBuilder.ApplyBorderLine(result, lineInfo);
			}
			ChartAxisBuilder.ApplyFillToShape(result, fillInfo);
		}
		return result;
	}

	/// <summary>
	/// Writes how hidden and blank cells are plotted. plotVisOnly is the inverse of the writer's
	/// show-hidden flag. The blank mode maps 0 to gap, 1 to zero and 2 to span, and any other code
	/// also becomes zero.
	/// </summary>
	private static void ApplyHiddenDataSettings(JalneFenChartWriter _chart, short _sheetID, int _chartindex, Excel.CT_Chart _chartinfo)
	{
		if (_chart == null || _chartinfo == null)
		{
			return;
		}
		bool flag;
		short num;
		_chart.ExcelGetShowHiddenData(_sheetID, _chartindex, out flag, out num);
		_chartinfo.plotVisOnly = new Excel.CT_Boolean();
		_chartinfo.plotVisOnly.val = !flag;
		_chartinfo.dispBlanksAs = new Excel.CT_DispBlanksAs();
		switch (num)
		{
		case 0:
			_chartinfo.dispBlanksAs.val = Excel.ST_DispBlanksAs.gap;
			return;
		case 1:
			_chartinfo.dispBlanksAs.val = Excel.ST_DispBlanksAs.zero;
			return;
		case 2:
			_chartinfo.dispBlanksAs.val = Excel.ST_DispBlanksAs.span;
			return;
		default:
			_chartinfo.dispBlanksAs.val = Excel.ST_DispBlanksAs.zero;
			return;
		}
	}

	/// <summary>
	/// Returns null when there is no writer or the chart has no title. A title formula becomes a
	/// string reference carrying the formula and the cached text; without one, the text goes into a
	/// rich text body. Position, fill and border are then added in that order.
	/// </summary>
	private static Excel.CT_Title BuildChartTitle(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		Excel.CT_Title result = null;
		if (_chart == null)
		{
			return result;
		}
		if (_chart.ExcelGetChartTitle(_sheetID, _chartindex))
		{
			result = new Excel.CT_Title();
			string text = string.Empty;
			BinaryReader data = null;
			_chart.ExcelGetChartTitleFormula(_sheetID, _chartindex, false, out text, out data);
			string text2 = string.Empty;
			Font font = null;
			Color textColor = Color.Empty;
			TextVerticalType textVerticalType = TextVerticalType.horz;
			int num = 0;
			// Only JalneFenChartWriter2 supplies vertical text type and rotation; the base writer
			// leaves them at horz and 0.
			if (_chart is JalneFenChartWriter2)
			{
				((JalneFenChartWriter2)_chart).ExcelGetChartTitle(_sheetID, _chartindex, out text2, out font, out textColor, out textVerticalType, out num);
			}
			else
			{
				_chart.ExcelGetChartTitle(_sheetID, _chartindex, out text2, out font, out textColor);
			}
			if (!string.IsNullOrEmpty(text))
			{
				result.tx = new Excel.CT_Tx();
				Excel.CT_StrRef strRef = new Excel.CT_StrRef();
				ChartAxisBuilder.SetStringReference(strRef, text, text2);
				result.tx.Item = strRef;
				// Text properties are written for a formula title only when a font is known;
				// without one the title carries just the reference.
				if (font != null)
				{
					List<Excel.CT_TextParagraph> list = new List<Excel.CT_TextParagraph>();
					Excel.CT_TextParagraph paragraph = new Excel.CT_TextParagraph();
					paragraph.pPr = new Excel.CT_TextParagraphProperties();
					ChartAxisBuilder.SetParagraphFont(paragraph.pPr, font, textColor);
					list.Add(paragraph);
					result.txPr = new Excel.CT_TextBody();
					result.txPr.bodyPr = new Excel.CT_TextBodyProperties();
					// Rotation is the writer's value times ExcelXMLHelpers.RotationUnit, so a
					// value of 0 gives rot 0.
					result.txPr.bodyPr.rot = num * ExcelXMLHelpers.RotationUnit;
					result.txPr.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(textVerticalType);
					ExcelXMLHelpers.SetTextBodySpecified(result.txPr.bodyPr);
					result.txPr.lstStyle = new Excel.CT_TextListStyle();
					result.txPr.p = list.ToArray();
				}
			}
			else
			{
				// A literal title gets two separately built rotated bodies: one holds the text
				// itself and the other serves as the text properties.
				result.tx = new Excel.CT_Tx();
				Excel.CT_TextBody textBody = ChartAxisBuilder.CreateRotatedTextBody(textVerticalType, num);
				ChartAxisBuilder.SetTextBody(textBody, text2, font, textColor);
				result.tx.Item = textBody;
				result.txPr = ChartAxisBuilder.CreateRotatedTextBody(textVerticalType, num);
			}
			PointF empty = PointF.Empty;
			SizeF empty2 = Size.Empty;
			// Only for SpreadWin is the position call's return value kept, as the overlay flag;
			// otherwise only its out values are used.
			if (supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin)
			{
				bool val = _chart.ExcelGetChartTitlePos(_sheetID, _chartindex, out empty, out empty2);
				result.overlay = new Excel.CT_Boolean();
				result.overlay.val = val;
			}
			else
			{
				_chart.ExcelGetChartTitlePos(_sheetID, _chartindex, out empty, out empty2);
			}
			// PointF.IsEmpty is true only for (0, 0), so a title at the origin is written at
			// (0.0001, 0.0001) instead.
			if (empty.IsEmpty)
			{
				empty = new PointF(0.0001f, 0.0001f);
			}
			result.layout = new Excel.CT_Layout();
			if (supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin)
			{
				ChartAxisBuilder.SetManualLayout(result.layout, empty, empty2, false, true);
			}
			else
			{
				ChartAxisBuilder.SetLayoutPosition(result.layout, empty, empty2, false);
			}
			FillInfo fillInfo;
			_chart.ExcelGetChartTitleArea(_sheetID, _chartindex, out fillInfo);
			if (fillInfo != null)
			{
				result.spPr = new Excel.CT_ShapeProperties();
				ChartAxisBuilder.ApplyFillToShape(result.spPr, fillInfo);
			}
			BorderLine borderLine;
			bool flag;
			_chart.ExcelGetChartTitleBorder(_sheetID, _chartindex, out borderLine, out flag);
			// Fill and border share one spPr, created by whichever is present first; with neither
			// present, spPr stays null.
			if (borderLine != null)
			{
				if (result.spPr == null)
				{
					result.spPr = new Excel.CT_ShapeProperties();
				}
				ChartAxisBuilder.ApplyBorderLine(result.spPr, borderLine);
			}
		}
		return result;
	}

	/// <summary>
	/// DrawingEx version of BuildChartTitle: a formula title becomes a formula inside text data,
	/// and a literal title becomes a one-string item list. Text properties are written only when a
	/// font is known. Overlay is always taken from the position call here, with no product switch.
	/// </summary>
	private static DrawingEx.CT_ChartTitle BuildExChartTitle(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		DrawingEx.CT_ChartTitle result = null;
		if (_chart == null)
		{
			return result;
		}
		if (_chart.ExcelGetChartTitle(_sheetID, _chartindex))
		{
			result = new DrawingEx.CT_ChartTitle();
			string text = string.Empty;
			BinaryReader data = null;
			_chart.ExcelGetChartTitleFormula(_sheetID, _chartindex, false, out text, out data);
			string text2 = string.Empty;
			Font font = null;
			Color textColor = Color.Empty;
			TextVerticalType textVerticalType = TextVerticalType.horz;
			int num = 0;
			if (_chart is JalneFenChartWriter2)
			{
				((JalneFenChartWriter2)_chart).ExcelGetChartTitle(_sheetID, _chartindex, out text2, out font, out textColor, out textVerticalType, out num);
			}
			else
			{
				_chart.ExcelGetChartTitle(_sheetID, _chartindex, out text2, out font, out textColor);
			}
			// Whatever vertical type the writer reported is replaced here, so the body's vert is
			// always written as horizontal; only the rotation value comes from the writer.
			textVerticalType = TextVerticalType.horz;
			if (!string.IsNullOrEmpty(text))
			{
				result.tx = new DrawingEx.CT_Text();
				DrawingEx.CT_TextData textData = new DrawingEx.CT_TextData();
				DrawingEx.CT_Formula formula = new DrawingEx.CT_Formula();
				formula.Value = text;
				textData.Items = new object[]
				{
					formula
				};
				result.tx.Item = textData;
				if (font != null)
				{
					List<Excel.CT_TextParagraph> list = new List<Excel.CT_TextParagraph>();
					Excel.CT_TextParagraph paragraph = new Excel.CT_TextParagraph();
					paragraph.pPr = new Excel.CT_TextParagraphProperties();
					ChartAxisBuilder.SetParagraphFont(paragraph.pPr, font, textColor);
					list.Add(paragraph);
					result.txPr = new Excel.CT_TextBody();
					result.txPr.bodyPr = new Excel.CT_TextBodyProperties();
					result.txPr.bodyPr.rot = num * ExcelXMLHelpers.RotationUnit;
					result.txPr.bodyPr.rotSpecified = true;
					result.txPr.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(textVerticalType);
					result.txPr.bodyPr.vertSpecified = true;
					// Each property is paired with its Specified flag, since an unflagged value
					// would not be written.
					result.txPr.bodyPr.spcFirstLastParaSpecified = true;
					result.txPr.bodyPr.vertOverflow = Excel.ST_TextVertOverflowType.ellipsis;
					result.txPr.bodyPr.vertOverflowSpecified = true;
					result.txPr.bodyPr.wrap = Excel.ST_TextWrappingType.square;
					result.txPr.bodyPr.wrapSpecified = true;
					result.txPr.bodyPr.lIns = 0;
					result.txPr.bodyPr.lInsSpecified = true;
					result.txPr.bodyPr.tIns = 0;
					result.txPr.bodyPr.tInsSpecified = true;
					result.txPr.bodyPr.rIns = 0;
					result.txPr.bodyPr.rInsSpecified = true;
					result.txPr.bodyPr.bIns = 0;
					result.txPr.bodyPr.bInsSpecified = true;
					result.txPr.bodyPr.anchor = Excel.ST_TextAnchoringType.ctr;
					result.txPr.bodyPr.anchorSpecified = true;
					result.txPr.bodyPr.anchorCtr = true;
					result.txPr.bodyPr.anchorCtrSpecified = true;
					ExcelXMLHelpers.SetTextBodySpecified(result.txPr.bodyPr);
					result.txPr.lstStyle = new Excel.CT_TextListStyle();
					result.txPr.p = list.ToArray();
				}
			}
			else
			{
				result.tx = new DrawingEx.CT_Text();
				result.tx.Item = new DrawingEx.CT_TextData();
				DrawingEx.CT_TextData textData2 = result.tx.Item as DrawingEx.CT_TextData;
				string[] items = new string[]
				{
					text2
				};
				textData2.Items = items;
				// Unlike the formula path, the literal path also copies the title text into a run
				// of the properties paragraph.
				if (font != null)
				{
					List<Excel.CT_TextParagraph> list2 = new List<Excel.CT_TextParagraph>();
					Excel.CT_TextParagraph paragraph2 = new Excel.CT_TextParagraph();
					paragraph2.pPr = new Excel.CT_TextParagraphProperties();
					paragraph2.r = new Excel.CT_RegularTextRun[1];
					paragraph2.r[0] = new Excel.CT_RegularTextRun();
					paragraph2.r[0].t = text2;
					ChartAxisBuilder.SetParagraphFont(paragraph2.pPr, font, textColor);
					list2.Add(paragraph2);
					result.txPr = new Excel.CT_TextBody();
					result.txPr.bodyPr = new Excel.CT_TextBodyProperties();
					result.txPr.bodyPr.rot = num * ExcelXMLHelpers.RotationUnit;
					result.txPr.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(textVerticalType);
					// The text properties kept are the ones built from here on, with the same
					// rotation, zero insets and centered anchoring as the formula path.
					result.txPr = new Excel.CT_TextBody();
					result.txPr.bodyPr = new Excel.CT_TextBodyProperties();
					result.txPr.bodyPr.rot = num * ExcelXMLHelpers.RotationUnit;
					result.txPr.bodyPr.rotSpecified = true;
					result.txPr.bodyPr.vert = ExcelXMLHelpers.GetDrawingTextVerticalType(textVerticalType);
					result.txPr.bodyPr.vertSpecified = true;
					result.txPr.bodyPr.spcFirstLastParaSpecified = true;
					result.txPr.bodyPr.vertOverflow = Excel.ST_TextVertOverflowType.ellipsis;
					result.txPr.bodyPr.vertOverflowSpecified = true;
					result.txPr.bodyPr.wrap = Excel.ST_TextWrappingType.square;
					result.txPr.bodyPr.wrapSpecified = true;
					result.txPr.bodyPr.lIns = 0;
					result.txPr.bodyPr.lInsSpecified = true;
					result.txPr.bodyPr.tIns = 0;
					result.txPr.bodyPr.tInsSpecified = true;
					result.txPr.bodyPr.rIns = 0;
					result.txPr.bodyPr.rInsSpecified = true;
					result.txPr.bodyPr.bIns = 0;
					result.txPr.bodyPr.bInsSpecified = true;
					result.txPr.bodyPr.anchor = Excel.ST_TextAnchoringType.ctr;
					result.txPr.bodyPr.anchorSpecified = true;
					result.txPr.bodyPr.anchorCtr = true;
					result.txPr.bodyPr.anchorCtrSpecified = true;
					ExcelXMLHelpers.SetTextBodySpecified(result.txPr.bodyPr);
					result.txPr.p = list2.ToArray();
				}
			}
			PointF empty;
			SizeF empty2;
			// Only the return value is used here; the title position and size are read but not
			// written.
			bool overlay = _chart.ExcelGetChartTitlePos(_sheetID, _chartindex, out empty, out empty2);
			result.overlay = overlay;
			FillInfo fillInfo;
			_chart.ExcelGetChartTitleArea(_sheetID, _chartindex, out fillInfo);
			if (fillInfo != null)
			{
				result.spPr = new Excel.CT_ShapeProperties();
				ChartAxisBuilder.ApplyFillToShape(result.spPr, fillInfo);
			}
			BorderLine borderLine;
			bool flag;
			_chart.ExcelGetChartTitleBorder(_sheetID, _chartindex, out borderLine, out flag);
			if (borderLine != null)
			{
				if (result.spPr == null)
				{
					result.spPr = new Excel.CT_ShapeProperties();
				}
				ChartAxisBuilder.ApplyBorderLine(result.spPr, borderLine);
			}
		}
		return result;
	}

	/// <summary>
	/// Maps the writer's 3D view to view3D. needPlotstru is true only when a view exists; with a
	/// null view it returns null and false.
	/// </summary>
	private static Excel.CT_View3D BuildView3D(View3DInfo _view, out bool needPlotstru)
	{
		needPlotstru = true;
		Excel.CT_View3D result = null;
		if (_view != null)
		{
			result = new Excel.CT_View3D();
			short num = _view.pcDepth;
			// Depth is clamped to 20..2000: 3000 becomes 2000, 10 becomes 20 and 150 stays 150, so
			// depthPercent below is always written for a non-null view.
			if (num >= 2000)
			{
				num = 2000;
			}
			else if (num <= 20)
			{
				num = 20;
			}
			short anRot = _view.anRot;
			short anElev = _view.anElev;
			// The cast keeps only the low 8 bits, so a pcDist of 300 becomes 44.
			byte b = (byte)_view.pcDist;
			bool flag = !_view.RightAngle;
			// A rotation of 15 and an elevation of 20 are left out of the element; any other value
			// is written.
			if (anRot != 15)
			{
				result.rotY = new Excel.CT_RotY();
				result.rotY.val = (ushort)anRot;
			}
			if (anElev != 20)
			{
				result.rotX = new Excel.CT_RotX();
				result.rotX.val = (sbyte)anElev;
			}
			if (num >= 20 && num <= 2000)
			{
				result.depthPercent = new Excel.CT_DepthPercent();
				result.depthPercent.val = (ushort)num;
			}
			// rAngAx mirrors RightAngle, and perspective is written only when right-angle axes are
			// off.
			result.rAngAx = new Excel.CT_Boolean();
			result.rAngAx.val = !flag;
			if (flag)
			{
				result.perspective = new Excel.CT_Perspective();
				result.perspective.val = b;
			}
		}
		else
		{
			needPlotstru = false;
		}
		return result;
	}

	/// <summary>
	/// Always returns a surface for a non-null writer. spPr is added only when the floor has a fill
	/// or a border, so a plain floor gives an empty surface.
	/// </summary>
	private static Excel.CT_Surface BuildFloorSurface(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		if (_chart == null)
		{
			return null;
		}
		Excel.CT_Surface surface = new Excel.CT_Surface();
		FillInfo fillInfo;
		_chart.ExcelGetWallArea(_sheetID, _chartindex, WallType.FloorWall, out fillInfo);
		BorderLine lineInfo;
		_chart.ExcelGetWallBorder(_sheetID, _chartindex, WallType.FloorWall, out lineInfo);
		if (fillInfo != null || lineInfo != null)
		{
			surface.spPr = new Excel.CT_ShapeProperties();
			ChartAxisBuilder.ApplyFillToShape(surface.spPr, fillInfo);
			ChartAxisBuilder.ApplyBorderLine(surface.spPr, lineInfo);
		}
		return surface;
	}

	/// <summary>
	/// Same pattern as the floor, reading the side wall's fill and border.
	/// </summary>
	private static Excel.CT_Surface BuildSideWallSurface(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		if (_chart == null)
		{
			return null;
		}
		Excel.CT_Surface surface = new Excel.CT_Surface();
		FillInfo fillInfo;
		_chart.ExcelGetWallArea(_sheetID, _chartindex, WallType.SideWall, out fillInfo);
		BorderLine lineInfo;
		_chart.ExcelGetWallBorder(_sheetID, _chartindex, WallType.SideWall, out lineInfo);
		if (fillInfo != null || lineInfo != null)
		{
			surface.spPr = new Excel.CT_ShapeProperties();
			ChartAxisBuilder.ApplyFillToShape(surface.spPr, fillInfo);
			ChartAxisBuilder.ApplyBorderLine(surface.spPr, lineInfo);
		}
		return surface;
	}

	/// <summary>
	/// Same pattern as the floor, reading the back wall's fill and border.
	/// </summary>
	private static Excel.CT_Surface BuildBackWallSurface(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		if (_chart == null)
		{
			return null;
		}
		Excel.CT_Surface surface = new Excel.CT_Surface();
		FillInfo fillInfo;
		_chart.ExcelGetWallArea(_sheetID, _chartindex, WallType.BackWall, out fillInfo);
		BorderLine lineInfo;
		_chart.ExcelGetWallBorder(_sheetID, _chartindex, WallType.BackWall, out lineInfo);
		if (fillInfo != null || lineInfo != null)
		{
			surface.spPr = new Excel.CT_ShapeProperties();
			ChartAxisBuilder.ApplyFillToShape(surface.spPr, fillInfo);
			ChartAxisBuilder.ApplyBorderLine(surface.spPr, lineInfo);
		}
		return surface;
	}

	/// <summary>
	/// Builds the DrawingEx plot surface from the back wall's fill and border; without either, the
	/// surface is returned with no spPr.
	/// </summary>
	private static DrawingEx.CT_PlotSurface BuildPlotSurface(JalneFenChartWriter _chart, short _sheetID, int _chartindex)
	{
		if (_chart == null)
		{
			return null;
		}
		DrawingEx.CT_PlotSurface plotSurface = new DrawingEx.CT_PlotSurface();
		FillInfo fillInfo;
		_chart.ExcelGetWallArea(_sheetID, _chartindex, WallType.BackWall, out fillInfo);
		BorderLine lineInfo;
		_chart.ExcelGetWallBorder(_sheetID, _chartindex, WallType.BackWall, out lineInfo);
		if (fillInfo != null || lineInfo != null)
		{
			plotSurface.spPr = new Excel.CT_ShapeProperties();
			ChartAxisBuilder.ApplyFillToShape(plotSurface.spPr, fillInfo);
			ChartAxisBuilder.ApplyBorderLine(plotSurface.spPr, lineInfo);
		}
		return plotSurface;
	}
}
