using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>Charts of a sheet saved as .xls (BIFF8) and opened again through the chart writer and reader callbacks.</summary>
    public class XlsChartJobs
    {
        /// <summary>
        /// A workbook host with charts: it gives its charts (shape and series) to the binary
        /// writer and chart writer callbacks and keeps the charts, shapes and series the chart
        /// reader callbacks hand it; the other chart settings are left at their defaults.
        /// </summary>
        private class XlsChartHost : WorkbookHost, JalneFenWrite, JalneFenRead, JalneFenBiffWrite3, JalneFenChartWriter, JalneFenChartReader
        {
            public class Chart
            {
                public string Name;
                public ExcelShape Shape;
                public List<SeriesCache> Series = new List<SeriesCache>();
            }

            public List<Chart> Charts = new List<Chart>();

            JalneFenChartWriter JalneFenWrite.ExcelChartWriter { get { return this; } }
            JalneFenChartReader JalneFenRead.ExcelChartReader { get { return this; } }
            bool JalneFenBiffWrite2.ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes) { return true; }
            List<ExcelChartShape> JalneFenBiffWrite3.ExcelGetChartShape(int sheetIndex) { return Charts.Select(c => (ExcelChartShape)c.Shape).ToList(); }

            JalneFenBiffWrite JalneFenChartWriter.BiffWrite { get { return this; } }
            short JalneFenChartWriter.ExcelGetChartCount(short sheet) { return (short)Charts.Count; }
            short JalneFenChartWriter.ExcelGetChartIndex(short sheet, string chartName) { return (short)Charts.FindIndex(c => c.Name == chartName); }
            bool JalneFenChartWriter.ExcelGetChartInfo(short sheet, int chartIndex, out bool is3D) { is3D = default; return default; }
            bool JalneFenChartWriter.ExcelGetShowHiddenData(short sheetIndex, int chartIndex, out bool showHiddenData, out short dispBlanksAs) { showHiddenData = default; dispBlanksAs = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartSize(short sheet, int chartIndex, out PointF location, out SizeF chartSize) { location = default; chartSize = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartBorder(short sheet, int chartIndex, out BorderLine border, out bool showShadow, out bool showRoundCorner) { border = default; showShadow = default; showRoundCorner = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartArea(short sheet, int chartIndex, out FillInfo fill) { fill = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartAnchor(short sheetIndex, int chartIndex, out string chartName, out CT_TwoCellAnchor twoCellAnchorList) { chartName = default; twoCellAnchorList = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartTitle(short sheetIndex, int chartIndex) { return default; }
            bool JalneFenChartWriter.ExcelGetChartTitleFormula(short sheet, int chartIndex, bool isBiff, out string chartTitleFormula, out BinaryReader chartTitleReader) { chartTitleFormula = default; chartTitleReader = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartTitle(short sheet, int chartIndex, out string chartTitle, out Font font, out Color fontColor) { chartTitle = default; font = default; fontColor = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartTitlePos(short sheet, int chartIndex, out PointF location, out SizeF size) { location = default; size = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartTitleBorder(short sheet, int chartIndex, out BorderLine border, out bool showShade) { border = default; showShade = default; return default; }
            bool JalneFenChartWriter.ExcelGetChartTitleArea(short sheet, int chartIndex, out FillInfo fill) { fill = default; return default; }
            bool JalneFenChartWriter.ExcelGetPlotAreaSize(short sheet, int chartIndex, out PointF location, out SizeF size) { location = default; size = default; return default; }
            bool JalneFenChartWriter.ExcelGetPlotArea3DView(short sheet, int chartIndex, bool isBiff, out View3DInfo view3DInfo) { view3DInfo = default; return default; }
            bool JalneFenChartWriter.ExcelGetPlotAreaBorder(short sheet, int chartIndex, out BorderLine border, out bool showShade) { border = default; showShade = default; return default; }
            bool JalneFenChartWriter.ExcelGetPlotAreaArea(short sheet, int chartIndex, out FillInfo fill) { fill = default; return default; }
            bool JalneFenChartWriter.ExcelGetSeries(short sheet, int chartIndex, bool isBiff, List<SeriesCache> seriesListOnPrimary, List<SeriesCache> seriesListOnSecond) { seriesListOnPrimary.AddRange(Charts[chartIndex].Series); return true; }
            bool JalneFenChartWriter.ExcelGetPlotAreaTypes(short sheet, int chartIndex, out List<PlotAreaType> list) { list = new List<PlotAreaType> { PlotAreaType.YPlotArea }; return true; }
            bool JalneFenChartWriter.ExcelGetAxisVisible(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out bool visible) { visible = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisLabel(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out Font font, out Color fontColor) { font = default; fontColor = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisLabelFormat(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int axisId, bool isBiff, out int formatId, out string formatCode) { formatId = default; formatCode = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible) { border = default; visible = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisMajorGridLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible) { border = default; visible = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisMinorGridLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible) { border = default; visible = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisTick(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out bool majorTickVisible, out bool minorTickVisible, out bool lableVisible) { majorTickVisible = default; minorTickVisible = default; lableVisible = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisTitle(short sheet, int chartIndex, AxisType axisType, int index, out string axisTitle, out Font font, out Color fontColor, out bool visible) { axisTitle = default; font = default; fontColor = default; visible = default; return default; }
            bool JalneFenChartWriter.ExcelGetShowSecondAxis(short sheet, int chartIndex, out bool showSecondAxis) { showSecondAxis = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out bool reverse, out bool tickBetween, out AxisLocation axisPos) { reverse = default; tickBetween = default; axisPos = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out bool autoMin, out double min, out bool autoMax, out double max, out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit) { autoMin = default; min = default; autoMax = default; max = default; autoMinor = default; minor = default; autoMajor = default; major = default; autoLabelUnit = default; labelUnit = default; return default; }
            bool JalneFenChartWriter.ExcelGetAxisOffset(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisType axisType, out short labelOffset) { labelOffset = default; return default; }
            bool JalneFenChartWriter.ExcelGetYAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, out bool autoMin, out double min, out bool autoMax, out double max, out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit) { autoMin = default; min = default; autoMax = default; max = default; autoMinor = default; minor = default; autoMajor = default; major = default; autoLabelUnit = default; labelUnit = default; return default; }
            bool JalneFenChartWriter.ExcelGetYAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out double logarithmicBase, out bool logarithmis, out double displayUinits, out bool reverse, out AxisLocation axisPos) { logarithmicBase = default; logarithmis = default; displayUinits = default; reverse = default; axisPos = default; return default; }
            bool JalneFenChartWriter.ExcelGetWallBorder(short sheet, int chartIndex, WallType walltype, out BorderLine border) { border = default; return default; }
            bool JalneFenChartWriter.ExcelGetWallArea(short sheet, int chartIndex, WallType walltype, out FillInfo fill) { fill = default; return default; }
            bool JalneFenChartWriter.ExcelGetLegend(short sheet, int chartIndex) { return default; }
            bool JalneFenChartWriter.ExcelGetLegendFont(short sheet, int chartIndex, out Font font, out Color fontColor) { font = default; fontColor = default; return default; }
            bool JalneFenChartWriter.ExcelGetLegendPosition(short sheet, int chartIndex, out PointF location, out SizeF size) { location = default; size = default; return default; }
            bool JalneFenChartWriter.ExcelGetLegendSizeInPoint(short SheetIndex, int ChartIndex, out Size size) { size = default; return default; }
            bool JalneFenChartWriter.ExcelGetLegendBorder(short sheet, int chartIndex, out BorderLine border, out bool showShadow) { border = default; showShadow = default; return default; }
            bool JalneFenChartWriter.ExcelGetLegendArea(short sheet, int chartIndex, out FillInfo fill) { fill = default; return default; }
            JalneFenBiffRead JalneFenChartReader.BiffRead { get { return this; } }
            bool JalneFenChartReader.ExcelAddChart(short sheetIndex, int chartIndex, string chartName, bool isVisible) { Charts.Add(new Chart { Name = chartName }); return true; }
            void JalneFenChartReader.AddImportChartWaring(bool isCombined, string chartName, int sheetIndex, int chartIndex) {  }
            bool JalneFenChartReader.ChangedSeriesTypeInSpreadChart(short sheetIndex, int chartIndex) { return default; }
            bool JalneFenChartReader.ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, ExcelShape shape) { Charts[chartIndex].Shape = shape; return true; }
            bool JalneFenChartReader.ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, double left, double top, double right, double bottom) { return default; }
            bool JalneFenChartReader.ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, string chartName, object anchor, ref Rectangle shapeRect) { return default; }
            bool JalneFenChartReader.ExcelSetChartBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow, bool showRoundCorner) { return default; }
            bool JalneFenChartReader.ExcelSetChartArea(short sheetIndex, int chartIndex, FillInfo fill) { return default; }
            bool JalneFenChartReader.ExcelSetShowHiddenData(short sheetIndex, int chartIndex, short dispBlanksAs, bool showHiddenData) { return default; }
            bool JalneFenChartReader.ExcelSetChartTitle(short sheetIndex, int chartIndex, string chartTitleFormula, BinaryReader chartTitleReader, string chartTitle, Font font, Color fontColor) { return default; }
            bool JalneFenChartReader.ExcelSetChartTitlePostion(short sheetIndex, int chartIndex, PointF location, SizeF size) { return default; }
            bool JalneFenChartReader.ExcelSetChartTitleBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow) { return default; }
            bool JalneFenChartReader.ExcelSetChartTitleArea(short sheetIndex, int chartIndex, FillInfo fill) { return default; }
            bool JalneFenChartReader.ExcelSetPlotAreaLayout(short sheetIndex, int chartIndex, PointF location, SizeF size, bool visible, bool is3DPlotArea, PlotAreaType plotAreaType) { return default; }
            bool JalneFenChartReader.ExcelSetPlotArea3DView(short sheetIndex, int chartIndex, bool isBiff, View3DInfo view3DInfo) { return default; }
            bool JalneFenChartReader.ExcelSetPlotAreaBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow) { return default; }
            bool JalneFenChartReader.ExcelSetPlotAreaArea(short sheetIndex, int chartIndex, FillInfo fill) { return default; }
            bool JalneFenChartReader.ExcelSetSeires(short sheetIndex, int chartIndex, bool is3DPlotArea, SeriesCache series) { Charts[chartIndex].Series.Add(series); return true; }
            bool JalneFenChartReader.ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation) { return default; }
            bool JalneFenChartReader.ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation) { return default; }
            bool JalneFenChartReader.ExcelCreateZAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation) { return default; }
            bool JalneFenChartReader.ExcelSetAxisVisible(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool visible) { return default; }
            bool JalneFenChartReader.ExcelSetAxisLabels(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, Font font, Color fontColor) { return default; }
            bool JalneFenChartReader.ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool isBiff, int formatId, string formatCode) { return default; }
            bool JalneFenChartReader.ExcelSetAxisRuleLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible) { return default; }
            bool JalneFenChartReader.ExcelSetAxisMajorGridLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible) { return default; }
            bool JalneFenChartReader.ExcelSetAxisMinorGridLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible) { return default; }
            bool JalneFenChartReader.ExcelSetAxisTick(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool majorTickVisible, bool minorTickVisible, bool labelVisible) { return default; }
            bool JalneFenChartReader.ExcelSetAxisTitle(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, string axisTitle, Font font, Color fontColor) { return default; }
            bool JalneFenChartReader.ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool reverse, bool tickBetween, bool maxCross, double crossValue) { return default; }
            bool JalneFenChartReader.ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool autoMin, double min, bool autoMax, double max, bool autoMinor, double minor, bool autoMajor, double major) { return default; }
            bool JalneFenChartReader.ExcelSetAxisOffset(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, short labelOffset) { return default; }
            bool JalneFenChartReader.ExcelSetYAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool logarithmic, double logarithmicBase, double displayUnits) { return default; }
            bool JalneFenChartReader.ExcelSetWallBorder(short sheetIndex, int chartIndex, WallType wallType, BorderLine border) { return default; }
            bool JalneFenChartReader.ExcelSetWallArea(short sheetIndex, int chartIndex, WallType wallType, FillInfo fill) { return default; }
            bool JalneFenChartReader.ExcelSetNoLegend(short sheetIndex, int chartIndex) { return default; }
            bool JalneFenChartReader.ExcelSetLegendFont(short sheetIndex, int chartIndex, Font font, Color fontColor) { return default; }
            bool JalneFenChartReader.ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, LegendPosition legendPosition, bool vertical) { return default; }
            bool JalneFenChartReader.ExcelSetLegendBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow) { return default; }
            bool JalneFenChartReader.ExcelSetLegendArea(short sheetIndex, int chartIndex, FillInfo fill) { return default; }
        }

        /// <summary>A clustered bar chart of one series over the cells from (column, row) to (column2, row2).</summary>
        private static XlsChartHost.Chart BarChart(int id, string name, int column, int row, int column2, int row2, string series, params double[] values)
        {
            ExcelChartShape shape = new ExcelChartShape { Id = ExcelShape.ROOT_SPGR_ID + id, Type = ShapeType.HOST_CONTROL, ChartName = name, Left = column, Top = row, Right = column2, Bottom = row2 };
            SeriesCache cache = new SeriesCache();
            cache.SeriesType = SeriesType.ClusteredBar;
            cache.SeriesName = series;
            cache.ValueList = values.ToList();
            cache.CategoryValueList = new List<string> { "Jan", "Feb", "Mar" };
            return new XlsChartHost.Chart { Name = name, Shape = shape, Series = { cache } };
        }

        /// <summary>
        /// Two charts on a sheet: the second one's drawing record comes after the first chart's
        /// substream, so it is read in the sheet again; each keeps its cells and its series.
        /// </summary>
        [Fact]
        public void XlsKeepsTwoChartsWithTheirCellsAndSeries()
        {
            XlsChartHost host = new XlsChartHost();
            host.AddSheet("Sales")[0, 0].Value = 1.0;
            host.Charts.Add(BarChart(1, "North chart", 1, 1, 5, 9, "North", 1, 2, 3));
            host.Charts.Add(BarChart(2, "South chart", 7, 12, 10, 20, "South", 4, 5, 6));

            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, ExcelSaveFlags.NoFlagsSet));
            file.Position = 0;
            XlsChartHost read = new XlsChartHost();
            Assert.True(new ExcelFileHandler(read).Open(null, file, null, -1, ExcelOpenFlags.NoFlagsSet, null));

            Assert.Equal(new[] { "North chart", "South chart" }, read.Charts.Select(c => c.Name));
            Assert.Equal(new[] { 1, 1, 5, 9 }, Cells(read.Charts[0].Shape));
            Assert.Equal(new[] { 7, 12, 10, 20 }, Cells(read.Charts[1].Shape));
            SeriesCache south = Assert.Single(read.Charts[1].Series);
            Assert.Equal("South", south.SeriesName);
            Assert.Equal(new List<double> { 4, 5, 6 }, south.ValueList);
            Assert.Equal(new List<string> { "Jan", "Feb", "Mar" }, south.CategoryValueList);
        }

        private static int[] Cells(ExcelShape shape)
        {
            return new[] { shape.Left_New, shape.Top_New, shape.Right_New, shape.Bottom_New };
        }
    }
}
