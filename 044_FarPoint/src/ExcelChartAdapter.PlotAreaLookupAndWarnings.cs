/*
 * Carries chart data between Excel import/export calls and Spread chart models, and reports chart
 * import problems to a warning list. Plot-area finders scan a collection for the first area of a
 * given kind that holds series, and cache the winner in the shared plotArea field.
 * SetImportContext must run before chart data is read; it fills externalNames and the other lookup
 * lists, and Finish clears them all afterwards. Getters and setters pick a chart by sheet and
 * chart index, then read or write its first label area, first plot area or its legend.
 * SetChartInfo hands each keyed dictionary to a handler for the title, the legend, the chart area,
 * user shapes or axis offsets.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter,
    JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7,
    JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting,
    JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Maps a chart gradient style to the Spread shading style; VertialCenter, DiagonalLeft,
    /// DiagonalRight and FromCorner have their own cases, and any other value falls back to
    /// ShadingDown.
    /// </summary>
    private ShadingStyle MapGradientStyle(GradientStyle a)
    {
        switch (a)
        {
            case GradientStyle.VertialCenter:
                return ShadingStyle.VerticalCenter;
            case GradientStyle.DiagonalLeft:
                return ShadingStyle.DiagonalDown_TopLeft;
            case GradientStyle.DiagonalRight:
                return ShadingStyle.DiagonalUp_BottomLeft;
            case GradientStyle.FromCorner:
                return ShadingStyle.FromCenter;
            default:
                return ShadingStyle.ShadingDown;
        }
    }
    /// <summary>
    /// Counts plot areas that hold at least one series, but all pie areas together count as one.
    /// For example, two YPlotAreas with series plus three pie areas with series give 3. A non-empty
    /// collection with no series gives 0.
    /// </summary>
    private int CountPlotAreasWithSeries(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            // -1 keeps a null or empty collection apart from a collection with no series, which
            // returns 0.
            return -1;
        }
        bool @bool = false;
        int num = 0;
        foreach (PlotArea a2 in a)
        {
            if (a2 != null && a2.Series != null && a2.Series.Count > 0)
            {
                // The flag makes only the first pie area with series add to the count; later pie
                // areas are skipped.
                if (a2 is PiePlotArea)
                {
                    if (!@bool)
                    {
                        @bool = true;
                        num++;
                    }
                }
                else
                {
                    num++;
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Tries each plot-area kind in a fixed order: Y, XY, XYZ, pie, then radar. It stores the first
    /// area that has series in this.plotArea and returns it. It returns null, and leaves the field
    /// unchanged, when no kind has series.
    /// </summary>
    private PlotArea FindPlotArea(PlotAreaCollection a)
    {
        YPlotArea YPlotArea = this.FindYPlotArea2(a);
        if (YPlotArea != null && YPlotArea.Series != null && YPlotArea.Series.Count > 0)
        {
            this.plotArea = YPlotArea;
            return YPlotArea;
        }
        XYPlotArea XYPlotArea = this.FindXYPlotArea2(a);
        if (XYPlotArea != null && XYPlotArea.Series != null && XYPlotArea.Series.Count > 0)
        {
            this.plotArea = XYPlotArea;
            return XYPlotArea;
        }
        XYZPlotArea XYZPlotArea = this.FindXYZPlotArea2(a);
        if (XYZPlotArea != null && XYZPlotArea.Series != null && XYZPlotArea.Series.Count > 0)
        {
            this.plotArea = XYZPlotArea;
            return XYZPlotArea;
        }
        PiePlotArea PiePlotArea = this.FindPiePlotArea(a);
        if (PiePlotArea != null && PiePlotArea.Series != null && PiePlotArea.Series.Count > 0)
        {
            this.plotArea = PiePlotArea;
            return PiePlotArea;
        }
        RadarPlotArea RadarPlotArea = this.FindRadarPlotArea2(a);
        if (RadarPlotArea != null && RadarPlotArea.Series != null && RadarPlotArea.Series.Count > 0)
        {
            this.plotArea = RadarPlotArea;
            return RadarPlotArea;
        }
        return null;
    }
    /// <summary>
    /// Same search as FindPlotArea but limited to the Y, XY and XYZ kinds, so pie and radar areas
    /// are never chosen; the winner is also stored in this.plotArea.
    /// </summary>
    private PlotArea FindCartesianPlotArea(PlotAreaCollection a)
    {
        YPlotArea YPlotArea = this.FindYPlotArea2(a);
        if (YPlotArea != null && YPlotArea.Series != null && YPlotArea.Series.Count > 0)
        {
            this.plotArea = YPlotArea;
            return YPlotArea;
        }
        XYPlotArea XYPlotArea = this.FindXYPlotArea2(a);
        if (XYPlotArea != null && XYPlotArea.Series != null && XYPlotArea.Series.Count > 0)
        {
            this.plotArea = XYPlotArea;
            return XYPlotArea;
        }
        XYZPlotArea XYZPlotArea = this.FindXYZPlotArea2(a);
        if (XYZPlotArea != null && XYZPlotArea.Series != null && XYZPlotArea.Series.Count > 0)
        {
            this.plotArea = XYZPlotArea;
            return XYZPlotArea;
        }
        return null;
    }
    /// <summary>
    /// Returns the first radar area with series and stores it in this.plotArea, or returns null
    /// without touching the field.
    /// </summary>
    private PlotArea GetRadarPlotAreaWithSeries(PlotAreaCollection a)
    {
        RadarPlotArea RadarPlotArea = this.FindRadarPlotArea2(a);
        if (RadarPlotArea != null && RadarPlotArea.Series != null && RadarPlotArea.Series.Count > 0)
        {
            this.plotArea = RadarPlotArea;
            return RadarPlotArea;
        }
        return null;
    }
    /// <summary>
    /// Returns the first YPlotArea in collection order whose Series is non-null and non-empty;
    /// YPlotAreas without series are skipped, not returned. The XY, XYZ, pie and radar finders
    /// below follow the same pattern for their own types.
    /// </summary>
    private YPlotArea FindYPlotArea2(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }
        YPlotArea YPlotArea = null;
        foreach (PlotArea a2 in a)
        {
            if (a2 is YPlotArea)
            {
                if (a2.Series != null && a2.Series.Count > 0)
                {
                    YPlotArea = (a2 as YPlotArea);
                    break;
                }
            }
        }
        return YPlotArea;
    }
    private XYPlotArea FindXYPlotArea2(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }
        XYPlotArea XYPlotArea = null;
        foreach (PlotArea a2 in a)
        {
            if (a2 is XYPlotArea)
            {
                if (a2.Series != null && a2.Series.Count > 0)
                {
                    XYPlotArea = (a2 as XYPlotArea);
                    break;
                }
            }
        }
        return XYPlotArea;
    }
    private XYZPlotArea FindXYZPlotArea2(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }
        XYZPlotArea XYZPlotArea = null;
        foreach (PlotArea a2 in a)
        {
            if (a2 is XYZPlotArea)
            {
                if (a2.Series != null && a2.Series.Count > 0)
                {
                    XYZPlotArea = (a2 as XYZPlotArea);
                    break;
                }
            }
        }
        return XYZPlotArea;
    }
    private PiePlotArea FindPiePlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }
        PiePlotArea PiePlotArea = null;
        foreach (PlotArea a2 in a)
        {
            if (a2 is PiePlotArea)
            {
                if (a2.Series != null && a2.Series.Count > 0)
                {
                    PiePlotArea = (a2 as PiePlotArea);
                    break;
                }
            }
        }
        return PiePlotArea;
    }
    private RadarPlotArea FindRadarPlotArea2(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }
        RadarPlotArea RadarPlotArea = null;
        foreach (PlotArea a2 in a)
        {
            if (a2 is RadarPlotArea)
            {
                if (a2.Series != null && a2.Series.Count > 0)
                {
                    RadarPlotArea = (a2 as RadarPlotArea);
                    break;
                }
            }
        }
        return RadarPlotArea;
    }
    
    /// <summary>
    /// Turns a fill into one colour: a solid fill gives its colour and a gradient gives its first
    /// stop (Color0). NoFill gives White, and null or any other fill type gives Black.
    /// </summary>
    private Color GetFillColor(Fill a)
    {
        if (a == null)
        {
            return Color.Black;
        }
        if (a is NoFill)
        {
            return Color.White;
        }
        if (a is SolidFill)
        {
            return ((SolidFill)a).Color;
        }
        if (a is GradientFill)
        {
            return ((GradientFill)a).Color0;
        }
        return Color.Black;
    }
    /// <summary>
    /// Converts a chart marker to an Excel marker type and passes its size back through ExcelSize.
    /// NoMarker gives ExcelNone with size 0. Any marker that is neither NoMarker nor BuiltinMarker
    /// gives ExcelAutomatic with size 0.
    /// </summary>
    private MarkerType GetMarkerType(Marker a,out int ExcelSize)
    {
        ExcelSize = 0;
        MarkerType ExcelMarkerType = MarkerType.ExcelAutomatic;
        if (a is NoMarker)
        {
            ExcelMarkerType = MarkerType.ExcelNone;
        }
        else if (a is BuiltinMarker)
        {
            BuiltinMarker builtinMarker = a as BuiltinMarker;
            // Math.Round uses banker's rounding here, so a size of 2.5 becomes 2 and 3.5 becomes
            // 4.
            ExcelSize = (int)System.Math.Round(builtinMarker.Size);
            ExcelMarkerType = MapMarkerShape(builtinMarker.Shape);
            //需求更改: 如果是CrossStar，大小最小是2
            if (ExcelMarkerType == MarkerType.ExcelCrossStar)
            {
                ExcelSize = System.Math.Max(ExcelSize, 2);
            }                
        }
        return ExcelMarkerType;
    }
    /// <summary>
    /// Maps the shape enumeration case by case as written; for example Star becomes ExcelCrossStar,
    /// which GetMarkerType then clamps to size 2 or more. Unlisted shapes become ExcelSquare.
    /// </summary>
    private MarkerType MapMarkerShape(MarkerShape a)
    {
        switch (a)
        {
            case MarkerShape.Circle:
                return MarkerType.ExcelCircle;
            case MarkerShape.Diamond:
                return MarkerType.ExcelDiamond;
            case MarkerShape.Square:
                return MarkerType.ExcelSquare;
            case MarkerShape.Star:
                return MarkerType.ExcelCrossStar;
            case MarkerShape.Triangle:
                return MarkerType.ExcelTriangle;
            case MarkerShape.XGlyph:
                return MarkerType.ExcelDot;
            case MarkerShape.HDash:
                return MarkerType.ExcelDash;
            case MarkerShape.VDash:
                return MarkerType.ExcelPlus;
            case MarkerShape.Blank:
                return MarkerType.ExcelStar;
            default:
                return MarkerType.ExcelSquare;
        }
    }
    /// <summary>
    /// Makes a new Font from the same family, size and style flags, measured in points. It returns
    /// null when the name is null or the size is zero or less.
    /// </summary>
    private Font CopyFontStyle(Font a)
    {
        Font result = null;
        // Each true property adds its FontStyle bit; Regular is zero, so a plain font gives
        // Regular. For example, bold plus underline gives Bold | Underline.
        FontStyle fontStyle = ((a.Bold ? FontStyle.Bold : FontStyle.Regular) | (a.Italic ? FontStyle.Italic : FontStyle.Regular)) | (a.Strikeout ? FontStyle.Strikeout : FontStyle.Regular) | (a.Underline ? FontStyle.Underline : FontStyle.Regular);
        if (a.Name != null && a.Size > 0f)
        {
            // The family name is taken in the current culture's language, and the character set
            // argument is 1.
            result = new Font(a.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), a.Size, fontStyle, System.Drawing.GraphicsUnit.Point, 1);
        }
        return result;
    }
    #region JalneFenChartReader3 members

    /// <summary>
    /// Records a chart warning with code CustomNameTooLong. When reportWarningWithDupNamesOnly is
    /// true, it first scans existing ExcelWarning entries and skips the add if one already has the
    /// same chart name, sheet and chart index. Nothing happens when no warning list was supplied.
    /// </summary>
    public void AddChartWarning(bool reportWarningWithDupNamesOnly, string message, string chartName, int sheetIndex, int _chartIndex)
    {
        if (this.warningList == null)
        {
            return;
        }
        if (_chartIndex == -1)
        {
            // A chart index of -1 means the caller doesn't know it, so the index is looked up by
            // sheet and chart name before comparing or storing.
            _chartIndex = ExcelGetChartIndex((short) sheetIndex, chartName);
        }
        // In this mode only the first warning per chart is kept. A second call for the same chart,
        // sheet and index finds the earlier entry and adds nothing.
        if (reportWarningWithDupNamesOnly)
        {
            bool flag = false;
            for (int i = 0; i < this.warningList.WarningList.Count; i++)
            {
                ExcelWarning excelWarning = this.warningList.WarningList[i] as ExcelWarning;
                if (excelWarning != null && excelWarning.ChartName.Equals(chartName) && excelWarning.Sheet == sheetIndex && excelWarning.ChartIndex == _chartIndex)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {                    
                this.AddWarning(message, ExcelWarningCode.CustomNameTooLong, chartName, sheetIndex, _chartIndex);
                return;
            }
            return;
        }
        else
        {
            this.AddWarning(message, ExcelWarningCode.CustomNameTooLong, chartName, sheetIndex, _chartIndex);
        }
    }

    /// <summary>
    /// Adds a ChartNotSupportImported warning. The message comes from the resource manager: one
    /// text for combined chart types, another for unsupported chart types.
    /// </summary>
    public void AddImportChartWaring(bool importingCombineChart, string chartName, int sheetIndex, int chartIndex)
    {
        if (this.warningList == null)
            return;
        if (string.IsNullOrEmpty(chartName))
            chartName = String.Format("Chart {0}", chartIndex);
        string message = importingCombineChart
            ? resourceManager.GetString("ImportNotSupportCombineChartType")
            : resourceManager.GetString("SpreadNotSupportChartType");
        this.AddWarning(message, ExcelWarningCode.ChartNotSupportImported, chartName, sheetIndex, chartIndex);
    }

    /// <summary>
    /// Shared sink for both warning methods above; a null warning list turns every warning into a
    /// no-op.
    /// </summary>
    private void AddWarning(string message, ExcelWarningCode warningCode, string chartName, int zeroBaseSheetIndex, int chartIndex)
    {
        if (this.warningList == null)
        {
            return;
        }
        this.warningList.AddWarning(message, warningCode, chartName, zeroBaseSheetIndex, chartIndex);
    }
    #endregion

    #region JalneFenChartReader2 members

    /// <summary>
    /// Stores the sheet name list that SetImportContext later compares against the current sheet's
    /// name. Call it first, or every sheet entry maps to null.
    /// </summary>
    public bool ExcelSetSheetNames(List<string> names)
    {
        this.chartNames2 = names;
        return true;
    }
    #endregion

    /// <summary>
    /// Prepares the lookup lists used while chart data is read. A_0 lists sheet indexes that are
    /// turned into one externalNames entry each. A_1 is used directly when copying within the same
    /// Spread. A_2 to A_6 are stored as given, so Finish later empties the caller's own lists.
    /// </summary>
    internal void SetImportContext(List<short> A_0, ArrayList A_1, ArrayList A_2, 
                    ArrayList A_3, FormulaLoader A_4, ArrayList A_5, List<object> A_6)
    {
        if (Spread != null && activeSheetIndex == -1 && chartIndex == -1) // 同じSpreadのシートへのコピーであるので_modelは探さない
        {
            externalNames = A_1;
        }
        else if (ActiveSheet != null || (activeSheetIndex > -1 && chartIndex > -1)) // using old method to retrieve chart data
        {
            // With no sheet index list, externalNames keeps whatever it held before; only the
            // other lists are replaced.
            if (A_0 != null)
            {
                var curView = ActiveSheet;
                if (Spread != null && activeSheetIndex > -1 && chartIndex > -1)
                {
                    // When a Spread and both indexes are set, the sheet comes from
                    // ResolveSheetIndex(0) instead of ActiveSheet.
                    curView = Spread.Sheets[ResolveSheetIndex(0)];
                }
                
                if (curView != null)
                {
                    this.externalNames = new ArrayList();
                    // Keeps positions matched to A_0. For example, A_0 = {0, -1, 2}, chartNames2 =
                    // {"Sheet1", "Sheet2", "Sheet3"} and a current sheet named "Sheet3" give
                    // {null, null, DataModel}. Only the current sheet's model is ever supplied.
                    foreach (var index in A_0)
                    {
                        if (index == -2)
                        {
                            this.externalNames.Add(null);// add empty data model for FormulaError
                        }
                        else if (index == -1)
                        {
                            this.externalNames.Add(null);// hidden sheet
                        }                            
                        else if (chartNames2 != null && index < chartNames2.Count && curView.SheetName.Equals(this.chartNames2[index]))
                        {                                
                            this.externalNames.Add(curView.DataModel);
                        }
                        else
                        {                                
                            this.externalNames.Add(null);
                        }                            
                    }
                }
            }
        }
        // These assignments run on every path, including when neither branch above applies.
        axisItems = A_2;
        labelItems = A_3;
        chartContext = A_4;
        chartNames = A_5;
        parseTokens = A_6;
    }
   

    
    /// <summary>
    /// True only when the writer is a SpreadExcelBridge whose SaveFlags has bit 2 set. For example,
    /// SaveFlags 6 gives true here and in HasPlotFlagBit4.
    /// </summary>
    private bool HasPlotFlagBit2()
    {
        SpreadExcelBridge bridge = this.biffWriter as SpreadExcelBridge;
        return bridge != null && ((int)bridge.SaveFlags & 2) == 2;
    }
    private bool HasPlotFlagBit4()
    {
        SpreadExcelBridge bridge = this.biffWriter as SpreadExcelBridge;
        return bridge != null && ((int)bridge.SaveFlags & 4) == 4;
    }
    /// <summary>
    /// Unlike the other flag checks, this one returns true when the writer isn't a
    /// SpreadExcelBridge. Otherwise it is true when bit 1 of SaveFlags is clear, so SaveFlags 6
    /// gives true and 7 gives false.
    /// </summary>
    private bool IsPlotFlagBit1Clear()
    {
        SpreadExcelBridge bridge = this.biffWriter as SpreadExcelBridge;
        return bridge == null || ((int)bridge.SaveFlags & 1) != 1;
    }
    /// <summary>
    /// These two checks test bits 4 and 8 of OpenFlags rather than SaveFlags, and both give false
    /// when there is no SpreadExcelBridge.
    /// </summary>
    private bool HasPlotDFlagBit4()
    {
        SpreadExcelBridge bridge = this.biffWriter as SpreadExcelBridge;
        return bridge != null && ((int)bridge.OpenFlags & 4) == 4;
    }
    private bool HasPlotDFlagBit8()
    {
        SpreadExcelBridge bridge = this.biffWriter as SpreadExcelBridge;
        return bridge != null && ((int)bridge.OpenFlags & 8) == 8;
    }

    
    /// <summary>
    /// Creates the dictionary on first use. Dictionary.Add throws if the same name is added twice,
    /// so each name may be registered only once; AddNamedFormulaIndex follows the same rule for its
    /// own dictionary.
    /// </summary>
    internal void AddNamedRangeIndex(string A_0, int A_1)
    {
        if (this.columnHeaderRowCounts == null)
        {
            this.columnHeaderRowCounts = new Dictionary<string, int>();
        }
        this.columnHeaderRowCounts.Add(A_0, A_1);
    }
    internal void AddNamedFormulaIndex(string A_0, int A_1)
    {
        if (this.columnOffsets == null)
        {
            this.columnOffsets = new Dictionary<string, int>();
        }
        this.columnOffsets.Add(A_0, A_1);
    }
    /// <summary>
    /// Shortcut for FormatLabelWithFlag with push_reference false. The formatter and reference_only
    /// outputs come from NumberFormatHelper.
    /// </summary>
    internal string FormatLabel(int function, string formula, out ILabelFormatter formatter, out bool reference_only)
    {
        bool push_reference = false;
        return FormatLabelWithFlag(function, formula, out formatter, out reference_only, push_reference);
    }
    internal string FormatLabelWithFlag(int function, string formula, out ILabelFormatter formatter, out bool reference_only, bool push_reference)
    {
        return (string) NumberFormatHelper.BuildFormatter(function, formula, out formatter, out reference_only, push_reference, this.warningList);
    }
    /// <summary>
    /// evaluatesTo receives the format id for the formula. A positive id returns the formula text
    /// unchanged; zero or below returns the parsed format code instead.
    /// </summary>
    internal string ResolveSeriesName(string formula, bool IsSeriesFormula, out int evaluatesTo)
    {
        string result = string.Empty;
        evaluatesTo = NumberFormatHelper.GetFormatId(formula, IsSeriesFormula);
        if (evaluatesTo > 0)
        {
            result = formula;
        }
        else
        {
            result = NumberFormatHelper.ParseFormatCode(formula);
        }
        return result;
    }
    #region JalneFenChartReader
    /// <summary>
    /// Releases the per-import state. It resets the cached plot area and empties every list or
    /// loader still set; null fields are skipped. It always returns true.
    /// </summary>
    public bool Finish()
    {
        this.plotArea = null;
        if (this.externalNames != null)
        {
            this.externalNames.Clear();
        }
        if (this.labelItems != null)
        {
            this.labelItems.Clear();
        }
        if (this.parseTokens != null)
        {
            this.parseTokens.Clear();
        }
        if (this.axisItems != null)
        {
            this.axisItems.Clear();
        }
        if (this.chartContext != null)
        {
            this.chartContext.Clear();
        }
        if (this.chartNames != null)
        {
            this.chartNames.Clear();
        }
        if (this.pieSeries != null)
        {
            this.pieSeries.Clear();
        }
        if (this.yAxisIds != null)
        {
            this.yAxisIds.Clear();
        }
        if (this.categoryIndexes != null)
        {
            this.categoryIndexes.Clear();
        }
        return true;
    }

    /// <summary>
    /// With a Spread the chart comes from the resolved sheet index; without one, sheetIndex is
    /// ignored and the active sheet is used. Only the first plot area gets the flag. It returns
    /// false when the model has no plot areas.
    /// </summary>
    public bool ExcelSetChartPlotAreaManualLayout(short sheetIndex, int chartIndex, bool manualLayout)
    {
        SpreadChart chart = null;
        if (this.Spread != null)
            chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];              
        else
            chart = this.ActiveSheet.Charts[chartIndex];                            

        // The guard also needs a non-null LabelAreas collection, even though only PlotAreas is
        // changed.
        if (chart.Model != null && chart.Model.LabelAreas != null && chart.Model.PlotAreas.Count > 0)
        {
            chart.Model.PlotAreas[0].ManualLayout = manualLayout;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets Overlay on the first label area (the title) and returns true. It returns false when
    /// there is no model, no label area, or the first entry is null. The chart is chosen the same
    /// way as above.
    /// </summary>
    public bool ExcelSetChartTitleOverlay(short sheetIndex, int chartIndex, bool overlay)
    {
        SpreadChart chart = null;
        if (this.Spread != null)
            chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        else
            chart = this.ActiveSheet.Charts[chartIndex];               

        if (chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea area = chart.Model.LabelAreas[0];
            if (area != null)
            {
                area.Overlay = overlay;
                return true;
            }
        }
        return false;
    }

    public bool ExcelSetChartTitleManualLayout(short sheetIndex, int chartIndex, bool manualLayout)
    {
        SpreadChart chart = null;
        if (this.Spread != null)
            chart = this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        else
            chart = this.ActiveSheet.Charts[chartIndex];             

        if (chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea area = chart.Model.LabelAreas[0];
            if (area != null)
            {
                area.ManualLayout = manualLayout;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the legend's overlay, manual layout and position into out values. It returns false and
    /// keeps the defaults when the chart has no legend area.
    /// </summary>
    public bool ExcelGetLegendOverlay(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout, out int position)
    {
        overlay = false;
        manualLayout = false;
        // The default 2 is the same code that Right maps to, so a chart without a legend reports
        // the Right code.
        position = 2;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        int num;
        LegendArea area = this.FindLegendAreaWithIndex(chart, out num);
        if (area != null)
        {
            overlay = area.Overlay;
            manualLayout = area.ManualLayout;
            // Codes as mapped here: Bottom 0, Left 1, Right 2, Top 3, None 4. Any other LegendPos
            // keeps the default 2.
            switch (area.LegendPos) {
                case LegendPos.Bottom:
                    position = 0;
                    break;
                case LegendPos.Top:
                    position = 3;
                    break;
                case LegendPos.Right:
                    position = 2;
                    break;
                case LegendPos.Left:
                    position = 1;
                    break;
                case LegendPos.None:
                    position = 4;
                    break;
            }
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads overlay and manual layout from the first label area. Both stay false when the chart
    /// has no model or label area.
    /// </summary>
    public void ExcelGetLabelAreaInfo(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout)
    {
        overlay = false;
        manualLayout = false;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea area = chart.Model.LabelAreas[0];
            if (area != null)
            {
                overlay = area.Overlay;
                manualLayout = area.ManualLayout;
            }
        }
    }

    /// <summary>
    /// Reads manual layout from the first plot area. Vertical is changed only for a YPlotArea.
    /// </summary>
    public void ExcelGetPlotAreaInfo(short sheetIndex, int chartIndex, out bool manualLayout, out bool vertical)
    {
        // Vertical defaults to true, so XY, pie and other non-Y areas always report true.
        vertical = true;
        manualLayout = false;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
        {
            PlotArea area = chart.Model.PlotAreas[0];
            if (area != null)
            {
                manualLayout = area.ManualLayout;
                if (area is YPlotArea)
                {
                    vertical = ((YPlotArea)area).Vertical;
                }
            }
        }
    }

    /// <summary>
    /// Same legend lookup and position codes as ExcelGetLegendOverlay, plus the Vertical flag.
    /// There is no success result; a missing legend just leaves all defaults.
    /// </summary>
    public void ExcelGetLegendAreaInfo(short sheetIndex, int chartIndex, out bool overlay, out bool manualLayout, out int position, out bool vertical)
    {
        overlay = false;
        manualLayout = false;
        vertical = false;
        position = 2;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        int num;
        LegendArea area = this.FindLegendAreaWithIndex(chart, out num);
        if (area != null)
        {
            overlay = area.Overlay;
            manualLayout = area.ManualLayout;
            vertical = area.Vertical;
            switch (area.LegendPos) {
            case LegendPos.Bottom:
                position = 0;
                break;
            case LegendPos.Top:
                position = 3;
                break;
            case LegendPos.Right:
                position = 2;
                break;
            case LegendPos.Left:
                position = 1;
                break;
            case LegendPos.None:
                position = 4;
                break;
            }
        }
    }

    /// <summary>
    /// Sends each keyed entry to its handler in dictionary order. Unknown keys are ignored. Each
    /// value must have the type its case casts to, or the cast throws.
    /// </summary>
    public void SetChartInfo(short sheetIndex, int chartIndex, Dictionary<string, object> dic, BinaryReader plussreader)
    {
        if (dic == null)
            return;
        foreach (KeyValuePair<string, object> item in dic)
        {
            switch (item.Key)
            {                    
                case "Title":
                    ApplyTitleInfo(sheetIndex, chartIndex, (Dictionary<string, object>)item.Value, plussreader);
                    break;
                case "Legend":
                    ApplyLegendInfo(sheetIndex, chartIndex, (Dictionary<string, object>)item.Value);
                    break;
                case "ChartArea":
                    ApplyChartAreaInfo(sheetIndex, chartIndex, (Dictionary<string, object>)item.Value);
                    break;
                case "UserShapePackagePart":
                    // The tuple fields are passed in a different order from their declaration:
                    // Item4 comes before the package part, import context and Item3.
                    var data = (Tuple<PackagePart, ImportContext, string, string>)item.Value;
                    ImportChartUserShapes(sheetIndex, data.Item4, data.Item1, data.Item2, data.Item3);
                    break;
                case "ExcelSetAxisInfo":
                    var axisData = (Dictionary<string, object>)item.Value;
                    // The axis dictionary must contain all five keys with exactly these boxed
                    // types. Unboxing a different numeric type, such as an int for LabelOffset,
                    // throws.
                    SetAxisOffset(sheetIndex, chartIndex, (FarPoint.Excel.PlotAreaType)axisData["PlotAreaType"],
                        (FarPoint.Excel.AxisType)axisData["AxisType"],
                        (int)axisData["Index"],
                        (short)axisData["LabelOffset"],
                        (bool)axisData["MultiLevel"]);
                    break;
            }
        }
    }

    /// <summary>
    /// Applies border and fill settings to the whole chart shape and its model. A null dictionary
    /// or a missing chart stops with no change.
    /// </summary>
    private void ApplyChartAreaInfo(short sheetIndex, int chartIndex, Dictionary<string, object> dic)
    {
        if (dic == null)
            return;           
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
            return;            
        foreach (KeyValuePair<string, object> item in dic)
        {
            switch (item.Key)
            {
                case "Border":
                    BorderLine border = (BorderLine)item.Value;
                    if (border == null)
                        continue;
                    // A negative width leaves the current thickness alone, but colour and dash
                    // style are still applied.
                    if (border.Width >= 0)
                        chart.ShapeOutlineThickness = border.Width;
                    chart.ShapeOutlineColor = border.LineColor;
                    switch (border.Style)
                    {
                        case FarPoint.Excel.LineStyle.Dash:
                            chart.ShapeOutlineStyle = DashStyle.Dash;
                            break;
                        case FarPoint.Excel.LineStyle.DashDot:
                            chart.ShapeOutlineStyle = DashStyle.DashDot;
                            break;
                        case FarPoint.Excel.LineStyle.DashDotDot:
                            chart.ShapeOutlineStyle = DashStyle.DashDotDot;
                            break;
                        case FarPoint.Excel.LineStyle.Dot:
                            chart.ShapeOutlineStyle = DashStyle.Dot;
                            break;
                        case FarPoint.Excel.LineStyle.Solid:
                            chart.ShapeOutlineStyle = DashStyle.Solid;
                            break;
                        // A None border overrides the width and colour set just above: thickness
                        // becomes 0 and colour White, and the dash style stays as it was.
                        case FarPoint.Excel.LineStyle.None:
                            chart.ShapeOutlineThickness = 0;
                            chart.ShapeOutlineColor = Color.White;
                            break;
                        default:
                            chart.ShapeOutlineStyle = DashStyle.Solid;
                            break;
                    }
                    break;
                case "Fill":
                    chart.Model.Fill = CreateFill((FillInfo)item.Value);
                    break;
            }
        }
    }

    /// <summary>
    /// Copies legend settings onto the model's legend area, creating one if needed, then turns a
    /// stored location into a legend anchor. The legend side is applied last, so it can override
    /// the Vertical key.
    /// </summary>
    private void ApplyLegendInfo(short sheetIndex, int chartIndex, Dictionary<string, object> dic)
    {
        if (dic == null)
            return;
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
            return;
        
        if (chart.Model != null)
        {
            SizeF size = SizeF.Empty;
            PointF point = PointF.Empty;
            // The second argument asks for a legend area to be created when none exists, so area
            // is used below without a null check.
            LegendArea area = GetOrCreateLegendArea(chart.Model.LegendAreas, true);
            LegendPosition position = LegendPosition.LeftCenter;
            foreach (KeyValuePair<string, object> item in dic)
            {
                switch (item.Key)
                {
                    case "AlignmentX":
                        area.AlignmentX = (float)item.Value;
                        break;
                    case "AlignmentY":
                        area.AlignmentY = (float)item.Value;
                        break;
                    case "Border":
                        area.Border = ToDefaultChartLine((BorderLine)item.Value);
                        break;
                    case "Fill":
                        area.Fill = CreateFill((FillInfo)item.Value);
                        break;
                    case "Location":
                        point = (PointF)item.Value;
                        break;
                    case "Size":
                        size = (SizeF)item.Value;
                        break;
                    case "ManualLayout":
                        area.ManualLayout = (bool)item.Value;
                        break;
                    case "IsOverlay":
                        area.Overlay = (bool)item.Value;
                        break;
                    case "Padding":
                        area.Padding = (PaddingF)item.Value;
                        break;
                    case "TextFill":
                        area.TextFill = CreateSolidFill((Color)item.Value);
                        break;
                    case "TextFont":
                        area.TextFont = (Font)item.Value;
                        break;
                    case "LegendPosition":
                        position = (LegendPosition)item.Value;
                        break;
                    case "Vertical":
                        area.Vertical = (bool)item.Value;
                        break;
                }                    
            }
            
            // An empty location skips placement completely, so AlignmentX and Location stay as set
            // by the dictionary keys.
            if (!point.IsEmpty)
            {
                area.AlignmentX = 0.5f;
                
                if (size.IsEmpty)
                {
                    // Without a stored size, the width comes from measuring the legend, so the
                    // centre can be worked out below.
                    size = MeasureLegendSize(chart, 0);
                }
                float x = 0f, y = 0f;

                x = size.IsEmpty ? 0 : size.Width;
                var cx = point.X;
                
                // The stored point is a left edge; adding half the width gives the centre. For
                // example, X 0.95 with width 0.2 gives 1.05, which is past 1, so cx becomes 1 -
                // 0.2 = 0.8.
                if ((point.X + x / 2) > 1.0)
                {
                    cx = 1.0f - x;
                }
                else
                {
                    // Otherwise the centre is used, so X 0.8 with width 0.1 gives 0.85. A centre
                    // of 0 or below, such as X -0.1 with width 0.1, falls back to 0.9.
                    cx = ((point.X + x / 2) > 0) ? (point.X + x / 2) : 0.9f;
                }
                // A Y of 0 or below falls back to the vertical middle, 0.5.
                y = (point.Y > 0) ? point.Y : 0.5f;
                // If the setter throws for the computed point, the legend goes to a fixed spot
                // near the right edge at mid height.
                try
                {
                    area.Location = new PointF(cx, y);
                }
                catch
                {
                    area.Location = new PointF(0.98f, 0.5f);
                }                    
            }
            
            // Bottom and Top force a horizontal legend. Right and the LeftCenter default have no
            // case, so LegendPos keeps its previous value.
            switch (position)
            {
                case LegendPosition.Bottom:
                    area.LegendPos = LegendPos.Bottom;
                    area.Vertical = false;
                    break;
                case LegendPosition.Top:
                    area.LegendPos = LegendPos.Top;
                    area.Vertical = false;
                    break;
                case LegendPosition.Left:
                    area.LegendPos = LegendPos.Left;
                    break;
                case LegendPosition.None:
                    area.LegendPos = LegendPos.None;
                    break;
            }
        }           
    }
   
    /// <summary>
    /// Copies title settings from the dictionary onto the first label area, creating and adding one
    /// when the model has none. A null dictionary or missing chart stops with no change.
    /// </summary>
    private void ApplyTitleInfo(short sheetIndex, int chartIndex , Dictionary<string, object> dic, BinaryReader plussreader)
    {
        if (dic == null)
            return;
        SheetView sheet = GetSheetView(sheetIndex);
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
            return; 
        
        if (chart.Model != null)
        {
            // Unlike the legend, this reads LabelAreas.Count without a null check, so the model's
            // LabelAreas must already exist.
            LabelArea area = null;
            if (chart.Model.LabelAreas.Count > 0)
            {
                area = chart.Model.LabelAreas[0];
            }
            else
            {
                area = new LabelArea();
                chart.Model.LabelAreas.Add(area);
            }

            foreach (KeyValuePair<string, object> item in dic)
            {
                string s = item.Key;
                switch (s)
                {
                    case "AlignmentX":
                        area.AlignmentX = (float)item.Value;
                        break;
                    case "AlignmentY":
                        area.AlignmentY = (float)item.Value;
                        break;
                    case "Border":
                        area.Border = ToDefaultChartLine((BorderLine)item.Value);
                        break;
                    case "Fill":
                        area.Fill = CreateFill((FillInfo)item.Value);
                        break;
                    case "Location":
                        // Location and Size are read from the dictionary by key, so a "Size" entry
                        // must be present whenever "Location" is, or the indexer throws.
                        var location= (PointF)dic["Location"];
                        var size= (SizeF)dic["Size"];
                        this.ExcelSetChartTitlePostion(sheetIndex, chartIndex, location, size);
                        break;
                    case "ManualLayout":
                        area.ManualLayout = (bool)item.Value;
                        break;
                    case "IsOverlay":
                        area.Overlay = (bool)item.Value;
                        break;
                    case "TextDirection":
                        area.TextDirection = (FarPoint.Win.Chart.TextDirection)item.Value;                                                      
                        break;
                    case "TextRotationAngle":
                        area.TextRotationAngle = (int)item.Value;                                                      
                        break;
                    case "Padding":
                        area.Padding = (PaddingF)item.Value;
                        break;
                    case "TitleFormula":
                        // Both this key and "TextDataSource" set the same property, so whichever
                        // comes later in the dictionary wins.
                        area.TextDataSource = CreateTitleDataField(sheetIndex, sheet, (string)item.Value, plussreader);
                        break;
                    case "Text":
                        area.Text = (string)item.Value;
                        break;
                    case "TextDataField":
                        area.TextDataField = (string)item.Value;
                        break;
                    case "TextDataSource":
                        area.TextDataSource = (string)item.Value;
                        break;
                    case "TextFill":
                        area.TextFill = this.CreateSolidFill((Color)item.Value);
                        break;
                    case "TextFont":
                        area.TextFont = (Font)item.Value;
                        break;                        
                }
            }
        }
    }

    #endregion

    #region Spread 9
    /// <summary>
    /// For a chart with a site in design mode, the site's name is returned; otherwise the stored
    /// DesignName is returned.
    /// </summary>
    string JalneFenChartDesingTime.ExcelGetChartDesignName(short sheetIndex, int chartIndex)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Site != null && chart.DesignMode)
            return chart.Site.Name;
        else
            return chart.DesignName;
    }

    /// <summary>
    /// Overwrites the stored design name for the chart at that sheet and index; the sheet view
    /// lookup isn't used.
    /// </summary>
    void JalneFenChartDesingTime.ExcelSetChartDesignrName(short sheetIndex, int chartIndex, string designName)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        SpreadChart chart = GetSpreadChart(sheetIndex, chartIndex);
        chart.DesignName = designName;                
    }
    #endregion Spread 9
}
