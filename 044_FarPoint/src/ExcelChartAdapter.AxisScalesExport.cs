/*
 * Reads axis settings from a Spread chart model and reports them through Excel-style out
 * parameters: minor gridlines, scale limits and units, label offsets, logarithmic, reverse and
 * location options, secondary axis presence and axis titles. Each reader first resolves a chart by
 * sheet and chart index and then takes the plot area at the instance field plotAreaIndex, so that
 * field must already point inside the model's PlotAreas before these methods are called. The
 * public readers then cast the area to the class matching the requested PlotAreaType and pick an
 * axis by type and index. They hand that axis to a private helper that dispatches on the axis
 * class. Each output starts from a fixed default that is kept whenever the chart, area or axis
 * does not match. Readers that look up a plot area here return true on every path, except
 * GetPlotAreaKind, which returns whether the area is a pie.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using FarPoint.Excel;

using FPWin = FarPoint.Win;
using FPWinServ = FarPoint.Win.Spread.Serialization;
using RalraNo = FarPoint.Win.Spread;
using RallaTec = FarPoint.Win.Chart;
using RallaTecMod = FarPoint.Win.Chart.Model;
using RallaTecCom = FarPoint.Excel;
using XMLSPREADCHART = FarPoint.Win.Spread.Chart;

internal partial class ExcelChartAdapter
    : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartWriter, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime {

    /// <summary>
    /// Reports minor gridline visibility and style for one axis of the current plot area. The
    /// outputs start as shown with no line and change only when a lookup reaches GetMinorGridInfo,
    /// which resets them to hidden and null before reading. A matched area with a null axis
    /// therefore reports hidden, while a mismatched area class or axis type reports shown with no
    /// line. X and Z collections are indexed by axisNumber directly, while Y axes are looked up
    /// through m_rx or FindRadarValueAxis together with the series list.
    /// </summary>
    public bool ExcelGetAxisMinorGridLine(short sheetIndex, int chartIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, int axisNumber, out RallaTecCom.BorderLine borderLine, out bool showMinorGridLine) {
        borderLine = null;
        showMinorGridLine = true;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        // Same guard as every reader here: a chart must exist and have at least one plot area, and
        // plotAreaIndex must be set (not -1) and within range; otherwise the defaults are returned
        // unchanged.
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            switch (plotAreaType) {
                // PieOfPie requests are served from a YPlotArea, which has single X and Z axes and
                // a collection of Y axes.
                case RallaTecCom.PlotAreaType.PieOfPie:
                    if (!(area is RallaTec.YPlotArea)) {
                        return true;
                    }
                    RallaTec.YPlotArea area2 = area as RallaTec.YPlotArea;
                    if (excelAxisType == RallaTecCom.AxisType.X) {
                        this.GetMinorGridInfo(area2.XAxis, out showMinorGridLine, out borderLine);
                        return true;
                    }
                    // Y axes are only looked up when the collection is non-empty, and the lookup
                    // also receives the series list rather than indexing YAxes directly.
                    if (((excelAxisType == RallaTecCom.AxisType.Y) && (area2.YAxes != null)) && (area2.YAxes.Count > 0)) {
                        RallaTec.ValueAxis axis = this.m_rx(area2.YAxes, area2.Series, axisNumber);
                        this.GetMinorGridInfo(axis, out showMinorGridLine, out borderLine);
                    } else if (excelAxisType == RallaTecCom.AxisType.Z) {
                        this.GetMinorGridInfo(area2.ZAxis, out showMinorGridLine, out borderLine);
                    }
                    return true;

                case RallaTecCom.PlotAreaType.XY:
                    {
                        if (!(area is RallaTec.XYPlotArea)) {
                            return true;
                        }
                        RallaTec.XYPlotArea area3 = area as RallaTec.XYPlotArea;
                        // XY areas hold several X axes; an axisNumber at or past the count falls
                        // through to the Y and Z checks, which cannot match an X request, so the
                        // defaults remain.
                        if ((excelAxisType == RallaTecCom.AxisType.X) && ((area3.XAxes != null) && (axisNumber < area3.XAxes.Count))) {
                            this.GetMinorGridInfo(area3.XAxes[axisNumber], out showMinorGridLine, out borderLine);
                            return true;
                        }
                        if (((excelAxisType == RallaTecCom.AxisType.Y) && (area3.YAxes != null)) && (area3.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis2 = this.m_rx(area3.YAxes, area3.Series, axisNumber);
                            this.GetMinorGridInfo(axis2, out showMinorGridLine, out borderLine);
                            return true;
                        }
                        // An XY area has a single Z axis, so axisNumber plays no part in a Z
                        // request.
                        if (excelAxisType == RallaTecCom.AxisType.Z) {
                            this.GetMinorGridInfo(area3.ZAxis, out showMinorGridLine, out borderLine);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.XYZ:
                    {
                        if (!(area is RallaTec.XYZPlotArea)) {
                            return true;
                        }
                        RallaTec.XYZPlotArea area4 = area as RallaTec.XYZPlotArea;
                        if ((excelAxisType == RallaTecCom.AxisType.X) && ((area4.XAxes != null) && (axisNumber < area4.XAxes.Count))) {
                            this.GetMinorGridInfo(area4.XAxes[axisNumber], out showMinorGridLine, out borderLine);
                            return true;
                        }
                        if (((excelAxisType == RallaTecCom.AxisType.Y) && (area4.YAxes != null)) && (area4.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis3 = this.m_rx(area4.YAxes, area4.Series, axisNumber);
                            this.GetMinorGridInfo(axis3, out showMinorGridLine, out borderLine);
                            return true;
                        }
                        // In XYZ areas Z axes form a collection indexed by axisNumber; an
                        // out-of-range index keeps the defaults of shown with no line.
                        if (((excelAxisType == RallaTecCom.AxisType.Z) && (area4.ZAxes != null)) && (axisNumber < area4.ZAxes.Count)) {
                            this.GetMinorGridInfo(area4.ZAxes[axisNumber], out showMinorGridLine, out borderLine);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.Radar:
                    if (!(area is RallaTec.RadarPlotArea)) {
                        return true;
                    }
                    RallaTec.RadarPlotArea area5 = area as RallaTec.RadarPlotArea;
                    // Radar X requests return the defaults of shown with no line without reading
                    // any axis.
                    if (excelAxisType == RallaTecCom.AxisType.X) {
                        return true;
                    }
                    if (((excelAxisType == RallaTecCom.AxisType.Y) && (area5.YAxes != null)) && (area5.YAxes.Count > 0)) {
                        // Radar Y axes live in their own collection type, so FindRadarValueAxis is
                        // used here in place of m_rx.
                        RallaTec.RadarValueAxis axis4 = this.FindRadarValueAxis(area5.YAxes, area5.Series, axisNumber);
                        this.GetMinorGridInfo(axis4, out showMinorGridLine, out borderLine);
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads minor gridline visibility from whichever of the four axis classes matches first and
    /// converts its line through ConvertLine. Both outputs are reset to hidden and null first, so a
    /// null axis or an axis of any other class reports hidden with no line.
    /// </summary>
    private void GetMinorGridInfo(RallaTec.Axis axis, out bool isShow, out RallaTecCom.BorderLine borderLine) {
        isShow = false;
        borderLine = null;
        if (axis != null) {
            if (axis is RallaTec.IndexAxis) {
                RallaTec.IndexAxis axis2 = axis as RallaTec.IndexAxis;
                isShow = axis2.MinorGridVisible;
                this.ConvertLine(axis2.MinorGridLine, out borderLine);
            } else if (axis is RallaTec.ValueAxis) {
                RallaTec.ValueAxis axis3 = axis as RallaTec.ValueAxis;
                isShow = axis3.MinorGridVisible;
                this.ConvertLine(axis3.MinorGridLine, out borderLine);
            } else if (axis is RallaTec.RadarIndexAxis) {
                RallaTec.RadarIndexAxis axis4 = axis as RallaTec.RadarIndexAxis;
                isShow = axis4.MinorGridVisible;
                this.ConvertLine(axis4.MinorGridLine, out borderLine);
            } else if (axis is RallaTec.RadarValueAxis) {
                RallaTec.RadarValueAxis axis5 = axis as RallaTec.RadarValueAxis;
                isShow = axis5.MinorGridVisible;
                this.ConvertLine(axis5.MinorGridLine, out borderLine);
            }
            // A converted line whose style is Invisible forces the flag to false even when
            // MinorGridVisible is true, so the two outputs cannot disagree.
            if ((borderLine != null) && (borderLine.Style == RallaTecCom.LineStyle.Invisible)) {
                isShow = false;
            }
        }
    }

    /// <summary>
    /// Maps a chart axis location to the Excel enum: Origin and BottomLeft become OppositeLeft;
    /// OppositeLeft, Right, Left and any unlisted value become Custom; Custom becomes Custom when
    /// customValue is exactly 0.0 and MaxLabel otherwise, e.g. Custom with 2.5 gives MaxLabel.
    /// </summary>
    private RallaTecCom.AxisLocation ToExcelAxisLocation(RallaTec.AxisLocation chartAxisLocation, double customValue) {
        RallaTecCom.AxisLocation custom = RallaTecCom.AxisLocation.Custom;
        switch (chartAxisLocation) {
            case RallaTec.AxisLocation.Origin:
                custom = RallaTecCom.AxisLocation.OppositeLeft;
                break;

            case RallaTec.AxisLocation.OppositeLeft:
                custom = RallaTecCom.AxisLocation.Custom;
                break;

            case RallaTec.AxisLocation.Right:
                custom = RallaTecCom.AxisLocation.Custom;
                break;

            case RallaTec.AxisLocation.Custom:
                if (customValue == 0.0) {
                    return RallaTecCom.AxisLocation.Custom;
                }
                return RallaTecCom.AxisLocation.MaxLabel;

            case RallaTec.AxisLocation.BottomLeft:
                custom = RallaTecCom.AxisLocation.OppositeLeft;
                break;

            case RallaTec.AxisLocation.Left:
                custom = RallaTecCom.AxisLocation.Custom;
                break;
        }
        return custom;
    }

    /// <summary>
    /// Forwards to the overload that also yields a custom location value and discards that value.
    /// </summary>
    public bool ExcelGetAxisScale(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out bool autoScale, out bool isCrossBetween, out RallaTecCom.AxisLocation location) {
        double num;
        return this.ExcelGetAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, excelAxisType, out autoScale, out isCrossBetween, out location, out num);
    }

    /// <summary>
    /// Reads automatic flags and values for minimum, maximum, minor, major and label units of an X
    /// or Z axis; Y axes are read by ExcelGetYAxisScale. Defaults are all automatic with a range of
    /// 0 to 1, minor unit 0 and major and label units 1, kept whenever the area class, axis type or
    /// index does not match. nAutoScale receives the axis AutoMinimum flag.
    /// </summary>
    public bool ExcelGetAxisScale(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out bool nAutoScale, out double nMinimum, out bool autoMaximum, out double nMaximum, out bool autoMinorUnit, out double nMinorUnit, out bool autoMajorUnit, out double nMajorUnit, out bool autoLabelUnit, out double nLabelUnit) {
        nAutoScale = true;
        autoMaximum = true;
        autoMinorUnit = true;
        autoMajorUnit = true;
        autoLabelUnit = true;
        nMinimum = 0.0;
        nMaximum = 1.0;
        nMinorUnit = 0.0;
        nMajorUnit = 1.0;
        nLabelUnit = 1.0;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            switch (plotAreaType) {
                case RallaTecCom.PlotAreaType.PieOfPie:
                    if (!(area is RallaTec.YPlotArea)) {
                        return true;
                    }
                    RallaTec.YPlotArea area2 = area as RallaTec.YPlotArea;
                    // For PieOfPie the single X or Z axis is read; a Y request returns the
                    // defaults.
                    if ((excelAxisType == RallaTecCom.AxisType.X) && (area2.XAxis != null)) {
                        this.ReadScaleSettings(area2.XAxis, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                        return true;
                    }
                    if ((excelAxisType == RallaTecCom.AxisType.Z) && (area2.ZAxis != null)) {
                        this.ReadScaleSettings(area2.ZAxis, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                    }
                    return true;

                case RallaTecCom.PlotAreaType.XY:
                    {
                        if (!(area is RallaTec.XYPlotArea)) {
                            return true;
                        }
                        RallaTec.XYPlotArea area3 = area as RallaTec.XYPlotArea;
                        // X axes of an XY area are indexed by axisIndex; an index at or past the
                        // count moves on to the Z check and ends with the defaults.
                        if (((excelAxisType == RallaTecCom.AxisType.X) && (area3 != null)) && ((area3.XAxes != null) && (axisIndex < area3.XAxes.Count))) {
                            this.ReadScaleSettings(area3.XAxes[axisIndex], ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                            return true;
                        }
                        // The single Z axis of an XY area is read regardless of axisIndex.
                        if (((excelAxisType == RallaTecCom.AxisType.Z) && (area3 != null)) && (area3.ZAxis != null)) {
                            this.ReadScaleSettings(area3.ZAxis, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.XYZ:
                    {
                        if (!(area is RallaTec.XYZPlotArea)) {
                            return true;
                        }
                        RallaTec.XYZPlotArea area4 = area as RallaTec.XYZPlotArea;
                        // XYZ areas index both their X and Z collections by axisIndex.
                        if (((excelAxisType == RallaTecCom.AxisType.X) && (area4 != null)) && ((area4.XAxes != null) && (axisIndex < area4.XAxes.Count))) {
                            this.ReadScaleSettings(area4.XAxes[axisIndex], ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                            return true;
                        }
                        if (((excelAxisType == RallaTecCom.AxisType.Z) && (area4 != null)) && ((area4.ZAxes != null) && (axisIndex < area4.ZAxes.Count))) {
                            this.ReadScaleSettings(area4.ZAxes[axisIndex], ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.Radar:
                    if (!(area is RallaTec.RadarPlotArea)) {
                        return true;
                    }
                    RallaTec.RadarPlotArea area5 = area as RallaTec.RadarPlotArea;
                    // Radar areas answer only X requests, from their single X axis.
                    if (((excelAxisType == RallaTecCom.AxisType.X) && (area5 != null)) && (area5.XAxis != null)) {
                        this.ReadScaleSettings(area5.XAxis, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref autoLabelUnit, ref nLabelUnit);
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns only the label offset from ExcelGetAxisLabelInfo and drops the multi-level flag.
    /// </summary>
    public bool ExcelGetAxisOffset(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out short offset) {
        bool multiLevel;
        return this.ExcelGetAxisLabelInfo(sheetIndex, chartIndex, axisIndex, plotAreaType, excelAxisType, out offset, out multiLevel);
    }

    /// <summary>
    /// Reports the category label offset and multi-level flag, but only for the X axis of a
    /// YPlotArea requested as PieOfPie; every other case ends with offset 0 and multiLevel false.
    /// The starting -1 matches the marker GetLabelOffset returns when it has no offset to report.
    /// </summary>
    public bool ExcelGetAxisLabelInfo(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out short offset, out bool multiLevel) {
        offset = -1;
        multiLevel = false;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            if ((area is RallaTec.YPlotArea) && (plotAreaType == RallaTecCom.PlotAreaType.PieOfPie)) {
                RallaTec.YPlotArea area2 = area as RallaTec.YPlotArea;
                if ((excelAxisType == RallaTecCom.AxisType.X) && (area2.XAxis != null)) {
                    offset = this.GetLabelOffset(area2.XAxis);
                    // MultiLevel is read only on the same path that read the offset, so both
                    // values come from the same axis.
                    multiLevel = area2.XAxis.MultiLevel;
                }
            }
        }
        // Clamps the offset into 0..1000, so the -1 marker and any negative offset become 0; e.g.
        // a LabelOffset of -2 gives -40 from GetLabelOffset and is reported as 0.
        if (offset < 0) {
            offset = 0;
        }
        if (offset > 1000) {
            offset = 1000;
        }
        return true;
    }

    /// <summary>
    /// Scales the axis LabelOffset by 20, caps it at 1000 and truncates it to a short, e.g. 2.5
    /// gives 50 and 60 gives 1000. A null axis, or an offset equal to DefaultLineWidth, returns -1.
    /// </summary>
    private short GetLabelOffset(RallaTec.IndexAxis axis) {
        short offset = -1;
        if ((axis != null) && (axis.LabelOffset != DefaultLineWidth)) {
            offset = (short)Math.Min(axis.LabelOffset * 20f, 1000f);
        }
        return offset;
    }

    /// <summary>
    /// Copies scale values from the axis into the caller's variables; values an axis class does not
    /// provide keep the caller's defaults, so a RadarIndexAxis leaves minimum and maximum
    /// unchanged. When the minimum is not below the maximum, AdjustInvertedRange repairs the range
    /// before it is reported.
    /// </summary>
    private void ReadScaleSettings(RallaTec.Axis axis, ref bool autoMinimum, ref double minimum, ref bool autoMaximum, ref double maximum, ref bool autoMinorUnit, ref double minorUnit, ref bool autoMajorUnit, ref double majorUnit, ref bool autoLabelUnit, ref double labelUnit) {
        if (axis != null) {
            if (axis is RallaTec.IndexAxis) {
                RallaTec.IndexAxis axis2 = axis as RallaTec.IndexAxis;
                autoMinimum = axis2.AutoMinimum;
                minimum = axis2.Minimum;
                autoMaximum = axis2.AutoMaximum;
                maximum = axis2.Maximum;
                autoMinorUnit = axis2.AutoMinorUnit;
                minorUnit = axis2.MinorUnit;
                autoMajorUnit = axis2.AutoMajorUnit;
                majorUnit = axis2.MajorUnit;
                autoLabelUnit = axis2.AutoLabelUnit;
                labelUnit = axis2.LabelUnit;
                // Index axes have no logarithmic mode, so the linear rules apply: equal bounds of
                // 3 and 3 become 0 to 3.
                if (minimum >= maximum) {
                    this.AdjustInvertedRange(false, 0.0, ref maximum, ref minimum);
                }
            } else if (axis is RallaTec.ValueAxis) {
                RallaTec.ValueAxis axis3 = axis as RallaTec.ValueAxis;
                autoMinimum = axis3.AutoMinimum;
                minimum = axis3.Minimum;
                autoMaximum = axis3.AutoMaximum;
                maximum = axis3.Maximum;
                autoMinorUnit = axis3.AutoMinorUnit;
                minorUnit = axis3.MinorUnit;
                autoMajorUnit = axis3.AutoMajorUnit;
                majorUnit = axis3.MajorUnit;
                autoLabelUnit = axis3.AutoLabelUnit;
                labelUnit = axis3.LabelUnit;
                // Logarithmic value axes use the log rules with their own base, e.g. a minimum and
                // maximum of 0 on base 10 become 1 to 10.
                if (minimum >= maximum) {
                    this.AdjustInvertedRange(axis3.Logarithmic, axis3.LogarithmicBase, ref maximum, ref minimum);
                }
            } else if (axis is RallaTec.RadarIndexAxis) {
                RallaTec.RadarIndexAxis axis4 = axis as RallaTec.RadarIndexAxis;
                autoMinorUnit = axis4.AutoMinorUnit;
                minorUnit = axis4.MinorUnit;
                autoMajorUnit = axis4.AutoMajorUnit;
                majorUnit = axis4.MajorUnit;
                autoLabelUnit = axis4.AutoLabelUnit;
                labelUnit = axis4.LabelUnit;
            } else if (axis is RallaTec.RadarValueAxis) {
                RallaTec.RadarValueAxis axis5 = axis as RallaTec.RadarValueAxis;
                autoMinimum = axis5.AutoMinimum;
                minimum = axis5.Minimum;
                autoMaximum = axis5.AutoMaximum;
                maximum = axis5.Maximum;
                autoMinorUnit = axis5.AutoMinorUnit;
                minorUnit = axis5.MinorUnit;
                autoMajorUnit = axis5.AutoMajorUnit;
                majorUnit = axis5.MajorUnit;
                autoLabelUnit = axis5.AutoLabelUnit;
                labelUnit = axis5.LabelUnit;
                // Radar value axes get the same logarithm-aware repair as ordinary value axes.
                if (minimum >= maximum) {
                    this.AdjustInvertedRange(axis5.Logarithmic, axis5.LogarithmicBase, ref maximum, ref minimum);
                }
            }
        }
    }
    /// <summary>
    /// Y-axis counterpart of ExcelGetAxisScale with the same defaults and no axis type argument.
    /// The Y axis is chosen from YAxes with the series list and axisIndex, through m_rx for
    /// YPlotArea, XY and XYZ areas and FindRadarValueAxis for radar areas, and only when the
    /// collection is non-empty.
    /// </summary>
    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, out bool nAutoScale, out double nMinimum, out bool autoMaximum, out double nMaximum, out bool autoMinorUnit, out double nMinorUnit, out bool autoMajorUnit, out double nMajorUnit, out bool nAutoLabelUnit, out double nLabelUnit) {
        nAutoScale = true;
        autoMaximum = true;
        autoMinorUnit = true;
        autoMajorUnit = true;
        nAutoLabelUnit = true;
        nMinimum = 0.0;
        nMaximum = 1.0;
        nMinorUnit = 0.0;
        nMajorUnit = 1.0;
        nLabelUnit = 1.0;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            switch (plotAreaType) {
                case RallaTecCom.PlotAreaType.PieOfPie:
                    if (!(area is RallaTec.YPlotArea)) {
                        return true;
                    }
                    RallaTec.YPlotArea area2 = area as RallaTec.YPlotArea;
                    if ((area2 != null) && (area2.YAxes.Count > 0)) {
                        RallaTec.ValueAxis axis = this.m_rx(area2.YAxes, area2.Series, axisIndex);
                        this.ReadScaleSettings(axis, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref nAutoLabelUnit, ref nLabelUnit);
                    }
                    return true;

                case RallaTecCom.PlotAreaType.XY:
                    {
                        if (!(area is RallaTec.XYPlotArea)) {
                            return true;
                        }
                        RallaTec.XYPlotArea area3 = area as RallaTec.XYPlotArea;
                        if ((area3 != null) && (area3.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis2 = this.m_rx(area3.YAxes, area3.Series, axisIndex);
                            this.ReadScaleSettings(axis2, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref nAutoLabelUnit, ref nLabelUnit);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.XYZ:
                    {
                        if (!(area is RallaTec.XYZPlotArea)) {
                            return true;
                        }
                        RallaTec.XYZPlotArea area4 = area as RallaTec.XYZPlotArea;
                        if ((area4 != null) && (area4.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis3 = this.m_rx(area4.YAxes, area4.Series, axisIndex);
                            this.ReadScaleSettings(axis3, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref nAutoLabelUnit, ref nLabelUnit);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.Radar:
                    if (!(area is RallaTec.RadarPlotArea)) {
                        return true;
                    }
                    RallaTec.RadarPlotArea area5 = area as RallaTec.RadarPlotArea;
                    if ((area5 != null) && (area5.YAxes.Count > 0)) {
                        RallaTec.RadarValueAxis axis4 = this.FindRadarValueAxis(area5.YAxes, area5.Series, axisIndex);
                        this.ReadScaleSettings(axis4, ref nAutoScale, ref nMinimum, ref autoMaximum, ref nMaximum, ref autoMinorUnit, ref nMinorUnit, ref autoMajorUnit, ref nMajorUnit, ref nAutoLabelUnit, ref nLabelUnit);
                    }
                    break;
            }
        }
        return true;
    }
    /// <summary>
    /// Forwards to the full overload and discards the custom location value and the right-side
    /// flag.
    /// </summary>
    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out double logarithmicBase, out bool logarithmic, out double displayUnits, out bool reverse, out RallaTecCom.AxisLocation location) {
        double customValue = 0.0;
        bool positionReverse = true;
        return this.ExcelGetYAxisScale(sheetIndex, chartIndex, axisIndex, plotAreaType, excelAxisType, out logarithmicBase, out logarithmic, out displayUnits, out reverse, out location, out customValue, out positionReverse);
    }
    /// <summary>
    /// Reads logarithmic, display-unit, reverse and location options. Defaults are non-logarithmic
    /// with base 0, display units 0, not reversed, location Custom with value 0 and positionReverse
    /// true. PieOfPie and radar areas read a Y axis for any request; XY and XYZ areas read the Y
    /// axis for a Y request and an X axis by index for an X request, and any other axis type keeps
    /// the defaults.
    /// </summary>
    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int axisIndex, RallaTecCom.PlotAreaType plotAreaType, RallaTecCom.AxisType excelAxisType, out double logarithmicBase, out bool logarithmic, out double displayUnits, out bool reverse, out RallaTecCom.AxisLocation location, out double locationCustomValue, out bool positionReverse) {
        logarithmicBase = 0.0;
        logarithmic = false;
        displayUnits = 0.0;
        reverse = false;
        locationCustomValue = 0.0;
        location = RallaTecCom.AxisLocation.Custom;
        positionReverse = true;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            switch (plotAreaType) {
                case RallaTecCom.PlotAreaType.PieOfPie:
                    if (!(area is RallaTec.YPlotArea)) {
                        return true;
                    }
                    RallaTec.YPlotArea area2 = area as RallaTec.YPlotArea;
                    // PieOfPie does not look at excelAxisType, so every request here reads a Y
                    // axis.
                    if ((area2 != null) && (area2.YAxes.Count > 0)) {
                        RallaTec.ValueAxis axis = this.m_rx(area2.YAxes, area2.Series, axisIndex);
                        this.ReadValueAxisOptions(axis, ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                    }
                    return true;

                case RallaTecCom.PlotAreaType.XY:
                    {
                        if (!(area is RallaTec.XYPlotArea)) {
                            return true;
                        }
                        RallaTec.XYPlotArea area3 = area as RallaTec.XYPlotArea;
                        if (((excelAxisType == RallaTecCom.AxisType.Y) && (area3 != null)) && (area3.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis2 = this.m_rx(area3.YAxes, area3.Series, axisIndex);
                            this.ReadValueAxisOptions(axis2, ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                            return true;
                        }
                        // X axes go through ReadValueAxisOptions, which reads them only if they
                        // are value axes; any other axis class leaves the defaults in place.
                        if (((excelAxisType == RallaTecCom.AxisType.X) && (area3 != null)) && (axisIndex < area3.XAxes.Count)) {
                            this.ReadValueAxisOptions(area3.XAxes[axisIndex], ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.XYZ:
                    {
                        if (!(area is RallaTec.XYZPlotArea)) {
                            return true;
                        }
                        RallaTec.XYZPlotArea area4 = area as RallaTec.XYZPlotArea;
                        // For XYZ areas a Z request matches neither branch and returns the
                        // defaults.
                        if (((excelAxisType == RallaTecCom.AxisType.Y) && (area4 != null)) && (area4.YAxes.Count > 0)) {
                            RallaTec.ValueAxis axis3 = this.m_rx(area4.YAxes, area4.Series, axisIndex);
                            this.ReadValueAxisOptions(axis3, ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                            return true;
                        }
                        if (((excelAxisType == RallaTecCom.AxisType.X) && (area4 != null)) && (axisIndex < area4.XAxes.Count)) {
                            this.ReadValueAxisOptions(area4.XAxes[axisIndex], ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                        }
                        return true;
                    }
                case RallaTecCom.PlotAreaType.Radar:
                    if (!(area is RallaTec.RadarPlotArea)) {
                        return true;
                    }
                    RallaTec.RadarPlotArea area5 = area as RallaTec.RadarPlotArea;
                    // Radar areas likewise ignore excelAxisType and read the radar Y axis found
                    // for axisIndex.
                    if ((area5 != null) && (area5.YAxes.Count > 0)) {
                        RallaTec.RadarValueAxis axis4 = this.FindRadarValueAxis(area5.YAxes, area5.Series, axisIndex);
                        this.ReadValueAxisOptions(axis4, ref logarithmicBase, ref logarithmic, ref displayUnits, ref reverse, ref location, ref locationCustomValue, ref positionReverse);
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Only ValueAxis and RadarValueAxis carry these options; any other class leaves every output
    /// as the caller set it. For a radar value axis the location, its custom value and
    /// positionReverse are not touched, so the caller's defaults remain.
    /// </summary>
    private void ReadValueAxisOptions(RallaTec.Axis axis, ref double logarithmicBase, ref bool logarithmic, ref double displayUnits, ref bool reverse, ref RallaTecCom.AxisLocation location, ref double locationCustomValue, ref bool positionReverse) {
        if (axis != null) {
            if (axis is RallaTec.ValueAxis) {
                RallaTec.ValueAxis axis2 = axis as RallaTec.ValueAxis;
                logarithmicBase = axis2.LogarithmicBase;
                logarithmic = axis2.Logarithmic;
                displayUnits = axis2.DisplayUnits;
                reverse = axis2.Reverse;
                locationCustomValue = axis2.LocationCustomValue;
                // The Excel location is derived from both the raw location and its custom value,
                // while the raw custom value is reported separately as well.
                location = this.ToExcelAxisLocation(axis2.Location, axis2.LocationCustomValue);
                // positionReverse is true only for an axis placed at the Right position.
                positionReverse = axis2.Position == RallaTec.AxisPosition.Right;
            } else if (axis is RallaTec.RadarValueAxis) {
                RallaTec.RadarValueAxis axis3 = axis as RallaTec.RadarValueAxis;
                logarithmicBase = axis3.LogarithmicBase;
                logarithmic = axis3.Logarithmic;
                displayUnits = axis3.DisplayUnits;
                reverse = axis3.Reverse;
            }
        }
    }
    /// <summary>
    /// Repairs a range whose maximum is not above its minimum; valid ranges pass unchanged. Linear
    /// rules: a positive maximum sets the minimum to 0 (5 and 5 give 0..5); else a negative minimum
    /// sets the maximum to 0 (-3 and -3 give -3..0); a zero minimum sets the maximum to 1;
    /// otherwise the maximum becomes twice the minimum (minimum 5, maximum -2 give 5..10).
    /// </summary>
    private void AdjustInvertedRange(bool logarithmic, double base2, ref double maximum, ref double minimum) {
        // Logarithmic ranges are kept positive: a minimum at or below 0 gives 1 to base2; a
        // maximum above 1 sets the minimum to 1 (5 and 5 give 1..5); a minimum below 1 sets the
        // maximum to 1 (0.5 and 0.2 give 0.5..1); a minimum of exactly 1 gives 1 to base2;
        // otherwise the maximum becomes base2 times the minimum (minimum 5, maximum 0.5, base 10
        // give 5..50).
        if (logarithmic) {
            if (maximum <= minimum) {
                if (minimum <= 0.0) {
                    minimum = 1.0;
                    maximum = base2;
                } else if (1.0 < maximum) {
                    minimum = 1.0;
                } else if (minimum < 1.0) {
                    maximum = 1.0;
                } else if (minimum == 1.0) {
                    maximum = base2;
                } else {
                    maximum = base2 * minimum;
                }
            }
        } else if (maximum <= minimum) {
            if (0.0 < maximum) {
                minimum = 0.0;
            } else if (minimum < 0.0) {
                maximum = 0.0;
            } else if (minimum == 0.0) {
                maximum = 1.0;
            } else {
                maximum = 2.0 * minimum;
            }
        }
    }

    /// <summary>
    /// Returns true when the current plot area is a PiePlotArea, leaving isXYAxis false; otherwise
    /// it returns false and sets isXYAxis for XY and XYZ areas. A missing chart or an invalid
    /// plotAreaIndex gives false for both.
    /// </summary>
    public bool GetPlotAreaKind(short sheetIndex, int chartIndex, out bool isXYAxis) {
        bool isPie = false;
        isXYAxis = false;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.PlotArea area = chart.Model.PlotAreas[this.plotAreaIndex];
            // The pie check comes first and returns at once, so isXYAxis is never set for a pie
            // area.
            if (area is RallaTec.PiePlotArea) {
                isPie = true;
                return isPie;
            }
            if ((area is RallaTec.XYPlotArea) || (area is RallaTec.XYZPlotArea)) {
                isXYAxis = true;
            }
        }
        return isPie;
    }

    /// <summary>
    /// Reports whether a secondary Y axis applies to the current plot area. The area is cast to
    /// each of four classes in turn and every successful cast overwrites show, so if more than one
    /// cast succeeds the last one in this order decides.
    /// </summary>
    public bool ExcelGetShowSecondAxis(short sheetIndex, int chartIndex, out bool show) {
        show = false;
        FPWin.Spread.Chart.SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (((chart != null) && (chart.Model.PlotAreas != null)) && ((chart.Model.PlotAreas.Count > 0) && (this.plotAreaIndex != -1) && (this.plotAreaIndex < chart.Model.PlotAreas.Count))) {
            RallaTec.YPlotArea area = chart.Model.PlotAreas[this.plotAreaIndex] as RallaTec.YPlotArea;
            if (area != null) {
                show = this.HasSecondYAxis(area.YAxes);
            }
            RallaTec.XYPlotArea area2 = chart.Model.PlotAreas[this.plotAreaIndex] as RallaTec.XYPlotArea;
            if (area2 != null) {
                show = this.HasSecondYAxis(area2.YAxes);
            }
            RallaTec.XYZPlotArea area3 = chart.Model.PlotAreas[this.plotAreaIndex] as RallaTec.XYZPlotArea;
            if (area3 != null) {
                show = this.HasSecondYAxis(area3.YAxes);
            }
            RallaTec.RadarPlotArea area4 = chart.Model.PlotAreas[this.plotAreaIndex] as RallaTec.RadarPlotArea;
            if (area4 != null) {
                show = this.HasSecondRadarAxis(area4.YAxes);
            }
        }
        return true;
    }

    /// <summary>
    /// False for a null collection or fewer than two axes; otherwise true only when the instance
    /// field columnIndex exceeds primaryYAxisId, e.g. two axes with columnIndex 3 and
    /// primaryYAxisId 1 give true, while columnIndex 1 gives false.
    /// </summary>
    private bool HasSecondYAxis(RallaTec.ValueAxisCollection yAxes) {
        if (yAxes == null) {
            return false;
        }
        if ((yAxes != null) && (yAxes.Count < 2)) {
            return false;
        }
        if (this.columnIndex > this.primaryYAxisId) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Same rule as HasSecondYAxis, applied to the radar value axis collection.
    /// </summary>
    private bool HasSecondRadarAxis(RallaTec.RadarValueAxisCollection yAxes) {
        if (yAxes == null) {
            return false;
        }
        if ((yAxes != null) && (yAxes.Count < 2)) {
            return false;
        }
        if (this.columnIndex > this.primaryYAxisId) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops the vertical text type and rotation angle reported by the fuller overload. The local
    /// initial values are not inputs, since out arguments must be assigned by the called overload.
    /// </summary>
    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, RallaTecCom.AxisType axisType, int axisIndex, out string text, out Font font, out Color color, out bool isSetting) {
        RallaTecCom.TextVerticalType textVerticalType = RallaTecCom.TextVerticalType.Rotate90;
        int textRotationAngle = 0;
        return this.ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out isSetting, out textVerticalType, out textRotationAngle);
    }

    /// <summary>
    /// Forwards to the overload that also reports auto layout, overlap and the title's X and Y
    /// location, and discards those four values.
    /// </summary>
    public bool ExcelGetAxisTitle(short sheetIndex, int chartIndex, RallaTecCom.AxisType axisType, int axisIndex, out string text, out Font font, out Color color, out bool isSetting, out RallaTecCom.TextVerticalType textVerticalType, out int textRotationAngle)
    {
        bool autolayout = false;
        bool overlap = false;
        float fTextLocationX = 0f;
        float fTextLocationY = 0f;

        return this.ExcelGetAxisTitle(sheetIndex, chartIndex, axisType, axisIndex, out text, out font, out color, out isSetting, out textVerticalType, out textRotationAngle, out autolayout, out overlap, out fTextLocationX, out fTextLocationY);
    }
}
