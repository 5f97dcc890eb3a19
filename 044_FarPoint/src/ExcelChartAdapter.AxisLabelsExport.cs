/*
 * Reads axis settings from a chart model and hands them back in a form for Excel export: label
 * font, color, text direction and rotation, label number format, axis line and major grid line.
 * Each public Excel* method first gets the chart through GetSpreadChart from presetType and
 * selectedIndex. It then picks a plot area, narrows it by runtime class, and picks the axis by
 * axisType. seriesIndex either indexes the XAxes/ZAxes lists directly or goes through
 * FindValueAxis/FindRadarValueAxis for Y axes. The label, line and grid getters read the shared
 * plotAreaIndex field, so it must hold a valid index before they are called, while the format
 * getter finds its area through FindCartesianPlotArea or GetRadarPlotAreaWithSeries. Private
 * helpers read values from whichever of the four axis classes is found, and every public method
 * returns true with default outputs when nothing matches.
 */
using System;
using System.Data.Common;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using Object = System.Object;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartReaderSetting, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter7, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{

    #region JalneFenChartReader2 Members

    /// <summary>
    /// Copies the major tick, minor tick and tick label visibility from whichever of the four axis
    /// classes the axis is. The checks run in the order IndexAxis, ValueAxis, RadarIndexAxis,
    /// RadarValueAxis, and the first match wins. The flags are ref, not out, so on a null axis or
    /// any other axis class the caller's values stay exactly as passed in; callers must seed them
    /// with the defaults they want.
    /// </summary>
    private void GetAxisVisibility(FarPoint.Win.Chart.Axis axis, ref bool majorTickVisible, ref bool minorTickVisible, ref bool tickLabelVisible)
    {
        if (axis != null)
        {
            if (axis is IndexAxis)
            {
                IndexAxis left = axis as IndexAxis;
                majorTickVisible = left.MajorTickVisible;
                minorTickVisible = left.MinorTickVisible;
                tickLabelVisible = left.LabelVisible;
                return;
            }
            if (axis is ValueAxis)
            {
                ValueAxis right = axis as ValueAxis;
                majorTickVisible = right.MajorTickVisible;
                minorTickVisible = right.MinorTickVisible;
                tickLabelVisible = right.LabelVisible;
                return;
            }
            if (axis is RadarIndexAxis)
            {
                RadarIndexAxis index2 = axis as RadarIndexAxis;
                majorTickVisible = index2.MajorTickVisible;
                minorTickVisible = index2.MinorTickVisible;
                tickLabelVisible = index2.LabelVisible;
                return;
            }
            if (axis is RadarValueAxis)
            {
                RadarValueAxis axis2 = axis as RadarValueAxis;
                majorTickVisible = axis2.MajorTickVisible;
                minorTickVisible = axis2.MinorTickVisible;
                tickLabelVisible = axis2.LabelVisible;
            }
        }
    }

    /// <summary>
    /// Overload for callers that only need font and color; the full overload still computes the
    /// text direction and rotation angle, and they are discarded here.
    /// </summary>
    public bool ExcelGetAxisLabel(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, out System.Drawing.Font font, out System.Drawing.Color color)
    {
        TextVerticalType tvt;
        int angle;
        return ExcelGetAxisLabel(presetType, selectedIndex, plotArea, axisType, seriesIndex, out font, out color, out tvt, out angle);
    }

    /// <summary>
    /// Fills label font, color, text direction and rotation for one axis. plotArea names the kind
    /// of area the caller expects, and the area at this.plotAreaIndex must also be of the matching
    /// class (YPlotArea for Cartesian, XYPlotArea, XYZPlotArea, RadarPlotArea). If kind and class
    /// disagree, the index is out of range or the axis is absent, the outputs keep the defaults set
    /// below. The result is always true, so a caller can only tell that nothing was found from a
    /// null font.
    /// </summary>
    public bool ExcelGetAxisLabel(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, out System.Drawing.Font font, out System.Drawing.Color color, out TextVerticalType tvt, out int angle)
    {
        // Defaults returned when no axis is reached: no font, Color.Empty, horizontal text, angle
        // 0.
        font = null;
        color = Color.Empty;
        tvt = TextVerticalType.Horizontal;
        angle = 0;

        // A null chart skips every branch, including the font size warning, and the method still
        // returns true.
        SpreadChart rallaTec = this.GetSpreadChart(presetType, selectedIndex);
        if (rallaTec != null)
        {
            if (rallaTec.Model.PlotAreas != null && rallaTec.Model.PlotAreas.Count > 0)
            {
                // plotAreaIndex is instance state, and -1 means no plot area is selected. For
                // example, an index of 3 with only 2 plot areas also falls through to the
                // defaults.
                if (this.plotAreaIndex != -1 && this.plotAreaIndex < rallaTec.Model.PlotAreas.Count)
                {
                    FarPoint.Win.Chart.PlotArea area = rallaTec.Model.PlotAreas[this.plotAreaIndex];

                    #region Y Plot Area
                    if (plotArea == PlotAreaType.Cartesian)
                    {
                        if (area is YPlotArea)
                        {
                            YPlotArea fpArea = area as YPlotArea;

                            if ((axisType == AxisType.XAxis) && (fpArea.XAxis != null))
                            {
                                // An axis with no label font of its own yields the shared
                                // defaultLabelFont; otherwise the axis font goes through
                                // CopyFontStyle.
                                font = fpArea.XAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.XAxis.LabelTextFont);
                                color = GetFillColor(fpArea.XAxis.LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.XAxis.LabelTextDirection);
                                // In this Cartesian branch the rotation angle is copied whatever
                                // the text direction. The XY, XYZ and Radar branches below report
                                // 0 unless the direction maps to Horizontal.
                                angle = fpArea.XAxis.LabelRotationAngle;
                            }
                            else if (axisType == AxisType.YAxis)
                            {
                                if (fpArea.YAxes != null)
                                {
                                    if (fpArea.YAxes.Count > 0)
                                    {
                                        // Y axes are not indexed by seriesIndex directly:
                                        // FindValueAxis chooses one from YAxes using the area's
                                        // Series and seriesIndex. A null result leaves the
                                        // defaults in place.
                                        FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        if (fpAxis != null)
                                        {
                                            font = fpAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpAxis.LabelTextFont);
                                            color = GetFillColor(fpAxis.LabelTextFill);
                                            tvt = ToVerticalTextType(fpAxis.LabelTextDirection);
                                            angle = fpAxis.LabelRotationAngle;
                                        }
                                    }
                                }
                            }
                            else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                            {
                                // The category area has a single ZAxis, so seriesIndex plays no
                                // part here.
                                font = fpArea.ZAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.ZAxis.LabelTextFont);
                                color = GetFillColor(fpArea.ZAxis.LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.ZAxis.LabelTextDirection);
                                angle = fpArea.ZAxis.LabelRotationAngle;
                            }
                        }
                    }
                    #endregion

                    #region XY Plot Area
                    // The four region blocks are separate if statements, but plotArea holds only
                    // one value, so at most one block runs.
                    if (plotArea == PlotAreaType.XY)
                    {
                        if (area is XYPlotArea)
                        {
                            XYPlotArea fpArea = area as XYPlotArea;
                            // An XY area holds a list of X axes, and seriesIndex picks one by
                            // position. For example, with two X axes seriesIndex 1 reads XAxes[1],
                            // while seriesIndex 2 fails the count check and leaves the defaults.
                            if ((axisType == AxisType.XAxis) && (fpArea.XAxes != null) && seriesIndex < fpArea.XAxes.Count)
                            {
                                font = fpArea.XAxes[seriesIndex].LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.XAxes[seriesIndex].LabelTextFont);
                                color = GetFillColor(fpArea.XAxes[seriesIndex].LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.XAxes[seriesIndex].LabelTextDirection);
                                // Any non-horizontal direction reports angle 0. For example, a
                                // rotation of 45 on text whose direction maps to something other
                                // than Horizontal comes back as 0.
                                if (tvt == TextVerticalType.Horizontal)
                                    angle = fpArea.XAxes[seriesIndex].LabelRotationAngle;
                                else
                                    angle = 0;
                            }
                            else if (axisType == AxisType.YAxis)
                            {
                                if (fpArea.YAxes != null)
                                {
                                    if (fpArea.YAxes.Count > 0)
                                    {
                                        // Same FindValueAxis lookup as the category branch, so Y
                                        // axes follow the series-to-axis mapping while X axes
                                        // follow seriesIndex position.
                                        FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        if (fpAxis != null)
                                        {
                                            font = fpAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpAxis.LabelTextFont);
                                            color = GetFillColor(fpAxis.LabelTextFill);
                                            tvt = ToVerticalTextType(fpAxis.LabelTextDirection);
                                            if (tvt == TextVerticalType.Horizontal)
                                                angle = fpAxis.LabelRotationAngle;
                                            else
                                                angle = 0;
                                        }

                                    }
                                }
                            }
                            else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                            {
                                // XYPlotArea has a single ZAxis, so seriesIndex is not consulted
                                // for Z here.
                                font = fpArea.ZAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.ZAxis.LabelTextFont);
                                color = GetFillColor(fpArea.ZAxis.LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.ZAxis.LabelTextDirection);
                                if (tvt == TextVerticalType.Horizontal)
                                    angle = fpArea.ZAxis.LabelRotationAngle;
                                else
                                    angle = 0;
                            }
                        }
                    }
                    #endregion

                    #region XYZ Plot Area
                    if (plotArea == PlotAreaType.XYZ)
                    {
                        if (area is XYZPlotArea)
                        {
                            XYZPlotArea fpArea = area as XYZPlotArea;
                            // In an XYZ area both the X and the Z axes are lists indexed by
                            // seriesIndex, and each has its own bounds check.
                            if ((axisType == AxisType.XAxis) && (fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                            {
                                font = fpArea.XAxes[seriesIndex].LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.XAxes[seriesIndex].LabelTextFont);
                                color = GetFillColor(fpArea.XAxes[seriesIndex].LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.XAxes[seriesIndex].LabelTextDirection);
                                if (tvt == TextVerticalType.Horizontal)
                                    angle = fpArea.XAxes[seriesIndex].LabelRotationAngle;
                                else
                                    angle = 0;
                            }
                            else if (axisType == AxisType.YAxis)
                            {
                                if (fpArea.YAxes != null)
                                {
                                    if (fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        if (fpAxis != null)
                                        {
                                            font = fpAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpAxis.LabelTextFont);
                                            color = GetFillColor(fpAxis.LabelTextFill);
                                            tvt = ToVerticalTextType(fpAxis.LabelTextDirection);
                                            if (tvt == TextVerticalType.Horizontal)
                                                angle = fpAxis.LabelRotationAngle;
                                            else
                                                angle = 0;
                                        }
                                    }
                                }
                            }

                            // This test is a plain if rather than an else-if. axisType can equal
                            // only one value, though, so it runs only when the X and Y tests above
                            // did not match, and the outcome is the same.
                            if (axisType == AxisType.ZAxis && fpArea.ZAxes != null && seriesIndex < fpArea.ZAxes.Count)
                            {
                                font = fpArea.ZAxes[seriesIndex].LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.ZAxes[seriesIndex].LabelTextFont);
                                color = GetFillColor(fpArea.ZAxes[seriesIndex].LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.ZAxes[seriesIndex].LabelTextDirection);
                                if (tvt == TextVerticalType.Horizontal)
                                    angle = fpArea.ZAxes[seriesIndex].LabelRotationAngle;
                                else
                                    angle = 0;
                            }

                        }
                    }
                    #endregion

                    #region Radar Plot Area
                    if (plotArea == PlotAreaType.Radar)
                    {
                        if (area is RadarPlotArea)
                        {
                            RadarPlotArea fpArea = area as RadarPlotArea;
                            // A radar area has one X (index) axis and a list of Y axes. No Z axis
                            // is read, so a ZAxis request leaves the defaults.
                            if ((axisType == AxisType.XAxis) && (fpArea.XAxis != null))
                            {
                                font = fpArea.XAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpArea.XAxis.LabelTextFont);
                                color = GetFillColor(fpArea.XAxis.LabelTextFill);
                                tvt = ToVerticalTextType(fpArea.XAxis.LabelTextDirection); 
                                if (tvt == TextVerticalType.Horizontal)
                                    angle = fpArea.XAxis.LabelRotationAngle;
                                else
                                    angle = 0;
                            }
                            else if (axisType == AxisType.YAxis)
                            {
                                if (fpArea.YAxes != null)
                                {
                                    if (fpArea.YAxes.Count > 0)
                                    {
                                        // FindRadarValueAxis plays the same role as FindValueAxis,
                                        // but over the radar value axes.
                                        FarPoint.Win.Chart.RadarValueAxis fpAxis = FindRadarValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        if (fpAxis != null)
                                        {
                                            font = fpAxis.LabelTextFont == null ? defaultLabelFont : CopyFontStyle(fpAxis.LabelTextFont);
                                            color = GetFillColor(fpAxis.LabelTextFill);
                                            tvt = ToVerticalTextType(fpAxis.LabelTextDirection); 
                                            if (tvt == TextVerticalType.Horizontal)
                                                angle = fpAxis.LabelRotationAngle;
                                            else
                                                angle = 0;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    #endregion
                }
            }
            // The oversized-font warning is raised only when a font was resolved, its size exceeds
            // 4000 and a warning list exists. The font is still returned as is.
            if ((font != null) && (font.Size > 4000) && this.warningList != null)
            {
                this.warningList.AddWarning("The size of font is too large in Axis Label", ExcelWarningCode.TooLargeFontSize);
            }
        }
        return true;
    }

    /// <summary>
    /// Asks ExcelCheckCatAxisType whether the axis is to be treated as a date axis, then forwards
    /// that flag. The useSecondAxis value it also reports is discarded.
    /// </summary>
    public bool ExcelGetAxisLabelFormat(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, bool isPercentage, out int percision, out string formatstring)
    {
        bool isDateFormat = false;
        bool useSecondAxis = false;
        // Both locals are overwritten by ExcelCheckCatAxisType through its out parameters; the
        // initial false values are only there for the compiler.
        ExcelCheckCatAxisType(presetType, selectedIndex, plotArea, axisType, seriesIndex, out isDateFormat, out useSecondAxis);
        return ExcelGetAxisLabelFormat(presetType, selectedIndex, plotArea, axisType, seriesIndex, isPercentage, out percision, out formatstring, isDateFormat);
    }

    /// <summary>
    /// Returns the label number format and precision for one axis. Unlike the label, line and grid
    /// getters, it ignores plotAreaIndex. Cartesian, XY and XYZ requests all take the area from
    /// FindCartesianPlotArea and then branch on that area's actual class, so an XY request that
    /// finds a YPlotArea is handled as a category chart. Defaults are precision -1 and an empty
    /// string, and the result is always true.
    /// </summary>
    public bool ExcelGetAxisLabelFormat(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, bool isPercentage, out int percision, out string formatstring, bool isDateFormat)
    {
        percision = -1;
        formatstring = string.Empty;

        // A null chart, or one with no plot areas, returns the defaults.
        SpreadChart rallaTec = this.GetSpreadChart(presetType, selectedIndex);

        if (rallaTec != null)
        {
            if (rallaTec.Model.PlotAreas != null && rallaTec.Model.PlotAreas.Count > 0)
            {
                #region other chart type
                switch (plotArea)
                {
                    case PlotAreaType.Cartesian:       //for Y type chart
                    case PlotAreaType.XY:
                    case PlotAreaType.XYZ:

                        {
                            // The area is tested against YPlotArea, XYPlotArea and XYZPlotArea in
                            // turn; any other class, or null, leaves the defaults.
                            FarPoint.Win.Chart.PlotArea area = FindCartesianPlotArea(rallaTec.Model.PlotAreas);
                            if (area is YPlotArea)
                            {
                                YPlotArea fpArea = area as YPlotArea;

                                if (axisType == AxisType.XAxis)
                                {
                                    // In a YPlotArea the X and Z axes are index axes and go
                                    // through the index-axis helper, which is the only helper that
                                    // uses isDateFormat.
                                    SetIndexAxisLabelFormat(fpArea.XAxis, isPercentage, out percision, out formatstring, isDateFormat);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if (fpArea.YAxes != null)
                                    {
                                        if (fpArea.YAxes.Count > 0)
                                        {
                                            // FindValueAxis may return null, in which case
                                            // SetValueAxisLabelFormat keeps precision -1 and the
                                            // empty string.
                                            FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                            SetValueAxisLabelFormat(fpAxis, isPercentage, out percision, out formatstring);
                                        }
                                    }
                                }
                                else if (axisType == AxisType.ZAxis)
                                {
                                    SetIndexAxisLabelFormat(fpArea.ZAxis, isPercentage, out percision, out formatstring, isDateFormat);
                                }

                            }
                            else if (area is XYPlotArea)
                            {
                                XYPlotArea fpArea = area as XYPlotArea;

                                if (axisType == AxisType.XAxis)
                                {
                                    if ((fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                                    {
                                        // In XY and XYZ areas the X axes are value axes, so they
                                        // use the value-axis helper and the date flag has no
                                        // effect on them.
                                        SetValueAxisLabelFormat(fpArea.XAxes[seriesIndex], isPercentage, out percision, out formatstring);
                                    }
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if (fpArea.YAxes != null)
                                    {
                                        if (fpArea.YAxes.Count > 0)
                                        {
                                            FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                            SetValueAxisLabelFormat(fpAxis, isPercentage, out percision, out formatstring);
                                        }
                                    }
                                }
                                else if (axisType == AxisType.ZAxis)
                                {
                                    // The XY area's single ZAxis is an index axis and takes the
                                    // same helper as in the category chart, date flag included.
                                    SetIndexAxisLabelFormat(fpArea.ZAxis, isPercentage, out percision, out formatstring, isDateFormat);
                                }
                            }

                            else if (area is XYZPlotArea)
                            {
                                XYZPlotArea fpArea = area as XYZPlotArea;

                                if (axisType == AxisType.XAxis)
                                {
                                    if ((fpArea.XAxes != null) && seriesIndex < fpArea.XAxes.Count)
                                    {
                                        SetValueAxisLabelFormat(fpArea.XAxes[seriesIndex], isPercentage, out percision, out formatstring);
                                    }
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if (fpArea.YAxes != null)
                                    {
                                        if (fpArea.YAxes.Count > 0)
                                        {
                                            FarPoint.Win.Chart.ValueAxis fpAxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                            SetValueAxisLabelFormat(fpAxis, isPercentage, out percision, out formatstring);
                                        }
                                    }
                                }

                                // Z axes of an XYZ area are value axes chosen by seriesIndex
                                // position, like its X axes, and are checked against their own
                                // count.
                                if (axisType == AxisType.ZAxis)
                                {
                                    if ((fpArea.ZAxes != null) && seriesIndex < fpArea.ZAxes.Count)
                                    {
                                        SetValueAxisLabelFormat(fpArea.ZAxes[seriesIndex], isPercentage, out percision, out formatstring);
                                    }
                                }

                            }
                        }
                        break;
                    case PlotAreaType.Radar:
                        {
                            // Radar charts use the area returned by GetRadarPlotAreaWithSeries,
                            // called once for the type test and again for the cast, rather than
                            // plotAreaIndex.
                            if (GetRadarPlotAreaWithSeries(rallaTec.Model.PlotAreas) is RadarPlotArea)
                            {
                                RadarPlotArea fpArea = GetRadarPlotAreaWithSeries(rallaTec.Model.PlotAreas) as RadarPlotArea;

                                if (axisType == AxisType.XAxis)
                                {
                                    // Radar axes have their own helpers, and neither of them
                                    // receives the date flag.
                                    SetRadarIndexAxisLabelFormat(fpArea.XAxis, isPercentage, out percision, out formatstring);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if (fpArea.YAxes != null)
                                    {
                                        if (fpArea.YAxes.Count > 0)
                                        {
                                            FarPoint.Win.Chart.RadarValueAxis fpAxis = FindRadarValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                            SetRadarValueAxisLabelFormat(fpAxis, isPercentage, out percision, out formatstring);
                                        }
                                    }
                                }

                            }
                        }
                        break;
                    // Any other plot area kind gets no format: precision -1 and an empty string.
                    default:
                        break;
                }
                #endregion
            }
        }


        return true;
    }

    /// <summary>
    /// Converts a label formatter into an Excel number format string. Only GeneralFormatter is
    /// handled; for any other formatter the result is an empty string and percision is left as the
    /// caller set it. The formatter is wrapped in a temporary GeneralCellType, and the cell type's
    /// FormatString, IsDateFormat, DateTimeFormat and NumberFormat are passed with the negative-red
    /// flag to ExcelNumberFormatter.ToExcelFormat, which can update percision through the ref.
    /// </summary>
    private string FormatWithLabelFormatter(ILabelFormatter farpointFormater, bool isNegtiveRed, ref short percision)
    {
        string formatstring = string.Empty;
        if (farpointFormater is FarPoint.Win.Spread.Model.GeneralFormatter)
        {
            GeneralCellType type = new GeneralCellType();
            GeneralFormatter formatter = (GeneralFormatter)farpointFormater;

            // Attaching the axis formatter lets the cell type's properties read its settings.
            // NegativeRed is set separately because it comes from the caller, not from the
            // formatter.
            type.formatter = formatter;
            type.NegativeRed = isNegtiveRed;
            ExcelNumberFormatter format2 = new ExcelNumberFormatter();

            formatstring = format2.ToExcelFormat(type.FormatString, type.IsDateFormat, type.DateTimeFormat, type.NumberFormat, type.NegativeRed, ref percision, true);

            // Detaches the axis formatter from the temporary cell type once the string has been
            // built.
            type.formatter = null;
        }

        return formatstring;
    }

    /// <summary>
    /// Picks a format for an index axis in order of preference. First comes an explicit
    /// LabelFormatter. Next is a LabelNumberFormat string resolved through ResolveSeriesName. Last,
    /// only when the caller flags date data and the axis is not a Date axis, the literal "General"
    /// is used. With no axis, or a Date axis with no format of its own, the defaults -1 and empty
    /// string remain. Negative-red is always false for index axes.
    /// </summary>
    private void SetIndexAxisLabelFormat(IndexAxis axis, bool isPercentage, out int percision, out string formatstring, bool isDateFormat)
    {
        percision = -1;
        formatstring = string.Empty;

        if (axis != null && axis.LabelFormatter != null)
        {
            // FormatWithLabelFormatter takes a short by ref, so the precision is built in a short
            // starting at -1 and then widened into the int output.
            short tmpPercision = -1;
            bool isNegtiveRed = false;
            formatstring = this.FormatWithLabelFormatter(axis.LabelFormatter, isNegtiveRed, ref tmpPercision);
            percision = tmpPercision;
        }
        else if (axis != null && !string.IsNullOrEmpty(axis.LabelNumberFormat))
        {
            bool isNegtiveRed = false;
            // ResolveSeriesName receives the axis's own number format string and the negative-red
            // flag, returns the Excel format, and writes the precision straight into the int
            // output.
            formatstring = this.ResolveSeriesName(axis.LabelNumberFormat, isNegtiveRed, out percision);
        }
        else if (axis != null)
        {
            // For example, isDateFormat true with any AxisType other than Date yields "General".
            // isDateFormat false, or an axis already of type Date, leaves formatstring empty and
            // precision -1.
            if (isDateFormat && ((IndexAxis)axis).AxisType != IndexAxisType.Date)
            {
                formatstring = "General";
            }
        }
    }

    /// <summary>
    /// Same preference order as the index-axis helper, without the date fallback. The axis's own
    /// LabelNegativeRed is passed through in both branches, so a red-negatives setting reaches the
    /// Excel format.
    /// </summary>
    private void SetValueAxisLabelFormat(FarPoint.Win.Chart.ValueAxis axis, bool isPercentage, out int percision, out string formatstring)
    {
        percision = -1;
        formatstring = string.Empty;

        if (axis != null && axis.LabelFormatter != null)
        {
            short tmpPercision = -1;
            formatstring = this.FormatWithLabelFormatter(axis.LabelFormatter, axis.LabelNegativeRed, ref tmpPercision);
            percision = tmpPercision;
        }
        else if (axis != null && !string.IsNullOrEmpty(axis.LabelNumberFormat))
        {
            formatstring = this.ResolveSeriesName(axis.LabelNumberFormat, axis.LabelNegativeRed, out percision);
        }
    }

    /// <summary>
    /// Radar index axes follow the same two steps as value axes but, like index axes, always pass
    /// negative-red as false.
    /// </summary>
    private void SetRadarIndexAxisLabelFormat(RadarIndexAxis axis, bool isPercentage, out int percision, out string formatstring)
    {
        percision = -1;
        formatstring = string.Empty;

        if (axis != null && axis.LabelFormatter != null)
        {
            short tmpPercision = -1;
            bool isNegtiveRed = false;
            formatstring = this.FormatWithLabelFormatter(axis.LabelFormatter, isNegtiveRed, ref tmpPercision);
            percision = tmpPercision;
        }
        else if (axis != null && !string.IsNullOrEmpty(axis.LabelNumberFormat))
        {
            bool isNegtiveRed = false;
            formatstring = this.ResolveSeriesName(axis.LabelNumberFormat, isNegtiveRed, out percision);
        }
    }

    /// <summary>
    /// Radar value axes pass their LabelNegativeRed in both branches, matching
    /// SetValueAxisLabelFormat.
    /// </summary>
    private void SetRadarValueAxisLabelFormat(RadarValueAxis axis, bool isPercentage, out int percision, out string formatstring)
    {
        percision = -1;
        formatstring = string.Empty;

        if (axis != null && axis.LabelFormatter != null)
        {
            short tmpPercision = -1;
            formatstring = this.FormatWithLabelFormatter(axis.LabelFormatter, axis.LabelNegativeRed, ref tmpPercision);
            percision = tmpPercision;
        }
        else if (axis != null && !string.IsNullOrEmpty(axis.LabelNumberFormat))
        {
            bool isNegtiveRed = axis.LabelNegativeRed;
            formatstring = this.ResolveSeriesName(axis.LabelNumberFormat, isNegtiveRed, out percision);
        }
    }

    /// <summary>
    /// Returns the axis line and, in useSecondAxis, the axis's RulerVisible flag. The axis is found
    /// the same way as in ExcelGetAxisLabel, from plotAreaIndex, plotArea, axisType and
    /// seriesIndex. If no axis is reached, line stays null and useSecondAxis stays true. Once
    /// GetRulerLine runs it overwrites both, so a null axis handed to it gives false and null.
    /// </summary>
    public bool ExcelGetAxisLine(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, out BorderLine line, out bool useSecondAxis)
    {
        line = null;
        useSecondAxis = true;

        SpreadChart rallaTec = this.GetSpreadChart(presetType, selectedIndex);
        if (rallaTec != null)
        {
            if (rallaTec.Model.PlotAreas != null && rallaTec.Model.PlotAreas.Count > 0)
            {
                if (this.plotAreaIndex != -1 && this.plotAreaIndex < rallaTec.Model.PlotAreas.Count)
                {
                    FarPoint.Win.Chart.PlotArea area = rallaTec.Model.PlotAreas[this.plotAreaIndex];

                    // Here plotArea is matched with a switch, so the kinds exclude one another;
                    // the area's runtime class must still agree with the kind or nothing is read.
                    switch (plotArea)
                    {
                        #region Cat Plot Area
                        case PlotAreaType.Cartesian:         //for Cat type chart
                            if (area is YPlotArea)
                            {
                                YPlotArea fpArea = area as YPlotArea;

                                if (axisType == AxisType.XAxis && fpArea.XAxis != null)
                                {
                                    GetRulerLine(fpArea.XAxis, out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    // At least one Y axis must exist before FindValueAxis is asked
                                    // to choose one.
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetRulerLine(faxis, out useSecondAxis, out line);
                                    }

                                }
                                else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                                {
                                    GetRulerLine(fpArea.ZAxis, out useSecondAxis, out line);
                                }
                            }
                            break;
                        #endregion
                        case PlotAreaType.XY:           //for XY type chart
                            if (area is XYPlotArea)
                            {
                                XYPlotArea fpArea = area as XYPlotArea;

                                // XY X axes are chosen by position: seriesIndex 0 is the first X
                                // axis, and an index equal to the count reads nothing.
                                if (axisType == AxisType.XAxis && (fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                                {
                                    GetRulerLine(fpArea.XAxes[seriesIndex], out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetRulerLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                                else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                                {
                                    GetRulerLine(fpArea.ZAxis, out useSecondAxis, out line);

                                }
                            }
                            break;

                        case PlotAreaType.XYZ:

                            if (area is XYZPlotArea)
                            {
                                XYZPlotArea fpArea = area as XYZPlotArea;

                                // XYZ areas index both X and Z axis lists by seriesIndex, each
                                // with its own bounds check.
                                if (axisType == AxisType.XAxis && (fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                                {
                                    GetRulerLine(fpArea.XAxes[seriesIndex], out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetRulerLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                                else if (axisType == AxisType.ZAxis && (fpArea.ZAxes != null) && seriesIndex < fpArea.ZAxes.Count)
                                {
                                    GetRulerLine(fpArea.ZAxes[seriesIndex], out useSecondAxis, out line);
                                }
                            }

                            break;

                        case PlotAreaType.Radar:            //for Radar type chart
                            if (area is RadarPlotArea)
                            {
                                RadarPlotArea fpArea = area as RadarPlotArea;

                                // The radar X axis is passed without a null check; GetRulerLine
                                // treats a null axis as hidden with no line.
                                if (axisType == AxisType.XAxis)
                                {
                                    GetRulerLine(fpArea.XAxis, out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.RadarValueAxis faxis = FindRadarValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetRulerLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the axis line from whichever of the four axis classes is given: useSecondAxis receives
    /// RulerVisible, and ConvertLine turns RulerLine into a BorderLine. Both outputs start as false
    /// and null, and that is what a null or unrecognised axis returns.
    /// </summary>
    private void GetRulerLine(FarPoint.Win.Chart.Axis axis, out bool useSecondAxis, out BorderLine line)
    {
        useSecondAxis = false;
        line = null;
        if (axis != null)
        {
            if (axis is IndexAxis)
            {
                IndexAxis indexAxis = axis as IndexAxis;
                useSecondAxis = indexAxis.RulerVisible;
                ConvertLine(indexAxis.RulerLine, out line);
            }
            else if (axis is ValueAxis)
            {
                ValueAxis valueAxis = axis as ValueAxis;
                useSecondAxis = valueAxis.RulerVisible;
                ConvertLine(valueAxis.RulerLine, out line);
            }
            else if (axis is RadarIndexAxis)
            {
                RadarIndexAxis indexAxis = axis as RadarIndexAxis;
                useSecondAxis = indexAxis.RulerVisible;
                ConvertLine(indexAxis.RulerLine, out line);
            }
            else if (axis is RadarValueAxis)
            {
                RadarValueAxis valueAxis = axis as RadarValueAxis;
                useSecondAxis = valueAxis.RulerVisible;
                ConvertLine(valueAxis.RulerLine, out line);
            }
        }
    }

    /// <summary>
    /// Same lookup as ExcelGetAxisLine, but it reports the major grid line and its visibility
    /// through GetMajorGridLine. Defaults are null and true until a helper runs.
    /// </summary>
    public bool ExcelGetAxisMajorGridLine(short presetType, int selectedIndex, PlotAreaType plotArea, AxisType axisType, int seriesIndex, out BorderLine line, out bool useSecondAxis)
    {
        line = null;
        useSecondAxis = true;

        SpreadChart rallaTec = this.GetSpreadChart(presetType, selectedIndex);

        if (rallaTec != null)
        {
            if (rallaTec.Model.PlotAreas != null && rallaTec.Model.PlotAreas.Count > 0)
            {
                if (this.plotAreaIndex != -1 && this.plotAreaIndex < rallaTec.Model.PlotAreas.Count)
                {
                    FarPoint.Win.Chart.PlotArea area = rallaTec.Model.PlotAreas[this.plotAreaIndex];

                    switch (plotArea)
                    {
                        case PlotAreaType.Cartesian:         //for Cat type chart
                            if (area is YPlotArea)
                            {
                                YPlotArea fpArea = area as YPlotArea;

                                // The category area's X axis is a single index axis, so its grid
                                // line is read through the IndexAxis case of GetMajorGridLine.
                                if (axisType == AxisType.XAxis && fpArea.XAxis != null)
                                {
                                    GetMajorGridLine(fpArea.XAxis, out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetMajorGridLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                                else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                                {
                                    GetMajorGridLine(fpArea.ZAxis, out useSecondAxis, out line);
                                }
                            }
                            break;
                        case PlotAreaType.XY:           //for XY type chart
                            if (area is XYPlotArea)
                            {
                                XYPlotArea fpArea = area as XYPlotArea;

                                // For XY areas the X grid line comes from the axis at position
                                // seriesIndex, bounded by the XAxes count.
                                if (axisType == AxisType.XAxis && (fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                                {
                                    GetMajorGridLine(fpArea.XAxes[seriesIndex], out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetMajorGridLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                                else if (axisType == AxisType.ZAxis && fpArea.ZAxis != null)
                                {
                                    GetMajorGridLine(fpArea.ZAxis, out useSecondAxis, out line);
                                }
                            }
                            break;
                        case PlotAreaType.XYZ:

                            if (area is XYZPlotArea)
                            {
                                XYZPlotArea fpArea = area as XYZPlotArea;

                                if (axisType == AxisType.XAxis && (fpArea.XAxes != null) && (seriesIndex < fpArea.XAxes.Count))
                                {
                                    GetMajorGridLine(fpArea.XAxes[seriesIndex], out useSecondAxis, out line);
                                }
                                else if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.ValueAxis faxis = FindValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetMajorGridLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                                else if (axisType == AxisType.ZAxis && (fpArea.ZAxes != null) && seriesIndex < fpArea.ZAxes.Count)
                                {
                                    GetMajorGridLine(fpArea.ZAxes[seriesIndex], out useSecondAxis, out line);
                                }
                            }

                            break;
                        case PlotAreaType.Radar:            //for Radar type chart
                            if (area is RadarPlotArea)
                            {
                                RadarPlotArea fpArea = area as RadarPlotArea;

                                // Only radar Y axes are examined for grid lines; an X axis request
                                // leaves line null and useSecondAxis true.
                                if (axisType == AxisType.YAxis)
                                {
                                    if ((fpArea.YAxes != null) && fpArea.YAxes.Count > 0)
                                    {
                                        FarPoint.Win.Chart.RadarValueAxis faxis = FindRadarValueAxis(fpArea.YAxes, fpArea.Series, seriesIndex);
                                        GetMajorGridLine(faxis, out useSecondAxis, out line);
                                    }
                                }
                            }

                            break;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads MajorGridVisible into useSecondAxis and converts MajorGridLine through ConvertLine for
    /// whichever of the four axis classes is given. Null or unrecognised axes give false and null.
    /// </summary>
    private void GetMajorGridLine(FarPoint.Win.Chart.Axis axis, out bool useSecondAxis, out BorderLine line)
    {
        useSecondAxis = false;
        line = null;

        if (axis != null)
        {
            if (axis is IndexAxis)
            {
                IndexAxis indexAxis = axis as IndexAxis;
                useSecondAxis = indexAxis.MajorGridVisible;
                ConvertLine(indexAxis.MajorGridLine, out line);
            }
            else if (axis is ValueAxis)
            {
                ValueAxis valueAxis = axis as ValueAxis;
                useSecondAxis = valueAxis.MajorGridVisible;
                ConvertLine(valueAxis.MajorGridLine, out line);
            }
            else if (axis is RadarIndexAxis)
            {
                RadarIndexAxis indexAxis = axis as RadarIndexAxis;
                useSecondAxis = indexAxis.MajorGridVisible;
                ConvertLine(indexAxis.MajorGridLine, out line);
            }
            else if (axis is RadarValueAxis)
            {
                RadarValueAxis valueAxis = axis as RadarValueAxis;
                useSecondAxis = valueAxis.MajorGridVisible;
                ConvertLine(valueAxis.MajorGridLine, out line);
            }

            // A converted line of style None is reported as not visible, even when
            // MajorGridVisible was true, and the line object is still returned. GetRulerLine has
            // no such step, so a ruler keeps its RulerVisible value whatever its style.
            if (line != null)
            {
                if (line.Style == FarPoint.Excel.LineStyle.None)
                    useSecondAxis = false;
            }
        }
    }

    #endregion
}
