/*
 * Copies axis and 3D view settings read from an Excel chart onto the axes and plot areas of a
 * Spread chart model. Each public Excel* method finds the chart through GetChart and walks every
 * plot area of its model. It acts only on plot areas whose runtime class matches the requested
 * Excel plot area type, and then only on the axis picked by axis type and index. Axes that are
 * missing, or indices that are out of range, are skipped; the exception is ExcelCreateXAxis, which
 * appends a new X axis and, for an XYZ area with no Z axis, a default one. The private Set*,
 * Apply* and Configure* helpers come in index, value and radar variants because those are separate
 * axis classes, and every axis helper does nothing when given a null axis. Each public method
 * returns true whether or not anything was changed.
 */
using System;
using System.Drawing;

internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime {
    /// <summary>
    /// Finds the target chart. When Spread is set, sheetIndex is first passed through
    /// ResolveSheetIndex and that sheet is used. Otherwise the active sheet is used and sheetIndex
    /// plays no part. chartIndex goes to the Charts indexer without any range check.
    /// </summary>
    private FarPoint.Win.Spread.Chart.SpreadChart GetChart(short sheetIndex, int chartIndex) {
        // A null Spread is the only case that falls back to ActiveSheet.
        if (this.Spread != null) {
            return this.Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        return this.ActiveSheet.Charts[chartIndex];
    }

    /// <summary>
    /// Puts an X axis into place, or updates it, on every plot area that matches plotAreaType. On a
    /// Y plot area only the existing category axis can be changed. On XY and XYZ areas an axisId
    /// beyond the current X axis list appends a new axis, and any other axisId updates the location
    /// of the existing axis at that index. Nothing happens when the model has no plot areas.
    /// </summary>
    public bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisId, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location, double customValue, bool isDate, bool isAuto) {
        FarPoint.Win.Spread.Chart.SpreadChart chart = GetChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0) {
            // The new axis is built once, before the loop, carrying axisId and the converted
            // location. Only the XY and XYZ append branches use it.
            FarPoint.Win.Chart.ValueAxis newAxis = new FarPoint.Win.Chart.ValueAxis();
            newAxis.AxisId = axisId;
            FarPoint.Win.Chart.AxisLocation chartLocation = ToChartAxisLocation(location);
            newAxis.Location = chartLocation;
            // The custom value is written only for a Custom location, so with any other location
            // the axis keeps whatever custom value it had.
            if (chartLocation == FarPoint.Win.Chart.AxisLocation.Custom) {
                newAxis.LocationCustomValue = customValue;
            }
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas) {
                // A Y plot area has one X axis, so only axisId 0 counts here. Any other id leaves
                // this area unchanged.
                if (plotArea is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea) {
                    FarPoint.Win.Chart.YPlotArea yPlotArea = plotArea as FarPoint.Win.Chart.YPlotArea;
                    if (axisId == 0 && yPlotArea.XAxis != null) {
                        yPlotArea.XAxis.Location = chartLocation;
                        if (chartLocation == FarPoint.Win.Chart.AxisLocation.Custom) {
                            yPlotArea.XAxis.LocationCustomValue = customValue;
                        }
                        // isAuto takes precedence over isDate. For example, isAuto false with
                        // isDate true gives Date, both false gives Category, and isAuto true gives
                        // Auto whatever isDate is.
                        yPlotArea.XAxis.AxisType = isAuto ? FarPoint.Win.Chart.IndexAxisType.Auto : isDate ? FarPoint.Win.Chart.IndexAxisType.Date : FarPoint.Win.Chart.IndexAxisType.Category;
                    }
                }
                if (plotArea is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea) {
                    FarPoint.Win.Chart.XYPlotArea xyPlotArea = plotArea as FarPoint.Win.Chart.XYPlotArea;
                    // The new axis always goes on the end of the list, whatever its id. With one
                    // existing X axis, axisId 1 and axisId 3 both land at index 1, and the stored
                    // AxisId tells them apart.
                    if (axisId >= xyPlotArea.XAxes.Count) {
                        xyPlotArea.XAxes.Add(newAxis);
                    } else {
                        // Updating an existing axis changes only its location and custom value.
                        // The isDate and isAuto flags are not applied to XY axes.
                        xyPlotArea.XAxes[axisId].Location = chartLocation;
                        if (chartLocation == FarPoint.Win.Chart.AxisLocation.Custom) {
                            xyPlotArea.XAxes[axisId].LocationCustomValue = customValue;
                        }
                    }
                } else if (plotArea is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea) {
                    FarPoint.Win.Chart.XYZPlotArea xyzPlotArea = plotArea as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisId >= xyzPlotArea.XAxes.Count) {
                        xyzPlotArea.XAxes.Add(newAxis);
                        // When an XYZ area gets an X axis and has no Z axis yet, a default value
                        // axis is added so that ZAxes[0] exists for later calls such as
                        // ExcelCreateZAxis.
                        if (xyzPlotArea.ZAxes.Count == 0) {
                            xyzPlotArea.ZAxes.Add(new FarPoint.Win.Chart.ValueAxis());
                        }
                    } else {
                        xyzPlotArea.XAxes[axisId].Location = chartLocation;
                        if (chartLocation == FarPoint.Win.Chart.AxisLocation.Custom) {
                            xyzPlotArea.XAxes[axisId].LocationCustomValue = customValue;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sets the location of an existing Z axis and never creates one. Only axisId 0 has any effect,
    /// on both Y and XYZ plot areas.
    /// </summary>
    public bool ExcelCreateZAxis(short sheetIndex, int chartIndex, int axisId, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location) {
        FarPoint.Win.Spread.Chart.SpreadChart chart = GetChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas) {
                if (plotArea is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea) {
                    FarPoint.Win.Chart.YPlotArea yPlotArea = plotArea as FarPoint.Win.Chart.YPlotArea;
                    if (axisId == 0 && yPlotArea.ZAxis != null) {
                        // On a Y plot area only two outcomes exist: Maximum maps to Far, and every
                        // other Excel location, Custom included, maps to Near.
                        FarPoint.Win.Chart.AxisLocation chartLocation = location == FarPoint.Excel.AxisLocation.Maximum ? FarPoint.Win.Chart.AxisLocation.Far : FarPoint.Win.Chart.AxisLocation.Near;
                        yPlotArea.ZAxis.Location = chartLocation;
                    }
                }
                if (plotArea is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea) {
                    FarPoint.Win.Chart.XYZPlotArea xyzPlotArea = plotArea as FarPoint.Win.Chart.XYZPlotArea;
                    // Because axisId must be 0 to get here, ZAxes[axisId] is always the first Z
                    // axis.
                    if (axisId == 0 && xyzPlotArea.ZAxes.Count > 0) {
                        // This maps the two AxisLocation enums by numeric value rather than by
                        // name, so it depends on their members lining up. Reordering either enum
                        // changes the result.
                        FarPoint.Win.Chart.AxisLocation chartLocation = (FarPoint.Win.Chart.AxisLocation)location;
                        xyzPlotArea.ZAxes[axisId].Location = chartLocation;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the logarithmic flag, base and display units to one value axis. Despite the method
    /// name, an XY plot area also accepts an X axis, because both of its axis lists hold value
    /// axes. A Y plot area and an XYZ plot area accept only Y axes. An index past the end of the
    /// chosen list is skipped silently.
    /// </summary>
    public bool ExcelSetYAxisScale(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool logarithmic, double logBase, double displayUnits) {
        FarPoint.Win.Spread.Chart.SpreadChart chart = GetChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas) {
                if (plotArea is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea) {
                    FarPoint.Win.Chart.YPlotArea yPlotArea = plotArea as FarPoint.Win.Chart.YPlotArea;
                    // The X axis of a Y plot area is a category axis and has no log scale, so only
                    // Y axes are handled.
                    if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < yPlotArea.YAxes.Count) {
                        ConfigureValueAxisLogarithm(yPlotArea.YAxes[axisIndex], logarithmic, logBase, displayUnits);
                    }
                } else if (plotArea is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea) {
                    FarPoint.Win.Chart.XYPlotArea xyPlotArea = plotArea as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < xyPlotArea.XAxes.Count) {
                        ConfigureValueAxisLogarithm(xyPlotArea.XAxes[axisIndex], logarithmic, logBase, displayUnits);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyPlotArea.YAxes.Count) {
                        ConfigureValueAxisLogarithm(xyPlotArea.YAxes[axisIndex], logarithmic, logBase, displayUnits);
                    }
                } else if (plotArea is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea) {
                    FarPoint.Win.Chart.XYZPlotArea xyzPlotArea = plotArea as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyzPlotArea.YAxes.Count) {
                        ConfigureValueAxisLogarithm(xyzPlotArea.YAxes[axisIndex], logarithmic, logBase, displayUnits);
                    }
                } else if (plotArea is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea) {
                    FarPoint.Win.Chart.RadarPlotArea radarPlotArea = plotArea as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < radarPlotArea.YAxes.Count) {
                        // Radar value axes are a separate class, so they go through the radar
                        // helper, which applies the same rules.
                        ConfigureRadarValueAxisLogarithm(radarPlotArea.YAxes[axisIndex], logarithmic, logBase, displayUnits);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sets the major tick, minor tick and label visibility of a category axis in a single call.
    /// The three flags are independent of each other. For hiding everything at once,
    /// SetIndexAxisLabelsVisible also hides the ruler.
    /// </summary>
    private void SetIndexAxisTickLabelVisible(FarPoint.Win.Chart.IndexAxis axis, bool majorTickVisible, bool minorTickVisible, bool labelVisible) {
        if (axis != null) {
            axis.MajorTickVisible = majorTickVisible;
            axis.MinorTickVisible = minorTickVisible;
            axis.LabelVisible = labelVisible;
        }
    }

    /// <summary>
    /// Works the same as the index variant, but for a value axis.
    /// </summary>
    private void SetValueAxisTickLabelVisible(FarPoint.Win.Chart.ValueAxis axis, bool majorTickVisible, bool minorTickVisible, bool labelVisible) {
        if (axis != null) {
            axis.MajorTickVisible = majorTickVisible;
            axis.MinorTickVisible = minorTickVisible;
            axis.LabelVisible = labelVisible;
        }
    }

    /// <summary>
    /// Radar index axis variant. It sets the same three flags.
    /// </summary>
    private void SetRadarIndexAxisTickLabelVisible(FarPoint.Win.Chart.RadarIndexAxis axis, bool majorTickVisible, bool minorTickVisible, bool labelVisible) {
        if (axis != null) {
            axis.MajorTickVisible = majorTickVisible;
            axis.MinorTickVisible = minorTickVisible;
            axis.LabelVisible = labelVisible;
        }
    }

    /// <summary>
    /// Radar value axis variant. It sets the same three flags.
    /// </summary>
    private void SetRadarValueAxisTickLabelVisible(FarPoint.Win.Chart.RadarValueAxis axis, bool majorTickVisible, bool minorTickVisible, bool labelVisible) {
        if (axis != null) {
            axis.MajorTickVisible = majorTickVisible;
            axis.MinorTickVisible = minorTickVisible;
            axis.LabelVisible = labelVisible;
        }
    }

    /// <summary>
    /// Builds a label formatter from the Excel number format index and format code. Unlike the
    /// other format helpers, it calls FormatLabelWithFlag and passes flag through. The negative-red
    /// result is read but not applied to category axes.
    /// </summary>
    private void ApplyIndexAxisLabelFormat(FarPoint.Win.Chart.IndexAxis axis, bool sourceLinked, int formatIndex, string formatCode, bool flag) {
        if (axis != null) {
            FarPoint.Win.ILabelFormatter formatter = null;
            bool negativeRed;
            FormatLabelWithFlag(formatIndex, formatCode, out formatter, out negativeRed, flag);
            // The formatter is replaced only when one was produced, so an axis keeps its current
            // formatter when the format can't be converted. The cast assigns it through the base
            // Axis type.
            if (formatter != null) {
                ((FarPoint.Win.Chart.Axis)axis).LabelFormatter = formatter;
            }
        }
    }

    /// <summary>
    /// Value axis variant. It uses FormatLabel, which takes no extra flag, and also applies the
    /// negative-in-red setting.
    /// </summary>
    private void ApplyValueAxisLabelFormat(FarPoint.Win.Chart.ValueAxis axis, bool sourceLinked, int formatIndex, string formatCode) {
        if (axis != null) {
            FarPoint.Win.ILabelFormatter formatter = null;
            bool negativeRed = false;
            FormatLabel(formatIndex, formatCode, out formatter, out negativeRed);
            if (formatter != null) {
                ((FarPoint.Win.Chart.Axis)axis).LabelFormatter = formatter;
            }
            // This line runs even when no formatter was produced, so negative-red is always reset
            // to the value FormatLabel reports, false included.
            axis.LabelNegativeRed = negativeRed;
        }
    }

    /// <summary>
    /// Radar category axes receive only the formatter. The negative-red result is ignored.
    /// </summary>
    private void ApplyRadarIndexAxisLabelFormat(FarPoint.Win.Chart.RadarIndexAxis axis, bool sourceLinked, int formatIndex, string formatCode) {
        if (axis != null) {
            FarPoint.Win.ILabelFormatter formatter = null;
            bool negativeRed;
            FormatLabel(formatIndex, formatCode, out formatter, out negativeRed);
            if (formatter != null) {
                ((FarPoint.Win.Chart.Axis)axis).LabelFormatter = formatter;
            }
        }
    }

    private void ApplyRadarValueAxisLabelFormat(FarPoint.Win.Chart.RadarValueAxis axis, bool sourceLinked, int formatIndex, string formatCode) {
        if (axis != null) {
            FarPoint.Win.ILabelFormatter formatter = null;
            bool negativeRed;
            FormatLabel(formatIndex, formatCode, out formatter, out negativeRed);
            if (formatter != null) {
                ((FarPoint.Win.Chart.Axis)axis).LabelFormatter = formatter;
                // Unlike the plain value axis, a radar value axis gets negative-red only together
                // with a new formatter. When no formatter is produced, its earlier negative-red
                // setting stays.
                axis.LabelNegativeRed = negativeRed;
            }
        }
    }

    /// <summary>
    /// Visibility is always applied. The grid line style is replaced only when a line is supplied,
    /// so passing null toggles the grid and keeps its current look. The major-grid, minor-grid and
    /// ruler helpers that follow all use this pattern.
    /// </summary>
    private void SetIndexAxisMajorGrid(FarPoint.Win.Chart.IndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MajorGridVisible = visible;
            if (line != null) {
                axis.MajorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Major grid settings for a value axis, following the pattern above.
    /// </summary>
    private void SetValueAxisMajorGrid(FarPoint.Win.Chart.ValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MajorGridVisible = visible;
            if (line != null) {
                axis.MajorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Major grid settings for a radar category axis.
    /// </summary>
    private void SetRadarIndexAxisMajorGrid(FarPoint.Win.Chart.RadarIndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MajorGridVisible = visible;
            if (line != null) {
                axis.MajorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Major grid settings for a radar value axis.
    /// </summary>
    private void SetRadarValueAxisMajorGrid(FarPoint.Win.Chart.RadarValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MajorGridVisible = visible;
            if (line != null) {
                axis.MajorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Minor grid settings for a category axis. A null line keeps the existing minor grid line.
    /// </summary>
    private void SetIndexAxisMinorGrid(FarPoint.Win.Chart.IndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MinorGridVisible = visible;
            if (line != null) {
                axis.MinorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Minor grid settings for a value axis.
    /// </summary>
    private void SetValueAxisMinorGrid(FarPoint.Win.Chart.ValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MinorGridVisible = visible;
            if (line != null) {
                axis.MinorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Minor grid settings for a radar category axis.
    /// </summary>
    private void SetRadarIndexAxisMinorGrid(FarPoint.Win.Chart.RadarIndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MinorGridVisible = visible;
            if (line != null) {
                axis.MinorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Minor grid settings for a radar value axis.
    /// </summary>
    private void SetRadarValueAxisMinorGrid(FarPoint.Win.Chart.RadarValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.MinorGridVisible = visible;
            if (line != null) {
                axis.MinorGridLine = line;
            }
        }
    }

    /// <summary>
    /// Ruler (axis line) settings for a category axis. A null line keeps the current ruler line and
    /// still applies the visibility.
    /// </summary>
    private void SetIndexAxisRuler(FarPoint.Win.Chart.IndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.RulerVisible = visible;
            if (line != null) {
                axis.RulerLine = line;
            }
        }
    }

    /// <summary>
    /// Ruler settings for a value axis.
    /// </summary>
    private void SetValueAxisRuler(FarPoint.Win.Chart.ValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.RulerVisible = visible;
            if (line != null) {
                axis.RulerLine = line;
            }
        }
    }

    /// <summary>
    /// Ruler settings for a radar category axis.
    /// </summary>
    private void SetRadarIndexAxisRuler(FarPoint.Win.Chart.RadarIndexAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.RulerVisible = visible;
            if (line != null) {
                axis.RulerLine = line;
            }
        }
    }

    /// <summary>
    /// Ruler settings for a radar value axis.
    /// </summary>
    private void SetRadarValueAxisRuler(FarPoint.Win.Chart.RadarValueAxis axis, bool visible, FarPoint.Win.Chart.Line line) {
        if (axis != null) {
            axis.RulerVisible = visible;
            if (line != null) {
                axis.RulerLine = line;
            }
        }
    }

    /// <summary>
    /// Sets the direction, tick placement and label spacing of a category axis. Both AutoLabelUnit
    /// and LabelUnit are written, so the explicit unit is stored even when automatic spacing is on.
    /// </summary>
    private void ConfigureIndexAxisScale(FarPoint.Win.Chart.IndexAxis axis, bool reverse, bool tickBetween, bool autoLabelUnit, double labelUnit) {
        if (axis != null) {
            axis.Reverse = reverse;
            axis.TickBetween = tickBetween;
            axis.AutoLabelUnit = autoLabelUnit;
            axis.LabelUnit = labelUnit;
        }
    }

    /// <summary>
    /// On a value axis, the between flag is turned into an AxisPosition, Between or OnTickMarks,
    /// rather than stored as a boolean.
    /// </summary>
    private void ConfigureValueAxisScale(FarPoint.Win.Chart.ValueAxis axis, bool reverse, bool autoLabelUnit, double labelUnit, bool between) {
        if (axis != null) {
            axis.Reverse = reverse;
            axis.AutoLabelUnit = autoLabelUnit;
            axis.LabelUnit = labelUnit;
            // For example, between true places the axis Between categories, and false places it
            // OnTickMarks.
            axis.Position = between ? FarPoint.Win.Chart.AxisPosition.Between : FarPoint.Win.Chart.AxisPosition.OnTickMarks;
        }
    }

    /// <summary>
    /// A radar category axis receives only reverse, AutoLabelUnit and LabelUnit from this call.
    /// </summary>
    private void ConfigureRadarIndexAxisScale(FarPoint.Win.Chart.RadarIndexAxis axis, bool reverse, bool tickBetween, bool autoLabelUnit, double labelUnit) {
        if (axis != null) {
            axis.Reverse = reverse;
            axis.AutoLabelUnit = autoLabelUnit;
            axis.LabelUnit = labelUnit;
        }
    }

    /// <summary>
    /// Radar value axis variant. It has no position or tick placement setting.
    /// </summary>
    private void ConfigureRadarValueAxisScale(FarPoint.Win.Chart.RadarValueAxis axis, bool reverse, bool autoLabelUnit, double labelUnit) {
        if (axis != null) {
            axis.Reverse = reverse;
            axis.AutoLabelUnit = autoLabelUnit;
            axis.LabelUnit = labelUnit;
        }
    }

    /// <summary>
    /// Copies the Excel scale limits and units onto a category axis. Minimum and Maximum are
    /// written whatever their auto flags say, so the explicit values are always stored next to the
    /// flags.
    /// </summary>
    private void SetIndexAxisRange(FarPoint.Win.Chart.IndexAxis axis, bool autoMinimum, double minimum, bool autoMaximum, double maximum, bool autoMinorUnit, double minorUnit, bool autoMajorUnit, double majorUnit) {
        if (axis != null) {
            axis.AutoMinimum = autoMinimum;
            axis.Minimum = minimum;
            axis.AutoMaximum = autoMaximum;
            axis.Maximum = maximum;
            axis.AutoMinorUnit = autoMinorUnit;
            // A non-positive minor unit is replaced with 1. For example, 0.5 stays 0.5, while 0 or
            // -2 becomes 1.
            axis.MinorUnit = minorUnit > 0d ? minorUnit : 1d;
            axis.AutoMajorUnit = autoMajorUnit;
            // The major unit has no such guard and is stored exactly as given, zero and negative
            // values included.
            axis.MajorUnit = majorUnit;
        }
    }

    /// <summary>
    /// Value axis variant with the same rules: the limits are always written, the minor unit falls
    /// back to 1 when it is not positive, and the major unit is stored unchanged.
    /// </summary>
    private void SetValueAxisRange(FarPoint.Win.Chart.ValueAxis axis, bool autoMinimum, double minimum, bool autoMaximum, double maximum, bool autoMinorUnit, double minorUnit, bool autoMajorUnit, double majorUnit) {
        if (axis != null) {
            axis.AutoMinimum = autoMinimum;
            axis.Minimum = minimum;
            axis.AutoMaximum = autoMaximum;
            axis.Maximum = maximum;
            axis.AutoMinorUnit = autoMinorUnit;
            axis.MinorUnit = minorUnit > 0d ? minorUnit : 1d;
            axis.AutoMajorUnit = autoMajorUnit;
            axis.MajorUnit = majorUnit;
        }
    }

    /// <summary>
    /// A radar category axis receives only the unit settings, not the limits. Each explicit unit is
    /// written only when it is positive, so 0 or a negative value leaves the axis's current unit in
    /// place instead of falling back to 1.
    /// </summary>
    private void SetRadarIndexAxisRange(FarPoint.Win.Chart.RadarIndexAxis axis, bool autoMinimum, double minimum, bool autoMaximum, double maximum, bool autoMinorUnit, double minorUnit, bool autoMajorUnit, double majorUnit) {
        if (axis != null) {
            axis.AutoMinorUnit = autoMinorUnit;
            if (minorUnit > 0d) {
                axis.MinorUnit = minorUnit;
            }
            axis.AutoMajorUnit = autoMajorUnit;
            if (majorUnit > 0d) {
                axis.MajorUnit = majorUnit;
            }
        }
    }

    /// <summary>
    /// Radar value axis variant. It follows the plain value axis rules: the limits are always
    /// written, the minor unit falls back to 1, and the major unit is stored unchanged.
    /// </summary>
    private void SetRadarValueAxisRange(FarPoint.Win.Chart.RadarValueAxis axis, bool autoMinimum, double minimum, bool autoMaximum, double maximum, bool autoMinorUnit, double minorUnit, bool autoMajorUnit, double majorUnit) {
        if (axis != null) {
            axis.AutoMinimum = autoMinimum;
            axis.Minimum = minimum;
            axis.AutoMaximum = autoMaximum;
            axis.Maximum = maximum;
            axis.AutoMinorUnit = autoMinorUnit;
            axis.MinorUnit = minorUnit > 0d ? minorUnit : 1d;
            axis.AutoMajorUnit = autoMajorUnit;
            axis.MajorUnit = majorUnit;
        }
    }

    /// <summary>
    /// Turns the log scale on or off and sets the log base and display units. The base is written
    /// even when logarithmic is false.
    /// </summary>
    private void ConfigureValueAxisLogarithm(FarPoint.Win.Chart.ValueAxis axis, bool logarithmic, double logBase, double displayUnits) {
        if (axis != null) {
            axis.Logarithmic = logarithmic;
            // Any base below 2 falls back to 10. For example, 0 or 1.5 gives 10, while 2 and 8 are
            // kept.
            if (logBase < 2d) {
                axis.LogarithmicBase = 10d;
            } else {
                axis.LogarithmicBase = logBase;
            }
            // Display units are passed through with no check.
            axis.DisplayUnits = displayUnits;
        }
    }

    /// <summary>
    /// Radar value axis variant with the same base fallback to 10 for values below 2.
    /// </summary>
    private void ConfigureRadarValueAxisLogarithm(FarPoint.Win.Chart.RadarValueAxis axis, bool logarithmic, double logBase, double displayUnits) {
        if (axis != null) {
            axis.Logarithmic = logarithmic;
            if (logBase < 2d) {
                axis.LogarithmicBase = 10d;
            } else {
                axis.LogarithmicBase = logBase;
            }
            axis.DisplayUnits = displayUnits;
        }
    }

    /// <summary>
    /// A single flag drives the labels, both tick kinds and the ruler of a category axis, so it
    /// shows or hides the whole axis line at once.
    /// </summary>
    private void SetIndexAxisLabelsVisible(FarPoint.Win.Chart.IndexAxis axis, bool visible) {
        if (axis != null) {
            axis.LabelVisible = visible;
            axis.MajorTickVisible = visible;
            axis.MinorTickVisible = visible;
            axis.RulerVisible = visible;
        }
    }

    /// <summary>
    /// Value axis variant. It toggles the same four parts together.
    /// </summary>
    private void SetValueAxisLabelsVisible(FarPoint.Win.Chart.ValueAxis axis, bool visible) {
        if (axis != null) {
            axis.LabelVisible = visible;
            axis.MajorTickVisible = visible;
            axis.MinorTickVisible = visible;
            axis.RulerVisible = visible;
        }
    }

    /// <summary>
    /// Radar axes are handled differently here: only the labels and the ruler are toggled, and tick
    /// visibility is left as it is.
    /// </summary>
    private void SetRadarIndexAxisLabelsVisible(FarPoint.Win.Chart.RadarIndexAxis axis, bool visible) {
        if (axis != null) {
            axis.LabelVisible = visible;
            axis.RulerVisible = visible;
        }
    }

    /// <summary>
    /// Radar value axis variant. It toggles only the labels and the ruler.
    /// </summary>
    private void SetRadarValueAxisLabelsVisible(FarPoint.Win.Chart.RadarValueAxis axis, bool visible) {
        if (axis != null) {
            axis.LabelVisible = visible;
            axis.RulerVisible = visible;
        }
    }

    /// <summary>
    /// Sets the label font and text fill together. Both are stored as given, null included.
    /// </summary>
    private void SetValueAxisLabelFont(FarPoint.Win.Chart.ValueAxis axis, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill) {
        if (axis != null) {
            axis.LabelTextFont = font;
            axis.LabelTextFill = fill;
        }
    }

    /// <summary>
    /// Category axis variant of the label font and fill setter.
    /// </summary>
    private void SetIndexAxisLabelFont(FarPoint.Win.Chart.IndexAxis axis, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill) {
        if (axis != null) {
            axis.LabelTextFont = font;
            axis.LabelTextFill = fill;
        }
    }

    /// <summary>
    /// Turns the Excel vertical text type into a chart text direction with ToTextDirection and
    /// stores the rotation angle unchanged.
    /// </summary>
    private void SetValueAxisLabelOrientation(FarPoint.Win.Chart.ValueAxis axis, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle) {
        if (axis != null) {
            axis.LabelTextDirection = ToTextDirection(verticalType);
            axis.LabelRotationAngle = rotationAngle;
        }
    }

    /// <summary>
    /// Category axis variant of the label orientation setter.
    /// </summary>
    private void SetIndexAxisLabelOrientation(FarPoint.Win.Chart.IndexAxis axis, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle) {
        if (axis != null) {
            axis.LabelTextDirection = ToTextDirection(verticalType);
            axis.LabelRotationAngle = rotationAngle;
        }
    }

    /// <summary>
    /// Convenience overload for a plain horizontal title with no rotation. It forwards down the
    /// chain of overloads to the full one.
    /// </summary>
    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, System.Drawing.Font font, System.Drawing.Color color) {
        return ExcelSetAxisTitle(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, title, font, color, FarPoint.Excel.TextVerticalType.Horizontal, 0);
    }

    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, System.Drawing.Font font, System.Drawing.Color color, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle) {
        // Adds the defaults for placement: x and y of 0, no manual position, and autoSize true.
        return ExcelSetAxisTitle(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, title, font, color, verticalType, rotationAngle, 0f, 0f, false, true);
    }

    /// <summary>
    /// Measures how much space an axis title would take. Chart2DRenderer.GetAxisTitleSize needs a
    /// Graphics, so a throwaway 1 by 1 bitmap provides one. Both are disposed before the size is
    /// returned.
    /// </summary>
    private System.Drawing.SizeF MeasureAxisTitleSize(FarPoint.Win.Chart.PlotArea plotArea, FarPoint.Win.Spread.Chart.SpreadChart chart, string title, System.Drawing.Font font, FarPoint.Win.Chart.TextDirection direction, int rotationAngle) {
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        FarPoint.Win.Chart.Chart2DRenderer renderer = new FarPoint.Win.Chart.Chart2DRenderer();
        System.Drawing.SizeF size = renderer.GetAxisTitleSize(graphics, plotArea, title, font, direction, rotationAngle);
        bitmap.Dispose();
        graphics.Dispose();
        return size;
    }

    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, System.Drawing.Font font, System.Drawing.Color color, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle, float x, float y, bool manualPosition, bool autoSize) {
        // Adds the last defaults: no overlay and no manual layout.
        return ExcelSetAxisTitle(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, title, font, color, verticalType, rotationAngle, x, y, manualPosition, autoSize, false, false);
    }

    /// <summary>
    /// Sets the title, font, color, orientation, overlay and manual-layout flags on the chosen axis
    /// of each matching plot area. Missing axes and out-of-range indices are skipped.
    /// </summary>
    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, System.Drawing.Font font, System.Drawing.Color color, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle, float x, float y, bool manualPosition, bool autoSize, bool overlay, bool manualLayout) {
        FarPoint.Win.Spread.Chart.SpreadChart chart = GetChart(sheetIndex, chartIndex);
        // The solid fill is built once from color and shared by every axis this call updates.
        FarPoint.Win.Chart.Fill fill = CreateSolidFill(color);
        if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas) {
                if (plotArea is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea) {
                    FarPoint.Win.Chart.YPlotArea yPlotArea = plotArea as FarPoint.Win.Chart.YPlotArea;
                    // A Y plot area has a single category X axis, so only index 0 matches. Any
                    // other X index does nothing here.
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        ApplyIndexAxisTitleWithOrientation(yPlotArea.XAxis, title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)yPlotArea.XAxis).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)yPlotArea.XAxis).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < yPlotArea.YAxes.Count) {
                        ApplyValueAxisTitleWithOrientation(yPlotArea.YAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)yPlotArea.YAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)yPlotArea.YAxes[axisIndex]).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // The Z branch does not check axisIndex, because a Y plot area has a
                        // single Z axis, and every Z index reaches that one axis.
                        ApplyIndexAxisTitleWithOrientation(yPlotArea.ZAxis, title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)yPlotArea.ZAxis).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)yPlotArea.ZAxis).TitleManualLayout = manualLayout;
                    }
                } else if (plotArea is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea) {
                    FarPoint.Win.Chart.XYPlotArea xyPlotArea = plotArea as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < xyPlotArea.XAxes.Count) {
                        // In an XY plot area the X axes are value axes, so the value title helper
                        // is used, indexed like the Y axes.
                        ApplyValueAxisTitleWithOrientation(xyPlotArea.XAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.XAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.XAxes[axisIndex]).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyPlotArea.YAxes.Count) {
                        ApplyValueAxisTitleWithOrientation(xyPlotArea.YAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.YAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.YAxes[axisIndex]).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // An XY plot area has one category Z axis, reached for any Z index, just
                        // like the Y plot area case.
                        ApplyIndexAxisTitleWithOrientation(xyPlotArea.ZAxis, title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.ZAxis).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyPlotArea.ZAxis).TitleManualLayout = manualLayout;
                    }
                } else if (plotArea is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea) {
                    FarPoint.Win.Chart.XYZPlotArea xyzPlotArea = plotArea as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < xyzPlotArea.XAxes.Count) {
                        ApplyValueAxisTitleWithOrientation(xyzPlotArea.XAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.XAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.XAxes[axisIndex]).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyzPlotArea.YAxes.Count) {
                        ApplyValueAxisTitleWithOrientation(xyzPlotArea.YAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.YAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.YAxes[axisIndex]).TitleManualLayout = manualLayout;
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < xyzPlotArea.ZAxes.Count) {
                        // Only XYZ plot areas hold a list of value Z axes, so only here is the Z
                        // index bounds-checked.
                        ApplyValueAxisTitleWithOrientation(xyzPlotArea.ZAxes[axisIndex], title, font, fill, verticalType, rotationAngle);
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.ZAxes[axisIndex]).TitleOverlay = overlay;
                        ((FarPoint.Win.Chart.Axis)xyzPlotArea.ZAxes[axisIndex]).TitleManualLayout = manualLayout;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sets a category axis title with horizontal text and no rotation.
    /// </summary>
    private void ApplyIndexAxisTitle(FarPoint.Win.Chart.IndexAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill) {
        ApplyIndexAxisTitleWithOrientation(axis, title, font, fill, FarPoint.Excel.TextVerticalType.Horizontal, 0);
    }

    /// <summary>
    /// Forwards to the full setter with an offset of 0.
    /// </summary>
    private void ApplyIndexAxisTitleWithOrientation(FarPoint.Win.Chart.IndexAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle) {
        ApplyIndexAxisTitleFull(axis, title, font, fill, verticalType, rotationAngle, 0f);
    }

    /// <summary>
    /// Writes the title text, font, fill, text direction and rotation angle. These are the fields
    /// every category-axis title path ends up setting.
    /// </summary>
    private void ApplyIndexAxisTitleFull(FarPoint.Win.Chart.IndexAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle, float offset) {
        if (axis != null) {
            axis.Title = title;
            axis.TitleTextFont = font;
            axis.TitleTextFill = fill;
            axis.TitleTextDirection = ToTextDirection(verticalType);
            axis.TitleRotationAngle = rotationAngle;
        }
    }

    /// <summary>
    /// Value axis equivalent: a horizontal title with no rotation.
    /// </summary>
    private void ApplyValueAxisTitle(FarPoint.Win.Chart.ValueAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill) {
        ApplyValueAxisTitleWithOrientation(axis, title, font, fill, FarPoint.Excel.TextVerticalType.Horizontal, 0);
    }

    /// <summary>
    /// Forwards to the full value axis setter with an offset of 0.
    /// </summary>
    private void ApplyValueAxisTitleWithOrientation(FarPoint.Win.Chart.ValueAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle) {
        ApplyValueAxisTitleFull(axis, title, font, fill, verticalType, rotationAngle, 0f);
    }

    /// <summary>
    /// Writes the same five title fields as the category axis version.
    /// </summary>
    private void ApplyValueAxisTitleFull(FarPoint.Win.Chart.ValueAxis axis, string title, System.Drawing.Font font, FarPoint.Win.Chart.Fill fill, FarPoint.Excel.TextVerticalType verticalType, int rotationAngle, float offset) {
        if (axis != null) {
            axis.Title = title;
            axis.TitleTextFont = font;
            axis.TitleTextFill = fill;
            axis.TitleTextDirection = ToTextDirection(verticalType);
            axis.TitleRotationAngle = rotationAngle;
        }
    }

    /// <summary>
    /// Applies the Excel 3D view settings to every plot area of the chart. Pie areas get their own
    /// handling, and every other area is configured according to the class of its first series.
    /// Nothing happens when view3D is null.
    /// </summary>
    public bool ExcelSetPlotArea3DView(short sheetIndex, int chartIndex, bool orthogonal, FarPoint.Excel.View3DInfo view3D) {
        FarPoint.Win.Spread.Chart.SpreadChart chart = GetChart(sheetIndex, chartIndex);
        if (chart.Model != null && chart.Model.PlotAreas != null && view3D != null) {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas) {
                // Plot areas without series are skipped, which also means Series[0] below always
                // exists.
                if (plotArea.Series != null && plotArea.Series.Count > 0) {
                    if (plotArea is FarPoint.Win.Chart.PiePlotArea) {
                        ApplyPieView3D((FarPoint.Win.Chart.PiePlotArea)plotArea, view3D, orthogonal);
                    } else {
                        // Only the first series decides which 3D settings ApplyView3DSettings
                        // applies, so a plot area mixing series classes is configured for the
                        // first one.
                        System.Type seriesType = plotArea.Series[0].GetType();
                        ApplyView3DSettings(plotArea, seriesType, view3D, orthogonal);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Converts the Excel rotation, elevation and perspective values into pie projection, elevation
    /// and start angle.
    /// </summary>
    private void ApplyPieView3D(FarPoint.Win.Chart.PiePlotArea plotArea, FarPoint.Excel.View3DInfo view3D, bool orthogonal) {
        float rotation = view3D.anRot;
        float elevation = view3D.anElev;
        // An orthogonal projection is used when the caller asks for one or when the view has
        // RightAngle set. Only the remaining case gets perspective.
        if (orthogonal) {
            plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
        } else if (!view3D.RightAngle) {
            // The Excel perspective value is halved and floored at 0.01 so that the distance stays
            // positive. For example, 30 gives 15, while 0 gives 0.01.
            float distance = System.Math.Max(0.01f, view3D.pcDist / 2f);
            FarPoint.Win.Chart.PerspectiveProjection projection = new FarPoint.Win.Chart.PerspectiveProjection(distance);
            plotArea.Projection = projection;
        } else {
            plotArea.Projection = new FarPoint.Win.Chart.OrthogonalProjection();
        }
        // Direction and depth are fixed for pies, whatever the Excel view says.
        plotArea.Clockwise = true;
        plotArea.Depth = 0.2f;
        // Elevation is shifted by -90, so an Excel elevation of 15 becomes -75.
        plotArea.Elevation = elevation - 90f;
        // The start angle is 90 minus the rotation, with 360 added when that would be negative.
        // For example, a rotation of 30 gives 60, and a rotation of 120 gives 450 - 120 = 330
        // instead of -30.
        if (90f - rotation < 0f) {
            plotArea.StartAngle = 450f - rotation;
            return;
        }
        plotArea.StartAngle = 90f - rotation;
    }
}
