/*
 * Applies chart-axis settings that arrive through the Excel chart interfaces to the charts of a
 * spread sheet. These settings cover label format, major and minor gridlines, rule lines, tick
 * marks, label font and orientation, label visibility, and creating or relocating value axes. Each
 * method that does the work first picks a chart, from the sheet chosen through Spread when that
 * field is set and otherwise from ActiveSheet. It then walks every plot area in the chart model. A
 * plot area is touched only when its runtime type matches the requested PlotAreaType. The axis is
 * then chosen by AxisType and axisIndex and handed to a helper for index, value or radar axes.
 * Once past their guards, the methods return true whether or not any axis matched, so the result
 * does not tell a caller that nothing changed.
 */
using FarPoint.Win.Chart;
using System;
using System.Drawing;
using System.Security;

internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime {
    /// <summary>
    /// When set, charts are found on Spread.Sheets at the index that ResolveSheetIndex returns for
    /// sheetIndex. When null, every lookup in this file falls back to ActiveSheet, so one of the
    /// two fields must be non-null before any setter runs.
    /// </summary>
    protected FarPoint.Win.Spread.RalraNo Spread;
    /// <summary>
    /// Used only when Spread is null. In that case sheetIndex plays no part, and chartIndex indexes
    /// this sheet's Charts directly.
    /// </summary>
    protected FarPoint.Win.Spread.SheetView ActiveSheet;

    /// <summary>
    /// Passes a label format string and major-division settings to the helper for one axis. It
    /// returns false without touching any chart only when formatString is null or empty and major
    /// is negative. For example, ("", -1) gives false, while ("", 5) and ("0.00", -1) both go on.
    /// sourceLinked reaches only the index-axis helper; the value and radar helpers do not receive
    /// it.
    /// </summary>
    public bool ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool changeMajorDivision, int major, string formatString, bool sourceLinked) {
        if (string.IsNullOrEmpty(formatString) && major < 0) return false;
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        // The same two-way chart lookup opens every setter below, so a change to how sheets are
        // chosen has to be made in each of them.
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // Of the setters here, only this one tests ch for null before reading Model. A model with
        // no plot areas skips the loop and still returns true.
        if (ch != null && ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            // The loop does not stop at the first match. If the model holds several plot areas of
            // the requested kind, each one receives the same setting for the axis at the same
            // index.
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                // Both tests must hold: the runtime type decides which branch applies, and
                // plotAreaType filters out plot areas of other kinds.
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea yp = pa as FarPoint.Win.Chart.YPlotArea;
                    // A Y plot area exposes a single XAxis, so only axisIndex 0 reaches it.
                    // AxisType.X with index 1 changes nothing.
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        ApplyIndexAxisLabelFormat(yp.XAxis, changeMajorDivision, major, formatString, sourceLinked);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < yp.YAxes.Count) {
                        // Only the upper bound is tested. With YAxes.Count 2, indexes 0 and 1 are
                        // formatted, and index 2 falls through to no change.
                        ApplyValueAxisLabelFormat(yp.YAxes[axisIndex], changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && yp.ZAxis != null) {
                        // The Z axis is used only when the plot area has one, and it is formatted
                        // with the index-axis helper together with sourceLinked.
                        ApplyIndexAxisLabelFormat(yp.ZAxis, changeMajorDivision, major, formatString, sourceLinked);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    // In an XY plot area the X axes form a list of value axes, so X is picked by
                    // axisIndex just as Y is. Its single ZAxis still goes through the index-axis
                    // helper.
                    FarPoint.Win.Chart.XYPlotArea xyp = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < xyp.XAxes.Count) {
                        ApplyValueAxisLabelFormat(xyp.XAxes[axisIndex], changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyp.YAxes.Count) {
                        ApplyValueAxisLabelFormat(xyp.YAxes[axisIndex], changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && xyp.ZAxis != null) {
                        ApplyIndexAxisLabelFormat(xyp.ZAxis, changeMajorDivision, major, formatString, sourceLinked);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    // An XYZ plot area keeps lists for all three directions, and each of them is
                    // formatted with the value-axis helper after the same upper-bound test.
                    FarPoint.Win.Chart.XYZPlotArea xyzp = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < xyzp.XAxes.Count) {
                        ApplyValueAxisLabelFormat(xyzp.XAxes[axisIndex], changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyzp.YAxes.Count) {
                        ApplyValueAxisLabelFormat(xyzp.YAxes[axisIndex], changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < xyzp.ZAxes.Count) {
                        ApplyValueAxisLabelFormat(xyzp.ZAxes[axisIndex], changeMajorDivision, major, formatString);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    // Radar plot areas use the radar helpers. Here the X axis is taken for any
                    // axisIndex, whereas the gridline, rule, tick, label and visibility setters
                    // below accept it only at index 0.
                    FarPoint.Win.Chart.RadarPlotArea xyzp = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X) {
                        ApplyRadarIndexAxisLabelFormat(xyzp.XAxis, changeMajorDivision, major, formatString);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < xyzp.YAxes.Count) {
                        ApplyRadarValueAxisLabelFormat(xyzp.YAxes[axisIndex], changeMajorDivision, major, formatString);
                    }
                }
            }
        }
        // Returns true even when nothing matched. For example, PlotAreaType.Radar on a chart that
        // holds only a YPlotArea changes no axis and still reports true.
        return true;
    }

    /// <summary>
    /// Sets visibility and line style of one axis's major gridline. The plot-area and axis
    /// selection follows the label-format method, except where noted. For Y and XY plot areas, an
    /// AxisType.Z request goes to the single ZAxis without consulting axisIndex.
    /// </summary>
    public bool ExcelSetAxisMajorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, FarPoint.Excel.BorderLine borderLine, bool visible) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // The line is converted once, before the loop. The same Line object is then passed to
        // every axis the loop selects, in every matching plot area.
        FarPoint.Win.Chart.Line line = ToDefaultChartLine(borderLine);
        // With no model or no plot areas, nothing is changed and true is still returned.
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Only index 0 selects the Y plot area's single X axis, which is handled
                        // as an index axis.
                        SetIndexAxisMajorGrid(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        // The value-axis helper gets the Y axis at axisIndex, provided that index
                        // is below YAxes.Count.
                        SetValueAxisMajorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // axisIndex is not consulted here, so AxisType.Z with any index reaches
                        // the one ZAxis.
                        SetIndexAxisMajorGrid(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        // In an XY plot area the X axes are value axes, chosen by position in
                        // XAxes.
                        SetValueAxisMajorGrid(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisMajorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisMajorGrid(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        // In an XYZ plot area all three directions are value-axis lists, and each
                        // is bounded by its own Count.
                        SetValueAxisMajorGrid(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisMajorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        SetValueAxisMajorGrid(pname.ZAxes[axisIndex], visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Radar X requires axisIndex 0, like the X axis of a Y plot area, and is
                        // handled by the radar index-axis helper.
                        SetRadarIndexAxisMajorGrid(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetRadarValueAxisMajorGrid(pname.YAxes[axisIndex], visible, line);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Mirrors the major-gridline setter step for step; only the helpers change to their minor-grid
    /// forms. For example, an XYZ request for AxisType.Z at index 1 when ZAxes.Count is 1 fails the
    /// 1 &lt; 1 test and changes nothing.
    /// </summary>
    public bool ExcelSetAxisMinorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, FarPoint.Excel.BorderLine borderLine, bool visible) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // As in the major-grid setter, one converted Line is shared by every axis the loop
        // selects.
        FarPoint.Win.Chart.Line line = ToDefaultChartLine(borderLine);
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        SetIndexAxisMinorGrid(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisMinorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // The Z branch of a Y plot area ignores axisIndex here as well.
                        SetIndexAxisMinorGrid(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisMinorGrid(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisMinorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // An XY plot area has one ZAxis, so any Z index lands on it.
                        SetIndexAxisMinorGrid(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisMinorGrid(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisMinorGrid(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        SetValueAxisMinorGrid(pname.ZAxes[axisIndex], visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // The radar X axis is touched only at index 0. Radar Y axes are bounded by
                        // YAxes.Count.
                        SetRadarIndexAxisMinorGrid(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetRadarValueAxisMinorGrid(pname.YAxes[axisIndex], visible, line);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Passes visible and the converted line to the Ruler helpers of the chosen axis. It uses the
    /// same selection rules as the gridline setters: a single X at index 0 for Y and radar plot
    /// areas, a list lookup for value-axis lists, and an unindexed Z for Y and XY plot areas.
    /// </summary>
    public bool ExcelSetAxisRuleLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, FarPoint.Excel.BorderLine borderLine, bool visible) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // The line is converted once and handed to every axis the loop matches.
        FarPoint.Win.Chart.Line line = ToDefaultChartLine(borderLine);
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Index-axis ruler for the Y plot area's lone X axis.
                        SetIndexAxisRuler(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisRuler(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisRuler(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisRuler(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisRuler(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisRuler(pname.ZAxis, visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisRuler(pname.XAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisRuler(pname.YAxes[axisIndex], visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        SetValueAxisRuler(pname.ZAxes[axisIndex], visible, line);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Radar axes have their own ruler helpers, separate from the Cartesian
                        // ones.
                        SetRadarIndexAxisRuler(pname.XAxis, visible, line);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetRadarValueAxisRuler(pname.YAxes[axisIndex], visible, line);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Forwards the three tick-position flags unchanged to the TickLabelVisible helpers of the
    /// chosen axis. No combination is rejected here, so all three true or all three false reach the
    /// helper just as given. No line conversion happens in this method.
    /// </summary>
    public bool ExcelSetAxisTick(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool inside, bool cross, bool outside) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // With no model or no plot areas, no ticks change and true is returned.
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // A Y plot area's X axis is reached only at axisIndex 0.
                        SetIndexAxisTickLabelVisible(pname.XAxis, inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisTickLabelVisible(pname.YAxes[axisIndex], inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisTickLabelVisible(pname.ZAxis, inside, cross, outside);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisTickLabelVisible(pname.XAxes[axisIndex], inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisTickLabelVisible(pname.YAxes[axisIndex], inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // AxisType.Z on an XY plot area goes to its single ZAxis at any axisIndex.
                        SetIndexAxisTickLabelVisible(pname.ZAxis, inside, cross, outside);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisTickLabelVisible(pname.XAxes[axisIndex], inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisTickLabelVisible(pname.YAxes[axisIndex], inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        // XYZ Z axes are chosen from ZAxes by index, within its Count.
                        SetValueAxisTickLabelVisible(pname.ZAxes[axisIndex], inside, cross, outside);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Radar X uses the radar index helper, and only at index 0.
                        SetRadarIndexAxisTickLabelVisible(pname.XAxis, inside, cross, outside);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetRadarValueAxisTickLabelVisible(pname.YAxes[axisIndex], inside, cross, outside);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Shorter overload that applies horizontal text and a rotation angle of 0 to the labels of the
    /// chosen axis.
    /// </summary>
    public bool ExcelSetAxisLabels(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, Font font, Color foreColor) {
        return ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, font, foreColor, FarPoint.Excel.TextVerticalType.Horizontal, 0);
    }

    /// <summary>
    /// Sets label font, label color and label orientation for one axis. For each matched axis,
    /// Cartesian plot areas get the font helper first and the orientation helper second, while
    /// radar axes have their properties set directly.
    /// </summary>
    public bool ExcelSetAxisLabels(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, Font font, Color foreColor, FarPoint.Excel.TextVerticalType textVerticalType, int labelAngle) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // A single solid fill is built from foreColor before the loop, and every matched axis
        // receives that same Fill object.
        FarPoint.Win.Chart.Fill fill = CreateSolidFill(foreColor);
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // The font helper gets both the font and the shared fill, and orientation
                        // follows as a separate call.
                        SetIndexAxisLabelFont(pname.XAxis, font, fill);
                        SetIndexAxisLabelOrientation(pname.XAxis, textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelFont(pname.YAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.YAxes[axisIndex], textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisLabelFont(pname.ZAxis, font, fill);
                        // The Y plot area's ZAxis is passed without an index test, like its X axis
                        // apart from the index-0 rule.
                        SetIndexAxisLabelOrientation(pname.ZAxis, textVerticalType, labelAngle);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisLabelFont(pname.XAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.XAxes[axisIndex], textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelFont(pname.YAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.YAxes[axisIndex], textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // An XY plot area's single ZAxis goes through the index-axis label helpers
                        // at any axisIndex.
                        SetIndexAxisLabelFont(pname.ZAxis, font, fill);
                        SetIndexAxisLabelOrientation(pname.ZAxis, textVerticalType, labelAngle);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisLabelFont(pname.XAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.XAxes[axisIndex], textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelFont(pname.YAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.YAxes[axisIndex], textVerticalType, labelAngle);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        // XYZ Z axes are bounded by ZAxes.Count, like X and Y.
                        SetValueAxisLabelFont(pname.ZAxes[axisIndex], font, fill);
                        SetValueAxisLabelOrientation(pname.ZAxes[axisIndex], textVerticalType, labelAngle);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Radar axes bypass the helpers, and four label properties are written
                        // directly on the axis.
                        pname.XAxis.LabelTextFont = font;
                        pname.XAxis.LabelTextFill = fill;
                        // ToTextDirection converts the Excel vertical-text setting into the
                        // chart's label text direction.
                        pname.XAxis.LabelTextDirection = ToTextDirection(textVerticalType);
                        // labelAngle is stored as given, with no range check in this method.
                        pname.XAxis.LabelRotationAngle = labelAngle;
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        // Each radar Y property is reached through YAxes[axisIndex], after the
                        // index was checked against Count.
                        pname.YAxes[axisIndex].LabelTextFont = font;
                        pname.YAxes[axisIndex].LabelTextFill = fill;
                        pname.YAxes[axisIndex].LabelTextDirection = ToTextDirection(textVerticalType);
                        pname.YAxes[axisIndex].LabelRotationAngle = labelAngle;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Forwards visible to the LabelsVisible helpers of the chosen axis, using the same selection
    /// rules as the other setters in this file. Only those label-visibility helpers are called.
    /// </summary>
    public bool ExcelSetAxisVisible(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool visible) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        // With no model or no plot areas, nothing changes and true is returned.
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea pname = pa as FarPoint.Win.Chart.YPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        SetIndexAxisLabelsVisible(pname.XAxis, visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelsVisible(pname.YAxes[axisIndex], visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        // The Y plot area's ZAxis is reached for any axisIndex.
                        SetIndexAxisLabelsVisible(pname.ZAxis, visible);
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    FarPoint.Win.Chart.XYPlotArea pname = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisLabelsVisible(pname.XAxes[axisIndex], visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelsVisible(pname.YAxes[axisIndex], visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Z) {
                        SetIndexAxisLabelsVisible(pname.ZAxis, visible);
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    FarPoint.Win.Chart.XYZPlotArea pname = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex < pname.XAxes.Count) {
                        SetValueAxisLabelsVisible(pname.XAxes[axisIndex], visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetValueAxisLabelsVisible(pname.YAxes[axisIndex], visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Z && axisIndex < pname.ZAxes.Count) {
                        // XYZ Z axes are indexed into ZAxes with an upper-bound test.
                        SetValueAxisLabelsVisible(pname.ZAxes[axisIndex], visible);
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    FarPoint.Win.Chart.RadarPlotArea pname = pa as FarPoint.Win.Chart.RadarPlotArea;
                    if (axisType == FarPoint.Excel.AxisType.X && axisIndex == 0) {
                        // Radar X is reached only at index 0 and uses its own radar helper.
                        SetRadarIndexAxisLabelsVisible(pname.XAxis, visible);
                    } else if (axisType == FarPoint.Excel.AxisType.Y && axisIndex < pname.YAxes.Count) {
                        SetRadarValueAxisLabelsVisible(pname.YAxes[axisIndex], visible);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Shorter overload that passes 1 as the crossing value. That value matters only when location
    /// converts to AxisLocation.Value.
    /// </summary>
    public bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location) {
        double val = 1;
        return ExcelCreateYAxis(sheetIndex, chartIndex, axisIndex, plotAreaType, location, val);
    }

    /// <summary>
    /// Makes sure a Y value axis exists at axisIndex and sets where it is placed. If axisIndex is
    /// at or past the end of YAxes, a new axis is appended. Otherwise the existing axis is
    /// relocated.
    /// </summary>
    public bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location, double customCrossValue) {
        FarPoint.Win.Spread.Chart.SpreadChart ch = null;
        if (Spread != null) {
            ch = Spread.Sheets[ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else {
            ch = ActiveSheet.Charts[chartIndex];
        }
        if (ch.Model != null && ch.Model.PlotAreas != null && ch.Model.PlotAreas.Count > 0) {
            // One ValueAxis is built before the loop for every plot-area kind. It is used only by
            // Y, XY and XYZ plot areas whose YAxes list is too short.
            FarPoint.Win.Chart.ValueAxis axis = new FarPoint.Win.Chart.ValueAxis();
            // AxisId takes axisIndex, but Add places the axis at the end of the list. With Count 1
            // and axisIndex 1 the two agree. With Count 1 and axisIndex 3, the axis lands at
            // position 1 and carries AxisId 3.
            axis.AxisId = axisIndex;
            // The location is converted once, outside the loop, and reused for every matching plot
            // area.
            FarPoint.Win.Chart.AxisLocation loc = ToChartAxisLocation(location);
            foreach (FarPoint.Win.Chart.PlotArea pa in ch.Model.PlotAreas) {
                if (pa is FarPoint.Win.Chart.YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Y) {
                    FarPoint.Win.Chart.YPlotArea yp = pa as FarPoint.Win.Chart.YPlotArea;
                    // An index past the end means no axis exists there yet. The new axis gets its
                    // location before it is added.
                    if (axisIndex >= yp.YAxes.Count) {
                        axis.Location = loc;
                        // LocationCustomValue is written only for AxisLocation.Value, so
                        // customCrossValue is ignored for Automatic and Maximum placement.
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            axis.LocationCustomValue = customCrossValue;
                        }
                        yp.YAxes.Add(axis);
                    }
                    else {
                        // An existing axis keeps all its other settings; only Location, and for
                        // Value also the crossing value, change.
                        yp.YAxes[axisIndex].Location = loc;
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            yp.YAxes[axisIndex].LocationCustomValue = customCrossValue;
                        }
                    }
                } else if (pa is FarPoint.Win.Chart.XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XY) {
                    // An XY plot area follows the same append-or-relocate rule on its YAxes list.
                    FarPoint.Win.Chart.XYPlotArea yp = pa as FarPoint.Win.Chart.XYPlotArea;
                    if (axisIndex >= yp.YAxes.Count) {
                        axis.Location = loc;
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            axis.LocationCustomValue = customCrossValue;
                        }
                        yp.YAxes.Add(axis);
                    }
                    else {
                        yp.YAxes[axisIndex].Location = loc;
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            yp.YAxes[axisIndex].LocationCustomValue = customCrossValue;
                        }
                    }
                } else if (pa is FarPoint.Win.Chart.XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZ) {
                    // An XYZ plot area applies the same rule to its YAxes list.
                    FarPoint.Win.Chart.XYZPlotArea yp = pa as FarPoint.Win.Chart.XYZPlotArea;
                    if (axisIndex >= yp.YAxes.Count) {
                        axis.Location = loc;
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            axis.LocationCustomValue = customCrossValue;
                        }
                        yp.YAxes.Add(axis);
                    }
                    else {
                        yp.YAxes[axisIndex].Location = loc;
                        if (loc == FarPoint.Win.Chart.AxisLocation.Value) {
                            yp.YAxes[axisIndex].LocationCustomValue = customCrossValue;
                        }
                    }
                } else if (pa is FarPoint.Win.Chart.RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.Radar) {
                    // For radar plot areas, a fresh RadarValueAxis is made for each matching plot
                    // area. It is added only when axisIndex is past the end. The location and
                    // crossing value are not applied, and an existing radar Y axis is left as it
                    // is.
                    FarPoint.Win.Chart.RadarPlotArea yp = pa as FarPoint.Win.Chart.RadarPlotArea;
                    FarPoint.Win.Chart.RadarValueAxis axis1 = new FarPoint.Win.Chart.RadarValueAxis();
                    axis1.AxisId = axisIndex;
                    if (axisIndex >= yp.YAxes.Count) {
                        yp.YAxes.Add(axis1);
                    }
                }
            }
        }
        // Returns true whether an axis was added, relocated, or nothing matched.
        return true;
    }

    /// <summary>
    /// Converts the Excel axis location to the chart's AxisLocation. Default maps to Automatic,
    /// Maximum to Maximum and Value to Value.
    /// </summary>
    FarPoint.Win.Chart.AxisLocation ToChartAxisLocation(FarPoint.Excel.AxisLocation axisLocation) {
        // Automatic is the starting value, so any input without a case below comes back as
        // Automatic.
        FarPoint.Win.Chart.AxisLocation axisLoc = FarPoint.Win.Chart.AxisLocation.Automatic;
        switch (axisLocation) {
            case FarPoint.Excel.AxisLocation.Default:
                axisLoc = FarPoint.Win.Chart.AxisLocation.Automatic;
                break;
            case FarPoint.Excel.AxisLocation.Maximum:
                axisLoc = FarPoint.Win.Chart.AxisLocation.Maximum;
                break;
            case FarPoint.Excel.AxisLocation.Value:
                axisLoc = FarPoint.Win.Chart.AxisLocation.Value;
                break;
        }
        return axisLoc;
    }

    /// <summary>
    /// Shorter overload that passes 1 as the crossing value, with false and true as the last two
    /// arguments of the eight-argument overload.
    /// </summary>
    public bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location) {
        double customCrossValue = 1;
        return ExcelCreateXAxis(sheetIndex, chartIndex, axisIndex, plotAreaType, location, customCrossValue, false, true);
    }
}
